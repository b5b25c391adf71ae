/*
 * Code-behind for a user control that, once loaded, gives keyboard focus to the current-layout
 * radio button if that button is enabled.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.File.UI.CreateHeadTailPages
{
    /// <summary>
    /// Interaction logic for Layout.xaml
    /// </summary>
    public partial class Layout : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructors

        public Layout()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handling Methods
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A disabled control cannot take focus, so when it is disabled focus stays wherever it
            // already was.
            if (this.rdoCurrentLayout.IsEnabled)
            {
                rdoCurrentLayout.Focus();
            }
        }
        #endregion
    }
}
