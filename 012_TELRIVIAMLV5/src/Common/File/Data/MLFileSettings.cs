/*
 * Builds, locates, saves and loads the print and input settings kept as XML for one file. They sit
 * beside the file, or under a per-user Config folder when the file lies in the application's Cache
 * folder. The public constructor copies printer, cloud-printer, input and print-count settings out
 * of an MLFile and prepares counter items, while the private one fixes FilePath through
 * GetFileSettingsPath, which Load also uses. Save writes the XML, and for server items it also
 * uploads the file and refreshes its .mlfmdx metadata.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print.Data;

namespace TELRIVIA.MLV5.Common.File.Data
{
	public class MLFileSettings
	{
		/// <summary>
		/// ファイル名拡張子
		/// </summary>
		public const string FOLDER_EXTENSION = ".data";

		/// <summary>
		/// ファイル名拡張子
		/// </summary>
		public const string FILE_EXTENSION = ".mllayxsetting";

		/// <summary>
		/// ファイルパス
		/// </summary>
		[XmlIgnore]
		public string FilePath
		{
			get;
			private set;
		}

		/// <summary>
		/// 既定のプリンター
		/// </summary>
		public string DefaultPrinter
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷先クラウドプリンター
		/// </summary>
		public string CloudPrinterName
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷先クラウドデバイス
		/// </summary>
		public string CloudPrinterDeviceName
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷先クラウドデバイステーブルID
		/// </summary>
		public int CloudPrinterDeviceID
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷先クラウドデバイスグループ
		/// </summary>
		public string CloudPrinterGroupID
		{
			get;
			set;
		}

		/// <summary>
		/// 制限用
		/// </summary>
		public string CloudPrinterGroupFilter
		{
			get;
			set;
		}

		/// <summary>
		/// デバイスグループ名
		/// </summary>
		public string CloudPrinterGroupName
		{
			get;
			set;

		}

		/// <summary>
		/// 印刷先種別
		/// </summary>
		public EnumPrintDestination PrintDestination
		{
			get;
			set;
		}
		/// <summary>
		/// 入力データー設定
		/// </summary>
		public ExternalFileSettings ExternalFileSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 入力データー設定
		/// </summary>
		public OdbcSettings OdbcSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 入力データー設定
		/// </summary>
		public ExcelSettings ExcelSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷時操作設定
		/// </summary>
		public PrintOperationSettings PrintOperationSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷枚数設定
		/// </summary>
		public PrintDetailSettings PrintDetailSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 印刷枚数設定
		/// </summary>
		public BackPrintDetailSettings BackPrintDetailSettings
		{
			get;
			set;
		}
		/// <summary>
		/// 連番設定
		/// </summary>
		public Print.Data.ArrayOfCounterItem CounterItems
		{
			get;
			set;
		}

		public MLFileSettings()
		{
		}

		/// <summary>
		/// MLFile is read without a null check. Counter items are built only when the file's
		/// variables include a save-sequence item; otherwise CounterItems is an empty collection,
		/// not null.
		/// </summary>
		public MLFileSettings(MLFile MLFile, string MLFilePath, string loginId) : this(MLFilePath, loginId)
		{
			//references to original file path
			string original = string.Empty;
			// Only layout files carry a global information file reference; for other types
			// original stays empty and no second file is loaded.
			if (MLFile.FileType == EnumFileType.Layout)
			{
				original = MLFile.DesignSettings.GlobalInformationFile;
			}
			MLFile original_file_object = null;
			if (!string.IsNullOrEmpty(original))
			{
				// The reference is resolved against the layout file's own folder, and the message
				// from LoadMLFile is not used.
				original = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(MLFilePath), original);
				string message;
				original_file_object = Library.LoadMLFile(original, out message);
			}

			var _filePath = GetFileSettingsPath(MLFilePath, loginId);
			var cousnterItems = new Print.Data.ArrayOfCounterItem();
			if (MLFile.Variables != null && MLFile.Variables.HasSaveSequenceItem())
			{
				cousnterItems = Print.Data.ArrayOfCounterItem.Create(_filePath, MLFile, original_file_object);
			}

			DefaultPrinter = MLFile.DefaultPrinter;
			CloudPrinterName = MLFile.CloudPrinterName;
			CloudPrinterDeviceName = MLFile.CloudPrinterDeviceName;
			CloudPrinterDeviceID = MLFile.CloudPrinterDeviceID;
			PrintDestination = MLFile.PrintDestination;
			CloudPrinterGroupID = MLFile.CloudPrinterGroupID;
			CloudPrinterGroupFilter = MLFile.CloudPrinterGroupFilter;
			CloudPrinterGroupName = MLFile.CloudPrinterGroupName;
			ExternalFileSettings = MLFile.InputSettings.ExternalFileSettings;
			PrintOperationSettings = MLFile.InputSettings.PrintOperationSettings;
			// Print-count settings exist only for layout files, so other file types store null
			// here.
			PrintDetailSettings = MLFile.FileType != EnumFileType.Layout ? null : MLFile.DesignSettings.PrintDetailSettings;
			BackPrintDetailSettings = MLFile.FileType != EnumFileType.Layout ? null : MLFile.DesignSettings.BackPrintDetailSettings;
			OdbcSettings = MLFile.InputSettings.OdbcSettings;
			ExcelSettings = MLFile.InputSettings.ExcelSettings;
			CounterItems = cousnterItems;
		}

		private MLFileSettings(string mlFileFullPath, string loginId)
		{
			FilePath = GetFileSettingsPath(mlFileFullPath, loginId);
		}

		/// <summary>
		/// get MLFileSettings's full path
		/// </summary>
		/// <param name="mlFileFullPath">MLLayX full path</param>
		/// <param name="loginId"></param>
		/// <returns></returns>
		public static string GetFileSettingsPath(string mlFileFullPath, string loginId)
		{
			if ( string.IsNullOrWhiteSpace(mlFileFullPath) )
			{
				throw new ArgumentNullException("mlFileFullPath");
			}

			//reference folder path
			var cacheFolder = Path.Combine(App.ManagerBase.DataFolder, "Cache");
			// The cache folder gets the long-path prefix before the case-insensitive prefix test,
			// so the file path must be in the same prefixed form to count as cached.
			cacheFolder = MLFileManager.CommonIO.GetPathWithLongPathPrefix(cacheFolder);
			var isInCache = mlFileFullPath.StartsWith(cacheFolder, StringComparison.InvariantCultureIgnoreCase);

			var name = Path.GetFileNameWithoutExtension(mlFileFullPath);
			var folder = Path.GetDirectoryName(mlFileFullPath);
			var disk = Path.GetFileName(mlFileFullPath);

			string settingsFolder;
			//設定フォルダ
			if ( isInCache )
			{
				// A login ID is required only for cached files, where settings are kept per user.
				if ( string.IsNullOrWhiteSpace(loginId) )
				{
					throw new ArgumentNullException("loginId");
				}
				var userConfigPath = Path.Combine("Config", loginId);
				var relative = MLFileManager.CommonIO.GetRelativePath(mlFileFullPath, null);
				settingsFolder = Path.Combine(userConfigPath, relative + FOLDER_EXTENSION);
				settingsFolder = MLFileManager.CommonIO.GetFullPath(settingsFolder);
			}
			else
			{
				// Example: D:\work\a.mllayx gives the settings folder D:\work\a.mllayx.data, and
				// the file below becomes D:\work\a.mllayx.data\a.mllayxsetting.
				settingsFolder = Path.Combine(folder, disk + FOLDER_EXTENSION);
			}

			//設定ファイル保存パスを作成
			var filePath = Path.Combine(settingsFolder, name + FILE_EXTENSION);
			return filePath;
		}

		/// <summary>
		/// ファイルを保存
		/// </summary>
		/// <returns></returns>
		public bool Save(out string sError, bool bSaveSequence = false)
		{
			sError = string.Empty;
			try
			{
				bool result;
				// With bSaveSequence, the library's sequence-saving routine writes the file and
				// reports errors under the Err12010002 key. Otherwise the folder is created if
				// needed and the whole object is saved.
				if ( bSaveSequence )
				{
					result = Library.SaveSequenceForMLFileSettings(FilePath, this, "Err12010002", out sError);
				}
				else
				{
					var folder = Path.GetDirectoryName(FilePath);
					if ( !Directory.Exists(folder) )
					{
						Directory.CreateDirectory(folder);

					}

					result = (Library.SaveFile(FilePath, this, out sError, FileShare.Read) == EnumSaveResult.OK);
				}

				if ( !result )
				{
					// The failure is thrown only to reach the catch below, which returns false
					// while sError keeps the library's message.
					throw new IOException(sError);
				}

				// After a successful write to a server item, the file is marked and synced for
				// upload. Its metadata sidecar, if one exists, then gets the new UTC write time
				// and the length narrowed to int.
				if ( MLFileManager.CommonIO.IsItemInServer(this.FilePath) )
				{
					MLFileManager.CommonIO.MarkFileForUpload(this.FilePath);
					MLFileManager.SasIO.SyncItem(this.FilePath, MLFileManager.EnumSyncType.Upload);

					var fileInfo = new FileInfo(this.FilePath);
					var metadata = MLFileMetadata.Load(this.FilePath);
					if ( metadata != null )
					{
						metadata.UpdatedAt = fileInfo.LastWriteTimeUtc;
						metadata.FileSize = (int)fileInfo.Length;
						metadata.Save();
					}
				}
			}
			catch ( Exception )
			{
				// Any exception, including one from folder creation, upload or metadata saving,
				// returns false; sError is filled only when the library reported the error.
				return false;
			}
			return true;
		}

		/// <summary>
		/// ファイルを取得
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static MLFileSettings Load(string filePath, string loginId, out Exception e)
		{
			// Returns null with e still null when no settings file exists, and null with e set
			// when building the path, reading or deserializing fails.
			e = null;
			try
			{
				var settingsFilePath = GetFileSettingsPath(filePath, loginId);
				if ( !System.IO.File.Exists(settingsFilePath) )
				{
					return null;
				}

				using ( var fileStream = new FileStream(settingsFilePath, System.IO.FileMode.Open, FileAccess.Read) )
				{
					// XmlCorrectingDeserializer is used in place of a plain XmlSerializer.
					// FilePath is assigned afterwards because it is marked XmlIgnore.
					var xmlSerializer = new XmlCorrectingDeserializer(typeof(MLFileSettings));
					var settings = xmlSerializer.Deserialize(fileStream) as MLFileSettings;
					settings.FilePath = settingsFilePath;
					return settings;
				}
			}
			catch ( Exception x)
			{
				e = x;
			}
			return null;
		}
	}
}
