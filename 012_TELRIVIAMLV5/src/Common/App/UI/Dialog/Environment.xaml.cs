/*
 * Shows system, version and printer-driver information in a dialog, one page at a time, chosen
 * from a category list, and can also write all three texts to a single file. Each page is created
 * and filled the first time it is needed and then reused, so the text it shows is taken at that
 * moment. ShowCategory puts the chosen page into the scroll viewer and sets the guide text and the
 * help id for the current application type. GetCurrentTextControl works out which page is on
 * screen by comparing the viewer content with the three page fields, so the Select All and Copy
 * commands act on that page's text box. ExecuteFileSaveContents builds all three pages itself, so
 * saving works even for pages the user never opened.
 */
using System;
using TELRIVIA.MLV5.Common.File;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.UI.EnvPages;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
	/// <summary>
	/// Environment.xaml の相互作用ロジック
	/// </summary>
	public partial class Environment : ThemedWindowBase
	{
        /// <summary>
        /// No page is created here; each page is built on first use by its Initialize method.
        /// </summary>
        public Environment()
        {
            InitializeComponent();
        }
        //==================================================================================== Data members

        /// <summary>システム情報ページ</summary>
        private SystemInfo m_oSystemPage;
        /// <summary>バージョン情報ページ</summary>
        private VersionInfo m_oVersionPage;
        /// <summary>プリンタドライバページ</summary>
        private PrinterInfo m_oPrinterPage;

        /// <summary>
        /// All three Initialize calls come first because the user may have opened only one page or
        /// none. A page that already exists is not rebuilt, so the file holds the same text the
        /// dialog shows. Any exception from the write goes to the caller; btnFileSave_Click catches
        /// it and shows a warning.
        /// </summary>
        public void ExecuteFileSaveContents(string sFileName)
        {
            InitializeSystemPage();
            InitializeVersionPage();
            InitializePrinterPage();
            // The text is built as three pairs of heading and page text, in the order system,
            // version, driver. It is written as UTF-16 with a byte order mark, and WriteAllText
            // replaces any file that already has that name.
            StringBuilder stbBuf = new StringBuilder();
            //	見出し
			stbBuf.AppendLine(GetString("FileSaveSystem.Text"));
            stbBuf.AppendLine(m_oSystemPage.txtSystemInfo.Text);

			stbBuf.AppendLine(GetString("FileSaveVersion.Text"));
            stbBuf.AppendLine(m_oVersionPage.txtVersionInfo.Text);
            
			stbBuf.AppendLine(GetString("FileSaveDriver.Text"));
            stbBuf.AppendLine(m_oPrinterPage.txtPrinterInfo.Text);
            //	環境情報をファイル出力
            System.IO.File.WriteAllText(sFileName, stbBuf.ToString(), Encoding.Unicode );
        }

        //==================================================================================== Helpers
        #region ========== カテゴリ画面切り替え ==========

        /// <summary>
        /// カテゴリ画面切り替え
        /// </summary>
        private void ShowCategory()
        {
            // Until the window reports IsInitialized, a selection change does nothing. MyLoaded
            // calls this method again once the window is loaded, so the first page still appears.
            if (IsInitialized == false) return;
            // Index 0 is system, 1 is version and 2 is printer. Any other value, including -1 when
            // nothing is selected, falls through the switch and leaves the shown page, the guide
            // text and HelpId as they were.
            int iCategoryIndex = lstCategory.SelectedIndex;
            switch (iCategoryIndex)
            {
                case 0:
                    //	システム情報
                    InitializeSystemPage();
                    ctlContent.GuideText = GetString("Header.SystemGuideText");
                    // GetCurrentTextControl compares against this Content, so the page objects
                    // must stay the same instances that the fields hold.
                    scvPage.Content = m_oSystemPage;
                    m_oSystemPage.VerticalAlignment = VerticalAlignment.Stretch;
                    m_oSystemPage.HorizontalAlignment = HorizontalAlignment.Stretch;
                    // Each page sets its own help id for each of the seven application types
                    // listed. For any type not listed, HelpId keeps its previous value.
                    switch (Manager.App.ApplicationType)
                    {
                        case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLPrint: HelpId = "MLPrint_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLMaintenance: HelpId = "MLMaintenance_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLConvert: HelpId = "MLConvert_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLPresetMaintenance: HelpId = "MLPresetMaintenance_Dialog_App_Environment_SystemInfo"; break;
                        case EnumApplicationType.MLPresetPrint: HelpId = "MLPresetPrint_Dialog_App_Environment_SystemInfo"; break;
                    }
                    break;

                case 1:
                    //	バージョン情報
                    InitializeVersionPage();
                    ctlContent.GuideText = GetString("Header.VersionGuideText");
                    scvPage.Content = m_oVersionPage;
                    m_oVersionPage.VerticalAlignment = VerticalAlignment.Stretch;
                    m_oVersionPage.HorizontalAlignment = HorizontalAlignment.Stretch;
                    switch (Manager.App.ApplicationType)
                    {
                        case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLPrint: HelpId = "MLPrint_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLMaintenance: HelpId = "MLMaintenance_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLConvert: HelpId = "MLConvert_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLPresetMaintenance: HelpId = "MLPresetMaintenance_Dialog_App_Environment_VersionInfo"; break;
                        case EnumApplicationType.MLPresetPrint: HelpId = "MLPresetPrint_Dialog_App_Environment_VersionInfo"; break;
                    }
                    break;

                case 2:
                   //	プリンタ情報
                    InitializePrinterPage();
                    ctlContent.GuideText = GetString("Header.DriverGuideText");
                    scvPage.Content = m_oPrinterPage;
                    m_oPrinterPage.VerticalAlignment = VerticalAlignment.Stretch;
                    m_oPrinterPage.HorizontalAlignment = HorizontalAlignment.Stretch;
                    switch (Manager.App.ApplicationType)
                    {
                        case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLPrint: HelpId = "MLPrint_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLMaintenance: HelpId = "MLMaintenance_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLConvert: HelpId = "MLConvert_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLPresetMaintenance: HelpId = "MLPresetMaintenance_Dialog_App_Environment_PrinterInfo"; break;
                        case EnumApplicationType.MLPresetPrint: HelpId = "MLPresetPrint_Dialog_App_Environment_PrinterInfo"; break;
                    }
                    break;
            }
        }

        #endregion

        #region ========== テキストビュー操作 ==========

        /// <summary>
        /// 表示中のテキストコントロールを取得する
        /// </summary>
        /// <returns>表示中のテキストコントロール</returns>
        private TextEdit GetCurrentTextControl()
        {
            // Returns null before any page has been shown, which disables both commands in their
            // CanExecute handlers.
            if (scvPage == null || scvPage.Content == null)
            {
                return null;
            }
            // A page field that is still null never matches, because Content is known to be
            // non-null here.
            if (scvPage.Content.Equals(m_oSystemPage))
            {
                //	システム情報
                return m_oSystemPage.txtSystemInfo;
            }
            if (scvPage.Content.Equals(m_oVersionPage))
            {
                //	バージョン情報
                return m_oVersionPage.txtVersionInfo;
            }
            if (scvPage.Content.Equals(m_oPrinterPage))
            {
                //	プリンタ情報
                return m_oPrinterPage.txtPrinterInfo;
            }
            return null;
        }

        /// <summary>
        /// ページを初期化する
        /// </summary>
        private void InitializeSystemPage()
        {
            // The text is fetched only once, when the page is created. Later visits and file saves
            // reuse that snapshot; they do not read current values.
            if (m_oSystemPage == null)
            {
                m_oSystemPage = new SystemInfo();
                m_oSystemPage.GetSystemInfoText();
            }
        }

        /// <summary>
        /// ページを初期化する
        /// </summary>
        private void InitializeVersionPage()
        {
            if (m_oVersionPage == null)
            {
                m_oVersionPage = new VersionInfo();
                m_oVersionPage.GetVersionInfoText();
            }
        }

        /// <summary>
        /// ページを初期化する
        /// </summary>
        private void InitializePrinterPage()
        {
            if (m_oPrinterPage == null)
            {
                m_oPrinterPage = new PrinterInfo();
                m_oPrinterPage.getPrinterInfoText();
            }
        }
        #endregion

        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes every popup owned by the bar manager, such as the text context menu, so the
            // menu does not stay open after a command runs from it.
            dxbManager.CloseAllPopups();
        }

        //==================================================================================== Event Handlers

        #region ========== 画面ハンドラ ==========

        /// <summary>
        /// 画面Loadedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            // Both the title and the first category are set here, after load. ShowCategory is
            // called directly so that page 0 appears even if setting the index to 0 raised no
            // change event, for example when it was already 0.
            try
            {
                Title = GetString("Window.Title");
                lstCategory.SelectedIndex = 0;
                this.ShowCategory();
                // Focus is deferred through the dispatcher so that it runs after the work already
                // queued, such as the layout of the page that was just shown.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.lstCategory.Focus();
                }));
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        #endregion

        #region ========== ボタンハンドラ ==========

        /// <summary>
        /// [ファイル出力]ボタン押下ハンドラ
        /// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnFileSave_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                // The file is written only when the dialog returns OK. Cancelling does nothing.
                CustomSaveFileDialog oSaveDialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveOperatingEnvironment);
				oSaveDialog.Title = GetString("Dialog.Title");
				oSaveDialog.Filter = GetString("Dialog.Filter");
				if (oSaveDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
				{
					ExecuteFileSaveContents(oSaveDialog.FileName);
				}
			}
			catch (Exception oException)
			{
				// This catch also covers failures while creating or showing the save dialog. The
				// exception goes to HandleException with false, and the user then gets a warning
				// made of the localized error text, a line break and the exception message.
				HandleException(oException, false);
				//	ファイルの書き込みに失敗しました
				StringBuilder stb = new StringBuilder();
				stb.Append(GetString("E_SaveFile"));
				stb.Append(System.Environment.NewLine);
				stb.Append(oException.Message);
				MessageBoxBase.ShowWarnningLevelMessage(stb.ToString(), MessageBoxButton.OK, null, "#AppName#");
			}
		}

		/// <summary>
        /// [閉じる]ボタン押下ハンドラ
        /// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

		#endregion

        #region ========== リスト選択ハンドラ ==========

        /// <summary>
        /// [カテゴリリスト]選択ハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void lstCategory_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ShowCategory();
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        #endregion

        #region ========== ステートバーボタンハンドラ ==========

        /// <summary>
        /// [すべて選択]クエリ実行可能ハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void SelectAllCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Select All starts as disabled and is enabled only while a page is shown.
            e.CanExecute = false;
            if (GetCurrentTextControl() == null)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// [すべて選択]イベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void SelectAllCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            //	コンテキストメニューを閉じる
            this.CloseContextMenu();

            // The command is checked again here because it can still arrive without a current
            // page. In that case it does nothing.
            TextEdit oTextControl = GetCurrentTextControl();
            if (oTextControl == null)
            {
                return;
            }
            oTextControl.SelectAll();
        }

        /// <summary>
        /// [コピー]クエリ実行可能ハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void CopyCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            TextEdit oTextControl = GetCurrentTextControl();
            if (oTextControl == null)
            {
                return;
            }
            // Copy is enabled only when at least one character is selected. An empty selection
            // leaves it disabled.
            if (oTextControl.SelectionLength < 1)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// [コピー]イベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void CopyCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            //	コンテキストメニューを閉じる
            this.CloseContextMenu();

            TextEdit oTextControl = GetCurrentTextControl();
            if (oTextControl == null)
            {
                return;
            }
            oTextControl.Copy();
        }

		#endregion

        /// <summary>
        /// [ヘルプ]ボタン押下ハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                // HelpId is whatever the last ShowCategory call set for the page now shown.
                Manager.App.ShowHelp(HelpId);
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

		#region コマンド
		/// <summary>
		/// 全選択コマンド
		/// </summary>
		public static System.Windows.Input.RoutedCommand SelectAllCommand = new System.Windows.Input.RoutedCommand();
		/// <summary>
		/// コピーコマンド
		/// </summary>
		public static System.Windows.Input.RoutedCommand CopyCommand = new System.Windows.Input.RoutedCommand();
		#endregion
	}
}
