/*
 * Holds four display strings for a license-authentication failure, and offers two static helpers
 * that extract a status text and a detail message for a details dialog. One helper reads a
 * SasException and the other a WebException. Both helpers swallow any exception raised while
 * reading, so their out parameters keep whatever was assigned before the failure.
 */
using System;
using System.Net;

namespace TELRIVIA.MLV5.Common.Transfer.Error
{
    /// <summary>
    /// 認証エラーデータ
    /// </summary>
    public class AuthenticationErrorData
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_sErrorMessage;

        /// <summary>
        /// 詳細エラーステータス
        /// </summary>
        private string m_sDetailStatus;

        /// <summary>
        /// 詳細エラーメッセージ
        /// </summary>
        private string m_sDetailMessage;

        /// <summary>
        /// MLV Enterprise Edition
        /// </summary>
        private string m_sEdition;

        /// <summary>
        /// エラーメッセージメッセージ
        /// </summary>
        public string ErrorMessage
        {
            get { return m_sErrorMessage; }
            set { m_sErrorMessage = value; }
        }

        /// <summary>
        /// 詳細エラーステータス
        /// </summary>
        public string DetailStatus
        {
            get { return m_sDetailStatus; }
            set { m_sDetailStatus = value; }
        }

        /// <summary>
        /// 詳細エラーメッセージ
        /// </summary>
        public string DetailMessage
        {
            get { return m_sDetailMessage; }
            set { m_sDetailMessage = value; }
        }

        /// <summary>
        /// MLV Enterprise Edition
        /// </summary>
        public string Edition
        {
            get { return m_sEdition; }
            set { m_sEdition = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AuthenticationErrorData()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ErrorMessage">エラーメッセージ</param>
        /// <param name="DetailStatus">詳細エラーステータス</param>
        /// <param name="DetailMessage">詳細エラーメッセージ</param>
        /// <param name="Editon">MLV Enterprise Edition</param>
        public AuthenticationErrorData(
            string ErrorMessage,
            string DetailStatus = null,
            string DetailMessage = null,
            string Editon = null
            )
        {
            // The optional parameters default to null, so the one-argument form leaves the detail
            // status, detail message and edition null.
            m_sErrorMessage = ErrorMessage;
            m_sDetailStatus = DetailStatus;
            m_sDetailMessage = DetailMessage;
            m_sEdition = Editon;
        }

        /// <summary>
        /// 詳細ダイアログメッセージを取得する
        /// </summary>
        /// <param name="oSASException">SASエラー</param>
        /// <param name="sStatus">ステータス</param>
        /// <param name="sMessage">詳細メッセージ</param>
        public static void GetDetailDialogMessage(Transfer.Sas.SasException oSASException, out string sStatus, out string sMessage)
        {
            sStatus = string.Empty;
            sMessage = string.Empty;

            try
            {
                // The numeric status is rendered with ToString, so a 403 response yields "403".
                sStatus = oSASException.ErrorResponse.Status.ToString();
                sMessage = oSASException.DetailMessage;
            }
            catch
            {
                // 何もしない
            }
        }

        /// <summary>
        /// 詳細ダイアログメッセージを取得する
        /// </summary>
        /// <param name="oException">エラー</param>
        /// <param name="sStatus">ステータス</param>
        /// <param name="sMessage">詳細メッセージ</param>
        public static void GetDetailDialogMessage(Exception oException, out string sStatus, out string sMessage)
        {
            // Only a WebException fills the outputs. Any other exception type, including null,
            // leaves both strings empty.
            sStatus = string.Empty;
            sMessage = string.Empty;

            if (oException is WebException)
            {
                WebException oWebException = oException as WebException;

                try
                {
                    sStatus = oWebException.Status.ToString();
                    sMessage = oWebException.Message;

                    // For protocol errors, the HTTP code is appended. For example, a 404 response
                    // gives "ProtocolError (404)". A null Response leaves plain "ProtocolError". A
                    // Response that is not an HttpWebResponse throws InvalidCastException, which
                    // is caught, and the status and message already set are kept.
                    if (oWebException.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse oHttpWebResponse = (HttpWebResponse)(oWebException.Response);
                        sStatus += (oHttpWebResponse != null ? " (" + ((int)oHttpWebResponse.StatusCode).ToString() + ")" : string.Empty);
                    }
                }
                catch
                {
                    // 何もしない
                }
            }
        }

        /// <summary>
        /// Copies the four string references. Strings are immutable, so the copy is effectively
        /// independent.
        /// </summary>
        public AuthenticationErrorData Clone()
        {
            return new AuthenticationErrorData()
            {
                ErrorMessage = ErrorMessage,
                DetailStatus = DetailStatus,
                DetailMessage = DetailMessage,
                Edition = Edition,
            };
        }
    }
}
