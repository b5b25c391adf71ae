/*
 * Holds the state shared by figure objects on top of InputObject: line type, border thickness,
 * line and fill color, and a quarter-turn rotation. It also maps the stored unrotated box X, Y,
 * Width and Height onto the box the rotated figure occupies. The rotated getters compute their
 * result from Rotation and the stored box. The rotated setters invert the same formulas and write
 * back X, Y, Width or Height, so the stored box always stays unrotated. The print-point properties
 * add a corner offset to RotatedTop and RotatedLeft and pass their writes on to those setters.
 * Colors are kept in MLColor fields, which are written to XML through the Serialize properties,
 * while the WPF Color properties are excluded.
 */
using TELRIVIA.MLV5.Common.InputSetting;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 図形オブジェクトを表します。
    /// </summary>
    [System.Serializable]
    public abstract class FigureBase : TELRIVIA.MLV5.Common.Input.Data.InputObject
    {
        #region Attributes

        /// <summary>
        /// 線の種類を取得または設定します。
        /// </summary>
        private EnumLineType m_eLineType;
        /// <summary>
        /// 線の太さを取得または設定します。
        /// </summary>
        private int m_nBorderThickness = 1;
        /// <summary>
        /// 線の色を取得または設定します。
        /// </summary>
        private MLColor m_oLineColorSerialize = new MLColor(System.Windows.Media.Colors.Black);
        /// <summary>
        /// 塗りつぶしの色を取得または設定します。
        /// </summary>
        private MLColor m_oFillColorSerialize = new MLColor(System.Windows.Media.Colors.Transparent);
        /// <summary>
        /// 回転方向を取得または設定します。
        /// </summary>
        private EnumRotation m_eRotation;
        #endregion

        #region Properties

        /// <summary>
        /// 線の種類を取得または設定します。
        /// </summary>
        public EnumLineType LineType
        {
            get
            {
                return m_eLineType;
            }
            set
            {
                // Assigning the current value does nothing and raises no PropertyChanged; the
                // other plain setters in this class use the same guard.
                if (value != m_eLineType)
                {
                    m_eLineType = value;
                    this.NotifyPropertyChanged("LineType");
                }
            }
        }

        /// <summary>
        /// 線の色を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public System.Windows.Media.Color LineColor
        {
            get
            {
                // Each read converts the MLColor field again; the field starts as opaque black, so
                // a new figure reports Black until a color is set.
                return m_oLineColorSerialize.GetColor();
            }
            set
            {
                // The setter replaces the MLColor instance instead of changing it, so an MLColor
                // taken earlier from LineColorSerialize keeps the old color.
                System.Windows.Media.Color tmp = m_oLineColorSerialize.GetColor();
                if (value != tmp)
                {
                    m_oLineColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// 線幅を取得または設定します。
        /// </summary>
        public int BorderThickness
        {
            get
            {
                return m_nBorderThickness;
            }
            set
            {
                // No range check is made: zero or negative thickness is stored as given, and a new
                // figure starts at 1.
                if (value != m_nBorderThickness)
                {
                    m_nBorderThickness = value;
                    this.NotifyPropertyChanged("BorderThickness");
                }
            }
        }
        /// <summary>
        /// 塗りつぶしの色を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public System.Windows.Media.Color Fill
        {
            get
            {
                // The fill starts as Transparent, so a new figure is unfilled until Fill is set.
                return m_oFillColorSerialize.GetColor();
            }
            set
            {
                System.Windows.Media.Color tmp = m_oFillColorSerialize.GetColor();
                if (value != tmp)
                {
                    m_oFillColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("Fill");
                }
            }
        }
        /// <summary>
        /// 回転方向を取得または設定します。
        /// </summary>
        public EnumRotation Rotation
        {
            get
            {
                return m_eRotation;
            }
            set
            {
                if (value != m_eRotation)
                {
                    // A new rotation also moves the print points, so those are announced here too,
                    // followed by NotifyRotatedAll for the remaining rotated values.
                    m_eRotation = value;
                    this.NotifyPropertyChanged("Rotation");
                    this.NotifyPropertyChanged("RotatedPrintPointTop");
                    this.NotifyPropertyChanged("RotatedPrintPointLeft");
                    NotifyRotatedAll();
                }
            }
        }
        /// <summary>
        /// 線の色を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "LineColor")]
        public MLColor LineColorSerialize
        {
            get
            {
                return m_oLineColorSerialize;
            }
            set
            {
                // Only a different instance is stored, and no change notification is raised for a
                // color replaced this way; XML writes and reads the color under the element name
                // LineColor.
                if (!object.ReferenceEquals(value, m_oLineColorSerialize))
                {
                    m_oLineColorSerialize = value;
                }
            }
        }

        /// <summary>
        /// 塗りつぶしの色を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "Fill")]
        public MLColor FillColorSerialize
        {
            get
            {
                return m_oFillColorSerialize;
            }
            set
            {
                // Like LineColorSerialize, this replaces the instance without notification; the
                // XML element name is Fill.
                if (!object.ReferenceEquals(value, m_oFillColorSerialize))
                {
                    m_oFillColorSerialize = value;
                }
            }
        }

        /// <summary>
        /// 回転後の上端座標を取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedTop
        {
            get
            {
                // At 0 and 180 the box keeps its shape, so the top is Y. At 90 and 270 width and
                // height swap around the unrotated center. For X=10, Y=20, Width=100, Height=40 at
                // 90, RotatedTop is 20 + 20 - 50 = -10, giving a 40 by 100 box whose center stays
                // at (60, 40). Any other Rotation value yields 0.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return Y;
                    case EnumRotation.Rotation90:
                        // Integer division drops half units for odd sizes, for example Height 41
                        // contributes 20, so the rotated box can sit one unit off the true center.
                        return Y + Height / 2 - Width / 2;
                    case EnumRotation.Rotation180:
                        return Y;
                    case EnumRotation.Rotation270:
                        return Y + Height / 2 - Width / 2;
                    default:
                        return 0;
                }
            }
            set
            {
                // Inverts the getter using the same integer halves, so writing back a value just
                // read leaves Y unchanged. A Rotation outside the four cases leaves Y alone but
                // still raises both notifications.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        Y = value;
                        break;
                    case EnumRotation.Rotation90:
                        Y = value - Height / 2 + Width / 2;
                        break;
                    case EnumRotation.Rotation180:
                        Y = value;
                        break;
                    case EnumRotation.Rotation270:
                        Y = value - Height / 2 + Width / 2;
                        break;
                }
                // RotatedPrintPointTop is computed from RotatedTop, so it is announced together
                // with it.
                this.NotifyPropertyChanged("RotatedTop");
                this.NotifyPropertyChanged("RotatedPrintPointTop");
            }
        }

        /// <summary>
        /// 回転後の左端座標を取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedLeft
        {
            get
            {
                // Same scheme on the horizontal axis. In the example above at 90, RotatedLeft is
                // 10 + 50 - 20 = 40.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return X;
                    case EnumRotation.Rotation90:
                        return X + Width / 2 - Height / 2;
                    case EnumRotation.Rotation180:
                        return X;
                    case EnumRotation.Rotation270:
                        return X + Width / 2 - Height / 2;
                    default:
                        return 0;
                }
            }
            set
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        X = value;
                        break;
                    case EnumRotation.Rotation90:
                        X = value - Width / 2 + Height / 2;
                        break;
                    case EnumRotation.Rotation180:
                        X = value;
                        break;
                    case EnumRotation.Rotation270:
                        X = value - Width / 2 + Height / 2;
                        break;
                }
                this.NotifyPropertyChanged("RotatedLeft");
                this.NotifyPropertyChanged("RotatedPrintPointLeft");
            }
        }

        /// <summary>
        /// 回転後の印字上端座標を取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedPrintPointTop
        {
            get
            {
                // The print point is a corner of the rotated box: top-left at 0, bottom-left at
                // 90, bottom-right at 180 and top-right at 270. In the example at 90, RotatedTop
                // -10 plus Width 100 gives 90, the bottom edge of the 100-high rotated box.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return RotatedTop;
                    case EnumRotation.Rotation90:
                        return RotatedTop + Width;
                    case EnumRotation.Rotation180:
                        return RotatedTop + Height;
                    case EnumRotation.Rotation270:
                        return RotatedTop;
                    default:
                        return 0;
                }
            }
            set
            {
                // Subtracts the same offset and passes the result to the RotatedTop setter, which
                // updates Y and raises the notifications; this setter raises none of its own.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        RotatedTop = value;
                        break;
                    case EnumRotation.Rotation90:
                        RotatedTop = value - Width;
                        break;
                    case EnumRotation.Rotation180:
                        RotatedTop = value - Height;
                        break;
                    case EnumRotation.Rotation270:
                        RotatedTop = value;
                        break;
                }
            }
        }

        /// <summary>
        /// 回転後の印字左端座標を取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedPrintPointLeft
        {
            get
            {
                // The rotated width is Width at 180 and Height at 270, so both cases add it and
                // land on the right edge; 0 and 90 stay on the left edge.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return RotatedLeft;
                    case EnumRotation.Rotation90:
                        return RotatedLeft;
                    case EnumRotation.Rotation180:
                        return RotatedLeft + Width;
                    case EnumRotation.Rotation270:
                        return RotatedLeft + Height;
                    default:
                        return 0;
                }
            }
            set
            {
                // Subtracts the offset the getter adds and passes the result to the RotatedLeft
                // setter, which writes X and raises the notifications.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        RotatedLeft = value;
                        break;
                    case EnumRotation.Rotation90:
                        RotatedLeft = value;
                        break;
                    case EnumRotation.Rotation180:
                        RotatedLeft = value - Width;
                        break;
                    case EnumRotation.Rotation270:
                        RotatedLeft = value - Height;
                        break;
                }
            }
        }

        /// <summary>
        /// 回転後の幅を取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedWidth
        {
            get
            {
                // A quarter turn swaps the two dimensions and a half turn keeps them.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return Width;
                    case EnumRotation.Rotation90:
                        return Height;
                    case EnumRotation.Rotation180:
                        return Width;
                    case EnumRotation.Rotation270:
                        return Height;
                    default:
                        return 0;
                }
            }
            set
            {
                // Only the underlying dimension is written while X and Y stay put. At 90 and 270
                // the rotated box is therefore resized about the unrotated center, and RotatedTop
                // and RotatedLeft move by half the change.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        Width = value;
                        break;
                    case EnumRotation.Rotation90:
                        Height = value;
                        break;
                    case EnumRotation.Rotation180:
                        Width = value;
                        break;
                    case EnumRotation.Rotation270:
                        Height = value;
                        break;
                }
                this.NotifyPropertyChanged("RotatedWidth");
            }
        }

        /// <summary>
        /// 回転後の高さを取得または設定します。
        /// </summary>
        [XmlIgnore()]
        public override int RotatedHeight
        {
            get
            {
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        return Height;
                    case EnumRotation.Rotation90:
                        return Width;
                    case EnumRotation.Rotation180:
                        return Height;
                    case EnumRotation.Rotation270:
                        return Width;
                    default:
                        return 0;
                }
            }
            set
            {
                // Picks its target the same way as RotatedWidth; a Rotation outside the four cases
                // changes nothing but still raises RotatedHeight.
                switch (Rotation)
                {
                    case EnumRotation.Rotation0:
                        Height = value;
                        break;
                    case EnumRotation.Rotation90:
                        Width = value;
                        break;
                    case EnumRotation.Rotation180:
                        Height = value;
                        break;
                    case EnumRotation.Rotation270:
                        Width = value;
                        break;
                }
                this.NotifyPropertyChanged("RotatedHeight");
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// 図形オブジェクトのコピーを新しく作成します。
        /// </summary>
        /// <returns>新しく作成された図形オブジェクトのコピー</returns>
        public override object Clone()
        {
            // base.Clone supplies the copy of the InputObject part. The figure values are then
            // assigned through the public setters, so the Rotation setter raises its notifications
            // on the copy.
            FigureBase tmp = (FigureBase)base.Clone();
            tmp.LineType = this.LineType;
            tmp.BorderThickness = this.BorderThickness;
            tmp.Rotation = this.Rotation;
            // Each MLColor is cloned so the copy shares no color object with the source; a null
            // color stays null in the copy.
            if (this.LineColorSerialize != null)
            {
                tmp.LineColorSerialize = this.LineColorSerialize.Clone() as MLColor;
            }
            else
            {
                tmp.LineColorSerialize = null;
            }
            if (this.FillColorSerialize != null)
            {
                tmp.FillColorSerialize = this.FillColorSerialize.Clone() as MLColor;
            }
            else
            {
                tmp.FillColorSerialize = null;
            }
            return tmp;
        }

        #endregion
    }
}
