/*
 * Holds the GDI font settings for a design item: the name the user entered, its culture and
 * display name, the size in points, the width, style flags, pitches and line-feed values, and
 * mirrors of LOGFONT fields. CreateDefaultDataInstance fills a new instance from the application's
 * default design typeface and installed-font data. FontName is not read back from storage; its
 * getter resolves a GDI name from FontUIName and LFCharSet. Its setter goes through
 * SetWindowsFontName, which picks the display name and resets the char set when the name changes.
 * The underline and strikeout flags stay in step with their LOGFONT byte fields in both
 * directions. Clone and several public methods write fields directly, so they raise no
 * notifications.
 */
using System;
using System.Windows;
using Manager = TELRIVIA.MLV5.Manager;
using App = TELRIVIA.MLV5.Common.App;
using GDI32 = TELRIVIA.MLV5.Win32APIs.GDI32;
namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Most properties raise a change notification only when their value actually changes. The
    /// FontName and FontNameCaluture setters also raise "FontName" on every assignment. LFHeight
    /// and LFWidth raise no notification at all.
    /// </summary>
    [Serializable]
    public class WindowsFontGDISettings : MLDataBase
    {
        #region Constracter and Instance
        /// <summary>
        /// Leaves every field at its initializer: empty name strings, IsAutoFontWidth and
        /// IsLineFeed true, LFCharSet at the default char set, and everything else zero or null. A
        /// call with no arguments binds here rather than to the private constructor, because C#
        /// prefers the overload that needs no optional argument filled in.
        /// </summary>
        public WindowsFontGDISettings()
        {

        }
        #region Class

        /// <summary>
        /// Limits and LOGFONT byte values that go with the settings. None of the setters in this
        /// class check values against these ranges.
        /// </summary>
        public class Const
        {
            /// <summary>Const:A default english type face</summary>
            public const EnumFontCharSetTypes GdiCharSet = EnumFontCharSetTypes.Default;
            /// <summary>96Pixels</summary>
            public const double Pixels = 96.000000d;

            #region Struct
            /// <summary>
            /// Allowed range for FixedPitch, from -100 to 100.
            /// </summary>
            public struct FixedPitch
            {
                public const int Min = -100;
                public const int Max = 100;
            }

            /// <summary>
            /// Allowed range for FontHeight, from 1 to 1638.
            /// </summary>
            public struct FontHeight
            {
                public const int Min = 1;
                public const int Max = 1638;
            }

            public struct FontWidth
            {
                public const int Min = 1;
                public const int Max = 1638;
                /// <summary>
                /// Auto is 0, one below Min. This lets 0 mark an automatic width without clashing
                /// with any explicit width.
                /// </summary>
                public const int Auto = 0;
            }

            internal struct IsAutoFontWidth
            {
                /// <summary>
                /// Matches the initializer of m_bIsAutoFontWidth, which is also true.
                /// </summary>
                internal const bool Default = true;
            }

            public struct LineFeedCharLength
            {
                /// <summary>
                /// Allowed range for LineFeedCharLength, from 0 to 1000.
                /// </summary>
                public const int Min = 0;
                public const int Max = 1000;
            }

            public struct LineFeedPitch
            {
                /// <summary>
                /// Allowed range for LineFeedPitch, from -100 to 100.
                /// </summary>
                public const int Min = -100;
                public const int Max = 100;
            }

            /// <summary>Class of logfont.lfClipPrecision</summary>
            public struct LogFontClipPrecision
            {
                /// <summary>Class of logfont.lfClipPrecision:Default</summary>
                public const Byte CLIP_DEFAULT_PRECIS = 0;
                /// <summary>Class of logfont.lfClipPrecision:Character</summary>
                public const Byte CLIP_CHARACTER_PRECIS = 1;
                /// <summary>Class of logfont.lfClipPrecision:Stroke</summary>
                public const Byte CLIP_STROKE_PRECIS = 2;
                /// <summary>Class of logfont.lfClipPrecision:Mask</summary>
                public const Byte CLIP_MASK = 0xf;
                /// <summary>Class of logfont.lfClipPrecision:Lh angles</summary>
                public const Byte CLIP_LH_ANGLES = 1 << 4;
                /// <summary>Class of logfont.lfClipPrecision:Tt always</summary>
                public const Byte CLIP_TT_ALWAYS = 2 << 4;
                /// <summary>Class of logfont.lfClipPrecision:Embedded</summary>
                public const Byte CLIP_EMBEDDED = 8 << 4;
            }

            /// <summary>Class of logfont.lfOutPrecision</summary>
            public struct LogFontOutPrecision
            {
                /// <summary>Class of logfont.lfOutPrecision:Default</summary>
                public const Byte OUT_DEFAULT_PRECIS = 0;
                /// <summary>Class of logfont.lfOutPrecision:String</summary>
                public const Byte OUT_STRING_PRECIS = 1;
                /// <summary>Class of logfont.lfOutPrecision:Character</summary>
                public const Byte OUT_CHARACTER_PRECIS = 2;
                /// <summary>Class of logfont.lfOutPrecision:Stroke</summary>
                public const Byte OUT_STROKE_PRECIS = 3;
                /// <summary>Class of logfont.lfOutPrecision:TrueType</summary>
                public const Byte OUT_TT_PRECIS = 4;
                /// <summary>Class of logfont.lfOutPrecision:Device</summary>
                public const Byte OUT_DEVICE_PRECIS = 5;
                /// <summary>Class of logfont.lfOutPrecision:Raster</summary>
                public const Byte OUT_RASTER_PRECIS = 6;
                /// <summary>Class of logfont.lfOutPrecision:TrueType only</summary>
                public const Byte OUT_TT_ONLY_PRECIS = 7;
                /// <summary>Class of logfont.lfOutPrecision:Outline</summary>
                public const Byte OUT_OUTLINE_PRECIS = 8;
            }

            /// <summary>Class of logfont.lfPitchAndFamily</summary>
            public struct LogFontPitchAndFamily
            {
                /// <summary>Class of logfont.lfPitchAndFamily:Default</summary>
                public const Byte DEFAULT_PITCH = 0;
                /// <summary>Class of logfont.lfPitchAndFamily:Fixed</summary>
                public const Byte FIXED_PITCH = 1;
                /// <summary>Class of logfont.lfPitchAndFamily:VAriable</summary>
                public const Byte VARIABLE_PITCH = 2;
                /// <summary>Class of logfont.lfPitchAndFamily:DontCare</summary>
                public const Byte FF_DONTCARE = 0 << 4;
                /// <summary>Class of logfont.lfPitchAndFamily:Roman</summary>
                public const Byte FF_ROMAN = 1 << 4;
                /// <summary>Class of logfont.lfPitchAndFamily:Swiss</summary>
                public const Byte FF_SWISS = 2 << 4;
                /// <summary>Class of logfont.lfPitchAndFamily:Modern</summary>
                public const Byte FF_MODERN = 3 << 4;
                /// <summary>Class of logfont.lfPitchAndFamily:Script</summary>
                public const Byte FF_SCRIPT = 4 << 4;
                /// <summary>Class of logfont.lfPitchAndFamily:Decorative</summary>
                public const Byte FF_DECORATIVE = 5 << 4;
            }

            /// <summary>Class of logfont.lfQuality</summary>
            public struct LogFontQuality
            {
                /// <summary>Class of logfont.lfQuality:Default</summary>
                public const Byte DEFAULT_QUALITY = 0;
                /// <summary>Class of logfont.lfQuality:Draft</summary>
                public const Byte DRAFT_QUALITY = 1;
                /// <summary>Class of logfont.lfQuality:Proof</summary>
                public const Byte PROOF_QUALITY = 2;
                /// <summary>Class of logfont.lfQuality:NONANTIALIASED</summary>
                public const Byte NONANTIALIASED_QUALITY = 3;
                /// <summary>Class of logfont.lfQuality:ANTIALIASED</summary>
                public const Byte ANTIALIASED_QUALITY = 4;
                /// <summary>Class of logfont.lfQuality:TrueType always</summary>
                public const Byte CLIP_TT_ALWAYS = 2 << 4;
                /// <summary>Class of logfont.lfQuality:ClearType</summary>
                public const Byte CLEARTYPE_QUALITY = 5;
            }

            /// <summary>Class of logfont.lfWeight</summary>
            public struct LogFontWeight
            {
                /// <summary>Class of logfont.lfWeight:DontCare</summary>
                public const Int32 FW_DONTCARE = 0;
                /// <summary>Class of logfont.lfWeight:Thin</summary>
                public const Int32 FW_THIN = 100;
                /// <summary>Class of logfont.lfWeight:ExtraLight</summary>
                public const Int32 FW_EXTRALIGHT = 200;
                /// <summary>Class of logfont.lfWeight:ExtraLight</summary>
                public const Int32 FW_ULTRALIGHT = FW_EXTRALIGHT;
                /// <summary>Class of logfont.lfWeight:Light</summary>
                public const Int32 FW_LIGHT = 300;
                /// <summary>Class of logfont.lfWeight:Normal</summary>
                public const Int32 FW_NORMAL = 400;
                /// <summary>Class of logfont.lfWeight:Regular</summary>
                public const Int32 FW_REGULAR = 400;
                /// <summary>Class of logfont.lfWeight:Medium</summary>
                public const Int32 FW_MEDIUM = 500;
                /// <summary>Class of logfont.lfWeight:SemiBold</summary>
                public const Int32 FW_SEMIBOLD = 600;
                /// <summary>Class of logfont.lfWeight:DemiBold</summary>
                public const Int32 FW_DEMIBOLD = 600;
                /// <summary>Class of logfont.lfWeight:Bold</summary>
                public const Int32 FW_BOLD = 700;
                /// <summary>Class of logfont.lfWeight:ExtraBold</summary>
                public const Int32 FW_EXTRABOLD = 800;
                /// <summary>Class of logfont.lfWeight:UltraBold</summary>
                public const Int32 FW_ULTRABOLD = FW_EXTRABOLD;
                /// <summary>Class of logfont.lfWeight:Heavy</summary>
                public const Int32 FW_HEAVY = 900;
                /// <summary>Class of logfont.lfWeight:Black</summary>
                public const Int32 FW_BLACK = FW_HEAVY;
            }
            #endregion
        }

        #endregion
        #endregion

        #region Property
        /// <summary>
        /// This is the only path that calls the private constructor with true, so it is the only
        /// way to get an instance seeded from the application's default font.
        /// </summary>
        public static WindowsFontGDISettings CreateDefaultDataInstance()
        {
            return new WindowsFontGDISettings(true);
        }

        private WindowsFontGDISettings(bool bSetInitialData = false)
        {
            if (bSetInitialData)
            {
                // Get DefaultFontTypeFace
                App.Data.TypeFaceItem tfDefaultFontTypeFace = App.Data.WindowsFontTypeFaces.GetInstance().DesignTypeface;
                // FindFontData searches the installed font data for the typeface's family under
                // the default char set, and fills tELF when it succeeds. If the typeface is null,
                // the search is skipped.
                App.Data.WindowsFontGDIFontData oWinFonts = App.Data.WindowsFontGDIFontData.GetInstance();
                GDI32.ENUMLOGFONTEX tELF;
                // Exist Default Japanese FontData
                if (tfDefaultFontTypeFace != null && oWinFonts.FindFontData(
                     tfDefaultFontTypeFace.FontFamilyName,
                     GDI32.LogFontCharSet.DEFAULT_CHARSET,
                    out tELF))
                {
                    // Save as Japanese name and Japanese name culture
                    m_sFontNameString = tELF.elfLogFont.lfFaceName;
                    // On a match, the stored name and the display name both take the LOGFONT face
                    // name, while the two cultures come from the typeface item.
                    m_sFontNameCaluture = tfDefaultFontTypeFace.FontFamilyNameCulture;

                    m_sFontUIName = tELF.elfLogFont.lfFaceName;
                    m_sFontUINameCulture = tfDefaultFontTypeFace.FontFamilyUINameCulture;
                }
                // Not exist Default Japanese FontData
                else
                {
                    // Save empty ENUMLOGFONTEX.
                    tELF.elfLogFont = new GDI32.LOGFONT();
                }

                // FontHeight
                m_nFontHeight = App.Data.WindowsFontTypeFaces.GetInstance().DesignFontSize;
                // IsAutoFontWidth
                m_bIsAutoFontWidth = true;
                // FontWidth
                m_nFontWidth = Const.FontWidth.Auto;

                // LFHeight
                this.LFHeight = (int)((FontService.ToDotGDI(
                    m_nFontHeight, true) + 0.5) * -1);
                // LFFaceName
                this.LFFaceName = tELF.elfLogFont.lfFaceName;
                // LFWeight
                this.LFWeight = (int)GDI32.FontWeight.FW_NORMAL;
                // LFCharSet
                this.LFCharSet = (Byte)tELF.elfLogFont.lfCharSet;
                // LFClipPrecision
                this.LFClipPrecision = (Byte)tELF.elfLogFont.lfClipPrecision;
                // LFOrientation
                this.LFOrientation = (Byte)tELF.elfLogFont.lfOrientation;
                // LFOutPrecision
                this.LFOutPrecision = (Byte)tELF.elfLogFont.lfOutPrecision;
                // LFPitchAndFamily
                this.LFPitchAndFamily = (Byte)tELF.elfLogFont.lfPitchAndFamily;
                // LFWidth
                this.LFWidth = 0;
                // LFItalic
                this.LFItalic = 0;
                // LFStrikeOut = 0;
                this.LFStrikeOut = 0;
                // LFUnderline
                this.LFUnderline = 0;
            }
        }

        // Font name as entered (Japanese or English name)
        private string m_sFontNameString = string.Empty;

        // (FontName-Accept as Japanese name or English name)
        // Japanese and English name are accepted.
        [NotMapped]
        [NotOperation]
        public string FontName
        {
            // Returns a name computed by LibUI from FontUIName and the current LFCharSet, not
            // m_sFontNameString. The value read back can therefore differ from the value last
            // assigned.
            get { return this.GetWindowsFontName(); }
            set
            {
                // Passes a null culture, so SetWindowsFontName falls back to the application's
                // culture name. If the name changed, LFCharSet is reset as well.
                this.SetWindowsFontName(value, null);
                NotifyPropertyChanged("FontName");
            }
        }
        // (FontName-Specify the culture of Japanese or English name)
        // ex. Japanese specification : ja-JP
        // ex. English specification  : en-US

        private string m_sFontNameCaluture;
        /// <summary>
        /// Raises "FontNameCaluture" only on a real change, but raises "FontName" on every
        /// assignment.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public string FontNameCaluture
        {
            get { return m_sFontNameCaluture; }
            set
            {
                if (value != m_sFontNameCaluture)
                {
                    m_sFontNameCaluture = value;
                    NotifyPropertyChanged("FontNameCaluture");
                }
                NotifyPropertyChanged("FontName");
            }
        }

        private string m_sFontUIName = string.Empty;
        /// <summary>
        /// The setter stores the result of Library.GetSystemLocaleFontName, not the raw value. The
        /// change test compares the raw input with the stored, converted name.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public string FontUIName
        {
            get { return m_sFontUIName; }
            set
            {
                if (value != m_sFontUIName)
                {
                    string newValue = Library.GetSystemLocaleFontName(value);
                    m_sFontUIName = newValue;
                    NotifyPropertyChanged("FontUIName");
                }
            }
        }

        private string m_sFontUINameCulture;
        [NotMapped]
        [NotOperation]
        public string FontUINameCulture
        {
            get { return m_sFontUINameCulture; }
            set
            {
                if (value != m_sFontUINameCulture)
                {
                    m_sFontUINameCulture = value;
                    NotifyPropertyChanged("FontUINameCulture");
                }
            }
        }

        // LFHeight(Height[point])
        private double m_nFontHeight;
        /// <summary>
        /// Size in points. It feeds LFHeight only in the defaulting constructor; setting it later
        /// does not recompute LFHeight.
        /// </summary>
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001174")]
        public double FontHeight
        {
            get { return m_nFontHeight; }
            set
            {
                if (value != m_nFontHeight)
                {
                    m_nFontHeight = value;
                    NotifyPropertyChanged("FontHeight");
                }
            }
        }

        // LFWidth(Width[point])
        private double m_nFontWidth;
        /// <summary>
        /// Const.FontWidth.Auto (0) is the value the defaulting constructor pairs with
        /// IsAutoFontWidth set to true.
        /// </summary>
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001181")]
        public double FontWidth
        {
            get
            {
                return m_nFontWidth;
            }

            set
            {
                if (value != m_nFontWidth)
                {
                    m_nFontWidth = value;
                    NotifyPropertyChanged("FontWidth");
                }
            }
        }

        private bool m_bIsAutoFontWidth = true;
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001183")]
        public bool IsAutoFontWidth
        {
            get { return m_bIsAutoFontWidth; }
            set
            {
                if (value != m_bIsAutoFontWidth)
                {
                    m_bIsAutoFontWidth = value;
                    NotifyPropertyChanged("IsAutoFontWidth");
                }
            }
        }

        // LFWeight(Bold)
        private bool m_bIsBold;
        /// <summary>
        /// Nothing in this class ties this flag to LFWeight. Weight is set separately through
        /// LFWeight, SetFont or SetDialogLogFont.
        /// </summary>
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001185")]
        public bool IsBold
        {
            get { return m_bIsBold; }
            set
            {
                if (value != m_bIsBold)
                {
                    m_bIsBold = value;
                    NotifyPropertyChanged("IsBold");
                }
            }
        }

        // LFItalic(Italic)
        private bool m_bIsItalic;
        /// <summary>
        /// Not linked to LFItalic: setting one does not change the other.
        /// </summary>
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001184")]
        public bool IsItalic
        {
            get { return m_bIsItalic; }
            set
            {
                if (value != m_bIsItalic)
                {
                    m_bIsItalic = value;
                    NotifyPropertyChanged("IsItalic");
                }
            }
        }

        // LFUnderline(Underline)
        private bool m_bIsUnderLine;
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001186")]
        public bool IsUnderLine
        {
            get { return m_bIsUnderLine; }
            set
            {
                if (value != m_bIsUnderLine)
                {
                    m_bIsUnderLine = value;
                    // Writing LFUnderline calls back into this setter. The loop stops because that
                    // call sees the same value and does nothing. Example: IsUnderLine = true
                    // stores true, LFUnderline becomes 1, and the callback computes true again and
                    // returns.
                    this.LFUnderline = (Byte)((value == true) ? 1 : 0);
                    NotifyPropertyChanged("IsUnderLine");
                }
            }
        }

        // LFStrikeOut(Strikeout)
        private bool m_bIsStrikethrough;
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001187")]
        public bool IsStrikethrough
        {
            get { return m_bIsStrikethrough; }
            set
            {
                if (value != m_bIsStrikethrough)
                {
                    m_bIsStrikethrough = value;
                    // Same two-way sync as underline: LFStrikeOut becomes 1 or 0, and its callback
                    // into this setter finds the value unchanged.
                    this.LFStrikeOut = (Byte)((value == true) ? 1 : 0);
                    NotifyPropertyChanged("IsStrikethrough");
                }
            }
        }

        // IsLineFeed
        private bool m_bIsLineFeed = true;
        [NotMapped]
        [NotOperation]
        public bool IsLineFeed
        {
            get { return m_bIsLineFeed; }
            set
            {
                if (value != m_bIsLineFeed)
                {
                    m_bIsLineFeed = value;
                    NotifyPropertyChanged("IsLineFeed");
                }
            }
        }

        // Fixed Pitch
        private int m_nFixedPitch;
        /// <summary>
        /// Stored as given. The range in Const.FixedPitch is not applied here; ExchangeDpm rescales
        /// this value.
        /// </summary>
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001179")]
        public int FixedPitch
        {
            get { return m_nFixedPitch; }
            set
            {
                if (value != m_nFixedPitch)
                {
                    m_nFixedPitch = value;
                    NotifyPropertyChanged("FixedPitch");
                }
            }
        }

        // Line Feed Pitch
        private int m_nLineFeedPitch;
        [CsvColumn(NameTextResourceKey = "SINC.MLHD0190001180")]
        public int LineFeedPitch
        {
            get { return m_nLineFeedPitch; }
            set
            {
                if (value != m_nLineFeedPitch)
                {
                    m_nLineFeedPitch = value;
                    NotifyPropertyChanged("LineFeedPitch");
                }
            }
        }

        // LineFeed Character Length
        private int m_nLineFeedCharLength;
        [NotMapped]
        [NotOperation]
        public int LineFeedCharLength
        {
            get { return m_nLineFeedCharLength; }
            set
            {
                if (value != m_nLineFeedCharLength)
                {
                    m_nLineFeedCharLength = value;
                    NotifyPropertyChanged("LineFeedCharLength");
                }
            }
        }

        // LFEscapement(Angle)
        private int m_nAngle;
        /// <summary>
        /// Separate from LFEscapement: this setter does not touch it.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public int Angle
        {
            get { return m_nAngle; }
            set
            {
                if (value != m_nAngle)
                {
                    m_nAngle = value;
                    NotifyPropertyChanged("Angle");
                }
            }
        }

        // LFHeight
        private int m_nLFHeight;
        /// <summary>
        /// Unlike most setters, this one raises no change notification.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public int LFHeight
        {
            get { return m_nLFHeight; }
            set
            {
                if (value != m_nLFHeight)
                {
                    m_nLFHeight = value;
                }
            }
        }

        // LFWidth
        private int m_nLFWidth;
        /// <summary>
        /// Raises no change notification. The defaulting constructor sets it to 0.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public int LFWidth
        {
            get { return m_nLFWidth; }
            set
            {
                if (value != m_nLFWidth)
                {
                    m_nLFWidth = value;
                }
            }
        }

        // LFEscapement
        private int m_nLFEscapement;
        [NotMapped]
        [NotOperation]
        public int LFEscapement
        {
            get { return m_nLFEscapement; }
            set
            {
                if (value != m_nLFEscapement)
                {
                    m_nLFEscapement = value;
                    NotifyPropertyChanged("LFEscapement");
                }
            }
        }

        // LFOrientation
        private int m_nLFOrientation;
        [NotMapped]
        [NotOperation]
        public int LFOrientation
        {
            get { return m_nLFOrientation; }
            set
            {
                if (value != m_nLFOrientation)
                {
                    m_nLFOrientation = value;
                    NotifyPropertyChanged("LFOrientation");
                }
            }
        }

        // LFWeight
        private int m_nLFWeight;
        [NotMapped]
        [NotOperation]
        public int LFWeight
        {
            get { return m_nLFWeight; }
            set
            {
                if (value != m_nLFWeight)
                {
                    m_nLFWeight = value;
                    NotifyPropertyChanged("LFWeight");
                }
            }
        }

        // LFItalic
        private Byte m_byLFItalic;
        [NotMapped]
        [NotOperation]
        public Byte LFItalic
        {
            get { return m_byLFItalic; }
            set
            {
                if (value != m_byLFItalic)
                {
                    m_byLFItalic = value;
                    NotifyPropertyChanged("LFItalic");
                }
            }
        }

        // LFUnderline
        private Byte m_byLFUnderline;
        [NotMapped]
        [NotOperation]
        public Byte LFUnderline
        {
            get { return m_byLFUnderline; }
            set
            {
                if (value != m_byLFUnderline)
                {
                    m_byLFUnderline = value;
                    // The expression can only turn IsUnderLine on. Writing 1 sets it true, while
                    // writing 0 or any other value leaves a true flag as it is. For example,
                    // LFUnderline = 0 with IsUnderLine true gives (false || true), so the flag
                    // stays true.
                    this.IsUnderLine = (value == 1 || m_bIsUnderLine == true) ? true : false;
                    NotifyPropertyChanged("LFUnderline");
                }
            }
        }

        // LFStrikeOut
        private Byte m_byLFStrikeOut;
        [NotMapped]
        [NotOperation]
        public Byte LFStrikeOut
        {
            get { return m_byLFStrikeOut; }
            set
            {
                if (value != m_byLFStrikeOut)
                {
                    m_byLFStrikeOut = value;
                    // Same one-way rule as underline: 1 turns IsStrikethrough on, and any other
                    // value leaves the flag unchanged.
                    this.IsStrikethrough = (value == 1 || m_bIsStrikethrough == true) ? true : false;
                    NotifyPropertyChanged("LFStrikeOut");
                }
            }
        }

        // LFCharSet : Expose
        private Byte m_byLFCharSet = (Byte)GDI32.LogFontCharSet.DEFAULT_CHARSET;
        /// <summary>
        /// Starts at the default char set. SetWindowsFontName resets it to this value whenever the
        /// font name changes.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public Byte LFCharSet
        {
            get { return m_byLFCharSet; }
            set
            {
                if (value != m_byLFCharSet)
                {
                    m_byLFCharSet = value;
                    NotifyPropertyChanged("LFCharSet");
                }
            }
        }

        // LFOutPrecision
        private Byte m_byLFOutPrecision;
        [NotMapped]
        [NotOperation]
        public Byte LFOutPrecision
        {
            get { return m_byLFOutPrecision; }
            set
            {
                if (value != m_byLFOutPrecision)
                {
                    m_byLFOutPrecision = value;
                    NotifyPropertyChanged("LFOutPrecision");
                }
            }
        }

        // LFClipPrecision
        private Byte m_byLFClipPrecision;
        [NotMapped]
        [NotOperation]
        public Byte LFClipPrecision
        {
            get { return m_byLFClipPrecision; }
            set
            {
                if (value != m_byLFClipPrecision)
                {
                    m_byLFClipPrecision = value;
                    NotifyPropertyChanged("LFClipPrecision");
                }
            }
        }

        // LFQuality
        private Byte m_byLFQuality;
        [NotMapped]
        [NotOperation]
        public Byte LFQuality
        {
            get { return m_byLFQuality; }
            set
            {
                if (value != m_byLFQuality)
                {
                    m_byLFQuality = value;
                    NotifyPropertyChanged("LFQuality");
                }
            }
        }

        // LFPitchAndFamily
        private Byte m_byLFPitchAndFamily;
        [NotMapped]
        [NotOperation]
        public Byte LFPitchAndFamily
        {
            get { return m_byLFPitchAndFamily; }
            set
            {
                if (value != m_byLFPitchAndFamily)
                {
                    m_byLFPitchAndFamily = value;
                    NotifyPropertyChanged("LFPitchAndFamily");
                }
            }
        }

        // LFFaceName(logical font's face name)
        private string m_sLFFaceName = string.Empty;
        /// <summary>
        /// Stores the converted name from Library.GetSystemLocaleFontName. ChangeNameLogFont
        /// bypasses this setter and stores the raw name.
        /// </summary>
        [NotMapped]
        [NotOperation]
        public string LFFaceName
        {
            get { return m_sLFFaceName; }
            set
            {
                if (value != m_sLFFaceName)
                {
                    string newValue = Library.GetSystemLocaleFontName(value);
                    m_sLFFaceName = newValue;
                    NotifyPropertyChanged("LFFaceName");
                }
            }
        }

        private bool m_bIsCompatibility;
        [NotMapped]
        [NotOperation]
        public bool IsCompatibility
        {
            get { return m_bIsCompatibility; }
            set
            {
                if (value != m_bIsCompatibility)
                {
                    m_bIsCompatibility = value;
                    NotifyPropertyChanged("IsCompatibility");
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Copies by writing the clone's fields directly, so the copy raises no notifications and
        /// does not repeat name conversion or underline and strikeout syncing. The clone starts
        /// from the parameterless constructor, so it does not look up default font data.
        /// </summary>
        public override object Clone()
        {
            WindowsFontGDISettings oClone = new WindowsFontGDISettings();
            // The clone's stored name takes the resolved value from the FontName getter, not this
            // instance's raw m_sFontNameString.
            oClone.m_sFontNameString = this.FontName;
            oClone.m_sFontNameCaluture = this.FontNameCaluture;
            oClone.m_sFontUIName = this.FontUIName;
            oClone.m_sFontUINameCulture = this.FontUINameCulture;
            oClone.m_nFontHeight = this.FontHeight;
            oClone.m_nFontWidth = this.FontWidth;
            oClone.m_bIsAutoFontWidth = this.IsAutoFontWidth;
            oClone.m_bIsBold = this.IsBold;
            oClone.m_bIsItalic = this.IsItalic;
            oClone.m_bIsUnderLine = this.IsUnderLine;
            oClone.m_bIsStrikethrough = this.IsStrikethrough;
            oClone.m_bIsLineFeed = this.IsLineFeed;
            oClone.m_nFixedPitch = this.FixedPitch;
            oClone.m_nLineFeedPitch = this.LineFeedPitch;
            oClone.m_nLineFeedCharLength = this.LineFeedCharLength;
            oClone.m_nAngle = this.Angle;
            oClone.m_nLFHeight = this.LFHeight;
            oClone.m_nLFWidth = this.LFWidth;
            oClone.m_nLFEscapement = this.LFEscapement;
            oClone.m_nLFOrientation = this.LFOrientation;
            oClone.m_nLFWeight = this.LFWeight;
            oClone.m_byLFItalic = this.LFItalic;
            oClone.m_byLFUnderline = this.LFUnderline;
            oClone.m_byLFStrikeOut = this.LFStrikeOut;
            oClone.m_byLFCharSet = this.LFCharSet;
            oClone.m_byLFOutPrecision = this.LFOutPrecision;
            oClone.m_byLFClipPrecision = this.LFClipPrecision;
            oClone.m_byLFQuality = this.LFQuality;
            oClone.m_byLFPitchAndFamily = this.LFPitchAndFamily;
            oClone.m_sLFFaceName = this.LFFaceName;
            // This one goes through the setter, so the clone raises "IsCompatibility" when the
            // copied value is true, since it starts at false.
            oClone.IsCompatibility = this.IsCompatibility;
            return oClone;
        }

        // Convert the pitch values from the old DPM to the new DPM
        public void ExchangeDpm(double nOldDpm, double nNewDpm)
        {
            // Each value is rescaled by Library.ExchangeDpm and written through its setter, so a
            // notification is raised only for values that actually change.
            this.FixedPitch = Library.ExchangeDpm(
                this.FixedPitch, nOldDpm, nNewDpm);
            this.LineFeedPitch = Library.ExchangeDpm(
                this.LineFeedPitch, nOldDpm, nNewDpm);
            this.LineFeedCharLength = Library.ExchangeDpm(
                this.LineFeedCharLength, nOldDpm, nNewDpm);
        }
        /// <summary>
        /// Sets the name and culture first, which may reset LFCharSet, then the weight and italic.
        /// SetWindowsTypeFace writes fields directly, so the only notifications are the final
        /// "FontName" and any raised by LFCharSet.
        /// </summary>
        public void SetFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight)
        {
            SetWindowsFontName(sFontName, sFontNameCulture);
            SetWindowsTypeFace(oStyle, nWeight);
            NotifyPropertyChanged("FontName");

        }

        /// <summary>
        /// Copies a LOGFONT returned by a font dialog. Precisions, pitch/family, quality,
        /// strikeout, escapement and orientation are written straight to fields with no
        /// notification. Char set, weight, italic and face name go through setters and notify.
        /// Height, width and underline are not taken from the LOGFONT.
        /// </summary>
        public void SetDialogLogFont(GDI32.LOGFONT logFont)
        {
            this.m_byLFClipPrecision = (byte)logFont.lfClipPrecision;
            this.m_byLFOutPrecision = (byte)logFont.lfOutPrecision;
            this.m_byLFPitchAndFamily = (byte)logFont.lfPitchAndFamily;
            this.m_byLFQuality = (byte)logFont.lfQuality;
            // Both branches produce IsStrikethrough as 1 or 0, so the result always mirrors the
            // current flag. For example, the dialog's true with IsStrikethrough false gives 0.
            this.m_byLFStrikeOut = logFont.lfStrikeOut == this.IsStrikethrough ? logFont.lfStrikeOut == true ? (byte)1 : (byte)0 : this.IsStrikethrough == true ? (byte)1 : (byte)0;
            this.m_nLFEscapement = logFont.lfEscapement;
            this.m_nLFOrientation = logFont.lfOrientation;
            this.LFCharSet = (byte)logFont.lfCharSet;
            this.LFWeight = (int)logFont.lfWeight;
            // Only the byte is set; IsItalic is left as it was.
            this.LFItalic = logFont.lfItalic == true ? (byte)1 : (byte)0;
            // An empty or null face name keeps the current LFFaceName.
            if (!string.IsNullOrEmpty(logFont.lfFaceName))
            {
                this.LFFaceName = logFont.lfFaceName;
            }
        }

        /// <summary>
        /// Overwrites the LOGFONT identity fields directly, with no notifications and no face-name
        /// conversion. Weight, height, width and the style bytes are left unchanged.
        /// </summary>
        public void ChangeNameLogFont(string lfFaceName,
                                        byte lfCharSet,
                                        byte lfClipPrecision,
                                        byte lfOutPrecision,
                                        byte lfPitchAndFamily,
                                        byte lfQuality,
                                        int lfEscapement,
                                        int lfOrientation)
        {
            this.m_byLFCharSet = lfCharSet;
            this.m_byLFClipPrecision = lfClipPrecision;
            this.m_byLFOutPrecision = lfOutPrecision;
            this.m_byLFPitchAndFamily = lfPitchAndFamily;
            this.m_byLFQuality = lfQuality;
            this.m_nLFEscapement = lfEscapement;
            this.m_nLFOrientation = lfOrientation;
            m_sLFFaceName = lfFaceName;
        }
        #endregion

        #region PrivateMethod

        private string GetWindowsFontName()
        {
            // The char set byte is cast back to the GDI enum, so the resolved name depends on both
            // the display name and the current char set.
            return LibUI.GetWindowsGDIFontName(m_sFontUIName,
                (GDI32.LogFontCharSet)this.LFCharSet);
        }

        /// <summary>
        /// Stores the entered name and its culture, then chooses a display name. An installed font
        /// uses the entered name as is. Otherwise a name found by FontService.IsExistLocaleFontName
        /// is mapped through its dictionary. If neither applies, the display name and its culture
        /// keep their old values.
        /// </summary>
        private void SetWindowsFontName(string sValue, string sCulture)
        {
            // Is CharSet switching?
            bool bIsChangeCharSet = m_sFontNameString != sValue;

            // Japanese or English are kept at this.m_FontNameString.
            m_sFontNameString = sValue;

            // Save possible culture country.
            if (string.IsNullOrEmpty(sCulture))
            {
                // A null or empty culture falls back to the application's culture name.
                this.m_sFontNameCaluture = Manager.App.CultureName;
            }
            else
            {
                this.m_sFontNameCaluture = sCulture;
            }

            if (App.Data.WindowsFontGDIFontData.GetInstance().IsInstallFontData(m_sFontNameString))
            {
                m_sFontUIName = m_sFontNameString;
                m_sFontUINameCulture = m_sFontNameCaluture;
            }
            else if (FontService.IsExistLocaleFontName(m_sFontNameString))
            {
                // This indexer lookup is reached only after IsExistLocaleFontName has succeeded
                // for the same name.
                m_sFontUIName = FontService.GetDictFontConvert()[m_sFontNameString];
                m_sFontUINameCulture = m_sFontNameCaluture;
            }

            // Adjust CharSet
            if (bIsChangeCharSet)
            {
                // Goes through the setter, so "LFCharSet" is raised if it was not already the
                // default. Assigning the same name again keeps the existing char set.
                this.LFCharSet = (byte)GDI32.LogFontCharSet.DEFAULT_CHARSET;
            }
        }

        /// <summary>
        /// Writes the fields directly, so no notifications are raised. Italic is 1 only when the
        /// style equals FontStyles.Italic; Normal and Oblique give 0.
        /// </summary>
        private void SetWindowsTypeFace(FontStyle oStyle, int nWeight)
        {
            // ----------------------
            // FontWeight
            // ----------------------
            this.m_nLFWeight = nWeight;


            // ----------------------
            // FontStyle
            // ----------------------
            this.m_byLFItalic = (Byte)(FontStyles.Italic.Equals(oStyle) ? 1 : 0);
        }
        #endregion

    }
}
