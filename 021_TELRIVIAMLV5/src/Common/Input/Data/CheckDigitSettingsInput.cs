/*
 * Adds a collection of check-digit items to the base check-digit settings; Clone takes the
 * parameters from the base copy and then copies the item collection.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// チエックデジット設定情報を格納するクラス
	/// </summary>
	[Serializable()]
	public class CheckDigitSettingsInput : CheckDigitSettingsBase
	{
		/// <summary>
		/// プロパティ（Items）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private ArrayOfCheckDigitItemInput m_oItems = new ArrayOfCheckDigitItemInput();
		public ArrayOfCheckDigitItemInput Items
		{
			get { return m_oItems; }
			set
			{
				if ((value != m_oItems))
				{
					m_oItems = value;
					NotifyPropertyChanged("Items");
				}
			}
		}

		public override object Clone()
		{
		    // The base clone is created from the runtime type, so this cast holds; Items is then
		    // cloned item by item, or left null when this object's Items is null.
		    CheckDigitSettingsInput newData = (CheckDigitSettingsInput)base.Clone();
			if (this.Items != null)
			{
				newData.Items = this.Items.Clone() as ArrayOfCheckDigitItemInput;
			}
			else
			{
				newData.Items = null;
			}

			return newData;
		}
	}
}
