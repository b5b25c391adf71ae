/*
 * COM-visible data format choice among Tsv, Csv and Prn, numbered 0 to 2.
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    [ComVisible(true)]
    public enum PrnDataTypes
    {
        Tsv = 0,
        Csv = 1,
        Prn = 2
    }
}
