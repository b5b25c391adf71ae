/*
 * Holds one text element of a label design and turns it into printable data. The text comes either
 * from fixed paste text or from a local or global variable, optionally wrapped in a prefix and
 * suffix. Font settings sit in one object field whose runtime type must match FontType: WPF
 * Windows, GDI Windows or printer font. Property setters raise change notifications, and
 * area-related setters also push sizes into the base shape and raise ShapeImageUpdated. For
 * printing, SetPrintTextData supplies the text, GetGraphicData renders it through TextShapeDrawing
 * into a byte array, and CreatePrintGraphicData and GetPrintGraphicData cache that array and hand
 * it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>文字クラス。
    /// </summary>
    [Serializable]
    public class Text : DesignObject
    {
        #region フィールド------------------------------------------------------------
        /// <summary>
        /// Selects the data source: Paste uses m_sPasteText and Variable uses m_oVariable with
        /// m_eVariableReference. DataString, DataReferenceType, DisplayText, CanEditText and
        /// CanFormOverLay all branch on it.
        /// </summary>
        private EnumDataType m_eDataType;
        private string m_sPasteText;
        /// <summary>
        /// Local or Global. Only meaningful together with m_oVariable; ImportVariable and
        /// ExportVariable flip it when a variable moves between scopes.
        /// </summary>
        private EnumVariableReference m_eVariableReference;
        private VariableNumber m_oVariable;
        /// <summary>
        /// The prefix and suffix are only used when the data type is Variable; HasVariableWithText
        /// ignores them for paste text.
        /// </summary>
        private string m_sVariablePrefix;
        private string m_sVariableSuffix;
        /// <summary>
        /// Must agree with the runtime type of m_oFontTypeSettings. The FontType setter changes
        /// only this enum, while ChangeFontType swaps both together.
        /// </summary>
        private EnumFontType m_eFontType;
        /// <summary>
        /// Typed as object so XML serialization can write one of three settings classes. Readers
        /// cast with "as" and mostly treat a mismatched type as empty or no-op.
        /// </summary>
        private object m_oFontTypeSettings;
        /// <summary>
        /// When true, the AreaSize values drive the base shape size (UpdateAreaShapeRect) and
        /// resize requests are clamped to the Max sizes (FitToAreaShapeSize).
        /// </summary>
        private bool m_bHasAreaDefinition;
        private int m_nAreaSizeHeight;
        private int m_nAreaSizeWidth;
        /// <summary>
        /// Upper bounds used only by FitToAreaShapeSize; the AreaSize setters themselves do not
        /// clamp against them.
        /// </summary>
        private int m_nMaxAreaSizeHeight;
        private int m_nMaxAreaSizeWidth;
        private EnumAreaVerticalAlignment m_eAreaVerticalAlignment;
        private EnumAreaHorizontalAlignment m_eAreaHorizontalAlignment;
        private EnumCharControl m_eCharControl;
        private EnumBorderLineType m_eBorderLineType;
        private int m_nBorderThickness;
        private bool m_bIsUseDataAsTags;
        /// <summary>
        /// Consulted with m_sCheckDigitType by GetCdStartStopLength, which returns 0 when this is
        /// null.
        /// </summary>
        private CdAutomaticSettings m_oCdAutomaticSettings;
        private EnumCheckDigitType m_sCheckDigitType;
        /// <summary>
        /// Persisted start and stop characters for NW7 and Code39 check digits. DisplayStartChar
        /// and DisplayStopChar convert them to and from enum values for the UI.
        /// </summary>
        private string m_sStartChar;
        private string m_sStopChar;
        /// <summary>
        /// Cached results of the last CreatePrintGraphicData call, read back unchanged by
        /// GetPrintGraphicData. ClearPrintGraphicData resets only the byte array; these sizes keep
        /// their last values.
        /// </summary>
        private int m_nPrintPixelWidth;
        private int m_nPrintPixelHeight;
        private int m_nPrintRealWidth;
        private int m_nPrintRealHeight;
        private double m_dPrintRealWidth;
        private double m_dPrintRealHeight;
        private byte[] m_nPrintGraphic;
        private ObjectColorSettings m_oForeGroundColor;
        private ObjectColorSettings m_oBackGroundColor;
        private ObjectColorSettings m_oLineColor;
        /// <summary>
        /// Both trace lists are filled as out parameters by TextShapeDrawing on every
        /// GetGraphicData call and nulled by ClearTraceData.
        /// </summary>
        private List<TextDrawingTraceData> m_oDrawingTraceData;
        /// <summary>
        /// Written as an out parameter by TextShapeDrawing during GetGraphicData; it reflects only
        /// the most recent rendering.
        /// </summary>
        private bool m_bIsWinFontCmpError;
        private List<BitmapSource> m_oDrawingBitmapTraceData;
        /// <summary>
        /// The text to print is kept out of binary serialization. It is set only through
        /// SetPrintTextData and read only when rendering in GetGraphicData.
        /// </summary>
        [NonSerialized]
        private string m_sPrintTextData;
        /// <summary>
        /// Starts empty rather than null and is reached only through the plain
        /// VariableLabelPrinterFontOptimizeData property, which raises no notification.
        /// </summary>
        private string m_sVariableLabelPrinterFontOptimizeData = string.Empty;
        #endregion --------------------------------------------------------------------

        #region コンストラクタ--------------------------------------------------------
        /// <summary>コンストラクタ。
        /// </summary>
        public Text()
        : base(EnumObjectType.Text)
        {
            // Every constructor funnels through a Constructor helper, so all fields get their
            // Const defaults before anything is overridden.
            Constructor();
        }

        /// <summary>コンストラクタ。
        /// </summary>
        public Text(bool bIsTelriviaPrinter, EnumDefaultWindowsFontType? eDefaultWindowsFontType)
        : base(EnumObjectType.Text)
        {
            // The printer flag and the optional default font type decide whether a GDI font
            // replaces the default WPF Windows font.
            Constructor(bIsTelriviaPrinter, eDefaultWindowsFontType);
        }

        /// <summary>コンストラクタ。
        /// </summary>
        public Text(string sName)
        : base(EnumObjectType.Text, sName)
        {
            // The name is passed to the base object; the Text-specific fields still get the same
            // defaults as the parameterless constructor.
            Constructor();
        }

        /// <summary>
        /// Builds a text from a character description. Position and rotation are copied, then one
        /// of three branches fills font settings: WPF Windows, GDI Windows, or printer font for
        /// every other font type.
        /// </summary>
        public Text(CharDescriptionFontSettings oCharDescriptionFontSettings, int X, int Y, EnumRotation Rotation)
        : base(EnumObjectType.Text)
        {
            Constructor();
            this.Rotation = Rotation;
            this.X = X;
            this.Y = Y;
            // Constructor() has already set FontType to Windows and created a WindowsFontSettings,
            // so for a Windows description this assignment raises no notification and the WPF
            // branch can fill the existing settings object in place.
            this.FontType = oCharDescriptionFontSettings.FontType;
            // WPF branch: copies family, culture, style, weight, stretch, Win32 family names,
            // size, decorations and pitch into the default WindowsFontSettings instance created by
            // Constructor().
            if (this.FontType == EnumFontType.Windows && !oCharDescriptionFontSettings.IsWindowsFontGDI)
            {
                WindowsFontSettings data = this.m_oFontTypeSettings as WindowsFontSettings;
                data.FontName = oCharDescriptionFontSettings.WindowsFontName;
                data.FontNameCaluture = oCharDescriptionFontSettings.WindowsFontNameCaluture;
                data.Style = oCharDescriptionFontSettings.WindowsStyle;
                data.Weight = oCharDescriptionFontSettings.WindowsWeight;
                data.Stretch = oCharDescriptionFontSettings.WindowsStretch;
                data.Win32FamilyName = oCharDescriptionFontSettings.Win32FamilyName;
                data.Win32FamilyNameCulture = oCharDescriptionFontSettings.Win32FamilyNameCulture;
                data.FontWidth = oCharDescriptionFontSettings.WindowsFontWidth;
                data.FontHeight = oCharDescriptionFontSettings.WindowsFontHeight;
                data.IsBold = oCharDescriptionFontSettings.IsWindowsFontBold;
                data.IsItalic = oCharDescriptionFontSettings.IsWindowsFontItalic;
                data.IsUnderLine = oCharDescriptionFontSettings.IsWindowsFontUnderLine;
                data.IsStrikethrough = oCharDescriptionFontSettings.IsWindowsFontStrikethrough;
                data.FixedPitch = oCharDescriptionFontSettings.FontCharPitch;
            }
            else if (this.FontType == EnumFontType.Windows && oCharDescriptionFontSettings.IsWindowsFontGDI)
            {
                // After Constructor() the settings are a WindowsFontSettings, so for a GDI
                // description this test passes and the object is replaced by a new GDI settings
                // instance.
                if (this.m_oFontTypeSettings is WindowsFontSettings)
                {
                    // Fills a fresh GDI settings object from the description's LOGFONT. The face
                    // name is used both as the display FontName and as LFFaceName.
                    WindowsFontGDISettings data = WindowsFontGDISettings.CreateDefaultDataInstance();
                    data.FontName = oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
                    data.FontNameCaluture = oCharDescriptionFontSettings.WindowsFontNameCaluture;
                    data.FontWidth = oCharDescriptionFontSettings.GetWindowsFontWidthFromLFWidth();
                    data.FontHeight =  oCharDescriptionFontSettings.GetWindowsFontHeightFromLFHeight();
                    data.IsBold = oCharDescriptionFontSettings.IsWindowsFontBold;
                    data.IsItalic = oCharDescriptionFontSettings.WindowsGDILogFont.lfItalic;
                    data.IsUnderLine = oCharDescriptionFontSettings.WindowsGDILogFont.lfUnderline;
                    data.IsStrikethrough = oCharDescriptionFontSettings.WindowsGDILogFont.lfStrikeOut;
                    data.LFHeight = (int)((FontService.ToDotGDI(data.FontHeight, true) + 0.5) * -1);
                    data.LFFaceName = oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
                    // The numeric LOGFONT members are narrowed to byte casts; the boolean italic,
                    // strike-out and underline flags go through Convert.ToByte, giving 0 or 1.
                    data.LFWeight = (int)oCharDescriptionFontSettings.WindowsGDILogFont.lfWeight;
                    data.LFCharSet = (byte)oCharDescriptionFontSettings.WindowsGDILogFont.lfCharSet;
                    data.LFClipPrecision = (byte)oCharDescriptionFontSettings.WindowsGDILogFont.lfClipPrecision;
                    data.LFOrientation = (byte)oCharDescriptionFontSettings.WindowsGDILogFont.lfOrientation;
                    data.LFOutPrecision = (byte)oCharDescriptionFontSettings.WindowsGDILogFont.lfOutPrecision;
                    data.LFPitchAndFamily = (byte)oCharDescriptionFontSettings.WindowsGDILogFont.lfPitchAndFamily;
                    data.LFWidth = oCharDescriptionFontSettings.WindowsGDILogFont.lfWidth;
                    data.LFItalic = Convert.ToByte(oCharDescriptionFontSettings.WindowsGDILogFont.lfItalic);
                    data.LFStrikeOut = Convert.ToByte(oCharDescriptionFontSettings.WindowsGDILogFont.lfStrikeOut);
                    data.LFUnderline = Convert.ToByte(oCharDescriptionFontSettings.WindowsGDILogFont.lfUnderline);
                    // The settings are replaced before FontType changes, so the notifications the
                    // FontType setter raises (FontName, PrintingMode) already see the GDI
                    // settings.
                    this.m_oFontTypeSettings = data;
                    this.FontType = EnumFontType.WindowsGDI;
                }
            }
            else
            {
                // Printer-font branch, reached for any description whose FontType is not Windows.
                // The new object is stored first and then filled through the local reference.
                PrinterFontSettings data = new PrinterFontSettings();
                this.m_oFontTypeSettings = data;
                data.FontName = oCharDescriptionFontSettings.PrinterFontName;
                data.FontWidth = oCharDescriptionFontSettings.PrinterFontWidth;
                data.FontHeight = oCharDescriptionFontSettings.PrinterFontHeight;
                data.FontOutlineWidth = oCharDescriptionFontSettings.PrinterFontOutlineWidth;
                data.FontOutlineHeight = oCharDescriptionFontSettings.PrinterFontOutlineHeight;
                data.IsBold = oCharDescriptionFontSettings.IsPrinterFontBold;
                data.IsSmoothing = oCharDescriptionFontSettings.IsPrinterFontSmoothing;
                data.IsProportional = oCharDescriptionFontSettings.IsPrinterFontProportional;
                // Maps the description's outline enum to the settings enum member by member. Any
                // value not listed leaves OutlineShape at whatever PrinterFontSettings starts
                // with.
                switch (oCharDescriptionFontSettings.PrinterFontOutlineShape)
                {
                    case EnumPrinterFontOutlineShape.Standard:
                    data.OutlineShape = EnumOutlineShape.Standard;
                    break;
                    case EnumPrinterFontOutlineShape.Reverse:
                    data.OutlineShape = EnumOutlineShape.Reverse;
                    break;
                    case EnumPrinterFontOutlineShape.Gray1:
                    data.OutlineShape = EnumOutlineShape.Gray1;
                    break;
                    case EnumPrinterFontOutlineShape.Gray2:
                    data.OutlineShape = EnumOutlineShape.Gray2;
                    break;
                    case EnumPrinterFontOutlineShape.Gray3:
                    data.OutlineShape = EnumOutlineShape.Gray3;
                    break;
                    case EnumPrinterFontOutlineShape.Shade:
                    data.OutlineShape = EnumOutlineShape.Shade;
                    break;
                    case EnumPrinterFontOutlineShape.Reverse_Shade:
                    data.OutlineShape = EnumOutlineShape.Reverse_Shade;
                    break;
                    case EnumPrinterFontOutlineShape.Mirror:
                    data.OutlineShape = EnumOutlineShape.Mirror;
                    break;
                    case EnumPrinterFontOutlineShape.Italic:
                    data.OutlineShape = EnumOutlineShape.Italic;
                    break;
                    case EnumPrinterFontOutlineShape.Reverse_Shade_Italic:
                    data.OutlineShape = EnumOutlineShape.Reverse_Shade_Italic;
                    break;
                }
                data.FixedPitch = oCharDescriptionFontSettings.FontCharPitch;
            }
        }

        /// <summary>
        /// Resets every persistent field to its Const default. The result is a fixed paste text
        /// with empty strings, a local variable reference, a default WPF Windows font, a 2x2 area
        /// with no area definition, and a black foreground on transparent background and line.
        /// </summary>
        private void Constructor()
        {
            // オブジェクトデータ
            this.m_eDataType = Const.DataType.Default;
            this.m_sPasteText = string.Empty;
            this.m_eVariableReference = Const.VariableReference.Default;
            this.m_oVariable = new VariableNumber();
            this.m_sVariablePrefix = string.Empty;
            this.m_sVariableSuffix = string.Empty;
            this.m_eFontType = Const.FontType.Default;
            // The colours are fixed rather than variable (IsVariable default false), with Variable
            // as the colour data type. Foreground is black; background and line are transparent.
            this.m_oForeGroundColor = new ObjectColorSettings(Colors.Black, Const.IsVariable.Default, EnumDataType.Variable);
            this.m_oBackGroundColor = new ObjectColorSettings(Colors.Transparent, Const.IsVariable.Default, EnumDataType.Variable);
            this.m_oLineColor = new ObjectColorSettings(Colors.Transparent, Const.IsVariable.Default, EnumDataType.Variable);
            // Matches Const.FontType.Default (Windows), keeping the invariant that the settings
            // type matches FontType from the start.
            this.m_oFontTypeSettings = WindowsFontSettings.CreateDefaultDataInstance();
            this.m_bHasAreaDefinition = Const.HasAreaDefinition.Default;
            this.m_nAreaSizeHeight = Const.AreaSizeHeight.Default;
            this.m_nAreaSizeWidth = Const.AreaSizeWidth.Default;
            this.m_nMaxAreaSizeHeight = Const.AreaSizeHeight.Default;
            this.m_nMaxAreaSizeWidth = Const.AreaSizeWidth.Default;
            this.m_eAreaVerticalAlignment = Const.AreaVerticalAlignment.Default;
            this.m_eAreaHorizontalAlignment = Const.AreaHorizontalAlignment.Default;
            this.m_eCharControl = Const.CharControl.Default;
            this.m_eBorderLineType = Const.BorderLineType.Default;
            this.m_nBorderThickness = Const.BorderThickness.Default;
            this.m_bIsUseDataAsTags = false;
            this.m_oCdAutomaticSettings = new CdAutomaticSettings();
            this.m_sStartChar = string.Empty;
            this.m_sStopChar = string.Empty;
            // New text objects are placed on the sheet by default.
            this.PlaceOnSheet = true;
        }

        /// <summary>
        /// Runs the default reset first, then replaces the font only for a Telrivia printer with a
        /// requested default type. Otherwise the WPF Windows default from Constructor() stays.
        /// </summary>
        private void Constructor(bool bIsTelriviaPrinter, EnumDefaultWindowsFontType? eDefaultWindowsFontType = null)
        {
            Constructor();
            if ((eDefaultWindowsFontType != null) && (bIsTelriviaPrinter) && (eDefaultWindowsFontType != null))
            {
                // WPF keeps a Windows font with fresh default settings; GDI switches to WindowsGDI
                // with default GDI settings. Any other value leaves the defaults untouched. Fields
                // are assigned directly, so no notification fires.
                switch (eDefaultWindowsFontType)
                {
                    case EnumDefaultWindowsFontType.WPF:
                    m_eFontType = EnumFontType.Windows;
                    m_oFontTypeSettings = WindowsFontSettings.CreateDefaultDataInstance();
                    break;
                    case EnumDefaultWindowsFontType.GDI:
                    m_eFontType = EnumFontType.WindowsGDI;
                    m_oFontTypeSettings = WindowsFontGDISettings.CreateDefaultDataInstance();
                    break;
                }
            }
        }
        #endregion --------------------------------------------------------------------

        #region プロパティ------------------------------------------------------------
        /// <summary>
        /// 形状イメージ更新通知イベント。
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ShapeImageUpdated;

        /// <summary>このオブジェクトが履歴出力時に設定値を出力可能であるか？
        /// </summary>
        [XmlIgnore()]
        public override bool IsVisibleHistorySaveSetting
        {
            // Text objects always allow their setting values to be written to the history output.
            get { return true; }
        }
        /// <summary>このオブジェクトがPos編集可能か？
        /// </summary>
        [XmlIgnore()]
        public override bool CanEditPos
        {
            get
            {
                return true;
            }
        }
        /// <summary>コンポーネント名を取得する。
        /// </summary>
        [XmlIgnore()]
        public override string NameString
        {
            // The display name comes from the design resource strings under a fixed key.
            get { return Manager.Design.GetBaseString("ObjectName.Text"); }
        }
        /// <summary>このオブジェクトを特定する文字列(フォント名)を取得する。
        /// </summary>
        [XmlIgnore()]
        public override string TypeString
        {
            // Any exception, including one from FontNameString or the resource lookup, yields an
            // empty string, so this getter does not throw.
            get { try { return Manager.Design.GetBaseString("ObjectType.Text", FontNameString); } catch { return string.Empty; } }
        }

        /// <summary>このオブジェクトが保持するデータを文字列で取得する。
        /// </summary>
        [XmlIgnore()]
        public override string DataString
        {
            get
            {
                // Paste text is formatted through GetDataStringForPaste. A Variable gives text
                // only when it is a valid local variable, and prefix and suffix are included when
                // either is non-empty. Global or invalid variables, and any other data type, give
                // an empty string.
                string sValue = string.Empty;

                switch (DataType)
                {
                    case EnumDataType.Paste:
                    sValue = GetDataStringForPaste(PasteText);
                    break;
                    case EnumDataType.Variable:
                    if (VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local)
                    {
                        if (VariableNumber.IsValid)
                        {
                            if (!HasVariableWithText)
                            {
                                sValue = GetDataStringForLocalVariable(VariableName);
                            }
                            else
                            {
                                sValue = GetDataStringForLocalVariableWithText(VariableName, VariablePrefix, VariableSuffix);
                            }
                        }
                    }
                    break;
                }
                return sValue;
            }
        }

        /// <summary>このオブジェクトが保持するデータ参照種別を取得する。
        /// </summary>
        [XmlIgnore()]
        public override EnumDataReferenceType DataReferenceType
        {
            // Paste always yields Other. Every other data type is classified by scope and
            // validity: Local or LocalInValid, Global or GlobalInValid.
            get
            {
                // 固定データの場合
                if (DataType == EnumDataType.Paste)
                {
                    return EnumDataReferenceType.Other;
                }

                // ローカル変数の場合
                if (VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local)
                {
                    if (VariableNumber.IsValid)
                    {
                        return EnumDataReferenceType.Local;
                    }
                    return EnumDataReferenceType.LocalInValid;
                }
                // グローバル変数の場合
                else
                {
                    if (VariableNumber.IsValid)
                    {
                        return EnumDataReferenceType.Global;
                    }
                    return EnumDataReferenceType.GlobalInValid;
                }
            }
        }

        /// <summary>グローバルデータ参照があるか？
        /// </summary>
        [XmlIgnore()]
        public override bool HasGlobalDataReference
        {
            get
            {
                // True when the text itself references a valid global variable or when the base
                // object reports one. Colour variables are not considered here, unlike in
                // HasGlobalInfoReference.
                if ((DataReferenceType == EnumDataReferenceType.Global) || (base.HasGlobalDataReference))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>グローバルインフォ参照があるか？
        /// </summary>
        [XmlIgnore()]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // Widens HasGlobalDataReference: a foreground, background or line colour that is
                // variable and globally referenced also counts. The branches are checked in order
                // and the first match wins.
                bool bValue = false;
                if ((DataReferenceType == EnumDataReferenceType.Global) || (base.HasGlobalInfoReference))
                {
                    bValue = true;
                }
                else if (ForeGroundColor.IsVariable && (ForeGroundColor.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global))
                {
                    bValue = true;
                }
                else if (BackGroundColor.IsVariable && (BackGroundColor.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global))
                {
                    bValue = true;
                }
                else if (LineColor.IsVariable && (LineColor.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global))
                {
                    bValue = true;
                }
                return bValue;
            }
        }

        /// <summary>文字列型(固定/可変データ)を取得/設定する。
        /// </summary>
        public EnumDataType DataType
        {
            get { return this.m_eDataType; }
            // Like most setters here, it only stores and notifies when the value actually changes,
            // so re-assigning the same value is a silent no-op.
            set { if (value != this.m_eDataType) { this.m_eDataType = value; this.NotifyPropertyChanged("DataType"); } }
        }

        /// <summary>固定データ文字列を取得/設定する。
        /// </summary>
        public string PasteText
        {
            get { return this.m_sPasteText; }
            set
            {
                if (value != this.m_sPasteText)
                {
                    this.m_sPasteText = value;
                    this.NotifyPropertyChanged("PasteText");
                    // Changing the paste text also raises ShapeImageUpdated, because the drawn
                    // image depends on the text. The other data fields only notify.
                    UpdateAreaShapeImage();
                }
            }
        }

        /// <summary>変数参照種別(ローカル/グローバル)を取得/設定する。
        /// </summary>
        public EnumVariableReference VariableReference
        {
            get { return this.m_eVariableReference; }
            set { if (value != this.m_eVariableReference) { this.m_eVariableReference = value; this.NotifyPropertyChanged("VariableReference"); } }
        }

        /// <summary>変数番号を取得/設定する。
        /// </summary>
        public VariableNumber VariableNumber
        {
            get { return this.m_oVariable; }
            // Raises VariableNumber, then raises the dependent VariableName with
            // m_bCanShowPropertyChanged cleared and restores it. The same bracket is used for
            // every derived-property notification in this class.
            set { if (value != this.m_oVariable) { this.m_oVariable = value; NotifyPropertyChanged("VariableNumber"); m_bCanShowPropertyChanged = false; NotifyPropertyChanged("VariableName"); m_bCanShowPropertyChanged = true; } }
        }

        /// <summary>変数名を取得する。
        /// </summary>
        [XmlIgnore()]
        public string VariableName
        {
            get
            {
                string sName = null;
                // The name is whatever Manager.Variable writes to the out parameter. This property
                // keeps no copy, so it follows later renames.
                Manager.Variable.GetVariableName(VariableNumber, out sName);
                return sName;
            }
        }
        
        /// <summary>変数名(種別含む)を取得する。
        /// </summary>
        [XmlIgnore()]
        public string VariableNameWithType
        {
            get
            {
                // Empty for paste text even if a variable number is stored, so the UI only shows a
                // variable name when the variable is actually the source.
                if (this.DataType == EnumDataType.Variable)
                {
                    return GetVariableNameWithType(this.VariableReference, VariableNumber);
                }
                return string.Empty;
            }
        }

        /// <summary>変数にテキスト情報があるか？を取得する。
        /// </summary>
        [XmlIgnore()]
        public bool HasVariableWithText
        {
            get
            {
                // Prefix and suffix count only for variable data. Example: Variable with prefix
                // "No." and empty suffix gives true; the same values with Paste give false.
                if (this.DataType != EnumDataType.Variable)
                {
                    return false;
                }
                return (!LibString.IsEmpty(this.VariablePrefix) || !LibString.IsEmpty(this.VariableSuffix));
            }
        }

        /// <summary>可変文字列の接頭文字を取得/設定する。
        /// </summary>
        public string VariablePrefix
        {
            get { return m_sVariablePrefix; }
            set { if (value != m_sVariablePrefix) { m_sVariablePrefix = value; NotifyPropertyChanged("VariablePrefix"); } }
        }

        /// <summary>可変文字列の接尾文字を取得/設定する。
        /// </summary>
        public string VariableSuffix
        {
            get { return m_sVariableSuffix; }
            set { if (value != m_sVariableSuffix) { m_sVariableSuffix = value; NotifyPropertyChanged("VariableSuffix"); } }
        }

        /// <summary>フォントタイプを取得/設定する。
        /// </summary>
        public EnumFontType FontType
        {
            get { return this.m_eFontType; }
            // Only the enum changes; the settings object is left as it is. Callers that switch
            // font kinds should use ChangeFontType, which also replaces FontTypeSettings.
            set { if (value != this.m_eFontType) { this.m_eFontType = value; NotifyPropertyChanged("FontType"); m_bCanShowPropertyChanged = false; NotifyPropertyChanged("FontName"); NotifyPropertyChanged("PrintingMode"); m_bCanShowPropertyChanged = true;} }
        }

        /// <summary>フォントタイプ依存設定値を取得/設定する。
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(WindowsFontSettings))]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(WindowsFontGDISettings), ElementName = "WindowsFontGDICompatibilitySettings")]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(PrinterFontSettings))]
        public object FontTypeSettings
        {
            // The XmlElement attributes let the serializer choose the element by runtime type; GDI
            // settings are written under the WindowsFontGDICompatibilitySettings element name. The
            // setter also refreshes FontName.
            get { return m_oFontTypeSettings; }
            set { if (value != m_oFontTypeSettings) { m_oFontTypeSettings = value; NotifyPropertyChanged("FontTypeSettings"); m_bCanShowPropertyChanged = false; NotifyPropertyChanged("FontName"); m_bCanShowPropertyChanged = true; } }
        }

        /// <summary>フォント名を取得する。
        /// </summary>
        [XmlIgnore()]
        public string FontName
        {
            get
            {
                string sValue = string.Empty;
                // Reads the name from the settings class that matches FontType. A mismatched or
                // null settings object gives an empty string rather than an exception.
                switch (FontType)
                {
                    case EnumFontType.Windows:
                    WindowsFontSettings oWF = this.FontTypeSettings as WindowsFontSettings;
                    if (oWF != null)
                    {
                        sValue = oWF.FontName;
                    }
                    break;
                    case EnumFontType.Printer:
                    PrinterFontSettings oPF = this.FontTypeSettings as PrinterFontSettings;
                    if (oPF != null)
                    {
                        sValue = oPF.FontName;
                    }
                    break;
                    case EnumFontType.WindowsGDI:
                    WindowsFontGDISettings oWG = this.FontTypeSettings as WindowsFontGDISettings;
                    if (oWG != null)
                    {
                        sValue = oWG.FontName;
                    }
                    break;
                }
                return sValue;
            }
        }

        /// <summary>フォント名の文字列表現を取得する。
        /// </summary>
        [XmlIgnore()]
        public string FontNameString
        {
            // Uses the design manager's current printer info. A failed lookup, for example a
            // printer font model not in that printer's list, is swallowed and gives an empty
            // string.
            get { try { return GetFontNameString(Manager.Design.PrinterInfo); } catch { return string.Empty; } }
        }

        /// <summary>領域定義を保持しているか取得/設定する。
        /// </summary>
        public bool HasAreaDefinition
        {
            get { return this.m_bHasAreaDefinition; }
            // Turning the definition on copies AreaSizeWidth and AreaSizeHeight into the base
            // shape; turning it off leaves the shape size as it is. Either way the image-update
            // event is raised.
            set
            {
                if (value != this.m_bHasAreaDefinition)
                {
                    this.m_bHasAreaDefinition = value;
                    NotifyPropertyChanged("HasAreaDefinition");
                    UpdateAreaShapeRect();
                    UpdateAreaShapeImage();
                }
            }
        }

        /// <summary>領域サイズ高さを取得/設定する。
        /// </summary>
        public int AreaSizeHeight
        {
            get { return m_nAreaSizeHeight; }
            set
            {
                if (value != m_nAreaSizeHeight)
                {
                    // No clamping against MaxAreaSizeHeight or Const.AreaSizeHeight.Min happens
                    // here; only FitToAreaShapeSize caps requests coming from the shape side.
                    m_nAreaSizeHeight = value;
                    NotifyPropertyChanged("AreaSizeHeight");
                    UpdateAreaShapeRect();
                    UpdateAreaShapeImage();
                }
            }
        }

        /// <summary>領域サイズ幅を取得/設定する。
        /// </summary>
        public int AreaSizeWidth
        {
            get { return m_nAreaSizeWidth; }
            set
            {
                if (value != m_nAreaSizeWidth)
                {
                    // Mirrors AreaSizeHeight: with an area definition the new width goes straight
                    // into the base shape, then ShapeImageUpdated is raised.
                    m_nAreaSizeWidth = value;
                    NotifyPropertyChanged("AreaSizeWidth");
                    UpdateAreaShapeRect();
                    UpdateAreaShapeImage();
                }
            }
        }

        /// <summary>領域サイズ(高さ)の最大値を取得/設定する。
        /// </summary>
        public int MaxAreaSizeHeight
        {
            // Changing a maximum only notifies. The current AreaSize is not re-clamped until the
            // next FitToAreaShapeSize call.
            get { return m_nMaxAreaSizeHeight; }
            set
            {
                if (value != m_nMaxAreaSizeHeight)
                {
                    m_nMaxAreaSizeHeight = value;
                    NotifyPropertyChanged("MaxAreaSizeHeight");
                }
            }
        }

        /// <summary>領域サイズ(幅)の最大値を取得/設定する。
        /// </summary>
        public int MaxAreaSizeWidth
        {
            get { return m_nMaxAreaSizeWidth; }
            set
            {
                if (value != m_nMaxAreaSizeWidth)
                {
                    m_nMaxAreaSizeWidth = value;
                    NotifyPropertyChanged("MaxAreaSizeWidth");
                }
            }
        }

        /// <summary>領域垂直位置を取得/設定する。
        /// </summary>
        public EnumAreaVerticalAlignment AreaVerticalAlignment
        {
            get { return m_eAreaVerticalAlignment; }
            // Alignment values only notify. UpdateAlignGlyphSettings may reset an Even value to
            // Top here.
            set { if (value != m_eAreaVerticalAlignment) { m_eAreaVerticalAlignment = value; NotifyPropertyChanged("AreaVerticalAlignment"); } }
        }

        /// <summary>領域水平位置を取得/設定する。
        /// </summary>
        public EnumAreaHorizontalAlignment AreaHorizontalAlignment
        {
            get { return m_eAreaHorizontalAlignment; }
            set { if (value != m_eAreaHorizontalAlignment) { m_eAreaHorizontalAlignment = value; NotifyPropertyChanged("AreaHorizontalAlignment"); } }
        }

        /// <summary>キャラクタコントロールを取得/設定する。
        /// </summary>
        public EnumCharControl CharControl
        {
            get { return this.m_eCharControl; }
            set { if (value != this.m_eCharControl) { this.m_eCharControl = value; this.NotifyPropertyChanged("CharControl"); } }
        }

        /// <summary>ボーダー線タイプを取得/設定する。
        /// </summary>
        public EnumBorderLineType BorderLineType
        {
            get { return m_eBorderLineType; }
            set { if (value != this.m_eBorderLineType) { this.m_eBorderLineType = value; this.NotifyPropertyChanged("BorderLineType"); } }
        }

        /// <summary>ボーダー線の太さを取得/設定する。
        /// </summary>
        public int BorderThickness
        {
            get { return m_nBorderThickness; }
            set { if (value != this.m_nBorderThickness) { this.m_nBorderThickness = value; this.NotifyPropertyChanged("BorderThickness"); } }
        }

        /// <summary>ボーダー線の最大値を取得する。
        /// </summary>
        [XmlIgnore()]
        public int BorderThicknessMax
        {
            // Half the smaller area side, using integer division. Example: a 7 by 12 area gives
            // Math.Min(7, 12) / 2 = 3.
            get { return Math.Min(AreaSizeHeight, AreaSizeWidth) / 2; }
        }

        /// <summary>
        /// Stored flag; GetUseDataAsTags reports it only while the font type is Windows.
        /// </summary>
        public bool IsUseDataAsTags
        {
            get { return m_bIsUseDataAsTags; }
            set { if (value != m_bIsUseDataAsTags) { m_bIsUseDataAsTags = value; NotifyPropertyChanged("IsUseDataAsTags"); } }
        }

        /// <summary>自動チェックディジット設定を取得/設定する。
        /// </summary>
        public CdAutomaticSettings CdAutomaticSettings
        {
            get { return m_oCdAutomaticSettings; }
            // The reference is replaced as a whole. Clone copies the object through its own Clone
            // instead of sharing it.
            set { if (value != m_oCdAutomaticSettings) { m_oCdAutomaticSettings = value; NotifyPropertyChanged("CdAutomaticSettings"); } }
        }

        /// <summary>チェックディジット種別を取得/設定する。
        /// </summary>
        public EnumCheckDigitType CheckDigitType
        {
            get { return this.m_sCheckDigitType; }
            set { if (value != this.m_sCheckDigitType) { this.m_sCheckDigitType = value; this.NotifyPropertyChanged("CheckDigitType"); } }
        }

        /// <summary>開始文字を取得/設定する。
        /// </summary>
        public string StartChar
        {
            get { return m_sStartChar; }
            set
            {
                if (value != this.m_sStartChar)
                {
                    // Stores the raw string and refreshes DisplayStartChar, the enum view of the
                    // same value, under the suppressed-display bracket.
                    m_sStartChar = value;
                    NotifyPropertyChanged("StartChar");
                    m_bCanShowPropertyChanged = false;
                    NotifyPropertyChanged("DisplayStartChar");
                    m_bCanShowPropertyChanged = true;
                }
            }
        }

        /// <summary>停止文字を取得/設定する。
        /// </summary>
        public string StopChar
        {
            get { return m_sStopChar; }
            set
            {
                if (value != this.m_sStopChar)
                {
                    // Same pattern as StartChar: the raw string is the persisted value and
                    // DisplayStopChar is refreshed as a derived property.
                    m_sStopChar = value;
                    NotifyPropertyChanged("StopChar");
                    m_bCanShowPropertyChanged = false;
                    NotifyPropertyChanged("DisplayStopChar");
                    m_bCanShowPropertyChanged = true;
                }
            }
        }

        /// <summary>開始文字(表示用)を取得/設定する。
        /// </summary>
        [XmlIgnore()]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStartCharForNW7))]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStartCharForCode39))]
        public object DisplayStartChar
        {
            // Resolves the stored string in two steps: first as an NW7 enum member name, then as a
            // Code39 enum display string. An empty or unmatched StartChar gives null.
            get
            {
                if (Enum.GetNames(typeof(EnumStartCharForNW7)).Contains(StartChar))
                {
                    return Enum.Parse(typeof(EnumStartCharForNW7), StartChar);
                }
                object oObj = DisplayStringAttributeDesign.GetEnumValue(typeof(EnumStartCharForCode39), StartChar);
                if (oObj != null)
                {
                    return oObj;
                }
                return null;
            }
            // The reverse mapping. Null clears the string, an NW7 value is stored by member name,
            // and a Code39 value is stored by its display string. Any other type leaves StartChar
            // unchanged but still raises the notification.
            set
            {
                if (value == null)
                {
                    StartChar = string.Empty;
                }
                else if (value is EnumStartCharForNW7)
                {
                    StartChar = value.ToString();
                }
                else if (value is EnumStartCharForCode39)
                {
                    StartChar = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumStartCharForCode39), value);
                }
                NotifyPropertyChanged("DisplayStartChar");
            }
        }

        /// <summary>停止文字(表示用)を取得/設定する。
        /// </summary>
        [XmlIgnore()]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStopCharForNW7))]
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStopCharForCode39))]
        public object DisplayStopChar
        {
            get
            {
                if (Enum.GetNames(typeof(EnumStartCharForNW7)).Contains(StopChar))
                {
                    return Enum.Parse(typeof(EnumStopCharForNW7), StopChar);
                }
                // Code39 stop characters are looked up by display string, the same form the setter
                // stores, so a value written through the setter reads back as the same enum value.
                object oObj = DisplayStringAttributeDesign.GetEnumValue(typeof(EnumStopCharForCode39), StopChar);
                if (oObj != null)
                {
                    return oObj;
                }
                return null;
            }
            set
            {
                // Same mapping as the DisplayStartChar setter, writing StopChar. The StopChar
                // setter raises its own notifications before this one.
                if (value == null)
                {
                    StopChar = string.Empty;
                }
                else if (value is EnumStopCharForNW7)
                {
                    StopChar = value.ToString();
                }
                else if (value is EnumStopCharForCode39)
                {
                    StopChar = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumStopCharForCode39), value);
                }
                NotifyPropertyChanged("DisplayStopChar");
            }
        }

        /// <summary>前景色(色情報)を取得/設定する。
        /// </summary>
        public ObjectColorSettings ForeGroundColor
        {
            get { return m_oForeGroundColor; }
            set { if (value != m_oForeGroundColor) { m_oForeGroundColor = value; NotifyPropertyChanged("ForeGroundColor"); } }
        }

        /// <summary>背景色(色情報)を取得/設定する。
        /// </summary>
        public ObjectColorSettings BackGroundColor
        {
            get { return m_oBackGroundColor; }
            set { if (value != m_oBackGroundColor) { m_oBackGroundColor = value; NotifyPropertyChanged("BackGroundColor"); } }
        }

        /// <summary>線色(色情報)を取得/設定する。
        /// </summary>
        public ObjectColorSettings LineColor
        {
            get { return m_oLineColor; }
            set { if (value != m_oLineColor) { m_oLineColor = value; NotifyPropertyChanged("LineColor"); } }
        }

        /// <summary>このオブジェクトが簡易設定を使用可能か取得する。
        /// </summary>
        [XmlIgnore()]
        public override bool CanCompactSetting
        {
            get { return true; }
        }

        /// <summary>このオブジェクトが基本機能をもっているか取得する。
        /// </summary>
        [XmlIgnore()]
        public override bool CanBasicSetting
        {
            get { return true; }
        }

        /// <summary>テキスト編集可能か？を取得する。
        /// </summary>
        [XmlIgnore()]
        public bool CanEditText
        {
            // Only fixed paste text is edited directly; variable text comes from the variable.
            get { return this.DataType == EnumDataType.Paste; }
        }

        /// <summary>部品配置枠に表示する文字を取得する。
        /// </summary>
        [XmlIgnore()]
        public string DisplayText
        {
            get
            {
                // Builds the text shown in the placement frame as start char, then paste text,
                // then stop char. Example: StartChar "A", PasteText "123", StopChar "B" gives
                // "A123B". For variable data only "AB" is shown.
                StringBuilder oBuilder = new StringBuilder();
                oBuilder.Append(this.StartChar);
                switch (this.DataType)
                {
                    case EnumDataType.Paste:
                    oBuilder.Append(this.PasteText);
                    break;
                    case EnumDataType.Variable:
                    break;
                }
                oBuilder.Append(this.StopChar);
                return oBuilder.ToString();
            }
        }

        /// <summary>領域の幅を取得する。
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeWidth
        {
            // Reading goes to the base shape. Writing goes through FitToAreaShapeSize with the
            // current other dimension, so an area definition clamps the request and stores it in
            // AreaSizeWidth.
            get { return base.AreaShapeWidth; }
            set { FitToAreaShapeSize(value, AreaShapeHeight); }
        }

        /// <summary>領域の高さを取得する。
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeHeight
        {
            get { return base.AreaShapeHeight; }
            // Same routing as AreaShapeWidth, keeping the current width.
            set { FitToAreaShapeSize(AreaShapeWidth, value); }
        }

        /// <summary>領域のサイズを取得する。
        /// </summary>
        [XmlIgnore()]
        public override IntSize AreaShapeSize
        {
            get { return base.AreaShapeSize; }
            // Both dimensions pass through FitToAreaShapeSize in one call.
            set { FitToAreaShapeSize(value.Width, value.Height); }
        }

        /// <summary>領域のサイズを取得する。
        /// </summary>
        [XmlIgnore()]
        public override IntRect AreaShapeRect
        {
            get { return base.AreaShapeRect; }
            // The location is applied before the size, so the clamped size is applied at the new
            // position.
            set { Location = value.Location; FitToAreaShapeSize(value.Width, value.Height); }
        }

        /// <summary>Windowsフォントの異常を取得する。
        /// </summary>
        [XmlIgnore()]
        public override bool IsWindowsFontError
        {
            get
            {
                // WPF fonts are in error when the name is empty or the family cannot supply the
                // stored weight, stretch and style. Printer fonts, and settings of a mismatched
                // type, never report an error here.
                if (FontType == EnumFontType.Windows)
                {
                    WindowsFontSettings oWindowsFont = this.FontTypeSettings as WindowsFontSettings;
                    if (oWindowsFont != null)
                    {
                        if (string.IsNullOrEmpty(oWindowsFont.FontName))
                        {
                            return true;
                        }
                        if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(oWindowsFont.FontName, oWindowsFont.Weight, oWindowsFont.Stretch, oWindowsFont.Style))
                        {
                            return true;
                        }
                    }
                }
                else if (FontType == EnumFontType.WindowsGDI)
                {
                    // GDI fonts are in error when the name or LOGFONT face is blank, or when the
                    // face is neither an installed font nor a known locale font name. If no font
                    // data instance is available, the installation check is skipped.
                    WindowsFontGDISettings oWindowsFont = this.FontTypeSettings as WindowsFontGDISettings;
                    if (oWindowsFont != null)
                    {
                        if (string.IsNullOrEmpty(oWindowsFont.FontName))
                        {
                            return true;
                        }
                        if (string.IsNullOrWhiteSpace(oWindowsFont.LFFaceName))
                        {
                            return true;
                        }
                        WindowsFontGDIFontData oFontData = WindowsFontGDIFontData.GetInstance();
                        if (oFontData != null)
                        {
                            // インストール済みフォントでない場合
                            if (!oFontData.IsInstallFontData(oWindowsFont.LFFaceName))
                            {
                                // ロケールフォントかどうかをチェック
                                if (!FontService.IsExistLocaleFontName(oWindowsFont.LFFaceName))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>オーバーレイ可能かを取得する。
        /// </summary>
        [XmlIgnore()]
        public override bool CanFormOverLay
        {
            get
            {
                // Only fixed text with print mode Print can go into a form overlay, since variable
                // text changes per label.
                if (this.DataType != EnumDataType.Paste) { return false; }
                if (this.PrintMode != EnumPrintMode.Print) { return false; }
                return true;
            }
        }

        /// <summary>Win32フォント名を取得する。
        /// </summary>
        [XmlIgnore()]
        public string Win32FontName
        {
            get
            {
                // Printer fonts have no Win32 name. WPF fonts report their Win32 family. Every
                // remaining case is read as GDI settings, where the face name doubles as the Win32
                // name.
                if (FontType == EnumFontType.Printer)
                {
                    return string.Empty;
                }
                if (FontType == EnumFontType.Windows)
                {
                    WindowsFontSettings oSettings = this.FontTypeSettings as WindowsFontSettings;
                    if (oSettings == null)
                    {
                        return string.Empty;
                    }
                    return oSettings.Win32FamilyName;
                }
                WindowsFontGDISettings oGDISettings = this.FontTypeSettings as WindowsFontGDISettings;
                if (oGDISettings == null)
                {
                    return string.Empty;
                }
                return oGDISettings.FontName;
            }
        }

        /// <summary>描画トレースデータを取得する。
        /// </summary>
        [XmlIgnore()]
        public List<TextDrawingTraceData> DrawingTraceData
        {
            get
            {
                return m_oDrawingTraceData;
            }
        }

        /// <summary>WINフォント無効警告が発生するか。
        /// </summary>
        [XmlIgnore()]
        public bool IsWinFontCmpError
        {
            get
            {
                return m_bIsWinFontCmpError;
            }
        }

        /// <summary>描画トレースビットマップを取得する。
        /// </summary>
        [XmlIgnore()]
        public List<BitmapSource> DrawingBitmapTraceData
        {
            get
            {
                return m_oDrawingBitmapTraceData;
            }
        }

        /// <summary>
        /// Plain storage with no change notification and excluded from XML; it starts as an empty
        /// string from the field initializer.
        /// </summary>
        [XmlIgnore()]
        public string VariableLabelPrinterFontOptimizeData { get { return m_sVariableLabelPrinterFontOptimizeData; } set { m_sVariableLabelPrinterFontOptimizeData = value; } }
        #endregion --------------------------------------------------------------------

        #region パブリックメソッド----------------------------------------------------
        /// <summary>このオブジェクトを複製したインスタンスを取得する。
        /// </summary>
        public override object Clone()
        {
            // The base clone is completed by copying each Text field. Value fields go through the
            // setters, so the clone may raise notifications and ShapeImageUpdated while it is
            // built. Reference fields get their own Clone copies, assigned to the fields directly
            // with no notification.
            Text oClone = (Text)base.Clone();

            oClone.DataType = this.DataType;
            oClone.PasteText = this.PasteText;
            oClone.VariableReference = this.VariableReference;
            if (this.VariableNumber != null)
            {
                // The variable number is copied so that later edits to the clone's variable do not
                // touch this object's variable.
                oClone.m_oVariable = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                oClone.m_oVariable = null;
            }
            oClone.VariablePrefix = this.VariablePrefix;
            oClone.VariableSuffix = this.VariableSuffix;

            // FontType is set through its setter while the settings are still those of the base
            // clone; the matching settings copy follows right after.
            oClone.FontType = this.FontType;
            // Each settings class is cloned as its own type. An unknown or null settings object
            // leaves the clone with null settings.
            if (this.FontTypeSettings is WindowsFontSettings)
            {
                oClone.m_oFontTypeSettings = (this.FontTypeSettings as WindowsFontSettings).Clone() as WindowsFontSettings;
            }
            else if (this.FontTypeSettings is PrinterFontSettings)
            {
                oClone.m_oFontTypeSettings = (this.FontTypeSettings as PrinterFontSettings).Clone() as PrinterFontSettings;
            }
            else if (this.FontTypeSettings is WindowsFontGDISettings)
            {
                oClone.m_oFontTypeSettings = (this.FontTypeSettings as WindowsFontGDISettings).Clone() as WindowsFontGDISettings;
            }
            else
            {
                oClone.m_oFontTypeSettings = null;
            }

            // HasAreaDefinition is copied before the sizes, so the later AreaSize setters also
            // push the copied size into the clone's base shape when the definition is on.
            oClone.HasAreaDefinition = this.HasAreaDefinition;
            oClone.MaxAreaSizeHeight = this.MaxAreaSizeHeight;
            oClone.MaxAreaSizeWidth = this.MaxAreaSizeWidth;
            oClone.AreaSizeHeight = this.AreaSizeHeight;
            oClone.AreaSizeWidth = this.AreaSizeWidth;
            oClone.AreaVerticalAlignment = this.AreaVerticalAlignment;
            oClone.AreaHorizontalAlignment = this.AreaHorizontalAlignment;
            oClone.CharControl = this.CharControl;
            oClone.BorderLineType = this.BorderLineType;
            oClone.BorderThickness = this.BorderThickness;
            oClone.IsUseDataAsTags = this.IsUseDataAsTags;
            // The check-digit settings and all three colour settings are deep-copied the same way,
            // with null kept as null.
            if (this.CdAutomaticSettings != null)
            {
                oClone.m_oCdAutomaticSettings = this.CdAutomaticSettings.Clone() as CdAutomaticSettings;
            }
            else
            {
                oClone.m_oCdAutomaticSettings = null;
            }
            oClone.CheckDigitType = this.CheckDigitType;
            oClone.StartChar = this.StartChar;
            oClone.StopChar = this.StopChar;
            if (this.ForeGroundColor != null)
            {
                oClone.m_oForeGroundColor = this.ForeGroundColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oClone.m_oForeGroundColor = null;
            }
            if (this.BackGroundColor != null)
            {
                oClone.m_oBackGroundColor = this.BackGroundColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oClone.m_oBackGroundColor = null;
            }
            if (this.LineColor != null)
            {
                oClone.m_oLineColor = this.LineColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oClone.m_oLineColor = null;
            }
            return oClone;
        }

        /// <summary>DPMを交換された時の処理を実行する。
        /// </summary>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // Base geometry is converted first, then the font settings of the current font type
            // scale themselves. A settings object of a mismatched type is skipped.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);
            switch (FontType)
            {
                case EnumFontType.Windows:
                {
                    WindowsFontSettings data = this.FontTypeSettings as WindowsFontSettings;
                    if (data != null)
                    {
                        //データ更新
                        data.ExchangeDpm(nOldDpm, nNewDpm);
                    }
                }
                break;
                case EnumFontType.Printer:
                {
                    PrinterFontSettings data = this.FontTypeSettings as PrinterFontSettings;
                    if (data != null)
                    {
                        data.ExchangeDpm(nOldDpm, nNewDpm);
                    }
                }
                break;
                case EnumFontType.WindowsGDI:
                {
                    WindowsFontGDISettings data = this.FontTypeSettings as WindowsFontGDISettings;
                    if (data != null)
                    {
                        //データ更新
                        data.ExchangeDpm(nOldDpm, nNewDpm);
                    }
                }
                break;
            }
            // The area size and border thickness are scaled through the setters, so with an area
            // definition the base shape is resized and ShapeImageUpdated fires.
            this.AreaSizeHeight = Library.ExchangeDpm(this.AreaSizeHeight, nOldDpm, nNewDpm);
            this.AreaSizeWidth = Library.ExchangeDpm(this.AreaSizeWidth, nOldDpm, nNewDpm);
            this.BorderThickness = Library.ExchangeDpm(this.BorderThickness, nOldDpm, nNewDpm);
        }

        /// <summary>グローバル変数をローカル変数に置換する。
        /// </summary>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // Redirects every reference to the given global variable onto the local one: first the
            // text's own variable, then each colour whose data type is Variable. Each match
            // receives its own clone of the local number.
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            // The text variable is matched by scope and number only; DataType is not checked here,
            // so a stored number is converted even for paste text.
            if (this.VariableReference == EnumVariableReference.Global)
            {
                if (this.VariableNumber.Equals(oGlobalVariableNumber))
                {
                    this.VariableReference = EnumVariableReference.Local;
                    this.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
            // Colours are converted only when they exist, are variable-driven and global, and
            // their number equals the imported one.
            if ((this.m_oForeGroundColor != null) && (this.m_oForeGroundColor.DataType == EnumDataType.Variable) && (this.m_oForeGroundColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.m_oForeGroundColor.VariableNumber != null) && (this.m_oForeGroundColor.VariableNumber.Equals(oGlobalVariableNumber)))
                {
                    this.m_oForeGroundColor.VariableReference = EnumVariableReference.Local;
                    this.m_oForeGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
            if ((this.m_oBackGroundColor != null) && (this.m_oBackGroundColor.DataType == EnumDataType.Variable) && (this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.m_oBackGroundColor.VariableNumber != null) && (this.m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber)))
                {
                    this.m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
                    this.m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
            if ((this.m_oLineColor != null) && (this.m_oLineColor.DataType == EnumDataType.Variable) && (this.m_oLineColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.m_oLineColor.VariableNumber != null) && (this.m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber)))
                {
                    this.m_oLineColor.VariableReference = EnumVariableReference.Local;
                    this.m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
        }

        /// <summary>ローカル変数をグローバル変数に置換する。
        /// </summary>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // Reverse of ImportVariable: matching local references become global. The given global
            // number instance itself is stored, not a clone as in ImportVariable.
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            if (this.VariableReference == EnumVariableReference.Local)
            {
                if (this.VariableNumber.Equals(oLocalVariableNumber))
                {
                    this.VariableReference = EnumVariableReference.Global;
                    this.VariableNumber = oGlobalVariableNumber;
                }
            }
            // Colour references are converted under the same null, data type and scope checks as
            // the import, mirrored to Local.
            if ((this.m_oForeGroundColor != null) && (this.m_oForeGroundColor.DataType == EnumDataType.Variable) && (this.m_oForeGroundColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.m_oForeGroundColor.VariableNumber != null) && (this.m_oForeGroundColor.VariableNumber.Equals(oLocalVariableNumber)))
                {
                    this.m_oForeGroundColor.VariableReference = EnumVariableReference.Global;
                    this.m_oForeGroundColor.VariableNumber = oGlobalVariableNumber;
                }
            }
            if ((this.m_oBackGroundColor != null) && (this.m_oBackGroundColor.DataType == EnumDataType.Variable) && (this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.m_oBackGroundColor.VariableNumber != null) && (this.m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber)))
                {
                    this.m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
                    this.m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
                }
            }
            if ((this.m_oLineColor != null) && (this.m_oLineColor.DataType == EnumDataType.Variable) && (this.m_oLineColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.m_oLineColor.VariableNumber != null) && (this.m_oLineColor.VariableNumber.Equals(oLocalVariableNumber)))
                {
                    this.m_oLineColor.VariableReference = EnumVariableReference.Global;
                    this.m_oLineColor.VariableNumber = oGlobalVariableNumber;
                }
            }
        }

        /// <summary>このオブジェクトが保持するグローバル変数番号を取得する。
        /// </summary>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // Appends to the base list. The text variable and each colour variable are added only
            // when they are Variable data, global, non-null and valid, so the same number can
            // appear more than once.
            List<VariableNumber> oList = base.GetGlobalVariableNumbers();

            if ((this.DataType == EnumDataType.Variable) && (this.VariableReference == EnumVariableReference.Global))
            {
                if ((this.VariableNumber != null) && this.VariableNumber.IsValid)
                {
                    oList.Add(this.VariableNumber);
                }
            }
            if ((this.ForeGroundColor != null) && (this.ForeGroundColor.DataType == EnumDataType.Variable) && (this.ForeGroundColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.ForeGroundColor.VariableNumber != null) && this.ForeGroundColor.VariableNumber.IsValid)
                {
                    oList.Add(this.ForeGroundColor.VariableNumber);
                }
            }
            if ((this.BackGroundColor != null) && (this.BackGroundColor.DataType == EnumDataType.Variable) && (this.BackGroundColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.BackGroundColor.VariableNumber != null) && this.BackGroundColor.VariableNumber.IsValid)
                {
                    oList.Add(this.BackGroundColor.VariableNumber);
                }
            }
            if ((this.LineColor != null) && (this.LineColor.DataType == EnumDataType.Variable) && (this.LineColor.VariableReference == EnumVariableReference.Global))
            {
                if ((this.LineColor.VariableNumber != null) && this.LineColor.VariableNumber.IsValid)
                {
                    oList.Add(this.LineColor.VariableNumber);
                }
            }
            return oList;
        }

        /// <summary>このオブジェクトが保持するローカル変数番号を取得する。
        /// </summary>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // Same collection rules as GetGlobalVariableNumbers, restricted to local references.
            List<VariableNumber> oList = base.GetLocalVariableNumbers();

            if ((this.DataType == EnumDataType.Variable) && (this.VariableReference == EnumVariableReference.Local))
            {
                if ((this.VariableNumber != null) && this.VariableNumber.IsValid)
                {
                    oList.Add(this.VariableNumber);
                }
            }
            if ((this.ForeGroundColor != null) && (this.ForeGroundColor.DataType == EnumDataType.Variable) && (this.ForeGroundColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.ForeGroundColor.VariableNumber != null) && this.ForeGroundColor.VariableNumber.IsValid)
                {
                    oList.Add(this.ForeGroundColor.VariableNumber);
                }
            }
            if ((this.BackGroundColor != null) && (this.BackGroundColor.DataType == EnumDataType.Variable) && (this.BackGroundColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.BackGroundColor.VariableNumber != null) && this.BackGroundColor.VariableNumber.IsValid)
                {
                    oList.Add(this.BackGroundColor.VariableNumber);
                }
            }
            if ((this.LineColor != null) && (this.LineColor.DataType == EnumDataType.Variable) && (this.LineColor.VariableReference == EnumVariableReference.Local))
            {
                if ((this.LineColor.VariableNumber != null) && this.LineColor.VariableNumber.IsValid)
                {
                    oList.Add(this.LineColor.VariableNumber);
                }
            }
            return oList;
        }

        /// <summary>このオブジェクトが保持する可変文字列の接頭文字/接尾文字を取得する。
        /// </summary>
        public override bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix)
        {
            // The base call fills the out values first. They are overwritten, and true returned,
            // only when this text uses a variable with a prefix or suffix; otherwise the base
            // values stay and false is returned.
            base.GetVariableWithText(out sVariablePrefix, out sVariableSuffix);
            if (this.HasVariableWithText)
            {
                sVariablePrefix = this.VariablePrefix;
                sVariableSuffix = this.VariableSuffix;
                return true;
            }
            return false;
        }

        /// <summary>データ参照情報を更新する。
        /// </summary>
        public override void VariableChanged()
        {
            // After variables change, a local reference to a variable the manager no longer has is
            // reset to Number 0. Global references are left alone. Then the variable-related
            // properties and DataString are re-notified.
            base.VariableChanged();
            if (this.VariableReference == EnumVariableReference.Local)
            {
                if (!Manager.Variable.HasVariable(this.VariableNumber))
                {
                    this.VariableNumber.Number = 0;
                }
            }
            this.NotifyPropertyChanged("VariableNumber"); m_bCanShowPropertyChanged = false; NotifyPropertyChanged("VariableName"); NotifyPropertyChanged("VariableReference"); NotifyPropertyChanged("DataString"); m_bCanShowPropertyChanged = true; 
        }

        /// <summary>IsWindowsFontErrorがTrueの場合使われているフォントを有効なフォントに変更する。
        /// </summary>
        public override void WindowsFontRecovery()
        {
            // Acts only when IsWindowsFontError is true; printer fonts never reach the replacement
            // code. The font is replaced with an available one while bold and italic are kept.
            if (this.IsWindowsFontError == false)
            {
                return;
            }
            if (this.m_oFontTypeSettings is WindowsFontSettings)
            {
                bool bFind = false;
                WindowsFontSettings oTextFont = this.m_oFontTypeSettings as WindowsFontSettings;
                // PUD帳票フォント系名称が選択された場合
                if (oTextFont != null && !string.IsNullOrEmpty(oTextFont.FontName) &&
                    string.IsNullOrEmpty(oTextFont.Win32FamilyName) && WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oTextFont.FontName))
                {
                    TypeFaceItem oTypeFaceItem = null;
                    if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(oTextFont.IsBold, oTextFont.IsItalic, out oTypeFaceItem))
                    {
                        oTextFont.SetFont(oTypeFaceItem.FontFamilyName, oTypeFaceItem.FontFamilyNameCulture, oTypeFaceItem.FontStyle, oTypeFaceItem.FontWeight, oTypeFaceItem.FontStretch, oTypeFaceItem.Win32FamilyName, oTypeFaceItem.Win32FamilyNameCulture, false);
                        bFind = true;
                    }
                }
                if (bFind == true)
                {
                    return;
                }
                // General fallback: the design typeface's Win32 family, matched to the current
                // bold and italic, is applied to the WPF settings.
                if (oTextFont != null)
                {
                    WindowsFontTypeFaces oTypeFaces = WindowsFontTypeFaces.GetInstance();
                    TypeFaceItem oTypeFaceDesign = oTypeFaces.DesignTypeface;
                    TypeFaceItem oTypeFaceItem = oTypeFaces.GetTypeFaceFromWin32Family(oTypeFaceDesign.Win32FamilyName, oTextFont.IsBold, oTextFont.IsItalic, false);
                    oTextFont.SetFont(oTypeFaceItem.FontFamilyName, oTypeFaceItem.FontFamilyNameCulture, oTypeFaceItem.FontStyle, oTypeFaceItem.FontWeight, oTypeFaceItem.FontStretch, oTypeFaceItem.Win32FamilyName, oTypeFaceItem.Win32FamilyNameCulture, true);
                }
            }
            else if (this.m_oFontTypeSettings is WindowsFontGDISettings)
            {
                // GDI fonts use the same design typeface fallback, and LFFaceName is set to the
                // new family name so the LOGFONT face matches.
                WindowsFontGDISettings oTextFont = this.m_oFontTypeSettings as WindowsFontGDISettings;
                if (oTextFont != null)
                {
                    WindowsFontTypeFaces oTypeFaces = WindowsFontTypeFaces.GetInstance();
                    TypeFaceItem oTypeFaceDesign = oTypeFaces.DesignTypeface;
                    TypeFaceItem oTypeFaceItem = oTypeFaces.GetTypeFaceFromWin32Family(oTypeFaceDesign.Win32FamilyName, oTextFont.IsBold, oTextFont.IsItalic, false);
                    oTextFont.SetFont(oTypeFaceItem.FontFamilyName, oTypeFaceItem.FontFamilyNameCulture, oTypeFaceItem.FontStyle, oTypeFaceItem.FontWeight);
                    oTextFont.LFFaceName = oTypeFaceItem.FontFamilyName;
                }
            }
        }

        /// <summary>印字方式を取得する。
        /// </summary>
        /// <param name="oPrinterInfo"></param>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // Printer fonts are sent as printer commands; both Windows font types are rendered as
            // graphics.
            if (m_eFontType == EnumFontType.Printer) return EnumPrintingMode.Command;
            return EnumPrintingMode.Graphic;
        }

        /// <summary>指定文字列の末尾改行文字を削除する。
        /// </summary>
        /// <param name="sValue"></param>
        public string TrimEndLineBreak(string sValue)
        {
            // Removes at most one trailing line break, because nDelCount is 1 and each later check
            // needs nDel below it. Null or empty input comes back unchanged.
            string sText = sValue;
            int nDelCount = 1; // 連続した改行を何回分削除するか。
            int nDel = 0;

            // CRLF is tested first, so a Windows line break is removed as one unit. Example:
            // "AB\r\n\r\n" becomes "AB\r\n". Removing from LastIndexOf cuts exactly the matching
            // suffix, because the string ends with it.
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r\n"))
            {
                sText = sText.Remove(sText.LastIndexOf("\r\n"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r\n") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\r\n"));
                nDel++;
            }
            // Reached only when no CRLF was removed. A lone LF or CR at the end is removed, so
            // "AB\n" and "AB\r" both become "AB".
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\n") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\n"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\r"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r\n") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\r\n"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\n") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\n"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\r"));
                nDel++;
            }
            if ((!string.IsNullOrEmpty(sText)) && sText.EndsWith("\r\n") && nDel < nDelCount)
            {
                sText = sText.Remove(sText.LastIndexOf("\r\n"));
                nDel++;
            }
            return sText;
        }

        /// <summary>グラフィックデータ情報を取得する。
        /// </summary>
        /// <param name="bDebugSaveFile"></param>
        /// <param name="oPrinter"></param>
        /// <param name="nPixelWidth"></param>
        /// <param name="nPixelHeight"></param>
        /// <param name="nRealWidth"></param>
        /// <param name="nRealHeight"></param>
        /// <param name="dRealWidth"></param>
        /// <param name="dRealHeight"></param>
        /// <param name="bSkipBrushMode"></param>
        public byte[] GetGraphicData(bool bDebugSaveFile, Printer.Printer oPrinter, out int nPixelWidth, out int nPixelHeight, out int nRealWidth, out int nRealHeight, out double dRealWidth, out double dRealHeight, bool bSkipBrushMode = false)
        {
            // Renders m_sPrintTextData through TextShapeDrawing and returns monochrome data plus
            // its pixel and real sizes. SetPrintTextData must be called first, since the rendering
            // reads that field.
            double nDrawingRealWidth = 0;
            double nDrawingRealHeight = 0;

            // 印刷色をColor型として変換
            Color oForeColor;
            // PrintColor selects the foreground: light gray, gray or dark gray as opaque colours,
            // and black for any other value. The background passed to the renderer is always
            // white.
            switch (PrintColor)
            {
                case EnumPrintColor.LightGray:
                    oForeColor = Color.FromArgb(255, 192, 192, 192);
                    break;
                case EnumPrintColor.Gray:
                    oForeColor = Color.FromArgb(255, 128, 128, 128);
                    break;
                case EnumPrintColor.DarkGray:
                    oForeColor = Color.FromArgb(255, 64, 64, 64);
                    break;
                default:
                    oForeColor = Colors.Black;
                    break;
            }
            // Trace data is collected when either output trace or the WinFont log is on. The log
            // flag and drawing count are passed separately.
            bool bIsPickOutTraceData = (IsOutputTrace || IsOutputWinFontLog);
            bool bIsPickOutWinFontLog = IsOutputWinFontLog;
            int nWinFontLogDrawingNumOfTimes = WinFontLogDrawingNumOfTimes;
            Brush oTextBrush = null;
            BitmapSource oTextBitmapSource = null;
            // Brush mode renders to a Brush and lets the base CreateGraphicDataCore convert it.
            // Skip-brush mode renders to a BitmapSource that is packed into bytes below. Both
            // calls overwrite the trace fields and m_bIsWinFontCmpError.
            if (!bSkipBrushMode)
            {
                oTextBrush = TextShapeDrawing.GetBrush(this, oPrinter, m_sPrintTextData, out nDrawingRealWidth, out nDrawingRealHeight, oForeColor, Colors.White, bIsPickOutTraceData, out m_oDrawingTraceData, out m_oDrawingBitmapTraceData, bIsPickOutWinFontLog, nWinFontLogDrawingNumOfTimes, true, out m_bIsWinFontCmpError);
            }
            else
            {
                oTextBitmapSource = TextShapeDrawing.GetBitmapSource(this, oPrinter, m_sPrintTextData, out nDrawingRealWidth, out nDrawingRealHeight, oForeColor, Colors.White, bIsPickOutTraceData, out m_oDrawingTraceData, out m_oDrawingBitmapTraceData, bIsPickOutWinFontLog, nWinFontLogDrawingNumOfTimes, true, out m_bIsWinFontCmpError);
            }
            // The fractional real size is returned unchanged, and integer copies are rounded half
            // away from zero. Example: 12.5 gives 13 and 12.4 gives 12.
            dRealWidth = nDrawingRealWidth;
            dRealHeight = nDrawingRealHeight;
            nRealWidth = (int)Math.Round(nDrawingRealWidth, 0, MidpointRounding.AwayFromZero);
            nRealHeight = (int)Math.Round(nDrawingRealHeight, 0, MidpointRounding.AwayFromZero);
            if (!bSkipBrushMode)
            {
                // In brush mode the pixel width and height come from CreateGraphicDataCore, not
                // from the rounding below.
                return CreateGraphicDataCore(oTextBrush, EnumConvertMethod.Simple, bDebugSaveFile, nDrawingRealWidth, nDrawingRealHeight, out nPixelWidth, out nPixelHeight);
            }

            // Pixel sizes are rounded up to whole pixels and then to a multiple of 8. Example:
            // 37.2 becomes 38, and 38 % 8 = 6 adds 2, giving 40.
            nPixelWidth = (int)Math.Ceiling(nDrawingRealWidth);
            if (nPixelWidth % 8 != 0)
            {
                nPixelWidth = nPixelWidth + (8 - (nPixelWidth % 8));
            }
            nPixelHeight = (int)Math.Ceiling(nDrawingRealHeight);
            if (nPixelHeight % 8 != 0)
            {
                nPixelHeight = nPixelHeight + (8 - (nPixelHeight % 8));
            }

            // The stride assumes one bit per pixel, rounded up to whole bytes. Example: a
            // 37-pixel-wide bitmap gives (37 + 7) / 8 = 5 bytes per row.
            int nStride = (oTextBitmapSource.PixelWidth + 7) / 8;
            // The row count is rounded up to a multiple of 8 through this divide-by-8 value.
            // Example: 21 rows give (21 + 7) / 8 = 3, which is 24 rows of buffer.
            int nTempPixelHeight = (oTextBitmapSource.PixelHeight + 7) / 8;
            // For the 37x21 case the buffer holds 5 * 3 * 8 = 120 bytes. CopyPixels fills the
            // first 105, and the remaining 15 padding bytes stay zero because the inversion loop
            // stops at 105.
            byte[] nNewArr = new byte[nStride * nTempPixelHeight * 8];
            int nNewStride = nStride;
            oTextBitmapSource.CopyPixels(nNewArr, nNewStride, 0);
            // The inversion count is stride*height, which covers all copied data.
            // Example: 37x21 gives 5*21 = 105 bytes.
            int nLength = nStride * oTextBitmapSource.PixelHeight;
            for (int i = 0; i < nLength; i++)
            {
                // ビットを反転
                nNewArr[i] = (byte)~nNewArr[i];
            }
            return nNewArr;
        }

        /// <summary>グラフィックデータを作成して、キャッシュする。
        /// </summary>
        /// <param name="oPrinter"></param>
        /// <param name="bSkipBrushMode"></param>
        public void CreatePrintGraphicData(Printer.Printer oPrinter, bool bSkipBrushMode)
        {
            // Renders once and stores the bytes and all six size values in fields, so
            // GetPrintGraphicData can return them without rendering again. Call SetPrintTextData
            // before this.
            m_nPrintGraphic = GetGraphicData(false, oPrinter, out m_nPrintPixelWidth, out m_nPrintPixelHeight, out m_nPrintRealWidth, out m_nPrintRealHeight, out m_dPrintRealWidth, out m_dPrintRealHeight, bSkipBrushMode);
        }

        /// <summary>キャッシュしたグラフィックデータを取得する。
        /// </summary>
        /// <param name="nPixelWidth"></param>
        /// <param name="nPixelHeight"></param>
        /// <param name="nRealWidth"></param>
        /// <param name="nRealHeight"></param>
        /// <param name="dRealWidth"></param>
        /// <param name="dRealHeight"></param>
        public byte[] GetPrintGraphicData(out int nPixelWidth, out int nPixelHeight, out int nRealWidth, out int nRealHeight, out double dRealWidth, out double dRealHeight)
        {
            // Returns the cached values as they are. Before any CreatePrintGraphicData call the
            // array is null and the sizes are zero.
            nPixelWidth = m_nPrintPixelWidth;
            nPixelHeight = m_nPrintPixelHeight;
            nRealWidth = m_nPrintRealWidth;
            nRealHeight = m_nPrintRealHeight;
            dRealWidth = m_dPrintRealWidth;
            dRealHeight = m_dPrintRealHeight;
            return m_nPrintGraphic;
        }

        /// <summary>キャッシュしたグラフィックデータを破棄する。
        /// </summary>
        public void ClearPrintGraphicData()
        {
            // Only the byte array is dropped; the cached sizes remain until the next
            // CreatePrintGraphicData.
            m_nPrintGraphic = null;
        }

        /// <summary>描画トレースデータをクリアする。
        /// </summary>
        public override void ClearTraceData()
        {
            // Clears the base trace data and both trace lists filled by the last rendering.
            base.ClearTraceData();
            m_oDrawingTraceData = null;
            m_oDrawingBitmapTraceData = null;
        }

        /// <summary>開始/停止文字が設定可能か。
        /// </summary>
        public bool CanStartStop()
        {
            // Start and stop characters apply only to the CODABAR NW7 check-digit variants and
            // CODE39 MOD43. No check digit, or any other type, gives false.
            if (this.CheckDigitType != EnumCheckDigitType.None)
            {
                if (this.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DR ||
                    this.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DSR ||
                    this.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DR ||
                    this.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DSR ||
                    this.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_MOD16 ||
                    this.CheckDigitType == EnumCheckDigitType.CODE39_MOD43)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>チェックディジット(開始/停止)文字列の長さを取得する。
        /// </summary>
        public int GetCdStartStopLength(Encoding oEncoding)
        {
            // Returns 0 without a check-digit type or without automatic settings. Otherwise it
            // counts one unit for the check digit, plus the encoded byte counts of non-empty start
            // and stop characters when CanStartStop allows them. Example: CODE39_MOD43 with "A"
            // and "B" in a single-byte encoding gives 1 + 1 + 1 = 3.
            if (this.CheckDigitType == EnumCheckDigitType.None || this.CdAutomaticSettings == null)
            {
                return 0;
            }
            int nLen = 1;
            if (this.CanStartStop())
            {
                if (!string.IsNullOrEmpty(this.StartChar))
                {
                    nLen += oEncoding.GetByteCount(this.StartChar);
                }
                if (!string.IsNullOrEmpty(this.StopChar))
                {
                    nLen += oEncoding.GetByteCount(this.StopChar);
                }
            }
            return nLen;
        }

        /// <summary>文字や記号以外の制御文字がセットされているか確認する。
        /// </summary>
        public bool IsLineFeed()
        {
            // Reads the flag from the settings class that matches FontType. Every type other than
            // Windows and Printer is read as GDI settings.
            if (this.FontType == EnumFontType.Windows)
            {
                return (this.FontTypeSettings as WindowsFontSettings).IsLineFeed;
            }
            else if (this.FontType == EnumFontType.Printer)
            {
                return (this.FontTypeSettings as PrinterFontSettings).IsLineFeed;
            }
            return (this.FontTypeSettings as WindowsFontGDISettings).IsLineFeed;
        }

        /// <summary>フォントタイプを変更する。
        /// </summary>
        public void ChangeFontType(EnumFontType eFontType)
        {
            // Unlike the FontType setter, this always installs fresh default settings for the new
            // type, discarding the old font settings. It notifies even when the type does not
            // change.
            m_eFontType = eFontType;
            if (eFontType == EnumFontType.Windows)
            {
                m_oFontTypeSettings = WindowsFontSettings.CreateDefaultDataInstance();
            }
            else if (eFontType == EnumFontType.Printer)
            {
                m_oFontTypeSettings = PrinterFontSettings.CreateDefaultDataInstance();
            }
            else
            {
                m_oFontTypeSettings = WindowsFontGDISettings.CreateDefaultDataInstance();
            }
            NotifyPropertyChanged("FontType");
            NotifyPropertyChanged("FontTypeSettings");
            NotifyPropertyChanged("PrintColor");
            // PrintColor is re-notified along with the font properties; FontName and PrintingMode
            // are derived values and go through the suppressed-display bracket.
            m_bCanShowPropertyChanged = false; NotifyPropertyChanged("FontName"); NotifyPropertyChanged("PrintingMode"); m_bCanShowPropertyChanged = true;
        }

        /// <summary>フォントタイプを変更する。
        /// </summary>
        /// <param name="eFontType">変更するフォント種別。</param>
        /// <param name="oOldText">変更前の文字オブジェクト。</param>
        /// <param name="oLog">ログ。</param>
        /// <param name="lstFontNotFound">見つからなかったフォント名。</param>
        public void ChangeFontType(EnumFontType eFontType, Text oOldText, ref List<string> oLog, ref List<string> lstFontNotFound)
        {
            // Works from a clone of the old text, so the conversion reads a stable snapshot even
            // when oOldText is this object. Log lines and missing font names are appended to the
            // caller's lists.
            Text oFromText = (Text)oOldText.Clone();
            m_eFontType = eFontType;

            // Windows target: settings are rebuilt and converted only when the source was not
            // already Windows. Otherwise the current settings object is kept as it is.
            if (eFontType == EnumFontType.Windows)
            {
                if (oFromText.FontType != EnumFontType.Windows)
                {
                    m_oFontTypeSettings = WindowsFontSettings.CreateDefaultDataInstance();
                    if (this.FontTypeSettings is WindowsFontSettings)
                    {
                        WindowsFontSettings oTemp = this.FontTypeSettings as WindowsFontSettings;
                        Library.ConvetGDItoWPFFontSetting(false, true, Manager.GetString, oFromText, ref oTemp, ref oLog, ref lstFontNotFound);
                    }
                }
            }
            else if (eFontType == EnumFontType.Printer)
            {
                // A printer target always gets default printer settings; nothing is converted from
                // the source font.
                m_oFontTypeSettings = PrinterFontSettings.CreateDefaultDataInstance();
            }
            else if (eFontType == EnumFontType.WindowsGDI)
            {
                // GDI target: default GDI settings are converted from the snapshot when the source
                // was not GDI, and the area definition is turned off, which also raises the shape
                // image update.
                if (oFromText.FontType != EnumFontType.WindowsGDI)
                {
                    m_oFontTypeSettings = WindowsFontGDISettings.CreateDefaultDataInstance();
                    if (this.FontTypeSettings is WindowsFontGDISettings)
                    {
                        WindowsFontGDISettings oNewDataSettings = this.FontTypeSettings as WindowsFontGDISettings;
                        Library.ConvetWPFtoGDIFontSetting(false, true, Manager.GetString, oFromText, ref oNewDataSettings, ref oLog, ref lstFontNotFound);
                        this.HasAreaDefinition = false;
                    }
                }
            }
            NotifyPropertyChanged("FontType");
            NotifyPropertyChanged("FontTypeSettings");
            NotifyPropertyChanged("PrintColor");
            m_bCanShowPropertyChanged = false; NotifyPropertyChanged("FontName"); NotifyPropertyChanged("PrintingMode"); m_bCanShowPropertyChanged = true;
        }

        /// <summary>フォント名の文字列表現を取得する。
        /// </summary>
        /// <param name="PrinterInfo"></param>
        public string GetFontNameString(PrinterInfo PrinterInfo)
        {
            // WPF fonts give the Win32 family name in the current UI culture, and GDI fonts give
            // their face name. Printer fonts are looked up by model in the printer's font list,
            // where First throws when nothing matches. An unknown font type throws
            // InvalidOperationException.
            string sModel;
            switch (FontType)
            {
                case EnumFontType.Windows:
                return (FontTypeSettings as WindowsFontSettings).GetWin32FamilyCurrentUICultureName();
                case EnumFontType.Printer:
                PrinterFontSettings data = FontTypeSettings as PrinterFontSettings;
                sModel = data.FontName;
                return PrinterInfo.Fonts.Where<Font>(delegate(Font oItem) { return oItem.FontBasic.Model.Equals(sModel); }).First().ToString();
                case EnumFontType.WindowsGDI:
                return (FontTypeSettings as WindowsFontGDISettings).FontName;
                default:
                throw new InvalidOperationException();
            }
        }

        /// <summary>Windowsフォントの設定情報を設定する。
        /// </summary>
        public void SetWindowsFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, bool bUpdateBoldItalic = true)
        {
            // Only applies to WPF Windows settings. Printer or GDI font types, or a settings
            // object of another type, make this a no-op. On success Win32FontName is re-notified.
            if (this.FontType == EnumFontType.Printer)
            {
                return;
            }
            if (this.FontType == EnumFontType.WindowsGDI)
            {
                return;
            }
             WindowsFontSettings data = this.FontTypeSettings as WindowsFontSettings;
             if (data == null)
             {
                 return;
             }
             data.SetFont(sFontName, sFontNameCulture, oStyle, nWeight, nStretch, sWin32FamilyName, sWin32FamilyNameCulture, bUpdateBoldItalic);
             NotifyPropertyChanged("Win32FontName");
        }

        public void SetWindowsFontGDI(string sFontName, string sFontNameCulture, System.Windows.FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, ref GDI32.LOGFONT logfont, bool bUpdateBoldItalic = true)
        {
            // Only applies to GDI settings. The LOGFONT character set, precisions, pitch and
            // family, quality, escapement and orientation are stored first, then name, style and
            // weight are set.
            if (this.FontType == EnumFontType.Printer)
            {
                return;
            }
            if (this.FontType == EnumFontType.Windows)
            {
                return;
            }
            WindowsFontGDISettings data = this.FontTypeSettings as WindowsFontGDISettings;
            if (data == null)
            {
                return;
            }
            data.ChangeNameLogFont(sFontName, (byte)logfont.lfCharSet, (byte)logfont.lfClipPrecision, (byte)logfont.lfOutPrecision, (byte)logfont.lfPitchAndFamily, (byte)logfont.lfQuality, logfont.lfEscapement, logfont.lfOrientation);
            data.SetFont(sFontName, sFontNameCulture, oStyle, nWeight);
        }

        /// <summary>Printerフォント情報を変更時の設定。
        /// </summary>
        public void SetPrinterFont()
        {
            // Printer font changes need no data update here. For printer fonts it only raises the
            // PrinterFontName notification so bound views refresh.
            if (this.FontType == EnumFontType.Windows)
            {
                return;
            }
            if (this.FontType == EnumFontType.WindowsGDI)
            {
                return;
            }
            NotifyPropertyChanged("PrinterFontName");
        }

        /// <summary>絶対位置揃えよせの揃えの設定が可能かを取得する。
        /// </summary>
        public bool IsEnabaleAlignGlyphSettings(EnumDeviceType eDeviceType)
        {
            // Only WPF Windows settings can forbid the aligned glyph settings; every other font
            // type, or a mismatched settings object, allows them.
            if (this.FontType != EnumFontType.Windows)
            {
                return true;
            }
            if (this.FontTypeSettings is WindowsFontSettings == false)
            {
                return true;
            }
            WindowsFontSettings oSettings = this.FontTypeSettings as WindowsFontSettings;
            if (oSettings == null)
            {
                return true;
            }
            return oSettings.IsEnabaleAlignGlyphSettings(eDeviceType);
        }

        /// <summary>絶対位置揃えよせが可能かどうかの設定値を更新する。
        /// </summary>
        /// <param name="eDeviceType"></param>
        public void UpdateAlignGlyphSettings(EnumDeviceType eDeviceType)
        {
            // Updates the WPF settings for the device. If even alignment is then not allowed, Even
            // is replaced by the Top and Left defaults so the stored alignment stays valid.
            if (this.FontType != EnumFontType.Windows)
            {
                return;
            }
            if (this.FontTypeSettings is WindowsFontSettings == false)
            {
                return;
            }
            WindowsFontSettings oSettings = this.FontTypeSettings as WindowsFontSettings;
            if (oSettings == null)
            {
                return;
            }
            oSettings.UpdateAlignGlyphSettings(eDeviceType);
            if (!this.IsEnabaleAlignGlyphSettings(eDeviceType))
            {
                if (this.AreaVerticalAlignment == EnumAreaVerticalAlignment.Even)
                {
                    this.AreaVerticalAlignment = EnumAreaVerticalAlignment.Top;
                }
                if (this.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even)
                {
                    this.AreaHorizontalAlignment = EnumAreaHorizontalAlignment.Left;
                }
            }
        }

        /// <summary>Win32フォント名を可変データタグとしてレイアウト情報に保存するとき、可変データタグの書式への変換が必要かどうか。
        /// </summary>
        public bool GetUseDataAsTags()
        {
            // The data-as-tags flag only takes effect for WPF Windows fonts and reads false for
            // any other font type.
            if (this.FontType != EnumFontType.Windows)
            {
                return false;
            }
            return this.IsUseDataAsTags;
        }

        /// <summary>フォント文字幅がデータタグであるとき利用可能かどうか。
        /// </summary>
        public bool IsAvailableFontWidthDataTag()
        {
            // GDI fonts never allow a data-tag font width and printer fonts always do. WPF fonts
            // allow it only with automatic font width, or when no WPF settings object is present.
            if (this.FontType == EnumFontType.WindowsGDI)
            {
                return false;
            }
            if (this.FontType != EnumFontType.Windows)
            {
                return true;
            }
            WindowsFontSettings oSettings = this.FontTypeSettings as WindowsFontSettings;
            if (oSettings == null)
            {
                return true;
            }
            if (oSettings.IsAutoFontWidth)
            {
                return true;
            }
            return false;
        }

        /// <summary>可変文字がバーコードまたは2次元コードであるとき、データタグ表示の設定が可能かどうか。
        /// </summary>
        /// <param name="oVariableItem"></param>
        public bool IsAvailableVariableAsDataTag(VariableItem oVariableItem)
        {
            // Barcode or 2D code variables (Symbol) and RFID variables cannot be shown as data
            // tags; every other variable type can.
            if (oVariableItem.Type != EnumVariableType.Symbol && oVariableItem.Type != EnumVariableType.RFID)
            {
                return true;
            }
            return false;
        }

        /// <summary>レイアウト情報のCD自動チェックが0以外かどうか。
        /// </summary>
        public bool IsAvailableCdWithDataTag()
        {
            // Data tags are allowed only when no check digit is configured.
            if (this.CheckDigitType == EnumCheckDigitType.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>印字履歴に保存する値をレイアウトデータのバーコード等の極性を抑制したデータに変換する。
        /// </summary>
        /// <param name="value"></param>
        public string GetPrintHistoryValue(string value, MLEdit mlEdit)
        {
            // Runs the value through mlEdit.PackString for two control characters and then through
            // the AI indicator replacement. Each step works on the previous step's output, so the
            // order is kept.
            string sPrintValue = value;

            mlEdit.PackString(sPrintValue, "\x04",false,out sPrintValue);
            mlEdit.PackString(sPrintValue, "\x05",false, out sPrintValue);
            sPrintValue = CommandBuilder.ReplaceAiIndicator(sPrintValue, true);
            return sPrintValue;
        }
        #endregion --------------------------------------------------------------------

        #region プライベートメソッド--------------------------------------------------
        /// <summary>
        /// Copies the area size into the base shape only with an area definition; without one the
        /// shape keeps its own size.
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            if (this.HasAreaDefinition)
            {
                base.AreaShapeWidth = this.AreaSizeWidth;
                base.AreaShapeHeight = this.AreaSizeHeight;
            }
        }

        /// <summary>
        /// Target of every AreaShape setter. With an area definition the request is capped at the
        /// maximum, never raised to a minimum, and stored through the AreaSize setters. Example:
        /// max 100x50 and a request of 120x40 give 100x40. Without a definition the base shape
        /// takes the size as given.
        /// </summary>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            if (this.HasAreaDefinition)
            {
                if (nNewWidth > this.MaxAreaSizeWidth)
                {
                    nNewWidth = this.MaxAreaSizeWidth;
                }
                if (nNewHeight > this.MaxAreaSizeHeight)
                {
                    nNewHeight = this.MaxAreaSizeHeight;
                }
                this.AreaSizeWidth = nNewWidth;
                this.AreaSizeHeight = nNewHeight;
            }
            else
            {
                base.AreaShapeWidth = nNewWidth;
                base.AreaShapeHeight = nNewHeight;
            }
        }

        /// <summary>
        /// Raises ShapeImageUpdated only when a handler is attached. The event field is not
        /// serialized, so a deserialized object starts with no handlers.
        /// </summary>
        private void UpdateAreaShapeImage()
        {
            if (this.ShapeImageUpdated != null)
            {
                this.ShapeImageUpdated(this, EventArgs.Empty);
            }
        }

        #endregion --------------------------------------------------------------------
        /// <summary>印刷する文字列データを設定する。
        /// </summary>
        /// <param name="sPrintTextData"></param>
        public void SetPrintTextData(string sPrintTextData)
        {
            // Stores the text that GetGraphicData renders. The field is not serialized, so it must
            // be set again before rendering a deserialized object.
            this.m_sPrintTextData = sPrintTextData;
        }
        #region 内部クラス------------------------------------------------------------
        /// <summary>定数。
        /// </summary>
        public class Const
        {
            /// <summary>領域の水平位置定数。
            /// </summary>
            public struct AreaHorizontalAlignment
            {
                /// <summary>
                /// Defaults are internal and used by Constructor(). The public members hold limits
                /// for other code.
                /// </summary>
                internal const EnumAreaHorizontalAlignment Default = EnumAreaHorizontalAlignment.Left;
            }

            /// <summary>領域の高さ定数。
            /// </summary>
            public struct AreaSizeHeight
            {
                /// <summary>
                /// The default area is 2 by 2, which is also the minimum; the Max area fields start
                /// from these same defaults.
                /// </summary>
                internal const int Default = 2;
                public const int Min = 2;
            }

            /// <summary>領域の幅定数。
            /// </summary>
            public struct AreaSizeWidth
            {
                internal const int Default = 2;
                public const int Min = 2;
            }

            /// <summary>領域の垂直位置定数。
            /// </summary>
            public struct AreaVerticalAlignment
            {
                internal const EnumAreaVerticalAlignment Default = EnumAreaVerticalAlignment.Top;
            }

            /// <summary>ボーダー線タイプ定数。
            /// </summary>
            public struct BorderLineType
            {
                internal const EnumBorderLineType Default = EnumBorderLineType.None;
            }

            /// <summary>ボーダー線の太さ定数。
            /// </summary>
            public struct BorderThickness
            {
                /// <summary>
                /// The border defaults to 2 with a minimum of 1. BorderThicknessMax limits it to
                /// half the smaller area side.
                /// </summary>
                internal const int Default = 2;
                public const int Min = 1;
            }

            /// <summary>キャラクタコントロール定数。
            /// </summary>
            public struct CharControl
            {
                internal const EnumCharControl Default = EnumCharControl.None;
            }

            /// <summary>チェックディジット種別定数。
            /// </summary>
            public struct CheckDigitType
            {
                internal const EnumCheckDigitType Default = EnumCheckDigitType.None;
            }

            /// <summary>カラー設定のデータタイプ定数。
            /// </summary>
            public struct ColorDataType
            {
                /// <summary>規定値。
                /// </summary>
                public const EnumDataType Default = EnumDataType.Variable;
            }

            /// <summary>文字列型(固定/可変データ)定数。
            /// </summary>
            internal struct DataType
            {
                /// <summary>
                /// New texts start as fixed paste text, so CanEditText is true and
                /// DataReferenceType is Other until the type changes.
                /// </summary>
                internal const EnumDataType Default = EnumDataType.Paste;
            }

            /// <summary>フォントタイプ定数。
            /// </summary>
            internal struct FontType
            {
                /// <summary>
                /// Matches the WindowsFontSettings default created in Constructor(), keeping
                /// FontType and the settings type consistent from construction on.
                /// </summary>
                internal const EnumFontType Default = EnumFontType.Windows;
            }

            /// <summary>領域定義より、フォントサイズを決定しているか取得/設定する。
            /// </summary>
            internal struct HasAreaDefinition
            {
                internal const bool Default = false;
            }

            /// <summary>色情報が可変かの情報定数。
            /// </summary>
            public struct IsVariable
            {
                public const bool Default = false;
            }

            /// <summary>固定データ定数。
            /// </summary>
            public struct PasteText
            {
                /// <summary>
                /// Limits are public constants for other code; nothing in this class enforces them
                /// when the paste text, prefix or suffix is set.
                /// </summary>
                public const int Max = 9999;
            }

            /// <summary>可変文字列接頭文字定数。
            /// </summary>
            public struct VariablePrefix
            {
                public const int Max = 1024;
            }

            /// <summary>変数参照種別(ローカル/グローバル)定数。
            /// </summary>
            internal struct VariableReference
            {
                /// <summary>
                /// New texts refer to local variables by default, so DataReferenceType reports
                /// Local or LocalInValid until the reference changes.
                /// </summary>
                internal const EnumVariableReference Default = EnumVariableReference.Local;
            }

            /// <summary>可変文字列接尾文字定数。
            /// </summary>
            public struct VariableSuffix
            {
                public const int Max = 1024;
            }
        }
        #endregion --------------------------------------------------------------------
    }
}
