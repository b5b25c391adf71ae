/*
 * Base for the replies the network functions send back. It holds the function type and its text
 * form, a numeric result code with a message derived from it, and the terminal's transaction ID.
 * The constructor sets Success for the four known function types and InvalidCode for any other, so
 * a reply always has a code. SetCode keeps code and message in step by looking the message up from
 * ResponseCode, while the TransactionLog overload copies both from a stored log instead.
 */
using System;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    /// <summary>
    /// レスポンス基底クラス
    /// </summary>
    ///--------------------------------------------------------------------------------
    internal class ResponseBase
    {
        /// <summary>
        /// 機能種別
        /// </summary>
        ///--------------------------------------------------------------------------------
        private EnumFunctionType m_eFunctionType;

        /// <summary>
        /// 機能種別文字列
        /// </summary>
        ///--------------------------------------------------------------------------------
        private string m_sFunctionType;

        /// <summary>
        /// エラーコード
        /// </summary>
        ///--------------------------------------------------------------------------------
        private int m_nCode;

        /// <summary>
        /// メッセージ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private string m_sMessage;

        /// <summary>
        /// ログに保存する端末からのトランザクションＩＤ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private uint m_nID;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public ResponseBase(EnumFunctionType FunctionType, string FunctionTypeString)
        {
            // Initilize resets every field before the arguments are applied; the code and type it
            // sets are overwritten just below.
            Initilize();

            m_eFunctionType = FunctionType;
            m_sFunctionType = FunctionTypeString;

            // 機能種別の判定
            switch (m_eFunctionType)
            {
                // 正常の場合
                case EnumFunctionType.GetCommand:
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.MakeCommand:
                case EnumFunctionType.Output:
                    // A known function type starts as Success and stays so until SetCode is called
                    // with another code.
                    SetCode((int)EnumResponseCode.Success);
                    break;

                // 異常の場合
                case EnumFunctionType.Unknown:
                default:
                    // Unknown and any value not listed fall here, so an unrecognised function
                    // answers with InvalidCode.
                    SetCode((int)EnumResponseCode.InvalidCode);
                    break;
            }
        }

        /// <summary>
        /// 機能種別
        /// </summary>
        ///--------------------------------------------------------------------------------
        public EnumFunctionType FunctionType
        {
            get
            {
                return m_eFunctionType;
            }
        }

        /// <summary>
        /// 機能種別文字列
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string FunctionTypeString
        {
            get
            {
                return m_sFunctionType;
            }
        }

        /// <summary>
        /// エラーコード
        /// </summary>
        ///--------------------------------------------------------------------------------
        public int Code
        {
            get
            {
                return m_nCode;
            }
        }

        /// <summary>
        /// エラーコードテキスト
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string CodeText
        {
            get
            {
                // Decimal with no padding: 7 gives "7", -1 gives "-1".
                return Code.ToString("D");
            }
        }

        /// <summary>
        /// 成功したか
        /// </summary>
        ///--------------------------------------------------------------------------------
        public bool IsSuccess
        {
            get
            {
                // Compared with ResponseCode.Success; every other code counts as failure, and
                // IsFailed is exactly the opposite.
                return m_nCode == ResponseCode.Success;
            }
        }

        /// <summary>
        /// 失敗しているか
        /// </summary>
        ///--------------------------------------------------------------------------------
        public bool IsFailed
        {
            get
            {
                return !IsSuccess;
            }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string Message
        {
            get
            {
                return m_sMessage;
            }
        }

        /// <summary>
        /// ログに保存する端末からのトランザクションＩＤ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public uint ID
        {
            get
            {
                return m_nID;
            }
            set
            {
                m_nID = value;
            }
        }

        /// <summary>
        /// ログに保存する端末からのトランザクションＩＤのテキスト
        /// </summary>
        ///--------------------------------------------------------------------------------
        public string IDText
        {
            get
            {
                // Hexadecimal with no padding: ID 255 gives "FF", 4096 gives "1000".
                return ID.ToString("X");
            }
        }

        /// <summary>
        /// エラーコード設定
        /// </summary>
        ///--------------------------------------------------------------------------------
        public void SetCode(int ResponseCode, object[] Params = null)
        {
            m_nCode = ResponseCode;
            // The message is looked up again from the function type, the new code and Params on
            // each call, so after this overload Message always matches Code; Params defaults to
            // null.
            m_sMessage = global::TELRIVIA.MLV5.MLWatchLibrary.Network.Response.ResponseCode.GetMessage(FunctionType, Code, Params);
        }

        internal void SetCode(EnumResponseCode ResponseCode, object[] Params)
        {
            // Takes the enum value and forwards it as an integer.
            SetCode((int)ResponseCode, Params);
        }

        /// <summary>
        /// ログからレスポンスを設定する。
        /// </summary>
        ///--------------------------------------------------------------------------------
        /// <remarks>
        /// [用途] Ver3.1.8~のGetStatus変更
        /// </remarks>
        /// <param name="Log">ログ情報</param>
        ///--------------------------------------------------------------------------------
        public void SetCode(TransactionLog Log, string FunctionType)
        {
            // ログがない場合
            if (Log == null)
            {
                // In this method FunctionType is the string parameter, which hides the property of
                // the same name. A missing log gives NoneLog.
                SetCode((int)EnumResponseCode.NoneLog);
            }
            // プリントパターン名が異なる場合
            else if (Log.Type != FunctionType)
            {
                // A log of another type answers NotMatchPrintPatternName.
                SetCode((int)EnumResponseCode.NotMatchPrintPatternName);
            }
            else
            {
                // A matching log supplies code and message as stored, without
                // ResponseCode.GetMessage, so Message is whatever was logged.
                m_nCode = Log.ResponseCode;
                m_sMessage = Log.Message;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void Initilize()
        {
            m_nCode = 0;
            m_sMessage = string.Empty;
            m_eFunctionType = EnumFunctionType.Unknown;
            m_nID = 0;
        }
    }
}
