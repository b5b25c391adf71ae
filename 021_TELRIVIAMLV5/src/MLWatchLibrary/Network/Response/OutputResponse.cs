/*
 * Reply to an Output request: ResponseBase with the type fixed to Output, so it starts as Success,
 * plus a settable record count. RecordCountText renders that count in plain decimal, for example
 * 12 as "12", and Dummy offers a field that is always present but blank.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// OutputReponse
    /// </summary>
    ///--------------------------------------------------------------------------------
    internal class OutputResponse : ResponseBase
    {
        /// <summary>
        /// レコード数
        /// </summary>
        ///--------------------------------------------------------------------------------
        private int m_nRecordCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public OutputResponse(string FunctionTypeString)
            : base(EnumFunctionType.Output, FunctionTypeString)
        {
        }

        /// <summary>
        /// レコード数
        /// </summary>
        ///--------------------------------------------------------------------------------
        public int RecordCount
        {
            get
            {
                return m_nRecordCount;
            }
            set
            {
                m_nRecordCount = value;
            }
        }

        /// <summary>
        /// レコード数テキスト
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string RecordCountText
        {
            get
            {
                return RecordCount.ToString("D");
            }
        }

        /// <summary>
        /// ダミー
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string Dummy
        {
            get
            {
                // Always empty, whatever the record count or code.
                return string.Empty;
            }
        }
    }
}
