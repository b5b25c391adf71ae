using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.MLWatchLibrary.Print.Processing
{
    /// <summary>
    /// MLWatch の印刷部品。レイアウトと印刷データから、印刷コマンドを部品として作り（CreatePrinterCommandProc の MLComponent 動作）、
    /// 開いたポート（プリンタードライバーのスプール、ファイル、クラウドプリンター）に送る。
    /// ポートは Open から ClosePort まで開いたままにでき、その間の出力は一つの印刷ジョブになる。
    /// </summary>
    internal class PrintController : ComponentControllerBase, IDisposable
    {
        /// <summary>
        /// 処理結果。SUCCESS 以外は正の値で、ネットワーク監視は符号を反転してレスポンスコード（負の値は部品のエラー）にする。
        /// 印刷ファイル・印刷コマンドの作成で起きたエラーは、その番号（ML 部品のエラー番号）をそのまま返す。
        /// </summary>
        public enum EnumPrintRetCode
        {
            SUCCESS = 0,
            /// <summary>レイアウトが無い・読めない</summary>
            LAYOUT_NOT_FOUND = 1001,
            /// <summary>レイアウトのプリンター機種が無い</summary>
            PRINTER_MODEL_NOT_FOUND = 1002,
            /// <summary>出力先のプリンターが指定されていない・開けない</summary>
            PORT_OPEN_FAILED = 1003,
            /// <summary>ポートへの送信に失敗</summary>
            PORT_OUTPUT_FAILED = 1004,
            /// <summary>印刷コマンドの作成に失敗</summary>
            CREATE_COMMAND_FAILED = 1005,
            /// <summary>カラープリンターのレイアウトは部品では出力できない</summary>
            COLOR_PRINTER_LAYOUT = 1006,
            /// <summary>想定外のエラー</summary>
            UNDEFINED = 1999,
        }

        /// <summary>印刷データファイルの初期サイズ</summary>
        private const long PrintFileInitialCapacity = 1024000L;

        private PrinterManager m_oPrinterManager;
        private Communication m_oPort;
        private string m_sPortType = string.Empty;
        private string m_sOpenedPortName = string.Empty;

        public PrintController()
            : base(EnumComponentType.MLWatch)
        {
            PrinterCaption = string.Empty;
            Cut = string.Empty;
            // "S" for darkness and speed means the layout's own value is used.
            Darkness = "S";
            Speed = "S";
            // double.MaxValue is above 5000, so by default the layout's offsets are used.
            OffsetX = double.MaxValue;
            OffsetY = double.MaxValue;
            // -1 makes FindCloudPrinter match by caption instead of by device ID.
            CloudPrinterDeviceID = -1;
            PrnDataType = PrnDataTypes.Csv;
        }

        /// <summary>出力先のプリンターキャプション（クラウドプリンターの時はその表記）</summary>
        public string PrinterCaption { get; set; }

        /// <summary>出力先がクラウドプリンターか</summary>
        public bool IsCloudPrinter { get; set; }

        /// <summary>クラウドプリンターのデバイス ID（-1 は表記から探す）</summary>
        public int CloudPrinterDeviceID { get; set; }

        /// <summary>印刷データの形式</summary>
        public PrnDataTypes PrnDataType { get; set; }

        /// <summary>多面付カットの指定（MLComponentPrintInfo.MultiCut：-2 レイアウト、-1 プリンター、0 なし、正の数 枚数ごと）</summary>
        public int MultiCut { get; set; } = -2;

        /// <summary>出力の後に排出カットするか</summary>
        public bool EjectCutAfterOutput { get; set; }

        /// <summary>カット指定（記録用）</summary>
        public string Cut { get; set; }

        /// <summary>濃度（"S" はレイアウト、空はプリンター、他は値）</summary>
        public string Darkness { get; set; }

        /// <summary>速度（"S" はレイアウト、空はプリンター、他は値）</summary>
        public string Speed { get; set; }

        /// <summary>横オフセット（mm、5000 を超える値はレイアウトの値）</summary>
        public double OffsetX { get; set; }

        /// <summary>縦オフセット（mm、5000 を超える値はレイアウトの値）</summary>
        public double OffsetY { get; set; }

        /// <summary>MLWatch で分割する前の印刷ジョブの単位</summary>
        public EnumMLWatchDividePrintJob DividePrintJob { get; set; }

        /// <summary>印刷履歴を集める（null は集めない）</summary>
        public PrintHistoryHandler PrintHistoryHandler { get; set; }

        /// <summary>環境設定（消費税率など）</summary>
        public CommonSettings CommonSettings { get; set; }

        /// <summary>直前のエラーの内容</summary>
        public string LastErrorMessage { get; private set; }

        /// <summary>ポートが開いているか</summary>
        public bool IsPortOpened
        {
            get { return m_oPort != null; }
        }

        /// <summary>ポートを開いた先（プリンターキャプション・ファイルパス）</summary>
        public string OpenedPortName
        {
            get { return m_sOpenedPortName; }
        }

        /// <summary>プリンター機種の一覧を読み込む（初回だけ）</summary>
        public bool LoadPrinters()
        {
            // A null result is not cached, so loading is tried again on the next call.
            if (m_oPrinterManager == null)
            {
                m_oPrinterManager = LoadPrinterManager();
            }
            return m_oPrinterManager != null;
        }

        /// <summary>プリンターキャプションのドライバーがカラープリンター（TELRIVIA のプリンタードライバー）か</summary>
        public bool IsColorPrinterDriver(string sPrinterCaption)
        {
            if (string.IsNullOrEmpty(sPrinterCaption) || !LoadPrinters())
            {
                return false;
            }
            try
            {
                // Any failure while looking up the driver counts as not a color printer.
                return m_oPrinterManager.HasEnablePrinterDriver(m_oPrinterManager.GetDriverName(sPrinterCaption));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>現在のレイアウトを読み込む（読めない時は null）</summary>
        public MLFile LoadLayout()
        {
            return GetLayoutFile();
        }

        /// <summary>出力先のプリンター（またはクラウドプリンター）のポートを開く</summary>
        public int OpenPort(out string sMessage)
        {
            sMessage = string.Empty;
            // Any port that is already open is closed first, so a second open replaces it instead
            // of leaving the old port running. A failed open therefore still leaves no port open.
            ClosePort();
            try
            {
                if (string.IsNullOrEmpty(PrinterCaption))
                {
                    sMessage = "Printer caption is not assigned.";
                    return Fail(EnumPrintRetCode.PORT_OPEN_FAILED, sMessage);
                }
                Communication oPort;
                if (IsCloudPrinter)
                {
                    string sGroupName, sPrinterName;
                    int nDeviceId;
                    if (!FindCloudPrinter(PrinterCaption, CloudPrinterDeviceID, out sPrinterName, out sGroupName, out nDeviceId))
                    {
                        sMessage = "Cloud printer is not found: " + PrinterCaption;
                        return Fail(EnumPrintRetCode.PORT_OPEN_FAILED, sMessage);
                    }
                    // A new GUID is generated on every open, so no two cloud ports share this
                    // value.
                    oPort = new CommunicationCloudPrinter(Path.GetFileName(LayoutFile), GetLoginId(), sGroupName, nDeviceId, Guid.NewGuid().ToString());
                    m_sPortType = "CLOUD";
                }
                else
                {
                    oPort = new CommunicationDriver(PrinterCaption) { LayoutPath = LayoutFile, SpoolDocumentName = Path.GetFileName(LayoutFile) };
                    m_sPortType = "DRV";
                }
                oPort.Open();
                // The port is stored only after Open succeeds, so IsPortOpened stays false if Open
                // throws.
                m_oPort = oPort;
                m_sOpenedPortName = PrinterCaption;
                return (int)EnumPrintRetCode.SUCCESS;
            }
            catch (Exception oException)
            {
                sMessage = oException.Message;
                return Fail(EnumPrintRetCode.PORT_OPEN_FAILED, sMessage);
            }
        }

        /// <summary>印刷コマンドを書き出すファイルをポートとして開く</summary>
        public int OpenFile(string sFilePath, bool bOverwrite, out string sOpenedFilePath)
        {
            sOpenedFilePath = string.Empty;
            ClosePort();
            try
            {
                // The absolute path is what OpenedPortName and sOpenedFilePath report, whatever
                // the working directory is.
                string sFullPath = Path.GetFullPath(sFilePath);
                var oPort = new CommunicationFile(sFullPath, bOverwrite ? CommunicationFile.WritingModes.Overwrite : CommunicationFile.WritingModes.Append);
                oPort.Open();
                m_oPort = oPort;
                m_sPortType = "FILE";
                m_sOpenedPortName = sFullPath;
                sOpenedFilePath = sFullPath;
                return (int)EnumPrintRetCode.SUCCESS;
            }
            catch (Exception oException)
            {
                return Fail(EnumPrintRetCode.PORT_OPEN_FAILED, oException.Message);
            }
        }

        /// <summary>ポートを閉じる（開いていなければ何もしない）</summary>
        public void ClosePort()
        {
            // The field is cleared before Close, so the controller counts as closed even when
            // Close throws.
            Communication oPort = m_oPort;
            m_oPort = null;
            m_sOpenedPortName = string.Empty;
            if (oPort != null)
            {
                try
                {
                    oPort.Close();
                }
                catch (Exception)
                {
                    // 閉じる時の失敗は、次に開く時に分かる
                }
            }
        }

        /// <summary>
        /// 現在のレイアウト（LayoutFile）と印刷データ（PrnData）を印刷コマンドにして、開いているポートに送る。
        /// ポートが開いていなければ、この出力の間だけ開く。
        /// </summary>
        public int Output(out string sError)
        {
            sError = string.Empty;
            // These are reset first, so any failed output leaves LastError (except on an
            // unexpected exception) and LastPrintQty null.
            LastError = null;
            LastPrintQty = null;
            try
            {
                MLFile oLayout = GetLayoutFile();
                if (oLayout == null)
                {
                    sError = "Layout is not found: " + LayoutFile;
                    return Fail(EnumPrintRetCode.LAYOUT_NOT_FOUND, sError);
                }
                if (oLayout.DesignSettings != null && oLayout.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    sError = "A color printer layout cannot be output by the print component.";
                    return Fail(EnumPrintRetCode.COLOR_PRINTER_LAYOUT, sError);
                }
                if (!LoadPrinters())
                {
                    sError = "Printer models are not loaded.";
                    return Fail(EnumPrintRetCode.PRINTER_MODEL_NOT_FOUND, sError);
                }
                Common.Printer.Printer oPrinter = m_oPrinterManager.Printers[oLayout.DesignSettings.PrinterModel];
                if (oPrinter == null)
                {
                    sError = "Printer model is not found: " + oLayout.DesignSettings.PrinterModel;
                    return Fail(EnumPrintRetCode.PRINTER_MODEL_NOT_FOUND, sError);
                }

                MLComponentPrintInfo oPrintInfo;
                int nTotalQty;
                // Commands are built before any port is opened. A bad layout or bad data then
                // never opens the printer or starts an empty job.
                int nResult = CreateCommands(oLayout, oPrinter, out oPrintInfo, out nTotalQty, out sError);
                if (nResult != (int)EnumPrintRetCode.SUCCESS)
                {
                    return nResult;
                }

                // A port opened by the caller stays open so that later outputs join the same job.
                // A port opened only for this call is closed in the finally block, even when
                // sending fails or throws.
                bool bOpenedHere = false;
                if (!IsPortOpened)
                {
                    string sMessage;
                    nResult = OpenPort(out sMessage);
                    if (nResult != (int)EnumPrintRetCode.SUCCESS)
                    {
                        sError = sMessage;
                        return nResult;
                    }
                    bOpenedHere = true;
                }
                try
                {
                    foreach (MLComponentCommandInfo oCommandInfo in oPrintInfo.CommandInfos)
                    {
                        // Each command block is sent with its own footer ack count. The first
                        // failure stops the loop, and blocks already sent are not taken back.
                        int nSend = m_oPort.Output(oCommandInfo.GetBytes(), oCommandInfo.FooterAckCount);
                        if (nSend != Communication.Communication_Success)
                        {
                            sError = "Output to the port failed (" + nSend + ").";
                            return Fail(EnumPrintRetCode.PORT_OUTPUT_FAILED, sError);
                        }
                    }
                }
                finally
                {
                    if (bOpenedHere)
                    {
                        ClosePort();
                    }
                }

                // The print results are recorded only after every block was sent. The system time
                // and the base time get the same instant.
                DateTime dtNow = DateTime.Now;
                LastPrintQty = nTotalQty;
                LastPrintedSystemDateTime = dtNow;
                LastPrintedBaseDateTime = dtNow;
                return (int)EnumPrintRetCode.SUCCESS;
            }
            catch (Exception oException)
            {
                LastError = oException;
                sError = oException.Message;
                return Fail(EnumPrintRetCode.UNDEFINED, sError);
            }
        }

        /// <summary>
        /// 排出カットだけを送る：レイアウトのヘッダーとフッター（印刷枚数 0、排出カットあり）のコマンド。
        /// </summary>
        public int OutputEjectCut(out string sError)
        {
            sError = string.Empty;
            try
            {
                MLFile oLayout = GetLayoutFile();
                if (oLayout == null)
                {
                    sError = "Layout is not found: " + LayoutFile;
                    return Fail(EnumPrintRetCode.LAYOUT_NOT_FOUND, sError);
                }
                if (!LoadPrinters() || m_oPrinterManager.Printers[oLayout.DesignSettings.PrinterModel] == null)
                {
                    sError = "Printer model is not found.";
                    return Fail(EnumPrintRetCode.PRINTER_MODEL_NOT_FOUND, sError);
                }
                Common.Printer.Printer oPrinter = m_oPrinterManager.Printers[oLayout.DesignSettings.PrinterModel];
                var oBuilder = new BaseCommandBuilder(Path.GetFileName(LayoutFile), oPrinter);
                var oOperation = oLayout.InputSettings.PrintOperationSettings;
                bool bIsMLV5 = oLayout.IsMLV5Layout();
                // The header and footer are built with quantity 0 and the eject cut flag set, so
                // only the eject cut is produced.
                if (!oBuilder.BuildHeaderCommand(EnumBaseCommandType.FrontSide, 0, 0, oLayout.DesignSettings, oOperation, new string[0], bIsMLV5)
                    || !oBuilder.BuildFooterCommand(EnumBaseCommandType.FrontSide, 0, 0, 0, oLayout.DesignSettings, oOperation, new string[0], false, true, bIsMLV5))
                {
                    sError = "The eject cut command could not be built.";
                    return Fail(EnumPrintRetCode.CREATE_COMMAND_FAILED, sError);
                }
                // The header byte arrays come first, then the footer ones, all joined into one
                // buffer. It is sent with an ack count of 0.
                byte[] oBytes = oBuilder.HeaderCommand.Concat(oBuilder.FooterCommand).SelectMany(b => b).ToArray();

                bool bOpenedHere = false;
                if (!IsPortOpened)
                {
                    // OpenPort writes its message straight into sError.
                    int nOpen = OpenPort(out sError);
                    if (nOpen != (int)EnumPrintRetCode.SUCCESS)
                    {
                        return nOpen;
                    }
                    bOpenedHere = true;
                }
                try
                {
                    int nSend = m_oPort.Output(oBytes, 0);
                    if (nSend != Communication.Communication_Success)
                    {
                        sError = "Output to the port failed (" + nSend + ").";
                        return Fail(EnumPrintRetCode.PORT_OUTPUT_FAILED, sError);
                    }
                }
                finally
                {
                    if (bOpenedHere)
                    {
                        ClosePort();
                    }
                }
                return (int)EnumPrintRetCode.SUCCESS;
            }
            catch (Exception oException)
            {
                LastError = oException;
                sError = oException.Message;
                return Fail(EnumPrintRetCode.UNDEFINED, sError);
            }
        }

        /// <summary>
        /// Only the port is released. The loaded printer models stay referenced.
        /// </summary>
        public void Dispose()
        {
            ClosePort();
        }

        /// <summary>印刷データファイルを作り、部品として印刷コマンドを作る</summary>
        private int CreateCommands(MLFile oLayout, Common.Printer.Printer oPrinter, out MLComponentPrintInfo oPrintInfo, out int nTotalQty, out string sError)
        {
            sError = string.Empty;
            oPrintInfo = null;
            nTotalQty = 0;
            // The mapped file gets a random name so that parallel calls do not collide. It is
            // passed by ref and may be replaced, so the finally block disposes whichever instance
            // is held after the call.
            MemoryMappedFile oMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), PrintFileInitialCapacity);
            try
            {
                // The enum is cast through int, so the numeric values of PrnDataTypes must match
                // PrnDataTypesBase. A non-zero result is the ML component error number and is
                // returned unchanged.
                int nResult = CreatePrintFile(ref oMappedFile, oLayout, PrnData, (PrnDataTypesBase)(int)PrnDataType, true, out nTotalQty);
                if (nResult != 0)
                {
                    sError = "Print data could not be analyzed (" + nResult + ").";
                    return Fail((EnumPrintRetCode)nResult, sError);
                }

                // Commands are built before Output opens a port. While no port has ever been
                // opened, m_sPortType is empty and the type is taken from IsCloudPrinter instead.
                oPrintInfo = new MLComponentPrintInfo(
                    0, 0, Path.GetFileNameWithoutExtension(LayoutFile),
                    Darkness, Speed, OffsetX, OffsetY,
                    MultiCut, false, EjectCutAfterOutput, HeaderTailSetting, 0,
                    LayoutNameCaption, TotalQtyCaption, TaxRate, 0,
                    CommonSettings, m_sPortType == string.Empty ? (IsCloudPrinter ? "CLOUD" : "DRV") : m_sPortType,
                    false, false, false,
                    m_oGlobalHeadTailFileInfos, m_oGlobalTableFileInfos, m_oGlobalCheckTableFileInfos,
                    DividePrintJob);

                DateTime dtNow = DateTime.Now;
                var oProc = new CreatePrinterCommandProc(null, GetLayoutFullPath(LayoutFile), oLayout, string.Empty, null,
                    oMappedFile, dtNow, dtNow, PrinterCaption, m_oPrinterManager, oPrinter,
                    false, string.Empty, false, null, true, true,
                    null, false, false, true, false,
                    -1, -1, null, null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter,
                    string.Empty, string.Empty, string.Empty, false, false)
                {
                    MLComponentPrintInfo = oPrintInfo,
                    PrintHistoryHandler = PrintHistoryHandler
                };
                if (oProc.Run() != TELRIVIA.MLV5.EnumResult.OK)
                {
                    // The component's own error number is used when it set one. Otherwise the
                    // generic command error is returned.
                    int nCode = oPrintInfo.Result != 0 ? oPrintInfo.Result : (int)EnumPrintRetCode.CREATE_COMMAND_FAILED;
                    sError = "Print commands could not be created (" + nCode + ").";
                    return Fail((EnumPrintRetCode)nCode, sError);
                }
                return (int)EnumPrintRetCode.SUCCESS;
            }
            finally
            {
                if (oMappedFile != null)
                {
                    oMappedFile.Dispose();
                }
            }
        }

        /// <summary>
        /// A null message is stored as empty. The return value is the code's positive number.
        /// </summary>
        private int Fail(EnumPrintRetCode eCode, string sMessage)
        {
            LastErrorMessage = sMessage ?? string.Empty;
            return (int)eCode;
        }

        /// <summary>クラウドプリンターの一覧から、デバイス ID（-1 の時は表記）が合うものを探す</summary>
        private static bool FindCloudPrinter(string sCaption, int nDeviceId, out string sPrinterName, out string sGroupName, out int nFoundDeviceId)
        {
            sPrinterName = string.Empty;
            sGroupName = string.Empty;
            nFoundDeviceId = -1;
            ArrayOfCloudPrinterItem oItems = ArrayOfCloudPrinterItem.Create();
            // Items with a negative device ID are never matched. A non-negative nDeviceId matches
            // by ID only; otherwise the caption built from printer and group name must equal
            // sCaption. The first match wins, so duplicate captions resolve to the earliest item.
            // A null list means not found.
            CloudPrinterItem oFound = oItems == null ? null : oItems.FirstOrDefault(oItem => oItem != null && oItem.DeviceId >= 0
                && (nDeviceId >= 0 ? oItem.DeviceId == nDeviceId
                    : Application.Controller.GetCloudPrinterCaption(oItem.PrinterName, oItem.GroupName) == sCaption));
            if (oFound == null)
            {
                return false;
            }
            sPrinterName = oFound.PrinterName;
            sGroupName = oFound.GroupName;
            nFoundDeviceId = oFound.DeviceId;
            return true;
        }

        /// <summary>サーバーに接続しているアカウント（読めない時は空）</summary>
        private static string GetLoginId()
        {
            try
            {
                // Load failures and non-SAS settings both give an empty login ID, and the cloud
                // port is then opened with it.
                var oSettings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
                return oSettings != null ? oSettings.LoginId : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
