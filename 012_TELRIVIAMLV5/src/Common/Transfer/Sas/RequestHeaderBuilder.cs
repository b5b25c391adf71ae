using System.Net;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS API のリクエストヘッダーを追加する。
    /// ヘッダー名はサーバー側の取り決めで、ここでは error 詳細のキー（device_name, device_serialno）と同じ snake_case に揃えている。
    /// </summary>
    public class RequestHeaderBuilder
    {
        public static class HeaderName
        {
            public const string Os = "os";
            public const string OsVersion = "os_version";
            public const string Software = "software";
            public const string SoftwareVersion = "software_version";
            public const string DeviceName = "device_name";
            public const string DeviceSerialNumber = "device_serialno";
            public const string AlternativeMachine = "alternative_machine";
            public const string AccessToken = "access_token";
            /// <summary>
            /// Response.SetHeaderValues reads the same name back from responses, so the request and
            /// response header names must stay identical.
            /// </summary>
            public const string SessionId = "session_id";
            public const string XMsBlobType = "x-ms-blob-type";
        }

        private readonly HttpWebRequest m_oRequest;

        public RequestHeaderBuilder(HttpWebRequest httpWebRequest)
        {
            m_oRequest = httpWebRequest;
        }

        /// <summary>
        /// The indexer replaces an existing value, so adding a header twice keeps only the last
        /// value.
        /// </summary>
        private void Add(string sName, string sValue)
        {
            // 値のないヘッダーは送らない
            if (!string.IsNullOrEmpty(sValue))
            {
                m_oRequest.Headers[sName] = sValue;
            }
        }

        public void AddOs(string value) { Add(HeaderName.Os, value); }

        public void AddOsVersion(string value) { Add(HeaderName.OsVersion, value); }

        public void AddSoftware(string value) { Add(HeaderName.Software, value); }

        public void AddSoftwareVersion(string value) { Add(HeaderName.SoftwareVersion, value); }

        public void AddDeviceName(string value) { Add(HeaderName.DeviceName, value); }

        public void AddDeviceSerialNumber(string value) { Add(HeaderName.DeviceSerialNumber, value); }

        /// <summary>
        /// 認証時、同じデバイスシリアルで別マシンからの認証を許可することを示す
        /// </summary>
        public void AddAlternativeMachine() { Add(HeaderName.AlternativeMachine, "1"); }

        public void AddAccessToken(string value) { Add(HeaderName.AccessToken, value); }

        public void AddSessionId(string value) { Add(HeaderName.SessionId, value); }

        /// <summary>
        /// Blob ストレージへの PUT に必要なブロック BLOB 指定
        /// </summary>
        public void AddXMsBlobType() { Add(HeaderName.XMsBlobType, "BlockBlob"); }
    }
}
