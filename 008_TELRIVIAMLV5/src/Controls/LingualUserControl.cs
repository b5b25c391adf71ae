/*
 * Base user control that looks up strings in the WPF resource tree, optionally formats them with
 * arguments, and turns a resource key plus an exception into message text when HandleException is
 * asked to show it.
 */
using System;
using System.Text;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    public class LingualUserControl : UserControl
    {
        public string GetString(string sKey)
        {
            // FindResource throws when the key is not in the resource tree, and the as cast gives
            // null for a resource that is not a string.
            return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
        }

        public string GetString(string sKey, params object[] oArgs)
        {
            string sFormat = GetString(sKey);

            // A missing or empty format returns null without formatting. A format that
            // string.Format rejects, such as "{1}" with a single argument, also returns null.
            if (string.IsNullOrEmpty(sFormat) == true)
            {
                return null;
            }

            try
            {
                return string.Format(sFormat, oArgs);
            }
            catch
            {
                return null;
            }
        }

        public object GetResource(object oKey)
        {
            return this.FindResource(oKey);
        }

        public void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            bool isExceptionMassage = false;

            string msg = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(sTextKey) == true)
                {
                    msg = string.Empty;
                }
                else
                {
                    msg = GetString(sTextKey);
                }
            }
            catch
            {
                // A failed lookup, such as a key missing from the resources, leaves the text empty
                // instead of propagating the exception.
                msg = string.Empty;
            }

            if (isExceptionMassage == false)
            {
                StringBuilder message = new StringBuilder();
                if (string.IsNullOrEmpty(msg) == false)
                {
                    message.AppendLine(msg);
                }
                if (oException != null)
                {
                    message.Append(oException.Message);
                }
            }

        }

        public void HandleException(Exception oException, bool bShowMessage)
        {
            this.HandleException("", oException, bShowMessage);
        }

        public void HandleException(string sTextKey, Exception oException, bool bShowMessage)
        {
            // With bShowMessage false, the exception is not acted on here.
            if (bShowMessage == true)
            {
                ShowExceptionMessage(sTextKey, oException);
            }
        }
    }
}
