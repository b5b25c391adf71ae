/*
 * Chooses whether a date calculation starts from the base date or from the system date.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCalculateDate
    {
        /// <summary>
        /// 基準日
        /// </summary>
        [DisplayString(ResourceKey = "EnumCalculateDate.Base")]
        Base,

        /// <summary>
        /// システム日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumCalculateDate.System")]
        System,
    }
}
