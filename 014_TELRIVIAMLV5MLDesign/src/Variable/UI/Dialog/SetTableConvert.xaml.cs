/*
 * Dialog that edits a TableConvertSettings set as its DataContext: whether conversion is on,
 * whether the table comes from the open file (local) or a separate global table file, which table
 * to use, and which variable is the conversion key. A DataContext change caches the local tables
 * from the open file and loads the global tables from the configured file. These two cached arrays
 * feed the table-name combo box, which is rebuilt when the source radio or the file changes. OK
 * re-checks each choice against the cached tables and known variables before closing with a true
 * result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using Library = TELRIVIA.MLV5.Common.File.Library;
using File = System.IO.File;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetTableConvert : ThemedWindowBase
    {
        #region DependencyProperty

        public static readonly DependencyProperty SetVariableTypeProperty = DependencyProperty.Register("SetVariableType", typeof(EnumSetVariableType), typeof(SetTableConvert), new PropertyMetadata(default(EnumSetVariableType)));

        public static readonly DependencyProperty EditVariableNumberProperty = DependencyProperty.Register("EditVariableNumber", typeof(VariableNumber), typeof(SetTableConvert), new PropertyMetadata(null));

        /// <summary>
        /// The three item lists are replaced as whole new List instances, so the change
        /// notification comes from SetValue swapping the reference and not from changes inside a
        /// list.
        /// </summary>
        public static readonly DependencyProperty TableNameItemsProperty = DependencyProperty.Register("TableNameItems", typeof(List<ComboBoxEditItem>), typeof(SetTableConvert), new PropertyMetadata(null));

        public static readonly DependencyProperty TableCellItemsProperty = DependencyProperty.Register("TableCellItems", typeof(List<ComboBoxEditItem>), typeof(SetTableConvert), new PropertyMetadata(null));

        public static readonly DependencyProperty ConvertKeyItemsProperty = DependencyProperty.Register("ConvertKeyItems", typeof(List<ComboBoxEditItem>), typeof(SetTableConvert), new PropertyMetadata(null));

        #endregion

        #region Property

        public EnumSetVariableType SetVariableType
        {
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            set { SetValue(SetVariableTypeProperty, value); }
        }

        public VariableNumber EditVariableNumber
        {
            get { return (VariableNumber)GetValue(EditVariableNumberProperty); }
            set { SetValue(EditVariableNumberProperty, value); }
        }

        public List<ComboBoxEditItem> TableNameItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(TableNameItemsProperty); }
            private set { SetValue(TableNameItemsProperty, value); }
        }

        public List<ComboBoxEditItem> TableCellItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(TableCellItemsProperty); }
            private set { SetValue(TableCellItemsProperty, value); }
        }

        public List<ComboBoxEditItem> ConvertKeyItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ConvertKeyItemsProperty); }
            private set { SetValue(ConvertKeyItemsProperty, value); }
        }

        /// <summary>
        /// Backed directly by the button's IsEnabled, so there is no separate field to keep in
        /// step.
        /// </summary>
        public bool IsSpecial
        {
            get { return btnSpecial.IsEnabled; }
            set { btnSpecial.IsEnabled = value; }
        }

        public SpecialEditSettings SpecialEditSettings
        {
            get { return m_oSpecialEditSettings; }
            set { m_oSpecialEditSettings = value; }
        }

        /// <summary>
        /// Null whenever the DataContext is not a TableConvertSettings, which is why the handlers
        /// check it first.
        /// </summary>
        private TableConvertSettings MyData
        {
            get { return this.DataContext as TableConvertSettings; }
        }

        #endregion

        #region Member

        /// <summary>
        /// Absolute path from the last validation run, compared against the next path to tell
        /// whether the file changed.
        /// </summary>
        private string m_sOldFilePath = string.Empty;

        /// <summary>
        /// Warning text cached for m_sOldFilePath, where empty means that path had no error; an
        /// unchanged path reuses this instead of loading the file again.
        /// </summary>
        private string m_sOldFilePathValidationError = string.Empty;

        private SpecialEditSettings m_oSpecialEditSettings;

        /// <summary>
        /// Tables of the currently open file, set when the DataContext changes.
        /// </summary>
        private ArrayOfTable m_oLocalTables = null;

        /// <summary>
        /// Tables read from the global table file; null when no file is set, it cannot be loaded or
        /// it has no tables.
        /// </summary>
        private ArrayOfTable m_oGlobalTables = null;

        #endregion

        #region Constructor

        public SetTableConvert()
        {
            InitializeComponent();
            this.Title = GetString("Window.Title");
        }

        #endregion

        #region Method

        /// <summary>
        /// Resolves MyData.GlobalTableFile to a load path and first tries the already referenced
        /// file, loading from disk only if that gives nothing and the file exists. The load error
        /// message is discarded, and null is returned when the name is empty, nothing loads or the
        /// file has no tables. For example, an empty GlobalTableFile returns null without touching
        /// the file system.
        /// </summary>
        private ArrayOfTable GetGlobalTable(string sFilePath)
        {
            MLFile oFile = null;

            if (!string.IsNullOrEmpty(this.MyData.GlobalTableFile))
            {
                string sPath = Manager.File.GetLoadSaveFilePath(this.MyData.GlobalTableFile);
                oFile = Manager.File.GetReferFile(sPath);
                if (oFile == null && System.IO.File.Exists(sPath))
                {
                    string sErrorMessage = null;
                    oFile = Library.LoadMLFile(sPath, out sErrorMessage);
                }

                if (oFile != null && oFile.Tables != null)
                {
                    return oFile.Tables;
                }
            }
            return null;
        }

        /// <summary>
        /// テーブル名のTableコンボボックス内容を作成して返す。
        /// </summary>
        private List<ComboBoxEditItem> CreateTableNameItems()
        {
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();

            ArrayOfTable oTables = null;
            if (this.MyData != null)
            {
                // A TableReference that is neither Local nor Global leaves oTables null, giving an
                // empty list.
                if (MyData.TableReference == EnumTableReference.Local)
                    oTables = m_oLocalTables;
                else if (MyData.TableReference == EnumTableReference.Global)
                    oTables = m_oGlobalTables;

                if (oTables != null)
                {
                    foreach (Common.Table.Data.Table oTable in oTables)
                    {
                        // Both Tag and Content hold the table name, so the combo's selected value
                        // is the name that btnOK_Click later looks up with GetTable.
                        ComboBoxEditItem oItem = new ComboBoxEditItem() { Tag = oTable.Name, Content = oTable.Name };

                        // Excel tables are offered but disabled unless the open file is at least
                        // version 3 of the MLV6 format; an exception from the version check counts
                        // as too old.
                        if (oTable.Type == EnumTableType.Excel)
                        {
                            bool bEnabled = false;

                            try
                            {
                                bEnabled = Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false);
                            }
                            catch { }

                            if (!bEnabled)
                            {
                                oItem.IsEnabled = false;
                                Manager.App.SetUIComponentDisabled(oItem, 3, EnumMLFileFormat.MLV6);
                            }
                        }
                        oItems.Add(oItem);
                    }
                }
            }
            return oItems;
        }

        private List<ComboBoxEditItem> CreateConvertKeyItems()
        {
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();
            // Tag holds the variable number and Content the name shown, so the bound key value is
            // the number that HasVariable later checks.
            List<VariableItem> oVariables = Manager.Variable.GetConvetKeyVariable(this.SetVariableType, this.EditVariableNumber);
            foreach (VariableItem oVariable in oVariables)
            {
                oItems.Add(new ComboBoxEditItem() { Tag = oVariable.Number, Content = oVariable.Name });
            }
            return oItems;
        }

        #endregion

        #region Event

        /// <summary>
        /// Builds all three combo lists once the window is loaded. It relies on the cached table
        /// arrays being set by now, and returns early with no lists if there is no data.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // Mobile label files can only use a global table, so the source is forced and both
                // radio buttons are locked.
                if (Manager.File.FileType == EnumFileType.MobileLabel)
                {
                    this.MyData.TableReference = EnumTableReference.Global;
                    rdoLocal.IsEnabled = false;
                    rdoGlobal.IsEnabled = false;
                }

                TableNameItems = CreateTableNameItems();
                TableCellItems = DisplayStringAttributeTable.CreateComboBoxEditItemsForEnum(typeof(EnumTableCell));
                ConvertKeyItems = CreateConvertKeyItems();

                // In basic mode the special-edit button is hidden unless enabled special-edit
                // settings were supplied; outside basic mode it stays visible.
                if (Manager.App.IsBasicMode)
                {
                    if (m_oSpecialEditSettings == null || m_oSpecialEditSettings.IsEnabled == false)
                        btnSpecial.Visibility = Visibility.Collapsed;
                }

                chkTable.Focus();
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, false);
            }
        }

        /// <summary>
        /// Refreshes both table caches whenever the bound settings object changes; a null
        /// DataContext clears them so stale tables from the previous settings are never offered.
        /// </summary>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    m_oLocalTables = null;
                    m_oGlobalTables = null;
                    return;
                }

                m_oLocalTables = Manager.File.MLFile.Tables;
                m_oGlobalTables = GetGlobalTable(MyData.GlobalTableFile);
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, false);
            }
        }

        /// <summary>
        /// Re-runs file validation so the file box's error state follows the new source, then
        /// rebuilds the table list from the other cached array.
        /// </summary>
        private void rdoLocal_Checked(object sender, RoutedEventArgs e)
        {
            this.bteFile.DoValidate();
            TableNameItems = CreateTableNameItems();
        }

        /// <summary>
        /// Lets the user pick a global table file either from a local file dialog or from the
        /// server, depending on the configured reference location. Any other location does nothing.
        /// </summary>
        private void btnFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnumFileReferenceLocation eLocation;
                Manager.File.GetFileReferenceLocation(out eLocation);

                switch (eLocation)
                {
                    case EnumFileReferenceLocation.Local:
                        {
                            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenGlobalTable);
                            oDialog.Title = GetString("GlobalDialog.Title");
                            oDialog.Filter = Library.GetFilter(EnumFileType.GlobalTable);
                            // Pre-fills the dialog with the current entry resolved to a full load
                            // path.
                            if (bteFile.EditValue != null)
                            {
                                oDialog.FileName = Manager.File.GetLoadSaveFilePath(bteFile.EditValue.ToString());
                            }
                            oDialog.IsMultiSelect = false;

                            if (oDialog.ShowDialog(this).Equals(EnumResult.OK))
                            {
                                bteFile.EditValue = oDialog.FileName;
                                // UpdateSource pushes the chosen name into the binding right away
                                // rather than waiting for the editor to lose focus.
                                bteFile.UpdateSource();
                            }
                            break;
                        }
                    case EnumFileReferenceLocation.Server:
                        {
                            (EnumResult eResult, string sFileName, string version, EnumImageCompensation? eImageCompensationValue) = Manager.File.OpenFromServer(EnumFileType.GlobalTable);
                            if (eResult == EnumResult.OK)
                            {
                                bteFile.EditValue = sFileName;
                                bteFile.UpdateSource();
                            }
                            break;
                        }
                }
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, true);
            }
        }

        /// <summary>
        /// Validates the global file path only after loading, with data present, conversion enabled
        /// and the global source selected; in every other case the event is left untouched.
        /// </summary>
        private void bteFile_Validate(object sender, ValidationEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }

            if (this.MyData == null)
            {
                return;
            }

            if (this.MyData.IsEnabled == false)
            {
                return;
            }

            if (MyData.TableReference != EnumTableReference.Global)
            {
                return;
            }

            // Normalising through the relative form and back to an absolute path lets two
            // spellings of the same file compare equal below.
            string sFilePath = Manager.File.GetRelativeFilePath(e.Value as string);
            string sFullFilePath = Manager.File.GetAbsoluteFilePath(sFilePath);

            bool bFilePathEquals = Library.EqualsFilePath(sFullFilePath, m_sOldFilePath);
            // The new path is stored before the outcome is known, so the next call compares
            // against this one whatever the result.
            m_sOldFilePath = sFullFilePath;

            string sMessage;
            EnumValidateResult eResult = LibUI.ValidateString(sFullFilePath, false, 0, this.bteFile.MaxLength, EnumValidateType.ExistedFilePath, GetString("ItemName.FileName"), out sMessage);

            if (eResult == EnumValidateResult.OK)
            {
                m_sOldFilePathValidationError = string.Empty;
                e.IsValid = true;
                return;
            }

            // For a Required result the file is loaded only when the path differs from the last
            // one; an unchanged path replays the cached outcome. For example, validating the same
            // path twice loads the file once, and the second call reuses the stored warning or
            // passes if there was none.
            if (eResult == EnumValidateResult.Required)
            {
                if (bFilePathEquals)
                {
                    if (string.IsNullOrEmpty(m_sOldFilePathValidationError))
                    {
                        e.IsValid = true;
                        return;
                    }
                    else
                    {
                        e.IsValid = false;
                        e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }
                else
                {
                    m_sOldFilePathValidationError = string.Empty;

                    string sErrorMessage = null;
                    MLFile oFile = Library.LoadMLFile(sFullFilePath, out sErrorMessage);
                    // A file that loads but is not a global table file is rejected just like one
                    // that fails to load; a valid global file leaves IsValid as the event already
                    // had it.
                    if (oFile == null || oFile.FileType != EnumFileType.GlobalTable)
                    {
                        e.IsValid = false;
                        m_sOldFilePathValidationError = GetString("Validate.W_InvalidGlobalTableFile");
                        e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                }
            }
            else
            {
                // Any other result shows and caches the message produced by ValidateString.
                e.IsValid = false;
                m_sOldFilePathValidationError = sMessage;
                e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
        }

        /// <summary>
        /// After the file name is pushed to the data, the global tables are reloaded and the table
        /// list is rebuilt from them.
        /// </summary>
        private void bteFile_Updated(object sender, EventArgs e)
        {
            try
            {
                m_oGlobalTables = GetGlobalTable(MyData.GlobalTableFile);
                TableNameItems = CreateTableNameItems();
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, false);
            }
        }

        private void btnSpecial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing while the button is disabled or no settings were supplied.
                if (!IsSpecial || SpecialEditSettings == null)
                {
                    return;
                }

                // The sub-dialog edits a clone, so cancelling leaves SpecialEditSettings
                // unchanged; on OK the edited object replaces it.
                SetSpecialEdit oSelectDialog = new SetSpecialEdit()
                {
                    Owner = Window.GetWindow(this),
                    DataContext = SpecialEditSettings.Clone(),
                };

                string sErrorMessage;
                if (oSelectDialog.ShowDialog(out sErrorMessage) == EnumResult.OK)
                {
                    SpecialEditSettings = oSelectDialog.DataContext as SpecialEditSettings;
                }
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, true);
            }
        }

        /// <summary>
        /// When conversion is disabled the dialog closes with a true result without any checks.
        /// Otherwise the checks run in order: global file, table chosen, table present in the
        /// chosen source, then the key variable. The first failure warns, focuses the related
        /// control and keeps the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MyData.IsEnabled)
                {
                    if (MyData.TableReference == EnumTableReference.Global)
                    {
                        // A true result from ShowMessageBox stops here. The table-name selection
                        // is cleared, pushed to the data and mirrored into EditValue, and focus
                        // moves to the file box.
                        if (this.bteFile.ShowMessageBox())
                        {
                            cmbTableName.SelectedValue = string.Empty;
                            cmbTableName.UpdateSource();
                            cmbTableName.EditValue = cmbTableName.SelectedValue;
                            bteFile.Focus();
                            return;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(MyData.GlobalTableFile))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotInputGlobalFileName"));
                                cmbTableName.SelectedValue = string.Empty;
                                cmbTableName.UpdateSource();
                                cmbTableName.EditValue = cmbTableName.SelectedValue;
                                bteFile.Focus();
                                return;
                            }
                        }
                    }

                    if (this.cmbTableName.EditValue == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameNotSelected"));
                        cmbTableName.Focus();
                        return;
                    }

                    // The name is looked up again in the cached array for the selected source, so
                    // a name that is no longer in that source is refused.
                    if (MyData.TableReference == EnumTableReference.Local)
                    {
                        if (this.m_oLocalTables == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableName"));
                            cmbTableName.Focus();
                            return;
                        }
                        Common.Table.Data.Table oTable = this.m_oLocalTables.GetTable(MyData.TableName);
                        if (oTable == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableName"));
                            cmbTableName.Focus();
                            return;
                        }
                    }
                    else if (MyData.TableReference == EnumTableReference.Global)
                    {
                        if (this.m_oGlobalTables == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableName"));
                            cmbTableName.Focus();
                            return;
                        }
                        Common.Table.Data.Table oTable = this.m_oGlobalTables.GetTable(MyData.TableName);
                        if (oTable == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableName"));
                            cmbTableName.Focus();
                            return;
                        }
                    }

                    // The key variable is checked only when the settings mark the key item as
                    // enabled, and it must still exist among the variables.
                    if (MyData.IsKeyItemEnabled)
                    {
                        if (this.cmbVariable.EditValue == null)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ConvertKeyNotSelected"));
                            cmbVariable.Focus();
                            return;
                        }

                        if (Manager.Variable.HasVariable(MyData.ConvertKey) == false)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ConvertKey"));
                            cmbVariable.Focus();
                            return;
                        }
                    }
                }

                DialogResult = true;
                Close();
            }
            catch (Exception oExcep)
            {
                HandleException(oExcep, true);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception oExcep)
            {
                this.HandleException(oExcep, true);
            }
        }

        #endregion

        #region Const

        /// <summary>
        /// Resource key strings with the same values as the literals passed to GetString in this
        /// dialog.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NotInputGlobalFileName = "MessageBoxText.W_NotInputGlobalFileName";
                    public const string W_TableNameNotSelected = "MessageBoxText.W_TableNameNotSelected";
                    public const string W_TableName = "MessageBoxText.W_TableName";
                    public const string W_ConvertKeyNotSelected = "MessageBoxText.W_ConvertKeyNotSelected";
                    public const string W_ConvertKey = "MessageBoxText.W_ConvertKey";
                }
                public struct ItemName
                {
                    public const string FileName = "ItemName.FileName";
                }
                public struct Validate
                {
                    public const string W_InvalidGlobalTableFile = "Validate.W_InvalidGlobalTableFile";
                }
            }
        }

        #endregion
    }
}
