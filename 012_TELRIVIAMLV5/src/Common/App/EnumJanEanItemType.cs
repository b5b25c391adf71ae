namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// JANとEANの定位置テンプレートアイテム
    /// </summary>
    public enum EnumJanEanItemType
    {
        /// <summary>
        /// 入力
        /// </summary>
        Input,

        /// <summary>
        /// 価格CD
        /// </summary>
        PriceCd,
    }
}
