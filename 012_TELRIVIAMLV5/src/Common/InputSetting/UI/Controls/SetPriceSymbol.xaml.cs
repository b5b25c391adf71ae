/*
 * Lets the user pick a price symbol in a popup and writes the normalized choice back to the
 * PriceSymbolSettings data context. On load, the control builds the combo items, shows the item
 * matching the stored symbol and computes the error state. Validation, edit-value changes and
 * binding updates pass values through GetPriceSymbol to normalize them, and through SetPopupError
 * to refresh PopupContentError and CanOkButton. Most handlers do nothing while the data context is
 * not a PriceSymbolSettings.
 */
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    public partial class SetPriceSymbol : LingualUserControl, IPopupContent
    {
        private static class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string PriceSymbol = "ItemName.PriceSymbol";
                }
            }
        }

        /// <summary>
        /// Null whenever DataContext is missing or of another type, because of the "as" cast.
        /// </summary>
        private PriceSymbolSettings MyData => this.DataContext as PriceSymbolSettings;

        public SetPriceSymbol() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays null until UserControlLoaded assigns it through the private setter.
        /// </summary>
        public static readonly DependencyProperty PriceSymbolItemsProperty = DependencyProperty.Register(nameof(PriceSymbolItems), typeof(List<ComboBoxContent>), typeof(SetPriceSymbol), new PropertyMetadata(null));
        public List<ComboBoxContent> PriceSymbolItems
        {
            get => this.GetValue(PriceSymbolItemsProperty) as List<ComboBoxContent>;
            private set => this.SetValue(PriceSymbolItemsProperty, value);
        }

        public static readonly DependencyProperty PopupContentErrorProperty = DependencyProperty.Register(nameof(PopupContentError), typeof(string), typeof(SetPriceSymbol), new PropertyMetadata(string.Empty));
        public string PopupContentError
        {
            get => this.GetValue(PopupContentErrorProperty) as string;
            set => this.SetValue(PopupContentErrorProperty, value);
        }

        /// <summary>
        /// Starts false, so OK stays disabled until GetError first runs.
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty = DependencyProperty.Register(nameof(CanOkButton), typeof(bool), typeof(SetPriceSymbol), new PropertyMetadata(false));
        public bool CanOkButton
        {
            get => (bool)this.GetValue(CanOkButtonProperty);
            set => this.SetValue(CanOkButtonProperty, value);
        }

        /// <summary>
        /// Besides returning whether the combo reports an error, this sets CanOkButton to the
        /// opposite result on every call.
        /// </summary>
        private bool GetError(out string sError)
        {
            sError = string.Empty;
            if (cmbPriceSymbol.GetError(out sError))
            {
                CanOkButton = false;
                return true;
            }

            this.CanOkButton = true;
            return false;
        }

        private void SetPopupError()
        {
            if (GetError(out string sError))
            {
                this.PopupContentError = sError;
            }
            else
            {
                this.PopupContentError = string.Empty;
            }
        }

        /// <summary>
        /// Example: "usd" becomes "USD", and null or whitespace becomes an empty string.
        /// </summary>
        private string GetPriceSymbol(object priceSymbol)
        {
            if (priceSymbol == null || string.IsNullOrWhiteSpace(priceSymbol.ToString()))
            {
                return string.Empty;
            }

            string sPriceSymbol = priceSymbol.ToString().ToUpperInvariant();

            // The backslash test runs before the yen test, so text containing both returns a
            // backslash.
            if (sPriceSymbol.Contains("\\") || sPriceSymbol.Contains("U+005C"))
            {
                return "\\";
            }

            // Matching "U+00A5" lets the yen item's "￥(U+00A5)" text map back to "¥".
            if (sPriceSymbol.Contains("¥") || sPriceSymbol.Contains("U+00A5"))
            {
                return "¥";
            }

            return sPriceSymbol;
        }

        #region Event

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            LibUI.SetFocusByHwnSource(this);

            // Focus is queued on the dispatcher, so it runs after the current load handling
            // finishes.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.chkPriceSymbol.Focus();
                return;
            }));

            // Rebuilt on every Loaded event, which replaces any earlier list.
            PriceSymbolItems = new List<ComboBoxContent>()
            {
                new ComboBoxContent("\\", "\\"),
                new ComboBoxContent("¥", "￥(U+00A5)"),
                new ComboBoxContent("$", "$"),
            };

            string sPriceSymbol = GetPriceSymbol(this.MyData.PriceSymbol);
            // The stored symbol is normalized before comparing, so a stored "¥" finds the yen
            // item.
            ComboBoxContent item = PriceSymbolItems.Find(i => i.GetValue().ToString() == sPriceSymbol);
            // If no item matches, the raw stored value is shown unchanged.
            cmbPriceSymbol.EditValue = item != null ? item.ToString() : this.MyData.PriceSymbol;


            // Runs after EditValue is set, so CanOkButton and the popup error reflect the initial
            // value.
            SetPopupError();
        }

        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PriceSymbolSettings myData = this.MyData;
        }

        private void cmbPriceSymbol_Validate(object sender, ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            string sPriceSymbol = GetPriceSymbol(e.Value);

            // The normalized value is checked, so the display text "￥(U+00A5)" is validated as
            // "¥".
            if (EnumValidateResult.OK != LibUI.ValidateString(sPriceSymbol, false, 1, 1, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.PriceSymbol), out string sError))
            {
                e.IsValid = false;
                // The failure path also refreshes the popup error; the success branch leaves
                // PopupContentError untouched here.
                e.SetError(sError, ErrorType.Warning);
                SetPopupError();
            }
            else
            {
                e.IsValid = true;
            }
        }

        private void MyDataSourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            SetPopupError();
        }

        private void cmbPriceSymbol_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (this.cmbPriceSymbol.EditValue != null)
            {
                // Saves the normalized symbol, not the display text; a null EditValue leaves the
                // stored value unchanged.
                this.MyData.PriceSymbol = GetPriceSymbol(e.NewValue.ToString());
            }
        }

        #endregion

    }
}
