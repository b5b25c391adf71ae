/*
 * Hosts the option dialog. One Option object is the window's DataContext, and the constructor
 * builds each of the five page controls once, binding each to its own section of that object.
 * Edits on any page therefore go straight into the object the caller passed. Picking a category
 * swaps the matching page into ctlPanel together with its guide text and help id. Leaving the
 * printer page or pressing OK runs the printer page's validation; OK also checks the tax-rate page
 * and closes with DialogResult true only when both pass.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLConvert.App.UI.OptionPages;

namespace TELRIVIA.MLV5.MLConvert.App.UI.Dialog
{
    /// <summary>
    /// [説明]オプションダイアログクラス
    /// </summary>
    public partial class Option : MLV5.Controls.ThemedWindowBase
    {
        #region メンバ

        /// <summary>
        /// Set just before the selection is forced back to the printer page. The change event that
        /// this triggers is then swallowed once instead of validating and showing the message
        /// again.
        /// </summary>
        private bool m_bCancel = false;

        /// <summary>
        /// [説明]基本タブパネル
        /// </summary>
        private Basic m_oBasic;
        /// <summary>
        /// [説明]プリンタタブパネル
        /// </summary>
        private OptionPages.Printer m_oPrinter;
        /// <summary>
        /// [説明]デザインタブパネル
        /// </summary>
        private Design m_oDesign;
        /// <summary>
        /// [説明]入力タブパネル
        /// </summary>
        private Input m_oInput;
        /// <summary>
        /// [説明]税率タブパネル
        /// </summary>
        private TaxRate m_oTaxRate;

        #endregion

        #region コンスラクタ

        /// <summary>
        /// [説明]コンスラクタ
        /// </summary>
        /// <param name="oOption">オプション設定</param>
        public Option(TELRIVIA.MLV5.MLConvert.App.Data.Option oOption)
        {
            InitializeComponent();
            // The caller's object is bound directly, not copied. The manager passes in a clone,
            // which is what lets Cancel discard the edits.
            this.DataContext = oOption;
            this.Title = this.GetString("Window.Title");

            //各タブ生成
            m_oBasic = new TELRIVIA.MLV5.MLConvert.App.UI.OptionPages.Basic() { DataContext = oOption.Basic };
            m_oPrinter = new TELRIVIA.MLV5.MLConvert.App.UI.OptionPages.Printer() { DataContext = oOption.Printer };
            m_oDesign = new TELRIVIA.MLV5.MLConvert.App.UI.OptionPages.Design() { DataContext = oOption.Design };
            m_oInput = new TELRIVIA.MLV5.MLConvert.App.UI.OptionPages.Input() { DataContext = oOption.Input };
            m_oTaxRate = new TELRIVIA.MLV5.MLConvert.App.UI.OptionPages.TaxRate() { DataContext = oOption.TaxRates };
        }
        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 選択したカテゴリーの画面を表示
        /// </summary>
        private void ShowCategory()
        {
            // Selection changes can arrive while InitializeComponent is still running, before the
            // page fields are created, so nothing is shown until initialization completes.
            if (!this.IsInitialized) { return; }

            // Selection is compared by item identity. A selection matching none of the five items
            // leaves the current page, guide text and help id as they were.
            if (this.lstCategory.SelectedItem == this.itmBasic)
            {
                this.ctlContent.GuideText = this.GetString("BasicHeader.GuideText");
                this.ctlPanel.Content = m_oBasic;
                this.HelpId = "MLConvert_Dialog_App_Option_Basic";
            }
            else if (this.lstCategory.SelectedItem == this.itmPrinter)
            {
                this.ctlContent.GuideText = this.GetString("PrinterHeader.GuideText");
                this.ctlPanel.Content = m_oPrinter;
                this.HelpId = "MLConvert_Dialog_App_Option_Printer";
            }
            else if (this.lstCategory.SelectedItem == this.itmDesign)
            {
                this.ctlContent.GuideText = this.GetString("DesignHeader.GuideText");
                this.ctlPanel.Content = m_oDesign;
                this.HelpId = "MLConvert_Dialog_App_Option_Design";
            }
            else if (this.lstCategory.SelectedItem == this.itmInput)
            {
                this.ctlContent.GuideText = this.GetString("InputHeader.GuideText");
                this.ctlPanel.Content = m_oInput;
                this.HelpId = "MLConvert_Dialog_App_Option_Input";
            }
            else if (this.lstCategory.SelectedItem == this.itmTaxRate)
            {
                this.ctlContent.GuideText = this.GetString("TaxRateHeader.GuideText");
                this.ctlPanel.Content = m_oTaxRate;
                this.HelpId = "MLConvert_Dialog_App_Option_TaxRate";
            }
        }
        #endregion

        /// <summary>
        /// [説明]画面ロード
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            //選択カテゴリーの表示やコントロールのステータスを設定
            this.ShowCategory();
            //ラジオボタンにフォーカス（起動時のラジオボタンはセットされない為）
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Posted through the dispatcher so the focus is set after loading finishes, when
                // the list can take keyboard focus.
                this.lstCategory.Focus();
            }));
        }

        /// <summary>
        /// [説明]カテゴリリストを選択変更
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EditValueChangedEventArgs</param>
        private void lstCategory_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Consumes the single change event raised by the forced reselection below.
            if (m_bCancel)
            {
                m_bCancel = false;
                return;
            }

            //前に選択していたのはプリンタのページで、エラーの場合はチェックを行う。
            string sErrorMessage;
            // The check runs only when the old value equals the printer item's Content, i.e. when
            // the user is leaving the printer page. GetError returns true and fills sErrorMessage
            // when the page has an error.
            if (itmPrinter.Content.Equals(e.OldValue) && //変更前がプリンタ
                m_oPrinter.GetError(out sErrorMessage))
            {
                //エラー
                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK);
                // The reselection is posted rather than done inside this change handler, and
                // m_bCancel is set first so that the resulting event skips validation.
                // ShowCategory is not called here, so the printer page stays on display.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_bCancel = true;
                    this.lstCategory.SelectedItem = this.itmPrinter;
                    this.itmPrinter.Focus();
                }));
            }
            else
            {
                this.ShowCategory();
            }
        }

        /// <summary>
        /// [説明]ＯＫボタン
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //プリンタページでチェックを行う。
            string sErrorMessage;
            // Printer errors are checked before tax-rate errors, so only the first failing page is
            // selected and reported. The dialog stays open until both pages pass.
            if (m_oPrinter.GetError(out sErrorMessage))
            {
                //エラー
                this.lstCategory.SelectedItem = this.itmPrinter;
                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK);
            }
            else if (m_oTaxRate.GetError(out sErrorMessage))
            {
                this.lstCategory.SelectedItem = this.itmTaxRate;
                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK);
            }
            else
            {
                // DialogResult is set before Close so the result is already in place when the
                // modal call returns.
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// [説明]キャンセルボタン
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// [説明]ヘルプボタンのイベント
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is whatever ShowCategory last set, so help opens for the page on display.
                // Failures go to HandleException instead of escaping the click handler.
                MLV5.MLConvert.Manager.App.ShowHelp(base.HelpId);
            }
            catch (Exception oException)
            {
                //例外による失敗
                this.HandleException(oException, true);
            }
        }
    }
}
