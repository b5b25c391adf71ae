/*
 * Chooses where a condition's value is read from, a fixed value (0) or a variable (1).
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 値の参照先
    /// </summary>
    public enum EnumConditionValueType
    {
        [DisplayString(ResourceKey = "EnumConditionValueType.Fixed")]
        Fixed = 0,
        [DisplayString(ResourceKey = "EnumConditionValueType.Variable")]
        Variable = 1,
    }
}
