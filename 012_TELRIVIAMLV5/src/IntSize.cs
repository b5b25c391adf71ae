using System;
using System.Windows;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 整数（ドット）単位の大きさ
    /// </summary>
    [Serializable]
    public struct IntSize : IEquatable<IntSize>
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public IntSize(int nWidth, int nHeight)
        {
            this.Width = nWidth;
            this.Height = nHeight;
        }

        /// <summary>
        /// 実数の大きさを四捨五入した大きさ
        /// </summary>
        public IntSize(Size oSize)
            : this(IntPoint.Round(oSize.Width), IntPoint.Round(oSize.Height))
        {
        }

        /// <summary>
        /// The operators go through Equals, so ==, != and Equals never disagree.
        /// </summary>
        public static bool operator ==(IntSize oSize1, IntSize oSize2)
        {
            return oSize1.Equals(oSize2);
        }

        public static bool operator !=(IntSize oSize1, IntSize oSize2)
        {
            return !oSize1.Equals(oSize2);
        }

        public bool Equals(IntSize oSize)
        {
            return this.Width == oSize.Width && this.Height == oSize.Height;
        }

        public override bool Equals(object oObject)
        {
            return oObject is IntSize && Equals((IntSize)oObject);
        }

        public override int GetHashCode()
        {
            // Height is shifted 16 bits so swapped sizes hash apart: (3,5) gives 3 ^ 327680 and
            // (5,3) gives 5 ^ 196608. Equal sizes always hash equally because Equals compares the
            // same two fields.
            return this.Width.GetHashCode() ^ (this.Height.GetHashCode() << 16);
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", this.Width, this.Height);
        }
    }
}
