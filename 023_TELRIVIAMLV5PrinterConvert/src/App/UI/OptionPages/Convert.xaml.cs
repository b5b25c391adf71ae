using TELRIVIA.MLV5.Common.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevEditors = DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.PrinterConvert.App.UI.OptionPages
{
    /**
	 * @en@
	 * <div class="signature-cs-class">class Convert</div>
	 * <p>Convert option</p>
	 * <p class="comment-in-signature">Inherits:<a>LingualUserControl</a></p>
	 * <p class="comment-in-signature">Library: PrinterConvert.exe</p>
	 * <p class="comment-in-signature">Namespace: TELRIVIA.MLV5.PrinterConvert.App.UI.OptionPages</p>
	 * 
	 * @ja@
	 * <div class="signature-cs-class">class Convert</div>
	 * <p>Convert option</p>
	 * <p class="comment-in-signature">継承:<a>LingualUserControl</a></p>
	 * <p class="comment-in-signature">ライブラリ: PrinterConvert.exe</p>
	 * <p class="comment-in-signature">名前空間: TELRIVIA.MLV5.PrinterConvert.App.UI.OptionPages</p>
	 * @~
	 */
	public partial class Convert : Controls.LingualUserControl
	{
        #region Convert UI binding properties

        /// <summary>
        /// Registered as a dependency property so XAML bindings see the list when it is replaced;
        /// setting RecaptureMethods raises change notification, while adding to the existing list
        /// does not.
        /// </summary>
        private static readonly DependencyProperty RecaptureMethodsProperty = DependencyProperty.Register("RecaptureMethods", typeof(List<DevEditors.ComboBoxEditItem>), typeof(Convert));
        /// <summary>
        /// Private wrapper; bindings go through the registered "RecaptureMethods" name, not this
        /// accessor.
        /// </summary>
        private List<DevEditors.ComboBoxEditItem> RecaptureMethods
        {
            // Returns null until the Loaded handler has run, or in design mode, because no default
            // value is registered.
            get { return GetValue(RecaptureMethodsProperty) as List<DevEditors.ComboBoxEditItem>; }
            set { SetValue(RecaptureMethodsProperty, value); }
        }

        #endregion Convert UI binding properties

        /**
		 * @en@
		 * <div class="signature-cs-constructor">public Convert()</div>
		 * @ja@
		 * <div class="signature-cs-constructor">public Convert()</div>
		 * @~
		 */
		public Convert()
		{
			InitializeComponent();
		}

        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Check if the app is in design mode
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            #region Call creating data source methods

            // Built on every load, not in the constructor, so a reloaded page gets a fresh list
            // from the enum. Skipped in design mode by the return above, so the designer never
            // runs this lookup.
            RecaptureMethods = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumRecaptureMethod));

            #endregion Call creating data source methods
        }
    }
}
