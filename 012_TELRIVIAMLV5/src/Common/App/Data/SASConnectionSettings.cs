using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// SASサーバー接続設定（ServerConnectionSettings.ConnectionSettings に保存される）
    /// </summary>
    [Serializable()]
    public class SASConnectionSettings : MLDataBase
    {
        /// <summary>
        /// Fields start as empty strings, so a fresh instance never returns null. The setters store
        /// whatever they are given, null included.
        /// </summary>
        private string m_sAddress = string.Empty;
        private string m_sSasCompanyId = string.Empty;
        private string m_sLoginId = string.Empty;
        private string m_sPassword = string.Empty;
        private string m_sDeviceName = string.Empty;
        private string m_sDeviceId = string.Empty;
        private string m_sPasscode = string.Empty;

        /// <summary>
        /// サーバーアドレス（API の基底 URL）
        /// </summary>
        public string Address
        {
            get { return this.m_sAddress; }
            // Every setter raises PropertyChanged only when the value really differs (ordinal
            // string comparison), so assigning the same value again notifies nobody.
            set { if (this.m_sAddress != value) { this.m_sAddress = value; NotifyPropertyChanged("Address"); } }
        }

        /// <summary>
        /// 企業ID
        /// </summary>
        public string SasCompanyId
        {
            get { return this.m_sSasCompanyId; }
            set { if (this.m_sSasCompanyId != value) { this.m_sSasCompanyId = value; NotifyPropertyChanged("SasCompanyId"); } }
        }

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId
        {
            get { return this.m_sLoginId; }
            set { if (this.m_sLoginId != value) { this.m_sLoginId = value; NotifyPropertyChanged("LoginId"); } }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get { return this.m_sPassword; }
            set { if (this.m_sPassword != value) { this.m_sPassword = value; NotifyPropertyChanged("Password"); } }
        }

        /// <summary>
        /// デバイス名
        /// </summary>
        public string DeviceName
        {
            get { return this.m_sDeviceName; }
            set { if (this.m_sDeviceName != value) { this.m_sDeviceName = value; NotifyPropertyChanged("DeviceName"); } }
        }

        /// <summary>
        /// デバイスID（認証時のデバイスシリアル番号）
        /// </summary>
        public string DeviceId
        {
            get { return this.m_sDeviceId; }
            set { if (this.m_sDeviceId != value) { this.m_sDeviceId = value; NotifyPropertyChanged("DeviceId"); } }
        }

        /// <summary>
        /// パスコード
        /// </summary>
        public string Passcode
        {
            get { return this.m_sPasscode; }
            set { if (this.m_sPasscode != value) { this.m_sPasscode = value; NotifyPropertyChanged("Passcode"); } }
        }

        /// <summary>
        /// 複製する
        /// </summary>
        public override object Clone()
        {
            // Clone goes through the public setters. On the new instance, only values that differ
            // from the empty defaults raise a notification. The strings are shared, not copied,
            // and because strings are immutable the copy stays independent.
            return new SASConnectionSettings
            {
                Address = this.Address,
                SasCompanyId = this.SasCompanyId,
                LoginId = this.LoginId,
                Password = this.Password,
                DeviceName = this.DeviceName,
                DeviceId = this.DeviceId,
                Passcode = this.Passcode
            };
        }
    }
}
