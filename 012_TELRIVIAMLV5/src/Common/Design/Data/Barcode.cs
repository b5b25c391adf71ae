/*
 * Models one barcode object on a label design: its symbology, where its data comes from (pasted
 * text, or a local or global variable with an optional prefix and suffix), its bar geometry, and
 * the font settings for its human-readable character description. Every settable property raises a
 * change notification, but only when the value actually changes. For layout,
 * OptimizePrintAreaShapeSize calls CreateSymbol, which builds the text through GetSymbolData and
 * the drawable object through GetSymbol. It then measures the description with SetAnnotationNoUI
 * and grows the area to cover both. GetSymbol first tries a linear BarcodeSymbol and falls back to
 * a GS1CompositeSymbol when the type mapping throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.UI;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.Data;
using LanbeVo.Designer.Drawing;
using static TELRIVIA.MLV5.Win32APIs.GDI32;

namespace TELRIVIA.MLV5.Common.Design.Data {
  /// <summary>バーコードオブジェクトを表すクラスです。</summary>
  [Serializable]
  public class Barcode : DesignObject {
    #region public constantes

    /// <summary>
    /// Holds the default values and allowed ranges for the barcode settings as constants in nested
    /// structs. The property setters of Barcode do not compare against these Min and Max values and
    /// store any int they are given. A caller that needs a range check must do it against these
    /// constants itself.
    /// </summary>
    public class Const {
      #region public structures

      internal struct DataType {
        internal const EnumDataType Default = EnumDataType.Paste;
      }
      internal struct VariableReference {
        internal const EnumVariableReference Default = EnumVariableReference.Local;
      }
      internal struct IsRemoveTrailingSpaces {
          internal const bool Default = false;
      }
      internal struct BarcodeType {
        internal const EnumSymbolTypes Default = EnumSymbolTypes.JanEan13;
      }
      public struct AddCharDescription {
        public const EnumAddCharDescription Default = EnumAddCharDescription.None;
      }
      public struct CharSet {
        internal const EnumCharSet Default = EnumCharSet.CodeB;
      }
      public struct Magnification {
        internal const int Default = 1;
        public const int Min = 1;
        public const int Max = 36;
        /// <summary>
        /// Gs1DataBarMax (12) is a second, smaller upper bound for Magnification beside Max (36).
        /// Choosing which bound applies is left to the code that reads these constants.
        /// </summary>
        public const int Gs1DataBarMax = 12;
      }
      public struct BarRatio {
        internal const EnumBarRatio Default = EnumBarRatio.Narrow1_Wide2;
      }
      public struct NarrowSpace {
        internal const int Default = 2;
        public const int Min = 1;
        public const int Max = 99;
      }
      public struct WideSpace {
        internal const int Default = 4;
        public const int Min = 1;
        public const int Max = 99;
      }
      public struct NarrowBar {
        internal const int Default = 1;
        public const int Min = 1;
        public const int Max = 99;
      }
      public struct WideBar {
        internal const int Default = 3;
        public const int Min = 1;
        public const int Max = 99;
      }
      public struct CheckDigitType {
        internal const EnumCheckDigitType Default = EnumCheckDigitType.None;
      }
      /// <summary>
      /// StartChar and StopChar are both limited to exactly one character (MinLength equals
      /// MaxLength), even though the fields start as empty strings.
      /// </summary>
      public struct StartChar {
        public const int MinLength = 1;
        public const int MaxLength = 1;
      }
      public struct StopChar {
        public const int MinLength = 1;
        public const int MaxLength = 1;
      }
      /// <summary>
      /// Segment starts at its own maximum of 22. GetSymbol passes the value unchanged to
      /// GS1CompositeSymbol as the segment count.
      /// </summary>
      public struct Segment {
        internal const int Default = 22;
        public const int Min = 2;
        public const int Max = 22;
      }
      /// <summary>
      /// BarHeight has an int Min but a double Max and no Default; Constructor sets the initial bar
      /// height to 1 directly.
      /// </summary>
      public struct BarHeight {
        public const int Min = 1;
        public const double Max = 300;
      }
      #endregion

      /// <summary>
      /// The public constructor lets Const be instantiated, although every member is a constant
      /// reached through the type name.
      /// </summary>
      public Const() { }
    }

    #endregion

    #region private fields

    /// <summary>
    /// Chooses between pasted text and a variable reference. DataString, DataReferenceType,
    /// CanFormOverLay, HasVariableWithText and the variable-number lists all branch on this value.
    /// </summary>
    private EnumDataType m_eDataType;
    private string m_sPasteData;
    private EnumVariableReference m_eVariableReference;
    /// <summary>
    /// The referenced variable. ImportVariable replaces it with a clone and ExportVariable stores
    /// the caller's object. VariableChanged edits its Number in place, without going through the
    /// setter.
    /// </summary>
    private VariableNumber m_oVariableNumber;
    /// <summary>
    /// Prefix and suffix only take effect in Variable mode; either one being non-empty makes
    /// HasVariableWithText true.
    /// </summary>
    private string m_sVariablePrefix;
    private string m_sVariableSuffix;
    private bool m_bIsRemoveTrailingSpaces;
    private EnumSymbolTypes m_eBarcodeType;
    private EnumAddCharDescription m_eAddCharDescription;
    /// <summary>
    /// The font settings are used when the description is laid out as text (Exist or
    /// GuardbarDisabled). The type settings are used with GuardbarEnabled, where their CharType
    /// picks the printer font in GetSymbol.
    /// </summary>
    private CharDescriptionFontSettings m_oCharDescriptionFontSettings;
    private CharDescriptionTypeSettings m_oCharDescriptionTypeSettings;
    private int m_nBarHeight;
    private int m_nMagnification;
    private EnumBarRatio m_eBarRatio;
    /// <summary>
    /// The four space and bar widths are passed to BarRatioSettings whatever the ratio is, and
    /// ExchangeDpm rescales all four together.
    /// </summary>
    private int m_nNarrowSpace;
    private int m_nWideSpace;
    private int m_nNarrowBar;
    private int m_nWideBar;
    private EnumCharSet m_eCharSet;
    private CdAutomaticSettings m_oCdAutomaticSettings;
    private EnumCheckDigitType m_eCheckDigitType;
    /// <summary>
    /// Start and stop characters are stored as plain strings; DisplayStartChar and DisplayStopChar
    /// translate them to and from enum values for display.
    /// </summary>
    private string m_sStartChar;
    private string m_sStopChar;
    private int m_nSegment;

    #endregion

    #region constructors

    /// <summary>バーコードオブジェクトの新しいインスタンスを初期化します。</summary>
    public Barcode()
      : base(EnumObjectType.Barcode) {
      // do noghing
    }

    /// <summary>デフォルトデータを持つバーコードオブジェクトの新しいインスタンスを初期化します。</summary>
    /// <param name="sName">バーコードオブジェクトのデザインファイル内の名称。</param>
    /// <returns>デフォルトデータを持つBarcodeオブジェクト。</returns>
    public static Barcode CreateDefaultDataInstance(string sName = "") {
      // Only this factory reaches the private constructor that runs Constructor(). The public
      // parameterless constructor leaves every field at its CLR default: null strings, zero
      // numbers and null settings objects.
      return new Barcode(sName);
    }

    /// <summary>バーコードオブジェクトの新しいインスタンスを初期化します。</summary>
    /// <param name="sName">バーコードオブジェクトのデザインファイル内の名称。</param>
    private Barcode(string sName)
      : base(EnumObjectType.Barcode, sName) {
      // Fills every field with its default after the base class has recorded the object type and
      // name.
      Constructor();
    }

    /// <summary>
    /// For example, a new barcode comes out as JanEan13, in paste mode with empty data, local
    /// variable reference, magnification 1, bar height 1, Code B charset and 22 segments. BarRatio
    /// and CheckDigitType are not assigned here, so they keep the zero value of their enum types.
    /// </summary>
    private void Constructor() {
      m_eDataType = Const.DataType.Default;
      m_sPasteData = string.Empty;
      m_eVariableReference = Const.VariableReference.Default;
      m_oVariableNumber = new VariableNumber();
      m_sVariablePrefix = string.Empty;
      m_sVariableSuffix = string.Empty;
      m_bIsRemoveTrailingSpaces = Const.IsRemoveTrailingSpaces.Default;
      m_eBarcodeType = Const.BarcodeType.Default;
      m_eCharSet = Const.CharSet.Default;
      m_nMagnification = Const.Magnification.Default;
      m_nBarHeight = 1;
      m_eAddCharDescription = Const.AddCharDescription.Default;
      m_oCharDescriptionFontSettings = CharDescriptionFontSettings.CreateDefaultDataInstance();
      m_oCharDescriptionTypeSettings = new CharDescriptionTypeSettings();
      m_nNarrowSpace = Const.NarrowSpace.Default;
      m_nWideSpace = Const.WideSpace.Default;
      m_nNarrowBar = Const.NarrowBar.Default;
      m_nWideBar = Const.WideBar.Default;
      m_oCdAutomaticSettings = new CdAutomaticSettings();
      m_sStartChar = string.Empty;
      m_sStopChar = string.Empty;
      m_nSegment = Const.Segment.Default;
    }

    #endregion

    #region public properties

    /// <summary>
    /// Both flags return constants, so every barcode shows the history-save setting and allows its
    /// position to be edited.
    /// </summary>
    [XmlIgnore]
    public override bool IsVisibleHistorySaveSetting {
      get { return true; }
    }
    
    [XmlIgnore]
    public override bool CanEditPos {
      get { return true; }
    }

    /// <summary>表示オブジェクト名分類を表す文字列を取得します。</summary>
    [XmlIgnore]
    public override string NameString {
      // Reads a localized label from the design manager's base strings under the key
      // "ObjectName.Barcode".
      get { return Manager.Design.GetBaseString("ObjectName.Barcode"); }
    }

    /// <summary>バーコードの種類のシンボル名を表す文字列を取得します。</summary>
    [XmlIgnore]
    public override string TypeString {
      // Looks up the Symbol registered in the printer manager's table for the current BarcodeType.
      // Any exception from that lookup is swallowed and, like a null entry, gives null rather than
      // an empty string.
      get {
        try {
          Symbol oSymbol = Manager.Printer.Symbols[BarcodeType];
          if (oSymbol != null) {
            return oSymbol.ToString();
          }
        } catch { }
        return null;
      }
    }

    /// <summary>データの値を表す文字列を、取得または設定します。</summary>
    [XmlIgnore]
    public override string DataString {
      // Paste mode formats PasteData. Variable mode with a local reference formats the variable
      // name, with prefix and suffix when HasVariableWithText is true. A global reference leaves
      // the result as the empty string. The three formatting helpers belong to the base class.
      get {
        string sDataString = string.Empty;
        switch (DataType) {
          case EnumDataType.Paste:
            sDataString = GetDataStringForPaste(this.PasteData);
            break;
          case EnumDataType.Variable:
            if (VariableReference == EnumVariableReference.Local) {
              if (!this.HasVariableWithText) {
                sDataString = this.GetDataStringForLocalVariable(this.VariableName);
              } else {
                sDataString = this.GetDataStringForLocalVariableWithText(this.VariableName, this.VariablePrefix, this.VariableSuffix);
              }
            }
            break;
        }
        return sDataString;
      }
    }

    /// <summary>データ参照の種類を取得します。</summary>
    [XmlIgnore]
    public override EnumDataReferenceType DataReferenceType {
      // Paste mode always gives Other, whatever variable is stored. In Variable mode, any
      // VariableReference other than Local is handled by the global branch. VariableNumber.IsValid
      // then separates the valid kind from its InValid counterpart, so an invalid number still
      // reports which scope it belongs to.
      get {
        if (DataType == EnumDataType.Paste) {
          return EnumDataReferenceType.Other;
        } else if (VariableReference == EnumVariableReference.Local) {
          if (this.VariableNumber.IsValid) {
            return EnumDataReferenceType.Local;
          } else {
            return EnumDataReferenceType.LocalInValid;
          }
        } else {
          if (this.VariableNumber.IsValid) {
            return EnumDataReferenceType.Global;
          } else {
            return EnumDataReferenceType.GlobalInValid;
          }
        }
      }
    }

    /// <summary>オブジェクトがグローバル変数参照のデータを持つ場合は true 、それ以外の場合は false 。</summary>
    [XmlIgnore]
    public override bool HasGlobalDataReference {
      // True when this barcode's own reference is a valid global one or when the base class
      // reports one. A GlobalInValid reference does not count.
      get {
        if (this.DataReferenceType == EnumDataReferenceType.Global) {
          return true;
        } else if (base.HasGlobalDataReference) {
          return true;
        }

        return false;
      }
    }

    /// <summary>オブジェクトがグローバル変数参照の情報を持つ場合は true 、それ以外の場合は false 。</summary>
    [XmlIgnore]
    public override bool HasGlobalInfoReference {
      // Uses the same rule as HasGlobalDataReference, but defers to base.HasGlobalInfoReference
      // for the inherited part.
      get {
        if (this.DataReferenceType == EnumDataReferenceType.Global) {
          return true;
        } else if (base.HasGlobalInfoReference) {
          return true;
        }

        return false;
      }
    }

    /// <summary>文字説明付加の「付加する」の値を保持しているか否かを取得します。</summary>
    /// <returns>文字説明付加の「付加する」の値を保持している場合は true; 保持していない場合は false。</returns>
    [XmlIgnore]
    public bool HasAddCharDescription {
      // Example: Top with JanEan13 gives true, while Top with StdCartonId_Gs1_128 gives false.
      // GetBarcodeSymbolType still maps Top and Bottom to annotated symbol types for that
      // symbology.
      get {
        EnumAddCharDescription eAddCharDescription = this.AddCharDescription;
        switch (eAddCharDescription) {
          case EnumAddCharDescription.None:
          case EnumAddCharDescription.NoneGuardbarEnabled:
            return false;
          default:
            break;
        }

        // GS1-128 では、付加キャラクタ説明は設定できません。
        if (BarcodeType == EnumSymbolTypes.StdCartonId_Gs1_128) {
          return false;
        }

        return true;
      }
    }

    /// <summary>任意スペースかどうかの値を保持しているかを取得します。</summary>    
    /// <returns>任意スペースかどうかの値を保持している場合は true; 保持していない場合は false。</returns>
    [XmlIgnore]
    public bool IsAnyRatio {
      // True only for EnumBarRatio.AnyRatio; the BarRatio setter raises a notification for this
      // property as well.
      get {
        if (this.BarRatio == EnumBarRatio.AnyRatio) {
          return true;
        }
        return false;
      }
    }

    /// <summary>付加キャラクタ設定欄に[プログラム付加]を追加するか否かを取得します。</summary>    
    /// <returns>付加キャラクタ設定欄に[プログラム付加]を追加する場合は true; それ以外の場合は false。</returns>
    public bool IsAddAnnotationWithProgram {
      // True only for Exist and GuardbarDisabled, the two values for which GetSymbol doubles the
      // description height and SetAnnotation measures text. Any value outside the seven listed
      // cases throws InvalidOperationException. That exception reaches callers such as
      // IsWindowsFontError; SetAnnotationNoUI catches it.
      get {
        bool bIsAddAnnotationWithProgram = false;
        switch (this.AddCharDescription) {
          case EnumAddCharDescription.None:
          case EnumAddCharDescription.NoneGuardbarEnabled:
            bIsAddAnnotationWithProgram = false;
            break;
          case EnumAddCharDescription.GuardbarEnabled:
          case EnumAddCharDescription.Top:
          case EnumAddCharDescription.Bottom:
            bIsAddAnnotationWithProgram = false;
            break;
          case EnumAddCharDescription.Exist:
          case EnumAddCharDescription.GuardbarDisabled:
            bIsAddAnnotationWithProgram = true;
            break;
          default:
            throw new InvalidOperationException();
        }
        return bIsAddAnnotationWithProgram;
      }
    }

    /// <summary>データモードを表す値を取得または設定します。</summary>
    public EnumDataType DataType {
      // Like every setter below, this one stores the value and raises PropertyChanged only when
      // the new value differs, so assigning the current value raises nothing. For strings the
      // comparison is by content.
      get { return m_eDataType; }
      set {
        if (value != m_eDataType) {
          m_eDataType = value;
          NotifyPropertyChanged("DataType");
        }
      }
    }

    /// <summary>データを取得または設定します。</summary>
    public string PasteData {
      get { return m_sPasteData; }
      set {
        if (value != m_sPasteData) {
          m_sPasteData = value;
          NotifyPropertyChanged("PasteData");
        }
      }
    }

    /// <summary>変数参照の種類を取得または設定します。</summary>
    public EnumVariableReference VariableReference {
      get { return m_eVariableReference; }
      set {
        if (value != m_eVariableReference) {
          m_eVariableReference = value;
          NotifyPropertyChanged("VariableReference");
        }
      }
    }

    /// <summary>変数番号を取得または設定します。</summary>
    public VariableNumber VariableNumber {
      get { return m_oVariableNumber; }
      set {
        // VariableName is derived from the number, so it is notified too. Changing members of the
        // existing VariableNumber object bypasses this setter, which is why VariableChanged raises
        // these notifications itself.
        if (value != m_oVariableNumber) {
          m_oVariableNumber = value;
          NotifyPropertyChanged("VariableNumber");
          NotifyPropertyChanged("VariableName");
        }
      }
    }

    /// <summary>変数名を取得します。</summary>
    [XmlIgnore]
    public string VariableName {
      // Resolved through Manager.Variable on every read, with nothing cached. The returned string
      // is whatever the resolver writes to its out parameter.
      get {
        string variableName;
        Manager.Variable.GetVariableName(this.VariableNumber, out variableName);
        return variableName;
      }
    }

    /// <summary>前項付きの変数かどうかの値を保持しているかを取得します。</summary>    
    /// <returns>前項付きの変数かどうかの値を保持している場合は true; 保持していない場合は false。</returns>
    [XmlIgnore]
    public bool HasVariableWithText {
      // Paste mode always gives false, even when a prefix or suffix is stored. Example: Variable
      // mode with an empty prefix and suffix "-X" gives true.
      get {
        if (this.DataType != EnumDataType.Variable) {
          return false;
        }

        return !LibString.IsEmpty(this.VariablePrefix) || !LibString.IsEmpty(this.VariableSuffix);
      }
    }

    /// <summary>前項を取得または設定します。</summary>
    public string VariablePrefix {
      get { return m_sVariablePrefix; }
      set {
        if (value != m_sVariablePrefix) {
          m_sVariablePrefix = value;
          NotifyPropertyChanged("VariablePrefix");
        }
      }
    }

    /// <summary>後項を取得または設定します。</summary>
    public string VariableSuffix {
      get { return m_sVariableSuffix; }
      set {
        if (value != m_sVariableSuffix) {
          m_sVariableSuffix = value;
          NotifyPropertyChanged("VariableSuffix");
        }
      }
    }

    /// <summary>末尾半角スペース取る</summary>
    public bool IsRemoveTrailingSpaces {
      get { return m_bIsRemoveTrailingSpaces; }
      set {
          if (value != m_bIsRemoveTrailingSpaces) {
              m_bIsRemoveTrailingSpaces = value;
              NotifyPropertyChanged("IsRemoveTrailingSpaces");
          }
      }
    }

    /// <summary>バーコードの種類を取得または設定します。</summary>
    public EnumSymbolTypes BarcodeType {
      get { return m_eBarcodeType; }
      set {
        if (value != m_eBarcodeType) {
          m_eBarcodeType = value;
          NotifyPropertyChanged("BarcodeType");
        }
      }
    }

    /// <summary>付加キャラクタ説明の種類を取得または設定します。</summary>
    public EnumAddCharDescription AddCharDescription {
      get { return m_eAddCharDescription; }
      set {
        // HasAddCharDescription depends on this value, so it is notified along with it.
        if (value != m_eAddCharDescription) {
          m_eAddCharDescription = value;
          NotifyPropertyChanged("AddCharDescription");
          NotifyPropertyChanged("HasAddCharDescription");
        }
      }
    }

    /// <summary>文字種設定を取得または設定します。付加キャラクタ説明でガードバーが有効な場合に使用されます。</summary>
    public CharDescriptionTypeSettings CharDescriptionTypeSettings {
      get { return m_oCharDescriptionTypeSettings; }
      set {
        if (value != m_oCharDescriptionTypeSettings) {
          m_oCharDescriptionTypeSettings = value;
          NotifyPropertyChanged("CharDescriptionTypeSettings");
        }
      }
    }

    /// <summary>文字説明フォント設定を取得または設定します。付加キャラクタ説明で内字が有効な場合に使用されます。</summary>
    public CharDescriptionFontSettings CharDescriptionFontSettings {
      get { return m_oCharDescriptionFontSettings; }
      set {
        if (value != m_oCharDescriptionFontSettings) {
          m_oCharDescriptionFontSettings = value;
          NotifyPropertyChanged("CharDescriptionFontSettings");
        }
      }
    }

    /// <summary>バーの高さを取得または設定します。（単位：Dot）</summary>
    public int BarHeight {
      // Measured in dots. ExchangeDpm rescales it, and OptimizePrintAreaShapeSize overwrites it
      // with the drawn height for GS1 composite symbols.
      get { return m_nBarHeight; }
      set {
        if (value != m_nBarHeight) {
          m_nBarHeight = value;
          NotifyPropertyChanged("BarHeight");
        }
      }
    }

    /// <summary>倍率を取得または設定します。（単位：Dot）</summary>
    public int Magnification {
      // Passed as the width argument to GetDrawingSize and used as the factor in
      // GetMinimumBarWidth. ExchangeDpm never lets it drop below 1.
      get { return m_nMagnification; }
      set {
        if (value != m_nMagnification) {
          m_nMagnification = value;
          NotifyPropertyChanged("Magnification");
        }
      }
    }

    /// <summary>バーのスペース比を取得または設定します。</summary>
    public EnumBarRatio BarRatio {
      get { return m_eBarRatio; }
      set {
        // IsAnyRatio is computed from this value and is notified together with it.
        if (value != m_eBarRatio) {
          m_eBarRatio = value;
          NotifyPropertyChanged("BarRatio");
          NotifyPropertyChanged("IsAnyRatio");
        }
      }
    }

    /// <summary>幅狭スペースを取得または設定します。</summary>
    public int NarrowSpace {
      get { return m_nNarrowSpace; }
      set {
        if (value != m_nNarrowSpace) {
          m_nNarrowSpace = value;
          NotifyPropertyChanged("NarrowSpace");
        }
      }
    }

    /// <summary>幅広スペースを取得または設定します。</summary>
    public int WideSpace {
      get { return m_nWideSpace; }
      set {
        if (value != m_nWideSpace) {
          m_nWideSpace = value;
          NotifyPropertyChanged("WideSpace");
        }
      }
    }

    /// <summary>幅狭バーを取得または設定します。</summary>
    public int NarrowBar {
      get { return m_nNarrowBar; }
      set {
        if (value != m_nNarrowBar) {
          m_nNarrowBar = value;
          NotifyPropertyChanged("NarrowBar");
        }
      }
    }

    /// <summary>幅広バーを取得または設定します。</summary>
    public int WideBar {
      get { return m_nWideBar; }
      set {
        if (value != m_nWideBar) {
          m_nWideBar = value;
          NotifyPropertyChanged("WideBar");
        }
      }
    }

    /// <summary>キャラクタセットを取得または設定します。</summary>
    public EnumCharSet CharSet {
      // Only affects Code128, where GetBarcodeSymbolType maps Code A, B and C to separate symbol
      // types.
      get { return m_eCharSet; }
      set {
        if (value != m_eCharSet) {
          m_eCharSet = value;
          NotifyPropertyChanged("CharSet");
        }
      }
    }

    /// <summary>チェックディジット自動設定の設定情報を取得または設定します。</summary>
    public CdAutomaticSettings CdAutomaticSettings {
      get { return m_oCdAutomaticSettings; }
      set {
        if (value != m_oCdAutomaticSettings) {
          m_oCdAutomaticSettings = value;
          NotifyPropertyChanged("CdAutomaticSettings");
        }
      }
    }

    /// <summary>チェックディジットの有無を取得または設定します。</summary>
    public EnumCheckDigitType CheckDigitType {
      // When this is None, GetCdStartStopLength returns 0 whatever start and stop characters are
      // set.
      get { return m_eCheckDigitType; }
      set {
        if (value != m_eCheckDigitType) {
          m_eCheckDigitType = value;
          NotifyPropertyChanged("CheckDigitType");
        }
      }
    }

    /// <summary>スタート文字を取得または設定します。</summary>
    public string StartChar {
      get { return m_sStartChar; }
      set {
        // The enum-typed DisplayStartChar is computed from this string, so it is notified too and
        // bound views refresh.
        if (value != m_sStartChar) {
          m_sStartChar = value;
          NotifyPropertyChanged("StartChar");
          NotifyPropertyChanged("DisplayStartChar");
        }
      }
    }

    /// <summary>ストップ文字を取得または設定します。</summary>
    public string StopChar {
      get { return m_sStopChar; }
      set {
        if (value != m_sStopChar) {
          m_sStopChar = value;
          NotifyPropertyChanged("StopChar");
          NotifyPropertyChanged("DisplayStopChar");
        }
      }
    }

    /// <summary>表示用スタート文字を取得または設定します。</summary>
    [XmlIgnore]
    [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStartCharForNW7))]
    [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStartCharForCode39))]
    public object DisplayStartChar {
      // When StartChar exactly equals one of the NW7 enum names, that value is parsed and
      // returned. Any other string is treated as a Code39 display string and mapped back through
      // DisplayStringAttributeDesign. The property is XmlIgnore, so only the StartChar string is
      // serialized.
      get {
        if (Enum.GetNames(typeof(EnumStartCharForNW7)).Contains(StartChar)) {
          return (EnumStartCharForNW7)Enum.Parse(typeof(EnumStartCharForNW7), StartChar);
        } else {
          return DisplayStringAttributeDesign.GetEnumValue(typeof(EnumStartCharForCode39), StartChar);
        }
      }
      // Null clears StartChar. An NW7 value stores its enum name, while a Code39 value stores its
      // display string rather than its name. A value of any other type leaves StartChar unchanged
      // but still raises the DisplayStartChar notification.
      set {
        if (null == value) {
          StartChar = string.Empty;
        } else if (value is EnumStartCharForNW7) {
          StartChar = value.ToString();
        } else if (value is EnumStartCharForCode39) {
          StartChar = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumStartCharForCode39)
                                                                                               , value);
        }
        NotifyPropertyChanged("DisplayStartChar");
      }
    }

    /// <summary>表示用ストップ文字を取得または設定します。</summary>
    [XmlIgnore]
    [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStopCharForNW7))]
    [XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(EnumStopCharForCode39))]
    public object DisplayStopChar {
      // Mirrors DisplayStartChar for StopChar. A string found in the NW7 name list is parsed as
      // EnumStopCharForNW7; anything else is looked up as a Code39 display string.
      get {
        if (Enum.GetNames(typeof(EnumStartCharForNW7)).Contains(StopChar)) {
          return (EnumStopCharForNW7)Enum.Parse(typeof(EnumStopCharForNW7), StopChar);
        } else {
          return DisplayStringAttributeDesign.GetEnumValue(typeof(EnumStopCharForCode39), StopChar);
        }
      }
      // Uses the same rules as the DisplayStartChar setter, writing to StopChar; its StopChar
      // setter also raises DisplayStopChar before this line raises it again.
      set {
        if (null == value) {
          StopChar = string.Empty;
        } else if (value is EnumStopCharForNW7) {
          StopChar = value.ToString();
        } else if (value is EnumStopCharForCode39) {
          StopChar = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumStopCharForCode39)
                                                                                              , value);
        }
        NotifyPropertyChanged("DisplayStopChar");
      }
    }

    /// <summary>セグメント数を取得または設定します。</summary>
    public int Segment {
      get { return m_nSegment; }
      set {
        if (value != m_nSegment) {
          m_nSegment = value;
          NotifyPropertyChanged("Segment");
        }
      }
    }

    /// <summary>
    /// Both flags return constants, so compact and basic setting views are always offered for
    /// barcodes.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public override bool CanCompactSetting {
      get { return true; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public override bool CanBasicSetting {
      get { return true; }
    }

    /// <summary>表示幅をプロパティの値を基に取得または設定します。（単位：Pixel）</summary>
    [XmlIgnore]
    public override int AreaShapeWidth {
      // Reading comes from the base class. Writing passes the new width with the current height to
      // FitToAreaShapeSize, so both dimensions are written back to the base.
      get { return base.AreaShapeWidth; }
      set {
        this.FitToAreaShapeSize(value, this.AreaShapeHeight);
      }
    }

    /// <summary>表示高さをプロパティの値を基に取得または設定します。（単位：Pixel）</summary>
    [XmlIgnore]
    public override int AreaShapeHeight {
      get { return base.AreaShapeHeight; }
      set {
        this.FitToAreaShapeSize(this.AreaShapeWidth, value);
      }
    }

    /// <summary>表示サイズをプロパティの値を基に取得または設定します。（単位：Pixel）</summary>
    [XmlIgnore]
    public override IntSize AreaShapeSize {
      // Splits the size into width and height and writes both in one FitToAreaShapeSize call.
      get { return base.AreaShapeSize; }
      set {
        var superSize = value;
        this.FitToAreaShapeSize(superSize.Width, superSize.Height);
      }
    }

    /// <summary>表示位置サイズ（Rectangle）をプロパティの値を基に取得または設定します。（単位：Pixel）</summary>
    [XmlIgnore]
    public override IntRect AreaShapeRect {
      // Location is assigned before the size, so the position is in place when the dimensions
      // change.
      get { return base.AreaShapeRect; }
      set {
        this.Location = value.Location;
        this.FitToAreaShapeSize(value.Width, value.Height);
      }
    }

    /// <summary>印字不可能なフォント違反が存在するか否かを取得します。</summary>
    /// <returns>印字不可能なフォント違反が存在すれば、true; それ以外の場合は false を返します。</returns>
    [XmlIgnore]
    public override bool IsWindowsFontError {
      // Only reports an error when the description is program-drawn and uses a Windows font, which
      // is when it is actually printed with that font. IsWindowsFontGDI then picks the GDI
      // log-font check or the typeface check. Printer fonts and descriptions that are not drawn
      // always give false here.
      get {
        if (this.IsAddAnnotationWithProgram &&
            this.CharDescriptionFontSettings != null &&
            this.CharDescriptionFontSettings.FontType == EnumFontType.Windows) {
          if (!this.CharDescriptionFontSettings.IsWindowsFontGDI) {
            return this.IsWindowsFontErrorOnCharDescriptionFontSettings;
          }
          return this.IsWindowsFontGDIErrorOnCharDescriptionFontSettings;
        }

        return false;
      }
    }

    /// <summary>未使用状態の印字不可能なフォント違反が存在するか否かを取得します。</summary>
    /// <returns>未使用状態で印字不可能なフォント違反が存在すれば、true; それ以外の場合は false を返します。</returns>
    [XmlIgnore]
    public override bool IsWindowsFontErrorOnNotUse {
      // Covers the opposite case to IsWindowsFontError: when the description is not drawn with a
      // Windows font, it still checks the stored Windows font name. Example: AddCharDescription
      // None with a stored font name that is no longer installed gives true.
      get {
        if (this.IsAddAnnotationWithProgram &&
            this.CharDescriptionFontSettings != null &&
            this.CharDescriptionFontSettings.FontType == EnumFontType.Windows) {
          return false;
        }
        return this.IsWindowsFontErrorOnCharDescriptionFontSettings;
      }
    }

    /// <summary>フォームオーバーレイ出力可能か取得します。</summary>
    [XmlIgnore]
    public override bool CanFormOverLay {
      // Form overlay output requires fixed pasted data and PrintMode Print; any variable data or
      // other print mode rules it out.
      get {
        if (this.DataType != EnumDataType.Paste) {
          return false;
        }
        if (this.PrintMode != EnumPrintMode.Print) {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// An empty font name counts as an error before any typeface lookup. Otherwise the name must be
    /// usable with the stored weight, stretch and style in WindowsFontTypeFaces.
    /// </summary>
    private bool IsWindowsFontErrorOnCharDescriptionFontSettings {
      get {
        if (string.IsNullOrEmpty(this.CharDescriptionFontSettings.WindowsFontName)) {
          return true;
        }

        if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(this.CharDescriptionFontSettings.WindowsFontName,
                                                             this.CharDescriptionFontSettings.WindowsWeight,
                                                             this.CharDescriptionFontSettings.WindowsStretch,
                                                             this.CharDescriptionFontSettings.WindowsStyle)) {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// A missing log font or an empty face name is an error. Otherwise the face must be installed
    /// as GDI font data or known as a locale font name. When the GDI font data instance is null,
    /// the installation test is skipped and the result is false.
    /// </summary>
    private bool IsWindowsFontGDIErrorOnCharDescriptionFontSettings {
      get {
        if (this.CharDescriptionFontSettings.WindowsGDILogFont == null) {
          return true;
        }
        if (string.IsNullOrEmpty(this.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName)) {
          return true;
        }

        WindowsFontGDIFontData oWindowsFontGDIFontData = WindowsFontGDIFontData.GetInstance();
        if (oWindowsFontGDIFontData != null &&
            !oWindowsFontGDIFontData.IsInstallFontData(this.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName) &&
            !FontService.IsExistLocaleFontName(this.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName)) {
          return true;
        }

        return false;
      }
    }

    #endregion

    #region public methods

    /// <summary>このクラスの新しいインスタンスを作成するための現在のオブジェクトのクローンを作成します。</summary>
    /// <returns>このインスタンスのクローン。</returns>
    public override object Clone() {
      // Starts from base.Clone and then assigns each field. VariableNumber and the three settings
      // objects receive their own Clone, so the copy never shares them, and a null object stays
      // null. Strings and enums are assigned directly.
      Barcode oClone = (Barcode)base.Clone();
      oClone.m_eDataType = this.DataType;
      oClone.m_sPasteData = this.PasteData;
      oClone.m_eVariableReference = this.VariableReference;
      if (this.VariableNumber != null) {
        oClone.m_oVariableNumber = this.VariableNumber.Clone() as VariableNumber;
      } else {
        oClone.m_oVariableNumber = null;
      }
      oClone.m_sVariablePrefix = this.VariablePrefix;
      oClone.m_sVariableSuffix = this.VariableSuffix;
      oClone.m_bIsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;
      oClone.m_eBarcodeType = this.BarcodeType;
      oClone.m_eAddCharDescription = this.AddCharDescription;
      if (this.CharDescriptionTypeSettings != null) {
        oClone.m_oCharDescriptionTypeSettings = this.CharDescriptionTypeSettings.Clone() as CharDescriptionTypeSettings;
      } else {
        oClone.m_oCharDescriptionTypeSettings = null;
      }

      if (this.CharDescriptionFontSettings != null) {
        oClone.m_oCharDescriptionFontSettings = this.CharDescriptionFontSettings.Clone() as CharDescriptionFontSettings;
      } else {
        oClone.m_oCharDescriptionFontSettings = null;
      }
      oClone.m_nBarHeight = this.BarHeight;
      oClone.m_nMagnification = this.Magnification;
      oClone.m_eBarRatio = this.BarRatio;
      oClone.m_nNarrowSpace = this.NarrowSpace;
      oClone.m_nWideSpace = this.WideSpace;
      oClone.m_nNarrowBar = this.NarrowBar;
      oClone.m_nWideBar = this.WideBar;
      oClone.m_eCharSet = this.CharSet;
      if (this.CdAutomaticSettings != null) {
        oClone.m_oCdAutomaticSettings = this.CdAutomaticSettings.Clone() as CdAutomaticSettings;
      } else {
        oClone.m_oCdAutomaticSettings = null;
      }
      oClone.m_eCheckDigitType = this.CheckDigitType;
      oClone.m_sStartChar = this.StartChar;
      oClone.m_sStopChar = this.StopChar;
      oClone.m_nSegment = this.Segment;
      oClone.m_nNarrowSpace = this.NarrowSpace;
      oClone.m_nWideSpace = this.WideSpace;
      oClone.m_nNarrowBar = this.NarrowBar;
      oClone.m_nWideBar = this.WideBar;
      return oClone;
    }

    /// <summary>印字設定変更時の Dpm 変更に伴って調整すべきパラメータを変更する処理を実行します。</summary>
    /// <param name="nOldDpm">旧印字Dpm。</param>
    /// <param name="nNewDpm">新印字Dpm。</param>
    /// <param name="oNewPrinterInfo">IPrinterDesignOption を基に解決された PrinterInfo オブジェクト。旧印字Dpmの取得に使用します（オブジェクトに設定された印字Dpmが旧 Dpm と完全に一致する保障がないため）。</param>
    /// <param name="oDeviceType">印字機種。</param>
    public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo,EnumDeviceType oDeviceType) {
      // The base class converts first, then the description font settings, then each dot-based
      // dimension. Magnification is clamped so that, for example, a converted value of 0 is stored
      // as 1. Segment and CharSet are not DPM-based and stay unchanged. Each setter notifies only
      // if its value actually changed.
      base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);
      if (this.CharDescriptionFontSettings != null) {
        this.CharDescriptionFontSettings.ExchangeDpm(nOldDpm, nNewDpm);
      }
      this.BarHeight = Library.ExchangeDpm(this.BarHeight, nOldDpm, nNewDpm);
      this.Magnification = Math.Max(Library.ExchangeDpm(this.Magnification, nOldDpm, nNewDpm), 1);
      this.NarrowSpace = Library.ExchangeDpm(this.NarrowSpace, nOldDpm, nNewDpm);
      this.WideSpace = Library.ExchangeDpm(this.WideSpace, nOldDpm, nNewDpm);
      this.NarrowBar = Library.ExchangeDpm(this.NarrowBar, nOldDpm, nNewDpm);
      this.WideBar = Library.ExchangeDpm(this.WideBar, nOldDpm, nNewDpm);
    }

    /// <summary>指定した変数を行って取り込まれたローカル変数に変更する処理を行います。</summary>
    /// <param name="oGlobalVariableNumber">参照するグローバル変数番号。</param>
    /// <param name="oLocalVariableNumber">行って取り込まれるローカル変数番号。</param>
    public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber) {
      // After the base handles its part, only a global reference equal to the given global number
      // switches to local. The local number is cloned, so later edits to the caller's object do
      // not reach this barcode. Both setters raise their notifications.
      base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

      // 参照がグローバル指定
      if (this.VariableReference == EnumVariableReference.Global
            // 参照するグローバル変数番号が同じとき
            && this.VariableNumber.Equals(oGlobalVariableNumber)) {
        this.VariableReference = EnumVariableReference.Local;
        this.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
      }
    }

    /// <summary>指定した変数を行って取り込まれたローカル変数から元のグローバル変数に戻す処理を行います。</summary>
    /// <param name="oLocalVariableNumber">行って取り込まれるローカル変数番号。</param>
    /// <param name="oGlobalVariableNumber">参照するグローバル変数番号。</param>
    public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber) {
      // The reverse of ImportVariable: a local reference equal to the given local number switches
      // back to global. The passed global VariableNumber object itself is stored, without a clone.
      base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

      // 参照がローカル指定
      if (this.VariableReference == EnumVariableReference.Local
            // 参照するローカル変数番号が同じとき
            && this.VariableNumber.Equals(oLocalVariableNumber)) {
        this.VariableReference = EnumVariableReference.Global;
        this.VariableNumber = oGlobalVariableNumber;
      }
    }

    /// <summary>このオブジェクトが参照しているグローバル変数の情報を取得します。</summary>
    public override List<VariableNumber> GetGlobalVariableNumbers() {
      // Adds this barcode's own number to the base list only in Variable mode with a global
      // reference and a non-null, valid number. Paste mode therefore never contributes a number,
      // even if one is stored.
      List<VariableNumber> variableNumbers = base.GetGlobalVariableNumbers();
      if (this.DataType == EnumDataType.Variable &&
          this.VariableReference == EnumVariableReference.Global &&
          VariableNumber != null && VariableNumber.IsValid) {
        variableNumbers.Add(VariableNumber);
      }

      return variableNumbers;
    }

    /// <summary>このオブジェクトが参照しているローカル変数の情報を取得します。</summary>
    public override List<VariableNumber> GetLocalVariableNumbers() {
      // Uses the same rule as GetGlobalVariableNumbers for local references, so each barcode adds
      // at most one number of its own to the base list.
      List<VariableNumber> variableNumbers = base.GetLocalVariableNumbers();
      if (this.DataType == EnumDataType.Variable &&
          this.VariableReference == EnumVariableReference.Local &&
          VariableNumber != null && VariableNumber.IsValid) {
        variableNumbers.Add(VariableNumber);
      }

      return variableNumbers;
    }

    /// <summary>テンプレート変数を変更する処理を実行します。</summary>
    public override void VariableChanged() {
      // After the base runs, a local reference whose variable no longer exists in Manager.Variable
      // has its Number set to 0 on the existing object. Because the setter is bypassed, the four
      // notifications are raised explicitly, including DataString, which depends on the variable
      // name.
      base.VariableChanged();

      if (this.VariableReference == EnumVariableReference.Local) {
        if (Manager.Variable.HasVariable(this.VariableNumber)) {
          // OK
        } else {
          // NG
          this.VariableNumber.Number = 0;
        }
      }

      NotifyPropertyChanged("VariableNumber");
      NotifyPropertyChanged("VariableName");
      NotifyPropertyChanged("VariableReference");
      NotifyPropertyChanged("DataString");
    }
    
    /// <summary>
    /// The base assigns both out values first, which satisfies the out-parameter rule. They are
    /// replaced by this barcode's prefix and suffix only when HasVariableWithText is true. The
    /// result is true only then, and the base's return value is not used.
    /// </summary>
    public override bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix) {
      base.GetVariableWithText(out sVariablePrefix, out sVariableSuffix);
      if (this.HasVariableWithText) {
        sVariablePrefix = this.VariablePrefix;
        sVariableSuffix = this.VariableSuffix;
        return true;
      }
      return false;
    }

    /// <summary>印字不可能なフォント設定を復元させます。</summary>
    public override void WindowsFontRecovery() {
      // Returns early only when both the typeface check and the GDI log-font check report no
      // error. Both checks run whether or not IsWindowsFontGDI is set.
      if (!this.IsWindowsFontErrorOnCharDescriptionFontSettings &&
          !this.IsWindowsFontGDIErrorOnCharDescriptionFontSettings) {
        return;
      }

      bool bWindowsFontRecovery = false;
      CharDescriptionFontSettings oCharDescriptionFontSettings = this.CharDescriptionFontSettings;
      // Special case for a typeface-based font whose name is set, whose Win32 family name is
      // empty, and whose name appears in the PUDHinban family list. The closest default PUDHinban
      // typeface for the current bold and italic flags is applied, passing false as SetFont's last
      // argument.
      if (oCharDescriptionFontSettings != null &&
          !oCharDescriptionFontSettings.IsWindowsFontGDI &&
          !string.IsNullOrEmpty(oCharDescriptionFontSettings.WindowsFontName) &&
          string.IsNullOrEmpty(oCharDescriptionFontSettings.Win32FamilyName) &&
          WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(oCharDescriptionFontSettings.WindowsFontName)) {
        TypeFaceItem oBestTypeFaceName;
        if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(oCharDescriptionFontSettings.IsWindowsFontBold, oCharDescriptionFontSettings.IsWindowsFontItalic, out oBestTypeFaceName)) {
          oCharDescriptionFontSettings.SetFont(oBestTypeFaceName.FontFamilyName,
                                               oBestTypeFaceName.FontFamilyNameCulture,
                                               oBestTypeFaceName.FontStyle,
                                               oBestTypeFaceName.FontWeight,
                                               oBestTypeFaceName.FontStretch,
                                               oBestTypeFaceName.Win32FamilyName,
                                               oBestTypeFaceName.Win32FamilyNameCulture,
                                               false);
          bWindowsFontRecovery = true;
        }
      }

      // When the PUDHinban replacement succeeded nothing more is done; otherwise the general
      // fallback below runs.
      if (bWindowsFontRecovery) {
        return;
      }

      // The general fallback takes the Win32 family of the design's default typeface, with bold
      // and italic matching the current font, and applies it. Typeface-based settings get it
      // through SetFont with true as the last argument; GDI settings have their log font rewritten
      // instead.
      if (oCharDescriptionFontSettings != null) {
        WindowsFontTypeFaces oWindowsFontTypeFaces = WindowsFontTypeFaces.GetInstance();
        TypeFaceItem oDesignTypeface = oWindowsFontTypeFaces.DesignTypeface;
        if (!oCharDescriptionFontSettings.IsWindowsFontGDI) {
          TypeFaceItem oTypeFaceItem = oWindowsFontTypeFaces.GetTypeFaceFromWin32Family(oDesignTypeface.Win32FamilyName,
                                                                                        oCharDescriptionFontSettings.IsWindowsFontBold,
                                                                                        oCharDescriptionFontSettings.IsWindowsFontItalic,
                                                                                        false);
          oCharDescriptionFontSettings.SetFont(oTypeFaceItem.FontFamilyName,
                                               oTypeFaceItem.FontFamilyNameCulture,
                                               oTypeFaceItem.FontStyle,
                                               oTypeFaceItem.FontWeight,
                                               oTypeFaceItem.FontStretch,
                                               oTypeFaceItem.Win32FamilyName,
                                               oTypeFaceItem.Win32FamilyNameCulture,
                                               true);
        } else {
          // Without a GDI log font, bold and italic are taken from the font settings instead.
          bool bBold = (CharDescriptionFontSettings.WindowsGDILogFont != null) ? ((int)CharDescriptionFontSettings.WindowsGDILogFont.lfWeight > FontWeights.Normal.ToOpenTypeWeight()) : oCharDescriptionFontSettings.IsWindowsFontBold;
          bool bItalic = (CharDescriptionFontSettings.WindowsGDILogFont != null) ? CharDescriptionFontSettings.WindowsGDILogFont.lfItalic : oCharDescriptionFontSettings.IsWindowsFontItalic;
          // With a log font, bold means a weight above FontWeights.Normal's OpenType weight of
          // 400. For example, lfWeight 700 gives true and 400 gives false; italic comes from
          // lfItalic.
          TypeFaceItem oTypeFaceItem = oWindowsFontTypeFaces.GetTypeFaceFromWin32Family(oDesignTypeface.Win32FamilyName,
                                                                                        bBold,
                                                                                        bItalic,
                                                                                        false);
          // Only an existing log font is rewritten. An installed GDI face uses the family name as
          // is, and a locale-known name is converted through FontService's dictionary. Otherwise
          // lfFaceName stays unchanged.
          if (oCharDescriptionFontSettings.WindowsGDILogFont != null) {
            if (WindowsFontGDIFontData.GetInstance().IsInstallFontData(oTypeFaceItem.FontFamilyName)) {
              oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName = oTypeFaceItem.FontFamilyName;
            } else if (FontService.IsExistLocaleFontName(oTypeFaceItem.FontFamilyName)) {
              oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName = FontService.GetDictFontConvert()[oTypeFaceItem.FontFamilyName];
            }
            // Empty display and UI names are filled from the resulting face name, so the settings
            // no longer count as having an empty font name.
            if (string.IsNullOrEmpty(oCharDescriptionFontSettings.WindowsFontName)) {
              oCharDescriptionFontSettings.WindowsFontName = oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
            }
            if (string.IsNullOrEmpty(oCharDescriptionFontSettings.WindowsFontUIName)) {
              oCharDescriptionFontSettings.WindowsFontUIName = oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
            }
            // The weight comes from the chosen typeface and italic from the flag computed above.
            // The character set is reset to DEFAULT_CHARSET so the face name alone decides the
            // font.
            oCharDescriptionFontSettings.WindowsGDILogFont.lfWeight = (TELRIVIA.MLV5.Win32APIs.GDI32.FontWeight)oTypeFaceItem.FontWeight;
            oCharDescriptionFontSettings.WindowsGDILogFont.lfItalic = bItalic;
            oCharDescriptionFontSettings.WindowsGDILogFont.lfCharSet = LogFontCharSet.DEFAULT_CHARSET;
          }
        }
      }
    }

    /// <summary>スタートストップ文字が使用可能かどうかを調べます。</summary>
    /// <returns>使用可能なら true。</returns>
    public bool CanStartStop() {
      // Only the Codabar variants (plain, Satoc, short) and Code39 accept start and stop
      // characters; every other symbology returns false.
      if (BarcodeType == EnumSymbolTypes.Codabar
        || BarcodeType == EnumSymbolTypes.SatocCodabar
        || BarcodeType == EnumSymbolTypes.ShortCodabar
        || BarcodeType == EnumSymbolTypes.Code39) {
        return true;
      }
      return false;
    }

    /// <summary>チェックデジットを作成する際に使用する文字列のバイト数を計算します。</summary>
    /// <param name="oEncoding">バイト数の計算に使用するエンコーディング。</param>
    /// <returns>使用文字バイト数</returns>
    public int GetCdStartStopLength(System.Text.Encoding oEncoding) {
      // Gives 0 when no check digit is used or its settings are null. Otherwise it counts 1 plus
      // the encoded bytes of the start and stop characters, where the symbology allows them.
      // Example: Code39 with one single-byte start character and one single-byte stop character
      // gives 1 + 1 + 1 = 3.
      if (CheckDigitType == EnumCheckDigitType.None
        || CdAutomaticSettings == null) {
        return 0;
      }

      int len = 1;
      if (CanStartStop()) {
        if (!string.IsNullOrEmpty(StartChar)) {
          len += oEncoding.GetByteCount(StartChar);
        }
        if (!string.IsNullOrEmpty(StopChar)) {
          len += oEncoding.GetByteCount(StopChar);
        }
      }
      return len;
    }

    /// <summary>バーの最小幅を取得します。</summary>
    /// <param name="nPrinterDpm">プリンタのDPM</param>
    /// <param name="bIsBarRatio">バー比を使用するかのフラグ</param>
    /// <returns>単位（cm）の最小幅</returns>
    public double GetMinimumBarWidth(double nPrinterDpm, bool bIsBarRatio) {
      // 最小幅
      int mw = 1;
      // Without the ratio flag the minimum is one module. With it, only Narrow2_Wide5 raises the
      // narrow element to 2 modules; every other ratio keeps 1.
      if (bIsBarRatio == true) {
        switch (BarRatio) {
          case EnumBarRatio.Narrow1_Wide2:
          case EnumBarRatio.Narrow1_Wide3:
            mw = 1;
            break;
          case EnumBarRatio.Narrow2_Wide5:
            mw = 2;
            break;
          case EnumBarRatio.AnyRatio:
          default:
            mw = 1;
            break;
        }
      }

      // The int product is divided by the double DPM, so the result is fractional. Example:
      // Narrow2_Wide5, Magnification 3 and DPM 8 give 2 * 3 / 8 = 0.75.
      return (mw * Magnification / nPrinterDpm);
    }
    /// <summary>印字履歴保存ように、印字データを戻します。</summary>
    /// <param name="value">印字データ</param>
    /// <param name="mlEncoding">符号化方式情報</param>
    /// <returns>印字履歴のデータ</returns>
    public string GetPrintHistoryValue(string value, MLEncoding mlEncoding) {
      // Round-trips the value through CommandBuilder's byte conversion and decodes it with the
      // same encoding, so the history records the text as it is sent for printing.
      byte[] data = CommandBuilder.GetByteData(value, mlEncoding.Encoding, false);
      return mlEncoding.Encoding.GetString(data);
    }

    /// <summary>印字領域サイズを最適化する処理を実行します。</summary>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。</param>
    /// <returns>オプティマイザが実行された場合は true; それ以外の場合は false。</returns>
    public override bool OptimizePrintAreaShapeSize(Printer.Printer oPrinter) {
      // If the base optimization throws ArgumentNullException, no size is changed and the result
      // is false.
      try {
        base.OptimizePrintAreaShapeSize(oPrinter);
      } catch (ArgumentNullException) {
        return false;
      }

      // The order matters: the symbol is built from barcode data first, then the description text
      // is derived and measured. The two offsets below depend on where the description sits
      // relative to the bars.
      object oSymbol = this.CreateSymbol(oPrinter);
      string sAnnotationData = this.GetSymbolData(DataTypes.Annotation, oPrinter);
      System.Drawing.Rectangle oAnnotationRectangle = this.SetAnnotationNoUI(sAnnotationData, oPrinter);

      // 説明文による描画領域を掛け持つシンボルの描画領域の上下左右に与えるオフセット。
      System.Drawing.Point oBarcodeOffsetStart = new System.Drawing.Point();
      System.Drawing.Point oBarcodeOffsetEnd = new System.Drawing.Point();
      System.Drawing.Point oAnnotationOffsetStart = new System.Drawing.Point();
      System.Drawing.Point oAnnotationOffsetEnd = new System.Drawing.Point();
      // Center and Even add no offsets. For Right, a negative description X extends the
      // description's end, while a positive X pushes the bars' end. For Left and unknown values, a
      // negative X shifts the bars' start and a positive X shifts the description's start.
      // Example: Left with X = -5 gives a bar start offset of 5.
      switch (this.CharDescriptionFontSettings.AreaHorizontalAlignment) {
        case EnumAreaHorizontalAlignment.Center:
          break;
        case EnumAreaHorizontalAlignment.Right:
          if (oAnnotationRectangle.X < 0) {
            oAnnotationOffsetEnd.X = -oAnnotationRectangle.X;
          } else {
            oBarcodeOffsetEnd.X = oAnnotationRectangle.X;
          }
          break;
        case EnumAreaHorizontalAlignment.Even:
          break;
        case EnumAreaHorizontalAlignment.Left:
        default:
          if (oAnnotationRectangle.X < 0) {
            oBarcodeOffsetStart.X = -oAnnotationRectangle.X;
          } else {
            oAnnotationOffsetStart.X = oAnnotationRectangle.X;
          }
          break;
      }
      oAnnotationOffsetStart.Y = oAnnotationRectangle.Y;

      if (oSymbol is BarcodeSymbol) {
        // 現在の Dpm に従うシンボルの太さを取得。
        BarcodeSymbol oBarcodeSymbol = (BarcodeSymbol)oSymbol;
        // The area width is the larger of the bars and the description, each with its offsets.
        // Example: bars 100 wide with start offset 5, description 120 wide, gives max(105, 120) =
        // 120. Writing AreaShapeWidth goes through the override to FitToAreaShapeSize.
        System.Drawing.Size szSize = oBarcodeSymbol.GetDrawingSize(Magnification, BarHeight);
        if (!szSize.IsEmpty) {
          if (szSize.Width > 0) {
            int nWidth = szSize.Width + oBarcodeOffsetStart.X + oBarcodeOffsetEnd.X;
            int nTapeWidth = oAnnotationRectangle.Width + oAnnotationOffsetStart.X + oAnnotationOffsetEnd.X;
            int nMaxWidth = Math.Max(nWidth, nTapeWidth);
            if (AreaShapeWidth != nMaxWidth) {
              AreaShapeWidth = nMaxWidth;
            }
          }
          if (szSize.Height > 0) {
            // Height stacks bars, description and the description's vertical interval. Example:
            // bars 80, description 20 and interval 5 give 105. A zero width or height leaves that
            // dimension unchanged.
            int nHeight = szSize.Height + oAnnotationRectangle.Height + oAnnotationRectangle.Y;
            if (this.AreaShapeHeight != nHeight) {
              this.AreaShapeHeight = nHeight;
            }
          }
        }
      } else if (oSymbol is GS1CompositeSymbol) {
        // 現在の Dpm に従うシンボルの太さを取得。
        GS1CompositeSymbol oGS1CompositeSymbol = (GS1CompositeSymbol)oSymbol;
        // Same sizing as for linear barcodes, except that BarHeight is afterwards set to the
        // composite symbol's drawn height, so later layouts start from the actual height.
        System.Drawing.Size szSize = oGS1CompositeSymbol.GetDrawingSize(this.Magnification, BarHeight);
        if (!szSize.IsEmpty) {
          if (szSize.Width > 0) {
            int nWidth = szSize.Width + oBarcodeOffsetStart.X + oBarcodeOffsetEnd.X;
            int nTapeWidth = oAnnotationRectangle.Width + oAnnotationOffsetStart.X + oAnnotationOffsetEnd.X;
            int nMaxWidth = Math.Max(nWidth, nTapeWidth);
            if (AreaShapeWidth != nMaxWidth) {
              this.AreaShapeWidth = nMaxWidth;
            }
          }
          if (szSize.Height > 0) {
            int nHeight = szSize.Height + oAnnotationRectangle.Height + oAnnotationRectangle.Y;
            if (this.AreaShapeHeight != nHeight) {
              AreaShapeHeight = nHeight;
            }
            if (BarHeight != szSize.Height) {
              BarHeight = szSize.Height;
            }
          }
        }
      }

      // True is returned even when no symbol could be built or it is of neither type; in that case
      // the area keeps its size.
      return true;
    }

    /// <summary>
    /// Maps the design symbology to the drawing library's linear symbol type. GS1 DataBar types are
    /// not listed and throw InvalidOperationException, which GetSymbol uses to fall through to the
    /// composite symbol.
    /// </summary>
    public LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes GetBarcodeSymbolType() {
      LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes oSymbolType;

      switch (this.BarcodeType) {
        case EnumSymbolTypes.JanEan13:
          // For the EAN and UPC-A families, GuardbarEnabled selects the annotated variant and
          // NoneGuardbarEnabled selects the guard-bar-only variant. Every other description
          // setting selects the plain symbol.
          if (this.AddCharDescription == EnumAddCharDescription.GuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean13Annotation;
          } else if (this.AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean13GuardBar;
          } else {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean13;
          }
          break;
        case EnumSymbolTypes.JanEan8:
          if (this.AddCharDescription == EnumAddCharDescription.GuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean8Annotation;
          } else if (this.AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean8GuardBar;
          } else {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean8;
          }
          break;
        case EnumSymbolTypes.Codabar:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Codabar;
          break;
        case EnumSymbolTypes.Code39:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code39;
          break;
        case EnumSymbolTypes.Code128:
          // Code128 splits on CharSet into the A, B and C variants; any other charset selects the
          // generic Code128 type.
          switch (this.CharSet) {
            case EnumCharSet.CodeA:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code128A;
              break;
            case EnumCharSet.CodeB:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code128B;
              break;
            case EnumCharSet.CodeC:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code128C;
              break;
            default:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code128;
              break;
          }
          break;
        case EnumSymbolTypes.UpcE:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcE;
          break;
        case EnumSymbolTypes.UpcAddon:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcAddOn;
          break;
        case EnumSymbolTypes.StdCartonId_Gs1_128:
          // For the standard carton GS1-128 type, only Top and Bottom select an annotated variant;
          // all other description settings give the plain GS1128 type.
          switch (this.AddCharDescription) {
            case EnumAddCharDescription.Top:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.GS1128AnnotationTop;
              break;
            case EnumAddCharDescription.Bottom:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.GS1128AnnotationBottom;
              break;
            default:
              oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.GS1128;
              break;
          }
          break;
        case EnumSymbolTypes.UpcA_Printer:
          if (this.AddCharDescription == EnumAddCharDescription.GuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcA2Annotation;
          } else if (this.AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcA2GuardBar;
          } else {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcA2;
          }
          break;
        case EnumSymbolTypes.UpcA:
          if (this.AddCharDescription == EnumAddCharDescription.GuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcAAnnotation;
          } else if (this.AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled) {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcAGuardBar;
          } else {
            oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.UpcA;
          }
          break;
        case EnumSymbolTypes.Itf:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Interleaved2of5;
          break;
        case EnumSymbolTypes.Industrial2of5:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Industrial2of5;
          break;
        case EnumSymbolTypes.Matrix2of5:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Matrix2of5;
          break;
        case EnumSymbolTypes.ShortCodabar:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.NW7Short;
          break;
        case EnumSymbolTypes.SatocCodabar:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.NW7Satoc;
          break;
        case EnumSymbolTypes.Code93:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Code93;
          break;
        case EnumSymbolTypes.Gs1_128:
          oSymbolType = LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes.Ean128;
          break;
        default:
          throw new InvalidOperationException();
      }

      return oSymbolType;
    }

    /// <summary>
    /// All four widths are passed whatever the ratio type is, so a fixed ratio still carries the
    /// stored custom widths.
    /// </summary>
    public LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioSettings GetBarcodeBarRatioSettings() {
      LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes oBarRatioType = this.GetBarcodeBarRatioType();
      int nNarrowSpace = this.NarrowSpace;
      int nNarrowBar = this.NarrowBar;
      int nWideSpace = this.WideSpace;
      int nWideBar = this.WideBar;

      return new LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioSettings(oBarRatioType, nNarrowSpace, nNarrowBar, nWideSpace, nWideBar);
    }

    /// <summary>
    /// Each EnumBarRatio value maps one-to-one; an unknown value throws InvalidOperationException,
    /// which GetSymbol catches like an unsupported symbology.
    /// </summary>
    public LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes GetBarcodeBarRatioType() {
      LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes oBarRatioType;
      switch (this.BarRatio) {
        case EnumBarRatio.Narrow1_Wide2:
          oBarRatioType = LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes.Narrow1Wide2;
          break;
        case EnumBarRatio.Narrow1_Wide3:
          oBarRatioType = LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes.Narrow1Wide3;
          break;
        case EnumBarRatio.Narrow2_Wide5:
          oBarRatioType = LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes.Narrow2Wide5;
          break;
        case EnumBarRatio.AnyRatio:
          oBarRatioType = LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioTypes.AnyRatio;
          break;
        default:
          throw new InvalidOperationException();
      }

      return oBarRatioType;
    }

    /// <summary>
    /// Covers the seven GS1 DataBar variants. Any other type throws, so a symbology found in
    /// neither mapping makes GetSymbol return null.
    /// </summary>
    public LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes GetGS1CompositeSymbolType() {
      LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes oSymbolType;

      switch (this.BarcodeType) {
        case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarOmnidirectional;
          break;
        case EnumSymbolTypes.Gs1DataBar_Truncated:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarTruncated;
          break;
        case EnumSymbolTypes.Gs1DataBar_Stacked:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarStacked;
          break;
        case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarStackedOmnidirectional;
          break;
        case EnumSymbolTypes.Gs1DataBar_Limited:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarLimited;
          break;
        case EnumSymbolTypes.Gs1DataBar_Expanded:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarExpanded;
          break;
        case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
          oSymbolType = LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarExpandedStacked;
          break;
        default:
          throw new InvalidOperationException();
      }

      return oSymbolType;
    }

    #endregion
    #region private methods
    /// <summary>表示サイズを、データの長さと倍率に従う値へ変更します。</summary>
    /// <param name="nNewWidth">表示 Width の変更後の値。（単位：Pixel）</param>
    /// <param name="nNewHeight">表示 Height の変更後の値。（単位：Pixel）</param>
    private void FitToAreaShapeSize(int nNewWidth, int nNewHeight) {
      // Writes through base so the overridden AreaShape setters are not re-entered, which would
      // recurse. Width is written before height.
      base.AreaShapeWidth = nNewWidth;
      base.AreaShapeHeight = nNewHeight;
    }

    /// <summary>バーコードシンボルを取得します。</summary>
    /// <param name="data">バーコード化するデータ文字列。</param>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。</param>
    /// <returns>バーコードシンボルのオブジェクト。</returns>
    public object GetSymbol(string data, Printer.Printer oPrinter) {
      // An unknown or unavailable printer codepage throws from GetEncoding; the system default
      // encoding is used instead.
      System.Text.Encoding oEncoding;
      object oSymbol = null;
      try {
        oEncoding = System.Text.Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
      } catch {
        oEncoding = System.Text.Encoding.Default;
      }

      if (oSymbol == null) {
        try {
          LanbeVo.Designer.Drawing.BarcodeSymbol.SymbolTypes oSymbolType = this.GetBarcodeSymbolType();
          LanbeVo.Designer.Drawing.BarcodeSymbol.BarRatioSettings oBarRatioSettings = this.GetBarcodeBarRatioSettings();
          string sCharType;
          bool bBarCodeAnnotionTwoSize = false;
          bool bDotMatrix = false;
          System.Drawing.Size szAnnotationSize;
          // GuardbarEnabled picks the printer font whose model equals the CharType, and CharType
          // "S" sets the dot-matrix flag. Exist and GuardbarDisabled pick the first OCR-B font and
          // double the description height (size 1 by 2). Every other setting keeps size 1 by 1
          // with an empty char type.
          switch (this.AddCharDescription) {
            case EnumAddCharDescription.GuardbarEnabled:
              sCharType = this.CharDescriptionTypeSettings.CharType;
              szAnnotationSize = new System.Drawing.Size(1, 1);
              if (sCharType == "S") {
                bDotMatrix = true;
              }
              break;
            case EnumAddCharDescription.GuardbarDisabled:
            case EnumAddCharDescription.Exist:
              bBarCodeAnnotionTwoSize = true;
              sCharType = string.Empty;
              szAnnotationSize = new System.Drawing.Size(1, 2);
              break;
            default:
              sCharType = string.Empty;
              szAnnotationSize = new System.Drawing.Size(1, 1);
              break;
          }

          Font oAnnotationFont = null;
          if (oPrinter != null) {
            // The first matching font in the printer's list wins; with no match the symbol is
            // built without a description font and with an empty size.
            foreach (Font oFont in oPrinter.PrinterInfo.Fonts) {
              if (bBarCodeAnnotionTwoSize) {
                if (oFont.FontBasic.Type == EnumFontTypes.OcrB) {
                  oAnnotationFont = oFont;
                  break;
                }
              } else {
                if (oFont.FontBasic.Model == sCharType) {
                  oAnnotationFont = oFont;
                  break;
                }
              }
            }
          }

          System.Drawing.Size szAnnotationFontSize;
          System.Drawing.Font definedFont;
          if (oAnnotationFont == null) {
            definedFont = null;
            szAnnotationFontSize = System.Drawing.Size.Empty;
          } else {
            LogFont oFont = oAnnotationFont.LogFont;
            // Example: a printer font 10 high with size 1 by 2 gives lfHeight 10 * 2 * 2 = 40 and
            // a description size 20 high. With size 1 by 1 it gives lfHeight 20 and a height of
            // 10. The other log-font fields are copied unchanged.
            LOGFONT logFont = new LOGFONT() {
              lfHeight = oFont.Height * Math.Max(szAnnotationSize.Width, szAnnotationSize.Height) * 2,
              lfWidth = oFont.Width,
              lfEscapement = oFont.Escapement,
              lfOrientation = oFont.Orientation,
              lfWeight = oFont.Weight,
              lfItalic = oFont.Italic,
              lfUnderline = oFont.Underline,
              lfStrikeOut = oFont.StrikeOut,
              lfCharSet = oFont.CharSet,
              lfOutPrecision = oFont.OutPrecision,
              lfClipPrecision = oFont.ClipPrecision,
              lfQuality = oFont.Quality,
              lfPitchAndFamily = oFont.PitchAndFamily,
              lfFaceName = oFont.FaceName
            };
            definedFont = System.Drawing.Font.FromLogFont(logFont);
            szAnnotationFontSize = new System.Drawing.Size(oFont.Width * szAnnotationSize.Width,
                                              oFont.Height * szAnnotationSize.Height);
          }
          // Guard bars are enabled only when the printer's symbol command reports its guard bar
          // height type as Include.
          bool bGuardbarActivate = oPrinter.PrinterInfo.SymbolCommand.GuardbarHeightType == EnumGuardbarHeightTypes.Include;
          oSymbol = new LanbeVo.Designer.Drawing.BarcodeSymbol(oSymbolType,
                                                                          oBarRatioSettings,
                                                                          bGuardbarActivate,
                                                                          data,
                                                                          definedFont,
                                                                          szAnnotationFontSize,
                                                                          oEncoding,
                                                                          bDotMatrix);
        } catch (InvalidOperationException) {
        }
      }

      // Reached when the linear mapping threw; the data is encoded to bytes with the printer
      // encoding and handed to the composite symbol with the segment count.
      if (oSymbol == null) {
        try {
          LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes oSymbolType = this.GetGS1CompositeSymbolType();
          int nSegment = this.Segment;
          byte[] data8byte = oEncoding.GetBytes(data);
          oSymbol = new LanbeVo.Designer.Drawing.GS1CompositeSymbol(oSymbolType,
                                                                               nSegment,
                                                                               data8byte);
        } catch (InvalidOperationException) {
        }
      }

      // Null when neither mapping accepts the BarcodeType, or when a constructor threw
      // InvalidOperationException.
      return oSymbol;
    }
    /// <summary>付加キャラクタ説明の文字列を描画する領域を取得します。</summary>
    /// <param name="data">説明部を印字する文字列を指定します。</param>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。印字用データのフォント参照に使用されます。</param>
    /// <returns>描画領域を表す Rectangle 。</returns>
    private System.Drawing.Rectangle SetAnnotation(string data, Printer.Printer oPrinter) {
      // Measures the description text with a CustomTextControl configured like the on-screen
      // rendering and converts the result to dots. It returns an empty rectangle when no
      // description is drawn or when measuring fails.
      System.Drawing.Rectangle oAnnotationRectangle = System.Drawing.Rectangle.Empty;
      CustomTextControl oCustomTextControl = new CustomTextControl();
      try {
        if (this.AddCharDescription == EnumAddCharDescription.Exist || this.AddCharDescription == EnumAddCharDescription.GuardbarDisabled) {
          CharDescriptionFontSettings oCharDescriptionFontSettings = this.CharDescriptionFontSettings;
          switch (oCharDescriptionFontSettings.FontType) {
            case EnumFontType.Printer: {
                oCustomTextControl.IsDrawGDI = false;
                Font oSelectedFont = null;
                // The printer font is found by matching its model to PrinterFontName; the first
                // match is used.
                foreach (Font oFont in oPrinter.PrinterInfo.Fonts) {
                  if (oFont.FontBasic.Model == oCharDescriptionFontSettings.PrinterFontName) {
                    oSelectedFont = oFont;
                    break;
                  }
                }
                oCustomTextControl.IsPrinterFont = true;
                bool bBold;
                bool bProportional;
                // Without a matching printer font, the family and size of a freshly created
                // CustomTextControl are used, with width 0, and bold and proportional spacing are
                // off.
                if (oSelectedFont == null) {
                  // Fontが無い場合、FontSizeを0にする
                  bBold = false;
                  bProportional = false;
                  // すべての情報を保持するクラスなのでこの時点でオブジェクト化しておく。
                  CustomTextControl oTextControl = new CustomTextControl();
                  // UI表示時に使用するフォント設定
                  oCustomTextControl.FontFamilySource = oTextControl.FontFamily.Source;
                  oCustomTextControl.Win32FamilyName = string.Empty;
                  oCustomTextControl.FontFamily = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oCustomTextControl.FontFamilySource));
                  oCustomTextControl.FontSize = oTextControl.FontSize;
                  oCustomTextControl.FontWidth = 0;
                  // 与えられた Font の値を固定にする。
                  oCustomTextControl.IsFontSizeFixed = false;
                } else {
                  // Bold requires both the printer's CanBold for this model and the user's bold
                  // flag; proportional spacing likewise requires printer support and the user
                  // flag.
                  bBold = oPrinter.PrinterInfo.CanBold(oSelectedFont.FontBasic.Model,
                           oCharDescriptionFontSettings.PrinterFontWidth,
                           oCharDescriptionFontSettings.PrinterFontWidth)
                         && oCharDescriptionFontSettings.IsPrinterFontBold;
                  bProportional = oPrinter.PrinterInfo.CanProportional(oSelectedFont.FontBasic.Model)
                         && oCharDescriptionFontSettings.IsPrinterFontProportional;
                  LogFont oLogFont = oSelectedFont.LogFont;
                  // UI表示時に使用するフォント設定
                  oCustomTextControl.FontFamilySource = TextShapeDrawing.GetPrinterFontFamilyPrint(bProportional, oSelectedFont).Source;
                  oCustomTextControl.Win32FamilyName = string.Empty;
                  oCustomTextControl.FontFamily = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oCustomTextControl.FontFamilySource));
                  // Outline and scalable fonts convert the stored outline height and width from
                  // dots to pixels. The width is halved, and it is 0 when proportional spacing is
                  // on.
                  if (oSelectedFont.IsOutlineFont) {
                    // アウトラインフォント
                    oCustomTextControl.FontSize = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,                                 // 単位：Dot→Byte
                                                                      Math.Abs(this.CharDescriptionFontSettings.PrinterFontOutlineHeight),     // 値
                                                                      LibImage.DpiY);                  // 単位：Pixel
                    oCustomTextControl.FontWidth = bProportional ? 0 : Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,   // 単位：Dot→Pixel
                                                                       Math.Abs(this.CharDescriptionFontSettings.PrinterFontOutlineWidth),      // 値
                                                                       LibImage.DpiX) / 2;               // 単位：Pixel
                    oCustomTextControl.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontOutlineHeight;
                    oCustomTextControl.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontOutlineWidth;
                    if (oCharDescriptionFontSettings.PrinterFontOutlineShape == EnumPrinterFontOutlineShape.Italic
                        || oCharDescriptionFontSettings.PrinterFontOutlineShape == EnumPrinterFontOutlineShape.Reverse_Shade_Italic) {
                      oCustomTextControl.FontStyle = FontStyles.Italic;
                    } else {
                      oCustomTextControl.FontStyle = FontStyles.Normal;
                    }
                  } else if (oSelectedFont.IsMultilingualFont || oSelectedFont.IsScalableFont) {
                    // OCR-A, ゴシック体，明朝体（多言語フォント・収穫フォント・立体字）
                    oCustomTextControl.FontSize = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,   // 単位：Dot→Pixel
                                                                      Math.Abs(this.CharDescriptionFontSettings.PrinterFontOutlineHeight),       // 値
                                                                      LibImage.DpiY);    // 単位：Pixel
                    oCustomTextControl.FontWidth = bProportional ? 0 : Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,   // 単位：Dot→Pixel
                                               Math.Abs(this.CharDescriptionFontSettings.PrinterFontOutlineWidth),          // 値
                                               LibImage.DpiX) / 2;               // 単位：Pixel
                    oCustomTextControl.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontOutlineHeight;
                    oCustomTextControl.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontOutlineWidth;
                    oCustomTextControl.FontStyle = FontStyles.Normal;
                  } else {
                    // プリンタフォント
                    // Height･Width は、ドット数なので、透かし文字に表示するサイズに変更する
                    double dHeight = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm, Math.Abs(oLogFont.Height), LibImage.DpiY);
                    double dWidth = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm, oLogFont.Width, LibImage.DpiX);
                    oCustomTextControl.FontSize = dHeight * oCharDescriptionFontSettings.PrinterFontHeight;
                    oCustomTextControl.FontWidth = bProportional ? 0 : dWidth * oCharDescriptionFontSettings.PrinterFontWidth;
                    oCustomTextControl.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontHeight;
                    oCustomTextControl.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontWidth;
                    oCustomTextControl.FontStyle = FontStyles.Normal;
                  }
                }

                // 与えられた Font の値を固定にする。
                oCustomTextControl.IsFontSizeFixed = true;

                // The final weight comes only from bBold, so printer fonts are drawn either Bold
                // or Normal.
                if (bBold) {
                  oCustomTextControl.FontWeight = FontWeights.Bold;
                } else {
                  oCustomTextControl.FontWeight = FontWeights.Normal;
                }
                oCustomTextControl.UnderlineSpecified = false;
                oCustomTextControl.StrikeThroughSpecified = false;
                // Even alignment spreads the characters itself, so the pitch is 0. Otherwise the
                // pitch in dots is converted to pixels and scaled by the printer font width
                // multiplier.
                if (this.CharDescriptionFontSettings.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even) {
                  oCustomTextControl.CharPitch = 0;
                } else {
                  oCustomTextControl.CharPitch = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,
                                                                    oCharDescriptionFontSettings.FontCharPitch, LibImage.DpiX)
                                                 * oCharDescriptionFontSettings.PrinterFontWidth;
                }
                break;
              }
            case EnumFontType.Windows:
            default: {
                // Typeface-based Windows font: the drawing typeface for the stored family, style,
                // weight and stretch is looked up, falling back to the system typeface for the
                // stored names.
                if (!this.CharDescriptionFontSettings.IsWindowsFontGDI) {
                  oCustomTextControl.IsPrinterFont = false;
                  oCustomTextControl.IsDrawGDI = false;
                  FontFamily oFontFamily = new FontFamily(CharDescriptionFontSettings.WindowsFontName);
                  var oGetTypeFace = WindowsFontTypeFaces.GetInstance()
                                                         .GetDrawingTypeFaceName(oFontFamily,
                                                                                 CharDescriptionFontSettings.WindowsFontStyle,
                                                                                 CharDescriptionFontSettings.WindowsWeight,
                                                                                 CharDescriptionFontSettings.WindowsStretch);
                  // When even the system typeface lookup fails, the empty rectangle is returned
                  // before anything is measured.
                  if (oGetTypeFace == null) {
                    oGetTypeFace = WindowsFontTypeFaces.GetInstance()
                                                  .GetSystemTypeFace(CharDescriptionFontSettings.WindowsFontName, CharDescriptionFontSettings.Win32FamilyName, CharDescriptionFontSettings.Win32FamilyNameCulture);
                    if (oGetTypeFace == null) {
                      return oAnnotationRectangle;
                    }
                  }
                  oFontFamily = oGetTypeFace.FontFamily;

                  // UI表示時に使用するフォント設定
                  oCustomTextControl.FontFamilySource = oFontFamily.Source;
                  oCustomTextControl.Win32FamilyName = this.CharDescriptionFontSettings.Win32FamilyName;
                  oCustomTextControl.FontFamily = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oFontFamily.Source));
                  // Height･Width は、ポンド値なので、透かし文字に表示するサイズに変更する
                  oCustomTextControl.FontSize = (oCharDescriptionFontSettings.WindowsFontHeight * 96 / 72.0);
                  oCustomTextControl.FontWidth = (oCharDescriptionFontSettings.WindowsFontWidth * 96 / 72.0);
                  // 与えられた Font の値を固定にしない。
                  oCustomTextControl.IsFontSizeFixed = false;
                  // The weight and style from the stored OpenType values are replaced right away
                  // by the bold and italic flags, so the final weight is only Bold or Normal and
                  // the final style only Italic or Normal.
                  oCustomTextControl.FontStretch = FontStretch.FromOpenTypeStretch(CharDescriptionFontSettings.WindowsStretch);
                  oCustomTextControl.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(CharDescriptionFontSettings.WindowsWeight);
                  if (oCharDescriptionFontSettings.IsWindowsFontBold) {
                    oCustomTextControl.FontWeight = FontWeights.Bold;
                  } else {
                    oCustomTextControl.FontWeight = FontWeights.Normal;
                  }
                  oCustomTextControl.FontStyle = CharDescriptionFontSettings.WindowsFontStyle;
                  if (oCharDescriptionFontSettings.IsWindowsFontItalic) {
                    oCustomTextControl.FontStyle = FontStyles.Italic;
                  } else {
                    oCustomTextControl.FontStyle = FontStyles.Normal;
                  }
                  oCustomTextControl.UnderlineSpecified = oCharDescriptionFontSettings.IsWindowsFontUnderLine;
                  oCustomTextControl.StrikeThroughSpecified = oCharDescriptionFontSettings.IsWindowsFontStrikethrough;
                  if (this.CharDescriptionFontSettings.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even) {
                    oCustomTextControl.CharPitch = 0;
                  } else {
                    // Unlike printer fonts, the Windows-font pitch is not multiplied by any width
                    // factor.
                    oCustomTextControl.CharPitch = Library.DotToPixel(oPrinter.PrinterInfo.Device.Dpm,
                                                                      oCharDescriptionFontSettings.FontCharPitch, LibImage.DpiX);
                  }
                } else {
                  // Gdi文字設定
                  oCustomTextControl.IsPrinterFont = false;
                  // GDI mode hands the log font to the control. The base size is kept in pixels
                  // along with the printer DPM, and weight, underline and strikeout come from the
                  // log font itself.
                  oCustomTextControl.IsDrawGDI = true;
                  Win32APIs.GDI32.LOGFONT lfWindowsGDIFont = this.CharDescriptionFontSettings.WindowsGDILogFont;
                  oCustomTextControl.GdiLogfont = lfWindowsGDIFont;

                  // UI表示時に使用するフォント設定
                  oCustomTextControl.FontFamilySource = this.CharDescriptionFontSettings.WindowsFontName;

                  // 与えられた Font の値を固定にしない。
                  oCustomTextControl.IsFontSizeFixed = false;
                  // Height･Width は、ポンド値なので、ベース値に設定する。 Pixelに変更して値を保持する。
                  oCustomTextControl.BaseFontHeight = (oCharDescriptionFontSettings.WindowsFontHeight * 96 / 72.0);
                  oCustomTextControl.BaseFontWidth = (oCharDescriptionFontSettings.WindowsFontWidth * 96 / 72.0);
                  oCustomTextControl.PrinterDeviceDpm = oPrinter.PrinterInfo.Device.Dpm;

                  oCustomTextControl.FontStretch = FontStretch.FromOpenTypeStretch(CharDescriptionFontSettings.WindowsStretch);
                  oCustomTextControl.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight((int)lfWindowsGDIFont.lfWeight);
                  oCustomTextControl.FontStyle = this.CharDescriptionFontSettings.GetWindowsFontStyleFromLogFont();
                  oCustomTextControl.UnderlineSpecified = lfWindowsGDIFont.lfUnderline;
                  oCustomTextControl.StrikeThroughSpecified = lfWindowsGDIFont.lfStrikeOut;
                }
              }
              break;
          }

          // Measuring with an infinite constraint gives the text's natural size, left-aligned and
          // without tag processing.
          oCustomTextControl.HorizontalAlignment = HorizontalAlignment.Left;
          oCustomTextControl.SpecifiedSize = Size.Empty;
          oCustomTextControl.IsUseDataAsTags = false;
          oCustomTextControl.UserText = data;
          // An unavailable codepage leaves the control's encoding unchanged instead of failing the
          // measurement.
          try {
            oCustomTextControl.Encoding = System.Text.Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
          } catch {
          }
          Size oConstraint = new Size(double.PositiveInfinity, double.PositiveInfinity);
          oCustomTextControl.Measure(oConstraint);
          Size oTextControlSize = oCustomTextControl.DesiredSize;

          // In GDI mode a second, plain WPF control with the log font's face is measured. The GDI
          // result is scaled to match it. Example: GDI 100 by 20 against WPF 120 by 25 gives a
          // scale of 1.2 by 1.25 and a final size of 120 by 25.
          if (this.CharDescriptionFontSettings.FontType == EnumFontType.Windows && CharDescriptionFontSettings.IsWindowsFontGDI) {
            // UI表示時に使用するフォント設定
            var oNewFontFamily = new FontFamily(
               WindowsEudcSettings.GetInstance().GetFontFamilyName(
                                                        this.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName)
            );
            var oTempTextControl = new CustomTextControl() {
              FontFamily = oNewFontFamily,
              FontFamilySource = oNewFontFamily.Source,
              FontSize = (CharDescriptionFontSettings.WindowsFontHeight * 96 / 72.0),
              FontWidth = (CharDescriptionFontSettings.WindowsFontWidth * 96 / 72.0),
              HorizontalAlignment = HorizontalAlignment.Left,
              SpecifiedSize = Size.Empty,
              IsUseDataAsTags = false,
              UserText = data,
              IsFontSizeFixed = false,
              FontStretch = FontStretch.FromOpenTypeStretch(CharDescriptionFontSettings.WindowsStretch),
              FontWeight = System.Windows.FontWeight.FromOpenTypeWeight((int)this.CharDescriptionFontSettings.WindowsGDILogFont.lfWeight),
              FontStyle = this.CharDescriptionFontSettings.GetWindowsFontStyleFromLogFont(),
              UnderlineSpecified = CharDescriptionFontSettings.IsWindowsFontUnderLine,
              StrikeThroughSpecified = CharDescriptionFontSettings.IsWindowsFontStrikethrough
            };

            oTempTextControl.Measure(oConstraint); // 計算
            Size realDesireSize = oTempTextControl.DesiredSize;

            double fractionWidth = realDesireSize.Width / oTextControlSize.Width;
            double fractionHeight = realDesireSize.Height / oTextControlSize.Height;
            ScaleTransform transScale = new ScaleTransform(fractionWidth, fractionHeight);
            oCustomTextControl.RenderTransform = transScale;

            oTextControlSize = new Size(oTextControlSize.Width * fractionWidth, oTextControlSize.Height * fractionHeight);
          } else {
            oCustomTextControl.RenderTransform = null;
          }

          // The pixel size becomes dots at the printer DPM. The rectangle is placed at the
          // description's horizontal offset and vertical interval.
          int nWidth = Library.PixelToDot(oPrinter.PrinterInfo.Device.Dpm,
                                          oTextControlSize.Width, LibImage.DpiX);
          int nHeight = Library.PixelToDot(oPrinter.PrinterInfo.Device.Dpm,
                                           oTextControlSize.Height, LibImage.DpiY);
          System.Drawing.Size oAnnotationSize = new System.Drawing.Size(nWidth, nHeight);
          System.Drawing.Point oAnnotationOffset = new System.Drawing.Point(this.CharDescriptionFontSettings.HorizontalOffset, this.CharDescriptionFontSettings.VerticalInterval);
          oAnnotationRectangle = new System.Drawing.Rectangle(oAnnotationOffset, oAnnotationSize);
        } else {
          // Descriptions that are not drawn as text collapse the control and give an empty
          // rectangle.
          oCustomTextControl.Visibility = Visibility.Collapsed;
          oCustomTextControl.UserText = string.Empty;
          oAnnotationRectangle = new System.Drawing.Rectangle();
        }
      } catch (Exception ex) {
        // Any failure is reported without stopping the program, and the rectangle built so far
        // (normally empty) is returned.
        Manager.Error.HandleException(ex, false);
      }
      return oAnnotationRectangle;
    }

    /// <summary>
    /// The variant used by OptimizePrintAreaShapeSize: it sizes the description through the
    /// print-path Text object instead of a UI control. It returns an empty rectangle unless the
    /// description is program-drawn.
    /// </summary>
    private System.Drawing.Rectangle SetAnnotationNoUI(string sObjectData, Printer.Printer oPrinter) {
      System.Drawing.Rectangle oAnnotationRectangle = System.Drawing.Rectangle.Empty;
      try {
        if (this.IsAddAnnotationWithProgram) {
          // The Text object uses the same description font settings, placed at 0,0 with this
          // object's rotation, and its old print graphic is cleared first.
          Text oText = new Text(this.CharDescriptionFontSettings, 0, 0, Rotation);
          oText.ClearPrintGraphicData();
          MLEncoding oMLEncoding = new MLEncoding(oPrinter.BasicInfo.Codepage);
          // PackString runs twice in sequence, once for each control character, feeding each
          // output back as the next input.
          MLEdit oMLEdit = new MLEdit(oPrinter.BasicInfo.Codepage);
          // シンボルデータだけ抽出
          oMLEdit.PackString(sObjectData, '\u0004'.ToString(), false, out sObjectData);
          oMLEdit.PackString(sObjectData, '\u0005'.ToString(), false, out sObjectData);
          // AI付SmartMCの印字用データへ変換
          sObjectData = CommandBuilder.ReplaceAiIndicator(sObjectData, true);
          //印字データを保持
          oText.SetPrintTextData(sObjectData);

          // The preview data is set first, then the print graphic is created for this printer,
          // then its measured size is read back.
          oText.SetPreviewData(sObjectData, oMLEncoding.Encoding);
          oText.CreatePrintGraphicData(oPrinter, false);
          int code, left, top, lines;
          double width, height;
          oText.GetPrintGraphicData(out code, out left, out top, out lines, out width, out height);

          // With the angle fixed at 0, cos is 1 and sin is 0, so the new width and height equal
          // the absolute measured values. They are then converted from pixels back to dots.
          if (oText.FontTypeSettings is PrinterFontSettings) {
            // 0度扱い固定
            double dDegrees = 0.0;
            // 0度の値を再取得する
            double newWidth = Math.Abs(width * Math.Cos(dDegrees)) + Math.Abs(height * Math.Sin(dDegrees));
            double newHeight = Math.Abs(width * Math.Sin(dDegrees)) + Math.Abs(height * Math.Cos(dDegrees));
            // Pixelに変更していたので、Dpmに変更して元に戻す
            width = Library.PixelToDot(oPrinter.PrinterInfo.Device.Dpm, newWidth, LibImage.DpiX);
            height = Library.PixelToDot(oPrinter.PrinterInfo.Device.Dpm, newHeight, LibImage.DpiX);
          }
          // Sizes are truncated to int, so for example 45.8 dots become 45.
          oText.AreaShapeSize = new IntSize((int)width, (int)height);
          

          System.Drawing.Size sAnnSize = new System.Drawing.Size((int)width, (int)height);
          // Placed like SetAnnotation's result: the horizontal offset and vertical interval of the
          // description font settings.
          System.Drawing.Point oAnnotationOffset = new System.Drawing.Point(this.CharDescriptionFontSettings.HorizontalOffset, this.CharDescriptionFontSettings.VerticalInterval);
          oAnnotationRectangle = new System.Drawing.Rectangle(oAnnotationOffset, sAnnSize);
        }
      } catch (Exception ex) {
        Manager.Error.HandleException(ex, false);
      }
      return oAnnotationRectangle;
    }
    /// <summary>バーコードに描画するデータ文字列を取得します。</summary>
    /// <param name="dataType">印字用データの出力種類。</param>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。</param>
    /// <returns>印字用データ文字列。</returns>
    private string GetSymbolData(DataTypes dataType, Printer.Printer oPrinter) {
      // Barcode output takes the preview text as is. The description output asks for the other
      // preview form and strips function codes, then both are formatted by the three-argument
      // overload.
      string sInputData;
      if (dataType == DataTypes.Barcode) {
        sInputData = GetPreviewDataText(dataType != DataTypes.Barcode);
      } else {
        sInputData = AIEdit.RemoveFuctionCode(GetPreviewDataText(dataType != DataTypes.Barcode));
      }

      return GetSymbolData(dataType, sInputData, oPrinter);
    }

    /// <summary>バーコードシンボルを取得します。</summary>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。</param>
    /// <returns>バーコードシンボルのオブジェクト。</returns>
    private object CreateSymbol(Printer.Printer oPrinter) {
      // Builds the drawable symbol from barcode data. Any exception is reported without stopping
      // the program and leaves the result null.
      object oSymbol = null;
      System.Drawing.Size oSize = System.Drawing.Size.Empty;
      System.Text.Encoding oEncoding;
      try {
        oEncoding = System.Text.Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
      } catch {
        oEncoding = System.Text.Encoding.Default;
      }

      try {
        string sData = this.GetSymbolData(DataTypes.Barcode, oPrinter);

        // Example: in Variable mode, when LibUI asks to remove the last byte and the preview is
        // "0112345678901231" (16 characters starting "01"), the data becomes the 13 characters
        // "1234567890123".
        if (this.DataType == EnumDataType.Variable && LibUI.IsRemoveLastByte(this)) {
          string sAIData = this.GetPreviewDataText(false);
          if (!string.IsNullOrEmpty(sAIData) && sAIData.Length == 16 && sAIData.StartsWith("01")) {
            sAIData = sAIData.Substring(0, 15);
            sData = sAIData.Substring(2, 13);
          }
        }
        // GetSymbol chooses a linear or a composite symbol; the drawing size is then read for the
        // current magnification and bar height.
        oSymbol = this.GetSymbol(sData, oPrinter);

        // 現在の Dpm に従うシンボルの太さを取得。
        int nWidth = this.Magnification;
        int nHeight = this.BarHeight;
        if (oSymbol is BarcodeSymbol) {
          BarcodeSymbol oBarcodeSymbol = (BarcodeSymbol)oSymbol;
          oSize = oBarcodeSymbol.GetDrawingSize(nWidth, nHeight);
        } else if (oSymbol is GS1CompositeSymbol) {
          GS1CompositeSymbol oGS1CompositeSymbol = (GS1CompositeSymbol)oSymbol;
          oSize = oGS1CompositeSymbol.GetDrawingSize(nWidth, nHeight);
        } else {
          oSize = System.Drawing.Size.Empty;
        }
      } catch (Exception ex) {
        Manager.Error.HandleException(ex, false);
      }

      return oSymbol;
    }

    /// <summary>描画データを取得します。</summary>
    /// <param name="dataType">印字用データの出力種類。</param>
    /// <param name="inputData">バーコード化する際のデータ文字列。</param>
    /// <param name="oPrinter">プリンタ基本情報を保持している Printer オブジェクト。</param>
    /// <returns>印字用データ文字列。</returns>
    private string GetSymbolData(DataTypes dataType, string inputData, Printer.Printer oPrinter) {
      // Combines a prefix, the data and a suffix for the requested output type. Only Annotation
      // output can add a prefix; every other type returns the input unchanged.
      string sBarCode;
      string sBarCodePrifix;
      string sBarCodeSufffix;

      string sOutputData = string.Empty;
      TELRIVIA.MLV5.Common.Printer.EnumSymbolTypes eBCodeType = this.BarcodeType;
      sBarCode = string.Empty;
      switch (dataType) {
        case DataTypes.Barcode:
          sBarCodePrifix = string.Empty;
          sBarCodeSufffix = string.Empty;
          break;
        case DataTypes.Annotation: {
            bool bRemoveLastChar = false;
            // DataBarのExampであり、かつ、バーコードのデータ内に01が含まれている場合のみ、説明部先頭に①が付かない
            if (Library.IsGs1DataBarNotExpanded(eBCodeType)
                 && inputData.Contains("(01)")) {
              // For GS1 DataBar types other than Expanded, data containing "(01)" gets no prefix
              // and loses its last character.
              sBarCodePrifix = string.Empty;
              bRemoveLastChar = true;
            } else {
              sBarCodePrifix = Library.GetAnnotationPrefix(eBCodeType);
            }
            sBarCodeSufffix = string.Empty;

            // Example: "(01)12345678901231" becomes "(01)1234567890123". Otherwise the prefix
            // comes from Library.GetAnnotationPrefix for this symbology.
            if (bRemoveLastChar && !string.IsNullOrEmpty(inputData)) {
              inputData = inputData.Substring(0, inputData.Length - 1);
            }
          }
          break;
        default:
          sBarCodePrifix = string.Empty;
          sBarCodeSufffix = string.Empty;
          break;
      }

      // The middle segment stays empty, so the result is the prefix plus the (possibly shortened)
      // data.
      sOutputData = sBarCodePrifix + sBarCode + inputData + sBarCodeSufffix;

      return sOutputData;
    }

    /// <summary>符号を含めないバーコード本体の文字列を取得します。</summary>
    /// <returns>符号を含めないバーコード本体の文字列。</returns>
    /// <remarks>Pasteは文字列のみのため</remarks>
    public string GetSymbolDrawingCheckSymbolData(DataTypes dataType
                                                , Printer.Printer oPrinter
                                                , string sData
                                                , System.Text.Encoding eEncoding) {
      // Same flow as the two-argument GetSymbolData, but the text comes from
      // GetSymbolDrawingCheckText for the given data and encoding instead of the preview text.
      string sInputData;
      if (dataType == DataTypes.Barcode) {
        sInputData = this.GetSymbolDrawingCheckText(sData, eEncoding, dataType != DataTypes.Barcode);
      } else {
        sInputData = AIEdit.RemoveFuctionCode(this.GetSymbolDrawingCheckText(sData, eEncoding, dataType != DataTypes.Barcode));
      }

      return this.GetSymbolData(dataType, sInputData, oPrinter);
    }
    #endregion
  }
}
