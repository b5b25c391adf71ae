using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷履歴の1レコード（印刷した1データ分）
    /// </summary>
    public class PrintHistoryRecord
    {
        /// <summary>
        /// Strings start empty rather than null. Both lists are made only here because their
        /// setters are private, so callers add to them instead of replacing them.
        /// </summary>
        public PrintHistoryRecord(int nRecordNum)
        {
            this.RecordNum = nRecordNum;
            this.LayoutName = string.Empty;
            this.RecordCallKey = string.Empty;
            this.InputData = new List<PrintHistoryInputData>();
            this.DesignData = new List<PrintHistoryDesignData>();
        }

        /// <summary>印刷データのレコード番号</summary>
        public int RecordNum { get; private set; }

        /// <summary>プリンタに送信した日時（未送信の場合は null）</summary>
        public DateTime? SentTime { get; set; }

        /// <summary>印刷時の基準日時</summary>
        public DateTime? BaseTime { get; set; }

        /// <summary>レイアウト名</summary>
        public string LayoutName { get; set; }

        /// <summary>印刷枚数</summary>
        public int PrintQuantity { get; set; }

        /// <summary>呼出キー</summary>
        public string RecordCallKey { get; set; }

        /// <summary>印刷履歴保存対象の入力項目の値（入力順）</summary>
        public List<PrintHistoryInputData> InputData { get; private set; }

        /// <summary>印刷履歴保存対象のデザインオブジェクトの印字値（出力順）</summary>
        public List<PrintHistoryDesignData> DesignData { get; private set; }
    }

    /// <summary>
    /// 印刷履歴の入力項目の値
    /// </summary>
    public class PrintHistoryInputData
    {
        /// <summary>
        /// Null is allowed here and is written as an empty column.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// 印刷履歴のデザインオブジェクトの印字値
    /// </summary>
    public class PrintHistoryDesignData
    {
        public string Value { get; set; }
    }
}
