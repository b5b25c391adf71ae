/*
 * Reply to a GetCommand request. On top of ResponseBase it carries a record count, command data as
 * text, and command data as raw bytes, all set by whoever builds the reply. The base constructor
 * fixes the function type to GetCommand, so a new instance starts with the Success code.
 * CommandData2 is stored and returned as the same array reference, with no copy, so changes a
 * caller makes to that array show up in the reply.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// GetCommandReponse
    /// </summary>
    ///--------------------------------------------------------------------------------
    internal class GetCommandResponse : ResponseBase
    {
        /// <summary>
        /// レコード数
        /// </summary>
        ///--------------------------------------------------------------------------------
        private int m_nRecordNumber;

        /// <summary>
        /// コマンドデータ1
        /// </summary>
        ///--------------------------------------------------------------------------------
        private string m_sCommandData1;

        /// <summary>
        /// コマンドデータ2
        /// </summary>
        ///--------------------------------------------------------------------------------
        private byte[] m_oCommandData2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public GetCommandResponse(string FunctionTypeString)
            : base(EnumFunctionType.GetCommand, FunctionTypeString)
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
                // Plain decimal with no padding or separators: 42 gives "42", and a negative count
                // keeps its minus sign.
                return RecordNumber.ToString("D");
            }
        }

        /// <summary>
        /// コマンドデータ1
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string CommandData1
        {
            get
            {
                return m_sCommandData1;
            }
            set
            {
                m_sCommandData1 = value;
            }
        }

        /// <summary>
        /// コマンドデータ2
        /// </summary>
        ///--------------------------------------------------------------------------------
        public byte[] CommandData2
        {
            get
            {
                return m_oCommandData2;
            }
            set
            {
                m_oCommandData2 = value;
            }
        }
    }
}
