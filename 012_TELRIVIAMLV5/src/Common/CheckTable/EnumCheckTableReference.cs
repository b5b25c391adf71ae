namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// 機能拡張定位置・フィールドの区分種類
    /// </summary>
    public enum EnumCheckTableReference
    {
        /// <summary>
        /// ローカル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableReference.Local")]
        Local = 0,

        /// <summary>
        /// グローバル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableReference.Global")]
        Global = 1,
    }
}
