/*
 * Option settings dialog with three pages for font, external file, and print/preview settings,
 * each filled from the Data.Option passed to the constructor. The category list chooses the page
 * shown and the help topic used. On OK the pages are validated and their values merged back into
 * that option object. A clone of it is then saved through SaveOptionDataAction on a worker task,
 * and the dialog closes with DialogResult true only after a successful save. While the save runs,
 * m_bIsOptionUpdating blocks closing and m_bIsCannotCloseMessageBoxShowing delays the final close
 * until the warning box is dismissed.
 */
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.UI.OptionPages;
using TELRIVIA.MLV5.MLPresetMaintenance.App.Data;
using TELRIVIA.MLV5.MLPresetMaintenance.App.UI.OptionPages;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common;
using System.Threading.Tasks;

namespace TELRIVIA.MLV5.MLPresetMaintenance.App.UI.Dialog
{
    /// <summary>
    /// Option.xaml の相互作用ロジック
    /// </summary>
    public partial class Option : ThemedWindowBase
    {
        /// <summary>
        /// The same instance given to the constructor; GetOptionData writes the page values back
        /// into it and returns it, not a copy.
        /// </summary>
        private Data.Option m_Option;
        private SetAppearance m_oSetAppearance;
        private SetFile m_oSetFilePage;
        private SetPrintPreset m_oSetPrintPreset;

        /// <summary>
        /// オプション更新中かどうかを取得または設定する。
        /// </summary>
        private bool m_bIsOptionUpdating;

        /// <summary>
        /// オプション更新時にウィンドウを閉じられない場合のメッセージボックスが表示中かどうか。
        /// </summary>
        private bool m_bIsCannotCloseMessageBoxShowing;

        /// <summary>
        /// オリジナルのオプションデータを取得または設定する
        /// </summary>
        public Data.Option OldOption { get; set; }

        /// <summary>
        /// オプション設定を変更があったかを取得または設定する
        /// </summary>
        public bool IsOptionChanged { get; set; }

        /// <summary>
        /// オプション設定を保存する処理。
        /// </summary>
        public Func<Data.Option, bool> SaveOptionDataAction { get; set; }


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Option"/> class.
        /// Option constructor
        /// Option画面のコンストラクタ
        /// </summary>
        /// <param name="option">オプション設定データ</param>
        public Option(Data.Option option)
        {
            InitializeComponent();

            // フォントの名称・策定に影響するタイプフェースを取得する
            WindowsFontTypeFaces.GetInstance().LoadSystemTypefaces();

            // The reference is kept so GetOptionData can write the page edits back into this same
            // object.
            m_Option = option;

            m_oSetAppearance = new SetAppearance();
            m_oSetFilePage = new SetFile();
            m_oSetPrintPreset = new SetPrintPreset() { IsShownPrintAfterSettings = false };

            // フォント設定の表示項目の指定
            m_oSetAppearance.ViewModel = option.FontNameSettings;

            // ファイル設定の表示項目の指定
            m_oSetFilePage.ViewModel = new ExternalFileSettings();
            // The file page takes a fresh ExternalFileSettings wrapper, with the option's file
            // settings placed in its VariableFileSettings; GetOptionData reads them back from
            // there.
            m_oSetFilePage.ViewModel.VariableFileSettings = option.ExternalFileSettings;

            // プレビュー設定の表示項目の指定
            m_oSetPrintPreset.PagePreview = option.PrintSettings.PreviewType;

            // UI文字列の必注
            SetUIString();

            // Closing is routed through Option_Closing so that any close, including the title bar
            // button, is refused while a save is running.
            this.Closing += Option_Closing;
        }
        #endregion

        #region Properties

        private Data.Option MyData
        {
            get
            {
                // Yields null when the DataContext is not a Data.Option, which the
                // DataContextChanged handler treats as an error.
                return this.DataContext as Data.Option;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// データを取得する。
        /// </summary>
        /// <returns></returns>
        public Data.Option GetOptionData()
        {
            // Page edits are copied into m_Option only here; before this call the preview type
            // exists only in the print page.
            m_Option.FontNameSettings = m_oSetAppearance.ViewModel;
            m_Option.ExternalFileSettings = m_oSetFilePage.ViewModel.VariableFileSettings;
            m_Option.PrintSettings.PreviewType = m_oSetPrintPreset.PagePreview;
            return m_Option;
        }

        /// <summary>
        /// UI文字列を設定する。
        /// </summary>
        private void SetUIString()
        {
            this.Title = GetString("Window.Title");

            ItmFont.Content = m_oSetAppearance.OptionPageSelectorContent;
            ItmFile.Content = m_oSetFilePage.OptionPageSelectorContent;
            ItmPrint.Content = m_oSetPrintPreset.OptionPageSelectorContent;
        }

        /// <summary>
        /// オプションデータを表示する。
        /// </summary>
        private void ShowCategory()
        {
            // Items are matched by reference against the three list items; if none matches, the
            // page is cleared and the guide text and help id become empty.
            var item = this.lstCategory.SelectedItem;
            object content = null;
            string guideText = string.Empty;
            string helpId = string.Empty;

            // フォント設定の表示
            if (item == this.ItmFont)
            {
                content = this.m_oSetAppearance;
                guideText = this.m_oSetAppearance.OptionPageGuideText;
                helpId = "MLPresetMaintenance_Dialog_App_Option_Appearance";
            }

            // ファイル設定の表示
            if (item == this.ItmFile)
            {
                content = this.m_oSetFilePage;
                guideText = this.m_oSetFilePage.OptionPageGuideText;
                helpId = "MLPresetMaintenance_Dialog_App_Option_File";
            }

            // プレビュー設定の表示
            if (item == this.ItmPrint)
            {
                content = this.m_oSetPrintPreset;
                guideText = this.m_oSetPrintPreset.OptionPageGuideText;
                helpId = "MLPresetMaintenance_Dialog_App_Option_PrintPreset";
            }

            //選択されたカテゴリの内容を設定
            this.ctrlPage.Content = content;
            this.ctlContent.GuideText = guideText;
            // HelpId set here is what the Help button later passes to ShowHelp.
            this.HelpId = helpId;

        }

        /// <summary>
        /// オプションデータの正常をチェックする。
        /// </summary>
        /// <returns></returns>
        private bool DoValidate()
        {
            // Pages are checked in the order font, file, print, and checking stops at the first
            // page that fails.
            if (!m_oSetAppearance.DoValidate())
            {
                return false;
            }

            if (!m_oSetFilePage.DoValidate())
            {
                return false;
            }
            if (!m_oSetPrintPreset.DoValidate())
            {
                return false;
            }
            return true;
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// ウィンドウが表示された
        /// /Windows is displayed
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            ShowCategory();
            // The focus request is queued on the dispatcher, so it runs after this Loaded handler
            // has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.lstCategory.Focus();
            }));
        }
        /// <summary>
        /// Update when the Datacontext is changed by receiving information from the parent form.
        /// Datacontextが変更された時、"DataContextChanged"イベントを受け取り
        /// 変数へのバインディングを行う。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MyData == null)
            {
                // Any DataContext that is not a Data.Option, including null, throws here.
                throw new NullReferenceException();
            }

            m_oSetAppearance.DataContext = MyData.FontNameSettings;
            // For the file page this replaces the wrapper set in the constructor, because
            // SetFile.ViewModel reads and writes the same DataContext.
            m_oSetFilePage.DataContext = MyData.ExternalFileSettings;
            m_oSetPrintPreset.DataContext = MyData.PrintSettings;
        }
        /// <summary>
        /// 選択されたインデックスが変更された時、イベントを受け取り
        /// /When the selected index is changed, the event is received
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">RoutedEventArgs</param>
        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            ShowCategory();
        }

        /// <summary>
        /// ウィンドウが閉じられようとしている
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">CancelEventArgs</param>
        private void Option_Closing(object sender, CancelEventArgs e)
        {
            if (m_bIsOptionUpdating)
            {
                // オプション更新中はウィンドウを閉じられないようにする
                m_bIsCannotCloseMessageBoxShowing = true;
                MLPresetMaintenance.Manager.App.ShowCannotCloseWindowMessageBox();
                m_bIsCannotCloseMessageBoxShowing = false;
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// 「保存」ボタンがクリックされた
        /// /"Save" button is clicked
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved and the dialog stays open if any page fails validation.
            if (!DoValidate())
            {
                return;
            }

            // 取得まで値が変更されないようにクローン
            var oOption = GetOptionData().Clone();

            // 保存中は再操作・クローズできないようにする
            this.btnOK.IsEnabled = false;
            this.btnCancel.IsEnabled = false;
            // The flag is set on the UI thread before the worker starts, so a close attempt right
            // after the click is already cancelled.
            m_bIsOptionUpdating = true;

            // Saving runs off the UI thread; every UI change inside this task goes through
            // Dispatcher.Invoke.
            Task.Run(() =>
            {
                // サーバー接続の場合、別スレッドで処理を実行させる。
                if (MLPresetMaintenance.Manager.App.IsOnlineLicense == true)
                {
                    // With an online license the progress indicator is shown and the content grid
                    // disabled while the save runs.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // 更新中の状態を作る
                        this.pbeSaveOption.Visibility = Visibility.Visible;
                        this.lblSaveOption.Visibility = Visibility.Visible;

                        // ドキュメントを無効にする
                        this.grdContent.IsEnabled = false;
                        this.btnOK.IsEnabled = false;
                        this.btnCancel.IsEnabled = false;

                        m_bIsOptionUpdating = true;
                    }));
                }

                // オプションファイル保存
                bool bSaved = false;
                try
                {
                    bSaved = SaveOptionDataAction(oOption);
                }
                catch (Exception ex)
                {
                    // An exception from the save is reported on the UI thread and leaves bSaved
                    // false, so the controls are restored below.
                    this.Dispatcher.Invoke(new Action(() => HandleException(ex, true)));
                }

                if (!bSaved)
                {
                    // On failure the progress display is hidden, the controls are re-enabled and
                    // closing is allowed again, leaving the dialog open for another try.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.pbeSaveOption.Visibility = Visibility.Collapsed;
                        this.lblSaveOption.Visibility = Visibility.Collapsed;
                        this.grdContent.IsEnabled = true;
                        this.btnOK.IsEnabled = true;
                        this.btnCancel.IsEnabled = true;
                        m_bIsOptionUpdating = false;
                    }));
                    return;
                }

                // 非同期処理後に、UI部品へアクセスするときは "Dispatcher.Invoke" を使用する
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // A separate task waits, polling every 100 ms, while the cannot-close message
                    // box is showing; only then is the updating flag cleared and the window
                    // closed.
                    Task.Run(() =>
                    {
                        while (m_bIsCannotCloseMessageBoxShowing) Task.Delay(100).Wait();
                        // The flag must be cleared before Close, otherwise Option_Closing would
                        // cancel this close.
                        m_bIsOptionUpdating = false;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));
                    });
                }));
            });
        }

        /// <summary>
        /// 「キャンセル」ボタンがクリックされた
        /// /"Cancel" button is clicked
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // If a save is in progress, Option_Closing cancels this close.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// [ヘルプ] ボタンがクリックされた
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //マニュアルファイル軸に該当ページを表示する
                MLPresetMaintenance.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
