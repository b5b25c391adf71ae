/*
 * Fronts the main window for the rest of the designer. The Main property creates UI.Main on first
 * access, and most members forward to it: data panel, visibility, active windows, status bar and
 * layout saving. The ActiveChanged ribbon methods share one sequence: enable home commands, hand
 * the active view model to WorkWindowCommand, then switch the ribbon; DeActiveRibbon disables
 * instead. An ObjectBar is created the first time ObjectBarPanel is set and updated through it
 * afterwards. Failures in creating or showing the main window go to the app manager's exception
 * handler and an error message box.
 */
using System;
using System.Windows;

//社内標準ライブラリの利用

//ライブラリ(合成機能等)のEntryPoint
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.MLDesign.Windows.UI;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Windows;


namespace TELRIVIA.MLV5.MLDesign.Windows
{
    /// <summary>
    /// アプリケーションの表示管理
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class Manager : CommonManagerBase
    {
        #region イベント
        /// <summary>
        /// クリップボード変更イベント
        /// </summary>
        public event EventHandler ClipboardChanged;
        #endregion

        #region フィールド
        //メインウィンドウで使用
        private Main m_oMain;

        //オブジェクトバーで使用
        private UI.ObjectBar m_oObjectBar;
        #endregion

        #region 定義
        /// <summary>
        /// Major and Minor pairs with the same numbers that the WindowLayoutAppVersion (1.0) and
        /// ApplicationDesignAppVersion (1.1) properties return further down.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ウインドウレイアウト情報ファイルのバージョン情報
            /// </summary>
            public struct WindowLayoutAppVersion
            {
                public const Int32 Major = 1;
                public const Int32 Minor = 0;
            }

            /// <summary>
            /// アプリケーションデザイン情報ファイルのバージョン情報
            /// </summary>
            public struct ApplicationDesignAppVersion
            {
                public const Int32 Major = 1;
                public const Int32 Minor = 1;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        { }
        #endregion

        #region プロパティ

        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public UI.Main Main
        {
            get
            {
                // Lazy creation: the window is built on first access. If construction throws, the
                // error is reported, m_oMain stays null and this getter returns null. The next
                // access then attempts construction again.
                if (m_oMain == null)
                {
                    try
                    {
                        //メインウィンドウを取得
                        m_oMain = new UI.Main();
                    }
                    catch (Exception ex)
                    {
                        TELRIVIA.MLV5.MLDesign.Manager.App.HandleException(ex, false);
                        // The message text is built from the caught exception; ShowMain repeats
                        // the same reporting pair.
                        MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(ex),
                        MessageBoxButton.OK, null, "#AppName#");
                    }
                }
                return m_oMain;
            }
        }

        /// <summary>
        /// データパネル非表示プロパティ
        /// </summary>
        public Visibility DataVisibility
        {
            get
            {
                // DataVisibility, DataPanel, ObjectBarPanel and ActiveWorkWindow all go through
                // Main, so reading or setting any of them can trigger creation of the main window.
                return this.Main.DataVisibility;
            }
            set
            {
                this.Main.DataVisibility = value;
            }
        }

        /// <summary>
        /// データパネル
        /// </summary>
        public DataPanelBase DataPanel
        {
            get
            {
                return this.Main.DataPanel;
            }
            set
            {
                this.Main.DataPanel = value;
            }
        }

        /// <summary>
        /// オブジェクトバーパネル
        /// </summary>
        /// <value></value>
        public System.Windows.Controls.Control ObjectBarPanel
        {
            get
            {
                return this.Main.ObjectBarPanel;
            }
            // The assigned value is not placed in the panel directly. It becomes ShowObjectBar of
            // a single ObjectBar that is created on the first set and reused afterwards, and that
            // ObjectBar is what Main receives. Reading the property back therefore yields the
            // ObjectBar, not the control that was assigned.
            set
            {
                //オブジェクトバーの取得
                if (m_oObjectBar == null)
                {
                    m_oObjectBar = new UI.ObjectBar();
                }

                m_oObjectBar.ShowObjectBar = value;
                this.Main.ObjectBarPanel = m_oObjectBar;
            }
        }

        /// <summary>
        /// アクティブワークウィンドウ
        /// </summary>
        public EnumWorkWindow ActiveWorkWindow
        {
            get { return Main.GetActiveWorkWindow(); }
        }

        /// <summary>
        /// ウインドウレイアウト情報ファイルのバージョン情報
        /// </summary>
        public Version WindowLayoutAppVersion
        {
            // A new Version is built on each read: 1.0 with build and revision 0, the same numbers
            // as Const.WindowLayoutAppVersion.
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// アプリケーションデザインファイルのバージョン情報
        /// </summary>
        public Version ApplicationDesignAppVersion
        {
            get { return new Version(1, 1, 0, 0); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Main表示
        /// </summary>
        /// <returns>表示に成功した場合は true</returns>
        public bool ShowMain()
        {
            // Any failure while creating or showing the window ends in the catch below, which
            // reports it and returns false instead of letting the exception reach the caller.
            try
            {
                //メインウィンドウを表示する
                this.Main.Show();
                return true;
            }
            catch (Exception ex)
            {
                TELRIVIA.MLV5.MLDesign.Manager.App.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(ex),
                MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        ////////////////////////////////////////////////////////////
        //Activeボタンのアクティブを変更する

        /// <summary>
        /// デザインのリボン表示を変更する
        /// </summary>
        /// <param name="oActiveViewModel">アクティブViewModel</param>
        public void ActiveChangedDesignRibbon(object oActiveViewModel)
        {
            //ホームコマンドの有効化
            Main.ViewModel.HomeCommand.AllCommandCanExecute();
            //ワークウインドウコマンドの切り替え
            Main.ViewModel.WorkWindowCommand = oActiveViewModel;
            //リボン切り替え
            Main.UpdateDesignRibbon(true);
        }

        /// <summary>
        /// テーブルのリボン表示を変更する
        /// </summary>
        /// <param name="oActiveViewModel">アクティブViewModel</param>
        public void ActiveChangedTableRibbon(object oActiveViewModel)
        {
            //ホームコマンドの有効化
            Main.ViewModel.HomeCommand.AllCommandCanExecute();
            //ワークウインドウコマンドの切り替え
            Main.ViewModel.WorkWindowCommand = oActiveViewModel;
            //リボン切り替え
            Main.UpdateDesignTableRibbon(true);
        }

        /// <summary>
        /// 入力域リボン表示
        /// </summary>
        /// <param name="oActiveViewModel">アクティブViewModel</param>
        public void ActiveChangedInputRibbon(object oActiveViewModel)
        {
            //ホームコマンドの有効化
            Main.ViewModel.HomeCommand.AllCommandCanExecute();
            //ワークウインドウコマンドの切り替え
            Main.ViewModel.WorkWindowCommand = oActiveViewModel;
            //リボン切り替え
            Main.UpdateInputRibbon(true);
        }

        /// <summary>
        /// デフォルトのリボンを表示
        /// </summary>
        public void DeActiveRibbon()
        {
            //ホームコマンドの無効化
            Main.ViewModel.HomeCommand.AllCommandCanInvalid();
            //リボン切り替え
            Main.DisableWorkWindowCommand();
            // Unlike the ActiveChanged methods, this one leaves WorkWindowCommand untouched. It
            // disables home and work-window commands first, then switches to the default ribbon.
            Main.UpdateDefaultRibbon();
        }

        /// <summary>
        /// アクティブワークウィンドウ変更依頼する
        /// </summary>
        /// <param name="eWorkWindow">ワークウィンドウ</param>
        /// <param name="bRibbonSelectChange">リボン切り替え</param>
        /// <returns>なし</returns>
        /// <remarks>
        /// ウインドウにアクティブが移ったときにリボンを表示する
        /// </remarks>
        public void ActiveWorkWindowChangeRequest(EnumWorkWindow eWorkWindow, Boolean bRibbonSelectChange = true)
        {
            // Forwards the requested work window to Main, which performs the activation.
            Main.ActiveWorkWindow(eWorkWindow);
        }

        /// <summary>
        /// リストウィンドウをアクティブにする
        /// </summary>
        public void ActiveListWindowChangeRequest(EnumListWindow eListWindow)
        {
            Main.ActiveListWindow(eListWindow);
        }

        /// <summary>
        /// オブジェクトバーの選択オブジェクトを切り替える
        /// </summary>
        public void ChangeSelectObjectBar()
        {
            // The object bar exists only after ObjectBarPanel has been set once. Before that, this
            // call and UpdateObjectBar do nothing.
            if (m_oObjectBar != null)
            {
                m_oObjectBar.ChangeSelectObjectBar();
            }
        }

        /// <summary>
        /// オブジェクトバーを更新する
        /// </summary>
        public void UpdateObjectBar()
        {
            if (m_oObjectBar != null)
            {
                m_oObjectBar.UpdateShowObjects();
            }
        }

        /// <summary>
        /// データパネルにフォーカスを設定する
        /// </summary>
        public void SetFocusDataPanel()
        {
            Main.SetFocusDataPanel();
        }

        /// <summary>
        /// ワークウィンドウの表示サイズ
        /// </summary>
        public Size GetWorkWindowSize()
        {
            // RenderSize is the size from the last WPF layout pass, so it reads 0 by 0 before the
            // work window group has been arranged.
            return Main.WorkWindowGroup.RenderSize;
        }

        /// <summary>
        /// クリップボードが変更
        /// </summary>
        /// <remarks>クリップボードの一覧を更新する</remarks>
        public void NotifyClipboardChanged()
        {
            // With no subscribers the event field is null, so the event is raised only when at
            // least one handler is attached. Handlers receive this manager as sender and empty
            // event args.
            if (ClipboardChanged != null)
            {
                ClipboardChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ステータスバー表示を更新する
        /// </summary>
        public void UpdateStatusBarDisplay()
        {
            Main.UpdateStatusBar();
        }

        /// <summary>
        /// ウインドウ設定ファイル保存
        /// </summary>
        public void SaveWindowDesign()
        {
            // Three separate saves run in this order. If one throws, the ones after it are skipped
            // and the exception goes to the caller.
            Main.SaveWindowDesign();
            Main.SaveAplicationDesign();
            Main.SaveServerDialogSettings();
        }

        /// <summary>
        /// 終了ボタン表示
        /// </summary>
        public void ShowCloseWindow()
        {
            //終了画面を表示する
            Main.UpdateClosedScreen(EnumFileType.Unknown);
        }

        #endregion
    }
}
