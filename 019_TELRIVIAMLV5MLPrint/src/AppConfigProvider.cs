/*
 * Exposes one boolean switch read from the appSettings section of the application configuration
 * file, and reads it again on every access.
 */
using System.Configuration;

namespace TELRIVIA.MLV5.MLPrint
{
    /// <summary>
    /// アプリケーション構成ファイルの設定値
    /// </summary>
    public static class AppConfigProvider
    {
        private const string ShowRowAreaAlwaysParamerName = "ShowRowAreaAlways";

        /// <summary>
        /// 行エリアを常に表示するか
        /// </summary>
        public static bool ShowRowAreaAlways
        {
            get
            {
                bool bValue;
                // The parse result is ignored, so a missing or unparsable value leaves bValue
                // false and the switch reads as off.
                bool.TryParse(ConfigurationManager.AppSettings[ShowRowAreaAlwaysParamerName], out bValue);
                return bValue;
            }
        }
    }
}
