/*
 * A dialog for choosing an external data file and configuring it as variable-length or
 * fixed-length, editing the ExternalFileSettings object received as DataContext. On Load it fills
 * the file-type combo, gives that settings object to both option panels and shows the panel for
 * the current FileType; changing the type swaps the panel and the help id. Field layouts are
 * edited in child dialogs on a clone, which is written back only on OK. The OK command runs
 * ShowMessageBox first and closes only when it reports no problem. A separate command builds an
 * Excel specification from copies of the current settings.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using static TELRIVIA.MLV5.Common.App.ExcelSpecification;
using TELRIVIA.MLV5.Common.File;
namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// 外部ファイルからデータを入力 ダイアログ
    /// </summary>
    public partial class SetExData : ThemedWindowBase
    {
        #region データプロパティ

        /// <summary>
        /// 入力ファイル種類コレクション
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> FileTypeItems
        {
            // Filled on Load from the EnumExternalFileType display strings; the private setter
            // means only this dialog replaces the list.
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(FileTypeItemsProperty); }
            private set { SetValue(FileTypeItemsProperty, value); }
        }
        /// <summary>
        /// The default value is null, so the list stays empty until the Load handler runs.
        /// </summary>
        public static readonly DependencyProperty FileTypeItemsProperty = DependencyProperty.Register(
            nameof(FileTypeItems), typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetExData), new PropertyMetadata(default(List<DevExpress.Xpf.Editors.ComboBoxEditItem>)));

        /// <summary>
        /// データプロパティ
        /// </summary>
        private ExternalFileSettings MyData
        {
            // Yields null when DataContext is missing or of another type; the Load and
            // DataContextChanged handlers return early in that case.
            get { return DataContext as ExternalFileSettings; }
        }
        #endregion

        #region Commands

        /// <summary>
        /// SetFieldCommand
        /// </summary>
        public static RoutedCommand SetFieldCommand = new RoutedCommand();

        /// <summary>
        /// OkCommand
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// CancelCommand
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        /// <summary>
        /// ExcelAutomationCommand
        /// </summary>
        public static RoutedCommand ExcelAutomationCommand = new RoutedCommand();
        #endregion

        #region Private const
        #region ResourceKeys
        /// <summary>
        /// Keys passed to GetString; the nested structs only group the key strings by where they
        /// are used.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
                public struct FileDialog
                {
                    public const string Title = "FileDialog.Title";

                    public const string VariableTypeFilter = "FileDialog.VariableTypeFilter";
                    public const string FixedTypeFilter = "FileDialog.FixedTypeFilter";
                }

                public struct ItemName
                {
                    public const string FileName = "ItemName.FileName";
                }

                public struct MessageBoxText
                {
                    /// <summary>
                    /// Appended below the rule message when a variable-length check fails;
                    /// W_SetFieldFixed plays the same role for fixed-length checks.
                    /// </summary>
                    public const string W_SetFieldVariable = "MessageBoxText.W_SetFieldVariable";
                    public const string W_SetFieldFixed = "MessageBoxText.W_SetFieldFixed";
                    public const string W_NotFullPath = "MessageBoxText.W_NotFullPath";

                    /// <summary>
                    /// E_CreateExcelSpecification is shown by the outer catch of the Excel command,
                    /// E_CreateExternalFileSpecification when generation itself throws; both are
                    /// formatted with the exception message.
                    /// </summary>
                    public const string E_CreateExcelSpecification = "MessageBoxText.E_CreateExcelSpecification";
                    public const string E_CreateExternalFileSpecification = "MessageBoxText.E_CreateExternalFileSpecification";
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Both panels live as long as the dialog and are swapped in and out of userSetting, so
        /// switching the file type back and forth reuses the same instances rather than rebuilding
        /// them.
        /// </summary>
        ExDataPanels.OptVariableLen m_oOptVariableLen = new ExDataPanels.OptVariableLen();
        ExDataPanels.OptFixedLen m_oOptFixedLen = new ExDataPanels.OptFixedLen();
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SetExData()
        {
            InitializeComponent();

            //Window Title
            Title = GetString(Const.ResourceKeys.Window.Title);
        }
        #endregion Constructor

        #region Publics
        /// <summary>
        /// Show MessageBox
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool ShowMessageBox()
        {
            // Returns true as soon as one check fails and its warning has been shown, and false
            // only when all checks pass. The order is the file editor, then the panel for the
            // current type, then field items, then condition items.
            String userMessage;

            // The file path editor's own check runs first; if it reports a problem, no other
            // setting is examined.
            if (beFile.ShowMessageBox()) return true;

            //設定値のチェック
            if (MyData.FileType == EnumExternalFileType.Variable)
            {
                // The visible panel's own check comes before the field-item rules, so panel errors
                // are reported first.
                if (m_oOptVariableLen.ShowMessageBox())
                {
                    return true;
                }

                //可変長項目設定の設定値のチェック
                EnumInvalidVariableFieldItem invalid1;
                TELRIVIA.MLV5.Common.Input.Data.VariableFieldItem invalidItem1;
                // The library reports which rule failed as an enum value plus the offending item;
                // only the enum value is used, turned into text through its display-string
                // attribute.
                if (Library.IsInvalidSettingOfVariableFieldItems(MyData.VariableFileSettings, out invalid1, out invalidItem1))
                {
                    userMessage = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidVariableFieldItem), invalid1);

                    // The warning has two lines: the rule's display text, a newline, then the
                    // W_SetFieldVariable resource text.
                    StringBuilder sb = new StringBuilder();
                    sb.Clear();
                    sb.Append(userMessage);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(GetString(Const.ResourceKeys.MessageBoxText.W_SetFieldVariable));
                    MessageBoxBase.ShowWarnningLevelMessage(sb.ToString(), MessageBoxButton.OK, null, "#AppName#");
                    // Focus moves to the Field button so the user can open the field settings, but
                    // only when it is enabled.
                    if (btnField.IsEnabled) btnField.Focus();
                    return true;
                }

                //可変長条件設定の設定値のチェック
                if (MyData.VariableFileSettings.VariableFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All)
                {
                    EnumInvalidConditionItem invalid2;
                    ConditionItem invalidItem2;
                    if (Library.IsInvalidSettingOfVariableConditionItems(MyData.VariableFileSettings, out invalid2, out invalidItem2))
                    {

                        userMessage = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidConditionItem), invalid2);

                        StringBuilder sb = new StringBuilder();
                        sb.Clear();
                        sb.Append(userMessage);
                        sb.Append(System.Environment.NewLine);
                        sb.Append(GetString(Const.ResourceKeys.MessageBoxText.W_SetFieldVariable));
                        MessageBoxBase.ShowWarnningLevelMessage(sb.ToString(), MessageBoxButton.OK, null, "#AppName#");
                        if (btnField.IsEnabled) btnField.Focus();
                        return true;
                    }
                }
            }
            else
            {
                // Any FileType other than Variable is validated through the fixed-length path.
                if (m_oOptFixedLen.ShowMessageBox())
                {
                    return true;
                }

                //固定長項目設定の設定値のチェック
                EnumInvalidFixedFieldItem invalid1;
                TELRIVIA.MLV5.Common.Input.Data.FixedFieldItem invalidItem1;
                if (Library.IsInvalidSettingOfFixedFieldItems(MyData.FixedFileSettings, out invalid1, out invalidItem1))
                {
                    userMessage = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidFixedFieldItem), invalid1);

                    StringBuilder sb = new StringBuilder();
                    sb.Clear();
                    sb.Append(userMessage);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(GetString(Const.ResourceKeys.MessageBoxText.W_SetFieldFixed));
                    MessageBoxBase.ShowWarnningLevelMessage(sb.ToString(), MessageBoxButton.OK, null, "#AppName#");
                    if (btnField.IsEnabled) btnField.Focus();
                    return true;
                }

                //固定長条件設定の設定値のチェック
                if (MyData.FixedFileSettings.FixedFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All)
                {
                    EnumInvalidConditionItem invalid2;
                    ConditionItem invalidItem2;
                    if (Library.IsInvalidSettingOfFixedConditionItems(MyData.FixedFileSettings, out invalid2, out invalidItem2))
                    {

                        userMessage = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidConditionItem), invalid2);

                        StringBuilder sb = new StringBuilder();
                        sb.Clear();
                        sb.Append(userMessage);
                        sb.Append(System.Environment.NewLine);
                        sb.Append(GetString(Const.ResourceKeys.MessageBoxText.W_SetFieldFixed));
                        MessageBoxBase.ShowWarnningLevelMessage(sb.ToString(), MessageBoxButton.OK, null, "#AppName#");
                        if (btnField.IsEnabled) btnField.Focus();
                        return true;
                    }
                }
            }

            // No check failed, so OkCommandExecuted may set DialogResult and close.
            return false;
        }
        #endregion Publics

        #region Privates

        /// <summary>
        /// Shows the panel matching FileType and sets HelpId from the application type; for any
        /// application type other than the three listed, HelpId keeps its previous value.
        /// </summary>
        private void SetSettingControl()
        {
            // Returns early while the window is not initialized; the Load handler calls this
            // method again, so the panel is chosen at least once before the dialog is used.
            if (!IsInitialized) return;

            if (MyData.FileType == EnumExternalFileType.Variable)
            {
                userSetting.Content = m_oOptVariableLen;

                switch (Manager.App.ApplicationType)
                {
                    case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_Input_SetExData_Variable"; break;
                    case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_Input_SetExData_Variable"; break;
                    case EnumApplicationType.MLPrint: HelpId = "MLPrint_Dialog_Data_SetExData_Variable"; break;
                }
            }
            else
            {
                userSetting.Content = m_oOptFixedLen;
                switch (Manager.App.ApplicationType)
                {
                    case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_Input_SetExData_Fixed"; break;
                    case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_Input_SetExData_Fixed"; break;
                    case EnumApplicationType.MLPrint: HelpId = "MLPrint_Dialog_Data_SetExData_Fixed"; break;
                }
            }
        }
        #endregion

        #region Events

        //コントロール：Load
        private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            if (MyData == null) return;

            // The list is rebuilt on every Load from the enum's display strings.
            FileTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumExternalFileType));

            //Data
            m_oOptVariableLen.DataContext = MyData;
            m_oOptFixedLen.DataContext = MyData;

            SetSettingControl();

            // The file path editor gets the initial focus.
            beFile.Focus();
        }
        //コントロール：DataContextChanged
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When IsAuto is set, auto settings are applied to the panel matching FileType; a
            // FileType that is neither Variable nor Fixed does nothing here.
            if (MyData == null) return;

            // 自動設定
            if (MyData.IsAuto)
            {
                if (MyData.FileType == EnumExternalFileType.Variable)
                {
                    m_oOptVariableLen.SetAutoSettingToOption();
                }
                else if (EnumExternalFileType.Fixed == MyData.FileType)
                {
                    m_oOptFixedLen.SetAutoSettingToOption();
                }
            }
        }

        //beFile：defaultButtonClick
        private void beFileDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the editor's path resolved through GetLoadSaveFilePath, and
            // with both checks off it accepts a file name that does not yet exist.
            CustomOpenFileDialog dlg = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);
            dlg.Title = GetString(Const.ResourceKeys.FileDialog.Title);

            // parameter
            dlg.IsCheckFileExists = false;
            dlg.IsCheckCreateFile = false;
            dlg.FileName = Manager.File.GetLoadSaveFilePath(beFile.EditValue as string);

            // Only the variable-length branch enables the encoding option, preset from
            // VariableFileSettings.EncodingType, and picks a FilterIndex.
            if (MyData.FileType == EnumExternalFileType.Variable)
            {
                dlg.CustomFuncion = EnumFileDialogCustomFuncion.Encoding; //エンコード処理ありのダイアログ

                dlg.EncodeType = MyData.VariableFileSettings.EncodingType;
                dlg.Filter = GetString(Const.ResourceKeys.FileDialog.VariableTypeFilter);

                // With no current file name the first filter is selected.
                if (string.IsNullOrEmpty(dlg.FileName))
                {
                    dlg.FilterIndex = 1;
                }
                else
                {
                    // The extension is compared in lower case, e.g. "data.TXT" gives ".txt" and
                    // index 2, a name without extension gives index 1, and "data.dat" falls to the
                    // default index 4.
                    switch (System.IO.Path.GetExtension(dlg.FileName).ToLower())
                    {
                        case "":
                        case ".csv":
                            dlg.FilterIndex = 1;
                        break;

                        case ".txt":
                        dlg.FilterIndex = 2;
                        break;

                    case ".prn":
                        dlg.FilterIndex = 3;
                        break;

                    default:
                        dlg.FilterIndex = 4;
                        break;
                    }
                }
            }
            else
            {
                // Fixed-length files get their own filter, and neither an encoding option nor a
                // FilterIndex is set.
                dlg.Filter = GetString(Const.ResourceKeys.FileDialog.FixedTypeFilter);
            }
    
            EnumResult result = dlg.ShowDialog(Window.GetWindow(this));

            if (EnumResult.OK == result)
            {
                beFile.EditValue = dlg.FileName;
                // Pushes the chosen path to the bound source right away instead of waiting for the
                // editor's own update.
                beFile.UpdateSource(false, false);

                // CustomFuncion is Encoding only when it was set in the variable-length branch, so
                // the chosen encoding is written back only for variable-length files.
                if (dlg.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                {
                    MyData.VariableFileSettings.EncodingType = dlg.EncodeType;
                }
            }
        }

        //beFile：Validate
        private void beFileValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            string userMessage;

            // Checks the value as a file path no longer than the editor's MaxLength; the item name
            // is used to build the message text.
            EnumValidateResult validateResult = LibUI.ValidateString(e.Value, false, 0, beFile.MaxLength, EnumValidateType.FilePath,
                                                GetString(Const.ResourceKeys.ItemName.FileName),out userMessage);

            // An empty value passes here, so a blank path is not flagged while editing.
            if (validateResult == EnumValidateResult.OK || validateResult == EnumValidateResult.Empty)
            {
                e.IsValid = true;
            }
            else
            {
                e.IsValid = false;
                // A failure is marked with a warning-level error on the editor itself.
                e.SetError(userMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }

        //beFile：SourceUpdated
        private void beFile_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (!IsLoaded) { return; }
        }

        //chkAutoSet：Checked
        private void chkAutoSetChecked(object sender, RoutedEventArgs e)
        {
            // Checking the box applies the auto settings to the panel matching the current
            // FileType.
            if (MyData.FileType == EnumExternalFileType.Variable)
            {
                m_oOptVariableLen.SetAutoSettingToOption();
            }
            else if (EnumExternalFileType.Fixed == MyData.FileType)
            {
                m_oOptFixedLen.SetAutoSettingToOption();
            }

        }


        //drpFileType：SelectedIndexChanged
        private void drpFileTypeSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Re-selects the panel and help id for the newly selected file type.
            SetSettingControl();
        }

        //コマンド：SetField
        private void SetFieldCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string userMessage;
            if (MyData.FileType == EnumExternalFileType.Variable)
            {
                //ファイルフォーマット（可変長）設定	
                SetFieldVariable dlg = new SetFieldVariable(MyData.IsAuto, MyData.BindFileName)
                {
                    Owner = this,
                    DataContext = MyData.VariableFileSettings.Clone()
                };

                // The child dialog edits a clone of VariableFileSettings, so cancelling leaves
                // MyData's settings unchanged.
                EnumResult isOk = dlg.ShowDialog(out userMessage);

                if (EnumResult.OK == isOk)
                {
                    // On OK the edited clone replaces the settings object held by MyData.
                    MyData.VariableFileSettings = dlg.DataContext as VariableFileSettings;
                }
            }
            else
            {
                //ファイルフォーマット（固定長）設定
                SetFieldFixed dlg = new SetFieldFixed(MyData.IsAuto, MyData.BindFileName)
                {
                    Owner = this,
                    DataContext = MyData.FixedFileSettings.Clone()
                };

                // Same pattern for fixed-length: a clone is edited and replaces FixedFileSettings
                // only on OK.
                EnumResult isOk = dlg.ShowDialog(out userMessage);

                if (EnumResult.OK == isOk)
                {
                    MyData.FixedFileSettings = dlg.DataContext as FixedFileSettings;
                }
            }
        }

        private void SetFieldCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //コマンド：Ok
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // True from ShowMessageBox means a warning was shown, so the dialog stays open.
            if (ShowMessageBox()) return; //エラーチェック

            // DialogResult is set before Close so the caller sees the dialog as accepted.
            DialogResult = true;
            Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //コマンド：Cancel
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancelling closes with DialogResult false and keeps no further changes; edits
            // already bound into MyData are not undone here.
            DialogResult = false;
            Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Excel電文仕様書作成
        private void ExcelAutomationCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The parameter may be the enum itself or its name as a string; any other
                // parameter, or a name that does not parse, leaves None, which matches no case in
                // the switch.
                EnumAutomationType automationType = EnumAutomationType.None;
                if (e.Parameter is EnumAutomationType)
                {
                    automationType = (EnumAutomationType)e.Parameter;
                }
                else if (e.Parameter is string)
                {
                    if (!Enum.TryParse<EnumAutomationType>((string)e.Parameter, out automationType))
                    {
                        automationType = EnumAutomationType.None;
                    }
                }

                switch (automationType)
                {
                    case EnumAutomationType.ExternalFileSpecification:

                        // The generator receives the current file path, sheet settings only when
                        // the open file is a Layout (null otherwise), a clone of the input objects
                        // as input items, and a clone of MyData, so generation works on copies
                        // rather than on the dialog's live settings.
                        ExternalFileInfo oExcelParams = new ExternalFileInfo();
                        oExcelParams.LayoutFilePath = Manager.File.FilePath;
                        oExcelParams.SheetSettings = (Manager.File.FileType == TELRIVIA.MLV5.EnumFileType.Layout) ? Manager.File.MLFile.DesignSettings.SheetSettings.Clone() as Design.Data.SheetSettings : null;
                        oExcelParams.InputItems = (Manager.Input.GetInputSettings().InputObjects.Clone() as ArrayOfInputObject).GetInputItems(EnumGetInputItemsMask.All);
                        oExcelParams.ExternalFileSettings = MyData.Clone() as ExternalFileSettings;
                        try
                        {
                            // Fixed produces the fixed-length specification; any other FileType
                            // produces the variable-length one.
                            if (oExcelParams.ExternalFileSettings.FileType == EnumExternalFileType.Fixed)
                            {
                                ExcelSpecification.CreateExcelFixedlFileSpecification(oExcelParams);
                            }
                            else
                            {
                                ExcelSpecification.CreateExcelVariablelFileSpecification(oExcelParams);
                            }
                        }
                        catch (Exception err)
                        {
                            // A failure during generation is logged and reported with its own
                            // message, then the handler returns.
                            HandleException(err, false);
                            MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateExternalFileSpecification, err.Message), MessageBoxButton.OK, null, "#AppName#");
                            return;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // This catch covers failures outside generation, such as while collecting the
                // parameters.
                HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateExcelSpecification, ex.Message), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        private void ExcelAutomationCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute stays false unless the application allows Excel automation.
            e.CanExecute = false;
            if (!Manager.App.AllowExcelAutomation) return;
            e.CanExecute = true;
        }

        //大項目：ヘルプ
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is the value last set by SetSettingControl; any exception goes to
                // HandleException with true.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
