/*
 * Answers a request whose function type is not recognised. Nothing is parsed or executed. The
 * reply is just the received function string, the whole received message is logged as an undefined
 * request, and the instance disposes itself as soon as the reply has been taken.
 */
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    /// <summary>
    /// 未定義の関数を定義したクラスです。
    /// </summary>
    internal class Unknown : FunctionBase
    {
        #region コンストラクタ+デストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="FunctionTypeString">UK,XX等のファンクション</param>
        public Unknown(string FunctionTypeString) :
            base()
        {
            // The response is tagged Unknown but keeps the raw function string, so the reply
            // echoes back what was received.
            m_oResponse = new ResponseBase(EnumFunctionType.Unknown, FunctionTypeString);
        }

        #endregion コンストラクタ+デストラクタ


        public override void ParseReceivedMessage()
        {
        }

        public override void Execute()
        {
        }

        public override void OnGotSendMessage()
        {
            // No background work exists, so disposal can follow immediately once the reply is
            // taken.
            Dispose();
        }

        public override string GetSendMessage()
        {
            return this.Response.FunctionTypeString;
        }


        #region パブリックメソッド (通知用)

        /// <summary>
        /// メッセージ処理結果のイベントログを記録します。
        /// </summary>
        public override void OutputEventLog()
        {
            object[] args = new object[] { m_sReceivedMessage };

            m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchUndefinedRequest, args);
        }

        #endregion パブリックメソッド (通知用)
    }
}
