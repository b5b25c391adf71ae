/*
 * Carries the values behind printer selection: a local printer name, cloud printer name, device
 * name, device ID and group values, the print destination, lists of local and cloud printer items,
 * a DesignSettings value and two flags. Each property setter calls NotifyPropertyChanged only when
 * the value differs. Create and CreatePrinterDriver fill the same identity values through the
 * setters but build different lists: Create fills both a local and a cloud list, while
 * CreatePrinterDriver builds only a driver list and leaves the cloud list null. Clone copies the
 * plain fields directly and clones each list that is present.
 */
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// プリンター選択ダイアログで使う情報を持つクラス.
    /// </summary>
    public class SelectPrinterParam : MLDataBase
    {
        #region 非表示メンバ変数

        /// <summary>
        /// プリンター名.
        /// </summary>
        private string m_sPrinterName = string.Empty;

        /// <summary>
        /// クラウドプリンター名.
        /// </summary>
        private string m_sCloudPrinterName = string.Empty;

        /// <summary>
        /// クラウドプリンターのモデル名.
        /// </summary>
        private string m_sCloudPrinterDeviceName = string.Empty;

        /// <summary>
        /// クラウドプリンターのデバイスID.
        /// </summary>
        private int m_sCloudPrinterDeviceID;

        /// <summary>
        /// 発行先.
        /// </summary>
        private EnumPrintDestination m_ePrintDestination;

        /// <summary>
        /// クラウドプリンターのグループID.
        /// </summary>
        private string m_sCloudPrinterGroupID = string.Empty;

        /// <summary>
        /// グループ特定設定.
        /// </summary>
        private string m_sCloudPrinterGroupFilter = string.Empty;

        /// <summary>
        /// クラウドプリンターのグループ名.
        /// </summary>
        private string m_sCloudPrinterGroupName = string.Empty;
        /// <summary>
        /// プリンタードライバー一覧
        /// </summary>
        private ArrayOfPrinterItem m_oPrinterItems;

        /// <summary>
        /// クラウドプリンタ選択リスト.
        /// </summary>
        private ArrayOfCloudPrinterItem m_oCloudPrinterItems;

        /// <summary>
        /// クラウドプリント機能を無効にするフラグ.
        /// </summary>
        private bool m_bIsDisableCloudPrint;

        /// <summary>
        /// グループ絞込み機能を有効にするフラグ
        /// </summary>
        private bool m_bIsEnableGroupFilter;
        /// <summary>
        /// 帳票ファイルの設定情報
        /// </summary>
        private DesignSettings m_oDesignSettings;
        #endregion

        #region プロパティ

        /// <summary>
        /// プリンター名.
        /// </summary>
        public string PrinterName
        {
            get { return m_sPrinterName; }
            set
            {
                // String comparison is by content, so setting the same name again raises no
                // notification.
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }

        /// <summary>
        /// クラウドプリンター名.
        /// </summary>
        public string CloudPrinterName
        {
            get { return m_sCloudPrinterName; }
            set
            {
                // Each cloud identity value is stored on its own; setting one leaves the others
                // and CloudPrinterItems unchanged.
                if (value != m_sCloudPrinterName)
                {
                    m_sCloudPrinterName = value;
                    NotifyPropertyChanged("CloudPrinterName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンターのモデル名.
        /// </summary>
        public string CloudPrinterDeviceName
        {
            get { return m_sCloudPrinterDeviceName; }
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
        /// クラウドプリンターのデバイスID.
        /// </summary>
        public int CloudPrinterDeviceID
        {
            // Unlike the device ID in PrintSortParam, which starts at -1, this field starts at 0
            // until a factory or setter assigns it.
            get { return m_sCloudPrinterDeviceID; }
            set
            {
                if (value != m_sCloudPrinterDeviceID)
                {
                    m_sCloudPrinterDeviceID = value;
                    NotifyPropertyChanged("CloudPrinterDeviceID");
                }
            }
        }
        /// <summary>
        /// 発行先.
        /// </summary>
        public EnumPrintDestination PrintDestination
        {
            get { return m_ePrintDestination; }
            set
            {
                // Both factories assign the destination through this setter, so it notifies
                // whenever the argument differs from the enum's default value.
                if (value != m_ePrintDestination)
                {
                    m_ePrintDestination = value;
                    NotifyPropertyChanged("PrintDestination");
                }
            }
        }

        /// <summary>
        /// クラウドプリンターのグループID.
        /// </summary>
        public string CloudPrinterGroupID
        {
            get { return m_sCloudPrinterGroupID; }
            set
            {
                // Both factories assign the group ID from their last parameter, which comes after
                // the filter and name parameters.
                if (value != m_sCloudPrinterGroupID)
                {
                    m_sCloudPrinterGroupID = value;
                    NotifyPropertyChanged("CloudPrinterGroupID");
                }
            }
        }

        /// <summary>
        /// グループ特定設定.
        /// </summary>
        public string CloudPrinterGroupFilter
        {
            get { return m_sCloudPrinterGroupFilter; }
            set
            {
                if (value != m_sCloudPrinterGroupFilter)
                {
                    m_sCloudPrinterGroupFilter = value;
                    NotifyPropertyChanged("CloudPrinterGroupFilter");
                }
            }
        }

        /// <summary>
        /// クラウドプリンターのグループ名.
        /// </summary>
        public string CloudPrinterGroupName
        {
            get { return m_sCloudPrinterGroupName; }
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
        /// プリンタドライバー一覧.
        /// </summary>
        public ArrayOfPrinterItem PrinterItems
        {
            // Create fills this from ArrayOfPrinterItem.Create and CreatePrinterDriver from
            // ArrayOfPrinterItem.CreatePrinterDriver; a default-constructed instance leaves it
            // null.
            get { return m_oPrinterItems; }
            set
            {
                // Lists are compared by reference: replacing a list with another instance notifies
                // even if the items match, and this setter reports no changes made inside the
                // list.
                if (value != m_oPrinterItems)
                {
                    m_oPrinterItems = value;
                    NotifyPropertyChanged("PrinterItems");
                }
            }
        }

        /// <summary>
        /// クラウドプリンタ選択リスト.
        /// </summary>
        public ArrayOfCloudPrinterItem CloudPrinterItems
        {
            get { return m_oCloudPrinterItems; }
            set
            {
                // Stays null for instances built by CreatePrinterDriver or the default
                // constructor, which is why Clone checks it for null.
                if (value != m_oCloudPrinterItems)
                {
                    m_oCloudPrinterItems = value;
                    NotifyPropertyChanged("CloudPrinterItems");
                }
            }
        }

        /// <summary>
        /// クラウドプリント機能を無効にするフラグ.
        /// </summary>
        public bool IsDisableCloudPrint
        {
            get { return m_bIsDisableCloudPrint; }
            set
            {
                // Only Create sets this flag, directly from its argument; CreatePrinterDriver
                // leaves it false.
                if (value != m_bIsDisableCloudPrint)
                {
                    m_bIsDisableCloudPrint = value;
                    NotifyPropertyChanged("IsDisableCloudPrint");
                }
            }
        }

        /// <summary>
        /// グループ絞込み機能を有効にするフラグ
        /// </summary>
        public bool IsEnableGroupFilter
        {
            get { return m_bIsEnableGroupFilter; }
            set
            {
                // Neither factory sets this flag, so it is false unless assigned later; Clone
                // carries it over.
                if (value != m_bIsEnableGroupFilter)
                {
                    m_bIsEnableGroupFilter = value;
                    NotifyPropertyChanged("IsEnableGroupFilter");
                }
            }
        }
        /// <summary>
        /// メディア情報.
        /// </summary>
        public DesignSettings DesignSettings
        {
            get { return m_oDesignSettings; }
            set
            {
                // Compared with != and stored as given; both factories write their oDesignSettings
                // argument into the field without going through this setter.
                if (value != m_oDesignSettings)
                {
                    m_oDesignSettings = value;
                    NotifyPropertyChanged("DesignSettings");
                }
            }
        }
        #endregion

        #region public メソッド

        /// <summary>
        /// クローン.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Fields are copied directly, so no notifications are raised. DesignSettings is passed
            // through as the same reference.
            SelectPrinterParam oSelectPrinterParam = new SelectPrinterParam();
            // Each plain field is copied one by one, so a field added to the class is left at its
            // default in the clone unless it is also copied here.
            oSelectPrinterParam.m_sPrinterName = m_sPrinterName;
            oSelectPrinterParam.m_sCloudPrinterName = m_sCloudPrinterName;
            oSelectPrinterParam.m_sCloudPrinterDeviceName = m_sCloudPrinterDeviceName;
            oSelectPrinterParam.m_sCloudPrinterDeviceID = m_sCloudPrinterDeviceID;
            oSelectPrinterParam.m_ePrintDestination = m_ePrintDestination;
            oSelectPrinterParam.m_sCloudPrinterGroupID = m_sCloudPrinterGroupID;
            oSelectPrinterParam.m_sCloudPrinterGroupFilter = m_sCloudPrinterGroupFilter;
            oSelectPrinterParam.m_sCloudPrinterGroupName = m_sCloudPrinterGroupName;
            oSelectPrinterParam.m_bIsDisableCloudPrint = m_bIsDisableCloudPrint;
            oSelectPrinterParam.m_bIsEnableGroupFilter = m_bIsEnableGroupFilter;
            oSelectPrinterParam.m_oDesignSettings = m_oDesignSettings;

            // A null list stays null in the clone; a list that is present is replaced by the
            // result of its own Clone instead of the same reference.
            if (PrinterItems != null){
                // The as cast yields null rather than throwing if Clone returns some other type.
                oSelectPrinterParam.m_oPrinterItems = PrinterItems.Clone() as ArrayOfPrinterItem;
            }
            if (CloudPrinterItems != null){
                oSelectPrinterParam.m_oCloudPrinterItems = CloudPrinterItems.Clone() as ArrayOfCloudPrinterItem;
            }
            return oSelectPrinterParam;

        }

        /// <summary>
        /// 新規プリンター選択リストを作ります.
        /// </summary>
        /// <param name="sDefaultPrinter"></param>
        /// <param name="oDesignSettings"></param>
        /// <returns></returns>
        public static SelectPrinterParam Create(string sDefaultPrinter, DesignSettings oDesignSettings, string sCloudPrinterName, string sCloudPrinterDeviceName,
                                                int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination, string sCloudPrinterGroupFilter, string sCloudPrinterGroupName, string sCloudPrinterGroupId,
                                                bool bIsDisableCloudPrint)
        {
            // Object-initializer members run in the order written: the eight public properties go
            // through their setters and may notify, then the two lists, DesignSettings and
            // IsDisableCloudPrint are written straight to fields. The group parameters arrive as
            // filter, name and then ID last, unlike the property order, so callers must pass them
            // in that order.
            return new SelectPrinterParam()
            {
                PrinterName = sDefaultPrinter,
                CloudPrinterName = sCloudPrinterName,
                CloudPrinterDeviceName = sCloudPrinterDeviceName,
                CloudPrinterDeviceID = nCloudPrinterDeviceID,
                PrintDestination = ePrintDestination,
                CloudPrinterGroupID = sCloudPrinterGroupId,
                CloudPrinterGroupFilter = sCloudPrinterGroupFilter,
                CloudPrinterGroupName = sCloudPrinterGroupName,

                m_oPrinterItems = ArrayOfPrinterItem.Create(),
                m_oCloudPrinterItems = ArrayOfCloudPrinterItem.Create(false),
                m_oDesignSettings = oDesignSettings,
                m_bIsDisableCloudPrint = bIsDisableCloudPrint,
            };
        }

        /// <summary>
        /// 新規プリンター選択リストを作ります.
        /// </summary>
        /// <param name="sDefaultPrinter"></param>
        /// <param name="oDesignSettings"></param>
        /// <returns></returns>
        public static SelectPrinterParam CreatePrinterDriver(string sDefaultPrinter, DesignSettings oDesignSettings, string sCloudPrinterName, string sCloudPrinterDeviceName,
                                                int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination, string sCloudPrinterGroupFilter, string sCloudPrinterGroupName, string sCloudPrinterGroupID)
        {
            // Sets the same identity values as Create, but the local list comes from
            // ArrayOfPrinterItem.CreatePrinterDriver, no cloud list is built, and
            // IsDisableCloudPrint keeps its false default; the group ID is again the last
            // argument.
            return new SelectPrinterParam()
            {
                PrinterName = sDefaultPrinter,
                CloudPrinterName = sCloudPrinterName,
                CloudPrinterDeviceName = sCloudPrinterDeviceName,
                CloudPrinterDeviceID = nCloudPrinterDeviceID,
                PrintDestination = ePrintDestination,
                CloudPrinterGroupID = sCloudPrinterGroupID,
                CloudPrinterGroupFilter = sCloudPrinterGroupFilter,
                CloudPrinterGroupName = sCloudPrinterGroupName,

                m_oPrinterItems = ArrayOfPrinterItem.CreatePrinterDriver(),
                m_oDesignSettings = oDesignSettings
            };
        }
        #endregion
    }
}
