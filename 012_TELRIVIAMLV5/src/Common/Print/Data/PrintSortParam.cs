/*
 * Collects the state a print run needs as properties: local and cloud printer identity,
 * destination, layout and model names, paper and sensor text, and several flags. Each setter calls
 * NotifyPropertyChanged only when the value actually changes. Create is the usual way to build
 * one: it asks Manager.File for stored settings for the file and layout path, and for most printer
 * values it uses those settings when they exist and the MLFile's own values otherwise. It also
 * builds the paper and sensor text and chooses between a local-printer and a cloud-printer model
 * name. Clone copies field by field without raising notifications.
 */
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// 印刷出力ダイアログで使うPrintSortParamクラス.
    /// </summary>
    public class PrintSortParam : MLDataBase
    {
        #region 非表示メンバ変数

        /// <summary>
        /// プリンタ名.
        /// </summary>
        private string m_sPrinterName = string.Empty;

        /// <summary>
        /// ファイル出力フラグ.
        /// </summary>
        private bool m_bIsOutputFile;

        /// <summary>
        /// スキップフラグ.
        /// </summary>
        private bool m_bIsSkip;

        /// <summary>
        /// クラウドプリンタ名.
        /// </summary>
        private string m_sCloudPrinterName = string.Empty;

        /// <summary>
        /// クラウドプリンタのモデル名.
        /// </summary>
        private string m_sCloudPrinterDeviceName = string.Empty;

        /// <summary>
        /// クラウドプリンタのデバイスID.
        /// </summary>
        private int m_nCloudPrinterDeviceID = -1;

        /// <summary>
        /// 発行先.
        /// </summary>
        private EnumPrintDestination m_ePrintDestination;

        /// <summary>
        /// クラウドプリンタグループID.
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
        /// 現在のレイアウト名.
        /// </summary>
        private string m_sCurrentLayoutName = string.Empty;

        /// <summary>
        /// 現在のプリンタモデル名.
        /// </summary>
        private string m_sCurrentModelName = string.Empty;

        /// <summary>
        /// 現在のセンサ種別.
        /// </summary>
        private string m_sCurrentPaperSensorSize = string.Empty;

        /// <summary>
        /// 現在のクラウドプリンタモデル名.
        /// </summary>
        private string m_sCurrentCloudModelName = string.Empty;

        /// <summary>
        /// 試用版フラグ.
        /// </summary>
        private bool m_bIsTrial;

        /// <summary>
        /// スキップ可能フラグ.
        /// </summary>
        private bool m_bCanSkip;

        /// <summary>
        /// MLV5倉庫向けのレイアウトフラグ
        /// </summary>
        private bool m_bIsMLV5Layout;

        /// <summary>
        /// グループ絞込み機能を有効にするフラグ
        /// </summary>
        private bool m_bIsEnableGroupFilter;

        /// <summary>
        /// 自動印刷フラグ.
        /// </summary>
        private bool m_bIsAutoPrint;
        /// <summary>
        /// クラウド仕様での試印刷印刷でサーバーに接続できない時、trueにする。
        /// </summary>
        private bool m_bIsCannotConnectToServer = false;
        /// <summary>
        /// 印刷先未設定フラグの時、trueにする。
        /// </summary>
        private bool m_bIsNotSetPrintDestination = false;
        /// <summary>
        /// 帳票ファイルの設定情報
        /// </summary>
        private DesignSettings m_oDesignSettings;
        #endregion
        #region プロパティ

        /// <summary>
        /// プリンタ名.
        /// </summary>
        public string PrinterName
        {
            get { return m_sPrinterName; }
            set
            {
                // Setters in this class compare with != before storing, so assigning the current
                // value does nothing and raises no notification; for strings this compares
                // contents, not references.
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }

        /// <summary>
        /// ファイル出力フラグ.
        /// </summary>
        public bool IsOutputFile
        {
            // Create sets this to false directly, and nothing else in this class changes it.
            get { return m_bIsOutputFile; }
            set
            {
                if (value != m_bIsOutputFile)
                {
                    m_bIsOutputFile = value;
                    NotifyPropertyChanged("IsOutputFile");
                }
            }
        }

        /// <summary>
        /// スキップフラグ.
        /// </summary>
        public bool IsSkip
        {
            // Create also forces this to false, while CanSkip comes from the bCanSkip argument, so
            // CanSkip may be true while IsSkip starts false.
            get { return m_bIsSkip; }
            set
            {
                if (value != m_bIsSkip)
                {
                    m_bIsSkip = value;
                    NotifyPropertyChanged("IsSkip");
                }
            }
        }

        /// <summary>
        /// クラウドプリンタ名.
        /// </summary>
        public string CloudPrinterName
        {
            get { return m_sCloudPrinterName; }
            set
            {
                if (value != m_sCloudPrinterName)
                {
                    m_sCloudPrinterName = value;
                    NotifyPropertyChanged("CloudPrinterName");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタのモデル名.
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
        /// クラウドプリンタのデバイスID.
        /// </summary>
        public int CloudPrinterDeviceID
        {
            // The field starts at -1, and Create always overwrites it from the stored settings or
            // the MLFile.
            get { return m_nCloudPrinterDeviceID; }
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
        /// 発行先.
        /// </summary>
        public EnumPrintDestination PrintDestination
        {
            get { return m_ePrintDestination; }
            set
            {
                // Create writes m_ePrintDestination directly, so this setter's notification does
                // not fire during Create.
                if (value != m_ePrintDestination)
                {
                    m_ePrintDestination = value;
                    NotifyPropertyChanged("PrintDestination");
                }
            }
        }
        /// <summary>
        /// クラウドプリンタグループID.
        /// </summary>
        public string CloudPrinterGroupID
        {
            get { return m_sCloudPrinterGroupID; }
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
        /// 現在のレイアウト名.
        /// </summary>
        public string CurrentLayoutName
        {
            // Create stores only the file-name part of the layout path here.
            get { return m_sCurrentLayoutName; }
            set
            {
                if (value != m_sCurrentLayoutName)
                {
                    m_sCurrentLayoutName = value;
                    NotifyPropertyChanged("CurrentLayoutName");
                }
            }
        }

        /// <summary>
        /// 現在のプリンタモデル名.
        /// </summary>
        public string CurrentModelName
        {
            // Holds either the design's PrinterModel for TelriviaPrinter devices or a printer
            // name, and is empty when Create takes the cloud path.
            get { return m_sCurrentModelName; }
            set
            {
                if (value != m_sCurrentModelName)
                {
                    m_sCurrentModelName = value;
                    NotifyPropertyChanged("CurrentModelName");
                }
            }
        }

        /// <summary>
        /// 現在のセンサー種別.
        /// </summary>
        public string CurrentPaperSensorSize
        {
            get { return m_sCurrentPaperSensorSize; }
            set
            {
                // Create sets this field directly to a text built from the sheet height and width
                // and, for TelriviaPrinter devices, the sensor type.
                if(m_sCurrentPaperSensorSize !=value)
                {
                    m_sCurrentPaperSensorSize = value;
                    NotifyPropertyChanged("CurrentPaperSensorSize");
                }
            }
        }
        /// <summary>
        /// 現在のクラウドプリンタモデル名.
        /// </summary>
        public string CurrentCloudModelName
        {
            // Create leaves this empty on the local-printer path and leaves CurrentModelName empty
            // on the cloud path, so at most one of the two is non-empty after Create.
            get { return m_sCurrentCloudModelName; }
            set
            {
                if (value != m_sCurrentCloudModelName)
                {
                    m_sCurrentCloudModelName = value;
                    NotifyPropertyChanged("CurrentCloudModelName");
                }
            }
        }

        /// <summary>
        /// 試用版フラグ.
        /// </summary>
        public bool IsTrial
        {
            get { return m_bIsTrial; }
            set
            {
                if (value != m_bIsTrial)
                {
                    m_bIsTrial = value;
                    NotifyPropertyChanged("IsTrial");
                }
            }
        }

        /// <summary>
        /// スキップ可能フラグ.
        /// </summary>
        public bool CanSkip
        {
            get { return m_bCanSkip; }
            set
            {
                if (value != m_bCanSkip)
                {
                    m_bCanSkip = value;
                    NotifyPropertyChanged("CanSkip");
                }
            }
        }

        /// <summary>
        /// MLV5倉庫向けのレイアウトフラグ
        /// </summary>
        public bool IsMLV5Layout
        {
            // Create sets this from three conditions; when true, it forces the local-printer path
            // even if the file's destination is CloudPrinter.
            get { return m_bIsMLV5Layout; }
            set
            {
                if (value != m_bIsMLV5Layout)
                {
                    m_bIsMLV5Layout = value;
                    NotifyPropertyChanged("IsMLV5Layout");
                }
            }
        }

        /// <summary>
        /// グループ絞込み機能を有効にするフラグ
        /// </summary>
        public bool IsEnableGroupFilter
        {
            // Create never sets this flag, so an instance from Create starts with it false; Clone
            // carries it over.
            get { return m_bIsEnableGroupFilter; }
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
        /// 自動印刷フラグ.
        /// </summary>
        public bool IsAutoPrint
        {
            // Create copies the bAutoPrint argument here.
            get { return m_bIsAutoPrint; }
            set
            {
                if (value != m_bIsAutoPrint)
                {
                    m_bIsAutoPrint = value;
                    NotifyPropertyChanged("IsAutoPrint");
                }
            }
        }
        /// <summary>
        /// クラウド仕様での試印刷印刷でサーバーに接続できない時、trueにする。
        /// </summary>
        public bool IsCannotConnectToServer
        {
            // Create sets this only from the trial flag and the effective destination; nothing in
            // this class derives it from a connection attempt.
            get { return m_bIsCannotConnectToServer; }
            set
            {
                if (value != m_bIsCannotConnectToServer)
                {
                    m_bIsCannotConnectToServer = value;
                    NotifyPropertyChanged("IsCannotConnectToServer");
                }
            }
        }
        /// <summary>
        /// 印刷先未設定フラグの時、trueにする。
        /// </summary>
        public bool IsNotSetPrintDestination
        {
            // Create copies the bNotSetPrintDestination argument here without checking it against
            // the destination.
            get { return m_bIsNotSetPrintDestination; }
            set
            {
                if (value != m_bIsNotSetPrintDestination)
                {
                    m_bIsNotSetPrintDestination = value;
                    NotifyPropertyChanged("IsNotSetPrintDestination");
                }
            }
        }
        /// <summary>
        /// メディア情報.
        /// </summary>
        public DesignSettings DesignSettings
        {
            // Compared with != and then stored as given; Create passes the MLFile's own
            // DesignSettings here.
            get { return m_oDesignSettings; }
            set
            {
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
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone copies fields directly, so it raises no PropertyChanged. DesignSettings is
            // shared with the original and not deep-copied.
            return new PrintSortParam()
            {
                m_sPrinterName = m_sPrinterName,
                m_bIsOutputFile = m_bIsOutputFile,
                m_bIsSkip = m_bIsSkip,
                m_sCurrentLayoutName = m_sCurrentLayoutName,
                m_sCurrentModelName = m_sCurrentModelName,
                m_sCurrentPaperSensorSize = m_sCurrentPaperSensorSize,
                m_sCurrentCloudModelName = m_sCurrentCloudModelName,
                m_bIsTrial = m_bIsTrial,
                m_bCanSkip = m_bCanSkip,
                m_sCloudPrinterName = m_sCloudPrinterName,
                m_ePrintDestination = m_ePrintDestination,
                m_sCloudPrinterGroupID = m_sCloudPrinterGroupID,
                m_sCloudPrinterGroupFilter = m_sCloudPrinterGroupFilter,
                m_sCloudPrinterGroupName = m_sCloudPrinterGroupName,
                m_bIsMLV5Layout = m_bIsMLV5Layout,
                m_bIsAutoPrint = m_bIsAutoPrint,
                m_bIsCannotConnectToServer = m_bIsCannotConnectToServer,
                m_bIsNotSetPrintDestination = m_bIsNotSetPrintDestination,
                m_nCloudPrinterDeviceID = m_nCloudPrinterDeviceID,
                m_bIsEnableGroupFilter = m_bIsEnableGroupFilter,
                m_oDesignSettings = m_oDesignSettings
            };
        }

        /// <summary>
        /// 作成
        /// </summary>
        /// <param name="sLayoutPath"></param>
        /// <param name="oMLFile"></param>
        /// <param name="bCanSkip"></param>
        /// <param name="ePrintDestination"></param>
        /// <param name="bAutoPrint"></param>
        /// <param name="bNotSetPrintDestination"></param>
        /// <returns></returns>
        public static PrintSortParam Create(string sLayoutPath, MLV5.Common.File.Data.MLFile oMLFile, bool bCanSkip, EnumPrintDestination ePrintDestination, bool bAutoPrint, bool bNotSetPrintDestination)
        {
            // oMLFileSettings may be null; every later (oMLFileSettings != null) ? ... : ... then
            // falls back to the MLFile's own value or, for the destination, to the
            // ePrintDestination argument.
            File.Data.MLFileSettings oMLFileSettings;
            bool bExistsFileSettings;
            // The stored settings are looked up before any field is filled, because nearly every
            // printer value below depends on whether a result came back.
            oMLFileSettings = Manager.File.GetMLFileSettings(oMLFile, sLayoutPath, out bExistsFileSettings);
            PrintSortParam oPrintSortParam = new PrintSortParam();
            // Fields are written directly here, so these assignments raise no notifications; false
            // is also the field default.
            oPrintSortParam.m_bIsOutputFile = false;
            oPrintSortParam.m_bIsSkip = false;
            // Only the last path segment is kept, so a layout path such as dir\sub\Label1 gives
            // Label1.
            oPrintSortParam.m_sCurrentLayoutName = System.IO.Path.GetFileName(sLayoutPath);

            string sPaperSensorSize;
            // TelriviaPrinter devices also show the sensor type: the resource format receives
            // height, width and the sensor type's display string, in that order.
            if (oMLFile.DesignSettings.DeviceType == Design.EnumDeviceType.TelriviaPrinter)
            {
                sPaperSensorSize = string.Format(MLV5.Common.Windows.StringResource.StatusBar.PaperSensorSizeContent,
                                                                oMLFile.DesignSettings.SheetSettings.SheetHeight,
                                                                oMLFile.DesignSettings.SheetSettings.SheetWidth,
                                                                Design.DisplayStringAttributeDesign.GetEnumDisplayString(oMLFile.DesignSettings.SheetSettings.SensorType.GetType(), oMLFile.DesignSettings.SheetSettings.SensorType));
            }
            else
            {
                // Other device types get only height and width, formatted with the paper-size
                // resource instead.
                sPaperSensorSize = string.Format(MLV5.Common.Windows.StringResource.StatusBar.PaperSizeContent,
                               oMLFile.DesignSettings.SheetSettings.SheetHeight,
                               oMLFile.DesignSettings.SheetSettings.SheetWidth);
            }
            oPrintSortParam.m_sCurrentPaperSensorSize = sPaperSensorSize;

            string sCurrentModelName;
            string sCurrentCloudModelName;
            // Any one of three conditions sets this: the file reports an MLV5 layout, cloud
            // printers are unavailable in the app, or the device is a ColorPrinter.
            bool bIsMLV5Layout = oMLFile.IsMLV5Layout() || !Manager.App.IsAvailableCloudPrinter || (oMLFile.DesignSettings.DeviceType == Design.EnumDeviceType.ColorPrinter);
            // The local-printer branch runs when the layout flag is set or the file's own
            // PrintDestination is not CloudPrinter; this check reads oMLFile.PrintDestination,
            // while the destination stored further down prefers the stored settings.
            if (bIsMLV5Layout || (oMLFile.PrintDestination != EnumPrintDestination.CloudPrinter))
            {
                string sPrinterModel;
                // In the MLPresetMaintenance application the stored settings are skipped, and the
                // file's DefaultPrinter is always used.
                if (Manager.App.ApplicationType == EnumApplicationType.MLPresetMaintenance)
                {
                    sPrinterModel = oMLFile.DefaultPrinter;
                }
                else
                {
                    sPrinterModel = (oMLFileSettings != null) ? oMLFileSettings.DefaultPrinter : oMLFile.DefaultPrinter;
                }

                // For TelriviaPrinter devices the model comes from the design's PrinterModel,
                // ignoring the printer chosen above; other devices use that printer name.
                sCurrentModelName = (oMLFile.DesignSettings.DeviceType == Design.EnumDeviceType.TelriviaPrinter) ? oMLFile.DesignSettings.PrinterModel : sPrinterModel;
                // Clearing the cloud model keeps the two model names exclusive: on this path only
                // CurrentModelName can be non-empty.
                sCurrentCloudModelName = string.Empty;                               
            }
            else
            {
                sCurrentModelName = string.Empty;
                // On the cloud path the local model is blank, and the cloud model is the device
                // name from the stored settings or, without them, from the MLFile.
                sCurrentCloudModelName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceName : oMLFile.CloudPrinterDeviceName;
            }
            oPrintSortParam.m_sCurrentModelName = sCurrentModelName;
            oPrintSortParam.m_sCurrentCloudModelName = sCurrentCloudModelName;
            // The application's trial-edition flag is read once here.
            oPrintSortParam.m_bIsTrial = Manager.App.IsTrialEdition;
            oPrintSortParam.m_bCanSkip = bCanSkip;
            // The printer name follows the same MLPresetMaintenance rule as the model lookup
            // above.
            if (Manager.App.ApplicationType == EnumApplicationType.MLPresetMaintenance)
            {
                // Assigned through the setter, unlike the fields above, so NotifyPropertyChanged
                // runs whenever the name differs from the initial empty string.
                oPrintSortParam.PrinterName = oMLFile.DefaultPrinter;
            }
            else
            {
                // Outside MLPresetMaintenance the stored settings win; with no settings, the
                // MLFile's DefaultPrinter is used.
                oPrintSortParam.PrinterName = (oMLFileSettings != null) ? oMLFileSettings.DefaultPrinter : oMLFile.DefaultPrinter;
            }
            
            // Each cloud value in this block comes from the stored settings when they exist and
            // from the MLFile otherwise; most of them go through setters.
            oPrintSortParam.CloudPrinterName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterName : oMLFile.CloudPrinterName;
            oPrintSortParam.CloudPrinterDeviceName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceName : oMLFile.CloudPrinterDeviceName;
            // This replaces the -1 default in every case, so after Create the ID is whatever the
            // settings or the MLFile hold.
            oPrintSortParam.CloudPrinterDeviceID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceID : oMLFile.CloudPrinterDeviceID;
            // Without stored settings the destination comes from the ePrintDestination argument,
            // not from oMLFile.PrintDestination, and it is written to the field directly.
            oPrintSortParam.m_ePrintDestination = (oMLFileSettings != null) ? oMLFileSettings.PrintDestination : ePrintDestination;
            oPrintSortParam.CloudPrinterGroupID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupID : oMLFile.CloudPrinterGroupID;
            oPrintSortParam.CloudPrinterGroupFilter = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupFilter : oMLFile.CloudPrinterGroupFilter;
            oPrintSortParam.CloudPrinterGroupName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupName : oMLFile.CloudPrinterGroupName;
            // Stores the same DesignSettings that supplied the sheet and device data read above.
            oPrintSortParam.DesignSettings = oMLFile.DesignSettings;
            // Stores the same three-way result that chose the model-name branch above.
            oPrintSortParam.m_bIsMLV5Layout = bIsMLV5Layout;
            oPrintSortParam.m_bIsAutoPrint = bAutoPrint;
            // True only for a trial edition whose effective destination is CloudPrinter, with the
            // destination resolved exactly as for m_ePrintDestination; for example, a trial
            // edition with no stored settings and ePrintDestination set to CloudPrinter gives
            // true, while any non-trial edition gives false.
            oPrintSortParam.m_bIsCannotConnectToServer = Manager.App.IsTrialEdition && ((oMLFileSettings != null) ? oMLFileSettings.PrintDestination : ePrintDestination) == EnumPrintDestination.CloudPrinter;
            // Passed through unchanged; after Create, IsOutputFile, IsSkip and IsEnableGroupFilter
            // are all false.
            oPrintSortParam.m_bIsNotSetPrintDestination = bNotSetPrintDestination;
            return oPrintSortParam;
        }
        #endregion
    }
}
