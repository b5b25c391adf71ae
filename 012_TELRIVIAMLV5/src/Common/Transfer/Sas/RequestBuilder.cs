using System.Net;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// HttpWebRequest のメソッド・コンテンツタイプ・プロキシを設定する
    /// </summary>
    public class RequestBuilder
    {
        private readonly HttpWebRequest m_oRequest;

        public RequestBuilder(HttpWebRequest httpWebRequest)
        {
            m_oRequest = httpWebRequest;
        }

        public void SetMethodToGet()
        {
            m_oRequest.Method = "GET";
        }

        public void SetMethodToPost()
        {
            m_oRequest.Method = "POST";
        }

        public void SetMethodToPut()
        {
            m_oRequest.Method = "PUT";
        }

        /// <summary>
        /// Declares UTF-8 so the server decodes the JSON body with the same encoding it was written
        /// in.
        /// </summary>
        public void SetContentTypeToJson()
        {
            m_oRequest.ContentType = "application/json; charset=utf-8";
        }

        /// <summary>
        /// リクエストのプロキシ設定（使用しない／システム設定／手動）を反映する
        /// </summary>
        public void SetProxy(Request request)
        {
            // Any type other than System or Manual sets Proxy to null, which makes the request
            // connect directly.
            IWebProxy proxy;
            switch (request.ProxyType)
            {
                case ProxyTypes.System:
                    proxy = WebRequest.GetSystemWebProxy();
                    break;
                case ProxyTypes.Manual:
                    proxy = new WebProxy(request.ProxyAddress, request.ProxyPortNumber);
                    break;
                default:
                    proxy = null;
                    break;
            }
            // Credentials are attached only when there is a proxy; enabling authentication with no
            // proxy has no effect.
            if (proxy != null && request.IsEnabledProxyAuthentication)
            {
                proxy.Credentials = new NetworkCredential(request.ProxyUser, request.ProxyPassword);
            }
            m_oRequest.Proxy = proxy;
        }
    }
}
