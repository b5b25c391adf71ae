
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// 印刷前・後の印刷予約の動作設定
    /// </summary>
    public enum EnumDeleteReservations
    {
        /// <summary>
        /// 削除
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumDeleteReservations.Delete")]
        Delete,
        /// <summary>
        /// 残す
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumDeleteReservations.Remaine")]
        Remaine,
        /// <summary>
        /// 毎回確認
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumDeleteReservations.Prompt")]
        Prompt
    }
}
