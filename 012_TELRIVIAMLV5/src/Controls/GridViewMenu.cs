using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 表のビューに付けるコンテキストメニューの添付プロパティ（Menu がビューのコンテキストメニューになり、
    /// 開くときに DxbManager の開いているポップアップを閉じる）
    /// </summary>
    public static class GridViewMenu
    {
        /// <summary>DxbManager の添付プロパティ</summary>
        public static readonly DependencyProperty DxbManagerProperty = DependencyProperty.RegisterAttached("DxbManager", typeof(BarManager), typeof(GridViewMenu));
        /// <summary>Menu の添付プロパティ</summary>
        public static readonly DependencyProperty MenuProperty = DependencyProperty.RegisterAttached("Menu", typeof(ContextMenu), typeof(GridViewMenu),
            new PropertyMetadata(null, OnMenuChanged));

        public static BarManager GetDxbManager(DependencyObject d) { return (BarManager)d.GetValue(DxbManagerProperty); }
        public static void SetDxbManager(DependencyObject d, BarManager value) { d.SetValue(DxbManagerProperty, value); }
        public static ContextMenu GetMenu(DependencyObject d) { return (ContextMenu)d.GetValue(MenuProperty); }
        public static void SetMenu(DependencyObject d, ContextMenu value) { d.SetValue(MenuProperty, value); }

        private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement oElement = d as FrameworkElement;
            // Elements that are not FrameworkElements get no menu and no handler.
            if (oElement == null) { return; }
            // A value that is not a ContextMenu, such as null, clears the element's context menu.
            oElement.ContextMenu = e.NewValue as ContextMenu;
            // The handler is removed before it is added, so setting the menu again never
            // subscribes it twice.
            oElement.ContextMenuOpening -= Element_ContextMenuOpening;
            if (e.NewValue != null) { oElement.ContextMenuOpening += Element_ContextMenuOpening; }
        }

        private static void Element_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Open bar popups are closed so they do not stay over the context menu. With no
            // DxbManager set, nothing is closed.
            GetDxbManager((DependencyObject)sender)?.CloseAllPopups();
        }
    }
}
