/*
 * Holds six strings (server address, login ID, device name, device ID, proxy address and proxy
 * port) that ConvertAuthenticationError inserts into its message formats. The properties are plain
 * get/set with no validation, so any of them may be null.
 */
namespace TELRIVIA.MLV5.Common.Transfer.Error
{
    /// <summary>
    /// ライセンス認証で使用するエラーメッセージ変換用データ
    /// </summary>
    public class ConvertAuthenticationErrorData
    {
        /// <summary>
        /// アドレス
        /// </summary>
        private string m_sAddress;

        /// <summary>
        /// ログインＩＤ、メールアドレス
        /// </summary>
        private string m_sLoginId;

        /// <summary>
        /// 端末名
        /// </summary>
        private string m_sDeviceName;

        /// <summary>
        /// 端末識別情報
        /// </summary>
        private string m_sDeviceId;

        /// <summary>
        /// プロキシアドレス
        /// </summary>
        private string m_sProxyAddress;

        /// <summary>
        /// プロキシポート番号
        /// </summary>
        private string m_sProxyPort;

        /// <summary>
        /// アドレス
        /// </summary>
        public string Address
        {
            // Address feeds the 404, NoAddress, NoSASServer and ConnectionFailed messages.
            get { return m_sAddress; }
            set { m_sAddress = value; }
        }

        /// <summary>
        /// ログインＩＤ、メールアドレス
        /// </summary>
        public string LoginId
        {
            get { return m_sLoginId; }
            set { m_sLoginId = value; }
        }

        /// <summary>
        /// 端末名
        /// </summary>
        public string DeviceName
        {
            // DeviceName and DeviceId appear only in the AccountUsed message for CLP-E0002.
            get { return m_sDeviceName; }
            set { m_sDeviceName = value; }
        }

        /// <summary>
        /// 端末識別情報
        /// </summary>
        public string DeviceId
        {
            get { return m_sDeviceId; }
            set { m_sDeviceId = value; }
        }

        /// <summary>
        /// プロキシアドレス
        /// </summary>
        public string ProxyAddress
        {
            get { return m_sProxyAddress; }
            set { m_sProxyAddress = value; }
        }

        /// <summary>
        /// プロキシポート番号
        /// </summary>
        public string ProxyPort
        {
            // The port is kept as a string and formatted exactly as given, with no numeric check.
            get { return m_sProxyPort; }
            set { m_sProxyPort = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertAuthenticationErrorData()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Address">アドレス</param>
        /// <param name="LoginId">ログインＩＤ、メールアドレス</param>
        /// <param name="DeviceName">端末名</param>
        /// <param name="DeviceId">端末識別情報</param>
        /// <param name="ProxyAddress">プロキシアドレス</param>
        /// <param name="ProxyPort">プロキシポート番号</param>
        public ConvertAuthenticationErrorData(
            string Address,
            string LoginId,
            string DeviceName,
            string DeviceId,
            string ProxyAddress,
            string ProxyPort
            )
        {
            // The arguments are stored as given, without null checks. A null value formats as
            // empty text in string.Format.
            m_sAddress = Address;
            m_sLoginId = LoginId;
            m_sDeviceName = DeviceName;
            m_sDeviceId = DeviceId;
            m_sProxyAddress = ProxyAddress;
            m_sProxyPort = ProxyPort;
        }

        /// <summary>
        /// Copies the six string references. Strings are immutable, so changing a property on the
        /// copy does not affect the original.
        /// </summary>
        public ConvertAuthenticationErrorData Clone()
        {
            return new ConvertAuthenticationErrorData()
            {
                Address = Address,
                LoginId = LoginId,
                DeviceName = DeviceName,
                DeviceId = DeviceId,
                ProxyAddress = ProxyAddress,
                ProxyPort = ProxyPort,
            };
        }
    }
}
