/*
 * Carries every setting the label-layout print screen works with: local printer, print mode and
 * range, file output, cloud printer device and group, trial, filter and server flags, page and row
 * totals, the rows to print and the design settings. Each property raises PropertyChanged only
 * when the new value differs from the stored one. Create builds a fresh instance from the print
 * settings, the caller's values and the current input, file and app managers, and picks the print
 * range from the current row selection. Clone copies every field without raising notifications and
 * gives the copy its own row-number list.
 */
namespace TELRIVIA.MLV5.MLPrint.Print.Data

{
    /// <summary>
    /// ラベルレイアウト印刷かどうかを管理します。
    /// </summary>
    public class PrintLayoutParam : TELRIVIA.MLV5.Common.MLDataBase
    {
        #region 定数・変数定義

        /// <summary>
        /// プリンター名を管理します。
        /// </summary>
        private string m_sPrinterName = string.Empty;
        /// <summary>
        /// 印刷モードを管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.EnumPrintDataType m_ePrintDataType;
        /// <summary>
        /// 印刷範囲を管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit m_ePrintDataUnit;
        /// <summary>
        /// ページ印刷範囲を管理します。
        /// </summary>
        private string m_sPageRange = string.Empty;
        /// <summary>
        /// 行印刷範囲を管理します。
        /// </summary>
        private string m_sRowRange = string.Empty;
        /// <summary>
        /// ファイル出力するかどうかを管理します。
        /// </summary>
        private bool m_bIsOutputFile = false;
        /// <summary>
        /// ファイル出力パスを管理します。
        /// </summary>
        private string m_sOutputFilePath = string.Empty;
        /// <summary>
        /// フィルター設定状態を管理します。
        /// </summary>
        private bool m_bIsFiltered = false;
        /// <summary>
        /// 評価版かどうかを管理します。
        /// </summary>
        private bool m_bIsTrial = false;
        /// <summary>
        /// ページ総数を管理します。
        /// </summary>
        private int m_nTotalPageNumber = 0;
        /// <summary>
        /// 総行数を管理します。
        /// </summary>
        private int m_nMaxRow = 0;
        /// <summary>
        /// クラウドプリンター名を管理します。
        /// </summary>
        private string m_sCloudPrinterName = string.Empty;
        /// <summary>
        /// クラウドプリンター機器名を管理します。
        /// </summary>
        private string m_sCloudPrinterDeviceName = string.Empty;
        /// <summary>
        /// クラウドプリンター機器IDを管理します。
        /// </summary>
        private int m_nCloudPrinterDeviceID = -1;
        /// <summary>
        /// 印刷方法を管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.App.EnumPrintDestination m_ePrintDestination;
        /// <summary>
        /// クラウドプリンター機器 グループID を管理します。
        /// </summary>
        private string m_sCloudPrinterGroupID = string.Empty;
        /// <summary>
        /// クラウドプリンター機器 グループフィルター を管理します。
        /// </summary>
        private string m_sCloudPrinterGroupFilter = string.Empty;
        /// <summary>
        /// クラウドプリンター機器 グループ名 を管理します。
        /// </summary>
        private string m_sCloudPrinterGroupName = string.Empty;
        /// <summary>
        /// PCで印刷可能かどうかを管理します。
        /// </summary>
        private bool m_bCanPrinter = false;
        /// <summary>
        /// 印刷対象の行インデックス番号リストを管理します。
        /// </summary>
        private System.Collections.Generic.List<int> m_oVisibleRowNumbers = new System.Collections.Generic.List<int>();
        /// <summary>
        /// 新デザインかどうかを管理します。
        /// </summary>
        private bool m_bIsMLV5Layout = false;
        /// <summary>
        /// グループフィルターが有効かどうかを管理します。
        /// </summary>
        private bool m_bIsEnableGroupFilter = false;
        /// <summary>
        /// サーバーに接続できないかどうかを管理します。
        /// </summary>
        private bool m_bIsCannotConnectToServer = false;
        /// <summary>
        /// デザイン情報を管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.Design.Data.DesignSettings m_oDesignSettings;
        #endregion 定数・変数定義

        #region プロパティー定義

        /// <summary>
        /// プリンター名を設定／取得します。
        /// </summary>
        public string PrinterName
        {
            // Create fills this from the default printer name it receives, and Clone copies it as
            // is.
            get
            {
                return m_sPrinterName;
            }
            set
            {
                // String != compares text, so reassigning the same name raises nothing; a null
                // value differs from the empty default and is stored and announced like any other.
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    // The literal passed here has to be kept in step with the property name if the
                    // property is ever renamed; every setter in this class follows the same rule.
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }
        /// <summary>
        /// 印刷モードを設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumPrintDataType PrintDataType
        {
            get
            {
                return m_ePrintDataType;
            }
            set
            {
                // Create writes the field straight from the print settings, so that first value
                // raises no PrintDataType event.
                if (value != m_ePrintDataType)
                {
                    m_ePrintDataType = value;
                    NotifyPropertyChanged("PrintDataType");
                }
            }
        }
        /// <summary>
        /// 印刷範囲を設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit PrintDataUnit
        {
            get
            {
                return m_ePrintDataUnit;
            }
            set
            {
                // Create may replace the unit taken from the print settings with RowRange or All,
                // depending on the current row selection and filter state.
                if (value != m_ePrintDataUnit)
                {
                    m_ePrintDataUnit = value;
                    NotifyPropertyChanged("PrintDataUnit");
                }
            }
        }
        /// <summary>
        /// ページ印刷範囲を設定／取得します。
        /// </summary>
        public string PageRange
        {
            get
            {
                return m_sPageRange;
            }
            set
            {
                // Create always starts this empty; only a later assignment through this setter
                // fills it.
                if (value != m_sPageRange)
                {
                    m_sPageRange = value;
                    NotifyPropertyChanged("PageRange");
                }
            }
        }
        /// <summary>
        /// 行印刷範囲を設定／取得します。
        /// </summary>
        public string RowRange
        {
            get
            {
                return m_sRowRange;
            }
            set
            {
                // Create fills this only when rows are selected; otherwise it stays empty.
                if (value != m_sRowRange)
                {
                    m_sRowRange = value;
                    NotifyPropertyChanged("RowRange");
                }
            }
        }
        /// <summary>
        /// ファイル出力するかどうかを設定／取得します。
        /// </summary>
        public bool IsOutputFile
        {
            get
            {
                return m_bIsOutputFile;
            }
            set
            {
                // Create always starts this false, together with an empty OutputFilePath.
                if (value != m_bIsOutputFile)
                {
                    m_bIsOutputFile = value;
                    NotifyPropertyChanged("IsOutputFile");
                }
            }
        }
        /// <summary>
        /// ファイル出力パスを設定／取得します。
        /// </summary>
        public string OutputFilePath
        {
            get
            {
                return m_sOutputFilePath;
            }
            set
            {
                // Stored unchecked; nothing here tests that the path exists or is writable.
                if (value != m_sOutputFilePath)
                {
                    m_sOutputFilePath = value;
                    NotifyPropertyChanged("OutputFilePath");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター名を設定／取得します。
        /// </summary>
        public string CloudPrinterName
        {
            get
            {
                return m_sCloudPrinterName;
            }
            set
            {
                // Create sets this through the setter, so a non-empty name raises CloudPrinterName
                // on the new instance.
                if (value != m_sCloudPrinterName)
                {
                    m_sCloudPrinterName = value;
                    NotifyPropertyChanged("CloudPrinterName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター機器名を設定／取得します。
        /// </summary>
        public string CloudPrinterDeviceName
        {
            get
            {
                return m_sCloudPrinterDeviceName;
            }
            set
            {
                if (value != m_sCloudPrinterDeviceName)
                {
                    m_sCloudPrinterDeviceName = value;
                    NotifyPropertyChanged("CloudPrinterDeviceName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター機器IDを設定／取得します。
        /// </summary>
        public int CloudPrinterDeviceID
        {
            get
            {
                return m_nCloudPrinterDeviceID;
            }
            // The field starts at -1; Create passes its argument through this setter, so a caller
            // that passes -1 causes no event.
            set
            {
                if (value != m_nCloudPrinterDeviceID)
                {
                    m_nCloudPrinterDeviceID = value;
                    NotifyPropertyChanged("CloudPrinterDeviceID");
                }
            }
        }
        /// <summary>
        /// 印刷方法を設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.App.EnumPrintDestination PrintDestination
        {
            get
            {
                return m_ePrintDestination;
            }
            set
            {
                // Create writes the backing field directly, so the destination chosen at creation
                // raises no PrintDestination event.
                if (value != m_ePrintDestination)
                {
                    m_ePrintDestination = value;
                    NotifyPropertyChanged("PrintDestination");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター機器 グループIDを設定／取得します。
        /// </summary>
        public string CloudPrinterGroupID
        {
            get
            {
                return m_sCloudPrinterGroupID;
            }
            set
            {
                if (value != m_sCloudPrinterGroupID)
                {
                    m_sCloudPrinterGroupID = value;
                    NotifyPropertyChanged("CloudPrinterGroupID");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター機器 グループフィルターを設定／取得します。
        /// </summary>
        public string CloudPrinterGroupFilter
        {
            get
            {
                return m_sCloudPrinterGroupFilter;
            }
            set
            {
                // Create takes this from the open file, not from its arguments, so
                // Manager.File.MLFile must exist when Create runs.
                if (value != m_sCloudPrinterGroupFilter)
                {
                    m_sCloudPrinterGroupFilter = value;
                    NotifyPropertyChanged("CloudPrinterGroupFilter");
                }
            }
        }
        /// <summary>
        /// クラウドプリンター機器 グループ名を設定／取得します。
        /// </summary>
        public string CloudPrinterGroupName
        {
            get
            {
                return m_sCloudPrinterGroupName;
            }
            set
            {
                if (value != m_sCloudPrinterGroupName)
                {
                    m_sCloudPrinterGroupName = value;
                    NotifyPropertyChanged("CloudPrinterGroupName");
                }
            }
        }
        /// <summary>
        /// PCで印刷可能かどうかを設定／取得します。
        /// </summary>
        public bool CanPrinter
        {
            get
            {
                return m_bCanPrinter;
            }
            set
            {
                // Create writes the field directly from its bCanPrinter argument, with no
                // notification.
                if (value != m_bCanPrinter)
                {
                    m_bCanPrinter = value;
                    NotifyPropertyChanged("CanPrinter");
                }
            }
        }
        /// <summary>
        /// フィルター設定状態を設定／取得します。
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return m_bIsFiltered;
            }
            set
            {
                // Create captures the input manager's filter state once; later filter changes do
                // not update an existing instance.
                if (value != m_bIsFiltered)
                {
                    m_bIsFiltered = value;
                    NotifyPropertyChanged("IsFiltered");
                }
            }
        }
        /// <summary>
        /// 評価版かどうかを設定／取得します。
        /// </summary>
        public bool IsTrial
        {
            get
            {
                return m_bIsTrial;
            }
            set
            {
                // Create copies the app's trial-edition flag at creation time; the flag also feeds
                // IsCannotConnectToServer there.
                if (value != m_bIsTrial)
                {
                    m_bIsTrial = value;
                    NotifyPropertyChanged("IsTrial");
                }
            }
        }
        /// <summary>
        /// ページ総数を設定／取得します。
        /// </summary>
        public int TotalPageNumber
        {
            get
            {
                return m_nTotalPageNumber;
            }
            set
            {
                // Stored without range checks, so negative totals pass through as given.
                if (value != m_nTotalPageNumber)
                {
                    m_nTotalPageNumber = value;
                    NotifyPropertyChanged("TotalPageNumber");
                }
            }
        }
        /// <summary>
        /// 総行数を設定／取得します。
        /// </summary>
        public int MaxRow
        {
            get
            {
                return m_nMaxRow;
            }
            set
            {
                // Like TotalPageNumber, taken unchanged from Create's argument or this setter.
                if (value != m_nMaxRow)
                {
                    m_nMaxRow = value;
                    NotifyPropertyChanged("MaxRow");
                }
            }
        }
        /// <summary>
        /// 印刷対象の行インデックス番号リストを設定／取得します。
        /// </summary>
        public System.Collections.Generic.List<int> VisibleRowNumbers
        {
            get
            {
                return m_oVisibleRowNumbers;
            }
            set
            {
                // List<int> has no equality operator of its own, so this is a reference
                // comparison: a different list with the same numbers still raises the event, while
                // adding to or removing from the current list raises nothing.
                if (value != m_oVisibleRowNumbers)
                {
                    m_oVisibleRowNumbers = value;
                    NotifyPropertyChanged("VisibleRowNumbers");
                }
            }
        }
        /// <summary>
        /// 新デザインかどうかを設定／取得します。
        /// </summary>
        public bool IsMLV5Layout
        {
            get
            {
                return m_bIsMLV5Layout;
            }
            set
            {
                // Create derives this value from the open file, the app and the design settings
                // rather than taking it as an argument.
                if (value != m_bIsMLV5Layout)
                {
                    m_bIsMLV5Layout = value;
                    NotifyPropertyChanged("IsMLV5Layout");
                }
            }
        }
        /// <summary>
        /// グループフィルターが有効かどうかを設定／取得します。
        /// </summary>
        public bool IsEnableGroupFilter
        {
            get
            {
                return m_bIsEnableGroupFilter;
            }
            set
            {
                if (value != m_bIsEnableGroupFilter)
                {
                    m_bIsEnableGroupFilter = value;
                    NotifyPropertyChanged("IsEnableGroupFilter");
                }
            }
        }
        /// <summary>
        /// サーバーに接続できないかどうかを設定／取得します。
        /// </summary>
        public bool IsCannotConnectToServer
        {
            get
            {
                return m_bIsCannotConnectToServer;
            }
            set
            {
                // Create sets this only for a trial edition whose default destination is the cloud
                // printer.
                if (value != m_bIsCannotConnectToServer)
                {
                    m_bIsCannotConnectToServer = value;
                    NotifyPropertyChanged("IsCannotConnectToServer");
                }
            }
        }
        /// <summary>
        /// デザイン情報を設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.DesignSettings DesignSettings
        {
            get
            {
                return m_oDesignSettings;
            }
            set
            {
                // Create assigns this through the setter, so a non-null design raises
                // DesignSettings on the new instance.
                if (value != m_oDesignSettings)
                {
                    m_oDesignSettings = value;
                    NotifyPropertyChanged("DesignSettings");
                }
            }
        }

        #endregion プロパティー定義
        #region メソッド定義

        /// <summary>
        /// このインスタンスのクローンを生成します。
        /// </summary>
        /// <returns>オブジェクト</returns>
        public override object Clone()
        {
            // The new instance starts with its field defaults, including its own empty row list,
            // and each field is then overwritten below.
            PrintLayoutParam oCloned = new PrintLayoutParam();

            // All fields are copied directly, so the clone raises no PropertyChanged while it is
            // filled. m_oDesignSettings is shared by reference with the source instance.
            oCloned.m_bCanPrinter = this.m_bCanPrinter;
            oCloned.m_oDesignSettings = this.m_oDesignSettings;
            oCloned.m_sPrinterName = this.m_sPrinterName;
            oCloned.m_ePrintDataType = this.m_ePrintDataType;
            oCloned.m_ePrintDataUnit = this.m_ePrintDataUnit;
            oCloned.m_sPageRange = this.m_sPageRange;
            oCloned.m_sRowRange = this.m_sRowRange;
            oCloned.m_bIsOutputFile = this.m_bIsOutputFile;
            oCloned.m_sOutputFilePath = this.m_sOutputFilePath;

            oCloned.m_bIsFiltered = this.m_bIsFiltered;
            oCloned.m_bIsTrial = this.m_bIsTrial;
            oCloned.m_nTotalPageNumber = this.m_nTotalPageNumber;
            oCloned.m_nMaxRow = this.m_nMaxRow;

            oCloned.m_sCloudPrinterName = this.m_sCloudPrinterName;
            oCloned.m_sCloudPrinterDeviceName = this.m_sCloudPrinterDeviceName;
            oCloned.m_nCloudPrinterDeviceID = this.m_nCloudPrinterDeviceID;

            oCloned.m_ePrintDestination = this.m_ePrintDestination;

            oCloned.m_sCloudPrinterGroupFilter = this.m_sCloudPrinterGroupFilter;
            oCloned.m_sCloudPrinterGroupName = this.m_sCloudPrinterGroupName;
            oCloned.m_sCloudPrinterGroupID = this.m_sCloudPrinterGroupID;

            oCloned.m_bIsMLV5Layout = this.m_bIsMLV5Layout;
            oCloned.m_bIsEnableGroupFilter = this.m_bIsEnableGroupFilter;
            oCloned.m_bIsCannotConnectToServer = this.m_bIsCannotConnectToServer;

            // The rows are copied one by one into a new list, so later edits to either list leave
            // the other untouched.
            if (m_oVisibleRowNumbers != null)
            {
                oCloned.m_oVisibleRowNumbers = new System.Collections.Generic.List<int>();
                foreach (int nRowNumber in m_oVisibleRowNumbers)
                {
                    oCloned.m_oVisibleRowNumbers.Add(nRowNumber);
                }
            }
            else
            {
                // Without this line a null source list would turn into the empty list the clone's
                // field initializer created.
                oCloned.m_oVisibleRowNumbers = null;
            }

            return oCloned;
        }

        #endregion メソッド定義
        #region クラスメソッド

        /// <summary>
        /// ラベルレイアウト印刷かどうかを管理するクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="bCanPrinter">PCで印刷可能かどうか (true:印刷可能, false: 印刷不可)</param>
        /// <param name="sDefaultPrinter">デフォルトプリンター名</param>
        /// <param name="oPrintSettings">印刷設定</param>
        /// <param name="nTotalPageNumber">ページ総数（印刷中でなければ、ページ総数をマイナスに設定する）</param>
        /// <param name="nMaxRow">総行数</param>
        /// <param name="oVisibleRowNumbers">印刷対象の行インデックス番号リスト</param>
        /// <param name="oDesignSettings">デザイン情報</param>
        /// <param name="sCloudPrinterName">クラウドプリンター名</param>
        /// <param name="sCloudPrinterDeviceName">クラウドプリンター機器名</param>
        /// <param name="nCloudPrinterDeviceID">クラウドプリンター機器ID</param>
        /// <param name="eDefaultPrintDestination">デフォルトの印刷方法</param>
        /// <param name="sCloudPrinterGroupName">クラウドプリンター機器 グループ名</param>
        /// <param name="sCloudPrinterGroupID">クラウドプリンター機器 グループID</param>
        /// <returns>ラベルレイアウト印刷かどうかを管理するクラスのインスタンス</returns>
        public static PrintLayoutParam Create(bool bCanPrinter,
                                              string sDefaultPrinter,
                                              TELRIVIA.MLV5.Common.Input.Data.PrintSettings oPrintSettings,
                                              int nTotalPageNumber,
                                              int nMaxRow,
                                              System.Collections.Generic.List<int> oVisibleRowNumbers,
                                              TELRIVIA.MLV5.Common.Design.Data.DesignSettings oDesignSettings,
                                              string sCloudPrinterName,
                                              string sCloudPrinterDeviceName,
                                              int nCloudPrinterDeviceID,
                                              TELRIVIA.MLV5.Common.App.EnumPrintDestination eDefaultPrintDestination,
                                              string sCloudPrinterGroupName,
                                              string sCloudPrinterGroupID)
        {
            // Every value below is written to a fresh instance, and the caller receives it fully
            // filled in.
            PrintLayoutParam oParam = new PrintLayoutParam();

            oParam.m_bCanPrinter = bCanPrinter;

            // oPrintSettings is dereferenced here, so a null argument throws a
            // NullReferenceException before anything else is set.
            oParam.m_ePrintDataType = oPrintSettings.PrintDataType;
            oParam.m_ePrintDataUnit = oPrintSettings.PrintDataUnit;
            // The range strings are not taken from the print settings; PageRange always starts
            // empty and RowRange stays empty unless the selection below fills it.
            oParam.m_sPageRange = string.Empty;
            oParam.m_sRowRange = string.Empty;
            oParam.m_bIsOutputFile = false;
            oParam.m_sOutputFilePath = string.Empty;

            // Both flags are read once here; the filter state is read again below to choose the
            // print range.
            oParam.m_bIsFiltered = TELRIVIA.MLV5.MLPrint.Manager.Input.IsFiltered;
            oParam.m_bIsTrial = TELRIVIA.MLV5.MLPrint.Manager.App.IsTrialEdition;

            // デザイン情報を設定
            oParam.DesignSettings = oDesignSettings;
            // デフォルトプリンターを設定
            oParam.PrinterName = sDefaultPrinter;

            // クラウドプリンター名を設定
            oParam.CloudPrinterName = sCloudPrinterName;
            // クラウドプリンター機器名を設定
            oParam.CloudPrinterDeviceName = sCloudPrinterDeviceName;
            // クラウドプリンター機器IDを設定
            oParam.CloudPrinterDeviceID = nCloudPrinterDeviceID;
            // Unlike the cloud values around it, this goes to the field directly, so no
            // PrintDestination event is raised.
            oParam.m_ePrintDestination = eDefaultPrintDestination;

            // クラウドプリンター機器 グループIDを設定
            oParam.CloudPrinterGroupID = sCloudPrinterGroupID;
            // クラウドプリンター機器 グループフィルターを設定
            oParam.CloudPrinterGroupFilter = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;
            // クラウドプリンター機器 グループ名を設定
            oParam.CloudPrinterGroupName = sCloudPrinterGroupName;

            // True when any one of three tests holds. Example: a file that is not MLV5 layout,
            // cloud printers available, and a design whose device type is not ColorPrinter gives
            // false; flipping any single test gives true. A null oDesignSettings only drops the
            // third test, and the file manager's MLFile must not be null here.
            oParam.m_bIsMLV5Layout = (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.IsMLV5Layout() == true || TELRIVIA.MLV5.MLPrint.Manager.App.IsAvailableCloudPrinter == false || (oDesignSettings != null && oDesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.ColorPrinter));
            // Example: a trial edition whose default destination is CloudPrinter gives true; the
            // same edition with any other destination, or any non-trial edition, gives false.
            oParam.m_bIsCannotConnectToServer = (TELRIVIA.MLV5.MLPrint.Manager.App.IsTrialEdition == true && eDefaultPrintDestination == TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter);


            // With a filter active and an empty selection, the unit is forced to All. Without a
            // filter, an empty selection keeps the unit from the print settings. Any selected rows
            // switch the unit to RowRange and fill the row range.
            if (TELRIVIA.MLV5.MLPrint.Manager.Input.IsFiltered == true)
            {
                // The same GetSelectedRowNumbers(false, false) query is made in both branches; a
                // null result is treated like an empty one.
                System.Collections.Generic.List<int> oRowNumbers = TELRIVIA.MLV5.MLPrint.Manager.Input.GetSelectedRowNumbers(false, false);
                if (oRowNumbers != null && oRowNumbers.Count > 0)
                {
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.RowRange;
                    // The selected row numbers go to LibString.GetPageString as an array, and its
                    // string becomes RowRange. Example: with three rows selected, the unit becomes
                    // RowRange even if the print settings held PageRange or All.
                    oParam.m_sRowRange = LibString.GetPageString(oRowNumbers.ToArray());
                }
                else
                {
                    // Example: a filter is set and nothing is selected, so a PageRange unit from
                    // the print settings is replaced by All.
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.All;
                }
            }
            else
            {
                // Without a filter, an empty or null selection leaves the unit copied from the
                // print settings in place and RowRange empty.
                System.Collections.Generic.List<int> oRowNumbers = TELRIVIA.MLV5.MLPrint.Manager.Input.GetSelectedRowNumbers(false, false);
                if (oRowNumbers != null && oRowNumbers.Count > 0)
                {
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.RowRange;
                    oParam.m_sRowRange = LibString.GetPageString(oRowNumbers.ToArray());
                }
            }

            // The page total and row count are taken exactly as the caller passes them, with no
            // checks.
            oParam.m_nTotalPageNumber = nTotalPageNumber;
            oParam.m_nMaxRow = nMaxRow;
            // The caller's list object itself is stored, so later changes the caller makes show
            // through here; Clone is the way to get an independent copy, and a null list stays
            // null.
            oParam.m_oVisibleRowNumbers = oVisibleRowNumbers;	// 常に、最新の印刷対象の行インデックス番号リストでないとならないので、生成しない。

            return oParam;
        }

        #endregion クラスメソッド
    }
}
