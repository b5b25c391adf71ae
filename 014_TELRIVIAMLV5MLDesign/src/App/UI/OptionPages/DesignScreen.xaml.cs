using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.App.UI.OptionPages
{
    /// <summary>
    /// Design Screen in Options
    /// </summary>
    public partial class DesignScreen : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Registered with Basic as the owner type, not DesignScreen.
        /// </summary>
        public static readonly DependencyProperty PasteTypeItemsProperty = DependencyProperty.Register("PasteTypeItems", typeof(List<ComboBoxEditItem>), typeof(Basic), null);

        /// <summary>
        /// Constructer Method
        /// </summary>
        public DesignScreen()
        {
            InitializeComponent();
            this.PasteTypeItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPasteType));
        }

        /// <summary>
        /// Paste Type List
        /// </summary>
        public List<ComboBoxEditItem> PasteTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(PasteTypeItemsProperty); }
            private set { SetValue(PasteTypeItemsProperty, value); }
        }

        /// <summary>
        /// Paste Type Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPasteType_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The position controls show only for LowerRightPosition. The new value is passed as
            // a string, so a non-string EditValue becomes null before the lookup.
            if (DisplayStringAttributeApp.GetEnumValue(typeof(EnumPasteType), e.NewValue as string).Equals(EnumPasteType.LowerRightPosition))
            {
                stkPastePosition.Visibility = Visibility.Visible;
            }
            else
            {
                stkPastePosition.Visibility = Visibility.Collapsed;
            }
        }
    }//class
}//namespace
