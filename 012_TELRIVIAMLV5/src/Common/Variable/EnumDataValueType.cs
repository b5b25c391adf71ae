/*
 * Chooses where replacement data is kept, with Fixed stored as 0 and Variable as 1.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 置換データの格納先
    /// </summary>
    public enum EnumDataValueType
    {
        [DisplayString(ResourceKey = "EnumDataValueType.Fixed")]
        Fixed = 0,
        [DisplayString(ResourceKey = "EnumDataValueType.Variable")]
        Variable = 1,
    }
}
