using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 定形図形オブジェクト（星型、矢印）。
    /// A layout stores it among the design objects as &lt;AutoShape&gt; (DesignObjectSettings). The
    /// printer has no command for these outlines, so an auto shape always prints as a graphic
    /// drawn from its outline at its own dot size. The line and background colours may come from
    /// variables, like the other figures.
    /// </summary>
    [Serializable()]
    public class AutoShape : DesignObject
    {
        #region フィールド
        private EnumAutoShapeType m_eAutoShapeType;
        private EnumLineType m_eLineType;
        private int m_nBorderThickness;
        private bool m_bIsBackground;
        private int m_nHeight;
        private int m_nWidth;
        private ObjectColorSettings m_oLineColor;
        private ObjectColorSettings m_oBackGroundColor;
        #endregion

        #region ctor
        /// <summary>ctor（読込用）</summary>
        public AutoShape() : base(EnumObjectType.AutoShape)
        {
        }

        /// <summary>新規オブジェクトの生成</summary>
        public static AutoShape CreateDefaultDataInstance(string sName, EnumAutoShapeType eAutoShapeType, IntRect oRect, EnumRotation eRotation)
        {
            return new AutoShape(sName, eAutoShapeType, oRect, eRotation);
        }

        private AutoShape(string sName, EnumAutoShapeType eAutoShapeType, IntRect oRect, EnumRotation eRotation)
            : base(EnumObjectType.AutoShape, sName)
        {
            this.m_eAutoShapeType = eAutoShapeType;
            this.m_eLineType = EnumLineType.Solid;
            this.m_nBorderThickness = Const.BorderThickness.Default;
            this.m_bIsBackground = false;
            this.m_oLineColor = new ObjectColorSettings(Colors.Black, false, EnumDataType.Variable);
            this.m_oBackGroundColor = new ObjectColorSettings(Colors.Transparent, false, EnumDataType.Variable);
            // Both width and height are capped by the printable area's height.
            int nMax = Manager.Design.PrinterInfo.Area.Height;
            int nDefault = Library.MmToDot(Manager.Design.DotDensity, Const.Size.Default);
            this.m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Size.Min, nMax, nDefault);
            this.m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Size.Min, nMax, nDefault);
            // The base setter is used so the clamped sizes are stored without going through the
            // Width and Height setters and their notifications.
            base.AreaShapeRect = new IntRect(oRect.Location, new IntSize(this.m_nWidth, this.m_nHeight));
            this.Rotation = eRotation;
        }
        #endregion

        #region 定数
        /// <summary>定数情報</summary>
        public class Const
        {
            /// <summary>幅・高さ</summary>
            public struct Size
            {
                /// <summary>
                /// The default size is in millimetres and is converted to dots with the design's
                /// density.
                /// </summary>
                internal const double Default = 10;
                /// <summary>
                /// The minimum size is in dots.
                /// </summary>
                public const int Min = 8;
                public const decimal Max = 1456;
            }

            /// <summary>線の太さ</summary>
            public struct BorderThickness
            {
                /// <summary>
                /// The default thickness is in dots.
                /// </summary>
                internal const int Default = 2;
                public const int Min = 1;
                public const int Max = 99;
                /// <summary>
                /// The thickness limit is in millimetres and is used for devices other than the own
                /// printer.
                /// </summary>
                public const double MmMax = 100;
            }
        }
        #endregion

        #region 公開プロパティ
        /// <summary>図形の種類</summary>
        public EnumAutoShapeType AutoShapeType
        {
            get { return this.m_eAutoShapeType; }
            set
            {
                if (value != this.m_eAutoShapeType)
                {
                    this.m_eAutoShapeType = value;
                    this.NotifyPropertyChanged("AutoShapeType");
                }
            }
        }

        /// <summary>線の属性</summary>
        public EnumLineType LineType
        {
            get { return this.m_eLineType; }
            set
            {
                if (value != this.m_eLineType)
                {
                    this.m_eLineType = value;
                    this.NotifyPropertyChanged("LineType");
                }
            }
        }

        /// <summary>線の太さ(dot)</summary>
        public int BorderThickness
        {
            get { return this.m_nBorderThickness; }
            set
            {
                if (value != this.m_nBorderThickness)
                {
                    this.m_nBorderThickness = value;
                    this.NotifyPropertyChanged("BorderThickness");
                }
            }
        }

        /// <summary>背景塗りつぶし設定</summary>
        public bool IsBackground
        {
            get { return this.m_bIsBackground; }
            set
            {
                if (value != this.m_bIsBackground)
                {
                    this.m_bIsBackground = value;
                    this.NotifyPropertyChanged("IsBackground");
                }
            }
        }

        /// <summary>高さ(dot)</summary>
        public int Height
        {
            get { return this.m_nHeight; }
            set
            {
                if (value != this.m_nHeight)
                {
                    this.m_nHeight = value;
                    this.NotifyPropertyChanged("Height");
                    // This goes through base.AreaShapeSize and not the override. The override sets
                    // Width and Height, which would recurse back here.
                    base.AreaShapeSize = new IntSize(this.m_nWidth, this.m_nHeight);
                }
            }
        }

        /// <summary>幅(dot)</summary>
        public int Width
        {
            get { return this.m_nWidth; }
            set
            {
                if (value != this.m_nWidth)
                {
                    this.m_nWidth = value;
                    this.NotifyPropertyChanged("Width");
                    // This goes through base.AreaShapeSize and not the override. The override sets
                    // Width and Height, which would recurse back here.
                    base.AreaShapeSize = new IntSize(this.m_nWidth, this.m_nHeight);
                }
            }
        }

        /// <summary>線色設定</summary>
        public ObjectColorSettings LineColor
        {
            get { return this.m_oLineColor; }
            set
            {
                // The comparison is by reference. A different instance with equal values still
                // notifies, but changing the current instance in place does not.
                if (!object.ReferenceEquals(value, this.m_oLineColor))
                {
                    this.m_oLineColor = value;
                    this.NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>背景色設定</summary>
        public ObjectColorSettings BackGroundColor
        {
            get { return this.m_oBackGroundColor; }
            set
            {
                // The comparison is by reference. A different instance with equal values still
                // notifies, but changing the current instance in place does not.
                if (!object.ReferenceEquals(value, this.m_oBackGroundColor))
                {
                    this.m_oBackGroundColor = value;
                    this.NotifyPropertyChanged("BackGroundColor");
                }
            }
        }

        /// <summary>移動可能か</summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get { return true; }
        }

        /// <summary>種類を表す文字列</summary>
        [XmlIgnore]
        public override string NameString
        {
            get { return Manager.Design.GetBaseString("ObjectName.AutoShape"); }
        }

        /// <summary>種類を表す文字列</summary>
        [XmlIgnore]
        public override string TypeString
        {
            get
            {
                try
                {
                    return Manager.Design.GetBaseString("ObjectType.AutoShape");
                }
                catch
                {
                    // A missing resource string gives an empty type name instead of throwing.
                    return string.Empty;
                }
            }
        }

        /// <summary>データ部分を表す文字列</summary>
        [XmlIgnore]
        public override string DataString
        {
            get { return string.Empty; }
        }

        /// <summary>GLOBAL変数参照している場合、true</summary>
        [XmlIgnore]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // Null colour settings count as no reference.
                return base.HasGlobalInfoReference
                    || (this.m_oLineColor != null && this.m_oLineColor.IsVariable && this.m_oLineColor.VariableReference == EnumVariableReference.Global)
                    || (this.m_oBackGroundColor != null && this.m_oBackGroundColor.IsVariable && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global);
            }
        }

        /// <summary>簡易設定をサポートしているか</summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            get { return true; }
        }

        /// <summary>基本設定をサポートしているか</summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get { return true; }
        }

        /// <summary>重ね印刷で使用可能か（発行モードが印刷の場合のみ）</summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            // Overlay printing is allowed only in Print mode.
            get { return this.PrintMode == EnumPrintMode.Print; }
        }

        /// <summary>範囲プロパティの矩形（幅と高さは図形の幅と高さ）</summary>
        [XmlIgnore]
        public override IntRect AreaShapeRect
        {
            get { return base.AreaShapeRect; }
            set
            {
                // Width and Height each push their own size to the base, so this raises two size
                // updates.
                this.Location = value.Location;
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }

        /// <summary>範囲プロパティ値：サイズ</summary>
        [XmlIgnore]
        public override IntSize AreaShapeSize
        {
            get { return base.AreaShapeSize; }
            set
            {
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>複製データの返却（色設定は複製する）</summary>
        public override object Clone()
        {
            AutoShape oShape = (AutoShape)base.Clone();
            // The colour settings are copied because ImportVariable and ExportVariable change them
            // in place. Sharing them would let a clone's variable edits reach the original.
            oShape.m_oLineColor = this.m_oLineColor?.Clone() as ObjectColorSettings;
            oShape.m_oBackGroundColor = this.m_oBackGroundColor?.Clone() as ObjectColorSettings;
            return oShape;
        }

        /// <summary>プリンタの解像度が変化した際に、線の太さと大きさを変換する</summary>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base conversion runs first, and then the shape's own thickness and size are
            // rescaled.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            bool bOwnPrinter = oDeviceType == EnumDeviceType.TelriviaPrinter;
            // On the own printer the thickness limit is fixed at 99 dots. On other devices it is
            // 100 mm converted at the new density.
            int nMaxThickness = bOwnPrinter ? Const.BorderThickness.Max : Library.MmToDot(nNewDpm, Const.BorderThickness.MmMax);
            this.BorderThickness = Library.RoundRange(Library.ExchangeDpm(this.BorderThickness, nOldDpm, nNewDpm), Const.BorderThickness.Min, nMaxThickness);

            // On the own printer the size limit is the new printable area's height. On other
            // devices it is 1456 mm converted at the new density.
            int nMaxSize = bOwnPrinter ? oNewPrinterInfo.Area.Height : Library.MmToDot(nNewDpm, Const.Size.Max);
            this.Height = Library.RoundRange(Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm), Const.Size.Min, nMaxSize);
            this.Width = Library.RoundRange(Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm), Const.Size.Min, nMaxSize);
        }

        /// <summary>印刷モード（定形図形はコマンドがないので常にグラフィック）</summary>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            return EnumPrintingMode.Graphic;
        }

        /// <summary>横書きの時のグラフィックデータを取得する</summary>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // The shape is rendered at its own dot size, so the dot-to-pixel mapping is the
            // identity.
            Brush oBrush = GetBrush(this, new Size(this.m_nWidth, this.m_nHeight), this.GetOnColor(), nDot => nDot);
            return base.CreateGraphicDataCore(oBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, this.m_nWidth, this.m_nHeight,
                out nPixelWidth, out nPixelHeight);
        }

        /// <summary>
        /// 図形を描くブラシ。輪郭は線の太さの内側に収める（塗りつぶしの場合は輪郭なし）。
        /// </summary>
        public static Brush GetBrush(AutoShape oShape, Size oPixelSize, Color oOnColor, Func<int, double> fGetPixel)
        {
            double fThickness = oShape.IsBackground ? 0.0 : fGetPixel(oShape.BorderThickness);
            Rect oRect = new Rect(oPixelSize);
            Rect oInner = oRect;
            // A stroke is only drawn while twice its width is strictly less than both sides. A
            // thicker line would swallow the whole shape, so the stroke is dropped and the outline
            // is filled instead. For example, a 40-pixel square with a thickness of 20 comes out
            // solid.
            if (fThickness * 2 < oRect.Width && fThickness * 2 < oRect.Height)
            {
                // The pen is centred on the outline, so shrinking the outline by half the
                // thickness keeps the stroke inside the shape. With a 40x40 shape and a thickness
                // of 2, the outline spans 1 to 39 and the stroke reaches 0 to 40.
                oInner.Inflate(-fThickness / 2, -fThickness / 2);
            }
            else
            {
                fThickness = 0.0;
            }

            Geometry oGeometry = GetOutline(oShape.AutoShapeType, oInner);
            SolidColorBrush oOnBrush = new SolidColorBrush(oOnColor);
            Pen oPen = null;
            if (fThickness > 0.0)
            {
                oPen = new Pen(oOnBrush, fThickness) { LineJoin = PenLineJoin.Miter, DashStyle = Library.GetDashStyle(oShape.LineType) };
            }
            DrawingGroup oGroup = new DrawingGroup();
            // A transparent frame of the full size keeps the drawing from being stretched.
            oGroup.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(oRect)));
            // The shape is filled when background fill is set or when the line was dropped as too
            // thick. Otherwise it is drawn as an outline only, because the fill is null.
            oGroup.Children.Add(new GeometryDrawing(oShape.IsBackground || fThickness == 0.0 ? oOnBrush : null, oPen, oGeometry));
            return new DrawingBrush(oGroup) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
        }

        /// <summary>
        /// 図形の輪郭。星型は上向きの五芒星、矢印は右向き（軸は高さの半分、矢じりは幅の 4 割）。
        /// </summary>
        public static Geometry GetOutline(EnumAutoShapeType eType, Rect oRect)
        {
            List<Point> lstPoints = new List<Point>();
            switch (eType)
            {
                case EnumAutoShapeType.Star:
                    {
                        Point oCenter = new Point(oRect.X + oRect.Width / 2, oRect.Y + oRect.Height / 2);
                        double fOuterX = oRect.Width / 2, fOuterY = oRect.Height / 2;
                        // Inner radius of a regular pentagram: sin(18°) / sin(54°) of the outer one.
                        double fInnerRatio = Math.Sin(Math.PI / 10) / Math.Sin(3 * Math.PI / 10);
                        for (int i = 0; i < 10; i++)
                        {
                            // Points are 36° apart, starting at -90°. Because screen y grows
                            // downward, that first point is the top tip.
                            double fAngle = -Math.PI / 2 + i * Math.PI / 5;
                            // Even points lie on the outer ellipse and odd points on the inner
                            // one. The inner ratio is about 0.382.
                            double fRatio = (i % 2 == 0) ? 1.0 : fInnerRatio;
                            // X and Y are scaled separately, so the star stretches to fill a
                            // non-square rectangle.
                            lstPoints.Add(new Point(oCenter.X + fOuterX * fRatio * Math.Cos(fAngle), oCenter.Y + fOuterY * fRatio * Math.Sin(fAngle)));
                        }
                        break;
                    }
                case EnumAutoShapeType.Arrow:
                    {
                        // The head starts 60% of the way across and the shaft spans the middle
                        // half of the height. A 100x40 rectangle at the origin gives a head at x
                        // 60, a shaft from y 10 to 30, and a tip at (100, 20).
                        double fHeadX = oRect.Right - oRect.Width * 0.4;
                        double fShaftTop = oRect.Y + oRect.Height / 4, fShaftBottom = oRect.Bottom - oRect.Height / 4;
                        lstPoints.Add(new Point(oRect.X, fShaftTop));
                        lstPoints.Add(new Point(fHeadX, fShaftTop));
                        lstPoints.Add(new Point(fHeadX, oRect.Y));
                        lstPoints.Add(new Point(oRect.Right, oRect.Y + oRect.Height / 2));
                        lstPoints.Add(new Point(fHeadX, oRect.Bottom));
                        lstPoints.Add(new Point(fHeadX, fShaftBottom));
                        lstPoints.Add(new Point(oRect.X, fShaftBottom));
                        break;
                    }
            }
            // An unknown shape type yields no points. Only the transparent frame is then drawn, so
            // the shape prints blank.
            if (lstPoints.Count == 0)
            {
                return Geometry.Empty;
            }
            StreamGeometry oGeometry = new StreamGeometry();
            using (StreamGeometryContext oContext = oGeometry.Open())
            {
                // The figure is filled and closed, so the last point joins back to the first.
                oContext.BeginFigure(lstPoints[0], true, true);
                oContext.PolyLineTo(lstPoints.GetRange(1, lstPoints.Count - 1), true, true);
            }
            // Freezing makes the geometry read-only, so it can be shared while the graphic is
            // rendered.
            oGeometry.Freeze();
            return oGeometry;
        }

        /// <summary>ローカル変数から変数番号を埋め込む</summary>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);
            foreach (ObjectColorSettings oColor in new[] { this.m_oLineColor, this.m_oBackGroundColor })
            {
                // A colour that refers to this global number is switched to the local one. It gets
                // its own copy of the local number.
                if (IsVariableOf(oColor, EnumVariableReference.Global) && oColor.VariableNumber.Equals(oGlobalVariableNumber))
                {
                    oColor.VariableReference = EnumVariableReference.Local;
                    oColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
        }

        /// <summary>ローカル変数を変数番号から埋め戻し</summary>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);
            foreach (ObjectColorSettings oColor in new[] { this.m_oLineColor, this.m_oBackGroundColor })
            {
                // A colour that refers to this local number is switched back to the global one.
                if (IsVariableOf(oColor, EnumVariableReference.Local) && oColor.VariableNumber.Equals(oLocalVariableNumber))
                {
                    oColor.VariableReference = EnumVariableReference.Global;
                    oColor.VariableNumber = oGlobalVariableNumber;
                }
            }
        }

        /// <summary>参照しているグローバル変数番号</summary>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            List<VariableNumber> oList = base.GetGlobalVariableNumbers();
            AddValidNumbers(oList, EnumVariableReference.Global);
            return oList;
        }

        /// <summary>参照しているローカル変数番号</summary>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            List<VariableNumber> oList = base.GetLocalVariableNumbers();
            AddValidNumbers(oList, EnumVariableReference.Local);
            return oList;
        }

        /// <summary>変数が外部的に変更された場合に発生する処理</summary>
        public override void VariableChanged()
        {
            base.VariableChanged();
            // This notifies listeners so that views bound to the variable number refresh after an
            // outside change.
            this.NotifyPropertyChanged("VariableNumber");
        }
        #endregion

        #region プライベートメソッド
        private static bool IsVariableOf(ObjectColorSettings oColor, EnumVariableReference eReference)
        {
            // A true result guarantees that VariableNumber is non-null, which the callers rely on
            // before Equals or IsValid.
            return oColor != null
                && oColor.DataType == EnumDataType.Variable
                && oColor.VariableReference == eReference
                && oColor.VariableNumber != null;
        }

        private void AddValidNumbers(List<VariableNumber> oList, EnumVariableReference eReference)
        {
            foreach (ObjectColorSettings oColor in new[] { this.m_oLineColor, this.m_oBackGroundColor })
            {
                // Numbers that are not valid are left out of the reference list.
                if (IsVariableOf(oColor, eReference) && oColor.VariableNumber.IsValid)
                {
                    oList.Add(oColor.VariableNumber);
                }
            }
        }
        #endregion
    }
}
