namespace TELRIVIA.MLV5.Common.App.Data.Option
{
    /// <summary>
    /// 日時変換の設定。Option pages of the print programs hold it and the option dialog's date
    /// conversion page takes it as its DataContext.
    /// </summary>
    public class DateConvertSettings : MLDataBase
    {
        private EnumDateConvertType m_eDateConvertType = EnumDateConvertType.None;

        /// <summary>日時変換種類。None (no conversion) until set.</summary>
        public EnumDateConvertType DateConvertType
        {
            get { return m_eDateConvertType; }
            set
            {
                if (m_eDateConvertType != value)
                {
                    m_eDateConvertType = value;
                    NotifyPropertyChanged(nameof(DateConvertType));
                }
            }
        }

        /// <summary>The copy has no listeners, so the field is copied without a change notice.</summary>
        public override object Clone()
        {
            return new DateConvertSettings { m_eDateConvertType = this.m_eDateConvertType };
        }
    }
}
