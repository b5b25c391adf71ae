/*
 * Holds one character-type string as serializable design data, announcing CharType changes only
 * when the value differs, and copying it into a fresh instance on Clone.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>データ設定（文字表記タイプ）</summary>
	[Serializable()]
	public class CharDescriptionTypeSettings : MLDataBase
	{
		#region フィールド
		/// <summary>文字タイプ</summary>
		private string m_sCharType = string.Empty;
		#endregion

		#region プロパティ
		/// <summary>文字タイプ</summary>
		public string CharType
		{
			#region get
			get
			{
				return this.m_sCharType;
			}
			#endregion

			#region set
			set
			{
				if(value != this.m_sCharType)
				{
					this.m_sCharType = value;
					this.NotifyPropertyChanged("CharType");
				}
			}
			#endregion
		}
		#endregion

		#region 公開メソッド
		/// <summary>複製データの返却</summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Writes the field directly, so the copy raises no CharType change notification.
			return new CharDescriptionTypeSettings()
			{
				m_sCharType = this.CharType
			};
		}
		#endregion
	}
}
