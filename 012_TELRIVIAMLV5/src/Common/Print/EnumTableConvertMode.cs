using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    ///  変換テーブル　モード The ENUM Value Enum class that holds
    /// </summary>
    public enum EnumTableConvertMode
    {
        /// <summary>科学式</summary>
        Expresion = 0,
        /// <summary>その他</summary>
        Other = 1
    }
}
