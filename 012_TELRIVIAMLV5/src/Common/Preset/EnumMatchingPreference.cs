
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// 入力値照合設定
    /// </summary>
    public enum EnumMatchingPreference
    {
        /// <summary>
        /// 前方一致
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumMatchingPreference.PrefixMatch")]
        PrefixMatch,
        /// <summary>
        /// 完全一致
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumMatchingPreference.ExactMatch")]
        ExactMatch
    }
}
