/*
 * Stores one Windows font choice in serializable form: the family name with its culture, display
 * names with their cultures, weight and stretch as OpenType numbers, the style as a string, the
 * Win32 family names, and the size in points. A new instance is seeded from the default input
 * typeface and size held by the shared WindowsFontTypeFaces instance. FontName and FontStyle are
 * computed views that are kept out of XML; the plain fields behind them are what gets saved.
 * SetFont writes a family and a typeface through two private helpers, and each helper also
 * refreshes the matching display names when WindowsFontTypeFaces can supply them.
 */
using System;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.App.Data;

using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// Windowsフォント設定用の入力データ
    /// </summary>
    [Serializable]
    public class WindowsFontSettings : MLDataBase
    {
        #region Constクラス

        #endregion

        #region プロパティ

        /// <summary>
        /// The stored family name and its culture; FontName is built from these two.
        /// </summary>
        private string m_sFontNameString;
        private string m_sFontNameCaluture;

        /// <summary>
        /// The family's display name and its culture. They are refreshed when a font name is set
        /// and are overwritten by ExecuteUICultureBackwardCompatible.
        /// </summary>
        private string m_sFontUIName;
        private string m_sFontUINameCulture;

        /// <summary>
        /// An OpenType weight number, for example 400 for normal; it stays 0 when no default
        /// typeface was available at construction.
        /// </summary>
        private int m_nWeight;

        /// <summary>
        /// The text form of a WPF FontStyle, kept as a string so it serializes directly; the
        /// FontStyle property translates it.
        /// </summary>
        private string m_sStyle;

        /// <summary>
        /// An OpenType stretch number, for example 5 for normal; it stays 0 when no default
        /// typeface was available at construction.
        /// </summary>
        private int m_nStretch;

        private string m_sWin32FamilyName;
        private string m_sWin32FamilyNameCulture;

        private string m_sWin32FamilyUIName;
        private string m_sWin32FamilyUINameCulture;

        /// <summary>
        /// The size in points, not pixels; GetPixelFontSize in the derived class converts it.
        /// </summary>
        private double m_nFontSize;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// WindowsFontSettingsクラス
        /// </summary>
        public WindowsFontSettings()
        {
            // When the shared default typeface is missing, every name field stays null, the style
            // string stays null and so reads as Normal, and weight and stretch stay 0. The font
            // size below is taken in either case.
            TypeFaceItem oInput = WindowsFontTypeFaces.GetInstance().InputTypeface;
            if (oInput != null)
            {
                // 表示名称はInstalledFontCollectionのデフォルト値を反映
                m_sFontNameString = oInput.FontFamilyName;
                m_sFontNameCaluture = oInput.FontFamilyNameCulture;

                m_sFontUIName = oInput.FontFamilyUIName;
                m_sFontUINameCulture = oInput.FontFamilyUINameCulture;

                // The style goes through the FontStyle setter so it is stored in its string form.
                FontStyle = oInput.Typeface.Style;

                m_nWeight = oInput.FontWeight;
                m_nStretch = oInput.FontStretch;

                m_sWin32FamilyName = oInput.Win32FamilyName;
                m_sWin32FamilyNameCulture = oInput.Win32FamilyNameCulture;

                m_sWin32FamilyUIName = oInput.Win32FamilyUIName;
                m_sWin32FamilyUINameCulture = oInput.Win32FamilyUINameCulture;
            }

            // The default size is read even without a default typeface, so a new instance always
            // has the shared input size.
            m_nFontSize = WindowsFontTypeFaces.GetInstance().InputFontSize;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// フォント名 ：BIND有り
        /// 具体的なFontNameは、FontNameString FontNameCaluture
        /// 表示用をFontUIName FontUINameCulture
        /// </summary>
        [XmlIgnore]
        public string FontName
        {
            get
            {
                // The name is built by LibUI from the stored culture and family name on every
                // read; nothing is cached.
                return GetWindowsFontName();
            }
            set
            {
                // Setting FontName passes no culture, so the culture becomes ja-JP. The
                // notification is raised even when the name is unchanged.
                SetWindowsFontName(value, null);
                NotifyPropertyChanged("FontName");
            }
        }

        /// <summary>
        /// フォント名 ：FontNameの内部データを読み込む
        /// </summary>
        public string FontNameString
        {
            get { return m_sFontNameString; }
            // XML serialization writes and reads these two because FontName itself is ignored;
            // neither setter raises a notification.
            set { m_sFontNameString =  value; }
        }

        /// <summary>
        /// フォント名 ：FontNameの内部データを読み込む
        /// </summary>
        public string FontNameCaluture
        {
            get { return m_sFontNameCaluture; }
            set { m_sFontNameCaluture = value; }
        }

        /// <summary>
        /// フォント名（表示用） ：BIND無し
        /// </summary>
        public string FontUIName
        {
            get
            {
                return m_sFontUIName;
            }
            set
            {
                if(value != m_sFontUIName)
                {
                    m_sFontUIName = value;
                    NotifyPropertyChanged("FontUIName");
                }
            }
        }

        /// <summary>
        /// フォント名（表示用 Public API id）
        /// </summary>
        /// <remarks>
        /// 未サポート時、null
        /// </remarks>
        public string FontUINameCulture
        {
            get
            {
                return m_sFontUINameCulture;
            }
            set
            {
                if(value != m_sFontUINameCulture)
                {
                    m_sFontUINameCulture = value;
                    NotifyPropertyChanged("FontUINameCulture");
                }
            }
        }

        /// <summary>
        /// フォントウェイト(Weight)
        /// </summary>
        /// <remarks>
        /// <para>MSDN - FontWeights クラス: http://msdn.microsoft.com/ja-jp/library/system.windows.fontweights.aspx</para>
        /// <para>MSDN - OpenType フォントのウェイトの値: http://msdn.microsoft.com/ja-jp/library/system.windows.fontweight.openweight.aspx</para>
        /// </remarks>
        public int Weight
        {
            get
            {
                return m_nWeight;
            }
            set
            {
                if(value != m_nWeight)
                {
                    m_nWeight = value;
                    NotifyPropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// TypeFaceスタイル－ BIND無し
        /// </summary>
        public string Style
        {
            get
            {
                return m_sStyle;
            }
            set
            {
                if(value != m_sStyle)
                {
                    m_sStyle = value;
                    NotifyPropertyChanged("Style");
                }
            }
        }

        /// <summary>
        /// Font スタイル ： NORMAL, ITALIC, OBLIQUE
        /// </summary>
        [XmlIgnore]
        public FontStyle FontStyle
        {
            get
            {
                FontStyle oFontStyle = FontStyles.Normal;
                // Only the exact strings produced by FontStyles.Italic and FontStyles.Oblique are
                // recognised; any other text, including null or an empty string, reads as Normal.
                if (FontStyles.Italic.ToString().Equals(m_sStyle))
                {
                    oFontStyle = FontStyles.Italic;
                }
                else if (FontStyles.Oblique.ToString().Equals(m_sStyle))
                {
                    oFontStyle = FontStyles.Oblique;
                }
                return oFontStyle;
            }
            set
            {
                // The style is stored as its text with no notification, so bindings on Style or
                // FontStyle are not refreshed by this setter.
                m_sStyle = value.ToString();
            }
        }


        /// <summary>
        /// フォント幅 (Stretch)
        /// </summary>
        /// <remarks>
        /// <para>MSDN - FontStretches クラス: http://msdn.microsoft.com/ja-jp/library/system.windows.fontstretches.aspx</para>
        /// <para>MSDN - OpenType フォント幅の値: http://msdn.microsoft.com/ja-jp/library/system.windows.fontstretch.openstretch.aspx</para>
        /// </remarks>
        public int Stretch
        {
            get
            {
                return m_nStretch;
            }
            set
            {
                if(value != m_nStretch)
                {
                    m_nStretch = value;
                    NotifyPropertyChanged("Stretch");
                }
            }
        }

        /// <summary>
        /// フォント ファミリ名
        /// </summary>
        public string Win32FamilyName
        {
            get
            {
                return m_sWin32FamilyName;
            }
            set
            {
                if(value != m_sWin32FamilyName)
                {
                    m_sWin32FamilyName = value;
                    NotifyPropertyChanged("Win32FamilyName");
                }
            }
        }

        /// <summary>
        /// フォント ファミリ名の識別子 (RFC 3066)
        /// </summary>
        public string Win32FamilyNameCulture
        {
            get
            {
                return m_sWin32FamilyNameCulture;
            }
            set
            {
                if(value != m_sWin32FamilyNameCulture)
                {
                    m_sWin32FamilyNameCulture = value;
                    NotifyPropertyChanged("Win32FamilyNameCulture");
                }
            }
        }

        /// <summary>
        /// フォントファミリー名（表示用）
        /// </summary>
        public string Win32FamilyUIName
        {
            get
            {
                return m_sWin32FamilyUIName;
            }
            set
            {
                if(value != m_sWin32FamilyUIName)
                {
                    m_sWin32FamilyUIName = value;
                    NotifyPropertyChanged("Win32FamilyUIName");
                }
            }
        }

        /// <summary>
        /// フォントファミリー名の識別子（表示用）
        /// </summary>
        public string Win32FamilyUINameCulture
        {
            get
            {
                return m_sWin32FamilyUINameCulture;
            }
            set
            {
                if(value != m_sWin32FamilyUINameCulture)
                {
                    m_sWin32FamilyUINameCulture = value;
                    NotifyPropertyChanged("Win32FamilyUINameCulture");
                }
            }
        }

        /// <summary>
        /// フォントサイズ pt
        /// </summary>
        public double FontSize
        {
            get
            {
                return m_nFontSize;
            }
            set
            {
                if(value != m_nFontSize)
                {
                    m_nFontSize = value;
                    NotifyPropertyChanged("FontSize");
                }
            }
        }
        #endregion

        #region オーバライド
        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // Creating the runtime type makes a subclass clone into its own type. The new instance
            // first takes the constructor's defaults, which the lines below overwrite.
            WindowsFontSettings oSerial = Activator.CreateInstance(this.GetType()) as WindowsFontSettings;

            // FontName is set first because its setter resets the culture to ja-JP and may replace
            // the display names; the next four lines then restore the source's exact stored name,
            // culture and display names.
            oSerial.FontName = this.FontName;
            oSerial.FontNameString = this.FontNameString;
            oSerial.FontNameCaluture = this.FontNameCaluture;
            oSerial.FontUIName = this.FontUIName;
            oSerial.FontUINameCulture = this.FontUINameCulture;
            // Weight, style, stretch and Win32 family are written straight to the fields, skipping
            // notifications. The style string is copied as is, even when FontStyle would read it
            // as Normal.
            oSerial.m_nWeight = this.Weight;
            oSerial.m_sStyle = this.Style;
            oSerial.m_nStretch = this.Stretch;
            oSerial.m_sWin32FamilyName = this.Win32FamilyName;
            oSerial.m_sWin32FamilyNameCulture = this.Win32FamilyNameCulture;
            oSerial.Win32FamilyUIName = this.Win32FamilyUIName;
            oSerial.Win32FamilyUINameCulture = this.Win32FamilyUINameCulture;
            oSerial.FontSize = this.FontSize;

            return oSerial;
        }
        #endregion

        #region 汎用メソッド

        /// <summary>
        /// 設定の値を比較する
        /// </summary>
        /// <param name="Data">比較する対象</param>
        /// <returns>値が等しい場合はTrue</returns>
        public bool IsEqual(object Data)
        {
            // Null and objects that are not font settings count as unequal. The display names and
            // their cultures are not compared, so two settings that differ only there count as
            // equal.
            WindowsFontSettings oSetting = Data as WindowsFontSettings;
            if (oSetting == null)
            {
                return false;
            }
            // プロパティ値が等しい
            if (this.FontName != oSetting.FontName)
            {
                return false;
            }
            if (this.FontNameString != oSetting.FontNameString)
            {
                return false;
            }
            if (this.FontNameCaluture != oSetting.FontNameCaluture)
            {
                return false;
            }
            if (this.Weight != oSetting.Weight)
            {
                return false;
            }
            // Style is compared through FontStyle, so two different unrecognised style strings
            // both read as Normal and compare equal.
            if (this.FontStyle != oSetting.FontStyle)
            {
                return false;
            }
            if (this.Stretch != oSetting.Stretch)
            {
                return false;
            }
            if (this.Win32FamilyName != oSetting.Win32FamilyName)
            {
                return false;
            }
            if (this.Win32FamilyNameCulture != oSetting.Win32FamilyNameCulture)
            {
                return false;
            }
            // Sizes are compared exactly as doubles, with no tolerance.
            if (this.FontSize != oSetting.FontSize)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// フォントを設定する
        /// </summary>
        /// <param name="sFontName">ファミリ名</param>
        /// <param name="sFontNameCulture">ファミリ名の言語IDまたはNull</param>
        /// <param name="oStyle">Typefaceのスタイル</param>
        /// <param name="nWeight">Typefaceのウェイト値</param>
        /// <param name="nStretch">Typefaceのストレッチ値</param>
        /// <param name="sWin32FamilyName">Win32ファミリ名</param>
        /// <param name="sWin32FamilyNameCulture">Win32ファミリ名の言語IDまたはNull</param>
        /// <param name="bUpdateBoldItalic">BOLDとITALICの表示を変更するか</param>
        public virtual void SetFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, bool bUpdateBoldItalic = true)
        {
            // 指定内容のWindowsフォント名と Win32フォント名を書き込む
            SetWindowsFontName(sFontName, sFontNameCulture);
            // The typeface is written after the name. Both helpers only write fields, so the two
            // notifications below are what tell bindings the font changed, and only FontName and
            // Win32FamilyName are announced.
            SetWindowsTypeFace(oStyle, nWeight, nStretch, sWin32FamilyName, sWin32FamilyNameCulture);
            NotifyPropertyChanged("FontName");
            NotifyPropertyChanged("Win32FamilyName");
        }


        #region UI言語に対するフォールバックが必要な場合。
        /// <summary>
        /// フォントファミリー名(UICultureによる), TypeFaceの名称(UICultureによる)を更新する
        /// </summary>
        public void ExecuteUICultureBackwardCompatible()
        {
            // フォントファミリー名（表示用）を１世代前のFont名で上書き
            m_sFontUIName = m_sFontNameString;
            // The display names and cultures are replaced with the stored names and cultures
            // directly, with no notification.
            m_sFontUINameCulture = m_sFontNameCaluture;

            // フォントファミリー名（表示用）を１世代前のWin32ファミリ名で上書き
            m_sWin32FamilyUIName = m_sWin32FamilyName;
            m_sWin32FamilyUINameCulture = m_sWin32FamilyNameCulture;
        }

        #endregion

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// フォント名 ：BIND有り
        /// 具体的なFontNameは、FontNameString FontNameCaluture
        /// 表示用をFontUIName FontUINameCulture
        /// </summary>
        private string GetWindowsFontName()
        {
            return LibUI.GetWindowsFontName(m_sFontNameCaluture, m_sFontNameString);
        }

        /// <summary>
        /// 指定内容のWindowsフォント名をオブジェクトの内部に上書きする
        /// </summary>
        /// <param name="sValue">[in] 設定したいWindowsフォント名</param>
        private void SetWindowsFontName(string sValue, string sCulture)
        {
            m_sFontNameString = sValue;

            // A null or empty culture becomes ja-JP, so after this call the stored culture is not
            // empty.
            if (string.IsNullOrEmpty(sCulture))
            {
                // デフォルトは日本語
                m_sFontNameCaluture = "ja-JP";
            }
            else
            {
                m_sFontNameCaluture = sCulture;
            }

            string sFontUIName = string.Empty;
            string sFontUINameCulture = string.Empty;
            // The display names change only when the lookup succeeds; otherwise the previous
            // display names stay, even though they were set for an earlier family.
            if (WindowsFontTypeFaces.GetInstance().TryGetFontFamilyUIName(m_sFontNameString, m_sFontNameCaluture, out sFontUIName, out sFontUINameCulture))
            {
                m_sFontUIName = sFontUIName;
                m_sFontUINameCulture = sFontUINameCulture;
            }
        }

        /// <summary>
        /// 指定内容のWindowsタイプフェイス名をオブジェクトの内部に上書きする
        /// </summary>
        /// <param name="oStyle">[in] Typefaceのスタイル</param>
        /// <param name="nWeight">[in] Typefaceのウェイト値</param>
        /// <param name="nStretch">[in] Typefaceのストレッチ値</param>
        /// <param name="sWin32FamilyName">[in] Win32ファミリ名</param>
        /// <param name="sWin32FamilyNameCulture">[in] Win32ファミリ名の言語ID</param>
        private void SetWindowsTypeFace(FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture)
        {
            // Weight and stretch are stored as given, with no range check; the style goes through
            // FontStyle so it is saved as text.
            m_nWeight = nWeight;
            FontStyle = oStyle;
            m_nStretch = nStretch;

            m_sWin32FamilyName = sWin32FamilyName;
            m_sWin32FamilyNameCulture = sWin32FamilyNameCulture;

            string sWin32FamilyUIName = string.Empty;
            string sWin32FamilyUINameCulture = string.Empty;
            // As with the family name, the Win32 display names are replaced only when the lookup
            // succeeds.
            if (WindowsFontTypeFaces.GetInstance().TryGetWin32FamilyUIName(m_sWin32FamilyName, m_sWin32FamilyNameCulture, out sWin32FamilyUIName, out sWin32FamilyUINameCulture))
            {
                m_sWin32FamilyUIName = sWin32FamilyUIName;
                m_sWin32FamilyUINameCulture = sWin32FamilyUINameCulture;
            }
        }

        #endregion
    }
}
