/*
 * Models a straight line between a start point and an end point, with a line type, thickness,
 * colour and end shapes. The four coordinates are the stored geometry: each coordinate setter
 * calls DoResize, which rewrites the bounding box fields X, Y, Width and Height. Those four are
 * XmlIgnore, so they are rebuilt from the coordinates as they are deserialized. The same
 * coordinates give the line's direction, the endpoint offsets inside the box and the angle at each
 * end. The Rotated* members move the whole line while keeping its size. The colour is serialized
 * through the MLColor wrapper under the element name LineColor.
 */
using System;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトのとしての直線を定義します。
    /// </summary>
    [Serializable]
    public class Line : InputObject
    {
        /// <summary>
        /// 線の種類を取得もしくは設定します。
        /// </summary>
        private EnumLineType m_LineType;
        /// <summary>
        /// 始点の座標Y値を取得もしくは設定します。
        /// </summary>
        private int m_nStartPointY;
        /// <summary>
        /// 始点の座標X値を取得もしくは設定します。
        /// </summary>
        private int m_nStartPointX;
        /// <summary>
        /// 終点の座標Y値を取得もしくは設定します。
        /// </summary>
        private int m_nEndPointY;
        /// <summary>
        /// 終点の座標X値を取得もしくは設定します。
        /// </summary>
        private int m_nEndPointX;
        /// <summary>
        /// 直線の太さを取得もしくは設定します。
        /// </summary>
        private int m_StrokeThickness = 1;
        /// <summary>
        /// 線の色取得もしくは設定します。
        /// </summary>
        private MLColor m_oLineColorSerialize = new MLColor(System.Windows.Media.Colors.Black);
        /// <summary>
        /// 始点の形を取得もしくは設定します。
        /// </summary>
        private EnumStartPointType m_eStartPointType;
        /// <summary>
        /// 終点の形を取得もしくは設定します。
        /// </summary>
        private EnumEndPointType m_eEndPointType;

        /// <summary>
        /// 整形のX値を取得もしくは設定します。
        /// </summary>
        private int m_nX;
        /// <summary>
        /// 整形のY値を取得もしくは設定します。
        /// </summary>
        private int m_nY;
        /// <summary>
        /// 整形の横幅を取得もしくは設定します。
        /// </summary>
        private int m_nWidth;
        /// <summary>
        /// 整形の高さを取得もしくは設定します。
        /// </summary>
        private int m_nHeight;

        #region 初期化

        /// <summary>
        /// 入力オブジェクトのとしての直線を定義します。
        /// </summary>
        public Line()
        {
            // ドラッグ＆ドロップ用の入力オブジェクトタイプ
            m_eInputObjectType = EnumInputObjectType.Line;
        }
        #endregion

        #region プロパティ(XML Serialize/Deserialize)

        /// <summary>
        /// 線の種類を取得もしくは設定します。
        /// </summary>
        public EnumLineType LineType
        {
            get { return m_LineType; }
            set
            {
                // An unchanged value raises no notification; the coordinate, type and colour
                // setters below follow the same compare-then-notify pattern.
                if (value != m_LineType)
                {
                    m_LineType = value;
                    this.NotifyPropertyChanged("LineType");
                }
            }
        }
        /// <summary>
        /// 線の色取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] // XmlSerializerでのシリアライズを無視します。
        public System.Windows.Media.Color LineColor
        {
            get
            {
                // The colour is stored only as an MLColor, and a Color value is produced from it
                // on each read.
                return m_oLineColorSerialize.GetColor();
            }
            set
            {
                // 線の色が変わったか？
                if (value != m_oLineColorSerialize.GetColor())
                {
                    // A new MLColor replaces the old one instead of being edited in place, so an
                    // MLColor obtained earlier from LineColorSerialize keeps the previous colour.
                    m_oLineColorSerialize = new MLColor(value);

                    this.NotifyPropertyChanged("LineColor");
                }
            }
        }
        /// <summary>
        /// 直線の太さを取得もしくは設定します。
        /// </summary>
        public int StrokeThickness
        {
            // The default is 1, set by the field initializer.
            get { return m_StrokeThickness; }
            set
            {
                if (value != m_StrokeThickness)
                {
                    m_StrokeThickness = value;
                    this.NotifyPropertyChanged("StrokeThickness");
                }
            }
        }
        /// <summary>
        /// 始点の座標Y値を取得もしくは設定します。
        /// </summary>
        public int StartPointY
        {
            get { return m_nStartPointY; }
            set 
            {
                if (value != m_nStartPointY)
                {
                    m_nStartPointY = value;
                    // DoResize runs before the notification, so handlers that read X, Y, Width or
                    // Height already see the new box. DoResize itself raises no notification for
                    // those four.
                    DoResize();
                    this.NotifyPropertyChanged("StartPointY");
                }
            }
        }
        /// <summary>
        /// 始点の座標X値を取得もしくは設定します。
        /// </summary>
        public int StartPointX
        {
            get { return m_nStartPointX; }
            set 
            {
                if (value != m_nStartPointX)
                {
                    m_nStartPointX = value;
                    DoResize();
                    this.NotifyPropertyChanged("StartPointX");
                }
            }
        }
        /// <summary>
        /// 終点の座標Y値を取得もしくは設定します。
        /// </summary>
        public int EndPointY
        {
            get { return m_nEndPointY; }
            set 
            {
                if (value != m_nEndPointY)
                {
                    m_nEndPointY = value;
                    DoResize();
                    this.NotifyPropertyChanged("EndPointY");
                }
            }
        }
        /// <summary>
        /// 終点の座標X値を取得もしくは設定します。
        /// </summary>
        public int EndPointX
        {
            get { return m_nEndPointX; }
            set 
            {
                if (value != m_nEndPointX)
                {
                    m_nEndPointX = value;
                    DoResize();
                    this.NotifyPropertyChanged("EndPointX");
                }
            }
        }
        /// <summary>
        /// 始点の形を取得もしくは設定します。
        /// </summary>
        public EnumStartPointType StartPointType
        {
            get { return m_eStartPointType; }
            set
            {
                if (value != m_eStartPointType)
                {
                    m_eStartPointType = value;
                    this.NotifyPropertyChanged("StartPointType");
                }
            }
        }
        /// <summary>
        /// 終点の形を取得もしくは設定します。
        /// </summary>
        public EnumEndPointType EndPointType
        {
            get { return m_eEndPointType; }
            set
            {
                if (value != m_eEndPointType)
                {
                    m_eEndPointType = value;
                    this.NotifyPropertyChanged("EndPointType");
                }
            }
        }
        #endregion
        #region プロパティ(XML を使用して逆シリアル化)

        /// <summary>
        /// 整形のX値を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int X
        {
            get { return m_nX; }
            set
            {
                // Writing X directly does not move the endpoints, and the next coordinate change
                // overwrites it through DoResize; the same holds for Y, Width and Height.
                if (value != m_nX)
                {
                    m_nX = value;
                    this.NotifyPropertyChanged("X");
                }
            }
        }
        /// <summary>
        /// 整形のY値を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int Y
        {
            get { return m_nY; }
            set
            {
                if (value != m_nY)
                {
                    m_nY = value;
                    this.NotifyPropertyChanged("Y");
                }
            }
        }
        /// <summary>
        /// 整形の横幅を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int Width
        {
            get { return m_nWidth; }
            set
            {
                if (value != m_nWidth)
                {
                    m_nWidth = value;
                    this.NotifyPropertyChanged("Width");
                }
            }
        }
        /// <summary>
        /// 整形の高さを取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int Height
        {
            get { return m_nHeight; }
            set
            {
                if (value != m_nHeight)
                {
                    m_nHeight = value;
                    this.NotifyPropertyChanged("Height");
                }
            }
        }
        /// <summary>
        /// 線の始点／終点の上下方向を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EnumLineVerticalDirection LineVerticalDirection
        {
            // Compares the raw coordinates: start (10,50) to end (40,20) gives BottomToTop, and
            // equal Y values give None.
            get
            {
                // 線の上下方向を設定
                if (m_nStartPointY < m_nEndPointY)
                {
                    return EnumLineVerticalDirection.TopToBottom;
                }
                else if (m_nStartPointY > m_nEndPointY)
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
        /// 線の始点／終点の左右方向を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EnumLineHorizontalDirection LineHorizontalDirection
        {
            // For the same example, 10 < 40 gives LeftToRight; equal X values give None.
            get
            {
                // 線の左右方向を設定
                if (m_nStartPointX < m_nEndPointX)
                {
                    return EnumLineHorizontalDirection.LeftToRight;
                }
                else if (m_nStartPointX > m_nEndPointX)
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
        /// 始点を基準にラベル用の線の始点を整形する為のオフセット値を上下方向で取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int BaseY1
        {
            // The offsets are relative to the top-left corner of the bounding box. For start
            // (10,50) and end (40,20), the line runs bottom to top, so the start lies 50 − 20 = 30
            // below the top edge and BaseY1 is 30. A start on the top edge, meaning TopToBottom or
            // a flat line, gives 0.
            get
            {
                if ((LineVerticalDirection == EnumLineVerticalDirection.None) ||
                    (LineVerticalDirection == EnumLineVerticalDirection.TopToBottom))
                { 
                    return 0;
                }

                return m_nStartPointY - m_nEndPointY;
            }
        }
        /// <summary>
        /// 始点を基準にラベル用の線の始点を整形する為のオフセット値を左右方向で取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int BaseX1
        {
            // In the example the line runs left to right, so the start lies on the left edge and
            // BaseX1 is 0; with start X 40 and end X 10 it would be 30.
            get
            {
                if ((LineHorizontalDirection == EnumLineHorizontalDirection.None) ||
                    (LineHorizontalDirection == EnumLineHorizontalDirection.LeftToRight))
                { 
                    return 0;
                }

                return m_nStartPointX - m_nEndPointX;
            }
        }
        /// <summary>
        /// 始点を基準にラベル用の線の終点を整形する為のオフセット値を上下方向で取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int BaseY2
        {
            // In the example the end lies on the top edge, so BaseY2 is 0; together the four
            // offsets place the start at (0,30) and the end at (30,0) inside the box.
            get
            {
                if ((LineVerticalDirection == EnumLineVerticalDirection.None) ||
                    (LineVerticalDirection == EnumLineVerticalDirection.BottomToTop))
                { 
                    return 0;
                }

                return m_nEndPointY - m_nStartPointY;
            }
        }
        /// <summary>
        /// 始点を基準にラベル用の線の終点を整形する為のオフセット値を左右方向で取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int BaseX2
        {
            // The example gives 40 − 10 = 30; None and RightToLeft leave the end on the left edge
            // with offset 0.
            get
            {
                if ((LineHorizontalDirection == EnumLineHorizontalDirection.None) ||
                    (LineHorizontalDirection == EnumLineHorizontalDirection.RightToLeft))
                { 
                    return 0;
                }

                return m_nEndPointX - m_nStartPointX;
            }
        }
        /// <summary>
        /// 始点の角度を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double StartPointAngle
        {
            // Gives the direction from start to end in box-relative offsets, in degrees. In the
            // example, atan2(0 − 30, 30 − 0) is −45°, and C#'s % keeps the sign, so the correction
            // below turns it into 315. A zero-length line gives atan2(0,0) = 0.
            get
            {
                // 角度変換
                double angle =
                    Math.Atan2(this.BaseY2 - this.BaseY1, this.BaseX2 - this.BaseX1)
                    * 180 / System.Math.PI
                    % 360;
                // Atan2 never exceeds 180° in magnitude, so one addition of 360 is enough to bring
                // the result into the range 0 to below 360.
                if (angle < 0)
                {
                    angle = 360 + angle;
                }
                return angle;
            }
        }
        /// <summary>
        /// 終点の角度を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double EndPointAngle
        {
            get
            {
                // The end points the opposite way: 315 becomes (315 + 180) % 360 = 135.
                return (this.StartPointAngle + 180) % 360;
            }
        }
        /// <summary>
        /// 始点を使って、標準状態での鉛直方向ピクセル座標を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int RotatedTop
        {
            // This is the top of the bounding box, which is the smaller of the two Y coordinates.
            get
            {
                //Y値を格納
                return Y;
            }
            // Moves the line vertically so that its top lands on value, without changing its
            // height. The endpoint with the smaller Y is placed on value, and the other is shifted
            // by the same amount. Example: start Y 20, end Y 50 and value 30 give offset −10,
            // start 30 and end 60. With equal Y values the end is moved first. Each assignment
            // runs DoResize, so Y equals value afterwards.
            set
            {
                //回転に寄る座標の移動幅を取得
                int offset;
                //始点からの差が少なければ始点を調整
                if (StartPointY < EndPointY)
                {
                    //座標の移動幅を計算
                    offset = StartPointY - value;
                    // DoResize runs here against the old end Y; the box is consistent again only
                    // after the next assignment.
                    StartPointY = value;
                    //始点の移動幅を終点にも与え座標のつじつまを合わせる
                    EndPointY -= offset;
                }
                else
                {
                    //座標の移動幅を計算
                    offset = EndPointY - value;
                    EndPointY = value;
                    //終点の移動幅を始点にも与え座標のつじつまを合わせる
                    StartPointY -= offset;
                }
            }
        }
        /// <summary>
        /// 始点を使って、標準状態での横方向ピクセル座標を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int RotatedLeft
        {
            get
            {
                //X値を格納
                return X;
            }
            // This mirrors RotatedTop along X: the endpoint with the smaller X is set to value and
            // the other is shifted by the same offset, so Width is unchanged.
            set
            {
                //回転に寄る座標の移動幅を取得
                int offset;
                //終点からの差が少なければ始点を,大きければ終点を調整
                if (StartPointX < EndPointX)
                {
                    //座標の移動幅を計算
                    offset = StartPointX - value;
                    StartPointX = value;
                    //始点の移動幅を終点にも与え座標のつじつまを合わせる
                    EndPointX -= offset;
                }
                else
                {
                    //座標の移動幅を計算
                    offset = EndPointX - value;
                    EndPointX = value;
                    //終点の移動幅を始点にも与え座標のつじつまを合わせる
                    StartPointX -= offset;
                }
            }
        }
        /// <summary>
        /// 回転すると決められた横幅を取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int RotatedWidth
        {
            get
            {
                return Width;
            }
            // Assignments are ignored; the width follows only from the endpoints through DoResize.
            set { ;}
        }
        /// <summary>
        /// 回転すると決められた高さを取得または設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override int RotatedHeight
        {
            get
            {
                return Height;
            }
            // Assignments are ignored; the height follows only from the endpoints.
            set { ; }
        }
        #endregion
        #region プロパティ(XmlSerializer用)

        /// <summary>
        /// Exposes the stored MLColor itself under the element name LineColor, so the serializer
        /// writes the wrapper instead of the XmlIgnore Color. This setter raises no notification,
        /// so replacing the colour here is not reported as a LineColor change.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "LineColor")]
        public MLColor LineColorSerialize
        {
            get { return m_oLineColorSerialize; }
            set
            {
                if (m_oLineColorSerialize != value)
                {
                    m_oLineColorSerialize = value;
                }
            }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 再設計を行います。
        /// </summary>
        private void DoResize()
        {
            // X
            if (m_nStartPointX < m_nEndPointX)
            {
                // The fields are written directly, so no notifications fire. For equal X values
                // the end's X is used, which is the same number. Example: start (10,50) and end
                // (40,20) give X 10, Y 20, Width 30 and Height 30.
                m_nX = m_nStartPointX;
            }
            else
            {
                m_nX = m_nEndPointX;
            }
            // Y
            if (m_nStartPointY < m_nEndPointY)
            {
                m_nY = m_nStartPointY;
            }
            else
            {
                m_nY = m_nEndPointY;
            }
            // Width
            m_nWidth = Math.Abs(m_nStartPointX - m_nEndPointX);
            // Height
            m_nHeight = Math.Abs(m_nStartPointY - m_nEndPointY);
        }

        /// <summary>
        /// オブジェクトの複製を作成します。
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            //基底クラスのコピーを含めて複製する。
            Line obj = (Line)base.Clone();
            // base.Clone creates the Line copy. The Line-specific values are then assigned through
            // their setters, so each coordinate that differs in the copy re-runs DoResize there.
            obj.LineType = this.LineType;
            obj.StrokeThickness = this.StrokeThickness;
            obj.StartPointX = this.StartPointX;
            obj.EndPointX = this.EndPointX;
            obj.StartPointY = this.StartPointY;
            obj.EndPointY = this.EndPointY;
            obj.StartPointType = this.StartPointType;
            obj.EndPointType = this.EndPointType;

            // These assignments match what DoResize has just computed from the copied coordinates,
            // unless X, Y, Width or Height had been written directly on this object.
            obj.X = this.X;
            obj.Y = this.Y;
            obj.Width = this.Width;
            obj.Height = this.Height;

            // 線色
            // xmlSerializer用クローン
            if (this.LineColorSerialize != null)
            {
                // The copy receives the result of MLColor.Clone through the non-notifying
                // serializer property instead of this line's instance.
                obj.LineColorSerialize = this.LineColorSerialize.Clone() as MLColor;
            }
            else
            {
                obj.LineColorSerialize = null;
            }

            return obj;
        }

        #endregion
    }
}
