using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// メインウィンドウ: リボン、オブジェクトバー、作業ウィンドウ、一覧ウィンドウ、データパネルを並べる。
    /// </summary>
    public partial class Main : DevExpress.Xpf.Core.ThemedWindow
    {
        #region 定義
        private class Const
        {
            /// <summary>ウインドウレイアウト情報ファイル</summary>
            public const string WindowLayoutFile = "MLDesign.Window.xml";
            /// <summary>アプリケーションデザイン情報ファイル</summary>
            public const string ApplicationDesignFile = "MLDesign.AplicationSettings.xml";
            /// <summary>クリップボード更新メッセージ</summary>
            public const int WM_CLIPBOARDUPDATE = 0x031D;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hWnd);
        #endregion

        #region フィールド
        private readonly MainViewModel m_oViewModel;
        private readonly Dictionary<EnumWorkWindow, LayoutPanel> m_oWorkPanels;
        private readonly Dictionary<EnumListWindow, LayoutPanel> m_oListPanels;
        /// <summary>
        /// None is not a key in m_oWorkPanels, so lookups with it always fail. It means no work
        /// window is active.
        /// </summary>
        private EnumWorkWindow m_eActiveWorkWindow = EnumWorkWindow.None;
        private IntPtr m_hWnd = IntPtr.Zero;
        #endregion

        #region コンストラクタ
        public Main()
        {
            InitializeComponent();

            m_oViewModel = new MainViewModel();
            this.DataContext = m_oViewModel;

            // 各マネージャが持つビューを作業ウィンドウと一覧ウィンドウに載せる
            m_oWorkPanels = new Dictionary<EnumWorkWindow, LayoutPanel>
            {
                { EnumWorkWindow.Design, dxdWorkDesignPanel },
                { EnumWorkWindow.DesignBack, dxdWorkDesignBackPanel },
                { EnumWorkWindow.Input, dxdWorkInputPanel },
                { EnumWorkWindow.Table, dxdWorkTablePanel },
                { EnumWorkWindow.TableBack, dxdWorkTableBackPanel },
            };
            m_oListPanels = new Dictionary<EnumListWindow, LayoutPanel>
            {
                { EnumListWindow.Variable, dxdVariableListPanel },
                { EnumListWindow.Table, dxdTableListPanel },
                { EnumListWindow.CheckTable, dxdCheckTableListPanel },
                { EnumListWindow.Graphic, dxdGraphicListPanel },
            };
            // Each view comes from its manager. The Design manager supplies four of the work
            // windows.
            dxdWorkDesignPanel.Content = Manager.Design.DesignFrontView;
            dxdWorkDesignBackPanel.Content = Manager.Design.DesignBackView;
            dxdWorkInputPanel.Content = Manager.Input.InputView;
            dxdWorkTablePanel.Content = Manager.Design.TableFrontView;
            dxdWorkTableBackPanel.Content = Manager.Design.TableBackView;
            dxdVariableListPanel.Content = Manager.Variable.InfoView;
            dxdTableListPanel.Content = Manager.Table.InfoView;
            dxdCheckTableListPanel.Content = Manager.CheckTable.InfoView;
            dxdGraphicListPanel.Content = Manager.Graphic.InfoView;

            // Panel permissions are applied in the constructor, before Loaded restores the saved
            // layout.
            ApplyPanelSettings(dxdObjectBarPanel, m_oViewModel.ObjectBarPanelSettings);
            ApplyPanelSettings(WorkWindowGroup, m_oViewModel.WorkGroupPanelSettings);
            ApplyPanelSettings(dxdWorkDesignPanel, m_oViewModel.WorkDesignPanelSettings);
            ApplyPanelSettings(dxdWorkDesignBackPanel, m_oViewModel.WorkDesignBackPanelSettings);
            ApplyPanelSettings(dxdWorkInputPanel, m_oViewModel.WorkInputPanelSettings);
            ApplyPanelSettings(dxdWorkTablePanel, m_oViewModel.WorkTablePanelSettings);
            ApplyPanelSettings(dxdWorkTableBackPanel, m_oViewModel.WorkTableBackPanelSettings);
            ApplyPanelSettings(InfoListGroup, m_oViewModel.InfoListGroupSettings);
            ApplyPanelSettings(dxdVariableListPanel, m_oViewModel.VariableListPanelSettings);
            ApplyPanelSettings(dxdTableListPanel, m_oViewModel.TableListPanelSettings);
            ApplyPanelSettings(dxdCheckTableListPanel, m_oViewModel.CheckTableListPanelSettings);
            ApplyPanelSettings(dxdGraphicListPanel, m_oViewModel.GraphicListPanelSettings);
            ApplyPanelSettings(dxdDataPanel, m_oViewModel.DataPanelSettings);
            dxdLayoutManager.FloatingMode = m_oViewModel.DockingWindowSettings.FloatingMode;
            // This stamps saved layouts with the current layout version, and RestoreLayoutFromXml
            // compares against it.
            DXSerializer.SetLayoutVersion(dxdLayoutManager, Manager.Window.WindowLayoutAppVersion.ToString());
            dxdLayoutManager.DockItemActivated += dxdLayoutManager_DockItemActivated;

            // Creating a file and opening one both redraw the screen the same way, from the
            // command availability.
            Manager.File.Created += (eFileType, oMLFile) => UpdateOpenedScreen();
            Manager.File.Opened += (sFilePath, eFileType, oMLFile) => UpdateOpenedScreen();
            // The closed file is not used. The screen always returns to the no-file state.
            Manager.File.Closed += oMLFile => UpdateClosedScreen(EnumFileType.Unknown);
            Manager.File.RecentFilesChanged += (sender, e) => UpdateRecentFiles();

            // The recent list is built first. The window then starts in the closed state until a
            // file is created or opened.
            UpdateRecentFiles();
            UpdateClosedScreen(EnumFileType.Unknown);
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
            // This returns null when the content is not a Control.
            get { return dxdObjectBarPanel.Content as Control; }
            set { dxdObjectBarPanel.Content = value; }
        }

        /// <summary>データパネル</summary>
        public DataPanelBase DataPanel
        {
            // This returns null when the content is not a DataPanelBase.
            get { return dxdDataPanel.Content as DataPanelBase; }
            set { dxdDataPanel.Content = value; }
        }

        /// <summary>データパネルの表示状態</summary>
        public Visibility DataVisibility
        {
            get { return dxdDataPanel.Visibility; }
            set { dxdDataPanel.Visibility = value; }
        }

        /// <summary>開いているオブジェクトバーのポップアップ</summary>
        public Design.UI.ObjectBars.PopupBase OpenedObjectBarPopup { get; set; }
        #endregion

        #region 作業ウィンドウ・一覧ウィンドウ
        /// <summary>アクティブな作業ウィンドウを返す</summary>
        public EnumWorkWindow GetActiveWorkWindow()
        {
            return m_eActiveWorkWindow;
        }

        /// <summary>作業ウィンドウをアクティブにする</summary>
        public void ActiveWorkWindow(EnumWorkWindow eWorkWindow)
        {
            LayoutPanel oPanel;
            // Unknown keys such as None, and hidden panels, are ignored. The active window and the
            // dock item stay as they were.
            if (!m_oWorkPanels.TryGetValue(eWorkWindow, out oPanel) || oPanel.Visibility != Visibility.Visible)
            {
                return;
            }
            // Deactivation is sent only on a real change. Activating the same window again sends
            // OnActivated with no OnDeactivated before it.
            if (m_eActiveWorkWindow != eWorkWindow)
            {
                DeactivateActiveWorkWindow();
            }
            // Set before ActiveDockItem. If that assignment raises DockItemActivated, the handler
            // finds the key already current and does not call back in.
            m_eActiveWorkWindow = eWorkWindow;
            dxdLayoutManager.ActiveDockItem = oPanel;
            (oPanel.Content as WindowViewBase)?.OnActivated();
        }

        /// <summary>アクティブな作業ウィンドウに非アクティブになったことを知らせる</summary>
        private void DeactivateActiveWorkWindow()
        {
            LayoutPanel oPanel;
            if (m_oWorkPanels.TryGetValue(m_eActiveWorkWindow, out oPanel))
            {
                (oPanel.Content as WindowViewBase)?.OnDeactivated();
            }
        }

        /// <summary>一覧ウィンドウをアクティブにする</summary>
        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            LayoutPanel oPanel;
            if (m_oListPanels.TryGetValue(eListWindow, out oPanel) && oPanel.Visibility == Visibility.Visible)
            {
                dxdLayoutManager.ActiveDockItem = oPanel;
            }
        }

        /// <summary>データパネルにフォーカスを移す</summary>
        public void SetFocusDataPanel()
        {
            // If the data panel is hidden, neither the focus nor the active dock item changes.
            if (dxdDataPanel.Visibility != Visibility.Visible)
            {
                return;
            }
            dxdLayoutManager.ActiveDockItem = dxdDataPanel;
            (dxdDataPanel.Content as UIElement)?.Focus();
        }

        /// <summary>
        /// ファイルを開いた画面: ファイルの種類で使える作業ウィンドウと一覧ウィンドウを、表示コマンドの可否どおりに出す。
        /// </summary>
        private void UpdateOpenedScreen()
        {
            MainRibbonHomeCmd oHome = m_oViewModel.HomeCommand;
            dxdWorkDesignPanel.Visibility = ToVisibility(oHome.ViewDesignCanExecute());
            dxdWorkDesignBackPanel.Visibility = ToVisibility(oHome.ViewDesignBackCanExecute());
            dxdWorkInputPanel.Visibility = ToVisibility(oHome.ViewInputCanExecute());
            dxdWorkTablePanel.Visibility = ToVisibility(oHome.ViewTableCanExecute());
            dxdWorkTableBackPanel.Visibility = ToVisibility(oHome.ViewTableBackCanExecute());
            dxdVariableListPanel.Visibility = ToVisibility(oHome.ViewListVariableCanExecute());
            dxdTableListPanel.Visibility = ToVisibility(oHome.ViewListTableCanExecute());
            dxdCheckTableListPanel.Visibility = ToVisibility(oHome.ViewListCheckTableCanExecute());
            dxdGraphicListPanel.Visibility = ToVisibility(oHome.ViewListGraphicCanExecute());
            dxdDataPanel.Visibility = ToVisibility(oHome.ViewDataCanExecute());
            // The object bar is shown only while the design work window is shown.
            dxdObjectBarPanel.Visibility = dxdWorkDesignPanel.Visibility;
            // Command availability is refreshed after the panels change, so the ribbon matches
            // what is now visible.
            m_oViewModel.HomeCommand.AllCommandCanExecute();
            m_oViewModel.FileCommand.AllCommandCanExecute();

            // 最初の作業ウィンドウ、無ければ起動時の一覧ウィンドウをアクティブにする
            m_eActiveWorkWindow = EnumWorkWindow.None;
            // "First" depends on enumeration following the initializer order (Design, DesignBack,
            // Input, Table, TableBack). That holds for this dictionary because it is filled once
            // and never removed from.
            foreach (KeyValuePair<EnumWorkWindow, LayoutPanel> oPair in m_oWorkPanels)
            {
                if (oPair.Value.Visibility == Visibility.Visible)
                {
                    ActiveWorkWindow(oPair.Key);
                    break;
                }
            }
            // This runs after the work window, so the list panel ends up as ActiveDockItem.
            // m_eActiveWorkWindow still names the work window chosen above.
            ActiveListWindow(Manager.App.StartUpGlobalType == File.EnumGlobalWindowType.Graphic ? EnumListWindow.Graphic : EnumListWindow.Variable);
            UpdateStatusBar();
        }

        /// <summary>ファイルを閉じた画面: 作業ウィンドウ、一覧ウィンドウ、データパネルを隠す</summary>
        public void UpdateClosedScreen(EnumFileType eFileType)
        {
            // Must run before the reset below. Once the field is None, the lookup finds no panel
            // and the view never gets OnDeactivated.
            DeactivateActiveWorkWindow();
            m_eActiveWorkWindow = EnumWorkWindow.None;
            foreach (LayoutPanel oPanel in m_oWorkPanels.Values) { oPanel.Visibility = Visibility.Collapsed; }
            foreach (LayoutPanel oPanel in m_oListPanels.Values) { oPanel.Visibility = Visibility.Collapsed; }
            dxdDataPanel.Visibility = Visibility.Collapsed;
            dxdObjectBarPanel.Visibility = Visibility.Collapsed;
            DisableWorkWindowCommand();
            UpdateDefaultRibbon();
            // With no file, home commands are invalidated. File commands are re-evaluated so
            // actions like open stay usable.
            m_oViewModel.HomeCommand.AllCommandCanInvalid();
            m_oViewModel.FileCommand.AllCommandCanExecute();
            UpdateStatusBar();
        }

        private static Visibility ToVisibility(bool bVisible)
        {
            return bVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region リボン
        /// <summary>作業ウィンドウのコマンドを無効にする</summary>
        public void DisableWorkWindowCommand()
        {
            m_oViewModel.WorkWindowCommand = new DefaultWorkWindowViewModel();
        }

        /// <summary>デザインのリボン</summary>
        public void UpdateDesignRibbon(bool bSelectPage)
        {
            // The design view shows every work command except the ArrangeInpMoveTo family.
            SetWorkItemsVisible(sCommand => !sCommand.StartsWith("ArrangeInpMoveTo"));
        }

        /// <summary>テーブルのリボン: テーブル表示が持つコマンドだけを出す</summary>
        public void UpdateDesignTableRibbon(bool bSelectPage)
        {
            SetWorkItemsVisible(sCommand => sCommand == "Cut" || sCommand == "Copy" || sCommand == "Paste" || sCommand == "Delete"
                || sCommand == "SelectAll" || sCommand.StartsWith("SendTo") || sCommand == "DesignUnitEx" || sCommand == "Property");
        }

        /// <summary>入力画面のリボン</summary>
        public void UpdateInputRibbon(bool bSelectPage)
        {
            // Any name containing "Group" is hidden, wherever it appears in the name.
            SetWorkItemsVisible(sCommand => !sCommand.StartsWith("Design") && !sCommand.StartsWith("Center")
                && !sCommand.StartsWith("ArrangeRotate") && !sCommand.Contains("Group") && sCommand != "PasteHere" && sCommand != "Property");
        }

        /// <summary>作業ウィンドウが無いときのリボン</summary>
        public void UpdateDefaultRibbon()
        {
            // With no work window, every work command is shown. Whether each one can run is left
            // to the commands.
            SetWorkItemsVisible(sCommand => true);
        }

        /// <summary>作業ウィンドウのコマンド(dxbbtnWork…)の表示を切り替える</summary>
        private void SetWorkItemsVisible(Func<string, bool> oIsVisible)
        {
            // Only items whose names start with dxbbtnWork are touched. Every other bar item keeps
            // its visibility.
            foreach (object oItem in dxbManager.Items)
            {
                BarItem oBarItem = oItem as BarItem;
                if (oBarItem != null && oBarItem.Name.StartsWith("dxbbtnWork"))
                {
                    // The prefix is stripped before the predicate runs, so "dxbbtnWorkCopy" is
                    // tested as "Copy". Matching with StartsWith and Contains is case-sensitive.
                    oBarItem.IsVisible = oIsVisible(oBarItem.Name.Substring("dxbbtnWork".Length));
                }
            }
        }

        /// <summary>最近使ったファイルのメニューを作り直す</summary>
        private void UpdateRecentFiles()
        {
            List<BarItemLink> oLinkList;
            // CreateRecentItemLinks supplies a fresh list through the out parameter. The menu is
            // cleared so no old link stays.
            Manager.App.CreateRecentItemLinks(Manager.File.GetRecentFiles(), m_oViewModel.FileCommand.FileOpenRecentCommand, out oLinkList, true, true);
            dxbsubFileRecent.ItemLinks.Clear();
            foreach (BarItemLink oLink in oLinkList)
            {
                dxbsubFileRecent.ItemLinks.Add(oLink);
            }
        }

        /// <summary>保存できない理由のツールチップ</summary>
        public string GetCannotUseSaveTooltipString()
        {
            return TryFindResource("dxbbtnFileSave.CannotUseToolTip") as string;
        }
        #endregion

        #region ステータスバー
        /// <summary>ステータスバーを更新する</summary>
        public void UpdateStatusBar()
        {
            MLFile oMLFile = Manager.File.IsOpened ? Manager.File.MLFile : null;
            // This shows the format from the first item of the version pair. It is empty when no
            // file is open.
            m_oViewModel.StatusBarFileFormatType = oMLFile == null ? string.Empty : oMLFile.GetFileFormatFileVersion().Item1.GetEnumDisplayString();
            // The coordinate unit is cleared on every update.
            m_oViewModel.CoordinateUnitString = null;
            // The printer model is shown only when a file is open and design settings exist.
            dxbstcPrinterModel.Content = (oMLFile == null || Manager.Design.Settings == null) ? string.Empty : Manager.Design.Settings.PrinterModel;
        }
        #endregion

        #region 保存
        /// <summary>ウインドウレイアウトを保存する</summary>
        public void SaveWindowDesign()
        {
            try
            {
                // CreateDirectory does nothing if the folder exists. The layout save needs the
                // folder to be present.
                Directory.CreateDirectory(Common.App.ManagerBase.DataFolder);
                dxdLayoutManager.SaveLayoutToXml(Path.Combine(Common.App.ManagerBase.DataFolder, Const.WindowLayoutFile));
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleException with false rather than rethrown, so a
                // failed save never stops the caller.
                Manager.App.HandleException(ex, false);
            }
        }

        /// <summary>アプリケーションデザイン(リボンの最小化)を保存する</summary>
        public void SaveAplicationDesign()
        {
            try
            {
                new XElement("ApplicationDesign",
                    new XAttribute("Version", Manager.Window.ApplicationDesignAppVersion.ToString()),
                    new XElement("IsMinimized", dxrRibbon.IsMinimized))
                    .Save(Path.Combine(Common.App.ManagerBase.DataFolder, Const.ApplicationDesignFile));
            }
            catch (Exception ex)
            {
                Manager.App.HandleException(ex, false);
            }
        }

        /// <summary>サーバーダイアログの設定を保存する</summary>
        public void SaveServerDialogSettings()
        {
            try
            {
                Manager.App.ServerDialogSettings.Save();
            }
            catch (Exception ex)
            {
                Manager.App.HandleException(ex, false);
            }
        }

        /// <summary>保存したレイアウトとアプリケーションデザインを読む。版が違えば読まない。</summary>
        private void RestoreDesign()
        {
            try
            {
                string sLayoutPath = Path.Combine(Common.App.ManagerBase.DataFolder, Const.WindowLayoutFile);
                if (System.IO.File.Exists(sLayoutPath))
                {
                    // The layout file carries no version check here. The only version given is the
                    // one set on the manager in the constructor.
                    dxdLayoutManager.RestoreLayoutFromXml(sLayoutPath);
                }
                string sDesignPath = Path.Combine(Common.App.ManagerBase.DataFolder, Const.ApplicationDesignFile);
                if (System.IO.File.Exists(sDesignPath))
                {
                    XElement oDesign = XElement.Load(sDesignPath);
                    // If the Version attribute is missing or differs from the current version, the
                    // ribbon keeps its present state.
                    if ((string)oDesign.Attribute("Version") == Manager.Window.ApplicationDesignAppVersion.ToString())
                    {
                        // A missing element gives false. Text that is not a boolean throws, and
                        // the catch below handles it.
                        dxrRibbon.IsMinimized = (bool?)oDesign.Element("IsMinimized") ?? false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any restore failure leaves the window as the constructor set it up.
                Manager.App.HandleException(ex, false);
            }
        }
        #endregion

        #region パネル設定
        /// <summary>ビューモデルのパネル設定をドッキング項目に移す</summary>
        private static void ApplyPanelSettings(BaseLayoutItem oItem, PanelSettings oSettings)
        {
            oItem.SetValue(BaseLayoutItem.AllowContextMenuProperty, oSettings.AllowContextMenu);
            oItem.SetValue(BaseLayoutItem.AllowCloseProperty, oSettings.AllowClose);
            oItem.SetValue(BaseLayoutItem.AllowDockProperty, oSettings.AllowDock);
            oItem.SetValue(BaseLayoutItem.AllowDragProperty, oSettings.AllowDrag);
            oItem.SetValue(BaseLayoutItem.AllowFloatProperty, oSettings.AllowFloat);
            oItem.SetValue(BaseLayoutItem.AllowHideProperty, oSettings.AllowHide);
            oItem.SetValue(BaseLayoutItem.AllowMoveProperty, oSettings.AllowMove);
            oItem.SetValue(BaseLayoutItem.ShowCloseButtonProperty, oSettings.ShowCloseButton);
            // The auto-hide side is an attached property, so it is set through AutoHideGroup
            // rather than on the item.
            AutoHideGroup.SetAutoHideType(oItem, oSettings.AutoHideDockType);
        }
        #endregion

        #region イベント
        /// <summary>作業ウィンドウのタブがアクティブになったら、その作業ウィンドウをアクティブにする</summary>
        private void dxdLayoutManager_DockItemActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            foreach (KeyValuePair<EnumWorkWindow, LayoutPanel> oPair in m_oWorkPanels)
            {
                // Skipping the current key stops the handler re-entering ActiveWorkWindow for a
                // panel this class just activated itself.
                if (oPair.Value == e.Item && oPair.Key != m_eActiveWorkWindow)
                {
                    ActiveWorkWindow(oPair.Key);
                    break;
                }
            }
        }

        private void dxrMainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // クリップボードの変更を受け取り、一覧と編集コマンドに知らせる
            m_hWnd = new WindowInteropHelper(this).Handle;
            // SourceInitialized is the first point at which the window has an HWND. The hook goes
            // in before the listener is registered, so no WM_CLIPBOARDUPDATE is missed.
            HwndSource.FromHwnd(m_hWnd).AddHook(WndProc);
            AddClipboardFormatListener(m_hWnd);
        }

        private IntPtr WndProc(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            if (nMsg == Const.WM_CLIPBOARDUPDATE)
            {
                Manager.Window.NotifyClipboardChanged();
            }
            // bHandled is left false, so the message still reaches default processing.
            return IntPtr.Zero;
        }

        private void dxrMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            RestoreDesign();
        }

        private void dxrMainWindow_Deactivated(object sender, EventArgs e)
        {
            // Losing activation closes the open object bar popup and drops the reference, so it is
            // not left open when the window regains focus.
            if (OpenedObjectBarPopup != null)
            {
                OpenedObjectBarPopup.IsOpen = false;
                OpenedObjectBarPopup = null;
            }
        }

        private void dxrMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 開いているファイルを閉じる(保存の確認を含む)。取り消されたら終了しない。
            if (Manager.File.IsOpened)
            {
                // Close includes the save prompt. Any result other than OK cancels the shutdown,
                // and the layout is not saved.
                EnumResult eResult = Manager.File.Close();
                if (eResult != EnumResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // The layout is saved only once the file is closed and shutdown will go ahead.
            Manager.Window.SaveWindowDesign();
        }

        private void dxrMainWindow_Closed(object sender, EventArgs e)
        {
            // The listener is removed only if it was registered. The handle is zeroed so it is
            // never removed twice.
            if (m_hWnd != IntPtr.Zero)
            {
                RemoveClipboardFormatListener(m_hWnd);
                m_hWnd = IntPtr.Zero;
            }
        }
        #endregion
    }
}
