/*
 * Chooses where an elapsed-time value is kept: Fixed is 0 and Variable is 1.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 経過時間の格納先
    /// </summary>
    public enum EnumPassTimeType
    {
        [DisplayString(ResourceKey = "EnumPassTimeType.Fixed")]
        Fixed = 0,
        [DisplayString(ResourceKey = "EnumPassTimeType.Variable")]
        Variable = 1,
    }
}
