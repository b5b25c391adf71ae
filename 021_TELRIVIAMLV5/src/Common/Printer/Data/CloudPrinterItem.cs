/*
 * Holds one cloud printer's device ID, printer name, device name, group name and group ID as a
 * bindable item whose setters raise change notifications only on real changes. Clone copies the
 * five fields into a new item. Equals and GetHashCode treat two items as the same printer when
 * their printer names match, ignoring every other field.
 */
using System;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    public class CloudPrinterItem : MLDataBase
    {
        private int m_nDeviceId;
        private string m_sPrinterName;
        private string m_sDeviceName;
        private string m_sGroupName;
        private string m_sGroupId;

        /// <summary>
        /// An unset item has device ID -1 and empty strings, so no string property starts out null.
        /// </summary>
        public CloudPrinterItem()
        {
            m_nDeviceId = -1;
            m_sPrinterName = string.Empty;
            m_sDeviceName = string.Empty;
            m_sGroupName = string.Empty;
            m_sGroupId = string.Empty;
        }

        /// <summary>
        /// Stores the arguments as given without raising notifications, so null names are kept as
        /// null.
        /// </summary>
        public CloudPrinterItem(int nDeviceId, string sPrinterName, string sDeviceName, string sGroupName, string sGroupId)
        {
            m_nDeviceId = nDeviceId;
            m_sPrinterName = sPrinterName;
            m_sDeviceName = sDeviceName;
            m_sGroupName = sGroupName;
            m_sGroupId = sGroupId;
        }

        #region Property
        public int DeviceId
        {
            get { return m_nDeviceId; }
            set
            {
                // Ints compare by value, so assigning the current ID again raises no notification.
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
            set
            {
                // String != compares contents, so assigning an equal string held in a different
                // instance raises no PrinterName notification.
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
                    NotifyPropertyChanged("GroupID");
                }
            }
        }
        #endregion

        public override object Clone()
        {
            // The initializer writes the private fields directly, so the copy raises no property
            // notifications; strings are immutable, so sharing them is enough for a full copy.
            var oObj = new CloudPrinterItem()
            {
                m_nDeviceId = m_nDeviceId,
                m_sPrinterName = m_sPrinterName,
                m_sDeviceName = m_sDeviceName,
                m_sGroupName = m_sGroupName,
                m_sGroupId = m_sGroupId
            };
            return oObj;
        }

        public override bool Equals(object oItem)
        {
            var oPrinterItem = oItem as CloudPrinterItem;

            // Compares only PrinterName, ordinal and case-sensitive, so an item with the same name
            // but another device or group still counts as equal.
            if ((oPrinterItem != null) && PrinterName.Equals(oPrinterItem.PrinterName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This hash comes from PrinterName, as Equals does, so items that are equal hash alike
        /// in hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return PrinterName == null ? 0 : PrinterName.GetHashCode();
        }
    }
}
