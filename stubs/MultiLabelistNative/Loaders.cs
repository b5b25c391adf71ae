// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the native entry points that read MLV4 files.
// The MLV4 layout, sort and printer file formats and their parser are not to be had, so no file can be read here:
// a layout or sort file is reported as unreadable (null), and a printer-file folder gives an array with no printer.
using System.Runtime.InteropServices;

namespace Telrivia.MultiLabelist.LayoutFile.NativeAccess
{
    public static unsafe class NativeFile
    {
        /// <summary>Reads an MLV4 layout file; null when it cannot be read.</summary>
        public static CLayoutMainData* LoadLayoutMainData(string path) => null;

        /// <summary>Reads an MLV4 sort file; null when it cannot be read.</summary>
        public static CFuriwakeMainData* LoadFuriwakeMainData(string path) => null;

        /// <summary>Reads the printer files of a folder; a file that cannot be read adds no printer.</summary>
        public static CPrinterObjectArray* LoadPrinterObjectArray(string folderPath)
        {
            var p = (CPrinterObjectArray*)Marshal.AllocHGlobal(sizeof(CPrinterObjectArray));
            *p = default;
            return p;
        }
    }
}
