/*
 * Describes one judge item: which input object is judged, given by its sort-object ID, the start
 * and end column, the kind of printed data, and whether the item judges a range. Name, Length and
 * RangeString are marked XmlIgnore and are worked out on every read, Name and Length from the
 * input manager and RangeString from the sort manager's resources. All three depend on IsValid,
 * which only requires a non-empty sort-object ID. Clear returns the stored values to their
 * defaults and Clone copies the five stored values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 判定項目（列Index毎）のデータ群。
	/// </summary>
	[Serializable()]
	public class JudgeItem : MLDataBase
	{
		/// <summary>
		/// 判定対象の固定 ID
		/// </summary>
		private string m_sSortObjectID = "";

		/// <summary>
		/// 判定列開始位置
		/// </summary>
		private int m_nStartPos = Const.StartPos.Default;

		/// <summary>
		/// 判定列終了位置
		/// </summary>
		private int m_nEndPos = Const.EndPos.Default;

		/// <summary>
		/// 印字情報の種類
		/// </summary>
		private EnumItemType m_eItemType;

		/// <summary>
		/// 範囲指定かどうか。
		/// </summary>
		private bool m_bIsRange;

		/// <summary>
		/// 判定対象の固定 ID
		/// </summary>
		public string SortObjectID
		{
			get { return m_sSortObjectID; }
			set
			{
				if (value != m_sSortObjectID)
				{
					m_sSortObjectID = value;
					// Name is derived from SortObjectID, so a change of ID also notifies Name for
					// any bound display.
					this.NotifyPropertyChanged("SortObjectID");
					this.NotifyPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// 判定列開始位置
		/// </summary>
		public int StartPos
		{
			get { return m_nStartPos; }
			set
			{
				if (value != m_nStartPos)
				{
					m_nStartPos = value; 
					this.NotifyPropertyChanged("StartPos");
				}
			}
		}

		/// <summary>
		/// 判定列終了位置
		/// </summary>
		public int EndPos
		{
			get { return m_nEndPos; }
			set
			{
				if (value != m_nEndPos)
				{
					m_nEndPos = value; 
					this.NotifyPropertyChanged("EndPos");
				}
			}
		}

		/// <summary>
		/// 印字情報の種類
		/// </summary>
		public EnumItemType ItemType
		{
			get { return m_eItemType; }
			set
			{
				if (value != m_eItemType)
				{
					m_eItemType = value; 
					this.NotifyPropertyChanged("ItemType");
				}
			}
		}

		/// <summary>
		/// 範囲指定かどうか。
		/// </summary>
		public bool IsRange
		{
			get { return m_bIsRange; }
			set
			{
				if (value != m_bIsRange)
				{
					m_bIsRange = value; 
					this.NotifyPropertyChanged("IsRange");
				}
			}
		}

		/// <summary>
		/// アサインされているかどうかを取得する。
		/// </summary>
		[XmlIgnore()]
		public bool IsValid
		{
			get
			{
				// An item counts as assigned only when it has a sort-object ID; what counts as
				// empty is decided by LibString.IsEmpty.
				if (LibString.IsEmpty(SortObjectID)) return false;

				return true;
			}
		}

		/// <summary>
		/// 項目名称
		/// </summary>
		[XmlIgnore()]
		public string Name
		{
			get
			{
				if (IsValid)
				{
					// アサインした情報からInputObjectを検索
					var oInputObject = Manager.Input.GetInputObjects().FirstOrDefault(name => name.ObjectID == SortObjectID);
					if (oInputObject != null)
					{
						return oInputObject.Name;
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// 文字列の長さ
		/// </summary>
		[XmlIgnore()]
		public int Length
		{
			get
			{
				if (IsValid)
				{
					// IDで文字入力オブジェクトを検索
					var oInputObject = Manager.Input.GetInputObjects().FirstOrDefault(name => name.ObjectID == SortObjectID);
					// Only plain Input objects carry a maximum length; a match of any other input
					// kind, or no match at all (is yields false for null), gives 0.
					if (oInputObject is Input.Data.Input)
					{
						return (oInputObject as Input.Data.Input).InputMaxLength;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// 判定範囲情報
		/// </summary>
		[XmlIgnore()]
		public string RangeString
		{
			get
			{
				if (IsValid)
				{
					// Fills the "JudgeRange.String" resource with the start, end and the item
					// type's display text, so the display text needs DisplayStringAttributeSort's
					// resource to be loaded.
					return Manager.Sort.GetBaseString("JudgeRange.String", StartPos, EndPos
													, TELRIVIA.MLV5.Common.Sort.DisplayStringAttributeSort.GetEnumDisplayString(typeof(EnumItemType), ItemType));
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// 文字列の既定値。
		/// </summary>
		public class Const
		{
			/// <summary>
			/// 対象の固定 ID
			/// </summary>
			public struct SortObjectID
			{
				internal const string Default = "";
			}

			/// <summary>
			/// 開始列番号
			/// </summary>
			public struct StartPos
			{
				internal const int Default = 1;
			}

			/// <summary>
			/// 終了列番号
			/// </summary>
			public struct EndPos
			{
				internal const int Default = 1;
			}

			/// <summary>
			/// 印字情報の種類
			/// </summary>
			public struct ItemType
			{
				internal const EnumItemType Default = EnumItemType.Numeric;
			}

			/// <summary>
			/// 判定値
			/// </summary>
			public struct IsRange
			{
				internal const bool Default = false;
			}
		}

		/// <summary>
		/// 判定項目をクリアする。
		/// </summary>
		public void Clear()
		{
			// Resetting SortObjectID to empty makes IsValid false, so Name, RangeString and Length
			// then yield their empty results.
			this.EndPos = Const.EndPos.Default;
			this.IsRange = false;
			this.ItemType = EnumItemType.Numeric;
			this.StartPos = Const.StartPos.Default;
			this.SortObjectID = "";
		}

        /// <summary>
        /// 複製を作成する。
        /// </summary>
        /// <returns>オブジェクトの複製。</returns>
        public override object Clone()
        {
            // Only the five stored values are copied; the derived properties of the copy are
            // recomputed from its own ID when read.
            var oItem = new JudgeItem();

            oItem.EndPos = this.EndPos;
            oItem.IsRange = this.IsRange;
            oItem.ItemType = this.ItemType;
            oItem.StartPos = this.StartPos;
            oItem.SortObjectID = this.SortObjectID;

            return oItem;
        }
    }
}
