using System;
using System.Windows;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 整数（ドット）座標の点
    /// </summary>
    [Serializable]
    public struct IntPoint : IEquatable<IntPoint>
    {
        public int X { get; set; }
        public int Y { get; set; }

        public IntPoint(int nX, int nY)
        {
            this.X = nX;
            this.Y = nY;
        }

        /// <summary>
        /// 実数座標を四捨五入した点
        /// </summary>
        public IntPoint(Point oPoint)
            : this(Round(oPoint.X), Round(oPoint.Y))
        {
        }

        public Point ToPoint()
        {
            return new Point(this.X, this.Y);
        }

        internal static int Round(double dValue)
        {
            // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3, where Math.Round's
            // default would give 2 and -2.
            return (int)Math.Round(dValue, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 2点の差（oPoint1 - oPoint2）のベクトルを返す
        /// </summary>
        public static IntVector Subtract(IntPoint oPoint1, IntPoint oPoint2)
        {
            return new IntVector(oPoint1.X - oPoint2.X, oPoint1.Y - oPoint2.Y);
        }

        public static IntPoint operator +(IntPoint oPoint, IntVector oVector)
        {
            return new IntPoint(oPoint.X + oVector.X, oPoint.Y + oVector.Y);
        }

        public static IntPoint operator -(IntPoint oPoint, IntVector oVector)
        {
            return new IntPoint(oPoint.X - oVector.X, oPoint.Y - oVector.Y);
        }

        public static IntVector operator -(IntPoint oPoint1, IntPoint oPoint2)
        {
            return Subtract(oPoint1, oPoint2);
        }

        public static bool operator ==(IntPoint oPoint1, IntPoint oPoint2)
        {
            return oPoint1.Equals(oPoint2);
        }

        public static bool operator !=(IntPoint oPoint1, IntPoint oPoint2)
        {
            return !oPoint1.Equals(oPoint2);
        }

        public bool Equals(IntPoint oPoint)
        {
            return this.X == oPoint.X && this.Y == oPoint.Y;
        }

        public override bool Equals(object oObject)
        {
            // Only a boxed IntPoint can be equal. An IntVector with the same numbers is not.
            return oObject is IntPoint && Equals((IntPoint)oObject);
        }

        public override int GetHashCode()
        {
            // Shifting Y gives swapped points different hashes. (1,2) gives 1^(2<<16) = 131073,
            // while (2,1) gives 2^(1<<16) = 65538.
            return this.X.GetHashCode() ^ (this.Y.GetHashCode() << 16);
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", this.X, this.Y);
        }
    }
}
