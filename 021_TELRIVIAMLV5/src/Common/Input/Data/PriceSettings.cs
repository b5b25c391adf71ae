/*
 * Holds the formatting settings for a price input: tax-inclusive calculation, zero or space
 * padding, a currency symbol prefix, decimal point style and alignment. The tax and symbol
 * settings are nested objects created with each instance; the rest are plain values. Every setter
 * raises NotifyPropertyChanged only when the value changes. Clone deep-copies the nested objects,
 * so the original and the copy can be edited independently.
 */
using System;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 単価用の入力設定情報を格納するデータクラスです。
    /// </summary>
	[Serializable]
    public class PriceSettings : MLDataBase
    {
		public PriceSettings()
            : base()
        {
        }

        /// <summary>
        /// Created for each instance, so the nested tax settings can be read without a null check
        /// unless someone assigns null explicitly.
        /// </summary>
        private TaxEditSettings m_oTaxEditSettings = new TaxEditSettings();

        /// <summary>
        /// 税込み計算
        /// </summary>
        public TaxEditSettings TaxEditSettings
        {
            get { return m_oTaxEditSettings; }
            set
            {
                if (value != m_oTaxEditSettings)
                {
                    m_oTaxEditSettings = value;
                    NotifyPropertyChanged("TaxEditSettings");
                }
            }
        }

        /// <summary>
        /// ZeroFilling and SpaceFilling are separate flags, and this class does not stop both from
        /// being true at once.
        /// </summary>
        private Boolean m_bZeroFilling;

        /// <summary>
        /// 0埋め
        /// </summary>
		public Boolean ZeroFilling
		{
			get { return m_bZeroFilling; }
			set
			{
                if (value != m_bZeroFilling)
                {
                    m_bZeroFilling = value;
                    NotifyPropertyChanged("ZeroFilling");
                }
			}
		}

		private Boolean m_bSpaceFilling;

        /// <summary>
        /// スペース埋め
        /// </summary>
		public Boolean SpaceFilling
		{
			get { return m_bSpaceFilling; }
			set
			{
                if (value != m_bSpaceFilling)
                {
                    m_bSpaceFilling = value;
                    NotifyPropertyChanged("SpaceFilling");
                }
			}
		}

        /// <summary>
        /// Starts with a fresh symbol setting, whose own default symbol applies until it is
        /// changed.
        /// </summary>
        private PriceSymbolSettings m_oPriceSymbolSettings = new PriceSymbolSettings();

        /// <summary>
        /// 接頭記号情報
        /// </summary>
        public PriceSymbolSettings PriceSymbolSettings
        {
            get { return m_oPriceSymbolSettings; }
            set
            {
                if (value != m_oPriceSymbolSettings)
                {
                    m_oPriceSymbolSettings = value;
                    NotifyPropertyChanged("PriceSymbolSettings");
                }
            }
        }

        private EnumCommaEdit m_eCommaEdit;

        /// <summary>
        /// 小数点表示方式
        /// </summary>
		public EnumCommaEdit CommaEdit
		{
			get { return m_eCommaEdit; }
			set
			{
                if (value != m_eCommaEdit)
                {
                    m_eCommaEdit = value;
                    NotifyPropertyChanged("CommaEdit");
                }
			}
		}

        private EnumAlignmentEdit m_eAlignment;

        /// <summary>
        /// 配置
        /// </summary>
        public EnumAlignmentEdit Alignment
        {
            get { return m_eAlignment; }
            set
            {
                if (value != m_eAlignment)
                {
                    m_eAlignment = value;
                    NotifyPropertyChanged("Alignment");
                }
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // Value settings are copied first. Each nested object is then cloned through its own
            // Clone, and a null nested object stays null in the copy instead of being replaced by
            // a new default.
            PriceSettings oClone = new PriceSettings()
            {
                ZeroFilling = this.ZeroFilling,
                SpaceFilling = this.SpaceFilling,
                CommaEdit = this.CommaEdit,
                Alignment = this.Alignment
            };

            if (this.TaxEditSettings != null)
            {
                oClone.TaxEditSettings = this.TaxEditSettings.Clone() as TaxEditSettings;
            }
            else
            {
                oClone.TaxEditSettings = null;
            }

            if (this.PriceSymbolSettings != null)
            {
                // PriceSymbolSettings.Clone copies the enabled flag, the symbol type, the symbol
                // text and the zero-to-empty flag.
                oClone.PriceSymbolSettings = this.PriceSymbolSettings.Clone() as PriceSymbolSettings;
            }
            else
            {
                oClone.PriceSymbolSettings = null;
            }

            return oClone;
        }
    }
}
