/*
 * Holds the printer details for a printer property dialog as ten string properties, each backed by
 * a private field that starts empty. Every setter stores the value and raises the inherited
 * NotifyPropertyChanged only when the new value differs from the stored one, so bound views are
 * told only of real changes. Create builds an instance from a cloud printer record, and Clone
 * copies one instance into another. Both write the backing fields directly, so neither raises
 * change notifications.
 */
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App.Data
{
    /// <summary>
    /// Class of Printer Property Dialog Parameter
    /// </summary>
    public class PrinterPropertyParam : MLDataBase
    {
        #region Attribute
        /// <summary>
        /// GroupId property
        /// </summary>
        public string GroupId
        {
            get { return m_sGroupId; }
            set
            {
                // String inequality compares text, not references, so assigning the same text
                // again does nothing. Null and empty count as different, so setting null over the
                // empty default stores it and notifies.
                if (value != m_sGroupId)
                {
                    m_sGroupId = value;
                    // The literal must match the property's name, because it is the only thing
                    // tying this notification to the property it reports. Renaming the property
                    // without changing the string leaves listeners watching a name that is never
                    // raised.
                    NotifyPropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// GroupName property
        /// </summary>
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

        /// <summary>
        /// LoginId property
        /// </summary>
        public string LoginId
        {
            get { return m_sLoginId; }
            set
            {
                if (value != m_sLoginId)
                {
                    m_sLoginId = value;
                    NotifyPropertyChanged("LoginId");
                }
            }
        }

        /// <summary>
        /// Account name property
        /// </summary>
        public string AccountName
        {
            // Create fills this from the record's PrinterName, not from a field named for an
            // account.
            get { return m_sAccountName; }
            set
            {
                if (value != m_sAccountName)
                {
                    m_sAccountName = value;
                    NotifyPropertyChanged("AccountName");
                }
            }
        }

        /// <summary>
        /// Device ID property
        /// </summary>
        public string DeviceId
        {
            get { return m_sDeviceId; }
            set
            {
                if (value != m_sDeviceId)
                {
                    m_sDeviceId = value;
                    NotifyPropertyChanged("DeviceId");
                }
            }
        }

        /// <summary>
        /// Device Status property
        /// </summary>
        public string DeviceStatus
        {
            // Create fills this from the record's Status member, while PrinterStatus gets the
            // record's DeviceStatus. The two names are crossed relative to the record.
            get { return m_sDeviceStatus; }
            set
            {
                if (value != m_sDeviceStatus)
                {
                    m_sDeviceStatus = value;
                    NotifyPropertyChanged("DeviceStatus");
                }
            }
        }

        /// <summary>
        /// Device Name property
        /// </summary>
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

        /// <summary>
        /// Serial Number property
        /// </summary>
        public string SerialNumber
        {
            get { return m_sSerialNumber; }
            set
            {
                if (value != m_sSerialNumber)
                {
                    m_sSerialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Pause Status property
        /// </summary>
        public string PauseStatus
        {
            get { return m_sPauseStatus; }
            set
            {
                if (value != m_sPauseStatus)
                {
                    m_sPauseStatus = value;
                    NotifyPropertyChanged("PauseStatus");
                }
            }
        }

        /// <summary>
        /// Printer Status property
        /// </summary>
        public string PrinterStatus
        {
            // Holds the record's DeviceStatus when built by Create. Read DeviceStatus, not this
            // property, for the record's Status value.
            get { return m_sPrinterStatus; }
            set
            {
                if (value != m_sPrinterStatus)
                {
                    m_sPrinterStatus = value;
                    NotifyPropertyChanged("PrinterStatus");
                }
            }
        }
        #endregion

        #region Clone Method
        /// <summary>
        /// Copy and Create same class
        /// </summary>
        /// <returns>object</returns>
        public override object Clone()
        {
            // The initializer sets private fields rather than properties, so the copy is built
            // silently with no change notifications. Sharing the string references is harmless
            // because strings are immutable. Any state held by MLDataBase comes from the new
            // instance's own constructor, not from this instance.
            return new PrinterPropertyParam
            {
                m_sGroupId = this.m_sGroupId,
                m_sGroupName = this.m_sGroupName,
                m_sLoginId = this.m_sLoginId,
                m_sAccountName = this.m_sAccountName,
                m_sDeviceId = this.m_sDeviceId,
                m_sDeviceStatus = this.m_sDeviceStatus,
                m_sDeviceName = this.m_sDeviceName,
                m_sSerialNumber = this.m_sSerialNumber,
                m_sPauseStatus = this.m_sPauseStatus,
                m_sPrinterStatus = this.m_sPrinterStatus,
            };
        }
        #endregion

        #region Attribute Set
        /// <summary>
        /// Set Printer information to Property Dialog
        /// </summary>
        /// <param name="oData">Struct of Printer information</param>
        /// <returns>PrinterPropertyParam</returns>
        public static PrinterPropertyParam Create(Common.CloudPrinter.SasClpDataPrinter oData)
        {
            // The mapping is not by matching names. AccountName takes PrinterName, DeviceStatus
            // takes Status, PrinterStatus takes DeviceStatus, and SerialNumber takes
            // DeviceSerialNo. DeviceId is turned into text with ToString, so its form depends on
            // the record's DeviceId type. Record strings are copied as given, so a null there
            // replaces the empty default here.
            return new PrinterPropertyParam
            {
                m_sGroupId = oData.GroupId,
                m_sGroupName = oData.GroupName,
                m_sLoginId = oData.LoginId,
                m_sAccountName = oData.PrinterName,
                m_sDeviceId = oData.DeviceId.ToString(),
                m_sDeviceStatus = oData.Status,
                m_sDeviceName = oData.DeviceName,
                m_sSerialNumber = oData.DeviceSerialNo,
                m_sPauseStatus = oData.PauseStatus,
                m_sPrinterStatus = oData.DeviceStatus,
            };
        }
        #endregion

        #region Member
        /// <summary>
        /// Every backing field starts as string.Empty, so a new instance returns empty text rather
        /// than null until a value is set. A setter given an empty string on a fresh instance
        /// therefore raises no notification.
        /// </summary>
        private string m_sGroupId = string.Empty;
        private string m_sGroupName = string.Empty;
        private string m_sLoginId = string.Empty;
        private string m_sAccountName = string.Empty;
        private string m_sDeviceId = string.Empty;
        private string m_sDeviceStatus = string.Empty;
        private string m_sDeviceName = string.Empty;
        private string m_sSerialNumber = string.Empty;
        private string m_sPauseStatus = string.Empty;
        private string m_sPrinterStatus = string.Empty;
        #endregion

        /// <summary>
        /// Constructor 
        /// </summary>
        public PrinterPropertyParam()
        {
        }
    }

}
