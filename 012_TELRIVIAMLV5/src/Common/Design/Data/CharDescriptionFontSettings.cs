/*
 * Describes the font used for a character description in two forms, a Windows font and a printer
 * font, plus the shared layout values: line spacing, alignment, horizontal offset and character
 * pitch. Windows fonts are recorded both by their WPF family and typeface data and by Win32 family
 * names, each with a culture and a display name looked up through WindowsFontTypeFaces. FontType
 * decides which bold flag IsSummarizedBold reads and writes. When the GDI flag is on, a LOGFONT
 * built from the Windows values is kept as well, and both are written to XML only in that case.
 * Default instances come from CreateDefaultDataInstance, which reads application and file
 * settings; Clone and ExchangeDpm copy or rescale the values.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Win32APIs;
using static TELRIVIA.MLV5.Win32APIs.GDI32;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 文字説明設定クラス
    /// </summary>
    [Serializable]
    public class CharDescriptionFontSettings : MLDataBase
    {
        #region 定数

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 行間
            /// </summary>
            public struct VerticalInterval
            {
                /// <summary>初期値(mm)</summary>
                internal const decimal Default = 1.25m;
            }
        }

        #endregion

        #region ローカル変数

        #region 共通

        /// <summary>
        /// フォント種別
        /// </summary>
        private EnumFontType m_eFontType;

        #endregion

        #region Windows

        /// <summary>
        /// windowsフォント名
        /// </summary>
        private string m_sWindowsFontName;

        /// <summary>
        /// WindowsフォントNameの言語情報
        /// </summary>
        private string m_sWindowsFontNameCaluture;

        /// <summary>
        /// フォント表示名
        /// </summary>
        private string m_sWindowsFontUIName;

        /// <summary>
        /// フォント表示名の言語情報
        /// </summary>
        private string m_sWindowsFontUINameCulture;

        /// <summary>
        /// windowsウェイト
        /// </summary>
        private int m_nWindowsWeight;

        /// <summary>
        /// windowsスタイル
        /// </summary>
        private string m_sWindowsStyle;

        /// <summary>
        /// windowsストレッチ
        /// </summary>
        private int m_nWindowsStretch;

        /// <summary>
        /// win32フォント名
        /// </summary>
        private string m_sWin32FamilyName;

        /// <summary>
        /// win32フォント名の言語情報
        /// </summary>
        private string m_sWin32FamilyNameCulture;

        /// <summary>
        /// win32フォント表示名
        /// </summary>
        private string m_sWin32FamilyUIName;

        /// <summary>
        /// win32フォント表示名の言語情報
        /// </summary>
        private string m_sWin32FamilyUINameCulture;

        /// <summary>
        /// windowsフォント高さ
        /// </summary>
        private double m_nWindowsFontHeight = 12.0;

        /// <summary>
        /// windowsフォント幅
        /// </summary>
        private double m_nWindowsFontWidth;

        /// <summary>
        /// Windowsフォント太字
        /// </summary>
        private bool m_bIsWindowsFontBold;

        /// <summary>
        /// Windowsフォント斜体
        /// </summary>
        private bool m_bIsWindowsFontItalic;

        /// <summary>
        /// Windowsフォント下線
        /// </summary>
        private bool m_bIsWindowsFontUnderLine;

        /// <summary>
        /// Windowsフォント打ち消し線
        /// </summary>
        private bool m_bIsWindowsFontStrikethrough;

        #endregion

        #region プリンタ

        /// <summary>
        /// プリンタフォント名
        /// </summary>
        private string m_sPrinterFontName = string.Empty;

        /// <summary>
        /// プリンタ高さ
        /// </summary>
        private int m_nPrinterFontHeight = 1;

        /// <summary>
        /// プリンタ幅
        /// </summary>
        private int m_nPrinterFontWidth = 1;

        /// <summary>
        /// プリンタ アウトライン高さ
        /// </summary>
        private int m_nPrinterFontOutlineHeight = 50;

        /// <summary>
        /// プリンタ アウトライン幅
        /// </summary>
        private int m_nPrinterFontOutlineWidth = 50;

        /// <summary>
        /// プリンタフォント太字
        /// </summary>
        private bool m_bIsPrinterFontBold;

        /// <summary>
        /// アンチエリアス
        /// </summary>
        private bool m_bIsPrinterFontSmoothing;

        /// <summary>
        /// プロポーション
        /// </summary>
        private bool m_bIsPrinterFontProportional;

        /// <summary>
        /// プリンタフォントアウトライン形状
        /// </summary>
        private EnumPrinterFontOutlineShape m_ePrinterFontOutlineShape;

        #endregion

        #region 共通

        /// <summary>
        /// 行間
        /// </summary>
        private int m_nVerticalInterval;

        /// <summary>
        /// エリア水平方向アライメント
        /// </summary>
        private EnumAreaHorizontalAlignment m_eAreaHorizontalAlignment;

        /// <summary>
        /// X方向ブレード量
        /// </summary>
        private int m_nHorizontalOffset;

        /// <summary>
        /// 文字ピッチ
        /// </summary>
        private int m_nFontCharPitch;

        #endregion 

        #endregion

        #region プロパティ

        #region 共通

        /// <summary>
        /// フォント種別 プロパティ
        /// </summary>
        public EnumFontType FontType
        {
            get { return this.m_eFontType; }
            set
            {
                if (value != this.m_eFontType)
                {
                    // IsSummarizedBold depends on FontType, so it is announced too. Switching from
                    // Windows to a printer font can change the bold state shown even though
                    // neither bold flag changed.
                    this.m_eFontType = value;
                    // IsSummarizedBold通知
                    this.NotifyPropertyChanged("FontType");
                    this.NotifyPropertyChanged("IsSummarizedBold");
                }
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// Windowsフォント名 プロパティ
        /// </summary>
        public string WindowsFontName
        {
            // The returned name is computed by LibUI from the stored culture and raw name, so it
            // need not equal m_sWindowsFontName. Clone and GetWindowsGDILogFont both read this
            // computed form.
            get { return GetWindowsFontName(); }
            set
            {
                // A null culture is passed, so the culture becomes the application's current
                // culture when Manager.App exists. The display name is looked up again. Unlike
                // most setters, this one notifies even when the name is unchanged.
                this.SetWindowsFontName(value, null);

                this.NotifyPropertyChanged("WindowsFontName");
            }
        }

        /// <summary>
        /// フォント名 言語情報 プロパティ
        /// </summary>
        public string WindowsFontNameCaluture
        {
            get { return this.m_sWindowsFontNameCaluture; }
            set
            {
                if (value != this.m_sWindowsFontNameCaluture)
                {
                    this.m_sWindowsFontNameCaluture = value;
                    this.NotifyPropertyChanged("WindowsFontNameCaluture");
                }
            }
        }

        /// <summary>
        /// Windowsフォント表示名 プロパティ
        /// </summary>
        public string WindowsFontUIName
        {
            get { return this.m_sWindowsFontUIName; }
            set
            {
                if (value != this.m_sWindowsFontUIName)
                {
                    this.m_sWindowsFontUIName = value;
                    this.NotifyPropertyChanged("WindowsFontUIName");
                }
            }
        }

        /// <summary>
        /// フォント表示名 言語情報 プロパティ
        /// </summary>
        public string WindowsFontUINameCulture
        {
            get { return this.m_sWindowsFontUINameCulture; }
            set
            {
                if (value != this.m_sWindowsFontUINameCulture)
                {
                    this.m_sWindowsFontUINameCulture = value;
                    this.NotifyPropertyChanged("WindowsFontUINameCulture");
                }
            }
        }

        /// <summary>
        /// windowsウェイト プロパティ
        /// </summary>
        public int WindowsWeight
        {
            get { return this.m_nWindowsWeight; }
            set
            {
                if (value != this.m_nWindowsWeight)
                {
                    this.m_nWindowsWeight = value;
                    this.NotifyPropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// windowsスタイル プロパティ
        /// </summary>
        public string WindowsStyle
        {
            get { return this.m_sWindowsStyle; }
            set
            {
                if (value != this.m_sWindowsStyle)
                {
                    this.m_sWindowsStyle = value;
                    this.NotifyPropertyChanged("Style");
                }
            }
        }

        /// <summary>
        /// windowsスタイル プロパティ
        /// </summary>
        [XmlIgnore]
        public FontStyle WindowsFontStyle
        {
            // The stored style text is mapped back by comparing it with the names of
            // FontStyles.Italic and FontStyles.Oblique. For example "Italic" gives Italic, while
            // null, "Normal" or any unknown text gives Normal.
            get
            {
                FontStyle oStyle = FontStyles.Normal;
                if (FontStyles.Italic.ToString().Equals(this.m_sWindowsStyle))
                {
                    oStyle = FontStyles.Italic;
                }
                else if (FontStyles.Oblique.ToString().Equals(this.m_sWindowsStyle))
                {
                    oStyle = FontStyles.Oblique;
                }
                return oStyle;
            }
            // Stores only the style's name. The setter has no change check and raises no
            // notification, because it is also used while fields are being filled directly.
            set { this.m_sWindowsStyle = value.ToString(); }
        }

        /// <summary>
        /// windowsストレッチ プロパティ
        /// </summary>
        public int WindowsStretch
        {
            get { return this.m_nWindowsStretch; }
            set
            {
                if (value != this.m_nWindowsStretch)
                {
                    this.m_nWindowsStretch = value;
                    this.NotifyPropertyChanged("Stretch");
                }
            }
        }

        /// <summary>
        /// win32フォント名 プロパティ
        /// </summary>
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

        /// <summary>
        /// win32フォント名 言語情報 プロパティ
        /// </summary>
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

        /// <summary>
        /// win32フォント表示名 プロパティ
        /// </summary>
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

        /// <summary>
        /// win32フォント名 言語情報 プロパティ
        /// </summary>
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

        /// <summary>
        /// windowsフォント高さ プロパティ
        /// </summary>
        public double WindowsFontHeight
        {
            get { return this.m_nWindowsFontHeight; }
            set
            {
                if (value != this.m_nWindowsFontHeight)
                {
                    this.m_nWindowsFontHeight = value;
                    this.NotifyPropertyChanged("WindowsFontHeight");
                }
            }
        }

        /// <summary>
        /// windowsフォント幅 プロパティ
        /// </summary>
        public double WindowsFontWidth
        {
            get { return this.m_nWindowsFontWidth; }
            set
            {
                if (value != this.m_nWindowsFontWidth)
                {
                    this.m_nWindowsFontWidth = value;
                    this.NotifyPropertyChanged("WindowsFontWidth");
                }
            }
        }

        /// <summary>
        /// Windowsフォント太字 プロパティ
        /// </summary>
        public bool IsWindowsFontBold
        {
            get { return this.m_bIsWindowsFontBold; }
            set
            {
                if (value != this.m_bIsWindowsFontBold)
                {
                    this.m_bIsWindowsFontBold = value;
                    this.NotifyPropertyChanged("IsWindowsFontBold");
                }
            }
        }

        /// <summary>
        /// Windowsフォント斜体 プロパティ
        /// </summary>
        public bool IsWindowsFontItalic
        {
            get { return this.m_bIsWindowsFontItalic; }
            set
            {
                if (value != this.m_bIsWindowsFontItalic)
                {
                    this.m_bIsWindowsFontItalic = value;
                    this.NotifyPropertyChanged("IsWindowsFontItalic");
                }
            }
        }

        /// <summary>
        /// Windowsフォント下線 プロパティ
        /// </summary>
        public bool IsWindowsFontUnderLine
        {
            get { return this.m_bIsWindowsFontUnderLine; }
            set
            {
                if (value != this.m_bIsWindowsFontUnderLine)
                {
                    this.m_bIsWindowsFontUnderLine = value;
                    this.NotifyPropertyChanged("IsWindowsFontUnderLine");
                }
            }
        }

        /// <summary>
        /// Windowsフォント打ち消し線 プロパティ
        /// </summary>
        public bool IsWindowsFontStrikethrough
        {
            get { return this.m_bIsWindowsFontStrikethrough; }
            set
            {
                if (value != this.m_bIsWindowsFontStrikethrough)
                {
                    this.m_bIsWindowsFontStrikethrough = value;
                    this.NotifyPropertyChanged("IsWindowsFontStrikethrough");
                }
            }
        }

        #endregion

        #region プリンタ

        /// <summary>
        /// プリンタフォント名 プロパティ
        /// </summary>
        public string PrinterFontName
        {
            get { return this.m_sPrinterFontName; }
            set
            {
                if (value != this.m_sPrinterFontName)
                {
                    this.m_sPrinterFontName = value;
                    this.NotifyPropertyChanged("PrinterFontName");
                }
            }
        }

        /// <summary>
        /// プリンタ高さ プロパティ
        /// </summary>
        public int PrinterFontHeight
        {
            get { return this.m_nPrinterFontHeight; }
            set
            {
                if (value != this.m_nPrinterFontHeight)
                {
                    this.m_nPrinterFontHeight = value;
                    this.NotifyPropertyChanged("PrinterFontHeight");
                }
            }
        }

        /// <summary>
        /// プリンタ幅 プロパティ
        /// </summary>
        public int PrinterFontWidth
        {
            get { return this.m_nPrinterFontWidth; }
            set
            {
                if (value != this.m_nPrinterFontWidth)
                {
                    this.m_nPrinterFontWidth = value;
                    this.NotifyPropertyChanged("PrinterFontWidth");
                }
            }
        }

        /// <summary>
        /// プリンタ アウトライン高さ プロパティ
        /// </summary>
        public int PrinterFontOutlineHeight
        {
            get { return this.m_nPrinterFontOutlineHeight; }
            set
            {
                if (value != this.m_nPrinterFontOutlineHeight)
                {
                    this.m_nPrinterFontOutlineHeight = value;
                    this.NotifyPropertyChanged("PrinterFontOutlineHeight");
                }
            }
        }

        /// <summary>
        /// プリンタ アウトライン幅 プロパティ
        /// </summary>
        public int PrinterFontOutlineWidth
        {
            get { return this.m_nPrinterFontOutlineWidth; }
            set
            {
                if (value != this.m_nPrinterFontOutlineWidth)
                {
                    this.m_nPrinterFontOutlineWidth = value;
                    this.NotifyPropertyChanged("PrinterFontOutlineWidth");
                }
            }
        }

        /// <summary>
        /// プリンタフォント太字 プロパティ
        /// </summary>
        public bool IsPrinterFontBold
        {
            get { return this.m_bIsPrinterFontBold; }
            set
            {
                if (value != this.m_bIsPrinterFontBold)
                {
                    this.m_bIsPrinterFontBold = value;
                    this.NotifyPropertyChanged("IsPrinterFontBold");
                }
            }
        }

        /// <summary>
        /// アンチエリアス プロパティ
        /// </summary>
        public bool IsPrinterFontSmoothing
        {
            get { return this.m_bIsPrinterFontSmoothing; }
            set
            {
                if (value != this.m_bIsPrinterFontSmoothing)
                {
                    this.m_bIsPrinterFontSmoothing = value;
                    this.NotifyPropertyChanged("IsPrinterFontSmoothing");
                }
            }
        }

        /// <summary>
        /// プロポーション プロパティ
        /// </summary>
        public bool IsPrinterFontProportional
        {
            get { return this.m_bIsPrinterFontProportional; }
            set
            {
                if (value != this.m_bIsPrinterFontProportional)
                {
                    this.m_bIsPrinterFontProportional = value;
                    this.NotifyPropertyChanged("IsPrinterFontProportional");
                }
            }
        }

        /// <summary>
        /// プリンタフォントアウトライン形状 プロパティ
        /// </summary>
        public EnumPrinterFontOutlineShape PrinterFontOutlineShape
        {
            get { return this.m_ePrinterFontOutlineShape; }
            set
            {
                if (value != this.m_ePrinterFontOutlineShape)
                {
                    this.m_ePrinterFontOutlineShape = value;
                    this.NotifyPropertyChanged("PrinterFontOutlineShape");
                }
            }
        }

        #endregion

        #region 共通

        /// <summary>
        /// 行間 プロパティ
        /// </summary>
        public int VerticalInterval
        {
            get { return this.m_nVerticalInterval; }
            set
            {
                if (value != this.m_nVerticalInterval)
                {
                    this.m_nVerticalInterval = value;
                    this.NotifyPropertyChanged("VerticalInterval");
                }
            }
        }

        /// <summary>
        /// エリア水平方向アライメント プロパティ
        /// </summary>
        public EnumAreaHorizontalAlignment AreaHorizontalAlignment
        {
            get { return this.m_eAreaHorizontalAlignment; }
            set
            {
                if (value != this.m_eAreaHorizontalAlignment)
                {
                    this.m_eAreaHorizontalAlignment = value;
                    this.NotifyPropertyChanged("AreaHorizontalAlignment");
                }
            }
        }

        /// <summary>
        /// X方向ブレード量 プロパティ
        /// </summary>
        public int HorizontalOffset
        {
            get { return this.m_nHorizontalOffset; }
            set
            {
                if (value != this.m_nHorizontalOffset)
                {
                    this.m_nHorizontalOffset = value;
                    this.NotifyPropertyChanged("HorizontalOffset");
                }
            }
        }

        /// <summary>
        /// 文字ピッチ プロパティ
        /// </summary>
        public int FontCharPitch
        {
            get { return this.m_nFontCharPitch; }
            set
            {
                if (value != this.m_nFontCharPitch)
                {
                    this.m_nFontCharPitch = value;
                    this.NotifyPropertyChanged("FontCharPitch");
                }
            }
        }

        /// <summary>
        /// 太字
        /// </summary>
        [XmlIgnore]
        public bool IsSummarizedBold
        {
            get
            {
                // Any font type other than Windows is treated as a printer font here.
                if (FontType == EnumFontType.Windows)
                {
                    return this.m_bIsWindowsFontBold;
                }
                else
                {
                    return this.m_bIsPrinterFontBold;
                }
            }
            // The chosen bold setter notifies its own property only on change. IsSummarizedBold is
            // then always announced, even when the value was already set.
            set
            {
                if (FontType == EnumFontType.Windows)
                {
                    this.IsWindowsFontBold = value;
                }
                else
                {
                    this.IsPrinterFontBold = value;
                }
                // 通知
                this.NotifyPropertyChanged("IsSummarizedBold");
            }
        }

        /// <summary>
        /// ローカル変数
        /// </summary>
        bool m_bIsWindowsFontGDI;
        /// <summary>
        /// WindowフォントGDIのプロパティ
        /// </summary>
        public bool IsWindowsFontGDI
        {
            get
            {
                return m_bIsWindowsFontGDI;
            }
            // No change check is made here, so assigning the current value still raises a
            // notification.
            set
            {
                m_bIsWindowsFontGDI = value;
                this.NotifyPropertyChanged("IsWindowsFontGDI");
            }
        }

        /// <summary>
        /// WindowFontGDIをXmlシリアライズする場合の処理
        /// </summary>
        /// <returns>WindowFontGDI</returns>
        public Boolean ShouldSerializeIsWindowsFontGDI()
        {
            // XmlSerializer calls ShouldSerialize plus the property name to decide whether to
            // write that property. The GDI flag is therefore written only when true; a missing
            // element leaves it false.
            return m_bIsWindowsFontGDI;
        }

        /// <summary>
        /// WindowsGDILogFont FontのGDI LogFont構造体
        /// </summary>
        GDI32.LOGFONT m_oWindowsGDILogFont;

        /// <summary>
        /// WindowsGDILogFontのプロパティ
        /// </summary>
        public GDI32.LOGFONT WindowsGDILogFont
        {
            get
            {
                return m_oWindowsGDILogFont;
            }
            // The face name of the assigned structure is replaced with the name
            // Library.GetSystemLocaleFontName returns for it, before listeners are told. Reading
            // the property back can therefore give a different lfFaceName than the one assigned.
            set
            {
                m_oWindowsGDILogFont = value;
                string sSystemLocaleFontName = Library.GetSystemLocaleFontName(m_oWindowsGDILogFont.lfFaceName);
                m_oWindowsGDILogFont.lfFaceName = sSystemLocaleFontName;
                this.NotifyPropertyChanged("WindowsGDILogFont");
            }
        }

        /// <summary>
        /// WindowsGDILogFontをXmlシリアライズする場合の処理
        /// </summary>
        /// <returns>WindowFontGDI</returns>
        public Boolean ShouldSerializeWindowsGDILogFont()
        {
            // The LOGFONT follows the GDI flag, not its own content: it is written to XML only
            // while GDI mode is on.
            return m_bIsWindowsFontGDI;
        }

        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharDescriptionFontSettings()
        {
            // NOP
        }

        public static CharDescriptionFontSettings CreateDefaultDataInstance()
        {
            // Without a current design the private constructor falls back to its default dot
            // density of 8. Otherwise the design's DotDensity is used, so the default line spacing
            // is in that design's dots.
            if (Manager.Design == null)
            {
                return new CharDescriptionFontSettings(true);
            }
            else
            {
                return new CharDescriptionFontSettings(true, Manager.Design.DotDensity);
            }
        }

        /// <summary>
        /// For callers that already know the dot density, for example while a design is still being
        /// built.
        /// </summary>
        public static CharDescriptionFontSettings CreateDefaultDataInstance(double nDotDensity)
        {
            return new CharDescriptionFontSettings(true, nDotDensity);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private CharDescriptionFontSettings(bool bSetInitialData = false, double nDotDensity = 8)
        {
#pragma warning disable 0618
            // The parameterless constructor used by Clone and deserialization leaves every field
            // at its initializer. Only this path fills in defaults. Line spacing is 1.25 mm times
            // dots per mm, truncated: density 8 gives 10 and density 11.8 gives 14.75, truncated
            // to 14.
            if (bSetInitialData)
            {
                // PC画面表示用初期値は1.25mmにする
                this.m_nVerticalInterval = (int)((double)Const.VerticalInterval.Default * nDotDensity);

                // Every branch below leaves the font type as Windows. Only the GDI flag varies
                // between branches.
                EnumFontType eDefaultFontType = EnumFontType.Windows;
                bool bIsWindowsGDI = false;
                bool bIsColorPrinter = false;
                // フォントのデフォルト値を旧式GDIにするかWPFにするか
                EnumDefaultWindowsFontType? oDefaultFontType = Manager.App.MaintenanceSettings.DefaultSetting.DesignWindowsFontType;

                // Manager.App.MaintenanceSettings is read above without a guard, but the file
                // checks are wrapped. Any exception from them, for example when no file is loaded,
                // leaves the flags false and the default becomes a non-GDI Windows font.
                bool IsVersion4OrLater = false;
                try { IsVersion4OrLater = Manager.File.MLFile.IsFileVersionAtLeast(2, EnumMLFileFormat.MLV6); }
                catch { }
                try { bIsColorPrinter = Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter; }
                catch { }
                // A GDI default is chosen only when three conditions hold: the file passes
                // IsFileVersionAtLeast(2, MLV6), the maintenance default is GDI, and the device is
                // not a color printer. A null or WPF maintenance default keeps the non-GDI font.
                if (IsVersion4OrLater)
                {
                    if (oDefaultFontType == EnumDefaultWindowsFontType.WPF)
                    {
                        // WPFそのまま
                        eDefaultFontType = EnumFontType.Windows;
                    }
                    else if (oDefaultFontType == EnumDefaultWindowsFontType.GDI)
                    {
                        // GDIに置き換え
                        eDefaultFontType = EnumFontType.Windows;
                        bIsWindowsGDI = true;
                        // A color printer overrides the GDI choice and returns to a non-GDI
                        // Windows font.
                        if (bIsColorPrinter)
                        {
                            eDefaultFontType = EnumFontType.Windows;
                            bIsWindowsGDI = false;
                        }
                    }
                }
                else
                {
                    eDefaultFontType = EnumFontType.Windows;
                }

                // 新規データの場合
                TypeFaceItem oDefaulttfi = WindowsFontTypeFaces.GetInstance().DesignTypeface;
                // Without a design typeface, the font type, names, style, weight and stretch all
                // stay at their field defaults. Only the height and GDI settings below are
                // applied.
                if (oDefaulttfi != null)
                {
                    this.m_eFontType = eDefaultFontType;

                    this.m_sWindowsFontName = oDefaulttfi.FontFamilyName;
                    this.m_sWindowsFontNameCaluture = oDefaulttfi.FontFamilyNameCulture;
                    this.m_sWindowsFontUIName = oDefaulttfi.FontFamilyUIName;
                    this.m_sWindowsFontUINameCulture = oDefaulttfi.FontFamilyUINameCulture;
                    // The style goes through the property so it is stored in its text form, like
                    // the other fields set here.
                    this.WindowsFontStyle = oDefaulttfi.Typeface.Style;
                    this.m_nWindowsWeight = oDefaulttfi.FontWeight;
                    this.m_nWindowsStretch = oDefaulttfi.FontStretch;
                    this.m_sWin32FamilyName = oDefaulttfi.Win32FamilyName;
                    this.m_sWin32FamilyNameCulture = oDefaulttfi.Win32FamilyNameCulture;
                    this.m_sWin32FamilyUIName = oDefaulttfi.Win32FamilyUIName;
                    this.m_sWin32FamilyUINameCulture = oDefaulttfi.Win32FamilyUINameCulture;
                }
                // The design font size is taken even when no design typeface was found.
                this.m_nWindowsFontHeight = WindowsFontTypeFaces.GetInstance().DesignFontSize;

                this.m_bIsWindowsFontGDI = bIsWindowsGDI;
                // The LOGFONT is built last because GetWindowsGDILogFont reads the name, height,
                // width, weight and decoration flags that were just assigned.
                if (bIsWindowsGDI)
                {
                    m_oWindowsGDILogFont = GetWindowsGDILogFont();
                }
            }
#pragma warning restore 0618
        }

        #endregion

        #region メソッド
        
        /// <summary>
        /// 値を設定
        /// </summary>
        ///	<param name="sFontName"></param>        
        /// <param name="sFontNameCulture"></param>        
        /// <param name="oStyle"></param>        
        /// <param name="nWeight"></param>        
        /// <param name="nStretch"></param>        
        /// <param name="sWin32FamilyName"></param>        
        /// <param name="sWin32FamilyNameCulture"></param>        
        /// <param name="bUpdateBoldItalic"></param>        
        public void SetFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, bool bUpdateBoldItalic = true)
        {
            // セットする
            {
                // The family name and culture are set before the typeface values. Both helpers
                // write fields directly and look up display names, so no per-field notifications
                // are raised here.
                SetWindowsFontName(sFontName, sFontNameCulture);
                SetWindowsTypeFaceName(oStyle, nWeight, nStretch, sWin32FamilyName, sWin32FamilyNameCulture);
            }

            // 太字・斜体も再計算する
            if (bUpdateBoldItalic)
            {
                // Bold and italic are recomputed by WindowsFontTypeFaces from the new family,
                // style, weight and stretch, going through the setters that notify. Pass false to
                // keep the flags a caller set itself. Afterwards only WindowsFontName is announced
                // for the other changed values.
                this.IsWindowsFontBold = WindowsFontTypeFaces.GetInstance().IsBold(sFontName, oStyle, nWeight, nStretch);
                this.IsWindowsFontItalic = WindowsFontTypeFaces.GetInstance().IsItalic(sFontName, oStyle, nWeight, nStretch);
            }

            // 通知用処理
            this.NotifyPropertyChanged("WindowsFontName");
        }

        /// <summary>
        /// Windows GDI フォント情報から、GDI32.LogFontのlfHeightプロパティより、フォントサイズを計算して返す
        /// </summary>
        public double GetWindowsFontHeightFromLFHeight()
        {
            // Converts lfHeight to a point size with FontService and rounds it with Math.Round. By
            // default this rounds halves to the even neighbour, so 10.5 gives 10.
            return Math.Round(FontService.ToPointGDI(WindowsGDILogFont.lfHeight, false));
        }

        /// <summary>
        /// Windows GDI フォント情報から、GDI32.LogFontのlfWidthプロパティより、フォント幅を計算して返す
        /// </summary>
        public double GetWindowsFontWidthFromLFWidth()
        {
            // Same conversion as the height. A zero lfWidth, which GDI treats as "derive from
            // height", converts from zero.
            return Math.Round(FontService.ToPointGDI(WindowsGDILogFont.lfWidth, false));
        }

        /// <summary>
        /// Windows GDI フォント情報から、GDI32.LogFontのItalicメンバーの値より、 <see cref="FontStyle"/> を推測して返す
        /// </summary>
        public FontStyle GetWindowsFontStyleFromLogFont()
        {
            // LOGFONT holds only an italic flag, so a set flag is reported as Oblique rather than
            // Italic. It cannot tell the two apart.
            if (!WindowsGDILogFont.lfItalic)
            {
                return FontStyles.Normal;
            }
            else
            {
                return FontStyles.Oblique;
            }
        }

        /// <summary>
        /// DeepCopy用のメソッド
        /// </summary>
        public override object Clone()
        {
            // Fields are assigned directly, so the copy raises no notifications. The Windows font
            // name comes from the WindowsFontName getter, so the clone stores the LibUI-computed
            // name rather than the raw field. The LOGFONT and GDI flag come from the fields.
            return new CharDescriptionFontSettings()
            {
                m_eFontType = this.FontType,
                m_sWindowsFontName = this.WindowsFontName,
                m_sWindowsFontNameCaluture = this.WindowsFontNameCaluture,
                m_sWindowsFontUIName = this.WindowsFontUIName,
                m_sWindowsFontUINameCulture = this.WindowsFontUINameCulture,
                m_nWindowsWeight = this.WindowsWeight,
                m_sWindowsStyle = this.WindowsStyle,
                m_nWindowsStretch = this.WindowsStretch,
                m_sWin32FamilyName = this.Win32FamilyName,
                m_sWin32FamilyNameCulture = this.Win32FamilyNameCulture,
                m_sWin32FamilyUIName = this.Win32FamilyUIName,
                m_sWin32FamilyUINameCulture = this.Win32FamilyUINameCulture,
                m_nWindowsFontHeight = this.WindowsFontHeight,
                m_nWindowsFontWidth = this.WindowsFontWidth,
                m_bIsWindowsFontBold = this.IsWindowsFontBold,
                m_bIsWindowsFontItalic = this.IsWindowsFontItalic,
                m_bIsWindowsFontUnderLine = this.IsWindowsFontUnderLine,
                m_bIsWindowsFontStrikethrough = this.m_bIsWindowsFontStrikethrough,
                m_sPrinterFontName = this.PrinterFontName,
                m_nPrinterFontHeight = this.PrinterFontHeight,
                m_nPrinterFontWidth = this.PrinterFontWidth,
                m_nPrinterFontOutlineHeight = this.PrinterFontOutlineHeight,
                m_nPrinterFontOutlineWidth = this.PrinterFontOutlineWidth,
                m_bIsPrinterFontBold = this.IsPrinterFontBold,
                m_bIsPrinterFontSmoothing = this.IsPrinterFontSmoothing,
                m_bIsPrinterFontProportional = this.IsPrinterFontProportional,
                m_ePrinterFontOutlineShape = this.PrinterFontOutlineShape,
                m_nVerticalInterval = this.VerticalInterval,
                m_eAreaHorizontalAlignment = this.AreaHorizontalAlignment,
                m_nHorizontalOffset = this.HorizontalOffset,
                m_nFontCharPitch = this.FontCharPitch,
                m_bIsWindowsFontGDI = this.m_bIsWindowsFontGDI,
                m_oWindowsGDILogFont = this.m_oWindowsGDILogFont,
            };
        }

        /// <summary>
        /// 指定したdpi比率に沿って、座標・文字高さ・文字幅・文字間隔などの寸法を変換する
        /// （dpi 300 相当のデータファイルを dpi 600 相当のデータファイルへ変更とか）
        /// </summary>
        /// <param name="nOldDpm">変更前dpm</param>
        /// <param name="nNewDpm">変更後dpm</param>
        public void ExchangeDpm(double nOldDpm, double nNewDpm)
        {
            // Only the five dot-based values are rescaled, each through its setter, so changes are
            // notified. Printer font height and width and the Windows point sizes are left as they
            // are.
            this.PrinterFontOutlineHeight = Library.ExchangeDpm(this.PrinterFontOutlineHeight, nOldDpm, nNewDpm);
            this.PrinterFontOutlineWidth = Library.ExchangeDpm(this.PrinterFontOutlineWidth, nOldDpm, nNewDpm);
            this.VerticalInterval = Library.ExchangeDpm(this.VerticalInterval, nOldDpm, nNewDpm);
            this.HorizontalOffset = Library.ExchangeDpm(this.HorizontalOffset, nOldDpm, nNewDpm);
            this.FontCharPitch = Library.ExchangeDpm(this.FontCharPitch, nOldDpm, nNewDpm);
        }

        public void ExecuteUICultureBackwardCompatible()
        {
            // Sets each display name and its culture equal to the stored family name and culture,
            // without notifications, for data that carries no separate display names.
            this.m_sWindowsFontUIName = this.m_sWindowsFontName;
            this.m_sWindowsFontUINameCulture = this.m_sWindowsFontNameCaluture;
            this.m_sWin32FamilyUIName = this.m_sWin32FamilyName;
            this.m_sWin32FamilyUINameCulture = this.m_sWin32FamilyNameCulture;
        }

        /// <summary>
        /// 現在設定されているWindowフォント(<see cref="m_sWindowsFontName"/>, <see cref="WindowsFontHeight"/>, <see cref="WindowsFontWidth"/>, <see cref="WindowsFontStyle"/>, <see cref="WindowsWeight"/>)から
        /// LOGFONT構造体を作って返す。
        /// ただし、LOGFONTの<replaceable>lfHeight[フォント高]</replaceable>は、<see cref="WindowsFontHeight"/>プロパティから再計算する。
        /// </summary>
        /// <returns>作ったLOGFONT</returns>
        public GDI32.LOGFONT GetWindowsGDILogFont()
        {
            // lfHeight is negated because, in GDI, a negative height asks for the character height
            // rather than the cell height. A WindowsFontWidth of 0 gives lfWidth 0, which lets GDI
            // choose the width from the aspect ratio. lfFaceName is the computed WindowsFontName.
            return new GDI32.LOGFONT
            {
                lfHeight = -(int)FontService.ToDotGDI(WindowsFontHeight, false),
                lfWidth = (int)FontService.ToDotGDI(WindowsFontWidth, false),
                lfEscapement = 0,
                lfOrientation = 0,
                lfWeight = (TELRIVIA.MLV5.Win32APIs.GDI32.FontWeight)WindowsWeight,
                lfItalic = IsWindowsFontItalic,
                lfUnderline = IsWindowsFontUnderLine,
                lfStrikeOut = IsWindowsFontStrikethrough,
                lfCharSet = LogFontCharSet.DEFAULT_CHARSET,
                lfOutPrecision = FontPrecision.OUT_DEFAULT_PRECIS,
                lfClipPrecision = FontClipPrecision.CLIP_DEFAULT_PRECIS,
                lfQuality = FontQuality.DEFAULT_QUALITY,
                lfPitchAndFamily = FontPitchAndFamily.DEFAULT_PITCH,
                lfFaceName = WindowsFontName,
            };
        }

        /// <summary>
        /// 現在設定されているWindowフォント(<see cref="m_sWindowsFontName"/>, <see cref="WindowsFontHeight"/>, <see cref="WindowsFontWidth"/>, <see cref="WindowsFontStyle"/>, <see cref="WindowsWeight"/>)から
        /// 生成したLOGFONT構造体が無い場合は生成
        /// ただし、LOGFONTの<replaceable>lfHeight[フォント高]</replaceable>は、<see cref="WindowsFontHeight"/>プロパティから再計算する。
        /// </summary>
        public void InitializeWindowsGDILogFont()
        {
            // An existing LOGFONT is kept as it is. Only a missing one is built from the current
            // Windows values.
            if (this.m_oWindowsGDILogFont == null)
            {
                this.m_oWindowsGDILogFont = GetWindowsGDILogFont();
            }
        }

        /// <summary>
        /// WPF <see cref="FontFamily.Source"/>より<see cref="FontFamily"/>名を返す
        /// </summary>
        /// <returns><see cref="FontFamily"/>名<note>WPFフォント名にカンマを付加した名称</note></returns>
        private string GetWindowsFontName()
        {
            // The name is built by LibUI from the culture first and the raw name second, matching
            // the order of its parameters.
            return LibUI.GetWindowsFontName(this.m_sWindowsFontNameCaluture, this.m_sWindowsFontName);
        }

        private void SetWindowsFontName(string sValue, string sCulture)
        {
            this.m_sWindowsFontName = sValue;
            // An empty or null culture is replaced by the application culture when Manager.App
            // exists. Otherwise the previous culture stays, and may belong to an earlier font.
            if (string.IsNullOrEmpty(sCulture))
            {
                if (Manager.App != null)
                {
                    this.m_sWindowsFontNameCaluture = Manager.App.CultureName;
                }
            }
            else
            {
                this.m_sWindowsFontNameCaluture = sCulture;
            }
            string sFontUIName, sFontUINameCulture;
            // If the lookup fails, the display name and its culture keep their previous values,
            // which can then describe a different font.
            if (WindowsFontTypeFaces.GetInstance().TryGetFontFamilyUIName(this.m_sWindowsFontName,
                this.m_sWindowsFontNameCaluture, out sFontUIName, out sFontUINameCulture))
            {
                this.m_sWindowsFontUIName = sFontUIName;
                this.m_sWindowsFontUINameCulture = sFontUINameCulture;
            }
        }

        private void SetWindowsTypeFaceName(FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture)
        {
            // The fields are written directly, so no notification is raised here. SetFont raises
            // the single WindowsFontName notification afterwards.
            this.m_nWindowsWeight = nWeight;
            this.WindowsFontStyle = oStyle;
            this.m_nWindowsStretch = nStretch;
            this.m_sWin32FamilyName = sWin32FamilyName;
            this.m_sWin32FamilyNameCulture = sWin32FamilyNameCulture;

            string sWin32FamilyUIName, sWin32FamilyUINameCulture;
            // As with the family name, a failed lookup leaves the previous Win32 display name and
            // culture in place.
            if (WindowsFontTypeFaces.GetInstance().TryGetWin32FamilyUIName(this.m_sWin32FamilyName,
                this.m_sWin32FamilyNameCulture, out sWin32FamilyUIName, out sWin32FamilyUINameCulture))
            {
                this.m_sWin32FamilyUIName = sWin32FamilyUIName;
                this.m_sWin32FamilyUINameCulture = sWin32FamilyUINameCulture;
            }
        }

        #endregion
    }
}
