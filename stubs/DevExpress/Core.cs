// Stand-in for the DevExpress WPF library v21.2 (not the real one): DevExpress.Xpf.Core,
// DevExpress.Xpf.Core.Native, DevExpress.Xpf.Core.Serialization and DevExpress.Xpf.Controls, as
// far as the suite uses them. Windows and controls are plain WPF ones; nothing extra is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DevExpress.Xpf.Core
{
    /// <summary>The buttons in a window's title bar.</summary>
    [Flags]
    public enum ControlBoxButtons { None = 0, Close = 1, CloseButton = Close }

    /// <summary>A WPF window with header items and a choice of title-bar buttons.</summary>
    public class ThemedWindow : Window
    {
        public static readonly DependencyProperty ControlBoxButtonSetProperty = DependencyProperty.Register(
            "ControlBoxButtonSet", typeof(ControlBoxButtons), typeof(ThemedWindow), new PropertyMetadata(ControlBoxButtons.Close));

        public ThemedWindow()
        {
            HeaderItems = new ObservableCollection<object>();
        }

        /// <summary>Items shown in the title bar.</summary>
        public ObservableCollection<object> HeaderItems { get; }

        public ControlBoxButtons ControlBoxButtonSet
        {
            get { return (ControlBoxButtons)GetValue(ControlBoxButtonSetProperty); }
            set { SetValue(ControlBoxButtonSetProperty, value); }
        }
    }

    /// <summary>A WPF window.</summary>
    public class DXWindow : Window
    {
        public bool IsAeroMode { get; set; }
    }

    /// <summary>An item shown in a window's title bar.</summary>
    public class HeaderItemControl : ContentControl
    {
    }

    /// <summary>A tab control.</summary>
    public class DXTabControl : TabControl
    {
    }

    /// <summary>A tab of a <see cref="DXTabControl"/>.</summary>
    public class DXTabItem : TabItem
    {
    }

    /// <summary>A border.</summary>
    public class DXBorder : Border
    {
    }

    /// <summary>Theme names.</summary>
    public class Theme
    {
        public const string Office2019ColorfulName = "Office2019Colorful";
    }

    /// <summary>Holds the theme name of an element (attached property ThemeName).</summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached(
            "ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetThemeName(DependencyObject obj) { return (string)obj.GetValue(ThemeNameProperty); }
        public static void SetThemeName(DependencyObject obj, string value) { obj.SetValue(ThemeNameProperty, value); }
    }

    /// <summary>A blank image of the size that the image name ends with (Name_16x16.png), in place of the library's images.</summary>
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class DXImageExtension : MarkupExtension
    {
        public DXImageExtension() { }
        public DXImageExtension(string image) { Image = image; }

        public string Image { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BlankImage.FromName(Image);
        }
    }

    /// <summary>A blank image in place of an SVG image (WPF draws no SVG).</summary>
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class SvgImageSourceExtension : MarkupExtension
    {
        public Uri Uri { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BlankImage.FromName(null);
        }
    }

    internal static class BlankImage
    {
        public static BitmapSource FromName(string name)
        {
            int size = 16;
            Match m = Regex.Match(name ?? string.Empty, @"_(\d+)x\d+\.");
            if (m.Success) size = int.Parse(m.Groups[1].Value);
            var pixels = new byte[size * size * 4];
            BitmapSource image = BitmapSource.Create(size, size, 96, 96, PixelFormats.Bgra32, null, pixels, size * 4);
            image.Freeze();
            return image;
        }
    }

    /// <summary>Implemented by a splash-screen window shown by <see cref="DXSplashScreen"/>.</summary>
    public interface ISplashScreen
    {
        void Progress(double value);
        void CloseSplashScreen();
        void SetProgressState(bool isIndeterminate);
    }

    public enum SplashScreenClosingMode { Default }

    /// <summary>Shows one splash-screen window on a thread of its own, until <see cref="Close"/>.</summary>
    public static class DXSplashScreen
    {
        private static readonly object sync = new object();
        private static Window window;

        public static bool IsActive
        {
            get { lock (sync) return window != null; }
        }

        public static void Show<T>(WindowStartupLocation startupLocation = WindowStartupLocation.CenterScreen,
            DependencyObject owner = null, SplashScreenClosingMode closingMode = SplashScreenClosingMode.Default)
            where T : Window, ISplashScreen, new()
        {
            Exception failure = null;
            using (var shown = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    T splash;
                    try
                    {
                        splash = new T { WindowStartupLocation = startupLocation };
                        splash.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                        lock (sync) window = splash;
                        splash.Show();
                    }
                    catch (Exception e)
                    {
                        failure = e;
                        return;
                    }
                    finally
                    {
                        shown.Set();
                    }
                    Dispatcher.Run();
                    lock (sync) if (window == splash) window = null;
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                shown.Wait();
            }
            if (failure != null)
            {
                lock (sync) window = null;
                throw new InvalidOperationException("The splash screen could not be shown.", failure);
            }
        }

        /// <summary>The splash-screen window now shown, if any.</summary>
        internal static Window ActiveWindow
        {
            get { lock (sync) return window; }
        }

        public static void Close()
        {
            Window splash;
            lock (sync)
            {
                splash = window;
                window = null;
            }
            if (splash != null)
                splash.Dispatcher.Invoke(() => ((ISplashScreen)splash).CloseSplashScreen());
        }
    }

    /// <summary>The splash screens now shown.</summary>
    public class SplashScreenManager
    {
        public static IEnumerable<object> ActiveSplashScreens
        {
            get
            {
                Window splash = DXSplashScreen.ActiveWindow;
                return splash != null ? new object[] { splash } : new object[0];
            }
        }

        public static void CloseAll(bool closeImmediately)
        {
            DXSplashScreen.Close();
        }
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>Searches of the visual and logical trees.</summary>
    public static class LayoutHelper
    {
        /// <summary>The first element under <paramref name="root"/> (itself included) that matches, depth first.</summary>
        public static FrameworkElement FindElement(FrameworkElement root, Predicate<FrameworkElement> predicate)
        {
            if (root == null) return null;
            if (predicate(root)) return root;
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i) as FrameworkElement;
                FrameworkElement found = FindElement(child, predicate);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The nearest element of type T among <paramref name="child"/> and its parents.</summary>
        public static T FindParentObject<T>(DependencyObject child) where T : class
        {
            for (DependencyObject current = child; current != null; current = GetParent(current, false))
            {
                T found = current as T;
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>As <see cref="FindParentObject{T}"/>, following the logical parent first when asked.</summary>
        public static T FindLayoutOrVisualParentObject<T>(DependencyObject child, bool useLogicalTree) where T : class
        {
            for (DependencyObject current = child; current != null; current = GetParent(current, useLogicalTree))
            {
                T found = current as T;
                if (found != null) return found;
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject obj, bool logicalFirst)
        {
            DependencyObject parent = logicalFirst ? LogicalTreeHelper.GetParent(obj) : null;
            if (parent == null && (obj is Visual || obj is System.Windows.Media.Media3D.Visual3D))
                parent = VisualTreeHelper.GetParent(obj);
            if (parent == null)
                parent = LogicalTreeHelper.GetParent(obj);
            return parent;
        }
    }
}

namespace DevExpress.Xpf.Core.Serialization
{
    using DevExpress.Xpf.Docking;

    /// <summary>Arguments of a layout upgrade: the version of the layout being restored.</summary>
    public class LayoutUpgradeEventArgs : RoutedEventArgs
    {
        public LayoutUpgradeEventArgs(string restoredVersion) { RestoredVersion = restoredVersion; }
        public string RestoredVersion { get; }
    }

    public delegate void LayoutUpgradeEventHandler(object sender, LayoutUpgradeEventArgs e);

    /// <summary>Layout versions of saved layouts, and the handlers that upgrade older ones.</summary>
    public static class DXSerializer
    {
        public static readonly DependencyProperty LayoutVersionProperty = DependencyProperty.RegisterAttached(
            "LayoutVersion", typeof(string), typeof(DXSerializer), new PropertyMetadata(null));

        public static string GetLayoutVersion(DependencyObject obj) { return (string)obj.GetValue(LayoutVersionProperty); }
        public static void SetLayoutVersion(DependencyObject obj, string value) { obj.SetValue(LayoutVersionProperty, value); }

        public static void AddLayoutUpgradeHandler(DockLayoutManager manager, LayoutUpgradeEventHandler handler)
        {
            manager.LayoutUpgrade += handler;
        }
    }
}

namespace DevExpress.Xpf.Controls
{
    /// <summary>Gives the child items of an item of a hierarchical view.</summary>
    public interface IChildSelector
    {
        IEnumerable<object> SelectChildren(object item);
    }
}
