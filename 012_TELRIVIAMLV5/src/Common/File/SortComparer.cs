/*
 * Sorts file names in natural order through the Windows shlwapi StrCmpLogicalW call, so file2
 * sorts before file10. That call is available only on Windows.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Common.File
{
    sealed class Interop
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }

    /// <summary>
    /// 檔案名稱自然排序比較
    /// </summary>
    public sealed class FileNameNaturalSortComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {

            return Interop.StrCmpLogicalW(x, y);
        }
    }

    /// <summary>
    /// 檔案名稱自然排序比較(FileInfo Class)
    /// </summary>
    public sealed class FileInfoNaturalSortComparer : IComparer<System.IO.FileInfo>
    {
        public int Compare(System.IO.FileInfo x, System.IO.FileInfo y)
        {
            // Only the Name is compared, so the same name in different folders compares as equal.
            return Interop.StrCmpLogicalW(x.Name, y.Name);
        }
    }
}
