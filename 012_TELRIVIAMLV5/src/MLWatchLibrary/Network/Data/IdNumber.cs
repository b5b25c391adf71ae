using System;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Data
{
    /// <summary>
    /// ネットワーク印刷の識別番号（トランザクションID）の発行
    /// </summary>
    internal static class IdNumber
    {
        private static readonly object m_oSyncRoot = new object();
        /// <summary>
        /// The seed is the low 31 bits of the current ticks, so numbers differ between process
        /// starts.
        /// </summary>
        private static uint m_nLastID = (uint)(DateTime.Now.Ticks & 0x7FFFFFFF);

        /// <summary>
        /// トランザクションログに使われていない識別番号を発行する
        /// </summary>
        /// <exception cref="InvalidOperationException">発行できる番号がない場合</exception>
        public static uint PublishID()
        {
            lock (m_oSyncRoot)
            {
                // At most 1000 candidates are tried under the lock. If all of them already have
                // log files, an InvalidOperationException is thrown.
                for (int i = 0; i < 1000; i++)
                {
                    m_nLastID = unchecked(m_nLastID + 1);
                    // 0 is skipped when the counter wraps past uint.MaxValue.
                    if (m_nLastID == 0)
                    {
                        continue;
                    }
                    // A number is free when no .mltlog file with its 8-digit hex prefix exists.
                    if (TransactionLog.GetFiles(m_nLastID).Length == 0)
                    {
                        return m_nLastID;
                    }
                }
            }
            throw new InvalidOperationException();
        }
    }
}
