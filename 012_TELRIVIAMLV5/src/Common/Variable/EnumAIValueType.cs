namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 産業用識別子AIテーブル値種別ENUM値を保持するEnumクラス
    /// </summary>
    public enum EnumAIValueType
    {
        /// <summary>
        /// 固定
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumAIValueType.Fixed")]
        Fixed=0,
        /// <summary>
        /// 可変
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumAIValueType.Variable")]
        Variable,
    }
}
