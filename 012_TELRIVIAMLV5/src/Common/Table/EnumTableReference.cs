
namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// 参照テーブルの形式
    /// </summary>
    public enum EnumTableReference
    {
        /// <summary>
        /// ローカル参照（入力データ）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableReference.Local")]
        Local = 0,
        /// <summary>
        /// グローバル参照（変数）
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableReference.Global")]
        Global = 1,
    }
}
