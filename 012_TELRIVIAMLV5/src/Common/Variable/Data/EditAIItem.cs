/*
 * Holds one AI data element: an AI-type variable for the AI setting, a mode that selects either a
 * fixed-value variable or an input variable as the content, and copies of the original AI and data
 * variables. Length adds the AI setting's length to that of whichever content variable the mode
 * selects. Create builds a new element from the application's AI settings, and Clone copies each
 * part. ArrayOfEditAIItem.SetVariableNumber reads the Org copies to decide which child numbers to
 * keep.
 */
using System;
using System.Windows.Forms.VisualStyles;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// AIデータ項目
    /// </summary>
    [Serializable()]
    public class EditAIItem : MLDataBase
    {
        /// <summary>
        /// AI設定情報
        /// </summary>
        private VariableItem m_oAISetting;

        /// <summary>
        /// AI値の種類
        /// </summary>
        private EnumAIValueType m_eValueType;

        /// <summary>
        /// 固定変数情報
        /// </summary>
        private VariableItem m_oFix = new VariableItem(EnumVariableType.Fix);

        /// <summary>
        /// 変数情報
        /// </summary>
        private VariableItem m_oVariable;

        /// <summary>
        /// 元AIデータ変数
        /// </summary>
        private VariableItem m_oOrgAIVariable;

        /// <summary>
        /// 元データ変数
        /// </summary>
        private VariableItem m_oOrgDataVariable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EditAIItem()
        {
        }

        /// <summary>
        /// AI設定情報
        /// </summary>
        public VariableItem AISetting
        {
            get { return m_oAISetting; }
            set
            {
                // The notification fires only when the value differs, so assigning the current
                // value raises no event. The other properties follow the same rule.
                if (value != m_oAISetting)
                {
                    m_oAISetting = value;
                    NotifyPropertyChanged("AISetting");
                }
            }
        }

        /// <summary>
        /// AI値の種類
        /// </summary>

        public EnumAIValueType ValueType
        {
            get { return m_eValueType; }
            set
            {
                if (value != m_eValueType)
                {
                    m_eValueType = value;
                    NotifyPropertyChanged("ValueType");
                }
            }
        }

        /// <summary>
        /// 固定変数情報
        /// </summary>
        public VariableItem Fix
        {
            get { return m_oFix; }
            set
            {
                if (value != m_oFix)
                {
                    m_oFix = value;
                    NotifyPropertyChanged("Fix");
                }
            }
        }

        /// <summary>
        /// 変数情報
        /// </summary>
        public VariableItem Variable
        {
            get { return m_oVariable; }
            set
            {
                if (value != m_oVariable)
                {
                    m_oVariable = value;
                    NotifyPropertyChanged("Variable");
                }
            }
        }

        /// <summary>
        /// 元AIデータ変数
        /// </summary>
        public VariableItem OrgAIVariable
        {
            get { return m_oOrgAIVariable; }
            set
            {
                if (value != m_oOrgAIVariable)
                {
                    m_oOrgAIVariable = value;
                    NotifyPropertyChanged("OrgAIVariable");
                }
            }
        }
        /// <summary>
        /// 元データ変数
        /// </summary>
        public VariableItem OrgDataVariable
        {
            get { return m_oOrgDataVariable; }
            set
            {
                if (value != m_oOrgDataVariable)
                {
                    m_oOrgDataVariable = value;
                    NotifyPropertyChanged("OrgDataVariable");
                }
            }
        }

        /// <summary>
        /// 桁数
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int Length
        {
            get
            {
                int nRet = 0;
                if (AISetting != null)
                {
                    nRet += AISetting.Length;
                }
                // Only the content variable for the current ValueType counts. For example,
                // AISetting 4 and Variable 20 with ValueType Variable give 24, while ValueType
                // Fixed with a null Fix gives 4.
                switch (ValueType)
                {
                    case EnumAIValueType.Fixed:
                        if (Fix != null)
                        {
                            nRet += Fix.Length;
                        }
                        break;
                    case EnumAIValueType.Variable:
                        if (Variable != null)
                        {
                            nRet += Variable.Length;
                        }
                        break;
                }
                return nRet;
            }
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製先オブジェクト</returns>
        public override object Clone()
        {
            // インスタンスを生成する。
            EditAIItem oClone = new EditAIItem()
            {
                ValueType = this.ValueType,
            };

            // 複製する。
            if (this.AISetting != null)
            {
                // Each part present in the source is replaced by its own Clone, and absent parts
                // stay null.
                oClone.AISetting = this.AISetting.Clone() as VariableItem;
            }
            else
            {
                oClone.AISetting = null;
            }

            // 複製する。
            if (this.Fix != null)
            {
                oClone.Fix = this.Fix.Clone() as VariableItem;
            }
            else
            {
                // Needed because a new EditAIItem starts with a default Fix object; without this,
                // a source with no Fix would yield a clone that has one.
                oClone.Fix = null;
            }

            // 複製する。
            if (this.Variable != null)
            {
                oClone.Variable = this.Variable.Clone() as VariableItem;
            }
            else
            {
                oClone.Variable = null;
            }

            // 複製する。
            if (this.OrgAIVariable != null)
            {
                oClone.OrgAIVariable = this.OrgAIVariable.Clone() as VariableItem;
            }
            else
            {
                oClone.OrgAIVariable = null;
            }

            // 複製する。
            if (this.OrgDataVariable != null)
            {
                oClone.OrgDataVariable = this.OrgDataVariable.Clone() as VariableItem;
            }
            else
            {
                oClone.OrgDataVariable = null;
            }

            return oClone;
        }

        /// <summary>
        /// AIデータを使用したAIデータ項目を生成する。
        /// </summary>
        /// <param name="oAIInfo">AIデータ</param>
        /// <returns>生成したAIデータ項目</returns>
        public static EditAIItem Create(TELRIVIA.MLV5.Common.App.Data.AIInfo oAIInfo)
        {
            if (oAIInfo == null)
            {
                return null;
            }

            // Looks up the AI setting by AINumber in the application's common settings. An unknown
            // number gives null, as does a null oAIInfo.
            TELRIVIA.MLV5.Common.App.Data.AISettingInfo oAISettingInfo = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oAIInfo.AINumber);
            if (oAISettingInfo == null)
            {
                return null;
            }

            // インスタンスを生成する。
            EditAIItem oClone = new EditAIItem();

            // 複製する。
            oClone.AISetting = new VariableItem(EnumVariableType.AI);
            oClone.AISetting.Name = oAISettingInfo.Class;
            // The format overrides below are written to the copy returned by Clone, and only when
            // oAIInfo supplies a non-empty value.
            oClone.AISetting.AISettingInfo = (TELRIVIA.MLV5.Common.App.Data.AISettingInfo)oAISettingInfo.Clone();
            if (!String.IsNullOrEmpty(oAIInfo.DisplayFormat))
            {
                oClone.AISetting.AISettingInfo.DisplayFormat = oAIInfo.DisplayFormat;
            }
            if (!String.IsNullOrEmpty(oAIInfo.CheckFormat))
            {
                oClone.AISetting.AISettingInfo.CheckFormat = oAIInfo.CheckFormat;
            }
            // The AI part takes AILength, while the input variable below takes MaxLength.
            oClone.AISetting.Length = oClone.AISetting.AISettingInfo.AILength;
            // New elements start in Variable mode with no fixed value, so their Length is AILength
            // plus MaxLength.
            oClone.ValueType = EnumAIValueType.Variable;
            oClone.Fix = null;

            oClone.Variable = new VariableItem(EnumVariableType.Input);
            oClone.Variable.Name = oAIInfo.AIDataName;
            oClone.Variable.Length = oClone.AISetting.AISettingInfo.MaxLength;//maxlenに合わせる
            oClone.Variable.IsNewChild = true;

            // With both Org copies null, the first pass of ArrayOfEditAIItem.SetVariableNumber
            // leaves this element's numbers untouched.
            oClone.OrgAIVariable = null;
            oClone.OrgDataVariable = null;

            return oClone;
        }
    }
}
