using System;
using System.Windows;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 整数（ドット）座標の矩形
    /// </summary>
    /// <remarks>
    /// Right = X + Width、Bottom = Y + Height。Empty は何も含まない矩形で、Union の単位元になる。
    /// </remarks>
    [Serializable]
    public struct IntRect : IEquatable<IntRect>
    {
        #region フィールド

        private int m_nX;
        private int m_nY;
        private int m_nWidth;
        private int m_nHeight;

        /// <summary>
        /// Only the negative width marks Empty (see IsEmpty). The other fields are fixed so that
        /// Empty always has the same contents.
        /// </summary>
        private static readonly IntRect s_oEmpty = new IntRect { m_nX = int.MaxValue, m_nY = int.MaxValue, m_nWidth = -1, m_nHeight = -1 };

        #endregion

        #region コンストラクタ

        public IntRect(int nX, int nY, int nWidth, int nHeight)
        {
            m_nX = nX;
            m_nY = nY;
            m_nWidth = nWidth;
            m_nHeight = nHeight;
        }

        public IntRect(IntPoint oLocation, IntSize oSize)
            : this(oLocation.X, oLocation.Y, oSize.Width, oSize.Height)
        {
        }

        /// <summary>
        /// 2点を対角とする矩形
        /// </summary>
        public IntRect(IntPoint oPoint1, IntPoint oPoint2)
            : this(Math.Min(oPoint1.X, oPoint2.X), Math.Min(oPoint1.Y, oPoint2.Y), Math.Abs(oPoint1.X - oPoint2.X), Math.Abs(oPoint1.Y - oPoint2.Y))
        {
        }

        /// <summary>
        /// 矩形をベクトル分移動した矩形
        /// </summary>
        public IntRect(IntRect oRect, IntVector oVector)
            : this(oRect.X + oVector.X, oRect.Y + oVector.Y, oRect.Width, oRect.Height)
        {
        }

        /// <summary>
        /// 実数の矩形を四捨五入した矩形（Empty は Empty）
        /// </summary>
        public IntRect(Rect oRect)
            : this(0, 0, 0, 0)
        {
            // Rect.Empty has infinite position and negative infinite size, which cannot be rounded
            // to int, so it maps to Empty.
            if (oRect.IsEmpty)
            {
                this = s_oEmpty;
            }
            else
            {
                // Size is rounded separately from position, so Right can differ from the rounded
                // Rect.Right. X 0.5 with Width 0.5 gives X 1 and Width 1, so Right is 2, while
                // Rect.Right 1.0 rounds to 1.
                this = new IntRect(IntPoint.Round(oRect.X), IntPoint.Round(oRect.Y), IntPoint.Round(oRect.Width), IntPoint.Round(oRect.Height));
            }
        }

        /// <summary>
        /// true なら Empty、false なら原点の大きさ 0 の矩形
        /// </summary>
        public IntRect(bool bIsEmpty)
            : this(0, 0, 0, 0)
        {
            if (bIsEmpty)
            {
                this = s_oEmpty;
            }
        }

        #endregion

        #region プロパティ

        public static IntRect Empty
        {
            get { return s_oEmpty; }
        }

        public bool IsEmpty
        {
            // Any negative width counts as Empty, whatever the height. A width of 0 is not empty.
            get { return m_nWidth < 0; }
        }

        public int X
        {
            get { return m_nX; }
            set { m_nX = value; }
        }

        public int Y
        {
            get { return m_nY; }
            set { m_nY = value; }
        }

        public int Width
        {
            get { return m_nWidth; }
            set { m_nWidth = value; }
        }

        public int Height
        {
            get { return m_nHeight; }
            set { m_nHeight = value; }
        }

        public int Left
        {
            get { return m_nX; }
        }

        public int Top
        {
            get { return m_nY; }
        }

        public int Right
        {
            get { return m_nX + m_nWidth; }
        }

        public int Bottom
        {
            get { return m_nY + m_nHeight; }
        }

        public IntPoint Location
        {
            get { return new IntPoint(m_nX, m_nY); }
            set
            {
                m_nX = value.X;
                m_nY = value.Y;
            }
        }

        public IntSize Size
        {
            get { return new IntSize(m_nWidth, m_nHeight); }
            set
            {
                m_nWidth = value.Width;
                m_nHeight = value.Height;
            }
        }

        public IntPoint TopLeft
        {
            get { return new IntPoint(this.Left, this.Top); }
        }

        public IntPoint TopCenter
        {
            // Halving truncates toward zero: width 5 at X 10 gives a centre X of 12.
            get { return new IntPoint(this.Left + m_nWidth / 2, this.Top); }
        }

        public IntPoint TopRight
        {
            get { return new IntPoint(this.Right, this.Top); }
        }

        public IntPoint MiddleLeft
        {
            get { return new IntPoint(this.Left, this.Top + m_nHeight / 2); }
        }

        public IntPoint Center
        {
            get { return new IntPoint(this.Left + m_nWidth / 2, this.Top + m_nHeight / 2); }
        }

        public IntPoint MiddleRight
        {
            get { return new IntPoint(this.Right, this.Top + m_nHeight / 2); }
        }

        public IntPoint BottomLeft
        {
            get { return new IntPoint(this.Left, this.Bottom); }
        }

        public IntPoint BottomCenter
        {
            get { return new IntPoint(this.Left + m_nWidth / 2, this.Bottom); }
        }

        public IntPoint BottomRight
        {
            get { return new IntPoint(this.Right, this.Bottom); }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 点が矩形内（辺上を含む）にあるか
        /// </summary>
        public bool Contains(int nX, int nY)
        {
            // Both edges are inclusive: a rect at X 0 with width 10 contains X 10. An Empty rect
            // contains no point.
            return !this.IsEmpty && nX >= this.Left && nX <= this.Right && nY >= this.Top && nY <= this.Bottom;
        }

        public bool Contains(IntPoint oPoint)
        {
            return Contains(oPoint.X, oPoint.Y);
        }

        /// <summary>
        /// 矩形が完全に矩形内にあるか
        /// </summary>
        public bool Contains(IntRect oRect)
        {
            // An Empty rect neither contains anything nor is contained, not even by itself.
            return !this.IsEmpty && !oRect.IsEmpty
                && oRect.Left >= this.Left && oRect.Right <= this.Right
                && oRect.Top >= this.Top && oRect.Bottom <= this.Bottom;
        }

        /// <summary>
        /// 実数の矩形に変換する
        /// </summary>
        public Rect ToRect()
        {
            return this.IsEmpty ? Rect.Empty : new Rect(m_nX, m_nY, m_nWidth, m_nHeight);
        }

        /// <summary>
        /// 指定の矩形を含むように広げる（自身が Empty なら指定の矩形になる）
        /// </summary>
        public void Union(IntRect oRect)
        {
            if (oRect.IsEmpty)
            {
                return;
            }
            if (this.IsEmpty)
            {
                this = oRect;
                return;
            }
            int nLeft = Math.Min(this.Left, oRect.Left);
            int nTop = Math.Min(this.Top, oRect.Top);
            int nRight = Math.Max(this.Right, oRect.Right);
            int nBottom = Math.Max(this.Bottom, oRect.Bottom);
            // For example, (0,0,2,2) united with (5,5,1,1) gives (0,0,6,6).
            this = new IntRect(nLeft, nTop, nRight - nLeft, nBottom - nTop);
        }

        /// <summary>
        /// 2つの矩形の共通部分（重ならなければ Empty）
        /// </summary>
        public static IntRect Intersect(IntRect oRect1, IntRect oRect2)
        {
            if (oRect1.IsEmpty || oRect2.IsEmpty)
            {
                return Empty;
            }
            int nLeft = Math.Max(oRect1.Left, oRect2.Left);
            int nTop = Math.Max(oRect1.Top, oRect2.Top);
            int nRight = Math.Min(oRect1.Right, oRect2.Right);
            int nBottom = Math.Min(oRect1.Bottom, oRect2.Bottom);
            // Rects that only touch still give a result of zero width or height, not Empty. For
            // example, (0,0,2,2) and (2,0,2,2) give (2,0,0,2). Only a gap between them gives
            // Empty.
            if (nRight < nLeft || nBottom < nTop)
            {
                return Empty;
            }
            return new IntRect(nLeft, nTop, nRight - nLeft, nBottom - nTop);
        }

        public static bool operator ==(IntRect oRect1, IntRect oRect2)
        {
            return oRect1.Equals(oRect2);
        }

        public static bool operator !=(IntRect oRect1, IntRect oRect2)
        {
            return !oRect1.Equals(oRect2);
        }

        public bool Equals(IntRect oRect)
        {
            // All Empty values are equal to one another, whatever their other fields hold.
            if (this.IsEmpty || oRect.IsEmpty)
            {
                return this.IsEmpty == oRect.IsEmpty;
            }
            return m_nX == oRect.m_nX && m_nY == oRect.m_nY && m_nWidth == oRect.m_nWidth && m_nHeight == oRect.m_nHeight;
        }

        public override bool Equals(object oObject)
        {
            return oObject is IntRect && Equals((IntRect)oObject);
        }

        public override int GetHashCode()
        {
            // Every Empty value hashes to 0, matching Equals, which treats all Empty values as
            // equal.
            return this.IsEmpty ? 0 : m_nX ^ (m_nY << 8) ^ (m_nWidth << 16) ^ (m_nHeight << 24);
        }

        public override string ToString()
        {
            return this.IsEmpty ? "Empty" : string.Format("{0},{1},{2},{3}", m_nX, m_nY, m_nWidth, m_nHeight);
        }

        #endregion
    }
}
