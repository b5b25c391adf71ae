/*
 * Bindable record for one cloud printer: device id, printer name, device name, group name and
 * group id. Each setter raises a change notification only when the new value differs. The
 * parameterless constructor gives -1 and empty strings. Equality and the hash code depend only on
 * PrinterName.
 */
using System;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    /// <summary>
    /// 클라우드 프린터 항목 데이터를 나타내는 클래스
    /// </summary>
    public class CloudPrinterItem : MLDataBase
    {
        int m_nDeviceId;
        string m_sPrinterName;
        string m_sDeviceName;
        string m_sGroupName;
        string m_sGroupId;
        public CloudPrinterItem()
        {
            // -1 with empty strings is the same shape ArrayOfCloudPrinterItem adds as its leading
            // blank entry.
            m_nDeviceId = -1;
            m_sPrinterName = string.Empty;
            m_sDeviceName = string.Empty;
            m_sGroupName = string.Empty;
            m_sGroupId = string.Empty;
        }

        public CloudPrinterItem(int nDeviceId, string sPrinterName, string sDeviceName, string sGroupName, string sGroupId)
        {
            m_nDeviceId = nDeviceId;
            m_sPrinterName = sPrinterName;
            m_sDeviceName = sDeviceName;
            m_sGroupName = sGroupName;
            m_sGroupId = sGroupId;
        }

        public int DeviceId
        {
            get { return m_nDeviceId; }
            // Assigning the current value is a no-op and raises no notification.
            set
            {
                if (value != m_nDeviceId)
                {
                    m_nDeviceId = value;
                    NotifyPropertyChanged("DeviceId");
                }
            }
        }

        public string PrinterName
        {
            get { return m_sPrinterName; }
            // String != compares contents, so setting identical text raises no notification.
            set
            {
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }

        public string DeviceName
        {
            get { return m_sDeviceName; }
            set
            {
                if (value != m_sDeviceName)
                {
                    m_sDeviceName = value;
                    NotifyPropertyChanged("DeviceName");
                }
            }
        }

        public string GroupName
        {
            get { return m_sGroupName; }
            set
            {
                if (value != m_sGroupName)
                {
                    m_sGroupName = value;
                    NotifyPropertyChanged("GroupName");
                }
            }
        }

        public string GroupID
        {
            get { return m_sGroupId; }
            set
            {
                if (value != m_sGroupId)
                {
                    m_sGroupId = value;
                    // The notified name "GroupID" matches the property name, which bindings need
                    // to refresh.
                    NotifyPropertyChanged("GroupID");
                }
            }
        }

        /// <summary>
        /// Backing fields are set directly in the initializer, so creating the copy raises no
        /// change notifications.
        /// </summary>
        public override object Clone()
        {
            return new CloudPrinterItem
            {
                m_nDeviceId = this.m_nDeviceId,
                m_sPrinterName = this.m_sPrinterName,
                m_sDeviceName = this.m_sDeviceName,
                m_sGroupName = this.m_sGroupName,
                m_sGroupId = this.m_sGroupId
            };
        }

        /// <summary>
        /// Only PrinterName is compared: items (1, "A") and (2, "A") are equal here, unlike
        /// ArrayOfCloudPrinterItem.GetItem, which also matches DeviceId.
        /// </summary>
        public override bool Equals(object oItem)
        {
            var oTarget = oItem as CloudPrinterItem;
            if (oTarget != null)
            {
                if (this.PrinterName.Equals(oTarget.PrinterName) == true)
                {
                    return true;
                }
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Hashing the same name Equals compares keeps equal items in the same hash bucket; a
            // null name hashes to 0.
            return PrinterName == null ? 0 : PrinterName.GetHashCode();
        }
    }
}
