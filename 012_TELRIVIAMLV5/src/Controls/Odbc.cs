using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ODBC API(odbc32.dll)の呼び出し
    ///   ODBCドライバの接続ダイアログ(OdbcDriverDialog)が使う関数。
    /// </summary>
    internal static class Odbc
    {
        private const string DllName = "odbc32.dll";

        /// <summary>SQL_SUCCESS(0)またはSQL_SUCCESS_WITH_INFO(1)なら成功</summary>
        public static bool SQL_SUCCEEDED(short nReturnCode)
        {
            // Clearing the low bit maps 0 and 1 to 0. Other codes stay nonzero, for example -1
            // stays nonzero as -2, and 100 stays 100.
            return (nReturnCode & ~1) == 0;
        }

        [DllImport(DllName)]
        public static extern short SQLAllocEnv(out IntPtr EnvironmentHandle);

        [DllImport(DllName)]
        public static extern short SQLAllocConnect(IntPtr EnvironmentHandle, out IntPtr ConnectionHandle);

        /// <summary>
        /// The wide entry point takes UTF-16 strings, and its lengths count characters, not bytes.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Unicode, EntryPoint = "SQLDriverConnectW")]
        public static extern short SQLDriverConnect(IntPtr ConnectionHandle, IntPtr WindowHandle, string InConnectionString, short StringLength1,
            StringBuilder OutConnectionString, short BufferLength, out short StringLength2Ptr, ushort DriverCompletion);

        /// <summary>
        /// Handles are released in reverse order: disconnect, then free the connection, then free
        /// the environment.
        /// </summary>
        [DllImport(DllName)]
        public static extern short SQLDisconnect(IntPtr ConnectionHandle);

        [DllImport(DllName)]
        public static extern short SQLFreeConnect(IntPtr ConnectionHandle);

        [DllImport(DllName)]
        public static extern short SQLFreeEnv(IntPtr EnvironmentHandle);
    }
}
