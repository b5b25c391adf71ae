using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Controls;
using CheckTableData = TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    /// <summary>
    /// SetCheckTable の残り: ダイアログのコマンド、依存関係プロパティ、表全体・表名・入力形式・末尾空白・データ行のアンドゥ情報
    /// (表の SetTable と同じ形)。
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region コマンド
        /// <summary>
        /// Static, so every dialog instance shares the same command objects. Which handler runs
        /// depends on each instance's own command bindings.
        /// </summary>
        public static RoutedCommand UndoCommand = new RoutedCommand();
        public static RoutedCommand RedoCommand = new RoutedCommand();
        public static RoutedCommand InsertCommand = new RoutedCommand();
        public static RoutedCommand CutCommand = new RoutedCommand();
        public static RoutedCommand CopyCommand = new RoutedCommand();
        public static RoutedCommand PasteCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand ImportCommand = new RoutedCommand();
        public static RoutedCommand ExportCommand = new RoutedCommand();
        public static RoutedCommand SearchCommand = new RoutedCommand();
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();
        public static RoutedCommand SearchNextCommand = new RoutedCommand();
        public static RoutedCommand SetColumnVisibilityCommand = new RoutedCommand();
        public static RoutedCommand TestCommand = new RoutedCommand();
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        #endregion

        #region 依存関係プロパティ
        /// <summary>
        /// Reference-type defaults are shared by every instance, so the default stays null and each
        /// window must assign its own list.
        /// </summary>
        public static readonly DependencyProperty InputTypeItemsProperty =
            DependencyProperty.Register("InputTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckTable), new PropertyMetadata(null));
        public static readonly DependencyProperty ConditionItemsProperty =
            DependencyProperty.Register("ConditionItems", typeof(List<string>), typeof(SetCheckTable), new PropertyMetadata(null));
        public static readonly DependencyProperty TestCheckConditionProperty =
            DependencyProperty.Register("TestCheckCondition", typeof(int), typeof(SetCheckTable), new PropertyMetadata(0));
        public static readonly DependencyProperty TestCheckConditionItemsProperty =
            DependencyProperty.Register("TestCheckConditionItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckTable), new PropertyMetadata(null));
        /// <summary>
        /// Default is an empty string rather than null, so bound text starts out blank.
        /// </summary>
        public static readonly DependencyProperty TestDataProperty =
            DependencyProperty.Register("TestData", typeof(string), typeof(SetCheckTable), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TestResultProperty =
            DependencyProperty.Register("TestResult", typeof(string), typeof(SetCheckTable), new PropertyMetadata(string.Empty));
        #endregion

        #region アンドゥ用クラス
        /// <summary>帳票検証表全体</summary>
        private class UndoAllInfo
        {
            public Common.CheckTable.Data.CheckTable Data { set; get; }

            public UndoAllInfo Clone()
            {
                // Deep-copies the snapshot so that later edits to the live table cannot change an
                // entry already on the undo list. A null table stays null. The as-cast also gives
                // null if Clone returns some other type.
                return new UndoAllInfo { Data = this.Data?.Clone() as Common.CheckTable.Data.CheckTable };
            }

            public static UndoAllInfo Create(Common.CheckTable.Data.CheckTable oCheckTable)
            {
                // Snapshot is taken when the entry is created, so the caller may keep editing the
                // passed table afterwards. A null argument gives an entry whose Data is null.
                return new UndoAllInfo { Data = oCheckTable?.Clone() as Common.CheckTable.Data.CheckTable };
            }
        }

        private class ArrayOfUndoAllInfo : List<UndoAllInfo>
        {
            public ArrayOfUndoAllInfo Clone()
            {
                ArrayOfUndoAllInfo aInfo = new ArrayOfUndoAllInfo();
                // Each entry is cloned as well as the list, so the copy and the source never share
                // a snapshot that one side could change.
                foreach (UndoAllInfo oInfo in this) { aInfo.Add(oInfo.Clone()); }
                return aInfo;
            }
        }

        /// <summary>帳票検証表名</summary>
        private class UndoCheckTableNameInfo
        {
            public string CheckTableName { set; get; }

            public UndoCheckTableNameInfo Clone()
            {
                // Strings are immutable, so copying the reference gives an independent entry.
                return new UndoCheckTableNameInfo { CheckTableName = this.CheckTableName };
            }

            public static UndoCheckTableNameInfo Create(string sCheckTableName)
            {
                return new UndoCheckTableNameInfo { CheckTableName = sCheckTableName };
            }
        }

        private class ArrayOfUndoCheckTableNameInfo : List<UndoCheckTableNameInfo>
        {
            public ArrayOfUndoCheckTableNameInfo Clone()
            {
                ArrayOfUndoCheckTableNameInfo aInfo = new ArrayOfUndoCheckTableNameInfo();
                foreach (UndoCheckTableNameInfo oInfo in this) { aInfo.Add(oInfo.Clone()); }
                return aInfo;
            }
        }

        /// <summary>入力可能文字</summary>
        private class UndoInputTypeInfo
        {
            public EnumInputType InputType { set; get; }

            public UndoInputTypeInfo Clone()
            {
                return new UndoInputTypeInfo { InputType = this.InputType };
            }

            public static UndoInputTypeInfo Create(EnumInputType eInputType)
            {
                return new UndoInputTypeInfo { InputType = eInputType };
            }
        }

        private class ArrayOfUndoInputTypeInfo : List<UndoInputTypeInfo>
        {
            public ArrayOfUndoInputTypeInfo Clone()
            {
                ArrayOfUndoInputTypeInfo aInfo = new ArrayOfUndoInputTypeInfo();
                foreach (UndoInputTypeInfo oInfo in this) { aInfo.Add(oInfo.Clone()); }
                return aInfo;
            }
        }

        /// <summary>末尾の空白を取り除くか</summary>
        private class UndoIsEndCharWhiteSpaceTrimmable
        {
            public bool IsEndCharWhiteSpaceTrimmable { set; get; }

            public UndoIsEndCharWhiteSpaceTrimmable Clone()
            {
                return new UndoIsEndCharWhiteSpaceTrimmable { IsEndCharWhiteSpaceTrimmable = this.IsEndCharWhiteSpaceTrimmable };
            }

            public static UndoIsEndCharWhiteSpaceTrimmable Create(bool bIsEndCharWhiteSpaceTrimmable)
            {
                return new UndoIsEndCharWhiteSpaceTrimmable { IsEndCharWhiteSpaceTrimmable = bIsEndCharWhiteSpaceTrimmable };
            }
        }

        private class ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo : List<UndoIsEndCharWhiteSpaceTrimmable>
        {
            public ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo Clone()
            {
                ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo aInfo = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
                foreach (UndoIsEndCharWhiteSpaceTrimmable oInfo in this) { aInfo.Add(oInfo.Clone()); }
                return aInfo;
            }
        }

        /// <summary>データ行すべて</summary>
        private class UndoDataRowsInfo
        {
            public CheckTableData.ArrayOfDataRow DataRows { set; get; }

            public UndoDataRowsInfo Clone()
            {
                // Copies the row list so the stored rows stay fixed while the grid keeps editing
                // its own rows. Null stays null, and a Clone of another type also ends up null.
                return new UndoDataRowsInfo { DataRows = this.DataRows?.Clone() as CheckTableData.ArrayOfDataRow };
            }

            public static UndoDataRowsInfo Create(CheckTableData.ArrayOfDataRow oDataRows)
            {
                // Rows are copied at creation, so this entry keeps the state from the moment it
                // was recorded.
                return new UndoDataRowsInfo { DataRows = oDataRows?.Clone() as CheckTableData.ArrayOfDataRow };
            }
        }

        private class ArrayOfUndoDataRowsInfo : List<UndoDataRowsInfo>
        {
            public ArrayOfUndoDataRowsInfo Clone()
            {
                ArrayOfUndoDataRowsInfo aInfo = new ArrayOfUndoDataRowsInfo();
                foreach (UndoDataRowsInfo oInfo in this) { aInfo.Add(oInfo.Clone()); }
                return aInfo;
            }
        }
        #endregion
    }
}
