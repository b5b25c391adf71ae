/*
 * Declares kernel32 imports: MulDiv scales an int by a ratio using a 64-bit intermediate, and
 * GetUserGeoID returns the user's geographic ID for a class.
 */
using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Win32APIs
{
    internal class Kernel32
    {
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);

        public enum GeoClass { Nation = 16, Region = 14 }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern int GetUserGeoID(GeoClass geoClass);
    }
}
