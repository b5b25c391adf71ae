using System;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// シーケンス種類
    /// </summary>
    public enum EnumSequenceType
    {
        /// <summary>
        /// レイアウトファイル単位
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Layout")]
        Layout,
        /// <summary>
        /// プリンタ実機単位
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Printer")]
        Printer,
        /// <summary>
        /// 拡張文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Char")]
        Char,
        // Named by MLDesign (014)
        Row_Colum,
    }
}
