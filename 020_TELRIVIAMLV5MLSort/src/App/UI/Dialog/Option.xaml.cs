/*
 * Code-behind for the option dialog. It edits the Option clone that the caller supplies as
 * DataContext, captured into m_oOption on load, and binds the auto-save page to that clone's
 * AutoSave part. On OK, change detection and the save callback run on a background task; for
 * online licenses the window is locked with a progress display, and Option_Closing refuses to
 * close while m_bIsOptionUpdating is set. The caller must set OldOption, DataContext and
 * SaveOptionDataAction before showing the dialog.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.App.Data;
using TELRIVIA.MLV5.MLSort.App.UI.OptionPages;
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TELRIVIA.MLV5.MLSort.App.UI.Dialog
{
    /// <summary>
    /// オプションウィンドウのコードビハインドです。
    /// </summary>
    public partial class Option : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        /// <summary>
        /// The edited options, taken from DataContext in Base_Loaded. Pages write into its parts
        /// directly.
        /// </summary>
        private Data.Option m_oOption;

        /// <summary>
        /// オプション更新中フラグ
        /// </summary>
        private bool m_bIsOptionUpdating = false;

        /// <summary>
        /// オプションウィンドウ閉じるメッセージがトリガで表示中?
        /// </summary>
        private bool m_bIsCannotCloseMessageBoxShowing = false;

        /// <summary>
        /// 変更前のデータを記録します
        /// </summary>
        public MLSort.App.Data.Option OldOption
        {
            // The caller's unedited baseline, compared with the edited options when OK is pressed.
            get;
            set;
        }
        /// <summary>
        /// OKを押すと変更が反映され保存されるかどうか確認する変数
        /// </summary>
        public bool IsOptionChanged
        {
            // EditOption reads this after the dialog closes to decide whether to adopt the edits.
            get;
            set;
        }
        /// <summary>
        /// オプションデータを保存する処理
        /// </summary>
        public Action<Data.Option> SaveOptionDataAction
        {
            // This is invoked on a thread-pool thread, not the UI thread.
            get;
            set;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public Option()
        {
            this.InitializeComponent();

            // Hooking Closing lets a save in progress block every kind of close, not only the
            // buttons.
            this.Closing += Option_Closing;
        }

        /// <summary>
        /// page遷移
        /// </summary>
        private void ShowCategory()
        {
            // Skips the work until the window's XAML has finished initializing, since the category
            // list can change selection before then.
            if (!IsInitialized)
            {
                return;
            }

            // Only the auto-save category is handled, so any other selection leaves the current
            // page in place.
            if (lstCategory.SelectedItem == itmAutoSave)
            {
                this.ctlContent.GuideText = this.GetString("AutoSaveHeader.GuideText");
                this.scvPage.Content = new AutoSave();
                // A fresh page is bound to the AutoSave part of the edited clone, so edits land
                // directly in m_oOption.
                this.scvPage.DataContext = m_oOption.AutoSave;

                // btnHelp_Click uses this id to open the matching help topic.
                this.HelpId = "MLSort_Dialog_App_Option_AutoSave";
            }
        }

        /// <summary>
        /// オプションデータを取得して、画面に反映します。
        /// </summary>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // This must run before ShowCategory, which reads m_oOption.AutoSave.
            m_oOption = this.DataContext as Data.Option;

            //Dialog表示
            this.Title = this.GetString("Window.Title");

            this.ShowCategory();

            // Focus is queued on the dispatcher so it runs after the current load work finishes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.lstCategory.Focus();
            }));
        }

        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            this.ShowCategory();
        }

        private void Option_Closing(object sender, CancelEventArgs e)
        {
            if (m_bIsOptionUpdating == false)
            {
                return;
            }

            // The flag stays set while the message box call runs. The OK task's close step polls
            // it and waits, so the dialog does not close underneath the message box.
            m_bIsCannotCloseMessageBoxShowing = true;
            TELRIVIA.MLV5.MLSort.Manager.App.ShowCannotCloseWindowMessageBox();
            m_bIsCannotCloseMessageBoxShowing = false;

            // While an update is running, every close attempt is cancelled.
            e.Cancel = true;
        }

        /// <summary>
        /// OKボタンが押されて、変更を反映し、閉じます
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Putting the edited object back in DataContext is what EditOption reads after the
            // dialog closes.
            this.DataContext = m_oOption;
            this.IsOptionChanged = !m_oOption.Equals(OldOption);

            // The save runs off the UI thread so the window can show progress. Every UI change is
            // marshalled back through Dispatcher.Invoke.
            _ = System.Threading.Tasks.Task.Run(() =>
              {
                  // Only online licenses lock the window and set the updating flag. Otherwise the
                  // save runs with the controls still enabled.
                  if (TELRIVIA.MLV5.MLSort.Manager.App.IsOnlineLicense)
                  {
                      this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.pbeSaveOption.Visibility = Visibility.Visible;
                            this.lblSaveOption.Visibility = Visibility.Visible;

                            this.grdContent.IsEnabled = false;

                            this.btnOK.IsEnabled = false;
                            this.btnCancel.IsEnabled = false;

                            // The flag is set on the UI thread, inside the same invoke that
                            // disables the buttons.
                            m_bIsOptionUpdating = true;
                        }));
                  }

                  // With no change, nothing is saved, but the dialog still closes with
                  // DialogResult true.
                  if (IsOptionChanged)
                  {
                      if (SaveOptionDataAction != null)
                      {
                          try
                          {
                              SaveOptionDataAction(m_oOption);
                          }
                          catch (Exception oException)
                          {
                              this.Dispatcher.Invoke(new Action(() =>
                                {
                                    // If the save throws, the lock is undone and the error is
                                    // shown. The return below skips closing, so the user can retry
                                    // or cancel.
                                    m_bIsOptionUpdating = false;

                                    this.pbeSaveOption.Visibility = Visibility.Collapsed;
                                    this.lblSaveOption.Visibility = Visibility.Collapsed;

                                    this.grdContent.IsEnabled = true;

                                    this.btnOK.IsEnabled = true;
                                    this.btnCancel.IsEnabled = true;

                                    this.HandleException(oException, true);
                                }));
                              return;
                          }
                      }
                  }

                  this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The close step moves to yet another task so the wait loop never blocks
                        // the UI thread.
                        _ = System.Threading.Tasks.Task.Run(() =>
                      {
                          while (m_bIsCannotCloseMessageBoxShowing)
                          {
                              // Polls every 100 ms until no cannot-close message box is open.
                              System.Threading.Tasks.Task.Delay(100).Wait();
                          }

                          // The flag is cleared before Close, so Option_Closing lets this close
                          // through.
                          m_bIsOptionUpdating = false;

                          this.Dispatcher.Invoke(new Action(() =>
                            {
                                // DialogResult true tells the caller that OK completed.
                                this.DialogResult = true;
                                this.Close();
                            }));
                      });
                  }));
              });
        }

        /// <summary>
        /// キャンセルボタンが押されて、変更を反映せずに閉じます。
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // false makes the caller discard the edits, and m_oOption is simply dropped.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// ヘルプボタンが押されて、ヘルプを開きます。
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the topic for the current page, using the HelpId that ShowCategory set.
                TELRIVIA.MLV5.MLSort.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                // A failure to open help is reported without closing the dialog.
                this.HandleException(oException, true);
            }
        }
    }
}
