/*
 * Holds the tax-editing options applied to a price: whether the feature is on, the tax type, the
 * rounding mode and position, the fixed-amount flag, the selection type and number used to switch
 * tax rates, a variable number and reference, and the rate itself. Every setter stores the value
 * and raises a change notification only when the incoming value differs from the current one.
 * TaxRate also truncates its value to one decimal place. Clone copies each option into a new
 * instance through these setters.
 */
using System;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;


namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable]
	public class TaxEditSettings : MLDataBase
	{
		private bool m_bIsEnabled;
		private EnumTaxType m_eType;
		private EnumTaxRoundType m_eRoundType;
		/// <summary>
		/// Rounding position defaults to one decimal place; the other enums start at their default
		/// (zero) values and the variable reference starts as null.
		/// </summary>
		private EnumTaxRoundPoint m_eRoundPoint = EnumTaxRoundPoint.OnePlaceOfDecimals;
		private bool m_bIsFixed;
		private EnumTaxSelectionType m_eTaxSelectionType;
		private int m_nTaxSelectionNumber;
		private decimal m_nTaxRate;
		private VariableNumber m_nTaxVariableSelectionNumber;
		private EnumVariableReference? m_eTaxVariableReference;

		/// <summary>
		/// 機能を有効にする
		/// </summary>
		public bool IsEnabled
		{ get { return m_bIsEnabled; } set { if (value != m_bIsEnabled) { m_bIsEnabled = value; NotifyPropertyChanged("IsEnabled"); } } }

		/// <summary>
		/// 種別
		/// </summary>
		public EnumTaxType Type
		{ get { return m_eType; } set { if (value != m_eType) { m_eType = value; NotifyPropertyChanged("Type"); } } }

		/// <summary>
		/// 端数処理
		/// </summary>
		public EnumTaxRoundType RoundType
		{ get { return m_eRoundType; } set { if (value != m_eRoundType) { m_eRoundType = value; NotifyPropertyChanged("RoundType"); } } }

		/// <summary>
		/// 端数処理位置
		/// </summary>
		public EnumTaxRoundPoint RoundPoint
		{ get { return m_eRoundPoint; } set { if (value != m_eRoundPoint) { m_eRoundPoint = value; NotifyPropertyChanged("RoundPoint"); } } }

		/// <summary>
		/// 外税額を固定にする
		/// </summary>
		public bool IsFixed
		{ get { return m_bIsFixed; } set { if (value != m_bIsFixed) { m_bIsFixed = value; NotifyPropertyChanged("IsFixed"); } } }

		/// <summary>
		/// 税率切替条件
		/// </summary>
		public EnumTaxSelectionType TaxSelectionType
		{ get { return m_eTaxSelectionType; } set { if (value != m_eTaxSelectionType) { m_eTaxSelectionType = value; NotifyPropertyChanged("TaxSelectionType"); } } }

		/// <summary>
		/// 税率切替用番号
		/// </summary>
		/// <remarks>
		/// <para>1～3, 901～903, 999</para>
		/// </remarks>
		public int TaxSelectionNumber
		{ get { return m_nTaxSelectionNumber; } set { if (value != m_nTaxSelectionNumber) { m_nTaxSelectionNumber = value; NotifyPropertyChanged("TaxSelectionNumber"); } } }

		/// <summary>
		/// 税率
		/// </summary>
		public decimal TaxRate
		{
			get
			{
				return m_nTaxRate;
			}
			set
			{
				// The equality check uses the raw incoming value before truncation, so assigning
				// 8.34 while 8.3 is stored still passes, stores 8.3 again and raises the
				// notification.
				if (value != m_nTaxRate)
				{
					// Truncation is toward zero for both signs: 8.37 gives Floor(83.7)/10 = 8.3,
					// and -8.37 gives Ceiling(-83.7)/10 = -8.3.
					if (value >= decimal.Zero)
					{
                        // 小数1位より下の値は切り捨てる
						m_nTaxRate = Math.Floor(value * 10) / 10;
					}
					else
					{
                        // 小数1位より下の値は切り捨てる
						m_nTaxRate = Math.Ceiling(value * 10) / 10;
					}
					NotifyPropertyChanged("TaxRate");
				}
			}
		}

		/// <summary>
		/// 税率変数用番号
		/// </summary>
		public VariableNumber TaxVariableSelectionNumber { get { return m_nTaxVariableSelectionNumber; } set { if (value != m_nTaxVariableSelectionNumber) { m_nTaxVariableSelectionNumber = value; NotifyPropertyChanged("TaxVariableSelectionNumber"); } } }

		/// <summary>
		/// 税率変数種別
		/// </summary>
		public EnumVariableReference? TaxVariableReference { get { return m_eTaxVariableReference; } set { if (value != m_eTaxVariableReference) { m_eTaxVariableReference = value; NotifyPropertyChanged("TaxVariableReference"); } } }

		/// --------------------------------------------------
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns>クローンオブジェクト</returns>		
		/// --------------------------------------------------
		public override object Clone()
		{
			TaxEditSettings tool = new TaxEditSettings();

			tool.IsEnabled = this.IsEnabled;
			tool.Type = this.Type;
			tool.RoundType = this.RoundType;
			tool.RoundPoint = this.RoundPoint;
			tool.IsFixed = this.IsFixed;
			tool.TaxSelectionType = this.TaxSelectionType;
			tool.TaxSelectionNumber = this.TaxSelectionNumber;
			// The variable number is assigned directly rather than cloned, unlike the nested
			// objects in PriceSettings.Clone.
			tool.TaxVariableSelectionNumber = this.TaxVariableSelectionNumber;
			tool.TaxVariableReference = this.TaxVariableReference;
			// The source rate is already truncated, so re-assigning it through the setter leaves
			// it unchanged.
			tool.TaxRate = this.TaxRate;

			return tool;

		}	



	}
}
