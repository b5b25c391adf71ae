using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLFileManagerService.Interops
{
    /// <summary>
    /// Win32 calls: the logged-on user's session and token, and messages shown in that session.
    /// </summary>
    internal static class Interop
    {
        /// <summary>
        /// The members keep the Win32 order from zero, because State in WTS_SESSION_INFO is
        /// marshalled as this enum's ordinal.
        /// </summary>
        public enum WTS_CONNECTSTATE_CLASS
        {
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        /// <summary>
        /// DuplicateToken takes this level as an int, so the ordinals must stay in order:
        /// SecurityImpersonation is 2.
        /// </summary>
        public enum SECURITY_IMPERSONATION_LEVEL
        {
            SecurityAnonymous,
            SecurityIdentification,
            SecurityImpersonation,
            SecurityDelegation
        }

        /// <summary>
        /// The sequential layout must match the native struct field for field. LPStr pairs with the
        /// ANSI entry point, which is the default without CharSet.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WTS_SESSION_INFO
        {
            public uint SessionID;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pWinStationName;
            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// When no session is attached to the console, this returns 0xFFFFFFFF.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint WTSGetActiveConsoleSessionId();

        /// <summary>
        /// The block returned in ppSessionInfo must be released with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSEnumerateSessions(IntPtr hServer, int reserved, int version, out IntPtr ppSessionInfo, out uint pCount);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// With CharSet.Unicode, titleLength and messageLength are byte counts, so each is twice
        /// the string length.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WTSSendMessage(IntPtr hServer, uint sessionId, string pTitle, int titleLength, string pMessage, int messageLength, uint style, int timeout, out int pResponse, bool bWait);

        /// <summary>
        /// Token handles from this call and from DuplicateToken must be released with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DuplicateToken(IntPtr existingTokenHandle, int impersonationLevel, ref IntPtr duplicateTokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
