using System;
using System.Windows;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Windowsフォント設定
    /// The font of a text object drawn with a Windows (WPF) font: the family and its culture
    /// names, the face (style, weight, stretch) and Win32 family names, the size in points and the
    /// drawing options. Text.FontTypeSettings holds it when the font type is Windows; the layout
    /// file stores it there. The Windows GDI font has its own WindowsFontGDISettings.
    /// </summary>
    [Serializable]
    public class WindowsFontSettings : MLDataBase
    {
        #region Fields
        /// <summary>
        /// The style is kept as the FontStyles name string, because that string is what the file
        /// stores; FontStyle converts it back.
        /// </summary>
        private string m_sFontName = string.Empty;
        private string m_sStyle = FontStyles.Normal.ToString();
        private string m_sFontNameCaluture = string.Empty;
        private string m_sFontUIName = string.Empty;
        private string m_sFontUINameCulture = string.Empty;
        /// <summary>
        /// OpenType values: weight 400 is normal and stretch 5 is normal width, matching the Normal
        /// style above.
        /// </summary>
        private int m_nWeight = 400;
        private int m_nStretch = 5;
        private string m_sWin32FamilyName = string.Empty;
        private string m_sWin32FamilyNameCulture = string.Empty;
        private string m_sWin32FamilyUIName = string.Empty;
        private string m_sWin32FamilyUINameCulture = string.Empty;
        /// <summary>
        /// Height stays 0 until CreateDefaultDataInstance or a caller sets it; a width of 0 goes
        /// with IsAutoFontWidth being true.
        /// </summary>
        private double m_nFontHeight = 0;
        private double m_nFontWidth = 0;
        private bool m_bIsAutoFontWidth = true;
        private bool m_bIsBold = false;
        private bool m_bIsItalic = false;
        private bool m_bIsUnderLine = false;
        private bool m_bIsStrikethrough = false;
        private bool m_bIsVertical = false;
        private bool m_bIsLineFeed = false;
        private bool m_bIsSharp = false;
        private bool m_bIsLigature = false;
        private bool m_bIsRightToLeft = false;
        private bool m_bIsDpiAwareness = false;
        private EnumFontCharSetTypes m_eGdiCharSet = EnumFontCharSetTypes.Default;
        private int m_nFixedPitch = 0;
        private int m_nLineFeedPitch = 0;
        private int m_nLineFeedCharLength = 0;
        private string m_sLineFeedSymbol = string.Empty;
        private string m_sLineFeedableSymbol = string.Empty;
        private int m_nAngle = 0;
        #endregion

        #region Constructor
        /// <summary>空の設定 (ファイルの読込み、複製用)</summary>
        public WindowsFontSettings()
        {
        }

        /// <summary>
        /// デザインの既定フォントとサイズで設定を作る。
        /// </summary>
        public static WindowsFontSettings CreateDefaultDataInstance()
        {
            // Fields are written directly, so no change notifications are raised while the new
            // instance is filled in.
            WindowsFontSettings oSettings = new WindowsFontSettings();
            TypeFaceItem oDefault = WindowsFontTypeFaces.GetInstance().DesignTypeface;
            // Without a design typeface, the names stay empty and the face stays Normal, 400 and
            // 5; the height below is still taken from the design size.
            if (oDefault != null)
            {
                oSettings.m_sFontName = oDefault.FontFamilyName;
                oSettings.m_sFontNameCaluture = oDefault.FontFamilyNameCulture;
                oSettings.m_sFontUIName = oDefault.FontFamilyUIName;
                oSettings.m_sFontUINameCulture = oDefault.FontFamilyUINameCulture;
                // This goes through the property so the style is stored as its FontStyles name,
                // the same as a file value.
                oSettings.FontStyle = oDefault.FontStyle;
                oSettings.m_nWeight = oDefault.FontWeight;
                oSettings.m_nStretch = oDefault.FontStretch;
                oSettings.m_sWin32FamilyName = oDefault.Win32FamilyName;
                oSettings.m_sWin32FamilyNameCulture = oDefault.Win32FamilyNameCulture;
                oSettings.m_sWin32FamilyUIName = oDefault.Win32FamilyUIName;
                oSettings.m_sWin32FamilyUINameCulture = oDefault.Win32FamilyUINameCulture;
            }
            // Auto width with width 0 is the default pair, so a new text object sizes its width
            // from the height alone.
            oSettings.m_nFontHeight = WindowsFontTypeFaces.GetInstance().DesignFontSize;
            oSettings.m_bIsAutoFontWidth = true;
            oSettings.m_nFontWidth = 0;
            return oSettings;
        }
        #endregion

        #region Properties
        /// <summary>
        /// フォント名: read back in the name culture through LibUI, so it need not equal the value
        /// last assigned.
        /// </summary>
        public string FontName
        {
            get { return LibUI.GetWindowsFontName(this.m_sFontNameCaluture, this.m_sFontName); }
            set
            {
                // A null culture makes SetWindowsFontName take the application's culture, or keep
                // the old one when there is no application.
                this.SetWindowsFontName(value, null);
                // Raised on every assignment, even when the name is unchanged, because there is no
                // equality check here.
                this.NotifyPropertyChanged("FontName");
            }
        }

        /// <summary>スタイル (ファイル上の文字列)</summary>
        public string Style
        {
            get { return this.m_sStyle; }
            set
            {
                // Notification only on an actual change; string != compares the characters, so
                // assigning an equal string raises nothing.
                if (value != this.m_sStyle)
                {
                    this.m_sStyle = value;
                    this.NotifyPropertyChanged("Style");
                }
            }
        }

        /// <summary>スタイル</summary>
        [XmlIgnore]
        public FontStyle FontStyle
        {
            get
            {
                // The comparison is exact and case-sensitive; an empty, unknown or differently
                // cased string from a file reads as Normal.
                if (FontStyles.Italic.ToString().Equals(this.m_sStyle))
                {
                    return FontStyles.Italic;
                }
                if (FontStyles.Oblique.ToString().Equals(this.m_sStyle))
                {
                    return FontStyles.Oblique;
                }
                return FontStyles.Normal;
            }
            // Only "Style" is raised, never "FontStyle"; bind to Style to hear face changes.
            set { this.Style = value.ToString(); }
        }

        /// <summary>フォント名 言語情報</summary>
        public string FontNameCaluture
        {
            get { return this.m_sFontNameCaluture; }
            set
            {
                if (value != this.m_sFontNameCaluture)
                {
                    this.m_sFontNameCaluture = value;
                    this.NotifyPropertyChanged("FontNameCaluture");
                }
            }
        }

        /// <summary>フォント表示名</summary>
        public string FontUIName
        {
            get { return this.m_sFontUIName; }
            set
            {
                if (value != this.m_sFontUIName)
                {
                    this.m_sFontUIName = value;
                    this.NotifyPropertyChanged("FontUIName");
                }
            }
        }

        /// <summary>フォント表示名 言語情報</summary>
        public string FontUINameCulture
        {
            get { return this.m_sFontUINameCulture; }
            set
            {
                if (value != this.m_sFontUINameCulture)
                {
                    this.m_sFontUINameCulture = value;
                    this.NotifyPropertyChanged("FontUINameCulture");
                }
            }
        }

        /// <summary>太さ (OpenType の値)</summary>
        public int Weight
        {
            get { return this.m_nWeight; }
            set
            {
                if (value != this.m_nWeight)
                {
                    this.m_nWeight = value;
                    this.NotifyPropertyChanged("Weight");
                }
            }
        }

        /// <summary>幅 (OpenType の値)</summary>
        public int Stretch
        {
            get { return this.m_nStretch; }
            set
            {
                if (value != this.m_nStretch)
                {
                    this.m_nStretch = value;
                    this.NotifyPropertyChanged("Stretch");
                }
            }
        }

        /// <summary>Win32 フォント名</summary>
        public string Win32FamilyName
        {
            get { return this.m_sWin32FamilyName; }
            set
            {
                if (value != this.m_sWin32FamilyName)
                {
                    this.m_sWin32FamilyName = value;
                    this.NotifyPropertyChanged("Win32FamilyName");
                }
            }
        }

        /// <summary>Win32 フォント名 言語情報</summary>
        public string Win32FamilyNameCulture
        {
            get { return this.m_sWin32FamilyNameCulture; }
            set
            {
                if (value != this.m_sWin32FamilyNameCulture)
                {
                    this.m_sWin32FamilyNameCulture = value;
                    this.NotifyPropertyChanged("Win32FamilyNameCulture");
                }
            }
        }

        /// <summary>Win32 フォント表示名</summary>
        public string Win32FamilyUIName
        {
            get { return this.m_sWin32FamilyUIName; }
            set
            {
                if (value != this.m_sWin32FamilyUIName)
                {
                    this.m_sWin32FamilyUIName = value;
                    this.NotifyPropertyChanged("Win32FamilyUIName");
                }
            }
        }

        /// <summary>Win32 フォント表示名 言語情報</summary>
        public string Win32FamilyUINameCulture
        {
            get { return this.m_sWin32FamilyUINameCulture; }
            set
            {
                if (value != this.m_sWin32FamilyUINameCulture)
                {
                    this.m_sWin32FamilyUINameCulture = value;
                    this.NotifyPropertyChanged("Win32FamilyUINameCulture");
                }
            }
        }

        /// <summary>文字高 (ポイント)</summary>
        public double FontHeight
        {
            get { return this.m_nFontHeight; }
            set
            {
                // Exact double comparison: a value that differs only by rounding still counts as a
                // change and notifies.
                if (value != this.m_nFontHeight)
                {
                    this.m_nFontHeight = value;
                    this.NotifyPropertyChanged("FontHeight");
                }
            }
        }

        /// <summary>文字幅 (ポイント、自動のときは 0)</summary>
        public double FontWidth
        {
            get { return this.m_nFontWidth; }
            set
            {
                if (value != this.m_nFontWidth)
                {
                    this.m_nFontWidth = value;
                    this.NotifyPropertyChanged("FontWidth");
                }
            }
        }

        /// <summary>文字幅を自動にするかどうか</summary>
        public bool IsAutoFontWidth
        {
            get { return this.m_bIsAutoFontWidth; }
            set
            {
                if (value != this.m_bIsAutoFontWidth)
                {
                    this.m_bIsAutoFontWidth = value;
                    this.NotifyPropertyChanged("IsAutoFontWidth");
                }
            }
        }

        /// <summary>太字</summary>
        public bool IsBold
        {
            get { return this.m_bIsBold; }
            set
            {
                if (value != this.m_bIsBold)
                {
                    this.m_bIsBold = value;
                    this.NotifyPropertyChanged("IsBold");
                }
            }
        }

        /// <summary>斜体</summary>
        public bool IsItalic
        {
            get { return this.m_bIsItalic; }
            set
            {
                if (value != this.m_bIsItalic)
                {
                    this.m_bIsItalic = value;
                    this.NotifyPropertyChanged("IsItalic");
                }
            }
        }

        /// <summary>下線</summary>
        public bool IsUnderLine
        {
            get { return this.m_bIsUnderLine; }
            set
            {
                if (value != this.m_bIsUnderLine)
                {
                    this.m_bIsUnderLine = value;
                    this.NotifyPropertyChanged("IsUnderLine");
                }
            }
        }

        /// <summary>取り消し線</summary>
        public bool IsStrikethrough
        {
            get { return this.m_bIsStrikethrough; }
            set
            {
                if (value != this.m_bIsStrikethrough)
                {
                    this.m_bIsStrikethrough = value;
                    this.NotifyPropertyChanged("IsStrikethrough");
                }
            }
        }

        /// <summary>縦書き</summary>
        public bool IsVertical
        {
            get { return this.m_bIsVertical; }
            set
            {
                if (value != this.m_bIsVertical)
                {
                    this.m_bIsVertical = value;
                    this.NotifyPropertyChanged("IsVertical");
                }
            }
        }

        /// <summary>改行する</summary>
        public bool IsLineFeed
        {
            get { return this.m_bIsLineFeed; }
            set
            {
                if (value != this.m_bIsLineFeed)
                {
                    this.m_bIsLineFeed = value;
                    this.NotifyPropertyChanged("IsLineFeed");
                }
            }
        }

        /// <summary>シャープ (ピクセル単位で描画)</summary>
        public bool IsSharp
        {
            get { return this.m_bIsSharp; }
            set
            {
                if (value != this.m_bIsSharp)
                {
                    this.m_bIsSharp = value;
                    this.NotifyPropertyChanged("IsSharp");
                }
            }
        }

        /// <summary>合字</summary>
        public bool IsLigature
        {
            get { return this.m_bIsLigature; }
            set
            {
                if (value != this.m_bIsLigature)
                {
                    this.m_bIsLigature = value;
                    this.NotifyPropertyChanged("IsLigature");
                }
            }
        }

        /// <summary>右から左へ書く</summary>
        public bool IsRightToLeft
        {
            get { return this.m_bIsRightToLeft; }
            set
            {
                if (value != this.m_bIsRightToLeft)
                {
                    this.m_bIsRightToLeft = value;
                    this.NotifyPropertyChanged("IsRightToLeft");
                }
            }
        }

        /// <summary>DPI を考慮して描画する</summary>
        public bool IsDpiAwareness
        {
            get { return this.m_bIsDpiAwareness; }
            set
            {
                if (value != this.m_bIsDpiAwareness)
                {
                    this.m_bIsDpiAwareness = value;
                    this.NotifyPropertyChanged("IsDpiAwareness");
                }
            }
        }

        /// <summary>GDI キャラクタセット</summary>
        public EnumFontCharSetTypes GdiCharSet
        {
            get { return this.m_eGdiCharSet; }
            set
            {
                if (value != this.m_eGdiCharSet)
                {
                    this.m_eGdiCharSet = value;
                    this.NotifyPropertyChanged("GdiCharSet");
                }
            }
        }

        /// <summary>文字間 (ドット)</summary>
        public int FixedPitch
        {
            get { return this.m_nFixedPitch; }
            set
            {
                if (value != this.m_nFixedPitch)
                {
                    this.m_nFixedPitch = value;
                    this.NotifyPropertyChanged("FixedPitch");
                }
            }
        }

        /// <summary>行間 (ドット)</summary>
        public int LineFeedPitch
        {
            get { return this.m_nLineFeedPitch; }
            set
            {
                if (value != this.m_nLineFeedPitch)
                {
                    this.m_nLineFeedPitch = value;
                    this.NotifyPropertyChanged("LineFeedPitch");
                }
            }
        }

        /// <summary>改行する長さ (ドット)</summary>
        public int LineFeedCharLength
        {
            get { return this.m_nLineFeedCharLength; }
            set
            {
                if (value != this.m_nLineFeedCharLength)
                {
                    this.m_nLineFeedCharLength = value;
                    this.NotifyPropertyChanged("LineFeedCharLength");
                }
            }
        }

        /// <summary>改行記号</summary>
        public string LineFeedSymbol
        {
            get { return this.m_sLineFeedSymbol; }
            set
            {
                if (value != this.m_sLineFeedSymbol)
                {
                    this.m_sLineFeedSymbol = value;
                    this.NotifyPropertyChanged("LineFeedSymbol");
                }
            }
        }

        /// <summary>改行できる記号</summary>
        public string LineFeedableSymbol
        {
            get { return this.m_sLineFeedableSymbol; }
            set
            {
                if (value != this.m_sLineFeedableSymbol)
                {
                    this.m_sLineFeedableSymbol = value;
                    this.NotifyPropertyChanged("LineFeedableSymbol");
                }
            }
        }

        /// <summary>回転角度 (度)</summary>
        public int Angle
        {
            get { return this.m_nAngle; }
            set
            {
                if (value != this.m_nAngle)
                {
                    this.m_nAngle = value;
                    this.NotifyPropertyChanged("Angle");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// フォントを設定する: the family with its culture, the face and the Win32 family; bold and
        /// italic follow the face unless bUpdateBoldItalic is false.
        /// </summary>
        public void SetFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, bool bUpdateBoldItalic = true)
        {
            // Runs first, so the family name, its culture and its UI name are in place before the
            // face fields are written.
            this.SetWindowsFontName(sFontName, sFontNameCulture);
            // Weight, style, stretch and the Win32 names are written to fields directly, so none
            // of them raises its own notification; only "FontName" below announces the change.
            this.m_nWeight = nWeight;
            this.m_sStyle = oStyle.ToString();
            this.m_nStretch = nStretch;
            this.m_sWin32FamilyName = sWin32FamilyName;
            this.m_sWin32FamilyNameCulture = sWin32FamilyNameCulture;
            string sWin32FamilyUIName, sWin32FamilyUINameCulture;
            // If the lookup fails, the Win32 UI name and culture keep whatever they held before
            // this call.
            if (WindowsFontTypeFaces.GetInstance().TryGetWin32FamilyUIName(sWin32FamilyName, sWin32FamilyNameCulture, out sWin32FamilyUIName, out sWin32FamilyUINameCulture))
            {
                this.m_sWin32FamilyUIName = sWin32FamilyUIName;
                this.m_sWin32FamilyUINameCulture = sWin32FamilyUINameCulture;
            }
            // With bUpdateBoldItalic false, the caller's current bold and italic flags survive a
            // change of face.
            if (bUpdateBoldItalic)
            {
                // Set through the properties, so IsBold and IsItalic notify when the new face
                // changes them.
                this.IsBold = WindowsFontTypeFaces.GetInstance().IsBold(sFontName, oStyle, nWeight, nStretch);
                this.IsItalic = WindowsFontTypeFaces.GetInstance().IsItalic(sFontName, oStyle, nWeight, nStretch);
            }
            // Raised last, so a listener that reads the settings sees the whole new font, not a
            // half-written one.
            this.NotifyPropertyChanged("FontName");
        }

        /// <summary>現在のUIカルチャーでの Win32 フォント名 (見つからなければ保存している名前)</summary>
        public string GetWin32FamilyCurrentUICultureName()
        {
            string sName, sCulture;
            // Order of preference: the name looked up for the current UI culture, then the stored
            // UI name, then the stored family name. With no lookup and an empty stored UI name,
            // the stored family name is returned as it is.
            if (WindowsFontTypeFaces.GetInstance().TryGetWin32FamilyUIName(this.m_sWin32FamilyName, this.m_sWin32FamilyNameCulture, out sName, out sCulture) &&
                !string.IsNullOrEmpty(sName))
            {
                return sName;
            }
            return string.IsNullOrEmpty(this.m_sWin32FamilyUIName) ? this.m_sWin32FamilyName : this.m_sWin32FamilyUIName;
        }

        /// <summary>
        /// UIカルチャーの名前を持たない旧ファイル用: 表示用のフォント名・Win32ファミリ名を保存している名前とそのカルチャーで上書きする。
        /// </summary>
        public void ExecuteUICultureBackwardCompatible()
        {
            // Copies the stored names over the UI names without a lookup or notifications. Calling
            // it on a file that already has UI names replaces them.
            this.m_sFontUIName = this.m_sFontName;
            this.m_sFontUINameCulture = this.m_sFontNameCaluture;
            this.m_sWin32FamilyUIName = this.m_sWin32FamilyName;
            this.m_sWin32FamilyUINameCulture = this.m_sWin32FamilyNameCulture;
        }

        /// <summary>
        /// 合字の設定を変えられるかどうか: ligatures are drawn only without sharp (pixel) drawing.
        /// </summary>
        public static bool CanChangeLigatureSettings(EnumDeviceType eDeviceType, bool? bIsSharp)
        {
            return TextDrawingParam.CanChangeLigatureSettings(bIsSharp);
        }

        /// <summary>
        /// 文字位置揃え(均等割付・両端揃え)を使えるかどうか: glyphs are placed one by one only when
        /// neither sharp drawing nor ligatures are on.
        /// </summary>
        public static bool IsEnabaleAlignGlyphSettings(EnumDeviceType eDeviceType, bool? bIsSharp, bool? bIsLigature)
        {
            return TextDrawingParam.IsEnabaleAlignGlyphSettings(bIsSharp, bIsLigature);
        }

        /// <summary>文字位置揃えを使えるかどうか</summary>
        public bool IsEnabaleAlignGlyphSettings(EnumDeviceType eDeviceType)
        {
            return IsEnabaleAlignGlyphSettings(eDeviceType, this.IsSharp, this.IsLigature);
        }

        /// <summary>
        /// デバイスに合わせて文字位置揃えの設定を更新する: a ligature the device cannot change is
        /// switched off.
        /// </summary>
        public void UpdateAlignGlyphSettings(EnumDeviceType eDeviceType)
        {
            // Keeps the settings consistent with the drawing mode: when ligature settings cannot
            // be changed, IsLigature is forced to false. The change is made through the property,
            // so it notifies.
            if (!CanChangeLigatureSettings(eDeviceType, this.IsSharp))
            {
                this.IsLigature = false;
            }
        }

        /// <summary>ドットで持つ値を新しいドット密度に変換する</summary>
        public void ExchangeDpm(double nOldDpm, double nNewDpm)
        {
            // Only the values kept in dots are converted. FontHeight and FontWidth are in points
            // and Angle is in degrees, so a change of density leaves them alone. Each value goes
            // through its property and notifies if the conversion changes it.
            this.FixedPitch = Library.ExchangeDpm(this.FixedPitch, nOldDpm, nNewDpm);
            this.LineFeedPitch = Library.ExchangeDpm(this.LineFeedPitch, nOldDpm, nNewDpm);
            this.LineFeedCharLength = Library.ExchangeDpm(this.LineFeedCharLength, nOldDpm, nNewDpm);
        }

        /// <summary>複製</summary>
        public override object Clone()
        {
            // Fields are copied directly, so the clone raises no notifications. A field added to
            // the class must also be added here, or clones will carry its default.
            WindowsFontSettings oClone = new WindowsFontSettings();
            oClone.m_sFontName = this.m_sFontName;
            oClone.m_sStyle = this.m_sStyle;
            oClone.m_sFontNameCaluture = this.m_sFontNameCaluture;
            oClone.m_sFontUIName = this.m_sFontUIName;
            oClone.m_sFontUINameCulture = this.m_sFontUINameCulture;
            oClone.m_nWeight = this.m_nWeight;
            oClone.m_nStretch = this.m_nStretch;
            oClone.m_sWin32FamilyName = this.m_sWin32FamilyName;
            oClone.m_sWin32FamilyNameCulture = this.m_sWin32FamilyNameCulture;
            oClone.m_sWin32FamilyUIName = this.m_sWin32FamilyUIName;
            oClone.m_sWin32FamilyUINameCulture = this.m_sWin32FamilyUINameCulture;
            oClone.m_nFontHeight = this.m_nFontHeight;
            oClone.m_nFontWidth = this.m_nFontWidth;
            oClone.m_bIsAutoFontWidth = this.m_bIsAutoFontWidth;
            oClone.m_bIsBold = this.m_bIsBold;
            oClone.m_bIsItalic = this.m_bIsItalic;
            oClone.m_bIsUnderLine = this.m_bIsUnderLine;
            oClone.m_bIsStrikethrough = this.m_bIsStrikethrough;
            oClone.m_bIsVertical = this.m_bIsVertical;
            oClone.m_bIsLineFeed = this.m_bIsLineFeed;
            oClone.m_bIsSharp = this.m_bIsSharp;
            oClone.m_bIsLigature = this.m_bIsLigature;
            oClone.m_bIsRightToLeft = this.m_bIsRightToLeft;
            oClone.m_bIsDpiAwareness = this.m_bIsDpiAwareness;
            oClone.m_eGdiCharSet = this.m_eGdiCharSet;
            oClone.m_nFixedPitch = this.m_nFixedPitch;
            oClone.m_nLineFeedPitch = this.m_nLineFeedPitch;
            oClone.m_nLineFeedCharLength = this.m_nLineFeedCharLength;
            oClone.m_sLineFeedSymbol = this.m_sLineFeedSymbol;
            oClone.m_sLineFeedableSymbol = this.m_sLineFeedableSymbol;
            oClone.m_nAngle = this.m_nAngle;
            return oClone;
        }

        /// <summary>
        /// Sets the name and culture only and raises nothing; callers send "FontName" themselves.
        /// When the culture is null or empty and there is no application, the previous culture is
        /// kept.
        /// </summary>
        private void SetWindowsFontName(string sValue, string sCulture)
        {
            this.m_sFontName = sValue;
            if (string.IsNullOrEmpty(sCulture))
            {
                if (Manager.App != null)
                {
                    this.m_sFontNameCaluture = Manager.App.CultureName;
                }
            }
            else
            {
                this.m_sFontNameCaluture = sCulture;
            }
            string sFontUIName, sFontUINameCulture;
            // When the lookup fails, the UI name and its culture keep their previous values.
            if (WindowsFontTypeFaces.GetInstance().TryGetFontFamilyUIName(this.m_sFontName, this.m_sFontNameCaluture, out sFontUIName, out sFontUINameCulture))
            {
                this.m_sFontUIName = sFontUIName;
                this.m_sFontUINameCulture = sFontUINameCulture;
            }
        }
        #endregion
    }
}
