// Stand-in for the DevExpress WPF library v21.2 (not the real one): the docking layout of
// DevExpress.Xpf.Docking, DevExpress.Xpf.Docking.Base and DevExpress.Xpf.Layout.Core, as far as
// the suite uses them. Panels and groups are plain WPF content controls in the logical tree of
// their manager; the manager keeps which panel is active, closed or auto-hidden, moves panels
// between groups when docked, and saves and restores that state as XML. Themes/Docking.xaml draws
// them: a group places the panels it shows side by side (or as tabs) in its template, the manager
// draws its root, the auto-hide strips and the float windows; a click into a panel activates it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType { Left, Right, Top, Bottom, Fill }
}

namespace DevExpress.Xpf.Docking.Base
{
    public enum ClosedPanelsBarVisibility { Never }

    public delegate void ShowingDockHintsEventHandler(object sender, ShowingDockHintsEventArgs e);
    public delegate void DockItemActivatedEventHandler(object sender, DockItemActivatedEventArgs ea);
    public delegate void DockItemExpandedEventHandler(object sender, DockItemExpandedEventArgs e);

    /// <summary>Dock hints about to be shown while an item is dragged; a handler may disable some.</summary>
    public class ShowingDockHintsEventArgs : RoutedEventArgs
    {
        private readonly HashSet<DockHint> disabled = new HashSet<DockHint>();

        public ShowingDockHintsEventArgs(BaseLayoutItem draggingSource, BaseLayoutItem draggingTarget)
        {
            DraggingSource = draggingSource;
            DraggingTarget = draggingTarget;
        }

        public BaseLayoutItem DraggingSource { get; }
        public BaseLayoutItem DraggingTarget { get; }
        /// <summary>
        /// The disabled hints are only recorded here; nothing in this stub reads them, unlike
        /// DevExpress, where a disabled hint is not shown during the drag.
        /// </summary>
        public void Disable(DockHint hint) { disabled.Add(hint); }

        public void HideAll()
        {
            foreach (DockHint hint in Enum.GetValues(typeof(DockHint))) disabled.Add(hint);
        }
    }

    public class DockItemActivatedEventArgs : RoutedEventArgs
    {
        public DockItemActivatedEventArgs(BaseLayoutItem item, BaseLayoutItem oldItem)
        {
            Item = item;
            OldItem = oldItem;
        }

        public BaseLayoutItem Item { get; }
        public BaseLayoutItem OldItem { get; }
    }

    public class DockItemExpandedEventArgs : RoutedEventArgs
    {
        public DockItemExpandedEventArgs(BaseLayoutItem item) { Item = item; }
        public BaseLayoutItem Item { get; }
    }
}

namespace DevExpress.Xpf.Docking
{
    public enum AutoHideType { Default, Left, Right, Top, Bottom }
    public enum DockHint { Center }
    public enum FloatingMode { Window, Desktop }
    public enum MDIStyle { Tabbed }
    public enum ClosePageButtonShowMode { InActiveTabPageHeader, NoWhere }

    /// <summary>The base of panels and groups: caption, what the user may do with it, and its state.</summary>
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = Dp.Register<BaseLayoutItem, object>("Caption");
        public static readonly DependencyProperty CaptionImageProperty = Dp.Register<BaseLayoutItem, ImageSource>("CaptionImage");
        public static readonly DependencyProperty ShowCaptionProperty = Dp.Register<BaseLayoutItem, bool>("ShowCaption", true);
        public static readonly DependencyProperty AllowCloseProperty = Dp.Register<BaseLayoutItem, bool>("AllowClose", true);
        public static readonly DependencyProperty AllowContextMenuProperty = Dp.Register<BaseLayoutItem, bool>("AllowContextMenu", true);
        public static readonly DependencyProperty AllowDockProperty = Dp.Register<BaseLayoutItem, bool>("AllowDock", true);
        public static readonly DependencyProperty AllowDragProperty = Dp.Register<BaseLayoutItem, bool>("AllowDrag", true);
        public static readonly DependencyProperty AllowFloatProperty = Dp.Register<BaseLayoutItem, bool>("AllowFloat", true);
        public static readonly DependencyProperty AllowHideProperty = Dp.Register<BaseLayoutItem, bool>("AllowHide", true);
        public static readonly DependencyProperty AllowMoveProperty = Dp.Register<BaseLayoutItem, bool>("AllowMove", true);
        public static readonly DependencyProperty ShowCloseButtonProperty = Dp.Register<BaseLayoutItem, bool>("ShowCloseButton", true);
        public static readonly DependencyProperty ShowExpandButtonProperty = Dp.Register<BaseLayoutItem, bool>("ShowExpandButton", true);
        public static readonly DependencyProperty ShowMaximizeButtonProperty = Dp.Register<BaseLayoutItem, bool>("ShowMaximizeButton", true);
        public static readonly DependencyProperty ShowInWindowSelectorProperty = Dp.Register<BaseLayoutItem, bool>("ShowInWindowSelector", true);
        public static readonly DependencyProperty ItemWidthProperty = Dp.Register<BaseLayoutItem, GridLength>("ItemWidth", new GridLength(1, GridUnitType.Star));
        public static readonly DependencyProperty ItemHeightProperty = Dp.Register<BaseLayoutItem, GridLength>("ItemHeight", new GridLength(1, GridUnitType.Star));
        public static readonly DependencyProperty FloatSizeProperty = Dp.Register<BaseLayoutItem, Size>("FloatSize", Size.Empty);
        private static readonly DependencyPropertyKey IsClosedPropertyKey = Dp.RegisterReadOnly<BaseLayoutItem, bool>("IsClosed");
        public static readonly DependencyProperty IsClosedProperty = IsClosedPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsActivePropertyKey = Dp.RegisterReadOnly<BaseLayoutItem, bool>("IsActive");
        public static readonly DependencyProperty IsActiveProperty = IsActivePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsAutoHiddenPropertyKey = Dp.RegisterReadOnly<BaseLayoutItem, bool>("IsAutoHidden");
        public static readonly DependencyProperty IsAutoHiddenProperty = IsAutoHiddenPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsTabPagePropertyKey = Dp.RegisterReadOnly<BaseLayoutItem, bool>("IsTabPage");
        public static readonly DependencyProperty IsTabPageProperty = IsTabPagePropertyKey.DependencyProperty;

        /// <summary>The host that draws this item in a group, a tab, the open auto-hide panel or a float window.</summary>
        internal ItemHost Host;

        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ImageSource CaptionImage { get { return (ImageSource)GetValue(CaptionImageProperty); } set { SetValue(CaptionImageProperty, value); } }
        public bool ShowCaption { get { return (bool)GetValue(ShowCaptionProperty); } set { SetValue(ShowCaptionProperty, value); } }
        public bool AllowClose { get { return (bool)GetValue(AllowCloseProperty); } set { SetValue(AllowCloseProperty, value); } }
        public bool AllowContextMenu { get { return (bool)GetValue(AllowContextMenuProperty); } set { SetValue(AllowContextMenuProperty, value); } }
        public bool AllowDock { get { return (bool)GetValue(AllowDockProperty); } set { SetValue(AllowDockProperty, value); } }
        public bool AllowDrag { get { return (bool)GetValue(AllowDragProperty); } set { SetValue(AllowDragProperty, value); } }
        public bool AllowFloat { get { return (bool)GetValue(AllowFloatProperty); } set { SetValue(AllowFloatProperty, value); } }
        public bool AllowHide { get { return (bool)GetValue(AllowHideProperty); } set { SetValue(AllowHideProperty, value); } }
        public bool AllowMove { get { return (bool)GetValue(AllowMoveProperty); } set { SetValue(AllowMoveProperty, value); } }
        public bool ShowCloseButton { get { return (bool)GetValue(ShowCloseButtonProperty); } set { SetValue(ShowCloseButtonProperty, value); } }
        public bool ShowExpandButton { get { return (bool)GetValue(ShowExpandButtonProperty); } set { SetValue(ShowExpandButtonProperty, value); } }
        public bool ShowMaximizeButton { get { return (bool)GetValue(ShowMaximizeButtonProperty); } set { SetValue(ShowMaximizeButtonProperty, value); } }
        public bool ShowInWindowSelector { get { return (bool)GetValue(ShowInWindowSelectorProperty); } set { SetValue(ShowInWindowSelectorProperty, value); } }
        public GridLength ItemWidth { get { return (GridLength)GetValue(ItemWidthProperty); } set { SetValue(ItemWidthProperty, value); } }
        public GridLength ItemHeight { get { return (GridLength)GetValue(ItemHeightProperty); } set { SetValue(ItemHeightProperty, value); } }
        public Size FloatSize { get { return (Size)GetValue(FloatSizeProperty); } set { SetValue(FloatSizeProperty, value); } }
        public bool IsClosed { get { return (bool)GetValue(IsClosedProperty); } internal set { SetValue(IsClosedPropertyKey, value); } }
        public bool IsActive { get { return (bool)GetValue(IsActiveProperty); } internal set { SetValue(IsActivePropertyKey, value); } }
        public bool IsAutoHidden { get { return (bool)GetValue(IsAutoHiddenProperty); } internal set { SetValue(IsAutoHiddenPropertyKey, value); } }
        /// <summary>Whether the item is shown as a tab of a tabbed group (its tab then shows the caption).</summary>
        public bool IsTabPage { get { return (bool)GetValue(IsTabPageProperty); } internal set { SetValue(IsTabPagePropertyKey, value); } }

        /// <summary>The group this item stands in.</summary>
        internal LayoutGroup ParentGroup { get; set; }

        /// <summary>The manager whose layout holds this item (found up the logical tree).</summary>
        internal DockLayoutManager Manager
        {
            get
            {
                DependencyObject parent = Parent;
                while (parent != null && !(parent is DockLayoutManager)) parent = LogicalTreeHelper.GetParent(parent);
                return (DockLayoutManager)parent;
            }
        }

        /// <summary>Whether a group draws the item: visible, not closed or auto-hidden, and for a group, one of its items drawn.</summary>
        internal static bool IsShown(BaseLayoutItem item)
        {
            if (item.Visibility == Visibility.Collapsed || item.IsClosed || item.IsAutoHidden) return false;
            var group = item as LayoutGroup;
            return group == null || group.Items.Any(IsShown);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var close = GetTemplateChild("PART_CloseButton") as ButtonBase;
            if (close != null) close.Click += (sender, e) => Manager?.DockController.Close(this);
        }

        /// <summary>A click into a panel makes it the manager's active item.</summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            DockLayoutManager manager = Manager;
            if (!(this is LayoutGroup) && manager != null) manager.ActiveDockItem = this;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty || e.Property == IsClosedProperty || e.Property == IsAutoHiddenProperty) OnShownChanged();
        }

        /// <summary>Redraws the groups above the item, the auto-hide strips and the float windows.</summary>
        internal void OnShownChanged()
        {
            for (LayoutGroup group = ParentGroup; group != null; group = group.ParentGroup) group.UpdateItems();
            Manager?.UpdateSides();
        }
    }

    /// <summary>A panel with content, under its caption.</summary>
    public class LayoutPanel : BaseLayoutItem
    {
        static LayoutPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutPanel), new FrameworkPropertyMetadata(typeof(LayoutPanel)));
        }
    }

    /// <summary>A document panel.</summary>
    public class DocumentPanel : LayoutPanel
    {
    }

    /// <summary>The items of a layout group.</summary>
    public class BaseLayoutItemCollection : ObservableCollection<BaseLayoutItem>
    {
        private readonly LayoutGroup owner;

        internal BaseLayoutItemCollection(LayoutGroup owner) { this.owner = owner; }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            base.InsertItem(index, item);
            owner.OnItemAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            BaseLayoutItem item = this[index];
            base.RemoveItem(index);
            owner.OnItemRemoved(item);
        }

        protected override void ClearItems()
        {
            List<BaseLayoutItem> items = this.ToList();
            base.ClearItems();
            foreach (BaseLayoutItem item in items) owner.OnItemRemoved(item);
        }
    }

    /// <summary>A group of panels laid out in a row or column, with splitters between them.</summary>
    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        public static readonly DependencyProperty OrientationProperty = Dp.Register<LayoutGroup, Orientation>("Orientation", Orientation.Horizontal,
            (d, e) => ((LayoutGroup)d).UpdateItems());
        public static readonly DependencyProperty SelectedItemProperty = Dp.Register<LayoutGroup, BaseLayoutItem>("SelectedItem", null,
            (d, e) => ((LayoutGroup)d).OnSelectedItemChanged());

        private System.Windows.Controls.Grid itemsHost;

        static LayoutGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutGroup), new FrameworkPropertyMetadata(typeof(LayoutGroup)));
        }

        public LayoutGroup()
        {
            Items = new BaseLayoutItemCollection(this);
        }

        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public BaseLayoutItem SelectedItem { get { return (BaseLayoutItem)GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public BaseLayoutItemCollection Items { get; }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>(Items);
                if (Content != null) children.Add(Content);
                return children.GetEnumerator();
            }
        }

        internal void OnItemAdded(BaseLayoutItem item)
        {
            item.ParentGroup = this;
            AddLogicalChild(item);
            item.IsTabPage = this is TabbedGroup;
            if (this is AutoHideGroup) item.IsAutoHidden = true;
            if (SelectedItem == null) SelectedItem = item;
            UpdateItems();
            OnShownChanged();
        }

        internal void OnItemRemoved(BaseLayoutItem item)
        {
            if (item.ParentGroup == this) item.ParentGroup = null;
            RemoveLogicalChild(item);
            item.IsTabPage = false;
            if (this is AutoHideGroup) item.IsAutoHidden = false;
            if (SelectedItem == item) SelectedItem = Items.FirstOrDefault();
            UpdateItems();
            OnShownChanged();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            itemsHost = GetTemplateChild("PART_Items") as System.Windows.Controls.Grid;
            UpdateItems();
        }

        internal virtual void OnSelectedItemChanged() { }

        /// <summary>
        /// Places the items it shows in its template's grid, side by side along Orientation, each
        /// as wide (or high) as its ItemWidth (ItemHeight), with a splitter between two; moving a
        /// splitter sets the items' sizes. Left as it is while the same items stand there.
        /// </summary>
        internal virtual void UpdateItems()
        {
            if (itemsHost == null) return;
            bool horizontal = Orientation == Orientation.Horizontal;
            List<BaseLayoutItem> shown = Items.Where(IsShown).ToList();
            List<BaseLayoutItem> drawn = itemsHost.Children.OfType<ItemHost>().Select(h => h.Item).ToList();
            if (shown.SequenceEqual(drawn) && (shown.Count == 0 || horizontal == itemsHost.ColumnDefinitions.Count > 0)) return;
            foreach (ItemHost old in itemsHost.Children.OfType<ItemHost>()) old.Item = null;
            itemsHost.Children.Clear();
            itemsHost.ColumnDefinitions.Clear();
            itemsHost.RowDefinitions.Clear();
            foreach (BaseLayoutItem item in shown)
            {
                if (itemsHost.Children.Count > 0)
                {
                    var splitter = new GridSplitter { ResizeBehavior = GridResizeBehavior.PreviousAndNext, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                    splitter.ResizeDirection = horizontal ? GridResizeDirection.Columns : GridResizeDirection.Rows;
                    if (horizontal) splitter.Width = 4; else splitter.Height = 4;
                    AddCell(splitter, null, horizontal);
                }
                AddCell(new ItemHost { Item = item }, item, horizontal);
            }
        }

        private void AddCell(UIElement element, BaseLayoutItem item, bool horizontal)
        {
            int index = itemsHost.Children.Count;
            itemsHost.Children.Add(element);
            DefinitionBase definition;
            if (horizontal)
            {
                var column = new ColumnDefinition { Width = GridLength.Auto };
                itemsHost.ColumnDefinitions.Add(column);
                System.Windows.Controls.Grid.SetColumn(element, index);
                definition = column;
            }
            else
            {
                var row = new RowDefinition { Height = GridLength.Auto };
                itemsHost.RowDefinitions.Add(row);
                System.Windows.Controls.Grid.SetRow(element, index);
                definition = row;
            }
            if (item != null)
            {
                definition.SetBinding(horizontal ? ColumnDefinition.WidthProperty : RowDefinition.HeightProperty,
                    new Binding(horizontal ? "ItemWidth" : "ItemHeight") { Source = item, Mode = BindingMode.TwoWay });
            }
        }
    }

    /// <summary>A group whose items are shown as tabs; the selected item is the one shown.</summary>
    public class TabbedGroup : LayoutGroup
    {
        private TabControl tabs;
        private bool updating;

        static TabbedGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabbedGroup), new FrameworkPropertyMetadata(typeof(TabbedGroup)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tabs = GetTemplateChild("PART_Tabs") as TabControl;
            if (tabs != null)
            {
                tabs.SelectionChanged += (sender, e) =>
                {
                    var tab = tabs.SelectedItem as TabItem;
                    if (!updating && e.OriginalSource == tabs && tab != null) SelectedItem = (BaseLayoutItem)tab.Tag;
                };
            }
            UpdateItems();
        }

        /// <summary>Makes a tab for each item it shows (its header the caption; a click on it activates the item).</summary>
        internal override void UpdateItems()
        {
            if (tabs == null) return;
            updating = true;
            foreach (TabItem old in tabs.Items.OfType<TabItem>()) ((ItemHost)old.Content).Item = null;
            tabs.Items.Clear();
            foreach (BaseLayoutItem item in Items.Where(IsShown))
            {
                var tab = new TabItem { Content = new ItemHost { Item = item }, Tag = item };
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Caption") { Source = item });
                tab.PreviewMouseLeftButtonDown += (sender, e) =>
                {
                    DockLayoutManager manager = Manager;
                    if (manager != null) manager.ActiveDockItem = item;
                };
                tabs.Items.Add(tab);
            }
            updating = false;
            OnSelectedItemChanged();
        }

        /// <summary>Selects the selected item's tab, or the first tab when that item is not shown.</summary>
        internal override void OnSelectedItemChanged()
        {
            if (tabs == null || updating) return;
            updating = true;
            TabItem tab = tabs.Items.OfType<TabItem>().FirstOrDefault(t => t.Tag == SelectedItem) ?? tabs.Items.OfType<TabItem>().FirstOrDefault();
            tabs.SelectedItem = tab;
            if (tab != null) SelectedItem = (BaseLayoutItem)tab.Tag;
            updating = false;
        }
    }

    /// <summary>A group of auto-hidden panels at one side of the window (the manager draws them in a strip there).</summary>
    public class AutoHideGroup : LayoutGroup
    {
        public static readonly DependencyProperty DockTypeProperty = Dp.Register<AutoHideGroup, Dock>("DockType");
        public static readonly DependencyProperty AutoHideTypeProperty = Dp.RegisterAttached<AutoHideGroup, AutoHideType>("AutoHideType");

        public Dock DockType { get { return (Dock)GetValue(DockTypeProperty); } set { SetValue(DockTypeProperty, value); } }

        public static AutoHideType GetAutoHideType(DependencyObject obj) { return (AutoHideType)obj.GetValue(AutoHideTypeProperty); }
        public static void SetAutoHideType(DependencyObject obj, AutoHideType value) { obj.SetValue(AutoHideTypeProperty, value); }
    }

    /// <summary>A group shown in a floating tool window of its own (the manager makes it).</summary>
    public class FloatGroup : LayoutGroup
    {
        public static readonly DependencyProperty FloatLocationProperty = Dp.Register<FloatGroup, Point>("FloatLocation");
        public static readonly DependencyProperty IsMaximizedProperty = Dp.Register<FloatGroup, bool>("IsMaximized");

        public Point FloatLocation { get { return (Point)GetValue(FloatLocationProperty); } set { SetValue(FloatLocationProperty, value); } }
        public bool IsMaximized { get { return (bool)GetValue(IsMaximizedProperty); } set { SetValue(IsMaximizedProperty, value); } }
    }

    /// <summary>Draws one layout item as its visual child; the item stays the logical child of its group.</summary>
    internal sealed class ItemHost : FrameworkElement
    {
        private BaseLayoutItem item;

        /// <summary>The item drawn; setting it takes the item out of the host that drew it before.</summary>
        public BaseLayoutItem Item
        {
            get { return item; }
            set
            {
                if (item == value) return;
                if (item != null)
                {
                    RemoveVisualChild(item);
                    item.Host = null;
                }
                if (value != null && value.Host != null) value.Host.Item = null;
                item = value;
                if (item != null)
                {
                    AddVisualChild(item);
                    item.Host = this;
                }
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount { get { return item == null ? 0 : 1; } }

        protected override Visual GetVisualChild(int index) { return item; }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (item == null) return new Size();
            item.Measure(availableSize);
            return item.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            item?.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }

    /// <summary>The items of a group, all levels down.</summary>
    public static class LayoutItemsHelper
    {
        public static IEnumerable<BaseLayoutItem> GetItems(this LayoutGroup group)
        {
            if (group == null) return null;
            var items = new List<BaseLayoutItem>();
            foreach (BaseLayoutItem item in group.Items)
            {
                items.Add(item);
                var inner = item as LayoutGroup;
                if (inner != null) items.AddRange(GetItems(inner));
            }
            return items;
        }
    }

    /// <summary>Closes, docks and hides the items of a <see cref="DockLayoutManager"/>.</summary>
    public class DockController
    {
        private readonly DockLayoutManager manager;

        internal DockController(DockLayoutManager manager) { this.manager = manager; }

        /// <summary>Closes the item (it stays in its group, marked closed), a group with its items; a closed float group leaves the manager's float groups.</summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || item.IsClosed) return false;
            // In this stub a closed item stays in its group and is only marked closed. DevExpress
            // takes a closed panel out of its group and into the manager's ClosedPanels.
            item.IsClosed = true;
            var group = item as LayoutGroup;
            if (group != null) foreach (BaseLayoutItem inner in group.GetItems()) inner.IsClosed = true;
            if (manager.ActiveDockItem != null && manager.ActiveDockItem.IsClosed) manager.ActiveDockItem = null;
            var floatGroup = item as FloatGroup;
            if (floatGroup != null) manager.FloatGroups.Remove(floatGroup);
            return true;
        }

        /// <summary>Shows a closed or hidden item again where it stood (in its auto-hide group, if it stands in one), and the groups that hold it.</summary>
        public bool Dock(BaseLayoutItem item)
        {
            if (item == null) return false;
            item.IsClosed = false;
            item.IsAutoHidden = item.ParentGroup is AutoHideGroup;
            for (LayoutGroup group = item.ParentGroup; group != null; group = group.ParentGroup) group.IsClosed = false;
            return true;
        }

        /// <summary>Moves the item beside <paramref name="target"/> (into it, for Fill on a group) and shows it.</summary>
        public bool Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type)
        {
            if (item == null || target == null || item == target) return false;
            item.ParentGroup?.Items.Remove(item);
            var targetGroup = target as LayoutGroup;
            if (type == DockType.Fill && targetGroup != null)
            {
                targetGroup.Items.Add(item);
            }
            else
            {
                // Left/Right and Top/Bottom only choose the side of target in its parent's item
                // order. The parent's Orientation is kept and no new group is made, unlike
                // DevExpress, which wraps the items in a new group when the side runs across the
                // group's orientation.
                LayoutGroup parent = target.ParentGroup ?? targetGroup;
                if (parent == null) return false;
                int index = parent.Items.IndexOf(target);
                if (index < 0) parent.Items.Insert(type == DockType.Left || type == DockType.Top ? 0 : parent.Items.Count, item);
                else parent.Items.Insert(type == DockType.Right || type == DockType.Bottom ? index + 1 : index, item);
            }
            return Dock(item);
        }

        /// <summary>Auto-hides the item.</summary>
        public bool Hide(BaseLayoutItem item)
        {
            if (item == null) return false;
            // In this stub this only sets the flag; the item stays in its group, and SideOf picks
            // the strip from AutoHideType. DevExpress moves the item into an auto-hide group.
            item.IsAutoHidden = true;
            return true;
        }
    }

    /// <summary>
    /// The docking layout of a window: the root group, auto-hide and floating groups, the active
    /// item, and the saved layout (closed, auto-hidden, sizes) of named items. It draws the root
    /// group, a strip at each side with a button for each auto-hidden panel there (the button opens
    /// the panel over the root group), and a tool window for each float group it shows.
    /// </summary>
    [ContentProperty("LayoutRoot")]
    public class DockLayoutManager : Control
    {
        public static readonly DependencyProperty LayoutRootProperty = Dp.Register<DockLayoutManager, LayoutGroup>("LayoutRoot", null,
            (d, e) => ((DockLayoutManager)d).OnLayoutRootChanged((LayoutGroup)e.OldValue, (LayoutGroup)e.NewValue));
        public static readonly DependencyProperty ActiveDockItemProperty = Dp.Register<DockLayoutManager, BaseLayoutItem>("ActiveDockItem", null,
            (d, e) => ((DockLayoutManager)d).OnActiveDockItemChanged((BaseLayoutItem)e.OldValue, (BaseLayoutItem)e.NewValue), true);
        public static readonly DependencyProperty AllowCustomizationProperty = Dp.Register<DockLayoutManager, bool>("AllowCustomization", true);
        public static readonly DependencyProperty FloatingModeProperty = Dp.Register<DockLayoutManager, FloatingMode>("FloatingMode");

        private readonly Dictionary<FloatGroup, Window> floatWindows = new Dictionary<FloatGroup, Window>();
        private Panel[] strips = new Panel[4];
        private FrameworkElement autoHidePanel;
        private ItemHost autoHideHost;
        /// <summary>The auto-hidden panel that is open over the root group.</summary>
        private BaseLayoutItem expandedItem;

        static DockLayoutManager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockLayoutManager), new FrameworkPropertyMetadata(typeof(DockLayoutManager)));
        }

        public DockLayoutManager()
        {
            var autoHideGroups = new Bars.LogicalCollection<AutoHideGroup>(AddLogicalChild, RemoveLogicalChild);
            AutoHideGroups = autoHideGroups;
            var floatGroups = new Bars.LogicalCollection<FloatGroup>(AddLogicalChild, RemoveLogicalChild);
            FloatGroups = floatGroups;
            DockController = new DockController(this);
            autoHideGroups.CollectionChanged += (sender, e) => UpdateSides();
            floatGroups.CollectionChanged += (sender, e) => UpdateSides();
            Loaded += (sender, e) => UpdateSides();
        }

        public LayoutGroup LayoutRoot { get { return (LayoutGroup)GetValue(LayoutRootProperty); } set { SetValue(LayoutRootProperty, value); } }
        public BaseLayoutItem ActiveDockItem { get { return (BaseLayoutItem)GetValue(ActiveDockItemProperty); } set { SetValue(ActiveDockItemProperty, value); } }
        public bool AllowCustomization { get { return (bool)GetValue(AllowCustomizationProperty); } set { SetValue(AllowCustomizationProperty, value); } }
        public FloatingMode FloatingMode { get { return (FloatingMode)GetValue(FloatingModeProperty); } set { SetValue(FloatingModeProperty, value); } }

        public ObservableCollection<AutoHideGroup> AutoHideGroups { get; }
        public ObservableCollection<FloatGroup> FloatGroups { get; }
        public DockController DockController { get; }

        // Not raised: no item is dragged, as nothing is drawn.
#pragma warning disable CS0067
        public event ShowingDockHintsEventHandler ShowingDockHints;
#pragma warning restore CS0067
        public event DockItemActivatedEventHandler DockItemActivated;
        public event DockItemExpandedEventHandler DockItemExpanded;
        internal event LayoutUpgradeEventHandler LayoutUpgrade;

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>();
                if (LayoutRoot != null) children.Add(LayoutRoot);
                children.AddRange(AutoHideGroups);
                children.AddRange(FloatGroups);
                return children.GetEnumerator();
            }
        }

        /// <summary>All items of the layout, groups included.</summary>
        private IEnumerable<BaseLayoutItem> AllItems
        {
            get
            {
                var groups = new List<LayoutGroup>();
                if (LayoutRoot != null) groups.Add(LayoutRoot);
                groups.AddRange(AutoHideGroups);
                groups.AddRange(FloatGroups);
                return groups.SelectMany(g => new[] { g }.Concat(g.GetItems()));
            }
        }

        private void OnLayoutRootChanged(LayoutGroup oldRoot, LayoutGroup newRoot)
        {
            if (oldRoot != null) RemoveLogicalChild(oldRoot);
            if (newRoot != null) AddLogicalChild(newRoot);
        }

        /// <summary>Marks the active item, selects it in its group (its tab), opens it if auto-hidden, and tells the handlers.</summary>
        private void OnActiveDockItemChanged(BaseLayoutItem oldItem, BaseLayoutItem newItem)
        {
            if (oldItem != null) oldItem.IsActive = false;
            if (newItem != null)
            {
                newItem.IsActive = true;
                if (newItem.ParentGroup != null) newItem.ParentGroup.SelectedItem = newItem;
            }
            expandedItem = newItem != null && newItem.IsAutoHidden ? newItem : null;
            UpdateSides();
            if (expandedItem != null) RaiseExpanded(expandedItem);
            DockItemActivated?.Invoke(this, new DockItemActivatedEventArgs(newItem, oldItem));
        }

        private void RaiseExpanded(BaseLayoutItem item)
        {
            DockItemExpanded?.Invoke(this, new DockItemExpandedEventArgs(item.ParentGroup as AutoHideGroup ?? item));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            strips = new[] { "PART_AutoHideLeft", "PART_AutoHideTop", "PART_AutoHideRight", "PART_AutoHideBottom" }
                .Select(name => GetTemplateChild(name) as Panel).ToArray();
            var panel = GetTemplateChild("PART_AutoHidePanel") as Decorator;
            autoHidePanel = panel;
            autoHideHost = null;
            if (panel != null) panel.Child = autoHideHost = new ItemHost();
            UpdateSides();
        }

        /// <summary>The side an auto-hidden item's strip button stands at: its auto-hide group's, else its AutoHideType (Left by default).</summary>
        private static Dock SideOf(BaseLayoutItem item)
        {
            var group = item.ParentGroup as AutoHideGroup;
            if (group != null) return group.DockType;
            switch (AutoHideGroup.GetAutoHideType(item))
            {
                case AutoHideType.Right: return Dock.Right;
                case AutoHideType.Top: return Dock.Top;
                case AutoHideType.Bottom: return Dock.Bottom;
                default: return Dock.Left;
            }
        }

        /// <summary>Redraws the auto-hide strips, the open auto-hidden panel and the float windows.</summary>
        internal void UpdateSides()
        {
            foreach (Panel strip in strips.Where(s => s != null)) strip.Children.Clear();
            List<BaseLayoutItem> hidden = AllItems.Where(i => !(i is LayoutGroup) && i.IsAutoHidden && !i.IsClosed && i.Visibility == Visibility.Visible).ToList();
            foreach (BaseLayoutItem item in hidden)
            {
                Dock side = SideOf(item);
                Panel strip = strips[(int)side];
                if (strip == null) continue;
                var button = new Button { Margin = new Thickness(1), Padding = new Thickness(6, 1, 6, 1) };
                button.SetBinding(ContentControl.ContentProperty, new Binding("Caption") { Source = item });
                if (side == Dock.Left || side == Dock.Right) button.LayoutTransform = new RotateTransform(90);
                button.Click += (sender, e) => ToggleExpanded(item);
                strip.Children.Add(button);
            }
            if (!hidden.Contains(expandedItem)) expandedItem = null;
            if (autoHideHost != null && autoHidePanel != null)
            {
                autoHideHost.Item = expandedItem;
                autoHidePanel.Visibility = expandedItem == null ? Visibility.Collapsed : Visibility.Visible;
                if (expandedItem != null)
                {
                    Dock side = SideOf(expandedItem);
                    bool across = side == Dock.Left || side == Dock.Right;
                    GridLength length = across ? expandedItem.ItemWidth : expandedItem.ItemHeight;
                    double size = length.IsAbsolute ? length.Value : (across ? ActualWidth : ActualHeight) / 3;
                    autoHidePanel.HorizontalAlignment = side == Dock.Left ? HorizontalAlignment.Left : side == Dock.Right ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
                    autoHidePanel.VerticalAlignment = side == Dock.Top ? VerticalAlignment.Top : side == Dock.Bottom ? VerticalAlignment.Bottom : VerticalAlignment.Stretch;
                    autoHidePanel.Width = across ? size : double.NaN;
                    autoHidePanel.Height = across ? double.NaN : size;
                }
            }
            UpdateFloatWindows();
        }

        /// <summary>A strip button: opens its panel (activating it), or closes it when open.</summary>
        private void ToggleExpanded(BaseLayoutItem item)
        {
            if (ActiveDockItem != item)
            {
                ActiveDockItem = item;
                return;
            }
            expandedItem = expandedItem == item ? null : item;
            UpdateSides();
            if (expandedItem != null) RaiseExpanded(item);
        }

        /// <summary>Shows each float group that has a panel to show in a tool window owned by this window; closing the window closes the group.</summary>
        private void UpdateFloatWindows()
        {
            foreach (FloatGroup group in floatWindows.Keys.Where(g => !FloatGroups.Contains(g) || !BaseLayoutItem.IsShown(g)).ToList())
            {
                Window window = floatWindows[group];
                floatWindows.Remove(group);
                window.Close();
            }
            Window owner = Window.GetWindow(this);
            if (owner == null || !IsLoaded) return;
            foreach (FloatGroup group in FloatGroups.Where(g => BaseLayoutItem.IsShown(g) && !floatWindows.ContainsKey(g)).ToList())
            {
                var host = new ItemHost { Item = group };
                Size size = group.FloatSize.IsEmpty ? new Size(300, 300) : group.FloatSize;
                // This stub always makes a separate tool window centered on the owner and ignores
                // FloatingMode, FloatLocation and IsMaximized. In DevExpress, FloatingMode.Window
                // keeps floating panels inside the owner window, and the window is placed at
                // FloatLocation.
                var window = new Window
                {
                    Owner = owner, Content = host, WindowStyle = WindowStyle.ToolWindow, ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner, Width = size.Width, Height = size.Height,
                    Title = Convert.ToString(group.GetItems().Select(i => i.Caption).FirstOrDefault(c => c != null), CultureInfo.CurrentCulture),
                };
                floatWindows[group] = window;
                window.Closed += (sender, e) =>
                {
                    host.Item = null;
                    if (floatWindows.Remove(group)) DockController.Close(group);
                };
                window.Show();
            }
        }

        /// <summary>Saves the state of the named items (closed, auto-hidden, sizes) and the layout version to an XML file.</summary>
        public void SaveLayoutToXml(string path)
        {
            // Only named items are written, with their flags and sizes; groups, the order of items
            // and which group holds them are not. A restore therefore never moves an item, unlike
            // DevExpress, which saves and restores the whole layout tree.
            var root = new XElement("Layout", new XAttribute("Version", DXSerializer.GetLayoutVersion(this) ?? string.Empty));
            foreach (BaseLayoutItem item in AllItems.Where(i => !string.IsNullOrEmpty(i.Name)))
            {
                root.Add(new XElement("Item",
                    new XAttribute("Name", item.Name),
                    new XAttribute("IsClosed", item.IsClosed),
                    new XAttribute("IsAutoHidden", item.IsAutoHidden),
                    new XAttribute("ItemWidth", new GridLengthConverter().ConvertToInvariantString(item.ItemWidth)),
                    new XAttribute("ItemHeight", new GridLengthConverter().ConvertToInvariantString(item.ItemHeight)),
                    new XAttribute("FloatSize", item.FloatSize.IsEmpty ? string.Empty : item.FloatSize.ToString(CultureInfo.InvariantCulture))));
            }
            root.Save(path);
        }

        /// <summary>Restores what <see cref="SaveLayoutToXml"/> saved; raises LayoutUpgrade first when the saved version differs.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            XElement root = XElement.Load(path);
            string version = (string)root.Attribute("Version") ?? string.Empty;
            if (version != (DXSerializer.GetLayoutVersion(this) ?? string.Empty))
                LayoutUpgrade?.Invoke(this, new LayoutUpgradeEventArgs(version));
            Dictionary<string, BaseLayoutItem> items = AllItems.Where(i => !string.IsNullOrEmpty(i.Name))
                .GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (XElement element in root.Elements("Item"))
            {
                BaseLayoutItem item;
                if (!items.TryGetValue((string)element.Attribute("Name") ?? string.Empty, out item)) continue;
                item.IsClosed = (bool?)element.Attribute("IsClosed") ?? false;
                item.IsAutoHidden = (bool?)element.Attribute("IsAutoHidden") ?? false;
                var converter = new GridLengthConverter();
                string width = (string)element.Attribute("ItemWidth");
                if (!string.IsNullOrEmpty(width)) item.ItemWidth = (GridLength)converter.ConvertFromInvariantString(width);
                string height = (string)element.Attribute("ItemHeight");
                if (!string.IsNullOrEmpty(height)) item.ItemHeight = (GridLength)converter.ConvertFromInvariantString(height);
                string size = (string)element.Attribute("FloatSize");
                if (!string.IsNullOrEmpty(size)) item.FloatSize = Size.Parse(size);
            }
        }
    }
}
