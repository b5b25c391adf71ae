// The rest of SasClpAccess, brought from the left-out copy in 012 (012_TELRIVIAMLV5/src/Common/CloudPrinter/SasClpAccess.cs):
// the overload that SasClpManager.SetTransferSettings calls and this copy lacks.
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    public partial class SasClpAccess
    {
		/// <summary>
		/// Set Transfer Settings
		/// </summary>
		/// <param name="serverConnectionSettings">A connection setting for server</param>
		public void SetTransferSettings(ServerConnectionSettings serverConnectionSettings)
        {
            if (serverConnectionSettings == null)
            {
                return;
            }

            if (serverConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                // Only settings of type SASConnectionSettings are used. Any other kind is ignored,
                // and the current settings are left unchanged.
                _transferSettings = new SASTransferSettings(serverConnectionSettings.ConnectionSettings as SASConnectionSettings, serverConnectionSettings.ProxyInfoSettings);
				// SoftwareName is copied at this moment, so a later change to the property does
				// not reach settings that are already built.
				_transferSettings.SoftwareName = this.SoftwareName;
			}
        }
    }
}
