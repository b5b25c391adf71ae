/*
 * Option page for print presets. It exposes the chosen preview type and deletion-reservation mode
 * as dependency properties for XAML binding, together with the item lists that feed their
 * drop-downs. The item lists stay null until the Loaded handler builds them from the two enums
 * through their display-string attribute helpers. The same handler picks which of two preview
 * labels is shown, based on whether the running application type is MLPrint. Validation always
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Preset;

namespace TELRIVIA.MLV5.Common.App.UI.OptionPages
{
    /// <summary>
    /// SetPrintPreset.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPrintPreset : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructor

        public SetPrintPreset()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Dependency Properties

        #region PagePreview

        /// <summary>
        /// Defaults to the enum's zero value until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty PagePreviewProperty = DependencyProperty.Register("PagePreview",
                typeof(EnumPreviewType), typeof(SetPrintPreset), new PropertyMetadata(default(EnumPreviewType)));

        public EnumPreviewType PagePreview
        {
            get { return (EnumPreviewType)this.GetValue(PagePreviewProperty); }
            set { this.SetValue(PagePreviewProperty, value); }
        }

        #endregion PagePreview

        #region PagePreviewItems

        /// <summary>
        /// Private setter: only the Loaded handler fills this, and each fill is a new List, so
        /// bound combo boxes receive a property-change notification rather than an in-place edit.
        /// </summary>
        public static readonly DependencyProperty PagePreviewItemsProperty = DependencyProperty.Register("PagePreviewItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetPrintPreset), new PropertyMetadata(null));

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> PagePreviewItems
        {
            get { return this.GetValue(PagePreviewItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { this.SetValue(PagePreviewItemsProperty, value); }
        }

        #endregion PagePreviewItems

        #region DeleteReservations

        public static readonly DependencyProperty DeleteReservationsProperty = DependencyProperty.Register("DeleteReservations",
                typeof(EnumDeleteReservations), typeof(SetPrintPreset), new PropertyMetadata(default(EnumDeleteReservations)));

        /// <summary>
        /// Holds the selected EnumDeleteReservations value and defaults to the enum's zero value;
        /// its choices come from DeleteReservationsItems.
        /// </summary>
        public EnumDeleteReservations DeleteReservations
        {
            get { return (EnumDeleteReservations)this.GetValue(DeleteReservationsProperty); }
            set { this.SetValue(DeleteReservationsProperty, value); }
        }

        #endregion DeleteReservations

        #region DeleteReservationsItems

        public static readonly DependencyProperty DeleteReservationsItemsProperty = DependencyProperty.Register("DeleteReservationsItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetPrintPreset), new PropertyMetadata(null));

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> DeleteReservationsItems
        {
            get { return this.GetValue(DeleteReservationsItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { this.SetValue(DeleteReservationsItemsProperty, value); }
        }

        #endregion DeleteReservationsItems

        #endregion Dependency Properties

        #region Properties

        public string OptionPageSelectorContent { get { return this.GetString("OptionPage.SelectorContent"); } }
        public string OptionPageGuideText { get { return this.GetString("OptionPage.GuideText"); } }

        #endregion Properties

        #region Dependency-Properties

        /// <summary>
        /// Unlike the enum properties, this flag defaults to true rather than to the type default,
        /// so it reads as shown until something clears it.
        /// </summary>
        public static readonly DependencyProperty IsShownPrintAfterSettingsProperty =
            DependencyProperty.Register("IsShownPrintAfterSettings", typeof(bool), typeof(SetPrintPreset), new PropertyMetadata(true));

        public bool IsShownPrintAfterSettings
        { get { return (bool)GetValue(IsShownPrintAfterSettingsProperty); } set { SetValue(IsShownPrintAfterSettingsProperty, value); } }

        #endregion Dependency-Properties

        #region Methods

        public bool DoValidate()
        {
            return true;
        }

        #endregion Methods

        #region EventHandler

        /// <summary>
        /// WPF can raise Loaded again when the control is re-added to the visual tree. Each time,
        /// both item lists are rebuilt and the label visibility is applied again.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            //プルダウンの作成
            PagePreviewItems = DisplayStringAttributePreview.CreateComboBoxEditItemsForEnum(typeof(EnumPreviewType));
            DeleteReservationsItems = DisplayStringAttributePreset.CreateComboBoxEditItemsForEnum(typeof(EnumDeleteReservations));

            // Exactly one of the two labels is visible: MLPrint shows the print-preview label, and
            // every other application type shows the page-preview label.
            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
            {
                lPagePreviewType.Visibility = Visibility.Collapsed;
                lPrintPreviewType.Visibility = Visibility.Visible;
            }
            else
            {
                lPagePreviewType.Visibility = Visibility.Visible;
                lPrintPreviewType.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
