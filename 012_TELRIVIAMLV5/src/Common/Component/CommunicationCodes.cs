namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// 通信クラスの処理結果。0 は成功、失敗は Communication の Communication_Error* と同じ負の値
    /// （対応する定数の無いものは、それらと重ならない負の値）。
    /// </summary>
    internal enum E_CommunicationError
    {
        /// <summary>成功</summary>
        NO_ERROR = Communication.Communication_Success,
        /// <summary>接続していない・接続できない</summary>
        BEFORE_CONNECT = Communication.Communication_ErrorOpen,
        /// <summary>送信に失敗</summary>
        SEND_DATA = Communication.Communication_ErrorSend,
        /// <summary>受信に失敗</summary>
        RECEIVE = Communication.Communication_ErrorReceived,
        /// <summary>受信のタイムアウト</summary>
        RECEIVE_TIME_OUT = Communication.Communication_ErrorReceiveTimeOut,
        /// <summary>NAK を受信</summary>
        NAK = Communication.Communication_ErrorReceivedNak,
        /// <summary>受信データが無い</summary>
        NO_DATA = Communication.Communication_ErrorReceiveZero,
        /// <summary>受信データが手順に合わない</summary>
        BAD_DATA = Communication.Communication_ErrorProtocol,
        /// <summary>送信のタイムアウト</summary>
        TIME_OUT = Communication.Communication_ErrorSendTimeOut,
        /// <summary>この通信では使えない操作</summary>
        NOT_SUPPORTED = Communication.Communication_unsupported,
        /// <summary>通信路（ポート・スプール）を作れない</summary>
        CREATE_TRANSPORT = -30,
        /// <summary>引数が不正</summary>
        PARAMETER = -31,
    }

    /// <summary>
    /// Bluetooth 接続の結果。0 は成功、失敗は Communication の Communication_ErrorBT* と同じ値。
    /// </summary>
    internal enum E_BLUETOOTHRESULT
    {
        /// <summary>成功</summary>
        SUCCESS = Communication.Communication_Success,
        /// <summary>デバイスの検索に失敗</summary>
        SEARCH_ERROR = Communication.Communication_ErrorBTDeviceSearch,
        /// <summary>アドレスが不正・見つからない</summary>
        ADDRESS_INVALID = Communication.Communication_ErrorBTIgnoreAddress,
        /// <summary>PIN コードが違う</summary>
        PINCODE_ERROR = Communication.Communication_ErrorBTIncorrectPIN,
        /// <summary>認証できない</summary>
        NOT_AUTHENTICATE = Communication.Communication_ErrorBTAuthenticate,
    }

    /// <summary>
    /// プリンターとの通信手順の制御文字
    /// </summary>
    internal enum Command : byte
    {
        /// <summary>テキスト開始</summary>
        STX = 0x02,
        /// <summary>テキスト終了</summary>
        ETX = 0x03,
        /// <summary>問い合わせ（状態の要求）</summary>
        ENQ = 0x05,
        /// <summary>肯定応答</summary>
        ACK = 0x06,
        /// <summary>否定応答</summary>
        NAK = 0x15,
    }
}

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// ステータス要求（ENQ）への応答の、STX と ETX を除いた中の位置（ステータス3・4 共通の先頭部分）
    /// </summary>
    internal enum ReceiveStatus
    {
        /// <summary>ジョブ ID（2 バイト）</summary>
        POSITION_JOBID = 0,
        /// <summary>プリンターの状態（1 バイト）</summary>
        POSITION_PRTSTS = 2,
        /// <summary>残り枚数（6 バイト）</summary>
        POSITION_REMAIN = 3,
        /// <summary>ジョブ名（16 バイト、ステータス4 だけ）</summary>
        POSITION_JOBNAME = 9,
    }
}
