/*
 * Chooses the source of data merged into a font join; members number implicitly 0 to 3, and only
 * ClockValue lacks a display-string key.
 */
using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// フォント結合データ差し込み格納先
    /// </summary>
    public enum EnumJoinValueType
    {
        [DisplayString(ResourceKey = "EnumJoinValueType.Fixed")]
        Fixed,
        [DisplayString(ResourceKey = "EnumJoinValueType.Variable")]
        Variable,
        [DisplayString(ResourceKey = "EnumJoinValueType.Character")]
        Character,
        // Named by MLDesign (014)
        ClockValue,
    }
}
