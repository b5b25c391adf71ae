using System;
using System.Collections.Generic;
using System.Globalization;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Print.Processing;

namespace TELRIVIA.MLV5.MLWatchLibrary.Print
{
    /// <summary>
    /// MLWatch の印刷コントローラー。印刷部品（Processing.PrintController）を使い、
    /// ネットワーク監視からは部品の操作（SetLayout・SetPrnData・Open・Output …）として、
    /// フォルダ監視からはレコードごとの出力（Output(Arguments, …)）・排出カット・ファイル単位の一括出力として使われる。
    /// フォルダ監視の出力で起きた失敗はインシデントにして、その結果（続行・中断）を返す。
    /// </summary>
    public class Controller : ControllerBase
    {
        /// <summary>
        /// フォルダ監視の一件の出力の引数（どの監視フォルダのどのファイルの何レコード目を、どのレイアウトで出すか）
        /// </summary>
        public class Arguments
        {
            public Arguments(int FolderNumber, string DataFilePath, long RecordNumber, string LayoutPath, bool IsCloudPrint)
            {
                this.FolderNumber = FolderNumber;
                this.DataFilePath = DataFilePath;
                this.RecordNumber = RecordNumber;
                this.LayoutPath = LayoutPath;
                this.IsCloudPrint = IsCloudPrint;
            }

            /// <summary>監視フォルダの番号（1 から）</summary>
            public int FolderNumber { get; private set; }

            /// <summary>データファイルのパス</summary>
            public string DataFilePath { get; private set; }

            /// <summary>レコード番号</summary>
            public long RecordNumber { get; private set; }

            /// <summary>レイアウトのパス</summary>
            public string LayoutPath { get; private set; }

            /// <summary>クラウドプリンターへ送るか</summary>
            public bool IsCloudPrint { get; private set; }
        }

        /// <summary>
        /// ファイル単位で分ける時に、ファイルを読み終わってからまとめて出力する一件
        /// </summary>
        public class OutputDataDividePrintJobFile
        {
            public OutputDataDividePrintJobFile(Arguments Arguments, string PrinterCaption, string PrintData, PrnDataTypes PrnDataType)
            {
                this.Arguments = Arguments;
                this.PrinterCaption = PrinterCaption;
                this.PrintData = PrintData;
                this.PrnDataType = PrnDataType;
            }

            public Arguments Arguments { get; private set; }
            public string PrinterCaption { get; private set; }
            public string PrintData { get; private set; }
            public PrnDataTypes PrnDataType { get; private set; }
        }

        /// <summary>
        /// ファイル単位で分ける時に、一括出力の後で印刷履歴に書く一件
        /// </summary>
        public class PrintHistoryDataDividePrintJobFile
        {
            /// <summary>
            /// The lists are kept as passed, not copied.
            /// </summary>
            public PrintHistoryDataDividePrintJobFile(long RecordNumber, PageInfo NewPageInfo, SortedList<string, FieldInfo> FieldInfos,
                SortedList<int, string> HeaderInputItemHistorys, SortedList<int, string> RowInputItemHistorys, string PrintCaption)
            {
                this.RecordNumber = RecordNumber;
                this.NewPageInfo = NewPageInfo;
                this.FieldInfos = FieldInfos;
                this.HeaderInputItemHistorys = HeaderInputItemHistorys;
                this.RowInputItemHistorys = RowInputItemHistorys;
                this.PrintCaption = PrintCaption;
            }

            public long RecordNumber { get; private set; }
            public PageInfo NewPageInfo { get; private set; }
            public SortedList<string, FieldInfo> FieldInfos { get; private set; }
            public SortedList<int, string> HeaderInputItemHistorys { get; private set; }
            public SortedList<int, string> RowInputItemHistorys { get; private set; }
            public string PrintCaption { get; private set; }
        }

        /// <summary>
        /// A single component instance holds both the port state and the settings. Every open,
        /// output and close goes through m_oLock.
        /// </summary>
        private readonly PrintController m_oPrint = new PrintController();
        private readonly object m_oLock = new object();

        /// <summary>プリンターを固定しない印刷コントローラー（ネットワーク監視・検証用）</summary>
        public Controller()
            : this(false, string.Empty)
        {
        }

        /// <summary>印刷コントローラー</summary>
        /// <param name="IsFixedPrinterCaption">このコントローラーで出力するプリンターが決まっているか（並列処理のスレッドごと）</param>
        /// <param name="FixedPrinterCaption">決まっているプリンターキャプション</param>
        public Controller(bool IsFixedPrinterCaption, string FixedPrinterCaption)
        {
            this.IsFixedPrinterCaption = IsFixedPrinterCaption;
            // Null becomes empty, so the caption comparison in Prepare never sees null.
            this.FixedPrinterCaption = FixedPrinterCaption ?? string.Empty;
        }

        /// <summary>出力するプリンターが決まっているか</summary>
        public bool IsFixedPrinterCaption { get; private set; }

        /// <summary>決まっているプリンターキャプション</summary>
        public string FixedPrinterCaption { get; private set; }

        /// <summary>直前に使ったレイアウトのパス</summary>
        public string LayoutPath
        {
            get { return m_oPrint.LayoutFile; }
        }

        /// <summary>直前の出力の印刷枚数</summary>
        public int? LastPrintQty
        {
            get { return m_oPrint.LastPrintQty; }
        }

        /// <summary>直前の出力の日時</summary>
        public DateTime? LastPrintedSystemDateTime
        {
            get { return m_oPrint.LastPrintedSystemDateTime; }
        }

        /// <summary>直前の出力の基準日時</summary>
        public DateTime? LastPrintedBaseDateTime
        {
            get { return m_oPrint.LastPrintedBaseDateTime; }
        }

        /// <summary>一括出力の各件の結果</summary>
        public List<DividePrintJobFilePrintData> ListDividePrintJobFilePrintData
        {
            get { return m_oPrint.ListDividePrintJobFilePrintData; }
            set { m_oPrint.ListDividePrintJobFilePrintData = value; }
        }

        /// <summary>一括出力の各件の印刷枚数</summary>
        public List<int> ListDividePrintJobPrintQtys
        {
            get { return m_oPrint.ListDividePrintJobPrintQtys; }
            set { m_oPrint.ListDividePrintJobPrintQtys = value; }
        }

        /// <summary>印刷履歴を集める（null は集めない）</summary>
        public PrintHistoryHandler PrintHistoryHandler
        {
            get { return m_oPrint.PrintHistoryHandler; }
            set { m_oPrint.PrintHistoryHandler = value; }
        }

        /// <summary>印刷履歴を集めているか</summary>
        public bool HasPrintHistoryHandler
        {
            get { return m_oPrint.PrintHistoryHandler != null; }
        }

        /// <summary>ポートが開いているか</summary>
        public bool IsPortOpened
        {
            get { return m_oPrint.IsPortOpened; }
        }

        /// <summary>出力先のプリンターのドライバーがカラープリンターのものか</summary>
        public bool IsColorPrinterSetting
        {
            get { return m_oPrint.IsColorPrinterDriver(m_oPrint.PrinterCaption); }
        }

        public override void Initialize(RootControllerBase RootController)
        {
            base.Initialize(RootController);
            // Printers are loaded before CommonSettings is assigned. CommonSettings is set only
            // when an application controller exists.
            m_oPrint.LoadPrinters();
            if (RootController != null && RootController.ApplicationController != null)
            {
                m_oPrint.CommonSettings = RootController.ApplicationController.CommonSettings;
            }
        }

        #region 部品としての操作（ネットワーク監視）

        /// <summary>出力先のプリンター（プリンターキャプション）。変わる時は開いているポートを閉じる。</summary>
        public void SetPrinterDriver(string PrinterCaption)
        {
            // The port is closed only when the caption changes, compared ignoring case. The same
            // printer keeps the open job.
            if (m_oPrint.IsPortOpened && !string.Equals(m_oPrint.PrinterCaption, PrinterCaption, StringComparison.OrdinalIgnoreCase))
            {
                m_oPrint.ClosePort();
            }
            m_oPrint.PrinterCaption = PrinterCaption ?? string.Empty;
            // This path always targets a local printer, so the cloud flag and device ID are reset.
            m_oPrint.IsCloudPrinter = false;
            m_oPrint.CloudPrinterDeviceID = -1;
        }

        /// <summary>使うレイアウト</summary>
        public void SetLayout(string LayoutPath)
        {
            m_oPrint.LayoutFile = LayoutPath;
        }

        /// <summary>印刷データ</summary>
        public void SetPrnData(PrnDataTypes PrnDataType, string PrnData)
        {
            m_oPrint.PrnDataType = PrnDataType;
            m_oPrint.PrnData = PrnData;
        }

        /// <summary>
        /// カット（PrintSettings の値）：FILE はファイル（要求）の最後で排出カット、RECORD はレコードごとに排出カット、
        /// PRINTER はプリンターの設定、数値はその枚数ごとのカット。
        /// </summary>
        public void SetCut(string Cut)
        {
            // The raw Cut string is kept, because Output compares it against the FILE and RECORD
            // values.
            m_oPrint.Cut = Cut ?? string.Empty;
            int nCount;
            // PRINTER gives -1, and a non-negative integer gives that count. Anything else (FILE,
            // RECORD, empty, "-1") gives 0. For example, "3" gives 3.
            if (Cut == PrintSettings.CutValuePrinterDpendent)
            {
                m_oPrint.MultiCut = -1;
            }
            else if (int.TryParse(Cut, NumberStyles.Integer, CultureInfo.InvariantCulture, out nCount) && nCount >= 0)
            {
                m_oPrint.MultiCut = nCount;
            }
            else
            {
                m_oPrint.MultiCut = 0;
            }
        }

        /// <summary>濃度（PrintSettings の値）：LAYOUT はレイアウト、PRINTER はプリンターの設定、他は値</summary>
        public void SetDarkness(string Darkness)
        {
            m_oPrint.Darkness = ToComponentValue(Darkness, PrintSettings.DarknessValueLayoutDpendent, PrintSettings.DarknessValuePrinterDpendent);
        }

        /// <summary>速度（PrintSettings の値）：LAYOUT はレイアウト、PRINTER はプリンターの設定、他は値</summary>
        public void SetSpeed(string Speed)
        {
            m_oPrint.Speed = ToComponentValue(Speed, PrintSettings.SpeedValueLayoutDpendent, PrintSettings.SpeedValuePrinterDpendent);
        }

        /// <summary>オフセット（PrintSettings の値）：LAYOUT はレイアウト、他は mm</summary>
        public void SetOffset(string OffsetX, string OffsetY)
        {
            m_oPrint.OffsetX = ToOffset(OffsetX);
            m_oPrint.OffsetY = ToOffset(OffsetY);
        }

        /// <summary>レイアウトがカラープリンター用か</summary>
        public bool IsColorPrinter()
        {
            return m_oPrint.IsColorPrinter();
        }

        /// <summary>出力先のプリンターのポートを開く（開いている間の出力は一つのジョブになる）</summary>
        public int Open(out string Message)
        {
            lock (m_oLock)
            {
                return m_oPrint.OpenPort(out Message);
            }
        }

        /// <summary>印刷コマンドを書き出すファイルをポートとして開く</summary>
        public int OpenFile(string FilePath, bool IsOverwrite, out string OpenedFilePath)
        {
            lock (m_oLock)
            {
                return m_oPrint.OpenFile(FilePath, IsOverwrite, out OpenedFilePath);
            }
        }

        /// <summary>
        /// 現在のレイアウトと印刷データを出力する。カットが FILE の時は、最後の出力（IsLastPrint）だけ排出カットする。
        /// </summary>
        public int Output(bool IsLastPrint, out string ComponentError)
        {
            lock (m_oLock)
            {
                // RECORD ejects after every output, and FILE only after the last. Numeric and
                // PRINTER cuts never eject here.
                m_oPrint.EjectCutAfterOutput = m_oPrint.Cut == PrintSettings.CutValueEachRecord
                    || (m_oPrint.Cut == PrintSettings.CutValueEachFile && IsLastPrint);
                return m_oPrint.Output(out ComponentError);
            }
        }

        /// <summary>ポートを閉じる</summary>
        public void Close()
        {
            lock (m_oLock)
            {
                m_oPrint.ClosePort();
            }
        }

        /// <summary>ポートを閉じる</summary>
        public void ClosePort()
        {
            // Same as Close, and it takes the same lock.
            Close();
        }

        #endregion

        #region フォルダ監視の出力

        /// <summary>
        /// 一件のレコードを出力する。出力先が変わる時はポートを開き直し、同じ出力先の間は開いたままにする（ClosePort まで一つのジョブ）。
        /// </summary>
        public EnumResult Output(Arguments Arguments, string PrinterCaption, string PrintData, PrnDataTypes PrnDataType, EnumMLWatchDividePrintJob DividePrintJob)
        {
            lock (m_oLock)
            {
                // Prepare can close an open port when the printer changes, and it loads the
                // layout. A non-OK result means an incident has already been raised.
                EnumResult eResult = Prepare(Arguments, PrinterCaption);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }
                m_oPrint.PrnDataType = PrnDataType;
                m_oPrint.PrnData = PrintData;
                m_oPrint.DividePrintJob = DividePrintJob;
                // Folder output always uses -2 and never ejects here; eject cuts are sent
                // separately through EjectCut.
                m_oPrint.MultiCut = -2;
                m_oPrint.EjectCutAfterOutput = false;

                string sPortMessage;
                // The port is opened only when it is closed. Consecutive records to the same
                // printer therefore share one job until ClosePort.
                if (!m_oPrint.IsPortOpened && m_oPrint.OpenPort(out sPortMessage) != (int)PrintController.EnumPrintRetCode.SUCCESS)
                {
                    // The port is not open at this point, so there is nothing to close.
                    return OnFailed(Arguments, PrinterCaption, sPortMessage);
                }
                string sError;
                if (m_oPrint.Output(out sError) != (int)PrintController.EnumPrintRetCode.SUCCESS)
                {
                    // Closing after a failed output makes the next record reopen the port and
                    // start a new job.
                    m_oPrint.ClosePort();
                    return OnFailed(Arguments, PrinterCaption, sError);
                }
                return EnumResult.OK;
            }
        }

        /// <summary>排出カットを送る（レイアウトのヘッダーとフッターだけ）</summary>
        public EnumResult EjectCut(Arguments Arguments)
        {
            lock (m_oLock)
            {
                // An empty printer caption means nothing has been output through this controller
                // yet.
                if (Arguments == null || string.IsNullOrEmpty(Arguments.LayoutPath) || string.IsNullOrEmpty(m_oPrint.PrinterCaption))
                {
                    // まだ何も出力していない（出力先が決まっていない）時は、カットするものが無い
                    return EnumResult.OK;
                }
                // The layout is set so that its header and footer are used for the cut.
                m_oPrint.LayoutFile = Arguments.LayoutPath;
                string sError;
                if (m_oPrint.OutputEjectCut(out sError) != (int)PrintController.EnumPrintRetCode.SUCCESS)
                {
                    return OnFailed(Arguments, m_oPrint.PrinterCaption, sError);
                }
                return EnumResult.OK;
            }
        }

        /// <summary>
        /// ファイルを読み終わってから、集めたレコードをまとめて出力する。出力先ごとに一つのジョブにし、
        /// 各件の結果を ListDividePrintJobFilePrintData と ListDividePrintJobPrintQtys に入れる（集めた順）。
        /// 失敗した件はインシデントにして続け、中断と決まれば Stop を返す。
        /// </summary>
        public EnumResult OutputDividePrintJobFile(List<OutputDataDividePrintJobFile> DividePrintJobFiles, EnumMLWatchDividePrintJob DividePrintJob)
        {
            lock (m_oLock)
            {
                var oResults = new List<DividePrintJobFilePrintData>();
                var oQtys = new List<int>();
                EnumResult eTotal = EnumResult.OK;
                try
                {
                    // A null list is treated as empty. The result is OK, and the result lists are
                    // replaced with empty ones.
                    foreach (OutputDataDividePrintJobFile oItem in DividePrintJobFiles ?? new List<OutputDataDividePrintJobFile>())
                    {
                        // Unlike the single-record Output, a layout change also closes the port,
                        // so each printer and layout pair gets its own job.
                        bool bSamePort = m_oPrint.IsPortOpened
                            && string.Equals(m_oPrint.OpenedPortName, oItem.PrinterCaption, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(m_oPrint.LayoutFile, oItem.Arguments.LayoutPath, StringComparison.OrdinalIgnoreCase);
                        if (!bSamePort)
                        {
                            m_oPrint.ClosePort();
                        }
                        EnumResult ePrepare = Prepare(oItem.Arguments, oItem.PrinterCaption);
                        if (ePrepare != EnumResult.OK)
                        {
                            // A zero-quantity entry keeps both result lists aligned with the input
                            // order.
                            oResults.Add(new DividePrintJobFilePrintData(oItem.Arguments.RecordNumber, 0, null, null, false));
                            oQtys.Add(0);
                            if (ePrepare == EnumResult.Stop)
                            {
                                // The finally block still closes the port and stores the results
                                // collected so far.
                                return EnumResult.Stop;
                            }
                            // Once any item fails without Stop, the overall result is Skip, even
                            // if later items succeed.
                            eTotal = EnumResult.Skip;
                            continue;
                        }
                        m_oPrint.PrnDataType = oItem.PrnDataType;
                        m_oPrint.PrnData = oItem.PrintData;
                        m_oPrint.DividePrintJob = DividePrintJob;
                        m_oPrint.MultiCut = -2;
                        m_oPrint.EjectCutAfterOutput = false;

                        string sError = string.Empty;
                        // An already open port is reused. Otherwise sError receives the open
                        // failure.
                        int nResult = m_oPrint.IsPortOpened ? (int)PrintController.EnumPrintRetCode.SUCCESS : m_oPrint.OpenPort(out sError);
                        if (nResult == (int)PrintController.EnumPrintRetCode.SUCCESS)
                        {
                            nResult = m_oPrint.Output(out sError);
                        }
                        if (nResult == (int)PrintController.EnumPrintRetCode.SUCCESS)
                        {
                            // A missing print quantity is recorded as 0.
                            int nQty = m_oPrint.LastPrintQty ?? 0;
                            oResults.Add(new DividePrintJobFilePrintData(oItem.Arguments.RecordNumber, nQty, m_oPrint.LastPrintedSystemDateTime, null, true));
                            oQtys.Add(nQty);
                            continue;
                        }
                        // The port is closed so the next item reopens it.
                        m_oPrint.ClosePort();
                        oResults.Add(new DividePrintJobFilePrintData(oItem.Arguments.RecordNumber, 0, null,
                            m_oPrint.LastError ?? new InvalidOperationException(sError), false));
                        oQtys.Add(0);
                        EnumResult eFailed = OnFailed(oItem.Arguments, oItem.PrinterCaption, sError);
                        if (eFailed == EnumResult.Stop)
                        {
                            return EnumResult.Stop;
                        }
                        eTotal = EnumResult.Skip;
                    }
                    return eTotal;
                }
                finally
                {
                    // The port is always closed, and the lists are always replaced, on normal
                    // return, Stop or exception.
                    m_oPrint.ClosePort();
                    m_oPrint.ListDividePrintJobFilePrintData = oResults;
                    m_oPrint.ListDividePrintJobPrintQtys = oQtys;
                }
            }
        }

        #endregion

        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // Taken under the lock so that disposal cannot run in the middle of an output.
                lock (m_oLock)
                {
                    m_oPrint.Dispose();
                }
            }
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// 出力の前の確認：決まったプリンターと違わないか、カラープリンターのレイアウトを出せるプリンターか、
        /// クラウドプリンターへ MLV5 形式のレイアウトを送らないか。出力先とレイアウトを部品に設定する。
        /// </summary>
        private EnumResult Prepare(Arguments Arguments, string PrinterCaption)
        {
            // The fixed-printer check is skipped for cloud printing. It runs before anything on
            // the component is changed.
            if (IsFixedPrinterCaption && !Arguments.IsCloudPrint
                && !string.Equals(PrinterCaption, FixedPrinterCaption, StringComparison.OrdinalIgnoreCase))
            {
                return OnOccured(EnumIncidentKeys.PrintComponentDifferentPrinterCaption, FixedPrinterCaption, PrinterCaption);
            }
            // The open port's name is compared, not the caption last assigned.
            if (m_oPrint.IsPortOpened && !string.Equals(m_oPrint.OpenedPortName, PrinterCaption, StringComparison.OrdinalIgnoreCase))
            {
                m_oPrint.ClosePort();
            }
            m_oPrint.PrinterCaption = PrinterCaption ?? string.Empty;
            m_oPrint.IsCloudPrinter = Arguments.IsCloudPrint;
            m_oPrint.CloudPrinterDeviceID = -1;
            m_oPrint.LayoutFile = Arguments.LayoutPath;

            // The layout is loaded only after LayoutFile is set.
            MLFile oLayout = m_oPrint.LoadLayout();
            if (oLayout == null)
            {
                return OnFailed(Arguments, PrinterCaption, "Layout is not found: " + Arguments.LayoutPath);
            }
            // A cloud printer cannot take an MLV5 layout.
            if (Arguments.IsCloudPrint && oLayout.IsMLV5Layout())
            {
                return OnOccured(EnumIncidentKeys.PrintComponentCloudPrintMLV5Layout, Arguments.LayoutPath);
            }
            // A color-printer layout needs a local printer with a color driver. Cloud printing is
            // always rejected for it.
            if (oLayout.DesignSettings != null && oLayout.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter
                && (Arguments.IsCloudPrint || !m_oPrint.IsColorPrinterDriver(PrinterCaption)))
            {
                return OnOccured(EnumIncidentKeys.PrintComponentColorPrinter, PrinterCaption);
            }
            return EnumResult.OK;
        }

        private EnumResult OnFailed(Arguments Arguments, string PrinterCaption, string sMessage)
        {
            // The result reads like "2 data.csv(15) label -> Printer1: message".
            string sDetail = string.Format("{0} {1}({2}) {3} -> {4}: {5}", Arguments.FolderNumber, Arguments.DataFilePath,
                Arguments.RecordNumber, Arguments.LayoutPath, PrinterCaption, sMessage);
            return OnOccured(EnumIncidentKeys.PrintComponentOperationFailed, sDetail);
        }

        private EnumResult OnOccured(EnumIncidentKeys eKey, params object[] oArguments)
        {
            if (RootController == null || RootController.IncidentController == null)
            {
                // Without an incident controller, every failure is treated as Skip and never stops
                // processing.
                return EnumResult.Skip;
            }
            return RootController.IncidentController.OnOccured(eKey, oArguments);
        }

        private static string ToComponentValue(string sValue, string sLayoutValue, string sPrinterValue)
        {
            if (string.IsNullOrEmpty(sValue) || sValue == sLayoutValue)
            {
                // Empty or LAYOUT gives "S", PRINTER gives empty, and any other value is passed
                // through unchanged.
                return "S";
            }
            if (sValue == sPrinterValue)
            {
                return string.Empty;
            }
            return sValue;
        }

        private static double ToOffset(string sValue)
        {
            double dValue;
            if (string.IsNullOrEmpty(sValue) || sValue == PrintSettings.OffsetValueLayoutDpendent
                || !double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                // Empty, LAYOUT or unparsable input gives double.MaxValue. Parsing always uses
                // InvariantCulture, so "1.5" is 1.5.
                return double.MaxValue;
            }
            return dValue;
        }
    }
}
