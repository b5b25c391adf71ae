using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using static TELRIVIA.MLV5.Common.Preset.StringResource;
using TELRIVIA.MLV5.MLPresetPrint.Input;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;
    using EnumApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus;

    /// <summary>
    /// プリセットデータView ViewModel
    /// </summary>
    public class PresetDataViewModel : PresetDataViewModelBase
    {
        #region プロパティ

        #region フィールド

        /// <summary>
        /// 予約データ格納クラス
        /// </summary>
        private ArrayOfReserveRecord m_oMasterRecords = null;
        /// <summary>
        /// 予約データ格納クラス
        /// </summary>
        private ArrayOfReserveRecord m_oReserveRecords = null;
        /// <summary>
        /// 項目設定クラス
        /// </summary>
        private FieldSettings m_oFieldSettings = null;
        /// <summary>
        /// 予約データ編集中のフォーカスレコードインデックス
        /// </summary>
        private int? m_nFocusedRecordIndex = null;
        /// <summary>
        /// 予約データ編集中のフォーカスレコードインデックス文字列
        /// </summary>
        private string m_sFocusedRecordNumberString = null;

        /// <summary>
        /// View有効
        /// </summary>
        private bool m_bIsEnabled = true;

        /// <summary>
        /// 予約データ編集中のフォーカスレコード(編集開始前のデータ)
        /// </summary>
        private ReserveRecord m_oPreEditFocusedRecord = null;
        /// <summary>
        /// 予約データ編集中の選択レコードインデックス群
        /// </summary>
        private List<int> m_oSelectedRecordIndexes = null;
        /// <summary>
        /// 予約データ取込中状態
        /// </summary>
        private bool m_bIsImportingRecordData = false;
        #endregion フィールド

        /// <summary>
        /// View有効
        /// </summary>
        public bool IsEnabled
        {
            get {
                return this.m_bIsEnabled;
            }
            set {
                // Only an actual change raises IsEnabled, so assigning the same value again causes
                // no binding refresh.
                if (this.m_bIsEnabled != value) {
                    this.m_bIsEnabled = value;
                    this.NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// データソース全体の予約データ群
        /// </summary>
        public ArrayOfReserveRecord MasterRecords
        {
            get { return this.m_oMasterRecords; }
            set {
                // The comparison is by reference: assigning the same collection instance again
                // raises no MasterRecords notification, while a different instance with equal
                // contents does.
                if (this.m_oMasterRecords != value) {
                    this.m_oMasterRecords = value;
                    this.NotifyPropertyChanged("MasterRecords");
                }
            }
        }

        /// <summary>
        /// 予約データ格納クラス
        /// </summary>
        public ArrayOfReserveRecord ReserveRecords
        {
            get { return this.m_oReserveRecords; }
            set {
                if (this.m_oReserveRecords != value) {
                    // The CollectionChanged handler is detached from the outgoing collection
                    // before the field changes and attached to the incoming one afterwards, so
                    // only the current collection raises ReserveCount notifications; a null
                    // collection on either side is simply skipped.
                    if (this.m_oReserveRecords != null) {
                        this.m_oReserveRecords.CollectionChanged -= ReserveRecords_CollectionChanged;
                    }
                    this.m_oReserveRecords = value;
                    this.NotifyPropertyChanged("ReserveRecords");
                    if (this.m_oReserveRecords != null) {
                        this.m_oReserveRecords.CollectionChanged += ReserveRecords_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// 項目設定クラス
        /// </summary>
        public FieldSettings FieldSettings
        {
            get { return this.m_oFieldSettings; }
            set {
                // The instance set here is the one handed to the external file reader and writer
                // by the import and export commands.
                if (this.m_oFieldSettings != value) {
                    this.m_oFieldSettings = value;
                    this.NotifyPropertyChanged("FieldSettings");
                }
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードインデックス
        /// </summary>
        public int? FocusedRecordIndex
        {
            get { return this.m_nFocusedRecordIndex; }
            set {
                // Only a real change runs the body: the current ML file is switched first, then
                // the focus notifications go out, then the display string is rebuilt.
                if (this.m_nFocusedRecordIndex != value) {
                    this.m_nFocusedRecordIndex = value;
                    // 現在ページデータの切り替えは通常の予約データの切り替えに含まれる
                    if (Manager.File != null) {
                        // FocusedRecord is read after the field was updated, so it resolves the
                        // newly focused row rather than the previous one.
                        var focusedRecord = this.FocusedRecord;
                        string mlFilePath = string.Empty;
                        if (focusedRecord != null) {
                            if (focusedRecord.IsPresetLayoutData) {
                                mlFilePath = focusedRecord.LayoutFilePath;
                            } else if (focusedRecord.IsPresetSortData) {
                                mlFilePath = focusedRecord.SortFilePath;
                            }
                        }
                        Manager.File.ChangeCurrentMLFile(mlFilePath);
                    }
                    // FocusedRecordNumber, FocusedRecord and FocusedRecordStatus are notified as
                    // well because they are computed from the index and have no setters of their
                    // own; other derived getters such as FocusedRecordMLFilePath are not notified
                    // here.
                    this.NotifyPropertyChanged("FocusedRecordIndex");
                    this.NotifyPropertyChanged("FocusedRecordNumber");
                    this.NotifyPropertyChanged("FocusedRecord");
                    this.NotifyPropertyChanged("FocusedRecordStatus");

                    // A missing focus yields "0": index null gives FocusedRecordNumber null, so
                    // iNumber stays 0; index 2 gives number 3 and the string "3".
                    int iNumber = 0;
                    if (this.FocusedRecordNumber != null) {
                        iNumber = this.FocusedRecordNumber ?? 0;
                    }
                    this.FocusedRecordNumberString = iNumber.ToString();
                }
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコード数
        /// </summary>
        public int? FocusedRecordNumber
        {
            get {
                // Converts the zero-based index into a one-based row number, so index 0 gives 1;
                // the number is not checked against the size of ReserveRecords.
                if (this.FocusedRecordIndex == null) {
                    return null;
                }
                return (this.FocusedRecordIndex + 1);
            }
        }

        /// <summary>
        /// Text form of the focused row number, set by the FocusedRecordIndex setter; it is null
        /// until the first focus change and "0" when focus is later cleared.
        /// </summary>
        public string FocusedRecordNumberString
        {
            get { return this.m_sFocusedRecordNumberString; }
            set {
                if (this.m_sFocusedRecordNumberString != value) {
                    this.m_sFocusedRecordNumberString = value;
                    this.NotifyPropertyChanged("FocusedRecordNumberString");
                }
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコード
        /// </summary>
        public ReserveRecord FocusedRecord
        {
            get {
                // Every invalid state returns null instead of throwing: no focus, no collection,
                // or an index outside 0 to Count - 1. With 5 records, index 5 fails the Count - 1
                // < index test and yields null.
                if (this.FocusedRecordIndex == null) {
                    return null;
                } else if (this.ReserveRecords == null) {
                    return null;
                } else if (this.FocusedRecordIndex.Value < 0 || this.ReserveRecords.Count - 1 < this.FocusedRecordIndex.Value) {
                    return null;
                } else {
                    return this.ReserveRecords[this.FocusedRecordIndex.Value];
                }
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのステータス
        /// </summary>
        public EnumReserveRecordStatus? FocusedRecordStatus
        {
            // Nullable so that a missing focus maps to null rather than to a default enum value.
            get {
                if (this.FocusedRecord == null) {
                    return null;
                }
                return this.FocusedRecord.Status;
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのMLファイル名(拡張子なし)
        /// </summary>
        public string FocusedRecordMLFileName
        {
            get {
                // An empty string is returned both when no ML path applies and when
                // Path.GetFileNameWithoutExtension throws on a malformed path; a path ending in
                // report.xml yields report.
                if (string.IsNullOrEmpty(this.FocusedRecordMLFilePath)) {
                    return string.Empty;
                }
                try {
                    return Path.GetFileNameWithoutExtension(this.FocusedRecordMLFilePath);
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのフルパス.
        /// レイアウトデータが設定されていればレイアウトデータ、ソートデータが設定されていればソートデータのパスを返す.
        /// </summary>
        public string FocusedRecordMLFilePath
        {
            get {
                // A layout path takes precedence over a sort path; a record marked as neither
                // yields an empty string, as does no focus at all.
                var focusedRecord = this.FocusedRecord;
                string mlFilePath = string.Empty;
                if (focusedRecord != null) {
                    if (focusedRecord.IsPresetLayoutData) {
                        mlFilePath = focusedRecord.LayoutFilePath;
                    } else if (focusedRecord.IsPresetSortData) {
                        mlFilePath = focusedRecord.SortFilePath;
                    }
                }
                return mlFilePath;
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのレイアウトデータ名
        /// </summary>
        public string FocusedRecordLayoutFileName
        {
            get {
                // This getter and the three that follow return an empty string when nothing is
                // focused; when a record is focused they pass its value through unchanged, which
                // may itself be null or empty.
                if (this.FocusedRecord == null) {
                    return string.Empty;
                }
                return this.FocusedRecord.LayoutFileName;
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのレイアウトデータパス
        /// </summary>
        public string FocusedRecordLayoutFilePath
        {
            get {
                if (this.FocusedRecord == null) {
                    return string.Empty;
                }
                return this.FocusedRecord.LayoutFilePath;
            }
        }
        
        /// <summary>
        /// 予約データ編集中のフォーカスレコードのソートデータ名
        /// </summary>
        public string FocusedRecordSortFileName
        {
            get {
                if (this.FocusedRecord == null) {
                    return string.Empty;
                }
                return this.FocusedRecord.SortFileName;
            }
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのソートデータパス
        /// </summary>
        public string FocusedRecordSortFilePath
        {
            get {
                if (this.FocusedRecord == null) {
                    return string.Empty;
                }
                return this.FocusedRecord.SortFilePath;
            }
        }

        /// <summary>
        /// 予約データ編集中の選択レコードインデックス群
        /// </summary>
        public List<int> SelectedRecordIndexes
        {
            get { return this.m_oSelectedRecordIndexes; }
            set {
                // Replacing the list notifies both SelectedRecordIndexes and SelectedRecords
                // because the latter is rebuilt from it; changing the existing list in place, as
                // SetSelectedRecordIndexesForPageView and EndReserveRecordManipulation do with
                // Clear, raises no notification.
                if (this.m_oSelectedRecordIndexes != value) {
                    this.m_oSelectedRecordIndexes = value;
                    this.NotifyPropertyChanged("SelectedRecordIndexes");
                    this.NotifyPropertyChanged("SelectedRecords");
                }
            }
        }
        /// <summary>
        /// 予約データ編集中のフォーカスレコード(編集開始前のデータ)
        /// </summary>
        public ReserveRecord PreEditFocusedRecord
        {
            // Exposes the snapshot stored by CopyFocusedRecordToRollback; it is null until that
            // method runs.
            get { return m_oPreEditFocusedRecord; }
        }

        /// <summary>
        /// 予約データ編集中の選択レコード群
        /// </summary>
        public List<ReserveRecord> SelectedRecords
        {
            get {
                // A fresh list is built on every read, so callers get a snapshot that does not
                // follow later selection changes. Order follows SelectedRecordIndexes, and each
                // stored index must be valid for ReserveRecords since it is used directly with the
                // indexer.
                var records = new List<ReserveRecord>();

                if (this.SelectedRecordIndexes == null) {
                    return records;
                } else if (this.ReserveRecords == null) {
                    return records;
                }
                foreach (int index in this.SelectedRecordIndexes) {
                    records.Add(this.ReserveRecords[index]);
                }

                return records;
            }
        }

        /// <summary>
        /// 実際に予約されている数（子レイアウトデータを持つ数）
        /// </summary>
        public int ReserveCount
        {
            // Counts only records whose IsStatusAlreadyReserved is true, so New placeholders and
            // new rows being edited are excluded; this is the count that paste and insertion
            // compare with PresetRecordBase.MaxRecordCount.
            get {
                if (this.ReserveRecords == null) {
                    return 0;
                }

                var records = from record in this.ReserveRecords
                              where record.IsStatusAlreadyReserved == true
                              select record;
                if (records == null) {
                    return 0;
                }
                return records.Count();
            }
        }

        /// <summary>
        /// 新規予約データレコードの有無
        /// </summary>
        public bool HasNewRecord
        {
            // True as soon as one record is in any of the three new states: New, NewEditing or
            // NewEditingModified.
            get {
                if (this.ReserveRecords == null) {
                    return false;
                }

                var records = from record in this.ReserveRecords
                              where record.IsStatusNew == true
                                    || record.IsStatusNewEditing == true
                                    || record.IsStatusNewEditingModified == true
                              select record;
                if (records == null) {
                    return false;
                }
                return records.Count() > 0;
            }
        }

        /// <summary>
        /// 予約データ取込中状態を取得または設定する
        /// </summary>
        public bool IsImportingRecordData
        {
            // The setter only stores the flag and raises no notification;
            // EndReserveRecordManipulation reads it to decide whether to call the page view's
            // EndDataUpdate.
            get => m_bIsImportingRecordData;
            set{
                if (m_bIsImportingRecordData != value)
                {
                    m_bIsImportingRecordData = value;
                }
            }
        }

        /// <summary>
        /// Registered as WPF dependency properties so bindings can observe the command instances;
        /// the GetValue and SetValue calls in the wrappers below require the base type to derive
        /// from DependencyObject.
        /// </summary>
        public static DependencyProperty ImportCommandProperty = DependencyProperty.Register("ImportCommand", typeof(RibbonCommand), typeof(PresetDataViewModel));
        public static DependencyProperty ExportCommandProperty = DependencyProperty.Register("ExportCommand", typeof(RibbonCommand), typeof(PresetDataViewModel));
        /// <summary>
        /// インポートコマンド
        /// </summary>
        public RibbonCommand ImportCommand
        {
            get { return GetValue(ImportCommandProperty) as RibbonCommand; }
            set { SetValue(ImportCommandProperty, value); }
        }
        /// <summary>
        /// エクスポートコマンド
        /// </summary>
        public RibbonCommand ExportCommand
        {
            get { return GetValue(ExportCommandProperty) as RibbonCommand; }
            set { SetValue(ExportCommandProperty, value); }
        }
        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PresetDataViewModel() : base()
        {
            //コマンドの作成
            this.ImportCommand = new RibbonCommand(ImportCommandExecute, ImportCommandCanExecute);
            // Both commands join the inherited commands in the base Commands collection; the
            // private CanExecute methods passed here decide when each ribbon button is enabled.
            base.Commands.Add(this.ImportCommand);
            this.ExportCommand = new RibbonCommand(ExportCommandExecute, ExportCommandCanExecute);
            base.Commands.Add(this.ExportCommand);
        }
        #endregion コンストラクタ

        #region 参照メソッド
        /// <summary>
        /// 予約データを元に戻す
        /// </summary>
        public void RollbackFocusedRecord()
        {
            // Does nothing when there is no collection, no focus, or the focused index lies
            // outside the collection.
            if (this.ReserveRecords == null) {
                return;
            } else if (this.FocusedRecordIndex == null) {
                return;
            }

            int index = this.FocusedRecordIndex.Value;
            if (index < 0 || this.ReserveRecords.Count - 1 < index) {
                return;
            }

            // A record that is not yet reserved has no earlier version to restore, so it is
            // removed outright; a reserved record is replaced by the snapshot from
            // CopyFocusedRecordToRollback, which must have been taken for this same row before
            // editing began.
            if (!this.ReserveRecords[index].IsStatusAlreadyReserved) {
                this.ReserveRecords.RemoveAt(index);
            } else {
                this.ReserveRecords[index] = this.m_oPreEditFocusedRecord;
            }
        }

        /// <summary>
        /// 予約データのバックアップを取る
        /// </summary>
        public void CopyFocusedRecordToRollback()
        {
            // Stores a clone rather than the live row, so rollback puts a separate object back
            // into the collection; with no focus the snapshot becomes null.
            this.m_oPreEditFocusedRecord = this.FocusedRecord?.Clone() as ReserveRecord;
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのステータスプロパティの更新通知を行う
        /// </summary>
        public void NotifyFocusedRecordStatusChanged()
        {
            this.NotifyPropertyChanged("FocusedRecordStatus");
        }

        /// <summary>
        /// 予約データの個数プロパティの更新通知を行う
        /// </summary>
        public void NotifyReserveCountChanged()
        {
            this.NotifyPropertyChanged("ReserveCount");
        }

        /// <summary>
        /// 予約データ編集中のフォーカスレコードのレイアウトデータ名プロパティの更新通知を行う
        /// </summary>
        public void NotifyFocusedRecordLayoutFileNameChanged()
        {
            this.NotifyPropertyChanged("FocusedRecordLayoutFileName");
        }

        /// <summary>
        /// ページビュー用に予約データ選択インデックスを設定する
        /// </summary>
        public void SetSelectedRecordIndexesForPageView()
        {
            // Acts only in page view with a focused row: the selection is reduced to exactly that
            // one index, reusing the existing list when there is one. No notification is raised,
            // so bindings to SelectedRecords are not refreshed by this call.
            if (base.DataViewType == EnumDataView.PageView) {
                if (this.m_nFocusedRecordIndex.HasValue) {
                    if (this.m_oSelectedRecordIndexes == null) {
                        this.m_oSelectedRecordIndexes = new List<int>();
                    } else {
                        this.m_oSelectedRecordIndexes.Clear();
                    }
                    this.m_oSelectedRecordIndexes.Add(this.m_nFocusedRecordIndex.Value);
                }
            }
        }
        #endregion 参照メソッド

        #region 非公開メソッド
        /// <summary>
        /// フォーカスコマンドの実行可否を取得する
        /// </summary>
        /// <returns>フォーカスコマンドの実行可否</returns>
        protected override bool SetFocusCommandCanExecute()
        {
            // Focus is allowed only when the application exists and is in the Default status and
            // the preset manager and its View are available.
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.Preset == null) {
                return false;
            }
            if (Manager.Preset.View == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// フォーカスコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void SetFocusCommandExecute(object oParameter)
        {
            // The Execute methods re-check CanExecute themselves because Execute can be called
            // directly without the command framework's check; null is passed since these
            // parameterless checks ignore it.
            if (this.SetFocusCommand.CanExecute(null) == false) {
                return;
            }

            // A view type other than page or list view falls through without any action.
            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    Manager.Preset.DataPageView.SetFocus();
                    break;
                case EnumDataView.ListView:
                    Manager.Preset.DataListView.SetFocus();
                    break;
            }
        }

        /// <summary>
        /// 表示切替コマンドの実行可否を取得する
        /// </summary>
        /// <returns>表示切替コマンドの実行可否</returns>
        protected override bool ChangeViewCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.Preset == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 表示切替コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void ChangeViewCommandExecute(object oParameter)
        {
            if (this.ChangeViewCommand.CanExecute(null) == false) {
                return;
            }

            // Toggles between the two views: PageView becomes ListView and ListView becomes
            // PageView; any other current value throws InvalidOperationException.
            EnumDataView oNextViewType = EnumDataView.PageView;
            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    oNextViewType = EnumDataView.ListView;
                    break;
                case EnumDataView.ListView:
                    oNextViewType = EnumDataView.PageView;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The new type is written through the base property, which the other commands here
            // read to decide which view they act on.
            base.DataViewType = oNextViewType;
        }

        /// <summary>
        /// 編集コマンドの実行可否を取得する
        /// </summary>
        /// <returns>編集コマンドの実行可否</returns>
        protected override bool CallCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.Preset == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 編集コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void CallCommandExecute(object oParameter)
        {
            if (this.CallCommand.CanExecute(null) == false) {
                return;
            }

            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    // Opening the editor is delegated to whichever view is active; an unknown view
                    // type does nothing.
                    Manager.Preset.DataPageView.CallEditor();
                    break;
                case EnumDataView.ListView:
                    Manager.Preset.DataListView.CallEditor();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 確定コマンドの実行可否を取得する
        /// </summary>
        /// <returns>確定コマンドの実行可否</returns>
        protected override bool CommitCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.Preset == null) {
                return false;
            }

            // Commit is enabled only while the focused record is in an editing state; without a
            // focused record there is nothing to commit.
            ReserveRecord oRecord = this.FocusedRecord;
            if (oRecord == null) {
                return false;
            }

            return oRecord.IsStatusEditing;
        }

        /// <summary>
        /// 確定コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void CommitCommandExecute(object oParameter)
        {
            if (this.CommitCommand.CanExecute(null) == false) {
                return;
            }

            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    // The page view's Commit takes a flag, passed as true, while the list view's
                    // Commit takes no argument.
                    Manager.Preset.DataPageView.Commit(true);
                    break;
                case EnumDataView.ListView:
                    Manager.Preset.DataListView.Commit();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 切り取りコマンドの実行可否を取得する
        /// </summary>
        /// <returns>切り取りコマンドの実行可否</returns>
        protected override bool CutCommandCanExecute()
        {
            // Cut shares copy's availability rules, since it is a copy followed by a delete of the
            // same selection.
            return this.IsCopyCommandCanExecute();
        }

        /// <summary>
        /// 切り取りコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void CutCommandExecute(object oParameter)
        {
            try {
                if (this.CutCommand.CanExecute(null) == false) {
                    return;
                }
                // Any open right-click popup is closed before the confirmation prompt appears.
                this.CloseContextMenu();

                // Only an explicit Cancel stops the cut; the editor is then closed before the
                // selection is copied.
                if (MessageBoxBase.ShowQuestionLevelMessage(MessageBoxText.CutPresetDataRowPrompt, System.Windows.MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) {
                    return;
                }
                Manager.Preset.CloseEditor();

                // Rows are deleted only if the clipboard copy succeeded, so a failed copy leaves
                // them in place; CopyReserveRecord has already shown its own warning in that case.
                if (!this.CopyReserveRecord()) {
                    return;
                }
                this.DeleteReserveRecord(this.SelectedRecords);

            } catch (Exception ex) {
                // Any exception from the prompt, editor, copy or delete is logged and shown as a
                // warning instead of escaping the command.
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            }
        }

        /// <summary>
        /// コピーコマンドの実行可否を取得する
        /// </summary>
        /// <returns>コピーコマンドの実行可否</returns>
        protected override bool CopyCommandCanExecute()
        {
            return this.IsCopyCommandCanExecute();
        }

        /// <summary>
        /// コピーコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void CopyCommandExecute(object oParameter)
        {
            try
            {
                if (this.CopyCommand.CanExecute(null) == false)
                {
                    return;
                }
                this.CloseContextMenu();

                Manager.Preset.CloseEditor();

                // The result of CopyReserveRecord is not needed here because no later step depends
                // on it.
                this.CopyReserveRecord();

            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            }
        }

        /// <summary>
        /// 貼り付けコマンドの実行可否を取得する
        /// </summary>
        /// <returns>貼り付けコマンドの実行可否</returns>
        protected override bool PasteCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }

            // Paste requires list view, fewer reserved records than the maximum, exactly one
            // selected row that is also the focused row, and clipboard content in the
            // List<ReserveRecord> format.
            if (base.DataViewType != EnumDataView.ListView) {
                return false;
            }

            // This is only a first gate: pasting several records can still exceed the limit, which
            // InsertReserveRecords rejects with its own message.
            if (this.ReserveCount >= PresetRecordBase.MaxRecordCount) {
                return false;
            }

            if (this.SelectedRecordIndexes == null || this.FocusedRecordIndex == null) {
                return false;
            }
            if (this.SelectedRecordIndexes.Count != 1 || this.FocusedRecordIndex.Value != this.SelectedRecordIndexes[0]) {
                return false;
            }
            if (CanChangeObjectToRowValues(Clipboard.GetDataObject()) == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 貼り付けコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void PasteCommandExecute(object oParameter)
        {
            if (this.PasteCommand.CanExecute(null) == false) {
                return;
            }
            this.CloseContextMenu();

            // Any edit in progress is committed first; a result other than OK ends the paste
            // before the clipboard is read.
            if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK) {
                return;
            }

            List<ReserveRecord> pasteReservers = null;
            int iPasteCount = 0;
            int iInvalidCount = 0;

            try {
                // The as cast gives null for content of another type; clipboard access errors are
                // caught, logged and reported, ending the paste.
                pasteReservers = Clipboard.GetDataObject().GetData(typeof(List<ReserveRecord>)) as List<ReserveRecord>;
            } catch (Exception ex) {
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetGetPresetDataFromClipboardError(ex.Message));
                return;
            }
            // A false result means the count limit would have been exceeded and the user has
            // already been warned.
            if (this.InsertReserveRecords(pasteReservers, out iPasteCount, out iInvalidCount) == false) {
                return;
            }
            // Records with IsDataCalled false are skipped by InsertReserveRecords and reported
            // here with a single warning, even when other records were pasted.
            if (iInvalidCount > 0) {
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.NotCalledReservationRecord);
            }
        }

        /// <summary>
        /// 削除コマンドの実行可否を取得する
        /// </summary>
        /// <returns>削除コマンドの実行可否</returns>
        protected override bool DeleteCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }

            // Page view needs a focused record that is not the New placeholder; list view needs a
            // selection other than a lone New row. A multi-row selection that includes the New row
            // is allowed, since DeleteReserveRecord skips New records.
            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    if (Manager.Preset.DataPageView == null) {
                        return false;
                    }

                    if (this.FocusedRecord != null) {
                        if (this.FocusedRecord.IsStatusNew) {
                            return false;
                        }
                    } else {
                        return false;
                    }
                    break;

                case EnumDataView.ListView:

                    if (Manager.Preset.DataListView == null) {
                        return false;
                    }

                    if (this.SelectedRecords == null || this.SelectedRecords.Count == 0) {
                        return false;
                    }
                    if (this.SelectedRecords.Count == 1 && this.SelectedRecords[0].IsStatusNew) {
                        return false;
                    }
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 削除コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void DeleteCommandExecute(object oParameter)
        {
            if (this.DeleteCommand.CanExecute(null) == false) {
                return;
            }
            this.CloseContextMenu();

            // 削除確認メッセージの表示
            string sMessage = string.Empty; 
            // The prompt differs by view, one text for deleting a page and another for deleting
            // rows; for any other view type the message stays empty but the prompt is still shown.
            switch (base.DataViewType) {
                case EnumDataView.PageView:
                    sMessage = MessageBoxText.DeletePresetDataPagePrompt;
                    break;
                case EnumDataView.ListView:
                    sMessage = MessageBoxText.DeletePresetDataRowPrompt;
                    break;
                default:
                    break;
            }
            // Anything other than OK, including closing the dialog, cancels the delete.
            if (MessageBoxBase.ShowQuestionLevelMessage(sMessage, MessageBoxButton.OKCancel) != MessageBoxResult.OK) {
                return;
            }
            // The editor is closed before rows are removed, and deletion then acts on
            // SelectedRecords in both views.
            Manager.Preset.CloseEditor();

            // 削除処理を実行
            this.DeleteReserveRecord(this.SelectedRecords);
        }

        /// <summary>
        /// 全選択コマンドの実行可否を取得する
        /// </summary>
        /// <returns>全選択コマンドの実行可否</returns>
        protected override bool SelectAllCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (base.DataViewType != EnumDataView.ListView) {
                return false;
            }
            if (Manager.Preset.DataListView == null) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }
            // Select all is blocked while the focused record is being edited, in addition to the
            // list-view and open-file requirements.
            if (this.FocusedRecord != null && this.FocusedRecord.IsStatusEditing) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 全選択コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void SelectAllCommandExecute(object oParameter)
        {
            if (this.SelectAllCommand.CanExecute(null) == false) {
                return;
            }
            this.CloseContextMenu();

            // Selects every row through the list view's grid; this method itself does not write
            // SelectedRecordIndexes.
            Manager.Preset.DataListView.grdView.SelectAll();
        }

        /// <summary>
        /// 先頭ページへコマンドの実行可否を取得する
        /// </summary>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool TopPageCommandCanExecute()
        {
            // The five navigation commands each delegate availability and execution to PageCommand
            // with a fixed EnumMovePageTarget, so all paging rules live in PageCommandCanExecute.
            return this.PageCommand.CanExecute(EnumMovePageTarget.Top);
        }

        /// <summary>
        /// 先頭ページへコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void TopPageCommandExecute(object oParameter)
        {
            // Passing null is fine because TopPageCommandCanExecute ignores its argument and asks
            // PageCommand with Top.
            if (this.TopPageCommand.CanExecute(null) == false) {
                return;
            }

            this.PageCommand.Execute(EnumMovePageTarget.Top);
        }

        /// <summary>
        /// 前ページへコマンドの実行可否を取得する
        /// </summary>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool PrevPageCommandCanExecute()
        {
            return this.PageCommand.CanExecute(EnumMovePageTarget.Previous);
        }

        /// <summary>
        /// 前ページへコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void PrevPageCommandExecute(object oParameter)
        {
            if (this.PrevPageCommand.CanExecute(null) == false) {
                return;
            }

            this.PageCommand.Execute(EnumMovePageTarget.Previous);
        }

        /// <summary>
        /// 次ページへコマンドの実行可否を取得する
        /// </summary>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool NextPageCommandCanExecute()
        {
            return this.PageCommand.CanExecute(EnumMovePageTarget.Next);
        }

        /// <summary>
        /// 次ページへコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void NextPageCommandExecute(object oParameter)
        {
            if (this.NextPageCommand.CanExecute(null) == false) {
                return;
            }

            this.PageCommand.Execute(EnumMovePageTarget.Next);
        }

        /// <summary>
        /// 最終ページへコマンドの実行可否を取得する
        /// </summary>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool LastPageCommandCanExecute()
        {
            return this.PageCommand.CanExecute(EnumMovePageTarget.Last);
        }

        /// <summary>
        /// 最終ページへコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void LastPageCommandExecute(object oParameter)
        {
            if (this.LastPageCommand.CanExecute(null) == false) {
                return;
            }

            this.PageCommand.Execute(EnumMovePageTarget.Last);
        }

        /// <summary>
        /// 新規ページへコマンドの実行可否を取得する
        /// </summary>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool NewPageCommandCanExecute()
        {
            return this.PageCommand.CanExecute(EnumMovePageTarget.New);
        }

        /// <summary>
        /// 新規ページへコマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        protected override void NewPageCommandExecute(object oParameter)
        {
            if (this.NewPageCommand.CanExecute(null) == false) {
                return;
            }

            this.PageCommand.Execute(EnumMovePageTarget.New);
        }

        /// <summary>
        /// ページコマンドの実行可否を取得する
        /// </summary>
        /// <param name="Parameter">パラメータ</param>
        /// <returns>ページコマンドの実行可否</returns>
        protected override bool PageCommandCanExecute(object Parameter)
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.Preset == null) {
                return false;
            }
            if (base.DataViewType != EnumDataView.PageView) {
                return false;
            }
            if (Manager.Preset.DataPageView == null) {
                return false;
            }
            // The parameter may be an EnumMovePageTarget or anything whose text parses as an
            // integer page index; the string "3" is checked as CanMovePage(3), while "abc" or null
            // disables the command.
            if (Parameter == null) {
                return false;
            }
            if (Parameter is EnumMovePageTarget) {
                return Manager.Preset.DataPageView.CanMovePage((EnumMovePageTarget)Parameter);
            } else {
                int pageIndex = 0;
                if (int.TryParse(Parameter.ToString(), out pageIndex)) {
                    return Manager.Preset.DataPageView.CanMovePage(pageIndex);
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// ページコマンドの処理を行う
        /// </summary>
        /// <param name="Parameter">パラメータ</param>
        protected override void PageCommandExecute(object Parameter)
        {
            if (this.PageCommand.CanExecute(Parameter) == false) {
                return;
            }

            if (Parameter == null) {
                return;
            }
            // Dispatches the same way as PageCommandCanExecute, calling MovePage with either the
            // enum target or the parsed page index.
            if (Parameter is EnumMovePageTarget) {
                Manager.Preset.DataPageView.MovePage((EnumMovePageTarget)Parameter);
            } else {
                int pageIndex = 0;
                if (int.TryParse(Parameter.ToString(), out pageIndex)) {
                    Manager.Preset.DataPageView.MovePage(pageIndex);
                }
            }
        }

        /// <summary>
        /// 取込コマンドの実行可否を取得する
        /// </summary>
        /// <returns>取込コマンドの実行可否</returns>
        private bool ImportCommandCanExecute()
        {
            // Import and export are available whenever the application is in the Default status
            // and a file is open.
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取込コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        private void ImportCommandExecute(object oParameter)
        {
            // Any row being edited is committed first; a result other than OK cancels the import
            // before the dialog opens.
            if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK) {
                return;
            }

            string sFilePath = string.Empty;
            try {
                // Cancelling the dialog returns before the importing flag is set; the finally
                // block still runs, clearing the flag and refreshing command availability.
                var oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);

                oDialog.Title = TELRIVIA.MLV5.MLPresetPrint.Input.StringResource.FileDialog.ImportExternalFileTitle;
                oDialog.Filter = TELRIVIA.MLV5.MLPresetPrint.Input.StringResource.FileDialog.ExternalFileFilter;
                this.SetCustomFileDialogSettings(oDialog);

                if (oDialog.ShowDialog(System.Windows.Application.Current.MainWindow) != EnumResult.OK) {
                    return;
                }

                // Set only once the user has confirmed a file, and cleared by the finally block on
                // every exit path.
                this.IsImportingRecordData = true;

                // The encoding chosen in the dialog is written into the in-memory options before
                // the reader is created, so the file is read with it; the options are saved to
                // disk only after a successful import.
                bool bIsUpdateEncodeType = (Manager.App.OptionData.ExternalFileSettings.EncodingType != oDialog.EncodeType);
                if (bIsUpdateEncodeType) {
                    Manager.App.OptionData.ExternalFileSettings.EncodingType = oDialog.EncodeType;
                }
                sFilePath = oDialog.FileName;

                var oFileReaderWriter = new ExternalVariableFileReaderWriter(sFilePath, Manager.App.OptionData.ExternalFileSettings);
                oFileReaderWriter.Initialize();

                List<ReserveRecord> importReservers;
                // Read fills importReservers from the file, mapping columns through the current
                // field settings.
                oFileReaderWriter.Read(sFilePath, this.m_oFieldSettings, out importReservers);

                //ダイアログで選択されたファイルパスに付与されている予約データをインポート対象の予約レコードに付与する
                List<ReserveRecord> l_registerReserveRecordList = Manager.File.MasterRecords.ToList();
                // Each imported record is compared with every master record by both CallKey and
                // SearchKey; on a match it is replaced by a clone of the master record with Status
                // set to Reserved. The inner loop does not stop at the first hit, so when several
                // master records match, the last one wins.
                for (int i = 0; i < importReservers.Count; i++)
                {
                    //1件インポートするたびに全件データ予約対象と比較する。外部ファイルインポートが現実的な元数の中で行われることを想定
                    //比較のたびにデータディープコピー作るので少し非効率だと思われるため注意が必要。
                    //LayoutFilePathではなく呼出キーと検索キーで比較する
                    string l_callKey = importReservers[i].CallKey;
                    string l_searchKey = importReservers[i].SearchKey;
                    for (int j = 0; j < l_registerReserveRecordList.Count; j++)
                    {
                        string l_registerCallKey = l_registerReserveRecordList[j].CallKey;
                        string l_registerSearchKey = l_registerReserveRecordList[j].SearchKey;
                        if (l_callKey.Equals(l_registerCallKey) &&
                            l_searchKey.Equals(l_registerSearchKey))
                        {
                            importReservers[i] = (ReserveRecord)l_registerReserveRecordList[j].Clone();
                            importReservers[i].Status = EnumReserveRecordStatus.Reserved;
                        }
                    }
                }

                int iAddCount;
                int iNotCount;
                // AddNewReserveRecords replaces the whole collection with the imported records;
                // false means the file held more records than the maximum and the user was already
                // warned, so no completion message appears.
                if (this.AddNewReserveRecords(importReservers, out iAddCount, out iNotCount) == false) {
                    return;
                }
                // The completion message reports only the added count.
                MessageBoxBase.ShowInformationLevelMessage(MessageBoxText.GetImportPresetdataCompleted(iAddCount));

                if (bIsUpdateEncodeType) {
                    Manager.App.SaveOptionData(null);
                }

            } catch (Exception ex) {
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetImportPresetDataFailed(ex.Message));
            } finally {
                // Runs after success, failure and the early returns above, then re-evaluates every
                // command's availability.
                this.IsImportingRecordData = false;
                this.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// ファイルダイアログカスタム設定
        /// </summary>
        /// <param name="oFileDialog">ファイルダイアログ</param>
        private void SetCustomFileDialogSettings(CustomFileDialogBase oFileDialog)
        {
            // Turns on the dialog's encoding selector and preselects the encoding stored in the
            // options; both file-format branches set the .csv extension and the first filter.
            oFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
            oFileDialog.EncodeType = Manager.App.OptionData.ExternalFileSettings.EncodingType;

            //ファイル形式により拡張子を変更
            if (Manager.App.OptionData.ExternalFileSettings.FileFormat == EnumVariableFileFormat.Csv) {
                oFileDialog.DefaultExtension = ".csv";
                oFileDialog.FilterIndex = 1;
            } else {
                oFileDialog.DefaultExtension = ".csv";
                oFileDialog.FilterIndex = 1;
            }
        }
        
        /// <summary>
        /// 出力コマンドの実行可否を取得する
        /// </summary>
        /// <returns>出力コマンドの実行可否</returns>
        private bool ExportCommandCanExecute()
        {
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 出力コマンドの処理を行う
        /// </summary>
        /// <param name="oParameter">パラメータ</param>
        private void ExportCommandExecute(object oParameter)
        {
            if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK) {
                return;
            }

            string sFilePath = string.Empty;
            try {
                // Mirrors the import dialog setup, using a save dialog and the save title.
                var oDialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveInputData);

                oDialog.Title = TELRIVIA.MLV5.MLPresetPrint.Input.StringResource.FileDialog.SaveExternalFileTitle;
                oDialog.Filter = TELRIVIA.MLV5.MLPresetPrint.Input.StringResource.FileDialog.ExternalFileFilter;
                this.SetCustomFileDialogSettings(oDialog);

                // Cancelling returns from inside the try, which also skips the
                // AllCommandCanExecute call at the end of the method.
                if (oDialog.ShowDialog(System.Windows.Application.Current.MainWindow) != EnumResult.OK) {
                    return;
                }

                // As with import, a changed encoding is applied to the in-memory options before
                // the writer is built and persisted only after Write completes without an
                // exception.
                bool bIsUpdateEncodeType = (Manager.App.OptionData.ExternalFileSettings.EncodingType != oDialog.EncodeType);
                if (bIsUpdateEncodeType) {
                    Manager.App.OptionData.ExternalFileSettings.EncodingType = oDialog.EncodeType;
                }
                sFilePath = oDialog.FileName;

                var oFileReaderWriter = new ExternalVariableFileReaderWriter(sFilePath, Manager.App.OptionData.ExternalFileSettings);
                oFileReaderWriter.Initialize();
                // The whole ReserveRecords collection is handed to Write together with the field
                // settings.
                oFileReaderWriter.Write(this.ReserveRecords, sFilePath, this.m_oFieldSettings);

                if (bIsUpdateEncodeType) {
                    Manager.App.SaveOptionData(null);
                }

            } catch (Exception ex) {
                Manager.App.OutputExceptionLog(ex);
                // Errors are logged and the raw exception message is shown, without the wrapping
                // text import uses.
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            }

            this.AllCommandCanExecute();
        }

        /// <summary>
        /// 右クリックによるメニュー表示を閉じる
        /// </summary>
        protected override void CloseContextMenu()
        {
            // Either the list view or its bar manager may be absent, in which case there is no
            // popup to close.
            if (Manager.Preset.DataListView == null) {
                return;
            }
            if (Manager.Preset.DataListView.barManager == null) {
                return;
            }
            Manager.Preset.DataListView.barManager.CloseAllPopups();
        }

        /// <summary>
        /// 予約データを削除する
        /// </summary>
        /// <param name="DeleteRecords">削除するレコード</param>
        /// <param name="bSkipManipulation">編集の開始・終了処理を省略するか</param>
        public void DeleteReserveRecord(List<ReserveRecord> DeleteRecords, bool bSkipManipulation = false)
        {
            // The focus target is chosen before anything is removed, because it is found by
            // scanning forward from the focused index, which only means something in the
            // unmodified collection.
            ReserveRecord oFocusedRecordAfter = this.GetFocusedRecordAfterListDelete(DeleteRecords);
            try {
                // Callers that have already begun a manipulation pass true, as
                // AddNewReserveRecords does, so view updates are not begun and ended twice.
                if (!bSkipManipulation)
                {
                    this.BeginReserveRecordManipulation();
                }

                foreach (ReserveRecord oSelectedRecord in DeleteRecords) {
                    // New placeholder records are never removed by this loop, so a selected
                    // placeholder survives the delete.
                    if (oSelectedRecord.IsStatusNew == false) {
                        this.m_oReserveRecords.Remove(oSelectedRecord);
                    }
                }

                //レコード数が最大数未満か
                bool blIsEnableNewDate = this.m_oReserveRecords.Count < PresetRecordBase.MaxRecordCount;
                //新規データが1件もないか（1件もない場合は新ページ用の新規データを足す）
                bool blIsDataCountZero = this.m_oReserveRecords.Where(oRecord => oRecord.IsStatusNew).Count() < 1;
                // A New placeholder is appended only if none remains and the count is below
                // PresetRecordBase.MaxRecordCount; a list at the maximum with no New row that
                // loses one record drops to maximum minus one and gets a New row back.
                if (blIsEnableNewDate && blIsDataCountZero) {
                    var oDefaultRecord = new ReserveRecord() {
                        Status = EnumReserveRecordStatus.New
                    };
                    this.m_oReserveRecords.Add(oDefaultRecord);
                }

            } catch (Exception ex) {
                // An exception during removal is logged and shown, and the finally block still
                // ends the manipulation so the views and the event subscription are restored.
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            } finally {
                if (!bSkipManipulation)
                {
                    this.EndReserveRecordManipulation(oFocusedRecordAfter);
                }
            }
        }

        /// <summary>
        /// 予約データ編集開始
        /// </summary>
        private void BeginReserveRecordManipulation()
        {
            // Suspends updates in whichever view is active and detaches the count handler so a
            // bulk change does not raise ReserveCount once per item; every call must be followed
            // by EndReserveRecordManipulation, which reattaches it.
            if (base.DataViewType == EnumDataView.PageView) {
                Manager.Preset.DataPageView.BeginDataUpdate();
            } else if (base.DataViewType == EnumDataView.ListView) {
                Manager.Preset.DataListView.grdCtrl.BeginDataUpdate();
            }
            this.m_oReserveRecords.CollectionChanged -= ReserveRecords_CollectionChanged;
        }

        /// <summary>
        /// 予約データ編集終了
        /// </summary>
        /// <param name="oFocusedRecordAfter">フォーカスを設定したいレコード</param>
        private void EndReserveRecordManipulation(ReserveRecord oFocusedRecordAfter)
        {
            // If the requested record is null or no longer in the collection, focus falls back to
            // the last record: with 4 records and a null target, index 3 is used. The collection
            // must not be empty at this point.
            int index = this.m_oReserveRecords.IndexOf(oFocusedRecordAfter);
            if (index < 0) {
                index = this.m_oReserveRecords.Count - 1;
                oFocusedRecordAfter = this.m_oReserveRecords[index];
            }

            // Selection is cleared in place, so SelectedRecordIndexes must be non-null; the
            // FocusedRecordIndex setter then switches the ML file and raises the focus
            // notifications, and the selection is replaced by a new list holding only the focused
            // index, which notifies SelectedRecords.
            this.SelectedRecordIndexes.Clear();
            this.FocusedRecordIndex = index;
            // The ML file is switched explicitly too, because the FocusedRecordIndex setter does
            // nothing when the index value is unchanged even though a different record may now sit
            // at that index.
            Manager.File.ChangeCurrentMLFile(Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);
            this.SelectedRecordIndexes = new List<int>() { index };

            // Reattaches the handler detached in BeginReserveRecordManipulation, before the views
            // refresh.
            this.m_oReserveRecords.CollectionChanged += ReserveRecords_CollectionChanged;

            // Page view rebinds its data source and refreshes the editor, holding back
            // EndDataUpdate while IsImportingRecordData is true; list view ends its grid update,
            // clears the grid selection and moves grid focus to the target record.
            if (base.DataViewType == EnumDataView.PageView) {
                Manager.Preset.DataPageView.SetDataSource();
                Manager.Preset.DataPageView.RefreshEditor(false);
                if (!this.IsImportingRecordData)
                {
                    Manager.Preset.DataPageView.EndDataUpdate();
                }
            } else if (base.DataViewType == EnumDataView.ListView) {
                Manager.Preset.DataListView.grdCtrl.EndDataUpdate();
                Manager.Preset.DataListView.grdView.ClearSelection();
                Manager.Preset.DataListView.grdView.SetGridFocus(oFocusedRecordAfter);
            }

            // One ReserveCount notification stands in for the per-item ones suppressed during the
            // manipulation, after which command availability and the preview page are refreshed.
            this.NotifyReserveCountChanged();
            this.AllCommandCanExecute();
            Manager.Preview.OnMovePresetPage();
        }

        /// <summary>
        /// 削除を行った後にフォーカスしておく予約データを取得する
        /// </summary>
        /// <param name="DeleteRecords">削除するレコード</param>
        /// <returns>フォーカスしておく予約データ</returns>
        private ReserveRecord GetFocusedRecordAfterListDelete(List<ReserveRecord> DeleteRecords)
        {
            // Scans forward from the focused index for the first record not being deleted: records
            // A B C D with focus on B at index 1 and B and C deleted returns D. If nothing is
            // focused or every record from the focus onward is deleted, null is returned and
            // EndReserveRecordManipulation falls back to the last record.
            if (!this.FocusedRecordIndex.HasValue) {
                return null;
            }
            for (int index = this.FocusedRecordIndex.Value; index < this.m_oReserveRecords.Count(); index++) {
                ReserveRecord oReserveRecord = this.m_oReserveRecords[index];
                if (DeleteRecords.Contains(oReserveRecord) == false) {
                    return oReserveRecord;
                }
            }
            return null;
        }

        /// <summary>
        /// オブジェクト値を行の値に変更できるか調べる
        /// </summary>
        /// <param name="oVaues">オブジェクト値</param>
        /// <returns>
        /// true:行の値に変更できる
        /// false:行の値に変更できない
        /// </returns>
        private bool CanChangeObjectToRowValues(IDataObject oVaues)
        {
            // Accepts only clipboard data that carries the List<ReserveRecord> format written by
            // GetRowDataObject; null or any other content disables paste.
            if (oVaues == null) {
                return false;
            }

            if (oVaues.GetDataPresent(typeof(List<ReserveRecord>)) == true) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// コピーコマンドの実行可否を取得する
        /// </summary>
        /// <returns>コピーコマンドの実行可否</returns>
        private bool IsCopyCommandCanExecute()
        {
            // Shared by cut and copy: list view only, an open file, at least one selected row, and
            // not a selection made of the New placeholder alone.
            if (Manager.App == null) {
                return false;
            }
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default) {
                return false;
            }
            if (Manager.File.IsOpened == false) {
                return false;
            }
            if (base.DataViewType != EnumDataView.ListView) {
                return false;
            }

            if (this.SelectedRecords == null || this.SelectedRecords.Count == 0) {
                return false;
            }
            if (this.SelectedRecords.Count == 1 && this.SelectedRecords[0].IsStatusNew) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 選択した行のデータをクリップボードにコピーする
        /// </summary>
        private bool CopyReserveRecord()
        {
            try {
                // Passing false means the data is not kept on the clipboard after the application
                // exits. Failures are reported and not rethrown; the result tells whether the copy
                // succeeded.
                Clipboard.SetDataObject(this.GetRowDataObject(), false);
                return true;
            } catch (Exception ex) {
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetSetPresetDataToClipboardError(ex.Message));
                return false;
            }
        }

        /// <summary>
        /// 予約データ群の格納オブジェクトを取得する
        /// </summary>
        /// <returns>予約データ群の格納オブジェクト</returns>
        private DataObject GetRowDataObject()
        {
            // Only non-New selected records are copied, each as a clone with Status forced to
            // Reserved, so the rows in the grid keep their own status; a selection holding only
            // New rows yields an empty list.
            DataObject oDataObject = new DataObject();

            List<ReserveRecord> CopyRecords = new List<ReserveRecord>();
            foreach (ReserveRecord oRecord in this.SelectedRecords) {
                if (oRecord.IsStatusNew == false) {
                    ReserveRecord oClone = oRecord.Clone() as ReserveRecord;
                    oClone.Status = EnumReserveRecordStatus.Reserved;
                    CopyRecords.Add(oClone);
                }
            }

            // SetData with a single object registers it under a format named after its runtime
            // type, which is what GetDataPresent(typeof(List<ReserveRecord>)) and GetData in paste
            // look for.
            oDataObject.SetData(CopyRecords);

            return oDataObject;
        }

        /// <summary>
        /// 予約データを追加する
        /// </summary>
        /// <param name="AddList">追加する予約データ群</param>
        /// <param name="AddCount">追加した予約データの件数</param>
        /// <param name="InvalidDataCount">無効な予約データ件数(レイアウトデータが設定されていない)</param>
        /// <returns>
        /// true:成功
        /// false:失敗
        /// </returns>
        private bool InsertReserveRecords(List<ReserveRecord> AddList, out int AddCount, out int InvalidDataCount)
        {
            AddCount = 0;
            InvalidDataCount = 0;

            // The check counts reserved records plus every record offered, including ones later
            // skipped as invalid: if the maximum were 10, 8 reserved records and 3 to paste give
            // 11 and the whole paste is rejected with a warning.
            if (this.ReserveCount + AddList.Count > PresetRecordBase.MaxRecordCount) {
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetOutOfRangeReservationDataCount(PresetRecordBase.MaxRecordCount));
                return false;
            }

            // The insertion point and whether a New placeholder had focus are captured before any
            // change; FocusedRecord must be non-null here, which paste's CanExecute backs by
            // requiring a focused index that is also the selected row.
            int iIndertIndex = this.GetReserveRecordIndertIndex();
            bool bIsBeforeFocusNewRecord = this.FocusedRecord.IsStatusNew;
            try {
                this.BeginReserveRecordManipulation();

                foreach (ReserveRecord addRecord in AddList) {
                    // Records with IsDataCalled false are counted as invalid and skipped; records
                    // still in an editing status are committed before they enter the collection.
                    if (addRecord.IsDataCalled == false) {
                        InvalidDataCount++;
                        continue;
                    }
                    if (addRecord.IsStatusEditing) {
                        addRecord.CommitStatus();
                    }

                    // Below the limit records are inserted one after another from the insertion
                    // index, so index 3 places them at 3, 4 and 5. At the limit the first New
                    // placeholder is overwritten by the next record and the loop stops; with no
                    // placeholder the loop stops without adding it.
                    if (this.m_oReserveRecords.Count < PresetRecordBase.MaxRecordCount) {
                        this.m_oReserveRecords.Insert(iIndertIndex + AddCount, addRecord);
                        AddCount++;
                    } else {
                        ReserveRecord oDefalutRecord = this.m_oReserveRecords.Where(oReserveRecord => oReserveRecord.IsStatusNew).FirstOrDefault();
                        int index = this.m_oReserveRecords.IndexOf(oDefalutRecord);
                        if (index < 0) {
                            break;
                        }
                        this.m_oReserveRecords[index] = addRecord;
                        AddCount++;
                        break;
                    }
                }
            } finally {
                // Computing the focus target inside finally means EndReserveRecordManipulation
                // runs even if an insertion throws.
                ReserveRecord oFocusedRecordAfter = this.GetReserveRecordAfterFocus(iIndertIndex, bIsBeforeFocusNewRecord, AddCount);
                this.EndReserveRecordManipulation(oFocusedRecordAfter);
            }

            return true;
        }

        /// <summary>
        /// 予約データを新規に追加する
        /// </summary>
        /// <param name="AddList">新規に追加する予約データ群</param>
        /// <param name="AddCount">新規に追加した予約データの件数</param>
        /// <param name="InvalidDataCount">無効な予約データ件数(レイアウトデータが設定されていない)</param>
        /// <returns>
        /// true:成功
        /// false:失敗
        /// </returns>
        private bool AddNewReserveRecords(List<ReserveRecord> AddList, out int AddCount, out int InvalidDataCount)
        {
            AddCount = 0;
            InvalidDataCount = 0;
            var oAddRecords = new ArrayOfReserveRecord();

            // Only the incoming count is compared with the maximum, because every existing
            // reserved record is removed before the import is inserted.
            if (AddList.Count > PresetRecordBase.MaxRecordCount) {
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetOutOfRangeReservationDataCount(PresetRecordBase.MaxRecordCount));
                return false;
            }

            int iIndertIndex = 0;
            try {
                this.BeginReserveRecordManipulation();

                //初めに予約データをすべて消去
                List<ReserveRecord> importPreSetRecord = new List<ReserveRecord>();
                // Existing records are copied into a separate list first, so DeleteReserveRecord
                // can remove them from ReserveRecords without changing the collection being
                // enumerated.
                int i = 0;
                foreach (ReserveRecord addRecord in this.ReserveRecords)
                {
                    importPreSetRecord.Add(this.ReserveRecords[i]);
                    i++;
                }
                // Passing true skips the delete's own begin and end steps, since this method has
                // already begun them; New placeholders survive, and one is added if none existed
                // and the count allows it.
                this.DeleteReserveRecord(importPreSetRecord,true);

                //外部から取得した予約データをもとに予約データを再作成
                foreach (ReserveRecord addRecord in AddList) {
                    // Same per-record rules as InsertReserveRecords, but insertion starts at index
                    // 0, so imported records land ahead of the remaining New placeholder in file
                    // order.
                    if (addRecord.IsDataCalled == false) {
                        InvalidDataCount++;
                        continue;
                    }
                    if (addRecord.IsStatusEditing) {
                        addRecord.CommitStatus();
                    }

                    if (this.m_oReserveRecords.Count < PresetRecordBase.MaxRecordCount) {
                        this.m_oReserveRecords.Insert(iIndertIndex + AddCount, addRecord);
                        oAddRecords.Add(addRecord);
                        AddCount++;
                    } else {
                        ReserveRecord oDefalutRecord = this.m_oReserveRecords.Where(oReserveRecord => oReserveRecord.IsStatusNew).FirstOrDefault();
                        int index = this.m_oReserveRecords.IndexOf(oDefalutRecord);
                        if (index < 0) {
                            break;
                        }
                        this.m_oReserveRecords[index] = addRecord;
                        oAddRecords.Add(addRecord);
                        AddCount++;
                        break;
                    }
                }
            } finally {
                //追加した予約データ群の1件目にフォーカスする
                //(iIndertIndex + AddCount - 1) とするとPageView画面を開いた状態で
                //複数件の予約データを取り込むとページ番号の切り替えでエラーが発生するため
                ReserveRecord oFocusedRecordAfter = this.m_oReserveRecords[iIndertIndex];
                this.EndReserveRecordManipulation(oFocusedRecordAfter);
            }

            return true;
        }

        /// <summary>
        /// 挿入先のインデックスを取得する
        /// </summary>
        /// <returns>挿入先のインデックス</returns>
        private int GetReserveRecordIndertIndex()
        {
            // A focused New placeholder makes records go in at its position, pushing it down; a
            // focused ordinary record makes them go right after it, so focus at index 2 gives 2 or
            // 3 respectively. Both FocusedRecord and FocusedRecordIndex must be set.
            if (this.FocusedRecord.IsStatusNew) {
                return this.FocusedRecordIndex.Value;
            } else {
                return this.FocusedRecordIndex.Value + 1;
            }
        }

        /// <summary>
        /// 編集開始前のフォーカスの位置から判断してフォーカスするべき位置を取得する
        /// </summary>
        /// <param name="StartIndex">フォーカス開始位置</param>
        /// <param name="IsBeforeFocusNewRecord">編集開始前にフォーカスしていたレコードが新規か</param>
        /// <param name="AddCount">追加したレコード数</param>
        /// <returns>フォーカスレコード</returns>
        private ReserveRecord GetReserveRecordAfterFocus(int StartIndex, bool IsBeforeFocusNewRecord, int AddCount)
        {
            // The test uses the collection after insertion; when a New placeholder had focus and
            // it passes, focus returns to the first New record. Otherwise focus goes to the last
            // inserted record: start 3 with 2 added gives index 4, and with nothing added it gives
            // start minus 1, the row that was focused when inserting after it.
            bool bIsResetNewRecord = this.m_oReserveRecords.Count + AddCount - 1 < PresetRecordBase.MaxRecordCount;
            if (IsBeforeFocusNewRecord && bIsResetNewRecord) {
                return this.m_oReserveRecords.Where(oRecord => oRecord.IsStatusNew).FirstOrDefault();
            } else {
                return this.m_oReserveRecords[StartIndex + AddCount - 1];
            }
        }

        private void ReserveRecords_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Raised for every add, remove, replace or reset while subscribed; during
            // manipulations the handler is detached and EndReserveRecordManipulation raises the
            // same notification once.
            this.NotifyPropertyChanged("ReserveCount");
        }

        #endregion 非公開メソッド
    }
}
