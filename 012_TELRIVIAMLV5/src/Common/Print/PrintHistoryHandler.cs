using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷中に印刷履歴レコードを集めるハンドラ。
    /// <para>
    /// 印刷スレッドが SeekRecord で対象レコードを切り替え、AddDesginData でデザインオブジェクトの印字値を加え、
    /// OnSentPrinter でプリンタへ送信した日時を付ける。Freeze 以降はレコードを加えない。
    /// 印刷後、印刷履歴ファイルへの書き込み側が DequeueRecord で送信順にレコードを取り出す。
    /// </para>
    /// </summary>
    public class PrintHistoryHandler
    {
        /// <summary>
        /// Every member locks this object, because the print thread adds values while the writer
        /// side dequeues.
        /// </summary>
        private readonly object m_oSyncRoot = new object();

        /// <summary>作成順のレコード（取り出し待ち）</summary>
        private readonly Queue<PrintHistoryRecord> m_oRecords = new Queue<PrintHistoryRecord>();

        /// <summary>値を加えているレコード</summary>
        private PrintHistoryRecord m_oCurrent;

        private bool m_bFrozen;

        /// <summary>
        /// 値を加えるレコードを、指定のレコード番号のものに切り替える（同じ番号なら続けて加える）
        /// </summary>
        public void SeekRecord(int nRecordNum)
        {
            lock (m_oSyncRoot)
            {
                // Only back-to-back calls with the same number continue a record. For 1, 2, 1
                // there are three records, and the second record 1 is a new one.
                if (m_bFrozen || (m_oCurrent != null && m_oCurrent.RecordNum == nRecordNum))
                {
                    return;
                }
                m_oCurrent = new PrintHistoryRecord(nRecordNum);
                m_oRecords.Enqueue(m_oCurrent);
            }
        }

        /// <summary>
        /// 現在のレコードにデザインオブジェクトの印字値を加える
        /// </summary>
        public void AddDesginData(PrintHistoryDesignData oDesignData)
        {
            lock (m_oSyncRoot)
            {
                // Values that arrive before the first SeekRecord, after Freeze, or after the
                // current record was dequeued are dropped.
                if (m_bFrozen || m_oCurrent == null || oDesignData == null)
                {
                    return;
                }
                m_oCurrent.DesignData.Add(oDesignData);
            }
        }

        /// <summary>
        /// まだ送信日時のないレコードに、プリンタへ送信した日時と基準日時を付ける
        /// </summary>
        public void OnSentPrinter(DateTime dtSentTime, DateTime dtBaseTime)
        {
            lock (m_oSyncRoot)
            {
                // Every record not yet stamped gets the same send time, so all records seeked
                // since the last send share one time.
                foreach (var oRecord in m_oRecords)
                {
                    if (!oRecord.SentTime.HasValue)
                    {
                        oRecord.SentTime = dtSentTime;
                        oRecord.BaseTime = dtBaseTime;
                    }
                }
            }
        }

        /// <summary>
        /// 印刷の終了。以降はレコードも値も加えない
        /// </summary>
        public void Freeze()
        {
            lock (m_oSyncRoot)
            {
                m_bFrozen = true;
                m_oCurrent = null;
            }
        }

        /// <summary>
        /// 最も古いレコードを取り出す（ない場合は空のレコード）
        /// </summary>
        public PrintHistoryRecord DequeueRecord()
        {
            lock (m_oSyncRoot)
            {
                if (m_oRecords.Count == 0)
                {
                    // The result is never null. An empty queue gives record number 0 with no send
                    // time and no values.
                    return new PrintHistoryRecord(0);
                }
                var oRecord = m_oRecords.Dequeue();
                // Once a record is dequeued it gets no more values, and a later SeekRecord with
                // the same number starts a new record.
                if (oRecord == m_oCurrent)
                {
                    m_oCurrent = null;
                }
                return oRecord;
            }
        }
    }
}
