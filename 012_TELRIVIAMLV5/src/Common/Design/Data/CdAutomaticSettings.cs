/*
 * Holds the settings for generating a check digit automatically and ties them to a set of named
 * presets. Six values define a check digit scheme: creation kind, modulus, complement flag,
 * replacement rule, weight text and repeat flag. Choosing a preset through CheckDigitType copies
 * that preset's values into the six properties. Reading CheckDigitType works the other way and
 * compares the current values with the static preset table, falling back to CUSTOM when none
 * matches. Each setter raises a change notification only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 自動生成設定情報クラス
    /// </summary>
    [Serializable]
    public class CdAutomaticSettings : MLDataBase
    {
        #region ローカル変数

        /// <summary>作成区分</summary>
        private EnumAddType m_eAddType = EnumAddType.Batch;

        /// <summary>法数</summary>
        private int m_nModulus = 10;

        /// <summary>補数有無</summary>
        private bool m_bIsComplement = true;

        /// <summary>置換指定</summary>
        private EnumReplace m_eReplace;

        /// <summary>ウエイト</summary>
        private string m_nWeight = "13";

        /// <summary>繰り返し有無</summary>
        private bool m_bIsRepeat = true;

        #endregion ローカル変数

        #region プロパティ

        /// <summary>
        /// 作成区分 プロパティ
        /// </summary>
        public EnumAddType AddType
        {
            get { return this.m_eAddType; }
            set
            {
                // The notification is skipped for an unchanged value, so when the CheckDigitType
                // setter re-applies a value the instance already holds, no event is raised for it.
                if (value != this.m_eAddType)
                {
                    this.m_eAddType = value;
                    this.NotifyPropertyChanged("AddType");
                }
            }
        }

        /// <summary>
        /// 法数 プロパティ
        /// </summary>
        public int Modulus
        {
            get { return this.m_nModulus; }
            set
            {
                if (value != this.m_nModulus)
                {
                    this.m_nModulus = value;
                    this.NotifyPropertyChanged("Modulus");
                }
            }
        }

        /// <summary>
        /// 補数有無 プロパティ
        /// </summary>
        public bool IsComplement
        {
            get { return this.m_bIsComplement; }
            set
            {
                if (value != this.m_bIsComplement)
                {
                    this.m_bIsComplement = value;
                    this.NotifyPropertyChanged("IsComplement");
                }
            }
        }

        /// <summary>
        /// 置換指定 プロパティ
        /// </summary>
        public EnumReplace Replace
        {
            get { return this.m_eReplace; }
            set
            {
                if (value != this.m_eReplace)
                {
                    this.m_eReplace = value;
                    this.NotifyPropertyChanged("Replace");
                }
            }
        }

        /// <summary>
        /// ウェート プロパティ
        /// </summary>
        public string Weight
        {
            // The weight is kept as text and compared with string ==, which is ordinal. A weight
            // that differs from a preset's text only in spacing or leading zeros therefore makes
            // CheckDigitType report CUSTOM.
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

        /// <summary>
        /// 繰り返し有無 プロパティ
        /// </summary>
        public bool IsRepeat
        {
            get { return this.m_bIsRepeat; }
            set
            {
                if (value != this.m_bIsRepeat)
                {
                    this.m_bIsRepeat = value;
                    this.NotifyPropertyChanged("IsRepeat");
                }
            }
        }

        /// <summary>
        /// Definition of check digit 
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EnumCheckDigitType CheckDigitType
        {
            // The reported type is derived on every read, so it can differ from the stored
            // m_eCheckDigitType. The property is XmlIgnore, so only the six values travel through
            // XML, and the type is worked out again from them.
            get
            {
                // With CUSTOM stored, any preset whose six values all match is reported.
                // JAN_EAN_MOD10 and UPC_E_MOD10 hold identical values, so values set to
                // Batch/10/true/TenAndElevenToZero/"13"/true match both, and whichever
                // FirstOrDefault meets first is returned.
                if (m_eCheckDigitType == EnumCheckDigitType.CUSTOM)
                {
                    KeyValuePair<EnumCheckDigitType, CdAutomaticSettings> oPair =
                        m_oDefaultValues.FirstOrDefault(
                            n => n.Value.AddType == this.AddType
                            && n.Value.Modulus == this.Modulus
                            && n.Value.IsComplement == this.IsComplement
                            && n.Value.Replace == this.Replace
                            && n.Value.Weight == this.Weight
                            && n.Value.IsRepeat == this.IsRepeat);
                    // When nothing matches, FirstOrDefault returns a default pair whose Value is
                    // null, so the null check means "no preset found".
                    if (oPair.Value != null)
                    {
                        return oPair.Key;
                    }
                    else
                    {
                        return EnumCheckDigitType.CUSTOM;
                    }
                }
                else
                {
                    // With a preset stored, only that preset may match. Example: stored
                    // JAN_EAN_MOD11, then Modulus changed from 11 to 10. The values now equal the
                    // JAN_EAN_MOD10 preset, yet the key test fails, so CUSTOM is returned.
                    KeyValuePair<EnumCheckDigitType, CdAutomaticSettings> oPair =
                        m_oDefaultValues.FirstOrDefault(
                            n => n.Key == m_eCheckDigitType
                            && n.Value.AddType == this.AddType
                            && n.Value.Modulus == this.Modulus
                            && n.Value.IsComplement == this.IsComplement
                            && n.Value.Replace == this.Replace
                            && n.Value.Weight == this.Weight
                            && n.Value.IsRepeat == this.IsRepeat);
                    if (oPair.Value != null)
                    {
                        return oPair.Key;
                    }
                    else
                    {
                        return EnumCheckDigitType.CUSTOM;
                    }
                }
            }
            set
            {
                // The change test uses the stored field, not the derived getter value. Listeners
                // hear CheckDigitType first and then each preset value that differs, through the
                // normal property setters.
                if (value != m_eCheckDigitType)
                {
                    m_eCheckDigitType = value;
                    this.NotifyPropertyChanged("CheckDigitType");
                    // CUSTOM is not a key in the table, so selecting it keeps the current six
                    // values unchanged and only records the type.
                    if (m_oDefaultValues.ContainsKey(value))
                    {
                        this.AddType = m_oDefaultValues[value].AddType;
                        this.Modulus = m_oDefaultValues[value].Modulus;
                        this.IsComplement = m_oDefaultValues[value].IsComplement;
                        this.Replace = m_oDefaultValues[value].Replace;
                        this.Weight = m_oDefaultValues[value].Weight;
                        this.IsRepeat = m_oDefaultValues[value].IsRepeat;
                    }
                }
            }
        }

        /// <summary>
        /// Definition of check digit 
        /// </summary>
        private EnumCheckDigitType m_eCheckDigitType = EnumCheckDigitType.JAN_EAN_MOD10;

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// Preset table shared by all instances and read by both CheckDigitType accessors. Each
        /// entry is a full instance built through the property setters. The numbers are taken as
        /// given, and adding a scheme here makes it selectable and recognisable without further
        /// code.
        /// </summary>
        private static readonly Dictionary<EnumCheckDigitType, CdAutomaticSettings> m_oDefaultValues = new Dictionary<EnumCheckDigitType, CdAutomaticSettings>
        {
            {EnumCheckDigitType.JAN_EAN_MOD10, new CdAutomaticSettings{
                AddType = EnumAddType.Batch,
                Modulus = 10,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = "13",
                IsRepeat = true
            }},
            {EnumCheckDigitType.JAN_EAN_MOD11, new CdAutomaticSettings{
                AddType = EnumAddType.Batch,
                Modulus = 11,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = "13",
                IsRepeat = true
            }},
            {EnumCheckDigitType.UPC_E_MOD10, new CdAutomaticSettings{
                AddType = EnumAddType.Batch,
                Modulus = 10,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = "13",
                IsRepeat = true
            }},
            {EnumCheckDigitType.CODABAR_NW7_MOD16, new CdAutomaticSettings{
                AddType = EnumAddType.Batch,
                Modulus = 16,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = "1",
                IsRepeat = true
            }},
            {EnumCheckDigitType.CODABAR_NW7_7DR, new CdAutomaticSettings{
                AddType = EnumAddType.Numeric,
                Modulus = 7,
                IsComplement = false,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = String.Empty,
                IsRepeat = false
            }},
            {EnumCheckDigitType.CODABAR_NW7_7DSR, new CdAutomaticSettings{
                AddType = EnumAddType.Numeric,
                Modulus = 7,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = String.Empty,
                IsRepeat = false
            }},
            {EnumCheckDigitType.CODABAR_NW7_9DR, new CdAutomaticSettings{
                AddType = EnumAddType.Numeric,
                Modulus = 9,
                IsComplement = false,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = String.Empty,
                IsRepeat = false
            }},
            {EnumCheckDigitType.CODABAR_NW7_9DSR, new CdAutomaticSettings{
                AddType = EnumAddType.Numeric,
                Modulus = 9,
                IsComplement = true,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = String.Empty,
                IsRepeat = false
            }},
            {EnumCheckDigitType.CODE39_MOD43, new CdAutomaticSettings{
                AddType = EnumAddType.Batch,
                Modulus = 43,
                IsComplement = false,
                Replace = EnumReplace.TenAndElevenToZero,
                Weight = "1",
                IsRepeat = true
            }},
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CdAutomaticSettings()
        {
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// DeepCopy用のメソッド
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Fields are written directly, so the copy raises no notifications. CheckDigitType is
            // copied through its getter, so the clone stores the derived type: an instance whose
            // values no longer match its stored preset is cloned as CUSTOM.
            return new CdAutomaticSettings()
            {
                m_eAddType = this.AddType,
                m_nModulus = this.Modulus,
                m_bIsComplement = this.IsComplement,
                m_eReplace = this.Replace,
                m_nWeight = this.Weight,
                m_bIsRepeat = this.IsRepeat,
                m_eCheckDigitType = this.CheckDigitType
            };
        }
        #endregion メソッド

    }
}
