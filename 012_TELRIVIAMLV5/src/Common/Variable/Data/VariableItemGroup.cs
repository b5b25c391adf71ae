/*
 * Defines the data objects behind variable settings: conditional true/false output, RFID encoding
 * (SGTIN, plus SSCC, GRAI and GIAI, which share BaseRfidSettings), variable-selection and
 * test-calculation rows, check-digit item lists, join alignment and cross-check options. Each
 * property setter stores a new value and calls NotifyPropertyChanged only when it differs from the
 * stored one, so bound views refresh only on real changes. Each Clone override builds a fresh
 * instance, copies plain values and clones every nested object it copies, carrying null through as
 * null. RfidSettings reads shared Manager state during XML serialization, and
 * CheckDigitItemVariable reads it when measuring items.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    #region ConditionSettings
    /// <summary>
    /// Chooses what is output depending on a condition. For both the true and the false outcome it
    /// keeps a value-type selector, a fixed string and a variable number, alongside the condition
    /// itself and the IsValue flag. Every reference member starts non-null: an empty condition,
    /// empty strings and new VariableNumber objects. A freshly built instance therefore shows no
    /// nulls until one is assigned.
    /// </summary>
    [Serializable()]
    public  class ConditionSettings : MLDataBase
    {
        /// <summary>条件設定</summary>
        private TELRIVIA.MLV5.Common.Input.Data.ConditionSettings m_oCondition = new TELRIVIA.MLV5.Common.Input.Data.ConditionSettings();
        /// <summary>出力方法</summary>
        private bool m_bIsValue;

        public bool IsValue
        {
            get { return m_bIsValue; }
            set
            {
                // Assigning the value already held is silent. The same compare-then-notify pattern
                // is repeated for every property in this file, so a listener only ever hears about
                // actual changes.
                if (value != m_bIsValue)
                {

                    m_bIsValue = value;
                    NotifyPropertyChanged("IsValue");
                }
            }
        }

        /// <summary>TRUE時定数選択</summary>
        private EnumConditionValueType m_eValueTypeOfTrue;
        /// <summary>FALSE時定数選択</summary>
        private EnumConditionValueType m_eValueTypeOfFalse;
        /// <summary>TRUE時定数</summary>
        private string m_sFixedValueOfTrue = string.Empty;
        /// <summary>FALSE時定数</summary>
        private string m_sFixedValueOfFalse = string.Empty;
        /// <summary>TRUE時変数</summary>
        private VariableNumber m_oVariableOfTrue = new VariableNumber();
        /// <summary>FALSE時変数</summary>
        private VariableNumber m_oVariableOfFalse = new VariableNumber();

        /// <summary>条件設定</summary>
        [System.Xml.Serialization.XmlElement(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(TELRIVIA.MLV5.Common.Input.Data.ConditionSettings))]
        public TELRIVIA.MLV5.Common.Input.Data.ConditionSettings Condition
        {
            // Inside this namespace the simple name ConditionSettings means this class, so the
            // field, the property and the XmlElement type all spell out the Input.Data type in
            // full. The attribute's Namespace setting writes the element in the XML namespace
            // "TELRIVIA.MLV5.Common.Input.Data".
            get { return m_oCondition; }
            set
            {
                if (value != m_oCondition)
                {
                    m_oCondition = value;
                    NotifyPropertyChanged("Condition");
                }
            }
        }

        /// <summary>TRUE時定数選択</summary>
        public EnumConditionValueType ValueTypeOfTrue
        {
            get { return m_eValueTypeOfTrue; }
            set
            {
                if (value != m_eValueTypeOfTrue)
                {
                    m_eValueTypeOfTrue = value;
                    NotifyPropertyChanged("ValueTypeOfTrue");
                }
            }
        }

        /// <summary>TRUE時定数</summary>
        public string FixedValueOfTrue
        {
            get { return m_sFixedValueOfTrue; }
            set
            {
                if (value != m_sFixedValueOfTrue)
                {
                    m_sFixedValueOfTrue = value;
                    NotifyPropertyChanged("FixedValueOfTrue");
                }
            }
        }

        /// <summary>TRUE時変数</summary>
        public VariableNumber VariableOfTrue
        {
            get { return m_oVariableOfTrue; }
            set
            {
                if (value != m_oVariableOfTrue)
                {
                    m_oVariableOfTrue = value;
                    NotifyPropertyChanged("VariableOfTrue");
                }
            }
        }

        /// <summary>FALSE時定数選択</summary>
        public EnumConditionValueType ValueTypeOfFalse
        {
            get { return m_eValueTypeOfFalse; }
            set
            {
                if (value != m_eValueTypeOfFalse)
                {
                    m_eValueTypeOfFalse = value;
                    NotifyPropertyChanged("ValueTypeOfFalse");
                }
            }
        }

        /// <summary>FALSE時定数</summary>
        public string FixedValueOfFalse
        {
            get { return m_sFixedValueOfFalse; }
            set
            {
                if (value != m_sFixedValueOfFalse)
                {
                    m_sFixedValueOfFalse = value;
                    NotifyPropertyChanged("FixedValueOfFalse");
                }
            }
        }

        /// <summary>FALSE時変数</summary>
        public VariableNumber VariableOfFalse
        {
            get { return m_oVariableOfFalse; }
            set
            {
                if (value != m_oVariableOfFalse)
                {
                    m_oVariableOfFalse = value;
                    NotifyPropertyChanged("VariableOfFalse");
                }
            }
        }
        #region MLDataBase 実装

        /// <summary>
        /// 複製の作成
        /// </summary>
        public override object Clone()
        {
            // The object initializer goes through the public setters. Values equal to the new
            // instance's defaults (false, the enum's zero value, empty string) raise no
            // notification there; differing values do.
            ConditionSettings condition = new ConditionSettings
            {
                IsValue = IsValue,
                ValueTypeOfTrue = ValueTypeOfTrue,
                FixedValueOfTrue = FixedValueOfTrue,
                ValueTypeOfFalse = ValueTypeOfFalse,
                FixedValueOfFalse = FixedValueOfFalse,
            };

            // A fresh instance already holds a new Condition and new VariableNumber objects, so
            // each else branch has to assign null explicitly. Without it, a source holding null
            // would yield a clone holding an empty object instead.
            if (this.Condition != null)
            {
                condition.Condition = this.Condition.Clone() as TELRIVIA.MLV5.Common.Input.Data.ConditionSettings;
            }
            else
            {
                condition.Condition = null;
            }

            // The true-side and false-side variables are cloned separately, so the copy and the
            // original hold different VariableNumber objects.
            if (this.VariableOfTrue != null)
            {
                condition.VariableOfTrue = this.VariableOfTrue.Clone() as VariableNumber;
            }
            else
            {
                condition.VariableOfTrue = null;
            }

            if (this.VariableOfFalse != null)
            {
                condition.VariableOfFalse = this.VariableOfFalse.Clone() as VariableNumber;
            }
            else
            {
                condition.VariableOfFalse = null;
            }
            return condition;
        }
        #endregion MLDataBase 実装
    }
    #endregion
    
    #region RfidSettings
    /// <summary>
    /// Gathers the RFID write settings: the configuration selector, one settings object per
    /// encoding scheme, the GS1 company prefix digit count, the tag filter value and the
    /// collation-data variables. Three of these properties are written to XML only when their
    /// ShouldSerialize methods return true. That decision depends on IsIgnoreSerializationMLV6Ver3
    /// and on the file state held by Manager.
    /// </summary>
    [Serializable()]
    public class RfidSettings : MLDataBase
    {
        /// <summary>SGTIN設定</summary>
        private SGTINSettings m_oSGTINSettings = new SGTINSettings();
        /// <summary>RFID書込み設定</summary>
        private EnumRFIDConfiguration m_eRFIDConfiguration;

        /// <summary>RFID書込み設定</summary>
        public EnumRFIDConfiguration RFIDConfiguration
        {
            get { return m_eRFIDConfiguration; }
            set
            {
                if (value != m_eRFIDConfiguration)
                {
                    m_eRFIDConfiguration = value;
                    NotifyPropertyChanged("RFIDConfiguration");
                }
            }
        }

        /// <summary>SGTIN設定</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public SGTINSettings SGTINSettings
        {
            // Only the SGTIN settings start non-null. SSCC, GRAI and GIAI start null and stay so
            // until assigned.
            get { return m_oSGTINSettings; }
            set
            {
                if (value != m_oSGTINSettings)
                {
                    m_oSGTINSettings = value;
                    NotifyPropertyChanged("SGTINSettings");
                }
            }
        }

        /// <summary>SSCC設定</summary>
        private SSCCSettings m_oSSCCSettings;
        /// <summary>SSCC設定</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public SSCCSettings SSCCSettings
        {
            // With IsNullable set on the XmlElement, XmlSerializer writes a null SSCCSettings as
            // an element marked nil rather than leaving it out; GRAISettings and GIAISettings
            // below behave the same way.
            get { return m_oSSCCSettings; }
            set
            {
                if (value != m_oSSCCSettings)
                {
                    m_oSSCCSettings = value;
                    NotifyPropertyChanged("SSCCSettings");
                }
            }
        }

        /// <summary>GRAI設定</summary>
        private GRAISettings m_oGRAISettings;
        /// <summary>GRAI設定</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public GRAISettings GRAISettings
        {
            get { return m_oGRAISettings; }
            set
            {
                if (value != m_oGRAISettings)
                {
                    m_oGRAISettings = value;
                    NotifyPropertyChanged("GRAISettings");
                }
            }
        }

        /// <summary>GIAI設定</summary>
        private GIAISettings m_oGIAISettings;
        /// <summary>GIAI設定</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = true)]
        public GIAISettings GIAISettings
        {
            get { return m_oGIAISettings; }
            set
            {
                if (value != m_oGIAISettings)
                {
                    m_oGIAISettings = value;
                    NotifyPropertyChanged("GIAISettings");
                }
            }
        }



        /// <summary>GS1会社プレフィックス桁数</summary>
        private int m_nGS1CompanyPrefixDigit = 9;

        /// <summary>GS1会社プレフィックス</summary>
        public int GS1CompanyPrefixDigit
        {
            // Defaults to 9 for a new instance. The setter applies no range check, so any int is
            // stored and then copied by Clone.
            get { return m_nGS1CompanyPrefixDigit; }
            set
            {
                if (value != m_nGS1CompanyPrefixDigit)
                {
                    m_nGS1CompanyPrefixDigit = value;
                    NotifyPropertyChanged("GS1CompanyPrefixDigit");
                }
            }
        }

        /// <summary>照合データ変数</summary>
        private VariableNumber m_oVariableNumberFilterValue = new VariableNumber();


        /// <summary>照合データ</summary>
        public VariableNumber VariableNumberFilterValue
        {
            // The class defines no ShouldSerialize method for this property, so it is written on
            // every serialization, unlike the target-variable properties further down.
            get { return m_oVariableNumberFilterValue; }
            set
            {
                if (value != m_oVariableNumberFilterValue)
                {
                    m_oVariableNumberFilterValue = value;
                    NotifyPropertyChanged("VariableNumberFilterValue");
                }
            }
        }
        /// <summary>タグフィルター値</summary>
        private EnumRFIDFilterValue m_eRFIDFilterValue;

        /// <summary>タグフィルター値</summary>
        public EnumRFIDFilterValue RFIDFilterValue
        {
            // Written to XML only when ShouldSerializeRFIDFilterValue returns true. When the
            // element is absent on reading, the new instance keeps the enum's zero value.
            get { return m_eRFIDFilterValue; }
            set
            {
                if (value != m_eRFIDFilterValue)
                {
                    m_eRFIDFilterValue = value;
                    NotifyPropertyChanged("RFIDFilterValue");
                }
            }
        }

        /// <summary>MLV6ファイルVer3として、シリアライズ不要のプロパティ</summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3;  // MLV6ファイルVer3、SBPL出力（ラベル作成）、SDPL出力（サマリー）として、シリアライズ不要の場合にtrue

        /// <summary>The should serialize RFIDFilterValue flag</summary>
        /// <returns>True</returns>
        public bool ShouldSerializeRFIDFilterValue()
        {
            // MLV6ファイルVer3 か
            // SBPL出力（ラベル作成）か
            // SDPL出力（サマリー）か

            bool bShould = false;

            // XmlSerializer calls a public ShouldSerializeX method to decide whether to write
            // property X, and returning false here leaves RFIDFilterValue out of the output. Any
            // exception thrown while querying Manager or the file objects is swallowed and treated
            // as false.
            try
            {
                // Since && binds tighter than ||, this reads as three cases. The first is the flag
                // not set with no MLFile. The second is a MLPresetPrint application whose preset
                // file passes IsFileVersionAtLeast(3, MLV6, false). The third is an MLFile present
                // for which IsMLFileVersionAtLeast(3, MLV6) holds. The flag gates only the first
                // case. Example: flag true, MLFile null, another application type gives all cases
                // false, so the property is skipped. Flag true with an MLFile passing the version
                // check meets the third case, so it is written.
                if (this.m_bIsIgnoreSerializationMLV6Ver3 == false && Manager.File.MLFile == null || // [SBPL出力（ラベル作成）]の場合
                    (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false) || // SDPL出力（サマリー）の場合
                    //または、MLV6ファイルVer3 の場合
                    Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6)) // MLV6ファイルVer3の場合
                    )
                {
                    bShould = true;
                }
            }
            catch
            {
                // A failure anywhere in the checks leaves the property out of the XML instead of
                // aborting the whole serialization.
                bShould = false;
            }

            return bShould;
        }

        /// <summary>照合データ変数が未割当の場合の書き込みデータ格納先変数</summary>
        private VariableNumber m_oVariableNumberFilterTargetVariable = new VariableNumber();

        /// <summary>照合データ変数が未割当の場合の書き込みデータ格納先変数</summary>
        public VariableNumber VariableNumberFilterTargetVariable
        {
            get { return m_oVariableNumberFilterTargetVariable; }
            set
            {
                if (value != m_oVariableNumberFilterTargetVariable)
                {
                    m_oVariableNumberFilterTargetVariable = value;
                    NotifyPropertyChanged("VariableNumberFilterTargetVariable");
                }
            }
        }

        /// <summary>The should serialize VariableNumberFilterTargetVariable flag</summary>
        /// <returns>True</returns>
        public bool ShouldSerializeVariableNumberFilterTargetVariable()
        {
            // MLV6ファイルVer3 か
            // SBPL出力（ラベル作成）か
            // SDPL出力（サマリー）か

            bool bShould = false;

            // Same decision as ShouldSerializeRFIDFilterValue, written out again. While the three
            // ShouldSerialize methods stay identical, RFIDFilterValue,
            // VariableNumberFilterTargetVariable and IsUseFilterTargetVariable are written or
            // skipped together.
            try
            {
                // Same precedence as in ShouldSerializeRFIDFilterValue: the ignore flag matters
                // only when no MLFile is present. The preset-print and MLFile-version cases still
                // write the property.
                if (this.m_bIsIgnoreSerializationMLV6Ver3 == false && Manager.File.MLFile == null || // [SBPL出力（ラベル作成）]の場合
                    (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false) || // SDPL出力（サマリー）の場合
                    //または、MLV6ファイルVer3 の場合
                    Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6)) // MLV6ファイルVer3の場合
                    )
                {
                    bShould = true;
                }
            }
            catch
            {
                bShould = false;
            }

            return bShould;
        }

        /// <summary>照合データ変数が未割当の場合の書き込みデータ格納先変数としてタグのデータ（EPC）を使用する設定</summary>
        private bool m_bIsUseFilterTargetVariable;

        /// <summary>照合データ変数が未割当の場合の書き込みデータ格納先変数としてタグのデータ（EPC）を使用する設定</summary>
        public bool IsUseFilterTargetVariable
        {
            get { return m_bIsUseFilterTargetVariable; }
            set
            {
                if (value != m_bIsUseFilterTargetVariable)
                {
                    m_bIsUseFilterTargetVariable = value;
                    NotifyPropertyChanged("IsUseFilterTargetVariable");
                }
            }
        }

        /// <summary>The should serialize IsUseFilterTargetVariable flag</summary>
        /// <returns>True</returns>
        public bool ShouldSerializeIsUseFilterTargetVariable()
        {
            // MLV6ファイルVer3 か
            // SBPL出力（ラベル作成）か
            // SDPL出力（サマリー）か

            bool bShould = false;

            // Third copy of the same check, here governing IsUseFilterTargetVariable. A change to
            // the condition has to be made in all three methods to keep these properties in step.
            try
            {
                if (this.m_bIsIgnoreSerializationMLV6Ver3 == false && Manager.File.MLFile == null || // [SBPL出力（ラベル作成）]の場合
                    (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false) || // SDPL出力（サマリー）の場合
                    //または、MLV6ファイルVer3 の場合
                    Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6)) // MLV6ファイルVer3の場合
                    )
                {
                    bShould = true;
                }
            }
            catch
            {
                bShould = false;
            }

            return bShould;
        }

        /// <summary>MLV6ファイルVer3として、シリアライズ不要のプロパティ</summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // XmlIgnore keeps this flag out of the XML itself; its only effect is on the
            // ShouldSerialize methods above. Setting it true before serializing makes their first
            // case fail, while the preset-print and MLV6-file cases still apply.
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver3)
                {
                    m_bIsIgnoreSerializationMLV6Ver3 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // IsIgnoreSerializationMLV6Ver3 is not in this list, so a clone always starts with it
            // false. The three ShouldSerialize methods may therefore decide differently for the
            // copy than for the original.
            RfidSettings rfidSettings = new RfidSettings
            {
                RFIDConfiguration              = RFIDConfiguration,
                GS1CompanyPrefixDigit          = GS1CompanyPrefixDigit,
                RFIDFilterValue                = RFIDFilterValue,
                IsUseFilterTargetVariable      = IsUseFilterTargetVariable,
            };

            // Each scheme object is cloned through its own Clone override. The as casts rely on
            // GIAISettings, GRAISettings and SSCCSettings returning their own type, since a plain
            // BaseRfidSettings result would turn into null here.
            if (this.SGTINSettings != null)
            {
                rfidSettings.SGTINSettings = this.SGTINSettings.Clone() as SGTINSettings;
            }
            else
            {
                // Needed because the new instance starts with a non-null SGTINSettings. For SSCC,
                // GRAI and GIAI the null assignments below only restate the starting value.
                rfidSettings.SGTINSettings = null;
            }

            if (this.SSCCSettings != null)
            {
                rfidSettings.SSCCSettings = this.SSCCSettings.Clone() as SSCCSettings;
            }
            else
            {
                rfidSettings.SSCCSettings = null;
            }

            if (this.GRAISettings != null)
            {
                rfidSettings.GRAISettings = this.GRAISettings.Clone() as GRAISettings;
            }
            else
            {
                rfidSettings.GRAISettings = null;
            }

            if (this.GIAISettings != null)
            {
                rfidSettings.GIAISettings = this.GIAISettings.Clone() as GIAISettings;
            }
            else
            {
                rfidSettings.GIAISettings = null;
            }


            // Both collation-data variables are cloned, so the copy and the original hold
            // different VariableNumber instances.
            if (this.VariableNumberFilterValue != null)
            {
                rfidSettings.VariableNumberFilterValue = this.VariableNumberFilterValue.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumberFilterValue = null;
            }

            if (this.VariableNumberFilterTargetVariable != null)
            {
                rfidSettings.VariableNumberFilterTargetVariable = this.VariableNumberFilterTargetVariable.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumberFilterTargetVariable = null;
            }

            return rfidSettings;
        }
    }
    #endregion

    
    #region BaseRfidSettings

    /// <summary>基本RFID設定クラス</summary>
    [Serializable()]
    public class BaseRfidSettings : MLDataBase
    {
        // === 変数・定数 ===
        private VariableNumber m_oVariableNumber = new VariableNumber();
        /// <summary>
        /// BaseRfidSettings pairs a variable number with an AISettingInfo. GIAISettings,
        /// GRAISettings and SSCCSettings add no members of their own and differ only in the type
        /// their Clone returns.
        /// </summary>
        private AISettingInfo m_oAISettingInfo = new AISettingInfo();

        // === コンストラクタ ===

        /// <summary>デフォルトコンストラクタ</summary>
        public BaseRfidSettings()
        {
            // The constructor replaces the objects the field initializers created. A new instance,
            // including each subclass instance through the implicit base call, therefore starts
            // with non-null VariableNumber and AISettingInfo.
            m_oVariableNumber = new VariableNumber();
            m_oAISettingInfo = new AISettingInfo();
        }

        // === プロパティ ===

        /// <summary>変数番号(SSCC、GIAI、GRAI）</summary>
        public VariableNumber VariableNumber
        {
            get { return m_oVariableNumber; }
            set
            {
                if (value != m_oVariableNumber)
                {
                    m_oVariableNumber = value;
                    NotifyPropertyChanged("VariableNumber");
                }
            }
        }

        /// <summary>英数字AI選択（SSCC、GIAI、GRAI）</summary>
        public AISettingInfo AISettingInfo
        {
            get { return m_oAISettingInfo; }
            set
            {
                if (value != m_oAISettingInfo)
                {
                    m_oAISettingInfo = value;
                    NotifyPropertyChanged("AISettingInfo");
                }
            }
        }

        // === パブリックメソッド ===

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Creates a plain BaseRfidSettings, which is why each subclass overrides Clone. This
            // version, called on a subclass, would lose the subclass type.
            BaseRfidSettings rfidSettings = new BaseRfidSettings();
            if (this.VariableNumber != null)
            {
                rfidSettings.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumber = null;
            }

            if (this.AISettingInfo != null)
            {
                rfidSettings.AISettingInfo = this.AISettingInfo.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfo = null;
            }

            return rfidSettings;
        }
    }

    /// <summary>ＧＩＡＩ設定</summary>
    [Serializable()]
    public class GIAISettings : BaseRfidSettings
    {
        /// <summary>デフォルトコンストラクタ</summary>
        public GIAISettings()
        {

        }

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Builds a GIAISettings so the as GIAISettings cast in RfidSettings.Clone succeeds.
            // The explicit null assignments are needed because the new instance starts with
            // non-null objects from the base constructor.
            GIAISettings rfidSettings = new GIAISettings();
            if (this.VariableNumber != null)
            {
                rfidSettings.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumber = null;
            }

            if (this.AISettingInfo != null)
            {
                rfidSettings.AISettingInfo = this.AISettingInfo.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfo = null;
            }

            return rfidSettings;
        }
    }

    /// <summary>ＧＲＡＩ設定</summary>
    [Serializable()]
    public class GRAISettings : BaseRfidSettings
    {
        /// <summary>デフォルトコンストラクタ</summary>
        public GRAISettings()
        {

        }

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Mirrors the base Clone but constructs a GRAISettings, keeping the runtime type for
            // the cast in RfidSettings.Clone.
            GRAISettings rfidSettings = new GRAISettings();
            if (this.VariableNumber != null)
            {
                rfidSettings.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumber = null;
            }

            if (this.AISettingInfo != null)
            {
                rfidSettings.AISettingInfo = this.AISettingInfo.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfo = null;
            }

            return rfidSettings;
        }
    }

    /// <summary>SGTIN設定</summary>
    [Serializable()]
    public class SGTINSettings : MLDataBase
    {
        // === 変数・定数 ===
        private VariableNumber m_oVariableNumberGTIN = new VariableNumber();
        /// <summary>
        /// Unlike the other schemes, SGTINSettings does not derive from BaseRfidSettings. It keeps
        /// two variable/AI pairs, one for the GTIN part and one for the serial-number part.
        /// </summary>
        private AISettingInfo m_oAISettingInfoGTIN = new AISettingInfo();
        private VariableNumber m_oVariableNumberSN = new VariableNumber();
        private AISettingInfo m_oAISettingInfoSN = new AISettingInfo();

        // === コンストラクタ ===

        /// <summary>デフォルトコンストラクタ</summary>
        public SGTINSettings()
        {
            // As in BaseRfidSettings, the constructor recreates all four objects, so a new
            // SGTINSettings never starts with a null part.
            m_oVariableNumberGTIN = new VariableNumber();
            m_oAISettingInfoGTIN = new AISettingInfo();
            m_oVariableNumberSN = new VariableNumber();
            m_oAISettingInfoSN = new AISettingInfo();
        }

        // === プロパティ ===

        /// <summary>GTIN変数</summary>
        public VariableNumber VariableNumberGTIN
        {
            get { return m_oVariableNumberGTIN; }
            set
            {
                if (value != m_oVariableNumberGTIN)
                {
                    m_oVariableNumberGTIN = value;
                    NotifyPropertyChanged("VariableNumberGTIN");
                }
            }
        }

        /// <summary>GTIN部テキスト</summary>
        public AISettingInfo AISettingInfoGTIN
        {
            get { return m_oAISettingInfoGTIN; }
            set
            {
                if (value != m_oAISettingInfoGTIN)
                {
                    m_oAISettingInfoGTIN = value;
                    NotifyPropertyChanged("AISettingInfoGTIN");
                }
            }
        }

        /// <summary>シリアルナンバー変数</summary>
        public VariableNumber VariableNumberSN
        {
            get { return m_oVariableNumberSN; }
            set
            {
                if (value != m_oVariableNumberSN)
                {
                    m_oVariableNumberSN = value;
                    NotifyPropertyChanged("VariableNumberSN");
                }
            }
        }

        /// <summary>シリアルナンバー部テキスト</summary>
        public AISettingInfo AISettingInfoSN
        {
            get { return m_oAISettingInfoSN; }
            set
            {
                if (value != m_oAISettingInfoSN)
                {
                    m_oAISettingInfoSN = value;
                    NotifyPropertyChanged("AISettingInfoSN");
                }
            }
        }

        // === パブリックメソッド ===

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Each of the four parts is cloned on its own. A null part is set to null explicitly,
            // since the constructor has already filled the new instance with fresh objects.
            SGTINSettings rfidSettings = new SGTINSettings();

            if (this.VariableNumberGTIN != null)
            {
                rfidSettings.VariableNumberGTIN = this.VariableNumberGTIN.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumberGTIN = null;
            }

            if (this.AISettingInfoGTIN != null)
            {
                rfidSettings.AISettingInfoGTIN = this.AISettingInfoGTIN.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfoGTIN = null;
            }

            if (this.VariableNumberSN != null)
            {
                rfidSettings.VariableNumberSN = this.VariableNumberSN.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumberSN = null;
            }

            if (this.AISettingInfoSN != null)
            {
                rfidSettings.AISettingInfoSN = this.AISettingInfoSN.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfoSN = null;
            }

            return rfidSettings;
        }
    }

    /// <summary>ＳＳＣＣ設定</summary>
    [Serializable()]
    public class SSCCSettings : BaseRfidSettings
    {
        /// <summary>デフォルトコンストラクタ</summary>
        public SSCCSettings()
        {

        }

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Constructs an SSCCSettings so the runtime type survives the as SSCCSettings cast in
            // RfidSettings.Clone; otherwise it copies exactly what the base Clone does.
            SSCCSettings rfidSettings = new SSCCSettings();
            if (this.VariableNumber != null)
            {
                rfidSettings.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                rfidSettings.VariableNumber = null;
            }

            if (this.AISettingInfo != null)
            {
                rfidSettings.AISettingInfo = this.AISettingInfo.Clone() as AISettingInfo;
            }
            else
            {
                rfidSettings.AISettingInfo = null;
            }

            return rfidSettings;
        }
    }

    #endregion
    
    #region SelectVariableItem
    /// <summary>変数選択設定</summary>
    public class SelectVariableItem : MLDataBase
    {
        // === 変数・定数 ===
        /// <summary>比較変数</summary>
        private EnumVariableReference m_eVariableReference;

        /// <summary>データ</summary>
        private VariableItem m_oVariableItem;

        /// <summary>新しい項目かどうか</summary>
        private bool m_bIsNew;

        // === 生成・破棄 ===
        public SelectVariableItem(EnumVariableReference eVariableReference, VariableItem oVariableItem)
        {
            // Like TestCalculateItem, and unlike the other classes here, SelectVariableItem
            // carries no Serializable attribute. The constructor stores a clone of the given item
            // rather than the item itself, so later edits to the caller's VariableItem do not show
            // through. A null item leaves the data null, and items built this way start with IsNew
            // false.
            m_eVariableReference = eVariableReference;
            m_oVariableItem = null;
            if (oVariableItem != null)
            {
                m_oVariableItem = oVariableItem.Clone() as VariableItem;
            }

            m_bIsNew = false;
        }

        /// <summary>
        /// The parameterless form sets nothing: VariableItem is null, IsNew is false and
        /// VariableReference holds the enum's zero value. Clone builds its copy from this form.
        /// </summary>
        public SelectVariableItem()
        {

        }
        // === プロパティ ===

        /// <summary>変数</summary>
        public EnumVariableReference VariableReference
        {
            get { return m_eVariableReference; }
            set
            {
                if (value != m_eVariableReference)
                {
                    m_eVariableReference = value;
                    NotifyPropertyChanged("VariableReference");
                }
            }
        }

        /// <summary>データ</summary>
        public VariableItem VariableItem
        {
            get { return m_oVariableItem; }
            set
            {
                if (value != m_oVariableItem)
                {
                    m_oVariableItem = value;
                    NotifyPropertyChanged("VariableItem");
                }
            }
        }

        /// <summary>新しい項目かどうか</summary>
        public bool IsNew
        {
            get { return m_bIsNew; }
            set
            {
                if (value != m_bIsNew)
                {
                    m_bIsNew = value;
                    NotifyPropertyChanged("IsNew");
                }
            }
        }

        // === パブリックメソッド ===

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // The initializer writes the private fields directly, which the class may do on
            // another instance of itself, so no change notification fires for them. Only
            // VariableItem goes through its setter below.
            SelectVariableItem variableItem = new SelectVariableItem()
            {
                m_eVariableReference = this.VariableReference,
                m_bIsNew = this.m_bIsNew
            };

            if (this.VariableItem != null)
            {
                variableItem.VariableItem = this.VariableItem.Clone() as VariableItem;
            }
            else
            {
                variableItem.VariableItem = null;
            }

            return variableItem;
        }
    }
    #endregion
    
    #region TestCalculateItem
    /// <summary>
    /// Holds one row of a test calculation: a variable's number, name and input length, plus an
    /// entered Value string. No field initializers are set, so an instance from the parameterless
    /// constructor has null Number, Name and Value and an InputLength of 0.
    /// </summary>
    public class TestCalculateItem : MLDataBase
    {
        // === 変数・定数 ===

        /// <summary>番号</summary>
        private VariableNumber m_oNumber;

        /// <summary>変数名</summary>
        private string m_sName;

        /// <summary>値</summary>
        private string m_sValue;

        /// <summary>入力桁数</summary>
        private int m_nInputLength;


        // === 生成・破棄 ===
        public TestCalculateItem()
        {

        }
        /// <summary>
        /// Takes a snapshot of the variable item: the number is cloned, Name and InputLength are
        /// copied, and Value starts empty. A null oVariableItem, or one whose Number is null,
        /// throws NullReferenceException. The direct cast throws InvalidCastException if Clone
        /// returns something other than a VariableNumber.
        /// </summary>
        public TestCalculateItem(VariableItem oVariableItem)
        {
            m_oNumber = (VariableNumber)oVariableItem.Number.Clone();
            m_sName = oVariableItem.Name;
            m_sValue = string.Empty;
            m_nInputLength = oVariableItem.InputLength;

        }

        // === プロパティ ===
        /// <summary>番号</summary>
        public VariableNumber Number
        {
            set
            {
                if (m_oNumber != value)
                {
                    m_oNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
            get
            {
                return m_oNumber;
            }
        }


        /// <summary>変数名</summary>
        public string Name
        {
            set
            {
                // For strings, != compares content, so assigning an equal but separate string
                // raises no notification.
                if (m_sName != value)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
            get
            {
                return m_sName;
            }
        }

        /// <summary>値</summary>
        public string Value
        {
            set
            {
                if (m_sValue != value)
                {
                    m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
            get
            {
                return m_sValue;
            }
        }

        /// <summary>入力桁数</summary>
        public int InputLength
        {
            set
            {
                if (m_nInputLength != value)
                {
                    m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
            get
            {
                return m_nInputLength;
            }
        }


        #region MLDataBase 実装

        /// <summary>
        /// 複製の作成
        /// </summary>
        public override object Clone()
        {
            // Name, Value and InputLength go through the setters. Number is handled separately
            // below, so a null number stays null instead of failing on a Clone call.
            TestCalculateItem item = new TestCalculateItem()
            {
                Name = this.Name,
                Value = this.Value,
                InputLength = this.InputLength
            };

            if (m_oNumber != null)
            {
                item.Number = m_oNumber.Clone() as VariableNumber;
            }
            else
            {
                item.Number = null;
            }

            return item;
        }
        #endregion MLDataBase 実装
    }

    #endregion
    
    #region CheckDigitSettingsVariable

    /// <summary>
    /// Collection of check-digit items whose Clone copies every entry in order, cloning each
    /// non-null item.
    /// </summary>
    [Serializable()]
    public class ArrayOfCheckDigitItemVariable : MLDataCollectionBase<CheckDigitItemVariable>
    {
        public override object Clone()
        {
            ArrayOfCheckDigitItemVariable array = new ArrayOfCheckDigitItemVariable();

            foreach (CheckDigitItemVariable v in this)
            {
                if (v == null)
                {
                    // Null entries are kept in place rather than skipped, so item positions in the
                    // copy match the source.
                    array.Add(null);
                }
                else
                {
                    array.Add(v.Clone() as CheckDigitItemVariable);
                }
            }

            return array;
        }
    }

    /// <summary>チェックデジット細部設定</summary>
    [Serializable()]
    public class CheckDigitItemVariable : MLDataBase
    {
        // === 変数・定数 ===

        // 項目種類
        private EnumCheckDigitItemType m_eItemType;

        // 文字列
        private string m_sFixedData = string.Empty;

        // 変数
        private VariableNumber m_oNumber = new VariableNumber() { Number = 0, Child = 0 };

        // 開始位置
        private int m_nStartPos = 1;

        // 終了位置
        private int m_nEndPos = 1;

        // === プロパティ ===

        /// <summary>項目種類</summary>
        public EnumCheckDigitItemType ItemType
        {
            // A CheckDigitItemVariable is one part of a check-digit input: either a fixed string
            // or a variable reference, with a start and an end position. New items start with the
            // enum's zero item type, empty FixedData, a variable number of 0 with child 0, and
            // both positions at 1.
            get { return m_eItemType; }
            set
            {
                if (value != m_eItemType)
                {
                    m_eItemType = value;
                    NotifyPropertyChanged("ItemType");
                }
            }
        }

        /// <summary>文字列</summary>
        public string FixedData
        {
            get { return m_sFixedData; }
            set
            {
                if (value != m_sFixedData)
                {
                    m_sFixedData = value;
                    NotifyPropertyChanged("FixedData");
                }
            }
        }

        /// <summary>変数番号</summary>
        public VariableNumber Number
        {
            get { return m_oNumber; }
            set
            {
                if (value != m_oNumber)
                {
                    m_oNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>開始位置</summary>
        public int StartPos
        {
            // Neither setter ties StartPos to EndPos or to the item's length, so any int is stored
            // as given.
            get { return m_nStartPos; }
            set
            {
                if (value != m_nStartPos)
                {
                    m_nStartPos = value;
                    NotifyPropertyChanged("StartPos");
                }
            }
        }

        /// <summary>終了位置</summary>
        public int EndPos
        {
            get { return m_nEndPos; }
            set
            {
                if (value != m_nEndPos)
                {
                    m_nEndPos = value;
                    NotifyPropertyChanged("EndPos");
                }
            }
        }

        /// <summary>切り出し指定が有効か</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool CanPos
        {
            // Computed on every read and marked XmlIgnore, so it is never saved. It reports
            // whether the item currently has content to take positions from.
            get
            {

                // Fixed items qualify when FixedData is non-empty. Variable items qualify when the
                // lookup below succeeds and the variable's Length is above 0. Any other item type
                // gives false. Example: a Variable item whose variable has Length 0 gives false.
                switch (ItemType)
                {
                    case EnumCheckDigitItemType.Fixed:
                        // 定数
                        if (!String.IsNullOrEmpty(this.FixedData))
                        {
                            return true;
                        }
                        break;
                    case EnumCheckDigitItemType.Variable:
                        // 変数
                        VariableItem oVariableItem;
                        // The lookup runs only for a non-null Number, and oVariableItem is read
                        // only when GetVariable returns true. An unregistered variable number
                        // therefore falls through to false.
                        if (this.Number != null && this.Number != null
                            && Manager.Variable.GetVariable(this.Number, out oVariableItem))
                        {
                            if (oVariableItem.Length > 0)    // 変数桁数
                            {
                                return true;
                            }
                        }
                        break;
                }
                return false;
            }
        }

        // === パブリックメソッド ===

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Number is cloned below, so the copy's VariableNumber is a separate object. A null
            // Number is carried over as null rather than as the default number 0/0 the new
            // instance starts with.
            CheckDigitItemVariable item = new CheckDigitItemVariable()
            {
                EndPos = this.EndPos,
                FixedData = this.FixedData,
                ItemType = this.ItemType,
                StartPos = this.StartPos,
            };

            if (this.Number != null)
            {
                item.Number = this.Number.Clone() as VariableNumber;
            }
            else
            {
                item.Number = null;
            }

            return item;
        }

        /// <summary>桁数を取得します</summary>
        public int GetLength(string sCodePageName)
        {
            // Returns the item's length for the given code page. For a non-empty fixed string it
            // is what MLEncoding.LenB measures under sCodePageName. For a variable item it is the
            // Length of the variable Manager.Variable finds. It is 0 for empty text, a failed
            // lookup or any other item type. StartPos and EndPos play no part.
            switch (ItemType)
            {
                case EnumCheckDigitItemType.Fixed:
                    // 定数
                    if (!String.IsNullOrEmpty(this.FixedData))
                    {
                        // A new MLEncoding is built from the code page name on every call.
                        MLEncoding enc = new MLEncoding(sCodePageName);
                        return enc.LenB(this.FixedData.ToString());
                    }
                    break;
                case EnumCheckDigitItemType.Variable:
                    // 変数
                    VariableItem oVariableItem;
                    if (this.Number != null && this.Number != null
                        && Manager.Variable.GetVariable(this.Number, out oVariableItem))
                    {
                        // The variable's Length is returned as is, so a Length of 0 or less passes
                        // straight through, whereas CanPos treats only a positive Length as
                        // usable.
                        return oVariableItem.Length;    // 変数桁数
                    }
                    break;
            }
            return 0;
        }
    }


    /// <summary>
    /// Check-digit settings whose parts are CheckDigitItemVariable entries held in Items; the
    /// remaining settings come from CheckDigitSettingsBase.
    /// </summary>
    [Serializable()]
    public class CheckDigitSettingsVariable : TELRIVIA.MLV5.Common.Input.Data.CheckDigitSettingsBase
    {
        // === プロパティ ===

        /// <summary>Tmp配列[</summary>
        private ArrayOfCheckDigitItemVariable m_oItems = new ArrayOfCheckDigitItemVariable();

        /// <summary>Tmp配列[</summary>
        public ArrayOfCheckDigitItemVariable Items
        {
            get { return m_oItems; }
            set
            {
                if (value != m_oItems)
                {
                    m_oItems = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        // === パブリックメソッド ===

        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // Relies on base.Clone returning an object whose runtime type is
            // CheckDigitSettingsVariable. If it returned any other type, this cast would throw
            // InvalidCastException.
            CheckDigitSettingsVariable setting = (CheckDigitSettingsVariable)base.Clone();

            if (this.Items != null)
            {
                // Items is then replaced with its own copy, so the clone does not share the
                // collection with the original, whatever base.Clone did with it.
                setting.Items = this.Items.Clone() as ArrayOfCheckDigitItemVariable;
            }
            else
            {
                setting.Items = null;
            }

            return setting;
        }
    }
    #endregion
    
    #region AlignmentJoinSettings

    /// <summary>アライメント結合条件設定</summary>
    [Serializable()]
    public class AlignmentJoinSettings : MLDataBase
    {
        /// <summary>有効化フラグ</summary>
        private bool m_bIsEnabled;

        /// <summary>有効化フラグ</summary>
        public bool IsEnabled
        {
            get { return m_bIsEnabled; }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>スペースパックフラグ</summary>
        private bool m_bIsSpacePack;

        /// <summary>スペースパックフラグ</summary>
        public bool IsSpacePack
        {
            get { return m_bIsSpacePack; }
            set
            {
                if (value != m_bIsSpacePack)
                {
                    m_bIsSpacePack = value;
                    NotifyPropertyChanged("IsSpacePack");
                }
            }
        }

        /// <summary>アライメント</summary>
        private EnumJoinAlignment m_eAlignment;

        /// <summary>アライメント</summary>
        public EnumJoinAlignment Alignment
        {
            get { return m_eAlignment; }
            set
            {
                if (value != m_eAlignment)
                {
                    m_eAlignment = value;
                    NotifyPropertyChanged("Alignment");
                }
            }
        }

        /// <summary>複製を作成する</summary>
        /// <returns>複製</returns>
        public override object Clone()
        {
            // Only the three plain values are held, so a new instance with those values copied
            // through the setters is a complete copy.
            return new AlignmentJoinSettings()
            {
                IsEnabled = this.IsEnabled,
                IsSpacePack = this.IsSpacePack,
                Alignment = this.Alignment
            };
        }
    }
    #endregion
    
    #region CrossCheckSettings

    /// <summary>
    /// Cross-check options: an enable flag, a conversion position (default 1) and a character count
    /// (default 0), a compare variable, and the runtime-only IsChangedExecuted flag.
    /// </summary>
    [Serializable()]
    public class CrossCheckSettings : MLDataBase
    {


        /// <summary>有効化フラグ</summary>
        private bool m_bIsEnabled;

        /// <summary>変換文字位置</summary>
        private int m_nConvertPos = 1;

        /// <summary>変換文字数</summary>
        private int m_nConvertChar;

        /// <summary>比較変数</summary>
        private VariableNumber m_oCompareVariable = new VariableNumber();


        // クロスチェック印刷時に　使用する印字中フラグ変更処理を起動している時にtrue

        /// <summary>一時的使用クロスチェック整合更新処理起動中フラグ変更処理起動済みフラグ</summary>
        private bool m_bIsChangedExecuted;

        /// <summary>有効化フラグ</summary>
        public bool IsEnabled
        {
            get { return m_bIsEnabled; }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>変換文字位置</summary>
        public int ConvertPos
        {
            get { return m_nConvertPos; }
            set
            {
                if (value != m_nConvertPos)
                {
                    m_nConvertPos = value;
                    NotifyPropertyChanged("ConvertPos");
                }
            }
        }

        /// <summary>変換文字数</summary>
        public int ConvertChar
        {
            get { return m_nConvertChar; }
            set
            {
                if (value != m_nConvertChar)
                {
                    m_nConvertChar = value;
                    NotifyPropertyChanged("ConvertChar");
                }
            }
        }

        /// <summary>比較変数</summary>
        public VariableNumber CompareVariable
        {
            get { return m_oCompareVariable; }
            set
            {
                if (value != m_oCompareVariable)
                {
                    m_oCompareVariable = value;
                    NotifyPropertyChanged("CompareVariable");
                }
            }
        }


        /// <summary>一時的使用クロスチェック整合更新処理起動中フラグ変更処理起動済みフラグ</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsChangedExecuted
        {
            // XmlIgnore keeps this runtime flag out of saved settings, so a deserialized instance
            // starts with it false.
            get { return m_bIsChangedExecuted; }
            set
            {
                if (value != m_bIsChangedExecuted)
                {
                    m_bIsChangedExecuted = value;
                    NotifyPropertyChanged("IsChangedExecuted");
                }
            }
        }





        /// <summary>複製の作成</summary>
        public override object Clone()
        {
            // IsChangedExecuted is not copied, so a clone starts with it false. CompareVariable is
            // cloned below, with null kept as null instead of the fresh VariableNumber the new
            // instance holds.
            CrossCheckSettings crossCheckSettings = new CrossCheckSettings
            {
                IsEnabled = this.IsEnabled,
                ConvertChar = this.ConvertChar,
                ConvertPos = this.ConvertPos,
            };

            if (this.CompareVariable != null)
            {
                crossCheckSettings.CompareVariable = this.CompareVariable.Clone() as VariableNumber;
            }
            else
            {
                crossCheckSettings.CompareVariable = null;
            }
            return crossCheckSettings;
        }
    }
    #endregion
}
