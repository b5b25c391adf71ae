/*
 * COM-visible three-way switch; None = 2 is a third choice beside Off and On.
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    [ComVisible(true)]
    public enum OutCutTypes
    {
        Off = 0,
        On = 1,
        None = 2
    }
}
