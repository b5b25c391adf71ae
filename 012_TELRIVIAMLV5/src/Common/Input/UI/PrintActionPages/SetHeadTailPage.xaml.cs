/*
 * Lets the user switch head and tail file output on or off for a print operation, choose each file
 * locally or from the server, and check that the chosen file matches the current design. The page
 * reads and writes a PrintOperationSettings taken from DataContext; its HeaderTailSettings is
 * created on DataContext change if missing, and the Loaded handler builds the output-timing combo
 * lists and adjusts their SortingCut entries. Each path editor's Validate handler loads the chosen
 * file and compares it with the page's DesignSettings, caching the last path and its error per
 * side so that validating an unchanged path does not reload the file. The checkbox SourceUpdated
 * handlers re-run that validation, and a host calls ShowMessageBox to learn whether a problem was
 * reported.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    public partial class SetHeadTailPage : LingualUserControl
    {
        #region Constructor

        /// <summary>
        /// Takes the base folder and design settings from the file currently open in Manager.File;
        /// the validation handlers need both, because relative paths are rooted against
        /// m_sBaseFolder and loaded files are compared with m_oDesignSettings.
        /// </summary>
        public SetHeadTailPage()
        {
            this.InitializeComponent();

            m_sBaseFolder = Manager.File.Folder;
            m_oDesignSettings = Manager.File.MLFile.DesignSettings;
        }

        /// <summary>
        /// Same as the parameterless constructor, but the caller supplies the folder used to root
        /// relative head/tail paths and the design settings that chosen files must match.
        /// </summary>
        public SetHeadTailPage(string sBaseFolder, DesignSettings oDesignSettings)
        {
            this.InitializeComponent();

            m_sBaseFolder = sBaseFolder;
            m_oDesignSettings = oDesignSettings;
        }

        #endregion

        #region Property

        /// <summary>
        /// Items for the header output timing combo; built in UserControlLoaded, so null until the
        /// control has loaded outside design mode. The setter is private and goes through the
        /// dependency property, so bindings see the new list.
        /// </summary>
        public List<ComboBoxEditItem> HeaderOutputTimingItems
        {
            get { return this.GetValue(HeaderOutputTimingItemsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(HeaderOutputTimingItemsProperty, value); }
        }

        /// <summary>
        /// Tail counterpart of HeaderOutputTimingItems, filled and adjusted in the same Loaded
        /// pass.
        /// </summary>
        public List<ComboBoxEditItem> TailOutputTimingItems
        {
            get { return this.GetValue(TailOutputTimingItemsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(TailOutputTimingItemsProperty, value); }
        }

        /// <summary>
        /// Null when DataContext is null or is not a PrintOperationSettings; the Loaded,
        /// DataContextChanged and Validate handlers test for this, while ShowMessageBox and the
        /// browse buttons use it directly.
        /// </summary>
        private PrintOperationSettings MyData
        {
            get { return this.DataContext as PrintOperationSettings; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true as soon as one problem has been reported and false when nothing was
        /// reported. The head is checked before the tail, and each side only when its output flag
        /// is set; a true result from the path editor's own ShowMessageBox is passed straight up.
        /// Example: head enabled with an empty name and tail enabled with a bad path gives only the
        /// head warning.
        /// </summary>
        public bool ShowMessageBox()
        {
            if (this.MyData.HeaderTailSettings.HasHeaderOutput)
            {
                if (this.beHeadPath.ShowMessageBox())
                    return true;

                // Reached only when the editor returned false, so the shared HeadTailNameError
                // message appears for an empty name that the path validation accepted as Empty.
                if (string.IsNullOrEmpty(this.MyData.HeaderTailSettings.HeaderFileName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.Validate.HeadTailNameError));
                    return true;
                }
            }

            // Tail side runs only after the head side found nothing, with the same
            // editor-then-name order.
            if (this.MyData.HeaderTailSettings.HasTailOutput)
            {
                if (this.beTailPath.ShowMessageBox())
                    return true;

                if (string.IsNullOrEmpty(this.MyData.HeaderTailSettings.TailFileName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.Validate.HeadTailNameError));
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Private Methods, Events

        /// <summary>
        /// Runs again on every load, so the timing lists are rebuilt each time; nothing happens
        /// without a PrintOperationSettings in DataContext.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
                return;

            if (DesignerProperties.GetIsInDesignMode(this) == false)
            {
                // Both lists are built from the enums' display-string attributes and must exist
                // before the SortingCut entries are adjusted below.
                this.HeaderOutputTimingItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumHeaderOutputTiming));
                this.TailOutputTimingItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumTailOutputTiming));

                // Multiple takes precedence over device type: with IsMultiple, SortingCut stays
                // listed but disabled on any device; otherwise it is collapsed for every device
                // type except TelriviaPrinter, and a single TelriviaPrinter job keeps it as is.
                if (this.MyData.IsMultiple)
                {
                    // 分割連刷は「断裁前」をサポートしていない
                    LibUI.SetIsEnabledItemSource(this.HeaderOutputTimingItems, EnumHeaderOutputTiming.SortingCut, false);
                    LibUI.SetIsEnabledItemSource(this.TailOutputTimingItems, EnumTailOutputTiming.SortingCut, false);
                }
                else if (this.m_oDesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter)
                {
                    // TELRIVIA プリンタ以外は「断裁前」をサポートしていない
                    LibUI.SetVisibilityItemSource(this.HeaderOutputTimingItems, EnumHeaderOutputTiming.SortingCut, System.Windows.Visibility.Collapsed);
                    LibUI.SetVisibilityItemSource(this.TailOutputTimingItems, EnumTailOutputTiming.SortingCut, System.Windows.Visibility.Collapsed);
                }
            }

            // コンパクト版の場合
            if (Manager.App.IsCompactEdition)
            {
                // The compact-edition check runs even in design mode. Flags are written only when
                // set, and with both cleared the Validate handlers accept any path and
                // ShowMessageBox skips both sides.
                if (this.MyData.HeaderTailSettings.HasHeaderOutput)
                    this.MyData.HeaderTailSettings.HasHeaderOutput = false;

                if (this.MyData.HeaderTailSettings.HasTailOutput)
                    this.MyData.HeaderTailSettings.HasTailOutput = false;

                // Disabling the checkboxes keeps the user from turning output back on in this
                // edition.
                this.chkHead.IsEnabled = false;
                this.chkTail.IsEnabled = false;
            }
            else
            {
                // Set explicitly so that a page shown again reflects the current edition rather
                // than a previous state.
                this.chkHead.IsEnabled = true;
                this.chkTail.IsEnabled = true;
            }
        }

        /// <summary>
        /// Guarantees a HeaderTailSettings object for the bindings and for the browse buttons and
        /// ShowMessageBox, which dereference it without a null check.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null)
                return;

            if (this.MyData.HeaderTailSettings == null)
                this.MyData.HeaderTailSettings = new Input.Data.HeaderTailSettings();
        }

        /* Head PATH */

        private void beHeadPathDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // 現在のファイル参照場所を取得
            Manager.File.GetFileReferenceLocation(out EnumFileReferenceLocation location);

            // Only the Local and Server locations open a picker; any other value leaves the path
            // unchanged.
            switch (location)
            {
                case EnumFileReferenceLocation.Local:
                    {
                        // ローカルファイルならダイアログを表示して ヘッドファイルを選択
                        CustomOpenFileDialog dialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectHead);

                        dialog.Title = GetString("HeadDialog.Title");
                        dialog.Filter = MLV5.Common.File.Library.GetFilter(EnumFileType.HeadTail);

                        if (string.IsNullOrEmpty(this.MyData.HeaderTailSettings.HeaderFileName) == false)
                        {
                            // Starts the dialog on the current head file, rooted against the base
                            // folder when it is stored as a relative name.
                            dialog.FileName = LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, this.MyData.HeaderTailSettings.HeaderFileName);
                        }

                        if (dialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
                        {
                            // The chosen path is placed in the editor and then pushed to its
                            // binding with UpdateSource, the same pair used for the server case
                            // below.
                            this.beHeadPath.EditValue = dialog.FileName;
                            this.beHeadPath.UpdateSource(false, false);
                        }
                        break;
                    }

                case EnumFileReferenceLocation.Server:
                    {
                        // サーバファイルなら専用画面を表示して ヘッドファイルを選択
                        (EnumResult result, string sFileName, _, _) = Manager.File.OpenFromServer(EnumFileType.HeadTail, false, false);

                        if (result == EnumResult.OK)
                        {
                            this.beHeadPath.EditValue = sFileName;
                            this.beHeadPath.UpdateSource(false, false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Validates the head path: roots it, skips reloading when it is the same path as last
        /// time, then loads the file and stops at the first mismatch, storing that message in
        /// m_sOldHeaderFilePathValidationError. Checks run in order: file readable, HeadTail type,
        /// global information file, device type, device-specific settings, sheet size.
        /// </summary>
        private void beHeadPathValidate(object sender, ValidationEventArgs e)
        {
            // The cache comparison and every later check use this rooted form rather than the raw
            // editor text.
            string sFilePath = LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, e.Value as string);

            // Computed before the field below is overwritten, so it compares with the path of the
            // previous call.
            bool isEqual = MLV5.Common.File.Library.EqualsFilePath(sFilePath, this.m_sOldDoValidateHeaderFilePath);

            // The remembered path is updated here and cleared again below when output is off, so
            // a path first seen with output off gets the full check once output is enabled.
            this.m_sOldDoValidateHeaderFilePath = sFilePath;

            // Returns without touching e.IsValid, leaving whatever state the event arguments
            // arrived with.
            if (this.MyData == null || this.MyData.HeaderTailSettings == null)
                return;

            // With head output off any path is accepted, and the cached path is cleared so that
            // enabling output forces a full check.
            if (!this.MyData.HeaderTailSettings.HasHeaderOutput) // 出力しない
            {
                this.m_sOldDoValidateHeaderFilePath = string.Empty;
                e.IsValid = true;
                return;
            }

            // ValidateString gives Empty, OK, or another result whose message is returned in
            // sValidateResult and shown in the final else branch.
            EnumValidateResult validateResult = LibUI.ValidateString(sFilePath, false,
                0,
                this.beHeadPath.MaxLength,
                EnumValidateType.ExistedFilePathConvert, GetString(Const.ResourceKeys.ItemName.HeadPath), out string sValidateResult);

            // An empty path counts as valid here; ShowMessageBox reports the missing name
            // separately. Both cache fields are cleared, so the next non-empty path is fully
            // checked.
            if (validateResult == EnumValidateResult.Empty)
            {
                this.m_sOldHeaderFilePathValidationError = string.Empty;
                this.m_sOldDoValidateHeaderFilePath = string.Empty;

                e.IsValid = true;
                return;
            }
            else if (validateResult == EnumValidateResult.OK)
            {
                // ファイルパスが前回の検証と同じならエラーメッセージだけ引き回して終了
                if (isEqual)
                {
                    // Re-applies the stored outcome without reading the file again. Example: a
                    // path that failed the sheet-size check shows the same warning on every later
                    // validation until the path changes.
                    if (string.IsNullOrEmpty(this.m_sOldHeaderFilePathValidationError))
                    {
                        e.IsValid = true;
                    }
                    else
                    {
                        e.IsValid = false;
                        e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    return;
                }

                // Reset before the checks; each failing check below stores its message and
                // returns, so the field ends with the first failure's message, or empty if all
                // pass.
                this.m_sOldHeaderFilePathValidationError = string.Empty;

                // 編集中ファイルならそのまま取得
                // それ以外ならファイルを読み込んで取得
                // ファイルが読み込めない場合はエラー
                MLV5.Common.File.Data.MLFile file = Manager.File.GetReferFile(sFilePath);

                // A file already open in the manager is used as is; otherwise it is loaded from
                // disk and the loader's error text is inserted into the warning.
                if (file == null)
                {
                    file = MLV5.Common.File.Library.LoadMLFile(sFilePath, out string sError);

                    if (file == null)
                    {
                        e.IsValid = false;
                        this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadReadFailed, sError);

                        e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }

                // Only head/tail design files may be used as a head.
                if (file.FileType != TELRIVIA.MLV5.EnumFileType.HeadTail)
                {
                    e.IsValid = false;
                    this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadFileType);

                    e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                // Checked only when the head file names a global information file. The page's own
                // setting is rooted from the base folder, while the head's setting is rooted from
                // the head file's directory, and the two rooted paths must be equal.
                if (string.IsNullOrEmpty(file.DesignSettings.GlobalInformationFile) == false)
                {
                    string sGlobalInformationFile1 = string.IsNullOrEmpty(this.m_oDesignSettings.GlobalInformationFile) ?
                        string.Empty : LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, this.m_oDesignSettings.GlobalInformationFile);

                    string sGlobalInformationFile2 = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sFilePath), file.DesignSettings.GlobalInformationFile);

                    if (MLV5.Common.File.Library.EqualsFilePath(sGlobalInformationFile2, sGlobalInformationFile1) == false)
                    {
                        e.IsValid = false;
                        this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadGlobalMismatch);

                        e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }

                // Device types must match first, so the switch below only compares settings
                // between designs for the same device.
                if (this.m_oDesignSettings.DeviceType != file.DesignSettings.DeviceType)
                {
                    e.IsValid = false;
                    this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadPrinterTypeMismatch);

                    e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                // TelriviaPrinter compares printer model and sensor type, ColorPrinter compares
                // printer model and dots-per-metre value, and any other device type goes straight
                // to the sheet-size check.
                switch (this.m_oDesignSettings.DeviceType)
                {
                    case EnumDeviceType.TelriviaPrinter:
                        {
                            if (this.m_oDesignSettings.PrinterModel.Equals(file.DesignSettings.PrinterModel) == false)
                            {
                                e.IsValid = false;
                                this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadPrinterModelMismatch);

                                e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }

                            if (this.m_oDesignSettings.SheetSettings.SensorType.Equals(file.DesignSettings.SheetSettings.SensorType) == false)
                            {
                                e.IsValid = false;
                                this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadSensorTypeMismatch);

                                e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                            break;
                        }

                    case EnumDeviceType.ColorPrinter:
                        {
                            if (this.m_oDesignSettings.PrinterModel != file.DesignSettings.PrinterModel)
                            {
                                e.IsValid = false;
                                this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadDriverMismatch);

                                e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                            if (this.m_oDesignSettings.PrinterDpm != file.DesignSettings.PrinterDpm)
                            {
                                e.IsValid = false;
                                this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadDpiMismatch);

                                e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                            break;
                        }
                }

                // Width and height must both match exactly; a difference in either fails. Passing
                // this check leaves e.IsValid untouched and the cached error empty.
                if (this.m_oDesignSettings.SheetSettings.SheetWidth != file.DesignSettings.SheetSettings.SheetWidth ||
                    this.m_oDesignSettings.SheetSettings.SheetHeight != file.DesignSettings.SheetSettings.SheetHeight)
                {
                    e.IsValid = false;
                    this.m_sOldHeaderFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_HeadSheetSizeMismatch);

                    e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
            }
            else
            {
                // Other ValidateString results show its own message and store it as the cached
                // error for this path.
                e.IsValid = false;
                this.m_sOldHeaderFilePathValidationError = sValidateResult;

                e.SetError(this.m_sOldHeaderFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
        }

        // パス自体に変更がない場合でも編集モードが終了したタイミングでパスの検証を行う
        // パス自体に変更がない場合 e.IsValid = true の値が残ったままになる
        private void chkHead_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Turning output off makes the handler accept and clear the cache; turning it on runs
            // the full check on the path already in the editor.
            this.beHeadPath.DoValidate();
        }

        /* TailPath */

        private void beTailPathDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // 現在のファイル参照場所を取得
            Manager.File.GetFileReferenceLocation(out EnumFileReferenceLocation location);

            // Same flow as the head button, using TailFileName, the SelectTail dialog type and
            // beTailPath.
            switch (location)
            {
                case EnumFileReferenceLocation.Local:
                    {
                        // ローカルファイルならダイアログを表示して テールファイルを選択
                        CustomOpenFileDialog dialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectTail);

                        dialog.Title = GetString("TailDialog.Title");
                        dialog.Filter = MLV5.Common.File.Library.GetFilter(EnumFileType.HeadTail);
                        
                        if (string.IsNullOrEmpty(this.MyData.HeaderTailSettings.TailFileName) == false)
                        {
                            dialog.FileName = LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, this.MyData.HeaderTailSettings.TailFileName);
                        }

                        if (dialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
                        {
                            this.beTailPath.EditValue = dialog.FileName;
                            this.beTailPath.UpdateSource(false, false);
                        }
                        break;
                    }

                case EnumFileReferenceLocation.Server:
                    {
                        // サーバファイルなら専用画面を表示して テールファイルを選択
                        (EnumResult result, string sFileName, _, _) = Manager.File.OpenFromServer(EnumFileType.HeadTail, false, false);

                        if (result == EnumResult.OK)
                        {
                            this.beTailPath.EditValue = sFileName;
                            this.beTailPath.UpdateSource(false, false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Tail counterpart of beHeadPathValidate: same rooting, cache comparison, check order and
        /// first-failure-wins rule, using the tail fields and Tail message keys.
        /// </summary>
        private void beTailPathValidate(object sender, ValidationEventArgs e)
        {
            string sFilePath = LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, e.Value as string);

            bool isEqual = MLV5.Common.File.Library.EqualsFilePath(sFilePath, this.m_sOldDoValidateTailFilePath);

            // Updated before the null and output checks, then cleared below when tail output is
            // off, exactly as on the head side.
            this.m_sOldDoValidateTailFilePath = sFilePath;

            if (this.MyData == null || this.MyData.HeaderTailSettings== null)
                return;

            if (!this.MyData.HeaderTailSettings.HasTailOutput) // 出力しない
            {
                this.m_sOldDoValidateTailFilePath = string.Empty;
                e.IsValid = true;
                return;
            }

            EnumValidateResult validateResult = LibUI.ValidateString(sFilePath, false,
                0,
                this.beTailPath.MaxLength,
                EnumValidateType.ExistedFilePathConvert, GetString(Const.ResourceKeys.ItemName.TailPath), out string sValidateResult);

            // An empty tail path passes here; ShowMessageBox reports the missing name when tail
            // output is on.
            if (validateResult == EnumValidateResult.Empty)
            {
                e.IsValid = true;
                return;
            }
            else if (validateResult == EnumValidateResult.OK)
            {
                // ファイルパスが前回の検証と同じならエラーメッセージだけ引き回して終了
                if (isEqual)
                {
                    // Re-applies the stored tail outcome for an unchanged path without reloading
                    // the file.
                    if (string.IsNullOrEmpty(this.m_sOldTailFilePathValidationError))
                    {
                        e.IsValid = true;
                    }
                    else
                    {
                        e.IsValid = false;
                        e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                    return;
                }

                // Cleared before the checks so that it ends holding the first failing check's
                // message, or empty if all pass.
                this.m_sOldTailFilePathValidationError = string.Empty;

                // 編集中ファイルならそのまま取得
                // それ以外ならファイルを読み込んで取得
                // ファイルが読み込めない場合はエラー
                MLV5.Common.File.Data.MLFile file = Manager.File.GetReferFile(sFilePath);

                // A file open in the manager is used directly; otherwise it is loaded from disk,
                // and a failed load reports the loader's error.
                if (file == null)
                {
                    file = MLV5.Common.File.Library.LoadMLFile(sFilePath, out string sError);

                    if (file == null)
                    {
                        e.IsValid = false;
                        this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailReadFailed, sError);

                        e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }

                if (file.FileType != TELRIVIA.MLV5.EnumFileType.HeadTail)
                {
                    e.IsValid = false;
                    this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailFileType);

                    e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                // The tail's global information file is rooted from the tail file's directory and
                // must equal the page's own, which is rooted from the base folder.
                if (!string.IsNullOrEmpty(file.DesignSettings.GlobalInformationFile))
                {
                    string sGlobalInformationFile1 =
                        string.IsNullOrEmpty(this.m_oDesignSettings.GlobalInformationFile) ? string.Empty : LibString.GetRootedPathFromBaseFolder(this.m_sBaseFolder, this.m_oDesignSettings.GlobalInformationFile);

                    string sGlobalInformationFile2 = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sFilePath), file.DesignSettings.GlobalInformationFile);

                    if (!MLV5.Common.File.Library.EqualsFilePath(sGlobalInformationFile2, sGlobalInformationFile1))
                    {
                        e.IsValid = false;
                        this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailGlobalMismatch);

                        e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }

                // Device type must match before the device-specific comparisons in the switch.
                if (this.m_oDesignSettings.DeviceType != file.DesignSettings.DeviceType)
                {
                    e.IsValid = false;
                    this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailPrinterTypeMismatch);

                    e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                // TelriviaPrinter compares model and sensor type, ColorPrinter compares model and
                // dots-per-metre value, and other device types skip to sheet size.
                switch (this.m_oDesignSettings.DeviceType)
                {
                    case EnumDeviceType.TelriviaPrinter:
                        {
                            if (this.m_oDesignSettings.PrinterModel.Equals(file.DesignSettings.PrinterModel) == false)
                            {
                                e.IsValid = false;
                                this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailPrinterModelMismatch);

                                e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }

                            if (this.m_oDesignSettings.SheetSettings.SensorType.Equals(file.DesignSettings.SheetSettings.SensorType) == false)
                            {
                                e.IsValid = false;
                                this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailSensorTypeMismatch);

                                e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }

                            break;
                        }

                    case EnumDeviceType.ColorPrinter:
                        {
                            if (this.m_oDesignSettings.PrinterModel != file.DesignSettings.PrinterModel)
                            {
                                e.IsValid = false;
                                this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailDriverMismatch);

                                e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                            if (this.m_oDesignSettings.PrinterDpm != file.DesignSettings.PrinterDpm)
                            {
                                e.IsValid = false;
                                this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailDpiMismatch);

                                e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }

                            break;
                        }
                }

                // Either dimension differing fails the tail file.
                if (this.m_oDesignSettings.SheetSettings.SheetWidth != file.DesignSettings.SheetSettings.SheetWidth ||
                    this.m_oDesignSettings.SheetSettings.SheetHeight != file.DesignSettings.SheetSettings.SheetHeight)
                {
                    e.IsValid = false;
                    this.m_sOldTailFilePathValidationError = GetString(Const.ResourceKeys.MessageBoxText.W_TailSheetSizeMismatch);

                    e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
            }
            else
            {
                // The message from ValidateString is shown and kept as the cached tail error.
                e.IsValid = false;
                this.m_sOldTailFilePathValidationError = sValidateResult;

                e.SetError(this.m_sOldTailFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }

        // パス自体に変更がない場合でも編集モードが終了したタイミングでパスの検証を行う
        // パス自体に変更がない場合 e.IsValid = true の値が残ったままになる
        private void chkTail_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Re-runs tail validation when the checkbox changes, so turning output on or off
            // updates the editor's error state without editing the path.
            this.beTailPath.DoValidate();
        }

        #endregion

        #region Variables

        /// <summary>
        /// Backs HeaderOutputTimingItems with a null default; the property wrapper reads it back as
        /// a List of ComboBoxEditItem.
        /// </summary>
        public static readonly DependencyProperty HeaderOutputTimingItemsProperty =
            DependencyProperty.Register("HeaderOutputTimingItems", typeof(List<ComboBoxEditItem>), typeof(SetHeadTailPage), new PropertyMetadata(null));

        /// <summary>
        /// Backs TailOutputTimingItems in the same way.
        /// </summary>
        public static readonly DependencyProperty TailOutputTimingItemsProperty =
            DependencyProperty.Register("TailOutputTimingItems", typeof(List<ComboBoxEditItem>), typeof(SetHeadTailPage), new PropertyMetadata(null));

        /// <summary>
        /// Folder used to root relative head, tail and global information paths; fixed at
        /// construction.
        /// </summary>
        private string m_sBaseFolder;

        /// <summary>
        /// Head cache pair: the rooted path of the last validation and that validation's message,
        /// where an empty message means it passed. Both are read only when isEqual is true.
        /// </summary>
        private string m_sOldDoValidateHeaderFilePath = string.Empty;
        private string m_sOldHeaderFilePathValidationError = string.Empty;

        /// <summary>
        /// Tail cache pair, used in the same way as the head pair.
        /// </summary>
        private string m_sOldDoValidateTailFilePath = string.Empty;
        private string m_sOldTailFilePathValidationError = string.Empty;

        /// <summary>
        /// Design settings of the current design, compared field by field with each chosen head or
        /// tail file.
        /// </summary>
        private DesignSettings m_oDesignSettings;

        #endregion

        #region ResourceKeys

        /// <summary>
        /// Resource keys passed to GetString: ItemName labels the field in ValidateString messages,
        /// MessageBoxText gives the editor warnings, and Validate is used by ShowMessageBox.
        /// </summary>
        private class Const
        {
            #region ResouceKeys

            public struct ResourceKeys
            {
                public struct ItemName
                {
                    // パス
                    public const string HeadPath = "ItemName.HeadPath";

                    // パス
                    public const string TailPath = "ItemName.TailPath";
                }

                /// <summary>
                /// Each head key has a tail counterpart; the ReadFailed keys are formatted with the
                /// loader's error text.
                /// </summary>
                public struct MessageBoxText
                {
                    // ヘッド取り込み失敗
                    public const string W_HeadReadFailed = "MessageBoxText.W_HeadReadFailed";

                    // ヘッドファイルの種類が違う
                    public const string W_HeadFileType = "MessageBoxText.W_HeadFileType";

                    // ヘッドは共通情報ファイルに従いません
                    public const string W_HeadGlobalMismatch = "MessageBoxText.W_HeadGlobalMismatch";

                    // ヘッドのプリンタタイプが違う
                    public const string W_HeadPrinterTypeMismatch = "MessageBoxText.W_HeadPrinterTypeMismatch";

                    // ヘッドのプリンタモデルが違う
                    public const string W_HeadPrinterModelMismatch = "MessageBoxText.W_HeadPrinterModelMismatch";

                    // ヘッドのセンサータイプが違う
                    public const string W_HeadSensorTypeMismatch = "MessageBoxText.W_HeadSensorTypeMismatch";

                    // ヘッドのドライバタイプが違う
                    public const string W_HeadDriverMismatch = "MessageBoxText.W_HeadDriverMismatch";

                    // ヘッドのDPIタイプが違う
                    public const string W_HeadDpiMismatch = "MessageBoxText.W_HeadDpiMismatch";

                    // ヘッドの用紙サイズが違う
                    public const string W_HeadSheetSizeMismatch = "MessageBoxText.W_HeadSheetSizeMismatch";

                    // テール取り込み失敗
                    public const string W_TailReadFailed = "MessageBoxText.W_TailReadFailed";

                    // テールファイルの種類が違う
                    public const string W_TailFileType = "MessageBoxText.W_TailFileType";

                    // テールは共通情報ファイルに従いません
                    public const string W_TailGlobalMismatch = "MessageBoxText.W_TailGlobalMismatch";

                    // テールのプリンタタイプが違う
                    public const string W_TailPrinterTypeMismatch = "MessageBoxText.W_TailPrinterTypeMismatch";

                    // テールのプリンタモデルが違う
                    public const string W_TailPrinterModelMismatch = "MessageBoxText.W_TailPrinterModelMismatch";

                    // テールのセンサータイプが違う
                    public const string W_TailSensorTypeMismatch = "MessageBoxText.W_TailSensorTypeMismatch";

                    // テールのドライバタイプが違う
                    public const string W_TailDriverMismatch = "MessageBoxText.W_TailDriverMismatch";

                    // テールのDPIタイプが違う
                    public const string W_TailDpiMismatch = "MessageBoxText.W_TailDpiMismatch";

                    // テールの用紙サイズが違う
                    public const string W_TailSheetSizeMismatch = "MessageBoxText.W_TailSheetSizeMismatch";

                }

                /// <summary>
                /// Shared by both sides when output is on but no file name is set.
                /// </summary>
                public struct Validate
                {
                    // ヘッド/テールのファイル名が未入力
                    public const string HeadTailNameError = "Validate.HeadTailNameError";
                }
            }

            #endregion
        }

        #endregion
    }
}
