/*
 * Holds the product-level settings of a sequence number: the increment condition, the planned
 * print count, a linked variable number, the save method, the initial-value timing and a
 * JudgeValueSettings of condition values. Each property raises a change notice only when its value
 * changes. Clone returns a deep copy with the nested objects cloned.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 連番設定（商品設定）データクラス
    /// </summary>
    [Serializable]
    public class SequenceDetailSettings : MLDataBase
    {
        #region Fields
        private EnumIncrementsCondition m_eIncrementsCondition;
        /// <summary>
        /// New settings start with a print count of 1; the setter applies no range check.
        /// </summary>
        private int m_nPrintNumber = 1;
        /// <summary>
        /// Created up front, like the JudgeValueSettings below, so a new instance has non-null
        /// nested objects. Both can still be set to null through their setters.
        /// </summary>
        private VariableNumber m_oLinkVariable = new VariableNumber();
        private EnumSequenceSaveMethod m_eSaveMethod;
        private EnumSequenceInitialValueTiming m_eInitialValueTiming;
        /// <summary>
        /// A new JudgeValueSettings brings three default JudgeItem columns and an empty row list.
        /// </summary>
        private JudgeValueSettings m_oJudgeValueSettings = new JudgeValueSettings();
        #endregion

        #region Properties
        /// <summary>
        /// 増分値判定条件
        /// </summary>
        public EnumIncrementsCondition IncrementsCondition
        {
            get
            {
                return m_eIncrementsCondition;
            }
            set
            {
                if (value != m_eIncrementsCondition)
                {
                    m_eIncrementsCondition = value;
                    NotifyPropertyChanged("IncrementsCondition");
                }
            }
        }
        /// <summary>
        /// 印字予定枚数
        /// </summary>
        public int PrintNumber
        {
            get
            {
                return m_nPrintNumber;
            }
            set
            {
                if (value != m_nPrintNumber)
                {
                    m_nPrintNumber = value;
                    NotifyPropertyChanged("PrintNumber");
                }
            }
        }
        /// <summary>
        /// 連動参照変数
        /// </summary>
        public VariableNumber LinkVariable
        {
            get
            {
                return m_oLinkVariable;
            }
            set
            {
                if (value != m_oLinkVariable)
                {
                    m_oLinkVariable = value;
                    NotifyPropertyChanged("LinkVariable");
                }
            }
        }
        /// <summary>
        /// 保存方法
        /// </summary>
        public EnumSequenceSaveMethod SaveMethod
        {
            get
            {
                return m_eSaveMethod;
            }
            set
            {
                if (value != m_eSaveMethod)
                {
                    m_eSaveMethod = value;
                    NotifyPropertyChanged("SaveMethod");
                }
            }
        }
        /// <summary>
        /// 初期値設定タイミング
        /// </summary>
        public EnumSequenceInitialValueTiming InitialValueTiming
        {
            get
            {
                return m_eInitialValueTiming;
            }
            set
            {
                if (value != m_eInitialValueTiming)
                {
                    m_eInitialValueTiming = value;
                    NotifyPropertyChanged("InitialValueTiming");
                }
            }
        }

        /// <summary>
        ///     条件値
        /// </summary>
        public JudgeValueSettings JudgeValueSettings
        {
            get
            {
                return m_oJudgeValueSettings;
            }
            set
            {
                if (value != m_oJudgeValueSettings)
                {
                    m_oJudgeValueSettings = value;
                    NotifyPropertyChanged("JudgeValueSettings");
                }
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Enum and numeric settings are copied through the initializer. The two nested objects
            // are cloned below so the copy can be edited on its own.
            SequenceDetailSettings oClone = new SequenceDetailSettings()
            {
                IncrementsCondition = this.IncrementsCondition,
                InitialValueTiming = this.InitialValueTiming,
                PrintNumber = this.PrintNumber,
                SaveMethod = this.SaveMethod
            };

            if (this.LinkVariable != null)
            {
                // A null LinkVariable stays null in the copy instead of keeping the fresh
                // VariableNumber the constructor created.
                oClone.LinkVariable = this.LinkVariable.Clone() as VariableNumber;
            }
            else
            {
                oClone.LinkVariable = null;
            }

            if (this.JudgeValueSettings != null)
            {
                // JudgeValueSettings.Clone clones its columns and rows in turn, so the copied
                // condition table shares no objects with this one.
                oClone.JudgeValueSettings = this.JudgeValueSettings.Clone() as JudgeValueSettings;
            }
            else
            {
                // Replaces the JudgeValueSettings the constructor created, so a null source stays
                // null.
                oClone.JudgeValueSettings = null;
            }

            return oClone;
        }
        #endregion
    }
}
