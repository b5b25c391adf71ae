
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// 印刷予約リスト表示定義
    /// </summary>
    public enum EnumSortReserveData
    {
        /// <summary>
        /// プリントキー毎に表示する
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumSortReserveData.GroupByLayoutName")]
        GroupByLayout,
        /// <summary>
        /// 印刷予約した時系列順に並べる
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumSortReserveData.None")]
        None
    }
}
