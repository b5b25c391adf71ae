namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Data
{
    /// <summary>
    /// ネットワーク印刷で受け取った印刷データの1レコード（CSV の項目）
    /// </summary>
    internal class PrintRecord
    {
        public PrintRecord(string[] RecordValue)
        {
            // The array is kept as passed, so later changes made by the caller show through.
            this.RecordValue = RecordValue;
        }

        /// <summary>レコードの項目値</summary>
        public string[] RecordValue { get; private set; }
    }
}
