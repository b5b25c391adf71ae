using System;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS API リクエストの基底クラス。
    /// 接続先・プロキシ・ヘッダー値は HttpWebRequestBuilder が使い、JSON ボディには派生クラスの項目だけが載る。
    /// </summary>
    public class Request : Resource
    {
        /// <summary>接続先アドレス（API の基底 URL）</summary>
        [JsonIgnore]
        public string Address { get; set; }

        /// <summary>
        /// Only RequestBuilder.SetProxy reads the proxy fields. Address and port matter only for
        /// Manual, and the credentials only when authentication is enabled.
        /// </summary>
        [JsonIgnore]
        public ProxyTypes ProxyType { get; set; }

        [JsonIgnore]
        public string ProxyAddress { get; set; }

        [JsonIgnore]
        public int ProxyPortNumber { get; set; }

        [JsonIgnore]
        public bool IsEnabledProxyAuthentication { get; set; }

        [JsonIgnore]
        public string ProxyUser { get; set; }

        [JsonIgnore]
        public string ProxyPassword { get; set; }

        /// <summary>
        /// RequestHeaderBuilder skips null or empty values, so an unset header value means the
        /// header is not sent.
        /// </summary>
        [JsonIgnore]
        public string HeaderDeviceName { get; set; }

        [JsonIgnore]
        public string HeaderOS { get; set; }

        [JsonIgnore]
        public string HeaderOSVersion { get; set; }

        [JsonIgnore]
        public string HeaderDeviceSerialNo { get; set; }

        [JsonIgnore]
        public string HeaderApps { get; set; }

        [JsonIgnore]
        public string HeaderSoftware { get; set; }

        [JsonIgnore]
        public string HeaderSoftwareVersion { get; set; }

        /// <summary>認証で得たアクセストークン（ヘッダー）</summary>
        [JsonIgnore]
        public string AccessToken { get; set; }

        /// <summary>前回のレスポンスで得たセッションID（ヘッダー）</summary>
        [JsonIgnore]
        public string SessionId { get; set; }

        /// <summary>
        /// 通信設定とデバイス情報から接続先・プロキシ・ヘッダー値を設定する。
        /// アクセストークンとセッションIDは変更しない。
        /// </summary>
        public virtual void SetValues(SASTransferSettings transferSettigs, DeviceInfo deviceInfo)
        {
            // With null settings, the address, device name, software name and proxy fields keep
            // their previous values.
            if (transferSettigs != null)
            {
                this.Address = transferSettigs.Address;
                this.HeaderDeviceName = transferSettigs.DeviceName;
                // An empty configured name falls back to the application's default software name.
                this.HeaderSoftware = string.IsNullOrEmpty(transferSettigs.SoftwareName) ? StaticConst.SOFTWARENAME : transferSettigs.SoftwareName;

                var proxy = transferSettigs.ProxyInfoSettings;
                // Without proxy settings, every proxy field, including ProxyType, keeps its
                // previous value.
                if (proxy != null)
                {
                    this.ProxyType = proxy.ProxyType;
                    this.ProxyAddress = proxy.ProxyAddress;
                    this.ProxyPortNumber = proxy.ProxyPortNumber;
                    this.IsEnabledProxyAuthentication = proxy.ProxyAuthenticationEnabled;
                    this.ProxyUser = proxy.ProxyUser;
                    this.ProxyPassword = proxy.ProxyPassword;
                }
            }
            if (deviceInfo != null)
            {
                this.HeaderDeviceSerialNo = deviceInfo.DeviceSerialNo;
            }
            // The OS headers are set on every call, whatever settings are passed.
            this.HeaderOS = "Windows";
            this.HeaderOSVersion = Environment.OSVersion.Version.ToString();
            // GetEntryAssembly can return null, for example when called from unmanaged code. The
            // apps and version headers are then empty and therefore not sent.
            var entry = System.Reflection.Assembly.GetEntryAssembly();
            this.HeaderApps = entry != null ? entry.GetName().Name : string.Empty;
            this.HeaderSoftwareVersion = entry != null ? entry.GetName().Version.ToString() : string.Empty;
        }
    }
}
