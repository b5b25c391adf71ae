using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Printing;
using System.Printing.Interop;
using System.Reflection;
using System.Runtime.InteropServices;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタマネージャの基底クラス（各アプリの Printer.Manager が継承する）。
    /// <para>
    /// プリンタ一覧（Printers）・フォント一覧（Fonts）・シンボル一覧（Symbols）・言語ファイルと
    /// 対応プリンタドライバ一覧（MLDrv）をプリンタデータフォルダから読み込む。
    /// 各プリンタのプリンタ情報は Printer.PrinterInfo が同じフォルダから必要な時に読み込む。
    /// </para>
    /// <para>
    /// EnablePrinterDriver が true の間、Printers はインストール済みのプリンタのうち対応ドライバのものを
    /// 「キュー名 = モデル名」として並べた一覧（ドライバ印刷用）を返し、false の間はラベルプリンタの一覧を返す。
    /// </para>
    /// </summary>
    public abstract partial class ManagerBase : CommonManagerBase
    {
        #region 定数
        private static class Const
        {
            /// <summary>プリンタデータフォルダ名（共有データフォルダ、または埋め込みリソースの名前空間の下）</summary>
            public const string PrinterFolderName = "Printer";

            public const string PrinterListFileName = "Printers.dat";
            public const string FontListFileName = "Fonts.dat";
            public const string SymbolListFileName = "Symbols.dat";
            public const string PrinterDriverListFileName = "MLDrv.xml";

            /// <summary>ドライバ印刷用プリンタのひな形となるプリンタのモデル名</summary>
            public const string PrinterDriverModel = "PrinterDriver";
        }
        #endregion

        #region Printer / PrinterInfo が参照する共有情報
        /// <summary>プリンタデータフォルダ（埋め込みリソースの場合はリソース名の接頭辞）</summary>
        internal static string m_sPrinterFolder = string.Empty;

        /// <summary>フォント一覧</summary>
        internal static Fonts m_oFonts;

        /// <summary>シンボル一覧</summary>
        internal static Symbols m_oSymbols;

        /// <summary>プリンタ情報の言語ファイル</summary>
        internal static LocalizeStrings m_oLocalizeStrings;

        /// <summary>コンポーネントとして動作する場合の種類</summary>
        internal static EnumComponentType ComponentType = EnumComponentType.NotComponent;

        internal static Assembly m_oMLComponentAssembly;
        internal static Assembly m_oMLWebComponentAssembly;
        internal static Assembly m_oMLPreviewComponentAssembly;

        /// <summary>プリンタデータをファイルでなく埋め込みリソースから読むか</summary>
        internal static bool IsEmbeddedResource
        {
            get { return ComponentAssembly != null; }
        }

        /// <summary>プリンタデータを埋め込んでいるコンポーネントのアセンブリ</summary>
        internal static Assembly ComponentAssembly
        {
            get
            {
                switch (ComponentType)
                {
                    case EnumComponentType.MLComponent: return m_oMLComponentAssembly;
                    case EnumComponentType.MLWebComponent: return m_oMLWebComponentAssembly;
                    case EnumComponentType.MLPreviewComponent: return m_oMLPreviewComponentAssembly;
                    default: return null;
                }
            }
        }

        /// <summary>ラベルプリンタの一覧</summary>
        private static Printers m_oPrinters;

        /// <summary>対応プリンタドライバの一覧</summary>
        private static MLDrv m_oMLDrv;

        /// <summary>ドライバ印刷用のプリンタ一覧（最初に参照された時に作成する）</summary>
        private static Printers m_oDriverPrinters;

        private static readonly object m_oSyncRoot = new object();
        #endregion

        protected ManagerBase()
        {
        }

        #region プロパティ
        /// <summary>
        /// プリンタドライバの列挙状態（true：ドライバ印刷用のプリンタ、false：ラベルプリンタ）
        /// </summary>
        public bool EnablePrinterDriver { get; set; }

        /// <summary>
        /// 現在の列挙状態のプリンタ一覧
        /// </summary>
        public Printers Printers
        {
            get { return this.EnablePrinterDriver ? GetDriverPrinters() : m_oPrinters; }
        }

        /// <summary>
        /// 現在の列挙状態のプリンタが1台以上あるか
        /// </summary>
        public bool HasPrinters
        {
            get
            {
                var oPrinters = this.Printers;
                return oPrinters != null && oPrinters.Printer != null && oPrinters.Printer.Length > 0;
            }
        }

        /// <summary>フォント一覧</summary>
        public Fonts Fonts
        {
            get { return m_oFonts; }
        }

        /// <summary>シンボル一覧</summary>
        public Symbols Symbols
        {
            get { return m_oSymbols; }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// プリンタデータフォルダからプリンタ一覧・フォント一覧・シンボル一覧・言語ファイル・対応ドライバ一覧を読み込む
        /// </summary>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            lock (m_oSyncRoot)
            {
                try
                {
                    m_sPrinterFolder = IsEmbeddedResource
                        ? ComponentAssembly.GetName().Name + "." + Const.PrinterFolderName
                        : GetPrinterFolder();

                    var oPrinters = Load<Printers>(Const.PrinterListFileName, FileFormat.Binary);
                    var oFonts = Load<Fonts>(Const.FontListFileName, FileFormat.Binary);
                    var oSymbols = Load<Symbols>(Const.SymbolListFileName, FileFormat.Binary);
                    if (oPrinters == null || oFonts == null || oSymbols == null)
                    {
                        sError = string.Format("The printer data in '{0}' could not be read.", m_sPrinterFolder);
                        return false;
                    }

                    // 言語ファイルはあれば使う（なければ文字列はファイルのまま）
                    LocalizeStrings oLocalizeStrings = null;
                    if (!string.IsNullOrEmpty(oPrinters.LanguageFile))
                    {
                        try
                        {
                            oLocalizeStrings = Load<LocalizeStrings>(oPrinters.LanguageFile, FileFormat.XML);
                        }
                        catch (Exception)
                        {
                            oLocalizeStrings = null;
                        }
                    }

                    m_oLocalizeStrings = oLocalizeStrings;
                    m_oPrinters = oPrinters.Localize(oLocalizeStrings);
                    m_oFonts = oFonts.Localize(oLocalizeStrings);
                    m_oSymbols = oSymbols.Localize(oLocalizeStrings);
                    m_oMLDrv = LoadPrinterDriverList();
                    m_oDriverPrinters = null;
                }
                catch (Exception oException)
                {
                    sError = oException.Message;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// プリンタデータフォルダ（共有データフォルダにプリンタ一覧があればそこ、なければプログラムと同じフォルダの Printer）
        /// </summary>
        private static string GetPrinterFolder()
        {
            var sCommonFolder = Path.Combine(App.ManagerBase.CommonDataFolder, Const.PrinterFolderName);
            if (System.IO.File.Exists(Path.Combine(sCommonFolder, Const.PrinterListFileName)))
            {
                return sCommonFolder;
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Const.PrinterFolderName);
        }

        /// <summary>
        /// プリンタデータフォルダ（または埋め込みリソース）のファイルを読み込む
        /// </summary>
        private static T Load<T>(string sFileName, FileFormat eFormat) where T : class
        {
            if (IsEmbeddedResource)
            {
                var sResourceName = string.Format("{0}.{1}", m_sPrinterFolder, sFileName.Replace("\\", "."));
                using (var oStream = ComponentAssembly.GetManifestResourceStream(sResourceName))
                {
                    if (oStream == null)
                    {
                        throw new FileNotFoundException(sResourceName);
                    }
                    return new StreamIO(oStream, typeof(T), eFormat).Deserialize() as T;
                }
            }

            var sPath = Path.Combine(m_sPrinterFolder, sFileName);
            using (var oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new StreamIO(oStream, typeof(T), eFormat).Deserialize() as T;
            }
        }

        /// <summary>
        /// 対応プリンタドライバの一覧を読み込む（ない場合は空）
        /// </summary>
        private static MLDrv LoadPrinterDriverList()
        {
            try
            {
                return Load<MLDrv>(Const.PrinterDriverListFileName, FileFormat.XML) ?? new MLDrv();
            }
            catch (Exception)
            {
                return new MLDrv();
            }
        }
        #endregion

        #region プリンタドライバ
        /// <summary>
        /// インストール済みプリンタのドライバ名を返す（取得できない場合は空文字列）
        /// </summary>
        public string GetDriverName(string sPrinterName)
        {
            if (string.IsNullOrEmpty(sPrinterName))
            {
                return string.Empty;
            }
            try
            {
                using (var oQueue = OpenPrintQueue(sPrinterName))
                {
                    return oQueue.QueueDriver.Name;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// ドライバ印刷に対応したプリンタドライバか（対応ドライバ一覧にあるか）
        /// </summary>
        public bool HasEnablePrinterDriver(string sDriverName)
        {
            if (string.IsNullOrEmpty(sDriverName) || m_oMLDrv == null || m_oMLDrv.Drivers == null)
            {
                return false;
            }
            return m_oMLDrv.Drivers.Any(sName => string.Equals(sName, sDriverName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// ラベルプリンタのドライバか（ラベルプリンタ一覧にそのドライバ名のプリンタがあるか）
        /// </summary>
        public bool IsTelriviaPrinterDriver(string sDriverName)
        {
            if (string.IsNullOrEmpty(sDriverName) || m_oPrinters == null || m_oPrinters.Printer == null)
            {
                return false;
            }
            return m_oPrinters.FindPrinter(sDriverName) != null;
        }

        /// <summary>
        /// インストール済みのプリンタがラベルプリンタのドライバを使っているか
        /// </summary>
        public bool IsTelriviaPrinterCaption(string sPrinterName)
        {
            return IsTelriviaPrinterDriver(GetDriverName(sPrinterName));
        }

        /// <summary>
        /// ドライバ印刷で既定とするプリンタ名（Windows の既定のプリンタが対応ドライバならその名前、
        /// そうでなければドライバ印刷用の一覧の先頭、どちらもなければ空文字列）
        /// </summary>
        public string DefauptPrinterName()
        {
            var oValid = GetDriverPrinters().ValidatePrinters();
            try
            {
                var sDefault = new PrinterSettings().PrinterName;
                if (oValid.Any(oPrinter => oPrinter.BasicInfo.Model == sDefault))
                {
                    return sDefault;
                }
            }
            catch (Exception)
            {
                // 既定のプリンタがない
            }
            return oValid.Length > 0 ? oValid[0].BasicInfo.Model : string.Empty;
        }

        /// <summary>
        /// インストールされていないドライバ印刷用プリンタを、指定の解像度と用紙サイズ（ドット）で一覧に登録する
        /// </summary>
        public void SetNotFoundPrinterDriver(string sPrinterName, double nDpm, IntSize oSheetSize)
        {
            if (string.IsNullOrEmpty(sPrinterName))
            {
                return;
            }
            lock (m_oSyncRoot)
            {
                var oDriverPrinters = GetDriverPrinters();
                var oPrinter = CreateDriverPrinter(sPrinterName, nDpm, oSheetSize.Width, oSheetSize.Height);
                if (oPrinter == null)
                {
                    return;
                }
                var oList = oDriverPrinters.Printer.Where(o => o.BasicInfo.Model != sPrinterName).ToList();
                // ひな形（最後の要素）の前に入れる
                oList.Insert(Math.Max(0, oList.Count - 1), oPrinter);
                oDriverPrinters.Printer = oList.ToArray();
            }
        }

        /// <summary>
        /// ドライバ印刷用プリンタの解像度（dot/mm）を更新する
        /// </summary>
        public void UpdatePrinterDriverDpm(string sPrinterName, double nDpm)
        {
            var oPrinter = GetDriverPrinters()[sPrinterName];
            if (oPrinter != null && oPrinter.PrinterInfo != null)
            {
                oPrinter.PrinterInfo.Device.Dpm = nDpm;
            }
        }

        /// <summary>
        /// ドライバ印刷用のプリンタ一覧を返す（インストール済みで対応ドライバのプリンタ＋ひな形）
        /// </summary>
        private Printers GetDriverPrinters()
        {
            lock (m_oSyncRoot)
            {
                if (m_oDriverPrinters != null)
                {
                    return m_oDriverPrinters;
                }

                var oList = new List<Printer>();
                Printer oTemplate = GetDriverTemplate();
                if (oTemplate != null)
                {
                    foreach (string sPrinterName in PrinterSettings.InstalledPrinters)
                    {
                        if (!HasEnablePrinterDriver(GetDriverName(sPrinterName)))
                        {
                            continue;
                        }
                        try
                        {
                            var oSettings = new PrinterSettings { PrinterName = sPrinterName };
                            var oPage = oSettings.DefaultPageSettings;
                            double nDpm = Math.Round(oPage.PrinterResolution.X / 25.4, 2);
                            // 用紙サイズは 1/100 インチ単位
                            int nWidth = (int)Math.Round(oPage.PaperSize.Width / 100.0 * 25.4 * nDpm);
                            int nHeight = (int)Math.Round(oPage.PaperSize.Height / 100.0 * 25.4 * nDpm);
                            var oPrinter = CreateDriverPrinter(sPrinterName, nDpm, nWidth, nHeight);
                            if (oPrinter != null)
                            {
                                oList.Add(oPrinter);
                            }
                        }
                        catch (Exception)
                        {
                            // 情報を取得できないプリンタは一覧に入れない
                        }
                    }
                    // ひな形は最後に置く（SlectablePrinterDrivers は最後の要素を除く）
                    oList.Add(oTemplate);
                }

                m_oDriverPrinters = new Printers
                {
                    Historys = m_oPrinters != null ? m_oPrinters.Historys : null,
                    LanguageFile = m_oPrinters != null ? m_oPrinters.LanguageFile : string.Empty,
                    DefaultSettings = m_oPrinters != null ? m_oPrinters.DefaultSettings : null,
                    Printer = oList.ToArray()
                };
                return m_oDriverPrinters;
            }
        }

        /// <summary>
        /// ラベルプリンタ一覧のドライバ印刷用ひな形
        /// </summary>
        private static Printer GetDriverTemplate()
        {
            if (m_oPrinters == null || m_oPrinters.Printer == null)
            {
                return null;
            }
            return m_oPrinters.Printer.FirstOrDefault(oPrinter => oPrinter.BasicInfo.Model == Const.PrinterDriverModel);
        }

        /// <summary>
        /// ひな形のプリンタ情報を複製して、指定のプリンタ（キュー名）用のプリンタを作成する
        /// </summary>
        private static Printer CreateDriverPrinter(string sPrinterName, double nDpm, int nWidth, int nHeight)
        {
            Printer oTemplate = GetDriverTemplate();
            if (oTemplate == null)
            {
                return null;
            }

            var oPrinter = new Printer
            {
                BasicInfo = new BasicInfo
                {
                    Model = sPrinterName,
                    Name = new LocalizeString { Value = sPrinterName },
                    Description = oTemplate.BasicInfo.Description,
                    Country = oTemplate.BasicInfo.Country,
                    Codepage = oTemplate.BasicInfo.Codepage,
                    Enable = true,
                    EndOfSupport = false
                },
                // プリンタ情報はひな形と同じファイルを、このプリンタ用に読み込む
                PathInfo = oTemplate.PathInfo,
                ConvertInfo = oTemplate.ConvertInfo,
                DriverInfo = oTemplate.DriverInfo
            };

            var oInfo = oPrinter.PrinterInfo;
            if (oInfo == null)
            {
                return null;
            }
            oInfo.Device.Model = sPrinterName;
            if (nDpm > 0)
            {
                oInfo.Device.Dpm = nDpm;
            }
            if (nWidth > 0 && nHeight > 0)
            {
                oInfo.Area.Width = nWidth;
                oInfo.Area.Height = nHeight;
            }
            return oPrinter;
        }

        /// <summary>
        /// プリンタ名（ローカル、または \\サーバー\共有名）の印刷キューを開く
        /// </summary>
        private static PrintQueue OpenPrintQueue(string sPrinterName)
        {
            if (sPrinterName.StartsWith(@"\\"))
            {
                int nIndex = sPrinterName.IndexOf('\\', 2);
                if (nIndex > 0)
                {
                    var oServer = new PrintServer(sPrinterName.Substring(0, nIndex));
                    return new PrintQueue(oServer, sPrinterName.Substring(nIndex + 1));
                }
            }
            return new PrintQueue(new LocalPrintServer(), sPrinterName);
        }
        #endregion

        #region 印刷設定（PrinterSettings / PrintTicket）
        /// <summary>
        /// PrinterSettings（DEVMODE）を PrintTicket に変換する
        /// </summary>
        public PrintTicket ConvertPrinterSettingsToPrintTicker(PrinterSettings oPrinterSettings)
        {
            if (oPrinterSettings == null)
            {
                return null;
            }
            IntPtr hDevMode = oPrinterSettings.GetHdevmode(oPrinterSettings.DefaultPageSettings);
            try
            {
                byte[] arrayDevMode = ReadDevMode(hDevMode);
                using (var oConverter = new PrintTicketConverter(oPrinterSettings.PrinterName, PrintTicketConverter.MaxPrintSchemaVersion))
                {
                    return oConverter.ConvertDevModeToPrintTicket(arrayDevMode);
                }
            }
            finally
            {
                NativeMethods.GlobalFree(hDevMode);
            }
        }

        /// <summary>
        /// PrintTicket を指定プリンタの PrinterSettings に変換する（PrintTicket が null ならプリンタの既定の設定）
        /// </summary>
        public PrinterSettings ConvertPrintTicketToPrinterSettigns(string sPrinterName, PrintTicket oPrintTicket)
        {
            var oPrinterSettings = new PrinterSettings { PrinterName = sPrinterName };
            if (oPrintTicket == null || !oPrinterSettings.IsValid)
            {
                return oPrinterSettings;
            }

            byte[] arrayDevMode;
            using (var oConverter = new PrintTicketConverter(sPrinterName, PrintTicketConverter.MaxPrintSchemaVersion))
            {
                arrayDevMode = oConverter.ConvertPrintTicketToDevMode(oPrintTicket, BaseDevModeType.UserDefault);
            }
            IntPtr hDevMode = WriteDevMode(arrayDevMode);
            try
            {
                oPrinterSettings.SetHdevmode(hDevMode);
                oPrinterSettings.DefaultPageSettings.SetHdevmode(hDevMode);
            }
            finally
            {
                NativeMethods.GlobalFree(hDevMode);
            }
            return oPrinterSettings;
        }

        /// <summary>
        /// プリンタドライバのプロパティ画面を表示し、OK の場合は設定を PrintTicket に反映する
        /// </summary>
        /// <returns>OK で閉じられた場合 true</returns>
        public bool GetPrinterDriverProperties(IntPtr hWnd, string sPrinterName, ref PrintTicket oPrintTicket)
        {
            IntPtr hPrinter;
            if (!WinSpool.OpenPrinter(sPrinterName, out hPrinter, IntPtr.Zero))
            {
                return false;
            }
            IntPtr pInput = IntPtr.Zero;
            IntPtr pOutput = IntPtr.Zero;
            try
            {
                using (var oConverter = new PrintTicketConverter(sPrinterName, PrintTicketConverter.MaxPrintSchemaVersion))
                {
                    int nSize = WinSpool.DocumentProperties(hWnd, hPrinter, sPrinterName, IntPtr.Zero, IntPtr.Zero, 0);
                    if (nSize <= 0)
                    {
                        return false;
                    }
                    int nMode = WinSpool.DM_IN_PROMPT | WinSpool.DM_OUT_BUFFER;
                    if (oPrintTicket != null)
                    {
                        byte[] arrayInput = oConverter.ConvertPrintTicketToDevMode(oPrintTicket, BaseDevModeType.UserDefault);
                        pInput = Marshal.AllocHGlobal(Math.Max(nSize, arrayInput.Length));
                        Marshal.Copy(arrayInput, 0, pInput, arrayInput.Length);
                        nMode |= WinSpool.DM_IN_BUFFER;
                    }
                    pOutput = Marshal.AllocHGlobal(nSize);

                    int nResult = WinSpool.DocumentProperties(hWnd, hPrinter, sPrinterName, pOutput, pInput, nMode);
                    if (nResult != WinSpool.IDOK)
                    {
                        return false;
                    }
                    var arrayOutput = new byte[nSize];
                    Marshal.Copy(pOutput, arrayOutput, 0, nSize);
                    oPrintTicket = oConverter.ConvertDevModeToPrintTicket(arrayOutput);
                    return true;
                }
            }
            finally
            {
                if (pInput != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pInput);
                }
                if (pOutput != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pOutput);
                }
                WinSpool.ClosePrinter(hPrinter);
            }
        }

        private static byte[] ReadDevMode(IntPtr hDevMode)
        {
            IntPtr pDevMode = NativeMethods.GlobalLock(hDevMode);
            try
            {
                var arrayDevMode = new byte[(int)NativeMethods.GlobalSize(hDevMode)];
                Marshal.Copy(pDevMode, arrayDevMode, 0, arrayDevMode.Length);
                return arrayDevMode;
            }
            finally
            {
                NativeMethods.GlobalUnlock(hDevMode);
            }
        }

        private static IntPtr WriteDevMode(byte[] arrayDevMode)
        {
            IntPtr hDevMode = NativeMethods.GlobalAlloc(NativeMethods.GMEM_MOVEABLE, (UIntPtr)arrayDevMode.Length);
            IntPtr pDevMode = NativeMethods.GlobalLock(hDevMode);
            Marshal.Copy(arrayDevMode, 0, pDevMode, arrayDevMode.Length);
            NativeMethods.GlobalUnlock(hDevMode);
            return hDevMode;
        }

        private static class NativeMethods
        {
            public const uint GMEM_MOVEABLE = 0x0002;

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalAlloc(uint uFlags, UIntPtr dwBytes);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalLock(IntPtr hMem);

            [DllImport("kernel32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GlobalUnlock(IntPtr hMem);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern UIntPtr GlobalSize(IntPtr hMem);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern IntPtr GlobalFree(IntPtr hMem);
        }
        #endregion
    }
}
