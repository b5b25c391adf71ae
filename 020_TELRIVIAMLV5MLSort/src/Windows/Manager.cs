using System;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort.Windows
{
    /// <summary>
    /// MLSort の表示管理: メインウィンドウ、作業ウィンドウ(入力画面・ソート項目)、オブジェクトバー、データパネル、リボンの切り替え。
    /// </summary>
    public class Manager : CommonManagerBase
    {
        #region イベント
        /// <summary>クリップボード変更イベント</summary>
        public event EventHandler ClipboardChanged;
        #endregion

        #region フィールド
        private UI.Main m_oMain;
        private UI.ObjectBar m_oObjectBar;
        #endregion

        #region プロパティ
        /// <summary>メインウィンドウ(初めて読んだときに作る)</summary>
        public UI.Main Main
        {
            get
            {
                if (m_oMain == null)
                {
                    try
                    {
                        m_oMain = new UI.Main();
                    }
                    catch (Exception ex)
                    {
                        MLSort.Manager.App.HandleException(ex, false);
                        MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(ex),
                            MessageBoxButton.OK, null, "#AppName#");
                    }
                }
                return m_oMain;
            }
        }

        /// <summary>データパネル</summary>
        public DataPanelBase DataPanel
        {
            get { return this.Main.DataPanel; }
            set { this.Main.DataPanel = value; }
        }

        /// <summary>オブジェクトバーパネル(ObjectBar の枠に入れて表示する。null で空にする)</summary>
        public System.Windows.Controls.Control ObjectBarPanel
        {
            get { return this.Main.ObjectBarPanel; }
            set
            {
                if (m_oObjectBar == null)
                {
                    m_oObjectBar = new UI.ObjectBar();
                }
                m_oObjectBar.ShowObjectBar = value;
                this.Main.ObjectBarPanel = m_oObjectBar;
            }
        }

        /// <summary>アクティブな作業ウィンドウ</summary>
        public EnumWorkWindow ActiveWorkWindow
        {
            get { return Main.GetActiveWorkWindow(); }
        }
        #endregion

        #region メソッド
        /// <summary>メインウィンドウを表示する</summary>
        /// <returns>表示できたら true</returns>
        public bool ShowMain()
        {
            try
            {
                this.Main.Show();
                return true;
            }
            catch (Exception ex)
            {
                MLSort.Manager.App.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(ex),
                    MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        /// <summary>入力画面のリボンにする</summary>
        /// <param name="oActiveViewModel">入力画面のビューモデル</param>
        public void ActiveChangedInputRibbon(object oActiveViewModel)
        {
            Main.ViewModel.HomeCommand.AllCommandCanExecute();
            Main.ViewModel.WorkWindowCommand = oActiveViewModel;
        }

        /// <summary>ソート項目画面のリボンにする(入力画面のコマンドは外す)</summary>
        public void ActiveChangedSortItemRibbon()
        {
            Main.ViewModel.HomeCommand.AllCommandCanExecute();
            Main.ViewModel.WorkWindowCommand = null;
        }

        /// <summary>作業ウィンドウが無いときのリボンにする</summary>
        public void DeActiveRibbon()
        {
            Main.ViewModel.WorkWindowCommand = null;
        }

        /// <summary>作業ウィンドウをアクティブにする</summary>
        public void ActiveWorkWindowChangeRequest(EnumWorkWindow eWorkWindow, Boolean bRibbonSelectChange = true)
        {
            Main.ActiveWorkWindow(eWorkWindow);
        }

        /// <summary>ソート項目の一覧をアクティブにする</summary>
        public void ActiveListWindowChangeRequest()
        {
            Main.ActiveWorkWindow(EnumWorkWindow.SortItemView);
        }

        /// <summary>オブジェクトバーの選択を切り替える</summary>
        public void ChangeSelectObjectBar()
        {
            if (m_oObjectBar != null)
            {
                m_oObjectBar.ChangeSelectObjectBar();
            }
        }

        /// <summary>データパネルにフォーカスを移す</summary>
        public void SetFocusDataPanel()
        {
            Main.SetFocusDataPanel();
        }

        /// <summary>作業ウィンドウの表示サイズ</summary>
        public Size GetWorkWindowSize()
        {
            return Main.WorkWindowGroup.RenderSize;
        }

        /// <summary>クリップボードの変更を知らせる</summary>
        public void NotifyClipboardChanged()
        {
            EventHandler h = ClipboardChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        /// <summary>ファイルが開かれていない画面(作業ウィンドウを隠す)にする</summary>
        public void ShowCloseWindow()
        {
            Main.UpdateClosedScreen();
        }
        #endregion
    }
}
