/*
 * Loads the shared library's string resources first and then this application's own. Startup calls
 * it before any window is shown.
 */
namespace TELRIVIA.MLV5.MLMaintenance {
    internal static class StringResourceManager {
        /// <summary>
        /// 文字列リソースのロード
        /// </summary>
        public static void Load() {
            //共通クラスの文字列リソースのロード
            TELRIVIA.MLV5.StringResourceManager.Load();
            // 自分の文字列リソースのロード
            TELRIVIA.MLV5.MLMaintenance.App.StringResource.Load();
        }
    }
}
