/*
 * Reads the whole body of an HttpWebResponse as text and deserializes it into T with Json.NET.
 */
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// Json形式の"Parser"作成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class JsonBodyParser<T>
    {
        public T Parse(HttpWebResponse httpWebResponse)
        {
            // ストリームの読込
            using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                // Json形式の"ボディ部分"の取得
                var jsonObject = streamReader.ReadToEnd();

                // Disposing the reader also closes the response stream, so the body can be read
                // only once per response.
                return JsonConvert.DeserializeObject<T>(jsonObject);
            }
        }
    }
}
