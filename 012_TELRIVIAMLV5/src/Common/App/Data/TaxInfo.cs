using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 税率情報（共通設定のフォーマット設定税区分）
    /// </summary>
    [Serializable]
    public class TaxInfo : MLDataBase
    {
        private bool m_bIsEnabled;
        private string m_sCaption = string.Empty;
        /// <summary>
        /// The rate is in percent, so 10 means 10%. Decimal holds fractional rates such as 8.5
        /// exactly.
        /// </summary>
        private decimal m_nTaxRate;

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
                // Unlike ServerSettings, null is stored as given here, even though the field
                // starts empty.
                m_sCaption = value;
                base.NotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// 税率（%）
        /// </summary>
        public decimal TaxRate
        {
            get { return m_nTaxRate; }
            set
            {
                if (m_nTaxRate == value) return;
                m_nTaxRate = value;
                base.NotifyPropertyChanged("TaxRate");
            }
        }

        public override object Clone()
        {
            // Every member is a value type or an immutable string, so this copy is independent of
            // the original.
            return new TaxInfo { IsEnabled = m_bIsEnabled, Caption = m_sCaption, TaxRate = m_nTaxRate };
        }
    }
}
