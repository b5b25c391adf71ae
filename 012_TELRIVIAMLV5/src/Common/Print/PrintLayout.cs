/*
 * Turns a layout's saved input pages into a print run. Run writes one comma-separated record per
 * target page or row into a memory-mapped file and hands it, with the layout, to
 * CreatePrinterCommandProc for printing or preview. After a successful print it writes changed
 * printer settings back to the layout stream and rebuilds the data folder with the printed rows
 * marked. The constructor only stores its arguments; all work happens in Run, or in the two
 * RealTimePreviewRun overloads, which build a single record in memory instead. The history handler
 * created while printing must still be held when SetPrintFlag runs, because history records are
 * dequeued from it there and it is released afterwards.
 */
namespace TELRIVIA.MLV5.Common.Print
{
	using TELRIVIA.MLV5.Common.App;
	using TELRIVIA.MLV5.Common.App.Data;
	using TELRIVIA.MLV5.Common.Design;
	using TELRIVIA.MLV5.Common.File.Data;
	using TELRIVIA.MLV5.Common.Input;
	using TELRIVIA.MLV5.Common.Input.Data;
	using TELRIVIA.MLV5.Common.Input.Data.InputData;
	using TELRIVIA.MLV5.Common.Log.Data;
	using TELRIVIA.MLV5.Common.MLFileManager;
	using TELRIVIA.MLV5.Common.Print.Data;
	using TELRIVIA.MLV5.Common.Printer;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.MemoryMappedFiles;
	using System.Linq;
	using System.Threading;
	using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
	using LibFile = TELRIVIA.MLV5.Common.File.Library;
	using Library = TELRIVIA.MLV5.Common.Input.Library;

	/// <summary>
	/// レイアウト印刷クラス
	/// </summary>
	public class PrintLayout
	{
		#region private定数

		/// <summary>
		/// Selects which of the four Manager.Print.LogMessage texts ShowLog writes; Run logs Start
		/// on entry and one of the other three according to its final result.
		/// </summary>
		private enum EnumLogType
		{
			Start = 0,		// 印刷開始
			NoramlEnd,		// 印刷正常終了
			AbnormalEnd,	// 印刷異常終了
			PrintCancel,	// 印刷中断
		}

		#endregion

		#region プロパティ

		/// <summary>印刷中断処理用オブジェクト(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private CancellationToken? m_oCancelToken = null;

		/// <summary>レイアウトパス(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private String m_sLayoutPath = null;

		/// <summary>レイアウトファイルストリーム(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private FileStream m_oLayoutStream = null;

		/// <summary>レイアウトファイルオブジェクト(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private MLFile m_oLayoutFile = null;

		/// <summary>入力フィールド情報(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private SortedList<String, InputData.FieldInfo> m_oFieldInfos = null;

		/// <summary>印刷対象情報(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private PrintTargetInfo m_oPrintTargetInfo = null;

		/// <summary>基準時刻(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private DateTime m_dtBaseTime;

		/// <summary>システムから取得時刻(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private DateTime m_dtSystemTime;

		/// <summary>印刷用データ切り離しを利用するか</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bDetachPrintingInfo = false;

		/// <summary>独自ファイルオブジェクト(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private MLFileSettings m_oMLFileSettings = null;

		/// <summary>印刷対象のプリンタ名(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private String m_sPrinterName = null;

		/// <summary>プリンタオブジェクト(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private global::TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter = null;

		/// <summary>ファイル保存フラグ(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bIsOutputFile = false;

		/// <summary>ファイル出力先パス(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private String m_sOutputFilePath = String.Empty;

		/// <summary>プレビューフラグ(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bPreview = false;

		/// <summary>試し刷りフラグ(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bIsTrial = false;

		/// <summary>見本印「サンプル」を表示するかどうか(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bIsShownSampleCaption = false;

		/// <summary>クラウドプリンタ名(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private String m_sCloudPrinterName = null;

		/// <summary>クラウドプリンタ機器(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private String m_sCloudPrinterDeviceName = null;

		/// <summary>クラウドプリンタ機器ID(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private int m_nCloudPrinterDeviceID = -1;

		/// <summary>ローカルプリンタ/クラウドプリンタの切り替え(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private EnumPrintDestination m_ePrintDestination = EnumPrintDestination.LocalPrinter;

		/// <summary>クラウドプリンタグループ(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private String m_sCloudPrinterGroupName = null;

		/// <summary>クラウドプリンタフィルタ(初生成引数格納用)</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private String m_sCloudPrinterGroupFilter = null;

		/// <summary>クラウドプリンタグループID</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private String m_sCloudPrinterGroupId = null;
		/// <summary>クラウドプリンタスレッドID</summary>
		/// <remarks>PrintLayoutクラスでしか参照しない値。PrintLayoutクラス内でのみ参照すること。</remarks>
		private string m_sCloudPrinterThreadID = null;

		/// <summary>自動印刷設定の有無(初生成引数格納用)</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bAutoPrint = false;

		/// <summary>クラウドからのテスト印刷であることを示す</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bIsCloudPrintTestPrintName = false;

		/// <summary>参照モードでの印刷かどうか</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private Boolean m_bIsPrintReadOnlyAccess = false;

		/// <summary>エンコードオブジェクト(初生成引数格納用)</summary>
		/// <value>実行時に指定したエンコードをあてるためのオブジェクトです。</value>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private MLEncoding m_oMLEncoding = null;

		/// <summary>レイアウトファイル名</summary>
		/// <value>メッセージ表示やログ出力などに使用するレイアウトファイル名称です。</value>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private String m_sLayoutName = null;

		/// <summary>印刷フィールド情報</summary>
		/// <value>印刷データ作成時などに使用する印刷フィールド用情報です。</value>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private PrintFieldInfos m_oPrintFieldInfos = null;

		/// <summary>背面印字用ソートカットアイテム</summary>
		/// <value>印刷対象の情報が切り替わったかどうかを判定するために使用するソートカットアイテムです。</value>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private List<String> m_oBackSortCutValues = null;

		/// <summary>印刷データ切り離しが設定されている時の、印刷データの格納フォルダ</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private String m_sNewDataFolder = null;

		/// <summary>リアルタイムプレビュー時に使用する印刷データファイル情報</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private PreviewDataFileInfo m_oPreviewDataFileInfo = null;

		/// <summary>印刷履歴ハンドラオブジェクト</summary>
		/// <remarks>クラス内でのみ参照すること。</remarks>
		private PrintHistoryHandler m_oPrintHistoryHandler = null;

		#endregion


		#region プロパティ

		/// <summary>
		/// 印刷データ切り離しが設定されている時の、印刷データの格納フォルダ
		/// </summary>
		/// <value>切り離しを行う場合に使用するフォルダパスです。</value>
		/// <remarks>
		/// <para>印刷データ切り離し設定の場合のみ値が格納されます。※印刷データ切り離し設定とは自動印刷を行うレイアウト(自動印刷設定がされているレイアウト)が対象です。</para>
		/// <para>Runメソッド終了時に値を格納します。※途中で戻る場合があるため、必ず格納されるわけではありません。</para>
		/// <para>参照するだけなら何回でも呼び出し可能。値を格納するのはRunメソッド実行時。</para>
		/// </remarks>
		public String NewDataFolder
		{
			// String.Empty from the start of each Run; set only when SetPrintFlag succeeds, so it
			// stays empty after an error, a preview, or a run without a layout stream.
			get { return m_sNewDataFolder; }
		}

		/// <summary>
		/// リアルタイムプレビュー時に使用する印刷データファイル情報
		/// </summary>
		public PreviewDataFileInfo PreviewDataFileInfo
		{
			// Null unless Run is in preview mode; after a failed or cancelled run the object
			// remains, but Run's finally block has already deleted its folder.
			get { return m_oPreviewDataFileInfo; }
		}

		/// <summary>
		/// 印刷データ切り離しが設定されている独自ファイル
		/// </summary>
		/// <value>独自ファイルが格納されます。</value>
		/// <remarks>
		/// <para>印刷データ切り離し設定がされている場合にのみ値が格納されます。無設定時はnullになります。</para>
		/// <para>Runメソッド終了時に値を格納します。※途中で戻る場合があるため、必ず格納されるわけではありません。</para>
		/// <para>参照するだけなら何回でも呼び出し可能。値を格納するのはRunメソッド実行時。</para>
		/// </remarks>
		public MLFileSettings MLFileSettings
		{
			// Returns the settings object given to the constructor; Run writes printer and
			// destination changes into it instead of into the layout file when detaching and
			// auto-print are both on.
			get { return m_oMLFileSettings; }
		}

		/// <summary>印刷履歴を生成するかどうか</summary>
		private Boolean HasPrintHistoryHandler
		{
			// True from the moment CreatePrintHistoryHandler creates a handler during Run until
			// SetPrintFlag releases it in its finally block.
			get { return m_oPrintHistoryHandler != null; }
		}

		#endregion


		#region コンストラクタ

		/// <summary>
		/// Only copies arguments into fields, with no checks. sCloudPrinterThreadId comes before
		/// sCloudPrinterGroupId in the parameter list, while the group name and filter precede
		/// both. bIsPrintReadOnlyAccess defaults to false, so callers that omit it get settings
		/// saved back after a successful print.
		/// </summary>
		public PrintLayout(CancellationToken? oCancelToken, String sLayoutPath, FileStream oLayoutStream, MLFile oLayoutFile, SortedList<String, InputData.FieldInfo> oFieldInfos, PrintTargetInfo oPrintTargetInfo, DateTime dtBaseTime, DateTime dtSystemTime, Boolean bDetachPrintingInfo, MLFileSettings oMLFileSettings, String sPrinterName, global::TELRIVIA.MLV5.Common.Printer.Printer oPrinter, Boolean bIsOutputFile, String sOutputFilePath, Boolean bPreview, Boolean bIsTrial, Boolean bIsShownSampleCaption, String sCloudPrinterName, String sCloudPrinterDeviceName, int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination, String sCloudPrinterGroupName, String sCloudPrinterGroupFilter, string sCloudPrinterThreadId, String sCloudPrinterGroupId, Boolean bAutoPrint, Boolean bIsCloudPrintTestPrintName, Boolean bIsPrintReadOnlyAccess = false)
		{
			// The nullable token is passed on unchanged to every CreatePrinterCommandProc this
			// class builds.
			this.m_oCancelToken = oCancelToken;
			this.m_sLayoutPath = sLayoutPath;
			this.m_oLayoutStream = oLayoutStream;
			this.m_oLayoutFile = oLayoutFile;
			this.m_oFieldInfos = oFieldInfos;
			this.m_oPrintTargetInfo = oPrintTargetInfo;
			this.m_dtBaseTime = dtBaseTime;
			this.m_dtSystemTime = dtSystemTime;
			this.m_bDetachPrintingInfo = bDetachPrintingInfo;
			this.m_oMLFileSettings = oMLFileSettings;
			this.m_sPrinterName = sPrinterName;
			// The printer name and object go to the command proc; m_sPrinterName is also what Run
			// saves as the layout's default printer.
			this.m_oPrinter = oPrinter;
			this.m_bIsOutputFile = bIsOutputFile;
			this.m_sOutputFilePath = sOutputFilePath;
			this.m_bPreview = bPreview;
			this.m_bIsTrial = bIsTrial;
			this.m_bIsShownSampleCaption = bIsShownSampleCaption;
			this.m_sCloudPrinterName = sCloudPrinterName;
			this.m_sCloudPrinterDeviceName = sCloudPrinterDeviceName;
			this.m_nCloudPrinterDeviceID = nCloudPrinterDeviceID;
			this.m_ePrintDestination = ePrintDestination;
			this.m_sCloudPrinterGroupId = sCloudPrinterGroupId;
			this.m_sCloudPrinterGroupName = sCloudPrinterGroupName;
			this.m_sCloudPrinterGroupFilter = sCloudPrinterGroupFilter;
			this.m_sCloudPrinterThreadID = sCloudPrinterThreadId;
			// m_bAutoPrint together with m_bDetachPrintingInfo decides whether Run writes settings
			// changes into m_oMLFileSettings or onto the layout file object.
			this.m_bAutoPrint = bAutoPrint;
			this.m_bIsCloudPrintTestPrintName = bIsCloudPrintTestPrintName;
			this.m_bIsPrintReadOnlyAccess = bIsPrintReadOnlyAccess;
		}
		#endregion


		#region パブリックメソッド

		/// <summary>
		/// レイアウト印刷を行います。
		/// </summary>
		/// <returns>処理結果</returns>
		/// <remarks>
		/// パラメータに指定したレイアウトを使用して印刷を行います。<br/>
		/// 通知するエラーは出力処理にてエラーが発生した場合のみです。<br/>
		/// 印刷データの生成に失敗した場合印刷処理を中断します。<br/>
		/// </remarks>
		public EnumResult Run()
		{
			// The finally block reads eResult, so every step records failure here instead of
			// returning early; otherwise the preview folder would survive an error.
			EnumResult eResult = EnumResult.OK;

			// Reset so that a second Run on the same instance does not expose the folder or
			// preview info of the previous run.
			m_sNewDataFolder = string.Empty;
			m_oPreviewDataFileInfo = null;

			// This try has no catch; it exists only for the finally cleanup of the preview folder,
			// so exceptions still reach the caller.
			try
			{
				//開始のログを出力
				ShowLog(EnumLogType.Start);

				// メッセージ表示用にレイアウトファイル名を取得しておく
				m_sLayoutName = Path.GetFileName(m_sLayoutPath);

				// ファイルエンコードを開始
				m_oMLEncoding = new MLEncoding(m_oLayoutFile.CodePageName);

				//リアルタイムプレビュー印刷の場合、印刷データファイルを用意
				if (eResult == EnumResult.OK && m_bPreview)
				{
					// The preview data goes into a fresh temp folder; if that folder cannot be
					// created the result becomes Error and the print file step below is skipped.
					m_oPreviewDataFileInfo = new PreviewDataFileInfo();
					m_oPreviewDataFileInfo.PreviewDataFolder = LibFile.GetNewTempFolder();
					if (!LibFile.CreateFolder(m_oPreviewDataFileInfo.PreviewDataFolder))
					{
						ShowError("Err01000001");
						eResult = EnumResult.Error;
					}
				}

				//印刷データファイルを生成
				MemoryMappedFile oMappedFile = null;
				try
				{
					// A 1,024,000-byte map under a random name holds the print records. It is
					// passed by ref to CreatePrintFile, so the callee may replace the instance,
					// and the finally block disposes whichever instance the variable holds at the
					// end.
					oMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
					// Runs only when the preview folder step did not fail. CreatePrintFile has
					// already shown its own error, so only the result is changed here.
					if (eResult == EnumResult.OK && !CreatePrintFile(ref oMappedFile))
					{
						// ファイル作成処理中のエラーなので、エラー表示済み。
						eResult = EnumResult.Error;
					}

					//ドライバが見つからない時はプリンターコマンドファイル作成しない
					if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter
						&& !Manager.Printer.HasEnablePrinterDriver(Manager.Printer.GetDriverName(m_sPrinterName)))
					{
						// Color-printer layouts need an enabled driver for the chosen printer.
						// This check does not look at eResult, so it can add a second error after
						// a failed file step.
						ShowError("Err02000201");
						eResult = EnumResult.Error;
					}

					// The handler set on the command proc is the same object stored in
					// m_oPrintHistoryHandler, which SetPrintFlag reads later, so this step must
					// come first. The proc's result, including Cancel, becomes the result of the
					// run.
					if (eResult == EnumResult.OK)
					{
						// プリンターコマンド作成/印刷/プレビュー表示処理
						eResult = new CreatePrinterCommandProc(m_oCancelToken, m_sLayoutPath, m_oLayoutFile, string.Empty, null,
							oMappedFile, m_dtBaseTime, m_dtSystemTime, m_sPrinterName, Manager.Printer, m_oPrinter,
							m_bIsOutputFile, m_sOutputFilePath, m_bPreview, m_oPreviewDataFileInfo, true, true,
							null, m_bIsTrial, m_bIsShownSampleCaption, true, false,
							-1, -1, null, null, m_sCloudPrinterName, m_sCloudPrinterDeviceName, m_nCloudPrinterDeviceID, m_ePrintDestination,
							m_sCloudPrinterGroupName, m_sCloudPrinterGroupId, m_sCloudPrinterThreadID, m_bAutoPrint, m_bIsCloudPrintTestPrintName,
							m_bIsPrintReadOnlyAccess)
							{ PrintHistoryHandler = CreatePrintHistoryHandler() }.Run(); // 印刷履歴を生成する場合だけは特別に生成する
					}
				}
				finally
				{
					// Disposed whether or not printing succeeded; the records are only read while
					// the command proc runs.
					if (oMappedFile != null)
					{
						oMappedFile.Dispose();
					}
				}

				//参照モードの時はプリンタ名、印刷先が指定されていても情報を保持しない
				//プレビューの時はプリンタ名、印刷先が指定されていても情報を保持しない
				if (eResult == EnumResult.OK && !m_bPreview && m_oLayoutStream != null && !m_bIsPrintReadOnlyAccess)
				{
					//クラウドプリンター時のみ同時に更新したいので、変数を外出で持っておく
					string sError1, sError2;
					// Settings are saved back only after a successful, non-preview print that has
					// a layout stream and is not in read-only access. Save failures show a warning
					// but leave eResult at OK. Each flag marks one cloud setting that actually
					// changed, so one save call at the end of the cloud branch writes only those
					// settings.
					bool bIsCloudPrinterName = false, bIsCloudPrinterDeviceName = false, bIsCloudPrinterDevideID = false, bIsCloudPrinterGroupName = false, bIsCloudPrinterGroupFilter = false, bIsCloudPrinterGroupID = false;

					// For a local destination, the default printer and the print destination are
					// each saved separately, and only when they differ from what the layout holds.
					if (m_ePrintDestination != EnumPrintDestination.CloudPrinter)// クラウドプリンター以外
					{
						//保存プリンタの更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sPrinterName) &&
							m_oLayoutFile.DefaultPrinter != m_sPrinterName)
						{
							//入力したレイアウトファイルのFileVariableとしての再保存
							string sError;
							// The stream is resaved first. The new name then goes to
							// m_oMLFileSettings when detaching and auto-print are both on, and
							// onto the layout file object otherwise. File output, an empty printer
							// name or an unchanged name skip this block.
							if (!LibFile.SaveDefaultPrinter(m_oLayoutStream, m_oLayoutFile, out sError))
							{
								ShowError("Wrn12010001", new object[] { m_sLayoutPath });
							}

							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.DefaultPrinter = m_sPrinterName;
							}
							else
							{
								m_oLayoutFile.DefaultPrinter = m_sPrinterName;
							}
						}

						//印刷先の更新
						if (!m_bIsOutputFile && m_oLayoutFile.PrintDestination != m_ePrintDestination)
						{
							//入力したレイアウトファイルのFileVariableとしての再保存
							string sError;
							// Same pattern for the print destination: skipped for file output or
							// when the stored destination already matches.
							if (!LibFile.SavePrintDestination(m_oLayoutStream, m_oLayoutFile, out sError))
							{
								ShowError("Wrn12010001", new object[] { m_sLayoutPath });
							}

							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.PrintDestination = m_ePrintDestination;
							}
							else
							{
								m_oLayoutFile.PrintDestination = m_ePrintDestination;
							}
						}
					}
					else
					{//クラウドプリンター
						//変数初期化
						bIsCloudPrinterName = false;
						bIsCloudPrinterDeviceName = false;
						bIsCloudPrinterDevideID = false;
						bIsCloudPrinterGroupName = false;
						bIsCloudPrinterGroupFilter = false;
						bIsCloudPrinterGroupID = false;
						//印刷先の更新
						if (!m_bIsOutputFile && m_oLayoutFile.PrintDestination != m_ePrintDestination)
						{
							//入力したレイアウトファイルのFileVariableとしての再保存
							if (!LibFile.SavePrintDestination(m_oLayoutStream, m_oLayoutFile, out sError1))
							{
								// In the cloud branch the destination is saved on its own; the six
								// cloud fields below change only in memory and are written
								// together afterwards.
								ShowError("Wrn12010001", new object[] { m_sLayoutPath });
							}

							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.PrintDestination = m_ePrintDestination;
							}
							else
							{
								m_oLayoutFile.PrintDestination = m_ePrintDestination;
							}
						}
						//クラウドプリンター名の更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sCloudPrinterName) &&
							m_oLayoutFile.CloudPrinterName != m_sCloudPrinterName)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterName = m_sCloudPrinterName;
							}
							else
							{
								m_oLayoutFile.CloudPrinterName = m_sCloudPrinterName;
							}
							// Each cloud field is updated only when a non-empty new value differs
							// from the stored value. For example, an empty group filter leaves the
							// stored filter untouched and its flag false.
							bIsCloudPrinterName = true;
						}
						//クラウドプリンター機器の更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sCloudPrinterDeviceName) &&
							m_oLayoutFile.CloudPrinterDeviceName != m_sCloudPrinterDeviceName)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterDeviceName = m_sCloudPrinterDeviceName;
							}
							else
							{
								m_oLayoutFile.CloudPrinterDeviceName = m_sCloudPrinterDeviceName;
							}
							bIsCloudPrinterDeviceName = true;
						}
						//クラウドプリンター機器IDの更新
						if (!m_bIsOutputFile && m_nCloudPrinterDeviceID > 0 &&
							m_oLayoutFile.CloudPrinterDeviceID != m_nCloudPrinterDeviceID)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterDeviceID = m_nCloudPrinterDeviceID;
							}
							else
							{
								m_oLayoutFile.CloudPrinterDeviceID = m_nCloudPrinterDeviceID;
							}
							// The device ID counts as given only when it is above zero, so the
							// constructor's default of -1 never overwrites a stored ID.
							bIsCloudPrinterDevideID = true;
						}
						//クラウドプリンターグループ名の更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sCloudPrinterGroupName) &&
							m_oLayoutFile.CloudPrinterGroupName != m_sCloudPrinterGroupName)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterGroupName = m_sCloudPrinterGroupName;
							}
							else
							{
								m_oLayoutFile.CloudPrinterGroupName = m_sCloudPrinterGroupName;
							}
							bIsCloudPrinterGroupName = true;
						}
						//クラウドプリンターグループフィルターの更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sCloudPrinterGroupFilter) &&
							m_oLayoutFile.CloudPrinterGroupFilter != m_sCloudPrinterGroupFilter)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterGroupFilter = m_sCloudPrinterGroupFilter;
							}
							else
							{
								m_oLayoutFile.CloudPrinterGroupFilter = m_sCloudPrinterGroupFilter;
							}
							bIsCloudPrinterGroupFilter = true;
						}
						//クラウドプリンターグループIDの更新
						if (!m_bIsOutputFile && !String.IsNullOrEmpty(m_sCloudPrinterGroupId) &&
							m_oLayoutFile.CloudPrinterGroupID != m_sCloudPrinterGroupId)
						{
							//印刷データ切り離しを行う＆自動印刷であれば
							if (m_bDetachPrintingInfo && m_bAutoPrint)
							{
								//独自ファイルの情報を更新する
								m_oMLFileSettings.CloudPrinterGroupID = m_sCloudPrinterGroupId;
							}
							else
							{
								m_oLayoutFile.CloudPrinterGroupID = m_sCloudPrinterGroupId;
							}
							bIsCloudPrinterGroupID = true;
						}
						// With no flag set nothing is written; otherwise one save call receives
						// all six flags and writes only the ones that are true.
						if ((bIsCloudPrinterName || bIsCloudPrinterDeviceName || bIsCloudPrinterDevideID || bIsCloudPrinterGroupName || bIsCloudPrinterGroupFilter || bIsCloudPrinterGroupID)
							&& !LibFile.SaveCloudPrinterSetting(m_oLayoutStream, m_oLayoutFile, bIsCloudPrinterName, bIsCloudPrinterDeviceName, bIsCloudPrinterDevideID, bIsCloudPrinterGroupName, bIsCloudPrinterGroupFilter, bIsCloudPrinterGroupID, out sError2))
						{
							ShowError("Wrn12010001", new object[] { m_sLayoutPath });
						}
					}

					//スタートスリーブ機能使用時
					if (m_oLayoutFile.Variables.HasSaveSequenceItem())
					{
						// シーケンスの再保存
						//入力したレイアウトファイルのVariableとしての再保存
						string sError;
						// Sequence values are resaved whenever the layout has a save-sequence
						// item, independent of the printer branches above. A failure shows
						// Err12010002, but the print still counts as OK.
						if (!LibFile.SaveSequence(m_oLayoutStream, m_oLayoutFile, "Err12010002", out sError))
						{
							ShowError("Err12010002", new object[] { m_sLayoutPath });
						}
					}
				}

				//印刷データ切り離しを行う場合は、
				//印刷データフォルダを印刷された状態に再作成する
				if (eResult == EnumResult.OK && !m_bPreview && m_oLayoutStream != null)
				{
					string sNewDataFolder;
					// Unlike the settings save above, this step is not skipped in read-only
					// access. The folder is recorded only when SetPrintFlag returns true, because
					// it hands back an empty string on failure.
					if (SetPrintFlag(out sNewDataFolder))
					{
						m_sNewDataFolder = sNewDataFolder;
					}

					//保持数を超えた印刷履歴を削除
					DeleteExpiredPrintHistories();
				}

				// 終了のログを出力
				switch (eResult)
				{
					// Results other than OK, Error and Cancel write no end log.
					case EnumResult.OK:
						ShowLog(EnumLogType.NoramlEnd);
						break;
					case EnumResult.Error:
						ShowLog(EnumLogType.AbnormalEnd);
						break;
					case EnumResult.Cancel:
						ShowLog(EnumLogType.PrintCancel);
						break;
				}

				// The finally block still runs after this return and sees the same eResult.
				return eResult;
			}
			finally
			{
				//中断したら、一時フォルダは残さない。残ってしまったら掃除
				if (eResult != EnumResult.OK)
				{
					// On any result other than OK, including Cancel, the preview data folder is
					// deleted so that no partial preview data is left behind.
					if (m_oPreviewDataFileInfo != null && !String.IsNullOrEmpty(m_oPreviewDataFileInfo.PreviewDataFolder))
					{
						LibFile.DeleteFolder(m_oPreviewDataFileInfo.PreviewDataFolder);
					}
				}
			}
		}

		/// <summary>
		/// レイアウトファイルを使用してリアルタイムプレビュー印刷を行います。
		/// </summary>
		/// <returns>処理結果</returns>
		/// <remarks>
		/// パラメータに指定したプレビュー用の画面情報(入力欄の値とページ番号)を使用して印刷を行います。
		/// 印刷データの生成に失敗した場合印刷処理を中断します。
		/// </remarks>
		public EnumResult RealTimePreviewRun(InputData.PageInfo oPageInfo, MLFile oGlobalFile, ArrayOfMLFileInfo oGlobalTableFileInfos, ArrayOfMLFileInfo oGlobalCheckTableFileInfos, out string[] sDesignObjectData)
		{
			// Builds one record shaped like those in the print file. Slots 0 to 3 hold page, line,
			// copy count and check flag, here fixed to 1, 1, 1 and False, followed by one slot per
			// print field; with three print fields the array has seven entries. Header values
			// always go in, plus the first row's values when the page has rows.
			sDesignObjectData = null;

			//印刷データの値の情報を作成
			m_oPrintFieldInfos = PrintFieldInfos.Create(m_oLayoutFile.InputSettings.InputObjects);

			//印刷データを作成
			List<String> oPrintData = new List<string>();
			// 固定項目分確保しておく
			oPrintData.AddRange(new String[4 + m_oPrintFieldInfos.Fields.Count]);
			//ページ番号：1
			oPrintData[0] = "1";
			//行番号：1
			oPrintData[1] = "1";
			//印刷枚数：1
			oPrintData[2] = "1";
			//印刷点検：指定しないのでFalse
			oPrintData[3] = bool.FalseString;

			// ページ先頭か、データがない場合
			if (oPageInfo.RowValues == null || oPageInfo.RowValues.Count == 0)
			{
				// ヘッダ部
				SendData(oPageInfo.HeaderValues, null, m_oPrintFieldInfos, oPrintData);
			}
			else
			{
				// ヘッダ部
				SendData(oPageInfo.HeaderValues, oPageInfo.RowValues[0], m_oPrintFieldInfos, oPrintData);
			}

			// プリンターコマンド作成
			CreatePrinterCommandProc oProc = new CreatePrinterCommandProc(m_oCancelToken, m_sLayoutPath, m_oLayoutFile, String.Empty, null,
				null, m_dtBaseTime, m_dtSystemTime, m_sPrinterName, Manager.Printer, m_oPrinter,
				m_bIsOutputFile, m_sOutputFilePath, m_bPreview, null, true, true,
				null, false, m_bIsShownSampleCaption, true, false,
				-1, -1, null, null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, m_sCloudPrinterThreadID, false, false, false);
			// The command proc is built with no mapped file, no preview info, a local-printer
			// destination and empty cloud values; of the cloud settings only the thread ID is
			// passed through. The record array is handed to it directly, and its out value becomes
			// sDesignObjectData.
			return oProc.RealTimePreviewRun(oPrintData.ToArray(), oGlobalFile, oGlobalTableFileInfos, oGlobalCheckTableFileInfos, out sDesignObjectData);
		}

		/// <summary>
		/// レイアウトファイルを使用してリアルタイムプレビュー印刷を行います。
		/// </summary>
		/// <returns>処理結果</returns>
		/// <remarks>
		/// パラメータに指定したプレビュー用の画面情報(入力欄の値とページ番号)を使用して印刷を行います。
		/// 印刷データの生成に失敗した場合印刷処理を中断します。
		/// </remarks>
		public EnumResult RealTimePreviewRun(InputData.PageInfo oPageInfo, PrintTargetInfo oPrintTargetInfo, MLFile oGlobalFile, ArrayOfMLFileInfo oGlobalTableFileInfos, ArrayOfMLFileInfo oGlobalCheckTableFileInfos, int nPageNum, int nLineNum, out string[] sDesignObjectData)
		{
			// Same record shape as the other overload, but page, line and copy count come from the
			// arguments and from the target info.
			sDesignObjectData = null;

			//印刷データの値の情報を作成
			m_oPrintFieldInfos = PrintFieldInfos.Create(m_oLayoutFile.InputSettings.InputObjects);

			//印刷データを作成
			List<String> oPrintData = new List<string>();
			// 固定項目分確保しておく
			oPrintData.AddRange(new String[4 + m_oPrintFieldInfos.Fields.Count]);
			//ページ番号：1以上の指定がなければ1
			String sPageno = nPageNum > 0 ? nPageNum.ToString() : "1";
			// Page numbers below 1 fall back to 1: 0 gives "1", while 3 gives "3".
			oPrintData[0] = sPageno;
			//行番号：0以上の指定がなければ1
			String sLineno = nLineNum >= 0 ? nLineNum.ToString() : "1";
			// Unlike the page number, 0 is accepted here, so nLineNum 0 gives "0" while -1 gives
			// "1".
			oPrintData[1] = sLineno;
			//印刷枚数：印刷対象情報の総数が1以上ならその値、それ以外は1
			String sPrintnum = oPrintTargetInfo != null && oPrintTargetInfo.TotalPrintNumber > 0 ? oPrintTargetInfo.TotalPrintNumber.ToString() : "1";
			// A null target info, or a total print number of 0, gives one copy.
			oPrintData[2] = sPrintnum;
			//印刷点検：指定しないのでFalse
			oPrintData[3] = bool.FalseString;

			// ページ先頭か、データがない場合
			if (oPageInfo.RowValues == null || oPageInfo.RowValues.Count == 0)
			{
				// ヘッダ部
				SendData(oPageInfo.HeaderValues, null, m_oPrintFieldInfos, oPrintData);
			}
			else
			{
				// ヘッダ部
				int nTempLineNum = nLineNum;
				// nLineNumが0未満、nLineNumが行データ数以上の時は、強制的に先頭行データを使用する
				if (nLineNum < 0 || nLineNum >= oPageInfo.RowValues.Count())
				{
					// Falls back to the first row when the index lies outside the page. For
					// example, nLineNum 5 on a page of three rows uses row index 0, while slot 1
					// still holds "5".
					nTempLineNum = 0;
				}
				// nLineNum serves as a zero-based row index here, while the record's line slot
				// holds the same number as text.
				SendData(oPageInfo.HeaderValues, oPageInfo.RowValues[nTempLineNum], m_oPrintFieldInfos, oPrintData);
			}

			// プリンターコマンド作成
			CreatePrinterCommandProc oProc = new CreatePrinterCommandProc(m_oCancelToken, m_sLayoutPath, m_oLayoutFile, String.Empty, null,
				null, m_dtBaseTime, m_dtSystemTime, m_sPrinterName, Manager.Printer, m_oPrinter,
				m_bIsOutputFile, m_sOutputFilePath, m_bPreview, null, true, true,
				null, false, m_bIsShownSampleCaption, true, false,
				-1, -1, null, null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, m_sCloudPrinterThreadID, false, false, false);
			// Same command proc setup as the first overload.
			return oProc.RealTimePreviewRun(oPrintData.ToArray(), oGlobalFile, oGlobalTableFileInfos, oGlobalCheckTableFileInfos, out sDesignObjectData);
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// 印刷データの作成
		/// </summary>
		/// <returns>作成に成功した場合 true、失敗した場合 false</returns>
		public bool CreatePrintFile(ref MemoryMappedFile oMappedFile)
		{
			// Any exception other than the page-load failure is logged, reported as Err02000001,
			// and turned into a false return.
			try
			{
				//●印刷データファイルへの書き込み
				// 入力情報を取得
				int nHeaderCount;
				int nRowCount;
				Library.ParseFieldInfos(m_oFieldInfos, out nHeaderCount, out nRowCount);

				//★ソートカット背面印字関連を作成
				m_oBackSortCutValues = new List<string>();

				//★印刷データの値の情報を作成
				m_oPrintFieldInfos = PrintFieldInfos.Create(m_oLayoutFile.InputSettings.InputObjects);

				//印刷用データファイル
				MemoryMappedViewStream oWriter = null;
				try
				{
					// One view stream covers the whole map. It is passed by ref, together with the
					// map, to every write and is disposed in the finally block even when a page
					// fails to load.
					oWriter = oMappedFile.CreateViewStream();

					//印刷対象ページごとに処理する
					foreach (PrintTargetPageInfo oTargetPageInfos in m_oPrintTargetInfo.Pages)
					{
						//入力欄情報ファイル
						PageInfo oPageInfo;
						try
						{
							// Pages are read from the target info's data folder; a failure here
							// shows Err02000001 and stops the whole file with false.
							Manager.Input.LoadPageInfoFile(m_oPrintTargetInfo.DataFolder, oTargetPageInfos.Page, m_oFieldInfos, out oPageInfo);
						}
						catch
						{
							//入力欄情報ファイル異常
							ShowError("Err02000001");
							// This return passes through the finally block, so the view stream is
							// still disposed.
							return false;
						}

						// レイアウトファイルのヘッダの項目数がある場合
						if (nHeaderCount > 0 && nRowCount == 0)
						{
							// ヘッダ情報のみ印刷する場合
							WritePrintFile(ref oMappedFile, ref oWriter, oTargetPageInfos.Page, 0, oTargetPageInfos.PrintNumber,
							               oPageInfo.HeaderValues, null, m_oPrintFieldInfos);
						}
						else
						{
							//印刷対象情報に登録している行ごとに
							foreach (var oTargetRowInfos in oTargetPageInfos.RowInfos)
							{
								//入力欄情報ファイル中の 印刷対象情報に登録している行データが
								WritePrintFile(ref oMappedFile, ref oWriter, oTargetPageInfos.Page, oTargetRowInfos.Row, oTargetRowInfos.PrintNumber,
								oPageInfo.HeaderValues, oPageInfo.RowValues[oTargetRowInfos.Row - 1], m_oPrintFieldInfos);
							}
						}
					}
				}
				finally
				{
					if (oWriter != null)
					{
						oWriter.Dispose();
					}
				}

				//印刷データファイルへの書き込み成功時
				return true;
			}
			catch (Exception oException)
			{
				// 想定外エラーログ出力
				PutExceptionLog(oException);

				//印刷データファイル作成失敗時
				ShowError("Err02000001");

				//印刷データファイルへの書き込み失敗
				return false;
			}
		}

		/// <summary>
		/// 印刷データファイルに値を書き出します。
		/// １ページ/１行ごとの情報を印刷データファイルへ書き込むメソッドです。
		/// 値の書き出し、ソートカット書き込みまで行います。
		/// </summary>
		/// <param name="oMappedFile">印刷データファイル</param>
		/// <param name="oWriter">印刷データファイルのビューストリーム</param>
		/// <param name="nPage">書き込むページ番号引数</param>
		/// <param name="nLine">書き込む行番号引数</param>
		/// <param name="nPrintQty">印刷枚数</param>
		/// <param name="oHeaderValues">印刷値オブジェクト:ヘッダ部分</param>
		/// <param name="oRowValueItem">印刷値オブジェクト:行データ部分</param>
		/// <param name="oPrintFieldInfos">印刷用フィールド情報オブジェクト</param>
		/// <returns>書き込み成功で</returns>
		/// <remarks>書き込み成功した場合 true、書き込み失敗した場合は falseを返却します。</remarks>
		private bool WritePrintFile(ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oWriter, Int32 nPage, Int32 nLine, Int32 nPrintQty, InputData.HeaderValues oHeaderValues, InputData.RowValueItem oRowValueItem, PrintFieldInfos oPrintFieldInfos)
		{
			//印刷データ
			List<String> oPrintData = new List<string>();
			// 固定項目分確保しておく
			oPrintData.AddRange(new String[4 + oPrintFieldInfos.Fields.Count]);
			//ページ
			oPrintData[0] = nPage.ToString();
			//行
			oPrintData[1] = nLine.ToString();
			//印刷枚数
			oPrintData[2] = nPrintQty.ToString();

			//前データとの比較での印刷点検対象検知を判定
			Boolean bIsPrintCheck = false;

			//ソートカットは印刷データの値を使用して作成するするため、印刷データの値よりも先に作成する。

			//印刷用タブ名：ソートカット背面印字
			//SortingMarkCutが設定されている
			if (m_oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.ItemValue)
			{
				// 前回のソートカット値と比較し違う値であれば、印刷点検フラグをオンにする
				List<String> oSortCutItems = CreateSortCutItems(oHeaderValues, oRowValueItem);
				// Applies only to item-value sort cut: the check flag turns True when the key
				// values differ from the previous record's. The first record compares against the
				// empty list CreatePrintFile set up, so it is flagged whenever the layout has at
				// least one key field. With no key fields both lists are empty and the flag stays
				// False.
				if (!CompareSortCutItems(oSortCutItems, m_oBackSortCutValues))
				{
					bIsPrintCheck = true;
				}
				// The previous values carry across pages as well as rows, so a change between the
				// last row of one page and the first row of the next also sets the flag.
				m_oBackSortCutValues = oSortCutItems;
			}

			//印刷点検
			oPrintData[3] = bIsPrintCheck.ToString();
			//印刷データの取得
			SendData(oHeaderValues, oRowValueItem, oPrintFieldInfos, oPrintData);

			//印刷用データファイルに書き込む
			String sLine = LibString.MakeSeparatorText(oPrintData, ',', '"', true, true);
			// The record becomes one separated line using ',' and '"' and is appended through the
			// stream controller, which takes the map and the view by ref. The method returns true
			// whenever no exception is thrown.
			MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oWriter, sLine);

			//書き込み成功
			return true;
		}
		/// <summary>
		/// 印刷データ中にあるソートカットアイテムを作成(印刷されるページと、印刷点検を行うページを判定するのに必要です。)
		/// </summary>
		/// <param name="oHeaderValues">ヘッダ情報部</param>
		/// <param name="oRowValueItem">行情報部</param>
		/// <returns>ソートカットアイテムのリスト</returns>
		private List<string> CreateSortCutItems(HeaderValues oHeaderValues, RowValueItem oRowValueItem)
		{
			// Returns one entry for each input flagged as a sort cut key, in InputObjects order,
			// so every call for the same layout yields a list of the same length. A key whose ID
			// has no field info, or whose header or row values are null, contributes an empty
			// string.
			List<string> oSortCutItems = new List<string>();

			//入力欄．ソートカット使用のみの項目を舐める
			foreach (InputObject oInputObject in m_oLayoutFile.InputSettings.InputObjects)
			{
				if (oInputObject.InputObjectType == InputSetting.EnumInputObjectType.Input)
				{
					//入力
					Input oInput = oInputObject as Input;

					//ソートカットのキーに指定されている項目のみを対象とする
					if (oInput.IsSortingCutHeaderTailKey)
					{
						//入力値
						string sValue = String.Empty;

						//IDに対する単票フィールド情報
						if (m_oFieldInfos.ContainsKey(oInput.ObjectID))
						{
							//ヘッダか？
							if (!m_oFieldInfos[oInput.ObjectID].IsRow)
							{
								// Header fields read the page's header values at the field's
								// FieldIndex.
								if (null != oHeaderValues)
								{
									//ヘッダ部印刷入力値配列番号
									sValue = oHeaderValues.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex];
								}
							}
							//テール部
							else
							{
								// Row fields read the current row; on header-only records the row
								// is null, so the key stays empty.
								if (null != oRowValueItem)
								{
									//ディテール行部印刷入力値配列番号
									sValue = oRowValueItem.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex];
								}
							}
						}

						//項目を格納する
						oSortCutItems.Add(sValue);
					}
				}
			}

			return oSortCutItems;
		}

		/// <summary>
		/// ソートカットアイテムのリストを比較
		/// </summary>
		/// <param name="oData">比較データ</param>
		/// <param name="oBack">比較先データ</param>
		/// <returns>比較結果</returns>
		/// <remarks>全値が同じ場合 true、値に不一致があった場合 falseを返却します。</remarks>
		private bool CompareSortCutItems(List<string> oData, List<string> oBack)
		{
			//数が違う
			if (oData.Count != oBack.Count)
			{
				// A different count means the items changed; this is the case when two key values
				// are compared with the initial empty list.
				return false;
			}
			else
			{
				//格納している値を比較する
				for (int nCounter = 0; nCounter < oData.Count; nCounter++)
				{
					// Values are compared position by position with string equality, so ["A","B"]
					// and ["B","A"] differ.
					if (oData[nCounter] != oBack[nCounter])
					{
						return false;
					}
				}
			}

			//全部同じ値だった
			return true;
		}

		/// <summary>
		/// 印刷データをリストにセット
		/// </summary>
		/// <param name="oHeaderValues">ヘッダ値</param>
		/// <param name="oRowValueItem">ディテール行値</param>
		/// <param name="oPrintFieldInfos">印刷用フィールド情報</param>
		/// <param name="sFieldData">出力先配列</param>
		private void SendData(InputData.HeaderValues oHeaderValues, InputData.RowValueItem oRowValueItem, PrintFieldInfos oPrintFieldInfos, List<String> sFieldData)
		{
			// Fills slot 4 + GetFieldIndex for each print field whose ID is in m_oFieldInfos.
			// Fields missing there, or whose header or row source is null, keep the null the
			// caller preallocated. For example, a field at print index 2 lands in slot 6.
			foreach (String sKeyObjectID in oPrintFieldInfos.Fields.Keys)
			{
				if (m_oFieldInfos.ContainsKey(sKeyObjectID))
				{
					if (!m_oFieldInfos[sKeyObjectID].IsRow)
					{
						if (null != oHeaderValues)
						{
							// FieldIndex addresses the input values and GetFieldIndex addresses
							// the record, so the two indexes can differ.
							String sValue = oHeaderValues.Values[m_oFieldInfos[sKeyObjectID].FieldIndex];
							sFieldData[(4 + oPrintFieldInfos.GetFieldIndex(sKeyObjectID))] = sValue;
						}
					}
					else
					{
						if (null != oRowValueItem)
						{
							String sValue = oRowValueItem.Values[m_oFieldInfos[sKeyObjectID].FieldIndex];
							sFieldData[(4 + oPrintFieldInfos.GetFieldIndex(sKeyObjectID))] = sValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// 印刷データ切り離しが設定されている場合に入力値の設定と印刷履歴出力を行います。
		/// </summary>
		/// <param name="sNewDataFolder">印刷済みの入力データを格納したフォルダパス</param>
		/// <returns>処理結果</returns>
		/// <remarks>
		/// <para>印刷に成功した場合の入力値設定処理ですので、このメソッド内では印刷エラー要因の判定は行いません。</para>
		/// </remarks>
		public Boolean SetPrintFlag(out String sNewDataFolder)
		{
			// Writes a new temp folder that mirrors the data folder, rewriting every printed page:
			// printed rows or headers are marked executed, clear-after-print fields are emptied,
			// input error flags are reset to "0", and one history line is written per printed
			// entry. Pages that were not printed are copied unchanged. On any exception it returns
			// false and deletes the new folder.
			Boolean bRet = false;
			sNewDataFolder = String.Empty;

			Boolean bIsHistoryWriteError = false;
			PrintHistoryFile oPrintHistoryFile = null;
			try
			{
				//ファイル出力先
				sNewDataFolder = LibFile.GetNewTempFolder();
				LibFile.CreateFolder(sNewDataFolder);

				//==========
				//印刷履歴ファイルを作る
				//===========

				if (HasPrintHistoryHandler)
				{
					// A failed open counts as a history error, but the print flags are still
					// processed; with a null file no history lines are written.
					bIsHistoryWriteError = !TryOpenPrintHistoryFile(out oPrintHistoryFile);
				}

				//印刷履歴
				List<Input> oPrintHistoryItems =
					(from o in m_oLayoutFile.InputSettings.InputObjects
					 where o.InputObjectType == InputSetting.EnumInputObjectType.Input
					 && (o as Input).IsHistorySave == true
					 orderby o.InputOrder
					 select o as Input).ToList();

				// Inputs whose values are emptied after printing, listed in input order like the
				// history items above.
				List<Input> oCrearItems =
					(from o in m_oLayoutFile.InputSettings.InputObjects
					 where o.InputObjectType == InputSetting.EnumInputObjectType.Input
					 && (o as Input).IsClearAfterPrint == true
					 orderby o.InputOrder
					 select o as Input).ToList();

				//入力欄情報関連情報
				Int32 nHeaderCount;
				Int32 nRowCount;
				Library.ParseFieldInfos(m_oFieldInfos, out nHeaderCount, out nRowCount);

				// Index into m_oPrintTargetInfo.Pages. It advances only when a file number matches
				// the next page, so Pages must be in ascending page order for every entry to be
				// found.
				Int32 nTargetPageinfoindex = 0;

				// File numbers start at 1, and the loop ends at the first number with neither a
				// header nor a row file, so a gap in the numbering stops the copy; 350000 is the
				// upper bound.
				for (Int32 nFileIndex = 1; nFileIndex <= 350000; nFileIndex++)
				{
					//ヘッダーデータが存在するか
					Boolean bIsHeaderFileExists = false;
					String sHeaderFilePath = Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("Header_{0}.csv", nFileIndex));
					if (File.Exists(sHeaderFilePath))
					{
						bIsHeaderFileExists = true;
					}

					//行データが存在するか
					Boolean bIsRowFileExists = false;
					String sRowFilePath = Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("Row_{0}.csv", nFileIndex));
					if (File.Exists(sRowFilePath))
					{
						bIsRowFileExists = true;
					}

					//点検ヘッダーデータが存在するか
					Boolean bIsCheckHeaderFileExists = false;
					String sCheckHeaderFilePath = Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("InputCheckHeader_{0}.csv", nFileIndex));
					if (File.Exists(sCheckHeaderFilePath))
					{
						bIsCheckHeaderFileExists = true;
					}

					//点検行データが存在するか
					Boolean bIsCheckRowFileExists = false;
					String sCheckRowFilePath = Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("InputCheckRow_{0}.csv", nFileIndex));
					if (File.Exists(sCheckRowFilePath))
					{
						bIsCheckRowFileExists = true;
					}

					//ファイル番号に対応するヘッダーデータも行データも見つからなければ、
					//ここまでにして終了
					if (!bIsHeaderFileExists && !bIsRowFileExists)
					{
						break;
					}

					// Example: with files 1 to 5 and Pages listing 2 and 4, files 1, 3 and 5 are
					// copied as they are, while files 2 and 4 are loaded, updated and saved.
					if ((nTargetPageinfoindex < m_oPrintTargetInfo.Pages.Count)
						&& (nFileIndex == m_oPrintTargetInfo.Pages[nTargetPageinfoindex].Page))
					{
						//印刷指示情報
						PrintTargetPageInfo oPageData = m_oPrintTargetInfo.Pages[nTargetPageinfoindex];
						nTargetPageinfoindex++;

						//ファイル番号に対応する入力欄情報ファイルを読み込み
						PageInfo oPageInfo;
						// Unlike in CreatePrintFile, a load failure here throws to the catch,
						// which deletes the new folder.
						Manager.Input.LoadPageInfoFile(m_oPrintTargetInfo.DataFolder, nFileIndex, m_oFieldInfos, out oPageInfo);

						//入力欄情報をクリアする。

						// レイアウトファイルのヘッダの項目数がある場合
						if (nHeaderCount > 0 && nRowCount == 0)
						{
							if (oPageInfo.HeaderValues != null)
							{
								// Header-only layouts: the whole page was printed, so the header
								// is marked and one history line is written with the page's copy
								// count.
								oPageInfo.HeaderValues.IsPrintExecuted = true;

								//印刷履歴ファイルの書き込み
								if (oPrintHistoryFile != null)
								{
									if (!TryWriteFilePrintHistory(oPrintHistoryFile, oPageData.PrintNumber,
											oPrintHistoryItems, oPageInfo, null))
									{
										bIsHistoryWriteError = true;
									}
								}

								//消去項目をクリア
								if (oCrearItems.Count > 0)
								{
									foreach (Input oInput in oCrearItems)
									{
										// Only header fields are cleared in this branch; row
										// fields in the clear list are left alone.
										if (m_oFieldInfos.ContainsKey(oInput.ObjectID))
										{
											if (!m_oFieldInfos[oInput.ObjectID].IsRow)
											{
												//ヘッダ部
												oPageInfo.HeaderValues.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex] = String.Empty;
											}
										}
									}
								}
								// 印刷入力エラー値を初期値にする
								if (oPageInfo.HeaderValues.HasInputErrors.Count() > 0)
								{
									// エラー値情報を印刷済みにする
									for (var sIdx = 0; sIdx < oPageInfo.HeaderValues.HasInputErrors.Count(); sIdx++)
									{
										// Every header error flag is set to "0" once the page has
										// been printed.
										oPageInfo.HeaderValues.HasInputErrors[sIdx] = "0";
									}

								}
							}
						}
						else
						{
							// Row layouts: a target page whose RowValues is null or empty is saved
							// without changes.
							if (oPageInfo.RowValues != null && oPageInfo.RowValues.Count > 0)
							{
								//行情報
								Int32 nTempRow = 1;
								// nTempRow is the 1-based position in the page and nTempRowIndex
								// the next unmatched target row, so RowInfos must be in ascending
								// Row order. Example: four rows with targets 2 and 4 mark rows 2
								// and 4 and write two history lines in that order.
								Int32 nTempRowIndex = 0;
								foreach (RowValueItem oRowInfo in oPageInfo.RowValues)
								{
									if (nTempRowIndex < oPageData.RowInfos.Count
										&& oPageData.RowInfos[nTempRowIndex].Row == nTempRow)
									{
										// Only rows listed in the page's targets are marked; all
										// other rows keep their flags.
										oRowInfo.IsPrintExecuted = true;

										//印刷履歴ファイルの書き込み
										if (oPrintHistoryFile != null)
										{
											// The copy count for the history line comes from the
											// row's own target entry, not from the page.
											if (!TryWriteFilePrintHistory(oPrintHistoryFile, oPageData.RowInfos[nTempRowIndex].PrintNumber,
													oPrintHistoryItems, oPageInfo, oRowInfo))
											{
												bIsHistoryWriteError = true;
											}
										}

										// 印刷入力エラー値を初期値にする
										if (oRowInfo.HasInputErrors.Count() > 0)
										{
											// エラー値情報を印刷済みにする
											for (var sIdx = 0; sIdx < oRowInfo.HasInputErrors.Count(); sIdx++)
											{
												oRowInfo.HasInputErrors[sIdx] = "0";
											}

										}

										nTempRowIndex++;
									}
									nTempRow++;
								}

								//消去項目をクリア
								if (oCrearItems.Count > 0)
								{
									// The walk is repeated for clearing. Row fields are emptied in
									// each printed row; header fields named in the clear list are
									// emptied as well, once per printed row, with the same result
									// each time.
									nTempRow = 1;
									nTempRowIndex = 0;
									foreach (RowValueItem oRowInfo in oPageInfo.RowValues)
									{
										if (nTempRowIndex < oPageData.RowInfos.Count
											&& oPageData.RowInfos[nTempRowIndex].Row == nTempRow)
										{
											foreach (Input oInput in oCrearItems)
											{
												if (m_oFieldInfos.ContainsKey(oInput.ObjectID))
												{
													if (m_oFieldInfos[oInput.ObjectID].IsRow)
													{
														//テール部
														oRowInfo.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex] = String.Empty;
													}
													else
													{
														//ヘッダ部
														oPageInfo.HeaderValues.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex] = String.Empty;
													}
												}
											}

											nTempRowIndex++;
										}
										nTempRow++;
									}
								}

								// 印刷入力エラー値を初期値にする
								if (oPageInfo.HeaderValues.HasInputErrors.Count() > 0)
								{
									// エラー値情報を印刷済みにする
									for (var sIdx = 0; sIdx < oPageInfo.HeaderValues.HasInputErrors.Count(); sIdx++)
									{
										// Header error flags are reset on every target page that
										// has rows, even when only some of its rows were printed.
										oPageInfo.HeaderValues.HasInputErrors[sIdx] = "0";
									}
								}
							}
						}


						//印刷した情報のファイルを保存します。
						//点検ファイルの有無も合わせて渡す
						Manager.Input.SavePageInfoFile(sNewDataFolder, nFileIndex, m_oFieldInfos, oPageInfo, bIsCheckHeaderFileExists | bIsCheckRowFileExists);
					}
					else
					{
						//ヘッダーデータのファイルのコピー
						if (bIsHeaderFileExists)
						{
							String sNewHeaderFilePath = Path.Combine(sNewDataFolder, string.Format("Header_{0}.csv", nFileIndex));
							// Pages that were not printed keep all four kinds of file, copied with
							// overwrite into the new folder. For printed pages the check files are
							// not copied; only whether either exists is passed to
							// SavePageInfoFile.
							File.Copy(sHeaderFilePath, sNewHeaderFilePath, true);
						}
						//行データのファイルのコピー
						if (bIsRowFileExists)
						{
							String sNewRowFilePath = Path.Combine(sNewDataFolder, string.Format("Row_{0}.csv", nFileIndex));
							File.Copy(sRowFilePath, sNewRowFilePath, true);
						}
						//点検ヘッダーデータのファイルのコピー
						if (bIsCheckHeaderFileExists)
						{
							String sNewCheckHeaderFilePath = Path.Combine(sNewDataFolder, string.Format("InputCheckHeader_{0}.csv", nFileIndex));
							File.Copy(sCheckHeaderFilePath, sNewCheckHeaderFilePath, true);
						}
						//点検行データのファイルのコピー
						if (bIsCheckRowFileExists)
						{
							String sNewCheckRowFilePath = Path.Combine(sNewDataFolder, string.Format("InputCheckRow_{0}.csv", nFileIndex));
							File.Copy(sCheckRowFilePath, sNewCheckRowFilePath, true);
						}
					}
				}
				//正常終了
				bRet = true;
			}
			catch (Exception oException)
			{
				// 想定外エラーログ出力
				PutExceptionLog(oException);

				// 印刷データ切り離しで失敗しています。
				ShowError("Wrn13000001");
			}
			finally
			{
				//印刷履歴ファイルを開いている場合は必ず閉じる
				DisposeHistoryFile(oPrintHistoryFile);

				// 印刷履歴ハンドラを保持していたら解放する
				if (HasPrintHistoryHandler)
				{
					// Releasing the handler makes HasPrintHistoryHandler false, so a later call on
					// this instance writes no history until Run creates a new handler.
					m_oPrintHistoryHandler = null;
				}

				//戻り値
				if (!bRet && !String.IsNullOrEmpty(sNewDataFolder))
				{
					//正常終了しなかった時は作ったフォルダ削除しちゃう
					LibFile.DeleteFolder(sNewDataFolder);
					// On failure the partial folder is removed and the caller sees an empty path,
					// matching the false return.
					sNewDataFolder = String.Empty;
				}
				if (bIsHistoryWriteError)
				{
					// Open and write failures are collected and shown as one warning once the
					// folder work is done.
					ShowError("Wrn13000002");
				}
			}
			return bRet;
		}

		/// <summary>
		/// 印刷履歴ハンドラを生成します。
		/// </summary>
		/// <returns>印刷履歴ハンドラ</returns>
		/// <remarks>
		/// 印刷履歴ファイルを作成する設定が有効の場合のみ印刷履歴ハンドラを生成します。
		/// </remarks>
		private PrintHistoryHandler CreatePrintHistoryHandler()
		{
			//印刷履歴ファイルを作成しない場合は生成しない
			if (!m_oLayoutFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintHistory)
			{
				// Null when the layout keeps no print history; the field is then not assigned
				// here.
				return null;
			}

			//印刷履歴ハンドラを生成する
			m_oPrintHistoryHandler = new PrintHistoryHandler();
			// The same instance is given to the command proc and later read from by
			// TryWriteFilePrintHistory.
			return m_oPrintHistoryHandler;
		}

		/// <summary>
		/// 印刷履歴ファイルを開く
		/// </summary>
		/// <param name="oPrintHistoryFile">印刷履歴ファイル</param>
		/// <returns>開けた場合は<c>true</c>、開けなかった場合は<c>false</c></returns>
		private bool TryOpenPrintHistoryFile(out PrintHistoryFile oPrintHistoryFile)
		{
			oPrintHistoryFile = null;

			try
			{
				oPrintHistoryFile = new PrintHistoryFile();
				// The file path comes from the maintenance settings for m_dtSystemTime, the time
				// given to the constructor, not from the current clock.
				oPrintHistoryFile.Open(Manager.App.MaintenanceSettings.PrintHistoryInfo.GetLayoutHistory(m_dtSystemTime));
				return true;
			}
			catch (Exception oException)
			{
				// 想定外エラーログ出力
				Manager.File.HandleException(oException, false);

				// 失敗した場合は印刷履歴ファイルを解放する
				DisposeHistoryFile(oPrintHistoryFile);
				// The exception goes to Manager.File and is not rethrown, and the half-open file
				// is disposed so that the caller gets null.
				oPrintHistoryFile = null;
				return false;
			}
		}

		/// <summary>
		/// 印刷履歴ファイルに書き込む
		/// </summary>
		/// <param name="oPrintHistoryFile">印刷履歴ファイル</param>
		/// <param name="nPrintQuantity">印刷枚数</param>
		/// <param name="oHistoryItem">印刷履歴対象項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="oRowValueItem">行情報</param>
		/// <returns>処理結果</returns>
		private bool TryWriteFilePrintHistory(PrintHistoryFile oPrintHistoryFile, Int32 nPrintQuantity, List<Input> oHistoryItem, PageInfo oPageInfo, RowValueItem oRowValueItem)
		{
			try
			{
				// 印刷履歴ハンドラから印刷履歴レコードを取得する
				PrintHistoryRecord oRecord = m_oPrintHistoryHandler.DequeueRecord();
				// Each call dequeues one record from the handler, so records are consumed in the
				// order SetPrintFlag visits pages and rows. Any exception, including one from the
				// dequeue, is logged and returned as false.
				oPrintHistoryFile.WriteFile(oRecord, m_sLayoutName, nPrintQuantity,
						oHistoryItem, m_oFieldInfos, oPageInfo, oRowValueItem);
				return true;
			}
			catch (Exception oException)
			{
				// 想定外エラーログ出力
				Manager.File.HandleException(oException, false);
				return false;
			}
		}

		/// <summary>
		/// 印刷履歴ファイルを解放する
		/// </summary>
		/// <param name="oPrintHistoryFile">印刷履歴ファイル</param>
		private void DisposeHistoryFile(PrintHistoryFile oPrintHistoryFile)
		{
			if (oPrintHistoryFile != null)
			{
				// A null argument does nothing, which SetPrintFlag relies on in its finally block
				// when no file was opened.
				oPrintHistoryFile.Dispose();
				oPrintHistoryFile = null;
			}
		}

		/// <summary>
		/// 保持数を越えた印刷履歴を削除
		/// </summary>
		private void DeleteExpiredPrintHistories()
		{
			// Layout history and sequence history retention are handled independently: a failure
			// in one still lets the other run, and one warning is shown if either failed.
			Boolean bIsSuccess = true;
			PrintHistory oPintHistoryFile = Manager.App.MaintenanceSettings.PrintHistoryInfo;

			//保持数の制限がある場合のみ
			if (oPintHistoryFile.IsEnableLayoutRetention)
			{
				try
				{
					// 印刷履歴情報より削除予定のファイルを取得
					String[] sFilePaths = oPintHistoryFile.GetLayoutHistories(true, m_dtSystemTime);

					// 印刷履歴削除
					DeletePrintHistories(sFilePaths);
				}
				catch (Exception oException)
				{
					// 想定外エラーログ出力
					Manager.File.HandleException(oException, false);

					bIsSuccess = false;
				}
			}

			//スタートスリーブ履歴削除
			if (oPintHistoryFile.IsEnableSequenceRetention)
			{
				try
				{
					// Sequence histories are selected with the same system time as the layout
					// histories.
					String[] sFilePaths = oPintHistoryFile.GetSequenceHistories(true, m_dtSystemTime);

					// 印刷履歴削除
					DeletePrintHistories(sFilePaths);
				}
				catch (Exception oException)
				{
					// 想定外エラーログ出力
					Manager.File.HandleException(oException, false);

					bIsSuccess = false;
				}
			}

			if (!bIsSuccess)
			{
				ShowError("Wrn13000002");
			}
		}

		/// <summary>
		/// 印刷履歴削除
		/// </summary>
		/// <param name="oHistories">印刷履歴ファイルパス一覧</param>
		private void DeletePrintHistories(String[] oHistories)
		{
			// Paths that no longer exist are skipped; an exception from File.Delete stops the
			// remaining paths and is caught by the caller.
			foreach (String sPath in oHistories)
			{
				// ファイルが存在しない場合はスキップ
				if (File.Exists(sPath))
				{
					File.Delete(sPath);
				}
			}
		}

		/// <summary>
		/// ログ処理
		/// </summary>
		/// <param name="eLogType"></param>
		private void ShowLog(EnumLogType eLogType)
		{
			//ログ管理クラスと印刷管理クラスが生成されている場合のみ出力する
			if (Manager.Log != null && Manager.Print != null)
			{
				//---イベントログ ---
				//レイアウト名:
				String sEventLayoutPath = m_sLayoutPath;
				//サーバー上の項目の場合はサーバーパスに
				if (CommonIO.IsItemInServer(sEventLayoutPath))
				{
					// Items stored on a server are logged by their server path instead of the
					// local path.
					sEventLayoutPath = CommonIO.GetServerPath(sEventLayoutPath);
				}

				// The path is inserted into the Layout format string from the print manager's log
				// event settings.
				String sEventLayout = String.Format(Manager.Print.LogEvent.Layout, sEventLayoutPath);

				//---イベントメッセージ---
				String sEventMessage = string.Empty;

				// Each log type maps to one message; the timestamp added below is the current
				// clock, not m_dtSystemTime.
				switch (eLogType)
				{
					case EnumLogType.Start: //印刷開始
						sEventMessage = Manager.Print.LogMessage.Start;
						break;
					case EnumLogType.NoramlEnd: //印刷正常終了
						sEventMessage = Manager.Print.LogMessage.NoramlEnd;
						break;
					case EnumLogType.AbnormalEnd://印刷異常終了
						sEventMessage = Manager.Print.LogMessage.AbnormalEnd;
						break;
					case EnumLogType.PrintCancel://印刷中断
						sEventMessage = Manager.Print.LogMessage.PrintCancel;
						break;
				}

				//ログ保存処理
				Manager.Log.Add(new LogData(DateTime.Now, sEventLayout, sEventMessage));
			}
		}

		/// <summary>
		/// エラーメッセージ表示
		/// </summary>
		/// <param name="sCode">エラーコード</param>
		/// <remarks>
		/// <para>エラー管理クラス初期化処理よりも前に出力する場合等、エラー管理クラスが利用できない状況の場合は処理をスキップします。</para>
		/// </remarks>
		private void ShowError(String sCode)
		{
			if (Manager.Error != null)
			{
				// m_sLayoutName is set only by Run, so before that point the name passed along is
				// null.
				Manager.Error.Add(sCode, m_sLayoutName);
			}
		}

		/// <summary>
		///  エラーメッセージ表示 パラメータ有り
		/// </summary>
		/// <param name="sCode">エラーコード</param>
		/// <remarks>
		/// <para>エラー管理クラス初期化処理よりも前に出力する場合等、エラー管理クラスが利用できない状況の場合は処理をスキップします。</para>
		/// </remarks>
		private void ShowError(String sCode, object[] oArgs)
		{
			if (Manager.Error != null)
			{
				// Same as the overload above, with oArgs passed on; in this class the arguments
				// carry the layout path.
				Manager.Error.Add(sCode, m_sLayoutName, oArgs);
			}
		}

		/// <summary>
		///  外部メソッド用：想定外の状態の場合のみ、applicationのインスタンスがあれば、アプリログに対してエラー内容を出力させる。
		/// </summary>
		public void PutExceptionLog(Exception oException)
		{
			// グローバルのアプリケーション制御クラスが生成できている場合のみ実行する
			if (Manager.App != null)
			{
				// Does nothing when Manager.App is null; CreatePrintFile and SetPrintFlag report
				// their unexpected exceptions through here.
				Manager.App.HandleException(oException, false);
			}
		}

		#endregion
	}
}
