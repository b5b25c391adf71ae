/*
 * Central application controller for the preset maintenance tool. It loads option settings during
 * Initialize, opens a file named on the command line, and runs the option dialog, saving through
 * SaveOptionData. After InitializeEvents subscribes to the file, print, preview and preset
 * managers, each of their notifications recomputes the operation mode from the open file's type
 * and the application status from the running activities. It then raises StatusChanged with the
 * old and new pair of values. Until InitializeEvents runs, both values keep their defaults and
 * StatusChanged is not raised from those sources.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetMaintenance.App.Data;
using TELRIVIA.MLV5.MLPresetMaintenance.App.UI;

namespace TELRIVIA.MLV5.MLPresetMaintenance.App
{
    /// <summary>
    /// アプリケーション管理クラス
    /// </summary>
    public class Manager : ManagerBase
    {
        #region デリゲートイベント定義。

        /// <summary>
        /// オプション設定が変更された時のイベント
        /// </summary>
        public delegate void OptionChangedEventHandler();

        /// <summary>
        /// アプリケーションステータスが変更された時のイベント
        /// </summary>
        public delegate void StatusChangedEventHandler(EnumOperationMode eOldOperationMode, EnumApplicationStatus eOldApplicationStatus, EnumOperationMode eNewOperationMode, EnumApplicationStatus eNewApplicationStatus);

        /// <summary>
        /// アプリケーションステータスが変更された際のイベント
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        #endregion

        #region メンバ変数。

        /// <summary>
        /// オプション設定
        /// </summary>
        private Option m_oOption;

        /// <summary>
        /// 動作モード
        /// </summary>
        private EnumOperationMode m_eOperationMode;

        /// <summary>
        /// アプリケーションの状態
        /// </summary>
        private EnumApplicationStatus m_eApplicationStatus;

        #endregion

        #region 初期化。

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public Manager()
        {
            ApplicationType = EnumApplicationType.MLPresetMaintenance;

            Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), ApplicationType);

            m_sApplicationVersion = $"{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}";

            IsCreateUIElement = IsCreateUIElement;
        }

        #endregion

        #region プロパティ。

        /// <summary>
        /// オプション設定を取得あるいは設定する
        /// </summary>
        public Option OptionData => m_oOption;

        /// <summary>
        /// 動作モードを取得する
        /// </summary>
        public EnumOperationMode OperationMode => m_eOperationMode;

        /// <summary>
        /// アプリケーションの状態を取得する
        /// </summary>
        public EnumApplicationStatus ApplicationStatus => m_eApplicationStatus;

        #endregion

        #region メソッド。

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>処理結果</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            // The base initialization must succeed first; if it fails, the options are not loaded
            // and its error text is returned through sError.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            // Initialization fails whenever the second out value of Option.Load is false, and
            // sError then carries whatever Load wrote.
            m_oOption = Option.Load(out sError, out var bMessage);
            if (!bMessage)
                return false;

            return true;
        }

        /// <summary>
        /// イベントを初期化する
        /// </summary>
        public void InitializeEvents()
        {
            // The sub-managers on MLPresetMaintenance.Manager must already exist, because this
            // subscribes to their events directly; calling it twice would attach every handler
            // twice and raise StatusChanged twice per notification.
            MLPresetMaintenance.Manager.File.Closed += File_Closed;
            MLPresetMaintenance.Manager.File.Opened += File_Opened;

            MLPresetMaintenance.Manager.Print.PrintStatusChanged += Print_PrintStatusChanged;
            MLPresetMaintenance.Manager.Preview.PreviewStatusChanged += Preview_PreviewStatusChanged;
            MLPresetMaintenance.Manager.Preset.PresetStatusChanged += Preset_PresetStatusChanged;
        }

        /// <summary>
        /// Boot認証チェック
        /// </summary>
        public bool CheckPasswordAuthentication()
        {
            bool bRet = false;

            try
            {
                const bool bShowMessage = true;

                // The first argument is false (the negation of bShowMessage), so the check runs
                // without its own message; only EnumResult.OK yields true, and any other result or
                // an exception leaves bRet false.
                if ((AuthorizeBoot(!bShowMessage, false)) == EnumResult.OK)
                {
                    // パスワード認証が必要ない
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                // An authentication exception is logged without rethrowing, shown to the user, and
                // then reported as a false result.
                MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetAuthenticatePasswordFailed(ex), 
                                                                           MessageBoxButton.OK, null, "#AppName#");
            }

            return bRet;
        }

        /// <summary>
        /// 起動時に指定されたファイルを開く
        /// </summary>
        public void OpenFileOnStartup()
        {
            try
            {
                string sFilePath = string.Empty;

                // Element 0 is the executable path, so scanning starts at index 1; arguments
                // beginning with '/' are treated as switches and skipped.
                string[] arrStrings = Environment.GetCommandLineArgs();

                if (1 < arrStrings.Length)
                {
                    // Every argument is visited and each match overwrites sFilePath, so the last
                    // non-switch argument wins: for the arguments exe, /x, a, b the path becomes
                    // b.
                    for (int iIndex = 1; iIndex <= arrStrings.Length - 1; iIndex ++)
                    {
                        if (!string.IsNullOrEmpty(arrStrings[iIndex]) && 0 < arrStrings[iIndex].Length && '/' != arrStrings[iIndex][0])
                        {
                            sFilePath = arrStrings[iIndex];
                        }
                    }
                }

                // With no path given, the open overload without a path is used; both calls pass
                // EnumFileType.Unknown.
                if (string.IsNullOrEmpty(sFilePath))
                {
                    MLPresetMaintenance.Manager.File.Open(EnumFileType.Unknown);
                }
                else
                {
                    MLPresetMaintenance.Manager.File.Open(sFilePath, EnumFileType.Unknown);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetParseStartCommand(ex.Message), 
                                                                           MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// オプション設定
        /// </summary>
        /// <returns>[OK] オプションデータを保存した場合<br/>[Cancel] 保存しなかった場合</returns>
        public EnumResult EditOption()
        {
            // The dialog edits its own clone, so m_oOption stays unchanged if the user cancels;
            // oldOption is a second clone handed to the dialog as the starting values.
            Option oldOption = m_oOption.Clone();

            // SaveOptionDataAction lets the dialog persist the edited copy through SaveOptionData
            // before it reports OK.
            var dialog = new UI.Dialog.Option(m_oOption.Clone())
            {
                OldOption = oldOption,
                SaveOptionDataAction = SaveOptionData
            };

            EnumResult eRet = dialog.ShowDialog();

            if (eRet == EnumResult.OK)
            {
                // The snapshot is taken before m_oOption is replaced, so the checks below can
                // compare the new font and preview settings against the previous ones.
                Option oldPresetManagerOption = m_oOption.Clone();

                // オプション変更処理
                m_oOption = dialog.GetOptionData();

                // 表示フォント設定
                if (!m_oOption.FontNameSettings.IsEqual(oldPresetManagerOption.FontNameSettings))
                {
                    // Fonts are pushed to the preset manager only when the font settings differ,
                    // which avoids refreshing the display when nothing changed.
                    MLPresetMaintenance.Manager.Preset.SetFont(m_oOption.FontNameSettings);
                }

                // プレビュー設定の変更
                if (m_oOption.PrintSettings.PreviewType != oldPresetManagerOption.PrintSettings.PreviewType)
                {
                    MLPresetMaintenance.Manager.Preview.OnModifyOptionSetting();
                }

            }

            return eRet;
        }

        /// <summary>
        /// オプションファイルを保存する
        /// </summary>
        /// <param name="oOption">オプション</param>
        /// <returns>保存結果</returns>
        public bool SaveOptionData(Option oOption = null)
        {
            try
            {
                var sError = string.Empty;

                // A null argument falls back to the current options, so calling this with no
                // argument saves m_oOption while the dialog passes its edited copy.
                var setting = m_oOption;
                if (oOption != null)
                {
                    setting = oOption;
                }

                // A failed save is not thrown; the error text from Save is shown in a message box
                // and false is returned, just as for an exception below.
                if (!setting.Save(out sError))
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveOptionFile(ex.Message),
                                                                           MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        /// <summary>
        /// バージョン情報を表示する。
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowVersion()
        {
            System.Exception oException;
            var oDialogVersion = new UI.Dialog.Version();
            // The exception reported by the version dialog is not examined; only the dialog result
            // is returned.
            return oDialogVersion.ShowDialog(out oException);
        }

        /// <summary>
        /// ヘルプを表示する。
        /// </summary>
        /// <returns></returns>
        public bool ShowHelp()
        {
            return ShowHelp("MLPresetMaintenance_ApplicationMenu");
        }

        /// <summary>
        /// プログラムを終了する
        /// </summary>
        public void Exit()
        {
            MLPresetMaintenance.Manager.Window.CloseMain();
        }

        /// <summary>
        /// 動作モードを作成する。
        /// </summary>
        /// <returns></returns>
        private EnumOperationMode CreateOperationMode()
        {
            // With no open file the mode is Closed regardless of file type; this runs on both open
            // and close notifications.
            if (!MLPresetMaintenance.Manager.File.IsOpened)
            {
                return EnumOperationMode.Closed;
            }

            switch (MLPresetMaintenance.Manager.File.FileType)
            {
                case EnumFileType.Layout:
                    return EnumOperationMode.PresetLayoutMaintenance;
                case EnumFileType.Sort:
                    return EnumOperationMode.PresetSortMaintenance;
                default:
                    // An open file that is neither Layout nor Sort throws here, and the exception
                    // propagates out of the File_Opened or File_Closed handler that called this
                    // method.
                    throw new InvalidOperationException();
            }

        }

        /// <summary>
        /// アプリケーションの状態を作成する。
        /// </summary>
        /// <returns></returns>
        private EnumApplicationStatus CreateApplicationStatus()
        {
            // The checks run in priority order print, preview, input check; for example, when
            // print and preview are both running the status is RunningPrint.
            if (MLPresetMaintenance.Manager.Print.IsRun)
            {
                return EnumApplicationStatus.RunningPrint;
            }

            if (MLPresetMaintenance.Manager.Preview.IsRun)
            {
                return EnumApplicationStatus.RunningPreview;
            }

            if (MLPresetMaintenance.Manager.Preset.IsInputCheck)
            {
                return EnumApplicationStatus.InputCheck;
            }

            return EnumApplicationStatus.Default;
        }

        /// <summary>
        /// ファイルをオープンた時に発生する。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="eFileType"></param>
        /// <param name="oMLFile"></param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            var eOldOperationMode = m_eOperationMode;
            var eOldApplicationStatus = m_eApplicationStatus;

            // Both values are recomputed because opening or closing a file can change the mode as
            // well as the status.
            m_eOperationMode = CreateOperationMode();
            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                // The event is raised even if the recomputed values equal the old ones, so
                // subscribers may receive identical old and new pairs.
                StatusChanged(eOldOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
            }
        }

        /// <summary>
        /// ファイルをクローズした時に発生する。
        /// </summary>
        /// <param name="oMLFile"></param>
        private void File_Closed(MLFile oMLFile)
        {
            var eOldOperationMode = m_eOperationMode;
            var eOldApplicationStatus = m_eApplicationStatus;

            m_eOperationMode = CreateOperationMode();
            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(eOldOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
            }
        }

        /// <summary>
        /// 印刷関係の状態が変わった時に発生する。
        /// </summary>
        private void Print_PrintStatusChanged()
        {
            var eOldApplicationStatus = m_eApplicationStatus;

            // Print, preview and preset changes do not alter the open file, so only the status is
            // recomputed and the current mode is passed as both old and new mode.
            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
            }
        }

        /// <summary>
        /// プレビュー関係の状態が変わった時に発生する。
        /// </summary>
        private void Preview_PreviewStatusChanged()
        {
            var eOldApplicationStatus = m_eApplicationStatus;

            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
            }
        }

        /// <summary>
        /// プリセット関係の状態が変わった時に発生する。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void Preset_PresetStatusChanged(object sender, EventArgs e)
        {
            var eOldApplicationStatus = m_eApplicationStatus;

            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
            }
        }

        #endregion
    }
}
