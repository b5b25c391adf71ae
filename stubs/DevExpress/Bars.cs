// Stand-in for the DevExpress WPF library v21.2 (not the real one): the menus and tool bars of
// DevExpress.Xpf.Bars, as far as the suite uses them. Bar items and links are plain WPF content
// elements in the logical tree of their manager (so bindings and names resolve). A link finds its
// item by BarItemName and is drawn by a control made for that item (BarLinkControls.cs): bars as
// tool bars, main menus or status bars in their containers, ToolBarControl, MainMenuControl and
// StatusBarControl through their templates (Themes/Bars.xaml), a PopupMenu as a popup list of
// menu items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    public enum MDIMergeStyle { Never }
    [Flags] public enum RibbonItemStyles { Default = 0 }
    public enum BarItemPaintStyle { Standard, CaptionInMenu }
    public enum BarItemAlignment { Default, Near, Far }
    public enum BarContainerType { None, Top, Bottom }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>An item was clicked through one of its links.</summary>
    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLinkBase link) : base(BarItem.ItemClickEvent, item)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLinkBase Link { get; }
    }

    /// <summary>An entry of a menu customization: an item or link to add, or an action such as removing one.</summary>
    public interface IBarManagerControllerAction
    {
    }

    /// <summary>Removes the item named <see cref="ItemName"/> and its links from a menu it customizes.</summary>
    public class RemoveBarItemAndLinkAction : FrameworkContentElement, IBarManagerControllerAction
    {
        public string ItemName { get; set; }
    }

    /// <summary>Holds links that the user placed by customization.</summary>
    public interface ILinksHolder
    {
        CustomizedBarItemLinkCollection CustomizedItems { get; }
    }

    /// <summary>A change the user made to bars at run time.</summary>
    public abstract class RuntimeCustomization
    {
        protected RuntimeCustomization(string targetName) { TargetName = targetName; }

        /// <summary>Name of the item or link changed.</summary>
        public string TargetName { get; }
    }

    /// <summary>A link removed from the ribbon at run time.</summary>
    public class RemoveRibbonLinkCustomization : RuntimeCustomization
    {
        public RemoveRibbonLinkCustomization(string targetName) : base(targetName) { }
    }

    /// <summary>A property of an item or link set at run time.</summary>
    public class RuntimePropertyCustomization : RuntimeCustomization
    {
        public RuntimePropertyCustomization(string targetName, string propertyName, object newValue) : base(targetName)
        {
            PropertyName = propertyName;
            NewValue = newValue;
        }

        public string PropertyName { get; }
        public object NewValue { get; }
    }

    /// <summary>A collection whose elements are logical children of an owner element.</summary>
    public class LogicalCollection<T> : ObservableCollection<T>
    {
        private readonly Action<object> add;
        private readonly Action<object> remove;

        internal LogicalCollection(Action<object> add, Action<object> remove)
        {
            this.add = add;
            this.remove = remove;
        }

        internal LogicalCollection() { }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            add?.Invoke(item);
        }

        protected override void SetItem(int index, T item)
        {
            remove?.Invoke(this[index]);
            base.SetItem(index, item);
            add?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            remove?.Invoke(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this) remove?.Invoke(item);
            base.ClearItems();
        }
    }

    /// <summary>The items of a bar manager.</summary>
    public class BarItemCollection : LogicalCollection<BarItem>
    {
        public BarItemCollection() { }
        internal BarItemCollection(Action<object> add, Action<object> remove) : base(add, remove) { }
    }

    /// <summary>Links of a bar, menu or sub-menu.</summary>
    public class BarItemLinkCollection : LogicalCollection<BarItemLinkBase>
    {
        public BarItemLinkCollection() { }
        internal BarItemLinkCollection(Action<object> add, Action<object> remove) : base(add, remove) { }

        /// <summary>Shows <paramref name="item"/> here through a new link.</summary>
        public void Add(BarItem item)
        {
            Add(item.CreateLink());
        }
    }

    /// <summary>Links placed by customization.</summary>
    public class CustomizedBarItemLinkCollection : ObservableCollection<BarItemLinkBase>
    {
    }

    /// <summary>The bars of a bar manager.</summary>
    public class BarCollection : LogicalCollection<Bar>
    {
        internal BarCollection(Action<object> add, Action<object> remove) : base(add, remove) { }
    }

    /// <summary>
    /// Items and links given inline to a bar, menu or sub-menu: links go to the ItemLinks, and an
    /// item gets a new link there.
    /// </summary>
    public class BarContentCollection : ObservableCollection<object>
    {
        private readonly BarItemLinkCollection links;
        private readonly Action<object> addLogicalChild;

        internal BarContentCollection(BarItemLinkCollection links, Action<object> addLogicalChild)
        {
            this.links = links;
            this.addLogicalChild = addLogicalChild;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            var link = item as BarItemLinkBase;
            if (link != null) links.Add(link);
            else if (item is BarItem)
            {
                // An item given inline belongs to its owner, so that its bindings and resources resolve.
                addLogicalChild(item);
                links.Add((BarItem)item);
            }
        }

        /// <summary>The owner's logical children: its links, the items given inline and <paramref name="others"/>.</summary>
        internal IEnumerator LogicalChildren(params object[] others)
        {
            return links.Cast<object>().Concat(this.OfType<BarItem>()).Concat(others.Where(o => o != null)).GetEnumerator();
        }
    }

    /// <summary>The base of links: the name of the item shown, and whether the link is visible.</summary>
    public class BarItemLinkBase : FrameworkContentElement, IBarManagerControllerAction
    {
        public static readonly DependencyProperty BarItemNameProperty = Dp.Register<BarItemLinkBase, string>("BarItemName");
        public static readonly DependencyProperty KeyTipProperty = Dp.Register<BarItemLinkBase, string>("KeyTip");
        public static readonly DependencyProperty IsVisibleProperty = Dp.Register<BarItemLinkBase, bool>("IsVisible", true);

        public string BarItemName { get { return (string)GetValue(BarItemNameProperty); } set { SetValue(BarItemNameProperty, value); } }
        public string KeyTip { get { return (string)GetValue(KeyTipProperty); } set { SetValue(KeyTipProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }

        /// <summary>The links of the item this link shows (none for a separator).</summary>
        public virtual BarItemLinkCollection Links { get { return new BarItemLinkCollection(); } }
    }

    /// <summary>A separator between links.</summary>
    public class BarItemLinkSeparator : BarItemLinkBase
    {
    }

    /// <summary>A link that shows an item: the item named BarItemName, found by name from where the link stands.</summary>
    public class BarItemLink : BarItemLinkBase
    {
        public static readonly DependencyProperty UserContentProperty = Dp.Register<BarItemLink, object>("UserContent");
        public static readonly DependencyProperty RibbonStyleProperty = Dp.Register<BarItemLink, RibbonItemStyles>("RibbonStyle");
        public static readonly DependencyProperty AlignmentProperty = Dp.Register<BarItemLink, BarItemAlignment>("Alignment");

        private BarItem item;

        public BarItemLink()
        {
            Loaded += (s, e) => ResolveItem();
        }

        public object UserContent { get { return GetValue(UserContentProperty); } set { SetValue(UserContentProperty, value); } }
        public RibbonItemStyles RibbonStyle { get { return (RibbonItemStyles)GetValue(RibbonStyleProperty); } set { SetValue(RibbonStyleProperty, value); } }
        public BarItemAlignment Alignment { get { return (BarItemAlignment)GetValue(AlignmentProperty); } set { SetValue(AlignmentProperty, value); } }

        /// <summary>The item shown.</summary>
        public BarItem Item
        {
            get { return item ?? ResolveItem(); }
            internal set
            {
                if (item == value) return;
                item?.Links.Remove(this);
                item = value;
                if (item != null && !item.Links.Contains(this)) item.Links.Add(this);
            }
        }

        /// <summary>The content shown: UserContent if set, else the item's content.</summary>
        public object ActualContent { get { return UserContent ?? Item?.Content; } }

        public override BarItemLinkCollection Links { get { return Item?.Links ?? base.Links; } }

        internal virtual BarItem ResolveItem()
        {
            if (item == null && !string.IsNullOrEmpty(BarItemName))
                Item = FindName(BarItemName) as BarItem ?? (Owner as FrameworkElement)?.FindName(BarItemName) as BarItem;
            return item;
        }

        /// <summary>The element a detached menu (such as a context menu) belongs to, for finding the item.</summary>
        internal DependencyObject Owner { get; set; }
    }

    public class BarButtonItemLink : BarItemLink { }
    public class BarCheckItemLink : BarButtonItemLink { }
    public class BarSplitButtonItemLink : BarButtonItemLink { }
    public class BarStaticItemLink : BarItemLink { }
    public class BarSubItemLink : BarItemLink { }

    /// <summary>A link of an edit item; Editor is an editor made from the item's EditSettings, bound to its EditValue.</summary>
    public class BarEditItemLink : BarItemLink
    {
        private BaseEdit editor;

        public BaseEdit Editor
        {
            get
            {
                var editItem = Item as BarEditItem;
                if (editor == null && editItem != null)
                {
                    editor = (editItem.EditSettings ?? new TextEditSettings()).CreateEditor();
                    if (editItem.EditStyle != null) editor.Style = editItem.EditStyle;
                    if (!double.IsNaN(editItem.EditWidth)) editor.Width = editItem.EditWidth;
                    editor.SetBinding(BaseEdit.EditValueProperty, new Binding("EditValue") { Source = editItem, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                }
                return editor;
            }
        }
    }

    /// <summary>The base of bar items: content, glyphs, command, visibility and the links that show the item.</summary>
    public class BarItem : FrameworkContentElement, IBarManagerControllerAction
    {
        public static readonly DependencyProperty ContentProperty = Dp.Register<BarItem, object>("Content");
        public static readonly DependencyProperty ContentTemplateProperty = Dp.Register<BarItem, DataTemplate>("ContentTemplate");
        public static readonly DependencyProperty GlyphProperty = Dp.Register<BarItem, ImageSource>("Glyph");
        public static readonly DependencyProperty LargeGlyphProperty = Dp.Register<BarItem, ImageSource>("LargeGlyph");
        public static readonly DependencyProperty HintProperty = Dp.Register<BarItem, object>("Hint");
        public static readonly DependencyProperty DescriptionProperty = Dp.Register<BarItem, object>("Description");
        public static readonly DependencyProperty CommandProperty = Dp.Register<BarItem, ICommand>("Command");
        public static readonly DependencyProperty CommandParameterProperty = Dp.Register<BarItem, object>("CommandParameter");
        public static readonly DependencyProperty CommandTargetProperty = Dp.Register<BarItem, IInputElement>("CommandTarget");
        public static readonly DependencyProperty KeyGestureProperty = Dp.Register<BarItem, KeyGesture>("KeyGesture");
        public static readonly DependencyProperty IsVisibleProperty = Dp.Register<BarItem, bool>("IsVisible", true);
        public static readonly DependencyProperty KeyTipProperty = Dp.Register<BarItem, string>("KeyTip");
        public static readonly DependencyProperty CategoryNameProperty = Dp.Register<BarItem, string>("CategoryName");
        public static readonly DependencyProperty AlignmentProperty = Dp.Register<BarItem, BarItemAlignment>("Alignment");
        public static readonly RoutedEvent ItemClickEvent = EventManager.RegisterRoutedEvent(
            "ItemClick", RoutingStrategy.Bubble, typeof(ItemClickEventHandler), typeof(BarItem));

        public BarItem()
        {
            Links = new BarItemLinkCollection();
        }

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }
        public ImageSource Glyph { get { return (ImageSource)GetValue(GlyphProperty); } set { SetValue(GlyphProperty, value); } }
        public ImageSource LargeGlyph { get { return (ImageSource)GetValue(LargeGlyphProperty); } set { SetValue(LargeGlyphProperty, value); } }
        public object Hint { get { return GetValue(HintProperty); } set { SetValue(HintProperty, value); } }
        public object Description { get { return GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        public IInputElement CommandTarget { get { return (IInputElement)GetValue(CommandTargetProperty); } set { SetValue(CommandTargetProperty, value); } }
        public KeyGesture KeyGesture { get { return (KeyGesture)GetValue(KeyGestureProperty); } set { SetValue(KeyGestureProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public string KeyTip { get { return (string)GetValue(KeyTipProperty); } set { SetValue(KeyTipProperty, value); } }
        public string CategoryName { get { return (string)GetValue(CategoryNameProperty); } set { SetValue(CategoryNameProperty, value); } }
        public BarItemAlignment Alignment { get { return (BarItemAlignment)GetValue(AlignmentProperty); } set { SetValue(AlignmentProperty, value); } }

        /// <summary>The links that show this item.</summary>
        public BarItemLinkCollection Links { get; }

        public event ItemClickEventHandler ItemClick { add { AddHandler(ItemClickEvent, value); } remove { RemoveHandler(ItemClickEvent, value); } }

        /// <summary>Makes a new link that shows this item.</summary>
        public BarItemLink CreateLink()
        {
            BarItemLink link = CreateLinkCore();
            link.Item = this;
            return link;
        }

        internal virtual BarItemLink CreateLinkCore() { return new BarItemLink(); }
    }

    /// <summary>A button item.</summary>
    public class BarButtonItem : BarItem
    {
        public static readonly DependencyProperty PaintStyleProperty = Dp.Register<BarButtonItem, BarItemPaintStyle>("PaintStyle");

        public BarItemPaintStyle PaintStyle { get { return (BarItemPaintStyle)GetValue(PaintStyleProperty); } set { SetValue(PaintStyleProperty, value); } }

        internal override BarItemLink CreateLinkCore() { return new BarButtonItemLink(); }
    }

    /// <summary>A check button item: CheckedChanged is raised when IsChecked changes.</summary>
    public class BarCheckItem : BarButtonItem
    {
        public static readonly DependencyProperty IsCheckedProperty = Dp.Register<BarCheckItem, bool?>("IsChecked", false,
            (d, e) => ((BarCheckItem)d).RaiseEvent(new ItemClickEventArgs((BarItem)d, null) { RoutedEvent = CheckedChangedEvent }), true);
        public static readonly RoutedEvent CheckedChangedEvent = EventManager.RegisterRoutedEvent(
            "CheckedChanged", RoutingStrategy.Bubble, typeof(ItemClickEventHandler), typeof(BarCheckItem));

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }

        public event ItemClickEventHandler CheckedChanged { add { AddHandler(CheckedChangedEvent, value); } remove { RemoveHandler(CheckedChangedEvent, value); } }

        internal override BarItemLink CreateLinkCore() { return new BarCheckItemLink(); }
    }

    /// <summary>A button item with a drop-down (PopupControl), which belongs to the item so that its links find their items.</summary>
    public class BarSplitButtonItem : BarButtonItem
    {
        public static readonly DependencyProperty PopupControlProperty = Dp.Register<BarSplitButtonItem, object>("PopupControl", null, (d, e) =>
        {
            var item = (BarSplitButtonItem)d;
            item.RemoveLogicalChild(e.OldValue);
            if (e.NewValue is DependencyObject) item.AddLogicalChild(e.NewValue);
        });

        public object PopupControl { get { return GetValue(PopupControlProperty); } set { SetValue(PopupControlProperty, value); } }

        protected override IEnumerator LogicalChildren { get { return (PopupControl is DependencyObject ? new[] { PopupControl } : new object[0]).GetEnumerator(); } }

        internal override BarItemLink CreateLinkCore() { return new BarSplitButtonItemLink(); }
    }

    /// <summary>A static (text) item.</summary>
    public class BarStaticItem : BarItem
    {
        internal override BarItemLink CreateLinkCore() { return new BarStaticItemLink(); }
    }

    /// <summary>A separator item.</summary>
    public class BarItemSeparator : BarItem
    {
    }

    /// <summary>A sub-menu item: its links (or inline items) form the sub-menu.</summary>
    [ContentProperty("Items")]
    public class BarSubItem : BarItem
    {
        public BarSubItem()
        {
            ItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            Items = new BarContentCollection(ItemLinks, AddLogicalChild);
        }

        public BarItemLinkCollection ItemLinks { get; }
        public BarContentCollection Items { get; }

        protected override IEnumerator LogicalChildren { get { return Items.LogicalChildren(); } }

        internal override BarItemLink CreateLinkCore() { return new BarSubItemLink(); }
    }

    /// <summary>An item that holds an edit value, edited by the editor its EditSettings describe.</summary>
    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty = Dp.Register<BarEditItem, object>("EditValue", null,
            (d, e) => ((BarEditItem)d).RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue)), true);
        public static readonly DependencyProperty EditSettingsProperty = Dp.Register<BarEditItem, BaseEditSettings>("EditSettings");
        public static readonly DependencyProperty EditStyleProperty = Dp.Register<BarEditItem, Style>("EditStyle");
        public static readonly DependencyProperty EditWidthProperty = Dp.Register<BarEditItem, double>("EditWidth", double.NaN);
        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BarEditItem));

        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        public BaseEditSettings EditSettings { get { return (BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public Style EditStyle { get { return (Style)GetValue(EditStyleProperty); } set { SetValue(EditStyleProperty, value); } }
        public double EditWidth { get { return (double)GetValue(EditWidthProperty); } set { SetValue(EditWidthProperty, value); } }

        public event EditValueChangedEventHandler EditValueChanged { add { AddHandler(EditValueChangedEvent, value); } remove { RemoveHandler(EditValueChangedEvent, value); } }

        internal override BarItemLink CreateLinkCore() { return new BarEditItemLink(); }
    }

    /// <summary>Where a bar is docked: the container named ContainerName, or one of the given type.</summary>
    public class BarDockInfo : DependencyObject
    {
        public static readonly DependencyProperty ContainerNameProperty = Dp.Register<BarDockInfo, string>("ContainerName");
        public static readonly DependencyProperty ContainerTypeProperty = Dp.Register<BarDockInfo, BarContainerType>("ContainerType");

        public string ContainerName { get { return (string)GetValue(ContainerNameProperty); } set { SetValue(ContainerNameProperty, value); } }
        public BarContainerType ContainerType { get { return (BarContainerType)GetValue(ContainerTypeProperty); } set { SetValue(ContainerTypeProperty, value); } }
    }

    /// <summary>A bar (tool bar, main menu or status bar) of a bar manager: its links.</summary>
    [ContentProperty("Items")]
    public class Bar : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty = Dp.Register<Bar, string>("Caption");
        public static readonly DependencyProperty DockInfoProperty = Dp.Register<Bar, BarDockInfo>("DockInfo");
        public static readonly DependencyProperty UseWholeRowProperty = Dp.Register<Bar, bool>("UseWholeRow");
        public static readonly DependencyProperty IsMainMenuProperty = Dp.Register<Bar, bool>("IsMainMenu");
        public static readonly DependencyProperty IsStatusBarProperty = Dp.Register<Bar, bool>("IsStatusBar");
        public static readonly DependencyProperty ShowDragWidgetProperty = Dp.Register<Bar, bool>("ShowDragWidget", true);
        public static readonly DependencyProperty AllowQuickCustomizationProperty = Dp.Register<Bar, bool>("AllowQuickCustomization", true);

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            Items = new BarContentCollection(ItemLinks, AddLogicalChild);
        }

        public string Caption { get { return (string)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public BarDockInfo DockInfo { get { return (BarDockInfo)GetValue(DockInfoProperty); } set { SetValue(DockInfoProperty, value); } }
        public bool UseWholeRow { get { return (bool)GetValue(UseWholeRowProperty); } set { SetValue(UseWholeRowProperty, value); } }
        public bool IsMainMenu { get { return (bool)GetValue(IsMainMenuProperty); } set { SetValue(IsMainMenuProperty, value); } }
        public bool IsStatusBar { get { return (bool)GetValue(IsStatusBarProperty); } set { SetValue(IsStatusBarProperty, value); } }
        public bool ShowDragWidget { get { return (bool)GetValue(ShowDragWidgetProperty); } set { SetValue(ShowDragWidgetProperty, value); } }
        public bool AllowQuickCustomization { get { return (bool)GetValue(AllowQuickCustomizationProperty); } set { SetValue(AllowQuickCustomizationProperty, value); } }

        public BarItemLinkCollection ItemLinks { get; }
        public BarContentCollection Items { get; }

        /// <summary>The tool bar, menu or status bar that shows this bar in its container.</summary>
        internal ItemsControl Control { get; set; }

        protected override IEnumerator LogicalChildren { get { return Items.LogicalChildren(); } }
    }

    /// <summary>
    /// Holds the bar items and bars of a window part around its content (Child). Items and bars
    /// are logical children, so their bindings and names resolve; context menus open on right click.
    /// When loaded, each bar is shown in the BarContainerControl its DockInfo names; one that names
    /// none goes, with CreateStandardLayout, into a container the manager puts above (or, for
    /// ContainerType Bottom, below) its content.
    /// </summary>
    public class BarManager : Decorator
    {
        public static readonly DependencyProperty CreateStandardLayoutProperty = Dp.Register<BarManager, bool>("CreateStandardLayout", true);
        public static readonly DependencyProperty DXContextMenuProperty = Dp.RegisterAttached<BarManager, PopupMenu>("DXContextMenu", null, OnDXContextMenuChanged);

        public BarManager()
        {
            Items = new BarItemCollection(AddLogicalChild, RemoveLogicalChild);
            Bars = new BarCollection(AddLogicalChild, RemoveLogicalChild);
            Loaded += (s, e) => PlaceBars();
        }

        private BarContainerControl top;
        private BarContainerControl bottom;

        public bool CreateStandardLayout { get { return (bool)GetValue(CreateStandardLayoutProperty); } set { SetValue(CreateStandardLayoutProperty, value); } }

        public BarItemCollection Items { get; }
        public BarCollection Bars { get; }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                if (Child != null) children.Add(Child);
                children.AddRange(Items);
                children.AddRange(Bars);
                return children.GetEnumerator();
            }
        }

        private void PlaceBars()
        {
            foreach (Bar bar in Bars)
            {
                string name = bar.DockInfo?.ContainerName;
                var container = string.IsNullOrEmpty(name) ? null : FindName(name) as BarContainerControl;
                if (container == null && CreateStandardLayout)
                {
                    bool atBottom = bar.DockInfo?.ContainerType == BarContainerType.Bottom;
                    container = atBottom ? bottom : top;
                    if (container == null)
                    {
                        container = new BarContainerControl { ContainerType = atBottom ? BarContainerType.Bottom : BarContainerType.Top };
                        if (atBottom) bottom = container; else top = container;
                        AddVisualChild(container);
                        InvalidateMeasure();
                    }
                }
                container?.Show(bar);
            }
        }

        // The standard containers stand above and below the content.
        private IList<BarContainerControl> StandardContainers { get { return new[] { top, bottom }.Where(c => c != null).ToList(); } }

        protected override int VisualChildrenCount { get { return base.VisualChildrenCount + StandardContainers.Count; } }

        protected override Visual GetVisualChild(int index)
        {
            int count = base.VisualChildrenCount;
            return index < count ? base.GetVisualChild(index) : StandardContainers[index - count];
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = new Size();
            foreach (BarContainerControl container in StandardContainers)
            {
                container.Measure(new Size(constraint.Width, double.PositiveInfinity));
                size = new Size(Math.Max(size.Width, container.DesiredSize.Width), size.Height + container.DesiredSize.Height);
            }
            if (Child == null) return size;
            Child.Measure(new Size(constraint.Width, Math.Max(0, constraint.Height - size.Height)));
            return new Size(Math.Max(size.Width, Child.DesiredSize.Width), size.Height + Child.DesiredSize.Height);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double topHeight = top?.DesiredSize.Height ?? 0, bottomHeight = bottom?.DesiredSize.Height ?? 0;
            top?.Arrange(new Rect(0, 0, arrangeSize.Width, topHeight));
            bottom?.Arrange(new Rect(0, Math.Max(topHeight, arrangeSize.Height - bottomHeight), arrangeSize.Width, bottomHeight));
            Child?.Arrange(new Rect(0, topHeight, arrangeSize.Width, Math.Max(0, arrangeSize.Height - topHeight - bottomHeight)));
            return arrangeSize;
        }

        public static PopupMenu GetDXContextMenu(UIElement element) { return (PopupMenu)element.GetValue(DXContextMenuProperty); }

        public static void SetDXContextMenu(UIElement element, PopupMenu value) { element.SetValue(DXContextMenuProperty, value); }

        private static void OnDXContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null) return;
            element.MouseRightButtonUp -= OpenContextMenu;
            var menu = e.NewValue as PopupMenu;
            if (menu != null)
            {
                menu.Owner = element;
                // The menu takes the element's data context and, once the element stands in its
                // window, its name scope, so that the bindings of items given inline resolve.
                if (BindingOperations.GetBindingBase(menu, FrameworkElement.DataContextProperty) == null)
                    menu.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = element });
                element.Dispatcher.BeginInvoke(new Action(() =>
                {
                    for (DependencyObject scope = element; scope != null && NameScope.GetNameScope(menu) == null;
                         scope = LogicalTreeHelper.GetParent(scope) ?? (scope is Visual ? VisualTreeHelper.GetParent(scope) : null))
                        NameScope.SetNameScope(menu, NameScope.GetNameScope(scope));
                }));
                element.MouseRightButtonUp += OpenContextMenu;
            }
        }

        private static void OpenContextMenu(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            PopupMenu menu = GetDXContextMenu(element);
            if (menu == null || e.Handled) return;
            menu.ShowPopup(element);
            e.Handled = true;
        }

        /// <summary>Closes the open menus of this manager's part.</summary>
        public void CloseAllPopups()
        {
            foreach (PopupMenu menu in PopupMenu.OpenMenus.ToArray())
                menu.ClosePopup();
        }
    }

    /// <summary>
    /// A menu popup: its links (or inline items) as a list of menu items, made when it first opens;
    /// a click on one closes it, as does a click elsewhere. Opening is raised before it opens as a
    /// context menu and may cancel it.
    /// </summary>
    [ContentProperty("Items")]
    public class PopupMenu : Popup
    {
        internal static readonly List<PopupMenu> OpenMenus = new List<PopupMenu>();
        private DependencyObject owner;
        private readonly MenuList list = new MenuList();

        public PopupMenu()
        {
            ItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            ItemLinks.CollectionChanged += (s, e) => SetOwner(e.NewItems);
            Items = new BarContentCollection(ItemLinks, AddLogicalChild);
            Opened += (s, e) => OpenMenus.Add(this);
            Closed += (s, e) => OpenMenus.Remove(this);
            StaysOpen = false;
            list.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if ((e.OriginalSource as MenuItem)?.StaysOpenOnClick != true) ClosePopup();
            }));
            var frame = new Border { Child = list, BorderThickness = new Thickness(1), Padding = new Thickness(2) };
            frame.SetResourceReference(Border.BackgroundProperty, SystemColors.MenuBrushKey);
            frame.SetResourceReference(Border.BorderBrushProperty, SystemColors.ControlDarkBrushKey);
            Child = frame;
        }

        public BarItemLinkCollection ItemLinks { get; }
        public BarContentCollection Items { get; }

        public event CancelEventHandler Opening;

        protected override IEnumerator LogicalChildren { get { return Items.LogicalChildren(Child); } }

        protected override void OnOpened(EventArgs e)
        {
            if (list.ItemsSource == null) list.ItemsSource = new LinkControlCollection(ItemLinks, LinkPlace.Menu);
            base.OnOpened(e);
        }

        /// <summary>The list of a popup menu: its menu items show as those of a context menu.</summary>
        private sealed class MenuList : MenuBase { }

        /// <summary>The element this menu is the context menu of (for finding items by name).</summary>
        internal DependencyObject Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                SetOwner(ItemLinks);
            }
        }

        private void SetOwner(IList links)
        {
            if (links == null) return;
            foreach (BarItemLink link in links.OfType<BarItemLink>()) link.Owner = owner;
        }

        /// <summary>Opens the menu at <paramref name="target"/> unless Opening cancels it.</summary>
        internal void ShowPopup(UIElement target)
        {
            var args = new CancelEventArgs();
            Opening?.Invoke(this, args);
            if (args.Cancel) return;
            ShowPopup(target, PlacementMode.MousePoint);
        }

        /// <summary>Opens the menu placed at <paramref name="target"/> as <paramref name="placement"/> says.</summary>
        internal void ShowPopup(UIElement target, PlacementMode placement)
        {
            PlacementTarget = target;
            Placement = placement;
            IsOpen = true;
        }

        internal void ClosePopup() { IsOpen = false; }
    }

    /// <summary>The base of bar controls placed directly in a window: their links (or inline items).</summary>
    [ContentProperty("Items")]
    public class ToolBarControlBase : Control
    {
        public static readonly DependencyProperty AllowQuickCustomizationProperty = Dp.Register<ToolBarControlBase, bool>("AllowQuickCustomization", true);

        public ToolBarControlBase()
        {
            ItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            Items = new BarContentCollection(ItemLinks, AddLogicalChild);
        }

        public bool AllowQuickCustomization { get { return (bool)GetValue(AllowQuickCustomizationProperty); } set { SetValue(AllowQuickCustomizationProperty, value); } }
        public BarItemLinkCollection ItemLinks { get; }
        public BarContentCollection Items { get; }

        protected override IEnumerator LogicalChildren { get { return Items.LogicalChildren(); } }
    }

    /// <summary>A tool bar of links (drawn as a ToolBar).</summary>
    public class ToolBarControl : ToolBarControlBase
    {
        static ToolBarControl() { DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBarControl), new FrameworkPropertyMetadata(typeof(ToolBarControl))); }
    }

    /// <summary>A main menu of links (drawn as a Menu).</summary>
    public class MainMenuControl : ToolBarControlBase
    {
        static MainMenuControl() { DefaultStyleKeyProperty.OverrideMetadata(typeof(MainMenuControl), new FrameworkPropertyMetadata(typeof(MainMenuControl))); }
    }

    /// <summary>A status bar of links (drawn as a StatusBar, far-aligned links on the right).</summary>
    public class StatusBarControl : ToolBarControlBase
    {
        static StatusBarControl() { DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBarControl), new FrameworkPropertyMetadata(typeof(StatusBarControl))); }
    }

    /// <summary>A place in a window where bars are docked (by its name or ContainerType): shows its own content, or the bars docked in it one under another.</summary>
    public class BarContainerControl : ContentControl
    {
        public static readonly DependencyProperty ContainerTypeProperty = Dp.Register<BarContainerControl, BarContainerType>("ContainerType");

        private StackPanel bars;

        public BarContainerType ContainerType { get { return (BarContainerType)GetValue(ContainerTypeProperty); } set { SetValue(ContainerTypeProperty, value); } }

        internal void Show(Bar bar)
        {
            if (Content == null) Content = bars = new StackPanel();
            if (bars == null || (bar.Control != null && bar.Control.Parent == bars)) return;
            if (bar.Control == null) bar.Control = LinkControls.ForBar(bar);
            (bar.Control.Parent as Panel)?.Children.Remove(bar.Control);
            bars.Children.Add(bar.Control);
        }
    }
}
