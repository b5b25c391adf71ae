/*
 * Declares the enumerations shared across this namespace for device kinds, coordinate units,
 * orientation, barcode and two-dimensional code settings, fonts, colors, conversion options, RFID
 * settings, data and condition types, and editor operation modes. The types hold only constants,
 * with no methods, fields or shared state, so each member's name and numeric value is the whole
 * contract. Most members carry a DisplayString attribute whose ResourceKey is usually
 * "TypeName.Member", though several types reuse another type's keys. A member declared without an
 * explicit value takes the previous value plus one, so inserting or reordering members renumbers
 * everything after it.
 */
#region using
using System;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
#endregion

namespace TELRIVIA.MLV5.Common.Design
{
    #region デザイン EnumDeviceType
    /// <summary>
    /// デバイスタイプ
    /// </summary>
    public enum EnumDeviceType
    {
        /// <summary>SATOプリンタ</summary>
        [DisplayString(ResourceKey = "EnumDeviceType.TelriviaPrinter")]
        TelriviaPrinter = 0,
        /// <summary>カラープリンタ</summary>
        [DisplayString(ResourceKey = "EnumDeviceType.ColorPrinter")]
        ColorPrinter = 1,
        // Named by MLDesign (014)
        Reader,
        /// <summary>
        /// Reader takes 2 implicitly, following ColorPrinter = 1, so this member is 3, LabelCom 4,
        /// CPCL 5, HT 6 and Hybrid 7; none of these six members has a DisplayString key, unlike the
        /// two printers above.
        /// </summary>
        MobilePrinter,
        LabelCom,
        CPCL,
        HT,
        /// <summary>
        /// Hybrid is 7, the last value; a member added after it becomes 8 without moving any
        /// earlier number, while one inserted above it shifts every later value by one.
        /// </summary>
        Hybrid,
    }
    #endregion

    #region デザイン EnumCoordinateUnit
    /// <summary>
    /// 座標の表示単位
    /// </summary>
    public enum EnumCoordinateUnit
    {
        /// <summary>ミリ単位</summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Mm")]
        Mm = 0,
        /// <summary>インチ単位</summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Inch")]
        Inch = 1,
        /// <summary>ドット単位</summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Dot")]
        Dot = 2,
    }
    #endregion

    #region デザイン EnumLandscapeMode
    /// <summary>
    /// 印刷方向
    /// </summary>
    public enum EnumOrientation
    {
        /// <summary>横方向印刷</summary>
        [DisplayString(ResourceKey = "EnumOrientation.Horizontal")]
        Horizontal = 0,
        /// <summary>縦方向印刷</summary>
        [DisplayString(ResourceKey = "EnumOrientation.Vertical")]
        Vertical = 1,
    }
    #endregion

    #region デザイン EnumDirection
    /// <summary>
    /// 方向
    /// </summary>
    public enum EnumDirection
    {
        /// <summary>横方向</summary>
        [DisplayString(ResourceKey = "EnumDirection.Horizontal")]
        Horizontal = 0,
        /// <summary>縦方向</summary>
        [DisplayString(ResourceKey = "EnumDirection.Vertical")]
        Vertical = 1,
        /// <summary>自由方向</summary>
        [DisplayString(ResourceKey = "EnumDirection.Free")]
        Free = 2,
    }
    #endregion

    #region デザイン EnumFreeDirection
    /// <summary>
    /// 自由方向の向き
    /// </summary>
    public enum EnumFreeDirection
    {
        /// <summary>
        /// All four values are explicit, 0 to 3, so their numbers do not depend on declaration
        /// order; unlike most enums in this namespace, no member here has a DisplayString key.
        /// </summary>
        NWSE = 0,
        SWNE = 1,
        NESW = 2,
        SENW = 3,
    }
    #endregion

    #region デザイン EnumDepthRange
    /// <summary>
    /// 深さの範囲
    /// </summary>
    public enum EnumDepthRange
    {
        /// <summary>
        /// Ranges A through F are numbered 0 to 5 explicitly, and each key is the type name plus
        /// the member letter, for example EnumDepthRange.C for value 2.
        /// </summary>
        [DisplayString(ResourceKey = "EnumDepthRange.A")]
        A = 0,
        [DisplayString(ResourceKey = "EnumDepthRange.B")]
        B = 1,
        [DisplayString(ResourceKey = "EnumDepthRange.C")]
        C = 2,
        [DisplayString(ResourceKey = "EnumDepthRange.D")]
        D = 3,
        [DisplayString(ResourceKey = "EnumDepthRange.E")]
        E = 4,
        [DisplayString(ResourceKey = "EnumDepthRange.F")]
        F = 5,
    }
    #endregion

    #region デザイン EnumCheckDigitType
    /// <summary>
    /// チェックデジットタイプ
    /// </summary>
    public enum EnumCheckDigitType
    {
        /// <summary>
        /// None is 0, so the default value of this type, as in a freshly zeroed field or
        /// default(EnumCheckDigitType), selects None.
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.None")]
        None = 0,
        /// <summary>
        /// Only None and this member have explicit values; the rest count up from 1, giving
        /// JAN_EAN_MOD11 2, UPC_E_MOD10 3, CODABAR_NW7_MOD16 4 and so on up to CUSTOM at 10.
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD10")]
        JAN_EAN_MOD10 = 1,
        [DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD11")]
        JAN_EAN_MOD11,
        [DisplayString(ResourceKey = "EnumCheckDigitType.UPC_E_MOD10")]
        UPC_E_MOD10,
        /// <summary>
        /// The CODABAR_NW7 members run from 4 for CODABAR_NW7_MOD16 to 8 for CODABAR_NW7_9DSR;
        /// inserting a member inside this group also renumbers CODE39_MOD43 (9) and CUSTOM (10).
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_MOD16")]
        CODABAR_NW7_MOD16,
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DR")]
        CODABAR_NW7_7DR,
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DSR")]
        CODABAR_NW7_7DSR,
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DR")]
        CODABAR_NW7_9DR,
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DSR")]
        CODABAR_NW7_9DSR,
        /// <summary>
        /// CODE39_MOD43 is 9, the value just after the four CODABAR_NW7 variants that end at 8.
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODE39_MOD43")]
        CODE39_MOD43,
        /// <summary>
        /// CUSTOM is the last member, with implicit value 10.
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CUSTOM")]
        CUSTOM,
    }
    #endregion

    #region デザイン EnumDataEncoding
    /// <summary>
    /// 文字エンコード
    /// </summary>
    /// <remarks>
    /// 表示順序はこの表記順
    /// </remarks>
    public enum EnumDataEncoding 
    {
        /// <summary>
        /// ShiftJIS is fixed at 0 and is therefore the default; IBM00858 and UTF8 follow implicitly
        /// as 1 and 2. Because declaration order sets both the listed order and these two numbers,
        /// moving a member to change its place in the list also changes its value.
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataEncoding.ShiftJIS")]
        ShiftJIS = 0,
        [DisplayString(ResourceKey = "EnumDataEncoding.IBM00858")]
        IBM00858,
        [DisplayString(ResourceKey = "EnumDataEncoding.UTF8")]
        UTF8,
    }
    #endregion

    #region デザイン EnumModel1Version
    /// <summary>
    /// モデル1バージョン
    /// </summary>
    public enum EnumModel1Version
    {
        /// <summary>
        /// Auto is 0 and each VersionN member is assigned the number N, so the integer value equals
        /// the version number, for example Version7 is 7; the keys use the prefix EnumVersion
        /// rather than this type's name.
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Auto")]
        Auto = 0,
        [DisplayString(ResourceKey = "EnumVersion.Version1")]
        Version1 = 1,
        [DisplayString(ResourceKey = "EnumVersion.Version2")]
        Version2 = 2,
        [DisplayString(ResourceKey = "EnumVersion.Version3")]
        Version3 = 3,
        [DisplayString(ResourceKey = "EnumVersion.Version4")]
        Version4 = 4,
        [DisplayString(ResourceKey = "EnumVersion.Version5")]
        Version5 = 5,
        [DisplayString(ResourceKey = "EnumVersion.Version6")]
        Version6 = 6,
        [DisplayString(ResourceKey = "EnumVersion.Version7")]
        Version7 = 7,
        [DisplayString(ResourceKey = "EnumVersion.Version8")]
        Version8 = 8,
        [DisplayString(ResourceKey = "EnumVersion.Version9")]
        Version9 = 9,
        [DisplayString(ResourceKey = "EnumVersion.Version10")]
        Version10 = 10,
        [DisplayString(ResourceKey = "EnumVersion.Version11")]
        Version11 = 11,
        [DisplayString(ResourceKey = "EnumVersion.Version12")]
        Version12 = 12,
        [DisplayString(ResourceKey = "EnumVersion.Version13")]
        Version13 = 13,
        /// <summary>
        /// Version14 is 14, the highest member; an int above 14 cast to this type still yields a
        /// value, but one with no name or key.
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version14")]
        Version14 = 14,
    }
    #endregion

    #region デザイン EnumMicroVersion
    /// <summary>
    /// マイクロQRコード
    /// </summary>
    public enum EnumMicroVersion
    {
        /// <summary>
        /// Same scheme as EnumModel1Version, with Auto at 0 and VersionN equal to N, here only up
        /// to 4; these keys use this type's own prefix.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMicroVersion.Auto")]
        Auto = 0,
        [DisplayString(ResourceKey = "EnumMicroVersion.Version1")]
        Version1 = 1,
        [DisplayString(ResourceKey = "EnumMicroVersion.Version2")]
        Version2 = 2,
        [DisplayString(ResourceKey = "EnumMicroVersion.Version3")]
        Version3 = 3,
        [DisplayString(ResourceKey = "EnumMicroVersion.Version4")]
        Version4 = 4,
    }
    #endregion

    #region デザイン EnumModel1ErrorCorrectionLevel
    /// <summary>
    /// QRコードの誤り訂正レベル
    /// </summary>
    public enum EnumErrorCorrectionLevel
    {
        /// <summary>
        /// Only L_7 is explicit; the levels count up implicitly to M_15 1, Q_25 2 and H_30 3, so
        /// reordering them would change their numbers.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.L_7")]
        L_7 = 0,
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.M_15")]
        M_15,
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.Q_25")]
        Q_25,
        /// <summary>
        /// H_30 is 3, the last value of this type.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.H_30")]
        H_30,
    }
    #endregion

    #region デザイン EnumMicroQRErrorCorrectionLevel
    /// <summary>
    /// マイクロQRコードの誤り訂正レベル
    /// </summary>
    public enum EnumMicroQRErrorCorrectionLevel
    {
        /// <summary>
        /// These keys are the EnumErrorCorrectionLevel ones, so both types share the entries for
        /// L_7, M_15 and Q_25; the numbers 0 to 2 also match, so an int cast between the types
        /// keeps these three levels.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.L_7")]
        L_7 = 0,
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.M_15")]
        M_15,
        /// <summary>
        /// Q_25 is 2; Undefined below takes 3, the number H_30 has in EnumErrorCorrectionLevel, so
        /// casting Undefined to that type through its integer value yields H_30. Undefined has no
        /// key.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.Q_25")]
        Q_25,
        // Named by MLDesign (014)
        Undefined,
    }
    #endregion

    #region デザイン EnumMAXICodeMode
    /// <summary>
    /// MAXIコードのモード
    /// </summary>
    public enum EnumMAXICodeMode
    {
        /// <summary>
        /// All four modes are numbered 0 to 3 explicitly, so reordering the declarations would not
        /// change their values; Delivery_Numeric is the default.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMAXICodeMode.Delivery_Numeric")]
        Delivery_Numeric = 0,
        [DisplayString(ResourceKey = "EnumMAXICodeMode.Delivery_AlphaNumeric")]
        Delivery_AlphaNumeric = 1,                
        [DisplayString(ResourceKey = "EnumMAXICodeMode.Standard")]
        Standard = 2,
        /// <summary>
        /// Reader here belongs to this type only and is unrelated to EnumDeviceType.Reader, which
        /// has the value 2.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMAXICodeMode.Reader")]
        Reader = 3,
    }
    #endregion

    #region デザイン EnumMicroPDFMode
    /// <summary>
    /// マイクロPDFのモード
    /// </summary>
    public enum EnumMicroPDFMode
    {
        /// <summary>
        /// Normal is 0 and thus the default; Binary is 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMicroPDFMode.Normal")]
        Normal = 0,
        [DisplayString(ResourceKey = "EnumMicroPDFMode.Binary")]
        Binary = 1,
    }
    #endregion

    #region デザイン EnumFontType
    /// <summary>
    /// フォント種別タイプ
    /// </summary>
    public enum EnumFontType
    {
        /// <summary>ウィンドウズの通常フォント</summary>
        [DisplayString(ResourceKey = "EnumFontType.Windows")]
        Windows = 0,

        /// <summary>プリンタ内蔵フォント</summary>
        [DisplayString(ResourceKey = "EnumFontType.Printer")]
        Printer = 1,
        /// <summary>ウィンドウズGDIフォント</summary>
        [DisplayString(ResourceKey = "EnumFontType.WindowsGDI")]
        WindowsGDI = 2,
        // Named by MLDesign (014)
        ESCFont,
        /// <summary>
        /// WindowsGDI is 2, so ESCFont above takes 3, this member 4, MLFontVariableQRCode 5 and
        /// MLFontVariableSSCC128 6; none of these four has a DisplayString key.
        /// </summary>
        Text,
        MLFontVariableQRCode,
        MLFontVariableSSCC128,
    }
    #endregion

    #region テンプレート EnumObjectType
    /// <summary>
    /// @~VarStart:PrintLibraryObjectTypeNames@
    /// オブジェクトの種類
    /// </summary>
    public enum EnumObjectType
    {
        /// <summary>
        /// No member of this type has an explicit value or a DisplayString key, so Text is 0 and
        /// each following member is one higher: Barcode 1, Graphic 4, Table 10, Rfid 14.
        /// </summary>
        Text,
        Barcode,
        TwoDimensionCode,
        CompositeSymbol,
        Graphic,
        Line,
        Rectangle,
        Triangle,
        Circle,
        AutoShape,
        Table,
        Reverse,
        RedArea,
        Command,
        /// <summary>
        /// Rfid is 14; the members after the comment continue from Paragraph at 15 through
        /// CharacterLayout 16, CONSTANT 17 and ShapeObject 18 to Svg at 19.
        /// </summary>
        Rfid,
        // Named by MLDesign (014)
        Paragraph,
        CharacterLayout,
        CONSTANT,
        ShapeObject,
        /// <summary>
        /// Svg is 19, the last value; inserting a member anywhere above it renumbers it and every
        /// member between.
        /// </summary>
        Svg,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumPrinterKanjiCode
    /// <summary>
    /// @~VarStart:PrintLibraryPrinterKanjiCode@
    /// プリンタ内蔵フォントの漢字コード
    /// </summary>
    public enum EnumPrinterKanjiCode
    {
        /// <summary>
        /// S_JIS is explicit 0 and thus the default; JIS is explicit 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrinterKanjiCode.S_JIS")]
        S_JIS = 0,
        [DisplayString(ResourceKey = "EnumPrinterKanjiCode.JIS")]
        JIS = 1,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumColorIndex
    /// <summary>
    /// @~VarStart:PrintLibraryColorIndex@
    /// 文字・線・バーコードの色
    /// </summary>
    public enum EnumPrintColor
    {
        /// <summary>
        /// Black is the explicit 0 and LightGray 1; the rest follow implicitly as Gray 2, DarkGray
        /// 3, Reverse 4 and Red 5.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Black")]
        Black = 0,
        [DisplayString(ResourceKey = "EnumPrintColor.LightGray")]
        LightGray = 1,
        [DisplayString(ResourceKey = "EnumPrintColor.Gray")]
        Gray,
        [DisplayString(ResourceKey = "EnumPrintColor.DarkGray")]
        DarkGray,
        /// <summary>
        /// Reverse here is a color with value 4, while the Reverse member of EnumOutlineShape has
        /// value 1, so the two cannot be converted through their numbers.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintColor.Reverse")]
        Reverse,
        [DisplayString(ResourceKey = "EnumPrintColor.Red")]
        Red,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumOutLineType
    /// <summary>
    /// @~VarStart:PrintLibraryOutlineShape@
    /// 文字・線・バーコードのシェイプ
    /// </summary>
    public enum EnumOutlineShape
    {
        /// <summary>
        /// Only Standard is explicit; the shapes count up to Reverse_Shade_Italic at 9, with
        /// Reverse 1, Gray1 2, Gray3 4, Shade 5, Mirror 7 and Italic 8.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOutlineShape.Standard")]
        Standard = 0,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse")]
        Reverse,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray1")]
        Gray1,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray2")]
        Gray2,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray3")]
        Gray3,
        [DisplayString(ResourceKey = "EnumOutlineShape.Shade")]
        Shade,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade")]
        Reverse_Shade,
        [DisplayString(ResourceKey = "EnumOutlineShape.Mirror")]
        Mirror,
        [DisplayString(ResourceKey = "EnumOutlineShape.Italic")]
        Italic,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade_Italic")]
        Reverse_Shade_Italic,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumOutLineType
    /// <summary>
    /// @~VarStart:PrintLibraryPrinterFontOutlineShape@
    /// プリンタ内蔵フォントのシェイプ
    /// </summary>
    public enum EnumPrinterFontOutlineShape
    {
        /// <summary>
        /// Same members, order and values 0 to 9 as EnumOutlineShape, and the keys are that type's,
        /// so an int cast between the two keeps the same shape name; changing one type without the
        /// other breaks that match.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOutlineShape.Standard")]
        Standard = 0,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse")]
        Reverse,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray1")]
        Gray1,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray2")]
        Gray2,
        [DisplayString(ResourceKey = "EnumOutlineShape.Gray3")]
        Gray3,
        [DisplayString(ResourceKey = "EnumOutlineShape.Shade")]
        Shade,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade")]
        Reverse_Shade,
        [DisplayString(ResourceKey = "EnumOutlineShape.Mirror")]
        Mirror,
        [DisplayString(ResourceKey = "EnumOutlineShape.Italic")]
        Italic,
        [DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade_Italic")]
        Reverse_Shade_Italic,
    }
    /// @~VarEnd@
    #endregion

    #region デザインEnumDisplay
    /// <summary>
    /// 画面表示タイプ
    /// </summary>
    public enum EnumDisplayType
    {
        /// <summary>
        /// アイコン表示
        /// </summary>
        [DisplayString(ResourceKey="EnumDisplayType.Icon")]
        Icon = 0,
        /// <summary>
        /// 詳細表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayType.Detail")]
        Detail = 1,
    }
    #endregion デザインEnumDisplay

    #region デザイン EnumHeadBlock
    /// <summary>
    /// ヘッド抜け防止方法
    /// </summary>
    public enum EnumHeadBlock
    {
        /// <summary>
        /// No member here has an explicit value, so LeftSide is 0 and the default, BothSides 1 and
        /// RightSide 2; the numbers follow declaration order, not left-to-right position.
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeadBlock.LeftSide")]
        LeftSide,
        [DisplayString(ResourceKey = "EnumHeadBlock.BothSides")]
        BothSides,
        [DisplayString(ResourceKey = "EnumHeadBlock.RightSide")]
        RightSide,
    }
    #endregion

    #region デザイン EnumEntryMethod
    /// <summary>
    /// 文字・バーコード・画像画設定方法
    /// </summary>
    public enum EnumEntryMethod
    {
        /// <summary>
        /// Capture is 0 and thus the default; Path is 1.
        /// </summary>
        [DisplayString(ResourceKey="EnumEntryMethod.Capture")]
        Capture = 0,
        [DisplayString(ResourceKey="EnumEntryMethod.Path")]
        Path = 1,
    }
    #endregion

    #region デザイン EnumImageEntryMethod
    /// <summary>
    /// 文字・バーコード・画像画設定方法
    /// </summary>
    public enum EnumImageEntryMethod
    {
        /// <summary>
        /// Same names and values as EnumEntryMethod, but a separate type with its own keys, so
        /// converting between the two needs an explicit cast.
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageEntryMethod.Capture")]
        Capture = 0,
        [DisplayString(ResourceKey = "EnumImageEntryMethod.Path")]
        Path = 1,
    }
    #endregion

    #region デザイン EnumConvertTarget
    /// <summary>
    /// 変換対象
    /// </summary>
    public enum EnumConvertTarget
    {
        /// <summary>
        /// The targets are explicit 0 to 2, with Printer as the default value.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertTarget.Printer")]
        Printer = 0,
        [DisplayString(ResourceKey = "EnumConvertTarget.WindowsFont")]
        WindowsFont = 1,
        [DisplayString(ResourceKey = "EnumConvertTarget.Layout")]
        Layout = 2,
    }
    #endregion

    #region デザイン EnumConvertWindowsFont
    /// <summary>
    /// 変換するフォント
    /// </summary>
    public enum EnumConvertWindowsFont
    {
        /// <summary>
        /// The two members are explicit 0 and 1, so WPFtoGDI is the default value.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertWindowsFont.WPFtoGDI")]
        WPFtoGDI = 0,
        [DisplayString(ResourceKey = "EnumConvertWindowsFont.GDItoWPF")]
        GDItoWPF = 1,
               
    }
    #endregion

    #region デザイン EnumConvertSendType
    /// <summary>
    /// 変換して送信するかどうか
    /// </summary>
    public enum EnumConvertSendType
    {
        /// <summary>
        /// DontSend is 0, so a value left at its default is DontSend; Send is 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertSendType.DontSend")]
        DontSend = 0,
        [DisplayString(ResourceKey = "EnumConvertSendType.Send")]
        Send = 1,
    }
    #endregion

    #region デザイン EnumConvertMethod
    /// <summary>
    /// 変換方法
    /// </summary>
    public enum EnumConvertMethod
    {
        /// <summary>
        /// None 0, Simple 1 and HalfTone 2 are explicit and have keys; M and Interpolation below
        /// continue implicitly as 3 and 4 and have no key.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertMethod.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumConvertMethod.Simple")]
        Simple = 1,
        [DisplayString(ResourceKey = "EnumConvertMethod.HalfTone")]
        HalfTone = 2,
        // Named by MLDesign (014)
        M,
        /// <summary>
        /// Interpolation is 4, the last value; a member inserted above it would move it to 5.
        /// </summary>
        Interpolation,
    }
    #endregion

    #region デザイン EnumConvertPrintOffsetType
    /// <summary>
    /// [印刷方法]の変換方針
    /// </summary>
    public enum EnumConvertPrintOffsetType
    {
        /// <summary>
        /// The options are explicit 0 to 2; ReplaceLayout is the default.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertPrintOffsetType.ReplaceLayout")]
        ReplaceLayout = 0,
        [DisplayString(ResourceKey = "EnumConvertPrintOffsetType.OffsetLayout")]
        OffsetLayout = 1,
        [DisplayString(ResourceKey = "EnumConvertPrintOffsetType.OffsetObject")]
        OffsetObject = 2,
    }
    #endregion

    #region デザイン EnumPrintMode
    /// <summary>
    /// レイアウトの印刷モード
    /// </summary>
    public enum EnumPrintMode
    {
        /// <summary>
        /// Print 0, Condition 1 and NotPrint 2 are each explicit, so an unset value of this type is
        /// Print.
        /// </summary>
        [DisplayString(ResourceKey="EnumPrintMode.Print")]
        Print = 0,
        [DisplayString(ResourceKey="EnumPrintMode.Condition")]
        Condition = 1,
        [DisplayString(ResourceKey="EnumPrintMode.NotPrint")]
        NotPrint = 2,
    }
    #endregion

    #region デザイン EnumPrintMethod
    /// <summary>
    /// [印刷方法]
    /// </summary>
    public enum EnumPrintMethod
    {
        /// <summary>
        /// Area 0 through Printer 3 are explicit; Printer here is a member of this type, distinct
        /// from EnumConvertTarget.Printer, which is 0.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintMethod.Area")]
        Area = 0,
        [DisplayString(ResourceKey = "EnumPrintMethod.Size")]
        Size = 1,
        [DisplayString(ResourceKey = "EnumPrintMethod.Rate")]
        Rate = 2,
        [DisplayString(ResourceKey = "EnumPrintMethod.Printer")]
        Printer = 3,
    }
    #endregion

    #region デザイン EnumCharSet
    /// <summary>
    /// CODE128の文字セット
    /// </summary>
    public enum EnumCharSet
    {
        /// <summary>
        /// CodeNone is 0 and the default, so CodeA, CodeB and CodeC line up with 1, 2 and 3.
        /// </summary>
        [DisplayString(ResourceKey = "EnumCharSet.CodeNone")]
        CodeNone = 0,
        [DisplayString(ResourceKey = "EnumCharSet.CodeA")]
        CodeA = 1,
        [DisplayString(ResourceKey = "EnumCharSet.CodeB")]
        CodeB = 2,
        [DisplayString(ResourceKey = "EnumCharSet.CodeC")]
        CodeC = 3,
    }
    #endregion

    #region デザイン EnumCharPitchType
    /// <summary>
    /// 文字間調整
    /// </summary>
    public enum EnumCharPitchType
    {
        /// <summary>
        /// Neither member carries a DisplayString key; Fixed is 0 and the default, Uniform is 1.
        /// </summary>
        Fixed = 0,
        Uniform = 1,
    }
    #endregion

    #region デザイン EnumLineType
    /// <summary>
    /// 線の種類
    /// </summary>
    public enum EnumLineType
    {
        /// <summary>
        /// Solid is explicit 0 and the default; Dot, Dash, Chain and ChainDouble follow implicitly
        /// as 1 to 4.
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Solid")]
        Solid = 0,
        [DisplayString(ResourceKey = "EnumLineType.Dot")]
        Dot,
        [DisplayString(ResourceKey = "EnumLineType.Dash")]
        Dash,
        [DisplayString(ResourceKey = "EnumLineType.Chain")]
        Chain,
        [DisplayString(ResourceKey = "EnumLineType.ChainDouble")]
        ChainDouble,
    }
    #endregion

    #region デザイン EnumEndPointType
    /// <summary>
    /// 矢印の終端の形状
    /// </summary>
    public enum EnumEndPointType
    {
        /// <summary>
        /// None 0, Triangle 1 and Circle 2 are explicit; None is the default.
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndPointType.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumEndPointType.Triangle")]
        Triangle = 1,
        [DisplayString(ResourceKey = "EnumEndPointType.Circle")]
        Circle = 2,
    }
    #endregion

    #region テンプレート EnumInputMode
    /// <summary>
    /// @~VarStart:PrintLibraryInputMode@
    /// 文字入力方式
    /// </summary>
    public enum EnumInputMode
    {
        /// <summary>
        /// Auto 0 through Binary 4 are all explicit; Auto is the default, then Numeric 1,
        /// AlphaNumeric 2 and Multibyte 3.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputMode.Auto")]
        Auto = 0,
        [DisplayString(ResourceKey = "EnumInputMode.Numeric")]
        Numeric = 1,
        [DisplayString(ResourceKey = "EnumInputMode.AlphaNumeric")]
        AlphaNumeric = 2,
        [DisplayString(ResourceKey = "EnumInputMode.Multibyte")]
        Multibyte = 3,
        [DisplayString(ResourceKey = "EnumInputMode.Binary")]
        Binary = 4,
    }
    /// @~VarEnd@
    #endregion

    #region デザイン EnumOutsidePaletteVisibility
    /// <summary>
    /// 編集画面：ユーザーが選択できるパレットの表示方法
    /// </summary>
    public enum EnumOutsidePaletteVisibility
    {
        /// <summary>
        /// 非表示
        /// </summary>
        [DisplayString(ResourceKey="EnumOutsidePaletteVisibility.Collapsed")]
        Collapsed = 0,

        /// <summary>
        /// 右側
        /// </summary>
        [DisplayString(ResourceKey = "EnumOutsidePaletteVisibility.VisibleAtRightSide")]
        VisibleAtRightSide = 1,

        /// <summary>
        /// 下側
        /// </summary>
        [DisplayString(ResourceKey = "EnumOutsidePaletteVisibility.VisibleAtBottomSide")]
        VisibleAtBottomSide = 2,       
    }
    #endregion

    #region デザイン EnumFontCharSetTypes
    /// <summary>
    /// フォントの文字セット
    /// </summary>
    [System.ComponentModel.DefaultValue(EnumFontCharSetTypes.Default)]
    public enum EnumFontCharSetTypes : byte
    {
        /// <summary>日本以外の西欧言語</summary>
        [DisplayString(ResourceKey="EnumFontCharSetTypes.ANSI")]
        ANSI = 0x00,
        /// <summary>OS起動時の言語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Default")]
        Default = 0x01,
        /// <summary>記号文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Symbol")]
        Symbol = 0x02,
        /// <summary>シフトJIS文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.ShiftJIS")]
        ShiftJIS = 0x80,
        /// <summary>ハングル文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Hangeul")]
        Hangeul = 0x81,
        /// <summary>簡体字中国語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.GB2312")]
        GB2312 = 0x86,
        /// <summary>繁体字中国語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.ChineseBig5")]
        ChineseBig5 = 0x88,
        /// <summary>OEM文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.OEM")]
        OEM = 0xFF,
        /// <summary>（用途不明）</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Johab")]
        Johab = 0x82,
        /// <summary>ヘブライ語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Hebrew")]
        Hebrew = 0xB1,
        /// <summary>アラビア語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Arabic")]
        Arabic = 0xB2,
        /// <summary>ギリシャ語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Greek")]
        Greek = 0xA1,
        /// <summary>トルコ語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Turkish")]
        Turkish = 0xA2,
        /// <summary>ベトナム語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Vietnamese")]
        Vietnamese = 0xA3,
        /// <summary>タイ語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Thai")]
        Thai = 0xDE,
        /// <summary>東欧文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.EastEurope")]
        EastEurope = 0xEE,
        /// <summary>ロシア語文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Russian")]
        Russian = 0xCC,
        /// <summary>（用途不明）</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Mac")]
        Mac = 0x4D,
        /// <summary>バルト文字</summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Baltic")]
        Baltic = 0xBA,
    }
    #endregion

    #region テンプレート EnumInputFormat
    /// <summary>
    /// @~VarStart:PrintLibraryInputFormat@
    /// 文字入力形式
    /// </summary>
    public enum EnumInputFormat
    {
        /// <summary>
        /// No member has an explicit value: ASCII is 0 and the default, HEX 1 and BINARY 2.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputFormat.ASCII")]
        ASCII,
        [DisplayString(ResourceKey = "EnumInputFormat.HEX")]
        HEX,
        [DisplayString(ResourceKey = "EnumInputFormat.BINARY")]
        BINARY,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumInletType
    /// <summary>
    /// @~VarStart:PrintLibraryInletType@
    /// RFIDのインレットタイプ
    /// </summary>
    public enum EnumInletType
    {
        /// <summary>
        /// The inlet types are explicit 0 to 4; HandFeedFalse, declared last without a value,
        /// becomes 5 and has no key.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInletType.I_CODE_SLI")]
        I_CODE_SLI = 0,
        [DisplayString(ResourceKey = "EnumInletType.I_CODE_SLIX2")]
        I_CODE_SLIX2 = 1,
        [DisplayString(ResourceKey = "EnumInletType.TAG_IT_HF_I")]
        TAG_IT_HF_I = 2,
        /// <summary>
        /// Tag-it HF S; the printer takes the same inlet code for S and F.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInletType.TAG_IT_HF_S")]
        TAG_IT_HF_S = 3,
        /// <summary>
        /// Tag-it HF F.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInletType.TAG_IT_HF_F")]
        TAG_IT_HF_F = 4,
        // Named by MLDesign (014)
        HandFeedFalse,
    }
    /// @~VarEnd@
    #endregion

    #region テンプレート EnumICChip
    /// <summary>
    /// @~VarStart:PrintLibraryICChip@
    /// UHF帯ICチップ
    /// </summary>
    public enum EnumICChip
    {
        /// <summary>
        /// None is 0 and the default; the chip members MonzaR6, M730 and M750 are explicit 1 to 3.
        /// </summary>
        [DisplayString(ResourceKey = "EnumICChip.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumICChip.MonzaR6")]
        MonzaR6 = 1,
        [DisplayString(ResourceKey = "EnumICChip.M730")]
        M730 = 2,
        [DisplayString(ResourceKey = "EnumICChip.M750")]
        M750 = 3,
    }
    /// @~VarEnd@
    #endregion

    #region デザイン EnumDataProtectionLock
    /// <summary>
    /// データ保護の種類
    /// </summary>
    public enum EnumDataProtectionLock
    {
        /// <summary>
        /// マスク
        /// </summary>
        [DisplayString(ResourceKey="EnumDataProtectionLock.Mask")]
        Mask = 0,

        /// <summary>
        /// パスワードロック
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataProtectionLock.PasswordLock")]
        PasswordLock = 1,

        /// <summary>
        /// パーマネントロック
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataProtectionLock.PermanentLock")]
        PermanentLock = 2,
    }
    #endregion

    #region デザイン EnumKillCodeLock
    /// <summary>
    /// タグキルロックの種類
    /// </summary>
    public enum EnumKillCodeLock
    {
        /// <summary>
        /// パスワードロック
        /// </summary>
        [DisplayString(ResourceKey="EnumKillCodeLock.PasswordLock")]
        PasswordLock = 0,

        /// <summary>
        /// パーマネントロック
        /// </summary>
        [DisplayString(ResourceKey = "EnumKillCodeLock.PermanentLock")]
        PermanentLock = 1,
    }
    #endregion

    #region 表印刷設計 EnumDataType
    /// <summary>
    /// タグデータタイプ
    /// </summary>
    public enum EnumDataType
    {
        /// <summary>
        /// 貼り付けデータ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataType.Paste")]
        Paste = 0,

        /// <summary>
        /// 変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumDataType.Variable")]
        Variable = 1,
    }
    #endregion

    #region 条件印刷設計 EnumCoditionDataType
    /// <summary>
    /// タグデータタイプ
    /// </summary>
    public enum EnumCoditionDataType
    {
        /// <summary>
        /// 変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumCoditionDataType.Variable")]
        Variable = 0,
        /// <summary>
        /// 条件定義
        /// </summary>
        [DisplayString(ResourceKey = "EnumCoditionDataType.Tax")]
        Tax = 1,
    }
    #endregion 条件印刷設計 EnumCoditionDataType

    #region 図印刷設計 EnumGraphicType
    /// <summary>
    /// グラフィックデータタイプ
    /// </summary>
    public enum EnumGraphicType { 
        /// <summary>
        /// 貼り付け
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Paste")]
        Paste = 0,
        /// <summary>
        /// 呼出し
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Call")]
        Call = 1,
        /// <summary>
        /// RFID登録
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Input")]
        Input = 2,
    }
    #endregion

    #region デザイン EnumCommandDataType
    /// <summary>
    /// コマンドデータタイプ
    /// </summary>
    public enum EnumCommandDataType
    {
        /// <summary>
        /// 貼り付けデータ
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommandDataType.Paste")]
        Paste = 0,

        /// <summary>
        /// 変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommandDataType.Variable")]
        Variable = 1,

        /// <summary>
        /// ファイル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommandDataType.File")]
        File = 2,
    }
    #endregion

    #region EnumPrintingMode
    /// <summary>
    /// 印刷モード
    /// </summary>
    public enum EnumPrintingMode
    {
        /// <summary>
        /// コマンド印刷
        /// </summary>
        Command = 0,
        
        /// <summary>
        /// グラフィック印刷
        /// </summary>
        Graphic = 1,
    }
    #endregion

    #region デザイン EnumConditionType
    /// <summary>
    /// オブジェクト条件設定タイプ
    /// </summary>
    public enum EnumConditionType
    {
        /// <summary>
        /// 存在する
        /// </summary>
        [DisplayString(ResourceKey = "EnumConditionType.Exist")]
        Exist = 0,

        /// <summary>
        /// 存在しない
        /// </summary>
        [DisplayString(ResourceKey = "EnumConditionType.NotExist")]
        NotExist = 1,

        /// <summary>
        /// 式成り立つ
        /// </summary>
        [DisplayString(ResourceKey = "EnumConditionType.ExpressionTrue")]
        ExpressionTrue = 2,

        /// <summary>
        /// 式成り立たない
        /// </summary>
        [DisplayString(ResourceKey = "EnumConditionType.ExpressionFalse")]
        ExpressionFalse = 3,

        /// <summary>
        /// ローカルチェックテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumConditionType.LocalCheckTable")]
        LocalCheckTable = 4,

        /// <summary>
        /// グローバルチェックテーブル
        /// </summary>
        [DisplayString(ResourceKey ="EnumConditionType.GlobalCheckTable")]
        GlobalCheckTable = 5,
    }
    #endregion

    #region Enum 入力データの参照タイプ
    /// <summary>
    /// 入力データの参照タイプ
    /// </summary>
    public enum EnumDataReferenceType
    {
        /// <summary>
        /// レイアウト毎
        /// </summary>
        Local = 0,
        /// <summary>
        /// 全レイアウト
        /// </summary>
        Global = 1,

        /// <summary>
        /// 無効なるレイアウト毎
        /// </summary>
        LocalInValid = 2,

        /// <summary>
        /// 無効なる全レイアウト
        /// </summary>
        GlobalInValid = 3,

        /// <summary>
        /// その他のメソッド
        /// </summary>
        Other = 4,
    }
    #endregion

    #region Enum 線の開店方向
    /// <summary>
    /// 線の開店方向
    /// </summary>
    public enum EnumLineVerticalDirection
    {
        /// <summary>
        /// 無効なる
        /// </summary>
        None = 0,

        /// <summary>
        /// 上から下へ
        /// </summary>
        TopToBottom = 1,

        /// <summary>
        /// 下から上へ
        /// </summary>
        BottomToTop = 2,
    }
    #endregion

    #region Enum 線の開店方向
    /// <summary>
    /// 線の伸びた方向
    /// </summary>
    public enum EnumLineHorizontalDirection
    {
        /// <summary>
        /// 無効なる
        /// </summary>
        None = 0,

        /// <summary>
        /// 左から右へ
        /// </summary>
        LeftToRight = 1,

        /// <summary>
        /// 右から左へ
        /// </summary>
        RightToLeft = 2,
    }
    #endregion

    #region デザイン EnumOperationMode
    /// <summary>
    /// 操作モード
    /// </summary>
    public enum EnumOperationMode{
        /// <summary>
        /// レイアウト用紙設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.LayoutSettings")]
        LayoutSettings = 0,

        /// <summary>
        /// 切り取り
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Cut")]
        Cut = 1,

        /// <summary>
        /// 貼り付け
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Paste")]
        Paste = 2,

        /// <summary>
        /// 貼りつけ（場所指定）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.PastePlace")]
        PastePlace = 3,

        /// <summary>
        /// 図形削除
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Delete")]
        Delete = 4,

        /// <summary>
        /// 図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ObjectInsert")]
        ObjectInsert = 5,

        /// <summary>
        /// パレットからのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.DragAndDropNewObject")]
        DragAndDropNewObject = 6,

        /// <summary>
        /// 図形編集からのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.DragAndDropEditObject")]
        DragAndDropEditObject = 7,

        /// <summary>
        /// 図印刷設計：パレットからのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.GraphicDragAndDropNewObject")]
        GraphicDragAndDropNewObject = 8,

        /// <summary>
        /// 図印刷設計：図形編集からのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.GraphicDragAndDropEditObject")]
        GraphicDragAndDropEditObject = 9,

        /// <summary>
        /// 画印刷設計：パレットからのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ImageDragAndDropNewObject")]
        ImageDragAndDropNewObject = 10,

        /// <summary>
        /// 画印刷設計：図形編集からのドラッグアンドドロップ図形挿入
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ImageDragAndDropEditObject")]
        ImageDragAndDropEditObject = 11,

        /// <summary>
        /// 図形編集（マウス左ボタン押下）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditProperty")]
        EditProperty = 12,

        /// <summary>
        /// 図形移動（マウス移動）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveMouse")]
        EditMoveMouse = 13,

        /// <summary>
        /// 図形移動（カーソル移動）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveKey")]
        EditMoveKey = 14,

        /// <summary>
        /// 図形移動（位置指定）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAssignPos")]
        EditMoveAssignPos = 15,

        /// <summary>
        /// 図形移動{`内へ移動
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveToDesignArea")]
        EditMoveToDesignArea = 16,

        /// <summary>
        /// 図形移動{`内へ移動（複写）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopyToDesignArea")]
        EditMoveAndCopyToDesignArea = 17,

        /// <summary>
        /// 図形移動{`外へ移動
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveToOutArea")]
        EditMoveToOutArea = 18,

        /// <summary>
        /// 図形移動{`外へ移動（複写）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopyToOutArea")]
        EditMoveAndCopyToOutArea = 19,

        /// <summary>
        /// 図形移動（複写）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopy")]
        EditMoveAndCopy = 20,

        /// <summary>
        /// 図形サイズ変更（マウス操作）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditSizeChangeMouse")]
        EditSizeChangeMouse = 21,

        /// <summary>
        /// 図形サイズ変更（数値指定）
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditSizeChangeAssginVal")]
        EditSizeChangeAssginVal = 22,

        /// <summary>
        /// 図形整列
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditAlignments")]
        EditAlignments = 23,

        /// <summary>
        /// 図形等間隔
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditEquivalent")]
        EditEquivalent = 24,

        /// <summary>
        /// センター寄せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveCenter")]
        EditMoveCenter = 25,

        /// <summary>
        /// 図形回転
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditRotate")]
        EditRotate = 26,

        /// <summary>
        /// 図形Z順序操作
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditZOrder")]
        EditZOrder = 27,

        /// <summary>
        /// 複数選択操作
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ManyObject")]
        ManyObject = 28,

        /// <summary>
        /// 図形グループ化
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Group")]
        Group = 29,

        /// <summary>
        /// 図形グループ解除
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.UnGroup")]
        UnGroup = 30,

        /// <summary>
        /// 操作無効
        /// </summary>
        None = 31,
    }
    #endregion

    #region デザイン EnumDisplayPositionType
    /// <summary>
    /// パレットの表示位置
    /// </summary>
    public enum EnumDisplayPositionType
    {
        /// <summary>
        /// 上寄せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPositionType.Top")]
        Top = 0,

        /// <summary>
        /// 下寄せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPositionType.Bottom")]
        Bottom = 1,

        /// <summary>
        /// 左寄せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPositionType.Left")]
        Left = 2,

        /// <summary>
        /// 右寄せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPositionType.Right")]
        Right = 3,
    }
    #endregion

    #region EnumDisplayRangeType
    /// <summary>
    /// 表示範囲タイプ
    /// </summary>
    public enum EnumDisplayRangeType
    {
        /// <summary>すべて</summary>
        [DisplayString(ResourceKey = "EnumDisplayRangeType.All")]
        All = 0,

        /// <summary>印刷対象ブロック数</summary>
        [DisplayString(ResourceKey = "EnumDisplayRangeType.WidthOfObject")]
        WidthOfObject = 1, 

        /// <summary>文字密度による制限</summary>
        [DisplayString(ResourceKey = "EnumDisplayRangeType.NumberOfText")]
        NumberOfText = 2,
    };
    #endregion

    #region Enum 設計画面：矢印表示
    /// <summary>
    /// 設計画面：矢印表示
    /// </summary>
    public enum EnumArrowDisplay
    {
        /// <summary>
        /// する
        /// </summary>
        On = 0,
        /// <summary>
        /// しない
        /// </summary>
        Off = 1,
    }
    #endregion

    #region Enum RFID書き込み設定
    /// <summary>
    /// RFID書き込み設定
    /// </summary>
    public enum EnumRFIDWrite
    {
        /// <summary>
        /// Solid 0 and Dot 1 repeat the first two names and values of EnumLineType, but in a
        /// separate type and without DisplayString keys.
        /// </summary>
        Solid = 0,
        Dot = 1
    }
    #endregion

}
