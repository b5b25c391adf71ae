/*
 * Holds the outcome of printing one record during a divided PrintJob file print: the record
 * number, the copy count, the system time it was printed, any exception caught during that print,
 * and whether output took place. The constructor sets all five values at once. Each property reads
 * or writes one field, and the setter writes only when the new value differs, so a property has no
 * other side effect.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// PrintJobファイル分割印刷当たりのレコードの印刷情報
    /// </summary>
    public class DividePrintJobFilePrintData
    {
        /// <summary>
        /// レコード番号
        /// </summary>
        private Int64 m_lRecordNum;
        /// <summary>
        /// 印刷枚数
        /// </summary>
        private Int32 m_nPrintQtys;
        /// <summary>
        /// 印刷済みのシステム日付時刻
        /// </summary>
        private Nullable<System.DateTime> m_dtPrintedSystemDateTime;
        /// <summary>
        /// PrintJobファイル分割印刷でExceptionがあった場合にセットする
        /// </summary>
        private Exception m_oException;
        /// <summary>
        /// PrintJobファイル分割印刷での出力の有無
        /// </summary>
        private Boolean m_bIsOutput;

        /// <summary>コンストラクタ。</summary>
        /// <param name="lRecordNum">レコード番号</param>
        /// <param name="nPrintQtys">印刷枚数　</param>
        /// <param name="dtPrintedSystemDateTime">印刷済みのシステム日付時刻</param>
        /// <param name="oException">PrintJobファイル分割印刷でExceptionがあった場合にセットする</param>
        /// <param name="bIsOutput">PrintJobファイル分割印刷での出力の有無</param>
        public DividePrintJobFilePrintData(Int64 lRecordNum, Int32 nPrintQtys, Nullable<System.DateTime> dtPrintedSystemDateTime, Exception oException, Boolean bIsOutput)
        {
            // Values are stored exactly as given, with no range check, so a negative record number
            // or quantity is kept as it is.
            this.m_lRecordNum = lRecordNum;
            this.m_nPrintQtys = nPrintQtys;
            // The nullable type lets no print time be recorded, and a null argument is stored as
            // null.
            this.m_dtPrintedSystemDateTime = dtPrintedSystemDateTime;
            // The exception is only held by reference here. It is not rethrown or inspected by
            // this class.
            this.m_oException = oException;
            this.m_bIsOutput = bIsOutput;
        }

        // レコード番号
        public Int64 RecordNum
        {
            get { return m_lRecordNum; }
            set { if (m_lRecordNum != value) { m_lRecordNum = value; } }
        }

        /// <summary>
        /// 印刷枚数
        /// </summary>
        public Int32 PrintQtys
        {
            get { return m_nPrintQtys; }
            set { if (m_nPrintQtys != value) { m_nPrintQtys = value; } }
        }

        /// <summary>
        /// 印刷済みのシステム日付時刻
        /// </summary>
        public Nullable<System.DateTime> PrintedSystemDateTime
        {
            get { return m_dtPrintedSystemDateTime; }
            // Nullable comparison with != treats null and a time as different and two nulls as
            // equal, so setting null over null leaves the field as it was.
            set { if (m_dtPrintedSystemDateTime != value) { m_dtPrintedSystemDateTime = value; } }
        }

        /// <summary>
        /// PrintJobファイル分割印刷でExceptionがあった場合にセットする
        /// </summary>
        public Exception Exception
        {
            get { return m_oException; }
            set { if (m_oException != value) { m_oException = value; } }
        }

        /// <summary>
        /// PrintJobファイル分割印刷での出力の有無
        /// </summary>
        public Boolean IsOutput
        {
            get { return m_bIsOutput; }
            set { if (m_bIsOutput != value) { m_bIsOutput = value; } }
        }
    }
}
