/*
 * Runs the external MLConvert.exe on one target file in a background worker and shows its output
 * in the shared log view hosted in this window. The constructor stores the path, sets the result
 * to -1 and wires the worker, and the Loaded handler disables the log commands, clears the log and
 * starts the worker. The worker starts the converter, passing it the names of the shared channels
 * from ProcessCommunication. It then polls those channels until the process exits, adding LOG
 * messages to the log and answering OUT requests after asking the user on the UI thread. When the
 * worker completes, the exit code chooses the message shown and the close button is enabled.
 * Closing refuses to close the window while that button is disabled.
 */
using TELRIVIA.MLV5.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.File.UI
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// MLV4形式のファイル変換ログを表示するウィンドウを提供します。
    /// </summary>
    public partial class MLV4FileConvertLog : ThemedWindowBase
    {
        #region メンバ変数
        /// <summary>
        /// 読み込みが完了したかどうか
        /// </summary>
        private bool m_bIsLoaded;

        /// <summary>
        /// ターゲットパス
        /// </summary>
        private string m_sTargetPath;

        /// <summary>
        /// 出力時のアクション
        /// </summary>
        private Common.MLConvert.EnumOutputAction m_eOutPutAction;

        /// <summary>
        /// バックグラウンド動作ワーカー
        /// </summary>
        private BackgroundWorker m_oConvertWorker;

        /// <summary>
        /// 終了ステータス。MLConvert.exe内のenum EnumReturnの値に由来し、0は成功、1は警告、2はエラーを示す。
        /// </summary>
        private int m_nConvertResult;
        #endregion

        #region プロパティ
        /// <summary>
        /// 変換時の終了ステータスを取得する。
        /// <remarks>0：変換成功、1：警告、2：エラー</remarks>
        /// </summary>
        public int ConvertResult { get { return this.m_nConvertResult; } }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sTargetPath">変換対象ファイルのパス</param>
        public MLV4FileConvertLog(string sTargetPath)
        {
            this.InitializeComponent();

            // ウィンドウタイトルを設定。
            this.Title = this.GetString("Window.Title");

            this.m_bIsLoaded = false;

            // 変換対象ファイル
            this.m_sTargetPath = sTargetPath;

            // 出力時のアクション
            this.m_eOutPutAction = Common.MLConvert.EnumOutputAction.None;

            // 終了ステータス初期化
            this.m_nConvertResult = -1;

            // Adds an implicit style, keyed by the Button type, to this window's resources. Every
            // Button here without its own style gets a minimum width of 85 and padding of 10 left
            // and right and 4 top and bottom.
            Style oButtonStyle = new Style(typeof(Button));
            oButtonStyle.Setters.Add(new Setter(FrameworkElement.MinWidthProperty, 85.0));
            oButtonStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(10.0, 4.0, 10.0, 4.0)));
            this.Resources.Add(typeof(Button), oButtonStyle);

            // The log view is shared through Manager.Log. A WPF element can have only one parent,
            // so Closed sets this content back to null to detach the view from this window.
            this.dxddpnLog.Content = Manager.Log.LogView;

            // 変換処理実施用のバックグラウンドワーカーを初期化する。
            // ワーカースレッドからの呼び出しを防ぐため、ブロック内ではControlオブジェクトを直接触らないように注意すること。
            this.m_oConvertWorker = new BackgroundWorker();
            this.m_oConvertWorker.WorkerSupportsCancellation = true;
            this.m_oConvertWorker.WorkerReportsProgress = false;
            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the thread that
            // called RunWorkerAsync, which is the UI thread via Loaded, so only the completion
            // handler may touch controls directly.
            this.m_oConvertWorker.DoWork += new DoWorkEventHandler(this.ConvertWorker_DoWork);
            this.m_oConvertWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ConvertWorker_RunWorkerCompleted);
        }


        #endregion
        #region イベントハンドラ
        /// <summary>
        /// ウィンドウ表示完了時イベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.m_bIsLoaded)
            {
                // 初めての読み込みでなければ処理を行わない。
                return;
            }

            // ログ表示する前にバックグラウンド動作ワーカーを非同期実行し、変換処理を実施開始する。
            Manager.Log.SetCommandEnabled(false);
            // The log commands stay disabled for the whole conversion, because only
            // RunWorkerCompleted turns them back on.
            Manager.Log.Clear();
            this.m_oConvertWorker.RunWorkerAsync();
        }


        /// <summary>
        /// ウィンドウ表示閉じた前イベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This also covers the title-bar close. The window cannot close until
            // RunWorkerCompleted has enabled btnClose.
            if (!this.btnClose.IsEnabled)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// ウィンドウ表示閉じた時イベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void ThemedWindowBase_Closed(object sender, EventArgs e)
        {
            this.dxddpnLog.Content = null;
        }

        /// <summary>
        /// 変換処理実施用バックグラウンドワーカー内のメイン処理。
        /// <remarks>
        /// ワーカースレッドから呼び出されるため、Initializeで初期化されたオブジェクトへのControlプロパティへのアクセスは禁止。
        /// Controlプロパティにアクセスする場合は必ずDispatcher経由で。
        /// </remarks>
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void ConvertWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Copies the UI thread's cultures to this worker thread, so DateTime.Parse in
            // OutputLog reads the converter's time strings with the same culture as the UI.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            // If the sender is not a BackgroundWorker, nothing runs and m_nConvertResult stays -1,
            // which RunWorkerCompleted reports through its default case.
            if (!(sender is BackgroundWorker)) { return; }

            ProcessCommunication oProcessCommunication = null;
            try
            {
                // This object supplies the mutex name and the three map names passed on the
                // command line. The outer finally disposes it even when starting the process
                // fails.
                oProcessCommunication = new ProcessCommunication();

                // MLConvertの実行処理
                Process oProcess = null;
                try
                {
                    // The converter is looked up in the folder of the assembly holding this code.
                    // EscapedCodeBase is turned into a Uri, and its LocalPath gives the
                    // file-system path whose directory is taken.
                    string sMLV4UpdateFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);

                    oProcess = new Process();
                    oProcess.StartInfo.FileName = Path.Combine(sMLV4UpdateFolder, "MLConvert.exe");
                    // The arguments are the target path followed by /m:, /i:, /s: and /r:,
                    // carrying the mutex, info, send and receive names. Each value is wrapped by
                    // LibString.SurroundDoubleQuatation.
                    oProcess.StartInfo.Arguments = LibString.SurroundDoubleQuatation(this.m_sTargetPath)
                                                    + " /m:" + LibString.SurroundDoubleQuatation(oProcessCommunication.MutexName)
                                                    + " /i:" + LibString.SurroundDoubleQuatation(oProcessCommunication.InfoMapName)
                                                    + " /s:" + LibString.SurroundDoubleQuatation(oProcessCommunication.SendMapName)
                                                    + " /r:" + LibString.SurroundDoubleQuatation(oProcessCommunication.RecvMapName)
                                                    ;
                    // If Start or anything in the loop throws, the outer catch hands the exception
                    // to HandleException. m_nConvertResult then keeps -1, and the completion
                    // handler shows E_MLCONVERTERROR.
                    oProcess.Start();

                    // プロセスもしくはプロセスからの応答チェック
                    do
                    {
                        string sResponseData;

                        // 子プロセスからのトランザクションチェック
                        if (oProcessCommunication.RecvMessage(out sResponseData))
                        {
                            // Messages are tab-separated with the command word first. A LOG
                            // message carries five more fields: time, name, detail, type and type
                            // detail. An OUT message carries the output path in its second field.
                            string[] RequestDatas = sResponseData.Split(new char[] { '\t' });

                            if ((RequestDatas != null) && (RequestDatas.Length > 0))
                            {
                                if (RequestDatas[0] == "LOG")   // ログ
                                {
                                    // 日時(string), 名称, 補足, 区分, 補足
                                    this.OutputLog(RequestDatas[1], RequestDatas[2], RequestDatas[3], RequestDatas[4], RequestDatas[5]);
                                }
                                else if (RequestDatas[0] == "OUT")  // 出力先チェック
                                {
                                    Common.MLConvert.Data.OutPutFile oOutPutFile = new Common.MLConvert.Data.OutPutFile
                                    {
                                        OutPutFileFullPath = RequestDatas[1]
                                    };

                                    EnumResult eResult = EnumResult.OK;
                                    // Invoke blocks this worker until SetOutPutFile has run on the
                                    // UI thread. Because of that, eResult and oOutPutFile, which
                                    // is passed by ref and may be replaced, are final before the
                                    // reply is built.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        // メインラインで確認メッセージを表示する。
                                        eResult = Manager.File.SetOutPutFile(ref oOutPutFile);
                                    }
                                    );

                                    // 結果を送信
                                    string responseData = Common.File.Library.CreateFilenameCheckResponse(eResult, oOutPutFile);
                                    // The reply, built from the result and the possibly updated
                                    // output file data, goes back to the converter through the
                                    // send channel.
                                    oProcessCommunication.SendMessage(responseData);
                                }
                            }
                        }
                        else
                        {
                            // プロセスからのメッセージがなかった場合はスレッドを休止させる。
                            Thread.Sleep(0);
                        }
                    }
                    while (!oProcess.HasExited);

                    // ExitCodeをプロパティに設定。
                    this.m_nConvertResult = oProcess.ExitCode;
                }
                finally
                {
                    // The process handle is released only when the Process object was created.
                    // Close and Dispose both run, whether the loop ended normally or threw.
                    if (oProcess != null)
                    {
                        oProcess.Close();
                        oProcess.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // 例外はここで処理する。ここでまだ処理していないものについては問答無用でエラー扱い。
                this.HandleException(ex, false);
            }
            finally
            {
                // Disposed in this finally so that the mutex and map resources are released on
                // success and on failure alike.
                if (oProcessCommunication != null)
                {
                    oProcessCommunication.Dispose();
                }
            }
        }

        /// <summary>
        /// 変換処理実施用バックグラウンドワーカー終了時イベントハンドラ。
        /// <remarks>メインスレッド側から実行されるため、Controlプロパティのアクセス禁止制限なし</remarks>
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void ConvertWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The log is shown first, then the message for the exit code. The close button and log
            // commands are enabled only after that.
            Manager.Log.ViewModel.ShowLog();

            // Maps the converter's exit code to one message. For example, 0 shows I_SUCCESS, while
            // 2, 10 and 11 all show W_CONVERTERR. Any unlisted code goes to default and shows
            // E_MLCONVERTERROR, including 12 and the initial -1 kept when the worker failed.
            switch (this.m_nConvertResult)
            {
                case 0: //成功
                    MessageBoxBase.ShowInformationLevelMessage(this.GetString("Message.I_SUCCESS"));
                    break;

                case 1: //警告
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("Message.W_WARNING"));
                    break;

                case 3: //キャンセル
                    MessageBoxBase.ShowInformationLevelMessage(this.GetString("Message.I_CANCEL"));
                    break;

                case 2: //エラー
                case 10://ファイルなし
                case 11://読み込みエラー
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("Message.W_CONVERTERR"));
                    break;

                case 13:    // オプションのエラー
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("Message.W_OPTIONERROR"));
                    break;

                case 14:    //User毎の税率
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("Message.W_USERTAXRATEERROR"));
                    break;

                default:
                    MessageBoxBase.ShowErrorLevelMessage(this.GetString("Message.E_MLCONVERTERROR"));
                    break;
            }
            this.btnClose.IsEnabled = true;
            Manager.Log.SetCommandEnabled(true);
        }

        /// <summary>
        /// クローズボタンである「OK」ボタンでクリックされたときに実行される
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // This applies the same rule as Closing: the window closes only once the conversion
            // has finished and the button is enabled.
            if (this.btnClose.IsEnabled)
            {
                this.Close();
            }
        }


        /// <summary>
        /// ヘルプボタンがクリックされたときに実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure while showing help is passed to HandleException with true, while the
                // worker's failures are passed with false.
                Manager.App.ShowHelp(base.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }



        /// <summary>
        /// ログ出力関数
        /// </summary>
        /// <param name="sTime">時刻</param>
        /// <param name="sEventName">イベント名称</param>
        /// <param name="sEventNameRemarks">イベント詳細</param>
        /// <param name="sEventType">区分</param>
        /// <param name="sEventTypeRemarks">区分詳細</param>
        private void OutputLog(string sTime, string sEventName, string sEventNameRemarks, string sEventType, string sEventTypeRemarks)
        {
            // This runs on the worker thread. DateTime.Parse uses the culture copied from the UI
            // thread, and a time string that does not parse throws FormatException, which ends
            // DoWork through its catch.
            Manager.Log.Add(new Common.Log.Data.LogData()
            {
                Time = DateTime.Parse(sTime),
                EventName = sEventName,
                EventNameRemarks = sEventNameRemarks,
                EventType = sEventType,
                EventTypeRemarks = sEventTypeRemarks,
            });
        }


        /// <summary>
        /// 対象ファイルチェック（ファイルがない場合は入力は任せるので保存可, ファイルがある場合は上書きPrompt表示）。<br />
        /// </summary>
        /// <param name="sFullPath">ファイルのフルパス</param>
        /// <returns>アクション</returns>
        /// <remarks>
        /// m_eOutPutAction が None時のみチェックを行う。<br />
        /// Noneは初期値。<br />
        /// OverWrite, RenameAllFileは一度だけチェックを行う。
        /// <br />
        /// </remarks>
        private Common.MLConvert.EnumOutputAction CheckFile(string sFullPath)
        {
            // A missing file is always reported as OverWrite without a prompt. An existing file
            // prompts only while the stored action is None; otherwise the stored choice is
            // reused.
            if (System.IO.File.Exists(sFullPath))
            {
                // ファイルあり
                if (this.m_eOutPutAction == Common.MLConvert.EnumOutputAction.None)
                {
                    // 一度だけのチェック
                    Common.MLConvert.Data.OutPutFile oOutPutFile = new Common.MLConvert.Data.OutPutFile
                    {
                        OutPutFileFullPath = sFullPath
                    };

                    EnumResult eResult = EnumResult.OK;
                    // Shows the prompt on the UI thread and blocks this thread until the user has
                    // answered.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // メインラインで確認メッセージを表示する。
                        eResult = Manager.File.SetOutPutFile(ref oOutPutFile);
                    }
                    );

                    // On OK, the chosen action is stored for later calls only when IsOutPutAllFile
                    // is set; otherwise the next existing file prompts again. Example: OverWrite
                    // chosen with IsOutPutAllFile true makes every later existing file return
                    // OverWrite without asking.
                    if (eResult == EnumResult.OK)
                    {
                        if (oOutPutFile.IsOutPutAllFile)
                        {
                            this.m_eOutPutAction = oOutPutFile.OutPutAction;
                        }
                        return oOutPutFile.OutPutAction;
                    }
                    else
                    {
                        // キャンセルボタンが押されたときはキャンセルということ
                        this.m_eOutPutAction = Common.MLConvert.EnumOutputAction.Stop;
                        // Any result other than OK stores Stop. From then on, every existing file
                        // returns Stop without a prompt.
                        return this.m_eOutPutAction;
                    }
                }
            }
            else
            {
                // ファイルなし
                return Common.MLConvert.EnumOutputAction.OverWrite;
            }

            // Reached only for an existing file when an action is already stored, which returns
            // that stored action.
            return this.m_eOutPutAction;
        }

        #endregion

    }
}
