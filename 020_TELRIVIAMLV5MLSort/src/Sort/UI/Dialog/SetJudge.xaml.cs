/*
 * Runs a WPF dialog that edits one LayoutJudgeInfo, which holds a compatibility flag, a list of
 * judge items shown in setJudgeItem, and a list of judge values shown in setLayoutJudgeItem.
 * Routed commands, including those raised by the key handlers, go to whichever child grid the two
 * focus flags point at. Ok marks the dialog result before it closes the window. Undo works in two
 * phases: Backup methods queue before-images in four pending lists, and Commit wraps the queued
 * lists into one BufferItem, registers it with the DialogUndoRedoManager and empties the lists.
 * Undo and Redo replay those records against MyData while m_bUndoRedoRun blocks new recording, and
 * each undo step writes matching redo records into the redo item it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Sort;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.Sort.UI.Controls;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    /// <summary>
    /// SetJudge.xaml の相互作用ロジック
    /// </summary>
    public partial class SetJudge : ThemedWindowBase, IDialogUndoRedo
    {
        #region 定数 ************************************

        /// <summary>
        /// Resource key names passed to GetString to fetch the localized window title, the grid
        /// header names used inside prompts, and the message box texts.
        /// </summary>
        private struct Const
        {
            #region ResourceKeys

            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                public struct Header
                {
                    public const string ExpJudgeValue = "ExpJudgeValue.Header";
                    public const string GrpLayJudgeValue = "GrpLayJudgeValue.Header";

                }

                /// <summary>
                /// Q_RemoveSingle is formatted with the target header only, Q_RemoveMultiple with
                /// the count and then the target header, and Q_CancelDialog and Q_BothRemove take
                /// no arguments.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string Q_BothRemove = "MessageBoxText.Q_BothRemove";
                    public const string Q_RemoveSingle = "MessageBoxText.Q_RemoveSingle";
                    public const string Q_RemoveMultiple = "MessageBoxText.Q_RemoveMultiple";

                    public const string Q_CancelDialog = "MessageBoxText.Q_CancelDialog";
                }
            }

            #endregion

        }

        #endregion

        #region Command プロパティ/フィールド ***********

        // Undo Command
        public static RoutedCommand UndoCommand = new RoutedCommand();

        // Redo Command
        public static RoutedCommand RedoCommand = new RoutedCommand();

        // Insert Command
        public static RoutedCommand InsertCommand = new RoutedCommand();

        // Cut Command
        public static RoutedCommand CutCommand = new RoutedCommand();

        // Copy Command
        public static RoutedCommand CopyCommand = new RoutedCommand();

        // Paste Command
        public static RoutedCommand PasteCommand = new RoutedCommand();

        // Delete Command
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        // Search Command
        public static RoutedCommand SearchCommand = new RoutedCommand();

        // SearchPrev Command
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();

        // SearchNext Command
        public static RoutedCommand SearchNextCommand = new RoutedCommand();

        // ShowChange Command
        public static RoutedCommand ShowChangeCommand = new RoutedCommand();

        // MoveUp Command
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        // MoveDown Command
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        // UnUse Command
        public static RoutedCommand UnUseCommand = new RoutedCommand();

        // Test Command
        public static RoutedCommand TestCommand = new RoutedCommand();

        // Ok Command
        public static RoutedCommand OkCommand = new RoutedCommand();

        // Cancel Command
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region Data プロパティ/フィールド ***********

        /// <summary>
        /// Backing field for MyData; it stays null until Loaded assigns the DataContext or MyData
        /// is first read.
        /// </summary>
        private TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeInfo m_oLayoutJudgeInfo = null;
        /// <summary>
        /// The getter creates an empty LayoutJudgeInfo whenever the field is null, so it never
        /// returns null and every "MyData != null" test in this class passes. If Loaded stores null
        /// because the DataContext is not a LayoutJudgeInfo, the next read yields a fresh empty
        /// instance, and the child grids bind to that instance.
        /// </summary>
        public TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeInfo MyData
        {
            get
            {
                // DataContentがNoneをあらわす。
                if (m_oLayoutJudgeInfo == null)
                {
                    m_oLayoutJudgeInfo = new TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeInfo();
                }
                return m_oLayoutJudgeInfo;
            }
            set
            {
                m_oLayoutJudgeInfo = value;
            }
        }

        #endregion

        #region フォーカス移動用プロパティ ***********

        // IsFocusJudgeItems
        public bool IsFocusJudgeItems { get; set; }

        // IsFocusLayoutJudgeItems
        public bool IsFocusLayoutJudgeItems { get; set; }

        #endregion

        #region Undo/Redo 用メンバ変数 プロパティ ***********

        /// <summary>アンドゥ/リドゥマネージャを取得、または設定します。</summary>
        /// <value>アンドゥ/リドゥマネージャ。</value>
        private DialogUndoRedoManager m_oDialogUndoRedoManager = null;
        /// <summary>
        /// All Backup and Commit methods do nothing while this is null. The command handlers and
        /// Undo/Redo CanExecute read it without a null check, so it must be assigned before those
        /// commands are queried.
        /// </summary>
        public DialogUndoRedoManager DialogUndoRedoManager
        {
            get
            {
                return m_oDialogUndoRedoManager;
            }
            set
            {
                m_oDialogUndoRedoManager = value;

                // Hands this dialog to the manager, which gives it a reference back to the object
                // whose Undo and Redo it drives.
                if (m_oDialogUndoRedoManager != null)
                {
                    // アンドゥ/リドゥマネージャがセットされた場合は
                    // ダイアログのインスタンスをセットする。
                    m_oDialogUndoRedoManager.Dialog = this;
                }
            }
        }

        #endregion

        #region フィールド ***********

        #region 比較有効 アンドゥ用フィールド

        /// <summary>
        /// Before-image of the compatibility flag, captured when the flag is about to change.
        /// </summary>
        private class UndoCompatibleInfo
        {
            public bool IsJudgeCompatible { get; set; }

            public UndoCompatibleInfo Clone()
            {
                UndoCompatibleInfo info = new UndoCompatibleInfo();
                info.IsJudgeCompatible = this.IsJudgeCompatible;

                return info;
            }

            public static UndoCompatibleInfo Create(bool bIsJudgeCompatible)
            {
                UndoCompatibleInfo info = new UndoCompatibleInfo();

                info.IsJudgeCompatible = bIsJudgeCompatible;

                return info;
            }
        }

        /// <summary>
        /// Clone copies each record through its own Clone, so the new list shares no record objects
        /// with the source.
        /// </summary>
        private class ArrayOfUndoCompatibleInfo : List<UndoCompatibleInfo>
        {
            public ArrayOfUndoCompatibleInfo Clone()
            {
                ArrayOfUndoCompatibleInfo oInfos = new ArrayOfUndoCompatibleInfo();

                foreach (UndoCompatibleInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }

                return oInfos;
            }
        }

        /// <summary>
        /// Flag records queued between Compatible_Updating and Commit; Commit replaces this list
        /// with a new empty one.
        /// </summary>
        private ArrayOfUndoCompatibleInfo m_oUndoCompatibleInfos = new ArrayOfUndoCompatibleInfo();

        #endregion

        #region 判定アイテム アンドゥ用フィールド

        /// <summary>
        /// One judge item change: the edit type, the position in MyData.JudgeItems, and a copy of
        /// the item as it was.
        /// </summary>
        private class UndoJudgeItemInfo
        {
            public EnumObjectEditType Type { get; set; }
            public TELRIVIA.MLV5.Common.Sort.Data.JudgeItem JudgeItem { get; set; }
            public int Index { get; set; }

            public UndoJudgeItemInfo Clone()
            {
                UndoJudgeItemInfo info = new UndoJudgeItemInfo();

                info.Type = this.Type;
                info.Index = this.Index;

                if (this.JudgeItem != null)
                {
                    info.JudgeItem = this.JudgeItem.Clone() as TELRIVIA.MLV5.Common.Sort.Data.JudgeItem;
                }
                else
                {
                    info.JudgeItem = null;
                }

                return info;
            }

            /// <summary>
            /// The item is cloned at capture time so that later edits to the live object cannot
            /// alter the recorded before-image; a null item stays null.
            /// </summary>
            public static UndoJudgeItemInfo Create(EnumObjectEditType eType, int nIndex, TELRIVIA.MLV5.Common.Sort.Data.JudgeItem oJudgeItem)
            {
                UndoJudgeItemInfo info = new UndoJudgeItemInfo();
                info.Type = eType;
                info.Index = nIndex;

                if (oJudgeItem != null)
                {
                    info.JudgeItem = oJudgeItem.Clone() as TELRIVIA.MLV5.Common.Sort.Data.JudgeItem;
                }
                else
                {
                    info.JudgeItem = null;
                }

                return info;
            }
        }

        /// <summary>
        /// Clone copies each record, and each record clones its judge item, so the result is a deep
        /// copy.
        /// </summary>
        private class ArrayOfUndoJudgeItemInfo : List<UndoJudgeItemInfo>
        {
            public ArrayOfUndoJudgeItemInfo Clone()
            {
                ArrayOfUndoJudgeItemInfo oInfos = new ArrayOfUndoJudgeItemInfo();

                foreach (UndoJudgeItemInfo oInfo in this)
                {
                    oInfos.Add(oInfo.Clone());
                }

                return oInfos;
            }
        }

        // 判定アイテム アンドゥ用Infos
        private ArrayOfUndoJudgeItemInfo m_oUndoJudgeItemInfos = new ArrayOfUndoJudgeItemInfo();

        #endregion

        #region 判定結果値 アンドゥ用フィールド

        /// <summary>
        /// One judge value row change. In undo records the row is the previous content for Edit and
        /// the removed row for Remove, and it is not read for Add. In redo records the row is what
        /// Redo inserts or writes back.
        /// </summary>
        private class UndoDataRowItemInfo
        {
            public EnumObjectEditType Type { get; set; }
            public TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue DataRowItem { get; set; }
            public int Index { get; set; }

            public UndoDataRowItemInfo Clone()
            {
                UndoDataRowItemInfo info = new UndoDataRowItemInfo();

                info.Type = this.Type;
                info.Index = this.Index;

                if (this.DataRowItem != null)
                {
                    info.DataRowItem = this.DataRowItem.Clone() as TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue;
                }
                else
                {
                    info.DataRowItem = null;
                }

                return info;
            }

            /// <summary>
            /// Clones the row when it is not null, so the record keeps the row as it was at capture
            /// time.
            /// </summary>
            public static UndoDataRowItemInfo Create(EnumObjectEditType eType, int nIndex, TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem)
            {
                UndoDataRowItemInfo info = new UndoDataRowItemInfo();
                info.Type = eType;
                info.Index = nIndex;

                if (oDataRowItem != null)
                {
                    info.DataRowItem = oDataRowItem.Clone() as TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue;
                }
                else
                {
                    info.DataRowItem = null;
                }

                return info;
            }
        }

        /// <summary>
        /// Deep copy in the same way as the other record lists, used so a replay never works on the
        /// lists held inside a buffer item.
        /// </summary>
        private class ArrayOfUndoDataRowItemInfo : List<UndoDataRowItemInfo>
        {
            public ArrayOfUndoDataRowItemInfo Clone()
            {
                ArrayOfUndoDataRowItemInfo oInfos = new ArrayOfUndoDataRowItemInfo();

                foreach (UndoDataRowItemInfo info in this)
                {
                    oInfos.Add(info.Clone());
                }

                return oInfos;
            }
        }

        // 判定結果値 アンドゥ用フィールド
        private ArrayOfUndoDataRowItemInfo m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();

        #endregion

        #region ソート

        /// <summary>
        /// One sort step: the sort order and key before and after, plus a copy of the unsorted
        /// rows, which is kept only when the old order was None because no sort call can rebuild
        /// that order.
        /// </summary>
        private class UndoSortInfo
        {
            public EnumSortOrder OldSortOrder { get; set; }
            public EnumLayoutJudgeValueColumn OldSortKey { get; set; }
            public EnumSortOrder NewSortOrder { get; set; }
            public EnumLayoutJudgeValueColumn NewSortKey { get; set; }

            public ArrayOfLayoutJudgValue NonSortedData { get; set; }

            public UndoSortInfo Clone()
            {
                UndoSortInfo info = new UndoSortInfo();

                info.OldSortKey = this.OldSortKey;
                info.OldSortOrder = this.OldSortOrder;
                info.NewSortKey = this.NewSortKey;
                info.NewSortOrder = this.NewSortOrder;

                if (this.NonSortedData != null)
                {
                    info.NonSortedData = this.NonSortedData.Clone() as ArrayOfLayoutJudgValue;
                }
                else
                {
                    info.NonSortedData = null;
                }

                return info;
            }

            /// <summary>
            /// NonSortedData is cloned here, so the record holds its own list apart from
            /// MyData.JudgeValues.
            /// </summary>
            public static UndoSortInfo Create(EnumSortOrder eOldSortOrder, EnumLayoutJudgeValueColumn eOldSortKey, EnumSortOrder eNewSortOrder, EnumLayoutJudgeValueColumn eNewSortKey, ArrayOfLayoutJudgValue oNonSortedData)
            {
                UndoSortInfo info = new UndoSortInfo();

                info.OldSortKey = eOldSortKey;
                info.OldSortOrder = eOldSortOrder;

                info.NewSortKey = eNewSortKey;
                info.NewSortOrder = eNewSortOrder;

                if (oNonSortedData != null)
                {
                    info.NonSortedData = oNonSortedData.Clone() as ArrayOfLayoutJudgValue;
                }
                else
                {
                    info.NonSortedData = null;
                }

                return info;
            }
        }

        private class ArrayOfUndoSortInfo : List<UndoSortInfo>
        {
            public ArrayOfUndoSortInfo Clone()
            {
                ArrayOfUndoSortInfo infos = new ArrayOfUndoSortInfo();

                foreach (UndoSortInfo info in this)
                {
                    infos.Add(info.Clone());
                }

                return infos;
            }
        }

        /// <summary>
        /// Holds at most one record, because BackupSortInfo replaces the list before adding to it.
        /// </summary>
        private ArrayOfUndoSortInfo m_oUndoSortInfos = new ArrayOfUndoSortInfo();

        #endregion

        #region MyUndoRedoItem

        /// <summary>Undo/Redoバッファで使用するタイプを列挙します。</summary>
        public enum EnumBufferType
        {
            /// <summary>比較有効</summary>
            Compatible,
            /// <summary>判定アイテム</summary>
            JudgeItem,
            /// <summary>判定結果値</summary>
            DataRowItem,
            /// <summary>ソート</summary>
            Sort
        }

        /// <summary>
        /// Tagged entry stored in a BufferItem under TypeName. Type selects which Execute method
        /// Undo and Redo call, and Data holds the record list of the matching class.
        /// </summary>
        private class MyUndoRedoItem
        {
            public EnumBufferType Type { get; set; }
            public object Data { get; set; }


            /// <summary>
            /// Each overload returns a one-element list holding a tagged clone of the pending
            /// records. This keeps the registered entry apart from the pending list, which Commit
            /// replaces right after.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoCompatibleInfo oUndoCompatibleInfos)
            {
                List<object> oItem = new List<object>();
                MyUndoRedoItem function = new MyUndoRedoItem();

                function.Type = EnumBufferType.Compatible;
                function.Data = oUndoCompatibleInfos.Clone();
                oItem.Add(function);

                return oItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoJudgeItemInfo oUndoJudgeItemInfos)
            {
                List<object> oItem = new List<object>();
                MyUndoRedoItem function = new MyUndoRedoItem();

                function.Type = EnumBufferType.JudgeItem;
                function.Data = oUndoJudgeItemInfos.Clone();
                oItem.Add(function);

                return oItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoDataRowItemInfo oUndoDataRowItemInfos)
            {
                List<object> oItem = new List<object>();
                MyUndoRedoItem function = new MyUndoRedoItem();

                function.Type = EnumBufferType.DataRowItem;
                function.Data = oUndoDataRowItemInfos.Clone();
                oItem.Add(function);

                return oItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoSortInfo oUndoSortInfos)
            {
                List<object> oItem = new List<object>();
                MyUndoRedoItem function = new MyUndoRedoItem();

                function.Type = EnumBufferType.Sort;
                function.Data = oUndoSortInfos.Clone();
                oItem.Add(function);

                return oItem;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Builds the XAML tree first, because the child control setLayoutJudgeItem only exists
        /// after InitializeComponent; then both the window and that control get the localized
        /// title.
        /// </summary>
        public SetJudge()
        {
            this.InitializeComponent();

            this.Title = this.GetString(Const.ResourceKeys.Window.Title);
            this.setLayoutJudgeItem.Title = this.GetString(Const.ResourceKeys.Window.Title);
        }        

        #region Command ハンドラ ***********

        #region 共通メソッド

        /// <summary>
        /// Closes every popup of the bar manager, so a context menu that started a command does not
        /// stay open while the command runs.
        /// </summary>
        private void CloseContextMenu()
        {
            this.dxbManager.CloseAllPopups();
        }

        #endregion

        // Undo Command
        private void UndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //フォーカスを消さないと、UndoしたものがGridに反映されない
            this.Focus();
            // The undo manager calls back into Undo on this dialog with the buffer items that
            // Commit registered.
            this.DialogUndoRedoManager.UndoRedo.DoUndo();
            CloseContextMenu();
        }

        private void UndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables Undo only when the manager's buffer reports something to undo.
            e.CanExecute = this.DialogUndoRedoManager.UndoRedo.CanUndo;
        }

        // Redo Command
        private void RedoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //フォーカスを消さないと、UndoしたものがGridに反映されない
            this.Focus();
            this.DialogUndoRedoManager.UndoRedo.DoRedo();
            CloseContextMenu();
        }

        private void RedoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DialogUndoRedoManager.UndoRedo.CanRedo;
        }

        // Insert Command
        private void InsertCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Insert is forwarded whatever the focus flags say; the layout control decides for
            // itself whether it can run.
            this.setLayoutJudgeItem.InsertCommandExecuted();
        }

        private void InsertCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.setLayoutJudgeItem.InsertCommandCanExecute();
        }

        // Cut Command
        private void CutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            this.setLayoutJudgeItem.CutCommandExecuted();
        }

        private void CutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cut applies only to the judge value grid, so the judge item grid having focus
            // disables it even when the control could cut.
            e.CanExecute = false;

            if (this.IsFocusLayoutJudgeItems && this.setLayoutJudgeItem.CutCommandCanExecute())
            {
                e.CanExecute = true;
            }
        }

        // Copy Command
        private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            if (this.IsFocusLayoutJudgeItems)
            {
                this.setLayoutJudgeItem.CopyCommandExecuted();
            }
        }

        private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the value grid lacks focus, CanExecute keeps its default of false.
            if (this.IsFocusLayoutJudgeItems)
            {
                e.CanExecute = this.setLayoutJudgeItem.CopyCommandCanExecute();
            }
        }

        // Paste Command
        private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            if (this.IsFocusLayoutJudgeItems)
            {
                this.setLayoutJudgeItem.PasteCommandExecuted();
            }
        }

        private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Paste needs both value-grid focus and the control's own consent.
            if (this.IsFocusLayoutJudgeItems && this.setLayoutJudgeItem.PasteCommandCanExecute())
            {
                e.CanExecute = true;
            }
        }

        // Delete Command
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Defaults cover the judge item branch: one item and the judge item header.
            string strTarget = string.Empty;
            int nCount = 1;
            int nDeleteLayoutCount = 0;

            // Called only for its out parameter, the number of value rows the layout control would
            // delete; the bool result is ignored here.
            this.setLayoutJudgeItem.DeleteCommandCanExecute(out nDeleteLayoutCount);

            if (IsFocusLayoutJudgeItems)
            {
                nCount = nDeleteLayoutCount;
                strTarget = this.GetString(Const.ResourceKeys.Header.GrpLayJudgeValue);
            }
            else
            {
                strTarget = this.GetString(Const.ResourceKeys.Header.ExpJudgeValue);
            }

            // With judge-item focus nCount stays 1. With value-grid focus it is the row count, and
            // any value other than 1, including 0, takes the plural prompt. Example: three value
            // rows selected gives Q_RemoveMultiple formatted with 3 and the GrpLayJudgeValue
            // header.
            if (nCount == 1)
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveSingle, strTarget),
                    MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    // Cancel ends the command before anything is deleted or recorded.
                    return;
                }
            }
            else
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.Q_RemoveMultiple, nCount, strTarget),
                    MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // The delete itself is chosen by the same focus flags as the prompt, so the prompt
            // always names the grid that will lose data.
            if (this.IsFocusJudgeItems)
            {
                int nIndex;

                // True means the judge item grid removed an item; nIndex is its former position,
                // passed on to Clear below.
                if (this.setJudgeItem.DeleteCommandExecuted(out nIndex))
                {
                    // nDeleteLayoutCount was taken from the value grid even in this branch; a
                    // positive count leads to the extra question about the result values.
                    if (nDeleteLayoutCount > 0)
                    {
                        if (MessageBoxBase.ShowQuestionLevelMessage(
                            this.GetString(Const.ResourceKeys.MessageBoxText.Q_BothRemove),
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            //結果の値をクリアする
                            this.setLayoutJudgeItem.Clear(nIndex);
                        }
                    }

                    // DeleteJudgeItem packages both the pending judge item records and the pending
                    // value row records, so whatever the delete and the optional Clear queued is
                    // undone as one step.
                    Commit(EnumOperationType.DeleteJudgeItem);
                }
            }
            else if (this.IsFocusLayoutJudgeItems)
            {
                // The value grid branch delegates the whole delete to the control and does not
                // call Commit here.
                this.setLayoutJudgeItem.DeleteCommandExecuted();
            }
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.IsFocusJudgeItems)
            {
                // With neither focus flag set, Delete stays disabled.
                e.CanExecute = this.setJudgeItem.DeleteCommandCanExecute();
            }
            else if (this.IsFocusLayoutJudgeItems)
            {
                int nCount;

                // nCount is not needed here; only the bool answer matters.
                e.CanExecute = this.setLayoutJudgeItem.DeleteCommandCanExecute(out nCount);
            }
        }

        // Search Command
        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Focuses the editor of the first link of the search bar item, if the item has been
            // placed on a bar; with no links nothing happens.
            if (this.beiSearchEdit.Links != null && this.beiSearchEdit.Links.Count > 0)
            {
                if (this.beiSearchEdit.Links[0] != null)
                {
                    (this.beiSearchEdit.Links[0] as DevExpress.Xpf.Bars.BarEditItemLink).Editor.Focus();
                }
            }
        }

        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // SearchPrev Command
        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // EditValue.ToString is safe to call here only because SearchPrevCommandCanExecute
            // requires a non-null EditValue.
            this.setLayoutJudgeItem.SearchPrevCommandExecuted(this.beiSearchEdit.EditValue.ToString());
        }

        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // MyData is never null because of its getter, so the real conditions are a non-empty
            // judge value list and a non-null search value.
            if (this.MyData != null && this.MyData.JudgeValues != null && this.MyData.JudgeValues.Count != 0)
            {
                if (this.beiSearchEdit.EditValue != null)
                {
                    e.CanExecute = true;
                }
            }
        }

        // SearchNext Command
        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Same search text handling as SearchPrev, only the direction differs.
            this.setLayoutJudgeItem.SearchNextCommandExecuted(this.beiSearchEdit.EditValue.ToString());
        }

        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData != null && this.MyData.JudgeValues != null && this.MyData.JudgeValues.Count != 0)
            {
                if (this.beiSearchEdit.EditValue != null)
                {
                    e.CanExecute = true;
                }
            }
        }

        // ShowChange Command
        private void ShowChangeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            this.setLayoutJudgeItem.ShowChangeCommandExecuted();
        }

        private void ShowChangeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.setLayoutJudgeItem.ShowChangeCommandCanExecute();
        }

        // MoveUp Command
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            int nSourceIndex;
            int nTargetIndex;

            // True means the judge item grid moved an item; the out values are its old and new
            // positions.
            if (this.setJudgeItem.MoveUpCommandExecuted(out nSourceIndex, out nTargetIndex))
            {
                // The value grid receives the same source and target indexes so it can apply the
                // matching move to its columns.
                this.setLayoutJudgeItem.MoveJudgeItemCommandExecuted(nSourceIndex, nTargetIndex);
            }
        }

        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Moving needs judge-item focus and an item that can move up.
            if (this.IsFocusJudgeItems && this.setJudgeItem.MoveUpCommandCanExecute())
            {
                e.CanExecute = true;
            }
        }

        // MoveDown Command
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            int nSourceIndex;
            int nTargetIndex;

            if (this.setJudgeItem.MoveDownCommandExecuted(out nSourceIndex, out nTargetIndex))
            {
                this.setLayoutJudgeItem.MoveJudgeItemCommandExecuted(nSourceIndex, nTargetIndex);
            }
        }

        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Same gate as MoveUp, checked against the lower end instead.
            if (this.IsFocusJudgeItems && this.setJudgeItem.MoveDownCommandCanExecute())
            {
                e.CanExecute = true;
            }
        }

        // UnUse Command
        private void UnUseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            //フォーカスを消さないと、削除したものがGridに反映されない
            this.Focus();

            // Builds a new list holding only the non-null rows, so the null row kept in
            // JudgeValues for the grid is not passed on.
            ArrayOfLayoutJudgValue oLayoutJudgValue = new ArrayOfLayoutJudgValue();

            for (int i = 0; i < this.MyData.JudgeValues.Count; i++)
            {
                if (this.MyData.JudgeValues[i] != null)
                {
                    oLayoutJudgValue.Add(this.MyData.JudgeValues[i]);
                }
            }

            // The filtered rows go to the Sort manager's UnusedLayout; this dialog records no undo
            // step for it.
            TELRIVIA.MLV5.MLSort.Manager.Sort.UnusedLayout(oLayoutJudgValue);
        }

        private void UnUseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Compatible Updating
        private void Compatible_Updating(object sender, EventArgs e)
        {
            // Cannot be true because the MyData getter creates an instance when empty.
            if (this.MyData == null)
            {
                return;
            }

            // 切替前のデータを保持
            BackupCompatible(MyData.IsJudgeCompatible);
        }

        // Compatible Updated
        private void Compatible_Updated(object sender, EventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // Paired with Compatible_Updating: the old flag is queued before the change and
            // packaged here after it, giving one undo step per flag change.
            Commit(EnumOperationType.Compatible);
        }

        // Test Command
        private void TestCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            //フォーカスを消さないと、テストしたものがGridに反映されない
            this.Focus();

            // Builds a separate LayoutJudgeInfo for the test so TestJudge does not receive the
            // dialog's own info object.
            LayoutJudgeInfo oLayoutJudgeInfo = new LayoutJudgeInfo();
            oLayoutJudgeInfo.IsJudgeCompatible = this.MyData.IsJudgeCompatible;
            // JudgeItems are cloned, while the values list below is a new list filled with the
            // existing non-null entries.
            oLayoutJudgeInfo.JudgeItems = this.MyData.JudgeItems.Clone() as ArrayOfJudgeItem;


            ArrayOfLayoutJudgValue oLayoutJudgValue = new ArrayOfLayoutJudgValue();

            for (int i = 0; i < this.MyData.JudgeValues.Count; i++)
            {
                if (this.MyData.JudgeValues[i] != null)
                {
                    oLayoutJudgValue.Add(this.MyData.JudgeValues[i]);
                }
            }

            oLayoutJudgeInfo.JudgeValues = oLayoutJudgValue;

            // Hands the assembled info to the Sort manager's TestJudge.
            TELRIVIA.MLV5.MLSort.Manager.Sort.TestJudge(oLayoutJudgeInfo);
        }

        private void TestCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // OkCommand
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            //フォーカスを消さないと、変更即決にできない
            this.Focus();
            // Lets the value grid finish its pending edits before the result is set; the Focus
            // call above moves focus out of any active cell first.
            this.setLayoutJudgeItem.OKCommand();

            // DialogResult is set to true before Close, which makes ThemedWindowBase_Closing skip
            // the cancel confirmation.
            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        #region e.Handled を簡単に説明

        /// <summary>
        /// e.Handled ＝ True
        ///      このイベントのフローはここで終了です。
        /// 　　（今発生させたイベントはもう上位に通知しない。）
        /// 　　に変更するの意味です。
        /// 
        /// e.Handled ＝ False
        ///         このイベントのフローは上位に渡すの意味です。
        /// 　　（今発生させたイベントを上位に通知する。）
        /// 　　に変更するの意味です。
        /// </summary>
        #endregion

        #region プレビューキーダウン ***********

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext that is not a LayoutJudgeInfo stores null, and the MyData getter then
            // supplies an empty instance for the lines below.
            this.MyData = this.DataContext as LayoutJudgeInfo;

            // The judge item grid gets only the item list, while the value control gets the whole
            // info, since it works with items, values and the flag together.
            this.setJudgeItem.DataContext = this.MyData.JudgeItems;
            this.setLayoutJudgeItem.DataContext = this.MyData;

            // Starting focus on the judge item grid fires gridItems_GotFocus, which sets
            // IsFocusJudgeItems.
            this.setJudgeItem.Focus();
        }

        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches both children from the edited data when the window unloads.
            this.setJudgeItem.DataContext = null;
            this.setLayoutJudgeItem.DataContext = null;
        }

        /// <summary>
        /// Keeps the two focus flags mutually exclusive: the grid that gains focus sets its flag
        /// and clears the other. Focus moving anywhere else leaves both flags as they were, so the
        /// command gates keep pointing at the last grid used.
        /// </summary>
        private void gridItems_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is SetJudgeItem)
            {
                if (this.IsFocusJudgeItems == false)
                {
                    this.IsFocusJudgeItems = true;
                }

                if (this.IsFocusLayoutJudgeItems)
                {
                    this.IsFocusLayoutJudgeItems = false;
                }
            }
            else if (sender is SetLayoutJudgeValue)
            {
                if (this.IsFocusLayoutJudgeItems == false)
                {
                    this.IsFocusLayoutJudgeItems = true;
                }

                if (this.IsFocusJudgeItems)
                {
                    this.IsFocusJudgeItems = false;
                }
            }
        }

        //Ctrl + Z の動作を UndoCommand に変更させる
        //Ctrl + Y の動作を RedoCommand に変更させる

        private void ThemedWindowBase_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+Z runs the routed UndoCommand, and marking the key handled keeps child controls
            // from applying their own undo.
            if (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // The sender is passed as the command parameter and the window as the target, so
                // the window's UndoCommand binding handles it.
                UndoCommand.Execute(sender, this);
                e.Handled = true;
            }

            if (e.Key == Key.Y && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Ctrl+Y is mapped to RedoCommand in the same way as Ctrl+Z above.
                RedoCommand.Execute(sender, this);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Maps clipboard keys and Delete inside the value control onto this dialog's routed
        /// commands, so the dialog's gates, prompts and undo recording apply.
        /// </summary>
        private void setLayoutJudgeItem_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // セル編集モードでは親の編集処理を動作させる。
                if (this.setLayoutJudgeItem.grdView.ActiveEditor != null)
                {
                    // Returning without setting Handled leaves the key to the active cell editor,
                    // which then copies its own text.
                    return;
                }

                // Raised with the value control as target; the handler decides from
                // IsFocusLayoutJudgeItems whether to copy.
                CopyCommand.Execute(null, this.setLayoutJudgeItem);
                e.Handled = true;

                return;
            }

            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // セル編集モードでは親の編集処理を動作させる。
                if (this.setLayoutJudgeItem.grdView.ActiveEditor != null)
                {
                    return;
                }

                // Same editor check as Ctrl+C; outside cell editing, paste goes through
                // PasteCommand.
                PasteCommand.Execute(null, this.setLayoutJudgeItem);
                e.Handled = true;

                return;
            }

            if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // セル編集モードでは親の編集処理を動作させる。
                if (this.setLayoutJudgeItem.grdView.ActiveEditor != null)
                {
                    return;
                }

                // Cut follows the same rule as copy and paste.
                CutCommand.Execute(null, this.setLayoutJudgeItem);
                e.Handled = true;
                return;
            }

            // Delete can arrive here while either grid has focus, so each grid's own active editor
            // is checked against its own focus flag.
            if (e.Key == Key.Delete)
            {
                // セル編集モードでは親の編集処理を動作させる。
                // ただし、判定アイテムの編集中はこちらのDeleteを処理する。
                if (this.IsFocusLayoutJudgeItems &&
                    this.setLayoutJudgeItem.grdView.ActiveEditor != null)
                {
                    return;
                }

                // An open editor in the judge item table also keeps the key for that editor.
                if (this.IsFocusJudgeItems &&
                    this.setJudgeItem.dxgTable.ActiveEditor != null)
                {
                    return;
                }

                // The target is the value control, but DeleteCommandExecuted chooses what to
                // delete from the focus flags, not from the target.
                DeleteCommand.Execute(null, this.setLayoutJudgeItem);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Only Delete is redirected from the judge item grid; other keys keep their default
        /// handling.
        /// </summary>
        private void setJudgeItem_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // セル編集モードでは親の編集処理を動作させる。
                if (this.setJudgeItem.dxgTable.ActiveEditor != null)
                {
                    return;
                }

                // Raised with the judge item control as target and the key marked handled, so the
                // grid does not delete by itself.
                DeleteCommand.Execute(null, this.setJudgeItem);
                e.Handled = true;
                return;
            }
        }

        #endregion

        /// <summary>
        /// クライアント領域が閉じようとしている時の処理
        /// </summary>
        /// <param name="e"></param>
        private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close that is not the Ok path, including the window close button, asks for
            // confirmation first.
            if (this.DialogResult != true)
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.Q_CancelDialog),
                    MessageBoxButton.YesNo, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    // No is the default button and answering No keeps the window open; Yes lets it
                    // close with edits dropped.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Shows the help topic identified by this window's HelpId.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //ヘルプ表示
                TELRIVIA.MLV5.MLSort.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Any exception from the help call goes to HandleException instead of escaping the
                // click handler.
                this.HandleException(ex, true);
            }
        }

        #region Undo/Redo 処理 ***********


        /// <summary>
        /// The four Init methods replace each pending list with a new empty one instead of clearing
        /// it.
        /// </summary>
        private void InitUndoCompatible()
        {
            m_oUndoCompatibleInfos = new ArrayOfUndoCompatibleInfo();
        }

        private void InitUndoJudgeItem()
        {
            m_oUndoJudgeItemInfos = new ArrayOfUndoJudgeItemInfo();
        }

        private void InitUndoDataRowItem()
        {
            m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
        }

        private void InitUndoSort()
        {
            m_oUndoSortInfos = new ArrayOfUndoSortInfo();
        }

        /// <summary>
        /// Queues the flag value from before a change. Nothing is queued while a replay runs, so
        /// applying an undo does not record itself, and nothing is queued when no manager is set.
        /// </summary>
        public void BackupCompatible(bool bIsJudgeCompatible)
        {
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoCompatibleInfos.Add(UndoCompatibleInfo.Create(bIsJudgeCompatible));
            }
        }

        /// <summary>
        /// Queues a judge item before-image; called from outside this class, since nothing here
        /// calls it.
        /// </summary>
        public void BackupJudgeItem(EnumObjectEditType eEditType, int nIndex, TELRIVIA.MLV5.Common.Sort.Data.JudgeItem oJudgeItem)
        {
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoJudgeItemInfos.Add(UndoJudgeItemInfo.Create(eEditType, nIndex, oJudgeItem));
            }
        }

        /// <summary>
        /// Queues a value row record; Commit with DeleteJudgeItem, JudgeValueOnly or
        /// EditJudgeItem-free defaults packages these.
        /// </summary>
        public void BackupDataRowItem(EnumObjectEditType eEditType, int nIndex, TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem)
        {
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(eEditType, nIndex, oDataRowItem));
            }
        }

        /// <summary>
        /// Records one sort step so it can be undone. Example: rows [B, A, C] with no sort, then
        /// ascending by a column, gives Old=None, New=Ascending and NonSortedData=[B, A, C]; undo
        /// restores that list and redo sorts ascending again.
        /// </summary>
        public void BackupSortInfo(EnumSortOrder eOldSortOrder, EnumLayoutJudgeValueColumn eOldKey, EnumSortOrder eNewSortOrder, EnumLayoutJudgeValueColumn eNewKey)
        {
            try
            {
                if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
                {
                    //ソートする前は必ずnull行があれば削除
                    setLayoutJudgeItem.DeleteNullRowFromJudgeValueData();

                    // Starting a new list keeps only this latest sort record until the next
                    // Commit.
                    m_oUndoSortInfos = new ArrayOfUndoSortInfo();

                    ArrayOfLayoutJudgValue oJudgValues = null;

                    //ソートする前のValuesを持っていく必要があるのはソートなしの場合
                    if (eOldSortOrder == EnumSortOrder.None)
                    {
                        // With an old order of Ascending or Descending, undo can sort again by the
                        // old key, so no copy of the rows is stored.
                        oJudgValues = this.MyData.JudgeValues.Clone() as ArrayOfLayoutJudgValue;
                    }

                    m_oUndoSortInfos.Add(UndoSortInfo.Create(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey, oJudgValues));
                }
            }
            finally
            {
                // The null row is restored in finally, even when nothing was recorded or an
                // exception was thrown.
                setLayoutJudgeItem.AddNullRowToJudgeValueData();
            }
        }

        /// <summary>
        /// Turns the pending records for one user operation into a single undo step. It is skipped
        /// during a replay and when no manager is set.
        /// </summary>
        public void Commit(EnumOperationType eOperationType)
        {
            //リドゥを実行された時は、作成しない
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                // TypeName serves both as the buffer's name and as the key, the same key Undo and
                // Redo later pass to GetFunctionItems.
                BufferItem oUndoItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(this.TypeName, this.TypeName);

                switch (eOperationType)
                {
                    case EnumOperationType.Compatible:
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoCompatibleInfos));
                        break;

                    case EnumOperationType.EditJudgeItem:
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoJudgeItemInfos));
                        break;

                    case EnumOperationType.DeleteJudgeItem:
                        // Delete stores two tagged entries under the same key, one for judge item
                        // records and one for value row records.
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoJudgeItemInfos));
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoDataRowItemInfos));
                        break;

                    case EnumOperationType.MoveJudgeItem:
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoJudgeItemInfos));
                        break;

                    case EnumOperationType.SortJudgeValue:
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoSortInfos));
                        break;

                    // JudgeValueOnly, and any other type without a case, packages only the value
                    // row records.
                    default:
                        oUndoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoDataRowItemInfos));
                        break;
                }

                // Registering the step is what lets UndoCommandCanExecute report that undo is
                // available.
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oUndoItem);


                // 初期化
                InitUndoCompatible();
                // All four lists are reset, including those not packaged for this operation type,
                // so stray records cannot leak into a later step.
                InitUndoJudgeItem();
                InitUndoDataRowItem();
                InitUndoSort();
            }
        }


        /// <summary>Undo処理を1回実行します。</summary>
        /// <param name="oUndoInfos">前の状態を格納するアンドゥ情報。</param>
        /// <param name="oRedoItem">現在の状態を格納するバッファアイテム。</param>
        private void ExecuteUndoCompatible(ArrayOfUndoCompatibleInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Applies the flag records from the last one back to the first; before each write it
            // records the current flag as a redo record. Example: one record holding true while
            // the flag is now false gives a redo record holding false and sets the flag to true.
            ArrayOfUndoCompatibleInfo oRedoInfos = new ArrayOfUndoCompatibleInfo();

            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                UndoCompatibleInfo oInfo = oUndoInfos[i];

                oRedoInfos.Add(UndoCompatibleInfo.Create(MyData.IsJudgeCompatible));
                MyData.IsJudgeCompatible = oInfo.IsJudgeCompatible;
            }

            // The redo records join the redo buffer item under the same key that Undo reads.
            oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>Undo処理を1回実行します。</summary>
        /// <param name="oUndoInfos">前の状態を格納するアンドゥ情報。</param>
        /// <param name="oRedoItem">現在の状態を格納するバッファアイテム。</param>
        private void ExecuteUndoJudgeItem(ArrayOfUndoJudgeItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoJudgeItemInfo oRedoInfos = new ArrayOfUndoJudgeItemInfo();

            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                UndoJudgeItemInfo oInfo = oUndoInfos[i];

                // Only Edit records change JudgeItems; Add and Remove records pass through without
                // a change and without a redo record.
                switch (oInfo.Type)
                {
                    case EnumObjectEditType.Add:
                        {
                            break;
                        }
                    case EnumObjectEditType.Edit:
                        {
                            // The current item is captured first so that redo can write it back.
                            TELRIVIA.MLV5.Common.Sort.Data.JudgeItem oJudgeItem = MyData.JudgeItems[oInfo.Index];

                            oRedoInfos.Add(UndoJudgeItemInfo.Create(EnumObjectEditType.Edit, oInfo.Index, oJudgeItem));

                            MyData.JudgeItems[oInfo.Index] = oInfo.JudgeItem;
                            break;
                        }

                    case EnumObjectEditType.Remove:
                        {
                            break;
                        }
                }
            }

            oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>Undo処理を1回実行します。</summary>
        /// <param name="oUndoInfos">前の状態を格納するアンドゥ情報。</param>
        /// <param name="oRedoItem">現在の状態を格納するバッファアイテム。</param>
        private void ExecuteUndoDataRowItem(ArrayOfUndoDataRowItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Replays value row records in reverse capture order, so indexes match the list state
            // that existed when each record was made.
            ArrayOfUndoDataRowItemInfo oRedoInfos = new ArrayOfUndoDataRowItemInfo();

            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                UndoDataRowItemInfo oInfo = oUndoInfos[i];

                switch (oInfo.Type)
                {
                    // Undoing an add removes the row at that index; the removed row goes into the
                    // redo record so redo can insert it again.
                    case EnumObjectEditType.Add:
                        {
                            int nIndex = oInfo.Index;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem = MyData.JudgeValues[nIndex];

                            oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nIndex, oDataRowItem));

                            MyData.JudgeValues.RemoveAt(nIndex);
                            break;
                        }
                    // Swaps the recorded previous row back in and keeps the current row for redo.
                    case EnumObjectEditType.Edit:
                        {
                            int nIndex = oInfo.Index;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem = oInfo.DataRowItem;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oRedoItemInfo = MyData.JudgeValues[nIndex];

                            oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Edit, nIndex, oRedoItemInfo));

                            MyData.JudgeValues[nIndex] = oDataRowItem;
                            break;
                        }

                    //行を消したら、元に戻すように
                    case EnumObjectEditType.Remove:
                        {
                            // Undoing a removal inserts the recorded row back at its former index.
                            int nIndex = oInfo.Index;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem = oInfo.DataRowItem;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oRedoItemInfo = null;

                            // The redo record carries no row, because redoing a removal needs only
                            // the index.
                            oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Remove, nIndex, oRedoItemInfo));

                            MyData.JudgeValues.Insert(nIndex, oDataRowItem);

                            break;
                        }
                }
            }

            oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>Undo処理を1回実行します。</summary>
        /// <param name="oUndoInfos">前の状態を格納するアンドゥ情報。</param>
        /// <param name="oRedoItem">現在の状態を格納するバッファアイテム。</param>
        private void ExecuteUndoSort(ArrayOfUndoSortInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Restores the sort order that was in place before the recorded sort.
            ArrayOfUndoSortInfo oRedoInfos = new ArrayOfUndoSortInfo();

            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                UndoSortInfo oUndoInfo = oUndoInfos[i];

                // The redo record keeps both orders and keys but no row copy, since redo always
                // sorts by the new key.
                oRedoInfos.Add(UndoSortInfo.Create(oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey, oUndoInfo.NewSortOrder, oUndoInfo.NewSortKey, null));

                // Ascending and Descending are rebuilt by sorting again on the old key.
                if (oUndoInfo.OldSortOrder != EnumSortOrder.None)
                {
                    bool bAsc;
                    if (oUndoInfo.OldSortOrder == EnumSortOrder.Ascending)
                    {
                        bAsc = true;
                    }
                    else
                    {
                        bAsc = false;
                    }

                    string strError;
                    // The error text returned by SortExecute is not used.
                    setLayoutJudgeItem.SortExecute(bAsc, oUndoInfo.OldSortKey, out strError);
                }
                else
                {
                    //ソートなしは一時保管しているもので元に戻す
                    if (oUndoInfo.NonSortedData != null)
                    {
                        (this.setLayoutJudgeItem.DataContext as LayoutJudgeInfo).JudgeValues = oUndoInfo.NonSortedData;
                        // After Loaded, the control's DataContext is MyData, so both assignments
                        // normally reach the same LayoutJudgeInfo.
                        this.MyData.JudgeValues = oUndoInfo.NonSortedData;
                    }
                }

                //ユーザーがグリッド上のヘッダ（ソートボタン）を押すことで心理的に列幅がかわる可能性を排除するため自分でソートした場合は
                //ソートマークを設定する。

                if (this.setLayoutJudgeItem.grdView.IsLoaded)
                {
                    // The grid's sort marker is set only once the grid view is loaded.
                    this.setLayoutJudgeItem.SetMlSortSymbol(oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey);
                }
            }

            oRedoItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>Redo処理を1回実行します。</summary>
        /// <param name="oRedoInfos">実行するリドゥ情報。</param>
        private void ExecuteRedoCompatible(ArrayOfUndoCompatibleInfo oRedoInfos)
        {
            // Redo lists are built in reverse by undo and read in reverse here, so edits run again
            // in their original order. Example: undo records r0, r1, r2 produce redo records q2,
            // q1, q0, which run as q0, q1, q2.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoCompatibleInfo oInfo = oRedoInfos[i];
                MyData.IsJudgeCompatible = oInfo.IsJudgeCompatible;
            }
        }

        /// <summary>Redo処理を1回実行します。</summary>
        /// <param name="oRedoInfos">実行するリドゥ情報。</param>
        private void ExecuteRedoJudgeItem(ArrayOfUndoJudgeItemInfo oRedoInfos)
        {
            // As in undo, only Edit records change JudgeItems.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoJudgeItemInfo oInfo = oRedoInfos[i];

                switch (oInfo.Type)
                {
                    case EnumObjectEditType.Add:
                        {
                            break;
                        }
                    case EnumObjectEditType.Edit:
                        {
                            // The stored item is put into the list as it is, without a clone.
                            MyData.JudgeItems[oInfo.Index] = oInfo.JudgeItem;
                            break;
                        }

                    case EnumObjectEditType.Remove:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>Redo処理を1回実行します。</summary>
        /// <param name="oRedoInfos">実行するリドゥ情報。</param>
        private void ExecuteRedoDataRowItem(ArrayOfUndoDataRowItemInfo oRedoInfos)
        {
            // Redoes value row records in their original order, using the records that undo wrote.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoDataRowItemInfo oInfo = oRedoInfos[i];

                switch (oInfo.Type)
                {
                    // Inserts the row that undo removed, at the same index.
                    case EnumObjectEditType.Add:
                        {
                            int nIndex = oInfo.Index;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem = oInfo.DataRowItem;

                            MyData.JudgeValues.Insert(nIndex, oDataRowItem);
                            break;
                        }
                    // Writes back the row that was current before the undo.
                    case EnumObjectEditType.Edit:
                        {
                            int nIndex = oInfo.Index;
                            TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeValue oDataRowItem = oInfo.DataRowItem;

                            MyData.JudgeValues[nIndex] = oDataRowItem;
                            break;
                        }

                    // Removes the row that undo had inserted back; the record's row is null and is
                    // not used.
                    case EnumObjectEditType.Remove:
                        {
                            int nIndex = oInfo.Index;

                            MyData.JudgeValues.RemoveAt(nIndex);
                            break;
                        }
                }
            }
        }

        /// <summary>Redo処理を1回実行します。</summary>
        /// <param name="oRedoInfos">実行するリドゥ情報。</param>
        private void ExecuteRedoSort(ArrayOfUndoSortInfo oRedoInfos)
        {
            // Sorts again by the recorded new key; the old order is not consulted.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoSortInfo oInfo = oRedoInfos[i];

                bool bAsc;
                // Any order other than Ascending, None included, is passed as descending.
                if (oInfo.NewSortOrder == EnumSortOrder.Ascending)
                {
                    bAsc = true;
                }
                else
                {
                    bAsc = false;
                }

                string strError;
                setLayoutJudgeItem.SortExecute(bAsc, oInfo.NewSortKey, out strError);

                //ユーザーがグリッド上のヘッダ（ソートボタン）を押すことで心理的に列幅がかわる可能性を排除するため自分でソートした場合は
                //ソートマークを設定する。

                if (this.setLayoutJudgeItem.grdView.IsLoaded)
                {
                    this.setLayoutJudgeItem.SetMlSortSymbol(oInfo.NewSortOrder, oInfo.NewSortKey);
                }
            }
        }


        #endregion

        #region IDialogUndoRedo メンバ ***********

        /// <summary>
        /// The runtime type's full name, used as both buffer name and key, so all entries this
        /// dialog writes are found again under the same key.
        /// </summary>
        private string TypeName
        {
            get
            {
                return this.GetType().ToString();
            }
        }

        /// <summary>
        /// True only while Undo or Redo is applying records; the Backup and Commit methods check it
        /// to avoid recording the replay.
        /// </summary>
        private bool m_bUndoRedoRun;

        // undo/redoの制御フラグが走っているかを返す
        public bool IsRun()
        {
            // Lets the undo manager ask whether a replay is running.
            return m_bUndoRedoRun;
        }

        //データのバックアップを保持するためのバッファ
        TELRIVIA.MLV5.Common.Sort.Data.ArrayOfJudgeItem m_oBackUp;

        /// <summary>
        /// 明示的に記憶
        /// </summary>
        public void Backup()
        {
            // Snapshots the judge item list bound to setJudgeItem, as a clone of the whole list.
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                m_oBackUp = ((this.setJudgeItem.DataContext as TELRIVIA.MLV5.Common.Sort.Data.ArrayOfJudgeItem)).Clone() as TELRIVIA.MLV5.Common.Sort.Data.ArrayOfJudgeItem;
            }
        }

        /// <summary>
        /// バッファに格納
        /// </summary>
        public void Commit()
        {
            //リドゥを実行された時は、作成しない
            if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
            {
                // Registers a step holding the last snapshot taken by Backup directly, not wrapped
                // in a MyUndoRedoItem.
                BufferItem oUndoItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(this.TypeName, this.TypeName);
                oUndoItem.SetBufferItems(this.TypeName, new List<object> { m_oBackUp });
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oUndoItem);
            }
        }

        /// <summary>
        /// Undoを実行
        /// </summary>
        /// <param name="oUndoItem"></param>
        /// <param name="oRedoItem"></param>
        /// <param name="nUndoLoop"></param>
        /// <param name="nUndoCount"></param>
        public void Undo(BufferItem oUndoItem , BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // The flag is raised before anything else so no Backup or Commit call made while
            // applying records adds new undo steps.
            m_bUndoRedoRun = true;

            try
            {
                //ActiveEditorを使ったデータが書き換わると例外が発生する問題
                //setLayoutJudgeItem.ListSourceDataを直接書き換えるようにする
                setLayoutJudgeItem.DeleteNullRowFromJudgeValueData();

                // Reads back every entry Commit stored under this dialog's key, in stored order.
                List<object> oObjs = oUndoItem.GetFunctionItems(this.TypeName);
                foreach (MyUndoRedoItem oFxItem in oObjs)
                {
                    switch (oFxItem.Type)
                    {
                        case EnumBufferType.Compatible:
                            // Each record list is cloned before it is applied, so objects put into
                            // MyData are copies and the buffer item keeps its own records if the
                            // undo is repeated later.
                            ExecuteUndoCompatible((oFxItem.Data as ArrayOfUndoCompatibleInfo).Clone(), oRedoItem);
                            break;

                        case EnumBufferType.JudgeItem:
                            ExecuteUndoJudgeItem((oFxItem.Data as ArrayOfUndoJudgeItemInfo).Clone(), oRedoItem);
                            break;

                        case EnumBufferType.DataRowItem:
                            ExecuteUndoDataRowItem((oFxItem.Data as ArrayOfUndoDataRowItemInfo).Clone(), oRedoItem);
                            break;

                        case EnumBufferType.Sort:
                            ExecuteUndoSort((oFxItem.Data as ArrayOfUndoSortInfo).Clone(), oRedoItem);
                            break;

                        default:
                            break;
                    }
                }
            }
            finally
            {
                // The null row is always restored and the control refreshed, even when a replay
                // throws.
                setLayoutJudgeItem.AddNullRowToJudgeValueData();
                setLayoutJudgeItem.Update();

                // Cleared last, after the refresh, so changes made during the refresh are not
                // recorded either.
                m_bUndoRedoRun = false;
            }
        }

        /// <summary>
        /// Redoを実行
        /// </summary>
        /// <param name="oBufferItem"></param>
        public void Redo(BufferItem oBufferItem , int nRedoLoop , int nRedoCountt)
        {
            // Mirrors Undo, but takes the redo records that undo wrote and produces no further
            // buffer item.
            m_bUndoRedoRun = true;

            try
            {
                //ActiveEditorを使ったデータが書き換わると例外が発生する問題
                //setLayoutJudgeItem.ListSourceDataを直接書き換えるようにする
                setLayoutJudgeItem.DeleteNullRowFromJudgeValueData();

                // The same key as Commit and Undo, so the redo entries written by the Execute Undo
                // methods are found here.
                List<object> oObjs = oBufferItem.GetFunctionItems(this.TypeName);
                foreach (MyUndoRedoItem oFxItem in oObjs)
                {
                    switch (oFxItem.Type)
                    {
                        case EnumBufferType.Compatible:
                            // Redo passes the stored lists without cloning, so rows and items it
                            // inserts are the objects held by the buffer item.
                            ExecuteRedoCompatible(oFxItem.Data as ArrayOfUndoCompatibleInfo);
                            break;

                        case EnumBufferType.JudgeItem:
                            ExecuteRedoJudgeItem(oFxItem.Data as ArrayOfUndoJudgeItemInfo);
                            break;

                        case EnumBufferType.DataRowItem:
                            ExecuteRedoDataRowItem(oFxItem.Data as ArrayOfUndoDataRowItemInfo);
                            break;

                        case EnumBufferType.Sort:
                            ExecuteRedoSort(oFxItem.Data as ArrayOfUndoSortInfo);
                            break;

                        default:
                            break;
                    }
                }
            }
            finally
            {
                // The same cleanup as Undo: null row back, control refreshed, then recording
                // enabled again.
                setLayoutJudgeItem.AddNullRowToJudgeValueData();
                setLayoutJudgeItem.Update();

                m_bUndoRedoRun = false;
            }
        }

        #endregion
        /// <summary>
        /// 入力操作の種類
        /// </summary>
        public enum EnumOperationType
        {
            /// <summary>
            /// 比較有効
            /// </summary>
            Compatible,
            /// <summary>
            /// 編集操作（普通の編集 / Delete 以外の列削除不要操作）
            /// </summary>
            EditJudgeItem,
            /// <summary>
            /// 削除
            /// </summary>
            DeleteJudgeItem,
            /// <summary>
            /// 判定アイテムの移動
            /// </summary>
            MoveJudgeItem,
            /// <summary>
            /// 判定結果だけの操作
            /// </summary>
            JudgeValueOnly,
            /// <summary>
            /// 判定結果のソート
            /// </summary>
            SortJudgeValue
        }

        /// <summary>
        /// 判定アイテム/判定結果のオブジェクトの編集タイプ
        /// </summary>
        public enum EnumObjectEditType
        {
            /// <summary>
            /// 追加
            /// </summary>
            Add,
            /// <summary>
            /// 編集
            /// </summary>
            Edit,
            /// <summary>
            /// 削除
            /// </summary>
            Remove,
        }

    }
}
