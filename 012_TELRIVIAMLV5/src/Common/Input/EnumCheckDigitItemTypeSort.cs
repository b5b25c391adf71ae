/*
 * Chooses between a fixed value and calculation order for check digit items, shown through
 * resource keys.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCheckDigitItemTypeSort
    {
        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitItemTypeSort.Fixed")]
        Fixed,

        /// <summary>
        /// 演算順
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitItemTypeSort.Sort")]
        Sort
    }
}
