using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// One face (family, style, weight, stretch) of an installed Windows font, with its family,
    /// Win32 family and style names in the culture the font list is built for. WindowsFontTypeFaces
    /// keeps the list of these; a face WPF only simulates (bold or italic that the font file lacks)
    /// has IsDefined false.
    /// </summary>
    public class TypeFaceItem
    {
        /// <summary>PUD品番用フォントの種別</summary>
        public enum EnumPUDHinbanType
        {
            /// <summary>
            /// None remains when no Win32 family name contains either marker, or when the face has
            /// no glyph typeface.
            /// </summary>
            None,
            M,
            R
        }

        private const string EnUs = "en-us";

        private readonly Typeface m_oTypeface;
        private readonly bool m_bIsDefined;
        private readonly string m_sFontFamilyName;
        private readonly string m_sFontFamilyNameCulture;
        private readonly string m_sFontFamilyUIName;
        private readonly string m_sFontFamilyUINameCulture;
        private readonly string m_sWin32FamilyName = string.Empty;
        private readonly string m_sWin32FamilyNameCulture = string.Empty;
        private readonly string m_sWin32FamilyUIName = string.Empty;
        private readonly string m_sWin32FamilyUINameCulture = string.Empty;
        private readonly List<string> m_oWin32FamilyNames = new List<string>();
        private readonly string m_sStyleName;
        private readonly EnumPUDHinbanType m_ePUDHinbanType = EnumPUDHinbanType.None;

        /// <summary>
        /// タイプフェースアイテムを生成
        /// </summary>
        /// <param name="oCultureInfo">名前を取るカルチャー</param>
        /// <param name="oTypeface">タイプフェース</param>
        /// <param name="bIsDefined">フォントファイルにある字体かどうか(false はシミュレーション)</param>
        public TypeFaceItem(CultureInfo oCultureInfo, Typeface oTypeface, bool bIsDefined)
        {
            if (oTypeface == null)
            {
                throw new ArgumentNullException("oTypeface");
            }
            this.m_oTypeface = oTypeface;
            this.m_bIsDefined = bIsDefined;

            // Two languages are used. oCultureInfo (which must not be null) selects the ...Name
            // values; the current UI culture selects the ...UIName values for display.
            XmlLanguage oLanguage = XmlLanguage.GetLanguage(oCultureInfo.IetfLanguageTag);
            XmlLanguage oUILanguage = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);

            // Order matters: each UI name falls back to the name picked just before it. The family
            // name itself falls back to FontFamily.Source when the font has no family names.
            PickName(oTypeface.FontFamily.FamilyNames, oLanguage, oTypeface.FontFamily.Source, out this.m_sFontFamilyName, out this.m_sFontFamilyNameCulture);
            PickName(oTypeface.FontFamily.FamilyNames, oUILanguage, this.m_sFontFamilyName, out this.m_sFontFamilyUIName, out this.m_sFontFamilyUINameCulture);
            string sCulture;
            // With no face names, the style falls back to its own text, for example "Italic".
            PickName(oTypeface.FaceNames, oLanguage, oTypeface.Style.ToString(), out this.m_sStyleName, out sCulture);

            // Faces that cannot give a glyph typeface (composite fonts) have no Win32 names.
            GlyphTypeface oGlyph;
            if (oTypeface.TryGetGlyphTypeface(out oGlyph))
            {
                // Keys are rebuilt from IETF tags as XmlLanguage, so the same oLanguage and
                // oUILanguage lookups used for family names work on this dictionary.
                Dictionary<XmlLanguage, string> oWin32Names = oGlyph.Win32FamilyNames.ToDictionary(
                    oPair => XmlLanguage.GetLanguage(oPair.Key.IetfLanguageTag), oPair => oPair.Value);
                // These are the distinct names across all cultures, so the marker check below
                // matches whichever language carries the marker.
                this.m_oWin32FamilyNames = oWin32Names.Values.Distinct().ToList();
                // With no Win32 names, this falls back to the family name picked above, and the UI
                // name then falls back to it in turn.
                PickName(oWin32Names, oLanguage, this.m_sFontFamilyName, out this.m_sWin32FamilyName, out this.m_sWin32FamilyNameCulture);
                PickName(oWin32Names, oUILanguage, this.m_sWin32FamilyName, out this.m_sWin32FamilyUIName, out this.m_sWin32FamilyUINameCulture);

                foreach (string sName in this.m_oWin32FamilyNames)
                {
                    // Within each name, M is tested before R. The first name that contains either
                    // marker decides, and later names are not examined.
                    if (sName.Contains("■ＰＵＤ品番用 M") || sName.Contains("PUDHinban M"))
                    {
                        this.m_ePUDHinbanType = EnumPUDHinbanType.M;
                        break;
                    }
                    if (sName.Contains("■ＰＵＤ品番用 R") || sName.Contains("PUDHinban R"))
                    {
                        this.m_ePUDHinbanType = EnumPUDHinbanType.R;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The name in the given language, else in English, else the first one; with no names the
        /// fallback is used.
        /// </summary>
        private static void PickName(IDictionary<XmlLanguage, string> oNames, XmlLanguage oLanguage, string sFallback, out string sName, out string sCulture)
        {
            // Lookup order: the exact language, then "en-us", then whichever entry enumerates
            // first. The culture returned tells which of these matched.
            if (oNames != null && oNames.Count > 0)
            {
                string sValue;
                if (oNames.TryGetValue(oLanguage, out sValue))
                {
                    sName = sValue;
                    sCulture = oLanguage.IetfLanguageTag;
                    return;
                }
                XmlLanguage oEnglish = XmlLanguage.GetLanguage(EnUs);
                if (oNames.TryGetValue(oEnglish, out sValue))
                {
                    sName = sValue;
                    sCulture = oEnglish.IetfLanguageTag;
                    return;
                }
                KeyValuePair<XmlLanguage, string> oFirst = oNames.First();
                sName = oFirst.Value;
                sCulture = oFirst.Key.IetfLanguageTag;
                return;
            }
            // The culture is empty only when the fallback was used, and a null fallback becomes an
            // empty name.
            sName = sFallback ?? string.Empty;
            sCulture = string.Empty;
        }

        /// <summary>タイプフェース</summary>
        public Typeface Typeface
        {
            get { return this.m_oTypeface; }
        }

        /// <summary>フォントファイルにある字体かどうか (false はWPFがシミュレーションする字体)</summary>
        public bool IsDefined
        {
            get { return this.m_bIsDefined; }
        }

        /// <summary>フォントファミリー名</summary>
        public string FontFamilyName
        {
            get { return this.m_sFontFamilyName; }
        }

        /// <summary>フォントファミリー名のカルチャー</summary>
        public string FontFamilyNameCulture
        {
            get { return this.m_sFontFamilyNameCulture; }
        }

        /// <summary>表示用のフォントファミリー名 (UIカルチャー)</summary>
        public string FontFamilyUIName
        {
            get { return this.m_sFontFamilyUIName; }
        }

        /// <summary>表示用のフォントファミリー名のカルチャー</summary>
        public string FontFamilyUINameCulture
        {
            get { return this.m_sFontFamilyUINameCulture; }
        }

        /// <summary>Win32 ファミリー名</summary>
        public string Win32FamilyName
        {
            get { return this.m_sWin32FamilyName; }
        }

        /// <summary>Win32 ファミリー名のカルチャー</summary>
        public string Win32FamilyNameCulture
        {
            get { return this.m_sWin32FamilyNameCulture; }
        }

        /// <summary>表示用の Win32 ファミリー名 (UIカルチャー)</summary>
        public string Win32FamilyUIName
        {
            get { return this.m_sWin32FamilyUIName; }
        }

        /// <summary>表示用の Win32 ファミリー名のカルチャー</summary>
        public string Win32FamilyUINameCulture
        {
            get { return this.m_sWin32FamilyUINameCulture; }
        }

        /// <summary>全カルチャーの Win32 ファミリー名</summary>
        public List<string> Win32FamilyNames
        {
            get { return this.m_oWin32FamilyNames; }
        }

        /// <summary>字体名 (例: Bold Italic)</summary>
        public string StyleName
        {
            get { return this.m_sStyleName; }
        }

        /// <summary>スタイル</summary>
        public FontStyle FontStyle
        {
            get { return this.m_oTypeface.Style; }
        }

        /// <summary>太さ (OpenType の値、400 が標準)</summary>
        public int FontWeight
        {
            // For example, Normal gives 400 and Bold gives 700.
            get { return this.m_oTypeface.Weight.ToOpenTypeWeight(); }
        }

        /// <summary>幅 (OpenType の値、5 が標準)</summary>
        public int FontStretch
        {
            // The OpenType stretch range is 1 to 9, with 5 meaning normal width.
            get { return this.m_oTypeface.Stretch.ToOpenTypeStretch(); }
        }

        /// <summary>PUD品番用フォントの種別</summary>
        public EnumPUDHinbanType PUDHinbanType
        {
            get { return this.m_ePUDHinbanType; }
        }

        public override string ToString()
        {
            // Family name and style name joined by a space, for example "<family> Bold Italic".
            return this.m_sFontFamilyName + " " + this.m_sStyleName;
        }
    }
}
