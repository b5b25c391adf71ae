/*
 * Holds the test-print dialog's state as one shared instance that Create builds once and then
 * refreshes for each layout. Create clones the layout and global files and picks the printer and
 * print destination from the file settings or the layout. It then either carries over the printer
 * choice and entered items from a previous parameter set or builds fresh TestPrintItems from the
 * layout's input objects in input order. The dialog binds to these properties, and
 * CreatePageInfoWithValue turns the entered values into page data through the field map built in
 * Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Input.Data;
using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.MLDesign.Print.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class TestPrintParam : MLDataBase
    {
        #region Private 変数

        /// <summary>
        /// Shared instance returned by every Create call; it is created on the first call and
        /// reused afterwards, so all callers get the same object.
        /// </summary>
        private static TestPrintParam m_oTestPrintParam;
        private string m_sLayoutPath;
        private MLFile m_oLayoutFile;
        private MLFile m_oGlobalFile;
        /// <summary>
        /// Filled by Create only when no previous parameter set is passed; in the other case it
        /// keeps whatever the shared instance already held.
        /// </summary>
        private List<Common.Input.Data.Input> m_oInputItems;
        private bool m_bIsRun;
        private bool m_bIsEditDisp;
        private bool m_bIsInputChk;
        private string m_sPrinterName;
        private decimal m_nPage;
        private decimal m_nMaxPage;
        private bool m_bIsPagePreview;
        private bool m_bIsAutoZoom;
        private int m_nZoomRatio;
        private string m_sZoomRatioString = String.Empty;
        /// <summary>
        /// Items the user types test values into, one per input object; the list may come from a
        /// previous parameter set or be replaced through SetTestPrintItems.
        /// </summary>
        private ArrayOfTestPrintItem m_oTestPrintItems;
        /// <summary>
        /// Maps an input ObjectID to its field position and header-or-row kind; built in Create
        /// from all of the layout's input objects.
        /// </summary>
        private SortedList<string, InputData.FieldInfo> m_oFieldInfos;
        private PreviewDataParser m_oPreviewDataParser;
        private DesignViewModelBase m_oFrontViewModel;
        private DesignViewModelBase m_oBackViewModel;
        // Q-Cube クラウドプリント (Q25-002)
        private Common.App.EnumPrintDestination m_ePrintDestination;
        /// <summary>
        /// These start as empty collections and are never replaced in this class, so the getters
        /// always return the same collection objects.
        /// </summary>
        private ArrayOfMLFileInfo m_oGlobalTableFileInfos = new ArrayOfMLFileInfo();
        private ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos = new ArrayOfMLFileInfo();
        #endregion Private 変数

        #region Public プロパティ

        public string LayoutPath
        {
            get { return m_sLayoutPath; }
            set
            {
                // Setters of this kind assign and raise PropertyChanged only when the new value
                // differs, so assigning the same value again sends no notification.
                if (value != m_sLayoutPath)
                {
                    m_sLayoutPath = value;
                    NotifyPropertyChanged("LayoutPath");
                }
            }
        }
        public MLFile LayoutFile
        {
            get { return m_oLayoutFile; }
            set
            {
                if (value != m_oLayoutFile)
                {
                    m_oLayoutFile = value;
                    NotifyPropertyChanged("LayoutFile");
                }
            }
        }
        public MLFile GlobalFile
        {
            get { return m_oGlobalFile; }
            set
            {
                if (value != m_oGlobalFile)
                {
                    m_oGlobalFile = value;
                    NotifyPropertyChanged("GlobalFile");
                }
            }
        }
        public List<Common.Input.Data.Input> InputItems
        {
            get { return m_oInputItems; }
            set
            {
                if (value != m_oInputItems)
                {
                    m_oInputItems = value;
                    NotifyPropertyChanged("InputItems");
                }
            }
        }
        public bool IsRun
        {
            get { return m_bIsRun; }
            set
            {
                if (value != m_bIsRun)
                {
                    m_bIsRun = value;
                    NotifyPropertyChanged("IsRun");

                    // IsRunChanged is raised after PropertyChanged and only on an actual change;
                    // with no subscribers only the property notification goes out.
                    if (IsRunChanged != null)
                    {
                        IsRunChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        public bool IsEditDisp
        {
            get { return m_bIsEditDisp; }
            set
            {
                if (value != m_bIsEditDisp)
                {
                    m_bIsEditDisp = value;
                    NotifyPropertyChanged("IsEditDisp");
                }
            }
        }
        public bool IsInputChk
        {
            get { return m_bIsInputChk; }
            set
            {
                if (value != m_bIsInputChk)
                {
                    m_bIsInputChk = value;
                    NotifyPropertyChanged("IsInputChk");
                }
            }
        }
        public string PrinterName
        {
            get { return m_sPrinterName; }
            set
            {
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    NotifyPropertyChanged("PrinterName");
                    // PrinterNameView is derived from PrinterName, so bindings to it are refreshed
                    // here as well.
                    NotifyPropertyChanged("PrinterNameView");
                }
            }
        }
        /// <summary>
        /// Display name with a "(type)" prefix taken from PrinterTypeString (index 1 for cloud, 0
        /// otherwise). The prefix is shown only when cloud printing is available, the open file is
        /// not an MLV5 layout, it is laid out for a label printer, and a printer name is set. Example: "(Cloud)" +
        /// "GroupA/Printer1" gives "(Cloud)GroupA/Printer1".
        /// </summary>
        public string PrinterNameView
        {
            get
            {
                string s = "({0})";
                string ss = (Manager.App.IsAvailableCloudPrinter) ? string.Format(s, (this.PrintDestination == Common.App.EnumPrintDestination.CloudPrinter) ? this.PrinterTypeString[1] : this.PrinterTypeString[0]) : string.Empty;
                // With no open file the prefix computed above is kept; the checks below can only
                // clear it, never add it back.
                if (Manager.File != null && Manager.File.MLFile != null)
                {
                    MLFile file = Manager.File.MLFile;
                    if (file.IsMLV5Layout())
                    {
                        ss = string.Empty;
                    }
                    // A null DesignSettings leaves the prefix as computed; only a device type
                    // other than the label printer clears it here.
                    if (file.DesignSettings != null)
                    {
                        if (file.DesignSettings.DeviceType != Common.Design.EnumDeviceType.TelriviaPrinter)
                        {
                            ss = string.Empty;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(this.PrinterName))
                {
                    ss = string.Empty;
                }

                return ss + this.PrinterName;
            }
        }
        public decimal Page
        {
            get { return m_nPage; }
            set
            {
                if (value != m_nPage)
                {
                    m_nPage = value;
                    NotifyPropertyChanged("Page");
                }
            }
        }
        public decimal MaxPage
        {
            get { return m_nMaxPage; }
            set
            {
                if (value != m_nMaxPage)
                {
                    m_nMaxPage = value;
                    NotifyPropertyChanged("MaxPage");
                    // CanInputPage is computed from MaxPage, so it is notified together with it.
                    NotifyPropertyChanged("CanInputPage");
                }
            }
        }
        public bool CanInputPage
        {
            // True only for more than one page, e.g. MaxPage 3 gives true and MaxPage 1 gives
            // false; the empty setter lets a two-way binding write to it without effect.
            get { return this.MaxPage > decimal.One; }
            set { }
        }
        public bool IsPagePreview
        {
            get { return m_bIsPagePreview; }
            set
            {
                if (value != m_bIsPagePreview)
                {
                    m_bIsPagePreview = value;
                    NotifyPropertyChanged("IsPagePreview");
                }
            }
        }
        public bool IsAutoZoom
        {
            get { return m_bIsAutoZoom; }
            set
            {
                if (value != m_bIsAutoZoom)
                {
                    m_bIsAutoZoom = value;
                    NotifyPropertyChanged("IsAutoZoom");
                }
            }
        }

        public int ZoomRatio
        {
            get { return m_nZoomRatio; }
            set
            {
                if (value != m_nZoomRatio)
                {
                    m_nZoomRatio = value;
                    NotifyPropertyChanged("ZoomRatio");
                }
            }
        }

        public string ZoomRatioString
        {
            get { return m_sZoomRatioString; }
            set
            {
                if (value != m_sZoomRatioString)
                {
                    m_sZoomRatioString = value;
                    NotifyPropertyChanged("ZoomRatioString");
                }
            }
        }

        public double Scale
        {
            // Converts the percent zoom to a factor, e.g. ZoomRatio 150 gives 1.5 and 25 gives
            // 0.25; the cast to double keeps the fraction.
            get { return ((double)ZoomRatio / 100); }
        }

        public ArrayOfTestPrintItem TestPrintItems
        {
            get { return m_oTestPrintItems; }
        }
        public SortedList<string, InputData.FieldInfo> FieldInfos
        {
            get { return m_oFieldInfos; }
        }
        public PreviewDataParser PreviewDataParser
        {
            get { return m_oPreviewDataParser; }
            set
            {
                if (value != m_oPreviewDataParser)
                {
                    // Deletes the preview data folder of the parser being replaced before dropping
                    // it; the new parser's folder is not touched.
                    if (m_oPreviewDataParser != null)
                    {
                        Common.File.Library.DeleteFolder(m_oPreviewDataParser.PreviewDataFolder);
                    }

                    m_oPreviewDataParser = value;
                    NotifyPropertyChanged("PreviewDataParser");
                }
            }
        }
        public DesignViewModelBase FrontViewModel
        {
            get { return m_oFrontViewModel; }
            set
            {
                // Unlike most setters here, this notifies on every assignment, even when the same
                // instance is assigned again.
                m_oFrontViewModel = value;
                NotifyPropertyChanged("FrontViewModel");
            }
        }
        public DesignViewModelBase BackViewModel
        {
            get { return m_oBackViewModel; }
            set
            {
                m_oBackViewModel = value;
                NotifyPropertyChanged("BackViewModel");
            }
        }
        public ArrayOfMLFileInfo GlobalTableFileInfos
        {
            get
            {
                return m_oGlobalTableFileInfos;
            }
        }
        public ArrayOfMLFileInfo GlobalCheckTableFileInfos
        {
            get
            {
                return m_oGlobalCheckTableFileInfos;
            }
        }

        // Q-Cube クラウドプリント (Q25-002)
        public Common.App.EnumPrintDestination PrintDestination
        {
            get { return this.m_ePrintDestination; }
            set
            {
                // Notifies on every assignment, including an unchanged destination;
                // PrinterNameView is not notified here.
                this.m_ePrintDestination = value;
                this.NotifyPropertyChanged("PrintDestination");
            }
        }

        /// <summary>
        /// Labels read by PrinterNameView: index 0 for a local destination, index 1 for the cloud
        /// destination; both entries are null until assigned.
        /// </summary>
        public string[] PrinterTypeString { get; set; } = new string[2];

        #endregion Public プロパティ

        #region Public 定数
        private class Const
        {
            /// <summary>
            /// Input-error flags compared against TestPrintItem.HasInputError, which stores them as
            /// strings.
            /// </summary>
            public struct InputError
            {
                public const string Error = "1";
                public const string NoError = "0";
            }
        }
        #endregion Public 定数

        #region Public イベント

        public event EventHandler IsRunChanged;

        #endregion Public イベント

        #region Public メソッド

        public override object Clone()
        {
            // Cloning always throws; the dialog works with the single shared instance handed out
            // by Create.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Refreshes and returns the shared instance for the given layout. oLayoutFile is
        /// dereferenced without checks, including its DesignSettings and InputSettings. When
        /// oMLFileSettings is given, it takes precedence over the layout for every printer setting
        /// read below.
        /// </summary>
        public static TestPrintParam Create(string sLayoutPath
                                            , MLFile oLayoutFile
                                            , MLFile oGlobalFile
                                            , TestPrintParam oPreviousTestPrintParam
                                            , MLFileSettings oMLFileSettings)
        {
            if (m_oTestPrintParam == null)
            {
                // On first creation the backing fields are set directly, so these initial values
                // raise no notifications, apart from IsAutoZoom, which goes through its property.
                m_oTestPrintParam = new TestPrintParam()
                {
                    m_sLayoutPath = sLayoutPath,
                    m_bIsEditDisp = false,
                    m_bIsInputChk = false,
                    m_sPrinterName = string.Empty,
                    m_nPage = 1,
                    m_nMaxPage = 1,
                    m_bIsPagePreview = false,
                    IsAutoZoom = true,
                    m_nZoomRatio = 100,
                };
                // The front and back view models are created only with the instance and are kept
                // across later Create calls.
                m_oTestPrintParam.FrontViewModel = new DesignViewModelBase(Manager.Printer, true, false);
                m_oTestPrintParam.BackViewModel = new DesignViewModelBase(Manager.Printer, true, true);
            }
            else
            {
                // On reuse the new path goes through the property so bound views see it.
                m_oTestPrintParam.LayoutPath = sLayoutPath;
            }

            TestPrintParam oParam = m_oTestPrintParam;

            // These flags are reset on every call through their properties. Page, MaxPage and
            // ZoomRatio are not reset here, so on reuse they keep their earlier values.
            oParam.IsEditDisp = false;
            oParam.IsInputChk = false;
            oParam.IsPagePreview = false;
            oParam.IsAutoZoom = true;

            // The clone gets the command clearing and the printer changes below; from here on the
            // caller's oLayoutFile is only read.
            oParam.m_oLayoutFile = oLayoutFile.Clone() as MLFile;
            oParam.m_oLayoutFile.DesignSettings.ClearPregeneratedCommands();   //←仮登録されていたコマンドをクリア
            oParam.m_oLayoutFile.DesignSettings.UpdateLayoutOriginalSettings(oParam.m_oLayoutFile.DesignSettings);

            // The global file is optional; without one GlobalFile is cleared, so no global file
            // from an earlier call is kept.
            if (oGlobalFile == null)
            {
                oParam.m_oGlobalFile = null;
            }
            else
            {
                oParam.m_oGlobalFile = oGlobalFile.Clone() as MLFile;
            }

            // プリンター関係がmlfileSettingにあればそこから取得していたが、
            // 印刷設定が分かれたことによりlayoutFileから取得 (プリンター詳細ダイアログからの互換が取れていない為)
            string sDefalutPrinter = (oMLFileSettings != null) ? oMLFileSettings.DefaultPrinter : oLayoutFile.DefaultPrinter;
            string sCloudPrinterName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterName : oLayoutFile.CloudPrinterName;
            string sCloudPrinterDeviceName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceName : oLayoutFile.CloudPrinterDeviceName;
            int nCloudPrinterDeviceID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceID : oLayoutFile.CloudPrinterDeviceID;
            Common.App.EnumPrintDestination eDestination = (oMLFileSettings != null) ? oMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
            string sCloudGroupID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupID : oLayoutFile.CloudPrinterGroupID;
            string sCloudGroupFilter = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupFilter : oLayoutFile.CloudPrinterGroupFilter;
            string sCloudGroupName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupName : oLayoutFile.CloudPrinterGroupName;

            // Label-printer layouts pick a cloud or local printer. Driver-printer layouts always
            // use their printer model as the default, and the name is blank when no matching
            // driver is enabled.
            if (oLayoutFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.TelriviaPrinter)
            {
                // Cloud printing needs both application-level availability and a cloud destination
                // in the settings; otherwise the local default printer is used, even when cloud
                // printer names are present.
                if (Manager.App.IsAvailableCloudPrinter == true && eDestination == Common.App.EnumPrintDestination.CloudPrinter)
                {
                    oParam.PrintDestination = Common.App.EnumPrintDestination.CloudPrinter;
                    // The shown name joins group and printer, e.g. group "GroupA" and printer "P1"
                    // give "GroupA/P1".
                    oParam.PrinterName = sCloudGroupName + "/" + sCloudPrinterName;
                    // Cloudプリンタを印刷先として登録する場合は、プリンタ情報も切り替える
                    oParam.m_oLayoutFile.CloudPrinterName = sCloudPrinterName;
                    oParam.m_oLayoutFile.CloudPrinterDeviceID = nCloudPrinterDeviceID;
                    oParam.m_oLayoutFile.CloudPrinterDeviceName = sCloudPrinterDeviceName;
                    oParam.m_oLayoutFile.CloudPrinterGroupID = sCloudGroupID;
                    oParam.m_oLayoutFile.CloudPrinterGroupFilter = sCloudGroupFilter;
                    oParam.m_oLayoutFile.CloudPrinterGroupName = sCloudGroupName;
                }
                else
                {
                    oParam.PrintDestination = Common.App.EnumPrintDestination.LocalPrinter;
                    oParam.PrinterName = sDefalutPrinter;
                }
            }
            else
            {
                // The clone's default printer becomes the layout's printer model whether or not a
                // driver for it is enabled.
                oParam.m_oLayoutFile.DefaultPrinter = oLayoutFile.DesignSettings.PrinterModel;
                // PrinterName is the model only when the driver resolved from that model is
                // enabled; otherwise it is an empty string.
                if (Manager.Printer.HasEnablePrinterDriver(Manager.Printer.GetDriverName(oLayoutFile.DesignSettings.PrinterModel)))
                {
                    oParam.PrinterName = oLayoutFile.DesignSettings.PrinterModel;
                }
                else
                {
                    oParam.PrinterName = "";
                }
            }


            // A previous parameter set overrides the destination, printer name and cloud fields
            // chosen above and reuses its TestPrintItems reference, so earlier entries stay;
            // InputItems is not rebuilt in this branch.
            if (oPreviousTestPrintParam != null)
            {
                oParam.PrintDestination = oPreviousTestPrintParam.PrintDestination;
                oParam.PrinterName = oPreviousTestPrintParam.PrinterName;
                oParam.m_oLayoutFile.CloudPrinterName = oPreviousTestPrintParam.LayoutFile.CloudPrinterName;
                oParam.m_oLayoutFile.CloudPrinterDeviceID = oPreviousTestPrintParam.LayoutFile.CloudPrinterDeviceID;
                oParam.m_oLayoutFile.CloudPrinterDeviceName = oPreviousTestPrintParam.LayoutFile.CloudPrinterDeviceName;
                oParam.m_oLayoutFile.CloudPrinterGroupID = oPreviousTestPrintParam.LayoutFile.CloudPrinterGroupID;
                oParam.m_oLayoutFile.CloudPrinterGroupFilter = oPreviousTestPrintParam.LayoutFile.CloudPrinterGroupFilter;
                oParam.m_oLayoutFile.CloudPrinterGroupName = oPreviousTestPrintParam.LayoutFile.CloudPrinterGroupName;
                oParam.m_oTestPrintItems = oPreviousTestPrintParam.m_oTestPrintItems;
            }
            else
            {
                oParam.m_oTestPrintItems = new ArrayOfTestPrintItem();

                // Keeps only objects of input type, sorted by InputOrder, e.g. orders 3, 1, 2
                // become 1, 2, 3; each then becomes one TestPrintItem in that order.
                oParam.m_oInputItems = oLayoutFile.InputSettings.InputObjects
                                        .Where(oItem => oItem.InputObjectType == Common.InputSetting.EnumInputObjectType.Input)
                                        .OrderBy(oItem => oItem.InputOrder)
                                        .Select(oItem => oItem as Common.Input.Data.Input)
                                        .ToList<Common.Input.Data.Input>();

                foreach (Common.Input.Data.Input oInputItem in oParam.m_oInputItems)
                {
                    oParam.m_oTestPrintItems.Add(new TestPrintItem(oInputItem));
                }
            }

            //init Field
            oParam.m_oFieldInfos = Library.CreateInputDataFieldInfos(oLayoutFile.InputSettings.InputObjects);

            // The field map above covers all input objects, not only those turned into items. The
            // parser is cleared by writing the field, so the setter's folder deletion and
            // notification do not run.
            oParam.m_oPreviewDataParser = null;

            return oParam;
        }

        /// <summary>
        /// Empties both the plain and edit values of every item. It turns page preview off by
        /// writing the field, so no IsPagePreview notification is raised.
        /// </summary>
        public void ClearAllValue()
        {
            foreach (TestPrintItem oTestPrintItem in this.m_oTestPrintItems)
            {
                oTestPrintItem.TestPrintValue = string.Empty;
                oTestPrintItem.TestPrintEditValue = string.Empty;
            }
            this.m_bIsPagePreview = false;
        }

        /// <summary>
        /// Sets bClearInputError to true when at least one item was flagged "1", then resets every
        /// item to "0". For example, flags "0", "1", "0" give true and end all "0". With no items
        /// it stays false.
        /// </summary>
        public void ClearInputError(out bool bClearInputError)
        {
            bClearInputError = false;
            foreach (TestPrintItem oTestPrintItem in this.m_oTestPrintItems)
            {
                if (oTestPrintItem.HasInputError == Const.InputError.Error)
                {
                    bClearInputError = true;
                }
                oTestPrintItem.HasInputError = Const.InputError.NoError;
            }
        }

        /// <summary>
        /// 入力値を含んだページ情報を生成
        /// </summary>
        public InputData.PageInfo CreatePageInfoWithValue()
        {
            // Each item whose ObjectID is in the field map writes its TestPrintValue at its
            // FieldIndex. Header fields go into HeaderValues and row fields only into the first
            // row, e.g. a row field with FieldIndex 2 sets RowValues[0].Values[2]. Items without a
            // map entry are skipped.
            InputData.PageInfo oPageInfo = Library.CreatePageInfo(this.m_oFieldInfos);

            foreach (TestPrintItem testPrintItem in this.m_oTestPrintItems)
            {
                if (m_oFieldInfos.ContainsKey(testPrintItem.Input.ObjectID))
                {
                    //--UI 入力値
                    string sInputValue = testPrintItem.TestPrintValue;
                    if (!m_oFieldInfos[testPrintItem.Input.ObjectID].IsRow)
                    {
                        int nFieldIndex = m_oFieldInfos[testPrintItem.Input.ObjectID].FieldIndex;
                        oPageInfo.HeaderValues.Values[nFieldIndex] = sInputValue;
                    }
                    else
                    {
                        int nFieldIndex = m_oFieldInfos[testPrintItem.Input.ObjectID].FieldIndex;
                        oPageInfo.RowValues[0].Values[nFieldIndex] = sInputValue;
                    }
                }

            }
            return oPageInfo;
        }

        /// <summary>
        /// TestPrintItemを入れ替える。
        /// </summary>
        /// <param name="oArrayOfTestPrintItem"></param>
        public void SetTestPrintItems(ArrayOfTestPrintItem oArrayOfTestPrintItem)
        {
            // Replaces only the item list reference; InputItems is not updated to match.
            m_oTestPrintItems = oArrayOfTestPrintItem;
        }

        #endregion Public メソッド
    }
}
