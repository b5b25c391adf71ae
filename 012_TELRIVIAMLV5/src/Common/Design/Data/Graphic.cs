/*
 * Holds one image element of a layout design in one of three modes: Paste, where a file's pixels
 * are captured into a byte array or only the path is kept; Call, where a preset or registered
 * graphic is named; and Input, where the image comes from a variable. Size, ratio and
 * selection-area size are kept in step by SetSizeHeight, SetSizeWidth, SetRatioHeight and
 * SetRatioWidth, which call each other under flags that stop the recursion after one hop. The
 * SetXxxParameter methods first set m_bNotifyBitmapUpdatedDisable so their many property writes
 * end in one forced BitmapUpdated notification. For printing, SetPrintGraphicData stores a 1bpp
 * buffer that GetGraphicData rebuilds and stretches to a size chosen by PrintMethod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Drawing;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 図形データの情報を扱うクラス
    /// </summary>
    [Serializable()]
    public class Graphic : DesignObject
    {
        #region Const
        /// <summary>
        /// Defaults and limits for this class, hiding the base class's Const through new. The size
        /// Min of 8 is the lower clamp in CheckSizeRange, ExchangeDpm and SetSizeParameter. The
        /// ratio bounds of 1 to 1000 percent match the literals that CheckRangeRatioWidth and
        /// CheckRangeRatioHeight clamp to.
        /// </summary>
        public new class Const
        {
            public struct SizeHeight
            {
                /// <summary>
                /// PasteDefault is the value Constructor parses into m_nSizeHeight, so a new object
                /// starts 32 high; it is a double while the field is an int.
                /// </summary>
                internal const double PasteDefault = 32;
                internal const double Default = 10;
                public const int Min = 8;
            }

            public struct SizeWidth
            {
                internal const double PasteDefault = 32;
                internal const double Default = 10;
                public const int Min = 8;
            }

            public struct RatioHeight
            {
                /// <summary>
                /// Ratios are percentages of DefaultSize, so 100 means the size equals the default
                /// image size once SetRatioHeight multiplies it back.
                /// </summary>
                public const double Default = 100;
                public const double Min = 1;
                public const double Max = 1000;
            }

            public struct RatioWidth
            {
                public const double Default = 100;
                public const double Min = 1;
                public const double Max = 1000;
            }

            public struct AreaVerticalAlignment
            {
                /// <summary>
                /// Initial alignments place the fitted image at the top-left of its selection area,
                /// which GetGraphicDataBasePosX and GetGraphicDataBasePosY turn into an offset of
                /// 0.
                /// </summary>
                internal const EnumAreaVerticalAlignment Default = EnumAreaVerticalAlignment.Top;
            }

            public struct AreaHorizontalAlignment
            {
                internal const EnumAreaHorizontalAlignment Default = EnumAreaHorizontalAlignment.Left;
            }

            internal struct GraphicType
            {
                internal const EnumGraphicType Default = EnumGraphicType.Paste;
            }

            internal struct EntryMethod
            {
                internal const EnumEntryMethod Default = EnumEntryMethod.Capture;
            }

            internal struct VariableType
            {
                internal const TELRIVIA.MLV5.Common.Variable.EnumVariableReference Default = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local;
            }

            internal struct PrintMethod
            {
                internal const EnumPrintMethod Default = EnumPrintMethod.Area;
            }

            internal struct FinenessRatio
            {
                internal const bool Default = true;
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// XmlSerializer rebuilds objects through a public parameterless constructor; both
        /// constructors pass EnumObjectType.Graphic to the base and then share Constructor for
        /// field defaults.
        /// </summary>
        public Graphic()
            : base(EnumObjectType.Graphic)
        {
            Constructor();
        }

        public Graphic(string sName)
            : base(EnumObjectType.Graphic, sName)
        {
            Constructor();
        }

        /// <summary>
        /// Writes the backing fields directly rather than through the properties, so no change
        /// notification fires during construction. A new object is a Paste graphic with Capture
        /// entry, a Local variable reference, Area printing, a fixed aspect ratio, a 32 by 32 size
        /// and 100 percent ratios. DefaultSize starts as an empty IntSize, so the size-to-ratio
        /// coupling in the SetSize and SetRatio methods is skipped until a DefaultSize with
        /// positive sides is assigned. m_oGraphicData, m_bIsPathGraphicVariable and the suppression
        /// flag keep their CLR defaults of null and false.
        /// </summary>
        private void Constructor()
        {
            this.m_eGraphicType = Graphic.Const.GraphicType.Default;
            this.m_sFileName = string.Empty;
            this.m_eEntryMethod = EnumEntryMethod.Capture;
            this.m_eCallType = EnumCallType.Preset;
            this.m_sCallName = string.Empty;
            this.m_eVariableReference = Variable.EnumVariableReference.Local;
            this.m_oVariableNumber = new VariableNumber();
            this.m_ePrintMethod = Graphic.Const.PrintMethod.Default;
            this.m_bIsFinenessRatio = Graphic.Const.FinenessRatio.Default;
            // The double constant is turned into a string and parsed because the field is an int:
            // 32.0 formats as "32", which parses to 32. A constant with a fractional part would
            // not parse and would leave the field at 0.
            int.TryParse(Graphic.Const.SizeHeight.PasteDefault.ToString(), out this.m_nSizeHeight);
            int.TryParse(Graphic.Const.SizeWidth.PasteDefault.ToString(), out this.m_nSizeWidth);
            this.m_nRatioHeight = Const.RatioHeight.Default;
            this.m_nRatioWidth = Const.RatioWidth.Default;
            m_nPastePixelWidth = 0;
            m_nPastePixelHeight = 0;
            m_oDefaultSize = new IntSize();
            m_sPasteFilePath = string.Empty;
            this.m_eAreaVerticalAlignment = Graphic.Const.AreaVerticalAlignment.Default;
            this.m_eAreaHorizontalAlignment = Graphic.Const.AreaHorizontalAlignment.Default;
            this.m_eConvertMethod = EnumConvertMethod.Simple;
            this.m_eStretchMode = EnumStretchMode.Standard;
        }
        #endregion

        #region メンバ変数

        private EnumGraphicType m_eGraphicType;
        private string m_sFileName;
        /// <summary>
        /// Raw pixel bytes. Only Paste with Capture entry and Preset calls expose them through
        /// GraphicData; in the other modes the field keeps whatever it last held while the getter
        /// returns null.
        /// </summary>
        private byte[] m_oGraphicData;
        private EnumEntryMethod m_eEntryMethod;
        private EnumCallType m_eCallType;
        private string m_sCallName;
        private TELRIVIA.MLV5.Common.Variable.EnumVariableReference m_eVariableReference;
        private TELRIVIA.MLV5.Common.Variable.Data.VariableNumber m_oVariableNumber;
        /// <summary>
        /// Backing field of IsPathGraphicVariable. Being public, writes made to it directly skip
        /// the property's change notifications.
        /// </summary>
        public bool m_bIsPathGraphicVariable;
        private EnumPrintMethod m_ePrintMethod;
        private bool m_bIsFinenessRatio;
        /// <summary>
        /// Graphic sizes that the SetSize methods keep in step with the ratios and with the base
        /// selection area.
        /// </summary>
        private int m_nSizeHeight;
        private int m_nSizeWidth;
        /// <summary>
        /// Ratios in percent, stored rounded to one decimal place by SetRatioHeight and
        /// SetRatioWidth.
        /// </summary>
        private double m_nRatioHeight;
        private double m_nRatioWidth;
        /// <summary>
        /// Pixel size of the loaded source bitmap. GerFitAreaSize uses it for the aspect ratio when
        /// no print graphic is loaded and the type is not Input.
        /// </summary>
        private int m_nPastePixelWidth;
        private int m_nPastePixelHeight;
        /// <summary>
        /// Reference size that the ratios are measured against. A side of 0 or less switches off
        /// the ratio coupling and the aspect coupling for that side.
        /// </summary>
        private IntSize m_oDefaultSize;
        private string m_sPasteFilePath;
        private EnumAreaVerticalAlignment m_eAreaVerticalAlignment;
        private EnumAreaHorizontalAlignment m_eAreaHorizontalAlignment;
        private EnumConvertMethod m_eConvertMethod;
        private EnumStretchMode m_eStretchMode;
        /// <summary>
        /// While true, non-forced NotifyBitmapUpdated calls are dropped. It is cleared when a
        /// notification actually fires and in the finally block of UpdatePathSetting.
        /// </summary>
        private bool m_bNotifyBitmapUpdatedDisable;

        #endregion
        #region 追加 20140312
        #region メンバ変数
        /// <summary>
        /// Set by SetPrintGraphicData and cleared by InitPrintGraphicData; while true,
        /// GerFitAreaSize takes the print pixel size as the source aspect. It lacks NonSerialized,
        /// so binary serialization keeps it while the print buffers below are dropped.
        /// </summary>
        private bool m_bIsPrintGraphic;
        /// <summary>
        /// The print fields are runtime data; NonSerialized keeps them out of the binary
        /// serialization enabled by the Serializable attribute.
        /// </summary>
        [NonSerialized]
        private bool m_bPrintLoaded;
        [NonSerialized]
        private int m_nPrintPixelWidth;
        [NonSerialized]
        private int m_nPrintPixelHeight;
        [NonSerialized]
        private byte[] m_oPrintGraphicData;
        #endregion

        #endregion

        #region ReadOnly プロパティ

        /// <summary>
        /// 履歴情報を残しても良いか
        /// </summary>
        [XmlIgnore()]
        public override bool CanHistorySaveSetting
        {
            // A pasted image whose bytes were captured turns history saving off; every other
            // combination defers to the base. Because the result depends on both GraphicType and
            // EntryMethod, their setters also raise CanHistorySaveSetting.
            get
            {
                if (this.GraphicType == EnumGraphicType.Paste && this.EntryMethod == EnumEntryMethod.Capture)
                {
                    return false;
                }
                return base.CanHistorySaveSetting;
            }
        }

        /// <summary>
        /// 履歴情報を残すチェックボックスを表示するか
        /// </summary>
        [XmlIgnore()]
        public override bool IsVisibleHistorySaveSetting
        {
            // The history checkbox is shown for every graphic type, even when
            // CanHistorySaveSetting is false.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ピクセル移動可能か
        /// </summary>
        [XmlIgnore()]
        public override bool CanEditPos
        {
            // Pixel-level moves are allowed for every graphic type.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// データ参照先の種類
        /// </summary>
        [XmlIgnore()]
        public override EnumDataReferenceType DataReferenceType
        {
            get
            {
                // Classifies where the graphic's data comes from. Paste graphics and Preset calls
                // report Other; Local and Global calls are invalid when CallName is empty; Input
                // graphics are invalid when VariableNumber.IsValid is false. An enum value that
                // matches no case breaks out of its switch and also reports Other.
                switch (this.GraphicType)
                {
                    case EnumGraphicType.Paste:
                        return EnumDataReferenceType.Other;
                    case EnumGraphicType.Call:
                        switch (this.CallType)
                        {
                            case EnumCallType.Preset:
                                return EnumDataReferenceType.Other;
                            case EnumCallType.Local:
                                if (LibString.IsEmpty(this.CallName))
                                {
                                    return EnumDataReferenceType.LocalInValid;
                                }
                                return EnumDataReferenceType.Local;
                            case EnumCallType.Global:
                                if (LibString.IsEmpty(this.CallName))
                                {
                                    return EnumDataReferenceType.LocalInValid;
                                }
                                return EnumDataReferenceType.Global;
                        }
                        break;
                    case EnumGraphicType.Input:
                        switch (this.VariableReference)
                        {
                            case Variable.EnumVariableReference.Local:
                                if (this.VariableNumber.IsValid)
                                {
                                    return EnumDataReferenceType.Local;
                                }
                                return EnumDataReferenceType.LocalInValid;
                            case Variable.EnumVariableReference.Global:
                                if (this.VariableNumber.IsValid)
                                {
                                    return EnumDataReferenceType.Global;
                                }
                                return EnumDataReferenceType.GlobalInValid;
                        }
                        break;
                }
                return EnumDataReferenceType.Other;
            }
        }

        /// <summary>
        /// グローバルデータの参照があるかどうか
        /// </summary>
        [XmlIgnore()]
        public override bool HasGlobalDataReference
        {
            get
            {
                // True when this object's own data reference is Global or when the base finds one.
                // A Global call and an Input graphic on a valid global variable both qualify,
                // because DataReferenceType returns Global for each.
                if (this.DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalDataReference)
                {
                    return true;
                }
                return false;
           }

        }

        /// <summary>
        /// 登録グラフィック参照があるかどうか
        /// </summary>
        [XmlIgnore()]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // Uses the same test as HasGlobalDataReference, so the two properties differ only
                // in what the base class adds.
                if (this.DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalInfoReference)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// オブジェクト名を表す文字列を取得する
        /// </summary>
        [XmlIgnore()]
        public override string NameString
        {
            get
            {
                // NameString and TypeString read the same resource key, so both show the same
                // text.
                return Manager.Design.GetBaseString("ObjectName.Graphic");
            }
        }

        /// <summary>
        /// オブジェクト種類を表す文字列を取得する
        /// </summary>
        [XmlIgnore()]
        public override string TypeString
        {
            get
            {
                return Manager.Design.GetBaseString("ObjectName.Graphic");
            }
        }
        /// <summary>
        /// データを表す文字列を取得する
        /// </summary>
        [XmlIgnore()]
        public override string DataString
        {
            get
            {
                // Builds the text for the data column by dispatching on GraphicType and then on
                // CallType or VariableReference. Paste shows the file name, calls show the call
                // name through a resource string, and an Input graphic with a Local reference
                // shows its variable's name. A combination that matches no case returns the empty
                // string it started with.
                string sDataString = string.Empty;

                switch (this.GraphicType)
                {
                    case EnumGraphicType.Paste:
                        sDataString = this.GetDataStringForPaste(FileName);
                        break;
                    case EnumGraphicType.Call:
                        switch (this.CallType)
                        {
                            case EnumCallType.Preset:
                                sDataString = GetDataStringForPresetCallVariable();
                                break;
                            case EnumCallType.Local:
                                sDataString = this.GetDataStringForLocalCallVariable();
                                break;
                            case EnumCallType.Global:
                                sDataString = this.GetDataStringForGlobalCallVariable();
                                break;
                        }
                        break;
                    case EnumGraphicType.Input:
                        switch (this.VariableReference)
                        {
                            case Variable.EnumVariableReference.Local:
                                sDataString = this.GetDataStringForLocalVariable(VariableName);
                                break;
                            case Variable.EnumVariableReference.Global:
                                break;
                        }
                        break;
                }
                return sDataString;
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 図形データの取得方法を取得/設定する。
        /// </summary>
        public EnumGraphicType GraphicType
        {
            get
            {
                return this.m_eGraphicType;
            }
            set
            {
                // The equality check keeps an unchanged value from re-notifying.
                // NotifyBitmapUpdated does nothing while a SetXxxParameter batch has notifications
                // suppressed.
                if (value != this.m_eGraphicType)
                {
                    this.m_eGraphicType = value;
                    this.NotifyPropertyChanged("GraphicType");
                    this.NotifyPropertyChanged("CanHistorySaveSetting");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 図形ファイルのパスを取得/設定する。
        /// </summary>
        public string FileName
        {
            get
            {
                return this.m_sFileName;
            }
            set
            {
                // Setting the name does not reload any pixels; SetFileName and UpdateGraphicData
                // handle reloading.
                if (value != this.m_sFileName)
                {
                    this.m_sFileName = value;
                    this.NotifyPropertyChanged("FileName");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 図形データを取得/設定する。
        /// </summary>
        public byte[] GraphicData
        {
            get
            {
                // Stored bytes are returned only in the two modes that own pixel data: Paste with
                // Capture entry and Preset calls. Any other mode yields null even if the field
                // still holds bytes, so Clone and UpdateGraphicData's rollback snapshot see null
                // there.
                if (GraphicType == EnumGraphicType.Paste && this.EntryMethod == EnumEntryMethod.Capture)
                {
                    return m_oGraphicData;
                }
                if (GraphicType == EnumGraphicType.Call && this.CallType == EnumCallType.Preset)
                {
                    return m_oGraphicData;
                }

                return null;
            }
            set
            {
                // The comparison is by reference, so writing back the same array after changing
                // its contents raises no notification.
                if (value != this.m_oGraphicData)
                {
                    this.m_oGraphicData = value;
                    this.NotifyPropertyChanged("GraphicData");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 取得方法を取得/設定する。
        /// </summary>
        public EnumEntryMethod EntryMethod
        {
            get
            {
                return this.m_eEntryMethod;
            }
            set
            {
                // Also raises CanHistorySaveSetting, which depends on the entry method.
                if (value != this.m_eEntryMethod)
                {
                    this.m_eEntryMethod = value;
                    this.NotifyPropertyChanged("EntryMethod");
                    this.NotifyPropertyChanged("CanHistorySaveSetting");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 図形呼び出しの種類を取得/設定する。
        /// </summary>
        public EnumCallType CallType
        {
            get
            {
                return this.m_eCallType;
            }
            set
            {
                if (value != this.m_eCallType)
                {
                    this.m_eCallType = value;
                    this.NotifyPropertyChanged("CallType");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 呼び出し図形名を取得/設定する。
        /// </summary>
        public string CallName
        {
            get
            {
                return this.m_sCallName;
            }
            set
            {
                if (value != this.m_sCallName)
                {
                    this.m_sCallName = value;
                    this.NotifyPropertyChanged("CallName");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 参照変数を取得/設定する。
        /// </summary>
        public TELRIVIA.MLV5.Common.Variable.EnumVariableReference VariableReference
        {
            get
            {
                return this.m_eVariableReference;
            }
            set
            {
                if (value != m_eVariableReference)
                {
                    this.m_eVariableReference = value;
                    this.NotifyPropertyChanged("VariableReference");
                    this.NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 変数系統をVariable.VariableNumberで取得/設定する。
        /// </summary>
        public TELRIVIA.MLV5.Common.Variable.Data.VariableNumber VariableNumber
        {
            get
            {
                return m_oVariableNumber;
            }
            set
            {
                // Reference comparison: a different VariableNumber object with equal contents
                // still counts as a change. VariableName is raised as well because it is derived
                // from this value.
                if (value != m_oVariableNumber)
                {
                    m_oVariableNumber = value;
                    NotifyPropertyChanged("VariableNumber");
                    NotifyPropertyChanged("VariableName");
                    NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 変数系統を文字列で取得する。
        /// </summary>
        [XmlIgnore()]
        public string VariableName
        {
            // Looked up through Manager.Variable on every read, so it tracks renames without being
            // stored; XmlIgnore keeps it out of the saved file.
            get
            {
                string sVariableName;
                Manager.Variable.GetVariableName(VariableNumber, out sVariableName);
                return sVariableName;
            }
        }

        /// <summary>
        /// 図形パス選択かを取得/設定する
        /// </summary>
        [XmlIgnore()]
        public bool IsPathGraphicVariable
        {
            // Recomputed by UpdateVariableSetting from the referenced variable. It decides whether
            // an Input graphic honours ConvertMethod, through ActualConvertMethod.
            get
            {
                return this.m_bIsPathGraphicVariable;
            }
            set
            {
                if (value != m_bIsPathGraphicVariable)
                {
                    m_bIsPathGraphicVariable = value;
                    NotifyPropertyChanged("IsPathGraphicVariable");
                    NotifyBitmapUpdated();
                }
            }
        }

        /// <summary>
        /// 印字方法を取得/設定する。
        /// </summary>
        public EnumPrintMethod PrintMethod
        {
            get
            {
                return this.m_ePrintMethod;
            }
            set
            {
                // Only PrintMethod itself is raised; sizes and the selection area are not
                // recomputed until the next size or ratio write.
                if (value != m_ePrintMethod)
                {
                    this.m_ePrintMethod = value;
                    NotifyPropertyChanged("PrintMethod");
                }
            }
        }

        /// <summary>
        /// 縦横比固定をするかどうか
        /// </summary>
        public bool IsFinenessRatio
        {
            get
            {
                return this.m_bIsFinenessRatio;
            }
            set
            {
                // Turning the fixed aspect ratio on re-applies the smaller side with force, so the
                // other side is derived from DefaultSize's aspect (when PrintMethod is not Area).
                // Example: height 60, width 90 and DefaultSize 100 wide by 50 high; 60 < 90 picks
                // SetSizeHeight(60), and the width becomes 60 * 100 / 50 = 120. Turning it off
                // leaves both sizes unchanged.
                if (value != m_bIsFinenessRatio)
                {
                    this.m_bIsFinenessRatio = value;
                    if (m_bIsFinenessRatio)
                    {
                        if (this.SizeHeight < this.SizeWidth)
                        {
                            this.SetSizeHeight(this.SizeHeight, true, true, true);
                        }
                        else
                        {
                            this.SetSizeWidth(this.SizeWidth, true, true, true);
                        }
                    }
                    NotifyPropertyChanged("IsFinenessRatio");
                }
            }
        }

        /// <summary>
        /// 図形の高さを取得/設定する。
        /// </summary>
        public int SizeHeight
        {
            get
            {
                return this.m_nSizeHeight;
            }
            // The setter always goes through SetSizeHeight with force, so an unchanged value still
            // re-notifies, re-derives the ratio and the coupled width, and refreshes the selection
            // area.
            set
            {
                this.SetSizeHeight(value, true, true, true);
            }
        }

        /// <summary>
        /// 図形の幅を取得/設定する。
        /// </summary>
        public int SizeWidth
        {
            get
            {
                return this.m_nSizeWidth;
            }
            set
            {
                this.SetSizeWidth(value, true, true, true);
            }
        }

        /// <summary>
        /// 高さ比率(%)を取得/設定する。
        /// </summary>
        public double RatioHeight
        {
            get
            {
                return this.m_nRatioHeight;
            }
            // Not forced, so an equal value does nothing. No range check is applied here;
            // CheckRangeRatioHeight and CheckRangeRatioWidth clamp separately.
            set
            {
                this.SetRatioHeight(value, true, true);
            }
        }

        /// <summary>
        /// 幅比率(%)を取得/設定する。
        /// </summary>
        public double RatioWidth
        {
            get
            {
                return this.m_nRatioWidth;
            }
            set
            {
                this.SetRatioWidth(value, true, true);
            }
        }

        /// <summary>
        /// 吸い取り図形の高さを取得/設定する。
        /// </summary>
        public int PastePixelHeight
        {
            get
            {
                return this.m_nPastePixelHeight;
            }
            // Plain store with no notification; UpdateGraphicData and the SetXxxParameter methods
            // write these after loading an image.
            set
            {
                this.m_nPastePixelHeight = value;
            }
        }

        /// <summary>
        /// 吸い取り図形の幅を取得/設定する。
        /// </summary>
        public int PastePixelWidth
        {
            get
            {
                return this.m_nPastePixelWidth;
            }
            set
            {
                this.m_nPastePixelWidth = value;
            }
        }

        /// <summary>
        /// 選択領域内の垂直位置 取得/設定する。
        /// </summary>
        public EnumAreaVerticalAlignment AreaVerticalAlignment
        {
            get
            {
                return this.m_eAreaVerticalAlignment;
            }
            set
            {
                if (value != m_eAreaVerticalAlignment)
                {
                    this.m_eAreaVerticalAlignment = value;
                    NotifyPropertyChanged("AreaVerticalAlignment");
                }
            }
        }

        /// <summary>
        /// 選択領域内の水平位置 取得/設定する。
        /// </summary>
        public EnumAreaHorizontalAlignment AreaHorizontalAlignment
        {
            get
            {
                return this.m_eAreaHorizontalAlignment;
            }
            set
            {
                if (value != m_eAreaHorizontalAlignment)
                {
                    this.m_eAreaHorizontalAlignment = value;
                    NotifyPropertyChanged("AreaHorizontalAlignment");
                }
            }
        }

        /// <summary>
        /// 変換方式を 取得/設定する。
        /// </summary>
        public EnumConvertMethod ConvertMethod
        {
            get
            {
                return this.m_eConvertMethod;
            }
            set
            {
                if (value != m_eConvertMethod)
                {
                    this.m_eConvertMethod = value;
                    NotifyPropertyChanged("ConvertMethod");
                }
            }
        }

        /// <summary>
        /// 変換方式(実際に使用されるもの)を 取得する。
        /// </summary>
        public EnumConvertMethod ActualConvertMethod
        {
            get
            {
                // Only Paste graphics, and Input graphics whose variable holds a file path, honour
                // the user's ConvertMethod; Call graphics and other Input graphics always use
                // Simple. SetPasteParameter and UpdateGraphicData pick the pixel conversion from
                // this value.
                if ((GraphicType == EnumGraphicType.Paste) || (GraphicType == EnumGraphicType.Input && IsPathGraphicVariable == true))
                {
                    return ConvertMethod;
                }
                return EnumConvertMethod.Simple;
            }
        }

        /// <summary>
        /// 伸張方式を 取得/設定する。
        /// </summary>
        public EnumStretchMode StretchMode
        {
            get
            {
                return this.m_eStretchMode;
            }
            set
            {
                if (value != m_eStretchMode)
                {
                    this.m_eStretchMode = value;
                    NotifyPropertyChanged("StretchMode");
                }
            }
        }

        /// <summary>
        /// 作成時のデフォルトイメージサイズ 取得/設定する
        /// </summary>
        public IntSize DefaultSize
        {
            get
            {
                return m_oDefaultSize;
            }
            // There is no equality check, so every write notifies. Changing the reference size
            // does not rescale the current sizes or ratios by itself.
            set
            {
                m_oDefaultSize = value;
                NotifyPropertyChanged("DefaultSize");
            }
        }
        #endregion

        #region 上書き

        /// <summary>
        /// コンパクト設定可能か
        /// </summary>
        [XmlIgnore()]
        public override bool CanCompactSetting
        {
            get
            {
                //図形呼び出し、入力図形は圧縮オプション無し
                if (this.GraphicType == EnumGraphicType.Call || this.GraphicType == EnumGraphicType.Input)
                {
                    // Compact settings, and basic settings below, are offered only for Paste
                    // graphics.
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 基本設定可能か
        /// </summary>
        [XmlIgnore()]
        public override bool CanBasicSetting
        {
            get
            {
                //図形呼び出し、入力図形は基本設定無し
                if (this.GraphicType == EnumGraphicType.Call || this.GraphicType == EnumGraphicType.Input)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 選択領域の幅を取得/設定する
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeWidth
        {
            get
            {
                return base.AreaShapeWidth;
            }
            // The write goes to the graphic's own width and its ratio rather than to the base.
            // With the coupling flag false, neither the height nor the base selection area is
            // touched here.
            set
            {
                this.SetSizeWidth(value, true, false);
            }
        }

        /// <summary>
        /// 選択領域の高さを取得/設定する
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeHeight
        {
            get
            {
                return base.AreaShapeHeight;
            }
            set
            {
                // Mirrors AreaShapeWidth: height and its ratio change, the width and the base area
                // do not.
                this.SetSizeHeight(value, true, false);
            }
        }

        /// <summary>
        /// 選択領域のサイズを取得/設定する
        /// </summary>
        [XmlIgnore()]
        public override IntSize AreaShapeSize
        {
            get
            {
                return base.AreaShapeSize;
            }

            set
            {
                // Area and Printer printing never rescale with the aspect ratio. For other print
                // methods with a fixed aspect and positive sizes, UpdateResizeShapeSize keeps the
                // aspect; otherwise both sides are set directly.
                var size = value;
                if ((this.PrintMethod != EnumPrintMethod.Printer && this.PrintMethod != EnumPrintMethod.Area) && this.IsFinenessRatio && SizeHeight > 0 && SizeWidth > 0)
                {
                    this.UpdateResizeShapeSize(size);
                }
                else
                {
                    this.UpdateNonResizeShapeSize(size);
                }
            }
        }

        /// <summary>
        /// 選択領域の矩形情報を取得/設定する
        /// </summary>
        [XmlIgnore()]
        public override IntRect AreaShapeRect
        {
            get
            {
                return base.AreaShapeRect;
            }
            set
            {
                // Location is set before size, and the size goes through this class's
                // AreaShapeSize override so the aspect and print-method rules apply.
                Location = value.Location;
                AreaShapeSize = value.Size;
            }
        }

        /// <summary>
        /// 重ね印字可能か
        /// </summary>
        [XmlIgnore()]
        public override bool CanFormOverLay
        {
            get
            {
                //図形入力は重ね印字不可
                if (this.GraphicType == EnumGraphicType.Input)
                {
                    // Input graphics never overlay the form, and other types do so only when
                    // PrintMode is Print.
                    return false;
                }
                if (this.PrintMode != EnumPrintMode.Print)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// オブジェクトのコピーを作成する
        /// </summary>
        public override object Clone()
        {
            // Properties are copied through their setters after the base clone. The size setters
            // always run with force, so ratios and the selection area are recomputed on the copy.
            // GraphicData, VariableNumber and the print buffer get their own copies so the two
            // objects share no array or VariableNumber instance. GraphicData is read through its
            // getter, so modes that hide their bytes copy null.
            Graphic oResult = (Graphic)base.Clone();

            oResult.IsPathGraphicVariable = this.IsPathGraphicVariable;
            oResult.GraphicType = this.GraphicType;
            oResult.FileName = this.FileName;
            oResult.PastePixelHeight = this.PastePixelHeight;
            oResult.PastePixelWidth = this.PastePixelWidth;
            if (this.GraphicData != null)
            {
                oResult.GraphicData = (byte[])this.GraphicData.Clone();
            }
            else
            {
                oResult.GraphicData = null;
            }
            oResult.EntryMethod = this.EntryMethod;
            oResult.CallType = this.CallType;
            oResult.CallName = this.CallName;
            oResult.VariableReference = this.VariableReference;
            if (this.VariableNumber != null)
            {
                // Assigned to the field rather than the property, so no VariableNumber or
                // VariableName notification is raised on the copy.
                oResult.m_oVariableNumber = (VariableNumber)this.VariableNumber.Clone();
            }
            else
            {
                oResult.m_oVariableNumber = null;
            }
            oResult.PrintMethod = this.PrintMethod;
            // IsFinenessRatio is copied before SizeHeight and SizeWidth, and SizeWidth is written
            // after SizeHeight, so the explicit width overrides any width that SizeHeight's aspect
            // coupling derives.
            oResult.IsFinenessRatio = this.IsFinenessRatio;
            oResult.SizeHeight = this.SizeHeight;
            oResult.SizeWidth = this.SizeWidth;
            oResult.RatioHeight = this.RatioHeight;
            oResult.RatioWidth = this.RatioWidth;
            oResult.AreaVerticalAlignment = this.AreaVerticalAlignment;
            oResult.AreaHorizontalAlignment = this.AreaHorizontalAlignment;
            oResult.ConvertMethod = this.ConvertMethod;
            oResult.StretchMode = this.StretchMode;
            oResult.DefaultSize = this.DefaultSize;
            // 印字用図形データを内部にコピー
            oResult.m_nPrintPixelWidth = this.m_nPrintPixelWidth;
            oResult.m_nPrintPixelHeight = this.m_nPrintPixelHeight;
            if (this.m_oPrintGraphicData == null)
            {
                oResult.m_oPrintGraphicData = null;
            }
            else
            {
                oResult.m_oPrintGraphicData = (Byte[])this.m_oPrintGraphicData.Clone();
            }
            return oResult;
        }

        /// <summary>
        /// 解像度を変換する
        /// </summary>
        /// <param name="nOldDpm">旧解像度</param>
        /// <param name="nNewDpm">新解像度</param>
        /// <param name="oNewPrinterInfo">新プリンタ情報</param>
        /// <param name="oDeviceType">デバイス</param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base converts the shared geometry first. In the fixed-aspect, non-Area case only
            // the height is converted, and the SizeHeight setter derives the width from
            // DefaultSize's aspect; otherwise each side is converted on its own. Both sides are
            // then passed to Library.RoundRange with the size Min as lower bound and the new
            // printer's Area.Height as upper bound.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);
            // 高さ・幅
            if (IsFinenessRatio && PrintMethod != EnumPrintMethod.Area)
            {
                SizeHeight = Library.ExchangeDpm(SizeHeight, nOldDpm, nNewDpm);
            }
            else
            {
                SizeHeight = Library.ExchangeDpm(SizeHeight, nOldDpm, nNewDpm);
                SizeWidth = Library.ExchangeDpm(SizeWidth, nOldDpm, nNewDpm);
            }
            SizeHeight = Library.RoundRange(SizeHeight, Const.SizeHeight.Min, oNewPrinterInfo.Area.Height);
            SizeWidth = Library.RoundRange(SizeWidth, Const.SizeWidth.Min, oNewPrinterInfo.Area.Height);
        }
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // After the base handles its own references, an Input graphic on the given global
            // variable is switched to Local and given a clone of the local number, so the caller's
            // object is not shared. Graphics of other types, or on other variables, are left
            // unchanged.
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            if (GraphicType == EnumGraphicType.Input)
            {
                if (VariableReference == Variable.EnumVariableReference.Global)
                {
                    if (this.VariableNumber.Equals(oGlobalVariableNumber))
                    {
                        VariableReference = Variable.EnumVariableReference.Local;
                        VariableNumber = (oLocalVariableNumber.Clone() as VariableNumber);
                    }
                }
            }
        }
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // The reverse of ImportVariable. Here the passed global number object itself is
            // stored, so this graphic holds a reference to the caller's instance rather than a
            // copy.
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            if (GraphicType == EnumGraphicType.Input)
            {
                if (VariableReference == Variable.EnumVariableReference.Local)
                {
                    if (this.VariableNumber.Equals(oLocalVariableNumber))
                    {
                        VariableReference = Variable.EnumVariableReference.Global;
                        VariableNumber = oGlobalVariableNumber;
                    }
                }
            }
        }

        /// <summary>
        /// 図形呼出移し変え
        /// </summary>
        /// <param name="sGlobalCallName"></param>
        /// <param name="sLocalCallName"></param>
        public override void ImportGraphic(string sGlobalCallName, string sLocalCallName)
        {
            // Moves a Global call to the matching Local name. The fields are written directly,
            // bypassing the setters' equality checks, and only a Call graphic of Global type whose
            // name equals sGlobalCallName exactly (ordinal ==) is changed.
            if (m_eGraphicType == EnumGraphicType.Call)
            {
                if (m_eCallType == EnumCallType.Global)
                {
                    if (m_sCallName == sGlobalCallName)
                    {
                        m_eCallType = EnumCallType.Local;
                        m_sCallName = sLocalCallName;
                        NotifyPropertyChanged("CallType");
                        NotifyBitmapUpdated();
                    }
                }
            }
        }

        /// <summary>
        /// 図形呼出移し変え
        /// </summary>
        /// <param name="sLocalCallName"></param>
        /// <param name="sGlobalCallName"></param>
        public override void ExportGraphic(string sLocalCallName, string sGlobalCallName)
        {
            // Mirror of ImportGraphic: a Local call whose name matches exactly becomes a Global
            // call under the new name.
            if (m_eGraphicType == EnumGraphicType.Call)
            {
                if (m_eCallType == EnumCallType.Local)
                {
                    if (m_sCallName == sLocalCallName)
                    {
                        m_eCallType = EnumCallType.Global;
                        m_sCallName = sGlobalCallName;
                        NotifyPropertyChanged("CallType");
                        NotifyBitmapUpdated();
                    }
                }
            }
        }

        /// <summary>
        /// 使用しているグローバル変数一覧
        /// </summary>
        /// <returns></returns>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // Appends this graphic's variable to the list the base returns, but only for an Input
            // graphic with a Global reference and a non-null, valid number.
            List<VariableNumber> oResult = base.GetGlobalVariableNumbers();

            if (this.GraphicType == EnumGraphicType.Input)
            {
                if (this.VariableReference == Variable.EnumVariableReference.Global)
                {
                    if (VariableNumber != null)
                    {
                        if (VariableNumber.IsValid)
                        {
                            oResult.Add(VariableNumber);
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// 使用しているローカル変数一覧
        /// </summary>
        /// <returns></returns>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // Same rule as GetGlobalVariableNumbers, but for a Local reference.
            List<VariableNumber> oResult = base.GetLocalVariableNumbers();

            if (this.GraphicType == EnumGraphicType.Input)
            {
                if (this.VariableReference == Variable.EnumVariableReference.Local)
                {
                    if (VariableNumber != null)
                    {
                        if (VariableNumber.IsValid)
                        {
                            oResult.Add(VariableNumber);
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// 使用しているグローバル図形名一覧
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetGlobalGraphicCallNames()
        {
            // An iterator, so the test runs when the result is enumerated and reflects the state
            // at that time. It yields at most one name and does not include anything from the
            // base.
            if (this.GraphicType == EnumGraphicType.Call && this.CallType == EnumCallType.Global)
            {
                if (!string.IsNullOrEmpty(this.CallName))
                {
                    yield return this.CallName;
                }
            }
        }

        /// <summary>
        /// 使用しているローカル図形名一覧
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetLocalGraphicCallNames()
        {
            // Local counterpart of GetGlobalGraphicCallNames; an empty or null CallName yields
            // nothing.
            if (this.GraphicType == EnumGraphicType.Call && this.CallType == EnumCallType.Local)
            {
                if (!string.IsNullOrEmpty(this.CallName))
                {
                    yield return this.CallName;
                }
            }
        }

        /// <summary>
        /// 変数コレクション変化イベント
        /// </summary>
        public override void VariableChanged()
        {
            // The number is changed in place on the existing VariableNumber object, so its setter
            // does not run and the notifications below are raised by hand. Global references are
            // never reset here.
            base.VariableChanged();

            //存在しないローカル変数の場合はnoneにします。
            if (this.VariableReference == Variable.EnumVariableReference.Local)
            {
                if (!Manager.Variable.HasVariable(this.VariableNumber))
                {
                    this.VariableNumber.Number = 0;    //none
                }
            }

            NotifyPropertyChanged("VariableNumber");
            NotifyPropertyChanged("VariableName");
            NotifyPropertyChanged("VariableReference");
            NotifyPropertyChanged("DataString");
        }

        /// <summary>
        /// グラフィックコレクション変化イベント
        /// </summary>
        public override void GraphicChanged()
        {
            // Unlike VariableChanged, this existence check runs for any VariableReference and any
            // GraphicType, and it also edits the number in place.
            base.GraphicChanged();

            //存在しない変数の場合はnoneにします。
            if (!Manager.Variable.HasVariable(this.VariableNumber))
            {
                this.VariableNumber.Number = 0;    //none
            }

            NotifyPropertyChanged("CallType");
            NotifyPropertyChanged("CallName");
            NotifyPropertyChanged("DataString");
        }
        #endregion

        #region 自分のクラス独自の関数

        /// <summary>
        /// 吸い取り選択時の属性設定をする
        /// </summary>
        /// <param name="sName">図形名</param>
        /// <param name="sFileName">ファイル名</param>
        /// <param name="sFullFilePath">ファイルパス+ファイル名</param>
        /// <param name="eConvertMethod">変換方法</param>
        /// <param name="oRect">領域</param>
        /// <param name="eRotation">回転</param>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        public bool SetPasteParameter(string sName, string sFileName, string sFullFilePath, EnumConvertMethod eConvertMethod, IntRect oRect, EnumRotation eRotation, PrinterInfo oPrinterInfo, BitmapSource oBitmapSource = null)
        {
            // Configures the object as a pasted image. Notifications are suppressed first. The
            // file on disk is read again, with oBitmapSource as fallback when the file is missing
            // or unreadable. With no image at all, the object falls back to Path entry with no
            // bytes and a zero pixel size. A read failure sets the result to false even if the
            // fallback bitmap then loads. The finally block forces a single BitmapUpdated however
            // the method exits.
            bool bResult = true;

            try
            {
                m_bNotifyBitmapUpdatedDisable = true;

                Name = sName;                   // 図形名称
                GraphicType = EnumGraphicType.Paste;      // 吸い取り
                // ConvertMethod must be set before conversion: for a Paste graphic
                // ActualConvertMethod returns it, and that chooses the pixel format below.
                ConvertMethod = eConvertMethod;
                FileName = sFileName;           // 図形名

                // 吸い取り(引数で貰うのではなくここで実際ファイルから再チェック)
                BitmapSource oBitmapFile = null;
                try
                {
                    if (System.IO.File.Exists(sFullFilePath))
                    {
                        oBitmapFile = LibImage.GetBitmapSource(sFullFilePath);
                    }
                }
                catch (Exception err)
                {
                    Manager.App.OutputExceptionLog(err);
                    oBitmapFile = null;
                    bResult = false;
                }
                if (oBitmapFile == null && oBitmapSource == null)
                {
                    //読み込エラー
                    EntryMethod = EnumEntryMethod.Path;     // ファイル読込
                    GraphicData = null;                         // 図形データ
                    PastePixelWidth = 0;
                    PastePixelHeight = 0;
                }
                else
                {
                    BitmapSource oBitmapSoruceInternal = null;
                    // The freshly read file takes precedence over the bitmap passed in.
                    if (oBitmapFile != null)
                    {
                        oBitmapSoruceInternal = oBitmapFile;
                    }
                    else if (oBitmapSource != null)
                    {
                        oBitmapSoruceInternal = oBitmapSource;
                    }

                    EntryMethod = EnumEntryMethod.Capture;	// キャプチャ
                    byte[] oData = null;
                    try
                    {
                        // None keeps 32bpp pixels, Simple binarizes to 1bpp with
                        // SimpleGraphicAdjust, and HalfTone binarizes with halftoning. Any other
                        // value leaves oData null while the pixel size below is still recorded.
                        switch (ActualConvertMethod)
                        {
                            case EnumConvertMethod.None:
                                oData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSoruceInternal, true);
                                break;
                            case EnumConvertMethod.Simple:
                                oData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSoruceInternal, SimpleGraphicAdjust);
                                break;
                            case EnumConvertMethod.HalfTone:
                                oData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSoruceInternal);
                                break;
                        }
                        GraphicData = oData;
                        PastePixelWidth = oBitmapSoruceInternal.PixelWidth;
                        PastePixelHeight = oBitmapSoruceInternal.PixelHeight;
                        // DefaultSize becomes the bitmap's pixel size. It is the 100 percent
                        // reference for the ratios and the input that SetSizeParameter passes to
                        // CheckSizeRange.
                        DefaultSize = new IntSize(oBitmapSoruceInternal.PixelWidth, oBitmapSoruceInternal.PixelHeight);
                    }
                    catch (Exception err)
                    {
                        Manager.App.OutputExceptionLog(err);
                        GraphicData = null;
                        PastePixelWidth = 0;
                        PastePixelHeight = 0;
                        bResult = false;
                    }
                }
                // Area printing is set before sizing so the size setters do not couple width and
                // height by aspect; AdjustImageSize then sets both sides itself.
                PrintMethod = EnumPrintMethod.Area;      // 領域

                SetSizeParameter(oRect, eRotation, oPrinterInfo);

                Rotation = eRotation;

                return bResult;
            }
            catch (Exception err)
            {
                Manager.App.OutputExceptionLog(err);
                return false;
            }
            finally
            {
                // Forcing the notification here also clears the suppression flag that was set at
                // the top.
                NotifyBitmapUpdated(true);
            }
        }

        /// <summary>
        /// Configures the object as a called graphic. A Preset copies the preset's binarized bytes
        /// and size when a binarized bitmap exists; otherwise the bytes and pixel size are cleared
        /// and DefaultSize is left as it was. Local and Global calls store only the registered
        /// graphic's name and pixel size, and GraphicData hides any bytes for them. Notifications
        /// are batched as in SetPasteParameter.
        /// </summary>
        public bool SetCallParameter(string sName, SelectGraphicItem oItem, IntRect oRect, EnumRotation eRotation, PrinterInfo oPrinterInfo)
        {
            try
            {
                m_bNotifyBitmapUpdatedDisable = true;

                Name = sName;
                GraphicType = EnumGraphicType.Call;

                CallType = oItem.CallType;
                switch (CallType)
                {
                    case EnumCallType.Preset:
                        if (oItem.SelectedPresetGraphic.SimpleBinarizationBitmap != null)
                        {
                            DefaultSize = oItem.SelectedPresetGraphic.BitmapSize;
                            PastePixelWidth = DefaultSize.Width;
                            PastePixelHeight = DefaultSize.Height;
                            GraphicData = oItem.SelectedPresetGraphic.SimpleBinarizationBinaryData;
                        }
                        else
                        {
                            PastePixelWidth = 0;
                            PastePixelHeight = 0;
                            GraphicData = null;
                        }
                        CallName = oItem.SelectedPresetGraphic.Name;
                        break;

                    case EnumCallType.Local:
                    case EnumCallType.Global:
                        CallName = oItem.SelectedRegisterdGraphic.Name;
                        DefaultSize = new IntSize(oItem.SelectedRegisterdGraphic.PixelWidth, oItem.SelectedRegisterdGraphic.PixelHeight);
                        break;
                }
                PrintMethod = EnumPrintMethod.Area;      // 領域

                SetSizeParameter(oRect, eRotation, oPrinterInfo);

                Rotation = eRotation;

                return true;
            }
            catch (Exception err)
            {
                Manager.App.OutputExceptionLog(err);
                return false;
            }
            finally
            {
                NotifyBitmapUpdated(true);
            }

        }

        /// <summary>
        /// 図形入力選択時の属性設定をする
        /// </summary>
        /// <param name="sName">図形名</param>
        /// <param name="eVariableReference">参照位置</param>
        /// <param name="oVariableNumber">変数番号</param>
        /// <param name="bIsPathGraphic">ファイルパス設定</param>
        /// <param name="oRect">領域</param>
        /// <param name="eRotation">回転</param>
        /// <param name="oDefaultImageSource">デフォルト設定画像</param>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        public void SetInputParameter(string sName, Variable.EnumVariableReference eVariableReference, TELRIVIA.MLV5.Common.Variable.Data.VariableNumber oVariableNumber, bool bIsPathGraphic, IntRect oRect, EnumRotation eRotation, BitmapSource oDefaultImageSource, PrinterInfo oPrinterInfo)
        {
            // Configures the object as an image taken from a variable. Every exception is
            // swallowed without logging. For example, a null oDefaultImageSource throws at the
            // DefaultSize line, so the writes before it stay in place while sizing and rotation
            // are skipped. The forced notification still fires.
            try
            {
                m_bNotifyBitmapUpdatedDisable = true;

                Name = sName;       // 図形名称
                GraphicType = EnumGraphicType.Input;      // 図形入力
                VariableReference = eVariableReference; // 参照タイプ
                VariableNumber = oVariableNumber;           // 変数系統基礎
                IsPathGraphicVariable = bIsPathGraphic;     // ファイルパス選択
                PrintMethod = EnumPrintMethod.Area;      // 領域

                DefaultSize = new IntSize(oDefaultImageSource.PixelWidth, oDefaultImageSource.PixelHeight);

                SetSizeParameter(oRect, eRotation, oPrinterInfo);

                Rotation = eRotation;
            }
            catch 
            {
            }
            finally
            {
                NotifyBitmapUpdated(true);
            }
        }

        /// <summary>
        /// 新規にファイル参照するかどうか
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="sFullFilePath"></param>
        public void SetFileName(string sFileName, string sFullFilePath)
        {
            // Points the object at a new file and reloads its pixels with notifications batched.
            // UpdateGraphicData's success flag is discarded, and exceptions are swallowed.
            try
            {
                m_bNotifyBitmapUpdatedDisable = true;

                FileName = sFileName;
                UpdateGraphicData(sFullFilePath);
            }
            catch
            {
            }
            finally
            {
                NotifyBitmapUpdated(true);
            }
        }

        public bool UpdateGraphicData(string sFileFullPath, bool bIsRollBack = false)
        {
            // Reloads pixel bytes from a file. With bIsRollBack the current pixel size and a copy
            // of the bytes are saved first and restored if loading fails, so a failed reload
            // leaves the previous image. Example: a 200 by 100 image and a missing file set the
            // bytes to null and the size to 0, then rollback restores 200 by 100 and the old
            // bytes. Unlike SetPasteParameter, DefaultSize is not updated here.
            bool bResult = false;
            BitmapSource oBitmapSoruce = null;
            int nLastPasrrWidth = 0;
            int nLastPasrrHeight = 0;
            byte[] oLastPasteGraphicData = null;

            if (bIsRollBack == true)
            {
                nLastPasrrWidth = this.PastePixelWidth;
                nLastPasrrHeight = this.PastePixelHeight;

                // The snapshot is read through the GraphicData getter, so in modes that hide their
                // bytes, and for an empty array, the saved copy is null.
                if (this.GraphicData != null && this.GraphicData.Length != 0)
                {
                    oLastPasteGraphicData = new byte[this.GraphicData.Length];
                    Array.Copy(this.GraphicData, oLastPasteGraphicData, this.GraphicData.Length);
                }
            }
            
            try
            {
                if (System.IO.File.Exists(sFileFullPath))
                {
                    oBitmapSoruce = LibImage.GetBitmapSource(sFileFullPath);
                }
            }
            catch (Exception err)
            {
                Manager.App.OutputExceptionLog(err);
                oBitmapSoruce = null;
            }
            if (oBitmapSoruce == null)
            {
                GraphicData = null;
                PastePixelWidth = 0;
                PastePixelHeight = 0;
                bResult = false;
            }
            else
            {
                try
                {
                    // Pixel size is written to the fields before conversion, so if conversion
                    // throws, the catch block zeroes it again.
                    m_nPastePixelWidth = oBitmapSoruce.PixelWidth;
                    m_nPastePixelHeight = oBitmapSoruce.PixelHeight;
                    byte[] oData = null;
                    switch (ActualConvertMethod)
                    {
                        case EnumConvertMethod.None:
                            oData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSoruce, true);
                            break;
                        case EnumConvertMethod.Simple:
                            oData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSoruce, SimpleGraphicAdjust);
                            break;
                        case EnumConvertMethod.HalfTone:
                            oData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSoruce);
                            break;
                        // Unknown conversion values throw, and the catch below turns that into a
                        // logged failure with no data.
                        default:
                            throw new InvalidOperationException();
                    }
                    GraphicData = oData;
                    // Success means only that a byte array came back; a zero pixel size is not
                    // checked.
                    bResult = (oData != null);
                    oData = null;
                }
                catch (Exception err)
                {
                    Manager.App.OutputExceptionLog(err);
                    GraphicData = null;
                    PastePixelWidth = 0;
                    PastePixelHeight = 0;
                    bResult = false;
                }
            }

            if (bIsRollBack == true && bResult == false)
            {
                this.PastePixelWidth = nLastPasrrWidth;
                this.PastePixelHeight = nLastPasrrHeight;
                this.GraphicData = oLastPasteGraphicData;
            }

            return bResult;
        }
        /// <summary>
        /// 図形データから求められた初期値にサイズ変更する
        /// </summary>
        public bool ResetDefaultSize()
        {
            // Applies each positive side of DefaultSize without aspect coupling and returns true
            // if either side changed. UpdateAreaShapeRect then runs once, because the uncoupled
            // SetSize calls skip it. Example: a DefaultSize of 120 by 0 considers only the width.
            bool bResult = false;
            if (m_oDefaultSize.Height > 0)
            {
                if (this.SetSizeHeight(m_oDefaultSize.Height, true, false) == true)
                {
                    bResult = true;
                }
            }
            if (m_oDefaultSize.Width > 0)
            {
                if (this.SetSizeWidth(m_oDefaultSize.Width, true, false) == true)
                {
                    bResult = true;
                }
            }

            if (bResult == true)
            {
                UpdateAreaShapeRect();
            }
            return bResult;
        }
        /// <summary>
        /// 縦横比固定に合わせて、SizeWidth、SizeHeightを更新する
        /// </summary>
        /// <param name="oSize"></param>
        /// <param name="eRotation"></param>
        public void AdjustImageSize(IntSize oSize, EnumRotation eRotation)
        {
            // 縦横比固定でない場合は何もしない
            if (!IsFinenessRatio)
            {
                return;
            }

            // In Area printing, the SetSize methods do not couple the sides, so both sides are
            // written as given and the image is later fitted inside the area.
            if (PrintMethod == EnumPrintMethod.Area)
            {
                IntSize tmpSize = new IntSize(oSize.Width, oSize.Height);
                this.SetSizeWidth(tmpSize.Width, true, true, true);
                this.SetSizeHeight(tmpSize.Height, true, true, true);
                return;
            }
            else
            {
                IntSize tmpSize = new IntSize(oSize.Width, oSize.Height);
                // For other print methods only the smaller side is applied, and SetSizeWidth or
                // SetSizeHeight derives the other from DefaultSize. Example: oSize 300 by 150 with
                // DefaultSize 200 by 100; 300 is not below 150, so height 150 is applied and width
                // becomes 150 * 200 / 100 = 300.
                if (tmpSize.Width < tmpSize.Height)
                {
                    this.SetSizeWidth(tmpSize.Width, true, true, true);
                }
                else
                {
                    this.SetSizeHeight(tmpSize.Height, true, true, true);
                }
            }
        }


        /// <summary>
        /// 水平比率値を補正する
        /// </summary>
        /// <param name="nRatio"></param>
        /// <returns></returns>
        public double CheckRangeRatioWidth(double nRatio)
        {
            // Clamps to the 1 to 1000 percent range: 0.5 gives 1, 1500 gives 1000, and 250 passes
            // through. NaN fails both comparisons and is returned unchanged.
            double nLitRatio = nRatio;
            if (nRatio < 1)
            {
                nLitRatio = 1;
            }
            else if (nRatio > 1000)
            {
                nLitRatio = 1000;
            }
            return nLitRatio;
        }

        /// <summary>
        /// 垂直比率値を補正する
        /// </summary>
        /// <param name="nRatio"></param>
        /// <returns></returns>
        public double CheckRangeRatioHeight(double nRatio)
        {
            // Same clamp as CheckRangeRatioWidth, for the height ratio.
            double nLitRatio = nRatio;
            if (nRatio < 1)
            {
                nLitRatio = 1;
            }
            else if (nRatio > 1000)
            {
                nLitRatio = 1000;
            }
            return nLitRatio;
        }

        public override void UpdatePathSetting(EnumPathType ePathType, string sPreviousFolder, string sAfterFolder)
        {
            try
            {
                // The FileName setter runs while notifications are suppressed, so only the
                // FileName change is raised. The finally block clears the flag without sending
                // BitmapUpdated.
                m_bNotifyBitmapUpdatedDisable = true;

                base.UpdatePathSetting(ePathType, sPreviousFolder, sAfterFolder);
                FileName = File.Library.ExchangePath(ePathType, FileName, sPreviousFolder, sAfterFolder);
            }
            finally
            {
                m_bNotifyBitmapUpdatedDisable = false;
            }
        }
        #endregion

        #region MMMドライバ関連
        /// <summary>
        /// 印字モードを取得する。
        /// </summary>
        /// <param name="oPrinterInfo"></param>
        /// <returns></returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // Every graphic prints in Graphic mode, whatever the printer.
            return EnumPrintingMode.Graphic;
        }

        /// <summary>
        /// 図形データ列を取得する。
        /// </summary>
        /// <param name="bDebugSaveFile"></param>
        /// <param name="nPixelWidth"></param>
        /// <param name="nPixelHeight"></param>
        /// <returns></returns>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // Depends on SetPrintGraphicData having stored a 1bpp buffer and its pixel size, from
            // which a BitmapSource is rebuilt. The target size comes from
            // GetPrintGraphicStretchSize. Standard and any unlisted StretchMode use the WPF
            // drawing path, while GDI uses the GDI stretch path.
            BitmapSource oBitmapSource = LibImage.GetBitmapSourceFrom1bppPixels(m_nPrintPixelWidth, m_nPrintPixelHeight, m_oPrintGraphicData);
            Size oStretchSize = this.GetPrintGraphicStretchSize();
            switch (this.StretchMode)
            {
                case EnumStretchMode.Standard:
                default:
                    return GetPrintGraphicDataWithStandartStretch(bDebugSaveFile, oBitmapSource, oStretchSize, out nPixelWidth, out nPixelHeight);
                case EnumStretchMode.GDI:
                    return GetPrintGraphicDataWithGdiStretch(bDebugSaveFile, oBitmapSource, oStretchSize, out nPixelWidth, out nPixelHeight);
            }
        }

        /// <summary>
        /// サイズの制限を調整する
        /// </summary>
        /// <param name="oSize">オリジナルサイズ</param>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        /// <returns>サイズをそれぞれ拡大縮小率で同じにしてサイズ制限を満たした値</returns>
        public IntSize CheckSizeRange(IntSize oSize, PrinterInfo oPrinterInfo)
        {
            // Fits the image size within the size Min and the printer's area height, keeping the
            // aspect ratio when it is fixed; a null printer returns the input. Example with area
            // height 500: 1000 by 400 caps the width at 500, the height becomes 400 * 500 / 1000 =
            // 200, and 500 by 200 is returned. For 10 by 2 the width is in range, the height 2 is
            // raised to 8, and the width becomes 10 * 8 / 2 = 40. Integer division truncates.
            // Without a fixed aspect, the limits are computed but the input size comes back as is.
            IntSize oResult = new IntSize(oSize.Width, oSize.Height);

            if (oPrinterInfo == null)
            {
                return oSize;
            }

            int nSizeValueWidth = 0;
            int nSizeValueHeight = 0;

            IntSize oHoseiSize = new IntSize(oResult.Width, oResult.Height);
            IntSize oReturnSize;
            oReturnSize = new IntSize();

            //幅変更
            if (oResult.Width > oPrinterInfo.Area.Height)
            {
                nSizeValueWidth = oPrinterInfo.Area.Height;
            }
            else if (oResult.Width < Graphic.Const.SizeWidth.Min)
            {
                nSizeValueWidth = Graphic.Const.SizeWidth.Min;
            }

            //縦横比固定時、変更後の縦サイズを計算
            if (IsFinenessRatio && nSizeValueWidth > 0)
            {
                oHoseiSize.Width = nSizeValueWidth;
                oHoseiSize.Height = (oResult.Width > 0) ? oResult.Height * nSizeValueWidth / oResult.Width : oResult.Height;
            }

            if (oHoseiSize.Height > oPrinterInfo.Area.Height)
            {
                nSizeValueHeight = oPrinterInfo.Area.Height;
            }
            else if (oHoseiSize.Height < Graphic.Const.SizeHeight.Min)
            {
                nSizeValueHeight = Graphic.Const.SizeHeight.Min;
            }

            if (IsFinenessRatio && nSizeValueHeight > 0)
            {
                oReturnSize.Width = (oHoseiSize.Height > 0) ? oHoseiSize.Width * nSizeValueHeight / oHoseiSize.Height : oHoseiSize.Width;
                oReturnSize.Height = nSizeValueHeight;
            }
            else
            {
                oReturnSize.Width = oHoseiSize.Width;
                oReturnSize.Height = oHoseiSize.Height;
            }

            return oReturnSize;
        }

        public void UpdateResizeShapeSize(IntSize oSize)
        {
            // Keeps the aspect by applying one side and letting SetSizeWidth or SetSizeHeight
            // derive the other. If one side is unchanged, the other is applied. Otherwise the side
            // whose value is not larger wins: Library.GetRatio from the current size to the
            // requested one for most types, and the raw requested dimensions for Input. Example
            // for Input: a request of 300 by 120 compares 120 with 300 and applies height 120.
            if (this.PrintMethod != EnumPrintMethod.Area && this.IsFinenessRatio && SizeHeight > 0 && SizeWidth > 0)
            {
                if (SizeHeight == oSize.Height)
                {
                    SizeWidth = oSize.Width;
                }
                else if (SizeWidth == oSize.Width)
                {
                    SizeHeight = oSize.Height;
                }
                else
                {
                    double nRatioHeight;
                    double nRatioWidth;
                    if (this.GraphicType == EnumGraphicType.Input)
                    {
                        nRatioHeight = oSize.Height;
                        nRatioWidth = oSize.Width;
                    }
                    else
                    {
                        nRatioHeight = Library.GetRatio(SizeHeight, oSize.Height);
                        nRatioWidth = Library.GetRatio(SizeWidth, oSize.Width);
                    }

                    if (nRatioHeight <= nRatioWidth)
                    {
                        SizeHeight = oSize.Height;
                    }
                    else
                    {
                        SizeWidth = oSize.Width;
                    }
                }
            }
            else
            {
                UpdateNonResizeShapeSize(oSize);
            }
        }

        /// <summary>
        /// Sets each side without aspect coupling and pushes the result to the base area only if a
        /// side changed, so resending the current size writes nothing.
        /// </summary>
        public void UpdateNonResizeShapeSize(IntSize oSize)
        {
            var sizeChanged = false;
            if (SetSizeHeight(oSize.Height, true, false))
                sizeChanged = true;
            if (SetSizeWidth(oSize.Width, true, false))
                sizeChanged = true;
            if (sizeChanged)
                base.AreaShapeSize = new IntSize(SizeWidth, SizeHeight);
        }

        /// <summary>
        /// Both ratios are forced and each derives its size from DefaultSize when that side is
        /// positive. Neither ratio updates the other, so width and height can differ, and the base
        /// area is refreshed once at the end.
        /// </summary>
        public void UpdateResizeRatio(double nRatioWidth, double nRatioHeight)
        {
            SetRatioWidth(nRatioWidth, true, false, true);
            SetRatioHeight(nRatioHeight, true, false, true);

            UpdateAreaShapeRect();
        }

        /// <summary>
        /// 変数情報変更時の処理
        /// </summary>
        /// <param name="oLocal">ローカル変数</param>
        /// <param name="oGlobal">グローバル変数</param>
        public override void UpdateVariableSetting(ArrayOfVariable oLocal, ArrayOfVariable oGlobal)
        {
            // Looks up the referenced variable in the local or global set chosen by
            // VariableReference and records whether it holds a graphic path. A null set, a missing
            // variable or an exception gives false, and the finally block always writes the
            // result.
            bool bLocalVariableGraphic = false;
            try
            {
                TELRIVIA.MLV5.Common.Variable.Data.VariableItem oItem = null;
                if (this.VariableReference == Variable.EnumVariableReference.Local)
                {
                    if (oLocal != null)
                    {
                        oItem = oLocal.GetVariable(this.VariableNumber);
                    }
                }
                else
                {
                    if (oGlobal != null)
                    {
                        oItem = oGlobal.GetVariable(this.VariableNumber);
                    }
                }
                bLocalVariableGraphic = (oItem != null) ? oItem.IsPathGraphic() : false;
            }
            catch
            {
                //なにもしない
                bLocalVariableGraphic = false;
            }
            finally
            {
                this.IsPathGraphicVariable = bLocalVariableGraphic;
            }
        }

        /// <summary>
        /// レイアウト印刷時に、印字履歴用に印字値を取得する。
        /// </summary>
        /// <param name="value">物理オブジェクトから取得した印字値（パスor図形番号）</param>
        /// <param name="layoutPath">レイアウトファイルのパス</param>
        /// <param name="layoutFile">レイアウトファイルの内容</param>
        /// <param name="globalFile">グローバルファイルの内容</param>
        /// <returns>印字履歴用の文字列</returns>
        public string GetPrintHistoryValue(string value, string layoutPath, MLFile layoutFile, MLFile globalFile)
        {
            // Paste graphics report their file path, calls their name, and Input graphics the
            // value decoded from the print value. An unknown type throws
            // InvalidOperationException.
            switch (this.GraphicType)
            {
                case EnumGraphicType.Paste:
                    return this.GetPasteGraphicPrintHistoryValue(layoutPath);

                case EnumGraphicType.Call:
                    return this.GetCallGraphicPrintHistoryValue();

                case EnumGraphicType.Input:
                    return this.GetInputGraphicPrintHistory(value, layoutFile, globalFile);
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// [PIO]図形A取得位置(X)における引数に応じたポイント情報を返却する。<br />
        /// （縦横比固定が有効かつ、印字方法が[領域]の場合に有効）
        /// </summary>
        /// <param name="bRotation">回転の有無</param>
        /// <returns>X位置</returns>
        public int GetGraphicDataBasePosX(bool bRotation)
        {
            // Horizontal offset of the aspect-fitted image inside its selection area, used only
            // for Area printing with a fixed aspect; otherwise 0. Example: area and size 200 by
            // 100 and source pixels 50 by 50 fit to 100 by 100. Center gives (200 - 100) / 2 = 50
            // and Right gives 100; with bRotation at 180 degrees the value is negated to -50. At
            // 90 and 270 degrees the vertical alignment and heights are used instead, and 270 is
            // negated.
            int nValue = 0;

            if (this.PrintMethod == EnumPrintMethod.Area && this.IsFinenessRatio == true)
            {
                int nWidth = 0;
                int nHeight = 0;
                this.GerFitAreaSize(this.AreaShapeWidth, this.AreaShapeHeight, out nWidth, out nHeight);
                if (bRotation ==false  || this.Rotation == EnumRotation.Rotation0 || this.Rotation == EnumRotation.Rotation180)
                {
                    // 回転無しの場合、もしくは(回転ありかつ)0度もしくは180度の場合
                    // 選択領域内の印字位置に依存
                    switch (this.AreaHorizontalAlignment)
                    {
                        case EnumAreaHorizontalAlignment.Left:
                            // 左詰 は 0
                            nValue = 0;
                            break;
                        case EnumAreaHorizontalAlignment.Center:
                            // 中央合わせ は (印字エリアサイズ - 図形サイズ) / 2
                            if (this.SizeWidth != nWidth)
                            {
                                nValue = (this.SizeWidth - nWidth) / 2;
                            }
                            break;
                        case EnumAreaHorizontalAlignment.Right:
                            // 右詰 は 印字エリアサイズ - 図形サイズ
                            if (this.SizeWidth != nWidth)
                            {
                                nValue = this.SizeWidth - nWidth;
                            }
                            break;
                    }
                    // 回転有りかつ180度の場合
                    if (bRotation == true && this.Rotation == EnumRotation.Rotation180)
                    {
                        // 上記で求められた値に-（マイナス）をかける
                        nValue = -nValue;
                    }
                }
                else
                {
                    // (回転ありかつ)90度もしくは270度の場合
                    // 選択領域内の印字位置に依存
                    switch (this.AreaVerticalAlignment)
                    {
                        case EnumAreaVerticalAlignment.Top:
                            // 上詰 は 0
                            nValue = 0;
                            break;
                        case EnumAreaVerticalAlignment.Middle:
                            // 中央合わせ は (印字エリアサイズ - 図形サイズ) / 2
                            if (this.SizeHeight != nHeight)
                            {
                                nValue = (this.SizeHeight - nHeight) / 2;
                            }
                            break;
                        case EnumAreaVerticalAlignment.Bottom:
                            // 下詰 は 印字エリアサイズ - 図形サイズ
                            if (this.SizeHeight != nHeight)
                            {
                                nValue = this.SizeHeight - nHeight;
                            }
                            break;
                    }
                    // 上記で求められた値に-（マイナス）をかける
                    if (this.Rotation == EnumRotation.Rotation270)
                    {
                        nValue = -nValue;
                    }
                }
            }
            return nValue;
        }

        /// <summary>
        /// [PIO]図形A取得位置(Y)における引数に応じたポイント情報を返却する。<br />
        /// （縦横比固定が有効かつ、印字方法が[領域]の場合に有効）
        /// </summary>
        /// <param name="bRotation">回転の有無</param>
        /// <returns>Y位置</returns>
        public int GetGraphicDataBasePosY(bool bRotation)
        {
            // Vertical counterpart of GetGraphicDataBasePosX: vertical alignment at 0 and 180
            // degrees, horizontal alignment at 90 and 270. It negates at 180 and at 90 rather than
            // at 270.
            int nValue = 0;

            if (this.PrintMethod == EnumPrintMethod.Area && this.IsFinenessRatio == true)
            {
                int nWidth = 0;
                int nHeight = 0;
                this.GerFitAreaSize(this.AreaShapeWidth, this.AreaShapeHeight, out nWidth, out nHeight);
                if (bRotation == false|| this.Rotation == EnumRotation.Rotation0 || this.Rotation == EnumRotation.Rotation180)
                {
                    // 回転無しの場合、もしくは(回転ありかつ)0度もしくは180度の場合
                    // 選択領域内の印字位置に依存
                    switch (this.AreaVerticalAlignment)
                    {
                        case EnumAreaVerticalAlignment.Top:
                            // 上詰 は 0
                            nValue = 0;
                            break;
                        case EnumAreaVerticalAlignment.Middle:
                            // 中央合わせ は (印字エリアサイズ - 図形サイズ) / 2
                            if (this.SizeHeight != nHeight)
                            {
                                nValue = (this.SizeHeight - nHeight) / 2;
                            }
                            break;
                        case EnumAreaVerticalAlignment.Bottom:
                            // 下詰 は 印字エリアサイズ - 図形サイズ
                            if (this.SizeHeight != nHeight)
                            {
                                nValue = this.SizeHeight - nHeight;
                            }
                            break;
                    }
                    // 回転有りかつ180度の場合
                    if (bRotation == true && this.Rotation == EnumRotation.Rotation180)
                    {
                        // 上記で求められた値に-（マイナス）をかける
                        nValue = -nValue;
                    }
                }
                else
                {
                    // (回転ありかつ)90度もしくは270度の場合
                    // 選択領域内の印字位置に依存
                    switch (this.AreaHorizontalAlignment)
                    {
                        case EnumAreaHorizontalAlignment.Left:
                            // 左詰 は 0
                            nValue = 0;
                            break;
                        case EnumAreaHorizontalAlignment.Center:
                            // 中央合わせ は (印字エリアサイズ - 図形サイズ) / 2
                            if (this.SizeWidth != nWidth)
                            {
                                nValue = (this.SizeWidth - nWidth) / 2;
                            }
                            break;
                        case EnumAreaHorizontalAlignment.Right:
                            // 右詰 は 印字エリアサイズ - 図形サイズ
                            if (this.SizeWidth != nWidth)
                            {
                                nValue = this.SizeWidth - nWidth;
                            }
                            break;
                    }
                    // 上記で求められた値に-（マイナス）をかける
                    if (this.Rotation == EnumRotation.Rotation90)
                    {
                        nValue = -nValue;
                    }
                }
            }
            return nValue;
        }
        #endregion

        #region 実装

        /// <summary>
        /// 挿入又はダブルクリックした時の デザイン共通属性設定をする
        /// </summary>
        /// <param name="oRect"></param>
        /// <param name="eRotation"></param>
        /// <param name="oPrinterInfo"></param>
        private void SetSizeParameter(IntRect oRect, EnumRotation eRotation, PrinterInfo oPrinterInfo)
        {
            //	印刷できる最大高さを超えていたら設定
            IntSize srcSize = this.CheckSizeRange(this.DefaultSize, oPrinterInfo);

            // First caps DefaultSize with CheckSizeRange. Each side of oRect then goes through
            // LibNumber<int>.GetRangeValue with the size Min, Manager.Design.PrinterInfo's area
            // height, and the capped default for that axis. At 90 and 270 degrees the default
            // width and height are swapped because the image is turned. bIsChangeSize records
            // whether the requested rect differs from the stored size, and AdjustImageSize applies
            // the aspect rules.
            int nWidth = 0;
            int nHeight = 0;
            bool bIsChangeSize = false;

            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.SizeHeight.Min, Manager.Design.PrinterInfo.Area.Height, srcSize.Height);
                    if (oRect.Height != m_nSizeHeight)
                    {
                        bIsChangeSize = true;
                    }
                    nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.SizeWidth.Min, Manager.Design.PrinterInfo.Area.Height, srcSize.Width);
                    if (oRect.Width != m_nSizeWidth)
                    {
                        bIsChangeSize = true;
                    }
                    break;
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.SizeHeight.Min, Manager.Design.PrinterInfo.Area.Height, srcSize.Width);
                    if (oRect.Height != m_nSizeHeight)
                    {
                        bIsChangeSize = true;
                    }
                    nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.SizeWidth.Min, Manager.Design.PrinterInfo.Area.Height, srcSize.Height);
                    if (oRect.Width != m_nSizeWidth)
                    {
                        bIsChangeSize = true;
                    }
                    break;
            }
            
            IntSize changeSize = new IntSize(nWidth, nHeight);
            // 縦横比固定に合わせて図形サイズを更新する
            this.AdjustImageSize(changeSize, eRotation);

            IntSize afterSize = new IntSize(this.SizeWidth, this.SizeHeight);

            // 座標
            IntPoint loc = oRect.Location;

            // サイズ補正が入っていたら、座標を補正する
            if (bIsChangeSize)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0: // 上位置(0度)
                        break;
                    case EnumRotation.Rotation90:  // 左位置(90度)
                        loc.Y = oRect.Bottom - afterSize.Height;
                        break;
                    case EnumRotation.Rotation180:  // 下位置(180度)
                        loc.X = oRect.Right - afterSize.Width;
                        loc.Y = oRect.Bottom - afterSize.Height;
                        break;
                    case EnumRotation.Rotation270: // 右位置(270度)
                        loc.X = oRect.Right - afterSize.Width;
                        break;
                }
            }
            // 印字位置 
            base.AreaShapeRect = new IntRect(loc, afterSize);
            // 図形データのオリジナルサイズは上で保存しているので
            // ここではDefaultSizeは何もしない
        }


        /// <summary>
        /// レイアウト呼び出し設定時のデータ表示文字列を取得する
        /// </summary>
        /// <returns></returns>
        private string GetDataStringForPresetCallVariable()
        {
            // The preset name is formatted into the resource string as is, with no existence
            // check.
            return Manager.Design.GetBaseString("ObjectData.PresetCall", this.CallName);
        }

        /// <summary>
        /// ローカル呼び出し設定時のデータ表示文字列を取得する
        /// </summary>
        /// <returns></returns>
        private string GetDataStringForLocalCallVariable()
        {
            // A local call shows text only while Manager.Graphic still finds the named graphic;
            // otherwise the data column is empty.
            if (Manager.Graphic.GetGraphic(this.CallName) != null)
            {
                return Manager.Design.GetBaseString("ObjectData.LocalCall", this.CallName);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// グローバル呼び出し設定時のデータ表示文字列を取得する
        /// </summary>
        /// <returns></returns>
        private string GetDataStringForGlobalCallVariable()
        {
            // Global calls are formatted without checking that the graphic exists.
            return Manager.Design.GetBaseString("ObjectData.GlobalCall", this.CallName);
        }
        /// <summary>
        /// 高さ設定をする
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private bool SetSizeHeight(int nValue, bool bUpdateRatio = true, bool bUpdateWidth = true, bool bUpdateForce = false)
        {
            // Returns false only for an unchanged value without force. The ratio is recomputed
            // from DefaultSize with bUpdateSize false, so it does not write back. With aspect
            // coupling (not Area, fixed aspect, positive default height) the width is derived by
            // integer division: with DefaultSize 200 by 100, height 55 gives width 110. The nested
            // SetSizeWidth call passes false for coupling, which stops the recursion after one
            // hop, and only the outer call refreshes the selection area.
            if (!bUpdateForce)
                if (nValue == this.m_nSizeHeight)
                {
                    return false;
                }

            this.m_nSizeHeight = nValue;
            this.NotifyPropertyChanged("SizeHeight");
            this.NotifyPropertyChanged("PrintingMode");

            //倍率更新用
            if (bUpdateRatio)
            {
                if (this.m_oDefaultSize.Height > 0)
                {
                    this.SetRatioHeight(Library.GetRatio(this.m_oDefaultSize.Height, this.m_nSizeHeight), false, false);
                }
            }
            //縦横比固定をする場合は相手側も更新
            if (bUpdateWidth)
            {
                if (PrintMethod != EnumPrintMethod.Area && this.IsFinenessRatio && this.m_oDefaultSize.Height > 0)
                {
                    int nValue2 = this.m_nSizeHeight * this.m_oDefaultSize.Width / this.m_oDefaultSize.Height;
                    this.SetSizeWidth(nValue2, bUpdateRatio, false);
                }
                UpdateAreaShapeRect();
            }
            return true;
        }
        /// <summary>
        /// 幅設定をする
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private bool SetSizeWidth(int nValue, bool bUpdateRatio = true, bool bUpdateHeight = true, bool bUpdateForce = false)
        {
            // Mirror of SetSizeHeight: with DefaultSize 200 by 100, width 150 gives height 150 *
            // 100 / 200 = 75, and the nested call does not couple back.
            if (!bUpdateForce)
                if (nValue == this.m_nSizeWidth)
                {
                    return false;
                }

            this.m_nSizeWidth = nValue;
            this.NotifyPropertyChanged("SizeWidth");
            this.NotifyPropertyChanged("PrintingMode");

            //倍率更新用
            if (bUpdateRatio)
            {
                if (this.m_oDefaultSize.Width > 0)
                {
                    this.SetRatioWidth(Library.GetRatio(this.m_oDefaultSize.Width, this.m_nSizeWidth), false, false);
                }
            }
            //縦横比固定をする場合は相手側も更新
            if (bUpdateHeight)
            {
                if (PrintMethod != EnumPrintMethod.Area && this.IsFinenessRatio && this.m_oDefaultSize.Width > 0)
                {
                    int nValue2 = this.m_nSizeWidth * this.m_oDefaultSize.Height / this.m_oDefaultSize.Width;
                    this.SetSizeHeight(nValue2, bUpdateRatio, false);
                }
                UpdateAreaShapeRect();
            }
            return true;
        }
        /// <summary>
        /// 高さ比率設定をする
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private bool SetRatioHeight(double nValue, bool bUpdateSize = true, bool bUpdateWidth = true, bool bUpdateForce = false)
        {
            // The unrounded input is compared with the stored, rounded value, so 33.33 against a
            // stored 33.3 counts as a change. Math.Round with two arguments rounds half to even,
            // so 12.25 is stored as 12.2. With a fixed aspect the width ratio is copied whatever
            // the PrintMethod, unlike the size coupling, which skips Area.
            if (!bUpdateForce)
                if (nValue == this.m_nRatioHeight)
                {
                    return false;
                }

            this.m_nRatioHeight = Math.Round(nValue, 1); // 小数一桁にする。
            this.NotifyPropertyChanged("RatioHeight");

            //サイズ更新用
            if (bUpdateSize)
            {
                if (this.m_oDefaultSize.Height > 0)
                {
                    this.SetSizeHeight(Library.GetValueMultipliedByRatio(this.m_oDefaultSize.Height, this.m_nRatioHeight), false, false);
                }
            }
            //縦横比固定をする場合は相手側も更新
            if (bUpdateWidth)
            {
                if (this.IsFinenessRatio)
                {
                    this.SetRatioWidth(this.m_nRatioHeight, bUpdateSize, false);
                }
                UpdateAreaShapeRect();
            }
            return true;
        }

        /// <summary>
        /// 幅比率設定をする
        /// </summary>
        /// <param name="nValue">比率</param>
        /// <returns></returns>
        private bool SetRatioWidth(double nValue, bool bUpdateSize = true, bool bUpdateHeight = true, bool bUpdateForce = false)
        {
            // Mirror of SetRatioHeight; the nested SetRatioHeight call passes false for coupling
            // so the two ratios do not keep updating each other.
            if (!bUpdateForce)
                if (nValue == this.m_nRatioWidth)
                {
                    return false;
                }

            this.m_nRatioWidth = Math.Round(nValue, 1);     // 小数一桁にする。
            this.NotifyPropertyChanged("RatioWidth");

            //サイズ更新用
            if (bUpdateSize)
            {
                if (this.m_oDefaultSize.Width > 0)
                {
                    this.SetSizeWidth(Library.GetValueMultipliedByRatio(this.m_oDefaultSize.Width, this.m_nRatioWidth), false, false);
                }
            }
            //縦横比固定をする場合は相手側も更新
            if (bUpdateHeight)
            {
                if (this.IsFinenessRatio)
                {
                    SetRatioHeight(this.m_nRatioWidth, bUpdateSize, false);
                }
                UpdateAreaShapeRect();
            }
            return true;
        }
        /// <summary>
        /// 図形サイズに合わせて選択領域のサイズを更新する
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            // Every listed print method sets the base selection area to the graphic size; an
            // unlisted value leaves it unchanged. It writes the base property, so this class's
            // AreaShapeSize rules are not applied.
            switch (PrintMethod)
            {
                case EnumPrintMethod.Area:
                    base.AreaShapeSize = new IntSize(SizeWidth, SizeHeight);
                    break;
                case EnumPrintMethod.Size:
                    base.AreaShapeSize = new IntSize(SizeWidth, SizeHeight);
                    break;
                case EnumPrintMethod.Rate:
                    base.AreaShapeSize = new IntSize(SizeWidth, SizeHeight);
                    break;
                case EnumPrintMethod.Printer:
                    base.AreaShapeSize = new IntSize(SizeWidth, SizeHeight);
                    break;
            }

        }
        private void NotifyBitmapUpdated(bool bForce = false)
        {
            // A forced call always notifies; a non-forced call is dropped while the batch flag is
            // set. Each call that notifies also clears the flag, which ends a batch.
            if (!bForce && m_bNotifyBitmapUpdatedDisable)
                return;

            this.NotifyPropertyChanged("BitmapUpdated");
            m_bNotifyBitmapUpdatedDisable = false;
        }
        private string GetPasteGraphicPrintHistoryValue(string layoutPath)
        {
            // Only Path entry has a file to report; a relative name is resolved against the layout
            // file's path. Captured images throw InvalidOperationException.
            string filePath = this.FileName;
            if (this.EntryMethod == EnumEntryMethod.Path)
            {
                if (!System.IO.Path.IsPathRooted(filePath))
                {
                    filePath = LibString.GetRootedPathFromBasePath(layoutPath, filePath);
                }
                return filePath;
            }
            throw new InvalidOperationException();
        }
        private string GetCallGraphicPrintHistoryValue()
        {
            return this.CallName;
        }
        private string GetInputGraphicPrintHistory(string value, MLFile layoutFile, MLFile globalFile)
        {
            // The print value carries a prefix: "Path=" gives the path that follows, and "Local="
            // or "Global=" gives a graphic number looked up in the layout or global file. Example:
            // "Local=12" returns the name of graphic 12 in layoutFile. Any other value gives an
            // empty string, and a null value throws on StartsWith.
            if (value.StartsWith("Path="))
            {
                return value.Substring("Path=".Length);
            }
            if (value.StartsWith("Local="))
            {
                var graphicNumber = value.Substring("Local=".Length);
                return GetInputGraphicPrintHistory(graphicNumber, layoutFile);
            }
            if (value.StartsWith("Global="))
            {
                var graphicNumber = value.Substring("Global=".Length);
                return GetInputGraphicPrintHistory(graphicNumber, globalFile);
            }

            return string.Empty;
        }
        private string GetInputGraphicPrintHistory(string graphicNumber, MLFile mlFile)
        {
            int number;
            // A non-numeric number, or one with no matching graphic, gives an empty string.
            if (int.TryParse(graphicNumber, out number))
            {
                var graphic = mlFile.Graphics.GetGraphic(number);
                if (graphic != null)
                {
                    return graphic.Name;
                }
            }
            return string.Empty;
        }
        #endregion

        #region プロパティ追加 20140312
        /// <summary>
        /// 印字で使用する図形がロードされているかどうか
        /// </summary>
        [XmlIgnore()]
        public bool PrintLoaded
        {
            // Plain flag with no notification; XmlIgnore and NonSerialized keep it out of both
            // kinds of saved data.
            get { return m_bPrintLoaded; }
            set { m_bPrintLoaded = value; }
        }
        /// <summary>
        /// 印字用の図形データの状態を返す。
        /// </summary>
        [XmlIgnore()]
        public bool HasPrintGraphic { get { return this.m_oPrintGraphicData != null; } }
        /// <summary>
        /// These setters notify but do not set m_bIsPrintGraphic, so GerFitAreaSize keeps its
        /// current source aspect until SetPrintGraphicData runs.
        /// </summary>
        public int PrintPixelWidth
        {
            get { return this.m_nPrintPixelWidth; }
            set
            {
                if (value != this.m_nPrintPixelWidth)
                {
                    this.m_nPrintPixelWidth = value;
                    this.NotifyPropertyChanged("PrintPixelWidth");
                }
            }
        }
        public int PrintPixelHeight
        {
            get { return this.m_nPrintPixelHeight; }
            set
            {
                if (value != this.m_nPrintPixelHeight)
                {
                    this.m_nPrintPixelHeight = value;
                    this.NotifyPropertyChanged("PrintPixelHeight");
                }
            }
        }
        /// <summary>
        /// Stores the caller's array itself, without copying, and does not set m_bIsPrintGraphic,
        /// unlike SetPrintGraphicData.
        /// </summary>
        public byte[] PrintGraphicData
        {
			get { return this.m_oPrintGraphicData; }
			set
			{
				if (value != this.m_oPrintGraphicData)
				{
					this.m_oPrintGraphicData = value;
					this.NotifyPropertyChanged("PrintGraphicData");
				}
			}
        }
        public void InitPrintGraphicData()
        {
            // Drops the print buffer and its pixel size, makes GerFitAreaSize fall back to the
            // paste pixel size, then calls LibSystemResource.ExecuteGcCollectForced before
            // notifying.
            this.m_nPrintPixelWidth = 0;
            this.m_nPrintPixelHeight = 0;
            this.m_oPrintGraphicData = null;
            this.m_bIsPrintGraphic = false;
            LibSystemResource.ExecuteGcCollectForced();
            this.NotifyPropertyChanged("PrintGraphicData");
        }

        /// <summary>
        /// 印字用の図形データを設定する。
        /// </summary>
        /// <param name="nPixelWidth">図形のピクセル幅</param>
        /// <param name="nPixelHeight">図形のピクセル高</param>
        /// <param name="oPrintGraphicData">図形データ</param>
        public void SetPrintGraphicData(int nPixelWidth, int nPixelHeight, byte[] oPrintGraphicData)
        {
            // Copies the caller's bytes so later changes to that array do not reach this object,
            // and marks a print graphic as loaded. A null array throws at Length.
            this.m_nPrintPixelWidth = nPixelWidth;
            this.m_nPrintPixelHeight = nPixelHeight;
            this.m_oPrintGraphicData = new byte[oPrintGraphicData.Length];
            oPrintGraphicData.CopyTo(this.m_oPrintGraphicData, 0);
            this.m_bIsPrintGraphic = true;
            LibSystemResource.ExecuteGcCollectForced();
            this.NotifyPropertyChanged("PrintGraphicData");
        }
        #endregion

        #region メソッド追加 20140312
        private Size GetPrintGraphicStretchSize()
        {
            // Chooses the printed pixel size. Printer uses the print pixels as they are, Rate
            // scales them by the two ratios, and Area with a fixed aspect fits the print image
            // inside the graphic size. Area without a fixed aspect and Size use SizeWidth and
            // SizeHeight. Example for Area: size 200 by 100 and print pixels 400 by 400 give a
            // scale of min(0.5, 0.25) = 0.25, so 100 by 100.
            int nWidth = this.m_nSizeWidth;
            int nHeight = this.m_nSizeHeight;

            if (this.PrintMethod == EnumPrintMethod.Printer)
            {
                nWidth = this.m_nPrintPixelWidth;
                nHeight = this.m_nPrintPixelHeight;
            }
            else if (this.PrintMethod == EnumPrintMethod.Rate)
            {
                nWidth = Library.GetValueMultipliedByRatio(this.m_nPrintPixelWidth, m_nRatioWidth);
                nHeight = Library.GetValueMultipliedByRatio(this.m_nPrintPixelHeight, m_nRatioHeight);
            }
            else if (this.PrintMethod == EnumPrintMethod.Area)
            {
                if (this.IsFinenessRatio)
                {
                    this.GerFitAreaSize(this.m_nSizeWidth, this.m_nSizeHeight, out nWidth, out nHeight);
                    
                }
            }
            return new Size(nWidth, nHeight);
        }
        
        /// <summary>
        /// [印字方法：領域]の条件で、[図形作成のピクセル比率維持]が[ON]時のサイズを取得する
        /// </summary>
        /// <param name="nAreaWidth">領域のサイズ：幅</param>
        /// <param name="nAreaHeight">領域のサイズ：高さ</param>
        /// <param name="nSizeWidth">取得したサイズ：幅</param>
        /// <param name="nSizeHeight">取得したサイズ：高さ</param>
        public void GerFitAreaSize(int nAreaWidth, int nAreaHeight, out int nSizeWidth, out int nSizeHeight)
        {
            // A non-positive area gives 0 by 0. The source aspect comes from the print pixels once
            // loaded, otherwise from the paste pixels, while Input without print data is treated
            // as square. The smaller of the two scale factors is applied and rounded half away
            // from zero. Example: area 300 by 100 and source 60 by 40 give min(5, 2.5) = 2.5, so
            // 150 by 100. A zero source side makes its quotient positive infinity, so Math.Min
            // takes the other axis and that side comes out 0.
            if (nAreaWidth <= 0 || nAreaHeight <= 0)
            {
                nSizeWidth = 0;
                nSizeHeight = 0;
                return;
            }
            int nitWidth;
            int nitHeight;
            //確保している図形のデータ(幅、高さ)を格納
            if (m_bIsPrintGraphic)
            {
                nitWidth = m_nPrintPixelWidth;
                nitHeight = m_nPrintPixelHeight;
            }
            else if (this.GraphicType != EnumGraphicType.Input)
            {
                nitWidth = m_nPastePixelWidth;
                nitHeight = m_nPastePixelHeight;
            }
            else
            {
                // 図形入力の場合は1:1比率で戻す
                nitWidth = Math.Min(nAreaWidth, nAreaHeight);
                nitHeight = Math.Min(nAreaWidth, nAreaHeight);
            }


            double nitResult = Math.Min((double)nAreaWidth / (double)nitWidth, (double)nAreaHeight / (double)nitHeight);

            nSizeWidth = (int)Math.Round(nitWidth * nitResult, 0, MidpointRounding.AwayFromZero);
            nSizeHeight = (int)Math.Round(nitHeight * nitResult, 0, MidpointRounding.AwayFromZero);

        }
        /// <summary>
        /// 標準の伸張モードを用いて印字用のビットマップデータを取得する。
        /// </summary>
        /// <param name="bDebugSaveFile">結果の画像ファイルを保存するかどうか</param>
        /// <param name="oBitmapSource">正規化された図形の内部状態</param>
        /// <param name="oStretchSize">ターゲットのピクセルサイズ</param>
        /// <param name="nPixelWidth">ターゲットのピクセル幅</param>
        /// <param name="nPixelHeight">ターゲットのピクセル高</param>
        /// <returns>印字用のビットマップ</returns>
        private byte[] GetPrintGraphicDataWithStandartStretch(bool bDebugSaveFile, BitmapSource oBitmapSource, Size oStretchSize, out int nPixelWidth, out int nPixelHeight)
        {
            //以下はザウルスから移植
            DrawingGroup drawingGroup = new DrawingGroup();
            // Draws the bitmap scaled to the target rectangle into a DrawingGroup, wraps it in a
            // DrawingBrush, and lets CreateGraphicDataCore render and binarize it with Simple
            // conversion. The out values report the resulting pixel size.
            using (DrawingContext drawingContext = drawingGroup.Open())
            {
                BitmapFrame bitmapFrame = BitmapFrame.Create(oBitmapSource);
                drawingContext.DrawImage(bitmapFrame, new System.Windows.Rect(0, 0, oStretchSize.Width, oStretchSize.Height));
            }
            return CreateGraphicDataCore(new DrawingBrush(drawingGroup), EnumConvertMethod.Simple, bDebugSaveFile, oStretchSize.Width, oStretchSize.Height, out nPixelWidth, out nPixelHeight);
        }
        /// <summary>
        /// GDIの伸張モードを用いて印字用のビットマップデータを取得する。
        /// </summary>
        /// <param name="bDebugSaveFile">結果の画像ファイルを保存するかどうか</param>
        /// <param name="oBitmapSource">正規化された図形の内部状態</param>
        /// <param name="oStretchSize">ターゲットのピクセルサイズ</param>
        /// <param name="nPixelWidth">ターゲットのピクセル幅</param>
        /// <param name="nPixelHeight">ターゲットのピクセル高</param>
        /// <returns>印字用のビットマップ</returns>
        private byte[] GetPrintGraphicDataWithGdiStretch(bool bDebugSaveFile, BitmapSource oBitmapSource, Size oStretchSize, out int nPixelWidth, out int nPixelHeight)
        {
            // 標準の伸張方式と同様に、１ビットピクセルにして保存しないと、端を拡大しすぎて全真メモリが確保できなくなる。（２００％拡大で１０００メガビットになる。１３７０００＊２０００＊２０００／８／１０２４／１０２４）
            // 現状GDI用のはピクセルフォーマットが固定になっているようなので、ここで小細工するよりはGDI分のコードでいろいろよろしくやった方がいい。
            // （１ビットピクセルで生成されているので、２倍以上には拡大しないほうが画像が荒れない。それはそれとして拡大する場合はピクセルフォーマットを切り替える必要がある。）
            System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
            // The source is converted to a 1bpp GDI bitmap, stretched with StretchBitmapWithGDI32,
            // and drawn at the origin of a white-filled bitmap whose size comes from
            // LibImage.CorrectBitmapSize. It is then binarized with SimpleGraphicAdjust. The using
            // blocks dispose each intermediate bitmap and the Graphics before returning.
            using (Bitmap oBitmap = LibImage.ConvertToDrawingBitmap(oBitmapSource, pixelFormat))
            {
                using (Bitmap oStretchedBitmap = LibImage.StretchBitmapWithGDI32(oBitmap, oStretchSize))
                {
                    Point oOffsetPixel = new Point();
                    Size oImageSize = LibImage.CorrectBitmapSize(oStretchSize.Width, oStretchSize.Height);
                    nPixelWidth = oImageSize.Width;
                    nPixelHeight = oImageSize.Height;
                    using (Bitmap oResultBitmap = new Bitmap(oImageSize.Width, oImageSize.Height))
                    {
                        using (Graphics oGraphics = Graphics.FromImage(oResultBitmap))
                        {
                            oGraphics.FillRectangle(new SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(oOffsetPixel, oImageSize));
                            oGraphics.DrawImage(oStretchedBitmap, oOffsetPixel);
                        }
                        byte[] oGraphicData;
                        LibImage.CreatePrintGraphicWithSimple(LibImage.ConvertToBitmapSource(oResultBitmap), true, out oGraphicData, SimpleGraphicAdjust);
                        return oGraphicData;
                    }
                }
            }

        }
        #endregion
    }
}
