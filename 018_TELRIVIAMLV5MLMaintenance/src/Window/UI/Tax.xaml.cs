/*
 * Hosts a grid of user taxes. Validate enables or disables each row from its caption and refuses a
 * row that has a rate but no caption. Two unbound columns are filled through
 * CustomUnboundColumnData: a 1-based row number that follows the current view order, and the
 * IsPrintTaxSet flag, which is backed only for list rows 0 and 1. The ShowingEditor and
 * FocusedColumnChanged handlers keep the print column from being edited or landed on beyond row
 * handle 1. The Loaded handler best-fits two columns once.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    /// <summary>
    /// Tax.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Tax : LingualUserControl
    {
        private static class Const
        {
            /// <summary>
            /// Nested structs only group resource key constants by category.
            /// </summary>
            public struct ResourceKey
            {
                public struct MessageBoxText
                {
                    public const string W_UserTaxCaptionEmpty = "MessageBoxText.W_UserTaxCaptionEmpty";
                }
            }
        }

        public Tax()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set after the first Loaded, since WPF raises Loaded again each time the control
        /// re-enters the visual tree.
        /// </summary>
        private bool InitialLoad { get; set; }

        public bool Validate(out string sWarning)
        {
            ArrayOfUserTax oList = grdCtrl.ItemsSource as ArrayOfUserTax;
            if (oList != null)
            {
                // Counted from 1, so the warning names the row as a user would count it.
                int nIndex = 0;

                foreach (var oItem in oList)
                {
                    nIndex++;

                    // A blank caption with a rate above zero fails. For example, if the third item
                    // has an empty caption and rate 5, the warning is formatted with 3. A blank
                    // caption with rate 0 or less only disables the row.
                    if(string.IsNullOrWhiteSpace(oItem.Caption))
                    {
                        if (oItem.Rate > 0)
                        {
                            sWarning = GetString(Const.ResourceKey.MessageBoxText.W_UserTaxCaptionEmpty, nIndex);
                            // Returning here leaves rows after this one with their previous
                            // IsEnabled, while rows before it were already updated.
                            return false;
                        }

                        oItem.IsEnabled = false;
                    }
                    else
                    {
                        oItem.IsEnabled = true;
                    }
                }
            }

            sWarning = string.Empty;
            return true;
        }

        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InitialLoad == true) return;

            this.grdView.BestFitColumn(this.colNumber);
            this.grdView.BestFitColumn(this.colIsPrintTaxSet);

            this.InitialLoad = true;
        }

        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.Column.Name == "colNumber" && e.IsGetData)
                e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
            else if (e.Column.Name == "colIsPrintTaxSet")
            {
                ArrayOfUserTax oList = this.grdCtrl.ItemsSource as ArrayOfUserTax;
                if (oList == null) return;

                if (e.IsGetData)
                {
                    // Only list rows 0 and 1 carry a print flag. Later rows show null (an empty
                    // cell).
                    if (e.ListSourceRowIndex > 1)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        e.Value = oList[e.ListSourceRowIndex].IsPrintTaxSet;
                    }
                }
                else if (e.IsSetData)
                {
                    if (e.Value != null)
                    {
                        bool bNewVal = false;
                        // A value whose text is not "True" or "False" leaves bNewVal false, so the
                        // flag is cleared.
                        bool.TryParse(e.Value.ToString(), out bNewVal);
                        oList[e.ListSourceRowIndex].IsPrintTaxSet = bNewVal;
                    }
                }
            }
        }

        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Row handles above 1 get no editor in the IsPrint column.
            if (e.Column.FieldName.Equals("IsPrint") && e.RowHandle > 1)
                e.Cancel = true;
        }

        private void grdView_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            if (e.NewColumn == null)
                return;
            // Reacts only to keyboard navigation: Enter with no modifiers, or Tab with any
            // modifiers.
            if ((Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Return)) ||
                Keyboard.IsKeyDown(Key.Tab))
            {
                if (e.NewColumn.Name == "colIsPrintTaxSet" && this.grdView.GetFocusedRowHandle() > 1)
                {
                    // Plain Enter or Tab skips forward past the print cell. Shift+Tab fails this
                    // test and skips backward, so focus never rests on the print cell beyond row
                    // handle 1.
                    if ((Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Return)) ||
                        (Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Tab)))
                        this.grdView.MoveNextCell();
                    else
                        this.grdView.MovePrevCell();
                }
            }
        }
    }
}
