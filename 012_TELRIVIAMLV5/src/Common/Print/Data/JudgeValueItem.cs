/*
 * Holds one judge value for printing: a single Value string, an Index, and a three-slot string
 * array. Each is exposed through a property whose setter calls NotifyPropertyChanged only when the
 * new value differs. Create fills an instance from a Variable.Data.JudgeValue, choosing SaveValue
 * or SaveValueTemp, and Clone produces a copy with its own array.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// 判定値情報の基本データクラス.
    /// </summary>
    public class JudgeValueItem : MLDataBase
    {
        #region 非表示メンバ変数

        /// <summary>
        /// 判定値.
        /// </summary>
        private string m_sValue = string.Empty;

        /// <summary>
        /// 判定値エリア.
        /// </summary>
        private int m_nIndex;

        /// <summary>
        /// 判定値.[0] = No, [1] = Count, [2] = Open/Close.
        /// </summary>
        private string[] m_sJudgeValue = new string[3];

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JudgeValueItem()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 判定値.
        /// </summary>
        public string Value
        {
            get { return m_sValue; }
            set
            {
                if (value != m_sValue)
                {
                    m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// 判定値エリア.
        /// </summary>
        public int Index
        {
            get { return m_nIndex; }
            set
            {
                if (value != m_nIndex)
                {
                    m_nIndex = value;
                    NotifyPropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// 判定値.[0] = No, [1] = Count, [2] = Open/Close.
        /// </summary>
        public string[] JudgeValue
        {
            get { return m_sJudgeValue; }
            set
            {
                // The comparison is by reference, so assigning a different array with identical
                // contents still replaces the field and notifies.
                if (value != m_sJudgeValue)
                {
                    m_sJudgeValue = value;
                    NotifyPropertyChanged("JudgeValue");
                }
            }
        }


        #endregion
        public override object Clone()
        {
            JudgeValueItem oClonedItem = new JudgeValueItem();
            // Fields are written directly, so the clone raises no change notifications while it is
            // being filled.
            oClonedItem.m_sValue = this.Value;
            oClonedItem.m_nIndex = this.Index;

            // Elements are copied into the clone's own array rather than sharing the reference, so
            // later edits to one item's slots do not show in the other.
            for (int i = 0; i < JudgeValue.Length; i++)
            {
                oClonedItem.m_sJudgeValue[i] = JudgeValue[i];
            }
            return oClonedItem;
        }

        public static JudgeValueItem Create(int nIndex, MLV5.Common.Variable.Data.JudgeValue oJudgeValue, bool bTemp = false)
        {
            JudgeValueItem oJudgeValueItem = new JudgeValueItem();
            // bTemp selects the source: false, the default, takes SaveValue and true takes
            // SaveValueTemp.
            if (!bTemp)
            {
                oJudgeValueItem.Value = oJudgeValue.SaveValue;
            }
            else
            {
                oJudgeValueItem.Value = oJudgeValue.SaveValueTemp;
            }
            
            oJudgeValueItem.Index = nIndex;
            // Copies Values element by element into the three-slot array; if Values is shorter
            // than three, the remaining slots keep null.
            for (int i = 0; i < oJudgeValue.Values.Length; i++)
            {
                oJudgeValueItem.m_sJudgeValue[i] = oJudgeValue.Values[i];
            }

            return oJudgeValueItem;
        }
    }
}
