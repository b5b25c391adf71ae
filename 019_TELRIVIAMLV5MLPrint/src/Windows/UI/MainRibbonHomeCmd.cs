/*
 * Backs the Home tab of the main ribbon with command objects for printing, preview, print
 * settings, tax-rate choice and external data input. The constructor builds each RibbonCommand
 * from two private methods: an Execute that takes the button argument, and a CanExecute that
 * decides whether the button is enabled. It stores the command in a dependency property so the
 * ribbon can bind to it, and adds it to Commands. Most CanExecute methods read shared state on
 * Manager.App and require layout print or sort print mode and the Default status. Each Execute
 * that takes the button argument first re-runs its own command's CanExecute and returns with no
 * effect when it is false. It then hands the work to a Manager object such as Print, Preview,
 * Input, InternalData or Window.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using App = TELRIVIA.MLV5.MLPrint.App;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    #region [MainRibbonHomeCmdクラス]

    /// <summary>
    /// ホームタブの画面操作クラス(印刷系)
    /// </summary>
    public class MainRibbonHomeCmd : MainCmdBase
    {
        /// <summary>コマンド管理</summary>
        List<RibbonCommand> m_oCommands = new List<RibbonCommand>();

        #region 依存関係プロパティ

        /// <summary>
        /// Every command is a dependency property registered on this class with type RibbonCommand
        /// and no metadata, so it is null until the matching Initialize method assigns it. The
        /// registered name string matches the wrapper property's name, and the two must be kept in
        /// step when either is renamed.
        /// </summary>
        public static readonly DependencyProperty SelectPrinterCommandProperty = DependencyProperty.Register("SelectPrinterCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// Judge is filled by MainCmdPrintInitialize together with the other print and preview
        /// commands up to PrintImage.
        /// </summary>
        public static readonly DependencyProperty JudgeCommandProperty = DependencyProperty.Register("JudgeCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PrintStartCommandProperty = DependencyProperty.Register("PrintStartCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PrintCancelCommandProperty = DependencyProperty.Register("PrintCancelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PreviewCommandProperty = DependencyProperty.Register("PreviewCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PreviewRealtimeOpenPageCommandProperty = DependencyProperty.Register("PreviewRealtimeOpenPageCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PrintImageCommandProperty = DependencyProperty.Register("PrintImageCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// Settings group, filled by MainCmdSettingInitialize, which the constructor runs last. The
        /// two tax-rate properties below share one CanExecute method but set different fields.
        /// </summary>
        public static readonly DependencyProperty SetOperationCommandProperty = DependencyProperty.Register("SetOperationCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetPrintDetailCommandProperty = DependencyProperty.Register("SetPrintDetailCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetSequenceCommandProperty = DependencyProperty.Register("SetSequenceCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetDateTimeCommandProperty = DependencyProperty.Register("SetDateTimeCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SelectPrintUserTaxRate1CommandProperty = DependencyProperty.Register("SelectPrintUserTaxRate1Command", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SelectPrintUserTaxRate2CommandProperty = DependencyProperty.Register("SelectPrintUserTaxRate2Command", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// Data group, filled by MainCmdDataInitialize, which the constructor runs second even
        /// though its region is declared last in the class.
        /// </summary>
        public static readonly DependencyProperty ActivateInternalDataViewCommandProperty = DependencyProperty.Register("ActivateInternalDataViewCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SaveInternalDataCommandProperty = DependencyProperty.Register("SaveInternalDataCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty ReadExternalFileCommandProperty = DependencyProperty.Register("ReadExternalFileCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SaveExternalFileCommandProperty = DependencyProperty.Register("SaveExternalFileCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetExternalFileCommandProperty = DependencyProperty.Register("SetExternalFileCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty ReadOdbcCommandProperty = DependencyProperty.Register("ReadOdbcCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetOdbcCommandProperty = DependencyProperty.Register("SetOdbcCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty ReadExcelCommandProperty = DependencyProperty.Register("ReadExcelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetExcelCommandProperty = DependencyProperty.Register("SetExcelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainRibbonHomeCmd()
        {
            // The order of the three calls fixes the order in which commands are appended to
            // Commands: print, then data, then settings. The print initializer assigns to
            // Manager.App.CancelCommandForRetryCloudPrintDialog directly, so Manager.App must
            // already exist when this object is constructed.
            this.MainCmdPrintInitialize();      // 印刷アクション
            this.MainCmdDataInitialize();       // データ設定
            this.MainCmdSettingInitialize();    // 環境設定
        }
        #endregion

        #region ●印刷アクション

        #region MainCmdPrintInitialize

        /// <summary>
        /// 印刷系クラスの初期化
        /// </summary>
        private void MainCmdPrintInitialize()
        {
            // プリンタ選択
            this.SelectPrinterCommand = new RibbonCommand(this.SelectPrinterExecute, this.SelectPrinterCanExecute);
            // The command is stored in the dependency property, which is what the ribbon binds to,
            // and is also collected in Commands along with every other command built here.
            this.Commands.Add(this.SelectPrinterCommand);
            // 判定
            this.JudgeCommand = new RibbonCommand(this.JudgeExecute, this.JudgeCanExecute);
            this.Commands.Add(this.JudgeCommand);
            // 印刷開始
            this.PrintStartCommand = new RibbonCommand(this.PrintStartExecute, this.PrintStartCanExecute);
            // Print start has no layout requirement of its own. Unlike SelectPrinter, it is
            // enabled in sort print mode even when the current page has no layout.
            this.Commands.Add(this.PrintStartCommand);
            // 印刷取消
            this.PrintCancelCommand = new RibbonCommand(this.PrintCancelExecute, this.PrintCancelCanExecute);
            this.Commands.Add(this.PrintCancelCommand);
            // プレビュー
            this.PreviewCommand = new RibbonCommand(this.PreviewExecute, this.PreviewCanExecute);
            this.Commands.Add(this.PreviewCommand);
            // プレビュー頁開く・閉じる
            this.PreviewRealtimeOpenPageCommand = new RibbonCommand(this.PrintRealtimeOpenPageExecute, this.PrintRealtimeOpenPageCanExecute);
            // The property name says Preview, but the handler pair is PrintRealtimeOpenPageExecute
            // and PrintRealtimeOpenPageCanExecute, which only work with a real-time preview in
            // layout print mode.
            this.Commands.Add(this.PreviewRealtimeOpenPageCommand);
            // プレビューで画像印刷
            this.PrintImageCommand = new RibbonCommand(this.PrintImageExecute, this.PrintImageCanExecute);
            // PrintImage availability is decided entirely by Manager.Preview, so this command
            // ignores the operation mode and the application status.
            this.Commands.Add(this.PrintImageCommand);

            //プレビュー画面のキャンセルボタン押下時のWebAPI失敗時ダイアログで実行される処理を登録
            Manager.App.CancelCommandForRetryCloudPrintDialog = this.PrintCancelExecute;
        }
        #endregion

        #region アプリケーションプロパティ

        /// <summary>
        /// プリンタ選択ボタン
        /// </summary>
        public RibbonCommand SelectPrinterCommand
        {
            // The getter casts with as, so it yields null before initialization. The registered
            // type RibbonCommand keeps any other type out of SetValue.
            get { return this.GetValue(SelectPrinterCommandProperty) as RibbonCommand; }
            set { this.SetValue(SelectPrinterCommandProperty, value); }
        }

        /// <summary>
        /// 判定ボタン
        /// </summary>
        public RibbonCommand JudgeCommand
        {
            get { return this.GetValue(JudgeCommandProperty) as RibbonCommand; }
            set { this.SetValue(JudgeCommandProperty, value); }
        }

        /// <summary>
        /// 印刷開始ボタン
        /// </summary>
        public RibbonCommand PrintStartCommand
        {
            get { return this.GetValue(PrintStartCommandProperty) as RibbonCommand; }
            set { this.SetValue(PrintStartCommandProperty, value); }
        }

        /// <summary>
        /// 印刷中止ボタン
        /// </summary>
        public RibbonCommand PrintCancelCommand
        {
            // The cancel handlers call PrintCancelCommand.CanExecute through this wrapper, so it
            // must be assigned before the ribbon invokes the button.
            get { return this.GetValue(PrintCancelCommandProperty) as RibbonCommand; }
            set { this.SetValue(PrintCancelCommandProperty, value); }
        }

        /// <summary>
        /// プレビュー
        /// </summary>
        public RibbonCommand PreviewCommand
        {
            get { return this.GetValue(PreviewCommandProperty) as RibbonCommand; }
            set { this.SetValue(PreviewCommandProperty, value); }
        }

        /// <summary>
        /// プレビュー頁開く・閉じる
        /// </summary>
        public RibbonCommand PreviewRealtimeOpenPageCommand
        {
            // The realtime handler reads the command back through this wrapper to re-check it
            // before toggling the preview page.
            get { return this.GetValue(PreviewRealtimeOpenPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(PreviewRealtimeOpenPageCommandProperty, value); }
        }

        /// <summary>
        /// プレビューで画像印刷
        /// </summary>
        public RibbonCommand PrintImageCommand
        {
            get { return this.GetValue(PrintImageCommandProperty) as RibbonCommand; }
            set { this.SetValue(PrintImageCommandProperty, value); }
        }
        #endregion

        #region プリンタ選択

        #region SelectPrinterCanExecute
        /// <summary>
        /// [プリンタ選択]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SelectPrinterCanExecute()
        {
            // A null Manager.App disables the button instead of throwing. This guard runs before
            // any mode or status read.
            if (Manager.App == null) return false;
            // The mode decides the extra requirement. Layout print needs nothing more, sort print
            // also needs a layout for the current page, and any other mode disables the button.
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    // In sort print both LayoutList and Input must exist before GetLayout is
                    // called with Input.CurrentPageNumber. A page that has no layout returns null
                    // and disables the button.
                    if (Manager.LayoutList == null || Manager.Input == null) return false;
                    if (Manager.LayoutList.GetLayout(Manager.Input.CurrentPageNumber) == null) return false;
                    break;
                default:
                    return false;
            }
            // Status is checked after the mode switch, so both conditions must hold; any status
            // other than Default, such as printing or preview, disables the button.
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return true;
        }
        #endregion
        #region SelectPrinterExecute
        /// <summary>
        /// [プリンタ選択]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SelectPrinterExecute(object oParameter)
        {
            // Re-checks the same rule the ribbon used to enable the button, so an invocation that
            // arrives after the state has changed, for example once the status is no longer
            // Default, does nothing.
            if (!this.SelectPrinterCommand.CanExecute(null)) return;
            Manager.Print.SelectPrinter(false, false);          // [プリンタ選択]ボタンの処理
            // The status bar is refreshed only after SelectPrinter returns, so it reflects the
            // printer that the selection left in place.
            Manager.Window.SetStatusBarAllInfo(); // ステータスバーのプリンタ情報表示
        }
        #endregion

        #endregion

        #region 判定

        #region JudgeCanExecute
        /// <summary>
        /// [判定]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool JudgeCanExecute()
        {
            // Same null guard as the other checks, so a missing Manager.App disables Judge.
            if (Manager.App == null) return false;
            // Judge is the only print-side button limited to sort print mode alone, so it is
            // always disabled in layout print.
            if (Manager.App.OperationMode != App.EnumOperationMode.PrintSort) return false; // 「ソート印刷」モード以外は使用できない
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;
            
            return true;
        }
        #endregion
        #region JudgeExecute
        /// <summary>
        /// [判定]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void JudgeExecute(object oParameter)
        {
            // Re-check before acting. When Judge is invoked directly in layout print mode or
            // outside Default, it returns without touching LayoutList.
            if (!JudgeCommand.CanExecute(null)) return;
            // Works on the same LayoutList whose GetLayout result gates SelectPrinter,
            // SetPrintDetail and SetSequence in sort print mode.
            Manager.LayoutList.CreateList();  // 判定
        }
        #endregion

        #endregion

        #region 印刷開始

        #region PrintStartCanExecute
        /// <summary>
        /// [印刷開始]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool PrintStartCanExecute()
        {
            if (Manager.App == null) return false;
            // Both print modes pass with no further check. Only the status then matters.
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout: break;
                // 「ソート印刷」モード以外は使用できない 
                case App.EnumOperationMode.PrintSort: break;
                // その他は使用できない
                default: return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return true;
        }
        #endregion
        #region PrintStartExecute
        /// <summary>
        /// [印刷開始]ボタン 実行処理
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void PrintStartExecute(object oParameter)
        {
            if (!PrintStartCommand.CanExecute(null)) return;
            // Reached from this button only while the app is in layout or sort print mode with
            // Default status.
            Manager.Print.PrintStart();  // 印刷開始ボタン押下時処理
        }
        #endregion
        
        #endregion

        #region 印刷中止

        #region PrintCancelCanExecute
        /// <summary>
        /// [印刷中止]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool PrintCancelCanExecute()
        {
            // Cancel is allowed in any mode and status; the decision is left entirely to
            // Manager.Print, unlike the other commands, which require Default.
            if (Manager.Print == null) return false;

            // These out values describe the cloud print target. The signature of
            // Manager.Print.PrintCancelCanExecute requires them, but they are discarded here
            // because only the returned bool decides whether the button is enabled.
            String sCloudPrinterID;
            Common.Design.EnumDeviceType iCloudPrinterDeviceType;
            Common.App.EnumPrintDestination iPrintDestination;
            int iCloudQueueID;
            String sTelriviaApiKey;
            String sCompanyCode;
            String sHttpMethod;

            // 印刷中止可能かを判定して返却
            return Manager.Print.PrintCancelCanExecute(out sCloudPrinterID, out iCloudPrinterDeviceType,
                out iPrintDestination, out iCloudQueueID, out sTelriviaApiKey, out sCompanyCode, out sHttpMethod);
        }
        #endregion
        #region PrintCancelExecute
        /// <summary>
        /// [印刷中止]ボタン 実行処理
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void PrintCancelExecute(object oParameter)
        {
            // The command re-check here uses PrintCancelCanExecute, which tests only
            // Manager.Print. The parameterless overload then does the actual cancellation.
            if (!PrintCancelCommand.CanExecute(null)) return;
            // Delegates to the parameterless overload, which reads Manager.App.ApplicationStatus
            // without a null check. Manager.App must therefore exist on this path, although the
            // CanExecute check tests only Manager.Print.
            this.PrintCancelExecute();
        }

        /// <summary>
        /// 印刷中止ボタン押下時処理 実行処理 
        /// </summary>
        void PrintCancelExecute()
        {
            // Cancel has two targets. During a running preview only the preview is stopped; in
            // every other state the print job is cancelled and the cloud print record is updated.
            // The print branch is also taken when the app is Default, since this overload does no
            // CanExecute check of its own.
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.RunningPreview)
            {
                //印刷を中止します。
                Manager.Print.PrintCancel();
                // The local job is cancelled first and the cloud print cancel update follows, in
                // that order. The preview branch calls neither.
                Manager.Print.UpdateCloudPrintCancel(true);
            }
            else
            {
                Manager.Preview.PreviewCancel();
            }
        }
        #endregion

        #endregion

        #region プレビュー

        #region PreviewCanExecute
        /// <summary>
        /// プレビューボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool PreviewCanExecute()
        {
            // The mode switch and the status check match PrintStart. The preview adds one more
            // requirement after them.
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout: break;
                // 「ソート印刷」モード
                case App.EnumOperationMode.PrintSort: break;
                // その他は使用できない
                default: return false;
            }
            // Any status other than Default, including RunningPreview, disables the button, so a
            // running preview cannot be started a second time from here.
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;  // 状態が[待機中]以外は使用できない
            // Manager.Preview is read without a null check, so it must exist whenever the earlier
            // checks pass. Only its ViewModel is allowed to be null.
            if (Manager.Preview.ViewModel == null) return false;                                // プレビュー画面が使用できない場合は使用できない
            
            return true;
        }
        #endregion
        #region PreviewExecute
        /// <summary>
        /// [プレビュー]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void PreviewExecute(object oParameter)
        {
            if (!PreviewCommand.CanExecute(null)) return;
            // Opens the preview through Manager.Preview. The cancel handler above treats the
            // RunningPreview status as the preview being active and routes cancellation to
            // PreviewCancel.
            Manager.Preview.ShowPreview();  // [プレビュー]ボタンの処理
        }
        #endregion

        #endregion

        #region プレビュー頁開く・閉じる

        #region PrintRealtimeOpenPageCanExecute
        /// <summary>
        /// [プレビュー頁開く・閉じる]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool PrintRealtimeOpenPageCanExecute()
        {
            if (Manager.App == null) return false;
            // Limited to layout print mode. Sort print disables this button, unlike Preview, which
            // accepts both modes.
            if (Manager.App.OperationMode != App.EnumOperationMode.PrintLayout) return false;   // 印刷モードがレイアウト印刷でない場合は使用できない
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;  // 状態が[待機中]以外は使用できない
            if (Manager.Preview.ViewModel == null) return false;                                // プレビュー画面が使用できない場合は使用できない
            // The view model must report the RealTime preview type. Any other type disables the
            // button even in layout print mode with Default status.
            if (Manager.Preview.ViewModel.PreviewType != Common.Preview.EnumPreviewType.RealTime) return false;// プレビュー画面の表示種別が単純プレビューでない場合は使用できない

            return true;
        }
        #endregion
        #region PrintRealtimeOpenPageExecute
        /// <summary>
        /// [プレビュー頁開く・閉じる]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void PrintRealtimeOpenPageExecute(object oParameter)
        {
            // Re-checks mode, status and preview type right before acting, using the same rule
            // that enables the button.
            if (PreviewRealtimeOpenPageCommand.CanExecute(null) != true) return;
            // One call serves both directions. Whether the page opens or closes is decided inside
            // Manager.Preview, since no argument is passed from here.
            Manager.Preview.PreviewRealtimeOpenClosePage();
        }
        #endregion

        #endregion

        #region プレビューで画像印刷

        #region PrintImageCanExecute
        /// <summary>
        /// プレビューで画像印刷ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool PrintImageCanExecute()
        {
            // Apart from this null guard, the decision belongs entirely to Manager.Preview, and
            // the same object then runs PrintImageExecute, so the enable rule and the action stay
            // on one side.
            if (Manager.Preview == null) return false;
            return Manager.Preview.PrintImageCanExecute();
        }
        #endregion
        #region PrintImageExecute
        /// <summary>
        /// プレビューで画像印刷ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void PrintImageExecute(object oParameter)
        {
            // The re-check goes through the command, which calls
            // Manager.Preview.PrintImageCanExecute again before the image print runs.
            if (!this.PrintImageCommand.CanExecute(null)) return;
            Manager.Preview.PrintImageExecute();
        }
        #endregion

        #endregion
        #endregion

        #region ●環境設定

        #region MainCmdSettingInitialize

        /// <summary>
        /// 環境設定クラスの初期化
        /// </summary>
        private void MainCmdSettingInitialize()
        {
            // 印刷設定
            this.SetOperationCommand = new RibbonCommand(this.SetOperationExecute, this.SetOperationCanExecute);
            // Each settings command follows the same pattern as the print group: it is created
            // from an Execute and CanExecute pair, stored in its property, then appended to
            // Commands.
            this.Commands.Add(this.SetOperationCommand);
            // 印字データ内容
            this.SetPrintDetailCommand = new RibbonCommand(this.SetPrintDetailExecute, this.SetPrintDetailCanExecute);
            this.Commands.Add(this.SetPrintDetailCommand);
            // 連番項目管理
            this.SetSequenceCommand = new RibbonCommand(this.SetSequenceExecute, this.SetSequenceCanExecute);
            this.Commands.Add(this.SetSequenceCommand);
            // 印刷日時管理
            this.SetDateTimeCommand = new RibbonCommand(this.SetDateTimeExecute, this.SetDateTimeCanExecute);
            // The date-time button needs only a print mode and the Default status. No layout or
            // input manager is tested for it.
            this.Commands.Add(this.SetDateTimeCommand);
            // 印刷消費税率指定1
            this.SelectPrintUserTaxRate1Command = new RibbonCommand(this.SelectPrintUserTaxRate1Execute, this.SelectPrintUserTaxRateCanExecute);
            // Both tax-rate commands take the same CanExecute, which reads the button argument.
            // The argument decides which tax entry is checked, not which command is asking.
            this.Commands.Add(this.SelectPrintUserTaxRate1Command);
            // 印刷消費税率指定2
            this.SelectPrintUserTaxRate2Command = new RibbonCommand(this.SelectPrintUserTaxRate2Execute, this.SelectPrintUserTaxRateCanExecute);
            // The only difference from rate 1 is the Execute handler, which writes
            // SelectedUserTaxRate2Number instead of SelectedUserTaxRate1Number.
            this.Commands.Add(this.SelectPrintUserTaxRate2Command);

        }
        #endregion

        #region アプリケーションプロパティ

        /// <summary>
        /// 印刷設定ボタン
        /// </summary>
        public RibbonCommand SetOperationCommand
        {
            // Like every wrapper here, this returns null before MainCmdSettingInitialize assigns
            // the command.
            get { return this.GetValue(SetOperationCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetOperationCommandProperty, value); }
        }

        /// <summary>
        /// 印字データ内容ボタン
        /// </summary>
        public RibbonCommand SetPrintDetailCommand
        {
            get { return this.GetValue(SetPrintDetailCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetPrintDetailCommandProperty, value); }
        }

        /// <summary>
        /// 連番項目管理ボタン
        /// </summary>
        public RibbonCommand SetSequenceCommand
        {
            get { return this.GetValue(SetSequenceCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetSequenceCommandProperty, value); }
        }

        /// <summary>
        /// 印刷日時設定ボタン
        /// </summary>
        public RibbonCommand SetDateTimeCommand
        {
            get { return this.GetValue(SetDateTimeCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetDateTimeCommandProperty, value); }
        }

        /// <summary>
        /// 印刷消費税率指定1ボタン
        /// </summary>
        public RibbonCommand SelectPrintUserTaxRate1Command
        {
            get { return this.GetValue(SelectPrintUserTaxRate1CommandProperty) as RibbonCommand; }
            set { this.SetValue(SelectPrintUserTaxRate1CommandProperty, value); }
        }

        /// <summary>
        /// 印刷消費税率指定2ボタン
        /// </summary>
        public RibbonCommand SelectPrintUserTaxRate2Command
        {
            get { return this.GetValue(SelectPrintUserTaxRate2CommandProperty) as RibbonCommand; }
            set { this.SetValue(SelectPrintUserTaxRate2CommandProperty, value); }
        }

        #endregion

        #region 印刷設定

        #region SetOperationCanExecute

        /// <summary>
        /// Enables the print settings button in layout or sort print mode while the status is
        /// Default and Manager.Input exists and allows its print action to be edited.
        /// </summary>
        bool SetOperationCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout: break;
                // 「ソート印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintSort: break;
                // その他は使用できない
                default: return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;  // 状態が[待機中]以外は使用できない
            // Input is tested before its flag is read, so a missing input manager disables the
            // button instead of throwing.
            if (Manager.Input == null) return false;                                            // 本体設定印刷動作情報が使用できない場合は使用できない
            // Print settings can be blocked by the input side even when the app is Default; both
            // conditions are required.
            if (Manager.Input.CanSetPrintAction != true) return false;                          // 本体設定印刷動作情報の編集が許可されていない場合は使用できない

            return true;
        }
        #endregion
        #region SetOperationExecute
        /// <summary>
        /// Hands the print settings action to Manager.Input.SetPrintAction after the re-check,
        /// which has already confirmed that Input is non-null and that CanSetPrintAction is true.
        /// </summary>
        void SetOperationExecute(object oParameter)
        {
            if (!SetOperationCommand.CanExecute(null)) return;
            //[印刷設定]ボタンの処理
            Manager.Input.SetPrintAction();
        }
        #endregion

        #endregion

        #region 印字データ内容

        #region SetPrintDetailCanExecute
        /// <summary>
        /// [印字データ内容]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetPrintDetailCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    // This is the same sort-print rule as SelectPrinter: the current page must
                    // have a layout.
                    if (Manager.LayoutList == null || Manager.Input == null) return false;
                    if (Manager.LayoutList.GetLayout(Manager.Input.CurrentPageNumber) == null) return false;
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return true;
        }
        #endregion
        #region SetPrintDetailExecute
        /// <summary>
        /// [印字データ内容]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetPrintDetailExecute(object oParameter)
        {
            // Print detail editing goes through Manager.Print, even though the sort-print check
            // reads Input's current page.
            if (!SetPrintDetailCommand.CanExecute(null)) return;
            // [印字データ内容]ボタンの処理
            Manager.Print.SetPrintDetail();
        }
        #endregion

        #endregion
        #region 連番項目管理

        #region SetSequenceCanExecute
        /// <summary>
        /// [連番項目管理]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetSequenceCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    // SelectPrinter, SetPrintDetail and SetSequence share this exact rule, so for
                    // the same state the three buttons are enabled or disabled together.
                    if (Manager.LayoutList == null || Manager.Input == null) return false;
                    if (Manager.LayoutList.GetLayout(Manager.Input.CurrentPageNumber) == null) return false;
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            return true;
        }
        #endregion
        #region SetSequenceExecute
        /// <summary>
        /// [連番項目管理]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetSequenceExecute(object oParameter)
        {
            // After the re-check the work goes to Manager.Print.SetCounterValue.
            if (!SetSequenceCommand.CanExecute(null)) return;
            // [連番設定]ボタンの処理
            Manager.Print.SetCounterValue();
        }
        #endregion

        #endregion

        #region 印刷日時管理

        #region SetDateTimeCanExecute
        /// <summary>
        /// [印刷日時管理]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetDateTimeCanExecute()
        {
            if (Manager.App == null) return false;

            //「レイアウト印刷」モードと「ソート印刷」モード以外は使用できない
            switch (Manager.App.OperationMode)
            {
                // Both print modes pass without the per-page layout test that SetSequence applies
                // in sort print.
                case App.EnumOperationMode.PrintLayout: break;
                case App.EnumOperationMode.PrintSort: break;
                default: return false;
            }

            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;
            return true;
        }
        #endregion
        #region SetDateTimeExecute
        /// <summary>
        /// [印刷日時管理]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetDateTimeExecute(object oParameter)
        {
            // Re-check first, so the popup flag is never changed from this handler outside the
            // Default status or the two print modes.
            if (!SetDateTimeCommand.CanExecute(null)) return;
            // The popup flag is set before the date window is activated, so it is already true
            // when ActiveDateWindow runs.
            Manager.Date.ViewModel.IsEnabledShowPopup = true;
            Manager.Window.ActiveDateWindow();
        }
        #endregion

        #endregion

        #region 印刷消費税率指定1

        #region　印刷消費税率指定1,2共通

        /// <summary>
        /// [印刷消費税率指定1,2]ボタン 使用可チェック処理
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        private bool SelectPrintUserTaxRateCanExecute(object oParameter)
        {
            // Parameterised check. Besides the App object, its tax settings and the Default
            // status, the button argument must parse as an entry number into
            // MaintenanceSettings.PrintTaxes, counted from 1.
            if (Manager.App == null) return false;
            if (Manager.App.PrintTaxRateSettings == null) return false;
            if (Manager.App.MaintenanceSettings == null) return false;
            // Checked before the status so that PrintTaxes.Count can be read safely in the range
            // test below.
            if (Manager.App.MaintenanceSettings.PrintTaxes == null) return false;
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false;

            int iPrintUserTaxNo;
            // The argument is converted through ToString, so a boxed int 2 and the string "2" both
            // pass. Null, or text such as "a", fails the parse and disables the item.
            if(oParameter == null || int.TryParse(oParameter.ToString(), out iPrintUserTaxNo) != true) return false;

            // The valid range is 1 to PrintTaxes.Count inclusive. With three entries, 1, 2 and 3
            // pass while 0 and 4 fail. No operation mode is required here, unlike the other
            // settings buttons.
            if(iPrintUserTaxNo < 1 || Manager.App.MaintenanceSettings.PrintTaxes.Count < iPrintUserTaxNo) return false;

            return true;
        }

        #endregion

        #region　印刷消費税率指定1（共通CanExecuteを使用）

        #region SelectPrintUserTaxRate1Execute

        /// <summary>
        /// Selects which print tax entry serves as user tax rate 1, taking the entry number from
        /// the button argument.
        /// </summary>
        void SelectPrintUserTaxRate1Execute(object oParameter)
        {
            // The argument is passed to CanExecute here, unlike in the other handlers, because the
            // shared check needs it to test the entry number.
            if(SelectPrintUserTaxRate1Command.CanExecute(oParameter) != true) return;

            int iPrintUserTaxNo;
            // The parse repeats the CanExecute work because CanExecute returns only a bool, and
            // the parsed number is needed for the assignment below.
            if(oParameter == null || int.TryParse(oParameter.ToString(), out iPrintUserTaxNo) != true) return;

            if(iPrintUserTaxNo < 1 || Manager.App.MaintenanceSettings.PrintTaxes.Count < iPrintUserTaxNo) return;

            // Stores the number exactly as parsed, counted from 1. With the argument "2" and three
            // tax entries, SelectedUserTaxRate1Number becomes 2.
            Manager.App.PrintTaxRateSettings.SelectedUserTaxRate1Number = iPrintUserTaxNo;
        }
        #endregion

        #endregion

        #region　印刷消費税率指定2（共通CanExecuteを使用）

        #region SelectPrintUserTaxRate2Execute

        /// <summary>
        /// Selects which print tax entry serves as user tax rate 2, using the same argument format
        /// and range as rate 1.
        /// </summary>
        void SelectPrintUserTaxRate2Execute(object oParameter)
        {
            if(SelectPrintUserTaxRate2Command.CanExecute(oParameter) != true) return;

            int iPrintUserTaxNo;
            if(oParameter == null || int.TryParse(oParameter.ToString(), out iPrintUserTaxNo) != true) return;

            // The same range as the shared CanExecute: 1 up to the current PrintTaxes.Count.
            if(iPrintUserTaxNo < 1 || Manager.App.MaintenanceSettings.PrintTaxes.Count < iPrintUserTaxNo) return;

            // Only the rate 2 selection changes and rate 1 keeps its value. Nothing here stops
            // both rates from holding the same entry number.
            Manager.App.PrintTaxRateSettings.SelectedUserTaxRate2Number = iPrintUserTaxNo;
        }
        #endregion

        #endregion

        #endregion


        #endregion

        #region ●外部データ設定

        #region MainCmdDataInitialize

        /// <summary>
        /// 外部データ設定クラスの初期化
        /// </summary>
        private void MainCmdDataInitialize()
        {
            // [内部データを表示]ボタン
            this.ActivateInternalDataViewCommand = new RibbonCommand(this.ActivateInternalDataViewExecute, this.ActivateInternalDataViewCanExecute);
            // Showing internal data comes first, then saving it. The remaining commands pair a
            // read action with a settings action for file, database and Excel sources.
            this.Commands.Add(this.ActivateInternalDataViewCommand);
            // [内部データを保存]ボタン
            this.SaveInternalDataCommand = new RibbonCommand(this.SaveInternalDataExecute, this.SaveInternalDataCanExecute);
            this.Commands.Add(this.SaveInternalDataCommand);

            // [外部ファイルを読込]ボタン
            this.ReadExternalFileCommand = new RibbonCommand(this.ReadExternalFileExecute, this.ReadExternalFileCanExecute);
            // The three external-file commands share one enable rule built on Input.CanSetExData.
            this.Commands.Add(this.ReadExternalFileCommand);
            // [外部ファイルへ保存]ボタン
            this.SaveExternalFileCommand = new RibbonCommand(this.SaveExternalFileExecute, this.SaveExternalFileCanExecute);
            this.Commands.Add(this.SaveExternalFileCommand);
            // [表示設定]ボタン
            this.SetExternalFileCommand = new RibbonCommand(this.SetExternalFileExecute, this.SetExternalFileCanExecute);
            this.Commands.Add(this.SetExternalFileCommand);

            // [データベース読込]ボタン
            this.ReadOdbcCommand = new RibbonCommand(this.ReadOdbcExecute, this.ReadOdbcCanExecute);
            // The two database commands need only Manager.Input beyond the mode and status checks.
            this.Commands.Add(this.ReadOdbcCommand);
            // [データベース設定]ボタン
            this.SetOdbcCommand = new RibbonCommand(this.SetOdbcExecute, this.SetOdbcCanExecute);
            this.Commands.Add(this.SetOdbcCommand);

            // [Excel読込]ボタン
            this.ReadExcelCommand = new RibbonCommand(this.ReadExcelExecute, this.ReadExcelCanExecute);
            // Of all the data commands, only Excel reading also tests the file version and updates
            // a ribbon element while doing so.
            this.Commands.Add(this.ReadExcelCommand);
            // [Excel設定]ボタン
            this.SetExcelCommand = new RibbonCommand(this.SetExcelExecute, this.SetExcelCanExecute);
            this.Commands.Add(this.SetExcelCommand);
        }
        #endregion

        #region アプリケーションプロパティ

        /// <summary>
        /// [内部データを表示]ボタン
        /// </summary>
        public RibbonCommand ActivateInternalDataViewCommand
        {
            // Null until MainCmdDataInitialize runs. The handler below reads it back to re-check
            // before activating the list window.
            get { return this.GetValue(ActivateInternalDataViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(ActivateInternalDataViewCommandProperty, value); }
        }

        /// <summary>
        /// [内部データを保存]ボタン
        /// </summary>
        public RibbonCommand SaveInternalDataCommand
        {
            get { return this.GetValue(SaveInternalDataCommandProperty) as RibbonCommand; }
            set { this.SetValue(SaveInternalDataCommandProperty, value); }
        }

        /// <summary>
        /// [外部ファイルを読込]ボタン
        /// </summary>
        public RibbonCommand ReadExternalFileCommand
        {
            get { return this.GetValue(ReadExternalFileCommandProperty) as RibbonCommand; }
            set { this.SetValue(ReadExternalFileCommandProperty, value); }
        }

        /// <summary>
        /// [外部ファイルへ保存]ボタン
        /// </summary>
        public RibbonCommand SaveExternalFileCommand
        {
            get { return this.GetValue(SaveExternalFileCommandProperty) as RibbonCommand; }
            set { this.SetValue(SaveExternalFileCommandProperty, value); }
        }

        /// <summary>
        /// [表示設定]ボタン
        /// </summary>
        public RibbonCommand SetExternalFileCommand
        {
            get { return this.GetValue(SetExternalFileCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetExternalFileCommandProperty, value); }
        }

        /// <summary>
        /// [データベース読込]ボタン
        /// </summary>
        public RibbonCommand ReadOdbcCommand
        {
            get { return this.GetValue(ReadOdbcCommandProperty) as RibbonCommand; }
            set { this.SetValue(ReadOdbcCommandProperty, value); }
        }

        /// <summary>
        /// [データベース設定]ボタン
        /// </summary>
        public RibbonCommand SetOdbcCommand
        {
            get { return this.GetValue(SetOdbcCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetOdbcCommandProperty, value); }
        }

        /// <summary>
        /// [Excel読込]ボタン
        /// </summary>
        public RibbonCommand ReadExcelCommand
        {
            get { return this.GetValue(ReadExcelCommandProperty) as RibbonCommand; }
            set { this.SetValue(ReadExcelCommandProperty, value); }
        }

        /// <summary>
        /// [Excel設定]ボタン
        /// </summary>
        public RibbonCommand SetExcelCommand
        {
            get { return this.GetValue(SetExcelCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetExcelCommandProperty, value); }
        }
        #endregion

        #region 内部データを表示

        #region ActivateInternalDataViewCanExecute
        /// <summary>
        /// [内部データを表示]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool ActivateInternalDataViewCanExecute()
        {
            if (Manager.App == null) return false;
            // Layout and sort print are both accepted, with no per-page layout check.
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            if (Manager.InternalData == null) return false;                                     // 内部データが使用できない場合は使用できない
            // Showing needs the list view itself as well as the internal data manager. Saving,
            // below, needs only the manager.
            if (Manager.InternalData.InternalDataView == null) return false;                    // 内部データ一覧が使用できない場合は使用できない
            return true;
        }
        #endregion
        #region ActivateInternalDataViewExecute
        /// <summary>
        /// [内部データを表示]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void ActivateInternalDataViewExecute(object oParameter)
        {
            if (!ActivateInternalDataViewCommand.CanExecute(null)) return;
            // Activates the list window for internal data through Manager.Window, selected by
            // EnumListWindow.InternalData, rather than calling InternalData directly.
            Manager.Window.ActiveListWindow(EnumListWindow.InternalData);   // [内部データを表示]ボタンの処理
        }
        #endregion

        #endregion

        #region 内部データを保存

        #region SaveInternalDataCanExecute
        /// <summary>
        /// [内部データを保存]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SaveInternalDataCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            // Because InternalDataView is not required here, this save button can be enabled while
            // the show button is disabled.
            if (Manager.InternalData == null) return false;                                     // 内部データが使用できない場合は使用できない

            return true;
        }
        #endregion
        #region SaveInternalDataExecute
        /// <summary>
        /// [内部データを保存]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SaveInternalDataExecute(object oParameter)
        {
            // After the re-check, the save step runs through Manager.InternalData.ShowSaveData.
            if (!SaveInternalDataCommand.CanExecute(null)) return;
            // [内部データを保存]ボタンの処理
            Manager.InternalData.ShowSaveData();
        }
        #endregion

        #endregion

        #region 外部ファイルを読込

        #region ReadExternalFileCanExecute
        /// <summary>
        /// [外部ファイルを読込]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool ReadExternalFileCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            // Reading, saving and display settings for external files all require this flag, so
            // when external data editing is off, all three buttons are disabled together.
            if (Manager.Input.CanSetExData != true) return false;                               // 外部データの編集が許可されていない場合は使用できない
            return true;
        }
        #endregion
        #region ReadExternalFileExecute
        /// <summary>
        /// [外部ファイルを読込]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void ReadExternalFileExecute(object oParameter)
        {
            // Re-check first, so ReadFile runs only with Input present and CanSetExData true.
            if (!ReadExternalFileCommand.CanExecute(null)) return;
            // [外部ファイルを読込]ボタンの処理
            Manager.Input.ReadFile();
        }
        #endregion

        #endregion

        #region 外部ファイルへ保存

        #region SaveExternalFileCanExecute
        /// <summary>
        /// [外部ファイルへ保存]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SaveExternalFileCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            // Saving to an external file is blocked by the same CanSetExData flag as reading.
            if (Manager.Input.CanSetExData != true) return false;                               // 外部データの編集が許可されていない場合は使用できない

            return true;
        }
        #endregion
        #region SaveExternalFileExecute
        /// <summary>
        /// [外部ファイルへ保存]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SaveExternalFileExecute(object oParameter)
        {
            // After the re-check, the save goes through Manager.Input.SaveFile.
            if (!SaveExternalFileCommand.CanExecute(null)) return;
            //[外部ファイルへ保存]ボタンの処理
            Manager.Input.SaveFile();
        }
        #endregion

        #endregion

        #region 表示設定

        #region SetExternalFileCanExecute
        /// <summary>
        /// [表示設定]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetExternalFileCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            // The display settings button also depends on CanSetExData, even though it sets the
            // file format rather than reading or writing data.
            if (Manager.Input.CanSetExData != true) return false;                               // 外部データの編集が許可されていない場合は使用できない

            return true;
        }
        #endregion
        #region SetExternalFileExecute
        /// <summary>
        /// [表示設定]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetExternalFileExecute(object oParameter)
        {
            // After the re-check, the file format step runs through Manager.Input.SetFileFormat.
            if (!SetExternalFileCommand.CanExecute(null)) return;
            // [表示設定]ボタンの処理
            Manager.Input.SetFileFormat();
        }
        #endregion

        #endregion

        #region データベース読込

        #region ReadOdbcCanExecute
        /// <summary>
        /// [データベース読込]ボタン 使用可チェック
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool ReadOdbcCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            // Database reading does not consult CanSetExData. Input only needs to exist, so this
            // button can be enabled while the external file buttons are not.
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            return true;
        }
        #endregion
        #region ReadOdbcExecute
        /// <summary>
        /// [データベース読込]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void ReadOdbcExecute(object oParameter)
        {
            if (!ReadOdbcCommand.CanExecute(null)) return;
            // Runs only after mode, status and Input pass the re-check.
            Manager.Input.ReadOdbc();   // [データベース読込]ボタンの処理
        }
        #endregion

        #endregion

        #region データベース設定

        #region SetOdbcCanExecute
        /// <summary>
        /// [データベース設定]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetOdbcCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            // The database settings button has the same rule as database reading, so for the same
            // state the two are enabled together.
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            return true;
        }
        #endregion
        #region SetOdbcExecute
        /// <summary>
        /// [データベース設定]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetOdbcExecute(object oParameter)
        {
            if (!SetOdbcCommand.CanExecute(null)) return;
            //　[データベース設定]ボタンの処理
            Manager.Input.SetOdbc();
        }
        #endregion
        #endregion

        #region Excel読込

        #region ReadExcelCanExecute
        /// <summary>
        /// [Excel読込]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool ReadExcelCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            // This check has side effects. Each time it is evaluated, the dxbspDataExcel element
            // on the main window is disabled or enabled to match the file version result, using
            // the same arguments that the version test receives.
            if (Manager.File.MLFile.IsFileVersionAtLeast(3, Common.App.EnumMLFileFormat.MLV6, false) != true)
            {
                // ファイルのバージョンが条件を満たさない場合は使用できない
                Manager.App.SetUIComponentDisabled(Manager.Window.Main.dxbspDataExcel, 3, Common.App.EnumMLFileFormat.MLV6);
                // The element is disabled before returning false, so its state follows the same
                // evaluation that disabled the command.
                return false;
            }
            // Reached only when mode, status, Input and the version test all pass. The earlier
            // false returns leave the element as it was, because they exit before any enable or
            // disable call.
            Manager.App.SetUIComponentEnabled(Manager.Window.Main.dxbspDataExcel, 3, Common.App.EnumMLFileFormat.MLV6);
            return true;
        }
        #endregion
        #region ReadExcelExecute
        /// <summary>
        /// [Excel読込]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void ReadExcelExecute(object oParameter)
        {
            // Re-running CanExecute here also repeats its side effect on dxbspDataExcel.
            if (!ReadExcelCommand.CanExecute(null)) return;
            // The Excel settings button below has no file version test, so it can be enabled when
            // this read button is not.
            Manager.Input.ReadExcel(false);   // [Excel読込]ボタンの処理
        }
        #endregion

        #endregion

        #region Excel設定

        #region SetExcelCanExecute
        /// <summary>
        /// [Excel設定]ボタン 使用可チェック処理 
        /// </summary>
        /// <returns>処理結果(true / false)</returns>
        bool SetExcelCanExecute()
        {
            if (Manager.App == null) return false;
            switch (Manager.App.OperationMode)
            {
                // 「レイアウト印刷」モード以外は使用できない
                case App.EnumOperationMode.PrintLayout:
                    break;
                // 「ソート印刷」
                case App.EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }
            if (Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default) return false; // 状態が[待機中]以外は使用できない
            // Unlike Excel reading, there is no file version test and no change to dxbspDataExcel.
            // Input only needs to exist.
            if (Manager.Input == null) return false;                                            // 外部データが使用できない場合は使用できない
            return true;
        }
        #endregion
        #region SetExcelExecute
        /// <summary>
        /// [Excel設定]ボタン 実行処理 
        /// </summary>
        /// <param name="oParameter">ボタンの引数</param>
        void SetExcelExecute(object oParameter)
        {
            // After the re-check, the Excel settings step runs through Manager.Input.SetExcel.
            if (!SetExcelCommand.CanExecute(null)) return;
            // [Excel設定]ボタンの処理
            Manager.Input.SetExcel();
        }
        #endregion

        #endregion

        #endregion
    }
    #endregion
}
