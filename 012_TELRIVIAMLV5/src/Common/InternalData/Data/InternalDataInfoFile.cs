/*
 * Is the content of the Info.xml entry inside each saved data archive, and the manager reads and
 * writes it with XmlSerializer. It carries a free-text comment and the field layout that the
 * stored page values were written with. The default constructor starts with an empty field list
 * and the other builds the list from a SortedList.
 */
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.InternalData.Data
{
	/// <summary>
	/// 内部データ情報ファイル
	/// </summary>
	public class InternalDataInfoFile : MLDataBase
	{
		#region Contruct Destruct
		public InternalDataInfoFile()
		{
			this.m_sComment = string.Empty;
			this.m_oFieldInfos = new ArrayOfInternalDataFieldInfo();
		}

		public InternalDataInfoFile(string sComment, SortedList<string, MLV5.Common.Input.Data.InputData.FieldInfo> oInfos)
		{
			this.m_sComment = sComment;
			this.m_oFieldInfos = new ArrayOfInternalDataFieldInfo(oInfos);
		}
		#endregion

		#region Private Member

		private string m_sComment;

		private ArrayOfInternalDataFieldInfo m_oFieldInfos;

		#endregion

		#region Properties

		/// <summary>
		/// ファイルコメント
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
		/// 内部データ情報
		/// </summary>
		public Data.ArrayOfInternalDataFieldInfo FieldInfos
		{
			get
			{
				return this.m_oFieldInfos;
			}

			set
			{
				// The comparison is by reference, so assigning a different list with identical
				// contents still raises the notification.
				if ((object)value != (object)this.m_oFieldInfos)
				{
					this.m_oFieldInfos = value;
					this.NotifyPropertyChanged("FieldInfos");
				}
			}
		}
		#endregion

		#region Clone
		/// <summary>
		/// The field list is deep-cloned when present and left null when the source's list is null.
		/// </summary>
		public override object Clone()
		{
			InternalDataInfoFile result = new InternalDataInfoFile()
			{
				Comment = this.Comment
			};

			if (this.m_oFieldInfos != null)
			{
				result.m_oFieldInfos = this.m_oFieldInfos.Clone() as Data.ArrayOfInternalDataFieldInfo;
			}
			else
			{
				result.m_oFieldInfos = null;
			}

			return result;
		}
		#endregion
	}
}
