/*
 * Shows the ODBC driver's connection dialog over a WPF window and captures the connection string
 * the user builds. ShowDialog allocates an ODBC environment and connection, lets the driver prompt
 * the user through SQLDriverConnect, then disconnects. It hands the completed string to
 * LibOdbc.AnalyzeConnectionString, which fills the three fields that the read-only properties
 * return. The properties reflect only the latest call.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;
using System.Windows.Interop;

namespace TELRIVIA.MLV5.Controls
{
    public class OdbcDriverDialog
    {
        /// <summary>
        /// Each of the three fields is reset to empty at the start of every ShowDialog call, so
        /// after a cancel or an exception the properties return empty strings instead of an earlier
        /// result.
        /// </summary>
        private string m_SecureConnectionString = string.Empty;
        private string m_SecureUserID = string.Empty;
        private string m_SecurePassword = string.Empty;

        public OdbcDriverDialog()
        {
        }

        public string SecureConnectionString
        {
            get
            {
                return m_SecureConnectionString;
            }
        }

        public string SecureUserID
        {
            get
            {
                return m_SecureUserID;
            }
        }

        public string SecurePassword
        {
            get
            {
                return m_SecurePassword;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        public EnumResult ShowDialog(Window OwnerWindow)
        {
            m_SecureConnectionString = string.Empty;
            m_SecureUserID = string.Empty;
            m_SecurePassword = string.Empty;

            // The native dialog needs a Win32 parent handle, so the owner must already have a
            // presentation source; a window without one makes the cast yield null and the Handle
            // read throw.
            IntPtr MyWin32Window = (PresentationSource.FromVisual(OwnerWindow) as HwndSource).Handle;
            IntPtr Environment = IntPtr.Zero;
            IntPtr Connection = IntPtr.Zero;
            short Rtn = 0;

            try
            {
                // Allocate the ODBC Environment
                Rtn = Odbc.SQLAllocEnv(out Environment);
                if (!Odbc.SQL_SUCCEEDED(Rtn))
                {
                    throw new InsufficientMemoryException(Manager.GetString("MessageBoxText.SQLAllocEnvFailed"));
                }

                // Allocate the ODBC connection
                Rtn = Odbc.SQLAllocConnect(Environment, out Connection);
                if (!Odbc.SQL_SUCCEEDED(Rtn))
                {
                    throw new InsufficientMemoryException(Manager.GetString("MessageBoxText.SQLAllocConnectFailed"));
                }

                // Connect to the DSN using driver dialog.
                string InString = "";
                System.Text.StringBuilder str = new System.Text.StringBuilder(1024);
                short out_length = 0;
                Rtn = Odbc.SQLDriverConnect(Connection, MyWin32Window, InString, (short)InString.Length, str, 1024, out out_length, 2);
                // A first failure other than return code 100 triggers one retry with a null input
                // string. Code 100 is let through like success, and out_length then decides the
                // result.
                if (!Odbc.SQL_SUCCEEDED(Rtn) && Rtn != 100)
                {
                    // conditionless version
                    Rtn = Odbc.SQLDriverConnect(Connection, MyWin32Window, null, 0, str, 1024, out out_length, 2);
                }
                if (!Odbc.SQL_SUCCEEDED(Rtn) && Rtn != 100)
                {
                    throw new InvalidOperationException(Manager.GetString("MessageBoxText.SQLDriverConnectFailed"));
                }

                // Disconnect.
                Odbc.SQLDisconnect(Connection);

                // User responded, parse and save response
                if (out_length > 0)
                {
                    // A non-empty completed string means the user confirmed, and the parser splits
                    // it into connection string, user ID and password; a zero length returns
                    // Cancel.
                    LibOdbc.AnalyzeConnectionString(str.ToString(), out m_SecureConnectionString, out m_SecureUserID, out m_SecurePassword);
                    return EnumResult.OK;
                }
                return EnumResult.Cancel;
            }
            finally
            {
                // Free the connection
                if (Connection != IntPtr.Zero)
                {
                    // This cleanup runs in finally even when an exception was thrown, and each
                    // handle is freed only if its allocation left it non-zero.
                    Odbc.SQLFreeConnect(Connection);
                }

                // Free the environment
                if (Environment != IntPtr.Zero)
                {
                    Odbc.SQLFreeEnv(Environment);
                }
            }
        }

        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// These constants hold the same keys that ShowDialog passes to
                    /// Manager.GetString for its exception messages.
                    /// </summary>
                    public const string SQLAllocEnvFailed = "MessageBoxText.SQLAllocEnvFailed";
                    public const string SQLAllocConnectFailed = "MessageBoxText.SQLAllocConnectFailed";
                    public const string SQLDriverConnectFailed = "MessageBoxText.SQLDriverConnectFailed";
                }
            }
        }
    }
}
