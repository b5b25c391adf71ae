/*
 * Converts a label layout, with optional head, tail and global information files, into printer
 * output: command formats for label printers, a print document for color printers, or preview
 * data. The constructor only stores its arguments. Each public entry point calls Init and
 * SetPrnPropObject first, then runs its own chain of generation steps. Run also loads the head,
 * tail and global files and builds the variable and design-object data files. It then writes
 * edited sequence values back to the global and layout files. The finally blocks close the global
 * stream, dispose the current-input shared memory and restore color design settings, so the loaded
 * layout is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;


namespace TELRIVIA.MLV5.Common.Print
{
	public partial class CreatePrinterCommandProc
	{
		/// <summary>
		/// Stored from the constructor; null means the caller supplied no token.
		/// </summary>
		private CancellationToken? m_oCancelToken;
		private string m_sOutputFilePath = string.Empty;
		private string m_sLayoutPath;
		private MLFile m_oLayoutFile;
		private string m_sHeadPath = string.Empty;
		private MLFile m_oHeadFile;
		private string m_sTailPath = string.Empty;
		private MLFile m_oTailFile;
		private string m_sGlobalPath = string.Empty;
		private MLFile m_oGlobalFile;
		/// <summary>
		/// Closed at the end of Run only when no global file infos were passed to the constructor.
		/// </summary>
		private FileStream m_oGlobalStream;
		private string m_sSortFilePath;
		private MLFile m_oSortFile;
		private DateTime m_dtBaseTime;
		private DateTime m_dtSystemTime;
		private string m_sPrinterName;
		private ManagerBase m_oPrinterManager;
		private Printer.Printer m_oPrinter;
		private bool m_bIsOutputFile;
		private bool m_bPreview;
		private PreviewDataFileInfo m_oPreviewDataFileInfo;
		private bool m_bFirstPageFile;
		private bool m_bFinalPageFile;
		/// <summary>
		/// Supplied by the caller; its presence also decides whether Run closes m_oGlobalStream.
		/// </summary>
		private ArrayOfMLFileInfo m_oGlobalFileInfos;
		/// <summary>
		/// Filled from MLComponentPrintInfo in Run, or from the caller's argument in
		/// RealTimePreviewRun.
		/// </summary>
		private ArrayOfMLFileInfo m_oGlobalTableFileInfos;
		private ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos;
		private bool m_bIsTrial;
		private bool m_bIsShownSampleCaption;
		/// <summary>
		/// When true, global information is opened for reference only and Run skips every sequence
		/// write-back to the global file.
		/// </summary>
		private bool m_bIsPrintReadOnlyAccess;
		private string m_sCloudPrinterName;
		private string m_sCloudPrinterDeviceName;
		private string m_sCloudPrinterGroupID;
		private string m_sCloudPrinterGroupName;
		private int m_nCloudPrinterDeviceID;
		private EnumPrintDestination m_ePrintDestination;
		private string m_sCloudPrinterThreadID;
		private bool m_bIsAutoPrint;
		private bool m_bIsCloudPrintTestPrintName;
		/// <summary>
		/// True only while RunFixedData is running; its finally resets it even if an exception
		/// escapes.
		/// </summary>
		private bool m_bIsGenerateFixedDataCommands;
		private MLEncoding m_oMLEncoding;
		private MLEdit m_oMLEdit;
		private MLCheck m_oMLCheck;
		private MLEncoding m_oPrinterEncoding;
		private PrintFieldInfos m_oPrintFieldInfos;
		private PrintOperationSettings m_oPrintOperationSettings;
		private bool m_bIsWinFontGDIDrawing;
		private bool m_bIsPreviousCommandDiversion;	// 直前コマンド転送有効
		private bool m_bIsEjectionCut = false;
		private bool m_bIsGlobalSequenceShare = false;

		/// <summary>
		/// Never null after construction, because the constructor replaces a null argument with an
		/// empty list.
		/// </summary>
		private List<int> m_oArrayNewPageRecord;
		private List<int> m_oArraySortCutRecord;

		/// <summary>
		/// Begin numbers are clamped to zero or more in the constructor. End numbers are exposed
		/// read-only through EndPageNumer and EndRecordNumber.
		/// </summary>
		private int m_nBeginPageNumer;
		private int m_nEndPageNumer;
		private int m_nBeginRecordNumber;
		private int m_nEndRecordNumber;

		private bool m_bIsRecordEndAsPageEnd;
		private bool m_bIsRecordEndAsNextSortCut;

		private CounterHistoryArray m_oCounterHistoryArray = new CounterHistoryArray();

		private DesignSettings m_oOriginalColorLayDesign;	//カラーレイアウトサイズ調整前の差分設定バックアップ
		private DesignSettings m_oOriginalColorHeadDesign;	//カラーレイアウトサイズ調整前のヘッダレイアウト差分設定バックアップ
		private DesignSettings m_oOriginalColorTailDesign;	//カラーレイアウトサイズ調整前のテールレイアウト差分設定バックアップ
		private bool m_bIsSizeRevisionOnColorPrint = false;	// カラーレイアウトの用紙幅・高さ補正処理を実行した場合はtrue

		private string m_sLayoutName;
		/// <summary>
		/// m_oRemainderOnCreateCommand keeps the string array under that name for the
		/// command-creation steps.
		/// </summary>
		private string[] m_oRemainderOnCreateCommand;
		/// <summary>
		/// Set to true by RealTimePreviewRun before any variable data is built.
		/// </summary>
		private bool m_bRealTimePreview;
		/// <summary>
		/// Built after file settings and color overrides are applied. CanEdit on it decides, per
		/// variable number, which sequences this print may change.
		/// </summary>
		private TargetVariableInfos m_oTargetVariableInfos;
		private PrintHistoryHandler m_oPrintHistoryHandler;
		/// <summary>
		/// The Has* properties let callers test for a handler without reading it; Run's finally
		/// freezes the history handler only when one is set.
		/// </summary>
		public bool HasPrintHistoryHandler
		{
			get { return m_oPrintHistoryHandler != null; }
		}
		public PrintHistoryHandler PrintHistoryHandler
		{
			get { return m_oPrintHistoryHandler; }
			set { m_oPrintHistoryHandler = value; }
		}
		private TraceLogHandler m_oTraceLogHandler;
		public bool HasTraceLogHandler
		{
			get { return m_oTraceLogHandler != null; }
		}
		public TraceLogHandler TraceLogHandler
		{
			get { return m_oTraceLogHandler; }
			set { m_oTraceLogHandler = value; }
		}
		private WinFontLogHandler m_oWinFontLogHandler;
		public bool HasWinFontLogHandler
		{
			get { return m_oWinFontLogHandler != null; }
		}
		public WinFontLogHandler WinFontLogHandler
		{
			get { return m_oWinFontLogHandler; }
			set { m_oWinFontLogHandler = value; }
		}
		private int m_nWinFontLogDrawingNumOfTimes;
		public int WinFontLogDrawingNumOfTimes
		{
			get { return m_nWinFontLogDrawingNumOfTimes; }
			set { m_nWinFontLogDrawingNumOfTimes = value; }
		}
		/// <summary>
		/// True whenever MLComponentPrintInfo has been assigned; this enables the port-type
		/// sequence check and the divided print-job path.
		/// </summary>
		public bool IsMLComponent
		{
			get { return m_oMLComponentPrintInfo != null; }
		}
		public PrintPresetData PrintPresetData { get; set; }
		private MLComponentPrintInfo m_oMLComponentPrintInfo;
		public MLComponentPrintInfo MLComponentPrintInfo
		{
			get { return m_oMLComponentPrintInfo; }
			set { m_oMLComponentPrintInfo = value; }
		}
		/// <summary>
		/// Created in the constructor and exposed without a setter, so callers can read and add
		/// entries but cannot replace the collection.
		/// </summary>
		private StringCollection m_oPrintErrorCorection;
		public StringCollection PrintErrorCorection
		{
			get { return m_oPrintErrorCorection; }
		}

		private MemoryMappedFile m_oPrnDataMappedFile;	// 印刷開始用のプリント入力情報データ用共有メモリ
		/// <summary>
		/// Disposed and set to null in the finally of Run, DummyPrintRun and RealTimePreviewRun.
		/// </summary>
		private MemoryMappedFile m_oCurrentMappedFile;	// プリント入力情報取得変数用共有メモリ

		public List<int> ListDividePrintJobPrintQtys
		{
			get { return m_lstListDividePrintJobPrintQtys; }
			set { m_lstListDividePrintJobPrintQtys = value; }
		}

		public List<DividePrintJobFilePrintData> ListDividePrintJobFilePrintData { get { return m_lstListDividePrintJobFilePrintData; } }
		/// <summary>
		/// Both divide-print-job lists start empty rather than null, so callers can enumerate them
		/// before any print runs.
		/// </summary>
		private List<int> m_lstListDividePrintJobPrintQtys = new List<int>();
		private List<DividePrintJobFilePrintData> m_lstListDividePrintJobFilePrintData = new List<DividePrintJobFilePrintData>();

		public int EndPageNumer
		{
			get { return m_nEndPageNumer; }
		}

		public int EndRecordNumber
		{
			get { return m_nEndRecordNumber; }
		}
		
		/// <summary>
		/// Objectを参照する印刷直前バイナリデータ（共通固定データ）が登録済みのプリント直前データディクショナリ
		/// </summary>
		public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> PreviousSBPLDictionary_object
		{
			get { return m_oPreviousSBPLDictionary_object; }
			set { m_oPreviousSBPLDictionary_object = value; }
		}

		/// <summary>
		/// Objectを参照する印刷直前バイナリデータ（転送用固定データ）が登録済みのプリント直前転送データディクショナリ
		/// </summary>
		public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> DiversionSBPLDictionary_object
		{
			get { return m_oDiversionSBPLDictionary_object; }
			set { m_oDiversionSBPLDictionary_object = value; }
		}

		/// <summary>
		/// ラベル内でキーを共有する印刷直前バイナリデータ（共通固定データ）が登録済みのプリント直前データディクショナリ
		/// </summary>
		public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> PreviousSBPLDictionary_string
		{
			get { return m_oPreviousSBPLDictionary_string; }
			set { m_oPreviousSBPLDictionary_string = value; }
		}

		/// <summary>
		/// ラベル内でキーを共有する印刷直前バイナリデータ（転送用固定データ）が登録済みのプリント直前転送データディクショナリ
		/// </summary>
		public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> DiversionSBPLDictionary_string
		{
			get { return m_oDiversionSBPLDictionary_string; }
			set { m_oDiversionSBPLDictionary_string = value; }
		}

		/// <summary>
		/// The _object dictionaries are keyed by design object and then by string; the _string
		/// dictionaries reverse that nesting.
		/// </summary>
		private Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oPreviousSBPLDictionary_object;
		private Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oDiversionSBPLDictionary_object;
		private Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oPreviousSBPLDictionary_string;
		private Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oDiversionSBPLDictionary_string;

		/// <summary>
		/// Refer under read-only print access, otherwise Edit.
		/// </summary>
		private TELRIVIA.MLV5.Common.File.EnumOpenMode GlobalInfomationFileOpenMode
		{
			get {
				if (m_bIsPrintReadOnlyAccess) return TELRIVIA.MLV5.Common.File.EnumOpenMode.Refer;
				return TELRIVIA.MLV5.Common.File.EnumOpenMode.Edit;
			}
		}

		/// <summary>
		/// Only stores arguments, so no file is opened here. A negative begin page or record number
		/// becomes 0; for example, nBeginPageNumer -1 stores 0.
		/// </summary>
		public CreatePrinterCommandProc(CancellationToken? oCancelToken, string sLayoutPath, MLFile oLayoutFile
			, string sSortFilePath, MLFile oSortFile, MemoryMappedFile oPrintDataFile, DateTime dtBaseTime, DateTime dtSystemTime, string sPrinterName, ManagerBase oPrinterManager, Printer.Printer oPrinter
			, bool bIsOutputFile, string sOutputFilePath, bool bPreview, PreviewDataFileInfo oPreviewDataFileInfo, bool bFirstPageFile
			, bool bFinalPageFile, ArrayOfMLFileInfo oGlobalFileInfos, bool bIsTrial, bool bIsShownSampleCaption
			, bool bIsRecordEndAsPageEnd, bool bIsRecordEndAsNextSortCut
			, int nBeginPageNumer, int nBeginRecordNumber, List<int> oArrayNewPageRecord, List<int> oArraySortCutRecord
			, string sCloudPrinterName, string sCloudPrinterDeviceName, int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination
			, string sCloudPrinterGroupName, string sCloudPrinterGroupID, string sCloudPrinterThreadID, bool bIsAutoPrint, bool bIsCloudPrintTestPrintName, bool bIsPrintReadOnlyAccess = false)
		{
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
			m_oArrayNewPageRecord = oArrayNewPageRecord != null ? oArrayNewPageRecord : new List<int>();
			m_oArraySortCutRecord = oArraySortCutRecord != null ? oArraySortCutRecord : new List<int>();
			m_nBeginPageNumer = nBeginPageNumer >= 0 ? nBeginPageNumer : 0;
			m_nBeginRecordNumber = nBeginRecordNumber >= 0 ? nBeginRecordNumber : 0;
			m_bIsRecordEndAsPageEnd = bIsRecordEndAsPageEnd;
			m_bIsRecordEndAsNextSortCut = bIsRecordEndAsNextSortCut;

			m_oPrintErrorCorection = new StringCollection();
		}
		/// <summary>
		/// Returns Error unless every stage returns OK and both sequence write-backs succeed.
		/// </summary>
		public EnumResult Run()
		{
			EnumResult oResult = EnumResult.Error;

			// Init runs before the try, so the finally cleanup below covers only the steps after
			// it.
			Init(m_sLayoutPath, m_oLayoutFile);

			bool bApplyErrorFoundInfo = false;
			try
			{
				// ML-Componentの場合は、事前処理で統合管理ファイル情報が作成済みのため、そちらを取り込む
				if (m_oMLComponentPrintInfo != null && m_oMLComponentPrintInfo.GlobalTableFileInfos != null)
				{
					// ML-Component table infos replace any that Init set up, so they must be
					// assigned before SetPrnPropObject and the loads below.
					m_oGlobalTableFileInfos = m_oMLComponentPrintInfo.GlobalTableFileInfos;
				}

				if (m_oMLComponentPrintInfo != null && m_oMLComponentPrintInfo.GlobalCheckTableFileInfos != null)
				{
					m_oGlobalCheckTableFileInfos = m_oMLComponentPrintInfo.GlobalCheckTableFileInfos;
				}

				SetPrnPropObject();

				/// ヘッダファイル
				if (!LoadHeadFile()) return EnumResult.Error;

				/// テールファイル
				if (!LoadTailFile()) return EnumResult.Error;

				/// グローバル情報ファイル
				if (!LoadGlobalFile()) return EnumResult.Error;

				/// ファイル毎の印刷設定確認
				if (!UpdateMLFileSettings()) return EnumResult.Error;

				/// カラー印刷用差分設定を上書き
				UpdateColorDesignSettings();

				/// 複数面印刷設定確認
				if (CheckMultipleSheetSettings() != EnumResult.OK) return EnumResult.Error;

				/// 印刷時の対象変数情報を作成
				m_oTargetVariableInfos = TargetVariableInfos.Create(m_oLayoutFile, m_oGlobalFile, m_oHeadFile, m_oTailFile);

				//check
				if ( IsMLComponent
					&& m_oMLComponentPrintInfo.PortType != "DRV" && m_oMLComponentPrintInfo.PortType != "DRVX" && m_oMLComponentPrintInfo.PortType != "FILE" )
				{
					// For ML-Component output to a port other than DRV, DRVX or FILE, stops with
					// Cmp00000800 at the first Layout- or Char-type sequence variable this print
					// may edit; the global file gets the same check below.
					foreach (var oVariable in m_oLayoutFile.Variables)
					{
						if (oVariable.Type != EnumVariableType.Sequence )
						{
							continue;
						}

						// The empty braces let these two sequence types fall through to the
						// CanEdit test, and every other type is skipped.
						if (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Layout
							|| oVariable.SequenceSettings.SequenceType == EnumSequenceType.Char )
						{}
						else
						{
							continue;
						}


						if ( !m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, oVariable.Number) )
						{
							continue;
						}

						ShowError("Cmp00000800");
						return EnumResult.Error;
					}

					if ( m_oGlobalFile != null )
					{
						foreach (var oVariable in m_oGlobalFile.Variables)
						{
							if (oVariable.Type != EnumVariableType.Sequence )
							{
								continue;
							}

							if (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Layout
								|| oVariable.SequenceSettings.SequenceType == EnumSequenceType.Char )
							{}
							else
							{
								continue;
							}

 
							if ( !m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, oVariable.Number) )
							{
								continue;
							}

							ShowError("Cmp00000800");
							return EnumResult.Error;
						}
					}
				}

				/// 出力ファイル用データファイル作成
				oResult = CreateVariableDataFile();
				// Each stage's own failure code is returned unchanged, so the caller sees which
				// stage failed; the finally still runs.
				if (oResult != EnumResult.OK) return oResult;

				/// 出力ファイル用データファイル参照変数置換
				oResult = ReplaceVariableDataFile();
				if (oResult != EnumResult.OK) return oResult;

				/// 出力ファイル用データ編集
				bool bIsOutputOtherColumnsItem = false;
				// Passing false keeps columns other than the print item out of the edited data.
				oResult = EditItemDataFile(bIsOutputOtherColumnsItem);
				if (oResult != EnumResult.OK) return oResult;

				/// 出力ファイル用描画オブジェクトデータファイル作成
				oResult = CreateDesignObjectDataFile();
				if (oResult != EnumResult.OK) return oResult;

				/// 出力ファイル用描画オブジェクトデータファイル参照変数置換
				oResult = ReplaceDesignObjectDataFile();
				if (oResult != EnumResult.OK) return oResult;

				// プレビュー出力
				if (!m_bPreview)
				{
					// Only the non-preview path produces device output; an unknown device type
					// throws, and the finally cleanup still applies.
					switch (m_oLayoutFile.DesignSettings.DeviceType)
					{
						case EnumDeviceType.TelriviaPrinter:
							/// 印刷コマンド用フォーマット作成
							oResult = CreateCommandFormat();
							break;

						case EnumDeviceType.ColorPrinter:
							/// 印刷ドキュメント作成
							if (IsMLComponent && this.MLComponentPrintInfo.MLWatchDividePrintJob == EnumMLWatchDividePrintJob.File)
							{
								// ML-Component jobs set to divide print jobs by file get one
								// document per divided file instead of a single document.
								oResult = CreatePrintDocumentDividePrintJobFile();
							}
							else
							{
								oResult = CreatePrintDocument();
							}
							
							break;

						default:
							throw new InvalidOperationException();
					}

					if (oResult != EnumResult.OK) return oResult;
				}
				else
				{
					/// プレビュー用データファイル作成
					oResult = CreatePreviewDataFile();
					if (oResult != EnumResult.OK) return oResult;
				}


				/// グローバル情報ファイル
				if ( !m_bPreview && !m_bIsPrintReadOnlyAccess
					&& m_oGlobalFile != null )
				{
					// Write-back happens only if at least one savable sequence variable in the
					// global file is editable in this print. The loop stops at the first one
					// found.
					bool bUpdate = false;
					var oGlobalWriteVariables = m_oGlobalFile.Variables.Where((oItem) => oItem.IsSaveSequenceItem(true));

					foreach ( var oSequence in oGlobalWriteVariables )
					{
						if ( ! m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, oSequence.Number))
						{
							continue;
						}

						bUpdate = true;
						break;
					}

					if ( bUpdate )
					{
						FileStream oFileStream = null;
						try
						{
							string sErrorMessageId;
							// Opens a separate Edit stream on the global path. If the open fails,
							// only warning Wrn12020001 is shown and the run can still succeed; a
							// failed save marks the run as failed but lets the layout write-back
							// proceed.
							oFileStream = Library.OpenMLFile(m_sGlobalPath, TELRIVIA.MLV5.Common.File.EnumOpenMode.Edit, out sErrorMessageId);
							if ( oFileStream == null )
							{
								ShowError("Wrn12020001", m_sGlobalPath);
							}else
							{
								string sPara;
								if ( ! Library.SaveSequence(oFileStream, m_oGlobalFile, "Err12020002", out sPara) )
								{
									ShowError("Err12020002", m_sGlobalPath);
									AddIncidentArgs("Err12020002", m_sGlobalPath, sPara);
									bApplyErrorFoundInfo = true;
								}
								
							}
						}finally
						{
							// Closed in finally so the file is released even if SaveSequence
							// throws.
							if ( oFileStream != null )
							{
								Library.CloseMLFile(oFileStream);
							}
						}
					}
				}

				// Layout sequences are written back only for normal prints, or when not running as
				// an ML-Component.
				if ( m_oMLComponentPrintInfo == null || m_oMLComponentPrintInfo.PrintType == EnumPrintType.Normal)
				{
					bool bDetachPrintingInfo;
					try
					{
						// Any exception while reading the MLV6 detach setting is treated as not
						// detached.
						bDetachPrintingInfo =
							m_oLayoutFile.IsMLV6Layout()
							&& m_oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
					}catch(Exception)
					{
						bDetachPrintingInfo = false;
					}


					bool bUpdate = false;
					var oLayoutWriteVariables = m_oLayoutFile.Variables.Where((oItem) => oItem.IsSaveSequenceItem(true));

					foreach ( var oSequence in oLayoutWriteVariables )
					{
						if ( ! m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, oSequence.Number))
						{
							continue;
						}

						bUpdate = true;
						break;
					}

					if ( bUpdate )
					{
						// Not detached: sequence values are saved into the layout file itself,
						// with the same warning-only handling as the global file.
						if (!bDetachPrintingInfo )
						{
							FileStream oFileStream = null;
							try
							{
								string sErrorMessageId;
								oFileStream = Library.OpenMLFile(m_sLayoutPath, TELRIVIA.MLV5.Common.File.EnumOpenMode.Edit, out sErrorMessageId);
								if (oFileStream == null)
								{
									ShowError("Wrn12010001", m_sLayoutPath);
								}
								else
								{
									string sPara;
									if (!Library.SaveSequence(oFileStream, m_oLayoutFile, "Err12010002", out sPara))
									{
										ShowError("Err12010002", m_sLayoutPath);
										AddIncidentArgs("Err12010002", m_sLayoutPath, sPara);
										bApplyErrorFoundInfo = true;
									}
								}
							}
							finally
							{
								if (oFileStream != null)
								{
									Library.CloseMLFile(oFileStream);
								}
							}
						}
						// Detached: counter values go into a separate settings file, loaded from
						// the layout path or built fresh from the layout. The layout file is left
						// untouched.
						if (bDetachPrintingInfo)
						{
							// Any exception in this branch is caught here and does not change the
							// result.
							try
							{
								// 差分ファイルを読み込みなおしてから保存
								string sDecrypted = string.Empty;
								Exception oRuntimeError;
								var oSetting = MLFileSettings.Load(m_sLayoutPath, sDecrypted, out oRuntimeError);
								if (oSetting == null)
								{
									oSetting = new MLFileSettings(m_oLayoutFile, m_sLayoutPath, sDecrypted);
								}
								// Counter items are rebuilt from the current layout, so the saved
								// file reflects the values just printed.
								oSetting.CounterItems = Common.Print.Data.ArrayOfCounterItem.Create(Path.GetDirectoryName(m_sLayoutPath), m_oLayoutFile, null);
								// A save failure is reported only when the layout has savable
								// sequence items, which is also when the settings are saved
								// encrypted.
								bool bNeedEncrypt = m_oLayoutFile.Variables.HasSaveSequenceItem();
								string sErrorMessageId;
								if (!oSetting.Save(out sErrorMessageId, bNeedEncrypt)
									&& bNeedEncrypt)
								{
									ShowError("Err12010002", oSetting.FilePath);
									AddIncidentArgs("Err12010002", m_sLayoutPath, sErrorMessageId);
									bApplyErrorFoundInfo = true;
								}

							}
							catch (Exception)
							{
							}

						}
					}
				}

				// Write-back errors are reported only after both the global and layout write-backs
				// have been tried.
				if (bApplyErrorFoundInfo) return EnumResult.Error;

				return EnumResult.OK;
			}
			finally
			{
				// 印刷履歴情報ファイル出力
				if (HasPrintHistoryHandler)
				{
					// Runs on every exit, including early returns and exceptions, so the history
					// output is frozen exactly once per Run.
					PrintHistoryHandler.Freeze();
				}

				/// グローバル情報ファイル
				if (m_oGlobalFileInfos == null && m_oGlobalStream != null)
				{
					// The global stream is closed here only when this instance opened it, that is
					// when no global file infos were supplied.
					Library.CloseMLFile(m_oGlobalStream);
				}
				if (m_oCurrentMappedFile != null)
				{
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}

				// Undoes UpdateColorDesignSettings. It also runs when Run failed before those
				// settings were overridden.
				RestoreColorDesignSettings();

				// Clears the per-run design settings dictionary, so a later run on the same
				// instance starts without it.
				m_oVariableDesignSettingsDictionary = null;
			}
		}

		/// <summary>
		/// Uses the caller's global file instead of loading one, and skips head and tail loading
		/// and variable data. CreateDummyFile supplies the data, and nothing is written back.
		/// </summary>
		public EnumResult DummyPrintRun(MLFile oGlobalFile)
		{
			EnumResult oResult = EnumResult.OK;

			// As in Run, Init runs outside the try, so the cleanup below covers only the later
			// steps.
			Init(m_sLayoutPath, m_oLayoutFile);

			try
			{
				/// カラー印刷用差分設定を上書き
				m_oGlobalFile = oGlobalFile;
				// SetPrnPropObject runs after m_oGlobalFile is assigned, so it works with the
				// caller's global file.
				SetPrnPropObject();
				UpdateColorDesignSettings();

				/// 複数面印刷設定確認
				if (CheckMultipleSheetSettings() != EnumResult.OK) return EnumResult.Error;
				/// ダミーファイル作成
				oResult = CreateDummyFile();
				if (oResult != EnumResult.OK) return oResult;

				switch (m_oLayoutFile.DesignSettings.DeviceType)
				{
					case EnumDeviceType.TelriviaPrinter:
						/// 印刷コマンド用フォーマット作成
						oResult = CreateCommandFormat();
						break;

					case EnumDeviceType.ColorPrinter:
						/// 印刷ドキュメント作成
						if (IsMLComponent && this.MLComponentPrintInfo.MLWatchDividePrintJob == EnumMLWatchDividePrintJob.File)
						{
							oResult = CreatePrintDocumentDividePrintJobFile();
						}
						else
						{
							oResult = CreatePrintDocument();
						}

						break;

					default:
						throw new InvalidOperationException();
				}

				if (oResult != EnumResult.OK) return oResult;

				return EnumResult.OK;
			}
			finally
			{
				if (m_oCurrentMappedFile != null)
				{
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}

				RestoreColorDesignSettings();

				m_oVariableDesignSettingsDictionary = null;
			}
		}

		/// <summary>
		/// The four variable counts return 0 when the matching file is not loaded, so callers need
		/// no null checks.
		/// </summary>
		private int LocalVariableCount
		{
			get { return m_oLayoutFile == null ? 0 : m_oLayoutFile.Variables.Count; }
		}

		private int GlobalVariableCount
		{
			get { return m_oGlobalFile == null ? 0 : m_oGlobalFile.Variables.Count; }
		}

		private int HeadVariableCount
		{
			get { return m_oHeadFile == null ? 0 : m_oHeadFile.Variables.Count; }
		}

		private int TailVariableCount
		{
			get { return m_oTailFile == null ? 0 : m_oTailFile.Variables.Count; }
		}

		/// <summary>
		/// Shared buffer for building records, with a starting capacity of 20000 characters to
		/// limit regrowth.
		/// </summary>
		StringBuilder m_oStringBuilder = new StringBuilder(20000);

		private Dictionary<string, TELRIVIA.MLV5.Common.Design.Data.DesignSettings> m_oVariableDesignSettingsDictionary;

		private DesignSettings m_oDesignSettingsColorPrinter;
		public DesignSettings DesignSettingsColorPrinter
		{
			get { return m_oDesignSettingsColorPrinter; }
		}

		/// <summary>
		/// Message ID to argument array, filled by AddIncidentArgs when a write-back fails.
		/// </summary>
		private Dictionary<string, string[]> m_dicIncidentArgs;

		/// <summary>
		/// Builds design-object records for one input record, without writing files or sending to a
		/// device. On failure the result is Error, and sDesignObjectData stays null unless the
		/// failure came after it was assigned.
		/// </summary>
		public EnumResult RealTimePreviewRun(
			string[] sPrintInputData,
			MLFile oGlobalFile,
			ArrayOfMLFileInfo oGlobalTableFileInfos,
			ArrayOfMLFileInfo oGlobalCheckTableFileInfos,
			out string[] sDesignObjectData)
		{
			sDesignObjectData = null;

			try
			{
				// Unlike Run, Init runs inside the try, so its exceptions are logged and the
				// method returns Error.
				Init(m_sLayoutPath, m_oLayoutFile);
				// Cleared before building, and ExecuteOnlyOnceGcCollect runs only on the success
				// path at the end.
				LibSystemResource.IsRunOnlyOnceGcCollect = false;
				if (oGlobalTableFileInfos != null)
				{
					m_oGlobalTableFileInfos = oGlobalTableFileInfos;
				}

				if (oGlobalCheckTableFileInfos != null)
				{
					m_oGlobalCheckTableFileInfos = oGlobalCheckTableFileInfos;
				}

				m_bRealTimePreview = true;
				m_oGlobalFile = oGlobalFile;
				// A relative global information path in the layout settings is resolved against
				// the layout file's path.
				m_sGlobalPath = m_oLayoutFile.DesignSettings.GlobalInformationFile;
				if (!Path.IsPathRooted(m_sGlobalPath))
				{
					m_sGlobalPath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, m_sGlobalPath);
				}

				SetPrnPropObject();

				if (!UpdateMLFileSettings()) return EnumResult.Error;

				// カラー印刷用差分設定を上書き
				UpdateColorDesignSettings();

				/// 複数面印刷設定確認
				if (CheckMultipleSheetSettings() != EnumResult.OK) return EnumResult.Error;

				/// 印刷時の対象変数情報を作成
				m_oTargetVariableInfos = TargetVariableInfos.Create(m_oLayoutFile, m_oGlobalFile, m_oHeadFile, m_oTailFile);

				// Local variables are initialized before global ones; global ones only when a
				// global file was given.
				this.InitVariable(EnumVariableReference.Local, m_oLayoutFile.Variables);
				if (m_oGlobalFile != null)
				{
					this.InitVariable(EnumVariableReference.Global, m_oGlobalFile.Variables);
				}

				PrintInputFileHead oPrintInputHead = new PrintInputFileHead(sPrintInputData);

				// リアルタイムプレビューのプリント情報は、変数情報のターゲット先頭基準の座標系になっているので、変換が必要
				var oDesignObjectRecord = CreateVariableData(1, oPrintInputHead, sPrintInputData);
				string[] oPrintFieldParameter = oDesignObjectRecord.ToArray();	// プリント入力情報配列

				// ここをスキップしてしまうと、このあとで TargetVariablesValue が異常値になってしまい、
				// 以後変数置換っがすべて効かなくなるという危険があるので、注意すること
				this.InitVariableJudgeSequenceValue(EnumPrintVariableReference.Layout, oPrintFieldParameter);
				if (m_oGlobalFile != null)
				{
					this.InitVariableJudgeSequenceValue(EnumPrintVariableReference.Global, oPrintFieldParameter);
				}

				// Rebuilt after sequence initialization, so the fields edited and drawn below
				// carry the initialized values.
				oDesignObjectRecord = CreateVariableData(1, oPrintInputHead, sPrintInputData);
				oPrintFieldParameter = oDesignObjectRecord.ToArray();

				bool bIsOutputOtherColumnsItem = false;

				// EditItemData rewrites the field array in place through ref.
				if (!EditItemData(bIsOutputOtherColumnsItem, ref oPrintFieldParameter)) return EnumResult.Error;

				PrintReadyDesignObject();

				RecordHead oRecordHead = new RecordHead(oPrintFieldParameter);

				List<string> oRecords;
				bool bOptimize = false;

				// Optimization is turned on only when the sheet settings mark the layout as a
				// variable label.
				if (m_oLayoutFile != null && m_oLayoutFile.DesignSettings != null && m_oLayoutFile.DesignSettings.SheetSettings != null)
				{
					if (m_oLayoutFile.DesignSettings.SheetSettings.IsVariableLabel)
					{
						bOptimize = true;
					}
				}

				// Layout type 0 selects the main layout; the three false flags are passed the same
				// way as in RunFixedData.
				bool bEnableCreateDesignObjectRecord = CreateDesignObjectRecord(0
					, m_oLayoutFile
					, oPrintFieldParameter
					, oRecordHead
					, false
					, bOptimize
					, false
					, out oRecords);
				if (!bEnableCreateDesignObjectRecord) return EnumResult.Error;

				sDesignObjectData = oRecords.ToArray();

				// Runs in non-fixed mode with no conversion file and works on the record array in
				// place.
				OptimizeVariableLabel(m_oLayoutFile.DesignSettings, false, sDesignObjectData, oRecordHead, null);

				LibSystemResource.ExecuteOnlyOnceGcCollect();
				return EnumResult.OK;
			}
			catch (Exception oExp)
			{
				// Exceptions are logged and the method falls through to return Error.
				PutExceptionLog(oExp);
			}
			finally
			{
				if (m_oCurrentMappedFile != null)
				{
					m_oCurrentMappedFile.Dispose();
					m_oCurrentMappedFile = null;
				}
			}

			return EnumResult.Error;

		}

		/// <summary>
		/// 指定したラベルファイルから固定データのコマンドを生成する
		/// </summary>
		public EnumResult RunFixedData(string sMLFilePath, int nLayoutType, MLFile oMLFile, bool bPrintConvert)
		{
			try
			{
				m_bIsGenerateFixedDataCommands = true;

				// SetMLFile runs before Init, so the given file is already in its layout, head or
				// tail slot when Init runs.
				SetMLFile(nLayoutType, oMLFile);

				Init(sMLFilePath, oMLFile);

				SetPrnPropObject();

				PrintReadyDesignObject();


				RecordHead oRecordHead = new RecordHead(1);

				List<string> oRecords;

				bool bOptimize = false;

				if (oMLFile != null && oMLFile.DesignSettings != null && oMLFile.DesignSettings.SheetSettings != null)
				{
					if (oMLFile.DesignSettings.SheetSettings.IsVariableLabel)
					{
						bOptimize = true;
					}
				}

				bool bEnableCreateDesignObjectRecord = CreateDesignObjectRecord(nLayoutType
					, oMLFile
					, new string[0]
					, oRecordHead
					, false
					, bOptimize
					, false
					, out oRecords);

				if (!bEnableCreateDesignObjectRecord) return EnumResult.Error;

				string[] oDesignObjectData = oRecords.ToArray();

				// The file is passed to OptimizeVariableLabel for print conversion only when
				// bPrintConvert is true; otherwise null is passed.
				MLFile oConvertFile = bPrintConvert ? oMLFile : null;

				OptimizeVariableLabel(oMLFile.DesignSettings, true, oDesignObjectData, oRecordHead, oConvertFile);


				// Commands are built for data-time sending, with an empty sequence printer list
				// because no record values exist yet.
				EnumSendTiming nSendTiming = EnumSendTiming.Data;

				List<SequencePrinterInfo> oSeqPrinterInfos = new List<SequencePrinterInfo>();

				BodyCommandBuilder oCommandBuilder = new BodyCommandBuilder
					(m_sLayoutName, oMLFile, m_oPrinter, m_oPrintOperationSettings, oSeqPrinterInfos);
				// Marks the builder as pregenerating, and copies this instance's diversion and GDI
				// drawing flags into it.
				oCommandBuilder.IsPregenerate = true;
				oCommandBuilder.IsPreviousCommandDiversion = m_bIsPreviousCommandDiversion;
				oCommandBuilder.IsWinFontGDIDrawing = m_bIsWinFontGDIDrawing;

				// With a back design, one builder receives the front-side commands and then the
				// back-side commands. Without one, a single no-multiple-sheets pass runs.
				bool bHasBackSide = HasBackDesign(oMLFile);


				EnumBaseCommandType nStandardType;

				// 記録コマンド指定
				nStandardType = bHasBackSide ? EnumBaseCommandType.FrontSide : EnumBaseCommandType.NoMultipleSheets;
				if (!BuildBodyCommands(nLayoutType, oDesignObjectData, nStandardType, nSendTiming, ref oCommandBuilder))
				{
					return EnumResult.Error;
				}

				// マルチプル記録コマンド指定（１面目は、上で作成した記録コマンドを流用する）
				if (bHasBackSide)
				{
					nStandardType = EnumBaseCommandType.BackSide;
					if (!BuildBodyCommands(nLayoutType, oDesignObjectData, nStandardType, nSendTiming, ref oCommandBuilder))
					{
						return EnumResult.Error;
					}
				}

				return EnumResult.OK;
			}
			finally
			{
				m_bIsGenerateFixedDataCommands = false;
			}
		}

		/// <summary>
		/// Maps 0, 1 and 2 to the layout, head and tail fields; any other value throws
		/// InvalidOperationException.
		/// </summary>
		void SetMLFile(int nLayoutType, MLFile oMLFile)
		{
			switch (nLayoutType)
			{
				case 0:
					m_oLayoutFile = oMLFile;
					break;

				case 1:
					m_oHeadFile = oMLFile;
					break;

				case 2:
					m_oTailFile = oMLFile;
					break;

				default:
					throw new InvalidOperationException();
			}
		}

	}
}
