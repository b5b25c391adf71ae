/*
 * Describes one item of a check-digit calculation: either fixed text, or a reference by object ID
 * to another input item, with StartPos and EndPos bounds that both start at 1. GetLength measures
 * the item, as the byte length of the fixed text in a given code page or as the maximum length of
 * the referenced input, and CanPos uses that length to tell whether position bounds apply.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable()]
	public class CheckDigitItemInput : MLDataBase
	{
		/// <summary>
		/// プロパティの宣言
		/// </summary>
		/// <remarks>
		/// vstempプロパティを定義する
		/// </remarks>
		private EnumCheckDigitItemType m_eItemType;
		private string m_sFixedData = string.Empty;
		private string m_sObjectID = string.Empty;
		private int m_nStartPos = 1;
		private int m_nEndPos = 1;

		/// <summary>
		/// プロパティ（ItemType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public EnumCheckDigitItemType ItemType
		{
			get { return m_eItemType; }
			set
			{
				if (value != m_eItemType)
				{
					m_eItemType = value;
					NotifyPropertyChanged("ItemType");
				}
			}
		}
		/// <summary>
		/// プロパティ（FixedData）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public string FixedData
		{
			get { return m_sFixedData; }
			set
			{
				if (value != m_sFixedData)
				{
					m_sFixedData = value;
					NotifyPropertyChanged("FixedData");
				}
			}
		}
		/// <summary>
		/// プロパティ（ObjectID）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public string ObjectID
		{
			get { return m_sObjectID; }
			set
			{
				if (value != m_sObjectID)
				{
					m_sObjectID = value;
					NotifyPropertyChanged("ObjectID");
				}
			}
		}
		/// <summary>
		/// プロパティ（StartPos）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int StartPos
		{
			get { return m_nStartPos; }
			set
			{
				if (value != m_nStartPos)
				{
					m_nStartPos = value;
					NotifyPropertyChanged("StartPos");
				}
			}
		}
		/// <summary>
		/// プロパティ（EndPos）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int EndPos
		{
			get { return m_nEndPos; }
			set
			{
				if (value != m_nEndPos)
				{
					m_nEndPos = value;
					NotifyPropertyChanged("EndPos");
				}
			}
		}

		/// <summary>
		/// 切り出し指定が有効か（固定値が空でない、または参照する入力項目の最大文字数が 0 より大きい）
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool CanPos
		{
			// Fixed items are checked for non-empty text; every other type goes through GetLength
			// with a null code page name, so a Variable item whose object ID is not found gives 0
			// and therefore false.
			get { return (ItemType == EnumCheckDigitItemType.Fixed) ? !String.IsNullOrEmpty(this.FixedData) : this.GetLength(null) > 0; }
		}

		/// <summary>
		/// 桁数を取得します（固定値はコードページでのバイト数、可変値は参照する入力項目の最大文字数。
		/// 無ければ 0）
		/// </summary>
		public int GetLength(string sCodePageName)
		{
			switch (ItemType)
			{
				case EnumCheckDigitItemType.Fixed:
					if (!String.IsNullOrEmpty(this.FixedData))
					{
						// Counts bytes, not characters, in the code page named by the argument; a
						// Fixed item with empty text breaks out of the switch and returns 0.
						return new MLEncoding(sCodePageName).LenB(this.FixedData);
					}
					break;
				case EnumCheckDigitItemType.Variable:
					Input oInput;
					// Needs Manager.Input to be set; when it is null or holds no item with this
					// ObjectID, the result is 0.
					if (Manager.Input != null && Manager.Input.GetInputItem(this.ObjectID, out oInput))
					{
						return oInput.InputMaxLength;
					}
					break;
			}
			return 0;
		}

		public override object Clone()
		{
			CheckDigitItemInput newData = new CheckDigitItemInput();
			newData.ItemType = this.ItemType;
			newData.FixedData = this.FixedData;
			newData.ObjectID = this.ObjectID;
			newData.StartPos = this.StartPos;
			newData.EndPos = this.EndPos;

			return newData;

		}
	}
}
