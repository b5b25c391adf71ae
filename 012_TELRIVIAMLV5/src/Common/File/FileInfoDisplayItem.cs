/*
 * Defines bindable items for showing a file's details: a type/count pair, an update-history entry,
 * a typed collection of each, and FileInfoDisplayItem, which gathers name, type, path, size,
 * encoding, timestamps, settings, counters and history. Every property setter stores the value and
 * raises NotifyPropertyChanged only when the value differs from the current one, so assigning the
 * same value notifies no one. The item Clone overrides copy backing fields directly, so no
 * property notifications fire while copies are built. The collection and composite clones clone
 * their parts rather than sharing them.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using System;

namespace TELRIVIA.MLV5.Common.File
{
	public class CounterItem : MLDataBase
	{
		private string m_sType = String.Empty;

		public string Type
		{
			get
			{
				return this.m_sType;
			}
			set
			{
				// String comparison here is ordinal, so a value differing only in letter case
				// still counts as a change and notifies.
				if (this.m_sType != value)
				{
					this.m_sType = value;
					NotifyPropertyChanged(nameof(Type));
				}
			}
		}

		private int m_nCount = 0;

		public int Count
		{
			get
			{
				return this.m_nCount;
			}
			set
			{
				if (this.m_nCount != value)
				{
					this.m_nCount = value;
					NotifyPropertyChanged(nameof(Count));
				}
			}
		}

		public override object Clone()
		{
			return new CounterItem
			{
				m_sType = this.m_sType,
				m_nCount = this.m_nCount,
			};
		}
	}

	public class ArrayOfCounterItem : MLDataCollectionBase<CounterItem>
	{
		public override object Clone()
		{
			ArrayOfCounterItem oArray = new ArrayOfCounterItem();
			// Each item is cloned before being added, so editing an item in the copy leaves the
			// source collection's item unchanged.
			foreach (CounterItem item in this)
			{
				oArray.Add(item.Clone() as CounterItem);
			}

			return oArray;
		}
	}

	public class HistoryItem : MLDataBase
	{
		/// <summary>
		/// A new instance holds its construction time, but UpdateTimeString stays empty until
		/// UpdateTime is set to a different value or the UpdateHistoryItem constructor fills it.
		/// </summary>
		private DateTime m_dtUpdateTime = DateTime.Now;

		public DateTime UpdateTime
		{
			get
			{
				return this.m_dtUpdateTime;
			}
			set
			{
				if (this.m_dtUpdateTime != value)
				{
					this.m_dtUpdateTime = value;
					// The display string is rebuilt before either notification, so a listener
					// reacting to either change already reads the matching formatted time; both
					// names are raised because one assignment changes two bound values.
					this.m_sUpdateTimeString = Library.GetMLDateTimeString(this.m_dtUpdateTime);
					NotifyPropertyChanged(nameof(UpdateTime));
					NotifyPropertyChanged(nameof(UpdateTimeString));
				}
			}
		}

		private string m_sUpdateTimeString = String.Empty;

		public string UpdateTimeString
		{
			get
			{
				return this.m_sUpdateTimeString;
			}
			// Setting the string directly does not touch UpdateTime, so the two can diverge until
			// UpdateTime next changes.
			set
			{
				if (this.m_sUpdateTimeString != value)
				{
					this.m_sUpdateTimeString = value;
					NotifyPropertyChanged(nameof(UpdateTimeString));
				}
			}
		}

		private string m_sTitle = String.Empty;

		public string Title
		{
			get
			{
				return this.m_sTitle;
			}
			set
			{
				if (this.m_sTitle != value)
				{
					this.m_sTitle = value;
					NotifyPropertyChanged(nameof(Title));
				}
			}
		}

		private string m_sComment = String.Empty;

		public string Comment
		{
			get
			{
				return this.m_sComment;
			}
			set
			{
				if (this.m_sComment != value)
				{
					this.m_sComment = value;
					NotifyPropertyChanged(nameof(Comment));
				}
			}
		}

		private string m_sUserName = String.Empty;

		public string UserName
		{
			get
			{
				return this.m_sUserName;
			}
			set
			{
				if (this.m_sUserName != value)
				{
					this.m_sUserName = value;
					NotifyPropertyChanged(nameof(UserName));
				}
			}
		}

		private string m_sComputerName = String.Empty;

		public string ComputerName
		{
			get
			{
				return this.m_sComputerName;
			}
			set
			{
				if (this.m_sComputerName != value)
				{
					this.m_sComputerName = value;
					NotifyPropertyChanged(nameof(ComputerName));
				}
			}
		}

		private string m_sOS = String.Empty;

		public string OS
		{
			get
			{
				return this.m_sOS;
			}
			set
			{
				if (this.m_sOS != value)
				{
					this.m_sOS = value;
					NotifyPropertyChanged(nameof(OS));
				}
			}
		}

		private string m_sProgram = String.Empty;

		public string Program
		{
			get
			{
				return this.m_sProgram;
			}
			set
			{
				if (this.m_sProgram != value)
				{
					this.m_sProgram = value;
					NotifyPropertyChanged(nameof(Program));
				}
			}
		}

		public HistoryItem()
		{
		}

		/// <summary>
		/// Fields are assigned directly, bypassing the setters, so building from an
		/// UpdateHistoryItem raises no change notifications; the time string is derived the same
		/// way the UpdateTime setter derives it.
		/// </summary>
		public HistoryItem(UpdateHistoryItem oItem)
		{
			this.m_dtUpdateTime = oItem.UpdateTime;
			this.m_sUpdateTimeString = Library.GetMLDateTimeString(this.m_dtUpdateTime);
			this.m_sTitle = oItem.Title;
			this.m_sComment = oItem.Comment;
			this.m_sUserName = oItem.UserName;
			this.m_sComputerName = oItem.ComputerName;
			this.m_sOS = oItem.OS;
			// Joins three application fields into one display value; for name N, edition E and
			// version V the result is N(E),V.
			this.m_sProgram = string.Format("{0}({1}),{2}", oItem.ApplicationName, oItem.ApplicationEdition, oItem.ApplicationVersion);
		}

		public override object Clone()
		{
			// The cached time string is copied as is rather than recomputed, so a clone shows
			// exactly the source's text even if that text had been set independently of
			// UpdateTime.
			return new HistoryItem
			{
				m_dtUpdateTime = this.m_dtUpdateTime,
				m_sUpdateTimeString = this.m_sUpdateTimeString,
				m_sTitle = this.m_sTitle,
				m_sComment = this.m_sComment,
				m_sUserName = this.m_sUserName,
				m_sComputerName = this.m_sComputerName,
				m_sOS = this.m_sOS,
				m_sProgram = this.m_sProgram,
			};
		}
	}

	public class ArrayOfHistoryItem : MLDataCollectionBase<HistoryItem>
	{
		public override object Clone()
		{
			ArrayOfHistoryItem oArray = new ArrayOfHistoryItem();
			// Uses the same per-item cloning as ArrayOfCounterItem, so the copy and the source
			// share no HistoryItem instances.
			foreach (HistoryItem item in this)
			{
				oArray.Add(item.Clone() as HistoryItem);
			}

			return oArray;
		}
	}

	/// <summary>
	/// Size, encoding and timestamps are held as already formatted strings, so this class does no
	/// formatting of its own; the three object members start as null.
	/// </summary>
	public class FileInfoDisplayItem : MLDataBase
	{
		private string m_sFileName = String.Empty;

		public string FileName
		{
			get
			{
				return this.m_sFileName;
			}
			set
			{
				if (this.m_sFileName != value)
				{
					this.m_sFileName = value;
					NotifyPropertyChanged(nameof(FileName));
				}
			}
		}

		private string m_sFileType = String.Empty;

		public string FileType
		{
			get
			{
				return this.m_sFileType;
			}
			set
			{
				if (this.m_sFileType != value)
				{
					this.m_sFileType = value;
					NotifyPropertyChanged(nameof(FileType));
				}
			}
		}

		private string m_sFilePath = String.Empty;

		public string FilePath
		{
			get
			{
				return this.m_sFilePath;
			}
			set
			{
				if (this.m_sFilePath != value)
				{
					this.m_sFilePath = value;
					NotifyPropertyChanged(nameof(FilePath));
				}
			}
		}

		private string m_sFileSize = String.Empty;

		public string FileSize
		{
			get
			{
				return this.m_sFileSize;
			}
			set
			{
				if (this.m_sFileSize != value)
				{
					this.m_sFileSize = value;
					NotifyPropertyChanged(nameof(FileSize));
				}
			}
		}

		private string m_sEncode = String.Empty;

		public string Encode
		{
			get
			{
				return this.m_sEncode;
			}
			set
			{
				if (this.m_sEncode != value)
				{
					this.m_sEncode = value;
					NotifyPropertyChanged(nameof(Encode));
				}
			}
		}

		private string m_sCreationTime = String.Empty;

		public string CreationTime
		{
			get
			{
				return this.m_sCreationTime;
			}
			set
			{
				if (this.m_sCreationTime != value)
				{
					this.m_sCreationTime = value;
					NotifyPropertyChanged(nameof(CreationTime));
				}
			}
		}

		private string m_sLastWriteTime = String.Empty;

		public string LastWriteTime
		{
			get
			{
				return this.m_sLastWriteTime;
			}
			set
			{
				if (this.m_sLastWriteTime != value)
				{
					this.m_sLastWriteTime = value;
					NotifyPropertyChanged(nameof(LastWriteTime));
				}
			}
		}

		private FileInfoSettings m_oFileInfoSettings = null;

		public FileInfoSettings FileInfoSettings
		{
			get
			{
				return this.m_oFileInfoSettings;
			}
			set
			{
				if (this.m_oFileInfoSettings != value)
				{
					this.m_oFileInfoSettings = value;
					NotifyPropertyChanged(nameof(FileInfoSettings));
				}
			}
		}

		private ArrayOfCounterItem m_oCounters = null;

		public ArrayOfCounterItem Counters
		{
			get
			{
				return this.m_oCounters;
			}
			set
			{
				if (this.m_oCounters != value)
				{
					this.m_oCounters = value;
					NotifyPropertyChanged(nameof(Counters));
				}
			}
		}

		private ArrayOfHistoryItem m_oHistorys = null;

		public ArrayOfHistoryItem Historys
		{
			get
			{
				return this.m_oHistorys;
			}
			set
			{
				if (this.m_oHistorys != value)
				{
					this.m_oHistorys = value;
					NotifyPropertyChanged(nameof(Historys));
				}
			}
		}

		public override object Clone()
		{
			// Plain string fields are copied directly; the three object members follow below
			// because each needs a null check before its own Clone is called.
			FileInfoDisplayItem oItem = new FileInfoDisplayItem
			{
				m_sFileName = this.m_sFileName,
				m_sFileType = this.m_sFileType,
				m_sFilePath = this.m_sFilePath,
				m_sFileSize = this.m_sFileSize,
				m_sEncode = this.m_sEncode,
				m_sCreationTime = this.m_sCreationTime,
				m_sLastWriteTime = this.m_sLastWriteTime,
			};
			// A null member stays null in the copy; a non-null one is replaced by the result of
			// its own Clone, and for the two collections that result holds per-item clones.
			if (this.m_oFileInfoSettings != null)
			{
				oItem.m_oFileInfoSettings = this.m_oFileInfoSettings.Clone() as FileInfoSettings;
			}
			else
			{
				oItem.m_oFileInfoSettings = null;
			}
			if (this.m_oCounters != null)
			{
				oItem.m_oCounters = this.m_oCounters.Clone() as ArrayOfCounterItem;
			}
			else
			{
				oItem.m_oCounters = null;
			}
			if (this.m_oHistorys != null)
			{
				oItem.m_oHistorys = this.m_oHistorys.Clone() as ArrayOfHistoryItem;
			}
			else
			{
				oItem.m_oHistorys = null;
			}

			return oItem;
		}
	}
}
