namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ライセンス認証種类
    /// </summary>
    public enum LicenseAuthenticationType
    {
        /// <summary>HASP</summary>
        HASP,
        /// <summary>ソフトウェアキー</summary>
        SoftwareKey,
        /// <summary>オンライン</summary>
        Online,
        /// <summary>トライアル</summary>
        Trial,
        // Named by MLDesign (014)
        Direct,
    }
}
