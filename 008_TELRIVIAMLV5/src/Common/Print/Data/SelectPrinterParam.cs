/*
 * Holds the printer-selection state passed to the select-printer page: the chosen local printer
 * name, the chosen cloud printer and its group, the print destination, the candidate printer lists
 * and the design settings. Every public property stores into a private field and raises a change
 * notification only when the new value differs from the stored one, so bound views update on real
 * changes. Create and CreatePrinterDriver build instances from caller arguments plus a printer
 * list read from the local print server. Clone copies an instance and copies its printer lists
 * item by item.
 */
#region Usings

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using System.Collections.Generic;
using System.Xml.Serialization;
using static TELRIVIA.MLV5.Common.App.MultilingualModule;

#endregion

namespace TELRIVIA.MLV5.Common.Print.Data
{
    public class SelectPrinterParam : MLDataBase
    {
        #region Members

        /// <summary>
        /// Starts as an empty string rather than null, so a fresh instance reports no selection as
        /// ""; the setter still stores null if null is assigned, because null differs from the
        /// empty string.
        /// </summary>
        private string m_sPrinterName = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// 선택한 프린터 이름.
        /// </summary>
        public string PrinterName
        {
            get { return m_sPrinterName; }
            set
            {
                // Because of the equality check, assigning the current value again raises no
                // notification; every setter below follows the same pattern.
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private string m_sCloudPrinterName = string.Empty;

        /// <summary>
        /// 선택한 클라우드 프린터 이름.
        /// </summary>
        public string CloudPrinterName
        {
            get { return m_sCloudPrinterName; }
            set
            {
                if (value != m_sCloudPrinterName)
                {
                    m_sCloudPrinterName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private string m_sCloudPrinterDeviceName = string.Empty;

        /// <summary>
        /// 선택한 클라우드 프린터 디바이스 이름.
        /// </summary>
        public string CloudPrinterDeviceName
        {
            get { return m_sCloudPrinterDeviceName; }
            set
            {
                if (value != m_sCloudPrinterDeviceName)
                {
                    m_sCloudPrinterDeviceName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private int m_sCloudPrinterDeviceID;

        /// <summary>
        /// 선택한 클라우드 프린터 디바이스 ID.
        /// </summary>
        public int CloudPrinterDeviceID
        {
            get { return m_sCloudPrinterDeviceID; }
            set
            {
                if (value != m_sCloudPrinterDeviceID)
                {
                    m_sCloudPrinterDeviceID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private EnumPrintDestination m_ePrintDestination;

        /// <summary>
        /// 프린트 목적지 표시 (로컬 프린터, 클라우드 프린터)
        /// </summary>
        public EnumPrintDestination PrintDestination
        {
            get { return m_ePrintDestination; }
            set
            {
                if (value != m_ePrintDestination)
                {
                    m_ePrintDestination = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private string m_sCloudPrinterGroupID = string.Empty;

        /// <summary>
        /// 클라우드 프린터 그룹 ID
        /// </summary>
        public string CloudPrinterGroupID
        {
            get { return m_sCloudPrinterGroupID; }
            set
            {
                if (value != m_sCloudPrinterGroupID)
                {
                    m_sCloudPrinterGroupID = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private string m_sCloudPrinterGroupFilter = string.Empty;

        /// <summary>
        /// 클라우드 프린터 그룹 필터
        /// </summary>
        public string CloudPrinterGroupFilter
        {
            get { return m_sCloudPrinterGroupFilter; }
            set
            {
                if (value != m_sCloudPrinterGroupFilter)
                {
                    m_sCloudPrinterGroupFilter = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private string m_sCloudPrinterGroupName = string.Empty;

        /// <summary>
        /// 클라우드 프린터 그룹 명 표시
        /// </summary>
        public string CloudPrinterGroupName
        {
            get { return m_sCloudPrinterGroupName; }
            set
            {
                if (value != m_sCloudPrinterGroupName)
                {
                    m_sCloudPrinterGroupName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds the local printers shown by the page. It is null when the print server query in
        /// ArrayOfPrinterItem.Create failed, and otherwise a copy of that method's cached list.
        /// </summary>
        private ArrayOfPrinterItem m_oPrinterItems;

        /// <summary>
        /// OS상에 등록된 프린터 목록.
        /// </summary>
        public ArrayOfPrinterItem PrinterItems
        {
            get { return m_oPrinterItems; }
            set
            {
                if (value != m_oPrinterItems)
                {
                    m_oPrinterItems = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CreatePrinterDriver never assigns this, so it stays null there; Create fills it from
        /// ArrayOfCloudPrinterItem.Create(false).
        /// </summary>
        private ArrayOfCloudPrinterItem m_oCloudPrinterItems;

        /// <summary>
        /// 클라우드 프린터 목록.
        /// </summary>
        public ArrayOfCloudPrinterItem CloudPrinterItems
        {
            get { return m_oCloudPrinterItems; }
            set
            {
                if (value != m_oCloudPrinterItems)
                {
                    m_oCloudPrinterItems = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Of the two factory methods only Create sets this; CreatePrinterDriver leaves it false.
        /// </summary>
        private bool m_bIsDisableCloudPrint;

        /// <summary>
        /// 클라우드 프린팅 기능 비활성화 여부
        /// false : 비활성화 안함 (클라우드 프린팅 사용 가능)
        /// true  : 비활성화 함 (클라우드 프린팅 사용 불가)
        /// </summary>
        public bool IsDisableCloudPrint
        {
            get { return m_bIsDisableCloudPrint; }
            set
            {
                if (value != m_bIsDisableCloudPrint)
                {
                    m_bIsDisableCloudPrint = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 프린터 그룹 필터 사용여부
        /// </summary>
        private bool m_bIsEnableGroupFilter;

        /// <summary>
        /// Neither factory method sets this, so it starts false until assigned through the
        /// property; Clone does carry it over.
        /// </summary>
        public bool IsEnableGroupFilter
        {
            get { return m_bIsEnableGroupFilter; }
            set
            {
                if (value != m_bIsEnableGroupFilter)
                {
                    m_bIsEnableGroupFilter = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Clone and both factory methods store the caller's instance here without copying it, so
        /// edits made through one SelectPrinterParam show up in every other one holding it.
        /// </summary>
        private DesignSettings m_oDesignSettings;

        /// <summary>
        /// 현재 편집 중인 UI에 대한 디자인 설정.
        /// </summary>
        public DesignSettings DesignSettings
        {
            get { return m_oDesignSettings; }
            set
            {
                if (value != m_oDesignSettings)
                {
                    m_oDesignSettings = value;
                    NotifyPropertyChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes fields directly, so no change notifications fire on the new object. Strings, the
        /// device ID, the destination and both flags are copied by value and DesignSettings by
        /// reference. Each non-null printer list is replaced by its own Clone, which for
        /// ArrayOfPrinterItem copies every PrinterItem, so editing items in the copy leaves the
        /// original's list untouched.
        /// </summary>
        public override object Clone()
        {
            var oClone = new SelectPrinterParam();

            oClone.m_sPrinterName = m_sPrinterName;
            oClone.m_sCloudPrinterName = m_sCloudPrinterName;
            oClone.m_sCloudPrinterDeviceName = m_sCloudPrinterDeviceName;
            oClone.m_sCloudPrinterDeviceID = m_sCloudPrinterDeviceID;
            oClone.m_ePrintDestination = m_ePrintDestination;
            oClone.m_sCloudPrinterGroupID = m_sCloudPrinterGroupID;
            oClone.m_sCloudPrinterGroupFilter = m_sCloudPrinterGroupFilter;
            oClone.m_sCloudPrinterGroupName = m_sCloudPrinterGroupName;
            oClone.m_bIsDisableCloudPrint = m_bIsDisableCloudPrint;
            oClone.m_bIsEnableGroupFilter = m_bIsEnableGroupFilter;
            oClone.m_oDesignSettings = m_oDesignSettings;

            // A null list is left null in the clone instead of being dereferenced, which covers
            // the case where the print server query failed and PrinterItems was never filled.
            if (null != PrinterItems)
            {
                oClone.m_oPrinterItems = PrinterItems.Clone() as ArrayOfPrinterItem;
            }

            if (null != CloudPrinterItems)
            {
                oClone.m_oCloudPrinterItems = CloudPrinterItems.Clone() as ArrayOfCloudPrinterItem;
            }

            return oClone;
        }

        /// <summary>
        /// As in Clone, DesignSettings is passed through as the same reference; unlike Clone,
        /// IsEnableGroupFilter is left at false.
        /// </summary>
        public static SelectPrinterParam Create(string sDefaultPrinter, DesignSettings oDesignSettings, string sCloudPrinterName, string sCloudPrinterDeviceName, int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination, string sCloudPrinterGroupFilter, string sCloudPrinterGroupName, string sCloudPrinterGroupId, bool bIsDisableCloudPrint)
        {
            // Most values go through the property setters, which run after the field initializers
            // have set the strings to empty; an argument equal to that default raises no
            // notification. The two printer lists, the design settings and the disable flag are
            // written straight into fields and raise none. The local list comes from
            // ArrayOfPrinterItem.Create, which returns a fresh copy of its cached list, or null if
            // the print server query failed.
            return new SelectPrinterParam
            {
                PrinterName = sDefaultPrinter,
                CloudPrinterName = sCloudPrinterName,
                CloudPrinterDeviceName = sCloudPrinterDeviceName,
                CloudPrinterDeviceID = nCloudPrinterDeviceID,
                PrintDestination = ePrintDestination,
                CloudPrinterGroupID = sCloudPrinterGroupId,
                CloudPrinterGroupFilter = sCloudPrinterGroupFilter,
                CloudPrinterGroupName = sCloudPrinterGroupName,
                m_oPrinterItems = ArrayOfPrinterItem.Create(), // 프린터 Printer Queue 정보
                m_oCloudPrinterItems = ArrayOfCloudPrinterItem.Create(false),
                m_oDesignSettings = oDesignSettings,
                m_bIsDisableCloudPrint = bIsDisableCloudPrint,
            };
        }

        /// <summary>
        /// Maps the same arguments as Create except the disable flag, but takes the local list from
        /// ArrayOfPrinterItem.CreatePrinterDriver, which bypasses the cached list. No cloud printer
        /// list is built, so CloudPrinterItems stays null and IsDisableCloudPrint stays false.
        /// </summary>
        public static SelectPrinterParam CreatePrinterDriver(string sDefaultPrinter, DesignSettings oDesignSettings, string sCloudPrinterName, string sCloudPrinterDeviceName, int nCloudPrinterDeviceID, EnumPrintDestination ePrintDestination, string sCloudPrinterGroupFilter, string sCloudPrinterGroupName, string sCloudPrinterGroupID)
        {
            return new SelectPrinterParam
            {
                PrinterName = sDefaultPrinter,
                CloudPrinterName = sCloudPrinterName,
                CloudPrinterDeviceName = sCloudPrinterDeviceName,
                CloudPrinterDeviceID = nCloudPrinterDeviceID,
                PrintDestination = ePrintDestination,
                CloudPrinterGroupID = sCloudPrinterGroupID,
                CloudPrinterGroupFilter = sCloudPrinterGroupFilter,
                CloudPrinterGroupName = sCloudPrinterGroupName,
                m_oPrinterItems = ArrayOfPrinterItem.CreatePrinterDriver(), // 프린터 Printer Queue 정보
                m_oDesignSettings = oDesignSettings,
            };
        }
    }
}
