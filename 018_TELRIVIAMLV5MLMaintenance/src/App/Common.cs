/*
 * Turns license state into status text for display and runs the maintenance application's startup
 * checks. ValidateSoftwareKeys holds a LicenseSettings object and a load-failure flag, and every
 * query reads from them. GetStatusMessage branches on ActualStatus and then hands off to helpers
 * that also read Status, EvaluationHistory and the tamper flag. Manager fills in its application
 * type, name and version in the constructor. It scans the process command line for the "/s", "/t"
 * and "/i" switches, and it shows the version dialog. Its methods catch their own exceptions, log
 * them through HandleException and show an error box, so callers get a result value rather than an
 * exception.
 */
using System;

namespace TELRIVIA.MLV5.MLMaintenance.App
{
    /// <summary>
    /// アクティベーションの状態
    /// </summary>
    internal class ValidateSoftwareKeys
    {
        /// <summary>
        /// Must be non-null, because every public method reads a property from it. All state
        /// answers come from this object at the time of the call, so they follow later changes to
        /// it.
        /// </summary>
        private readonly TELRIVIA.MLV5.Authenticate.LicenseSettings m_oLicenseSettings;
        /// <summary>
        /// Read only in GetInilizedStatusMessage, where it is checked right after the
        /// file-existence test and before any Status-based branch.
        /// </summary>
        private readonly bool m_bIsFailedLoad;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="LicenseSettings"></param>
        /// <param name="IsFailedLoad"></param>
        public ValidateSoftwareKeys(TELRIVIA.MLV5.Authenticate.LicenseSettings LicenseSettings, bool IsFailedLoad)
        {
            this.m_oLicenseSettings = LicenseSettings;
            this.m_bIsFailedLoad = IsFailedLoad;
        }

        /// <summary>
        /// ステータスメッセージを取得する。
        /// </summary>
        /// <param name="bEvaluetion"></param>
        /// <returns></returns>
        public string GetStatusMessage(bool bEvaluetion = false)
        {
            // The switch reads ActualStatus, but the helpers it calls also test Status, and the
            // two can differ. For example, ActualStatus Published with Status Initialized and
            // bEvaluetion false goes to GetPublishedStatusMessage, fails its Status == Published
            // test and returns the Expired text.
            switch (this.m_oLicenseSettings.ActualStatus)
            {
                case TELRIVIA.MLV5.Authenticate.Status.Initialized:
                    return GetInilizedStatusMessage(bEvaluetion);
                case TELRIVIA.MLV5.Authenticate.Status.Published:
                    return GetPublishedStatusMessage(bEvaluetion);
                case TELRIVIA.MLV5.Authenticate.Status.Activated:
                    return GetActivatedStatusMessage();
                case TELRIVIA.MLV5.Authenticate.Status.Deactivated:
                    return GetDeactivatedStatusMessage();
            }
            // Any ActualStatus value not listed above is handled the same way as Initialized.
            return GetInilizedStatusMessage(bEvaluetion);
        }

        /// <summary>
        /// ActivatedならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsActivated()
        {
            // Tests ActualStatus only, so a Status of Activated alone does not make this true.
            return this.m_oLicenseSettings.ActualStatus == TELRIVIA.MLV5.Authenticate.Status.Activated;
        }

        /// <summary>
        /// 期限付きライセンスならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsTimeLicense()
        {
            return this.m_oLicenseSettings.IsTimedLicense;
        }

        /// <summary>
        /// ライセンス期限切れならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsLicenseExpired()
        {
            return this.m_oLicenseSettings.IsLicenseExpired;
        }

        /// <summary>
        /// 評価版ならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsEvaluation()
        {
            // When EvaluationHistory is null, both IsEvaluation and IsEvaluationEnd return false.
            // Otherwise exactly one of them is true, depending on IsExpired.
            return this.m_oLicenseSettings.EvaluationHistory != null && !this.m_oLicenseSettings.EvaluationHistory.IsExpired;
        }

        /// <summary>
        /// 評価版期限切れならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsEvaluationEnd()
        {
            return this.m_oLicenseSettings.EvaluationHistory != null && this.m_oLicenseSettings.EvaluationHistory.IsExpired;
        }

        /// <summary>
        /// ライセンス情報が改ざんされていたらTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsFalsificated()
        {
            return this.m_oLicenseSettings.IsFalsificated;
        }

        /// <summary>
        /// ライセンスがディアクティベートならTrue。
        /// </summary>
        /// <returns></returns>
        public bool IsDeactivated()
        {
            // 経路が複数あるので、Or条件にする。
            // ①アクティベートファイルの改ざんが検知されてディアクティベートとなった場合
            // ②Deactivate後、アプリ再起動や、一定時間経過（タイマー設定あり）後にDeactivateとなった場合
            return (this.m_oLicenseSettings.ActualStatus == TELRIVIA.MLV5.Authenticate.Status.Deactivated
                || this.m_oLicenseSettings.Status == TELRIVIA.MLV5.Authenticate.Status.Initialized
                && this.m_oLicenseSettings.DeactivationDate != DateTime.MinValue);
        }

        /// <summary>
        /// 初期化状態のメッセージを取得する
        /// </summary>
        /// <param name="bEvaluetion"></param>
        /// <returns></returns>
        private string GetInilizedStatusMessage(bool bEvaluetion)
        {
            // The checks run in a fixed order: file missing, then load failure, then the
            // Status-specific branches, then the signature-key fallback. A missing file therefore
            // hides every other condition, even a load failure.
            if (!TELRIVIA.MLV5.Authenticate.LicenseSettings.Exists())
            {
                return StringResource.ActivationStatus.Initialized.NotExistsFile;
            }
            else if (this.m_bIsFailedLoad)
            {
                return StringResource.ActivationStatus.Initialized.FailLoadLicense;
            }
            else if (this.m_oLicenseSettings.Status == TELRIVIA.MLV5.Authenticate.Status.Initialized)
            {
                // In evaluation mode with a history, a tampered file gives InvalidSignature and a
                // running evaluation gives the activated text. An expired evaluation, or no
                // history at all, gives the plain initialized text.
                if (bEvaluetion)
                {
                    if (this.m_oLicenseSettings.EvaluationHistory != null)
                    {
                        if (this.m_oLicenseSettings.IsFalsificated)
                        {
                            return StringResource.ActivationStatus.Initialized.InvalidSignature;
                        }
                        else if (!this.m_oLicenseSettings.EvaluationHistory.IsExpired)
                        {
                            return this.GetEvaluationStatusMessage();
                        }
                        else
                        {
                            return StringResource.ActivationStatus.Initialized.initialized;
                        }
                    }
                    return StringResource.ActivationStatus.Initialized.initialized;
                }
                else if (this.m_oLicenseSettings.IsFalsificated)
                {
                    // Outside evaluation mode, tampering is checked before the deactivation date,
                    // so a tampered file that was also deactivated reports InvalidSignature.
                    return StringResource.ActivationStatus.Initialized.InvalidSignature;
                }
                else if (this.m_oLicenseSettings.DeactivationDate != DateTime.MinValue)
                {
                    // A DeactivationDate other than MinValue marks an earlier deactivation. This
                    // is the same condition that IsDeactivated uses alongside Status Initialized.
                    return this.GetDeactivatedStatusMessage();
                }
                return StringResource.ActivationStatus.Initialized.initialized;
            }
            else if (bEvaluetion && this.m_oLicenseSettings.Status == TELRIVIA.MLV5.Authenticate.Status.Published)
            {
                // When EvaluationHistory is null, this branch returns nothing and control drops
                // through to the signature-key check below.
                if (this.m_oLicenseSettings.EvaluationHistory != null)
                {
                    if (this.m_oLicenseSettings.IsFalsificated)
                    {
                        return StringResource.ActivationStatus.Initialized.InvalidSignature;
                    }
                    else if (!this.m_oLicenseSettings.EvaluationHistory.IsExpired)
                    {
                        return this.GetEvaluationStatusMessage();
                    }
                    else
                    {
                        return StringResource.ActivationStatus.Initialized.initialized;
                    }
                }
            }
            // This is reached when Status is neither Initialized nor an evaluation-mode Published
            // with a history, for example Status Activated while ActualStatus is Initialized. The
            // call's return value is ignored, and only a thrown exception changes the message.
            try
            {
                TELRIVIA.MLV5.Authenticate.LicenseSettings.ExistsSignatureKey();
            }
            catch
            {
                // Any exception from the key lookup is read as a missing key. A lookup that
                // completes leads to the InvalidSignature text instead.
                return StringResource.ActivationStatus.Initialized.NotExistsKey;
            }
            return StringResource.ActivationStatus.Initialized.InvalidSignature;
        }

        /// <summary>
        /// ディアクティベート状態のメッセージを取得する
        /// </summary>
        /// <returns></returns>
        private string GetDeactivatedStatusMessage()
        {
            // The deactivated text is stored in the Initialized resource group, so both
            // deactivation paths return the same string.
            return StringResource.ActivationStatus.Initialized.Deactivated;
        }

        /// <summary>
        /// Published状態のメッセージを取得する
        /// </summary>
        /// <param name="bEvaluetion"></param>
        /// <returns></returns>
        private string GetPublishedStatusMessage(bool bEvaluetion)
        {
            // In evaluation mode, only an expired evaluation history gives the initialized text. A
            // running evaluation, or no history, gives NotActivated.
            if (bEvaluetion)
            {
                if (this.IsEvaluationEnd())
                {
                    return StringResource.ActivationStatus.Initialized.initialized;
                }
                else
                {
                    return StringResource.ActivationStatus.Published.NotActivated;
                }
            }
            else if (this.m_oLicenseSettings.Status == TELRIVIA.MLV5.Authenticate.Status.Published)
            {
                return StringResource.ActivationStatus.Published.NotActivated;
            }
            // This is reached when ActualStatus is Published but the stored Status is something
            // else, outside evaluation mode.
            return StringResource.ActivationStatus.Published.Expired;
        }

        /// <summary>
        /// Activate状態のメッセージを取得する
        /// </summary>
        /// <returns></returns>
        private string GetActivatedStatusMessage()
        {
            return StringResource.ActivationStatus.Activated.activated;
        }

        /// <summary>
        /// Evaluation状態のメッセージを取得する
        /// </summary>
        /// <returns></returns>
        private string GetEvaluationStatusMessage()
        {
            // A running evaluation shows the same text as a full activation.
            return StringResource.ActivationStatus.Activated.activated;
        }

    }

    /// <summary>
	/// アプリケーションマネージャー
	/// </summary>
    public class Manager : TELRIVIA.MLV5.Common.App.ManagerBase
    {
        #region 定義

		/// <summary>
		/// 定数
		/// </summary>
		class Const
		{
			/// <summary>
			/// These values are matched as substrings of each argument, so any argument containing
			/// "/s", such as "/silent", counts as the skip switch.
			/// </summary>
			public const string CmdParamSkip = "/s";
            public const string CmdParamBootTaxSettingPage = "/t";
            /// <summary>
            /// This has the same value as the CommandParamExecuteImportEnvironmentSettings
            /// property, which returns its own literal, so changing one does not change the other.
            /// </summary>
            public const string CmdParamExecuteImportEnvironmentSettings = "/i";
		}

		#endregion

		#region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public Manager()
		{
            // ApplicationType has to be set first, because Name is looked up from its
            // display-string attribute.
            ApplicationType = TELRIVIA.MLV5.Common.App.EnumApplicationType.MLMaintenance;
            Name = TELRIVIA.MLV5.Common.App.DisplayStringAttributeApp.GetEnumDisplayString(typeof(TELRIVIA.MLV5.Common.App.EnumApplicationType), this.ApplicationType);
            m_sApplicationVersion = string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

		#endregion

        #region コマンドライン引数名

        /// <summary>
        /// 環境設定読み込みの実行引数
        /// </summary>
        public string CommandParamExecuteImportEnvironmentSettings
        {
            get
            {
                return "/i";
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンドラインの起動かどうかを取得する
        /// </summary>
        public bool CommandLineActivation { get; set; }

        #endregion

        #region 初期化

        /// <summary>
		/// 初期化
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns></returns>
		public override bool Initialize(out string sError)
		{
			sError = string.Empty;

			// No application-specific setup is added. The result and the error text are exactly
			// those of the base class.
			if (!base.Initialize(out sError))
			{
				return false;
			}

			return true;
		}

		#endregion


		#region 関数

		/// <summary>
		/// バージョン表示
		/// </summary>
        /// <returns></returns>
        public EnumResult ShowVersion()
		{
			try
			{
                Exception outException;
                // The dialog reports failure through its result and an out exception rather than
                // by throwing. Only Error triggers logging and a message, and any other result is
                // returned unchanged.
                EnumResult rReturn = new UI.Dialog.Version().ShowDialog(out outException);
                if (rReturn == EnumResult.Error)
                {
                    // エラーログ［バージョン出力に失敗しました。］
                    this.HandleException(outException, false);

                    // エラーメッセージ
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(outException), System.Windows.MessageBoxButton.OK);
                }

                return rReturn;

			}
			catch (Exception ex)
			{
				// エラーログ［バージョン出力に失敗しました。］
                this.HandleException(ex, false);

                // エラーメッセージ
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(ex), System.Windows.MessageBoxButton.OK);

                // An exception while building or showing the dialog gets the same log and message
                // as a reported Error, and the method returns Error.
                return EnumResult.Error;
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void Exit()
		{
            // The application ends by closing the main window. No other shutdown step happens
            // here.
            TELRIVIA.MLV5.MLMaintenance.Manager.Window.Main.Close();
		}

        /// <summary>
        /// アプケーション起動意可パスワードチェック
        /// </summary>
        /// <returns>bool ローカル認証結果</returns>
        public bool CheckPasswordAuthentication(bool bIsLaunchedFromInstaller = false)
        {
            // 認証モード
            bool bReturn = false;

            try
            {

                // デフォルト認証する
                bool bIsAuthenticate = true;

                // コマンドライン配列
                string[] cmdArguments = System.Environment.GetCommandLineArgs();

                // Index 0 holds the executable path, so the switch scan starts at 1.
                if (cmdArguments.Length > 1)
                {
                    for (int iIndex = 1; iIndex < cmdArguments.Length; iIndex++)
                    {
                        // スキップキーワードの存在チェック
                        if (cmdArguments[iIndex].Contains(Const.CmdParamSkip))
                        {
                            // 認証しない
                            bIsAuthenticate = false;

                            // Once the skip switch is found, the result is already true before
                            // AuthorizeBoot runs. AuthorizeBoot then receives true as its first
                            // argument, and its result cannot make the return false. Trace: args
                            // {"app.exe", "/s"} gives bIsAuthenticate false, AuthorizeBoot(true,
                            // ...) is called, and the method returns true.
                            bReturn = true;

                            break;
                        }
                    }
                }

                // 認証の実行
                if (this.AuthorizeBoot(!bIsAuthenticate, bIsLaunchedFromInstaller) == EnumResult.OK)
                {
                    // Without the skip switch, the method returns true only when AuthorizeBoot
                    // reports OK.
                    bReturn = true;
                }

                return bReturn;

            }
            catch (Exception ex)
            {
                // エラーログ出力
                this.HandleException(ex, false);

                // エラーメッセージ
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetAuthenticatePasswordFailed(ex), System.Windows.MessageBoxButton.OK);
            }

            // This is reached only after an exception. The method then returns whatever bReturn
            // held, which is true if the skip switch had already been found.
            return bReturn;
        }

        /// <summary>
        /// コマンドライン引数に指定文字列が含まれているかチェック
        /// </summary>
        /// <returns>bool 含まれているか<br/>
        /// True：含まれている<br/>
        /// False：含まれていない<br/>
        /// </returns>
        public bool CheckCommandLineArgs(string sContainText)
        {
            try
            {
                // コマンドライン配列
                string[] cmdArguments = System.Environment.GetCommandLineArgs();

                int iCountArg1 = cmdArguments.Length;

                // With no arguments beyond the executable path, the answer is false without any
                // scan.
                if (iCountArg1 <= 1)
                {
                    return false;
                }
                else
                {
                    for (int iIndex = 1; iIndex < iCountArg1; iIndex++)
                    {
                        // キーワードの存在チェック
                        // argsのインデックス0には実行ファイルのパスが入るので、0からではなく、1からスタートする。
                        if (cmdArguments[iIndex].Contains(sContainText))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and shown with their raw message, and the method returns
                // false.
                this.HandleException(e, false);

                // エラーメッセージ
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(e.Message, System.Windows.MessageBoxButton.OK);
            }

            return false;
        }

        /// <summary>
        /// アプケーション開始時に、税設定の所から開始するように指定されているかチェックし、Bool値を返す
        /// </summary>
        /// <returns>bool 認証結果</returns>
        public bool CheckTaxSetting()
        {
            // コマンドライン引数が存在するかどうかを判定する。
            bool bReturn = false;

            try
            {
                // 税設定に飛ぶキーワードの存在チェック
                if (CheckCommandLineArgs(Const.CmdParamBootTaxSettingPage))
                {
                    bReturn = true;
                }

                return bReturn;
            }
            catch (Exception ex)
            {
                // エラーログ出力
                this.HandleException(ex, false);

                // エラーメッセージ
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK);
            }

            return bReturn;
        }


        /// <summary>
        /// 環境設定のインポート指定かどうかチェックし、Bool値を返す
        /// </summary>
        /// <returns>bool 認証結果</returns>
        public bool CheckImportEnvironmentSettings(out string sImportFile, out string sError)
        {
            // コマンドライン引数が存在するかどうかを判定する。
            bool bReturn = false;

            // ファイルパス
            sImportFile = string.Empty;

            // エラー
            sError = string.Empty;

            try
            {
                // 環境設定インポートキーワードの存在チェック
                if (CheckCommandLineArgs(Const.CmdParamExecuteImportEnvironmentSettings))
                {
                    // Detection here uses the substring test, while the file lookup below needs an
                    // exact, case-insensitive "/i". An argument like "/import" therefore sets the
                    // result true but leaves sImportFile empty.
                    bReturn = true;
                }
                else
                {
                    // Without the switch, the method returns false with both outputs left empty.
                    return false;
                }


                // インポートファイル名を取得する。
                string[] cmdArguments = System.Environment.GetCommandLineArgs();

                // コマンドライン配列
                for (int iCount = 0; iCount < cmdArguments.Length; iCount++)
                {
                    // When "/i" is the last argument, iCount + 1 runs past the array. The inner
                    // catch then resets sImportFile to empty and the loop moves on to the next
                    // argument.
                    try
                    {
                        // 環境設定インポートキーワードの存在チェック
                        if (string.Equals(cmdArguments[iCount], Const.CmdParamExecuteImportEnvironmentSettings, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // 次の文字取得不可かどうかチェック
                            if (!string.IsNullOrWhiteSpace(cmdArguments[iCount + 1]))
                            {
                                // The first "/i" followed by a non-blank argument wins. If the
                                // next argument is whitespace, the search continues with any later
                                // "/i".
                                sImportFile = cmdArguments[iCount + 1];
                                break;
                            }
                        }
                    }
                    catch
                    {
                        sImportFile = string.Empty;
                    }
                }


                try
                {
                    // ファイルパスの存在有無チェック
                    if (!System.IO.File.Exists(sImportFile))
                    {
                        throw new System.IO.FileNotFoundException();
                    }

                }
                catch (Exception e1)
                {
                    sError = e1.Message;

                    this.HandleException(e1, false);
                }

                // This returns true even when the file check failed, so callers must test sError.
                // Trace: args {"app.exe", "/i"} returns true with sImportFile "" and sError set.
                return bReturn;
            }
            catch (Exception ex)
            {
                // エラーログ出力
                this.HandleException(ex, false);

                // エラーメッセージ
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK);
            }

            // This is reached only after an outer exception. bReturn is true if the switch had
            // already been detected before the throw.
            return bReturn;
        }

		#endregion
    }
}
