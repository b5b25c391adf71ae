/*
 * Binding context for the main window. It keeps the window reference and reads resource strings
 * through it, giving an empty string when the lookup throws.
 */
namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI
{
    internal class MainViewModel : MainCmdBase
    {
        public MainViewModel(Main view)
        {
            View = view;
        }

        public Main View { get; set; }

        private string GetResourceString(string sKey)
        {
            try
            {
                this.View.GetResourceString(sKey);
                return this.View.GetResourceString(sKey);
            }
            catch
            {
                return "";
            }
        }
    }
}
