/*
 * Keeps the list of saved internal data entries for the open file and moves entries between that
 * list and the print input area. When a file opens, the list is rebuilt and sorted by name. When
 * the file closes, the list is emptied. The current input can be saved as a named entry, and an
 * entry can be deleted. An entry can be loaded either synchronously or through a BackgroundWorker
 * that shows a progress dialog. Callers must run CreateUIElement before InitializeEvents, because
 * the file event handlers use ViewModel. Both read paths set IsRead, raise ReadStatusChanged when
 * a read starts, and clear the flag when it ends.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.ComponentModel;
using System.IO;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.InternalData;
using TELRIVIA.MLV5.Common.InternalData.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;
using TELRIVIA.MLV5.MLPrint.InternalData.Data;
using TELRIVIA.MLV5.MLPrint.InternalData.Dialog;
using TELRIVIA.MLV5.MLPrint.InternalData.UI.View;
using ManagerBase = TELRIVIA.MLV5.Common.InternalData.ManagerBase;
using MLPrintManager = TELRIVIA.MLV5.MLPrint.Manager;
using EnumOperationMode = TELRIVIA.MLV5.MLPrint.App.EnumOperationMode;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLPrint.InternalData
{
    //====================================================================================================
    // クラス
    //====================================================================================================
    /// <summary>
    /// 管理者用データ用管理クラス
    /// </summary>
    public class Manager : ManagerBase
    {
        //------------------------------------------------------------
        // 定数
        //------------------------------------------------------------
        /// <summary>
        /// リソース キー
        /// </summary>
        private struct Const
        {
            /// <summary>
            /// XAML リソース キー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// メッセージ ボックスのメッセージを取り扱うリソースキー
                /// </summary>
                public struct MessageBoxText
                {
                    // エラー メッセージ
                    public const string E_CreateList
                        = "MessageBoxText.E_CreateList";
                    /// <summary>
                    /// These keys are resolved through base.GetString. Some are passed one extra
                    /// argument: E_CreateList gets the list path, E_ReadFailed, E_SaveFailed,
                    /// E_UpdateList and E_DeleteFailed get an error text, and Q_OverWritePrompt and
                    /// Q_Delete get the entry name. E_GetInputData and E_InputWindow are used
                    /// without one.
                    /// </summary>
                    public const string E_ReadFailed
                        = "MessageBoxText.E_ReadFailed";
                    public const string E_InputWindow
                        = "MessageBoxText.E_InputWindow";
                    public const string Q_OverWritePrompt
                        = "MessageBoxText.Q_OverWritePrompt";
                    public const string E_GetInputData
                        = "MessageBoxText.E_GetInputData";
                    public const string E_ExchangeData
                        = "MessageBoxText.E_ExchangeData";
                    public const string E_SaveFailed
                        = "MessageBoxText.E_SaveFailed";
                    public const string E_UpdateList
                        = "MessageBoxText.E_UpdateList";
                    public const string Q_Delete
                        = "MessageBoxText.Q_Delete";
                    public const string E_DeleteFailed
                        = "MessageBoxText.E_DeleteFailed";
                }
                /// <summary>
                /// 進捗メッセージを取り扱うリソースキー
                /// </summary>
                public struct ProgressMessage
                {
                    /// <summary>
                    /// Title and Message feed the progress dialog. Message goes through
                    /// String.Format with the progress count as its only argument: 0 when the
                    /// dialog opens, then the Int64 value carried by each ProgressChanged report.
                    /// </summary>
                    public const string Title = "ProgressMessage.Title";
                    public const string Message = "ProgressMessage.Message";
                }
            }
        }
        //------------------------------------------------------------
        // イベント
        //------------------------------------------------------------
        public delegate void ReadStatusChangedEventHandler();
        /// <summary>
        /// Raised with no arguments each time IsRead changes: once when a read starts and once when
        /// it ends, from both ReadData overloads and from RunWorkerCompleted. Handlers read IsRead
        /// to tell which case it is.
        /// </summary>
        public event ReadStatusChangedEventHandler ReadStatusChanged;

        /// <summary>
        /// 記録票一覧
        /// </summary>
        private ArrayOfInternalDataItem m_oInternalDataItems
            = new ArrayOfInternalDataItem();

        /// <summary>
        /// 読込中かどうか
        /// </summary>
        private bool m_bIsRead = false;

        /// <summary>
        /// 進捗状況を示すダイアログ
        /// </summary>
        private ProgressMessage m_oProgressMessage;

        /// <summary>
        /// Backgroundワーカー（データ読込用）
        /// </summary>
        private BackgroundWorker m_oWorker
            = new BackgroundWorker();

        /// <summary>
        /// 記録票一覧ダイアログの派生オブジェクト
        /// </summary>
        public InternalDataView InternalDataView { get; private set; }
        
        /// <summary>
        /// 記録票一覧ダイアログのViewModel
        /// </summary>
        public InternalDataViewModel ViewModel { get; private set; }

        /// <summary>
        /// 読込中かどうか
        /// </summary>
        public bool IsRead
        {
            // True from the start of ReadData until the synchronous overload returns. For the
            // asynchronous overload it stays true until the finally block of RunWorkerCompleted,
            // which may be long after ReadData has returned.
            get { return this.m_bIsRead; }
        }
        /// <summary>
        /// 一覧データがあるかどうか
        /// </summary>
        public bool HasList
        {
            get
            {
                // A null list counts the same as an empty one, so Sort can return Error before
                // touching the items.
                if (this.m_oInternalDataItems == null
                    || this.m_oInternalDataItems.Count == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 選択したデータ名称
        /// </summary>
        public string SelectedDataName
        {
            get
            {
                // Without a view there is no selection to read. That happens when
                // IsCreateUIElement is false or CreateUIElement has not run yet, and the name is
                // then empty.
                if (this.InternalDataView == null)
                {
                    return String.Empty;
                }

                String sDataName = String.Empty;

                // 選択データ
                InternalDataItem oInternalDataItem
                    = this.InternalDataView.GetSelectedInternalDataItem();

                // When no row is selected the empty string is returned as well, so ReadData and
                // the save dialog may receive an empty name.
                if (oInternalDataItem != null)
                {
                    sDataName = oInternalDataItem.DataName;
                }

                return sDataName;
            }
        }

        //============================================================
        // メソッド
        //============================================================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Manager()
          : base()
        {
            // Stays false until Initialize succeeds.
            base.IsInitialized = false;

            // 表示用アイテムに渡すリソースを設定
            FrameworkElement oDummy
                = new FrameworkElement();
            // This FrameworkElement exists only to carry the InternalData/String.xaml dictionary,
            // which is then handed to base.SetRecource.
            oDummy.Resources
                = LibResource.GetDictionary(
                    "InternalData/String.xaml");
            base.SetRecource(oDummy);

            // Workerスレッド
            this.m_oWorker.WorkerReportsProgress = true;
            // ProgressMessageClosed calls CancelAsync, which needs cancellation support.
            // ProgressChanged updates the dialog text from progress reports, which needs reporting
            // enabled.
            this.m_oWorker.WorkerSupportsCancellation = true;
            // The handlers are attached once here, and the same worker is reused by every
            // asynchronous ReadData. RunWorkerAsync throws InvalidOperationException if it is
            // called while an earlier read is still running.
            this.m_oWorker.DoWork += new DoWorkEventHandler(DoWork);
            this.m_oWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
            this.m_oWorker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
        }

        /// <summary>
        /// 記録票一覧ダイアログの派生オブジェクトを作成します。
        /// </summary>
        public void CreateUIElement()
        {
            // 記録票一覧ダイアログを作成
            this.ViewModel = new InternalDataViewModel();
            // The view model is created in every mode and given the current list reference; only
            // the view depends on IsCreateUIElement. File_Opened, File_Closed and CreateList all
            // use ViewModel.
            this.ViewModel.InternalDataItems = this.m_oInternalDataItems;
            if (MLPrintManager.App.IsCreateUIElement)
            {
                // 表示オブジェ時生成
                this.InternalDataView
                    = new InternalDataView();
                // The view binds to the view model through DataContext, and SetCommandBindings
                // connects the view model's commands to this view.
                this.InternalDataView.DataContext
                    = this.ViewModel;

                // データ連携
                this.ViewModel.SetCommandBindings(this.InternalDataView);
            }
        }

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <param name="sError">エラー発生時はエラー内容が戻ります。</param>
        /// <returns></returns>
        public override bool Initialize(out string sError)
        {
            // If the base initialization fails, sError carries its message and IsInitialized stays
            // false.
            if (!base.Initialize(out sError))
            {
                return false;
            }
            base.IsInitialized = true;

            return true;
        }

        /// <summary>
        /// イベント初期化
        /// </summary>
        public void InitializeEvents()
        {
            // ファイル管理
            MLPrintManager.File.Opened += new File.OpenedEventHandler(File_Opened);
            // These subscriptions let File_Opened rebuild the list and File_Closed empty it. Both
            // handlers use ViewModel, so CreateUIElement has to run before the first file event.
            MLPrintManager.File.Closed += new File.ClosedEventHandler(File_Closed);

            // The layout is applied only when a view was created.
            if (MLPrintManager.App.IsCreateUIElement)
            {
                // レイアウト
                this.InternalDataView.UpdateViewFromLayoutSettings();
            }
        }

        /// <summary>
        /// 一覧データを更新します
        /// </summary>
        public void CreateList()
        {
            String sPath;
            bool isDetach;
            try
            {
                // Any exception from this property chain, such as a missing MLFile or settings
                // object, falls back to a detach flag of false. ReadData, SaveData, DeleteData and
                // DoWork repeat the same fallback, so each base call always receives a value.
                isDetach = MLPrintManager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch (Exception)
            {
                isDetach = false;
            }

            // The base call builds the list from the file path, file type, detach flag and login
            // id. When it returns null, sPath gives the location shown in the warning.
            this.m_oInternalDataItems
                = base.CreateInternalDataList(
                    MLPrintManager.File.FilePath,
                    MLPrintManager.File.FileType,
                    out sPath,
                    isDetach,
                    MLPrintManager.File.LoginId);
            // A null list is reported to the user and replaced with an empty list. SortExecute and
            // the view model then receive the empty list, and HasList reports no data.
            if (this.m_oInternalDataItems == null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_CreateList,
                        sPath),
                    MessageBoxButton.OK,
                    default(MessageBoxResult?),
                    "#AppName#");
                this.m_oInternalDataItems = new ArrayOfInternalDataItem();
            }

            // ソート
            String sMessage;
            // After a rebuild the list is always sorted by data name, ascending, and the return
            // value of SortExecute is not checked. The view model is then reassigned because
            // m_oInternalDataItems may now refer to a different list object.
            this.SortExecute(
                true,
                EnumInternalDataListSortKey.DataName,
                out sMessage);

            // ビューモデルのデータを更新
            this.ViewModel.InternalDataItems
                = this.m_oInternalDataItems;
        }

        /// <summary>
        /// データを読み込みます（非同期処理）。
        /// </summary>
        /// <returns></returns>
        public bool ReadData()
        {
            // The selected name is read here on the UI thread, before the worker starts. DoWork
            // receives it only through CreateArgs.
            String sDataName
                = this.SelectedDataName;

            // IsRead turns true and listeners are notified before the dialog opens. The flag is
            // reset only in RunWorkerCompleted.
            this.m_bIsRead = true;
            if (this.ReadStatusChanged != null)
            {
                this.ReadStatusChanged();
            }

            // メッセージを作成
            String sMessage
                = String.Format(
                    base.GetString(
                        Const.ResourceKeys.ProgressMessage.Message),
                    0);
            // 進捗状況を示すダイアログを表示
            this.m_oProgressMessage
                = new ProgressMessage(
                    base.GetString(
                        Const.ResourceKeys.ProgressMessage.Title),
                    sMessage);
            // If the dialog is closed while the worker is busy, ProgressMessageClosed requests
            // cancellation. RunWorkerCompleted removes this handler after closing the dialog
            // itself.
            this.m_oProgressMessage.Closed
                += new EventHandler(ProgressMessageClosed);
            this.m_oProgressMessage.Show();

            // データの読込を開始
            this.m_oWorker.RunWorkerAsync(
                new CreateArgs()
                {
                    DataName = sDataName,
                    FieldInfos = new ArrayOfInternalDataFieldInfo(
                        MLPrintManager.Input.FieldInfos),
                });

            // Always true. The outcome of the asynchronous read is reported later by
            // RunWorkerCompleted through message boxes, not through this return value.
            return true;
        }

        /// <summary>
        /// 指定した名前のデータを読み込みます。
        /// </summary>
        /// <param name="sDataName">データ名称</param>
        /// <param name="sError">エラー発生時はエラー内容が戻ります</param>
        /// <returns></returns>
        public bool ReadData(
            String sDataName,
            out String sError)
        {
            // Does the work of DoWork and RunWorkerCompleted in one call on the caller's thread.
            // Failures come back in sError instead of message boxes.
            bool bResult = false;
            sError = String.Empty;

            this.m_bIsRead = true;
            if (this.ReadStatusChanged != null)
            {
                this.ReadStatusChanged();
            }

            // 他の引数を取得
            ReplaceDateTime oDateTime
                = MLPrintManager.Input.GetDataSourceValueReplaceInfo();
            // The ML file's and the global file's variables are passed only when those files are
            // loaded; otherwise null is passed.
            Common.Variable.Data.ArrayOfVariable oMLVariables
                = MLPrintManager.File.MLFile != null
                    ? MLPrintManager.File.MLFile.Variables : null;
            Common.Variable.Data.ArrayOfVariable oGlobalVariables
                = MLPrintManager.File.GlobalFile != null
                    ? MLPrintManager.File.GlobalFile.Variables : null;

            // 記録票データを読込
            String sPath;
            String sMessage;
            ArrayOfInternalDataFieldInfo oFieldInfos = new ArrayOfInternalDataFieldInfo(
                        MLPrintManager.Input.FieldInfos);
            bool isDetach;
            try
            {
                isDetach = MLPrintManager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch (Exception)
            {
                isDetach = false;
            }

            // A null worker is passed here, while DoWork passes m_oWorker. On OK, sPath names the
            // folder the base read produced, and Input.ReadData loads that folder into the input
            // area.
            if (base.ReadInternalData(
                null,
                MLPrintManager.File.FilePath,
                MLPrintManager.File.FileType,
                sDataName,
                oFieldInfos,
                oDateTime,
                oMLVariables,
                oGlobalVariables,
                out sPath,
                out sError,
                isDetach,
                MLPrintManager.File.LoginId)
                == EnumResult.OK)
            {
                // 記録票入力データ情報へ割り当てて、入力領域に戻す
                if (!MLPrintManager.Input.ReadData(
                    false,
                    sPath,
                    out sMessage))
                {
                    // If the input area rejects the data, the produced folder is deleted and
                    // sError becomes the E_InputWindow text. If ReadInternalData itself did not
                    // return OK, sError keeps the message from the base read.
                    Library.DeleteFolder(sPath);
                    sError = base.GetString(Const.ResourceKeys.MessageBoxText.E_InputWindow);
                }
                else
                {
                    Library.DeleteFolder(sMessage);
                    // Only a load that both steps accept marks the entry as last read.
                    bResult = true;

                    // 最終読み込みデータ設定
                    this.m_oInternalDataItems.SetIsLastRead(sDataName);
                }
            }

            // IsRead is reset and listeners are notified whether the read succeeded or failed.
            this.m_bIsRead = false;
            if (this.ReadStatusChanged != null)
            {
                this.ReadStatusChanged();
            }

            // 完了
            return bResult;
        }

        /// <summary>
        /// 記録票保存ダイアログを表示して、情報を取得します。
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowSaveData()
        {
            // ダイアログを表示
            SaveData oDialog
                = new SaveData(
                    SaveDataParam.Create(
                        this.m_oInternalDataItems,
                        this.SelectedDataName));
            // SaveDataParam.Create receives the current list and selected name. After the dialog,
            // the layout is refreshed through the application-wide MLPrintManager.InternalData
            // rather than through this instance.
            EnumResult oResult = oDialog.ShowDialog();
            // レイアウト更新
            MLPrintManager.InternalData.InternalDataView
                .UpdateViewFromLayoutSettings();

            return oResult;
        }

        /// <summary>
        /// 記録票を保存して一覧情報を更新します。
        /// </summary>
        /// <param name="oParam"></param>
        /// <returns></returns>
        public EnumResult SaveData(SaveDataParam oParam)
        {
            // The steps run in order and stop at the first failure: overwrite check, export of the
            // input area, writing the entry, then updating the list file. The last-read mark and
            // the edited flag change only after all four succeed.
            String sErrorMessage;
            bool isDetach;
            try{
                isDetach = MLPrintManager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch(Exception){
                isDetach = false;
            }
            // The entry's file path comes from the same file path, type, detach flag and login id
            // as the list, plus the entry name.
            String sDataFilePath = ManagerBase.GetInternalDataFilePath(
                MLPrintManager.File.FilePath,
                MLPrintManager.File.FileType,
                oParam.DataName,
                isDetach,
                MLPrintManager.File.LoginId);

            // 上書きチェック
            if (System.IO.File.Exists(sDataFilePath))
            {
                // すでに記録票データが存在する場合はメッセージを表示
                MessageBoxResult oResult
                    = MessageBoxBase.ShowQuestionLevelMessage(
                        base.GetString(
                            Const.ResourceKeys.MessageBoxText.Q_OverWritePrompt,
                            oParam.DataName),
                            MessageBoxButton.OKCancel,
                            default(MessageBoxResult?),
                            "#AppName#");
                // Only Cancel stops the save; any other answer goes on and overwrites the existing
                // entry.
                if (oResult == MessageBoxResult.Cancel)
                {
                    return EnumResult.Cancel;
                }
            }

            // 記録票データを出力用の領域へ出力して、記録票に変換する
            String sDataFolder = MLPrintManager.Input.SaveData();
            Library.CreateFolder(sDataFolder);
            // A null or empty folder from Input.SaveData means the input area could not be
            // exported, and this is reported with E_GetInputData.
            if (String.IsNullOrEmpty(sDataFolder))
            {
                MessageBoxBase.ShowErrorLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_GetInputData),
                        MessageBoxButton.OK,
                        default(MessageBoxResult?),
                        "#AppName#");
                return EnumResult.Error;
            }
            
            // キャッシュからの場合は、印刷物管理情報を残しておく
            String sCachePath = Path.Combine(Common.App.ManagerBase.DataFolder, "Cache");
            // A case-insensitive prefix match against the Cache folder under the application data
            // folder decides the flag. For example, a path under DataFolder\cache matches even
            // though its casing differs. The flag is passed to SaveInternalData.
            bool isCache = MLPrintManager.File.FilePath.StartsWith(sCachePath, StringComparison.InvariantCultureIgnoreCase);

            // 記録票の保存
            InternalDataInfoFile oInternalDataInfoFile
                = new InternalDataInfoFile(
                    oParam.Comment,
                    MLPrintManager.Input.FieldInfos);
            // The info file records the comment and the current field infos. IsSavePrintFlag from
            // the dialog is passed through unchanged.
            if (!base.SaveInternalData(
                sDataFilePath,
                sDataFolder,
                oInternalDataInfoFile,
                oParam.IsSavePrintFlag,
                out sErrorMessage,
                isCache))
            {
                MessageBoxBase.ShowErrorLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_SaveFailed,
                        sErrorMessage),
                        MessageBoxButton.OK,
                        default(MessageBoxResult?),
                        "#AppName#");
                return EnumResult.Error;
            }

            // 記録票一覧管理ファイルの更新
            if (!base.UpdataInternalDataList(
                MLPrintManager.File.FilePath,
                MLPrintManager.File.FileType,
                this.m_oInternalDataItems,
                oParam.DataName,
                out sErrorMessage,
                isDetach,
                MLPrintManager.File.LoginId))
            {
                // A list update failure returns Error after the entry itself has already been
                // written.
                MessageBoxBase.ShowErrorLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_UpdateList,
                        sErrorMessage),
                        MessageBoxButton.OK,
                        default(MessageBoxResult?),
                        "#AppName#");
                return EnumResult.Error;
            }

            // 最終読み込みデータ設定
            this.m_oInternalDataItems.SetIsLastRead(oParam.DataName);

            // 印刷入力領域の更新チェック状態のクリア
            MLPrintManager.Input.IsDataEdited = false;

            // 完了
            return EnumResult.OK;
        }

        /// <summary>
        /// 記録票を削除して一覧情報を更新します。
        /// </summary>
        /// <param name="sDataName">データ名称</param>
        /// <returns></returns>
        public EnumResult DeleteData(String sDataName)
        {
            // 削除してOKかを確認するメッセージを表示
            MessageBoxResult oResult
                = MessageBoxBase.ShowQuestionLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.Q_Delete,
                        sDataName),
                    MessageBoxButton.OKCancel,
                    default(MessageBoxResult?),
                    "#AppName#");
            // Nothing is deleted unless the user confirms.
            if (oResult == MessageBoxResult.Cancel)
            {
                return EnumResult.Cancel;
            }

            String sMessage;
            bool isDetach;
            try
            {
                isDetach = MLPrintManager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch (Exception)
            {
                isDetach = false;
            }
            // 記録票に紐付けられているフォルダを削除
            if (!base.DeleteInternalData(
                MLPrintManager.File.FilePath,
                MLPrintManager.File.FileType,
                sDataName,
                out sMessage,
                isDetach,
                MLPrintManager.File.LoginId))
            {
                // A failed delete shows E_DeleteFailed, and processing continues to the list
                // update below.
                MessageBoxBase.ShowErrorLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_DeleteFailed,
                        sMessage),
                        MessageBoxButton.OK,
                        default(MessageBoxResult?),
                        "#AppName#");
            }

            // 記録票一覧管理ファイルの更新
            if (!base.UpdataInternalDataList(
                MLPrintManager.File.FilePath,
                MLPrintManager.File.FileType,
                this.m_oInternalDataItems,
                sDataName,
                out sMessage,
                isDetach,
                MLPrintManager.File.LoginId))
            {
                // The list file is updated with the same entry name, and a failure here returns
                // Error.
                MessageBoxBase.ShowErrorLevelMessage(
                    base.GetString(
                        Const.ResourceKeys.MessageBoxText.E_UpdateList,
                        sMessage),
                        MessageBoxButton.OK,
                        default(MessageBoxResult?),
                        "#AppName#");
                return EnumResult.Error;
            }

            // 完了
            return EnumResult.OK;
        }

        /// <summary>
        /// 記録票情報を選択した条件でソートします。
        /// </summary>
        /// <param name="eOldOrder"></param>
        /// <param name="eOldKey"></param>
        /// <param name="eNewOrder"></param>
        /// <param name="eNewKey"></param>
        /// <returns></returns>
        public EnumResult Sort(
            EnumSortOrder eOldOrder,
            EnumInternalDataListSortKey eOldKey,
            EnumSortOrder eNewOrder,
            EnumInternalDataListSortKey eNewKey)
        {
            // 一覧データがあるかどうか
            if (!this.HasList)
            {
                // An empty or missing list returns Error without showing a message.
                return EnumResult.Error;
            }

            // 昇降順なしにした場合は処理しない
            bool bAscending = true;
            // None returns Error. An order value outside these three cases keeps the ascending
            // default.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    return EnumResult.Error;

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            // ソート
            String sMessage;
            if (!this.SortExecute(
                bAscending,
                eNewKey,
                out sMessage))
            {
                // The message produced by the list's own Sort is shown as a warning.
                MessageBoxBase.ShowWarnningLevelMessage(
                    sMessage,
                    MessageBoxButton.OK,
                    default(MessageBoxResult?),
                    "#AppName#");
                return EnumResult.Error;
            }

            // 完了
            return EnumResult.OK;
        }
                
        /// <summary>
        /// 記録票情報を選択した条件でソートします。
        /// </summary>
        /// <param name="bAscending"></param>
        /// <param name="eNewKey"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(
            bool bAscending,
            EnumInternalDataListSortKey eNewKey,
            out String sMessage)
        {
            // Each case builds an ordered List with LINQ OrderBy or OrderByDescending on one field
            // and passes it to the list's Sort, which returns success and a message. A key without
            // a case leaves the list unchanged and returns true.
            sMessage = String.Empty;
            bool bResult = true;

            // 選択したソート条件でソート
            switch (eNewKey)
            {
                // 状態
                case EnumInternalDataListSortKey.IsLastRead:
                    if (bAscending)
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderBy(
                                (oItem) => oItem.IsLastRead).ToList(),
                            out sMessage);
                    }
                    else
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderByDescending(
                                (oItem) => oItem.IsLastRead).ToList(),
                            out sMessage);
                    }
                    break;
                // データ名
                case EnumInternalDataListSortKey.DataName:
                    if (bAscending)
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderBy(
                                (oItem) => oItem.DataName).ToList(),
                            out sMessage);
                    }
                    else
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderByDescending(
                                (oItem) => oItem.DataName).ToList(),
                            out sMessage);
                    }
                    break;
                // 登録日時
                case EnumInternalDataListSortKey.CreateTime:
                    if (bAscending)
                    {
                        // Entries with equal times keep their current relative order, because
                        // OrderBy and OrderByDescending are stable sorts.
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderBy(
                                (oItem) => oItem.CreateTime).ToList(),
                            out sMessage);
                    }
                    else
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderByDescending(
                                (oItem) => oItem.CreateTime).ToList(),
                            out sMessage);
                    }
                    break;
                // 更新日時
                case EnumInternalDataListSortKey.UpdateTime:
                    if (bAscending)
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderBy(
                                (oItem) => oItem.UpdateTime).ToList(),
                                out sMessage);
                    }
                    else
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderByDescending(
                                (oItem) => oItem.UpdateTime).ToList(),
                                out sMessage);
                    }
                    break;
                // コメント
                case EnumInternalDataListSortKey.Comment:
                    if (bAscending)
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderBy(
                                (oItem) => oItem.Comment).ToList(),
                                out sMessage);
                    }
                    else
                    {
                        bResult = this.m_oInternalDataItems.Sort(
                            this.m_oInternalDataItems.OrderByDescending(
                                (oItem) => oItem.Comment).ToList(),
                                out sMessage);
                    }
                    break;
            }

            // The result reflects only the list's Sort call for the chosen key.
            return bResult;
        }

        //------------------------------------------------------------
        // イベント処理
        //------------------------------------------------------------
        /// <summary>
        /// ファイルオープン後のイベント処理
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="eFileType"></param>
        /// <param name="oMLFile"></param>
        private void File_Opened(
            String sFilePath,
            EnumFileType eFileType,
            MLFile oMLFile)
        {
            // 検索文字列の初期化
            this.ViewModel.SearchText = null;

            // 記録票情報更新
            if (MLPrintManager.App.IsCreateUIElement)
            {
                // リストデータ更新
                this.CreateList();
            }
        }

        /// <summary>
        /// ファイルクローズ後のイベント処理
        /// </summary>
        /// <param name="oMLFile"></param>
        private void File_Closed(
            MLFile oMLFile)
        {
            // 検索文字列の初期化
            this.ViewModel.SearchText = null;

            // リストデータ更新
            this.m_oInternalDataItems.Clear();
        }

        /// <summary>
        /// データの作成を開始します。
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so it first copies the culture and UI culture
            // of the UI dispatcher thread. Without this, culture-dependent work in the base read
            // would use the pool thread's defaults.
            Thread.CurrentThread.CurrentCulture
                = Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture
                = Application.Current.Dispatcher.Thread.CurrentUICulture;
            // Result starts as null and is replaced at the end. An exception thrown in between
            // reaches RunWorkerCompleted as e.Error.
            e.Result = null;
            // ReadData always supplies a CreateArgs, whose name and field infos were captured on
            // the UI thread.
            CreateArgs oCreateArgs = e.Argument as CreateArgs;

            // 記録票データを読込
            String sPath;
            String sMessage;

            // 他の引数を取得
            ReplaceDateTime oDateTime
                = MLPrintManager.Input.GetDataSourceValueReplaceInfo();
            // Unlike the name and field infos, these values are read from the shared managers on
            // the worker thread.
            Common.Variable.Data.ArrayOfVariable oMLVariables
                = MLPrintManager.File.MLFile != null
                    ? MLPrintManager.File.MLFile.Variables : null;
            Common.Variable.Data.ArrayOfVariable oGlobalVariables
                = MLPrintManager.File.GlobalFile != null
                    ? MLPrintManager.File.GlobalFile.Variables : null;
            bool isDetach;
            try
            {
                isDetach = MLPrintManager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
            }
            catch (Exception)
            {
                isDetach = false;
            }
            // The base read receives the worker, and ProgressChanged handles the Int64 progress
            // values reported through it.
            EnumResult eResult
                = base.ReadInternalData(
                    this.m_oWorker,
                    MLPrintManager.File.FilePath,
                    MLPrintManager.File.FileType,
                    oCreateArgs.DataName,
                    oCreateArgs.FieldInfos,
                    oDateTime,
                    oMLVariables,
                    oGlobalVariables,
                    out sPath,
                    out sMessage,
                    isDetach,
                    MLPrintManager.File.LoginId);
            // The outcome, entry name, produced folder and error text travel to RunWorkerCompleted
            // in a ReadResult. Every result value is stored, so RunWorkerCompleted decides what to
            // show.
            e.Result = new ReadResult()
            {
                Result = eResult,
                DataName = oCreateArgs.DataName,
                DataFolder = sPath,
                Error = sMessage
            };
        }

        /// <summary>
        /// 進行状況の変化をユーザー インターフェイスに反映します。
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // 進行状況を表示するダイアログがある場合
            if (this.m_oProgressMessage != null)
            {
                // Only Int64 states update the text. A boxed Int32 such as 120 is not Int64 and is
                // ignored, while 120L formats the Message resource with 120. Reports that arrive
                // after the dialog reference is cleared are ignored too.
                if (e.UserState is Int64)
                {
                    this.m_oProgressMessage.MessageString
                        = String.Format(
                            base.GetString(
                                Const.ResourceKeys.ProgressMessage.Message),
                            (Int64)e.UserState);
                }
            }
        }

        /// <summary>
        /// データの作成が完了した時に発生します。
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 進捗状況ダイアログをクローズ
            try
            {
                // This handler runs on the UI thread. The dialog is closed before its Closed
                // handler is removed. Removing it with a new delegate works because delegates
                // compare equal by target and method. Setting the field to null makes
                // ProgressChanged ignore late reports.
                this.m_oProgressMessage.Close();
                this.m_oProgressMessage.Closed
                    -= new EventHandler(this.ProgressMessageClosed);
                this.m_oProgressMessage = null;

                // 結果を処理
                if (e.Error != null) // エラーの場合
                {
                    // e.Error is checked before e.Result because reading Result after an exception
                    // in DoWork would throw.
                    MessageBoxBase.ShowErrorLevelMessage(
                        base.GetString(
                            Const.ResourceKeys.MessageBoxText.E_ReadFailed,
                            e.Error.Message),
                            MessageBoxButton.OK,
                            default(MessageBoxResult?),
                            "#AppName#");
                }
                else if (e.Cancelled) // キャンセルされた場合
                {
                    // キャンセル
                }
                else
                {
                    // A missing ReadResult shows nothing.
                    ReadResult oReadResult = e.Result as ReadResult;
                    if (oReadResult != null)
                    {
                        // Result values other than OK and Error end the switch without a message.
                        switch (oReadResult.Result)
                        {
                            // 読込完了
                            case EnumResult.OK:

                                // 実際のデータ読込を実施
                                String sError;
                                // Loading into the input area happens here on the UI thread, not
                                // in DoWork. On failure the produced folder is deleted and
                                // E_ReadFailed is shown with the E_InputWindow text as its
                                // argument.
                                if (!MLPrintManager.Input.ReadData(
                                    false,
                                    oReadResult.DataFolder,
                                    out sError))
                                {
                                    Library.DeleteFolder(oReadResult.DataFolder);
                                    MessageBoxBase.ShowErrorLevelMessage(
                                        base.GetString(
                                            Const.ResourceKeys.MessageBoxText.E_ReadFailed,
                                            base.GetString(
                                                Const.ResourceKeys.MessageBoxText.E_InputWindow)),
                                        MessageBoxButton.OK,
                                        default(MessageBoxResult?),
                                        "#AppName#");
                                }
                                else
                                {
                                    Library.DeleteFolder(sError);

                                    // 最終読み込みデータ設定
                                    this.m_oInternalDataItems.SetIsLastRead(oReadResult.DataName);
                                }

                                // X-Transのリアルタイムプレビュー更新
                                if (MLPrintManager.App.OptionData.PrintSettings.PreviewType == Common.Preview.EnumPreviewType.RealTime &&
                                    MLPrintManager.App.OperationMode == EnumOperationMode.PrintLayout)
                                {
                                    // プレビュー更新
                                    Application.Current.Dispatcher.
                                        BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                                        new Action(() =>
                                        {
                                            // The refresh is queued at Render priority rather than
                                            // run at once. It follows every OK read, whether or
                                            // not the input area accepted the data, but only when
                                            // the preview type is RealTime and the mode is
                                            // PrintLayout.
                                            MLPrintManager.Preview.ShowRealtimePreviewLayout();
                                        }));
                                }
                                break;

                            // 失敗
                            case EnumResult.Error:
                                // Errors from the base read are shown with its own message as the
                                // argument.
                                MessageBoxBase.ShowErrorLevelMessage(
                                    base.GetString(
                                        Const.ResourceKeys.MessageBoxText.E_ReadFailed,
                                        oReadResult.Error),
                                        MessageBoxButton.OK,
                                        default(MessageBoxResult?),
                                        "#AppName#");
                                break;
                        }
                    }
                }
            }
            finally
            {
                // The finally block resets IsRead and notifies listeners even if closing the
                // dialog or showing a message throws, so a completed read always ends here with
                // IsRead false.
                this.m_bIsRead = false;
                if (this.ReadStatusChanged != null)
                {
                    this.ReadStatusChanged();
                }
            }
        }

        /// <summary>
        /// 進捗確認ダイアログを閉じるときの動作
        /// </summary>
        /// <param name="sender">イベント送信オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ProgressMessageClosed(object sender, EventArgs e)
        {
            // スレッドが実行中の場合は、スレッドを終了する
            if (this.m_oWorker.IsBusy)
            {
                // CancelAsync only sets CancellationPending. The worker keeps running until the
                // base read observes that flag, and RunWorkerCompleted still runs afterwards.
                this.m_oWorker.CancelAsync();
            }
        }
        //============================================================
        // サブクラス
        //============================================================
        /// <summary>
        /// 記録票データ作成引数
        /// </summary>
        private class CreateArgs
        {
            /// <summary>
            /// データ名称
            /// </summary>
            public String DataName { get; set; }

            /// <summary>
            /// 記録票の情報を取得したい項目情報
            /// </summary>
            public ArrayOfInternalDataFieldInfo FieldInfos { get; set; }
        }

        /// <summary>
        /// 記録票データ読込結果情報
        /// </summary>
        private class ReadResult
        {
            /// <summary>
            /// 結果
            /// </summary>
            public EnumResult Result { get; set; }
            
            /// <summary>
            /// データ名称
            /// </summary>
            public String DataName { get; set; }

            /// <summary>
            /// データパス
            /// </summary>
            public String DataFolder { get; set; }
            
            /// <summary>
            /// エラーの場合はメッセージ
            /// </summary>
            public String Error { get; set; }
        }
    }
}
