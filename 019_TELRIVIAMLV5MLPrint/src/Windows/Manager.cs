/*
 * Coordinates the MLPrint main window: it builds the main view, its view models and status bar,
 * saves and restores the docking layout and ribbon state as XML files in the data folder, and
 * keeps command availability, key guidance and status bar text in step with the operation mode and
 * the current page. InitializeMain must run first, because it creates the view models and
 * subscribes to App and Input events. When the application is set not to create UI elements, Main
 * stays null and the window methods check for that and return early. Reads and writes of the
 * layout and ribbon files are serialized by one named mutex. Status bar values come either from
 * the open layout file or, in print-sort mode, from the file that the current page's layout list
 * entry refers to.
 */
#region Using directives.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

using static TELRIVIA.MLV5.Common.App.ExcelSpecification;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.MLPrint.Input.UI.View;

#endregion Using directives.

namespace TELRIVIA.MLV5.MLPrint.Windows
{
    /// <summary>
    /// Window-level manager derived from CommonManagerBase. Its HandleException is used to log
    /// failures caught in the save, restore and page-change paths before a warning is shown or the
    /// error is absorbed.
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.CommonManagerBase
    {
        #region Class Constants.

        /// <summary>
        /// Holds the version numbers and XML element names used to write and read the ribbon
        /// settings file and to report the window layout version.
        /// </summary>
        private class Const
        {
            public Const()
            { }

            /// <summary>
            /// This version is written into the ribbon settings file. On restore only Major is
            /// compared, so files marked 1.0 or 1.5 are accepted and files marked 2.0 are rejected.
            /// </summary>
            public struct ApplicationDesignAppVersion
            {
                public const int
                    Major = 1,
                    Minor = 1;
            }

            public struct ApplicationDesignFile
            {
                /// <summary>
                /// Names of the root element and its child elements in the ribbon settings file.
                /// SaveRibbonDesign writes them, and RestoreRibbonDesign matches child nodes
                /// against them by exact name.
                /// </summary>
                public struct XmlElement
                {
                    public const string
                        // Root
                        RibbonControl = "RibbonControl";

                    /// <summary>
                    /// Each child element wraps one XAML-serialized value. SaveRibbonDesign writes
                    /// FileVersion first, so in a saved file the version comes before the values it
                    /// validates.
                    /// </summary>
                    public struct RibbonControlElement
                    {
                        // Element
                        public const string
                            FileVersion = "FileVersion",
                            ToolbarItemLinks = "ToolbarItemLinks",
                            ToolbarShowMode = "ToolbarShowMode",
                            IsMinimized = "IsMinimized",
                            IsKeyGuidanceVisible = "IsKeyGuidanceVisible",
                            IsStatusBarVisible = "IsStatusBarVisible",
                            IsFilterVisible = "IsFilterVisible";
                    }
                }
            }

            /// <summary>
            /// Version of the docking layout files, exposed through the WindowLayoutAppVersion
            /// property as 1.0.0.0.
            /// </summary>
            public struct WindowLayoutAppVersion
            {
                public const int
                    Major = 1,
                    Minor = 0;
            }
        }

        #endregion Class Constants.

        #region Class Instance Variables.

        /// <summary>
        /// Name of a system-wide named mutex. The Global prefix places it in the namespace shared
        /// by all sessions, so every MLPrint process that opens this name waits on the same lock
        /// before touching the layout or ribbon files.
        /// </summary>
        private static string m_sMLPrintMutexName = @"Global\WindowMLPrint";
        /// <summary>
        /// The field is static but is reassigned by each Manager constructor. SaveWindowDesign,
        /// RestoreWindowDesign, SaveRibbonDesign and RestoreRibbonDesign each wait on it and
        /// release it in their finally block.
        /// </summary>
        private static Mutex m_oMutexObject = null;

        /// <summary>
        /// Main window. It stays null when the application does not create UI elements, and every
        /// member that reaches into the view checks for that first.
        /// </summary>
        private TELRIVIA.MLV5.MLPrint.Windows.UI.Main m_oMain;
        private TELRIVIA.MLV5.MLPrint.Windows.UI.MainViewModel m_oMainViewModel;
        private TELRIVIA.MLV5.Common.Windows.UI.StatusBarViewModelBase m_oStatusBarViewModel;
        private TELRIVIA.MLV5.MLPrint.Windows.UI.View.KeyGuidanceViewModel m_oKeyGuidanceViewModel;
        /// <summary>
        /// RestoreWindowDesign clears this flag just before restoring the layout and checks it
        /// right after. A mismatch counts only if it is flagged through the public setter during
        /// that restore.
        /// </summary>
        private bool m_bIsUnmatchWindowLayoutVersion;

        #endregion Class Instance Variables.

        #region Class Instance Properties.

        public TELRIVIA.MLV5.MLPrint.Windows.UI.MainViewModel MainViewModel
        {
            get
            {
                return m_oMainViewModel;
            }
        }

        public TELRIVIA.MLV5.Common.Windows.UI.StatusBarViewModelBase StatusBarViewModel
        {
            get
            {
                return m_oStatusBarViewModel;
            }
        }

        public TELRIVIA.MLV5.Common.Windows.UI.View.KeyGuidanceViewModelBase KeyGuidanceViewModel
        {
            get
            {
                return m_oKeyGuidanceViewModel;
            }
        }

        /// <summary>
        /// Maps the docking manager's active item to a window type by reference comparison with
        /// each known panel. The result is None when there is no main window, no active item, or an
        /// active item that matches none of the listed panels.
        /// </summary>
        public TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType ActivePanelType
        {
            get
            {
                EnumWindowType eActiveType = EnumWindowType.None;

                if (this.Main != null)
                {
                    DevExpress.Xpf.Docking.BaseLayoutItem oActiveLayoutPanel = this.Main.dxdLayoutManager.ActiveDockItem;
                    if (oActiveLayoutPanel != null)
                    {
                        if (object.Equals(oActiveLayoutPanel, this.Main.dxdInputViewPanel))
                        {
                            eActiveType = EnumWindowType.Input;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdDateViewPanel))
                        {
                            eActiveType = EnumWindowType.Date;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdPreviewViewPanel))
                        {
                            eActiveType = EnumWindowType.Preview;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdLayoutListViewPanel))
                        {
                            eActiveType = EnumWindowType.LayoutList;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdInternalDataViewPanel))
                        {
                            eActiveType = EnumWindowType.InternalData;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdLogViewPanel))
                        {
                            eActiveType = EnumWindowType.Log;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdErrorViewPanel))
                        {
                            eActiveType = EnumWindowType.Error;
                        }
                        else if (object.Equals(oActiveLayoutPanel, this.Main.dxdNumericKeyPanel))
                        {
                            eActiveType = EnumWindowType.NumericKey;
                        }
                    }
                }

                return eActiveType;
            }
        }

        /// <summary>
        /// Returns false when Main is null, so without a UI every panel counts as open. The other
        /// Is...Closed properties below follow the same rule for their own panels.
        /// </summary>
        public bool IsInputViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdInputViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsDateViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdDateViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsPreviewViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdPreviewViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsLayoutListViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdLayoutListViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsInternalDataViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdInternalDataViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsLogViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdLogViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsErrorViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdErrorViewPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        public bool IsNumericKeyViewPanelClosed
        {
            get
            {
                bool bIsClosed = false;

                if (this.Main != null)
                {
                    bIsClosed = this.Main.dxdNumericKeyPanel.IsClosed;
                }

                return bIsClosed;
            }
        }

        /// <summary>
        /// Returns false without a main window. Otherwise it returns WPF IsVisible, which also
        /// becomes false when an ancestor is hidden, not only when the guidance control itself is
        /// collapsed.
        /// </summary>
        public bool IsKeyGuidanceVisible
        {
            get
            {
                bool bIsKeyGuidanceSelected = false;

                if (this.Main != null)
                    bIsKeyGuidanceSelected = this.Main.ctrlKeyGuidance.IsVisible;

                return bIsKeyGuidanceSelected;
            }
        }

        public bool IsStatusBarVisible
        {
            get
            {
                bool bIsStatusBarSelected = false;

                if (this.Main != null)
                    bIsStatusBarSelected = this.Main.StatusBar.IsVisible;

                return bIsStatusBarSelected;
            }
        }

        /// <summary>
        /// Built from the Const values with build and revision fixed at 0, so it reads 1.0.0.0.
        /// </summary>
        public Version WindowLayoutAppVersion
        {
            get
            {
                return new Version(Const.WindowLayoutAppVersion.Major, Const.WindowLayoutAppVersion.Minor, 0, 0);
            }
        }

        /// <summary>
        /// The public setter lets other code flag a layout version mismatch. RestoreWindowDesign
        /// resets the flag to false before each restore and reads it afterwards.
        /// </summary>
        public bool IsUnmatchWindowLayoutVersion
        {
            get
            {
                return m_bIsUnmatchWindowLayoutVersion;
            }
            set
            {
                m_bIsUnmatchWindowLayoutVersion = value;
            }
        }

        public Version ApplicationDesignAppVersion
        {
            get { return new Version(Const.ApplicationDesignAppVersion.Major, Const.ApplicationDesignAppVersion.Minor, 0, 0); }
        }

        public TELRIVIA.MLV5.MLPrint.Windows.UI.Main Main
        {
            get
            {
                return m_oMain;
            }
        }

        /// <summary>
        /// The three settings files share the data folder. The ribbon settings are common to both
        /// operation modes, while the docking layout is kept in a separate file per mode.
        /// </summary>
        private string ApplicationSettingsFilePath
        {
            get { return System.IO.Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, @"MLPrint.AplicationSettings.xml"); }
        }

        private string LayoutWindowFilePath
        {
            get { return System.IO.Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, @"MLPrint.Window.Layout.xml"); }
        }

        private string SortWindowFilePath
        {
            get { return System.IO.Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, @"MLPrint.Window.Sort.xml"); }
        }

        #endregion  Class Instance Properties.

        #region Class Instance Methods.

        #region Initialize.

        /// <summary>
        /// Opens or creates the named mutex without taking ownership. Ownership is taken only
        /// inside the save and restore methods.
        /// </summary>
        public Manager()
        {
            m_oMutexObject = new Mutex(false, Manager.m_sMLPrintMutexName);
        }

        /// <summary>
        /// The main window is built only when UI creation is enabled, but the view models are
        /// always created. This lets status bar and command state be kept even without a window.
        /// The return value is Main, or a new empty Window when none was created, so callers always
        /// receive a window object.
        /// </summary>
        public System.Windows.Window InitializeMain()
        {
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                m_oMain = new TELRIVIA.MLV5.MLPrint.Windows.UI.Main();
            }

            m_oMainViewModel = new TELRIVIA.MLV5.MLPrint.Windows.UI.MainViewModel();
            // The work-window command is the Input manager's view model itself. App_StatusChanged
            // later casts it to MainCmdBase to enable or disable all its commands according to the
            // mode.
            m_oMainViewModel.WorkWindowCommand = TELRIVIA.MLV5.MLPrint.Manager.Input.ViewModel;
            m_oStatusBarViewModel = new TELRIVIA.MLV5.Common.Windows.UI.StatusBarViewModelBase();

            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                m_oMain.DataContext = this.MainViewModel;
            }
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                m_oMain.StatusBar.DataContext = this.StatusBarViewModel;
            }

            m_oKeyGuidanceViewModel = new TELRIVIA.MLV5.MLPrint.Windows.UI.View.KeyGuidanceViewModel();
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                m_oMain.ctrlKeyGuidance.DataContext = this.KeyGuidanceViewModel;
            }

            // Input commands start disabled. App_StatusChanged enables them once the mode becomes
            // PrintLayout or PrintSort.
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                (this.MainViewModel.WorkWindowCommand as TELRIVIA.MLV5.MLPrint.Input.UI.View.InputViewModel).AllCommandCanInvalid();
            }

            // Docking events drive ActiveWindowChanged and the focus handling for the internal
            // data panel. They can only be hooked when the main window exists.
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                this.Main.dxdLayoutManager.DockItemActivated += new DevExpress.Xpf.Docking.Base.DockItemActivatedEventHandler(this.dxdLayoutManager_DockItemActivated);
                this.Main.dxdLayoutManager.DockItemExpanded += new DevExpress.Xpf.Docking.Base.DockItemExpandedEventHandler(this.dxdLayoutManager_DockItemExpanded);
            }

            // These subscriptions are made even when no UI element is created, so the status bar
            // view model and the command states still follow mode, row count and page changes.
            TELRIVIA.MLV5.MLPrint.Manager.App.StatusChanged += new TELRIVIA.MLV5.MLPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);
            TELRIVIA.MLV5.MLPrint.Manager.Input.RowAreaVisibleRowCountChanged += new TELRIVIA.MLV5.MLPrint.Input.Manager.RowAreaVisibleRowCountChangedHandler(Input_RowAreaVisibleRowCountChanged);
            TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumberChanged += new TELRIVIA.MLV5.MLPrint.Input.Manager.CurrentPageNumberChangedEventHandler(Input_CurrentPageNumberChanged);

            // setting command controler
            if (TELRIVIA.MLV5.MLPrint.Manager.App.IsCreateUIElement)
            {
                // Command bindings are set up last, after every data context has been assigned.
                this.MainViewModel.SetCommandBindings(this.Main);
            }

            if (this.Main != null)
            {
                return this.Main;
            }
            else
            {
                return new System.Windows.Window();
            }
        }

        /// <summary>
        /// Returns false and does nothing when the application has no main window yet. When a UI
        /// exists, the saved ribbon settings are applied and the screen is put into the closed
        /// state before the window is shown.
        /// </summary>
        public bool ShowMain(bool IsShowInTaskBar,
                             bool IsMinimized)
        {
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return false;
            }

            if (this.Main != null)
            {
                // 画面デザインの読込
                RestoreRibbonDesign();

                // 画面の表示状態を更新
                this.Main.UpdateClosedScreen();
            }

            // For a minimized start, the window is set to minimized, shown once and then hidden,
            // and Print.FromCommandLine is set to true. The normal path only shows the window.
            if (IsMinimized)
            {
                System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
            }
            System.Windows.Application.Current.MainWindow.Show();
            if (IsMinimized)
            {
                System.Windows.Application.Current.MainWindow.Hide();
                TELRIVIA.MLV5.MLPrint.Manager.Print.FromCommandLine = true;
            }

            // Taskbar visibility is applied last, after any hide, and it holds in both the visible
            // and the hidden case.
            System.Windows.Application.Current.MainWindow.ShowInTaskbar = IsShowInTaskBar;
            return true;
        }

        /// <summary>
        /// Does nothing when the application has no main window.
        /// </summary>
        public void CloseMain()
        {
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return;
            }

            System.Windows.Application.Current.MainWindow.Close();
        }

        #endregion Initialize.

        #region Status Bar.

        /// <summary>
        /// タイトルを更新する
        /// </summary>
        public void UpdateMainWindowTitle()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.UpdateTitile();
        }

        /// <summary>
        /// 終了状態画面にする。
        /// </summary>
        public void UpdateClosedScreen()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.UpdateClosedScreen();
        }

        /// <summary>
        /// 印字レイアウト画面にする。
        /// </summary>
        public void UpdatePrintLayoutScreen()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.UpdatePrintLayoutScreen();
        }

        /// <summary>
        /// 印刷順制御画面にする。
        /// </summary>
        public void UpdatePrintSortScreen()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.UpdatePrintSortScreen();
        }

        #endregion Status Bar.

        #region Window.

        /// <summary>
        /// This method and the window methods after it forward to the same-named operations of
        /// Main. Each does nothing when no main window exists.
        /// </summary>
        public void ActiveWorkWindow(EnumWorkWindow eWorkWindow)
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ActiveWorkWindow(eWorkWindow);
        }

        public void ActiveDateWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ActiveDateWindow();
        }

        public void CloseDateWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.CloseDateWindow();
        }

        public void ActivePrevieWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ActivePreviewWindow();
        }

        public void ClosePreviewWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ClosePreviewWindow();
        }

        public void ActiveNumericKeyWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ActivateNumericKeyWindow();
        }

        public void CloseNumericKeyWindow()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.CloseNumericKeyWindow();
        }

        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ActiveListWindow(eListWindow);
        }

        public void CloseListWindow(EnumListWindow eListWindow)
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.CloseListWindow(eListWindow);
        }

        public void ShowGuidance()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ShowGuidance();
        }

        public void CloseGuidance()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.CloseGuidance();
        }

        public void ShowStatus()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.ShowStatus();
        }

        public void CloseStatus()
        {
            if (this.Main == null)
            {
                return;
            }
            this.Main.CloseStatus();
        }

        /// <summary>
        /// Returns an empty 0 by 0 size without a main window. Otherwise it returns the input
        /// panel's RenderSize as set by its last layout pass.
        /// </summary>
        public System.Windows.Size GetWorkWindowSize()
        {
            if (this.Main == null)
            {
                return new System.Windows.Size();
            }
            return this.Main.dxdInputViewPanel.RenderSize;
        }

        /// <summary>
        /// Writes the docking layout for the given mode to that mode's file. The mode is passed in
        /// rather than read from App.OperationMode, so a caller can save the layout of a mode it is
        /// leaving. Only PrintLayout and PrintSort have files; any other mode throws, and the catch
        /// turns that into a warning. No error is rethrown to the caller.
        /// </summary>
        public void SaveWindowDesign(TELRIVIA.MLV5.MLPrint.App.EnumOperationMode eMode)
        {
            if (this.Main == null)
            {
                return;
            }

            try
            {
                // The mutex is taken first, so the finally block releases only a mutex this thread
                // owns, also when an unsupported mode throws below.
                m_oMutexObject.WaitOne();

                string sWindowDesignPath = string.Empty;
                switch (eMode)
                {
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                        sWindowDesignPath = this.LayoutWindowFilePath;
                        break;
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                        sWindowDesignPath = this.SortWindowFilePath;
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // The data folder may not exist yet on the first save, so it is created before
                // anything is written.
                string sFolderPath = Path.GetDirectoryName(sWindowDesignPath);
                if (!Directory.Exists(sFolderPath))
                {
                    Directory.CreateDirectory(sFolderPath);
                }

                // Called just before saving, so the panel sizes that this call restores are the
                // ones written to the layout file.
                this.Main.RestoreFloatingPanelSizeFromMaximized();

                this.Main.dxdLayoutManager.SaveLayoutToXml(sWindowDesignPath);
            }
            catch (Exception ex)
            {
                // The failure is logged through the base handler with false, the user sees a
                // warning naming the exception, and the method then returns normally.
                base.HandleException(ex, false);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveWindowFailed(ex)
                    , System.Windows.MessageBoxButton.OK);
            }
            finally
            {
                m_oMutexObject.ReleaseMutex();
            }
        }

        /// <summary>
        /// Restores the docking layout saved for the current App.OperationMode. Returns true only
        /// when the file exists, the restore flags no version mismatch, and Main accepts the
        /// resulting window set through DoValidateWindowConstitution. It returns false when there
        /// is no main window, no file, a mismatch, a rejected window set or an exception. In the
        /// mismatch and rejected cases the layout from the file has already been applied.
        /// </summary>
        public bool RestoreWindowDesign()
        {
            if (this.Main == null)
            {
                return false;
            }
            bool bResult = false;
            
            try
            {
                m_oMutexObject.WaitOne();

                string sWindowDesignPath = string.Empty;
                switch (MLPrint.Manager.App.OperationMode)
                {
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                        sWindowDesignPath = this.LayoutWindowFilePath;
                        break;
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                        sWindowDesignPath = this.SortWindowFilePath;
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                if (System.IO.File.Exists(sWindowDesignPath))
                {
                    // The flag is cleared right before RestoreLayoutFromXml, so a mismatch flagged
                    // during this restore cannot be confused with a value left over from an
                    // earlier one.
                    IsUnmatchWindowLayoutVersion = false;

                    this.Main.dxdLayoutManager.RestoreLayoutFromXml(sWindowDesignPath);

                    // VTUW対応：1つもWindowが表示されていない時があったので再作成
                    Boolean bChgLayout = false;

                    // A version mismatch already means failure, so the window-set validation is
                    // skipped in that case.
                    if (IsUnmatchWindowLayoutVersion)
                    {
                        bChgLayout = true;
                    }
                    else
                    {
                        if (!this.Main.DoValidateWindowConstitution())
                        {
                            bChgLayout = true;
                        }
                    }

                    if (!bChgLayout)
                        bResult = true;   //<---次のカスに進める。
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown as a warning, and the method reports false, the same
                // result as a missing file.
                base.HandleException(ex, false);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreWindowFailed(ex)
                    , System.Windows.MessageBoxButton.OK);
                bResult = false;
            }
            finally
            {
                m_oMutexObject.ReleaseMutex();
            }

            return bResult;
        }

        /// <summary>
        /// リボンの状態を保存する。
        /// </summary>
        public void SaveRibbonDesign()
        {
            if (this.Main == null)
            {
                return;
            }

            // The whole document is built in a MemoryStream, reloaded as an XDocument and then
            // passed to Library.SaveFile with FileShare.Read. The settings file is written only
            // after the XML has been fully built in memory.
            try
            {
                m_oMutexObject.WaitOne();

                string sDesignFilePath = this.ApplicationSettingsFilePath;

                string sFolderPath = Path.GetDirectoryName(sDesignFilePath);
                if (!Directory.Exists(sFolderPath))
                {
                    Directory.CreateDirectory(sFolderPath);
                }

                using (MemoryStream oStream = new MemoryStream())
                {
                    // Encoding.Unicode is UTF-16 little-endian. The writer is flushed before the
                    // stream is rewound; otherwise buffered output would be missing when XDocument
                    // reads the stream.
                    XmlWriter oWriter = new XmlTextWriter(oStream, Encoding.Unicode);
                    oWriter.WriteStartDocument();

                    oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControl);
                    // Ribbon file version
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion);
                        // Each value is stored as a XAML fragment through XamlWriter.Save, so the
                        // version becomes a XAML string element and the enum and booleans take
                        // their XAML forms. RestoreRibbonDesign reads each one back with
                        // XamlReader.Parse.
                        XamlWriter.Save(this.ApplicationDesignAppVersion.ToString(4), oWriter);
                        oWriter.WriteEndElement();
                    }

                    // Ribbon
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks);
                        // Every quick-access toolbar link is serialized in collection order.
                        // Restore keeps that order but drops links whose bar item no longer
                        // exists.
                        foreach (BarItemLinkBase item in this.Main.dxrRibbon.ToolbarItemLinks)
                        {
                            XamlWriter.Save(item, oWriter);
                        }
                        oWriter.WriteEndElement();
                    }
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode);
                        XamlWriter.Save(this.Main.dxrRibbon.ToolbarShowMode, oWriter);
                        oWriter.WriteEndElement();
                    }
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized);
                        XamlWriter.Save(this.Main.dxrRibbon.IsMinimized, oWriter);
                        oWriter.WriteEndElement();
                    }
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible);
                        // Saves the current visibility of the key guidance and status bar. Restore
                        // turns these values back into ShowGuidance/CloseGuidance and
                        // ShowStatus/CloseStatus calls.
                        XamlWriter.Save(this.Main.ctrlKeyGuidance.IsVisible, oWriter);
                        oWriter.WriteEndElement();
                    }
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible);
                        XamlWriter.Save(this.Main.StatusBar.IsVisible, oWriter);
                        oWriter.WriteEndElement();
                    }
                    {
                        oWriter.WriteStartElement(Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsFilterVisible);
                        // Filter visibility comes from the Input view model rather than from a
                        // control, and restore sets the same property.
                        XamlWriter.Save(TELRIVIA.MLV5.MLPrint.Manager.Input.ViewModel.IsFilterVisible, oWriter);
                        oWriter.WriteEndElement();
                    }
                    oWriter.WriteEndDocument();

                    oWriter.Flush();

                    // Rewinds the stream so XDocument.Load reads from the start of what was just
                    // written.
                    oStream.Seek(0, System.IO.SeekOrigin.Begin);
                    XDocument oDocument = XDocument.Load(oStream);

                    string sFilePath;
                    // The path returned in sFilePath is not used afterwards.
                    TELRIVIA.MLV5.Common.File.Library.SaveFile(sDesignFilePath, oDocument, out sFilePath, System.IO.FileShare.Read);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown as a warning. The caller gets no indication of the
                // failure, because the method returns void.
                base.HandleException(ex, false);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveApplicationSettingFailed(ex)
                    , System.Windows.MessageBoxButton.OK);
            }
            finally
            {
                m_oMutexObject.ReleaseMutex();
            }
        }

        /// <summary>
        /// リボンの状態を復元する。
        /// </summary>
        public bool RestoreRibbonDesign()
        {
            if (this.Main == null)
            {
                return false;
            }
            bool bResult = false;
            
            // Returns false without changing the ribbon when there is no settings file, or when
            // the file version is missing or has a different Major. Returns true only after all
            // values have been applied. The early returns inside the try still pass through
            // finally, so the mutex is released on every path.
            try
            {
                m_oMutexObject.WaitOne();

                string sDesignFilePath = this.ApplicationSettingsFilePath;
                if (!System.IO.File.Exists(sDesignFilePath))
                {
                    return false;
                }

                // Collected values start at these defaults. If an element is missing from the
                // file, restoring closes the key guidance and status bar, hides the filter, leaves
                // the ribbon expanded and uses the Default toolbar mode.
                bool bIsRestored = false;
                List<BarItemLinkBase> oToolbarItemLinkList = new List<BarItemLinkBase>();
                RibbonQuickAccessToolbarShowMode oToolbarShowMode = RibbonQuickAccessToolbarShowMode.Default;
                bool bIsMinimized = false;
                bool bIsKeyGuidanceVisible = false;
                bool bIsStatusBarVisible = false;
                bool bIsFilterVisible = false;

                XmlDocument oDocument = new XmlDocument();
                oDocument.Load(sDesignFilePath);
                // Child elements are matched by name in document order, and unknown elements are
                // ignored.
                foreach (XmlNode oRootElement in oDocument.DocumentElement.ChildNodes)
                {
                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion)
                    {
                        string sFileVersion = XamlReader.Parse(oRootElement.FirstChild.OuterXml) as string;
                        if (string.IsNullOrEmpty(sFileVersion) ||
                            new Version(sFileVersion).Major != this.ApplicationDesignAppVersion.Major)
                        {
                            // break stops reading the remaining elements. Because bIsRestored
                            // stays false, nothing collected so far is applied.
                            break;
                        }
                        bIsRestored = true;

                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks)
                    {
                        foreach (XmlNode oToolbarItemLinks in oRootElement.ChildNodes)
                        {
                            object oItem = XamlReader.Parse(oToolbarItemLinks.OuterXml);
                            BarItemLink oBarItemLink = oItem as BarItemLink;
                            if (oBarItemLink != null)
                            {
                                // A link is kept only if the bar manager has at least one item
                                // whose Name equals the link's BarItemName. Links to items that no
                                // longer exist are dropped without notice.
                                IEnumerable<BarItem> oBarItemList = this.Main.dxbManager.Items.Where(oItem2 => oItem2.Name == oBarItemLink.BarItemName);
                                if (oBarItemList != null && oBarItemList.Count() >= 1)
                                {
                                    oToolbarItemLinkList.Add(oBarItemLink);
                                }
                            }
                        }

                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode)
                    {
                        object oItem = XamlReader.Parse(oRootElement.FirstChild.OuterXml);
                        // A value is taken only when the parsed XAML has the expected type;
                        // otherwise the default set above remains. The boolean elements below
                        // follow the same rule.
                        if (oItem is RibbonQuickAccessToolbarShowMode)
                        {
                            oToolbarShowMode = (RibbonQuickAccessToolbarShowMode)oItem;
                        }
                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized)
                    {
                        object oItem = XamlReader.Parse(oRootElement.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsMinimized = (bool)oItem;
                        }
                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible)
                    {
                        object oItem = XamlReader.Parse(oRootElement.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsKeyGuidanceVisible = (bool)oItem;
                        }
                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible)
                    {
                        object oItem = XamlReader.Parse(oRootElement.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsStatusBarVisible = (bool)oItem;
                        }
                        continue;
                    }

                    if (oRootElement.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsFilterVisible)
                    {
                        object oItem = XamlReader.Parse(oRootElement.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsFilterVisible = (bool)oItem;
                        }
                        continue;
                    }
                }

                // Values are applied only after the whole file has been read, so an exception
                // while parsing leaves the ribbon as it was.
                if (!bIsRestored)
                {
                    return false;
                }

                // The existing toolbar links are replaced, not merged with the restored ones.
                this.Main.dxrRibbon.ToolbarItemLinks.Clear();
                foreach (BarItemLinkBase oItem in oToolbarItemLinkList)
                {
                    this.Main.dxrRibbon.ToolbarItemLinks.Add(oItem);
                }

                this.Main.dxrRibbon.ToolbarShowMode = oToolbarShowMode;
                this.Main.dxrRibbon.IsMinimized = bIsMinimized;

                // Visibility is applied through this class's Show/Close methods, which forward to
                // Main.
                if (bIsKeyGuidanceVisible)
                {
                    this.ShowGuidance();
                }
                else
                {
                    this.CloseGuidance();
                }

                if (bIsStatusBarVisible)
                {
                    this.ShowStatus();
                }
                else
                {
                    this.CloseStatus();
                }

                TELRIVIA.MLV5.MLPrint.Manager.Input.ViewModel.IsFilterVisible = bIsFilterVisible;

                bResult = true;
            }
            catch (Exception ex)
            {
                // Parse errors, XML load errors and failures while applying values are logged,
                // shown as a warning, and reported as false.
                base.HandleException(ex, false);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreApplicationSettingFailed(ex)
                    , System.Windows.MessageBoxButton.OK);
                bResult = false;
            }
            finally
            {
                m_oMutexObject.ReleaseMutex();
            }

            return bResult;
        }

        #endregion Window.

        #region Key Guidance.

        /// <summary>
        /// Asks the key guidance view model to re-evaluate every EnumKeyOperation value. Null is
        /// passed for the optional state, the same as RefreshCanExecute's default.
        /// </summary>
        public void RefreshAllCanExecute()
        {
            System.Array oEnums = Enum.GetValues(typeof(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation));
            if (oEnums != null)
            {
                foreach (object oItem in oEnums)
                {
                    if (oItem != null && oItem is TELRIVIA.MLV5.Common.Windows.EnumKeyOperation)
                    {
                        this.RefreshCanExecute((TELRIVIA.MLV5.Common.Windows.EnumKeyOperation)oItem, null);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored when the key guidance view model has not been created yet, which is the case
        /// before InitializeMain runs.
        /// </summary>
        public void RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation eKeyOperation, Nullable<bool> bCanExecute = null)
        {
            if (this.KeyGuidanceViewModel != null)
            {
                this.KeyGuidanceViewModel.RefreshCanExecute(eKeyOperation, bCanExecute);
            }
        }

        #endregion Key Guidance.

        /// <summary>
        /// ClipboardChanged イベント
        /// </summary>
        public event System.EventHandler ClipboardChanged;

        /// <summary>
        /// Raises ClipboardChanged with this manager as the sender. Does nothing when there are no
        /// subscribers.
        /// </summary>
        public void NotifyClipboardChanged()
        {
            if (ClipboardChanged != null)
            {
                ClipboardChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Signature of ActiveWindowChanged. dxdLayoutManager_DockItemActivated raises it with the
        /// window types of the previously active and the newly active dock items.
        /// </summary>
        public delegate void ActiveWindowChangedHandler(TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType eOldType, TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType eNewType);

        public event ActiveWindowChangedHandler ActiveWindowChanged;

        /// <summary>
        /// Recomputes every status bar field from the current operation mode. Each setter throws
        /// InvalidOperationException for any mode other than Closed, PrintLayout or PrintSort.
        /// </summary>
        public void SetStatusBarAllInfo()
        {
            this.SetStatusBarLayoutName();
            this.SetStatusBarDeviceType();
            this.SetStatusBarPrinterModel();
            this.SetStatusBarDriverName();
            this.SetStatusBarVisibleRowCount();
            this.SetStatusBarPaperSensorSize();
        }

        /// <summary>
        /// Only PrintSort with a non-empty layout list gives a name: that of the layout entry for
        /// the Input manager's current page number. Closed and PrintLayout leave the field null.
        /// </summary>
        public void SetStatusBarLayoutName()
        {
            String sLayoutName = null;
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    sLayoutName = null;
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    sLayoutName = null;
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.HasList)
                    {
                        sLayoutName = null;
                    }
                    else
                    {
                        TELRIVIA.MLV5.MLPrint.LayoutList.Data.LayoutItem oLayoutItem = TELRIVIA.MLV5.MLPrint.Manager.LayoutList.GetLayout(TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumber);
                        if (oLayoutItem != null)
                        {
                            sLayoutName = oLayoutItem.Name;
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            this.StatusBarViewModel.LayoutName = sLayoutName;
        }

        /// <summary>
        /// PrintLayout reads the device type of the open file. PrintSort follows the chain from the
        /// layout list to the layout for the current page to the file it refers to, and any missing
        /// link leaves an empty string. Closed also gives an empty string.
        /// </summary>
        public void SetStatusBarDeviceType()
        {
            String sDeviceType = String.Empty;
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    // The enum value is turned into display text by looking up its display-string
                    // attribute.
                    sDeviceType = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.DeviceType.GetType(), TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.DeviceType);
                    break;

                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.HasList)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.MLPrint.LayoutList.Data.LayoutItem oLayoutItem = TELRIVIA.MLV5.MLPrint.Manager.LayoutList.GetLayout(TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayoutItem == null)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(oLayoutItem.FullPath);
                    if (oFile == null)
                    {
                        break;
                    }
                    sDeviceType = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(oFile.DesignSettings.DeviceType.GetType(), oFile.DesignSettings.DeviceType);
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    break;
                default:
                    throw new InvalidOperationException();
            }
            this.StatusBarViewModel.DeviceType = sDeviceType;
        }

        /// <summary>
        /// The printer model is shown only for the LocalPrinter and CloudPrinter destinations. Any
        /// other destination, Closed mode, or a missing link in the PrintSort lookup gives an empty
        /// string.
        /// </summary>
        public void SetStatusBarPrinterModel()
        {
            String sPrinterModel = String.Empty;

            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    switch (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.PrintDestination)
                    {
                        case TELRIVIA.MLV5.Common.App.EnumPrintDestination.LocalPrinter:
                            sPrinterModel = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.PrinterModel;
                            break;
                        case TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter:
                            sPrinterModel = TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.PrinterModel;
                            break;
                        default:
                            sPrinterModel = String.Empty;
                            break;
                    }
                    break;

                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.HasList)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.MLPrint.LayoutList.Data.LayoutItem oLayoutItem = TELRIVIA.MLV5.MLPrint.Manager.LayoutList.GetLayout(TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayoutItem == null)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(oLayoutItem.FullPath);
                    if (oFile == null)
                    {
                        break;
                    }
                    switch (oFile.PrintDestination)
                    {
                        case TELRIVIA.MLV5.Common.App.EnumPrintDestination.LocalPrinter:
                            sPrinterModel = oFile.DesignSettings.PrinterModel;
                            break;
                        case TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter:
                            sPrinterModel = oFile.DesignSettings.PrinterModel;
                            break;
                        default:
                            sPrinterModel = String.Empty;
                            break;
                    }
                    break;

                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    break;
                default:
                    throw new InvalidOperationException();
            }

            this.StatusBarViewModel.PrinterModel = sPrinterModel;
        }

        /// <summary>
        /// Builds the printer text. A local destination, or any destination while cloud printers
        /// are unavailable, shows the default printer, optionally preceded by the local prefix. A
        /// cloud destination shows the cloud prefix and group/name when both are set. Any other
        /// destination shows nothing.
        /// </summary>
        public void SetStatusBarDriverName()
        {
            String sDriverName = null;
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    sDriverName = null;
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    // While cloud printing is unavailable, a cloud destination also falls into
                    // this branch, so the default printer is shown instead.
                    if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.PrintDestination == TELRIVIA.MLV5.Common.App.EnumPrintDestination.LocalPrinter || !TELRIVIA.MLV5.MLPrint.Manager.App.IsAvailableCloudPrinter)
                    {
                        if (!String.IsNullOrEmpty(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DefaultPrinter) &&
                            !TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.IsMLV5Layout() && TELRIVIA.MLV5.MLPrint.Manager.App.IsOnlineLicense)
                        {
                            // sDriverName starts as null, and += concatenation treats null as
                            // empty. With the prefix it becomes prefix plus printer; with neither
                            // prefix nor printer, null plus null gives an empty string.
                            sDriverName += TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.LocalPrinterPrefix;
                        }
                        sDriverName += TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DefaultPrinter;
                    }
                    else if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.PrintDestination == TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter)
                    {
                        if (!String.IsNullOrEmpty(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CloudPrinterGroupName) && !String.IsNullOrEmpty(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CloudPrinterName))
                        {
                            // Example: group G and printer P give CloudPrinterPrefix + "G/P". If
                            // either value is empty, only the printer name is shown, which may
                            // itself be empty.
                            sDriverName += TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.CloudPrinterPrefix + TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CloudPrinterGroupName + "/";
                        }
                        sDriverName += TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.CloudPrinterName;
                    }
                    else
                    {
                        // "印刷" モードと "印刷 → 印刷順制御" モードは何もしない
                        sDriverName = String.Empty;
                    }
                    break;
                // PrintSort works from the file that the current page's layout refers to. The text
                // is empty whenever the list, the layout item or the file is missing.
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.HasList)
                    {
                        sDriverName = String.Empty;
                    }
                    else
                    {
                        TELRIVIA.MLV5.MLPrint.LayoutList.Data.LayoutItem oLayoutItem = TELRIVIA.MLV5.MLPrint.Manager.LayoutList.GetLayout(TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumber);
                        if (oLayoutItem == null)
                        {
                            sDriverName = String.Empty;
                            break;
                        }
                        TELRIVIA.MLV5.Common.File.Data.MLFile oFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(oLayoutItem.FullPath);
                        if (oFile == null)
                        {
                            sDriverName = String.Empty;
                            break;
                        }

                        Boolean bDetachPrinting = false;
                        MLFileSettings oFileSettings = null;
                        TELRIVIA.MLV5.Common.App.EnumPrintDestination ePrintDestination;
                        String sDefaultPrinter;
                        String sCloudPrinterName;
                        String sCloudPrinterGroupName;
                        // For files that pass this version check, printing information can be
                        // detached from the file. A separate MLFileSettings object is then fetched
                        // and, when found, supplies the destination and printer names instead of
                        // the file's own values.
                        if (oFile.IsFileVersionAtLeast(1, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, false))
                        {
                            bDetachPrinting = oFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                            if (bDetachPrinting)
                            {
                                Boolean bIsTransferPrintMode;
                                oFileSettings = MLPrint.Manager.File.GetMLFileSettings(oFile, oLayoutItem.FullPath, out bIsTransferPrintMode);
                            }
                        }

                        // Falls back to the file's own values when printing is not detached or no
                        // separate settings were found. This keeps the ternaries below from
                        // reading a null oFileSettings.
                        Boolean bUsingFileSettings = (!bDetachPrinting) || (oFileSettings == null);
                        ePrintDestination = (bUsingFileSettings) ? oFile.PrintDestination : oFileSettings.PrintDestination;
                        sDefaultPrinter = (bUsingFileSettings) ? oFile.DefaultPrinter : oFileSettings.DefaultPrinter;
                        sCloudPrinterName = (bUsingFileSettings) ? oFile.CloudPrinterName : oFileSettings.CloudPrinterName;
                        sCloudPrinterGroupName = (bUsingFileSettings) ? oFile.CloudPrinterGroupName : oFileSettings.CloudPrinterGroupName;

                        // From here the text is built the same way as in the PrintLayout branch,
                        // using the resolved destination and printer names.
                        if (ePrintDestination == TELRIVIA.MLV5.Common.App.EnumPrintDestination.LocalPrinter || !TELRIVIA.MLV5.MLPrint.Manager.App.IsAvailableCloudPrinter)
                        {
                            if (!String.IsNullOrEmpty(sDefaultPrinter) && !TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.IsMLV5Layout() && TELRIVIA.MLV5.MLPrint.Manager.App.IsAvailableCloudPrinter)
                            {
                                sDriverName += TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.LocalPrinterPrefix;
                            }
                            sDriverName += sDefaultPrinter;
                        }
                        else if (ePrintDestination == TELRIVIA.MLV5.Common.App.EnumPrintDestination.CloudPrinter)
                        {
                            if (!String.IsNullOrEmpty(sCloudPrinterGroupName) && !String.IsNullOrEmpty(sCloudPrinterName))
                            {
                                sDriverName += TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.CloudPrinterPrefix + sCloudPrinterGroupName + "/";
                            }
                            sDriverName += sCloudPrinterName;
                        }
                        else
                        {
                            // "印刷" モードと "印刷 → 印刷順制御" モードは何もしない
                            sDriverName = String.Empty;
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            this.StatusBarViewModel.DriverName = sDriverName;
        }

        /// <summary>
        /// The row count is null rather than 0 in Closed mode or when the input view has no row
        /// area. Otherwise it is the Input manager's VisibleRowCount.
        /// </summary>
        public void SetStatusBarVisibleRowCount()
        {
            Nullable<Int32> nVisibleRowCount = null;
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    nVisibleRowCount = null;
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.Input.HasRowArea)
                    {
                        nVisibleRowCount = null;
                    }
                    else
                    {
                        nVisibleRowCount = TELRIVIA.MLV5.MLPrint.Manager.Input.VisibleRowCount;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            this.StatusBarViewModel.VisibleRowCount = nVisibleRowCount;
        }

        /// <summary>
        /// The text is formatted from the sheet height and width. For the TelriviaPrinter device
        /// type, the PaperSensorSizeContent format is used instead of PaperSizeContent, with the
        /// sensor type's display text as a third argument.
        /// </summary>
        public void SetStatusBarPaperSensorSize()
        {
            String sPaperSensorSize = String.Empty;
            switch (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode)
            {
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    if (TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.TelriviaPrinter)
                    {
                        sPaperSensorSize = String.Format(TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.PaperSensorSizeContent,
                            TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetHeight,
                            TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetWidth,
                            TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SensorType.GetType(), TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SensorType));
                    }
                    else
                    {
                        sPaperSensorSize = String.Format(TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.PaperSizeContent,
                            TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetHeight,
                            TELRIVIA.MLV5.MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetWidth);
                    }
                    break;
                // PrintSort applies the same formatting to the file that the current page's layout
                // refers to, and gives an empty string if any link in that lookup is missing.
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    if (!TELRIVIA.MLV5.MLPrint.Manager.LayoutList.HasList)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.MLPrint.LayoutList.Data.LayoutItem oLayoutItem = TELRIVIA.MLV5.MLPrint.Manager.LayoutList.GetLayout(TELRIVIA.MLV5.MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayoutItem == null)
                    {
                        break;
                    }
                    TELRIVIA.MLV5.Common.File.Data.MLFile oFile = TELRIVIA.MLV5.MLPrint.Manager.File.GetReferFile(oLayoutItem.FullPath);
                    if (oFile == null)
                    {
                        break;
                    }
                    if (oFile.DesignSettings.DeviceType == TELRIVIA.MLV5.Common.Design.EnumDeviceType.TelriviaPrinter)
                    {
                        sPaperSensorSize = String.Format(TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.PaperSensorSizeContent,
                            oFile.DesignSettings.SheetSettings.SheetHeight,
                            oFile.DesignSettings.SheetSettings.SheetWidth,
                            TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(oFile.DesignSettings.SheetSettings.SensorType.GetType(), oFile.DesignSettings.SheetSettings.SensorType));
                    }
                    else
                    {
                        sPaperSensorSize = String.Format(TELRIVIA.MLV5.Common.Windows.StringResource.StatusBar.PaperSizeContent,
                            oFile.DesignSettings.SheetSettings.SheetHeight,
                            oFile.DesignSettings.SheetSettings.SheetWidth);
                    }
                    break;
                case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                    break;
                default:
                    throw new InvalidOperationException();
            }

            this.StatusBarViewModel.PaperSensorSize = sPaperSensorSize;
        }

        /// <summary>
        /// True only when a file is open (the mode is not Closed), the application status is
        /// Default, and Excel automation is allowed.
        /// </summary>
        public bool ExcelAutomationCanExecute()
        {
            if (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode != TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed &&
                TELRIVIA.MLV5.MLPrint.Manager.App.ApplicationStatus == TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus.Default &&
                TELRIVIA.MLV5.MLPrint.Manager.App.AllowExcelAutomation)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Excel Automation を実行する。
        /// </summary>
        /// <param name="AutomationType">実行するExcel Automationの種類。</param>
        public bool ExcelAutomationExecute(EnumAutomationType AutomationType)
        {
            // The preview runs first when it can. If a main window exists, its result then
            // replaces the preview's, so the return value reflects the preview only when there is
            // no main window.
            bool bResult = false;

            // プレビュー画面に対しての実行
            if (TELRIVIA.MLV5.MLPrint.Manager.Preview != null &&
                TELRIVIA.MLV5.MLPrint.Manager.Preview.ExcelAutomationCanExecute())
            {
                bResult = TELRIVIA.MLV5.MLPrint.Manager.Preview.ExcelAutomationExecute(AutomationType);
            }

            // 画面に対しての実行
            if (this.Main != null)
            {
                bResult = this.Main.ExecuteExcelAutomation(AutomationType);
            }

            return bResult;
        }

        #region Event Handler.

        /// <summary>
        /// Reacts to every App status change. A mode change first saves the docking layout of the
        /// mode being left, then tears down or builds the input window for the new mode.
        /// Afterwards, whether or not the mode changed, the ribbon command groups, the work-window
        /// commands, the status bar and the key guidance are all re-evaluated.
        /// </summary>
        private void App_StatusChanged(TELRIVIA.MLV5.MLPrint.App.EnumOperationMode eOldOperationMode, TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus eOldApplicationStatus, TELRIVIA.MLV5.MLPrint.App.EnumOperationMode eNewOperationMode, TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus eNewApplicationStatus)
        {
            // 動作モードによる処置
            if (eOldOperationMode != eNewOperationMode)
            {
                // OldOperatioモードによる処置
                switch (eOldOperationMode)
                {
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                        break;
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                    {
                        // The old mode is passed explicitly so the layout is written to the file
                        // of the mode being left. Closed has no layout file, so nothing is saved
                        // when leaving it.
                        this.SaveWindowDesign(eOldOperationMode);
                        break;
                    }
                    default:
                        throw new InvalidOperationException();
                }

                switch (eNewOperationMode)
                {
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                        //編集中の入力欄の内容を破棄して
                        if (TELRIVIA.MLV5.MLPrint.Manager.Input.GetView() != null)
                        {
                            // Pending edits in the input view are cancelled before the input
                            // window is disposed, and then the screen is switched to the closed
                            // state.
                            TELRIVIA.MLV5.MLPrint.Manager.Input.GetView().CancelEditorChanginValue();
                        }
                        TELRIVIA.MLV5.MLPrint.Manager.Input.DisposeInputWindow();

                        // 画面制御を終了状態に設定する
                        this.UpdateClosedScreen();
                        break;

                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:

                        // 画面制御を印字画面に変更する
                        this.UpdatePrintLayoutScreen();

                        // In both print modes the screen is switched before the input window is
                        // created.
                        TELRIVIA.MLV5.MLPrint.Manager.Input.CreateInputWindow();
                        break;

                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:

                        // 画面制御を印刷順制御画面に変更する
                        this.UpdatePrintSortScreen();

                        TELRIVIA.MLV5.MLPrint.Manager.Input.CreateInputWindow();
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }

            // ファイル系・ホーム系・表示系は動作モードの変更に合わせて項目の活性状態が変わる。
            // ステータスの設定により、不活性になるための処理を追加する

            MainViewModel.FileCommand.AllCommandCanExecute();
            MainViewModel.HomeCommand.AllCommandCanExecute();
            MainViewModel.ViewCommand.AllCommandCanExecute();
            MainViewModel.HelpCommand.AllCommandCanExecute();

            // input.xaml commandの有効・無効制御
            if (this.MainViewModel.WorkWindowCommand is MainCmdBase &&
                this.MainViewModel.WorkWindowCommand != null)
            {
                // The work-window commands follow the new mode: disabled in Closed and enabled in
                // either print mode. An unknown mode throws.
                switch (eNewOperationMode)
                {
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed:
                        (this.MainViewModel.WorkWindowCommand as TELRIVIA.MLV5.MainCmdBase).AllCommandCanInvalid();
                        break;
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintLayout:
                    case TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.PrintSort:
                        (this.MainViewModel.WorkWindowCommand as TELRIVIA.MLV5.MainCmdBase).AllCommandCanExecute();
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }

            // 画面下部の状態を更新する
            this.SetStatusBarAllInfo();

            // CanExecute判定し、キーガイド表示を更新する
            this.RefreshAllCanExecute();
        }

        /// <summary>
        /// When the active dock item actually changes, ActiveWindowChanged listeners receive both
        /// window types, and the PrintStart and SearchPrev key guidance entries are refreshed.
        /// Separately, and even when the item did not change, activating the internal data panel
        /// moves focus to its grid and then to its search box.
        /// </summary>
        private void dxdLayoutManager_DockItemActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            if (this.Main == null)
            {
                return;
            }
            // アクティブ通知する

            if (!object.Equals(ea.OldItem, ea.Item))
            {
                var h = this.ActiveWindowChanged;
                if (h != null)
                {
                    h(Main.GetWindowType(ea.OldItem), Main.GetWindowType(ea.Item));
                }

                // CanExecuteの判定に基づき、キーガイドの表示状態を更新する
                MLPrint.Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.PrintStart, null);
                MLPrint.Manager.Window.RefreshCanExecute(TELRIVIA.MLV5.Common.Windows.EnumKeyOperation.SearchPrev, null);
            }

            //選択されたWindowの判定
            DevExpress.Xpf.Docking.LayoutPanel selpanel = ea.Item as DevExpress.Xpf.Docking.LayoutPanel;
            // Focus goes to the grid first and pending messages are pumped. The search-focus move
            // and the Enter-key hookup are then dispatched at Background priority, so
            // higher-priority dispatcher work such as layout and rendering runs before them.
            if (selpanel != null && selpanel == MLPrint.Manager.Window.Main.dxdInternalDataViewPanel)
            {
                MLPrint.Manager.InternalData.InternalDataView.grdCtrl.Focus();
                LibSystemResource.PumpMessage(2);

                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    MLPrint.Manager.InternalData.InternalDataView.MoveSeachFocus();
                    MLPrint.Manager.InternalData.InternalDataView.HandleSearchEnterKeyEvents();
                }, DispatcherPriority.Background);
            }


        }

        /// <summary>
        /// The new count passed in is not used; the status bar re-reads VisibleRowCount from the
        /// Input manager.
        /// </summary>
        private void Input_RowAreaVisibleRowCountChanged(Nullable<int> nNewCount)
        {
            this.SetStatusBarVisibleRowCount();
        }

        /// <summary>
        /// In PrintSort mode a page change can switch to a different layout file. For that reason
        /// command states, all status bar fields and the key guidance are recomputed for the new
        /// page.
        /// </summary>
        private void Input_CurrentPageNumberChanged(int nOldNumber, int nNewNumber)
        {
            MainViewModel.FileCommand.AllCommandCanExecute();
            MainViewModel.HomeCommand.AllCommandCanExecute();
            MainViewModel.ViewCommand.AllCommandCanExecute();
            MainViewModel.HelpCommand.AllCommandCanExecute();

            this.SetStatusBarAllInfo();

            // CanExecuteの判定に基づき、キーガイドの表示状態を更新する
            this.RefreshAllCanExecute();

            // Exceptions from walking the row grid's columns are passed to HandleException with
            // true, whereas the save and restore paths pass false.
            try
            {
                InputView oView = TELRIVIA.MLV5.MLPrint.Manager.Input.GetView();
                if (oView != null)
                {
                    // リセット項目の設定状態を戻す
                    foreach (var oColumn in oView.grdCtrlRow.Columns)
                    {
                        ColumnInputControl oColumnInputControl = oColumn as ColumnInputControl;
                        if (oColumnInputControl != null)
                        {
                            // 可変テキストは並び替え対象項目に対して、ソートが何も指定されていない場合は
                            // 設定を変更して、GridControlが連番並びにしないようにする
                            if (oColumnInputControl.InputFieldType == TELRIVIA.MLV5.Common.InputSetting.EnumInputFieldType.Input)
                            {
                                if ((oColumnInputControl.SortInputMark == TELRIVIA.MLV5.Common.Input.EnumSortOrderInput.None) ||
                                    (oColumnInputControl.SortInputMark == TELRIVIA.MLV5.Common.Input.EnumSortOrderInput.None))
                                {
                                    oColumnInputControl.SortInputMark = TELRIVIA.MLV5.Common.Input.EnumSortOrderInput.None;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                base.HandleException(exception, true);
            }
        }


        #region Window Events.

        /// <summary>
        /// Handles an auto-hide group sliding open. When its selected item is the internal data
        /// panel and that panel is active, the search box gets focus. Any other expanded item, or a
        /// group without a selected LayoutPanel, is ignored.
        /// </summary>
        private void dxdLayoutManager_DockItemExpanded(object sender, DockItemExpandedEventArgs e)
        {
            AutoHideGroup oGroup = null;
            LayoutPanel oPanel = null;

            oGroup = e.Item as AutoHideGroup;
            if (oGroup == null)
            {
                return;
            }

            oPanel = oGroup.SelectedItem as LayoutPanel;
            if (oPanel == null)
            {
                return;
            }

            // Uses m_oMain directly. This handler is attached in InitializeMain only when the main
            // window has been created.
            if (oPanel == this.m_oMain.dxdInternalDataViewPanel
                && oPanel.IsActive )
            {
                TELRIVIA.MLV5.MLPrint.Manager.InternalData.InternalDataView.MoveSeachFocus();
            }
        }

        #endregion Window Events.

        #endregion Event Handler.

        #endregion Class Instance Methods.
    }
}
