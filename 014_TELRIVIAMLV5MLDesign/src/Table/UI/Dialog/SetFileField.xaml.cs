/*
 * Implements a modal dialog in which the user picks a comma- or tab-delimited text file and maps
 * its columns onto the table's fields: conversion value, conversion range, condition, and values A
 * through J. The nested ViewModel is the window's DataContext. It holds the file name, encoding,
 * header flag, the thirteen field-to-column mappings in ArrayOfFileFieldItem and a three-row
 * preview. After the file name is updated, the file is opened and its first record is read to
 * build the column and header drop-down lists, and any mapping past the new column count is reset
 * to 0. The Preview and OK commands run the same validation, then either read up to three data
 * rows or close with a true DialogResult. GetDialogData turns the mapping back into a new
 * FieldSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    /// <summary>
    ///     Interaction logic for SetFileField.xaml
    /// </summary>
    public partial class SetFileField : ThemedWindowBase
    {
        #region Commands

        /// <summary>
        /// Each command is served by a matching Executed and CanExecute handler pair further down.
        /// SetDefault, Preview and OK are enabled only while a view model is present, and Cancel is
        /// always enabled.
        /// </summary>
        public static RoutedCommand SetDefaultCommand = new RoutedCommand();
        public static RoutedCommand PreviewCommand = new RoutedCommand();
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion Commands

        #region Constructors

        /// <summary>
        /// The PropertyChanged subscription comes after the DataContext is assigned because MyData
        /// reads the view model back from DataContext. Subscribing earlier would find no view
        /// model. If UpdateSource raises validation here, bteFileName_Validate skips it because the
        /// window is not loaded yet.
        /// </summary>
        public SetFileField(FieldSettings FieldSettings, EnumTableType TableType)
        {
            // The InitializeComponent() call is required for Visual Studio design support.
            InitializeComponent();

            // Set Dialog Title
            this.Title = GetString("Window.Title");

            // Set DataContext
            this.DataContext = new ViewModel(FieldSettings, TableType);

            // Attach Event Handlers
            this.MyData.PropertyChanged += MyData_PropertyChanged;

            // Update bteFileName Source
            this.bteFileName.UpdateSource();
        }

        #endregion Constructors

        #region Const Define

        /// <summary>
        /// Resource keys passed to GetString for localized titles, file dialog filters, item names
        /// and warning texts, grouped by where they are used.
        /// </summary>
        private class Const
        {
            public const int MaxFileFieldNumber = 100;

            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                public struct FileDialog
                {
                    public struct OpenFile
                    {
                        public struct Csv
                        {
                            public const string Title = "FileDialog.OpenFile.Csv.Title";
                            public const string Filter = "FileDialog.OpenFile.Csv.Filter";
                        }

                        public struct Tab
                        {
                            public const string Title = "FileDialog.OpenFile.Tab.Title";
                            public const string Filter = "FileDialog.OpenFile.Tab.Filter";
                        }
                    }
                }

                public struct ItemName
                {
                    public const string FileName = "ItemName.FileName";
                }

                public struct MessageBoxText
                {
                    public const string W_NotSelectFile = "MessageBoxText.W_NotSelectFile";
                    public const string W_FieldNoConversionValue = "MessageBoxText.W_FieldNoConversionValue";
                    public const string W_FieldNoValues = "MessageBoxText.W_FieldNoValues";
                    public const string W_FileDataGetError = "MessageBoxText.W_FileDataGetError";
                }

                public struct FileField
                {
                    /// <summary>
                    /// Format key for the generated column labels. CreateFileHeaderItems passes the
                    /// 1-based column number as the format argument.
                    /// </summary>
                    public const string DropDownItem = "DrpItemFileField.Content";
                }
            }
        }

        #endregion Const Define

        #region Properties

        /// <summary>
        /// Set by the first Loaded event. Until then, failures while opening or previewing the file
        /// are passed to HandleException without a warning box.
        /// </summary>
        private bool InitialLoad { get; set; }

        private ViewModel MyData => this.DataContext as ViewModel;

        /// <summary>
        /// Absolute path most recently passed through IsValidFileName. It lets the next call detect
        /// that the same path is being validated again.
        /// </summary>
        private string OldValidateFilePath { get; set; }

        /// <summary>
        /// Message from the last failed check of OldValidateFilePath, or empty when that path
        /// passed. An unchanged path reuses this verdict without reopening the file.
        /// </summary>
        private string OldFilePathInvalidMessage { get; set; }

        #endregion Properties

        #region Dependency Property

        /// <summary>
        /// Items for the header-name drop-down: one entry per field of the file's first record,
        /// with the 1-based column number as value and the field's text as content.
        /// </summary>
        private static readonly DependencyProperty FileHeaderItemsProperty = DependencyProperty.Register(nameof(FileHeaderItems),
            typeof(List<ComboBoxContent>), typeof(SetFileField),
            new PropertyMetadata());

        private List<ComboBoxContent> FileHeaderItems
        {
            get => this.GetValue(FileHeaderItemsProperty) as List<ComboBoxContent>;
            set => this.SetValue(FileHeaderItemsProperty, value);
        }

        /// <summary>
        /// Companion list with the same 1-based values but generated labels, shown when the file
        /// has no header record. CreateFileHeaderItems creates, fills and resets both lists
        /// together, so they have the same count.
        /// </summary>
        private static readonly DependencyProperty FileColumnItemsProperty = DependencyProperty.Register(nameof(FileColumnItems),
            typeof(List<ComboBoxContent>), typeof(SetFileField),
            new PropertyMetadata());

        private List<ComboBoxContent> FileColumnItems
        {
            get => this.GetValue(FileColumnItemsProperty) as List<ComboBoxContent>;
            set => this.SetValue(FileColumnItemsProperty, value);
        }

        #endregion Dependency Property

        #region Method

        /// <summary>
        /// Each call builds a fresh FieldSettings from the view model, so changes the caller makes
        /// to the returned object do not flow back into the dialog.
        /// </summary>
        public FieldSettings GetDialogData()
        {
            return MyData.GetFieldSettings();
        }

        /// <summary>
        /// Shared check for the Preview and OK commands. Pending grid edits are committed first so
        /// the mapping read back includes a combo box value the user just changed. Checking stops
        /// at the first failure: the file name editor reports an error, no file name is set, the
        /// conversion value is unmapped, or none of the ten value fields is mapped. In the last two
        /// cases focus moves to the matching grid row and its editor opens.
        /// </summary>
        private bool IsValieFieldSettings()
        {
            this.grdViewField.CommitEditing();

            FieldSettings fieldSettings = MyData.GetFieldSettings();

            if (this.bteFileName.ShowMessageBox())
            {
                return false;
            }

            if (string.IsNullOrEmpty(fieldSettings.FileName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectFile));
                this.bteFileName.Focus();
                return false;
            }

            // Mapping numbers are 1-based and 0 means unmapped, so any value below 1 counts as no
            // column chosen.
            if (fieldSettings.ConversionValueField < 1)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FieldNoConversionValue,
                    DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ConversionValue)));

                var fileFieldItems = MyData.FileFieldItems.Where(oItem => oItem.TableColumn == EnumTableDataColumn.ConversionValue);
                if (fileFieldItems == null || fileFieldItems.Count() > 0)
                {
                    // Puts the grid focus on the ConversionValue row and opens its editor, so the
                    // user can pick the missing column right away.
                    this.grdViewField.SetGridFocus(fileFieldItems.First());
                    this.grdViewField.ShowEditor();
                }
                return false;
            }

            // At least one of ValueA through ValueJ must be mapped. For example, only ValueC
            // mapped to column 4 passes, while all ten at 0 fails.
            if ((fieldSettings.ValueFields[0] < 1) && (fieldSettings.ValueFields[1] < 1) && (fieldSettings.ValueFields[2] < 1) &&
                (fieldSettings.ValueFields[3] < 1) && (fieldSettings.ValueFields[4] < 1) && (fieldSettings.ValueFields[5] < 1) &&
                (fieldSettings.ValueFields[6] < 1) && (fieldSettings.ValueFields[7] < 1) && (fieldSettings.ValueFields[8] < 1) &&
                (fieldSettings.ValueFields[9] < 1))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FieldNoValues,
                    DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueA),
                    DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueJ)));

                // The ValueA row is the first of the ten value rows, so focus goes there when no
                // value column is mapped.
                var fileFieldItems = MyData.FileFieldItems.Where(oItem => oItem.TableColumn == EnumTableDataColumn.ValueA);
                if (fileFieldItems == null || fileFieldItems.Count() > 0)
                {
                    this.grdViewField.SetGridFocus(fileFieldItems.First());
                    this.grdViewField.ShowEditor();
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates a candidate path for the file name editor. The path is converted to relative
        /// and back to absolute so that different spellings of one file compare equal, and it is
        /// stored as OldValidateFilePath before any checks. A syntactic check comes first. A
        /// well-formed path equal to the previous one returns the cached verdict, while a new one
        /// is opened and its first record read. An exception there becomes the file-data error
        /// message, which is also cached.
        /// </summary>
        private bool IsValidFileName(string NewFilePath, out string InvalidMessage)
        {
            InvalidMessage = string.Empty;

            string newRelativeFilePath = MLDesign.Manager.File.GetRelativeFilePath(NewFilePath);
            string newAbsoluteFilePath = MLDesign.Manager.File.GetAbsoluteFilePath(newRelativeFilePath);
            // The comparison has to happen before OldValidateFilePath is overwritten on the next
            // line. In the other order every path would look unchanged.
            bool isSameFilePath = Library.EqualsFilePath(newAbsoluteFilePath, OldValidateFilePath);
            OldValidateFilePath = newAbsoluteFilePath;

            EnumValidateResult eValidateResult = LibUI.ValidateString(newAbsoluteFilePath, allowEmpty: false, minLength: 0,
                maxLength: this.bteFileName.MaxLength,
                valid_type: EnumValidateType.FilePath, sparam: GetString(Const.ResourceKeys.ItemName.FileName),
                error: out string invalidMessage);
            switch (eValidateResult)
            {
                case EnumValidateResult.OK:
                    if (isSameFilePath)
                    {
                        if (string.IsNullOrEmpty(OldFilePathInvalidMessage))
                        {
                            return true;
                        }
                        else
                        {
                            InvalidMessage = OldFilePathInvalidMessage;
                            return false;
                        }
                    }
                    break;

                // An Empty result is accepted here and clears the cached message. A missing file
                // name is reported later, when IsValieFieldSettings runs.
                case EnumValidateResult.Empty:
                    OldFilePathInvalidMessage = string.Empty;
                    return true;

                // Any other validation result is cached together with its message, so
                // re-validating the same path fails again with the same text.
                default:
                    OldFilePathInvalidMessage = invalidMessage;
                    InvalidMessage = OldFilePathInvalidMessage;
                    return false;
            }

            // Only a well-formed new path reaches this point. Its cached message is cleared before
            // the open attempt and is set again only if reading throws.
            OldFilePathInvalidMessage = string.Empty;
            try
            {
                // Opening the file and reading one record only proves it can be parsed. An empty
                // file or an empty first record still counts as valid.
                using (var file = new CustomStreamReader(newAbsoluteFilePath, LibString.GetEncoding(MyData.EncodingType)))
                {
                    // The reader settings match CreateFileHeaderItems and ShowPreviewData:
                    // delimiter from the table type, double-quote quoting, whitespace kept. All
                    // three therefore split records into the same fields.
                    file.DelimiteredCharacter = FieldSettings.GetDelimiteredCharacter(MyData.TableType);
                    file.QuotedCharacter = '"';
                    file.HasFieldsEnclosedInQuotes = true;
                    file.TrimWhiteSpace = false;

                    if (file.EndOfData)
                    {
                        return true;
                    }

                    string[] strArray = file.ReadFields();
                    if (strArray == null || strArray.Length < 1)
                    {
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                OldFilePathInvalidMessage = GetString(Const.ResourceKeys.MessageBoxText.W_FileDataGetError);
                InvalidMessage = OldFilePathInvalidMessage;
                return false;
            }
        }

        /// <summary>
        /// Opens the selected file read-only and closes it again at once, as an existence and
        /// access check. The finally block stores the outcome in MyData.IsValidFileName. That flag
        /// gates ShowPreviewData, and when it is set to false its setter clears the preview rows.
        /// </summary>
        private EnumResult OpenTableFileStream()
        {
            EnumResult eResult = EnumResult.Error;
            try
            {
                using (var stream = new System.IO.FileStream(MLDesign.Manager.File.GetLoadSaveFilePath(MyData.FileName), System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    eResult = EnumResult.OK;
                    return eResult;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                // The warning box appears only after the first Loaded event. During construction
                // the failure is handled silently.
                if (InitialLoad)
                {
                    // ファイルの選択がされていません。
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectFile));
                }

                eResult = EnumResult.Error;
                return eResult;
            }
            finally
            {
                MyData.IsValidFileName = (eResult == EnumResult.OK);
            }
        }

        /// <summary>
        /// Rebuilds both drop-down lists from the first record of the file. Both lists are replaced
        /// with new empty instances first, so an unreadable or empty file leaves them empty. For
        /// example, a first record with three fields gives header items 1 to 3 holding those field
        /// texts, and column items 1 to 3 with labels from the DrpItemFileField format.
        /// </summary>
        private void CreateFileHeaderItems()
        {
            FileHeaderItems = new List<ComboBoxContent>();
            FileColumnItems = new List<ComboBoxContent>();
            try
            {
                // Opened through GetLoadSaveFilePath with the view model's current encoding, so
                // the drop-down texts depend on the encoding chosen in the file dialog.
                using (var file = new CustomStreamReader(MLDesign.Manager.File.GetLoadSaveFilePath(MyData.FileName), LibString.GetEncoding(MyData.EncodingType)))
                {
                    file.DelimiteredCharacter = FieldSettings.GetDelimiteredCharacter(MyData.TableType);
                    file.QuotedCharacter = '"';
                    file.HasFieldsEnclosedInQuotes = true;
                    file.TrimWhiteSpace = false;

                    if (file.EndOfData)
                    {
                        return;
                    }

                    string[] strArray = file.ReadFields();
                    if (strArray == null || strArray.Length < 1)
                    {
                        return;
                    }

                    for (int i = 0; i < strArray.Length; i++)
                    {
                        FileHeaderItems.Add(new ComboBoxContent(i + 1, strArray[i]));

                        FileColumnItems.Add(new ComboBoxContent(i + 1, GetString(Const.ResourceKeys.FileField.DropDownItem, i + 1)));
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                // Resetting both lists here keeps them the same length even if reading fails after
                // some entries were added.
                FileHeaderItems = new List<ComboBoxContent>();
                FileColumnItems = new List<ComboBoxContent>();
            }
            finally
            {
                // Runs whether or not reading succeeded. Mappings that point past the new column
                // count are reset to 0: with 3 columns, a field mapped to 5 becomes unmapped while
                // 1 to 3 are kept. An empty list resets every positive mapping.
                try
                {
                    MyData.FileFieldItems.ChangeFileFieldCount(FileHeaderItems.Count);
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Shows the generated column-name column or the header-name column depending on
        /// IsHeaderRecord, after the number and field-name columns, and assigns consecutive
        /// VisibleIndex values starting at 0. The header column's width is read before the
        /// column-name column is updated, so switching from header names to column names carries
        /// that width over.
        /// </summary>
        private void UpdateColumnVisibility()
        {
            if (MyData == null)
            {
                throw new InvalidOperationException();
            }

            try
            {
                // BeginInit and EndInit wrap the visibility changes so the grid applies them
                // together. EndInit sits in finally so an exception cannot leave the grid in its
                // init state.
                this.grdCtrlField.BeginInit();

                int index = 0;

                if (UpdateColumnVisibility(this.colFieldNo, true, index))
                {
                    ++index;
                }

                if (UpdateColumnVisibility(this.colFieldTableFieldName, true, index))
                {
                    ++index;
                }

                double dCellWidth_Head = this.colFieldFileHeaderName.Visible ? this.colFieldFileHeaderName.ActualWidth : -1;

                if (UpdateColumnVisibility(this.colFieldFileColumnName, !MyData.IsHeaderRecord, index))
                {
                    ++index;
                    if (dCellWidth_Head > 0)
                    {
                        this.colFieldFileColumnName.Width = dCellWidth_Head;
                    }
                }

                double dCellWidth_Column = this.colFieldFileColumnName.Visible ? this.colFieldFileColumnName.ActualWidth : -1;

                if (UpdateColumnVisibility(this.colFieldFileHeaderName, MyData.IsHeaderRecord, index))
                {
                    ++index;
                    if (dCellWidth_Column > 0)
                    {
                        this.colFieldFileHeaderName.Width = dCellWidth_Column;
                    }
                }
            }
            finally
            {
                this.grdCtrlField.EndInit();
            }
        }

        /// <summary>
        /// Returns whether the column ended up visible, so the caller advances the index only for
        /// shown columns. Hidden columns get VisibleIndex -1, and a null column counts as hidden.
        /// </summary>
        private bool UpdateColumnVisibility(GridColumn ColumnObject, bool IsVisible, int VisibleIndex)
        {
            if (ColumnObject == null)
            {
                return false;
            }

            ColumnObject.Visible = IsVisible;
            ColumnObject.VisibleIndex = ColumnObject.Visible ? VisibleIndex : -1;
            return ColumnObject.Visible;
        }

        /// <summary>
        /// Maps fields to file columns in list order: the i-th row, ConversionValue first, gets
        /// column i+1 while the file has that many columns, and the rest get 0. For example, with 5
        /// columns ConversionValue through ValueB get 1 to 5, and ValueC onward are unmapped.
        /// </summary>
        private void SetDefaultFieldSettings()
        {
            for (int i = 0; i < MyData.FileFieldItems.Count; i++)
            {
                MyData.FileFieldItems[i].FileFieldNumber = (i < FileColumnItems.Count) ? (i + 1) : 0;
            }
        }

        /// <summary>
        /// Fills the three preview rows from the file using the current mapping. Nothing happens
        /// unless the last OpenTableFileStream call succeeded. The rows are cleared first and then
        /// filled from up to three data records. Any failure clears all rows again, and the grid is
        /// refreshed in every case.
        /// </summary>
        private void ShowPreviewData()
        {
            if (MyData == null)
            {
                throw new InvalidOperationException();
            }

            if (!MyData.IsValidFileName)
            {
                return;
            }

            try
            {
                MyData.InitializePreviewData();

                // The mapping is snapshotted once, so every preview row is parsed with the same
                // column numbers and encoding.
                FieldSettings fieldSettings = MyData.GetFieldSettings();

                using (var file = new CustomStreamReader(MLDesign.Manager.File.GetLoadSaveFilePath(MyData.FileName), LibString.GetEncoding(fieldSettings.EncodingType)))
                {
                    file.DelimiteredCharacter = FieldSettings.GetDelimiteredCharacter(MyData.TableType);
                    file.QuotedCharacter = '"';
                    file.HasFieldsEnclosedInQuotes = true;
                    file.TrimWhiteSpace = false;

                    int lines = 0;

                    int previewIndex = 0;
                    // The loop ends at end of file or after three rows. A file with a header and
                    // two data records fills rows 0 and 1 and leaves row 2 null.
                    while ((!file.EndOfData) && (previewIndex < 3))
                    {
                        ++lines;

                        // lines counts records read, the header included. With a header, the first
                        // pass only consumes it, so records 2 to 4 fill preview rows 0 to 2.
                        if ((lines < 2) && fieldSettings.IsHeaderRecord)
                        {
                            file.ReadFields();
                            continue;
                        }

                        var item = TableItem.ParseFileFieldItem(file.ReadFields(), fieldSettings.ConversionValueField,
                            fieldSettings.ConversionRangeField, fieldSettings.ConditionField, fieldSettings.ValueFields);
                        MyData.PreviewData[previewIndex] = item;

                        ++previewIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);

                if (InitialLoad)
                {
                    // ファイルのデータが取得できませんでした。
                    // 正常なファイルを選択して下さい。
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FileDataGetError));
                }

                MyData.InitializePreviewData();
            }
            finally
            {
                this.grdCtrlPreview.RefreshData();
            }
        }

        #endregion Method

        #region Event

        #region Event - SetFileField

        /// <summary>
        /// The body runs only on the first Loaded event. Setting InitialLoad at the end also turns
        /// on the warning boxes in OpenTableFileStream and ShowPreviewData.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitialLoad)
            {
                UpdateColumnVisibility();
                this.grdViewField.BestFitColumn(this.colFieldNo);
                this.grdViewPreview.BestFitColumn(this.colPreviewNo);
                this.bteFileName.Focus();

                InitialLoad = true;
            }
        }

        #region My Event

        /// <summary>
        /// Only IsHeaderRecord changes the grid layout. Other view model changes are ignored here.
        /// </summary>
        private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MyData.IsHeaderRecord))
            {
                UpdateColumnVisibility();
            }
        }

        #endregion My Event

        #endregion Event - SetFileField

        #region Event - bteFileName

        /// <summary>
        /// Opens the file dialog preset to the current file and encoding. Its title and filter
        /// follow the table type, and a type other than Comma or Tab throws. On OK, the chosen
        /// encoding is stored before the editor value is set and pushed to the source, so any
        /// reading triggered by the new name uses it.
        /// </summary>
        private void bteFileName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Going through the relative path and back gives the dialog an absolute starting path
            // even when the stored name is relative.
            string newRelativeFilePath = MLDesign.Manager.File.GetRelativeFilePath(MyData.FileName);
            string newAbsoluteFilePath = MLDesign.Manager.File.GetAbsoluteFilePath(newRelativeFilePath);

            var dialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectCsvOrTxt);

            switch (MyData.TableType)
            {
                case EnumTableType.Comma:
                    dialog.Title = GetString(Const.ResourceKeys.FileDialog.OpenFile.Csv.Title);
                    dialog.Filter = GetString(Const.ResourceKeys.FileDialog.OpenFile.Csv.Filter);
                    break;

                case EnumTableType.Tab:
                    dialog.Title = GetString(Const.ResourceKeys.FileDialog.OpenFile.Tab.Title);
                    dialog.Filter = GetString(Const.ResourceKeys.FileDialog.OpenFile.Tab.Filter);
                    break;

                default:
                    throw new InvalidOperationException();
            }
            dialog.FileName = newAbsoluteFilePath;
            dialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
            dialog.EncodeType = MyData.EncodingType;
            if (dialog.ShowDialog(this) != EnumResult.OK)
            {
                return;
            }

            MyData.EncodingType = dialog.EncodeType;

            this.bteFileName.EditValue = dialog.FileName;
            this.bteFileName.UpdateSource();
        }

        /// <summary>
        /// Skipped until the window is loaded, so a value set during construction is not checked.
        /// An invalid path is flagged as a warning carrying the message from IsValidFileName.
        /// </summary>
        private void bteFileName_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }

            if (IsValidFileName(e.Value as string, out string invalidMessage))
            {
                e.IsValid = true;
            }
            else
            {
                e.IsValid = false;
                e.SetError(invalidMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }

        /// <summary>
        /// Runs after a new file name reaches the view model. The open check sets IsValidFileName,
        /// the column lists are rebuilt and stale mappings cleared, and the mapping grid is
        /// refreshed last so its unbound columns read the rebuilt lists.
        /// </summary>
        private void bteFileName_Updated(object sender, EventArgs e)
        {
            OpenTableFileStream();
            CreateFileHeaderItems();
            this.grdCtrlField.RefreshData();
        }

        #endregion Event - bteFileName

        #region Event - grdCtrlField

        /// <summary>
        /// Supplies the mapping grid's computed columns. The number column shows the 1-based
        /// visible row position, or "*" when the row is not a FileFieldItem. The column-name and
        /// header-name columns turn FileFieldNumber into the text of the matching list entry and
        /// show nothing for 0 or for numbers past the list. Edits to either name column store the
        /// selected combo item's value as the new number, or 0 when nothing is selected.
        /// </summary>
        private void grdCtrlField_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            var item = this.grdCtrlField.GetRowByListIndex(e.ListSourceRowIndex) as FileFieldItem;
            if ((e.Column == this.colFieldNo) && e.IsGetData)
            {
                if (item == null)
                {
                    e.Value = "*";
                }
                else
                {
                    e.Value = (this.grdCtrlField.GetRowVisibleIndexByHandle(this.grdCtrlField.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1).ToString();
                }
                return;
            }

            if ((e.Column == this.colFieldTableFieldName) && e.IsGetData)
            {
                if (item == null)
                {
                    e.Value = string.Empty;
                }
                else
                {
                    e.Value = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), item.TableColumn);
                }
                return;
            }

            if ((e.Column == this.colFieldFileColumnName) && e.IsGetData)
            {
                if (item == null)
                {
                    e.Value = string.Empty;
                    return;
                }

                if ((FileColumnItems == null) || (FileColumnItems.Count < 1))
                {
                    e.Value = string.Empty;
                    return;
                }

                // Numbers are 1-based: FileFieldNumber 3 with three entries shows entry index 2,
                // while 4 shows nothing.
                if ((item.FileFieldNumber < 1) || FileColumnItems.Count < item.FileFieldNumber)
                {
                    e.Value = string.Empty;
                    return;
                }

                e.Value = FileColumnItems[item.FileFieldNumber - 1].ToString();
                return;
            }

            if ((e.Column == this.colFieldFileHeaderName) && e.IsGetData)
            {
                if (item == null)
                {
                    e.Value = string.Empty;
                    return;
                }

                if ((FileHeaderItems == null) || (FileHeaderItems.Count < 1))
                {
                    e.Value = string.Empty;
                    return;
                }

                if ((item.FileFieldNumber < 1) || FileHeaderItems.Count < item.FileFieldNumber)
                {
                    e.Value = string.Empty;
                    return;
                }

                e.Value = FileHeaderItems[item.FileFieldNumber - 1].ToString();
                return;
            }

            if ((e.Column == this.colFieldFileColumnName) || (e.Column == this.colFieldFileHeaderName))
            {
                if (e.IsSetData)
                {
                    if (item == null)
                    {
                        return;
                    }

                    // The new number is taken from the value of the item selected in the active
                    // combo box.
                    if (this.grdViewField.ActiveEditor is ComboBoxEdit)
                    {
                        ComboBoxEdit comboBoxEdit = this.grdViewField.ActiveEditor as ComboBoxEdit;
                        if (comboBoxEdit != null)
                        {
                            if ((comboBoxEdit.SelectedIndex >= 0) && (comboBoxEdit.SelectedItem is ComboBoxContent))
                            {
                                ComboBoxContent comboBoxContent = comboBoxEdit.SelectedItem as ComboBoxContent;
                                item.FileFieldNumber = (int)comboBoxContent.GetValue();
                                return;
                            }
                        }
                    }

                    // Reached when there is no combo box editor or no selected ComboBoxContent,
                    // which leaves the field unmapped.
                    item.FileFieldNumber = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Each time an editor opens, its combo box gets the current list, so lists rebuilt after a
        /// file change are used without rebinding.
        /// </summary>
        private void grdViewField_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if ((e.Column == null) || (e.Editor == null))
            {
                return;
            }

            if ((e.Column == this.colFieldFileColumnName) && (e.Editor is ComboBoxEdit))
            {
                (e.Editor as ComboBoxEdit).ItemsSource = FileColumnItems;
                return;
            }

            if ((e.Column == this.colFieldFileHeaderName) && (e.Editor is ComboBoxEdit))
            {
                (e.Editor as ComboBoxEdit).ItemsSource = FileHeaderItems;
                return;
            }
        }

        #endregion Event - grdCtrlField

        #region Event - grdCtrlPreview

        /// <summary>
        /// Rows are the entries of PreviewData. Null entries show blank in every column, including
        /// the number column. For other rows, the number column shows the 1-based visible position
        /// and each value column shows the item's string for its table column.
        /// </summary>
        private void grdCtrlPreview_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            var item = this.grdCtrlPreview.GetRowByListIndex(e.ListSourceRowIndex) as TableItem;
            if (item == null)
            {
                e.Value = string.Empty;
                return;
            }

            if ((e.Column == this.colPreviewNo) && e.IsGetData)
            {
                e.Value = (this.grdCtrlPreview.GetRowVisibleIndexByHandle(this.grdCtrlPreview.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1).ToString();
                return;
            }

            if ((e.Column == this.colPreviewConversionValue) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ConversionValue);
                return;
            }

            if ((e.Column == this.colPreviewConversionRange) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ConversionRange);
                return;
            }

            if ((e.Column == this.colPreviewCondition) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.Condition);
                return;
            }

            if ((e.Column == this.colPreviewValueA) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueA);
                return;
            }

            if ((e.Column == this.colPreviewValueB) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueB);
                return;
            }

            if ((e.Column == this.colPreviewValueC) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueC);
                return;
            }

            if ((e.Column == this.colPreviewValueD) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueD);
                return;
            }

            if ((e.Column == this.colPreviewValueE) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueE);
                return;
            }

            if ((e.Column == this.colPreviewValueF) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueF);
                return;
            }

            if ((e.Column == this.colPreviewValueG) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueG);
                return;
            }

            if ((e.Column == this.colPreviewValueH) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueH);
                return;
            }

            if ((e.Column == this.colPreviewValueI) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueI);
                return;
            }

            if ((e.Column == this.colPreviewValueJ) && e.IsGetData)
            {
                e.Value = item.GetStringValue(EnumTableDataColumn.ValueJ);
                return;
            }
        }

        #endregion Event - grdCtrlPreview

        #region Event - CommandBinding

        #region Event - SetDefaultCommand

        /// <summary>
        /// Applies the sequential default mapping. Before that it commits grid edits and requires a
        /// file name the editor accepts and that is not empty, the same as the first checks in
        /// IsValieFieldSettings.
        /// </summary>
        private void SetDefaultCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.grdViewField.CommitEditing();

            FieldSettings fieldSettings = MyData.GetFieldSettings();

            if (this.bteFileName.ShowMessageBox())
            {
                return;
            }

            if (string.IsNullOrEmpty(fieldSettings.FileName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectFile));
                this.bteFileName.Focus();
                return;
            }

            SetDefaultFieldSettings();
        }

        /// <summary>
        /// Enabled whenever a view model is present, even before a file is chosen. The Executed
        /// handler performs the file checks.
        /// </summary>
        private void SetDefaultCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MyData == null)
            {
                return;
            }

            e.CanExecute = true;
        }

        #endregion Event - SetDefaultCommand

        #region Event - PreviewCommand

        /// <summary>
        /// Runs the full validation before reading, so the preview never uses a mapping without a
        /// conversion value or a value field.
        /// </summary>
        private void PreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsValieFieldSettings())
            {
                return;
            }

            ShowPreviewData();
        }

        private void PreviewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MyData == null)
            {
                return;
            }

            e.CanExecute = true;
        }

        #endregion Event - PreviewCommand

        #region Event - OkCommand

        /// <summary>
        /// Only a passing validation sets DialogResult to true. GetDialogData then returns the
        /// accepted mapping.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!IsValieFieldSettings())
            {
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MyData == null)
            {
                return;
            }

            e.CanExecute = true;
        }

        #endregion Event - OkCommand

        #region Event - CancelCommand

        /// <summary>
        /// Closes with DialogResult false without validating anything.
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion Event - CancelCommand

        #endregion Event - CommandBinding

        #region Event - btnHelp

        /// <summary>
        /// Errors from showing help go to HandleException with true, while the file-reading paths
        /// in this class pass false.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion Event - btnHelp

        #endregion Event

        #region Class - ViewModel

        /// <summary>
        /// Holds the editable state of the dialog and raises PropertyChanged for a property only
        /// when its value actually changes.
        /// </summary>
        private class ViewModel : DependencyObject, INotifyPropertyChanged
        {
            #region Field

            /// <summary>
            /// Set once in the constructor. Delimiter selection and the file dialog's filter both
            /// read it through TableType.
            /// </summary>
            private readonly EnumTableType m_eTableType = EnumTableType.Comma;

            #endregion Field

            #region Constructors

            /// <summary>
            /// A null Settings falls back to a default FieldSettings. IsValidFileName starts false,
            /// so previews are refused until the file has been opened successfully.
            /// </summary>
            public ViewModel(FieldSettings Settings, EnumTableType TableType)
            {
                if (Settings == null)
                {
                    Settings = new FieldSettings();
                }

                this.m_eTableType = TableType;

                this.IsValidFileName = false;
                this.FileName = Settings.BindFileName;
                this.EncodingType = Settings.EncodingType;
                this.IsHeaderRecord = Settings.IsHeaderRecord;
                this.FileFieldItems = new ArrayOfFileFieldItem(Settings);
                InitializePreviewData();
            }

            #endregion Constructors

            #region Properties

            public EnumTableType TableType => m_eTableType;

            /// <summary>
            /// Setting it to false also clears the three preview rows, so rows from a previous file
            /// are not shown.
            /// </summary>
            public bool IsValidFileName { get => m_bIsValidFileName; set { if (value != m_bIsValidFileName) { m_bIsValidFileName = value; NotifyPropertyChanged(nameof(this.IsValidFileName)); if (!m_bIsValidFileName) InitializePreviewData(); } } }
            private bool m_bIsValidFileName;

            public string FileName { get => this.m_sFileName; set { if (value != m_sFileName) { m_sFileName = value; NotifyPropertyChanged(nameof(this.FileName)); } } }
            private string m_sFileName = string.Empty;

            public EnumEncodingType EncodingType { get => this.m_eEncodingType; set { if (value != m_eEncodingType) { m_eEncodingType = value; NotifyPropertyChanged(nameof(this.EncodingType)); } } }
            private EnumEncodingType m_eEncodingType;

            public bool IsHeaderRecord { get => this.m_bIsHeaderRecord; set { if (value != m_bIsHeaderRecord) { m_bIsHeaderRecord = value; NotifyPropertyChanged(nameof(this.IsHeaderRecord)); } } }
            private bool m_bIsHeaderRecord;

            public ArrayOfFileFieldItem FileFieldItems { get => this.m_oFileFieldItems; set { if (value != this.m_oFileFieldItems) { this.m_oFileFieldItems = value; NotifyPropertyChanged(nameof(this.FileFieldItems)); } } }
            private ArrayOfFileFieldItem m_oFileFieldItems;

            public ArrayOfTableItem PreviewData { get => this.m_oPreviewData; set { if (value != this.m_oPreviewData) { this.m_oPreviewData = value; NotifyPropertyChanged(nameof(this.PreviewData)); } } }
            private ArrayOfTableItem m_oPreviewData;

            #endregion Properties

            #region Method

            /// <summary>
            /// Builds a new FieldSettings from the current state. GetFileFieldNumbers stores
            /// mapping numbers below 1 as 0.
            /// </summary>
            public FieldSettings GetFieldSettings()
            {
                var settings = new FieldSettings();
                settings.BindFileName = this.FileName;
                settings.EncodingType = this.EncodingType;
                settings.IsHeaderRecord = this.IsHeaderRecord;
                this.FileFieldItems.GetFileFieldNumbers(ref settings);
                return settings;
            }

            /// <summary>
            /// Keeps PreviewData at exactly three rows. A missing or wrongly sized collection is
            /// replaced with three nulls; otherwise the existing rows are nulled in place, keeping
            /// the same collection instance.
            /// </summary>
            public void InitializePreviewData()
            {
                if (this.PreviewData == null || this.PreviewData.Count != 3)
                {
                    var items = new ArrayOfTableItem();
                    items.Add(null);
                    items.Add(null);
                    items.Add(null);
                    this.PreviewData = items;
                }
                else
                {
                    this.PreviewData[0] = null;
                    this.PreviewData[1] = null;
                    this.PreviewData[2] = null;
                }
            }

            #endregion Method

            #region Event

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises the event only when a handler is attached, passing the property name given by
            /// the caller.
            /// </summary>
            protected void NotifyPropertyChanged(string sPropertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }

            #endregion Event
        }

        #endregion Class - ViewModel

        #region Class - ArrayOfFileFieldItem

        /// <summary>
        /// Fixed list of thirteen field mappings, one per table column, in the order
        /// ConversionValue, ConversionRange, Condition, then ValueA through ValueJ.
        /// SetDefaultFieldSettings numbers the rows in this order.
        /// </summary>
        private class ArrayOfFileFieldItem : MLDataCollectionBase<FileFieldItem>
        {
            /// <summary>
            /// Copies each stored column number from the settings. ValueFields is read at indices 0
            /// to 9, one per value column.
            /// </summary>
            public ArrayOfFileFieldItem(FieldSettings Settings)
            {
                if (Settings == null)
                {
                    throw new ArgumentNullException();
                }

                this.ClearItems();
                this.Add(new FileFieldItem(EnumTableDataColumn.ConversionValue, Settings.ConversionValueField));
                this.Add(new FileFieldItem(EnumTableDataColumn.ConversionRange, Settings.ConversionRangeField));
                this.Add(new FileFieldItem(EnumTableDataColumn.Condition, Settings.ConditionField));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueA, Settings.ValueFields[0]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueB, Settings.ValueFields[1]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueC, Settings.ValueFields[2]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueD, Settings.ValueFields[3]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueE, Settings.ValueFields[4]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueF, Settings.ValueFields[5]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueG, Settings.ValueFields[6]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueH, Settings.ValueFields[7]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueI, Settings.ValueFields[8]));
                this.Add(new FileFieldItem(EnumTableDataColumn.ValueJ, Settings.ValueFields[9]));
            }

            /// <summary>
            /// Creates an empty list for Clone, which then adds copied rows itself.
            /// </summary>
            private ArrayOfFileFieldItem()
            {
            }

            /// <summary>
            /// Copies the collection by cloning each row into a new collection built with the
            /// private constructor.
            /// </summary>
            public override object Clone()
            {
                var items = new ArrayOfFileFieldItem();
                foreach (var item in this)
                {
                    items.Add(item.Clone() as FileFieldItem);
                }
                return items;
            }

            /// <summary>
            /// Writes the mapping back into the given settings, in the same index layout the
            /// constructor reads, so a round trip keeps each column number.
            /// </summary>
            public void GetFileFieldNumbers(ref FieldSettings Settings)
            {
                if (Settings == null)
                {
                    throw new ArgumentNullException();
                }

                Settings.ConversionValueField = GetFileFieldNumber(EnumTableDataColumn.ConversionValue);
                Settings.ConversionRangeField = GetFileFieldNumber(EnumTableDataColumn.ConversionRange);
                Settings.ConditionField = GetFileFieldNumber(EnumTableDataColumn.Condition);
                Settings.ValueFields[0] = GetFileFieldNumber(EnumTableDataColumn.ValueA);
                Settings.ValueFields[1] = GetFileFieldNumber(EnumTableDataColumn.ValueB);
                Settings.ValueFields[2] = GetFileFieldNumber(EnumTableDataColumn.ValueC);
                Settings.ValueFields[3] = GetFileFieldNumber(EnumTableDataColumn.ValueD);
                Settings.ValueFields[4] = GetFileFieldNumber(EnumTableDataColumn.ValueE);
                Settings.ValueFields[5] = GetFileFieldNumber(EnumTableDataColumn.ValueF);
                Settings.ValueFields[6] = GetFileFieldNumber(EnumTableDataColumn.ValueG);
                Settings.ValueFields[7] = GetFileFieldNumber(EnumTableDataColumn.ValueH);
                Settings.ValueFields[8] = GetFileFieldNumber(EnumTableDataColumn.ValueI);
                Settings.ValueFields[9] = GetFileFieldNumber(EnumTableDataColumn.ValueJ);
            }

            /// <summary>
            /// Returns 0 unless exactly one row holds the column, and also maps numbers below 1 to
            /// 0. With the constructor's layout each column appears once.
            /// </summary>
            private int GetFileFieldNumber(EnumTableDataColumn TableColumn)
            {
                var items = this.Where(oItem => oItem.TableColumn == TableColumn);
                if (items == null || items.Count() != 1)
                {
                    return 0;
                }

                int nFileFieldNumber = items.First().FileFieldNumber;
                return (nFileFieldNumber < 1) ? 0 : nFileFieldNumber;
            }

            /// <summary>
            /// Any row mapped past FileFieldCount becomes 0, for example 5 with a count of 3. Rows
            /// at or below the count are unchanged.
            /// </summary>
            public void ChangeFileFieldCount(int FileFieldCount)
            {
                foreach (var item in this)
                {
                    if (item.FileFieldNumber > FileFieldCount)
                    {
                        item.FileFieldNumber = 0;
                    }
                }
            }
        }

        #endregion Class - ArrayOfFileFieldItem

        #region Class - FileFieldItem

        /// <summary>
        /// One row of the mapping grid: a table column and the 1-based file column that feeds it,
        /// with 0 meaning none.
        /// </summary>
        private class FileFieldItem : MLDataBase
        {
            #region Constructors

            public FileFieldItem(EnumTableDataColumn Column, int FileFieldNumber)
            {
                this.TableColumn = Column;
                // Values below 1, such as -1, are stored as 0, so unmapped always reads as 0 from
                // a new item.
                this.FileFieldNumber = (FileFieldNumber < 1) ? 0 : FileFieldNumber;
            }

            private FileFieldItem()
            {
            }

            #endregion Constructors

            #region Properties

            public EnumTableDataColumn TableColumn { get => this.m_eTableColumn; set { if (value != m_eTableColumn) { m_eTableColumn = value; NotifyPropertyChanged(nameof(this.TableColumn)); } } }
            private EnumTableDataColumn m_eTableColumn;

            /// <summary>
            /// The setter stores values as given. The range checks on this number are done by the
            /// grid handlers and ChangeFileFieldCount.
            /// </summary>
            public int FileFieldNumber { get => m_nFileFieldNumber; set { if (value != m_nFileFieldNumber) { m_nFileFieldNumber = value; NotifyPropertyChanged(nameof(this.FileFieldNumber)); } } }
            private int m_nFileFieldNumber;

            #endregion Properties

            #region Method

            /// <summary>
            /// Builds the copy through the private constructor and property initializers, copying
            /// both the column and the number.
            /// </summary>
            public override object Clone()
            {
                return new FileFieldItem()
                {
                    TableColumn = this.TableColumn,
                    FileFieldNumber = this.FileFieldNumber
                };
            }

            #endregion Method
        }

        #endregion Class - FileFieldItem
    }
}
