/*
 * Holds one device's identity and account details as mutable properties, with each field backed by
 * a private member set to a default in the constructor. Nothing is validated or converted, so
 * values are stored exactly as callers assign them.
 */
namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    public class SasClpDataDeviceIdAndAccount
    {
        /// <summary>
        /// Starts at -1 rather than 0, so a caller can tell an unset device from one with a real
        /// id.
        /// </summary>
        private int m_nDeviceId;
        private string m_sAccountName;
        private string m_sGroupName;
        private string m_sGroupId;
        private string m_sLoginId;
        /// <summary>
        /// Kept as a string, so no date parsing or format check happens here.
        /// </summary>
        private string m_sLastLoginAt;
        private bool m_bIsUnconnected;

        public int DeviceId
        {
            get { return m_nDeviceId; }
            set { m_nDeviceId = value; }
        }

        public string AccountName
        {
            get { return m_sAccountName; }
            set { m_sAccountName = value; }
        }

        public string GroupName
        {
            get { return m_sGroupName; }
            set { m_sGroupName = value; }
        }

        public string GroupId
        {
            get { return m_sGroupId; }
            set { m_sGroupId = value; }
        }

        public string LoginId
        {
            get { return m_sLoginId; }
            set { m_sLoginId = value; }
        }

        public string LastLoginAt
        {
            get { return m_sLastLoginAt; }
            set { m_sLastLoginAt = value; }
        }

        public bool Unconnected
        {
            get { return m_bIsUnconnected; }
            set { m_bIsUnconnected = value; }
        }

        /// <summary>
        /// Every string starts as empty rather than null, so readers can use them without null
        /// checks; the flag starts false.
        /// </summary>
        public SasClpDataDeviceIdAndAccount()
        {
            m_nDeviceId = -1;
            m_sAccountName = string.Empty;
            m_sGroupName = string.Empty;
            m_sGroupId = string.Empty;
            m_sLoginId = string.Empty;
            m_sLastLoginAt = string.Empty;
            m_bIsUnconnected = false;
        }
    }
}
