using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 印刷時の消費税率の指定（画面で選んだ印刷用税率の番号と、コマンドライン引数の税率）。
    /// 選んだ番号は MaintenanceSettings.PrintTaxes の1から始まる番号。
    /// </summary>
    public class PrintTaxRateSettings : MLDataBase
    {
        /// <summary>
        /// Both numbers are 1-based, so the default 1 is the first entry of
        /// MaintenanceSettings.PrintTaxes.
        /// </summary>
        private int m_nSelectedUserTaxRate1Number = 1;
        private int m_nSelectedUserTaxRate2Number = 1;
        private bool m_bIsEnableArgumentTaxRate;
        /// <summary>
        /// This is a percentage: 10 means 10%, not 0.1. Decimal keeps values such as 8 or 10 exact.
        /// </summary>
        private decimal m_nArgumentTaxRate;

        /// <summary>印刷消費税率指定1で選んだ税率の番号</summary>
        public int SelectedUserTaxRate1Number
        {
            get { return m_nSelectedUserTaxRate1Number; }
            set { if (m_nSelectedUserTaxRate1Number != value) { m_nSelectedUserTaxRate1Number = value; NotifyPropertyChanged("SelectedUserTaxRate1Number"); } }
        }

        /// <summary>印刷消費税率指定2で選んだ税率の番号</summary>
        public int SelectedUserTaxRate2Number
        {
            get { return m_nSelectedUserTaxRate2Number; }
            set { if (m_nSelectedUserTaxRate2Number != value) { m_nSelectedUserTaxRate2Number = value; NotifyPropertyChanged("SelectedUserTaxRate2Number"); } }
        }

        /// <summary>コマンドライン引数（/z）の税率を使うか</summary>
        public bool IsEnableArgumentTaxRate
        {
            get { return m_bIsEnableArgumentTaxRate; }
            set { if (m_bIsEnableArgumentTaxRate != value) { m_bIsEnableArgumentTaxRate = value; NotifyPropertyChanged("IsEnableArgumentTaxRate"); } }
        }

        /// <summary>コマンドライン引数（/z）の税率（%）</summary>
        public decimal ArgumentTaxRate
        {
            get { return m_nArgumentTaxRate; }
            set { if (m_nArgumentTaxRate != value) { m_nArgumentTaxRate = value; NotifyPropertyChanged("ArgumentTaxRate"); } }
        }

        public override object Clone()
        {
            // The copy goes through the setters, so values equal to the defaults (1, 1, false, 0)
            // raise no notification on the new object.
            return new PrintTaxRateSettings
            {
                SelectedUserTaxRate1Number = this.SelectedUserTaxRate1Number,
                SelectedUserTaxRate2Number = this.SelectedUserTaxRate2Number,
                IsEnableArgumentTaxRate = this.IsEnableArgumentTaxRate,
                ArgumentTaxRate = this.ArgumentTaxRate
            };
        }
    }
}
