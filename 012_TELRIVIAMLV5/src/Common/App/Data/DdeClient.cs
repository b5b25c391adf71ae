namespace TELRIVIA.MLV5.Common.App.Data
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DDE（DDEML）のクライアントです。サーバーに接続して、コマンド文字列を実行させます。
    /// </summary>
    public class DdeClient : IDisposable
    {
        #region Win32
        private const uint APPCMD_CLIENTONLY = 0x00000010;
        private const uint DMLERR_NO_ERROR = 0;
        private const int CP_WINUNICODE = 1200;
        private const uint XTYP_EXECUTE = 0x4050;
        /// <summary>
        /// Execute waits at most 60000 ms (60 seconds) for the server to finish a command.
        /// </summary>
        private const uint TIMEOUT_MS = 60000;

        private delegate IntPtr DdeCallback(uint uType, uint uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hData, UIntPtr dwData1, UIntPtr dwData2);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DdeInitialize(ref uint pidInst, DdeCallback pfnCallback, uint afCmd, uint ulRes);

        [DllImport("user32.dll")]
        private static extern bool DdeUninitialize(uint idInst);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr DdeCreateStringHandle(uint idInst, string psz, int iCodePage);

        [DllImport("user32.dll")]
        private static extern bool DdeFreeStringHandle(uint idInst, IntPtr hsz);

        [DllImport("user32.dll")]
        private static extern IntPtr DdeConnect(uint idInst, IntPtr hszService, IntPtr hszTopic, IntPtr pCC);

        [DllImport("user32.dll")]
        private static extern bool DdeDisconnect(IntPtr hConv);

        [DllImport("user32.dll")]
        private static extern IntPtr DdeClientTransaction(byte[] pData, uint cbData, IntPtr hConv, IntPtr hszItem, uint wFmt, uint wType, uint dwTimeout, out uint pdwResult);

        [DllImport("user32.dll")]
        private static extern uint DdeGetLastError(uint idInst);
        #endregion

        private uint m_nInstance;
        private IntPtr m_hConversation;
        // Kept in a field so the garbage collector does not free the delegate DDEML calls back.
        private readonly DdeCallback m_oCallback;

        public DdeClient()
        {
            // Every callback returns IntPtr.Zero. The instance is initialized client-only, so it
            // is never asked to serve transactions.
            m_oCallback = (uType, uFmt, hConv, hsz1, hsz2, hData, dwData1, dwData2) => IntPtr.Zero;
        }

        /// <summary>
        /// サーバーに接続します。
        /// </summary>
        /// <param name="sService">サービス名</param>
        /// <param name="sTopic">トピック名</param>
        /// <param name="sMessage">接続できなかった理由</param>
        /// <returns>接続できたか</returns>
        public bool Connect(string sService, string sTopic, out string sMessage)
        {
            sMessage = string.Empty;
            // A second Connect while a conversation is open reuses it and ignores the new service
            // and topic names. Dispose first to switch servers.
            if (m_hConversation != IntPtr.Zero)
            {
                return true;
            }
            // One DDEML instance is created and reused across reconnects. Only Dispose releases
            // it.
            if (m_nInstance == 0)
            {
                uint nResult = DdeInitialize(ref m_nInstance, m_oCallback, APPCMD_CLIENTONLY, 0);
                if (nResult != DMLERR_NO_ERROR)
                {
                    // Reset to zero so a later Connect retries DdeInitialize rather than reusing
                    // an id from a failed call.
                    m_nInstance = 0;
                    sMessage = string.Format("DdeInitialize failed (0x{0:X4})", nResult);
                    return false;
                }
            }

            // The string handles are needed only for DdeConnect. They are freed in finally even if
            // the call throws.
            IntPtr hService = DdeCreateStringHandle(m_nInstance, sService, CP_WINUNICODE);
            IntPtr hTopic = DdeCreateStringHandle(m_nInstance, sTopic, CP_WINUNICODE);
            try
            {
                m_hConversation = DdeConnect(m_nInstance, hService, hTopic, IntPtr.Zero);
            }
            finally
            {
                DdeFreeStringHandle(m_nInstance, hService);
                DdeFreeStringHandle(m_nInstance, hTopic);
            }
            if (m_hConversation == IntPtr.Zero)
            {
                // The conversation handle stays zero, so a later Connect tries again with the same
                // instance.
                sMessage = string.Format("DdeConnect {0}|{1} failed (0x{2:X4})", sService, sTopic, DdeGetLastError(m_nInstance));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 接続したサーバーにコマンドを実行させます。
        /// </summary>
        /// <exception cref="InvalidOperationException">接続していない、または実行に失敗した場合。</exception>
        public void Execute(string sCommand)
        {
            if (m_hConversation == IntPtr.Zero)
            {
                throw new InvalidOperationException("DDE: not connected");
            }
            // The instance is a Unicode one, so the execute string is sent null-terminated in UTF-16;
            // DDEML converts it for an ANSI server.
            byte[] oData = System.Text.Encoding.Unicode.GetBytes(sCommand + "\0");
            uint nResult;
            // An execute transaction takes no item handle and format 0. Only a zero data handle is
            // treated as failure; nResult is not inspected.
            IntPtr hData = DdeClientTransaction(oData, (uint)oData.Length, m_hConversation, IntPtr.Zero, 0, XTYP_EXECUTE, TIMEOUT_MS, out nResult);
            if (hData == IntPtr.Zero)
            {
                throw new InvalidOperationException(string.Format("DDE execute failed (0x{0:X4})", DdeGetLastError(m_nInstance)));
            }
        }

        public void Dispose()
        {
            // The conversation is closed before the instance is uninitialized. Both fields are
            // zeroed, so calling Dispose twice does nothing more.
            if (m_hConversation != IntPtr.Zero)
            {
                DdeDisconnect(m_hConversation);
                m_hConversation = IntPtr.Zero;
            }
            if (m_nInstance != 0)
            {
                DdeUninitialize(m_nInstance);
                m_nInstance = 0;
            }
            GC.SuppressFinalize(this);
        }
    }
}
