using System;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Controls;
using FILELIB = TELRIVIA.MLV5.Common.File;
using PresetText = TELRIVIA.MLV5.Common.Preset.StringResource.MessageBoxText;

namespace TELRIVIA.MLV5.MLPresetMaintenance.File
{
    /// <summary>
    /// プリセットメンテで編集するファイル（レイアウト又はソートファイルと、その登録値データファイル）を管理するクラスです。
    /// </summary>
    public class Manager : FILELIB.ManagerBase
    {
        #region デリゲートイベント定義

        /// <summary>
        /// ファイルを開いた時のイベント
        /// </summary>
        public delegate void OpenedEventHandler(string sFilePath, EnumFileType eFileType, MLFile oMLFile);

        /// <summary>
        /// ファイルを閉じた時のイベント
        /// </summary>
        public delegate void ClosedEventHandler(MLFile oMLFile);

        /// <summary>
        /// ファイルを開いた時に発生します。
        /// </summary>
        public event OpenedEventHandler Opened;

        /// <summary>
        /// ファイルを閉じた時に発生します。
        /// </summary>
        public event ClosedEventHandler Closed;

        #endregion

        #region メンバ変数

        /// <summary>
        /// 開いているファイル（レイアウト又はソートファイルと登録値データファイル）
        /// </summary>
        private FILELIB.PresetFileResource m_oResource;

        /// <summary>
        /// 登録値データが編集されているか
        /// </summary>
        private bool m_bIsEditingPresetDataFile;

        /// <summary>
        /// 読み込んだ参照ファイル
        /// </summary>
        private ArrayOfMLFileInfo m_oReferFiles = new ArrayOfMLFileInfo();

        #endregion

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>処理結果</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            IsInitialized = true;
            return true;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ファイルを開いているかを取得します。
        /// </summary>
        public override bool IsOpened
        {
            get { return m_oResource != null; }
        }

        /// <summary>
        /// ファイルの状態を取得します。
        /// </summary>
        public override FILELIB.EnumOpenState OpenState
        {
            get { return IsOpened ? FILELIB.EnumOpenState.OpenedEditOK : FILELIB.EnumOpenState.Closed; }
        }

        /// <summary>
        /// 開いているファイルのパスを取得します。
        /// </summary>
        public override string FilePath
        {
            get { return IsOpened ? m_oResource.MLFilePath : string.Empty; }
        }

        /// <summary>
        /// 開いているファイルの種類を取得します（開いていない場合は -1）。
        /// </summary>
        public override EnumFileType FileType
        {
            get { return IsOpened ? m_oResource.MLFileType : (EnumFileType)(-1); }
        }

        /// <summary>
        /// 開いているファイルのフォルダを取得します。
        /// </summary>
        public override string Folder
        {
            get { return IsOpened ? Path.GetDirectoryName(m_oResource.MLFilePath) : string.Empty; }
        }

        /// <summary>
        /// 開いているレイアウト又はソートファイルを取得します。
        /// </summary>
        public override MLFile MLFile
        {
            get { return IsOpened ? m_oResource.MLFile : null; }
        }

        /// <summary>
        /// 開いているファイルの文字編集オブジェクトを取得します。
        /// </summary>
        public MLEdit MLEdit
        {
            get { return IsOpened ? m_oResource.MLEdit : null; }
        }

        /// <summary>
        /// 開いているレイアウトが参照するグローバルファイルを取得します。
        /// </summary>
        public override MLFile GlobalFile
        {
            get
            {
                if (this.MLFile == null || this.MLFile.FileType != EnumFileType.Layout
                    || string.IsNullOrEmpty(this.MLFile.DesignSettings.GlobalInformationFile))
                {
                    return null;
                }

                string sError;
                return this.GetReferFile(this.GetLoadSaveFilePath(this.MLFile.DesignSettings.GlobalInformationFile), out sError);
            }
        }

        /// <summary>
        /// 登録値のフィールド設定を取得します。
        /// </summary>
        public FieldSettings PresetDataFieldSettings
        {
            get { return IsOpened ? m_oResource.FieldSettings : null; }
        }

        /// <summary>
        /// 登録値の一覧を取得します。
        /// </summary>
        public ArrayOfPresetRecord PresetRecords
        {
            get { return IsOpened ? m_oResource.PresetRecords : null; }
        }

        /// <summary>
        /// 登録値データが編集されているかを取得します。
        /// </summary>
        public bool IsEditingPresetDataFile
        {
            get { return m_bIsEditingPresetDataFile; }
        }

        /// <summary>
        /// 最近使ったファイルの保存先
        /// </summary>
        protected override string RecentFilePath
        {
            get { return Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetMaintenance.RecentFiles.xml"); }
        }

        /// <summary>
        /// 最後に使ったフォルダの保存先
        /// </summary>
        protected override string InitialFolderFilePath
        {
            get { return Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetMaintenance.InitialFolder.xml"); }
        }

        /// <summary>
        /// 最後に使ったフォルダの設定のバージョン
        /// </summary>
        protected override Version InitialFolderAppVersion
        {
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// 保存中のファイルのパス
        /// </summary>
        protected override string SavingFilePath { get; set; }

        /// <summary>
        /// 保存中のファイルのフォルダ
        /// </summary>
        protected override string SavingFolder
        {
            get { return string.IsNullOrEmpty(SavingFilePath) ? null : Path.GetDirectoryName(SavingFilePath); }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ファイルを選択して開きます。
        /// </summary>
        /// <param name="eFileType">開くファイルの種類（Layout, Sort。それ以外はどちらでも）</param>
        /// <returns>処理結果</returns>
        public EnumResult Open(EnumFileType eFileType)
        {
            FILELIB.EnumFileDialogType eDialogType;
            switch (eFileType)
            {
                case EnumFileType.Layout:
                    eDialogType = FILELIB.EnumFileDialogType.OpenLayout;
                    break;
                case EnumFileType.Sort:
                    eDialogType = FILELIB.EnumFileDialogType.OpenSort;
                    break;
                default:
                    eDialogType = FILELIB.EnumFileDialogType.OpenSortOrLayout;
                    eFileType = EnumFileType.Unknown;
                    break;
            }

            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(eDialogType);
            oDialog.Filter = FILELIB.Library.GetFilter(eFileType);
            oDialog.IsMultiSelect = false;
            if (oDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
            {
                return EnumResult.Cancel;
            }

            return this.Open(oDialog.FileName, eFileType);
        }

        /// <summary>
        /// ファイルを開いてプリセットに登録し、その登録値データを読み込みます。
        /// </summary>
        /// <param name="sFilePath">開くファイルのパス</param>
        /// <param name="eFileType">ファイルの種類（Layout, Sort。それ以外は拡張子から決める）</param>
        /// <returns>処理結果</returns>
        public EnumResult Open(string sFilePath, EnumFileType eFileType)
        {
            // 開いているファイルを閉じる
            if (IsOpened)
            {
                EnumResult eCloseResult = this.Close();
                if (eCloseResult != EnumResult.OK)
                {
                    return eCloseResult;
                }
            }

            if (eFileType != EnumFileType.Layout && eFileType != EnumFileType.Sort)
            {
                eFileType = FILELIB.Library.GetFileType(sFilePath);
            }

            if (eFileType != EnumFileType.Layout && eFileType != EnumFileType.Sort)
            {
                MessageBoxBase.ShowErrorLevelMessage(PresetText.GetOpenMLFileFailed(sFilePath, FILELIB.StringResource.MessageBoxText.FileNotFound), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            var oResource = new FILELIB.PresetFileResource(sFilePath, eFileType);
            try
            {
                // レイアウト（ソート）ファイル
                try
                {
                    oResource.OpenMLFile();
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(eFileType == EnumFileType.Layout
                                                             ? PresetText.GetOpenLayoutFailed(sFilePath, oException.Message)
                                                             : PresetText.GetOpenSortFailed(sFilePath, oException.Message),
                                                         MessageBoxButton.OK, null, "#AppName#");
                    oResource.Dispose();
                    return EnumResult.Error;
                }

                try
                {
                    oResource.LoadMLFile();
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(eFileType == EnumFileType.Layout
                                                             ? PresetText.GetLoadLayoutFailed(sFilePath, oException.Message)
                                                             : PresetText.GetLoadSortFailed(sFilePath, oException.Message),
                                                         MessageBoxButton.OK, null, "#AppName#");
                    oResource.Dispose();
                    return EnumResult.Error;
                }

                // プリセットに登録（登録済みの場合は Cancel）
                if (MLPresetMaintenance.Manager.Preset.AddPresetMLFile(sFilePath, eFileType) == EnumResult.Error)
                {
                    oResource.Dispose();
                    return EnumResult.Error;
                }

                // 登録値データファイル
                oResource.FieldSettings = FieldSettings.Create(oResource.MLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All));
                try
                {
                    oResource.OpenDataFile();
                    oResource.LoadDataFile();
                }
                catch (Exception oException)
                {
                    HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(PresetText.GetOpenPresetDataFailed(oResource.DataFilePath, oException.Message),
                                                         MessageBoxButton.OK, null, "#AppName#");
                    oResource.Dispose();
                    return EnumResult.Error;
                }
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
                oResource.Dispose();
                return EnumResult.Error;
            }

            m_oResource = oResource;
            m_bIsEditingPresetDataFile = false;
            m_oReferFiles.Clear();

            string sError;
            this.UpdateRecentFiles(sFilePath, out sError);

            Opened?.Invoke(sFilePath, eFileType, m_oResource.MLFile);
            return EnumResult.OK;
        }

        /// <summary>
        /// 開いているファイルに保存します（レイアウト（ソート）ファイルは編集されている場合のみ）。
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult Save()
        {
            if (!IsOpened)
            {
                return EnumResult.Error;
            }

            // 編集中のレコードを確定する
            if (MLPresetMaintenance.Manager.Preset.CommitEditingFocusedData() != EnumResult.OK)
            {
                return EnumResult.Cancel;
            }

            try
            {
                if (m_oResource.IsEditingMLFile)
                {
                    m_oResource.SaveMLFile();
                    m_oResource.IsEditingMLFile = false;
                }

                SavePresetData(m_oResource);
                m_bIsEditingPresetDataFile = false;
            }
            catch (Exception oException)
            {
                HandleException(oException, false);
                MessageBoxBase.ShowErrorLevelMessage(PresetText.GetSavePresetDataFailed(oException.Message), MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            MLPresetMaintenance.Manager.Window.UpdateMainWindowTitle();
            return EnumResult.OK;
        }

        /// <summary>
        /// 開いているファイルを閉じます。編集されている場合は保存を確認します。
        /// </summary>
        /// <returns>処理結果（閉じなかった場合は Cancel 又は Error）</returns>
        public EnumResult Close()
        {
            if (!IsOpened)
            {
                return EnumResult.OK;
            }

            if (m_bIsEditingPresetDataFile || m_oResource.IsEditingMLFile)
            {
                switch (MessageBoxBase.ShowQuestionLevelMessage(PresetText.SaveEditingPresetDataPrompt, MessageBoxButton.YesNoCancel, null, "#AppName#"))
                {
                    case MessageBoxResult.Yes:
                        EnumResult eSaveResult = this.Save();
                        if (eSaveResult != EnumResult.OK)
                        {
                            return eSaveResult;
                        }
                        break;
                    case MessageBoxResult.No:
                        break;
                    default:
                        return EnumResult.Cancel;
                }
            }

            MLFile oMLFile = m_oResource.MLFile;
            m_oResource.Dispose();
            m_oResource = null;
            m_bIsEditingPresetDataFile = false;
            m_oReferFiles.Clear();

            Closed?.Invoke(oMLFile);
            return EnumResult.OK;
        }

        /// <summary>
        /// 登録値データが編集されたことを記録します。
        /// </summary>
        public void UpdateIsEditingPresetDataFile()
        {
            if (!IsOpened || m_bIsEditingPresetDataFile)
            {
                return;
            }

            m_bIsEditingPresetDataFile = true;
            MLPresetMaintenance.Manager.Window.UpdateMainWindowTitle();
        }

        /// <summary>
        /// レイアウト（ソート）ファイルが編集されたことを記録します（保存時に書き込まれます）。
        /// </summary>
        public void UpdateIsEditingMLFile()
        {
            if (IsOpened)
            {
                m_oResource.IsEditingMLFile = true;
            }
        }

        /// <summary>
        /// 参照ファイルを取得します。
        /// </summary>
        public override MLFile GetReferFile(string sFilePath)
        {
            string sError;
            return this.GetReferFile(sFilePath, out sError);
        }

        /// <summary>
        /// 参照ファイルを取得します。開いているファイル以外は読み込んで保持します。
        /// </summary>
        /// <param name="sFilePath">参照ファイルのパス</param>
        /// <param name="sError">エラー情報</param>
        /// <returns>参照ファイル（読み込めない場合は null）</returns>
        public MLFile GetReferFile(string sFilePath, out string sError)
        {
            sError = string.Empty;

            if (IsOpened && FILELIB.Library.EqualsFilePath(sFilePath, m_oResource.MLFilePath))
            {
                return m_oResource.MLFile;
            }

            MLFileInfo oReferFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);
            if (oReferFileInfo != null)
            {
                return oReferFileInfo.MLFile;
            }

            if (!System.IO.File.Exists(sFilePath))
            {
                sError = FILELIB.StringResource.MessageBoxText.GetReferFileNotFound(sFilePath);
                return null;
            }

            FileStream oFileStream = FILELIB.Library.OpenMLFile(sFilePath, FILELIB.EnumOpenMode.Refer, out sError);
            if (oFileStream == null)
            {
                return null;
            }

            MLFile oReferFile;
            try
            {
                oReferFile = FILELIB.Library.LoadMLFile(oFileStream, out sError);
            }
            finally
            {
                FILELIB.Library.CloseMLFile(oFileStream);
            }

            if (oReferFile != null)
            {
                m_oReferFiles.Add(new MLFileInfo(sFilePath, oReferFile, null));
            }
            return oReferFile;
        }

        /// <summary>
        /// 参照ファイルを置き換えます。
        /// </summary>
        public override bool SetReferFile(string sFilePath, MLFile oMLFile)
        {
            if (IsOpened && FILELIB.Library.EqualsFilePath(sFilePath, m_oResource.MLFilePath))
            {
                m_oResource.MLFile = oMLFile;
                return true;
            }

            MLFileInfo oReferFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);
            if (oReferFileInfo != null)
            {
                oReferFileInfo.MLFile = oMLFile;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 参照ファイルは必要になった時に読み込むため、ここでは読み込みません。
        /// </summary>
        public override FILELIB.EnumLoadResult LoadReferFiles()
        {
            return FILELIB.EnumLoadResult.OK;
        }

        /// <summary>
        /// フォーカスされた登録値のレイアウト（ソートファイルで選ばれるレイアウト）を開きます。
        /// </summary>
        /// <param name="sLayoutFilePath">レイアウトのパス</param>
        /// <param name="oLayoutFileStream">開いたファイルストリーム</param>
        /// <param name="bIsClose">呼び出し元がファイルストリームを閉じる場合に true</param>
        /// <param name="oLayoutFile">レイアウト</param>
        /// <param name="oLayoutSettings">レイアウトのファイル設定</param>
        /// <returns>処理結果</returns>
        public EnumResult OpenSortedLayout(out string sLayoutFilePath, out FileStream oLayoutFileStream, out bool bIsClose, out MLFile oLayoutFile, out MLFileSettings oLayoutSettings)
        {
            EnumResult eResult = EnumResult.Error;
            sLayoutFilePath = string.Empty;
            oLayoutFileStream = null;
            bIsClose = true;
            oLayoutFile = null;
            oLayoutSettings = null;

            try
            {
                sLayoutFilePath = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;

                string sError;
                OpenEditModeError eError;
                if (!this.OpenEditMode(sLayoutFilePath, out oLayoutFileStream, out bIsClose, out oLayoutFile, out sError, out eError))
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetOpenFileFailed(sLayoutFilePath, sError));
                    return eResult;
                }

                if (oLayoutFile.FileType != EnumFileType.Layout)
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetLayoutMismatch(sLayoutFilePath));
                    return eResult;
                }

                bool bDetachPrintingInfo;
                oLayoutSettings = this.GetMLFileSettings(oLayoutFile, sLayoutFilePath, out bDetachPrintingInfo);

                eResult = EnumResult.OK;
                return eResult;
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
                return eResult;
            }
            finally
            {
                // 失敗した場合は、開いたファイルストリームを閉じる
                if (eResult != EnumResult.OK && oLayoutFileStream != null && bIsClose)
                {
                    FILELIB.Library.CloseMLFile(oLayoutFileStream);
                    oLayoutFileStream = null;
                }
            }
        }

        /// <summary>
        /// OpenSortedLayout で開いたレイアウトを保存します。
        /// </summary>
        /// <param name="oFileStream">OpenSortedLayout で開いたファイルストリーム</param>
        /// <param name="oMLFile">保存するレイアウト</param>
        /// <returns>処理結果</returns>
        public EnumResult SaveSortedLayout(FileStream oFileStream, MLFile oMLFile)
        {
            try
            {
                string sError;
                if (FILELIB.Library.SaveMLFilePartially(oFileStream, oMLFile, out sError) != FILELIB.EnumSaveResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(sError));
                    return EnumResult.Error;
                }
                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                HandleException(oException, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(oException.Message));
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// レイアウトの設定（プリンタ、印字調整）を変更できるかを判断します。
        /// </summary>
        /// <returns>変更できる場合に true</returns>
        public bool CanModifyLayoutSettings()
        {
            if (!IsOpened || MLPresetMaintenance.Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                return false;
            }

            // ソートファイルではフォーカスされた登録値がレイアウトを決めている場合のみ
            if (FileType == EnumFileType.Sort)
            {
                return !string.IsNullOrEmpty(MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath);
            }
            return true;
        }

        /// <summary>
        /// 開いているファイルを解放します。
        /// </summary>
        public void Dispose()
        {
            if (m_oResource != null)
            {
                m_oResource.Dispose();
                m_oResource = null;
            }
        }

        /// <summary>
        /// 登録された（呼出キーを確定した）登録値を登録値データファイルに保存します。入力途中の新規行は保存しません。
        /// </summary>
        /// <param name="oResource">保存するファイル</param>
        private static void SavePresetData(FILELIB.PresetFileResource oResource)
        {
            ArrayOfPresetRecord oAllRecords = oResource.PresetRecords;
            var oEntryRecords = new ArrayOfPresetRecord();
            if (oAllRecords != null)
            {
                foreach (PresetRecord oRecord in oAllRecords)
                {
                    if (oRecord != null && (oRecord.Status == EnumPresetRecordStatus.Entry || oRecord.Status == EnumPresetRecordStatus.EntryEditing))
                    {
                        oEntryRecords.Add(oRecord);
                    }
                }
            }

            oResource.PresetRecords = oEntryRecords;
            try
            {
                oResource.SaveDataFile();
            }
            finally
            {
                oResource.PresetRecords = oAllRecords;
            }
        }

        #endregion
    }
}
