/*
 * Main-window view model that builds the docking layout settings and the ribbon command objects
 * and exposes them as properties that raise change notices. The constructor fills nine
 * PanelSettings and one DockingWindowSettings from the nested Const defaults through the property
 * setters, then creates the four ribbon command objects. The settings setters notify only when the
 * new value differs by !=, while the command and preset-data setters notify on every assignment.
 * SetCommandBindings copies the stored routed command bindings onto a Main window. The key
 * guidance view model reads FileCommand and HomeCommand through Manager.Window.MainViewModel to
 * find its function-key commands.
 */
using DevExpress.Xpf.Docking;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
    public class MainViewModel : MainCmdBase
    {
        #region メンバ変数...
        //--------------------------
        private object m_oPresetDataViewModel;

        //ribbon
        private MainRibbonFileCmd m_oFileCommand;
        /// <summary>
        /// Each ribbon command field gets an instance in the constructor and can be replaced later
        /// through its public property.
        /// </summary>
        private MainRibbonHomeCmd m_oHomeCommand;
        private MainRibbonEditCmd m_oEditCommand;
        private MainRibbonViewCmd m_oViewCommand;
        /// <summary>
        /// Bindings that SetCommandBindings copies onto the main window; while this field is null,
        /// that method adds nothing.
        /// </summary>
        private CommandBindingCollection m_oRoutedCommandBindings;

        //PanelSettings
        private PanelSettings m_oPresetDataViewPanelSettings;
        private PanelSettings m_oDateViewPanelSettings;
        private PanelSettings m_oPreviewViewPanelSettings;
        private PanelSettings m_oListViewGroupSettings;
        private PanelSettings m_oLayoutListViewPanelSettings;
        private PanelSettings m_oSortListViewPanelSettings;
        private PanelSettings m_oLogViewPanelSettings;
        private PanelSettings m_oErrorViewPanelSettings;
        private PanelSettings m_oNumericKeyViewPanelSettings;
        /// <summary>
        /// Window-wide docking options, kept apart from the per-panel PanelSettings fields above.
        /// </summary>
        private DockingWindowSettings m_oDockingWindowSettings;
        #endregion ..メンバ変数

        #region コンストラクタ...
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MainViewModel()
        {
            #region PanelSettingsの設定...
            // Each block copies the eight Allow/Show flags of one Const.WidowConfig panel class.
            // Assigning through the setter rather than the field also raises PropertyChanged. A
            // flag added to a Const class has no effect until it is copied here as well.
            PresetDataViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.PresetDataViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.PresetDataViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.PresetDataViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.PresetDataViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.PresetDataViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.PresetDataViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.PresetDataViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.PresetDataViewPanel.Default.ShowCloseButton,
            };
            DateViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.DateViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.DateViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.DateViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.DateViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.DateViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.DateViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.DateViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.DateViewPanel.Default.ShowCloseButton,
            };
            NumericKeyViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.NumericKeyViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.NumericKeyViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.NumericKeyViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.NumericKeyViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.NumericKeyViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.NumericKeyViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.NumericKeyViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.NumericKeyViewPanel.Default.ShowCloseButton,
            };
            PreviewViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.PreviewViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.PreviewViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.PreviewViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.PreviewViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.PreviewViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.PreviewViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.PreviewViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.PreviewViewPanel.Default.ShowCloseButton,
            };
            // ListViewGroup and PresetDataViewPanel are the only two panels whose defaults forbid
            // dragging.
            ListViewGroupSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.ListViewGroup.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.ListViewGroup.Default.AllowClose,
                AllowDock = Const.WidowConfig.ListViewGroup.Default.AllowDock,
                AllowDrag = Const.WidowConfig.ListViewGroup.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.ListViewGroup.Default.AllowFloat,
                AllowHide = Const.WidowConfig.ListViewGroup.Default.AllowHide,
                AllowMove = Const.WidowConfig.ListViewGroup.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.ListViewGroup.Default.ShowCloseButton,
            };
            LayoutListViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.LayoutListViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.LayoutListViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.LayoutListViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.LayoutListViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.LayoutListViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.LayoutListViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.LayoutListViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.LayoutListViewPanel.Default.ShowCloseButton,
            };
            SortListViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.SortListViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.SortListViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.SortListViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.SortListViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.SortListViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.SortListViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.SortListViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.SortListViewPanel.Default.ShowCloseButton,
            };
            LogViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.LogViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.LogViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.LogViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.LogViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.LogViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.LogViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.LogViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.LogViewPanel.Default.ShowCloseButton,
            };
            ErrorViewPanelSettings = new PanelSettings()
            {
                AllowContextMenu = Const.WidowConfig.ErrorViewPanel.Default.AllowContextMenu,
                AllowClose = Const.WidowConfig.ErrorViewPanel.Default.AllowClose,
                AllowDock = Const.WidowConfig.ErrorViewPanel.Default.AllowDock,
                AllowDrag = Const.WidowConfig.ErrorViewPanel.Default.AllowDrag,
                AllowFloat = Const.WidowConfig.ErrorViewPanel.Default.AllowFloat,
                AllowHide = Const.WidowConfig.ErrorViewPanel.Default.AllowHide,
                AllowMove = Const.WidowConfig.ErrorViewPanel.Default.AllowMove,
                ShowCloseButton = Const.WidowConfig.ErrorViewPanel.Default.ShowCloseButton,
            };
            // The Const names differ from the property names they feed: ClosedPanelsBarType sets
            // ClosedPanelsBarVisibility, MDIMergeType sets MDIMergeStyle and FloatingType sets
            // FloatingMode.
            DockingWindowSettings = new DockingWindowSettings()
            {
                AllowDocumentSelector = Const.WidowConfig.DockingWindow.Default.AllowDocumentSelector,
                ClosedPanelsBarVisibility = Const.WidowConfig.DockingWindow.Default.ClosedPanelsBarType,
                MDIMergeStyle = Const.WidowConfig.DockingWindow.Default.MDIMergeType,
                FloatingMode = Const.WidowConfig.DockingWindow.Default.FloatingType,
            };
            #endregion ..PanelSettingsの設定

            #region コマンドクラスのインスタンス生成...
            // All four command objects exist once the constructor returns. Setting one of them to
            // null later makes the key guidance lookups that read it return null.
            FileCommand = new MainRibbonFileCmd();
            HomeCommand = new MainRibbonHomeCmd();
            EditCommand = new MainRibbonEditCmd();
            ViewCommand = new MainRibbonViewCmd();
            #endregion ..コマンドクラスのインスタンス生成
        }
        #endregion ..コンストラクタ

        //Ribbon
        public MainRibbonFileCmd FileCommand
        {
            get
            {
                return m_oFileCommand;
            }
            // Unlike the settings properties, this setter notifies even when the same instance is
            // assigned again; the Home, Edit and View command setters behave the same way.
            set
            {
                m_oFileCommand = value;
                NotifyPropertyChanged("FileCommand");
            }
        }

        public MainRibbonHomeCmd HomeCommand
        {
            get
            {
                return m_oHomeCommand;
            }
            set
            {
                m_oHomeCommand = value;
                NotifyPropertyChanged("HomeCommand");
            }
        }

        public MainRibbonEditCmd EditCommand
        {
            get
            {
                return m_oEditCommand;
            }
            set
            {
                m_oEditCommand = value;
                NotifyPropertyChanged("EditCommand");
            }
        }

        public MainRibbonViewCmd ViewCommand
        {
            get
            {
                return m_oViewCommand;
            }
            set
            {
                m_oViewCommand = value;
                NotifyPropertyChanged("ViewCommand");
            }
        }

        /// <summary>
        /// プリセットデータビューモデル
        /// </summary>
        public object PresetDataViewModel
        {
            // Typed as object, so bindings find its members at run time. The setter notifies on
            // every assignment, including null.
            get
            {
                return m_oPresetDataViewModel;
            }
            set
            {
                m_oPresetDataViewModel = value;
                NotifyPropertyChanged("PresetDataViewModel");
            }
        }

        public PanelSettings PresetDataViewPanelSettings
        {
            get
            {
                return m_oPresetDataViewPanelSettings;
            }
            set
            {
                // When the same value is assigned again, the != check skips both the store and the
                // notice; every PanelSettings and DockingWindowSettings setter below follows this
                // pattern.
                if (m_oPresetDataViewPanelSettings != value)
                {
                    m_oPresetDataViewPanelSettings = value;

                    NotifyPropertyChanged("PresetDataViewPanelSettings");
                }
            }
        }

        public PanelSettings DateViewPanelSettings
        {
            get
            {
                return m_oDateViewPanelSettings;
            }
            set
            {
                if (m_oDateViewPanelSettings != value)
                {
                    m_oDateViewPanelSettings = value;

                    NotifyPropertyChanged("DateViewPanelSettings");
                }
            }
        }

        public PanelSettings NumericKeyViewPanelSettings
        {
            get
            {
                return m_oNumericKeyViewPanelSettings;
            }
            set
            {
                if (m_oNumericKeyViewPanelSettings != value)
                {
                    m_oNumericKeyViewPanelSettings = value;

                    NotifyPropertyChanged("NumericKeyViewPanelSettings");
                }
            }
        }

        public PanelSettings PreviewViewPanelSettings
        {
            get
            {
                return m_oPreviewViewPanelSettings;
            }
            set
            {
                if (m_oPreviewViewPanelSettings != value)
                {
                    m_oPreviewViewPanelSettings = value;

                    NotifyPropertyChanged("PreviewViewPanelSettings");
                }
            }
        }

        public PanelSettings ListViewGroupSettings
        {
            get
            {
                return m_oListViewGroupSettings;
            }
            set
            {
                if (m_oListViewGroupSettings != value)
                {
                    m_oListViewGroupSettings = value;

                    NotifyPropertyChanged("ListViewGroupSettings");
                }
            }
        }

        public PanelSettings LayoutListViewPanelSettings
        {
            get
            {
                return m_oLayoutListViewPanelSettings;
            }
            set
            {
                if (m_oLayoutListViewPanelSettings != value)
                {
                    m_oLayoutListViewPanelSettings = value;

                    NotifyPropertyChanged("LayoutListViewPanelSettings");
                }
            }
        }
        
        public PanelSettings SortListViewPanelSettings
        {
            get
            {
                return m_oSortListViewPanelSettings;
            }
            set
            {
                if (m_oSortListViewPanelSettings != value)
                {
                    m_oSortListViewPanelSettings = value;

                    NotifyPropertyChanged("SortListViewPanelSettings");
                }
            }
        }

        public PanelSettings LogViewPanelSettings
        {
            get
            {
                return m_oLogViewPanelSettings;
            }
            set
            {
                if (m_oLogViewPanelSettings != value)
                {
                    m_oLogViewPanelSettings = value;

                    NotifyPropertyChanged("LogViewPanelSettings");
                }
            }
        }

        public PanelSettings ErrorViewPanelSettings
        {
            get
            {
                return m_oErrorViewPanelSettings;
            }
            set
            {
                if (m_oErrorViewPanelSettings != value)
                {
                    m_oErrorViewPanelSettings = value;

                    NotifyPropertyChanged("ErrorViewPanelSettings");
                }
            }
        }

        public DockingWindowSettings DockingWindowSettings
        {
            get
            {
                return m_oDockingWindowSettings;
            }
            set
            {
                if (m_oDockingWindowSettings != value)
                {
                    m_oDockingWindowSettings = value;

                    NotifyPropertyChanged("DockingWindowSettings");
                }
            }
        }

        /// <summary>
        /// コマンドバインディングを設定する。
        /// </summary>
        /// <param name="oMain">メイン画面</param>
        public void SetCommandBindings(Main oMain)
        {
            // A null window or a null stored collection ends the call without touching
            // oMain.CommandBindings.
            if (oMain is null || m_oRoutedCommandBindings is null)
            {
                return;
            }

            // Bindings are added in collection order after whatever oMain already holds; nothing
            // is removed first.
            foreach (System.Windows.Input.CommandBinding oCommandBinding in m_oRoutedCommandBindings)
            {
                // Null entries are skipped rather than added.
                if (oCommandBinding is null)
                {
                    continue;
                }

                oMain.CommandBindings.Add(oCommandBinding);
            }
        }

		#region 定数クラス...
		/// <summary>
		/// 定数クラス
		/// </summary>
		public static class Const
		{
			/// <summary>
			/// The nine panel classes each hold a Default class with the same eight bool flags and
			/// an AutoHideDockType; DockingWindow holds the window-wide options. In every panel,
			/// AllowContextMenu is false and AllowClose and AllowDock are true. The panels differ
			/// only in drag, float, hide, move, close button and auto-hide side.
			/// </summary>
			public static class WidowConfig
			{
				#region 編集ビュー表示パネルの設定
				/// <summary>
				/// 編集ビュー表示パネルの設定
				/// </summary>
				public static class DateViewPanel
				{
					/// <summary>
					/// Same profile as NumericKeyViewPanel and PreviewViewPanel: everything except
					/// the context menu is allowed, and auto-hide goes to the right edge.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = true;
						public const bool AllowHide = true;
						public const bool AllowMove = true;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Right;
					}
				}
				#endregion 編集ビュー表示パネルの設定

				#region 一連の設定
				public static class DockingWindow
				{
					public static class Default
					{
						/// <summary>
						/// Never hides the bar that would list closed panels.
						/// </summary>
						public const DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility ClosedPanelsBarType = DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility.Never;
						public const bool AllowDocumentSelector = false;
						/// <summary>
						/// Never keeps bars from child windows from merging into the main window's
						/// bars.
						/// </summary>
						public const DevExpress.Xpf.Bars.MDIMergeStyle MDIMergeType = DevExpress.Xpf.Bars.MDIMergeStyle.Never;
						/// <summary>
						/// Floating panels are shown in their own windows.
						/// </summary>
						public const DevExpress.Xpf.Docking.FloatingMode FloatingType = DevExpress.Xpf.Docking.FloatingMode.Window;
					}
				}
				#endregion 一連の設定

				#region エラー情報ビュー表示パネルの設定
				/// <summary>
				/// パネルの設定クラス
				/// </summary>
				public static class ErrorViewPanel
				{
					/// <summary>
					/// Error, layout list, log and sort list panels share one profile: dragging is
					/// allowed but floating and moving are not, and auto-hide goes to the bottom
					/// edge.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = false;
						public const bool AllowHide = true;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
					}
				}
				#endregion エラー情報ビュー表示パネルの設定

				#region レイアウトリストビュー表示パネルの設定
				/// <summary>
				/// レイアウトリスト表示ビューパネルの設定クラス
				/// </summary>
				public static class LayoutListViewPanel
				{
					/// <summary>
					/// Same flags and auto-hide side as ErrorViewPanel.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = false;
						public const bool AllowHide = true;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
					}
				}
				#endregion レイアウトリストビュー表示パネルの設定

				#region リストビューグループ設定
				/// <summary>
				/// リスト表示ビューパネルの設定クラス
				/// </summary>
				public static class ListViewGroup
				{
					/// <summary>
					/// Like the bottom-docked panels, but dragging is also off.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = false;
						public const bool AllowFloat = false;
						public const bool AllowHide = true;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
					}
				}
				#endregion リストビューグループ設定

				#region ログ情報ビュー表示パネルの設定
				/// <summary>
				/// ログ情報ビューパネルの設定クラス
				/// </summary>
				public static class LogViewPanel
				{
					/// <summary>
					/// Same flags and auto-hide side as ErrorViewPanel.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = false;
						public const bool AllowHide = true;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
					}
				}
				#endregion ログ情報ビュー表示パネルの設定

				#region ナンバーキービュー表示パネルの設定
				public static class NumericKeyViewPanel
				{
					/// <summary>
					/// Matches DateViewPanel and PreviewViewPanel flag for flag.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = true;
						public const bool AllowHide = true;
						public const bool AllowMove = true;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Right;
					}
				}
				#endregion ナンバーキービュー表示パネルの設定

				#region プリセットデータビューパネルの設定
				/// <summary>
				/// プリセットデータビューパネルの設定クラス
				/// </summary>
				public static class PresetDataViewPanel
				{
					/// <summary>
					/// The most restricted panel: it cannot be dragged, floated, hidden or moved.
					/// AllowClose stays true while ShowCloseButton is false. It is the only panel
					/// whose auto-hide side is the left edge.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = false;
						public const bool AllowFloat = false;
						public const bool AllowHide = false;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = false;
						public const AutoHideType AutoHideDockType = AutoHideType.Left;
					}
				}
				#endregion プリセットデータビューパネルの設定

				#region プレビュービュー表示パネルの設定
				/// <summary>
				/// プレビュービュー表示パネルの設定クラス
				/// </summary>
				public static class PreviewViewPanel
				{
					/// <summary>
					/// Same profile as DateViewPanel.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = true;
						public const bool AllowHide = true;
						public const bool AllowMove = true;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Right;
					}
				}
				#endregion プレビュービュー表示パネルの設定

				#region ソートリストビュー表示パネルの設定
				/// <summary>
				/// ソートリストビュー表示パネルの設定クラス
				/// </summary>
				public static class SortListViewPanel	
				{
					/// <summary>
					/// Same profile as ErrorViewPanel, LayoutListViewPanel and LogViewPanel.
					/// </summary>
					public static class Default
					{
						public const bool AllowContextMenu = false;
						public const bool AllowClose = true;
						public const bool AllowDock = true;
						public const bool AllowDrag = true;
						public const bool AllowFloat = false;
						public const bool AllowHide = true;
						public const bool AllowMove = false;
						public const bool ShowCloseButton = true;
						public const AutoHideType AutoHideDockType = AutoHideType.Bottom;
					}
				}
				#endregion ソートリストビュー表示パネルの設定
			}
		}
		#endregion 定数クラス
	}
}
