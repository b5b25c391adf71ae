/*
 * Gives user controls localized text lookup and a shared way to report exceptions. Strings come
 * from the control's resource lookup and pass through LibString.ConvertEscapeSequence; the
 * formatting overload fills placeholders from its arguments. HandleException always writes the
 * exception to the application log and, unless told not to, shows an error message built from a
 * localized text and the exception message.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Controls
{
    public class LingualUserControl : UserControl
    {
        #region public

        /// <summary>
        /// リソースから文字列を取得
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <returns>文字列</returns>
        public string GetString(string sKey)
        {
            // FindResource searches the control, its ancestors and the application resources, and
            // throws when the key is not found. A resource that is not a string becomes null
            // through the as-cast.
            string sString = this.FindResource(sKey) as string;
            return LibString.ConvertEscapeSequence(sString);
        }

        /// <summary>
        /// リソースから文字列を取得し、引数入りの文字列に作り替え
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <param name="oArgs">引数</param>
        /// <returns>文字列</returns>
        public string GetString(string sKey, params Object[] oArgs)
        {
            string sString = GetString(sKey);
            // A missing or empty string, or one whose placeholders do not match the arguments,
            // yields null instead of an exception.
            if (string.IsNullOrEmpty(sString))
            {
                return null;
            }
            // 作成した文字列を返却
            try
            {
                return string.Format(sString, oArgs);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// リソースを取得
        /// </summary>
        /// <param name="oKey">キー</param>
        /// <returns>オブジェクト</returns>
        public object GetResource(object oKey)
        {
            // This also throws when the key is not found, so callers that may pass unknown keys
            // have to handle that.
            return this.FindResource(oKey);
        }


        /// <summary>
        /// 例外情報広告メッセージ
        /// </summary>
        /// <param name="sTextKey">テキストキー</param>
        /// <param name="oException">例外</param>
        public void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            // テキストキーから文字列を取得
            bool bErrorGetString = false;
            string sText = string.Empty;
            try
            {
                // An empty key skips the lookup, so only the exception text is shown. If the
                // lookup throws, sText stays empty with the same result.
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sText = string.Empty;
                }
                else
                {
                    sText = GetString(sTextKey);
                }
            }
            catch
            {
                bErrorGetString = false;
            }
            if (bErrorGetString == false)
            {
                StringBuilder sbMessage = new StringBuilder();
                // The localized text, when present, goes on its own first line, followed by the
                // exception message.
                if (string.IsNullOrEmpty(sText) == false)
                {
                    sbMessage.AppendLine(sText);
                }
                if (oException != null)
                {
                    sbMessage.Append(oException.Message);
                }
                MessageBoxBase.ShowErrorLevelMessage(sbMessage.ToString(), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// 例外情報ハンドリング
        /// </summary>
        /// <param name="oException">例外</param>
        /// <param name="bShowMessage">メッセージを表示するか</param>
        public void HandleException(Exception oException, bool bShowMessage = true)
        {
            // An empty key makes the message carry only the exception text.
            HandleException("", oException, bShowMessage);
        }

        /// <summary>
        /// 例外情報ハンドリング
        /// </summary>
        /// <param name="sTextKey">テキストキー</param>
        /// <param name="oException">例外</param>
        /// <param name="bShowMessage">メッセージを表示するか</param>
        public void HandleException(string sTextKey, Exception oException, bool bShowMessage)
        {
            // 例外ログ出力
            Manager.App.OutputExceptionLog(oException);
            // Logging happens whether or not a message is shown, so passing false still records
            // the exception.
            if (bShowMessage)
            {
                // 例外情報広告メッセージ
                ShowExceptionMessage(sTextKey, oException);
            }
        }
        #endregion
    }
}
