/*
 * Models a table shape: a bordered rectangle, optionally with rounded corners, split into RowCount
 * × ColumnCount cells by inner row and column rules, with per-cell flags that leave out the rule
 * below a cell or to its right. Row and column boundaries are stored in VerticalLocation and
 * HorizontalLocation as dot offsets from the table's top-left corner. The Width and Height setters
 * clamp against minimums built from those boundaries and the line thicknesses, then copy the size
 * into the base area rectangle. GetVerticalLinesRect and GetHorizontalLinesRect turn the
 * boundaries and combine flags into rule segments, which GetTableRects and GetGraphicData use for
 * output. Dot-density changes, variable import and export, and cloning each update the table's own
 * fields after calling DesignObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 表図形
    /// </summary>
    [Serializable]
    public class Table : DesignObject
    {
        /// <summary>
        /// Groups the default, minimum and maximum values used by the constructors, the size
        /// setters, ExchangeDpm and UpdateCornerRadius. The Height and Width defaults are
        /// millimetres and are converted with Library.MmToDot in the constructor. Their Max values
        /// are converted the same way in ExchangeDpm. The Min values are passed unconverted next to
        /// dot values.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 他セル結合なしの値
            /// </summary>
            public const bool CombineDefault = false;

            /// <summary>
            /// セル結合中
            /// </summary>
            public const bool Combined = true;

            /// <summary>
            /// 縦セルを結合しない
            /// </summary>
            public const bool NotCombine = false;

            /// <summary>
            /// 水平方向線本数の範囲
            /// </summary>
            public struct HolizentalLineNumber
            {
                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;
            }

            /// <summary>
            /// 水平方向横線の太さの範囲
            /// </summary>
            public struct HorizontalLineThickness
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 2;

                /// <summary>
                /// 規定値(ミリメートル)
                /// </summary>
                internal const double MmDefault = 0.25;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;

                /// <summary>
                /// 最大値
                /// </summary>
                public const double Max = 100;
            }

            /// <summary>
            /// 垂直方向線本数の範囲
            /// </summary>
            public struct VerticalLineNumber
            {
                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;
            }

            /// <summary>
            /// 垂直方向縦線の太さの範囲
            /// </summary>
            public struct VerticalLineThickness
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 2;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;

                /// <summary>
                /// 最大値
                /// </summary>
                public const double Max = 100;
            }

            /// <summary>
            /// 枠線の太さの範囲
            /// </summary>
            public struct BorderThickness
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 2;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;

                /// <summary>
                /// 最大値
                /// </summary>
                public const double Max = 100;
            }

            /// <summary>
            /// Row-count limits. The default of 3 makes the main constructor create two row
            /// boundaries and 3 × ColumnCount flags in each combine list.
            /// </summary>
            public struct RowCount
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 3;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;
            }

            /// <summary>
            /// 行位置指定の規定値
            /// </summary>
            internal struct HasVerticalLocation
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const bool Default = false;
            }

            /// <summary>
            /// Column-count limits. The default of 2 gives one column boundary, so a new table has
            /// 3 × 2 = 6 cells.
            /// </summary>
            public struct ColumnCount
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 2;


                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 1;
            }

            /// <summary>
            /// 列位置指定の規定値
            /// </summary>
            internal struct HasHorizontalLocation
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const bool Default = false;
            }

            /// <summary>
            /// 角丸の範囲
            /// </summary>
            public struct CornerRadius
            {
                /// <summary>
                /// 規定値
                /// </summary>
                internal const int Default = 0;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 0;
            }

            /// <summary>
            /// Height limits. The 30 mm default is the fallback height for 0° and 180°. For 90° and
            /// 270° it becomes the fallback width, and the 40 mm Width default is used for the
            /// height instead.
            /// </summary>
            public struct Height
            {
                /// <summary>
                /// 規定値(ミリメートル)
                /// </summary>
                public const double Default = 30;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 8;

                /// <summary>
                /// 最大値
                /// </summary>
                public const double Max = 1456;
            }

            /// <summary>
            /// 幅の範囲
            /// </summary>
            public struct Width
            {
                /// <summary>
                /// 規定値(ミリメートル)
                /// </summary>
                public const double Default = 40;

                /// <summary>
                /// 最小値
                /// </summary>
                public const int Min = 8;

                /// <summary>
                /// 最大値
                /// </summary>
                public const double Max = 1456;
            }


            /// <summary>
            /// 規定値
            /// </summary>
            public struct IsVariable
            {
                /// <summary>
                /// 規定値
                /// </summary>
                public const bool Default = false;
            }

            /// <summary>
            /// 規定値
            /// </summary>
            public struct DataType
            {
                /// <summary>
                /// 規定値
                /// </summary>
                public const EnumDataType Default = EnumDataType.Variable;
            }

        }

        #region コンストラクタ

        /// <summary>
        /// Writes the minimum thicknesses, corner radius and size straight into the fields,
        /// bypassing the setters, so no clamping or change notification runs. RowCount and
        /// ColumnCount stay 0, and the boundary and combine lists are not filled.
        /// </summary>
        public Table() : base(EnumObjectType.Table)
        {
            m_nHorizontalLineThickness = Const.HorizontalLineThickness.Min;
            m_nVerticalLineThickness = Const.VerticalLineThickness.Min;
            m_nBorderThickness = Const.BorderThickness.Min;
            m_nCornerRadius = Const.CornerRadius.Min;
            m_nHeight = Const.Height.Min;
            m_nWidth = Const.Width.Min;
        }

        /// <summary>
        /// Builds a new table from a rectangle in dots. It sets the default 3 × 2 layout, black
        /// lines and a transparent background, and works out the size from oRect. If that size
        /// differs from the requested one, it moves the origin. It then creates zero-filled
        /// boundary lists and all-false combine lists to match the default counts.
        /// </summary>
        public Table(string sName, double nDensity, IntRect oRect, EnumRotation eRotation)
            : base(EnumObjectType.Table, sName)
        {
            m_nRowCount = Const.RowCount.Default;
            HasVerticalLocation = false;
            m_nColumnCount = Const.ColumnCount.Default;
            HasHorizontalLocation = false;
            // Thicknesses and the corner radius go through their setters, so each assignment also
            // raises change notifications, including one for PrintingMode.
            HorizontalLineThickness = Const.HorizontalLineThickness.Default;
            VerticalLineThickness = Const.VerticalLineThickness.Default;
            BorderThickness = Const.BorderThickness.Default;
            CornerRadius = Const.CornerRadius.Default;
            m_oLineColor = new ObjectColorSettings(Colors.Black, false, EnumDataType.Variable);
            m_oBackGroundColor = new ObjectColorSettings(Colors.Transparent, false, EnumDataType.Variable);

            // Set when the resolved width or height differs from oRect, so the origin has to be
            // moved afterwards.
            bool bAdjustStartPoint = false;
            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    // For 0° and 180°, the millimetre defaults are converted to dots at the design
                    // density. They are passed to GetRangeValue together with the minimum and the
                    // printer area height.
                    int nCornerHeightDot = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    // The result goes straight into m_nHeight, so the Height setter's minimum-size
                    // clamping does not run here.
                    m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nCornerHeightDot);
                    if (oRect.Height != m_nHeight)
                    {
                        bAdjustStartPoint = true;
                    }
                    int nCornerWidthDot = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
                    m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nCornerWidthDot);
                    if (oRect.Width != m_nWidth)
                    {
                        bAdjustStartPoint = true;
                    }
                    break;
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    // For 90° and 270° the fallbacks are swapped: the height uses the Width
                    // default and the width uses the Height default.
                    int nCornerHeightDotR = Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default);
                    m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nCornerHeightDotR);
                    if (oRect.Height != m_nHeight)
                    {
                        bAdjustStartPoint = true;
                    }
                    int nCornerWidthDotR = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nCornerWidthDotR);
                    if (oRect.Width != m_nWidth)
                    {
                        bAdjustStartPoint = true;
                    }
                    break;
                default:
                    break;
            }
            IntPoint oIntPoint = oRect.Location;
            IntSize oIntSize = new IntSize(m_nWidth, m_nHeight);
            // When the size was changed, rotations other than 0° move the origin back by the
            // resolved size along the axes handled below. Example: Rotation180 at (500, 400),
            // resolved to 320 × 240 dots, puts the origin at (180, 160).
            if (bAdjustStartPoint)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        break;
                    case EnumRotation.Rotation90:
                        oIntPoint.Y = oRect.Location.Y - m_nHeight;
                        break;
                    case EnumRotation.Rotation180:
                        oIntPoint.X = oRect.Location.X - m_nWidth;
                        oIntPoint.Y = oRect.Location.Y - m_nHeight;
                        break;
                    case EnumRotation.Rotation270:
                        oIntPoint.X = oRect.Location.X - m_nWidth;
                        break;
                    default:
                        break;
                }
            }
            // base.AreaShapeRect calls the DesignObject setter directly rather than this class's
            // override, so the size is stored without going through the Width/Height clamping.
            base.AreaShapeRect = new IntRect(oIntPoint, oIntSize);

            Rotation = eRotation;
            // One boundary per gap between rows, so RowCount - 1 entries, all 0 until
            // CalcVerticalLocation or the caller fills them. With the default 3 rows this gives
            // [0, 0].
            for (int i = 0; i < m_nRowCount - 1; i++)
            {
                m_oVerticalLocation.Add(0);
            }
            for (int l = 0; l < m_nColumnCount - 1; l++)
            {
                m_oHorizontalLocation.Add(0);
            }
            // Combine flags are stored row by row, one per cell, at the 0-based index row ×
            // ColumnCount + column. Both lists are filled only when LowerCombin is empty, and they
            // always grow together.
            if (m_oLowerCombine.Count == 0)
            {
                for (int nRow = 0; nRow < RowCount; nRow++)
                {
                    for (int nCol = 0; nCol < ColumnCount; nCol++)
                    {
                        m_oLowerCombine.Add(false);
                        m_oRightCombine.Add(false);
                    }
                }
            }
        }




        #endregion

        #region パブリックプロパティ
        /// <summary>
        /// Position editing is always enabled for tables.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool CanEditPos
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 名前の文字列
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string NameString
        {
            get
            {
                return Manager.Design.GetBaseString("ObjectName.Table");
            }
        }

        /// <summary>
        /// 形の文字列
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string TypeString
        {
            get
            {
                // The format string receives the row count, then the column count. Any exception
                // from the lookup or the formatting gives an empty string.
                try
                {
                    string sType = Manager.Design.GetBaseString("ObjectType.Table");
                    return string.Format(sType, this.RowCount, this.ColumnCount);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// 文字データ文字列
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string DataString
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// <see cref="TELRIVIA.MLV5.Common.Variable.Data.GlobalVariableInformation"/>を参照しているプロパティがあるかどうかを取得する。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // True when the base object, the background color or the line color refers to a
                // global variable. A color counts only if it is variable and its reference is
                // Global.
                bool bResult = false;
                if (base.HasGlobalInfoReference)
                {
                    bResult = true;
                }
                else if (this.BackGroundColor.IsVariable &&
                    this.BackGroundColor.VariableReference == EnumVariableReference.Global)
                {
                    bResult = true;
                }
                else if (this.LineColor.IsVariable &&
                    this.LineColor.VariableReference == EnumVariableReference.Global)
                {
                    bResult = true;
                }
                return bResult;
            }
        }
        /// <summary>
        /// Changing the row count only stores the value and notifies. It does not resize
        /// VerticalLocation or the combine lists, so callers must keep those in step: RowCount - 1
        /// boundaries and RowCount × ColumnCount flags.
        /// </summary>
        public int RowCount
        {
            get { return m_nRowCount; }
            set
            {
                if (value != m_nRowCount)
                {
                    m_nRowCount = value;
                    NotifyPropertyChanged("RowCount");
                }
            }
        }
        /// <summary>
        /// When true, HeightMinValue is measured from the last row boundary instead of being
        /// computed from the line counts.
        /// </summary>
        public bool HasVerticalLocation
        {
            get { return m_bHasVerticalLocation; }
            set
            {
                if (value != m_bHasVerticalLocation)
                {
                    m_bHasVerticalLocation = value;
                    NotifyPropertyChanged("HasVerticalLocation");
                }
            }
        }
        /// <summary>
        /// Boundary offsets from the table's top edge, one per row gap. Notifications are held back
        /// between VerticalLocationUpdateBegin and VerticalLocationUpdateEnd, so a caller can
        /// replace the list without a notification at each step.
        /// </summary>
        public ArrayOfInt VerticalLocation
        {
            get { return m_oVerticalLocation; }
            set
            {
                if (value != m_oVerticalLocation)
                {
                    m_oVerticalLocation = value;
                    if (!m_bIsUpdatingVerticalLocation)
                    {
                        NotifyPropertyChanged("VerticalLocation");
                    }
                }
            }
        }
        /// <summary>
        /// A thickness change also raises PrintingMode, because GetPrintingMode tests this value
        /// against the printer's line command.
        /// </summary>
        public int HorizontalLineThickness
        {
            get
            {
                return m_nHorizontalLineThickness;
            }

            set
            {
                if (value != m_nHorizontalLineThickness)
                {
                    m_nHorizontalLineThickness = value;
                    NotifyPropertyChanged("HorizontalLineThickness");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>
        /// As with RowCount, this does not resize HorizontalLocation or the combine lists.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return m_nColumnCount;
            }
            set
            {
                if (value != m_nColumnCount)
                {
                    m_nColumnCount = value;
                    NotifyPropertyChanged("ColumnCount");
                }
            }
        }
        public bool HasHorizontalLocation
        {
            get { return m_bHasHorizontalLocation; }
            set
            {
                if (value != m_bHasHorizontalLocation)
                {
                    m_bHasHorizontalLocation = value;
                    NotifyPropertyChanged("HasHorizontalLocation");
                }
            }
        }
        /// <summary>
        /// Column boundary offsets from the table's left edge. Notifications are held back while
        /// HorizontalLocationUpdateBegin is in effect.
        /// </summary>
        public ArrayOfInt HorizontalLocation
        {
            get { return m_oHorizontalLocation; }
            set
            {
                if (value != m_oHorizontalLocation)
                {
                    m_oHorizontalLocation = value;
                    if (!m_bIsUpdatingHorizontalLocation)
                    {
                        NotifyPropertyChanged("HorizontalLocation");
                    }
                }
            }
        }
        public int VerticalLineThickness
        {
            get
            {
                return m_nVerticalLineThickness;
            }

            set
            {
                if (value != m_nVerticalLineThickness)
                {
                    m_nVerticalLineThickness = value;
                    NotifyPropertyChanged("VerticalLineThickness");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>
        /// Per-cell flags in row order. A set flag makes GetHorizontalLinesRect leave out the rule
        /// segment under that cell. Notification is held back between LowerCombineUpdateBegin and
        /// LowerCombineUpdateEnd.
        /// </summary>
        public ArrayOfBool LowerCombin
        {
            get { return m_oLowerCombine; }
            set
            {
                if (value != m_oLowerCombine)
                {
                    m_oLowerCombine = value;
                    if (!m_bIsUpdatingLowerCombine)
                    {
                        NotifyPropertyChanged("LowerCombin");
                    }
                }
            }
        }

        /// <summary>
        /// Per-cell flags in the same layout. A set flag makes GetVerticalLinesRect leave out the
        /// rule segment to the right of that cell.
        /// </summary>
        public ArrayOfBool RightCombine
        {
            get { return m_oRightCombine; }
            set
            {
                if (value != m_oRightCombine)
                {
                    m_oRightCombine = value;
                    if (!m_bIsUpdatingRightCombine)
                    {
                        NotifyPropertyChanged("RightCombine");
                    }
                }
            }
        }
        /// <summary>
        /// Border thickness feeds both minimum sizes and the arc command test in GetPrintingMode,
        /// which is why PrintingMode is also notified.
        /// </summary>
        public int BorderThickness
        {
            get
            {
                return m_nBorderThickness;
            }

            set
            {
                if (value != m_nBorderThickness)
                {
                    m_nBorderThickness = value;
                    NotifyPropertyChanged("BorderThickness");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }
        /// <summary>
        /// A nonzero radius makes GetPrintingMode also require arc command support.
        /// UpdateCornerRadius keeps the radius within GetCornerRadiusMaxDot.
        /// </summary>
        public int CornerRadius
        {
            get
            {
                return m_nCornerRadius;
            }

            set
            {
                if (value != m_nCornerRadius)
                {
                    m_nCornerRadius = value;
                    NotifyPropertyChanged("CornerRadius");
                    NotifyPropertyChanged("PrintingMode");
                }
            }
        }
        /// <summary>
        /// A value at or below HeightMinValue is replaced by that minimum before it is stored, then
        /// the base area height is synced through UpdateAreaShapeRect. Example: with a minimum of
        /// 8, setting 5 stores 8. The first comparison uses the requested value, so setting the
        /// current height again skips both the clamping and the notification.
        /// </summary>
        public int Height
        {
            get
            {
                return m_nHeight;
            }

            set
            {
                if (value != m_nHeight)
                {
                    if (HeightMinValue < value)
                    {
                        m_nHeight = value;
                    }
                    else
                    {
                        m_nHeight = HeightMinValue;
                    }
                    NotifyPropertyChanged("Height");
                    NotifyPropertyChanged("PrintingMode");
                    UpdateAreaShapeRect();
                }
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int HeightMinValue
        {
            get
            {
                int nValue = Const.Height.Min;

                if (HasVerticalLocation)
                {
                    //最後の行の上端位置と、行線の太さの半分、枠線の太さの合計が最小の長さ
                    nValue = GetTopLocation(RowCount) + (int)Math.Ceiling(HorizontalLineThickness / 2.0) + BorderThickness;
                }
                else
                {
                    //上下の枠線の太さと行線の太さの合計が最小の長さ
                    nValue = BorderThickness * 2 + (RowCount - 1) * HorizontalLineThickness;
                }

                return nValue;
            }
        }

        /// <summary>
        /// Clamped the same way as Height, against WidthMinValue, and then the base area width is
        /// synced.
        /// </summary>
        public int Width
        {
            get
            {
                return m_nWidth;
            }

            set
            {
                if (value != m_nWidth)
                {
                    if (WidthMinValue < value)
                    {
                        m_nWidth = value;
                    }
                    else
                    {
                        m_nWidth = WidthMinValue;
                    }
                    NotifyPropertyChanged("Width");
                    NotifyPropertyChanged("PrintingMode");
                    UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of HeightMinValue. Example without locations: border 2, 2 columns
        /// and vertical rule 2 give 2 × 2 + 1 × 2 = 6.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int WidthMinValue
        {
            get
            {
                int nValue = Const.Width.Min;

                if (HasHorizontalLocation)
                {
                    //最後の列の左端位置と、列線の太さの半分、枠線の太さの合計が最小の長さ
                    nValue = GetLeftLocation(ColumnCount) + (int)Math.Ceiling(VerticalLineThickness / 2.0) + BorderThickness;
                }
                else
                {
                    //左右の枠線の太さと列線の太さの合計が最小の長さ
                    nValue = BorderThickness * 2 + (ColumnCount - 1) * VerticalLineThickness;
                }

                return nValue;
            }
        }
        /// <summary>
        /// Line color settings. When the color is bound to a variable, the import, export and
        /// variable-number methods below rewrite or report that reference.
        /// </summary>
        public ObjectColorSettings LineColor
        {
            get
            {
                return m_oLineColor;
            }
            set
            {
                if (value != m_oLineColor)
                {
                    m_oLineColor = value;
                    NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// Background color settings. They are transparent in the main constructor and handled by
        /// the same variable methods as LineColor.
        /// </summary>
        public ObjectColorSettings BackGroundColor
        {
            get
            {
                return m_oBackGroundColor;
            }
            set
            {
                if (value != m_oBackGroundColor)
                {
                    m_oBackGroundColor = value;
                    NotifyPropertyChanged("BackGroundColor");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override bool CanCompactSetting
        {
            get { return false; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override bool CanBasicSetting
        {
            get { return true; }
        }

        /// <summary>
        /// Outside size changes are routed through Width and Height so the minimum-size rules
        /// apply. Those setters write back to base.AreaShapeWidth and base.AreaShapeHeight, which
        /// does not re-enter this override.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int AreaShapeWidth
        {
            get
            {
                return base.AreaShapeWidth;
            }
            set
            {
                FitToAreaShapeSize(value, base.AreaShapeHeight);
            }
        }

        /// <summary>
        /// Same routing for height. The current base width is passed along, so in effect only the
        /// height changes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int AreaShapeHeight
        {
            get
            {
                return base.AreaShapeHeight;
            }
            set
            {
                FitToAreaShapeSize(base.AreaShapeWidth, value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IntSize AreaShapeSize
        {
            get
            {
                return base.AreaShapeSize;
            }
            set
            {
                FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// The location goes straight to the base. The size goes through FitToAreaShapeSize and may
        /// come out larger than requested.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override IntRect AreaShapeRect
        {
            get
            {
                return base.AreaShapeRect;
            }
            set
            {
                base.Location = value.Location;
                FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// Only a table whose PrintMode is Print reports that it can be used as a form overlay.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool CanFormOverLay
        {
            get
            {
                if (this.PrintMode != EnumPrintMode.Print)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// Copies the table fields after the base clone, assigning lists and color settings from
        /// their own Clone methods and keeping null as null. Height and Width come last because
        /// their setters clamp against minimums. Those minimums read the counts, thicknesses and
        /// boundary lists, which must already be in place.
        /// </summary>
        public override object Clone()
        {
            Table oRet = (Table)base.Clone();
            // Counts, flags and thicknesses go through setters, so they raise notifications on the
            // new object.
            oRet.RowCount = RowCount;
            oRet.HasVerticalLocation = HasVerticalLocation;
            if (VerticalLocation != null)
            {
                // Lists are assigned to fields rather than properties, so no notification fires
                // for them.
                oRet.m_oVerticalLocation = VerticalLocation.Clone() as ArrayOfInt;
            }
            else
            {
                oRet.m_oVerticalLocation = null;
            }
            oRet.HorizontalLineThickness = HorizontalLineThickness;
            oRet.ColumnCount = ColumnCount;
            oRet.HasHorizontalLocation = HasHorizontalLocation;
            if (HorizontalLocation != null)
            {
                oRet.m_oHorizontalLocation = HorizontalLocation.Clone() as ArrayOfInt;
            }
            else
            {
                oRet.m_oHorizontalLocation = null;
            }
            if (LowerCombin != null)
            {
                oRet.m_oLowerCombine = LowerCombin.Clone() as ArrayOfBool;
            }
            else
            {
                oRet.m_oLowerCombine = null;
            }
            if (RightCombine != null)
            {
                oRet.m_oRightCombine = RightCombine.Clone() as ArrayOfBool;
            }
            else
            {
                oRet.m_oRightCombine = null;
            }

            oRet.VerticalLineThickness = VerticalLineThickness;
            oRet.BorderThickness = BorderThickness;
            oRet.CornerRadius = CornerRadius;
            oRet.Height = Height;
            oRet.Width = Width;

            if (LineColor != null)
            {
                oRet.m_oLineColor = LineColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oRet.m_oLineColor = null;
            }

            if (BackGroundColor != null)
            {
                oRet.m_oBackGroundColor = BackGroundColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oRet.m_oBackGroundColor = null;
            }

            return oRet;
        }

        /// <summary>
        /// Rescales every dot-based value from the old dots-per-millimetre to the new one.
        /// Boundaries and thicknesses are converted before Height and Width, because the size
        /// setters clamp against HeightMinValue and WidthMinValue, which are built from them.
        /// </summary>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            VerticalLocation.ExchangeDpm(nOldDpm, nNewDpm);
            HorizontalLocation.ExchangeDpm(nOldDpm, nNewDpm);

            HorizontalLineThickness = Library.ExchangeDpm(HorizontalLineThickness, nOldDpm, nNewDpm);
            // RoundRange receives the converted value itself as its upper argument, leaving
            // Const.HorizontalLineThickness.Min as the bound that can change it.
            HorizontalLineThickness = Library.RoundRange(HorizontalLineThickness, Const.HorizontalLineThickness.Min, HorizontalLineThickness);
            VerticalLineThickness = Library.ExchangeDpm(VerticalLineThickness, nOldDpm, nNewDpm);
            VerticalLineThickness = Library.RoundRange(VerticalLineThickness, Const.VerticalLineThickness.Min, VerticalLineThickness);
            BorderThickness = Library.ExchangeDpm(BorderThickness, nOldDpm, nNewDpm);
            BorderThickness = Library.RoundRange(BorderThickness, Const.BorderThickness.Min, BorderThickness);
            CornerRadius = Library.ExchangeDpm(CornerRadius, nOldDpm, nNewDpm);
            CornerRadius = Library.RoundRange(CornerRadius, Const.CornerRadius.Min, CornerRadius);

            Height = Library.ExchangeDpm(Height, nOldDpm, nNewDpm);
            // For EnumDeviceType.TelriviaPrinter the height is limited by the new printer's area
            // height. For other devices the limit is the 1456 mm maximum converted to dots at the
            // new density.
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                Height = Library.RoundRange(Height, Const.Height.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                int dMaxHeightDot = Library.MmToDot(nNewDpm, Const.Height.Max);
                Height = Library.RoundRange(Height, Const.Height.Min, dMaxHeightDot);
            }

            Width = Library.ExchangeDpm(Width, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                Width = Library.RoundRange(Width, Const.Width.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                int dMaxWidthDot = Library.MmToDot(nNewDpm, Const.Width.Max);
                Width = Library.RoundRange(Width, Const.Width.Min, dMaxWidthDot);
            }
        }

        /// <summary>
        /// 印字モードを取得する。
        /// </summary>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        /// <returns>定義体の印字モード</returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            //プリンタのコマンドで線が描けるかチェック
            //（線の太さ、角丸に対応するかチェック）
            if (oPrinterInfo.LineCommand.InRectangle(m_nHeight, m_nVerticalLineThickness, m_nWidth, m_nHorizontalLineThickness))
            {
                // Command mode needs the line command to accept the size and both rule
                // thicknesses. When corners are rounded, the arc command must also accept the
                // radius with the border thickness. Anything else falls back to Graphic.
                if (m_nCornerRadius == 0 || oPrinterInfo.ArcCommand.InBounds(m_nCornerRadius, m_nBorderThickness))
                {
                    return EnumPrintingMode.Command;
                }
            }
            return EnumPrintingMode.Graphic;
        }

        /// <summary>
        /// 変数情報をインポート時に参照型を変更する処理を行う
        /// ※論理変数の場合、実処理はこちらで行わない。VariableContextで行うこと。
        /// </summary>
        /// <param name="oGlobalVariableNumber">グローバル変数番号</param>
        /// <param name="oLocalVariableNumber">ローカル変数番号</param>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // After the base updates its own references, each color that is variable, Global and
            // points at oGlobalVariableNumber is switched to Local with a clone of
            // oLocalVariableNumber. Other colors are left untouched.
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            //線の色
            if (m_oLineColor != null && m_oLineColor.DataType == EnumDataType.Variable &&
                m_oLineColor.VariableReference == EnumVariableReference.Global &&
                m_oLineColor.VariableNumber != null && m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber))
            {
                m_oLineColor.VariableReference = EnumVariableReference.Local;
                m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }

            //背景色
            if (m_oBackGroundColor != null && m_oBackGroundColor.DataType == EnumDataType.Variable &&
                m_oBackGroundColor.VariableReference == EnumVariableReference.Global &&
                m_oBackGroundColor.VariableNumber != null && m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber))
            {
                m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
                m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// 変数情報をエクスポート時に参照型を変更する処理を行う
        /// ※論理変数の場合、実処理はこちらで行わない。VariableContextで行うこと。
        /// </summary>
        /// <param name="oLocalVariableNumber">ローカル変数番号</param>
        /// <param name="oGlobalVariableNumber">グローバル変数番号</param>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // Reverse of ImportVariable: a color that is variable, Local and matches
            // oLocalVariableNumber becomes a Global reference to oGlobalVariableNumber.
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            //線の色
            if (m_oLineColor != null && m_oLineColor.DataType == EnumDataType.Variable &&
                m_oLineColor.VariableReference == EnumVariableReference.Local &&
                m_oLineColor.VariableNumber != null && m_oLineColor.VariableNumber.Equals(oLocalVariableNumber))
            {
                m_oLineColor.VariableReference = EnumVariableReference.Global;
                m_oLineColor.VariableNumber = oGlobalVariableNumber;
            }

            //背景色
            if (m_oBackGroundColor != null && m_oBackGroundColor.DataType == EnumDataType.Variable &&
                m_oBackGroundColor.VariableReference == EnumVariableReference.Local &&
                m_oBackGroundColor.VariableNumber != null && m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber))
            {
                m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
                m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
            }
        }

        /// <summary>
        /// グローバル変数番号のリストを取得する。
        /// </summary>
        /// <returns></returns>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // Adds each color's number to the base list when the color is variable, Global and its
            // number reports IsValid. Duplicates are not filtered, so a number shared by both
            // colors appears twice.
            List<VariableNumber> oNumbers = base.GetGlobalVariableNumbers();

            //線の色
            if (m_oLineColor != null && m_oLineColor.DataType == EnumDataType.Variable &&
                m_oLineColor.VariableReference == EnumVariableReference.Global &&
                m_oLineColor.VariableNumber != null && m_oLineColor.VariableNumber.IsValid)
            {
                oNumbers.Add(m_oLineColor.VariableNumber);
            }

            //背景色
            if (m_oBackGroundColor != null && m_oBackGroundColor.DataType == EnumDataType.Variable &&
                m_oBackGroundColor.VariableReference == EnumVariableReference.Global &&
                m_oBackGroundColor.VariableNumber != null && m_oBackGroundColor.VariableNumber.IsValid)
            {
                oNumbers.Add(m_oBackGroundColor.VariableNumber);
            }

            return oNumbers;
        }

        /// <summary>
        /// ローカル変数番号のリストを取得する。
        /// </summary>
        /// <returns></returns>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // Same collection, for Local references.
            List<VariableNumber> oNumbers = base.GetLocalVariableNumbers();

            //線の色
            if (m_oLineColor != null && m_oLineColor.DataType == EnumDataType.Variable &&
                m_oLineColor.VariableReference == EnumVariableReference.Local &&
                m_oLineColor.VariableNumber != null && m_oLineColor.VariableNumber.IsValid)
            {
                oNumbers.Add(m_oLineColor.VariableNumber);
            }

            //背景色
            if (m_oBackGroundColor != null && m_oBackGroundColor.DataType == EnumDataType.Variable &&
                m_oBackGroundColor.VariableReference == EnumVariableReference.Local &&
                m_oBackGroundColor.VariableNumber != null && m_oBackGroundColor.VariableNumber.IsValid)
            {
                oNumbers.Add(m_oBackGroundColor.VariableNumber);
            }

            return oNumbers;
        }

        /// <summary>
        /// 変数の値が変更された場合の処理
        /// </summary>
        public override void VariableChanged()
        {
            base.VariableChanged();
            NotifyPropertyChanged("VariableNumber");
        }

        /// <summary>
        /// Spreads the row boundaries evenly over the interior height, which is Height minus both
        /// borders, and offsets them by the top border. Example: Height 100, border 2 and 3 rows
        /// give an interior of 96 and boundaries 32 + 2 = 34 and 64 + 2 = 66. Only existing entries
        /// are overwritten; the list is never grown or shrunk.
        /// </summary>
        public void CalcVerticalLocation()
        {
            double dHeight = Height - BorderThickness * 2;
            int nResultY = 0;
            double dY = 0;
            for (int nCurrent = 0; nCurrent < m_nRowCount - 1; nCurrent++)
            {
                dY = dHeight / m_nRowCount * (nCurrent + 1.0);
                dY = Math.Round(dY);//少数点以下四捨五入
                // The rounded value is parsed back from its string form. If parsing fails,
                // nResultY is 0 and the boundary becomes BorderThickness.
                int.TryParse(dY.ToString(), out nResultY);
                if ((m_oVerticalLocation.Count - 1) >= nCurrent)
                {
                    m_oVerticalLocation[nCurrent] = nResultY + BorderThickness;
                }
            }
        }

        /// <summary>
        /// Column version of CalcVerticalLocation. Example: Width 120, border 2 and 2 columns give
        /// an interior of 116 and one boundary at 58 + 2 = 60.
        /// </summary>
        public void CalcHorizontalLocation()
        {
            double dWidth = Width - BorderThickness * 2;
            double dX = 0;
            int nResultX = 0;
            for (int nCurrent = 0; nCurrent < m_nColumnCount - 1; nCurrent++)
            {
                dX = dWidth / m_nColumnCount * (nCurrent + 1.0);
                dX = Math.Round(dX);//少数点以下四捨五入
                int.TryParse(dX.ToString(), out nResultX);
                if ((m_oHorizontalLocation.Count - 1) >= nCurrent)
                {
                    m_oHorizontalLocation[nCurrent] = nResultX + BorderThickness;
                }
            }
        }
        /// <summary>
        /// Row and column are 1-based. In a 2-column table, the flag for row 2, column 1 is at
        /// index (2 - 1) × 2 + 0 = 2. Numbers below 1, or an index past the end of the list, give
        /// false, so a short list reads as uncombined cells.
        /// </summary>
        public bool GetLowerCombine(int nRow, int nCol)
        {
            bool bRet = false;
            int nRowIndex = nRow - 1;
            int nColIndex = nCol - 1;
            if (nRowIndex < 0 || nColIndex < 0)
            {
                return bRet;
            }
            if (this.LowerCombin.Count > (nRowIndex * this.ColumnCount + nColIndex))
            {
                bRet = this.LowerCombin[nRowIndex * this.ColumnCount + nColIndex];
            }
            return bRet;
        }

        /// <summary>
        ///   対象セルが右のセルと結合しているか判定します
        /// </summary>
        /// <param name="nRow">行番号</param>
        /// <param name="nCol">列番号</param>
        public bool GetRightCombine(int nRow, int nCol)
        {
            bool bRet = false;
            int nRowIndex = nRow - 1;
            int nColIndex = nCol - 1;
            if (nRowIndex < 0 || nColIndex < 0)
            {
                return bRet;
            }
            // Same row-major index and same false fallback as GetLowerCombine.
            if (this.RightCombine.Count > (nRowIndex * this.ColumnCount + nColIndex))
            {
                bRet = this.RightCombine[nRowIndex * this.ColumnCount + nColIndex];
            }
            return bRet;
        }
        /// <summary>
        /// Top offset of a 1-based row: 0 for row 1, otherwise the boundary before it,
        /// VerticalLocation[nRowNo - 2]. With boundaries [34, 66], row 2 gives 34 and row 3 gives
        /// 66. A missing entry gives 0.
        /// </summary>
        public int GetTopLocation(int nRowNo)
        {
            int nRet = 0;
            if (nRowNo <= 1)
            {
                nRet = 0;
            }
            else if (VerticalLocation.Count > nRowNo - 2)
            {
                nRet = VerticalLocation[nRowNo - 2];
            }
            return nRet;
        }
        /// <summary>
        /// Bottom offset of a 1-based row. The last row, or a single row, ends at Height; other
        /// rows end at VerticalLocation[nRowNo - 1]. With 3 rows, Height 100 and [34, 66], rows 1
        /// to 3 give 34, 66 and 100. Rows outside 1..RowCount give 0.
        /// </summary>
        public int GetBottomLocation(int nRowNo)
        {
            int nRet = 0;
            if (nRowNo > 0 && nRowNo <= RowCount)
            {
                if (nRowNo <= 1)
                {
                    if (RowCount <= 1)
                    {
                        nRet = Height;
                    }
                    else if (VerticalLocation.Count > nRowNo - 1)
                    {
                        nRet = VerticalLocation[nRowNo - 1];
                    }
                }
                else if (nRowNo == RowCount)
                {
                    nRet = Height;
                }
                else if (VerticalLocation.Count > nRowNo - 1)
                {
                    nRet = VerticalLocation[nRowNo - 1];
                }
            }

            return nRet;
        }
        /// <summary>
        /// Left offset of a 1-based column, built like GetTopLocation but from HorizontalLocation.
        /// </summary>
        public int GetLeftLocation(int nColumnNo)
        {
            int nRet = 0;
            if (nColumnNo <= 1)
            {
                nRet = 0;
            }
            else if (HorizontalLocation.Count > nColumnNo - 2)
            {
                nRet = HorizontalLocation[nColumnNo - 2];
            }
            return nRet;
        }
        /// <summary>
        /// Right offset of a 1-based column, built like GetBottomLocation; the last column ends at
        /// Width.
        /// </summary>
        public int GetRightLocation(int nColumnNo)
        {
            
            int nRet = 0;
            if (nColumnNo > 0 && nColumnNo <= ColumnCount)
            {
                if (nColumnNo <= 1)
                {
                    if (ColumnCount <= 1)
                    {
                        nRet = Width;
                    }
                    else if (HorizontalLocation.Count > nColumnNo - 1)
                    {
                        nRet = HorizontalLocation[nColumnNo - 1];
                    }
                }
                else if (nColumnNo == ColumnCount)
                {
                    nRet = Width;
                }
                else if (HorizontalLocation.Count > nColumnNo - 1)
                {
                    nRet = HorizontalLocation[nColumnNo - 1];
                }
            }
            return nRet;
        }
        /// <summary>
        /// Thickness of the line above a row. Row 1 gets the full border. Other rows get half the
        /// row rule by integer division, so a 3-dot rule gives 1. The result is 0 when no boundary
        /// exists for that row.
        /// </summary>
        public int GetTopBorderThickness(int nRowNo)
        {
            int nRet = 0;
            if (nRowNo == 1)
            {
                nRet = BorderThickness;
            }
            else if (VerticalLocation.Count > nRowNo - 2)
            {
                nRet = HorizontalLineThickness / 2;
            }
            return nRet;
        }
        /// <summary>
        /// Thickness of the line below a row: the border for the last or only row, half the row
        /// rule for other rows, and 0 for rows outside 1..RowCount.
        /// </summary>
        public int GetBottomBorderThickness(int nRowNo)
        {
            int nRet = 0;
            if (nRowNo > 0 && nRowNo <= RowCount)
            {
                if (nRowNo <= 1)
                {
                    if (RowCount <= 1)
                    {
                        nRet = BorderThickness;
                    }
                    else
                    {
                        nRet = HorizontalLineThickness / 2;
                    }
                }
                else if (nRowNo == RowCount)
                {
                    nRet = BorderThickness;
                }
                else
                {
                    nRet = HorizontalLineThickness / 2;
                }
            }
            return nRet;
        }
        /// <summary>
        /// Left-side counterpart of GetTopBorderThickness, using BorderThickness and
        /// VerticalLineThickness.
        /// </summary>
        public int GetLeftBorderThickness(int nColumnNo)
        {
            int nRet = 0;
            if (nColumnNo <= 1)
            {
                nRet = BorderThickness;
            }
            else if (HorizontalLocation.Count > nColumnNo - 2)
            {
                nRet = VerticalLineThickness / 2;
            }
            return nRet;
        }
        /// <summary>
        /// Right-side counterpart of GetBottomBorderThickness, using BorderThickness and
        /// VerticalLineThickness.
        /// </summary>
        public int GetRightBorderThickness(int nColumnNo)
        {
            int nRet = 0;
            if (nColumnNo > 0 && nColumnNo <= ColumnCount)
            {
                if (nColumnNo <= 1)
                {
                    if (ColumnCount <= 1)
                    {
                        nRet = BorderThickness;
                    }
                    else
                    {
                        nRet = VerticalLineThickness / 2;
                    }
                }
                else if (nColumnNo == ColumnCount)
                {
                    nRet = BorderThickness;
                }
                else
                {
                    nRet = VerticalLineThickness / 2;
                }
            }
            return nRet;
        }

        /// <summary>
        /// Starts a batch edit of HorizontalLocation: the setter stops notifying until
        /// HorizontalLocationUpdateEnd clears the flag and sends one notification. Always returns
        /// true. Calls are not counted, so the first End call ends any nested Begin calls.
        /// </summary>
        public bool HorizontalLocationUpdateBegin()
        {
            m_bIsUpdatingHorizontalLocation = true;
            return true;
        }
        public void HorizontalLocationUpdateEnd()
        {
            m_bIsUpdatingHorizontalLocation = false;
            NotifyPropertyChanged("HorizontalLocation");
        }
        /// <summary>
        /// Same Begin/End pairing, for VerticalLocation.
        /// </summary>
        public bool VerticalLocationUpdateBegin()
        {
            m_bIsUpdatingVerticalLocation = true;
            return true;
        }
        public void VerticalLocationUpdateEnd()
        {
            m_bIsUpdatingVerticalLocation = false;
            NotifyPropertyChanged("VerticalLocation");
        }
        /// <summary>
        /// Same Begin/End pairing, for RightCombine.
        /// </summary>
        public bool RightCombineUpdateBegin()
        {
            m_bIsUpdatingRightCombine = true;
            return true;
        }
        public void RightCombineUpdateEnd()
        {
            m_bIsUpdatingRightCombine = false;
            NotifyPropertyChanged("RightCombine");
        }
        /// <summary>
        /// Same Begin/End pairing, for LowerCombin; the End call notifies under the name
        /// "LowerCombin".
        /// </summary>
        public bool LowerCombineUpdateBegin()
        {
            m_bIsUpdatingLowerCombine = true;
            return true;
        }
        public void LowerCombineUpdateEnd()
        {
            m_bIsUpdatingLowerCombine = false;
            NotifyPropertyChanged("LowerCombin");
        }

        /// <summary>
        /// The largest corner radius that fits: the smallest of the first and last row heights and
        /// the first and last column widths. Example: Height 100 with [34, 66] gives 34 and 34, and
        /// Width 120 with [62] gives 62 and 58, so after sorting the result is 34. A negative
        /// minimum becomes 0.
        /// </summary>
        public int GetCornerRadiusMaxDot()
        {
            List<int> oList1 = new List<int>();
            if (1 < RowCount)
            {
                oList1.Add(GetBottomLocation(1));
                oList1.Add(Height - GetTopLocation(RowCount));
            }
            else
            {
                // With one row, GetBottomLocation(1) returns Height, so this entry is half the
                // table height.
                oList1.Add(GetBottomLocation(1) / 2);
            }
            if (1 < ColumnCount)
            {
                oList1.Add(GetRightLocation(1));
                oList1.Add(Width - GetLeftLocation(ColumnCount));
            }
            else
            {
                oList1.Add(GetRightLocation(1) / 2);
            }
            oList1.Sort();
            int nRet = oList1[0];
            if (oList1[0] < 0)
            {
                nRet = 0;
            }
            return nRet;
        }

        /// <summary>
        /// 図形を画像データへ変換する
        /// </summary>
        /// <param name="bDebugSaveFile">表示に用いるイメージの場合、trueを指定する。</param>
        /// <param name="nPixelWidth">画像データのドット幅を取得する。</param>
        /// <param name="nPixelHeight">画像データのドット高さを取得する。</param>
        /// <returns>画像データのバイナリ</returns>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // Renders the table to a bitmap at one pixel per dot. Identity pixel mappings and
            // no-op callbacks are passed to TableShapeContent.GetBrush, undefined areas get opaque
            // white, and the brush is converted with halftoning at the table's dot size.
            Color onColor = GetOnColor();// 変数の色
            Color oUnDefinedColor = Color.FromArgb(255, 255, 255, 255);
            Func<int, double> fGetPixel = n => n;
            Action<DrawingGroup> fAddRect = oGroup => { };
            Action<Table, DrawingGroup> fAddLine = (oTable, oGroup) => { };
            Geometry oGeometry;
            //罫線の中は白
            Brush oBrush = TableShapeContent.GetBrush(this, new System.Windows.Size(m_nWidth, m_nHeight), onColor, oUnDefinedColor, fGetPixel, fGetPixel, fGetPixel, fAddRect, fAddLine, true, out oGeometry, EnumDeviceType.TelriviaPrinter, null);
            return CreateGraphicDataCore(oBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, m_nWidth, m_nHeight, out nPixelWidth, out nPixelHeight);
        }

        /// <summary>
        /// Returns the row rules as rectangles relative to the table's top-left corner. fGetPixel
        /// maps dot positions and the rule thickness; fGetPixelX maps the half-thickness overlaps
        /// in X. Each inner boundary is split into segments at the cells whose lower-combine flag
        /// is set.
        /// </summary>
        public List<System.Windows.Rect> GetHorizontalLinesRect(System.Windows.Size oPixelSize, Func<int, double> fGetPixel, Func<int, double> fGetPixelX)
        {
            List<System.Windows.Rect> oRet = new List<System.Windows.Rect>();
            //横線の本数分ループ

            System.Windows.Rect oStartPoint = new System.Windows.Rect(oPixelSize);
            double nLength = fGetPixel(HorizontalLineThickness);
            double nY;
            double nShiftBeforeWidth = 0;
            double nShiftAfterWidth = 0;
            // Index i is the rule between rows i + 1 and i + 2, so GetLowerCombine(i + 1, ...)
            // reads the row above it.
            for (int i = 0; i < VerticalLocation.Count; i++)
            {
                nY = oStartPoint.Y + fGetPixel(VerticalLocation[i]);
                // Boundaries at 0 or beyond the table height are skipped, so the zero entries of a
                // new table draw nothing.
                if (nY == oStartPoint.Y || nY > (oStartPoint.Y + oStartPoint.Height))
                {
                    // 行位置が表の起点と一致か、表の高さを超えているなら置かない
                    continue;
                }
                // nStartRow and nEndRow hold column indices here, and -1 means no segment is open.
                int nStartRow = -1;
                int nEndRow = -1;
                nShiftBeforeWidth = 0;
                nShiftAfterWidth = 0;
                for (int c = 0; c < ColumnCount; c++)
                {
                    // A flagged cell closes the open segment at that column's left edge. Example
                    // with 3 columns and flags [false, true, false]: the first segment runs from
                    // column 1's left edge to column 2's left edge, and a new one opens at column
                    // 3.
                    if (GetLowerCombine(i + 1, c+1))
                    {

                        if (0 <= nStartRow)
                        {
                            nEndRow = c;
                            if ((nEndRow) < ColumnCount)
                            {
                                // Extends the segment end by half a column rule so it overlaps the
                                // column rule it meets.
                                nShiftAfterWidth = fGetPixelX(VerticalLineThickness / 2);// 表の中なら次の罫線の開始位置にかかるように補正入れる
                            }
                            System.Windows.Rect oAddPoint;
                            oAddPoint = new System.Windows.Rect();
                            oAddPoint.X = fGetPixel(GetLeftLocation(nStartRow + 1)) - nShiftBeforeWidth;
                            oAddPoint.Y = nY;
                            oAddPoint.Height = nLength;
                            // Segments that would not have a positive width are dropped.
                            double nTempWidth = fGetPixel(GetLeftLocation(nEndRow + 1)) + nShiftAfterWidth - oAddPoint.X;
                            if (nTempWidth > 0)
                            {
                                //幅が0px以下の罫線は作らない
                                oAddPoint.Width = nTempWidth;
                                oRet.Add(oAddPoint);
                            }
                            nShiftBeforeWidth = 0;
                            nShiftAfterWidth = 0;
                            nStartRow = -1;
                            nEndRow = -1;
                        }

                    }
                    else if (nStartRow == -1)
                    {
                        // 開始していない場合だけ開始とする
                        nStartRow = c;
                        // A segment that starts after the first column begins half a column rule
                        // earlier, so it overlaps the column rule on its left.
                        if (nStartRow > 0)
                        {
                            // 開始位置が表の起点からでないとき補正入れる
                            nShiftBeforeWidth = fGetPixelX(VerticalLineThickness / 2);
                        }
                    }
                }
                // A segment still open after the last column gets the full table width from its
                // start. GetTableRects trims the overrun to the table's right edge.
                if (0 <= nStartRow && -1 == nEndRow)
                {
                    System.Windows.Rect oAddPoint;
                    oAddPoint = new System.Windows.Rect();
                    oAddPoint.X = fGetPixel(GetLeftLocation(nStartRow + 1)) - nShiftBeforeWidth;
                    oAddPoint.Y = nY;
                    oAddPoint.Height = nLength;
                    double nTempWidth = oPixelSize.Width;
                    if (nTempWidth > 0)
                    {
                        //幅が0px以下の罫線は作らない
                        oAddPoint.Width = nTempWidth;
                        oRet.Add(oAddPoint);
                    }
                }
            }
            return oRet;
        }

        /// <summary>
        /// Column-rule counterpart of GetHorizontalLinesRect. Each inner column boundary is split
        /// at the rows whose right-combine flag is set, with the half-row-rule overlaps mapped
        /// through fGetPixelY.
        /// </summary>
        public List<System.Windows.Rect> GetVerticalLinesRect(System.Windows.Size oPixelSize, Func<int, double> fGetPixel, Func<int, double> fGetPixelY)
        {
            List<System.Windows.Rect> oRet = new List<System.Windows.Rect>();
            //縦線の本数分ループ

            System.Windows.Rect oStartPoint = new System.Windows.Rect(oPixelSize);
            double nLength = fGetPixel(VerticalLineThickness);
            double nX;
            double nShiftBeforeHeight = 0;
            double nShiftAfterHeight = 0;
            for (int i = 0; i < HorizontalLocation.Count; i++)
            {
                nX = oStartPoint.X + fGetPixel(HorizontalLocation[i]);
                // Boundaries at 0 or beyond the table width are skipped.
                if (nX == oStartPoint.X || nX > (oStartPoint.X + oStartPoint.Width))
                {
                    // 列位置が表の起点と一致か、表の幅を超えているなら置かない
                    continue;
                }
                int nStartRow = -1;
                int nEndRow = -1;
                nShiftBeforeHeight = 0;
                nShiftAfterHeight = 0;
                for (int r = 0; r < RowCount; r++)
                {
                    // Rule i lies to the right of column i + 1, so the flag of the cell on its
                    // left decides whether that row's segment is left out.
                    if (GetRightCombine(r + 1, i + 1))
                    {

                        if (0 <= nStartRow)
                        {
                            // The closing segment ends at the bottom of 1-based row r, the row
                            // just above the flagged one, plus half a row rule.
                            nEndRow = r;
                            if ((nEndRow) < RowCount)
                            {
                                nShiftAfterHeight = fGetPixelY(HorizontalLineThickness / 2);// 表の中なら次の罫線の開始位置にかかるように補正入れる
                            }
                            System.Windows.Rect oAddPoint;
                            oAddPoint = new System.Windows.Rect();
                            oAddPoint.X = nX;
                            oAddPoint.Y = fGetPixel(GetTopLocation(nStartRow + 1)) - nShiftBeforeHeight;
                            oAddPoint.Width = nLength;
                            // The segment is kept only when its end lies below its start.
                            if (fGetPixel(GetBottomLocation(nEndRow)) - oAddPoint.Y > 0)
                            {
                                //終点が始点と同じか上になるときは罫線を作らない
                                double nTempHeight = fGetPixel(GetBottomLocation(nEndRow)) + nShiftAfterHeight - oAddPoint.Y;
                                if (nTempHeight < 0)
                                {
                                    //高さが負になる場合は0にする
                                    oAddPoint.Height = 0;
                                }
                                else
                                {
                                    oAddPoint.Height = nTempHeight;
                                }
                                oRet.Add(oAddPoint);
                            }
                            nShiftBeforeHeight = 0;
                            nShiftAfterHeight = 0;
                            nStartRow = -1;
                            nEndRow = -1;
                        }

                    }
                    else if (nStartRow == -1)
                    {
                        // 開始していない場合だけ開始とする
                        nStartRow = r;
                        if (nStartRow > 0)
                        {
                            // 開始行位置が表の起点からでないとき補正入れる
                            nShiftBeforeHeight = fGetPixelY(HorizontalLineThickness / 2);
                        }
                    }
                }
                // An open segment runs to the full pixel height from its start, provided the last
                // row's bottom lies below that start. GetTableRects trims the overrun.
                if (0 <= nStartRow && -1 == nEndRow)
                {
                    System.Windows.Rect oAddPoint;
                    oAddPoint = new System.Windows.Rect();
                    oAddPoint.X = nX;
                    oAddPoint.Y = oStartPoint.Y + fGetPixel(GetTopLocation(nStartRow + 1)) - nShiftBeforeHeight;
                    oAddPoint.Width = nLength;
                    if (fGetPixel(GetBottomLocation(RowCount)) - oAddPoint.Y > 0)
                    {
                        //終点が始点と同じか上になるときは罫線を作らない
                        oAddPoint.Height = oStartPoint.Height;

                        oRet.Add(oAddPoint);
                    }
                }
            }
            return oRet;
        }

        /// <summary>
        /// 枠線、縦線、横線の座標と角丸型を取得する処理
        /// </summary>
        /// <param name="oFrameRect">枠線図形の座標</param>
        /// <param name="oVerticalLines">縦線の座標</param>
        /// <param name="oHorizontalLines">横線の座標</param>
        /// <returns>角丸型</returns>
        public RoundRectType GetTableRects(out IntRect[] oFrameRect, out IntRect[] oVerticalLines, out IntRect[] oHorizontalLines)
        {
            // Computes the frame, column-rule and row-rule rectangles in design coordinates,
            // offset by X and Y, and returns which rounded-frame type applies. The rules come from
            // the pixel methods with identity mappings, so one pixel equals one dot.
            RoundRectType eTableRoundType;
            List<IntRect> oVertsList = new List<IntRect>();//列線
            List<IntRect> oHorzsList = new List<IntRect>();//行線

            #region 枠線
            int m_nCornerRadiusX2 = CornerRadius * 2;

            //枠線図形の座標データ
            IntRect oFrameRectThis = new IntRect(X, Y, Width, Height);

            // The cases are tested in order. The circle test must come before the horizontal-oval
            // test, because a circle also has a diameter at least equal to its height.
            if (CornerRadius == 0) //角丸半径が 0 の場合
            {
                // Without rounding, the whole bounds serve as the frame.
                eTableRoundType = RoundRectType.Square; //角丸のない四角

                oFrameRect = new IntRect[] {
                        oFrameRectThis
                      };
            }
            else if ( //角丸の直径が図形の幅、高さと等しい
                      m_nCornerRadiusX2 == Width &&
                      m_nCornerRadiusX2 == Height)
            {
                eTableRoundType = RoundRectType.Circle;//真円

                oFrameRect = new IntRect[] {
                        oFrameRectThis
                      };
            }
            else if ( //角丸の直径が図形の高さ以上
                      m_nCornerRadiusX2 >= Height)
            {
                // Diameter at least the height, e.g. Width 120, Height 60, radius 30. The frame is
                // two end caps of radius × diameter plus straight top and bottom border strips
                // between them.
                eTableRoundType = RoundRectType.HorizontalOval;//横長楕円

                oFrameRect = new IntRect[] {
                        //左端の丸め領域
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Top, CornerRadius, m_nCornerRadiusX2),
                        //右端の丸め領域
                        new IntRect(oFrameRectThis.Right - CornerRadius, oFrameRectThis.Top, CornerRadius, m_nCornerRadiusX2),
                        //上端の横線
                        new IntRect(oFrameRectThis.Left + CornerRadius, oFrameRectThis.Top,                                    oFrameRectThis.Right - oFrameRectThis.Left - 2 * CornerRadius, BorderThickness),
                        //下端の横線
                        new IntRect(oFrameRectThis.Left + CornerRadius, oFrameRectThis.Bottom - BorderThickness + 1,           oFrameRectThis.Right - oFrameRectThis.Left - 2 * CornerRadius, BorderThickness),
                      };
            }
            else if ( //角丸の直径が図形の幅と等しく、高さ以下
                      m_nCornerRadiusX2 == Width &&
                      m_nCornerRadiusX2 <= Height)
            {
                // Diameter equal to the width and no greater than the height, e.g. Width 60,
                // Height 120, radius 30. The frame is top and bottom caps plus straight left and
                // right strips.
                eTableRoundType = RoundRectType.VerticalOval;//縦長楕円

                oFrameRect = new IntRect[] {
                        //上端の丸め領域
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Top, m_nCornerRadiusX2, CornerRadius),
                        //下端の丸め領域
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Bottom - CornerRadius, m_nCornerRadiusX2, CornerRadius),
                        //左端の縦線
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Top + CornerRadius, BorderThickness, oFrameRectThis.Bottom - oFrameRectThis.Top - 2 * CornerRadius),
                        //右端の縦線
                        new IntRect(oFrameRectThis.Right - BorderThickness + 1, oFrameRectThis.Top + CornerRadius, BorderThickness, oFrameRectThis.Bottom - oFrameRectThis.Top - 2 * CornerRadius),
                      };
            }
            else //角丸が図形の幅と高さに収まる
            {
                // The radius fits in both directions: four corner squares the size of the radius
                // plus four straight border strips between them.
                eTableRoundType = RoundRectType.RoundRct;//角丸四角形

                oFrameRect = new IntRect[] {
                        //左上の角
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Top, CornerRadius, CornerRadius),
                        //右上の角
                        new IntRect(oFrameRectThis.Right - CornerRadius, oFrameRectThis.Top, CornerRadius, CornerRadius),
                        //左下の角
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Bottom - CornerRadius, CornerRadius, CornerRadius),
                        //右下の角
                        new IntRect(oFrameRectThis.Right - CornerRadius, oFrameRectThis.Bottom - CornerRadius, CornerRadius, CornerRadius),
                        //上端の横線
                        new IntRect(oFrameRectThis.Left + CornerRadius, oFrameRectThis.Top, oFrameRectThis.Right - oFrameRectThis.Left - 2 * CornerRadius, BorderThickness),
                        //下端の横線
                        new IntRect(oFrameRectThis.Left + CornerRadius, oFrameRectThis.Bottom - BorderThickness + 1, oFrameRectThis.Right - oFrameRectThis.Left - 2 * CornerRadius, BorderThickness),
                        //左端の縦線
                        new IntRect(oFrameRectThis.Left, oFrameRectThis.Top + CornerRadius, BorderThickness, oFrameRectThis.Bottom - oFrameRectThis.Top - 2 * CornerRadius),
                        //右端の縦線
                        new IntRect(oFrameRectThis.Right - BorderThickness + 1, oFrameRectThis.Top + CornerRadius, BorderThickness, oFrameRectThis.Bottom - oFrameRectThis.Top - 2 * CornerRadius),
                      };
            }
            #endregion

            #region 縦線
            Func<int, double> fGetDotPixel = nDot => nDot;
            System.Windows.Size oPixelSize = new System.Windows.Size(m_nWidth, m_nHeight);
            // Column rule rectangles in table-local dots.
            List<System.Windows.Rect> oVerticalLinesRect = GetVerticalLinesRect(oPixelSize, fGetDotPixel, fGetDotPixel);
            foreach (System.Windows.Rect oVerticalRect in oVerticalLinesRect)
            {
                // The rule's X is moved by the table's X and back by half the rule thickness, so
                // the rule is centered on its boundary.
                IntRect oRect = new IntRect(oVerticalRect);
                //線の太さの半分を左にずらす
                oRect.X += (oFrameRectThis.X - (VerticalLineThickness / 2));
                //もし罫線縦サイズが、表縦より大きければ、それを表縦に合わせる
                if (oRect.Y + oRect.Height > oFrameRectThis.Height)
                {
                    // Clipping is done in table-local coordinates, before the table's Y is added
                    // in the next step.
                    oRect.Height = oFrameRectThis.Height - oRect.Y;
                }
                oRect.Y += oFrameRectThis.Y;
                oVertsList.Add(oRect);
            }
            oVerticalLines = oVertsList.ToArray();
            #endregion

            #region 横線
            List<System.Windows.Rect> oHorizontalRect = GetHorizontalLinesRect(oPixelSize, fGetDotPixel, fGetDotPixel);
            foreach (System.Windows.Rect oHorizontal in oHorizontalRect)
            {
                IntRect oRect = new IntRect(oHorizontal);
                //もし罫線横サイズが、表横より大きければ、それを表横に合わせる
                if (oRect.X + oRect.Width > oFrameRectThis.Width)
                {
                    // Trailing segments were given the full table width from a nonzero X, so their
                    // width is cut back to the table's right edge here.
                    oRect.Width = oFrameRectThis.Width - oRect.X;
                }
                oRect.X += oFrameRectThis.X;

                // Row rules are centered on their boundary by moving up half the rule thickness,
                // using integer division.
                oRect.Y = oRect.Y + oFrameRectThis.Y - (HorizontalLineThickness / 2);
                oHorzsList.Add(oRect);
            }
            oHorizontalLines = oHorzsList.ToArray();
            #endregion

            return eTableRoundType;
        }
        /// <summary>
        /// Clamps CornerRadius into the range from Const.CornerRadius.Min to
        /// GetCornerRadiusMaxDot(). The maximum depends on Height, Width and the outer boundaries,
        /// so a radius that fitted before a resize can exceed it until this runs.
        /// </summary>
        public void UpdateCornerRadius()
        {
            int nMaxCorner = GetCornerRadiusMaxDot();
            if (CornerRadius < Const.CornerRadius.Min)
            {
                CornerRadius = Const.CornerRadius.Min;
                return;
            }
            else if (CornerRadius > nMaxCorner)
            {
                CornerRadius = nMaxCorner;
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Writes the base members directly; going through this class's overrides would route back
        /// into Width and Height.
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            base.AreaShapeWidth = Width;
            base.AreaShapeHeight = Height;
        }

        /// <summary>
        /// Width is applied before height, and each is clamped on its own against its minimum.
        /// </summary>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            Width = nNewWidth;
            Height = nNewHeight;
        }

        #endregion

        #region 内部変数

        /// <summary>
        /// 行数
        /// </summary>
        private int m_nRowCount;

        /// <summary>
        /// 行の縦の位置を指定するか
        /// </summary>
        private bool m_bHasVerticalLocation;

        /// <summary>
        /// 縦方向の各行の位置
        /// </summary>
        private ArrayOfInt m_oVerticalLocation = new ArrayOfInt();

        /// <summary>
        /// Batch-edit flags, set by the matching UpdateBegin methods and cleared by the UpdateEnd
        /// methods. While a flag is set, the matching list setter stores the value without
        /// notifying.
        /// </summary>
        private bool m_bIsUpdatingHorizontalLocation;
        private bool m_bIsUpdatingVerticalLocation;
        private bool m_bIsUpdatingRightCombine;
        private bool m_bIsUpdatingLowerCombine;

        /// <summary>
        /// 水平線の太さ
        /// </summary>
        private int m_nHorizontalLineThickness;

        /// <summary>
        /// 列数
        /// </summary>
        private int m_nColumnCount;

        /// <summary>
        /// 列の横の位置を指定するか
        /// </summary>
        private bool m_bHasHorizontalLocation;

        /// <summary>
        /// 横方向の各列の位置
        /// </summary>
        private ArrayOfInt m_oHorizontalLocation = new ArrayOfInt();

        /// <summary>
        /// 垂直線の太さ
        /// </summary>
        private int m_nVerticalLineThickness;

        /// <summary>
        /// 枠線の太さ
        /// </summary>
        private int m_nBorderThickness;

        /// <summary>
        /// 角丸半径
        /// </summary>
        private int m_nCornerRadius;

        /// <summary>
        /// 図の高さ
        /// </summary>
        private int m_nHeight;

        /// <summary>
        /// 図の幅
        /// </summary>
        private int m_nWidth;
        /// <summary>
        /// 各セルの結合状態
        /// </summary>
        private ArrayOfBool m_oLowerCombine = new ArrayOfBool();
        /// <summary>
        /// 各セルの結合状態
        /// </summary>
        private ArrayOfBool m_oRightCombine = new ArrayOfBool();
        /// <summary>
        /// 線の色
        /// </summary>
        private ObjectColorSettings m_oLineColor;

        /// <summary>
        /// 背景色
        /// </summary>
        private ObjectColorSettings m_oBackGroundColor;
        #endregion
    }
}
