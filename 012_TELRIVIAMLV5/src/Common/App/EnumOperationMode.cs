namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 動作モード
    /// </summary>
    public enum EnumOperationMode
    {
        /// <summary>基本</summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Basic")]
        Basic,
        /// <summary>詳細</summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Advance")]
        Advance,
    }
}
