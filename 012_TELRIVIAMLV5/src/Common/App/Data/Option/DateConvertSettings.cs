using System;

namespace TELRIVIA.MLV5.Common.App.Data.Option
{
    /// <summary>
    /// オプション：日付の置き換え（印字時に日付を基準日付・システム日付で置き換えるか）
    /// </summary>
    [Serializable]
    public class DateConvertSettings : MLDataBase
    {
        private EnumDateConvertType m_eDateConvertType = EnumDateConvertType.None;

        /// <summary>置き換えの種類</summary>
        public EnumDateConvertType DateConvertType
        {
            get { return m_eDateConvertType; }
            set
            {
                if (m_eDateConvertType != value)
                {
                    m_eDateConvertType = value;
                    NotifyPropertyChanged("DateConvertType");
                }
            }
        }

        public override object Clone()
        {
            // This is the only field to copy. The setter raises a notification on the new object
            // only when the value is not None.
            return new DateConvertSettings { DateConvertType = m_eDateConvertType };
        }
    }
}
