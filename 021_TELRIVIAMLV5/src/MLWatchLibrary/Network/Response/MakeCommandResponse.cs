/*
 * Holds the record count of a MakeCommand response, built on ResponseBase with the function type
 * fixed to MakeCommand, and offers that count as text too.
 */
using System.Net.Sockets;
using System.Windows;



namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// レスポンスクラス
    /// </summary>
    class MakeCommandResponse : ResponseBase
    {
        /// <summary>
        /// レコード件数
        /// </summary>
        private int m_nRecordCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="FunctionTypeString">受信応答行</param>
        public MakeCommandResponse(string FunctionTypeString) : base(EnumFunctionType.MakeCommand, FunctionTypeString)
        {
        }

        /// <summary>
        /// レコード件数
        /// </summary>
        public int RecordCount
        {
            get { return this.m_nRecordCount; }
            // No range check is made, so a negative count is stored as given.
            set { this.m_nRecordCount = value; }
        }

        /// <summary>
        /// レコード件数の文字列型へのキャスト
        /// </summary>
        public string RecordCountText
        {
            // The "D" format gives plain decimal digits with no grouping, so 1234 becomes "1234"
            // and -5 becomes "-5".
            get { return this.RecordCount.ToString("D"); }
        }

        /// <summary>
        /// ダミープロパティ
        /// </summary>
        public string Dummy
        {
            // Always yields an empty string, whatever the response holds.
            get { return string.Empty; }
        }
    }
}
