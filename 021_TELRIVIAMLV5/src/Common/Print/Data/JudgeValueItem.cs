/*
 * One judge value of a sequence, prepared for editing. It holds the value to save, its position in
 * the variable's judge value list, and a copy of the judge value's Values array.
 * ArrayOfJudgeValueItem creates these items in order and uses Index to write Value back.
 */
namespace TELRIVIA.MLV5.Common.Print.Data
{
    using System;
    using System.Xml.Serialization;
    using TELRIVIA.MLV5.Common.Variable.Data;

    public class JudgeValueItem : MLDataBase
    {
        private string m_sValue = string.Empty;

        /// <summary>
        /// Position in the source ArrayOfJudgeValue. SetSaveValue writes back to that slot, so it
        /// must stay in step with the source.
        /// </summary>
        private int m_nIndex;

        private string[] m_sJudgeValue = new string[3];

        public string Value
        {
            get
            {
                return this.m_sValue;
            }

            set
            {
                if (value != this.m_sValue)
                {
                    this.m_sValue = value;
                    this.NotifyPropertyChanged("Value");
                }
            }
        }

        public int Index
        {
            get
            {
                return this.m_nIndex;
            }

            set
            {
                if (value != this.m_nIndex)
                {
                    this.m_nIndex = value;
                    this.NotifyPropertyChanged("Index");
                }
            }
        }

        public string[] JudgeValue
        {
            get
            {
                return this.m_sJudgeValue;
            }

            set
            {
                if (value != this.m_sJudgeValue)
                {
                    this.m_sJudgeValue = value;
                    this.NotifyPropertyChanged("JudgeValue");
                }
            }
        }

        /// <summary>
        /// Copies Value and Index, then copies JudgeValue element by element into the new item's
        /// own three-slot array. Fields are set directly, so no notifications fire.
        /// </summary>
        public override object Clone()
        {
            JudgeValueItem o = new JudgeValueItem();

            o.m_sValue = this.Value;

            o.m_nIndex = this.Index;

            for (int i = 0; i < this.JudgeValue.Length; i++)
            {
                o.m_sJudgeValue[i] = this.JudgeValue[i];
            }

            return o;
        }

        /// <summary>
        /// bTemp selects the source: SaveValueTemp when true, SaveValue otherwise.
        /// CounterItem.Create reaches this with true. Values are copied element by element into the
        /// item's own array rather than sharing the source array.
        /// </summary>
        public static JudgeValueItem Create(int nIndex, JudgeValue oJudgeValue, bool bTemp = false)
        {
            JudgeValueItem o = new JudgeValueItem();

            if (!bTemp)
            {
                o.Value = oJudgeValue.SaveValue;
            }
            else
            {
                o.Value = oJudgeValue.SaveValueTemp;
            }

            o.Index = nIndex;

            for (int i = 0; i < oJudgeValue.Values.Length; i++)
            {
                o.m_sJudgeValue[i] = oJudgeValue.Values[i];
            }

            return o;
        }
    }
}
