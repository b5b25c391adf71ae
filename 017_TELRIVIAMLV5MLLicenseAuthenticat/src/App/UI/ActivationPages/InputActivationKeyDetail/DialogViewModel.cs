/*
 * Carries a product code and an install code, both set by the constructor, as plain settable
 * properties.
 */
namespace TELRIVIA.MLV5.MLLicenseAuthentication.App.UI.ActivationPages.InputActivationKeyDetail
{
    public class DialogViewModel
    {
        public string ProductCode { get; set; }
        public string InstallCode { get; set; }

        public DialogViewModel(string productCode, string installCode)
        {
            this.ProductCode = productCode;
            this.InstallCode = installCode;
        }
    }
}
