/*
 * Holds the main window's shared view state: fixed docking defaults for each panel, the ribbon
 * command objects, the active work-window view model, and a few status strings, all exposed as
 * properties. The constructor copies each Const.WidowConfig default block into a new settings
 * object and assigns it through its property. It then creates the File, Home and Help ribbon
 * command objects. Every setter passes its property name to NotifyPropertyChanged; the settings
 * and status-string setters do so only when the value differs. Replacing WorkWindowCommand first
 * asks the outgoing work-window view model, if it is one of four known types, to invalidate all
 * its commands, and only then stores the new one.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLDesign.Windows.UI;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Bars;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;
namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
    public class MainViewModel : MainCmdBase
    {
        #region - Fields & Const -

        #region - Const (Style Default) -
        /// <summary>
        /// Groups compile-time layout defaults: one nested Default struct for each docked panel,
        /// plus one for the docking window. The MainViewModel constructor copies them field by
        /// field into the settings objects, so a changed value here alters the starting layout of
        /// every new MainViewModel.
        /// </summary>
        public class Const
        {
            public Const() { }

            /// <summary>
            /// Every panel block here shares AllowContextMenu false, AllowClose true, AllowDock
            /// true, AllowMove false and ShowCloseButton false. The blocks differ only in
            /// AllowDrag, AllowFloat, AllowHide and the auto-hide side, so compare those fields
            /// first when adding or changing a panel.
            /// </summary>
            public struct WidowConfig
            {
                /// <summary>
                /// Hideable and not draggable, and auto-hides to the bottom edge; TableListPanel,
                /// VariableListPanel and InfoListGroup carry exactly the same values.
                /// </summary>
                public struct CheckTableListPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        /// <summary>
                        /// Chooses the edge the panel slides to when it is auto-hidden; only this
                        /// field separates the bottom, top and left groups of panels.
                        /// </summary>
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }

                }
                /// <summary>
                /// Identical to the bottom-hiding list panels except that it auto-hides to the top
                /// edge.
                /// </summary>
                public struct DataPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Top;
                    }
                }
                /// <summary>
                /// Window-level defaults: no bar listing closed panels, no document selector, no
                /// MDI menu merging, and floating panels, where a panel allows it, shown as
                /// separate windows.
                /// </summary>
                public struct DockingWindow
                {
                    public struct Default
                    {
                        public const ClosedPanelsBarVisibility ClosedPanelsBarType = ClosedPanelsBarVisibility.Never;
                        public const bool AllowDocumentSelector = false;
                        public const MDIMergeStyle MDIMergeType = MDIMergeStyle.Never;
                        public const FloatingMode FloatingType = FloatingMode.Window;
                    }
                }
                /// <summary>
                /// The only list panel with AllowDrag true; every other field matches
                /// CheckTableListPanel.
                /// </summary>
                public struct GraphicListPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = true;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }
                /// <summary>
                /// Named as a group, yet built from the same field set and values as the
                /// bottom-hiding list panels, and the constructor loads it into a plain
                /// PanelSettings.
                /// </summary>
                public struct InfoListGroup
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }
                /// <summary>
                /// The only block that auto-hides to the left edge; its other fields match the
                /// bottom-hiding list panels.
                /// </summary>
                public struct ObjectBarPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Left;
                    }
                }
                public struct TableListPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }
                public struct VariableListPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = true;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
                    }
                }
                /// <summary>
                /// The Work* blocks all set AllowHide false and AutoHideType.Default, so the
                /// central work area cannot be hidden. The design back panel, the design panel and
                /// the input panel also forbid dragging.
                /// </summary>
                public struct WorkDesignBackPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
                /// <summary>
                /// Same values as WorkDesignBackPanel and WorkInputPanel: fixed in place, not
                /// hideable, not draggable.
                /// </summary>
                public struct WorkDesignPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
                /// <summary>
                /// The extra fields apply only to the document group: tabbed MDI, no close button
                /// on pages, and neither a control box nor a drop-down button. The constructor maps
                /// ConstClosePageButtonShowMode and ConstMDIStyle onto ClosePageButtonShowMode and
                /// MDIStyle.
                /// </summary>
                public struct WorkGroupPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const ClosePageButtonShowMode ConstClosePageButtonShowMode = ClosePageButtonShowMode.NoWhere;
                        public const MDIStyle ConstMDIStyle = MDIStyle.Tabbed;
                        public const bool ShowCloseButton = false;
                        public const bool ShowControlBox = false;
                        public const bool ShowDropDownButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
                public struct WorkInputPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = false;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
                /// <summary>
                /// Like the design work panels except that AllowDrag is true.
                /// </summary>
                public struct WorkTableBackPanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = true;
                        public const bool AllowFloat = false;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
                /// <summary>
                /// The only block with AllowFloat true, and it is also draggable. Together with
                /// DockingWindow's FloatingType this lets the work table float as its own window.
                /// </summary>
                public struct WorkTablePanel
                {
                    public struct Default
                    {
                        public const bool AllowContextMenu = false;
                        public const bool AllowClose = true;
                        public const bool AllowDock = true;
                        public const bool AllowDrag = true;
                        public const bool AllowFloat = true;
                        public const bool AllowHide = false;
                        public const bool AllowMove = false;
                        public const bool ShowCloseButton = false;
                        public const AutoHideType AutoHideDockType = AutoHideType.Default;
                    }
                }
            }
        }
        #endregion - Const -

        /// <summary>
        /// Typed as object because it can hold any of several work-window view models;
        /// UpdateAllCommandInvalid finds the concrete type at run time. Stays null until
        /// WorkWindowCommand is first set, because the constructor never assigns it.
        /// </summary>
        private object m_oWorkCommand;
        /// <summary>
        /// The ribbon command objects are created once at the end of the constructor and can later
        /// be replaced through their properties.
        /// </summary>
        private MainRibbonFileCmd m_oFileCommand;
        private MainRibbonHomeCmd m_oHomeCommand;
        private MainRibbonHelpCmd m_oHelpCommand;
        /// <summary>
        /// Starts as an empty string, so StatusBarFileFormatType returns empty, not null, until a
        /// value is set.
        /// </summary>
        private string m_sStatusBarFileFormatType = string.Empty;

        #region - Panel Control variable -
        /// <summary>
        /// Backing fields for the panel settings. The constructor fills each one from the matching
        /// Const.WidowConfig block, going through its property rather than writing the field
        /// directly.
        /// </summary>
        private PanelSettings m_oObjectBarPanelSettings;
        /// <summary>
        /// A DocumentGroupSettings rather than a PanelSettings, because the work group also carries
        /// the tab and MDI options.
        /// </summary>
        private DocumentGroupSettings m_oWorkGroupPanelSettings;
        private PanelSettings m_oWorkDesignPanelSettings;
        private PanelSettings m_oWorkDesignBackPanelSettings;
        private PanelSettings m_oWorkInputPanelSettings;
        private PanelSettings m_oWorkTablePanelSettings;
        private PanelSettings m_oWorkTableBackPanelSettings;
        private PanelSettings m_oInfoListGroupSettings;
        private PanelSettings m_oVariableListPanelSettings;
        private PanelSettings m_oTableListPanelSettings;
        private PanelSettings m_oCheckTableListPanelSettings;
        private PanelSettings m_oGraphicListPanelSettings;
        private PanelSettings m_oDataPanelSettings;
        #endregion - Panel Control variable - 

        /// <summary>
        /// Window-wide docking options, kept apart from the per-panel settings and built last among
        /// them in the constructor.
        /// </summary>
        private DockingWindowSettings m_oDockingWindowSettings;

        #endregion - Fields & Const -

        #region - Constructor -

        /// <summary>
        /// Each block copies one Const.WidowConfig default, field by field, into a fresh object.
        /// The assignments go through the properties, so each setter's inequality check and
        /// NotifyPropertyChanged call run even during construction.
        /// </summary>
        public MainViewModel()
        {
            ObjectBarPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.ObjectBarPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.ObjectBarPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.ObjectBarPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.ObjectBarPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.ObjectBarPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.ObjectBarPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.ObjectBarPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.ObjectBarPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.ObjectBarPanel.Default.AutoHideDockType
            };
            // Also carries the tab and MDI defaults, read from the Const-prefixed names in the
            // WorkGroupPanel block.
            WorkGroupPanelSettings = new DocumentGroupSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkGroupPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkGroupPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkGroupPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkGroupPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkGroupPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkGroupPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkGroupPanel.Default.AllowMove,
                ClosePageButtonShowMode = Const.WidowConfig.WorkGroupPanel.Default.ConstClosePageButtonShowMode,
                MDIStyle = Const.WidowConfig.WorkGroupPanel.Default.ConstMDIStyle,
                ShowCloseButton = Const.WidowConfig.WorkGroupPanel.Default.ShowCloseButton,
                ShowControlBox = Const.WidowConfig.WorkGroupPanel.Default.ShowControlBox,
                ShowDropDownButton = Const.WidowConfig.WorkGroupPanel.Default.ShowDropDownButton,
                AutoHideDockType = Const.WidowConfig.WorkGroupPanel.Default.AutoHideDockType
            };
            WorkDesignPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkDesignPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkDesignPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkDesignPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkDesignPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkDesignPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkDesignPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkDesignPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.WorkDesignPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.WorkDesignPanel.Default.AutoHideDockType
            };
            WorkDesignBackPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkDesignBackPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkDesignBackPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkDesignBackPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkDesignBackPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkDesignBackPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkDesignBackPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkDesignBackPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.WorkDesignBackPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.WorkDesignBackPanel.Default.AutoHideDockType
            };
            WorkInputPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkInputPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkInputPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkInputPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkInputPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkInputPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkInputPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkInputPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.WorkInputPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.WorkInputPanel.Default.AutoHideDockType
            };
            // Built with AllowFloat true, which makes the work table the only panel created
            // floatable.
            WorkTablePanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkTablePanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkTablePanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkTablePanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkTablePanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkTablePanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkTablePanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkTablePanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.WorkTablePanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.WorkTablePanel.Default.AutoHideDockType
            };
            WorkTableBackPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.WorkTableBackPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.WorkTableBackPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.WorkTableBackPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.WorkTableBackPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.WorkTableBackPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.WorkTableBackPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.WorkTableBackPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.WorkTableBackPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.WorkTableBackPanel.Default.AutoHideDockType
            };
            InfoListGroupSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.InfoListGroup.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.InfoListGroup.Default.AllowClose,
                AllowDock = Const.WidowConfig.InfoListGroup.Default.AllowDock,
                AllowDrag = Const.WidowConfig.InfoListGroup.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.InfoListGroup.Default.AllowFloat,
                AllowHide = Const.WidowConfig.InfoListGroup.Default.AllowHide,
                AllowMove = Const.WidowConfig.InfoListGroup.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.InfoListGroup.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.InfoListGroup.Default.AutoHideDockType
            };
            VariableListPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.VariableListPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.VariableListPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.VariableListPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.VariableListPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.VariableListPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.VariableListPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.VariableListPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.VariableListPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.VariableListPanel.Default.AutoHideDockType
            };

            TableListPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.TableListPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.TableListPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.TableListPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.TableListPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.TableListPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.TableListPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.TableListPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.TableListPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.TableListPanel.Default.AutoHideDockType
            };

            CheckTableListPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.CheckTableListPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.CheckTableListPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.CheckTableListPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.CheckTableListPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.CheckTableListPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.CheckTableListPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.CheckTableListPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.CheckTableListPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.CheckTableListPanel.Default.AutoHideDockType
            };

            GraphicListPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.GraphicListPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.GraphicListPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.GraphicListPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.GraphicListPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.GraphicListPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.GraphicListPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.GraphicListPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.GraphicListPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.GraphicListPanel.Default.AutoHideDockType
            };

            DataPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.DataPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.DataPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.DataPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.DataPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.DataPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.DataPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.DataPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.DataPanel.Default.ShowCloseButton,
                AutoHideDockType = Const.WidowConfig.DataPanel.Default.AutoHideDockType
            };

            // Created after all the panels. The constant names change on the way:
            // ClosedPanelsBarType becomes ClosedPanelsBarVisibility, MDIMergeType becomes
            // MDIMergeStyle and FloatingType becomes FloatingMode.
            DockingWindowSettings = new DockingWindowSettings()
            {
                AllowDocumentSelector = Const.WidowConfig.DockingWindow.Default.AllowDocumentSelector,
                ClosedPanelsBarVisibility = Const.WidowConfig.DockingWindow.Default.ClosedPanelsBarType,
                MDIMergeStyle = Const.WidowConfig.DockingWindow.Default.MDIMergeType,
                FloatingMode = Const.WidowConfig.DockingWindow.Default.FloatingType
            };

            // The command objects come last. WorkWindowCommand is left null, so its first later
            // assignment has no outgoing view model to invalidate.
            FileCommand = new MainRibbonFileCmd();
            HomeCommand = new MainRibbonHomeCmd();
            HelpCommand = new MainRibbonHelpCmd();
        }
        #endregion - Constructor -

        #region - Properties -
        /// <summary>
        /// Unlike the settings properties, the three command setters notify on every assignment,
        /// even when the same instance is assigned again.
        /// </summary>
        public MainRibbonFileCmd FileCommand
        {
            get { return m_oFileCommand; }
            set
            {
                m_oFileCommand = value;
                this.NotifyPropertyChanged("FileCommand");
            }
        }

        public MainRibbonHomeCmd HomeCommand
        {
            get { return m_oHomeCommand; }
            set
            {
                m_oHomeCommand = value;
                this.NotifyPropertyChanged("HomeCommand");
            }
        }

        public MainRibbonHelpCmd HelpCommand
        {
            get { return m_oHelpCommand; }
            set
            {
                m_oHelpCommand = value;
                this.NotifyPropertyChanged("HelpCommand");
            }
        }

        /// <summary>
        /// Has no equality check and notifies on every set, so assigning the same view model again
        /// still invalidates its commands and raises a notification.
        /// </summary>
        public object WorkWindowCommand
        {
            get { return m_oWorkCommand; }
            set
            {
                // Runs before the field is overwritten, so UpdateAllCommandInvalid reads the
                // outgoing value through the getter. For example, switching from a DesignViewModel
                // to a TableViewModel calls AllCommandCanInvalid on the DesignViewModel, not on
                // the new TableViewModel. Moving this call below the assignment would target the
                // incoming view model instead.
                UpdateAllCommandInvalid();
                m_oWorkCommand = value;
                this.NotifyPropertyChanged("WorkWindowCommand");
            }
        }

        /// <summary>
        /// Computed rather than stored: the getter reads through Manager.Design on each access. The
        /// setter discards its value and only raises the notification, so assigning anything makes
        /// listeners fetch the current unit string again.
        /// </summary>
        public string CoordinateUnitString
        {
            get
            {
                // While Settings is null, the getter returns an empty string and never reads
                // CoordinateUnitString.
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings != null)
                {
                    return TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnitString;
                }
                return string.Empty;
            }

            set { this.NotifyPropertyChanged("CoordinateUnitString"); }
        }

        /// <summary>
        /// A notification comes only from replacing the whole settings object; changes to its
        /// members do not pass through this setter.
        /// </summary>
        public PanelSettings ObjectBarPanelSettings
        {
            get { return m_oObjectBarPanelSettings; }
            set
            {
                // Skips the notification when the value assigned equals the stored one; every
                // settings setter below uses the same check.
                if (m_oObjectBarPanelSettings != value)
                {
                    m_oObjectBarPanelSettings = value;
                    this.NotifyPropertyChanged("ObjectBarPanelSettings");
                }
            }
        }

        /// <summary>
        /// Has the same replace-only notification rule as the panel settings, but for the
        /// DocumentGroupSettings that holds the tab and MDI options.
        /// </summary>
        public DocumentGroupSettings WorkGroupPanelSettings
        {
            get { return m_oWorkGroupPanelSettings; }
            set
            {
                if (m_oWorkGroupPanelSettings != value)
                {
                    m_oWorkGroupPanelSettings = value;
                    this.NotifyPropertyChanged("WorkGroupPanelSettings");
                }
            }
        }

        public PanelSettings WorkDesignPanelSettings
        {
            get { return m_oWorkDesignPanelSettings; }
            set
            {
                if (m_oWorkDesignPanelSettings != value)
                {
                    m_oWorkDesignPanelSettings = value;
                    this.NotifyPropertyChanged("WorkDesignPanelSettings");
                }
            }
        }
        public PanelSettings WorkDesignBackPanelSettings
        {
            get { return m_oWorkDesignBackPanelSettings; }
            set
            {
                if (m_oWorkDesignBackPanelSettings != value)
                {
                    m_oWorkDesignBackPanelSettings = value;
                    this.NotifyPropertyChanged("WorkDesignBackPanelSettings");
                }
            }
        }
        public PanelSettings WorkInputPanelSettings
        {
            get { return m_oWorkInputPanelSettings; }
            set
            {
                if (m_oWorkInputPanelSettings != value)
                {
                    m_oWorkInputPanelSettings = value;
                    this.NotifyPropertyChanged("WorkInputPanelSettings");
                }
            }
        }

        /// <summary>
        /// Carries the only settings object created with AllowFloat true; replacing it here is how
        /// another float rule would reach the work table.
        /// </summary>
        public PanelSettings WorkTablePanelSettings
        {
            get { return m_oWorkTablePanelSettings; }
            set
            {
                if (m_oWorkTablePanelSettings != value)
                {
                    m_oWorkTablePanelSettings = value;
                    this.NotifyPropertyChanged("WorkTablePanelSettings");
                }
            }
        }
        public PanelSettings WorkTableBackPanelSettings
        {
            get { return m_oWorkTableBackPanelSettings; }
            set
            {
                if (m_oWorkTableBackPanelSettings != value)
                {
                    m_oWorkTableBackPanelSettings = value;
                    this.NotifyPropertyChanged("WorkTableBackPanelSettings");
                }
            }
        }

        public PanelSettings InfoListGroupSettings
        {
            get { return m_oInfoListGroupSettings; }
            set
            {
                if (m_oInfoListGroupSettings != value)
                {
                    m_oInfoListGroupSettings = value;
                    this.NotifyPropertyChanged("InfoListGroupSettings");
                }
            }
        }

        public PanelSettings VariableListPanelSettings
        {
            get { return m_oVariableListPanelSettings; }
            set
            {
                if (m_oVariableListPanelSettings != value)
                {
                    m_oVariableListPanelSettings = value;
                    this.NotifyPropertyChanged("VariableListPanelSettings");
                }
            }
        }

        public PanelSettings TableListPanelSettings
        {
            get { return m_oTableListPanelSettings; }
            set
            {
                if (m_oTableListPanelSettings != value)
                {
                    m_oTableListPanelSettings = value;
                    this.NotifyPropertyChanged("TableListPanelSettings");
                }
            }
        }

        public PanelSettings CheckTableListPanelSettings
        {
            get { return m_oCheckTableListPanelSettings; }
            set
            {
                if (m_oCheckTableListPanelSettings != value)
                {
                    m_oCheckTableListPanelSettings = value;
                    this.NotifyPropertyChanged("CheckTableListPanelSettings");
                }
            }
        }

        public PanelSettings GraphicListPanelSettings
        {
            get { return m_oGraphicListPanelSettings; }
            set
            {
                if (m_oGraphicListPanelSettings != value)
                {
                    m_oGraphicListPanelSettings = value;
                    this.NotifyPropertyChanged("GraphicListPanelSettings");
                }
            }
        }

        public PanelSettings DataPanelSettings
        {
            get { return m_oDataPanelSettings; }
            set
            {
                if (m_oDataPanelSettings != value)
                {
                    m_oDataPanelSettings = value;
                    this.NotifyPropertyChanged("DataPanelSettings");
                }
            }
        }

        /// <summary>
        /// Window-wide options; like the panel settings, only replacing the whole object raises a
        /// notification.
        /// </summary>
        public DockingWindowSettings DockingWindowSettings
        {
            get { return m_oDockingWindowSettings; }
            set
            {
                if (m_oDockingWindowSettings != value)
                {
                    m_oDockingWindowSettings = value;
                    this.NotifyPropertyChanged("DockingWindowSettings");
                }
            }
        }

        /// <summary>
        /// The string inequality compares text, so assigning an equal string raises no
        /// notification; the value is never null unless null is assigned.
        /// </summary>
        public string StatusBarFileFormatType
        {
            get { return m_sStatusBarFileFormatType; }
            set
            {
                if (m_sStatusBarFileFormatType != value)
                {
                    m_sStatusBarFileFormatType = value;
                    this.NotifyPropertyChanged("StatusBarFileFormatType");
                }
            }
        }
        #endregion - Properties -

        #region - [Private] method -
        /// <summary>
        /// Takes no argument and acts on whatever WorkWindowCommand holds at call time, which, when
        /// called from that setter, is the previous value. It checks four view model types in order
        /// and calls AllCommandCanInvalid on the first match. Null or any type not listed matches
        /// no branch, so nothing is called and no commands are invalidated on a switch away from
        /// it.
        /// </summary>
        private void UpdateAllCommandInvalid()
        {
            if (WorkWindowCommand is TELRIVIA.MLV5.MLDesign.Design.UI.View.DesignViewModel)
            {
                (WorkWindowCommand as TELRIVIA.MLV5.MLDesign.Design.UI.View.DesignViewModel).AllCommandCanInvalid();
            }
            else if (WorkWindowCommand is TELRIVIA.MLV5.MLDesign.Design.UI.View.TableViewModel)
            {
                (WorkWindowCommand as TELRIVIA.MLV5.MLDesign.Design.UI.View.TableViewModel).AllCommandCanInvalid();
            }
            else if (WorkWindowCommand is TELRIVIA.MLV5.MLDesign.Input.UI.View.LayoutInputViewModel)
            {
                (WorkWindowCommand as TELRIVIA.MLV5.MLDesign.Input.UI.View.LayoutInputViewModel).AllCommandCanInvalid();
            }
            else if (WorkWindowCommand is TELRIVIA.MLV5.MLDesign.Windows.UI.DefaultWorkWindowViewModel)
            {
                (WorkWindowCommand as TELRIVIA.MLV5.MLDesign.Windows.UI.DefaultWorkWindowViewModel).AllCommandCanInvalid();
            }
        }
        #endregion - [Private] method -
    }
}
