using System;
using System.Collections.Generic;

using GDI32 = TELRIVIA.MLV5.Win32APIs.GDI32;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// インストールされている Windows フォント(GDI)の一覧。
    /// One instance per process. The list is filled by LoadSystemFontData from the fonts GDI
    /// enumerated (FontService); a face reported in several character sets is kept once, with the
    /// first character set reported. Face names are compared without regard to case, as GDI does.
    /// </summary>
    public class WindowsFontGDIFontData
    {
        private static readonly object m_oStaticLockObject = new object();

        private static WindowsFontGDIFontData m_oInstance;

        private readonly Dictionary<string, GDI32.FontData> m_oFontData =
            new Dictionary<string, GDI32.FontData>(StringComparer.OrdinalIgnoreCase);

        private WindowsFontGDIFontData()
        {
        }

        /// <summary>ただ一つのインスタンス（初回に空で作られる）</summary>
        public static WindowsFontGDIFontData GetInstance()
        {
            lock (m_oStaticLockObject)
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new WindowsFontGDIFontData();
                }
                return m_oInstance;
            }
        }

        /// <summary>フェイス名ごとのフォント情報（読込前は空）</summary>
        public Dictionary<string, GDI32.FontData> FontData
        {
            get { return m_oFontData; }
        }

        /// <summary>
        /// システムのフォント(GDI)を読み込む。読込済みのフェイスはそのまま残す。
        /// </summary>
        public void LoadSystemFontData()
        {
            lock (m_oStaticLockObject)
            {
                List<GDI32.FontData> lstFonts = FontService.GetAllGDIFonts();
                if (lstFonts == null)
                {
                    return;
                }
                foreach (GDI32.FontData oFont in lstFonts)
                {
                    string sFaceName = oFont.LogFont.elfLogFont.lfFaceName;
                    if (string.IsNullOrEmpty(sFaceName) || m_oFontData.ContainsKey(sFaceName))
                    {
                        continue;
                    }
                    m_oFontData.Add(sFaceName, oFont);
                }
            }
        }

        /// <summary>
        /// フェイス名のフォントがインストールされているか。
        /// </summary>
        public bool IsInstallFontData(string sFaceName)
        {
            if (string.IsNullOrEmpty(sFaceName))
            {
                return false;
            }
            lock (m_oStaticLockObject)
            {
                return m_oFontData.ContainsKey(sFaceName);
            }
        }

        /// <summary>
        /// フェイス名と文字セットからフォントを探す。DEFAULT_CHARSET はどの文字セットにも当たる。
        /// The character set is looked for among every set GDI reported for the face, so a face
        /// kept under another set in FontData is still found.
        /// </summary>
        /// <returns>見つかった場合 true</returns>
        public bool FindFontData(string sFaceName, GDI32.LogFontCharSet eCharSet, out GDI32.ENUMLOGFONTEX tLogFont)
        {
            tLogFont = default(GDI32.ENUMLOGFONTEX);
            if (string.IsNullOrEmpty(sFaceName))
            {
                return false;
            }
            lock (m_oStaticLockObject)
            {
                GDI32.FontData oFont;
                if (!m_oFontData.TryGetValue(sFaceName, out oFont))
                {
                    return false;
                }
                if (eCharSet == GDI32.LogFontCharSet.DEFAULT_CHARSET || oFont.LogFont.elfLogFont.lfCharSet == eCharSet)
                {
                    tLogFont = oFont.LogFont;
                    return true;
                }
                List<GDI32.FontData> lstFonts = FontService.GetAllGDIFonts();
                if (lstFonts != null)
                {
                    foreach (GDI32.FontData oOther in lstFonts)
                    {
                        if (oOther.LogFont.elfLogFont.lfCharSet == eCharSet &&
                            string.Equals(oOther.LogFont.elfLogFont.lfFaceName, sFaceName, StringComparison.OrdinalIgnoreCase))
                        {
                            tLogFont = oOther.LogFont;
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
