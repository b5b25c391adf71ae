/*
 * Owns the main window and forwards grid operations to its conversion view. The window is built
 * lazily by the Main property. Each forwarding method goes through Main, so calling one before
 * ShowMain also creates the window.
 */
namespace TELRIVIA.MLV5.MLConvert.Windows
{
    public class Manager : Common.CommonManagerBase
    {
        private TELRIVIA.MLV5.MLConvert.Windows.UI.Main m_oMain = null;

        public TELRIVIA.MLV5.MLConvert.Windows.UI.Main Main {
            get {
                // If construction fails, the error is logged, shown to the user, and null is
                // returned. The field stays null, so the next access tries to build the window
                // again.
                if (m_oMain == null) {
                    try {
                        m_oMain = new TELRIVIA.MLV5.MLConvert.Windows.UI.Main();
                    }
                    catch (System.Exception eError) {
                        TELRIVIA.MLV5.MLConvert.Manager.App.HandleException(eError, false);
                        Controls.MessageBoxBase.ShowErrorLevelMessage(Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(eError));
                    }
                }
                return m_oMain;
            }
        }

        public Manager()
            : base()
        {
        }

        public bool ShowMain()
        {
            try {
                // Returns false, after logging and showing the error, if creating or showing the
                // window throws.
                this.Main.Show();
                return true;

            } catch (System.Exception eError) {
                TELRIVIA.MLV5.MLConvert.Manager.App.HandleException(eError, false);
                Controls.MessageBoxBase.ShowErrorLevelMessage(Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(eError));
                return false;
            }
        }

        public void BestFitConvertList()
        {
            this.Main.convertview.BestFitConvertList();
        }

        public void EditingChangeConvertList(bool bIsEnable)
        {
            this.Main.convertview.EditingChangeConvertList(bIsEnable);
        }

        public void SetGridFocus(TELRIVIA.MLV5.MLConvert.MLConvert.Data.ConvertItem oItem)
        {
            this.Main.convertview.SetGridFocus(oItem);
        }

        public void AllClearMlSortSymbol()
        {
            this.Main.convertview.AllClearMlSortSymbol();
        }

        public void ConvertListRefresh()
        {
            // Re-reads the grid's bound data; Main calls this on every size change.
            this.Main.convertview.grdCtrl.RefreshData();
        }
    }
}
