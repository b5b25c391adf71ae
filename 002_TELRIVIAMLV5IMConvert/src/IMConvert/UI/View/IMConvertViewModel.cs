/*
 * Finds .sfmtx files under a search folder and converts each selected one into a .mllayx file,
 * building on the shared ConvertBase search and convert workers. During a search,
 * NotifyIfTargetFile reports each matching path and SearchWorker_ProgressChanged appends it to
 * ConvertList. When the search ends, a default output folder is derived from the searched folder.
 * ConvertStartExecute checks the output location and resets the log, the item statuses and the
 * overwrite choice before the base starts the convert worker. That worker loads, converts and
 * saves each selected item, asking on the UI thread how to treat an existing output file, and
 * sends ConvertProgress objects back so the UI thread can set each item's status.
 */
namespace TELRIVIA.MLV5.IMConvert.IMConvert.UI.View
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using System.IO;
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.IMConvert.File;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.Log.Data;
    using TELRIVIA.MLV5.Common.MLConvert;
    using TELRIVIA.MLV5.Common.MLConvert.UI.Dialog;
    using TELRIVIA.MLV5.Common.MLConvert.Data;
    using TELRIVIA.MLV5.IMConvert.IMConvert.Data;
    using TELRIVIA.MLV5.Controls;
    using EnumStatus = TELRIVIA.MLV5.Common.App.EnumStatus;
    using Library = TELRIVIA.MLV5.Common.File.Library;
    using Manager = TELRIVIA.MLV5.IMConvert.Manager;

    /// <summary>
    /// IMConvert変換クラスのViewModelクラス
    /// </summary>
    public class IMConvertViewModel : Common.MLConvert.ConvertBase
    {
        /// <summary>
        /// SelectAllCommand 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register("SelectAllCommand", typeof(RibbonCommand), typeof(IMConvertViewModel));

        /// <summary>
        /// UnSelectAllCommand 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty UnSelectAllCommandProperty = DependencyProperty.Register("UnSelectAllCommand", typeof(RibbonCommand), typeof(IMConvertViewModel));

        #region フィールド
        /// <summary>
        /// 出力先
        /// </summary>
        private EnumOutputType m_eOutPutType;

        /// <summary>
        /// 出力フォルダ
        /// </summary>
        private string m_sOutPutFolder;

        /// <summary>
        /// 検索対象の拡張子
        /// </summary>
        private const string TargetFileExtension = ".sfmtx";

        /// <summary>
        /// 出力時同名ファイルがあった場合の対応
        /// </summary>
        private EnumOutputAction m_sOutPutAction;

        /// <summary>
        /// 検索結果一覧
        /// </summary>
        private IMConvertItemCollection m_oConvertList;
        #endregion

        #region プロパティ
        /// <summary>
        /// 選択系
        /// </summary>
        public RibbonCommand SelectAllCommand
        {
            // Backed by a dependency property so the ribbon can bind to the command instance that
            // CommandInitialize assigns.
            get { return (RibbonCommand)this.GetValue(SelectAllCommandProperty); }
            set { this.SetValue(SelectAllCommandProperty, value); }
        }
        /// <summary>
        /// 全解除系
        /// </summary>
        public RibbonCommand UnSelectAllCommand
        {
            get { return (RibbonCommand)this.GetValue(UnSelectAllCommandProperty); }
            set { this.SetValue(UnSelectAllCommandProperty, value); }
        }

        /// <summary>
        /// 検索結果一覧を設定・取得します。
        /// </summary>
        /// <value>IMConvert一覧</value>
        public IMConvertItemCollection ConvertList
        {
            get
            {
                return m_oConvertList;
            }
            set
            {
                // Raises the change only when a different collection is assigned, so setting the
                // same instance again does not refresh bindings.
                if (m_oConvertList != value)
                {
                    m_oConvertList = value;
                    NotifyPropertyChanged("ConvertList");
                }
            }
        }

        /// <summary>
        /// 出力先(0：オリジナルフォルダ、1：固定フォルダ)
        /// </summary>
        public EnumOutputType OutPutType
        {
            get { return m_eOutPutType; }
            set
            {
                if (m_eOutPutType != value)
                {
                    m_eOutPutType = value;
                    NotifyPropertyChanged("OutPutType");
                    // IsEnableOutputFolder is computed from OutPutType, so its binding has to be
                    // told to re-read whenever the type changes.
                    NotifyPropertyChanged("IsEnableOutputFolder");
                }
            }
        }

        /// <summary>
        /// 出力フォルダ
        /// </summary>
        public string OutPutFolder
        {
            get
            {
                return m_sOutPutFolder;
            }
            set
            {
                // Unlike the other setters this one raises the change even when the value is the
                // same; it is also assigned automatically when a search completes.
                m_sOutPutFolder = value;
                NotifyPropertyChanged("OutPutFolder");
            }
        }

        /// <summary>
        /// 出力フォルダ入力欄、選択ボタンの活性状態を判定
        /// </summary>
        /// <remarks>
        /// ただし、OutputTypeが1の場合のみ
        /// </remarks>
        public bool IsEnableOutputFolder
        {
            get
            {
                // The folder box and button are enabled only while no search or conversion is
                // running and the output goes to an assigned folder; with DefaultFolder the output
                // sits beside each source file, so no folder is needed.
                if (IsApplicationIdle && OutPutType == EnumOutputType.AssignedFolder)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 出力時同名ファイルがあった場合の対応
        /// </summary>
        public EnumOutputAction OutPutFileAction
        {
            get
            {
                return m_sOutPutAction;
            }
            set
            {
                if (m_sOutPutAction != value)
                {
                    m_sOutPutAction = value;
                    NotifyPropertyChanged("OutPutFileAction");
                }
            }
        }
        #endregion
        /// <summary>
        /// 変換処理で使うVMのコンストラクタ
        /// </summary>
        public IMConvertViewModel()
        {
            // The list is created before CommandInitialize runs, because the CanExecute checks of
            // the commands registered there read ConvertList.
            m_oConvertList = new IMConvertItemCollection();
            IsSearchMLV5LayoutFile = true;
            IsSearchMLV5HeaderTailFile = true;
            IsSearchSubFolder = true;
            // Starts in assigned-folder mode, which matches the V5_ folder that each completed
            // search proposes.
            m_eOutPutType = EnumOutputType.AssignedFolder;

            CommandInitialize();
        }

        #region Publicメソッド
        /// <summary>
        /// アプリケーションの終了処理
        /// </summary>
        /// <param name="oParameter">アクションイベントへの引数</param>
        public override void AplExitExecute(object oParameter)
        {
            // Exit goes straight to the application manager, with no check for a running search or
            // conversion.
            Manager.App.Exit();
        }
        /// <summary>
        /// 検索開始実行イベント
        /// </summary>
        /// <param name="oParameter">アクションイベントへの引数</param>
        public override void SearchStartExecute(object oParameter)
        {
            // With no search folder entered, the call returns before anything is cleared, so the
            // current list and sort state stay as they were.
            if (LibString.IsEmpty(SearchFolder))
            {// 検索フォルダ入力が未設定
                return;
            }

            // 最後にソートしていた列ヘッダをクリア
            Manager.Window.AllClearMlSortSymbol();
            // データグリッドへの変更不可
            Manager.Window.EditingChangeConvertList(false);

            // 一覧クリア
            ConvertList.Clear();

            // The sort marks and the list are cleared, and grid editing is locked, before the base
            // starts searching, so newly found paths are appended to an empty, unsorted list.
            base.SearchStartExecute(oParameter);
        }

        /// <summary>
        /// 変換開始処理を実行できる状態にあるかを返します。
        /// </summary>
        /// <returns>一覧に項目があり、処理がアイドル状態にあればtrue。そうでなければfalse</returns>
        public override bool ConvertStartCanExecute()
        {
            // Conversion cannot start while a search or a conversion is still running.
            if (!(IsApplicationIdle))
            {
                return false;
            }

            // A null or empty list disables conversion, since there would be nothing to convert.
            if (ConvertList == null || ConvertList.Count <= 0)
            {
                return false;
            }

            // 選んであるか
            foreach (IMConvertItem item in ConvertList)
            {
                if (item.IsSelect)
                {
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// 変換開始実行イベント
        /// </summary>
        /// <param name="oParameter">アクションEventへの引数</param>
        public override void ConvertStartExecute(object oParameter)
        {
            //出力先の存在チェック
            if (CheckOutPutFolder() == false)
            {
                // Stops before Status changes to Convert, so a missing selection or an output
                // folder that cannot be created leaves the application idle and the list editable.
                return;
            }

            // ステータス
            Status = EnumStatus.Convert;

            // データグリッドへの変更不可を通知
            Manager.Window.EditingChangeConvertList(false);

            // 全ファイル同名ファイルの対処をリセットする
            OutPutFileAction = EnumOutputAction.None;

            // ログ表示先のクリア
            Manager.Log.Clear();

            // ログ出力
            // 出力先設定
            OutPutConvertStartLog();

            // 結果表示のクリア
            foreach (IMConvertItem Item in ConvertList)
            {
                // Every item goes back to NotCovered so that ConvertWorker_RunWorkerCompleted
                // judges only results from this run; items left unselected keep this status.
                Item.ConvertStatus = EnumConvertStatus.NotCovered;
            }

            // The status, overwrite choice and log are reset before the base starts the convert
            // worker, because ConvertWorker_DoWork and CheckFile read them from the worker thread.
            base.ConvertStartExecute(oParameter);
        }
        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        protected override void CommandInitialize()
        {
            // The base registers its own commands first; the two selection commands are then added
            // to the same Commands collection.
            base.CommandInitialize();

            // 選択系
            SelectAllCommand = new RibbonCommand(SelectAllExecute, SelectAllCanExecute, StatusChangedCommandProperty);
            // StatusChangedCommandProperty is passed so the command's enabled state can be
            // re-evaluated when the application status changes.
            Commands.Add(SelectAllCommand);

            // 全解除系
            UnSelectAllCommand = new RibbonCommand(UnSelectAllExecute, UnSelectAllCanExecute, StatusChangedCommandProperty);
            Commands.Add(UnSelectAllCommand);
        }

        /// <summary>
        /// 指定されたファイルが検索対象なら通知
        /// </summary>
        protected override void NotifyIfTargetFile(string sFile, BackgroundWorker oWorker)
        {
            // Path.GetExtension returns the extension with its leading dot (for example ".sfmtx"),
            // or an empty string when there is none, which is the form compared against
            // TargetFileExtension.
            string sExtention = Path.GetExtension(sFile);

            if (CheckExtention(sExtention, TargetFileExtension))
            {
                // The path is passed as UserState; SearchWorker_ProgressChanged picks it up on the
                // UI thread and adds it to ConvertList, so the worker thread never touches the
                // collection itself.
                oWorker.ReportProgress(0, sFile);
            }
        }
        #endregion
        #region 選択系
        /// <summary>
        /// 全選択系処理を実行できる状態にあるかを返します。
        /// </summary>
        /// <returns>一覧に項目があり、処理がアイドル状態にあればtrue。そうでなければfalse</returns>
        public bool SelectAllCanExecute()
        {
            // The same idle and non-empty rules as conversion, but without looking at selection,
            // so Select All stays available when everything is already selected.
            if (!(IsApplicationIdle))
            {
                return false;
            }

            if (ConvertList == null || ConvertList.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 全選択系実行イベント
        /// </summary>
        /// <param name="oParameter">アクションイベントへの引数</param>
        public void SelectAllExecute(object oParameter)
        {
            // Each item's IsSelect is set directly; the loop does not check the current state
            // first.
            foreach (IMConvertItem oItem in ConvertList)
            {
                oItem.IsSelect = true;
            }

            // The convert command is refreshed by hand because its enabled state depends on
            // selection, which the command status alone does not track.
            ConvertStartCommand.UpdateCanExecute();
        }

        /// <summary>
        /// 全解除系処理を実行できる状態にあるかを返します。
        /// </summary>
        /// <returns>一覧に項目があり、処理がアイドル状態にあればtrue。そうでなければfalse</returns>
        public bool UnSelectAllCanExecute()
        {
            if (!(IsApplicationIdle))
            {
                return false;
            }

            if (ConvertList == null || ConvertList.Count <= 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 全解除系実行イベント
        /// </summary>
        /// <param name="oParameter">アクションイベントへの引数</param>
        public void UnSelectAllExecute(object oParameter)
        {
            // Mirrors SelectAllExecute, clearing IsSelect on every item.
            foreach (IMConvertItem oItem in ConvertList)
            {
                oItem.IsSelect = false;
            }

            // Refreshed for the same reason as in SelectAllExecute, since clearing every selection
            // changes what conversion would do.
            ConvertStartCommand.UpdateCanExecute();
        }
        #endregion

        /// <summary>
        /// 出力先の存在チェック
        /// </summary>
        /// <returns>true：作成可</returns>
        private bool CheckOutPutFolder()
        {
            // Starts as false, so each path that does not set it explicitly reports failure.
            bool bRet = false;

            // 対象無し
            if (ConvertList.Count == 0 || ConvertList.Any(item => item.IsSelect) == false)
            {
                // A warning is shown and false is returned when the list is empty or no item is
                // selected, so conversion never starts with nothing to do.
                _ = MessageBoxBase.ShowWarnningLevelMessage(Manager.Convert.GetString("Message.W_NoneConvertList"), MessageBoxButton.OK, null, "#AppName#");
                return bRet;
            }

            // 出力フォルダ選択なら
            if (OutPutType == EnumOutputType.AssignedFolder && !Directory.Exists(OutPutFolder))
            {
                // 無ければ作成
                if (Library.CreateFolder(OutPutFolder) == false)
                {
                    // The folder could not be created, so the user is warned and conversion does
                    // not start.
                    _ = MessageBoxBase.ShowWarnningLevelMessage(Manager.Convert.GetString("Message.W_OutputFolder"), MessageBoxButton.OK, null, "#AppName#");
                    bRet = false;
                }
                else
                {
                    bRet = true;
                }
            }
            else
            {
                // Reached when the output goes beside each source file, or when the assigned
                // folder already exists; no folder work is needed then.
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// ログを出力
        /// </summary>
        /// <param name="sFileFullPath">対象ファイルのフルパス</param>
        /// <param name="sConvertStatus">処理状態</param>
        private void OutPutLog(string sFileFullPath, string sConvertStatus)
        {
            // Each entry carries its own timestamp; the file path goes in EventName and the status
            // text in EventType, and an empty path is passed for run-level entries.
            Manager.Log.Add(new LogData()
            {
                Time = DateTime.Now,
                EventName = sFileFullPath,
                EventType = sConvertStatus
            });
        }

        /// <summary>
        /// ログを出力（変換開始時）
        /// </summary>
        private void OutPutConvertStartLog()
        {
            // 出力時間
            DateTime dt = DateTime.Now;

            // 変換情報
            Manager.Log.Add(new LogData()
            {
                Time = dt,
                EventName = Manager.Convert.GetString("LogFile.ConvertInfo")
            });

            // 変換対象のフォルダ
            Manager.Log.Add(new LogData()
            {
                Time = dt,
                EventName = string.Format(Manager.Convert.GetString("LogFile.ConvertFolder"), m_sSearchBaseFolder)
            });

            // 出力先種類
            string sTmp = DisplayStringAttributeMLConvert.GetEnumDisplayString(typeof(EnumOutputType), OutPutType);
            // The output type is logged by its display string rather than its enum name.
            Manager.Log.Add(new LogData()
            {
                Time = dt,
                EventName = string.Format(Manager.Convert.GetString("LogFile.OutPutFolderType"), sTmp)
            });

            // 出力先フォルダ
            string sFolder = string.Empty;

            // In DefaultFolder mode the folder entry is logged with an empty value, because each
            // output file goes beside its own source.
            if (OutPutType == EnumOutputType.AssignedFolder)
            {
                // 固定フォルダ
                sFolder = OutPutFolder;
            }

            // All four start entries share the single timestamp taken above, so they appear as one
            // block in the log.
            Manager.Log.Add(new LogData()
            {
                Time = dt,
                EventName = string.Format(Manager.Convert.GetString("LogFile.OutPutFolder"), sFolder)
            });
        }

        /// <summary>
        /// 出力ファイルのパスを取得
        /// </summary>
        /// <param name="sSourceFilePath">変換元ファイルのフルパス</param>
        /// <returns>出力ファイルのパス</returns>
        private string GetOutputFilePath(string sSourceFilePath)
        {
            // Both branches produce a path that still has the source extension; the change to
            // .mllayx below is applied to either result.
            string sOutputFilePath;

            // 同一フォルダかどうか
            if (OutPutType == EnumOutputType.DefaultFolder)
            {
                // 同一フォルダなら、自分自身のパスを入れる
                sOutputFilePath = sSourceFilePath;
            }
            else
            {
                // ベースフォルダからの相対パスを求める
                string sRelativePath = LibString.GetRelativePathFromBaseFolder(m_sSearchBaseFolder, sSourceFilePath);

                // 出力先のパスを求める
                sOutputFilePath = LibString.GetRootedPathFromBaseFolder(OutPutFolder, sRelativePath);
            }

            // 拡張子を合わせる
            sOutputFilePath = Path.ChangeExtension(sOutputFilePath, ".mllayx");

            // For example, in DefaultFolder mode C:\in\a.sfmtx becomes C:\in\a.mllayx; in assigned
            // mode the path relative to m_sSearchBaseFolder is placed under OutPutFolder before
            // the extension changes.
            return sOutputFilePath;

        }

        /// <summary>
        /// 出力ファイルが存在するかどうかをチェック
        /// </summary>
        /// <param name="sFullPath">対象ファイルのフルパス</param>
        /// <returns>実処理動作</returns>
        private EnumOutputAction CheckFile(string sFullPath)
        {
            // ファイルの存在
            if (File.Exists(sFullPath))
            {
                // 個別選択なら
                if (OutPutFileAction == EnumOutputAction.None)
                {
                    // Only a copy of this object is edited by the dialog; the caller gets the
                    // edited values back through the ref parameter only when the result is OK.
                    OutPutFile oInfo = new OutPutFile
                    {
                        OutPutFileFullPath = sFullPath
                    };

                    // Declared outside the lambda so that the value set on the UI thread can be
                    // read here after Invoke returns.
                    EnumResult eUiResult = EnumResult.OK;

                    // UI処理ハンドラ呼び出し
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // ダイアログ表示
                        eUiResult = SetOutPutFile(ref oInfo);
                    });

                    // 決定
                    if (eUiResult == EnumResult.OK)
                    {
                        // 全ファイルに適用
                        if (oInfo.IsOutPutAllFile)
                        {
                            // When "apply to all files" is ticked, the choice is stored, so later
                            // existing files skip the dialog and take the branch at the end of
                            // this method.
                            OutPutFileAction = oInfo.OutPutAction;
                        }

                        // When the choice applies to this file only, OutPutFileAction stays None,
                        // so the next existing output file shows the dialog again.
                        return oInfo.OutPutAction;
                    }
                    else
                    {
                        // 出力をやめるフラグを立てる
                        OutPutFileAction = EnumOutputAction.Stop;
                    }
                }
            }
            else
            {
                // A missing output file is treated as an overwrite, so new files are written with
                // no prompt.
                return EnumOutputAction.OverWrite;
            }

            // Reached when a remembered choice exists or the dialog was dismissed; for example,
            // after an earlier Skip applied to all files, every existing output returns Skip here,
            // and after a dismissed dialog it returns Stop.
            return OutPutFileAction;
        }

        /// <summary>
        /// 出力ファイルのパスをGUIに設定し、操作を受け取り、戻り値に結果挿入
        /// </summary>
        /// <param name="oOutputFile">出力情報</param>
        /// <returns>実行結果</returns>
        private EnumResult SetOutPutFile(ref OutPutFile oOutputFile)
        {
            try
            {
                // The dialog works on a clone, so cancelling or an error leaves the caller's
                // object unchanged.
                OutPutFile oSetInfo = oOutputFile.Clone();

                SetOutPutFile oWindow = new SetOutPutFile
                {
                    DataContext = oSetInfo
                };

                Exception oException = null;
                // ShowDialog blocks until the window closes; it runs on the UI thread through the
                // dispatcher call in CheckFile.
                EnumResult result = oWindow.ShowDialog(out oException);

                switch (result)
                {
                    case EnumResult.OK:
                        // Only on OK is the caller's reference replaced with the edited clone.
                        oOutputFile = oSetInfo;
                        break;
                    case EnumResult.Error:
                        // エラー処理
                        Manager.Convert.HandleException(oException, true);
                        break;
                    default:
                        // キャンセルボタン等が押されていた場合は何もしない
                        break;
                }
                // Error and cancel results are returned unchanged, so CheckFile treats anything
                // other than OK as a request to stop.
                return result;
            }
            catch (Exception oException)
            {
                // An exception while building or showing the dialog is reported and turned into
                // Error, which CheckFile handles like a cancelled dialog.
                Manager.Convert.HandleException(oException, true);
                return EnumResult.Error;
            }
        }
        #region 非同期読み込み処理

        #region ファイルリスト取得処理
        /// <summary>
        /// 検索処理
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">検索完了情報</param>
        protected override void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The base runs first, then grid editing is unlocked again after the lock set in
            // SearchStartExecute.
            base.SearchWorker_RunWorkerCompleted(sender, e);

            // データグリッドへの変更可能
            Manager.Window.EditingChangeConvertList(true);

            // 初期検索フォルダの親の同階層に出力フォルダを設定
            if (e.Error == null)
            {
                try
                {
                    // Any exception here, including a null Parent when the search folder is a
                    // drive root, falls into the empty catch and leaves OutPutFolder unchanged.
                    DirectoryInfo Folder = new DirectoryInfo(m_sSearchBaseFolder);

                    // For example, a search of C:\work\layouts gives the output folder
                    // C:\work\V5_layouts.
                    DirectoryInfo ParentFolder = Folder.Parent;

                    // 出力フォルダV5_(検索したフォルダ名)
                    OutPutFolder = Path.Combine(ParentFolder.FullName, ("V5_" + Folder.Name));
                }
                catch
                { }
            }

        }

        /// <summary>
        /// 進捗状態変更イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">進捗状態データ</param>
        protected override void SearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is string sFullPath)
            {
                // Runs on the UI thread, so the collection bound to the grid is changed only
                // there; UserState values that are not strings are ignored.
                ConvertList.AddItem(sFullPath);
            }
        }

        #endregion

        #region 変換処理

        /// <summary>
        /// 変換処理
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">変換に成功したか否か</param>
        protected override void ConvertWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The base completion runs first, before the item statuses are examined.
            base.ConvertWorker_RunWorkerCompleted(sender, e);

            // Set to true when any item ended in a status other than ConvertedInfo or NotCovered,
            // that is, when it was converted, warned, failed or was left in Converting.
            bool bExistTarget = false;

            foreach (IMConvertItem _Item in ConvertList)
            {
                // Skipped, cancelled and existing-file items all end as ConvertedInfo, so a run in
                // which every selected file was skipped counts as having nothing converted.
                if (_Item.ConvertStatus != EnumConvertStatus.ConvertedInfo
                    && _Item.ConvertStatus != EnumConvertStatus.NotCovered)
                {
                    bExistTarget = true;
                }
            }

            // 変換したものがなかったら
            if (!bExistTarget && !e.Cancelled)
            {
                // Not shown after a cancel, because a stopped run is not the same as a run with
                // nothing to convert.
                _ = MessageBoxBase.ShowInformationLevelMessage(Manager.Convert.GetString("Message.I_NotExistConvertTarget"), MessageBoxButton.OK, null, "#AppName#");

                // A run-level log entry uses an empty path as its event name.
                OutPutLog(string.Empty, Manager.Convert.GetString("StsNotExist.log"));
            }

            // ログ表示更新
            Manager.Log.ViewModel.ShowLog();

            // データグリッドへの変更可能
            Manager.Window.EditingChangeConvertList(true);

        }

        /// <summary>
        /// 進捗状態変更イベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">進捗状態データ</param>
        protected override void ConvertWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only ConvertProgress payloads from ConvertWorker_DoWork are handled; any other
            // UserState is ignored.
            if (!(e.UserState is ConvertProgress oProgression))
            {
                return;
            }

            // 変換状況のフォーカス変更
            Manager.Window.SetGridForcus(oProgression.ConvertItem);

            // The focus moves to the item for every report, so the grid follows the item being
            // processed.
            switch (oProgression.Status)
            {
                // 開始
                case EnumProgressStatus.Start:
                    // Start marks the item as being converted; a later EndOK or EndError replaces
                    // this.
                    oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.Converting;
                    break;

                // 成功
                case EnumProgressStatus.EndOK:
                    oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedOK;
                    break;

                // 失敗
                case EnumProgressStatus.EndError:

                    // The detail text is set for every EndError report, including skips and
                    // cancels, from the cause and any captured exception message.
                    oProgression.ConvertItem.StatusDetail = Manager.Convert.GetStatusDetailString(oProgression.ErrorCause, oProgression.ConvertErrorMessage);

                    // Each cause falls into one of three statuses: informational (skip, existing
                    // file, cancel), warning, or error. A cause not listed leaves the status
                    // unchanged.
                    switch (oProgression.ErrorCause)
                    {
                        // スキップを選択
                        case EnumProgressErrorCause.I_Skip:
                            // User-initiated outcomes count as informational, so they do not count
                            // as conversions in ConvertWorker_RunWorkerCompleted.
                            oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                            break;

                        // 出力先にファイルがあります。
                        case EnumProgressErrorCause.ExistOutPutFile:
                            oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                            break;

                        // (共通)変換処理を中止
                        case EnumProgressErrorCause.I_Cancel:
                            oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
                            break;

                        // 変換対象ではないレイアウトファイル
                        case EnumProgressErrorCause.UnConvertLayout:
                        case EnumProgressErrorCause.ConvertFormat:
                        case EnumProgressErrorCause.BasisVersion:
                        case EnumProgressErrorCause.UnsupportedFileVersion:
                        case EnumProgressErrorCause.FontData:
                        case EnumProgressErrorCause.UnSupportedData_Warn:
                        case EnumProgressErrorCause.TooMuchVariable:
                        case EnumProgressErrorCause.NotFindDefaultFont:

                        // 印刷の向きをダイアログ固定
                        case EnumProgressErrorCause.PrintDirection:

                        // 文字列データの内容をダイアログ固定
                        case EnumProgressErrorCause.StringData:

                        // 未対応のデータ
                        case EnumProgressErrorCause.UnsupportedData:

                        // 未対応の命令がありました。
                        case EnumProgressErrorCause.UnSupportedCommand:

                        // 完了だが警告あり
                        case EnumProgressErrorCause.Warn:
                            // These causes mean the file was still produced; the Warn cause comes
                            // from ConvertWorker_DoWork when the converter logged messages after a
                            // successful save.
                            oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
                            break;

                        // 変換中にエラー
                        case EnumProgressErrorCause.ConvertMLToImage:
                        case EnumProgressErrorCause.W_Parameter:
                        case EnumProgressErrorCause.UnexpectedStatement:

                        // オープンに失敗
                        case EnumProgressErrorCause.E_FileOpen:

                        // 変換に失敗
                        case EnumProgressErrorCause.E_Convert:

                        // 保存に失敗
                        case EnumProgressErrorCause.E_FileSave:
                        case EnumProgressErrorCause.E_Exception:
                            // Open, convert and save failures from ConvertWorker_DoWork land here,
                            // along with the other hard error causes.
                            oProgression.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// 変換処理
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">引数</param>
        protected override void ConvertWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Without the BackgroundWorker there is no way to report progress or check for
            // cancellation, so the work ends at once.
            if (!(sender is BackgroundWorker oWorker))
            {
                return;
            }

            // The worker thread takes the UI thread's culture so culture-dependent formatting and
            // string lookups done here match the UI.
            Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            // 選択されているレイアウトファイルを走査
            foreach (IMConvertItem oItem in ConvertList)
            {
                // 選択されていない
                if (!oItem.IsSelect)
                {
                    // 次へ
                    continue;
                }

                // エラーメッセージ
                string sErrorMessage = string.Empty;

                // ファイルストリームを開く
                System.IO.FileStream oStreamIn = null;
                System.IO.FileStream oStreamOut = null;
                // One progress object per item carries that item to the UI thread; its Status and
                // ErrorCause are overwritten before each report.
                ConvertProgress oProgression = new ConvertProgress
                {
                    ConvertItem = oItem
                };  // プログレス情報

                // The finally block below closes whichever streams were opened, including when an
                // item ends with continue or return.
                try
                {
                    // ログ出力
                    OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsStart.log"));

                    // プログレス状態
                    oProgression.Status = EnumProgressStatus.Start;
                    // プログレスイベント発火
                    oWorker.ReportProgress(0, oProgression);

                    // キャンセルが押されたら、BackgroundWorker.CancellationPendingプロパティはtrueになります
                    if (oWorker.CancellationPending)
                    {
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsStop.log"));

                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        // Cancellation is checked only after the Start report, so the item being
                        // cancelled is marked Converting and then ConvertedInfo.
                        oProgression.ErrorCause = EnumProgressErrorCause.I_Cancel;
                        oWorker.ReportProgress(0, oProgression);
                        // 何らかの形でキャンセルされたかを示すフラグ
                        e.Cancel = true;
                        // Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled true, which
                        // suppresses the "nothing converted" message; return ends the loop for all
                        // remaining items.
                        return;
                    }

                    // 変換対象ファイルを読み込み用として開く
                    oStreamIn = Library.OpenMLFile(oItem.FileFullPath, EnumOpenMode.Refer, out sErrorMessage);

                    // The converter object is filled by Load and then run by Execute; its
                    // ConvertedMLFile is what gets saved.
                    ConvertToMLFile oConvert = new ConvertToMLFile();
                    bool OpenChekc = false;

                    // 変換対象ファイルを読み込む
                    if (oStreamIn != null)
                    {
                        try
                        {
                            // An exception from Load is logged and its message kept, and OpenChekc
                            // stays false so the check below reports an open failure.
                            oConvert.Load(oStreamIn);

                            OpenChekc = true;
                        }
                        catch (Exception oException)
                        {
                            Manager.App.OutputExceptionLog(oException);
                            sErrorMessage = oException.Message;
                        }
                    }

                    // A null stream from OpenMLFile and a failed Load are both reported as
                    // E_FileOpen.
                    if (oStreamIn == null || OpenChekc == false)
                    {
                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        oProgression.ErrorCause = EnumProgressErrorCause.E_FileOpen;
                        // プログレスイベント発火
                        oWorker.ReportProgress(0, oProgression);
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsError.log", Manager.Convert.GetStatusDetailString(EnumProgressErrorCause.E_FileOpen, oProgression.ConvertErrorMessage)));

                        // The continue still runs the finally block, so any opened input stream is
                        // closed before the next item starts.
                        continue;
                    }

                    // A failure in Execute is reported as E_Convert with the exception message,
                    // and then the next item is processed.
                    try
                    {
                        // 変換実行
                        oConvert.Execute();
                    }
                    catch (Exception oException)
                    {
                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        oProgression.ErrorCause = EnumProgressErrorCause.E_Convert;
                        oProgression.ConvertErrorMessage = oException.Message;
                        // プログレスイベント発火
                        oWorker.ReportProgress(0, oProgression);
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsError.log", Manager.Convert.GetStatusDetailString(EnumProgressErrorCause.E_Convert, oException.Message)));

                        // Nothing has been written yet for this item, so moving on leaves no
                        // partial output behind.
                        continue;
                    }

                    // 出力先
                    string sFullPath = GetOutputFilePath(oItem.FileFullPath);

                    // ファイルの存在チェック
                    EnumOutputAction eOutPutAction = CheckFile(sFullPath);

                    // For an existing output file, CheckFile may show a dialog on the UI thread
                    // and wait for the answer before this point; a missing file comes back as
                    // OverWrite.
                    if (eOutPutAction == EnumOutputAction.Skip)
                    {
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsSkip.log"));

                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        // A skip is reported as EndError with cause I_Skip, which
                        // ConvertWorker_ProgressChanged maps to ConvertedInfo.
                        oProgression.ErrorCause = EnumProgressErrorCause.I_Skip;
                        oWorker.ReportProgress(0, oProgression);
                        continue;
                    }

                    // 出力中止
                    if (eOutPutAction == EnumOutputAction.Stop)
                    {
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsStop.log"));

                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        // Stop comes from a dismissed overwrite dialog, and this item and all
                        // later ones end the same way as a cancel.
                        oProgression.ErrorCause = EnumProgressErrorCause.I_Cancel;
                        oWorker.ReportProgress(0, oProgression);
                        // 何らかの形でキャンセルされたかを示すフラグ
                        e.Cancel = true;
                        // Stopping sets Cancelled in the same way as the cancel check above, so no
                        // "nothing converted" message follows.
                        return;
                    }

                    // 出力箇所を生成する
                    _ = Library.CreateFolder(Path.GetDirectoryName(sFullPath));

                    // 変換後ファイルを保存用として開く
                    oStreamOut = Library.OpenMLFile(sFullPath, EnumOpenMode.Edit, out sErrorMessage);

                    // ※保存失敗時のメッセージは必要なので、ファイル保存前にメッセージを初期化しない
                    // 変換後ファイルをストリームに保存
                    if (Library.SaveMLFile(oStreamOut, oConvert.ConvertedMLFile, out sErrorMessage) != EnumSaveResult.OK)
                    {
                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        // The output folder was created and the output stream opened just above;
                        // if the save fails, the item is reported as E_FileSave and the next item
                        // is processed.
                        oProgression.ErrorCause = EnumProgressErrorCause.E_FileSave;
                        // プログレスイベント発火
                        oWorker.ReportProgress(0, oProgression);
                        // ログ出力
                        OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsError.log", Manager.Convert.GetStatusDetailString(EnumProgressErrorCause.E_FileSave, oProgression.ConvertErrorMessage)));

                        // The finally block closes both the input stream and any output stream
                        // opened for this item.
                        continue;
                    }

                    // 変換ログにメッセージがあったら
                    if (oConvert.ExistLogs)
                    {
                        // ログ出力
                        oConvert.ConvertedLogs.ForEach(log =>
                        {
                            OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsWarning.log", log));
                        });

                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndError;
                        // Converter log messages do not stop the save; the item is reported with
                        // cause Warn, which becomes ConvertedWarn, and the end log entry below is
                        // still written.
                        oProgression.ErrorCause = EnumProgressErrorCause.Warn;
                    }
                    else
                    {
                        // プログレス状態
                        oProgression.Status = EnumProgressStatus.EndOK;
                    }

                    // プログレスイベント発火
                    oWorker.ReportProgress(0, oProgression);
                    // ログ出力
                    OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsEnd.log", sFullPath));
                }
                finally
                {
                    // ファイルを閉じる
                    if (oStreamIn != null)
                    {
                        // The streams are closed through the library rather than disposed
                        // directly, for each item whether it finished, was skipped or failed.
                        Library.CloseMLFile(oStreamIn);
                    }

                    // ファイルを閉じる
                    if (oStreamOut != null)
                    {
                        Library.CloseMLFile(oStreamOut);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 変換状態管理クラス
        /// <summary>
        /// 素材の進捗状態
        /// </summary>
        private class ConvertProgress
        {
            /// <summary>
            /// プロパティ 進捗状態を設定・取得します。
            /// </summary>
            /// <value>進捗状態</value>
            public EnumProgressStatus Status { get; set; }

            /// <summary>
            /// プロパティ エラー原因を設定・取得します。
            /// </summary>
            /// <value>エラー原因</value>
            public EnumProgressErrorCause ErrorCause { get; set; }

            /// <summary>
            /// プロパティ エラー詳細を設定・取得します。
            /// </summary>
            /// <value>エラー詳細</value>
            public string ConvertErrorMessage { get; set; }

            /// <summary>
            /// プロパティ レイアウト情報を設定・取得します。
            /// </summary>
            /// <value>レイアウト情報</value>
            public IMConvertItem ConvertItem { get; set; }
        }
        #endregion
    }
}
