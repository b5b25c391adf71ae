/*
 * Serializes a typed object to JSON with Json.NET and writes it as the body of a given
 * HttpWebRequest; set JsonObject first, then call Build once.
 */
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// Json形式の"Request"作成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class JsonBodyBuilder<T>
    {
        private HttpWebRequest HttpWebRequest { get; }

        public JsonBodyBuilder(HttpWebRequest httpWebRequest)
        {
            HttpWebRequest = httpWebRequest;
        }

        public T JsonObject { get; set; }

        public void Build()
        {
            // Json形式に変換
            var jsonObject = JsonConvert.SerializeObject(JsonObject);

            // Disposing the writer closes the request stream, so Build is the last write to the
            // body, and the request's method and headers must be set before it because
            // HttpWebRequest will not accept them once the request stream has been obtained.
            using (StreamWriter streamWriter = new StreamWriter(HttpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(jsonObject);
            }
        }
    }
}
