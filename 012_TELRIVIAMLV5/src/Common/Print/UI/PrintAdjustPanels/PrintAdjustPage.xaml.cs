/*
 * Configures a print adjustment page from a PrintAdjustParam taken from its DataContext. Each time
 * the DataContext changes and offsets are allowed, it copies the unit, density and dot limits into
 * the vertical and horizontal offset spinners. Any DataContext that is not a PrintAdjustParam
 * makes it throw.
 */
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Print.UI.PrintAdjustPanels
{
    /// <summary>
    /// PrintAdjustPage.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintAdjustPage : LingualUserControl
    {
        public PrintAdjustPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Is null whenever the DataContext is missing or of another type.
        /// </summary>
        private PrintAdjustParam MyData => this.DataContext as PrintAdjustParam;

        /// <summary>
        /// Throws when no PrintAdjustParam is bound and otherwise always returns false.
        /// </summary>
        public bool ShowMessageBox()
        {
            if (this.MyData == null)
            {
                throw new InvalidOperationException();
            }

            return false;
        }

        /// <summary>
        /// Load 処理
        /// </summary>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // null チェック
            if (this.MyData == null)
            {
                // Throws on every DataContext change that leaves no PrintAdjustParam, including a
                // reset to null.
                throw new InvalidOperationException();
            }

            // When offsets are not allowed, the spinners keep whatever settings they already had.
            if (this.MyData.CanOffset)
            {
                // モデルから値を取得
                this.spnOffsetV.CoordinateUnit = this.MyData.Unit;
                this.spnOffsetH.CoordinateUnit = this.MyData.Unit;
                this.spnOffsetV.Density = this.MyData.Dpm;
                this.spnOffsetH.Density = this.MyData.Dpm;

                // Turns on dot limits so both spinners share the same minimum and maximum from the
                // model.
                this.spnOffsetV.IsDotMinMaxEnabled = true;
                this.spnOffsetH.IsDotMinMaxEnabled = true;
                this.spnOffsetV.DotMinValue = this.MyData.DotMinValue;
                this.spnOffsetH.DotMinValue = this.MyData.DotMinValue;
                this.spnOffsetV.DotMaxValue = this.MyData.DotMaxValue;
                this.spnOffsetH.DotMaxValue = this.MyData.DotMaxValue;
            }
        }

        /// <summary>
        /// スピード警告アイコン押下
        /// </summary>
        private void btnSpeedWarning_Click(object sender, RoutedEventArgs e)
        {
            // プリンター機種名の取得
            string printerName = this.MyData.GetSpeedWarningPrinterName();

            // メッセージ表示
            MessageBoxBase.ShowWarnningLevelMessage(
                GetString("SpeedWarning.Text", this.lblSpeedValue.Content.ToString(), printerName),
                MessageBoxButton.OK,
                null,
                "#AppName#");
        }
    }
}
