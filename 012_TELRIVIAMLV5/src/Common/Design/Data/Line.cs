/*
 * Models a printable line object as horizontal, vertical or free, and keeps its start point (X,
 * Y), end point (EndX, EndY), length, stroke thickness and area rectangle consistent with each
 * other. The private constructor infers the direction from two drag points, clamps length and
 * thickness, and then initialises either a straight or a free line. After that, the property
 * setters form a chain: moving X or Y shifts the end point by the same delta, and every geometry
 * change recomputes the area rectangle. Operations that rewrite both ends turn end-point following
 * off via IsEnableUpdateEndPoint and back on afterwards. The remaining members produce print
 * output (command versus graphic), rescale for a new dot density, rotate free lines, and remap a
 * variable-driven line colour between global and local numbers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Lineクラス
    /// </summary>
    [Serializable]
    public class Line : DesignObject
    {
        #region メンバ変数
        /// <summary>
        /// Horizontal, Vertical or Free. It decides whether length and thickness map to
        /// width/height or height/width, and whether the end point is derived from LineLength or
        /// stored freely.
        /// </summary>
        EnumDirection m_eDirection;
        /// <summary>
        /// Length in dots along the line's direction. For free lines it holds the default length
        /// set at construction and does not drive the end point.
        /// </summary>
        int m_nLineLength;
        EnumLineType m_eLineType;
        /// <summary>
        /// Thickness in dots across the line. For horizontal lines it is the area height, and for
        /// vertical lines the area width.
        /// </summary>
        int m_nStrokeThickness;
        /// <summary>
        /// End point in dots. For straight lines it is recomputed from X/Y plus LineLength, and for
        /// free lines it is set independently and moved along with the start point.
        /// </summary>
        int m_nEndX;
        int m_nEndY;
        EnumStartPointType m_eStartPointType;
        EnumEndPointType m_eEndPointType;
        /// <summary>
        /// Line colour settings. They can reference a global or local variable, which the
        /// Import/Export/Get*VariableNumbers methods inspect; those methods tolerate null.
        /// </summary>
        ObjectColorSettings m_oLineColor;
        /// <summary>
        /// Last X seen by FitToEndX. The -1 sentinel makes the very first X assignment only record
        /// the value instead of shifting EndX by a bogus delta from zero.
        /// </summary>
        int m_nBeforeX = -1;	// 起動時のX座標の更新処理回避用
        int m_nBeforeY = -1;	// 起動時のY座標の更新処理回避用
        /// <summary>
        /// When false, X/Y setters stop dragging the end point along. Callers that assign start and
        /// end together clear it first so the end is not shifted twice.
        /// </summary>
        bool m_bIsEnableUpdateEndPoint = true;	// 終点の更新処理を行うか
        #endregion

        #region 定義体
        /// <summary>
        /// 定義体
        /// </summary>
        public class Const
        {
            // 直線生成
            public struct CreateLine
            {
                /// <summary>
                /// Tolerance in dots for direction detection. If the end point lies within ±20 of
                /// the start on X, the line becomes vertical; on Y, horizontal; otherwise it is
                /// free.
                /// </summary>
                internal const int AcceptRangeMin = -20;
                internal const int AcceptRangeMax = 20;
            }

            // データ型
            public struct DataType
            {
                /// <summary>
                /// Default data type constant; the constructor passes EnumDataType.Variable
                /// directly to ObjectColorSettings rather than reading this.
                /// </summary>
                public const EnumDataType Default = EnumDataType.Variable;
            }

            // 方向
            internal struct Direction
            {
                internal const EnumDirection Default = EnumDirection.Horizontal;
            }

            // 終点
            public struct EndPointType
            {
                internal const EnumEndPointType Default = EnumEndPointType.None;
            }

            // 可変
            public struct IsVariable
            {
                public const bool Default = false;
            }

            // 線長
            public struct LineLength
            {
                /// <summary>
                /// Default line length in millimetres, converted to dots with Library.MmToDot at
                /// the current density.
                /// </summary>
                internal const double Default = 10d;
                /// <summary>
                /// Minimum length in dots used when the density is not 24.
                /// </summary>
                public const int Min_8or12dot = 2;
                /// <summary>
                /// Minimum length in dots used when the density equals 24.
                /// </summary>
                public const int Min_24dot = 4;
                // 最大210mm
                public const double Max = 1456d;
            }

            // 線種
            internal struct LineType
            {
                internal const EnumLineType Default = EnumLineType.Solid;
            }

            // 始点
            public struct StartPointType
            {
                internal const EnumStartPointType Default = EnumStartPointType.None;
            }

            // 線太さ
            public struct StrokeThickness
            {
                /// <summary>
                /// Default thickness in millimetres, converted to dots like the default length.
                /// </summary>
                internal const double Default = 1d;
                /// <summary>
                /// Upper clamp in dots for thickness on the printer device type, and for length
                /// under 90/270 rotation in the constructor.
                /// </summary>
                public const int Max = 99;
                /// <summary>
                /// Thickness ceiling in millimetres for non-printer device types, converted to dots
                /// at the new density in ExchangeDpm.
                /// </summary>
                public const double MmMax = 100d;	// [Dots]を[mm]に一旦変換する際に使用
                public const int Min = 1;
            }
        }
        #endregion

        /// <summary>
        /// Parameterless constructor for serialization and cloning; it leaves geometry fields at
        /// their defaults and the colour null.
        /// </summary>
        public Line() : base(EnumObjectType.Line)
		{
		}

        /// <summary>
        /// デフォルト値設定の生成
        /// </summary>
        /// <param name="sName">オブジェクト名</param>
        /// <param name="oStartPos">起点ドット座標</param>
        /// <param name="oEndPos">終点ドット座標</param>
        /// <param name="eRotation">回転</param>
        /// <param name="nDotDensity">プリンター解像度</param>
        /// <param name="nPrinterAreaHeight">印刷可能域(高さ)</param>
        /// <returns></returns>
        public static Line CreateDefaultDataInstance(string sName,
                                                        IntPoint oStartPos,
                                                        IntPoint oEndPos,
                                                        EnumRotation eRotation,
                                                        double nDotDensity,
                                                        int nPrinterAreaHeight)
        {
            // Thin factory over the private constructor, so all default-instance creation goes
            // through the same direction detection and clamping.
            Line oDefLineData = new Line(sName, oStartPos, oEndPos, eRotation, nDotDensity, nPrinterAreaHeight);
			return oDefLineData;
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sName">オブジェクト名</param>
		/// <param name="oStartPos">起点ドット座標</param>
		/// <param name="oEndPos">終点ドット座標</param>
		/// <param name="eRotation">回転</param>
		/// <param name="nDotDensity">プリンター解像度</param>
		/// <param name="nPrinterAreaHeight">印刷可能域(高さ)</param>
		private Line(string sName, 
                        IntPoint oStartPos,
                        IntPoint oEndPos,
                        EnumRotation eRotation,
                        double nDotDensity,
                        int nPrinterAreaHeight) : base(EnumObjectType.Line, sName)
        {
            // 各初期化情報
            m_eDirection = EnumDirection.Horizontal;
            // Defaults in dots. These are used when the start and end points coincide, and
            // nStrokeThickness also stays as-is for free lines.
            int nLineLength = Library.MmToDot(nDotDensity, Const.LineLength.Default);
            int nStrokeThickness = Library.MmToDot(nDotDensity, Const.StrokeThickness.Default);
            // The line colour starts as black, not variable, with data type Variable.
            m_oLineColor = new ObjectColorSettings(Colors.Black, false, EnumDataType.Variable);

            // プログラム起動直後は、0付近の値となり (400, 600) (0, 0)などが引数として渡される
            // そのため、0に近い値の場合は、方向を特定しない事とする
            IntRect oRect = new IntRect(oStartPos, oEndPos);

            // 起動時以外は有効
            if (oStartPos.Equals(oEndPos) == false)
            {
                // Vertical test: the end X must be within ±20 dots of the start X. For example,
                // start (100,100) and end (110,300) qualify, giving length = 200 (rect height) and
                // thickness = 10 (rect width). The end X is then snapped to 100 so the stored end
                // lies on the drawn axis.
                if ((oStartPos.X - Const.CreateLine.AcceptRangeMax <= oEndPos.X) &&
                    (oEndPos.X <= oStartPos.X + Const.CreateLine.AcceptRangeMax))
                {
                    // 垂直
                    m_eDirection = EnumDirection.Vertical;
                    // Along a vertical line, the rect's height is the length and its width becomes
                    // the stroke thickness.
                    nLineLength = oRect.Height;
                    nStrokeThickness = oRect.Width;

                    // 終点座標を、視覚上の終点座標に補正
                    oEndPos.X = oStartPos.X;
                }
                else if ((oStartPos.Y - Const.CreateLine.AcceptRangeMax <= oEndPos.Y) &&
                         (oEndPos.Y <= oStartPos.Y + Const.CreateLine.AcceptRangeMax))
                {
                    // 水平
                    m_eDirection = EnumDirection.Horizontal;
                    // Horizontal case mirrors the vertical one: the width is the length, the
                    // height is the thickness, and the end Y is snapped to the start Y.
                    nLineLength = oRect.Width;
                    nStrokeThickness = oRect.Height;

                    // 終点座標を、視覚上の終点座標に補正
                    oEndPos.Y = oStartPos.Y;
                }
                else
                {
                    // フリー
                    m_eDirection = EnumDirection.Free;
                    // Free lines keep the default millimetre length converted to dots. Their
                    // geometry comes from the two points via InitialFreeline instead.
                    m_nLineLength = nLineLength;
                    //nStrokeThicknessはそのままでOK
                }
            }

            // 【線長】と【線太さ】を決定
            int nAdjustMinLineLength = Const.LineLength.Min_8or12dot;	// デフォルト8 or 12dot

            // Exact comparison with 24, so only that density uses the 4-dot minimum and every
            // other value uses 2.
            if (nDotDensity == 24d)
            {
                // 24dotの場合は4dotで調整
                nAdjustMinLineLength = Const.LineLength.Min_24dot;
            }

            // Set when clamping alters length or thickness. InitialStraightline then shifts the
            // area origin so the clamped shape keeps its rotated anchor.
            bool bSizeChanged = false;

            // 回転している場合はXとY方向の値を置き換えます
            switch (eRotation)
            {
                // At 0° and 180°, the length is clamped between the density minimum and the
                // printer area height, and the thickness between 1 and 99.
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    {
                        if (m_eDirection != EnumDirection.Free)
                        {
                            // [mm]を[Dots]に変換
                            int nDotValue = Library.MmToDot(nDotDensity, Const.LineLength.Default);
                            // LibNumber.GetRangeValue receives value, minimum, maximum and
                            // fallback default. The result is stored directly into the field,
                            // bypassing the LineLength setter and its notifications.
                            m_nLineLength = LibNumber<int>.GetRangeValue(nLineLength,	// 元の値
                                                                            nAdjustMinLineLength,		// 最小
                                                                            nPrinterAreaHeight,			// 最大(プリンタ依存)
                                                                            nDotValue);					// デフォルト値
                            if (nLineLength != m_nLineLength)
                            {
                                bSizeChanged = true;
                            }
                        }

                        // Thickness is clamped for every direction, free included, so a free line
                        // also ends up with a bounded m_nStrokeThickness.
                        int nDotValue2 = Library.MmToDot(nDotDensity, Const.StrokeThickness.Default);
                        m_nStrokeThickness = LibNumber<int>.GetRangeValue(nStrokeThickness,   // 元の値
                                                                            Const.StrokeThickness.Min,      // 最小
                                                                            Const.StrokeThickness.Max,      // 最大(プリンタ依存)
                                                                            nDotValue2);					// デフォルト値
                        if (nStrokeThickness != m_nStrokeThickness)
                        {
                            bSizeChanged = true;
                        }
                    }
                    break;

                // At 90° and 270°, the on-screen axes are swapped. The length gets the thickness
                // bounds (1..99) and the thickness gets the length bounds (density
                // minimum..printer area height).
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    {
                        if (m_eDirection != EnumDirection.Free)
                        {
                            // [mm]を[Dots]に変換
                            int nDotValue = Library.MmToDot(nDotDensity, Const.StrokeThickness.Default);
                            m_nLineLength = LibNumber<int>.GetRangeValue(nLineLength,	// 元の値
                                                                            Const.StrokeThickness.Min,	// 最小
                                                                            Const.StrokeThickness.Max,	// 最大(プリンタ依存)
                                                                            nDotValue);					// デフォルト値

                            if (nLineLength != m_nLineLength)
                            {
                                bSizeChanged = true;
                            }
                        }

                        int nDotValue2 = Library.MmToDot(nDotDensity, Const.LineLength.Default);
                        m_nStrokeThickness = LibNumber<int>.GetRangeValue(nStrokeThickness,	// 元の値
                                                                            nAdjustMinLineLength,       // 最小
                                                                            nPrinterAreaHeight,			// 最大(プリンタ依存)
                                                                            nDotValue2);				// デフォルト値

                        if (nStrokeThickness != m_nStrokeThickness)
                        {
                            bSizeChanged = true;
                        }
                    }
                    break;
            }
                        
            // Line type and end-cap defaults are written to fields directly, so no change
            // notifications fire during construction.
            m_eLineType = Const.LineType.Default;
            m_eStartPointType = Const.StartPointType.Default;
            m_eEndPointType = Const.EndPointType.Default;

            // The choice of initialiser depends on the direction detected above; a start equal to
            // the end falls through to the straight path as horizontal.
            if (m_eDirection == EnumDirection.Free)
            {
                // The free path stores the raw points with rotation 0, ignoring eRotation.
                InitialFreeline(oStartPos, oEndPos);
            }
            else
            {
                // Passes the already clamped field m_nLineLength, so the end point computed inside
                // uses the clamped length.
                InitialStraightline(bSizeChanged, eRotation, m_nLineLength, oRect);
            }
        }

        /// <summary>
        /// フリー線の初期化
        /// </summary>
        /// <param name="oStartPos"></param>
        /// <param name="oEndPos"></param>
        private void InitialFreeline(IntPoint oStartPos, IntPoint oEndPos)
        {
            // 終点の更新はしない
            m_bIsEnableUpdateEndPoint = false;

            // 回転
            Rotation = EnumRotation.Rotation0;
            // End-point following is off here, so setting X/Y only records m_nBeforeX/Y. EndX/EndY
            // are then set explicitly to the second point.
            X = oStartPos.X;
            Y = oStartPos.Y;
            EndX = oEndPos.X;
            EndY = oEndPos.Y;

            // Re-enabled only after both ends are written, so later moves of X/Y drag the end
            // point along.
            m_bIsEnableUpdateEndPoint = true;
        }

        /// <summary>
        /// 直線の初期化
        /// </summary>
        /// <param name="bSizeChanged"></param>
        /// <param name="eRotation"></param>
        /// <param name="nLineLength"></param>
        /// <param name="oRect"></param>
        private void InitialStraightline(bool bSizeChanged, EnumRotation eRotation, int nLineLength, IntRect oRect)
        {
            // 領域図形位置・サイズ　計算
            IntPoint oLocation = oRect.Location;
            // The area size is oriented by direction: (length, thickness) for horizontal and
            // (thickness, length) for vertical.
            IntSize oSize;
            if (m_eDirection == EnumDirection.Horizontal)
            {
                oSize = new IntSize(m_nLineLength, m_nStrokeThickness);
            }
            else
            {
                oSize = new IntSize(m_nStrokeThickness, m_nLineLength);
            }

            // Only when clamping changed the size, the origin is offset so the shape grows or
            // shrinks away from its rotated anchor. For example, at 180° with length 80 and
            // thickness 4, the origin moves by (-80, -4).
            if (bSizeChanged)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        //そのままでOK
                        break;

                    case EnumRotation.Rotation90:
                        // At 90° only Y moves up by the thickness; the X origin is kept.
                        oLocation.Y = oRect.Location.Y - m_nStrokeThickness;
                        break;

                    case EnumRotation.Rotation180:
                        oLocation.X = oRect.Location.X - m_nLineLength;
                        oLocation.Y = oRect.Location.Y - m_nStrokeThickness;
                        break;

                    case EnumRotation.Rotation270:
                        // At 270° only X moves left by the length; the Y origin is kept.
                        oLocation.X = oRect.Location.X - m_nLineLength;
                        break;
                }
            }

            // Assigns through base rather than the override, so the override's
            // Location/FitToEnd/FitToAreaShapeSize chain does not run during construction.
            base.AreaShapeRect = new IntRect(oLocation, oSize);

            // 始終点座標を初期化
            switch (Direction)
            {
                case EnumDirection.Horizontal:
                    // The end point is derived from the start and length along the direction. Free
                    // is not handled here because this path only runs for straight lines.
                    EndX = X + nLineLength;
                    EndY = Y;
                    break;
                case EnumDirection.Vertical:
                    EndX = X;
                    EndY = Y + nLineLength;
                    break;
            }

            // Rotation is set last, after the rect and end point are in place.
            Rotation = eRotation;
        }

        /// <summary>
		/// X座標
		/// </summary>
		public override int X
		{
			get
			{
				return base.X;
			}
			set
			{
				base.X = value;
				// Order matters: the end is shifted by the X delta before the area is recomputed.
				// For free lines the area width is |EndX − X|, so moving X first and then EndX
				// keeps the width unchanged.
				FitToEndX();
				NotifyPropertyChanged("X");
				UpdateAreaShapeRect();
			}
		}

		/// <summary>
		/// Y座標
		/// </summary>
		public override int Y
		{
			get
			{
				return base.Y;
			}
			set
			{
				base.Y = value;
				// Same pattern as X. For example, if Y was 50 and EndY was 90 and Y is set to 60,
				// then EndY becomes 100, provided following is enabled and a previous Y was
				// recorded.
				FitToEndY();
				NotifyPropertyChanged("Y");
				UpdateAreaShapeRect();
			}
		}

		/// <summary>
		/// 座標編集可否
		/// </summary>
		[XmlIgnore]
		public override bool CanEditPos
		{
			get
			{
				// Line positions are always editable; this override never returns false.
				return true;
			}
		}

		/// <summary>
		/// データ参照種別
		/// </summary>
		[XmlIgnore]
		public override EnumDataReferenceType DataReferenceType
		{
			get
			{
				// Lines never reference data content, so the reference type is fixed to Other.
				return EnumDataReferenceType.Other;
			}
		}

		/// <summary>
		/// データ表示 [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override string DataString
		{
			get
			{
				// A line carries no data text, so its display string is always empty.
				return string.Empty;
			}
		}

        /// <summary>
        /// 表示する文字列 [読み取り専用]
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            get
            {
                // The display name is looked up from the design resources by a fixed key.
                return Manager.Design.GetBaseString("ObjectName.Line");
            }
        }

		/// <summary>
		/// 種別表示 [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override string TypeString
		{
			get
			{
				try
				{
                    // Formats the type label with the localised display name of the current
                    // direction. Any exception during lookup or formatting yields an empty string
                    // instead of propagating.
                    string sTypeString = Manager.Design.GetBaseString("ObjectType.Line",
                        new object[] { DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumDirection), 
                        this.Direction) });
					return sTypeString;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// グローバル情報参照の有無 [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override bool HasGlobalInfoReference
		{
			get
			{
				// True if the base reports a global reference, or if the line colour is variable
				// and bound to a global variable.
				bool bHasGlobalInfoReference = false;

				// Base
				if (base.HasGlobalInfoReference)
				{
					bHasGlobalInfoReference = true;
				}
					// Line独自
				else if (LineColor.IsVariable && LineColor.VariableReference == EnumVariableReference.Global)
				{
					bHasGlobalInfoReference = true;
				}

				return bHasGlobalInfoReference;
			}
		}
		#region プロパティ (Line独自)
        /// <summary>
        /// 方向
        /// </summary>
        public EnumDirection Direction
        {
            get
            {
                return m_eDirection;
            }
            set
            {
                // A change notifies Direction and PrintingMode, because print mode depends on
                // direction, and resizes the area. It does not move the end point;
                // UpdateDirectionChange does that when a caller switches to Free.
                if (value != m_eDirection)
                {
                    m_eDirection = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("PrintingMode");
                    UpdateAreaShapeRect();

                    // 親からUpdateDirectionChange();でフリー→フリーの時のみ座標更新を行える
                }
            }
        }

		/// <summary>
		/// 線長
		/// </summary>
		public int LineLength
		{
			get
			{
				return m_nLineLength;
			}
			set
			{
				// The setter runs only on an actual change. It notifies LineLength and
				// PrintingMode, resizes the area, then derives the end from the start along the
				// axis. For example, with a horizontal line at X = 10, setting the length to 50
				// gives EndX = 60.
				if (value != m_nLineLength)
				{
					m_nLineLength = value;
					NotifyPropertyChanged("LineLength");
					NotifyPropertyChanged("PrintingMode");
					UpdateAreaShapeRect();
                    switch (this.Direction)
                    {
                        case EnumDirection.Horizontal:
                            EndX = X + this.LineLength;
                            break;
                        case EnumDirection.Vertical:
                            EndY = Y + this.LineLength;
                            break;
                        // A free line's end cannot be derived from a length alone, so its end
                        // point is left as is.
                        case EnumDirection.Free:
                            // 線長のみで終点座標は決められないので、フリー線は更新しない
                            break;
                    }
				}
			}
		}

		/// <summary>
		/// 線種
		/// </summary>
		public EnumLineType LineType
		{
			get
			{
				return m_eLineType;
			}
			set
			{
				// Line type affects print mode: only Solid can be emitted as a printer command in
				// GetPrintingMode, so PrintingMode is re-notified.
				if (value != m_eLineType)
				{
					m_eLineType = value;
					NotifyPropertyChanged("LineType");
					NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>
		/// 線太さ
		/// </summary>
		public int StrokeThickness
		{
			get
			{
				return m_nStrokeThickness;
			}
			set
			{
				// Thickness changes re-notify PrintingMode because the printer's line command spec
				// checks thickness, and they resize the area.
				if (value != m_nStrokeThickness)
				{
					m_nStrokeThickness = value;
					NotifyPropertyChanged("StrokeThickness");
					NotifyPropertyChanged("PrintingMode");
					UpdateAreaShapeRect();
				}
			}
		}

        /// <summary>
        /// 終点X座標
        /// </summary>
        public int EndX
        {
            get
            {
                return m_nEndX;
            }
            set
            {
                // The end-point setters always resize the area. That only changes its size for
                // free lines, whose extent is |EndX − X| by |EndY − Y|.
                if (value != m_nEndX)
                {
                    m_nEndX = value;
                    NotifyPropertyChanged("EndX");
                    UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>
        /// 終点Y座標
        /// </summary>
        public int EndY
        {
            get
            {
                return m_nEndY;
            }
            set
            {
                if (value != m_nEndY)
                {
                    m_nEndY = value;
                    NotifyPropertyChanged("EndY");
                    UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>
		/// 始点
		/// </summary>
		public EnumStartPointType StartPointType
		{
			get
			{
				return m_eStartPointType;
			}
			set
			{
				// Start and end cap types are stored and notified only; they do not touch
				// geometry.
				if (value != m_eStartPointType)
				{
					m_eStartPointType = value;
					NotifyPropertyChanged("StartPointType");
				}
			}
		}

		/// <summary>
		/// 終点
		/// </summary>
		public EnumEndPointType EndPointType
		{
			get
			{
				return m_eEndPointType;
			}
			set
			{
				if (value != m_eEndPointType)
				{
					m_eEndPointType = value;
					NotifyPropertyChanged("EndPointType");
				}
			}
		}

		/// <summary>
		/// 線色
		/// </summary>
		public ObjectColorSettings LineColor
		{
			get
			{
				return m_oLineColor;
			}
			set
			{
				// Compares by reference, so assigning a different instance with equal content
				// still notifies.
				if (value != m_oLineColor)
				{
					m_oLineColor = value;
					NotifyPropertyChanged("LineColor");
				}
			}
		}
		#endregion

		/// <summary>
		/// コンパクト設定が変更できるか [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override bool CanCompactSetting
		{
			get
			{
				// Lines always allow compact settings.
				return true;
			}
		}

		/// <summary>
		/// 基本設定が変更できるか [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override bool CanBasicSetting
		{
			// Lines always allow basic settings.
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 領域図形サイズ(横幅)
		/// </summary>
		[XmlIgnore]
		public override int AreaShapeWidth
		{
			get
			{
				return base.AreaShapeWidth;
			}
			set
			{
				// Width/height writes are routed through FitToAreaShapeSize, which reinterprets
				// the size as length and thickness and can switch the direction.
				FitToAreaShapeSize(value, AreaShapeHeight);
			}
		}

		/// <summary>
		/// 領域図形サイズ(高さ)
		/// </summary>
		[XmlIgnore]
		public override int AreaShapeHeight
		{
			get
			{
				return base.AreaShapeHeight;
			}
			set
			{
				FitToAreaShapeSize(AreaShapeWidth, value);
			}
		}

		/// <summary>
		/// 領域図形のサイズ
		/// </summary>
		[XmlIgnore]
		public override IntSize AreaShapeSize
		{
			get
			{
				return base.AreaShapeSize;
			}
			set
			{
				// The size setter passes both dimensions at once, so the horizontal/vertical
				// decision sees the final width and height together.
				FitToAreaShapeSize(value.Width, value.Height);
			}
		}

		/// <summary>
		/// 領域図形の矩形
		/// </summary>
		[XmlIgnore]
		public override IntRect AreaShapeRect
		{
			get
			{
				return base.AreaShapeRect;
			}
			set
			{
                // Moving the location first and then calling FitToEndX/Y keeps the end in step
                // with the new start. The size is fitted last, and for free lines it is ignored.
                Location = value.Location;
                FitToEndX();
                FitToEndY();
				FitToAreaShapeSize(value.Width, value.Height);
			}
		}

		/// <summary>
		/// オーバーレイが実行できるか [読み取り専用]
		/// </summary>
		[XmlIgnore]
		public override bool CanFormOverLay
		{
			get
			{
				// Overlay is allowed only when the print mode is Print.
				if (this.PrintMode != EnumPrintMode.Print)
				{
					return false;
				}

				return true;
			}
		}

        /// <summary>
        /// 始点と終点の角度を Z 軸回りの回転角度（0〜360°） として返却
        /// </summary>
        [XmlIgnore]
        public double StartPointAngle
        {
            get
            {
                // The angle from start to end is measured in degrees with screen Y pointing down.
                // For example, start (0,0) and end (10,10) give Atan2(10,10) = 45°. Negative
                // results of Atan2 are lifted into 0..360.
                double dAngle = ((Math.Atan2((EndY - Y), (EndX - X)) * (180.0 / Math.PI)) % 360);
                if (dAngle < 0)
                {
                    dAngle += 360;
                }

                // 線の書き出しに基づき、原点から開始点を示す
                switch (this.Rotation)
                {
                    case EnumRotation.Rotation90:
                        dAngle += 90;
                        break;

                    case EnumRotation.Rotation180:
                        dAngle += 180;
                        break;

                    case EnumRotation.Rotation270:
                        dAngle += 270;
                        break;

                    case EnumRotation.Rotation0:
                    default:
                        break;
                }

                return dAngle;
            }
        }

        /// <summary>
        /// 終点と始点の角度を Z 軸回りの回転角度（0〜360°） として返却
        /// </summary>
        [XmlIgnore]
        public double EndPointAngle
        {
            get
            {
                // The reverse direction: adding 180 and taking mod 360 turns 45 into 225, and 390
                // into 210.
                return ((this.StartPointAngle + 180) % 360);
            }
        }

        /// <summary>
        /// 垂直線の方向情報を返却
        /// </summary>
        [XmlIgnore]
        public EnumLineVerticalDirection LineVerticalDirection
        {
            get
            {
                // Compares only Y against EndY, so equal values return None regardless of X.
                if (this.Y < this.EndY)
                {
                    return EnumLineVerticalDirection.TopToBottom;
                }
                else if (this.Y > this.EndY)
                {
                    return EnumLineVerticalDirection.BottomToTop;
                }
                else
                {
                    return EnumLineVerticalDirection.None;
                }
            }
        }



        /// <summary>
        /// 水平線の方向情報を返却
        /// </summary>
        [XmlIgnore]
        public EnumLineHorizontalDirection LineHorizontalDirection
        {
            get
            {
                // Compares only X against EndX, so equal values return None regardless of Y.
                if (this.X < this.EndX)
                {
                    return EnumLineHorizontalDirection.LeftToRight;
                }
                else if (this.X > this.EndX)
                {
                    return EnumLineHorizontalDirection.RightToLeft;
                }
                else
                {
                    return EnumLineHorizontalDirection.None;
                }
            }
        }

        /// <summary>
        /// 終点座標の更新を行うかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsEnableUpdateEndPoint
        {
            get { return m_bIsEnableUpdateEndPoint; }
            // Public switch that lets callers suspend end-point following while they assign start
            // and end together.
            set { m_bIsEnableUpdateEndPoint = value; }
        }

        /// <summary>
        /// フリー線の方向情報を返却
        /// </summary>
        [XmlIgnore]
        public EnumFreeDirection FreeLineDirection
        {
            get
            {
                EnumFreeDirection eDirection;
            
                // Classifies the free line by which quadrant its end lies in. Ties count as "less
                // or equal", so a line with X == EndX and Y == EndY is reported as NWSE.
                if (X <= EndX)
                {
                    if (Y <= EndY)
                    {
                        eDirection = EnumFreeDirection.NWSE;
                    }
                    else
                    {
                        eDirection = EnumFreeDirection.SWNE;
                    }
                }
                else
                {
                    if (Y <= EndY)
                    {
                        eDirection = EnumFreeDirection.NESW;
                    }
                    else
                    {
                        eDirection = EnumFreeDirection.SENW;
                    }
                }

                return eDirection;
            }
        }

        /// <summary>
        /// フリー線描画位置のベースオフセット量X
        /// </summary>
        [XmlIgnore]
        public int LocationOffsetX
        {
            get
            {
                // Straight lines have no offset. A free line that runs leftward (SENW, NESW) has
                // its start on the right edge of the area, so the offset is the area width.
                int nOffsetValue = 0;
                if (this.Direction != EnumDirection.Free)
                {
                    return nOffsetValue;
                }

                switch (this.FreeLineDirection)
                {
                    case EnumFreeDirection.NWSE:
                        break;
                    case EnumFreeDirection.SWNE:
                        break;
                    case EnumFreeDirection.SENW:
                        nOffsetValue = this.AreaShapeWidth;
                        break;
                    case EnumFreeDirection.NESW:
                        nOffsetValue = this.AreaShapeWidth;
                        break;
                }

                return nOffsetValue;
            }
        }

        /// <summary>
        /// フリー線描画位置のベースオフセット量Y
        /// </summary>
        [XmlIgnore]
        public int LocationOffsetY
        {
            get
            {
                // Likewise, free lines that run upward (SWNE, SENW) start on the bottom edge, so
                // the Y offset is the area height.
                int nOffsetValue = 0;
                if (this.Direction != EnumDirection.Free)
                {
                    return nOffsetValue;
                }

                switch (this.FreeLineDirection)
                {
                    case EnumFreeDirection.NWSE:
                        break;
                    case EnumFreeDirection.SWNE:
                        nOffsetValue = this.AreaShapeHeight;
                        break;
                    case EnumFreeDirection.SENW:
                        nOffsetValue = this.AreaShapeHeight;
                        break;
                    case EnumFreeDirection.NESW:
                        break;
                }

                return nOffsetValue;
            }
        }

        /// <summary>
		/// オブジェクトのディープコピーを行い、コピーされたオブジェクトを返します
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The base clone is taken first. The properties below are then reassigned through the
			// setters, so each one also fires notifications and updates the clone's area and end
			// point along the way.
			Line oClonedObj = (Line)base.Clone();

			oClonedObj.Direction = this.Direction;
			oClonedObj.LineLength = this.LineLength;
			oClonedObj.LineType = this.LineType;
			oClonedObj.StrokeThickness = this.StrokeThickness;
			// EndX/EndY are copied after LineLength, so the explicit end point overwrites whatever
			// the LineLength setter derived.
			oClonedObj.EndX = this.EndX;
			oClonedObj.EndY = this.EndY;
			oClonedObj.StartPointType = this.StartPointType;
			oClonedObj.EndPointType = this.EndPointType;
			if (this.LineColor != null)
			{
				// The colour settings are cloned rather than shared, so edits to the clone's
				// colour do not affect this instance.
				oClonedObj.m_oLineColor = this.LineColor.Clone() as ObjectColorSettings;
			}
			else
			{
				oClonedObj.m_oLineColor = null;
			}
			// 起動時のX、Y座標は保持しておく
			oClonedObj.m_nBeforeX = this.X;
			oClonedObj.m_nBeforeY = this.Y;

			return oClonedObj;
		}

		/// <summary>
		/// 印刷ドットピッチの変更を実行
		/// </summary>
		/// <param name="nOldDpm">変更前DPM</param>
		/// <param name="nNewDpm">変更後DPM</param>
        /// <param name="oNewPrinterInfo">変更後プリンタ情報</param>
        /// <param name="oDeviceType">現在のデバイスタイプ</param>
        public override void ExchangeDpm(double nOldDpm,
                                            double nNewDpm, 
                                            PrinterInfo oNewPrinterInfo,
                                            EnumDeviceType oDeviceType)
        {
            // 終点の更新は一時停止する
            m_bIsEnableUpdateEndPoint = false;

            // End-point following is off while the base rescales X/Y. This stops the X/Y setters
            // from shifting the end by the rescale delta, because EndX/EndY are rescaled
            // independently at the end.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            // Length is rescaled proportionally from the old to the new density, then clamped.
            this.LineLength = Library.ExchangeDpm(this.LineLength, nOldDpm, nNewDpm);

            int nMin = Const.LineLength.Min_8or12dot;	// 8Dot

            // Exact comparison with 24 selects the 4-dot minimum; any other new density uses 2.
            if (nNewDpm == 24f)	// 12Dot
            {
                nMin = Const.LineLength.Min_24dot;		// 4Dot
            }

            switch (oDeviceType)
            {
                case EnumDeviceType.TelriviaPrinter:
                    // On the printer device type, the maximum length is the new printer's
                    // printable area height. Other device types use the 210 mm constant converted
                    // at the new density.
                    this.LineLength = Library.RoundRange(this.LineLength, nMin, oNewPrinterInfo.Area.Height);
                    break;
                default:
                    int nMax = Library.MmToDot(nNewDpm, Const.LineLength.Max);
                    this.LineLength = Library.RoundRange(this.LineLength, nMin, nMax);
                    break;
            }


            // Thickness is rescaled and clamped after length. On the printer device type it is
            // bound to 1..99 dots; otherwise the upper bound is 100 mm converted to dots.
            this.StrokeThickness = Library.ExchangeDpm(this.StrokeThickness, nOldDpm, nNewDpm);

            switch (oDeviceType)
            {
                case EnumDeviceType.TelriviaPrinter:
                    this.StrokeThickness = Library.RoundRange(this.StrokeThickness, Const.StrokeThickness.Min, Const.StrokeThickness.Max);
                    break;
                default:
                    // 100mm = 4724.4094488189 Dots (DPI1200)
                    int nMax = Library.MmToDot(nNewDpm, Const.StrokeThickness.MmMax);
                    this.StrokeThickness = Library.RoundRange(this.StrokeThickness, Const.StrokeThickness.Min, nMax);
                    break;
            }



            // The end point is rescaled last. For straight lines this overrides the end the
            // LineLength setter derived from the clamped length.
            this.EndX = Library.ExchangeDpm(this.EndX, nOldDpm, nNewDpm);
            this.EndY = Library.ExchangeDpm(this.EndY, nOldDpm, nNewDpm);

            // 終点の更新を再開
            m_bIsEnableUpdateEndPoint = true;
        }

        /// <summary>
        /// すべての条件を考慮し、印刷モードを取得
        /// </summary>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        /// <returns></returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // Printer command output needs all three: a solid line, a horizontal or vertical
            // direction whose length and thickness pass the printer's line command spec, and a
            // colour that the base resolves to Command. Free lines therefore always fall through
            // to Graphic.
            if (this.m_eLineType == EnumLineType.Solid
                && ((this.m_eDirection == EnumDirection.Horizontal
                        && oPrinterInfo.LineCommand.InHorizontal(this.m_nLineLength, this.m_nStrokeThickness))
                    || (this.m_eDirection == EnumDirection.Vertical
                        && oPrinterInfo.LineCommand.InVertical(this.m_nLineLength, this.m_nStrokeThickness))))    // スペック内
            {
                // オブジェクトの描画色
                if (this.GetPrintingModeByPrintColor() == EnumPrintingMode.Command)
                {
                    return EnumPrintingMode.Command;
                }
            }

            // Any failed condition falls back to rendering the line as a bitmap.
            return EnumPrintingMode.Graphic;
        }

        /// <summary>
        /// オブジェクトのグラフィックデータを取得 [方向毎の仕様 有]
        /// </summary>
        /// <param name="bDebugSaveFile">ファイルを保存するか</param>
        /// <param name="nPixelWidth">グラフィックデータのピクセル幅</param>
        /// <param name="nPixelHeight">グラフィックデータのピクセル高さ</param>
        /// <returns>グラフィックデータ</returns>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // オン色
            Color oOnColor = GetOnColor();
            // オフ色
            Color oOffColor = Color.FromArgb(255, 255, 255, 255);

            // Identity mapping, so the brush geometry is built directly in dot units with no
            // scaling.
            Func<int, double> dots = nDot => nDot;

            int nWidth;
            int nHeight;
            // The bitmap size follows the line's orientation. Free lines get 0×0 here and are
            // expected to go through GetGraphicDataFree instead.
            if (this.Direction == EnumDirection.Horizontal)
            {
                // 横線
                nWidth = this.LineLength;
                nHeight = this.StrokeThickness;
            }
            else if (this.Direction == EnumDirection.Vertical)
            {
                // 縦線
                nWidth = this.StrokeThickness;
                nHeight = this.LineLength;
            }
            else
            {
                // フリー線
                nWidth = 0;
                nHeight = 0;
            }

            Geometry linePath;
            Brush oBrush = LineShapeContent.GetBrush(this, new Size(nWidth, nHeight), oOnColor, oOffColor, true, dots, true, out linePath, null);

            // Rasterises the brush with halftone conversion at the computed size; the pixel size
            // comes back through the out parameters.
            return CreateGraphicDataCore(oBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, nWidth, nHeight, out nPixelWidth, out nPixelHeight);
        }

        /// <summary>
        /// オブジェクトのグラフィックデータを取得 [フリー線 特殊仕様]
        /// </summary>
        /// <param name="bDebugSaveFile">ファイルを保存するか</param>
        /// <param name="nLocationX">描画位置X[Dot]</param>
        /// <param name="nLocationY">描画位置Y[Dot]</param>
        /// <param name="nPixelWidth">グラフィックデータのピクセル幅</param>
        /// <param name="nPixelHeight">グラフィックデータのピクセル高さ</param>
        /// <returns>グラフィックデータ</returns>
        public byte[] GetGraphicDataFree(bool bDebugSaveFile, out int nLocationX, out int nLocationY, out int nPixelWidth, out int nPixelHeight)
        {
            // プログラム上で保持している線の開始点
            nLocationX = X;
            // The output location starts at the line's stored start and is pulled back only if the
            // drawing extends to its left or above it.
            nLocationY = Y;

            // オン色
            Color oOnColor = GetOnColor();
            // オフ色
            Color oOffColor = Color.FromArgb(255, 255, 255, 255);

            Func<int, double> dots = nDot => nDot;

            Geometry oGeometry;
            DrawingGroup oDrawingGroup = new DrawingGroup();

            // The drawing group collects the actual drawn geometry, so its bounds include stroke
            // thickness and end caps rather than just the two end points.
            Brush oBrush = LineShapeContent.GetBrush(this, new Size(0, 0), oOnColor, oOffColor, true, dots, true, out oGeometry, oDrawingGroup);

            Rect oRect = oDrawingGroup.Bounds;

            // Negative bounds mean the drawing extends before the start point. The location is
            // shifted by that amount, rounded away from zero. For example, bounds X of −2.5 with X
            // = 100 give location 97.
            if (oRect.Location.X < 0)
            {
                nLocationX = X + (int)Math.Round(oRect.Location.X, MidpointRounding.AwayFromZero);
            }

            if (oRect.Location.Y < 0)
            {
                nLocationY = Y + (int)Math.Round(oRect.Location.Y, MidpointRounding.AwayFromZero);
            }

            // 描画範囲のサイズで出力
            int nWidth = (int)Math.Round(oRect.Size.Width, MidpointRounding.AwayFromZero);
            int nHeight = (int)Math.Round(oRect.Size.Height, MidpointRounding.AwayFromZero);

            // Renders the collected drawing group instead of the brush returned above, so the
            // output matches the measured bounds.
            oBrush = new DrawingBrush(oDrawingGroup);

            return CreateGraphicDataCore(oBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, nWidth, nHeight, out nPixelWidth, out nPixelHeight);
        }

        /// <summary>
        /// フリー線 右に90°回転
        /// </summary>
        public void FreeLineRotateRight90()
        {
            // Rotates the free line's bounding box about its own centre and reassigns the ends to
            // the rotated box's corners. For example, the box (0,0,40,20) has centre (20,10) and
            // rotates to bounds (10,−10,20,40); an NWSE line then starts at (30,−10) and ends at
            // (10,30).
            IntRect oRect = GetFreeLineRect();

            Point oNewStartPoint = new Point();
            Point oNewEndPoint = new Point();

            var transform = new RotateTransform();
            // The angle is 270 in the transform's degree convention. Each case below picks which
            // corners of the rotated bounds become the new start and end, so the line's
            // corner-to-corner direction turns with the box.
            transform.Angle = 270;
            transform.CenterX = oRect.X + oRect.Width / 2d;
            transform.CenterY = oRect.Y + oRect.Height / 2d;
            var res = new RectangleGeometry(oRect.ToRect(), 0, 0, transform);
            switch (this.FreeLineDirection)
            {
                case EnumFreeDirection.NWSE:
                    oNewStartPoint = res.Bounds.TopRight;
                    oNewEndPoint = res.Bounds.BottomLeft;
                    break;
                case EnumFreeDirection.SWNE:
                    oNewStartPoint = res.Bounds.TopLeft;
                    oNewEndPoint = res.Bounds.BottomRight;
                    break;
                case EnumFreeDirection.SENW:
                    oNewStartPoint = res.Bounds.BottomLeft;
                    oNewEndPoint = res.Bounds.TopRight;
                    break;
                case EnumFreeDirection.NESW:
                    oNewStartPoint = res.Bounds.BottomRight;
                    oNewEndPoint = res.Bounds.TopLeft;
                    break;
            }

            IntPoint intP = new IntPoint(oNewStartPoint);
            IntPoint intEnd = new IntPoint(oNewEndPoint);
            // 開始座標と終点座標を代入
            IsEnableUpdateEndPoint = false;
            this.X = intP.X;
            this.Y = intP.Y;
            this.EndX = intEnd.X;
            this.EndY = intEnd.Y;
            IsEnableUpdateEndPoint = true;
        }

        /// <summary>
        /// フリー線 左に90°回転
        /// </summary>
        public void FreeLineRotateLeft90()
        {
            // Same procedure as the right rotation, using a 90° transform and the opposite corner
            // mapping. For example, an NWSE line in box (0,0,40,20) gets start (10,30) and end
            // (30,−10).
            IntRect oRect = GetFreeLineRect();
            Point oNewStartPoint = new Point();
            Point oNewEndPoint = new Point();

            var transform = new RotateTransform();
            // A 90° rotation of the box about its centre swaps width and height but keeps the
            // centre fixed.
            transform.Angle = 90;
            transform.CenterX = oRect.X + oRect.Width / 2d;
            transform.CenterY = oRect.Y + oRect.Height / 2d;
            var res = new RectangleGeometry(oRect.ToRect(), 0, 0, transform);
            switch (this.FreeLineDirection)
            {
                case EnumFreeDirection.NWSE:
                    oNewStartPoint = res.Bounds.BottomLeft;
                    oNewEndPoint = res.Bounds.TopRight;
                    break;
                case EnumFreeDirection.SWNE:
                    oNewStartPoint = res.Bounds.BottomRight;
                    oNewEndPoint = res.Bounds.TopLeft;
                    break;
                case EnumFreeDirection.SENW:
                    oNewStartPoint = res.Bounds.TopRight;
                    oNewEndPoint = res.Bounds.BottomLeft;
                    break;
                case EnumFreeDirection.NESW:
                    oNewStartPoint = res.Bounds.TopLeft;
                    oNewEndPoint = res.Bounds.BottomRight;
                    break;
            }

            IntPoint intP = new IntPoint(oNewStartPoint);
            IntPoint intEnd = new IntPoint(oNewEndPoint);
            // 開始座標と終点座標を代入
            IsEnableUpdateEndPoint = false;
            this.X = intP.X;
            this.Y = intP.Y;
            this.EndX = intEnd.X;
            this.EndY = intEnd.Y;
            IsEnableUpdateEndPoint = true;
        }

        /// <summary>
        /// フリー線 180°回転
        /// </summary>
        public void FreeLineRotate180()
        {
            // Rotating 180° about the centre leaves the bounds unchanged, so this swaps the line
            // onto the opposite corners. For example, NWSE (0,0)→(40,20) becomes (40,20)→(0,0).
            IntRect oRect = GetFreeLineRect();
            Point oNewStartPoint = new Point();
            Point oNewEndPoint = new Point();

            var transform = new RotateTransform();
            transform.Angle = 180;
            transform.CenterX = oRect.X + oRect.Width / 2d;
            transform.CenterY = oRect.Y + oRect.Height / 2d;
            var res = new RectangleGeometry(oRect.ToRect(), 0, 0, transform);
            switch (this.FreeLineDirection)
            {
                case EnumFreeDirection.NWSE:
                    oNewStartPoint = res.Bounds.BottomRight;
                    oNewEndPoint = res.Bounds.TopLeft;
                    break;
                case EnumFreeDirection.SWNE:
                    oNewStartPoint = res.Bounds.TopRight;
                    oNewEndPoint = res.Bounds.BottomLeft;
                    break;
                case EnumFreeDirection.SENW:
                    oNewStartPoint = res.Bounds.TopLeft;
                    oNewEndPoint = res.Bounds.BottomRight;
                    break;
                case EnumFreeDirection.NESW:
                    oNewStartPoint = res.Bounds.BottomLeft;
                    oNewEndPoint = res.Bounds.TopRight;
                    break;
            }

            IntPoint intP = new IntPoint(oNewStartPoint);
            IntPoint intEnd = new IntPoint(oNewEndPoint);

            // 開始座標と終点座標を代入
            IsEnableUpdateEndPoint = false;
            this.X = intP.X;
            this.Y = intP.Y;
            this.EndX = intEnd.X;
            this.EndY = intEnd.Y;
            IsEnableUpdateEndPoint = true;
        }

        /// <summary>
        /// フリー線の四角座標を返却
        /// </summary>
        /// <returns></returns>
        public IntRect GetFreeLineRect()
        {
            // Builds a box with non-negative width and height from the two ends, choosing the
            // top-left corner according to the direction. For example, start (50,10) and end
            // (20,40) are NESW, giving the box (20,10,30,30).
            IntRect oRect = new IntRect();
            switch (this.FreeLineDirection)
            {
                case EnumFreeDirection.NWSE:
                    oRect.X = this.X;
                    oRect.Y = this.Y;
                    oRect.Width = this.EndX - this.X;
                    oRect.Height = this.EndY - this.Y;
                    break;
                case EnumFreeDirection.SWNE:
                    oRect.X = this.X;
                    oRect.Y = this.EndY;
                    oRect.Width = this.EndX - this.X;
                    oRect.Height = this.Y - this.EndY;
                    break;
                case EnumFreeDirection.SENW:
                    oRect.X = this.EndX;
                    oRect.Y = this.EndY;
                    oRect.Width = this.X - this.EndX;
                    oRect.Height = this.Y - this.EndY;
                    break;
                case EnumFreeDirection.NESW:
                    oRect.X = this.EndX;
                    oRect.Y = this.Y;
                    oRect.Width = this.X - this.EndX;
                    oRect.Height = this.EndY - this.Y;
                    break;
                default:
                    break;
            }

            return oRect;
        }

        /// <summary>
        /// 描画方向の変更時に座標を更新
        /// </summary>
        /// <param name="eOldDirection"></param>
        /// <param name="eNewDirection"></param>
        public void UpdateDirectionChange(EnumDirection eOldDirection, EnumDirection eNewDirection)
        {
            // Only a switch to Free needs new coordinates; other target directions return without
            // changes.
            if (eNewDirection != EnumDirection.Free)
            {
                return;
            }

            // Converts the straight line into an explicit end point that matches how it was drawn
            // under the current rotation. For example, a horizontal line at Rotation90 with start
            // (50,80) and length 30 gets end (50,50).
            IntPoint oStart = new IntPoint(this.X, this.Y);
            IntPoint oEnd = new IntPoint();

            // Each rotation turns the old axis: at 90° horizontal maps to up and vertical to
            // right, at 180° both reverse, and at 270° horizontal maps to down and vertical to
            // left.
            switch (this.Rotation)
            {
                case EnumRotation.Rotation0:
                    if (eOldDirection == EnumDirection.Horizontal)
                    {
                        oEnd.X = oStart.X + this.LineLength;
                        oEnd.Y = oStart.Y;
                    }
                    else if (eOldDirection == EnumDirection.Vertical)
                    {
                        oEnd.X = oStart.X;
                        oEnd.Y = oStart.Y + this.LineLength;
                    }
                    break;
                case EnumRotation.Rotation90:
                    if (eOldDirection == EnumDirection.Horizontal)
                    {
                        oEnd.X = oStart.X;
                        oEnd.Y = oStart.Y - this.LineLength;
                    }
                    else if (eOldDirection == EnumDirection.Vertical)
                    {
                        oEnd.X = oStart.X + this.LineLength;
                        oEnd.Y = oStart.Y;
                    }
                    break;
                case EnumRotation.Rotation180:
                    if (eOldDirection == EnumDirection.Horizontal)
                    {
                        oEnd.X = oStart.X - this.LineLength;
                        oEnd.Y = oStart.Y;
                    }
                    else if (eOldDirection == EnumDirection.Vertical)
                    {
                        oEnd.X = oStart.X;
                        oEnd.Y = oStart.Y - this.LineLength;
                    }
                    break;
                case EnumRotation.Rotation270:
                    if (eOldDirection == EnumDirection.Horizontal)
                    {
                        oEnd.X = oStart.X;
                        oEnd.Y = oStart.Y + this.LineLength;
                    }
                    else if (eOldDirection == EnumDirection.Vertical)
                    {
                        oEnd.X = oStart.X - this.LineLength;
                        oEnd.Y = oStart.Y;
                    }
                    break;
                default:
                    break;
            }

            // 終点オブジェクトを切り替え
            InitialFreeline(oStart, oEnd);
        }

        /// <summary>
        /// After the base, it rebinds a line colour that uses the given global variable number to a
        /// clone of the local number, and switches its reference to Local.
        /// </summary>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            // 線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Global
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber))
            {
                this.m_oLineColor.VariableReference = EnumVariableReference.Local;
                this.m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// The reverse of ImportVariable: a line colour bound to the given local number is rebound
        /// to the global number, which is assigned as-is without cloning.
        /// </summary>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            // 線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Local
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.Equals(oLocalVariableNumber))
            {
                this.m_oLineColor.VariableReference = EnumVariableReference.Global;
                this.m_oLineColor.VariableNumber = oGlobalVariableNumber;
            }
        }

        /// <summary>
        /// Adds the line colour's global variable number to the base list, but only when it is
        /// variable, global, non-null and valid.
        /// </summary>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            List<VariableNumber> oGlobalVariableNumbers = base.GetGlobalVariableNumbers();

            // 線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Global
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.IsValid)
            {
                oGlobalVariableNumbers.Add(this.m_oLineColor.VariableNumber);
            }

            return oGlobalVariableNumbers;
        }

        /// <summary>
        /// Same filter as the global list, applied to a locally referenced line colour number.
        /// </summary>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            List<VariableNumber> oLocalVariableNumbers = base.GetLocalVariableNumbers();

            // 線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Local
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.IsValid)
            {
                oLocalVariableNumbers.Add(this.m_oLineColor.VariableNumber);
            }

            return oLocalVariableNumbers;
        }

        /// <summary>
        /// 指定図形矩形外の高さ取得処理
        /// </summary>
        public int GetHeightOutsideRectangle()
        {
            // Only free lines report an overhang. It is half the stroke thickness projected by the
            // cosine of the start angle, truncated to an integer. For example, thickness 10 at 0°
            // gives 5, while at 90° the cosine is nearly 0, giving 0.
            var oDesignObject = this;
            var nLen = 0;
            switch (oDesignObject.Direction)
            {
                case EnumDirection.Free:
                    //角度を求める
                    var dAngle = oDesignObject.StartPointAngle * Math.PI / 180.0;

                    //図形に含まれる高さの面積を求める
                    nLen = (int)Math.Abs(oDesignObject.StrokeThickness * Math.Cos(dAngle) / 2);
                    break;
                default:
                    break;
            }

            return nLen;
        }

        /// <summary>
        /// 可変に変更があったときの処理
        /// </summary>
        public override void VariableChanged()
        {
            base.VariableChanged();

            // After the base handles the change, VariableNumber is re-notified so bindings on this
            // line refresh.
            NotifyPropertyChanged("VariableNumber");
        }

		/// <summary>
		/// 領域図形の矩形を更新
		/// </summary>
		private void UpdateAreaShapeRect()
		{
			// Derives the area size from the direction: straight lines use length and thickness,
			// while free lines use the absolute spans between start and end. For example,
			// (10,50)→(40,20) gives 30×30.
			switch (this.Direction)
			{
				case EnumDirection.Horizontal:
					base.AreaShapeWidth = this.LineLength;
					base.AreaShapeHeight = this.StrokeThickness;
					break;
				case EnumDirection.Vertical:
					base.AreaShapeWidth = this.StrokeThickness;
					base.AreaShapeHeight = this.LineLength;
					break;
                case EnumDirection.Free:
                    int nLength_X = Math.Abs(this.EndX - this.X);
                    int nLength_Y = Math.Abs(this.EndY - this.Y);
                    base.AreaShapeWidth = nLength_X;
                    base.AreaShapeHeight = nLength_Y;
                    break;
			}
		}

		/// <summary>
		/// 領域図形サイズにフィット
		/// </summary>
		/// <param name="nNewWidth">新規の横幅</param>
		/// <param name="nNewHeight">新規の高さ</param>
		private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
		{
			// Free lines ignore size requests, so resizing never moves their ends.
			if (this.Direction == EnumDirection.Free)
			{
				// フリー線は現状に維持 (親ノードでフリー線の進む方向が変わるので)
				// 今後は変更可とするならば、ここでフリー線の進む方向を計算する等の対応が必要
			}
			// 横線
			else if (nNewWidth >= nNewHeight)
			{
				// Direction is set before length and thickness, so the LineLength setter derives
				// the end along the new axis.
				this.Direction = EnumDirection.Horizontal;
				this.LineLength = nNewWidth;
				this.StrokeThickness = nNewHeight;
			}
			// 縦線
			else
			{
				this.Direction = EnumDirection.Vertical;
				this.LineLength = nNewHeight;
				this.StrokeThickness = nNewWidth;
			}
		}

        /// <summary>
        /// 終点X座標を更新
        /// </summary>
        private void FitToEndX()
        {
            // Shifts EndX by the X delta since the last recorded X, but only when following is
            // enabled and a previous X exists. For example, a previous X of 100, a new X of 110
            // and EndX 300 give EndX 310.
            if (m_bIsEnableUpdateEndPoint 
                && m_nBeforeX != -1)
            {
                this.EndX += this.X - m_nBeforeX;
            }
            // Always records the current X, even when following is disabled. A later move is then
            // measured from here rather than from a stale position.
            m_nBeforeX = this.X;
        }

        /// <summary>
        /// 終点Y座標を更新
        /// </summary>
        private void FitToEndY()
        {
            if (m_bIsEnableUpdateEndPoint
                && m_nBeforeY != -1)
            {
                this.EndY += this.Y - m_nBeforeY;
            }
            // Same as FitToEndX for the vertical axis; EndY follows the Y delta, and the latest Y
            // is always recorded.
            m_nBeforeY = this.Y;
        }
    }
}
