namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// サーバ（SAS）API 呼び出しのプロセス共通設定。
    /// プログラムは起動時に保守設定の「SAS API 呼出しログ」を渡し、SasLog はこれが有効ならログを出力する。
    /// </summary>
    public sealed class SasManager
    {
        private static readonly SasManager m_oInstance = new SasManager();

        private SasManager()
        {
        }

        /// <summary>プロセスで共有するインスタンス</summary>
        public static SasManager Instance
        {
            get { return m_oInstance; }
        }

        /// <summary>SAS API 呼び出しをログ出力するか</summary>
        public bool LogOutputEnabled { get; set; }
    }
}
