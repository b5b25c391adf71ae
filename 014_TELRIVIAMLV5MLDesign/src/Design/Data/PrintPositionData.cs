using System;

namespace TELRIVIA.MLV5.MLDesign.Design.Data
{
    /// <summary>
    /// 複数オブジェクトの印字位置: 選択したすべてのオブジェクトで同じ値だけを持ち、異なる値は null(変更しない)。
    /// </summary>
    public class PrintPositionData : ICloneable
    {
        /// <summary>X座標(dot)</summary>
        public int? X { get; set; }

        /// <summary>Y座標(dot)</summary>
        public int? Y { get; set; }

        /// <summary>基準オブジェクト名</summary>
        public string UnderlyingObject { get; set; }

        /// <summary>基準オブジェクトからの距離(dot)</summary>
        public int? DistanceFromObject { get; set; }

        public object Clone()
        {
            // A shallow copy is enough: every member is a nullable int or an immutable string, so
            // setting a member on the copy leaves the original unchanged.
            return MemberwiseClone();
        }
    }
}
