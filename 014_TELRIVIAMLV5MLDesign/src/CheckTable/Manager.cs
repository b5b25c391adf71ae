/*
 * Manages the check-table list of the open file. It shows add and edit dialogs, copies and pastes
 * tables through the clipboard, removes, imports, exports and sorts them, and records each change
 * as one undo step. Most editing methods follow the same order: check the base's HasCheckTables
 * guard, change the list m_oCheckTableList inherited from the base, refresh or focus the info view
 * if it is loaded, build a BufferItem with a MyUndoRedoItem payload, call UpdateEdit, tell the
 * design manager when the file is a layout, and register the item last. The file created, opened
 * and closed handlers swap the list that this manager and CheckTableInfoView share, so
 * InitializeEvents must run before any editing. The undo handler replays a payload backwards and
 * writes the inverse payload into the redo item, which the redo handler then applies.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Controls;
using System.Windows;

using System.IO;
using TELRIVIA.MLV5.Common.File.Data;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using System.Windows.Input;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Docking;
using System.Linq;
using TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.CheckTable.UI.View;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.CheckTable
{
    /// <summary>
    /// チェックテーブル調整機能を提供するクラスです。
    /// </summary>
    public class Manager : ManagerBase
    {
        #region Const
        /// <summary>
        /// 文字列の宣言を表します。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースファイルを表します。
            /// </summary>
            public const string ResourceFile = @"CheckTable/String.xaml";

            #region コンストラクタ
            /// <summary>
            /// <see cref="Const"/> クラスの新しいインスタンスを生成します。
            /// </summary>
            public Const()
            {
            }
            #endregion

            /// <summary>
            /// リソースキーの宣言を表します。
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// メッセージボックスに表示する文字列を表します。
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Resource keys for warnings and questions, resolved through base.GetString.
                    /// Some calls pass an extra argument with the key: W_CountOver gets
                    /// MaxCheckTableCount, Q_RemoveSingleOKCancel gets the table name, and
                    /// Q_RemoveMultipleOKCancel gets the count as a string.
                    /// </summary>
                    public const string W_CheckTableListError = "MessageBoxText.W_CheckTableListError";
                    public const string W_GetPasteNameError = "MessageBoxText.W_GetPasteNameError";
                    public const string W_PasteError = "MessageBoxText.W_PasteError";
                    public const string W_CountOver = "MessageBoxText.W_CountOver";
                    public const string W_GetClipboardError = "MessageBoxText.W_GetClipboardError";
                    public const string W_ClipboardItemError = "MessageBoxText.W_ClipboardItemError";
                    public const string W_RemoveNotFound = "MessageBoxText.W_RemoveNotFound";
                    public const string Q_RemoveSingleOKCancel = "MessageBoxText.Q_RemoveSingleOKCancel";
                    public const string Q_RemoveMultipleOKCancel = "MessageBoxText.Q_RemoveMultipleOKCancel";
                }
                /// <summary>
                /// Undoキャプションを表す文字列を表します。
                /// </summary>
                public struct UndoRedoCaption
                {
                    /// <summary>
                    /// Caption keys for the BufferItem that each operation registers on the undo
                    /// stack. Add, Edit, Paste, Remove, Sort and Import are used by the methods
                    /// with the matching names.
                    /// </summary>
                    public const string Add = "UndoRedoCaption.Add";
                    public const string Edit = "UndoRedoCaption.Edit";
                    public const string Paste = "UndoRedoCaption.Paste";
                    public const string Remove = "UndoRedoCaption.Remove";
                    public const string Sort = "UndoRedoCaption.Sort";
                    public const string Import = "UndoRedoCaption.Import";
                }
            }
        }
        #endregion

        #region クラス
        /// <summary>
        /// Undo/Redoに登録する情報を表します。
        /// </summary>
        private class UndoObjectInfo
        {
            #region プロパティ
            /// <summary>
            /// 編集の種類を取得または設定します。
            /// </summary>
            public EnumObjectEditType Type { get; set; }
            /// <summary>
            /// 項目のインデックスを取得または設定します。
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// 項目の名称（編集前）を取得または設定します。
            /// </summary>
            public string OldCheckTableName { get; set; }
            /// <summary>
            /// 項目の名称（編集後）を取得または設定します。
            /// </summary>
            public string NewCheckTableName { get; set; }
            /// <summary>
            /// 項目の情報を取得または設定します。
            /// </summary>
            public Common.CheckTable.Data.CheckTable Data { get; set; }
            #endregion

            #region メソッド
            /// <summary>
            /// 複製を実行します。
            /// </summary>
            /// <returns>複製結果を返します。</returns>
            public UndoObjectInfo Clone()
            {
                // Copies the edit type, index and both name strings as they are. Data goes through
                // CheckTable.Clone instead of being shared, so the copy does not hold the same
                // Data reference as this entry; the 'as' cast gives null if Clone returns another
                // type.
                UndoObjectInfo oUndoObjectInfo = new UndoObjectInfo()
                {
                    Type = this.Type,
                    Index = this.Index,
                    OldCheckTableName = this.OldCheckTableName,
                    NewCheckTableName = this.NewCheckTableName,
                };
                // A null Data stays null. The add paths in AddCheckTable and ImportProgressChanged
                // record entries without a table snapshot.
                if (this.Data != null)
                {
                    oUndoObjectInfo.Data = this.Data.Clone() as Common.CheckTable.Data.CheckTable;
                }
                else
                {
                    oUndoObjectInfo.Data = null;
                }
                return oUndoObjectInfo;
            }

            /// <summary>
            /// インスタンスを作成します。
            /// </summary>
            /// <param name="eType">編集種別を指定します。</param>
            /// <param name="nIndex">項目のインデックスを取得または設定します。</param>
            /// <param name="sOldName">項目の名称（編集前）を取得または設定します。</param>
            /// <param name="sNewName">項目の名称（編集後）を取得または設定します。</param>
            /// <param name="oCheckTable">項目の情報を取得または設定します。</param>
            /// <returns>生成したUndo/Redo情報を返します。</returns>
            public static UndoObjectInfo Create(EnumObjectEditType eType, int nIndex, string sOldName, string sNewName, Common.CheckTable.Data.CheckTable oCheckTable)
            {
                // Works like Clone but takes its values from the arguments. The table is cloned at
                // the moment Create runs. UpdateCheckTable and RemoveCheckTable pass the entry
                // that is still in the list, so the record keeps the table as it was before it was
                // replaced or removed.
                UndoObjectInfo oUndoObjectInfo = new UndoObjectInfo()
                {
                    Type = eType,
                    Index = nIndex,
                    OldCheckTableName = sOldName,
                    NewCheckTableName = sNewName,
                };
                if (oCheckTable != null)
                {
                    oUndoObjectInfo.Data = oCheckTable.Clone() as Common.CheckTable.Data.CheckTable;
                }
                else
                {
                    oUndoObjectInfo.Data = null;
                }
                return oUndoObjectInfo;
            }
            #endregion
        }

        /// <summary>
        /// Undo/Redoに登録する情報の一覧を表します。
        /// </summary>
        private class ArrayOfUndoObjectInfo : List<UndoObjectInfo>
        {
            #region メソッド
            /// <summary>
            /// 複製を実行します。
            /// </summary>
            /// <returns>複製結果を返します。</returns>
            public ArrayOfUndoObjectInfo Clone()
            {
                // Clones element by element, so the new list shares no UndoObjectInfo with this
                // one. The MyUndoRedoItem factories depend on this to store a snapshot that later
                // changes cannot alter.
                ArrayOfUndoObjectInfo oInfos = new ArrayOfUndoObjectInfo();
                foreach (UndoObjectInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }
                return oInfos;
            }
            #endregion
        }

        /// <summary>
        /// Undo/Redoに登録する情報を表します。
        /// </summary>
        private class UndoSortInfo
        {
            #region プロパティ
            /// <summary>
            /// ソート順（変更前）を取得または設定します。
            /// </summary>
            public EnumSortOrder OldSortOrder { get; set; }
            /// <summary>
            /// ソートキー（変更前）を取得または設定します。
            /// </summary>
            public EnumCheckTableListSortKey OldSortKey { get; set; }
            /// <summary>
            /// ソート順（変更後）を取得または設定します。
            /// </summary>
            public EnumSortOrder NewSortOrder { get; set; }
            /// <summary>
            /// ソートキー（変更後）を取得または設定します。
            /// </summary>
            public EnumCheckTableListSortKey NewSortKey { get; set; }
            /// <summary>
            /// ソートキーが[ユーザ指定]の場合の項目情報配列を取得または設定します。
            /// </summary>
            public List<string> NonSortedCheckTableNames { get; set; }
            #endregion

            #region メソッド
            /// <summary>
            /// 複製を実行します。
            /// </summary>
            /// <returns>複製結果を返します。</returns>
            public UndoSortInfo Clone()
            {
                // Copies the four sort enums and copies the saved name list into a new List, so
                // adding to one list never changes the other. A null list stays null; it is only
                // filled when the order before the sort was None, the user-defined order.
                UndoSortInfo oFormulaErrorInfo = new UndoSortInfo()
                {
                    OldSortOrder = this.OldSortOrder,
                    OldSortKey = this.OldSortKey,
                    NewSortOrder = this.NewSortOrder,
                    NewSortKey = this.NewSortKey,
                };
                if (this.NonSortedCheckTableNames != null)
                {
                    oFormulaErrorInfo.NonSortedCheckTableNames = new List<string>();
                    foreach (string sItem in this.NonSortedCheckTableNames)
                    {
                        oFormulaErrorInfo.NonSortedCheckTableNames.Add(sItem);
                    }
                }
                else
                {
                    oFormulaErrorInfo.NonSortedCheckTableNames = null;
                }
                return oFormulaErrorInfo;
            }

            /// <summary>
            /// インスタンスを作成します。
            /// </summary>
            /// <param name="eOldSortOrder">ソート順（変更前）を指定します。</param>
            /// <param name="eOldSortKey">ソートキー（変更前）を指定します。</param>
            /// <param name="eNewSortOrder">ソート順（変更後）を指定します。</param>
            /// <param name="eNewSortKey">ソートキー（変更後）を指定します。</param>
            /// <param name="oNonSortedCheckTableNames">ソートキーが[ユーザ指定]の場合の項目情報を指定します。</param>
            /// <returns>生成したUndo/Redo情報を返します。</returns>
            public static UndoSortInfo Create(EnumSortOrder eOldSortOrder, EnumCheckTableListSortKey eOldSortKey, EnumSortOrder eNewSortOrder, EnumCheckTableListSortKey eNewSortKey, List<string> oNonSortedCheckTableNames)
            {
                // Builds the record from the arguments and copies the caller's name list, so
                // changes the caller makes to its list later do not reach the stored undo data.
                UndoSortInfo oFormulaErrorInfo = new UndoSortInfo()
                {
                    OldSortKey = eOldSortKey,
                    OldSortOrder = eOldSortOrder,
                    NewSortKey = eNewSortKey,
                    NewSortOrder = eNewSortOrder
                };
                if (oNonSortedCheckTableNames != null)
                {
                    oFormulaErrorInfo.NonSortedCheckTableNames = new List<string>();
                    foreach (string sItem in oNonSortedCheckTableNames)
                    {
                        oFormulaErrorInfo.NonSortedCheckTableNames.Add(sItem);
                    }
                }
                else
                {
                    oFormulaErrorInfo.NonSortedCheckTableNames = null;
                }
                return oFormulaErrorInfo;
            }
            #endregion
        }

        /// <summary>
        /// Undo/Redoに登録するソート情報の一覧を表します。
        /// </summary>
        private class ArrayOfUndoSortInfo : List<UndoSortInfo>
        {
            #region メソッド
            /// <summary>
            /// 複製を実行します。
            /// </summary>
            /// <returns>複製結果を返します。</returns>
            public ArrayOfUndoSortInfo Clone()
            {
                // Clones each UndoSortInfo so the returned list can be stored in a buffer without
                // sharing entries with the caller's list.
                ArrayOfUndoSortInfo oInfos = new ArrayOfUndoSortInfo();
                foreach (UndoSortInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }
                return oInfos;
            }
            #endregion
        }        

        /// <summary>
        /// Undo/Redo情報の定義を表します。
        /// </summary>
        private class MyUndoRedoItem
        {
            #region プロパティ
            /// <summary>
            /// Undo/Redo情報の種類を取得または設定します。
            /// </summary>
            public EnumBufferType Type { get; set; }
            /// <summary>
            /// Undo/Redo情報のデータを取得または設定します。
            /// </summary>
            public object Data { get; set; }
            #endregion

            #region メソッド
            /// <summary>
            /// Undo/Redo情報を作成します。
            /// </summary>
            /// <param name="oCheckTableList">Undo時に戻す項目情報を指定します。</param>
            /// <returns>生成したUndo/Redo情報を返します。</returns>
            public static List<object> CreateBufferItem(ArrayOfCheckTable oCheckTableList)
            {
                // Wraps a Clone of the whole list in one MyUndoRedoItem of type All and returns it
                // as a one-element List<object>, the form BufferItem.SetBufferItems takes.
                // UndoRedo_Undo uses this overload to keep the list it is about to overwrite.
                List<object> itemFirst = new List<object>();

                MyUndoRedoItem myItem = new MyUndoRedoItem();
                myItem.Type = EnumBufferType.All;
                myItem.Data = oCheckTableList.Clone();
                itemFirst.Add(myItem);

                return itemFirst;
            }

            /// <summary>
            /// Undo/Redo情報を作成します。
            /// </summary>
            /// <param name="oUndoObjectInfos">Undo/Redoに戻す情報を指定します。</param>
            /// <returns>生成したUndo/Redo情報を返します。</returns>
            public static List<object> CreateBufferItem(ArrayOfUndoObjectInfo oUndoObjectInfos)
            {
                // Objects payload: per-table add, edit and remove records. The list is cloned
                // here, so the buffer keeps its own copy even if the caller goes on using
                // oUndoObjectInfos.
                List<object> itemFirst = new List<object>();

                MyUndoRedoItem myItem = new MyUndoRedoItem();
                myItem.Type = EnumBufferType.Objects;
                myItem.Data = oUndoObjectInfos.Clone();
                itemFirst.Add(myItem);

                return itemFirst;
            }

            /// <summary>
            /// Undo/Redo情報を作成します。
            /// </summary>
            /// <param name="oUndoSortInfos">Undo/Redoに戻す情報を指定します。</param>
            /// <returns>生成したUndo/Redo情報を返します。</returns>
            public static List<object> CreateBufferItem(ArrayOfUndoSortInfo oUndoSortInfos)
            {
                // Sort payload: a cloned list of sort changes. The undo and redo handlers replay
                // it by re-sorting or by restoring a saved name order.
                List<object> itemFirst = new List<object>();

                MyUndoRedoItem myItem = new MyUndoRedoItem();
                myItem.Type = EnumBufferType.Sort;
                myItem.Data = oUndoSortInfos.Clone();
                itemFirst.Add(myItem);

                return itemFirst;
            }
            #endregion
        }
        #endregion

        #region 列挙子
        /// <summary>
        /// Undo/Redo情報の種類を表します。
        /// </summary>
        private enum EnumBufferType
        {
            /// <summary>
            /// 全ての項目情報を表します。
            /// </summary>
            All,
            /// <summary>
            /// 一部の項目情報を表します。
            /// </summary>
            Objects,
            /// <summary>
            /// ソート情報を表します。
            /// </summary>
            Sort
        }

        /// <summary>
        /// 編集種別を表します。
        /// </summary>
        private enum EnumObjectEditType
        {
            /// <summary>
            /// 追加を表します。
            /// </summary>
            Add,
            /// <summary>
            /// 編集を表します。
            /// </summary>
            Edit,
            /// <summary>
            /// 削除を表します。
            /// </summary>
            Remove
        }
        #endregion

        #region フィールド
        /// <summary>
        /// ダイアログのUndo/Redo管理を表します。
        /// </summary>
        private DialogUndoRedoManager m_oDialogUndoRedoManager = new DialogUndoRedoManager();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// <see cref="Manager"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize succeeds.
            base.IsInitialized = false;

            // The FrameworkElement is created only to carry the resource dictionary loaded from
            // CheckTable/String.xaml, the same path as Const.ResourceFile. The element is handed
            // to the base, and the keys in Const.ResourceKeys are looked up against that
            // dictionary.
            FrameworkElement FE = new FrameworkElement();
            FE.Resources = LibResource.GetDictionary(@"CheckTable/String.xaml");
            base.SetRecource(FE);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 編集するファイルがオープンされているかを取得します。
        /// </summary>
        private bool IsOpened
        {
            // Delegates to the file manager, so the value always reflects the current file and is
            // never cached here.
            get { return MLDesign.Manager.File.IsOpened; }
        }
        /// <summary>
        /// 編集するファイルの種類を取得します。
        /// </summary>
        private EnumFileType FileType
        {
            get { return MLDesign.Manager.File.FileType; }
        }

        /// <summary>
        /// 項目情報履歴Undo用の情報を取得または設定します。
        /// </summary>
        private ArrayOfUndoObjectInfo ImportUndoInfos { set; get; }

        //チェックテーブル情報インフォメーション
        public CheckTableInfoView InfoView
        {
            // Always the CheckTableInfoView singleton. Editing methods check IsLoaded before
            // touching its grid, while the undo and redo handlers only test it for null and call
            // Refresh.
            get { return CheckTableInfoView.Instance; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 初期化を実行します。
        /// </summary>
        /// <param name="sError">エラー表示用メッセージを取得します。</param>
        /// <returns>操作結果を取得します。</returns>
        public override bool Initialize(out string sError)
        {
            // A failure in the base returns false with the base's error text, and IsInitialized
            // stays false.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            base.IsInitialized = true;
            return true;
        }
        /// <summary>
        /// イベントを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // Each call adds another set of handlers, so calling it twice would run every handler
            // twice per event. The file events must be connected before editing, because they are
            // what set m_oCheckTableList.
            MLDesign.Manager.File.Created += new File.CreatedEventHandler(File_Created);
            MLDesign.Manager.File.Opened += new File.OpenedEventHandler(File_Opened);
            MLDesign.Manager.File.Closed += new File.ClosedEventHandler(File_Closed);
            MLDesign.Manager.Edit.Undo += new TELRIVIA.MLV5.Common.UndoRedo.UndoEventHandler(UndoRedo_Undo);
            MLDesign.Manager.Edit.Redo += new TELRIVIA.MLV5.Common.UndoRedo.RedoEventHandler(UndoRedo_Redo);
        }

        /// <summary>
        /// チェックテーブル設定追加画面を表示します。
        /// </summary>
        /// <param name="oCheckTable">作成したチェックテーブル情報を取得します。</param>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult AddCheckTable(out Common.CheckTable.Data.CheckTable oCheckTable)
        {
            // oCheckTable is always assigned, even on error or cancel. On those paths the caller
            // receives a fresh, empty CheckTable that was never added to the list.
            string sMessage = string.Empty;
            oCheckTable = new Common.CheckTable.Data.CheckTable();

            // This guard appears at the start of each public editing method. When the base reports
            // no check tables, the method shows the list-error warning and returns Error without
            // opening a dialog.
            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // The dialog edits a new CheckTable and shares the manager-wide dialog undo manager.
            // Clearing its Dialog property afterwards stops the manager from referring to the
            // closed dialog.
            SetCheckTable oDialog = new SetCheckTable()
            {
                DataContext = oCheckTable,
                DialogUndoRedoManager = m_oDialogUndoRedoManager
            };
            // sMessage from the dialog is not used here; only the result decides what happens
            // next.
            EnumResult lResult = oDialog.ShowDialog(out sMessage);

            m_oDialogUndoRedoManager.Dialog = null;
            // Only an OK result with a CheckTable DataContext changes anything. Cancel or error
            // returns the dialog's result, leaving the list and the undo stack untouched.
            if (lResult == EnumResult.OK && oDialog.DataContext is Common.CheckTable.Data.CheckTable && oDialog.DataContext != null)
            {
                //Undo情報
                ArrayOfUndoObjectInfo oUndoObjectInfoUndoRedoInfos = new ArrayOfUndoObjectInfo();
                // Names collected here are passed to the design manager when the file is a layout.
                List<string> checkTables = new List<string>();                                                //追加記録
                //チェックテーブル情報登録
                oCheckTable = oDialog.DataContext as Common.CheckTable.Data.CheckTable;
                checkTables.Add(oCheckTable.Name);
                // The new table is appended at the end of the list.
                m_oCheckTableList.Add(oCheckTable);

                //Undo情報登録
                oUndoObjectInfoUndoRedoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, m_oCheckTableList.Count, string.Empty, oCheckTable.Name, null));

                //表示情報更新
                if (InfoView.IsLoaded)
                {
                    // The grid focuses the new row only when the info view is loaded; otherwise
                    // the view shows the table the next time it refreshes.
                    InfoView.grdView.SetGridFocus(oCheckTable);
                }

                //Undo/Redoに登録
                BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Add));
                oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfoUndoRedoInfos));
                // Marks the file as edited once the list change is in place.
                MLDesign.Manager.File.UpdateEdit();

                //設計画面に反映する
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                {
                    // The design manager receives the same buffer item before it is registered, so
                    // any changes it records belong to the same undo step.
                    MLDesign.Manager.Design.CheckTableAdded(checkTables, oBufferItem);
                }

                // Registration comes last, after every participant has had the chance to add to
                // the item.
                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            }
            return lResult;
        }

        /// <summary>
        /// チェックテーブル設定編集画面を表示します。
        /// </summary>
        /// <param name="oOldCheckTable">編集対象のチェックテーブルの情報を指定します。</param>
        /// <param name="oNewCheckTable">編集後のチェックテーブル情報を取得します。</param>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult UpdateCheckTable(Common.CheckTable.Data.CheckTable oOldCheckTable, out Common.CheckTable.Data.CheckTable oNewCheckTable)
        {
            // oNewCheckTable is null unless the dialog ends with OK.
            string sMessage = string.Empty;
            oNewCheckTable = null;

            // Same guard as in AddCheckTable: without check tables, the method warns and stops
            // before the dialog opens.
            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // The dialog edits a Clone, so Cancel leaves the table in the list exactly as it was.
            SetCheckTable oDialog = new SetCheckTable()
            {
                DataContext = oOldCheckTable.Clone(),
                DialogUndoRedoManager = m_oDialogUndoRedoManager
            };
            EnumResult lResult = oDialog.ShowDialog(out sMessage);

            m_oDialogUndoRedoManager.Dialog = null;

            if (lResult == EnumResult.OK && oDialog.DataContext is Common.CheckTable.Data.CheckTable && oDialog.DataContext != null)
            {
                //Undo情報
                ArrayOfUndoObjectInfo oUndoObjectInfoUndoRedoInfos = new ArrayOfUndoObjectInfo();
                //チェックテーブル情報更新
                oNewCheckTable = oDialog.DataContext as Common.CheckTable.Data.CheckTable;

                // oOldCheckTable has to be an element of the list. Its position decides which slot
                // is replaced, and the undo record stores that position.
                int index = m_oCheckTableList.IndexOf(oOldCheckTable);
                //Undo情報登録
                oUndoObjectInfoUndoRedoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, index, oOldCheckTable.Name,
                                                                            oNewCheckTable.Name, m_oCheckTableList[index]));
                // The slot now holds the dialog's object. The undo record created just before
                // holds a clone of the replaced entry.
                m_oCheckTableList[index] = oNewCheckTable;

                //表示情報更新
                if (InfoView.IsLoaded)
                {
                    InfoView.grdView.SetGridFocus(oNewCheckTable);
                }

                //Undo/Redoに登録
                BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Edit));
                oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfoUndoRedoInfos));
                MLDesign.Manager.File.UpdateEdit();

                //設計画面に反映する
                if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
                {
                    // The design manager gets the old and new names, so it can follow a rename.
                    // The input manager gets both table objects. Both share the one buffer item
                    // registered below.
                    MLDesign.Manager.Design.CheckTableChanged(oOldCheckTable.Name,oNewCheckTable.Name, oBufferItem);
                    MLDesign.Manager.Input.CheckTableChanged(oOldCheckTable, oNewCheckTable, oBufferItem);
                }

                MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
            }


            return lResult;
        }

        /// <summary>
        /// 指定のチェックテーブル情報を複製します。
        /// </summary>
        /// <param name="oCopyCheckTables">複製するチェックテーブル情報一覧を指定します。</param>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult CopyCheckTable(List<Common.CheckTable.Data.CheckTable> oCopyCheckTables)
        {
            // Passing true keeps the data on the system clipboard after the application exits.
            // Clipboard exceptions are handed to HandleException and turned into Error instead of
            // being thrown.
            try
            {
                Clipboard.SetDataObject(oCopyCheckTables, true);
                return EnumResult.OK;
            }
            catch (Exception oex)
            {
                base.HandleException(oex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// チェックテーブル情報を貼り付けます。
        /// </summary>
        /// <param name="oFocusedCheckTable">貼り付け先の基準になるチェックテーブルを指定します。</param>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult PasteCheckTable(Common.CheckTable.Data.CheckTable oFocusedCheckTable)
        {
            // Paste runs its checks in order: list present, clipboard readable, right data type,
            // count limit, then names. It stops at the first failure.
            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // A null data object means the clipboard could not be read, and the
            // W_GetClipboardError warning is shown.
            IDataObject oClipboardData = Clipboard.GetDataObject();
            if (oClipboardData == null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_GetClipboardError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            List<Common.CheckTable.Data.CheckTable> pasteData;
            // Only data stored under the exact type List<CheckTable>, as CopyCheckTable writes it,
            // is accepted. Any other clipboard content gives W_ClipboardItemError.
            if (oClipboardData.GetDataPresent(typeof(List<Common.CheckTable.Data.CheckTable>)))
            {
                pasteData = oClipboardData.GetData(typeof(List<Common.CheckTable.Data.CheckTable>)) as List<Common.CheckTable.Data.CheckTable>;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_ClipboardItemError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }
            int cnt = pasteData.Count();
            // The limit is checked before anything changes. For example, with 8 tables, 3 to paste
            // and a maximum of 10, 11 > 10 rejects the whole paste; with 7 tables the total is
            // exactly 10 and it goes ahead.
            if ((m_oCheckTableList.Count + pasteData.Count) > this.MaxCheckTableCount)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CountOver, this.MaxCheckTableCount),
                                                        MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            //存在チェック(同じ名称はできない)
            List<string> names = m_oCheckTableList.GetNames();
            // A pasted name that clashes gets a new name from GetPasteName, and every pasted name
            // is added to the set. This way no two pasted tables can end up with the same name.
            foreach (Common.CheckTable.Data.CheckTable checkTable in pasteData)
            {
                // Only clashing names are changed, by LibString.GetPasteName within
                // MaxCheckTableNameLength. If no name can be produced, paste stops with
                // W_GetPasteNameError; earlier pasted objects may already carry new names, but the
                // list itself has not changed yet.
                if (names.Contains(checkTable.Name))
                {
                    string newName;
                    if (!LibString.GetPasteName(names, checkTable.Name, this.MaxCheckTableNameLength, out newName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNameError),
                                                                MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                    checkTable.Name = newName;
                }
                names.Add(checkTable.Name);
            }

            //貼り付け先Index（フォーカス項目の次）
            ArrayOfUndoObjectInfo oUndoObjectInfoUndoRedoInfos = new ArrayOfUndoObjectInfo();
            // Pasting starts right after the focused table. If oFocusedCheckTable is not in the
            // list, IndexOf's -1 makes the first insertion go to index 0.
            int nIndex = m_oCheckTableList.IndexOf(oFocusedCheckTable) + 1;
            //追加件数分ループする
            Common.CheckTable.Data.CheckTable oAddedRuleCheckTable = null;
            foreach (Common.CheckTable.Data.CheckTable checkTable in pasteData)
            {
                if (nIndex < 0)
                {
                    //nIndexが負の場合は0にする
                    nIndex = 0;
                }
                //Undo情報登録
                oUndoObjectInfoUndoRedoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndex, string.Empty, checkTable.Name, checkTable));

                // Inserting and then advancing keeps the clipboard order. For example, with focus
                // at index 2, three pasted tables land at 3, 4 and 5, and each undo record keeps
                // its own index.
                m_oCheckTableList.Insert(nIndex, checkTable);
                nIndex++;
                // The last pasted table is kept so the grid can focus the end of the pasted block.
                oAddedRuleCheckTable = checkTable;
            }

            //表示情報更新
            if (InfoView.IsLoaded)
            {
                // Refresh runs before the focus is set so the grid rows include the inserted
                // tables.
                InfoView.Refresh();
                InfoView.grdView.SetGridFocus(oAddedRuleCheckTable);
            }

            //Undo/Redoに登録
            BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Paste));
            // All pasted tables go into one Objects payload, so a single undo removes the whole
            // paste.
            oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfoUndoRedoInfos));
            MLDesign.Manager.File.UpdateEdit();
            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

            return EnumResult.OK;
        }

        /// <summary>
        /// チェックテーブル情報の削除を実行します。
        /// </summary>
        /// <param name="oRemoveCheckTables">削除するチェックテーブルのリストを指定します。</param>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult RemoveCheckTable(List<Common.CheckTable.Data.CheckTable> oRemoveCheckTables)
        {
            // Removal happens only after every check has passed and the user has confirmed, so a
            // failed or cancelled call leaves the list unchanged.
            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // A null or empty selection is reported with the same not-found warning as a stale
            // selection.
            if (oRemoveCheckTables == null || oRemoveCheckTables.Count < 1)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // Every table must still be in the list before anything is removed. One missing table
            // cancels the whole call with W_RemoveNotFound.
            foreach (Common.CheckTable.Data.CheckTable oCheckTable in oRemoveCheckTables)
            {
                if (!m_oCheckTableList.Contains(oCheckTable))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_RemoveNotFound), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }
            }

            // A single table is named in the question; several tables are counted instead, and the
            // count is passed as a string.
            if (oRemoveCheckTables.Count == 1)
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveSingleOKCancel, oRemoveCheckTables[0].Name),
                                                                MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    return EnumResult.Cancel;
                }
            }
            else
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveMultipleOKCancel, (oRemoveCheckTables.Count).ToString()),
                                                                MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    return EnumResult.Cancel;
                }
            }

            //Undo/Redo情報
            ArrayOfUndoObjectInfo oUndoObjectInfoUndoRedoInfos = new ArrayOfUndoObjectInfo();

            //表示フォーカス設定情報（削除選択したチェックテーブル情報<以降または以前のチェックテーブル情報>）
            Common.CheckTable.Data.CheckTable oFocusCheckTable = null;
            //現在表示しているチェックテーブル情報の取得
            if (InfoView.IsLoaded)
            {
                object oObj;
                int nIndex;
                // The new focus is the first grid row, from the focused row downward, that is not
                // being removed. For example, with rows A, B, C and D, focus on B, and B and C
                // removed, the focus moves to D; if every row from the focus to the end is
                // removed, it stays null.
                if (InfoView.grdView.GetFocusedItem(out nIndex, out oObj))
                {
                    //チェックテーブル情報インデックスの調整(削除対象チェックテーブル情報一覧を除く)
                    for (int i = nIndex; i < m_oCheckTableList.Count; i++)
                    {
                        Common.CheckTable.Data.CheckTable oCheckTable = InfoView.grdCtrl.GetRow(i) as Common.CheckTable.Data.CheckTable;
                        if (!oRemoveCheckTables.Contains(oCheckTable))
                        {
                            oFocusCheckTable = oCheckTable;
                            break;
                        }
                    }
                }
            }


            List<string> checkTables = new List<string>();
            //削除されるのリストからチェックテーブル情報インデックスの取得
            foreach (Common.CheckTable.Data.CheckTable oCheckTable in oRemoveCheckTables)
            {
                // The index is looked up again on each pass, because each RemoveAt shifts the
                // tables behind it. For example, removing B and then C from A, B, C, D records
                // index 1 twice; undo replays backwards, inserting C at 1 and then B at 1, which
                // gives back A, B, C, D.
                int nIndex = m_oCheckTableList.IndexOf(oCheckTable);

                //Undo情報登録
                oUndoObjectInfoUndoRedoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, nIndex, oCheckTable.Name, string.Empty, m_oCheckTableList[nIndex]));

                // The removed names are collected for the design manager's notification.
                checkTables.Add(m_oCheckTableList[nIndex].Name);

                m_oCheckTableList.RemoveAt(nIndex);
            }


            //表示情報更新
            if (InfoView.IsLoaded)
            {
                // Refresh runs first so the grid no longer shows the removed rows; the focus then
                // moves to the table chosen above, or to null.
                InfoView.Refresh();
                InfoView.grdView.SetGridFocus(oFocusCheckTable);
            }

            //Undo/Redoに登録
            BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Remove));
            oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfoUndoRedoInfos));
            MLDesign.Manager.File.UpdateEdit();

            //設計画面に反映する
            if (MLDesign.Manager.File.FileType == EnumFileType.Layout)
            {
                // The design manager receives the removed names and the buffer item before the
                // item is registered.
                MLDesign.Manager.Design.CheckTableRemoved(checkTables,oBufferItem);
            }

            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

            return EnumResult.OK;
        }

        /// <summary>
        /// チェックテーブル情報のインポートを実行します。
        /// </summary>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult ImportCheckTable()
        {
            // Any exception from the dialog or the undo registration is caught at the end and
            // shown as a warning.
            try
            {
                string sMessage = string.Empty;

                if (!base.HasCheckTables)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // The import dialog is set up for check tables. While it runs it raises
                // ImportProgressChanged for each imported item, and the handler adds the table to
                // the list.
                var oDialog = new TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Import(TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Import.EnumImportObject.CheckTable);
                try
                {
                    // The collection is reset before subscribing, so only this import's additions
                    // are gathered into its undo step.
                    this.ImportUndoInfos = new ArrayOfUndoObjectInfo();
                    oDialog.ImportProgressChanged += new TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Import.ImportProgressChangedEventHandler(ImportProgressChanged);
                    oDialog.ShowDialog(out sMessage);
                }
                finally
                {
                    // A fresh delegate with the same target and method removes the earlier
                    // subscription, so the handler does not stay attached to the dialog.
                    if (oDialog != null)
                    {
                        oDialog.ImportProgressChanged -= new TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Import.ImportProgressChangedEventHandler(ImportProgressChanged);
                    }

                    // This block is in finally, so tables added before an exception still get one
                    // undo step. An import that added nothing registers no step. UpdateEdit has
                    // already been called by the handler for each added table.
                    if (this.ImportUndoInfos != null && this.ImportUndoInfos.Count > 0)
                    {
                        //Undo/Redoに登録
                        BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Import));
                        oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(this.ImportUndoInfos));
                        MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
                    }

                    // Cleared after each import; the handler creates a new collection if it ever
                    // runs while this is null.
                    this.ImportUndoInfos = null;
                }
                // The import dialog's own result is not inspected; OK is returned unless an
                // exception escapes.
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // The exception is passed to HandleException and also shown to the user with its
                // message text, and the method returns Error.
                base.HandleException(e, false);
                MessageBoxBase.ShowWarnningLevelMessage(e.Message, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// チェックテーブル情報のエクスポートを実行します。
        /// </summary>
        /// <returns>操作結果を取得します。</returns>
        public EnumResult ExportCheckTable()
        {
            // Export does not change the list, so no undo step or UpdateEdit is needed; the export
            // dialog's result is returned as it is.
            string sMessage = string.Empty;

            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Export oDialog = new TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Export(Export.EnumExportObject.CheckTable);
            return oDialog.ShowDialog(out sMessage);
        }

        /// <summary>
        /// ソート処理を行います。
        /// </summary>
        /// <param name="eOldOrder">変更前の並び順を指定します。</param>
        /// <param name="eOldKey">変更前のソート項目を指定します。</param>
        /// <param name="eNewOrder">変更後の並び順を指定します。</param>
        /// <param name="eNewKey">変更後のソート項目を指定します。</param>
        /// <returns>操作の成否を取得します。</returns>
        public EnumResult SortCheckTableList(EnumSortOrder eOldOrder, EnumCheckTableListSortKey eOldKey, EnumSortOrder eNewOrder, EnumCheckTableListSortKey eNewKey)
        {
            // Results: Error when no list is present, when the new order is None, or when the sort
            // fails; otherwise OK with one Sort undo step registered.
            string sMessage = string.Empty;

            bool bAscending = true;

            if (!base.HasCheckTables)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // None is rejected as a target order with the list-error message. Ascending and
            // Descending set bAscending, and any other value keeps the default of true.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CheckTableListError), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            //Undo情報作成
            ArrayOfUndoSortInfo oUndoSortInfoUndoRedoInfos = new ArrayOfUndoSortInfo();

            List<string> oNonSortedCheckTableNames = null;
            // The current name order is saved only when the old order was None, because a
            // user-defined order cannot be rebuilt by sorting again. Undo restores it from these
            // names.
            if (eOldOrder == EnumSortOrder.None)         //変更前が「ユーザ指定」
            {
                oNonSortedCheckTableNames = m_oCheckTableList.GetNames();
            }


            //ソート実行
            if (!SortExecute(bAscending, eNewKey, out sMessage))
            {
                //ユーザ通知のエラーメッセージを表示
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                // If SortExecute reports failure, its message is shown and no undo step is
                // recorded.
                return EnumResult.Error;
            }

            // The record holds both the old and the new order and key. Undo re-applies the old
            // pair and redo the new pair.
            oUndoSortInfoUndoRedoInfos.Add(UndoSortInfo.Create(eOldOrder, eOldKey, eNewOrder, eNewKey, oNonSortedCheckTableNames));


            //Undo/Redoに登録
            BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(base.TypeName, base.GetString(Const.ResourceKeys.UndoRedoCaption.Sort));
            // One Sort payload per call: the caption is Sort, and UpdateEdit runs before the step
            // is registered.
            oBufferItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoSortInfoUndoRedoInfos));
            MLDesign.Manager.File.UpdateEdit();
            MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);

            return EnumResult.OK;
        }

        /// <summary>
        /// ソート処理本体
        /// </summary>
        /// <param name="bAscending">ソート順を取得します。</param>
        /// <param name="eNewKey">ソートキーを指定します。</param>
        /// <param name="sMessage">メッセージを取得します。</param>
        /// <returns>操作の成否を取得します。</returns>
        private bool SortExecute(bool bAscending, EnumCheckTableListSortKey eNewKey, out string sMessage)
        {
            // Builds an ordered copy with LINQ and hands it to the list's Sort, which may fail and
            // set sMessage. OrderBy is stable, so tables with equal keys keep their current order.
            // A key that matches none of the branches leaves the list as it is and returns true.
            sMessage = string.Empty;

            bool bResult = true;
            //ソート
            if (eNewKey == EnumCheckTableListSortKey.Name)             //データ名
            {
                if (bAscending)
                {
                    // Names are compared with the default string comparer, which is
                    // culture-sensitive.
                    var sorted = m_oCheckTableList.OrderBy(oSorItem => { return oSorItem.Name; });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }
                else
                {
                    var sorted = m_oCheckTableList.OrderByDescending(oSorItem => { return oSorItem.Name; });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumCheckTableListSortKey.InputType)        //利用先
            {
                if (bAscending)
                {
                    // Tables are sorted by the display text of InputType, not by the enum's
                    // numeric value, so the result follows the text the user sees.
                    var sorted = m_oCheckTableList.OrderBy(oSorItem => { return DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumInputType), oSorItem.InputType); });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }
                else
                {
                    var sorted = m_oCheckTableList.OrderByDescending(oSorItem => { return DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumInputType), oSorItem.InputType); });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }

            }
            else if (eNewKey == EnumCheckTableListSortKey.DataRows)          //レコード数
            {
                if (bAscending)
                {
                    // RecordCount is compared numerically, so 9 comes before 10, unlike a text
                    // sort.
                    var sorted = m_oCheckTableList.OrderBy(oSorItem => { return oSorItem.RecordCount; });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }
                else
                {
                    var sorted = m_oCheckTableList.OrderByDescending(oSorItem => { return oSorItem.RecordCount; });
                    bResult = m_oCheckTableList.Sort(sorted.ToList(), out sMessage);
                }
            }
            // The result is false only when the list's Sort reported a failure.
            return bResult;
        }

        #region イベント
        /// <summary>
        /// ファイル作成時に実行するイベントの処理を行います。
        /// </summary>
        /// <param name="eFileType">作成するファイルの種類を指定します。</param>
        private void File_Created(EnumFileType eFileType, MLFile oMLFile)
        {
            // Only layout and global check-table files carry a check-table list; any other file
            // type leaves the field null.
            switch (eFileType)
            {
                case EnumFileType.Layout:
                case EnumFileType.GlobalCheckTable:
                    m_oCheckTableList = oMLFile.CheckTables;
                    break;

                default:
                    m_oCheckTableList = null;
                    break;
            }

            // The info view gets the same list object, so changes made here appear in the view
            // after Refresh without copying.
            CheckTableInfoView.Instance.CheckTableList = m_oCheckTableList;
        }

        /// <summary>
        /// ファイルオープン時に実行するイベントの処理を行います。
        /// </summary>
        /// <param name="sFilePath">開いたファイルのフルパスを指定します。</param>
        /// <param name="eFileType">開いたファイルの種類を指定します。</param>
        private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
        {
            // Same selection as in File_Created: layout and global check-table files supply their
            // CheckTables list, and every other file type sets the field to null.
            switch (eFileType)
            {
                case EnumFileType.Layout:
                case EnumFileType.GlobalCheckTable:
                    m_oCheckTableList = oMLFile.CheckTables;
                    break;

                default:
                    m_oCheckTableList = null;
                    break;
            }

            // The view is pointed at the new list, or at null.
            CheckTableInfoView.Instance.CheckTableList = m_oCheckTableList;

        }

        /// <summary>
        /// ファイルクローズ時に実行するイベントの処理を行います。
        /// </summary>
        private void File_Closed(MLFile oMLFile)
        {
            // The list is dropped when the file closes, and the view is cleared with it.
            m_oCheckTableList = null;

            CheckTableInfoView.Instance.CheckTableList = m_oCheckTableList;
        }

        #endregion

        /// <summary>
        /// 項目情報履歴のインポート完了イベント
        /// </summary>
        /// <param name="sender">センダー情報を取得します。</param>
        /// <param name="e">イベント情報を取得します。</param>
        private void ImportProgressChanged(object sender, TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog.Import.ImportProgressChangedEventArgs e)
        {
            // Called once for each imported item. Errors are not thrown back; they go to the
            // dialog through e.ImportResult and e.ErrorMessage, and the list is left unchanged for
            // that item.
            try
            {
                Common.CheckTable.Data.CheckTable oCheckTable = e.ImportItem as Common.CheckTable.Data.CheckTable;
                if (oCheckTable == null)
                {
                    // An item that is not a CheckTable is rejected through the catch below.
                    throw new ArgumentNullException();
                }

                // Each item is checked on its own. For example, with a maximum of 10 and 10 tables
                // already in the list, 11 > 10 rejects the item.
                if (m_oCheckTableList.Count + 1 > this.MaxCheckTableCount)
                {
                    throw new InvalidOperationException(base.GetString(Const.ResourceKeys.MessageBoxText.W_CountOver, this.MaxCheckTableCount));
                }
                // Unlike paste, import never renames: a name that is already in the list rejects
                // the item, and the W_GetPasteNameError text is reused as the message.
                if (m_oCheckTableList.GetNames().Contains(oCheckTable.Name))
                {
                    throw new InvalidOperationException(base.GetString(Const.ResourceKeys.MessageBoxText.W_GetPasteNameError));
                }

                if (this.ImportUndoInfos == null)
                {
                    this.ImportUndoInfos = new ArrayOfUndoObjectInfo();
                }

                // Accepted tables are appended at the end, in the order the dialog delivers them.
                m_oCheckTableList.Add(oCheckTable);

                //Undo/Redo情報
                this.ImportUndoInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, m_oCheckTableList.Count, string.Empty, oCheckTable.Name, null));

                //表示情報更新
                if (InfoView.IsLoaded)
                {
                    // Focus follows each imported table, so the last one ends up focused.
                    InfoView.grdView.SetGridFocus(oCheckTable);
                }
                // UpdateEdit runs for each item, because ImportCheckTable itself does not mark the
                // file.
                MLDesign.Manager.File.UpdateEdit();
            }
            catch (Exception oex)
            {
                // The dialog reads these fields to report that this item failed.
                e.ImportResult = EnumResult.Error;
                e.ErrorMessage = oex.Message;
            }
        }

        //チェックテーブル情報Undo処理本体
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // Handles only the payloads stored under this manager's TypeName, and casts each of
            // them to MyUndoRedoItem. The inverse of each payload goes into oRedoItem so that redo
            // can apply it.
            foreach (MyUndoRedoItem undoRedoItem in oUndoItem.GetFunctionItems(base.TypeName))
            {
                if (undoRedoItem.Type == EnumBufferType.All)
                {
                    // The current list is saved as the redo payload before it is overwritten.
                    oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(m_oCheckTableList));

                    // The stored snapshot is cloned again, so the undo buffer's copy never becomes
                    // a live list entry and could still be restored again.
                    ArrayOfCheckTable oCheckTableList = (undoRedoItem.Data as ArrayOfCheckTable).Clone() as ArrayOfCheckTable;

                    //チェックテーブル情報クリア
                    m_oCheckTableList.Clear();
                    foreach (Common.CheckTable.Data.CheckTable oCheckTable in oCheckTableList)
                    {
                        m_oCheckTableList.Add(oCheckTable);
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }

                }
                else if (undoRedoItem.Type == EnumBufferType.Objects)
                {
                    // Records are undone last-to-first, because each index was recorded after the
                    // earlier steps had run; see the removal example in RemoveCheckTable.
                    ArrayOfUndoObjectInfo oUndoObjectInfos = (undoRedoItem.Data as ArrayOfUndoObjectInfo).Clone();
                    // The inverse records gathered here become the Objects payload of the redo
                    // item.
                    ArrayOfUndoObjectInfo oUndoRedoItems = new ArrayOfUndoObjectInfo();

                    for (int i = oUndoObjectInfos.Count - 1; i >= 0; i--)
                    {
                        UndoObjectInfo oInfo = oUndoObjectInfos[i];

                        if (oInfo.Type == EnumObjectEditType.Add)
                        {
                            //逆情報登録
                            Common.CheckTable.Data.CheckTable tangeting = m_oCheckTableList.GetCheckTable(oInfo.NewCheckTableName);
                            // An added table is found by its recorded name, not by the stored
                            // index, and is then removed; the inverse record keeps a clone of the
                            // table and its position, which redo inserts again.
                            int index = m_oCheckTableList.IndexOf(tangeting);
                            oUndoRedoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, index, tangeting.Name, string.Empty, m_oCheckTableList[index]));

                            m_oCheckTableList.RemoveAt(index);

                        }
                        else if (oInfo.Type == EnumObjectEditType.Edit)
                        {
                            //逆情報登録
                            Common.CheckTable.Data.CheckTable OldTangeting = oInfo.Data;
                            // The table now in the list is found by its new name and replaced by
                            // the snapshot taken before the edit. The inverse swaps the two names
                            // and keeps a clone of the current version for redo.
                            Common.CheckTable.Data.CheckTable NewTangeting = m_oCheckTableList.GetCheckTable(oInfo.NewCheckTableName);
                            int index = m_oCheckTableList.IndexOf(NewTangeting);
                            oUndoRedoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, index, NewTangeting.Name, OldTangeting.Name, m_oCheckTableList[index]));

                            m_oCheckTableList[index] = OldTangeting;

                        }
                        else if (oInfo.Type == EnumObjectEditType.Remove)
                        {
                            //逆情報登録
                            Common.CheckTable.Data.CheckTable oldTangeting = oInfo.Data;
                            // A removed table is put back at the index recorded when it was
                            // removed; the inverse stores its name as NewCheckTableName, which
                            // redo uses to find it.
                            m_oCheckTableList.Insert(oInfo.Index, oldTangeting);
                            oUndoRedoItems.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, oInfo.Index, string.Empty, oldTangeting.Name, null));

                        }
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }

                    oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoRedoItems));
                }
                else if (undoRedoItem.Type == EnumBufferType.Sort)
                {
                    // Sort records are replayed backwards. Each inverse swaps the old and new
                    // order and key, so redo can re-apply the original sort.
                    ArrayOfUndoSortInfo oUndoSortInfos = (undoRedoItem.Data as ArrayOfUndoSortInfo).Clone();
                    ArrayOfUndoSortInfo oUndoRedoSortInfos = new ArrayOfUndoSortInfo();

                    for (int i = oUndoSortInfos.Count - 1; i >= 0; i--)
                    {
                        UndoSortInfo oInfo = oUndoSortInfos[i];

                        //逆ソート情報登録
                        oUndoRedoSortInfos.Add(UndoSortInfo.Create(oInfo.NewSortOrder, oInfo.NewSortKey, oInfo.OldSortOrder, oInfo.OldSortKey, null));

                        //ソート実行
                        string sMessage = string.Empty;
                        // A None order is rebuilt from the saved names, each looked up with
                        // GetCheckTable; any other order is produced again by SortExecute with the
                        // old key and direction.
                        if (oInfo.OldSortOrder == EnumSortOrder.None)
                        {
                            List<Common.CheckTable.Data.CheckTable> sortData = new List<Common.CheckTable.Data.CheckTable>();
                            foreach (string oRuleName in oInfo.NonSortedCheckTableNames)
                            {
                                sortData.Add(m_oCheckTableList.GetCheckTable(oRuleName));
                            }
                            this.m_oCheckTableList.Sort(sortData, out sMessage);
                        }
                        else
                        {
                            bool bIsOrder = (oInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false;
                            this.SortExecute(bIsOrder, oInfo.OldSortKey, out sMessage);
                        }

                        //ソート状態表示
                        if (InfoView != null)
                        {
                            // The view's sort indicator is set to the restored order and key.
                            InfoView.SetMlSortSymbol(oInfo.OldSortOrder, oInfo.OldSortKey);
                        }
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }

                    // The inverse sort records become the redo payload.
                    oRedoItem.SetBufferItems(base.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoRedoSortInfos));
                }
            }
        }

        //チェックテーブル情報Redo処理本体
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            // Applies the inverse payloads written by UndoRedo_Undo, again walking each list from
            // the end.
            foreach (MyUndoRedoItem redoRedoItem in oBufferItem.GetFunctionItems(base.TypeName))
            {
                if (redoRedoItem.Type == EnumBufferType.All)
                {
                    // For the All payload, the list contents are replaced by the payload's own
                    // entries, without cloning them.
                    ArrayOfCheckTable oCheckTableList = redoRedoItem.Data as ArrayOfCheckTable;

                    //チェックテーブル情報クリア

                    m_oCheckTableList.Clear();
                    foreach (Common.CheckTable.Data.CheckTable oCheckTable in oCheckTableList)
                    {
                        m_oCheckTableList.Add(oCheckTable);
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
                else if (redoRedoItem.Type == EnumBufferType.Objects)
                {
                    // The records here are the inverses built during undo, so their names and
                    // indexes describe the state that undo left behind.
                    ArrayOfUndoObjectInfo oUndoObjectInfos = redoRedoItem.Data as ArrayOfUndoObjectInfo;
                    for (int i = oUndoObjectInfos.Count - 1; i >= 0; i--)
                    {
                        UndoObjectInfo oInfo = oUndoObjectInfos[i];

                        if (oInfo.Type == EnumObjectEditType.Add)
                        {
                            Common.CheckTable.Data.CheckTable oCheckTable = oInfo.Data;

                            // Puts the table removed by undo back at the position it had before.
                            m_oCheckTableList.Insert(oInfo.Index, oCheckTable);

                        }
                        else if (oInfo.Type == EnumObjectEditType.Edit)
                        {
                            Common.CheckTable.Data.CheckTable targetCheckTable = oInfo.Data;
                            // The table is found by the name that undo restored, and is replaced
                            // by the edited version stored in Data.
                            Common.CheckTable.Data.CheckTable oCheckTable = m_oCheckTableList.GetCheckTable(oInfo.NewCheckTableName);

                            int index = m_oCheckTableList.IndexOf(oCheckTable);

                            m_oCheckTableList[index] = targetCheckTable;
                        }
                        else if (oInfo.Type == EnumObjectEditType.Remove)
                        {
                            // Finds the table that undo re-inserted by the name undo stored, and
                            // removes it again.
                            Common.CheckTable.Data.CheckTable oCheckTable = m_oCheckTableList.GetCheckTable(oInfo.NewCheckTableName);
                            m_oCheckTableList.Remove(oCheckTable);
                        }
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
                else if (redoRedoItem.Type == EnumBufferType.Sort)
                {
                    ArrayOfUndoSortInfo oUndoSortInfos = redoRedoItem.Data as ArrayOfUndoSortInfo;
                    for (int i = oUndoSortInfos.Count - 1; i >= 0; i--)
                    {
                        UndoSortInfo oInfo = oUndoSortInfos[i];

                        //逆ソート情報登録
                        List<string> oNonSortedCheckTableNames = null;
                        if (oInfo.NewSortOrder == EnumSortOrder.None)         //変更前が「ユーザ指定」
                        {
                            oNonSortedCheckTableNames = m_oCheckTableList.GetNames();
                        }
                        oUndoSortInfos.Add(UndoSortInfo.Create(oInfo.NewSortOrder, oInfo.NewSortKey, oInfo.OldSortOrder, oInfo.OldSortKey, oNonSortedCheckTableNames));

                        //ソート実行
                        string sMessage = string.Empty;
                        // OldSortOrder here holds the order of the original sort, because undo
                        // swapped the pairs. SortCheckTableList never lets that order be None, so
                        // a fresh sort reproduces it.
                        bool bIsOrder = (oInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false;
                        this.SortExecute(bIsOrder, oInfo.OldSortKey, out sMessage);


                        //ソート状態表示
                        if (InfoView != null)
                        {
                            // The view's sort indicator is set to the order being re-applied.
                            InfoView.SetMlSortSymbol(oInfo.OldSortOrder, oInfo.OldSortKey);
                        }
                    }

                    //表示情報更新
                    if (InfoView != null)
                    {
                        InfoView.Refresh();
                    }
                }
            }
            return;
        }
        #endregion
    }
}
