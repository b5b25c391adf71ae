/*
 * Implements the interactive label design surface as a WPF user control: scvArea scrolls a canvas
 * cnvArea that is scaled and rotated to draw the view model's shapes. Mouse, keyboard and
 * drag-and-drop handlers drive a state machine held in MouseOpeMode, which covers rubber-band
 * selection, inserting, resizing, moving, external dragging and text editing. Finished gestures
 * become view-model calls, often wrapped in StartObjectsEditing/CompleteObjectsEditing and
 * recorded in an undo entry. Layout runs through UpdateArea, which measures the shapes and the
 * sheet, may refit the zoom, and calls RefreshArea to apply scale, rotation and scroll bars. The
 * ViewModel setter must run before most members, because nearly all of them dereference it without
 * a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.UI.View.Controls;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Bars;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Collections.Specialized;
using DevExpress.Xpf.Ribbon;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Graphic;
namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// DesignCanvas.xaml の相互作用ロジック
    /// </summary>
    public partial class DesignCanvas : UserControl
    {
        #region "Member varieables"
        // ラベルデザイン表示倍率100%基準
        private const int SCREEN_DESIGN_RATIO = 100;

        // マウス操作
        public enum EnumMouseOpeMode
        {
            /// <summary>
            /// Idle state. Arrow-key moves and the text-edit command are accepted only here, and a
            /// mouse press starts a new gesture only from this state.
            /// </summary>
            None,
            /// <summary>
            /// Entered by a left press on empty canvas, or by a press on a selection that cannot be
            /// mouse-moved. On mouse up or Enter, the shapes inside the rectangle from the press
            /// point are selected.
            /// </summary>
            SelectingArea,
            /// <summary>
            /// Entered by a left press while the click mode is not Select. Mouse up or Enter then
            /// inserts an object spanning the press point and the current point.
            /// </summary>
            Inserting,
            /// <summary>
            /// Entered when the press lands on a resize handle of the selection. The resize
            /// rectangle arrives through cnvArea.AreaResizing, and mouse up only resets the mode.
            /// </summary>
            Resizing,
            /// <summary>
            /// The press hit a movable selection but the pointer has not yet passed the system drag
            /// distance. The first qualifying mouse move turns this into Moving.
            /// </summary>
            MoveReady,
            /// <summary>
            /// The selection is being dragged: mouse up or Enter applies the vector and Escape
            /// discards it. This state is also entered directly when the view model reports a drag
            /// coming in from the out area.
            /// </summary>
            Moving,
            /// <summary>
            /// Set while an external drag-and-drop hovers the canvas. It is cleared on Drop and
            /// DragLeave.
            /// </summary>
            Dragging,
            /// <summary>
            /// A DesignEditTextBox overlays a text shape. Focus stealing, arrow moves and new
            /// gestures are held back until the editor ends.
            /// </summary>
            EditingText,
        }

        // ドラッグタイプ
        private enum EnumDragDropType
        {
            /// <summary>
            /// Assigned on DragEnter from the dragged payload and reset on DragLeave. While it is
            /// NotDragDrop, DragOver refuses the drop and Drop returns without changes.
            /// </summary>
            NotDragDrop,
            Variable,
            Graphic,
            Image,
            Command
        }

        /// <summary>
        /// Zoom in percent, read by Scale. A value of 150 gives a render scale of 1.5, and 100
        /// shows the label at design size.
        /// </summary>
        private int m_nZoomRatio = SCREEN_DESIGN_RATIO;

        /// <summary>
        /// Stays false until DesignOnActivated completes. Size, scroll, sheet and view-model
        /// property handlers return early until then, so those events do not run layout first.
        /// </summary>
        private bool m_bIsStartUp = false;

        /// <summary>
        /// Backing field of ViewModel. Most members dereference it directly, so they require a view
        /// model to have been assigned.
        /// </summary>
        private DesignViewModel m_oViewModel = null;

        /// <summary>
        /// When true, CheckAutoZoom fits the zoom to the viewport and RefreshArea centres the
        /// canvas with margins instead of pinning it to the top-left.
        /// </summary>
        private bool m_bAutoZoom = false;

        private static float m_nDpiX = LibImage.DpiX;
        private static float m_nDpiY = LibImage.DpiY;

        /// <summary>
        /// Dot vector saved when a right-button drag ends and the move menu opens.
        /// MoveHere_ItemClick or CopyHere_ItemClick applies it after the user picks an item.
        /// </summary>
        private IntVector m_oMovingVector;
        /// <summary>
        /// Drop position in dots for a right-button drag that came from the out area. It is kept
        /// for the move menu in the same way as m_oMovingVector.
        /// </summary>
        private IntRect m_oMovingFromOutAreaRect;
        /// <summary>
        /// Text shape being edited. It is set in StartTextEditor and cleared when editing ends
        /// through an end key or CloseTextEditor.
        /// </summary>
        private TextShape m_oEditTextShape = null;

        /// <summary>
        /// True from a press that starts a gesture until EndEditMouseOperation or a key press in
        /// another mode clears it. MouseMove treats motion as a drag only while it is set.
        /// </summary>
        private bool m_bMouseDown = false;
        /// <summary>
        /// Press position in raw canvas coordinates. It is the corner of the rubber-band rectangle
        /// and the start of the moving status rectangle.
        /// </summary>
        private Point m_oMouseDownPoint;
        /// <summary>
        /// The same press position with the sheet pixel origin subtracted. Mouse-up and key
        /// handlers measure move vectors and selection rectangles from it.
        /// </summary>
        private Point m_oMouseDownBasePoint;
        /// <summary>
        /// Button that began the gesture. Rubber bands are drawn only for left presses, and Enter
        /// reuses this button when it completes a move.
        /// </summary>
        private MouseButton m_eMouseDownButton = System.Windows.Input.MouseButton.Left;
        /// <summary>
        /// An already selected object clicked with Ctrl or Shift. On mouse up its selection is
        /// toggled while a modifier is held, unless the gesture turned into a move.
        /// </summary>
        private DesignObject m_oFlipTargetObject = null;
        // グループ化の配置物を選択個別に切り替える場合
        private DesignObject m_oSelectGroupSubObject = null;
        // 重なったシェイプの選択切り替えの可否
        private bool m_bCanMoveSelectZIndex = false;
        /// <summary>
        /// Origin-relative dot position where the main context menu opened. PasteHereExecuted moves
        /// the pasted block's top-left corner here.
        /// </summary>
        private IntPoint m_oDesignContextMenuPoint;

        /// <summary>
        /// Latches once the pointer passes the drag threshold during a press, so later small
        /// movements still count as dragging. EndEditMouseOperation resets it.
        /// </summary>
        private bool m_bMouseMoved = false;

        public static readonly RoutedCommand PasteHereCommand = new RoutedCommand();
        public static RoutedCommand ConfirmCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        public static RoutedCommand MoveHereCommand = new RoutedCommand();
        public static RoutedCommand CopyHereCommand = new RoutedCommand();
        public static RoutedCommand CancelMoveCommand = new RoutedCommand();

        /// <summary>
        /// Executed by the create-object menu items below with an EnumObjectType parameter.
        /// CreateObjectCommandCanExecute and CreateObjectCommandExecuted handle it.
        /// </summary>
        public static RoutedCommand CreateObjectCommand = new RoutedCommand();

        /// <summary>
        /// Alias of ViewModel.AreaSelectedShapes, taken in the ViewModel setter. Its
        /// CollectionChanged events drive the selection adorners.
        /// </summary>
        private ArrayOfAreaShape m_oSelectedShapes = null;

        /// <summary>
        /// Records whether the shared rubber-band adorner is in the adorner layer. It is added once
        /// per gesture and removed only when present.
        /// </summary>
        private bool m_bAddSelectingAreaAdorner = false;
        private FrameAdorner m_oSelectingAreaAdorner = null;

        /// <summary>
        /// Zero-size dot rectangle at the last drop point. New objects are placed there, including
        /// one created later from the Shift-drop menu.
        /// </summary>
        private IntRect m_oDropRect;

        /// <summary>
        /// Shape currently highlighted as a drop target. If it is null when the drop happens, a new
        /// object is created instead of assigning data to a shape.
        /// </summary>
        private AreaShapeBase m_oLastDragShape = null;
        /// <summary>
        /// Variable data kept from a Shift drop until a create-object menu item runs
        /// CreateObjectCommand.
        /// </summary>
        private VariableDragDrop m_oVariableDragDrop = null;
        /// <summary>
        /// Point where the last drag left the canvas. A DragOver reported at exactly that point is
        /// skipped, and the field resets at the next different point.
        /// </summary>
        private Point m_oDragLeavePoint;
        private EnumDragDropType m_eDragDataType = EnumDragDropType.NotDragDrop;

        // グループ化アドーナ
        private Dictionary<int, FrameAdorner> m_oGroupAdornerList = new Dictionary<int, FrameAdorner>();

        //段組時は、デザインエリアのすべてのパターンを表示をするのが要件なので、
        //ドラッグ中は別のアドーナとして追加を行う
        List<FrameAdorner> m_oAreaDraggingList = new List<FrameAdorner>();

        /// <summary>
        /// スクロール位置の変更イベント
        /// </summary>
        public event EventHandler<DesignCanvasScrollChanged> ScrollChanged = null;

        /// <summary>
        /// マウス移動イベント
        /// </summary>
        public event EventHandler<DesignCanvasMouseMoved> MouseMoved = null;

        /// <summary>
        /// マウス処理の状態
        /// </summary>
        private EnumMouseOpeMode m_eMouseOpeMode = EnumMouseOpeMode.None;
        #endregion

        /// <summary>
        /// デザインキャンバスのデフォルトコンストラクタ
        /// </summary>
        public DesignCanvas()
        {
            // InitializeComponent must come first because cnvArea, scvArea and barManager are
            // elements created from the XAML.
            InitializeComponent();
            this.SnapsToDevicePixels = true;

            // Listens to the shared design manager's batch-edit start and completion events. Both
            // handlers ignore events raised for the other sheet side.
            Manager.Design.EditingObjectsStarted += new TELRIVIA.MLV5.MLDesign.Design.Manager.EditingObjectsEventHandler(Design_EditingObjectsStarted);
            Manager.Design.EditingObjectsCompleted += new TELRIVIA.MLV5.MLDesign.Design.Manager.EditingObjectsEventHandler(Design_EditingObjectsCompleted);

            // One selecting-area adorner is reused for every selection rectangle.
            m_oSelectingAreaAdorner = new FrameAdorner(this.cnvArea, EnumFrameAdorner.SelectingArea);

            // Sheet changes and shape-set changes re-run layout, area changes also redraw the
            // adorners, and resizing reports its rectangle to MouseMoved listeners.
            this.cnvArea.SheetChanged += new EventHandler(cnvArea_SheetChanged);
            this.cnvArea.AreaChanged += new EventHandler(Shape_AreaChanged);

            // リサイズ
            this.cnvArea.AreaResizing += new EventHandler<AreaShapeBase.ResizingEventArgs>(cnvArea_AreaResizing);

            // シェイプの変化を監視し、表示エリアを更新する
            cnvArea.ShapesChanged += new EventHandler(cnvArea_ShapesChanged);

            // The main context menu is taken from barManager's resources and attached to cnvArea.
            // Other menus temporarily replace it, and their Closed handlers attach it again.
            var oContextMenu = barManager.TryFindResource("MainContextMenu") as PopupMenu;
            if (oContextMenu != null)
            {
                oContextMenu.Opening += new System.ComponentModel.CancelEventHandler(MainContextMenu_Opening);
                oContextMenu.Opened += MainContextMenu_Opened;
                BarManager.SetDXContextMenu(cnvArea, oContextMenu);
            }

            // The move, create-object and table menus each restore the main menu when they close.
            // The move menu also clears the moving previews.
            var oMoveContextMenu = barManager.TryFindResource("MoveContextMenu") as PopupMenu;
            if (oMoveContextMenu != null)
            {
                oMoveContextMenu.Closed += MoveContextMenu_Closed;
            }

            var oCreateContextMenu = barManager.TryFindResource("CreateObjectContextMenu") as PopupMenu;
            if (oCreateContextMenu != null)
            {
                oCreateContextMenu.Closed += CreateContextMenu_Closed;
            }

            var oTableContextMenu = barManager.TryFindResource("TableEditContextMenu") as PopupMenu;
            if (oTableContextMenu != null)
            {
                oTableContextMenu.Closed += TableContextMenu_Closed;
            }
        }

        public int ZoomRatio
        {
            set
            {
                // Assigning the current value does nothing, so repeated writes of the same zoom
                // cause no layout work.
                if (value != m_nZoomRatio)
                {
                    m_nZoomRatio = value;
                    // RefreshArea applies the new scale first, so the group and selection adorners
                    // drawn next use the updated Scale.
                    RefreshArea();
                    // グループ化の表示で、ズーム処理を行うと選択が解除されるため、対応として表示処理を行う
                    foreach (var oItem in ViewModel.SelectedGroupObjects)
                    {
                        ShowGroupingAdorner(oItem.GroupId);
                    }
                    // 選択の表示で、ズーム処理を行うと選択が解除されるため、対応として表示処理を行う
                    ShowShapesSelected();
                }
            }
            get { return m_nZoomRatio; }
        }

        /// <summary>
        /// 自動ズームの有無
        /// </summary>
        public bool IsAutoZoom
        {
            set
            {
                // A change runs a full UpdateArea, which may refit the zoom through CheckAutoZoom.
                // It also switches RefreshArea between centring margins and top-left alignment.
                if (value != m_bAutoZoom)
                {
                    m_bAutoZoom = value;
                    UpdateArea();
                }
            }
            get { return m_bAutoZoom; }
        }

        public IntPoint ScrollDotPoint
        {
            get
            {
                // Converts the viewport's visible corner into sheet dots for ScrollChanged
                // listeners. A non-positive scale returns an empty point.
                var nScale = this.Scale;
                if (nScale <= 0)
                {
                    return new IntPoint();
                }

                // ActualWidth minus ViewportWidth, the horizontal space outside the viewport. It
                // stays 0 while the viewport has no width yet.
                double nHorizontalScrollbarHeight = 0;
                if (scvArea.ViewportWidth > 0)
                {
                    nHorizontalScrollbarHeight = this.scvArea.ActualWidth - this.scvArea.ViewportWidth;
                }

                double nVerticalScrollbarWidth = 0;
                if (scvArea.ViewportHeight > 0)
                {
                    nVerticalScrollbarWidth = this.scvArea.ActualHeight - this.scvArea.ViewportHeight;
                }
                double nValue_X = 0;
                double nValue_Y = 0;
                // Each rotation takes offsets from a different edge of the scrolled content. At 0
                // degrees they map directly, and at 180 degrees both axes are counted back from
                // the scrollable extent minus the strip outside the viewport. At 90 and 270
                // degrees the X and Y origins are swapped and one axis is counted from the far
                // end.
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation0:
                        // Under auto zoom the canvas sits inside margins, so the margins are
                        // removed from the offsets before dividing by the scale.
                        if (IsAutoZoom)
                        { // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                            nValue_X = cnvArea.Margin.Left;
                            nValue_Y = cnvArea.Margin.Top;
                        }
                        // Example: HorizontalOffset 300, Margin.Left 100 and scale 2 give
                        // (300-100)/2 = 100 canvas pixels. GetBaseDotPoint then subtracts
                        // PixelOriginX and converts the result to dots.
                        return GetBaseDotPoint(((scvArea.HorizontalOffset - nValue_X) / nScale),
                                                ((scvArea.VerticalOffset - nValue_Y) / nScale));

                    case EnumRotation.Rotation90:
                        // 現在のスクロール可能量高さから縦スクロールオフセット量を引いて
                        // オフセット量に対応するデザインエリアの残りの高さのピクセル数を算出
                        if (IsAutoZoom)
                        {  // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                            nValue_X = cnvArea.Margin.Left;
                            nValue_Y = cnvArea.Margin.Top;
                        }
                        return new IntPoint(
                            ViewModel.GetDotX(-ViewModel.PixelOriginY + ((scvArea.HorizontalOffset - nValue_X) / nScale)),
                            ViewModel.GetDotY(-ViewModel.PixelOriginX + ((scvArea.ScrollableHeight - scvArea.VerticalOffset - nVerticalScrollbarWidth - nValue_Y) / nScale)));

                    case EnumRotation.Rotation180:
                        if (IsAutoZoom)
                        {// ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                            nValue_X = cnvArea.Margin.Left;
                            nValue_Y = cnvArea.Margin.Top;
                        }
                        // Both axes are measured back from the far end. Example: ScrollableWidth
                        // 500, HorizontalOffset 100 and an outside strip of 17 leave 383, which is
                        // divided by the scale before the origin is removed.
                        return GetBaseDotPoint(((scvArea.ScrollableWidth - scvArea.HorizontalOffset - nHorizontalScrollbarHeight - nValue_X) / nScale),
                                                ((scvArea.ScrollableHeight - scvArea.VerticalOffset - nVerticalScrollbarWidth - nValue_Y) / nScale));

                    case EnumRotation.Rotation270:
                        if (IsAutoZoom)
                        {// ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                            nValue_X = cnvArea.Margin.Left;
                            nValue_Y = cnvArea.Margin.Top;
                        }
                        // The horizontal axis runs from the far end and the vertical axis
                        // directly, mirroring the 90-degree case.
                        return new IntPoint(
                            ViewModel.GetDotX(-ViewModel.PixelOriginY + ((scvArea.ScrollableWidth - scvArea.HorizontalOffset - nHorizontalScrollbarHeight - nValue_X) / nScale)),
                            ViewModel.GetDotY(-ViewModel.PixelOriginX + ((scvArea.VerticalOffset - nValue_Y) / nScale)));

                    default:
                        return new IntPoint();
                }
            }
        }

        public DesignViewModel ViewModel
        {
            get { return m_oViewModel; }
            set
            {
                m_oViewModel = value;
                // DataContext follows every assignment, including null. A null view model stops
                // here, before any wiring that would dereference it.
                this.DataContext = m_oViewModel;
                if (m_oViewModel == null)
                {
                    return;
                }

                // cnvArea gets the same view model, so its rendering and this control's input
                // logic read one shared state.
                this.cnvArea.ViewModel = m_oViewModel;
                this.m_oSelectedShapes = ViewModel.AreaSelectedShapes;
                this.m_oSelectedShapes.CollectionChanged += new NotifyCollectionChangedEventHandler(SelectedShapes_CollectionChanged);
                // Each handler is removed before it is added, so assigning the same view model
                // again does not stack duplicates. Removal works with a new delegate because
                // delegates to the same method on the same instance compare equal.
                ViewModel.SettingsChanged -= new EventHandler(ViewModel_SettingsChanged);
                ViewModel.SettingsChanged += new EventHandler(ViewModel_SettingsChanged);
                ViewModel.PropertyChanged -= new PropertyChangedEventHandler(ViewModel_PropertyChanged);
                ViewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
                ViewModel.PrinterChanged -= new EventHandler(ViewModel_PrinterChanged);
                ViewModel.PrinterChanged += new EventHandler(ViewModel_PrinterChanged);
                ViewModel.SelectedGroupObjects.CollectionChanged -= new NotifyCollectionChangedEventHandler(SelectedGroupObjects_CollectionChanged);
                ViewModel.SelectedGroupObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(SelectedGroupObjects_CollectionChanged);
            }
        }

        /// <summary>
        /// シートの左下を原点とした、シート原点を示す物理ピクセル相対座標を取得する
        /// </summary>
        private Point PixelOriginPoint
        {
            get { return new Point(ViewModel.PixelOriginX, ViewModel.PixelOriginY); }
        }

        private EnumMouseOpeMode MouseOpeMode
        {
            get { return m_eMouseOpeMode; }
            set { m_eMouseOpeMode = value; }
        }

        /// <summary>
        /// ラベルデザインの表示スケール値を取得する
        /// </summary>
        private double Scale
        {
            // ZoomRatio is cast to double before the division, so 75 yields 0.75 rather than 0.
            get { return (double)this.ZoomRatio / 100; }
        }

        /// <summary>
        /// デザインアクティブ時のエリア設定を行う
        /// </summary>
        public void DesignOnActivated()
        {
            // The field is written directly rather than through IsAutoZoom, so the setter's
            // UpdateArea does not run in addition to the one that follows.
            m_bAutoZoom = ViewModel.DisplaySettings.AdjustScreen;

            UpdateArea();

            this.ShowShapesSelected();

            this.RefreshScrollBar();

            // Set last. Handlers gated on this flag react only to events after the first full
            // layout, selection display and scroll reset.
            m_bIsStartUp = true;
        }

        #region "Public command methods"
        /// <summary>
        /// 指定場所へ貼り付けコマンド
        /// </summary>
        public void PasteHereExecuted(object oParameter, out bool bIsLargeImage)
        {
            ArrayOfDesignObject oDesignObjects = null;
            ArrayOfDesignGroup oDesignGroup = null;
            ArrayOfDesignObject oSubObjects = null;
            string sOldName = string.Empty;

            var bFromSystemClipborad = false;
            bIsLargeImage = false;
            // The internal design clipboard is tried first and yields objects, groups and group
            // sub-objects. If it is empty, an image from the system clipboard is converted to
            // objects; failing both, the method returns with bIsLargeImage false.
            if (!TELRIVIA.MLV5.MLDesign.Manager.Design.GetClipboard(out oDesignObjects, out oDesignGroup, out oSubObjects))
            {
                if (ViewModel.GetImageFromClipboard(out oDesignObjects))
                {
                    bFromSystemClipborad = true;
                }
                else
                {
                    return;
                }
            }

            // Builds one list of the top-level objects and, when groups came along, their
            // sub-objects. CheckLargeImage is called for graphics only until one reports a large
            // image.
            var oItems = new ArrayOfDesignObject();
            foreach (var oItem in oDesignObjects)
            {
                oItems.Add(oItem);

                //大きい画像かどうかを判断するため。
                if (oItem is Common.Design.Data.Graphic && bIsLargeImage == false)
                {
                    bIsLargeImage = TELRIVIA.MLV5.MLDesign.Manager.Design.CheckLargeImage(oItem);
                }
            }

            if (oDesignGroup != null)
            {
                foreach (var oItem in oSubObjects)
                {
                    oItems.Add(oItem);

                    //大きい画像かどうかを判断するため。
                    if (oItem is Common.Design.Data.Graphic && bIsLargeImage == false)
                    {
                        bIsLargeImage = TELRIVIA.MLV5.MLDesign.Manager.Design.CheckLargeImage(oItem);
                    }
                }
            }

            // ラベルデザインに貼り付け可能かチェック
            if (!TELRIVIA.MLV5.MLDesign.Manager.Design.CanAddObjects(ViewModel.IsBackSheet, oItems))
            {
                // Nothing is added when the manager rejects the set for this sheet side;
                // bIsLargeImage may already be true.
                return;
            }

            // The union of all item rectangles locates the block. The offset moves its top-left to
            // the menu point while keeping relative positions; bounds starting at (40,60) with a
            // menu point of (100,100) give an offset of (60,40).
            var oSelectedRect = IntRect.Empty;
            foreach (var oItem in oItems)
            {
                oSelectedRect.Union(oItem.AreaShapeRect);
            }

            var oOffsetVector = IntPoint.Subtract(m_oDesignContextMenuPoint, oSelectedRect.Location);

            foreach (var oItem in oItems)
            {
                // The name before renaming is kept so references can follow. Group memberships
                // and, on variable labels, other pasted items' UnderlyingObject values are
                // switched to the new unique name.
                sOldName = oItem.Name.Clone() as string;
                // 貼り付けデータはコピーなので、ユニークな新しい名前に変更する
                oItem.Name = TELRIVIA.MLV5.MLDesign.Manager.Design.GetPastedName(oItem.Name);

                DesignGroupItem oGroupItem = null;
                if (oDesignGroup != null && sOldName != oItem.Name)
                {
                    if (oDesignGroup.ContainsGroup(sOldName, out oGroupItem))
                    {
                        // 属するグループの名前を変更する
                        oGroupItem.Items.Remove(sOldName);
                        oGroupItem.Items.Add(oItem.Name);
                    }
                }

                // 可変情報の場合は、貼り付けたオブジェクトを参照しているオブジェクトの参照名も変更する
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.IsVariableLabel())
                {
                    foreach (var oChildItem in oItems.Where(o => sOldName.Equals(o.UnderlyingObject)))
                    {
                        oChildItem.UnderlyingObject = oItem.Name;
                    }
                }

                // エリア外のコマンドオブジェクトは、デザインエリア内へ配置する
                if (oItem.ObjectType == EnumObjectType.Command)
                {
                    // A command object that lies outside the design area is placed directly at the
                    // menu point and marked as inside. It is added here and skips the common
                    // offset shift and Add below.
                    var oCommand = oItem as Command;
                    if (oCommand != null)
                    {
                        if (oCommand.IsDesignArea==false)
                        {                            
                            oCommand.Location = m_oDesignContextMenuPoint;
                            oCommand.IsDesignArea = true;

                            ViewModel.DesignObjects.Add(oCommand);
                            continue;
                        }                        
                    }
                }

                // Images from the system clipboard get an empty file name and are marked as no
                // longer being created. The large-image check repeats only while no large image
                // has been found.
                if (bFromSystemClipborad && oItem is Common.Design.Data.Graphic)
                {
                    (oItem as Common.Design.Data.Graphic).FileName = "";
                    oItem.IsCreating = false;
                    if (bIsLargeImage == false)
                    {
                        bIsLargeImage = TELRIVIA.MLV5.MLDesign.Manager.Design.CheckLargeImage(oItem);
                    }
                }

                // Every remaining item moves by the same offset, so the pasted block keeps its
                // shape.
                oItem.AreaShapeRect = new IntRect(oItem.AreaShapeRect, oOffsetVector);

                // デザインオブジェクト追加時のイベント > 各種オブジェクト情報、シェイプ情報を関連づける
                ViewModel.DesignObjects.Add(oItem);
            }

            // アンドゥ情報を保存
            if (oDesignGroup != null)
            {
                // The view model's group list receives a copy of the pasted groups. The local
                // reference switches to the returned copy, so the undo entry and the selection
                // below use what was actually added.
                oDesignGroup = ViewModel.DesignGroup.Copy(oDesignGroup);
                ViewModel.DesignGroup.Add(oDesignGroup);
            }

            // The undo entry records each pasted item with its index after insertion, then every
            // group item, and Regist commits it as one paste-place operation.
            var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(ViewModel.IsFrontSheet,
                EnumOperationMode.PastePlace);
            foreach (var oItem in oItems)
            {
                oUndoBufferInfo.Add(ViewModel.DesignObjects.IndexOf(oItem), oItem);
            }
            if (oDesignGroup != null)
            {
                foreach (var oGroupItem in oDesignGroup)
                {
                    oUndoBufferInfo.Add(oGroupItem);
                }
            }
            oUndoBufferInfo.Regist();

            // 選択オブジェクトに追加
            foreach (var oItem in oDesignObjects)
            {
                // Only the top-level clipboard objects are added to the object selection.
                // Sub-objects are represented by the root groups selected next.
                ViewModel.AddSelectObject(oItem);
            }

            // Group selection is cleared, then each distinct root group of the pasted groups is
            // added once. Nested groups that share a root are skipped by the Contains check.
            ViewModel.SelectedGroupObjects.Clear();
            if (oDesignGroup != null)
            {
                // 追加されたグループを選択状態にする
                var oRootGroupIds = new List<int>();
                foreach (var oGroupItem in oDesignGroup)
                {
                    // ルートグループの最下層を取得
                    var nRootGroupId = oDesignGroup.GetRootGroupId(oGroupItem.GroupID);
                    if (!oRootGroupIds.Contains(nRootGroupId))
                    {
                        oRootGroupIds.Add(nRootGroupId);
                    }
                }

                foreach (var nRootGroupId in oRootGroupIds)
                {
                    ViewModel.SelectedGroupObjects.Add(nRootGroupId);
                }
            }
        }
        #endregion

        /// <summary>
        /// デザインエリアに描画されている選択図形に対して、選択時の描画を支持する
        /// </summary>
        public void ShowShapesSelected()
        {
            // The count decides whether the adorners are drawn in multi-selection style. Group
            // membership is passed too, so grouped shapes are drawn as such.
            var bIsSelectedShapesMultiple = m_oSelectedShapes.Count > 1;
            var bIsVariableLabel = TELRIVIA.MLV5.MLDesign.Manager.Design.IsVariableLabel();

            foreach (var oAreaShape in m_oSelectedShapes)
            {
                // グループ化表示のため、追加
                var bGroupObj = ViewModel.DesignGroup.ContainsGroup(oAreaShape.ObjectData.Name);

                oAreaShape.ShowSelectedAdorner(Scale, ViewModel.Rotation, bIsSelectedShapesMultiple, bGroupObj);

                // 関連選択時の関連付けアドーナの表示を行う
                if (bIsVariableLabel)
                {
                    // On variable labels, a selected shape that references another object shows a
                    // link adorner toward it.
                    if (!string.IsNullOrEmpty(oAreaShape.ObjectData.UnderlyingObject))
                    {
                        var refObject = ViewModel.DesignObjects.GetUnderlyingObject(oAreaShape.ObjectData);
                        if (refObject != null)
                        {
                            oAreaShape.ShowRelativePositionGeometryAdorner(refObject, Scale, ViewModel.Rotation);
                        }
                    }

                    // Every shape whose object references the selected one also gets a link
                    // adorner pointing back at it.
                    foreach (var oReferenceObject in ViewModel.DesignObjects.GetAsUnderlyingObjects(oAreaShape.ObjectData.Name))
                    {
                        var oreferenceShape = ViewModel.AreaShapes.Where(oAreaShape2 => oReferenceObject == oAreaShape2.ObjectData).FirstOrDefault();
                        if (oreferenceShape != null)
                        {
                            oreferenceShape.ShowRelativePositionGeometryAdorner(oAreaShape.ObjectData, Scale, ViewModel.Rotation);
                        }
                    }
                }
            }
            // Afterwards, link adorners on shapes that have no UnderlyingObject are removed, so
            // only referencing shapes keep theirs.
            if (bIsVariableLabel)
            {
                HideRelativePositionGeometryAdorner();
            }            
        }

        public void HideRelativePositionGeometryAdorner()
        {
            foreach (var refShape in m_oViewModel.AreaShapes)
            {
                // Both conditions must hold: the shape currently shows a link, and it has no
                // reference of its own.
                if (refShape.AddRelativePositionGeometryAdorner
                    && String.IsNullOrEmpty(refShape.ObjectData.UnderlyingObject))
                {
                    refShape.HideRelativePositionGeometryAdorner();
                }
            }
        }

        /// <summary>
        /// シートの左下を原点とした、シート原点を示す物理ピクセル相対X座標を
        /// ラベルデザインの表示スケール値とオフセット表示位置に基づいて算出する
        /// </summary>
        /// <param name="nPixelX">物理ピクセルX座標</param>
        /// <returns>物理ピクセル相対X座標</returns>
        private double GetBasePixelX(double nPixelX)
        {
            // Makes an X coordinate relative to the sheet origin; canvas X 130 with PixelOriginX
            // 30 gives 100.
            return nPixelX - ViewModel.PixelOriginX;
        }

        /// <summary>
        /// シートの左下を原点とした、シート原点を示す物理ピクセル相対Y座標を
        /// ラベルデザインの表示スケール値とオフセット表示位置に基づいて算出する
        /// </summary>
        private double GetBasePixelY(double nPixelY)
        {
            return nPixelY - ViewModel.PixelOriginY;
        }

        /// <summary>
        /// シートの左下を原点を基準として物理ピクセル座標をドット座標に変換する
        /// </summary>
        /// <param name="oPoint">物理ピクセル座標</param>
        /// <returns>ドット座標</returns>
        private IntPoint GetBaseDotPoint(Point oPoint)
        {
            return GetBaseDotPoint(oPoint.X, oPoint.Y);
        }
        /// <summary>
        /// デザイン上絶対座標を物理座標において、相対座標の点からドットポイントを取得
        /// </summary>
        /// <param name="nX">座標X</param>
        /// <param name="nY">座標Y</param>
        /// <returns>ドットポイント</returns>
        private IntPoint GetBaseDotPoint(double nX, double nY)
        {
            // The origin shift and the dot conversion are combined, so the result equals GetDotX(x
            // - PixelOriginX) and GetDotY(y - PixelOriginY).
            return new IntPoint()
            {
                X = ViewModel.GetDotX(GetBasePixelX(nX)),
                Y = ViewModel.GetDotY(GetBasePixelY(nY))
            };
        }
        /// <summary>
        /// 原点を変更して、相対座標の物理座標を取得
        /// （ズーム基準でのスクロール対応時に座標が下にずれて表示されるため、対応追加）
        /// </summary>
        /// <param name="oPoint">座標</param>
        /// <returns>物理座標</returns>
        private Point GetBasePixelPoint(Point oPoint)
        {
            return GetBasePixelPoint(oPoint.X ,oPoint.Y);
        }
        /// <summary>
        /// 原点を変更して、相対座標の物理座標を取得
        /// （ズーム基準でのスクロール対応時に座標が下にずれて表示されるため、対応追加）
        /// </summary>
        /// <param name="nX">X座標</param>
        /// <param name="nY">Y座標</param>
        /// <returns>物理座標</returns>
        private Point GetBasePixelPoint(double nX, double nY)
        {
            return new Point()
            {
                X = GetBasePixelX(nX),
                Y = GetBasePixelY(nY)
            };
        }

        /// <summary>
        /// 物理ピクセル座標を単純にドット座標に変換する
        /// </summary>
        /// <param name="oPixelPoint">物理ピクセル座標</param>
        /// <returns>ドット座標</returns>
        public IntPoint GetDotPoint(Point oPixelPoint)
        {
            // No origin shift happens here. Callers pass points that are already origin-relative,
            // for example results of GetBasePixelPoint.
            return new IntPoint()
            {
                X = ViewModel.GetDotX(oPixelPoint.X),
                Y = ViewModel.GetDotY(oPixelPoint.Y)
            };
        }

        private void EndEditMouseOperation(Point oMousePoint)
        {
            // Clears the rubber band and picks the cursor from what lies under the given point:
            // the move cursor over a shape or the selected area, and the default cursor elsewhere.
            HideSelectingArea();
            if (GetShapesOnMousePoint(oMousePoint, true).Count > 0)
            {
                scvArea.Cursor = Cursors.SizeAll;
            }
            else
            {
                scvArea.Cursor = null;
            }

            // Resets every per-gesture flag so the next press starts clean. MouseOpeMode itself is
            // reset by the callers.
            m_bMouseDown = false;
            m_bMouseMoved = false;
            m_bCanMoveSelectZIndex = false;
            m_oFlipTargetObject = null;
            // グループ化の配置物を選択個別に切り替える場合
            m_oSelectGroupSubObject = null;
        }

        /// <summary>
        /// 編集中の文字列変更テキストボックスを取得する
        /// </summary>
        private DesignEditTextBox GetEditingTextBox()
        {
            // Returns the first DesignEditTextBox among cnvArea's children, or null when none is
            // open.
            DesignEditTextBox oEditTextBox = null;
            // 編集中のテキストボックスをキャンバスエリア上から探す
            foreach (UIElement oUIElement in this.cnvArea.Children)
            {
                if (oUIElement is DesignEditTextBox)
                {
                    oEditTextBox = oUIElement as DesignEditTextBox;
                    break;
                }
            }
            return oEditTextBox;
        }

        private void SelectObjectForMouseAndKeybord(DesignObject oTargetObject)
        {
            // With Ctrl or Shift, an already selected object is remembered for toggling on mouse
            // up and an unselected one is added to the selection.
            var modKey = ModifierKeys.Control | ModifierKeys.Shift;
            if ((Keyboard.Modifiers & modKey) != 0)
            {
                if (ViewModel.SelectedObjects.Contains(oTargetObject))
                {
                    m_oFlipTargetObject = oTargetObject;
                }
                else
                {
                    ViewModel.AddSelectObject(oTargetObject);
                }
                return;
            }
            // Without modifiers, SetObjectSelection is called only when the object is not already
            // the selection.
            if (!ViewModel.IsObjectSelection(oTargetObject))
            {
                ViewModel.SetObjectSelection(oTargetObject);
            }
        }

        private int GetAdjustZoom()
        {
            // Fits the sheet plus 60 on each dimension into the viewport. Example: a viewport of
            // 800x600 and a sheet of 340x240 give 800/400 = 2.0 and 600/300 = 2.0, so the result
            // is 200.
            var oSheetRect = new Rect(ViewModel.Sheet.SheetMat);

            var nSheetWidth = (oSheetRect.Width + 60);
            var nSheetHeight = (oSheetRect.Height + 60);

            double nZoomX = 0;
            double nZoomY = 0;

            // ９２ ビューポータルのズーム基準見直し : 四つの向きに対応し、基準となる値と比較するX,Yを調整するように修正
            switch (ViewModel.Rotation)
            {
                // 四方向のうち、横向きに表示される状態
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    nZoomX = (scvArea.ActualWidth / nSheetWidth);
                    nZoomY = (scvArea.ActualHeight / nSheetHeight);
                    break;
                // 縦向きに表示される状態
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    // Sideways views turn the sheet, so its width is compared with the viewport
                    // height and its height with the viewport width.
                    nZoomX = (scvArea.ActualHeight / nSheetWidth);
                    nZoomY = (scvArea.ActualWidth / nSheetHeight);
                    break;
            }            

            // The smaller ratio keeps both dimensions visible, and truncation rounds down. A
            // viewport that is not laid out yields 0, which CheckAutoZoom ignores.
            return (int)(Math.Min(nZoomX, nZoomY) * 100);
        }

        /// <summary>
        /// エリアの設定を更新する
        /// </summary>
        /// <param name="bForceUpdate">強制更新</param>
        private void UpdateArea(bool bForceUpdate = true)
        {
            // Starts from the shapes' pixel bounds and unites them with the sheet rectangle sized
            // from SheetMat, so shapes outside the sheet enlarge the scrollable area.
            var oShapeRect = m_oViewModel.AreaShapes.PixelRect;

            var oSheetRect = ViewModel.GetPixelRect(ViewModel.Sheet);
            oSheetRect.Width = ViewModel.Sheet.SheetMat.Width;
            oSheetRect.Height = ViewModel.Sheet.SheetMat.Height;
            oShapeRect.Union(oSheetRect);

            // 可変長ラベル系デザインの場合は、シート用紙の長さを最適な長さにして表示する
            TELRIVIA.MLV5.MLDesign.Manager.Design.OptimizeVariableSheetHeight(TELRIVIA.MLV5.MLDesign.Manager.File.MLFile, false);

            // Layout work runs when forced, which is the default, or when the combined rectangle
            // changed. Shape_AreaChanged passes false to skip unchanged bounds.
            if (bForceUpdate || ViewModel.ShapesPixelRect != oShapeRect)
            {
                ViewModel.ShapesPixelRect = oShapeRect;

                // デザインオブジェクトがシートサイズからはみ出る場合は、オートズーム変更
                CheckAutoZoom();

                // The sheet and the shapes are realigned to the current pixel origin before
                // redrawing, so their positions match the new bounds.
                var oOrigin = this.PixelOriginPoint;
                ViewModel.Sheet.AlignCanvasOriginPoint(oOrigin);
                m_oViewModel.AreaShapes.AlignCanvasOriginPoint(oOrigin);
                RefreshArea();
            }
        }

        /// <summary>
        /// エリア再描画処理
        /// </summary>
        private void RefreshArea()
        {
            // A non-positive scale would divide canvas sizes by zero, so redrawing is skipped.
            var nScale = this.Scale;
            if (nScale <= 0)
            {
                return;
            }

            // ラベルデザイン基準となる物理Ｘ，Ｙ座標を表示ズーム率に合わせて再描画する
            cnvArea.Scale.ScaleX = nScale;
            cnvArea.Scale.ScaleY = nScale;
            // The viewport size bounds the canvas from below when auto zoom is off, so the canvas
            // always fills the view.
            var nWidth = scvArea.ActualWidth;
            var nHeight = scvArea.ActualHeight;
            // Content size is the bounds plus 60, scaled, and is divided by the scale again when
            // assigned because cnvArea applies Scale itself. Example: bounds 400 wide, scale 2 and
            // viewport 1000 give max(1000, 920)/2 = 500.
            var nSheetViewWidth = (ViewModel.ShapesPixelRect.Width + 60) * nScale;
            var nSheetViewHeight = (ViewModel.ShapesPixelRect.Height + 60) * nScale;

            // シートサイズが小さく、ラベルが配置されていない場合を基準として再描画
            switch (ViewModel.Rotation)
            {
                // Each rotation sets the canvas angle and a translation that brings the rotated
                // content back into view. At 0 degrees there is none; 90 uses angle 270 shifted
                // down by the viewport height; 180 shifts by both sizes; 270 uses angle 90 shifted
                // right by the width.
                case EnumRotation.Rotation0:

                    cnvArea.Rotate.Angle = 0;
                    cnvArea.Translate.X = 0;
                    cnvArea.Translate.Y = 0;

                    if (IsAutoZoom)
                    { // ０２．自動ズーム対応追加
                        cnvArea.Width = nSheetViewWidth / nScale;
                        cnvArea.Height = nSheetViewHeight / nScale;
                    }
                    else
                    {
                        cnvArea.Width = Math.Max(nWidth, nSheetViewWidth) / nScale;
                        cnvArea.Height = Math.Max(nHeight, nSheetViewHeight) / nScale;
                    }
                    break;

                case EnumRotation.Rotation90:

                    cnvArea.Rotate.Angle = 270;
                    cnvArea.Translate.X = 0;
                    cnvArea.Translate.Y = nHeight;

                    if (IsAutoZoom)
                    { // ０２．自動ズーム対応追加
                        cnvArea.Width = nSheetViewWidth / nScale;
                        cnvArea.Height = nSheetViewHeight / nScale;
                    }
                    else
                    {
                        // For sideways rotations the viewport height bounds the canvas width and
                        // the viewport width bounds its height, because the canvas axes are
                        // turned.
                        cnvArea.Width = Math.Max(nHeight, nSheetViewWidth) / nScale;
                        cnvArea.Height = Math.Max(nWidth, nSheetViewHeight) / nScale;
                    }
                    break;

                case EnumRotation.Rotation180:

                    cnvArea.Rotate.Angle = 180;
                    cnvArea.Translate.X = nWidth;
                    cnvArea.Translate.Y = nHeight;

                    if (IsAutoZoom)
                    { // ０２．自動ズーム対応追加
                        cnvArea.Width = nSheetViewWidth / nScale;
                        cnvArea.Height = nSheetViewHeight / nScale;
                    }
                    else
                    {
                        cnvArea.Width = Math.Max(nWidth, nSheetViewWidth) / nScale;
                        cnvArea.Height = Math.Max(nHeight, nSheetViewHeight) / nScale;
                    }
                    break;

                case EnumRotation.Rotation270:

                    cnvArea.Rotate.Angle = 90;
                    cnvArea.Translate.X = nWidth;
                    cnvArea.Translate.Y = 0;

                    if (IsAutoZoom)
                    { // ０２．自動ズーム対応追加
                        cnvArea.Width = nSheetViewWidth / nScale;
                        cnvArea.Height = nSheetViewHeight / nScale;
                    }
                    else
                    {
                        cnvArea.Width = Math.Max(nHeight, nSheetViewWidth) / nScale;
                        cnvArea.Height = Math.Max(nWidth, nSheetViewHeight) / nScale;
                    }
                    break;
            }
            // Auto zoom positions the canvas with centring margins. Otherwise the margins are
            // cleared and the canvas is pinned to the top-left of the scroll viewer.
            if (IsAutoZoom)
            {
                //　ラベル配置がシートサイズを超えた場合に、余白を調整し正しいスクロールViewPortalの描画結果となるように設定
                RefreshAutoZoomPosition();
            }
            else
            {
                cnvArea.Margin = new Thickness(0, 0, 0, 0);
                cnvArea.HorizontalAlignment = HorizontalAlignment.Left;
                cnvArea.VerticalAlignment = VerticalAlignment.Top;
            }

            // Forces measurement now, so ScrollableWidth and ScrollableHeight below reflect the
            // new canvas size.
            scvArea.UpdateLayout();

            // 横方向スクロールバー表示制御
            if (scvArea.ScrollableWidth > 0)
            {
                scvArea.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                scvArea.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }


            // 縦方向スクロールバー表示制御
            if (scvArea.ScrollableHeight > 0)
            {
                scvArea.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                scvArea.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

            this.UpdateLayout();

            // Listeners receive the current dot position after every redraw, even when no
            // scrolling happened.
            NotifyScrollChanged();
        }

        //　ラベル配置がシートサイズを超えた場合に、余白を調整し正しいスクロールViewPortalの描画結果となるように設定
        private void RefreshAutoZoomPosition()
        {
            // Computes margins that centre the sheet when the content fits the viewport. A side
            // whose margin would go negative is clamped to 0 and the opposite side receives the
            // margin instead.
            var nWidth = scvArea.ActualWidth;
            var nHeight = scvArea.ActualHeight;

            var oSheetRect = new Rect(ViewModel.Sheet.SheetMat);

            double nLeftMargin = 0;
            double nTopMargin = 0;
            double nRightMargin = 0;
            double nBottomMargin = 0;

            // シートの端点からオブジェクトまでのマージンの長さを求める
            var nHorizontalMargin = 60 * Scale;
            var nVerticalMargin = 60 * Scale;

            // 横方向の差異が表示可能エリアより小さい場合（スクロールバーが表示されていない場合）
            if (nWidth > ViewModel.ShapesPixelRect.Width * Scale)
            {
                // Half the space left after the scaled sheet and padding. Example: viewport 1000,
                // sheet 300 at scale 2 and padding 120 give (1000-600-120)/2 = 140.
                double nWidthMargin = 0;
                // 回転に応じて、左右に出来上がる枠の大きさを変化させる
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:
                        nWidthMargin = (nWidth - oSheetRect.Width * Scale - nHorizontalMargin) / 2;
                        nWidthMargin = (nWidth - oSheetRect.Width * Scale - nHorizontalMargin) / 2;
                        break;

                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        nWidthMargin = (nWidth - oSheetRect.Height * Scale - nVerticalMargin) / 2;
                        break;
                }

                // The bounds' X is added at the current scale, so content reaching left of the
                // sheet origin (negative X) reduces the left margin.
                nLeftMargin = nWidthMargin + ViewModel.ShapesPixelRect.X * Scale;

                if (nLeftMargin < 0) // デザイン配置物が、デザインエリアの左側にはみ出した場合の対応
                {
                    nLeftMargin = 0;
                    nRightMargin = nWidthMargin;
                }
            }

            // 縦方向の差異が表示可能エリアより小さい場合（スクロールバーが表示されていない場合）
            if (nHeight > ViewModel.ShapesPixelRect.Height * Scale)
            {
                // Same centring for the height. At 90 and 270 degrees the sheet width is used,
                // matching the turned axes.
                double nHeightMargin = 0;
                // 回転に応じて、上下に出来上がる枠の大きさを変化させる
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:
                        nHeightMargin = (nHeight - oSheetRect.Height * Scale - nVerticalMargin) / 2;
                        break;

                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:
                        nHeightMargin = (nHeight - oSheetRect.Width * Scale - nHorizontalMargin) / 2;
                        break;
                }
                //上側の表示矩形の大きさを基準にスクロールViewPortalのPixel位置を求める
                nTopMargin = nHeightMargin + ViewModel.ShapesPixelRect.Y * Scale;

                if (nTopMargin < 0) // デザイン配置物が、デザインエリアの上側にはみ出した場合の対応
                {
                    nTopMargin = 0;
                    nBottomMargin = nHeightMargin;
                }
            }

            // オブジェクト配置から求めた包含矩形を中央に配置して、余白を調整する
            cnvArea.Margin = new Thickness(nLeftMargin, nTopMargin, nRightMargin, nBottomMargin);
        }

        /// <summary>
        /// 横スクロールバーの位置に対して、スクロールバーのピクセル単位の初期表示化を行う
        /// （初期化時やローテート切替時に1つ前のスクロールバーの位置情報を持ってしまうため）
        /// </summary>
        private void RefreshScrollBar()
        {
            // Resets the scroll position to a fixed corner per rotation: top-left at 0,
            // bottom-left at 90, bottom-right at 180 and top-right at 270. Auto zoom is skipped
            // because its margins decide the position.
            switch (ViewModel.Rotation)
            {
                // ０度切替時
                case EnumRotation.Rotation0:
                    // 自動ズームでない場合のみ、スクロールを移動する
                    if (IsAutoZoom == false)
                    {
                        scvArea.ScrollToTop();
                        scvArea.ScrollToLeftEnd();
                    }
                    break;

                // ９０度切替時
                case EnumRotation.Rotation90:
                    // 自動ズームでない場合のみ、スクロールを移動する
                    if (IsAutoZoom == false)
                    {
                        scvArea.ScrollToBottom();
                        scvArea.ScrollToLeftEnd();
                    }
                    break;

                // １８０度切替時
                case EnumRotation.Rotation180:
                    // 自動ズームでない場合のみ、スクロールを移動する
                    if (IsAutoZoom == false)
                    {
                        scvArea.ScrollToBottom();
                        scvArea.ScrollToRightEnd();
                    }
                    break;

                // ２７０度切替時
                case EnumRotation.Rotation270:
                    // 自動ズームでない場合のみ、スクロールを移動する
                    if (IsAutoZoom == false)
                    {
                        scvArea.ScrollToTop();
                        scvArea.ScrollToRightEnd();
                    }
                    break;
            }
        }

        // 各種コントロールのプロパティクラスは角度が回転しても、設計画面での向きが変わらないため変換が必須
        private EnumRotation GetCreationShapeRotation()
        {
            // Returns the opposite turn of the view: 90 and 270 swap while 0 and 180 map to
            // themselves. Objects created on a rotated view therefore receive this inverse
            // rotation, and an unknown value falls back to 0.
            switch (ViewModel.Rotation)
            {
                case EnumRotation.Rotation0:
                    return EnumRotation.Rotation0;

                case EnumRotation.Rotation90:
                    return EnumRotation.Rotation270;

                case EnumRotation.Rotation180:
                    return EnumRotation.Rotation180;

                case EnumRotation.Rotation270:
                    return EnumRotation.Rotation90;
            }
            return EnumRotation.Rotation0;
        }

        /// <summary>
        /// 表示コンテンツ領域外はスクロールバーの有無によって変動する
        /// </summary>
        private Vector GetScrollPositionOffset()
        {
            // Builds the vector from canvas coordinates to control coordinates after scrolling.
            // Callers add it to layout-transformed points so status-bar positions match the
            // screen.
            double nHorizontalScrollbarHeight = 0;
            if (scvArea.ViewportWidth > 0)
            {
                nHorizontalScrollbarHeight = this.scvArea.ActualWidth - this.scvArea.ViewportWidth;
            }

            double nVerticalScrollbarWidth = 0;
            if (scvArea.ViewportHeight > 0)
            {
                nVerticalScrollbarWidth = this.scvArea.ActualHeight - this.scvArea.ViewportHeight;
            }

            double nLeft = 0;
            double nTop = 0;

            switch (ViewModel.Rotation)
            {
                case EnumRotation.Rotation0:
                    if (IsAutoZoom)
                    { // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                        nLeft = cnvArea.Margin.Left;
                        nTop = cnvArea.Margin.Top;
                    }
                    // At 0 degrees this is the negated scroll offset plus any auto-zoom margin; an
                    // offset of (200,50) with no margin gives (-200,-50).
                    return new Vector(-scvArea.HorizontalOffset + nLeft, -scvArea.VerticalOffset + nTop);

                case EnumRotation.Rotation90:
                    if (IsAutoZoom)
                    { // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                        nLeft = cnvArea.Margin.Left;
                        nTop = cnvArea.Margin.Top;
                    }
                    return new Vector(-scvArea.HorizontalOffset + nLeft, scvArea.ScrollableHeight - scvArea.VerticalOffset - nTop - nVerticalScrollbarWidth);

                case EnumRotation.Rotation180:
                    if (IsAutoZoom)
                    { // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                        nLeft = cnvArea.Margin.Left;
                        nTop = cnvArea.Margin.Top;
                    }
                    return new Vector(scvArea.ScrollableWidth - scvArea.HorizontalOffset - nLeft - nHorizontalScrollbarHeight, scvArea.ScrollableHeight - scvArea.VerticalOffset - nTop - nVerticalScrollbarWidth);

                case EnumRotation.Rotation270:
                    if (IsAutoZoom)
                    { // ０４ 自動ズーム機能追加 : ViewPortalの位置を自動ズームの位置に調整
                        nLeft = cnvArea.Margin.Left;
                        nTop = cnvArea.Margin.Top;
                    }
                    return new Vector(scvArea.ScrollableWidth - scvArea.HorizontalOffset - nLeft - nHorizontalScrollbarHeight, -scvArea.VerticalOffset + nTop);

                default:
                    return new Vector();
            }
        }

        /// <summary>
        /// 文字列変更テキストボックスを開始する
        /// </summary>
        private void StartTextEditor(TextShape oTextShape)
        {
            // Null shapes and shapes that forbid text editing are ignored, and no state changes.
            if (oTextShape == null)
            {
                return;
            }

            if (!oTextShape.CanEditText)
            {
                return;
            }

            // 編集中のテキストボックスを閉じる（開始前のクリンナップ）
            if (m_oEditTextShape != null)
            {
                CloseTextEditor();
            }

            // 印刷モードで起動させないためにここで印刷モードを編集に変更しておく
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.MouseClickMode != EnumMouseClickMode.Select)
            {
                TELRIVIA.MLV5.MLDesign.Manager.Design.ChangeSelectObjectBar();
            }

            // 編集中は元のシェイプを非表示にする
            oTextShape.Visibility = Visibility.Hidden;

            // EditingText holds back arrow-key moves, focus stealing and new mouse gestures until
            // editing ends.
            this.MouseOpeMode = DesignCanvas.EnumMouseOpeMode.EditingText;

            m_oEditTextShape = oTextShape;
            // The edit box reports its result through Input. EditTextBox_Input unsubscribes the
            // handler and removes the box from the canvas.
            var oEditTextBox = new DesignEditTextBox();
            oEditTextBox.Input += EditTextBox_Input;

            this.cnvArea.Children.Add(oEditTextBox);
            var oTransformGroup = new TransformGroup();

            // 対象文字と入力文字の向き差異修正
            //    この処理に関しては、コンテナに回転を追加しないと、配置位置が変わるため、対応追加
            var nAngle = TELRIVIA.MLV5.Common.Design.Library.GetRotationAngle(this.GetCreationShapeRotation());
            // PixelRectWithRotation supplies the box size and position. The rotation turns around
            // the box centre and the translation adds the sheet pixel origin so the box lies over
            // the shape.
            var oPixelRect = oTextShape.PixelRectWithRotation;

            oTransformGroup.Children.Add(new RotateTransform(nAngle, (oPixelRect.Width / 2), (oPixelRect.Height / 2)));

            oTransformGroup.Children.Add(new TranslateTransform(ViewModel.PixelOriginX, ViewModel.PixelOriginY));

            oEditTextBox.RenderTransform = oTransformGroup;

            oEditTextBox.Show(oTextShape.EditText,oPixelRect);

            // The shape is marked as editing and its selection adorner removed. OnRefresh at the
            // end redraws it in that state.
            oTextShape.IsEditing = true;

            oTextShape.HideSelectedAdorner();

            // 可変情報であれば、参照リレーション先のシェイプの関連アドーナを非表示にする
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
            {
                // On variable labels, link adorners of shapes that reference the edited object are
                // hidden for the duration of the edit.
                foreach (var oReferenceObject in ViewModel.DesignObjects.GetAsUnderlyingObjects(oTextShape.ObjectData.Name))
                {
                    var oreferenceShape = ViewModel.AreaShapes.Where(oAreaShape => oReferenceObject == oAreaShape.ObjectData).FirstOrDefault();
                    if (oreferenceShape != null)
                    {
                        oreferenceShape.HideRelativePositionGeometryAdorner();
                    }
                }
            }

            // シェイプの見た目の変更
            oTextShape.OnRefresh();
        }

        private void EditTextBox_Input(object sender, DesignEditTextEventArgs e)
        {
            // Only confirmed input changes the text. Cancelled input just restores the shape
            // below.
            if (e.Confirmed)
            {
                // An undo entry is written only for non-empty text. Empty confirmed text is still
                // assigned below, but without an undo entry.
                if (!string.IsNullOrEmpty(e.Text))
                {
                    // アンドゥ情報を保存
                    var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(this.ViewModel.IsFrontSheet, EnumOperationMode.EditProperty);
                    // Records every selected object. On variable labels it also records each
                    // related object, flagged so undo treats it as a relative-relation object.
                    foreach  (var oDesignObject in this.ViewModel.SelectedObjects)
                    {
                        oUndoBufferInfo.Add(this.ViewModel.DesignObjects.IndexOf(oDesignObject), oDesignObject);

                        // 可変情報の場合は、関連を持つオブジェクトもアンドゥ情報に追加する
                        if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                        {
                            List<DesignObject> oRelativeRelationObjects = new List<DesignObject>();
                            foreach (var oAllRelation in ViewModel.DesignObjects.GetAllRelativeRelationObjects(oDesignObject.Name))
                            {
                                var index = ViewModel.DesignObjects.IndexOf(oAllRelation);
                                // IndexOf returns -1 for objects not in the list, and those are
                                // left out of the undo entry.
                                if (index != -1)
                                {
                                    oAllRelation.UndoRedoRelativeRelationObject = true;
                                    oUndoBufferInfo.Add(index, oAllRelation);
                                }
                            }
                        }
                    }
                    oUndoBufferInfo.Regist();
                }
                // The text is assigned after the undo entry is registered.
                m_oEditTextShape.EditText = e.Text;
            }

            // Whether confirmed or not, the shape becomes visible again and leaves editing mode.
            if (m_oEditTextShape.Visibility == Visibility.Hidden)
            {
                m_oEditTextShape.Visibility = Visibility.Visible;
            }
            m_oEditTextShape.IsEditing = false;

            // 選択中であれば選択アドーナと、参照リレーション先のシェイプの関連アドーナを再表示する
            if (m_oSelectedShapes.Contains(m_oEditTextShape))
            {
                // The selection adorner is redrawn in single-selection style, with group
                // membership taken into account.
                var bGroupObj = ViewModel.DesignGroup.ContainsGroup(m_oEditTextShape.ObjectData.Name);
                m_oEditTextShape.ShowSelectedAdorner(Scale, ViewModel.Rotation, false, bGroupObj);
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    foreach (var oReferenceObject in ViewModel.DesignObjects.GetAsUnderlyingObjects(m_oEditTextShape.ObjectData.Name))
                    {
                        var oreferenceShape = ViewModel.AreaShapes.Where(oAreaShape => oReferenceObject == oAreaShape.ObjectData).FirstOrDefault();
                        if (oreferenceShape != null)
                        {
                            oreferenceShape.ShowRelativePositionGeometryAdorner(
                                m_oEditTextShape.ObjectData, Scale, ViewModel.Rotation);
                        }
                    }
                }

                // シェイプの見た目の変更
                m_oEditTextShape.OnRefresh();
            }

            // The box unsubscribes itself, leaves the canvas, and focus returns to cnvArea.
            var oEditTextBox = sender as UIElement;
            var bIsEditEndKey = (sender as DesignEditTextBox).IsEditEndKey;
            (sender as DesignEditTextBox).Input -= EditTextBox_Input;

            this.cnvArea.Children.Remove(oEditTextBox);
            cnvArea.Focus();

            // Only an edit-ending key resets the mode and target. Otherwise MouseOpeMode stays
            // EditingText until CloseTextEditor or the next editor start clears it.
            if (bIsEditEndKey)
            {
                MouseOpeMode = EnumMouseOpeMode.None;
                m_oEditTextShape = null;
            }
        }

        /// <summary>
        /// 文字列変更テキストボックスを閉じる
        /// </summary>
        private void CloseTextEditor()
        {
            {
                // 編集中のテキストボックスを取得
                var oEditTextBox = GetEditingTextBox();

                // 編集中のテキストボックスを閉じる
                if (oEditTextBox != null)
                {
                    // Closes the box if one is found on the canvas.
                    oEditTextBox.Close();
                }
            }

            // Mode and target are reset whether or not a box was found.
            MouseOpeMode = EnumMouseOpeMode.None;
            m_oEditTextShape = null;
        }


        /// <summary>
        /// オートズーム機能利用時に、デザインエリアに合わせてズーム倍率を調整する
        /// </summary>
        private void CheckAutoZoom()
        {
            // 現在のエリアに対して、ズーム倍率を求める
            if (IsAutoZoom == true)
            {
                // 表示設定が未設定の場合は何もしない
                if (ViewModel == null || ViewModel.DisplaySettings == null)
                    return;

                // GetAdjustZoom returns the fitted percentage for the current viewport and
                // rotation.
                var nAdjustZoom = GetAdjustZoom();
                // Writes the zoom only when it is positive and differs, so a 0 from a viewport
                // that is not laid out never applies and equal values cause no churn.
                if (nAdjustZoom > 0 && ViewModel.DisplaySettings.ZoomRatio != nAdjustZoom)
                {
                    ViewModel.DisplaySettings.SetZoomRatio(nAdjustZoom, false);
                }
            }
        }

        /// <summary>
        /// 選択領域アドーナの表示を実行する
        /// </summary>
        private void ShowSelectingArea(Rect oRectArea)
        {
            // The shared adorner joins cnvArea's adorner layer on first use. If no layer exists,
            // nothing is drawn and the flag stays false, so a later call tries again.
            if (!m_bAddSelectingAreaAdorner)
            {
                var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Add(m_oSelectingAreaAdorner);
                    m_bAddSelectingAreaAdorner = true;
                }
                else
                {
                    return;
                }
            }
            // The rectangle is in canvas coordinates and the scale is passed with it.
            m_oSelectingAreaAdorner.Show(oRectArea, Scale);
        }

        /// <summary>
        /// グループ化アドーナの表示を実行する
        /// </summary>
        private void ShowGroupingAdorner(int nGroupID)
        {
            // デザインオブジェクトを選択していない場合は、グループ化アドーナはオブジェクトの上に表示しない
            // グループタブを操作していると、デザインオブジェクトの変化に対応しないため、追加
            if (ViewModel.SelectedGroupObjects.Count == 0)
            {
                return;
            }

            // Adorners are cached per group id: created and added to the layer on first display
            // and reused afterwards.
            FrameAdorner oGroupAdorner = null;
            if (m_oGroupAdornerList.ContainsKey(nGroupID))
            {
                oGroupAdorner = m_oGroupAdornerList[nGroupID];
            }
            else
            {
                var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                if (oAdornerLayer != null)
                {
                    oGroupAdorner = new FrameAdorner(cnvArea, EnumFrameAdorner.GroupSelected);
                    oAdornerLayer.Add(oGroupAdorner);
                    m_oGroupAdornerList.Add(nGroupID, oGroupAdorner);
                }
                else
                {
                    return;
                }
            }

            // Rect.Empty means the group yielded no rectangle. The adorner is then left as it was.
            var oRect = ViewModel.GetGroupingRect(nGroupID);
            if (oRect == Rect.Empty)
            {
                return;
            }

            // Moves the rectangle into canvas coordinates and pads it by 3 screen pixels on each
            // side. At scale 2 that is 1.5 canvas units per side, 3 in total.
            oRect.X += (ViewModel.PixelOriginX - (3 / Scale));
            oRect.Y += (ViewModel.PixelOriginY - (3 / Scale));
            oRect.Width += (6 / Scale);
            oRect.Height += (6 / Scale);

            oGroupAdorner.Show(oRect, Scale);
        }

        /// <summary>
        /// グループアドーナを最新化する
        /// </summary>
        private void RefreshGroupingAdorner()
        {
            // 表示しているアドーナの数と選択しているグループの数が異なる場合は、
            // 表示しているアドーナをすべて非表示にする
            if (this.m_oGroupAdornerList.Count != ViewModel.SelectedGroupObjects.Count)
            {
                // All cached adorners are removed when the counts disagree. The keys are copied
                // with ToList because HideGroupingAdorner deletes from the dictionary inside the
                // loop.
                foreach (var nKey in m_oGroupAdornerList.Keys.ToList())
                {
                    HideGroupingAdorner(nKey);
                }
            }

            // With no selected groups, nothing is shown after the cleanup.
            if (ViewModel.SelectedGroupObjects.Count == 0)
                return;

            // Rotate時、拡大縮小時他、グループのShapeが描画され直りが変わるときのために自動更新を行う
            foreach (var oItem in ViewModel.SelectedGroupObjects)
            {
                ShowGroupingAdorner(oItem.GroupId);
            }
        }

        private void ShowDraggingDesignAreaAdorner()
        {
            // Positions follow the current mouse point in canvas coordinates.
            var oPixelPositionPoint = Mouse.GetPosition(cnvArea);

            // 段組コマンドの数だけアドーナを用意する
            if(m_oAreaDraggingList.Count == 0)
            {
                // Adorners are created only on the first call of a drag, one per OutCommand shape
                // among the out-area selection. Later calls only reposition them.
                foreach (var oOutAreaShape in ViewModel.OutSelectedShapes)
                {
                    //描画対象が段組コマンドのみで実行
                    if (oOutAreaShape.ShapeType == EnumShapeType.OutCommand)
                    {
                        var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                        if (oAdornerLayer == null)
                        {
                            return;
                        }
                        var oAreaAdorner = new FrameAdorner(this.cnvArea, EnumFrameAdorner.SelectingArea);
                        oAdornerLayer.Add(oAreaAdorner);
                        m_oAreaDraggingList.Add(oAreaAdorner);                       
                    }
                }
            }

            // 段組アドーナの幅・高さと段の間隔
            var nWidth = TELRIVIA.MLV5.Common.Design.Library.DotToPixel(m_oViewModel.Dpm, 128, LibImage.DpiX);
            var nHeight = TELRIVIA.MLV5.Common.Design.Library.DotToPixel(m_oViewModel.Dpm, 64, LibImage.DpiY);
            var nDistance = TELRIVIA.MLV5.Common.Design.Library.DotToPixel(m_oViewModel.Dpm, 20, LibImage.DpiY);

            // Every box has the same size, converted from dots to pixels for the view's dpm and
            // DPI, and starts at the mouse point.
            var oNewRect = new Rect(oPixelPositionPoint.X, oPixelPositionPoint.Y, nWidth, nHeight);

            // 段数分のアドーナを、Topの位置をずらしながら表示する
            foreach (var oAreaDragAdorner in m_oAreaDraggingList)
            {
                oAreaDragAdorner.Show(oNewRect, Scale);

                // Each box moves down by its height plus the gap. Example: if the height converts
                // to 50 pixels and the gap to 15, tops fall at y, y+65 and y+130.
                oNewRect.Y += nHeight + nDistance;
            }
        }
        /// <summary>
        /// 選択領域アドーナの非表示を実行する
        /// </summary>
        private void HideSelectingArea()
        {
            if (m_bAddSelectingAreaAdorner)
            {
                var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oSelectingAreaAdorner);
                }
                // Cleared even when no layer is found, so the next ShowSelectingArea adds the
                // adorner again.
                m_bAddSelectingAreaAdorner = false;
            }
        }

        private void HideMovingArea()
        {
            // Moving adorners are hidden on every shape, not only on the selected ones, and then
            // the column adorners are removed.
            foreach (var oAreaShape in m_oViewModel.AreaShapes)
            {
                oAreaShape.HideMovingAdorner();
            }
            //段組アドーナ削除
            HideAreaDragginhAdorner();
        }

        /// <summary>
        /// グループ化アドーナの非表示を実行する
        /// </summary>
        private void HideGroupingAdorner(int nGroupID)
        {
            if (m_oGroupAdornerList.ContainsKey(nGroupID))
            {
                var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oGroupAdornerList[nGroupID]);
                }
                // The cache entry is dropped even without a layer, so the next ShowGroupingAdorner
                // builds a fresh adorner.
                m_oGroupAdornerList.Remove(nGroupID);
            }
        }
        /// <summary>
        /// ドラッグ移動の基準位置の段コマンドオブジェクトのサイズの表示エリアを削除処理する
        /// </summary>
        private void HideAreaDragginhAdorner()
        {
            // Iterates backward so RemoveAt never shifts entries still to be visited. The list is
            // empty afterwards.
            for (var i = m_oAreaDraggingList.Count - 1; i >= 0; i--)
            {
                var oAdornerLayer = AdornerLayer.GetAdornerLayer(cnvArea);
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oAreaDraggingList[i]);
                }
                m_oAreaDraggingList.RemoveAt(i);
            }
        }

        /// <summary>
        /// マウス押下によるオブジェクトの選択処理を実行する
        /// </summary>
        private void SelectShape(Rect oPixelRect)
        {
            // The selection change is wrapped in an edit batch. Design_EditingObjectsCompleted
            // then refreshes overlays and group adorners once.
            TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(ViewModel.IsFrontSheet);

            var oSelectedObjects = new Common.Design.Data.ArrayOfDesignObject();
            var bIsGroup = false;
            foreach (var oAreaShape in m_oViewModel.AreaShapes)
            {
                bIsGroup = false;
                // グループの場合は全選択を有効とする
                DesignGroupItem oGroupItem;
                // A grouped shape is taken only if the rectangle contains its whole group's
                // bounds. An ungrouped shape is taken when Within reports it inside the rectangle.
                if (ViewModel.DesignGroup.ContainsGroup(oAreaShape.ObjectData.Name, out oGroupItem))
                {
                    if (oPixelRect.Contains(ViewModel.GetGroupingRect(oGroupItem.GroupID)))
                    {
                        bIsGroup = true;
                    }
                }
                else if (oAreaShape.Within(oPixelRect))
                {
                    bIsGroup = true;
                }

                if (bIsGroup)
                {
                    oSelectedObjects.Add(oAreaShape.ObjectData);
                }
            }
            // The found objects go to FlipObjectSelection together, in AreaShapes order.
            ViewModel.FlipObjectSelection(oSelectedObjects);

            TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(ViewModel.IsFrontSheet);
        }

        /// <summary>
        /// マウス押下での選択オブジェクトのマウス移動処理を実行する
        /// </summary>
        private void MoveShapesByMouse(MouseButton eMouseButton, IntVector oVector)
        {
            // マウスが移動されたか？
            if (!m_bMouseMoved)
            {
                // A click without a drag changes nothing.
                return;
            }

            // 移動項目がないならば何もしない
            if (oVector.Length == 0)
            {
                // A zero-length vector changes nothing, so a drag that returns to its start leaves
                // the shapes in place.
                return;
            }

            switch (eMouseButton)
            {
                // 左ボタンでのマウス操作
                case MouseButton.Left:
                    // Ctrl キーが押されていたら複写
                    var bIsCopy = LibUI.HasModifierKeys(ModifierKeys.Control);
                    // Alt キーが押されていなければグリッドに合わせて移動
                    if (!LibUI.HasModifierKeys(ModifierKeys.Alt))
                    {
                        // 実際のオブジェクトの位置を基準として、グリッドに合わせ移動エリアを調整する
                        var rShapeRect = ViewModel.AreaSelectedShapesWithGroup.DotRect;

                        // 移動後のエリア位置をオブジェクトの左端から求め、位置をグリッドに合わせるための差分を求める
                        var oMovingDotPoint = new IntPoint(rShapeRect.Left + oVector.X, rShapeRect.Top + oVector.Y);
                        // Snaps the selection's dot top-left, moved by the vector, to the nearest
                        // grid point and adds the difference. Example: top-left (13,7) and vector
                        // (10,10) give (23,17); if the nearest grid point is (20,20), the vector
                        // becomes (7,13).
                        var oAdjustMovingShapeRect = IntPoint.Subtract(ViewModel.GetNearGridPoint(oMovingDotPoint), oMovingDotPoint);

                        // グリッドに最短位置で合わせれるように差分を追加し、操作対象のオブジェクト全体が最短位置でグリッドに合うように調整
                        oVector.X += oAdjustMovingShapeRect.X;
                        oVector.Y += oAdjustMovingShapeRect.Y;
                    }
                    // Ctrl キーが押されていたら複写
                    if (bIsCopy)
                    {
                        // Ctrl held at release copies the selection to the new position instead of
                        // moving it.
                        ViewModel.CopyAreaSelectedShapes(oVector);
                    }
                    else
                    {
                        ViewModel.MoveAreaSelectedShapes(oVector);
                    }

                    // エリア変更モードを初期化
                    ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
                    break;

                // 右ボタンでのマウス操作
                case MouseButton.Right:
                    // コンテキストメニュー表示時に移動パラメータを利用するため
                    m_oMovingVector = oVector;

                    // A right-button drag saves the vector and opens the move menu at the mouse.
                    // The actual move or copy happens in the menu's item handlers.
                    var oPopupMenu = barManager.TryFindResource("MoveContextMenu") as PopupMenu;
                    if (oPopupMenu != null)
                    {
                        BarManager.SetDXContextMenu(cnvArea, oPopupMenu);
                        oPopupMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                        oPopupMenu.IsOpen = true;
                    }
                    break;

                // その他のマウスボタンである場合はエリア移動表示を非表示にする
                default:
                    // Other buttons discard the preview.
                    HideMovingArea();
                    break;
            }
        }
        /// <summary>
        /// マウス押下での選択オブジェクトのマウス移動処理（エリア外からデザインエリアへ移動する場合）
        /// </summary>
        private void MoveFromOutAreaShapesByMouse(MouseButton eMouseButton, IntRect oRect)
        {
            // Handles a drag that began outside the design area. oRect is the zero-size drop
            // position in dots, snapped to the grid unless Alt is held.
            if (!m_bMouseMoved)
            {
                return;
            }

            switch (eMouseButton)
            {
                // 左ボタンでのマウス操作
                case MouseButton.Left:
                    // Ctrl キーが押されていたら複写
                    var bIsCopy = LibUI.HasModifierKeys(ModifierKeys.Control);
                    // Alt キーが押されていなければグリッドに合わせて移動
                    if (!LibUI.HasModifierKeys(ModifierKeys.Alt))
                    {
                        // 実際のオブジェクトの位置を基準として、グリッドに合わせ移動エリアを調整する
                        var rShapeRect = ViewModel.AreaSelectedShapesWithGroup.DotRect;

                        // 移動後のエリア位置をオブジェクトの左端から求め、位置をグリッドに合わせるための差分を求める
                        var oMovingDotPoint = new IntPoint(rShapeRect.Left + oRect.X, rShapeRect.Top + oRect.Y);
                        var oAdjustMovingShapeRect = IntPoint.Subtract(ViewModel.GetNearGridPoint(oMovingDotPoint), oMovingDotPoint);

                        // グリッドに最短位置で合わせれるように差分を追加し、操作対象のオブジェクト全体が最短位置でグリッドに合うように調整
                        oRect.X += oAdjustMovingShapeRect.X;
                        oRect.Y += oAdjustMovingShapeRect.Y;
                    }
                    // Ctrl キーが押されていたら複写
                    if (bIsCopy)
                    {
                        // Ctrl copies the out-area selection to the drop position instead of
                        // moving it.
                        ViewModel.CopyOutAreaSelectedShapes(oRect);
                    }
                    else
                    {
                        ViewModel.MoveOutAreaSelectedShapes(oRect);
                    }

                    //段組アドーナ削除
                    HideAreaDragginhAdorner();

                    // エリア変更モードを初期化
                    ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
                    break;

                case MouseButton.Right:
                    // コンテキストメニュー表示時に移動パラメータを利用するため
                    m_oMovingFromOutAreaRect = oRect;

                    var oPopupMenu = barManager.TryFindResource("MoveContextMenu") as PopupMenu;
                    if (oPopupMenu != null)
                    {
                        BarManager.SetDXContextMenu(cnvArea, oPopupMenu);
                        oPopupMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                        oPopupMenu.IsOpen = true;
                    }
                    break;

                default:
                    HideMovingArea();
                    break;
            }
        }
        /// <summary>
        /// キーボードでの←操作でのオブジェクトの移動処理を実行する
        /// </summary>
        public bool MoveShapesByLeftKey(bool bAdjustGrid)
        {
            // Returns whether anything moved. The result is false while a gesture or text edit is
            // active, or when group members are selected individually.
            var bIsMoved = false;

            // マウス処理中の場合は何もせず抜ける
            if (this.MouseOpeMode != EnumMouseOpeMode.None)
            {
                return bIsMoved;
            }

            // グループ化の配下の配置物を個別に選択している場合は、グループ化の配下だけを移動できないため、何もしないで戻る
            if (ViewModel.SelectedGroupObjects.ContainGroupSubObject(ViewModel.SelectedObjects))
            {
                // Moving part of a group is refused, and no undo entry is created.
                return bIsMoved;
            }
            var oFollowRelationsShape = new List<AreaShapeBase>();
            // アンドゥバッファ情報を設定
            var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(ViewModel.IsFrontSheet,
                EnumOperationMode.EditMoveKey);
            int nIndex = -1;
            // Undo data covers every selected object, group members included. On variable labels
            // it also covers all related objects; the relation flag is reset first so only those
            // related objects carry it.
            foreach (var refObject in ViewModel.SelectedObjectsWithGroup)
            {
                refObject.UndoRedoRelativeRelationObject = false;

                nIndex = ViewModel.DesignObjects.IndexOf(refObject);
                oUndoBufferInfo.Add(nIndex, refObject);

                // 可変情報レイアウトでは関連のシェイプも移動対象とする
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    List<DesignObject> oRelativeRelationObjects = new List<DesignObject>();
                    foreach (var oAllRelation in ViewModel.DesignObjects.GetAllRelativeRelationObjects(refObject.Name))
                    {
                        nIndex = ViewModel.DesignObjects.IndexOf(oAllRelation);
                        if (nIndex != -1)
                        {
                            oAllRelation.UndoRedoRelativeRelationObject = true;
                            oUndoBufferInfo.Add(nIndex, oAllRelation);
                        }
                    }

                    //親を移動したときに関連先が同時に動くようにする
                    if (!string.IsNullOrEmpty(refObject.UnderlyingObject)
                        && ViewModel.SelectedObjectsWithGroup.Count > 1)
                    {
                        // When another selected object is the one this object references, this
                        // object's shape is collected as a follower and passed to the move call
                        // together with its reference.
                        var oInternalSelected = false;
                        foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                        {
                            if (refObject.UnderlyingObject.Equals(oSelectedShape.ObjectData.Name))
                            {
                                oInternalSelected = true;
                                break;
                            }
                        }
                        if (oInternalSelected)
                        {
                            foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                            {
                                if (refObject.Name.Equals(oSelectedShape.ObjectData.Name))
                                {
                                    oFollowRelationsShape.Add(oSelectedShape);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Selected group items are added to the undo entry as well.
            foreach (var oGroup in ViewModel.SelectedGroupObjects)
            {
                var oGroupItem = ViewModel.DesignGroup.Where(grp => grp.GroupID == oGroup.GroupId).FirstOrDefault();
                if (oGroupItem != null)
                {
                    oUndoBufferInfo.Add(oGroupItem);
                }
            }

            // All moves run inside an edit batch, and the undo entry is registered only if
            // something moved.
            TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(ViewModel.IsFrontSheet);

            // Without snapping, the selection moves 1 dot in the direction GetDirection maps for
            // the key. Followers are passed only at 90 and 270 degrees.
            if (!bAdjustGrid)
            {
                // 四方向のうち、縦向きに表示される状態である場合は関連シェイプを追従させる
                switch(ViewModel.Rotation)
                {
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Left), 1,oFollowRelationsShape);

                        break;
                    default:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Left), 1, null);

                        break;
                }
            }
            else
            {
                var nGridHorizontalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalHorizontal;

                var nGridVerticalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalVertical;

                // 四方向のうち、縦向きに表示される状態である場合は出力方向に対して垂直位置に移動することとなるため、ズームファクタを切り替える
                switch (ViewModel.Rotation)
                {
                    // With snapping, Left becomes a grid move left at 0, up at 90, right at 180
                    // and down at 270. The horizontal or vertical grid interval is chosen to
                    // match, and followers go only with vertical moves.
                    case EnumRotation.Rotation0:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveLeftAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation90:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveUpAdjustGrid(nGridVerticalZoom,oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation180:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveRightAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation270:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveDownAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;
                }
            }

            TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(ViewModel.IsFrontSheet);

            if (bIsMoved)
            {
                oUndoBufferInfo.Regist();
            }

            // The cursor is refreshed because the shape under a stationary mouse may have changed.
            UpdateCursorByMovingOperation();

            return bIsMoved;
        }

        /// <summary>
        /// キーボードでの↑操作でのオブジェクトの移動処理を実行する
        /// </summary>
        public bool MoveShapesByUpKey(bool bAdjustGrid)
        {
            // Same flow as the Left key. Unsnapped moves pass followers at 0 and 180 degrees;
            // snapped moves pass them only with vertical moves.
            var bIsMoved = false;

            // マウス処理中の場合は何もせず抜ける
            if (this.MouseOpeMode != EnumMouseOpeMode.None)
            {
                return bIsMoved;
            }

            // グループ化の配下の配置物を個別に選択している場合は、グループ化の配下だけを移動できないため、何もしないで戻る
            if (ViewModel.SelectedGroupObjects.ContainGroupSubObject(ViewModel.SelectedObjects))
            {
                return bIsMoved;
            }
            var oFollowRelationsShape = new List<AreaShapeBase>();
            // アンドゥバッファ情報を設定
            var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(ViewModel.IsFrontSheet,
                EnumOperationMode.EditMoveKey);
            int nIndex = -1;
            foreach (var refObject in ViewModel.SelectedObjectsWithGroup)
            {
                refObject.UndoRedoRelativeRelationObject = false;

                nIndex = ViewModel.DesignObjects.IndexOf(refObject);
                oUndoBufferInfo.Add(nIndex, refObject);

                // 可変情報レイアウトでは関連のシェイプも移動対象とする
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    List<DesignObject> oRelativeRelationObjects = new List<DesignObject>();
                    foreach (var oAllRelation in ViewModel.DesignObjects.GetAllRelativeRelationObjects(refObject.Name))
                    {
                        nIndex = ViewModel.DesignObjects.IndexOf(oAllRelation);
                        if (nIndex != -1)
                        {
                            oAllRelation.UndoRedoRelativeRelationObject = true;
                            oUndoBufferInfo.Add(nIndex, oAllRelation);
                        }
                    }

                    //親を移動したときに関連先が同時に動くようにする
                    if (!string.IsNullOrEmpty(refObject.UnderlyingObject)
                        && ViewModel.SelectedObjectsWithGroup.Count > 1)
                    {
                        var oInternalSelected = false;
                        foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                        {
                            if (refObject.UnderlyingObject.Equals(oSelectedShape.ObjectData.Name))
                            {
                                oInternalSelected = true;
                                break;
                            }
                        }
                        if (oInternalSelected)
                        {
                            foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                            {
                                if (refObject.Name.Equals(oSelectedShape.ObjectData.Name))
                                {
                                    oFollowRelationsShape.Add(oSelectedShape);
                                    break;
                                }
                            }
                        }
                    }                    
                }
            }

            foreach (var oGroup in ViewModel.SelectedGroupObjects)
            {
                var oGroupItem = ViewModel.DesignGroup.Where(grp => grp.GroupID == oGroup.GroupId).FirstOrDefault();
                if (oGroupItem != null)
                {
                    oUndoBufferInfo.Add(oGroupItem);
                }
            }

            TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(ViewModel.IsFrontSheet);

            if (!bAdjustGrid)
            {
                // 四方向のうち、横向きに表示される状態である場合は関連シェイプを追従させる
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Up), 1,oFollowRelationsShape);
                        break;
                    default:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Up), 1, null);
                        break;
                }
            }
            else
            {
                var nGridHorizontalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalHorizontal;

                var nGridVerticalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalVertical;

                // 四方向のうち、縦向きに表示される状態である場合は出力方向に対して垂直位置に移動することとなるため、ズームファクタを切り替える
                switch (ViewModel.Rotation)
                {
                    // Up snaps up at 0, right at 90, down at 180 and left at 270.
                    case EnumRotation.Rotation0:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveUpAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation90:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveRightAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation180:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveDownAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation270:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveLeftAdjustGrid(nGridHorizontalZoom, null);
                        break;
                }
            }

            TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(ViewModel.IsFrontSheet);

            if (bIsMoved)
            {
                oUndoBufferInfo.Regist();
            }

            UpdateCursorByMovingOperation();

            return bIsMoved;
        }

        /// <summary>
        /// キーボードでの→操作でのオブジェクトの移動処理を実行する
        /// </summary>
        public bool MoveShapesByRightKey(bool bAdjustGrid)
        {
            // Same flow as the Left key for Right, with followers on unsnapped moves at 90 and 270
            // degrees.
            var bIsMoved = false;

            // マウス処理中の場合は何もせず抜ける
            if (this.MouseOpeMode != EnumMouseOpeMode.None)
            {
                return bIsMoved;
            }

            // グループ化の配下の配置物を個別に選択している場合は、グループ化の配下だけを移動できないため、何もしないで戻る
            if (ViewModel.SelectedGroupObjects.ContainGroupSubObject(ViewModel.SelectedObjects))
            {
                return bIsMoved;
            }
            var oFollowRelationsShape = new List<AreaShapeBase>();
            // アンドゥバッファ情報を設定
            var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(ViewModel.IsFrontSheet,
                EnumOperationMode.EditMoveKey);
            int nIndex = -1;
            foreach (var refObject in ViewModel.SelectedObjectsWithGroup)
            {
                refObject.UndoRedoRelativeRelationObject = false;

                nIndex = ViewModel.DesignObjects.IndexOf(refObject);
                oUndoBufferInfo.Add(nIndex, refObject);

                // 可変情報レイアウトでは関連のシェイプも移動対象とする
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    List<DesignObject> oRelativeRelationObjects = new List<DesignObject>();
                    foreach (var oAllRelation in ViewModel.DesignObjects.GetAllRelativeRelationObjects(refObject.Name))
                    {
                        nIndex = ViewModel.DesignObjects.IndexOf(oAllRelation);
                        if (nIndex != -1)
                        {
                            oAllRelation.UndoRedoRelativeRelationObject = true;
                            oUndoBufferInfo.Add(nIndex, oAllRelation);
                        }
                    }

                    //親を移動したときに関連先が同時に動くようにする
                    if (!string.IsNullOrEmpty(refObject.UnderlyingObject)
                        && ViewModel.SelectedObjectsWithGroup.Count > 1)
                    {
                        var oInternalSelected = false;
                        foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                        {
                            if (refObject.UnderlyingObject.Equals(oSelectedShape.ObjectData.Name))
                            {
                                oInternalSelected = true;
                                break;
                            }
                        }
                        if (oInternalSelected)
                        {
                            foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                            {
                                if (refObject.Name.Equals(oSelectedShape.ObjectData.Name))
                                {
                                    oFollowRelationsShape.Add(oSelectedShape);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            foreach (var oGroup in ViewModel.SelectedGroupObjects)
            {
                var oGroupItem = ViewModel.DesignGroup.Where(grp => grp.GroupID == oGroup.GroupId).FirstOrDefault();
                if (oGroupItem != null)
                {
                    oUndoBufferInfo.Add(oGroupItem);
                }
            }

            TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(ViewModel.IsFrontSheet);

            if (!bAdjustGrid)
            {
                // 四方向のうち、縦向きに表示される状態である場合は関連シェイプを追従させる
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation90:
                    case EnumRotation.Rotation270:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Right), 1,oFollowRelationsShape);

                        break;
                    default:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Right), 1, null);

                        break;
                }
            }
            else
            {
                var nGridHorizontalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalHorizontal;

                var nGridVerticalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalVertical;

                // 四方向のうち、縦向きに表示される状態である場合は出力方向に対して垂直位置に移動することとなるため、ズームファクタを切り替える
                switch (ViewModel.Rotation)
                {
                    // Right snaps right at 0, down at 90, left at 180 and up at 270.
                    case EnumRotation.Rotation0:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveRightAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation90:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveDownAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation180:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveLeftAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation270:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveUpAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;
                }
            }


            TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(ViewModel.IsFrontSheet);

            if (bIsMoved)
            {
                oUndoBufferInfo.Regist();
            }

            UpdateCursorByMovingOperation();

            return bIsMoved;
        }
        /// <summary>
        /// マウスの位置が移動可能であるか判断し、カーソルの種類を切り替える
        /// </summary>
        private void UpdateCursorByMovingOperation()
        {
            // The mouse position is read in canvas coordinates.
            var oMousePosition = Mouse.GetPosition(this.cnvArea);

            // In Select mode the move cursor shows over a shape or the selected area and the
            // default cursor elsewhere. While text is being edited, the default cursor is kept
            // even over shapes.
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.MouseClickMode == EnumMouseClickMode.Select)
            {
                var oMouseBasePoint = GetBasePixelPoint(oMousePosition);
                if (this.GetShapesOnMousePoint(oMouseBasePoint, true).HasShape)
                {
                    if (MouseOpeMode == EnumMouseOpeMode.EditingText)
                    {
                        var oShape = this.GetShapesOnMousePoint(oMouseBasePoint, true);
                        if (oShape.HasShape)
                        {
                            scvArea.Cursor = null;
                        }
                    }
                    else if (scvArea.Cursor != Cursors.SizeAll)
                    {
                        scvArea.Cursor = Cursors.SizeAll;
                    }
                }
                else
                {
                    scvArea.Cursor = null;
                }
            }
            else
            {
                // In insert modes a cross shows only where the origin-relative dot point lies
                // inside the printable rectangle.
                var oMouseDotPoint = GetBaseDotPoint(oMousePosition);
                // 印刷可能領域でなければ何もしない
                if (ViewModel.PrintEffectiveRect.Contains(oMouseDotPoint))
                {
                    if (scvArea.Cursor != Cursors.Cross)
                    {
                        scvArea.Cursor = Cursors.Cross;
                    }
                }
                else
                {
                    scvArea.Cursor = null;
                }
            }
        }

        /// <summary>
        /// キーボードでの↓操作でのオブジェクトの移動処理を実行する
        /// </summary>
        public bool MoveShapesByDownKey(bool bAdjustGrid)
        {
            // Same flow as the Left key for Down, with followers on unsnapped moves at 0 and 180
            // degrees.
            var bIsMoved = false;

            // マウス処理中の場合は何もせず抜ける
            if (this.MouseOpeMode != EnumMouseOpeMode.None)
            {
                return bIsMoved;
            }

            // グループ化の配下の配置物を個別に選択している場合は、グループ化の配下だけを移動できないため、何もしないで戻る
            if (ViewModel.SelectedGroupObjects.ContainGroupSubObject(ViewModel.SelectedObjects))
            {
                return bIsMoved;
            }
            var oFollowRelationsShape = new List<AreaShapeBase>();
            // アンドゥバッファ情報を設定
            var oUndoBufferInfo = TELRIVIA.MLV5.MLDesign.Manager.Design.UndoBufferInfo(ViewModel.IsFrontSheet,
                EnumOperationMode.EditMoveKey);
            int nIndex = -1;
            foreach (var refObject in ViewModel.SelectedObjectsWithGroup)
            {
                refObject.UndoRedoRelativeRelationObject = false;

                nIndex = ViewModel.DesignObjects.IndexOf(refObject);
                oUndoBufferInfo.Add(nIndex, refObject);

                // 可変情報レイアウトでは関連のシェイプも移動対象とする
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    List<DesignObject> oRelativeRelationObjects = new List<DesignObject>();
                    foreach (var oAllRelation in ViewModel.DesignObjects.GetAllRelativeRelationObjects(refObject.Name))
                    {
                        nIndex = ViewModel.DesignObjects.IndexOf(oAllRelation);
                        if (nIndex != -1)
                        {
                            oAllRelation.UndoRedoRelativeRelationObject = true;
                            oUndoBufferInfo.Add(nIndex, oAllRelation);
                        }
                    }

                    //親を移動したときに関連先が同時に動くようにする
                    if (!string.IsNullOrEmpty(refObject.UnderlyingObject)
                        && ViewModel.SelectedObjectsWithGroup.Count > 1)
                    {
                        var oInternalSelected = false;
                        foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                        {
                            if (refObject.UnderlyingObject.Equals(oSelectedShape.ObjectData.Name))
                            {
                                oInternalSelected = true;
                                break;
                            }
                        }
                        if (oInternalSelected)
                        {
                            foreach (var oSelectedShape in ViewModel.AreaSelectedShapesWithGroup)
                            {
                                if (refObject.Name.Equals(oSelectedShape.ObjectData.Name))
                                {
                                    oFollowRelationsShape.Add(oSelectedShape);
                                    break;
                                }
                            }
                        }
                    }             
                }
            }

            foreach (var oGroup in ViewModel.SelectedGroupObjects)
            {
                var oGroupItem = ViewModel.DesignGroup.Where(grp => grp.GroupID == oGroup.GroupId).FirstOrDefault();
                if (oGroupItem != null)
                {
                    oUndoBufferInfo.Add(oGroupItem);
                }
            }

            TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(ViewModel.IsFrontSheet);

            if (!bAdjustGrid)
            {
                // 四方向のうち、横向きに表示される状態である場合は関連シェイプを追従させる
                switch (ViewModel.Rotation)
                {
                    case EnumRotation.Rotation0:
                    case EnumRotation.Rotation180:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Down), 1,oFollowRelationsShape);

                        break;
                    default:

                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.Move(
                            GetDirection(EnumMoveDirection.Down), 1, null);

                        break;
                }
            }
            else
            {
                var nGridHorizontalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalHorizontal;

                var nGridVerticalZoom = ViewModel.DisplaySettings.ItemSettings.GridIntervalVertical;

                // 四方向のうち、縦向きに表示される状態である場合は出力方向に対して垂直位置に移動することとなるため、ズームファクタを切り替える
                switch (ViewModel.Rotation)
                {
                    // Down snaps down at 0, left at 90, up at 180 and right at 270.
                    case EnumRotation.Rotation0:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveDownAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation90:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveLeftAdjustGrid(nGridHorizontalZoom, null);
                        break;

                    case EnumRotation.Rotation180:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveUpAdjustGrid(nGridVerticalZoom, oFollowRelationsShape);
                        break;

                    case EnumRotation.Rotation270:
                        bIsMoved = ViewModel.AreaSelectedShapesWithGroup.MoveRightAdjustGrid(nGridHorizontalZoom, null);
                        break;
                }
            }


            TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(ViewModel.IsFrontSheet);

            if (bIsMoved)
            {
                oUndoBufferInfo.Regist();
            }

            UpdateCursorByMovingOperation();

            return bIsMoved;
        }

        /// <summary>
        /// 指定した方向に指定幅で選択エリア内のオブジェクト全体を移動させる
        /// </summary>
        /// <param name="eMoveDirection0">移動方向</param>
        /// <param name="nOffset">移動幅</param>
        private void ExecuteMove(EnumMoveDirection eMoveDirection0, int nOffset)
        {
            // Moves the selected area shapes by nOffset in the rotated direction, with no
            // followers, undo entry or edit batch.
            m_oSelectedShapes.Move(GetDirection(eMoveDirection0), nOffset, null);
        }

        /// <summary>
        /// 左上上基準となる移動方向から、ラベルデザインの表示角度ごとの移動方向に置き換える
        /// </summary>
        /// <returns>移動方向</returns>
        private EnumMoveDirection GetDirection(EnumMoveDirection eDirection0)
        {
            // Maps a screen direction to a design direction. Each rotation is a cyclic shift, and
            // 0 or unknown rotations return the input unchanged.
            switch (ViewModel.Rotation)
            {
                // 0 degr
                case EnumRotation.Rotation0:
                default:
                    return eDirection0;

                // 90 degr
                case EnumRotation.Rotation90:
                    // At 90 degrees: Left becomes Up, Up becomes Right, Right becomes Down and
                    // Down becomes Left.
                    switch (eDirection0)
                    {
                        case EnumMoveDirection.Left:
                            return EnumMoveDirection.Up;

                        case EnumMoveDirection.Up:
                            return EnumMoveDirection.Right;

                        case EnumMoveDirection.Right:
                            return EnumMoveDirection.Down;

                        case EnumMoveDirection.Down:
                            return EnumMoveDirection.Left;
                    }
                    break;

                // 180 degr
                case EnumRotation.Rotation180:
                    // At 180 degrees every direction reverses.
                    switch (eDirection0)
                    {
                        case EnumMoveDirection.Left:
                            return EnumMoveDirection.Right;

                        case EnumMoveDirection.Up:
                            return EnumMoveDirection.Down;

                        case EnumMoveDirection.Right:
                            return EnumMoveDirection.Left;

                        case EnumMoveDirection.Down:
                            return EnumMoveDirection.Up;
                    }
                    break;

                // 270 degr
                case EnumRotation.Rotation270:
                    // At 270 degrees the shift runs opposite to 90: Left becomes Down and Up
                    // becomes Left.
                    switch (eDirection0)
                    {
                        case EnumMoveDirection.Left:
                            return EnumMoveDirection.Down;

                        case EnumMoveDirection.Up:
                            return EnumMoveDirection.Left;

                        case EnumMoveDirection.Right:
                            return EnumMoveDirection.Up;

                        case EnumMoveDirection.Down:
                            return EnumMoveDirection.Right;
                    }
                    break;
            }
            return eDirection0;
        }
        /// <summary>
        /// ドラッグ中のマウス位置にあるシェイプにドロップ可能アドーナを表示する
        /// </summary>
        /// <param name="oNowShape">ドラッグ中のマウス位置にあるシェイプ</param>
        private void ShowDragOverShape(AreaShapeBase oNowShape)
        {
            // 前回選択したシェイプ形状と同じシェイプである場合は何もしない
            if (oNowShape == m_oLastDragShape)
            {
                return;
            }
            // 前回選択したシェイプ形状があれば選択状態のアドーナを非表示にする
            if (m_oLastDragShape != null)
            {
                // The highlight moves from the previous shape to the new one. Passing null only
                // clears it, which is how HideDragOverShape works.
                m_oLastDragShape.HideDroppableAdorner();
            }

            // 新しい選択シェイプ形状があれば選択状態のアドーナを表示する
            if (oNowShape != null)
            {
                // The droppable adorner is drawn at the current scale.
                oNowShape.ShowDroppableAdorner(Scale);
            }

            // 次回比較のために選択したコントロールを保存
            m_oLastDragShape = oNowShape;
        }

        /// <summary>
        /// ドロップ可能アドーナを非表示にする
        /// </summary>
        private void HideDragOverShape()
        {
            ShowDragOverShape(null);
        }

        /// <summary>
        /// ドラッグ＆ドロップ中にマウス位置を指定してマウス移動イベントを呼び出す
        /// </summary>
        /// <param name="oPoint">ドラッグ＆ドロップ中のマウス位置座標</param>
        private void ShowMousePostion(Point oPoint)
        {
            // Nothing is computed without subscribers.
            var oHandler = this.MouseMoved;
            if (oHandler == null)
            {
                return;
            }

            // キャンバスエリアからスクロール範囲もまで含めたデザインエリアが表示されるエリア位置を算出
            var oDesignCanvasMousePoint = this.cnvArea.LayoutTransform.Transform(oPoint);
            {
                // スクロール位置のオフセットを足して補完
                var oOffset = this.GetScrollPositionOffset();
                // The layout-transformed point plus the scroll offset gives the position in this
                // control's coordinates.
                oDesignCanvasMousePoint.Offset(oOffset.X, oOffset.Y);
            }

            // The dot position comes from the raw canvas point, and GetBaseDotPoint subtracts the
            // sheet origin.
            var oDotPoint = GetBaseDotPoint(oPoint);

            // ステータスバーにマウスの位置を通知
            oHandler(this, new DesignCanvasMouseMoved(oDesignCanvasMousePoint, oDotPoint));
        }

        /// <summary>
        /// ステータスバーのマウス位置表示を初期化する
        /// </summary>
        private void HideMousePosition()
        {
            var oHandler = this.MouseMoved;
            if (oHandler != null)
            {
                oHandler(this, new DesignCanvasMouseMoved());
            }
        }

        /// <summary>
        /// スクロールの移動の実行通知
        /// </summary>
        private void NotifyScrollChanged()
        {
            var oHandler = this.ScrollChanged;
            if (oHandler != null)
            {
                oHandler(this, new DesignCanvasScrollChanged(this.ScrollDotPoint));
            }
        }

        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            barManager.CloseAllPopups();
        }

        /// <summary>
        /// シェイプがマウス位置で複数重なっている場合、Ｚ順で次のシェイプを選択する
        /// </summary>
        /// <param name="oBasePoint">座標</param>
        private void MoveSelectZIndexObject(Point oBasePoint)
        {
            AreaShapeBase oTopAreaShape = null;

            // Cycles the selection through stacked shapes. It acts only after a press on an
            // already selected shape armed m_bCanMoveSelectZIndex, and only when two or more
            // shapes lie under the point.
            var oOnPointShapes = this.GetShapesOnMousePoint(oBasePoint, true);
            if (m_bCanMoveSelectZIndex && oOnPointShapes.Count > 1)
            {
                bool bIsSelectedShape = false;

                int nSelectGroupId = 0;
                int nGroupId;
                // 選択中のシェイプの次に下にあるシェイプを選択対象とする
                oTopAreaShape = oOnPointShapes.TopShape;
                DesignGroupItem oRootGroupItem;

                // Walks the hit list from its end toward its start. After the selected shape, or a
                // member of a selected group, is met, the next entry becomes the target. Example:
                // hits A, B, C with C selected pick B; with A selected the loop ends and TopShape
                // is kept.
                for (var oDownIdx = oOnPointShapes.Count - 1; oDownIdx >= 0; oDownIdx--)
                {
                    
                    if (bIsSelectedShape)
                    {
                        if (nSelectGroupId > 0)
                        {
                            nGroupId = 0;
                            if (ViewModel.DesignGroup.ContainsGroup(oOnPointShapes[oDownIdx].ObjectData.Name, out oRootGroupItem))
                            {
                                nGroupId = ViewModel.DesignGroup.GetRootGroupId(oRootGroupItem.GroupID);
                            }

                            // Entries in the same root group as the selection are skipped, so
                            // cycling leaves the group.
                            if (nSelectGroupId == nGroupId) continue;
                            oTopAreaShape = oOnPointShapes[oDownIdx];
                            break;
                        }
                        oTopAreaShape = oOnPointShapes[oDownIdx];
                        break;
                    }

                    if (m_oSelectedShapes.Contains(oOnPointShapes[oDownIdx]))
                    {
                        bIsSelectedShape = true;
                    }
                    else if (ViewModel.DesignGroup.ContainsGroup(oOnPointShapes[oDownIdx].ObjectData.Name, out oRootGroupItem))
                    {
                        nGroupId = ViewModel.DesignGroup.GetRootGroupId(oRootGroupItem.GroupID);
                        if (ViewModel.SelectedGroupObjects.ContainsKey(nGroupId))
                        {
                            bIsSelectedShape = true;
                            nSelectGroupId = nGroupId;
                        }
                    }
                }

                // If the selection came from a group and the target is in that same root group,
                // nothing changes.
                DesignObject oSelectedObject = null;

                if (nSelectGroupId == 0)
                {
                    oSelectedObject = oTopAreaShape.ObjectData;
                }
                else
                {
                    nGroupId = 0;
                    if (ViewModel.DesignGroup.ContainsGroup(oTopAreaShape.ObjectData.Name, out oRootGroupItem))
                    {
                        nGroupId = ViewModel.DesignGroup.GetRootGroupId(oRootGroupItem.GroupID);
                    }

                    if (nSelectGroupId != nGroupId)
                    {
                        oSelectedObject = oTopAreaShape.ObjectData;
                    }
                }

                if (oSelectedObject == null)
                {
                    return;
                }

                var modKey = ModifierKeys.Control | ModifierKeys.Shift;
                // Applied only without Ctrl or Shift, and only when the target is not already the
                // selection.
                if ((Keyboard.Modifiers & modKey) == 0 && !ViewModel.IsObjectSelection(oSelectedObject))
                {
                    ViewModel.SetObjectSelection(oSelectedObject);
                }
            }
        }

        /// <summary>
        /// コマンドオブジェクトをデザインエリア外へ移動する
        /// </summary>
        /// <param name="oDesignObjects">移動対象のオブジェクト</param>
        private void MoveToDesignOutArea(ArrayOfDesignObject oDesignObjects)
        {
            // Names are collected first, then matched against command objects placed on the sheet.
            var oItemCheckList = new List<string>();
            foreach (DesignObject refObject in oDesignObjects) {
                oItemCheckList.Add(refObject.Name);
            }
            var newArrayDesignObject = new ArrayOfDesignObject();

            foreach (var sName in oItemCheckList)
            {
                // Each match is flagged as outside the design area, and the whole list is handed
                // to ChangeCommandObjectArea for display.
                var checkObject = ViewModel.DesignObjects.Where(obj => obj.PlaceOnSheet && obj.ObjectType == EnumObjectType.Command && obj.Name == sName).FirstOrDefault();
                if (checkObject != null) { 
                    var cmdObject = checkObject as TELRIVIA.MLV5.Common.Design.Data.Command;
                    if (cmdObject != null) { 
                        cmdObject.IsDesignArea = false;
                        newArrayDesignObject.Add(cmdObject);
                    }
                }
            }

            //見た目の変更
            ViewModel.ChangeCommandObjectArea(newArrayDesignObject);
        }

        /// <summary>
        /// ドラッグによるマウス処理終了に対してドラッグによる表示を削除する
        /// </summary>
        private void EndEditDraggingArea()
        {
            // Resets the state of an out-area drag: column adorners, mouse mode, area change mode
            // and cursor.
            HideAreaDragginhAdorner();
            this.MouseOpeMode = EnumMouseOpeMode.None;
            ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
            scvArea.Cursor = null;
        }

        /// <summary>
        /// 指定のスクリーン座標の位置にあるシェイプコントロールを取得します
        /// </summary>
        /// <param name="oPoint">スクリーン座標</param>
        /// <param name="bSelectedArea">選択値</param>
        private ArrayOfAreaShape GetShapesOnMousePoint(Point oPoint, bool bSelectedArea = false)
        {
            // Hit-tests shapes at the point. With bSelectedArea the selected area also counts as a
            // hit.
            var oAreaShapes = m_oViewModel.AreaShapes.GetShapesOnPoint(oPoint, bSelectedArea);

            if (bSelectedArea)
            {
                // グループ化表示
                foreach (var nGroupID in m_oGroupAdornerList.Keys)
                {
                    // If the mouse is over a group adorner, the selected shapes of that group are
                    // added once each. Only the first such adorner is used.
                    if (m_oGroupAdornerList[nGroupID].IsMouseOver)
                    {
                        // ラベルデザインのアドーナの上にマウスがある場合は、同じグループのシェイプを追加
                        foreach (var sName in ViewModel.DesignGroup.GetGroupAllItems(nGroupID))
                        {
                            var oAreaShape = ViewModel.AreaSelectedShapesWithGroup.Where(grp => grp.ObjectData.Name == sName).FirstOrDefault();
                            if (oAreaShape != null)
                            {
                                if (!oAreaShapes.Contains(oAreaShape))
                                {
                                    oAreaShapes.Add(oAreaShape);
                                }
                            }
                        }
                        break;
                    }
                }
            }


            // 描画順別になおさないと、Z位置が狂う（通常通りに、並び替え）
            var oSortArrayAreaShapes = new ArrayOfAreaShape();
            // The result is rebuilt in AreaShapes order without duplicates, so callers reading
            // TopShape or walking the list see the order the shapes are drawn in.
            foreach (var oAreaShape in ViewModel.AreaShapes)
            {
                if (oAreaShapes.Contains(oAreaShape) && !oSortArrayAreaShapes.Contains(oAreaShape))
                {
                    oSortArrayAreaShapes.Add(oAreaShape);
                }
            }

            return oSortArrayAreaShapes;
        }

        /// <summary>
        /// SettingsChanged イベントハンドラ
        /// </summary>
        private void ViewModel_SettingsChanged(object sender, EventArgs e)
        {
            // Re-reads auto zoom through IsAutoZoom, which runs UpdateArea when the value changes.
            // Handlers are removed before being added, so repeated events do not stack them.
            if (ViewModel.Settings != null)
            {
                // Setting.ADjustScreen プロパティで自動ズームを切り替える
                IsAutoZoom = ViewModel.DisplaySettings.AdjustScreen;

                // プロパティ変更イベント追加
                ViewModel.Settings.PropertyChanged -= new PropertyChangedEventHandler(Settings_PropertyChanged);
                ViewModel.Settings.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);

                ViewModel.Settings.SheetSettings.PropertyChanged -= new PropertyChangedEventHandler(SheetSettings_PropertyChanged);
                ViewModel.Settings.SheetSettings.PropertyChanged += new PropertyChangedEventHandler(SheetSettings_PropertyChanged);

                // Only the display settings of the side this canvas shows are watched.
                if (ViewModel.IsFrontSheet)
                {
                    ViewModel.Settings.FrontDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                    ViewModel.Settings.FrontDisplaySettings.PropertyChanged += new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                }
                else
                {
                    ViewModel.Settings.BackDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                    ViewModel.Settings.BackDisplaySettings.PropertyChanged += new PropertyChangedEventHandler(DisplaySettings_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// オブジェクトの配置・編集を開始した際に呼ばれるイベントハンドラ
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Design_EditingObjectsStarted(object sender, TELRIVIA.MLV5.MLDesign.Design.Manager.EditObjectsEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // Events for the other sheet side are ignored.
            if (e.IsFrontSheet != ViewModel.IsFrontSheet)
            {
                return;
            }

            // A fresh overlay list is created only when a batch begins, while EditingObjects is
            // still false.
            if (!ViewModel.EditingObjects)
            {
                // The back sheet of a single-sided printer gets no overlay list.
                if (e.IsFrontSheet == false && ViewModel.Settings != null && ViewModel.Settings.PrinterBothSide == false)
                {
                    return;
                }

                ViewModel.ShowOverlayShapes = new ArrayOfAreaShape();
            }
        }

        /// <summary>
        /// オブジェクトの配置・編集が完了したした際に呼ばれるイベントハンドラ
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Design_EditingObjectsCompleted(object sender, TELRIVIA.MLV5.MLDesign.Design.Manager.EditObjectsEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (e.IsFrontSheet != ViewModel.IsFrontSheet)
            {
                return;
            }

            // While the view model still reports editing, the overlays gathered during the batch
            // are shown.
            if (ViewModel.EditingObjects)
            {
                foreach (var oAreaShape in ViewModel.ShowOverlayShapes)
                {
                    oAreaShape.ShowOverlay(true, true);
                }

                // When the selection changed, layout is recomputed and the overlay list is emptied
                // so it does not grow across batches.
                if (e.IsChangedSelectObject)
                {
                    UpdateArea();

                    // オーバーレイ表示するシェイプは、呼び出すたびに残り続けないように初期化する
                    ViewModel.ShowOverlayShapes.Clear();
                }
            }

            // Group adorners are refreshed after every completed batch for this side.
            RefreshGroupingAdorner();
        }

        /// <summary>
        /// DesignSettingイベントリスナ
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // プロパティ制御
            switch (e.PropertyName)
            {
                // シートサイズ変更イベント
                case "SheetSettings":
                    // A replaced SheetSettings object needs the handler moved onto it. Removing
                    // first keeps an unchanged object from getting it twice.
                    if (ViewModel.Settings.SheetSettings != null)
                    {
                        ViewModel.Settings.SheetSettings.PropertyChanged -= new PropertyChangedEventHandler(SheetSettings_PropertyChanged);
                        ViewModel.Settings.SheetSettings.PropertyChanged += new PropertyChangedEventHandler(SheetSettings_PropertyChanged);
                    }

                    // 更新して表示し直す
                    ViewModel.RefreshShapes();
                    break;

                // 印刷条件変更イベント
                case "PrintDetailSettings":
                case "BackPrintDetailSettings":
                    // Print detail changes redo layout first, then rebuild all shapes or only text
                    // shapes, depending on the variable invalid-height option.
                    UpdateArea();

                    // 可変長の高さ設定が有効な場合はすべてのシェイプを、それ以外は文字列シェイプを更新する
                    if (ViewModel.Settings.SheetSettings.IsEnableVariableInvalidHeight)
                    {
                        ViewModel.RefreshShapes();
                    }
                    else
                    {
                        ViewModel.RefreshShapes(EnumObjectType.Text);
                    }
                    break;

                // Multiple-layout changes rebuild every shape.
                case "MultipleSettings":
                    ViewModel.RefreshShapes();
                    break;
            }
        }


        /// <summary>
        /// SheetSetting イベントリスナ
        /// </summary>
        private void SheetSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any sheet property change rebuilds every shape and re-optimizes the variable sheet
            // height for the current file.
            ViewModel.RefreshShapes();
            TELRIVIA.MLV5.MLDesign.Manager.Design.OptimizeVariableSheetHeight(TELRIVIA.MLV5.MLDesign.Manager.File.MLFile, false);
        }

        /// <summary>
        /// DisplaySetting イベントリスナ
        /// </summary>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ItemSettings changes trigger a refresh. Other display property changes are
            // ignored by this handler.
            if (e.PropertyName == "ItemSettings")
            {
                ViewModel.RefreshDisplaySettings();
            }
        }

        /// <summary>
        /// サイズチェンジイベントリスナ
        /// </summary>
        private void Sheet_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateArea();
        }

        /// <summary>
        ///  キャンバス領域イベントリスナ
        /// </summary>
        private void Shape_AreaChanged(object sender, EventArgs e)
        {
            // 編集状態中は何もしない
            if (ViewModel.EditingObjects)
                return;

            // Outside batch edits, layout runs only when the bounds changed (not forced), and then
            // group and selection adorners are redrawn.
            UpdateArea(false);

            foreach (var oItem in ViewModel.SelectedGroupObjects)
            {
                ShowGroupingAdorner(oItem.GroupId);
            }
            this.ShowShapesSelected();
        }

        /// <summary>
        /// シェイプリサイズ・移動領域表示メソッド
        /// </summary>
        private void Shape_Resizing(object sender, AreaShapeBase.ResizingEventArgs e)
        {

            // Nothing is computed without subscribers.
            var oHandler = this.MouseMoved;
            if (oHandler == null)
            {
                return;
            }

            // The resize rectangle is shifted by the sheet origin into canvas coordinates. Each
            // corner is mapped through the layout transform and the result is moved by the scroll
            // offset.
            var oPixelRect = Rect.Offset(e.ResizingRect, ViewModel.PixelOriginX, ViewModel.PixelOriginY);
            var oCanvasPixelRect = new Rect(cnvArea.LayoutTransform.Transform(oPixelRect.Location),
                                            cnvArea.LayoutTransform.Transform(oPixelRect.BottomRight));
            oCanvasPixelRect.Offset(GetScrollPositionOffset());
            var oDotPoint = GetBaseDotPoint(Mouse.GetPosition(this.cnvArea));
            oHandler(this, new DesignCanvasMouseMoved(oCanvasPixelRect, oDotPoint));
        }

        /// <summary>
        ///  ArrayOfAreaShapeSelected コレクション変更イベントリスナ
        /// </summary>
        private void SelectedShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Read after the change, so it reflects the new selection size.
            var bIsSelectedShapesMultiple = m_oSelectedShapes.Count > 1;

            // Remove and Replace hide the selection and link adorners of departed shapes. Reset
            // re-evaluates every shape, and Add needs no case because ShowShapesSelected below
            // draws every selected shape.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (AreaShapeBase oArea in e.OldItems)
                    {
                        oArea.HideSelectedAdorner();
                        // 関連シェイプの選択状態も解除する
                        oArea.HideRelativePositionGeometryAdorner();
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    foreach (var oAreaShape in m_oViewModel.AreaShapes)
                    {
                        // グループ化表示
                        var bGroupObj = ViewModel.DesignGroup.ContainsGroup(oAreaShape.ObjectData.Name);
                        if (m_oSelectedShapes.Contains(oAreaShape))
                        {
                            oAreaShape.ShowSelectedAdorner(Scale, ViewModel.Rotation, bIsSelectedShapesMultiple, bGroupObj);
                        }
                        else
                        {
                            oAreaShape.HideSelectedAdorner();
                            oAreaShape.HideRelativePositionGeometryAdorner();
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (AreaShapeBase oArea in e.OldItems)
                    {
                        oArea.HideSelectedAdorner();
                        oArea.HideRelativePositionGeometryAdorner();
                    }
                    break;
            }

            // During a batch edit the redraw waits. ViewModel_PropertyChanged redraws when
            // EditingObjects turns false.
            if (!ViewModel.EditingObjects)
            {
                this.ShowShapesSelected();
            }
        }

        /// <summary>
        ///  SelectedGroupObjects コレクション変更イベントリスナ
        /// </summary>
        private void SelectedGroupObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 編集中は、一括処理が終了してから更新する
            if (ViewModel.EditingObjects)
                return;

            // Add shows adorners for the new groups, and Remove hides the old ones before
            // reconciling counts. Every other action rebuilds the adorners through
            // RefreshGroupingAdorner.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SelectGroupItem oItem in e.NewItems)
                    {
                        ShowGroupingAdorner(oItem.GroupId);
                    }
                    return;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SelectGroupItem oItem in e.OldItems)
                    {
                        HideGroupingAdorner(oItem.GroupId);
                    }
                    RefreshGroupingAdorner();
                    return;

                default:
                    RefreshGroupingAdorner();
                    break;
            }
        }

        #region "Control Event Handlers"
        /// <summary>
        /// ドラッグ＆ドロップでエリア内でドラッグ動作をしている際に呼ばれる
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">ドラッグ＆ドロップ作成情報</param>
        private void scvArea_DragOver(object sender, DragEventArgs e)
        {
            // ステータスバーの更新を行い、マウス位置を表示
            ShowMousePostion(e.GetPosition(this.cnvArea));

            // ドロップ対象外のデータの場合は何もしない
            if (m_eDragDataType == EnumDragDropType.NotDragDrop)
            {
                // Data classified as unsupported at DragEnter shows the no-drop effect.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // エリアから抜けた位置と同じ場合は何もしない
            var oDropPoint = e.GetPosition(this.cnvArea);
            // A DragOver at exactly the stored leave point is skipped; any other point clears the
            // stored point.
            if (m_oDragLeavePoint == oDropPoint)
            {
                return;
            }
            m_oDragLeavePoint = new Point();

            // Hit-testing uses origin-relative pixels and ignores the selected area.
            var oMouseBasePixelPoint = GetBasePixelPoint(e.GetPosition(this.cnvArea));

            // ドラッグ＆ドロップヒット判定
            var oTopShapes = GetShapesOnMousePoint(oMouseBasePixelPoint, false);

            // Over empty canvas any highlight is removed and the drop creates a new object.
            if (!oTopShapes.HasShape)
            {
                HideDragOverShape();
                // Images and graphics may only be dropped where the dot point lies in the sheet's
                // design area. Variable data is accepted anywhere.
                if ((m_eDragDataType == EnumDragDropType.Image) || (m_eDragDataType == EnumDragDropType.Graphic))
                {
                    var oMouseDotPoint = GetBaseDotPoint(e.GetPosition(this.cnvArea));

                    // 指定エリアがデザイン領域内である場合は、可能なドラッグ＆ドロップの範囲である
                    if (ViewModel.Sheet.DesignAreaRect.Contains(oMouseDotPoint))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effects = DragDropEffects.Copy;

                }

                MouseOpeMode = EnumMouseOpeMode.Dragging;
            }

            else if (m_eDragDataType == EnumDragDropType.Variable
                && oTopShapes.TopShape.CanDropVariable)
            {
                // Over a shape, the drop is allowed only when the top shape accepts this kind of
                // data, and that shape is highlighted.
                ShowDragOverShape(oTopShapes.TopShape);
                e.Effects = DragDropEffects.Move;
                MouseOpeMode = EnumMouseOpeMode.Dragging;
            }
            else if (m_eDragDataType == EnumDragDropType.Graphic
                && oTopShapes.TopShape.CanDropGraphic)
            {
                ShowDragOverShape(oTopShapes.TopShape);
                e.Effects = DragDropEffects.Move;
                MouseOpeMode = EnumMouseOpeMode.Dragging;
            }
            else if (m_eDragDataType == EnumDragDropType.Image
                && oTopShapes.TopShape.CanDropImage)
            {
                ShowDragOverShape(oTopShapes.TopShape);
                e.Effects = DragDropEffects.Move;
                MouseOpeMode = EnumMouseOpeMode.Dragging;
            }
            else
            {
                // Otherwise the highlight is removed and the drop refused.
                HideDragOverShape();
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// ドラッグ＆ドロップでエリア内で離した際に呼ばれる
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">ドラッグ＆ドロップ作成情報</param>
        private void scvArea_Drop(object sender, DragEventArgs e)
        {
            // DragEnter must have classified the data, otherwise the drop is ignored.
            if (m_eDragDataType == EnumDragDropType.NotDragDrop)
            {
                return;
            }
            // ドロップ先の解析
            var oDropPoint = e.GetPosition(this.cnvArea);
            // The drop point is made origin-relative before conversion to dots.
            var oDropPixelPoint = GetBasePixelPoint(oDropPoint);
            {
                VariableDragDrop oVariableDragDrop = null;
                GraphicDragDrop oGraphicDragDrop = null;
                string[] oImageDragDrop = null;

                var oCommandDragDrop = string.Empty;
                // A zero-size dot rectangle at the drop point marks where a new object is placed.
                m_oDropRect = new IntRect(GetDotPoint(oDropPixelPoint), new IntSize());

                // ドロップされたデータの種類を確認
                if (e.Data.GetDataPresent(typeof(AreaShapeBase)))
                {
                    e.Data.GetData(typeof(AreaShapeBase));
                }
                else if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    e.Data.GetData(DataFormats.Text);
                }
                else if (e.Data.GetDataPresent(typeof(VariableDragDrop)))
                {
                    // Variable and graphic payloads must cast successfully, otherwise the drop
                    // ends before anything changes.
                    oVariableDragDrop = e.Data.GetData(typeof(VariableDragDrop)) as VariableDragDrop;
                    if (oVariableDragDrop == null)
                    {
                        return;
                    }
                }
                else if (e.Data.GetDataPresent(typeof(GraphicDragDrop)))
                {
                    oGraphicDragDrop = e.Data.GetData(typeof(GraphicDragDrop)) as GraphicDragDrop;
                    if (oGraphicDragDrop == null)
                    {
                        return;
                    }
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // File drops arrive as an array of paths and are passed on unchanged.
                    var args = e.Data.GetData(DataFormats.FileDrop, false) as string[];
                    oImageDragDrop = args;
                }

                // 指定場所への新規配置処理
                switch (m_eDragDataType)
                {
                    case EnumDragDropType.Variable:
                        // With no highlighted shape a new object is created. Otherwise the first
                        // variable item is assigned to the highlighted shape's object.
                        if (m_oLastDragShape == null)
                        {
                            // シフトを押しながらドロップしたかを確認する
                            if (LibUI.HasModifierKeys(ModifierKeys.Shift))
                            {
                                // With Shift held, no object is created yet; the create-object
                                // menu opens instead. Each symbol entry is shown only when the
                                // printer reports symbols in that group, and the command entry
                                // only for one device type.
                                var bBarcodeAll = false;
                                var b2DAll = false;
                                var bGrphicalSymbolAll = false;

                                bool bShowCommandItem = ViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter;    //ZM400系では、メニューにコマンドを含める

                                // Without printer info all three symbol groups count as
                                // unavailable.
                                if (TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo != null)
                                {
                                    Symbol[] oSymbol = null;

                                    oSymbol = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo.GetSymbols(EnumSymbolGroup.Barcode);
                                    bBarcodeAll = (oSymbol != null && oSymbol.Length > 0);

                                    oSymbol = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo.GetSymbols(EnumSymbolGroup.Dimension);
                                    b2DAll = (oSymbol != null && oSymbol.Length > 0);

                                    oSymbol = TELRIVIA.MLV5.MLDesign.Manager.Design.PrinterInfo.GetSymbols(EnumSymbolGroup.Composition);
                                    bGrphicalSymbolAll = (oSymbol != null && oSymbol.Length > 0);
                                }

                                // オブジェクト追加メニューを表示して、すぐにメニューでオブジェクト種類を選択できるようにする
                                var oDesignObjButtons = barManager.TryFindResource("CreateObjectContextMenu") as PopupMenu;
                                if (oDesignObjButtons != null)
                                {
                                    // 利用可能なオブジェクトだけをメニューに表示する
                                    foreach (var oBarItem in oDesignObjButtons.ItemLinks)
                                    {
                                        switch (oBarItem.BarItemName)
                                        {
                                            // バーコードが利用可能かを確認
                                            case "BarItemBarcode":
                                                oBarItem.IsVisible = bBarcodeAll;
                                                break;

                                            // 2次元コードが利用可能かを確認
                                            case "BarItem2Dcode":
                                                oBarItem.IsVisible = b2DAll;
                                                break;

                                            // 部材画像が利用可能かを確認
                                            case "BarItemGrpSymbol":
                                                oBarItem.IsVisible = bGrphicalSymbolAll;
                                                break;

                                            // コマンドの表示可否
                                            case "BarItemCommand":
                                                oBarItem.IsVisible = bShowCommandItem;
                                                break;
                                        }
                                    }

                                    // 配置は、メニューから選択してから行う
                                    m_oVariableDragDrop = oVariableDragDrop;

                                    // The menu replaces the canvas context menu and opens at the
                                    // drop point. CreateContextMenu_Closed attaches the main menu
                                    // again.
                                    BarManager.SetDXContextMenu(cnvArea, oDesignObjButtons);

                                    oDesignObjButtons.HorizontalOffset = e.GetPosition(cnvArea).X;

                                    // Popupメニューが、座標を取得しても、Yを差し引いた分移動して表示される不具合対応
                                    oDesignObjButtons.VerticalOffset = e.GetPosition(cnvArea).Y - cnvArea.ActualHeight;

                                    oDesignObjButtons.IsOpen = true;
                                }
                                else
                                {
                                    // Without the menu resource the stored variable is cleared and
                                    // no object is created.
                                    m_oVariableDragDrop = null;
                                }
                            }
                            else
                            {
                                // Without Shift a default object is created from the variable at
                                // the drop point, with the inverse view rotation.
                                ViewModel.SetVariableToNewDefaultObject(oVariableDragDrop, m_oDropRect, GetCreationShapeRotation());
                            }
                        }
                        else
                        {
                            ViewModel.AssignDropVariableToObject(oVariableDragDrop.VariableReference,
                                                                oVariableDragDrop.VariableItemList[0],
                                                                m_oLastDragShape.ObjectData);
                        }

                        // 使用データを変更したため、次の印刷時にはテスト印刷を実施することを通知
                        TELRIVIA.MLV5.MLDesign.Manager.Print.ResetPreviousTestPrintParam();
                        break;

                    case EnumDragDropType.Graphic:
                        // Graphics and images follow the same rule: a new object at the drop
                        // rectangle when nothing is highlighted, otherwise the data is assigned to
                        // the highlighted shape.
                        if (m_oLastDragShape == null)
                        {
                            ViewModel.SetGraphicToNewObject(oGraphicDragDrop, m_oDropRect, GetCreationShapeRotation());
                        }
                        else
                        {
                            ViewModel.AssignDropGraphicToObject(m_oLastDragShape.ObjectData, oGraphicDragDrop);
                        }
                        break;

                    case EnumDragDropType.Image:
                        if (m_oLastDragShape == null)
                        {
                            ViewModel.SetImageToNewObject(oImageDragDrop, m_oDropRect, GetCreationShapeRotation());
                        }
                        else
                        {
                            ViewModel.AssignDropImageToObject(m_oLastDragShape.ObjectData, oImageDragDrop);
                        }
                        break;
                }

                // After any handled drop the highlight and the dragging mode are cleared.
                HideDragOverShape();
                this.MouseOpeMode = EnumMouseOpeMode.None;
            }
        }

        /// <summary>
        /// ドラッグ＆ドロップがエリア内に入った際に呼ばれる
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">ドラッグ＆ドロップ作成情報</param>
        private void scvArea_DragEnter(object sender, DragEventArgs e)
        {
            // The payload is classified once per entry, checking variable, then graphic, then
            // image data. DragOver and Drop branch on the stored type.
            if (ViewModel.HasDropVariableData(e.Data))
            {
                m_eDragDataType = EnumDragDropType.Variable;
            }
            else if (ViewModel.HasDropGraphicData(e.Data))
            {
                m_eDragDataType = EnumDragDropType.Graphic;
            }
            // 変数・画像データでない場合のみ、画像ファイル判定を行う
            else if (ViewModel.HasDropImageData(e.Data))
            {
                m_eDragDataType = EnumDragDropType.Image;
            }
            else
            {
                m_eDragDataType = EnumDragDropType.NotDragDrop;
                //未対応
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// ドラッグ＆ドロップがエリアから抜けた際に呼ばれる
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="e">ドラッグ＆ドロップ作成情報</param>
        private void scvArea_DragLeave(object sender, DragEventArgs e)
        {
            // The leave point is kept so a DragOver reported at the same spot afterwards is
            // skipped.
            m_oDragLeavePoint = e.GetPosition(this.cnvArea);
            HideDragOverShape();
            this.MouseOpeMode = EnumMouseOpeMode.None;

            // ステータスバーのマウス位置表示を初期化
            HideMousePosition();

            // ドラッグ処理が終了したことを記憶する
            m_eDragDataType = EnumDragDropType.NotDragDrop;
        }

        /// <summary>
        /// エリアサイズチェンジイベントリスナ
        /// </summary>
        private void scvArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!m_bIsStartUp)
            {
                return;
            }

            // After startup a viewport resize refits the zoom when auto zoom is on, then redraws.
            CheckAutoZoom();

            RefreshArea();
        }

        /// <summary>
        /// スクロール変更イベントリスナ
        /// </summary>
        private void scvArea_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!m_bIsStartUp)
            {
                return;
            }

            // Scrolling may change the viewport size through the scroll bars, so the fit is
            // checked again before the new dot position is reported.
            CheckAutoZoom();

            // スクロール位置通知
            var oHandler = this.ScrollChanged;
            if (oHandler != null)
            {
                oHandler(this, new DesignCanvasScrollChanged(this.ScrollDotPoint));
            }
        }

        /// <summary>
        /// マウス左ボタンダブルクリックイベントリスナー（文字列変更テキストボックスを起動）
        /// </summary>
        private void scvArea_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var oMouseBasePoint = GetBasePixelPoint(e.GetPosition(this.cnvArea));
            var oShapes = this.GetShapesOnMousePoint(oMouseBasePoint, true);
            // Editing starts only when exactly one shape lies under the point and it is a text
            // shape. Handled stops further routing of the double click.
            if (oShapes.Count != 1)
            {
                return;
            }
            var oTextShape = oShapes[0] as TextShape;
            if (oTextShape != null)
            {
                this.StartTextEditor(oTextShape);
                e.Handled = true;
            }
        }

        /// <summary>
        ///  マウス押下イベントリスナー
        /// </summary>
        private void scvArea_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The canvas takes focus on a press unless a text editor is open, so the editor keeps
            // focus.
            if (MouseOpeMode != EnumMouseOpeMode.EditingText)
            {
                // ラベルデザインエリアにフォーカスを当てる
                cnvArea.Focus();
            }

            // スクロールバー上での操作であるかを確認する
            var oScrollMousePoint = e.GetPosition(this.scvArea);
            // Presses beyond the viewport are on the scroll bars and are left to the ScrollViewer.
            if (oScrollMousePoint.X > scvArea.ViewportWidth || oScrollMousePoint.Y > scvArea.ViewportHeight)
            {
                return;
            }


            // The press point is stored in raw and origin-relative form for the later vector and
            // rectangle maths.
            this.m_oMouseDownPoint = e.GetPosition(this.cnvArea);
            this.m_oMouseDownBasePoint = GetBasePixelPoint(this.m_oMouseDownPoint);

            var oSelectedShapes = this.GetShapesOnMousePoint(this.m_oMouseDownBasePoint, true);
            // While text is edited, a press inside the edit box over a text shape is left to the
            // box. Any other press closes the editor and returns early when it hit no shape.
            if (MouseOpeMode == EnumMouseOpeMode.EditingText)
            {
                var oTopAreaShape = oSelectedShapes.TopShape;
                if (oTopAreaShape != null)
                {
                    if (oTopAreaShape.ShapeType == EnumShapeType.Text)
                    {
                        var oEditTextBox = GetEditingTextBox();
                        if (oEditTextBox != null && oEditTextBox.IsMouseOver)
                        {
                            return;
                        }
                    }
                }

                CloseTextEditor();

                if (!oSelectedShapes.HasShape)
                {
                    return;
                }
            }

            // Any gesture still in progress blocks a new one.
            if (MouseOpeMode != EnumMouseOpeMode.None)
            {
                return;
            }

            m_bMouseDown = true;
            m_eMouseDownButton = e.ChangedButton;

            
                // 挿入モードの場合は、オブジェクト挿入を開始する
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.MouseClickMode != EnumMouseClickMode.Select)
                {
                    // In insert modes a left press clears the selection, captures the mouse and
                    // starts Inserting. Other buttons only set m_bMouseDown.
                    if (e.ChangedButton == MouseButton.Left)
                    {
                        ViewModel.ClearObjectSelection();
                        scvArea.CaptureMouse();
                        this.MouseOpeMode = EnumMouseOpeMode.Inserting;
                    }
                }
                else
                { 

                // リサイズハンドル上であればリサイズ
                if (ViewModel.AreaSelectedShapesWithGroup.IsHandleMouseOver)
                {
                    // Resize handles take priority over any other Select-mode handling.
                    this.MouseOpeMode = EnumMouseOpeMode.Resizing;
                    return;
                }                

                // Ctrl or Shift toggles selection; Shift alone also keeps the current selection
                // when empty space is clicked.
                var modKey = ModifierKeys.Control | ModifierKeys.Shift;
                var bSelectionMode = (Keyboard.Modifiers & modKey) != 0;
                var bIsMultipleSelection = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
                // オブジェクトを押下していない箇所をクリックした際
                // > ラベル上に何もオブジェクトが配置されていない場合は、範囲指定を行う
                if (!oSelectedShapes.HasShape)
                {
                    // On empty space the selection is dropped unless Shift is held, and a left
                    // press starts a rubber band.
                    if (!bIsMultipleSelection)
                    {
                        ViewModel.ClearObjectSelection();
                    }

                    if (e.ChangedButton == MouseButton.Left)
                    {
                        scvArea.CaptureMouse();
                        this.MouseOpeMode = EnumMouseOpeMode.SelectingArea;
                    }
                    return;
                }
                else
                {
                    HideMovingArea();
                }

                // クリック位置の最前面のシェイプを判定
                var oTopAreaShape = oSelectedShapes.TopShape;

                // 重なったシェイプのうち選択中のシェイプがあれば、それを操作対象とする
                if (oSelectedShapes.Count > 1)
                {
                    // Among overlapping shapes an already selected one wins over the top shape, so
                    // dragging moves the selection. A press without the right button also arms
                    // Z-order cycling for mouse up.
                    foreach (var refShape in oSelectedShapes)
                    {
                        if (ViewModel.AreaSelectedShapesWithGroup.Contains(refShape))
                        {
                            oTopAreaShape = refShape;
                            if (e.RightButton != MouseButtonState.Pressed)
                            {
                                m_bCanMoveSelectZIndex = true;
                            }
                            break;
                        }
                    }
                }            

                // 表コントロールの場合は、編集中のテーブルは選択し直しにならないように対応
                if (((oTopAreaShape is TableShape) &&
                        ViewModel.AreaSelectedShapesWithGroup.Contains(oTopAreaShape)) &&
                            (oTopAreaShape as TableShape).IsEditing == true)
                {
                    // A press on a selected table in edit mode leaves the selection and the mode
                    // unchanged.
                    return;
                }

                var oTopShape = oTopAreaShape.ObjectData;
                // 選択オブジェクト追加
                if (bSelectionMode)
                {
                    // With modifiers, a selected object is marked for toggling on mouse up.
                    // Otherwise it is added, after each selected object is passed to
                    // AddSelectGroupObject when no group is selected.
                    if (ViewModel.SelectedObjectsWithGroup.Contains(oTopShape))
                    {
                        m_oFlipTargetObject = oTopShape;
                    }
                    else
                    {
                        // グループを選択していない場合は、選択オブジェクトを通常選択として登録する
                        if (ViewModel.SelectedGroupObjects.Count == 0)
                        {
                            foreach (var oDesignObject in ViewModel.SelectedObjects)
                            {
                                ViewModel.AddSelectGroupObject(oDesignObject, false, false);
                            }
                        }

                        ViewModel.AddSelectObject(oTopShape);
                    }
                }
                // 選択オブジェクト変更
                else
                {
                    // Without modifiers, an unselected ungrouped object becomes the selection. A
                    // group member already selected through its group is remembered for individual
                    // selection on mouse up; other grouped objects are selected normally.
                    if (!ViewModel.IsObjectSelection(oTopShape))
                    {
                        if (ViewModel.DesignGroup.ContainsGroup(oTopShape.Name))
                        {
                            if (ViewModel.SelectedObjectsWithGroup.Contains(oTopShape) && !ViewModel.SelectedGroupObjects.ContainGroupSubObject(oTopShape))
                            {
                                // グループ化の配下の配置物は、マウスアップ時に個別選択に切り替える
                                m_oSelectGroupSubObject = oTopShape;
                            }
                            else
                            {
                                ViewModel.SetObjectSelection(oTopShape);
                            }
                        }
                        else
                        {
                            ViewModel.SetObjectSelection(oTopShape, true);
                        }
                    }
                }

                // 選択オブジェクトの移動動作
                if (ViewModel.AreaSelectedShapesWithGroup.HasShape)
                {
                    // Moving needs a selection that supports mouse operation and no individually
                    // selected group member. Otherwise the drag becomes a rubber band.
                    if (ViewModel.AreaSelectedShapesWithGroup.CanMouseOperation && ViewModel.SelectedGroupObjects.ContainGroupSubObject(ViewModel.SelectedObjects) == false)
                    {
                        this.MouseOpeMode = EnumMouseOpeMode.MoveReady;
                    }
                    else
                    {
                        this.MouseOpeMode = EnumMouseOpeMode.SelectingArea;
                    }
                    scvArea.CaptureMouse();
                    scvArea.Cursor = Cursors.SizeAll;
                }
            }
        }

        /// <summary>
        ///  マウスアップイベントリスナー
        /// </summary>
        private void scvArea_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var oMousePoint = e.GetPosition(this.cnvArea);
            var oBasePoint = GetBasePixelPoint(oMousePoint);
            var oDotPoint = GetDotPoint(oBasePoint);
            // Dot vector from press to release, both origin-relative. Example: press at dot
            // (10,10) and release at (25,4) give (15,-6).
            var oVector = IntPoint.Subtract(oDotPoint, GetDotPoint(m_oMouseDownBasePoint));

            // TextEditの場合は何もしない
            var oEditTextBox = GetEditingTextBox();
            // Releases over an open edit box are left to it.
            if (oEditTextBox != null && oEditTextBox.IsMouseOver)
            {
                return;
            }

            // Capture is released for every mode before the mode-specific handling.
            Mouse.Capture(null);
            scvArea.ReleaseMouseCapture();
            switch (this.MouseOpeMode)
            {

                case EnumMouseOpeMode.SelectingArea:
                    // Rubber-band release cycles the Z order if armed. If no toggle is pending, a
                    // left click with a remembered group member selects that member; otherwise
                    // shapes are selected by the rectangle.
                    if (m_bCanMoveSelectZIndex)
                    {
                        MoveSelectZIndexObject(oBasePoint);
                    }
                    else if (m_oFlipTargetObject == null)
                    {
                        if (e.ChangedButton == MouseButton.Left
                                && m_oSelectGroupSubObject != null)
                        {
                            ViewModel.SetObjectSelection(m_oSelectGroupSubObject);
                        }
                        else
                        {
                            var oSelectRect = new Rect(m_oMouseDownBasePoint, oBasePoint);
                            SelectShape(oSelectRect);
                        }
                    }
                    break;

                case EnumMouseOpeMode.Inserting:
                    // Inserts an object spanning the press and release dot points with the inverse
                    // view rotation. A new text object opens its editor immediately, and
                    // ChangeSelectObjectBar is called afterwards.
                    var oDesignObject = ViewModel.InsertShape(GetDotPoint(m_oMouseDownBasePoint), oDotPoint, GetCreationShapeRotation());
                    if (oDesignObject != null)
                    {
                        // 文字列オブジェクトの場合は、文字列編集を開始する
                        if (oDesignObject.ObjectType == EnumObjectType.Text)
                        {
                            // The new object's shape is found in the selected shapes by its data.
                            var nIndex = m_oSelectedShapes.IndexOfEqualsData(oDesignObject);
                            if (nIndex >= 0)
                            {
                                var oTextShape = m_oSelectedShapes[nIndex] as TextShape;
                                this.StartTextEditor(oTextShape);
                            }
                        }
                    }

                    // モードに応じて、基本操作を有効にするように調整
                    TELRIVIA.MLV5.MLDesign.Manager.Design.ChangeSelectObjectBar();

                    break;

                case EnumMouseOpeMode.MoveReady:
                    // A click without dragging cycles the Z order if armed, otherwise applies a
                    // remembered group-member selection.
                    if (m_bCanMoveSelectZIndex)
                    {
                        MoveSelectZIndexObject(oBasePoint);
                    }
                    else
                    {
                        if (e.ChangedButton == MouseButton.Left
                            && m_oSelectGroupSubObject != null)
                        {
                            ViewModel.SetObjectSelection(m_oSelectGroupSubObject);
                        }
                    }
                    break;

                case EnumMouseOpeMode.Moving:
                    if (m_bMouseDown)
                    {
                        // The No cursor means the target is forbidden, so the previews are
                        // discarded and nothing moves.
                        if (m_bMouseMoved)
                        {
                            // 禁止カーソル表示中は移動を取りやめる
                            if (scvArea.Cursor == Cursors.No)
                            {
                                foreach (var oAreaShape in ViewModel.AreaSelectedShapesWithGroup)
                                {
                                    oAreaShape.HideMovingAdorner();
                                }

                                //段組アドーナ削除
                                HideAreaDragginhAdorner();
                                ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
                            }
                            else if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea)
                            {
                                // > エリア外からのドラッグ＆ドロップの場合
                                var oMousePos = e.GetPosition(this.cnvArea);
                                // For drags from the out area the release point is the target. If
                                // a right-button release opened the move menu, the mode becomes
                                // MoveToDesignAreaContext so the menu handlers use the stored
                                // rectangle.
                                var oMouseBasePos = GetBasePixelPoint(oMousePos);
                                var oNewRect = new IntRect(GetDotPoint(oMouseBasePos), new IntSize());

                                MoveFromOutAreaShapesByMouse(e.ChangedButton, oNewRect);

                                // コンテキストメニューが開いた場合は、メニューの選択後に移動処理を行う
                                var oPopupMenu = barManager.TryFindResource("MoveContextMenu") as PopupMenu;
                                if (oPopupMenu != null && oPopupMenu.IsOpen)
                                {
                                    ViewModel.AreaChangeMode = EnumAreaChangeMode.MoveToDesignAreaContext;
                                    e.Handled = true;
                                }
                            }
                            else
                            {
                                // Inside the area the dot vector is applied. An open move menu
                                // defers the action to its item handlers.
                                MoveShapesByMouse(e.ChangedButton, oVector);

                                // コンテキストメニューが開いた場合は、メニューの選択後に移動処理を行う
                                var oPopupMenu = barManager.TryFindResource("MoveContextMenu") as PopupMenu;
                                if (oPopupMenu != null && oPopupMenu.IsOpen)
                                {
                                    e.Handled = true;
                                }
                            }

                            // ドラッグ操作は、移動もしくは複写であるため、選択切り替え対象を初期化する
                            m_oFlipTargetObject = null;
                            m_oSelectGroupSubObject = null;
                        }
                        else
                        {
                            // Without movement the release acts as a click for Z-order cycling.
                            MoveSelectZIndexObject(oBasePoint);
                        }
                    }
                    break;
            }

            // Unless a text editor was just opened, a pending toggle is applied while Ctrl or
            // Shift is still held, and the mode resets.
            if (MouseOpeMode != EnumMouseOpeMode.EditingText)
            {
                var modKey = ModifierKeys.Control | ModifierKeys.Shift;
                if ((Keyboard.Modifiers & modKey) != 0 && m_oFlipTargetObject != null)
                {
                    ViewModel.FlipObjectSelection(m_oFlipTargetObject);
                }
                MouseOpeMode = EnumMouseOpeMode.None;
            }

            // Per-gesture cleanup runs whatever mode was handled.
            EndEditMouseOperation(oBasePoint);
        }

        /// <summary>
        /// マウスムーブイベントリスナー
        /// </summary>
        private void scvArea_MouseMove(object sender, MouseEventArgs e)
        {
            var oMousePoint = e.GetPosition(this.cnvArea);
            var oBasePoint = GetBasePixelPoint(oMousePoint);
            // Pixel vector from the origin-relative press point. It is meaningful only during a
            // press.
            var oVector = Point.Subtract(oBasePoint, this.m_oMouseDownBasePoint);

            var bMouseMoveedExecuted = false;
            // マウスが押されていない場合は、マウス位置に応じてカーソルを変更する
            if (!m_bMouseDown)
            {
                // Hover cursor feedback is given only when no press is active.
                UpdateCursorByMovingOperation();
            }
            // エリア外からデザインエリアへドラッグしている場合は、移動中として扱う
            if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea
                && MouseOpeMode == EnumMouseOpeMode.None)
            {
                // A drag arriving from the out area has no press on this control, so press and
                // movement are set to enter Moving directly.
                m_bMouseDown = true;
                m_bMouseMoved = true;
                this.MouseOpeMode = EnumMouseOpeMode.Moving;
                
                if (!cnvArea.IsFocused)
                {
                    cnvArea.Focus();
                }
            }

            if (m_bMouseDown)
            {
                // ドラッグ操作として、矩形操作の距離を超えている、もしくは、既に距離を移動している場合に移動として解釈する
                if (this.m_bMouseMoved ||
                    Math.Abs(oVector.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(oVector.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance)
                {
                    // The threshold is the system drag distance on either axis. MoveReady becomes
                    // Moving unless the event source is a table shape on the first movement.
                    if (this.MouseOpeMode == EnumMouseOpeMode.MoveReady)
                    {
                        // 一度でもマウスが移動している、もしくは、クリック押下移動をしたテーブルでない場合は、移動として操作を解釈する
                        if (m_bMouseMoved || (e.Source is TableShape) == false)
                        {
                            this.MouseOpeMode = EnumMouseOpeMode.Moving;
                        }
                    }
                    m_bMouseMoved = true;

                    //マウスの移動量での描画
                    switch (this.MouseOpeMode)
                    {
                        case EnumMouseOpeMode.SelectingArea:
                            // Rubber-band and insert rectangles are drawn only for left-button
                            // gestures, in raw canvas coordinates.
                            if (m_eMouseDownButton != MouseButton.Left)
                            {
                                break;
                            }
                            ShowSelectingArea(new Rect(m_oMouseDownPoint, oMousePoint));
                            scvArea.Cursor = Cursors.Arrow;
                            break;

                        case EnumMouseOpeMode.Inserting:
                            if (m_eMouseDownButton != MouseButton.Left)
                            {
                                break;
                            }
                            ShowSelectingArea(new Rect(m_oMouseDownPoint, oMousePoint));
                            break;

                        // ポイントしたオブジェクトを移動
                        case EnumMouseOpeMode.Moving:
                            // Inside-area moves check whether the pointer is over the out area to
                            // switch the change mode, then preview each selected shape offset by
                            // the pixel vector.
                            if (ViewModel.AreaChangeMode == EnumAreaChangeMode.None
                                || ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
                            {
                                // > ドラッグ＆ドロップによって、エリアから出た配置物か否かを判定
                                if (Manager.Design.IsMouseOverOutArea(ViewModel.IsFrontSheet))
                                {
                                    ViewModel.AreaChangeMode = EnumAreaChangeMode.MoveToOutArea;
                                }
                                else
                                {
                                    ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
                                }


                                foreach (var oAreaShape in ViewModel.AreaSelectedShapesWithGroup)
                                {
                                    oAreaShape.ShowMovingAdorner(oVector, Scale);
                                }

                            }
                            else if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea)
                            {
                                //マウスが離された場合は終了する
                                if (Mouse.LeftButton == MouseButtonState.Released
                                    && Mouse.RightButton == MouseButtonState.Released)
                                {
                                    // Releasing both buttons during an inbound drag ends it
                                    // without a drop.
                                    EndEditDraggingArea();
                                    EndEditMouseOperation(oBasePoint);
                                    return;
                                }
                            }

                            if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToOutArea)
                            {
                                // > エリア外へ配置出来ないオブジェクトが選択されていないか
                                var nMoveCount = ViewModel.SelectedObjectsWithGroup.Count(obj => obj.ObjectType != EnumObjectType.Command || !obj.PlaceOnSheet);
                                // Only sheet-placed command objects outside any group may leave
                                // the area. Anything else shows the No cursor, which later blocks
                                // the drop.
                                if (nMoveCount > 0)
                                {
                                    scvArea.Cursor = Cursors.No;
                                }
                                // > グループ化が含まれている場合も移動不可
                                else if (ViewModel.SelectedGroupObjects.Count > 0)
                                {
                                    scvArea.Cursor = Cursors.No;
                                }
                                else
                                {
                                    scvArea.Cursor = Cursors.SizeAll;
                                }
                            }
                            else if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea)
                            {
                                // 禁止カーソル表示中は、エリア移動チェックを行わない
                                if (scvArea.Cursor == Cursors.No)
                                {
                                    // Once No is shown during an inbound drag it stays, and the
                                    // rest of this handler is skipped.
                                    return;
                                }
                                // > エリア内へ配置出来ないオブジェクトが選択されていないか
                                else if (ViewModel.SelectedObjects.Count(obj => obj.PlaceOnSheet || obj.ObjectType != EnumObjectType.Command) > 0)
                                {
                                    // Inbound drags accept only command objects not placed on the
                                    // sheet and no groups. Any other selection shows No.
                                    scvArea.Cursor = Cursors.No;
                                }
                                else if (ViewModel.SelectedGroupObjects.Count > 0)
                                {
                                    scvArea.Cursor = Cursors.No;
                                }
                                else
                                {
                                    //段数分の描画
                                    ShowDraggingDesignAreaAdorner();
                                    // Column adorners follow the mouse for accepted inbound drags.
                                    scvArea.Cursor = Cursors.SizeAll;
                                }

                            }
                            else if (LibUI.HasModifierKeys(ModifierKeys.Control))
                            {
                                // Ctrl shows the copy cursor, matching the copy that
                                // MoveShapesByMouse makes when Ctrl is held at release.
                                scvArea.Cursor = LibResource.Cursors.CopyCursor;
                            }
                            else
                            {
                                scvArea.Cursor = Cursors.SizeAll;
                            }
                            break;
                    }


                    if (this.MouseOpeMode == EnumMouseOpeMode.Moving)
                    {
                        // ステータスバーに移動範囲を通知する
                        var oHandler = this.MouseMoved;
                        if (oHandler != null)
                        {
                            // Shapes are split into SVG and non-SVG because their status
                            // rectangles are built differently.
                            var oSvgElements = new ArrayOfAreaShape();
                            var oNonSvgElements = new ArrayOfAreaShape();
                            foreach (var oAreaShape in ViewModel.AreaSelectedShapesWithGroup)
                            {
                                if (oAreaShape.ObjectData.ObjectType.Equals(EnumObjectType.Svg))
                                {
                                    oSvgElements.Add(oAreaShape);
                                }
                                else
                                {
                                    oNonSvgElements.Add(oAreaShape);
                                }
                            }

                            {
                                // Non-SVG bounds are shifted by the raw mouse movement. With none
                                // present, an inbound drag reports the mouse point as an empty
                                // rectangle.
                                var oDesignCanvasMoveRect = Rect.Empty;

                                if (oNonSvgElements.Count > 0)
                                {
                                    // 選択範囲を移動前の座標から、移動後の座標に変更する
                                    var oNonSvgElementsRect = oNonSvgElements.PixelRect;
                                    oNonSvgElementsRect.Offset(ViewModel.PixelOriginX, ViewModel.PixelOriginY);
                                    var oMovedDistance = Point.Subtract(oMousePoint, m_oMouseDownPoint);
                                    oDesignCanvasMoveRect = Rect.Offset(oNonSvgElementsRect, oMovedDistance);
                                }
                                else if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea)
                                {
                                    // エリア外からのドラッグ中はマウス位置を通知する
                                    oDesignCanvasMoveRect = new Rect(oMousePoint.X, oMousePoint.Y, 0,0);
                                }

                                // SVG shapes add a rectangle keeping their original X and width
                                // but taking the moved Y and height.
                                if (oSvgElements.Count > 0)
                                {
                                    // 選択範囲を移動前の座標から、移動後の座標に変更する
                                    var oNonSvgElementsRect = oSvgElements.PixelRect;
                                    oNonSvgElementsRect.Offset(ViewModel.PixelOriginX, ViewModel.PixelOriginY);
                                    var oMovedDistance = Point.Subtract(oMousePoint, m_oMouseDownPoint);
                                    var oSvgMoveRect = Rect.Offset(oNonSvgElementsRect, oMovedDistance);

                                    oDesignCanvasMoveRect.Union(new Rect(oNonSvgElementsRect.X, oSvgMoveRect.Y, oNonSvgElementsRect.Width, oSvgMoveRect.Height));
                                }


                                // Mapped to control coordinates like the resize rectangle. The dot
                                // point comes from the moved top-left corner.
                                var oCanvasMoveRect = new Rect(cnvArea.LayoutTransform.Transform(oDesignCanvasMoveRect.Location),
                                                                cnvArea.LayoutTransform.Transform(oDesignCanvasMoveRect.BottomRight));
                                oCanvasMoveRect.Offset(GetScrollPositionOffset());
                                var oDotPoint = GetBaseDotPoint(oDesignCanvasMoveRect.Location);
                                oHandler(this, new DesignCanvasMouseMoved(oCanvasMoveRect, oDotPoint));
                            }
                        }

                        bMouseMoveedExecuted = true;
                    }
                }
            }

            if (bMouseMoveedExecuted == false)
            {
                // Otherwise the plain mouse position is reported.
                ShowMousePostion(e.GetPosition(this.cnvArea));
            }

            // Every mouse move is marked handled here.
            e.Handled = true;
        }

        /// <summary>
        /// プレビューキーダウンイベントリスナー
        /// </summary>
        private void scvArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // During a move, Ctrl swaps between copy and move cursors as it is pressed or
            // released, unless No is shown.
            switch (this.MouseOpeMode)
            {
                case EnumMouseOpeMode.Moving:
                    if (scvArea.Cursor == Cursors.No)
                    {
                        break;
                    }
                    if (LibUI.HasModifierKeys(ModifierKeys.Control))
                    {
                        scvArea.Cursor = LibResource.Cursors.CopyCursor;
                    }
                    else
                    {
                        scvArea.Cursor = Cursors.SizeAll;
                    }
                    break;

                case EnumMouseOpeMode.EditingText:
                    // 文字列変更テキストボックス
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// プレビューキーアップイベントリスナー
        /// </summary>
        private void scvArea_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Ctrl during a move restores the move cursor; a shown No cursor is kept.
            if (this.MouseOpeMode == EnumMouseOpeMode.Moving)
            {
                if (scvArea.Cursor == Cursors.No)
                {
                    return;
                }
                if (LibUI.HasModifierKeys(ModifierKeys.Control))
                {
                    scvArea.Cursor = LibResource.Cursors.CopyCursor;
                }
                else
                {
                    scvArea.Cursor = Cursors.SizeAll;
                }
            }
        }
        #endregion // scrollViewer

        #region "Drawing area event handler"
        /// <summary>
        /// ラベルデザイン上にマウスが移動した場合イベントリスナ
        /// </summary>
        private void cnvArea_MouseEnter(object sender, MouseEventArgs e)
        {
            // フォーカスの切れたコントロールにフォーカスを当てる
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.MouseClickMode != EnumMouseClickMode.Select)
            {
                // 編集可能な文字列変更テキストボックスが起動中の場合は、文字列変更テキストボックスにフォーカスをあてたままにするため、フォーカスは当てない
                if (MouseOpeMode == EnumMouseOpeMode.EditingText)
                {
                    return;
                }
                // In insert modes the canvas takes focus on hover, so keys reach
                // cnvArea_PreviewKeyDown without a click, unless a text editor is open.
                if (!cnvArea.IsFocused)
                {
                    cnvArea.Focus();
                }
            }
        }

        /// <summary>
        /// ラベルデザイン上にマウスホイールが動いた際イベントリスナ
        /// </summary>
        private void cnvArea_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (LibUI.HasModifierKeys(ModifierKeys.Control))
            {
                // Ctrl+wheel zooms through the display settings, in on positive delta and out
                // otherwise. Handled keeps the ScrollViewer from scrolling as well.
                if (e.Delta > 0)
                {
                    ViewModel.DisplaySettings.ZoomUp();
                }
                else
                {
                    ViewModel.DisplaySettings.ZoomDown();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// ラベルデザイン上にキーダウンイベントを処理するイベントリスナ
        /// </summary>
        private void cnvArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Becomes true when a key completes or cancels the gesture, triggering the common
            // reset below.
            var bKeyHandled = false;

            // Keys finish the current gesture at the current mouse position.
            var oMouseCurrentPoint = Mouse.GetPosition(cnvArea);
            switch (MouseOpeMode)
            {
                // 矩形操作中
                case EnumMouseOpeMode.SelectingArea:
                    switch (e.Key)
                    {
                        // 確定
                        case Key.Enter:
                            // Enter selects by the rectangle from the press point to the current
                            // origin-relative point.
                            var oCurrentRect = new Rect(m_oMouseDownBasePoint, GetBasePixelPoint(oMouseCurrentPoint));
                            SelectShape(oCurrentRect);
                            bKeyHandled = true;
                            break;

                        // 無効
                        case Key.Escape:
                            bKeyHandled = true;
                            break;
                    }
                    break;

                // 挿入中
                case EnumMouseOpeMode.Inserting:
                    switch (e.Key)
                    {
                        // 新規オブジェクト配置
                        case Key.Enter:

                            // Enter inserts between the press point and the current mouse point,
                            // then opens the editor for a text object.
                            var oDesignObjNew = ViewModel.InsertShape(GetDotPoint(m_oMouseDownBasePoint), GetBaseDotPoint(oMouseCurrentPoint), GetCreationShapeRotation());
                            if (oDesignObjNew != null)
                            {
                                // 文字列オブジェクトの場合は、文字列編集を開始する
                                var oShapeNew = m_oSelectedShapes.GetShapeEqualsData(oDesignObjNew) as TextShape;
                                if (oShapeNew != null)
                                {
                                    StartTextEditor(oShapeNew);
                                }
                            }

                            // モードに応じて、基本操作を有効にするように調整
                            TELRIVIA.MLV5.MLDesign.Manager.Design.ChangeSelectObjectBar();

                            bKeyHandled = true;
                            break;

                        // 選択解除
                        case Key.Escape:
                            // Escape during insertion clears the selected objects.
                            ViewModel.SelectedObjects.Clear();

                            // モードに応じて、基本操作を有効にするように調整
                            TELRIVIA.MLV5.MLDesign.Manager.Design.ChangeSelectObjectBar();

                            bKeyHandled = true;
                            break;
                    }
                    break;

                // 移動準備中
                case EnumMouseOpeMode.MoveReady:
                    switch (e.Key)
                    {
                        // Return or Escape before a drag starts only hides the previews.
                        case Key.Return:
                        case Key.Escape:
                            //アドーナを非表示にする
                            HideMovingArea();
                            bKeyHandled = true;
                            break;
                    }
                    break;

                // 移動中
                case EnumMouseOpeMode.Moving:
                    switch (e.Key)
                    {
                        // 確定
                        case Key.Enter:
                            // Enter while No is shown discards the previews without moving
                            // anything.
                            if (scvArea.Cursor == Cursors.No)
                            {
                                //禁止カーソル表示中は、移動アドーナを消去する
                                foreach (var oAreaShape in ViewModel.AreaSelectedShapesWithGroup)
                                {
                                    oAreaShape.HideMovingAdorner();
                                }

                                //段組アドーナ削除
                                HideAreaDragginhAdorner();
                            }
                            else if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignArea)
                            {
                                // エリア内へ移動する時（段組ドラッグ＆ドロップ）の処理
                                // マウスから座標情報を取得
                                var oMousePos = GetBasePixelPoint(oMouseCurrentPoint);
                                // An inbound drag drops at the current mouse point, converted to
                                // dots.
                                var oNewRect = new IntRect(GetDotPoint(oMousePos), new IntSize());
                                MoveFromOutAreaShapesByMouse(m_eMouseDownButton, oNewRect);

                                //段組アドーナ削除
                                HideAreaDragginhAdorner();
                            }
                            else
                            {
                                // マウスから座標情報を取得
                                var oVector = IntPoint.Subtract(GetBaseDotPoint(oMouseCurrentPoint), GetDotPoint(m_oMouseDownBasePoint));
                                // GetBaseDotPoint on the raw point equals GetDotPoint of the
                                // origin-relative point, so this vector matches the one mouse up
                                // would compute.
                                MoveShapesByMouse(m_eMouseDownButton, oVector);
                            }

                            bKeyHandled = true;
                            break;

                        // 無効
                        case Key.Escape:
                            // Escape discards the previews and the move.
                            bKeyHandled = true;

                            HideMovingArea();
                            break;
                    }
                    break;

                // その他
                default:
                    // In any other mode a key press clears the pending press, so a later mouse
                    // move is not read as a drag.
                    m_bMouseDown = false;
                    m_bMouseMoved = false;
                    break;
            }

            // A handled key ends the gesture as a mouse up would: both modes reset, the event is
            // consumed and cleanup runs.
            if (bKeyHandled)
            {
                this.MouseOpeMode = EnumMouseOpeMode.None;
                ViewModel.AreaChangeMode = EnumAreaChangeMode.None;
                e.Handled = true;
                EndEditMouseOperation(oMouseCurrentPoint);
            }
        }

        /// <summary>
        /// エリアチェンジイベントリスナ
        /// </summary>
        private void cnvArea_ShapesChanged(object sender, EventArgs e)
        {
            UpdateArea();
        }

        /// <summary>
        /// シートチェンジンイベントリスナ
        /// </summary>
        private void cnvArea_SheetChanged(object sender, EventArgs e)
        {
            // 起動済みかを確認
            if (!m_bIsStartUp)
            {
                // Ignored until the first activation has run layout.
                return;
            }

            UpdateArea();
        }

        /// <summary>
        /// ラベルデザインエリアサイズチェンジイベントリスナ
        /// </summary>
        private void cnvArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 枠外に図形がある場合キーボードで最初にキーをおした処理がおかしいのでその時にスクロールバーを調整する(新規追加した図形への対応として最初の１回目の移動時に画面外になった時)
            if ((e.WidthChanged && e.PreviousSize.Width < e.NewSize.Width) || (e.HeightChanged && e.PreviousSize.Height < e.NewSize.Height))
            {
                // When the canvas grows while an arrow key is held, the view scrolls to the
                // matching edge so a shape pushed past it stays in view.
                if (Keyboard.IsKeyDown(Key.Right))
                {
                    scvArea.ScrollToRightEnd();
                }
                else if (Keyboard.IsKeyDown(Key.Left))
                {
                    scvArea.ScrollToLeftEnd();
                }
                else if (Keyboard.IsKeyDown(Key.Down))
                {
                    scvArea.ScrollToBottom();
                }
                else if (Keyboard.IsKeyDown(Key.Up))
                {
                    scvArea.ScrollToTop();
                }
            }
        }

        /// <summary>
        /// ラベル、シェイプコンテキストメニュー表示前のチェック
        /// </summary>
        private void MainContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Nothing is checked without a view model or a selection list.
            if (ViewModel == null || ViewModel.AreaSelectedShapes == null)
            {
                return;
            }

            // When another menu is currently attached to the canvas, opening the main menu is
            // cancelled.
            if (BarManager.GetDXContextMenu(cnvArea) != null && !BarManager.GetDXContextMenu(cnvArea).Equals(barManager.TryFindResource("MainContextMenu") as PopupMenu))
            {
                e.Cancel = true;
                return;
            }

            // 表シェイプが１つだけ選択されている場合のみ、表編集メニューを検討する
            if (ViewModel.AreaSelectedShapes.Count != 1 || !(ViewModel.AreaSelectedShapes[0] is TableShape))
            {
                return;
            }

            // A single selected table that can merge or split cells opens the table menu at the
            // mouse point instead. TableContextMenu_Closed attaches the main menu again.
            var oTable = ViewModel.AreaSelectedShapes[0] as TableShape;

            if (oTable.CanCombine || oTable.CanSplit)
            {
                // 結合／分割操作を選択できる表編集メニューを表示する
                var oTableContextMenu = barManager.TryFindResource("TableEditContextMenu") as PopupMenu;
                if (oTableContextMenu != null)
                {
                    // デザインキャンバスのコンテキストメニューは表示しない
                    e.Cancel = true;

                    BarManager.SetDXContextMenu(cnvArea, oTableContextMenu);

                    var oMousePostion = Mouse.GetPosition(cnvArea);
                    oTableContextMenu.HorizontalOffset = oMousePostion.X;

                    // Popupメニューが、座標を取得しても、Yを差し引いた分移動して表示される不具合対応
                    oTableContextMenu.VerticalOffset = oMousePostion.Y - cnvArea.ActualHeight;

                    oTableContextMenu.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// ラベル、シェイプコンテキストメニュー表示時のマウスのポイント位置を保存しておく
        /// </summary>
        private void MainContextMenu_Opened(object sender, EventArgs e)
        {
            // Stored in origin-relative dots, so PasteHereExecuted can place items there directly.
            m_oDesignContextMenuPoint = GetBaseDotPoint(Mouse.GetPosition(cnvArea));
        }
        #endregion

        #region "Sub scrollViewer context menu events"
        /// <summary>
        /// マウスをドロップした分に合わせ、選択オブジェクトを移動するイベントリスナー
        /// </summary>
        private void MoveHere_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            // 段組ドラッグ＆ドロップの場合
            if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignAreaContext)
            {
                // The mode set at mouse up decides whether the stored out-area rectangle or the
                // stored vector applies.
                ViewModel.MoveOutAreaSelectedShapes(m_oMovingFromOutAreaRect);
            }
            else
            {
                ViewModel.MoveAreaSelectedShapes(m_oMovingVector);
            }

            // Both resets run, so drag and mouse state are clean after a menu choice.
            EndEditDraggingArea();
            EndEditMouseOperation(Mouse.GetPosition(cnvArea));
        }

        /// <summary>
        /// マウスをドロップした分に合わせ、選択オブジェクトを複製するイベントリスナー
        /// </summary>
        private void CopyHere_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Same choice as MoveHere_ItemClick, but the selection is copied instead of moved.
            this.CloseContextMenu();
            // 段組ドラッグ＆ドロップの場合
            if (ViewModel.AreaChangeMode == EnumAreaChangeMode.MoveToDesignAreaContext)
            {
                ViewModel.CopyOutAreaSelectedShapes(m_oMovingFromOutAreaRect);
            }
            else
            {
                ViewModel.CopyAreaSelectedShapes(m_oMovingVector);
            }

            EndEditDraggingArea();
            EndEditMouseOperation(Mouse.GetPosition(cnvArea));
        }

        /// <summary>
        /// 移動のキャンセルイベントリスナー
        /// </summary>
        private void Cancel_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Cancelling hides the previews of the selected shapes and resets drag and mouse state
            // without moving anything.
            this.CloseContextMenu();

            // 選択オブジェクトの移動アドーナを非表示
            foreach (var oAreaShape in ViewModel.AreaSelectedShapesWithGroup)
            {
                oAreaShape.HideMovingAdorner();
            }

            EndEditDraggingArea();
            EndEditMouseOperation(Mouse.GetPosition(cnvArea));
        }

        /// <summary>
        /// メニュー項目クリック時にメニューを閉じる
        /// </summary>
        private void BarItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
        }
        #endregion

        #region "Main operation events"
        /// <summary>
        /// 文字列の編集を行うための文字エリアを表示
        /// </summary>
        public void TextEditStartCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses the first selected shape. CanExecute allows this only while idle with exactly
            // one text shape selected.
            var oTextShape = m_oSelectedShapes[0] as TextShape;
            if (oTextShape != null)
            {
                StartTextEditor(oTextShape);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 文字列の編集が可能なシェイプが選択されているか条件判定
        /// </summary>
        public void TextEditStartCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while idle, with exactly one selected shape that is a text shape.
            switch (MouseOpeMode)
            {
                case EnumMouseOpeMode.None:
                    // 選択アイテム数チェック
                    if (m_oSelectedShapes.Count != 1)
                    {
                        return;
                    }
                    // 選択シェイプチェック
                    if (!(m_oSelectedShapes[0] is TextShape))
                    {
                        return;
                    }
                    e.CanExecute = true;
                    break;
            }
        }

        /// <summary>
        /// オブジェクト追加コマンドの実行可否を判定する
        /// </summary>
        private void CreateObjectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled, so a missing or wrong parameter type stays disabled.
            e.CanExecute = false;

            if (!(e.Parameter is EnumObjectType))
            {
                return;
            }
            // Relies on the enum order: every value after Graphic except Command is rejected.
            var eObjectType = (EnumObjectType)e.Parameter;

            // 文字列・バーコード・二次元コード・部材画像・画像・コマンド以外は追加できない
            if (eObjectType > EnumObjectType.Graphic && eObjectType != EnumObjectType.Command)
            {
                return;
            }

            e.CanExecute = true;
        }

        private void CreateObjectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Builds an object of the chosen type from the variable and the drop rectangle saved
            // by the Shift drop, using the inverse view rotation.
            ViewModel.SetVariableToNewObject(m_oVariableDragDrop, m_oDropRect, GetCreationShapeRotation(), (EnumObjectType)e.Parameter);
        }
        #endregion

        /// <summary>
        /// コンテキストメニューが閉じたイベントリスナー
        /// </summary>
        private void CreateContextMenu_Closed(object sender, EventArgs e)
        {
            // The main menu is attached again, so later right-clicks show it.
            var oContextMenu = barManager.TryFindResource("MainContextMenu") as PopupMenu;
            if (oContextMenu != null)
            {
                BarManager.SetDXContextMenu(cnvArea, oContextMenu);
            }
        }

        /// <summary>
        /// コンテキストメニューが閉じたイベントリスナー
        /// </summary>
        private void MoveContextMenu_Closed(object sender, EventArgs e)
        {
            // Closing the move menu by any route also clears the moving previews.
            HideMovingArea();
            var oContextMenu = barManager.TryFindResource("MainContextMenu") as PopupMenu;
            if (oContextMenu != null)
            {
                BarManager.SetDXContextMenu(cnvArea, oContextMenu);
            }
        }

        /// <summary>
        /// コンテキストメニューが閉じたイベントリスナー
        /// </summary>
        private void TableContextMenu_Closed(object sender, EventArgs e)
        {
            // The main menu is attached again after the table menu closes.
            var oContextMenu = barManager.TryFindResource("MainContextMenu") as PopupMenu;
            if (oContextMenu != null)
            {
                BarManager.SetDXContextMenu(cnvArea, oContextMenu);
            }
        }

        #region "Creating an object operation by drag dialog"
        /// <summary>
        /// インサートからの文字列オブジェクト追加
        /// </summary>
        private void BarItemString_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            // Each item closes the menus and raises CreateObjectCommand with its object type,
            // targeted at this control so its command bindings handle it.
            CreateObjectCommand.Execute(EnumObjectType.Text, this);
        }

        /// <summary>
        /// インサートからのバーコードオブジェクト追加
        /// </summary>
        private void BarItemBarcode_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            CreateObjectCommand.Execute(EnumObjectType.Barcode, this);
        }

        /// <summary>
        /// インサートからの二次元シンボルオブジェクト追加
        /// </summary>
        private void BarItem2Dcode_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            CreateObjectCommand.Execute(EnumObjectType.TwoDimensionCode, this);
        }

        /// <summary>
        /// インサートからの部材画像オブジェクト追加
        /// </summary>
        private void BarItemGrpSymbol_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            CreateObjectCommand.Execute(EnumObjectType.CompositeSymbol, this);
        }

        /// <summary>
        /// インサートからの画像オブジェクト追加
        /// </summary>
        private void BarItemGraphic_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            CreateObjectCommand.Execute(EnumObjectType.Graphic, this);
        }

        /// <summary>
        /// インサートからのコマンドオブジェクト追加
        /// </summary>
        private void BarItemCommand_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CloseContextMenu();
            CreateObjectCommand.Execute(EnumObjectType.Command, this);
        }
        #endregion

        #region シェイプ再生成時のリサイズ情報取得

        /// <summary>
        /// リサイズ中の範囲をステータスバーに通知する
        /// </summary>
        private void cnvArea_AreaResizing(object sender, AreaShapeBase.ResizingEventArgs e)
        {
            var oHandler = this.MouseMoved;
            if (oHandler == null)
            {
                return;
            }

            // Same conversion as in Shape_Resizing; the dot point is the mouse position relative
            // to the sheet origin.
            var oPixelRect = Rect.Offset(e.ResizingRect, ViewModel.PixelOriginX, ViewModel.PixelOriginY);
            var oCanvasPixelRect = new Rect(cnvArea.LayoutTransform.Transform(oPixelRect.Location),
                                            cnvArea.LayoutTransform.Transform(oPixelRect.BottomRight));
            oCanvasPixelRect.Offset(GetScrollPositionOffset());
            var oDotPoint = GetBaseDotPoint(Mouse.GetPosition(this.cnvArea));
            oHandler(this, new DesignCanvasMouseMoved(oCanvasPixelRect, oDotPoint));
        }
        #endregion

        /// <summary>
        /// ビューモデルイベントリスナー
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignored until the first activation has run layout.
            if (!m_bIsStartUp)
            {
                return;
            }

            // 編集中であれば抜ける
            if (ViewModel.EditingObjects)
            {
                return;
            }

            // Rotation redoes layout, the selection adorners and the scroll position.
            // EditingObjects arrives here only once it is false again, since the guard above skips
            // it while true, so deferred adorners are drawn then.
            switch (e.PropertyName)
            {
                // ラベルデザインエリアの表示角度を変更する
                case "Rotation":
                    UpdateArea();
                    this.ShowShapesSelected();

                    // ビューポータルの表示する位置を変更する
                    RefreshScrollBar();
                    break;

                // 編集状態が変わったため、アドーナ表示を最新化
                case "EditingObjects":
                    RefreshGroupingAdorner();
                    this.ShowShapesSelected();
                    break;
            }
        }

        /// <summary>
        /// プリンタ変更イベントリスナー
        /// </summary>
        private void ViewModel_PrinterChanged(object sender, EventArgs e)
        {
            // 編集中は更新しない
            if (ViewModel.EditingObjects)
            {
                // Skipped during a batch edit.
                return;
            }

            // A printer change recomputes layout outside batch edits.
            UpdateArea();
        }
    }
}
