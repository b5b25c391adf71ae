/*
 * Holds the formatting options for a price value as a serializable data object: zero and space
 * filling, comma editing and alignment, plus nested tax-edit and symbol settings. Each property
 * setter raises a change notification only when the new value differs from the stored one. Clone
 * builds a new instance by assigning the scalar options through those setters and replacing each
 * nested settings object with the result of its own Clone.
 */
using System;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable]
	public class PriceSettings : MLDataBase
	{
		/// <summary>
		/// Both nested settings objects start as fresh instances, so a new PriceSettings holds null
		/// here only if a caller assigns null later.
		/// </summary>
		private TaxEditSettings m_oTaxEditSettings = new TaxEditSettings();
		private bool m_bZeroFilling;
		private bool m_bSpaceFilling;
		private EnumCommaEdit m_eCommaEdit;
		private EnumAlignmentEdit m_eAlignment;
		private PriceSymbolSettings m_oPriceSymbolSettings = new PriceSymbolSettings();

		/// <summary>
		/// タックス置換え設定
		/// </summary>
		public TaxEditSettings TaxEditSettings { get { return m_oTaxEditSettings; } set { if (value != m_oTaxEditSettings) { m_oTaxEditSettings = value; NotifyPropertyChanged("TaxEditSettings"); } } }		

		/// <summary>
		/// ゼロ値埋め
		/// </summary>
		public bool ZeroFilling
		{ get { return m_bZeroFilling; } set { if (value != m_bZeroFilling) { m_bZeroFilling = value; NotifyPropertyChanged("ZeroFilling"); } } }

		/// <summary>
		/// スペース埋め
		/// </summary>
		public bool SpaceFilling
		{ get { return m_bSpaceFilling; } set { if (value != m_bSpaceFilling) { m_bSpaceFilling = value; NotifyPropertyChanged("SpaceFilling"); } } }

		/// <summary>
		/// 記号付き設定
		/// </summary>
		public PriceSymbolSettings PriceSymbolSettings { get { return m_oPriceSymbolSettings; } set { if (value != m_oPriceSymbolSettings) { m_oPriceSymbolSettings = value; NotifyPropertyChanged("PriceSymbolSettings"); } } }

		/// <summary>
		/// カンマ編集
		/// </summary>
		public EnumCommaEdit CommaEdit
		{ get { return m_eCommaEdit; } set { if (value != m_eCommaEdit) { m_eCommaEdit = value; NotifyPropertyChanged("CommaEdit"); } } }

		/// <summary>
		/// 文字位置
		/// </summary>
		public EnumAlignmentEdit Alignment
		{ get { return m_eAlignment; } set { if (value != m_eAlignment) { m_eAlignment = value; NotifyPropertyChanged("Alignment"); } } }

		/// --------------------------------------------------
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns>クローンオブジェクト</returns>		
		/// --------------------------------------------------
		public override object Clone()
		{
			PriceSettings tool = new PriceSettings();

			// Assigning through the properties on a fresh instance raises a change notification
			// only for options that differ from their defaults.
			tool.ZeroFilling = this.ZeroFilling;
			tool.SpaceFilling = this.SpaceFilling;
			tool.CommaEdit = this.CommaEdit;
			tool.Alignment = this.Alignment;


			// A null nested object stays null in the copy; otherwise the copy gets its own clone
			// in place of the default instance created by the field initializer.
			if (this.TaxEditSettings != null)
			{
				tool.TaxEditSettings = this.TaxEditSettings.Clone() as TaxEditSettings; ;
			}
			else
			{
				tool.TaxEditSettings = null;
			}

			if (this.PriceSymbolSettings != null)
			{
				tool.PriceSymbolSettings = this.PriceSymbolSettings.Clone() as PriceSymbolSettings;
			}
			else
			{
				tool.PriceSymbolSettings = null;
			}

			return tool;		

		}


	}
}
