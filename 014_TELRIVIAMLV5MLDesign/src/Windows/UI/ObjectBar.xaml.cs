/*
 * Hosts one of two object bar controls inside scvObject and keeps the hidden cmbType selection in
 * step with the control that is shown. ShowObjectBar swaps the hosted control.
 * ChangeSelectObjectBar and UpdateShowObjects forward their calls to whichever bar type is hosted.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;


namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
    /// <summary>
    /// ObjectBar.xaml の相互作用ロジック
    /// </summary>
    public partial class ObjectBar : TELRIVIA.MLV5.Controls.DockWindowView
    {
        /// <summary>
        /// The values double as cmbType indexes; None is -1, the ComboBox index for no selection.
        /// </summary>
        public enum EnumShowObjectBar
        {
            None = -1,
            Design,
            Input
        }

        public ObjectBar()
        {
            InitializeComponent();

            cmbType.SelectedIndex = (int)EnumShowObjectBar.Design;
            cmbType.Visibility = System.Windows.Visibility.Collapsed;
            // Overrides the Design index set above: null matches neither bar type, so the index
            // ends at None.
            ShowObjectBar = null;
        }

        public void ChangeSelectObjectBar()
        {
            if (scvObject.Content != null)
            {
                if (scvObject.Content is TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars.ObjectBar)
                {
                    (scvObject.Content as TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars.ObjectBar).ChangeSelect();
                }
                else if (scvObject.Content is TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars.ObjectBar)
                {
                    (scvObject.Content as TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars.ObjectBar).ChangeSelect();
                }
            }
        }

        /// <summary>
        /// Only the design object bar has ShowObjects, so nothing happens while an input-setting
        /// bar is hosted.
        /// </summary>
        public void UpdateShowObjects()
        {
            if ((scvObject.Content != null) && (scvObject.Content is TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars.ObjectBar))
            {
                (scvObject.Content as TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars.ObjectBar).ShowObjects();
            }
        }

        public System.Windows.Controls.Control ShowObjectBar
        {
            get
            {
                if (scvObject != null)
                {
                    // Also returns null when the hosted content is not a Control.
                    return (scvObject.Content as System.Windows.Controls.Control);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (cmbType != null)
                {
                    scvObject.Content = value;

                    // Both bar types select the Design index; this setter never assigns Input.
                    if (value is TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars.ObjectBar)
                    {
                        cmbType.SelectedIndex = (int)EnumShowObjectBar.Design;
                    }
                    else if (value is TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars.ObjectBar)
                    {
                        cmbType.SelectedIndex = (int)EnumShowObjectBar.Design;
                    }
                    else
                    {
                        cmbType.SelectedIndex = (int)EnumShowObjectBar.None;
                    }
                }
            }
        }
    }
}
