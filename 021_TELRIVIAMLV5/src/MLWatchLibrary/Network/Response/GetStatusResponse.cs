/*
 * Reply to a GetStatus request: ResponseBase with the type fixed to GetStatus, so it starts as
 * Success, plus a settable record count. RecordNumberText renders that count in plain decimal, for
 * example 3 as "3", and Dummy offers a field that is always present but blank.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// GetStatusReponse
    /// </summary>
    ///--------------------------------------------------------------------------------
    internal class GetStatusResponse : ResponseBase
    {
        /// <summary>
        /// レコード数
        /// </summary>
        ///--------------------------------------------------------------------------------
        private int m_nRecordNumber;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public GetStatusResponse(string FunctionTypeString)
            : base(EnumFunctionType.GetStatus, FunctionTypeString)
        {
        }

        /// <summary>
        /// レコード数
        /// </summary>
        ///--------------------------------------------------------------------------------
        public int RecordNumber
        {
            get
            {
                return m_nRecordNumber;
            }
            set
            {
                m_nRecordNumber = value;
            }
        }

        /// <summary>
        /// レコード数テキスト
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string RecordNumberText
        {
            get
            {
                return RecordNumber.ToString("D");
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
