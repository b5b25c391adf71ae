// Stand-in for the Sentinel HASP .NET API (assembly hasp_net_windows, namespace Aladdin.HASP),
// the interface to a USB licence dongle. These machines have no dongle, so the stand-in never
// finds one: every query and log-in answers HaspNotFound and nothing is ever logged in, and the
// HASP licence path refuses, as it does on a PC without the dongle.
namespace Aladdin.HASP
{
    /// <summary>The outcome of a dongle call.</summary>
    public enum HaspStatus
    {
        StatusOk,
        HaspNotFound
    }

    /// <summary>A session with a licence dongle.</summary>
    public class Hasp
    {
        /// <summary>Asks the attached dongles for the information that <paramref name="format"/> lists.
        /// No dongle is attached, so <paramref name="info"/> is left as it is.</summary>
        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            return HaspStatus.HaspNotFound;
        }

        /// <summary>Logs in to a dongle; there is none to log in to.</summary>
        public HaspStatus Login(string vendorCode)
        {
            return HaspStatus.HaspNotFound;
        }

        public bool IsLoggedIn()
        {
            return false;
        }

        /// <summary>Logs out; no session was ever open.</summary>
        public HaspStatus Logout()
        {
            return HaspStatus.HaspNotFound;
        }
    }
}
