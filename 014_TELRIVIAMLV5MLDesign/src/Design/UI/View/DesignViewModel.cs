/*
 * Serves as the editing-mode view model of a design sheet. The constructor builds a command set in
 * which each ribbon action is paired with a can-execute check and, for most, a dependency
 * property, then attaches clipboard and selection-change handlers. Executing commands follow one
 * pattern: CommandExecuteStart opens an undo editing session through Manager.Design and may close
 * the context menu, the edit runs, and a finally block completes the session even if the edit
 * throws. Selection state lives in three shape collections that Initialize creates or empties. The
 * alignment commands check selection counts, store prior positions in an undo buffer, and then
 * move shapes and groups to a shared bounding rectangle whose edge depends on the sheet rotation.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class DesignViewModel : ViewModelBase
    {
        public const int DragObjectDistance = 20;

        /// <summary>
        /// Output shapes; null until Initialize runs, after which the same instance is reused and
        /// only cleared, so the reference returned by OutShapes stays the same object across
        /// re-initialisation.
        /// </summary>
        private ArrayOfOutShape m_oOutShapes;

        /// <summary>
        /// Counted alongside SelectedGroupObjects by the alignment checks, and aligned shape by
        /// shape while groups are aligned separately.
        /// </summary>
        private ArrayOfAreaShape m_oAreaSelectedShapes;

        /// <summary>
        /// Selected output shapes; any entry here disables left and right alignment.
        /// </summary>
        private ArrayOfOutShape m_oOutSelectedShapes;

        /// <summary>
        /// Returns the live field, not a copy, so callers see later additions and clears.
        /// </summary>
        public ArrayOfOutShape OutShapes
        {
            get
            {
                return m_oOutShapes;
            }
        }

        public ArrayOfAreaShape AreaSelectedShapes
        {
            get
            {
                return this.m_oAreaSelectedShapes;
            }
        }

        /// <summary>
        /// Builds a new collection on every read: each object from SelectedObjectsWithGroup is
        /// looked up in AreaShapes by IndexOfEqualsData and kept only when it is found and its data
        /// is placed on the sheet. OnArrangeAlignLeft reads it twice, so it gets two separate lists
        /// with the same content as long as the selection does not change in between.
        /// </summary>
        public ArrayOfAreaShape AreaSelectedShapesWithGroup
        {
            get
            {
                ArrayOfAreaShape arrayOfAreaShape = new ArrayOfAreaShape();
                // Returns the empty result at once when there are no area shapes, so no per-object
                // lookup is done.
                if (base.AreaShapes.Count == 0)
                {
                    return arrayOfAreaShape;
                }
                foreach (DesignObject mainObjectMember in SelectedObjectsWithGroup)
                {
                    int num = base.AreaShapes.IndexOfEqualsData(mainObjectMember);
                    // A negative index means the object has no area shape; objects not placed on
                    // the sheet are dropped, the same rule EditSelectAll applies to the selection.
                    if (num >= 0 && base.AreaShapes[num].ObjectData.PlaceOnSheet)
                    {
                        arrayOfAreaShape.Add(base.AreaShapes[num]);
                    }
                }
                return arrayOfAreaShape;
            }
        }

        public ArrayOfOutShape OutSelectedShapes
        {
            get
            {
                return this.m_oOutSelectedShapes;
            }
        }

        public RibbonCommand PasteHereCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PasteHereCommandProperty);
            }
            set
            {
                SetValue(PasteHereCommandProperty, value);
            }
        }

        /// <summary>
        /// Reads and writes PropertyTableCommandProperty.
        /// </summary>
        public RibbonCommand PropertyCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PropertyTableCommandProperty);
            }
            set
            {
                SetValue(PropertyTableCommandProperty, value);
            }
        }

        /// <summary>
        /// The paste and paste-here commands are built with this property in CommandInitialize.
        /// </summary>
        public bool IsClipBord
        {
            get
            {
                return (bool)GetValue(IsClipBordObjectProperty);
            }
            set
            {
                SetValue(IsClipBordObjectProperty, value);
            }
        }

        /// <summary>
        /// The cut, copy and delete commands are built with this property.
        /// </summary>
        public bool IsSelectObject
        {
            get
            {
                return (bool)GetValue(IsSelectObjectProperty);
            }
            set
            {
                SetValue(IsSelectObjectProperty, value);
            }
        }

        /// <summary>
        /// The select-all command is built with this property.
        /// </summary>
        public bool IsObject
        {
            get
            {
                return (bool)GetValue(IsObjectProperty);
            }
            set
            {
                SetValue(IsObjectProperty, value);
            }
        }

        /// <summary>
        /// The setter ignores the assigned value and flips the stored flag, so every assignment,
        /// even of the current value, changes the property. The arrange, rotate, layer and group
        /// commands are built with this property.
        /// </summary>
        public bool IsSelectChanged
        {
            get
            {
                return (bool)GetValue(IsSelectChangedProperty);
            }
            set
            {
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

        public bool IsTelriviaPrinter
        {
            get
            {
                return (bool)GetValue(IsTelriviaPrinterProperty);
            }
            set
            {
                SetValue(IsTelriviaPrinterProperty, value);
            }
        }

        /// <summary>
        /// Status-bar text for the selection. A selected group takes priority and is formatted
        /// through the StatusBarGroup.Content resource with the item count of that whole group.
        /// Otherwise the text is the main selected object's TypeString, and it is null when there
        /// is neither a group nor a main object.
        /// </summary>
        public string DisplayTypeString
        {
            get
            {
                // Only the first selected group is considered, so with two groups selected the
                // count shown is that of the first one.
                SelectGroupItem selectGroupItem = SelectedGroupObjects.FirstOrDefault();
                if (selectGroupItem != null)
                {
                    return Manager.Design.GetString("StatusBarGroup.Content", base.DesignGroup.GetGroupAllItems(selectGroupItem.GroupId).Count);
                }
                else if (base.SelectedObjects.MainObject != null)
                {
                    return base.SelectedObjects.MainObject.TypeString;
                }
                return null;
            }
        }

        public EnumAreaChangeMode AreaChangeMode { get; set; }

        public DesignViewModel(bool bIsBackSheet)
            : base(bIsBackSheet, true)
        {
            this.CommandInitialize();
            // The base sheet shape is switched to edit mode only after every command exists, and
            // the event handlers are attached last.
            this.m_oSheetShape.IsEditMode = true;
            Manager.Window.ClipboardChanged += new EventHandler(this.Window_ClipboardChanged);
            base.SelectedObjects.CollectionChanged += this.SelectedObjects_CollectionChanged;
            this.SelectedGroupObjects.CollectionChanged += this.SelectedGroupObjects_CollectionChanged;
        }

        /// <summary>コマンドを初期化する</summary>
        private void CommandInitialize()
        {
            // 編集
            base.CutCommand = new RibbonCommand(this.CutExecute, this.CutCanExecute, IsSelectObjectProperty);
            // Each command is added to base.Commands right after it is created. The third
            // constructor argument is the dependency property the command is built with.
            base.Commands.Add(base.CutCommand);
            base.CopyCommand = new RibbonCommand(this.CopyExecute, this.CopyCanExecute, IsSelectObjectProperty);
            base.Commands.Add(base.CopyCommand);
            base.PasteCommand = new RibbonCommand(this.PasteExecute, this.PasteCanExecute, IsClipBordObjectProperty);
            base.Commands.Add(base.PasteCommand);
            // Paste-here reuses PasteCanExecute, so it is enabled exactly when ordinary paste is.
            this.PasteHereCommand = new RibbonCommand(this.PasteHereExecute, this.PasteCanExecute, IsClipBordObjectProperty);
            base.Commands.Add(this.PasteHereCommand);
            base.DeleteCommand = new RibbonCommand(this.DeleteExecute, this.DeleteCanExecute, IsSelectObjectProperty);
            base.Commands.Add(base.DeleteCommand);
            base.SelectAllCommand = new RibbonCommand(this.SelectAllExecute, this.SelectAllCanExecute, IsObjectProperty);
            base.Commands.Add(base.SelectAllCommand);

            // 配置位置
            base.ArrangeLocationCommand = new RibbonCommand(this.ArrangeLocationExecute, this.ArrangeLocationCanExecute, IsSelectChangedProperty);
            // All arrange, rotate, layer and group commands are built with
            // IsSelectChangedProperty, the flag whose setter toggles on every assignment.
            base.Commands.Add(base.ArrangeLocationCommand);
            base.ArrangeAlignLeftCommand = new RibbonCommand(this.OnArrangeAlignLeft, this.CanArrangeAlignLeft, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignLeftCommand);
            base.ArrangeAlignRightCommand = new RibbonCommand(this.OnArrangeAlignRight, this.CanArrangeAlignRight, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignRightCommand);
            base.ArrangeAlignCenterCommand = new RibbonCommand(this.OnArrangeAlignCenter, this.CanArrangeAlignCenter, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignCenterCommand);
            base.ArrangeAlignHorizontalEvenCommand = new RibbonCommand(this.OnArrangeAlignHorizontalEven, this.CanArrangeAlignHorizontalEven, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignHorizontalEvenCommand);
            base.ArrangeAlignTopCommand = new RibbonCommand(this.OnArrangeAlignTop, this.CanArrangeAlignTop, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignTopCommand);
            base.ArrangeAlignBottomCommand = new RibbonCommand(this.OnArrangeAlignBottom, this.CanArrangeAlignBottom, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignBottomCommand);
            base.ArrangeAlignMiddleCommand = new RibbonCommand(this.OnArrangeAlignMiddle, this.CanArrangeAlignMiddle, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignMiddleCommand);
            base.ArrangeAlignVerticalEventCommand = new RibbonCommand(this.OnArrangeAlignVerticalEvent, this.CanArrangeAlignVerticalEvent, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeAlignVerticalEventCommand);
            // Built with a null execute action and only a can-execute check;
            // ArrangeLocationCanExecute also consults CenterOfPaperParentCanExecute.
            base.CenterOfPaperEventCommand = new RibbonCommand((Action<object>)null, this.CenterOfPaperParentCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.CenterOfPaperEventCommand);
            base.CenterOfHorizontalEventCommand = new RibbonCommand(this.CenterOfHorizontalExecute, this.CenterOfHorizontalCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.CenterOfHorizontalEventCommand);
            base.CenterOfVerticalEventCommand = new RibbonCommand(this.CenterOfVerticalExecute, this.CenterOfVerticalCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.CenterOfVerticalEventCommand);
            base.CenterEventCommand = new RibbonCommand(this.CenterExecute, this.CenterCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.CenterEventCommand);

            // 回転
            base.ArrangeRotateCommand = new RibbonCommand(this.ArrangeRotateExecute, this.ArrangeRotateCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeRotateCommand);
            base.ArrangeRotateRight90Command = new RibbonCommand(this.ArrangeRotateRight90Execute, this.ArrangeRotateRight90CanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeRotateRight90Command);
            base.ArrangeRotateLeft90Command = new RibbonCommand(this.ArrangeRotateLeft90Execute, this.ArrangeRotateLeft90CanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeRotateLeft90Command);
            base.ArrangeRotate180Command = new RibbonCommand(this.ArrangeRotate180Execute, this.ArrangeRotate180CanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.ArrangeRotate180Command);

            // 重なり順
            base.SendToZOrderCommand = new RibbonCommand(this.SendToZOrderExecute, this.SendToZOrderCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.SendToZOrderCommand);
            // The parent layer commands share the execute method of their child command, but they
            // use their own can-execute and are built with no dependency property.
            base.SendToTopLayerParentCommand = new RibbonCommand(this.SendToTopLayerExecute, this.SendToTopLayerParentCanExecute);
            base.Commands.Add(base.SendToTopLayerParentCommand);
            base.SendToTopLayerCommand = new RibbonCommand(this.SendToTopLayerExecute, this.SendToTopLayerCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.SendToTopLayerCommand);
            base.SendToFrontLayerCommand = new RibbonCommand(this.SendToFrontLayerExecute, this.SendToFrontLayerCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.SendToFrontLayerCommand);
            base.SendToLowestLayerParentCommand = new RibbonCommand(this.SendToLowestLayerExecute, this.SendToLowestLayerParentCanExecute);
            base.Commands.Add(base.SendToLowestLayerParentCommand);
            base.SendToLowestLayerCommand = new RibbonCommand(this.SendToLowestLayerExecute, this.SendToLowestLayerCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.SendToLowestLayerCommand);
            base.SendToBackLayerCommand = new RibbonCommand(this.SendToBackLayerExecute, this.SendToBackLayerCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.SendToBackLayerCommand);

            // グループ
            base.GroupParentCommand = new RibbonCommand((Action<object>)null, this.GroupParentCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.GroupParentCommand);
            base.GroupCommand = new RibbonCommand(this.GroupExecute, this.GroupCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.GroupCommand);
            base.UnGroupCommand = new RibbonCommand(this.UnGroupExecute, this.UnGroupCanExecute, IsSelectChangedProperty);
            base.Commands.Add(base.UnGroupCommand);

            // ズーム
            base.ZoomUpCommand = new RibbonCommand(this.OnZoomUp, this.CanZoomUp);
            // None of the zoom commands is built with a dependency property.
            base.Commands.Add(base.ZoomUpCommand);
            base.ZoomDownCommand = new RibbonCommand(this.OnZoomDown, this.CanZoomDown);
            base.Commands.Add(base.ZoomDownCommand);
            base.Zoom150Command = new RibbonCommand(this.OnZoom150, this.CanZoom150);
            base.Commands.Add(base.Zoom150Command);
            base.Zoom125Command = new RibbonCommand(this.OnZoom125, this.CanZoom125);
            base.Commands.Add(base.Zoom125Command);
            base.Zoom100Command = new RibbonCommand(this.OnZoom100, this.CanZoom100);
            base.Commands.Add(base.Zoom100Command);
            base.Zoom75Command = new RibbonCommand(this.OnZoom75, this.CanZoom75);
            base.Commands.Add(base.Zoom75Command);
            base.Zoom50Command = new RibbonCommand(this.OnZoom50, this.CanZoom50);
            base.Commands.Add(base.Zoom50Command);
            base.ZoomDispSizeCommand = new RibbonCommand(this.OnZoomDispSize, this.CanZoomDispSize);
            base.Commands.Add(base.ZoomDispSizeCommand);

            // 表示
            base.DesignDispItemCommand = new RibbonCommand(this.DesignDispItemExecute, base.CanAlways);
            // The display-item and property commands use base.CanAlways for enablement.
            base.Commands.Add(base.DesignDispItemCommand);
            base.DesignUnitExCommand = new RibbonCommand(this.DesignUnitExExecute, this.DesignUnitExCanExecute);
            base.Commands.Add(base.DesignUnitExCommand);
            base.DesignAngleCommand = new RibbonCommand(this.DesignAngleExecute, this.DesignAngleCanExecute);
            base.Commands.Add(base.DesignAngleCommand);
            base.DesignAngle0Command = new RibbonCommand(this.DesignAngle0Execute, this.DesignAngle0CanExecute);
            base.Commands.Add(base.DesignAngle0Command);
            base.DesignAngle90Command = new RibbonCommand(this.DesignAngle90Execute, this.DesignAngle90CanExecute);
            base.Commands.Add(base.DesignAngle90Command);
            base.DesignAngle180Command = new RibbonCommand(this.DesignAngle180Execute, this.DesignAngle180CanExecute);
            base.Commands.Add(base.DesignAngle180Command);
            base.DesignAngle270Command = new RibbonCommand(this.DesignAngle270Execute, this.DesignAngle270CanExecute);
            base.Commands.Add(base.DesignAngle270Command);

            // プロパティ
            this.PropertyCommand = new RibbonCommand(this.PropertyExecute, base.CanAlways);
            base.Commands.Add(this.PropertyCommand);

            // 本画面では使用しないコマンド
            base.ArrangeInpMoveToRowCommand = new RibbonCommand(base.OnCommandDisable, base.CanCommandDisable);
            base.Commands.Add(base.ArrangeInpMoveToRowCommand);
            base.ArrangeInpMoveToHeaderCommand = new RibbonCommand(base.OnCommandDisable, base.CanCommandDisable);
            base.Commands.Add(base.ArrangeInpMoveToHeaderCommand);
            base.ZoomObjectCommand = new RibbonCommand(base.OnCommandDisable, base.CanCommandDisable);
            base.Commands.Add(base.ZoomObjectCommand);
        }

        /// <summary>
        /// Can run more than once. The settings handler is removed before it is added, so repeated
        /// calls do not stack subscriptions. Each selection collection is created on first use and
        /// only cleared after that, so existing references to it stay valid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // When Manager.Design is null, no settings handler is attached.
            if (Manager.Design != null)
            {
                Manager.Design.SettingsChanged -= this.Design_SettingsChanged;
                Manager.Design.SettingsChanged += this.Design_SettingsChanged;
            }
            if (this.m_oOutShapes == null)
            {
                this.m_oOutShapes = new ArrayOfOutShape();
            }
            else if (this.m_oOutShapes.Count > 0)
            {
                this.m_oOutShapes.Clear();
            }
            if (this.m_oAreaSelectedShapes == null)
            {
                this.m_oAreaSelectedShapes = new ArrayOfAreaShape();
            }
            else if (this.m_oAreaSelectedShapes.Count > 0)
            {
                this.m_oAreaSelectedShapes.Clear();
            }
            if (this.m_oOutSelectedShapes == null)
            {
                this.m_oOutSelectedShapes = new ArrayOfOutShape();
            }
            else if (this.m_oOutSelectedShapes.Count > 0)
            {
                this.m_oOutSelectedShapes.Clear();
            }
        }

        /// <summary>開始前処理を行う</summary>
        /// <param name="bCloseContextMenu">コンテキストメニューを閉じるか</param>
        private void CommandExecuteStart(bool bCloseContextMenu = true)
        {
            // Undo用データを取得しておく
            Manager.Design.StartObjectsEditing(base.IsFrontSheet);
            // コンテキストメニューを閉じる
            if (bCloseContextMenu)
            {
                CloseContextMenu();
            }
        }

        /// <summary>処理後処理を行う</summary>
        /// <param name="bIsSelectObjectChanged">選択オブジェクトが変更されるか</param>
        private void CommandExecuteEnd(bool bIsSelectObjectChanged = true)
        {
            // Undo情報を登録する
            Manager.Design.CompleteObjectsEditing(base.IsFrontSheet, bIsSelectObjectChanged);
        }

        /// <summary>切り取りが可能かを返します</summary>
        /// <returns>有効な場合はtrue、無効な場合はfalse</returns>
        public bool CutCanExecute()
        {
            return CanEditCut();
        }

        /// <summary>切り取りを行います</summary>
        /// <param name="oParameter">control</param>
        public void CutExecute(object oParameter)
        {
            // Start and end are paired through try/finally, so the undo session completes even if
            // EditCut throws. The selection is cleared before completion, which passes true for a
            // changed selection.
            try
            {
                // 開始処理
                CommandExecuteStart();
                // 切り取り
                EditCut(null, null);
                // 全選択解除を行う
                base.SelectedObjects.Clear();
            }
            finally
            {
                // 完了処理
                CommandExecuteEnd();
            }
        }

        /// <summary>コピーが可能かを返します</summary>
        /// <returns>有効な場合はtrue、無効な場合はfalse</returns>
        public bool CopyCanExecute()
        {
            return CanEditCopy();
        }

        /// <summary>コピーを実行を行います</summary>
        /// <param name="oParameter">control</param>
        public void CopyExecute(object oParameter)
        {
            // Copy still opens an editing session and closes the context menu through
            // CommandExecuteStart, like the editing commands.
            try
            {
                // 開始処理
                CommandExecuteStart();
                // コピー
                EditCopy(null, null);
            }
            finally
            {
                // 完了処理
                // コピーの場合はUndoデータはない
                CommandExecuteEnd(false);
            }
        }

        /// <summary>貼り付けが可能かを返します</summary>
        /// <returns>有効な場合はtrue、無効な場合はfalse</returns>
        public bool PasteCanExecute()
        {
            return CanEditPaste();
        }

        /// <summary>貼り付けを行います</summary>
        /// <param name="oParameter">control</param>
        public void PasteExecute(object oParameter)
        {
            try
            {
                // 開始処理
                CommandExecuteStart();
                // 貼り付け
                ArrayOfDesignGroup arrayOfDesignGroup = null;
                // EditPaste reports the pasted groups through an out argument, which this command
                // discards.
                EditPaste(out arrayOfDesignGroup);
            }
            finally
            {
                // 完了処理
                CommandExecuteEnd();
            }
        }

        /// <summary>その場貼り付けを行う</summary>
        /// <param name="oParameter">コントロール</param>
        public void PasteHereExecute(object oParameter)
        {
            try
            {
                CommandExecuteStart();
                // Passes the command parameter straight to Manager.Design together with the
                // back-sheet flag.
                Manager.Design.DesignViewPasteHereExecute(base.IsBackSheet, oParameter);
            }
            finally
            {
                CommandExecuteEnd();
            }
        }

        /// <summary>削除が可能かを返します</summary>
        /// <returns>有効な場合はtrue、無効な場合はfalse</returns>
        public bool DeleteCanExecute()
        {
            return CanEditDelete();
        }

        /// <summary>削除を行います</summary>
        /// <param name="oParameter">control</param>
        public void DeleteExecute(object oParameter)
        {
            // Declining the underlying-object confirmation returns from inside try, so the finally
            // block still completes the editing session opened by CommandExecuteStart, and the
            // selection is left unchanged.
            try
            {
                // 開始処理
                CommandExecuteStart();
                if (ShowConfirmDeleteUnderlyingObject() == false)
                {
                    // アンダーレイオブジェクト削除の確認メッセージが表示された場合、Noなら終了する
                    return;
                }
                // 削除
                EditDelete(null, null);
                // 全選択解除を行う
                base.SelectedObjects.Clear();

            }
            finally
            {
                // 完了処理
                CommandExecuteEnd();
            }
        }

        /// <summary>すべて選択が可能かを返します</summary>
        /// <returns>有効な場合はtrue、無効な場合はfalse</returns>
        public bool SelectAllCanExecute()
        {
            // Checks only that area shapes exist; whether they are placed on the sheet is not
            // considered here.
            if (m_oAreaShapes == null || m_oAreaShapes.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>すべてを選択を行います</summary>
        /// <param name="oParameter">control</param>
        public void SelectAllExecute(object oParameter)
        {
            try
            {
                // 開始処理
                CommandExecuteStart();
                // すべて選択
                this.EditSelectAll();
            }
            finally
            {
                // 完了処理
                CommandExecuteEnd();
            }
        }

        /// <summary>すべて選択を行います</summary>
        protected override void EditSelectAll()
        {
            // Closes the context menu again even when SelectAllExecute has already done so. It
            // then selects everything through the base and removes objects whose PlaceOnSheet is
            // false.
            CloseContextMenu();
            base.EditSelectAll();
            // Walks backwards because RemoveAt shifts later items down. With three items where
            // indices 0 and 1 are unplaced, removing index 1 and then index 0 leaves the placed
            // object at 0. A forward loop would skip the item that moves into a removed slot.
            for (int i = base.SelectedObjects.Count - 1; i >= 0; i--)
            { 
                if(!base.SelectedObjects[i].PlaceOnSheet)
                {
                    base.SelectedObjects.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 配置位置設定コマンドが実行可能か判断.
        /// </summary>
        /// <returns>可能か</returns>
        public bool ArrangeLocationCanExecute()
        {
            // Enabled when any one of the nine alignment or centering checks passes. Evaluation
            // stops at the first true, so the later checks are not called.
            bool bRet = false;

            if (this.CanArrangeAlignLeft())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignRight())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignCenter())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignHorizontalEven())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignTop())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignBottom())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignMiddle())
            {
                bRet = true;
            }
            else if (this.CanArrangeAlignVerticalEvent())
            {
                bRet = true;
            }
            else if (this.CenterOfPaperParentCanExecute())
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 配置位置設定コマンドを実施.
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        public void ArrangeLocationExecute(object oParameter)
        {
            // Opens an editing session without closing the context menu, then completes it with
            // the selection-changed flag set.
            try
            {
                // 開始処理
                CommandExecuteStart(false);
            }
            finally
            {
                // 完了処理
                Manager.Design.CompleteObjectsEditing(base.IsFrontSheet, true);
            }
        }

        /// <summary>
        /// 「左端を揃える」が有効か取得.
        /// </summary>
        /// <returns>有効か</returns>
        public bool CanArrangeAlignLeft()
        {
            // Requires no selected group sub-object and no selected output shape. It also needs at
            // least two items, counting each selected group once and each selected area shape
            // once: one group and one shape give 2 and enable it, while a lone group gives 1 and
            // does not.
            bool bRet = false;
            if (this.HasSelectGroupSubObject == false && this.OutSelectedShapes.Count == 0)
            {
                if (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count >= 2)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 「左端を揃える」を押下.
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        public void OnArrangeAlignLeft(object oParameter)
        {
            // Undo data is captured and registered before any shape moves, so Regist stores the
            // positions from before the alignment.
            try
            {
                // 開始処理
                CommandExecuteStart();

                // 変更前のデータを退避
                MLDesign.Design.Manager.DesignUndoBufferInfo oDesignUndoInfo = Manager.Design.UndoBufferInfo(base.IsFrontSheet, EnumOperationMode.EditAlignments);
                int nIndex = -1;
                foreach (AreaShapeBase oSelectArea in this.AreaSelectedShapesWithGroup)
                {
                    // IndexOf finds each object's position in DesignObjects, and the undo entry
                    // stores that index with the object data.
                    nIndex = base.DesignObjects.IndexOf(oSelectArea.ObjectData);
                    oDesignUndoInfo.Add(nIndex, oSelectArea.ObjectData);
                }
                foreach (SelectGroupItem oSelectItem in this.SelectedGroupObjects)
                {
                    // Each selected group is looked up by GroupId in DesignGroup; a group not
                    // found there is skipped and gets no undo entry.
                    DesignGroupItem oSelectGroup = base.DesignGroup.FirstOrDefault(grp => grp.GroupID == oSelectItem.GroupId);
                    if (oSelectGroup != null)
                    {
                        oDesignUndoInfo.Add(oSelectGroup);
                    }
                }
                // 元データを登録
                oDesignUndoInfo.Regist();

                // 選択オブジェクトの左端を揃える
                IntRect oSelectRect = this.AreaSelectedShapesWithGroup.DotRect;

                // The target rectangle computed just above covers every selected shape, group
                // members included, and it is taken once before anything moves, so all shapes and
                // groups align to the same edge. The edge depends on SheetRotation: Rotation0 uses
                // the left, Rotation90 the top, Rotation180 the right and Rotation270 the bottom.
                switch (base.DisplaySettings.SheetRotation)
                {
                    case EnumRotation.Rotation0:
                        m_oAreaSelectedShapes.AlignLeft(oSelectRect);
                        // Ungrouped selected shapes are aligned one by one. Each group is then
                        // aligned with the two-argument overload, which also receives that group's
                        // own bounding rectangle built from GetGroupShapes.
                        foreach (int nGroupID in this.SelectedGroupObjects.Keys)
                        {
                            ArrayOfAreaShape arrayGroupShapes = this.GetGroupShapes(nGroupID);
                            IntRect oRect = arrayGroupShapes.DotRect;
                            arrayGroupShapes.AlignLeft(oSelectRect, oRect);
                        }
                        break;
                    case EnumRotation.Rotation90:
                        m_oAreaSelectedShapes.AlignTop(oSelectRect);
                        foreach (int nGroupID in this.SelectedGroupObjects.Keys)
                        {
                            ArrayOfAreaShape arrayGroupShapes = this.GetGroupShapes(nGroupID);
                            IntRect oRect = arrayGroupShapes.DotRect;
                            arrayGroupShapes.AlignTop(oSelectRect, oRect);
                        }
                        break;
                    case EnumRotation.Rotation180:
                        m_oAreaSelectedShapes.AlignRight(oSelectRect);
                        foreach (int nGroupID in this.SelectedGroupObjects.Keys)
                        {
                            ArrayOfAreaShape arrayGroupShapes = this.GetGroupShapes(nGroupID);
                            IntRect oRect = arrayGroupShapes.DotRect;
                            arrayGroupShapes.AlignRight(oSelectRect, oRect);
                        }
                        break;
                    case EnumRotation.Rotation270:
                        m_oAreaSelectedShapes.AlignBottom(oSelectRect);
                        foreach (int nGroupID in this.SelectedGroupObjects.Keys)
                        {
                            ArrayOfAreaShape arrayGroupShapes = this.GetGroupShapes(nGroupID);
                            IntRect oRect = arrayGroupShapes.DotRect;
                            arrayGroupShapes.AlignBottom(oSelectRect, oRect);
                        }
                        break;
                    // Any other rotation value moves nothing, but the finally block still
                    // completes the editing session.
                    default:
                        break;
                }
            }
            finally
            {
                // 完了処理
                Manager.Design.CompleteObjectsEditing(base.IsFrontSheet, true);
            }
        }

        /// <summary>
        /// 「右端を揃える」が有効か取得.
        /// </summary>
        /// <returns>有効か</returns>
        public bool CanArrangeAlignRight()
        {
            // Uses exactly the same conditions as CanArrangeAlignLeft: no group sub-object, no
            // output shape, and at least two selected groups and area shapes combined.
            bool bRet = false;
            if (this.HasSelectGroupSubObject == false && this.OutSelectedShapes.Count == 0)
            {
                if (this.SelectedGroupObjects.Count + this.AreaSelectedShapes.Count >= 2)
                {
                    bRet = true;
                }
            }

            return bRet;
        }
    }
}
