using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// Excel 表の設定ダイアログ: ファイル、シート、先頭行を項目名とするか、表の各項目に当てるシートの列を決める。
    /// </summary>
    public partial class SetExcelField : ThemedWindowBase
    {
        public static readonly DependencyProperty IsShowDataProperty =
            DependencyProperty.Register("IsShowData", typeof(bool), typeof(SetExcelField), new PropertyMetadata(true));

        public SetExcelField()
        {
            InitializeComponent();
        }

        /// <summary>表の入力形式</summary>
        public EnumInputType InputType { get; set; }

        /// <summary>OK のとき、シートの行を表に読み込むか</summary>
        public bool IsShowData
        {
            get { return (bool)GetValue(IsShowDataProperty); }
            set { SetValue(IsShowDataProperty, value); }
        }

        private ExcelSettings MyData
        {
            get { return DataContext as ExcelSettings; }
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            // Without ExcelSettings, nothing is filled in and no sheets are read. The grid stays
            // empty.
            if (MyData == null) { return; }
            if (MyData.ExcelFields == null) { MyData.ExcelFields = new ArrayOfExcelFieldItem(); }
            // Makes sure there is at least one row for each EnumTableFieldNumber. Existing rows
            // and their mappings are kept, missing numbers are added with an empty field name, and
            // duplicates are left as they are.
            foreach (EnumTableFieldNumber eNumber in Enum.GetValues(typeof(EnumTableFieldNumber)))
            {
                if (!MyData.ExcelFields.Any(o => o.Number == eNumber))
                {
                    MyData.ExcelFields.Add(new ExcelFieldItem { Number = eNumber, FieldName = string.Empty });
                }
            }
            grdFields.ItemsSource = MyData.ExcelFields;
            LoadSheets();
        }

        /// <summary>ファイルのシート名を読み、選んだシートの列名を項目の選択肢にする</summary>
        private void LoadSheets()
        {
            // Both lists are cleared first, so the sheets and columns of a previous file do not
            // stay when the new file is missing or cannot be read.
            cmbSheet.ItemsSource = null;
            colFieldName.ItemsSource = null;
            string sPath = Manager.File.GetLoadSaveFilePath(MyData.FileName);
            if (string.IsNullOrEmpty(MyData.FileName) || !System.IO.File.Exists(sPath)) { return; }
            try
            {
                // The sheet name is saved before ItemsSource is replaced, because replacing it can
                // clear the selection. If the saved name is not in the new list, no sheet stays
                // selected.
                string sTableName = MyData.TableName;
                cmbSheet.ItemsSource = LibExcelReader.GetTableNames(sPath);
                cmbSheet.SelectedItem = sTableName;
                LoadColumns();
            }
            catch (Exception ex)
            {
                // A read failure only warns. The dialog stays open with the lists left empty.
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExcelReadError", ex.Message), MessageBoxButton.OK);
            }
        }

        private void LoadColumns()
        {
            colFieldName.ItemsSource = null;
            // With no sheet chosen, the column list stays empty.
            if (string.IsNullOrEmpty(MyData.TableName)) { return; }
            DataTable oTable = LibExcelReader.GetDataTable(Manager.File.GetLoadSaveFilePath(MyData.FileName), MyData.TableName, MyData.SetFirstRowDataAsFieldName);
            // The leading empty entry lets a field be left unmapped.
            List<string> oColumns = new List<string> { string.Empty };
            oColumns.AddRange(oTable.Columns.Cast<DataColumn>().Select(o => o.ColumnName));
            colFieldName.ItemsSource = oColumns;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog oDialog = new Microsoft.Win32.OpenFileDialog { Filter = GetString("FileDialog.Filter") };
            if (oDialog.ShowDialog(this) == true)
            {
                MyData.FileName = Manager.File.GetRelativeFilePath(oDialog.FileName);
                // Pushes the new path into the text box directly, so it is shown even without a
                // change notification from the settings.
                txtFileName.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateTarget();
                LoadSheets();
            }
        }

        private void txtFileName_LostFocus(object sender, RoutedEventArgs e)
        {
            LoadSheets();
        }

        private void cmbSheet_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips selection changes raised before the window has loaded or when there are no
            // settings.
            if (IsLoaded && MyData != null) { LoadColumns(); }
        }

        private void chkFirstRowFieldName_Click(object sender, RoutedEventArgs e)
        {
            LoadColumns();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Commits a cell that is still being edited, so its mapping is in ExcelFields before
            // the checks below.
            grdFields.CommitEdit();
            string sWarning = null;
            // The checks run in order: file, then sheet, then a mapped ConversionValue field. Only
            // the first failure is reported.
            if (string.IsNullOrEmpty(MyData.FileName)) { sWarning = "MessageBoxText.W_NotSelectFile"; }
            else if (string.IsNullOrEmpty(MyData.TableName)) { sWarning = "MessageBoxText.W_NotSelectSheet"; }
            else if (MyData.ExcelFields.All(o => o.Number != EnumTableFieldNumber.ConversionValue || string.IsNullOrEmpty(o.FieldName)))
            {
                sWarning = "MessageBoxText.W_FieldNoConversionValue";
            }
            if (sWarning != null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(sWarning), MessageBoxButton.OK);
                return;
            }
            // Setting DialogResult closes the dialog. It is reached only when every check has
            // passed.
            DialogResult = true;
        }
    }
}
