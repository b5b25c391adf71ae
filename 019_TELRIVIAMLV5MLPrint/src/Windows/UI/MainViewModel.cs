/*
 * Serves as the view model of the Main window. The constructor copies the fixed flags held in
 * Const into one PanelSettings object for each of the nine docked panels and one
 * DockingWindowSettings object. It then creates the four ribbon command objects and finishes by
 * building a single routed command binding for Excel automation. Views read all of this through
 * properties that raise NotifyPropertyChanged, except ExcelAutomationCommand, which is stored in a
 * dependency property. The owning Main window must call SetCommandBindings after construction so
 * that the routed command reaches its handlers, and those handlers hand the actual check and work
 * to Manager.Window.
 */
using System;
using System.Windows.Input;
using System.Windows;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using static TELRIVIA.MLV5.Common.App.ExcelSpecification;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    #region Class - MainViewModel 

    /// <summary>
    /// MainViewModel
    /// </summary>
    public class MainViewModel : MainCmdBase
    {
        #region Constants

        /// <summary>
        /// Const
        /// </summary>
        public class Const
        {
            /// <summary>
            /// Const
            /// </summary>
            public Const() { }

            #region Window Configuration

            /// <summary>
            /// WidowConfig
            /// </summary>
            public struct WidowConfig
            {
                /// <summary>
                /// Date View Panel 
                /// </summary>
                public struct DateViewPanel
                {
                    /// <summary>
                    /// 初期設定
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = true;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = true;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Right;
                    }
                }

                /// <summary>
                /// DockingWindow
                /// </summary>
                public struct DockingWindow
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// ClosedPanelsBarType
                        /// </summary>
                        public const ClosedPanelsBarVisibility ClosedPanelsBarType = ClosedPanelsBarVisibility.Never;
                        /// <summary>
                        /// AllowDocumentSelector
                        /// </summary>
                        public const bool AllowDocumentSelector = false;
                        /// <summary>
                        /// MDIMergeType
                        /// </summary>
                        public const MDIMergeStyle MDIMergeType = MDIMergeStyle.Never;
                        /// <summary>
                        /// FloatingType
                        /// </summary>
                        public const FloatingMode FloatingType = FloatingMode.Window;
                    }
                }

                /// <summary>
                /// ErrorViewPanel
                /// </summary>
                public struct ErrorViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// InputViewPanel
                /// </summary>
                public struct InputViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = false;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = false;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = false;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Left;
                    }
                }

                /// <summary>
                /// InternalDataViewPanel
                /// </summary>
                public struct InternalDataViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// LayoutListViewPanel
                /// </summary>
                public struct LayoutListViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// ListViewGroup
                /// </summary>
                public struct ListViewGroup
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = false;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// LogViewPanel
                /// </summary>
                public struct LogViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = false;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = false;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// NumericKeyViewPanel
                /// </summary>
                public struct NumericKeyViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = true;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = true;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Right;
                    }
                }

                /// <summary>
                /// PreviewViewPanel
                /// </summary>
                public struct PreviewViewPanel
                {
                    /// <summary>
                    /// Default
                    /// </summary>
                    public struct Default
                    {
                        /// <summary>
                        /// AllowContextMenu
                        /// </summary>
                        public const bool AllowContextMenu = false;
                        /// <summary>
                        /// AllowClose
                        /// </summary>
                        public const bool AllowClose = true;
                        /// <summary>
                        /// AllowDock
                        /// </summary>
                        public const bool AllowDock = true;
                        /// <summary>
                        /// AllowDrag
                        /// </summary>
                        public const bool AllowDrag = true;
                        /// <summary>
                        /// AllowFloat
                        /// </summary>
                        public const bool AllowFloat = true;
                        /// <summary>
                        /// AllowHide
                        /// </summary>
                        public const bool AllowHide = true;
                        /// <summary>
                        /// AllowMove
                        /// </summary>
                        public const bool AllowMove = true;
                        /// <summary>
                        /// ShowCloseButton
                        /// </summary>
                        public const bool ShowCloseButton = true;
                        /// <summary>
                        /// AutoHideDockType
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Right;
                    }
                }
            }

            #endregion
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// ExcelAutomationCommandProperty
        /// </summary>
        public static readonly DependencyProperty ExcelAutomationCommandProperty =
            DependencyProperty.Register("ExcelAutomationCommand", typeof(RoutedCommand), typeof(MainViewModel));

        #endregion

        #region Constructors

        /// <summary>
        /// MainViewModel
        /// </summary>
        public MainViewModel()
            : base()
        {
            // The input panel gets the most restricted settings of all the panels: it cannot be
            // dragged, floated, hidden or moved, and it shows no close button, although AllowClose
            // and AllowDock stay true. The value is assigned through the property rather than the
            // field, so NotifyPropertyChanged already fires here, because the previous value is
            // null and differs from the new object.
            this.InputViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.InputViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.InputViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.InputViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.InputViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.InputViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.InputViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.InputViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.InputViewPanel.Default.ShowCloseButton
            };

            // The date panel allows every action except the context menu, including floating and
            // moving. It shares exactly the same flags with the preview and numeric-key panels, so
            // a change to one of these Const groups does not carry over to the others.
            this.DateViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.DateViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.DateViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.DateViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.DateViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.DateViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.DateViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.DateViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.DateViewPanel.Default.ShowCloseButton
            };

            // The preview panel uses the fully permissive set: every flag in its Const group is
            // true except AllowContextMenu, which is false, as it is for every panel in this
            // class.
            this.PreviewViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.PreviewViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.PreviewViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.PreviewViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.PreviewViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.PreviewViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.PreviewViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.PreviewViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.PreviewViewPanel.Default.ShowCloseButton
            };

            // The list view group matches the log, error, internal-data and layout-list panels,
            // except that AllowDrag is false. As a result it can be closed, hidden and docked but
            // cannot be dragged, floated or moved.
            this.ListViewGroupSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.ListViewGroup.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.ListViewGroup.Default.AllowClose,
                AllowDock = Const.WidowConfig.ListViewGroup.Default.AllowDock,
                AllowDrag = Const.WidowConfig.ListViewGroup.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.ListViewGroup.Default.AllowFloat,
                AllowHide = Const.WidowConfig.ListViewGroup.Default.AllowHide,
                AllowMove = Const.WidowConfig.ListViewGroup.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.ListViewGroup.Default.ShowCloseButton
            };

            // The layout-list panel can be dragged, docked, hidden and closed, but it cannot float
            // or be moved. The internal-data, log and error panels below share this same
            // combination of flags.
            this.LayoutListViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.LayoutListViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.LayoutListViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.LayoutListViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.LayoutListViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.LayoutListViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.LayoutListViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.LayoutListViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.LayoutListViewPanel.Default.ShowCloseButton
            };

            // The internal-data panel takes the same docked-only flags as the layout-list panel:
            // dragging and hiding are allowed, while floating and moving are not.
            this.InternalDataViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.InternalDataViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.InternalDataViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.InternalDataViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.InternalDataViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.InternalDataViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.InternalDataViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.InternalDataViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.InternalDataViewPanel.Default.ShowCloseButton
            };

            // The log panel carries the same flag values as the internal-data and error panels.
            // Each panel still reads its own Const group, so these values can later be changed for
            // one panel without affecting the others.
            this.LogViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.LogViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.LogViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.LogViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.LogViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.LogViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.LogViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.LogViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.LogViewPanel.Default.ShowCloseButton
            };

            // The error panel settings complete the group of panels that cannot float. Every
            // PanelSettings built here is a separate instance, so a later change to one panel's
            // object does not alter any other panel.
            this.ErrorViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.ErrorViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.ErrorViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.ErrorViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.ErrorViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.ErrorViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.ErrorViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.ErrorViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.ErrorViewPanel.Default.ShowCloseButton
            };

            // Window-wide DevExpress docking options are set here: the closed-panels bar is never
            // shown, the document selector is disabled, MDI menu merging is turned off, and
            // floating panels open as separate windows. Each assignment in the constructor targets
            // its own field, so the order of these blocks relative to the panel blocks does not
            // matter.
            this.DockingWindowSettings = new DockingWindowSettings()
            {
                AllowDocumentSelector = Const.WidowConfig.DockingWindow.Default.AllowDocumentSelector,
                ClosedPanelsBarVisibility = Const.WidowConfig.DockingWindow.Default.ClosedPanelsBarType,
                MDIMergeStyle = Const.WidowConfig.DockingWindow.Default.MDIMergeType,
                FloatingMode = Const.WidowConfig.DockingWindow.Default.FloatingType,
            };

            // The numeric-key panel shares the fully permissive flags of the date and preview
            // panels, so it may float and move freely.
            this.NumericKeyViewPanelSettings = new PanelSettings()
            {

                AllowContextMenu = Const.WidowConfig.NumericKeyViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.NumericKeyViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.NumericKeyViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.NumericKeyViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.NumericKeyViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.NumericKeyViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.NumericKeyViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.NumericKeyViewPanel.Default.ShowCloseButton
            };

            // The four ribbon command objects are created once per view model. Their setters
            // notify on every assignment, so replacing any of them later also refreshes the ribbon
            // bindings.
            this.FileCommand = new MainRibbonFileCmd();
            this.HomeCommand = new MainRibbonHomeCmd();
            this.ViewCommand = new MainRibbonViewCmd();
            this.HelpCommand = new MainRibbonHelpCmd();

            // This call has to stay inside the constructor. SetCommandBindings does nothing while
            // m_oRoutedCommandBindings is null, and this call is what fills that collection.
            this.RoutedCommandInitialize();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// FileCommand
        /// </summary>
        public MainRibbonFileCmd FileCommand
        {
            get
            {
                // This returns null only if something assigns null after construction, because the
                // constructor always sets a MainRibbonFileCmd here.
                return this.m_oFileCommand;
            }
            set
            {
                this.m_oFileCommand = value;

                // Unlike the panel-settings setters, this one raises NotifyPropertyChanged even
                // when the same instance is assigned again. The string passed must match the
                // property name exactly, or bindings to FileCommand will not refresh.
                NotifyPropertyChanged("FileCommand");
            }
        }

        /// <summary>
        /// HomeCommand
        /// </summary>
        public MainRibbonHomeCmd HomeCommand
        {
            get
            {
                return this.m_oHomeCommand;
            }
            set
            {
                this.m_oHomeCommand = value;

                // The setter notifies unconditionally, the same way FileCommand does. The name
                // string must stay in step with the property name.
                NotifyPropertyChanged("HomeCommand");
            }
        }

        /// <summary>
        /// ViewCommand
        /// </summary>
        public MainRibbonViewCmd ViewCommand
        {
            get
            {
                return this.m_oViewCommand;
            }
            set
            {
                this.m_oViewCommand = value;

                // The setter notifies on every assignment. A renamed property would need this
                // string updated by hand, because nothing ties the two together.
                NotifyPropertyChanged("ViewCommand");
            }
        }

        /// <summary>
        /// HelpCommand
        /// </summary>
        public MainRibbonHelpCmd HelpCommand
        {
            get
            {
                return this.m_oHelpCommand;
            }
            set
            {
                this.m_oHelpCommand = value;

                // This behaves the same as the other ribbon command setters: it stores the value
                // and then always raises the change notification.
                NotifyPropertyChanged("HelpCommand");
            }
        }

        /// <summary>
        /// WorkWindowCommand
        /// </summary>
        public object WorkWindowCommand
        {
            // This property is typed as object and is never set by this class's constructor. It
            // therefore stays null until some outside code assigns a value.
            get { return this.m_oWorkCommand; }
            set
            {
                this.m_oWorkCommand = value;

                // The setter raises the notification for every assignment, with no comparison
                // against the old value.
                NotifyPropertyChanged("WorkWindowCommand");
            }
        }

        /// <summary>
        /// ExcelAutomationCommand
        /// </summary>
        public RoutedCommand ExcelAutomationCommand
        {
            // The value is held in the dependency property registered above rather than in a
            // backing field. The as-cast yields null when nothing has been set or when the stored
            // value is not a RoutedCommand.
            get { return GetValue(ExcelAutomationCommandProperty) as RoutedCommand; }
            // SetValue relies on the dependency property system for change notification, so no
            // NotifyPropertyChanged call is made. The constructor assigns this property once,
            // through RoutedCommandInitialize.
            set { SetValue(ExcelAutomationCommandProperty, value); }
        }

        /// <summary>
        /// IsLayoutSortCommandVisible
        /// </summary>
        public bool IsLayoutSortCommandVisible
        {
            get
            {
                return this.m_bIsLayoutSortCommandVisible;
            }
            set
            {
                // Notification is raised only on a real change. For example, setting true twice
                // from the initial false raises exactly one IsLayoutSortCommandVisible
                // notification.
                if (this.m_bIsLayoutSortCommandVisible != value)
                {
                    this.m_bIsLayoutSortCommandVisible = value;

                    NotifyPropertyChanged("IsLayoutSortCommandVisible");
                }
            }
        }

        /// <summary>
        /// IsLayoutListCommandVisible
        /// </summary>
        public bool IsLayoutListCommandVisible
        {
            get
            {
                return this.m_bIsLayoutListCommandVisible;
            }
            set
            {
                // This setter uses the same change check as IsLayoutSortCommandVisible. The
                // backing flag starts false, so the first assignment of false raises nothing.
                if (this.m_bIsLayoutListCommandVisible != value)
                {
                    this.m_bIsLayoutListCommandVisible = value;

                    NotifyPropertyChanged("IsLayoutListCommandVisible");
                }
            }
        }

        /// <summary>
        /// InputViewPanelSettings
        /// </summary>
        public PanelSettings InputViewPanelSettings
        {
            get
            {
                return this.m_oInputViewPanelSettings;
            }
            set
            {
                // Assigning the instance that is already stored skips the notification. A
                // different object, even one with identical flags, is stored and then announced.
                if (this.m_oInputViewPanelSettings != value)
                {
                    this.m_oInputViewPanelSettings = value;

                    NotifyPropertyChanged("InputViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// DateViewPanelSettings
        /// </summary>
        public PanelSettings DateViewPanelSettings
        {
            get
            {
                return this.m_oDateViewPanelSettings;
            }
            set
            {
                // This uses the same guarded store-then-notify pattern as the other panel-settings
                // properties, so redundant assignments cause no binding refresh.
                if (this.m_oDateViewPanelSettings != value)
                {
                    this.m_oDateViewPanelSettings = value;

                    NotifyPropertyChanged("DateViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// PreviewViewPanelSettings
        /// </summary>
        public PanelSettings PreviewViewPanelSettings
        {
            get
            {
                return this.m_oPreviewViewPanelSettings;
            }
            set
            {
                // The field is written before the notification is raised, so any handler that
                // reads PreviewViewPanelSettings in response already sees the new object.
                if (this.m_oPreviewViewPanelSettings != value)
                {
                    this.m_oPreviewViewPanelSettings = value;

                    NotifyPropertyChanged("PreviewViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// ListViewGroupSettings
        /// </summary>
        public PanelSettings ListViewGroupSettings
        {
            get
            {
                return this.m_oListViewGroupSettings;
            }
            set
            {
                // Only a differing value is stored and announced. Assigning null is accepted and
                // announced like any other new value.
                if (this.m_oListViewGroupSettings != value)
                {
                    this.m_oListViewGroupSettings = value;

                    NotifyPropertyChanged("ListViewGroupSettings");
                }
            }
        }

        /// <summary>
        /// LayoutListViewPanelSettings
        /// </summary>
        public PanelSettings LayoutListViewPanelSettings
        {
            get
            {
                return this.m_oLayoutListViewPanelSettings;
            }
            set
            {
                // This follows the same guard as the sibling properties. The notification name
                // must match LayoutListViewPanelSettings for bindings to update.
                if (this.m_oLayoutListViewPanelSettings != value)
                {
                    this.m_oLayoutListViewPanelSettings = value;

                    NotifyPropertyChanged("LayoutListViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// InternalDataViewPanelSettings
        /// </summary>
        public PanelSettings InternalDataViewPanelSettings
        {
            get
            {
                return this.m_oInternalDataViewPanelSettings;
            }
            set
            {
                // A change check precedes both the store and the notification, as in every
                // PanelSettings property of this class.
                if (this.m_oInternalDataViewPanelSettings != value)
                {
                    this.m_oInternalDataViewPanelSettings = value;

                    NotifyPropertyChanged("InternalDataViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// LogViewPanelSettings
        /// </summary>
        public PanelSettings LogViewPanelSettings
        {
            get
            {
                return this.m_oLogViewPanelSettings;
            }
            set
            {
                // An unchanged value leaves both the field and listeners untouched.
                if (this.m_oLogViewPanelSettings != value)
                {
                    this.m_oLogViewPanelSettings = value;

                    NotifyPropertyChanged("LogViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// ErrorViewPanelSettings
        /// </summary>
        public PanelSettings ErrorViewPanelSettings
        {
            get
            {
                return this.m_oErrorViewPanelSettings;
            }
            set
            {
                // This keeps the same store-then-notify order, so listeners observe the updated
                // error-panel settings.
                if (this.m_oErrorViewPanelSettings != value)
                {
                    this.m_oErrorViewPanelSettings = value;

                    NotifyPropertyChanged("ErrorViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// NumericKeyViewPanelSettings
        /// </summary>
        public PanelSettings NumericKeyViewPanelSettings
        {
            get
            {
                return this.m_oNumericKeyViewPanelSettings;
            }
            set
            {
                // Assigning the same numeric-key settings object again raises no notification.
                if (this.m_oNumericKeyViewPanelSettings != value)
                {
                    this.m_oNumericKeyViewPanelSettings = value;

                    NotifyPropertyChanged("NumericKeyViewPanelSettings");
                }
            }
        }

        /// <summary>
        /// DockingWindowSettings
        /// </summary>
        public DockingWindowSettings DockingWindowSettings
        {
            get
            {
                return this.m_oDockingWindowSettings;
            }
            set
            {
                // DockingWindowSettings follows the same guarded pattern as the panel properties,
                // even though it is a different type.
                if (this.m_oDockingWindowSettings != value)
                {
                    this.m_oDockingWindowSettings = value;

                    NotifyPropertyChanged("DockingWindowSettings");
                }
            }
        }

        /// <summary>
        /// PrintTaxRateSettings
        /// </summary>
        public PrintTaxRateSettings PrintTaxRateSettings
        {
            // The value is read from Manager.App on every access and is never stored here. This
            // class raises no notification for it, so a replaced object reaches the view only when
            // the binding reads the property again.
            get { return TELRIVIA.MLV5.MLPrint.Manager.App.PrintTaxRateSettings; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// This field stays null until WorkWindowCommand is set, because the constructor never
        /// assigns it.
        /// </summary>
        private object m_oWorkCommand = null;

        private MainRibbonFileCmd m_oFileCommand = null;
        private MainRibbonHomeCmd m_oHomeCommand = null;
        private MainRibbonViewCmd m_oViewCommand = null;
        private MainRibbonHelpCmd m_oHelpCommand = null;

        /// <summary>
        /// This collection holds the routed command bindings that SetCommandBindings copies into
        /// the window. It is null until RoutedCommandInitialize runs in the constructor.
        /// </summary>
        private CommandBindingCollection m_oRoutedCommandBindings = null;

        /// <summary>
        /// All panel-settings fields start as null and are replaced in the constructor. The initial
        /// null is what makes each first assignment pass the change check and notify.
        /// </summary>
        private PanelSettings m_oInputViewPanelSettings = null;
        private PanelSettings m_oDateViewPanelSettings = null;
        private PanelSettings m_oPreviewViewPanelSettings = null;
        private PanelSettings m_oListViewGroupSettings = null;
        private PanelSettings m_oLayoutListViewPanelSettings = null;
        private PanelSettings m_oInternalDataViewPanelSettings = null;
        private PanelSettings m_oLogViewPanelSettings = null;
        private PanelSettings m_oErrorViewPanelSettings = null;
        private PanelSettings m_oNumericKeyViewPanelSettings = null;
        private DockingWindowSettings m_oDockingWindowSettings = null;
        /// <summary>
        /// Both visibility flags start false. Because their setters compare against these values,
        /// assigning false before any true raises no notification.
        /// </summary>
        private bool m_bIsLayoutSortCommandVisible = false;
        private bool m_bIsLayoutListCommandVisible = false;

        #endregion

        #region Public Methods

        /// <summary>
        /// SetCommandBindings
        /// </summary>
        /// <param name="oMain">Main</param>
        public void SetCommandBindings(Main oMain)
        {
            // If either the window or the binding collection is null, the method returns without
            // doing anything and without throwing.
            if ((oMain != null) && (this.m_oRoutedCommandBindings != null))
            {
                // Nothing here checks whether the window already holds these bindings, so calling
                // this twice for the same window adds each binding a second time.
                foreach (CommandBinding oCommandBinding in this.m_oRoutedCommandBindings)
                {
                    // Null entries are skipped. Every entry added by RoutedCommandInitialize is
                    // non-null, so this guard only matters if other entries are added to the
                    // collection.
                    if (oCommandBinding != null)
                    {
                        // Once attached to the window, the binding lets ExcelAutomationCommand,
                        // raised from any element inside that window, route up to the handlers of
                        // this view model instance.
                        oMain.CommandBindings.Add(oCommandBinding);
                    }
                }
            }
        }

        private void UpdateAllCommandInvalid()
        {
        }

        #endregion

        #region Private Methods 

        #region - RoutedCommand

        /// <summary>
        /// Each view model instance creates its own RoutedCommand. Elements therefore reach these
        /// handlers only if they use this instance's ExcelAutomationCommand, for example by binding
        /// to the property.
        /// </summary>
        private void RoutedCommandInitialize()
        {
            // A new collection is created on every call, so calling this again would discard the
            // bindings built earlier.
            this.m_oRoutedCommandBindings = new CommandBindingCollection();

            // Assigning through the property stores the command in the dependency property, so
            // views bound to ExcelAutomationCommand receive this instance.
            this.ExcelAutomationCommand = new RoutedCommand();
            // The CommandBinding constructor takes the command, then the executed handler, then
            // the can-execute handler. Swapping the last two would not compile, because their
            // delegate types differ.
            this.m_oRoutedCommandBindings.Add(new CommandBinding(this.ExcelAutomationCommand, this.ExcelAutomationExecute, this.ExcelAutomationCanExecute));
        }

        /// <summary>
        /// WPF calls this handler to decide whether elements bound to ExcelAutomationCommand are
        /// enabled. The result depends entirely on the state of Manager.Window.
        /// </summary>
        private void ExcelAutomationCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The && operator stops before calling ExcelAutomationCanExecute when Manager.Window
            // is null, so the command simply reports as disabled while no window exists.
            e.CanExecute = (TELRIVIA.MLV5.MLPrint.Manager.Window != null) &&
                            TELRIVIA.MLV5.MLPrint.Manager.Window.ExcelAutomationCanExecute();
        }

        /// <summary>
        /// This handler resolves the command parameter to an automation type and forwards it. For
        /// example, a boxed enum value passes through unchanged, the string "AllSpecifications"
        /// parses to that member, and a double such as 1.5 matches neither branch and keeps the
        /// default.
        /// </summary>
        private void ExcelAutomationExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // AllSpecifications is the fallback for every parameter that names no automation type: a
            // null parameter, a value of any other type, or a string that does not parse.
            EnumAutomationType enType = EnumAutomationType.AllSpecifications;
            // A parameter that already has the enum type is used as-is, with no check that its
            // value is a defined member.
            if (e.Parameter is EnumAutomationType)
            {
                // This unboxes the parameter directly to the enum type that the is-check just
                // confirmed.
                enType = (EnumAutomationType)e.Parameter;
            }
            else if (e.Parameter is string)
            {
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // strings, so "1" yields the member with that value even when no member is defined
                // for it. A failed parse leaves enType at the default value of the enum, which is
                // why it is reset to AllSpecifications below.
                if (!Enum.TryParse<EnumAutomationType>(e.Parameter as string, out enType))
                {
                    // For example, the lowercase string "allspecifications" fails the
                    // case-sensitive parse and ends up here, which in this case gives the same
                    // value it named.
                    enType = EnumAutomationType.AllSpecifications;
                }
            }

            // The resolved type is passed to Manager.Window, the same object whose
            // ExcelAutomationCanExecute result decided whether the command was enabled.
            TELRIVIA.MLV5.MLPrint.Manager.Window.ExcelAutomationExecute(enType);
        }

        #endregion

        #endregion
    }

    #endregion
}
