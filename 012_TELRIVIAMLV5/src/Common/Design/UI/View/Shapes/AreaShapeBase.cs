/*
 * Base WPF control for rectangular design objects on a label layout, keeping a dot-unit model in
 * ObjectData and a pixel view through m_oViewModel conversions. Rotation comes in quarter steps:
 * the print origin plus the unrotated width and height are mapped to axis-aligned rectangles, and
 * a transform group of origin translation, rotation translation and rotation draws the element.
 * Data_PropertyChanged is the hub: X, Y, size and rotation changes push values to the view model,
 * recompute transforms and raise AreaChanged. Adorners are added to and removed from the
 * AdornerLayer, with flags tracking them, and GetOverlayClip scans m_oViewModel.AreaShapes to
 * build reverse, red and margin clips for overlay checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Effects;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    ///<summary>
    ///エリア系オブジェクトの基底クラス
    ///</summary>
    [ContentProperty("ShapeContents")]
    public class AreaShapeBase : ShapeBase, IShapeAdornerTarget, IDisposable
    {
        ///<summary>
        ///実線アダーナ位置移動による変更の通知パラメータ
        ///</summary>
        public class ResizingEventArgs : EventArgs
        {
            /// <summary>
            /// Pixel rectangle handed to Resizing subscribers; SelectedAdornerResizing fills it
            /// with the adorner's rectangle shifted by PixelX and PixelY, so it is in canvas pixels
            /// rather than in the shape's local frame.
            /// </summary>
            private System.Windows.Rect m_oResizingRect;

            /// <summary>変更位置ピクセル矩形を初期化します</summary>
            public ResizingEventArgs(Rect oResizingRect)
            {
                // Rect is a value type, so the arguments keep their own copy and later edits by
                // the raiser do not reach handlers.
                m_oResizingRect = oResizingRect;
            }

            /// <summary>変更位置ピクセル矩形を取得します</summary>
            public System.Windows.Rect ResizingRect
            {
                get { return m_oResizingRect; }
            }
        }

        /// <summary>オーバーレイ検証時のオブジェクト領域形状</summary>
        public enum EnumEffectType
        {
            ///<summary>標準色</summary>
            None,
            ///<summary>交差エリア</summary>
            Reverse,
            ///<summary>印字色を赤に変更</summary>
            Red
        }


        /// <summary>
        /// The 'grdShapes' grid found in the template; ShapeContents exposes its children, and the
        /// red, error and black-white overlays paint it through a VisualBrush, so it must exist
        /// before any overlay is shown.
        /// </summary>
        private System.Windows.Controls.Grid m_oShapeGrid;
        /// <summary>赤ハイライトのレンダリング先オブジェクト</summary>
        protected System.Windows.Shapes.Rectangle m_oRedOverlayShape;
        /// <summary>赤ハイライトのレンダリング先オブジェクト</summary>
        protected System.Windows.Shapes.Rectangle m_oRedErrorOverlayShape;
        /// <summary>
        /// Created lazily by ShowBlackWhiteOverlay and added to ShapeContents; null means no
        /// reverse overlay is currently shown, and HideBlackWhiteOverlay relies on that to decide
        /// whether to remove it.
        /// </summary>
        private System.Windows.Shapes.Rectangle m_oBlackWhiteOverlayShape;
        /// <summary>反転表示レンダリング先の背面形状オブジェクト</summary>
        protected AreaShapeBase m_oBlackWhiteShape;
        /// <summary>
        /// Set to true by Place and InitializeOverlay; this class never sets it back to false.
        /// Exposed to subclasses through IsPlaced.
        /// </summary>
        private bool m_bPlaced;
        /// <summary>
        /// Handle kind remembered for the selection adorner; the ResizeHandle setter and
        /// ChangeSelectedHandleAdorner push it to the adorner only while it is attached.
        /// </summary>
        private EnumResizeHandle m_eResizeHandle;
        /// <summary>
        /// True once ShowSelectedAdorner has run, even when no adorner layer was found, and false
        /// after HideSelectedAdorner. IsSelected, IsHandleMouseOver and the tag-widened hit
        /// rectangle all read it.
        /// </summary>
        private bool m_bAddSelectedAdorner;
        /// <summary>
        /// Unlike the selection flag, this becomes true only when the moving adorner was actually
        /// added to a layer.
        /// </summary>
        private bool m_bAddMovingAdorner;
        /// <summary>
        /// Tracks whether the relative position adorner is in the layer;
        /// ShowRelativePositionGeometryAdorner adds it only on the first call and
        /// HideRelativePositionGeometryAdorner clears it.
        /// </summary>
        private bool m_bAddRelativePositionGeometryAdorner;
        /// <summary>
        /// Created in the full constructor only when the object view model is in edit mode; outside
        /// edit mode it stays null.
        /// </summary>
        private FrameAdorner m_oMovingAdorner;
        /// <summary>
        /// Created on Loaded or in RefreshDisplaySetting when object names are to be shown, and
        /// removed on Unloaded; IsHitTest treats the mouse over it as a hit on the shape.
        /// </summary>
        private ObjectNameAdorner m_oNameAdorner;
        /// <summary>
        /// Like the moving adorner, created only in edit mode by the full constructor.
        /// </summary>
        private RelativePositionGeometryAdorner m_oRelativePositionGeometryAdorner;
        /// <summary>
        /// Replaced on every DisplayColorObjectStatus call that shows a status frame: the old one
        /// is removed from the layer before a new one is built.
        /// </summary>
        private ObjectStatusAdorner m_oObjectStatusAdorner;
        /// <summary>
        /// First child of the render transform group. Place sets it to the negated canvas origin
        /// and AlignCanvasOriginPoint to the point as given.
        /// </summary>
        private TranslateTransform m_oTranslateOrigin;
        /// <summary>各回転で移動する距離</summary>
        protected TranslateTransform m_oTranslateRotate;
        /// <summary>
        /// Last child of the render transform group, so it rotates the element after both
        /// translations; its centre must be recomputed whenever either translation or the pixel
        /// size changes.
        /// </summary>
        private RotateTransform m_oRotate;
        /// <summary>
        /// Cached rotation returned by the Rotation getter. The setter writes ObjectData.Rotation
        /// instead, and this cache changes only inside Rotate(EnumRotation), called from
        /// Data_PropertyChanged, so until that notification arrives the getter still reports the
        /// old value.
        /// </summary>
        private EnumRotation m_eRotation;
        /// <summary>回転中か</summary>
        protected bool m_bRotating;
        /// <summary>印字原点回転中か</summary>
        private bool m_bIsPointRotaion0;
        /// <summary>印字原点位置</summary>
        private IntPoint m_oPointRotation0;

        /// <summary>オーバーレイ検証時の形状</summary>
        protected EnumEffectType m_oEffectType;
        /// <summary>反転表示を実施するシェイプオブジェクト</summary>
        protected ReverseShapeContent m_oReverseShape;

        /// <summary>オーバーレイエラー時のエラーメッセージ</summary>
        protected string ERROR_COLOR_OVERLAY;

        // 手前の反転オブジェクトのプレビュー結果を結果内容を保持
        private List<AreaShapeBase> m_oPreviouseIntersectBackObjects = null;
        // 奥の反転オブジェクトのプレビュー結果を結果内容を保持
        private List<AreaShapeBase> m_oPreviouseIntersectFrontObjects = null;


        /// <summary>印刷エラー時の例外</summary>
        protected Exception m_oRenderException;



        /// <summary>
        ///エリア系オブジェクトの形状が変更されたときに発生するイベントハンドラ。
        ///</summary>
        public event EventHandler AreaChanged;
        /// <summary>
        ///実線アダーナ位置移動時に発生するイベントハンドラ。
        ///</summary>
        public event EventHandler<ResizingEventArgs> Resizing;

        /// <summary>
        ///エリア系オブジェクトの新しいインスタンスを初期化します。
        ///</summary>
        public AreaShapeBase()
        {
            // Only the template is built here; the transforms, adorners and event handlers are set
            // up by the other constructor, so Place, Rotate and UpdateWidthHeight depend on that
            // one having been used.
            Initialize();
        }


        /// <summary>
        ///エリア系オブジェクトの新しいインスタンスを初期化します。
        ///</summary>
        /// <param name="eShapeType">形状の種類を表す値</param>
        /// <param name="oObjectViewModel">オブジェクトデータを表すビューモデル</param>
        /// <param name="oViewModel">印刷設定データを表すビューモデル</param>
        /// <param name="oEffectType">オーバーレイ検証時の形状</param>
        public AreaShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel, EnumEffectType oEffectType = EnumEffectType.None)
            : base(eShapeType, oObjectViewModel, oViewModel)
        {
            // Rotate(EnumRotation) moves the data and the render transform only when this is None;
            // other effect types only update the cached rotation.
            m_oEffectType = oEffectType;

            // ObjectData can be null, for example for a definition file, in which case the cached
            // rotation keeps its default and UpdateRect returns early.
            if (ObjectData != null)
            {
                // The Rotation getter reads this cache rather than the data, so it has to be
                // seeded from the data before any geometry is computed.
                m_eRotation = ObjectData.Rotation;
            }
            m_bRotating = false;
            m_bIsPointRotaion0 = false;
            // CanMoveY starts true while CanMoveX is left at false, so Move, MoveLeft and
            // MoveRight ignore horizontal steps unless a subclass enables X movement.
            CanMoveY = true;

            // Must run before UpdateRect and the overlay code, which use ShapeContents and the
            // overlay rectangles taken from the template.
            Initialize();

            // 位置サイズを更新
            UpdateRect();

            // The moving and relative position adorners exist only in edit mode; in print or
            // preview use these fields stay null.
            if (oObjectViewModel.IsEditMode)
            {
                m_oMovingAdorner = new FrameAdorner(this, EnumFrameAdorner.Moving);
                m_oRelativePositionGeometryAdorner = new RelativePositionGeometryAdorner(this);
            }

            // 回転描画を行うため以下のTransformGroupを作成して、回転を行います。
            // Line図形の位置を描画エリア内に変更する為 「m_oTranslateOrigin」　をGroupに追加しました
            TransformGroup oRenderTransformGroup = new TransformGroup();
            // Children of a TransformGroup apply in order: the origin shift first, then the
            // per-rotation shift, then the rotation itself. That order is why every centre
            // calculation adds both translations to half the pixel size.
            m_oTranslateOrigin = new TranslateTransform();
            oRenderTransformGroup.Children.Add(m_oTranslateOrigin);
            m_oTranslateRotate = new TranslateTransform();
            oRenderTransformGroup.Children.Add(m_oTranslateRotate);
            // Angle and centre are left at zero here; Place, Resize, UpdateWidthHeight and
            // Rotate(EnumRotation) fill them in.
            m_oRotate = new RotateTransform();
            oRenderTransformGroup.Children.Add(m_oRotate);
            // Installing the group as RenderTransform moves only the drawing, not the layout slot,
            // so layout still uses the unrotated Width and Height.
            this.RenderTransform = oRenderTransformGroup;

            // イベントハンドラ登録
            this.Loaded += new RoutedEventHandler(AreaShapeBase_Loaded);
            // The Unloaded handler removes the name adorner so that a later Loaded or
            // RefreshDisplaySetting can add a fresh one.
            this.Unloaded += new RoutedEventHandler(AreaShapeBase_Unloaded);

            // Focusable lets the shape take keyboard focus, and a null FocusVisualStyle removes
            // the dashed WPF focus rectangle; selection is shown by the adorners instead.
            this.Focusable = true;
            this.FocusVisualStyle = null;


            // エラーメッセージの取得
            ERROR_COLOR_OVERLAY = GetString("ErrorTip.InvalidObjectOverlay");
        }


        /// <summary>描画オブジェクトを取得します</summary>
        public virtual UIElementCollection ShapeContents
        {
            // ShapeContents is the ContentProperty, so child elements declared in XAML land inside
            // the 'grdShapes' grid rather than replacing the template.
            get { return m_oShapeGrid.Children; }
        }

        /// <summary>形状が描画する DrawingGroup を取得します</summary>
        public virtual DrawingGroup DrawGroup
        {
            // GetOverlayClip uses the full pixel size as the base area when this is null, and the
            // group's Bounds when a subclass returns a drawing.
            get { return null; }
        }

        /// <summary>反転表示レンダリング先の背面形状オブジェクトを取得します</summary>
        public AreaShapeBase BlackWhiteShape
        {
            // The back-side shape is disposed and released by Dispose; callers must not keep using
            // it after that.
            get { return m_oBlackWhiteShape; }
        }


        ///<summary>
        ///1ドット単位のX方向座標を取得します。
        ///</summary>
        public virtual int DotX
        {
            // DotX is the print origin, which is the leftmost point only at Rotation0 and
            // Rotation90; DotLeft gives the true left edge for each rotation.
            get { return ObjectData.X; }
        }

        ///<summary>
        ///1ドット単位のX方向先頭座標からのオフセット量を取得します。
        ///</summary>
        public virtual int DotXOffset
        {
            // Zero here; Rotate(EnumRotation) adds this offset to the new origin with signs
            // swapped per rotation, so subclasses with an inset drawing origin can override it.
            get { return 0; }
        }

        ///<summary>
        ///1ドット単位のY方向座標を取得します。
        ///</summary>
        public virtual int DotY
        {
            get { return ObjectData.Y; }
        }

        ///<summary>
        ///1ドット単位のY方向先頭座標からのオフセット量を取得します。
        ///</summary>
        public virtual int DotYOffset
        {
            get { return 0; }
        }

        /// <summary>
        ///1ドット単位のX方向とY方向の座標オフセット量を初期化した IntPoint 構造体にする値を取得または設定します。
        ///</summary>
        public IntPoint DotLocation
        {
            // The getter goes through the virtual DotX and DotY, while the setter writes
            // ObjectData.Location directly, so an override that adds an offset is not undone on
            // set.
            get { return new IntPoint(DotX, DotY); }
            set { ObjectData.Location = value; }
        }
        ///<summary>
        ///1ドット単位の幅(X方向)を取得または設定します。
        ///</summary>
        public int DotWidth
        {
            get 
            {
                // Width before rotation; at Rotation90 and Rotation270 it runs vertically on the
                // page, which is why DotRect swaps it with the height.
                return ObjectData.AreaShapeWidth;
            }
            set 
            {
                ObjectData.AreaShapeWidth = value;
            }
        }
        ///<summary>
        ///1ドット単位の高さ(Y方向)を取得または設定します。
        ///</summary>
        public int DotHeight
        {
            get 
            {
                return ObjectData.AreaShapeHeight;
            }
            set 
            {
                ObjectData.AreaShapeHeight = value;
            }
        }

        /// <summary>
        ///1ドット単位の高さと幅の両方を初期化した IntSize 構造体の値を取得または設定します。
        ///</summary>
        public IntSize DotSize
        {
            // Built from DotWidth and DotHeight, so it is the unrotated size, not the size of
            // DotRect.
            get { return new IntSize(DotWidth, DotHeight); }
            set { ObjectData.AreaShapeSize = value; }
        }

        /// <summary>
        ///1ドット単位の左隅端の点座標、高さ、幅を初期化した IntRect 構造体の値を取得または設定します。
        ///</summary>
        public IntRect DotRect
        {
            // Converts the print origin plus unrotated size into the axis-aligned rectangle the
            // shape covers. For X=100, Y=200, width 50, height 20: Rotation0 gives
            // (100,200,50,20), Rotation90 (100,150,20,50), Rotation180 (50,180,50,20) and
            // Rotation270 (80,200,20,50).
            get
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return new IntRect(DotX, DotY, DotWidth, DotHeight);
                    case EnumRotation.Rotation90:
                        return new IntRect(DotX, DotY - DotWidth, DotHeight, DotWidth);
                    case EnumRotation.Rotation180:
                        return new IntRect(DotX - DotWidth, DotY - DotHeight, DotWidth, DotHeight);
                    case EnumRotation.Rotation270:
                        return new IntRect(DotX - DotHeight, DotY, DotHeight, DotWidth);
                    default:
                        // An unrecognised rotation yields IntRect.Empty, which Within and the
                        // print area checks then see as an empty rectangle.
                        return IntRect.Empty;
                }
            }
            // Inverse of the getter, interpreted with the cached rotation. Setting (100,150,20,50)
            // at Rotation90 stores origin (100,200) and size (50,20), which reads back as the same
            // rectangle.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        DotLocation = value.Location;
                        DotSize = value.Size;
                        break;
                    case EnumRotation.Rotation90:
                        DotLocation = new IntPoint(value.X, value.Y + value.Height);
                        DotSize = new IntSize(value.Height, value.Width);
                        break;
                    case EnumRotation.Rotation180:
                        DotLocation = new IntPoint(value.X + value.Width, value.Y + value.Height);
                        DotSize = value.Size;
                        break;
                    case EnumRotation.Rotation270:
                        DotLocation = new IntPoint(value.X + value.Width, value.Y);
                        DotSize = new IntSize(value.Height, value.Width);
                        break;
                    default:
                        // An unrecognised rotation leaves the data untouched.
                        break;
                }
            }
        }

        /// <summary>
        ///1ドット単位の頂点座標を取得します。フリーライン系の場合、座標とサイズのハイブリッドを取得する。
        ///</summary>
        public IntRect DotRectEx
        {
            get
            {
                // Non-line shapes and lines with a fixed direction use the rotation-based
                // rectangle.
                IntRect oRect = DotRect;
                if (ShapeType == EnumShapeType.Line)
                {
                    TELRIVIA.MLV5.Common.Design.Data.Line oLine = ObjectData as TELRIVIA.MLV5.Common.Design.Data.Line;
                    if (oLine != null && oLine.Direction == EnumDirection.Free)
                    {
                        // Free-direction lines are not described by origin plus rotation, so their
                        // own rectangle from GetFreeLineRect is used instead.
                        oRect = oLine.GetFreeLineRect();
                    }
                }
                return oRect;
            }

        }

        /// <summary>
        ///1ドット単位の一番上端の点の Y 座標を取得または設定します。
        ///</summary>
        public int DotTop
        {
            get
            {
                // Same top edge as DotRect.Y for each rotation. With Y=200, width 50 and height
                // 20, Rotation90 gives 150 and Rotation180 gives 180.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotY;
                    case EnumRotation.Rotation90:
                        return DotY - DotWidth;
                    case EnumRotation.Rotation180:
                        return DotY - DotHeight;
                    case EnumRotation.Rotation270:
                        return DotY;
                    default:
                        return 0;
                }
            }
            // Moves the shape vertically so its top edge lands on the value, keeping the size: at
            // Rotation90 with width 50, setting 150 stores Y=200.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.Y = value;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.Y = value + DotWidth;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.Y = value + DotHeight;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.Y = value;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        ///1ドット単位の一番下端の点の Y 座標を取得します。
        ///</summary>
        public int DotBottom
        {
            get
            {
                // Bottom edge of DotRect; at Rotation90 and Rotation180 the origin itself is on
                // the bottom edge, so DotY is returned unchanged.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotY + DotHeight;
                    case EnumRotation.Rotation90:
                        return DotY;
                    case EnumRotation.Rotation180:
                        return DotY;
                    case EnumRotation.Rotation270:
                        return DotY + DotWidth;
                    default:
                        return 0;
                }
            }
            // Only ObjectData.Y changes; at Rotation0 with height 20, setting the bottom to 220
            // stores Y=200.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.Y = value - DotHeight;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.Y = value;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.Y = value;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.Y = value - DotWidth;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        ///1ドット単位の一番左端の点の X 座標を取得または設定します。
        ///</summary>
        public int DotLeft
        {
            get
            {
                // Left edge of DotRect. With X=100, width 50 and height 20, Rotation180 gives 50
                // and Rotation270 gives 80.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotX;
                    case EnumRotation.Rotation90:
                        return DotX;
                    case EnumRotation.Rotation180:
                        return DotX - DotWidth;
                    case EnumRotation.Rotation270:
                        return DotX - DotHeight;
                    default:
                        return 0;
                }
            }
            // Writes ObjectData.X so the left edge lands on the value; at Rotation270 with height
            // 20, setting 80 stores X=100.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.X = value;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.X = value;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.X = value + DotWidth;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.X = value + DotHeight;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        ///1ドット単位の一番右端の点の X 座標を取得します。
        ///</summary>
        public int DotRight
        {
            get
            {
                // Right edge of DotRect: at Rotation90 it is X plus the height, since the height
                // runs horizontally there.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotX + DotWidth;
                    case EnumRotation.Rotation90:
                        return DotX + DotHeight;
                    case EnumRotation.Rotation180:
                        return DotX;
                    case EnumRotation.Rotation270:
                        return DotX;
                    default:
                        return 0;
                }
            }
            // Only X changes, and the size stays as it is; at Rotation0 with width 50, setting 150
            // stores X=100.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.X = value - DotWidth;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.X = value - DotHeight;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.X = value;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.X = value;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        ///1ドット単位の垂直方向最中の Y 座標を取得または設定します。
        ///</summary>
        public int DotAlignCenterY
        {
            get
            {
                // Vertical centre of DotRect using integer division, so odd sizes round toward
                // zero: height 51 at Rotation0 with Y=100 gives 125.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotY + DotHeight / 2;
                    case EnumRotation.Rotation90:
                        return DotY - DotWidth / 2;
                    case EnumRotation.Rotation180:
                        return DotY - DotHeight / 2;
                    case EnumRotation.Rotation270:
                        return DotY + DotWidth / 2;
                    default:
                        return 0;
                }
            }
            // The same truncated half is subtracted back, so get and set round-trip: setting 125
            // with height 51 stores Y=100.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.Y = value - DotHeight / 2;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.Y = value + DotWidth / 2;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.Y = value + DotHeight / 2;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.Y = value - DotWidth / 2;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        ///1ドット単位の水平方向最中の X 座標を取得または設定します。
        ///</summary>
        public int DotAlignCenterX
        {
            get
            {
                // Horizontal centre of DotRect, again halving with integer division; at Rotation90
                // the height is the horizontal extent.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return DotX + DotWidth / 2;
                    case EnumRotation.Rotation90:
                        return DotX + DotHeight / 2;
                    case EnumRotation.Rotation180:
                        return DotX - DotWidth / 2;
                    case EnumRotation.Rotation270:
                        return DotX - DotHeight / 2;
                    default:
                        return 0;
                }
            }
            // Moves the origin so the horizontal centre lands on the value while keeping the size.
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        ObjectData.X = value - DotWidth / 2;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.X = value - DotHeight / 2;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.X = value + DotWidth / 2;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.X = value + DotHeight / 2;
                        break;
                    default:
                        break;
                }
            }
        }


        ///<summary>
        ///形状の一番左端の点の X 座標をピクセル単位で取得します。
        ///</summary>
        public double PixelX
        {
            // Computed by the view model from this shape; it is the print origin in pixels, which
            // PixelRectWithRotation converts into a true left edge.
            get { return m_oViewModel.GetPixelX(this); }
        }


        ///<summary>
        ///形状の一番上端の Y 座標をピクセル単位で取得します。
        ///</summary>
        public double PixelY
        {
            get { return m_oViewModel.GetPixelY(this); }
        }


        /// <summary>
        ///形状の幅をピクセル単位で取得します。
        ///</summary>
        public double PixelWidth
        {
            // The control's Width; WPF leaves it NaN until it is set, and the rectangle properties
            // below turn NaN into Rect.Empty.
            get { return this.Width; }
        }


        /// <summary>
        ///形状の高さをピクセル単位で取得します。
        ///</summary>
        public double PixelHeight
        {
            get { return this.Height; }
        }

        /// <summary>
        ///形状の高さと幅両方のピクセル単位のサイズを示す System.Windows.Size 構造体の値を取得します。
        ///</summary>
        public Size PixelSize
        {
            // Unrotated pixel size; GetOverlayClip uses it as the base area when DrawGroup is
            // null.
            get { return new Size(PixelWidth, PixelHeight); }
        }


        /// <summary>
        ///形状の左側から右側、上側から下側の順に座標と幅、高さを初期化した System.Windows.Rect 構造体の値を取得します。
        ///</summary>
        public Rect PixelRect
        {
            get
            {
                // Values are read once into locals so the NaN check and the result use the same
                // numbers.
                double nX = PixelX;
                double nY = PixelY;
                double nWidth = PixelWidth;
                double nHeight = PixelHeight;

                // Any NaN, such as a Width not yet assigned, gives Rect.Empty rather than a
                // rectangle containing NaN.
                if (double.IsNaN(nX) || double.IsNaN(nY) || double.IsNaN(nWidth) || double.IsNaN(nHeight))
                {
                    return Rect.Empty;
                }
                else
                {
                    return new Rect(nX, nY, nWidth, nHeight);
                }
            }
        }


        /// <summary>
        ///回転を反映した、形状の左側から右側、上側から下側の順に座標と幅、高さを初期化した System.Windows.Rect 構造体の値を取得します。
		///回転形状の矩形を回転形状ではない座標系で取得するプロパティ
		///回転していないものは PixelRect と同じ値が返ります。
        ///</summary>
        public virtual Rect PixelRectWithRotation
        {
            // Pixel counterpart of DotRect: the origin and unrotated size become an axis-aligned
            // rectangle; Within(Rect), IsHitTest and the overlay checks rely on it.
            get
            {
                double nX = PixelX;
                double nY = PixelY;
                double nWidth = PixelWidth;
                double nHeight = PixelHeight;

                if (double.IsNaN(nX) || double.IsNaN(nY) || double.IsNaN(nWidth) || double.IsNaN(nHeight))
                {
                    return Rect.Empty;
                }
                else
                {
                    // With origin (100,200) and size 50×20 pixels, Rotation90 yields
                    // (100,150,20,50), matching the DotRect mapping.
                    switch (Rotation)
                    {
                        case EnumRotation.Rotation0:
                            return new Rect(nX, nY, nWidth, nHeight);
                        case EnumRotation.Rotation90:
                            return new Rect(nX, nY - nWidth, nHeight, nWidth);
                        case EnumRotation.Rotation180:
                            return new Rect(nX - nWidth, nY - nHeight, nWidth, nHeight);
                        case EnumRotation.Rotation270:
                            return new Rect(nX - nHeight, nY, nHeight, nWidth);
                        default:
                            // An unrecognised rotation gives Rect.Empty, which contains no point,
                            // so IsHitTest then reports no hit.
                            return Rect.Empty;
                    }
                }
            }
        }

        ///<summary>
        ///回転を反映した、形状の左側から右側、上側から下側の順に座標と幅、高さを初期化した System.Windows.Rect 構造体の値を取得します。
        ///回転形状の矩形を回転形状ではない座標系で取得するプロパティ
        ///回転していないものは PixelRect と同じ値が返ります。
        /// 実線アダーナのタグの真下からマウスで位置変更を開始した場合のみ、
        /// 実線アダーナのタグの範囲を加算してビューに変更する
        ///</summary>
        public Rect PixelRectWithRotationEx
        {
            get
            {
                // Starts empty so that a NaN size or an unknown rotation returns Rect.Empty.
                Rect oPixelRectEx = Rect.Empty;

                // ズーム倍率が変更されてもシェイプの実線アダーナのタグ幅を６ピクセルとする。
                const double TAG_SIZE = 6;
                // Dividing by the zoom keeps the tag six screen pixels wide: at zoom 2 it is 3
                // canvas pixels, at zoom 0.5 it is 12. A zoom of zero or less keeps the raw 6.
                double nTagWidth = TAG_SIZE;
                if (ZoomScale > 0)
                {
                    nTagWidth = TAG_SIZE / ZoomScale;
                }
                double nX = PixelX;
                double nY = PixelY;
                double nWidth = PixelWidth;
                double nHeight = PixelHeight;

                if (double.IsNaN(nX) || double.IsNaN(nY) || double.IsNaN(nWidth) || double.IsNaN(nHeight))
                {
                    oPixelRectEx = Rect.Empty;
                }
                else
                {
                    switch (Rotation)
                    {
                        case EnumRotation.Rotation0:
                            // Same rotation mapping as PixelRectWithRotation, rebuilt here because
                            // the result is widened afterwards.
                            oPixelRectEx = new Rect(PixelX, PixelY, PixelWidth, PixelHeight);
                            break;
                        case EnumRotation.Rotation90:
                            oPixelRectEx = new Rect(PixelX, PixelY - PixelWidth, PixelHeight, PixelWidth);
                            break;
                        case EnumRotation.Rotation180:
                            oPixelRectEx = new Rect(PixelX - PixelWidth, PixelY - PixelHeight, PixelWidth, PixelHeight);
                            break;
                        case EnumRotation.Rotation270:
                            oPixelRectEx = new Rect(PixelX - PixelHeight, PixelY, PixelHeight, PixelWidth);
                            break;
                        default:
                            oPixelRectEx = Rect.Empty;
                            break;
                    }

                    // 実線アダーナのタグ領域を含めた形状のピクセル位置
                    if (oPixelRectEx != Rect.Empty)
                    {
                        // 選択状態か、選択中は、ピクセル位置を加算する。
                        if (m_bAddSelectedAdorner || m_bAddMovingAdorner)
                        {
                            // Widens the rectangle by the tag width on every side while the
                            // selection or moving adorner is attached: a 100-pixel-wide shape at
                            // zoom 2 grows to 106, starting 3 pixels further left.
                            oPixelRectEx.X = oPixelRectEx.X - nTagWidth;
                            oPixelRectEx.Y = oPixelRectEx.Y - nTagWidth;
                            oPixelRectEx.Width = oPixelRectEx.Width + nTagWidth * 2;
                            oPixelRectEx.Height = oPixelRectEx.Height + nTagWidth * 2;
                        }
                    }
                }
                return oPixelRectEx;

            }
        }

        /// <summary>
        ///100% 回転した場合の印字開始座標
        ///</summary>
        /// <remarks>空白LEFT編集</remarks>
        public IntPoint OriginDotLocation
        {
            // Same values as GetRotationLocation(Rotation0): the origin the shape would have if
            // turned back to Rotation0 around the centre of DotRect.
            get
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation90:
                        // For example, with width 50 and height 20 at Rotation90, this gives
                        // (X-15, Y-35).
                        return new IntPoint(DotX - (DotWidth - DotHeight) / 2, DotY - (DotWidth + DotHeight) / 2);
                    case EnumRotation.Rotation180:
                        // A half turn about the centre puts the origin at the opposite corner, so
                        // the full width and height are subtracted.
                        return new IntPoint(DotX - DotWidth, DotY - DotHeight);
                    case EnumRotation.Rotation270:
                        // For width 50 and height 20 at Rotation270 this gives (X-35, Y+15).
                        return new IntPoint(DotX - (DotWidth + DotHeight) / 2, DotY + (DotWidth - DotHeight) / 2);
                    default:
                        // Rotation0 and any unrecognised value return the stored origin unchanged.
                        return new IntPoint(DotX, DotY);
                }
            }
        }

        /// <summary>
        ///形状の回転の角度分類を表す値を取得または設定します。
        ///</summary>
        public EnumRotation Rotation
        {
            // Reads the cache, not ObjectData; see the cache field for when the two differ.
            get
            {
                return m_eRotation;
            }
            set
            {
                // Writing the data triggers the Rotation branch of Data_PropertyChanged, which
                // recomputes position and transforms; the getter changes only after that.
                ObjectData.Rotation = value;
            }
        }

        /// <summary>
        ///形状をマウスで操作可能かを取得します。
        ///</summary>
        public bool CanMouseOperation
        {
            // Read from the data on every call, so a change there is seen immediately by
            // CanUpdateSelectedHandle and ShowSelectedAdorner.
            get { return ObjectData.CanMouseOperation; }
        }

        /// <summary>
        ///形状が回転可能かを取得します。
        ///</summary>
        public virtual bool CanRotate { get; protected set; }

        /// <summary>
        ///形状が X 軸に移動可能かを取得します。
        ///</summary>
        public bool CanMoveX { get; protected set; }

        /// <summary>
        ///形状が Y 軸に移動可能かを取得します。
        ///</summary>
        public bool CanMoveY { get; set; }

        /// <summary>
        ///形状が印字部品の上にドロップ可能かを取得します。
        ///</summary>
        public virtual bool CanDropGraphic { get; protected set; }

        /// <summary>
        ///形状がイメージの上にドロップ可能かを取得します。
        ///</summary>
        public virtual bool CanDropImage { get; protected set; }

        /// <summary>オブジェクトが選択状態ならTrueを返す</summary>
        public bool IsSelected
        {
            // Follows the selection adorner flag, so it is true after ShowSelectedAdorner even if
            // no adorner layer was found.
            get
            { return m_bAddSelectedAdorner; }
        }


        /// <summary>選択状態で、マウス ポインタがハンドル上にある場合は true;それ以外の場合は false</summary>
        public virtual bool IsHandleMouseOver
        {
            get
            {
                // 選択中のみ判定
                if (!m_bAddSelectedAdorner)
                { return false; }
                // m_oSelectedAdorner is only asked while it is attached, so an unselected shape
                // reports false without touching the adorner.
                return m_oSelectedAdorner.IsHandleMouseOver;
            }
        }

        ///<summary>相対位置・間隔表示アダーナの表示状態を取得します</summary>
        public bool AddRelativePositionGeometryAdorner
        {
            // Lets callers decide whether to hide the relative position adorner before reshowing
            // it.
            get { return m_bAddRelativePositionGeometryAdorner; }
        }

        /// <summary>
        ///有効なオブジェクトは true;それ以外の場合は false
        ///</summary>
        public virtual bool IsEnableObject
        {
            // False here, so GetOverlayClip and IsValidOverlayColorPrinter skip instances of this
            // class as partners; only subclasses that override it take part.
            get { return false; }
        }



        /// <summary>描画サイズを取得する(Pixel)</summary>
        /// <remarks>描画サイズ = Width + (Padding*2)。マージンは含まない</remarks>
        public virtual System.Windows.Rect DrawingPixcelRect
        {
            // Rectangle at (0,0) with the rotated pixel size; because X and Y are zero here, the
            // negative-offset branches in GetOverlayClip only come into play for subclasses that
            // override this.
            get { return new System.Windows.Rect(PixelRectWithRotation.Size); }
        }

        /// <summary>描画領域を取得する</summary>
        public virtual IntRect DrawingRect
        {
            get
            {
                // Each pixel component is converted back to dots through the view model, X and
                // Width with GetDotX, Y and Height with GetDotY; GetOverlayClip uses the result as
                // the offset and size of the area it checks.
                var oRect = new IntRect
                {
                    X = m_oViewModel.GetDotX(DrawingPixcelRect.X),
                    Y = m_oViewModel.GetDotY(DrawingPixcelRect.Y),
                    Width = m_oViewModel.GetDotX(DrawingPixcelRect.Width),
                    Height = m_oViewModel.GetDotY(DrawingPixcelRect.Height)
                };
                return oRect;
            }
        }


        /// <summary>
        ///形状がデザイン画面上で配置状態かを取得します。
        ///</summary>
        protected bool IsPlaced
        {
            // Lets subclasses skip overlay work until Place or InitializeOverlay has run.
            get { return m_bPlaced; }
        }


        /// <summary>
        ///デザイン画面のズーム倍率を初期化した値を取得します。
        ///</summary>
        protected double ZoomScale
        {
            // Read live from the display settings, so PixelRectWithRotationEx follows zoom changes
            // without any refresh.
            get { return m_oViewModel.DisplaySettings.ZoomScale; }
        }

        ///<summary>
        ///アダーナ名を示す値を取得または設定します。
        ///</summary>
        protected EnumResizeHandle ResizeHandle
        {
            get { return m_eResizeHandle; }
            // Storing the handle alone is not enough; the attached adorner is updated at once so
            // its grips match.
            set
            {
                m_eResizeHandle = value;
                if (m_bAddSelectedAdorner)
                { m_oSelectedAdorner.UpdateHandle(m_eResizeHandle); }
            }
        }

        /// <summary>
        /// 選択中のハンドル位置情報を更新できるかどうか
        /// </summary>
        protected bool CanUpdateSelectedHandle
        {
            // Handles are shown only for a single selected object that allows mouse operation;
            // with two or more selected, every shape shows no handles.
            get
            {
                if (!CanMouseOperation || m_oViewModel.SelectedObjects.Count > 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        ///形状の初期化
        ///</summary>
        private void Initialize()
        {
            // Builds the control template in code: a root grid with a transparent background,
            // which WPF hit-tests unlike a null background, holding the shapes grid followed by
            // the two overlay rectangles stacked on top in that order.
            try
            {
                MemoryStream oXaml = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("<ControlTemplate\txmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'\txmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>\t<Grid Name='grdRoot' Background='Transparent'>\t\t<Grid Name='grdShapes' />\t\t<Rectangle Name='shpOverlay' />\t\t<Rectangle Name='shpErrOverlay' />\t</Grid></ControlTemplate>"));
                // The template is parsed anew for each instance, so every shape gets its own grid
                // and overlay rectangles.
                this.Template = (ControlTemplate)XamlReader.Load(oXaml);
                // ApplyTemplate instantiates the visual tree now, which FindName needs in order to
                // return the named parts.
                this.ApplyTemplate();

                m_oShapeGrid = this.Template.FindName("grdShapes", this) as Grid;
                m_oRedOverlayShape = this.Template.FindName("shpOverlay", this) as System.Windows.Shapes.Rectangle;
                // The red overlay shows the shape through a red effect, and the error overlay
                // below uses orange; both start hidden only once a Hide method runs.
                m_oRedOverlayShape.Effect = new OverlayRedEffect(Colors.Red);
                // 赤ハイライト　エフェクト
                m_oRedErrorOverlayShape = this.Template.FindName("shpErrOverlay", this) as System.Windows.Shapes.Rectangle;
                // Any exception while loading or looking up the template is swallowed by the empty
                // catch, leaving the grid and overlay fields as they were.
                m_oRedErrorOverlayShape.Effect = new OverlayRedEffect(Colors.Orange);
            }
            catch
            {
            }
        }

        private void UpdateCanvasRotate()
        {
            // The rotation runs after both translations, so its centre is the middle of the
            // unrotated pixel box moved by them. Width 100, height 40, origin shift (-10,-5) and
            // rotation shift (30,-70) give the centre (70,-55).
            m_oRotate.CenterX = PixelWidth / 2 + m_oTranslateOrigin.X + m_oTranslateRotate.X;
            m_oRotate.CenterY = PixelHeight / 2 + m_oTranslateOrigin.Y + m_oTranslateRotate.Y;
        }

        /// <summary>
        ///プリンターが変更されたときの処理
        ///</summary>
        protected override void OnPrinterChanged()
        {
            // Dot values are pushed to the view model first so that UpdateWidthHeight computes the
            // translations from the new printer's resolution.
            UpdateRect();
            UpdateWidthHeight();
            base.OnPrinterChanged();
        }

        #region Disposable
        /// <summary>破棄する</summary>
        public override void Dispose()
        {
            // The base is disposed first; then this class drops the reverse content, disposes the
            // back-side shape, hides all overlays and clears the children.
            base.Dispose();
            if (m_oReverseShape != null)
            {
                // Only the reference is dropped; the element stays among ShapeContents until the
                // Clear call below.
                m_oReverseShape = null;
            }
            if (m_oBlackWhiteShape != null)
            {
                m_oBlackWhiteShape.Dispose();
                m_oBlackWhiteShape = null;
            }
            // Removes the black-white rectangle from ShapeContents before the whole collection is
            // cleared.
            HideBlackWhiteOverlay();
            HideRedOverlay();
            HideRedErrorOverlay();
            ShapeContents.Clear();

            // プレビュー結果リストを破棄
            if (m_oPreviouseIntersectBackObjects != null)
            {
                // The lists are cleared and released so the shapes they name are no longer held by
                // this one.
                m_oPreviouseIntersectBackObjects.Clear();
                m_oPreviouseIntersectBackObjects = null;
            }
            if (m_oPreviouseIntersectFrontObjects != null)
            {
                m_oPreviouseIntersectFrontObjects.Clear();
                m_oPreviouseIntersectFrontObjects = null;
            }

        }
        #endregion


        /// <summary>原点を整列する</summary>
        /// <param name="oOriginPoint">原点</param>
        public void AlignCanvasOriginPoint(Point oOriginPoint)
        {
            // Unlike Place, which negates the canvas origin, the point is used as given here; the
            // rotation centre is then recomputed to follow the new shift.
            m_oTranslateOrigin.X = oOriginPoint.X;
            m_oTranslateOrigin.Y = oOriginPoint.Y;
            UpdateCanvasRotate();
        }


        /// <summary>実線アダーナの表示</summary>
        public virtual void ShowSelectedAdorner(double nScale, EnumRotation eRotation, bool bMultiSelect, bool bIsGrouping)
        {
            // With several objects selected or a group, handles are suppressed by passing None;
            // the non-short-circuit | evaluates both booleans, which has no side effect here.
            if (bMultiSelect | bIsGrouping)
            {
                ShowSelectedAdorner(nScale, eRotation, EnumResizeHandle.None);
            }
            else
            {
                // Uses the remembered handle unless mouse operation is disabled, in which case the
                // adorner shows no grips.
                EnumResizeHandle eHandle = this.ResizeHandle;
                if (!CanMouseOperation)
                {
                    eHandle = EnumResizeHandle.None;
                }
                ShowSelectedAdorner(nScale, eRotation, eHandle);
            }

            // Forces a layout pass so the adorner is measured and arranged against the current
            // size right away.
            this.UpdateLayout();
        }

        /// <summary>実線アダーナの表示</summary>
        public virtual void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle)
        {
            // The adorner is added only on the first call; the flag is set even when no layer
            // exists, so later calls only update parameters.
            if (!m_bAddSelectedAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oSelectedAdorner);
                    m_oSelectedAdorner.AllowDrop = true;
                }
                m_bAddSelectedAdorner = true;
            }
            // Every call passes the display rotation and the shape's own cached rotation, so the
            // adorner can orient its handles.
            m_oSelectedAdorner.UpdateParameter(nScale, eRotation, this.Rotation, eHandle);

        }

        /// <summary>実線アダーナの非表示</summary>
        public virtual void HideSelectedAdorner()
        {
            // Removing from the layer is skipped when the element has no layer, but the flag is
            // cleared in either case.
            if (m_bAddSelectedAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oSelectedAdorner);
                }
                m_bAddSelectedAdorner = false;
            }
        }

        ///<summary>相対位置・間隔表示アダーナの表示</summary>
        ///<param name="oUnderlyingObject">対象となる下敷きオブジェクトのデータ</param>
        ///<param name="nScale">倍率</param>
        ///<param name="eRotation">回転角度</param>
        public virtual void ShowRelativePositionGeometryAdorner(DesignObject oUnderlyingObject, double nScale, EnumRotation eRotation)
        {
            //下敷きオブジェクト情報がなければ表示しない
            if (oUnderlyingObject == null)
            {
                // Without an underlying object nothing is added or changed, and an adorner already
                // shown stays as it was.
                return;
            }

            if (!m_bAddRelativePositionGeometryAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oRelativePositionGeometryAdorner);
                    m_oRelativePositionGeometryAdorner.AllowDrop = true;
                }
                m_bAddRelativePositionGeometryAdorner = true;
            }
            // Passes this object's data, the underlying object, the cached rotation, the view
            // model's dots-per-millimetre and the scale.
            m_oRelativePositionGeometryAdorner.Show(this.ObjectData, oUnderlyingObject, Rotation, m_oViewModel.Dpm, nScale);
            this.UpdateLayout();
        }

        ///<summary>相対位置・間隔表示アダーナの非表示</summary>
        public virtual void HideRelativePositionGeometryAdorner()
        {
            if (m_bAddRelativePositionGeometryAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oRelativePositionGeometryAdorner);
                }
                m_bAddRelativePositionGeometryAdorner = false;
            }
        }

        /// <summary>ドラッグ中のアダーナの表示</summary>
        public virtual void ShowMovingAdorner(Vector oVector, double nScale)
        {
            // The moving flag is set only when a layer was found; without a layer the method
            // returns before showing anything, so the next call tries again.
            if (!m_bAddMovingAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oMovingAdorner);
                    m_bAddMovingAdorner = true;
                }
                else
                {
                    return;
                }
            }

            // oVector is a copy, so zeroing X only affects this preview; shapes that cannot move
            // horizontally show vertical drag only.
            if (!CanMoveX)
            {
                oVector.X = 0;
            }

            Rect oRect = Rect.Empty;
            // The adorner sits in the element's rotated frame, so the screen drag is turned back
            // by the shape's rotation: a drag of (10,5) at Rotation90 becomes a rectangle at
            // (-5,10). An unrecognised rotation passes Rect.Empty.
            switch (Rotation)
            {
                case EnumRotation.Rotation0:
                    oRect = new Rect(oVector.X, oVector.Y, ActualWidth, ActualHeight);
                    break;
                case EnumRotation.Rotation90:
                    oRect = new Rect(-oVector.Y, oVector.X, ActualWidth, ActualHeight);
                    break;
                case EnumRotation.Rotation180:
                    oRect = new Rect(-oVector.X, -oVector.Y, ActualWidth, ActualHeight);
                    break;
                case EnumRotation.Rotation270:
                    oRect = new Rect(oVector.Y, -oVector.X, ActualWidth, ActualHeight);
                    break;
            }
            m_oMovingAdorner.Show(oRect, nScale);
        }


        /// <summary>ドラッグ中のアダーナの非表示</summary>
        public virtual void HideMovingAdorner()
        {
            if (m_bAddMovingAdorner)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oMovingAdorner);
                }
                m_bAddMovingAdorner = false;
            }
        }

        /// <summary>
        ///エリア系オブジェクトの形状が変更されたときに発生する AreaChanged イベントを発生させます。
        ///</summary>
        protected void NotifyAreaChanged()
        {
            // The delegate is copied to a local before the null check so an unsubscribe between
            // the check and the call cannot leave a null delegate.
            EventHandler oHandler = AreaChanged;
            if (oHandler != null)
            {
                oHandler(this, EventArgs.Empty);
            }
        }


        /// <summary>
        ///引数に指定した IntRect 構造体の値に完全に入っている場合は true;それ以外の場合は false
        ///</summary>
        public bool Within(IntRect oRect)
        {
            // Compares in dots using DotRect, so the rotation is already accounted for.
            return oRect.Contains(DotRect);
        }

        /// <summary>
        ///引数に指定した System.Windows.Rect 構造体の値に完全に入っている場合は true;それ以外の場合は false
        ///</summary>
        public bool Within(Rect oRect)
        {
            // Pixel version using PixelRectWithRotation; a NaN size gives an empty rectangle here.
            return oRect.Contains(PixelRectWithRotation);
        }


        /// <summary>
        ///引数に指定した System.Windows.Point 構造体の座標値上に形状があるかを返します。
        ///</summary>
        public virtual bool IsHitTest(Point oPoint, bool bSelectedArea = false)
        {
            // A pointer over the name label counts as a hit even when it lies outside the shape's
            // rectangle.
            if (m_oNameAdorner != null && m_oNameAdorner.IsMouseOver)
            {
                return true;
            }
            // bSelectedArea uses the tag-widened rectangle so clicks on a selected shape's handle
            // tags also hit it.
            if (bSelectedArea)
            {
                return this.PixelRectWithRotationEx.Contains(oPoint);
            }
            else
            {
                return this.PixelRectWithRotation.Contains(oPoint);
            }
        }


        ///<summary>形状を配置</summary>
        ///<param name="oCanvasOriginPoint">キャンバスの原点座標を表す System.Windows.Point 構造体の値</param>
        ///<param name="oRect">ドット座標単位で図形の移動矩形を表す IntRect 構造体の値</param>
        ///<param name="eRotation">形状の回転を表す値</param>
        public void Place(Point oCanvasOriginPoint, IntRect oRect, EnumRotation eRotation)
        {
            // The canvas origin is negated here, shifting the element so the canvas origin maps to
            // zero.
            m_oTranslateOrigin.X = -oCanvasOriginPoint.X;
            m_oTranslateOrigin.Y = -oCanvasOriginPoint.Y;

            double nAngle = 0;

            // フリーラインのチェック
            bool bIsFreeLine = false;
            // Free-direction lines keep their own geometry: they skip the creation mapping below
            // and their Rotation is never written by this method.
            if (ObjectData.ObjectType == EnumObjectType.Line)
            {
                TELRIVIA.MLV5.Common.Design.Data.Line oLine = ObjectData as TELRIVIA.MLV5.Common.Design.Data.Line;
                if (oLine != null && oLine.Direction == EnumDirection.Free)
                {
                    bIsFreeLine = true;
                }
            }

            // 新規作成中フラグが立ってるフリーライン以外の場合
            if (ObjectData.IsCreating && !bIsFreeLine)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        // Rotation0 goes through the DotRect setter, which interprets the
                        // rectangle with the cached rotation.
                        nAngle = 0;
                        this.DotRect = oRect;
                        break;
                    case EnumRotation.Rotation90:
                        // WPF angles turn clockwise on screen, so Rotation90 is drawn with 270
                        // degrees, i.e. a quarter turn counterclockwise, matching the upward width
                        // in DotRect.
                        nAngle = 270;
                        ObjectData.X = oRect.Left;
                        ObjectData.Y = oRect.Bottom;
                        this.DotWidth = oRect.Height;
                        this.DotHeight = oRect.Width;
                        break;
                    case EnumRotation.Rotation180:
                        nAngle = 180;
                        ObjectData.X = oRect.Right;
                        ObjectData.Y = oRect.Bottom;
                        this.DotWidth = oRect.Width;
                        this.DotHeight = oRect.Height;
                        break;
                    case EnumRotation.Rotation270:
                        nAngle = 90;
                        ObjectData.X = oRect.Right;
                        ObjectData.Y = oRect.Top;
                        this.DotWidth = oRect.Height;
                        this.DotHeight = oRect.Width;
                        break;
                    default:
                        // An unrecognised rotation returns after only the origin translation has
                        // been changed.
                        return;
                }
            }
            else
            {
                // An existing shape keeps its data; only the rotation shift is recomputed from
                // DotRect. These are the same formulas UpdateWidthHeight applies just below.
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        nAngle = 0;
                        m_oTranslateRotate.X = 0;
                        m_oTranslateRotate.Y = 0;
                        break;
                    case EnumRotation.Rotation90:
                        nAngle = 270;
                        // At Rotation90 DotRect is (H, W) sized, so this shift is half of (H−W)
                        // pixels across and −(H+W)/2 pixels down, moving the rotated box so the
                        // origin stays at the bottom-left.
                        m_oTranslateRotate.X = GetPixelX(DotRect.Width - DotRect.Height) / 2;
                        m_oTranslateRotate.Y = -GetPixelY(DotRect.Width + DotRect.Height) / 2;
                        break;
                    case EnumRotation.Rotation180:
                        nAngle = 180;
                        m_oTranslateRotate.X = -GetPixelX(DotRect.Width);
                        m_oTranslateRotate.Y = -GetPixelY(DotRect.Height);
                        break;
                    case EnumRotation.Rotation270:
                        nAngle = 90;
                        m_oTranslateRotate.X = -GetPixelX(DotRect.Width + DotRect.Height) / 2;
                        m_oTranslateRotate.Y = -GetPixelY(DotRect.Width - DotRect.Height) / 2;
                        break;
                    default:
                        return;
                }
            }
            // Recomputes the rotation shift from the now-current size and cached rotation and
            // moves the rotation centre; the lines below then set the angle and centre for this
            // placement.
            UpdateWidthHeight();
            m_oRotate.Angle = nAngle;
            m_oRotate.CenterX = PixelWidth / 2 + m_oTranslateOrigin.X + m_oTranslateRotate.X;
            m_oRotate.CenterY = PixelHeight / 2 + m_oTranslateOrigin.Y + m_oTranslateRotate.Y;

            // Writing Rotation raises the data change that runs Rotate(EnumRotation) and refreshes
            // the cache; free lines skip it.
            if (!bIsFreeLine)
            {
                this.Rotation = eRotation;
            }

            // Marked as placed before OnPlaced so overrides see IsPlaced as true; the creating
            // flag tells them whether the shape is new.
            m_bPlaced = true;
            OnPlaced(ObjectData.IsCreating);

            // 実線アダーナの方向を更新
            if (m_bAddSelectedAdorner)
            {
                // The selection adorner reads the cached rotation, which may still be the old
                // value until the data notification has been handled.
                m_oSelectedAdorner.UpdateShapeRotation(this.Rotation);
            }
        }


        /// <summary>反対回りに回転90[度]右を表示し、印字原点とオブジェクトの矩形の中心点の角度を戻す</summary>
        /// <param name="oCenterPoint">指定位置</param>
        public virtual void RotateLeft90(IntPoint oCenterPoint)
        {
            // Shapes that cannot rotate are left untouched, position and rotation alike.
            if (!CanRotate)
            {
                return;
            }

            // 回転角度に依存しない、
            MoveRotateCenter(oCenterPoint, 270);

            switch (this.Rotation)
            {
                case EnumRotation.Rotation0:
                    this.Rotation = EnumRotation.Rotation90;
                    break;
                case EnumRotation.Rotation90:
                    this.Rotation = EnumRotation.Rotation180;
                    break;
                case EnumRotation.Rotation180:
                    this.Rotation = EnumRotation.Rotation270;
                    break;
                case EnumRotation.Rotation270:
                    this.Rotation = EnumRotation.Rotation0;
                    break;
                default:
                    break;
            }
        }


        /// <summary>反対回りに回転90[度]左を表示し、印字原点とオブジェクトの矩形の中心点の角度を戻す</summary>
        /// <param name="oCenterPoint">指定位置</param>
        public virtual void RotateRight90(IntPoint oCenterPoint)
        {
            // Not rotatable means no movement and no rotation change.
            if (!CanRotate)
            {
                return;
            }

            // 回転角度に依存しない、
            MoveRotateCenter(oCenterPoint, 90);

            switch (this.Rotation)
            {
                case EnumRotation.Rotation0:
                    this.Rotation = EnumRotation.Rotation270;
                    break;
                case EnumRotation.Rotation90:
                    this.Rotation = EnumRotation.Rotation0;
                    break;
                case EnumRotation.Rotation180:
                    this.Rotation = EnumRotation.Rotation90;
                    break;
                case EnumRotation.Rotation270:
                    this.Rotation = EnumRotation.Rotation180;
                    break;
                default:
                    break;
            }
        }
        /// <summary>回転180[度]を表示し、印字原点とオブジェクトの矩形の中心点の角度を戻す</summary>
        /// <param name="oCenterPoint">指定位置</param>
        public virtual void Rotate180(IntPoint oCenterPoint)
        {
            // A half turn moves the centre to the point opposite oCenterPoint and flips the
            // rotation by two steps.
            if (!CanRotate)
            {
                return;
            }

            // 回転角度に依存しない、
            MoveRotateCenter(oCenterPoint, 180);
            switch (this.Rotation)
            {
                case EnumRotation.Rotation0:
                    this.Rotation = EnumRotation.Rotation180;
                    break;
                case EnumRotation.Rotation90:
                    this.Rotation = EnumRotation.Rotation270;
                    break;
                case EnumRotation.Rotation180:
                    this.Rotation = EnumRotation.Rotation0;
                    break;
                case EnumRotation.Rotation270:
                    this.Rotation = EnumRotation.Rotation90;
                    break;
                default:
                    break;
            }
        }
        /// <summary>反対回りに回転90[度]右を表示し、印字原点とオブジェクトの矩形の中心点の角度を戻す</summary>
        /// <param name="oCenterPoint">指定位置</param>
        public void Rotate(IntPoint oCenterPoint)
        {
            // Equivalent to a left quarter turn around the given point.
            RotateLeft90(oCenterPoint);
        }


        /// <summary>移動する</summary>
        /// <param name="oVector">XY軸の移動量</param>
        public void Move(IntVector oVector)
        {
            // Each axis is added only when allowed; each write raises its own X or Y change, so
            // AreaChanged can fire twice for one move.
            if (CanMoveX)
            { ObjectData.X = ObjectData.X + oVector.X; }

            if (CanMoveY)
            { ObjectData.Y = ObjectData.Y + oVector.Y; }
        }


        /// <summary>移動する</summary>
        /// <param name="eDirection">移動方向</param>
        /// <param name="nDotOffset">1回の移動量 (Dot)</param>
        public bool Move(EnumMoveDirection eDirection, int nDotOffset)
        {
            // MoveUp and MoveDown succeed regardless of CanMoveY, while left and right report
            // false when X movement is disabled; an unrecognised direction returns false.
            switch (eDirection)
            {
                case EnumMoveDirection.Left:
                    return MoveLeft(nDotOffset);
                case EnumMoveDirection.Up:
                    return MoveUp(nDotOffset);
                case EnumMoveDirection.Right:
                    return MoveRight(nDotOffset);
                case EnumMoveDirection.Down:
                    return MoveDown(nDotOffset);
            }
            return false;
        }

        /// <summary>形状の大きさを調整する</summary>
        /// <param name="oNewRect">新しいサイズ</param>
        /// <param name="eHandle">基準極致を表すハンドルの種類</param>
        public void Resize(Rect oNewRect, EnumResizeHandle eHandle)
        {
            // The undo snapshot is taken before anything changes; exceptions later in the method
            // are swallowed by the empty catch, so a failure may leave part of the new size
            // applied.
            try
            {
                m_oViewModel.SetObjectResizeUndo(ObjectData);
                // Grid snapping applies only when the grid is visible and Alt is not held; holding
                // Alt resizes freely.
                bool bEnableGridMagnetic = false;
                // Altキーが押されていない
                if (!LibUI.HasModifierKeys(ModifierKeys.Alt))
                {
                    // グリッド　表示
                    if (m_oViewModel.IsGridVisible() == true)
                    {
                        bEnableGridMagnetic = true;
                    }
                }

                // Taken from the cache so one resize uses a single rotation throughout.
                EnumRotation eRot = this.Rotation;

                switch (eRot)
                {
                    case EnumRotation.Rotation0:
                        {
                            // oNewRect is in the shape's local pixel frame relative to the current
                            // origin, so at Rotation0 its X and Y are converted to dots and added
                            // to the stored origin.
                            IntPoint oIntPoint = new IntPoint(ObjectData.X + m_oViewModel.GetDotX(oNewRect.X), ObjectData.Y + m_oViewModel.GetDotY(oNewRect.Y));
                            IntSize oIntSize = new IntSize(m_oViewModel.GetDotX(oNewRect.Width), m_oViewModel.GetDotY(oNewRect.Height));
                            // オブジェクト変形時にグリッドにマグネット
                            if (bEnableGridMagnetic)
                            {
                                // Snapping looks at the point the dragged handle controls: a
                                // corner or the midpoint of an edge of the new rectangle.
                                IntRect oCheckTargetRect = new IntRect(oIntPoint, oIntSize);
                                IntPoint oCheckTargetPoint = oIntPoint;

                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        oCheckTargetPoint = oCheckTargetRect.TopLeft;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oCheckTargetPoint = oCheckTargetRect.TopCenter;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oCheckTargetPoint = oCheckTargetRect.TopRight;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleLeft;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleRight;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oCheckTargetPoint = oCheckTargetRect.BottomLeft;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oCheckTargetPoint = oCheckTargetRect.BottomCenter;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oCheckTargetPoint = oCheckTargetRect.BottomRight;
                                        break;
                                    default:
                                        break;
                                }

                                // The snap vector runs from that point to the nearest grid point.
                                // With the bottom-right at (153,228) and a 10-dot grid the nearest
                                // point is (150,230), giving (-3,2), so width drops by 3 and
                                // height grows by 2.
                                IntVector oMagneticVector = IntPoint.Subtract(m_oViewModel.GetNearGridPoint(oCheckTargetPoint), oCheckTargetPoint);
                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        // Moving the origin and shrinking the size by the same
                                        // amount keeps the opposite corner fixed.
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width -= oMagneticVector.X;
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width += oMagneticVector.X;
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oIntSize.Width += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width -= oMagneticVector.X;
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oIntSize.Width += oMagneticVector.X;
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // The size is written before the location; each write raises its own
                            // data change.
                            this.DotSize = oIntSize;
                            this.DotLocation = oIntPoint;
                            // At Rotation0 no rotation shift is needed.
                            m_oTranslateRotate.X = 0;
                            m_oTranslateRotate.Y = 0;
                            break;
                        }
                    case EnumRotation.Rotation90:
                        {
                            // At Rotation90 the local X axis runs up the page and local Y runs
                            // right, so local X is subtracted from the page Y and local Y is added
                            // to the page X.
                            IntPoint oIntPoint = new IntPoint(ObjectData.X + m_oViewModel.GetDotX(oNewRect.Y), ObjectData.Y - m_oViewModel.GetDotY(oNewRect.X));
                            IntSize oIntSize = new IntSize(m_oViewModel.GetDotX(oNewRect.Width), m_oViewModel.GetDotY(oNewRect.Height));
                            // オブジェクト変形時にグリッドにマグネット
                            if (bEnableGridMagnetic)
                            {
                                // The page rectangle for Rotation90, built like DotRect: origin at
                                // the bottom-left, with width and height swapped.
                                IntRect oCheckTargetRect = new IntRect(oIntPoint.X, oIntPoint.Y - oIntSize.Width, oIntSize.Height, oIntSize.Width);
                                IntPoint oCheckTargetPoint = oIntPoint;

                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        // Handles are named in the shape's local frame, so the
                                        // local top-left grip sits at the bottom-left of the page
                                        // rectangle, and so on around.
                                        oCheckTargetPoint = oCheckTargetRect.BottomLeft;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleLeft;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oCheckTargetPoint = oCheckTargetRect.TopLeft;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oCheckTargetPoint = oCheckTargetRect.BottomCenter;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oCheckTargetPoint = oCheckTargetRect.TopCenter;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oCheckTargetPoint = oCheckTargetRect.BottomRight;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleRight;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oCheckTargetPoint = oCheckTargetRect.TopRight;
                                        break;
                                    default:
                                        break;
                                }

                                // Same snap vector as at Rotation0, but measured on the page.
                                IntVector oMagneticVector = IntPoint.Subtract(m_oViewModel.GetNearGridPoint(oCheckTargetPoint), oCheckTargetPoint);
                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntPoint.Y += oMagneticVector.Y;
                                        // A vertical snap changes the local width, because the
                                        // width runs vertically at Rotation90; a horizontal snap
                                        // changes the local height.
                                        oIntSize.Width += oMagneticVector.Y;
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width -= oMagneticVector.Y;
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oIntSize.Width -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width += oMagneticVector.Y;
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oIntSize.Width -= oMagneticVector.Y;
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // The new size and origin are written before the shift is recomputed
                            // from them.
                            this.DotSize = oIntSize;
                            this.DotLocation = oIntPoint;
                            // DotHeight−DotWidth equals DotRect.Width−DotRect.Height at
                            // Rotation90, so this matches UpdateWidthHeight.
                            m_oTranslateRotate.X = GetPixelX(DotHeight - DotWidth) / 2;
                            m_oTranslateRotate.Y = -GetPixelY(DotHeight + DotWidth) / 2;
                            break;
                        }
                    case EnumRotation.Rotation180:
                        {
                            // At Rotation180 both local axes are reversed, and the stored origin
                            // is the bottom-right corner of the page rectangle.
                            IntPoint oIntPoint = new IntPoint(ObjectData.X - m_oViewModel.GetDotX(oNewRect.X), ObjectData.Y - m_oViewModel.GetDotY(oNewRect.Y));
                            IntSize oIntSize = new IntSize(m_oViewModel.GetDotX(oNewRect.Width), m_oViewModel.GetDotY(oNewRect.Height));
                            // オブジェクト変形時にグリッドにマグネット
                            if (bEnableGridMagnetic)
                            {
                                // The page rectangle extends left and up from the origin.
                                IntRect oCheckTargetRect = new IntRect(oIntPoint.X - oIntSize.Width, oIntPoint.Y - oIntSize.Height, oIntSize.Width, oIntSize.Height);
                                IntPoint oCheckTargetPoint = oIntPoint;

                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        // Under a half turn each grip sits at the point-symmetric
                                        // spot: local top-left is the page bottom-right.
                                        oCheckTargetPoint = oCheckTargetRect.BottomRight;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oCheckTargetPoint = oCheckTargetRect.BottomCenter;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oCheckTargetPoint = oCheckTargetRect.BottomLeft;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleRight;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleLeft;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oCheckTargetPoint = oCheckTargetRect.TopRight;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oCheckTargetPoint = oCheckTargetRect.TopCenter;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oCheckTargetPoint = oCheckTargetRect.TopLeft;
                                        break;
                                    default:
                                        break;
                                }

                                IntVector oMagneticVector = IntPoint.Subtract(m_oViewModel.GetNearGridPoint(oCheckTargetPoint), oCheckTargetPoint);
                                switch (eHandle)
                                {
                                    // Signs are flipped compared with Rotation0 because the size
                                    // grows toward smaller page coordinates.
                                    case EnumResizeHandle.TopLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width += oMagneticVector.X;
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width -= oMagneticVector.X;
                                        oIntSize.Height += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oIntSize.Width -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width += oMagneticVector.X;
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oIntSize.Width -= oMagneticVector.X;
                                        oIntSize.Height -= oMagneticVector.Y;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            this.DotSize = oIntSize;
                            this.DotLocation = oIntPoint;
                            // A half turn needs a shift back by the full pixel width and height.
                            m_oTranslateRotate.X = -GetPixelX(DotWidth);
                            m_oTranslateRotate.Y = -GetPixelY(DotHeight);
                            break;
                        }
                    case EnumRotation.Rotation270:
                        {
                            // At Rotation270 local X runs down the page and local Y runs left, so
                            // local Y is subtracted from the page X and local X added to the page
                            // Y.
                            IntPoint oIntPoint = new IntPoint(ObjectData.X - m_oViewModel.GetDotX(oNewRect.Y), ObjectData.Y + m_oViewModel.GetDotY(oNewRect.X));
                            IntSize oIntSize = new IntSize(m_oViewModel.GetDotX(oNewRect.Width), m_oViewModel.GetDotY(oNewRect.Height));
                            // オブジェクト変形時にグリッドにマグネット
                            if (bEnableGridMagnetic)
                            {
                                // Page rectangle with the origin at the top-right, extending left
                                // by the unrotated height and down by the width.
                                IntRect oCheckTargetRect = new IntRect(oIntPoint.X - oIntSize.Height, oIntPoint.Y, oIntSize.Height, oIntSize.Width);
                                IntPoint oCheckTargetPoint = oIntPoint;

                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        // The local top-left grip lies at the page top-right for
                                        // this rotation.
                                        oCheckTargetPoint = oCheckTargetRect.TopRight;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleRight;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oCheckTargetPoint = oCheckTargetRect.BottomRight;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oCheckTargetPoint = oCheckTargetRect.TopCenter;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oCheckTargetPoint = oCheckTargetRect.BottomCenter;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oCheckTargetPoint = oCheckTargetRect.TopLeft;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oCheckTargetPoint = oCheckTargetRect.MiddleLeft;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oCheckTargetPoint = oCheckTargetRect.BottomLeft;
                                        break;
                                    default:
                                        break;
                                }

                                IntVector oMagneticVector = IntPoint.Subtract(m_oViewModel.GetNearGridPoint(oCheckTargetPoint), oCheckTargetPoint);
                                switch (eHandle)
                                {
                                    case EnumResizeHandle.TopLeft:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntPoint.Y += oMagneticVector.Y;
                                        // A vertical snap changes the local width and a horizontal
                                        // one the local height, with signs opposite to Rotation90.
                                        oIntSize.Width -= oMagneticVector.Y;
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.TopCenter:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.TopRight:
                                        oIntPoint.X += oMagneticVector.X;
                                        oIntSize.Width += oMagneticVector.Y;
                                        oIntSize.Height += oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.MiddleLeft:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width -= oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.MiddleRight:
                                        oIntSize.Width += oMagneticVector.Y;
                                        break;
                                    case EnumResizeHandle.BottomLeft:
                                        oIntPoint.Y += oMagneticVector.Y;
                                        oIntSize.Width -= oMagneticVector.Y;
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomCenter:
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    case EnumResizeHandle.BottomRight:
                                        oIntSize.Width += oMagneticVector.Y;
                                        oIntSize.Height -= oMagneticVector.X;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            this.DotSize = oIntSize;
                            this.DotLocation = oIntPoint;
                            // Same shift as UpdateWidthHeight computes for Rotation270.
                            m_oTranslateRotate.X = -GetPixelX(DotHeight + DotWidth) / 2;
                            m_oTranslateRotate.Y = -GetPixelY(DotHeight - DotWidth) / 2;
                            break;
                        }
                    default:
                        break;
                }

                // The centre must follow the new shift and pixel size, or the rotated drawing
                // would jump.
                m_oRotate.CenterX = PixelWidth / 2 + m_oTranslateOrigin.X + m_oTranslateRotate.X;
                m_oRotate.CenterY = PixelHeight / 2 + m_oTranslateOrigin.Y + m_oTranslateRotate.Y;
            }
            catch {}
        }

        /// <summary>設定倍率で更新する</summary>
        public void Refresh()
        {
            // The actual work lives in the overridable OnRefresh.
            OnRefresh();
        }

        /// <summary>設定倍率で更新する</summary>
        public void RefreshDisplaySetting()
        {
            // The name label is managed only in edit mode; the front or back display settings are
            // chosen by the sheet side being shown.
            if (this.ObjectViewModel.IsEditMode)
            {
                var oDisplay = m_oViewModel.IsFrontSheet ? m_oViewModel.Settings.FrontDisplaySettings : m_oViewModel.Settings.BackDisplaySettings;
                if (oDisplay.ItemSettings.ObjectNameVisibility)
                {
                    // Adds a label only when none exists, so repeated calls do not stack labels.
                    if (this.m_oNameAdorner == null)
                    {
                        this.m_oNameAdorner = new ObjectNameAdorner(this, oDisplay);
                        AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                        if (oLayer != null)
                        {
                            oLayer.Add(this.m_oNameAdorner);
                        }
                    }
                }
                else
                {
                    // When names are turned off, an existing label is removed and the field
                    // cleared so a later call can add it again.
                    if (this.m_oNameAdorner != null)
                    {
                        AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                        if (oLayer != null)
                        {
                            oLayer.Remove(this.m_oNameAdorner);
                        }
                        this.m_oNameAdorner = null;
                    }
                }
            }
        }

        #region 画像データリーダー

        /// <summary>グラフィックのビットを返す</summary>
        /// <param name="oSourceRect">コピー元 X、Y、幅、および高さを初期化できる構造体</param>
        /// <param name="oPixels">取得した pixels</param>
        /// <returns>正常ならTrue 異常ならFalse.</returns>
        public virtual bool GetBitmapPixels(IntRect oSourceRect, Array oPixels)
        {
            // No pixels are written here; subclasses with image data override it.
            return true;
        }
        #endregion


        /// <summary>指定した距離移動した後の印字原点を返す</summary>
        /// <param name="oVector">XY軸の移動量</param>
        public override IntPoint GetPointAfterMove(IntVector oVector)
        {
            // Starts from the unrotated origin, so the result is where that origin lands after
            // moving by the vector.
            IntPoint oPoint = GetRotationLocation(EnumRotation.Rotation0);
            return new IntPoint(oPoint.X + oVector.X, oPoint.Y + oVector.Y);
        }

        /// <summary>背景とERRを赤色塗りつぶし</summary>
        /// <param name="oBaseRect">基準座標</param>
        /// <param name="oIntersectRect">交差矩形</param>
        /// <param name="oColor">反転色</param>
        /// <returns>交差矩形が存在すれば True。そうでなければ False。</returns>
        public virtual bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out System.Windows.Media.Color oColor)
        {
            // No reverse area here; subclasses that draw reversed areas override it.
            oIntersectRect = IntRect.Empty;
            oColor = default(System.Windows.Media.Color);
            return false;
        }


        /// <summary>背景とRED塗りつぶし</summary>
        /// <param name="oBaseRect">基準座標</param>
        /// <param name="oIntersectRect">交差矩形</param>
        /// <param name="oColor">反転色</param>
        /// <returns>交差矩形が存在すれば True。そうでなければ False。</returns>
        public virtual bool GetIntersectRedArea(IntRect oBaseRect, out IntRect oIntersectRect, out System.Windows.Media.Color oColor)
        {
            // No red area here; GetOverlayClip then adds nothing to the red list for this partner.
            oIntersectRect = IntRect.Empty;
            oColor = default(System.Windows.Media.Color);
            return false;
        }


        /// <summary>背景と外側マージン部反転塗りつぶし</summary>
        /// <param name="oBaseRect">基準座標</param>
        /// <param name="oIntersectRect">交差矩形</param>
        /// <param name="oColor">反転色</param>
        /// <returns>交差矩形が存在すれば True。そうでなければ False。</returns>
        public virtual bool GetIntersectMargin(IntRect oBaseRect, out IntRect oIntersectRect, out System.Windows.Media.Color oColor)
        {
            // The colour is not used by this implementation and stays default.
            oColor = default(System.Windows.Media.Color);
            //表示内容エリアに入っていない場合は、処理終了
            Rect oPrintRect = m_oViewModel.Sheet.PrintRect.ToRect();
            Rect oBaseSizeRect = oBaseRect.ToRect();
            // Three outcomes: fully outside the print area returns the whole base rectangle with
            // false, fully inside returns the IntRect(bool) constructor's value with false, and a
            // partial overlap returns the overlap with true.
            if (oPrintRect.IntersectsWith(oBaseSizeRect))
            {
                oIntersectRect = IntRect.Intersect(oBaseRect, m_oViewModel.Sheet.PrintRect);
                if (oBaseRect.Equals(oIntersectRect))
                {
                    oIntersectRect = new IntRect(true);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                oIntersectRect = oBaseRect;
                return false;
            }
        }


        /// <summary>プリンタの色性あわせて色付け検証を実施</summary>
        public virtual void CheckValidOverlayColorPrinter()
        {
        }

        /// <summary>印字原点をシートの原点に設定する</summary>
        public void SetToOrigin()
        {
            // Without data nothing is moved.
            if (ObjectData == null)
            {
                return;
            }

            // The origin is zeroed through the view model rather than through ObjectData.
            m_oViewModel.SetDotX(this, 0);
            m_oViewModel.SetDotY(this, 0);
        }

        /// <summary>ドット数をピクセル値に変換して返します。</summary>
        public double GetPixel(int nDot)
        {
            // Conversion depends on the view model's dots-per-millimetre and the screen DPI;
            // GetPixel uses the horizontal DPI.
            return Library.DotToPixel(m_oViewModel.Dpm, nDot, LibImage.DpiX);
        }


        /// <summary>ドット数の X 値をピクセル値に変換して返します。</summary>
        public double GetPixelX(int nDotX)
        {
            return Library.DotToPixel(m_oViewModel.Dpm, nDotX, LibImage.DpiX);
        }


        /// <summary>ドット数の Y 値をピクセル値に変換して返します。</summary>
        public double GetPixelY(int nDotY)
        {
            // Uses the vertical DPI, so screens with unequal DPI convert Y differently from X.
            return Library.DotToPixel(m_oViewModel.Dpm, nDotY, LibImage.DpiY);
        }

        /// <summary>印字出力時の形状の印字原点</summary>
        /// <param name="bIsSheetRotated">印字ラベル回転状態</param>
        /// <param name="bIsMirrorRotated">印字ミラー回転状態</param>
        public IntPoint GetPrintUIElementPlace(bool bIsSheetRotated, bool bIsMirrorRotated)
        {
            IntPoint oResult = new IntPoint();

            // オブジェクトが対象外かどうか
            bool bIsObject = false;
            // Only lines, circles, rectangles and graphics use a corner of DotRect; every other
            // object type prints from DotX and DotY.
            switch (ObjectData.ObjectType)
            {
                case EnumObjectType.Line:
                case EnumObjectType.Circle:
                case EnumObjectType.Rectangle:
                case EnumObjectType.Graphic:
                    bIsObject = true;
                    break;
                default:
                    break;
            }


            // 線・円・四角・写真系は、オブジェクトの回りの左端を印字開始座標を計算するために座標位置を変更する
            if (bIsObject)
            {
                // 回転のみの場合、
                if (bIsSheetRotated && !bIsMirrorRotated)
                {
                    // The corner depends on sheet rotation and mirroring: rotation only gives
                    // right-bottom, mirror only right-top, both left-bottom, neither left-top. The
                    // mixed && and & give the same result for plain booleans.
                    oResult = new IntPoint(DotRight, DotBottom);
                }
                // ミラーのみの場合、
                else if (!bIsSheetRotated & bIsMirrorRotated)
                {
                    oResult = new IntPoint(DotRight, DotTop);
                }
                // ミラーと回転の場合、
                else if (bIsSheetRotated & bIsMirrorRotated)
                {
                    oResult = new IntPoint(DotLeft, DotBottom);
                }

                else
                {
                    oResult = new IntPoint(DotLeft, DotTop);
                }
            }
            else
            {
                oResult = new IntPoint(DotX, DotY);
            }
            return oResult;
        }


        /// <summary>指定位置を中心に回転した角度から、オブジェクトの矩形の中心点を移動する
        /// </summary>
        /// <param name="oCenterPoint">指定位置</param>
        /// <param name="nAngle">回転角度</param>
        public virtual void MoveRotateCenter(IntPoint oCenterPoint, double nAngle)
        {
            // WPF rotates clockwise for positive angles in y-down coordinates, with oCenterPoint
            // as the pivot.
            System.Windows.Media.RotateTransform oRotate = new System.Windows.Media.RotateTransform();
            oRotate.Angle = nAngle;
            oRotate.CenterX = oCenterPoint.X;
            oRotate.CenterY = oCenterPoint.Y;


            // 回転中心位置を取得する。
            System.Windows.Point oCenter = DotRect.Center.ToPoint();

            // 矩形の中心点が、指定の点を中心に回転した場合の座標を取得
            System.Windows.Point transformVector = oRotate.Transform(oCenter);
            // 回転による移動量を計算する
            IntVector vector = new IntVector(System.Windows.Point.Subtract(transformVector, oCenter));

            // 回転中フラグを立てる
            m_bRotating = true;


            ObjectData.X = ObjectData.X + vector.X;
            ObjectData.Y = ObjectData.Y + vector.Y;
            // 回転中フラグを解除する
            m_bRotating = false;
        }


        /// <summary>変更した場合、形状を更新</summary>
        /// <param name="sDesignObjectPropertyName">プロパティ名</param>
        /// <param name="bIsRefreshShape">画像更新(TRUE/FALSE)</param>
        /// <param name="bIsRefreshOverlay">オーバーレイ更新(TRUE/FALSE)</param>
        protected virtual void IsRefreshSape(string sDesignObjectPropertyName, out bool bIsRefreshShape, out bool bIsRefreshOverlay)
        {
            // Names and mouse or printing mode flags do not affect drawing, position, rotation and
            // colour need only the overlay, and any other property redraws both.
            switch (sDesignObjectPropertyName)
            {
                case "Name":
                case "CanMouseOperation":
                case "PrintingMode":
                    // 描画に影響しないプロパティの場合、更新対象にしない
                    bIsRefreshShape = false;
                    bIsRefreshOverlay = false;
                    break;
                case "X":
                case "Y":
                case "Rotation":
                case "PrintColor":
                case "PrintMode":
                    // オーバーレイのみ更新する
                    bIsRefreshShape = false;
                    bIsRefreshOverlay = true;
                    break;
                default:
                    // オーバーレイと形状を更新する
                    bIsRefreshShape = true;
                    bIsRefreshOverlay = true;
                    break;
            }
        }

        #region 印字中のエラー対策

        /// <summary>形状の印字エラーステータスを解除する</summary>
        /// <param name="bIsEditing">データ編集中</param>
        protected virtual void ClearRenderErrorStatus(bool bIsEditing)
        {
            // Only acts when an error was recorded; the tooltip is cleared and the status frame is
            // redrawn in the normal colour, shown even outside edit mode.
            if (m_oRenderException != null)
            {
                m_oRenderException = null;
                this.ObjectViewModel.ToolTip = null;
                // 通常の属性の色をオブジェクトステータス枠に反映させる
                DisplayColorObjectStatus(EnumAttributeType.Nomal, bIsEditing, true);
            }
        }


        /// <summary>形状の印字エラーステータスをセットする</summary>
        /// <param name="oException">印字エラー時の例外</param>
        protected virtual void SetRenderErrorStatus(Exception oException)
        {
            // Only stores the exception; ShowRenderErrorStatus turns it into a tooltip and frame.
            m_oRenderException = oException;
        }


        /// <summary>印字エラーステータスをオブジェクトステータス枠に反映させる</summary>
        protected bool ShowRenderErrorStatus(bool bIsEditing)
        {
            // The tooltip carries the exception message, and DisplayColorObjectStatus with Error
            // removes the existing frame without adding a new one.
            if (m_oRenderException != null)
            {
                this.ObjectViewModel.ToolTip = CreateErrorTip(m_oRenderException.Message);
                // エラーの属性の色をオブジェクトステータス枠に反映させる
                DisplayColorObjectStatus(EnumAttributeType.Error, bIsEditing, true);
                return true;
            }
            return false;
        }

        #endregion


        /// <summary>
        ///背面検証/手前反転検証のオーバーレイ表示処理
        ///</summary>
        public virtual void ShowOverlay(bool bBack, bool bFront)
        {
        }

        /// <summary>オーバーレイの見本を表示する為のブラシを返す</summary>
        public virtual Brush GetAreaShapeBrush()
        {
            // Null means no sample brush for this base class.
            return null;
        }

        /// <summary>反転表示(BackObj)</summary>
        protected void ShowBackObjectsOverlay()
        {
            // The list is built fresh on each call and stored in finally, so even an early return
            // replaces the previous result, then with an empty list.
            List<AreaShapeBase> oIntersectObjects = new List<AreaShapeBase>();
            try
            {
                // 自身の描画順序（番号)を取得する
                int nID = m_oViewModel.AreaShapes.IndexOf(this);
                // AreaShapes is in drawing order, so lower indexes are behind this shape; a shape
                // not in the list has nothing to compare.
                if (nID < 0)
                {
                    return;
                }

                // This shape's rectangle is computed only once a reverse candidate is found.
                Rect? oRect = null;
                // 自身より背面のオブジェクトを順に参照
                for (int nID2 = 0; nID2 < nID; nID2++)
                {
                    AreaShapeBase oObject = m_oViewModel.AreaShapes[nID2];
                    if (oObject.ShapeType == EnumShapeType.Reverse || oObject.ObjectData.PrintColor == EnumPrintColor.Reverse)
                    {
                        // 交差判定用の領域を取得
                        if (!oRect.HasValue)
                        {
                            oRect = PixelRectWithRotation;
                        }
                        // 交差判定 交差エリアが無い場合、
                        if (Rect.Intersect(oRect.Value, oObject.PixelRectWithRotation).IsEmpty)
                        {
                            // 前回交差していなかったオブジェクトは更新不要
                            if (m_oPreviouseIntersectBackObjects == null || !m_oPreviouseIntersectBackObjects.Contains(oObject))
                            {

                                // A non-overlapping reverse object is skipped unless it overlapped
                                // last time, in which case it is redrawn so its old overlay is
                                // cleared.
                                continue;
                            }
                        }
                        else
                        {
                            // Overlapping objects are recorded so the next call knows which ones
                            // to clear when they stop overlapping.
                            oIntersectObjects.Add(oObject);
                        }

                        // 反転表示状態を更新
                        oObject.ShowOverlay(false, false);
                    }
                }
            }
            finally
            {
                m_oPreviouseIntersectBackObjects = oIntersectObjects;
            }
        }


        /// <summary>反転表示描画(手前反転OBJ)</summary>
        protected void ShowFrontReverseObjects()
        {
            // Front counterpart of ShowBackObjectsOverlay: it scans the objects after this one in
            // AreaShapes and keeps the same previous-result bookkeeping.
            List<AreaShapeBase> oIntersectObjects = new List<AreaShapeBase>();
            try
            {
                // 自身の描画順序（番号)を取得する
                int nID = m_oViewModel.AreaShapes.IndexOf(this);
                if (nID < 0)
                {
                    return;
                }

                Rect? oRect = null;
                // The count is read once, so shapes added to AreaShapes during the loop are not
                // visited.
                int nShaDepFRONT_INIT = m_oViewModel.AreaShapes.Count;
                // 自身より手前のオブジェクトを順に参照
                for (int nID2 = nID + 1; nID2 < nShaDepFRONT_INIT; nID2++)
                {
                    AreaShapeBase oObject = m_oViewModel.AreaShapes[nID2];
                    if (oObject.ShapeType == EnumShapeType.Reverse || oObject.ObjectData.PrintColor == EnumPrintColor.Reverse)
                    {
                        // 交差判定用の領域を取得
                        if (!oRect.HasValue)
                        {
                            oRect = PixelRectWithRotation;
                        }
                        // 交差判定
                        if (Rect.Intersect(oRect.Value, oObject.PixelRectWithRotation).IsEmpty)
                        {
                            // 前回交差していなかったオブジェクトは更新不要
                            if (m_oPreviouseIntersectFrontObjects == null || !m_oPreviouseIntersectFrontObjects.Contains(oObject))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            oIntersectObjects.Add(oObject);
                        }

                        // 反転表示状態を更新
                        oObject.ShowOverlay(false, false);
                    }
                }
            }
            finally
            {
                m_oPreviouseIntersectFrontObjects = oIntersectObjects;
            }
        }

        /// <summary>手前反転オブジェクトに交差する場合通知の更新</summary>
        public void NotifyIntersectFrontReverseObjects(AreaShapeBase oReverseObject)
        {
            // Reuses the existing list object when there is one, ignoring duplicates and this
            // shape itself, so the next ShowFrontReverseObjects redraws the reverse object.
            List<AreaShapeBase> oIntersectObjects = m_oPreviouseIntersectFrontObjects == null ? new List<AreaShapeBase>() : m_oPreviouseIntersectFrontObjects;
            if (!oIntersectObjects.Contains(oReverseObject) && this != oReverseObject)
            {
                oIntersectObjects.Add(oReverseObject);
            }
            m_oPreviouseIntersectFrontObjects = oIntersectObjects;
        }

        /// <summary>RED表示描画する</summary>
        /// <param name="oClip">描画をクリッピングする形状</param>
        protected virtual void ShowRedOverlay(Geometry oClip)
        {
            // 複数ラベル処理の場合
            if (m_oViewModel.Settings.MultipleSettings.IsMultiple)
            {
                // In multiple-label mode the red highlight is hidden instead of drawn.
                if (m_oRedOverlayShape != null)
                {
                    m_oRedOverlayShape.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // The rectangle is filled with a live VisualBrush of the shapes grid, so the red
                // effect recolours the shape's own drawing, and the clip limits it to the
                // overlapping parts.
                m_oRedOverlayShape.Fill = new VisualBrush(m_oShapeGrid);
                m_oRedOverlayShape.Clip = oClip;
                m_oRedOverlayShape.Visibility = Visibility.Visible;
            }
        }

        /// <summary>赤色ハイライトを非表示にする</summary>
        protected virtual void HideRedOverlay()
        {
            // Only hides; the brush and clip stay until the next show replaces them.
            m_oRedOverlayShape.Visibility = Visibility.Hidden;
        }

        /// <summary>赤色になる印刷対象外検証結果エラー描画する</summary>
        /// <param name="oClip">描画をクリッピングする形状</param>
        protected virtual void ShowRedErrorOverlay(Geometry oClip)
        {
            // 複数ラベル処理の場合
            if (m_oViewModel.Settings.MultipleSettings.IsMultiple)
            {
                // Hidden in multiple-label mode, like the red overlay.
                if (m_oRedErrorOverlayShape != null)
                {
                    m_oRedErrorOverlayShape.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // オレンジ色のエフェクトを設定
                m_oRedErrorOverlayShape.Effect = new OverlayRedEffect(Colors.Orange);
                m_oRedErrorOverlayShape.Clip = oClip;
                m_oRedErrorOverlayShape.Fill = new VisualBrush(m_oShapeGrid);
                m_oRedErrorOverlayShape.Visibility = Visibility.Visible;
            }
        }

        /// <summary>赤色ハイライトを非表示にする</summary>
        protected virtual void HideRedErrorOverlay()
        {
            // Hidden, not removed, so the next ShowRedErrorOverlay reuses the same rectangle.
            m_oRedErrorOverlayShape.Visibility = Visibility.Hidden;
        }


        /// <summary>オーバーレイ表示の初期化を行う（配置状態にする）</summary>
        protected void InitializeOverlay()
        {
            // Marks the shape as placed without moving it, so overlay code can run before Place.
            m_bPlaced = true;
        }


        /// <summary>オブジェクトステータスを更新する</summary>
        public void DisplayColorObjectStatus(EnumAttributeType eAttributeType, bool bIsEditing = false, bool bIsShownAlways = false)
        {
            // 編集モード、または常に表示する場合にステータス枠を表示する
            var oDisplay = m_oViewModel.IsFrontSheet ? m_oViewModel.Settings.FrontDisplaySettings : m_oViewModel.Settings.BackDisplaySettings;
            // Frames are drawn only in edit mode or when bIsShownAlways is set; otherwise an
            // existing frame is left alone.
            if (this.ObjectViewModel.IsEditMode || bIsShownAlways)
            {
                // オブジェクトステータス枠を削除する
                if (m_oObjectStatusAdorner != null)
                {
                    // The old frame is always removed first in this branch, so a type change never
                    // leaves two frames.
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                    if (adornerLayer != null)
                    {
                        adornerLayer.Remove(m_oObjectStatusAdorner);
                    }
                    m_oObjectStatusAdorner = null;
                }

                // 印刷ステータスに従ってオブジェクトステータス枠を挿入する
                if (eAttributeType == EnumAttributeType.Nomal ||
                    eAttributeType == EnumAttributeType.Global ||
                    eAttributeType == EnumAttributeType.NotPrint)
                {
                    // Only Normal, Global and NotPrint get a new frame; Error and any other type
                    // end with no frame at all.
                    if (m_oObjectStatusAdorner == null)
                    {
                        m_oObjectStatusAdorner = new ObjectStatusAdorner(this, eAttributeType, oDisplay, bIsEditing);
                        // Copies the shape's tooltip at creation time; later tooltip changes are
                        // not reflected until the frame is rebuilt.
                        m_oObjectStatusAdorner.ToolTip = this.ToolTip;
                        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                        if (adornerLayer != null)
                        {
                            adornerLayer.Add(m_oObjectStatusAdorner);
                        }
                    }
                }
            }
        }

        /// <summary>選択中のハンドル位置情報を更新する</summary>
        private void ChangeSelectedHandleAdorner()
        {
            // 選択中の場合、形状のハンドルを更新
            if (m_bAddSelectedAdorner)
            {
                // Called when CanMouseOperation changes: the grips return when operation is
                // allowed for a single selection and are removed otherwise.
                if (CanUpdateSelectedHandle)
                {
                    m_oSelectedAdorner.UpdateHandle(m_eResizeHandle);
                }
                else
                {
                    m_oSelectedAdorner.UpdateHandle(EnumResizeHandle.None);
                }
            }
        }


        /// <summary>反転表示描画する</summary>
        /// <param name="oClip">描画をクリッピングする形状</param>
        private void ShowBlackWhiteOverlay(Geometry oClip)
        {
            // Marks the shape placed, then lazily creates the overlay rectangle inside the shapes
            // grid.
            InitializeOverlay();

            if (m_oBlackWhiteOverlayShape == null)
            {
                m_oBlackWhiteOverlayShape = new System.Windows.Shapes.Rectangle();
                ShapeContents.Add(m_oBlackWhiteOverlayShape);
            }

            // A new VisualBrush and the given clip are assigned on each call, so the overlay
            // follows the current reverse geometry.
            m_oBlackWhiteOverlayShape.Fill = new VisualBrush(m_oShapeGrid);
            m_oBlackWhiteOverlayShape.Clip = oClip;
        }

        /// <summary>反転表示を非表示にする</summary>
        private void HideBlackWhiteOverlay()
        {
            // Removed from ShapeContents and released, so the next show builds a fresh rectangle.
            if (m_oBlackWhiteOverlayShape != null)
            {
                ShapeContents.Remove(m_oBlackWhiteOverlayShape);
                m_oBlackWhiteOverlayShape = null;
            }
        }

        /// <summary>オーバーレイのクリップを取得する</summary>
        protected void GetOverlayClip(out Geometry oBaseGeometry, out Geometry oReverseGeometry, out Geometry oRedGeometry, out Geometry oRedErrorGeometry, out Geometry oMarginGeometry)
        {
            //オブジェクトのDOTS矩形(スタート位置)を取得(回転を反映した位置)
            IntRect oDotRect = DotRect;
            // オブジェクトのDOTS矩形を取得
            IntRect checkRect = oDotRect;
            // The drawing rectangle is read once; its X and Y decide below whether a negative
            // offset shifts the clip rectangles.
            Rect oDrawiRect = DrawingPixcelRect;
            oRedErrorGeometry = null;
            oMarginGeometry = null;
            // 描画空きのオフセット分を加算する
            IntRect oOffset = DrawingRect;
            // The checked area is DotRect moved by DrawingRect's offset and resized to its size.
            // DotRect (100,200,50,20) with DrawingRect (-2,-2,54,24) gives (98,198,54,24).
            checkRect.X += oOffset.X;
            checkRect.Y += oOffset.Y;
            checkRect.Width = oOffset.Width;
            checkRect.Height = oOffset.Height;

            // Red反転部分のリスト
            List<IntersectInfo> oRedList = new List<IntersectInfo>();
            // Every other enabled shape in AreaShapes, behind or in front, is asked for red areas
            // inside the checked area.
            foreach (AreaShapeBase oObject in m_oViewModel.AreaShapes)
            {
                if (oObject == this)
                {
                    // 自分自身はスキップ
                }

                else
                {
                    if (!oObject.IsEnableObject)
                    {
                        // 有効なオブジェクトでない場合はスキップ
                        continue;
                    }
                    else
                    {
                        // 印刷対象外になるエリア座標・色を抽出
                        IntRect oRet;
                        System.Windows.Media.Color oIntersectRedColor;
                        //交差するオブジェクトとの共通矩形（位置・サイズ）を取得
                        if (oObject.GetIntersectRedArea(checkRect, out oRet, out oIntersectRedColor))
                        {
                            Rect oPixelRedRect = Rect.Empty;
                            switch (Rotation)
                            {
                                case EnumRotation.Rotation0: // 正像
                                    // Page dots are mapped into this shape's local pixel frame. At
                                    // Rotation0 with the checked area at (98,198), a red area
                                    // (110,205,10,5) becomes the pixels of (12,7,10,5).
                                    oPixelRedRect = new Rect(GetPixelX(oRet.Left - checkRect.Left), GetPixelY(oRet.Top - checkRect.Top), GetPixelX(oRet.Width), GetPixelY(oRet.Height));
                                    break;
                                case EnumRotation.Rotation90: // 90°回転
                                    // At Rotation90 local X is the distance up from the bottom
                                    // edge and local Y the distance right from the left edge, with
                                    // width and height swapped.
                                    oPixelRedRect = new Rect(GetPixelX(checkRect.Bottom - oRet.Bottom), GetPixelY(oRet.Left - checkRect.Left), GetPixelX(oRet.Height), GetPixelY(oRet.Width));
                                    break;
                                case EnumRotation.Rotation180: // 180°回転
                                    oPixelRedRect = new Rect(GetPixelX(checkRect.Right - oRet.Right), GetPixelY(checkRect.Bottom - oRet.Bottom), GetPixelX(oRet.Width), GetPixelY(oRet.Height));
                                    break;
                                case EnumRotation.Rotation270: // Reverse 90°回転（270°回転）
                                    // At Rotation270 local X is measured down from the top and
                                    // local Y left from the right edge.
                                    oPixelRedRect = new Rect(GetPixelX(oRet.Top - checkRect.Top), GetPixelY(checkRect.Right - oRet.Right), GetPixelX(oRet.Height), GetPixelY(oRet.Width));
                                    break;
                                default:
                                    // An unrecognised rotation skips this partner rather than
                                    // adding an empty rectangle.
                                    continue;
                            }
                            oRedList.Add(new IntersectInfo(oPixelRedRect, oIntersectRedColor));
                        }
                    }
                }
            }
            List<IntersectInfo> oReverseList = new List<IntersectInfo>();
            // Becomes true once the loop reaches this shape, so only shapes drawn after it, in
            // front, contribute reverse areas.
            bool bOID = false;

            foreach (AreaShapeBase oObject in m_oViewModel.AreaShapes)
            {
                // 自分自身までの背面オブジェクトは反転部分を取得する必要が無い為、skip
                if (!bOID)
                { if (oObject == this) { bOID = true; } }
                // 自分より手前のオブジェクトの場合、
                else
                {
                    // 編集中、またはプレビュー可能で印刷するオブジェクトの場合
                    if (oObject.ObjectViewModel.IsEditMode || (oObject.ObjectViewModel.ObjectData.CanPreview && oObject.ObjectData.PrintMode != EnumPrintMode.NotPrint))
                    {
                        // 反転色部分の矩形（位置・サイズ）を取得
                        IntRect oRet;
                        System.Windows.Media.Color oIntersectReverseColor;
                        //交差するオブジェクトとの共通矩形（位置・サイズ）を取得
                        if (oObject.GetIntersectReverse(checkRect, out oRet, out oIntersectReverseColor))
                        {
                            Rect oPixelReverseRect = Rect.Empty;
                            switch (Rotation)
                            {
                                case EnumRotation.Rotation0: // 正像
                                    oPixelReverseRect = new Rect(GetPixelX(oRet.Left - checkRect.Left), GetPixelY(oRet.Top - checkRect.Top), GetPixelX(oRet.Width), GetPixelY(oRet.Height));
                                    break;
                                case EnumRotation.Rotation90: // 90°回転
                                    oPixelReverseRect = new Rect(GetPixelX(checkRect.Bottom - oRet.Bottom), GetPixelY(oRet.Left - checkRect.Left), GetPixelX(oRet.Height), GetPixelY(oRet.Width));
                                    break;
                                case EnumRotation.Rotation180: // 180°回転
                                    oPixelReverseRect = new Rect(GetPixelX(checkRect.Right - oRet.Right), GetPixelY(checkRect.Bottom - oRet.Bottom), GetPixelX(oRet.Width), GetPixelY(oRet.Height));
                                    break;
                                case EnumRotation.Rotation270: // Reverse 90°回転（270°回転）
                                    oPixelReverseRect = new Rect(GetPixelX(oRet.Top - checkRect.Top), GetPixelY(checkRect.Right - oRet.Right), GetPixelX(oRet.Height), GetPixelY(oRet.Width));
                                    break;
                                default:
                                    continue;
                            }
                            // Reverse areas use the same rotation mapping as the red areas.
                            oReverseList.Add(new IntersectInfo(oPixelReverseRect, oIntersectReverseColor));
                        }
                    }
                }
            }

            // 印刷本番時かつカラープリンター時、印刷エリアに交差するかのチェックを行う

            if (!ObjectViewModel.IsEditMode && (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter))
            {
                // オブジェクトのDOTS矩形(スタート位置)を取得(回転を反映した位置)
                IntRect oMarginDotRect = oDotRect;
                // オブジェクトのDOTS矩形を取得
                IntRect oMarginCheckRect = oMarginDotRect;
                // 描画空きのオフセット分を加算する
                IntRect oMarginOffset = this.DrawingRect;
                // Rebuilds the same checked area as above from DotRect and DrawingRect.
                oMarginCheckRect.X += oMarginOffset.X;
                oMarginCheckRect.Y += oMarginOffset.Y;
                oMarginCheckRect.Width = oMarginOffset.Width;
                oMarginCheckRect.Height = oMarginOffset.Height;
                Rect oPixelExcludeMarginRect = default(Rect);

                IntRect oMarginRet;
                System.Windows.Media.Color oMarginColor;

                //交差するオブジェクトとの共通矩形（位置・サイズ）を取得
                if (GetIntersectMargin(oMarginCheckRect, out oMarginRet, out oMarginColor))
                {
                    switch (Rotation)
                    {
                        case EnumRotation.Rotation0: // 正像
                            oPixelExcludeMarginRect = new Rect(GetPixelX(oMarginRet.Left - oMarginCheckRect.Left),
                                                                GetPixelY(oMarginRet.Top - oMarginCheckRect.Top),
                                                                GetPixelX(oMarginRet.Width),
                                                                GetPixelY(oMarginRet.Height));
                            break;
                        case EnumRotation.Rotation90: // 90°回転
                            oPixelExcludeMarginRect = new Rect(GetPixelX(oMarginCheckRect.Bottom - oMarginRet.Bottom),
                                                                GetPixelY(oMarginRet.Left - oMarginCheckRect.Left),
                                                                GetPixelX(oMarginRet.Height),
                                                                GetPixelY(oMarginRet.Width));
                            break;
                        case EnumRotation.Rotation180: // 180°回転
                            oPixelExcludeMarginRect = new Rect(
                                                                GetPixelX(oMarginCheckRect.Right - oMarginRet.Right),
                                                                GetPixelY(oMarginCheckRect.Bottom - oMarginRet.Bottom),
                                                                GetPixelX(oMarginRet.Width),
                                                                GetPixelY(oMarginRet.Height));
                            break;
                        case EnumRotation.Rotation270: // Reverse 90°回転（270°回転）
                            oPixelExcludeMarginRect = new Rect(
                                                                GetPixelX(oMarginRet.Top - oMarginCheckRect.Top),
                                                                GetPixelY(oMarginCheckRect.Right - oMarginRet.Right),
                                                                GetPixelX(oMarginRet.Height),
                                                                GetPixelY(oMarginRet.Width));
                            break;
                        default:
                            break;
                    }

                    // マージン部のRECTのサイズを設定
                    var oExcludeMarginRectSize = new Rect(oPixelExcludeMarginRect.Size);

                    // マイナスオフセットの場合
                    if (oDrawiRect.X < 0)
                    {
                        // マイナスオフセット分考慮する
                        oExcludeMarginRectSize.X = -(Math.Abs(oDrawiRect.X) - oPixelExcludeMarginRect.X);
                    }
                    else
                    {
                        oExcludeMarginRectSize.X = oPixelExcludeMarginRect.X;
                    }
                    if (oDrawiRect.Y < 0)
                    {
                        // マイナスオフセット分考慮する
                        oExcludeMarginRectSize.Y = -(Math.Abs(oDrawiRect.Y) - oPixelExcludeMarginRect.Y);
                    }
                    else
                    {
                        oExcludeMarginRectSize.Y = oPixelExcludeMarginRect.Y;
                    }
                    // The margin clip is one rectangle: the part of the shape inside the print
                    // area.
                    oMarginGeometry = new RectangleGeometry(oExcludeMarginRectSize);
                }
                else
                {
                    // 印刷エリアに交差しない場合
                    if (oMarginRet.IsEmpty)
                    {
                        oMarginGeometry = null;
                    }
                    else
                    {
                        oMarginGeometry = new RectangleGeometry(oMarginRet.ToRect());
                    }
                }
            }

            if (oReverseList.Count > 0)
            {
                // EvenOdd makes places covered by an even number of reverse rectangles count as
                // outside, so two overlapping reverse areas cancel each other where they overlap.
                GeometryGroup oReverseShapeGeoGroup = new GeometryGroup();
                // 合成モード
                oReverseShapeGeoGroup.FillRule = FillRule.EvenOdd;

                // 交差している反転しているオブジェクトの形状情報の分ループして交差している部分の反転処理を行う
                foreach (IntersectInfo oInfo in oReverseList)
                {
                    var oRect = new Rect(oInfo.Rect.Size);
                    // マイナスオフセットの場合
                    if (oDrawiRect.X < 0)
                    {
                        // マイナスオフセット分考慮する
                        oRect.X = -(Math.Abs(oDrawiRect.X) - oInfo.Rect.X);
                    }
                    else
                    {
                        oRect.X = oInfo.Rect.X;
                    }
                    if (oDrawiRect.Y < 0)
                    {
                        // マイナスオフセット分考慮する
                        oRect.Y = -(Math.Abs(oDrawiRect.Y) - oInfo.Rect.Y);
                    }
                    else
                    {
                        oRect.Y = oInfo.Rect.Y;
                    }
                    oReverseShapeGeoGroup.Children.Add(new RectangleGeometry(oRect));
                }

                // The reverse clip is the group itself; the base clip is the drawing area with the
                // reverse part cut out.
                oReverseGeometry = oReverseShapeGeoGroup;
                // 描画領域から反転部分を除外する
                if (DrawGroup == null)
                {
                    // Without a DrawGroup the whole pixel size is the base; otherwise the
                    // drawing's bounds are used.
                    oBaseGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(PixelSize)), oReverseShapeGeoGroup);
                }
                else
                {
                    oBaseGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(DrawGroup.Bounds), oReverseShapeGeoGroup);
                }

            }
            else
            {
                // No front reverse areas means no base or reverse clip.
                oBaseGeometry = null;
                oReverseGeometry = null;
            }

            if (oRedList.Count > 0)
            {
                PathGeometry oRedShapeGeo = new PathGeometry();
                PathGeometry oRedErorrShapeGeo = new PathGeometry();
                // Each colour group starts with AddGeometry for its first rectangle, and later
                // rectangles are unioned in with Geometry.Combine.
                bool bFirst = false;
                bool bFirstError = false;
                // 交差しているオブジェクトの形状情報の分ループして交差している部分を赤色で強調する
                foreach (IntersectInfo oInfo in oRedList)
                {
                    var oRedRect = new Rect(oInfo.Rect.Size);
                    // マイナスオフセットの場合
                    if (oDrawiRect.X < 0)
                    {
                        // マイナスオフセット分考慮する
                        oRedRect.X = -(Math.Abs(oDrawiRect.X) - oInfo.Rect.X);
                    }
                    else
                    {
                        oRedRect.X = oInfo.Rect.X;
                    }
                    if (oDrawiRect.Y < 0)
                    {
                        // マイナスオフセット分考慮する
                        oRedRect.Y = -(Math.Abs(oDrawiRect.Y) - oInfo.Rect.Y);
                    }
                    else
                    {
                        oRedRect.Y = oInfo.Rect.Y;
                    }
                    // オレンジ表示の場合
                    if (oInfo.Color == Colors.Orange)
                    {
                        // Erorr表示領域を一つのPathGeometry領域にまとめる
                        var oErrorRectangleGeometry = new RectangleGeometry(oRedRect);
                        if (!bFirstError)
                        {
                            oRedErorrShapeGeo.AddGeometry(oErrorRectangleGeometry);
                            bFirstError = true;
                        }
                        else
                        {
                            oRedErorrShapeGeo = Geometry.Combine(oRedErorrShapeGeo, oErrorRectangleGeometry, GeometryCombineMode.Union, null);
                        }
                    }
                    else
                    {
                        // Red表示領域を一つのPathGeometry領域にまとめる
                        var oRedRectangleGeometry = new RectangleGeometry(oRedRect);
                        if (!bFirst)
                        {
                            oRedShapeGeo.AddGeometry(oRedRectangleGeometry);
                            bFirst = true;
                        }
                        else
                        {
                            oRedShapeGeo = Geometry.Combine(oRedShapeGeo, oRedRectangleGeometry, GeometryCombineMode.Union, null);
                        }
                    }
                }
                // The red geometry is returned even when every entry was orange, in which case it
                // is an empty path.
                oRedGeometry = oRedShapeGeo;
                // The error geometry is returned only when it covers something; otherwise it stays
                // null from the start of the method.
                if (!oRedErorrShapeGeo.Bounds.IsEmpty)
                {
                    oRedErrorGeometry = oRedErorrShapeGeo;
                }
            }
            else
            {
                oRedGeometry = null;
            }

            // As a side effect the black-white overlay is shown with the reverse clip, or removed
            // when there is none.
            if (oReverseGeometry != null)
            {
                ShowBlackWhiteOverlay(oReverseGeometry);
            }
            else
            {
                HideBlackWhiteOverlay();
            }

        }


        /// <summary>印刷領域をシート矩形内に収まるかチェックする</summary>
        /// <param name="sError">印刷領域がシート矩形に外ならエラー情報を返す</param>
        protected virtual bool CheckRectInPrintArea(out string sError)
        {
            // The whole rotated dot rectangle must lie inside the effective print area; the error
            // text is looked up only on failure.
            if (m_oViewModel.PrintEffectiveRect.Contains(this.DotRect))
            {
                sError = string.Empty;
                return true;
            }
            else
            {
                sError = GetString("ErrorTip.OutsideOfPrintArea");
                return false;
            }
        }

        /// <summary>1ドット単位の幅(X方向)を更新する</summary>
        private void UpdateDotWidth()
        {
            // Pushes the unrotated width from the data to the view model, which positions the
            // element.
            m_oViewModel.SetDotWidth(this, ObjectData.AreaShapeWidth);
        }

        /// <summary>1ドット単位の高さ(Y方向)を更新する</summary>
        private void UpdateDotHeight()
        {
            m_oViewModel.SetDotHeight(this, ObjectData.AreaShapeHeight);
        }

        /// <summary>印字原点が印刷領域内に収まるかチェックする</summary>
        protected bool CheckLocationInPrintArea(out string sError)
        {
            // Only the print origin is tested, so a shape may extend outside while its origin is
            // inside.
            if (m_oViewModel.PrintEffectiveRect.Contains(DotLocation))
            {
                sError = string.Empty;
                return true;
            }
            else
            {
                sError = GetString("ErrorTip.OutsideOfPrintArea");
                return false;
            }
        }


        /// <summary>データの種類によって色が異なる</summary>
        /// <param name="bErrored">エラー率（True/False）</param>
        /// <param name="bGlobalRefered">共有参照を有するか</param>
        /// <param name="oOnColor">印字データの描画色を返す</param>
        /// <param name="oOffColor">非印字データの描画色を返す</param>
        /// <param name="oOnReverseColor">印字データの反転時の描画色を返す</param>
        /// <param name="oOffReverseColor">非印字データの反転時の描画色を返す</param>
        /// <param name="bReverse">描画色を反転させるか</param>
        protected void GetColor(bool bErrored, bool bGlobalRefered, out System.Windows.Media.Color oOnColor, out System.Windows.Media.Color oOffColor, out System.Windows.Media.Color oOnReverseColor, out System.Windows.Media.Color oOffReverseColor, out bool bReverse)
        {
            // Reverse printing is signalled separately so the caller can swap on and off colours.
            bReverse = false;
            if (this.ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                bReverse = true;
            }

            // 編集中でない場合、共有参照の色分けをしない
            if (!this.ObjectViewModel.IsEditMode)
            {
                // Shared-reference tinting appears only while editing; in print or preview it is
                // forced off.
                bGlobalRefered = false;
            }

            // エラー率（黒だめ枠割れ等と判定した場合）、印刷対象外に反したオブジェクトの場合
            if (bErrored)
            {
                // Errors override the normal palette: the printed parts turn orange, or for
                // reverse printing the unprinted parts do.
                if (ObjectData.PrintColor == EnumPrintColor.Reverse)
                {
                    oOnColor = Colors.Transparent;      // ONの描画色
                    oOffColor = Colors.Orange;             // OFFの描画色
                    oOnReverseColor = oOffColor;        // ONの反転色
                    oOffReverseColor = oOnColor;        // OFFの反転色
                }
                else if (ObjectData.PrintColor == EnumPrintColor.Red)
                {
                    oOnColor = Colors.Orange;             // ONの描画色
                    oOffColor = Colors.Transparent;             // OFFの描画色
                    // Red errors keep red as the reversed on colour.
                    oOnReverseColor = Colors.Red;          // ONの反転色
                    oOffReverseColor = oOnColor;        // OFFの反転色
                }
                else
                {
                    oOnColor = Colors.Orange;             // ONの描画色
                    oOffColor = Colors.Transparent;             // OFFの描画色
                    oOnReverseColor = oOffColor;        // ONの反転色
                    oOffReverseColor = oOnColor;        // OFFの反転色
                }
            }
            else
            {
                // Defaults: black on a transparent background, with the green channel raised to
                // 128 when the object is shared-referenced.
                oOnColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 0);
                oOffColor = Colors.Transparent;
                oOnReverseColor = oOffColor;
                oOffReverseColor = oOnColor;

                // Print, Condition and NotPrint each pick colours by print colour; an unrecognised
                // mode keeps the defaults above.
                switch (ObjectData.PrintMode)
                {
                    case EnumPrintMode.Print:
                        {
                            switch (ObjectData.PrintColor)
                            {
                                case EnumPrintColor.Black:
                                    break;
                                case EnumPrintColor.LightGray:
                                    // Grey shades pair with an opposite shade for the reversed off
                                    // colour: light grey draws with dark grey reversed, and dark
                                    // grey the other way round.
                                    oOnColor = Color.FromArgb(255, 192, (bGlobalRefered) ? (byte)128 : (byte)192, 192);
                                    oOffReverseColor = Color.FromArgb(255, 64, (bGlobalRefered) ? (byte)128 : (byte)64, 64);
                                    break;
                                case EnumPrintColor.Gray:
                                    oOnColor = Color.FromArgb(255, 128, 128, 128);
                                    oOffReverseColor = oOnColor;
                                    break;
                                case EnumPrintColor.DarkGray:
                                    oOnColor = Color.FromArgb(255, 64, (bGlobalRefered) ? (byte)128 : (byte)64, 64);
                                    oOffReverseColor = Color.FromArgb(255, 192, (bGlobalRefered) ? (byte)128 : (byte)192, 192);
                                    break;
                                case EnumPrintColor.Reverse:
                                    // Reverse printing swaps roles: the on part is transparent and
                                    // the off part takes the ink colour.
                                    oOnColor = Colors.Transparent;
                                    oOffColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 0);
                                    oOnReverseColor = oOffColor;
                                    oOffReverseColor = oOnColor;
                                    break;
                                case EnumPrintColor.Red:
                                    oOnColor = Color.FromArgb(255, 255, (bGlobalRefered) ? (byte)128 : (byte)0, 0);
                                    oOnReverseColor = Colors.Red;
                                    oOffReverseColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 0);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        }
                    case EnumPrintMode.Condition:
                        {
                            switch (ObjectData.PrintColor)
                            {
                                // Conditional printing uses a blue channel of 128 to tell it apart
                                // from plain printing.
                                case EnumPrintColor.Reverse:
                                    oOnColor = Colors.Transparent;
                                    oOffColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 128);
                                    oOnReverseColor = oOffColor;
                                    oOffReverseColor = oOnColor;
                                    break;
                                case EnumPrintColor.Red:
                                    oOnColor = Color.FromArgb(255, 255, (bGlobalRefered) ? (byte)128 : (byte)0, 128);
                                    oOnReverseColor = Colors.Red;
                                    oOffReverseColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 128);
                                    break;
                                default:
                                    // Outside edit mode the conditional colour is not applied and
                                    // the default stays.
                                    if (this.ObjectViewModel.IsEditMode)
                                    {
                                        oOnColor = Color.FromArgb(255, 0, (bGlobalRefered) ? (byte)128 : (byte)0, 128);
                                    }
                                    oOffReverseColor = oOnColor;
                                    break;
                            }
                            break;
                        }
                    case EnumPrintMode.NotPrint:
                        {
                            switch (ObjectData.PrintColor)
                            {
                                case EnumPrintColor.Reverse:
                                    oOnColor = Colors.Transparent;
                                    // Objects not printed use a mid grey with all channels at 96,
                                    // again with green at 128 when shared-referenced.
                                    oOffColor = Color.FromArgb(255, 96, (bGlobalRefered) ? (byte)128 : (byte)96, 96);
                                    oOnReverseColor = oOffColor;
                                    oOffReverseColor = oOnColor;
                                    break;
                                case EnumPrintColor.Red:
                                    oOnColor = Color.FromArgb(255, 255, (bGlobalRefered) ? (byte)128 : (byte)96, 96);
                                    oOnReverseColor = Colors.Red;
                                    oOffReverseColor = Color.FromArgb(255, 96, (bGlobalRefered) ? (byte)128 : (byte)96, 96);
                                    break;
                                default:
                                    if (this.ObjectViewModel.IsEditMode)
                                    {
                                        oOnColor = Color.FromArgb(255, 96, (bGlobalRefered) ? (byte)128 : (byte)96, 96);
                                    }
                                    oOffReverseColor = oOnColor;
                                    break;
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>エラー率（黒だめ枠割れ等と判定した場合）と参照しているか判定</summary>
        /// <param name="bErrored">エラー率（Has/None）</param>
        /// <param name="bGlobalRefered">共有参照を有するか</param>
        /// <returns></returns>
        protected EnumAttributeType GetObjectAttribute(bool bErrored, bool bGlobalRefered)
        {
            // Precedence is Error, then NotPrint, then Global, then Normal.
            if (bErrored)
            {
                // エラー率（黒だめ枠割れ等と判定した場合）
                return EnumAttributeType.Error;
            }
            else
            {
                if (ObjectData.PrintMode == EnumPrintMode.NotPrint)
                {
                    return EnumAttributeType.NotPrint;
                }
                else
                {
                    if (bGlobalRefered)
                    {
                        return EnumAttributeType.Global;
                    }
                    else
                    {
                        return EnumAttributeType.Nomal;
                    }
                }
            }
        }

        /// <summary>描画ライブラリで使用する倍率を取得する為のメソッド。</summary>
        protected static double GetRevisionValue(double nPrinterDpm)
        {
            // The dots-per-millimetre is rounded half away from zero, then multiplied by 25.4 to
            // get dots per inch; the result is 96 divided by that. 11.8 rounds to 12, giving 304.8
            // and about 0.315. A value rounding to zero divides by zero and gives infinity.
            double value = Math.Round(nPrinterDpm, 0, MidpointRounding.AwayFromZero) * 25.4;
            return 96d / value;
        }


        /// <summary>印刷対象外検証:カラープリンタの色がなるオブジェクトが重なってはいけない</summary>
        /// <param name="sError">エラー情報</param>
        protected bool IsValidOverlayColorPrinter(out string sError)
        {
            // Starts valid; the first overlapping pair found sets the error and returns.
            sError = string.Empty;

            // 印刷対象外
            if (m_oViewModel == null ||
                m_oViewModel.Settings == null ||
                m_oViewModel.Settings.DeviceType != EnumDeviceType.ColorPrinter)
            {
                // Only colour printers are checked; with no view model, settings or another device
                // the shape is valid.
                return true;
            }

            bool bIsShapeRed = false;
            // Lines, circles and rectangles count as one group and graphics as another; any other
            // shape type is not checked.
            switch (ShapeType)
            {
                case EnumShapeType.Line:
                case EnumShapeType.Circle:
                case EnumShapeType.Rectangle:
                    bIsShapeRed = true;
                    break;
                case EnumShapeType.Graphic:
                    bIsShapeRed = false;
                    break;
                default:
                    return true;
            }

            foreach (AreaShapeBase oObject in m_oViewModel.AreaShapes)
            {
                // 自分自身　or 比較条件外のオブジェクトはスキップ
                if (oObject != this && oObject.IsEnableObject)
                {
                    bool bIsObjectRed = false;
                    // 対象外の形状の場合はスキップ
                    switch (oObject.ShapeType)
                    {
                        case EnumShapeType.Line:
                        case EnumShapeType.Circle:
                        case EnumShapeType.Rectangle:
                            bIsObjectRed = true;
                            break;
                        case EnumShapeType.Graphic:
                            bIsObjectRed = false;
                            break;
                        default:
                            continue;
                    }

                    // Two shapes from the line, circle and rectangle group may overlap; any
                    // overlapping pair that involves a graphic is an error.
                    if (!(bIsShapeRed && bIsObjectRed))
                    {
                        Rect oPixelRect = this.PixelRectWithRotation;
                        Rect oPixelObjectRect = oObject.PixelRectWithRotation;

                        Rect oIntersectPixelRect = Rect.Intersect(oPixelRect, oPixelObjectRect);

                        // 交差エリアがある場合はエラー
                        if (!oIntersectPixelRect.IsEmpty)
                        {
                            sError = ERROR_COLOR_OVERLAY;
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>描画位置を補正する</summary>
        private void UpdateRect()
        {
            // 定義ファイルの場合
            if (ObjectData == null)
            {
                // Definition files have no data, so there is nothing to push to the view model.
                return;
            }

            // Position, then size, then relative position, so the relative calculation sees the
            // updated values.
            UpdateDotX();
            UpdateDotY();
            UpdateDotWidth();
            UpdateDotHeight();
            UpdateRelativePosition();
        }


        /// <summary>1ドット単位のX方向座標オフセット量を更新する</summary>
        protected void UpdateDotX()
        {
            // Passes DotX, so subclass overrides of DotX reach the view model.
            m_oViewModel.SetDotX(this, DotX);
        }

        /// <summary>1ドット単位のY方向座標オフセット量を更新する</summary>
        protected void UpdateDotY()
        {
            m_oViewModel.SetDotY(this, DotY);
        }


        #region 反転グラフィックス表示

        /// <summary>反転系オブジェクトの色を更新する</summary>
        /// <param name="bBack">背面検証(TRUE/FALSE)</param>
        /// <param name="bFrontReverse">手前反転検証(TRUE/FALSE)</param>
        /// <param name="oOnColor">Onの色</param>
        /// <param name="oOffColor">Offの色</param>
        /// <param name="oReverseGeometry">手前反転の形状</param>
        protected void ShowReverseOverlay(bool bBack, bool bFrontReverse, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, Geometry oReverseGeometry)
        {
            GeometryGroup geometryGroup;
            // The centre of DotRect is the pivot, and the unrotated origin is the point being
            // turned.
            IntPoint center = DotRect.Center;
            IntPoint origin = GetRotationLocation(EnumRotation.Rotation0);

            //印字位置算出用に配置位置の中心点を指定して回転処理させる
            RotateTransform rotate = new RotateTransform();
            // Negative angles turn counterclockwise in WPF; Rotation0 keeps angle zero, which
            // makes the vector zero.
            switch (Rotation)
            {
                case EnumRotation.Rotation90:
                    rotate.Angle = -270;
                    break;
                case EnumRotation.Rotation180:
                    rotate.Angle = -180;
                    break;
                case EnumRotation.Rotation270:
                    rotate.Angle = -90;
                    break;
                default:
                    break;
            }
            rotate.CenterX = center.X;
            rotate.CenterY = center.Y;

            //回転で算出した移動ベクトルを求める
            Point transformVector = rotate.Transform(origin.ToPoint());
            Vector vector = Point.Subtract(transformVector, origin.ToPoint());

            // The vector is rounded to whole dots before being passed on.
            int vectorX = (int)Math.Round(vector.X);
            int vectorY = (int)Math.Round(vector.Y);

            // The reverse content is created once and kept among ShapeContents; Dispose drops the
            // reference.
            if (m_oReverseShape == null)
            {
                m_oReverseShape = new ReverseShapeContent();
                ShapeContents.Add(m_oReverseShape);
            }

            m_oReverseShape.Visibility = Visibility.Visible;
            // The reverse content draws the shapes behind it and returns through geometryGroup the
            // geometry to cut out of the clip.
            m_oReverseShape.Show(this, m_oViewModel.AreaShapes, bBack, oOffColor, oOnColor, vectorX, vectorY, out geometryGroup, true);

            PathGeometry oBaseGeometry = null;
            PathGeometry oClip = null;

            //クリッピング設定をTransformGroupから取得
            Transform transform = GetReverseClipTransform(vectorX, vectorY);

            //シートサイズをビュー上の表示サイズに変換するために
            //ビューの表示倍率と表示解像度から値を取得
            Rect oSheetRect = new Rect(0.0, 0.0, PixelWidth, PixelHeight);

            //手前反転がある場合は手前反転位置をクリッピング
            if (oReverseGeometry != null)
            {
                //シートのサイズのクリッピングから手前反転位置をクリッピングしていく
                oBaseGeometry = Geometry.Combine(new RectangleGeometry(oSheetRect), oReverseGeometry, GeometryCombineMode.Exclude, null);
            }

            Geometry oReverseGeometry2 = geometryGroup;
            if (oBaseGeometry == null)
            {
                //手前反転がなければシートサイズから線の描画位置をクリッピング
                oClip = Geometry.Combine(new RectangleGeometry(oSheetRect), oReverseGeometry2, GeometryCombineMode.Exclude, transform);
            }
            else
            {
                //手前反転を除外した領域から線の描画位置をクリッピング
                oClip = Geometry.Combine(oBaseGeometry, oReverseGeometry2, GeometryCombineMode.Exclude, transform);
            }
            m_oReverseShape.Clip = oClip;
        }

        /// <summary>反転している範囲をクリッピングするため、座標と角度を取得</summary>
        /// <param name="nVectorX">座標取得（X軸）</param>
        /// <param name="nVectorY">座標取得（Y軸）</param>
        private Transform GetReverseClipTransform(int nVectorX, int nVectorY)
        {

            //座標と角度を保持
            TransformGroup oTranGroup = new TransformGroup();
            // A translation followed by a rotation; at Rotation0 the rotation is zero, leaving a
            // plain shift by the vector in pixels.
            TranslateTransform oTrans = new TranslateTransform();
            RotateTransform oRorate = new RotateTransform();
            oTranGroup.Children.Add(oTrans);
            oTranGroup.Children.Add(oRorate);

            //反転している範囲をクリッピングするために座標と角度を取得
            switch (Rotation)
            {
                // 正像の場合
                case EnumRotation.Rotation0:
                    oTrans.X = GetPixelX(nVectorX);
                    oTrans.Y = GetPixelY(nVectorY);
                    oRorate.Angle = 0;

                    break;
                // recenterだと-90度移動
                case EnumRotation.Rotation90:
                    oTrans.X = GetPixelY(nVectorY);
                    oTrans.Y = GetPixelY(nVectorY);
                    oRorate.Angle = -90;
                    // The quarter-turn cases rotate around half the reverse content's height and
                    // width, so they read m_oReverseShape, which ShowReverseOverlay creates before
                    // calling here.
                    oRorate.CenterX = m_oReverseShape.Height / 2;
                    oRorate.CenterY = m_oReverseShape.Width / 2;

                    break;
                case EnumRotation.Rotation180:
                    oTrans.X = -GetPixelX(nVectorX);
                    oTrans.Y = -GetPixelY(nVectorY);
                    // The half turn rotates about the default centre of (0,0) after shifting by
                    // the negated vector.
                    oRorate.Angle = -180;
                    break;
                //recenterだと-270度移動
                case EnumRotation.Rotation270:
                    oTrans.X = GetPixelY(nVectorX);
                    oTrans.Y = GetPixelY(nVectorX);
                    oRorate.Angle = -270;
                    oRorate.CenterX = m_oReverseShape.Height / 2;
                    oRorate.CenterY = m_oReverseShape.Width / 2;

                    break;
                default:
                    break;
            }

            return oTranGroup;
        }

        #endregion
        #region 回転

        /// <summary>印字原点座標取得</summary>
        /// <param name="eRotation">回転角度指定</param>
        protected IntPoint GetRotationLocation(EnumRotation eRotation)
        {
            // 印字原点と形状の矩形の中心を保持し、
            // 形状の矩形の中心が、原点に軸に時計回りの回転の原点に移動した場合の印字原点を取得する

            switch (Rotation)
            {
                // The outer switch is the current cached rotation and the inner one the target
                // rotation; the result is the origin after turning about the centre of DotRect. At
                // Rotation0 with (100,200) and size 50×20, Rotation90 gives (115,235), keeping the
                // centre at (125,210).
                case EnumRotation.Rotation0:
                    switch (eRotation)
                    {
                        case EnumRotation.Rotation0:
                            return new IntPoint(DotX, DotY);
                        case EnumRotation.Rotation90:
                            // Integer division truncates, so when width and height differ by an
                            // odd number the centre can move by one dot.
                            return new IntPoint(DotX + ((DotWidth - DotHeight) / 2), DotY + ((DotWidth + DotHeight) / 2));
                        case EnumRotation.Rotation180:
                            return new IntPoint(DotX + DotWidth, DotY + DotHeight);
                        case EnumRotation.Rotation270:
                            return new IntPoint(DotX + ((DotWidth + DotHeight) / 2), DotY - ((DotWidth - DotHeight) / 2));
                        default:
                            break;
                    }
                    break;
                case EnumRotation.Rotation90:
                    switch (eRotation)
                    {
                        case EnumRotation.Rotation0:
                            return new IntPoint(DotX - ((DotWidth - DotHeight) / 2), DotY - ((DotWidth + DotHeight) / 2));
                        case EnumRotation.Rotation90:
                            return new IntPoint(DotX, DotY);
                        case EnumRotation.Rotation180:
                            return new IntPoint(DotX + ((DotWidth + DotHeight) / 2), DotY - ((DotWidth - DotHeight) / 2));
                        case EnumRotation.Rotation270:
                            return new IntPoint(DotX + DotHeight, DotY - DotWidth);
                        default:
                            break;
                    }
                    break;
                case EnumRotation.Rotation180:
                    switch (eRotation)
                    {
                        case EnumRotation.Rotation0:
                            return new IntPoint(DotX - DotWidth, DotY - DotHeight);
                        case EnumRotation.Rotation90:
                            return new IntPoint(DotX - ((DotWidth + DotHeight) / 2), DotY + ((DotWidth - DotHeight) / 2));
                        case EnumRotation.Rotation180:
                            return new IntPoint(DotX, DotY);
                        case EnumRotation.Rotation270:
                            return new IntPoint(DotX + ((DotWidth - DotHeight) / 2), DotY - ((DotWidth + DotHeight) / 2));
                        default:
                            break;
                    }
                    break;
                case EnumRotation.Rotation270:
                    switch (eRotation)
                    {
                        case EnumRotation.Rotation0:
                            return new IntPoint(DotX - ((DotWidth + DotHeight) / 2), DotY + ((DotWidth - DotHeight) / 2));
                        case EnumRotation.Rotation90:
                            return new IntPoint(DotX - DotHeight, DotY + DotWidth);
                        case EnumRotation.Rotation180:
                            return new IntPoint(DotX + ((DotWidth - DotHeight) / 2), DotY + ((DotWidth + DotHeight) / 2));
                        case EnumRotation.Rotation270:
                            return new IntPoint(DotX, DotY);
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            // An unrecognised rotation falls through to a zero point.
            return default(IntPoint);
        }

        /// <summary>
        /// 形状を回転させます。
        /// </summary>
        /// <param name="eRotation">回転の指定情報</param>
        private void Rotate(EnumRotation eRotation)
        {
            // 回転に使用する角度を取得
            double nAngle = Library.GetRotationAngle(eRotation);

            // 回転要素を初期化
            var oCenterPoint = DotRect.Center;
            // 回転情報を生成
            RotateTransform oRotation = new RotateTransform();
            // The pivot is taken from DotRect while the cache still holds the old rotation, so it
            // is the centre before the change.
            oRotation.Angle = nAngle;
            oRotation.CenterX = oCenterPoint.X;
            oRotation.CenterY = oCenterPoint.Y;

            // The unrotated origin is computed once per call while the cache still holds the old
            // rotation.
            if (!m_bIsPointRotaion0)
            {
                // 印字原点　と　オブジェクトの中心角度を取得する
                m_oPointRotation0 = GetRotationLocation(EnumRotation.Rotation0);
                m_bIsPointRotaion0 = true;
            }
            // 回転修正中は、Trueを設定
            m_bRotating = true;

            // 標準エフェクトの場合
            if (m_oEffectType == EnumEffectType.None)
            {
                // 回転を反映したベクトルを含まない XY座標値
                var nSourceVec = m_oPointRotation0.ToPoint();
                // 回転角度から書き足すベクトルを取得する
                var nRotateVec = Point.Subtract(oRotation.Transform(nSourceVec), nSourceVec);

                // Rotating the unrotated origin about the centre by the new angle gives the new
                // print origin; rounding snaps it to whole dots.
                var nVectorX = (int)Math.Round(nRotateVec.X);
                var nVectorY = (int)Math.Round(nRotateVec.Y);
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        // Subclass offsets are added in the direction each rotation gives them,
                        // swapping X and Y at the quarter turns.
                        ObjectData.X = m_oPointRotation0.X + nVectorX + DotXOffset;
                        ObjectData.Y = m_oPointRotation0.Y + nVectorY + DotYOffset;
                        break;
                    case EnumRotation.Rotation90:
                        ObjectData.X = m_oPointRotation0.X + nVectorX + DotYOffset;
                        ObjectData.Y = m_oPointRotation0.Y + nVectorY - DotXOffset;
                        break;
                    case EnumRotation.Rotation180:
                        ObjectData.X = m_oPointRotation0.X + nVectorX - DotXOffset;
                        ObjectData.Y = m_oPointRotation0.Y + nVectorY - DotYOffset;
                        break;
                    case EnumRotation.Rotation270:
                        ObjectData.X = m_oPointRotation0.X + nVectorX - DotYOffset;
                        ObjectData.Y = m_oPointRotation0.Y + nVectorY + DotXOffset;
                        break;
                    default:
                        break;
                }
                // The shift undoes the origin move in pixels, and the rotation centre is
                // recomputed from it.
                m_oTranslateRotate.X = -GetPixelX(nVectorX);
                m_oTranslateRotate.Y = -GetPixelY(nVectorY);
                m_oRotate.Angle = nAngle;
                m_oRotate.CenterX = PixelWidth / 2 + m_oTranslateOrigin.X + m_oTranslateRotate.X;
                m_oRotate.CenterY = PixelHeight / 2 + m_oTranslateOrigin.Y + m_oTranslateRotate.Y;
            }

            // 保持値を更新する
            m_eRotation = eRotation;
            m_bIsPointRotaion0 = false;
            // 更新中は、Falseを設定
            m_bRotating = false;

            // 実線アダーナの方向を更新
            if (m_bAddSelectedAdorner)
            {
                // The adorner now receives the new rotation.
                m_oSelectedAdorner.UpdateShapeRotation(this.Rotation);
            }
        }

        #endregion
        #region 移動

        /// <summary>左に移動する</summary>
        /// <param name="nDotOffset">1回で移動するドットサイズ</param>
        private bool MoveLeft(int nDotOffset)
        {
            // X移動出来ないオブジェクトはFalse
            if (!CanMoveX)  { return false; }
            // Moves the data directly; the X change then updates the view model and raises
            // AreaChanged.
            ObjectData.X -= nDotOffset;
            return true;
        }


        /// <summary>上に移動する</summary>
        /// <param name="nDotOffset">1回で移動するドットサイズ</param>
        private bool MoveUp(int nDotOffset)
        {
            // No CanMoveY check here.
            ObjectData.Y -= nDotOffset;
            return true;
        }


        /// <summary>右に移動する</summary>
        /// <param name="nDotOffset">1回で移動するドットサイズ</param>
        private bool MoveRight(int nDotOffset)
        {
            // X移動出来ないオブジェクトはFalse
            if (!CanMoveX) { return false; }
            ObjectData.X += nDotOffset;
            return true;
        }


        /// <summary>下に移動する</summary>
        /// <param name="nDotOffset">1回で移動するドットサイズ</param>
        private bool MoveDown(int nDotOffset)
        {
            ObjectData.Y += nDotOffset;
            return true;
        }

        #endregion

        /// <summary>実線アダーナの大きさ変更を伝える</summary>
        protected void SelectedAdornerResizing(Rect oResizingRect)
        {
            // Converts the adorner's local rectangle into canvas pixels by adding PixelX and
            // PixelY; width and height pass through unchanged.
            EventHandler<ResizingEventArgs> oHandler = Resizing;

            if (oHandler != null)
            {
                Rect oRect = oResizingRect;
                oRect.X = PixelX + oResizingRect.X;
                oRect.Y = PixelY + oResizingRect.Y;
                oRect.Width = oResizingRect.Width;
                oRect.Height = oResizingRect.Height;
                oHandler(this, new ResizingEventArgs(oRect));
            }
        }

        /// <summary> 可変印刷の場合、相対位置と間隔を更新</summary>
        protected void UpdateRelativePosition()
        {
            // Only variable-label sheets track relative positions; any missing settings object or
            // missing design object collection ends the method quietly.
            if (m_oViewModel == null || m_oViewModel.Settings == null || m_oViewModel.Settings.SheetSettings == null || !m_oViewModel.Settings.SheetSettings.IsVariableLabel
                || m_oViewModel.DesignObjects == null)
            {
                return;
            }
            // アンドゥ・リドゥ時の参照更新時は、相対位置と間隔を再計算しない。
            if (m_oViewModel.ReplacingUndoRedo)
            {
                // During undo or redo the stored relative values are kept as they are.
                return;
            }

            // The second argument is true outside edit mode.
            m_oViewModel.DesignObjects.CalculateRelativePosition(ObjectData, !ObjectViewModel.IsEditMode);

            // The distance to the underlying object is refreshed only for objects flagged for it,
            // and only when one is found.
            if (ObjectData.IsCalDistanceFromObj)
            {
                DesignObject oUnderlyingObject = m_oViewModel.DesignObjects.GetUnderlyingObject(ObjectData);
                if (oUnderlyingObject != null)
                {
                    ObjectData.SetCurrentDistanceFromOjbect(oUnderlyingObject, !ObjectViewModel.IsEditMode);
                }
            }
        }

        /// <summary>形状のロード処理</summary>
        private void AreaShapeBase_Loaded(object sender, RoutedEventArgs e)
        {
            // ラベル表示
            if (this.ObjectViewModel.IsEditMode)
            {
                // Done on Loaded because AdornerLayer.GetAdornerLayer needs the element to be in
                // the visual tree.
                var oDisplay = m_oViewModel.IsFrontSheet ? m_oViewModel.Settings.FrontDisplaySettings : m_oViewModel.Settings.BackDisplaySettings;
                if (oDisplay.ItemSettings.ObjectNameVisibility == true)
                {
                    // Created without checking for an existing label; Unloaded removes it and
                    // clears the field, so each load pairs with one unload.
                    this.m_oNameAdorner = new ObjectNameAdorner(this, oDisplay);
                    AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                    if (oLayer != null)
                    {
                        oLayer.Add(this.m_oNameAdorner);
                    }
                }

                if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    // The status frame colour is chosen from the data error and shared-reference
                    // state, on colour printers only.
                    EnumAttributeType eAttributeType = GetObjectAttribute(this.ObjectViewModel.IsDataError, this.ObjectData.HasGlobalInfoReference);
                    // オブジェクトステータス枠を表示する
                    DisplayColorObjectStatus(eAttributeType, false);
                }
            }
        }

        /// <summary>形状のアンロード処理</summary>
        private void AreaShapeBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the label and clearing the field lets a later Loaded or
            // RefreshDisplaySetting add it again.
            if (this.m_oNameAdorner != null)
            {
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(this.m_oNameAdorner);
                }
                this.m_oNameAdorner = null;
            }
        }

        /// <summary>オブジェクトモデルのプロパティが変更したとき発生するイベント</summary>
        protected override void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base runs first so its own handling precedes this class's updates.
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                // ドットのX座標
                case "X":
                    // ドットのX座標を更新
                    UpdateDotX();
                    // Coordinate writes made while rotating do not raise AreaChanged; the rotation
                    // change raises it once.
                    if (!m_bRotating)
                    {
                        // 形状の情報を通知
                        NotifyAreaChanged();
                    }
                    break;
                // ドットのY座標
                case "Y":
                    // ドットのY座標を更新
                    UpdateDotY();
                    // 可変印刷の場合、相対位置と間隔を更新
                    UpdateRelativePosition();
                    if (!m_bRotating)
                    {
                        // 形状の情報を通知
                        NotifyAreaChanged();
                    }
                    break;
                // ドットの幅
                case "AreaShapeWidth":
                    // ドットの幅を更新
                    UpdateDotWidth();
                    // 幅高さを更新
                    UpdateWidthHeight();
                    // 形状の情報を通知
                    NotifyAreaChanged();
                    break;
                // ドットの高さ
                case "AreaShapeHeight":
                    // ドットの高さを更新
                    UpdateDotHeight();
                    // 可変印刷の場合、相対位置と間隔を更新
                    UpdateRelativePosition();
                    // 幅高さを更新
                    UpdateWidthHeight();
                    // 形状の情報を通知
                    NotifyAreaChanged();
                    break;
                // ドットの回転
                case "Rotation":
                    // The only place the cached rotation is updated, which moves the origin and
                    // transform for the new rotation.
                    Rotate(ObjectData.Rotation);
                    // 形状の情報を通知
                    NotifyAreaChanged();
                    break;
                // 操作可能フラグ
                case "CanMouseOperation":
                    // 実線アダーナのハンドの状態を更新する
                    ChangeSelectedHandleAdorner();
                    break;
            }
        }

        /// <summary>幅高さを更新する</summary>
        protected void UpdateWidthHeight()
        {
            // Recomputes the rotation shift from DotRect for the cached rotation. At Rotation180
            // with size 50×20 dots it becomes the negated pixel width and height.
            switch (Rotation)
            {
                // 90°
                case EnumRotation.Rotation90:
                    m_oTranslateRotate.X = GetPixelX(DotRect.Width - DotRect.Height) / 2;
                    m_oTranslateRotate.Y = -GetPixelY(DotRect.Width + DotRect.Height) / 2;
                    break;
                // 180°
                case EnumRotation.Rotation180:
                    m_oTranslateRotate.X = -GetPixelX(DotRect.Width);
                    m_oTranslateRotate.Y = -GetPixelY(DotRect.Height);
                    break;
                // 270°
                case EnumRotation.Rotation270:
                    m_oTranslateRotate.X = -GetPixelX(DotRect.Width + DotRect.Height) / 2;
                    m_oTranslateRotate.Y = -GetPixelY(DotRect.Width - DotRect.Height) / 2;
                    break;
                // 正像(0°)
                case EnumRotation.Rotation0:
                    // Rotation0 leaves the shift as it is but still updates the centre below.
                    break;
                default:
                    // An unrecognised rotation returns without touching the centre.
                    return;
            }
            // 原点情報を更新
            this.UpdateCanvasRotate();
        }

        #region メソッドのオーバーライド

        /// <summary>選択アダーナの大きさを変更する</summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">イベントによって送信されるデータ</param>
        protected override void SelectedAdorner_Resizing(object sender, ShapeAdorner.ResizingEventArgs e)
        {
            // Turns the base adorner's resize event into this class's Resizing event in canvas
            // pixels.
            SelectedAdornerResizing(e.ResizingRect);
        }
        #endregion
        #region サブクラス

        ///<summary>マップ情報の強制印字エラー箇所に重なった領域を保持する</summary>
        protected class IntersectInfo
        {
            /// <summary>
            /// Rectangle in the shape's local pixel frame, produced by GetOverlayClip's rotation
            /// mapping.
            /// </summary>
            private System.Windows.Rect m_oRect;
            private System.Windows.Media.Color m_oColor;

            /// <summary>
            ///強制印字エラー箇所に重なった領域を保持する。
            ///</summary>
            public IntersectInfo(System.Windows.Rect oRect, System.Windows.Media.Color oColor)
            {
                // Both values are structs, so later changes by the caller are not seen.
                m_oRect = oRect;
                m_oColor = oColor;
            }

            /// <summary>
            ///基準座標（移動しないオブジェクト）の地点を取得します。
            ///</summary>
            public System.Windows.Rect Rect
            {
                get { return m_oRect; }
            }

            /// <summary>
            ///交差矩形が描画する際の色を提供する。
            ///</summary>
            public System.Windows.Media.Color Color
            {
                get { return m_oColor; }
            }

            /// <summary>
            ///交差矩形の色情報をARGB値を返す。
            ///</summary>
            public int ArgbColor
            {
                get
                {
                    // Conversion to a packed ARGB integer is done by LibImage.
                    return LibImage.ToArgb(m_oColor);
                }
            }

            /// <summary>
            ///交差矩形に座標が中に入っているかを返す。
            ///</summary>
            public bool ContainsPoint(int nX, int nY)
            {
                // Pixel containment test on the stored rectangle.
                return m_oRect.Contains(nX, nY);
            }
        }
        #endregion
    }
}
