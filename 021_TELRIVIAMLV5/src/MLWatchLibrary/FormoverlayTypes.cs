/*
 * Declares four COM-visible FormoverlayTypes values with fixed numbers 0 to 3.
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    [ComVisible(true)]
    public enum FormoverlayTypes
    {
        None = 0,
        Save = 1,
        Load = 2,
        Auto = 3
    }
}
