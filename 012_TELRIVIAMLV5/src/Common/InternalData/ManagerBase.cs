/*
 * Manages saved internal data stored as zip archives with the extension .mlbakx, kept in a folder
 * named after the layout or sort file. Each archive holds an Info.xml with a comment and field
 * layout plus per-page Header_n.csv and Row_n.csv files. The listing methods read the folder and
 * each archive's Info.xml to build or refresh ArrayOfInternalDataItem entries, and they skip files
 * marked for deletion. ReadInternalData extracts an archive into a temp folder and remaps every
 * page from the stored field layout to the current one in a new folder. SaveInternalData reverses
 * this by rewriting the pages, zipping them and copying the result over the target path, uploading
 * it in the background for server files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.InternalData
{
	public class ManagerBase : CommonManagerBase
	{
		#region Construct destruct

		/// <summary>
		/// Registers itself as the static InternalData manager; InternalDataItem reads TimeFormat
		/// through that reference.
		/// </summary>
		protected ManagerBase() : base(@"Common/InternalData/String.xaml")
		{
			Manager.InternalData = this;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Date-time format string looked up from this manager's string resources.
		/// </summary>
		public string TimeFormat
		{
			get { return GetBaseString(Const.ResourceKeys.Time.Format); }
		}

		#endregion

		#region Public Member
		public override bool Initialize(out string sError)
		{
			sError = string.Empty;

			return true;
		}

		/// <summary>
		/// For a Layout or Sort file the folder sits beside the file and is named after it, e.g.
		/// C:\w\a.lay gives C:\w\a.lay.data; any other file type yields an empty string.
		/// </summary>
		public static string GetInternalDataFolder(string sFilePath, EnumFileType eFileType, bool bDetachPrintInfo, string sId)
		{
			//文件夹路径
			string sDir = Path.GetDirectoryName(sFilePath);

			//文件名称
			string sFileName = Path.GetFileName(sFilePath);

			if (eFileType == EnumFileType.Layout)
			{
				return Path.Combine(sDir, string.Format(Const.FileInfo.LayFolderFormat, sFileName));
			}
			else if (eFileType == EnumFileType.Sort)
			{
				return Path.Combine(sDir, string.Format(Const.FileInfo.DenFolderFormat, sFileName));
			}

			return string.Empty;
		}

		/// <summary>
		/// Appends the data name and .mlbakx to the data folder, e.g. data name D1 gives
		/// C:\w\a.lay.data\D1.mlbakx.
		/// </summary>
		public static string GetInternalDataFilePath(string sFilePath, EnumFileType eFileType, string sDataName, bool bDetachPrintInfo, string sDeviceNo)
		{
			return Path.Combine(GetInternalDataFolder(sFilePath, eFileType, bDetachPrintInfo, sDeviceNo), sDataName + Const.FileInfo.Ext);
		}

		/// <summary>
		/// Builds a fresh list with one entry per archive in the data folder; a missing folder
		/// gives an empty list rather than an error, and sError is always left empty.
		/// </summary>
		public InternalData.Data.ArrayOfInternalDataItem CreateInternalDataList(string sFilePath, EnumFileType eFileType, out string sError, bool bDetachPrintInfo, string sDeviceNo)
		{
			sError = string.Empty;

			InternalData.Data.ArrayOfInternalDataItem rInternalData = new InternalData.Data.ArrayOfInternalDataItem();

			//データフォルダ
			string sDataFolder = GetInternalDataFolder(sFilePath, eFileType, bDetachPrintInfo, sDeviceNo);

			if (!Directory.Exists(sDataFolder))
			{
				return rInternalData;
			}

			// .mlbakx ファイル一覧
			string[] aFiles = Directory.GetFiles(sDataFolder, "*" + Const.FileInfo.Ext, SearchOption.TopDirectoryOnly);

			// Only the top level of the folder is searched, so archives in subfolders are not
			// listed.
			for (int j = 0; j < aFiles.Length; j++)
			{
				//フルパス
				string sFullPath = Path.Combine(sDataFolder, aFiles[j]);

				//削除対象ファイルの場合はスキップ
				if (MLFileManager.CommonIO.IsFileMarkedForDeletion(sFullPath) == true)
				{
					// Files marked for deletion are treated as already gone, in line with
					// UpdataInternalDataList and DeleteInternalData.
					continue;
				}

				//作成日時
				DateTime dtCreate = System.IO.File.GetCreationTime(sFullPath);

				//更新日時
				DateTime dtUpdate = System.IO.File.GetLastWriteTime(sFullPath);

				//コメント
				string sComment = string.Empty;

				InternalData.Data.InternalDataInfoFile oInfo;
				// If Info.xml cannot be read the entry is still listed, just with an empty
				// comment.
				if (GetInternalDataInfoFile(sFullPath, out oInfo) == true)
				{
					sComment = oInfo.Comment;
				}

				//レイテストリードはFalse
				InternalData.Data.InternalDataItem oItem = new InternalData.Data.InternalDataItem(false, Path.GetFileNameWithoutExtension(aFiles[j]), dtCreate, dtUpdate, sComment);

				rInternalData.Add(oItem);
			}

			return rInternalData;
		}

		/// <summary>
		/// Refreshes the single entry for sDataName in place, adding, updating or removing it to
		/// match the file on disk; every path returns true.
		/// </summary>
		public bool UpdataInternalDataList(string sFilePath, EnumFileType eFileType, InternalData.Data.ArrayOfInternalDataItem oItems, string sDataName, out string sError, bool bDetachPrintInfo, string sDeviceNo)
		{
			sError = string.Empty;

			InternalData.Data.InternalDataItem oItem = null;

			string sFullPath = GetInternalDataFilePath(sFilePath, eFileType, sDataName, bDetachPrintInfo, sDeviceNo);

			//ファイルが存在しない、または削除対象ファイルの場合
			if (System.IO.File.Exists(sFullPath) == false || MLFileManager.CommonIO.IsFileMarkedForDeletion(sFullPath) == true)
			{
				// A missing or deletion-marked file means the entry is removed if present; no
				// error is raised when it was already absent.
				oItem = oItems.GetItem(sDataName);

				if (oItem != null)
				{
					oItems.Remove(oItem);
				}
				return true;
			}

			//作成日時
			DateTime dtCreate = System.IO.File.GetCreationTime(sFullPath);

			//更新日時
			DateTime dtUpdate = System.IO.File.GetLastWriteTime(sFullPath);

			//コメント
			string sComment = string.Empty;

			InternalData.Data.InternalDataInfoFile oInfo;
			if (GetInternalDataInfoFile(sFullPath, out oInfo) == true)
			{
				sComment = oInfo.Comment;
			}

			// Existing entries keep their IsLastRead flag; only the times and comment are updated,
			// which raises change notifications for any that differ.
			oItem = oItems.GetItem(sDataName);
			if (oItem == null)
			{
				//レイテストリードはFalse
				oItem = new InternalData.Data.InternalDataItem(false, Path.GetFileNameWithoutExtension(sFullPath), dtCreate, dtUpdate, sComment);
				oItems.Add(oItem);
			}
			else
			{
				oItem.CreateTime = dtCreate;
				oItem.UpdateTime = dtUpdate;
				oItem.Comment = sComment;
			}
			return true;
		}

		/// <summary>
		/// Extracts only Info.xml from the archive into a new temp folder and deserializes it;
		/// returns false when the archive lacks it or any step throws.
		/// </summary>
		public bool GetInternalDataInfoFile(string sFilePath, out InternalData.Data.InternalDataInfoFile oInfoFile)
		{
			oInfoFile = null;

			string sTempFolder = File.Library.GetNewTempFolder();

			string sTempInfoPath = sTempFolder + @"\" + Const.FileInfo.InfoFileName;

			// The finally block runs after every return, including the early false, so the temp
			// folder is removed in all cases.
			try
			{
				//InfoファイルをZIPから抽出する
				LibZip.Extract(sFilePath, Const.FileInfo.InfoFileName, sTempFolder);

				//InfoFileが存在するかどうか
				if (System.IO.File.Exists(sTempInfoPath) == false)
				{
					return false;
				}

				using (Stream oResult = new FileStream(sTempInfoPath, FileMode.Open))
				{
					//デシリアライズ
					XmlSerializer oSerializer = new XmlSerializer(typeof(InternalData.Data.InternalDataInfoFile));
					oInfoFile = (InternalData.Data.InternalDataInfoFile)oSerializer.Deserialize(oResult);
				}

				return true;
			}
			catch (Exception ex)
			{
				// Failures are reported through HandleException and then fall through to return
				// false with oInfoFile still null.
				HandleException(ex, false);
			}
			finally
			{
				File.Library.DeleteFolder(sTempFolder);
			}

			return false;
		}

		/// <summary>
		/// Converts stored pages from the field layout saved in the archive to the layout given in
		/// oFieldInfos, writing them into a new folder returned in sDataFolder. It returns OK,
		/// Cancel or Error; on anything but OK the new folder is deleted, so callers should only
		/// use sDataFolder after OK.
		/// </summary>
		public EnumResult ReadInternalData(BackgroundWorker oWorker, string sFilePath, EnumFileType eFileType, string sDataName, InternalData.Data.ArrayOfInternalDataFieldInfo oFieldInfos, Common.Input.ReplaceDateTime oReplaceInfo, Common.Variable.Data.ArrayOfVariable oLocalVariables, Common.Variable.Data.ArrayOfVariable oGlobalVariables, out string sDataFolder, out string sError, bool bDetachPrintInfo, string sDeviceNo)
		{
			bool bIsError = false;

			sError = string.Empty;

			sDataFolder = string.Empty;

			InternalData.Data.InternalDataInfoFile oNewInfoFile;

			//一時フォルダ
			string sTempFolder = File.Library.GetNewTempFolder();

			//変換前
			SortedList<string, Input.Data.InputData.FieldInfo> oOldFieldInfos = new SortedList<string, Input.Data.InputData.FieldInfo>();

			//変換後
			SortedList<string, Input.Data.InputData.FieldInfo> oNewFieldInfos = new SortedList<string, Input.Data.InputData.FieldInfo>();

			try
			{
				int nNewCountH = 0;
				int nNewCountR = 0;

				int nOldCountH = 0;
				int nOldCountR = 0;

				// Counts header and row fields separately because header and row values are
				// indexed independently in the page data.
				foreach (InternalData.Data.InternalDataFieldInfo oFieldInfo in oFieldInfos)
				{
					if (oFieldInfo.IsRow == true)
					{
						nNewCountR++;
					}
					else
					{
						nNewCountH++;
					}

					// SortedList.Add throws on a duplicate ObjectID; the outer catch turns that
					// into an Error result.
					oNewFieldInfos.Add(oFieldInfo.ObjectID, new MLV5.Common.Input.Data.InputData.FieldInfo() { FieldIndex = oFieldInfo.FieldIndex, IsRow = oFieldInfo.IsRow });
				}

				//Zipファイルを解凍する
				LibZip.ExtractAll(GetInternalDataFilePath(sFilePath, eFileType, sDataName, bDetachPrintInfo, sDeviceNo), sTempFolder);

				// Opening Info.xml throws if the archive lacked it, which the outer catch reports
				// as Error.
				using (Stream oResult = new FileStream(Path.Combine(sTempFolder, Const.FileInfo.InfoFileName), FileMode.Open))
				{
					//デシリアライズ
					XmlSerializer oSerializer = new XmlSerializer(typeof(InternalData.Data.InternalDataInfoFile));
					oNewInfoFile = (InternalData.Data.InternalDataInfoFile)oSerializer.Deserialize(oResult);
				}

				// The archive's own layout becomes the old map used to read the stored pages.
				foreach (Common.InternalData.Data.InternalDataFieldInfo oFieldInfo in oNewInfoFile.FieldInfos)
				{
					if (oFieldInfo.IsRow == true)
					{
						nOldCountR++;
					}
					else
					{
						nOldCountH++;
					}

					oOldFieldInfos.Add(oFieldInfo.ObjectID, new MLV5.Common.Input.Data.InputData.FieldInfo() { FieldIndex = oFieldInfo.FieldIndex, IsRow = oFieldInfo.IsRow });
				}

				//データフォルダを作成する
				sDataFolder = File.Library.GetNewTempFolder();

				if (File.Library.CreateFolder(sDataFolder, out sError) == false)
				{
					return EnumResult.Error;
				}

				//Info.xmlファイルを作成する
				oNewInfoFile.FieldInfos = oFieldInfos;
				// Info.xml in the output folder keeps the stored comment but records the new
				// layout, matching how the pages are written below.
				SaveInternalDataInfoFile(sDataFolder, oNewInfoFile);

				// Carried by reference through every SavePageInfoFile call so the running position
				// continues across pages.
				long lTotalPos = 0;

				//ページメモリチェック
				const int MaxLimitPage = 350000;

				// Pages are numbered from 1 and read until the first number with neither a Header
				// nor a Row file; the cap of 350000 bounds the loop if the files never run out.
				for (int nPage = 1; nPage <= MaxLimitPage; nPage++)
				{
					//Headerファイルが存在するかどうかを確認
					bool bExistHeader = false;
					if (System.IO.File.Exists(Path.Combine(sTempFolder, string.Format("Header_{0}.csv", nPage))) == true)
					{
						bExistHeader = true;
					}

					//Rowファイルが存在するかどうかを確認
					bool bExistRow = false;
					if (System.IO.File.Exists(Path.Combine(sTempFolder, string.Format("Row_{0}.csv", nPage))) == true)
					{
						bExistRow = true;
					}

					//Header、Rowファイルとも存在しない場合、終了
					if (bExistHeader == false && bExistRow == false)
					{
						break;
					}

					//ページ情報ファイルを読み込む
					MLV5.Common.Input.Data.InputData.PageInfo oOldPageInfo;
					MLV5.Common.Input.Data.InputData.PageInfo InputPage;

					try
					{
						// Pages are loaded with the old map because they were written with it.
						EnumResult eResult = Manager.Input.LoadPageInfoFile(oWorker, sTempFolder, nPage, oOldFieldInfos, out oOldPageInfo);

						if (eResult == EnumResult.Error)
						{
							sError = GetBaseString(Const.ResourceKeys.MessageBoxText.E_LoadFaild);
							return EnumResult.Error;
						}
						else if (eResult == EnumResult.Cancel)
						{
							//キャンセル
							return EnumResult.Cancel;
						}
					}
					catch (Exception ex)
					{
						sError = ex.Message;
						return EnumResult.Error;
					}

					// Builds the page in the new layout from the loaded page; see
					// ExchangePageInfo.
					ExchangePageInfo(nOldCountH, nOldCountR, oOldFieldInfos, oOldPageInfo, nNewCountH, nNewCountR, oNewFieldInfos, oReplaceInfo, oLocalVariables, oGlobalVariables, out InputPage);

					//キャッシュディレクトリにページ情報ファイルを保存する
					try
					{
						// Saved with the new map, so the output folder is consistent with the
						// Info.xml written above.
						EnumResult eResult = Manager.Input.SavePageInfoFile(oWorker, ref lTotalPos, sDataFolder, nPage, oNewFieldInfos, InputPage, true);

						if (eResult == EnumResult.Error)
						{
							sError = GetBaseString(Const.ResourceKeys.MessageBoxText.E_SaveFaild);
							return EnumResult.Error;
						}
						else if (eResult == EnumResult.Cancel)
						{
							//キャンセル
							return EnumResult.Cancel;
						}
					}
					catch (Exception ex)
					{
						sError = ex.Message;
						return EnumResult.Error;
					}
				}

				// Set only here, after every page was converted, so the finally block keeps the
				// output folder; on Error, Cancel or exception the folder is deleted.
				bIsError = true;
				return EnumResult.OK;
			}
			catch (Exception ex)
			{
				sError = ex.Message;
			}
			finally
			{
				//一時フォルダの削除
				File.Library.DeleteFolder(sTempFolder);

				// The extraction folder is always deleted; the output folder is deleted only when
				// the conversion did not finish and a folder path was assigned.
				if (bIsError == false && string.IsNullOrEmpty(sDataFolder) == false)
				{
					//一時フォルダの削除
					File.Library.DeleteFolder(sDataFolder);
				}
			}

			return EnumResult.Error;
		}

		/// <summary>
		/// Writes the pages in sDataFolder, laid out as described by oInfoFile, into a zip at
		/// sFilePath and returns false with sError set on failure. When IsSavePrintFlag is false
		/// the print-executed flags are cleared first. For a server file the upload runs in the
		/// background and the method returns true without waiting for it.
		/// </summary>
		public bool SaveInternalData(string sFilePath, string sDataFolder, InternalData.Data.InternalDataInfoFile oInfoFile, bool IsSavePrintFlag, out string sError, bool bIsServerFile)
		{
			sError = string.Empty;

			//一時フォルダ
			string sTempFolder = string.Empty;

			SortedList<string, Input.Data.InputData.FieldInfo> oFieldInfos = new SortedList<string, Input.Data.InputData.FieldInfo>();

			try
			{
				// The field map comes from oInfoFile, so it must describe the layout the pages in
				// sDataFolder were written with.
				foreach (InternalData.Data.InternalDataFieldInfo oFieldInfo in oInfoFile.FieldInfos)
				{
					oFieldInfos.Add(oFieldInfo.ObjectID, new MLV5.Common.Input.Data.InputData.FieldInfo() { FieldIndex = oFieldInfo.FieldIndex, IsRow = oFieldInfo.IsRow });
				}

				//一時フォルダを作成する
				sTempFolder = File.Library.GetNewTempFolder();

				if (File.Library.CreateFolder(sTempFolder, out sError) == false)
				{
					return false;
				}

				//ページメモリチェック
				const int MaxLimitPage = 350000;

				// Same page-numbering rule as ReadInternalData: stop at the first page with
				// neither a Header nor a Row file.
				for (int nPage = 1; nPage <= MaxLimitPage; nPage++)
				{
					//Headerファイルが存在するかどうかを確認
					bool bExistHeader = false;
					if (System.IO.File.Exists(Path.Combine(sDataFolder, string.Format("Header_{0}.csv", nPage))) == true)
					{
						bExistHeader = true;
					}

					//Rowファイルが存在するかどうかを確認
					bool bExistRow = false;
					if (System.IO.File.Exists(Path.Combine(sDataFolder, string.Format("Row_{0}.csv", nPage))) == true)
					{
						bExistRow = true;
					}

					//Header、Rowファイルとも存在しない場合、終了
					if (bExistHeader == false && bExistRow == false)
					{
						break;
					}

					//ページ情報ファイルを読み込む
					MLV5.Common.Input.Data.InputData.PageInfo oNewPageInfo;

					try
					{
						Manager.Input.LoadPageInfoFile(sDataFolder, nPage, oFieldInfos, out oNewPageInfo);
					}
					catch (Exception ex)
					{
						sError = ex.Message;
						return false;
					}

					//印刷済の印刷内容を保存しないの場合、クリアする
					if (IsSavePrintFlag == false)
					{
						// Clears the header flag and every row's flag so the saved copy records
						// nothing as printed.
						if (oNewPageInfo.HeaderValues != null)
						{
							oNewPageInfo.HeaderValues.IsPrintExecuted = false;
						}

						if (oNewPageInfo.RowValues != null && oNewPageInfo.RowValues.Count > 0)
						{
							foreach (Common.Input.Data.InputData.RowValueItem oValueItem in oNewPageInfo.RowValues)
							{
								oValueItem.IsPrintExecuted = false;
							}
						}
					}

					//ページ情報ファイルを保存する
					try
					{
						Manager.Input.SavePageInfoFile(sTempFolder, nPage, oFieldInfos, oNewPageInfo, false);
					}
					catch (Exception ex)
					{
						sError = ex.Message;
						return false;
					}
				}

				//Info.xmlファイルを作成する
				SaveInternalDataInfoFile(Path.Combine(sTempFolder, Const.FileInfo.InfoFileName), oInfoFile, false);

				//Zipファイルを作成する
				string sTempZipPath = sTempFolder + @"\Temp.zip";

				// The zip is built inside the temp folder and then copied out, so the target path
				// is only overwritten after the archive was fully created.
				LibZip.CreateZip(sTempZipPath, sTempFolder, false);

				//Zipファイルを保存
				string sDir = Path.GetDirectoryName(sFilePath);
				if (Directory.Exists(sDir) == false)
				{
					//フォルダを作成する
					if (File.Library.CreateFolder(sDir, out sError) == false)
					{
						return false;
					}
				}

				// Overwrites any existing archive at the target path.
				System.IO.File.Copy(sTempZipPath, sFilePath, true);

				#region

				// The file is marked for upload before the background sync starts.
				if (bIsServerFile == true)
				{
					MLFileManager.CommonIO.MarkFileForUpload(sFilePath);

					// Runs without being awaited; failures are passed to HandleException and never
					// reach the caller or change the return value.
					Task.Run(() =>
					{
						//サーバーファイルの場合は、サーバーサービスにアップロードさせます。
						MLFileManager.FileManagerServiceClient service = MLFileManager.FileManagerServiceClient.Create();

						try
						{
							service.Open();
							service.Sync(sFilePath, MLFileManager.EnumSyncType.Upload);
						}
						catch (Exception ex)
						{
							HandleException(ex, false);
						}
						finally
						{
							// Close is skipped for a faulted channel.
							if (service != null && service.State != System.ServiceModel.CommunicationState.Faulted)
							{
								service.Close();
							}
						}
					});
				}

				#endregion

				return true;
			}
			catch (Exception ex)
			{
				sError = ex.Message;
			}
			finally
			{
				//一時フォルダを削除する
				File.Library.DeleteFolder(sTempFolder);
			}

			return false;
		}

		/// <summary>
		/// Returns false with a formatted not-found message when the archive does not exist.
		/// </summary>
		public bool DeleteInternalData(string sFilePath, EnumFileType eFileType, string sDataName, out string sError, bool bDetachPrintInfo, string sDeviceNo)
		{
			//レイアウト情報ファイル
			string sZipFilePath;

			try
			{
				sError = string.Empty;

				sZipFilePath = GetInternalDataFilePath(sFilePath, eFileType, sDataName, bDetachPrintInfo, sDeviceNo);

				//ファイルの存在チェック
				if (System.IO.File.Exists(sZipFilePath) == false)
				{
					sError = string.Format(GetBaseString(Const.ResourceKeys.MessageBoxText.E_FileNotFound), sZipFilePath);
					return false;
				}

				// Server files are not deleted locally; they are marked for deletion, which makes
				// the listing methods skip them, and a background sync is started.
				if (MLFileManager.CommonIO.IsItemInServer(sZipFilePath) == true)
				{
					//サーバ―にアップロードが必要なファイルの場合は、単に削除対象ファイルとして扱います。
					MLFileManager.CommonIO.MarkFileForDeletion(sZipFilePath);

					Task.Run(() =>
					{
						//削除要ファイルリストをサーバーに通知します。
						MLFileManager.FileManagerServiceClient service = MLFileManager.FileManagerServiceClient.Create();

						try
						{
							service.Open();
							service.Sync(sZipFilePath, MLFileManager.EnumSyncType.Upload);
						}
						catch (Exception ex)
						{
							HandleException(ex, false);
						}
						finally
						{
							if (service != null && service.State != System.ServiceModel.CommunicationState.Faulted)
							{
								service.Close();
							}
						}
					});
				}
				else
				{
					//普通に削除が可能なファイルです。
					if (File.Library.DeleteFile(sZipFilePath, out sError) == false)
					{
						return false;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				sError = ex.Message;
			}

			return false;
		}

		/// <summary>
		/// With bFolder true, sPath is a folder and Info.xml is written inside it; with false,
		/// sPath is the full file path. FileMode.Create overwrites an existing file.
		/// </summary>
		public static void SaveInternalDataInfoFile(string sPath, TELRIVIA.MLV5.Common.InternalData.Data.InternalDataInfoFile oInfoFile, bool bFolder = true)
		{
			string sInfoPath = sPath;

			if (bFolder)
			{
				sInfoPath = Path.Combine(sPath, Const.FileInfo.InfoFileName);
			}

			using (Stream oResult = new FileStream(sInfoPath, FileMode.Create))
			{
				//シリアライズ
				XmlSerializer oSerializer = new XmlSerializer(typeof(Common.InternalData.Data.InternalDataInfoFile));
				oSerializer.Serialize(oResult, oInfoFile);
			}
		}
		#endregion

		#region Private Member
		private class Const
		{
			public struct ResourceKeys
			{
				public struct FileHeader
				{
					public const string Comment = "FileHeader.Comment";
					public const string ObjectID = "FileHeader.ObjectID";
					public const string InputItemName = "FileHeader.InputItemName";

					public const string ColumnNumber = "FileHeader.ColumnNumber";
					public const string PageNumber = "FileHeader.PageNumber";
					public const string PrintExecuted = "FileHeader.PrintExecuted";
					public const string Columun = "FileHeader.Columun";
				}

				public struct MessageBoxText
				{
					public const string E_LoadFaild = "MessageBoxText.E_LoadFaild";
					public const string E_SaveFaild = "MessageBoxText.E_SaveFaild";
					public const string E_FileNotFound = "MessageBoxText.E_FileNotFound";
				}

				public struct Time
				{
					public const string Format = "Time.Format";
				}
			}

			public struct FileInfo
			{
				/// <summary>
				/// Both formats append .data to the file name, so layout and sort files use the
				/// same folder naming.
				/// </summary>
				public const string LayFolderFormat = "{0}.data";
				public const string DenFolderFormat = "{0}.data";

				public const string Ext = ".mlbakx";
				public const string InfoFileName = "Info.xml";
			}
		}

		/// <summary>
		/// Remaps one page from the old field layout to the new one by ObjectID. A field's value
		/// and input-error flag are copied only if it exists in both maps on the same side (header
		/// or row). New fields get an empty value and error flag "0". Fields that moved between
		/// header and row, or exist only in the old map, are dropped. Example: old header A at 0;
		/// new header C at 0, A at 1 gives new header values ["", oldValues[0]]. The result then
		/// goes through ReplaceDataSourceValue with the replace info and variables.
		/// </summary>
		private void ExchangePageInfo(int nOldCountH, int nOldCountR, SortedList<string, Input.Data.InputData.FieldInfo> oOldFieldInfos, Input.Data.InputData.PageInfo oOldPageInfo, int nNewCountH, int nNewCountR, SortedList<string, Input.Data.InputData.FieldInfo> oNewFieldInfos, Input.ReplaceDateTime oReplaceInfo, Variable.Data.ArrayOfVariable oLocalVariables, Variable.Data.ArrayOfVariable oGlobalVariables, out Input.Data.InputData.PageInfo oNewPageInfo)
		{
			oNewPageInfo = new Input.Data.InputData.PageInfo();

			//ヘッダー
			if (nNewCountH > 0)
			{
				// The header print flag is taken from the old page only if the old layout had
				// header fields; otherwise it stays false.
				oNewPageInfo.HeaderValues.IsPrintExecuted = false;
				if (nOldCountH > 0)
				{
					oNewPageInfo.HeaderValues.IsPrintExecuted = oOldPageInfo.HeaderValues.IsPrintExecuted;
				}

				// Pre-sizes the value and error lists to the new field count so the indexed writes
				// below land in range.
				for (int nIndex = 0; nIndex < nNewCountH; nIndex++)
				{
					oNewPageInfo.HeaderValues.Values.Add(string.Empty);
					oNewPageInfo.HeaderValues.HasInputErrors.Add("0");
				}

				foreach (string sObjectID in oNewFieldInfos.Keys)
				{
					//ヘッダー情報を転記
					if (oNewFieldInfos[sObjectID].IsRow == false && oOldFieldInfos.ContainsKey(sObjectID) == true && oOldFieldInfos[sObjectID].IsRow == false)
					{
						var nIndexNew = oNewFieldInfos[sObjectID].FieldIndex;
						var nIndexOld = oOldFieldInfos[sObjectID].FieldIndex;
						oNewPageInfo.HeaderValues.Values[nIndexNew] = oOldPageInfo.HeaderValues.Values[nIndexOld];
						var sError = "0";
						// A missing, empty or too-short old error list falls back to "0" instead
						// of indexing past its end.
						if (oOldPageInfo.HeaderValues.HasInputErrors == null || oOldPageInfo.HeaderValues.HasInputErrors.Count == 0 || oOldPageInfo.HeaderValues.HasInputErrors.Count - 1 < nIndexOld)
						{
							sError = "0";
						}
						else
						{
							sError = oOldPageInfo.HeaderValues.HasInputErrors[nIndexOld];
						}
						oNewPageInfo.HeaderValues.HasInputErrors[nIndexNew] = sError;
					}
				}
			}

			//ロー
			if (nNewCountR > 0)
			{
				// One new row is produced per old row, so the row count is kept; when the new
				// layout has no row fields, no rows are added.
				for (int nPos1 = 0; nPos1 < oOldPageInfo.RowValues.Count; nPos1++)
				{
					//ローのサイズによって分割されて入るため、全部クリア
					Input.Data.InputData.RowValueItem oRowValueItem = new Input.Data.InputData.RowValueItem();
					// Each row's print flag is kept only if the old layout had row fields.
					oRowValueItem.IsPrintExecuted = false;
					if (nOldCountR > 0)
					{
						oRowValueItem.IsPrintExecuted = oOldPageInfo.RowValues[nPos1].IsPrintExecuted;
					}

					for (int nIndex = 0; nIndex < nNewCountR; nIndex++)
					{
						oRowValueItem.Values.Add(string.Empty);
						oRowValueItem.HasInputErrors.Add("0");
					}

					foreach (string sObjectID in oNewFieldInfos.Keys)
					{
						//ローコードかどうか
						if (oNewFieldInfos[sObjectID].IsRow == true && oOldFieldInfos.ContainsKey(sObjectID) == true && oOldFieldInfos[sObjectID].IsRow == true)
						{
							// Row values are copied by the same ObjectID rule as the header, per
							// row.
							var nIndexNew = oNewFieldInfos[sObjectID].FieldIndex;
							var nIndexOld = oOldFieldInfos[sObjectID].FieldIndex;
							oRowValueItem.Values[nIndexNew] = oOldPageInfo.RowValues[nPos1].Values[nIndexOld];
							var sError = "0";
							if (oOldPageInfo.RowValues[nPos1].HasInputErrors == null || oOldPageInfo.RowValues[nPos1].HasInputErrors.Count == 0 || oOldPageInfo.RowValues[nPos1].HasInputErrors.Count - 1 < nIndexOld)
							{
								sError = "0";
							}
							else
							{
								sError = oOldPageInfo.RowValues[nPos1].HasInputErrors[nIndexOld];
							}

							// The error flag is written only when the new index falls inside the
							// pre-sized list.
							if (nIndexNew >= 0 && oRowValueItem.HasInputErrors.Count > nIndexNew)
							{
								oRowValueItem.HasInputErrors[nIndexNew] = sError;
							}
						}
					}

					oNewPageInfo.RowValues.Add(oRowValueItem);
				}
			}

			//変換前の文字列を変える
			Manager.Input.ReplaceDataSourceValue(oNewPageInfo, oNewFieldInfos, oReplaceInfo, true, true, oLocalVariables, oGlobalVariables);
		}
		#endregion
	}
}
