/*
 * Declares the registry constants and advapi32 entry points that AcrobatReader.GetRegistryValue
 * uses to open a key, read its default value and close the key again.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows32APIのレジストリ機能に関するパラメータを扱います。
    /// </summary>
    public class Reg32
    {
        public const int ERROR_SUCCESS = 0;
        public const uint HKEY_LOCAL_MACHINE = 0x80000002;
        public const int READ_CONTROL = 0x00020000;
        public const int SYNCHRONIZE = 0x00100000;
        public const int STANDARD_RIGHTS_READ = (READ_CONTROL);
        public const int KEY_QUERY_VALUE = 0x0001;
        public const int KEY_ENUMERATE_SUB_KEYS = 0x0008;
        public const int KEY_NOTIFY = 0x0010;
        /// <summary>
        /// Standard Win32 read access: (0x20000 | 0x1 | 0x8 | 0x10) &amp; ~0x100000 gives 0x20019.
        /// </summary>
        public const int KEY_READ = ((STANDARD_RIGHTS_READ | KEY_QUERY_VALUE | KEY_ENUMERATE_SUB_KEYS | KEY_NOTIFY) & ~SYNCHRONIZE);
        public const int MAX_PATH = 260;

        /// <summary>
        /// Ansi marshaling, so the subkey name is passed as an 8-bit string; only the query below
        /// uses the wide-character form.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, EntryPoint = "RegOpenKeyEx")]
        public static extern int RegOpenKeyEx(uint hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

        /// <summary>
        /// Wide-character entry point, so string data comes back as UTF-16 bytes; lpType is passed
        /// as 0 so no value type is returned, and lpData may be null to ask only for the size.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "RegQueryValueExW")]
        public static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, uint lpReserved, uint lpType, byte[] lpData, ref int lpcbData);

        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegCloseKey")]
        public static extern int RegCloseKey(UIntPtr hKey);
    }
}
