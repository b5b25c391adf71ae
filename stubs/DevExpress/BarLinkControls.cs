// Stand-in for the DevExpress WPF library v21.2 (not the real one): how bar item links draw. Each
// link is shown by a plain WPF control made for its item, bound to the item: on a bar (ribbon
// group, tool bar, status bar) a button, toggle button, drop-down button, split button, the edit
// item's editor or a text; in a menu a MenuItem. The templates in Themes/Bars.xaml and
// Themes/Ribbon.xaml take these controls through LinkControlsConverter.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    /// <summary>Where links are shown: on a bar, in a menu, or on a status bar (a bar whose far links sit on the right).</summary>
    public enum LinkPlace { Bar, Menu, StatusBar }

    /// <summary>The controls that show a collection of links, kept in step with it.</summary>
    public sealed class LinkControlCollection : ObservableCollection<object>
    {
        private readonly BarItemLinkCollection links;
        private readonly LinkPlace place;

        internal LinkControlCollection(BarItemLinkCollection links, LinkPlace place)
        {
            this.links = links;
            this.place = place;
            links.CollectionChanged += (s, e) => Rebuild();
            Rebuild();
        }

        private void Rebuild()
        {
            Clear();
            foreach (BarItemLinkBase link in links.ToList())
            {
                FrameworkElement control = LinkControls.Make(link, place);
                if (control != null) Add(control);
            }
        }
    }

    /// <summary>
    /// Turns a BarItemLinkCollection (or a PopupMenu, for its links) into the controls that show its
    /// links; the parameter names the LinkPlace (Bar if none).
    /// </summary>
    public sealed class LinkControlsConverter : IValueConverter
    {
        public static readonly LinkControlsConverter Instance = new LinkControlsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BarItemLinkCollection links = (value as PopupMenu)?.ItemLinks ?? value as BarItemLinkCollection;
            LinkPlace place;
            if (!Enum.TryParse(parameter as string, out place)) place = LinkPlace.Bar;
            return links == null ? null : new LinkControlCollection(links, place);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Makes the control for a link.</summary>
    internal static class LinkControls
    {
        private static readonly IMultiValueConverter AllVisible = new AllTrueToVisibility();
        private static readonly IMultiValueConverter FirstSet = new FirstNotNull();

        /// <summary>The control that shows a bar of a bar manager: a Menu (main menu), a StatusBar (status bar) or a ToolBar.</summary>
        internal static ItemsControl ForBar(Bar bar)
        {
            ItemsControl control = bar.IsMainMenu ? new Menu() : bar.IsStatusBar ? new StatusBar() : (ItemsControl)new ToolBar();
            control.ItemsSource = new LinkControlCollection(bar.ItemLinks, bar.IsMainMenu ? LinkPlace.Menu : bar.IsStatusBar ? LinkPlace.StatusBar : LinkPlace.Bar);
            return control;
        }

        /// <summary>The control that shows <paramref name="link"/> in <paramref name="place"/>, or null if its item is not found.</summary>
        internal static FrameworkElement Make(BarItemLinkBase link, LinkPlace place)
        {
            var itemLink = link as BarItemLink;
            BarItem item = itemLink?.Item;
            if (item == null && itemLink != null) return null;

            FrameworkElement control;
            if (item == null || item is BarItemSeparator)
            {
                control = new Separator();
                if (place == LinkPlace.Menu) control.SetResourceReference(FrameworkElement.StyleProperty, MenuItem.SeparatorStyleKey);
            }
            else if (place == LinkPlace.Menu) control = MenuControl(itemLink, item);
            else control = BarControl(itemLink, item);

            if (place == LinkPlace.StatusBar && !(control is Separator))
            {
                control = new StatusBarItem { Content = control };
                if (item != null && (item.Alignment == BarItemAlignment.Far || itemLink.Alignment == BarItemAlignment.Far))
                    DockPanel.SetDock(control, Dock.Right);
            }
            var visible = new MultiBinding { Converter = AllVisible };
            visible.Bindings.Add(new Binding("IsVisible") { Source = link });
            if (item != null)
            {
                visible.Bindings.Add(new Binding("IsVisible") { Source = item });
                control.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled") { Source = item });
                control.SetBinding(FrameworkElement.ToolTipProperty, new Binding("Hint") { Source = item });
            }
            control.SetBinding(UIElement.VisibilityProperty, visible);
            return control;
        }

        private static FrameworkElement BarControl(BarItemLink link, BarItem item)
        {
            var editItem = item as BarEditItem;
            if (editItem != null) return EditControl(link as BarEditItemLink, editItem);
            if (item is BarStaticItem) return new ContentControl { Content = Caption(link, item), Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };

            var subItem = item as BarSubItem;
            if (subItem != null)
            {
                Button dropDown = Button(link, item, " \u25BE");
                ContextMenu menu = null;
                dropDown.Click += (s, e) =>
                {
                    if (menu == null)
                        menu = new ContextMenu { ItemsSource = new LinkControlCollection(subItem.ItemLinks, LinkPlace.Menu), PlacementTarget = dropDown, Placement = PlacementMode.Bottom };
                    menu.IsOpen = true;
                };
                return dropDown;
            }

            var checkItem = item as BarCheckItem;
            ButtonBase button = checkItem != null ? new ToggleButton() : new Button();
            button.SetResourceReference(FrameworkElement.StyleProperty, checkItem != null ? ToolBar.ToggleButtonStyleKey : ToolBar.ButtonStyleKey);
            button.Content = Caption(link, item);
            BindCommand(button, item);
            if (checkItem != null) button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Source = item, Mode = BindingMode.TwoWay });
            button.Click += (s, e) => RaiseItemClick(item, link);

            var popup = (item as BarSplitButtonItem)?.PopupControl as PopupMenu;
            if (popup == null) return button;
            Button arrow = Button(null, null, "\u25BE");
            arrow.Click += (s, e) => popup.ShowPopup(arrow, PlacementMode.Bottom);
            var split = new StackPanel { Orientation = Orientation.Horizontal };
            split.Children.Add(button);
            split.Children.Add(arrow);
            return split;
        }

        /// <summary>The edit item's caption and the link's editor, made from its EditSettings and bound to its EditValue.</summary>
        private static FrameworkElement EditControl(BarEditItemLink link, BarEditItem item)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2, 1, 2, 1) };
            panel.Children.Add(new ContentControl { Content = Caption(link, item), Margin = new Thickness(0, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center });
            Control editor = link?.Editor;
            if (editor != null)
            {
                (editor.Parent as Panel)?.Children.Remove(editor);
                editor.VerticalAlignment = VerticalAlignment.Center;
                panel.Children.Add(editor);
            }
            return panel;
        }

        private static FrameworkElement MenuControl(BarItemLink link, BarItem item)
        {
            var menuItem = new MenuItem();
            var editItem = item as BarEditItem;
            if (editItem != null)
            {
                menuItem.Header = EditControl(link as BarEditItemLink, editItem);
                menuItem.StaysOpenOnClick = true;
                return menuItem;
            }
            menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, ContentBinding(link, item));
            menuItem.SetBinding(HeaderedItemsControl.HeaderTemplateProperty, new Binding("ContentTemplate") { Source = item });
            var glyph = new Image { Width = 16, Height = 16 };
            glyph.SetBinding(Image.SourceProperty, GlyphBinding(item));
            menuItem.Icon = glyph;

            var subItem = item as BarSubItem;
            var splitMenu = (item as BarSplitButtonItem)?.PopupControl as PopupMenu;
            if (subItem != null || splitMenu != null)
                menuItem.ItemsSource = new LinkControlCollection(subItem?.ItemLinks ?? splitMenu.ItemLinks, LinkPlace.Menu);
            if (subItem != null || item is BarStaticItem) return menuItem;

            BindCommand(menuItem, item);
            if (item is BarCheckItem)
            {
                menuItem.IsCheckable = true;
                menuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding("IsChecked") { Source = item, Mode = BindingMode.TwoWay });
            }
            menuItem.Click += (s, e) =>
            {
                if (e.OriginalSource == menuItem) RaiseItemClick(item, link);
            };
            return menuItem;
        }

        /// <summary>A button in the tool-bar look showing the item's caption, if any, followed by <paramref name="text"/>.</summary>
        private static Button Button(BarItemLink link, BarItem item, string text)
        {
            var button = new Button();
            button.SetResourceReference(FrameworkElement.StyleProperty, ToolBar.ButtonStyleKey);
            if (item == null) button.Content = text;
            else
            {
                var panel = (StackPanel)Caption(link, item);
                panel.Children.Add(new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center });
                button.Content = panel;
            }
            return button;
        }

        /// <summary>The item's glyph (Glyph, else LargeGlyph) and content (the link's UserContent, else the item's Content in its ContentTemplate).</summary>
        private static FrameworkElement Caption(BarItemLink link, BarItem item)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            var glyph = new Image { MaxHeight = 16, Stretch = Stretch.Uniform, VerticalAlignment = VerticalAlignment.Center };
            glyph.SetBinding(Image.SourceProperty, GlyphBinding(item));
            var content = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 2, 0) };
            content.SetBinding(ContentPresenter.ContentProperty, ContentBinding(link, item));
            content.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding("ContentTemplate") { Source = item });
            panel.Children.Add(glyph);
            panel.Children.Add(content);
            return panel;
        }

        private static MultiBinding ContentBinding(BarItemLink link, BarItem item)
        {
            var binding = new MultiBinding { Converter = FirstSet };
            if (link != null) binding.Bindings.Add(new Binding("UserContent") { Source = link });
            binding.Bindings.Add(new Binding("Content") { Source = item });
            return binding;
        }

        private static MultiBinding GlyphBinding(BarItem item)
        {
            var binding = new MultiBinding { Converter = FirstSet };
            binding.Bindings.Add(new Binding("Glyph") { Source = item });
            binding.Bindings.Add(new Binding("LargeGlyph") { Source = item });
            return binding;
        }

        private static void BindCommand(FrameworkElement control, BarItem item)
        {
            control.SetBinding(ButtonBase.CommandProperty, new Binding("Command") { Source = item });
            control.SetBinding(ButtonBase.CommandParameterProperty, new Binding("CommandParameter") { Source = item });
            control.SetBinding(ButtonBase.CommandTargetProperty, new Binding("CommandTarget") { Source = item });
        }

        private static void RaiseItemClick(BarItem item, BarItemLinkBase link)
        {
            item.RaiseEvent(new ItemClickEventArgs(item, link));
        }

        private sealed class AllTrueToVisibility : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return values.All(v => !(v is bool) || (bool)v) ? Visibility.Visible : Visibility.Collapsed;
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
        }

        private sealed class FirstNotNull : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return values.FirstOrDefault(v => v != null && v != DependencyProperty.UnsetValue);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
        }
    }
}
