/*
 * Defines a lingual user control whose constructor only runs InitializeComponent.
 */
namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
  public partial class Debug : TELRIVIA.MLV5.Controls.LingualUserControl
  {
    public Debug() { InitializeComponent(); }
  }
}
