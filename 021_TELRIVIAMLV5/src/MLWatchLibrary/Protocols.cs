/*
 * Selects between the two COM-visible Protocols values, Status3 (0) and Status4 (1).
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    [ComVisible(true)]
    public enum Protocols
    {
        Status3 = 0,
        Status4 = 1
    }
}
