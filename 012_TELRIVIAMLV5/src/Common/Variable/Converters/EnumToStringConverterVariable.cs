using System;

namespace TELRIVIA.MLV5.Common.Variable.Converters
{
    /// <summary>
    /// EnumValue を表示文字列と相互に双方向にバインディング可能とするコンバータ
    /// </summary>
    public class EnumToStringConverterVariable : TELRIVIA.MLV5.Common.Converters.EnumToStringConverter
    {
        /// <summary>
        /// 指定した型の、指定した値に対応する表示文字列を取得します
        /// </summary>
        /// <param name="oType">型オブジェクト</param>
        /// <param name="oValue">対応する列挙型</param>
        /// <returns>表示文字列</returns>
        public override string GetString(Type oType, object oValue)
        {
            // The text comes from the variable module's dictionary, so LoadResource must have run
            // first.
            return DisplayStringAttributeVariable.GetEnumDisplayString(oType, oValue);
        }

        /// <summary>
        /// 指定した型の、指定した表示文字列に対応する値を取得します
        /// </summary>
        /// <param name="oType">型オブジェクト</param>
        /// <param name="sValue">表示文字列</param>
        /// <returns>対応する列挙型</returns>
        public override object GetValue(Type oType, string sValue)
        {
            // The reverse lookup uses the same dictionary, which keeps round trips through the
            // binding consistent.
            return DisplayStringAttributeVariable.GetEnumValue(oType, sValue);
        }
    }
}
