/*
 * Holds the shared state and drawing hooks of a ruler control. The scale settings live in private
 * fields whose setters also record, as flags, which settings have been assigned. HasParameter
 * reports whether every setting of the current mode has been supplied. Design mode is defined by
 * coordinate unit, rotation, zoom, dot density and start dot; graphic mode by display unit,
 * rotation, zoom and start pixel. Subclasses override Show and ShowMouseDrag to draw, while the
 * base supplies the mouse pointer line, the drag reset and the derived Scale, Dpi and ActualRect
 * values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Xml.Linq;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Controls
{
    public partial class RulerBase : LingualUserControl
    {
        #region protected

        /// <summary>
        /// DragThickness is the height of the highlighted band that a subclass draws for a mouse
        /// drag.
        /// </summary>
        protected class Const
        {
            /// <summary>
            /// ドラッグ範囲の太さ
            /// </summary>
            public const double DragThickness = 10d;
        }
        #endregion


        #region 変数
        /// <summary>
        /// ルーラーのスケールが規定されているか
        /// </summary>
        [Flags]
        private enum EnumHasParameter
        {
            /// <summary>
            /// Each setting owns one bit. DesignAll combines the five design bits and GraphicAll
            /// the four graphic bits; Rotation and Zoom belong to both.
            /// </summary>
            CoordinateUnit = 0x01,
            Rotation = 0x02,
            Zoom = 0x04,
            DotDensity = 0x08,
            StartDot = 0x10,
            DisplayUnit = 0x20,
            StartPixel = 0x40,
            DesignAll = CoordinateUnit | Rotation | Zoom | DotDensity | StartDot,
            GraphicAll = Rotation | Zoom | DisplayUnit | StartPixel,
            None = 0x00
        }

        /// <summary>
        /// Starts as None and only gains bits; no code here clears a flag once it is set.
        /// </summary>
        private EnumHasParameter m_eHasParameter;

        /// <summary>
        /// 横方向のルーラーか
        /// </summary>
        private bool m_bIsHorizontal;

        /// <summary>
        /// デザインか
        /// </summary>
        private bool m_bIsDesign = true;

        /// <summary>
        /// 回転
        /// </summary>
        private EnumRotation m_eRotaiton;

        /// <summary>
        /// 拡大率
        /// </summary>
        private int m_nZoom;

        /// <summary>
        /// 単位
        /// </summary>
        private EnumCoordinateUnit m_eCoordinateUnit;

        /// <summary>
        /// 物理解像度(dpc)
        /// </summary>
        private double m_nDotDensity;


        /// <summary>
        /// 開始ドット
        /// </summary>
        private int m_nStartDot;


        /// <summary>
        /// 表示単位
        /// </summary>
        private EnumDisplayUnit m_eEnumDisplayUnit;


        /// <summary>
        /// 開始ピクセル
        /// </summary>
        private double m_nStartPixel;
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsHorizontal">横方向のルーラーか</param>
        protected RulerBase(bool bIsHorizontal)
        {
            // InitializeComponent must run before anything touches shpBase, shpReverse or
            // linMousePos.
            InitializeComponent();
            this.SnapsToDevicePixels = true;
            // Clipping to bounds keeps ticks and labels drawn past the edge from spilling outside
            // the control.
            this.ClipToBounds = true;
            m_bIsHorizontal = bIsHorizontal;
            m_eHasParameter = EnumHasParameter.None;
        }
        #endregion

        #region public

        /// <summary>
        /// デザインを設定/取得します。
        /// </summary>
        public virtual bool IsDesign
        {
            set
            {
                // Changing the mode does not redraw; the next Show call or setting change applies
                // it, and HasParameter then checks the other mode's flags.
                m_bIsDesign = value;
            }
            get
            {
                return m_bIsDesign;
            }
        }


        /// <summary>
        /// 回転を設定/取得します。
        /// </summary>
        public virtual EnumRotation Rotation
        {
            get
            {
                return m_eRotaiton;
            }
            set
            {
                m_eRotaiton = value;
                m_eHasParameter |= EnumHasParameter.Rotation;
            }
        }

        /// <summary>
        /// 拡大率を設定/取得します。
        /// </summary>
        public virtual int Zoom
        {
            get
            {
                return m_nZoom;
            }
            set
            {
                m_nZoom = value;
                m_eHasParameter |= EnumHasParameter.Zoom;
            }
        }

        /// <summary>
        /// ルーラーのスケールは規定されているか
        /// </summary>
        protected bool HasParameter
        {
            get
            {
                if (IsDesign)
                {
                    // The test is equality, not containment. Once settings of both modes have been
                    // assigned, neither DesignAll nor GraphicAll matches, and HasParameter stays
                    // false.
                    return (m_eHasParameter == EnumHasParameter.DesignAll);
                }
                else
                {
                    return (m_eHasParameter == EnumHasParameter.GraphicAll);
                }
            }
        }

        /// <summary>
        /// 表示矩形を取得します。
        /// </summary>
        protected Rect ActualRect
        {
            get
            {
                return new Rect(0, 0, ActualWidth, ActualHeight);
            }
        }

        /// <summary>
        /// Dpiを取得します。
        /// </summary>
        protected float Dpi
        {
            get
            {
                // A horizontal ruler measures along X, so it uses the horizontal DPI; a vertical
                // ruler uses the vertical DPI.
                if (m_bIsHorizontal)
                {
                    return LibImage.DpiX;
                }
                else
                {
                    return LibImage.DpiY;
                }
            }
        }

        /// <summary>
        /// 拡大比率を取得します。
        /// </summary>
        protected decimal Scale
        {
            get
            {
                // Zoom is a percentage, so 150 gives 1.5; the decimal result keeps the callers'
                // decimal arithmetic exact.
                return (decimal)Zoom / 100;
            }
        }

        /// <summary>
        /// ルーラー線の太さを取得します。
        /// </summary>
        protected double LineThickness
        {
            get
            {
                // Lines are never thicker than 1; below 100 percent they thin in proportion, so
                // Zoom 50 gives 0.5.
                if (Zoom >= 100)
                {
                    return 1d;
                }
                return Zoom / 100d;
            }
        }


        /// <summary>
        /// 単位を設定/取得します。
        /// </summary>
        public virtual EnumCoordinateUnit CoordinateUnit
        {
            get
            {
                return m_eCoordinateUnit;
            }
            set
            {
                m_eCoordinateUnit = value;
                m_eHasParameter |= EnumHasParameter.CoordinateUnit;
            }
        }

        /// <summary>
        /// 物理解像度(dpc)を設定/取得します。
        /// </summary>
        public virtual double DotDensity
        {
            get
            {
                return m_nDotDensity;
            }
            set
            {
                m_nDotDensity = value;
                m_eHasParameter |= EnumHasParameter.DotDensity;
            }
        }


        /// <summary>
        /// 開始ドットを設定/取得します。
        /// </summary>
        public virtual int StartDot
        {
            get
            {
                return m_nStartDot;
            }
            set
            {
                m_nStartDot = value;
                m_eHasParameter |= EnumHasParameter.StartDot;
            }
        }


        /// <summary>
        /// 表示単位を設定/取得します。
        /// </summary>
        public virtual EnumDisplayUnit DisplayUnit
        {
            get
            {
                return m_eEnumDisplayUnit;
            }
            set
            {
                m_eEnumDisplayUnit = value;
                m_eHasParameter |= EnumHasParameter.DisplayUnit;
            }
        }

        /// <summary>
        /// 開始ピクセル数を設定/取得します。
        /// </summary>
        public virtual double StartPixel
        {
            get
            {
                return m_nStartPixel;
            }
            set
            {
                m_nStartPixel = value;
                m_eHasParameter |= EnumHasParameter.StartPixel;
            }
        }

        /// <summary>
        /// ルーラーを再描画します。
        /// </summary>
        public virtual void Show()
        {
        }

        /// <summary>
        /// ルーラー表示用の設定情報を格納し、ルーラーを再描画します。
        /// </summary>
        /// <param name="eUnit">単位</param>
        /// <param name="eRotation">回転</param>
        /// <param name="nZoom">倍率</param>
        /// <param name="nDotDensity">物理解像度(dpc)</param>
        /// <param name="nStartDot">表示開始ドット</param>
        public virtual void Show(EnumCoordinateUnit eUnit, EnumRotation eRotation, int nZoom, double nDotDensity, int nStartDot)
        {
            // 設定を格納
            CoordinateUnit = eUnit;
            // Each assignment goes through the virtual property, so a subclass's override of that
            // setter runs here too and may redraw after each value.
            Rotation = eRotation;
            Zoom = nZoom;
            DotDensity = nDotDensity;
            StartDot = nStartDot;
        }

        /// <summary>
        /// ルーラー表示用の設定情報を格納し、ルーラーを再描画します。
        /// </summary>
        /// <param name="eUnit">表示単位</param>
        /// <param name="eRotation">回転</param>
        /// <param name="nZoom">倍率</param>
        /// <param name="nStartPixel">表示開始ピクセル数</param>
        public virtual void Show(EnumDisplayUnit eUnit, EnumRotation eRotation, int nZoom, int nStartPixel)
        {
            // 設定を格納
            DisplayUnit = eUnit;
            // Graphic settings mark DisplayUnit and StartPixel as supplied, together with the
            // shared Rotation and Zoom.
            Rotation = eRotation;
            Zoom = nZoom;
            StartPixel = nStartPixel;
        }


        /// <summary>
        /// マウスポインタの位置をルーラー上に表示します。
        /// </summary>
        /// <param name="oPoint">マウスポインタの位置</param>
        public void ShowMousePointer(Point oPoint)
        {
            // Showing the pointer line first clears any drag highlight.
            HideMouseDrag();
            linMousePos.Visibility = Visibility.Visible;
            if (m_bIsHorizontal)
            {
                // On a horizontal ruler the line is 2 pixels wide, spans the full height and is
                // moved to the pointer's X through its left margin. The vertical case mirrors this
                // using Y and the top margin.
                linMousePos.Width = 2;
                linMousePos.Y2 = this.ActualHeight;
                linMousePos.Margin = new Thickness(oPoint.X, 0d, 0d, 0d);
            }
            else
            {
                linMousePos.Height = 2;
                linMousePos.X2 = this.ActualWidth;
                linMousePos.Margin = new Thickness(0d, oPoint.Y, 0d, 0d);
            }
            linMousePos.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 矢印を非表示にする
        /// </summary>
        public void HideMousePointer()
        {
            linMousePos.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// マウスドラッグの範囲をルーラー上に表示します。
        /// </summary>
        public virtual void ShowMouseDrag(Rect oRect)
        {
        }

        /// <summary>
        /// マウスドラッグを解除
        /// </summary>
        public void HideMouseDrag()
        {
            // Removing the clip shows the whole normal scale again, and hiding shpReverse removes
            // the inverted band.
            shpBase.Clip = null;
            shpReverse.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// マウスの状態を解除
        /// </summary>
        public void HideMouseState()
        {
            // Clears both the pointer line and any drag highlight.
            HideMousePointer();
            HideMouseDrag();
        }
        #endregion
    }
}
