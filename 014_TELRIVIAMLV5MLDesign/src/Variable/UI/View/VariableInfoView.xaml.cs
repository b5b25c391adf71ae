/*
 * Backs a dockable grid panel that lists the variables of the open file and hands user actions on
 * them to Manager.Variable. Each routed command pairs an Executed handler with a CanExecute
 * handler. The Executed handler closes any open popup menu, reads the grid's selection or focus
 * and delegates the work. The CanExecute handler enables the command only when the grid is bound
 * to an ArrayOfVariable and the selection suits the action. Clipboard changes reported by
 * Manager.Window make WPF requery those handlers, mouse handlers share the m_bDragStarted flag to
 * drag the selected rows out, and an unbound-column handler fills the number, type and detail
 * cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable.Converters;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.MLDesign.Variable.Converters;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// VariableInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class VariableInfoView : DockWindowView
    {
		#region 变数保存区域

        /// <summary>
        /// Holds the most recently constructed view. The constructor overwrites it, and Instance
        /// creates a view lazily only while it is still null. The volatile modifier makes the write
        /// visible to the unlocked first read in Instance.
        /// </summary>
        private static volatile VariableInfoView m_oInstance;

        /// <summary>
        /// Lock object used by Instance, so that two threads that both pass the first null check
        /// cannot each construct a view.
        /// </summary>
        private static object m_oSyncRoot = new Object();

        /// <summary>接受推放起始旗标</summary>
        private bool m_bDragStarted;

        /// <summary>枚举实体区分转文字的 Converter 物件</summary>
        EnumToStringConverterVariable m_oEnumToStringConverterVariable =
            new EnumToStringConverterVariable();

        /// <summary>变数在格式设定档之详细资料 Converter 物件</summary>
        VariableDetailTextConverter m_oVariableDetailTextConverter = new VariableDetailTextConverter();

        #endregion

        #region 命令

        /// <summary>
        /// Static routed commands shared by every view instance. Each is paired below with an
        /// Executed and a CanExecute handler named after it. The key and double-click handlers also
        /// invoke CopyCommand, PasteCommand and EditCommand directly, with grdView as the target.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand EditCommand = new RoutedCommand();
        public static RoutedCommand InsertCommand = new RoutedCommand();
        public static RoutedCommand CutCommand = new RoutedCommand();
        public static RoutedCommand CopyCommand = new RoutedCommand();
        public static RoutedCommand PasteCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand BatchCommand = new RoutedCommand();
        public static RoutedCommand SearchCommand = new RoutedCommand();
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();
        public static RoutedCommand SearchNextCommand = new RoutedCommand();
        public static RoutedCommand HelpCommand = new RoutedCommand();

        #endregion

        #region 常数

        /// <summary>
        /// Nested holder of resource keys. Each string is looked up through GetString to produce
        /// the text of a warning message box.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Shown when Edit, Insert, Cut, Copy or Delete finds no focused or selected
                    /// variable to act on.
                    /// </summary>
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                    /// <summary>
                    /// Shown when Edit runs while more than one row is selected, because only one
                    /// variable can be edited at a time.
                    /// </summary>
                    public const string W_MultiSelected = "MessageBoxText.W_MultiSelected";
                    /// <summary>
                    /// Shown by Search Prev and Search Next when no visible row's name contains the
                    /// search text.
                    /// </summary>
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }
            }
        }

        #endregion

		#region 建构函式

        public VariableInfoView()
        {
            InitializeComponent();

			// Clipboard有变化时，更新UI画面
            Manager.Window.ClipboardChanged += ClipboardChanged;
            // Registers this view as the shared instance, so Instance returns the most recently
            // built view even when it was not created through Instance itself.
            m_oInstance = this;
        }


        #endregion

		#region 属性

        /// <summary>
        /// 物件实体
        /// </summary>
        public static VariableInfoView Instance
        {
            get
            {
                // Double-checked locking. The outer check avoids taking the lock once an instance
                // exists. The inner check, made under m_oSyncRoot, stops a thread that waited on
                // the lock from building a second view.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null) m_oInstance = new VariableInfoView();
                    }
                }
                return m_oInstance;
            }
        }

        /// <summary>取得或设置变数资料集</summary>
        public ArrayOfVariable Variables
        {
            // Returns null when the grid is unbound or bound to anything other than an
            // ArrayOfVariable, so every caller null-checks it before use.
            get { return this.grdCtrl.ItemsSource as ArrayOfVariable; }
            set
            {
                this.grdCtrl.ItemsSource = value;
                // Clears the search box whenever a new list is bound. The Search Prev and Search
                // Next CanExecute handlers require a non-null EditValue, so both stay disabled
                // until the user enters text again.
                beiSearchEdit.EditValue = null;
            }
        }
		#endregion

		/// <summary>更新显示画面</summary>
		public void Refresh()
        {
            // RefreshData re-reads the rows first, and then the filter string is taken from the
            // bound list itself, so the list decides which rows the grid hides.
            if (this.grdCtrl.ItemsSource is ArrayOfVariable)
            {
                this.grdCtrl.RefreshData();
                this.grdCtrl.FilterString = (this.grdCtrl.ItemsSource as ArrayOfVariable).GetFilterString();
            }


            if (grdCtrl.VisibleRowCount >= 0)
            {
                // Restores a consistent focus and selection pair, which the
                // IsEqualSelectedRowFocusedRow checks in the CanExecute handlers rely on. With no
                // focused row, focus moves to the first selected row, or to row 0 (which is then
                // selected) when nothing is selected. With a focused row but an empty selection,
                // the focused row becomes selected.
                if (this.grdView.FocusedRow == null)
                {
                    if (this.grdView.SelectedRows.Count == 0)
                    {
                        this.grdView.FocusedRow = this.grdCtrl.GetRow(0);
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                    }
                    else
                    {
                        this.grdView.FocusedRow = this.grdView.SelectedRows[0];
                    }
                }
                else
                {
                    if (this.grdView.SelectedRows.Count == 0)
                    {
                        this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                    }
                }
            }
        }

        /// <summary>
        /// 关闭弹出菜单
        /// </summary>
        private void CloseContextMenu()
        {
            // Every command handler calls this first, so a context menu that launched the command
            // does not stay open over any message box or dialog that follows.
            this.barManager1.CloseAllPopups();
        }

        /// <summary>取得选择的变数列表</summary>
        private List<VariableItem> GetSelectedItem()
        {
            // Copies SelectedRows into a new list. The foreach casts each row to VariableItem, so
            // a row of another type throws InvalidCastException. An empty selection yields an
            // empty list, which callers test for.
            List<VariableItem> vecResult = new List<VariableItem>();
            foreach (VariableItem item in this.grdView.SelectedRows)
            {
                vecResult.Add(item);
            }
            return vecResult;
        }

        /// <summary>取得焦点对应的变数</summary>
        /// <param name="nRowHandle">行号</param>
        /// <param name="oVariableItem">变数(out)</param>
        private bool GetFocusedVariable(out int nRowHandle, out VariableItem oVariableItem)
        {
            // The outputs start at -1 and null, so callers see defined values on failure. The
            // method succeeds only when the grid reports a focused item, its handle is
            // non-negative and the item is a VariableItem. Any negative handle makes it return
            // false.
            nRowHandle = -1;
            oVariableItem = null;

            Object item;
            if (this.grdView.GetFocusedItem(out nRowHandle, out item) == true &&
                nRowHandle >= 0 &&
                item is VariableItem)
            {
                oVariableItem = item as VariableItem;
                return true;
            }

            return false;
        }



        /// <summary>建立一个DragDrop的资料物件</summary>
        private VariableDragDrop CreateDataObject()
        {
            VariableDragDrop oVariableDragDrop;
            List<VariableItem> vecVariableItemList = new List<VariableItem>();
            // Gathers the selection the same way GetSelectedItem does. The list may be empty, and
            // grdView_PreviewMouseMove checks for that before starting a drag.
            foreach (VariableItem item in this.grdView.SelectedRows)
            {
                vecVariableItemList.Add(item);
            }

            // Only when the open file is a global file does the drag data carry the file path as
            // well as the selected items; every other file type passes the items alone.
            if (Manager.File.FileType == EnumFileType.Global)
            {
                oVariableDragDrop = new VariableDragDrop(Manager.File.FilePath, vecVariableItemList);
            }
            else
            {
                oVariableDragDrop = new VariableDragDrop(vecVariableItemList);
            }

            return oVariableDragDrop;
        }


        #region 新增操作

        /// <summary>新增命令</summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
				CloseContextMenu();

				// Add takes nothing from the grid; Manager.Variable.AddVariable does all of the
				// work.
				Manager.Variable.AddVariable();
			}
			catch (Exception ex)
			{
				// Exceptions raised by the manager go to HandleException instead of escaping
				// through the command routing.
				HandleException(ex);
			}
        }

        /// <summary>新增命令</summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enablement depends only on Manager.Variable.CanAdd and does not require the grid to
            // be bound.
            if (Manager.Variable.CanAdd() == false)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 编辑操作

        /// <summary>编辑命令</summary>
        private void EditCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                int nRowHandle;
                VariableItem oVariableItem;
                // Edit needs a focused data row and exactly one selected row. The two checks show
                // different warnings, and the focus check runs first.
                if (GetFocusedVariable(out nRowHandle, out oVariableItem) == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                    return;
                }

                if (this.grdView.SelectedRows.Count > 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_MultiSelected));
                    return;
                }

                VariableItem oNewVariableItem;
                // The focused item is passed to Manager.Variable.UpdateVariable, which reports its
                // result through the out parameter.
                Manager.Variable.UpdateVariable(oVariableItem, out oNewVariableItem);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>编辑命令</summary>
        private void EditCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit is enabled only when the grid is bound, the selection matches the focused row,
            // and that row is a top-level variable (IsChild false). A child row cannot be edited
            // from here.
            if (!(this.grdCtrl.ItemsSource is ArrayOfVariable))
            {
                e.CanExecute = false;
                return;
            }

            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                e.CanExecute = false;
                return;
            }

            // Indexing SelectedRows[0] depends on the IsEqualSelectedRowFocusedRow check above
            // having passed.
            if ((this.grdView.SelectedRows[0] as VariableItem).IsChild == true)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 插入操作

        /// <summary>插入命令</summary>
        private void InsertCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                int nRowHandle;
                VariableItem oVariableItem;
                // Insert hands the focused variable to Manager.Variable.InsertVariable. Unlike
                // Edit, it has no separate warning for a multi-row selection.
                if (GetFocusedVariable(out nRowHandle, out oVariableItem) == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                    return;
                }

                Manager.Variable.InsertVariable(oVariableItem);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>插入命令</summary>
        private void InsertCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable;
            if (oVariables == null)
            {
                e.CanExecute = false;
                return;
            }

            // Insert is refused once the count of top-level variables reaches
            // Manager.Variable.MaxVariableCount. For example, with a limit of 100 the command is
            // disabled at 100 parents, while at 99 it goes on to the selection checks.
            if (oVariables.GetParentVariableCount() >= Manager.Variable.MaxVariableCount)
            {
                e.CanExecute = false;
                return;
            }


            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                e.CanExecute = false;
                return;
            }

            if ((this.grdView.SelectedRows[0] as VariableItem).IsChild == true)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 复制或剪切操作

        /// <summary>剪切命令</summary>
        private void CutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                // Cut, Copy and Delete act on the whole selection rather than on the focused row,
                // so an empty list is the only case they reject.
                List<VariableItem> vecVariableItemList = GetSelectedItem();
                if (vecVariableItemList.Count <= 0)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                    return;
                }

                Manager.Variable.CutVariable(vecVariableItemList);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>剪切命令</summary>
        private void CutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable; 
            if (oVariables == null)
            {
                e.CanExecute = false;
                return;
            }

            // In practice the command is enabled when the grid is bound and at least one row is
            // selected.
            if (oVariables.Count < 0 || this.grdView.SelectedRows.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>复制命令</summary>
        private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                List<VariableItem> vecVariableItemList = GetSelectedItem();
                if (vecVariableItemList.Count <= 0)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                    return;
                }

                // The selected items are passed to Manager.Variable.CopyVariable as one list.
                Manager.Variable.CopyVariable(vecVariableItemList);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}

        }

        /// <summary>复制命令</summary>
        private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same rule as Cut: a bound grid with at least one selected row.
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable; 
            if (oVariables == null)
            {
                e.CanExecute = false;
                return;
            }

            if (oVariables.Count < 0 || this.grdView.SelectedRows.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 粘贴操作


        /// <summary>粘贴命令</summary>
        private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                int nRowHandle;
                VariableItem oVariableItem;
                // Unlike Insert, Paste accepts the lack of a focused variable. A null target is
                // passed on to Manager.Variable.PasteVariable instead of triggering a warning.
                if (GetFocusedVariable(out nRowHandle, out oVariableItem) == false)
                {
                    oVariableItem = null;
                }

                Manager.Variable.PasteVariable(oVariableItem);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>粘贴命令</summary>
        private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any exception while probing the clipboard disables Paste instead of propagating out
            // of the requery; reading the clipboard can fail when another process holds it open.
            try
            {
                ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable;
                if (oVariables == null)
                {
                    e.CanExecute = false;
                    return;
                }

                IDataObject data = Clipboard.GetDataObject();
                if (data == null)
                {
                    e.CanExecute = false;
                    return;
                }
                // Only clipboard data stored under the type List<VariableItem> can enable Paste;
                // text and other formats leave it disabled.
                if (data.GetDataPresent(typeof(List<VariableItem>)) == false)
                {
                    e.CanExecute = false;
                    return;
                }

                // For FMTset files, the clipboard list must contain at least one GraphicsID
                // variable. For example, three variables with no GraphicsID disable Paste, while
                // one GraphicsID among them lets the checks continue. When GetData returns null,
                // this test is skipped.
                if (Manager.File.FileType == EnumFileType.FMTset)
                {
                    List<VariableItem> list = data.GetData(typeof(List<VariableItem>)) as List<VariableItem>;
                    if (list != null)
                    {
                        if (list.Count(item => item.Type == EnumVariableType.GraphicsID) == 0)
                        {
                            e.CanExecute = false;
                            return;
                        }
                    }
                }

                // Paste uses the same top-level variable limit as Insert.
                if (oVariables.GetParentVariableCount() >= Manager.Variable.MaxVariableCount)
                {
                    e.CanExecute = false;
                    return;
                }

                // An empty bound list needs no target row, so Paste is enabled here, before the
                // checks below that would index SelectedRows[0].
                if (oVariables.Count == 0)
                {
                    e.CanExecute = true;
                    return;
                }

                if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
                {
                    e.CanExecute = false;
                    return;
                }

                // Pasting onto a child row is disabled, as Edit and Insert are.
                if ((this.grdView.SelectedRows[0] as VariableItem).IsChild == true)
                {
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = true;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        #endregion


        #region 删除操作



        /// <summary>删除命令</summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                List<VariableItem> vecVariableItemList = GetSelectedItem();
                if (vecVariableItemList.Count <= 0)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                    return;
                }

                // RemoveVariable receives the whole selection in one call.
                Manager.Variable.RemoveVariable(vecVariableItemList);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>删除命令</summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable;
            if (oVariables == null)
            {
                e.CanExecute = false;
                return;
            }
            
            // Unlike Cut and Copy, Delete also requires the bound list to hold at least one
            // variable.
            if (oVariables.Count <= 0 || this.grdView.SelectedRows.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 批次操作

        /// <summary>批次命令</summary>
        private void BatchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Batch always requests EnumVariableAddType.All, and the grid selection is not
            // consulted.
            Manager.Variable.BatchVariable(EnumVariableAddType.All);
        }

        /// <summary>批次命令</summary>
        private void BatchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Batch is disabled for FMTset files; otherwise it follows the same CanAdd rule as
            // Add.
            if (Manager.File.FileType == EnumFileType.FMTset)
            {
                e.CanExecute = false;
                return;
            }

            if (Manager.Variable.CanAdd() == false)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 搜索

        /// <summary>搜索命令</summary>
        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // After closing the menu, keyboard focus moves into the editor of the search bar
            // item's first link.
            CloseContextMenu();

            (beiSearchEdit.Links[0] as BarEditItemLink).Editor.Focus();
        }

        /// <summary>搜索命令</summary>
        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Defaults to disabled. It is enabled only when the search item has a first link that
            // is a BarEditItemLink, which the Executed handler casts and focuses.
            e.CanExecute = false;

            if (this.beiSearchEdit.Links != null &&
                this.beiSearchEdit.Links.Count > 0 &&
                this.beiSearchEdit.Links[0] is BarEditItemLink)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>搜索Prev命令</summary>
        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                if (this.beiSearchEdit.EditValue == null ||
                    this.Variables == null)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
                }

                // Matching is a substring test on Name. string.IndexOf(string) compares using the
                // current culture and is case-sensitive.
                string szText = this.beiSearchEdit.EditValue.ToString();
                int nFocusedRowHandle = this.grdView.FocusedRowHandle;
                VariableItem oVariableItem;
                // With no focused row (a negative handle), the backward search starts at the last
                // visible row and runs up to row 0.
                if (nFocusedRowHandle < 0)
                {
                    for (int nIndex = grdCtrl.VisibleRowCount - 1; nIndex >= 0; nIndex--)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }
                }
                else
                {
                    // Otherwise it scans the rows above the focus, then wraps to the bottom and
                    // works back down to the focused row itself. For example, with 10 visible rows
                    // and focus on row 4, it checks 3, 2, 1, 0 and then 9 to 4, so the focused row
                    // matches only if no other row does.
                    for (int nIndex = nFocusedRowHandle - 1; nIndex >= 0; nIndex--)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }

                    for (int nIndex = grdCtrl.VisibleRowCount - 1; nIndex >= nFocusedRowHandle; nIndex--)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }
                }

                // Reached only when no visible row's name contains the search text.
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>搜索Prev命令</summary>
        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a bound, non-empty list and a non-null search value.
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable;
            if (oVariables == null)
            {
                e.CanExecute = false;
                return;
            }
            
            if (oVariables.Count <= 0 ||
                this.beiSearchEdit.EditValue == null)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>搜索Next命令</summary>
        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
                CloseContextMenu();

                if (this.beiSearchEdit.EditValue == null ||
                    this.Variables == null)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
                }

                string szText = this.beiSearchEdit.EditValue.ToString();
                int nFocusedRowHandle = this.grdView.FocusedRowHandle;
                VariableItem oVariableItem;
                if (nFocusedRowHandle < 0)
                {
                    // With no focused row, the forward search runs from row 0 to the last visible
                    // row.
                    for (int nIndex = 0; nIndex < grdCtrl.VisibleRowCount; nIndex++)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }
                }
                else
                {
                    // Scans the rows below the focus, then wraps from row 0 up to and including
                    // the focused row. For example, with 10 rows and focus on row 4, it checks 5
                    // to 9 and then 0 to 4.
                    for (int nIndex = nFocusedRowHandle + 1; nIndex < grdCtrl.VisibleRowCount; nIndex++)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }

                    for (int nIndex = 0; nIndex <= nFocusedRowHandle; nIndex++)
                    {
                        oVariableItem = this.grdCtrl.GetRow(nIndex) as VariableItem;
                        if (oVariableItem.Name.IndexOf(szText) >= 0)
                        {
                            this.grdView.SetGridFocus(oVariableItem);
                            return;
                        }
                    }
                }

                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
        }

        /// <summary>搜索Next命令</summary>
        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same conditions as Search Prev: a bound, non-empty list and a non-null
            // search value.
            ArrayOfVariable oVariables = this.grdCtrl.ItemsSource as ArrayOfVariable;
            if (oVariables ==null)
            {
                e.CanExecute = false;
                return;
            }

            if (oVariables.Count <= 0 ||
                this.beiSearchEdit.EditValue == null)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region 帮助操作

        /// <summary>帮助命令</summary>
        private void HelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Opens help under a fixed topic key; the Help command is always enabled.
            Manager.App.ShowHelp("MLDesign_List_Variable");
        }

        /// <summary>帮助命令</summary>
        private void HelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion


        /// <summary>展开显示</summary>
        private void btnExpanded_Checked(object sender, RoutedEventArgs e)
        {
            // When the expand toggle is checked, the filter is recomputed from the bound list and
            // the data re-read. Nothing happens while the grid is unbound.
            if (this.Variables != null)
            {
                this.grdCtrl.FilterString = Variables.GetFilterString();
                this.grdCtrl.RefreshData();
            }
        }

        /// <summary>Event of PreviewKeyDown</summary>
        private void DockWindowView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl + C Event
            if (e.Key == Key.C &&
                (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                CopyCommand.CanExecute(sender, grdView) == true)
            {
                // Ctrl+C is caught in PreviewKeyDown, before the grid sees the key, and is marked
                // handled only when the command could run. Otherwise the key continues to the
                // grid. The sender is passed as the command parameter and grdView as the routing
                // target.
                CopyCommand.Execute(sender, grdView);
                e.Handled = true;
            }
            // Ctrl + V Event
            if (e.Key == Key.V &&
                (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                PasteCommand.CanExecute(sender, grdView) == true)
            {
                // Ctrl+V follows the same pattern, so a disabled Paste leaves the key to the grid.
                PasteCommand.Execute(sender, grdView);
                e.Handled = true;
            }
        }

        /// <summary>行的光标事件</summary>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
			try
			{
                // Only a left-button double-click on a data row opens the editor; clicks on
                // headers and other non-data areas are ignored.
                if (e.ChangedButton != MouseButton.Left)
                {
                    return;
                }
                if (MlGridView.IsDataRowHandle(this.grdView.GetRowHandleByMouseEventArgs(e)) == false)
                {
                    return;
                }

                // Routes through EditCommand with grdView as the target instead of calling the
                // Executed handler directly.
                EditCommand.Execute(sender, grdView);
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
			}
        }

        /// <summary>接受推放起始旗标</summary>
        private void grdView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 使用 点选阵列窗格删除分割线 时会强行跳出，将添加防呆机构
            TableViewHitInfo hitInfo = this.grdView.CalcHitInfo(e.OriginalSource as DependencyObject);

            // A press on a band column splitter clears the flag, so resizing a column is not taken
            // as the start of a drag.
            if (TableViewHitTest.BandPanelColumnSplitter == hitInfo.HitTest)
            {
                m_bDragStarted = false;
                return;
            }

            // Only a press over a row can arm a drag.
            if (this.grdView.GetRowHandleByMouseEventArgs(e) != DataControlBase.InvalidRowHandle)
            {
                DependencyObject dob = e.OriginalSource as DependencyObject;
                // Walks up the ancestors of the clicked element. A press inside the toggle named
                // tglExpanded returns without arming, so clicking the expander never starts a
                // drag.
                while (dob != null)
                {
                    dob = System.Windows.Media.VisualTreeHelper.GetParent(dob);
                    if (dob is ToggleButton && (dob as ToggleButton).Name == "tglExpanded")
                    {
                        return;
                    }
                }

                m_bDragStarted = true;
            }
        }

        /// <summary>检查使用者是否有要开始接受推放</summary>
        private void grdView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // 使用 点选阵列窗格删除分割线 时会强行跳出，将添加防呆机构
            TableViewHitInfo hitInfo = this.grdView.CalcHitInfo(e.OriginalSource as DependencyObject);

            if (TableViewHitTest.BandPanelColumnSplitter == hitInfo.HitTest)
            {
                m_bDragStarted = false;
                return;
            }

            // The first mouse move seen while the flag is set starts the drag, using the data
            // built from the current selection.
            if (m_bDragStarted == true)
            {
                VariableDragDrop oVariableDragDrop = CreateDataObject();
                // No drag starts when the selection is empty.
                if (oVariableDragDrop.VariableItemList.Count > 0)
                {
                    DragDrop.DoDragDrop(grdView, oVariableDragDrop,
                        DragDropEffects.Copy | DragDropEffects.Move);
                }

                // DoDragDrop blocks until the drag ends, so the flag is cleared afterwards. Later
                // moves cannot start another drag without a new press.
                m_bDragStarted = false;
            }
        }

        /// <summary>处理流程是否正常有启动推放</summary>
        private void grdView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button without moving disarms the pending drag.
            m_bDragStarted = false;
        }

        /// <summary>观察推放操作状况</summary>
        private void grdView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Cancels the drag as soon as the left button is no longer held, and disarms the flag.
            if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != DragDropKeyStates.LeftMouseButton)
            {
                m_bDragStarted = false;
                e.Action = DragAction.Cancel;
            }
        }

        /// <summary>
        /// Supplies the values of the three unbound columns. Each row is read by its list-source
        /// index rather than its visible row handle, so filtering does not shift the lookup.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 当列为序号时
            if (e.Column.Name == "colNo" && e.IsGetData)
            {
                VariableItem oVariableItem = (VariableItem)grdCtrl.GetRowByListIndex(e.ListSourceRowIndex);
                string szNo = string.Empty;

                // Only top-level rows get a number: their 1-based position among non-child
                // variables. Child rows show an empty cell. For example, for parent A, child a1
                // and parent B, B shows "2". The filtered list is rebuilt for every cell, so each
                // lookup costs time proportional to the list length.
                if (oVariableItem.IsChild == false)
                {
                    szNo = Variables.Where(oVaraibleItem => !oVaraibleItem.IsChild).ToList().IndexOf(oVariableItem) + 1 + "";
                }

                e.Value = szNo;
            }
            else if (e.Column.Name == "colType" && e.IsGetData)
            {
                VariableItem oItem = (VariableItem)grdCtrl.GetRowByListIndex(e.ListSourceRowIndex);
                // The type column shows the text that the enum converter produces for the item's
                // Type.
                e.Value = m_oEnumToStringConverterVariable.Convert(oItem.Type, typeof(string), typeof(EnumVariableType), null);
            }
            else if (e.Column.Name == "colDetail" && e.IsGetData)
            {
                VariableItem oItem = (VariableItem)grdCtrl.GetRowByListIndex(e.ListSourceRowIndex);
                // The detail column is computed from the whole item by
                // VariableDetailTextConverter.
                e.Value = m_oVariableDetailTextConverter.Convert(oItem, typeof(string), null, null);
            }
        }

        private void ClipboardChanged(object sender, EventArgs e)
        {
            // Forces WPF to re-evaluate every CanExecute handler. This matters for Paste, whose
            // result depends on clipboard contents that WPF does not watch.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
