/*
 * Serves as the abstract base for design objects placed on a label. It holds position in dots,
 * rotation, print color and mode, print-condition settings, relative placement under another
 * object, drawn area size, pregenerated commands and preview command data. Each property setter
 * stores a value only when it changed, then passes a BasePropertyName string to
 * NotifyPropertyChanged, sometimes also announcing dependent names; X and Y are clamped to the
 * -5000 to 5000 mm range, converted to dots, when running as MLDesign with printer info.
 * SetRelativeYDot computes Y from an underlying Text object's Y, its height and
 * DistanceFromObject, while SetCurrentDistanceFromOjbect derives the distance back from Y.
 * Subclasses override the virtual hooks for variables, graphics, check tables and rendering, and
 * build print bitmaps through CreateGraphicDataCore.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Design属性を保持するクラスです。
    /// </summary>
    [System.Serializable]
    public abstract class DesignObject : MLDataBase
    {
        /// <summary>
        /// プロパティ名を定義したクラスです。
        /// </summary>
        public class BasePropertyName
        {
            /// <summary>
            /// These strings are the names handed to NotifyPropertyChanged. Some, such as
            /// UpdateShape, PrintingMode, CanPreview and AreaShapeSize, have no backing field of
            /// their own and are raised only as signals alongside other changes. Changing a value
            /// here changes what listeners receive.
            /// </summary>
            public const string Name = "Name";
            public const string PlaceOnSheet = "PlaceOnSheet";
            public const string X = "X";
            public const string Y = "Y";
            public const string UnderlyingObject = "UnderlyingObject";
            public const string DistanceFromObject = "DistanceFromObject";
            public const string Rotation = "Rotation";
            public const string PrintColor = "PrintColor";
            public const string PrintMode = "PrintMode";
            public const string PrintConditionSettings = "PrintConditionSettings";
            public const string IsHistorySave = "IsHistorySave";
            public const string CanHistorySaveSetting = "CanHistorySaveSetting";
            public const string CanMouseOperation = "CanMouseOperation";
            public const string SimpleGraphicAdjust = "SimpleGraphicAdjust";
            public const string AreaShapeWidth = "AreaShapeWidth";
            public const string AreaShapeHeight = "AreaShapeHeight";
            public const string AreaShapeSize = "AreaShapeSize";
            public const string UpdateShape = "UpdateShape";
            public const string PrintingMode = "PrintingMode";
            public const string CanPreview = "CanPreview";
        }

        /// <summary>
        /// Upper bound used by ValidateName: a name of 128 characters passes, and one of 129 fails.
        /// </summary>
        public const int NameMaxLength = 128;

        /// <summary>
        /// 最大値を定義したクラスです。
        /// </summary>
        public struct MaxValue
        {
            /// <summary>
            /// Ｘ位置の最大値を定義した定数です。
            /// </summary>
            public const int X = 5000;      // in mm

            /// <summary>
            /// Ｙ位置の最大値を定義した定数です。
            /// </summary>
            public const int Y = 5000;      // in mm
        }
        
        /// <summary>
        /// 最小値を定義したクラスです。
        /// </summary>
        public struct MinValue
        {
            /// <summary>
            /// Ｘ位置の最小値を定義した定数です。
            /// </summary>
            public const int X = -5000;     // in mm

            /// <summary>
            /// Ｙ位置の最小値を定義した定数です。
            /// </summary>
            public const int Y = -5000;     // in mm
        }

        /// <summary>
        /// モジュール幅を定義したクラスです。
        /// </summary>
        public struct ModuleWidth
        {
            /// <summary>
            /// モジュール幅の最小値を定義した定数です。
            /// </summary>
            public const double Min = 12.0 / 72.0;
        }

        /// <summary>
        /// SimpleGraphic調整を定義したクラスです。
        /// </summary>
        public class SimpleGraphic
        {
            /// <summary>
            /// SimpleGraphic調整の初期値を定義した定数です。
            /// </summary>
            public const int Default = 128;
        }
        
        /// <summary>
        /// Assigned only by the constructors and exposed read-only through ObjectType. Clone does
        /// not copy it, so a clone's type comes from its own parameterless construction. The
        /// preview helpers branch on it to treat Rfid objects differently.
        /// </summary>
        private EnumObjectType m_eObjectType;
        private string m_sName = string.Empty;
        /// <summary>
        /// Filled by the Name setter with the old name just before the new one is stored. Because
        /// it is NonSerialized, it is not carried through runtime serialization.
        /// </summary>
        [System.NonSerialized]
        private string m_sBeforeName = string.Empty;
        /// <summary>
        /// Defaults to true. Its property carries XmlIgnore, so the value is not written by the XML
        /// serializer.
        /// </summary>
        private bool m_bPlaceOnSheet = true;
        /// <summary>
        /// Position is in dots on the label. Setters may clamp it (see X), but Clone and direct
        /// field writes bypass that clamping.
        /// </summary>
        private int m_nX = 0;
        private int m_nY = 0;
        /// <summary>
        /// Name of the object this one is positioned relative to; an empty string means absolute
        /// placement. ExchangeDpm checks this to decide whether Y or DistanceFromObject gets
        /// rescaled.
        /// </summary>
        private string m_sUnderlyingObject = string.Empty;
        /// <summary>
        /// Gap in dots between the bottom of the underlying object and this object's Y.
        /// SetRelativeYDot adds it, and SetCurrentDistanceFromOjbect recomputes it.
        /// </summary>
        private int m_nDistanceFromObject = 0;
        private EnumRotation m_eRotation = EnumRotation.Rotation0;
        private EnumPrintColor m_ePrintColor;
        private EnumPrintMode m_ePrintMode;
        /// <summary>
        /// Starts as a fresh instance, so the many members that read PrintConditionSettings do so
        /// directly. Clone copies null through if it was set to null.
        /// </summary>
        private PrintConditionSettings m_oPrintConditionSettings = new PrintConditionSettings();
        private bool m_bIsHistorySave = false;
        private bool m_bCanMouseOperation = true;
        /// <summary>
        /// Starts at SimpleGraphic.Default (128). CreateGraphicDataCore passes it on to the simple
        /// black-and-white conversion.
        /// </summary>
        private int m_nSimpleGraphicAdjust = SimpleGraphic.Default;
        /// <summary>
        /// Null means no pregenerated commands exist; IsExistsPregeneratedCommands treats null as
        /// false, and ClearPregeneratedCommand resets the field to null.
        /// </summary>
        private ArrayOfGeneratedCommand m_oPregeneratedCommands = null;
        /// <summary>
        /// Drawn area size in dots. It is zero until something sets it, and
        /// SetCurrentDistanceFromOjbect skips an underlying object whose width and height are both
        /// zero.
        /// </summary>
        private int m_nAreaShapeWidth = 0;
        private int m_nAreaShapeHeight = 0;
        /// <summary>
        /// Set by BeginInit and cleared by EndInit. The deserialization handler also resets it, so
        /// a loaded object never starts inside an init bracket.
        /// </summary>
        [System.NonSerialized]
        private bool m_bIsBeginingInit = false;
        /// <summary>
        /// When true, CreateGraphicDataCore keeps the bitmap it renders in m_oDrawingTraceBitmap so
        /// the trace can be read later through DrawingTraceBitmap.
        /// </summary>
        [System.NonSerialized]
        private bool m_bIsOutputTrace = false; // 印刷のトレースデータ取得か？
        [System.NonSerialized]
        private BitmapSource m_oDrawingTraceBitmap = null; // 印刷のトレースデータ
        [System.NonSerialized]
        private bool m_bIsOutputWinFontLog = false; // WinFontオブジェクトのログ出力可能か？
        [System.NonSerialized]
        private bool m_bIsWinFontCompError = false;  // 相対位置オブジェクトとしてWindowsFontを参照した時のトリミング出力を行ったフラグ
        [System.NonSerialized]
        private int m_nWinFontLogDrawingNumOfTimes = 0; // WinFontオブジェクトのログ出力された回数
        [System.NonSerialized]
        private bool m_bIsPrintForVariableLabel = false; // X位置、Y位置がラベル全体で変わる可能性があるObjectを建値で印刷かFalse
        /// <summary>
        /// Unlike the neighbouring runtime flags, this one has no NonSerialized marker, so it takes
        /// part in runtime serialization, although its property is XmlIgnore.
        /// </summary>
        private bool m_bIsCalDistanceFromObj = true; // 相対位置オブジェクトのdistanceFromObject計算範囲のフラグ
        [System.NonSerialized]
        private bool m_bUndoRedoRelativeRelationObject = false; // Undo,Redo操作時、相対ObjectのPrintPreview時のFlag
        [System.NonSerialized]
        private bool m_bIsSkipPregenerateObject = false; // PregenerationからSkipしたObjecrtであるかどうか

        /// <summary>
        /// プロパティChangedの通知可否です。
        /// </summary>
        [System.NonSerialized]
        protected bool m_bCanShowPropertyChanged = true;
        /// <summary>
        /// When true, the ShouldSerialize methods no longer treat "no MLFile loaded" as a reason to
        /// write the relative-position properties.
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver8 = false;

        /// <summary>
        /// DesignObjectクラスのコンストラクタです。
        /// </summary>
        protected DesignObject(EnumObjectType eObjectType)
        {
            // ObjectType is fixed here and has no setter, so each subclass picks its type at
            // construction.
            m_eObjectType = eObjectType;
        }

        /// <summary>
        /// DesignObjectクラスのコンストラクタです。
        /// </summary>
        /// <param name="eObjectType">オブジェクトのタイプ。</param>
        /// <param name="sName">オブジェクトの名前。</param>
        protected DesignObject(EnumObjectType eObjectType, string sName)
        {
            // The name is stored directly, bypassing the Name setter, so BeforeName stays empty
            // and no change notification is raised.
            m_eObjectType = eObjectType;
            m_sName = sName;
        }

        #region Properties (public)

        // (i) Properties...

        /// <summary>
        /// コンパクト設定が可能かを取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public abstract bool CanCompactSetting { get; }

        /// <summary>
        /// 基本設定が可能かを取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public abstract bool CanBasicSetting { get; }

        /// <summary>
        /// フォームオーバーレイが可能かを取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public abstract bool CanFormOverLay { get; }

        /// <summary>
        /// オブジェクトのタイプを取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public EnumObjectType ObjectType
        {
            get { return m_eObjectType; }
        }

        /// <summary>
        /// オブジェクトの名前を設定、取得します。
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set
            {
                // Assigning the same name does nothing: BeforeName is left alone and no
                // notification is sent.
                if (value != m_sName)
                {
                    // The old name is captured before the overwrite, so listeners reacting to the
                    // Name notification can read both BeforeName and the new Name.
                    m_sBeforeName = m_sName;
                    m_sName = value;
                    NotifyPropertyChanged(BasePropertyName.Name);
                }
            }
        }

        /// <summary>
        /// オブジェクトの変更前の名前を取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string BeforeName
        {
            get { return m_sBeforeName; }
        }

        /// <summary>
        /// ラベル上へ配置の有無を設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool PlaceOnSheet
        {
            get { return m_bPlaceOnSheet; }
            set
            {
                if (value != m_bPlaceOnSheet)
                {
                    m_bPlaceOnSheet = value;
                    NotifyPropertyChanged(BasePropertyName.PlaceOnSheet);
                }
            }
        }

        /// <summary>
        /// オブジェクトのＸ位置を設定、取得します。
        /// これはラベル上の位置でドット単位です。
        /// </summary>
        public virtual int X
        {
            get { return m_nX; }
            set
            {
                // An equal value returns early with no notification. Note the comparison is
                // against the raw input, so a value that later clamps to the stored number still
                // counts as a change and notifies again.
                if (value != m_nX)
                {
                    // Clamping applies only when the application is MLDesign and printer info
                    // exists. In every other application, or without printer info, any int is
                    // stored unchanged.
                    if (Manager.App != null && Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        // The millimetre limits are converted to dots for the current device. For
                        // example, if MM2Dot turns 5000 mm into 40000 dots, then an input of 45000
                        // is stored as 40000 and -50000 is stored as -40000.
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.X);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.X);

                        if (value < nMinValue)
                        {
                            m_nX = nMinValue;
                        }
                        else if (nMaxValue < value)
                        {
                            m_nX = nMaxValue;
                        }
                        else
                        {
                            m_nX = value;
                        }
                    }
                    else
                    {
                        // This is the unclamped path, used outside MLDesign or when there is no
                        // printer info.
                        m_nX = value;
                    }

                    // The notification is raised once, after the value has been stored, whether or
                    // not it was clamped.
                    NotifyPropertyChanged(BasePropertyName.X);
                }
            }
        }

        /// <summary>
        /// オブジェクトのＹ位置を設定、取得します。
        /// これはラベル上の位置でドット単位です。
        /// </summary>
        public virtual int Y
        {
            get { return m_nY; }
            set
            {
                // Same rules as X: skip when equal, clamp to the converted -5000 to 5000 mm only
                // in MLDesign with printer info, then notify Y.
                if (value != m_nY)
                {
                    if (Manager.App != null && Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.Y);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.Y);

                        if (value < nMinValue)
                        {
                            m_nY = nMinValue;
                        }
                        else if (nMaxValue < value)
                        {
                            m_nY = nMaxValue;
                        }
                        else
                        {
                            m_nY = value;
                        }
                    }
                    else
                    {
                        m_nY = value;
                    }

                    NotifyPropertyChanged(BasePropertyName.Y);
                }
            }
        }

        /// <summary>
        /// 相対位置オブジェクトの配置基準とするオブジェクト名を設定、取得します。
        /// </summary>
        public string UnderlyingObject
        {
            get { return m_sUnderlyingObject; }
            set
            {
                // No validation is done here. SetRelativeYDot and SetCurrentDistanceFromOjbect
                // later compare this string with the underlying object's Name using ordinal
                // Equals, which is case-sensitive, unlike EqualsName.
                if (value != m_sUnderlyingObject)
                {
                    m_sUnderlyingObject = value;
                    NotifyPropertyChanged(BasePropertyName.UnderlyingObject);
                }
            }
        }

        /// <summary>
        /// XMLシリアライズ実行の可否をMLFileから判定します
        /// </summary>
        public bool ShouldSerializeUnderlyingObject()
            {
                // XmlSerializer calls a public ShouldSerialize method for the matching property
                // and omits the property when it returns false. This returns true when no MLFile
                // is loaded (unless ignoring is switched on), when a preset print file is at least
                // version 8 of the MLV6 format, or when the loaded MLFile is at least that
                // version.
                if ((!m_bIsIgnoreSerializationMLV6Ver8 && Manager.File.MLFile == null)
                    || (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                        && Manager.File.MLPresetPrintMLFile != null
                        && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, false))
                    || (Manager.File.MLFile != null
                        && Manager.File.IsMLFileVersionAtLeast(8, EnumMLFileFormat.MLV6)))
                    return true;

                // MLConvert always writes the property, even when none of the file-version checks
                // above matched.
                if (Manager.App.ApplicationType == EnumApplicationType.MLConvert)
                    return true;
                return false;
            }


        /// <summary>
        /// 相対位置オブジェクトの配置基準とするオブジェクトからの距離を設定、取得します。単位はdotです。
        /// </summary>
        public int DistanceFromObject
        {
            get { return m_nDistanceFromObject; }
            set
            {
                if (value != m_nDistanceFromObject)
                {
                    m_nDistanceFromObject = value;
                    NotifyPropertyChanged(BasePropertyName.DistanceFromObject);
                }
            }
        }
        /// <summary>
        /// XMLシリアライズ実行の可否をMLFileから判定します
        /// </summary>
        public bool ShouldSerializeDistanceFromObject()
        {
            // Uses the same rules as ShouldSerializeUnderlyingObject, so both relative-position
            // properties are either written together or omitted together.
            if ((!m_bIsIgnoreSerializationMLV6Ver8 && Manager.File.MLFile == null)
                || (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                    && Manager.File.MLPresetPrintMLFile != null
                    && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, false))

                || (Manager.File.MLFile != null
                    && Manager.File.IsMLFileVersionAtLeast(8, EnumMLFileFormat.MLV6)))
                return true;

            if (Manager.App.ApplicationType == EnumApplicationType.MLConvert)
                return true;
            return false;
        }

        /// <summary>
        /// オブジェクトの回転角度を設定、取得します。
        /// </summary>
        public EnumRotation Rotation
        {
            get { return m_eRotation; }
            set
            {
                if (value != m_eRotation)
                {
                    m_eRotation = value;
                    NotifyPropertyChanged(BasePropertyName.Rotation);
                }
            }
        }

        /// <summary>
        /// オブジェクトの印刷色を設定、取得します。
        /// </summary>
        public EnumPrintColor PrintColor
        {
            get { return m_ePrintColor; }
            set
            {
                if (value != m_ePrintColor)
                {
                    // PrintingMode is announced as well because GetPrintingModeByPrintColor
                    // derives the printing mode from the print color.
                    m_ePrintColor = value;
                    NotifyPropertyChanged(BasePropertyName.PrintColor);
                    NotifyPropertyChanged(BasePropertyName.PrintingMode);
                }
            }
        }

        /// <summary>
        /// オブジェクトのオプション条件を設定、取得します。
        /// </summary>
        public EnumPrintMode PrintMode
        {
            get { return m_ePrintMode; }
            set
            {
                if (value != m_ePrintMode)
                {
                    m_ePrintMode = value;
                    // CanHistorySaveSetting is announced too because its getter compares PrintMode
                    // against NotPrint.
                    NotifyPropertyChanged(BasePropertyName.PrintMode);
                    NotifyPropertyChanged(BasePropertyName.CanHistorySaveSetting);
                }
            }
        }

        /// <summary>
        /// 印刷条件を設定、取得します。
        /// </summary>
        public PrintConditionSettings PrintConditionSettings
        {
            get { return m_oPrintConditionSettings; }
            set
            {
                // The comparison is by reference, so changing members of the same settings
                // instance raises no notification here; only swapping in a different instance
                // does.
                if ((object)value != (object)m_oPrintConditionSettings)
                {
                    m_oPrintConditionSettings = value;
                    NotifyPropertyChanged(BasePropertyName.PrintConditionSettings);
                }
            }
        }

        /// <summary>
        /// 印刷時の履歴保存の有無を設定、取得します。
        /// </summary>
        public bool IsHistorySave
        {
            get { return m_bIsHistorySave; }
            set
            {
                if (value != m_bIsHistorySave)
                {
                    m_bIsHistorySave = value;
                    NotifyPropertyChanged(BasePropertyName.IsHistorySave);
                }
            }
        }

        /// <summary>
        /// 印刷時に履歴保存とするかを返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsActualHistorySave
        {
            // History is saved only when the user flag is on and the object currently allows the
            // setting, so a stored true is ignored when PrintMode is NotPrint.
            get { return IsHistorySave && CanHistorySaveSetting; }
        }

        /// <summary>
        /// 印刷時の '履歴保存' の設定可能かを返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool CanHistorySaveSetting
        {
            // Because IsVisibleHistorySaveSetting is false in this base class, this is false
            // unless a subclass overrides one of the two properties.
            get { return (IsVisibleHistorySaveSetting && PrintMode != EnumPrintMode.NotPrint); }
        }

        /// <summary>
        /// 印刷時の '履歴保存' の表示可能かを返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool IsVisibleHistorySaveSetting
        {
            // Default for subclasses; overriding it to true makes the history-save option depend
            // on PrintMode.
            get { return false; }
        }

        /// <summary>
        /// マウス操作の可否を設定、取得します。
        /// </summary>
        public bool CanMouseOperation
        {
            get { return m_bCanMouseOperation; }
            set
            {
                if (value != m_bCanMouseOperation)
                {
                    m_bCanMouseOperation = value;
                    NotifyPropertyChanged(BasePropertyName.CanMouseOperation);
                }
            }
        }

        /// <summary>
        /// SimpleGraphic調整を設定、取得します。
        /// </summary>
        public virtual int SimpleGraphicAdjust
        {
            get { return m_nSimpleGraphicAdjust; }
            set
            {
                if (value != m_nSimpleGraphicAdjust)
                {
                    m_nSimpleGraphicAdjust = value;
                    NotifyPropertyChanged(BasePropertyName.SimpleGraphicAdjust);
                }
            }
        }

        /// <summary>
        /// 事前生成コマンドを設定、取得します。
        /// </summary>
        public ArrayOfGeneratedCommand PregeneratedCommands
        {
            get { return m_oPregeneratedCommands; }
            set
            {
                if ((object)value != (object)m_oPregeneratedCommands)
                {
                    m_oPregeneratedCommands = value;
                    // The literal name "PregeneratedCommands" is used because BasePropertyName has
                    // no constant for it; the setter compares references, so a replaced instance
                    // always notifies.
                    NotifyPropertyChanged("PregeneratedCommands");
                }
            }
        }

        /// <summary>
        /// 位置を設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public IntPoint Location
        {
            // The getter reads the virtual X and Y, so subclass overrides are reflected here. The
            // setter, however, writes the fields directly.
            get { return new IntPoint(X, Y); }
            set
            {
                // Each axis is clamped exactly as in the X and Y setters, but without the
                // Manager.App null check. The virtual X and Y setters are not called, so subclass
                // overrides of them are bypassed.
                bool bChanged_X = false;
                if (value.X != m_nX)
                {
                    // In MLDesign with printer info, each coordinate is limited to the converted
                    // millimetre range before it is stored.
                    if (Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.X);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.X);

                        if (value.X < nMinValue)
                        {
                            m_nX = nMinValue;
                        }
                        else if (nMaxValue < value.X)
                        {
                            m_nX = nMaxValue;
                        }
                        else
                        {
                            m_nX = value.X;
                        }
                    }
                    else
                    {
                        m_nX = value.X;
                    }

                    bChanged_X = true;
                }

                bool bChanged_Y = false;
                if (value.Y != m_nY)
                {
                    if (Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.Y);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.Y);

                        if (value.Y < nMinValue)
                        {
                            m_nY = nMinValue;
                        }
                        else if (nMaxValue < value.Y)
                        {
                            m_nY = nMaxValue;
                        }
                        else
                        {
                            m_nY = value.Y;
                        }
                    }
                    else
                    {
                        m_nY = value.Y;
                    }

                    bChanged_Y = true;
                }

                // Both notifications fire only after both fields are stored, so a listener
                // handling X already sees the new Y.
                if (bChanged_X) NotifyPropertyChanged(BasePropertyName.X);
                if (bChanged_Y) NotifyPropertyChanged(BasePropertyName.Y);
            }
        }

        /// <summary>
        /// 描画するオブジェクトの幅を設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual int AreaShapeWidth
        {
            get { return m_nAreaShapeWidth; }
            set
            {
                if (value != m_nAreaShapeWidth)
                {
                    m_nAreaShapeWidth = value;
                    NotifyPropertyChanged(BasePropertyName.AreaShapeWidth);
                }
            }
        }

        /// <summary>
        /// 描画するオブジェクトの高さを設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual int AreaShapeHeight
        {
            get { return m_nAreaShapeHeight; }
            set
            {
                if (value != m_nAreaShapeHeight)
                {
                    m_nAreaShapeHeight = value;
                    NotifyPropertyChanged(BasePropertyName.AreaShapeHeight);
                }
            }
        }

        /// <summary>
        /// 描画するオブジェクトの幅、高さを設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual IntSize AreaShapeSize
        {
            // Reads the virtual width and height properties, so subclass overrides apply to the
            // size read here.
            get { return new IntSize(AreaShapeWidth, AreaShapeHeight); }
            set
            {
                // Width and height are written to the fields directly, without going through the
                // virtual setters.
                bool bChanged_Width = false;
                if (value.Width != m_nAreaShapeWidth)
                {
                    m_nAreaShapeWidth = value.Width;
                    bChanged_Width = true;
                }

                bool bChanged_Height = false;
                if (value.Height != m_nAreaShapeHeight)
                {
                    m_nAreaShapeHeight = value.Height;
                    bChanged_Height = true;
                }

                if (bChanged_Width) NotifyPropertyChanged(BasePropertyName.AreaShapeWidth);
                if (bChanged_Height) NotifyPropertyChanged(BasePropertyName.AreaShapeHeight);
                // The combined AreaShapeSize notification follows the individual ones and fires
                // once, even if both dimensions changed.
                if (bChanged_Width || bChanged_Height) NotifyPropertyChanged(BasePropertyName.AreaShapeSize);
            }
        }

        /// <summary>
        /// 描画するオブジェクトの矩形を設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual IntRect AreaShapeRect
        {
            // The rectangle is put together from the virtual X, Y, AreaShapeWidth and
            // AreaShapeHeight getters.
            get { return new IntRect(X, Y, AreaShapeWidth, AreaShapeHeight); }
            set
            {
                // Position is handled like the Location setter, clamped in MLDesign with printer
                // info, and size like the AreaShapeSize setter. All four fields are updated before
                // any notification is raised.
                bool bChanged_X = false;
                if (value.X != m_nX)
                {
                    if (Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.X);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.X);

                        if (value.X < nMinValue)
                        {
                            m_nX = nMinValue;
                        }
                        else if (nMaxValue < value.X)
                        {
                            m_nX = nMaxValue;
                        }
                        else
                        {
                            m_nX = value.X;
                        }
                    }
                    else
                    {
                        m_nX = value.X;
                    }

                    bChanged_X = true;
                }

                bool bChanged_Y = false;
                if (value.Y != m_nY)
                {
                    if (Manager.App.ApplicationType == EnumApplicationType.MLDesign
                        && Manager.Design.PrinterInfo != null)
                    {
                        int nMinValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MinValue.Y);
                        int nMaxValue = Manager.Design.PrinterInfo.Device.MM2Dot((double)MaxValue.Y);

                        if (value.Y < nMinValue)
                        {
                            m_nY = nMinValue;
                        }
                        else if (nMaxValue < value.Y)
                        {
                            m_nY = nMaxValue;
                        }
                        else
                        {
                            m_nY = value.Y;
                        }
                    }
                    else
                    {
                        m_nY = value.Y;
                    }

                    bChanged_Y = true;
                }

                bool bChanged_Width = false;
                if (value.Width != m_nAreaShapeWidth)
                {
                    m_nAreaShapeWidth = value.Width;
                    bChanged_Width = true;
                }

                bool bChanged_Height = false;
                if (value.Height != m_nAreaShapeHeight)
                {
                    m_nAreaShapeHeight = value.Height;
                    bChanged_Height = true;
                }

                // Notifications follow the order X, Y, width, height, then size, and each fires
                // only for a field that actually changed.
                if (bChanged_X) NotifyPropertyChanged(BasePropertyName.X);
                if (bChanged_Y) NotifyPropertyChanged(BasePropertyName.Y);
                if (bChanged_Width) NotifyPropertyChanged(BasePropertyName.AreaShapeWidth);
                if (bChanged_Height) NotifyPropertyChanged(BasePropertyName.AreaShapeHeight);
                if (bChanged_Width || bChanged_Height) NotifyPropertyChanged(BasePropertyName.AreaShapeSize);
            }
        }

        /// <summary>
        /// プロパティ「位置」を編集可能かを取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool CanEditPos
        {
            // This and the following string and flag getters are defaults meant to be overridden
            // by subclasses. In this base class they return false, an empty string or Other.
            get { return false; }
        }

        /// <summary>
        /// オブジェクトの名前を文字列で取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual string NameString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// オブジェクトのタイプを文字列で取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual string TypeString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// オブジェクトのデータを文字列で取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual string DataString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// データ参照タイプを取得します。
        /// データエリアから参照されているかを設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual EnumDataReferenceType DataReferenceType
        {
            get { return EnumDataReferenceType.Other; }
        }
        /// <summary>
        /// グローバルデータ参照か？
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool HasGlobalDataReference
        {
            get { return false; }
        }

        /// <summary>
        /// グローバル情報参照か？
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool HasGlobalInfoReference
        {
            get
            {
                // True only when all three hold: printing is conditional, the condition reads a
                // variable, and that variable is a global one. Every other combination returns
                // false.
                if (PrintMode == EnumPrintMode.Condition &&
                    PrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable &&
                    PrintConditionSettings.VariableReference == EnumVariableReference.Global)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 作成中かを設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsCreating { get; set; }
        
        /// <summary>
        /// Windows フォントを使用していて不正な場合有効です
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool IsWindowsFontError
        {
            get { return false; }
        }

        /// <summary>
        /// Windows フォントを未使用で不正な場合有効です
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public virtual bool IsWindowsFontErrorOnNotUse
        {
            get { return false; }
        }

        /// <summary>
        /// プレビュー印刷可否
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool CanPreview
        {
            get
            {
                // The sentinel "@NOT_PRINT_ITEM@" stored through SetPreviewData turns preview off.
                // Any other value, including null, leaves preview allowed.
                if (PreviewObjectData == "@NOT_PRINT_ITEM@") return false;

                return true;
            }
            private set
            {
            }
        }

        /// <summary>
        /// プロパティChanged　可否を取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool CanShowPropertyChanged
        {
            get { return m_bCanShowPropertyChanged; }
            protected set
            {
                // The setter is protected, so only subclasses can suppress the notification. The
                // deserialization handler sets the field back to true after loading.
                if (m_bCanShowPropertyChanged != value)
                {
                    m_bCanShowPropertyChanged = value;
                }
            }
        }

        /// <summary>
        /// BeginInitされている=true
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsBeginingInit
        {
            get { return m_bIsBeginingInit; }
            protected set
            {
                // Setting the same value is a no-op. No notification is raised either way, since
                // this is internal state.
                if (m_bIsBeginingInit == value) return;

                m_bIsBeginingInit = value;
            }
        }

        /// <summary>
        /// プレビューデータを取得します（印刷データは普通のAiはそのまま、ディップAiは単AiとしてAiのみ表示）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string PreviewObjectData { get; private set; }

        /// <summary>
        /// プレビューデータのEncodingを取得します(オブジェクトのタイプがAi、バイナリのときのみ使用)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public Encoding PreviewDataEncoding { get; private set; }

        /// <summary>
        /// 印刷のトレースデータ取得か？
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsOutputTrace
        {
            get { return m_bIsOutputTrace; }
            set
            {
                // Must be set before rendering; CreateGraphicDataCore checks this flag when
                // deciding whether to keep the bitmap.
                m_bIsOutputTrace = value;
            }
        }

        /// <summary>
        /// 印刷のトレースデータ
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public BitmapSource DrawingTraceBitmap
        {
            // This holds the last bitmap rendered while IsOutputTrace was true, or null after
            // ClearTraceData or if no bitmap was kept.
            get { return m_oDrawingTraceBitmap; }
        }

        /// <summary>
        /// WinFontオブジェクトのログ出力可能か？
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsOutputWinFontLog
        {
            get { return m_bIsOutputWinFontLog; }
            set
            {
                m_bIsOutputWinFontLog = value;
            }
        }

        /// <summary>
        /// 相対位置オブジェクトとしてWindowsFontを参照した時のトリミング出力を行ったかどうか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsWinFontCompError
        {
            get { return m_bIsWinFontCompError; }
            set
            {
                m_bIsWinFontCompError = value;
            }
        }

        /// <summary>
        /// WinFontオブジェクトのログ出力された回数
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int WinFontLogDrawingNumOfTimes
        {
            get { return m_nWinFontLogDrawingNumOfTimes; }
            set
            {
                m_nWinFontLogDrawingNumOfTimes = value;
            }
        }

        /// <summary>
        /// 相対位置オブジェクトのdistanceFromObject計算範囲のフラグ
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsCalDistanceFromObj
        {
            get { return m_bIsCalDistanceFromObj; }
            set
            {
                m_bIsCalDistanceFromObj = value;
            }
        }

        /// <summary>
        /// X位置、Y位置がラベル全体で変わる可能性があるObjectを建値で印刷かFalse
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsPrintForVariableLabel
        {
            get { return m_bIsPrintForVariableLabel; }
            set
            {
                m_bIsPrintForVariableLabel = value;
            }
        }

        /// <summary>
        /// Undo,Redo操作時、相対ObjectのPrintPreview時のFlag
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool UndoRedoRelativeRelationObject
        {
            get { return m_bUndoRedoRelativeRelationObject; }
            set
            {
                m_bUndoRedoRelativeRelationObject = value;
            }
        }

        /// <summary>
        /// PregenerationからSkipしたObjecrtであるかどうか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsSkipPregenerateObject
        {
            get { return m_bIsSkipPregenerateObject; }
            set
            {
                m_bIsSkipPregenerateObject = value;
            }
        }

        /// <summary>
        /// MLV6 Ver8 のシリアライズ判定を無視するかを設定、取得します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver8
        {
            get { return m_bIsIgnoreSerializationMLV6Ver8; }
            set
            {
                // Unlike the plain runtime flags around it, this setter notifies, using the
                // literal property name.
                if (value != m_bIsIgnoreSerializationMLV6Ver8)
                {
                    m_bIsIgnoreSerializationMLV6Ver8 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver8");
                }
            }
        }



        #endregion

        #region Methods (public)

        // (i) Methods - Public...
        /// <summary>
        /// オブジェクトの表示を変更します。
        /// </summary>
        public void UpdateShape()
        {
            // This sends only the UpdateShape signal name and changes no stored value. EndInit
            // calls it to announce one refresh after a batch of edits.
            NotifyPropertyChanged(BasePropertyName.UpdateShape);
        }

        /// <summary>
        /// オブジェクトのY位置を変更します。
        /// </summary>
        public void UpdateY()
        {
            // Re-announces Y without changing it, so listeners can recompute layout even when the
            // stored value is the same.
            NotifyPropertyChanged(BasePropertyName.Y);
        }

        /// <summary>
        /// オブジェクトの名前が有効かを調べます。
        /// </summary>
        public static bool ValidateName(string sName)
        {
            // A null or empty name is rejected before the length check, so the Length access below
            // never sees null.
            if ((sName == null) || (sName.Length == 0))
                return false;

            if (sName.Length > NameMaxLength)
                return false;

            return true;
        }

        /// <summary>
        /// オブジェクトの複製を作ります。
        /// </summary>
        public override object Clone()
        {
            // Activator.CreateInstance(Type) needs a public parameterless constructor on the
            // runtime type. The `as` cast then gives a DesignObject of the same concrete class.
            DesignObject oObject = System.Activator.CreateInstance(this.GetType()) as DesignObject;
            // Fields are assigned directly, so no notifications fire and no coordinate clamping
            // happens on the copy.
            oObject.m_sName = Name;
            oObject.m_sBeforeName = BeforeName;
            oObject.m_nX = X;
            oObject.m_nY = Y;
            oObject.m_sUnderlyingObject = UnderlyingObject;
            oObject.m_nDistanceFromObject = DistanceFromObject;
            oObject.m_eRotation = Rotation;
            oObject.m_ePrintColor = PrintColor;
            oObject.m_ePrintMode = PrintMode;
            oObject.m_bIsHistorySave = IsHistorySave;
            oObject.m_bCanMouseOperation = CanMouseOperation;
            oObject.m_nSimpleGraphicAdjust = SimpleGraphicAdjust;
            oObject.m_bPlaceOnSheet = PlaceOnSheet;
            oObject.m_nAreaShapeWidth = AreaShapeWidth;
            oObject.m_nAreaShapeHeight = AreaShapeHeight;
            // Preview data, encoding and these three runtime flags are copied. Other NonSerialized
            // state such as trace settings and the trace bitmap keeps the new instance's defaults.
            oObject.PreviewObjectData = PreviewObjectData;
            oObject.PreviewDataEncoding = PreviewDataEncoding;
            oObject.IsPrintForVariableLabel = IsPrintForVariableLabel;
            oObject.UndoRedoRelativeRelationObject = UndoRedoRelativeRelationObject;
            oObject.IsSkipPregenerateObject = IsSkipPregenerateObject;
            
            // Print-condition settings are cloned rather than shared, so later edits to the copy's
            // conditions do not change the source object.
            if (this.PrintConditionSettings != null)
            {
                oObject.m_oPrintConditionSettings = this.PrintConditionSettings.Clone() as PrintConditionSettings;
            }
            else
            { 
                oObject.m_oPrintConditionSettings = null; 
            }

            if (PregeneratedCommands != null)
            {
                // This goes through the PregeneratedCommands setter, so the clone raises its own
                // notification for that property.
                oObject.PregeneratedCommands = PregeneratedCommands.Clone() as ArrayOfGeneratedCommand;
            }
            else
            {
                oObject.PregeneratedCommands = null;
            }
            
            // The result is typed as object; callers cast it back to the concrete type.
            return oObject;
        }

        /// <summary>
        /// 事前生成ARMコマンドが存在するか確認します
        /// </summary>
        public bool IsExistsPregeneratedCommands()
        {
            if (PregeneratedCommands == null)
                return false;

            // Null commands count as absent. Otherwise the collection's own IsExists decides.
            return PregeneratedCommands.IsExists();
        }

        /// <summary>
        /// 事前生成ARMコマンドをクリアします
        /// </summary>
        public void ClearPregeneratedCommand()
        {
            // Goes through the setter, so a notification is raised only if commands were present.
            PregeneratedCommands = null;
        }

        /// <summary>
        /// オブジェクトの名前を調べます。（大文字小文字は区別しない）
        /// </summary>
        public bool EqualsName(string sName)
        {
            // string.Compare with ignoreCase true makes "Text1" and "TEXT1" match. Two null names
            // compare as equal.
            return ((string.Compare(Name, sName, true)) == 0);
        }

        /// <summary>
        /// オブジェクトのdpmを変更します。
        /// </summary>
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // Xを変更
            X = Library.ExchangeDpm(X, nOldDpm, nNewDpm);

            // X is always rescaled. For a relative object, Y is derived from DistanceFromObject by
            // SetRelativeYDot, so the distance is converted instead of Y.
            if (!string.IsNullOrEmpty(UnderlyingObject))
            {
                // DistanceFromObjectを変更
                DistanceFromObject = Library.ExchangeDpm(DistanceFromObject, nOldDpm, nNewDpm);
            }
            else
            {
                // Yを変更
                Y = Library.ExchangeDpm(Y, nOldDpm, nNewDpm);
            }
        }

        /// <summary>
        /// オブジェクトのpath情報を変更します。
        /// </summary>
        public virtual void UpdatePathSetting(EnumPathType ePathType, string sPreviousFolder, string sAfterFolder)
        {
            // 印刷条件の外部参照先を変更
            if (PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
            {
                // Only global check-table conditions refer to an external file, so every other
                // condition type is left untouched.
                PrintConditionSettings.GlobalCheckFileName = TELRIVIA.MLV5.Common.File.Library.ExchangePath(ePathType, PrintConditionSettings.GlobalCheckFileName, sPreviousFolder, sAfterFolder);
            }
        }

        /// <summary>
        /// オブジェクトの変数情報を変更します。
        /// </summary>
        public virtual void UpdateVariableSetting(ArrayOfVariable oLocal, ArrayOfVariable oGlobal)
        {
        }

        /// <summary>
        /// 変数を取り込みます。
        /// </summary>
        public virtual void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // A global reference is switched only when its number equals the one being imported.
            // The local number is cloned, so the settings do not share that instance with the
            // caller.
            if (PrintConditionSettings.VariableReference == EnumVariableReference.Global &&
                  PrintConditionSettings.VariableNumber.Equals(oGlobalVariableNumber))
            {
                // ローカル変数参照に変更
                PrintConditionSettings.VariableReference = EnumVariableReference.Local;
                // Assigning this number completes the move from a global variable to a local one.
                PrintConditionSettings.VariableNumber = (oLocalVariableNumber.Clone() as VariableNumber);
            }
        }

        /// <summary>
        /// 変数を書き出します。
        /// </summary>
        public virtual void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // The mirror image of ImportVariable: a matching local reference is turned into a
            // global reference using the given global number.
            if (PrintConditionSettings.VariableReference == EnumVariableReference.Local &&
                PrintConditionSettings.VariableNumber.Equals(oLocalVariableNumber))
            {
                // グローバル変数参照に変更
                PrintConditionSettings.VariableReference = EnumVariableReference.Global;
                PrintConditionSettings.VariableNumber = oGlobalVariableNumber;
            }
        }

        /// <summary>
        /// 印刷条件情報を変更します。
        /// </summary>
        public virtual void ImportPrintConditionSettings(string sLocalCheckTable)
        {
            // Only objects that print conditionally have check-table settings that matter, so
            // other print modes are skipped.
            if (PrintMode == EnumPrintMode.Condition)
            {
                // A global check table is turned into a local one only when a non-empty local
                // table name is supplied; an empty name leaves the settings as they were.
                if (PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable &&
                    !string.IsNullOrEmpty(sLocalCheckTable))
                {
                    PrintConditionSettings.ConditionType = EnumConditionType.LocalCheckTable;
                    PrintConditionSettings.CheckTableName = sLocalCheckTable;
                    // The external file name is cleared because a local table has no file of its
                    // own.
                    PrintConditionSettings.GlobalCheckFileName = string.Empty;
                }
            }
        }
        /// <summary>
        /// 印刷条件情報を変更します。
        /// </summary>
        public virtual void ExportPrintConditionSettings(string sGlobalCheckTable, string sGlobalCheckTableFilePath)
        {
            if (PrintMode == EnumPrintMode.Condition)
            {
                // Both the table name and the file path must be non-empty. Otherwise the local
                // table stays local.
                if (PrintConditionSettings.ConditionType == EnumConditionType.LocalCheckTable &&
                    !string.IsNullOrEmpty(sGlobalCheckTable) && !string.IsNullOrEmpty(sGlobalCheckTableFilePath))
                {
                    PrintConditionSettings.ConditionType = EnumConditionType.GlobalCheckTable;
                    PrintConditionSettings.CheckTableName = sGlobalCheckTable;
                    PrintConditionSettings.GlobalCheckFileName = sGlobalCheckTableFilePath;
                }
            }
        }

        /// <summary>
        /// グラフィックを取り込みます。
        /// </summary>
        public virtual void ImportGraphic(string sGlobalCallName, string sLocalCallName)
        {
        }

        /// <summary>
        /// グラフィックを書き出します。
        /// </summary>
        public virtual void ExportGraphic(string sLocalCallName, string sGlobalCallName)
        {
        }

        /// <summary>
        /// 参照しているグローバル変数の番号を取得します。
        /// </summary>
        public virtual List<VariableNumber> GetGlobalVariableNumbers()
        {
            // The result holds at most one entry. It stays empty unless printing is conditional on
            // a valid global variable.
            List<VariableNumber> oNumbers = new List<VariableNumber>();
            if (PrintMode == EnumPrintMode.Condition)
            {
                // All four conditions must hold. An invalid or null variable number is not
                // reported, even when the reference type is Global.
                if (PrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable &&
                    PrintConditionSettings.VariableReference == EnumVariableReference.Global &&
                    PrintConditionSettings.VariableNumber != null &&
                    PrintConditionSettings.VariableNumber.IsValid)
                {
                    oNumbers.Add(PrintConditionSettings.VariableNumber);
                }
            }
            return oNumbers;
        }

        /// <summary>
        /// 参照しているローカル変数の番号を取得します。
        /// </summary>
        public virtual List<VariableNumber> GetLocalVariableNumbers()
        {
            // Mirror of GetGlobalVariableNumbers for local references: the list is empty or holds
            // one number.
            List<VariableNumber> oNumbers = new List<VariableNumber>();
            if (PrintMode == EnumPrintMode.Condition)
            {
                if (PrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable &&
                    PrintConditionSettings.VariableReference == EnumVariableReference.Local &&
                    PrintConditionSettings.VariableNumber != null &&
                    PrintConditionSettings.VariableNumber.IsValid)
                {
                    oNumbers.Add(PrintConditionSettings.VariableNumber);
                }
            }
            return oNumbers;
        }

        /// <summary>
        /// 参照しているグローバルグラフィックの呼出名を取得します。
        /// </summary>
        public virtual IEnumerable<string> GetGlobalGraphicCallNames()
        {
            yield break;
        }

        /// <summary>
        /// 参照しているローカルグラフィックの呼出名を取得します。
        /// </summary>
        public virtual IEnumerable<string> GetLocalGraphicCallNames()
        {
            yield break;
        }

        /// <summary>
        /// 参照しているグローバルチェックテーブルを取得します。
        /// </summary>
        public virtual List<GlobalCheckTableKey> GetGlobalCheckTableNames()
        {
            // The key is reported only when both the table name and its file name are non-empty,
            // since both are needed to identify a global table.
            List<GlobalCheckTableKey> oKeys = new List<GlobalCheckTableKey>();
            if (PrintMode == EnumPrintMode.Condition)
            {
                if (PrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable &&
                    !string.IsNullOrEmpty(PrintConditionSettings.CheckTableName) &&
                    !string.IsNullOrEmpty(PrintConditionSettings.GlobalCheckFileName))
                {
                    oKeys.Add(new GlobalCheckTableKey(PrintConditionSettings.CheckTableName, PrintConditionSettings.GlobalCheckFileName));
                }
            }
            return oKeys;
        }

        /// <summary>
        /// 参照しているローカルチェックテーブル名を取得します。
        /// </summary>
        public virtual List<string> GetLocalCheckTableNames()
        {
            // Returns at most one table name, and only for conditional printing that uses a local
            // check table.
            List<string> oNames = new List<string>();
            if (PrintMode == EnumPrintMode.Condition)
            {
                if (PrintConditionSettings.ConditionType == EnumConditionType.LocalCheckTable &&
                    !string.IsNullOrEmpty(PrintConditionSettings.CheckTableName))
                {
                    oNames.Add(PrintConditionSettings.CheckTableName);
                }
            }
            return oNames;
        }

        /// <summary>
        /// 変数の前後に付加するテキストを取得します。
        /// </summary>
        public virtual bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix)
        {
            // The out values are set to empty strings before returning false, so callers can use
            // them even without overriding.
            sVariablePrefix = string.Empty;
            sVariableSuffix = string.Empty;
            return false;
        }

        /// <summary>
        /// 使用している条件変数が変更されればオブジェクトの赤点滅フラグを変更します。
        /// </summary>
        public virtual void VariableChanged()
        {
        }
        /// <summary>
        /// Does nothing in this base class; subclasses that use graphics override it.
        /// </summary>
        public virtual void GraphicChanged()
        {
        }
        /// <summary>
        /// グループ化の設定が変更されればオブジェクトのグループフラグを変更します。
        /// </summary>
        public void GroupingChanged()
        {
            // No stored field changes here; listeners only receive the "Grouping" name.
            NotifyPropertyChanged("Grouping");
        }

        /// <summary>
        /// サロゲート文字（上位上位と下位を含めた値が 0x10000 以上）が登録／
        /// 更新された場合には Windows フォントオブジェクトをリカバリーしてください
        /// 不正コードとして判定されてしまいます
        /// </summary>
        public virtual void WindowsFontRecovery()
        {
        }

        /// <summary>
        /// The base class always reports Command; subclasses can override this, for example using
        /// GetPrintingModeByPrintColor.
        /// </summary>
        public virtual EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            return EnumPrintingMode.Command;
        }

        /// <summary>
        /// 印刷グラフィックデータを取得します。
        /// </summary>
        public virtual byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            // Returns no bitmap and zero sizes. Subclasses that print as graphics override this,
            // usually through CreateGraphicDataCore.
            nPixelWidth = 0;
            nPixelHeight = 0;
            return null;
        }

        /// <summary>
        /// プレビュー画面へ反映する為のコマンド文字列を保存する
        /// </summary>
        /// <param name="sPreviewData">PrintingMode==Commandの時に保存するDATA</param>
        /// <param name="oEncoding">PrintingMode==Commandの時に保存するDATAのEncoding</param>
        public virtual void SetPreviewData(string sPreviewData, Encoding oEncoding)
        {
            // Data and encoding are stored as a pair. The preview helpers return empty or null
            // when either one is missing.
            PreviewObjectData = sPreviewData;
            PreviewDataEncoding = oEncoding;
            // Announces CanPreview because the stored data may now be, or no longer be, the
            // "@NOT_PRINT_ITEM@" sentinel.
            NotifyPropertyChanged(BasePropertyName.CanPreview);
        }

        /// <summary>
        /// プレビュー画面に反映されているコマンドと指定のデータが、同じかを判定する
        /// </summary>
        /// <param name="sPreviewData">判定して欲しいプレビューデータ文字列</param>
        public virtual bool IsEqualPreviewData(string sPreviewData)
        {
            // Uses ordinal string equality, so a null argument matches only when no preview data
            // is stored.
            return (sPreviewData == PreviewObjectData);
        }

        /// <summary>
        /// プレビュー画面に反映されているコマンドの文字列を返す
        /// </summary>
        /// <param name="IsQuoteAiIndicator">"AI インジケータを\24Iの記号ではなく"Alphanumeric indicator"の表記を残しておくか
        /// ARM画像作成構築ラベル印刷/バイナリチャート作成(カレント印刷)ウィンドウから呼出す場合はtrueとしてください。以外の場合は、""or nullでもOK</param>
        public string GetPreviewDataText(bool IsQuoteAiIndicator = false)
        {
            // With no data or no encoding there is nothing to decode, so an empty string is
            // returned rather than null.
            if ((string.IsNullOrEmpty(PreviewObjectData) == true) || (PreviewDataEncoding == null))
                return string.Empty;

            // Rfid data is kept as text, and only its AI indicators are rewritten. Other types are
            // converted to bytes and decoded back.
            if (ObjectType == EnumObjectType.Rfid)
            {
                return TELRIVIA.MLV5.Common.Print.CommandBuilder.ReplaceAiIndicator(PreviewObjectData, IsQuoteAiIndicator);
            }
            else
            {
                // GetByteData turns the stored command string into bytes using the stored
                // encoding, applying the AI-indicator choice; a null result is mapped to an empty
                // string.
                byte[] yData = TELRIVIA.MLV5.Common.Print.CommandBuilder.GetByteData(PreviewObjectData, PreviewDataEncoding, IsQuoteAiIndicator);
                if (yData == null)
                {
                    return string.Empty;
                }
                
                // Decoding uses the same encoding as the byte conversion, so single-byte and
                // multi-byte characters are read back consistently.
                return PreviewDataEncoding.GetString(yData);
            }
        }

        /// <summary>
        /// プレビュー画面に反映されているコマンドのbyte配列を返す
        /// </summary>
        /// <param name="IsQuoteAiIndicator">"AI インジケータを\24Iの記号ではなく"Alphanumeric indicator"の表記を残しておくか
        /// ARM画像作成構築ラベル印刷/バイナリチャート作成(カレント印刷)ウィンドウから呼出す場合はtrueとしてください。以外の場合は、""or nullでもOK</param>
        public byte[] GetPreviewDataByte(bool IsQuoteAiIndicator = false)
        {
            // Returns null, not an empty array, when there is no data or no encoding.
            if ((string.IsNullOrEmpty(PreviewObjectData) == true) || (PreviewDataEncoding == null))
                return null;

            if (ObjectType == EnumObjectType.Rfid)
            {
                // Byte output is not supported for Rfid objects, so callers must check ObjectType
                // or use GetPreviewDataText instead.
                throw new InvalidOperationException();
            }
            else
            {
                return TELRIVIA.MLV5.Common.Print.CommandBuilder.GetByteData(PreviewObjectData, PreviewDataEncoding, IsQuoteAiIndicator);
            }
        }
        
        /// <summary>
        /// 記号捺印の動作確認印刷の記号として描くコマンドの文字列を返す
        /// </summary>
        /// <param name="sData">描画対象の文字列</param>
        /// <param name="eEncoding">描画対象のDATAのEncoding</param>
        /// <param name="IsQuoteAiIndicator">"AI インジケータを\24Iの記号ではなく"Alphanumeric indicator"の表記を残しておくか
        /// ARM画像作成構築ラベル印刷/バイナリチャート作成(カレント印刷)ウィンドウから呼出す場合はtrueとしてください。以外の場合は、""or nullでもOK</param>
        public string GetSymbolDrawingCheckText(string sData, Encoding eEncoding, bool IsQuoteAiIndicator = false)
        {
            // Works like GetPreviewDataText, but on caller-supplied data and encoding instead of
            // the stored preview.
            if ((string.IsNullOrEmpty(sData) == true) || (eEncoding == null))
                return string.Empty;

            if (ObjectType == EnumObjectType.Rfid)
            {
                return TELRIVIA.MLV5.Common.Print.CommandBuilder.ReplaceAiIndicator(sData, IsQuoteAiIndicator);
            }
            else
            {
                byte[] yData = TELRIVIA.MLV5.Common.Print.CommandBuilder.GetByteData(sData, eEncoding, IsQuoteAiIndicator);
                if (yData == null)
                {
                    return string.Empty;
                }

                return eEncoding.GetString(yData);
            }
        }

        /// <summary>
        /// 記号捺印の動作確認印刷の記号として描くコマンドのbyte配列を返す
        /// </summary>
        /// <param name="sData">描画対象の文字列</param>
        /// <param name="eEncoding">描画対象のDATAのEncoding</param>
        /// <param name="IsQuoteAiIndicator">"AI インジケータを\24Iの記号ではなく"Alphanumeric indicator"の表記を残しておくか
        /// ARM画像作成構築ラベル印刷/バイナリチャート作成(カレント印刷)ウィンドウから呼出す場合はtrueとしてください。以外の場合は、""or nullでもOK</param>
        public byte[] GetSymbolDrawingCheckByte(string sData, Encoding eEncoding, bool IsQuoteAiIndicator = false)
        {
            // Returns null for empty data or a missing encoding, and throws for Rfid, the same as
            // GetPreviewDataByte.
            if ((string.IsNullOrEmpty(sData) == true) || (eEncoding == null))
                return null;

            if (ObjectType == EnumObjectType.Rfid)
            {
                throw new InvalidOperationException();
            }
            else
            {
                return TELRIVIA.MLV5.Common.Print.CommandBuilder.GetByteData(sData, eEncoding, IsQuoteAiIndicator);
            }
        }

        /// <summary>
        /// BeginInitを行います。
        /// </summary>
        public virtual void BeginInit()
        {
            // Only the flag is set here. Overrides can call this base method and then suppress
            // their own redraws while the flag is true.
            IsBeginingInit = true;
        }

        /// <summary>
        /// EndInitを行います。
        /// </summary>
        public virtual void EndInit()
        {
            // The flag is cleared before UpdateShape so that listeners reacting to it see the
            // object as initialised.
            IsBeginingInit = false;
            UpdateShape();
        }

        /// <summary>
        /// トレースデータを削除する
        /// </summary>
        public virtual void ClearTraceData()
        {
            // Only the bitmap is dropped; IsOutputTrace is unchanged, so the next render can
            // capture a trace again.
            m_oDrawingTraceBitmap = null;
        }

        /// <summary>
        /// 描画するオブジェクトの外接サイズに合わせて表示幅をリサイズ。
        /// プリンタの状態によって描画するサイズは変わるため、オブジェクトに実装します。
        /// </summary>
        public virtual bool OptimizePrintAreaShapeSize(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
        {
            // Throws when the printer, preview data or preview encoding is missing, so callers
            // must set preview data first; overrides that call the base method inherit this check.
            if ((oPrinter == null) || (PreviewObjectData == null) || (PreviewDataEncoding == null))
                throw new ArgumentNullException();

            // Returning false tells the caller the size was not changed. Subclasses return their
            // own result after measuring.
            return false; // 親のデータはリサイズしない
        }

        /// <summary>
        /// ユーザが相対位置オブジェクトの距離情報を入力後、DistanceFromObjectとYプロパティを設定するメソッド
        /// </summary>
        public void SetRelativeYDot(DesignObject oUnderlyingObject, bool bPreviewPrint)
        {
            // Any exception in this method, including the argument checks below and a null
            // underlying object, goes to Manager.App.HandleException, and Y is left unchanged.
            try
            {
                // The given object must be the one named in UnderlyingObject. The comparison is
                // ordinal and case-sensitive.
                if (!(this.UnderlyingObject.Equals(oUnderlyingObject.Name)))
                {
                    throw new ArgumentException("This is not a reference object.");
                }

                // Only a Text object that passes CheckCanSetAsUnderlyingObject can act as the base
                // for relative placement.
                Text oUnameText =
                    oUnderlyingObject as Text;
                if (oUnameText == null || !(oUnameText.CheckCanSetAsUnderlyingObject()))
                {
                    throw new ArgumentException("This is not a reference object.");
                }

                // Height and distance are copied into locals, so the preview adjustments below
                // never change the stored DistanceFromObject.
                int nReferenceHeight = oUnameText.AreaShapeHeight;
                int nDistanceFromObject = this.DistanceFromObject;
                // 印刷プレビュー・Undo・Redoの時
                if (bPreviewPrint == true)
                {
                    Text oUnderlyingText = oUnderlyingObject as Text;
                    // This is true when the underlying object's IsPrintForVariableLabel flag is
                    // false.
                    bool bNotVariableLabel = !oUnderlyingObject.IsPrintForVariableLabel; // 相対ObjectのTextがVariableLabelで使われているかどうか
                    //TextのDataTypeがTextの更に、PasteTextがブランクの時
                    bool bBlankData = (((oUnderlyingText.DataType == EnumDataType.Paste && string.IsNullOrEmpty(oUnameText.PasteText) == true))
                        //TextのDataTypeがVariableの更に、PreviewObjectDataが空白の時
                        || (oUnderlyingText.DataType == EnumDataType.Variable && string.IsNullOrEmpty(oUnameText.PreviewObjectData) == true));
                    // ①Underlyingの_Data_が可変で空白データの時
                    // ②IsPrintForVariableLabelがfalseの時　←相対ObjectのTextがVariableLabelで使われている(Underlyingの_Data_<null値可>は例示なので参考にしてね)
                    // 上記３つはPrint Previewの時、XとYを不正，又は正常な値に求める時にエラーが発生する。
                    if (bNotVariableLabel == true || bBlankData == true) {
                        // 計算上、DistanceFromObjectを0に、nReferenceHeightを0に設定する。
                        nReferenceHeight = 0;
                        // With both values zeroed, the computation below places this object at the
                        // underlying object's Y. For example, an underlying Y of 200 gives a new Y
                        // of 200.
                        nDistanceFromObject = 0;
                    }
                }
                // ProgramModeのAreaShape.csで先にY取る様にしたから相対オブジェクトによる計算修正
                int nNewY = nDistanceFromObject + oUnderlyingObject.Y + nReferenceHeight;
                // Y = distance + underlying Y + underlying height. For example, with distance 10,
                // underlying Y 200 and height 50, the new Y is 260. The value goes through the
                // X/Y-style setter, so it may be clamped.
                this.Y =  nNewY;
       
            }
            catch (Exception ex)
            {
                // The second argument is false, passed to HandleException with the caught
                // exception.
                Manager.App.HandleException(ex, false);
            }

        }
        /// <summary>
        /// AreaShape.csで先にY取る様にしたから相対オブジェクトによる計算修正
        ///　配置オブジェクトから相対オブジェクトプロパティ距離の読み込み
        /// </summary>
        public void SetCurrentDistanceFromOjbect(DesignObject oUnderlyingObject, bool bPreviewPrint)
        {
            // Nothing happens for a null or different underlying object, or for one whose drawn
            // width and height are both zero.
            if (oUnderlyingObject == null || this.UnderlyingObject.Equals(oUnderlyingObject.Name) == false
                || (oUnderlyingObject.AreaShapeWidth == 0 && oUnderlyingObject.AreaShapeHeight == 0))
            {
                return;
            }
            // During preview, undo or redo the stored distance is kept, so temporary preview
            // positions do not overwrite it.
            if (bPreviewPrint == false)
            {
                // This is the inverse of SetRelativeYDot: with Y 260, underlying Y 200 and height
                // 50, the distance becomes 10.
                DistanceFromObject = Y - oUnderlyingObject.Y - oUnderlyingObject.AreaShapeHeight;
            }
        }

        /// <summary>
        /// オブジェクトが基準オブジェクトとして利用可能なTextオブジェクトであるかをチェックし、
        /// 可能であればtrue、不可能であればfalseを返す
        /// </summary>
        public bool CheckCanSetAsUnderlyingObject()
        {
            // The check runs on this instance; any non-Text object is rejected at the end.
            Text oText = this as Text;
            if (oText != null)
            {
                // A rotated, reverse-printed or area-defined Text is rejected.
                if (oText.Rotation != EnumRotation.Rotation0 || 
                    oText.PrintColor == EnumPrintColor.Reverse ||
                    oText.HasAreaDefinition)
                {
                    return false;
                }
                // Windows font settings are accepted only when horizontal. GDI Windows font
                // settings are accepted with no further check.
                WindowsFontSettings oSettings =
                    oText.FontTypeSettings as WindowsFontSettings;
                if (oSettings != null)
                {
                    if (oSettings.IsVertical)
                    {
                        return false;
                    }
                }
                else if (oText.FontTypeSettings is WindowsFontGDISettings)
                {
                }
                else
                {
                    // Printer fonts must also be horizontal. Any other font-settings type,
                    // including null, is rejected.
                    PrinterFontSettings oPrinterSetting =
                        oText.FontTypeSettings as PrinterFontSettings;

                    if (oPrinterSetting != null)
                    {
                        if (oPrinterSetting.IsVertical)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            // Reaching this line means the object is a Text that passed every check.
            return true;
        }

        /// <summary>
        /// 相対位置の設定をリセットします。
        /// </summary>
        public void InitRelativeSettings()
        {
            // Goes through the setters, so notifications fire for whichever values actually
            // change.
            UnderlyingObject = string.Empty;
            DistanceFromObject = 0;
        }


        /// <summary>
        /// 相対位置の設定をコピーする
        /// </summary>
        public void SetCopyRelativePosSettings(DesignObject oObject)
        {
            // A null source leaves the current relative settings as they are.
            if (oObject == null) return;
         
            UnderlyingObject = oObject.UnderlyingObject;
            DistanceFromObject = oObject.DistanceFromObject;
        }
        #endregion

        #region Methods (protected)

        // (i) Methods - Protected...
        /// <summary>
        /// データを貼り付けた場合のデータ文字列を取得します。
        /// </summary>
        protected string GetDataStringForPaste(string sPasteData)
        {
            try
            {
                // Line breaks are removed first, so the data string shows on one line, then the
                // text is limited to its first 64 characters.
                string sPasteDataText = LibString.TrimNewLine(sPasteData);
                sPasteDataText = LibString.Left(sPasteDataText, 64);    // 先頭64文字を取得
                // The text is formatted through the resource key ObjectData.Paste; any exception
                // in these steps falls through to an empty string.
                return Manager.Design.GetBaseString("ObjectData.Paste", sPasteDataText);
            }
            catch
            {
            }

            // This empty string is what callers get after any failure in the try block.
            return string.Empty;
        }

        /// <summary>
        /// ファイル名を貼り付けた場合のデータ文字列を取得します。
        /// </summary>
        protected string GetDataStringForFile(string sFileName)
        {
            try
            {
                // File names are handled like pasted data: newlines removed, 64 characters kept,
                // then formatted with ObjectData.File.
                string sFileNameText = LibString.TrimNewLine(sFileName);
                sFileNameText = LibString.Left(sFileNameText, 64);      // 先頭64文字を取得
                return Manager.Design.GetBaseString("ObjectData.File", sFileNameText);
            }
            catch
            {
            }

            return string.Empty;
        }

        protected string GetDataStringForLocalVariable(string sVariableName)
        {
            try
            {
                // The variable name is passed on unchanged, with no trimming or length limit,
                // unlike the paste and file helpers.
                return Manager.Design.GetBaseString("ObjectData.LocalVariable", sVariableName);
            }
            catch
            {
            }
            return string.Empty;

        }
        protected string GetDataStringForLocalVariableWithText(string sVariableName, string sVariablePrefix, string sVariableSuffix)
        {
            try
            {
                // A null prefix or suffix becomes an empty string. Non-null ones are stripped of
                // newlines and cut to 64 characters.
                string sVariablePrefixText = string.Empty;
                string sVariableSuffixText = string.Empty;

                if (sVariablePrefix != null)
                {
                    sVariablePrefixText = LibString.TrimNewLine(sVariablePrefix);
                    sVariablePrefixText = LibString.Left(sVariablePrefixText, 64);    // 先頭64文字を取得
                }
                if (sVariableSuffix != null)
                {
                    sVariableSuffixText = LibString.TrimNewLine(sVariableSuffix);
                    sVariableSuffixText = LibString.Left(sVariableSuffixText, 64);    // 先頭64文字を取得
                }

                // All three pieces fill the ObjectData.LocalVariable_WithText resource; an
                // exception returns an empty string.
                return Manager.Design.GetBaseString("ObjectData.LocalVariable_WithText", sVariableName, sVariablePrefixText, sVariableSuffixText);
            }
            catch
            {
            }
            return string.Empty;

        }

        protected string GetVariableNameWithType(EnumVariableReference eType, VariableNumber oNumber)
        {
            try
            {
                string sVariableName = string.Empty;
                // Local looks the name up through Manager.Variable and gives an empty string if
                // the lookup fails. Global formats the VariableType.Global resource without a
                // lookup.
                switch (eType)
                {
                    case EnumVariableReference.Local:
                        {
                            // Only a successful lookup is formatted; a failed one breaks out of
                            // the switch and reaches the empty-string return.
                            if (Manager.Variable.GetVariableName(oNumber, out sVariableName) == true)
                            {
                                return Manager.Design.GetBaseString("VariableType.Local", sVariableName);
                            }
                            break;
                        }
                    case EnumVariableReference.Global:
                        {
                            return Manager.Design.GetBaseString("VariableType.Global", sVariableName);
                        }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// オブジェクトの印刷方式を取得します。
        /// </summary>
        protected EnumPrintingMode GetPrintingModeByPrintColor()
        {
            EnumPrintingMode eMode;
            // Black, Reverse and Red print as commands. Every other color, such as the gray
            // shades, needs rendered graphics.
            switch (m_ePrintColor)
            {
                case EnumPrintColor.Black:
                case EnumPrintColor.Reverse:
                case EnumPrintColor.Red:
                    {
                        eMode = EnumPrintingMode.Command;
                        break;
                    }
                default:
                    {
                        eMode = EnumPrintingMode.Graphic;
                        break;
                    }
            }

            return eMode;
        }

        /// <summary>
        /// オブジェクトの印刷色に割り当てる色を取得します。
        /// </summary>
        protected System.Windows.Media.Color GetOnColor()
        {
            System.Windows.Media.Color oColor;
            // Each print color maps to an opaque drawing color; Black, Reverse and Red all draw in
            // black.
            switch (m_ePrintColor)
            {
                case EnumPrintColor.Black:
                case EnumPrintColor.Reverse:
                case EnumPrintColor.Red:
                    {
                        oColor = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
                        break;
                    }
                case EnumPrintColor.DarkGray:
                    {
                        oColor = System.Windows.Media.Color.FromArgb(255, 64, 64, 64);
                        break;
                    }
                case EnumPrintColor.Gray:
                    {
                        oColor = System.Windows.Media.Color.FromArgb(255, 128, 128, 128);
                        break;
                    }
                case EnumPrintColor.LightGray:
                    {
                        oColor = System.Windows.Media.Color.FromArgb(255, 192, 192, 192);
                        break;
                    }
                default:
                    {
                        // Any unlisted color gives fully transparent white (alpha 0), so nothing
                        // visible is drawn with it.
                        oColor = System.Windows.Media.Color.FromArgb(0, 255, 255, 255);
                        break;
                    }
            }

            return oColor;
        }

        /// <summary>
        /// 印刷グラフィック生成の共通部分。
        /// </summary>
        protected byte[] CreateGraphicDataCore(System.Windows.Media.Brush oBrush, EnumConvertMethod eConvertMethod, bool bDebugSaveFile, double nObjectWidth, double nObjectHeight,
            out int nPixelWidth, out int nPixelHeight)
        {
            // Pixel dimensions are rounded up to whole pixels and then to a multiple of 8. For
            // example, a width of 100.3 becomes 101, and 101 % 8 = 5, so 3 is added for 104.
            nPixelWidth = (int)Math.Ceiling(nObjectWidth);
            if (nPixelWidth % 8 != 0)
            {
                nPixelWidth += 8 - (nPixelWidth % 8);
            }

            // Height is padded the same way. A value already divisible by 8, such as 96, is left
            // as it is.
            nPixelHeight = (int)Math.Ceiling(nObjectHeight);
            if (nPixelHeight % 8 != 0)
            {
                nPixelHeight += 8 - (nPixelHeight % 8);
            }

            // The brush is drawn at the object's own size into the padded pixel area at 96 DPI, so
            // the padding is extra bitmap area beyond the drawn size.
            System.Windows.Media.Imaging.BitmapSource oSource = LibImage.BitmapSourceFromBrush(oBrush, nObjectWidth, nObjectHeight, nPixelWidth, nPixelHeight, 96);

            // 印刷のトレースデータが出力できるようにビットマップを保管する
            if (IsOutputTrace == true)
            {
                // The source bitmap is kept before conversion, so the trace shows the rendered
                // image rather than the converted pixel data.
                m_oDrawingTraceBitmap = oSource;
            }

            // 白黒調整の反映
            byte[] yPixels;
            // Simple conversion uses SimpleGraphicAdjust; HalfTone uses ordered dithering; any
            // other method returns raw Bgra32 pixels unchanged.
            if (eConvertMethod == EnumConvertMethod.Simple)
            {
                // 簡易グラフィック方式
                LibImage.CreatePrintGraphicWithSimple(oSource, true, out yPixels, SimpleGraphicAdjust);
            }
            else if (eConvertMethod == EnumConvertMethod.HalfTone)
            {
                // 中間調グラフィック方式
                LibImage.CreatePrintGraphicWithOrderedDithering(oSource, true, out yPixels);
            }
            else
            {
                yPixels = LibImage.GetBitmapBgra32Pixels(oSource);
            }

            // The returned buffer matches the padded nPixelWidth and nPixelHeight, not the
            // unpadded object size.
            return yPixels;
        }

        #endregion

        #region Methods (event)

        /// <summary>
        /// デシリアライズ時に機能しない値のセット
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        private void SetValuesOnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // XMLデシリアライズ時に値を保存しても機能しないものは値を設定する
            m_bCanShowPropertyChanged = true;
            // BeginInit状態を解除
            m_bIsBeginingInit = false;
        }

        #endregion      
    }
}
