using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;

using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Common.App.ExcelSpecification;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;

    /// <summary>
    /// MLPrint のメイン画面
    /// </summary>
    /// <remarks>
    /// 各マネージャの画面をドッキングパネルに割り当て、Windows.Manager から画面の表示状態を操作される。
    /// </remarks>
    public partial class Main : Window
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Main()
        {
            this.InitializeComponent();

            // ドッキングレイアウトの保存バージョンと、バージョンが違う時の通知
            DXSerializer.SetLayoutVersion(this.dxdLayoutManager, Manager.Window.WindowLayoutAppVersion.ToString(4));
            DXSerializer.AddLayoutUpgradeHandler(this.dxdLayoutManager, this.dxdLayoutManager_LayoutUpgrade);

            // 各画面をパネルに割り当てる
            this.dxdInputViewPanel.Content = Manager.Input.GetView();
            this.dxdDateViewPanel.Content = Manager.Date.DateView;
            this.dxdPreviewViewPanel.Content = Manager.Preview.PreviewView;
            this.dxdNumericKeyPanel.Content = Manager.NumericKey.NumericKeyView;
            this.dxdLayoutListViewPanel.Content = Manager.LayoutList.LayoutListView;
            this.dxdInternalDataViewPanel.Content = Manager.InternalData.InternalDataView;
            this.dxdLogViewPanel.Content = Manager.Log.LogView;
            this.dxdErrorViewPanel.Content = Manager.Error.ErrorView;

            // 最近使ったファイル（コマンドはビューモデルが割り当てられてから使える）
            Manager.File.RecentFilesChanged += this.File_RecentFilesChanged;
            // FileOpenRecentCommand comes from the view model, so the menu is rebuilt once a
            // DataContext arrives.
            this.DataContextChanged += (sender, e) => this.UpdateRecentFiles();

            this.UpdateTitile();
        }

        #endregion

        #region プロパティ

        /// <summary>メイン ビューモデル</summary>
        private MainViewModel ViewModel
        {
            get { return this.DataContext as MainViewModel; }
        }

        #endregion

        #region 画面モード

        /// <summary>
        /// タイトルを更新する
        /// </summary>
        public void UpdateTitile()
        {
            string sTitle = Manager.App.Name;
            if (Manager.File.IsOpened)
            {
                // This gives e.g. "Sample.mlv - " + the app name, followed by the evaluation
                // suffix.
                sTitle = System.IO.Path.GetFileName(Manager.File.FilePath) + " - " + sTitle;
            }
            this.Title = sTitle + TELRIVIA.MLV5.Common.App.ManagerBase.EvaluationTitle;
        }

        /// <summary>
        /// 終了状態（ファイル未オープン）の画面にする
        /// </summary>
        public void UpdateClosedScreen()
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.IsLayoutSortCommandVisible = false;
                this.ViewModel.IsLayoutListCommandVisible = false;
            }
            this.ClosePanel(this.dxdLayoutListViewPanel);
            this.UpdateTitile();
        }

        /// <summary>
        /// 印字レイアウト画面にする
        /// </summary>
        public void UpdatePrintLayoutScreen()
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.IsLayoutSortCommandVisible = false;
                this.ViewModel.IsLayoutListCommandVisible = false;
            }
            // The saved window design takes priority. The default panel set applies only when
            // nothing is restored.
            if (!Manager.Window.RestoreWindowDesign())
            {
                this.ShowPanel(this.dxdInputViewPanel);
                this.ClosePanel(this.dxdLayoutListViewPanel);
            }
            this.UpdateTitile();
        }

        /// <summary>
        /// 印刷順制御画面にする
        /// </summary>
        public void UpdatePrintSortScreen()
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.IsLayoutSortCommandVisible = true;
                this.ViewModel.IsLayoutListCommandVisible = true;
            }
            if (!Manager.Window.RestoreWindowDesign())
            {
                this.ShowPanel(this.dxdInputViewPanel);
                this.ShowPanel(this.dxdLayoutListViewPanel);
            }
            this.UpdateTitile();
        }

        #endregion

        #region ウィンドウ操作

        public void ActiveWorkWindow(EnumWorkWindow eWorkWindow)
        {
            this.ShowPanel(this.dxdInputViewPanel);
        }

        public void ActiveDateWindow()
        {
            this.ShowPanel(this.dxdDateViewPanel);
        }

        public void CloseDateWindow()
        {
            this.ClosePanel(this.dxdDateViewPanel);
        }

        public void ActivePreviewWindow()
        {
            this.ShowPanel(this.dxdPreviewViewPanel);
        }

        public void ClosePreviewWindow()
        {
            this.ClosePanel(this.dxdPreviewViewPanel);
        }

        public void ActivateNumericKeyWindow()
        {
            this.ShowPanel(this.dxdNumericKeyPanel);
        }

        public void CloseNumericKeyWindow()
        {
            this.ClosePanel(this.dxdNumericKeyPanel);
        }

        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            this.ShowPanel(this.GetListWindow(eListWindow));
        }

        public void CloseListWindow(EnumListWindow eListWindow)
        {
            this.ClosePanel(this.GetListWindow(eListWindow));
        }

        public void ShowGuidance()
        {
            Manager.Window.KeyGuidanceViewModel.IsVisible = true;
        }

        public void CloseGuidance()
        {
            Manager.Window.KeyGuidanceViewModel.IsVisible = false;
        }

        public void ShowStatus()
        {
            Manager.Window.StatusBarViewModel.IsVisible = true;
        }

        public void CloseStatus()
        {
            Manager.Window.StatusBarViewModel.IsVisible = false;
        }

        /// <summary>
        /// パネルの画面種別を返す
        /// </summary>
        public EnumWindowType GetWindowType(object oItem)
        {
            if (oItem == null) return EnumWindowType.None;
            // These are reference comparisons against the named panels. Anything else, including
            // child content, is None.
            if (object.Equals(oItem, this.dxdInputViewPanel)) return EnumWindowType.Input;
            if (object.Equals(oItem, this.dxdDateViewPanel)) return EnumWindowType.Date;
            if (object.Equals(oItem, this.dxdPreviewViewPanel)) return EnumWindowType.Preview;
            if (object.Equals(oItem, this.dxdLayoutListViewPanel)) return EnumWindowType.LayoutList;
            if (object.Equals(oItem, this.dxdInternalDataViewPanel)) return EnumWindowType.InternalData;
            if (object.Equals(oItem, this.dxdLogViewPanel)) return EnumWindowType.Log;
            if (object.Equals(oItem, this.dxdErrorViewPanel)) return EnumWindowType.Error;
            if (object.Equals(oItem, this.dxdNumericKeyPanel)) return EnumWindowType.NumericKey;
            return EnumWindowType.None;
        }

        /// <summary>
        /// 復元したウインドウ構成が使えるか（入力パネルが開いているか）
        /// </summary>
        public bool DoValidateWindowConstitution()
        {
            // A restored layout is accepted only if it leaves the input panel open.
            return (this.dxdInputViewPanel != null && !this.dxdInputViewPanel.IsClosed);
        }

        /// <summary>
        /// 最大化されたフローティングパネルを通常のサイズに戻す（保存前）
        /// </summary>
        public void RestoreFloatingPanelSizeFromMaximized()
        {
            if (this.dxdLayoutManager.FloatGroups == null) return;

            foreach (FloatGroup oFloatGroup in this.dxdLayoutManager.FloatGroups)
            {
                if (oFloatGroup == null || !oFloatGroup.IsMaximized) continue;

                // A 200x200 fallback is used when no item in the group has a nonzero FloatSize.
                Size stSize = new Size(200, 200);
                foreach (BaseLayoutItem oItem in oFloatGroup.Items)
                {
                    if (oItem != null && (oItem.FloatSize.Width != 0 || oItem.FloatSize.Height != 0))
                    {
                        stSize = oItem.FloatSize;
                        break;
                    }
                }
                oFloatGroup.FloatSize = stSize;
                // The group keeps its current on-screen position, measured relative to the layout
                // manager.
                oFloatGroup.FloatLocation = oFloatGroup.TranslatePoint(new Point(), this.dxdLayoutManager);
            }
        }

        /// <summary>
        /// メイン画面に対するExcelオートメーション（プレビューの仕様書は Windows.Manager がプレビューに対して実行する）
        /// </summary>
        /// <returns>メイン画面自身は仕様書を作る画面を持たないため常に false</returns>
        public bool ExecuteExcelAutomation(EnumAutomationType AutomationType)
        {
            return false;
        }

        #endregion

        #region プライベートメソッド

        private LayoutPanel GetListWindow(EnumListWindow eListWindow)
        {
            switch (eListWindow)
            {
                case EnumListWindow.LayoutList:
                    return this.dxdLayoutListViewPanel;
                case EnumListWindow.InternalData:
                    return this.dxdInternalDataViewPanel;
                case EnumListWindow.Log:
                    return this.dxdLogViewPanel;
                case EnumListWindow.Error:
                    return this.dxdErrorViewPanel;
                default:
                    // Only the four list panels are valid here. Any other value throws.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// パネルを開いてアクティブにする
        /// </summary>
        private void ShowPanel(BaseLayoutItem oPanel)
        {
            // Docking a closed panel comes before activating it. ActiveDockItem on a closed panel
            // would not bring it back.
            if (oPanel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Dock(oPanel);
            }
            if (!oPanel.IsActive)
            {
                this.dxdLayoutManager.ActiveDockItem = oPanel;
            }
        }

        /// <summary>
        /// パネルを閉じる
        /// </summary>
        private void ClosePanel(BaseLayoutItem oPanel)
        {
            if (!oPanel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Close(oPanel);
            }
        }

        /// <summary>
        /// 最近使ったファイルのメニューを作り直す
        /// </summary>
        private void UpdateRecentFiles()
        {
            // The links are copied with ToList first, because the loop changes the collection it
            // reads. Items are removed from dxbManager as well, or old entries would pile up
            // there.
            foreach (BarItemLink oLink in this.dxbspbFileRecent.ItemLinks.OfType<BarItemLink>().ToList())
            {
                this.dxbManager.Items.Remove(oLink.Item);
            }
            this.dxbspbFileRecent.ItemLinks.Clear();

            // With no view model, the menu is left empty.
            if (this.ViewModel == null) return;

            List<BarItemLink> oLinkList;
            Manager.App.CreateRecentItemLinks(Manager.File.GetRecentFiles(), this.ViewModel.FileCommand.FileOpenRecentCommand, out oLinkList, true, true);
            foreach (BarItemLink oLink in oLinkList)
            {
                this.dxbManager.Items.Add(oLink.Item);
                this.dxbspbFileRecent.ItemLinks.Add(oLink);
            }
        }

        #endregion

        #region イベント

        private void File_RecentFilesChanged(object sender, EventArgs e)
        {
            this.UpdateRecentFiles();
        }

        /// <summary>
        /// ファンクションキーをキーガイダンスの操作として実行する
        /// </summary>
        private void Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Holding Shift switches the key guidance to its Shift commands, and releasing it in
            // Main_PreviewKeyUp switches it back.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift) this.ctrlKeyGuidance.ChangeDisplayCommand(true);
            // Only unmodified keys or Shift-only keys count, so Ctrl and Alt combinations pass
            // through.
            if (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift) return;

            // F10 on its own is reported as Key.System. The real key is in SystemKey.
            Key eKey = (e.Key == Key.System) ? e.SystemKey : e.Key;
            if (Manager.Window.KeyGuidanceViewModel != null &&
                Manager.Window.KeyGuidanceViewModel.ExecuteKeyCommand(eKey, Keyboard.Modifiers == ModifierKeys.Shift))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shift を離したらキーガイダンスを通常の操作の表示に戻す
        /// </summary>
        private void Main_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift) this.ctrlKeyGuidance.ChangeDisplayCommand(false);
        }

        /// <summary>
        /// 閉じる前：処理中は閉じない。ファイルを閉じ、リボンの状態を保存する
        /// </summary>
        private void Main_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while the app is in any status other than Default.
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                MessageBoxBase.ShowWarnningLevelMessage((string)this.FindResource("MessageBoxText.W_WarnClosingMainWindow"), MessageBoxButton.OK, null, "#AppName#");
                e.Cancel = true;
                return;
            }

            // Close(true) may ask the user first. Any result other than OK keeps the window open.
            if (Manager.File.IsOpened && Manager.File.Close(true) != EnumResult.OK)
            {
                e.Cancel = true;
                return;
            }

            // The ribbon design is saved only when the window is really closing.
            Manager.Window.SaveRibbonDesign();
        }

        /// <summary>
        /// 保存されたドッキングレイアウトのバージョンが違う
        /// </summary>
        private void dxdLayoutManager_LayoutUpgrade(object sender, LayoutUpgradeEventArgs e)
        {
            Version oVersion;
            if (!Version.TryParse(e.RestoredVersion, out oVersion) || oVersion.Major != Manager.Window.WindowLayoutAppVersion.Major)
            {
                Manager.Window.IsUnmatchWindowLayoutVersion = true;
            }
        }

        #endregion
    }
}
