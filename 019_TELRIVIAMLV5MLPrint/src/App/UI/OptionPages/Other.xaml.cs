/*
 * Sets up the "Other" options page. The constructor fills the reference-location combo box with
 * items built from EnumFileReferenceLocation. When the app reports no online license, it disables
 * that group and attaches an explanatory tooltip.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLPrint.App.UI.OptionPages
{
    /// <summary>
    /// オプション設定画面の「その他」画面
    /// </summary>
    public partial class Other : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructors
        public Other()
        {
            this.InitializeComponent();

            // setup combobox items
            this.popReferenceSettings.ItemsSource = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumFileReferenceLocation));

            // Add tooltips
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsOnlineLicense == false)
            {
                this.grdFileReferenceLocation.IsEnabled = false;
                this.grdFileReferenceLocation.ToolTip = TELRIVIA.MLV5.MLPrint.Manager.App.GetBaseString("ToolTip.OnlineLicenseOnly");
                // WPF hides tooltips on disabled elements by default. This makes the tooltip
                // appear anyway, so the user can see why the group is off.
                ToolTipService.SetShowOnDisabled(this.grdFileReferenceLocation, true);
            }
        }
        #endregion

    }
}
