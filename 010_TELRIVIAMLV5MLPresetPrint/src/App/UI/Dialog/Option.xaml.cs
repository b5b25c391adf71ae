/*
 * Runs the options dialog. Five option pages are built from the Option object passed in. Picking
 * an entry in the category list shows that page, its guide text and its help topic. OK validates
 * every page, writes the page values back into that same object and hands it to
 * SaveOptionDataAction on a background task. While the save runs, close requests are refused with
 * a warning. The final close waits until that warning is gone, then sets DialogResult to the save
 * result. Cancel closes with DialogResult false without calling GetOptionData.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.OptionPages;
using TELRIVIA.MLV5.MLPresetPrint.App.Data;
using TELRIVIA.MLV5.MLPresetPrint.App.UI.OptionPages;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetPrint.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Option.xaml の相互作用ロジック
    /// </summary>
    public partial class Option : Controls.ThemedWindowBase
    {
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        public Data.Option OldOption { get; set; }
        public bool IsOptionChanged { get; set; }
        /// <summary>
        /// This must be set before OK is pressed. It runs on a worker thread with the options to
        /// save, and its return value becomes DialogResult. If it throws, the error is reported and
        /// the dialog closes with false.
        /// </summary>
        public Func<Data.Option, bool> SaveOptionDataAction { get; set; }


        /// <summary>
        /// This is the caller's own instance. GetOptionData writes into it and returns it, so the
        /// caller's object is changed in place rather than copied.
        /// </summary>
        private Data.Option m_Option;
        private SetAppearance m_oSetAppearance;
        private OptionPages.SetInput m_oSetInput;
        private TELRIVIA.MLV5.Common.App.UI.OptionPages.SetPrintPreset m_oSetPrintPreset;
        private SetDateConvert m_oSetDateConvert;
        private OptionPages.SetOther m_oSetOther;
        /// <summary>
        /// Set on the UI thread once the save starts, and cleared on a worker thread just before
        /// the dialog closes. While it is true, Option_Closing cancels every close
        /// request.
        /// </summary>
        private bool m_bIsOptionUpdating = false;
        /// <summary>
        /// This is true only while Option_Closing is showing its cannot-close warning. The closing
        /// task polls it, so Close is never called during that call.
        /// </summary>
        private bool m_bIsCannotCloseMessageBoxShowing = false;
        private Data.Option MyData
        {
            get {  return DataContext as Data.Option; }
        }

        public Option(Data.Option option)
        {
            InitializeComponent();

            TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().LoadSystemTypefaces();

            m_Option = option;
            m_oSetAppearance = new SetAppearance();
            m_oSetInput = new OptionPages.SetInput();
            m_oSetPrintPreset = new TELRIVIA.MLV5.Common.App.UI.OptionPages.SetPrintPreset() { IsShownPrintAfterSettings = true };
            m_oSetDateConvert = new SetDateConvert();
            m_oSetOther = new OptionPages.SetOther();

            // The appearance and input pages get the option's sub-objects as ViewModel. The print
            // page is given two values one by one, and GetOptionData copies them back.
            m_oSetAppearance.ViewModel = option.FontNameSettings;
            m_oSetInput.ViewModel = option.InputSettings;
            m_oSetPrintPreset.PagePreview = option.PrintSettings.PreviewType;
            m_oSetPrintPreset.DeleteReservations = option.PrintSettings.DeleteReservations;
            m_oSetDateConvert.DataContext = option.DateConvertSettings;
            // The other page is bound to PrintSettings as a whole, but GetOptionData reads only
            // RestoreToSystemDate back from it.
            m_oSetOther.DataContext = option.PrintSettings;

            SetUIString();
            // This only selects the first category. ShowCategory fills the page area when the
            // window has loaded.
            lstCategory.SelectedItem = lstItemAppearance;

            // The handler is subscribed so that a close request during a save can be refused.
            Closing += Option_Closing;
        }


        /// <summary>
        /// 在印オプションのデータ
        /// </summary>
        public Data.Option GetOptionData()
        {
            // Writes each page's values into m_Option and returns that same instance. The date
            // page's DataContext is cast with as, so a context of another type stores null. The
            // other page's context is dereferenced directly and must be a PrintOperationSettings.
            m_Option.FontNameSettings = m_oSetAppearance.ViewModel;
            m_Option.InputSettings = m_oSetInput.ViewModel;
            m_Option.PrintSettings.PreviewType = m_oSetPrintPreset.PagePreview;
            m_Option.PrintSettings.DeleteReservations = m_oSetPrintPreset.DeleteReservations;
            m_Option.DateConvertSettings = m_oSetDateConvert.DataContext as TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings;
            m_Option.PrintSettings.RestoreToSystemDate = (m_oSetOther.DataContext as Data.Option.PrintOperationSettings).RestoreToSystemDate;            

            return m_Option;
        }


        /// <summary>
        /// UI上の文字列を設定する(アプリケーションリソースのストリング定義を適用)。
        /// </summary>
        private void SetUIString()
        {
            this.Title = GetString("Window.Title");

            this.lstItemAppearance.Content = m_oSetAppearance.OptionPageSelectorContent;
            this.lstItemInput.Content = m_oSetInput.OptionPageSelectorContent;
            this.lstItemPrintPreset.Content = m_oSetPrintPreset.OptionPageSelectorContent;
            this.lstItemReplaceDate.Content = m_oSetDateConvert.OptionPageSelectorContent;
            this.lstItemOther.Content = m_oSetOther.OptionPageSelectorContent;
        }

        /// <summary>
        /// 選択されたカテゴリに合わせてUIを表示する。
        /// </summary>
        private void ShowCategory()
        {
            // The selected item is compared by reference with the five list items. If it matches
            // none of them, content stays null and the guide text and help id stay empty, which
            // blanks the page area.
            object item = this.lstCategory.SelectedItem;
            object content = null;
            string guideText = string.Empty;
            string helpId = string.Empty;
            if (item == this.lstItemAppearance)
            {
                content = m_oSetAppearance;
                guideText = m_oSetAppearance.OptionPageGuideText;
                helpId = "MLPresetPrint_Dialog_App_Option_Appearance";
            }
            else if (item == this.lstItemInput)
            {
                content = m_oSetInput;
                guideText = m_oSetInput.OptionPageGuideText;
                helpId = "MLPresetPrint_Dialog_App_Option_Input";
            }
            else if (item == this.lstItemPrintPreset)
            {
                content = m_oSetPrintPreset;
                guideText = m_oSetPrintPreset.OptionPageGuideText;
                helpId = "MLPresetPrint_Dialog_App_Option_PrintPreset";
            }
            else if (item == this.lstItemReplaceDate)
            {
                content = m_oSetDateConvert;
                guideText = m_oSetDateConvert.OptionPageGuideText;
                helpId = "MLPresetPrint_Dialog_App_Option_Date";
            }
            else if (item == this.lstItemOther)
            {
                content = m_oSetOther;
                guideText = m_oSetOther.OptionPageGuideText;
                helpId = "MLPresetPrint_Dialog_App_Option_Other";
            }

            this.ctrlPage.Content = content;
            this.ctlContent.GuideText = guideText;
            this.HelpId = helpId;
        }

        /// <summary>
        /// 画面の検証を実施する。
        /// </summary>
        private bool DoValidate()
        {
            //外観に関するチェック
            if (!m_oSetAppearance.DoValidate())
            {
                // Pages are checked in list order, and the first one that fails ends the check.
                // Later pages are not validated, and OK returns without saving.
                return false;
            }

            //入力に関するチェック
            if (!m_oSetInput.DoValidate())
            {
                return false;
            }

            //印刷プレビューに関するチェック
            if (!m_oSetPrintPreset.DoValidate())
            {
                return false;
            }

            //日付変換に関するチェック
            if (!m_oSetDateConvert.DoValidate())
            {
                return false;
            }

            //その他のチェック
            if (!m_oSetOther.DoValidate())
            {
                return false;
            }

            // This is reached only when all five pages have passed.
            return true;
        }

        /// <summary>
        /// ダイアログが表示された直後に実行する処理を定義します。
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the page for the category that the constructor selected.
            ShowCategory();

            // The focus call is queued with BeginInvoke, so it runs after this Loaded handler
            // returns.
            Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    //ダイアログにフォーカスを設定する
                    this.lstCategory.Focus();
                }));
        }



        /// <summary>
        /// ダイアログが再利用された場合、データをセットし直します。
        /// </summary>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 選択されたカテゴリが変更された場合に実行する処理を定義します。
        /// </summary>
        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Each selection change replaces the page, the guide text and HelpId together.
            ShowCategory();
        }

        private void Option_Closing(object sender, CancelEventArgs e)
        {
            // Closing is allowed unless a save is in progress.
            if (m_bIsOptionUpdating == false)
            {
                // With no save running, the close goes ahead. This covers Cancel, and also the
                // final close after a save, because the flag is cleared before that Close call.
                return;
            }

            //Windows の [閉じるボタン]が 押されたら 警告メッセージを表示する
            m_bIsCannotCloseMessageBoxShowing = true;
            // The flag stays true for the whole call, so the closing task waits until the warning
            // call returns.
            Manager.App.ShowCannotCloseWindowMessageBox();
            m_bIsCannotCloseMessageBoxShowing = false;
            // Cancelling the close keeps the dialog open, and the save carries on.
            e.Cancel = true;
        }


        /// <summary>
        /// ヘルプボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is whatever ShowCategory set last. Errors go to HandleException rather
                // than escaping the click handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch(Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        /// <summary>
        /// OKボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //入力チェックを実施
            if (!this.DoValidate())
            {
                return;
            }

            Data.Option option = m_Option.Clone();
            // GetOptionData returns m_Option itself, so option refers to the caller's object from
            // here on.
            option = GetOptionData();

            // 保存中は再操作・クローズできないようにする
            this.btnOK.IsEnabled = false;
            this.btnCancel.IsEnabled = false;
            m_bIsOptionUpdating = true;

            Task.Run(() =>
            {
                // The busy indicator appears and the pages are disabled only for an online licence.
                // Otherwise the save runs with only OK and Cancel disabled.
                if (Manager.App.IsOnlineLicense)
                {
                    // Dispatcher.Invoke blocks the worker until these UI changes are applied, so
                    // the progress indicator is visible before the save call starts.
                    Dispatcher.Invoke(() =>
                    {
                        // ライセンス認証の場合、オンラインのため操作を無効にしてサーバに接続
                        this.pbeSaveOption.Visibility = Visibility.Visible;
                        this.lblSaveOption.Visibility = Visibility.Visible;
                        this.grdContent.IsEnabled = false;
                        this.btnOK.IsEnabled = false;
                        this.btnCancel.IsEnabled = false;

                        m_bIsOptionUpdating = true;
                    });
                }

                //入力した値で印刷アプリケーション動作オプションを更新
                bool isSaved = false;
                try
                {
                    // Runs on the worker thread, so the window keeps processing messages. If the
                    // call throws, isSaved stays false.
                    isSaved = SaveOptionDataAction.Invoke(option);
                }
                catch (Exception ex)
                {
                    // The error is shown on the UI thread, and the worker waits there until
                    // HandleException returns. The dialog then closes with false.
                    Dispatcher.Invoke(() => this.HandleException(ex, true));
                }
                // The close sequence is started as a separate task from the UI thread. The polling
                // below therefore never blocks the dispatcher, which must stay free while the
                // warning is open.
                Dispatcher.Invoke(
                    () =>
                    {
                        Task.Run(() =>
                        {
                            // Polls every 100 ms so the dialog does not close while a cannot-close
                            // warning is still being shown.
                            while (m_bIsCannotCloseMessageBoxShowing)
                            {
                                Task.Delay(100).Wait();
                            }

                            //ダイアログのダイアログ結果に保存結果をセットし、ダイアログを閉じる
                            m_bIsOptionUpdating = false;
                            // The flag is already false at this point, so Option_Closing lets this
                            // Close through.
                            Dispatcher.Invoke(() =>
                            {
                                // DialogResult tells the ShowDialog caller whether the save
                                // succeeded.
                                this.DialogResult = isSaved;
                                this.Close();
                            });
                        });
                    });
            });
        }

        /// <summary>
        /// OkCommand が実行できるかどうかを判定します。
        /// </summary>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This always returns true, so the command itself never blocks OK. During a save, only
            // the disabled buttons stop it.
            e.CanExecute = true;
        }


        /// <summary>
        /// キャンセルボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Neither GetOptionData nor SaveOptionDataAction runs. Option_Closing lets this close
            // through because no save is in progress.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// CancelCommand が実行できるかどうかを判定します。
        /// </summary>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

    }

}
