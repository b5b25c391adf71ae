/*
 * Lets the user pick a check table, either from the current file's local tables or from a separate
 * global check table file, and checks that choice. When the DataContext changes, the control loads
 * the local tables and, if the reference is Global and the path box is valid, loads the global
 * file's tables. Each source update revalidates the path box, reloads the global tables and
 * rebuilds the name list. The path validator caches the last absolute path and its error, so an
 * unchanged path is not read from disk again. ShowMessageBox runs the full check and reports
 * whether an input error exists.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.InputCheckPanels
{
    /// <summary>
    /// SetCheckTable.xaml 的互動邏輯
    /// </summary>
    public partial class SetCheckTable : LingualUserControl
    {

        #region 欄位

        /// <summary>
        /// 最後一次驗證 Value 並出現非空值的錯誤提示時的檔案路徑的絕對路徑
        /// <para>避免重複驗證</para>
        /// </summary>
        private string m_sOldDoValidateGlobalCheckTableFilePath = string.Empty;

        /// <summary>
        /// OldDoValidateGlobalCheckTableFilePath 的錯誤訊息
        /// </summary>
        private string m_sOldGlobalCheckTableFilePathValidationError = string.Empty;

        /// <summary>
        /// 本檔檢查表集合
        /// </summary>
        private CheckTable.Data.ArrayOfCheckTable m_oLocalCheckTables;

        /// <summary>
        /// 全域檢查表集合
        /// </summary>
        private CheckTable.Data.ArrayOfCheckTable m_oGlobalCheckTables;

        #endregion // 欄位

        #region 建構函式

        /// <summary>
        /// 建構者
        /// </summary>
        public SetCheckTable()
        {
            InitializeComponent();

            // Under MLSort the reference is forced to Global when the control loads, so the
            // Local/Global radio buttons are hidden and the label names the file instead. Other
            // application types hide the Create button.
            if (Manager.App.ApplicationType == App.EnumApplicationType.MLSort)
            {
                this.lblTableType.Content = GetString("Content.FileName");
                this.rdoLocal.Visibility = Visibility.Collapsed;
                this.rdoGlobal.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lblTableType.Content = GetString("Content.TableType");
                this.btnCreate.Visibility = Visibility.Collapsed;
            }
        }

        #endregion // 建構函式

        #region 相依屬性

        /// <summary>
        /// 類別: DevExpress.Xpf.Editors.ComboBoxEditItem 元素的陣列
        /// <para>註冊名稱: CheckTableNameItemsProperty</para>
        /// </summary>
        public static readonly DependencyProperty CheckTableNameItemsProperty =
            DependencyProperty.Register("CheckTableNameItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckTable), new PropertyMetadata(null));

        /// <summary>
        /// 類別: DevExpress.Xpf.Editors.ComboBoxEditItem 元素的陣列
        /// <para>註冊名稱: ConditionNumberItemsProperty</para>
        /// </summary>
        public static readonly DependencyProperty ConditionNumberItemsProperty =
            DependencyProperty.Register("ConditionNumberItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckTable), new PropertyMetadata(null));

        #endregion // 相依屬性

        #region 屬性

        /// <summary>
        /// 取得屬性: DevExpress.Xpf.Editors.ComboBoxEditItem 元素的陣列
        /// </summary>
        public List<ComboBoxEditItem> CheckTableNameItems
        {
            get { return this.GetValue(CheckTableNameItemsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(CheckTableNameItemsProperty, value); }
        }

        /// <summary>
        /// 取得屬性: DevExpress.Xpf.Editors.ComboBoxEditItem 元素的陣列
        /// </summary>
        public List<ComboBoxEditItem> ConditionNumberItems
        {
            get { return this.GetValue(ConditionNumberItemsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(ConditionNumberItemsProperty, value); }
        }

        /// <summary>
        /// 取得: 這個使用者控制項的 MyData
        /// <para>它會自動依據轉換的類別來傳回其物件</para>
        /// <para>如果無法進行轉換，將會傳回 Null</para>
        /// </summary>
        private Input.Data.CheckTableSettings MyData
        {
            // Null whenever the DataContext is not a CheckTableSettings, which is why every
            // handler guards against it.
            get { return this.DataContext as Input.Data.CheckTableSettings; }
        }

        /// <summary>
        /// 本檔檢查表集合
        /// </summary>
        private CheckTable.Data.ArrayOfCheckTable LocalCheckTables
        {
            get { return m_oLocalCheckTables; }
            // Ignores null and the same reference, so assigning null keeps the collection already
            // held.
            set { if (value != m_oLocalCheckTables && value != null) { m_oLocalCheckTables = value; } }
        }

        /// <summary>
        /// 全域檢查表集合
        /// </summary>
        private CheckTable.Data.ArrayOfCheckTable GlobalCheckTables
        {
            get { return m_oGlobalCheckTables; }
            set { if (value != m_oGlobalCheckTables && value != null) { m_oGlobalCheckTables = value; } }
        }

        #endregion // 屬性

        #region 函式

        /// <summary>
        /// 顯示訊息盒
        /// </summary>
        /// <returns>是否存在輸入錯誤</returns>
        public bool ShowMessageBox()
        {
            // In Global mode the path is checked before the table name, because the name list
            // comes from the file that path points to.
            if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Global)
            {
                // A true result means the path box holds a validation error. The table selection
                // is cleared and written back to the source, then EditValue is synced so the combo
                // also shows empty.
                if (this.betFileName.ShowMessageBox() == true)
                {
                    this.drpTableName.SelectedValue = string.Empty;
                    this.drpTableName.UpdateSource(false, false);
                    this.drpTableName.EditValue = this.drpTableName.SelectedValue;

                    this.betFileName.Focus();

                    return true; // 有驗證錯誤
                }

                // A path with no validation error can still be empty, since the validator treats
                // an empty value as valid. It must be rejected here.
                if (string.IsNullOrEmpty(this.MyData.GlobalCheckTableFile))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotInputGlobalFileName"), MessageBoxButton.OK);

                    this.drpTableName.SelectedValue = string.Empty;
                    this.drpTableName.UpdateSource(false, false);
                    this.drpTableName.EditValue = this.drpTableName.SelectedValue;

                    this.betFileName.Focus();

                    return true; // 有驗證錯誤
                }
            }

            // A table name is required for both reference types.
            if (string.IsNullOrEmpty(this.MyData.CheckTableName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameNoSelectedError"), MessageBoxButton.OK);

                this.drpTableName.Focus();

                return true; // 有驗證錯誤
            }

            if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Local)
            {
                // With no local tables loaded, no name can match, so this counts as an error
                // rather than as an empty choice.
                if (this.LocalCheckTables == null || this.LocalCheckTables.Count < 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameError"), MessageBoxButton.OK);

                    this.drpTableName.Focus();

                    return true; // 有驗證錯誤
                }

                // The name must match exactly one table. For example, tables "A", "A", "B" with
                // "A" selected give a count of 2, and the check fails just as a missing name does.
                if (this.LocalCheckTables.Where(oTable =>
                    {
                        return string.IsNullOrEmpty(this.MyData.CheckTableName) == false && this.MyData.CheckTableName == oTable.Name;
                    }).Count() != 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameError"), MessageBoxButton.OK);

                    this.drpTableName.Focus();

                    return true; // 有驗證錯誤
                }
            }
            else if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Global)
            {
                // Mirrors the Local checks against the collection loaded from the global file.
                if (this.GlobalCheckTables == null || this.GlobalCheckTables.Count < 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameError"), MessageBoxButton.OK);

                    this.drpTableName.Focus();

                    return true; // 有驗證錯誤
                }

                if (this.GlobalCheckTables.Where(oTable =>
                    {
                        return string.IsNullOrEmpty(this.MyData.CheckTableName) == false && this.MyData.CheckTableName == oTable.Name;
                    }).Count() != 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_TableNameError"), MessageBoxButton.OK);

                    this.drpTableName.Focus();

                    return true; // 有驗證錯誤
                }
            }

            return false; // 無驗證錯誤
        }

        /// <summary>
        /// 取得全域檢查表集合
        /// <para>從檔案檔案取得</para>
        /// </summary>
        /// <param name="sFilePath">檔案路徑</param>
        /// <returns>檔案路徑的檔案的檢查表集合</returns>
        private CheckTable.Data.ArrayOfCheckTable GetGlobalCheckTable(string sFilePath)
        {
            // Starts from an empty collection, so the result is never null. An unreadable path or
            // file yields no tables instead of an exception.
            CheckTable.Data.ArrayOfCheckTable oGlobalCheckTables = new CheckTable.Data.ArrayOfCheckTable();
            // The stored value may be relative. It is resolved to an absolute path before any
            // lookup.
            string sAbsoluteFilePath = Manager.File.GetLoadSaveFilePath(sFilePath);

            File.Data.MLFile oMLFile = null;

            if (string.IsNullOrEmpty(sAbsoluteFilePath) == false)
            {
                // An already loaded referenced file is used first. The file is read from disk only
                // when it is not held in memory and exists.
                oMLFile = Manager.File.GetReferFile(sAbsoluteFilePath);

                if (oMLFile == null)
                {
                    if (System.IO.File.Exists(sAbsoluteFilePath) == true)
                    {
                        string sError = string.Empty;

                        // The load error text is dropped here. Reporting it is the path
                        // validator's job.
                        oMLFile = File.Library.LoadMLFile(sAbsoluteFilePath, out sError);
                    }
                }

                if (oMLFile != null && oMLFile.CheckTables != null)
                {
                    oGlobalCheckTables = oMLFile.CheckTables;
                }
            }

            return oGlobalCheckTables;
        }

        /// <summary>
        /// 依本檔檢查表集合和全域檢查表集合建立檢查表名稱集合
        /// </summary>
        /// <returns>檢查表名稱集合</returns>
        private List<ComboBoxEditItem> CreateCheckTableNameItems()
        {
            List<ComboBoxEditItem> oComboBoxEditItems = new List<ComboBoxEditItem>(); // *** 項目集合

            CheckTable.Data.ArrayOfCheckTable oCheckTables = null;

            // Returns an empty list when MyData is null or the reference is neither Local nor
            // Global. Tag and Content both carry the table name, the same string ShowMessageBox
            // matches against the tables.
            if (this.MyData != null)
            {
                if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Local)
                {
                    oCheckTables = this.LocalCheckTables;
                }
                else if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Global)
                {
                    oCheckTables = this.GlobalCheckTables;
                }

                if (oCheckTables != null)
                {
                    foreach (CheckTable.Data.CheckTable oTable in oCheckTables)
                    {
                        oComboBoxEditItems.Add(new ComboBoxEditItem() { Tag = oTable.Name, Content = oTable.Name });
                    }
                }
            }

            return oComboBoxEditItems;
        }

        /// <summary>
        /// 依資料來源建立條件號碼項目集合
        /// </summary>
        /// <returns>條件號碼項目集合</returns>
        private List<ComboBoxEditItem> CreateConditionNumberItems()
        {
            List<ComboBoxEditItem> oComboBoxEditItems = new List<ComboBoxEditItem>(); // *** 項目集合

            if (this.MyData != null)
            {
                // The condition numbers are fixed at 1 through 5. The loop starts at 1 and stops
                // before 6, giving five items whatever the data holds.
                for (int i = 1; i < 6; i++)
                {
                    oComboBoxEditItems.Add(new ComboBoxEditItem() { Tag = i, Content = i });
                }
            }

            return oComboBoxEditItems;
        }

        #endregion // 函式

        #region 事件處理

        /// <summary>
        /// 使用者控制項 UserControlLoaded 後
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Both item lists are built on load, not in the constructor, because they depend on
            // the DataContext being set.
            if (this.MyData == null)
            {
                return;
            }

            this.CheckTableNameItems = CreateCheckTableNameItems();

            this.ConditionNumberItems = CreateConditionNumberItems();

            // MLSort hides the reference radio buttons, so the reference is set to Global here.
            if (Manager.App.ApplicationType == App.EnumApplicationType.MLSort)
            {
                this.MyData.CheckTableReference = CheckTable.EnumCheckTableReference.Global;
            }
        }

        /// <summary>
        /// 使用者控制項 UserControlDataContextChanged 後
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Loading needs both a settings object and an open current file. Otherwise the
            // collections are released.
            if (this.MyData != null && Manager.File.MLFile != null)
            {
                // Local tables come from the open file. MLSort skips them because it only uses
                // global tables.
                if (Manager.App.ApplicationType != App.EnumApplicationType.MLSort)
                {
                    this.LocalCheckTables = Manager.CheckTable.GetCheckTables();
                }

                // The global collection is replaced first, so a new DataContext never keeps the
                // previous file's tables.
                this.GlobalCheckTables = new CheckTable.Data.ArrayOfCheckTable();

                // The global file is read only when the path box shows no validation error, so a
                // path already known to be bad is not loaded.
                if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Global && this.betFileName.HasValidationError == false && string.IsNullOrEmpty(this.MyData.GlobalCheckTableFile) == false)
                {
                    this.GlobalCheckTables = GetGlobalCheckTable(this.MyData.GlobalCheckTableFile);
                }
            }
            else
            {
                this.LocalCheckTables = null;
                this.GlobalCheckTables = null;
                this.CheckTableNameItems = null;
            }
        }

        /// <summary>
        /// DataContext (MyData) 的 DevExpress.Xpf.Editors.EditBase.EditValueChanged 或
        /// RadioButton.Checked 事件的 SourceUpdated 事件後
        /// 依 MyData 的 CheckTableReference 來決定是否需要更新全域檢查表集合
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (this.MyData != null)
            {
                // The global tables are reset on every update, so switching to Local or clearing
                // the path leaves an empty global list. DoValidate runs first so
                // HasValidationError reflects the current path before it is tested.
                this.GlobalCheckTables = new CheckTable.Data.ArrayOfCheckTable();

                this.betFileName.DoValidate();

                if (this.MyData.CheckTableReference == CheckTable.EnumCheckTableReference.Global && this.betFileName.HasValidationError == false)
                {
                    if (string.IsNullOrEmpty(this.MyData.GlobalCheckTableFile) == false)
                    {
                        this.GlobalCheckTables = GetGlobalCheckTable(this.MyData.GlobalCheckTableFile);
                    }
                }

                // The names are rebuilt from whichever collection the reference now selects, so
                // toggling Local and Global swaps the list shown.
                this.CheckTableNameItems = CreateCheckTableNameItems();
            }
        }

        /// <summary>
        /// 全域檢查表檔案路徑按鈕 Click 後
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void betFileNameClick(object sender, RoutedEventArgs e)
        {
            // The reference location (local disk or server) comes from the file manager. MLSort
            // always browses locally.
            App.EnumFileReferenceLocation eFileReferenceLocation;

            Manager.File.GetFileReferenceLocation(out eFileReferenceLocation);

            if (Manager.App.ApplicationType == App.EnumApplicationType.MLSort)
            {
                eFileReferenceLocation = App.EnumFileReferenceLocation.Local;
            }

            switch (eFileReferenceLocation)
            {
                case App.EnumFileReferenceLocation.Local:

                    // The dialog opens at the absolute form of the current path, so a relative
                    // value still points it at the right place.
                    CustomOpenFileDialog oFileDialog = CustomOpenFileDialog.Create(File.EnumFileDialogType.SelectGlobalCheckTable);

                    oFileDialog.Title = GetString("Dialog.Title");
                    oFileDialog.FileName = Manager.File.GetLoadSaveFilePath(this.betFileName.EditValue as string);
                    oFileDialog.Filter = File.Library.GetFilter(EnumFileType.GlobalCheckTable);

                    EnumResult eResult = oFileDialog.ShowDialog(Window.GetWindow(this));

                    switch (eResult)
                    {
                        case EnumResult.OK:
                            // The chosen path is written into the box and pushed to the bound
                            // source. Cancel and Error leave the box unchanged.
                            this.betFileName.EditValue = oFileDialog.FileName;
                            this.betFileName.UpdateSource(false, false);
                            break;
                        case EnumResult.Cancel:
                            break;
                        case EnumResult.Error:
                            break;
                    }

                    break;
                case App.EnumFileReferenceLocation.Server:

                    (EnumResult, string, string, EnumImageCompensation?) serverOpenResult = Manager.File.OpenFromServer(EnumFileType.GlobalCheckTable, false, false);

                    // Item2 of the server result is taken as the chosen path. Only OK changes the
                    // box.
                    switch (serverOpenResult.Item1)
                    {
                        case EnumResult.OK:
                            this.betFileName.EditValue = serverOpenResult.Item2;
                            this.betFileName.UpdateSource(false, false);
                            break;
                        case EnumResult.Cancel:
                            break;
                        case EnumResult.Error:
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// 全域檢查表檔案路徑 Validate 後
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void betFileNameValidate(object sender, ValidationEventArgs e)
        {
            // Validation is skipped before load, without settings, or in Local mode, leaving
            // e.IsValid as the editor set it.
            if (this.IsLoaded == false)
            {
                return;
            }

            if (this.MyData == null)
            {
                return; // *** 若為 Null
            }

            if (this.MyData.CheckTableReference != CheckTable.EnumCheckTableReference.Global)
            {
                return; // *** 若為檔內檢查表
            }

            // The value is turned into a relative path and back into an absolute one. Differently
            // written forms of the same file therefore compare equal against the cache.
            string sValue = Manager.File.GetRelativeFilePath(e.Value as string);

            string sAbsoluteFilePath = Manager.File.GetAbsoluteFilePath(sValue);

            // The comparison uses the cached path before it is overwritten with the new one.
            bool bIsSameDoValidateFilePath = File.Library.EqualsFilePath(sAbsoluteFilePath, this.m_sOldDoValidateGlobalCheckTableFilePath);

            this.m_sOldDoValidateGlobalCheckTableFilePath = sAbsoluteFilePath;

            string sError = string.Empty;

            // The ExistedFilePathConvert check produces Empty, OK, or an error text in sError.
            EnumValidateResult eValidateResult = LibUI.ValidateString(
                sAbsoluteFilePath,
                false,
                null,
                null,
                EnumValidateType.ExistedFilePathConvert,
                GetString("ItemName.FileName"),
                out sError);

            switch (eValidateResult)
            {
                // An empty path is valid here. ShowMessageBox reports it separately when the user
                // confirms.
                case EnumValidateResult.Empty:

                    this.m_sOldGlobalCheckTableFilePathValidationError = string.Empty;

                    e.IsValid = true;

                    break;
                case EnumValidateResult.OK:

                    // For an unchanged path the cached result is reused without reading the file
                    // again. For example, a path that failed the file type check keeps showing
                    // that warning on every revalidation.
                    if (bIsSameDoValidateFilePath == true)
                    {
                        if (string.IsNullOrEmpty(this.m_sOldGlobalCheckTableFilePathValidationError) == true)
                        {
                            e.IsValid = true;
                        }
                        else
                        {
                            e.IsValid = false;

                            e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        }
                    }
                    else
                    {
                        // For a new path the file is loaded to confirm it can be read and is a
                        // global check table file. Either failure is cached as the warning.
                        this.m_sOldGlobalCheckTableFilePathValidationError = string.Empty;

                        string sLoadError = string.Empty;

                        File.Data.MLFile oMLFile = File.Library.LoadMLFile(sAbsoluteFilePath, out sLoadError);

                        if (oMLFile == null)
                        {
                            e.IsValid = false;

                            this.m_sOldGlobalCheckTableFilePathValidationError = GetString("Validate.W_GlobalCheckTableReadFailed", sLoadError);

                            e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        }
                        else
                        {
                            if (oMLFile.FileType != EnumFileType.GlobalCheckTable)
                            {
                                e.IsValid = false;

                                this.m_sOldGlobalCheckTableFilePathValidationError = GetString("Validate.W_GlobalCheckTableFileType");

                                e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            }
                            else
                            {
                                e.IsValid = true;
                            }
                        }
                    }

                    break;
                // Any other result caches the validator's own message, so the next validation of
                // the same path repeats it.
                case EnumValidateResult.TypeError:
                default:

                    e.IsValid = false;

                    this.m_sOldGlobalCheckTableFilePathValidationError = sError;

                    e.SetError(this.m_sOldGlobalCheckTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                    break;
            }
        }

        /// <summary>
        /// 建立 Button Click 事件
        /// </summary>
        /// <param name="sender">事件控制項</param>
        /// <param name="e">事件參數。當事件發生時，用來傳遞事件狀態資訊與事件資料。若為初始化後呼叫事件則為空值</param>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The program named by MLDesignFileName is located in the process's current
                // working directory and started with the GlobalCheck argument. The control does
                // not wait for it to exit.
                System.Diagnostics.Process p = new System.Diagnostics.Process();

                string sRunFilePath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Manager.App.MLDesignFileName);

                p.StartInfo.FileName = sRunFilePath;
                p.StartInfo.Arguments = Const.CommandLine.GlobalCheck;

                p.Start(); // 建立本機公版檔

            }
            catch (Exception ex)
            {
                // Any failure to start the program goes to HandleException instead of propagating
                // out of the click handler.
                HandleException(ex, false);
            }
        }

        #endregion // 事件處理

        #region 定義

        /// <summary>
        /// Holds the resource key names used by this control and the command-line argument passed
        /// by the Create button.
        /// </summary>
        private sealed class Const
        {
            public struct ResourceKeys
            {
                public struct Content
                {
                    public const string TableType = "Content.TableType";
                    public const string FileName = "Content.FileName";
                }

                public struct Validate
                {
                    public const string W_GlobalCheckTableReadFailed = "Validate.W_GlobalCheckTableReadFailed";
                    public const string W_GlobalCheckTableFileType = "Validate.W_GlobalCheckTableFileType";
                }

                public struct MessageBoxText
                {
                    public const string W_NotInputGlobalFileName = "MessageBoxText.W_NotInputGlobalFileName";
                    public const string W_TableNameNoSelectedError = "MessageBoxText.W_TableNameNoSelectedError";
                    public const string W_TableNameError = "MessageBoxText.W_TableNameError";
                }

                public struct ItemName
                {
                    public const string FileName = "ItemName.FileName";
                }
            }

            public struct CommandLine
            {
                public const string GlobalCheck = "/t:GlobalCheck /s";
            }

        }

        #endregion // 定義

    }

}
