/*
 * Serves localized UI strings from a XAML resource dictionary packed in the MLCommon assembly,
 * exposed as static properties and methods grouped in nested classes by screen area. Load fills a
 * private FrameworkElement with that dictionary once. Every getter then calls GetString with a
 * fixed key, which finds the resource on that element and passes the text through
 * LibString.ConvertEscapeSequence. The overload that takes arguments also fills placeholders, and
 * it turns empty text or a formatting error into null. Load must have succeeded before any getter
 * is read, because GetString uses m_oResource without checking it.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Windows
{
    /// <summary>
    /// Keys are dotted names that mostly follow the nested class reading them, for example
    /// "StatusBar.PresetRecord.New", while the main-window failure text uses "Message.Ex_ShowMain".
    /// Getters that take an argument go through the formatting overload, and the plain properties
    /// return the looked-up text as is. MessageBoxText getters read Exception.Message, so they need
    /// a non-null exception.
    /// </summary>
    public static class StringResource
    {
        /// <summary>
        /// リソースを保持する要素
        /// </summary>
        private static FrameworkElement m_oResource;

        /// <summary>
        /// リソースを読み込む。
        /// </summary>
        public static void Load()
        {
            // Only the first successful call loads anything, and while the element exists, later
            // calls return at once.
            if (m_oResource == null)
            {
                // The element only carries the dictionary for lookups; this class never shows it
                // or adds it to a visual tree.
                m_oResource = new FrameworkElement();
                // Any exception from building or loading the dictionary is caught below.
                try
                {
                    // リソースを設定
                    ResourceDictionary oDictionary = new ResourceDictionary();
                    // Assigning Source loads the dictionary at once, so a missing or malformed
                    // StringResource.xaml throws here and not at the first lookup.
                    oDictionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oDictionary;
                }
                catch
                {
                    // Resetting to null on failure lets a later Load call try again instead of
                    // keeping an element with no strings.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 指定したキーを持つ文字列を取得する。
        /// </summary>
        static string GetString(string sKey)
        {
            // FindResource throws when no resource matches the key, and a resource that is not a
            // string reaches ConvertEscapeSequence as null through the as-cast.
            return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
        }

        /// <summary>
        /// 指定したキーを持つ文字列を取得する。
        /// </summary>
        static string GetString(string sKey, params object[] oArgs)
        {
            // Both GetString overloads are private by default, so only the nested getter classes
            // reach them. The lookup runs first, and its errors are not caught here.
            string sText = GetString(sKey);
            // Empty or null text gives null instead of a formatted string, so string.Format never
            // receives a null format.
            if (string.IsNullOrEmpty(sText)) return null;

            try
            {
                // Example: the text "{0} rows" with the argument 25 gives "25 rows".
                return string.Format(sText, oArgs);
            }
            catch
            {
                // A placeholder with no matching argument, such as {1} when one argument is given,
                // makes string.Format throw FormatException, and that is returned as null.
                return null;
            }
        }

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソース用のパス
            /// </summary>
            public class ItemsSource
            {
                /// <summary>
                /// Pack URI for StringResource.xaml inside the MLCommon assembly; every key the
                /// getters read has to be defined in that dictionary.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Windows/StringResource.xaml";
            }
        }

        /// <summary>
        /// Each status bar property reads its resource again on every access, so nothing is cached
        /// beyond the dictionary itself. The int-taking methods here and in PresetRecord and
        /// ReserveRecord pass the count or page number as the only format argument, so a text that
        /// uses {1} or a higher index gives null.
        /// </summary>
        public static class StatusBar
        {
            /// <summary>
            /// [表示名]欄のコンテンツ：[ページ,レイアウト]なし
            /// </summary>
            public static string LayoutNameNullText { get { return StringResource.GetString("StatusBar.LayoutName.NullText"); } }
            /// <summary>
            /// [表示名]欄のコンテンツ：[ページ]なし
            /// </summary>
            public static string SortNameNullText { get { return StringResource.GetString("StatusBar.SortName.NullText"); } }
            /// <summary>
            /// [端末]欄のコンテンツ：なし
            /// </summary>
            public static string DeviceTypeNullText { get { return StringResource.GetString("StatusBar.DeviceType.NullText"); } }
            /// <summary>
            /// [プリンタ]欄のコンテンツ：なし
            /// </summary>
            public static string PrinterModelNullText { get { return StringResource.GetString("StatusBar.PrinterModel.NullText"); } }
            /// <summary>
            /// [プリンタドライバ]欄のコンテンツ：なし
            /// </summary>
            public static string DriverNameNullText { get { return StringResource.GetString("StatusBar.DriverName.NullText"); } }
            /// <summary>
            /// [行数]欄のコンテンツ：なし
            /// </summary>
            public static string VisibleRowCountNullText { get { return StringResource.GetString("StatusBar.VisibleRowCount.NullText"); } }
            /// <summary>
            /// [プリンタドライバ]欄のコンテンツ：local
            /// </summary>
            public static string LocalPrinterPrefix { get { return StringResource.GetString("StatusBar.LocalPrinter.Prefix"); } }
            /// <summary>
            /// [プリンタドライバ]欄のコンテンツ：cloud
            /// </summary>
            public static string CloudPrinterPrefix { get { return StringResource.GetString("StatusBar.CloudPrinter.Prefix"); } }
            /// <summary>
            /// [用紙センサ]欄のコンテンツ：なし
            /// </summary>
            public static string PaperSensorSizeNullText { get { return StringResource.GetString("StatusBar.PaperSensorSize.NullText"); } }
            /// <summary>
            /// [用紙センサ]欄の接頭辞
            /// </summary>
            public static string PaperSensorSizeContent { get { return StringResource.GetString("StatusBar.PaperSensorSize.Content"); } }
            /// <summary>
            /// [用紙センサ]欄の接頭辞
            /// </summary>
            public static string PaperSizeContent { get { return StringResource.GetString("StatusBar.PaperSize.Content"); } }
            /// <summary>
            /// [行数]欄のコンテンツ：行数
            /// </summary>
            /// <param name="Count">行数</param>
            /// <returns>行数</returns>
            public static string GetVisibleRowCountCount(int Count) { return StringResource.GetString("StatusBar.VisibleRowCount.Count", Count); }

            /// <summary>
            /// プリセットレコード
            /// </summary>
            public static class PresetRecord
            {
                /// <summary>
                /// シングルページ時
                /// </summary>
                public static string NullText { get { return StringResource.GetString("StatusBar.PresetRecord.NullText"); } }
                /// <summary>
                /// プリセットの新規追加
                /// </summary>
                public static string New { get { return StringResource.GetString("StatusBar.PresetRecord.New"); } }
                /// <summary>
                /// プリセットの新規追加中
                /// </summary>
                public static string NewEditing { get { return StringResource.GetString("StatusBar.PresetRecord.NewEditing"); } }
                /// <summary>
                /// プリセットのページ数
                /// </summary>
                /// <param name="PageNumber">プリセットのページ数</param>
                /// <returns>プリセットのページ数</returns>
                public static string GetEntry(int PageNumber) { return StringResource.GetString("StatusBar.PresetRecord.Entry", PageNumber); }
                /// <summary>
                /// プリセットのページ数
                /// </summary>
                /// <param name="PageNumber">プリセットのページ数</param>
                /// <returns>プリセットのページ数</returns>
                public static string GetEntryEditing(int PageNumber) { return StringResource.GetString("StatusBar.PresetRecord.EntryEditing", PageNumber); }
            }

            /// <summary>
            /// リザーブレコード
            /// </summary>
            public static class ReserveRecord
            {
                /// <summary>
                /// シングルページ時
                /// </summary>
                public static string NullText { get { return StringResource.GetString("StatusBar.ReserveRecord.NullText"); } }
                /// <summary>
                /// リザーブの新規追加
                /// </summary>
                public static string New { get { return StringResource.GetString("StatusBar.ReserveRecord.New"); } }
                /// <summary>
                /// リザーブの新規追加中
                /// </summary>
                public static string NewEditing { get { return StringResource.GetString("StatusBar.ReserveRecord.NewEditing"); } }
                /// <summary>
                /// リザーブページ（編集なし）
                /// </summary>
                public static string GetReserved(int PageNumber) { return StringResource.GetString("StatusBar.ReserveRecord.Reserved", PageNumber); }
                /// <summary>
                /// リザーブページ（編集あり）
                /// </summary>
                public static string GetReservedModified(int PageNumber) { return StringResource.GetString("StatusBar.ReserveRecord.ReservedModified", PageNumber); }
                /// <summary>
                /// リザーブページ（編集中）
                /// </summary>
                public static string GetReservedEditing(int PageNumber) { return StringResource.GetString("StatusBar.ReserveRecord.ReservedEditing", PageNumber); }
            }
        }

        /// <summary>
        /// メッセージボックス
        /// </summary>
        public static class MessageBoxText
        {
            /// <summary>
            /// ウインドウ復元失敗
            /// </summary>
            /// <param name="Exception">結果</param>
            public static string GetRestoreWindowFailed(Exception Exception) { return StringResource.GetString("MessageBoxText.RestoreWindowFailed", Exception.Message); }
            /// <summary>
            /// ウインドウ保存失敗
            /// </summary>
            /// <param name="Exception">結果</param>
            public static string GetSaveWindowFailed(Exception Exception) { return StringResource.GetString("MessageBoxText.SaveWindowFailed", Exception.Message); }
            /// <summary>
            /// アプリケーション設定復元失敗
            /// </summary>
            /// <param name="Exception">結果</param>
            public static string GetRestoreApplicationSettingFailed(Exception Exception) { return StringResource.GetString("MessageBoxText.RestoreApplicationSettingFailed", Exception.Message); }
            /// <summary>
            /// アプリケーション設定保存失敗
            /// </summary>
            /// <param name="Exception">結果</param>
            public static string GetSaveApplicationSettingFailed(Exception Exception) { return StringResource.GetString("MessageBoxText.SaveApplicationSettingFailed", Exception.Message); }
            /// <summary>
            /// メイン展開失敗
            /// </summary>
            /// <param name="Exception">結果</param>
            public static string GetShowMainFailed(Exception Exception) { return StringResource.GetString("Message.Ex_ShowMain", Exception.Message); }
        }
    }
}
