using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// プロキシ設定（ServerConnectionSettings.ProxyInfoSettings に保存される）
    /// </summary>
    [Serializable()]
    public class ProxyInfoSettings : MLDataBase
    {
        /// <summary>
        /// Strings default to empty rather than null, and the port defaults to 0. Address, port,
        /// user and password keep their values when ProxyType or authentication is switched off.
        /// </summary>
        private ProxyTypes m_eProxyType = ProxyTypes.None;
        private string m_sProxyAddress = string.Empty;
        private int m_nProxyPortNumber;
        private bool m_bProxyAuthenticationEnabled;
        private string m_sProxyUser = string.Empty;
        private string m_sProxyPassword = string.Empty;

        /// <summary>
        /// プロキシの使用方法
        /// </summary>
        public ProxyTypes ProxyType
        {
            get { return this.m_eProxyType; }
            set { if (this.m_eProxyType != value) { this.m_eProxyType = value; NotifyPropertyChanged("ProxyType"); } }
        }

        /// <summary>
        /// プロキシのアドレス（手動設定時）
        /// </summary>
        public string ProxyAddress
        {
            get { return this.m_sProxyAddress; }
            set { if (this.m_sProxyAddress != value) { this.m_sProxyAddress = value; NotifyPropertyChanged("ProxyAddress"); } }
        }

        /// <summary>
        /// プロキシのポート番号（手動設定時）
        /// </summary>
        public int ProxyPortNumber
        {
            get { return this.m_nProxyPortNumber; }
            set { if (this.m_nProxyPortNumber != value) { this.m_nProxyPortNumber = value; NotifyPropertyChanged("ProxyPortNumber"); } }
        }

        /// <summary>
        /// プロキシ認証を行うか
        /// </summary>
        public bool ProxyAuthenticationEnabled
        {
            get { return this.m_bProxyAuthenticationEnabled; }
            set { if (this.m_bProxyAuthenticationEnabled != value) { this.m_bProxyAuthenticationEnabled = value; NotifyPropertyChanged("ProxyAuthenticationEnabled"); } }
        }

        /// <summary>
        /// プロキシ認証のユーザー
        /// </summary>
        public string ProxyUser
        {
            get { return this.m_sProxyUser; }
            set { if (this.m_sProxyUser != value) { this.m_sProxyUser = value; NotifyPropertyChanged("ProxyUser"); } }
        }

        /// <summary>
        /// プロキシ認証のパスワード
        /// </summary>
        public string ProxyPassword
        {
            get { return this.m_sProxyPassword; }
            set { if (this.m_sProxyPassword != value) { this.m_sProxyPassword = value; NotifyPropertyChanged("ProxyPassword"); } }
        }

        /// <summary>
        /// 複製する
        /// </summary>
        public override object Clone()
        {
            // Strings are immutable, so the copy and the source can be changed independently. A
            // field added to this class must also be copied here, or the copy drops it.
            return new ProxyInfoSettings
            {
                ProxyType = this.ProxyType,
                ProxyAddress = this.ProxyAddress,
                ProxyPortNumber = this.ProxyPortNumber,
                ProxyAuthenticationEnabled = this.ProxyAuthenticationEnabled,
                ProxyUser = this.ProxyUser,
                ProxyPassword = this.ProxyPassword
            };
        }
    }
}
