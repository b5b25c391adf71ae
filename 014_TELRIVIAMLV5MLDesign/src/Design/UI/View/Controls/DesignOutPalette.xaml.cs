/*
 * A WPF user control shows the out shapes of a DesignViewModel in the dxlcLayout panel and lets
 * the user select, insert and drop onto them. Two collection handlers keep the panel's children in
 * step with the view model's OutShapes and keep each shape's IsSelected flag in step with
 * OutSelectedShapes. Mouse handlers share the press point, the pressed, moved and drag-started
 * flags and the operation mode: a press picks the mode, moves show the selection frame or switch
 * the area change mode, and a release finishes the work and resets all of that state. Drag-over
 * picks the shape under the pointer and highlights it, and Drop assigns a variable to that shape
 * or clears IsDesignArea on matching commands. ViewModel must be set before any mouse or drag
 * event arrives, because every handler dereferences it.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using static TELRIVIA.MLV5.MLDesign.Design.Manager;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    public partial class DesignOutPalette : UserControl
    {
        #region [Private  : Types]

        /// <summary>
        /// Pointer operation in progress. It is chosen on press or drag-over and reset to None on
        /// mouse up, drop and drag leave.
        /// </summary>
        private enum EnumMouseOpeMode
        {
            None
            , SelectingArea
            , Inserting
            , Dragging
        }

        /// <summary>
        /// Kind of drag payload. It is decided in DragOver, where variable data is checked before
        /// command data.
        /// </summary>
        private enum EnumDragDropType
        {
            NotDragDrop
            , Variable
            , Command
        }
        #endregion

        #region [New  : Fields (private)]
        /// <summary>
        /// Null until the ViewModel property is assigned.
        /// </summary>
        private DesignViewModel m_oViewModel = null;
        private EnumMouseOpeMode m_eMouseOpeMode = EnumMouseOpeMode.None;

        /// <summary>
        /// Point where mouse left button down
        /// </summary>
        private Boolean m_bMouseDown = false;
        /// <summary>
        /// Press position in dxlcLayout coordinates. The selection rectangle and the drag-distance
        /// check are both measured from it.
        /// </summary>
        private Point m_oMouseDownPoint;
        /// <summary>
        /// Becomes true once the pointer has gone past the system drag distance while the button is
        /// down, and stays true until mouse up. Area selection on release only happens when it is
        /// set.
        /// </summary>
        private Boolean m_bMouseMoved;

        /// <summary>
        /// FrameAdorner for SelectingArea is in AdornerLayer ?
        /// </summary>
        private Boolean m_bAddSelectingAreaAdorner = false;
        /// <summary>
        /// FrameAdorner to show SelectingArea
        /// </summary>
        private FrameAdorner m_oSelectingAreaAdorner;

        /// <summary>
        /// Shape that currently shows the droppable adorner, or null. Drop assigns the variable to
        /// this shape's ObjectData, so it must hold the shape found by the last DragOver.
        /// </summary>
        private OutShapeBase m_oLastDragShape;

        /// <summary>
        ///     DragDrop Started
        /// </summary>
        private Boolean m_bDragStarted = false;
        #endregion

        #region [New  : Constructor]
        /// <summary>
        /// The selecting-area adorner is built once here and reused. It is only put into the
        /// adorner layer the first time it is shown, because the layer may not exist before the
        /// control is loaded.
        /// </summary>
        public DesignOutPalette()
        {
            this.InitializeComponent();
            this.SnapsToDevicePixels = true;

            this.m_oSelectingAreaAdorner = new FrameAdorner(this.dxlcLayout, EnumFrameAdorner.SelectingArea);
        }
        #endregion

        #region [New  : Property]
        /// <summary>
        /// Assigning a model also makes it the DataContext. It subscribes to the model's OutShapes
        /// and OutSelectedShapes changes, which from then on drive the panel children and the
        /// selection flags. A null value throws at the first subscription.
        /// </summary>
        public DesignViewModel ViewModel
        {
            get
            {
                return this.m_oViewModel;
            }
            set
            {
                this.m_oViewModel = value;
                this.DataContext = this.m_oViewModel;

                this.m_oViewModel.OutShapes.CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(this.OutShapes_CollectionChanged);
                this.m_oViewModel.OutSelectedShapes.CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(this.OutSelectedShapes_CollectionChanged);
            }
        }
        /// <summary>
        /// Flow breaking is turned on only for horizontal orientation, and turned off again when
        /// the orientation is set back to vertical.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return this.dxlcLayout.Orientation;
            }
            set
            {
                this.dxlcLayout.Orientation = value;
                this.dxlcLayout.BreakFlowToFit = value == Orientation.Horizontal;
            }
        }

        private EnumMouseOpeMode MouseOpeMode
        {
            get
            {
                return this.m_eMouseOpeMode;
            }
            set
            {
                this.m_eMouseOpeMode = value;
            }
        }
        #endregion [Property]

        #region [New  : Methods (private)]
        /// <summary>
        /// Hit test in dxlcLayout coordinates. It walks the panel children in order and returns the
        /// first shape whose bounds contain the point, so where shapes overlap the earlier child
        /// wins. It returns null when nothing is hit. A selected shape gets a 6 px margin on every
        /// side: a selected 100x40 shape tests against (-6,-6,112,52), so a point at (-3,20) in
        /// shape coordinates still counts as a hit.
        /// </summary>
        private OutShapeBase GetShape(Point oPoint)
        {
            foreach (UIElement oElement in this.dxlcLayout.Children)
            {
                OutShapeBase oShape = oElement as OutShapeBase;
                if (oShape != null)
                {
                    // Converts the point into the shape's own coordinates, so the bounds can start
                    // at the origin.
                    Point oPointInShape = this.dxlcLayout.TranslatePoint(oPoint, oShape);
                    Rect oBounds = new Rect(0, 0, oShape.Width, oShape.Height);
                    if (this.m_oViewModel.OutSelectedShapes.Contains(oShape))
                    {
                        // Enlarge slightly selected shape bounds
                        oBounds.X -= 6;
                        oBounds.Y -= 6;
                        oBounds.Width += 6 * 2;
                        oBounds.Height += 6 * 2;
                    }
                    if (oBounds.Contains(oPointInShape))
                    {
                        return oShape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The rectangle is in dxlcLayout coordinates. If no adorner layer is found, nothing is
        /// shown and the flag stays false, so the next call tries to add the adorner again.
        /// </summary>
        private void ShowSelectingArea(Rect oRectArea)
        {
            if (!this.m_bAddSelectingAreaAdorner)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this.dxlcLayout);
                if (oAdornerLayer == null)
                {
                    return;
                }
                oAdornerLayer.Add(this.m_oSelectingAreaAdorner);
                this.m_bAddSelectingAreaAdorner = true;
            }
            this.m_oSelectingAreaAdorner.Show(oRectArea, 1.0);
        }

        /// <summary>
        /// The flag is cleared even when the layer can't be found, so the next Show adds the
        /// adorner afresh.
        /// </summary>
        private void HideSelectingArea()
        {
            if (this.m_bAddSelectingAreaAdorner)
            {
                AdornerLayer oAdornerLayer = AdornerLayer.GetAdornerLayer(this.dxlcLayout);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(this.m_oSelectingAreaAdorner);
                }
                this.m_bAddSelectingAreaAdorner = false;
            }
        }

        /// <summary>
        /// The name comes from Manager.Design.GetCreatedNewName, built from the command's base name
        /// with the "{0}-{1}" pattern. The command is marked as not being a design area.
        /// </summary>
        private Command CreateNewCommand()
        {
            Command oCommand = new Command();
            oCommand.Name = Manager.Design.GetCreatedNewName(oCommand.NameString, null, true, "{0}-{1}");
            oCommand.IsDesignArea = false;

            return oCommand;
        }

        /// <summary>
        /// A new Rfid gets a generated name in the same "{0}-{1}" pattern and the Paste data type.
        /// </summary>
        private Rfid CreateNewRfid()
        {
            Rfid oRfid = new Rfid();
            oRfid.Name = Manager.Design.GetCreatedNewName(oRfid.NameString, null, true, "{0}-{1}");

            oRfid.DataType = EnumDataType.Paste;

            return oRfid;
        }
        /// <summary>
        /// Called on left mouse up in Inserting mode. Only the InsertCommand and InsertRfid click
        /// modes create an object; any other mode just clears the selection. The selection is
        /// cleared before the sheet permission check, so a rejected insert also leaves nothing
        /// selected. Order matters: the object is added first, its index is read after the add so
        /// undo knows where it went, the undo entry is registered, and only then is the new object
        /// selected.
        /// </summary>
        private void InsertShape()
        {
            DesignObject oNewObject = null;
            DesignUndoBufferInfo oUndoBuffer = null;

            switch (Manager.Design.MouseClickMode)
            {
                // 新規登録に該当するオブジェクトを絞り込む
                case EnumMouseClickMode.InsertCommand:
                    oNewObject = this.CreateNewCommand();
                    break;
                case EnumMouseClickMode.InsertRfid:
                    oNewObject = this.CreateNewRfid();
                    break;
            }

            // The permission check uses IsBackSheet, while the undo buffer below is keyed by
            // IsFrontSheet.
            this.ViewModel.ClearObjectSelection();

            if (oNewObject != null)
            {
                // 表裏の許可設定をチェック
                if (Manager.Design.CanAddObject(this.ViewModel.IsBackSheet, oNewObject) == false)
                {
                    // 表裏許可されていなければ中断
                    return;
                }

                this.ViewModel.DesignObjects.Add(oNewObject);
                // 元に戻す情報を登録
                if (oUndoBuffer == null)
                {
                    oUndoBuffer =
                        Manager.Design.UndoBufferInfo(this.ViewModel.IsFrontSheet, EnumOperationMode.ObjectInsert);
                }
                // The index is read after the add so the undo entry records the position the
                // object actually took in DesignObjects.
                int iPos = this.ViewModel.DesignObjects.IndexOf(oNewObject);
                oUndoBuffer.Add(iPos, oNewObject);
                oUndoBuffer.Regist();

                this.ViewModel.SelectedObjects.Add(oNewObject);
            }
        }

        /// <summary>
        /// At most one shape shows the droppable adorner. Moving to another shape hides the old
        /// adorner before showing the new one. Passing the same shape again returns early, so
        /// repeated DragOver events don't show it again.
        /// </summary>
        private void ShowDragOverShape(OutShapeBase oNowShape)
        {
            // 最後のShape情報と同じならスルー
            if (oNowShape == this.m_oLastDragShape)
            {
                return;
            }
            if (this.m_oLastDragShape != null)
            {
                this.m_oLastDragShape.HideDroppableAdorner();
            }
            if (oNowShape != null)
            {
                oNowShape.ShowDroppableAdorner(1.0);
            }
            this.m_oLastDragShape = oNowShape;
        }
        /// <summary>
        /// Also sets m_oLastDragShape to null, which is the drop target that Drop reads.
        /// </summary>
        private void HideDragOverShape()
        {
            this.ShowDragOverShape(null);
        }

        private void CloseContextMenu()
        {
            this.dxbManager.CloseAllPopups();
        }
        #endregion [Methods (private)]

        #region [New  : Event Handlers]
        /// <summary>
        /// Mirrors OutShapes into dxlcLayout.Children by index. This assumes the panel holds
        /// exactly these shapes in the same order, because every insert and remove uses the
        /// collection's indexes directly. Every item in an Add, Replace, Move or Reset is cast to
        /// OutShapeBase.
        /// </summary>
        private void OutShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Shape(i.e. UIElement) is ViewModel's item -> add UIElement direct to Panel
                    if (e.NewItems != null)
                    {
                        int iIndex = e.NewStartingIndex;
                        foreach (OutShapeBase oNewItem in e.NewItems)
                        {
                            this.dxlcLayout.Children.Insert(iIndex, oNewItem);
                            iIndex++;
                        }
                    }
                    break;
                // Each removal uses OldStartingIndex, because the later children shift down after
                // every RemoveAt. Removing 3 items from index 2 removes index 2 three times.
                // OnRemoved runs on each shape before it leaves the panel.
                case NotifyCollectionChangedAction.Remove:
                    // Decause Items deleted from ViewModel -> remove ItemsContainer direct from Panel
                    if (e.OldItems != null)
                    {
                        for (int iIndex = 0; iIndex < e.OldItems.Count; iIndex++)
                        {
                            OutShapeBase oShape = e.OldItems[iIndex] as OutShapeBase;
                            if (oShape != null)
                            {
                                oShape.OnRemoved();
                            }
                            this.dxlcLayout.Children.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    break;
                // The old children are removed at the same index, then control falls into the Add
                // case, which inserts the new items from NewStartingIndex.
                case NotifyCollectionChangedAction.Replace:
                    // Items replaced to ViewModel -> replce UIElement direct to Panel
                    if (e.OldItems != null)
                    {
                        // Remove old
                        for (int iIndex = 0; iIndex < e.OldItems.Count; iIndex++)
                        {
                            this.dxlcLayout.Children.RemoveAt(e.OldStartingIndex);
                        }
                    }
                    goto case NotifyCollectionChangedAction.Add;
                // A single-item move removes the child and inserts it again at the new index, then
                // refreshes its layout.
                case NotifyCollectionChangedAction.Move:
                    if (e.OldItems != null)
                    {
                        // Move
                        if (e.OldItems.Count == 1)
                        {
                            this.dxlcLayout.Children.RemoveAt(e.OldStartingIndex);
                            this.dxlcLayout.Children.Insert(
                                e.NewStartingIndex, e.OldItems[0] as OutShapeBase);
                            (e.OldItems[0] as OutShapeBase).UpdateLayout();
                        }
                        else
                        {
                            // ObservableCollection.Insert will be fired Remove and Insert events
                            // So it is not care this code
                            for (int iIndex = 0; iIndex < e.OldItems.Count; iIndex++)
                            {
                                // As in Remove, repeated removal at OldStartingIndex takes out the
                                // whole block. The items are then inserted one after another from
                                // NewStartingIndex.
                                this.dxlcLayout.Children.RemoveAt(e.OldStartingIndex);
                            }
                            int iIndex2 = e.NewStartingIndex;
                            foreach (OutShapeBase oItem in e.OldItems)
                            {
                                this.dxlcLayout.Children.Insert(iIndex2, oItem);
                                iIndex2++;
                            }
                        }
                    }
                    break;
                // The panel is cleared, and items are added back only if the event carries
                // NewItems.
                case NotifyCollectionChangedAction.Reset:
                    // Items(ObservableCollection) Cleared and Add some items
                    this.dxlcLayout.Children.Clear();
                    if (e.NewItems != null)
                    {
                        foreach (OutShapeBase oNewItem in e.NewItems)
                        {
                            this.dxlcLayout.Children.Add(oNewItem);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Turns view model selection changes into each shape's IsSelected flag. On Reset the flag
        /// of every shape in OutShapes is worked out again from whether OutSelectedShapes contains
        /// it.
        /// </summary>
        private void OutSelectedShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (OutShapeBase oShape in e.NewItems)
                        {
                            oShape.UpdateLayout();
                            oShape.IsSelected = true;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (OutShapeBase oShape in e.OldItems)
                        {
                            oShape.UpdateLayout();
                            oShape.IsSelected = false;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        foreach (OutShapeBase oShape in e.OldItems)
                        {
                            oShape.UpdateLayout();
                            oShape.IsSelected = false;
                        }
                    }
                    if (e.NewItems !=null)
                    {
                        foreach (OutShapeBase oShape in e.NewItems)
                        {
                            oShape.UpdateLayout();
                            oShape.IsSelected = true;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach(OutShapeBase oShape in this.m_oViewModel.OutShapes)
                    {
                        oShape.UpdateLayout();
                        oShape.IsSelected = this.m_oViewModel.OutSelectedShapes.Contains(oShape);
                    }
                    break;
            }
        }

        /// <summary>
        /// Records the press point and sets the pressed flag for any button. When the click mode is
        /// not Select, a left press clears the selection and enters Inserting, and the insertion
        /// itself happens on mouse up. In Select mode a press outside the layout's client bounds
        /// cancels the press.
        /// </summary>
        private void scrRoot_PreviewMouseDown(Object sender, MouseButtonEventArgs e)
        {
            this.m_oMouseDownPoint = e.GetPosition(this.dxlcLayout);
            this.m_bMouseDown = true;

            if (Manager.Design.MouseClickMode != EnumMouseClickMode.Select)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // データ未選択中に押されていたらオブジェクトの選択解除
                    this.ViewModel.SelectedObjects.Clear();

                    this.MouseOpeMode = EnumMouseOpeMode.Inserting;
                }
            }
            else
            {
                Rect oClientBounds = this.dxlcLayout.ClientBounds;
                if (oClientBounds.Contains(this.m_oMouseDownPoint) == false)
                {
                    this.m_bMouseDown = false;
                    e.Handled = false;
                    return;
                }

                // コントロールキー・シフトキー押下中か
                ModifierKeys eMask = ModifierKeys.Control | ModifierKeys.Shift;
                // True if Ctrl or Shift, or both, is held.
                Boolean bMaskKey = ((Keyboard.Modifiers & eMask) != 0);
                
                OutShapeBase oOutShape = this.GetShape(this.m_oMouseDownPoint);
                // An empty-space press clears the selection unless Ctrl or Shift is held. Only the
                // left button then starts area selection.
                if (oOutShape == null)
                {
                    // None of object selected -> Start to selecting area and clear selections except key pressed
                    if (bMaskKey == false)
                    {
                        this.ViewModel.ClearObjectSelection();
                    }
                    if (e.ChangedButton == MouseButton.Left)
                    {
                        // マウスをキャプチャ
                        this.dxlcLayout.CaptureMouse();
                        this.MouseOpeMode = EnumMouseOpeMode.SelectingArea;
                    }
                    return;
                }
                DesignObject oDesignObject = oOutShape.ObjectData;

                // With Ctrl or Shift the hit object's selection is toggled. Without them an
                // unselected object is selected; an already selected one keeps the current
                // selection, so a multi-selection can be dragged as a whole.
                if (bMaskKey)
                {
                    this.ViewModel.FlipObjectSelection(oDesignObject);
                }
                else if (this.ViewModel.IsObjectSelection(oDesignObject) == false)
                {
                    this.ViewModel.SetObjectSelection(oDesignObject, false);
                }

                // Armed whenever anything is selected after the press. The first mouse move
                // consumes it.
                if (this.ViewModel.IsSelectObject)
                {
                    this.m_bDragStarted = true;
                }
            }
        }

        /// <summary>
        /// The Rect constructor normalizes its two corners, so dragging up or to the left gives the
        /// same area as the other way round. After the switch all pointer state is reset and
        /// capture is released, whatever the mode was.
        /// </summary>
        private void scrRoot_PreviewMouseUp(Object sender, MouseButtonEventArgs e)
        {
            Point oMouseUpPoint = e.GetPosition(this.dxlcLayout);
            Rect oRectArea = new Rect(this.m_oMouseDownPoint, oMouseUpPoint);

            switch (this.MouseOpeMode)
            {
                case EnumMouseOpeMode.SelectingArea:
                    if (this.m_bMouseMoved == true)
                    {
                        // Hide SelectingArea
                        this.HideSelectingArea();

                        //// ----選択エリア内に線図がある場合当該線図を選択
                        foreach (Object obj in this.dxlcLayout.Children)
                        {
                            OutShapeBase pOutShape = obj as OutShapeBase;
                            if (pOutShape != null)
                            {
                                // The release point in the shape's coordinates, subtracted from
                                // the release point in layout coordinates, gives the shape's
                                // origin in the layout. Releasing at (150,80) in the layout and
                                // (50,30) in the shape puts the shape's origin at (100,50).
                                Point oParentPoint = e.GetPosition(pOutShape);

                                Vector delta = Point.Subtract(oMouseUpPoint, oParentPoint);

                                Rect oRect2 = new Rect(delta.X, delta.Y, pOutShape.Width, pOutShape.Height);
                                // Shapes the area touches have their selection toggled, not set,
                                // so a second sweep over the same shape deselects it.
                                if (oRectArea.IntersectsWith(oRect2))
                                {
                                    DesignObject oDesignObject = pOutShape.ObjectData;
                                    // 選択エリアにかすった物は選択状態を切り替え
                                    this.ViewModel.FlipObjectSelection(oDesignObject);
                                }
                            }
                        }
                    }
                    break;

                // Only a left release inserts. After inserting, the toolbar switches to the object
                // selection bar.
                case EnumMouseOpeMode.Inserting:
                    if (e.ChangedButton == MouseButton.Left)
                    {
                        this.InsertShape();

                        // オブジェクトの選択用バーに切り替える
                        Manager.Design.ChangeSelectObjectBar();
                    }
                    break;
            }

            this.MouseOpeMode = EnumMouseOpeMode.None;
            this.m_bMouseDown = false;
            this.m_bMouseMoved = false;
            this.m_bDragStarted = false;
            Mouse.Capture(null);
        }

        /// <summary>
        /// Decides whether the payload can land on the shape under the pointer. A variable needs a
        /// shape with CanDropVariable, and that shape gets highlighted. Command data needs a
        /// Command object and sets the Move effect without highlighting. Every path marks the event
        /// handled.
        /// </summary>
        private void scrRoot_DragOver(Object sender, DragEventArgs e)
        {
            EnumDragDropType eDropType = EnumDragDropType.NotDragDrop;
            if (this.ViewModel.HasDropVariableData(e.Data))
            {
                eDropType = EnumDragDropType.Variable;
            }
            else if (this.ViewModel.HasDesignAreaDropCommandObject(e.Data))
            {
                eDropType = EnumDragDropType.Command;
            }

            // An unknown payload is refused before any hit test is done.
            if (eDropType == EnumDragDropType.NotDragDrop)
            {
                e.Effects = System.Windows.DragDropEffects.None;
                e.Handled = true;
                return;
            }

            OutShapeBase oOutShape = this.GetShape(e.GetPosition(this.dxlcLayout));
            if (oOutShape == null)
            {
                this.HideDragOverShape();
                e.Effects = System.Windows.DragDropEffects.None;
                e.Handled = true;
                return;
            }

            DesignObject oDesignObject = oOutShape.ObjectData;
            if (eDropType == EnumDragDropType.Variable &&
                oOutShape.CanDropVariable == true)
            {
                this.ShowDragOverShape(oOutShape);

                e.Effects = System.Windows.DragDropEffects.Move;
                this.MouseOpeMode = EnumMouseOpeMode.Dragging;
            }
            else if (eDropType == EnumDragDropType.Command &&
                oDesignObject.ObjectType == EnumObjectType.Command)
            {
                e.Effects = System.Windows.DragDropEffects.Move;
                this.MouseOpeMode = EnumMouseOpeMode.Dragging;
            }
            else
            {
                this.HideDragOverShape();
                e.Effects = System.Windows.DragDropEffects.None;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Variable data is assigned through the first entry of VariableItemList to the shape last
        /// highlighted by DragOver. Design-object data is matched by name: each name finds the
        /// first Command in DesignObjects placed on the sheet, and its IsDesignArea is cleared.
        /// Names without a matching Command are skipped. Any other data returns at once.
        /// </summary>
        private void scrRoot_Drop(Object sender, DragEventArgs e)
        {
            VariableDragDrop oDragData = null;
            ArrayOfDesignObject oArrayDesignObject = null;

            if (e.Data.GetDataPresent(typeof(VariableDragDrop)))
            {
                oDragData = e.Data.GetData(typeof(VariableDragDrop)) as VariableDragDrop;
                if (oDragData == null)
                {
                    return;
                }

                this.ViewModel.AssignDropVariableToObject(
                    oDragData.VariableReference, oDragData.VariableItemList[0], this.m_oLastDragShape.ObjectData);
            }
            else if(e.Data.GetDataPresent(typeof(ArrayOfDesignObject)))
            {
                oArrayDesignObject = e.Data.GetData(typeof(ArrayOfDesignObject)) as ArrayOfDesignObject;
                if(oArrayDesignObject == null)
                {
                    return;
                }

                // The names are collected first, and each one is then looked up in DesignObjects.
                List<String> ObjectName = new List<String>();
                foreach(DesignObject oDesignObject in oArrayDesignObject)
                {
                    ObjectName.Add(oDesignObject.Name);
                }

                DesignObject oDesignArea;
                Command oCommand;
                foreach(String sName in ObjectName)
                {
                    oDesignArea =
                        this.ViewModel.DesignObjects.Where(
                        obj => obj.PlaceOnSheet == true &&
                            obj.ObjectType == EnumObjectType.Command &&
                            obj.Name == sName).FirstOrDefault();

                    if (oDesignArea == null)
                        continue;

                    oCommand = oDesignArea as Command;
                    if (oCommand == null)
                        continue;

                    oCommand.IsDesignArea = false;
                }
            }
            else
            {
                return;
            }

            this.HideDragOverShape();
            this.MouseOpeMode = EnumMouseOpeMode.None;
        }

        /// <summary>
        /// Clears the highlight and the drop target when the drag leaves the control.
        /// </summary>
        private void scrRoot_DragLeave(Object sender, DragEventArgs e)
        {
            this.HideDragOverShape();
            this.MouseOpeMode = EnumMouseOpeMode.None;
        }

        /// <summary>
        /// With the button down, the first move after a press that armed the drag switches the area
        /// change mode to MoveToDesignArea, provided objects are selected. The armed flag is
        /// cleared either way, so this happens once per press. Movement is counted only after it
        /// goes strictly past the system minimum drag distance on either axis.
        /// </summary>
        private void scrRoot_PreviewMouseMove(Object sender, MouseEventArgs e)
        {
            Point oMovePoint = e.GetPosition(this.dxlcLayout);

            Vector oDelta = Point.Subtract(oMovePoint, this.m_oMouseDownPoint);

            if (this.m_bMouseDown)
            {
                if (this.m_bDragStarted)
                {
                    if(this.ViewModel.SelectedObjects.Count > 0)
                    {
                        this.ViewModel.AreaChangeMode = EnumAreaChangeMode.MoveToDesignArea;

                        this.scrRoot.Cursor = null;
                    }

                    // リセット
                    this.m_bDragStarted = false;
                }

                // Once the distance has been passed, m_bMouseMoved stays true for the rest of the
                // press, so moving back near the start point does not hide the selection frame
                // again.
                if (this.m_bMouseMoved ||
                    Math.Abs(oDelta.X) > SystemParameters.MinimumHorizontalDragDistance || 
                    Math.Abs(oDelta.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    this.m_bMouseMoved = true;

                    if (this.MouseOpeMode == EnumMouseOpeMode.SelectingArea)
                    {
                        // Show SelectingArea
                        this.ShowSelectingArea(new Rect(this.m_oMouseDownPoint, oMovePoint));

                        this.scrRoot.Cursor = Cursors.Arrow;
                    }
                }
            }
            else
            {
                // Hover feedback when no button is down, only in Select mode: the move cursor
                // shows over a hit shape, and the inherited cursor is used elsewhere.
                if (Manager.Design.MouseClickMode == EnumMouseClickMode.Select)
                {
                    if (this.GetShape(oMovePoint) == null)
                    {
                        this.scrRoot.Cursor = null;
                    }
                    else
                    {
                        this.scrRoot.Cursor = Cursors.SizeAll;
                    }
                }
            }
        }
        #endregion

        #region [New  : Event Handler]
        /// <summary>
        /// Clicking any bar item closes every open popup through the bar manager.
        /// </summary>
        private void BarItem_ItemClick(Object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this.CloseContextMenu();
        }


        #endregion
    }
}
