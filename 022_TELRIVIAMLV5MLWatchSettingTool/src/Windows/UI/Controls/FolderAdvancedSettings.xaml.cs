/*
 * Provides the advanced settings panel for a watched folder: whether a settings file is used and
 * its extension, multithreaded printing, and a cancellation condition. Initialize must be called
 * first with the root controller. It binds the application's MLWatchSettings as the DataContext,
 * builds the extension list and the cancellation choices held in private dependency properties,
 * limits extension length and sets the label text. The Setting_Updated handler marks the shared
 * settings as edited and, for the multithread checkbox, asks the window controller to refresh
 * folder settings. The two Validate handlers check input through static validators on
 * SetFileSettings and MonitoringSettings and report failures as warnings, which ShowInvalidMessage
 * surfaces while the control is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.MLWatchLibrary;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    /// <summary>
    /// 監視フォルダの詳細設定
    /// </summary>
    public partial class FolderAdvancedSettings : UserControl
    {
        #region Properties

        /// <summary>
        /// 設定ファイルの拡張子一覧
        /// </summary>
        private List<string> SetFileExtentionsItems
        {
            get
            {
                // The "as" cast yields null while the property is unset or holds another type.
                return GetValue(SetFileExtentionsItemsProperty) as List<string>;
            }
            set
            {
                SetValue(SetFileExtentionsItemsProperty, value);
            }
        }

        /// <summary>
        /// 中断条件の一覧
        /// </summary>
        private List<ComboBoxEditItem> CancellationRequestItems
        {
            get
            {
                // The "as" cast yields null before CreateCancellationRequestItems runs;
                // drpCancellationRequest_Validate then accepts any input.
                return GetValue(CancellationRequestItemsProperty) as List<ComboBoxEditItem>;
            }
            set
            {
                SetValue(CancellationRequestItemsProperty, value);
            }
        }
        #endregion

        #region 依存関係プロパティの定義

        /// <summary>
        /// 'SetFileExtentionsItems' dependency property
        /// </summary>
        private static readonly DependencyProperty SetFileExtentionsItemsProperty =
           DependencyProperty.Register("SetFileExtentionsItems", typeof(List<string>),
           typeof(FolderAdvancedSettings), new PropertyMetadata(null));

        /// <summary>
        /// 'CancellationRequestItems' dependency property
        /// </summary>
        private static readonly DependencyProperty CancellationRequestItemsProperty =
           DependencyProperty.Register("CancellationRequestItems", typeof(List<ComboBoxEditItem>),
           typeof(FolderAdvancedSettings), new PropertyMetadata(null));
        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FolderAdvancedSettings()
        {
            InitializeComponent();
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// Stays null until Initialize runs; Setting_Updated checks for null before using it.
        /// </summary>
        private RootController m_oRootControlelr;
        #endregion

        #region プロパティプロパティ

        /// <summary>
        /// バインドされている設定
        /// </summary>
        private MLWatchSettings MyData
        {
            get
            {
                // Returns null when the DataContext is unset or not MLWatchSettings, which makes
                // both Validate handlers accept the input without checking it.
                return this.DataContext as MLWatchSettings;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="RootControlelr">ルートコントローラ</param>
        public void Initialize(RootController RootControlelr)
        {
            // Must be stored first because BindMLWatchSettings reads this field.
            m_oRootControlelr = RootControlelr;

            BindMLWatchSettings();
            CreateSetFileExtentionItems();
            // Caps typed extension text at the same limit the settings class defines.
            cmbSetFileExtensions.MaxLength = SetFileSettings.ExtensionMaxLength;
            CreateCancellationRequestItems();
            SetUiString();
        }

        /// <summary>
        /// MLWatchSettingsをバインドする
        /// </summary>
        public void BindMLWatchSettings()
        {
            // Dereferences the stored controller, so calling this before Initialize throws a
            // NullReferenceException.
            MyData = m_oRootControlelr.ApplicationController.MLWatchSettings;
        }
        #endregion

        /// <summary>
        /// 入力エラーがあればメッセージを表示する
        /// </summary>
        public Boolean ShowInvalidMessage()
        {
            if (!this.IsVisible)
            {
                // A hidden panel reports no errors, so its values do not block the caller.
                return false;
            }

            //***************************
            // 設定ファイル拡張子
            //***************************
            if (cmbSetFileExtensions.ShowMessageBox())
            {
                // The first control that reports an error stops the checks, so at most one message
                // box is shown per call.
                return true;
            }

            //***************************
            // 中断条件
            //***************************
            if (drpCancellationRequest.ShowMessageBox())
            {
                return true;
            }

            // Neither control reported an error.
            return false;
        }

        #region プライベートメソッド

        /// <summary>
        /// 表示文字列を設定する
        /// </summary>
        private void SetUiString()
        {
            //--------------------------------
            // 設定ファイル
            //--------------------------------
            chkIsUseSetFile.Content = FolderAdvancedSettingsString.SetFileIsUseCheckBox;
            lblSetFileExtention.Content = FolderAdvancedSettingsString.SetFileExtentionLabel;

            //--------------------------------
            // 印刷時の動作
            //--------------------------------
            chkIsUseMultiThread.Content = FolderAdvancedSettingsString.MultiThreadIsUseCheckBox;
            // Label texts come from a string resource class rather than from the XAML.
            lblCancellationRequest.Content = FolderAdvancedSettingsString.CancellationRequestLabel;
        }

        /// <summary>
        /// 設定ファイルの拡張子を作成
        /// </summary>
        private void CreateSetFileExtentionItems()
        {
            // A new list replaces any earlier one, so calling this again does not duplicate
            // entries.
            SetFileExtentionsItems = new List<string>();

            // Only the "set" extension is offered as a choice.
            String[] aExtensions = { "set" };
            foreach (String sExtension in aExtensions)
            {
                // Add goes through the getter and changes the list already stored in the
                // dependency property; these Adds raise no property change.
                SetFileExtentionsItems.Add(sExtension);
            }
        }

        /// <summary>
        /// 中断条件の一覧作成
        /// </summary>
        private void CreateCancellationRequestItems()
        {
            //--------------------------
            // 項目作成
            //--------------------------
            CancellationRequestItems = new List<ComboBoxEditItem>();

            // Tag carries the enum value behind each displayed text;
            // drpCancellationRequest_Validate uses it to map text input back to the enum.
            CancellationRequestItems.Add(
                new ComboBoxEditItem()
                {
                    Content = FolderAdvancedSettingsString.CancellationRequestFile,
                    Tag = EnumCancellationRequest.File
                }
            );

            CancellationRequestItems.Add(
                new ComboBoxEditItem()
                {
                    Content = FolderAdvancedSettingsString.CancellationRequestRecord,
                    Tag = EnumCancellationRequest.Record
                }
            );
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 設定変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Setting_Updated(object sender, EventArgs e)
        {
            // Any missing link in the controller chain ends the handler silently, so the settings
            // are not marked edited. Past these checks IsEdit is set to true for every change, and
            // only the multithread checkbox also triggers a folder settings refresh.
            if (m_oRootControlelr == null)
            {
                return;
            }
            if (m_oRootControlelr.ApplicationController == null)
            {
                return;
            }
            if (m_oRootControlelr.ApplicationController.MLWatchSettings == null)
            {
                return;
            }

            //------------------------------------------------------
            // NOTE
            // Validation未実装の設定を変更した際に、
            // IsEditがfalseのままだと設定ファイルが更新されないため、
            //  IsEditをtrueに変更しておく
            //------------------------------------------------------
            m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;

            //-------------------------------------------
            // 表示内容に影響のあることろを変更された場合
            //-------------------------------------------
            if (sender == chkIsUseMultiThread)
            {
                // 監視設定の更新
                m_oRootControlelr.WindowController.RefreshFolderSettings();
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// 設定ファイル拡張子の検証
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSetFileExtensions_Validate(object sender, ValidationEventArgs e)
        {
            // Starts as true so that the finally block writes to e only when a check fails; early
            // returns leave e as it was received.
            Boolean isCorrect = true;
            // Failures are always reported as warnings, never as errors.
            ErrorType eErrorType =
                    ErrorType.Warning;
            String sErrorMessage = String.Empty;

            try
            {
                // If any part of the settings chain is missing, the input is accepted unchecked.
                if (MyData == null) { return; }
                if (MyData.MonitoringSettings == null) { return; }
                if (MyData.MonitoringSettings.SetFileSettings == null) { return; }

                // The enabled flag goes to the validator so that the extension can be judged
                // against whether a settings file is in use.
                Boolean isEnable =
                        MyData.MonitoringSettings.SetFileSettings.IsEnable;
                // Non-string values become null before validation.
                String sInputData = e.Value as String;
                List<String> aErrorMessages;

                // The validator returns false and fills aErrorMessages with the reasons.
                isCorrect =
                    SetFileSettings.DoValidateExtension(
                            isEnable, sInputData, out aErrorMessages
                        );
                if (!isCorrect)
                {
                    // The individual messages are joined into the single text shown for the
                    // control.
                    sErrorMessage =
                            InvalidMessageFormat.Conbine(aErrorMessages);
                }

                return;
            }
            catch (Exception oException)
            {
                // An exception becomes a warning whose text is the exception message, rather than
                // propagating out of the validation event.
                isCorrect = false;
                sErrorMessage = oException.Message;
                return;
            }
            finally
            {
                // Runs after every return above; only a failure changes IsValid, ErrorType and
                // ErrorContent.
                if (!isCorrect)
                {
                    e.IsValid = isCorrect;
                    e.ErrorType = eErrorType;
                    e.ErrorContent = sErrorMessage;
                }
            }
        }

        /// <summary>
        /// 中断条件の検証
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpCancellationRequest_Validate(object sender, ValidationEventArgs e)
        {
            Boolean isCorrect = true;
            ErrorType eErrorType =
                    ErrorType.Warning;
            String sErrorMessage = String.Empty;

            try
            {
                // With no bound settings or no item list, the selection is accepted unchecked.
                if (MyData == null) { return; }

                if (CancellationRequestItems == null) { return; }

                // Starts as the cast value -1. This value remains when e.Value is neither the enum
                // nor matching item text, and the validator then judges it.
                EnumCancellationRequest eCancellationRequest =
                        (EnumCancellationRequest)(-1);

                // A selected item supplies the enum value directly.
                if (e.Value is EnumCancellationRequest)
                {
                    eCancellationRequest =
                            (EnumCancellationRequest)e.Value;
                }
                else if (e.Value is String)
                {
                    // 抽出
                    var candidate =
                            from oItem in CancellationRequestItems
                            where Object.Equals(oItem.Content, e.Value)
                            select (EnumCancellationRequest)oItem.Tag;

                    // Text input is matched to an item's Content. For example, text equal to
                    // CancellationRequestRecord resolves through its Tag to
                    // EnumCancellationRequest.Record, and the first match is used.
                    if ((candidate != null) && (candidate.Count() > 0))
                    {
                        eCancellationRequest = candidate.First();
                    }
                }

                List<String> aErrorMessages;

                // The static validator decides validity and supplies the reasons for a failure.
                isCorrect =
                    MonitoringSettings.DoValidateCancellationRequest(
                            eCancellationRequest, out aErrorMessages
                        );
                if (!isCorrect)
                {
                    sErrorMessage =
                            InvalidMessageFormat.Conbine(aErrorMessages);
                }

                return;
            }
            catch (Exception oException)
            {
                // As with the extension check, an exception becomes a warning carrying its
                // message.
                isCorrect = false;
                sErrorMessage = oException.Message;
                return;
            }
            finally
            {
                // Only a failure writes back to e, so valid input keeps the event's own state.
                if (!isCorrect)
                {
                    e.IsValid = isCorrect;
                    e.ErrorType = eErrorType;
                    e.ErrorContent = sErrorMessage;
                }
            }
        }

        #endregion
    }
}
