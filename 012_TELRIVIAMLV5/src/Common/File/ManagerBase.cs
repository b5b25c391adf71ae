using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File.Data;
using SASTransfer = TELRIVIA.MLV5.Common.Transfer;

namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>レイアウト、マイクロDL、GLOFA ファイルを管理するクラスの抽象クラスです。</summary>
	public abstract partial class ManagerBase : CommonManagerBase
	{
		#region Const

		/// <summary>
		/// Nested holder for constants. The InitialFolderFile names are the XML element names that
		/// SaveInitialFolder writes and LoadInitialFolder matches, so renaming one changes the
		/// on-disk format for both the reader and the writer.
		/// </summary>
		private class Const
		{
			public struct InitialFolderFile {
				public struct XmlElement {
					public const string InitialFolderSettings = "InitialFolderSettings";

					public struct InitialFolderSettingsElement {
						public const string FileVersion = "FileVersion";
						public const string InitialFolders = "InitialFolders";

						public struct InitialFoldersElement {
							public const string InitialFolder = "InitialFolder";
						}
					}
				}
			}

			/// <summary>
			/// Resource keys passed to GetBaseString by GetFileInfoDisplayItem, one key for the
			/// label of each counter row it builds.
			/// </summary>
			public struct ResourceKeys {
				public struct FileInfoDisplayItem {
					/// <summary>
					/// Format string with a single argument. It receives 0 when the file does not
					/// exist, or the length formatted with "#,0", so 1234567 bytes is passed as
					/// "1,234,567".
					/// </summary>
					public const string ByteFormat = "FileInfoDisplayItem.ByteFormat";
					public const string DesignObject = "FileInfoDisplayItem.DesignObject";
					public const string InputObject = "FileInfoDisplayItem.InputObject";
					public const string LocalVariable = "FileInfoDisplayItem.LocalVariable";
					public const string Variable = "FileInfoDisplayItem.Variable";
					public const string LocalTable = "FileInfoDisplayItem.LocalTable";
					public const string Table = "FileInfoDisplayItem.Table";
					public const string LocalCheckTable = "FileInfoDisplayItem.LocalCheckTable";
					public const string CheckTable = "FileInfoDisplayItem.CheckTable";
					public const string LocalGraphic = "FileInfoDisplayItem.LocalGraphic";
					public const string Graphic = "FileInfoDisplayItem.Graphic";
					public const string SortItem = "FileInfoDisplayItem.SortItem";
					public const string AssignLayout = "FileInfoDisplayItem.AssignLayout";
					public const string JudgeValue = "FileInfoDisplayItem.JudgeValue";
				}
			}

			/// <summary>最近使ったファイルの保存最大数を表します。</summary>
			public const int RecentFileMax = 10;

			/// <summary>リソースファイルのパスを表します。</summary>
			public const string ResourceFilePath = "Common/File/String.xaml";

			/// <summary>自動保存ファイルのパスを構成する書式を表します。</summary>
			public const string AutoSaveFilePathFormat = "{0}$";
		}
		#endregion

		#region Fields

		/// <summary>最近使ったファイルを参照、編集する際に使用する番号付きミューテックス名を表します。</summary>
		private static string m_sRecentFileMutexName = @"Global\RecentFiles";

		/// <summary>最近使ったファイルを参照、編集する際に使用するミューテックスのハンドルを表します。</summary>
		private static System.Threading.Mutex m_oRecentFileMutexObject = null;

		/// <summary>最近使ったファイルへのパスを格納したリストを表します。</summary>
		private ArrayOfString m_oRecentFiles = null;

		/// <summary>管理対象のファイルで参照されているファイルを列挙する情報を保持するリストを表します。</summary>
		private List<ReferFileInfo> m_oReferFileInfos = new List<ReferFileInfo>();

		/// <summary>初期フォルダへのパスを格納したリストを表します。</summary>
		private ArrayOfInitialFolder m_oInitialFolders = null;

		/// <summary>通信中メッセージダイアログを表します。</summary>
		protected Common.App.UI.Dialog.ProgressMessage m_oProgressMessage;

		/// <summary>保存中ファイルの状態を更新する処理を表します。</summary>
		public System.Action<bool> UpdateSavingFileStatusAction;

		/// <summary>デフォルトのフォルダへのパスを格納したリストを表します。</summary>
		private SortedList<EnumFileDialogType, string> m_oDefaultFolder = new SortedList<EnumFileDialogType, string>() {
			{ EnumFileDialogType.OpenMLFile, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenLayout, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenHeadTail, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenGlobal, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenGlobalTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenGlobalCheckTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectPasteGraphic, System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) },
			{ EnumFileDialogType.SelectImage, System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) },
			{ EnumFileDialogType.SelectGlobal, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectApplication, System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) },
			{ EnumFileDialogType.SelectGlobalCheckTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectHead, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectTail, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectGlobalTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectClassLibrary, LibString.GetRootedPathFromBasePath(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"\TELRIVIA\MLV6\SpecialEdit") },
			{ EnumFileDialogType.SelectCsvOrTxt, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectTxt, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenSort, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.OpenSortOrLayout, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectFileSearchFolder, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectFileConvertFolder, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectPrinterConvertFolder, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectCsv, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectLayout, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectInputData, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.CallInputData, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveLayout, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveHeadTail, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveGlobal, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveGlobalTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveGlobalCheckTable, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveTestPrintValue, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)},
			{ EnumFileDialogType.SaveJudgeValue, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)},
			{ EnumFileDialogType.SaveTableData, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveCheckTableData, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveGraphic, System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) },
			{ EnumFileDialogType.SaveOperatingEnvironment, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveFileSearchResult, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveFileConvertResult, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveSort, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveInputData, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveLog, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SaveError, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SavePrinter, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SavePrintHistory, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.LayoutOutputHistory, System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6\HistoryFiles") },
			{ EnumFileDialogType.SortOutputHistory, System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6\HistoryFiles") },
			{ EnumFileDialogType.SequenceOutputHistory, System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6\HistoryFiles") },
			{ EnumFileDialogType.ImportEnvironmentSettings, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) },
			{ EnumFileDialogType.SelectExcel, System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) }
		};
		#endregion

		#region Constructors

		/// <summary>ManagerBase の新しいインスタンスを初期化します。</summary>
		protected ManagerBase()
			: base(Const.ResourceFilePath)
		{
			// The base constructor registers this instance as the global Manager.File, so the
			// manager constructed last replaces any earlier one. OpenEditMode and OpenFileOnServer
			// reach the current manager through Manager.File rather than through this.
			Manager.File = this;
		}
		#endregion

		#region Delegates

		public delegate void SyncStatusChangedEventHandler();

		#endregion

		#region Events

		/// <summary>最近使用したファイルが更新された場合に発生します。</summary>
		public event EventHandler RecentFilesChanged;
		#endregion

		#region Properties

		/// <summary>
		/// Settable holder; the base class only stores the value and never reads it.
		/// </summary>
		public virtual MLFile MLPresetPrintMLFile { get; set; }

		/// <summary>グローバルファイルを保持しているかどうかを示す値を取得します。</summary>
		public virtual bool HasGlobal
		{
			// The base class holds no global file, so this stays false unless a derived manager
			// overrides it.
			get
			{
				return false;
			}
		}

		/// <summary>グローバルファイルを取得します。</summary>
		public virtual MLFile GlobalFile
		{
			// Goes with HasGlobal: null in the base class.
			get
			{
				return null;
			}
		}

		/// <summary>ファイルの文字コードを取得します。</summary>
		public string CodePageName
		{
			get
			{
				// With no file open, the name of the system default encoding is returned. This
				// means GetFileInfoDisplayItem always has some name to pass to
				// Encoding.GetEncoding.
				if (this.MLFile == null) {
					return System.Text.Encoding.Default.WebName;
				} else {
					return this.MLFile.CodePageName;
				}
			}
		}

		/// <summary>ファイルがサーバ上にあるかの状態を示す値を取得します。</summary>
		public bool IsSavedOnServer
		{
			get
			{
				// A file counts as on the server when its path lies under the Cache folder in the
				// application data folder. Both sides pass through GetPathWithLongPathPrefix so
				// that they are compared in the same form.
				string sCacheFolderPath = System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "Cache");
				string sFilePath = this.FilePath;
				sCacheFolderPath = MLFileManager.CommonIO.GetPathWithLongPathPrefix(sCacheFolderPath);
				sFilePath = MLFileManager.CommonIO.GetPathWithLongPathPrefix(sFilePath);
				// This is a case-sensitive prefix test on the raw strings, and no separator is
				// appended to the cache path before comparing.
				return sFilePath.StartsWith(sCacheFolderPath);
			}
		}

		/// <summary>
		/// This flag and FilePathBeforeClose are only stored here; callers set them before closing
		/// and read them back later.
		/// </summary>
		public bool IsSavedOnServerBeforeClose { get; set; }

		public string FilePathBeforeClose { get; set; }

		/// <summary>
		/// Sidecar settings for the open file. DetachPrintingInfo copies its CounterItems into the
		/// new settings it writes whenever this value is non-null.
		/// </summary>
		public MLFileSettings MLFileSettings { get; set; }

		/// <summary>外部ファイルを常に最新のファイル形式で保存するかどうかを示す値を取得または設定します。</summary>
		public bool IsSaveAsLatestMLV5FileVersion { get; set; }

		public virtual string LoginId
		{
			get
			{
				// The connection settings are reloaded on every read. The result is an empty
				// string when they are not SAS settings or when loading throws, because every
				// exception is swallowed. This value becomes part of the key used when loading or
				// creating MLFileSettings.
				string login = string.Empty;
				try {
					var svr = Common.App.Data.ServerConnectionSettings.Load().ConnectionSettings as Common.App.Data.SASConnectionSettings;
					if (svr != null) {
						login = svr.LoginId;
					}
				} catch { }
				return login;
			}
		}

		public virtual bool IsFileInServer
		{
			get
			{
				// Builds the cache path directly from the roaming application data folder as
				// TELRIVIA\MLV6\Cache, instead of from DataFolder as IsSavedOnServer does, and
				// tests Folder rather than FilePath.
				string cache = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6"), "Cache");
				cache = MLFileManager.CommonIO.GetPathWithLongPathPrefix(cache);
				return this.Folder.StartsWith(cache);
			}
		}

		/// <summary>
		/// Set by LoadDetachedPrintingInfo to a clone of the file taken before its printing
		/// settings are overwritten. ClonedGlobalMLFile holds a clone of the global file loaded
		/// there.
		/// </summary>
		public MLFile ClonedMLFile { get; set; }

		public MLFile ClonedGlobalMLFile { get; set; }

		public bool IsDetachedMLFileSettingsUpdated { get; set; }

		protected string TypeName
		{
			get { return "UndoRedoTypeName_File"; }
		}

		/// <summary>
		/// Get-only auto-property, so in the base class it stays null unless a derived class
		/// overrides it.
		/// </summary>
		protected virtual string InitialFileVersionFilePath { get; }
		#endregion

		#region Methods

		/// <summary>ファイルの種類に依存せず共通で使用する機能を初期化します。機能の初期化に失敗した場合は false を返します。</summary>
		/// <param name="sError">エラーメッセージを取得するための変数。</param>
		/// <returns>機能の初期化に成功した場合は true、失敗した場合は false。</returns>
		public override bool Initialize(out string sError)
		{
			// Every path through this method returns true and leaves sError empty; failures inside
			// LoadRecentFiles do not reach the return value here.
			sError = string.Empty;

			// 汎用処理～

			// XmlSerializerオブジェクトの初期化には、多大なファイルI/oが必要となり、
			// XmlSerializerの生成を繰り返す旨に時間を要等のデメリットが絶えないため、
			// 事前にオブジェクトを生成しておく。
			var ttt = new XmlSerializer(typeof(MLV5.Common.File.Data.MLFile));

			// Non-UI hosts stop here and never create the recent-file mutex or load the list.
			// SaveRecentFiles, UpdateRecentFiles and GetRecentFiles all need both of those.
			if (!Manager.App.IsCreateUIElement) {
				return true;
			}

			// UI関連の処理～

			// 最近使ったファイルの情報をロードする
			m_oRecentFileMutexObject = new System.Threading.Mutex(false, m_sRecentFileMutexName);
			// The mutex is created first, not owned initially, under a Global name. Every process
			// opening the same name shares one kernel object, so concurrent instances take turns
			// on the recent-file file.
			this.LoadRecentFiles();

			return true;
		}

		/// <summary>参考ファイルを取得します。</summary>
		/// <param name="sFilePath">情報を取得する参考ファイルのファイル名を表す文字列。</param>
		/// <returns>参考ファイルを表す MLFile オブジェクト。失敗した場合や参照ファイルが無い場合は null。</returns>
		public virtual MLFile GetReferFile(string sFilePath)
		{
			// With no file open there is nothing that refers to other files, so the result is
			// null.
			if (this.MLFile == null) {
				return null;
			}
			// Only paths already registered by LoadReferFiles are served. An unregistered path
			// returns null here and is not loaded on demand.
			ReferFileInfo oInfo = GetReferOpenFileInfo(sFilePath);
			if (oInfo == null) {
				return null;
			}

			// 以前に調べた時点から更新されているかをチェック
			string sDummy;
			// A relative reference is resolved against the open file's folder. The write time is
			// read before the file is opened, so it is the timestamp of the content about to be
			// loaded.
			string sRealFilePath = this.GetLoadSaveFilePath(oInfo.FilePath);
			DateTime? oWriteTime = Library.TryGetLastWriteTime(sRealFilePath);
			// No stream held means an earlier open or load failed, or the file was missing, so
			// another open is tried now. On any failure all three fields are reset, IsOpened stays
			// false, and the next call tries again.
			if (!oInfo.IsOpened) {
				if (!System.IO.File.Exists(sRealFilePath)) {
					oInfo.MLFile = null;
					oInfo.MLFileStream = null;
					oInfo.WriteTime = null;
				} else {
					System.IO.FileStream oStream = Library.OpenMLFile(sRealFilePath, EnumOpenMode.Refer, out sDummy);
					if (oStream == null) {
						oInfo.MLFile = null;
						oInfo.MLFileStream = null;
						oInfo.WriteTime = null;
					} else {
						MLFile oMLFile = Library.LoadMLFile(oStream, out sDummy);
						if (oMLFile == null) {
							// The stream opened but did not parse. It is closed here because oInfo
							// does not own it yet.
							Library.CloseMLFile(oStream);
							oInfo.MLFile = null;
							oInfo.MLFileStream = null;
							oInfo.WriteTime = null;
						} else {
							oInfo.MLFile = oMLFile;
							// Assigning MLFileStream closes any stream the entry already held,
							// through the property setter.
							oInfo.MLFileStream = oStream;
							oInfo.WriteTime = oWriteTime;
						}
					}
				}
			} else {
				// A stream is already held, so the file is reread only when its timestamp is known
				// and differs from the stored one. For example, stored 10:00 and now 10:05 causes
				// a reload from the same stream. If that load fails, the old MLFile and old
				// WriteTime are kept and the next call tries again.
				if (oWriteTime.HasValue && !oWriteTime.Equals(oInfo.WriteTime)) {
					MLFile oMLFile = Library.LoadMLFile(oInfo.MLFileStream, out sDummy);
					if (oMLFile != null) {
						oInfo.MLFile = oMLFile;
						oInfo.WriteTime = oWriteTime;
					}
				}
			}

			// May be null when the file is missing or could not be opened or parsed.
			return oInfo.MLFile;
		}

		/// <summary>参考ファイルを設定します。</summary>
		/// <param name="sFilePath">情報を設定する参考ファイルのファイル名を表す文字列。</param>
		/// <param name="oMLFile">設定する参考ファイルを表す MLFile オブジェクト。</param>
		/// <returns>参考ファイルを設定できた場合は true、設定できなかった場合は false。</returns>
		public virtual bool SetReferFile(string sFilePath, MLFile oMLFile)
		{
			if (this.MLFile == null) {
				return false;
			}
			ReferFileInfo oInfo = GetReferOpenFileInfo(sFilePath);
			if (oInfo == null) {
				return false;
			}

			// 一時利用ストリームは書き替えを許可しない
			if (!oInfo.IsOpened) {
				// Entries without a held stream are refused, so SetReferFile only works on
				// references that GetReferFile or LoadReferFiles opened successfully.
				return false;
			}

			// Only the in-memory MLFile is replaced; the stream and WriteTime are left as they
			// were. A later GetReferFile that sees a newer timestamp on disk will overwrite this
			// value with the reloaded file.
			oInfo.MLFile = oMLFile;
			return true;
		}

		/// <summary>参考ファイルを読み込みます。</summary>
		/// <returns>読み込み結果を表す値。</returns>
		public virtual EnumLoadResult LoadReferFiles()
		{
			string sDummy;
			bool bWarning = false;

			// With no file open, every cached reference is disposed, which closes its stream, and
			// the list is emptied.
			if (this.MLFile == null) {
				// 参考ファイルを開放
				foreach (ReferFileInfo oReferFileInfo in m_oReferFileInfos) {
					oReferFileInfo.Dispose();
				}
				m_oReferFileInfos.Clear();
				return EnumLoadResult.TargetClosed;
			}

			// 参考ファイル情報を更新
			List<string> oReferFileNames = MLFile.GetReferFileNames(false);
			// A null list of names counts as an error and leaves the cache exactly as it was.
			if (oReferFileNames == null) {
				return EnumLoadResult.Error;
			}

			// Names that resolve to the same file share one entry, because GetReferOpenFileInfo
			// compares resolved paths with EqualsFilePath. Duplicates in the list therefore add
			// only one entry.
			foreach (string sReferFileName in oReferFileNames) {
				ReferFileInfo oInfo = this.GetReferOpenFileInfo(sReferFileName);
				if (oInfo == null) {
					// 情報が無ければ参考ファイル情報を追加
					oInfo = new ReferFileInfo(this.GetLoadSaveFilePath(sReferFileName));
					m_oReferFileInfos.Add(oInfo);
				}

				// 参照ファイルの内容を読み込み
				if (!oInfo.IsOpened) {
					// Entries that already hold a stream are not reread here; refreshing a changed
					// file is left to GetReferFile's timestamp check.
					string sRealFilePath = this.GetLoadSaveFilePath(oInfo.FilePath);
					if (!System.IO.File.Exists(this.GetLoadSaveFilePath(sRealFilePath))) {
						oInfo.MLFile = null;
						oInfo.MLFileStream = null;
						oInfo.WriteTime = null;
					} else {
						// The timestamp is taken before opening, as in GetReferFile, so a later
						// comparison detects writes made after this load.
						DateTime? oWriteTime = Library.TryGetLastWriteTime(sRealFilePath);
						System.IO.FileStream oStream = Library.OpenMLFile(sRealFilePath, EnumOpenMode.Refer, out sDummy);
						if (oStream == null) {
							oInfo.MLFile = null;
							oInfo.MLFileStream = null;
							oInfo.WriteTime = null;
						} else {
							MLFile oMLFile = Library.LoadMLFile(oStream, out sDummy);
							if (oMLFile == null) {
								// The stream is closed because parsing failed and the entry was
								// never given ownership of it.
								Library.CloseMLFile(oStream);
								oInfo.MLFile = null;
								oInfo.MLFileStream = null;
								oInfo.WriteTime = null;
							} else {
								oInfo.MLFile = oMLFile;
								oInfo.MLFileStream = oStream;
								oInfo.WriteTime = oWriteTime;
							}
						}
					}
				}
			}

			// 参照の消滅したファイル情報を削除
			List<ReferFileInfo> oReferFileInfosToBeUnref = new List<ReferFileInfo>();
			foreach (ReferFileInfo oInfo in m_oReferFileInfos) {
				// An entry survives only if some current reference name resolves to its path. For
				// example, with names {"a.mlglex"} and folder C:\L, the entry for C:\L\b.mlglex is
				// disposed.
				if (oReferFileNames.Where(sName => Library.EqualsFilePath(this.GetLoadSaveFilePath(sName), oInfo.FilePath)).Count() == 0) {
					oInfo.Dispose();
					oReferFileInfosToBeUnref.Add(oInfo);
				}
			}
			// Entries are removed in a second pass because removing them from m_oReferFileInfos
			// inside the foreach above would invalidate that enumeration.
			foreach (ReferFileInfo oInfo in oReferFileInfosToBeUnref) {
				m_oReferFileInfos.Remove(oInfo);
			}

			if (bWarning) {
				return EnumLoadResult.Warning;
			}
			return EnumLoadResult.OK;
		}

		public virtual MLFileSettings GetMLFileSettings(out bool bDetachPrintingInfo)
		{
			// Convenience overload that uses the manager's open file and its path.
			return GetMLFileSettings(this.MLFile, this.FilePath, out bDetachPrintingInfo);
		}
		public virtual MLFileSettings GetMLFileSettings(MLFile oMLFile, string sFilePath, out bool bDetachPrintingInfo)
		{
			try {
				// A null anywhere along this chain throws, and that case is treated as printing
				// info not being detached.
				bDetachPrintingInfo = oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
			} catch {
				bDetachPrintingInfo = false;
			}
			if (!bDetachPrintingInfo) {
				// Null tells the caller there is no sidecar because detaching is switched off.
				return null;
			}
			Exception oEx;
			// A failed load leaves the exception unused and falls back to fresh settings built
			// from the file itself.
			var setData = MLFileSettings.Load(sFilePath, LoginId, out oEx);
			if (setData == null) {
				setData = new MLFileSettings(oMLFile, sFilePath, LoginId);
			}
			return setData;
		}

		/// <summary>最近使用したファイルのリストを取得します。</summary>
		/// <returns>最近使用したファイルのリストを表す List<string> オブジェクト。</returns>
		public List<string> GetRecentFiles()
		{
			// Returns a copy, so editing the returned list does not change the stored one.
			return m_oRecentFiles.ToList<string>();
		}

		/// <summary>ファイルの表示に関するパスを相対パスで取得します。</summary>
		/// <param name="sFilePath">変換する相対パスの基準となるパスを保持する文字列。</param>
		/// <returns>変換された相対パスを保持する文字列（相対パスに変換できない場合は全体パスで返します）。パスを変更しない場合は null。</returns>
		public string GetRelativeFilePath(string sFilePath)
		{
			try {
				if (string.IsNullOrEmpty(sFilePath)) {
					// Null or empty input gives null, which is also what a caught exception
					// returns below.
					return null;
				}

				// 相対パスの場合はそのまま
				if (!Path.IsPathRooted(sFilePath)) {
					return sFilePath;
				}

				// 新規作成中の場合は相対パス変換を行わない
				switch (this.OpenState) {
					// Closed, like CreateNew, has no saved folder, so the path is returned
					// unchanged.
					case EnumOpenState.Closed:
					case EnumOpenState.CreateNew:
						return sFilePath;
				}

				MLFile oMLFile = this.MLFile;
				if (oMLFile == null) {
					return sFilePath;
				}

				// 全体パスの場合は表示タイプに沿って文字列を加工
				if (oMLFile.FileInfoSettings.PathType == EnumPathType.Relative) {
					// Paths on a different root, such as C:\ against D:\ or a network share,
					// cannot be written relative to Folder, so they stay absolute.
					if (Path.GetPathRoot(this.Folder) != Path.GetPathRoot(sFilePath)) {
						return sFilePath;
					}
					return LibString.GetRelativePathFromBaseFolder(this.Folder, sFilePath);
				} else {
					// Files whose path type is Absolute keep rooted paths as they are.
					return sFilePath;
				}
			} catch (Exception eException) {
				// The exception is reported through HandleException and null is returned.
				this.HandleException(eException, true);
				return null;
			}
		}

		/// <summary>ファイルの表示に関するパスを全体パスで取得します。</summary>
		/// <param name="sFilePath">変換する全体パスの基準になる相対パスを保持する文字列。</param>
		/// <returns>変換された全体パスを保持する文字列。パスを変換しない場合は null。</returns>
		public string GetAbsoluteFilePath(string sFilePath)
		{
			try {
				if (string.IsNullOrEmpty(sFilePath)) {
					return null;
				}

				// 全体パスの場合はそのまま
				if (Path.IsPathRooted(sFilePath)) {
					return sFilePath;
				}
				//ML-FileManagerのパス用
				if (sFilePath.StartsWith("ml-file-manager:///")) {
					// Paths in the file-manager URI form are not file-system paths and are passed
					// through without being resolved.
					return sFilePath;
				}

				// 新規作成中の場合は相対パス変換を行わない
				switch (this.OpenState) {
					// Closed and CreateNew have no folder to resolve against. In other states the
					// relative path is rooted at SavingFolder rather than Folder, so while a save
					// to a new folder is pending, it resolves against the destination.
					case EnumOpenState.Closed:
					case EnumOpenState.CreateNew:
						return sFilePath;
				}

				// 相対パスの場合は全体パスに変換
				return LibString.GetRootedPathFromBaseFolder(this.SavingFolder, sFilePath);
			} catch (Exception eException) {
				this.HandleException(eException, true);
				return null;
			}
		}

		/// <summary>
		/// Same rules as the single-argument overload, but it resolves against the given base and
		/// skips the open-state check, so it also works with no file open.
		/// </summary>
		public string GetAbsoluteFilePath(string sFilePath, string sBasePath)
		{
			try {
				if (string.IsNullOrEmpty(sFilePath)) {
					return null;
				}

				// 全体パスの場合はそのまま
				if (Path.IsPathRooted(sFilePath)) {
					return sFilePath;
				}
				//ML-FileManagerのパス用
				if (sFilePath.StartsWith("ml-file-manager:///")) {
					return sFilePath;
				}

				// 相対パスの場合は全体パスに変換
				return LibString.GetRootedPathFromBaseFolder(sBasePath, sFilePath);
			} catch (Exception eException) {
				this.HandleException(eException, true);
				return null;
			}
		}

		/// <summary>表示用にファイルパスを取得します。</summary>
		/// <param name="sFilePath">表示用に変換するファイルパスを表す文字列。</param>
		/// <returns>表示用に変換したファイルパスを表す文字列。</returns>
		public string GetDisplayFilePath(string sFilePath)
		{
			MLFile oMLFile = this.MLFile;
			if (oMLFile == null) {
				return sFilePath;
			}
			// Uses the open file's own path type setting.
			return this.GetDisplayFilePath(sFilePath, oMLFile.FileInfoSettings.PathType);
		}

		/// <summary>表示用にファイルパスを取得します。</summary>
		/// <param name="sFilePath">表示用に変換するファイルパスを表す文字列。</param>
		/// <param name="eType">変換するパスの種類を表す値。</param>
		/// <returns>表示用に変換したファイルパスを表す文字列。</returns>
		public string GetDisplayFilePath(string sFilePath, EnumPathType eType)
		{
			if (this.MLFile == null) {
				return sFilePath;
			}

			// 新規作成中の場合は相対パス変換を行わない
			switch (this.OpenState) {
				case EnumOpenState.Closed:
				case EnumOpenState.CreateNew:
					return sFilePath;
			}

			// Only Relative and Absolute are converted; any other value passes through.
			// GetRelativeFilePath checks the file's own PathType as well, so asking for Relative
			// on a file set to Absolute still returns the absolute path.
			switch (eType) {
				case EnumPathType.Relative:
					return this.GetRelativeFilePath(sFilePath);

				case EnumPathType.Absolute:
					return this.GetAbsoluteFilePath(sFilePath);
			}
			return sFilePath;
		}

		/// <summary>指定したファイルの実体パスを取得します。</summary>
		/// <param name="sFilePath">指定するファイルパス。</param>
		/// <returns>指定したファイルの実体パス。</returns>
		public string GetLoadSaveFilePath(string sFilePath)
		{
			// Unlike the display conversions this resolves against Folder, the current location.
			// For example, with Folder C:\L the name "glb\g.mlglex" becomes a path rooted under
			// C:\L.
			if (this.MLFile == null) {
				return sFilePath;
			}

			switch (this.OpenState) {
				case EnumOpenState.Closed:
				case EnumOpenState.CreateNew:
					return sFilePath;
			}

			if (Path.IsPathRooted(sFilePath)) {
				return sFilePath;
			} else {
				return LibString.GetRootedPathFromBaseFolder(this.Folder, sFilePath);
			}
		}

		public string GetGlobalLoadSaveFilePath(string sFilePath)
		{
			// A rooted path is returned before any open-file check, so it works even with no file
			// open.
			if (Path.IsPathRooted(sFilePath)) {
				return sFilePath;
			}

			MLFile oMLFile = this.MLFile;
			if (oMLFile == null) {
				return string.Empty;
			}

			// Only Layout and HeadTail files carry a global file reference; every other type gives
			// an empty string.
			if (this.FileType != EnumFileType.Layout && this.FileType != EnumFileType.HeadTail) {
				return string.Empty;
			}

			if (string.IsNullOrEmpty(oMLFile.DesignSettings.GlobalInformationFile)) {
				return string.Empty;
			}

			// The path is resolved relative to the global file's folder, not the layout's. With a
			// layout in C:\L naming "g\x.mlglex", the input "t.mltblx" resolves under C:\L\g.
			return LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(GetLoadSaveFilePath(oMLFile.DesignSettings.GlobalInformationFile)), sFilePath);
		}

		/// <summary>初期フォルダを取得します。</summary>
		/// <param name="eFileDialogType">ファイルダイアログの種類を表す値。</param>
		/// <returns>初期フォルダを表す文字列。</returns>
		public string GetInitialFolder(EnumFileDialogType eFileDialogType)
		{
			try {
				string sError;
				// Loaded lazily on first use. LoadInitialFolder always leaves a non-null list,
				// even when it fails.
				if (m_oInitialFolders == null) {
					LoadInitialFolder(out sError);
				}
				// The first entry in list order for this dialog type wins. UpdateInitialFolder
				// replaces any earlier entry, so each type has at most one entry.
				foreach (InitialFolder oInfo in m_oInitialFolders.Where(oInfo => oInfo.FileDialogType == eFileDialogType)) {
					return oInfo.LastFolder;
				}

				// 指定に該当するものが無ければデフォルトのフォルダを返す
				if (m_oDefaultFolder.ContainsKey(eFileDialogType)) {
					return m_oDefaultFolder[eFileDialogType];
				}
				return string.Empty;
			} catch (Exception eException) {
				// Errors are reported and an empty string is returned, the same as for a type with
				// no default.
				this.HandleException(eException, true);
			}
			return string.Empty;
		}

		/// <summary>デフォルトのフォルダを取得します。</summary>
		/// <param name="eFileDialogType">ファイルダイアログの種類を表す値。</param>
		/// <returns>デフォルトのフォルダを表す文字列。</returns>
		public string GetDefaultFolder(EnumFileDialogType eFileDialogType)
		{
			// The lookup table only; saved folders are not consulted.
			if (m_oDefaultFolder.ContainsKey(eFileDialogType)) {
				return m_oDefaultFolder[eFileDialogType];
			}
			return string.Empty;
		}

		/// <summary>初期フォルダを更新します。</summary>
		/// <param name="eFileDialogType">ファイルダイアログの種類を表す値。</param>
		/// <param name="sLastFolder">前回開いているフォルダへのパスを表す文字列。</param>
		/// <returns>処理に成功した場合は true、失敗した場合は false。</returns>
		public bool UpdateInitialFolder(EnumFileDialogType eFileDialogType, string sLastFolder)
		{
			try {
				// Non-UI hosts do not persist folders, yet they still report success.
				if (!Manager.App.IsCreateUIElement) {
					return true;
				}
				// If the list was never loaded, the update is dropped and true is returned, so an
				// update made before the first GetInitialFolder is not saved.
				if (m_oInitialFolders == null) {
					return true;
				}
				// Earlier entries for the same dialog type are removed before the new one is added.
				foreach (InitialFolder oOld in m_oInitialFolders.Where(oInfo => oInfo != null && oInfo.FileDialogType == eFileDialogType).ToList()) {
					m_oInitialFolders.Remove(oOld);
				}
				// The new entry goes to the end of the list. Because the older ones were removed,
				// GetInitialFolder's first-match lookup finds it.
				m_oInitialFolders.Add(new InitialFolder(eFileDialogType, sLastFolder));

				string sError;
				// The whole list is rewritten to disk on every update.
				return SaveInitialFolder(out sError);
			} catch (Exception eException) {
				this.HandleException(eException, true);
			}
			return false;
		}

		/// <summary>ファイルパスから自動保存ファイル名を取得します。</summary>
		/// <param name="sFilePath">ファイルパスを表す文字列。</param>
		/// <returns>自動保存ファイル名を表す文字列。</returns>
		/// <remarks>自動保存ファイル名はファイル名の後に '$' を付けた表記とする。</remarks>
		public string GetAutoBackupFilePath(string sFilePath)
		{
			// Appends '$' to the whole path, extension included: "C:\L\a.mllayx" becomes
			// "C:\L\a.mllayx$".
			return string.Format(Const.AutoSaveFilePathFormat, sFilePath);
		}

		/// <summary>更新履歴情報を作成します。</summary>
		/// <param name="oFileInfoSettings">ファイル情報設定を表す FileInfoSettings オブジェクト。</param>
		/// <param name="bIsAutoSave">自動保存の場合は true、自動保存でない場合は false。</param>
		/// <returns>更新履歴情報を表す UpdateHistoryItem オブジェクト。</returns>
		/// <remarks>このメソッドは必要に応じて派生クラスで overrideします。</remarks>
		public virtual UpdateHistoryItem CreateUpdateHistoryItem(FileInfoSettings oFileInfoSettings, bool bIsAutoSave)
		{
			// The base class returns null, meaning no history entry is created unless a derived
			// class overrides this.
			return null;
		}

		/// <summary>ファイルを編集モードで開きます。</summary>
		/// <param name="sFilePath">ファイルパスを表す文字列。</param>
		/// <param name="oFileStream">編集モードで開いたファイルのストリームを表す FileStream オブジェクトの初期化に使用する変数。</param>
		/// <param name="bAllowDisposeFileStream">ファイルストリームの破棄を許可するかどうかを示す値を取得するための変数。</param>
		/// <param name="oMLFile">編集モードで開いたファイルの情報を格納した MLFile オブジェクトを初期化するための変数。</param>
		/// <param name="sError">エラーメッセージを取得するための変数。</param>
		/// <param name="eError">エラーコードを取得するための変数。</param>
		/// <returns>処理に成功した場合は true、失敗した場合は false。</returns>
		public virtual bool OpenEditMode(string sFilePath, out System.IO.FileStream oFileStream, out bool bAllowDisposeFileStream, out MLFile oMLFile, out string sError, out OpenEditModeError eError)
		{
			// All out values are set first so every return leaves them defined.
			// bAllowDisposeFileStream is always true in this implementation.
			oFileStream = null;
			bAllowDisposeFileStream = true;
			oMLFile = null;
			sError = string.Empty;
			eError = OpenEditModeError.OK;

			try {
				// This early check exists only to produce a FileNotFound code; the open below can
				// still fail on its own.
				if (!System.IO.File.Exists(sFilePath)) {
					sError = StringResource.MessageBoxText.FileNotFound;
					eError = OpenEditModeError.FileNotFound;
					return false;
				}

				// ファイルの存在を確認した直後ファイルが削除されたりアクセスできなくなったりする処理にも対応する
				oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
				if (oFileStream == null) {
					eError = OpenEditModeError.FileOpenFailed;
					return false;
				}
				oMLFile = Library.LoadMLFile(oFileStream, out sError);
				if (oMLFile == null) {
					eError = OpenEditModeError.FileLoadFailed;
					return false;
				}
				// 色付きプリンタのレイアウトがインポートされる場合は、ドライバをカラードライバに置き換えてカラー出力が正常動作するようにしておく
				if (oMLFile.DesignSettings != null && oMLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter) {
					if (Manager.File.MLFile != null && Manager.File.MLFile.SortSettings != null) {
						var layoutInfo = Manager.File.MLFile.SortSettings.LayoutInfos.FirstOrDefault(oElement => Library.EqualsFilePath(oElement.FullPath, sFilePath));
						if (layoutInfo != null) {
							// If the sort entry has a print ticket, that ticket sets the loaded
							// layout's printer driver and output ticket. Otherwise a ticket is
							// built from the layout's default printer and stored back into the
							// sort entry, so the next open takes the first branch.
							if (layoutInfo.PrintTicket != null) {
								var ps = Manager.Printer.ConvertPrintTicketToPrinterSettigns(oMLFile.DefaultPrinter, layoutInfo.PrintTicket);
								oMLFile.DesignSettings.UpdatePrinterDriver(ps, Manager.Printer.GetDriverName(ps.PrinterName), true);
								oMLFile.DesignSettings.OutputPrintTicket = layoutInfo.PrintTicket;
							} else if (!string.IsNullOrEmpty(oMLFile.DefaultPrinter)) {
								var dmyPrinterSettings = oMLFile.DesignSettings.CreateOutputPrinterSettings(oMLFile.DefaultPrinter, Manager.Printer.GetDriverName(oMLFile.DefaultPrinter));
								layoutInfo.PrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(dmyPrinterSettings);
							}
						}
					}
				}
				return true;
			} finally {
				// When loading failed the stream is closed and cleared, so a stream is never
				// handed back without a file. On success the caller owns the open stream.
				if (oFileStream != null && oMLFile == null) {
					Library.CloseMLFile(oFileStream);
					oFileStream = null;
				}
			}
		}

		/// <summary>ファイルを参考モードで開きます。</summary>
		/// <param name="sFilePath">ファイルパスを表す文字列。</param>
		/// <param name="oFileStream">参考モードで開いたファイルのストリームを表す FileStream オブジェクトの初期化に使用する変数。</param>
		/// <param name="bAllowDisposeFileStream">ファイルストリームの破棄を許可するかどうかを示す値を取得するための変数。</param>
		/// <param name="oMLFile">参考モードで開いたファイルの情報を格納した MLFile オブジェクトを初期化するための変数。</param>
		/// <param name="sError">エラーメッセージを取得するための変数。</param>
		/// <param name="eError">エラーコードを取得するための変数。</param>
		/// <returns>処理に成功した場合は true、失敗した場合は false。</returns>
		public virtual bool OpenReferMode(string sFilePath, out System.IO.FileStream oFileStream, out bool bAllowDisposeFileStream, out MLFile oMLFile, out string sError, out OpenEditModeError eError)
		{
			// Same contract as OpenEditMode, but it opens in Refer mode and makes no printer
			// changes.
			oFileStream = null;
			bAllowDisposeFileStream = true;
			oMLFile = null;
			sError = string.Empty;
			eError = OpenEditModeError.OK;

			try {
				if (!System.IO.File.Exists(sFilePath)) {
					sError = StringResource.MessageBoxText.FileNotFound;
					eError = OpenEditModeError.FileNotFound;
					return false;
				}

				// ファイルの存在を確認した直後ファイルが削除されたりアクセスできなくなったりする処理にも対応する
				oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
				if (oFileStream == null) {
					eError = OpenEditModeError.FileOpenFailed;
					return false;
				}
				oMLFile = Library.LoadMLFile(oFileStream, out sError);
				if (oMLFile == null) {
					eError = OpenEditModeError.FileLoadFailed;
					return false;
				}
				return true;
			} finally {
				// Closes the stream whenever no MLFile was produced, as in OpenEditMode.
				if (oFileStream != null && oMLFile == null) {
					Library.CloseMLFile(oFileStream);
					oFileStream = null;
				}
			}
		}

		/// <summary>開いたMLFileに対して、特定の要素のみを全て上書き更新します。</summary>
		/// <param name="oFileStream">ファイルのストリーム</param>
		/// <param name="oMLFile">新規に登録するMLFileオブジェクト。</param>
		/// <param name="sError">変換に失敗した場合に発生したエラーのメッセージを取得します。</param>
		/// <returns>処理に成功した場合は OK、失敗した場合は Error。</returns>
		public EnumResult SaveMLFilePartially(System.IO.FileStream oFileStream, MLFile oMLFile, out string sError)
		{
			sError = string.Empty;

			try {
				// Every result other than OK from the library save becomes Error; sError carries
				// whatever the library reported.
				var e = Library.SaveMLFilePartially(oFileStream, oMLFile, out sError);
				if (e != EnumSaveResult.OK) {
					return EnumResult.Error;
				}
				return EnumResult.OK;
			} catch (Exception oException) {
				// Exceptions are turned into an Error result, with their message placed in sError.
				sError = oException.Message;
			}
			return EnumResult.Error;
		}

		/// <summary>現在のファイルが基準のバージョン以上であるか確認します。</summary>
		/// <param name="oMLFile">確認対象レイアウトファイル。</param>
		/// <param name="nFileVersion">基準とするレイアウトファイルのバージョン。</param>
		/// <param name="eMLFileFormat">変換後のファイルタイプ EnumMLFileFormat オブジェクト。</param>
		/// <returns>現在のファイルが基準のバージョン以上であるかどうか。</returns>
		/// <remarks>
		/// ファイルが編集可能な状態で開かれていないときは InvalidOperationException。<br/>
		/// 引数 nFileVersion が 1 より小さいときは ArgumentOutOfRangeException。<br/>
		/// </remarks>
		public static bool IsMLFileVersionAtLeast(MLFile oMLFile, int nFileVersion, Common.App.EnumMLFileFormat eMLFileFormat)
		{
			if (oMLFile == null) {
				// A null file throws InvalidOperationException rather than ArgumentNullException,
				// as the remarks describe.
				throw new InvalidOperationException();
			}
			if (nFileVersion < 1) {
				throw new ArgumentOutOfRangeException();
			}
			// By default the comparison uses the file's recorded format and its output version.
			Common.App.EnumMLFileFormat eMLFileFormatOld = oMLFile.FileInfoSettings.FileFormat;
			int output = (int)oMLFile.FileInfoSettings.OutputFileVersion;
			// In PrinterConvert, an MLV5 layout is treated as MLV5 while keeping OutputFileVersion
			// as the number compared.
			if (Manager.App.ApplicationType == Common.App.EnumApplicationType.PrinterConvert && oMLFile.IsMLV5Layout()) {
				eMLFileFormatOld = Common.App.EnumMLFileFormat.MLV5;
			} else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint || Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPresetMaintenance || Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPresetPrint || Manager.App.ApplicationType == Common.App.EnumApplicationType.PrinterConvert) {
				// For these application types the format comes from CreatorProductName. A failed
				// parse leaves the enum's zero value, and for that value FileVersion is used
				// instead of MLFileVersion.
				Enum.TryParse<Common.App.EnumMLFileFormat>(oMLFile.CreatorProductName, out eMLFileFormatOld);
				output = eMLFileFormatOld == 0 ? oMLFile.FileVersion : oMLFile.MLFileVersion;
			}
			// Both the version and the format must match. With nFileVersion 3 and output 5 the
			// result is true only when the formats are equal; a different format gives false
			// whatever the version.
			return output >= nFileVersion && eMLFileFormatOld == eMLFileFormat;
		}

		/// <summary>現在のファイルが基準のバージョン以上であるか確認します。</summary>
		/// <param name="nFileVersion">基準とするレイアウトファイルのバージョン。</param>
		/// <param name="eMLFileFormat">変換後のファイルタイプ EnumMLFileFormat オブジェクト。</param>
		/// <returns>現在のファイルが基準のバージョン以上であるかどうか。</returns>
		/// <remarks>
		/// ファイルが編集可能な状態で開かれていないときは InvalidOperationException。<br/>
		/// 引数 nFileVersion が 1 より小さいときは ArgumentOutOfRangeException。<br/>
		/// </remarks>
		public bool IsMLFileVersionAtLeast(int nFileVersion, Common.App.EnumMLFileFormat eMLFileFormat)
		{
			// Instance form; it throws InvalidOperationException when no file is open.
			return IsMLFileVersionAtLeast(this.MLFile, nFileVersion, eMLFileFormat);
		}

		/// <summary>カスタム印刷情報をカスタム印刷情報ファイルに退避する</summary>
		/// <param name="oMLFile">MLV5ファイルMLFile</param>
		/// <param name="sLayoutPath">レイアウトファイル</param>
		/// <param name="oNewMLFileSettings">対象ファイルで使用する退避データファイル(null:常にnullが戻ります)</param>
		/// <returns>処理に成功した場合は OK、失敗した場合は Error。</returns>
		public EnumResult DetachPrintingInfo(MLFile oMLFile, string sLayoutPath, out MLFileSettings oNewMLFileSettings)
		{
			// oNewMLFileSettings stays null on every early return and whenever the settings cannot
			// be constructed.
			oNewMLFileSettings = null;
			try {
				//比較①旧形式ファイルチェック
				if (!oMLFile.IsFileVersionAtLeast(1, Common.App.EnumMLFileFormat.MLV6, false)) {
					// Files below MLV6 version 1 are left untouched and count as success. Neither
					// this return nor the one below restores the backed-up values.
					return EnumResult.OK;
				}
				//比較②カスタム印刷情報退避設定判定
				bool bDetachPrintingInfoOnOld;
				try {
					bDetachPrintingInfoOnOld = oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
				} catch (Exception) {
					bDetachPrintingInfoOnOld = false;
				}
				if (!bDetachPrintingInfoOnOld) {
					return EnumResult.OK;
				}
				//比較③対象ファイル情報取得
				try {
					// The sidecar is built from the file's current printing values, which are the
					// ones to preserve outside the layout.
					oNewMLFileSettings = new MLFileSettings(oMLFile, sLayoutPath, LoginId);
					if (MLFileSettings != null) {
						// The manager's own MLFileSettings is used here, not a parameter, so
						// counters carry over only when settings were attached to this manager.
						oNewMLFileSettings.CounterItems = MLFileSettings.CounterItems; //退避ファイルを置き換えるとき(Callではない時)にのみ情報を引き継がせる
					}
					//対象⑤退避ファイル書き出し
					string sOutPath;
					// Writes the sidecar. The output path is not used further.
					oNewMLFileSettings.Save(out sOutPath, false);
					return EnumResult.OK;
				} catch (Exception exp) {
					// A failure is reported and Error returned, but the finally block below still
					// restores the file's values.
					HandleException(exp, true);
					return EnumResult.Error;
				} finally {
					//対象④対象ファイルへ設定予定カスタム印刷情報のみオリジナルからコピー
					oMLFile.DefaultPrinter = oMLFile.OldDefaultPrinter;
					if (oMLFile.DefaultPrinter == null) {
						oMLFile.DefaultPrinter = string.Empty;
					}
					oMLFile.CloudPrinterName = oMLFile.OldCloudPrinterName;
					if (oMLFile.CloudPrinterName == null) {
						oMLFile.CloudPrinterName = string.Empty;
					}
					oMLFile.CloudPrinterDeviceName = oMLFile.OldCloudPrinterDeviceName;
					if (oMLFile.CloudPrinterDeviceName == null) {
						oMLFile.CloudPrinterDeviceName = string.Empty;
					}
					oMLFile.CloudPrinterDeviceID = oMLFile.OldCloudPrinterDeviceID;
					// Any device ID below 1, such as 0, is normalized to -1.
					if (oMLFile.CloudPrinterDeviceID < 1) {
						oMLFile.CloudPrinterDeviceID = -1;
					}
					oMLFile.PrintDestination = oMLFile.OldPrintDestination;
					oMLFile.CloudPrinterGroupFilter = oMLFile.OldCloudPrinterGroupFilter;
					if (oMLFile.CloudPrinterGroupFilter == null) {
						oMLFile.CloudPrinterGroupFilter = string.Empty;
					}
					oMLFile.CloudPrinterGroupName = oMLFile.OldCloudPrinterGroupName;
					if (oMLFile.CloudPrinterGroupName == null) {
						oMLFile.CloudPrinterGroupName = string.Empty;
					}
					oMLFile.CloudPrinterGroupID = oMLFile.OldCloudPrinterGroupID;
					if (oMLFile.CloudPrinterGroupID == null) {
						oMLFile.CloudPrinterGroupID = string.Empty;
					}
					if (oMLFile.InputSettings != null) {
						oMLFile.InputSettings.OdbcSettings = oMLFile.InputSettings.OldOdbcSettings;
						if (oMLFile.InputSettings.OdbcSettings == null) {
							// When no backed-up value exists an empty settings object is used, so
							// these fields are never left null.
							oMLFile.InputSettings.OdbcSettings = new Input.Data.OdbcSettings();//旧形式には存在しない為、*なら nullにしない。
						}
						oMLFile.InputSettings.ExcelSettings = oMLFile.InputSettings.OldExcelSettings;
						if (oMLFile.InputSettings.ExcelSettings == null) {
							oMLFile.InputSettings.ExcelSettings = new Input.Data.ExcelSettings();//旧形式には存在しない為、*なら nullにしない。
						}
						// The detach flag is read from the current settings before they are
						// replaced. It is written onto the restored settings so the saved file
						// still records that printing info is detached.
						bool bNewDetachPrintingInfo = false;
						if (oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.PrintSettings != null) {
							bNewDetachPrintingInfo = oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
						}
						oMLFile.InputSettings.PrintOperationSettings = oMLFile.InputSettings.OldPrintOperationSettings;
						if (oMLFile.InputSettings.PrintOperationSettings == null) {
							oMLFile.InputSettings.PrintOperationSettings = new Input.Data.PrintOperationSettings();//旧形式には存在しない為、*なら nullにしない。
						}
						if (oMLFile.InputSettings.PrintOperationSettings != null && oMLFile.InputSettings.PrintOperationSettings.PrintSettings != null) {
							oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo = bNewDetachPrintingInfo;
						}
						oMLFile.InputSettings.ExternalFileSettings = oMLFile.InputSettings.OldExternalFileSettings;
						if (oMLFile.InputSettings.ExternalFileSettings == null) {
							oMLFile.InputSettings.ExternalFileSettings = new Input.Data.ExternalFileSettings();//旧形式には存在しない為、*なら nullにしない。
						}
					}
					if (oMLFile.DesignSettings != null) {
						// The current PaperFeedV is saved before the restore, so the value in use
						// is kept instead of the backed-up one.
						Common.Design.Data.PrintDetailSettings oRePrintDetailSettings = null;
						if (oMLFile.DesignSettings.PrintDetailSettings != null) {
							oRePrintDetailSettings = oMLFile.DesignSettings.PrintDetailSettings.Clone() as Common.Design.Data.PrintDetailSettings;
						}
						oMLFile.DesignSettings.PrintDetailSettings = oMLFile.DesignSettings.OldPrintDetailSettings;
						oMLFile.DesignSettings.BackPrintDetailSettings = oMLFile.DesignSettings.OldBackPrintDetailSettings;
						if (oMLFile.DesignSettings.PrintDetailSettings == null) {
							oMLFile.DesignSettings.PrintDetailSettings = new Common.Design.Data.PrintDetailSettings();
						}
						if (oMLFile.DesignSettings.BackPrintDetailSettings == null) {
							// Like the front settings, the back settings fall back to a new empty
							// object when no backup exists.
							oMLFile.DesignSettings.BackPrintDetailSettings = new Common.Design.Data.BackPrintDetailSettings();
						}
						if (oRePrintDetailSettings != null) {
							oMLFile.DesignSettings.PrintDetailSettings.PaperFeedV = oRePrintDetailSettings.PaperFeedV;//レイアウト閉じた時に＋－反転防止
						}
					}
				}
			} catch (Exception) {
				//欲しい情報なし
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// Counterpart of DetachPrintingInfo. It overlays the sidecar's printing values onto the
		/// file in place and returns the settings, or null when not applicable or on any failure.
		/// </summary>
		public MLFileSettings LoadDetachedPrintingInfo(MLFile oMLFile, string oLayoutFilePath, MLFile oGlobalMLFile = null)
		{
			try {
				//比較①旧形式ファイルチェック
				if (!oMLFile.IsFileVersionAtLeast(1, Common.App.EnumMLFileFormat.MLV6, false)) {
					// Same eligibility tests as DetachPrintingInfo; files that fail them get null
					// and are left unchanged.
					return null;
				}
				//比較②カスタム印刷情報退避設定判定
				bool bDetachPrintingInfoOnOld;
				try {
					bDetachPrintingInfoOnOld = oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
				} catch (Exception) {
					bDetachPrintingInfoOnOld = false;
				}
				if (!bDetachPrintingInfoOnOld) {
					return null;
				}
				//対象ファイル情報取得
				Exception oOutException;
				// When no sidecar can be loaded, settings built from the file stand in, so the
				// steps below always have an object.
				MLFileSettings oLastSaveMLFileSettings = MLFileSettings.Load(oLayoutFilePath, LoginId, out oOutException);
				if (oLastSaveMLFileSettings == null) {
					oLastSaveMLFileSettings = new MLFileSettings(oMLFile, oLayoutFilePath, LoginId);
				}
				//バックアップMLFileを作成
				ClonedMLFile = oMLFile.Clone() as MLFile;
				// The backup must come before the overwrite below, because DetachPrintingInfo and
				// RestoreMLFileOldSettings later put these recorded values back.
				BackupMLFileOldSettings(ref oMLFile);
				//対象ファイルへ設定判定に退避判定退避ファイル情報を
				oMLFile.DefaultPrinter = oLastSaveMLFileSettings.DefaultPrinter ?? oMLFile.DefaultPrinter;
				oMLFile.CloudPrinterName = oLastSaveMLFileSettings.CloudPrinterName ?? oMLFile.CloudPrinterName;
				oMLFile.CloudPrinterDeviceName = oLastSaveMLFileSettings.CloudPrinterDeviceName ?? oMLFile.CloudPrinterDeviceName;
				oMLFile.CloudPrinterDeviceID = oLastSaveMLFileSettings.CloudPrinterDeviceID;
				oMLFile.PrintDestination = oLastSaveMLFileSettings.PrintDestination;
				oMLFile.CloudPrinterGroupID = oLastSaveMLFileSettings.CloudPrinterGroupID ?? oMLFile.CloudPrinterGroupID;
				oMLFile.CloudPrinterGroupName = oLastSaveMLFileSettings.CloudPrinterGroupName ?? oMLFile.CloudPrinterGroupName;
				oMLFile.CloudPrinterGroupFilter = oLastSaveMLFileSettings.CloudPrinterGroupFilter ?? oMLFile.CloudPrinterGroupFilter;
				if (oMLFile.DesignSettings != null) {
					// PaperFeedV is kept from the file's own settings even when the sidecar's
					// settings replace them.
					Common.Design.Data.PrintDetailSettings oRePrintDetailSettings = oMLFile.DesignSettings.PrintDetailSettings.Clone() as Common.Design.Data.PrintDetailSettings;
					oMLFile.DesignSettings.PrintDetailSettings = oLastSaveMLFileSettings.PrintDetailSettings ?? oMLFile.DesignSettings.PrintDetailSettings;
					oMLFile.DesignSettings.BackPrintDetailSettings = oLastSaveMLFileSettings.BackPrintDetailSettings ?? oMLFile.DesignSettings.BackPrintDetailSettings;
					if (oRePrintDetailSettings != null) {
						oMLFile.DesignSettings.PrintDetailSettings.PaperFeedV = oRePrintDetailSettings.PaperFeedV;//レイアウト閉じた時に＋－反転防止
					}
				}
				if (oMLFile.InputSettings != null) {
					oMLFile.InputSettings.ExternalFileSettings = oLastSaveMLFileSettings.ExternalFileSettings ?? oMLFile.InputSettings.ExternalFileSettings;
					oMLFile.InputSettings.PrintOperationSettings = oLastSaveMLFileSettings.PrintOperationSettings ?? oMLFile.InputSettings.PrintOperationSettings;
					// The detach flag is forced on after swapping, because sidecar settings may
					// carry false, and DetachPrintingInfo checks this flag on the next save.
					if (oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo == false) {
						oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo = true;
					}
					oMLFile.InputSettings.OdbcSettings = oLastSaveMLFileSettings.OdbcSettings ?? oMLFile.InputSettings.OdbcSettings;
					oMLFile.InputSettings.ExcelSettings = oLastSaveMLFileSettings.ExcelSettings ?? oMLFile.InputSettings.ExcelSettings;
				}
				//【カウンタ更新】
				//グローバルファイルの取得
				string sGlobalFilePath = string.Empty;
				try {
					if (oMLFile.DesignSettings != null) {
						// The global path lookup is guarded, so a failure just means no global
						// file is loaded.
						sGlobalFilePath = oMLFile.DesignSettings.GlobalInformationFile;
					}
				} catch {
					sGlobalFilePath = string.Empty;
				}

				MLFile oGlobalFile = null;
				string sDummy;
				if (!string.IsNullOrEmpty(sGlobalFilePath)) {
					// A relative global path is resolved against the layout file's folder and
					// loaded fresh from disk.
					sGlobalFilePath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(oLayoutFilePath), sGlobalFilePath);
					oGlobalFile = Library.LoadMLFile(sGlobalFilePath, out sDummy);
				}
				if (oGlobalFile != null) {
					ClonedGlobalMLFile = oGlobalFile.Clone() as MLFile;
				}
				// Counters are applied to the file using the caller's global file when one is
				// given, otherwise the one just loaded, which may be null.
				if (oLastSaveMLFileSettings.CounterItems != null) {
					MLFile global = oGlobalFile;
					if (oGlobalMLFile != null) {
						global = oGlobalMLFile;
					}
					oLastSaveMLFileSettings.CounterItems.SetMLFile(oMLFile, global, out sDummy, true);
				}
				return oLastSaveMLFileSettings;
			} catch (Exception) {
				//欲しい情報なし
			}
			// Every exception is swallowed, so the caller cannot tell a failure apart from "not
			// detached"; the file may already have been partly changed.
			return null;
		}

		/// <summary>
		/// Records the current values in the Old fields. Settings objects are stored by reference,
		/// so later in-place edits to those objects also show through the backups.
		/// </summary>
		public void BackupMLFileOldSettings(ref MLFile oMLFile)
		{
			if (oMLFile == null) {
				return;
			}
			oMLFile.OldDefaultPrinter = oMLFile.DefaultPrinter;
			oMLFile.OldCloudPrinterName = oMLFile.CloudPrinterName;
			oMLFile.OldCloudPrinterDeviceName = oMLFile.CloudPrinterDeviceName;
			oMLFile.OldCloudPrinterDeviceID = oMLFile.CloudPrinterDeviceID;
			oMLFile.OldPrintDestination = oMLFile.PrintDestination;
			oMLFile.OldCloudPrinterGroupID = oMLFile.CloudPrinterGroupID;
			oMLFile.OldCloudPrinterGroupName = oMLFile.CloudPrinterGroupName;
			oMLFile.OldCloudPrinterGroupFilter = oMLFile.CloudPrinterGroupFilter;
			if (oMLFile.InputSettings != null) {
				oMLFile.InputSettings.OldOdbcSettings = oMLFile.InputSettings.OdbcSettings;
				oMLFile.InputSettings.OldExcelSettings = oMLFile.InputSettings.ExcelSettings;
				oMLFile.InputSettings.OldExternalFileSettings = oMLFile.InputSettings.ExternalFileSettings;
				oMLFile.InputSettings.OldPrintOperationSettings = oMLFile.InputSettings.PrintOperationSettings;
			}
			if (oMLFile.DesignSettings != null) {
				oMLFile.DesignSettings.OldPrintDetailSettings = oMLFile.DesignSettings.PrintDetailSettings;
				oMLFile.DesignSettings.OldBackPrintDetailSettings = oMLFile.DesignSettings.BackPrintDetailSettings;
			}
		}

		/// <summary>
		/// Exact inverse of BackupMLFileOldSettings. Unlike the restore in DetachPrintingInfo, it
		/// does not normalize null values.
		/// </summary>
		public void RestoreMLFileOldSettings(ref MLFile oMLFile)
		{
			if (oMLFile == null) {
				return;
			}
			oMLFile.DefaultPrinter = oMLFile.OldDefaultPrinter;
			oMLFile.CloudPrinterName = oMLFile.OldCloudPrinterName;
			oMLFile.CloudPrinterDeviceName = oMLFile.OldCloudPrinterDeviceName;
			oMLFile.CloudPrinterDeviceID = oMLFile.OldCloudPrinterDeviceID;
			oMLFile.PrintDestination = oMLFile.OldPrintDestination;
			oMLFile.CloudPrinterGroupID = oMLFile.OldCloudPrinterGroupID;
			oMLFile.CloudPrinterGroupName = oMLFile.OldCloudPrinterGroupName;
			oMLFile.CloudPrinterGroupFilter = oMLFile.OldCloudPrinterGroupFilter;
			if (oMLFile.InputSettings != null) {
				oMLFile.InputSettings.OdbcSettings = oMLFile.InputSettings.OldOdbcSettings;
				oMLFile.InputSettings.ExcelSettings = oMLFile.InputSettings.OldExcelSettings;
				oMLFile.InputSettings.ExternalFileSettings = oMLFile.InputSettings.OldExternalFileSettings;
				oMLFile.InputSettings.PrintOperationSettings = oMLFile.InputSettings.OldPrintOperationSettings;
			}
			if (oMLFile.DesignSettings != null) {
				oMLFile.DesignSettings.PrintDetailSettings = oMLFile.DesignSettings.OldPrintDetailSettings;
				oMLFile.DesignSettings.BackPrintDetailSettings = oMLFile.DesignSettings.OldBackPrintDetailSettings;
			}
		}

		public virtual EnumResult GetFileReferenceLocation(out Common.App.EnumFileReferenceLocation eFileReferenceLocation)
		{
			// Starts as NotSpecified. It becomes Local without an online license, or when the open
			// file is an MLV5 layout. The result is always OK.
			eFileReferenceLocation = Common.App.EnumFileReferenceLocation.NotSpecified;
			if (!Manager.App.IsOnlineLicense) {
				eFileReferenceLocation = Common.App.EnumFileReferenceLocation.Local;
			}
			if ((Manager.File != null)
				&& (Manager.File.MLFile != null)
				&& (Manager.File.MLFile.IsMLV5Layout())) {
				eFileReferenceLocation = Common.App.EnumFileReferenceLocation.Local;
			}
			return EnumResult.OK;
		}

		/// <summary>ML-FileManager表示で出力先を開く</summary>
		public (EnumResult,string,string,EnumImageCompensation?) OpenFromServer(EnumFileType fileType, bool showImageFiles = false, bool showAllFiles = false)
		{
			try {
				// Without the file-manager service running, the user is warned and Error is
				// returned.
				if (!Common.MLFileManager.ServiceManager.IsRunning()) {
					TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(GetBaseString("MessageBoxText.W_MLFileManagerServiceNotRunning"));
					return (EnumResult.Error, string.Empty, string.Empty, null);
				}
				//オフラインアクセス禁止時はサーバに接続できなければローカルファイルを開くよう促し、キャンセルだと処理を抜けます
				if (Manager.App.MaintenanceSettings != null && Manager.App.MaintenanceSettings.ServerSettings?.DisableOfflineAccess == true) {
					var fileManagerService = Common.MLFileManager.FileManagerServiceClient.Create();
					try {
						fileManagerService.Open();
						if (!fileManagerService.CanConnectToServer()) {
							var rrLocal = TELRIVIA.MLV5.Controls.MessageBoxBase.ShowQuestionLevelMessage(GetBaseString("MessageBoxText.Q_CannotConnectToServerOpenLocalFile"),MessageBoxButton.YesNo);
							if (rrLocal == MessageBoxResult.Yes) {
								return (EnumResult.Error, string.Empty, string.Empty, null);
							} else {
								return (EnumResult.Cancel, string.Empty, string.Empty, null);
							}
						}
					} finally {
						// A faulted WCF channel throws on Close, so the channel is closed only
						// while it is not faulted.
						if (fileManagerService != null && fileManagerService.State != CommunicationState.Faulted) {
							fileManagerService.Close();
						}
					}
				}
				// The selected view model in Item1 is discarded; only the path, folder and image
				// setting are passed on.
				var result = OpenFileOnServer(fileType, showImageFiles, showAllFiles);
				// An empty path means the dialog was cancelled.
				if (string.IsNullOrWhiteSpace(result.Item2)) {
					return (EnumResult.Cancel, string.Empty, string.Empty, null);
				}
				return (EnumResult.OK,result.Item2,result.Item3,result.Item4);
			} catch (Exception e) {
				this.HandleException(e, true);
				return (EnumResult.Error, string.Empty, string.Empty, null);
			}
		}
		#endregion

		#region Methods (protected)

		/// <summary>最近使用したファイルの保存先パスを取得します。</summary>
		protected abstract string RecentFilePath { get; }

		/// <summary>初期フォルダの保存先パスを取得します。</summary>
		protected abstract string InitialFolderFilePath { get; }

		protected abstract Version InitialFolderAppVersion { get; }

		/// <summary>ファイルを開いている状態かどうかを示す値を取得します。</summary>
		public abstract bool IsOpened { get; }

		/// <summary>ファイルの状態を取得します。</summary>
		public abstract EnumOpenState OpenState { get; }

		/// <summary>ファイルパスを取得します。</summary>
		public abstract string FilePath { get; }

		/// <summary>保存予定のファイルパスを取得または設定します。</summary>
		protected abstract string SavingFilePath { get; set; }

		/// <summary>ファイルの種類を取得します。</summary>
		public abstract EnumFileType FileType { get; }

		/// <summary>ファイルの所定のフォルダを取得します。</summary>
		public abstract string Folder { get; }

		/// <summary>ファイルの保存予定のフォルダを取得します。</summary>
		protected abstract string SavingFolder { get; }

		/// <summary>ファイル情報を取得します。</summary>
		public abstract MLFile MLFile { get; }

		/// <summary>ファイルサーバから対象ファイルを選択するダイアログを表示し、選択したサーバファイル情報を戻します。</summary>
		protected (SASTransfer.UI.ViewModel.SasFileViewModel, string, string, EnumImageCompensation? ) OpenFileOnServer(EnumFileType fileType, bool showImageFiles, bool showAllFiles = false)
		{
			// ServerSettings is dereferenced directly, so server settings must be present before
			// this is called.
			var homeFolder = Manager.App.MaintenanceSettings.ServerSettings.HomeFolder;
			//開く
			var path = string.Empty;
			SASTransfer.UI.ViewModel.SasFileViewModel selected = null;
			string initialFolder;
			string dummy;
			// Initial folders are reloaded from disk on every call, which discards any list
			// already in memory.
			Manager.File.LoadInitialFolder(out dummy);
			// OpenServerMLFile has no default folder, so this is empty until one has been saved.
			initialFolder = Manager.File.GetInitialFolder(EnumFileDialogType.OpenServerMLFile);
			EnumImageCompensation? imageCompensatorType = null;
			// Passing true for isOpen skips the Public/Design restriction that GetServerFiles
			// applies to save dialogs.
			var files = GetServerFiles(true, false, fileType, homeFolder, showImageFiles);
			//【開く】ダイアログではアプリケーションが対象とするファイルだけを扱う
			switch (Manager.App.ApplicationType) {
				// MLDesign hides mldenx files. MLPrint keeps only mllayx and mldenx files plus the
				// dummy.file placeholder entries. Other applications use the list unchanged.
				case Common.App.EnumApplicationType.MLDesign:
					files = files.Where(f => !f.Extension.Equals("mldenx", StringComparison.OrdinalIgnoreCase)).ToArray();
					break;
				case Common.App.EnumApplicationType.MLPrint:
					files = files
						.Where(
							f => f.Extension.Equals("mllayx", StringComparison.OrdinalIgnoreCase)
							|| f.Extension.Equals("mldenx", StringComparison.OrdinalIgnoreCase)
							|| (f.Name == "dummy" && f.Extension.Equals("file"))).ToArray();
					break;
			}
			var dialog = new SASTransfer.UI.Dialog.SasDialog(SASTransfer.UI.Dialog.SasDialogType.Open, files, initialFolder, homeFolder, false, Manager.App.ApplicationType, showImageFiles);
			dialog.ShowDialog();
			// On OK the parent directory is recorded as the next initial folder, and the path is
			// built from the server directory and display name with slashes turned into
			// backslashes.
			if (dialog.Result == EnumResult.OK) {
				initialFolder = dialog.SelectedSasFile.Parent.FullDirectory;
				selected = dialog.SelectedSasFile;
				imageCompensatorType = dialog.ImageCompensation;
				Manager.File.UpdateInitialFolder(EnumFileDialogType.OpenServerMLFile, initialFolder);
				path = Common.MLFileManager.CommonIO.GetFullPath(Path.Combine(selected.SasFile.Directory, selected.DisplayName).Replace('/', '\\'));
			}
			// On cancel the selection is null, the path is empty, and initialFolder is the
			// starting folder.
			return (selected, path, initialFolder, imageCompensatorType);
		}

		/// <summary>指定された拡張子(fileType)のSasFileを返します。</summary>
		protected Common.Transfer.Sas.SasFile[] GetServerFiles(bool isOpen, bool isPublishFile, EnumFileType fileType, string homeFolder, bool showImageFiles)
		{
			// Starts empty, so any failure while talking to the service still returns an empty
			// array rather than null.
			Common.Transfer.Sas.SasFile[] serverSasFiles = Array.Empty<Common.Transfer.Sas.SasFile>();
			var dic = new Dictionary<string, SASTransfer.UI.ViewModel.SasFileViewModel>();
			var client = Common.MLFileManager.FileManagerServiceClient.Create();
			try {
				client.Open();
				// The connectivity result only sets IsOffline on the entries synthesized below.
				var connectOnline = client.CanConnectToServer();
				var fileFromServer = client.GetAllFilesFromServer();
				if (fileFromServer != null) {
					//公用、設計用フォルダがサーバに無ければ、ローカルに用意してアップロードする
					if (!(fileFromServer.Keys.Any(f => f.StartsWith("Public")))) {
						var localImportFolder = System.IO.Path.Combine(CommonConst.FilePath.LocalData.MLFileManager.CacheBasePath, "Public");
						var dmyFile = System.IO.Path.Combine(localImportFolder, "dummy.file");
						Common.MLFileManager.CommonIO.PopulateEmptyFolder(localImportFolder);
						if (System.IO.File.Exists(dmyFile)) {
							client.Sync(dmyFile, Common.MLFileManager.EnumSyncType.Upload);
						}
					}
					if (!(fileFromServer.Keys.Any(f => f.StartsWith("Design")))) {
						var localImportFolder = System.IO.Path.Combine(CommonConst.FilePath.LocalData.MLFileManager.CacheBasePath, "Design");
						var dmyFile = System.IO.Path.Combine(localImportFolder, "dummy.file");
						Common.MLFileManager.CommonIO.PopulateEmptyFolder(localImportFolder);
						if (System.IO.File.Exists(dmyFile)) {
							client.Sync(dmyFile, Common.MLFileManager.EnumSyncType.Upload);
						}
					}
				}
				// The displayed list comes from the local cache, not from the server listing read
				// above.
				var filesForDisplay = client.GetAllFilesFromCache(); //UIに表示するファイルのみ欲しい
				var list = new List<Common.Transfer.Sas.SasFile>();
				foreach (KeyValuePair<string, SASTransfer.UI.ViewModel.SasFileViewModel> f in filesForDisplay) {
					var item = f.Value;
					// Cache entries without server data get one synthesized from the cache key.
					// For example, "Design\a\x.mllayx" gives FileName "x.mllayx", Name "x",
					// Extension "mllayx" and Directory "/Design/a".
					if (item.SasFile == null) {
						item.SasFile = new Common.Transfer.Sas.SasFile() {
							FileName = System.IO.Path.GetFileName(f.Key),
							Name = System.IO.Path.GetFileNameWithoutExtension(f.Key),
							Extension = System.IO.Path.GetExtension(f.Key).Replace(".", string.Empty),
							Directory = new string(System.IO.Path.GetDirectoryName(f.Key).Replace('\\', '/').Prepend('/').ToArray()),
							Cached = true,
							IsOffline = !connectOnline
						};
					}
					list.Add(item.SasFile);
				}
				serverSasFiles = list.ToArray();
			} catch (Exception) {
			} finally {
				// Any exception above is swallowed, leaving the empty array. The channel is closed
				// only while it is not faulted.
				if (client != null && client.State != CommunicationState.Faulted) {
					client.Close();
				}
			}
			// Save dialogs are limited to the Public or Design tree under the home folder. For
			// example, homeFolder "Org\Team" limits publishing to directories starting with
			// "/Org/Team/Public".
			if (serverSasFiles != null && !isOpen) {
				if (isPublishFile) {
					string publicFolderName = @"/Public";
					if (!String.IsNullOrWhiteSpace(homeFolder)) {
						publicFolderName = @"/" + homeFolder.Replace('\\', '/') + @"/Public";
					}
					serverSasFiles = serverSasFiles.Where(s => !String.IsNullOrWhiteSpace(s.Directory) && s.Directory.StartsWith(publicFolderName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
				} else {
					string designFolderName = @"/Design";
					if (!String.IsNullOrWhiteSpace(homeFolder)) {
						designFolderName = @"/" + homeFolder.Replace('\\', '/') + @"/Design";
					}
					serverSasFiles = serverSasFiles.Where(s => !String.IsNullOrWhiteSpace(s.Directory) && s.Directory.StartsWith(designFolderName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
				}
			}
			//ホームフォルダ名がついているフォルダ名から、ホームフォルダ名を除外する
			if (!String.IsNullOrWhiteSpace(homeFolder)) {
				// The home folder segments are stripped from the front. With "Org\Team", the
				// directory "/Org/Team/Design/a" becomes "Design/a", with no leading slash.
				foreach (var item in serverSasFiles) {
					var splitHome = homeFolder.Split('\\');
					var directoryWork = item.Directory.Replace('/', '\\').Split('\\').Where(s => !String.IsNullOrWhiteSpace(s)).ToArray();
					directoryWork = directoryWork.ToList().Skip(splitHome.Length).ToArray();
					item.Directory = string.Join("/", directoryWork);
				}
			}
			// "file" is always allowed, so placeholder entries stay visible in the dialog.
			var fileExtensionFilter = new List<string> { "file" };
			//【開く】ダイアログではアプリケーションが対象とするファイルだけを扱う
			if (serverSasFiles != null && fileType != EnumFileType.Unknown) {
				var secondFilter = string.Empty;
				// Each file type adds its own extensions; Layout accepts both mllayx and mllay.
				switch (fileType) {
					case EnumFileType.Layout:
						fileExtensionFilter.Add("mllayx");
						fileExtensionFilter.Add("mllay");
						break;
					case EnumFileType.HeadTail:
						fileExtensionFilter.Add("mlhtlx");
						break;
					case EnumFileType.Global:
						fileExtensionFilter.Add("mlglex");
						break;
					case EnumFileType.GlobalTable:
						fileExtensionFilter.Add("mltblx");
						break;
					case EnumFileType.GlobalCheckTable:
						fileExtensionFilter.Add("mlchkx");
						break;
					case EnumFileType.Sort:
						fileExtensionFilter.Add("mldenx");
						break;
					default:
						secondFilter = string.Empty;
						break;
				}
				if (!string.IsNullOrWhiteSpace(secondFilter)) {
					fileExtensionFilter.Add(secondFilter);
				}
			} else {
				// An Unknown file type allows every ML extension.
				fileExtensionFilter.AddRange(new string[] {
					"mllayx",
					"mlhtlx",
					"mlglex",
					"mltblx",
					"mlchkx",
					"mllay",
					"mldenx",
				});
			}
			if (showImageFiles) {
				//画像ファイルを表示する場合は画像の拡張子で絞り込む
				var filForImageFile = new List<string> { "bmp", "gif", "jpg", "jpeg", "jpe", "jfif", "png", "tif", "tiff", "wmf", "emf" };
				fileExtensionFilter.Clear();
				fileExtensionFilter.AddRange(fileExtensionFilter);
				// In image mode the filter ends up holding only the image extensions.
				fileExtensionFilter.AddRange(filForImageFile);
			}
			if (serverSasFiles != null) {
				// Extensions are compared case-insensitively, so "MLLAYX" also matches.
				serverSasFiles = serverSasFiles.Where(f => fileExtensionFilter.Contains(f.Extension, StringComparer.InvariantCultureIgnoreCase)).ToArray();
			}
			if (serverSasFiles != null) {
				// Directories ending in .data are excluded from the result.
				serverSasFiles = serverSasFiles.Where(f => !(f.Directory.EndsWith(".data", StringComparison.InvariantCultureIgnoreCase))).ToArray();
			}
			//サーバが機能制限する場合の処理
			if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint) {
				var publicContr = Manager.App.MaintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(Common.App.Data.FolderSyncItem.Public);
				var designContr = Manager.App.MaintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(Common.App.Data.FolderSyncItem.Design);
				if (!publicContr.CanBrowse) {
					serverSasFiles = serverSasFiles.Where(s => !s.Directory.TrimStart('/').StartsWith("Public", StringComparison.InvariantCultureIgnoreCase)).ToArray();
				}
				if (!designContr.CanBrowse) {
					serverSasFiles = serverSasFiles.Where(s => !s.Directory.TrimStart('/').StartsWith("Design", StringComparison.InvariantCultureIgnoreCase)).ToArray();
				}
			}
			return serverSasFiles;
		}

		/// <summary>ファイルサーバへ対象ファイルを登録するダイアログを表示し、選択したファイル名とフォルダを戻します。</summary>
		protected (string name, string folderName, EnumResult dialogResult) GetFileNameServer(string filePath, EnumFileType fileType, bool isPublishFile)
		{
			var homeFolder = Manager.App.MaintenanceSettings.ServerSettings.HomeFolder;
			var folderName = string.Empty;
			string name;
			//名前解決
			var files = GetServerFiles(false, isPublishFile, fileType, homeFolder, false);
			var layoutFolder = string.Empty;
			var tempFileInfo = Common.File.Data.MLFileMetadata.Load(filePath);
			// The dialog starts in the file's server directory only when a file is open and its
			// metadata loads.
			if (this.MLFile != null && tempFileInfo != null) {
				layoutFolder = tempFileInfo.Directory;
			}
			var dialog = new SASTransfer.UI.Dialog.SasDialog(SASTransfer.UI.Dialog.SasDialogType.Save, files, layoutFolder, System.IO.Path.GetFileName(filePath), isPublishFile, Manager.App.ApplicationType, false);
			name = System.IO.Path.GetFileName(this.FilePath);
			// For a new file the default name keeps only the first three hyphen-separated parts.
			// For example, "A-B-C-20-1.mllayx" gives "A-B-C.mllayx". Names with fewer than three
			// parts throw, the exception is caught, and the full name is kept.
			if (this.OpenState == EnumOpenState.CreateNew) {
				// 新規作成の場合はデフォルトの名称をファイル名の先頭3要素とする
				string[] sFileNameEdits = name.Split('-');
				string sExtension = System.IO.Path.GetExtension(this.FilePath);
				try {
					name = sFileNameEdits[0] + "-" + sFileNameEdits[1] + "-" + sFileNameEdits[2] + sExtension;
				} catch (Exception) {
				}
			}
			var ext = System.IO.Path.GetExtension(name);
			// The extension is removed for the dialog and given to it separately.
			name = name.Substring(0, name.Length - ext.Length);
			dialog.SetFileName(name);
			dialog.SetFileExtension(ext);
			dialog.ShowDialog();
			var result = dialog.Result;
			if (result == EnumResult.OK) {
				name = dialog.FileName;
				folderName = dialog.GetSelectedDirectory();
			}
			// The extension is appended again when missing, so typing "report" gives
			// "report.mllayx". On cancel the default name is returned and folderName is empty.
			if (!name.EndsWith(ext)) {
				name += ext;
			}
			return (name, folderName, result);
		}

		/// <summary>ファイル情報の表示項目を作成します。</summary>
		/// <param name="eOpenState">ファイルの状態を表す値。</param>
		/// <param name="sFilePath">ファイルパスを表す文字列。</param>
		/// <param name="oMLFile">ファイル情報を表す MLFile オブジェクト。</param>
		/// <returns>ファイル情報の表示項目を表す FileInfoDisplayItem オブジェクト。失敗した場合は null。</returns>
		protected FileInfoDisplayItem GetFileInfoDisplayItem(EnumOpenState eOpenState, string sFilePath, MLFile oMLFile)
		{
			try {
				// Without a path or file there is nothing to describe, so the result is null.
				if (string.IsNullOrEmpty(sFilePath) || oMLFile == null) {
					return null;
				}
				int nCount;
				System.IO.FileInfo oFileInfo;
				if (System.IO.File.Exists(sFilePath)) {
					oFileInfo = new System.IO.FileInfo(sFilePath);
				} else {
					oFileInfo = null;
				}

				FileInfoDisplayItem oItem = new FileInfoDisplayItem();
				// New or closed files show an empty name and path but still show the type.
				if (eOpenState == EnumOpenState.CreateNew || eOpenState == EnumOpenState.Closed) {
					oItem.FileName = string.Empty;
					oItem.FileType = Library.GetFileTypeName(oMLFile.FileType);
					oItem.FilePath = string.Empty;
				} else {
					oItem.FileName = Path.GetFileName(sFilePath);
					oItem.FileType = Library.GetFileTypeName(oMLFile.FileType);
					string sFolder = Path.GetDirectoryName(Path.GetFullPath(sFilePath));
					// Folders inside the server cache are shown relative to it.
					if (MLFileManager.CommonIO.IsItemInServer(sFolder)) {
						sFolder = MLFileManager.CommonIO.GetRelativePath(sFolder, null);
					}
					oItem.FilePath = sFolder;
				}

				if (oFileInfo == null) {
					// A missing file shows 0 bytes and empty times.
					oItem.FileSize = string.Format(GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.ByteFormat), 0);
					oItem.CreationTime = string.Empty;
					oItem.LastWriteTime = string.Empty;
				} else {
					oItem.FileSize = string.Format(GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.ByteFormat), oFileInfo.Length.ToString("#,0"));
					oItem.CreationTime = Library.GetMLDateTimeString(oFileInfo.CreationTime);
					oItem.LastWriteTime = Library.GetMLDateTimeString(oFileInfo.LastWriteTime);
				}
				try {
					// An unknown encoding name shows an empty string.
					oItem.Encode = System.Text.Encoding.GetEncoding(this.CodePageName).EncodingName;
				} catch {
					oItem.Encode = string.Empty;
				}
				// Cloned, so the format and version changes made below do not touch the file's own
				// settings.
				oItem.FileInfoSettings = (FileInfoSettings)oMLFile.FileInfoSettings.Clone();

				// 各要素の件数
				oItem.Counters = new ArrayOfCounterItem();
				// The type check uses oMLFile, but the design objects counted come from
				// this.MLFile, the manager's open file.
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail || oMLFile.FileType == EnumFileType.V4Layout) {
					nCount = 0;
					if (this.MLFile.DesignSettings != null) {
						if (this.MLFile.DesignSettings.FrontSettings != null) {
							nCount += this.MLFile.DesignSettings.FrontSettings.DesignObjects.Count;
						}
						if (this.MLFile.DesignSettings.BackSettings != null) {
							nCount += this.MLFile.DesignSettings.BackSettings.DesignObjects.Count;
						}
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.DesignObject), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Sort) {
					nCount = 0;
					if (oMLFile.InputSettings != null) {
						// The sort item row counts only Input-type objects. The input row below
						// counts every input object.
						nCount = oMLFile.InputSettings.InputObjects.Count(oElement => oElement.InputObjectType == Common.InputSetting.EnumInputObjectType.Input);
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.SortItem), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.Sort || oMLFile.FileType == EnumFileType.V4Layout || oMLFile.FileType == EnumFileType.V4Sort) {
					nCount = 0;
					if (oMLFile.InputSettings != null) {
						nCount = oMLFile.InputSettings.InputObjects.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.InputObject), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail || oMLFile.FileType == EnumFileType.V4Layout) {
					nCount = 0;
					if (oMLFile.Variables != null) {
						nCount = oMLFile.Variables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.LocalVariable), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Global || oMLFile.FileType == EnumFileType.V4Global) {
					nCount = 0;
					if (oMLFile.Variables != null) {
						nCount = oMLFile.Variables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.Variable), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.V4Layout) {
					nCount = 0;
					if (oMLFile.Tables != null) {
						nCount = oMLFile.Tables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.LocalTable), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.GlobalTable || oMLFile.FileType == EnumFileType.V4GlobalTable) {
					nCount = 0;
					if (oMLFile.Tables != null) {
						nCount = oMLFile.Tables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.Table), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.V4Layout) {
					nCount = 0;
					if (oMLFile.CheckTables != null) {
						nCount = oMLFile.CheckTables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.LocalCheckTable), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.GlobalCheckTable || oMLFile.FileType == EnumFileType.V4CheckTable) {
					nCount = 0;
					if (oMLFile.CheckTables != null) {
						nCount = oMLFile.CheckTables.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.CheckTable), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.V4Layout) {
					nCount = 0;
					if (oMLFile.Graphics != null) {
						nCount = oMLFile.Graphics.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.LocalGraphic), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Global || oMLFile.FileType == EnumFileType.V4Global) {
					nCount = 0;
					if (oMLFile.Graphics != null) {
						nCount = oMLFile.Graphics.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.Graphic), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Sort) {
					nCount = 0;
					if (oMLFile.SortSettings != null) {
						nCount = oMLFile.SortSettings.LayoutInfos.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.AssignLayout), Count = nCount });
				}
				if (oMLFile.FileType == EnumFileType.Sort) {
					nCount = 0;
					if (oMLFile.SortSettings != null) {
						nCount = oMLFile.SortSettings.LayoutJudgeInfo.JudgeValues.Count;
					}
					oItem.Counters.Add(new CounterItem() { Type = GetBaseString(Const.ResourceKeys.FileInfoDisplayItem.JudgeValue), Count = nCount });
				}

				// 更新履歴
				oItem.Historys = new ArrayOfHistoryItem();
				// One history row per log entry, in the file's order.
				if (oMLFile.UpdateHistory != null) {
					foreach (UpdateHistoryItem oLog in oMLFile.UpdateHistory.Logs) {
						oItem.Historys.Add(new HistoryItem(oLog));
					}
				}

				// ファイル形式とバージョン
				if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint) {
					Common.App.EnumMLFileFormat eFileFormat = Common.App.EnumMLFileFormat.MLV6;
					Common.App.EnumMLFileVersion eFileVersion = Common.App.EnumMLFileVersion.Ver1;
					if (!string.IsNullOrWhiteSpace(oMLFile.CreatorProductName) && string.Equals(oMLFile.CreatorProductName.ToUpper(), "MLV5")) {
						eFileFormat = Common.App.EnumMLFileFormat.MLV5;
					}
					switch (eFileFormat) {
						case Common.App.EnumMLFileFormat.MLV5:
							eFileVersion = (Common.App.EnumMLFileVersion)oMLFile.FileVersion;
							break;
						case Common.App.EnumMLFileFormat.MLV6:
							eFileVersion = (Common.App.EnumMLFileVersion)oMLFile.MLFileVersion;
							break;
					}
					oItem.FileInfoSettings.FileFormat = eFileFormat;
					oItem.FileInfoSettings.OutputFileVersion = eFileVersion;
				} else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign || Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort) {
					if (!string.IsNullOrWhiteSpace(oMLFile.CreatorProductName) && string.Equals(oMLFile.CreatorProductName.ToUpper(), "MLV5")) {
						Common.App.EnumMLFileVersion eFileVersion = (Common.App.EnumMLFileVersion)oMLFile.FileVersion;
						if (eFileVersion < Common.App.EnumMLFileVersion.Ver30) {
							eFileVersion = Common.App.EnumMLFileVersion.Ver30;
						}
						oItem.FileInfoSettings.FileFormat = Common.App.EnumMLFileFormat.MLV5;
						oItem.FileInfoSettings.OutputFileVersion = eFileVersion;
					}
				}
				return oItem;
			} catch (Exception eException) {
				// Any failure is reported and null is returned.
				this.HandleException(eException, true);
			}
			return null;
		}

		/// <summary>Windows フォントのエラーがあるデザイン項目の一覧を表示用の文字列で取得します。</summary>
		/// <param name="oDesignItemsWithWindowsFontErrors">Windows フォントのエラーがあるデザイン項目。</param>
		/// <returns>表示用の文字列の配列。</returns>
		protected string[] GetListOfDesignItemsWithWindowsFontErrors(IEnumerable<Common.Design.Data.DesignObject> oDesignItemsWithWindowsFontErrors)
		{
			List<string> oList = new List<string>();
			if (oDesignItemsWithWindowsFontErrors == null) {
				return oList.ToArray();
			}
			foreach (Common.Design.Data.DesignObject oDesignObject in oDesignItemsWithWindowsFontErrors) {
				// For Windows fonts the technical name is preferred and the UI name used when it
				// is blank; GDI fonts use LFFaceName. Other font types are still listed, with an
				// empty name.
				if (oDesignObject is Common.Design.Data.Text) {
					Common.Design.Data.Text oText = oDesignObject as Common.Design.Data.Text;
					string sFontName = string.Empty;
					switch (oText.FontType) {
						case Common.Design.EnumFontType.Windows:
							Common.Design.Data.WindowsFontSettings oWindowsFontSettings = oText.FontTypeSettings as Common.Design.Data.WindowsFontSettings;
							if (!string.IsNullOrWhiteSpace(oWindowsFontSettings.FontName)) {
								sFontName = oWindowsFontSettings.FontName;
							} else {
								sFontName = oWindowsFontSettings.FontUIName;
							}
							break;
						case Common.Design.EnumFontType.WindowsGDI:
							sFontName = (oText.FontTypeSettings as Common.Design.Data.WindowsFontGDISettings).LFFaceName;
							break;
					}
					oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetDesign, sFontName, oText.Name));
				} else if (oDesignObject is Common.Design.Data.Barcode) {
					Common.Design.Data.Barcode oBarcode = oDesignObject as Common.Design.Data.Barcode;
					string sFontName = string.Empty;
					// A barcode is listed even when its description font is not a Windows font;
					// its name is then empty.
					if (oBarcode.CharDescriptionFontSettings != null && oBarcode.CharDescriptionFontSettings.FontType == Common.Design.EnumFontType.Windows) {
						if (!oBarcode.CharDescriptionFontSettings.IsWindowsFontGDI) {
							if (!string.IsNullOrWhiteSpace(oBarcode.CharDescriptionFontSettings.WindowsFontName)) {
								sFontName = oBarcode.CharDescriptionFontSettings.WindowsFontName;
							} else {
								sFontName = oBarcode.CharDescriptionFontSettings.WindowsFontUIName;
							}
						} else if (oBarcode.CharDescriptionFontSettings.WindowsGDILogFont != null) {
							sFontName = oBarcode.CharDescriptionFontSettings.WindowsGDILogFont.lfFaceName;
						}
					}
					oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetDesign, sFontName, oBarcode.Name));
				}
			}
			return oList.ToArray();
		}

		/// <summary>Windows フォントのエラーがある入力項目の一覧を表示用の文字列で取得します。</summary>
		/// <param name="oInputItemsWithWindowsFontErrors">Windows フォントのエラーがある入力項目。</param>
		/// <returns>表示用の文字列の配列。</returns>
		protected string[] GetListOfInputItemsWithWindowsFontErrors(IEnumerable<Common.Input.Data.InputObject> oInputItemsWithWindowsFontErrors)
		{
			List<string> oList = new List<string>();
			if (oInputItemsWithWindowsFontErrors == null) {
				return oList.ToArray();
			}
			foreach (Common.Input.Data.InputObject oInputObject in oInputItemsWithWindowsFontErrors) {
				// Text and Button objects are always listed. An Input is listed only for the
				// flagged parts, so it can produce up to two lines.
				if (oInputObject.InputObjectType == Common.InputSetting.EnumInputObjectType.Text) {
					Common.Input.Data.Text oText = oInputObject as Common.Input.Data.Text;
					oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetInput, oText.InputFontSettings.FontUIName, oText.Name));
				} else if (oInputObject.InputObjectType == Common.InputSetting.EnumInputObjectType.Input) {
					Common.Input.Data.Input oInput = oInputObject as Common.Input.Data.Input;
					if (oInput.IsWindowsFontErrorOnInputFontSettings) {
						oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetInput, oInput.InputFontSettings.FontUIName, oInput.Name));
					}
					if (oInput.IsEditDisplayFiled && oInput.IsWindowsFontErrorOnEditDisplaySettings && oInput.EditDisplaySettings != null && oInput.EditDisplaySettings.InputFontSettings != null) {
						oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetInput, oInput.EditDisplaySettings.InputFontSettings.FontUIName, oInput.Name));
					}
				} else if (oInputObject.InputObjectType == Common.InputSetting.EnumInputObjectType.Button) {
					Common.Input.Data.Button oButton = oInputObject as Common.Input.Data.Button;
					oList.Add(string.Format(StringResource.MessageBoxText.FontRecoveryTargetInput, oButton.InputFontSettings.FontUIName, oButton.Name));
				}
			}
			return oList.ToArray();
		}

		/// <summary>通信中メッセージダイアログを初期化します。</summary>
		protected void InitializeProgressMessage()
		{
			// A new dialog is created on each call; its Closed handler does nothing.
			m_oProgressMessage = new Common.App.UI.Dialog.ProgressMessage(Manager.App.Name, GetBaseString("ServerDialogMessage.Connecting"));
			m_oProgressMessage.Closed += ConnectingProgressMessage_Closed;
		}
		#endregion

		#region Methods (private)

		private ReferFileInfo GetReferOpenFileInfo(string sFilePath)
		{
			// Both sides are compared as resolved paths with EqualsFilePath, and the first match
			// is returned.
			foreach (ReferFileInfo oInfo in m_oReferFileInfos.Where(oItem => Library.EqualsFilePath(oItem.FilePath, this.GetLoadSaveFilePath(sFilePath)))) {
				return oInfo;
			}
			return null;
		}

		/// <summary>最近使ったファイルの情報を保存します。保存に失敗した場合は false を返します。</summary>
		/// <param name="sError">エラーメッセージを取得するための変数。</param>
		/// <returns>保存に成功した場合は true、失敗した場合は false。</returns>
		private bool SaveRecentFiles(out string sError)
		{
			sError = string.Empty;
			try {
				// Waits on the named mutex created in Initialize, so concurrent processes do not
				// write the file at the same time.
				m_oRecentFileMutexObject.WaitOne();
				// The file is written with FileShare.Read, so others may read it during the write.
				Library.SaveFile(RecentFilePath, m_oRecentFiles, out sError, FileShare.Read);
				return true;
			} catch (Exception eException) {
				sError = eException.Message;
				return false;
			} finally {
				// The mutex is released even when the save throws.
				m_oRecentFileMutexObject.ReleaseMutex();
			}
		}

		/// <summary>最近使ったファイルへのパスを追加します。追加に失敗した場合は false を返します。</summary>
		/// <param name="sFilePath">ファイルパスを表す文字列。</param>
		/// <param name="sError">エラーメッセージを取得するための変数。</param>
		/// <returns>追加に成功した場合は true、失敗した場合は false。</returns>
		protected bool UpdateRecentFiles(string sFilePath, out string sError)
		{
			sError = string.Empty;
			try {
				// 重複している場合は一覧から削除
				if (Library.ContainsFilePath(m_oRecentFiles, sFilePath)) {
					m_oRecentFiles.Remove(sFilePath);
				}

				// 一覧に追加
				m_oRecentFiles.Insert(0, sFilePath);

				// 規定数以上は削除
				while (m_oRecentFiles.Count > Const.RecentFileMax) {
					// Trims the list to RecentFileMax. Ten entries plus the new one at index 0
					// make eleven, so the last one is dropped.
					m_oRecentFiles.RemoveAt(m_oRecentFiles.Count - 1);
				}

				// 保存
				return SaveRecentFiles(out sError);
			} catch (Exception eException) {
				sError = eException.Message;
			}
			return false;
		}

		private bool LoadInitialFolder(out string sError)
		{
			// The list is reset first, so every return leaves a non-null list.
			sError = string.Empty;
			m_oInitialFolders = new ArrayOfInitialFolder();
			try {
				string sFilePath = this.InitialFolderFilePath;
				if (!System.IO.File.Exists(sFilePath)) {
					// A missing file simply means no folders have been saved yet.
					return true;
				}

				bool bMadeArrayOfInitialFolder = false;

				XmlDocument xmlDocument = new XmlDocument();
				// With a null resolver, external DTDs and entities are not fetched during loading.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(sFilePath);
				foreach (XmlNode oNode in xmlDocument.DocumentElement.ChildNodes) {
					if (oNode.Name == Const.InitialFolderFile.XmlElement.InitialFolderSettingsElement.FileVersion) {
						string sVersion = System.Windows.Markup.XamlReader.Parse(oNode.FirstChild.OuterXml) as string;
						// A missing version, or a major version different from
						// InitialFolderAppVersion, stops the scan. The list is then discarded
						// below.
						if (string.IsNullOrEmpty(sVersion) || (new System.Version(sVersion)).Major != this.InitialFolderAppVersion.Major) {
							break;
						}
						bMadeArrayOfInitialFolder = true;
					} else if (oNode.Name == Const.InitialFolderFile.XmlElement.InitialFolderSettingsElement.InitialFolders) {
						foreach (XmlNode oNode2 in oNode.ChildNodes) {
							if (oNode2.Name == Const.InitialFolderFile.XmlElement.InitialFolderSettingsElement.InitialFoldersElement.InitialFolder) {
								try {
									// Each entry is parsed on its own, so an unreadable entry is
									// skipped without losing the others.
									InitialFolder oInitialFolder = System.Windows.Markup.XamlReader.Parse(oNode2.OuterXml) as InitialFolder;
									if (oInitialFolder == null) {
										continue;
									}
									m_oInitialFolders.Add(oInitialFolder);
								} catch {
								}
							}
						}
					}
				}
				// Without an accepted version, any entries read are discarded. Entries read before
				// the FileVersion element survive only if that version matches.
				if (!bMadeArrayOfInitialFolder) {
					// 古いバージョンだとロードできないので、新規作成する
					m_oInitialFolders = new ArrayOfInitialFolder();
				}
				return true;
			} catch (Exception eException) {
				this.HandleException(eException, true);
				sError = eException.Message;
				// On failure the list is left empty, not null.
				m_oInitialFolders = new ArrayOfInitialFolder();
				return false;
			}
		}

		private bool SaveInitialFolder(out string sError)
		{
			sError = string.Empty;
			try {
				string sFilePath = this.InitialFolderFilePath;
				string sDirectoryPath = System.IO.Path.GetDirectoryName(sFilePath);
				if (!System.IO.Directory.Exists(sDirectoryPath)) {
					// The folder is created first so that the save does not fail on a new profile.
					System.IO.Directory.CreateDirectory(sDirectoryPath);
				}
				using (MemoryStream oStream = new MemoryStream()) {
					// The XML is built in memory as UTF-16, FileVersion first, which lets
					// LoadInitialFolder check the version before reading entries.
					XmlWriter oWriter = new XmlTextWriter(oStream, System.Text.Encoding.Unicode);
					oWriter.WriteStartDocument();
					oWriter.WriteStartElement(Const.InitialFolderFile.XmlElement.InitialFolderSettings);
					oWriter.WriteStartElement(Const.InitialFolderFile.XmlElement.InitialFolderSettingsElement.FileVersion);
					// ToString(4) throws unless InitialFolderAppVersion defines all four
					// components.
					System.Windows.Markup.XamlWriter.Save(this.InitialFolderAppVersion.ToString(4), oWriter);
					oWriter.WriteEndElement();
					oWriter.WriteStartElement(Const.InitialFolderFile.XmlElement.InitialFolderSettingsElement.InitialFolders);
					foreach (InitialFolder oInitialFolder in m_oInitialFolders) {
						if (oInitialFolder == null) {
							continue;
						}
						System.Windows.Markup.XamlWriter.Save(oInitialFolder, oWriter);
					}
					oWriter.WriteEndElement();
					oWriter.WriteEndElement();
					oWriter.WriteEndDocument();
					oWriter.Flush();

					// Rewound and parsed back into an XDocument so that Library.SaveFile writes
					// it.
					oStream.Seek(0, SeekOrigin.Begin);
					XDocument oXDocument = XDocument.Load(oStream);

					// 保存
					Library.SaveFile(sFilePath, oXDocument, out sError, FileShare.Read);
				}
				return true;
			} catch (Exception eException) {
				sError = eException.Message;
				return false;
			}
		}

		/// <summary>使用したファイルのデータを保持するための情報が変化したときに発生するイベントを受け取ります。</summary>
		/// <param name="sender">イベントの発生源であるオブジェクトを表す Object オブジェクト。</param>
		/// <param name="e">イベントデータを格納した NotifyCollectionChangedEventArgs オブジェクト。</param>
		private void RecentFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			try {
				// Any exception thrown by a handler is swallowed.
				if (RecentFilesChanged != null) {
					RecentFilesChanged.Invoke(this, EventArgs.Empty);
				}
			} catch {
			}
		}

		/// <summary>通信中メッセージダイアログを閉じる時に発生するイベントを受け取ります。</summary>
		/// <param name="sender">イベントの発生源であるオブジェクトを表す Object オブジェクト。</param>
		/// <param name="e">イベントデータを格納した EventArgs オブジェクト。</param>
		private void ConnectingProgressMessage_Closed(object sender, EventArgs e)
		{
		}
		#endregion

		#region Nested Types

		/// <summary>管理対象のファイルで参照されているファイルを列挙する情報を保持するクラスです。</summary>
		private class ReferFileInfo : IDisposable
		{
			#region Fields

			private string m_sFilePath = string.Empty;
			private MLFile m_oMLFile;
			/// <summary>
			/// Owned by this entry; the stream is closed through the setter and through Dispose.
			/// </summary>
			private System.IO.FileStream m_oMLFileStream;
			private DateTime? m_dtWriteTime;
			#endregion

			#region Constructors

			/// <summary>ReferFileInfo の新しいインスタンスを初期化します。</summary>
			/// <param name="sFilePath">ファイルパスを表す文字列。</param>
			public ReferFileInfo(string sFilePath)
			{
				// The path is stored as given. LoadReferFiles passes a resolved path, which is
				// what the path comparisons expect.
				m_sFilePath = sFilePath;
			}
			#endregion

			#region Properties

			/// <summary>ファイルが開かれているかどうかを示す値を取得します。</summary>
			public bool IsOpened
			{
				get
				{
					// IsOpened depends only on the stream. A held stream with a null MLFile still
					// counts as opened.
					return (m_oMLFileStream != null);
				}
			}

			/// <summary>ファイルパスを取得します。</summary>
			public string FilePath
			{
				get
				{
					return m_sFilePath;
				}
			}

			/// <summary>ファイル情報を取得または設定します。</summary>
			public MLFile MLFile
			{
				get
				{
					return m_oMLFile;
				}
				set
				{
					m_oMLFile = value;
				}
			}

			/// <summary>ストリームを取得または設定します。</summary>
			public System.IO.FileStream MLFileStream
			{
				get
				{
					return m_oMLFileStream;
				}
				set
				{
					// Assigning a value, null included, first closes the stream already held.
					if (m_oMLFileStream != null) {
						Library.CloseMLFile(m_oMLFileStream);
					}
					m_oMLFileStream = value;
				}
			}

			/// <summary>最終書き込み時刻を取得または設定します。</summary>
			public DateTime? WriteTime
			{
				get
				{
					return m_dtWriteTime;
				}
				set
				{
					m_dtWriteTime = value;
				}
			}
			#endregion

			#region IDisposable メンバ

			/// <summary>オブジェクトを破棄します。</summary>
			public void Dispose()
			{
				// Closes the stream and clears every field, so a second call finds nothing left to
				// close.
				if (m_oMLFileStream != null) {
					Library.CloseMLFile(m_oMLFileStream);
				}
				m_oMLFileStream = null;
				MLFile = null;
				WriteTime = null;
			}
			#endregion
		}
		#endregion
	}
}
