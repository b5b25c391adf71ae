using System;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Communication Class
    /// </summary>
    abstract class Communication
    {
        #region 物理定数

        protected const byte STX = 0x02;
        protected const byte ETX = 0x03;
        protected const byte ENQ = 0x05;
        protected const byte ACK = 0x06;
        protected const byte NAK = 0x15;

        // プリンタステータス
        protected const byte Communication_Offline = 0x30;
        protected const byte Communication_Offline_RibonNearEnd = 0x31;
        protected const byte Communication_Offline_BufferFull = 0x32;
        protected const byte Communication_Offline_RibonNearEnd_BufferFull = 0x33;

        protected const byte Communication_Receive_BufferNearFull = 0x43;
        protected const byte Communication_Printing_BufferNearFull = 0x49;
        protected const byte Communication_Waiting_BufferNearFull = 0x4F;
        protected const byte Communication_Editing_BufferNearFull = 0x55;

        protected const byte Communication_Receive_RibonNearEnd_BufferNearFull = 0x44;
        protected const byte Communication_Printing_RibonNearEnd_BufferNearFull = 0x4A;
        protected const byte Communication_Waiting_RibonNearEnd_BufferNearFull = 0x50;
        protected const byte Communication_Editing_RibonNearEnd_BufferNearFull = 0x56;

        protected const byte Communication_BufferOver = 0x61;
        protected const byte Communication_HeadOpen = 0x62;
        protected const byte Communication_PaperEnd = 0x63;
        protected const byte Communication_RibonEnd = 0x64;
        protected const byte Communication_MediaError = 0x65;
        protected const byte Communication_SensorError = 0x66;
        protected const byte Communication_HeadError = 0x67;
        protected const byte Communication_CutterError = 0x6A;
        protected const byte Communication_OtherError = 0x6B;

        // ドライバエラー
        protected const int Communication_ErrorAccess = -1;
        protected const int Communication_ErrorParameter = -2;
        protected const int Communication_ErrorAlreadyOpen = -3;
        protected const int Communication_ErrorFoundAccessPoint = -4;

        #endregion

        #region 戻り値

        /// <summary>
        /// 成功
        /// </summary>
        public const int Communication_Success = 0;

        /// <summary>
        /// オープン失敗
        /// </summary>
        public const int Communication_ErrorOpen = -1;

        /// <summary>
        /// データ送信エラー
        /// </summary>
        public const int Communication_ErrorSend = -2;

        /// <summary>
        /// データ受信エラー
        /// </summary>
        public const int Communication_ErrorReceived = -3;

        /// <summary>
        /// データ受信時タイムアウト
        /// </summary>
        public const int Communication_ErrorReceiveTimeOut = -4;

        /// <summary>
        /// データ受信時NAK
        /// </summary>
        public const int Communication_ErrorReceivedNak = -5;

        /// <summary>
        /// Offline
        /// </summary>
        public const int Communication_ErrorOffline = -6;

        /// <summary>
        /// Buffer near full
        /// </summary>
        public const int Communication_ErrorBufferNearFull = -7;

        /// <summary>
        /// Ribbon near end Buffer near full
        /// </summary>
        public const int Communication_ErrorRibonEnd_BufferNearFull = -8;

        /// <summary>
        /// Buffer over
        /// </summary>
        public const int Communication_ErrorBufferOver = -9;

        /// <summary>
        /// 印刷ヘッドが開いています
        /// </summary>
        public const int Communication_ErrorHeadOpen = -10;

        /// <summary>
        /// ペーパー切れ
        /// </summary>
        public const int Communication_ErrorPaperEnd = -11;

        /// <summary>
        /// リボン切れ
        /// </summary>
        public const int Communication_ErrorRibonEnd = -12;

        /// <summary>
        /// 媒体設定エラー
        /// </summary>
        public const int Communication_ErrorMedia = -13;

        /// <summary>
        /// センサ異常
        /// </summary>
        public const int Communication_ErrorSensor = -14;

        /// <summary>
        /// 印字ヘッド異常
        /// </summary>
        public const int Communication_ErrorHead = -15;

        /// <summary>
        /// カッタエラー
        /// </summary>
        public const int Communication_ErrorCutter = -16;

        /// <summary>
        /// 印刷中コマンド異常
        /// </summary>
        public const int Communication_ErrorOther = -17;

        /// <summary>
        /// 受信データ０バイト（Windows　プリンターかどうかのチェックに使用する）
        /// </summary>
        public const int Communication_ErrorReceiveZero = -18;

        /// <summary>
        /// プロトコルが違う
        /// </summary>
        public const int Communication_ErrorProtocol = -19;

        /// <summary>
        /// data送信時タイムアウト
        /// </summary>
        public const int Communication_ErrorSendTimeOut = -20;

        /// <summary>
        /// Bluetoothデバイスが検出できませんでした
        /// </summary>
        public const int Communication_ErrorBTDeviceSearch = -21;

        /// <summary>
        /// 指定されたBluetoothデバイスが見つかりませんでした
        /// </summary>
        public const int Communication_ErrorBTIgnoreAddress = -22;

        /// <summary>
        /// Bluetooth認証PINが間違
        /// </summary>
        public const int Communication_ErrorBTIncorrectPIN = -23;

        /// <summary>
        /// Bluetooth認証用PINを入力してください
        /// </summary>
        public const int Communication_ErrorBTAuthenticate = -24;

        /// <summary>
        /// SAS已经有连接
        /// </summary>
        public const int Communication_ErrorSASConnected = -25;

        /// <summary>
        /// SAS连接超时
        /// </summary>
        public const int Communication_ErrorSASTimeout = -26;

        /// <summary>
        /// SAS CloudPrinter未找到
        /// </summary>
        public const int Communication_ErrorClpNotFound = -27;

        /// <summary>
        /// SASアクセスエラー
        /// </summary>
        public const int Communication_ErrorSASException = -28;
        /// <summary>
        /// サポートしていません
        /// </summary>
        public const int Communication_unsupported = -99;

        #endregion

        #region プロトコル

        /// <summary>
        /// プロトコル
        /// </summary>
        public enum Protocols
        {
            Status3,
            Status4,
        }
        #endregion

        #region フィールド

        /// <summary>
        /// タイムアウト最大値
        /// </summary>
        protected const long timeOutMaximum = 600000L;

        /// <summary>
        /// タイムアウト既定値
        /// </summary>
        protected const long timeOutDefault = 5000L;

        /// <summary>
        /// プロトコル既定値
        /// </summary>
        protected const int protocolDefault = 0;

        /// <summary>
        /// タイムアウト
        /// </summary>
        protected long timeOutValue;

        /// <summary>
        /// プロトコル
        /// </summary>
        private Protocols protocolValue;

        /// <summary>
        /// OutputでACKチェックをするかどうか
        /// </summary>
        private bool OutputAckCheckValue;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Communication()
        {
            this.TimeOut = timeOutDefault;
            this.Protocol = Protocols.Status3;
            this.OutputAckCheck = true;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// タイムアウト
        /// </summary>
        public long TimeOut
        {
            get
            {
                return (this.timeOutValue);
            }
            set
            {
                // Values outside 0 to 600000 are ignored, and the previous timeout is kept.
                if ((0L <= value) && (value <= timeOutMaximum))
                    this.timeOutValue = value;
            }
        }

        /// <summary>
        /// プロトコル
        /// </summary>
        public Protocols Protocol
        {
            get
            {
                return (this.protocolValue);
            }
            set
            {
                this.protocolValue = value;
            }
        }

        /// <summary>
        /// OutputでACKチェックをするかどうか
        /// </summary>
        public bool OutputAckCheck { get => OutputAckCheckValue; set => OutputAckCheckValue = value; }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 印刷開始処理
        /// </summary>
        /// <returns></returns>
        public virtual bool StartDoc()
        {
            return (true);
        }

        /// <summary>
        /// 印刷終了処理
        /// </summary>
        /// <returns></returns>
        public virtual bool EndDoc()
        {
            return (true);
        }

        /// <summary>
        /// BackチェックOUTのチェック
        /// </summary>
        /// <returns></returns>
        protected int CheckStatus(byte status)
        {
            int result = 0;

            switch (status)
            {
                case 0x30:	// Offline
                case 0x31:	// Offline, ribon near end
                case 0x32:	// Offline, buffer full
                case 0x33:	// Offline, buffer full, ribon near end
                    result = Communication_ErrorOffline;
                    break;
                case 0x43:	// Receive, buffer near full
                case 0x49:	// Printing, Buffer near full
                case 0x4F:	// Waiting, buffer near full
                case 0x55:	// Editing, buffer near full
                    result = Communication_ErrorBufferNearFull;
                    break;
                // The comment says buffer full, but this case gives the same code as the other
                // ribbon near end, buffer near full states.
                case 0x44:	// Receive, ribon near end, buffer full
                case 0x4A:	// Printing,ribbon near end, buffer near full
                case 0x50:	// Waiting,ribon near end, buffer near full
                case 0x56:	// Editing,ribon near end, buffer near full
                    result = Communication_ErrorRibonEnd_BufferNearFull;
                    break;
                case 0x61:	// Buffer over
                    result = Communication_ErrorBufferOver;
                    break;
                case 0x62:	// Head open
                    result = Communication_ErrorHeadOpen;
                    break;
                case 0x63:	// Paper end
                    result = Communication_ErrorPaperEnd;
                    break;
                case 0x64:	// Ribon end
                    result = Communication_ErrorRibonEnd;
                    break;
                case 0x65:	// Media error
                    result = Communication_ErrorMedia;
                    break;
                case 0x66:	// Sensor error
                    result = Communication_ErrorSensor;
                    break;
                case 0x67:	// Head error
                    result = Communication_ErrorHead;
                    break;
                case 0x6A:	// Cutter error
                    result = Communication_ErrorCutter;
                    break;
                case 0x6B:	// Other error
                    result = Communication_ErrorOther;
                    break;
                default:
                    break;
            }
            return (result);
        }
        #endregion

        #region 定義

        /// <summary>
        /// プリンターオープン
        /// </summary>
        /// <returns></returns>
        /// <exception cref="TELRIVIA.MLV5.Common.Transfer.Sas.SasException">プリンター接続中</exception>
        public abstract void Open();

        /// <summary>
        /// プリンタークローズ
        /// </summary>
        /// <returns></returns>
        public abstract bool Close();
        /// <summary>
        /// データ出力
        /// </summary>
        /// <param name="byteArray">データ</param>
        /// <param name="ackCount">バイトデータ</param>
        /// <returns></returns>
        public abstract int Output(byte[] byteArray, int ackCount);

        /// <summary>
        /// データ出力処理（BACKチェックステータスOUT）
        /// </summary>
        /// <param name="byteArray">データ</param>
        /// <param name="status">出力ステータス</param>
        /// <param name="ackCount"></param>
        /// <returns></returns>
        public abstract int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount);

        /// <summary>
        /// ステータス取得（BACKチェックステータスOUT）
        /// </summary>
        /// <param name="status">ステータス出力</param>
        /// <returns></returns>
        public abstract int GetStatus(out byte[] status);

        /// <summary>
        /// データ入力
        /// </summary>
        /// <param name="length">入力可能最大データバイト数</param>
        /// <returns></returns>
        public abstract byte[] GetInputData(int length);

        /// <summary>
        /// 入力可能なデータバイト数を返す(入力データチェックに使用する)
        /// </summary>
        /// <returns>入力可能バイト数</returns>
        public abstract int GetInputCount();
        #endregion
    }
}
