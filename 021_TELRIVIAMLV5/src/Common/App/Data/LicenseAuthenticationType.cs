namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>  
    /// ライセンス認証種別  
    /// </summary>  
    public enum LicenseAuthenticationType
    {
        // HASP  
        HASP,
        // ソフトキー  
        SoftwareKey,
        // オンライン  
        Online,
        /// <summary>
        /// Trial has no comment and no explicit value; it is 3, after Online.
        /// </summary>
        Trial
    }
}
