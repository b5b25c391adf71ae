/*
 * Backs the preset-data editor of a maintenance window, which shows one record at a time in a page
 * view or many rows in a list view, and exposes the commands for both views. It holds the shared
 * state those commands work on: the preset record collection, the zero-based focused index, the
 * selected indexes and a rollback snapshot of the focused record. Most command pairs first check
 * the application state through the static Manager, then act on Manager.Preset's page or list
 * view, Manager.File and the clipboard. Import, paste and delete change many records at once, so
 * they wrap the change in BeginPresetRecordManipulation and EndPresetRecordManipulation, which
 * suspend grid updates and the collection-change handler and then restore focus, selection and
 * command states. Import can also start a background input check that reports progress in a
 * dialog.
 */
#region Using Directives

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetMaintenance.Input;
using TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.Dialog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

#endregion

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;
    using EnumApplicationStatus = TELRIVIA.MLV5.MLPresetMaintenance.App.EnumApplicationStatus;
    using EnumOperationMode = TELRIVIA.MLV5.MLPresetMaintenance.App.EnumOperationMode;

	/// <summary>
	/// View model for the preset-data screen, adding ribbon commands, focus and selection tracking,
	/// and record manipulation to PresetDataViewModelBase.
	/// </summary>
	public class PresetDataViewModel : PresetDataViewModelBase
	{
		#region DependencyProperty

		/// <summary>
		/// Registered as a dependency property so bindings see the command object, which
		/// RibbonCommandInitialize assigns in the constructor.
		/// </summary>
		public static DependencyProperty SetSearchKeyCommandProperty = DependencyProperty.Register("SetSearchKeyCommand", typeof(TELRIVIA.MLV5.RibbonCommand), typeof(PresetDataViewModel));

		public static DependencyProperty SetEditableItemCommandProperty = DependencyProperty.Register("SetEditableItemCommand", typeof(TELRIVIA.MLV5.RibbonCommand), typeof(PresetDataViewModel));

		public static DependencyProperty ImportCommandProperty = DependencyProperty.Register("ImportCommand", typeof(TELRIVIA.MLV5.RibbonCommand), typeof(PresetDataViewModel));

		public static DependencyProperty ExportCommandProperty = DependencyProperty.Register("ExportCommand", typeof(TELRIVIA.MLV5.RibbonCommand), typeof(PresetDataViewModel));

		#endregion

		#region Member Variables

		/// <summary>
		/// Field layout used to parse imported or pasted rows, to write exports and to create blank
		/// New records after a delete.
		/// </summary>
		private FieldSettings m_oFieldSettings;

		/// <summary>
		/// Backing collection; the PresetRecords setter moves the CollectionChanged subscription
		/// whenever it is replaced.
		/// </summary>
		private ArrayOfPresetRecord m_oPresetRecords;

		/// <summary>
		/// Zero-based index into PresetRecords, or null when no record is focused.
		/// </summary>
		private int? m_nFocusedRecordIndex;

		/// <summary>
		/// Display text for the one-based focused number, kept in step by the FocusedRecordIndex
		/// setter.
		/// </summary>
		private string m_sFocusedRecordNumberString;

		/// <summary>
		/// Clone taken by CopyFocusedRecordToRollback; RollbackFocusedRecord writes it back over
		/// the focused record.
		/// </summary>
		private PresetRecord m_oPreEditFocusedRecord;

		/// <summary>
		/// Zero-based indexes of the selected rows; SetSelectedRecordIndexesForPageView edits this
		/// list in place without raising a change notification.
		/// </summary>
		private List<int> m_oSelectedRecordIndexes;

		private bool m_bIsEnabled = true;

		#endregion

		#region Constructors

		public PresetDataViewModel()
		{
			// The commands are created here so they exist before any view binds to them.
			this.RibbonCommandInitialize();
		}

		#endregion

		#region Public Properies

		public bool IsEnabled
		{
			get
			{
				return m_bIsEnabled;
			}
			set
			{
				// Notifies only on a real change, so setting the same value raises no event.
				if (this.m_bIsEnabled != value)
				{
					this.m_bIsEnabled = value;
					this.NotifyPropertyChanged("IsEnabled");
				}
			}
		}

		public FieldSettings FieldSettings
		{
			get
			{
				return m_oFieldSettings;
			}
			set
			{
				if (this.m_oFieldSettings != value)
				{
					this.m_oFieldSettings = value;
					this.NotifyPropertyChanged("FieldSettings");
				}
			}
		}

		public ArrayOfPresetRecord PresetRecords
		{
			get
			{
				return this.m_oPresetRecords;
			}
			set
			{
				if (this.m_oPresetRecords != value)
				{
					// Unhooks the old collection first so it no longer raises RecordEntryCount
					// notifications for this view model.
					if (this.m_oPresetRecords != null)
					{
						this.m_oPresetRecords.CollectionChanged -= this.PresetRecords_CollectionChanged;
					}
					this.m_oPresetRecords = value;
					this.NotifyPropertyChanged("PresetRecords");
					if (this.m_oPresetRecords != null)
					{
						this.m_oPresetRecords.CollectionChanged += this.PresetRecords_CollectionChanged;
					}
				}
			}
		}

		public int? FocusedRecordIndex
		{
			get
			{
				return this.m_nFocusedRecordIndex;
			}
			set
			{
				// The related properties below are computed from the index, so each is notified
				// whenever the index changes.
				if (this.m_nFocusedRecordIndex != value)
				{
					this.m_nFocusedRecordIndex = value;
					this.NotifyPropertyChanged("FocusedRecordIndex");
					this.NotifyPropertyChanged("FocusedRecordNumber");
					this.NotifyPropertyChanged("FocusedRecord");
					this.NotifyPropertyChanged("FocusedRecordStatus");
					// Builds the display string from the one-based number: index 4 gives "5", and
					// a null index gives "0".
					int nNumber = 0;
					if (this.FocusedRecordNumber.HasValue)
					{
						nNumber = this.FocusedRecordNumber.Value;
					}
					this.FocusedRecordNumberString = nNumber.ToString();
				}
			}
		}

		public int? FocusedRecordNumber
		{
			get
			{
				if (this.FocusedRecordIndex == null)
				{
					return null;
				}
				// Converts to a one-based number, so index 0 shows as record 1.
				return this.FocusedRecordIndex + 1;
			}
		}

		public string FocusedRecordNumberString
		{
			get
			{
				return m_sFocusedRecordNumberString;
			}
			set
			{
				if (this.m_sFocusedRecordNumberString != value)
				{
					this.m_sFocusedRecordNumberString = value;
					this.NotifyPropertyChanged("FocusedRecordNumberString");
				}
			}
		}

		public PresetRecord FocusedRecord
		{
			get
			{
				if (this.FocusedRecordIndex.HasValue == false)
				{
					return null;
				}
				if (this.PresetRecords == null)
				{
					return null;
				}
				// Returns null for an out-of-range index: with 3 records, index 3 fails because
				// Count - 1 is 2.
				if (this.FocusedRecordIndex.Value < 0 || this.PresetRecords.Count - 1 < this.FocusedRecordIndex.Value)
				{
					return null;
				}
				return this.PresetRecords[this.FocusedRecordIndex.Value];
			}
		}

		public EnumPresetRecordStatus? FocusedRecordStatus
		{
			get
			{
				if (this.FocusedRecord == null)
				{
					return null;
				}
				return this.FocusedRecord.Status;
			}
		}

		public string FocusedRecordLayoutFileName
		{
			get
			{
				// Takes the layout path from FocusedRecordLayoutFilePath and strips folder and
				// extension, so a path ending in Form1.csv yields Form1.
				string sLayoutFilePath = this.FocusedRecordLayoutFilePath;
				if (string.IsNullOrEmpty(sLayoutFilePath) == true)
				{
					return string.Empty;
				}
				try
				{
					return Path.GetFileNameWithoutExtension(sLayoutFilePath);
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		public string FocusedRecordLayoutFilePath
		{
			get
			{
				if (Manager.File == null)
				{
					return null;
				}
				if (Manager.File.IsOpened != true)
				{
					return null;
				}
				// For a layout file the open file is the layout itself; for a sort file each
				// record carries its own judged layout path; any other type yields an empty string
				// rather than null.
				switch (Manager.File.FileType)
				{
					case EnumFileType.Layout:
						return Manager.File.FilePath;

					case EnumFileType.Sort:
						if (Manager.File.MLFile == null)
						{
							return null;
						}
						if (this.FocusedRecord == null)
						{
							return null;
						}
						return this.FocusedRecord.SortJudgeLayoutFilePath;

					default:
						return string.Empty;
				}
			}
		}

		public MLFile FocusedRecordLayoutFile
		{
			get
			{
				if (Manager.File == null)
				{
					return null;
				}
				if (Manager.File.IsOpened != true)
				{
					return null;
				}
				switch (Manager.File.FileType)
				{
					case EnumFileType.Layout:
						return Manager.File.MLFile;

					case EnumFileType.Sort:
						if (Manager.File.MLFile == null)
						{
							return null;
						}
						if (this.FocusedRecord == null)
						{
							return null;
						}
						string sLayoutFilePath = this.FocusedRecord.SortJudgeLayoutFilePath;
						if (string.IsNullOrEmpty(sLayoutFilePath))
						{
							return null;
						}
						// Resolves the record's judged layout path to its MLFile through the open
						// file's GetReferFile.
						return Manager.File.GetReferFile(sLayoutFilePath);

					default:
						return null;
				}
			}
		}

		public List<int> SelectedRecordIndexes
		{
			get
			{
				return this.m_oSelectedRecordIndexes;
			}
			set
			{
				if (this.m_oSelectedRecordIndexes != value)
				{
					this.m_oSelectedRecordIndexes = value;
					this.NotifyPropertyChanged("SelectedRecordIndexes");
					this.NotifyPropertyChanged("SelectedRecords");
				}
			}
		}

		public List<PresetRecord> SelectedRecords
		{
			get
			{
				// Builds a fresh list on every read, in the order of SelectedRecordIndexes, so
				// callers that change the collection while looping over the result do not disturb
				// the loop.
				List<PresetRecord> oSelectedRecords = new List<PresetRecord>();
				if (this.SelectedRecordIndexes == null)
				{
					return oSelectedRecords;
				}
				if (this.PresetRecords == null)
				{
					return oSelectedRecords;
				}
				foreach (int nIndex in this.SelectedRecordIndexes)
				{
					oSelectedRecords.Add(this.PresetRecords[nIndex]);
				}
				return oSelectedRecords;
			}
		}

		public int RecordEntryCount
		{
			get
			{
				if (this.PresetRecords == null)
				{
					return 0;
				}
				// Counts only Entry and EntryEditing records, so blank New rows never count toward
				// PresetRecordBase.MaxRecordCount.
				return this.PresetRecords.Where(oRecord => oRecord.IsStatusEntry || oRecord.IsStatusEntryEditing).Count();
			}
		}

		public bool HasNewRecord
		{
			get
			{
				if (this.PresetRecords == null)
				{
					return false;
				}
				// True when at least one record is New or NewEditing.
				return this.PresetRecords.Where(oRecord => oRecord.IsStatusNew || oRecord.IsStatusNewEditing).Count() > 0;
			}
		}

		public RibbonCommand SetSearchKeyCommand
		{
			get
			{
				return this.GetValue(SetSearchKeyCommandProperty) as RibbonCommand;
			}
			set
			{
				this.SetValue(SetSearchKeyCommandProperty, value);
			}
		}

		public RibbonCommand SetEditableItemCommand
		{
			get
			{
				return this.GetValue(SetEditableItemCommandProperty) as RibbonCommand;
			}
			set
			{
				this.SetValue(SetEditableItemCommandProperty, value);
			}
		}

		public RibbonCommand ImportCommand
		{
			get
			{
				return this.GetValue(ImportCommandProperty) as RibbonCommand;
			}
			set
			{
				this.SetValue(ImportCommandProperty, value);
			}
		}

		public RibbonCommand ExportCommand
		{
			get
			{
				return this.GetValue(ExportCommandProperty) as RibbonCommand;
			}
			set
			{
				this.SetValue(ExportCommandProperty, value);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// 巻き戻し
		/// </summary>
		public void RollbackFocusedRecord()
		{
			// Without a collection there is nothing to roll back.
			if (this.PresetRecords == null)
			{
				return;
			}

			int? nFocusedIndex = this.FocusedRecordIndex;
			if (nFocusedIndex == null)
			{
				return;
			}

			int nFocusedIndex2 = nFocusedIndex.Value;
			if (nFocusedIndex2 < 0 || this.PresetRecords.Count - 1 < nFocusedIndex2)
			{
				return;
			}

			// A record still in NewEditing has no earlier state, so it is removed; any other
			// record is replaced by the snapshot from CopyFocusedRecordToRollback, which must have
			// been taken when editing began.
			if (this.PresetRecords[nFocusedIndex2].IsStatusNewEditing)
			{
				this.PresetRecords.RemoveAt(nFocusedIndex2);
			}
			else
			{
				this.PresetRecords[nFocusedIndex2] = this.m_oPreEditFocusedRecord;
			}
		}

		/// <summary>
		/// 巻き戻し用データ保持
		/// </summary>
		public void CopyFocusedRecordToRollback()
		{
			// Clones so later edits to the focused record do not reach the snapshot; stores null
			// when nothing is focused.
			this.m_oPreEditFocusedRecord = this.FocusedRecord?.Clone() as PresetRecord;
		}

		public void NotifyFocusedRecordStatusChanged()
		{
			// Lets callers that change a record's status outside this class refresh the computed
			// FocusedRecordStatus binding.
			this.NotifyPropertyChanged("FocusedRecordStatus");
		}

		public void NotifyRecordEntryCountChanged()
		{
			// Raised by callers after record statuses change, since RecordEntryCount is computed
			// and has no setter.
			this.NotifyPropertyChanged("RecordEntryCount");
		}

		public void NotifyFocusedRecordLayoutFileNameChanged()
		{
			// Raised after a record's judged layout changes so the bound layout name is
			// recomputed.
			this.NotifyPropertyChanged("FocusedRecordLayoutFileName");
		}

		public void SetSelectedRecordIndexesForPageView()
		{
			// A page view shows one record, so its selection is reduced to just the focused index;
			// list view selection is left alone.
			if (this.DataViewType == EnumDataView.PageView && this.m_nFocusedRecordIndex.HasValue)
			{
				if (this.m_oSelectedRecordIndexes == null)
				{
					this.m_oSelectedRecordIndexes = new List<int>();
				}
				else
				{
					this.m_oSelectedRecordIndexes.Clear();
				}
				this.m_oSelectedRecordIndexes.Add(this.m_nFocusedRecordIndex.Value);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// リボンコマンド初期化
		/// </summary>
		private void RibbonCommandInitialize()
		{
			// 検索キー設定
			this.SetSearchKeyCommand = new RibbonCommand(
				new Action<object>(this.SetSearchKeyCommandExecute),
				new Func<bool>(this.SetSearchKeyCommandCanExecute));
			// Each command is also added to the base class's Commands collection, next to the base
			// commands.
			this.Commands.Add(this.SetSearchKeyCommand);

			// 編集項目設定
			this.SetEditableItemCommand = new RibbonCommand(
				new Action<object>(this.SetEditableItemCommandExecute),
				new Func<bool>(this.SetEditableItemCommandCanExecute));
			this.Commands.Add(this.SetEditableItemCommand);

			// 取り込み
			this.ImportCommand = new RibbonCommand(
				new Action<object>(this.ImportCommandExecute),
				new Func<bool>(this.ImportCommandCanExecute));
			this.Commands.Add(this.ImportCommand);

			// 書き出し
			this.ExportCommand = new RibbonCommand(
				new Action<object>(this.ExportCommandExecute),
				new Func<bool>(this.ExportCommandCanExecute));
			this.Commands.Add(this.ExportCommand);
		}

		/// <summary>
		/// 検索キー設定状態
		/// </summary>
		private bool SetSearchKeyCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			// Every ribbon command here is disabled unless the application status is Default.
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			// Search keys are chosen from the field information, so the command is unavailable
			// until field settings are loaded.
			if (Manager.File.PresetDataFieldSettings == null || Manager.File.PresetDataFieldSettings.FieldInformations == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 検索キー設定
		/// </summary>
		private void SetSearchKeyCommandExecute(object oParameter)
		{
			// The dialog receives the live FieldInformations, not a copy, unlike
			// SetEditableItemCommandExecute.
			SetSearchKey oSetSearchKey = new SetSearchKey();
			oSetSearchKey.FieldInformation = this.FieldSettings.FieldInformations;
			if (oSetSearchKey.ShowDialog() != EnumResult.OK)
			{
				return;
			}

			// After OK the file is marked as edited and both views are refreshed so they show the
			// new search keys.
			Manager.File.UpdateIsEditingPresetDataFile();
			Manager.Preset.DataPageView.RefreshEditor();
			Manager.Preset.DataListView.UpdateHeader();
		}

		/// <summary>
		/// 編集項目設定状態
		/// </summary>
		private bool SetEditableItemCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.PresetDataFieldSettings == null || Manager.File.PresetDataFieldSettings.FieldInformations == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 編集項目設定
		/// </summary>
		private void SetEditableItemCommandExecute(object oParameter)
		{
			SetEditableItem oSetEditableItem = new SetEditableItem();
			// Works on a clone so a cancelled dialog leaves the current field information
			// untouched; on OK the edited clone replaces it.
			oSetEditableItem.FieldInformation = this.FieldSettings.FieldInformations.Clone() as ArrayOfFieldInformation;
			oSetEditableItem.ShowDialog();
			if (oSetEditableItem.DialogResult == true)
			{
				this.FieldSettings.FieldInformations = oSetEditableItem.FieldInformation;
				Manager.File.UpdateIsEditingPresetDataFile();
			}
		}

		/// <summary>
		/// インポート実行状態
		/// </summary>
		private bool ImportCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// インポート実行
		/// </summary>
		private void ImportCommandExecute(object oParameter)
		{
			// Any pending edit of the focused record is committed first; if that does not return
			// OK the import is abandoned.
			if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK)
			{
				return;
			}

			string sImportFilePath = string.Empty;

			try
			{
				CustomOpenFileDialog oFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);
				oFileDialog.Title = Input.StringResource.FileDialog.ImportExternalFileTitle;
				oFileDialog.Filter = Input.StringResource.FileDialog.ExternalFileFilter;
				SetCustomFileDialogSettings(oFileDialog);

				if (oFileDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
				{
					return;
				}

				// The encoding picked in the dialog updates the option data in memory at once, but
				// SaveOptionData runs only after a successful import.
				bool IsChange = Manager.App.OptionData.ExternalFileSettings.EncodingType != oFileDialog.EncodeType;
				if (IsChange == true)
				{
					Manager.App.OptionData.ExternalFileSettings.EncodingType = oFileDialog.EncodeType;
				}

				sImportFilePath = oFileDialog.FileName;
				ExternalVariableFileReaderWriter oExternalVariableFileReaderWriter = new ExternalVariableFileReaderWriter(sImportFilePath, Manager.App.OptionData.ExternalFileSettings);

				oExternalVariableFileReaderWriter.Initialize();
				// Field values are decoded with the code page of the open file.
				MLEncoding oMLEncoding = new MLEncoding(Manager.File.MLFile.CodePageName);
				List<PresetRecord> oAddList;
				oExternalVariableFileReaderWriter.Read(sImportFilePath, this.m_oFieldSettings, oMLEncoding, out oAddList);

				int nAddCount;
				int nInvalidDataCount;
				// Passing false selects import mode: records are checked with DoValidateCallKey
				// and inserted before the current last record. A false result means the record
				// limit would be exceeded, and nothing was added.
				if (this.InsertPresetRecords(false, oAddList, out nAddCount, out nInvalidDataCount) == false)
				{
					return;
				}

				// Records that failed validation are reported first, then the count that was
				// actually added.
				if (nInvalidDataCount > 0)
				{
					MessageBoxBase.ShowWarnningLevelMessage(
						Common.Preset.StringResource.MessageBoxText.GetImportPresetDataInvalidCallKey(nInvalidDataCount), MessageBoxButton.OK, null, "#AppName#");
				}
				MessageBoxBase.ShowInformationLevelMessage(
					Common.Preset.StringResource.MessageBoxText.GetImportPresetdataCompleted(nAddCount), MessageBoxButton.OK, null, "#AppName#");

				if (IsChange == true)
				{
					Manager.App.SaveOptionData(null);
				}
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(
					Common.Preset.StringResource.MessageBoxText.GetImportPresetDataFailed(ex.Message), MessageBoxButton.OK, null, "#AppName#");
			}
			finally
			{
				// Command states are refreshed whether the import finished, was cancelled or
				// failed.
				this.AllCommandCanExecute();
			}
		}

		/// <summary>
		/// カスタムファイルダイアログ設定
		/// </summary>
		private void SetCustomFileDialogSettings(CustomFileDialogBase oFileDialog)
		{
			// Applies the saved encoding to the dialog and picks the default extension and
			// one-based filter index from the saved file format.
			oFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;
			oFileDialog.EncodeType = Manager.App.OptionData.ExternalFileSettings.EncodingType;
			switch (Manager.App.OptionData.ExternalFileSettings.FileFormat)
			{
				case EnumVariableFileFormat.Csv:
					oFileDialog.DefaultExtension = ".csv";
					oFileDialog.FilterIndex = 1;
					break;

				case EnumVariableFileFormat.Txt:
					oFileDialog.DefaultExtension = ".txt";
					oFileDialog.FilterIndex = 2;
					break;

				case EnumVariableFileFormat.Prn:
					oFileDialog.DefaultExtension = ".prn";
					oFileDialog.FilterIndex = 3;
					break;

				case EnumVariableFileFormat.Other:
					oFileDialog.DefaultExtension = ".*";
					oFileDialog.FilterIndex = 4;
					break;
				// Unknown formats fall back to the csv settings.
				default:
					oFileDialog.DefaultExtension = ".csv";
					oFileDialog.FilterIndex = 1;
					break;
			}
		}

		/// <summary>
		/// エクスポート実行状態
		/// </summary>
		private bool ExportCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// エクスポート実行
		/// </summary>
		private void ExportCommandExecute(object oParameter)
		{
			// As with import, a pending edit must commit successfully before exporting.
			if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK)
			{
				return;
			}

			string sExportFilePath = string.Empty;
			try
			{
				CustomSaveFileDialog oFileDialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveInputData);
				oFileDialog.Title = Input.StringResource.FileDialog.SaveExternalFileTitle;
				oFileDialog.Filter = Input.StringResource.FileDialog.ExternalFileFilter;
				SetCustomFileDialogSettings(oFileDialog);
				if (oFileDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
				{
					return;
				}

				// The encoding choice is handled as in import: applied at once, saved only when
				// writing succeeds.
				bool IsChange = Manager.App.OptionData.ExternalFileSettings.EncodingType != oFileDialog.EncodeType;
				if (IsChange == true)
				{
					Manager.App.OptionData.ExternalFileSettings.EncodingType = oFileDialog.EncodeType;
				}

				sExportFilePath = oFileDialog.FileName;
				ExternalVariableFileReaderWriter oExternalVariableFileReaderWriter = new ExternalVariableFileReaderWriter(sExportFilePath, Manager.App.OptionData.ExternalFileSettings);

				oExternalVariableFileReaderWriter.Initialize();
				// Writes the whole PresetRecords collection to the chosen path using the current
				// field settings.
				oExternalVariableFileReaderWriter.Write(this.PresetRecords, sExportFilePath, this.m_oFieldSettings);

				if (IsChange == true)
				{
					Manager.App.SaveOptionData(null);
				}
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
			}

			// Runs after the try block, so a cancelled dialog returns before reaching it.
			this.AllCommandCanExecute();
		}

		protected override bool SetFocusCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.App.OperationMode == EnumOperationMode.Closed)
			{
				return false;
			}
			// Setting focus needs the window and the preset view to exist.
			if (Manager.Window == null)
			{
				return false;
			}
			if (Manager.Preset == null)
			{
				return false;
			}
			if (Manager.Preset.View == null)
			{
				return false;
			}

			return true;
		}

		protected override void SetFocusCommandExecute(object oParameter)
		{
			// Checked again because Execute can be called directly, without a prior CanExecute
			// from the UI.
			if (this.SetFocusCommand.CanExecute(null) == false)
			{
				return;
			}

			switch (this.DataViewType)
			{
				case EnumDataView.PageView:
					Manager.Preset.DataPageView.SetFocus();
					break;
				case EnumDataView.ListView:
					Manager.Preset.DataListView.SetFocus();
					break;
			}
		}

		protected override bool ChangeViewCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.App.OperationMode == EnumOperationMode.Closed)
			{
				return false;
			}
			if (Manager.Preset == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Toggles between the two views; any other view type throws InvalidOperationException.
		/// </summary>
		protected override void ChangeViewCommandExecute(object oParameter)
		{
			if (this.ChangeViewCommand.CanExecute(null) == false)
			{
				return;
			}
			switch (this.DataViewType)
			{
				case EnumDataView.PageView:
					this.DataViewType = EnumDataView.ListView;
					break;

				case EnumDataView.ListView:
					this.DataViewType = EnumDataView.PageView;
					break;

				default:
					throw new InvalidOperationException();
			}
		}

		protected override bool CallCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.App.OperationMode == EnumOperationMode.Closed)
			{
				return false;
			}
			if (Manager.Preset == null)
			{
				return false;
			}
			// Calling the editor is only offered in page view.
			if (this.DataViewType != EnumDataView.PageView)
			{
				return false;
			}

			return true;
		}

		protected override void CallCommandExecute(object oParameter)
		{
			if (this.CallCommand.CanExecute(null) == false)
			{
				return;
			}

			if (this.DataViewType == EnumDataView.PageView)
			{
				Manager.Preset.DataPageView.CallEditor();
				return;
			}
		}

		protected override bool CommitCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.App.OperationMode == EnumOperationMode.Closed)
			{
				return false;
			}
			if (Manager.Preset == null)
			{
				return false;
			}
			// Commit is only offered while the focused record is in an editing status.
			PresetRecord oFocused = this.FocusedRecord;
			if (oFocused == null)
			{
				return false;
			}
			if (oFocused.IsStatusEditing != true)
			{
				return false;
			}

			return true;
		}

		protected override void CommitCommandExecute(object oParameter)
		{
			if (this.CommitCommand.CanExecute(null) == false)
			{
				return;
			}

			switch (this.DataViewType)
			{
				case EnumDataView.PageView:
					Manager.Preset.DataPageView.Commit(true);
					break;
				case EnumDataView.ListView:
					Manager.Preset.DataListView.Commit();
					break;
			}
		}

		protected override bool CutCommandCanExecute()
		{
			// Cut has the same preconditions as copy.
			return IsCopyCommandCanExecute();
		}

		protected override void CutCommandExecute(object oParameter)
		{
			try
			{
				if (this.CutCommand.CanExecute(null) == false)
				{
					return;
				}
				CloseContextMenu();

				// Asks for confirmation before removing rows; Cancel leaves everything unchanged.
				if (MessageBoxBase.ShowQuestionLevelMessage(Common.Preset.StringResource.MessageBoxText.CutPresetDataRowPrompt, MessageBoxButton.OKCancel, null, "#AppName#")
					== MessageBoxResult.Cancel)
				{
					return;
				}

				// The editor is closed before copying; if the clipboard copy fails,
				// DeletePresetRecord is skipped so rows are never removed without their text on
				// the clipboard.
				Manager.Preset.CloseEditor();
				if (CopyPresetRecord() == false)
				{
					return;
				}
				DeletePresetRecord();
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
			}
		}

		protected override bool CopyCommandCanExecute()
		{
			return IsCopyCommandCanExecute();
		}

		protected override void CopyCommandExecute(object oParameter)
		{
			try
			{
				if (this.CopyCommand.CanExecute(null) == false)
				{
					return;
				}
				// Closes any list-view popup and the editor, then places the selected rows on the
				// clipboard.
				CloseContextMenu();
				Manager.Preset.CloseEditor();
				CopyPresetRecord();
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
			}
		}

		protected override bool PasteCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}
			if (this.DataViewType != EnumDataView.ListView)
			{
				return false;
			}
			// Paste is refused once the Entry count has reached PresetRecordBase.MaxRecordCount.
			if (this.RecordEntryCount >= PresetRecordBase.MaxRecordCount)
			{
				return false;
			}
			if (this.SelectedRecordIndexes == null || this.FocusedRecordIndex == null)
			{
				return false;
			}
			// Exactly one row must be selected and it must be the focused row: selection {3} with
			// focus 3 passes, selection {3, 4} does not.
			if (this.SelectedRecordIndexes.Count != 1 || this.FocusedRecordIndex.Value != this.SelectedRecordIndexes[0])
			{
				return false;
			}
			// The clipboard must hold Unicode or plain text.
			if (CanChangeTextToRowValues(Clipboard.GetDataObject()) == false)
			{
				return false;
			}

			return true;
		}

		protected override void PasteCommandExecute(object oParameter)
		{
			if (this.PasteCommand.CanExecute(null) == false)
			{
				return;
			}
			CloseContextMenu();

			if (Manager.Preset.CommitEditingFocusedData() != EnumResult.OK)
			{
				return;
			}

			List<PresetRecord> oPasteAddList;
			// If parsing fails the returned list is empty, and the insert that follows adds
			// nothing.
			this.ChangeTextToRowValues(out oPasteAddList);

			int nAddCount = 0;
			int nInvalidDataCount = 0;
			// Passing true selects paste mode, which validates with DoPasteValidateCallKey and
			// inserts next to the focused row.
			if (this.InsertPresetRecords(true, oPasteAddList, out nAddCount, out nInvalidDataCount) == false)
			{
				return;
			}
			if (nInvalidDataCount > 0)
			{
				MessageBoxBase.ShowWarnningLevelMessage(
					Common.Preset.StringResource.MessageBoxText.PasteInvalidCallKeyPresetData, MessageBoxButton.OK, null, "#AppName#");
			}
		}

		protected override bool DeleteCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}

			// [DataView]チェック
			switch (this.DataViewType)
			{
				case EnumDataView.PageView:
					if (Manager.Preset.DataPageView == null)
					{
						return false;
					}
					// In page view only a focused record that is not the blank New record can be
					// deleted.
					if (this.FocusedRecord != null && this.FocusedRecord.IsStatusNew != true)
					{
						return true;
					}
					return false;

				case EnumDataView.ListView:
					if (Manager.Preset.DataListView == null)
					{
						return false;
					}
					if (this.SelectedRecords == null || this.SelectedRecords.Count < 1)
					{
						return false;
					}
					// A single selected New row cannot be deleted; mixed selections are allowed
					// because DeletePresetRecord skips New rows.
					if (this.SelectedRecords.Count == 1 && this.SelectedRecords[0].IsStatusNew == true)
					{
						return false;
					}
					return true;
			}
			return false;
		}

		protected override void DeleteCommandExecute(object oParameter)
		{
			if (this.DeleteCommand.CanExecute(null) == false)
			{
				return;
			}
			CloseContextMenu();

			string sConfirmString = string.Empty;
			// The confirmation text depends on whether a page or selected rows are being deleted.
			switch (this.DataViewType)
			{
				case EnumDataView.PageView:
					sConfirmString = Common.Preset.StringResource.MessageBoxText.DeletePresetDataPagePrompt;
					break;
				case EnumDataView.ListView:
					sConfirmString = Common.Preset.StringResource.MessageBoxText.DeletePresetDataRowPrompt;
					break;
				default:
					return;
			}

			if (MessageBoxBase.ShowQuestionLevelMessage(sConfirmString, MessageBoxButton.OKCancel, null, "#AppName#")
				!= MessageBoxResult.OK)
			{
				return;
			}

			Manager.Preset.CloseEditor();
			DeletePresetRecord();
		}

		protected override bool SelectAllCommandCanExecute()
		{
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (this.DataViewType != EnumDataView.ListView)
			{
				return false;
			}
			if (Manager.Preset.DataListView == null)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}
			// Select All is blocked while the focused record is being edited.
			if (this.FocusedRecord != null && this.FocusedRecord.IsStatusEditing == true)
			{
				return false;
			}

			return true;
		}

		protected override void SelectAllCommandExecute(object oParameter)
		{
			if (this.SelectAllCommand.CanExecute(null) == false)
			{
				return;
			}
			CloseContextMenu();
			Manager.Preset.DataListView.grdView.SelectAll();
		}

		protected override bool TopPageCommandCanExecute()
		{
			// Each navigation command delegates to PageCommand with a fixed EnumMovePageTarget.
			return this.PageCommand.CanExecute(Common.Preset.EnumMovePageTarget.Top);
		}

		protected override void TopPageCommandExecute(object oParameter)
		{
			if (this.TopPageCommand.CanExecute(null) == false)
			{
				return;
			}
			this.PageCommand.Execute(Common.Preset.EnumMovePageTarget.Top);
		}

		protected override bool PrevPageCommandCanExecute()
		{
			return this.PageCommand.CanExecute(Common.Preset.EnumMovePageTarget.Previous);
		}

		protected override void PrevPageCommandExecute(object oParameter)
		{
			if (this.PrevPageCommand.CanExecute(null) == false)
			{
				return;
			}
			this.PageCommand.Execute(Common.Preset.EnumMovePageTarget.Previous);
		}

		protected override bool NextPageCommandCanExecute()
		{
			return this.PageCommand.CanExecute(Common.Preset.EnumMovePageTarget.Next);
		}

		protected override void NextPageCommandExecute(object oParameter)
		{
			if (this.NextPageCommand.CanExecute(null) == false)
			{
				return;
			}
			this.PageCommand.Execute(Common.Preset.EnumMovePageTarget.Next);
		}

		protected override bool LastPageCommandCanExecute()
		{
			return this.PageCommand.CanExecute(Common.Preset.EnumMovePageTarget.Last);
		}

		protected override void LastPageCommandExecute(object oParameter)
		{
			if (this.LastPageCommand.CanExecute(null) == false)
			{
				return;
			}
			this.PageCommand.Execute(Common.Preset.EnumMovePageTarget.Last);
		}

		protected override bool NewPageCommandCanExecute()
		{
			return this.PageCommand.CanExecute(Common.Preset.EnumMovePageTarget.New);
		}

		protected override void NewPageCommandExecute(object oParameter)
		{
			if (this.NewPageCommand.CanExecute(null) == false)
			{
				return;
			}
			this.PageCommand.Execute(Common.Preset.EnumMovePageTarget.New);
		}

		protected override bool PageCommandCanExecute(object Parameter)
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.App.OperationMode == EnumOperationMode.Closed)
			{
				return false;
			}
			if (Manager.Preset == null)
			{
				return false;
			}
			if (this.DataViewType != EnumDataView.PageView)
			{
				return false;
			}
			if (Manager.Preset.DataPageView == null)
			{
				return false;
			}
			// The parameter is either an EnumMovePageTarget or any value whose ToString parses as
			// a page number: "3" checks CanMovePage(3), while "abc" and null return false.
			if (Parameter == null)
			{
				return false;
			}
			if (Parameter is Common.Preset.EnumMovePageTarget)
			{
				return Manager.Preset.DataPageView.CanMovePage((Common.Preset.EnumMovePageTarget)Parameter);
			}
			else
			{
				int nParse;
				if (int.TryParse(Parameter.ToString(), out nParse))
				{
					return Manager.Preset.DataPageView.CanMovePage(nParse);
				}
			}
			return false;
		}

		protected override void PageCommandExecute(object Parameter)
		{
			if (this.PageCommand.CanExecute(Parameter) == false)
			{
				return;
			}
			// After the CanExecute check, the parameter is dispatched as an enum target or as a
			// parsed page number, following the same rules.
			if (Parameter == null)
			{
				return;
			}

			if (Parameter is Common.Preset.EnumMovePageTarget)
			{
				Manager.Preset.DataPageView.MovePage((Common.Preset.EnumMovePageTarget)Parameter);
				return;
			}
			else
			{
				int nPage;
				if (int.TryParse(Parameter.ToString(), out nPage))
				{
					Manager.Preset.DataPageView.MovePage(nPage);
				}
			}
		}

		protected override void CloseContextMenu()
		{
			if (Manager.Preset.DataListView == null)
			{
				return;
			}
			// Does nothing when the list view or its bar manager is absent.
			if (Manager.Preset.DataListView.barManager == null)
			{
				return;
			}
			Manager.Preset.DataListView.barManager.CloseAllPopups();
		}

		private bool IsCopyCommandCanExecute()
		{
			// 各状態チェック
			if (Manager.App == null)
			{
				return false;
			}
			if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
			{
				return false;
			}
			if (Manager.File.IsOpened != true)
			{
				return false;
			}
			if (this.DataViewType != EnumDataView.ListView)
			{
				return false;
			}
			if (this.SelectedRecords == null || this.SelectedRecords.Count < 1)
			{
				return false;
			}
			if (this.SelectedRecords.Count == 1 && this.SelectedRecords[0].IsStatusNew == true)
			{
				return false;
			}

			return true;
		}

		private bool CopyPresetRecord()
		{
			try
			{
				// Passing true for copy leaves the data on the clipboard after the application
				// exits.
				Clipboard.SetDataObject(this.GetRowDataObject(), true);
				return true;
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(
					Common.Preset.StringResource.MessageBoxText.GetSetPresetDataToClipboardError(ex.Message), MessageBoxButton.OK, null, "#AppName#");
				return false;
			}
		}

		/// <summary>
		/// Adds imported or pasted records in one batch and returns false only when the batch would
		/// exceed the limit.
		/// </summary>
		private bool InsertPresetRecords(bool IsPasteOperation, List<PresetRecord> AddList, out int AddCount, out int InvalidDataCount)
		{
			AddCount = 0;
			InvalidDataCount = 0;

			// Checks the whole batch before any change: with limit L and L - 2 Entry records,
			// adding 3 gives L + 1 > L, so a warning is shown and nothing is inserted.
			if ((this.RecordEntryCount + AddList.Count) > PresetRecordBase.MaxRecordCount)
			{
				MessageBoxBase.ShowWarnningLevelMessage(
					Common.Preset.StringResource.MessageBoxText.GetOutOfRangeEntryRecordCount(PresetRecordBase.MaxRecordCount),
					MessageBoxButton.OK, null, "#AppName#");
				return false;
			}

			// Insertion point: after the focused row for paste, or before the current last record
			// for import.
			int nIndex = this.GetPresetRecordIndertIndex(IsPasteOperation);

			string sCallKey = string.Empty;
			// Captured before any insertion because the focus chosen afterwards depends on whether
			// the blank New row was focused.
			bool IsBeforeFocusNewRecord = this.FocusedRecord.IsStatusNew;

			try
			{
				this.BeginPresetRecordManipulation();

				foreach (PresetRecord oPresetRecord in AddList)
				{
					if (IsPasteOperation)
					{
						// Records failing call-key validation are counted as invalid and skipped;
						// paste and import use different validators.
						if (oPresetRecord.DoPasteValidateCallKey(Manager.File.CodePageName, this.m_oPresetRecords, out sCallKey) == false)
						{
							++InvalidDataCount;
							continue;
						}
					}
					else
					{
						string sErrCallKey;
						if (oPresetRecord.DoValidateCallKey(Manager.File.CodePageName, this.m_oPresetRecords, out sErrCallKey) == false)
						{
							++InvalidDataCount;
							continue;
						}
					}

					// For sort files each record's layout is judged from its input values; if no
					// layout matches, the path is set to empty.
					if (Manager.File.MLFile.FileType == EnumFileType.Sort)
					{
						string sLayoutFilePath;
						if (PresetRecordBase.JudgeLayout(Manager.File.FilePath, Manager.File.MLFile, this.FieldSettings,
							oPresetRecord.InputValues, out sLayoutFilePath) == false)
						{
							sLayoutFilePath = string.Empty;
						}
						oPresetRecord.SortJudgeLayoutFilePath = sLayoutFilePath;
					}

					// Below the limit, records are inserted one after another to keep their order:
					// with nIndex 5, three records land at 5, 6 and 7.
					if (this.m_oPresetRecords.Count < PresetRecordBase.MaxRecordCount)
					{
						this.m_oPresetRecords.Insert(nIndex + AddCount, oPresetRecord);
						++AddCount;
					}
					else
					{
						// At the limit, Count includes the blank New row, unlike RecordEntryCount,
						// so the incoming record overwrites the first New record; if none is left
						// the loop stops.
						PresetRecord oBeforeFocusNewRecord = this.PresetRecords.Where(oEntryRecord => oEntryRecord.IsStatusNew).FirstOrDefault();
						int IndertIndex = this.m_oPresetRecords.IndexOf(oBeforeFocusNewRecord);
						if (IndertIndex < 0)
						{
							break;
						}
						this.m_oPresetRecords[IndertIndex] = oPresetRecord;
						++AddCount;
					}
				}
			}
			finally
			{
				// Runs even if validation or insertion throws; the file is marked as edited only
				// when something was added.
				if (AddCount > 0)
				{
					Manager.File.UpdateIsEditingPresetDataFile();
				}

				Common.Preset.Data.PresetRecord oFocusedRecordAfter = this.GetPresetRecordAfterFocus(IsPasteOperation, IsBeforeFocusNewRecord, nIndex, AddCount);

				// インポートの場合のみ実行
				if (IsPasteOperation == false)
				{
					// Import only: the check receives every parsed record, including those that
					// failed validation and were not inserted.
					ArrayOfPresetRecord oPresetRecords = new ArrayOfPresetRecord();
					foreach (PresetRecord oPresetRecord in AddList)
					{
						oPresetRecords.Add(oPresetRecord);
					}

					// 入力チェック確認有無
					bool bInputCheck = false;
					// If the option cannot be read, the input check is treated as switched off.
					try
					{
						bInputCheck = Manager.App.OptionData.ExternalFileSettings.IsInputCheck;
					}
					catch (Exception) { }

					if (bInputCheck == true)
					{
						BackgroundWorker oBackgroundWorker = new BackgroundWorker();

						oBackgroundWorker.WorkerSupportsCancellation = true;
						oBackgroundWorker.WorkerReportsProgress = true;

						ProgressMessage oProgressMessage = new ProgressMessage(
							Common.Preset.StringResource.MessageBoxText.GetInputCheckProgressMessageTitle(),
							Common.Preset.StringResource.MessageBoxText.GetInputCheckProgressMessageContent(0));

						// Closing the progress dialog requests cancellation of the background
						// check.
						oProgressMessage.Closed += (s, ea) => { oBackgroundWorker.CancelAsync(); };

						oBackgroundWorker.ProgressChanged += (s, pe) =>
						{
							// Progress reports carry a line number as a long; other user states
							// are ignored.
							object Data = pe.UserState;
							if(Data is long)
							{
								long nLineNum = (long)Data;
								oProgressMessage.MessageString = TELRIVIA.MLV5.Common.Preset.StringResource.MessageBoxText.GetInputCheckProgressMessageContent(nLineNum);
							}
						};

						oBackgroundWorker.DoWork += (s, de) =>
						{
							BackgroundWorker worker = s as BackgroundWorker;

							// DoWork runs on a worker thread, so the IsInputCheck flag is set
							// through the dispatcher.
							Dispatcher.BeginInvoke(new Action(() =>
							{
								Manager.Preset.IsInputCheck = true;
							}));

							PresetDataViewModel vm = Manager.Preset.PresetDataViewModel;

							if(this.DataViewType == EnumDataView.PageView)
							{
								if(Manager.Preset.DataPageView != null)
								{
									// The worker is passed along so the check can report progress
									// and observe cancellation.
									Manager.Preset.DataPageView.DoInputCheckErrorAfterImport(vm.PresetRecords, 
										vm.RecordEntryCount, vm.FieldSettings, vm.FieldSettings.FieldInformations, 
										vm.FocusedRecord, oPresetRecords, worker);
								}
							}
							else
							{
								if (Manager.Preset.DataListView != null)
								{
									Manager.Preset.DataListView.DoInputCheckErrorAfterImport(vm.RecordEntryCount,
										vm.FieldSettings, vm.FieldSettings.FieldInformations, vm.PresetRecords, oPresetRecords, worker);
								}
							}
						};

						// When the check ends, the dialog closes and, on the UI thread, the flag
						// is cleared and the current view's editor is refreshed.
						oBackgroundWorker.RunWorkerCompleted += (s, e) =>
						{
							oProgressMessage.Close();

							Dispatcher.BeginInvoke(new Action(() =>
							{
								Manager.Preset.IsInputCheck = false;
								if (this.DataViewType == EnumDataView.PageView)
								{
									if (Manager.Preset.DataPageView != null)
									{
										Manager.Preset.DataPageView.RefreshEditor();
									}
								}
								else
								{
									if(Manager.Preset.DataListView != null)
									{
										Manager.Preset.DataListView.RefreshEditor();
									}
								}


							}));
						};

						// The dialog is shown modelessly and the worker started, so
						// InsertPresetRecords returns while the check continues.
						oProgressMessage.Show();
						oBackgroundWorker.RunWorkerAsync();
					}
				}

				// Restores focus, selection, the collection handler and grid updates whatever
				// happened above.
				this.EndPresetRecordManipulation(oFocusedRecordAfter);
			}

			return true;
		}

		private int GetPresetRecordIndertIndex(bool IsPasteOperation)
		{
			if (IsPasteOperation)
			{
				// Pasting onto the New row inserts ahead of it; otherwise records go after the
				// focused row, so focus at index 2 gives 3.
				if (this.FocusedRecord.IsStatusNew)
				{
					return (int)this.FocusedRecordIndex;
				}
				else
				{
					return (int)this.FocusedRecordIndex + 1;
				}
			}
			
			// Import inserts before the current last record: with 10 records the index is 9.
			return this.PresetRecords.Count - 1;
		}

		private PresetRecord GetPresetRecordAfterFocus(bool IsPasteOperation, bool IsBeforeFocusNewRecord, int StartIndex, int AddCount)
		{
			if (IsPasteOperation == false)
			{
				// Import keeps the record that was focused before.
				return FocusedRecord;
			}
			
			// After a paste, focus returns to the first New row when the New row was focused and
			// the size test holds; otherwise it goes to the last record inserted, so start 3 with
			// 2 added gives index 4.
			if (IsBeforeFocusNewRecord && this.m_oPresetRecords.Count + AddCount - 1 < PresetRecordBase.MaxRecordCount)
			{
				return this.m_oPresetRecords.Where(oRecord => oRecord.IsStatusNew).FirstOrDefault();
			}
			else
			{
				return this.m_oPresetRecords[StartIndex + AddCount - 1];
			}
		}

		/// <summary>
		/// Suspends grid refreshes and per-item count notifications during a batch; every call must
		/// be paired with EndPresetRecordManipulation.
		/// </summary>
		private void BeginPresetRecordManipulation()
		{
			if (this.DataViewType == EnumDataView.ListView)
			{
				Manager.Preset.DataListView.grdCtrl.BeginDataUpdate();
			}
			this.m_oPresetRecords.CollectionChanged -= this.PresetRecords_CollectionChanged;
		}

		private void EndPresetRecordManipulation(PresetRecord oFocusedRecordAfter)
		{
			PresetRecord oFocusedRecord = oFocusedRecordAfter;
			// If the intended record is null or no longer in the collection, focus falls back to
			// the last record: with 5 records, index 4.
			int nFocusedIndex = this.m_oPresetRecords.IndexOf(oFocusedRecord);
			if (nFocusedIndex < 0)
			{
				nFocusedIndex = this.m_oPresetRecords.Count - 1;
				oFocusedRecord = this.m_oPresetRecords[nFocusedIndex];
			}
			// The old list is cleared and a new instance assigned, so the setter sees a different
			// reference and raises its notifications.
			this.SelectedRecordIndexes.Clear();
			this.FocusedRecordIndex = nFocusedIndex;
			this.SelectedRecordIndexes = new List<int>() { nFocusedIndex };

			// The handler is reattached before the grid resumes, so later single changes update
			// the count again.
			this.m_oPresetRecords.CollectionChanged += this.PresetRecords_CollectionChanged;
			if (this.DataViewType == EnumDataView.ListView)
			{
				Manager.Preset.DataListView.grdCtrl.EndDataUpdate();
			}

			// List view clears the grid selection and focuses the chosen row; page view refreshes
			// its editor instead.
			if (this.DataViewType == EnumDataView.ListView)
			{
				Manager.Preset.DataListView.grdView.ClearSelection();
				Manager.Preset.DataListView.grdView.SetGridFocus(oFocusedRecord);
			}
			else if (this.DataViewType == EnumDataView.PageView)
			{
				Manager.Preset.DataPageView.RefreshEditor();
			}

			// One count notification covers the whole batch, since the handler was detached during
			// it.
			this.NotifyRecordEntryCountChanged();
			this.AllCommandCanExecute();

			// プリビューチェック
			Manager.Preview.OnMovePresetPage();
		}

		private void DeletePresetRecord()
		{
			// The next focus target is found before removal, while the selected records are still
			// in the collection.
			PresetRecord oFocusedRecordAfter = this.GetFocusedRecordAfterListDelete();

			try
			{
				this.BeginPresetRecordManipulation();
				// SelectedRecords is a fresh list, so removing from m_oPresetRecords does not
				// disturb this loop; New rows are never removed.
				foreach (PresetRecord oPresetRecord in this.SelectedRecords)
				{
					if (oPresetRecord.IsStatusNew == false)
					{
						this.m_oPresetRecords.Remove(oPresetRecord);
					}
				}

				// Below the limit a blank New record is appended if none remains, so the list
				// always offers a row for new input.
				if (this.m_oPresetRecords.Count < PresetRecordBase.MaxRecordCount)
				{
					int nNewRecordCount = this.PresetRecords.Where(oRecord => oRecord.IsStatusNew).Count();
					if (nNewRecordCount < 1)
					{
						PresetRecord oPresetRecord = Common.Preset.Data.PresetRecord.Create(this.FieldSettings, EnumPresetRecordStatus.New);
						this.m_oPresetRecords.Add(oPresetRecord);
					}
				}
				Manager.File.UpdateIsEditingPresetDataFile();
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
			}
			finally
			{
				// Runs even after a failure, restoring the handler and grid updates.
				this.EndPresetRecordManipulation(oFocusedRecordAfter);
			}
		}

		private PresetRecord GetFocusedRecordAfterListDelete()
		{
			if (this.FocusedRecordIndex == null)
			{
				return null;
			}

			// Picks the first record at or after the focus that is not selected: with focus 2 and
			// selection {2, 3}, record 4 is chosen. Returns null when none is found, and
			// EndPresetRecordManipulation then falls back to the last record.
			for (int i = this.FocusedRecordIndex.Value; i < this.PresetRecords.Count(); i++)
			{
				PresetRecord oPresetRecord = this.PresetRecords[i];
				if (this.SelectedRecords.Contains(oPresetRecord) == false)
				{
					return oPresetRecord;
				}
			}

			return null;
		}

		private DataObject GetRowDataObject()
		{
			DataObject oDataObject = new DataObject();
			StringBuilder oStringBuilder = new System.Text.StringBuilder();

			// Joins the ToString text of each selected non-New record with line breaks and stores
			// it in both Unicode and ANSI text formats.
			foreach (PresetRecord oPresetRecord in this.SelectedRecords)
			{
				if (oPresetRecord.IsStatusNew == true)
				{
					continue;
				}
				if (0 < oStringBuilder.Length)
				{
					oStringBuilder.Append(System.Environment.NewLine);
				}
				oStringBuilder.Append(oPresetRecord.ToString());
			}
			oDataObject.SetText(oStringBuilder.ToString(), TextDataFormat.UnicodeText);
			oDataObject.SetText(oStringBuilder.ToString(), TextDataFormat.Text);

			return oDataObject;
		}

		private bool CanChangeTextToRowValues(IDataObject oVaues)
		{
			if(oVaues == null)
			{
				return false;
			}

			// Accepts the clipboard when it offers Unicode or plain text.
			if (oVaues.GetDataPresent(DataFormats.UnicodeText))
			{
				return true;
			}
			else if (oVaues.GetDataPresent(DataFormats.Text))
			{
				return true;
			}

			return false;
		}

		private bool ChangeTextToRowValues(out List<PresetRecord> oRowValues)
		{
			oRowValues = new List<PresetRecord>();
			// Parsing only runs when a list view exists; otherwise the returned list stays empty.
			if (Manager.Preset.DataListView == null)
			{
				return false;
			}

			MemoryStream oMemoryStream = null;

			try
			{
				IDataObject oDataObject = Clipboard.GetDataObject();
				string sText = string.Empty;

				if(this.CanChangeTextToRowValues(oDataObject) == false)
				{
					return false;
				}

				// Unicode text is preferred over plain text when both are present.
				if (oDataObject.GetDataPresent(DataFormats.UnicodeText))
				{
					sText = oDataObject.GetData(DataFormats.UnicodeText).ToString();
				}
				else if (oDataObject.GetDataPresent(DataFormats.Text))
				{
					sText = oDataObject.GetData(DataFormats.Text).ToString();
				}
				else
				{
					return false;
				}
				if (string.IsNullOrEmpty(sText))
				{
					return false;
				}

				// The text is re-encoded as UTF-16 bytes so the reader, opened with
				// Encoding.Unicode, decodes it unchanged.
				oMemoryStream = new MemoryStream(Encoding.Unicode.GetBytes(sText));
				oMemoryStream.Seek(0, SeekOrigin.Begin);

				MLEncoding oMLEncoding = new MLEncoding(Manager.File.CodePageName);

				using (CustomStreamReader oCustomStreamReader = new CustomStreamReader(oMemoryStream, Encoding.Unicode))
				{
					// Splits each line with the clipboard delimiter, quote and trimming rules set
					// by PresetRecordBase.
					oCustomStreamReader.DelimiteredCharacter = PresetRecordBase.DelimitedCharForClipBoard;
					oCustomStreamReader.QuotedCharacter = PresetRecordBase.QuotedChar;
					oCustomStreamReader.HasFieldsEnclosedInQuotes = PresetRecordBase.HasFieldsEnclosedInQuotes;
					oCustomStreamReader.TrimWhiteSpace = PresetRecordBase.IsTrimSpaceTab;

					while (oCustomStreamReader.EndOfData == false)
					{
						string[] RowValues = oCustomStreamReader.ReadFields();

						// Each clipboard line becomes a record in Entry status. Validation and
						// the record-limit check happen later, in InsertPresetRecords.
						var oPresetRecord = Common.Preset.Data.PresetRecord.Create(RowValues, this.m_oFieldSettings, oMLEncoding, EnumPresetRecordStatus.Entry);
						oRowValues.Add(oPresetRecord);
					}
				}

				// Text with no readable rows counts as a failure.
				if (oRowValues == null || oRowValues.Count < 1)
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				Manager.App.OutputExceptionLog(ex);
				MessageBoxBase.ShowWarnningLevelMessage(
					Common.Preset.StringResource.MessageBoxText.GetGetPresetDataFromClipboardError(ex.Message),
					MessageBoxButton.OK, null, "#AppName#");

				return false;
			}
			finally
			{
				// The stream is disposed here whether parsing succeeded, returned early or threw.
				if(oMemoryStream != null)
				{
					oMemoryStream.Dispose();
				}
			}
		}

		private void PresetRecords_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Any add, remove or replace refreshes the bound entry count; the handler is detached
			// during batch changes.
			this.NotifyPropertyChanged("RecordEntryCount");
		}

		#endregion
	}
}
