using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// パラメータデータ形式の ENUM値（Formatを除く）を保持するEnumクラス
    /// </summary>        
    public enum EnumParameterType
    {
        /// <summary>列挙</summary>
        Enumerator = 0,
        /// <summary>数字</summary>
        Numeric = 1,
        /// <summary>文字列</summary>
        String = 2,
        /// <summary>バイナリ</summary>
        Binary= 3
    }
}
