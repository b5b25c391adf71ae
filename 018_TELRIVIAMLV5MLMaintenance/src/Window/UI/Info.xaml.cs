/*
 * Buttons that open the application's environment, file-search and version views by delegating
 * each click to the matching App method.
 */
using TELRIVIA.MLV5.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
  using static TELRIVIA.MLV5.MLMaintenance.Manager;

  public partial class Info : LingualUserControl
  {
    #region - Constructors -
    public Info()
    {
      InitializeComponent();
    }
    #endregion

    #region - Private Method -
    private void btnShowEnvironment_Click(object sender, RoutedEventArgs e)
    {
      App.ShowEnvironment();
    }

    private void btnShowFileSearch_Click(object sender, RoutedEventArgs e)
    {
      App.ShowFileSearch(true, true, true, true, true, true, true, true);
    }

    private void btnShowVersion_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      App.ShowVersion();
    }
    #endregion
  }
}
