using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;

    /// <summary>
    /// メインウィンドウ: リボン、オブジェクトバー、作業ウィンドウ(入力画面とソート項目)、データパネルを並べる。
    /// </summary>
    public partial class Main : DevExpress.Xpf.Core.ThemedWindow
    {
        #region 定義
        /// <summary>クリップボード更新メッセージ</summary>
        private const int WM_CLIPBOARDUPDATE = 0x031D;

        /// <summary>
        /// SetLastError keeps the Win32 error code available to Marshal.GetLastWin32Error after a
        /// failed call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hWnd);
        #endregion

        #region フィールド
        private readonly MainViewModel m_oViewModel;
        private EnumWorkWindow m_eActiveWorkWindow = EnumWorkWindow.Input;
        private IntPtr m_hWnd = IntPtr.Zero;
        #endregion

        #region コンストラクタ
        public Main()
        {
            InitializeComponent();

            m_oViewModel = new MainViewModel();
            this.DataContext = m_oViewModel;

            // 入力画面とソート項目の一覧を作業ウィンドウに載せる
            dxdWorkInputPanel.Content = Manager.Input.InputView;
            // These views come from the managers. App.OnStartup initializes the managers before it
            // first reads Manager.Window.Main.
            dxdSortItemPanel.Content = Manager.Sort.InfoView;

            ApplyPanelSettings(dxdObjectBarPanel, m_oViewModel.ObjectBarPanelSettings);
            ApplyPanelSettings(WorkWindowGroup, m_oViewModel.WorkGroupPanelSettings);
            ApplyPanelSettings(dxdWorkInputPanel, m_oViewModel.WorkInputPanelSettings);
            ApplyPanelSettings(SortItemGroup, m_oViewModel.SortItemGroupSettings);
            ApplyPanelSettings(dxdSortItemPanel, m_oViewModel.SortItemPanelSettings);
            ApplyPanelSettings(dxdDataPanel, m_oViewModel.DataPanelSettings);
            dxdLayoutManager.FloatingMode = m_oViewModel.DockingWindowSettings.FloatingMode;
            dxdLayoutManager.DockItemActivated += dxdLayoutManager_DockItemActivated;

            // The handlers ignore the event arguments, so creating and opening a file lead to the
            // same screen.
            Manager.File.Created += (eFileType, oMLFile) => UpdateOpenedScreen();
            Manager.File.Opened += (sFilePath, eFileType, oMLFile) => UpdateOpenedScreen();
            Manager.File.Closed += oMLFile => UpdateClosedScreen();

            // The window starts in the closed-file state, with the panels collapsed and the home
            // commands disabled.
            UpdateClosedScreen();
        }
        #endregion

        #region プロパティ
        /// <summary>ビューモデル</summary>
        public MainViewModel ViewModel
        {
            get { return m_oViewModel; }
        }

        /// <summary>オブジェクトバーパネル</summary>
        public Control ObjectBarPanel
        {
            // This gives null when the content is not a Control.
            get { return dxdObjectBarPanel.Content as Control; }
            set { dxdObjectBarPanel.Content = value; }
        }

        /// <summary>データパネル</summary>
        public DataPanelBase DataPanel
        {
            get { return dxdDataPanel.Content as DataPanelBase; }
            set { dxdDataPanel.Content = value; }
        }
        #endregion

        #region 作業ウィンドウ
        /// <summary>最後にアクティブになった作業ウィンドウ</summary>
        public EnumWorkWindow GetActiveWorkWindow()
        {
            return m_eActiveWorkWindow;
        }

        /// <summary>作業ウィンドウをアクティブにする</summary>
        public void ActiveWorkWindow(EnumWorkWindow eWorkWindow)
        {
            // Any value other than Input selects the sort item panel.
            LayoutPanel oPanel = eWorkWindow == EnumWorkWindow.Input ? dxdWorkInputPanel : dxdSortItemPanel;
            // A collapsed panel is not activated, so this call does nothing while no file is open.
            if (oPanel.Visibility == Visibility.Visible)
            {
                dxdLayoutManager.ActiveDockItem = oPanel;
            }
        }

        /// <summary>データパネルにフォーカスを移す</summary>
        public void SetFocusDataPanel()
        {
            if (dxdDataPanel.Visibility != Visibility.Visible)
            {
                return;
            }
            dxdLayoutManager.ActiveDockItem = dxdDataPanel;
            (dxdDataPanel.Content as UIElement)?.Focus();
        }

        /// <summary>ファイルを開いた画面: 作業ウィンドウを出し、入力画面をアクティブにする</summary>
        private void UpdateOpenedScreen()
        {
            dxdObjectBarPanel.Visibility = Visibility.Visible;
            dxdWorkInputPanel.Visibility = Visibility.Visible;
            dxdSortItemPanel.Visibility = Visibility.Visible;
            dxdDataPanel.Visibility = Visibility.Visible;
            // Command states are refreshed only after the panels are shown.
            m_oViewModel.HomeCommand.AllCommandCanExecute();
            m_oViewModel.FileCommand.AllCommandCanExecute();
            ActiveWorkWindow(EnumWorkWindow.Input);
        }

        /// <summary>ファイルを閉じた画面: 作業ウィンドウとデータパネルを隠す</summary>
        public void UpdateClosedScreen()
        {
            (dxdLayoutManager.ActiveDockItem?.Content as WindowViewBase)?.OnDeactivated();
            // The active view is told it is deactivated before the active item is cleared.
            dxdLayoutManager.ActiveDockItem = null;
            dxdObjectBarPanel.Visibility = Visibility.Collapsed;
            dxdWorkInputPanel.Visibility = Visibility.Collapsed;
            dxdSortItemPanel.Visibility = Visibility.Collapsed;
            dxdDataPanel.Visibility = Visibility.Collapsed;
            m_oViewModel.WorkWindowCommand = null;
            m_oViewModel.HomeCommand.AllCommandCanInvalid();
            // File commands stay executable, so a file can still be created or opened.
            m_oViewModel.FileCommand.AllCommandCanExecute();
        }

        /// <summary>パネルのアクティブが移ったら、離れた作業ウィンドウと移った作業ウィンドウに知らせる</summary>
        private void dxdLayoutManager_DockItemActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            // Only the two work panels change m_eActiveWorkWindow. Activating the data panel
            // leaves GetActiveWorkWindow returning the last work window.
            if (e.Item == dxdWorkInputPanel || e.Item == dxdSortItemPanel)
            {
                m_eActiveWorkWindow = e.Item == dxdWorkInputPanel ? EnumWorkWindow.Input : EnumWorkWindow.SortItemView;
            }
            (e.OldItem?.Content as WindowViewBase)?.OnDeactivated();
            (e.Item?.Content as WindowViewBase)?.OnActivated();
        }
        #endregion

        #region パネル設定
        /// <summary>ビューモデルのパネル設定をドッキング項目に移す</summary>
        private static void ApplyPanelSettings(BaseLayoutItem oItem, PanelSettings oSettings)
        {
            oItem.AllowContextMenu = oSettings.AllowContextMenu;
            oItem.AllowClose = oSettings.AllowClose;
            oItem.AllowDock = oSettings.AllowDock;
            oItem.AllowDrag = oSettings.AllowDrag;
            oItem.AllowFloat = oSettings.AllowFloat;
            oItem.AllowHide = oSettings.AllowHide;
            oItem.AllowMove = oSettings.AllowMove;
            oItem.ShowCloseButton = oSettings.ShowCloseButton;
            AutoHideGroup.SetAutoHideType(oItem, oSettings.AutoHideDockType);
        }
        #endregion

        #region イベント
        private void dxrMainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // クリップボードの変更をソート項目の貼り付けに知らせる
            m_hWnd = new WindowInteropHelper(this).Handle;
            // SourceInitialized is the first point at which the window handle exists. The hook is
            // added before the listener is registered, so no update message arrives without a
            // handler.
            HwndSource.FromHwnd(m_hWnd).AddHook(WndProc);
            AddClipboardFormatListener(m_hWnd);
        }

        private IntPtr WndProc(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            // bHandled is left false, so every message, this one included, also goes on to the
            // window's normal handling.
            if (nMsg == WM_CLIPBOARDUPDATE)
            {
                Manager.Window.NotifyClipboardChanged();
            }
            return IntPtr.Zero;
        }

        private void dxrMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 開いているファイルを閉じる(保存の確認を含む)。取り消されたら終了しない。
            if (Manager.File.IsOpened && Manager.File.Close() != EnumResult.OK)
            {
                // Close is called only when a file is open. Any result other than OK, such as a
                // cancelled save prompt, keeps the window open.
                e.Cancel = true;
            }
        }

        private void dxrMainWindow_Closed(object sender, EventArgs e)
        {
            // m_hWnd is zero when the listener was never registered. Clearing it after removal
            // keeps a second call from removing it again.
            if (m_hWnd != IntPtr.Zero)
            {
                RemoveClipboardFormatListener(m_hWnd);
                m_hWnd = IntPtr.Zero;
            }
        }
        #endregion
    }
}
