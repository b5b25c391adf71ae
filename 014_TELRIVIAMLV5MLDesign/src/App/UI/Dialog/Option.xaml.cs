/*
 * Shows the options dialog, one settings page per category chosen in lstCategory, each bound to
 * the option object that Base_Loaded takes from the window's DataContext. btnOK_Click compares the
 * edited options with OldOption and moves the save to a background task. If the license is online,
 * that task first shows progress, disables the controls and sets m_bIsOptionUpdating, which makes
 * Option_Closing cancel any close. A failed save restores the controls and keeps the dialog open.
 * Otherwise the dialog closes with DialogResult true, but only after the cannot-close message has
 * been dismissed.
 */
using ML = TELRIVIA.MLV5.MLDesign;
using AppData = TELRIVIA.MLV5.MLDesign.App.Data;
using TELRIVIA.MLV5.Controls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Action = System.Action;

namespace TELRIVIA.MLV5.MLDesign.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>オプションパレットウィンドウ</summary>
    public partial class Option : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        //! ========================================================================================
        //! プロパティ

        /// <summary>オプションオリジナル情報</summary>
        public AppData.Option OldOption { get; set; }

        /// <summary>オプション情報変更の有無</summary>
        public bool IsOptionChanged { get; set; }

        /// <summary>オプション情報保存処理登録アクション</summary>
        public Action<AppData.Option> SaveOptionDataAction { get; set; }

        //! ========================================================================================
        //! メンバ変数

        /// <summary>オプション情報</summary>
        private AppData.Option m_oOption;

        /// <summary>オプション情報更新中かどうか</summary>
        private bool m_bIsOptionUpdating;

        /// <summary>閉じれない理由メッセージボックス表示中かどうか</summary>
        private bool m_bIsCannotCloseMessageBoxShowing;

        //! ========================================================================================
        //! ウィンドウ処理

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public Option()
        {
            InitializeComponent();
            // Closing is subscribed here so that closes from the title bar or from code are also
            // blocked while an update runs.
            this.Closing += new System.ComponentModel.CancelEventHandler(Option_Closing);
        }
        #endregion

        #region カテゴリー表示

        /// <summary>カテゴリー表示</summary>
        private void ShowCategory()
        {
            // Skips calls made before the window has finished initializing, such as selection
            // events raised while the XAML is still loading.
            if (!this.IsInitialized)
                return;

            // Each switch creates a fresh page, so edits survive only through the bound m_oOption.
            // If no item matches, the current page, guide text and HelpId are left unchanged.
            if (lstCategory.SelectedItem == itmBasic)
            {
                this.ctlContent.GuideText = GetString("StandardHeader.GuideText");
                scvPage.Content = new OptionPages.Basic();
                scvPage.DataContext = m_oOption.BasicSetting;
                this.HelpId = "MLDesign_Dialog_App_Option_Basic";
            }
            else if (lstCategory.SelectedItem == itmDefaultLayout)
            {
                // Unlike the other pages, this page is bound to the whole option object, not to
                // one of its sub-objects.
                this.ctlContent.GuideText = GetString("LayOutHeader.GuideText");
                scvPage.Content = new OptionPages.DefaultLayout();
                scvPage.DataContext = m_oOption;
                this.HelpId = "MLDesign_Dialog_App_Option_DefaultLayout";
            }
            else if (lstCategory.SelectedItem == itmDesignScreen)
            {
                this.ctlContent.GuideText = GetString("DesignHeader.GuideText");
                scvPage.Content = new OptionPages.DesignScreen();
                scvPage.DataContext = m_oOption.DesignScreen;
                this.HelpId = "MLDesign_Dialog_App_Option_DesignScreen";
            }
            else if (lstCategory.SelectedItem == itmAutoSave)
            {
                this.ctlContent.GuideText = GetString("AutoSaveHeader.GuideText");
                scvPage.Content = new OptionPages.AutoSave();
                scvPage.DataContext = m_oOption.AutoSave;
                this.HelpId = "MLDesign_Dialog_App_Option_AutoSave";
            }
        }
        #endregion

        #region イベント

        #region ウィンドウイベント

        #region Windowイベント(Loadedイベント)

        /// <summary>Loadedイベント</summary>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // The caller must set DataContext to an AppData.Option before the window loads.
            // Otherwise `as` yields null and ShowCategory's bindings fail.
            m_oOption = this.DataContext as AppData.Option;

            this.Title = GetString("Window.Title");
            ShowCategory();

            // フォーカスを合わせる。
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                lstCategory.Focus();
            }));
        }
        #endregion
        #endregion

        #region コントロールイベント

        #region リストボックスイベント

        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            ShowCategory();
        }
        #endregion

        #region Option_Closingイベント

        private void Option_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bIsOptionUpdating)
            {
                // The flag stays true while the message call runs. This lets the close scheduled
                // after a save wait until the message is gone.
                m_bIsCannotCloseMessageBoxShowing = true;
                Manager.App.ShowCannotCloseWindowMessageBox();
                m_bIsCannotCloseMessageBoxShowing = false;
                // Cancelling keeps the window open while a background save still uses its
                // controls.
                e.Cancel = true;
            }
        }

        #endregion

        #endregion

        #region ボタンイベント

        #region OKボタンイベント

        /// <summary>OKボタン</summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時のデータを格納しているRoutedEventArgsオブジェクト</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // カラープリンターが使用できない場合
            if (!ML.Manager.App.IsAvailableColorPrinter)
            {
                // 白黒プリンターを設定する。
                m_oOption.DesignSettings.DeviceType = Common.Design.EnumDeviceType.TelriviaPrinter;
            }

            this.DataContext = m_oOption;
            // Uses AppData.Option's Equals. If nothing changed, the save is skipped but the dialog
            // still closes with true.
            this.IsOptionChanged = !m_oOption.Equals(this.OldOption);
            // The visibilities are captured before the task changes them, so the failure path can
            // restore them exactly.
            var ePbeVisibility = pbeSaveOption.Visibility;
            var eLblVisibility = lblSaveOption.Visibility;

            // The save runs off the UI thread. Every control or flag change therefore goes through
            // Dispatcher.Invoke.
            _ = Task.Run(() =>
            {
                // オンラインライセンスの場合のみ
                if (ML.Manager.App.IsOnlineLicense)
                {
                    // Only online licenses show progress and set the updating flag. Offline saves
                    // run with the controls enabled and closing not blocked.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // パログレスバーとデータ保存メッセージを表示して、
                        pbeSaveOption.Visibility = Visibility.Visible;
                        lblSaveOption.Visibility = Visibility.Visible;

                        // 各ボタンを非活性状態にする。
                        grdContent.IsEnabled = false;
                        btnOK.IsEnabled = false;
                        btnCancel.IsEnabled = false;

                        // オプション情報更新中にする。
                        m_bIsOptionUpdating = true;
                    }));
                }

                // オプションを保存
                if (this.IsOptionChanged && SaveOptionDataAction != null)
                {
                    try
                    {
                        // The action runs on a thread-pool thread, not the UI thread.
                        SaveOptionDataAction(m_oOption);
                    }
                    catch (Exception ex)
                    {
                        // 保存に失敗した場合は表示と各ボタンを元に戻して、ダイアログを開いたままにする。
                        this.Dispatcher.Invoke(() =>
                        {
                            pbeSaveOption.Visibility = ePbeVisibility;
                            lblSaveOption.Visibility = eLblVisibility;
                            grdContent.IsEnabled = true;
                            btnOK.IsEnabled = true;
                            btnCancel.IsEnabled = true;
                            m_bIsOptionUpdating = false;
                            // The flag is cleared first, so the user can close or retry once the
                            // error has been shown.
                            HandleException(ex, true);
                        });
                        // Returning skips the close below, so the dialog stays open.
                        return;
                    }
                }

                // 保存後のUI処理
                this.Dispatcher.Invoke(() =>
                {
                    // A second background task polls every 100 ms while the cannot-close message
                    // is shown. This avoids blocking the UI thread that is displaying it.
                    _ = Task.Run(() =>
                    {
                        while (m_bIsCannotCloseMessageBoxShowing)
                        {
                            Task.Delay(100).Wait();
                        }

                        // This must be cleared before Close, or Option_Closing would cancel the
                        // close.
                        m_bIsOptionUpdating = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            DialogResult = true;
                            Close();
                        });
                    });
                });
            });
        }
        #endregion

        #region キャンセルボタンイベント

        /// <summary>Cancelボタン</summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時のデータを格納しているRoutedEventArgsオブジェクト</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // During an online save this button is disabled, so cancel cannot race with the save.
            DialogResult = false;
            Close();
        }
        #endregion

        #region ヘルプボタン

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is the one set by ShowCategory for the category currently shown.
                ML.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
        #endregion

        #endregion
    }
}
