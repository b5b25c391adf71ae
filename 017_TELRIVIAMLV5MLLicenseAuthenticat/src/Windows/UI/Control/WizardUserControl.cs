/*
 * Base class for the license wizard's pages. Each page sets which host buttons are visible,
 * whether it stays on the host's page stack, and its help id. It overrides NextPage and BackPage
 * to return the page to show, where the base returns null. A page that sets
 * IsHandle_ExecuteNextPage can be given one advance handler through SetExecutNextPage and raise it
 * to move the wizard forward on its own. LoadLicenseSettings gives pages a settings object,
 * falling back to a new default one.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control
{
    public class WizardUserControl : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        /// <summary>
        /// Executes the next page.
        /// </summary>
        internal virtual event EventHandler ExecuteNextPage;

        /// <summary>
        /// False by default, so SetExecutNextPage ignores handlers unless a derived page sets it.
        /// </summary>
        public bool IsHandle_ExecuteNextPage { get; protected set; } = false;

        public bool IsAddPageStack { get; protected set; } = true;

        public Visibility btnBack_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnLater_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnChangeDevice_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnNext_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnFinish_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnSaveExit_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnYes_Visibility { get; protected set; } = Visibility.Collapsed;

        public Visibility btnNo_Visibility { get; protected set; } = Visibility.Collapsed;

        public string HelpId { get; protected set; } = string.Empty;
        
        /// <summary>
        /// Returning null tells the host to stay on the current page.
        /// </summary>
        public virtual WizardUserControl NextPage()
        {
            return null;
        }

        public virtual WizardUserControl BackPage()
        {
            return null;
        }

        /// <summary>
        /// Sets the handler of executing next page.
        /// </summary>
        /// <param name="eExecuteNextPage">The event handler.</param>
        public virtual void SetExecutNextPage(EventHandler eExecuteNextPage)
        {
            // The handler is stored only when the page has opted in and none is set yet, so later
            // calls with another handler leave the first one in place.
            if(this.ExecuteNextPage == null && this.IsHandle_ExecuteNextPage)
            {
                this.ExecuteNextPage = eExecuteNextPage;
            }
        }

        /// <summary>
        /// Loads the LicenseSettings.
        /// </summary>
        /// <returns>LicenseSettings object.</returns>
        protected TELRIVIA.MLV5.Authenticate.LicenseSettings LoadLicenseSettings()
        {
            TELRIVIA.MLV5.Authenticate.LicenseSettings oLicenseSettings = null;

            try
            {
                Exception exception;
                oLicenseSettings = TELRIVIA.MLV5.Authenticate.LicenseSettings.Load(out exception);

                if(exception != null)
                {
                    // A load error is passed on with false and does not stop the method, which
                    // still returns a settings object.
                    HandleException(exception, false);
                }
            }
            catch(Exception exception)
            {
                HandleException(exception, false);
            }
            finally
            {
                // Whether loading threw, reported an error or returned nothing, callers get a
                // default LicenseSettings instead of null.
                if(oLicenseSettings == null)
                {
                    oLicenseSettings = new TELRIVIA.MLV5.Authenticate.LicenseSettings();
                }
            }

            return oLicenseSettings;
        }
    }
}
