using System;
using System.Windows;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 整数（ドット）単位の移動量
    /// </summary>
    [Serializable]
    public struct IntVector : IEquatable<IntVector>
    {
        public int X { get; set; }
        public int Y { get; set; }

        public IntVector(int nX, int nY)
        {
            this.X = nX;
            this.Y = nY;
        }

        /// <summary>
        /// 実数ベクトルを四捨五入したベクトル
        /// </summary>
        public IntVector(Vector oVector)
            : this(IntPoint.Round(oVector.X), IntPoint.Round(oVector.Y))
        {
        }

        /// <summary>
        /// 長さ
        /// </summary>
        public double Length
        {
            // Each product is taken in double so large coordinates cannot overflow int: X = 50000
            // squared is 2.5e9, beyond int.MaxValue. Example: (3,4) has length 5.
            get { return Math.Sqrt((double)this.X * this.X + (double)this.Y * this.Y); }
        }

        public static bool operator ==(IntVector oVector1, IntVector oVector2)
        {
            return oVector1.Equals(oVector2);
        }

        public static bool operator !=(IntVector oVector1, IntVector oVector2)
        {
            return !oVector1.Equals(oVector2);
        }

        public bool Equals(IntVector oVector)
        {
            return this.X == oVector.X && this.Y == oVector.Y;
        }

        public override bool Equals(object oObject)
        {
            return oObject is IntVector && Equals((IntVector)oObject);
        }

        public override int GetHashCode()
        {
            // Y is shifted 16 bits so (1,2) and (2,1) hash differently; equal vectors always hash
            // equally, as Equals compares both fields.
            return this.X.GetHashCode() ^ (this.Y.GetHashCode() << 16);
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", this.X, this.Y);
        }
    }
}
