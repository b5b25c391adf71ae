using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 端末にインストールされている GDI フォント（EnumFontFamiliesEx で列挙）の一覧
    /// </summary>
    public class WindowsFontGDIFontData
    {
        /// <summary>
        /// One lock guards both creation of the instance and each reload of the lists.
        /// </summary>
        private static readonly object m_oStaticLockObject = new object();
        private static WindowsFontGDIFontData m_oInstance;

        /// <summary>フェイス名ごとの最初に列挙されたフォント</summary>
        private readonly Dictionary<string, GDI32.FontData> m_oFontData = new Dictionary<string, GDI32.FontData>(StringComparer.OrdinalIgnoreCase);

        /// <summary>列挙されたすべてのフォント（文字セット違いを含む）</summary>
        private readonly List<GDI32.FontData> m_oAllFontData = new List<GDI32.FontData>();

        private WindowsFontGDIFontData()
        {
        }

        /// <summary>
        /// インスタンスを取得する（フォントは LoadSystemFontData で読み込む）
        /// </summary>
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

        /// <summary>
        /// フェイス名（大文字小文字を区別しない）ごとのフォント
        /// </summary>
        public Dictionary<string, GDI32.FontData> FontData
        {
            get { return m_oFontData; }
        }

        /// <summary>
        /// 端末のフォントを列挙し直す
        /// </summary>
        public void LoadSystemFontData()
        {
            // Readers of FontData take no lock, so a reload while others read can show them a
            // half-filled dictionary.
            lock (m_oStaticLockObject)
            {
                // Both lists are cleared first, so an enumeration that throws leaves them empty
                // rather than stale.
                m_oFontData.Clear();
                m_oAllFontData.Clear();

                IntPtr hDC = NativeMethods.GetDC(IntPtr.Zero);
                // DEFAULT_CHARSET with an empty face name asks GDI for every face in every
                // character set, so one face can arrive once per charset.
                GDI32.LOGFONT oLogFont = new GDI32.LOGFONT { lfCharSet = GDI32.LogFontCharSet.DEFAULT_CHARSET, lfFaceName = string.Empty };
                IntPtr pLogFont = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GDI32.LOGFONT)));
                try
                {
                    Marshal.StructureToPtr(oLogFont, pLogFont, false);
                    GDI32.EnumFontExDelegate oCallback = (ref GDI32.ENUMLOGFONTEX lpelfe, ref GDI32.NEWTEXTMETRICEX lpntme, uint nFontType, IntPtr lParam) =>
                    {
                        GDI32.FontData oData = new GDI32.FontData { LogFont = lpelfe, TextMetric = lpntme, FontType = nFontType };
                        m_oAllFontData.Add(oData);
                        string sFaceName = (lpelfe.elfLogFont != null) ? lpelfe.elfLogFont.lfFaceName : null;
                        // Only the first entry per face goes into the dictionary; m_oAllFontData
                        // keeps every charset so FindFontData can pick one.
                        if (!string.IsNullOrEmpty(sFaceName) && !m_oFontData.ContainsKey(sFaceName))
                        {
                            m_oFontData.Add(sFaceName, oData);
                        }
                        // Returning 1 lets GDI go on enumerating; 0 would stop it.
                        return 1;
                    };
                    GDI32.EnumFontFamiliesEx(hDC, pLogFont, oCallback, IntPtr.Zero, 0);
                    // Keeps the delegate from being collected while native code may still call
                    // back into it.
                    GC.KeepAlive(oCallback);
                }
                finally
                {
                    // Runs even if enumeration throws; the DC came from GetDC(IntPtr.Zero), so it
                    // is released with the same window handle.
                    Marshal.FreeHGlobal(pLogFont);
                    NativeMethods.ReleaseDC(IntPtr.Zero, hDC);
                }
            }
        }

        /// <summary>
        /// インストールされているフォントか（フェイス名）
        /// </summary>
        public bool IsInstallFontData(string sFaceName)
        {
            return !string.IsNullOrEmpty(sFaceName) && m_oFontData.ContainsKey(sFaceName);
        }

        /// <summary>
        /// フェイス名と文字セット（DEFAULT_CHARSET はどれでも）でフォントを探す
        /// </summary>
        /// <returns>見つかったか</returns>
        public bool FindFontData(string sFaceName, GDI32.LogFontCharSet eCharSet, out GDI32.ENUMLOGFONTEX oLogFont)
        {
            // Linear scan in enumeration order; the first match wins and DEFAULT_CHARSET accepts
            // any charset.
            foreach (GDI32.FontData oData in m_oAllFontData)
            {
                GDI32.LOGFONT oItem = oData.LogFont.elfLogFont;
                if (oItem != null
                    && string.Equals(oItem.lfFaceName, sFaceName, StringComparison.OrdinalIgnoreCase)
                    && (eCharSet == GDI32.LogFontCharSet.DEFAULT_CHARSET || oItem.lfCharSet == eCharSet))
                {
                    oLogFont = oData.LogFont;
                    return true;
                }
            }
            // Not found yields the default struct, so callers must check the return value.
            oLogFont = default(GDI32.ENUMLOGFONTEX);
            return false;
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr GetDC(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        }
    }
}
