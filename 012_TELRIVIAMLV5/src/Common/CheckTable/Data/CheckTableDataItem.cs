using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// チェックテーブルの1項目(値・範囲・条件)
    ///   範囲が空なら値との一致、範囲があれば値から範囲までに入るかを、条件(一致・不一致)で判定する。
    /// </summary>
    [Serializable()]
    public class CheckTableDataItem : MLDataBase
    {
        private class Const
        {
            /// <summary>
            /// 値・範囲の最大バイト数(判定する可変データの最大長)
            /// </summary>
            public const int MaxByteLength = 30000;
        }

        private string m_sValue = string.Empty;
        private string m_sRange = string.Empty;
        private EnumCheckTableCondition m_eCondition = EnumCheckTableCondition.Equal;

        /// <summary>値</summary>
        public string Value
        {
            get { return m_sValue; }
            set { if (value != m_sValue) { m_sValue = value; NotifyPropertyChanged("Value"); } }
        }

        /// <summary>範囲(範囲の上限。空なら値との一致)</summary>
        public string Range
        {
            get { return m_sRange; }
            set { if (value != m_sRange) { m_sRange = value; NotifyPropertyChanged("Range"); } }
        }

        /// <summary>条件</summary>
        public EnumCheckTableCondition Condition
        {
            get { return m_eCondition; }
            set { if (value != m_eCondition) { m_eCondition = value; NotifyPropertyChanged("Condition"); } }
        }

        /// <summary>
        /// 値・範囲の最大バイト数
        /// </summary>
        public static int GetMaxByteLength()
        {
            return Const.MaxByteLength;
        }

        /// <summary>
        /// 複製
        /// </summary>
        public override object Clone()
        {
            return new CheckTableDataItem() { m_sValue = m_sValue, m_sRange = m_sRange, m_eCondition = m_eCondition };
        }
    }
}
