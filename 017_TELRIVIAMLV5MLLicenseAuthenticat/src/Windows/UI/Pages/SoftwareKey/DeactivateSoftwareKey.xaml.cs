/*
 * Runs the software-key deactivation wizard as a host control that swaps child pages inside
 * ctrlContent and keeps its own ordered list of them. The constructor loads the license settings
 * into DataContext, builds a two-page or four-page list depending on App.IsUseLicenceSimplify, and
 * opens on a page chosen from the license status. Leaving the execute page performs a local
 * deactivation: confirmation, key derivation, consistency checks, status update and save. In the
 * simplified flow, NextPage instead calls the online deactivation API on a background task. It
 * handles the result when NextPage is entered again while the call is flagged, which the task
 * prompts by raising ExecuteNextPage on the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.License;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// ソフトウェアキーの無効化画面を管理するクラス
    /// </summary>
    public partial class DeactivateSoftwareKey : WizardUserControl
    {
        #region ** フィールド定義 ** 

        /// <summary>
        /// 各ページを保持
        /// </summary>
        private List<WizardUserControl> m_oPages;

        /// <summary>
        /// [無効化の実行]ページ
        /// </summary>
        private ExecuteDeactivation m_oExecuteDeactivationPage;

        /// <summary>
        /// [無効化キー]ページ
        /// </summary>
        private InputDeactivationKey m_oInputDeactivationKeyPage;

        /// <summary>
        /// [初期化方式選択]ページ
        /// </summary>
        private InputDeactivationKeySimplify m_oInputDeactivationKeySimplifyPage;

        /// <summary>
        /// [初期化完了]ページ
        /// </summary>
        private InitializeCompleteSimplify m_oInitializeCompleteSimplifyPage;

        /// <summary>
        /// [別PC変更案内]ページ
        /// </summary>
        private InitializeOnAnotherPCSimplify m_oInitializeOnAnotherPCSimplifyPage;

        /// <summary>
        /// 現在処理中の画面を保持
        /// </summary>
        private ProgressMessage _oProgressMessage;

        /// <summary>
        /// Response of the last online deactivation call. The background task writes it and resets
        /// it to null at the start of each call.
        /// </summary>
        private DeactivateResponse m_oDeactivateAPIResponse;

        /// <summary>
        /// Set to false after an error status or an exception in the background task. The second
        /// pass of NextPage reads it to choose between a warning and moving on.
        /// </summary>
        private bool               m_bDeactivateAPIResult = false;

        /// <summary>
        /// Text shown in the warning when the API call fails; it is cleared at the start of each
        /// call.
        /// </summary>
        private string             m_sDeactivateAPIErrorMessage = string.Empty;
        #endregion

        #region ** プロパティ ** 

        /// <summary>
        /// 次ページ実行イベント
        /// </summary>
        internal override event EventHandler ExecuteNextPage;

        /// <summary>
        /// 設定データプロパティ
        /// </summary>
        private LicenseSettings MyData
        {
            get
            {
                // Null if DataContext isn't a LicenseSettings. SetLicenseSettings assigns it at
                // the start of the constructor, and that call must stay before the status switch
                // that reads MyData.
                return this.DataContext as LicenseSettings;
            }
        }

        /// <summary>
        /// 表示画面プロパティ
        /// </summary>
        private WizardUserControl CurrentPage
        {
            get
            {
                // m_oPages only records the order of the pages. The page actually on screen is
                // whatever ctrlContent holds, so every position check goes through this property.
                return this.ctrlContent.Content as WizardUserControl;
            }
        }

        /// <summary>
        /// 現在の位置プロパティ
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                var oPage = this.CurrentPage;
                if (oPage == null)
                {
                    // Returns -1 both when nothing is shown and when the shown page isn't in
                    // m_oPages. MovePage treats -1 as different from any valid target.
                    return -1;
                }

                return this.m_oPages.IndexOf(oPage);
            }
        }

        /// <summary>
        /// 現在位置が最終情報を示すかプロパティで判断
        /// </summary>
        private bool IsLastPage
        {
            get
            {
                // With the simplified list of four pages the last index is 3, the other-PC notice;
                // with the two-page list it is 1.
                return (this.CurrentPageIndex == (this.PageCount - 1));
            }
        }

        /// <summary>
        /// ページ数プロパティ
        /// </summary>
        private int PageCount
        {
            get
            {
                if (m_oPages == null)
                {
                    return 0;
                }

                return this.m_oPages.Count;
            }
        }
        #endregion

        #region ** コンストラクタ ** 

        /// <summary>
        /// Initializes a new instance of the <see cref="DeactivateSoftwareKey"/> class.
        /// </summary>
        public DeactivateSoftwareKey()
        {
            // InitializeComponent
            InitializeComponent();

            // 設定オブジェクトを取得して、UIに登録
            SetLicenseSettings();

            // 各ページをインスタンス化
            m_oExecuteDeactivationPage = new ExecuteDeactivation();
            m_oInputDeactivationKeyPage = new InputDeactivationKey();
            m_oInputDeactivationKeySimplifyPage = new InputDeactivationKeySimplify();
            m_oInitializeCompleteSimplifyPage = new InitializeCompleteSimplify();
            m_oInitializeOnAnotherPCSimplifyPage = new InitializeOnAnotherPCSimplify();

            // ページ管理リストに全ページを追加
            m_oPages = new List<WizardUserControl>();
            m_oPages.Add(m_oExecuteDeactivationPage);
            // The simplified flow lists execute (0), initialization choice (1), completion (2) and
            // other-PC notice (3). NextPage relies on these positions for its +1 and +2 jumps.
            if (App.IsUseLicenceSimplify)
            {
                m_oPages.Add(m_oInputDeactivationKeySimplifyPage);
                m_oPages.Add(m_oInitializeCompleteSimplifyPage);
                m_oPages.Add(m_oInitializeOnAnotherPCSimplifyPage);
            }
            else
            {
                // Without the simplified flow the list holds only execute (0) and key input (1).
                m_oPages.Add(m_oInputDeactivationKeyPage);
            }

            // コンフィグステータスによって、初期表示画面を切り替え
            WizardUserControl page;
            // An activated licence still needs a local deactivation key, so it starts
            // on the execute page. Any other status starts directly on the key page.
            switch (MyData.ActualStatus)
            {
                case Status.Activated:
                    page = m_oExecuteDeactivationPage;
                    break;

                default:
                    if (App.IsUseLicenceSimplify)
                    {
                        page = m_oInputDeactivationKeySimplifyPage;
                    }
                    else
                    {
                        page = m_oInputDeactivationKeyPage;
                    }
                    break;
            }

            // 表示ページのインデックスを取得
            int pageIndex = this.m_oPages.IndexOf(page);
            // Showing the page before calling MovePage makes the current index equal to the
            // target. MovePage therefore skips the deactivation step and only refreshes help,
            // labels, buttons and focus.
            ctrlContent.Content = page;

            // 初期ページへ移動
            MovePage(pageIndex);
        }
        #endregion

        #region ** パブリック メソッド ** 

        /// <summary>
        /// 次のページを取得します。
        /// </summary>
        /// <returns>次のページ</returns>
        public override WizardUserControl NextPage()
        {
            // Only the simplified initialization choice page gets special handling; on any other
            // page NextPage advances one slot.
            if (CurrentPage == m_oInputDeactivationKeySimplifyPage)
            {
                if (m_oInputDeactivationKeySimplifyPage.rdoAnotherPC != null &&
                    m_oInputDeactivationKeySimplifyPage.rdoAnotherPC.IsChecked == true)
                {
                    // From index 1, +2 lands on index 3, the other-PC notice. This skips both the
                    // completion page and the API call.
                    MovePage(CurrentPageIndex + 2);
                    return this;
                }

                // A false flag means no call is in flight, so this pass starts one. A true flag
                // means the task has finished, so this pass processes its result.
                if (!IsHandle_ExecuteNextPage)
                {
                    // 無効化APIを非同期で実行
                    App.IsProccessing = true;
                    // The flags are set before the task starts so that SetExecutNextPage accepts a
                    // handler and the wizard buttons stay blocked while the call runs.
                    IsHandle_ExecuteNextPage = true;
                    ((Main)App.MainWindow).UpdateButtonEnabled(false);

                    CancellationTokenSource oCancellationTokenSource = new CancellationTokenSource();
                    CancellationToken oCancellationToken = oCancellationTokenSource.Token;

                    // 処理中ダイアログの表示
                    _oProgressMessage = new ProgressMessage(App.Name, GetString("ProgressMessage.Message"));
                    // Closing the dialog cancels the token and restores the buttons and flags. The
                    // API call itself is not given the token, so closing only suppresses the
                    // follow-up ExecuteNextPage.
                    _oProgressMessage.Closed += (s, ea) =>
                    {
                        oCancellationTokenSource.Cancel();
                        IsHandle_ExecuteNextPage = false;
                        ((Main)App.MainWindow).UpdateButtonEnabled(true);
                        App.IsProccessing = false;
                    };
                    _oProgressMessage.Show();

                    // Both values are read here on the UI thread, so the task below never touches
                    // MyData.
                    string sProductCode = MyData.ProductCode.Clone() as string;
                    string sDeactivationKey = MyData.DeactivationKey.Clone() as string;

                    Task.Run(() =>
                    {
                        // The results are reset at the start so that a failure from a previous
                        // attempt isn't reported again.
                        m_bDeactivateAPIResult = true;
                        m_sDeactivateAPIErrorMessage = string.Empty;
                        m_oDeactivateAPIResponse = null;
                        try
                        {
                            string sMachineName = System.Environment.MachineName;
                            // An empty machine name is replaced by a fixed literal before the
                            // call.
                            if (string.IsNullOrEmpty(sMachineName))
                            {
                                sMachineName = "dummy_name";
                            }

                            m_oDeactivateAPIResponse = App.LicenseTransfer.Deactivate(sProductCode, string.Empty, sMachineName, sDeactivationKey);
                            // Only status codes 400 and 500 count as failures; any other status
                            // code leaves the result at true.
                            if (m_oDeactivateAPIResponse.StatusCode == 400 || m_oDeactivateAPIResponse.StatusCode == 500)
                            {
                                m_bDeactivateAPIResult = false;
                                m_sDeactivateAPIErrorMessage = ConvertLicenseError.ConvertSoftwareLicenseAPIErrorToErrorMessage(
                                    m_oDeactivateAPIResponse.StatusCode,
                                    m_oDeactivateAPIResponse.Message);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the call, including one from reading a null
                            // response, becomes an error message instead of escaping the task.
                            m_bDeactivateAPIResult = false;
                            m_sDeactivateAPIErrorMessage = ConvertLicenseError.ConvertExceptionToErrorMessage(ex);
                        }

                        // 完了後に次ページ処理を再実行
                        EventHandler oEvent = ExecuteNextPage;
                        // The handler is read only when the task ends, so a handler assigned
                        // through SetExecutNextPage after Task.Run still gets called. If the
                        // dialog has been closed, the event is not raised.
                        if (oEvent != null && !oCancellationToken.IsCancellationRequested)
                        {
                            // BeginInvoke hands the event to the UI thread, because the NextPage
                            // code that handles the result touches controls and dialogs.
                            App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                oEvent(this, EventArgs.Empty);
                            }));
                        }
                    }, oCancellationToken);

                    return this;
                }

                // 無効化API完了後の処理
                IsHandle_ExecuteNextPage = false;
                ((Main)App.MainWindow).UpdateButtonEnabled(true);
                // Flags and buttons are restored before the outcome is handled, so after a failure
                // the next click starts a fresh API call.
                if (_oProgressMessage != null)
                {
                    _oProgressMessage.Close();
                }
                App.IsProccessing = false;

                // On failure the page stays where it is and MyData is left unchanged.
                if (!m_bDeactivateAPIResult)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("Message.DeactivationAPIError", m_sDeactivateAPIErrorMessage),
                        System.Windows.MessageBoxButton.OK);
                    return this;
                }

                // A successful online deactivation clears the status to Initialized, not Deactivated.
                // Because of this, SaveLicenseSettings keeps the signature key, and
                // AddSignatureKey is called before saving.
                MyData.Status = Status.Initialized;
                // With an unexpired evaluation this also stamps today as the deactivation date.
                // The status is already Initialized either way.
                ReactivateEvaluationIfExists();
                LicenseSettings.AddSignatureKey();
                // If saving fails the page stays, but Status is already Initialized in memory.
                if (!SaveLicenseSettings())
                {
                    return this;
                }

                // From index 1 this moves to index 2, the completion page.
                MovePage(CurrentPageIndex + 1);
                return this;
            }

            // From the execute page this runs DeactivateLicense inside MovePage. Past the last
            // page the index is out of range, so only the buttons and focus are refreshed.
            MovePage(CurrentPageIndex + 1);

            return this;
        }

        /// <summary>
        /// 次ページへボタンイベントハンドラー設定処理
        /// </summary>
        /// <param name="handler">次ページボタンkハンラ</param>
        public override void SetExecutNextPage(EventHandler handler)
        {
            // A handler is accepted only while a call is flagged and only if none is set yet, so
            // later calls never replace the first one. Nothing here clears it.
            if (this.IsHandle_ExecuteNextPage && this.ExecuteNextPage == null)
            {
                this.ExecuteNextPage = handler;

            }
        }
        #endregion

        #region ** プライベート メソッド ** 

        /// <summary>
        /// 指定したページへ移動する。
        /// </summary>
        /// <param name="nTargetPageIndex">移動先のページのインデックス</param>
        private void MovePage(int nTargetPageIndex)
        {
            // The try/finally makes the button and focus refresh run on every exit, including the
            // early returns below.
            try
            {
                // インデックス不正
                if (nTargetPageIndex < 0 || (m_oPages.Count - 1) < nTargetPageIndex)
                {
                    // An out-of-range index returns without moving the page.
                    return;
                }

                // 「無効化の実行」→「無効化の実行」以外への移動なら
                if (this.CurrentPageIndex != nTargetPageIndex && this.CurrentPage == this.m_oExecuteDeactivationPage)
                {
                    // ライセンス無効化を実行する。
                    if (!DeactivateLicense())
                    {
                        // A declined confirmation or a failed deactivation step keeps the execute
                        // page on screen.
                        return;
                    }
                }

                // 移動先ページ設定
                this.ctrlContent.Content = m_oPages[nTargetPageIndex];
                // The help topic follows the page now shown. A page not matched below keeps the
                // previous HelpId.
                if (this.CurrentPage == this.m_oExecuteDeactivationPage)
                {
                    HelpId = "MLLicenseAuthentication_Window_Main_Software_ExecuteDeactivation";
                }
                else if (this.CurrentPage == this.m_oInputDeactivationKeyPage)
                {
                    HelpId = "MLLicenseAuthentication_Window_Main_Software_InputDeactivationKey";
                }
                else if (this.CurrentPage == this.m_oInputDeactivationKeySimplifyPage)
                {
                    HelpId = "MLLicenseAuthentication_Window_Main_Software_SelectInitialization";
                }
                else if (this.CurrentPage == this.m_oInitializeCompleteSimplifyPage)
                {
                    HelpId = "MLLicenseAuthentication_Window_Main_Software_InitializeComplete";
                }
                else if (this.CurrentPage == this.m_oInitializeOnAnotherPCSimplifyPage)
                {
                    HelpId = "MLLicenseAuthentication_Window_Main_Software_InitializeOnAnotherPC";
                }

                // 手順を更新する。
                UpdateProcedure();
            }
            finally
            {
                // ボタン制御
                btnBack_Visibility = this.CurrentPage.btnBack_Visibility;
                btnNext_Visibility = this.CurrentPage.btnNext_Visibility;
                btnFinish_Visibility = this.CurrentPage.btnFinish_Visibility;

                // キーボードフォーカスの更新
                UpdateKeyboardFocus();
            }
        }

        /// <summary>
        /// キーボードフォーカスを更新処理
        /// </summary>
        private void UpdateKeyboardFocus()
        {
            var oCurrentPage = this.CurrentPage;
            UIElement oFocusTargetControl = null;
            if (oCurrentPage == this.m_oExecuteDeactivationPage)
            {
                // 無効化では何も選択しない
                oFocusTargetControl = null;
            }
            else if (oCurrentPage == this.m_oInputDeactivationKeyPage)
            {
                oFocusTargetControl = this.m_oInputDeactivationKeyPage.txtDeactivationKey;
            }
            else if (oCurrentPage == this.m_oInputDeactivationKeySimplifyPage)
            {
                oFocusTargetControl = this.m_oInputDeactivationKeySimplifyPage.rdoInternet;
            }
            else if (oCurrentPage == this.m_oInitializeCompleteSimplifyPage)
            {
                oFocusTargetControl = null;
            }
            else if (oCurrentPage == this.m_oInitializeOnAnotherPCSimplifyPage)
            {
                oFocusTargetControl = null;
            }

            // The execute, completion and other-PC pages have no focus target, so the method
            // returns without queuing anything.
            if (oFocusTargetControl == null)
            {
                return;
            }

            // キーボードフォーカスの設定
            base.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(delegate()
            {
                // Queued at Loaded priority, so the dispatcher first finishes higher-priority work
                // such as layout and rendering of the newly assigned content.
                System.Windows.Input.Keyboard.Focus(oFocusTargetControl);
            }));
        }

        /// <summary>
        /// 現在の設定状況に応じて、<see cref="Label"/>コントロールで現在の手順を強調して表示する。
        /// </summary>
        private void UpdateProcedure()
        {
            var oCurrentPage = this.CurrentPage;

            this.lblExecuteDeactivation.IsHighlighted = (oCurrentPage == this.m_oExecuteDeactivationPage);

            if (App.IsUseLicenceSimplify)
            {
                this.lblInputDeactivationKey.IsHighlighted = (oCurrentPage == this.m_oInputDeactivationKeySimplifyPage);

                // 以降案内は表示しない。
                if (oCurrentPage == this.m_oInitializeCompleteSimplifyPage ||
                    oCurrentPage == this.m_oInitializeOnAnotherPCSimplifyPage)
                {
                    // Once the flow reaches the completion or other-PC page, the step labels are
                    // hidden. A default GridLength is Auto, so the column shrinks to its collapsed
                    // content. Nothing in this class shows the labels again.
                    this.grdNavigationLabel.Visibility = Visibility.Collapsed;
                    this.ColumnDefinition_2.Width = new GridLength();
                }
            }
            else
            {
                this.lblInputDeactivationKey.IsHighlighted = (oCurrentPage == this.m_oInputDeactivationKeyPage);
            }
        }

        /// <summary>
        /// 設定オブジェクトを取得して、UIに登録します。
        /// </summary>
        private void SetLicenseSettings()
        {
            LicenseSettings oSettings = LoadLicenseSettings();
            // The object assigned here is the one MyData reads back for the lifetime of this
            // control.
            this.DataContext = oSettings;
        }

        /// <summary>
        /// 警告ダイアログを表示後、無効化キーの受け入れ可能部分が有効な値になっているかチェックし、
        /// 設定ファイルにその値を反映させる。
        /// </summary>
        private bool DeactivateLicense()
        {
            // 無効化を実行するか
            if (MessageBoxBase.ShowWarnningLevelMessage(
                GetString("Message.IsExecuteDeactivate"),
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
            {
                // The confirmation defaults to No, and any answer other than Yes aborts before any
                // setting is touched.
                return false;
            }

            // 無効化キー生成
            DeactivationKey oDeactivationKey;
            // The steps run in order and stop at the first failure. Each step shows its own
            // message, so the caller only sees false.
            if (!GenerateDeactivationKey(out oDeactivationKey))
            {
                return false;
            }

            // 読み込んだ無効化キーと現在のライセンス情報の整合性チェック
            if (!IsEqualSoftwareKeys(oDeactivationKey))
            {
                return false;
            }

            // ステータスを無効化済みに設定
            if (!SetLicenseToDeactivatedStatus(oDeactivationKey))
            {
                // From here on MyData has been changed in memory, so a later failure leaves it
                // modified but unsaved.
                return false;
            }

            // キーのキャッシュを削除
            if (!ClearCachedKeys())
            {
                return false;
            }

            // 再有効化処理
            ReactivateEvaluationIfExists();

            // 上記更新を設定ファイルに保存
            if (!SaveLicenseSettings())
            {
                return false;
            }
            // Reaching here means the settings were saved. With an unexpired evaluation the saved
            // status is Initialized rather than Deactivated, which also keeps the signature key.
            return true;
        }

        /// <summary>
        /// 評価が有効な場合は、評価状態に戻す。
        /// </summary>
        private void ReactivateEvaluationIfExists()
        {
            // Only a non-null history whose IsExpired is false counts; a null history leaves the
            // status as it is.
            if (MyData.EvaluationHistory != null &&
                MyData.EvaluationHistory.IsExpired == false)
            {
                MyData.Status = Status.Initialized;
                MyData.DeactivationDate = DateTime.Today;
            }
        }

        /// <summary>
        /// 無効化キーを生成する。
        /// </summary>
        /// <param name="deactivationKey">生成した無効化キーを格納する変数への参照</param>
        /// <returns>生成成否判定値</returns>
        private bool GenerateDeactivationKey(out DeactivationKey deactivationKey)
        {
            // 初期値
            deactivationKey = null;

            try
            {
                // 読み込んだ認証キーから無効化キーを生成
                ActivationKey oActivationKey = new ActivationKey(MyData.ActivationKey);
                // The deactivation key is derived from the stored activation key; no user input is
                // read here.
                deactivationKey = oActivationKey.DeactivationKey;
                return true;
            }
            catch (ArgumentException)
            {
                // 形式が正しくない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.InvalidLength"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (FormatException)
            {
                // 形式が正しくない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.InvalidFortmat"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (OverflowException)
            {
                // 形式が正しくない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                // Only unexpected exception types go to HandleException; the three expected types
                // just show a message. ArgumentException is caught before Exception, so its
                // subclasses also get the length message.
                this.HandleException(ex, false);

                // その他エラーの場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }

            return false;
        }

        /// <summary>
        /// 無効化キーとインストールコードの製品コードを比較し、同一であるか調べる。
        /// </summary>
        /// <param name="deactivationKey">無効化キー</param>
        /// <returns>同一であるかの真偽値</returns>
        private bool IsEqualSoftwareKeys(DeactivationKey deactivationKey)
        {
            try
            {
                ActivationKey oActivationKey = deactivationKey.ActivationKey;
                InstallCode oInstallCode = oActivationKey.InstallCode;
                ProductCode oProductCode = oInstallCode.ProductCode;

                // Each part is rebuilt with "-" separators and compared with ordinal,
                // case-sensitive string equality. A stored value with different separators or
                // letter case therefore fails the check.
                string sActivationKey = oActivationKey.ToString("-");
                string sInstallCode = oInstallCode.ToString("-");
                string sProductCode = oProductCode.ToString("-");

                if (sActivationKey != MyData.ActivationKey)
                {
                    // A mismatch is thrown as ArgumentException so it shares the message path with
                    // parse errors.
                    throw new ArgumentException();
                }
                if (sInstallCode != MyData.InstallCode)
                {
                    throw new ArgumentException();
                }
                if (sProductCode != MyData.ProductCode)
                {
                    throw new ArgumentException();
                }

                return true;
            }
            catch (ArgumentException)
            {
                // 整合性がない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (FormatException)
            {
                // 整合性がない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (OverflowException)
            {
                // 整合性がない場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);

                // その他エラーの場合の処理
                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            return false;
        }

        /// <summary>
        /// ライセンス情報を無効化済み状態に更新する。
        /// </summary>
        /// <param name="deactivationKey">無効化キー</param>
        /// <returns>成否判定結果</returns>
        private bool SetLicenseToDeactivatedStatus(DeactivationKey deactivationKey)
        {
            try
            {

                // An exception partway through this block leaves the earlier assignments in place.
                MyData.Status = Status.Deactivated;
                MyData.DeactivationKey = deactivationKey.ToString("-");
                MyData.DeactivationDate = DateTime.Today;

                return true;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);

                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.DeactivationKey.Invalid"),
                    System.Windows.MessageBoxButton.OK);
            }
            return false;
        }

        /// <summary>
        /// キーのキャッシュを削除する。
        /// </summary>
        /// <returns>成否判定結果</returns>
        private bool ClearCachedKeys()
        {
            try
            {
                // Only the install code is cleared; the activation and product codes stay in the
                // settings.
                MyData.InstallCode = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return false;
            }
        }

        /// <summary>
        /// 現在の設定ファイルを保存する。
        /// </summary>
        /// <returns>保存処理成否</returns>
        private bool SaveLicenseSettings()
        {
            try
            {
                // A save failure returns false, so the caller doesn't move the page.
                MyData.Save();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);

                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.LicenseSettings.SaveFailed"),
                    System.Windows.MessageBoxButton.OK);

                return false;
            }

            try
            {
                // The signature key is removed only for a Deactivated status. A failure here shows
                // a warning but still returns true, since the settings were already saved.
                if (MyData.Status == Status.Deactivated)
                {
                    LicenseSettings.RemoveSignatureKey();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);

                MessageBoxBase.ShowWarnningLevelMessage(
                    GetString("Message.LicenseSettings.SignatureKeyFailed"),
                    System.Windows.MessageBoxButton.OK);
            }

            return true;
        }
        #endregion
    }
}
