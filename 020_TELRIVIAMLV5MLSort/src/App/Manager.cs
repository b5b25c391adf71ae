/*
 * Runs startup, command-line handling and option editing for the sort application. Initialize
 * first runs the base setup, then loads the options XML from the data folder, falling back to
 * defaults. EditOption must therefore come after Initialize, because m_oOption is null until then.
 * EditOption gives the option dialog two clones and a save callback, adopts the edited clone when
 * it reports a change, and raises OptionChanged. The two startup checks read the same command
 * line: "/s" skips password authentication, "/z" selects the creation wizard, and the first
 * argument not starting with '/' is opened as a data file.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLSort.App.Data;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.MLSort.App
{
    /// <summary>
    /// 起動、終了処理やオプション設定などアプリケーションアプリケーション全般を管理するクラスです。
    /// </summary>
    public class Manager : Common.App.ManagerBase
    {
        /// <summary>
        /// オプションを変更した時に発生するイベントのデリゲートです。
        /// </summary>
        public delegate void OptionChangedEventHandler();

        /// <summary>
        /// オプションを変更した時に発生するイベントです。
        /// </summary>
        public event OptionChangedEventHandler OptionChanged;

        /// <summary>
        /// コマンドライン引数に関する定数を定義したクラスです。
        /// </summary>
        private class Const
        {
            //お節管理パネルからのログイン
            public const string CmdParamSkip = "/s";
            //作成ウィザードからの起動
            public const string CmdParamWizard = "/z";
        }

        /// <summary>
        /// オプションデータを初期化し、デフォルトのアプリケーション名、アプリケーション Version を設定します。
        /// </summary>
        public Manager()
        {
            // This is set first because Name on the next line is derived from ApplicationType.
            ApplicationType = EnumApplicationType.MLSort;

            Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), ApplicationType);
            m_sApplicationVersion = String.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }

        /// <summary>
        /// オプションデータを取得します。
        /// </summary>
        public Option OptionData { get => m_oOption; }

        /// <summary>
        /// オプションデータを保持します。
        /// </summary>
        private Option m_oOption;

        /// <summary>
        /// オプションファイルのパスを取得します。
        /// </summary>
        private string OptionFilePath
        {
            get
            {
                // The file name must match the one SaveOptionData uploads to the server.
                return Path.Combine(
                    Common.App.ManagerBase.DataFolder,
                    "MLSort.Option.xml");
            }
        }


        /// <summary>
        /// オプションファイルから設定を読み込みます。
        /// </summary>
        /// <param name="sError">エラーメッセージを受け取る変数</param>
        /// <returns>処理が成功ならTrue、失敗ならFalse</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            // If the base setup fails, its message is returned unchanged and no options are
            // loaded.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            //オプション設定の読み込み
            if (LoadOptionData(out sError) == false)
            {
                // The raw error from LoadOptionData is wrapped in the user-facing load-failure
                // text.
                sError = StringResource.MessageBoxText.GetLoadOptionFile(sError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// オプション編集ダイアログを表示し、OKを押したら編集を反映して閉じるます。
        /// </summary>
        /// <returns>OKが押されて成功ならtrue、キャンセルが押されていたらfalse、失敗ならnull</returns>
        public EnumResult EditOption()
        {
            try
            {
                // Two independent clones are made: one is the baseline the dialog compares
                // against, the other is what the dialog edits. m_oOption itself stays untouched
                // unless OK reports a change.
                Option oOption = m_oOption.Clone();

                Option oDataContext = m_oOption.Clone();

                TELRIVIA.MLV5.MLSort.App.UI.Dialog.Option oOptionDialog = new TELRIVIA.MLV5.MLSort.App.UI.Dialog.Option()
                {
                    OldOption = oOption,
                    DataContext = oDataContext
                };


                // The dialog calls this from a worker thread. SaveOptionData's bool result is
                // discarded. A save failure is reported there by a message box rather than thrown.
                oOptionDialog.SaveOptionDataAction = (Option oSaveOption) => { SaveOptionData(oSaveOption); };

                EnumResult eResult = oOptionDialog.ShowDialog(out Exception oException);

                switch (eResult)
                {
                    //OKの場合
                    case EnumResult.OK:
                        {
                            // If OK is pressed without a change, the live options and listeners
                            // are left alone.
                            if (oOptionDialog.IsOptionChanged)
                            {
                                // The dialog's edited clone becomes the live option object.
                                m_oOption = oOptionDialog.DataContext as Option;

                                //呼び出し元の画面のEditing_OptionChangedに送る
                                OptionChanged();
                            }

                            break;
                        }

                    case EnumResult.Cancel:
                        {
                            break;
                        }


                    //エラーの場合
                    case EnumResult.Error:
                        {
                            // A dialog error is logged first, then shown with the exception the
                            // dialog returned.
                            this.HandleException(oException);

                            Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSetOptionFailed(oException));

                            break;
                        }
                }

                // The dialog result is passed back unchanged, so callers can tell OK, Cancel and
                // Error apart.
                return eResult;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);

                Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSetOptionFailed(oException));

                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ヘルプウィンドウを表示します。
        /// </summary>
        /// <returns>処理に成功したらtrue、しなかったらfalse</returns>
        public bool ShowHelp()
        {
            // This help topic id selects the application-menu page.
            return base.ShowHelp("MLSort_ApplicationMenu");
        }

        /// <summary>
        /// バージョン情報を表示します。
        /// </summary>
        /// <returns>処理に成功したらtrue、しなかったらfalse</returns>
        public EnumResult ShowVersion()
        {
            try
            {
                UI.Dialog.Version oViewVersion = new UI.Dialog.Version();
                // The version dialog reports failure through its result and an out exception
                // instead of throwing.
                EnumResult eResult = oViewVersion.ShowDialog(out Exception oException);

                //エラーの場合
                if (eResult == EnumResult.Error)
                {
                    this.HandleException(oException);

                    Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetShowVersionFailed(oException));
                }

                return eResult;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);

                Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetShowVersionFailed(oException));

                return EnumResult.Error;
            }
        }

        /// <summary>
        /// アプリケーションを終了します。
        /// </summary>
        public void Exit()
        {
            // Exit only closes the main window held by the top-level MLSort.Manager.
            MLSort.Manager.Window.Main.Close();
        }

        /// <summary>
        /// 起動時の認証をチェックします。
        /// </summary>
        /// <returns>結果</returns>
        public bool CheckPasswordAuthentication()
        {
            // bCheck becomes true either when "/s" is found or when AuthorizeBoot returns OK.
            bool bCheck = false;

            try
            {
                bool bIsAuthenticate = true;

                //コマンドライン引数の解析
                {
                    //コマンドライン引数を配列で受け取る
                    string[] sArgs = Environment.GetCommandLineArgs();

                    //第1引数は実行ファイルパスなので、第2要素から確認
                    if (sArgs.Length > 1)
                    {
                        // Index 0 is the executable path, so scanning starts at 1. The test is
                        // case-sensitive Contains, so any argument containing "/s" anywhere
                        // matches.
                        for (int i = 1; i <= sArgs.Length - 1; i++)
                        {
                            //引数/sの指定チェック
                            if (sArgs[i].Contains(Const.CmdParamSkip))
                            {
                                // Finding "/s" already marks the check as passed. AuthorizeBoot
                                // below still runs, but it can only keep bCheck true.
                                bIsAuthenticate = false;
                                bCheck = true;

                                break;
                            }
                        }
                    }
                }

                //パスワード認証
                if (AuthorizeBoot(!bIsAuthenticate, false) == EnumResult.OK)
                {
                    // AuthorizeBoot receives !bIsAuthenticate, which is true only when "/s" was
                    // given.
                    bCheck = true;
                }

                return bCheck;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);

                Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetAuthenticatePasswordFailed(oException));
            }

            // Reached only after an exception, when bCheck still holds whatever the argument scan
            // set.
            return bCheck;
        }

        /// <summary>
        /// 起動時のコマンドラインを解析し、コマンドライン引数に従って、新規作成またはファイルを開きます。
        /// </summary>
        /// <returns>結果</returns>
        public bool CheckArgumentAndFileOperation()
        {
            bool bCheck = false;
            // The result starts as Error, so anything other than a successful open or create
            // counts as "not opened".
            EnumResult eFileSelectResult = EnumResult.Error;

            try
            {
                string sFilePath = string.Empty;

                bool bWizardStart = false;

                //コマンドライン引数の解析
                {
                    //コマンドライン引数を配列で受け取る
                    string[] sArgs = Environment.GetCommandLineArgs();

                    //第1引数は実行ファイルパスなので、第2要素から確認
                    if (sArgs.Length > 1)
                    {
                        // Unlike "/s", the "/z" check lowercases the argument first, so "/Z"
                        // matches too.
                        for (int i = 1; i <= sArgs.Length - 1; i++)
                        {
                            //引数/zの指定チェック
                            if (sArgs[i].ToLower().Contains(Const.CmdParamWizard))
                            {
                                // The loop keeps going after "/z", so a file path that follows it
                                // is still picked up.
                                bWizardStart = true;
                            }
                            //ショートカットから引数が取れない為、先にファイルパスを取る
                            else if (sArgs[i].Length >= 1 && sArgs[i][0] != '/')
                            {
                                // The first argument not starting with '/' is taken as the path,
                                // and later arguments are ignored. For example, ["app.exe", "/z",
                                // "C:\a.xml"] sets the wizard flag but still opens C:\a.xml,
                                // because a path takes priority over the wizard.
                                sFilePath = sArgs[i];

                                break;
                            }
                        }
                    }
                }

                //対象データファイルが存在する場合
                //・ファイル名が有る場合には、ファイルパスを確認してファイルの読み込みを行ういます。
                if (string.IsNullOrEmpty(sFilePath) == false)
                {
                    //ファイルを開く
                    eFileSelectResult = MLSort.Manager.File.Open(sFilePath);
                }
                else
                {
                    //ソート画面の場合
                    if (bWizardStart == false)
                    {
                        // With no path and no "/z", a new sort is created.
                        eFileSelectResult = MLSort.Manager.File.CreateSort(true);
                    }
                    //作成ウィザードの場合
                    //・ファイル名が無い場合 && 作成ウィザード起動の場合、新規作成ウィザードを実行
                    else
                    {
                        // With no path and "/z", the creation wizard runs instead.
                        eFileSelectResult = MLSort.Manager.File.CreateWizard(true);
                    }
                }

                //ファイルが開かれていない場合
                if (eFileSelectResult != EnumResult.OK)
                {
                    //決定ボタン以外クリック時，一段目ウィンドウを終了
                    MLSort.Manager.Window.ShowCloseWindow();
                }

                // bCheck is true even when no file was opened. Only an exception makes this method
                // return false.
                bCheck = true;
            }
            catch (Exception oException)
            {
                this.HandleException(oException);

                Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetParseStartCommand(oException.Message));
            }

            return bCheck;
        }


        /// <summary>
        /// オプションファイルから、オプションデータの読み込みを行います。
        /// </summary>
        /// <param name="sError">エラーメッセージを受け取る変数</param>
        /// <returns>処理が成功ならTrue、失敗ならFalse</returns>
        private bool LoadOptionData(out string sError)
        {
            // The result stays false unless deserialization finishes or the finally block
            // substitutes defaults.
            bool bIsSucceed = false;
            sError = string.Empty;

            try
            {
                string sFilePath = OptionFilePath;

                //ファイルが存在する場合
                if (System.IO.File.Exists(sFilePath))
                {
                    //ファイルストリームオブジェクトの取得
                    using (Stream oFileStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        //XmlSerializerオブジェクトの取得
                        XmlSerializer oXmlSerializer = new XmlSerializer(typeof(Option));

                        //Serialize
                        m_oOption = (Option)oXmlSerializer.Deserialize(oFileStream);

                        // This is set only after the whole XML was deserialized into m_oOption.
                        bIsSucceed = true;
                    }

                }
            }
            catch (Exception oException)
            {
                // The message is kept for Initialize to wrap and the exception is logged. No
                // message box is shown here.
                sError = oException.Message;
                this.OutputExceptionLog(oException);
            }
            finally
            {
                //初期設定を作成
                if (m_oOption == null)
                {
                    m_oOption = new Option();
                    bIsSucceed = true;
                }
            }

            return bIsSucceed;
        }

        /// <summary>
        /// オプションファイルへオプションデータの保存を行います。
        /// </summary>
        /// <param name="oOption">保存するオプションデータ (null の場合は現在のオプションデータ)</param>
        /// <returns>処理が成功ならTrue、失敗ならFalse</returns>
        private bool SaveOptionData(Option oOption = null)
        {
            try
            {
                //フォルダパスの取得
                string sFolderPath = System.IO.Path.GetDirectoryName(OptionFilePath);

                // The data folder is created first, because saving into a missing folder would
                // fail.
                if (!System.IO.Directory.Exists(sFolderPath))
                {
                    //フォルダを作成
                    Common.File.Library.CreateFolder(sFolderPath);
                }

                // A null argument means "save the current options". EditOption passes the dialog's
                // edited clone, which is not yet m_oOption at save time.
                Option option = m_oOption;

                if (oOption != null)
                {
                    option = oOption;
                }

                //ファイル、フォルダ操作処理を呼び出して保存し、結果を格納する
                if (Common.File.Library.SaveFile(OptionFilePath, option, out string s, FileShare.ReadWrite) != Common.File.EnumSaveResult.OK)
                {
                    Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveOptionFile(s));

                    // A failed local save returns before the server upload, so the server never
                    // receives an unsaved state.
                    return false;
                }

                //サーバへオプションファイルを保存
                SaveOptionFileToServer("MLSort.Option.xml");

                // Reaching this line means the local file was saved and the server upload was
                // requested. The upload's own result is not checked.
                return true;
            }
            catch (Exception oException)
            {
                // Exceptions are logged and shown here, and false is returned, so a save failure
                // does not throw to the dialog's callback.
                this.HandleException(oException);

                Controls.MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveOptionFile(oException.Message));

                return false;
            }
        }
    }
}
