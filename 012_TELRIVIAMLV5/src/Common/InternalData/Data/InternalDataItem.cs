/*
 * Is one row of the saved-data list: a data name, the archive file's creation and last-write
 * times, the comment read from its Info.xml, and a flag for the entry last read. The string
 * properties format the times with the format the InternalData manager takes from its resources,
 * so that manager must be registered before they are read. Setters notify only on real changes.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.InternalData.Data
{
	/// <summary>
	/// 内部データ情報
	/// </summary>
	public class InternalDataItem : MLDataBase
	{
		#region Contructor/Destructor

		public InternalDataItem()
		{
		}

		public InternalDataItem(bool bIsLastRead, string sDataName, DateTime dtCreateTime, DateTime dtUpdateTime, string sComment)
		{
			this.m_bIsLastRead = bIsLastRead;
			this.m_sDataName = sDataName;
			this.m_dtCreateTime = dtCreateTime;
			this.m_dtUpdateTime = dtUpdateTime;
			this.m_sComment = sComment;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Set by ArrayOfInternalDataItem.SetIsLastRead so that at most the entries with one name
		/// are flagged.
		/// </summary>
		private bool m_bIsLastRead;

		/// <summary>
		/// 編集中かどうか
		/// </summary>
		public bool IsLastRead
		{
			get
			{
				return this.m_bIsLastRead;
			}

			set
			{
				if (value != this.m_bIsLastRead)
				{
					this.m_bIsLastRead = value;
					this.NotifyPropertyChanged("IsLastRead");
				}
			}
		}

		private string m_sDataName;

		/// <summary>
		/// データ名称
		/// </summary>
		public string DataName
		{
			get
			{
				return this.m_sDataName;
			}

			set
			{
				if (value != this.m_sDataName)
				{
					this.m_sDataName = value;
					this.NotifyPropertyChanged("DataName");
				}
			}
		}

		private DateTime m_dtCreateTime;

		/// <summary>
		/// 作成日時
		/// </summary>
		public DateTime CreateTime
		{
			get
			{
				return this.m_dtCreateTime;
			}

			set
			{
				// The matching formatted string property is also notified because its text is
				// derived from this value.
				if (value != this.m_dtCreateTime)
				{
					this.m_dtCreateTime = value;
					this.NotifyPropertyChanged("CreateTime");
                    this.NotifyPropertyChanged("CreateTimeString");
                }
			}
		}

		private DateTime m_dtUpdateTime;

		/// <summary>
		/// 更新日時
		/// </summary>
		public DateTime UpdateTime
		{
			get
			{
				return this.m_dtUpdateTime;
			}

			set
			{
				if (value != this.m_dtUpdateTime)
				{
					this.m_dtUpdateTime = value;
                    this.NotifyPropertyChanged("UpdateTime");
					this.NotifyPropertyChanged("UpdateTimeString");
                }
			}
		}

		private string m_sComment;

		/// <summary>
		/// コメント
		/// </summary>
		public string Comment
		{
			get
			{
				return this.m_sComment;
			}

			set
			{
				if (value != this.m_sComment)
				{
					this.m_sComment = value;
					this.NotifyPropertyChanged("Comment");
				}
			}
		}

		/// <summary>
		/// 作成日時文字列
		/// </summary>
		public string CreateTimeString
		{
			get
			{
				// Reads the format through the static Manager, which points at the InternalData
				// manager once its constructor has run.
				return this.m_dtCreateTime.ToString(Manager.InternalData.TimeFormat);
			}
		}

		/// <summary>
		/// 更新日時文字列
		/// </summary>
		public string UpdateTimeString
		{
			get
			{
				return this.m_dtUpdateTime.ToString(Manager.InternalData.TimeFormat);
			}
		}
		#endregion

		#region Clone
		/// <summary>
		/// Fields are copied directly, bypassing the setters and their notifications.
		/// </summary>
		public override object Clone()
		{
			return new InternalDataItem()
			{
				m_bIsLastRead = this.m_bIsLastRead,
				m_sDataName = this.m_sDataName,
				m_dtCreateTime = this.m_dtCreateTime,
				m_dtUpdateTime = this.m_dtUpdateTime,
				m_sComment = this.m_sComment
			};
		}
		#endregion
	}
}
