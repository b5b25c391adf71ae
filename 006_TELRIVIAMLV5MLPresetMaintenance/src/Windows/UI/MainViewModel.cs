/*
 * Serves as the main window's data context. It owns the four ribbon command groups, an
 * object-typed slot for the preset data view model, and the layout settings for five docking
 * panels and the docking window. The constructor fills every settings property from the nested
 * Const defaults and then creates the command groups, so all of them are non-null once
 * construction ends. Each setter raises a change notification, but the settings setters do so only
 * when a different instance is assigned. SetCommandBindings copies routed command bindings onto
 * the main window and adds nothing when the window or the collection is null.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    /// <summary>
    /// メインウィンドウ ビューモデル。
    /// </summary>
    public
    class MainViewModel : MainCmdBase
    {
        #region データメンバ

        /// <summary>
        /// Because this is typed as object, this class reads nothing from it; it only stores the
        /// value and announces changes.
        /// </summary>
        private object                          m_oPresetDataViewModel;

        // Command
        private MainRibbonFileCmd               m_oFileCommand;
        /// <summary>
        /// These are the ribbon command groups, created once in the constructor and replaceable
        /// through setters that notify. The key guidance view model looks up its help, exit, print
        /// and preview commands on the File, Home and Edit groups at each lookup.
        /// </summary>
        private MainRibbonHomeCmd               m_oHomeCommand;
        private MainRibbonEditCmd               m_oEditCommand;
        private MainRibbonViewCmd               m_oViewCommand;
        /// <summary>
        /// Holds the routed command bindings that SetCommandBindings copies onto the main window;
        /// while this is null, that method adds nothing.
        /// </summary>
        private CommandBindingCollection        m_oRoutedCommandBindings;   // ルーティング処理で使用するコマンドバインディングのコレクション

        // ウィンドウ設定
        private PanelSettings                   m_oPresetDataViewPanelSettings;
        /// <summary>
        /// Each docking panel has its own settings instance, built from its own Const.WidowConfig
        /// defaults, so the panels differ in whether the user may drag, float, hide, move or close
        /// them.
        /// </summary>
        private PanelSettings                   m_oPreviewViewPanelSettings;
        private PanelSettings                   m_oListViewGroupSettings;
        private PanelSettings                   m_oLayoutListViewPanelSettings;
        private PanelSettings                   m_oSortListViewPanelSettings;
        /// <summary>
        /// These settings belong to the docking window host as a whole rather than to a single
        /// panel.
        /// </summary>
        private DockingWindowSettings           m_oDockingWindowSettings;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public
        MainViewModel()
        {
            // デフォルト設定
            PresetDataViewPanelSettings  = new PanelSettings(){AllowContextMenu = Const.WidowConfig.PresetDataViewPanel.Default.AllowContextMenu,                    AllowClose = Const.WidowConfig.PresetDataViewPanel.Default.AllowClose,                    AllowDock = Const.WidowConfig.PresetDataViewPanel.Default.AllowDock,                    AllowDrag = Const.WidowConfig.PresetDataViewPanel.Default.AllowDrag,                    AllowFloat = Const.WidowConfig.PresetDataViewPanel.Default.AllowFloat,                    AllowHide = Const.WidowConfig.PresetDataViewPanel.Default.AllowHide,                    AllowMove = Const.WidowConfig.PresetDataViewPanel.Default.AllowMove,                    ShowCloseButton = Const.WidowConfig.PresetDataViewPanel.Default.ShowCloseButton};
            // The preset data panel built just above is the most restricted: it forbids dragging,
            // floating, hiding and moving and hides its close button, but still allows close and
            // dock. The preview panel built here is the least restricted, allowing every flag
            // except the context menu and showing its close button.
            PreviewViewPanelSettings     = new PanelSettings(){AllowContextMenu = Const.WidowConfig.PreviewViewPanel.Default.AllowContextMenu,                       AllowClose = Const.WidowConfig.PreviewViewPanel.Default.AllowClose,                       AllowDock = Const.WidowConfig.PreviewViewPanel.Default.AllowDock,                       AllowDrag = Const.WidowConfig.PreviewViewPanel.Default.AllowDrag,                       AllowFloat = Const.WidowConfig.PreviewViewPanel.Default.AllowFloat,                       AllowHide = Const.WidowConfig.PreviewViewPanel.Default.AllowHide,                       AllowMove = Const.WidowConfig.PreviewViewPanel.Default.AllowMove,                       ShowCloseButton = Const.WidowConfig.PreviewViewPanel.Default.ShowCloseButton};
            // The list view group panel allows close, dock and hide but not drag, float or move,
            // and it shows its close button.
            ListViewGroupSettings        = new PanelSettings(){AllowContextMenu = Const.WidowConfig.ListViewGroup.Default.AllowContextMenu,                         AllowClose = Const.WidowConfig.ListViewGroup.Default.AllowClose,                         AllowDock = Const.WidowConfig.ListViewGroup.Default.AllowDock,                         AllowDrag = Const.WidowConfig.ListViewGroup.Default.AllowDrag,                         AllowFloat = Const.WidowConfig.ListViewGroup.Default.AllowFloat,                         AllowHide = Const.WidowConfig.ListViewGroup.Default.AllowHide,                         AllowMove = Const.WidowConfig.ListViewGroup.Default.AllowMove,                         ShowCloseButton = Const.WidowConfig.ListViewGroup.Default.ShowCloseButton};
            // Only this panel and the sort list panel set ShowPinButton, and both defaults turn it
            // off. This panel allows dragging but not floating or moving.
            LayoutListViewPanelSettings  = new PanelSettings(){AllowContextMenu = Const.WidowConfig.LayoutListViewPanel.Default.AllowContextMenu,          AllowClose = Const.WidowConfig.LayoutListViewPanel.Default.AllowClose,          AllowDock = Const.WidowConfig.LayoutListViewPanel.Default.AllowDock,          AllowDrag = Const.WidowConfig.LayoutListViewPanel.Default.AllowDrag,          AllowFloat = Const.WidowConfig.LayoutListViewPanel.Default.AllowFloat,          AllowHide = Const.WidowConfig.LayoutListViewPanel.Default.AllowHide,          AllowMove = Const.WidowConfig.LayoutListViewPanel.Default.AllowMove,          ShowCloseButton = Const.WidowConfig.LayoutListViewPanel.Default.ShowCloseButton, ShowPinButton = Const.WidowConfig.LayoutListViewPanel.Default.ShowPinButton};
            // The sort list panel uses the same flag values as the layout list panel, including
            // the pin button turned off.
            SortListViewPanelSettings    = new PanelSettings(){AllowContextMenu = Const.WidowConfig.SortListViewPanel.Default.AllowContextMenu,            AllowClose = Const.WidowConfig.SortListViewPanel.Default.AllowClose,            AllowDock = Const.WidowConfig.SortListViewPanel.Default.AllowDock,            AllowDrag = Const.WidowConfig.SortListViewPanel.Default.AllowDrag,            AllowFloat = Const.WidowConfig.SortListViewPanel.Default.AllowFloat,            AllowHide = Const.WidowConfig.SortListViewPanel.Default.AllowHide,            AllowMove = Const.WidowConfig.SortListViewPanel.Default.AllowMove,            ShowCloseButton = Const.WidowConfig.SortListViewPanel.Default.ShowCloseButton,            ShowPinButton = Const.WidowConfig.SortListViewPanel.Default.ShowPinButton};
            // The docking host defaults to a closed panels bar that is never shown, no document
            // selector, an MDI merge style of Never, and floating panels opened as separate
            // windows. All of these values are DevExpress docking and bars types.
            DockingWindowSettings        = new DockingWindowSettings(){AllowDocumentSelector  = Const.WidowConfig.DockingWindow.Default.AllowDocumentSelector, ClosedPanelsBarVisibility = Const.WidowConfig.DockingWindow.Default.ClosedPanelsBarType, MDIMergeStyle         = Const.WidowConfig.DockingWindow.Default.MDIMergeType,      FloatingMode           = Const.WidowConfig.DockingWindow.Default.FloatingType};

            /*
             * リボンのコマンド設定
             */
            FileCommand = new MainRibbonFileCmd();
            // The command groups are created after the settings. Each assignment goes through its
            // property setter, so each one also raises a change notification during construction.
            HomeCommand = new MainRibbonHomeCmd();
            EditCommand = new MainRibbonEditCmd();
            ViewCommand = new MainRibbonViewCmd();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// リボン：ファイルタブのコマンド
        /// </summary>
        public
        MainRibbonFileCmd           FileCommand
        {
            get
            {
                return (m_oFileCommand);
            }
            set
            {
                // Unlike the settings properties below, the command group setters store and notify
                // even when the same instance is assigned again.
                m_oFileCommand = value;
                // The lambda refers to the property itself rather than to a string name, so
                // renaming the property cannot leave the notification pointing at an old name.
                NotifyPropertyChanged(() =>  FileCommand);
            }
        }

        /// <summary>
        /// リボン：ホームタブのコマンド
        /// </summary>
        public
        MainRibbonHomeCmd           HomeCommand
        {
            get
            {
                return (m_oHomeCommand);
            }
            set
            {
                // Replacing HomeCommand changes what key guidance returns for the dump, test,
                // printer selection and print adjustment keys, because that lookup reads this
                // property on every call.
                m_oHomeCommand = value;
                NotifyPropertyChanged(() =>  HomeCommand);
            }
        }

        /// <summary>
        /// リボン：編集タブのコマンド
        /// </summary>
        public
        MainRibbonEditCmd           EditCommand
        {
            get
            {
                return (m_oEditCommand);
            }
            set
            {
                // EditCommand is the only source of the preview command that key guidance hands
                // out.
                m_oEditCommand = value;
                NotifyPropertyChanged(() =>  EditCommand);
            }
        }

        /// <summary>
        /// リボン：表示タブのコマンド
        /// </summary>
        public
        MainRibbonViewCmd           ViewCommand
        {
            get
            {
                return (m_oViewCommand);
            }
            set
            {
                // No key guidance operation resolves to a command in ViewCommand.
                m_oViewCommand = value;
                NotifyPropertyChanged(() =>  ViewCommand);
            }
        }

        /// <summary>
        /// プリセットデータのビューモデル
        /// </summary>
        public
        object                      PresetDataViewModel
        {
            get
            {
                return (m_oPresetDataViewModel);
            }
            set
            {
                // Any object is stored without checks, null included, and a notification is raised
                // on every assignment.
                m_oPresetDataViewModel = value;
                NotifyPropertyChanged(() =>  PresetDataViewModel);
            }
        }

        /// <summary>
        /// プリセットデータビューパネル設定
        /// </summary>
        public
        PanelSettings               PresetDataViewPanelSettings
        {
            get
            {
                return (m_oPresetDataViewPanelSettings);
            }
            set
            {
                // This is a reference comparison, not a value comparison. Assigning a new
                // PanelSettings with identical flags still notifies, reassigning the same instance
                // does not, and changing a flag on the existing instance raises nothing from this
                // property.
                if (!ReferenceEquals(m_oPresetDataViewPanelSettings, value))
                {
                    m_oPresetDataViewPanelSettings = value;
                    NotifyPropertyChanged(() =>  PresetDataViewPanelSettings);
                }
            }
        }

        /// <summary>
        /// プレビュービューパネル設定
        /// </summary>
        public
        PanelSettings               PreviewViewPanelSettings
        {
            get
            {
                return (m_oPreviewViewPanelSettings);
            }
            set
            {
                // The same reference rule applies as for PresetDataViewPanelSettings: only a
                // different instance notifies.
                if (!ReferenceEquals(m_oPreviewViewPanelSettings, value))
                {
                    m_oPreviewViewPanelSettings = value;
                    NotifyPropertyChanged(() =>  PreviewViewPanelSettings);
                }
            }
        }

        /// <summary>
        /// リストビューグループパネル設定
        /// </summary>
        public
        PanelSettings               ListViewGroupSettings
        {
            get
            {
                return (m_oListViewGroupSettings);
            }
            set
            {
                // The same reference rule applies here: only a different instance notifies.
                if (!ReferenceEquals(m_oListViewGroupSettings, value))
                {
                    m_oListViewGroupSettings = value;
                    NotifyPropertyChanged(() =>  ListViewGroupSettings);
                }
            }
        }

        /// <summary>
        /// 配置リストビューパネル設定
        /// </summary>
        public
        PanelSettings               LayoutListViewPanelSettings
        {
            get
            {
                return (m_oLayoutListViewPanelSettings);
            }
            set
            {
                // The same reference rule applies, so a flag changed in place on the layout list
                // settings raises nothing here.
                if (!ReferenceEquals(m_oLayoutListViewPanelSettings, value))
                {
                    m_oLayoutListViewPanelSettings = value;
                    NotifyPropertyChanged(() =>  LayoutListViewPanelSettings);
                }
            }
        }

        /// <summary>
        /// 並び順リストビューパネル設定
        /// </summary>
        public
        PanelSettings               SortListViewPanelSettings
        {
            get
            {
                return (m_oSortListViewPanelSettings);
            }
            set
            {
                // The same reference rule applies, so a flag changed in place on the sort list
                // settings raises nothing here.
                if (!ReferenceEquals(m_oSortListViewPanelSettings, value))
                {
                    m_oSortListViewPanelSettings = value;
                    NotifyPropertyChanged(() =>  SortListViewPanelSettings);
                }
            }
        }

        /// <summary>
        /// DockingWindow設定
        /// </summary>
        public 
        DockingWindowSettings       DockingWindowSettings 
        { 
            get
            {
                return (m_oDockingWindowSettings);
            }
            set
            {
                // The same reference rule applies to the docking host settings. To get a
                // notification from this property, assign a new instance rather than editing the
                // flags of the current one.
                if (!ReferenceEquals(m_oDockingWindowSettings, value))
                {
                    m_oDockingWindowSettings = value;
                    NotifyPropertyChanged(() =>  DockingWindowSettings);
                }
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// CommandBindingsにルーティング処理で使用するコマンドバインディングコレクションを設定します
        /// </summary>
        /// <param name="oMain">CommandBindingsにコマンドバインディングコレクションを設定するメインウィンドウクラス</param>
        public
        void                        SetCommandBindings(Main oMain)
        {
            // Both the window and the stored collection must be non-null; otherwise the method
            // returns without adding anything.
            if (oMain != null && m_oRoutedCommandBindings != null)
            {
                // Bindings are added in collection order and null entries are skipped. Nothing
                // here checks what the window already holds, so calling this twice adds the
                // bindings twice.
                foreach(CommandBinding o in m_oRoutedCommandBindings)
                {
                    if (o != null)
                    {
                        // The same CommandBinding instances are added, not copies, so this view
                        // model and the window share them.
                        oMain.CommandBindings.Add(o);
                    }
                }
            }
        }

        #endregion

        #region Windows画面設定

        /// <summary>
        /// 定数定義
        /// </summary>
        public
        static class Const
        {
            /// <summary>
            /// Windows画面設定定義
            /// </summary>
            public
            static class WidowConfig
            {
                /// <summary>
                /// Dockingウィンドウ設定定義
                /// </summary>
                public
                static class DockingWindow
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // ClosedPanelsBarVisibility
                        public
                        const           DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility   ClosedPanelsBarType         = DevExpress.Xpf.Docking.Base.ClosedPanelsBarVisibility.Never;
                        // AllowDocumentSelector
                        public
                        const           bool                                                    AllowDocumentSelector       = false;
                        // MDIMergeStyle
                        public 
                        const           DevExpress.Xpf.Bars.MDIMergeStyle                       MDIMergeType                = DevExpress.Xpf.Bars.MDIMergeStyle.Never;
                        // FloatingType
                        public
                        const           DevExpress.Xpf.Docking.FloatingMode                     FloatingType                = DevExpress.Xpf.Docking.FloatingMode.Window;
                    }
                }

                /// <summary>
                /// リストビュー：配置パネル設定定義
                /// </summary>
                public
                static class LayoutListViewPanel
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // AllowContextMenu
                        public
                        const           bool                                                    AllowContextMenu            = false;
                        // AllowClose
                        public
                        const           bool                                                    AllowClose                  = true;
                        // AllowDock
                        public
                        const           bool                                                    AllowDock                   = true;
                        // AllowDrag
                        public
                        const           bool                                                    AllowDrag                   = true;
                        // AllowFloat
                        public
                        const           bool                                                    AllowFloat                  = false;
                        // AllowHide
                        public
                        const           bool                                                    AllowHide                   = true;
                        // AllowMove
                        public
                        const           bool                                                    AllowMove                   = false;
                        // ShowCloseButton
                        public
                        const           bool                                                    ShowCloseButton             = true;
                        // ShowPinButton
                        public
                        const           bool                                                    ShowPinButton               = false;
                        // AutoHideType
                        public
                        const           DevExpress.Xpf.Docking.AutoHideType                     AutoHideDockType            = DevExpress.Xpf.Docking.AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// リストビュー：グループパネル設定定義
                /// </summary>
                public
                static class ListViewGroup
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // AllowContextMenu
                        public
                        const           bool                                                    AllowContextMenu            = false;
                        // AllowClose
                        public
                        const           bool                                                    AllowClose                  = true;
                        // AllowDock
                        public
                        const           bool                                                    AllowDock                   = true;
                        // AllowDrag
                        public
                        const           bool                                                    AllowDrag                   = false;
                        // AllowFloat
                        public
                        const           bool                                                    AllowFloat                  = false;
                        // AllowHide
                        public
                        const           bool                                                    AllowHide                   = true;
                        // AllowMove
                        public
                        const           bool                                                    AllowMove                   = false;
                        // ShowCloseButton
                        public
                        const           bool                                                    ShowCloseButton             = true;
                        // AutoHideType
                        public
                        const           DevExpress.Xpf.Docking.AutoHideType                     AutoHideDockType            = DevExpress.Xpf.Docking.AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// リストビュー：並び順パネル設定定義
                /// </summary>
                public
                static class SortListViewPanel
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // AllowContextMenu
                        public
                        const           bool                                                    AllowContextMenu            = false;
                        // AllowClose
                        public
                        const           bool                                                    AllowClose                  = true;
                        // AllowDock
                        public
                        const           bool                                                    AllowDock                   = true;
                        // AllowDrag
                        public
                        const           bool                                                    AllowDrag                   = true;
                        // AllowFloat
                        public
                        const           bool                                                    AllowFloat                  = false;
                        // AllowHide
                        public
                        const           bool                                                    AllowHide                   = true;
                        // AllowMove
                        public
                        const           bool                                                    AllowMove                   = false;
                        // ShowCloseButton
                        public
                        const           bool                                                    ShowCloseButton             = true;
                        // ShowPinButton
                        public
                        const           bool                                                    ShowPinButton               = false;
                        // AutoHideType
                        public
                        const           DevExpress.Xpf.Docking.AutoHideType                     AutoHideDockType            = DevExpress.Xpf.Docking.AutoHideType.Bottom;
                    }
                }

                /// <summary>
                /// プリセットデータパネル設定定義
                /// </summary>
                public
                static class PresetDataViewPanel
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // AllowContextMenu
                        public
                        const           bool                                                    AllowContextMenu            = false;
                        // AllowClose
                        public
                        const           bool                                                    AllowClose                  = true;
                        // AllowDock
                        public
                        const           bool                                                    AllowDock                   = true;
                        // AllowDrag
                        public
                        const           bool                                                    AllowDrag                   = false;
                        // AllowFloat
                        public
                        const           bool                                                    AllowFloat                  = false;
                        // AllowHide
                        public
                        const           bool                                                    AllowHide                   = false;
                        // AllowMove
                        public
                        const           bool                                                    AllowMove                   = false;
                        // ShowCloseButton
                        public
                        const           bool                                                    ShowCloseButton             = false;
                        // AutoHideType
                        public
                        const           DevExpress.Xpf.Docking.AutoHideType                     AutoHideDockType            = DevExpress.Xpf.Docking.AutoHideType.Left;
                    }
                }

                /// <summary>
                /// プレビューデータパネル設定定義
                /// </summary>
                public
                static class PreviewViewPanel
                {
                    /// <summary>
                    /// 初期値
                    /// </summary>
                    public
                    static class Default
                    {
                        // AllowContextMenu
                        public
                        const           bool                                                    AllowContextMenu            = false;
                        // AllowClose
                        public
                        const           bool                                                    AllowClose                  = true;
                        // AllowDock
                        public
                        const           bool                                                    AllowDock                   = true;
                        // AllowDrag
                        public
                        const           bool                                                    AllowDrag                   = true;
                        // AllowFloat
                        public
                        const           bool                                                    AllowFloat                  = true;
                        // AllowHide
                        public
                        const           bool                                                    AllowHide                   = true;
                        // AllowMove
                        public
                        const           bool                                                    AllowMove                   = true;
                        // ShowCloseButton
                        public
                        const           bool                                                    ShowCloseButton             = true;
                        // AutoHideType
                        public
                        const           DevExpress.Xpf.Docking.AutoHideType                     AutoHideDockType            = DevExpress.Xpf.Docking.AutoHideType.Right;
                    }
                }
            }
        }

        #endregion
    }
}
