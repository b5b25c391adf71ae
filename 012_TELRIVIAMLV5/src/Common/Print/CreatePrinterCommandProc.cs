/*
 * Turns a layout file, its optional head, tail and global information files, and the input data
 * into printer commands, a print document or preview data, depending on the device type and the
 * preview flag. The constructor only stores the job's settings. Each public entry point (Run,
 * DummyPrintRun, RealTimePreviewRun, RunFixedData) calls Init first, which rebuilds the encoding,
 * edit and check helpers, and then SetPrnPropObject before any other step. The run methods share
 * the instance fields and tear them down in finally blocks: they dispose the open memory-mapped
 * file, and Run and DummyPrintRun also restore the colour design settings that
 * UpdateColorDesignSettings changed. Run alone saves the global information file and counters and
 * appends counter history afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Print {
	public partial class CreatePrinterCommandProc {
		/// <summary>
		/// Nullable so a job can run without a cancellation source; it is stored here but not read
		/// in the code shown.
		/// </summary>
		private System.Nullable<System.Threading.CancellationToken> m_oCancelToken;

		private string m_sOutputFilePath = string.Empty;

		private string m_sLayoutPath;

		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oLayoutFile;

		private string m_sSortFilePath;

		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oSortFile;

		private DateTime m_dtBaseTime;

		private DateTime m_dtSystemTime;

		private string m_sPrinterName;

		private TELRIVIA.MLV5.Common.Printer.ManagerBase m_oPrinterManager;

		private TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;

		private bool m_bIsOutputFile;

		private bool m_bPreview;

		private PreviewDataFileInfo m_oPreviewDataFileInfo;

		private bool m_bFirstPageFile;

		private bool m_bFinalPageFile;

		private ArrayOfMLFileInfo m_oGlobalFileInfos;

		private bool m_bIsTrial;

		private bool m_bIsShownSampleCaption;

		private string m_sHeadPath = string.Empty;

		private string m_sTailPath = string.Empty;

		private string m_sGlobalPath = string.Empty;

		private bool m_bIsPrintReadOnlyAccess;

		/// <summary>
		/// Preallocated with a capacity of 20000 characters so long command strings can be built
		/// without repeated growth.
		/// </summary>
		private StringBuilder m_oStringBuilder = new StringBuilder(20000);

		private CounterHistoryArray m_oCounterHistoryArray = new CounterHistoryArray();

		private string m_sCloudPrinterName;

		private string m_sCloudPrinterDeviceName;

		private string m_sCloudPrinterGroupID;

		private string m_sCloudPrinterGroupName;

		private int m_nCloudPrinterDeviceID;

		private App.EnumPrintDestination m_ePrintDestination;

		private string m_sCloudPrinterThreadID;

		private bool m_bIsAutoPrint;

		private bool m_bIsCloudPrintTestPrintName;

		private bool m_bIsGenerateFixedDataCommands;

		private MLEncoding m_oMLEncoding;

		private MLEdit m_oMLEdit;

		private MLCheck m_oMLCheck;

		private MLEncoding m_oPrinterEncoding;

		private PrintFieldInfos m_oPrintFieldInfos;

		private PrintOperationSettings m_oPrintOperationSettings;

		private bool m_bIsWinFontGDIDrawing;

		private bool m_bIsPreviousCommandDiversion;

		private bool m_bIsEjectionCut;

		private bool m_bIsGlobalSequenceShare;

		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oHeadFile;

		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oTailFile;

		private DesignSettings m_oOriginalColorLayDesign;

		private DesignSettings m_oOriginalColorHeadDesign;

		private DesignSettings m_oOriginalColorTailDesign;

		private bool m_bIsSizeRevisionOnColorPrint;

		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oGlobalFile;

		/// <summary>
		/// In Run's finally this stream is closed only when no global file infos were given to the
		/// constructor.
		/// </summary>
		private FileStream m_oGlobalStream;

		private ArrayOfMLFileInfo m_oGlobalTableFileInfos;

		private ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos;

		/// <summary>
		/// Never null after construction: the constructor replaces a null argument with an empty
		/// list.
		/// </summary>
		private List<int> m_oArrayNewPageRecord;

		private List<int> m_oArraySortCutRecord;

		/// <summary>
		/// Clamped to zero or more by the constructor; for example, -1 is stored as 0.
		/// </summary>
		private int m_nBeginPageNumer;

		private int m_nEndPageNumer;

		private int m_nBeginRecordNumber;

		private int m_nEndRecordNumber;

		private bool m_bIsRecordEndAsPageEnd;

		private bool m_bIsRecordEndAsNextSortCut;

		private string m_sLayoutName;

		/// <summary>
		/// Only declared in the code shown here.
		/// </summary>
		private string[] m_oRemainderOnCreateCommand;

		private bool m_bRealTimePreview;

		private List<int> m_lstListDividePrintJobPrintQtys = new List<int>();

		private List<DividePrintJobFilePrintData> m_lstListDividePrintJobFilePrintData = new List<DividePrintJobFilePrintData>();

		private TargetVariableInfos m_oTargetVariableInfos;

		private TELRIVIA.MLV5.Common.Print.PrintHistoryHandler m_oPrintHistoryHandler;

		private TELRIVIA.MLV5.Common.Print.TraceLogHandler m_oTraceLogHandler;

		private TELRIVIA.MLV5.Common.Print.WinFontLogHandler m_oWinFontLogHandler;

		private int m_nWinFontLogDrawingNumOfTimes;

		private MLComponentPrintInfo m_oMLComponentPrintInfo = null; //ML-Component印刷の場合に使用される

		private StringCollection m_oPrintErrorCorection; // エラー/コレクション //

		/// <summary>
		/// Mapped print data file passed in by the caller; the run methods dispose
		/// m_oCurrentMappedFile, not this one.
		/// </summary>
		private MemoryMappedFile m_oPrnDataMappedFile; //印刷データファイル //

		/// <summary>
		/// Each run entry point disposes this in its finally block and sets it to null, so a mapped
		/// file left open by a step does not outlive the run.
		/// </summary>
		private MemoryMappedFile m_oCurrentMappedFile; // 現在開いているMMF (Dispose忘れ対策) //

		/// <summary>
		/// The _object and _string caches hold the same kind of data keyed two ways (design object
		/// first or string first). Both are exposed through public properties so a caller can hand
		/// a filled cache from one instance to the next.
		/// </summary>
		private Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oPreviousSBPLDictionary_object;/// <summary> 前工程向けSBPL保管用の Dictionary（初回作成のSBPLコマンドの変数を含まない固定部分の文字列のみ保管） </summary>

		private Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oDiversionSBPLDictionary_object;/// <summary> このモジュールがAPS用の前工程の場合、SBPL保管用の Dictionary（初回作成のSBPLコマンドの変数を含まない固定部分の文字列のみ保管） </summary>

		private Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oPreviousSBPLDictionary_string;/// <summary> 前工程向けSBPL保管用の Dictionary（初回作成のSBPLコマンドの変数を含まない固定部分の文字列のみ保管） </summary>

		private Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oDiversionSBPLDictionary_string;/// <summary> このモジュールがAPS用の前工程の場合、SBPL保管用の Dictionary（初回作成のSBPLコマンドの変数を含まない固定部分の文字列のみ保管） </summary>

		/// <summary>
		/// Set to null at the end of Run and DummyPrintRun so per-variable design settings do not
		/// carry over into the next run.
		/// </summary>
		Dictionary<string, DesignSettings> m_oVariableDesignSettingsDictionary ;

		private DesignSettings m_oDesignSettingsColorPrinter;

		/// <summary>
		/// Run's finally uses this to decide whether to call Freeze on the history handler.
		/// </summary>
		public bool HasPrintHistoryHandler {
			get {
				return (m_oPrintHistoryHandler != null);
			}
		}

		public PrintHistoryHandler PrintHistoryHandler {
			get {
				return this.m_oPrintHistoryHandler;
			}
			set {
				m_oPrintHistoryHandler = value;
			}
		}

		public bool HasTraceLogHandler {
			get {
				return (m_oTraceLogHandler != null);
			}
		}

		public TraceLogHandler TraceLogHandler {
			get {
				return this.m_oTraceLogHandler;
			}
			set {
				m_oTraceLogHandler = value;
			}
		}

		public bool HasWinFontLogHandler {
			get {
				return (m_oWinFontLogHandler != null);
			}
		}

		public WinFontLogHandler WinFontLogHandler {
			get {
				return this.m_oWinFontLogHandler;
			}
			set {
				m_oWinFontLogHandler = value;
			}
		}

		public int WinFontLogDrawingNumOfTimes {
			get {
				return m_nWinFontLogDrawingNumOfTimes;
			}
			set {
				m_nWinFontLogDrawingNumOfTimes = value;
			}
		}

		/// <summary>
		/// True only when MLComponentPrintInfo has been set; on colour printers it allows the
		/// per-file divided print job path.
		/// </summary>
		public bool IsMLComponent { //ML-Component印刷の場合使用される
			get {
				return (m_oMLComponentPrintInfo != null);
			}
		}

		public PrintPresetData PrintPresetData { //ML-Component印刷の場合使用される
			get;
			set;
		}

		public MLComponentPrintInfo MLComponentPrintInfo { //ML-Componentの場合に設定される
			get {
				return m_oMLComponentPrintInfo;
			}
			set {
				m_oMLComponentPrintInfo = value;
			}
		}

		/// <summary>
		/// Created in the constructor, so this getter does not return null; there is no setter.
		/// </summary>
		public StringCollection PrintErrorCorection {
			get {
				return this.m_oPrintErrorCorection;
			}
		}

		/// <summary>
		/// The setter replaces the whole list object rather than copying its contents.
		/// </summary>
		public List<int> ListDividePrintJobPrintQtys {
			get {
				return this.m_lstListDividePrintJobPrintQtys;
			}
			set {
				this.m_lstListDividePrintJobPrintQtys = value;
			}
		}

		public List<DividePrintJobFilePrintData> ListDividePrintJobFilePrintData{
			get {
				return this.m_lstListDividePrintJobFilePrintData;
			}
		}

		public int EndPageNumer{
			get{
				return this.m_nEndPageNumer;
			}
		}

		public int EndRecordNumber{
			get{
				return this.m_nEndRecordNumber;
			}
		}

		public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> PreviousSBPLDictionary_object
		{
			get { return m_oPreviousSBPLDictionary_object; }
			set { m_oPreviousSBPLDictionary_object = value; }
		}

		public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> DiversionSBPLDictionary_object
		{
			get { return this.m_oDiversionSBPLDictionary_object; }
			set { this.m_oDiversionSBPLDictionary_object = value; }
		}

		public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> PreviousSBPLDictionary_string
		{
			get { return m_oPreviousSBPLDictionary_string; }
			set { m_oPreviousSBPLDictionary_string = value; }
		}

		public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> DiversionSBPLDictionary_string
		{
			get { return this.m_oDiversionSBPLDictionary_string; }
			set { this.m_oDiversionSBPLDictionary_string = value; }
		}

		public DesignSettings DesignSettingsColorPrinter {
			get {
				return this.m_oDesignSettingsColorPrinter;
			}
		}


		/// <summary>
		/// ファイルのオープンモードを取得する
		/// </summary>
		private EnumOpenMode GlobalInfomationFileOpenMode {
			// Read-only print access opens the global information file in Refer mode; otherwise it
			// opens in Edit mode.
			get {
				if (m_bIsPrintReadOnlyAccess) {
					return EnumOpenMode.Refer;
				} else {
					return EnumOpenMode.Edit;
				}
			}
		}

		/// <summary>
		/// ローカルの変数個数の取得する
		/// </summary>
		private int LocalVariableCount{
			get{
				// Returns 0 when no layout file is loaded; the other three counts below follow the
				// same null-to-zero rule for their files.
				if (m_oLayoutFile == null) {
					return 0;
				} else {
					return m_oLayoutFile.Variables.Count;
				}
			}
		}

		/// <summary>
		/// グローバルの変数個数の取得する
		/// </summary>
		private int GlobalVariableCount{
			get{
				if (m_oGlobalFile == null) {
					return 0;
				} else {
					return m_oGlobalFile.Variables.Count;
				}
			}
		}

		/// <summary>
		/// ヘッドの変数個数の取得する
		/// </summary>
		private int HeadVariableCount{
			get{
				if (m_oHeadFile == null) {
					return 0;
				} else {
					return m_oHeadFile.Variables.Count;
				}
			}
		}

		/// <summary>
		/// テールの変数個数の取得する
		/// </summary>
		private int TailVariableCount{
			get{
				if (m_oTailFile == null) {
					return 0;
				} else {
					return m_oTailFile.Variables.Count;
				}
			}
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CreatePrinterCommandProc(System.Nullable<System.Threading.CancellationToken> oCancelToken,
			string sLayoutPath,
			TELRIVIA.MLV5.Common.File.Data.MLFile oLayoutFile,
			string sSortFilePath,
			TELRIVIA.MLV5.Common.File.Data.MLFile oSortFile,
			MemoryMappedFile oPrintDataFile,
			DateTime dtBaseTime,
			DateTime dtSystemTime,
			string sPrinterName,
			TELRIVIA.MLV5.Common.Printer.ManagerBase oPrinterManager,
			TELRIVIA.MLV5.Common.Printer.Printer oPrinter,
			bool bIsOutputFile,
			string sOutputFilePath,
			bool bPreview,
			PreviewDataFileInfo oPreviewDataFileInfo,
			bool bFirstPageFile,
			bool bFinalPageFile,
			ArrayOfMLFileInfo oGlobalFileInfos,
			bool bIsTrial,
			bool bIsShownSampleCaption,
			bool bIsRecordEndAsPageEnd,
			bool bIsRecordEndAsNextSortCut,
			int nBeginPageNumer,
			int nBeginRecordNumber,
			List<int> oArrayNewPageRecord,
			List<int> oArraySortCutRecord,
			string sCloudPrinterName,
			string sCloudPrinterDeviceName,
			int nCloudPrinterDeviceID,
			TELRIVIA.MLV5.Common.App.EnumPrintDestination ePrintDestination,
			string sCloudPrinterGroupName,
			string sCloudPrinterGroupID,
			string sCloudPrinterThreadID,
			bool bIsAutoPrint,
			bool bIsCloudPrintTestPrintName,
			bool bIsPrintReadOnlyAccess = false
		) {
			// Only stores arguments; no file is opened and no helper is built until one of the run
			// methods calls Init.
			m_oCancelToken = oCancelToken;
			m_sLayoutPath = sLayoutPath;
			m_oLayoutFile = oLayoutFile;
			m_sSortFilePath = sSortFilePath;
			m_oSortFile = oSortFile;
			m_oPrnDataMappedFile = oPrintDataFile;
			m_dtBaseTime = dtBaseTime;
			m_dtSystemTime = dtSystemTime;
			m_sPrinterName = sPrinterName;
			m_oPrinterManager = oPrinterManager;
			m_oPrinter = oPrinter;
			m_bIsOutputFile = bIsOutputFile;
			m_sOutputFilePath = sOutputFilePath;
			m_bPreview = bPreview;
			m_oPreviewDataFileInfo = oPreviewDataFileInfo;
			m_bFirstPageFile = bFirstPageFile;
			m_bFinalPageFile = bFinalPageFile;
			m_oGlobalFileInfos = oGlobalFileInfos;
			m_bIsTrial = bIsTrial;
			m_bIsShownSampleCaption = bIsShownSampleCaption;
			m_sCloudPrinterName = sCloudPrinterName;
			m_sCloudPrinterDeviceName = sCloudPrinterDeviceName;
			m_nCloudPrinterDeviceID = nCloudPrinterDeviceID;
			m_ePrintDestination = ePrintDestination;
			m_sCloudPrinterGroupID = sCloudPrinterGroupID;
			m_sCloudPrinterGroupName = sCloudPrinterGroupName;
			m_sCloudPrinterThreadID = sCloudPrinterThreadID;
			m_bIsAutoPrint = bIsAutoPrint;
			m_bIsCloudPrintTestPrintName = bIsCloudPrintTestPrintName;
			m_bIsPrintReadOnlyAccess = bIsPrintReadOnlyAccess;
			// Null record lists become empty lists, so later code can enumerate them without null
			// checks.
			m_oArrayNewPageRecord = (oArrayNewPageRecord != null ? oArrayNewPageRecord : new List<int>());
			m_oArraySortCutRecord = (oArraySortCutRecord != null ? oArraySortCutRecord : new List<int>());
			// Negative page and record start numbers are clamped to 0; for example,
			// nBeginRecordNumber = -5 becomes 0.
			m_nBeginPageNumer = (nBeginPageNumer >= 0 ? nBeginPageNumer : 0);
			m_nBeginRecordNumber = (nBeginRecordNumber >= 0 ? nBeginRecordNumber : 0);
			m_bIsRecordEndAsPageEnd = bIsRecordEndAsPageEnd;
			m_bIsRecordEndAsNextSortCut = bIsRecordEndAsNextSortCut;
			// Always a fresh collection per instance, which is why PrintErrorCorection needs no
			// null check.
			m_oPrintErrorCorection = new StringCollection();
		}

		/// <summary>
		/// 印刷用コマンド作成
		/// </summary>
		/// <returns>EnumResult</returns>
		public EnumResult Run() {
			// Starts as Error, so any path that returns without assigning it reports failure.
			EnumResult eRes = EnumResult.Error;
			// Init runs before the try block, so if it throws, the finally cleanup below does not
			// run.
			this.Init(this.m_sLayoutPath, this.m_oLayoutFile); //初期化処理

			// Records failures that should not stop the remaining steps (the global file or
			// counter save): the run continues, and the flag turns the final result into Error.
			bool bFinallyFlg = false;
			try {
				//基本データをセット
				this.SetPrnPropObject();

				//ヘッドファイルを読み込む
				if (!this.LoadHeadFile()) {
					// Early returns still pass through the finally block, so cleanup and the
					// colour restore happen on every exit.
					return EnumResult.Error;
				}

				//テールファイルを読み込む
				if (!this.LoadTailFile()) {
					return EnumResult.Error;
				}

				//グローバルファイルを読み込む
				if (!this.LoadGlobalFile()) {
					return EnumResult.Error;
				}

				//MLファイルの設定を再構築
				if (!this.UpdateMLFileSettings()) {
					return EnumResult.Error;
				}

				//カラープリンタのデザイン設定を更新する
				this.UpdateColorDesignSettings();

				//帳票枚数選択印刷の設定を確認し結果を更新する
				if (this.CheckMultipleSheetSettings() != EnumResult.OK) {
					return EnumResult.Error;
				}

				// Built only after the head, tail and global files are loaded, because it takes
				// all four files.
				this.m_oTargetVariableInfos = TargetVariableInfos.Create(this.m_oLayoutFile, this.m_oGlobalFile, this.m_oHeadFile, this.m_oTailFile);

				//変数データファイル作成
				eRes = this.CreateVariableDataFile();
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				//変数データファイルを編集
				eRes = this.ReplaceVariableDataFile();
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				//後編集を行っているか取得する
				bool isCompleteEdit = false;
				// Only the PowerSWLight application type runs the item edit in complete-edit mode;
				// every other type passes false.
				if (Manager.App.ApplicationType == EnumApplicationType.PowerSWLight) {
					isCompleteEdit = true;
				}

				//編集データファイルを編集
				eRes = this.EditItemDataFile(isCompleteEdit);
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				//ページデータファイル作成
				eRes =  this.CreateDesignObjectDataFile();
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				//ページデータファイルを編集
				eRes = this.ReplaceDesignObjectDataFile();
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				//コマンドファイル作成
				if (!m_bPreview) {
					// Command generation depends on the layout's device type; any type other than
					// the two handled throws InvalidOperationException, which propagates after the
					// finally block runs.
					switch (m_oLayoutFile.DesignSettings.DeviceType) {
					case EnumDeviceType.TelriviaPrinter:
						//コマンドファイル作成
						eRes = this.CreateCommandFormat();
						break;
					case EnumDeviceType.ColorPrinter:
						// Split print jobs per file are used only for ML-Component printing with
						// the File divide mode; every other colour print builds a single print
						// document.
						if (this.IsMLComponent && this.MLComponentPrintInfo.MLWatchDividePrintJob == EnumMLWatchDividePrintJob.File) {
							eRes = this.CreatePrintDocumentDividePrintJobFile();
						} else {
							eRes = this.CreatePrintDocument();
						}
						break;
					default:
						 throw new InvalidOperationException();
					}

					//コマンド作成
					if (eRes != EnumResult.OK) {
						return eRes;
					}
				} else {
					// Preview skips command creation and produces preview data from the same
					// design object data.
					eRes = this.CreatePreviewDataFile();
					if (eRes != EnumResult.OK) {
						return eRes;
					}
				}

				//グローバル情報ファイルを更新する
				if (!m_bPreview && !m_bIsPrintReadOnlyAccess) {
					if (!this.SaveGlobalFile()) {
						//グローバル情報ファイルの保存に失敗した場合
						this.ShowError("Err12020002", m_sGlobalPath);
						// A failed global save is shown to the user, but the counter step and
						// counter history still run before the result becomes Error.
						bFinallyFlg = true;
					}

					//カウンター機能
					{
						bool bDirectAccessMode = false;
						try {
							// Direct access mode needs an MLV6 layout with DetachPrintingInfo set;
							// any exception while reading that settings chain falls back to normal
							// mode.
							bDirectAccessMode = (m_oLayoutFile.IsMLV6Layout() && m_oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo);
						} catch(Exception) {
							// 例外発生時は通常モードで処理
							bDirectAccessMode = false;
						}

						if (bDirectAccessMode) {
							// ダイレクトアクセスモード時、ML側にないカウンターを保存しない //
							try {
								string sLogonID = string.Empty;
								// The logon ID stays empty unless the loaded connection settings
								// are SAS settings.
								SASConnectionSettings oSASConnectionSettings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
								if (oSASConnectionSettings != null) {
									sLogonID = oSASConnectionSettings.LoginId;
								}

								MLFileSettings oMLFileSettings = new MLFileSettings(m_oLayoutFile, m_sLayoutPath, sLogonID);
								oMLFileSettings.CounterItems = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem.Create(System.IO.Path.GetDirectoryName(m_sLayoutPath), m_oLayoutFile, null);

								// A failed save is reported only when the layout has sequence
								// items to save; for a layout without counters, a failed save is
								// ignored.
								bool bLayoutHasCounterItems = m_oLayoutFile.Variables.HasSaveSequenceItem();
								string sErrorFilePath;
								if (!oMLFileSettings.Save(out sErrorFilePath,  bLayoutHasCounterItems)
									&& bLayoutHasCounterItems
								) {
									this.ShowError("Err12010002", oMLFileSettings.FilePath);
									bFinallyFlg = true;
								}

								// The shared file settings are replaced even when the save failed.
								Manager.File.MLFileSettings = oMLFileSettings;
								//カウンタ状況のみ変更する場合に、ReferFiles配下のグローバル情報ファイルが古くなるのを防ぐ
								if (m_oGlobalFile != null) {
									// Re-registers the in-memory global file so the referred copy
									// matches the counters just saved.
									Manager.File.SetReferFile(m_sGlobalPath, m_oGlobalFile);
								}
							} catch(Exception) {
								// スルー
							}
						}

					}
				}

				// Counter history is appended for every non-preview run, including read-only
				// access; a failure produces only a warning and does not change the result.
				if (!m_bPreview && !this.AppendCounterHistory()) {
					this.ShowError("Wrn11000001");
				}

				//終了区分の判定
				if (bFinallyFlg) {
					return EnumResult.Error;
				}

				return EnumResult.OK;
			} finally {
				// Freeze is called on every exit path, whether the run succeeded or failed.
				if(HasPrintHistoryHandler) this.PrintHistoryHandler.Freeze();

				if (m_oGlobalFileInfos == null && m_oGlobalStream != null) {
					TELRIVIA.MLV5.Common.File.Library.CloseMLFile(m_oGlobalStream);
				}

				// Disposed here so the mapped view is released even after an early return.
				if (m_oCurrentMappedFile != null) {
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}

				// 使用したカラーデザインを終了時に元に戻さないと、
				// プレビューと印刷で色が違い、不具合が対応されなくなっていたので対応する #7157
				this.RestoreColorDesignSettings();

				m_oVariableDesignSettingsDictionary = null;
			} ;
		}


		/// <summary>
		/// ダミー印刷を行う
		/// </summary>
		/// <returns>EnumResult</returns>
		public EnumResult DummyPrintRun(TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalFile) {
			// Starts as OK, unlike Run; each step that can fail reassigns it before the check.
			EnumResult eRes = EnumResult.OK;

			this.Init(this.m_sLayoutPath, this.m_oLayoutFile); //初期化処理

			try {
				// The global file comes from the caller, so no head, tail or global file is loaded
				// and nothing is saved back afterwards.
				m_oGlobalFile = oGlobalFile;

				//基本データをセット
				this.SetPrnPropObject();

				//カラープリンタのデザイン設定を更新する
				this.UpdateColorDesignSettings();

				//帳票枚数選択印刷の設定を確認し結果を更新する
				if (this.CheckMultipleSheetSettings() != EnumResult.OK) {
					return EnumResult.Error;
				}

				//ダミー印刷用情報作成
				eRes = this.CreateDummyFile();
				if (eRes != EnumResult.OK) {
					//Err12011026 = ダミー印刷用情報ファイルの作成に失敗しました
					return eRes;
				}

				//コマンドファイル作成
				switch (m_oLayoutFile.DesignSettings.DeviceType) {
				case EnumDeviceType.TelriviaPrinter:
					//コマンドファイル作成
					eRes = this.CreateCommandFormat();
					break;
				case EnumDeviceType.ColorPrinter:
					if (this.IsMLComponent && this.MLComponentPrintInfo.MLWatchDividePrintJob == EnumMLWatchDividePrintJob.File) {
						eRes = this.CreatePrintDocumentDividePrintJobFile();
					} else {
						eRes = this.CreatePrintDocument();
					}
					break;
				default:
					 throw new InvalidOperationException();
				}

				//コマンド作成
				if (eRes != EnumResult.OK) {
					return eRes;
				}

				return EnumResult.OK;
			} finally {
				// Cleans up like Run, except there is no global stream to close and no history
				// handler to freeze.
				if (m_oCurrentMappedFile != null) {
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}

				// 使用したカラーデザインを終了時に元に戻さないと、
				// プレビューと印刷で色が違い、不具合が対応されなくなっていたので対応する #7157
				this.RestoreColorDesignSettings();

				m_oVariableDesignSettingsDictionary = null;
			} ;
		}


		/// <summary>
		/// リアルタイムプレビューを行う
		/// </summary>
		/// <returns>EnumResult</returns>
		public EnumResult RealTimePreviewRun(string[] sPrintInputData, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalFile, ArrayOfMLFileInfo oGlobalTableFileInfos, ArrayOfMLFileInfo oGlobalCheckTableFileInfos, out string[] sDesignObjectData){
			// Stays null on every failure path; it is assigned only after design object records
			// are built.
			sDesignObjectData = null;
			try {
				RecordHead oRecordHead;
				List<string> oDesignObjectList;
				bool bIsVariableLabel;

				this.Init(this.m_sLayoutPath, this.m_oLayoutFile); //初期化処理
				// Cleared here and executed at the end, so at most one garbage collection runs for
				// this preview.
				LibSystemResource.IsRunOnlyOnceGcCollect = false;

				// Table infos replace the empty ones from Init only when the caller supplies them;
				// a null argument keeps the empty lists.
				if (oGlobalTableFileInfos != null) {
					m_oGlobalTableFileInfos = oGlobalTableFileInfos;
				}
				if (oGlobalCheckTableFileInfos != null) {
					m_oGlobalCheckTableFileInfos = oGlobalCheckTableFileInfos;
				}
				m_bRealTimePreview = true;
				m_oGlobalFile = oGlobalFile;

				// A relative global file path is resolved against the layout's path; for example,
				// a path given as a bare file name ends up in the layout's folder.
				m_sGlobalPath = m_oLayoutFile.DesignSettings.GlobalInformationFile;

				if (!System.IO.Path.IsPathRooted(m_sGlobalPath)) {
					m_sGlobalPath = TELRIVIA.MLV5.LibString.GetRootedPathFromBasePath(m_sLayoutPath, m_sGlobalPath);
				}

				//基本データをセット
				this.SetPrnPropObject();

				// MLファイルの設定を再構築
				if (!this.UpdateMLFileSettings()) {
					return EnumResult.Error;
				}

				//カラープリンタのデザイン設定を更新する
				this.UpdateColorDesignSettings();

				//帳票枚数選択印刷の設定を確認し結果を更新する
				if (this.CheckMultipleSheetSettings() != EnumResult.OK) {
					return EnumResult.Error;
				}

				this.m_oTargetVariableInfos = TargetVariableInfos.Create(this.m_oLayoutFile, this.m_oGlobalFile, this.m_oHeadFile, this.m_oTailFile);

				//シリアル等の変数を判別のために変数を初期化する
				this.InitVariable(TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local, this.m_oLayoutFile.Variables);
				if (this.m_oGlobalFile != null) {
					this.InitVariable(TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global, this.m_oGlobalFile.Variables);
				}

				PrintInputFileHead oPrintInputFileHead = new PrintInputFileHead(sPrintInputData);

				// Record number 1: the preview always builds a single record from the input data.
				string[] sPrintList = this.CreateVariableData(1, oPrintInputFileHead, sPrintInputData).ToArray();

				//変数データファイルを編集
				this.InitVariableJudgeSequenceValue(EnumPrintVariableReference.Layout, sPrintList);
				if (this.m_oGlobalFile != null) {
					this.InitVariableJudgeSequenceValue(EnumPrintVariableReference.Global, sPrintList);
				}

				sPrintList = this.CreateVariableData(1, oPrintInputFileHead, sPrintInputData).ToArray();

				//編集データファイルを編集
				bool bIsCompleteEdit = false;
				if (Manager.App.ApplicationType == EnumApplicationType.PowerSWLight) {
					bIsCompleteEdit = true;
				}

				// Edits the list in place through ref; a false result ends the preview with Error.
				if (!this.EditItemData(bIsCompleteEdit, ref sPrintList)) {
					return EnumResult.Error;
				}

				PrintReadyDesignObject();

				oRecordHead = new RecordHead(sPrintList);

				// Any missing link in the settings chain is treated as a non-variable label.
				if (this.m_oLayoutFile != null && this.m_oLayoutFile.DesignSettings != null && this.m_oLayoutFile.DesignSettings.SheetSettings != null) {
					bIsVariableLabel = this.m_oLayoutFile.DesignSettings.SheetSettings.IsVariableLabel;
				} else {
					bIsVariableLabel = false;
				}
				// Layout type 0 is the main layout, the same value SetMLFile maps to the layout
				// file.
				if (!this.CreateDesignObjectRecord(0, this.m_oLayoutFile, sPrintList, oRecordHead, false, bIsVariableLabel, false, out oDesignObjectList)) {
					return EnumResult.Error;
				}

				sDesignObjectData = oDesignObjectList.ToArray();

				// 変数ラベルの編集を行う
				OptimizeVariableLabel(this.m_oLayoutFile.DesignSettings, false, sDesignObjectData, oRecordHead, null);

				LibSystemResource.ExecuteOnlyOnceGcCollect();

				return EnumResult.OK;
			} catch (Exception oEx) {
				PutExceptionLog(oEx);
			} finally {
				if (m_oCurrentMappedFile != null) {
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}
			} ;

			return EnumResult.Error;
		}


		/// <summary>
		/// Maps 0 to the layout file, 1 to the head file and 2 to the tail file; any other value
		/// throws.
		/// </summary>
		private void SetMLFile(int nLayoutType, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile) {
			switch (nLayoutType) {
			case 0: // レイアウト
				this.m_oLayoutFile = oMLFile;
				break;
			case 1: // ヘッド
				this.m_oHeadFile = oMLFile;
				break;
			case 2: // テール
				this.m_oTailFile = oMLFile;
				break;
			default:
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// 固定項目データ要求
		/// </summary>
		public EnumResult RunFixedData(string sMLFilePath, int nLayoutType, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile, bool bPrintConvert) {
			try{
				// Marks the run as fixed-data generation; the finally block clears it on both
				// success and failure.
				m_bIsGenerateFixedDataCommands = true;

				// Stores the file in the slot for its type before Init, so the variable counts and
				// later steps see it.
				SetMLFile(nLayoutType, oMLFile);

				Init(sMLFilePath, oMLFile);

				this.SetPrnPropObject();

				PrintReadyDesignObject();

				// No input data exists yet, so an empty print list and a RecordHead for one record
				// are used.
				string[] sPrintList = new string[] {}; // この時点では、入力データを持っていません。なのでこの特殊な処理方法をします。
				var oRecordHead = new RecordHead(1);
				List<string> objectDataList;
				bool bIsVariableLabel = false;
				if (oMLFile != null
					&& oMLFile.DesignSettings != null
					&& oMLFile.DesignSettings.SheetSettings != null && oMLFile.DesignSettings.SheetSettings.IsVariableLabel) {
					bIsVariableLabel = true;
				}
				if (!CreateDesignObjectRecord(nLayoutType, oMLFile, sPrintList, oRecordHead, false, bIsVariableLabel, false, out objectDataList)) {
					return EnumResult.Error;
				}

				string[] sPrintResultWord = objectDataList.ToArray();

				// 変数ラベルの編集を行う
				OptimizeVariableLabel(oMLFile.DesignSettings, true, sPrintResultWord, oRecordHead, bPrintConvert ? oMLFile : null);

				TELRIVIA.MLV5.Common.Design.EnumSendTiming sendTiming = TELRIVIA.MLV5.Common.Design.EnumSendTiming.Data;
				List<SequencePrinterInfo> sequencePrinterInfos = new List<SequencePrinterInfo>();
				// The builder is marked as pregenerating and inherits the command diversion and
				// GDI drawing flags read during setup.
				BodyCommandBuilder oBodyCommandBuilder = new BodyCommandBuilder(
					this.m_sLayoutName, oMLFile, this.m_oPrinter, this.m_oPrintOperationSettings, sequencePrinterInfos);
				oBodyCommandBuilder.IsPregenerate = true;
				oBodyCommandBuilder.IsPreviousCommandDiversion = this.m_bIsPreviousCommandDiversion;
				oBodyCommandBuilder.IsWinFontGDIDrawing = this.m_bIsWinFontGDIDrawing;
				// Without a back design a single FrontSide build runs; with one, the first build
				// already uses BackSide.
				bool bHasBackSide = HasBackDesign(oMLFile);
				EnumBaseCommandType enumBaseCommandType = bHasBackSide ? EnumBaseCommandType.BackSide : EnumBaseCommandType.FrontSide;

				if(!BuildBodyCommands(nLayoutType, sPrintResultWord, enumBaseCommandType, sendTiming, ref oBodyCommandBuilder)){
					return EnumResult.Error;
				}

				// The second build runs only for layouts with a back design and reuses the same
				// builder passed by ref.
				if(bHasBackSide){
					enumBaseCommandType = EnumBaseCommandType.BackSide;//表裏のレシートの場合は再度裏面を作り直す
					if(!BuildBodyCommands(nLayoutType, sPrintResultWord, enumBaseCommandType, sendTiming, ref oBodyCommandBuilder)){
						return EnumResult.Error;
					}
				}
				return EnumResult.OK;
			}finally{	//OKでもErrorでも元に戻す
				m_bIsGenerateFixedDataCommands = false;
			}
		}


		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Init(string sMLFilePath, TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile) {
			// The edit and check helpers use the ML file's code page, while m_oPrinterEncoding
			// uses the printer's code page, so m_oPrinter must be set before any run.
			m_oMLEncoding = new MLEncoding(oMLFile.CodePageName);
			m_oPrinterEncoding = new MLEncoding(m_oPrinter.BasicInfo.Codepage);
			m_oMLEdit = new MLEdit(oMLFile.CodePageName);	//編集クラス初期化
			m_oMLCheck = new MLCheck(oMLFile.CodePageName);	//チェッククラス初期化
			// The layout name is the file name without folder or extension; for example, a layout
			// path ending in Label01.mlv gives "Label01".
			m_sLayoutName = System.IO.Path.GetFileNameWithoutExtension(sMLFilePath);

			// Table infos are reset on every run; RealTimePreviewRun may replace them afterwards
			// with caller-supplied lists.
			m_oGlobalTableFileInfos = new ArrayOfMLFileInfo();
			m_oGlobalCheckTableFileInfos = new ArrayOfMLFileInfo();

			// Field infos are rebuilt only for layout files; for head or tail files they keep
			// whatever value they already had.
			if (oMLFile.FileType == EnumFileType.Layout) {
				//Inputのフィールド一覧を作成
				m_oPrintFieldInfos = PrintFieldInfos.Create(oMLFile.InputSettings.InputObjects);
			}
		}
	}
}
