// Stand-in for the DevExpress WPF library v21.2 (not the real one): the ribbon of
// DevExpress.Xpf.Ribbon, as far as the suite uses them. The ribbon holds its pages, groups,
// quick-access links and settings as plain WPF elements in its logical tree and draws them through
// its template (Themes/Ribbon.xaml): the application menu and the quick-access links above, the
// pages as tabs, each page's groups side by side with their captions, each group's links as
// controls (BarLinkControls.cs). The status bar shows its left and right links.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Utils.Localization;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    public enum RibbonQuickAccessToolbarShowMode { Default }

    public enum RibbonControlStringId
    {
        Menu_Add_ToQuickAccessToolbar,
        Menu_Minimize_Ribbon,
        Menu_Remove_FromQuickAccessToolbar,
        Menu_ShowQuickAccessToolbarAboveRibbon,
        Menu_ShowQuickAccessToolbarBelowRibbon,
        QATAddCommand,
        QATMinimizeRibbon,
        QATRemoveCommand,
        QATShowAboveRibbon,
        QATShowBelowRibbon,
    }

    /// <summary>Strings of the ribbon: those of the active localizer, else the string id itself.</summary>
    public class RibbonControlLocalizer : XtraLocalizer<RibbonControlStringId>
    {
        private static readonly RibbonControlLocalizer Default = new RibbonControlLocalizer();

        public static string GetString(RibbonControlStringId id)
        {
            return (Active ?? Default).GetLocalizedString(id);
        }
    }

    public delegate void RibbonPopupMenuShowingEventHandler(object sender, RibbonPopupMenuShowingEventArgs e);
    public delegate void ToolbarCustomizationMenuShowingEventHandler(object sender, ToolbarCustomizationMenuShowingEventArgs e);

    /// <summary>The context menu of a ribbon item is about to open.</summary>
    public class RibbonPopupMenuShowingEventArgs : RoutedEventArgs
    {
        public RibbonPopupMenuShowingEventArgs(PopupMenu menu, BarItem barItem, bool isLinkInToolbar)
        {
            Menu = menu;
            BarItem = barItem;
            IsLinkInToolbar = isLinkInToolbar;
        }

        public PopupMenu Menu { get; }
        public BarItem BarItem { get; }
        public bool IsLinkInToolbar { get; }
    }

    /// <summary>The customization menu of the quick-access tool bar is about to open.</summary>
    public class ToolbarCustomizationMenuShowingEventArgs : RoutedEventArgs
    {
        public ToolbarCustomizationMenuShowingEventArgs(PopupMenu menu) { Menu = menu; }
        public PopupMenu Menu { get; }
    }

    /// <summary>The application menu of a ribbon.</summary>
    public class ApplicationMenu : PopupMenu
    {
    }

    /// <summary>A group of links on a ribbon page.</summary>
    [ContentProperty("Items")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty = Dp.Register<RibbonPageGroup, object>("Caption");

        public RibbonPageGroup()
        {
            ItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            Items = new BarContentCollection(ItemLinks, AddLogicalChild);
        }

        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public BarItemLinkCollection ItemLinks { get; }
        public BarContentCollection Items { get; }

        protected override IEnumerator LogicalChildren { get { return Items.LogicalChildren(); } }
    }

    /// <summary>A page (tab) of a ribbon.</summary>
    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        public static readonly DependencyProperty CaptionProperty = Dp.Register<RibbonPage, object>("Caption");

        public RibbonPage() { Groups = new LogicalCollection<RibbonPageGroup>(AddLogicalChild, RemoveLogicalChild); }

        public object Caption { get { return GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }
        public ObservableCollection<RibbonPageGroup> Groups { get; }

        protected override IEnumerator LogicalChildren { get { return Groups.GetEnumerator(); } }
    }

    /// <summary>The default category of ribbon pages.</summary>
    [ContentProperty("Pages")]
    public class RibbonDefaultPageCategory : FrameworkContentElement
    {
        public RibbonDefaultPageCategory() { Pages = new LogicalCollection<RibbonPage>(AddLogicalChild, RemoveLogicalChild); }

        public ObservableCollection<RibbonPage> Pages { get; }

        protected override IEnumerator LogicalChildren { get { return Pages.GetEnumerator(); } }
    }

    /// <summary>
    /// A ribbon: page categories, the quick-access tool bar links and its settings. The pages of
    /// its (first) category show as tabs; while IsMinimized only the tabs show (a double click on a
    /// tab switches it, as it does on the real ribbon). The application
    /// menu belongs to the ribbon, so that its links find their items.
    /// </summary>
    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        public static readonly DependencyProperty AllowKeyTipsProperty = Dp.Register<RibbonControl, bool>("AllowKeyTips", true);
        public static readonly DependencyProperty IsMinimizedProperty = Dp.Register<RibbonControl, bool>("IsMinimized", false, null, true);
        public static readonly DependencyProperty ToolbarShowModeProperty = Dp.Register<RibbonControl, RibbonQuickAccessToolbarShowMode>("ToolbarShowMode");
        public static readonly DependencyProperty ApplicationMenuProperty = Dp.Register<RibbonControl, object>("ApplicationMenu", null, (d, e) =>
        {
            var ribbon = (RibbonControl)d;
            ribbon.RemoveLogicalChild(e.OldValue);
            if (e.NewValue is DependencyObject) ribbon.AddLogicalChild(e.NewValue);
        });

        static RibbonControl() { DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonControl), new FrameworkPropertyMetadata(typeof(RibbonControl))); }

        public RibbonControl()
        {
            Categories = new LogicalCollection<RibbonDefaultPageCategory>(AddLogicalChild, RemoveLogicalChild);
            ToolbarItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            RuntimeCustomizations = new ObservableCollection<RuntimeCustomization>();
            Toolbar = new QuickAccessToolbar();
        }

        public bool AllowKeyTips { get { return (bool)GetValue(AllowKeyTipsProperty); } set { SetValue(AllowKeyTipsProperty, value); } }
        public bool IsMinimized { get { return (bool)GetValue(IsMinimizedProperty); } set { SetValue(IsMinimizedProperty, value); } }
        public RibbonQuickAccessToolbarShowMode ToolbarShowMode { get { return (RibbonQuickAccessToolbarShowMode)GetValue(ToolbarShowModeProperty); } set { SetValue(ToolbarShowModeProperty, value); } }
        public object ApplicationMenu { get { return GetValue(ApplicationMenuProperty); } set { SetValue(ApplicationMenuProperty, value); } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var pages = GetTemplateChild("PART_Pages") as TabControl;
            if (pages == null) return;
            pages.MouseDoubleClick += (s, e) =>
            {
                if (ItemsControl.ContainerFromElement(pages, e.OriginalSource as DependencyObject) is TabItem) IsMinimized = !IsMinimized;
            };
        }

        public ObservableCollection<RibbonDefaultPageCategory> Categories { get; }
        public BarItemLinkCollection ToolbarItemLinks { get; }
        /// <summary>Changes the user made to the ribbon at run time.</summary>
        public ObservableCollection<RuntimeCustomization> RuntimeCustomizations { get; }
        /// <summary>The quick-access tool bar.</summary>
        public ILinksHolder Toolbar { get; }

        // Not raised: the ribbon opens no customization menu of its own.
#pragma warning disable CS0067
        public event RibbonPopupMenuShowingEventHandler RibbonPopupMenuShowing;
        public event ToolbarCustomizationMenuShowingEventHandler ToolbarCustomizationMenuShowing;
#pragma warning restore CS0067

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>(Categories);
                children.AddRange(ToolbarItemLinks);
                if (ApplicationMenu is DependencyObject) children.Add(ApplicationMenu);
                return children.GetEnumerator();
            }
        }

        private sealed class QuickAccessToolbar : ILinksHolder
        {
            public CustomizedBarItemLinkCollection CustomizedItems { get; } = new CustomizedBarItemLinkCollection();
        }
    }

    /// <summary>A status bar with links on the left and the right.</summary>
    public class RibbonStatusBarControl : Control
    {
        static RibbonStatusBarControl() { DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonStatusBarControl), new FrameworkPropertyMetadata(typeof(RibbonStatusBarControl))); }

        public RibbonStatusBarControl()
        {
            LeftItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
            RightItemLinks = new BarItemLinkCollection(AddLogicalChild, RemoveLogicalChild);
        }

        public BarItemLinkCollection LeftItemLinks { get; }
        public BarItemLinkCollection RightItemLinks { get; }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>(LeftItemLinks);
                children.AddRange(RightItemLinks);
                return children.GetEnumerator();
            }
        }
    }
}
