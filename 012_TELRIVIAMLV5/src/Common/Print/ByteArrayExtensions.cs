namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// バイト列の拡張メソッド（印刷コマンドの作成で使う）
    /// </summary>
    internal static class ByteArrayExtensions
    {
        /// <summary>バイト列を 16 進数の文字列にする（LibString.ToHexStringFromBytes と同じ）</summary>
        public static string ToHexStringFromBytes(this byte[] oBytes)
        {
            // Only forwards the call, so both methods give the same text for any input.
            return LibString.ToHexStringFromBytes(oBytes);
        }
    }
}
