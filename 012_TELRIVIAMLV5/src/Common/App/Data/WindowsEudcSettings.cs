using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// Windows の外字（EUDC）フォントのリンク設定
    /// </summary>
    /// <remarks>
    /// HKEY_CURRENT_USER\EUDC\(ANSI コードページ) のフォント名ごとの外字ファイルと既定の外字ファイル
    /// （SystemDefaultEUDCFont）を読み、WPF のフォントファミリ名に外字フォントを代替として付け足す。
    /// </remarks>
    public class WindowsEudcSettings
    {
        #region 定数

        private static class Const
        {
            public const string EudcKey = @"EUDC\{0}";
            public const string SystemDefaultEUDCFont = "SystemDefaultEUDCFont";
            public const string FallbackFontFamily = "Global User Interface";
        }

        #endregion

        #region フィールド

        private static WindowsEudcSettings s_oInstance;
        private static readonly object s_oLock = new object();

        /// <summary>
        /// フォント名（小文字化）→ 外字フォントの WPF ファミリ名
        /// </summary>
        private readonly Dictionary<string, string> m_dicEudcFontFamily = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string m_sDefaultEudcFontFamily;

        #endregion

        #region 生成

        private WindowsEudcSettings()
        {
            try
            {
                // For an ANSI code page of 932 this opens HKEY_CURRENT_USER\EUDC\932, so the
                // linked files follow the current culture rather than the system locale.
                string sKey = string.Format(Const.EudcKey, CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(sKey))
                {
                    // Without the key both lookups stay empty and GetFontFamilyName hands back
                    // every name unchanged.
                    if (oKey == null)
                    {
                        return;
                    }
                    foreach (string sName in oKey.GetValueNames())
                    {
                        // Values that are not strings, name a missing file or hold no font family
                        // come back null here and are skipped.
                        string sFamily = GetEudcFontFamily(oKey.GetValue(sName) as string);
                        if (string.IsNullOrEmpty(sFamily))
                        {
                            continue;
                        }
                        // SystemDefaultEUDCFont is not a font name; its file becomes the fallback
                        // for every font without an entry of its own.
                        if (string.Equals(sName, Const.SystemDefaultEUDCFont, StringComparison.OrdinalIgnoreCase))
                        {
                            m_sDefaultEudcFontFamily = sFamily;
                        }
                        else
                        {
                            m_dicEudcFontFamily[sName] = sFamily;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 外字設定を読めない場合は外字を付け足さない
            }
        }

        public static WindowsEudcSettings GetInstance()
        {
            // The settings are read once, on the first call, and never refreshed; the lock stops
            // two first callers from both reading the registry.
            lock (s_oLock)
            {
                if (s_oInstance == null)
                {
                    s_oInstance = new WindowsEudcSettings();
                }
                return s_oInstance;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// フォントファミリ名に、そのフォントにリンクされた外字フォント（無ければ既定の外字フォント）を代替として付けた名前を返す
        /// </summary>
        public string GetFontFamilyName(string sFontFamilyName)
        {
            if (string.IsNullOrEmpty(sFontFamilyName))
            {
                return sFontFamilyName;
            }
            string sEudc;
            // The dictionary ignores case, so a differently cased family name still finds its
            // entry.
            if (!m_dicEudcFontFamily.TryGetValue(sFontFamilyName, out sEudc))
            {
                sEudc = m_sDefaultEudcFontFamily;
            }
            return string.IsNullOrEmpty(sEudc) ? sFontFamilyName : sFontFamilyName + ", " + sEudc;
        }

        /// <summary>
        /// GetFontFamilyName に加え、フォールバックフォントが有効ならそれを最後の代替として付けた名前を返す
        /// </summary>
        public string GetFontFamilyNameWithFallbackFont(string sFontFamilyName)
        {
            string sName = GetFontFamilyName(sFontFamilyName);
            // The fallback is appended only to a non-empty result, so null and "" pass through
            // unchanged.
            if (!string.IsNullOrEmpty(sName) && WindowsFontTypeFaces.GetInstance().IsEnableFallbackFont)
            {
                sName += ", " + Const.FallbackFontFamily;
            }
            return sName;
        }

        /// <summary>
        /// 外字ファイルの WPF ファミリ名（file:///パス#ファミリ名）
        /// </summary>
        private static string GetEudcFontFamily(string sFile)
        {
            if (string.IsNullOrEmpty(sFile))
            {
                return null;
            }
            // Expands variables such as %SystemRoot% in the registry value.
            string sPath = Environment.ExpandEnvironmentVariables(sFile);
            // A bare file name is resolved against the Windows Fonts folder.
            if (!Path.IsPathRooted(sPath))
            {
                sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), sPath);
            }
            if (!System.IO.File.Exists(sPath))
            {
                return null;
            }
            System.Windows.Media.FontFamily oFamily = System.Windows.Media.Fonts.GetFontFamilies(sPath).FirstOrDefault();
            if (oFamily == null)
            {
                return null;
            }
            string sFamilyName = oFamily.Source;
            // Only the family after the last '#' is kept; it is then tied to this file's own URI.
            int nIndex = sFamilyName.LastIndexOf('#');
            if (nIndex >= 0)
            {
                sFamilyName = sFamilyName.Substring(nIndex + 1);
            }
            return new Uri(sPath).AbsoluteUri + "#" + sFamilyName;
        }

        #endregion
    }
}
