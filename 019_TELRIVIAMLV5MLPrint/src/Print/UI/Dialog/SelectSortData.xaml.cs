/*
 * Runs a modal dialog where the user picks which print data to output, with one shared window
 * reused for every call. GetInstance creates that window once; ShowSelectSortDataDialog resets its
 * size, guide text and result, then blocks in ShowDialog until the OK or Cancel handler hides it,
 * and returns the result it stored. Closing is cancelled and turned into a hide, so the window is
 * never destroyed and can be shown again. The OK handler checks the page or row range held in the
 * SelectSortDataParam set as DataContext and keeps the dialog open while that range selects
 * nothing usable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Print.Data;

//*********************************************************************
//更 新 日： 2014/02/13
//更新内容： PXDD-112 対応
//           RJIS-5 対応
//*********************************************************************
//更 新 日： 2015/03/19
//更新内容： 選択 Or チェックした印刷データが存在しない場合のMessageBoxの追加
//*********************************************************************

namespace TELRIVIA.MLV5.MLPrint.Print.UI.Dialog
{
    using static TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// 印刷データ選択 出力データ確認画面
    /// </summary>
    public partial class SelectSortData : ThemedWindowBase
    {
        #region リソースキー

        /// <summary>
        /// ローカライズリソースキー
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ローカライズリソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// メッセージボックス テキスト ローカライズリソースキー
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// 警告レベル ページ範囲不正
                    /// </summary>
                    public const string W_PageRange = "MessageBoxText.W_PageRange";

                    /// <summary>
                    /// 警告レベル 行範囲不正
                    /// </summary>
                    public const string W_RowRange = "MessageBoxText.W_RowRange";
                }

                /// <summary>
                /// 画面 テキスト ローカライズリソースキー
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// 画面タイトル
                    /// </summary>
                    public const string Title = "Window.Title";

                }

            }
        }

        #endregion

        #region フィールド

        /// <summary>
        /// 画面の表示判定
        /// </summary>
        private bool m_bIsLoad = false;

        /// <summary>
        /// EnumResult列挙型
        /// </summary>
        private EnumResult m_eResult = EnumResult.Cancel;

        #endregion

        #region ルーティングコマンド

        /// <summary>
        /// OKボタンがクリックされた時のコマンド
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();

        /// <summary>
        /// Cancelボタンがクリックされた時のコマンド
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        /// <summary>
        /// Holds the single window handed out by GetInstance; because closing only hides it, this
        /// instance and its field values survive from one showing to the next.
        /// </summary>
        private static SelectSortData m_oSelectSortDataDialog = null;

        #region プロパティー

        /// <summary>
        /// MyDataを呼び出し用のプロパティー
        /// </summary>
        private SelectSortDataParam MyData
        {
            // Returns null when DataContext is unset or is not a SelectSortDataParam, because the
            // cast uses "as".
            get { return this.DataContext as SelectSortDataParam; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// インスタンスが生成されます。
        /// </summary>
        public SelectSortData()
        {
            InitializeComponent();
            // The title is read once here from the localized resources, so every later showing
            // keeps the same text.
            this.Title = GetString(Const.ResourceKeys.Window.Title);

        }
        #endregion

        /// <summary>
        /// Creates the window on the first call and returns that same object on every later call,
        /// so per-showing state must be reset by ShowSelectSortDataDialog.
        /// </summary>
        public static SelectSortData GetInstance()
        {
            if (null == m_oSelectSortDataDialog)
            {
                // ダイアログのインスタンス生成
                m_oSelectSortDataDialog = new SelectSortData();
            }
            return m_oSelectSortDataDialog;

        }

        #region ダイアログ表示

        /// <summary>
        /// ダイアログを表示します
        /// </summary>
        /// <returns>処理結果</returns>
        /// <param name="IsPreview">条件付印刷(TRUE:プレビュー時、FALSE:印刷時)</param>
        public EnumResult ShowSelectSortDataDialog(bool IsPreview)
        {

            this.UpdateLayout();

            // 幅、高さを最小値に変更する。
            this.Width = this.MinWidth;
            // Every showing starts at the minimum size, so a size the user set in an earlier
            // showing does not carry over.
            this.Height = this.MinHeight;

            //説明テキストの設定
            if (!IsPreview)
            {
                // The guide text is chosen on each call because the same window serves both the
                // print path and the preview path.
                dlgContent.GuideText = GetString("Window.GuideText");
            }
            else
            {
                dlgContent.GuideText = GetString("Window.GuideTextPreview");
            }

            // The window is reused, so an OK from an earlier showing would otherwise still be
            // stored. Closing through the title bar only hides the window and never writes a
            // result, so that route returns this Cancel.
            m_eResult = EnumResult.Cancel;

            // Tells the Activated handler that this is a fresh showing, so the first radio button
            // gets focus once.
            m_bIsLoad = true;


            // ダイアログを表示
            this.ShowDialog();
            // ShowDialog returns when HideDialog runs. The flag is cleared here as well, in case
            // the window was never activated during this showing.
            m_bIsLoad = false;
            return this.m_eResult;
        }

        #endregion

        #region ダイアログ制御
        /// <summary>
        /// ダイアログを非表示にします
        /// </summary>
        private void HideDialog()
        {
            Hide();
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// ダイアログがアクティブ化されたときに発生イベントです。
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void ThemedWindowBase_Activated(object sender, EventArgs e)
        {
            // With no parameter object bound there is nothing to focus or check, so activation is
            // ignored.
            if (null == this.MyData)
            {
                return;
            }

            //ダイアログ表示
            if (m_bIsLoad)
            {
                // 最初のラジオボタンにフォーカスを設定する
                this.rdoAllData.Focus();
            }

            // Later activations, such as switching back from another window, leave focus where the
            // user put it.
            m_bIsLoad = false;

        }

        /// <summary>
        /// Window.Closingイベント発生時のメソッド（ウィンドウを閉じようとするイベントのメソッド）
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A WPF window that has been closed cannot be shown again, so the close is cancelled
            // and the window is hidden. This ends ShowDialog while keeping the singleton usable.
            e.Cancel = true;
            HideDialog();

        }

        /// <summary>
        /// OK処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only PageRange and RowRange are checked. Any other unit skips the switch and is
            // accepted as OK at once.
            switch (this.MyData.PrintDataUnit)
            {
                case EnumPrintDataUnit.PageRange:
                    // When the text box reports a problem through its own message box, the handler
                    // returns without a result, and the dialog stays open.
                    if (txtPage.ShowMessageBox())
                    {
                        return;
                    }
                    if (String.IsNullOrEmpty(this.MyData.PageRange))
                    {
                        //警告レベル ページ範囲不正
                        MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_PageRange),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                        return;
                    }
                    else
                    {
                        // A null result from the parser is treated as unreadable input and gets
                        // the same warning as an empty range.
                        int[] iNoList = LibString.ParsePageString(this.MyData.PageRange);
                        if (null == iNoList)
                        {
                            //警告レベル ページ範囲不正
                            MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_PageRange),
                            MessageBoxButton.OK,
                            null,
                            "#AppName#");
                            return;
                        }
                        else
                        {
                            // The range is accepted if at least one parsed number lies in
                            // 1..TotalPageNumber. With TotalPageNumber 2, "0,3" is rejected
                            // because 0 is below 1 and 3 is above 2. "0,2" is accepted because 2
                            // is in range.
                            bool bCheckData = false;
                            for (int i = 0; i < iNoList.Length; i++)
                            {
                                if (iNoList[i] > 0 && iNoList[i] <= this.MyData.TotalPageNumber)
                                {
                                    bCheckData = true;
                                    break;
                                }
                            }
                            if (!bCheckData)
                            {
                                //警告レベル ページ範囲不正
                                MessageBoxBase.ShowWarnningLevelMessage(
                                GetString(Const.ResourceKeys.MessageBoxText.W_PageRange),
                                MessageBoxButton.OK,
                                null,
                                "#AppName#");
                                return;
                            }
                        }
                    }
                    // The page range passed every check, so control falls through to the OK step
                    // below the switch.
                    break;

                case EnumPrintDataUnit.RowRange:
                    if (txtRow.ShowMessageBox())
                    {
                        return;
                    }
                    if (String.IsNullOrEmpty(this.MyData.RowRange))
                    {
                        //警告レベル 行範囲不正
                        MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_RowRange),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                        return;
                    }
                    else
                    {
                        // Row ranges use the same parser and syntax as page ranges.
                        int[] iNoList = LibString.ParsePageString(this.MyData.RowRange);
                        if (null == iNoList)
                        {
                            //警告レベル 行範囲不正
                            MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_RowRange),
                            MessageBoxButton.OK,
                            null,
                            "#AppName#");
                            return;
                        }
                        else
                        {
                            bool bCheckData = false;
                            // Numbers outside 1..MaxRow are skipped before any visibility check.
                            // Only an in-range number can accept the row range.
                            for (int i = 0; i < iNoList.Length; i++)
                            {
                                if (iNoList[i] > 0 && iNoList[i] <= this.MyData.MaxRow)
                                {
                                    // The first number within 1..MaxRow that is in
                                    // VisibleRowNumbers accepts the range. Numbers that are not
                                    // visible, or all numbers when VisibleRowNumbers is null, are
                                    // skipped. For "0,5,7" with MaxRow 10 and visible rows {7},
                                    // row 5 is skipped and row 7 accepts the range.
                                    if (this.MyData.VisibleRowNumbers == null || 
                                        !this.MyData.VisibleRowNumbers.Contains(iNoList[i]))
                                    {
                                        continue;
                                    }
                                    bCheckData = true;
                                    break;
                                }
                            }
                            // This also catches the case where every in-range number is hidden, as
                            // well as the case where no number is in range.
                            if (!bCheckData)
                            {
                                //警告レベル 行範囲不正
                                MessageBoxBase.ShowWarnningLevelMessage(
                                GetString(Const.ResourceKeys.MessageBoxText.W_RowRange),
                                MessageBoxButton.OK,
                                null,
                                "#AppName#");
                                return;
                            }
                        }
                    }
                    break;
            }

            //OK処理
            m_eResult = EnumResult.OK;
            // Hiding ends the modal loop in ShowSelectSortDataDialog, which then returns the OK
            // stored just above.
            this.HideDialog();
        }

        /// <summary>
        /// OKボタンをクリック処理を実行可能化
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled until the window has finished loading, so a command cannot fire
            // before the controls and bindings exist.
            e.CanExecute = false;

            if (this.IsLoaded)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// キャンセル処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel needs no validation and is always executable. It sets the result and hides
            // the window the same way OK does.
            m_eResult = EnumResult.Cancel;
            this.HideDialog();
        }

        /// <summary>
        /// キャンセルボタンをクリック処理を実行可能化
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// btnHelpボタン クリック処理
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント情報</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from opening help is passed to HandleException rather than
                // escaping the click handler.
                App.ShowHelp(this.HelpId);
            }
            catch (Exception oE)
            {
                HandleException(oE, true);
            }
        }
        #endregion
    }
}
