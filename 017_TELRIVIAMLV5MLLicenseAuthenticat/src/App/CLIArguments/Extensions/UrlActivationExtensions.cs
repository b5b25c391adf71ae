using System;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App.CLIArguments.Extensions
{
    /// <summary>
    /// /url 引数（リンクからの起動）の解釈。メインウィンドウとソフトウェアキーの認証ページが WM_COPYDATA で受けた引数を読む。
    /// </summary>
    public static class UrlActivationExtensions
    {
        /// <summary>
        /// リンクが指定する機能（ソフトウェアライセンスのアクティベート）
        /// </summary>
        public const string SoftwareLicenseActivateFunction = "mlv6-mllicenseauthentication:function=SoftwareLicenseActivate";

        /// <summary>
        /// "/url &lt;機能&gt;&amp;LicenseKey=&lt;認証キー&gt;" の機能がアクティベートなら true を返し、認証キーを取り出す。
        /// </summary>
        public static bool TryGetLicenseKey(this string sArgument, out string sLicenseKey)
        {
            sLicenseKey = string.Empty;

            // TrimStart removes any leading run of the characters '/', 'u', 'r',
            // 'l' and space, not only the literal prefix. The text is lowercased
            // before the compare, so the key value reaches the page in lowercase.
            // Example: "/url a=1&licensekey=x" splits into ["a=1",
            // "licensekey=x"].
            string[] OptionArray = sArgument.ToLowerInvariant().TrimStart("/url ".ToCharArray()).Split('&');
            // At least two '&'-separated parts are required and the function part must match.
            // A missing or mismatched key part leaves the key empty but still returns true.
            if(OptionArray.Length <= 1 || !string.Equals(OptionArray[0], SoftwareLicenseActivateFunction, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            string[] LicenseKeyArray = OptionArray[1].Split('=');
            if(LicenseKeyArray.Length > 1 && string.Equals(LicenseKeyArray[0], "LicenseKey", StringComparison.InvariantCultureIgnoreCase))
            {
                sLicenseKey = LicenseKeyArray[1];
            }
            return true;
        }
    }
}
