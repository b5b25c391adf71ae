/*
 * Shows the design's objects as rows of a grid. Each design object is wrapped in a TableItem row,
 * and the rows are kept in step with the shared DesignObjects collection through its change
 * events, while the grid's selected rows are mirrored into the base SelectedObjects list. The
 * constructor builds the edit, layer-order, property and unit-cycling commands once, and four
 * boolean dependency properties re-query the commands linked to them whenever they change. Every
 * command runs between CommandExecuteStart and CommandExecuteEnd, which hold IsCommandExecuting
 * true so that view-driven selection reports are ignored mid-command; all but copy then publish
 * the new selection through SelectRowChanged. Cut, copy and delete widen the selection to whole
 * groups before handing it on, and each TableItem turns its source object's property names into
 * change notices for its own columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Windows;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;
using Library = TELRIVIA.MLV5.Common.App.Library;
using DesignLibrary = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// テーブル画面のビューモデル
    /// </summary>
    public class TableViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// 編集操作プロパティ登録
        /// </summary>
        public static readonly DependencyProperty PropertyTableCommandProperty = DependencyProperty.Register(
            "PropertyTableCommand", typeof(RibbonCommand), typeof(TableViewModel));

        /// <summary>
        /// クリップボードにオブジェクトがあるかプロパティ登録
        /// </summary>
        public static readonly DependencyProperty IsClipBordObjectProperty = DependencyProperty.Register(
            "IsClipBordObject", typeof(bool), typeof(TableViewModel), new PropertyMetadata(false, IsClipBordObjectPropertyChanged));

        /// <summary>
        /// 選択オブジェクトがあるかプロパティ登録
        /// </summary>
        public static readonly DependencyProperty IsSelectedRowObjectProperty = DependencyProperty.Register(
            "IsSelectedRowObject", typeof(bool), typeof(TableViewModel), new PropertyMetadata(false, IsSelectedRowObjectPropertyChanged));

        /// <summary>
        /// データ行選択変更プロパティ登録
        /// </summary>
        public static readonly DependencyProperty IsSelectChangedProperty = DependencyProperty.Register(
            "IsSelectChanged", typeof(bool), typeof(TableViewModel), new PropertyMetadata(false, IsSelectChangedPropertyEvent));

        /// <summary>
        /// オブジェクト有りのプロパティ登録
        /// </summary>
        public static readonly DependencyProperty IsObjectProperty = DependencyProperty.Register(
            "IsObject", typeof(bool), typeof(TableViewModel), new PropertyMetadata(false, IsObjectPropertyChanged));
        #endregion

        #region Fields
        /// <summary>
        /// データのソース
        /// </summary>
        private ObservableCollection<TableItem> m_oTableViewItems = new ObservableCollection<TableItem>();

        /// <summary>
        /// 選択行
        /// </summary>
        private ObservableCollection<TableItem> m_oTableViewSelectItems = new ObservableCollection<TableItem>();

        /// <summary>
        /// Range limits for the coordinate cells, filled by UpdateCoordinateMinMax with the result
        /// of UnitConverter.Convert, which is why they are typed as object; the setters below raise
        /// PropertyChanged so bound limits refresh.
        /// </summary>
        private Object m_oCoordinateXMaxValue = null;
        private Object m_oCoordinateXMinValue = null;
        private Object m_oCoordinateYMaxValue = null;
        private Object m_oCoordinateYMinValue = null;

        /// <summary>
        /// Backing field for IsCellEditing; written only through that property so that
        /// IsSelectedRowObject follows it.
        /// </summary>
        private bool m_bIsCellEditing = false;
        #endregion

        #region Event
        /// <summary>
        /// 選択変更後イベント
        /// </summary>
        public event EventHandler SelectedChangeEnd;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsBackSheet">裏面かどうか</param>
        public TableViewModel(bool bIsBackSheet)
            : base(bIsBackSheet, false)
        {
            // Commands are created first; the handlers hooked below change IsClipBord and
            // IsSelectedRowObject, whose callbacks refresh these commands.
            this.CommandInitialize();
            // Any clipboard change in the window recomputes IsClipBord, which enables or disables
            // Paste.
            Manager.Window.ClipboardChanged += new EventHandler(Window_ClipboardChanged);
            // Every change to the grid's selected rows is copied into SelectedObjects by
            // TableViewSelectItems_CollectionChanged; the parameterless UpdateSelectedObjectList
            // briefly unhooks this handler.
            m_oTableViewSelectItems.CollectionChanged += new NotifyCollectionChangedEventHandler(TableViewSelectItems_CollectionChanged);
            // When design settings are swapped, TableViewModel_SettingsChanged rebinds Settings,
            // rehooks DesignObjects and rebuilds every row.
            Manager.Design.SettingsChanged += new EventHandler(TableViewModel_SettingsChanged);
        }

        /// <summary>
        /// コマンドの初期化
        /// </summary>
        private void CommandInitialize()
        {
            // The third argument links a command to a dependency property, and the static change
            // callbacks pass that same property to UpdateCommands. Cut, copy and delete follow
            // IsSelectedRowObject, which SelectRowChanged and IsCellEditing drive.
            this.CutCommand = new RibbonCommand(new Action<object>(CutExecute), new Func<bool>(CutCanExecute), IsSelectedRowObjectProperty);
            this.Commands.Add(this.CutCommand);

            this.CopyCommand = new RibbonCommand(new Action<object>(CopyExecute), new Func<bool>(CopyCanExecute), IsSelectedRowObjectProperty);
            this.Commands.Add(this.CopyCommand);

            // Paste follows IsClipBord, which Window_ClipboardChanged sets.
            this.PasteCommand = new RibbonCommand(new Action<object>(PasteExecute), new Func<bool>(PasteCanExecute), IsClipBordObjectProperty);
            this.Commands.Add(this.PasteCommand);

            this.DeleteCommand = new RibbonCommand(new Action<object>(DeleteExecute), new Func<bool>(DeleteCanExecute), IsSelectedRowObjectProperty);
            this.Commands.Add(this.DeleteCommand);

            // Select all follows IsObject, which TableDesignObjects_CollectionChanged sets from
            // HasObject on every change of DesignObjects.
            this.SelectAllCommand = new RibbonCommand(new Action<object>(SelectAllExecute), new Func<bool>(SelectAllCanExecute), IsObjectProperty);
            this.Commands.Add(this.SelectAllCommand);

            // The parent entry shares SendToTopLayerExecute with SendToTopLayerCommand but has no
            // linked property; its CanExecute is true when either bring-to-top or bring-to-front
            // is allowed.
            this.SendToTopLayerParentCommand = new RibbonCommand(new Action<object>(SendToTopLayerExecute), new Func<bool>(SendToTopLayerParentCanExecute));
            this.Commands.Add(this.SendToTopLayerParentCommand);

            // The four single-step layer commands follow IsSelectChanged, which SelectRowChanged
            // flips after every selection change.
            this.SendToTopLayerCommand = new RibbonCommand(new Action<object>(SendToTopLayerExecute), new Func<bool>(SendToTopLayerCanExecute), IsSelectChangedProperty);
            this.Commands.Add(this.SendToTopLayerCommand);

            this.SendToFrontLayerCommand = new RibbonCommand(new Action<object>(SendToFrontLayerExecute), new Func<bool>(SendToFrontLayerCanExecute), IsSelectChangedProperty);
            this.Commands.Add(this.SendToFrontLayerCommand);

            // Same pattern as the top-layer parent: shares SendToLowestLayerExecute and is enabled
            // when send-to-bottom or send-to-back is allowed.
            this.SendToLowestLayerParentCommand = new RibbonCommand(new Action<object>(SendToLowestLayerExecute), new Func<bool>(SendToLowestLayerParentCanExecute));
            this.Commands.Add(this.SendToLowestLayerParentCommand);

            this.SendToLowestLayerCommand = new RibbonCommand(new Action<object>(SendToLowestLayerExecute), new Func<bool>(SendToLowestLayerCanExecute), IsSelectChangedProperty);
            this.Commands.Add(this.SendToLowestLayerCommand);

            this.SendToBackLayerCommand = new RibbonCommand(new Action<object>(SendToBackLayerExecute), new Func<bool>(SendToBackLayerCanExecute), IsSelectChangedProperty);
            this.Commands.Add(this.SendToBackLayerCommand);

            // The property and unit-cycling commands have no linked property.
            this.PropertyCommand = new RibbonCommand(new Action<object>(PropertyExecute), new Func<bool>(PropertyCanExecute));
            this.Commands.Add(this.PropertyCommand);

            this.DesignUnitExCommand = new RibbonCommand(new Action<object>(DesignUnitExExecute), new Func<bool>(DesignUnitExCanExecute));
            this.Commands.Add(this.DesignUnitExCommand);
        }
        #endregion

        #region Public Property

        /// <summary>
        /// レイアウト完了したかどうか
        /// </summary>
        public bool IsLoadedEventEnd { get; set; }

        /// <summary>
        /// 編集中かどうか
        /// </summary>
        public bool IsCellEditing
        {
            get { return m_bIsCellEditing; }
            set
            {
                m_bIsCellEditing = value;
                // Entering cell edit clears IsSelectedRowObject, which disables cut, copy and
                // delete through their linked property, on top of the IsCellEditing checks in
                // their CanExecute methods. Leaving edit sets the flag back to true when something
                // is selected; otherwise it is left as it is.
                if (IsCellEditing)
                {
                    this.IsSelectedRowObject = false;
                }
                else
                {
                    if (this.SelectedObjects.Count > 0)
                    {
                        this.IsSelectedRowObject = true;
                    }
                }
            }
        }

        /// <summary>
        /// コマンド実行中フラグ(Viewからセットされる。)
        /// </summary>
        public bool IsCommandExecuting { get; set; }



        /// <summary>
        /// 編集操作プロパティ
        /// </summary>
        public RibbonCommand PropertyCommand
        {
            // Backed by the PropertyTableCommand dependency property; CommandInitialize assigns it
            // once.
            get { return (RibbonCommand)this.GetValue(PropertyTableCommandProperty); }
            set { this.SetValue(PropertyTableCommandProperty, value); }
        }

        /// <summary>
        /// クリップボードにオブジェクトがあるか
        /// </summary>
        public bool IsClipBord
        {
            get { return (bool)GetValue(IsClipBordObjectProperty); }
            set
            {
                // Writes only when the value differs, so assigning the current value leaves the
                // property untouched and its change callback unfired.
                if (!value.Equals((bool)GetValue(IsClipBordObjectProperty)))
                {
                    SetValue(IsClipBordObjectProperty, value);
                }
            }
        }

        /// <summary>
        /// 選択オブジェクトがあるか
        /// </summary>
        public bool IsSelectedRowObject
        {
            get { return (bool)GetValue(IsSelectedRowObjectProperty); }
            set
            {
                // Same compare-before-write guard as IsClipBord.
                if (!value.Equals((bool)GetValue(IsSelectedRowObjectProperty)))
                {
                    SetValue(IsSelectedRowObjectProperty, value);
                }
            }
        }

        /// <summary>
        /// 選択行リストが変更されているか
        /// </summary>
        public bool IsSelectChanged
        {
            get { return (bool)GetValue(IsSelectChangedProperty); }
            set
            {
                // Any assignment flips the stored value and ignores the value given, so each set,
                // even true twice in a row, changes the property and fires
                // IsSelectChangedPropertyEvent, which re-queries the layer commands.
                if ((bool)GetValue(IsSelectChangedProperty))
                {
                    SetValue(IsSelectChangedProperty, false);
                }
                else
                {
                    SetValue(IsSelectChangedProperty, true);
                }
            }

        }

        /// <summary>
        /// オブジェクトの有無
        /// </summary>
        public bool IsObject
        {
            get { return (bool)GetValue(IsObjectProperty); }
            set
            {
                // Same compare-before-write guard as IsClipBord.
                if (!value.Equals((bool)GetValue(IsObjectProperty)))
                {
                    SetValue(IsObjectProperty, value);
                }
            }
        }

        /// <summary>
        /// データのソース
        /// </summary>
        public ObservableCollection<TableItem> TableViewItems
        {
            // Rows in the same order as DesignObjects; TableDesignObjects_CollectionChanged
            // inserts and moves rows at the matching positions, and
            // UpdateSelectedObjectList(List<int>) indexes into this list directly.
            get { return m_oTableViewItems; }
        }

        /// <summary>
        /// 選択行
        /// </summary>
        public ObservableCollection<TableItem> TableViewSelectItems
        {
            // Rows selected in the grid; each add, remove, move or clear here is mirrored into
            // SelectedObjects.
            get { return m_oTableViewSelectItems; }
        }

        /// <summary>
        /// 印字Ｘ座標最大値
        /// </summary>
        public Object CoordinateXMaxValue
        {
            get { return m_oCoordinateXMaxValue; }
            set
            {
                m_oCoordinateXMaxValue = value;
                this.NotifyPropertyChanged("CoordinateXMaxValue");
            }
        }

        /// <summary>
        /// 印字Ｘ座標最小値
        /// </summary>
        public Object CoordinateXMinValue
        {
            get { return m_oCoordinateXMinValue; }
            set
            {
                m_oCoordinateXMinValue = value;
                this.NotifyPropertyChanged("CoordinateXMinValue");
            }
        }

        /// <summary>
        /// 印字Ｙ座標最大値
        /// </summary>
        public Object CoordinateYMaxValue
        {
            get { return m_oCoordinateYMaxValue; }
            set
            {
                m_oCoordinateYMaxValue = value;
                this.NotifyPropertyChanged("CoordinateYMaxValue");
            }
        }

        /// <summary>
        /// 印字Ｙ座標最小値
        /// </summary>
        public Object CoordinateYMinValue
        {
            get { return m_oCoordinateYMinValue; }
            set
            {
                m_oCoordinateYMinValue = value;
                this.NotifyPropertyChanged("CoordinateYMinValue");
            }
        }

        /// <summary>
        /// 選択された行を返す
        /// </summary>
        public override ArrayOfSelectGroup SelectedGroupObjects
        {
            get
            {
                ArrayOfSelectGroup oArrayOfSelectGroup = new ArrayOfSelectGroup();

                // Collects the distinct root group IDs of the selected rows, skipping rows whose
                // GroupId is not positive, in order of first appearance; for example, rows with
                // GroupIds 0, 3, 5, 3 yield [3, 5].
                var oGrouping = (from itm in TableViewSelectItems
                                 where itm.GroupId > 0
                                 group itm by itm.GroupId).ToList();
                if (oGrouping != null)
                {
                    for (int i = 0; i < oGrouping.Count; i++)
                    {
                        oArrayOfSelectGroup.Add(oGrouping[i].Key);
                    }
                }

                return oArrayOfSelectGroup;
            }
            set
            {
                // The setter goes straight to the base, while the getter always recomputes from
                // TableViewSelectItems.
                base.SelectedGroupObjects = value;
            }
        }
        #endregion

        #region コマンドパネル
        #region コマンドメソッド
        #region 切り取り

        /// <summary>
        /// 切り取りできるかどうか
        /// </summary>
        /// <returns></returns>
        public bool CutCanExecute()
        {
            // Refused while a cell is being edited; otherwise the base CanEditCut decides.
            if (this.IsCellEditing) return false;
            return this.CanEditCut();
        }

        /// <summary>
        /// 切り取り
        /// </summary>
        /// <param name="oParameter"></param>
        public void CutExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // GetDeleteNextFocusRowName reads where the selected objects currently sit in
                // DesignObjects, so it is called before EditCut changes the collection.
                var oNextFocusRowName = this.GetDeleteNextFocusRowName();

                this.EditCut();

                // SetFocusRow replaces the row selection with the single row of that name;
                // CommandExecuteEnd then publishes it through SelectRowChanged.
                this.SetFocusRow(oNextFocusRowName);
            }
            catch (Exception oException)
            {
                // Exceptions are logged and swallowed; the finally block still ends the command,
                // so IsCommandExecuting is reset.
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 

        #region コピー
        /// <summary>
        /// コピーできるかどうか
        /// </summary>
        /// <returns></returns>
        public bool CopyCanExecute()
        {
            // Refused during cell edit, like cut.
            if (this.IsCellEditing) return false;
            return this.CanEditCopy();
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="oParameter"></param>
        public void CopyExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                this.EditCopy();
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                // Copy passes false because the selection is unchanged, so SelectRowChanged, the
                // data panel refresh and SelectedChangeEnd are skipped.
                this.CommandExecuteEnd(false);
            }
        }
        #endregion 

        #region ペースト
        /// <summary>
        /// ペーストできるかどうか
        /// </summary>
        /// <returns></returns>
        public bool PasteCanExecute()
        {
            // テーブルはセルを編集中かも知れないので比較しない
            return this.CanEditPaste();
        }

        /// <summary>
        /// ペースト
        /// </summary>
        /// <param name="oParameter"></param>
        public void PasteExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Filled by EditPaste with the groups that came with the clipboard contents.
                ArrayOfDesignGroup oGroups = null;

                // クリップボードの内容をペーストする。
                ArrayOfDesignObject oarResult = this.EditPaste(out oGroups);

                // 何もコピーしてない時はペーストしない。
                if (oarResult == null) return;

                // The early return above still runs the finally block, so CommandExecuteEnd is
                // called even when nothing was pasted. Clearing here raises a Reset that empties
                // SelectedObjects before the pasted rows are added.
                this.TableViewSelectItems.Clear();

                // For each pasted group, selects at most one row per root group: the first member
                // that has a row and whose root GroupId has not been picked yet.
                if (oGroups.Count > 0)
                {
                    List<int> GroupedTableItem = new List<int>();

                    foreach (DesignGroupItem oGroup in oGroups)
                    {
                        foreach (string sName in this.DesignGroup.GetGroupAllItems(oGroup.GroupID))
                        {
                            // Rows are matched by EqualsName on the wrapped object; a group member
                            // with no row is skipped.
                            var oItem = this.TableViewItems.Where(item => item.SourceDesignObject.EqualsName(sName)).FirstOrDefault();
                            if (oItem != null)
                            {
                                // The group IDs picked here are carried into iGp below, so a group
                                // already picked here is not added again in the loop over pasted
                                // objects.
                                if (oItem.GroupId > 0 && !GroupedTableItem.Contains(oItem.GroupId))
                                {
                                    this.TableViewSelectItems.Add(oItem);
                                    GroupedTableItem.Add(oItem.GroupId);
                                }
                            }
                        }
                    }
                }

                // Then walks the pasted objects in order. A grouped row is added only if its root
                // group is not selected yet, so a group appears as one selected row, while each
                // ungrouped pasted object with a row is added. Example: pasted A and B in root
                // group 7 plus ungrouped C, with nothing picked above, select A and C.
                if (oarResult.Count > 0)
                {
                    List<int> iGp = this.TableViewSelectItems.Where(item => item.GroupId > 0).Select(item => item.GroupId).ToList();

                    foreach (DesignObject oObject in oarResult)
                    {
                        var oItem = this.TableViewItems.Where(item => item.SourceDesignObject.EqualsName(oObject.Name)).FirstOrDefault();
                        if (oItem != null)
                        {
                            if (oItem.GroupId > 0)
                            {
                                if (!iGp.Contains(oItem.GroupId))
                                {
                                    this.TableViewSelectItems.Add(oItem);
                                    iGp.Add(oItem.GroupId);
                                }
                            }
                            else
                            {
                                this.TableViewSelectItems.Add(oItem);
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 

        #region 削除
        /// <summary>
        /// 削除できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool DeleteCanExecute()
        {
            // Refused during cell edit, like cut.
            if (this.IsCellEditing) return false;
            return this.CanEditDelete();
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="oParameter"></param>
        public void DeleteExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Same order as CutExecute: find the follow-up row before EditDelete changes
                // DesignObjects.
                var oNextFocusRowName = this.GetDeleteNextFocusRowName();

                this.EditDelete();

                this.SetFocusRow(oNextFocusRowName);
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 

        #region 全て選択

        /// <summary>
        /// すべて選択できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool SelectAllCanExecute()
        {
            // No cell-edit check here, unlike cut, copy and delete.
            return this.CanEditSelectAll();
        }

        /// <summary>
        /// すべて選択
        /// </summary>
        /// <param name="oParameter"></param>
        public void SelectAllExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();
                // Clear raises a Reset that empties SelectedObjects; each Add then appends that
                // row's object, so afterwards SelectedObjects holds every row's object in table
                // order.
                this.TableViewSelectItems.Clear();

                foreach (TableItem oItem in this.TableViewItems)
                {
                    this.TableViewSelectItems.Add(oItem);
                }
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 

        #region 前面表示

        /// <summary>
        /// 前面表示できるかどうか（親タブアイテム）
        /// </summary>
        /// <returns></returns>
        public bool SendToTopLayerParentCanExecute()
        {
            bool bReturn = false;
            // Used by the parent menu entry, which offers both top and front moves.
            if (this.CanArrangeBringToTop() || this.CanArrangeBringToFront())
            {
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// 前面表示できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool SendToTopLayerCanExecute()
        {
            return this.CanArrangeBringToTop();
        }

        /// <summary>
        /// 前面表示
        /// </summary>
        /// <param name="oParameter"></param>
        public void SendToTopLayerExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Reached from SendToTopLayerCommand and from its parent entry.
                this.ArrangeBringToTop();
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }

        /// <summary>
        /// 最前面表示できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool SendToFrontLayerCanExecute()
        {
            return this.CanArrangeBringToFront();
        }

        /// <summary>
        /// 最前面表示
        /// </summary>
        /// <param name="oParameter"></param>
        public void SendToFrontLayerExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Wired to SendToFrontLayerCommand.
                this.ArrangeBringToFront();
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 

        #region 背面表示

        /// <summary>
        /// 背面表示できるかどうか（親タブアイテム）
        /// </summary>
        /// <returns></returns>
        public bool SendToLowestLayerParentCanExecute()
        {
            bool bReturn = false;
            // Used by the parent menu entry, which offers both bottom and back moves.
            if (this.CanArrangeSendToBottom() || this.CanArrangeSendToBack())
            {
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// 背面表示できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool SendToLowestLayerCanExecute()
        {
            return this.CanArrangeSendToBottom();
        }

        /// <summary>
        /// 背面表示
        /// </summary>
        /// <param name="oParameter"></param>
        public void SendToLowestLayerExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Reached from SendToLowestLayerCommand and from its parent entry.
                this.ArrangeSendToBottom();
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }

        /// <summary>
        /// 最背面表示できるかどうか
        /// </summary>
        /// <returns></returns>
        public bool SendToBackLayerCanExecute()
        {
            return this.CanArrangeSendToBack();
        }

        /// <summary>
        /// 最背面表示
        /// </summary>
        /// <param name="oParameter"></param>
        public void SendToBackLayerExecute(object oParameter)
        {
            try
            {
                this.CommandExecuteStart();

                // Wired to SendToBackLayerCommand.
                this.ArrangeSendToBack();
            }
            catch (Exception oException)
            {
                Library.OutputExceptionLog(oException);
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion 
        #region プロパティ
        /// <summary>
        /// プロパティできるかどうか
        /// </summary>
        /// <returns></returns>
        public bool PropertyCanExecute()
        {
            bool bReturn = false;
            // Enabled when the base m_oSelectedObjects has at least one object; unlike cut and
            // copy, cell editing is not checked.
            if (this.m_oSelectedObjects.Count > 0)
            {
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// プロパティ処理
        /// </summary>
        /// <param name="oParameter"></param>
        public void PropertyExecute(object oParameter)
        {
            // There is no catch here, unlike the edit commands: an exception from SelectProperty
            // passes to the caller after CommandExecuteEnd has run.
            try
            {
                this.CommandExecuteStart();
                this.SelectProperty();
            }
            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion
        
        #region DesignUnitExCommand

        /// <summary>
        /// DesignUnitExCommandを実行できるか判定する
        /// </summary>
        /// <returns>実行できるか判定結果</returns>
        /// <remarks>
        /// <para>Commands::DesignUnitExCommand</para>
        /// </remarks>
        public bool DesignUnitExCanExecute()
        {
            // Always returns true, so unit cycling is offered even with no objects.
            return true;
        }

        /// <summary>
        /// DesignUnitExCommand実行
        /// </summary>
        /// <param name="oParameter">Commandのパラメータ</param>
        /// <remarks>
        /// <para>Commands::DesignUnitExCommand</para>
        /// </remarks>
        public void DesignUnitExExecute(object oParameter)
        {
            // No catch: exceptions pass to the caller after the finally block.
            try
            {
                this.CommandExecuteStart();

                // Cycles the unit one step per call: Mm to Dot, Dot to Inch, Inch to Mm. It reads
                // Manager.Design.CoordinateUnit but writes Manager.Design.Settings.CoordinateUnit;
                // any other value leaves the setting unchanged.
                switch (Manager.Design.CoordinateUnit)
                {
                    case EnumCoordinateUnit.Mm:      // mm → dot
                        Manager.Design.Settings.CoordinateUnit = EnumCoordinateUnit.Dot;
                        break;
                    case EnumCoordinateUnit.Inch:      // inc → mm
                        Manager.Design.Settings.CoordinateUnit = EnumCoordinateUnit.Mm;
                        break;
                    case EnumCoordinateUnit.Dot:      // dot → inc
                        Manager.Design.Settings.CoordinateUnit = EnumCoordinateUnit.Inch;
                        break;
                }
            }

            finally
            {
                this.CommandExecuteEnd();
            }
        }
        #endregion
        #endregion 
        #endregion

        #region Public Method
        /// <summary>
        /// 選択オブジェクト変更後の処理
        /// </summary>
        public void SelectRowChanged()
        {
            // Publishes a selection change in this order: IsSelectedRowObject follows
            // HasSelectedObject to re-query cut, copy and delete; IsSelectChanged flips to
            // re-query the layer commands; the data panel is shown for the selection; then
            // SelectedChangeEnd is raised.
            this.IsSelectedRowObject = this.HasSelectedObject;
            this.IsSelectChanged = true;
            Manager.Design.ShowDataPanel(this.SelectedObjects);
            if (this.SelectedChangeEnd != null)
            {
                this.SelectedChangeEnd(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 座標最小最大値更新
        /// </summary>
        public void UpdateCoordinateMinMax()
        {
            // Nothing is updated until TableViewModel_SettingsChanged has assigned Settings; the
            // bounds keep their previous values.
            if (this.Settings == null)
            {
                return;
            }

            UnitConverter oUnitConverter = new UnitConverter();

            UnitConverter.ConvertParam oParam = new UnitConverter.ConvertParam();
            // The bounds are fixed at -5000 to 5000 in millimetres and converted from that base
            // into the current coordinate unit at the current dot density, so the same physical
            // range applies whichever unit the grid shows.
            oParam.BaseUnit = EnumCoordinateUnit.Mm;
            oParam.Unit = Manager.Design.CoordinateUnit;
            oParam.Density = Manager.Design.DotDensity;

            this.CoordinateXMinValue = oUnitConverter.Convert(-5000, typeof(decimal), oParam, CultureInfo.CurrentCulture);
            this.CoordinateXMaxValue = oUnitConverter.Convert(5000, typeof(decimal), oParam, CultureInfo.CurrentCulture);
            this.CoordinateYMinValue = oUnitConverter.Convert(-5000, typeof(decimal), oParam, CultureInfo.CurrentCulture);
            this.CoordinateYMaxValue = oUnitConverter.Convert(5000, typeof(decimal), oParam, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// DataGridの選択行を更新
        /// </summary>
        public void UpdateSelectedObjectList()
        {
            // The handler is unhooked while the selection is rebuilt, so this change reaches the
            // grid but is not copied into SelectedObjects and SelectRowChanged is not called.
            m_oTableViewSelectItems.CollectionChanged -= new NotifyCollectionChangedEventHandler(TableViewSelectItems_CollectionChanged);

            if (this.DesignObjects.Count > 0)
            {
                this.TableViewSelectItems.Clear();
                // With design objects present, selects just the row whose object matches
                // DesignObjects[0], the first object in the collection; if no row matches by name,
                // the selection stays empty.
                TableItem oTableItem = this.TableViewItems.Where(item => item.SourceDesignObject.EqualsName(this.DesignObjects[0].Name)).FirstOrDefault();
                if (oTableItem != null)
                {
                    this.TableViewSelectItems.Add(oTableItem);
                }
            }
            else
            {
                this.TableViewSelectItems.Clear();
            }

            // Rehooked afterwards; the unhook and rehook must stay paired, or mirroring stops or
            // runs twice per change.
            m_oTableViewSelectItems.CollectionChanged += new NotifyCollectionChangedEventHandler(TableViewSelectItems_CollectionChanged);
 
        }

        /// <summary>
        /// 対象行の選択データを更新する
        /// </summary>
        /// <param name="nIndexList"></param>
        public void UpdateSelectedObjectList(List<int> nIndexList)
        {
            // Ignored while a command runs, so selection reports from the view during a command do
            // not overwrite the selection the command sets up.
            if (this.IsCommandExecuting)
            {
                return;
            }

            // Clear raises a Reset that empties SelectedObjects; each Add below appends to it.
            this.TableViewSelectItems.Clear();

            int nIndex = -1;

            // Each entry is a position in TableViewItems; for example, [0, 2] selects the first
            // and third rows. An index outside the list throws from the collection indexer.
            for (int i = 0; i < nIndexList.Count; i++)
            {
                nIndex = nIndexList[i];
                this.TableViewSelectItems.Add(this.TableViewItems[nIndex]);
            }

            // Unlike the parameterless overload, this one publishes the change through
            // SelectRowChanged.
            this.SelectRowChanged();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// コマンド実行開始の共通処理
        /// </summary>
        private void CommandExecuteStart()
        {
            // Stays true until CommandExecuteEnd; UpdateSelectedObjectList(List<int>) checks it.
            this.IsCommandExecuting = true;

            // 右クリックメニューを閉じる
            this.CloseContextMenu();
        }

        /// <summary>
        /// コマンド実行終了の共通処理
        /// </summary>
        private void CommandExecuteEnd(bool bIsSelectObjectChanged = true)
        {
            // SelectRowChanged runs before the flag is cleared, so selection reports raised while
            // it runs still see IsCommandExecuting as true.
            if (bIsSelectObjectChanged)
            {
                this.SelectRowChanged();
            }
            this.IsCommandExecuting = false;
        }

        /// <summary>
        /// 設定変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableViewModel_SettingsChanged(object sender, EventArgs e)
        {
            // Rebinds to the current Settings object. Removing before adding keeps a single
            // subscription when the same object comes back, since removing a handler that is not
            // attached does nothing.
            this.Settings = Manager.Design.Settings;
            if (this.Settings != null)
            {
                this.Settings.PropertyChanged -= new PropertyChangedEventHandler(DesignSettings_PropertyChanged);
                this.Settings.PropertyChanged += new PropertyChangedEventHandler(DesignSettings_PropertyChanged);
            }

            if (this.DesignObjects != null)
            {
                // Same remove-then-add pattern for DesignObjects, so repeated settings changes do
                // not stack handlers on the same collection.
                this.DesignObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(TableDesignObjects_CollectionChanged);
                this.DesignObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(TableDesignObjects_CollectionChanged);

                // Rows are rebuilt from scratch so that they match DesignObjects position for
                // position.
                if (m_oTableViewItems.Count > 0)
                {
                    m_oTableViewItems.Clear();
                }

                foreach (DesignObject oObject in DesignObjects)
                {
                    m_oTableViewItems.Add(new TableItem(oObject));
                }
            }
        }

        /// <summary>
        /// 設定のプロパティ変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DesignSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only PrinterModel and PrinterDpm changes are handled; both call UpdateDpm and then
            // NotifyPrinterChanged, in that order.
            switch (e.PropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    this.UpdateDpm();
                    this.NotifyPrinterChanged();
                    break;
            }
        }

        /// <summary>
        /// デザインオブジェクトの変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableDesignObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // IsObject is refreshed first, for every kind of change, so Select all is re-queried
            // whenever DesignObjects changes.
            IsObject = HasObject;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // New rows are inserted at the same positions as the new objects; for
                        // example, two objects added at NewStartingIndex 3 become rows 3 and 4.
                        int nIndex = e.NewStartingIndex;
                        foreach (DesignObject oObject in e.NewItems)
                        {
                            m_oTableViewItems.Insert(nIndex, new TableItem(oObject));
                            nIndex++;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    if (e.OldItems != null)
                    {
                        // Only single-item moves are mirrored, using the same old and new indexes
                        // as in DesignObjects; a multi-item move leaves the rows as they are.
                        if (e.OldItems.Count == 1)
                        {
                            m_oTableViewItems.Move(e.OldStartingIndex, e.NewStartingIndex);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        int nIndex = -1;
                        foreach (DesignObject oObject in e.OldItems)
                        {
                            // Removed rows are located by the wrapped object's Equals, not by
                            // index; an object with no row is skipped.
                            IEnumerable<TableItem> oGetTableItmes = m_oTableViewItems.Where(oItem => oItem.SourceDesignObject.Equals(oObject));
                            if (oGetTableItmes.Count() > 0)
                            {
                                nIndex = m_oTableViewItems.IndexOf(oGetTableItmes.First());
                                if (nIndex >= 0)
                                {
                                    m_oTableViewItems.RemoveAt(nIndex);
                                }
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    // Replace and Reset both rebuild every row from DesignObjects.
                    m_oTableViewItems.Clear();
                    foreach (DesignObject oObject in this.DesignObjects)
                    {
                        m_oTableViewItems.Add(new TableItem(oObject));
                    }
                    break;
            }
        }

        /// <summary>
        /// 選択行の変更を選択オブジェクトに反映する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableViewSelectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps SelectedObjects holding the design objects behind the selected rows, one per
            // row, by replaying each row change on it.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (TableItem oItem in e.NewItems)
                        {
                            // Added rows append their objects in the order they arrive.
                            this.SelectedObjects.Add(oItem.SourceDesignObject);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    if (e.OldItems != null)
                    {
                        if (e.OldItems.Count == 1)
                        {
                            // A move reuses the row indexes on SelectedObjects, which matches only
                            // while both lists hold the same items in the same order.
                            this.SelectedObjects.Move(e.OldStartingIndex, e.NewStartingIndex);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        int nIndex = -1;
                        foreach (TableItem oItem in e.OldItems)
                        {
                            // Removal goes by the object's position in SelectedObjects; objects
                            // not found are skipped.
                            nIndex = this.SelectedObjects.IndexOf(oItem.SourceDesignObject);
                            if (nIndex >= 0)
                            {
                                this.SelectedObjects.RemoveAt(nIndex);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    // Clear() on TableViewSelectItems arrives here as Reset, so SelectedObjects is
                    // cleared and refilled from the remaining rows, which after a Clear is none.
                    this.SelectedObjects.Clear();
                    foreach (TableItem oItem in TableViewSelectItems)
                    {
                        this.SelectedObjects.Add(oItem.SourceDesignObject);
                    }
                    break;
            }
        }

        /// <summary>
        /// クリップボードの変更通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ClipboardChanged(object sender, EventArgs e)
        {
            // Starts from false, so an empty clipboard ends with Paste disabled; a DesignClipboard
            // entry, or failing that image data, enables it.
            this.IsClipBord = false;
            IDataObject oIData = Clipboard.GetDataObject();
            if (oIData != null)
            {
                this.IsClipBord = oIData.GetDataPresent(typeof(DesignClipboard));
                if (!this.IsClipBord)
                {
                    this.IsClipBord = this.HasImageDataPresent(oIData);
                }
            }
        }

        /// <summary>
        /// プロパティ IsClipBordObject の変更通知
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void IsClipBordObjectPropertyChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // Static dependency-property callback: forwards the change to this instance's
            // UpdateCommands with the property, re-querying the commands linked to it.
            TableViewModel oVM = o as TableViewModel;
            oVM.UpdateCommands(IsClipBordObjectProperty);
        }

        /// <summary>
        /// プロパティ IsSelectedObject の変更通知
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void IsSelectedRowObjectPropertyChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // Re-queries cut, copy and delete, which were built with IsSelectedRowObjectProperty.
            TableViewModel oVM = o as TableViewModel;
            oVM.UpdateCommands(IsSelectedRowObjectProperty);
        }

        /// <summary>
        /// プロパティ IsSelectChanged の変更通知
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void IsSelectChangedPropertyEvent(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // Re-queries the four single-step layer commands.
            TableViewModel oVM = o as TableViewModel;
            oVM.UpdateCommands(IsSelectChangedProperty);
        }

        /// <summary>
        /// プロパティ Is IsObject の変更通知
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void IsObjectPropertyChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // Re-queries Select all.
            TableViewModel oVM = o as TableViewModel;
            oVM.UpdateCommands(IsObjectProperty);
        }

        /// <summary>
        /// 削除の場合フォーカスする行を取得する。
        /// </summary>
        /// <returns></returns>
        private string GetDeleteNextFocusRowName()
        {
            string sNextSelectName = string.Empty;

            // Positions of the selected objects in DesignObjects, sorted ascending so that the
            // last entry is the highest index.
            List<int> iselectIndexs = this.DesignObjects.IndexOf(m_oSelectedObjects);

            iselectIndexs.Sort();

            // Prefers the object just after the highest selected index. Example with 5 objects:
            // selected indexes 1 and 3 give index 4, whose name is returned.
            int iNextSelectIndex = iselectIndexs[iselectIndexs.Count - 1] + 1;

            if (this.DesignObjects.Count - 1 >= iNextSelectIndex)
            {
                sNextSelectName = this.DesignObjects[iNextSelectIndex].Name;
            }
            else
            {
                // If that runs past the end, scans down from the last object for the first
                // unselected one. Example with 5 objects: selected 3 and 4 give 5, which is out of
                // range; indexes 4 and 3 are selected, so index 2 is returned. If every object is
                // selected, string.Empty is returned.
                for (int iTempIndex = this.DesignObjects.Count - 1; iTempIndex >= 0; iTempIndex--)
                {
                    if (iselectIndexs.IndexOf(iTempIndex) == -1)
                    {
                        sNextSelectName = this.DesignObjects[iTempIndex].Name;
                        break;
                    }
                }
            }

            return sNextSelectName;
        }

        /// <summary>
        /// DataGridの指定行にフォーカスを設定する
        /// </summary>
        /// <param name="sNextSelectName"></param>
        private void SetFocusRow(string sNextSelectName)
        {
            // Replaces the whole row selection with at most one row, the first whose object
            // matches the name; the Clear and the Add are mirrored into SelectedObjects.
            this.TableViewSelectItems.Clear();

            foreach (TableItem oItem in TableViewItems)
            {
                if (oItem.SourceDesignObject.EqualsName(sNextSelectName))
                {
                    this.TableViewSelectItems.Add(oItem);
                    break;
                }
            }
        }

        /// <summary>
        /// 右クリックメニューを閉じる。
        /// </summary>
        private void CloseContextMenu()
        {
            // コンテキストメニューで編集処理を行った場合はクローズする
            if (Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table)
            {
                // Closes the popups of the front or back table view, whichever work window is
                // active; with any other window active, nothing is closed.
                Manager.Design.TableFrontView.dxbManager.CloseAllPopups();
            }
            else if (Manager.Window.ActiveWorkWindow == EnumWorkWindow.TableBack)
            {
                Manager.Design.TableBackView.dxbManager.CloseAllPopups();
            }
        }
        #endregion
        #region Grouping

        /// <summary>
        /// グルーピングされているデザインオブジェクトを取得する
        /// </summary>
        /// <param name="oGroups"></param>
        /// <returns></returns>
        private ArrayOfDesignObject GetSelectGroupingDesignObject(out ArrayOfDesignGroup oGroups)
        {
            // For each distinct root group among the selected rows, adds every related DesignGroup
            // entry from GetGroupAllIDs to oGroups and every member object from GetGroupAllItems
            // to the result.
            ArrayOfDesignObject oSelectedGroupObject = new ArrayOfDesignObject();
            oGroups = new ArrayOfDesignGroup();

            var oGrouping = (from itm in this.TableViewSelectItems
                             where itm.GroupId > 0
                             group itm by itm.GroupId).ToList();
            if (oGrouping != null)
            {
                for (int i = 0; i < oGrouping.Count; i++)
                {
                    int nGroupId = oGrouping[i].Key;
                    List<int> oGroupIds = this.DesignGroup.GetGroupAllIDs(nGroupId);
                    if (oGroupIds != null)
                    {
                        foreach (int nId in oGroupIds)
                        {
                            // Each ID is resolved to its group entry in DesignGroup; IDs with no
                            // entry are skipped.
                            var oGroup = this.DesignGroup.Where(grp => grp.GroupID == nId).FirstOrDefault();
                            if (oGroup != null)
                            {
                                oGroups.Add(oGroup);
                            }
                        }
                    }

                    foreach (var sName in this.DesignGroup.GetGroupAllItems(nGroupId))
                    {
                        // Members are matched to design objects by exact Name and added once each;
                        // names with no object are skipped. Example: a selected row in root group
                        // 2, whose items are A and B, gives [A, B].
                        var oObject = this.DesignObjects.Where(obj => obj.Name == sName).FirstOrDefault();
                        if (oObject != null && !oSelectedGroupObject.Contains(oObject))
                        {
                            oSelectedGroupObject.Add(oObject);
                        }
                    }
                }
            }

            return oSelectedGroupObject;
        }

        /// <summary>
        /// テーブルビュー専用切り取り（グルーピングアイテムを取得）
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected override void EditCut(ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null)
        {
            // The incoming arguments are replaced: the groups are recomputed from the selected
            // rows and passed to the base cut.
            GetSelectGroupingDesignObject(out oGroups);
            base.EditCut(oGroups);
        }

        /// <summary>
        /// テーブルビュー専用コピー（グルーピングアイテムを取得）
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected override void EditCopy(ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null)
        {
            // Splits the clipboard contents in two: whole-group members, and selected objects not
            // among them (matched by name). Example: selection A (in group 2) and ungrouped C,
            // with group 2 holding A and B, copies [C] as plain objects and [A, B] along with
            // group 2.
            ArrayOfDesignObject oGroupObject = GetSelectGroupingDesignObject(out oGroups);
            var oSelectObject = new ArrayOfDesignObject();
            foreach (var oSelectObj in this.SelectedObjects)
            {
                if (oGroupObject.Count(obj => obj.Name == oSelectObj.Name) == 0)
                {
                    oSelectObject.Add(oSelectObj);
                }
            }

            // Writes to the clipboard directly through Manager.Design.SetClipboard rather than
            // through the base EditCopy.
            Manager.Design.SetClipboard(oSelectObject, oGroups, oGroupObject);
        }

        /// <summary>
        /// テーブルビュー専用削除（グルーピングアイテムを取得）
        /// </summary>
        /// <param name="oGroups"></param>
        /// <param name="oGroupObjects"></param>
        protected override void EditDelete(ArrayOfDesignGroup oGroups = null, ArrayOfDesignObject oGroupObjects = null)
        {
            // Same as EditCut: groups are recomputed from the selected rows and passed to the base
            // delete.
            GetSelectGroupingDesignObject(out oGroups);
            base.EditDelete(oGroups);
        }

        #endregion
        #region TableItemクラス

        /// <summary>
        /// データ一覧のデータ
        /// </summary>
        public class TableItem : INotifyPropertyChanged, ICloneable
        {
            #region Fields

            /// <summary>
            /// もとになるデザインオブジェクト
            /// </summary>
            private DesignObject m_oSourceDesignObject;

            /// <summary>
            /// フォントのタイプ設定
            /// </summary>
            private MLDataBase m_oFontTypeSettings;
            #endregion

            #region Constructor

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="oDesignObject"></param>
            public TableItem(DesignObject oDesignObject)
            {
                // Subscribes to the source object so that its property changes surface as change
                // notices for this row's columns.
                this.m_oSourceDesignObject = oDesignObject;
                this.m_oSourceDesignObject.PropertyChanged += new PropertyChangedEventHandler(m_oSourceDesignObject_PropertyChanged);
                // Text objects keep font settings in a separate MLDataBase, whose PropertyChanged
                // is routed to the same handler, so changes reported there also refresh
                // TypeString.
                if (oDesignObject.ObjectType == EnumObjectType.Text)
                {
                    this.m_oFontTypeSettings = (oDesignObject as Text).FontTypeSettings as MLDataBase;
                    this.m_oFontTypeSettings.PropertyChanged += new PropertyChangedEventHandler(m_oSourceDesignObject_PropertyChanged);
                }
            }
            #endregion

            #region Event
            /// <summary>
            /// プロパティ変更通知
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            #endregion

            #region Public Propeperty

            /// <summary>
            /// もとになるデザインオブジェクト
            /// </summary>
            public DesignObject SourceDesignObject
            {
                get { return this.m_oSourceDesignObject; }
            }

            /// <summary>
            /// デザインオブジェクトの名前
            /// </summary>
            public string Name
            {
                // The setter accepts and discards any value, so edits to this column do not rename
                // the object.
                get { return this.m_oSourceDesignObject.Name; }
                set { }
            }

            /// <summary>
            /// Ｙ座標
            /// </summary>
            public object YObject
            {
                get
                {
                    // Returns null when the position cannot be edited. Otherwise Y in dots is
                    // shown as mm or inch text in format ##0.#### (at least one integer digit, up
                    // to four decimals, no trailing zeros, so 12.50 becomes 12.5), or as the raw
                    // dot value.
                    object oValue = null;

                    try
                    {
                        // 編集可能
                        if (this.SourceDesignObject.CanEditPos == true)
                        {
                            if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Mm)
                            {
                                oValue = DesignLibrary.DotToMm(Manager.Design.DotDensity, this.SourceDesignObject.Y).ToString("##0.####");
                            }
                            else if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Inch)
                            {
                                oValue = DesignLibrary.DotToInch(Manager.Design.DotDensity, this.SourceDesignObject.Y).ToString("##0.####");
                            }
                            else
                            {
                                oValue = this.SourceDesignObject.Y;
                            }
                        }

                        // Grouped rows append the root group ID: a Y of 12.5 mm in group 4 shows
                        // "12.5,4", and a non-editable grouped row shows ",4" because a null
                        // argument formats as empty.
                        if (this.GroupId > 0)
                        {
                            return string.Format("{0},{1}", oValue, this.GroupId);
                        }
                    }
                    catch
                    {
                    }

                    // Any exception inside is swallowed, and whatever oValue held at that point is
                    // returned.
                    return oValue;
                }
                set
                {
                    // Text is parsed as a double (0 if it does not parse) and converted back to
                    // dots for mm or inch. In dot units it must parse as an integer, so "12.5" or
                    // unparsable text sets Y to 0.
                    double dValue = 0;
                    double.TryParse(value.ToString(), out dValue);
                    if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Mm)
                    {
                        this.SourceDesignObject.Y = DesignLibrary.MmToDot(Manager.Design.DotDensity, dValue);
                    }
                    else if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Inch)
                    {
                        this.SourceDesignObject.Y = DesignLibrary.InchToDot(Manager.Design.DotDensity, dValue);
                    }
                    else
                    {
                        int iValue = 0;
                        int.TryParse(value.ToString(), out iValue);
                        this.SourceDesignObject.Y = iValue;
                    }
                }
            }

            /// <summary>
            /// X座標
            /// </summary>
            public object XObject
            {
                get
                {
                    object oValue = null;

                    try
                    {
                        // Command objects have no X value: null is returned before the position
                        // and group checks.
                        if (this.SourceDesignObject.ObjectType == EnumObjectType.Command)
                        {
                            return oValue;
                        }

                        // 編集可能
                        if (this.SourceDesignObject.CanEditPos == true)
                        {
                            if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Mm)
                            {
                                oValue = DesignLibrary.DotToMm(Manager.Design.DotDensity, this.SourceDesignObject.X).ToString("##0.####");
                            }
                            else if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Inch)
                            {
                                oValue = DesignLibrary.DotToInch(Manager.Design.DotDensity, this.SourceDesignObject.X).ToString("##0.####");
                            }
                            else
                            {
                                oValue = this.SourceDesignObject.X;
                            }
                        }

                        // Same group suffix as YObject, so a grouped row's X also reads like
                        // "3.2,4".
                        if (this.GroupId > 0)
                        {
                            return string.Format("{0},{1}", oValue, this.GroupId);
                        }
                    }
                    catch
                    {
                    }

                    return oValue;
                }
                set
                {
                    // Same parsing rules as the YObject setter, applied to X.
                    double dValue = 0;
                    double.TryParse(value.ToString(), out dValue);
                    if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Mm)
                    {
                        this.SourceDesignObject.X = DesignLibrary.MmToDot(Manager.Design.DotDensity, dValue);
                    }
                    else if (Manager.Design.CoordinateUnit == EnumCoordinateUnit.Inch)
                    {
                        this.SourceDesignObject.X = DesignLibrary.InchToDot(Manager.Design.DotDensity, dValue);
                    }
                    else
                    {
                        int iValue = 0;
                        int.TryParse(value.ToString(), out iValue);
                        this.SourceDesignObject.X = iValue;
                    }
                }
            }

            /// <summary>
            /// デザインオブジェクトのタイプ文字列
            /// </summary>
            public string TypeString
            {
                get { return this.m_oSourceDesignObject.TypeString; }
            }

            /// <summary>
            /// データ文字列
            /// </summary>
            public string DataString
            {
                get
                {
                    // Built in priority order: composite symbols and UHF RFID objects with a
                    // non-Other reference get their own two-variable text and return at once;
                    // everything else goes through the reference-type switch.
                    var oData = string.Empty;

                    bool bCallGraphic = false;

                    string sCallName = string.Empty;

                    // A graphic whose GraphicType is Call and whose CallType is Global is flagged
                    // here, so the Global case below shows its call name instead of variable
                    // names.
                    if (SourceDesignObject.ObjectType == EnumObjectType.Graphic)
                    {
                        var oGraphic = SourceDesignObject as Common.Design.Data.Graphic;
                        if (oGraphic.GraphicType == EnumGraphicType.Call && oGraphic.CallType == EnumCallType.Global)
                        {
                            bCallGraphic = true;
                            sCallName = oGraphic.CallName;
                        }
                    }

                    // 複合シンボル取得
                    if (SourceDesignObject.ObjectType == EnumObjectType.CompositeSymbol && SourceDesignObject.DataReferenceType != EnumDataReferenceType.Other)
                    {
                        var oSymbol = SourceDesignObject as CompositeSymbol;
                        if (oSymbol != null)
                        {
                            oData = GetGlobalVariableStringForCompositeSymbol(oSymbol);
                            return oData;
                        }
                    }

                    // RFIDの取得
                    if (SourceDesignObject.ObjectType == EnumObjectType.Rfid && SourceDesignObject.DataReferenceType != EnumDataReferenceType.Other)
                    {
                        var oRfid = SourceDesignObject as Rfid;
                        // Only UHF RFID gets the EPC/USER text; other bands fall through to the
                        // switch.
                        if (oRfid != null && oRfid.CommunicationBand == EnumCommunicationBand.UHF)
                        {
                            oData = GetGlobalVariableStringForRFID(oRfid);
                            return oData;
                        }
                    }

                    string sPrefix;
                    string sSuffix;
                    switch (SourceDesignObject.DataReferenceType)
                    {
                        case EnumDataReferenceType.Global:

                            if (bCallGraphic)
                            {
                                // A global call graphic shows its call name through
                                // FormatVariableNameWithCallGraphic, and no variable lookup is
                                // done.
                                oData = FormatVariableNameWithCallGraphic(sCallName);
                                break;
                            }

                            // Global reference: the object's global variable numbers, minus the
                            // print-condition variable; if that leaves none, all of them are used.
                            // The loop overwrites oData, so the last number wins. Example: numbers
                            // n1 and n2 with print condition n1 show n2; n1 alone with condition
                            // n1 still shows n1.
                            var oVR = SourceDesignObject.GetGlobalVariableNumbers();
                            var oVRFiltered = oVR.Where(oItem => !oItem.Equals(SourceDesignObject.PrintConditionSettings.VariableNumber));
                            if (oVRFiltered.Count() == 0)
                            {
                                oVRFiltered = oVR; // フィルタリング結果は0だったので、再度追加する。
                            }

                            foreach (var oItem in oVRFiltered)
                            {
                                // GetVariableWithText reports whether the object has prefix or
                                // suffix text; when it does, that text is shown around the
                                // variable name.
                                if (SourceDesignObject.GetVariableWithText(out sPrefix, out sSuffix))
                                {
                                    oData = GetGlobalVariableStringWithText(oItem, sPrefix, sSuffix);
                                }
                                else
                                {
                                    oData = GetGlobalVariableString(oItem);
                                }
                            }

                            break;
                        case EnumDataReferenceType.LocalInValid:
                        case EnumDataReferenceType.GlobalInValid:

                            // Invalid references: a Call graphic shows the InvalidCall resource
                            // text; any other object, or a call whose resource text is empty,
                            // shows the invalid-variable text, with prefix and suffix when they
                            // are set.
                            if (SourceDesignObject.ObjectType == EnumObjectType.Graphic && ((SourceDesignObject as Common.Design.Data.Graphic).GraphicType == EnumGraphicType.Call))
                            {
                                oData = Manager.Design.GetBaseString("ObjectData.InvalidCall");
                            }

                            if (!string.IsNullOrEmpty(oData))
                            {
                                break;
                            }

                            SourceDesignObject.GetVariableWithText(out sPrefix, out sSuffix);
                            oData = GetInvalidReferenceString(sPrefix, sSuffix);
                            break;
                        default:
                            // Other reference types show the object's own DataString.
                            oData = SourceDesignObject.DataString;
                            break;
                    }

                    return oData;
                }
            }

            /// <summary>
            /// グループのID
            /// </summary>
            public int GroupId
            {
                get
                {
                    // Looked up by object name on every read, so the value follows regrouping
                    // without any caching; the code here treats values above 0 as grouped.
                    return Manager.Design.GetRootGroupId(this.SourceDesignObject.Name);
                }
            }
            #endregion

            #region Private Method
            /// <summary>
            /// もとになるオブジェクトのプロパティ変更イベント
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            void m_oSourceDesignObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // With no listener attached there is nothing to forward.
                if (this.PropertyChanged == null)
                {
                    return;
                }

                // Translates source property names into this row's column names: X, Y and
                // IsDesignArea affect the coordinate columns, type-related names TypeString,
                // data-related names DataString, and Grouping also the coordinates, because those
                // carry the group suffix.
                switch (e.PropertyName)
                {
                    case "Name":
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                        break;

                    case "X":
                        this.PropertyChanged(this, new PropertyChangedEventArgs("XObject"));
                        break;

                    case "Y":
                        this.PropertyChanged(this, new PropertyChangedEventArgs("YObject"));
                        break;

                    case "IsDesignArea":
                        this.PropertyChanged(this, new PropertyChangedEventArgs("XObject"));
                        this.PropertyChanged(this, new PropertyChangedEventArgs("YObject"));
                        break;

                    case "FontTypeSettings":
                    case "FontType":
                    case "FontName":
                    case "BarcodeType":
                    case "TwoDimensionCodeType":
                    case "CompositeType":
                    case "Direction":
                    case "HeadBlock":
                    case "InletType":
                    case "RowCount":
                    case "ColumnCount":
                    case "CommunicationBand":
                    case "UHFSettings":
                        // When a Text object's FontTypeSettings is replaced, the handler moves
                        // from the old settings object to the new one, so later changes inside the
                        // font settings still reach this row.
                        if (e.PropertyName == "FontTypeSettings")
                        {
                            if (this.m_oSourceDesignObject is Text)
                            {
                                if (this.m_oFontTypeSettings != null)
                                {
                                    this.m_oFontTypeSettings.PropertyChanged -= new PropertyChangedEventHandler(m_oSourceDesignObject_PropertyChanged);
                                }
                                this.m_oFontTypeSettings = (m_oSourceDesignObject as Text).FontTypeSettings as MLDataBase;
                                if (this.m_oFontTypeSettings != null)
                                {
                                    this.m_oFontTypeSettings.PropertyChanged += new PropertyChangedEventHandler(m_oSourceDesignObject_PropertyChanged);
                                }
                            }
                        }
                        // Every name in this case refreshes TypeString alone.
                        this.PropertyChanged(this, new PropertyChangedEventArgs("TypeString"));
                        break;
                    case "DataString":
                    case "DataType":
                    case "CommandDataType":
                    case "GraphicType":
                    case "CallType":
                    case "CallName":
                    case "PasteText":
                    case "PasteData":
                    case "PasteData1":
                    case "PasteData2":
                    case "PasteCommand":
                    case "VariableReference":
                    case "VariableReference1":
                    case "VariableReference2":
                    case "VariableNumber":
                    case "VariableNumber1":
                    case "VariableNumber2":
                    case "VariablePrefix":
                    case "VariableSuffix":
                    case "FileName":
                    case "UHFData":
                        // Every name in this case refreshes DataString alone.
                        this.PropertyChanged(this, new PropertyChangedEventArgs("DataString"));
                        break;
                    case "Grouping":
                        this.PropertyChanged(this, new PropertyChangedEventArgs("GroupId"));
                        this.PropertyChanged(this, new PropertyChangedEventArgs("XObject"));
                        this.PropertyChanged(this, new PropertyChangedEventArgs("YObject"));
                        break;
                }
            }
            #endregion

            #region Implement interface ICloneable

            /// <summary>
            /// クローンを返す
            /// </summary>
            /// <returns></returns>
            public object Clone()
            {
                // The clone wraps a clone of the source object, so the copy listens to its own
                // object rather than to this row's.
                return new TableItem(this.SourceDesignObject.Clone() as DesignObject);
            }
            #endregion

            #region Interne Method
            /// <summary>
            /// グローバル変数の文字列を返す
            /// </summary>
            /// <param name="oVariableNumber"></param>
            /// <returns></returns>
            private string GetGlobalVariableString(VariableNumber oVariableNumber)
            {
                string sVariableName = string.Empty;

                // Returns string.Empty when the number is null, no global file is loaded, or no
                // top-level (non-child) variable has this number; otherwise the name formatted by
                // FormatVariableName.
                if (oVariableNumber != null)
                {
                    if (Manager.File.HasGlobal)
                    {
                        var oResult = from item in Manager.File.GlobalFile.Variables
                                      where item.IsChild == false && item.Number.Equals(oVariableNumber)
                                      select item;

                        if (oResult.Count() > 0)
                        {
                            sVariableName = FormatVariableName(oResult.First().Name);
                        }
                    }
                }
                return sVariableName;
            }

            /// <summary>
            /// 複合シンボルの変数を取得する
            /// </summary>
            /// <param name="oCompoisteSymbol"></param>
            /// <returns></returns>
            private string GetGlobalVariableStringForCompositeSymbol(CompositeSymbol oCompoisteSymbol)
            {
                string sVariable1;
                string sVariable2;
                ArrayOfVariable oVariables = null;
                // The global variable list is fetched only when one of the two slots refers to
                // globals. Each slot is shown as invalid text, as a local variable by its stored
                // name, or as a global variable by the name found for its number (empty if none);
                // both go into the ObjectData.GlobalVariables resource text.
                if (oCompoisteSymbol.VariableReference1 == EnumVariableReference.Global || oCompoisteSymbol.VariableReference2 == EnumVariableReference.Global)
                {
                    oVariables = Manager.File.GlobalFile.Variables;
                }

                if (oCompoisteSymbol.VariableNumber1 != null && oCompoisteSymbol.VariableNumber1.IsValid)
                {
                    if (oCompoisteSymbol.VariableReference1 == EnumVariableReference.Local)
                    {
                        sVariable1 = Manager.Design.GetBaseString("ObjectData.LocalVariable", oCompoisteSymbol.VariableName1);
                    }
                    else
                    {
                        var sName = string.Empty;
                        var oResult1 = from item in oVariables
                                       where item.IsChild == false && item.Number.Equals(oCompoisteSymbol.VariableNumber1)
                                       select item;
                        if (oResult1.Count() > 0)
                        {
                            sName = oResult1.First().Name;
                        }
                        sVariable1 = Manager.Design.GetBaseString("ObjectData.GlobalVariable", sName);
                    }
                }
                else
                {
                    sVariable1 = Manager.Design.GetBaseString("ObjectData.InvalidVariable");
                }

                // The second slot follows the same rules as the first.
                if (oCompoisteSymbol.VariableNumber2 != null && oCompoisteSymbol.VariableNumber2.IsValid)
                {
                    if (oCompoisteSymbol.VariableReference2 == EnumVariableReference.Local)
                    {
                        sVariable2 = Manager.Design.GetBaseString("ObjectData.LocalVariable", oCompoisteSymbol.VariableName2);
                    }
                    else
                    {
                        var sName = string.Empty;
                        var oResult2 = from item in oVariables
                                       where item.IsChild == false && item.Number.Equals(oCompoisteSymbol.VariableNumber2)
                                       select item;
                        if (oResult2.Count() > 0)
                        {
                            sName = oResult2.First().Name;
                        }
                        sVariable2 = Manager.Design.GetBaseString("ObjectData.GlobalVariable", sName);
                    }
                }
                else
                {
                    sVariable2 = Manager.Design.GetBaseString("ObjectData.InvalidVariable");
                }

                return Manager.Design.GetBaseString("ObjectData.GlobalVariables", sVariable1, sVariable2);
            }

            /// <summary>
            /// RFIDの変数を取得する
            /// </summary>
            /// <param name="oRfid"></param>
            /// <returns></returns>
            private string GetGlobalVariableStringForRFID(Rfid oRfid)
            {
                string sVariableEpc;
                string sVariableUser;
                // Same scheme as the composite symbol, applied to the EPC and USER areas; an area
                // is also shown as invalid when its IsEnable flag is off.
                UHFSettings oUHFSettings = oRfid.CommunicationBandSettings as UHFSettings;
                ArrayOfVariable oVariables = null;
                if (oUHFSettings.VariableReferenceEPC == EnumVariableReference.Global || oUHFSettings.VariableReferenceUSER == EnumVariableReference.Global)
                {
                    oVariables = Manager.File.GlobalFile.Variables;
                }

                if (oUHFSettings.IsEnableEPC && oUHFSettings.VariableNumberEPC != null && oUHFSettings.VariableNumberEPC.IsValid)
                {
                    if (oUHFSettings.VariableReferenceEPC == EnumVariableReference.Local)
                    {
                        sVariableEpc = Manager.Design.GetBaseString("ObjectData.LocalVariable", oUHFSettings.VariableNameEPC);
                    }
                    else
                    {
                        var sName = string.Empty;
                        var oResult1 = from item in oVariables
                                       where item.IsChild == false && item.Number.Equals(oUHFSettings.VariableNumberEPC)
                                       select item;
                        if (oResult1.Count() > 0)
                        {
                            sName = oResult1.First().Name;
                        }
                        sVariableEpc = Manager.Design.GetBaseString("ObjectData.GlobalVariable", sName);
                    }
                }
                else
                {
                    sVariableEpc = Manager.Design.GetBaseString("ObjectData.InvalidVariable");
                }

                // USER area, same rules as EPC.
                if (oUHFSettings.IsEnableUSER && oUHFSettings.VariableNumberUSER != null && oUHFSettings.VariableNumberUSER.IsValid)
                {
                    if (oUHFSettings.VariableReferenceUSER == EnumVariableReference.Local)
                    {
                        sVariableUser = Manager.Design.GetBaseString("ObjectData.LocalVariable", oUHFSettings.VariableNameUSER);
                    }
                    else
                    {
                        var sName = string.Empty;
                        var oResult2 = from item in oVariables
                                       where item.IsChild == false && item.Number.Equals(oUHFSettings.VariableNumberUSER)
                                       select item;
                        if (oResult2.Count() > 0)
                        {
                            sName = oResult2.First().Name;
                        }
                        sVariableUser = Manager.Design.GetBaseString("ObjectData.GlobalVariable", sName);
                    }
                }
                else
                {
                    sVariableUser = Manager.Design.GetBaseString("ObjectData.InvalidVariable");
                }

                return Manager.Design.GetBaseString("ObjectData.GlobalVariablesRFID", sVariableEpc, sVariableUser);
            }

            /// <summary>
            /// 指定した番号のグローバル変数の文字列を返す(前後の文字列付き)
            /// </summary>
            /// <param name="oVariableNumber"></param>
            /// <param name="sVariablePrefix"></param>
            /// <param name="sVariableSuffix"></param>
            /// <returns></returns>
            private string GetGlobalVariableStringWithText(VariableNumber oVariableNumber, string sVariablePrefix, string sVariableSuffix)
            {
                string sVariableName = string.Empty;

                // Returns string.Empty when the number is null or matches no top-level variable.
                if (oVariableNumber != null)
                {
                    var oResult = from item in Manager.File.GlobalFile.Variables
                                  where item.IsChild == false && item.Number.Equals(oVariableNumber)
                                  select item;

                    if (oResult.Count() > 0)
                    {
                        sVariableName = oResult.First().Name;

                        string sPrefix = string.Empty;
                        string sSuffix = string.Empty;
                        // Line breaks are removed from the prefix and suffix with
                        // LibString.TrimNewLine, and each is cut with LibString.Left to 64; a null
                        // one becomes empty. They fill the resource text as {1} and {2}, with the
                        // variable name as {0}.
                        if (sVariablePrefix != null)
                        {
                            sPrefix = LibString.TrimNewLine(sVariablePrefix);
                            sPrefix = LibString.Left(sPrefix, 64);
                        }
                        if (sVariableSuffix != null)
                        {
                            sSuffix = LibString.TrimNewLine(sVariableSuffix);
                            sSuffix = LibString.Left(sSuffix, 64);
                        }
                        sVariableName = string.Format(Manager.Design.GetBaseString("ObjectData.GlobalVariable_WithText"),
                                                        sVariableName, sPrefix, sSuffix);
                    }
                }
                return sVariableName;
            }

            /// <summary>
            /// グローバル変数の書式を返す
            /// </summary>
            /// <param name="oVariableName"></param>
            /// <returns></returns>
            private string FormatVariableName(string oVariableName)
            {
                string sRetVariableName = string.Empty;

                // An empty name gives string.Empty rather than a formatted text with no name in
                // it.
                if (LibString.IsEmpty(oVariableName))
                {
                    return sRetVariableName;
                }

                sRetVariableName = string.Format(Manager.Design.GetBaseString("ObjectData.GlobalVariable"), oVariableName);

                return sRetVariableName;
            }

            private string FormatVariableNameWithCallGraphic(string oVariableName)
            {
                string sRetVariableName = string.Empty;

                // Same empty-name rule as FormatVariableName, using the ObjectData.GlobalCall
                // resource text.
                if (LibString.IsEmpty(oVariableName))
                {
                    return sRetVariableName;
                }

                sRetVariableName = string.Format(Manager.Design.GetBaseString("ObjectData.GlobalCall"), oVariableName);

                return sRetVariableName;
            }

            /// <summary>
            /// 参照不正の場合の表示文字列を取得する(前後の文字列があれば付き)
            /// </summary>
            /// <param name="sVariablePrefix"></param>
            /// <param name="sVariableSuffix"></param>
            /// <returns></returns>
            private string GetInvalidReferenceString(string sVariablePrefix, string sVariableSuffix)
            {
                string sInvalidReferenceText = string.Empty;
                // Uses the with-text form when either the prefix or the suffix is non-empty, after
                // the same trimming as GetGlobalVariableStringWithText; otherwise returns the
                // plain invalid-variable text.
                if (!LibString.IsEmpty(sVariablePrefix) || !LibString.IsEmpty(sVariableSuffix))
                {
                    string sPrefix = string.Empty;
                    string sSuffix = string.Empty;
                    if (sVariablePrefix != null)
                    {
                        sPrefix = LibString.TrimNewLine(sVariablePrefix);
                        sPrefix = LibString.Left(sPrefix, 64);
                    }
                    if (sVariableSuffix != null)
                    {
                        sSuffix = LibString.TrimNewLine(sVariableSuffix);
                        sSuffix = LibString.Left(sSuffix, 64);
                    }
                    sInvalidReferenceText = string.Format(Manager.Design.GetBaseString("ObjectData.InvalidVariable_WithText"),
                                                            sPrefix, sSuffix);
                }
                else
                {
                    sInvalidReferenceText = Manager.Design.GetBaseString("ObjectData.InvalidVariable");
                }

                return sInvalidReferenceText;
            }
            #endregion
        }
        #endregion
    }
}
