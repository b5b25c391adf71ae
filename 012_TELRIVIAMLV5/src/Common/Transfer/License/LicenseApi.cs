using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.License
{
    /// <summary>
    /// ソフトウェアライセンスサーバーの API 呼び出し（JSON の POST）。
    /// 400 / 500 の応答は例外にせず StatusCode と Message を返し、呼び出し元が判定する。
    /// それ以外の通信エラーは例外のまま返す。
    /// </summary>
    public abstract class LicenseApi<TRequest, TResponse>
        where TRequest : LicenseRequest
        where TResponse : LicenseResponse, new()
    {
        private TRequest m_oRequest;

        /// <summary>サーバー URL の下の API 名</summary>
        protected abstract string ApiName { get; }

        /// <summary>
        /// Must be called before Execute; otherwise Execute fails on the null request, and that
        /// exception is logged and rethrown.
        /// </summary>
        public void SetRequest(TRequest request)
        {
            m_oRequest = request ?? throw new ArgumentNullException(nameof(request));
        }

        public TResponse Execute(bool bIsLicenseLog)
        {
            try
            {
                // This combines as a relative URI: a base ending in "/api/" gives
                // ".../api/activate", but without the trailing slash "api" is replaced.
                var uri = new Uri(new Uri(m_oRequest.ServerUrl), ApiName);
                // This sets the protocol for the whole process, so every later connection in the
                // process is limited to TLS 1.2.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json; charset=utf-8";
                httpWebRequest.Proxy = WebRequest.GetSystemWebProxy();

                // The stream is closed before GetResponse so the body is complete when sent;
                // StreamWriter writes UTF-8 without a BOM, matching the content type.
                using (var writer = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    writer.Write(JsonConvert.SerializeObject(m_oRequest));
                }
                if (bIsLicenseLog)
                {
                    LicenseLog.OutputHttpRequest(httpWebRequest, null, m_oRequest, string.Empty, this.GetType());
                }

                try
                {
                    using (var response = (HttpWebResponse)httpWebRequest.GetResponse())
                    {
                        var result = Read(response);
                        if (bIsLicenseLog)
                        {
                            LicenseLog.OutputSuccessfulHttpResponse(response, null, result, string.Empty, this.GetType());
                        }
                        return result;
                    }
                }
                catch (WebException webException) when (webException.Response is HttpWebResponse)
                {
                    // Any HTTP status that comes with a response lands here, not only 400 and 500;
                    // failures with no response fall through to the outer catch.
                    using (var response = (HttpWebResponse)webException.Response)
                    {
                        var result = Read(response);
                        if (bIsLicenseLog)
                        {
                            LicenseLog.OutputErrorHttpResponse(response, null, result, string.Empty, this.GetType());
                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                if (bIsLicenseLog)
                {
                    LicenseLog.OutputException(ex);
                }
                // throw; keeps the original stack trace.
                throw;
            }
        }

        private static TResponse Read(HttpWebResponse response)
        {
            string sBody;
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                sBody = reader.ReadToEnd();
            }
            TResponse result;
            try
            {
                // An empty body or a literal null deserializes to null, which becomes an empty
                // response object.
                result = JsonConvert.DeserializeObject<TResponse>(sBody) ?? new TResponse();
            }
            catch (JsonException)
            {
                // JSON でない応答（エラーページ等）は本文をメッセージとする
                result = new TResponse { Message = sBody };
            }
            // Set after parsing, so the HTTP status overrides any status in the body. Example: a
            // 500 HTML page gives Message set to the page text and StatusCode 500.
            result.StatusCode = (int)response.StatusCode;
            return result;
        }
    }

    /// <summary>ライセンス認証（activate）</summary>
    public class Activate : LicenseApi<ActivateRequest, ActivateResponse>
    {
        protected override string ApiName => "activate";
    }

    /// <summary>ライセンス解除（deactivate）</summary>
    public class Deactivate : LicenseApi<DeactivateRequest, DeactivateResponse>
    {
        protected override string ApiName => "deactivate";
    }
}
