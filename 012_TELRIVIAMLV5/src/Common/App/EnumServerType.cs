namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// サーバー種類
    /// </summary>
    public enum EnumServerType
    {
        /// <summary>
        /// サーバーなし
        /// </summary>
        None = -1,

        /// <summary>
        /// SAS
        /// </summary>
        [DisplayString(ResourceKey = "EnumServerType.SAS")]
        SAS = 0,
        
        /// <summary>
        /// 共有フォルダー
        /// </summary>
        [DisplayString(ResourceKey = "EnumServerType.SharedFolder")]
        SharedFolder = 1,

        /// <summary>
        /// FTP
        /// </summary>
        [DisplayString(ResourceKey = "EnumServerType.FTP")]
        FTP = 2,

        /// <summary>
        /// WebDAV
        /// </summary>
        [DisplayString(ResourceKey = "EnumServerType.WebDAV")]
        WebDAV = 3,

        /// <summary>
        /// ML サーバー（MLFileManager の FileIO が区別する種類）
        /// </summary>
        ML = 4,

        /// <summary>
        /// SAS のクラウドプリントサーバー
        /// </summary>
        SASCPS = 5,

        /// <summary>
        /// SAS のクラウドプリント配信サービス
        /// </summary>
        SASCPSDispatchService = 6,
        // Named by MLDesign (014)
        Cloud,
    }
}
