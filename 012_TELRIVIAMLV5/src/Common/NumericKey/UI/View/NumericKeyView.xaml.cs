using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.NumericKey.UI.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.NumericKey.UI.View
{
    /// <summary>
    /// NumericKeyView.xaml 的互動邏輯
    /// </summary>
    public partial class NumericKeyView : DockWindowView, System.Windows.Markup.IComponentConnector
    {
        #region 屬性

        /// <summary>
        /// ViewModel
        /// </summary>
        public NumericKeyViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext is missing or of another type, and every layout
                // call checks for that.
                return this.DataContext as NumericKeyViewModel;
            }
        }


        // Numeric keypad button's properties
        #region Action numeric button

        /// <summary>
        /// Enter key button
        /// </summary>
        public NumericKeyButton EnterKey { get { return btnEnter; } }

        /// <summary>
        /// Print key button
        /// </summary>
        public NumericKeyButton PrintKey { get { return btnPrint; } }
        #endregion Action numeric button

        #region Func numeric button

        /// <summary>
        /// Clear key button
        /// </summary>
        public NumericKeyButton ClearKey { get { return btnClear; } }

        /// <summary>
        /// Backspace key button
        /// </summary>
        public NumericKeyButton BackspaceKey { get { return btnBackspace; } }
        #endregion Func numeric button

        #region Cipher numeric button

        /// <summary>
        /// Num 0 key button
        /// </summary>
        public NumericKeyButton Num0Key { get { return btnNum0; } }

        /// <summary>
        /// Num 1 key button
        /// </summary>
        public NumericKeyButton Num1Key { get { return btnNum1; } }

        /// <summary>
        /// Num 2 key button
        /// </summary>
        public NumericKeyButton Num2Key { get { return btnNum2; } }

        /// <summary>
        /// Num 3 key button
        /// </summary>
        public NumericKeyButton Num3Key { get { return btnNum3; } }

        /// <summary>
        /// Num 4 key button
        /// </summary>
        public NumericKeyButton Num4Key { get { return btnNum4; } }

        /// <summary>
        /// Num 5 key button
        /// </summary>
        public NumericKeyButton Num5Key { get { return btnNum5; } }

        /// <summary>
        /// Num 6 key button
        /// </summary>
        public NumericKeyButton Num6Key { get { return btnNum6; } }

        /// <summary>
        /// Num 7 key button
        /// </summary>
        public NumericKeyButton Num7Key { get { return btnNum7; } }

        /// <summary>
        /// Num 8 key button
        /// </summary>
        public NumericKeyButton Num8Key { get { return btnNum8; } }

        /// <summary>
        /// Num 9 key button
        /// </summary>
        public NumericKeyButton Num9Key { get { return btnNum9; } }
        #endregion Cipher numeric button

        /// <summary>
        /// Numeric keypad keys
        /// </summary>
        public NumericKeyButton[] KeyCollections
        {
            get
            {
                // A new array is built on each get, so changes to the array itself do not reach
                // the view; the buttons it holds are the view's own controls.
                return new NumericKeyButton[]
                {
                    this.EnterKey,  this.PrintKey, this.ClearKey, this.BackspaceKey,
                    this.Num0Key,   this.Num1Key,  this.Num2Key,  this.Num3Key,
                    this.Num4Key,   this.Num5Key,  this.Num6Key,  this.Num7Key,
                    this.Num8Key,   this.Num9Key
                };
            }
        }
        #endregion 屬性

        #region 建構式

        /// <summary>
        /// 建構式
        /// </summary>
        public NumericKeyView() : base()
        {
            InitializeComponent();
        }

        #endregion 建構式

        #region Keypad's function

        #region User's function

        // System event handler
        #region External event handler

        /// <summary>
        /// View 讀取完成時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockWindowView_Loaded(object sender, RoutedEventArgs e)
        {
            // The layout is applied on Loaded, since DataContext may be set only after
            // construction and ViewModel is null until then.
            this.SetNumericKeypadLayout();
        }
        #endregion External event handler

        // Internal function called
        #region Internal function
        public void SetNumericKeypadLayout()
        {
            // With no NumericKeyViewModel as DataContext, the keypad keeps its current layout and
            // nothing is thrown.
            if(this.ViewModel != null)
            {
                this.SetNumericKeypadLayout(this.ViewModel.NumericKeyPattern, this.ViewModel.NumericKeyActionPattern);
            }
        }


        /// <summary>
        /// 外部直接調過來的
        /// </summary>
        /// <param name="numericKeyPattern"></param>
        /// <param name="numericKeyAction"></param>
        public void UpdateNumericKeypadLayout(EnumNumericKeyPattern numericKeyPattern, EnumNumericKeyAction numericKeyAction)
        {
            // Without a ViewModel the new pattern is dropped entirely and not even stored for a
            // later load.
            if (this.ViewModel != null)
            {
                // The pattern is stored on the ViewModel before relayout because
                // SetNumericKeypadLayout reads it back from there.
                this.ViewModel.NumericKeyPattern = numericKeyPattern;
                this.ViewModel.NumericKeyActionPattern = numericKeyAction;
                this.SetNumericKeypadLayout();
            }
        }
        #endregion Internal function
        #endregion User's function
        #region Function

        /// <summary>
        /// (Function)設定 Keypad layout
        /// </summary>
        /// <param name="eNumericKeyPattern"></param>
        /// <param name="eNumericKeyAction"></param>
        private void SetNumericKeypadLayout(EnumNumericKeyPattern eNumericKeyPattern, EnumNumericKeyAction eNumericKeyAction)
        {
            switch (eNumericKeyPattern)
            {
                case EnumNumericKeyPattern.Telephone:              // Num 1,2,3 suit forward
                    // The 4-5-6 row stays at row 1 in both patterns, so only the 1-2-3 and 7-8-9
                    // rows swap between row 0 and row 2.
                    Grid.SetRow(this.grdNumRow123, 0);
                    Grid.SetRow(this.grdNumRow789, 2);

                    // A pattern value with no case here leaves the rows wherever the last call put
                    // them, which on first load is the XAML order of 7-8-9 on top.
                    break;
                case EnumNumericKeyPattern.Calculator:              // Num 1,2,3 suit backward, the same with Calculator
                    Grid.SetRow(this.grdNumRow123, 2);
                    Grid.SetRow(this.grdNumRow789, 0);

                    break;
            }

            // An action value with no case here leaves Print's visibility and both spans as they
            // were.
            switch (eNumericKeyAction)
            {
                case EnumNumericKeyAction.ShowEnterOnly:                // Print button doesn't show
                    // Hidden rather than Collapsed keeps Print in the grid; Enter spanning all
                    // four columns then draws over its cell, so Print takes no clicks.
                    btnPrint.Visibility = Visibility.Hidden;

                    // Enter starts at column 0, so a span of 4 fills the whole action row, the
                    // full width of the other rows' four columns.
                    Grid.SetColumnSpan(this.btnEnter, 4);
                    // Print's span drops to 1 so it is not left claiming columns 2 and 3, which
                    // Enter now fills; ShowAll sets both spans back to 2.
                    Grid.SetColumnSpan(this.btnPrint, 1);

                    break;
                case EnumNumericKeyAction.ShowAll:                  // All button display
                    btnPrint.Visibility = Visibility.Visible;

                    Grid.SetColumnSpan(this.btnEnter, 2);
                    Grid.SetColumnSpan(this.btnPrint, 2);
                    break;
            }
        }
        #endregion Function
        #endregion Keypad's function
    }
}
