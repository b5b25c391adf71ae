/*
 * Defines a printable triangle design object that keeps its own height, width, line type, border
 * thickness, fill flag and two color settings, and mirrors its height and width into the base
 * object's area rectangle. The factory clamps a requested rectangle to printer limits and shifts
 * its corner to suit the chosen rotation. Size changes go through the Height and Width setters,
 * which raise change notifications and resize the base area, and the area-size overrides route
 * back into those same setters. At print time GetPrintingMode chooses between a printer command
 * and a rendered bitmap. The variable methods keep the color settings' references in step when
 * variables move between global and local numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Media;

using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 三角形オブジェクト。
    /// </summary>
    [Serializable]
    public class Triangle : DesignObject
    {
        #region 定数
        /// <summary>
        /// 規定値等の定義。
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 既定値等の定義。
            /// </summary>
            public Const()
            {
            }

            /// <summary>
            /// 高さ。
            /// </summary>
            public struct Height
            {
                /// <summary>
                /// Default is passed to MmToDot with the design's dot density to get the fallback
                /// value given to GetRangeValue in the constructor. Min is used as a dot count, and
                /// Max is converted with MmToDot in ExchangeDpm for devices other than the Telrivia
                /// printer.
                /// </summary>
                internal const double Default = 10.0;
                public const int Min = 8;
                public const decimal Max = 1456;
            }

            /// <summary>
            /// 横幅。
            /// </summary>
            public struct Width
            {
                /// <summary>
                /// Same roles as the height constants, applied to the width.
                /// </summary>
                internal const double Default = 10.0;
                public const int Min = 8;
                public const decimal Max = 1456;
            }

            /// <summary>
            /// 線幅。
            /// </summary>
            public struct BorderThickness
            {
                /// <summary>
                /// Default is stored directly as the thickness by the constructor. Max caps the
                /// thickness for the Telrivia printer in ExchangeDpm, MmMax is converted with
                /// MmToDot to cap it for other devices, and Min is the lower bound in both cases.
                /// </summary>
                internal const int Default = 2;
                public const int Max = 99;
                public const double MmMax = 100.0;
                public const int Min = 1;
            }

            /// <summary>データタイプ。</summary>
            public struct DataType
            {
                /// <summary>既定値。</summary>
                public const EnumDataType Default = EnumDataType.Variable;
            }

            /// <summary>
            /// 反転するか？
            /// </summary>
            internal struct IsBackground
            {
                /// <summary>既定値。</summary>
                internal const bool Default = false;
            }

            /// <summary>
            /// 変数扱いか？
            /// </summary>
            public struct IsVariable
            {
                public const bool Default = false;
            }

            internal struct LineType
            {
                internal const EnumLineType Default = EnumLineType.Solid;
            }
        }
        #endregion

        #region メンバ変数。
        /// <summary>直線の種類</summary>
        private EnumLineType m_eLineType;
        /// <summary>線の太さ</summary>
        private int m_nBorderThickness;
        /// <summary>塗りつぶして敷くかどうか</summary>
        private bool m_bIsBackground;
        /// <summary>三角形の高さ(半角でのドット数)</summary>
        private int m_nHeight;
        /// <summary>三角形の底辺長さ(半角でのドット数)</summary>
        private int m_nWidth;
        /// <summary>直線色</summary>
        private ObjectColorSettings m_oLineColor;
        /// <summary>背景色</summary>
        private ObjectColorSettings m_oBackGroundColor;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public Triangle()
            : base(EnumObjectType.Triangle)
        {
        }

        /// <summary>
        /// 新規作成時に利用する既定値付きのインスタンスを作成します。
        /// </summary>
        /// <returns>新しいインスタンス。</returns>
        public static Triangle CreateDefaultDataInstance( string sName, IntRect oRect, EnumRotation eRotation )
        {
            return new Triangle( sName, oRect, eRotation );
        }
        private Triangle( string sName, IntRect oRect, EnumRotation eRotation )
            : base(EnumObjectType.Triangle, sName)
        {
            // Set when clamping changes either requested dimension; only then is the corner moved
            // for rotation further down.
            bool bFixSizeFlag = false;

            // New triangles start as a solid, unfilled outline, so they already meet the
            // solid-line and no-fill parts of the command test in GetPrintingMode.
            m_eLineType = EnumLineType.Solid;
            m_nBorderThickness = Const.BorderThickness.Default;
            m_bIsBackground = false;

            // 変数かどうかは、明示的に定義するまで変数にしない
            m_oLineColor = new ObjectColorSettings( Colors.Black, false, EnumDataType.Variable );
            m_oBackGroundColor = new ObjectColorSettings( Colors.Transparent, false, EnumDataType.Variable );

            // Both rotation groups apply identical clamping: each requested size is passed to
            // GetRangeValue with its Min constant, the printer area height as upper bound, and a
            // fallback derived from the Default constant. A rotation outside the four listed cases
            // leaves both sizes at zero.
            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    {
                        int nMin;

                        nMin = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                        m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nMin);

                        // Any difference between the requested and the stored value marks the
                        // rectangle as adjusted.
                        if (oRect.Height != m_nHeight)
                        {
                            bFixSizeFlag = true;
                        }
                        nMin = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
                        // The width is also bounded by the printer area's height, the same bound
                        // used for the height.
                        m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nMin);
                        if (oRect.Width != m_nWidth)
                        {
                            bFixSizeFlag = true;
                        }
                        break;
                    }
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    {
                        int nMin;


                        nMin = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                        m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nMin);
                        if (oRect.Height != m_nHeight)
                        {
                            bFixSizeFlag = true;
                        }

                        nMin = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
                        m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nMin);
                        if (oRect.Width != m_nWidth)
                        {
                            bFixSizeFlag = true;
                        }

                        break;
                    }
            }

            // 引数のRectの座標にはきっと.0.から伸びるオブジェクトの意図だと思われる。
            // 回転させるわけだから、回転状態打つ決めて座標を調整する。
            IntPoint _Location = oRect.Location;
            // The size always comes from the clamped fields, while the corner stays as passed
            // unless a dimension was adjusted.
            IntSize _Size = new IntSize(this.m_nWidth, this.m_nHeight);
            // When the size was adjusted, the corner is pulled back by the stored size on the axes
            // the rotation flips. With Rotation180, a corner at (100, 200) and a stored size of 80
            // by 60 becomes (20, 140). Rotation90 moves only Y, Rotation270 moves only X, and
            // Rotation0 keeps the corner.
            if (bFixSizeFlag)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation90:
                        _Location.Y = oRect.Location.Y - m_nHeight;
                        break;
                    case EnumRotation.Rotation180: 
                        _Location.X = oRect.Location.X - m_nWidth;
                        _Location.Y = oRect.Location.Y - m_nHeight;
                        break;
                    case EnumRotation.Rotation270:  
                        _Location.X = oRect.Location.X - m_nWidth; 
                        break;
                    default:
                        break;
                }
            }
            // Writes through the base property rather than this class's override, so location and
            // size are set directly without passing through FitToAreaShapeSize and the Height and
            // Width setters.
            base.AreaShapeRect = new IntRect( _Location, _Size );
            base.Rotation = eRotation;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// このオブジェクトの「座標」をマウスなどのパスで直接操作または設定できるかどうか。<br />
        /// 直接座標を変更できないオブジェクトの場合は、プロパティウインドウからの操作に制限される。
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get { return true; }
        }

        /// <summary>
        /// オブジェクトの名前を取得します。
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            // Looked up by resource key; unlike TypeString, a failed lookup here is not caught.
            get { return Manager.Design.GetBaseString("ObjectName.Triangle"); }
        }

        /// <summary>
        /// オブジェクトの種類を取得します。
        /// </summary>
        [XmlIgnore]
        public override string TypeString
        {
            // Any exception from the lookup yields an empty string instead of propagating.
            get { try { return Manager.Design.GetBaseString("ObjectType.Triangle"); } catch { return string.Empty; } }
        }

        /// <summary>
        /// 印刷設定が「グローバル変数」を参照しているかどうか。
        /// </summary>
        [XmlIgnore]

        public override bool HasGlobalInfoReference
        {
            get
            {
                // Result is true if the base object already reports a global reference, or if the
                // background or line color is a variable whose reference is Global. Both colors
                // are dereferenced directly here, so they must be non-null when the base reports
                // false.
                bool bHasGlobalInfoReference = false;
                if (base.HasGlobalInfoReference == true)
                {
                    bHasGlobalInfoReference = true;
                }
                else if (this.BackGroundColor.IsVariable == true && this.BackGroundColor.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global)
                {
                    bHasGlobalInfoReference = true;
                }
                else if (this.LineColor.IsVariable == true && this.LineColor.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global)
                {
                    bHasGlobalInfoReference = true;
                }

                return bHasGlobalInfoReference;
            }
        }

        /// <summary>
        /// 現在設定されているデータを表す文字列を取得します。
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get { return string.Empty; }
        }

        /// <summary>直線の種類。</summary>
        public EnumLineType LineType
        {
            get { return this.m_eLineType; }
            set
            {
                // Setters raise notifications only when the value actually changes. PrintingMode
                // is notified as well because line type, thickness, fill, height and width all
                // feed GetPrintingMode.
                if (value != this.m_eLineType)
                {
                    this.m_eLineType = value;
                    NotifyPropertyChanged("LineType");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>線の太さ。</summary>
        public int BorderThickness
        {
            get { return this.m_nBorderThickness; }
            set
            {
                if (value != this.m_nBorderThickness)
                {
                    this.m_nBorderThickness = value;
                    NotifyPropertyChanged("BorderThickness");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>塗りつぶして敷くかどうか。</summary>
        public bool IsBackground
        {
            get { return this.m_bIsBackground; }
            set
            {
                if (value != this.m_bIsBackground)
                {
                    this.m_bIsBackground = value;
                    NotifyPropertyChanged("IsBackground");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>高さ。</summary>
        public int Height
        {
            get
            {
                return this.m_nHeight;
            }
            set
            {
                if (value != this.m_nHeight)
                {
                    this.m_nHeight = value;
                    NotifyPropertyChanged("Height");
                    NotifyPropertyChanged("PrintingMode");
                    // After the new height is stored and announced, the base area rectangle is
                    // resized so AreaShapeHeight reflects it.
                    this.UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>横幅。</summary>
        public int Width
        {
            get
            {
                return this.m_nWidth;
            }
            set
            {
                if (value != this.m_nWidth)
                {
                    // Same path as Height: store the value, notify, then resize the base area from
                    // both dimensions.
                    this.m_nWidth = value;
                    NotifyPropertyChanged("Width");
                    NotifyPropertyChanged("PrintingMode");
                    this.UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>直線色</summary>
        public ObjectColorSettings LineColor
        {
            get { return this.m_oLineColor; }
            set
            {
                // Change is detected by reference, so assigning an equal but distinct instance
                // still notifies, while editing the existing instance in place does not.
                if (!object.ReferenceEquals(this.m_oLineColor, value))
                {
                    this.m_oLineColor = value;
                    NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>背景色</summary>
        public ObjectColorSettings BackGroundColor
        {
            get { return this.m_oBackGroundColor; }
            set
            {
                if (!object.ReferenceEquals(this.m_oBackGroundColor, value))
                {
                    this.m_oBackGroundColor = value;
                    NotifyPropertyChanged("BackGroundColor");
                }
            }
        }

        #region オブジェクトが持つ機能に由来するプロパティ
        /// <summary>
        /// このオブジェクトがコンパクト設定を提供するかどうか。
        /// </summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            get { return true; }
        }

        /// <summary>
        /// このオブジェクトが基本設定を提供するかどうか。
        /// </summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get { return true; }
        }

        /// <summary>
        /// 必要に応じて独自実装する、オブジェクト領域の横幅を取得および設定します。<br />
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeWidth
        {
            get { return base.AreaShapeWidth; }
            set
            {
                // Area size edits are redirected into the Width and Height setters, so the
                // triangle's own fields remain the source of the size and the base area follows
                // through UpdateAreaShapeRect.
                this.FitToAreaShapeSize(value, this.AreaShapeHeight);
            }
        }

        /// <summary>
        /// 必要に応じて独自実装する、オブジェクト領域の高さを取得および設定します。<br />
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeHeight
        {
            get { return base.AreaShapeHeight; }
            set
            {
                this.FitToAreaShapeSize(this.AreaShapeWidth, value);
            }
        }

        /// <summary>
        /// 必要に応じて独自実装する、オブジェクト領域の横幅と高さを取得および設定します。<br />
        /// </summary>
        [XmlIgnore]
        public override IntSize AreaShapeSize
        {
            get { return base.AreaShapeSize; }
            set
            {
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// オブジェクト領域の横幅、高さとオブジェクトの座標を取得および設定します。
        /// </summary>
        [XmlIgnore]
        public override IntRect AreaShapeRect
        {
            get { return base.AreaShapeRect; }
            set
            {
                // The location is set first, then the size is applied through the same setters as
                // the other area overrides.
                this.Location = value.Location;
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// 注釈を描画できるかどうか。
        /// </summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            // Annotations are allowed only when the object's print mode is Print.
            get { if (this.PrintMode != EnumPrintMode.Print) { return false; } return true; }
        }

        #endregion
        #endregion

        #region 複写。
        /// <summary>
        /// オブジェクトを複写します。
        /// </summary>
        /// <returns>新しいインスタンス。</returns>
        public override object Clone()
        {
            // The base copy is cast back to Triangle, and the simple settings are assigned through
            // the public setters. Those setters notify on the copy and, for Height and Width,
            // resize its base area whenever the values differ.
            Triangle oTriangle = (Triangle)base.Clone();
            oTriangle.LineType = this.LineType;
            oTriangle.BorderThickness = this.BorderThickness;
            oTriangle.IsBackground = this.IsBackground;
            oTriangle.Height = this.Height;
            oTriangle.Width = this.Width;

            // Each color is cloned so the copy does not share a settings instance with the
            // original, and a null color stays null. These go straight into the fields, so no
            // change notification is raised for them.
            if (this.LineColor != null)
            {
                oTriangle.m_oLineColor = this.LineColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oTriangle.m_oLineColor = null;
            }
            if (this.BackGroundColor != null)
            {
                oTriangle.m_oBackGroundColor = this.BackGroundColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oTriangle.m_oBackGroundColor = null;
            }
            return oTriangle;
        }
        #endregion

        #region ドット密度変更。
        /// <summary>
        /// ドット密度を変換する場合：拡大率を渡します。
        /// </summary>
        /// <param name="nOldDpm">現在のドット密度。</param>
        /// <param name="nNewDpm">変更後のドット密度。</param>
        /// <param name="oNewPrinterInfo">変更後のプリンタ情報</param>
        /// <param name="oDeviceType">出力先デバイスの種類</param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base conversion runs first. Each dimension is then rescaled from the old to the
            // new dot density and clamped to a range that depends on the output device. Each
            // assignment goes through its setter, which fires notifications and, for height and
            // width, resizes the area.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);
            this.BorderThickness = Library.ExchangeDpm(this.BorderThickness, nOldDpm, nNewDpm);
            // The Telrivia printer caps thickness at the fixed Max; other devices cap it at MmMax
            // converted to dots at the new density.
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.BorderThickness = Library.RoundRange(this.BorderThickness, Const.BorderThickness.Min, Const.BorderThickness.Max);
            }
            else
            {
                int nMax = Library.MmToDot(nNewDpm, Const.BorderThickness.MmMax);
                this.BorderThickness = Library.RoundRange(this.BorderThickness, Const.BorderThickness.Min, nMax);
            }
            this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // For the Telrivia printer the height is bounded by the new printer area height;
                // other devices use Const.Height.Max converted to dots.
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                int nMax = Library.MmToDot(nNewDpm, Const.Height.Max);
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, nMax);
            }
            this.Width = Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // The width uses the same bounds as the height, including the printer area height
                // for the Telrivia printer.
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                int nMax = Library.MmToDot(nNewDpm, Const.Width.Max);
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, nMax);
            }
        }
        #endregion

        #region 印刷モード取得。
        /// <summary>
        /// 印刷モード取得。
        /// </summary>
        /// <returns>印刷モード</returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // コマンド方式の条件：ソリッド（実線）で背景設定なしで高さ・幅が垂直水平オブジェクトと同じ場合に
            if (m_eLineType == EnumLineType.Solid && !m_bIsBackground && oPrinterInfo.TriangleCommand.InBounds(m_nHeight, m_nWidth, m_nBorderThickness))
            {
                // Command mode requires a solid line, no fill, and the printer's triangle command
                // accepting this height, width and thickness; anything else falls back to a
                // rendered bitmap.
                return EnumPrintingMode.Command;
            }
            else
            {
                return EnumPrintingMode.Graphic;
            }
        }
        #endregion

        #region グラフィックデータ取得。
        /// <summary>
        /// グラフィック方式の印刷データを取得します。
        /// </summary>
        /// <param name="nPixelWidth">出力された印刷データの横幅のドット数。</param>
        /// <param name="nPixelHeight">出力された印刷データの高さのドット数。</param>
        /// <returns>印刷データ。</returns>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // The triangle is drawn in the on color over opaque white, which serves as the off
            // color.
            Color oOnColor = this.GetOnColor();
            Color oOffColor = Color.FromArgb(255, 255, 255, 255);
            // Identity mapping, so dot sizes reach the brush builder unscaled.
            Func<int, double> oFunc = (nDot) => { return nDot; };

            System.Windows.Media.Geometry geometry;

            // The brush is built at the stored width by height for the Telrivia printer device
            // type.
            var _Brush = TriangleShapeContent.GetBrush(this, new Size(m_nWidth, m_nHeight), oOnColor, oOffColor, false,        
                      oFunc,true, out geometry, EnumDeviceType.TelriviaPrinter, null);

            // The brush is rasterized with the half-tone method at the same size, and the out
            // parameters receive the pixel dimensions of the returned data.
            byte[] aGraphicData = CreateGraphicDataCore(_Brush, EnumConvertMethod.HalfTone,  bDebugSaveFile, m_nWidth, m_nHeight,
                                                     out nPixelWidth, out nPixelHeight);
             
            return aGraphicData;
        }
        #endregion

        #region 長辺の取得
        /// <summary>
        /// Returns the length of a slanted side, treating the triangle as isosceles with base Width
        /// and height Height. Width / 2 is integer division and the result is floored: Height 40
        /// and Width 60 give sqrt(1600 + 900) = 50, and Width 61 also gives 50.
        /// </summary>
        public int GetSideLength()
        {
            var _Length = Math.Sqrt(Math.Pow(this.Height, 2) + Math.Pow(this.Width / 2, 2));
            var _ret = (int)Math.Floor(_Length);
            return _ret;
        }
        #endregion

        #region コマンド送信における座標変換の取得
        /// <summary>
        /// Returns the point sent with a triangle command, which is the stored corner moved by half
        /// the size along the axis the rotation selects. With X 100, Y 50, Width 60 and Height 40,
        /// Rotation0 gives (130, 50), Rotation90 (100, 30), Rotation180 (70, 50) and Rotation270
        /// (100, 70). Halves are truncated, and any other rotation takes the Rotation0 result.
        /// </summary>
        public IntPoint GetCommandLocate()
        {
            if (Rotation == EnumRotation.Rotation90)
            {
                return new IntPoint(X, Y - Height / 2);
            }
            else if (Rotation == EnumRotation.Rotation180)
            {
                return new IntPoint(X - Width / 2, Y);
            }
            else if (Rotation == EnumRotation.Rotation270)
            {
                return new IntPoint(X, Y + Height / 2);
            }

            return new IntPoint(X + Width / 2, Y);
        }
        #endregion 

        #region 変数系独自実装
        /// <summary>
        /// 指定の変数をこのオブジェクトから参照する場合のVariableReferenceをローカルに変更します。
        /// </summary>
        /// <param name="oGlobalVariableNumber">変更されるグローバル変数が参照している参照先の変数番号</param>
        /// <param name="oLocalVariableNumber">変更されるグローバル変数がローカル変数へ変換されるときの、新しい変数番号</param>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // After the base object is converted, each color that is a Global variable pointing at
            // the given number is switched to Local and given a clone of the new local number.
            // Colors pointing elsewhere, or not typed as Variable, are left unchanged.
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);
            if (this.m_oLineColor != null)
            {
                if (this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Global)
                {
                    if (this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber) == true)
                    {
                        this.m_oLineColor.VariableReference = EnumVariableReference.Local;
                        this.m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                    }
                }
            }
            if (this.m_oBackGroundColor != null)
            {
                if (this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global)
                {
                    if (this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber) == true)
                    {
                        this.m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
                        this.m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                    }
                }
            }
        }

        /// <summary>
        /// 指定の変数をこのオブジェクトから参照する場合のVariableReferenceをグローバルに変更します。
        /// </summary>
        /// <param name="oLocalVariableNumber">変更されるローカル変数が参照している参照先の変数番号</param>
        /// <param name="oGlobalVariableNumber">変更されるローカル変数がグローバル変数へ変換されるときの、新しい変数番号</param>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // Mirror of ImportVariable for Local to Global. Here the passed global number instance
            // is stored as is, whereas ImportVariable stores a clone.
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);
            if (this.m_oLineColor != null)
            {
                if (this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Local)
                {
                    if (this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.Equals(oLocalVariableNumber) == true)
                    {
                        this.m_oLineColor.VariableReference = EnumVariableReference.Global;
                        this.m_oLineColor.VariableNumber = oGlobalVariableNumber;
                    }
                }
            }
            if (this.m_oBackGroundColor != null)
            {
                if (this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local)
                {
                    if (this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber) == true)
                    {
                        this.m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
                        this.m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
                    }
                }
            }
        }

        /// <summary>
        /// このオブジェクトが参照するグローバル変数のリストを取得します。
        /// </summary>
        /// <returns>参照するグローバル変数の変数番号のリスト。</returns>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // Appends to the base list each color that is a Global variable with a valid number.
            // If both colors use the same number, it is added twice.
            List<VariableNumber> oRetList = base.GetGlobalVariableNumbers();
            if (this.m_oLineColor != null)
            {
                if (this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Global)
                {
                    if (this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.IsValid == true)
                    {
                        oRetList.Add(this.m_oLineColor.VariableNumber);
                    }
                }
            }
            if (this.m_oBackGroundColor != null)
            {
                if (this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global)
                {
                    if (this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.IsValid == true)
                    {
                        oRetList.Add(this.m_oBackGroundColor.VariableNumber);
                    }
                }
            }
            return oRetList;
        }

        /// <summary>
        /// このオブジェクトが参照するローカル変数のリストを取得します。
        /// </summary>
        /// <returns>参照するローカル変数の変数番号のリスト。</returns>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // Same filter as GetGlobalVariableNumbers, but for colors with Local references.
            List<VariableNumber> oRetList = base.GetLocalVariableNumbers();
            if (this.m_oLineColor != null)
            {
                if (this.m_oLineColor.DataType == EnumDataType.Variable && this.m_oLineColor.VariableReference == EnumVariableReference.Local)
                {
                    if (this.m_oLineColor.VariableNumber != null && this.m_oLineColor.VariableNumber.IsValid == true)
                    {
                        oRetList.Add(this.m_oLineColor.VariableNumber);
                    }
                }
            }
            if (this.m_oBackGroundColor != null)
            {
                if (this.m_oBackGroundColor.DataType == EnumDataType.Variable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local)
                {
                    if (this.m_oBackGroundColor.VariableNumber != null && this.m_oBackGroundColor.VariableNumber.IsValid == true)
                    {
                        oRetList.Add(this.m_oBackGroundColor.VariableNumber);
                    }
                }
            }
            return oRetList;
        }

        /// <summary>
        /// どこかの処理で変数が変更された時に呼ばれます。
        /// </summary>
        public override void VariableChanged()
        {
            base.VariableChanged();
            // Listeners of VariableNumber are told only after the base has handled the change.
            NotifyPropertyChanged("VariableNumber");
        }
        #endregion

        #region 独自実装系
        /// <summary>
        /// ２辺のサイズに合わせてRect全体のサイズを変更しておく
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            // Copies both stored dimensions into the base area. Writing the base properties rather
            // than the overrides keeps this from calling FitToAreaShapeSize and looping back into
            // the setters.
            base.AreaShapeWidth = this.Width;
            base.AreaShapeHeight = this.Height;
        }
        /// <summary>
        /// 指定のサイズに合わせて、高さ・幅のプロパティを変更します。
        /// </summary>
        /// <param name="nNewWidth">新しい横幅</param>
        /// <param name="nNewHeight">新しい高さ</param>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            // 強引でしょうか。
            this.Width = nNewWidth;
            // Width is applied before Height, and each setter that sees a change resizes the base
            // area on its own, so a change to both dimensions updates the area twice.
            this.Height = nNewHeight;
        }
        #endregion
    }
}
