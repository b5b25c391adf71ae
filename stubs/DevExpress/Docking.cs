// Stand-in for the DevExpress WPF library v21.2 (not the real one): the docking layout of
// DevExpress.Xpf.Docking, DevExpress.Xpf.Docking.Base and DevExpress.Xpf.Layout.Core, as far as
// the suite uses them. Panels and groups are plain WPF content controls in the logical tree of
// their manager; the manager keeps which panel is active, closed or auto-hidden, moves panels
// between groups when docked, and saves and restores that state as XML. Nothing extra is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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

        /// <summary>The group this item stands in.</summary>
        internal LayoutGroup ParentGroup { get; set; }
    }

    /// <summary>A panel with content.</summary>
    public class LayoutPanel : BaseLayoutItem
    {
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

    /// <summary>A group of panels laid out in a row or column.</summary>
    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        public static readonly DependencyProperty OrientationProperty = Dp.Register<LayoutGroup, Orientation>("Orientation");
        public static readonly DependencyProperty SelectedItemProperty = Dp.Register<LayoutGroup, BaseLayoutItem>("SelectedItem");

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
            if (SelectedItem == null) SelectedItem = item;
        }

        internal void OnItemRemoved(BaseLayoutItem item)
        {
            if (item.ParentGroup == this) item.ParentGroup = null;
            RemoveLogicalChild(item);
            if (SelectedItem == item) SelectedItem = Items.FirstOrDefault();
        }
    }

    /// <summary>A group whose items are shown as tabs.</summary>
    public class TabbedGroup : LayoutGroup
    {
    }

    /// <summary>A group of auto-hidden panels at one side of the window.</summary>
    public class AutoHideGroup : LayoutGroup
    {
        public static readonly DependencyProperty DockTypeProperty = Dp.Register<AutoHideGroup, Dock>("DockType");
        public static readonly DependencyProperty AutoHideTypeProperty = Dp.RegisterAttached<AutoHideGroup, AutoHideType>("AutoHideType");

        public Dock DockType { get { return (Dock)GetValue(DockTypeProperty); } set { SetValue(DockTypeProperty, value); } }

        public static AutoHideType GetAutoHideType(DependencyObject obj) { return (AutoHideType)obj.GetValue(AutoHideTypeProperty); }
        public static void SetAutoHideType(DependencyObject obj, AutoHideType value) { obj.SetValue(AutoHideTypeProperty, value); }
    }

    /// <summary>A group shown in a floating window.</summary>
    public class FloatGroup : LayoutGroup
    {
        public static readonly DependencyProperty FloatLocationProperty = Dp.Register<FloatGroup, Point>("FloatLocation");
        public static readonly DependencyProperty IsMaximizedProperty = Dp.Register<FloatGroup, bool>("IsMaximized");

        public Point FloatLocation { get { return (Point)GetValue(FloatLocationProperty); } set { SetValue(FloatLocationProperty, value); } }
        public bool IsMaximized { get { return (bool)GetValue(IsMaximizedProperty); } set { SetValue(IsMaximizedProperty, value); } }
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

        /// <summary>Closes the item (it stays in its group, marked closed).</summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || item.IsClosed) return false;
            item.IsClosed = true;
            if (manager.ActiveDockItem == item) manager.ActiveDockItem = null;
            return true;
        }

        /// <summary>Shows a closed or hidden item again where it stood.</summary>
        public bool Dock(BaseLayoutItem item)
        {
            if (item == null) return false;
            item.IsClosed = false;
            item.IsAutoHidden = false;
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
                LayoutGroup parent = target.ParentGroup ?? targetGroup;
                if (parent == null) return false;
                int index = parent.Items.IndexOf(target);
                if (index < 0) parent.Items.Add(item);
                else parent.Items.Insert(type == DockType.Right || type == DockType.Bottom ? index + 1 : index, item);
            }
            return Dock(item);
        }

        /// <summary>Auto-hides the item.</summary>
        public bool Hide(BaseLayoutItem item)
        {
            if (item == null) return false;
            item.IsAutoHidden = true;
            return true;
        }
    }

    /// <summary>
    /// The docking layout of a window: the root group, auto-hide and floating groups, the active
    /// item, and the saved layout (closed, auto-hidden, sizes) of named items.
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

        public DockLayoutManager()
        {
            var autoHideGroups = new Bars.LogicalCollection<AutoHideGroup>(AddLogicalChild, RemoveLogicalChild);
            AutoHideGroups = autoHideGroups;
            var floatGroups = new Bars.LogicalCollection<FloatGroup>(AddLogicalChild, RemoveLogicalChild);
            FloatGroups = floatGroups;
            DockController = new DockController(this);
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

        private void OnActiveDockItemChanged(BaseLayoutItem oldItem, BaseLayoutItem newItem)
        {
            if (oldItem != null) oldItem.IsActive = false;
            if (newItem != null)
            {
                newItem.IsActive = true;
                if (newItem.IsAutoHidden) DockItemExpanded?.Invoke(this, new DockItemExpandedEventArgs(newItem.ParentGroup as AutoHideGroup ?? newItem));
            }
            DockItemActivated?.Invoke(this, new DockItemActivatedEventArgs(newItem, oldItem));
        }

        /// <summary>Saves the state of the named items (closed, auto-hidden, sizes) and the layout version to an XML file.</summary>
        public void SaveLayoutToXml(string path)
        {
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
