/*
 * Defines the library's numeric error codes as constants in the nested struct Error, grouped by
 * feature: communication, print job clearing, activation, code and file loading, preview,
 * Bluetooth, counters, continuous-form printing, MLSend, and printer driver handling. Callers read
 * them as ConstBase.Error.NAME, and because they are const, each value is copied into the calling
 * code at compile time. Values are not unique across names, and several blocks are not in numeric
 * order.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary
{
    /// <summary>
    /// 定数クラス
    /// </summary>
    internal class ConstBase
    {
        /// <summary>
        /// Error
        /// </summary>
        public struct Error
        {
            //---------------------------------------------
            //通信
            //---------------------------------------------
            public const int COMMUNICATION_SETTING = 1;
            /// <summary>
            /// Communication codes run contiguously from the setting error at 1 up to 14, leaving
            /// 15 to 20 unused before print job clearing starts at 21.
            /// </summary>
            public const int COMMUNICATION_DONOTDEVICE = 2;
            public const int COMMUNICATION_OPENED = 3;
            public const int COMMUNICATION_OPEN = 4;
            public const int COMMUNICATION_UNOPEN = 5;
            public const int COMMUNICATION_CLOSE = 6;
            public const int COMMUNICATION_SEND = 7;
            public const int COMMUNICATION_SENDTIMEOUT = 8;
            public const int COMMUNICATION_RECV = 9;
            public const int COMMUNICATION_RECVTIMEOUT = 10;
            public const int COMMUNICATION_NAK_RECV = 11;
            public const int COMMUNICATION_PROTOCOL = 12;
            public const int COMMUNICATION_CLOUDAUTHSETTING = 13;
            public const int COMMUNICATION_CLOUDAUTHPROXY = 14;

            //---------------------------------------------
            //キャンセル印刷
            //---------------------------------------------
            public const int CLEARPRINTJOB_FAILED_PRINTER_NAME = 21;
            /// <summary>
            /// Print job clearing uses only 21 and 22, and 23 to 30 stay free before activation
            /// starts at 31.
            /// </summary>
            public const int CLEARPRINTJOB_FAILED_ClEAR_JOB = 22;

            //---------------------------------------------
            //アクティベーション
            //---------------------------------------------
            public const int AUTHENTICATE_UNEXECUTED = 31;
            /// <summary>
            /// Activation codes fill 31 through 39 without gaps, ending with the color layout
            /// check.
            /// </summary>
            public const int AUTHENTICATE_NOTEXISTFILE = 32;
            public const int AUTHENTICATE_IOERROR = 33;
            public const int AUTHENTICATE_INVALIDFORMAT = 34;
            public const int AUTHENTICATE_FALSIFICATED = 35;
            public const int AUTHENTICATE_EXPIRED = 36;
            public const int AUTHENTICATE_MISMATCHEDKEY = 37;
            public const int AUTHENTICATE_MISMATCHEDAPLICATION = 38;
            public const int AUTHENTICATE_NOTALLOWCOLORLAYOUT = 39;

            //---------------------------------------------
            //コード定義
            //---------------------------------------------
            public const int CODE_LOAD_LAYOUT = 51;
            public const int CODE_LOAD_PRINTER = 52;
            /// <summary>
            /// The global, head and tail load codes sit at 100 to 102 although they are declared
            /// between 52 and 53, so a lookup must go by value rather than by position in this
            /// block.
            /// </summary>
            public const int CODE_LOAD_GLOBAL = 100;
            public const int CODE_LOAD_HEAD = 101;
            public const int CODE_LOAD_TAIL = 102;
            public const int CODE_FIND_CUT_COMMAND = 53;
            public const int CODE_COMMAND_EMPTY = 54;
            /// <summary>
            /// CODE_INVALID_COLLOR_FUNCTION further down also equals 55, so a switch over these
            /// codes can use only one of the two names as a case label, because C# rejects
            /// duplicate case values.
            /// </summary>
            public const int CODE_DONOT_SUPORT = 55;
            public const int CODE_INVALID_ARRAY = 56;
            public const int CODE_INVALID_PRNDATA = 57;
            /// <summary>
            /// After 57 the values jump to 61 and 67, then to 80 and 81 for certificates, and the
            /// numbers in between are not defined in this struct.
            /// </summary>
            public const int CODE_INVALID_FILEVER = 61;
            public const int CODE_INVALID_FIELD_NAME = 67; //改行コードエスケープで追加エラー
            public const int CODE_CERTIFICATES_NOT_EXIST = 80;
            public const int CODE_CERTIFICATES_MULTI_EXIST = 81;
            /// <summary>
            /// Sequence errors while saving layout and global data take 120 and 121.
            /// </summary>
            public const int CODE_SAVE_LAYOUT_SEQUENCE_ERROR = 120;
            public const int CODE_SAVE_GLOBAL_SEQUENCE_ERROR = 121;
            public const int CODE_BAD_BITMAP = 130;
            /// <summary>
            /// The two unknown-error codes, 201 and 202, are listed before 150 to 154, so the
            /// values that follow drop back down.
            /// </summary>
            public const int CODE_UNKNOWN_ERROR1 = 201;
            public const int CODE_UNKNOWN_ERROR2 = 202;
            public const int CODE_CANNOT_USE_BDC32 = 150;
            public const int CODE_MISMATCH_SETTINGS_LAYOUT = 151;
            public const int CODE_MISMATCH_SETTINGS_HEADER = 152;
            public const int CODE_MISMATCH_SETTINGS_TAIL = 153;
            public const int CODE_INVALID_COLOR_FILE = 154;

            //---------------------------------------------
            //HVプレビュー用エラー定義
            //---------------------------------------------
            public const int CODE_PREVIEW_NOT_EXIST_DATA = 500;
            /// <summary>
            /// Preview codes fill 500 through 506 in order.
            /// </summary>
            public const int CODE_PREVIEW_NOT_EXIST_WINDOW = 501;
            public const int CODE_PREVIEW_LOAD_IMAGE = 502;
            public const int CODE_PREVIEW_INVALID_BMP_NAME = 503;
            public const int CODE_PREVIEW_CREATE_DIR = 504;
            public const int CODE_PREVIEW_CREATE_BMP_FILE = 505;
            public const int CODE_PREVIEW_WRITER_FILE = 506;

            //---------------------------------------------
            //Bluetooth用エラー用定義
            //---------------------------------------------
            public const int CODE_BLUETOOTH_AUTH_SEARCH = 700;      //Bluetooth認証機器検索失敗
            public const int CODE_BLUETOOTH_INVALID_ADDRESS = 701;  //Bluetoothアドレス不正
            public const int CODE_BLUETOOTH_INVALID_PIN = 702;      //Bluetooth認証pin不正
            public const int CODE_BLUETOOTH_AUTH_ERROR = 703;       //Bluetooth認証失敗

            //ページカウンタ機能用エラー
            public const int CODE_COUNTER_NOTSUPPORT = 800;

            //連帳印刷追加属性のエラー
            public const int CODE_MULTISHEET_QTY = 801;
            /// <summary>
            /// Continuous-form attribute errors follow the counter code 800 and use 801 to 804.
            /// </summary>
            public const int CODE_PRINTQTY_EMPTY = 802;
            public const int CODE_FORMOVERLAY_TYPE = 803;
            public const int CODE_INVALID_PRNDATAARRAY = 804;

            //用紙ガイド印刷で追加ラベル未設定時のエラー
            public const int CODE_EMPTY_HEAD = 820;
            /// <summary>
            /// Guide printing takes 820 and 821 for an empty head or tail label.
            /// </summary>
            public const int CODE_EMPTY_TAIL = 821;

            //CODE_DONOT_SUPORT = 55とかぶってるが念のため定義だけ
            public const int CODE_INVALID_COLLOR_FUNCTION = 55;

            /// <summary>
            /// This value of 210 lies below the MLSend block of 219 to 222 but is declared outside
            /// it.
            /// </summary>
            public const int CODE_CANNOT_USE_JSON_LIBRARY = 210;

            //---------------------------------------------
            //MLSendでのエラー定義
            //---------------------------------------------
            public const int CODE_SAS_EXCEPTION = 219;  // 処理中のエラー SSC的には Failure ユーザにはず～っと"表示中"の通知を出す
            public const int CODE_SAS_ERROR = 220;      // 現時点ではSAS認証エラー
            public const int CODE_SAS_TIMEOUT = 221;    // USBポーリングタイムアウト
            /// <summary>
            /// Unlike its neighbours, this code has no CODE_ prefix, so a search by that prefix
            /// will not find it.
            /// </summary>
            public const int SAS_ACCOUNT_EDITION_ERROR = 222; //ライセンス情報取得失敗。メールアドレス未登録の可能性とユーザ操作跨ぎの事故対策

            //---------------------------------------------
            //プリンタドライバ名取得でのエラー定義
            //---------------------------------------------
            public const int CODE_PRINTER_INVALID_DRIVERTYPE = 900;     //プリンタ名指定のパラメータの書式が誤っている
            /// <summary>
            /// Printer driver and printer handling codes run 900 through 912 without gaps.
            /// </summary>
            public const int CODE_PRINTER_UNSPECIFIED_DRIVERNAME = 901; //プリンタ名指定のパラメータが未指定
            public const int CODE_PRINTER_INVALID_DRIVERNAME = 902;     //プリンタ名指定のパラメータに無効な文字列
            public const int CODE_PRINTER_NOTFOUND_DRIVERNAME = 903;    //プリンタ名指定のパラメータからプリンタが検索できない
            public const int CODE_PRINTER_SPECIFIEDDRIVERNAME_NOT_SATOPRINTER = 904; //プリンタ名指定のパラメータがSATOプリンタではない
            public const int CODE_PRINTER_INVALID_PAUSETYPE = 905;      //プリンタ停止指定のパラメータが無効な文字列
            public const int CODE_PRINTER_PAUSE_FAILED = 906;           //プリンタ一時停止失敗
            public const int CODE_PRINTER_RESUME_FAILED = 907;          //プリンタ一時停止解除失敗
            public const int CODE_PRINTER_SPECIFIED_JOB_CLEAR_FAILED = 908; //指定したドキュメントのジョブクリア失敗
            public const int CODE_PRINTER_JOB_CLEAR_PARTIALLY_FAILED = 909; //すべてのジョブクリアが一部失敗
            public const int CODE_PRINTER_DOCUMENTNAME_NOT_FOUND = 910; //指定したドキュメントが存在しない
            public const int CODE_INVALID_GETDRVNAMELIST = 911;         //ドライバ名一覧取得失敗
            public const int CODE_PRINTER_ACCESS_FAILED = 912;          //プリンタへのアクセスに失敗
        }
    }
}
