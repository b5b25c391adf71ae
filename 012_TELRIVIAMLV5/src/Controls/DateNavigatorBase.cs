/*
 * Extends the DevExpress date navigator with a ClickedOnDate event, raised when the left mouse
 * button is pressed on a day cell in month view, after FocusedDate moves to the clicked day.
 */
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors.DateNavigator;
using DevExpress.Xpf.Editors.DateNavigator.Controls;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// Date Navigator コンポーネントのラッパークラス
    /// </summary>
    public class DateNavigatorBase : DateNavigator
    {
        /// <summary>
        /// クリック時に発生するイベント
        /// </summary>
        public delegate void ClickedOnDateHandler();
        public event ClickedOnDateHandler ClickedOnDate;

        /// <summary>
        /// クリック発生通知処理
        /// </summary>
        private void NotifyClickedOnDate() 
        {
            if (ClickedOnDate != null) 
            {
                ClickedOnDate();
            }
        }

        /// <summary>
        /// マウスクリックイベントのラップ
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e) 
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // The click may land on a child of the cell, so the nearest DateNavigatorCellButton
            // ancestor is looked up; clicks outside any cell, and views other than Month, raise no
            // event.
            var ivmButton = LayoutHelper.FindLayoutOrVisualParentObject<DateNavigatorCellButton>(e.OriginalSource as DependencyObject, false);
            if (ivmButton == null) return;

            if (this.CalendarView != DateNavigatorCalendarView.Month) return;
            var monthCellViewModel = ivmButton.Content as DateNavigatorCalendarMonthCellViewModel;
            if (monthCellViewModel != null)
            {
                this.FocusedDate = monthCellViewModel.DateTime;
            }

            // The event still fires when the cell content is not a month-cell view model, and
            // FocusedDate is then left unchanged.
            NotifyClickedOnDate();
        }
        
    }
}
