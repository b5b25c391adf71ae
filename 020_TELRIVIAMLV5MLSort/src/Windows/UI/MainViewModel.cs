/*
 * Builds the view model behind the main docking window. The constructor copies fixed docking
 * options from the nested Const structs into one settings object per panel area, plus one for the
 * docking window, and then creates the two ribbon command objects. Each value is exposed as a
 * property whose setter calls NotifyPropertyChanged. WorkWindowCommand holds the current work view
 * model. Before a new one is stored, the outgoing one has its commands invalidated if it is a
 * LayoutInputViewModel.
 */
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.MLSort.Input.UI.View;

namespace TELRIVIA.MLV5.MLSort.Windows.UI {
	public class MainViewModel : MainCmdBase {
		#region Const

		/// <summary>
		/// Defaults the constructor reads, one nested Default struct per settings object it builds.
		/// Editing a value here changes what every new MainViewModel applies to that panel area.
		/// </summary>
		public class Const {
			public struct WidowConfig {
				/// <summary>
				/// The object bar can be hidden and auto-hides to the left. Dragging, floating,
				/// moving and its context menu are all off.
				/// </summary>
				public struct ObjectBarPanel {
					public struct Default {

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
				/// <summary>
				/// Only this group carries tab options: tabbed MDI, a close-page button only in the
				/// active tab header, and no control box or drop-down button. Unlike the object
				/// bar, data and sort panels, it cannot be hidden.
				/// </summary>
				public struct WorkGroupPanel {
					public struct Default {

						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = false;
						public const bool AllowFloat = false;
						public const bool AllowHide = false;
						public const bool AllowMove = false;
						public const ClosePageButtonShowMode ConstClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageHeader;
						public const MDIStyle ConstMDIStyle = MDIStyle.Tabbed;
						public const bool ShowCloseButton = false;
						public const bool ShowControlBox = false;
						public const bool ShowDropDownButton = false;
						public const AutoHideType AutoHideDockType = AutoHideType.Default;
					}
				}
				/// <summary>
				/// Same flags as the object bar, except that hiding is off and the auto-hide side
				/// is left at AutoHideType.Default.
				/// </summary>
				public struct WorkInputPanel {
					public struct Default {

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
				/// SortItemGroup and SortItemPanel hold identical values and both auto-hide to the
				/// bottom. Because they are separate structs, editing one does not change the
				/// other.
				/// </summary>
				public struct SortItemGroup {
					public struct Default {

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
				public struct SortItemPanel {
					public struct Default {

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
				/// Matches the sort item panels, except that it auto-hides to the top.
				/// </summary>
				public struct DataPanel {
					public struct Default {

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
				/// Window-wide options: the closed panels bar is never shown, and the document
				/// selector and MDI menu merging are off. Floating panels would open in their own
				/// window, but every panel group above sets AllowFloat to false.
				/// </summary>
				public struct DockingWindow {
					public struct Default {
						public const DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility ClosedPanelsBarType =
							DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility.Never;
						public const bool AllowDocumentSelector = false;
						public const DevExpress.Xpf.Bars.MDIMergeStyle MDIMergeType = DevExpress.Xpf.Bars.MDIMergeStyle.Never;
						public const FloatingMode FloatingType = FloatingMode.Window;
					}
				}
			}
		}
		#endregion

		#region ִ 

		/// <summary>
		/// Backing field for WorkWindowCommand. It is typed object, so any value can be stored;
		/// only a LayoutInputViewModel gets extra handling when it is replaced.
		/// </summary>
		private object m_oWorkCommand;
		#endregion

		/// <summary>
		/// Each object is assigned through its property setter, so NotifyPropertyChanged runs once
		/// per property even during construction. The backing fields start null, so every != check
		/// in those setters passes.
		/// </summary>
		public MainViewModel() {
			ObjectBarPanelSettings = new PanelSettings {
				AllowContextMenu = Const.WidowConfig.ObjectBarPanel.Default.AllowContextMenu,
				AllowClose = Const.WidowConfig.ObjectBarPanel.Default.AllowClose,
				AllowDock = Const.WidowConfig.ObjectBarPanel.Default.AllowDock,
				AllowDrag = Const.WidowConfig.ObjectBarPanel.Default.AllowDrag,
				AllowFloat = Const.WidowConfig.ObjectBarPanel.Default.AllowFloat,
				AllowHide = Const.WidowConfig.ObjectBarPanel.Default.AllowHide,
				AllowMove = Const.WidowConfig.ObjectBarPanel.Default.AllowMove,
				ShowCloseButton = Const.WidowConfig.ObjectBarPanel.Default.ShowCloseButton,
				AutoHideDockType = Const.WidowConfig.ObjectBarPanel.Default.AutoHideDockType,
			};

			// Built as DocumentGroupSettings, the only settings type here that is given
			// ClosePageButtonShowMode, MDIStyle, ShowControlBox and ShowDropDownButton.
			WorkGroupPanelSettings = new DocumentGroupSettings {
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
				AutoHideDockType = Const.WidowConfig.WorkGroupPanel.Default.AutoHideDockType,
			};

			WorkInputPanelSettings = new PanelSettings {
				AllowContextMenu = Const.WidowConfig.WorkInputPanel.Default.AllowContextMenu,
				AllowClose = Const.WidowConfig.WorkInputPanel.Default.AllowClose,
				AllowDock = Const.WidowConfig.WorkInputPanel.Default.AllowDock,
				AllowDrag = Const.WidowConfig.WorkInputPanel.Default.AllowDrag,
				AllowFloat = Const.WidowConfig.WorkInputPanel.Default.AllowFloat,
				AllowHide = Const.WidowConfig.WorkInputPanel.Default.AllowHide,
				AllowMove = Const.WidowConfig.WorkInputPanel.Default.AllowMove,
				ShowCloseButton = Const.WidowConfig.WorkInputPanel.Default.ShowCloseButton,
				AutoHideDockType = Const.WidowConfig.WorkInputPanel.Default.AutoHideDockType,
			};

			SortItemGroupSettings = new PanelSettings {
				AllowContextMenu = Const.WidowConfig.SortItemGroup.Default.AllowContextMenu,
				AllowClose = Const.WidowConfig.SortItemGroup.Default.AllowClose,
				AllowDock = Const.WidowConfig.SortItemGroup.Default.AllowDock,
				AllowDrag = Const.WidowConfig.SortItemGroup.Default.AllowDrag,
				AllowFloat = Const.WidowConfig.SortItemGroup.Default.AllowFloat,
				AllowHide = Const.WidowConfig.SortItemGroup.Default.AllowHide,
				AllowMove = Const.WidowConfig.SortItemGroup.Default.AllowMove,
				ShowCloseButton = Const.WidowConfig.SortItemGroup.Default.ShowCloseButton,
				AutoHideDockType = Const.WidowConfig.SortItemGroup.Default.AutoHideDockType,
			};
			SortItemPanelSettings = new PanelSettings {
				AllowContextMenu = Const.WidowConfig.SortItemPanel.Default.AllowContextMenu,
				AllowClose = Const.WidowConfig.SortItemPanel.Default.AllowClose,
				AllowDock = Const.WidowConfig.SortItemPanel.Default.AllowDock,
				AllowDrag = Const.WidowConfig.SortItemPanel.Default.AllowDrag,
				AllowFloat = Const.WidowConfig.SortItemPanel.Default.AllowFloat,
				AllowHide = Const.WidowConfig.SortItemPanel.Default.AllowHide,
				AllowMove = Const.WidowConfig.SortItemPanel.Default.AllowMove,
				ShowCloseButton = Const.WidowConfig.SortItemPanel.Default.ShowCloseButton,
				AutoHideDockType = Const.WidowConfig.SortItemPanel.Default.AutoHideDockType,
			};
			DataPanelSettings = new PanelSettings {
				AllowContextMenu = Const.WidowConfig.DataPanel.Default.AllowContextMenu,
				AllowClose = Const.WidowConfig.DataPanel.Default.AllowClose,
				AllowDock = Const.WidowConfig.DataPanel.Default.AllowDock,
				AllowDrag = Const.WidowConfig.DataPanel.Default.AllowDrag,
				AllowFloat = Const.WidowConfig.DataPanel.Default.AllowFloat,
				AllowHide = Const.WidowConfig.DataPanel.Default.AllowHide,
				AllowMove = Const.WidowConfig.DataPanel.Default.AllowMove,
				ShowCloseButton = Const.WidowConfig.DataPanel.Default.ShowCloseButton,
				AutoHideDockType = Const.WidowConfig.DataPanel.Default.AutoHideDockType,
			};

			// Takes only window-level options and none of the per-panel flags.
			DockingWindowSettings = new DockingWindowSettings {
				AllowDocumentSelector = Const.WidowConfig.DockingWindow.Default.AllowDocumentSelector,
				ClosedPanelsBarVisibility = Const.WidowConfig.DockingWindow.Default.ClosedPanelsBarType,
				MDIMergeStyle = Const.WidowConfig.DockingWindow.Default.MDIMergeType,
				FloatingMode = Const.WidowConfig.DockingWindow.Default.FloatingType,
			};

			// A fresh pair of ribbon command objects is created for each MainViewModel. Setting
			// them through the properties also raises their notifications.
			FileCommand = new MainRibbonFileCmd();
			HomeCommand = new MainRibbonHomeCmd();
		}

		#region bject

		private MainRibbonFileCmd m_oFileCommand;

		/// <summary>
		/// Unlike the settings properties, this setter notifies even when the same instance is
		/// assigned again.
		/// </summary>
		public MainRibbonFileCmd FileCommand {
			get { return m_oFileCommand; }
			set {
				m_oFileCommand = value;
				NotifyPropertyChanged("FileCommand");
			}
		}

		private MainRibbonHomeCmd m_oHomeCommand;

		/// <summary>
		/// Same pattern as FileCommand: no equality check before notifying.
		/// </summary>
		public MainRibbonHomeCmd HomeCommand {
			get { return m_oHomeCommand; }
			set {
				m_oHomeCommand = value;
				NotifyPropertyChanged("HomeCommand");
			}
		}

		/// <summary>
		/// The order matters. UpdateAllCommandInvalid reads WorkWindowCommand, so calling it before
		/// the field is overwritten makes it act on the outgoing value, not the incoming one. For
		/// example, switching from a LayoutInputViewModel to any other object invalidates the
		/// layout model's commands first. Assigning the same LayoutInputViewModel again still
		/// invalidates it and still notifies, because there is no equality check.
		/// </summary>
		public object WorkWindowCommand {
			get { return m_oWorkCommand; }
			set {
				UpdateAllCommandInvalid();
				m_oWorkCommand = value;
				NotifyPropertyChanged("WorkWindowCommand");
			}
		}

		private PanelSettings m_oObjectBarPanelSettings;
		/// <summary>
		/// Every settings property follows this pattern. The field is replaced and
		/// NotifyPropertyChanged is raised only when the new value differs by !=, so reassigning
		/// the same instance raises nothing. Changes made inside the existing settings object are
		/// not reported by this setter.
		/// </summary>
		public PanelSettings ObjectBarPanelSettings {
			get { return m_oObjectBarPanelSettings; }
			set {
				if(m_oObjectBarPanelSettings != value) {
					m_oObjectBarPanelSettings = value;
					NotifyPropertyChanged("ObjectBarPanelSettings");
				}
			}
		}

		private DocumentGroupSettings m_oWorkGroupPanelSettings;
		public DocumentGroupSettings WorkGroupPanelSettings {
			get { return m_oWorkGroupPanelSettings; }
			set {
				if(m_oWorkGroupPanelSettings != value) {
					m_oWorkGroupPanelSettings = value;
					NotifyPropertyChanged("WorkGroupPanelSettings");
				}
			}
		}

		private PanelSettings m_oWorkInputPanelSettings;
		public PanelSettings WorkInputPanelSettings {
			get { return m_oWorkInputPanelSettings; }
			set {
				if(m_oWorkInputPanelSettings != value) {
					m_oWorkInputPanelSettings = value;
					NotifyPropertyChanged("WorkInputPanelSettings");
				}
			}
		}

		private PanelSettings m_oSortItemGroupSettings;
		public PanelSettings SortItemGroupSettings {
			get { return m_oSortItemGroupSettings; }
			set {
				if(m_oSortItemGroupSettings != value) {
					m_oSortItemGroupSettings = value;
					NotifyPropertyChanged("SortItemGroupSettings");
				}
			}
		}

		private PanelSettings m_oSortItemPanelSettings;
		public PanelSettings SortItemPanelSettings {
			get { return m_oSortItemPanelSettings; }
			set {
				if(m_oSortItemPanelSettings != value) {
					m_oSortItemPanelSettings = value;
					NotifyPropertyChanged("SortItemPanelSettings");
				}
			}
		}

		private PanelSettings m_oDataPanelSettings;
		public PanelSettings DataPanelSettings {
			get { return m_oDataPanelSettings; }
			set {
				if(m_oDataPanelSettings != value) {
					m_oDataPanelSettings = value;
					NotifyPropertyChanged("DataPanelSettings");
				}
			}
		}

		private DockingWindowSettings m_oDockingWindowSettings;
		public DockingWindowSettings DockingWindowSettings {
			get { return m_oDockingWindowSettings; }
			set {
				if(m_oDockingWindowSettings != value) {
					m_oDockingWindowSettings = value;
					NotifyPropertyChanged("DockingWindowSettings");
				}
			}
		}
		#endregion

		/// <summary>
		/// Called only from the WorkWindowCommand setter, before the new value is stored. It does
		/// nothing when the current command is null or of any other type, because the is test is
		/// false in both cases.
		/// </summary>
		private void UpdateAllCommandInvalid() {
			if(WorkWindowCommand is LayoutInputViewModel) {
				(WorkWindowCommand as LayoutInputViewModel).AllCommandCanInvalid();
			}
		}

	}
}
