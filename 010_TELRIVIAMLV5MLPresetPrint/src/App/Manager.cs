/*
 * Coordinates application-level state for the preset print program. Initialize loads option and
 * window-position settings after the base class initializes. InitializeEvents then hooks the
 * print, preview and preset managers, so each of their status changes recomputes one application
 * status and republishes it through StatusChanged. EditOption runs the option dialog on copies and
 * applies only the settings that changed. SaveOptionData and SaveWindowSettings write settings
 * back and report failures in an error message box. Initialize must run before OptionData,
 * WindowSettings or EditOption are used, because the option and window settings fields stay null
 * until the loads assign them.
 */
using System;
using System.Reflection;
using System.Windows;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetPrint.App.Data;
using TELRIVIA.MLV5.MLPresetPrint.App.UI.Dialog;

namespace TELRIVIA.MLV5.MLPresetPrint.App
{
    /// <summary>
    /// アプリケーション管理クラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.App.ManagerBase
    {
        #region デリゲート/イベント
        /// <summary>
        /// 状態が変更されたイベントハンドラです。
        /// </summary>
        /// <param name="eOldApplicationStatus">変化前のアプリケーション状態</param>
        /// <param name="eNewApplicationStatus">変化後のアプリケーション状態</param>
        public delegate void StatusChangedEventHandler(EnumApplicationStatus eOldApplicationStatus, EnumApplicationStatus eNewApplicationStatus);
        /// <summary>
        /// Each of the three status handlers raises this with the previous and the recomputed
        /// status, even when the two values are equal.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// オプションが変更されたイベントハンドラです。
        /// </summary>
        public delegate void OptionChangedEventHandler();
        #endregion

        #region 変数
        /// <summary>
        /// オプション情報
        /// </summary>
        private Data.Option m_oOption;

        /// <summary>
        /// アプリケーション状態定義
        /// </summary>
        private EnumApplicationStatus m_eApplicationStatus;

        /// <summary>
        /// ウィンドウ位置情報
        /// </summary>
        private Data.WindowSettings m_oWindowSettings;
        #endregion

        #region 構築/消滅
        public Manager()
        {
            // Name is looked up from ApplicationType through its display-string attribute, so
            // ApplicationType has to be assigned first.
            ApplicationType = Common.App.EnumApplicationType.MLPresetPrint;
            Name = TELRIVIA.MLV5.Common.App.DisplayStringAttributeApp.GetEnumDisplayString(typeof(TELRIVIA.MLV5.Common.App.EnumApplicationType), ApplicationType);
            // The version text comes from the executing assembly's version, formatted by
            // Version.ToString.
            m_sApplicationVersion = string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// オプション情報を取得します。
        /// </summary>
        public Data.Option OptionData
        {
            get { return m_oOption; }
        }

        /// <summary>
        /// アプリケーション状態を取得します。
        /// </summary>
        public EnumApplicationStatus ApplicationStatus
        {
            // Only the status handlers update this field; before any status event arrives it holds
            // the enum's default value.
            get { return m_eApplicationStatus; }
        }

        /// <summary>
        /// ウィンドウ位置情報を取得します。
        /// </summary>
        public Data.WindowSettings WindowSettings
        {
            get { return m_oWindowSettings; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="sError">[OUT]エラーメッセージ</param>
        /// <returns>[true]正常/[false]異常</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            // Base initialization runs first, and its error message is passed straight back
            // through sError.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            bool bExistsSettingFile = false;//設定ファイルの有無
            //オプション設定をロードする。
            m_oOption = Data.Option.Load(out sError, out bExistsSettingFile);
            // A missing option file counts as failure even though Load still returned an object,
            // so Initialize stops here and the window settings are not loaded.
            if (bExistsSettingFile == false)
            {
                return false;
            }

            //ウィンドウ位置情報をロードする。
            if (LoadWindowSettings(out sError) == false)
            {
                // LoadWindowSettings reports false when no window settings file existed, which
                // also fails initialization.
                return false;
            }

            return true;
        }

        /// <summary>
        /// イベントハンドラを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // This must run after the print, preview and preset managers exist; each of the three
            // subscriptions leads to the same recomputation of ApplicationStatus.
            MLPresetPrint.Manager.Print.PrintStatusChanged += new Common.Print.ManagerBase.PrintStatusChangedEventHandler(Print_PrintStatusChanged);
            MLPresetPrint.Manager.Preview.PreviewStatusChanged += new Common.Preview.ManagerBase.PreviewStatusChangedEventHandler(Preview_PreviewStatusChanged);
            MLPresetPrint.Manager.Preset.PresetStatusChanged += new EventHandler(Preset_PresetStatusChanged);
        }

        /// <summary>
        /// オプションを編集します。
        /// </summary>
        /// <returns></returns>
        public EnumResult EditOption()
        {
            // Two separate clones are made: one is kept as OldOption for comparison, and the
            // dialog edits the other. m_oOption is therefore untouched unless the user confirms
            // with OK.
            Data.Option oOptionOld = m_oOption.Clone();
            // SaveOptionDataAction lets the dialog save the option object it passes in through
            // SaveOptionData, which then writes that object instead of m_oOption.
            UI.Dialog.Option og = new UI.Dialog.Option(m_oOption.Clone())
            {
                OldOption = oOptionOld,

                //保存機能はこちらで実装。
                SaveOptionDataAction = (oOption) => { return SaveOptionData(oOption); },
            };
            EnumResult eResult = og.ShowDialog();
            if (eResult == EnumResult.OK)
            {
                // The previous option is cloned before m_oOption is replaced, so each group of
                // settings can be compared and only the changed ones are pushed to the preset,
                // preview and numeric key managers.
                Data.Option oPrevOption = m_oOption.Clone();
                m_oOption = og.GetOptionData();

                // Font name settings are compared with IsEqual, and the preset manager gets the
                // new fonts only when they differ.
                if (m_oOption.FontNameSettings.IsEqual(oPrevOption.FontNameSettings) == false)
                {
                    //登録値の文字設定(とプレビュー)
                    MLPresetPrint.Manager.Preset.SetFont(m_oOption.FontNameSettings);
                }

                //プレビューサイズ
                if (m_oOption.PrintSettings.PreviewType != oPrevOption.PrintSettings.PreviewType)
                {
                    MLPresetPrint.Manager.Preview.OnModifyOptionSetting();
                }

                //数値キーパッド
                if (m_oOption.InputSettings.NumericKeyAction != oPrevOption.InputSettings.NumericKeyAction ||
                    m_oOption.InputSettings.NumericKeyPattern != oPrevOption.InputSettings.NumericKeyPattern)
                {
                    //NumericKeyPattern、NumericKeyAction、オプション 数値キーパッドパターンか数値キーの入力方法が
                    //変更された時は、数値キーパッドビューのシステムと処理を更新します。
                    MLPresetPrint.Manager.NumericKey.NumericKeyView.UpdateNumericKeypadLayout(m_oOption.InputSettings.NumericKeyPattern, m_oOption.InputSettings.NumericKeyAction);
                }
            }

            // The dialog result is returned unchanged; for any result other than OK, m_oOption
            // keeps its previous object.
            return eResult;
        }

        /// <summary>
        /// バージョン情報を表示します。
        /// </summary>
        public EnumResult ShowVersion()
        {
            Exception oException;
            UI.Dialog.Version oVersion = new UI.Dialog.Version();
            EnumResult eResult = oVersion.ShowDialog(out oException);

            return eResult;
        }

        /// <summary>
        /// ヘルプを表示します。
        /// </summary>
        /// <returns>[true]正常/[false]異常</returns>
        public bool ShowHelp()
        {
            // A fixed help topic key is passed to the base class help display.
            return base.ShowHelp("MLPresetPrint_ApplicationMenu");
        }

        /// <summary>
        /// アプリケーションを閉じます。
        /// </summary>
        public void Exit()
        {
            MLPresetPrint.Manager.Window.CloseMain();
        }

        /// <summary>
        /// オプションデータを保存します。
        /// </summary>
        /// <param name="oOption">オプションデータ（異なるオプションを登録する場合に使用する）</param>
        /// <returns>[true]正常/[false]異常</returns>
        public bool SaveOptionData(Data.Option oOption = null)
        {
            try
            {
                string sError = string.Empty;
                // With no argument, null selects the current m_oOption. The dialog passes its own
                // edited copy instead, so an option object that is not yet m_oOption can also be
                // written.
                Data.Option oTargetData = m_oOption;
                if (oOption != null)
                {
                    oTargetData = oOption;
                }

                // When Save reports failure, the returned error text is shown and the method
                // returns false without throwing.
                if (oTargetData.Save(out sError) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                return true;
            }
            catch (Exception oExc)
            {
                // The exception goes to HandleException with false, then a message wrapping the
                // exception text is shown; the method returns false rather than rethrowing.
                HandleException(oExc, false);
                MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetSaveOptionFile(oExc.Message), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        /// <summary>
        /// ウィンドウ位置情報を保存します。
        /// </summary>
        /// <returns>[true]正常/[false]異常</returns>
        public bool SaveWindowSettings()
        {
            try
            {
                string sError = string.Empty;
                // Reports errors the same way as SaveOptionData, but always saves
                // m_oWindowSettings, which is null until Initialize has loaded it.
                if (m_oWindowSettings.Save(out sError) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                    return false;
                }

                return true;
            }
            catch (Exception oExc)
            {
                HandleException(oExc, false);
                MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetSaveWindowSettingsFile(oExc.Message), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }
        #endregion

        #region 非公開メソッド
        /// <summary>
        /// アプリケーション状態を作ります。
        /// </summary>
        /// <returns></returns>
        private EnumApplicationStatus CreateApplicationStatus()
        {
            // Statuses are checked in priority order: printing wins over preview, preview over
            // input check, and Default is used only when none of them holds. For example, with
            // both a preview and a print running, the result is RunningPrint.
            EnumApplicationStatus eApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default;

            if (MLPresetPrint.Manager.Print.IsRun)
            {
                eApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.RunningPrint;
            }
            else if (MLPresetPrint.Manager.Preview.IsRun)
            {
                eApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.RunningPreview;
            }
            else if (MLPresetPrint.Manager.Preset.IsInputCheck)
            {
                eApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.InputCheck;
            }

            return eApplicationStatus;
        }

        /// <summary>
        /// ウィンドウ位置情報を読み込む。
        /// </summary>
        /// <param name="sError">[OUT]エラーメッセージ</param>
        /// <returns>[true]ファイルあり/[false]初期化された</returns>
        private bool LoadWindowSettings(out string sError)
        {
            bool bExistsSettingFile = false;
            // Load yields a settings object either way; the return value reports only whether a
            // file existed, and sError carries Load's message.
            m_oWindowSettings = Data.WindowSettings.Load(out sError, out bExistsSettingFile);
            return bExistsSettingFile;
        }
        #endregion

        #region イベントハンドラ(Print)
        /// <summary>
        /// 状態が変更されました。
        /// </summary>
        private void Print_PrintStatusChanged()
        {
            // The old status is captured before recomputing so that subscribers receive both
            // values; the preview and preset handlers repeat the same three steps.
            EnumApplicationStatus eOldApplicationStatus = m_eApplicationStatus;
            m_eApplicationStatus = CreateApplicationStatus();

            // No event is raised when nothing has subscribed to StatusChanged.
            if (StatusChanged != null)
            {
                StatusChanged(eOldApplicationStatus, m_eApplicationStatus);
            }
        }
        #endregion

        #region イベントハンドラ(Preview)
        /// <summary>
        /// 状態が変更された
        /// </summary>
        private void Preview_PreviewStatusChanged()
        {
            // A preview change recomputes the whole status, so a preview stopping while a print
            // runs still yields RunningPrint.
            EnumApplicationStatus eOldApplicationStatus = m_eApplicationStatus;
            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(eOldApplicationStatus, m_eApplicationStatus);
            }
        }
        #endregion

        #region イベントハンドラ(MLPFile)
        /// <summary>
        /// 状態が変更されました。
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        private void Preset_PresetStatusChanged(object sender, EventArgs e)
        {
            // Preset status changes affect the result only through IsInputCheck, which has the
            // lowest priority after print and preview.
            EnumApplicationStatus eOldApplicationStatus = m_eApplicationStatus;
            m_eApplicationStatus = CreateApplicationStatus();

            if (StatusChanged != null)
            {
                StatusChanged(eOldApplicationStatus, m_eApplicationStatus);
            }
        }
        #endregion
    }
}
