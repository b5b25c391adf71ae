using System;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    /// <summary>
    /// 発行済みの製品コードとインストールコードの組（<see cref="GeneratedSoftwareKeysCache"/> が保存する）。
    /// </summary>
    [Serializable]
    public class LicenseActivationCache
    {
        /// <summary>
        /// XmlSerializer writes the property names as element names. If this or InstallCode is
        /// renamed, existing cache files read back with that value null.
        /// </summary>
        public string ProductCode { get; set; }

        public string InstallCode { get; set; }

        /// <summary>
        /// 製品コードとインストールコードのどちらかが空なら true。
        /// </summary>
        public bool IsEitherActivationPropertyEmpty()
        {
            // Whitespace-only counts as empty, e.g. ProductCode = "  " returns true.
            return string.IsNullOrWhiteSpace(this.ProductCode) || string.IsNullOrWhiteSpace(this.InstallCode);
        }
    }
}
