/*
 * Describes one input field by object ID, its index in the value array and whether it belongs to a
 * row or the header. The manager uses these entries as the keys and positions when it remaps
 * stored values between field layouts. Setters raise PropertyChanged only when the value actually
 * changes.
 */
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.InternalData.Data
{
	/// <summary>
	/// 内部データ値情報
	/// </summary>
	public class InternalDataFieldInfo : MLDataBase
	{
		#region Contruct Destruct
		public InternalDataFieldInfo()
		{
			this.m_sObjectID = string.Empty;
			this.m_nFieldIndex = 0;
			this.m_bIsRow = false;
		}

		public InternalDataFieldInfo(string sObjectID, int nFieldIndex, bool bIsRow)
		{
			this.m_sObjectID = sObjectID;
			this.m_nFieldIndex = nFieldIndex;
			this.m_bIsRow = bIsRow;
		}
		#endregion

		#region Private Member

		private string m_sObjectID;

		#endregion

		#region Properties
		/// <summary>
		/// オブジェクトＩＤ
		/// </summary>
		public string ObjectID
		{
			get
			{
				return this.m_sObjectID;
			}

			set
			{
				if (value != this.m_sObjectID)
				{
					this.m_sObjectID = value;
					this.NotifyPropertyChanged("ObjectID");
				}
			}
		}

		/// <summary>
		/// Position of this field's value within the header or row value list; header and row
		/// fields are indexed separately.
		/// </summary>
		private int m_nFieldIndex;

		/// <summary>
		/// 項目インデックス
		/// </summary>
		public int FieldIndex
		{
			get
			{
				return this.m_nFieldIndex;
			}

			set
			{
				if (value != this.m_nFieldIndex)
				{
					this.m_nFieldIndex = value;
					this.NotifyPropertyChanged("FieldIndex");
				}
			}
		}

		private bool m_bIsRow;

		/// <summary>
		/// 入力項目がローかどうか
		/// </summary>
		public bool IsRow
		{
			get
			{
				return this.m_bIsRow;
			}

			set
			{
				if (value != this.m_bIsRow)
				{
					this.m_bIsRow = value;
					this.NotifyPropertyChanged("IsRow");
				}
			}
		}
		#endregion

		#region Clone
		/// <summary>
		/// Copies the backing fields directly, so no change notifications are raised on the copy.
		/// </summary>
		public override object Clone()
		{
			return new InternalDataFieldInfo()
			{
				m_sObjectID = this.m_sObjectID,
				m_nFieldIndex = this.m_nFieldIndex,
				m_bIsRow = this.m_bIsRow
			};
		}
		#endregion
	}
}
