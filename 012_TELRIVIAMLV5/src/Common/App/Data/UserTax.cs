namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ユーザー定義の税率（保守・設定で 20 件まで登録する）
    /// </summary>
    public class UserTax : MLDataBase
    {
        private bool m_bIsEnabled;
        private string m_sCaption = string.Empty;
        /// <summary>
        /// The rate is in percent, and decimal keeps fractional rates such as 8.5 exact.
        /// </summary>
        private decimal m_nRate;
        private bool m_bIsPrintTaxSet;

        /// <summary>
        /// 有効か
        /// </summary>
        public bool IsEnabled
        {
            get { return m_bIsEnabled; }
            set
            {
                if (m_bIsEnabled == value) return;
                m_bIsEnabled = value;
                base.NotifyPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Caption
        {
            get { return m_sCaption; }
            set
            {
                if (m_sCaption == value) return;
                // Null is stored as given here, even though the field starts as an empty string.
                m_sCaption = value;
                base.NotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// 税率（%）
        /// </summary>
        public decimal Rate
        {
            get { return m_nRate; }
            set
            {
                if (m_nRate == value) return;
                m_nRate = value;
                base.NotifyPropertyChanged("Rate");
            }
        }

        /// <summary>
        /// 印字の税設定か（保守・設定の税率一覧が先頭の 2 件にだけ表示し、編集させる）
        /// </summary>
        public bool IsPrintTaxSet
        {
            get { return m_bIsPrintTaxSet; }
            set
            {
                if (m_bIsPrintTaxSet == value) return;
                m_bIsPrintTaxSet = value;
                base.NotifyPropertyChanged("IsPrintTaxSet");
            }
        }

        public override object Clone()
        {
            // IsPrintTaxSet is copied too, so a clone of one of the first two entries keeps its
            // print-tax role.
            return new UserTax { IsEnabled = m_bIsEnabled, Caption = m_sCaption, Rate = m_nRate, IsPrintTaxSet = m_bIsPrintTaxSet };
        }
    }
}
