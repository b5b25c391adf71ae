/*
 * Turns a request object into a URL-encoded query string by sending it through JSON into a string
 * dictionary, encoding that with FormUrlEncodedContent and reading the result synchronously.
 */
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// QueryEncode形式の取得
    /// </summary>
    internal class JsonQueryEncodedString<T>
    {
        /// <summary>
        /// Json形式"Request"から、QueryEncode形式の文字列を取得
        /// </summary>
        /// <param name="request"></param>
        public static string Parse(T request)
        {
            var json = JsonConvert.SerializeObject(request);
            // Only top-level properties survive, and each value must be readable as a string. For
            // example, {"a":"x y","b":"1"} gives a=x+y&b=1 after encoding.
            var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

            // QueryEncode形式に変換
            var encodedContent = new FormUrlEncodedContent(dictionary);

            // QueryEncode形式の取得
            return encodedContent.ReadAsStringAsync().Result;
        }
    }
}
