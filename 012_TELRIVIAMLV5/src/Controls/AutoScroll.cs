using System.Windows;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 表のビューに付けると、フォーカス行が変わるたびにその行を表示範囲に入れる添付プロパティ
    /// </summary>
    public static class AutoScroll
    {
        /// <summary>Enable の添付プロパティ</summary>
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(AutoScroll),
            new PropertyMetadata(false, OnEnableChanged));

        public static bool GetEnable(DependencyObject d) { return (bool)d.GetValue(EnableProperty); }
        public static void SetEnable(DependencyObject d, bool value) { d.SetValue(EnableProperty, value); }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataViewBase oView = d as DataViewBase;
            if (oView == null) { return; }
            oView.FocusedRowHandleChanged -= View_FocusedRowHandleChanged;
            if ((bool)e.NewValue) { oView.FocusedRowHandleChanged += View_FocusedRowHandleChanged; }
        }

        private static void View_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            DataViewBase oView = (DataViewBase)sender;
            oView.ScrollIntoView(oView.FocusedRowHandle);
        }
    }
}
