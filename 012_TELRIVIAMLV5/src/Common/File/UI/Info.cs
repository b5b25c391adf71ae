/*
 * Provides a file information dialog with five pages: general, reference path, counter, history
 * and output file version. A category list picks which page sits in the content panel, and each
 * pick also sets the guide text and the help topic for the running application type. The dialog's
 * DataContext carries a FileInfoDisplayItem. A clone of it is saved when the window loads. The OK
 * button compares the current item with that clone to warn about an older output format, and to
 * drop saved test print parameters when the format itself changed.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.File.UI
{
    /// <summary>
    /// ファイル情報ダイアログクラス
    /// </summary>
    public partial class Info
    {
        #region メンバー定義
        /// <summary>
        /// The page controls are created once and reused, so moving between categories swaps the
        /// same instances in and out and keeps each page's state.
        /// </summary>
        private InfoPages.General m_oGeneral = new InfoPages.General();
        private InfoPages.ReferPath m_oReferPath = new InfoPages.ReferPath();
        private InfoPages.Counter m_oCounter = new InfoPages.Counter();
        private InfoPages.History m_oHistory = new InfoPages.History();
        private InfoPages.OutputFileVersion m_oOutputFileVersion = new InfoPages.OutputFileVersion();
        #endregion

        #region プロパティ
        /// <summary>
        /// ファイル情報
        /// </summary>
        private FileInfoDisplayItem MyData
        {
            get
            {
                // This is null when the DataContext is not a FileInfoDisplayItem, and the
                // DataContextChanged handler checks for that case.
                return this.DataContext as FileInfoDisplayItem;
            }
        }
        /// <summary>
        /// ファイル情報のコピー
        /// </summary>
        private FileInfoDisplayItem OldData { get; set; }

        /// <summary>
        /// パス設定ページの表示有無
        /// </summary>
        public bool IsPathSetting
        {
            get
            {
                // Only Visible counts as shown, so a Collapsed or Hidden item both read as false.
                return this.lbeiReferPath.Visibility == Visibility.Visible;
            }
            set
            {
                if (value)
                    this.lbeiReferPath.Visibility = Visibility.Visible;
                else
                    this.lbeiReferPath.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 表示するアプリケーション種別
        /// </summary>
        public Common.App.EnumApplicationType ApplicationType { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Info()
        {
            //Initialize
            InitializeComponent();

            //タイトルを設定
            this.Title = GetString("Window.Title");

            // The global application type is used here, not the ApplicationType property. In
            // MLPrint the dialog is view only: the path page entry and the OK button are hidden
            // and Cancel is relabelled as Close.
            if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
            {
                //パス設定ページ非表示
                this.lbeiReferPath.Visibility = Visibility.Hidden;
                //OKボタン非表示
                this.btnOK.Visibility = Visibility.Hidden;
                //キャンセルのテキストをクローズに
                this.btnCancel.Content = this.GetString("BtnClose.Content");
            }

            // Shows the page for whatever index the category list starts with. If nothing is
            // selected, no switch case matches and the panel stays empty.
            this.ShowCategory();
        }

        #region イベント定義
        /// <summary>
        /// ファイル情報が変わった時に呼び出されるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //データの内容
            if (this.MyData == null)
            {
                // With no file data the counter and history grids are cleared, so they show
                // nothing from a previous DataContext.
                this.m_oCounter.dxggrdCounter.ItemsSource = null;
                this.m_oHistory.dxggrdHistory.ItemsSource = null;
            }
            else
            {
                // The grids are bound to the same collection objects that MyData holds, not to
                // copies made here.
                this.m_oCounter.dxggrdCounter.ItemsSource = this.MyData.Counters;
                this.m_oHistory.dxggrdHistory.ItemsSource = this.MyData.Historys;
            }
        }

        /// <summary>
        /// 大項目の選択が変わった時に呼び出されるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstCategory_SelectedIndexChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowCategory();
        }

        /// <summary>
        /// OKボタンを押した時に呼び出されるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // 出力ファイルバージョン変更前のバージョン呼び出し判定用
            bool FileFormatBool = false;
            //ファイルフォーマットの変更有無
            bool FileFormatChange = false;

            // A warning is raised when the format goes down, or when the format stays the same and
            // the output version goes down. For example, format 3 to 2 warns, and format 3 version
            // 5 to format 3 version 4 warns. Format 1 to 2 does not warn. OldData comes from the
            // Loaded handler, so this comparison depends on Loaded having run with data present.
            if ((MyData.FileInfoSettings.FileFormat < OldData.FileInfoSettings.FileFormat) ||
                ((MyData.FileInfoSettings.FileFormat == OldData.FileInfoSettings.FileFormat) && (MyData.FileInfoSettings.OutputFileVersion < OldData.FileInfoSettings.OutputFileVersion)))
            {
                FileFormatBool = true;
            }

            // 出力ファイルバージョン変更前の処理
            if (FileFormatBool)
            {
                // The message box has only an OK button, so it only informs the user. The dialog
                // still closes with a true result afterwards.
                MessageBoxBase.ShowWarnningLevelMessage(
                GetString("MessageBoxText.W_FileVersionChanged"),
                MessageBoxButton.OK,
                null,
                "#AppName#");
            }

            // シナリオファイルの出力ファイル情報から保持していたテスト印字パラメータを破棄する
            FileFormatChange = (MyData.FileInfoSettings.FileFormat != OldData.FileInfoSettings.FileFormat);
            // Any change of format counts here, upward or downward, unlike the warning check
            // above, which only looks at decreases.
            if (FileFormatChange)
            {
                // This checks the ApplicationType property set by the caller, not the global
                // application type used elsewhere in the dialog.
                if (ApplicationType == Common.App.EnumApplicationType.MLDesign)
                {
                    TELRIVIA.MLV5.Manager.Print.ResetPreviousTestPrintParam();
                }
            }

            // A true result tells the caller to accept the edited MyData. Cancel leaves the result
            // unset.
            this.DialogResult = true;

            this.Close();
        }

        /// <summary>
        /// ヘルプボタンを押した時に呼ばれるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is whatever ShowCategory last assigned for the selected page and
                // application type.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 画面生成時に呼ばれるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //レイアウト完了後にフォーカスをあてる
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                // BeginInvoke queues the focus call on the dispatcher, so it runs after the
                // current loading work and the list can take focus once layout is done.
                this.lstCategory.Focus();
            }));

            //現在の設定をコピーしておく
            this.OldData = this.MyData.Clone() as FileInfoDisplayItem;
        }

        /// <summary>
        /// 大項目の選択が変わった時に呼び出されるイベント
        /// </summary>
        private void ShowCategory()
        {
            string guideText;

            // This guard skips page switching when the selection event fires before the window has
            // finished initializing and the panel and guide controls may not be ready.
            if (this.IsInitialized == false)
                return;

            // The switch cases follow the order of the entries in the category list: 0 general, 1
            // reference path, 2 counter, 3 history, 4 output file version.
            switch (this.lstCategory.SelectedIndex)
            {
                case 0:
                    this.ctlContent.GuideText = this.GetString("HeaderGeneral.GuideText");

                    //ページをセットする
                    this.ctlPanel.Content = this.m_oGeneral;

                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
                        this.HelpId = "MLDesign_Dialog_File_Info_General";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        this.HelpId = "MLSort_Dialog_File_Info_General";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
                        this.HelpId = "MLPrint_Dialog_File_Info_General";

                    break;

                case 1:
                    // Only MLSort uses its own guide text key for the path page, and every other
                    // application type shares the generic one.
                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        guideText = "MLSort.HeaderReferPath.GuideText";
                    else
                        guideText = "HeaderReferPath.GuideText";

                    this.ctlContent.GuideText = this.GetString(guideText);

                    //ページをセットする
                    this.ctlPanel.Content = this.m_oReferPath;

                    // No help topic is set for MLPrint on this page, so HelpId keeps its previous
                    // value. In MLPrint this page's list entry is hidden anyway.
                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
                        this.HelpId = "MLDesign_Dialog_File_Info_ReferPath";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        this.HelpId = "MLSort_Dialog_File_Info_ReferPath";

                    break;

                case 2:
                    //【カウンタ】
                    this.ctlContent.GuideText = this.GetString("HeaderCounter.GuideText");

                    //ページをセットする
                    this.ctlPanel.Content = this.m_oCounter;

                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
                        this.HelpId = "MLDesign_Dialog_File_Info_Counter";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        this.HelpId = "MLSort_Dialog_File_Info_Counter";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
                        this.HelpId = "MLPrint_Dialog_File_Info_Counter";

                    break;

                case 3:
                    //【履歴】
                    this.ctlContent.GuideText = this.GetString("HeaderHistory.GuideText");

                    //ページをセットする
                    this.ctlPanel.Content = this.m_oHistory;

                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
                        this.HelpId = "MLDesign_Dialog_File_Info_History";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        this.HelpId = "MLSort_Dialog_File_Info_History";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
                        this.HelpId = "MLPrint_Dialog_File_Info_History";

                    break;

                case 4:
                    //【出力ファイルバージョン】
                    this.ctlContent.GuideText = this.GetString("HeaderOutputFileVersion.GuideText");

                    //ページをセットする
                    this.ctlPanel.Content = this.m_oOutputFileVersion;

                    // The same three-way help topic choice is repeated in each case. An
                    // application type outside these three leaves HelpId unchanged.
                    if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLDesign)
                        this.HelpId = "MLDesign_Dialog_File_Info_OutputFileVersion";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                        this.HelpId = "MLSort_Dialog_File_Info_OutputFileVersion";
                    else if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
                        this.HelpId = "MLPrint_Dialog_File_Info_OutputFileVersion";

                    break;
            }
        }
        #endregion
    }
}
