/*
 * Backs a panel that edits the font of several selected text objects at once. Assigning
 * SourceDatas sets TargetData to a clone of the first text, works out the font type the texts
 * share, and merges each font property: a value shows only when every text agrees, and null or 0
 * shows when they differ. A bound setter writes its value into TargetData's font settings. An
 * Update…Settings pass then copies that one property from a fresh clone of TargetData into each
 * text. Windows, Windows GDI and printer fonts each have their own fields, setters, update pass
 * and merge routines, chosen by the type of FontTypeSettings.
 */
using System;
using System.Linq;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels
{
    /// <summary>
    /// SourceDatas must be assigned before any font property. Every setter reads
    /// TargetData.FontTypeSettings, and TargetData is built from SourceDatas by UpdateTargetData.
    /// </summary>
    public class SetFontDataContext : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Classification of the selected printer fonts, recomputed by UpdatePrinterFontType. It
        /// stays Other unless the common font type is Printer. It decides which size fields
        /// SourceDataMergePrtFontSize fills, and whether a font-name change forces proportional
        /// spacing.
        /// </summary>
        private EnumMultiPrinterFontType m_ePrinterFontType = EnumMultiPrinterFontType.Other;

        /// <summary>
        /// Full selection of design objects. Only its Text entries are read or edited, through
        /// SourceDatasOnlyText.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.ArrayOfDesignObject m_oArrayOfDesignObject;
        /// <summary>
        /// Working copy of the first selected text. Setters write edits here first, and the update
        /// passes copy them to every text from a clone of it.
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.Text m_oTargetData;

        /// <summary>
        /// Holds a boxed EnumFontType when every text shares one font type, or null when the
        /// selection mixes types. The Is…Font properties and UpdateFontType unbox it.
        /// </summary>
        private object m_oTargetFontType;

        /// <summary>
        /// Window Font
        /// </summary>
        private object m_oWinFontName;
        /// <summary>
        /// Like the font name, these hold the merged value shown in the panel. Null means the
        /// selected texts disagree, and the setters return early on null, so a mixed field never
        /// overwrites the texts.
        /// </summary>
        private object m_oWinFontHeight;
        private object m_oWinFontWidth;
        /// <summary>
        /// For the nullable flags, null marks a mixed selection. The setters store the null and
        /// return without touching any text.
        /// </summary>
        private bool? m_bIsWinBold;
        private bool? m_bIsWinItalic;
        private bool? m_bIsWinUnderline;
        private bool? m_bIsWinVertical;
        private bool? m_bIsWinLinefeed;

        /// <summary>
        /// GDI counterparts of the Windows fields, following the same rule that null means mixed.
        /// </summary>
        private object m_oWinGDIFontName;
        private object m_oWinGDIFontHeight;
        private object m_oWinGDIFontWidth;
        private bool? m_bIsWinGDIUnderline;
        private bool? m_bIsWinGDILinefeed;

        /// <summary>
        /// Printer Font
        /// </summary>
        private object m_oPrtFontName;
        /// <summary>
        /// 0 is also what SourceDataMergePrtFontSize stores when the texts disagree, and the
        /// matching setters treat an incoming 0 as no change.
        /// </summary>
        private decimal m_nPrtFontHeight;          // double → decimal に型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        private decimal m_nPrtFontWidth;           // double → decimal に型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        private decimal m_nOutlineFontHeight;      // double → decimal に型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        private decimal m_nOutlineFontWidth;       // double → decimal に型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        /// <summary>
        /// Printer flags follow the same rule as the Windows flags: null means the texts disagree.
        /// </summary>
        private bool? m_bIsPrtBold;
        private bool? m_bIsPrtItalic;
        private bool? m_bIsPrtSmoothing;
        private bool? m_bIsPrtProportional;
        private bool? m_bIsPrtVertical;
        private bool? m_bIsPrtLineFeed;

        /// <summary>
        /// Raised through NotifyPropertyChanged for the bound properties, including after merges
        /// that write the fields directly.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Does no setup. The instance becomes usable only after SourceDatas is assigned.
        /// </summary>
        public SetFontDataContext()
        {

        }
        #region Property
        /// <summary>
        /// 描画オブジェクト一覧
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.ArrayOfDesignObject SourceDatas
        {
            get { return m_oArrayOfDesignObject; }

            set
            {
                m_oArrayOfDesignObject = value;
                // Storing the selection and then calling UpdateTargetData rebuilds TargetData, the
                // common font type and every merged field from it.
                UpdateTargetData();
                NotifyPropertyChanged("DesignObjects");
            }
        }

        /// <summary>
        /// Filters SourceDatas lazily, so each enumeration sees its current contents. SourceDatas
        /// must be non-null when this is read.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TELRIVIA.MLV5.Common.Design.Data.Text> SourceDatasOnlyText
        {
            get { return SourceDatas.Where(n => n is TELRIVIA.MLV5.Common.Design.Data.Text).Select(n => n as TELRIVIA.MLV5.Common.Design.Data.Text); }
        }

        public TELRIVIA.MLV5.Common.Design.Data.Text TargetData
        {
            get { return m_oTargetData; }
            set
            {
                m_oTargetData = value;
                NotifyPropertyChanged("TargetData");

                // Removing the handler before adding it keeps a single subscription when the same
                // text object is assigned again. Rotation changes on the target then reach every
                // text through TargetData_PropertyChanged.
                m_oTargetData.PropertyChanged -= TargetData_PropertyChanged;
                m_oTargetData.PropertyChanged += TargetData_PropertyChanged;

                // The font-settings subscription is chosen by the runtime type of
                // FontTypeSettings. Anything that is neither Windows nor GDI settings falls to the
                // printer branch, whose as-cast must give non-null, so FontTypeSettings has to be
                // one of the three types.
                if (m_oTargetData.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings)
                {
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).PropertyChanged -= FontSettings_PropertyChanged;
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).PropertyChanged += FontSettings_PropertyChanged;
                }
                else if (m_oTargetData.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings)
                {
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).PropertyChanged -= FontSettings_PropertyChanged;
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).PropertyChanged += FontSettings_PropertyChanged;
                }
                else
                {
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).PropertyChanged -= FontSettings_PropertyChanged;
                    (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).PropertyChanged += FontSettings_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Bound font type selector. Setting it converts every selected text to the new type, which
        /// may show a dialog, and then rebuilds the panel state.
        /// </summary>
        public object TargetFontType
        {
            get
            {

                return m_oTargetFontType;
            }
            set
            {
                // Snapshot of the texts, taken before the new font type is stored. UpdateFontType
                // pairs each text with the snapshot entry at the same position.
                System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text>();
                oList = SourceDatasOnlyText.ToList();

                // A null value is stored but ends the setter, so no conversion, refresh or
                // notification happens. IsWindowsFont, IsPrinterFont and IsWindowsFontGDI then all
                // report false.
                m_oTargetFontType = value;
                if (m_oTargetFontType == null)
                {
                    return;
                }

                //Change the font type.
                UpdateFontType(oList);
                // After every text is converted, the target and all merged fields are rebuilt from
                // the converted texts.
                UpdateTargetData();
                NotifyPropertyChanged("TargetFontType");
            }
        }


        // Windows Font
        public object WinFontName
        {
            get { return m_oWinFontName; }
            set
            {
                m_oWinFontName = value;
                if (m_oWinFontName == null)
                {
                    return;
                }

                // An empty name is stored in the field but changes nothing on the texts.
                if (!TELRIVIA.MLV5.LibString.IsEmpty(m_oWinFontName.ToString()))
                {
                    // A mixed (null) bold or italic flag counts as false, so the typeface lookup
                    // then asks for the non-bold, non-italic face of the family.
                    bool bIsBold = IsWinBold.HasValue ? (bool)IsWinBold : false;
                    bool bIsItalic = IsWinItalic.HasValue ? (bool)IsWinItalic : false;

                    TELRIVIA.MLV5.Common.App.Data.TypeFaceItem oTypeFaceItem = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(m_oWinFontName.ToString(), bIsBold, bIsItalic);
                    // When no installed typeface matches the family and style, the setter stops.
                    // The field keeps the typed name, but no text changes and no notification is
                    // raised.
                    if (oTypeFaceItem == null)
                    {
                        return;
                    }

                    // Only a Windows-font target receives the typeface data. For other targets
                    // this cast gives null, yet the propagation call below still runs.
                    TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                    if (oWinFontSettings != null)
                    {
                        oWinFontSettings.FontName = oTypeFaceItem.FontFamilyName;
                        oWinFontSettings.FontNameCaluture = oTypeFaceItem.FontFamilyNameCulture;
                        oWinFontSettings.FontStyle = oTypeFaceItem.Typeface.Style;
                        oWinFontSettings.Weight = oTypeFaceItem.Typeface.Weight.ToOpenTypeWeight();
                        oWinFontSettings.Stretch = oTypeFaceItem.Typeface.Stretch.ToOpenTypeStretch();
                        oWinFontSettings.Win32FamilyName = oTypeFaceItem.Win32FamilyName;
                        oWinFontSettings.Win32FamilyNameCulture = oTypeFaceItem.Win32FamilyNameCulture;
                    }

                    // The FontName pass reads the Win32 family name from a fresh clone of
                    // TargetData, so it runs only after the target settings above have been
                    // written.
                    UpdateWindowsFontSettings("FontName");
                    NotifyPropertyChanged("WinFontName");
                }
            }

        }
        public object WinFontHeight
        {
            get { return m_oWinFontHeight; }
            set
            {
                m_oWinFontHeight = value;
                if (m_oWinFontHeight == null)
                {
                    return;
                }

                // TryParse leaves dHeight at 0 when the text is not a number. Input such as "abc"
                // therefore sets the height to 0, while the field keeps the raw string.
                double dHeight = 0;
                double.TryParse(m_oWinFontHeight.ToString(), out dHeight);

                // Only a Windows-font target is changed and notified. With another font type the
                // value is stored and nothing else happens.
                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.FontHeight = (double)dHeight;
                    UpdateWindowsFontSettings("FontHeight");
                    NotifyPropertyChanged("WinFontHeight");
                }
            }
        }

        public object WinFontWidth
        {
            get { return m_oWinFontWidth; }
            set
            {
                m_oWinFontWidth = value;

                if (m_oWinFontWidth == null)
                {
                    return;
                }

                double dWidth = 0;
                double.TryParse(m_oWinFontWidth.ToString(), out dWidth);

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    // A width of 0 turns on automatic width. Both "0" and "abc" give auto width,
                    // while "8" gives a fixed width of 8 with auto off.
                    oWinFontSettings.FontWidth = dWidth;
                    if (dWidth == 0)
                    {

                        oWinFontSettings.IsAutoFontWidth = true;
                    }
                    else
                    {
                        oWinFontSettings.IsAutoFontWidth = false;
                    }

                    // The FontWidth pass repeats the same zero test for every text, so each text's
                    // auto flag matches the width copied to it.
                    UpdateWindowsFontSettings("FontWidth");
                    NotifyPropertyChanged("WinFontWidth");
                }
            }
        }

        // Windows GDI Font
        public object WinGDIFontName
        {
            get { return m_oWinGDIFontName; }
            set
            {
                m_oWinGDIFontName = value;
                if (m_oWinGDIFontName == null)
                {
                    return;
                }

                if (!TELRIVIA.MLV5.LibString.IsEmpty(m_oWinGDIFontName.ToString()))
                {
                    // GDI と Desgin 間で、フォント名が違う場合があるため対応をいれた
                    if (!TELRIVIA.MLV5.Common.App.Data.WindowsFontGDIFontData.GetInstance().IsInstallFontData(m_oWinGDIFontName.ToString()))
                    {
                        if (TELRIVIA.MLV5.FontService.IsExistLocaleFontName(m_oWinGDIFontName.ToString()))
                        {
                            // The field is replaced by the converted name from the font service's
                            // dictionary, so later reads return the converted name rather than the
                            // one typed.
                            m_oWinGDIFontName = TELRIVIA.MLV5.FontService.GetDictFontConvert()[m_oWinGDIFontName.ToString()];
                        }
                        else
                        {
                            // A name unknown to both sources ends the setter. The field keeps it,
                            // but no text changes and no notification is raised.
                            return;
                        }
                    }

                    // The GDI face name is stored as LFFaceName on the target. The FontName branch
                    // of UpdateWindowsFontGDISettings reads it back from its clone.
                    TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;
                    if (oWinFontSettings != null)
                    {
                        oWinFontSettings.LFFaceName = m_oWinGDIFontName.ToString();
                    }

                    UpdateWindowsFontGDISettings("FontName");
                    NotifyPropertyChanged("WinGDIFontName");
                }
            }
        }

        public object WinGDIFontHeight
        {
            get { return m_oWinGDIFontHeight; }
            set
            {
                m_oWinGDIFontHeight = value;

                if (m_oWinGDIFontHeight == null)
                {
                    return;
                }

                // Parsing and the 0 fallback work as in WinFontHeight.
                // UpdateWindowsFontGDISettings then also derives the negative LFHeight from this
                // value.
                double dHeight = 0;
                double.TryParse(m_oWinGDIFontHeight.ToString(), out dHeight);

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.FontHeight = dHeight;
                    UpdateWindowsFontGDISettings("FontHeight");
                    NotifyPropertyChanged("WinGDIFontHeight");
                }
            }
        }

        public object WinGDIFontWidth
        {
            get { return m_oWinGDIFontWidth; }
            set
            {
                m_oWinGDIFontWidth = value;
                if (m_oWinGDIFontWidth == null)
                {
                    return;
                }
                // As in WinFontWidth, 0 means automatic width. The GDI update pass then also sets
                // LFWidth to 0 for every text it updates.
                double dWidth = 0;
                double.TryParse(m_oWinGDIFontWidth.ToString(), out dWidth);

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.FontWidth = dWidth;
                    if (dWidth == 0)
                    {
                        oWinFontSettings.IsAutoFontWidth = true;
                    }
                    else
                    {
                        oWinFontSettings.IsAutoFontWidth = false;
                    }

                    UpdateWindowsFontGDISettings("FontWidth");
                    NotifyPropertyChanged("WinGDIFontWidth");
                }

            }
        }

        //Printer Font
        public object PrtFontName             
        {
            get { return m_oPrtFontName; }
            set
            {
                m_oPrtFontName = value;
                if (m_oPrtFontName == null)
                {
                    return;
                }

                if (!TELRIVIA.MLV5.LibString.IsEmpty(m_oPrtFontName.ToString()))
                {
                    // The name is written only to a printer-settings target, but the propagation
                    // and refresh below run for any target type.
                    TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                    if (oPrinterFontSettings != null)
                    {
                        oPrinterFontSettings.FontName = m_oPrtFontName.ToString();
                    }

                    // Each text gets the new name before UpdatePrinterFontType reclassifies the
                    // texts. The proportional rule inside UpdatePrinterFontSettings therefore
                    // tests the classification from before this change.
                    UpdatePrinterFontSettings("FontName");

                    //Printer font 情報の更新
                    UpdatePrinterFontType();
                    // Re-merging refreshes the size and flag fields for the new classification,
                    // for example switching from normal to outline sizes. It writes fields
                    // directly and raises notifications without calling these setters.
                    UpdateTargetFontSettingChanged();

                    NotifyPropertyChanged("PrtFontName");
                }
            }
        }

        public decimal PrtFontHeight                // double → decimal 型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        {
            get { return m_nPrtFontHeight; }
            set
            {
                // An incoming 0 counts as no change, matching the 0 that
                // SourceDataMergePrtFontSize stores for mixed heights, so the previous value
                // stays.
                if (value == default(decimal))
                {
                    return;
                }
                m_nPrtFontHeight = value;
                // Negative values are kept in the field but never reach any text.
                if (m_nPrtFontHeight < 0)
                {
                    return;
                }

                int nHeight = 0;
                // Truncation drops the fraction before conversion: 12.7 becomes 12 in the
                // settings, while the field keeps 12.7. A truncated value beyond the int range
                // makes TryParse fail and writes 0.
                int.TryParse(decimal.Truncate(m_nPrtFontHeight).ToString(), out nHeight);

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.FontHeight = nHeight;
                    UpdatePrinterFontSettings("FontHeight");
                    NotifyPropertyChanged("PrtFontHeight");
                }
            }
        }

        public decimal PrtFontWidth                 // double → decimal 型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        {
            get { return m_nPrtFontWidth; }
            set
            {
                // Same rules as PrtFontHeight: 0 is ignored, negatives are stored but not applied,
                // and the fraction is truncated, so 7.9 writes 7.
                if (value == default(decimal))
                {
                    return;
                }
                m_nPrtFontWidth = value;
                if (m_nPrtFontWidth < 0)
                {
                    return;
                }

                int nWidth = 0;
                int.TryParse(decimal.Truncate(m_nPrtFontWidth).ToString(), out nWidth);


                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.FontWidth = nWidth;
                    UpdatePrinterFontSettings("FontWidth");
                    NotifyPropertyChanged("PrtFontWidth");
                }
            }
        }
        public decimal FontOutlineHeight            // double → decimal 型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        {
            get { return m_nOutlineFontHeight; }
            set
            {
                // 0 is ignored as for the printer sizes, but there is no negative check here: -3.5
                // truncates to -3 and is written to the outline height.
                if (value == default(decimal))
                {
                    return;
                }

                m_nOutlineFontHeight = value;

                int nHeight = 0;
                int.TryParse(decimal.Truncate(m_nOutlineFontHeight).ToString(), out nHeight);


                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.FontOutlineHeight = nHeight;
                    UpdatePrinterFontSettings("FontOutlineHeight");
                    NotifyPropertyChanged("FontOutlineHeight");
                }
            }
        }
        public decimal FontOutlineWidth             // double → decimal 型変換 UI バインディングするのに、値を空にすると　0 が表示してしまうので、 decimalに変更
        {
            get { return m_nOutlineFontWidth; }
            set
            {
                // Same handling as FontOutlineHeight: 0 is ignored, no negative check is made, and
                // the fraction is truncated before the value reaches the target settings.
                if (value == default(decimal))
                {
                    return;
                }

                m_nOutlineFontWidth = value;

                int nWidth = 0;
                int.TryParse(decimal.Truncate(m_nOutlineFontWidth).ToString(), out nWidth);


                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.FontOutlineWidth = nWidth;
                    UpdatePrinterFontSettings("FontOutlineWidth");
                    NotifyPropertyChanged("FontOutlineWidth");
                }
            }
        }

        public bool? IsWinBold
        {
            get { return m_bIsWinBold; }
            set
            {
                m_bIsWinBold = value;

                if (!m_bIsWinBold.HasValue)
                {
                    return;
                }

                // IsWinBold and IsWinItalic only change the target and notify. Unlike the
                // underline, vertical and line-feed setters, they do not call
                // UpdateWindowsFontSettings, so its IsBold and IsItalic branches run only when
                // reached through FontSettings_PropertyChanged.
                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    // This flag is also what the WinFontName setter passes to the typeface lookup,
                    // so setting it before choosing a family selects the bold face.
                    oWinFontSettings.IsBold = m_bIsWinBold.Value;
                    NotifyPropertyChanged("IsWinBold");
                }
            }
        }

        public bool? IsWinItalic
        {
            get { return m_bIsWinItalic; }
            set
            {
                m_bIsWinItalic = value;
                if (!m_bIsWinItalic.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.IsItalic = m_bIsWinItalic.Value;
                    NotifyPropertyChanged("IsWinItalic");
                }
            }
        }

        public bool? IsWinUnderline
        {
            get { return m_bIsWinUnderline; }
            set
            {
                m_bIsWinUnderline = value;

                if (!m_bIsWinUnderline.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    // Underline is copied to every text by UpdateWindowsFontSettings. Unlike bold
                    // and italic, it needs no typeface lookup.
                    oWinFontSettings.IsUnderLine = m_bIsWinUnderline.Value;
                    UpdateWindowsFontSettings("IsUnderLine");
                    NotifyPropertyChanged("IsWinUnderline");
                }
            }
        }

        public bool? IsWinVertical
        {
            get { return m_bIsWinVertical; }
            set
            {
                m_bIsWinVertical = value;

                if (!m_bIsWinVertical.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    // Vertical writing is copied to each text as a plain flag by the IsVertical
                    // branch of the update pass.
                    oWinFontSettings.IsVertical = m_bIsWinVertical.Value;

                    UpdateWindowsFontSettings("IsVertical");
                    NotifyPropertyChanged("IsWinVertical");
                }
            }
        }
        public bool? IsWinLinefeed
        {
            get { return m_bIsWinLinefeed; }
            set
            {
                m_bIsWinLinefeed = value;


                if (!m_bIsWinLinefeed.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.IsLineFeed = m_bIsWinLinefeed.Value;
                    UpdateWindowsFontSettings("IsLineFeed");
                    NotifyPropertyChanged("IsWinLinefeed");
                }
            }
        }


        public bool? IsWinGDIUnderline
        {
            get { return m_bIsWinGDIUnderline; }
            set
            {
                m_bIsWinGDIUnderline = value;


                if (!m_bIsWinGDIUnderline.HasValue)
                {
                    return;
                }

                // This setter changes only the target. UpdateWindowsFontGDISettings has an
                // IsUnderLine branch, but from here it is reached only through
                // FontSettings_PropertyChanged.
                TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.IsUnderLine = m_bIsWinGDIUnderline.Value;
                    NotifyPropertyChanged("IsWinGDIUnderline");
                }
            }
        }
        public bool? IsWinGDILinefeed
        {
            get { return m_bIsWinGDILinefeed; }
            set
            {
                m_bIsWinGDILinefeed = value;

                if (!m_bIsWinGDILinefeed.HasValue)
                {
                    return;
                }

                // Unlike the GDI underline flag, line feed is copied to every text right away
                // through UpdateWindowsFontGDISettings.
                TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWinFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;

                if (oWinFontSettings != null)
                {
                    oWinFontSettings.IsLineFeed = m_bIsWinGDILinefeed.Value;
                    UpdateWindowsFontGDISettings("IsLineFeed");
                    NotifyPropertyChanged("IsWinGDILinefeed");
                }
            }
        }


        public bool? IsPrtBold
        {
            get { return m_bIsPrtBold; }
            set
            {
                m_bIsPrtBold = value;

                if (!m_bIsPrtBold.HasValue)
                {
                    return;
                }

                // Every printer flag setter follows one pattern. Null returns early, a
                // printer-settings target takes the value, and UpdatePrinterFontSettings copies
                // that one property to every text.
                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsBold = m_bIsPrtBold.Value;
                    UpdatePrinterFontSettings("IsBold");
                    NotifyPropertyChanged("IsPrtBold");
                }
            }
        }

        public bool? IsPrtItalic
        {
            get { return m_bIsPrtItalic; }
            set
            {
                m_bIsPrtItalic = value;

                if (!m_bIsPrtItalic.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsItalic = m_bIsPrtItalic.Value;
                    UpdatePrinterFontSettings("IsItalic");
                    NotifyPropertyChanged("IsPrtItalic");
                }
            }
        }

        public bool? IsPrtSmoothing
        {
            get { return m_bIsPrtSmoothing; }
            set
            {
                m_bIsPrtSmoothing = value;

                if (!m_bIsPrtSmoothing.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsSmoothing = m_bIsPrtSmoothing.Value;
                    UpdatePrinterFontSettings("IsSmoothing");
                    NotifyPropertyChanged("IsPrtSmoothing");
                }
            }
        }

        public bool? IsPrtProportional
        {
            get { return m_bIsPrtProportional; }
            set
            {
                m_bIsPrtProportional = value;

                if (!m_bIsPrtProportional.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsProportional = m_bIsPrtProportional.Value;
                    UpdatePrinterFontSettings("IsProportional");
                    NotifyPropertyChanged("IsPrtProportional");
                }
            }
        }

        public bool? IsPrtVertical
        {
            get { return m_bIsPrtVertical; }
            set
            {
                m_bIsPrtVertical = value;

                if (!m_bIsPrtVertical.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsVertical = m_bIsPrtVertical.Value;
                    UpdatePrinterFontSettings("IsVertical");
                    NotifyPropertyChanged("IsPrtVertical");
                }
            }
        }

        public bool? IsPrtLineFeed
        {
            get { return m_bIsPrtLineFeed; }
            set
            {
                m_bIsPrtLineFeed = value;

                if (!m_bIsPrtLineFeed.HasValue)
                {
                    return;
                }

                TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = TargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                if (oPrinterFontSettings != null)
                {
                    oPrinterFontSettings.IsLineFeed = m_bIsPrtLineFeed.Value;
                    UpdatePrinterFontSettings("IsLineFeed");
                    NotifyPropertyChanged("IsPrtLineFeed");
                }
            }
        }
        public bool IsWindowsFont
        {
            get
            {
                bool bIsWindowsFont = false;
                // The is-check also guards the unboxing, so null from a mixed selection, or any
                // value that is not an EnumFontType, gives false.
                if (m_oTargetFontType != null && m_oTargetFontType is TELRIVIA.MLV5.Common.Design.EnumFontType && (TELRIVIA.MLV5.Common.Design.EnumFontType)m_oTargetFontType == TELRIVIA.MLV5.Common.Design.EnumFontType.Windows)
                {
                    bIsWindowsFont = true;
                }

                return bIsWindowsFont;
            }
        }
        public bool IsPrinterFont
        {
            get 
            {
                bool bIsPrinterFont = false;
                // Same test as IsWindowsFont against the Printer value; UpdatePrinterFontType
                // classifies only when this is true.
                if (m_oTargetFontType != null && m_oTargetFontType is TELRIVIA.MLV5.Common.Design.EnumFontType && (TELRIVIA.MLV5.Common.Design.EnumFontType)m_oTargetFontType == TELRIVIA.MLV5.Common.Design.EnumFontType.Printer)
                {
                    bIsPrinterFont = true;
                }

                return bIsPrinterFont;
            }
        }

        public bool IsWindowsFontGDI
        {
            get 
            {
                bool bIsPrinterFont = false;
                // Same test against WindowsGDI.
                if (m_oTargetFontType != null && m_oTargetFontType is TELRIVIA.MLV5.Common.Design.EnumFontType && (TELRIVIA.MLV5.Common.Design.EnumFontType)m_oTargetFontType == TELRIVIA.MLV5.Common.Design.EnumFontType.WindowsGDI)
                {
                    bIsPrinterFont = true;
                }

                return bIsPrinterFont;
            }
        }
        #endregion

        /// <summary>
        /// Read-only view of the last classification from UpdatePrinterFontType. No change
        /// notification is raised for it, so bindings see a new value only when they read it again.
        /// </summary>
        public EnumMultiPrinterFontType PrinterFontType
        {
            get
            {
                return m_ePrinterFontType;
            }
        }

        /// <summary>
        /// ターゲットデータの更新
        /// </summary>
        public void UpdateTargetData()
        {

            // Nothing happens for an empty selection or one without text objects; TargetData and
            // the merged fields then keep their previous values.
            if (SourceDatas.Count > 0)
            {
                System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text>();
                oList = SourceDatasOnlyText.ToList();
                if (oList.Count > 0)
                {
                    // The target is a clone, so edits to it reach the real texts only through the
                    // update passes. Going through the setter also subscribes the change handlers
                    // on the clone.
                    TargetData = oList.First().Clone() as TELRIVIA.MLV5.Common.Design.Data.Text;
                    NotifyPropertyChanged("TargetData");

                    // Exists compares every text with the first. Font types Windows, Windows,
                    // Printer give a mismatch and a null common type, while three Windows texts
                    // keep Windows.
                    if (oList.Exists(vm => oList[0].FontType != vm.FontType))
                    {
                        m_oTargetFontType = null;
                    }
                    else
                    {
                        // Assigning the field rather than TargetFontType skips that setter, which
                        // would convert every text to the type.
                        m_oTargetFontType = oList[0].FontType;
                    }

                    //Printer font 情報の更新
                    UpdatePrinterFontType();

                    // TargetFontType is notified even when it is null, so the panel shows no
                    // selected type for a mixed selection.
                    NotifyPropertyChanged("TargetFontType");

                    // The snapshot list is passed on, so the merge sees the same texts without
                    // enumerating SourceDatas again.
                    UpdateTargetFontSettingChanged(oList);

                }
            }
        }

        /// <summary>
        /// テキストデータ変更フラグ
        /// </summary>
        private void TargetData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a rotation change on the target is pushed to the selected texts; other Text
            // property changes stay on the clone.
            if (e.PropertyName == "Rotation")
            {
                foreach (TELRIVIA.MLV5.Common.Design.Data.Text oText in SourceDatasOnlyText)
                {
                    oText.Rotation = TargetData.Rotation;
                }
            }
        }
        /// <summary>
        /// フォント設定データ変更フラグ
        /// </summary>
        private void FontSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Routes a change raised by the target's font settings to the update pass for the same
            // settings type, passing the property name so only that property is copied. Names
            // without a branch in that pass copy nothing.
            if (TargetData.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings)
            {
                UpdateWindowsFontSettings(e.PropertyName);
            }
            else if (TargetData.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings)
            {
                UpdateWindowsFontGDISettings(e.PropertyName);
            }
            else
            {
                UpdatePrinterFontSettings(e.PropertyName);
            }
        }

        #region Update
        /// <summary>
        /// フォントタイプ変更
        /// </summary>
        private void UpdateFontType(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList)
        {
            // This runs before any text is converted, so when switching to Printer it sees only
            // texts that already had printer settings. UpdateTargetData recomputes it after the
            // conversion.
            UpdatePrinterFontType();
            int nCount = 0;
            System.Collections.Generic.List<string> oChangeFontTypeItem = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> oNotChangeFontTypeItem = new System.Collections.Generic.List<string>();
            foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in SourceDatasOnlyText)
            {
                // Texts are paired by position with the snapshot. Any text beyond the snapshot's
                // length uses the overload without a source text, which collects no messages.
                if (oList.Count() > 0 && nCount < oList.Count())
                {
                    // The unboxing cast needs TargetFontType to hold an EnumFontType; the setter
                    // has already returned on null. ChangeFontType fills the two lists by
                    // reference, and only the changed list is shown.
                    item.ChangeFontType((TELRIVIA.MLV5.Common.Design.EnumFontType)TargetFontType, oList[nCount], ref oChangeFontTypeItem, ref oNotChangeFontTypeItem);
                    nCount++;
                }
                else
                {
                    item.ChangeFontType((TELRIVIA.MLV5.Common.Design.EnumFontType)TargetFontType);
                }
            }

            // A dialog appears only when at least one text reported a change item.
            if (oChangeFontTypeItem.Count > 0)
            {
                string[] sExclamationMarkList = oChangeFontTypeItem.ToArray();
                // The outer Join receives a single string, so sMsg is just the collected lines
                // separated by newlines; two entries give two lines.
                string sMsg = string.Join(System.Environment.NewLine,
                                          string.Join(System.Environment.NewLine, sExclamationMarkList));

                TELRIVIA.MLV5.Common.Design.EnumFontType enumFontType = (TELRIVIA.MLV5.Common.Design.EnumFontType)TargetFontType;
                Dialog.ChangeFontTypeInfo s = new Dialog.ChangeFontTypeInfo
                                                    (MLDesign.Manager.App.Name, enumFontType, sMsg);
                s.ShowDialog();
            }
        }

        /// <summary>
        /// プリンタフォント種別
        /// </summary>
        private void UpdatePrinterFontType()
        {
            // The default of Other means a non-printer or mixed selection clears the previous
            // classification.
            EnumMultiPrinterFontType enumFontType = EnumMultiPrinterFontType.Other;
            if (IsPrinterFont)
            {
                System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings> oPrinterFontSetList
                                                                                                    = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings>();
                // Texts whose settings are not printer settings are skipped, so the classification
                // rests only on the printer-font texts.
                foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in SourceDatasOnlyText)
                {
                    TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings = item.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;

                    if (oPrinterFontSettings != null)
                    {
                        oPrinterFontSetList.Add(oPrinterFontSettings);
                    }
                }

                enumFontType = MLDesign.Manager.Design.GetMultiPrinterFontType(oPrinterFontSetList);
            }

            m_ePrinterFontType = enumFontType;
        }


        /// <summary>
        /// Copies one named property from TargetData to every selected text. A fresh clone of
        /// TargetData is taken for each text, and the values written come from that clone. A
        /// property name without a branch copies nothing.
        /// </summary>
        private void UpdateWindowsFontSettings(string sPropertyName)
        {
            TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oWindowsFontSettigns;
            TELRIVIA.MLV5.Common.Design.Data.Text oUpdateText = null;
            foreach (TELRIVIA.MLV5.Common.Design.Data.Text oText in SourceDatasOnlyText)
            {
                oWindowsFontSettigns = oText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;
                oUpdateText = TargetData.Clone() as TELRIVIA.MLV5.Common.Design.Data.Text;

                // For a text whose settings are not Windows settings, the writes go to a new
                // default instance that is not assigned to the text, so that text keeps its own
                // settings. The FontName, IsBold and IsItalic branches still call
                // UpdateWindowsFont on the text itself.
                if (oWindowsFontSettigns == null)
                {
                    oWindowsFontSettigns = TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings.CreateDefaultDataInstance();
                }

                if (sPropertyName == "FontName")
                {

                    // A family change keeps each text's own bold and italic and passes false as
                    // bUpdateBoldItalic, so only the family follows the target.
                    UpdateWindowsFont(oText, oUpdateText.Win32FontName, oWindowsFontSettigns.IsBold, oWindowsFontSettigns.IsItalic, false);
                }
                else if (sPropertyName == "FontHeight")
                {
                    oWindowsFontSettigns.FontHeight = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).FontHeight;
                    
                }
                else if (sPropertyName == "FontWidth")
                {
                    // Same rule as WinFontWidth, applied per text: a target width of 0 turns auto
                    // width on, any other width turns it off, and the width itself is then copied.
                    if ((oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).FontWidth == 0)
                    {
                        oWindowsFontSettigns.IsAutoFontWidth = true;
                    }
                    else
                    {
                        oWindowsFontSettigns.IsAutoFontWidth = false;
                    }

                    oWindowsFontSettigns.FontWidth = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).FontWidth;
                }
                else if (sPropertyName == "IsBold")
                {
                    // For a style change, each text keeps its own family while bold and italic
                    // both come from the target. The typeface is looked up again with the combined
                    // style before the flag is stored.
                    bool bIsBold = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsBold;
                    bool bIsItalic = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsItalic;

                    UpdateWindowsFont(oText, oText.Win32FontName, bIsBold, bIsItalic, true);
                    oWindowsFontSettigns.IsBold = bIsBold;
                }
                else if (sPropertyName == "IsItalic")
                {
                    bool bIsBold = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsBold;
                    bool bIsItalic = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsItalic;

                    UpdateWindowsFont(oText, oText.Win32FontName, bIsBold, bIsItalic, true);
                    oWindowsFontSettigns.IsItalic = bIsItalic;
                }
                else if (sPropertyName == "IsUnderLine")
                {
                    oWindowsFontSettigns.IsUnderLine = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsUnderLine;
                }
                else if (sPropertyName == "IsVertical")
                {
                    oWindowsFontSettigns.IsVertical = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsVertical;
                }
                else if (sPropertyName == "IsLineFeed")
                {
                    oWindowsFontSettigns.IsLineFeed = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsLineFeed;
                }
            }
        }

        /// <summary>
        /// Windowsフォント情報を更新
        /// </summary>
        /// <param name="oUpdateText">更新対象</param>
        private void UpdateWindowsFont(TELRIVIA.MLV5.Common.Design.Data.Text oUpdateText, string sWin32FamilyName, bool bIsBold, bool bIsItalic, bool bUpdateBoldItalic)
        {
            object oFontTypeSetting = oUpdateText.FontTypeSettings;
            // Finds the installed typeface for the family and style. When none matches, the text
            // is left unchanged.
            TELRIVIA.MLV5.Common.App.Data.TypeFaceItem oTypeFaceItem = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(sWin32FamilyName, bIsBold, bIsItalic);
            if (oTypeFaceItem != null)
            {
                System.Windows.FontStyle fontStyle = oTypeFaceItem.Typeface.Style;
                int fontWeight = oTypeFaceItem.FontWeight;
                int fontStretch = oTypeFaceItem.FontStretch;

                // Weight and stretch come from the typeface item as integers, and
                // bUpdateBoldItalic is passed through unchanged.
                oUpdateText.SetWindowsFont(oTypeFaceItem.FontFamilyName
                                           , oTypeFaceItem.FontFamilyNameCulture
                                           , fontStyle
                                           , fontWeight
                                           , fontStretch
                                           , oTypeFaceItem.Win32FamilyName
                                           , oTypeFaceItem.Win32FamilyNameCulture
                                           , bUpdateBoldItalic);
            }
        }

        /// <summary>
        /// GDI counterpart of UpdateWindowsFontSettings, with the same per-text clone and
        /// default-instance handling. Besides the design sizes, it derives the LOGFONT height and
        /// width that GDI uses.
        /// </summary>
        private void UpdateWindowsFontGDISettings(string sPropertyName)
        {
            TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oWindowsFontSettigns;
            TELRIVIA.MLV5.Common.Design.Data.Text oUpdateText = null;
            foreach (TELRIVIA.MLV5.Common.Design.Data.Text oText in SourceDatasOnlyText)
            {
                oWindowsFontSettigns = oText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;
                oUpdateText = TargetData.Clone() as TELRIVIA.MLV5.Common.Design.Data.Text;

                if (oWindowsFontSettigns == null)
                {
                    oWindowsFontSettigns = TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings.CreateDefaultDataInstance();
                }

                if (sPropertyName == "FontName")
                {
                    // The face name comes from the target's LFFaceName, and the style from each
                    // text's own GDI bold and italic flags.
                    UpdateWindowsFontGDI(oText, (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).LFFaceName, oWindowsFontSettigns.IsBold, oWindowsFontSettigns.IsItalic, false);
                }
                else if (sPropertyName == "FontHeight")
                {
                    double dHeight = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).FontHeight;
                    // LFHeight is the GDI dot height rounded to nearest and negated; a negative
                    // LOGFONT height asks GDI to match the character height. For example, 20.3
                    // dots gives (20.3 + 0.5) * -1 = -20.8, and the int cast truncates toward zero
                    // to -20.
                    oWindowsFontSettigns.LFHeight =(int) ((TELRIVIA.MLV5.FontService.ToDotGDI(dHeight) + 0.5) * -1);
                    oWindowsFontSettigns.FontHeight = dHeight;
                }
                else if (sPropertyName == "FontWidth")
                {
                    // Width 0 means auto, and LFWidth 0 lets GDI pick a width to match the height.
                    // Otherwise the dot width is rounded to nearest, so 7.6 dots gives (int)8.1 =
                    // 8.
                    if ((oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).FontWidth == 0)
                    {
                        oWindowsFontSettigns.IsAutoFontWidth = true;
                        oWindowsFontSettigns.LFWidth = 0;
                    }
                    else
                    {
                        oWindowsFontSettigns.IsAutoFontWidth = false;
                        oWindowsFontSettigns.LFWidth = (int)(TELRIVIA.MLV5.FontService.ToDotGDI((oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).FontWidth) + 0.5);
                    }

                    oWindowsFontSettigns.FontWidth = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).FontWidth;
                }
                else if (sPropertyName == "IsUnderLine")
                {
                    oWindowsFontSettigns.IsUnderLine = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).IsUnderLine;
                }
                else if (sPropertyName == "IsLineFeed")
                {
                    oWindowsFontSettigns.IsLineFeed = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).IsLineFeed;
                }
            }
        }

        /// <summary>
        /// Applies a GDI font to one text from the installed GDI font data rather than from the WPF
        /// typeface list.
        /// </summary>
        private void UpdateWindowsFontGDI(TELRIVIA.MLV5.Common.Design.Data.Text oUpdateText, string sWin32FamilyName, bool bIsBold, bool bIsItalic, bool bUpdateBoldItalic)
        {
            object oFontTypeSetting = oUpdateText.FontTypeSettings;
            TELRIVIA.MLV5.Win32APIs.GDI32.ENUMLOGFONTEX oENumLogFontEx;

            // Looks the face name up in the GDI font data with DEFAULT_CHARSET. On a miss the text
            // is left unchanged.
            if (TELRIVIA.MLV5.Common.App.Data.WindowsFontGDIFontData.GetInstance().FindFontData(sWin32FamilyName, TELRIVIA.MLV5.Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET, out oENumLogFontEx))
            {
                // Style and weight come only from the flags: italic or normal, and OpenType weight
                // 700 for bold or 400 otherwise. Stretch is passed as 0 and both culture names as
                // empty.
                System.Windows.FontStyle fontStyle = bIsItalic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                int nFontWeight = bIsBold ? System.Windows.FontWeights.Bold.ToOpenTypeWeight() : System.Windows.FontWeights.Normal.ToOpenTypeWeight();

                // The LOGFONT found by the lookup is passed by reference, and its face name is
                // used for both family names.
                oUpdateText.SetWindowsFontGDI(oENumLogFontEx.elfLogFont.lfFaceName
                                           , string.Empty
                                           , fontStyle
                                           , nFontWeight
                                           , 0
                                           , oENumLogFontEx.elfLogFont.lfFaceName
                                           , string.Empty
                                           , ref oENumLogFontEx.elfLogFont
                                           , bUpdateBoldItalic);
            }

        }

        /// <summary>
        /// Printer counterpart of the update passes. It copies the named property from a fresh
        /// clone of TargetData into each text's printer settings, with the same default-instance
        /// handling for texts of other types.
        /// </summary>
        private void UpdatePrinterFontSettings(string sPropertyName)
        {
            TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings;
            TELRIVIA.MLV5.Common.Design.Data.Text oUpdateText = null;
            foreach (TELRIVIA.MLV5.Common.Design.Data.Text oText in SourceDatasOnlyText)
            {
                oPrinterFontSettings = oText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings;
                oUpdateText = TargetData.Clone() as TELRIVIA.MLV5.Common.Design.Data.Text;

                if (oPrinterFontSettings == null)
                {
                    oPrinterFontSettings = TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings.CreateDefaultDataInstance();
                }

                if (sPropertyName == "FontName")
                {
                    // After the name is set, SetPrinterFont is called on the text. When the
                    // current classification is multilingual or scalable, the font is also made
                    // proportional.
                    oPrinterFontSettings.FontName = oUpdateText.FontName;
                    oText.SetPrinterFont();

                    if (PrinterFontType == EnumMultiPrinterFontType.MultilingualFont || PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                    {
                        oPrinterFontSettings.IsProportional = true;
                    }
                }
                else if (sPropertyName == "FontHeight")
                {
                    // The numeric branches copy the target value unchanged, so the truncation
                    // already done by the setters carries over to every text.
                    oPrinterFontSettings.FontHeight = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).FontHeight;
                }
                else if (sPropertyName == "FontWidth")
                {
                    oPrinterFontSettings.FontWidth = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).FontWidth;
                }
                else if (sPropertyName == "FontOutlineHeight")
                {
                    oPrinterFontSettings.FontOutlineHeight = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).FontOutlineHeight;
                }
                else if (sPropertyName == "FontOutlineWidth")
                {
                    oPrinterFontSettings.FontOutlineWidth = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).FontOutlineWidth;
                }
                else if (sPropertyName == "IsBold")
                {
                    oPrinterFontSettings.IsBold = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsBold;
                }
                else if (sPropertyName == "IsSmoothing")
                {
                    oPrinterFontSettings.IsSmoothing = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsSmoothing;
                }
                else if (sPropertyName == "IsProportional")
                {
                    oPrinterFontSettings.IsProportional = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsProportional;
                }
                else if (sPropertyName == "IsVertical")
                {
                    oPrinterFontSettings.IsVertical = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsVertical;
                }
                else if (sPropertyName == "IsLineFeed")
                {
                    oPrinterFontSettings.IsLineFeed = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsLineFeed;
                }
                else if (sPropertyName == "IsItalic")
                {
                    oPrinterFontSettings.IsItalic = (oUpdateText.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings).IsItalic;
                }

            }
        }

        /// <summary>
        /// ターゲット情報を更新
        /// </summary>
        /// <param name="oList"></param>
        private void UpdateTargetFontSettingChanged(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList = null)
        {
            // Called without a list, it reads the current texts, as after a printer font name
            // change.
            if (oList == null)
            {
                oList = SourceDatasOnlyText.ToList();
            }

            // Merging happens only when every text shares the first text's font type; otherwise
            // only TargetFontType is notified again.
            if (!oList.Exists(vm => oList[0].FontType != vm.FontType))
            {
                // Fields are written directly rather than through the setters, so merging changes
                // only what the panel shows and never pushes values back into the texts.
                if (oList[0].FontType == TELRIVIA.MLV5.Common.Design.EnumFontType.Windows)
                {
                    TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings oTargetFont = oList[0].FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;
                    // Different Win32 family names across the texts leave the name blank (null).
                    if (oList.Exists(vm => oList[0].Win32FontName != vm.Win32FontName))
                    {
                        m_oWinFontName = null;
                    }
                    else
                    {
                        // Name parts come from the first text's Windows settings. If its settings
                        // are not Windows settings, the text's FontName is used with empty Win32
                        // names.
                        string sFontName = oList[0].FontName;
                        string sWin32FamilyName = string.Empty;
                        string sWin32FamilyNameCulture = string.Empty;
                        if (oTargetFont != null)
                        {
                            sFontName = oTargetFont.FontName;
                            sWin32FamilyName = oTargetFont.Win32FamilyName;
                            sWin32FamilyNameCulture = oTargetFont.Win32FamilyNameCulture;
                        }
                        m_oWinFontName = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetWin32FamilyName(sFontName, sWin32FamilyName, sWin32FamilyNameCulture);
                    }
                    NotifyPropertyChanged("WinFontName");

                    SourceDataMergeWinFontSize(oList);
                    SourceDataMergeWinFontParam(oList);
                }
                else if (oList[0].FontType == TELRIVIA.MLV5.Common.Design.EnumFontType.WindowsGDI)
                {
                    TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings oTargetFont = oList[0].FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings;

                    // The GDI name shown is the first text's FontName, or its GDI settings'
                    // FontName when available. It is blank when the Win32 names differ.
                    if (oList.Exists(vm => oList[0].Win32FontName != vm.Win32FontName))
                    {
                        m_oWinGDIFontName = null;
                    }
                    else
                    {

                        string sFontName = oList[0].FontName;

                        if (oTargetFont != null)
                        {
                            sFontName = oTargetFont.FontName;
                        }
                        m_oWinGDIFontName = sFontName;
                    }
                    NotifyPropertyChanged("WinGDIFontName");
                    SourceDataMergeWinFontGDISize(oList);
                    SourceDataMergeWinFontGDIParam(oList);
                }
                else
                {
                    // Printer fonts compare the Text FontName directly: matching names are shown,
                    // and differing ones leave the field null.
                    if (oList.Exists(vm => oList[0].FontName != vm.FontName))
                    {
                        m_oPrtFontName = null;
                    }
                    else
                    {
                        m_oPrtFontName = oList[0].FontName;
                    }
                    NotifyPropertyChanged("PrtFontName");

                    // Size merging depends on PrinterFontType; both callers refresh it through
                    // UpdatePrinterFontType before this method runs.
                    SourceDataMergePrtFontSize(oList);
                    SourceDataMergePrtFontParam(oList);
                }
            }

            NotifyPropertyChanged("TargetFontType");
        }

        /// <summary>
        /// Windowsフォント情報のマージ（Size）
        /// </summary>
        /// <param name="oList">Textオブジェクト一覧</param>
        private void SourceDataMergeWinFontSize(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList)
        {
            // Only texts with Windows settings take part. If none do, the height and width fields
            // keep their previous values.
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings> oWinFontList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings>();

            foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oList)
            {
                if (item.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings)
                {
                    oWinFontList.Add((TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings)item.FontTypeSettings);
                }
            }

            if (oWinFontList.Count == 0)
            {
                return;
            }
            // Heights 10, 10 and 12 give a mismatch, so the field becomes null; 10, 10, 10 give
            // 10.
            if (oWinFontList.Exists(vm => oWinFontList[0].FontHeight != vm.FontHeight))
            {
                m_oWinFontHeight = null;
            }
            else
            {
                m_oWinFontHeight = oWinFontList[0].FontHeight;
            }
            NotifyPropertyChanged("WinFontHeight");

            // Width is shown only when both the widths and the auto flags agree. When they do, the
            // common auto flag is also copied onto TargetData's settings.
            if (oWinFontList.Exists(vm => oWinFontList[0].FontWidth != vm.FontWidth))
            {
                m_oWinFontWidth = null;
                 
            }
            else if (oWinFontList.Exists(vm => oWinFontList[0].IsAutoFontWidth != vm.IsAutoFontWidth))
            {
                m_oWinFontWidth = null;
            }
            else
            {
                m_oWinFontWidth = oWinFontList[0].FontWidth;
                (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings).IsAutoFontWidth = oWinFontList[0].IsAutoFontWidth;
            }
            NotifyPropertyChanged("WinFontWidth");
        }


        /// <summary>
        /// Same merge as SourceDataMergeWinFontSize for texts with GDI settings, filling the GDI
        /// height and width fields.
        /// </summary>
        private void SourceDataMergeWinFontGDISize(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList)
        {
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings> oWinFontList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings>();

            foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oList)
            {
                if (item.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings)
                {
                    oWinFontList.Add((TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings)item.FontTypeSettings);
                }
            }

            if (oWinFontList.Count == 0)
            {
                return;
            }
            if (oWinFontList.Exists(vm => oWinFontList[0].FontHeight != vm.FontHeight))
            {
                m_oWinGDIFontHeight = null;
            }
            else
            {
                m_oWinGDIFontHeight = oWinFontList[0].FontHeight;
            }
            NotifyPropertyChanged("WinGDIFontHeight");

            if (oWinFontList.Exists(vm => oWinFontList[0].FontWidth != vm.FontWidth))
            {
                m_oWinGDIFontWidth = null;
            }
            else if (oWinFontList.Exists(vm => oWinFontList[0].IsAutoFontWidth != vm.IsAutoFontWidth))
            {
                m_oWinGDIFontWidth = null;
            }
            else
            {
                m_oWinGDIFontWidth = oWinFontList[0].FontWidth;
                (m_oTargetData.FontTypeSettings as TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings).IsAutoFontWidth = oWinFontList[0].IsAutoFontWidth;
            }
            NotifyPropertyChanged("WinGDIFontWidth");
        }
        /// <summary>
        /// プリンターフォント情報のマージ（Size）
        /// </summary>
        /// <param name="oList">Textオブジェクト一覧</param>
        private void SourceDataMergePrtFontSize(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oList)
        {
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings> oPrtFontList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings>();

            foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oList)
            {
                if (item.FontTypeSettings is TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings)
                {
                    oPrtFontList.Add((TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings)item.FontTypeSettings);
                }
            }

            if (oPrtFontList.Count == 0)
            {
                return;
            }
            // The classification picks which pair is merged: outline sizes for outline,
            // multilingual and scalable fonts, normal sizes for non-outline fonts, and nothing for
            // Other. Disagreement stores 0, so heights 24 and 32 give 0, which the setters ignore.
            if (PrinterFontType == EnumMultiPrinterFontType.OutlineFont)
            {
                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontOutlineHeight != vm.FontOutlineHeight))
                {
                    m_nOutlineFontHeight = default(decimal);
                }
                else
                {
                    m_nOutlineFontHeight = oPrtFontList[0].FontOutlineHeight;
                }
                NotifyPropertyChanged("FontOutlineHeight");

                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontOutlineWidth != vm.FontOutlineWidth))
                {
                    m_nOutlineFontWidth = default(decimal);
                }
                else
                {
                    m_nOutlineFontWidth = oPrtFontList[0].FontOutlineWidth;
                }
                NotifyPropertyChanged("FontOutlineWidth");
            }
            else if (PrinterFontType == EnumMultiPrinterFontType.NotOutlineFont)
            {
                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontHeight != vm.FontHeight))
                {
                    m_nPrtFontHeight = default(decimal);
                }
                else
                {
                    m_nPrtFontHeight = oPrtFontList[0].FontHeight;
                }
                NotifyPropertyChanged("PrtFontHeight");

                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontWidth != vm.FontWidth))
                {
                    m_nPrtFontWidth = default(decimal);
                }
                else
                {
                    m_nPrtFontWidth = oPrtFontList[0].FontWidth;
                }
                NotifyPropertyChanged("PrtFontWidth");
            }
            else if (PrinterFontType == EnumMultiPrinterFontType.MultilingualFont ||
                    PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
            {
                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontOutlineHeight != vm.FontOutlineHeight))
                {
                    m_nOutlineFontHeight = default(decimal);
                }
                else
                {
                    m_nOutlineFontHeight = oPrtFontList[0].FontOutlineHeight;
                }
                NotifyPropertyChanged("FontOutlineHeight");

                if (oPrtFontList.Exists(vm => oPrtFontList[0].FontOutlineWidth != vm.FontOutlineWidth))
                {
                    m_nOutlineFontWidth = default(decimal);
                }
                else
                {
                    m_nOutlineFontWidth = oPrtFontList[0].FontOutlineWidth;
                }
                NotifyPropertyChanged("FontOutlineWidth");
            }
        }

        /// <summary>
        /// windowsフォント情報のマージ（Param）
        /// </summary>
        /// <param name="oTextList">Textオブジェクト一覧</param>
        /// <returns></returns>
        private bool SourceDataMergeWinFontParam(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oTextList)
        {
            // Every text's settings are cast to Windows settings. An exception, such as a failed
            // cast, returns false, and flags merged before it keep their new values.
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings> oList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings>();
            try
            {
                foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oTextList)
                {
                    oList.Add((TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings)item.FontTypeSettings);
                }

                //Bold
                if (oList.Exists(vm => oList[0].IsBold != vm.IsBold))
                {
                    m_bIsWinBold = null;
                }
                else
                {
                    m_bIsWinBold = oList[0].IsBold;
                }
                NotifyPropertyChanged("IsWinBold");

                //Italic
                if (oList.Exists(vm => oList[0].IsItalic != vm.IsItalic))
                {
                    m_bIsWinItalic = null;
                }
                else
                {
                    m_bIsWinItalic = oList[0].IsItalic;
                } 
                NotifyPropertyChanged("IsWinItalic");

                //IsUnderLine
                if (oList.Exists(vm => oList[0].IsUnderLine != vm.IsUnderLine))
                {
                    m_bIsWinUnderline = null;
                }
                else
                {
                    m_bIsWinUnderline = oList[0].IsUnderLine;
                }
                NotifyPropertyChanged("IsWinUnderline");

                //IsVertical
                if (oList.Exists(vm => oList[0].IsVertical != vm.IsVertical))
                {
                    m_bIsWinVertical = null;
                }
                else
                {
                    m_bIsWinVertical = oList[0].IsVertical;
                }
                NotifyPropertyChanged("IsWinVertical");

                //IsLineFeed
                if (oList.Exists(vm => oList[0].IsLineFeed != vm.IsLineFeed))
                {
                    m_bIsWinLinefeed = null;
                }
                else
                {
                    m_bIsWinLinefeed = oList[0].IsLineFeed;
                }
                NotifyPropertyChanged("IsWinLinefeed");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// windowsフォント情報のマージ（Param）
        /// </summary>
        /// <param name="oTextList">Textオブジェクト一覧</param>
        /// <returns></returns>
        private bool SourceDataMergeWinFontGDIParam(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oTextList)
        {
            // GDI variant covering only underline and line feed, with the same cast and exception
            // rules.
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings> oList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings>();
            try
            {
                foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oTextList)
                {
                    oList.Add((TELRIVIA.MLV5.Common.Design.Data.WindowsFontGDISettings)item.FontTypeSettings);
                }

                //IsUnderLine
                if (oList.Exists(vm => oList[0].IsUnderLine != vm.IsUnderLine))
                {
                    m_bIsWinGDIUnderline = null;
                }
                else
                {
                    m_bIsWinGDIUnderline = oList[0].IsUnderLine;
                }
                NotifyPropertyChanged("IsWinGDIUnderline");

                //IsLineFeed
                if (oList.Exists(vm => oList[0].IsLineFeed != vm.IsLineFeed))
                {
                    m_bIsWinGDILinefeed = null;
                }
                else
                {
                    m_bIsWinGDILinefeed = oList[0].IsLineFeed;
                }
                NotifyPropertyChanged("IsWinGDILinefeed");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// printerフォント情報のマージ（Param）
        /// </summary>
        /// <param name="oTextList">Textオブジェクト一覧</param>
        /// <returns></returns>
        public bool SourceDataMergePrtFontParam(System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.Text> oTextList)
        {
            // Printer variant covering six flags, with the same cast and exception rules. Unlike
            // the other two, it is public.
            System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings> oList = new System.Collections.Generic.List<TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings>();

            try
            {
                foreach (TELRIVIA.MLV5.Common.Design.Data.Text item in oTextList)
                {
                    oList.Add((TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings)item.FontTypeSettings);
                }

                //Bold
                if (oList.Exists(vm => oList[0].IsBold != vm.IsBold))
                {
                    m_bIsPrtBold = null;
                }
                else
                {
                    m_bIsPrtBold = oList[0].IsBold;
                }
                NotifyPropertyChanged("IsPrtBold");

                //IsSmoothing
                if (oList.Exists(vm => oList[0].IsSmoothing != vm.IsSmoothing))
                {
                    m_bIsPrtSmoothing = null;
                }
                else
                {
                    m_bIsPrtSmoothing = oList[0].IsSmoothing;
                }
                NotifyPropertyChanged("IsPrtSmoothing");

                //IsProportional
                if (oList.Exists(vm => oList[0].IsProportional != vm.IsProportional))
                {
                    m_bIsPrtProportional = null;
                }
                else
                {
                    m_bIsPrtProportional = oList[0].IsProportional;
                }
                NotifyPropertyChanged("IsPrtProportional");

                //IsVertical
                if (oList.Exists(vm => oList[0].IsVertical != vm.IsVertical))
                {
                    m_bIsPrtVertical = null;
                }
                else
                {
                    m_bIsPrtVertical = oList[0].IsVertical;
                }

                NotifyPropertyChanged("IsPrtVertical");

                //IsLineFeed
                if (oList.Exists(vm => oList[0].IsLineFeed != vm.IsLineFeed))
                {
                    m_bIsPrtLineFeed = null;
                }
                else
                {
                    m_bIsPrtLineFeed = oList[0].IsLineFeed;
                }
                NotifyPropertyChanged("IsPrtLineFeed");

                //Italic
                if (oList.Exists(vm => oList[0].IsItalic != vm.IsItalic))
                {
                    m_bIsPrtItalic = null;
                }
                else
                {
                    m_bIsPrtItalic = oList[0].IsItalic;
                }
                NotifyPropertyChanged("IsPrtItalic");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// プロパティ通知
        /// </summary>
        /// <param name="sPropertyName"></param>
        private void NotifyPropertyChanged(string sPropertyName)
        {
            // Skips raising when nothing is subscribed. Property names are passed as plain
            // strings, so renaming a bound property means renaming its string in every call too.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion

    }
}
