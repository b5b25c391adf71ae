/*
 * Manages the table list of the open file for the design UI: adding, editing, copying, pasting,
 * removing, importing, exporting and sorting tables, and recording most of these changes as undo
 * steps. File events point m_oTableList at the Tables list of a newly created or opened Layout or
 * GlobalTable file, or set it to null for other types and on close, and hand the same list to the
 * table information view. The editing methods change m_oTableList, wrap small records
 * (UndoObjectInfo for adds, edits and removals, UndoSortInfo for sorts) in a MyUndoRedoItem tagged
 * with a buffer type, and register it with the shared edit manager under this.TypeName. The Undo
 * and Redo handlers read those entries back by type, reverse or reapply them, and write the
 * opposite records into the redo item. InitializeEvents must run before file and undo events can
 * reach this class.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MLTable = TELRIVIA.MLV5.Common.Table;

namespace TELRIVIA.MLV5.MLDesign.Table
{
    /// <summary>
    /// Manager
    /// </summary>
    public class Manager : MLTable.ManagerBase
    {
        /// <summary>
        /// Const
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Resource file name
            /// </summary>
            public const string ResourceFile = "Table/String.xaml";

            /// <summary>
            /// Resource keys
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// Message box text
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Fault : ListMessageBoxText.W_TableListError=テーブルリストの取得に失敗しました。\nアプリケーションの再起動をお願い致します。
                    /// </summary>
                    public const string W_TableListError = "MessageBoxText.W_TableListError";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_GetPasteNameError=重複しない名称の取得に失敗しました。\nインジェクションエディタを終了します。
                    /// </summary>
                    public const string W_GetPasteNameError = "MessageBoxText.W_GetPasteNameError";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_PasteError=貼り付けに失敗しました。\nインジェクションエディタを終了します。
                    /// </summary>
                    public const string W_PasteError = "MessageBoxText.W_PasteError";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_CountOver=テーブルの定義数の上限値を超えました。\n{0}個まで定義することができます。
                    /// </summary>
                    public const string W_CountOver = "MessageBoxText.W_CountOver";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_GetClipboardError=クリップボードからのデータ取得に失敗しました。
                    /// </summary>
                    public const string W_GetClipboardError = "MessageBoxText.W_GetClipboardError";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_ClipboardItemError=テーブル情報のデータではないため、貼り付けに失敗しました。
                    /// </summary>
                    public const string W_ClipboardItemError = "MessageBoxText.W_ClipboardItemError";

                    /// <summary>
                    /// Fault : ListMessageBoxText.W_RemoveNotFound=削除するテーブルが見つかりませんでした。\nアプリケーションを再起動して下さい。
                    /// </summary>
                    public const string W_RemoveNotFound = "MessageBoxText.W_RemoveNotFound";

                    /// <summary>
                    /// Fault : ListMessageBoxText.Q_RemoveSingleOKCancel=テーブル情報 \"{0}\" を削除しますか？
                    /// </summary>
                    public const string Q_RemoveSingleOKCancel = "MessageBoxText.Q_RemoveSingleOKCancel";

                    /// <summary>
                    /// Fault : ListMessageBoxText.Q_RemoveMultipleOKCancel=選択されたテーブルを {0}件 削除しますか？
                    /// </summary>
                    public const string Q_RemoveMultipleOKCancel = "MessageBoxText.Q_RemoveMultipleOKCancel";
                }

                /// <summary>
                /// Undo/Redo caption
                /// </summary>
                public struct UndoRedoCaption
                {
                    /// <summary>
                    /// Fault : HistoryCaption.Add=追加
                    /// </summary>
                    public const string Add = "UndoRedoCaption.Add";

                    /// <summary>
                    /// Fault : HistoryCaption.Edit=編集
                    /// </summary>
                    public const string Edit = "UndoRedoCaption.Edit";

                    /// <summary>
                    /// Fault : HistoryCaption.Paste=貼り付け
                    /// </summary>
                    public const string Paste = "UndoRedoCaption.Paste";

                    /// <summary>
                    /// Fault : HistoryCaption.Remove=削除
                    /// </summary>
                    public const string Remove = "UndoRedoCaption.Remove";

                    /// <summary>
                    /// Fault : HistoryCaption.Sort=設定
                    /// </summary>
                    public const string Sort = "UndoRedoCaption.Sort";

                    /// <summary>
                    /// Fault : HistoryCaption.Import=インポート
                    /// </summary>
                    public const string Import = "UndoRedoCaption.Import";
                }
            }
        }

        /// <summary>
        /// Undo object information
        /// </summary>
        private class UndoObjectInfo
        {
            /// <summary>
            /// Gets or sets type type
            /// </summary>
            public EnumObjectEditType Type { get; set; }

            /// <summary>
            /// Gets or sets type index
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// Gets or sets type old table name
            /// </summary>
            public string OldTableName { get; set; }

            /// <summary>
            /// Gets or sets type new table name
            /// </summary>
            public string NewTableName { get; set; }

            /// <summary>
            /// Gets or sets type data
            /// </summary>
            public MLTable.Data.Table Data { get; set; }

            /// <summary>
            /// Undo object information　Clone処理
            /// </summary>
            /// <returns>UndoObjectInfo</returns>
            public UndoObjectInfo Clone()
            {
                // Copies every field into a new instance and stores a clone of the saved table
                // rather than the same reference, so the undo handler can work on a copied buffer
                // without touching the records kept in the stored one.
                UndoObjectInfo oInfo = new UndoObjectInfo();
                oInfo.Type = this.Type;
                oInfo.Index = this.Index;
                oInfo.OldTableName = this.OldTableName;
                oInfo.NewTableName = this.NewTableName;

                // A null table stays null; the Add records made by AddTable and by import carry no
                // table, so cloning them yields no table either.
                if (this.Data == null)
                {
                    oInfo.Data = null;
                }
                else
                {
                    oInfo.Data = this.Data.Clone() as MLTable.Data.Table;
                }

                return oInfo;
            }

            /// <summary>
            /// Undo object information　インスタンス作成
            /// </summary>
            /// <param name="eType">編集時の種別 type enum</param>
            /// <param name="nIndex">元々テーブル一覧内に格納されていたオブジェクトのindex</param>
            /// <param name="sOldName">変更前の名称</param>
            /// <param name="sNewName">変更後の名称</param>
            /// <param name="oTable">保存する値</param>
            /// <returns>UndoObjectInfo</returns>
            public static UndoObjectInfo Create(EnumObjectEditType eType, int nIndex, string sOldName, string sNewName, MLTable.Data.Table oTable)
            {
                // Builds the record of one add, edit or removal. The table is cloned at this
                // moment instead of being kept by reference. For example, UpdateTable passes the
                // pre-edit table, and undo later puts this clone back rather than whatever object
                // is in the list then.
                UndoObjectInfo oInfo = new UndoObjectInfo();
                oInfo.Type = eType;
                oInfo.Index = nIndex;
                oInfo.OldTableName = sOldName;
                oInfo.NewTableName = sNewName;

                if (oTable == null)
                {
                    oInfo.Data = null;
                }
                else
                {
                    oInfo.Data = oTable.Clone() as MLTable.Data.Table;
                }

                return oInfo;
            }
        }

        /// <summary>
        /// UndoObjectInfモデル一覧
        /// </summary>
        private class ArrayOfUndoObjectInfo : List<UndoObjectInfo>
        {
            /// <summary>
            /// ArrayOfUndoObjectInfo　Clone処理
            /// </summary>
            /// <returns>ArrayOfUndoObjectInfo</returns>
            public ArrayOfUndoObjectInfo Clone()
            {
                // Deep copy of the records in the same order, each through UndoObjectInfo.Clone.
                // The order matters because undo and redo walk the records from last to first.
                ArrayOfUndoObjectInfo oInfos = new ArrayOfUndoObjectInfo();

                foreach (UndoObjectInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }

                return oInfos;
            }
        }

        /// <summary>
        /// Undo sort info
        /// </summary>
        private class UndoSortInfo
        {
            /// <summary>
            /// Gets or sets type old sort order
            /// </summary>
            public EnumSortOrder OldSortOrder { get; set; }

            /// <summary>
            /// Gets or sets type old sort key
            /// </summary>
            public MLTable.EnumTableListSortKey OldSortKey { get; set; }

            /// <summary>
            /// Gets or sets type new sort order
            /// </summary>
            public EnumSortOrder NewSortOrder { get; set; }

            /// <summary>
            /// Gets or sets type new sort key
            /// </summary>
            public MLTable.EnumTableListSortKey NewSortKey { get; set; }

            /// <summary>
            /// Gets or sets type non sorted table names
            /// </summary>
            public List<string> NonSortedTableNames { get; set; }

            /// <summary>
            /// Undo sort info　Clone処理
            /// </summary>
            /// <returns>UndoSortInfo</returns>
            public UndoSortInfo Clone()
            {
                // Copies the sort settings and builds a new name list, so the copy's
                // NonSortedTableNames can change without touching the original. A null list stays
                // null, which marks a record whose previous order was a sorted one.
                UndoSortInfo oInfo = new UndoSortInfo();
                oInfo.OldSortOrder = this.OldSortOrder;
                oInfo.OldSortKey = this.OldSortKey;
                oInfo.NewSortOrder = this.NewSortOrder;
                oInfo.NewSortKey = this.NewSortKey;

                if (this.NonSortedTableNames == null)
                {
                    oInfo.NonSortedTableNames = null;
                }
                else
                {
                    oInfo.NonSortedTableNames = new System.Collections.Generic.List<string>();

                    foreach (string sTableName in this.NonSortedTableNames)
                    {
                        oInfo.NonSortedTableNames.Add(sTableName);
                    }
                }

                return oInfo;
            }

            /// <summary>
            /// Undo sort info　インスタンス作成
            /// </summary>
            /// <param name="eOldSortOrder">eOldSortOrder</param>
            /// <param name="eOldSortKey">eOldSortKey</param>
            /// <param name="eNewSortOrder">eNewSortOrder</param>
            /// <param name="eNewSortKey">eNewSortKey</param>
            /// <param name="oNonSortedTableNames">oNonSortedTableNames</param>
            /// <returns>UndoSortInfo</returns>
            public static UndoSortInfo Create(EnumSortOrder eOldSortOrder, MLTable.EnumTableListSortKey eOldSortKey, EnumSortOrder eNewSortOrder, MLTable.EnumTableListSortKey eNewSortKey, System.Collections.Generic.List<string> oNonSortedTableNames)
            {
                // Records one sort step. NonSortedTableNames is filled only when the order before
                // the sort was unsorted. A sorted order can be rebuilt by sorting again with the
                // old key, while an unsorted one can only be rebuilt from the saved sequence of
                // names. The list is copied, so later changes to the caller's list do not reach
                // the record.
                UndoSortInfo oInfo = new UndoSortInfo();
                oInfo.OldSortKey = eOldSortKey;
                oInfo.OldSortOrder = eOldSortOrder;
                oInfo.NewSortKey = eNewSortKey;
                oInfo.NewSortOrder = eNewSortOrder;

                if (oNonSortedTableNames == null)
                {
                    oInfo.NonSortedTableNames = null;
                }
                else
                {
                    oInfo.NonSortedTableNames = new System.Collections.Generic.List<string>();

                    foreach (string sTableName in oNonSortedTableNames)
                    {
                        oInfo.NonSortedTableNames.Add(sTableName);
                    }
                }

                return oInfo;
            }
        }

        /// <summary>
        /// UndoSortInfモデル一覧
        /// </summary>
        private class ArrayOfUndoSortInfo : List<UndoSortInfo>
        {
            /// <summary>
            /// ArrayOfUndoSortInfo　Clone処理
            /// </summary>
            /// <returns>ArrayOfUndoSortInfo</returns>
            public ArrayOfUndoSortInfo Clone()
            {
                // Deep copy of the sort records in the same order, each through
                // UndoSortInfo.Clone.
                ArrayOfUndoSortInfo oInfos = new ArrayOfUndoSortInfo();

                foreach (UndoSortInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }

                return oInfos;
            }
        }

        /// <summary>
        /// My undo redo item
        /// </summary>
        private class MyUndoRedoItem
        {
            /// <summary>
            /// Gets or sets type type
            /// </summary>
            public EnumBufferType Type { get; set; }

            /// <summary>
            /// Gets or sets type data
            /// </summary>
            public Object Data { get; set; }

            /// <summary>
            /// Create buffer item
            /// </summary>
            /// <param name="oTableList">oTableList</param>
            /// <returns>Result</returns>
            public static System.Collections.Generic.List<object> CreateBufferItem(MLTable.Data.ArrayOfTable oTableList)
            {
                // Wraps a clone of a whole table list as a single All entry. The buffer item API
                // takes a list of objects, so each overload returns a one-element list. The undo
                // and redo handlers later cast each entry back to MyUndoRedoItem and branch on
                // Type.
                System.Collections.Generic.List<object> oBufferItems = new System.Collections.Generic.List<object>();

                MyUndoRedoItem oBufferItem = new MyUndoRedoItem();
                oBufferItem.Type = EnumBufferType.All;
                oBufferItem.Data = oTableList.Clone();

                oBufferItems.Add(oBufferItem);

                return oBufferItems;
            }

            /// <summary>
            /// Create buffer item
            /// </summary>
            /// <param name="oUndoObjectInfos">oUndoObjectInfos</param>
            /// <returns>Result</returns>
            public static System.Collections.Generic.List<object> CreateBufferItem(ArrayOfUndoObjectInfo oUndoObjectInfos)
            {
                // Same wrapping for a set of add, edit and remove records, tagged Objects. The
                // records are deep-copied, so later changes to the caller's list do not reach the
                // buffer.
                System.Collections.Generic.List<object> oBufferItems = new System.Collections.Generic.List<object>();

                MyUndoRedoItem oBufferItem = new MyUndoRedoItem();
                oBufferItem.Type = EnumBufferType.Objects;
                oBufferItem.Data = oUndoObjectInfos.Clone();

                oBufferItems.Add(oBufferItem);

                return oBufferItems;
            }

            /// <summary>
            /// Create buffer item
            /// </summary>
            /// <param name="oUndoSortInfos">oUndoSortInfos</param>
            /// <returns>Result</returns>
            public static System.Collections.Generic.List<object> CreateBufferItem(ArrayOfUndoSortInfo oUndoSortInfos)
            {
                // Same wrapping for sort records, tagged Sort, again through a deep copy of the
                // list.
                System.Collections.Generic.List<object> oBufferItems = new System.Collections.Generic.List<object>();

                MyUndoRedoItem oBufferItem = new MyUndoRedoItem();
                oBufferItem.Type = EnumBufferType.Sort;
                oBufferItem.Data = oUndoSortInfos.Clone();

                oBufferItems.Add(oBufferItem);

                return oBufferItems;
            }
        }

        /// <summary>
        /// Object edit type
        /// </summary>
        private enum EnumObjectEditType
        {
            /// <summary>
            /// 追加 add
            /// </summary>
            Add,

            /// <summary>
            /// 編集 edit
            /// </summary>
            Edit,

            /// <summary>
            /// 削除 remove
            /// </summary>
            Remove
        }

        /// <summary>
        /// バッファタイプ
        /// </summary>
        private enum EnumBufferType
        {
            /// <summary>
            /// テーブル全体のバッファ
            /// </summary>
            All,

            /// <summary>
            /// テーブルに対する追加、編集、削除のバッファ
            /// </summary>
            Objects,

            /// <summary>
            /// テーブルの並び順のバッファ
            /// </summary>
            Sort
        }

        /// <summary>
        /// Dialog undo redo manager
        /// </summary>
        private Controls.DialogUndoRedoManager m_oDialogUndoRedoManager = new Controls.DialogUndoRedoManager();

        /// <summary>
        /// Gets or sets type import undo infos
        /// </summary>
        private ArrayOfUndoObjectInfo ImportUndoInfos { get; set; }

        /// <summary>
        /// コンストラクタ constructor
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds.
            this.IsInitialized = false;

            // リソース情報の読み込み read resource

            FrameworkElement oResourceSetElement = new FrameworkElement();
            // The string resource dictionary is attached to a throwaway FrameworkElement so it can
            // be passed to SetRecource. The message and caption keys in Const are the keys handed
            // to GetString throughout this class.
            oResourceSetElement.Resources = LibResource.GetDictionary(Const.ResourceFile);
            SetRecource(oResourceSetElement);
        }

        /// <summary>
        /// Table information view
        /// </summary>
        /// <value>The info view</value>
        public UI.View.TableInfoView InfoView
        {
            get
            {
                // Returns the shared singleton view, so every caller sees the same instance. Its
                // IsLoaded state decides whether the editing methods move the grid focus.
                return UI.View.TableInfoView.Instance;
            }
        }
        
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>Result</returns>
        public override bool Initialize(out string sError)
        {
            // If the base initialization fails, IsInitialized stays false and sError carries the
            // base's message.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }
            
            this.IsInitialized = true;

            return true;
        }

        /// <summary>
        /// Initialize events
        /// </summary>
        public void InitializeEvents()
        {
            // Subscribes the file lifecycle handlers and the undo/redo handlers. Each call adds
            // another set of handlers, so this must run only once. Until it has run, m_oTableList
            // is not updated when files are created, opened or closed.
            MLDesign.Manager.File.Created += new MLDesign.File.CreatedEventHandler(File_Created);
            MLDesign.Manager.File.Opened += new MLDesign.File.OpenedEventHandler(File_Opened);
            MLDesign.Manager.File.Closed += new MLDesign.File.ClosedEventHandler(File_Closed);

            MLDesign.Manager.Edit.Undo += new Common.UndoRedo.UndoEventHandler(UndoRedo_Undo);
            MLDesign.Manager.Edit.Redo += new Common.UndoRedo.RedoEventHandler(UndoRedo_Redo);
        }

        /// <summary>
        /// Is opened
        /// </summary>
        /// <value>true/false</value>
        private bool IsOpened
        {
            get
            {
                // Read from the file manager on every access instead of being cached.
                return MLDesign.Manager.File.IsOpened;
            }
        }

        /// <summary>
        /// Type of the file
        /// </summary>
        /// <value>The file type</value>
        private EnumFileType FileType
        {
            get
            {
                return MLDesign.Manager.File.FileType;
            }
        }

        /// <summary>
        /// Adds a table
        /// </summary>
        /// <param name="oTable">oTable</param>
        /// <returns>Result</returns>
        public EnumResult AddTable(out MLTable.Data.Table oTable)
        {
            // Shows the table dialog on a new, empty table. On OK it appends the edited table to
            // the end of the list and registers an Add undo step. When the dialog is not
            // confirmed, the out table is the new blank table and the list is unchanged.
            string sError = string.Empty;

            oTable = new MLTable.Data.Table();
            
            // Every editing method starts with this same check and the same warning before it
            // touches m_oTableList.
            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // ダイアログ表示 show dialog

            UI.Dialog.SetTable oDialog = new UI.Dialog.SetTable { DataContext = oTable, DialogUndoRedoManager = m_oDialogUndoRedoManager };

            EnumResult eResult = oDialog.ShowDialog(out sError);

            // Cleared after the dialog returns, because the same DialogUndoRedoManager instance is
            // handed to every SetTable dialog opened by this class.
            m_oDialogUndoRedoManager.Dialog = null;

            // 結果によって処理実行 exec by result

            if ((eResult == EnumResult.OK) && (oDialog.DataContext is MLTable.Data.Table) && (oDialog.DataContext != null))
            {
                // Only an OK result with a Table in the DataContext changes the list. Cancel or
                // any other result returns eResult as is and records nothing.
                ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();

                oTable = oDialog.DataContext as MLTable.Data.Table;
                m_oTableList.Add(oTable);

                // No table copy is stored. Undo of an Add finds the table by NewTableName and
                // removes it, so that name must still match at undo time. The Index here, which is
                // the list count after the append, is not read on that path.
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, m_oTableList.Count, string.Empty, oTable.Name, null));

                if (InfoView.IsLoaded)
                {
                    InfoView.grdView.SetGridFocus(oTable);
                }

                // The buffer item is created, filled with this class's records under TypeName, and
                // only then registered. Undo finds the records by the same TypeName key.
                Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Add));
                    
                oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

                MLDesign.Manager.File.UpdateEdit();

                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            }
            
            return eResult;
        }

        /// <summary>
        /// Updates the table
        /// </summary>
        /// <param name="oOldTable">oOldTable</param>
        /// <param name="oNewTable">oNewTable</param>
        /// <returns>Result</returns>
        public EnumResult UpdateTable(MLTable.Data.Table oOldTable, out MLTable.Data.Table oNewTable)
        {
            // Lets the user edit a copy of an existing table. On OK the copy replaces the original
            // at the same position, and an Edit undo step holding the old table is registered.
            string sError = string.Empty;

            oNewTable = null;

            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // ダイアログ表示 show dialog

            UI.Dialog.SetTable oDialog = new UI.Dialog.SetTable { DataContext = oOldTable.Clone(), DialogUndoRedoManager = m_oDialogUndoRedoManager };

            // The dialog works on a clone, so Cancel leaves oOldTable and the list untouched.
            EnumResult eResult = oDialog.ShowDialog(out sError);

            m_oDialogUndoRedoManager.Dialog = null;

            // 結果によって処理実行 exec by result

            if ((eResult == EnumResult.OK) && (oDialog.DataContext is MLTable.Data.Table) && (oDialog.DataContext != null))
            {
                ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();

                oNewTable = oDialog.DataContext as MLTable.Data.Table;

                // The old table is found by reference, so oOldTable must be the very object held
                // in the list and not an equal copy.
                int nListIndex = m_oTableList.IndexOf(oOldTable);

                // The record holds a clone of the pre-edit table and both names. Undo finds the
                // current table by NewTableName and puts this clone back, and redo then finds it
                // by the old name. Example: renaming T1 to T2 stores Old T1 and New T2, so undo
                // looks up T2 and restores the T1 copy.
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nListIndex, oOldTable.Name, oNewTable.Name, m_oTableList[nListIndex]));

                m_oTableList[nListIndex] = oNewTable;

                if (InfoView.IsLoaded)
                {
                    InfoView.grdView.SetGridFocus(oNewTable);
                }

                Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Edit));
                    
                oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

                MLDesign.Manager.File.UpdateEdit();

                // ファイルタイプが登録画面であれば、クラス変数変更を行う
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                {
                    // 変数変更時処理
                    MLDesign.Manager.Variable.TableChanged(oOldTable, oNewTable, oBufferItem);

                    // 入力方法変更時処理
                    MLDesign.Manager.Input.TableChanged(oOldTable, oNewTable, oBufferItem);
                }

                // Registered last, after the Layout-only notifications to the variable and input
                // managers, which receive this same buffer item first. Anything they add to it is
                // therefore undone in the same step as the table edit.
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            }
            
            return eResult;
        }

        /// <summary>
        /// Copies the table
        /// </summary>
        /// <param name="oCopyTables">oCopyTables</param>
        /// <returns>Result</returns>
        public EnumResult CopyTable(List<MLTable.Data.Table> oCopyTables)
        {
            // Puts the given tables on the clipboard as a List of Table, the format PasteTable
            // accepts. No undo step is recorded, because the table list itself is not changed.
            try
            {
                foreach (MLTable.Data.Table oCopyTable in oCopyTables)
                {
                    // ファイルコピーの場合、リソースパスに変換
                    if (oCopyTable.Type == MLTable.EnumTableType.Comma || oCopyTable.Type == MLTable.EnumTableType.Tab)
                    {
                        // Comma and Tab tables refer to a file, and that file name is replaced
                        // through GetLoadSaveFilePath before copying. This writes into the
                        // caller's table objects, so they keep the converted name afterwards.
                        oCopyTable.FieldSettings.FileName = MLDesign.Manager.File.GetLoadSaveFilePath(oCopyTable.FieldSettings.FileName);
                    }
                }

                // Passing true asks the system to keep the data on the clipboard after the
                // application exits.
                System.Windows.Clipboard.SetDataObject(oCopyTables, true);

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception, such as the clipboard being unavailable, is passed to
                // HandleException and reported as Error.
                this.HandleException(ex, true);

                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Pastes the table
        /// </summary>
        /// <param name="oFocusedTable">oFocusedTable</param>
        /// <returns>Result</returns>
        public EnumResult PasteTable(MLTable.Data.Table oFocusedTable)
        {
            // Reads tables from the clipboard and renames any that clash with existing or earlier
            // pasted names. It inserts them right after the focused table and registers one Paste
            // undo step holding an Add record per table.
            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // Each failure before the insert loop shows a warning and returns Error with the list
            // unchanged.
            IDataObject oClipboard = System.Windows.Clipboard.GetDataObject();

            if (oClipboard == null)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GetClipboardError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            System.Collections.Generic.List<MLTable.Data.Table> oCopyTables = null;

            // Only data stored as a List of Table, as CopyTable writes it, is accepted. Any other
            // clipboard content is refused.
            if (oClipboard.GetDataPresent(typeof(System.Collections.Generic.List<MLTable.Data.Table>)) == true)
            {
                oCopyTables = oClipboard.GetData(typeof(System.Collections.Generic.List<MLTable.Data.Table>)) as System.Collections.Generic.List<MLTable.Data.Table>;
            }
            else
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ClipboardItemError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            int nCopyTablesCount = oCopyTables.Count();

            // The paste is refused when the result would exceed MaxTableCount. Example: 8 tables
            // plus 3 pasted gives 11, which is over a maximum of 10, while 7 plus 3 equals 10 and
            // is allowed.
            if (m_oTableList.Count + oCopyTables.Count > this.MaxTableCount)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_CountOver,this.MaxTableCount),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // The name pool starts with the existing names and grows with each pasted name. Two
            // clipboard tables with the same name therefore also end up with different names.
            System.Collections.Generic.List<string> oNames = m_oTableList.GetNames();

            foreach (MLTable.Data.Table oTable in oCopyTables)
            {
                if (oNames.Contains(oTable.Name) == false)
                {
                    // 重複しなければ、名称を登録して次の処理を行う Register name, if no duplicate
                    oNames.Add(oTable.Name);
                    continue;
                }

                string sName;

                // When no replacement name can be obtained from oNames within MaxTableNameLength,
                // the whole paste stops. At that point no table has been inserted, though earlier
                // clipboard tables may already carry new names.
                if (LibString.GetPasteName(oNames, oTable.Name, this.MaxTableNameLength, out sName) == false)
                {
                    Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNameError),
                                                                                 System.Windows.MessageBoxButton.OK, null, "#AppName#");

                    return EnumResult.Error;
                }

                oTable.Name = sName;

                oNames.Add(sName);
            }

            ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();

            // Insertion starts just after the focused table. The clamp below turns any negative
            // start into 0, the top of the list.
            int nListIndex = m_oTableList.IndexOf(oFocusedTable) + 1;
            MLTable.Data.Table oFocusedTablePasted = null;

            foreach (MLTable.Data.Table oTable in oCopyTables)
            {
                if(nListIndex < 0)
                {
                    nListIndex = 0;
                }

                // Each record keeps the insert position and a clone of the table. Undo walks the
                // records from last to first and removes each table by name, which works because
                // the names were made unique above. Example: pasting X and Y after the table at
                // index 2 inserts X at 3 and Y at 4, and Y gets the focus.
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nListIndex, string.Empty, oTable.Name, oTable));

                m_oTableList.Insert(nListIndex, oTable);

                oFocusedTablePasted = oTable;

                nListIndex++;
            }

            // フォーカス行へ移動 Move to focus row

            if (InfoView.IsLoaded)
            {
                // Refreshed first, so the inserted rows exist in the grid before the last pasted
                // table is focused.
                InfoView.Refresh();

                InfoView.grdView.SetGridFocus(oFocusedTablePasted);
            }

            // UndoInfosを保持させる

            Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName,
                                                                                                            this.GetString(Const.ResourceKeys.UndoRedoCaption.Paste));

            oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

            MLDesign.Manager.File.UpdateEdit();

            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            
            return EnumResult.OK;
        }

        /// <summary>
        /// Removes the table
        /// </summary>
        /// <param name="oRemoveTables">oRemoveTables</param>
        /// <returns>Result</returns>
        public EnumResult RemoveTable(List<MLTable.Data.Table> oRemoveTables)
        {
            // Asks for confirmation, then removes the given tables, moves the grid focus to a
            // surviving row and registers one Remove undo step.
            string sError = string.Empty;

            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }
            
            // A null or empty selection ends with the not-found warning before any question is
            // shown.
            if ((oRemoveTables == null) || (oRemoveTables.Count < 1))
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // Every table is checked before anything is removed, so one unknown table refuses the
            // whole removal.
            foreach (MLTable.Data.Table oRemoveTable in oRemoveTables)
            {
                if (m_oTableList.Contains(oRemoveTable) == false)
                {
                    Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound),
                                                                                 System.Windows.MessageBoxButton.OK, null, "#AppName#");

                    return EnumResult.Error;
                }
            }

            // One table gets a question naming it, and several get a question with the count. Any
            // answer other than OK returns Cancel with nothing removed.
            if (oRemoveTables.Count == 1)
            {
                this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveSingleOKCancel, oRemoveTables[0].Name);

                if (Controls.MessageBoxBase.ShowQuestionLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveSingleOKCancel, oRemoveTables[0].Name),
                                                                            System.Windows.MessageBoxButton.OKCancel, null, "#AppName#") != System.Windows.MessageBoxResult.OK)
                {
                    return EnumResult.Cancel;
                }
            }
            else
            {
                string.Format(this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveMultipleOKCancel), oRemoveTables.Count.ToString());

                if (Controls.MessageBoxBase.ShowQuestionLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveMultipleOKCancel, oRemoveTables.Count.ToString()),
                                                                            System.Windows.MessageBoxButton.OKCancel, null, "#AppName#") != System.Windows.MessageBoxResult.OK)
                {
                    return EnumResult.Cancel;
                }
            }

            ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();
            MLTable.Data.Table oFocusedTable = null;

            // 削除されるアイテム以外のアイテムをフォーカス先として探す
            int nFocusTableIndex = 0;
            // Focus target search: starting from the focused grid row and moving down, take the
            // first row whose table is not being removed. If none is found, or the view is not
            // loaded, oFocusedTable stays null.
            object oFocusedItem;

            if (InfoView.IsLoaded)
            {
                if (InfoView.grdView.GetFocusedItem(out nFocusTableIndex, out oFocusedItem) == true)
                {
                    // フォーカスされているindexからリストにあるアイテムが見つかる限りループ
                    for (int nIndex = nFocusTableIndex; nIndex < m_oTableList.Count; nIndex++)
                    {
                        // リストビューのアイテムはRowDataに格納されているので取得
                        MLTable.Data.Table oStayTable = InfoView.grdCtrl.GetRow(nIndex) as MLTable.Data.Table;

                        // Rows are read from the grid control, so the walk follows the order shown
                        // in the grid, bounded by the list count.
                        if (oRemoveTables.Contains(oStayTable) == false)
                        {
                            // 残るアイテムに見つかった場合はループを抜ける
                            oFocusedTable = oStayTable;
                            break;
                        }
                    }
                }
            }

            // Each index is read just before its removal, so it is relative to the list after the
            // earlier removals. Example: removing B and then D from A,B,C,D records 1 and 2 and
            // leaves A,C. Undo runs in reverse, inserting D at 2 and then B at 1, which rebuilds
            // A,B,C,D.
            foreach (MLTable.Data.Table oRemoveTable in oRemoveTables)
            {
                int nIndex = m_oTableList.IndexOf(oRemoveTable);

                // The removed table is cloned into the record, and undo inserts that clone back
                // rather than the object removed here.
                oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, nIndex, oRemoveTable.Name,  string.Empty, m_oTableList[nIndex]));

                m_oTableList.RemoveAt(nIndex);
            }

            if (InfoView.IsLoaded)
            {
                InfoView.Refresh();
                InfoView.grdView.SetGridFocus(oFocusedTable);
            }

            Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Remove));

            oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

            MLDesign.Manager.File.UpdateEdit();

            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            
            return EnumResult.OK;
        }

        /// <summary>
        /// Imports the table
        /// </summary>
        /// <returns>Result</returns>
        public EnumResult ImportTable()
        {
            // Opens the import dialog for tables. The dialog reports each imported table through
            // ImportProgressChanged, which appends it to the list and collects an Add record in
            // ImportUndoInfos.
            try
            {
                string sError = string.Empty;

                if (this.HasTables == false)
                {
                    Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                                 System.Windows.MessageBoxButton.OK, null, "#AppName#");

                    return EnumResult.Error;
                }

                MLDesign.Graphic.UI.Dialog.Import oDialog = new MLDesign.Graphic.UI.Dialog.Import(MLDesign.Graphic.UI.Dialog.Import.EnumImportObject.Table);

                try
                {
                    // A fresh collection for this import run, filled by the handler for every
                    // accepted table.
                    this.ImportUndoInfos = new ArrayOfUndoObjectInfo();

                    oDialog.ImportProgressChanged += this.ImportProgressChanged;

                    EnumResult eResult = oDialog.ShowDialog(out sError);
                }
                finally
                {
                    // The finally block detaches the handler and registers what was collected even
                    // if the dialog threw. Tables added before a failure can therefore still be
                    // undone together in one step.
                    if (oDialog != null)
                    {
                        oDialog.ImportProgressChanged -= this.ImportProgressChanged;
                    }
                    
                    // No undo step is registered when nothing was imported.
                    if (this.ImportUndoInfos != null && this.ImportUndoInfos.Count > 0)
                    {
                        Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Import));

                        oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(this.ImportUndoInfos));

                        MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
                    }

                    // Reset after each run. The handler recreates the collection if it finds it
                    // null.
                    this.ImportUndoInfos = null;
                }
                
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Exceptions, including any from the finally block, go to HandleException with
                // false and are also shown as a warning with the exception message.
                this.HandleException(ex, false);

                Controls.MessageBoxBase.ShowWarnningLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Exports the table
        /// </summary>
        /// <returns>Result</returns>
        public EnumResult ExportTable()
        {
            string sError = string.Empty;

            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // Only opens the export dialog for tables. The list is not changed and no undo step is
            // registered.
            MLDesign.Graphic.UI.Dialog.Export oDialog = new MLDesign.Graphic.UI.Dialog.Export(MLDesign.Graphic.UI.Dialog.Export.EnumExportObject.Table);

            EnumResult eResult = oDialog.ShowDialog(out sError);
            
            return eResult;
        }

        /// <summary>
        /// Sorts the table list
        /// </summary>
        /// <param name="eOldOrder">eOldOrder</param>
        /// <param name="eOldKey">eOldKey</param>
        /// <param name="eNewOrder">eNewOrder</param>
        /// <param name="eNewKey">eNewKey</param>
        /// <returns>Result</returns>
        public EnumResult SortTableList(EnumSortOrder eOldOrder, MLTable.EnumTableListSortKey eOldKey, EnumSortOrder eNewOrder, MLTable.EnumTableListSortKey eNewKey)
        {
            // Sorts the list by the new key and order, then registers a Sort undo step that holds
            // both the old and the new settings.
            string sError = string.Empty;
            bool bIsAscending = true;

            if (this.HasTables == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // A new order of None cannot be applied and is refused with the table-list warning.
            // Ascending and Descending set the direction.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:

                    Controls.MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TableListError),
                                                                             System.Windows.MessageBoxButton.OK, null, "#AppName#");

                    return EnumResult.Error;

                case EnumSortOrder.Ascending:

                    bIsAscending = true;

                    break;

                case EnumSortOrder.Descending:

                    bIsAscending = false;

                    break;
            }

            ArrayOfUndoSortInfo oUndoSortInfos = new ArrayOfUndoSortInfo();
            System.Collections.Generic.List<string> oNonSortedTableNames = null;

            // 未ソートの場合のみ、バッファに現在の並び順をバッファに取る
            if (eOldOrder == EnumSortOrder.None)
            {
                // Only an unsorted previous order is saved as a name sequence, because undo cannot
                // rebuild it by sorting. With a sorted previous order the names stay null, and
                // undo sorts again by the old key instead.
                oNonSortedTableNames = m_oTableList.GetNames();
            }

            // A failed sort shows SortExecute's message and records nothing.
            if(SortExecute(bIsAscending,eNewKey,out sError)==false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(sError, System.Windows.MessageBoxButton.OK, null, "#AppName#");

                return EnumResult.Error;
            }

            // Recorded after the sort succeeds, so an undo step exists only for a sort that
            // actually happened.
            oUndoSortInfos.Add(UndoSortInfo.Create(eOldOrder, eOldKey, eNewOrder, eNewKey, oNonSortedTableNames));

            Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Sort));

            oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoSortInfos));

            MLDesign.Manager.File.UpdateEdit();

            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

            return EnumResult.OK;
        }

        /// <summary>
        /// Tables the type to MLTable compatible
        /// </summary>
        public void ChangeTableTypeToMLTableCompatible()
        {
            // Works on MLFile.Tables directly rather than on m_oTableList, so it does not depend
            // on whether a file event assigned the list. A file with no Tables list is left as is.
            if (MLDesign.Manager.File.MLFile.Tables == null)
            {
                return;
            }

            try
            {
                ArrayOfUndoObjectInfo oUndoObjectInfos = new ArrayOfUndoObjectInfo();

                for (int nIndex = 0; nIndex < MLDesign.Manager.File.MLFile.Tables.Count; nIndex++)
                {
                    // Excel tables are turned into ML tables. Each one is recorded as an edit
                    // under its unchanged name, so undo can restore the saved copy with its Excel
                    // type.
                    MLTable.Data.Table oTable = MLDesign.Manager.File.MLFile.Tables[nIndex];

                    if (oTable.Type == MLTable.EnumTableType.Excel)
                    {
                        // The copy is taken before Type changes, so it holds the Excel type.
                        oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, nIndex, oTable.Name, oTable.Name, oTable));

                        oTable.Type = MLTable.EnumTableType.ML;
                    }
                }

                // Nothing is registered when no Excel table was found, which avoids an empty undo
                // step.
                if (oUndoObjectInfos != null && oUndoObjectInfos.Count > 0)
                {
                    Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString(Const.ResourceKeys.UndoRedoCaption.Edit));

                    oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

                    MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
                }
            }
            catch (Exception ex)
            {
                // After an exception no undo step is registered, and tables already switched to ML
                // keep their new type.
                this.HandleException(ex, true);
            }
        }

       /// <summary>
        /// ソート処理実行
        /// </summary>
        ///<param name="bAscending">AZ順か</param>
        ///<param name="eNewKey">Listのソートキー</param>
        ///<param name="sMessage">エラーメッセージ</param>
        /// <returns>Result</returns>
        private bool SortExecute(bool bAscending, MLTable.EnumTableListSortKey eNewKey, out string sMessage)
        {
            // Builds the new order with LINQ and hands it to m_oTableList.Sort, whose result and
            // message are returned. LINQ orderby is a stable sort, so tables with equal keys keep
            // their current relative order. A key not handled below leaves the list as is and
            // returns true.
            sMessage = string.Empty;
           
            bool ret = true;

            // 設定名称順
            if(eNewKey == MLTable.EnumTableListSortKey.Name)
            {
                // Name order compares the table names with the default string comparer.
                if (bAscending == true)
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby oSorItem.Name
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
                else
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby oSorItem.Name descending
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
            }
            // 参照方法順
            else if (eNewKey == MLTable.EnumTableListSortKey.InputType)
            {
                // Input type order compares the display strings of the enum values rather than the
                // values themselves, so the order follows the text shown to the user.
                if (bAscending == true)
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby (MLTable.DisplayStringAttributeTable.GetEnumDisplayString(typeof(MLTable.EnumInputType), (object)oSorItem.InputType))
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
                else
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby (MLTable.DisplayStringAttributeTable.GetEnumDisplayString(typeof(MLTable.EnumInputType), (object)oSorItem.InputType)) descending
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
            }
            // データタイプ順
            else if (eNewKey == MLTable.EnumTableListSortKey.Type)
            {
                // The table type follows the same rule: it is sorted by its display string.
                if (bAscending == true)
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby (MLTable.DisplayStringAttributeTable.GetEnumDisplayString(typeof(MLTable.EnumTableType), (object)oSorItem.Type))
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
                else
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby (MLTable.DisplayStringAttributeTable.GetEnumDisplayString(typeof(MLTable.EnumTableType), (object)oSorItem.Type)) descending
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
            }
            // 記録数順
            else if (eNewKey == MLTable.EnumTableListSortKey.DataRows)
            {
                // Sorted directly on RecordCount, with no display-string conversion.
                if (bAscending == true)
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby oSorItem.RecordCount
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
                else
                {
                    var oTableListtmp = from MLTable.Data.Table oSorItem in m_oTableList
                                     orderby oSorItem.RecordCount descending
                                     select oSorItem;

                    ret = m_oTableList.Sort(oTableListtmp.ToList(), out sMessage);
                }
            }

            return ret;
        }

        /// <summary>
        /// File created
        /// </summary>
        /// <param name="eFileType">eFileType</param>
        /// <param name="oMLFile">oMLFile</param>
        private void File_Created(EnumFileType eFileType, Common.File.Data.MLFile oMLFile)
        {
            // Layout and GlobalTable files share their Tables list with this manager by reference,
            // so every change made here lands in the file data. For any other type the list is
            // null. The view is pointed at the same list either way, and File_Opened below applies
            // the same rule.
            if (eFileType == EnumFileType.Layout || 
                eFileType == EnumFileType.GlobalTable)
            {
                // クラス変数セット
                m_oTableList = oMLFile.Tables;
            }
            else
            {
                // クラス変数リセット
                m_oTableList = null;
            }

            // 情報ビューセット
            UI.View.TableInfoView.Instance.TableList = m_oTableList;
        }

        /// <summary>
        /// File opened
        /// </summary>
        /// <param name="sFilePath">sFilePath</param>
        /// <param name="eFileType">eFileType</param>
        /// <param name="oMLFile">oMLFile</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, Common.File.Data.MLFile oMLFile)
        {
            // On open, the same types as on creation keep their tables. For other
            // types the list is cleared.
            if (eFileType == EnumFileType.Layout || 
                eFileType == EnumFileType.GlobalTable)
            {
                // クラス変数セット
                m_oTableList = oMLFile.Tables;
            }
            else
            {
                // クラス変数リセット
                m_oTableList = null;
            }

            // 情報ビューセット
            UI.View.TableInfoView.Instance.TableList = m_oTableList;
        }

        /// <summary>
        /// File closed
        /// </summary>
        /// <param name="oMLFile">oMLFile</param>
        private void File_Closed(Common.File.Data.MLFile oMLFile)
        {
            // クラス変数リセット
            m_oTableList = null;

            // 情報ビューリセット
            UI.View.TableInfoView.Instance.TableList = m_oTableList;
        }

        /// <summary>
        /// Import progress changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">The System.EventArgs instance containing the event data</param>
        private void ImportProgressChanged(object sender, Graphic.UI.Dialog.Import.ImportProgressChangedEventArgs e)
        {
            // Called by the import dialog for each item. A problem is reported back through
            // ImportResult and ErrorMessage instead of escaping to the dialog. Each accepted table
            // is appended to the list and gets an Add record.
            try
            {
                MLTable.Data.Table oInportTable = e.ImportItem as MLTable.Data.Table;

                // An item that is not a table is reported as an error rather than added.
                if (oInportTable == null)
                {
                    throw new ArgumentNullException();
                }

                // The limit is checked per table. Example: with 9 tables and a maximum of 10, the
                // first imported table brings the count to 10 and the next one is refused.
                if (m_oTableList.Count + 1 > this.MaxTableCount)
                {
                    throw new InvalidOperationException(this.GetString(Const.ResourceKeys.MessageBoxText.W_CountOver, this.MaxTableCount));
                }

                // Unlike paste, import does not rename: a table whose name already exists is
                // refused.
                if (m_oTableList.GetNames().Contains(oInportTable.Name))
                {
                    throw new InvalidOperationException(this.GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNameError ));
                }

                m_oTableList.Add(oInportTable);

                if (this.ImportUndoInfos == null)
                {
                    this.ImportUndoInfos = new ArrayOfUndoObjectInfo();
                }

                // As in AddTable, no table copy is kept, because undo removes the table by name.
                this.ImportUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, m_oTableList.Count, string.Empty, oInportTable.Name, null));

                if (InfoView.IsLoaded)
                {
                    InfoView.grdView.SetGridFocus(oInportTable);
                }

                MLDesign.Manager.File.UpdateEdit();
            }
            catch (Exception ex)
            {
                // The error affects only this item. Tables accepted earlier stay in the list and
                // keep their undo records.
                e.ImportResult = EnumResult.Error;
                e.ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Undo redo undo
        /// </summary>
        /// <param name="oUndoItem">oUndoItem</param>
        /// <param name="oRedoItem">oRedoItem</param>
        /// <param name="nUndoLoop">nUndoLoop</param>
        /// <param name="nUndoCount">nUndoCount</param>
        private void UndoRedo_Undo(Common.UndoRedo.Data.BufferItem oUndoItem, Common.UndoRedo.Data.BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Runs once per undo step and handles only the entries this class stored under
            // TypeName. Each entry is reversed, and the opposite record is written to oRedoItem so
            // a later redo can reapply it.
            foreach (MyUndoRedoItem oMyUndoItem in oUndoItem.GetFunctionItems(this.TypeName))
            {
                if (oMyUndoItem.Type == EnumBufferType.All)
                {
                    // Before the saved list is restored, a snapshot of the current list is put
                    // into the redo item.
                    oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oTableList));

                    //現在のビューリストを退避
                    MLTable.Data.ArrayOfTable oWorkTables = (oMyUndoItem.Data as MLTable.Data.ArrayOfTable).Clone() as MLTable.Data.ArrayOfTable;

                    // The list object itself is kept and refilled, so the file and the view still
                    // hold the same reference. The refill uses a clone of the saved list, which
                    // leaves the buffer intact.
                    m_oTableList.Clear();

                    foreach (MLTable.Data.Table oTable in oWorkTables)
                    {
                        m_oTableList.Add(oTable);
                    }

                    // InfoView returns the singleton, so this guards only against a null instance.
                    // Unlike the editing methods, IsLoaded is not checked here.
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
                else if (oMyUndoItem.Type == EnumBufferType.Objects)
                {
                    // The records are cloned, so restoring them does not hand the buffer's own
                    // objects to the list. They are replayed from last to first to reverse the
                    // original order.
                    ArrayOfUndoObjectInfo oUndoObjectInfos = (oMyUndoItem.Data as ArrayOfUndoObjectInfo).Clone();
                    ArrayOfUndoObjectInfo oRedoObjectInfos = new ArrayOfUndoObjectInfo();

                    //スワップ操作を逆順に処理
                    for (int nIndex = oUndoObjectInfos.Count - 1; nIndex >= 0; nIndex--)
                    {
                        UndoObjectInfo oUndoObjectInfo = oUndoObjectInfos[nIndex];

                        if (oUndoObjectInfo.Type == EnumObjectEditType.Add)
                        {
                            // An Add is undone by finding the table by its name and removing it.
                            // The redo record keeps the table's position and the table itself, so
                            // redo can insert it at the same spot.
                            MLTable.Data.Table oDeleteTable = m_oTableList.GetTable(oUndoObjectInfo.NewTableName);
                            int tableID = m_oTableList.IndexOf(oDeleteTable);

                            oRedoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add,
                                                                       tableID,
                                                                       m_oTableList[tableID].Name,
                                                                       string.Empty,
                                                                       m_oTableList[tableID]));
                            m_oTableList.RemoveAt(tableID);
                        }
                        else if (oUndoObjectInfo.Type == EnumObjectEditType.Edit)
                        {
                            // An Edit is undone by finding the edited table by its new name and
                            // putting the saved table back. The redo record swaps the names, so
                            // redo finds the restored table by its old name.
                            MLTable.Data.Table oEditofToTable = m_oTableList.GetTable(oUndoObjectInfo.NewTableName);
                            int tableID = m_oTableList.IndexOf(oEditofToTable);

                            oRedoObjectInfos.Add(UndoObjectInfo.Create( EnumObjectEditType.Edit, 
                                                                       tableID, 
                                                                       m_oTableList[tableID].Name, 
                                                                       oUndoObjectInfo.Data.Name, 
                                                                       m_oTableList[tableID]));
                            
                            m_oTableList[tableID] = oUndoObjectInfo.Data;
                        }
                        else if (oUndoObjectInfo.Type == EnumObjectEditType.Remove)
                        {
                            // A Remove is undone by inserting the saved table at the index
                            // recorded at removal. Together with the reverse order this restores
                            // every position, as traced in RemoveTable. Redo only needs the name
                            // to remove the table again.
                            MLTable.Data.Table oRemoveTable = oUndoObjectInfo.Data;

                            m_oTableList.Insert(oUndoObjectInfo.Index, oRemoveTable);

                            oRedoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, oUndoObjectInfo.Index, string.Empty, oRemoveTable.Name, null));
                        }
                    }

                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }

                    // The redo records are stored in reverse replay order. Redo walks them from
                    // last to first, which gives the order of the original operation.
                    oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoObjectInfos));
                }
                else if (oMyUndoItem.Type == EnumBufferType.Sort)
                {
                    // Each sort record is reversed by swapping its old and new settings into a
                    // redo record and then restoring the old order.
                    ArrayOfUndoSortInfo oUndoSortInfos = (oMyUndoItem.Data as ArrayOfUndoSortInfo).Clone();
                    ArrayOfUndoSortInfo oRedoSortInfos = new ArrayOfUndoSortInfo();

                    for (int nIndex = oUndoSortInfos.Count - 1; nIndex >= 0; nIndex--)
                    {
                        UndoSortInfo oUndoSortInfo = oUndoSortInfos[nIndex];

                        oRedoSortInfos.Add(UndoSortInfo.Create(oUndoSortInfo.NewSortOrder, oUndoSortInfo.NewSortKey, oUndoSortInfo.OldSortOrder, oUndoSortInfo.OldSortKey, null));

                        // A sorted previous order is rebuilt by sorting with the old key and
                        // direction. An unsorted one is rebuilt from the saved names, each looked
                        // up in the current list.
                        if (oUndoSortInfo.OldSortOrder != EnumSortOrder.None)
                        {
                            bool bIsAscending;

                            if (oUndoSortInfo.OldSortOrder == EnumSortOrder.Ascending)
                            {
                                bIsAscending = true;
                            }
                            else
                            {
                                bIsAscending = false;
                            }

                            string msg;
                            SortExecute(bIsAscending,oUndoSortInfo.OldSortKey,out msg);
                        }
                        else
                        {
                            var SortList = new System.Collections.Generic.List<MLTable.Data.Table>();

                            foreach (string sTableName in oUndoSortInfo.NonSortedTableNames)
                            {
                                SortList.Add(m_oTableList.GetTable(sTableName));
                            }

                            string msg;

                            m_oTableList.Sort(SortList,out msg);
                        }

                        if (InfoView != null)
                        {
                            // The view's sort indicator is set back to the old order and key,
                            // including None.
                            InfoView.SetMlSortSymbol(oUndoSortInfo.OldSortOrder, oUndoSortInfo.OldSortKey);
                        }
                    }

                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                
                    oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoSortInfos));
                }
                
            }
        }

        /// <summary>
        /// Undo redo redo
        /// </summary>
        /// <param name="oBufferItem">oBufferItem</param>
        /// <param name="nRedoLoop">nRedoLoop</param>
        /// <param name="nRedoCount">nRedoCount</param>
        private void UndoRedo_Redo(Common.UndoRedo.Data.BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            // Reapplies what UndoRedo_Undo wrote into the redo item, whose records already
            // describe the forward change.
            foreach (MyUndoRedoItem oMyRedoItem in oBufferItem.GetFunctionItems(this.TypeName))
            {
                if (oMyRedoItem.Type == EnumBufferType.All)
                {
                    // An All entry replaces the list contents with the stored tables while keeping
                    // the list object itself.
                    MLTable.Data.ArrayOfTable oRedoTableList = oMyRedoItem.Data as MLTable.Data.ArrayOfTable;

                    m_oTableList.Clear();

                    foreach (MLTable.Data.Table oTable in oRedoTableList)
                    {
                        m_oTableList.Add(oTable);
                    }

                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
                else if (oMyRedoItem.Type == EnumBufferType.Objects)
                {
                    // Records are walked from last to first, which matches the original operation
                    // order because undo stored them reversed.
                    ArrayOfUndoObjectInfo oRedoObjectInfos = oMyRedoItem.Data as ArrayOfUndoObjectInfo;

                    //スワップ操作を逆順に処理
                    for (int nIndex = oRedoObjectInfos.Count - 1; nIndex >= 0; nIndex--)
                    {
                        UndoObjectInfo oRedoObjectInfo = oRedoObjectInfos[nIndex];

                        if (oRedoObjectInfo.Type == EnumObjectEditType.Add)
                        {
                            // An Add reinserts the stored table at its recorded index.
                            MLTable.Data.Table oAddTable = oRedoObjectInfo.Data;

                            m_oTableList.Insert(oRedoObjectInfo.Index, oAddTable);
                        }
                        else if (oRedoObjectInfo.Type == EnumObjectEditType.Edit)
                        {
                            // An Edit finds the restored table by the name undo stored in
                            // NewTableName and swaps the edited table back in.
                            MLTable.Data.Table oReEdittTable = oRedoObjectInfo.Data;
                            MLTable.Data.Table oReEdittofToTable = m_oTableList.GetTable(oRedoObjectInfo.NewTableName);
                            int tableID = m_oTableList.IndexOf(oReEdittofToTable);

                            m_oTableList[tableID] = oReEdittTable;
                        }
                        else if (oRedoObjectInfo.Type == EnumObjectEditType.Remove)
                        {
                            // A Remove finds the table again by name and removes it.
                            MLTable.Data.Table oReRemoveTable = m_oTableList.GetTable(oRedoObjectInfo.NewTableName);

                            m_oTableList.Remove(oReRemoveTable);
                        }
                    }

                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
                else if (oMyRedoItem.Type == EnumBufferType.Sort)
                {
                    // Because undo swapped old and new, the Old fields in these records hold the
                    // order that the undone sort had applied, so the sort is redone with
                    // OldSortOrder and OldSortKey. For a sort registered by SortTableList this
                    // order is Ascending or Descending, since None is refused there.
                    ArrayOfUndoSortInfo oRedoSortInfos = oMyRedoItem.Data as ArrayOfUndoSortInfo;
                    
                    for (int nIndex = oRedoSortInfos.Count - 1; nIndex >= 0; nIndex--)
                    {
                        UndoSortInfo oRedoSortInfo = oRedoSortInfos[nIndex];

                        // The current names are captured when the order being left is unsorted,
                        // mirroring SortTableList.
                        System.Collections.Generic.List<string> oNonSortedTableNames = null;

                        // 未ソートの場合のみ、バッファに現在の並び順をバッファに取る
                        if (oRedoSortInfo.NewSortOrder == EnumSortOrder.None)
                        {
                            oNonSortedTableNames = m_oTableList.GetNames();
                        }
                        
                        oRedoSortInfos.Add(UndoSortInfo.Create(oRedoSortInfo.NewSortOrder, oRedoSortInfo.NewSortKey, oRedoSortInfo.OldSortOrder, oRedoSortInfo.OldSortKey, oNonSortedTableNames));

                        bool bIsAscending;

                        if (oRedoSortInfo.OldSortOrder == EnumSortOrder.Ascending)
                        {
                            bIsAscending = true;
                        }
                        else
                        {
                            bIsAscending = false;
                        }
                        
                        string sMessage;
                        SortExecute(bIsAscending, oRedoSortInfo.OldSortKey, out sMessage);

                        if (InfoView != null)
                        {
                            InfoView.SetMlSortSymbol(oRedoSortInfo.OldSortOrder, oRedoSortInfo.OldSortKey);
                        }
                    }

                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
            }
        }
    }
}
