namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    ///  ファイル参照の場所 種類
    /// </summary>
    public enum EnumFileReferenceLocation
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.NotSpecified")]
        NotSpecified = 0,

        /// <summary>
        /// ローカル
        /// </summary>
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.Local")]
        Local,

        /// <summary>
        /// サーバー
        /// </summary>
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.Server")]
        Server,
    }
}
