// Stand-in for the BrendanGrant.Helpers.FileAssociation library: reads which program a file
// extension belongs to, and that program's default icon, from the Windows registry
// (HKEY_CLASSES_ROOT) through Microsoft.Win32.Registry.
using System;
using Microsoft.Win32;

namespace BrendanGrant.Helpers.FileAssociation
{
    /// <summary>The registration of a file extension (HKEY_CLASSES_ROOT\.ext).</summary>
    public class FileAssociationInfo
    {
        private readonly string m_sExtension;

        /// <param name="extension">The extension, such as ".txt".</param>
        public FileAssociationInfo(string extension)
        {
            m_sExtension = extension;
        }

        /// <summary>The programmatic ID that the extension points at (the key's default value),
        /// or null when the extension is not registered.</summary>
        public string ProgID
        {
            get
            {
                using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(m_sExtension))
                {
                    return oKey?.GetValue(string.Empty) as string;
                }
            }
        }
    }

    /// <summary>The registration of a program (HKEY_CLASSES_ROOT\ProgID).</summary>
    public class ProgramAssociationInfo
    {
        private readonly string m_sProgId;

        public ProgramAssociationInfo(string progId)
        {
            m_sProgId = progId;
        }

        /// <summary>The program's default icon (its DefaultIcon subkey), or null when it has none.</summary>
        public ProgramIcon DefaultIcon
        {
            get
            {
                using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(m_sProgId + "\\DefaultIcon"))
                {
                    string sValue = oKey?.GetValue(string.Empty) as string;
                    return string.IsNullOrWhiteSpace(sValue) ? null : ProgramIcon.Parse(sValue);
                }
            }
        }
    }

    /// <summary>An icon in a file: the file's path and the icon's index in it.</summary>
    public class ProgramIcon
    {
        private ProgramIcon(string path, int index)
        {
            Path = path;
            Index = index;
        }

        public string Path { get; }

        public int Index { get; }

        /// <summary>Reads a registry icon value such as "%SystemRoot%\app.exe,-101" or "\"C:\app.exe\"",
        /// where a missing index means the first icon (0).</summary>
        internal static ProgramIcon Parse(string value)
        {
            string sPath = value.Trim();
            int nIndex = 0;
            int nComma = sPath.LastIndexOf(',');
            if (nComma >= 0 && int.TryParse(sPath.Substring(nComma + 1).Trim(), out int nParsed))
            {
                nIndex = nParsed;
                sPath = sPath.Substring(0, nComma).Trim();
            }

            return new ProgramIcon(Environment.ExpandEnvironmentVariables(sPath.Trim('"')), nIndex);
        }
    }
}
