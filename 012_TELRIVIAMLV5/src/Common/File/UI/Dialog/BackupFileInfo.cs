/*
 * Describes backup files found in the temporary folder and gathers them for a backup selection
 * dialog. BackupFileInfo holds one backup's type name, write time and path, ArrayOfBackupFileInfo
 * clones item by item, and SelectBackupParam pairs that list with a selected path.
 * SelectBackupParam.Create scans the temporary folder and keeps backups whose file type suits the
 * running application. It lists only those that can be opened for editing and whose last write
 * time can be read. Setters raise change notifications only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Print.Data;

namespace TELRIVIA.MLV5.Common.File.UI.Dialog
{
	public class BackupFileInfo : MLDataBase
	{
		private string m_sType;
		private DateTime m_dtTime = DateTime.MinValue;
		private string m_sPath;

		public string Type
		{
			get
			{
				return this.m_sType;
			}
			set
			{
				if (value != this.m_sType)
				{
					this.m_sType = value;
					this.NotifyPropertyChanged("Type");
				}
			}
		}

		public DateTime Time
		{
			get
			{
				return this.m_dtTime;
			}
			set
			{
				if (value != this.m_dtTime)
				{
					this.m_dtTime = value;
					this.NotifyPropertyChanged("Time");
				}
			}
		}

		public string Path
		{
			get
			{
				return this.m_sPath;
			}
			set
			{
				if (value != this.m_sPath)
				{
					this.m_sPath = value;
					this.NotifyPropertyChanged("Path");
				}
			}
		}

		public override object Clone()
		{
			BackupFileInfo oBackup = new BackupFileInfo();
			// The fields are copied directly, so the copy raises no notifications while it is
			// being built.
			oBackup.m_sType = this.m_sType;
			oBackup.m_dtTime = this.m_dtTime;
			oBackup.m_sPath = this.m_sPath;

			return oBackup;
		}
	}

	public class ArrayOfBackupFileInfo : MLDataCollectionBase<BackupFileInfo>
	{
		public override object Clone()
		{
			ArrayOfBackupFileInfo oList = new ArrayOfBackupFileInfo();
			foreach (BackupFileInfo oItem in this)
			{
				// Each item is cloned, so editing the copy leaves the original entries untouched.
				oList.Add(oItem.Clone() as BackupFileInfo);
			}
			return oList;
		}
	}

	public class SelectBackupParam : MLDataBase
	{
		private string m_sSelectFilePath = string.Empty;
		private ArrayOfBackupFileInfo m_oBackupFileInfos = new ArrayOfBackupFileInfo();

		public string SelectFilePath
		{
			get
			{
				return this.m_sSelectFilePath;
			}
			set
			{
				if (value != this.m_sSelectFilePath)
				{
					this.m_sSelectFilePath = value;
					this.NotifyPropertyChanged("SelectFilePath");
				}
			}
		}

		public ArrayOfBackupFileInfo BackupFileInfos
		{
			get
			{
				return this.m_oBackupFileInfos;
			}
			set
			{
				if (value != this.m_oBackupFileInfos)
				{
					this.m_oBackupFileInfos = value;
					this.NotifyPropertyChanged("BackupFileInfos");
				}
			}
		}

		public override object Clone()
		{
			SelectBackupParam oBackup = new SelectBackupParam();
			oBackup.m_sSelectFilePath = this.m_sSelectFilePath;
			// A null list stays null in the copy; otherwise the list and its items are cloned.
			if (this.BackupFileInfos == null)
			{
				oBackup.BackupFileInfos = null;
			}
			else
			{
				oBackup.BackupFileInfos = this.BackupFileInfos.Clone() as ArrayOfBackupFileInfo;
			}

			return oBackup;
		}

		public static SelectBackupParam Create()
		{
			SelectBackupParam newParam = new SelectBackupParam();
			// The search pattern asks for names ending in $, and each name must also contain the
			// backup name for one of six file types.
			IEnumerable<string> aryFilePath = Directory.EnumerateFiles(App.ManagerBase.TempFolder, "*.*$", SearchOption.TopDirectoryOnly).Where(sFile =>
				sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.Layout))
				|| sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.HeadTail))
				|| sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.Global))
				|| sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.GlobalTable))
				|| sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.GlobalCheckTable))
				|| sFile.Contains(Library.GetCreateBackupFileName(EnumFileType.Sort))
			);

			foreach (string sTempFilePath in aryFilePath)
			{
				//データファイル以外は対象外
				EnumFileType eFileType = Library.GetFileType(sTempFilePath.Substring(0, sTempFilePath.Length - 1));
				// MLDesign keeps layout, head-tail, global, global table and global check table
				// backups, MLSort keeps only sort backups, and any other application lists
				// nothing.
				if (Manager.App.ApplicationType == EnumApplicationType.MLDesign)
				{
					if (eFileType != EnumFileType.Layout
						&& eFileType != EnumFileType.HeadTail
						&& eFileType != EnumFileType.Global
						&& eFileType != EnumFileType.GlobalTable
						&& eFileType != EnumFileType.GlobalCheckTable
					)
					{
						continue;
					}
				}
				else if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
				{
					if (eFileType != EnumFileType.Sort)
					{
						continue;
					}
				}
				else
				{
					continue;
				}

				string sTempFilePathConstructedWithPrefix = Path.Combine(App.ManagerBase.TempFolder, sTempFilePath);

				//テンポラリーファイルが開けるか
				string sMsg;
				// Opening in Edit mode tests access. The stream is closed at once, and a backup
				// that cannot be opened is skipped silently.
				FileStream oTempFileStream = Library.OpenMLFile(sTempFilePathConstructedWithPrefix, EnumOpenMode.Edit, out sMsg);
				if (oTempFileStream != null)
				{
					//テンポラリーファイルが開けたとき
					//ファイルは閉じる
					Library.CloseMLFile(oTempFileStream);

					DateTime? dtTempLastWrite = Library.TryGetLastWriteTime(sTempFilePathConstructedWithPrefix);
					// A backup whose last write time cannot be read is also left out.
					if (dtTempLastWrite != null)
					{
						BackupFileInfo oBackupInfo = new BackupFileInfo
						{
							//バックアップの種類
							Type = Library.GetFileTypeName(eFileType),
							//最終更新時刻
							Time = dtTempLastWrite.Value,
							//パス
							Path = sTempFilePathConstructedWithPrefix
						};

						newParam.BackupFileInfos.Add(oBackupInfo);
					}
				}
			}
			return newParam;
		}
	}
}
