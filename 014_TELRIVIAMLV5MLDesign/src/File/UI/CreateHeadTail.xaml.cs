/*
 * Runs a two-step wizard dialog: a Layout page first, then a Global page, both swapped into the
 * same content host. ShowPage sets the guide text, memo, Next caption, Back state and help id for
 * the chosen page and records it in m_eNowPage. The Back and Next handlers read m_eNowPage to
 * decide where to go. On the Global page, Next closes the dialog with DialogResult true only when
 * the page's ShowMessageBox returns false. The parameter object is read from DataContext.
 */
using TELRIVIA.MLV5.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.File.UI
{
    /// <summary>
    /// 頭尾出力作成ダイアログを表すクラスです。
    /// </summary>
    public partial class CreateHeadTail : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        #region Constクラス

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKey
            {
                #region Windowリソース

                /// <summary>
                /// Windowリソース
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// ウィンドウタイトルテキスト
                    /// </summary>
                    public const string Title = "Window.Title";
                }
                #endregion // Windowリソース

                #region Layoutリソース

                /// <summary>
                /// Layoutリソース
                /// </summary>
                public struct Layout
                {
                    /// <summary>
                    /// 案内文テキスト
                    /// </summary>
                    public const string GuideText = "LayoutHeader.GuideText";

                    /// <summary>
                    /// メモテキスト
                    /// </summary>
                    public const string MemoText = "LayoutMemo.Text";

                    /// <summary>
                    /// 次ボタンコンテント
                    /// </summary>
                    public const string BtnNextContent = "LayoutBtnNext.Content";
                }
                #endregion

                #region Globalリソース

                /// <summary>
                /// Globalリソース
                /// </summary>
                public struct Global
                {
                    /// <summary>
                    /// 案内文テキスト
                    /// </summary>
                    public const string GuideText = "GlobalHeader.GuideText";

                    /// <summary>
                    /// メモテキスト
                    /// </summary>
                    public const string MemoText = "GlobalMemo.Text";

                    /// <summary>
                    /// 次ボタンコンテント
                    /// </summary>
                    public const string BtnNextContent = "GlobalBtnNext.Content";
                }
                #endregion
            }
        }
        #endregion

        #region Enum

        /// <summary>ページ</summary>
        private enum EnumPage
        {
            /// <summary>
            /// Layout is the first page shown and Global is the last; Back only moves from Global
            /// to Layout.
            /// </summary>
            Layout,
            Global,
        }
        #endregion

        #region メンバ
        /// <summary>現在の表示ページ</summary>
        private EnumPage m_eNowPage;
        /// <summary>
        /// Both page instances are created once per dialog and reused, so entries survive moving
        /// back and forth. The exception is the Global page's file path, which ShowPage resets
        /// whenever a parameter object is present.
        /// </summary>
        private CreateHeadTailPages.Layout m_oLayout = new CreateHeadTailPages.Layout();
        private CreateHeadTailPages.Global m_oGlobal = new CreateHeadTailPages.Global();

        /// <summary>条件設定の使用可不可</summary>
        public bool IsConditionSetting
        {
            get
            {
                // IsConditionSetting maps straight onto the Layout page's IsEnabled, so turning it
                // off disables the whole Layout page.
                return m_oLayout.IsEnabled;
            }
            set
            {
                m_oLayout.IsEnabled = value;
            }
        }


        ///<summary>データ</summary>
        private TELRIVIA.MLV5.MLDesign.File.Data.CreateHeadTailParameter MyData
        {
            get
            {
                // This returns null when DataContext is unset or of another type, and ShowPage
                // checks for that.
                return DataContext as TELRIVIA.MLV5.MLDesign.File.Data.CreateHeadTailParameter;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CreateHeadTail()
        {
            InitializeComponent();

            // The title and all page texts are looked up by resource key through GetString.
            this.Title = this.GetString(Const.ResourceKey.Window.Title);

            // The dialog always opens on the Layout page.
            ShowPage(EnumPage.Layout);
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 画面を表示する
        /// </summary>
        /// <param name="ePage"></param>
        private void ShowPage(EnumPage ePage)
        {
            switch (ePage)
            {
                case EnumPage.Layout:
                    {
                        this.ctlContent.GuideText = this.GetString(Const.ResourceKey.Layout.GuideText);
                        this.ctlPage.Content = this.m_oLayout;
                        this.txtMemo.Text = this.GetString(Const.ResourceKey.Layout.MemoText);
                        // Back is disabled here because Layout is the first page.
                        this.btnBack.IsEnabled = false;
                        this.btnNext.Content = this.GetString(Const.ResourceKey.Layout.BtnNextContent);
                        // HelpId is what btnHelp_Click passes to ShowHelp, so it must follow the
                        // current page.
                        this.HelpId = "MLDesign_Dialog_File_CreateHeadTail_Layout";
                    }
                    break;
                case EnumPage.Global:
                    {
                        this.ctlContent.GuideText = this.GetString(Const.ResourceKey.Global.GuideText);
                        this.ctlPage.Content = this.m_oGlobal;
                        this.txtMemo.Text = this.GetString(Const.ResourceKey.Global.MemoText);
                        this.btnBack.IsEnabled = true;
                        this.btnNext.Content = this.GetString(Const.ResourceKey.Global.BtnNextContent);
                        // The memo grid is hidden by default and only made visible below when the
                        // condition is Layout and no global file path is set.
                        this.m_oGlobal.grdMemo.Visibility = Visibility.Hidden;

                        if (MyData != null )
                        {
                            // For example, with condition Layout and an empty GlobalFilePath, the
                            // path box is emptied and the memo shows. With any other condition,
                            // the path box is cleared whatever GlobalFilePath holds.
                            if (MyData.CreateHeadTailCondition == EnumCreateHeadTailCondition.Layout)
                            {

                                m_oGlobal.dxebedFilePath.Text = MyData.GlobalFilePath;
                                if (string.IsNullOrEmpty(MyData.GlobalFilePath))
                                {
                                    this.m_oGlobal.grdMemo.Visibility = Visibility.Visible;
                                }
                            }
                            else{

                                m_oGlobal.dxebedFilePath.Text = string.Empty;
                            }
                        }
                        this.HelpId = "MLDesign_Dialog_File_CreateHeadTail_Global";
                    }
                    break;
            }

            // The page is recorded after its controls are filled in.
            this.m_eNowPage = ePage;
        }
        #endregion

        #region イベント

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Back does nothing on the Layout page, where the button is also disabled.
            if (this.m_eNowPage == EnumPage.Global)
            {
                ShowPage(EnumPage.Layout);
            }
        }

        /// <summary>
        /// 次へボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (this.m_eNowPage)
                {
                    case EnumPage.Layout:
                        // Global画面表示
                        ShowPage(EnumPage.Global);
                        break;
                    case EnumPage.Global:
                        // When ShowMessageBox returns true the dialog stays on the Global page.
                        // DialogResult is only set to true when it returns false.
                        if (this.m_oGlobal.ShowMessageBox()) return;
                        // ダイアログを終了
                        this.DialogResult = true;
                        this.Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from page switching or from the Global page check go to HandleException,
                // and the dialog stays open.
                this.HandleException(ex, true);
            }

        }

        /// <summary>
        /// ヘルプボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TELRIVIA.MLV5.MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Help failures are shown as a warning with the exception's message rather than
                // going through HandleException.
                Controls.MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK   ,default, "#AppName#");

            }
        }
        #endregion


    }
}
