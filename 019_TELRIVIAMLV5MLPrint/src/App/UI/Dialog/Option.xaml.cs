/*
 * Edits application options in a dialog whose pages share one content area and are chosen from a
 * category list. The constructor copies input and print settings from the given option into the
 * page objects, and a DataContext change gives each page its part of the bound option. Picking a
 * category swaps the shown page, guide text and help id. OK clones the bound option, writes the
 * page values into the clone and passes it to SaveOptionDataAction on a worker thread, then
 * closes. During an online save, two flags shared with the Closing handler keep the window from
 * closing.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using TELRIVIA.MLV5.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Threading.Tasks;
using TELRIVIA.MLV5.Common.App.UI.OptionPages;

namespace TELRIVIA.MLV5.MLPrint.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// Option.xaml の相互作用ロジック
    /// </summary>
    public partial class Option : ThemedWindowBase
    {
        #region Field

        private MLPrint.App.Data.Option m_Option = null;
        /// <summary>
        /// Created in the constructor after InitializeComponent, so it is still null while the XAML
        /// is being loaded.
        /// </summary>
        private OptionPages.InputSetting m_oInputSetting = null;
        /// <summary>
        /// The page is created with IsShownPrintAfterSettings off.
        /// </summary>
        private SetPrintPreset m_oSetPrintPreset = null;
        private SetDateConvert m_oSetDateConvertPage = new SetDateConvert();
        private OptionPages.Other m_oOtherPage = new OptionPages.Other();
        /// <summary>
        /// Set only on the UI thread when an online save starts, and cleared once the save and any
        /// open cannot-close message box are done; while true, Option_Closing cancels every close.
        /// </summary>
        private Boolean m_bIsOptionUpdating = false;
        /// <summary>
        /// True only while Option_Closing is showing the cannot-close message; the OK worker polls
        /// it so the dialog is not closed while that call is still running.
        /// </summary>
        private volatile Boolean m_bIsCannotCloseMessageBoxShowing = false;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="option">指定した値</param>
        public Option(MLPrint.App.Data.Option option)
        {
            // WPFのコントロール初期化メソッド
            this.InitializeComponent();

            // xml側のoptionを保持しておく
            this.m_Option = option;

            // インプットデータ設定
            this.m_oInputSetting = new OptionPages.InputSetting();

            // プリント設定(ページのプレビュー)
            this.m_oSetPrintPreset = new SetPrintPreset()
            {
                IsShownPrintAfterSettings = false
            };

            //------------------------------
            // オプション画面に値パターンをセット
            //------------------------------
            // インプットデータ設定: 入力したデータを何に使うか
            this.m_oInputSetting.FilterCondition = option.InputSettings.FilterCondition;
            // インプットデータ設定: ソートや集約の条件
            this.m_oInputSetting.SortDataType = option.InputSettings.SortDataType;
            // インプットデータ設定: 部分一致の文字列の条件
            this.m_oInputSetting.NumericKeyPattern = option.InputSettings.NumericKeyPattern;
            // インプットデータ設定: 部分一致の動作
            this.m_oInputSetting.NumericKeyAction = option.InputSettings.NumericKeyAction;
            // プリント設定: プリントのプレビュー
            this.m_oSetPrintPreset.PagePreview = option.PrintSettings.PreviewType;

            // The print page's own selector caption is read here, so it must come after the page
            // object is created above.
            this.SetUIString();

            // Attached last, after the pages exist, so a close can only be blocked by a save
            // started later with OK.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Option_Closing);
        }

        #endregion

        #region Property

        /// <summary>
        /// XAMLで宣言したDataContext
        /// </summary>
        MLPrint.App.Data.Option MyData
        {
            // A DataContext that is not an Option gives null here.
            get { return base.DataContext as MLPrint.App.Data.Option; }
        }

        /// <summary>
        /// 変更前のオプション設定情報
        /// </summary>
        public MLPrint.App.Data.Option OldOption
        {
            get;
            set;
        }

        /// <summary>
        /// オプション設定を変更したか？
        /// </summary>
        public Boolean IsOptionChanged
        {
            get;
            set;
        }

        /// <summary>
        /// OK押下時にオプション設定情報の保存を行うアクション
        /// </summary>
        public Action<MLPrint.App.Data.Option> SaveOptionDataAction
        {
            get;
            set;
        }

        #endregion

        #region Method

        /// <summary>
        /// オプション各画面より設定値を取得する
        /// </summary>
        /// <param name="option">指定した値</param>
        /// <returns>取得できた値</returns>
        public MLPrint.App.Data.Option GetOptionData(MLPrint.App.Data.Option option)
        {
            // インプットデータ設定: 入力したデータを何に使うか
            option.InputSettings.FilterCondition = this.m_oInputSetting.FilterCondition;
            // インプットデータ設定: ソートや集約の条件
            option.InputSettings.SortDataType = this.m_oInputSetting.SortDataType;
            // インプットデータ設定: 部分一致の文字列の条件
            option.InputSettings.NumericKeyPattern = this.m_oInputSetting.NumericKeyPattern;
            // インプットデータ設定: 部分一致の動作
            option.InputSettings.NumericKeyAction = this.m_oInputSetting.NumericKeyAction;
            // プリント設定: プリントのプレビュー
            option.PrintSettings.PreviewType = this.m_oSetPrintPreset.PagePreview;

            // The same instance that was passed in is returned after its fields are overwritten,
            // so callers may ignore the return value.
            return option;
        }

        /// <summary>
        /// 表示文言の設定
        /// </summary>
        private void SetUIString()
        {
            // Only the title and the date and print selector captions are set here; the other
            // category items keep their XAML content.
            this.Title = base.GetString("Window.Title");
            this.itmDate.Content = this.m_oSetDateConvertPage.OptionPageSelectorContent;
            this.itmPrintSetting.Content = this.m_oSetPrintPreset.OptionPageSelectorContent;
        }

        /// <summary>
        /// ページの切り替え
        /// </summary>
        private void ShowCategory()
        {
            // Selection events can fire while the XAML is still loading; returning early stops
            // them from switching pages then, and Loaded calls this method again to show the first
            // page.
            if (!base.IsInitialized)
            {
                return;
            }

            // Items are compared by reference. If no known item is selected, the current page,
            // guide text and help id stay as they are.
            if (this.lstCategory.SelectedItem == this.itmDate)
            {
                this.ctlContent.GuideText = this.m_oSetDateConvertPage.OptionPageGuideText;
                this.ctrlPage.Content = this.m_oSetDateConvertPage;
                // This help id is what btnHelp_Click passes to the help viewer.
                this.HelpId = "MLPrint_Dialog_App_Option_Date";
            }
            else if (this.lstCategory.SelectedItem == this.itmInputSetting)
            {
                this.ctlContent.GuideText = base.GetString("InputSettingHeader.GuideText");
                this.ctrlPage.Content = this.m_oInputSetting;
                this.HelpId = "MLPrint_Dialog_App_Option_InputSetting";
            }
            else if (this.lstCategory.SelectedItem == this.itmPrintSetting)
            {
                this.ctlContent.GuideText = base.GetString("PrintSettingHeader.GuideText");
                this.ctrlPage.Content = this.m_oSetPrintPreset;
                this.HelpId = "MLPrint_Dialog_App_Option_PrintSetting";
            }
            else if (this.lstCategory.SelectedItem == this.itmOther)
            {
                this.ctlContent.GuideText = base.GetString("OtherHeader.GuideText");
                this.ctrlPage.Content = this.m_oOtherPage;
                this.HelpId = "MLPrint_Dialog_App_Option_Other";
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Load時のイベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void ThemedWindowBase_Loaded(Object sender, RoutedEventArgs e)
        {
            // ページの切り替え
            this.ShowCategory();

            // リストボックスにフォーカスを当てる
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued through BeginInvoke instead of called directly, so focus is set after the
                // dispatcher has handled the work already queued during loading.
                this.lstCategory.Focus();
            }));
        }

        /// <summary>
        /// DataContextChanged時のイベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void ThemedWindowBase_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting DataContext to null, or to any object that is not an Option, ends up here.
            if (this.MyData == null)
            {
                throw new NullReferenceException();
            }

            // 日付変換設定
            this.m_oSetDateConvertPage.DataContext = this.MyData.DateConvertSettings;
            // インプットデータ設定
            this.m_oInputSetting.DataContext = this.MyData.InputSettings;
            // プリント設定
            this.m_oSetPrintPreset.DataContext = this.MyData.PrintSettings;
        }

        /// <summary>
        /// SelectedIndexChanged時のイベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void lstCategory_SelectedIndexChanged(Object sender, RoutedEventArgs e)
        {
            // ページの切り替え
            this.ShowCategory();
        }

        #endregion

        #region Inherits Event

        /// <summary>
        /// クローズイベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void Option_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // オプション保存中の場合、クローズさせない
            if (this.m_bIsOptionUpdating)
            {
                // Raised before the message is shown so that a finished save waits in btnOK_Click
                // instead of closing the window underneath it.
                m_bIsCannotCloseMessageBoxShowing = true;

                Manager.App.ShowCannotCloseWindowMessageBox();

                m_bIsCannotCloseMessageBoxShowing = false;

                // Every close attempt made during an online save is cancelled, including the
                // title-bar close button and Cancel.
                e.Cancel = true;
            }
        }

        #endregion

        #region Control Event

        /// <summary>
        /// OKボタン押下時のイベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void btnOK_Click(Object sender, RoutedEventArgs e)
        {
            // ●データの保存
            // コピーを作る（このOptionFormで設定したものはコピーに入っている)
            MLPrint.App.Data.Option oOption = this.MyData.Clone();
            // Page values overwrite the matching fields of the clone, so the bound MyData stays
            // unchanged until the save action handles the clone.
            this.GetOptionData(oOption);

            // The save runs off the UI thread. UI changes are made only inside Dispatcher.Invoke.
            Task.Run(() =>
            {
                // オンライン接続の場合
                if (Manager.App.IsOnlineLicense)
                {
                    // The progress bar, the disabled buttons and the updating flag are used only
                    // for an online license. Offline, none of them change, and closing is not
                    // blocked during the save.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // プログレスバーを表示する
                        this.pbeSaveOption.Visibility = Visibility.Visible;
                        this.lblSaveOption.Visibility = Visibility.Visible;
                        this.grdContent.IsEnabled = false;
                        this.btnOK.IsEnabled = false;
                        this.btnCancel.IsEnabled = false;
                        // From here on, Option_Closing cancels any attempt to close until the flag
                        // is cleared below.
                        m_bIsOptionUpdating = true;
                    }));
                }

                // オプション設定情報の保存アクションを呼び出す
                SaveOptionDataAction.Invoke(oOption);

                // Runs after SaveOptionDataAction has returned on the worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // A new task is used so the UI thread is not blocked while the loop below
                    // waits.
                    Task.Run(() =>
                    {
                        // Polls every 100 ms until the cannot-close message from Option_Closing
                        // has been dismissed. Closing the dialog while that call is still running
                        // would re-enter the Closing handler.
                        while (m_bIsCannotCloseMessageBoxShowing) { Task.Delay(100).Wait(); }

                        // Cleared before Close, because otherwise Option_Closing would cancel the
                        // close itself when the save was online.
                        this.m_bIsOptionUpdating = false;

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Setting DialogResult to true is what reports OK to the code that
                            // opened the dialog.
                            this.DialogResult = true;
                            base.Close();
                        }));
                    });
                }));
            });
        }

        /// <summary>
        /// キャンセルボタン押下時イベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void btnCancel_Click(Object sender, RoutedEventArgs e)
        {
            // Nothing is saved here: the page values were written only to the controls, and the
            // bound MyData is left as it was.
            base.DialogResult = false;
            base.Close();
        }

        /// <summary>
        /// ヘルプボタン押下時イベント
        /// </summary>
        /// <param name="sender">指定した値</param>
        /// <param name="e">指定した値</param>
        private void btnHelp_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                // ヘルプの表示
                Manager.App.ShowHelp(base.HelpId);
            }
            catch (Exception ex)
            {
                // A failure to show help is handled here rather than left to escape the click
                // handler.
                this.HandleException(ex, true);
            }
        }

        #endregion
    }
}
