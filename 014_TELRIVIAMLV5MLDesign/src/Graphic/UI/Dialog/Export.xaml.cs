/*
 * Copies tables, check tables or graphics from the current project into a shared target file the
 * user picks, with the kind fixed for each dialog instance by the constructor. The grid shows one
 * ExportItem per project object. The user ticks rows and edits target names, and for graphics a
 * group; each edit revalidates every row against the other rows and against the names already in
 * the target file. Choosing a path checks the file's type, then loads the file and its names and
 * keeps its stream open in fields until the dialog closes. Export first runs the ShowMessageBox
 * checks. A BackgroundWorker then clones the ticked objects into the in-memory target file, and
 * the UI-thread completion handler saves it, writes per-row status and unlocks the controls.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class Export : ThemedWindowBase, IDisposable, IComponentConnector
	{
		/// <summary>
		/// The kind of project object the dialog exports. It selects the worker handlers, help id,
		/// strings, the file type the path must have and the capacity rule applied before export.
		/// </summary>
		public enum EnumExportObject
		{
			Table,
			CheckTable,
			Graphic
		}

        /// <summary>
        /// One grid row: a project object, whether it is ticked, the name and (for graphics) group
        /// it gets in the target file, its current validation message and its export status text.
        /// The grid reads validation through IDXDataErrorInfo.
        /// </summary>
        public class ExportItem: IDXDataErrorInfo
		{
			/// <summary>
			/// Only ticked rows are validated, counted against capacity limits and cloned by the
			/// worker.
			/// </summary>
			public bool IsSelect
            {
				get;
				set;
            }

			/// <summary>
			/// Name of the object in the project. The worker looks up the source object by this
			/// name, so it is only read.
			/// </summary>
			public string OriginalName
            {
				get;
				set;
            }

			/// <summary>
			/// Target group, used only for graphics. Rows start at Group0 and change through the
			/// unbound group column.
			/// </summary>
			public EnumGroup ExportGroup
            {
				get;
				set;
            }

			/// <summary>
			/// Name given to the clone in the target file. It starts equal to OriginalName and is
			/// edited in the grid.
			/// </summary>
			public string ExportName
            {
				get;
				set;
            }

			/// <summary>
			/// Written by DoValidateExportItem. Empty means the row passes; otherwise it holds the
			/// text shown both as the cell warning and in the blocking message box before export.
			/// </summary>
			public string InvalidNameMessage
            {
				get;
				set;
            }

			/// <summary>
			/// Per-row progress text. The worker clears it at the start of a run and then sets
			/// Exporting and Complete; completion handlers may replace it with cancel or error
			/// text.
			/// </summary>
			public string Status
            {
				get;
				set;
            }

			/// <summary>
			/// Errors are attached only to the ExportName cell, as a warning, and vanish once
			/// validation empties InvalidNameMessage.
			/// </summary>
			void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
			{
				if (propertyName == "ExportName" && !string.IsNullOrEmpty(this.InvalidNameMessage))
				{
					this.SetErrorInfo(info, this.InvalidNameMessage, ErrorType.Warning);
				}
			}

            private void SetErrorInfo(ErrorInfo info, string errorText, ErrorType errorType)
			{
				info.ErrorText = errorText;
				info.ErrorType = errorType;
			}

            /// <summary>
            /// Left empty, so no row-level error is reported; every problem shows on the ExportName
            /// cell.
            /// </summary>
            void IDXDataErrorInfo.GetError(ErrorInfo info)
			{
			}
		}

		/// <summary>
		/// Keys into the dialog's string resources, grouped by where the text appears; GetString
		/// resolves each key to localized text.
		/// </summary>
		private class Const
		{
			public struct ResourceKeys
			{
				public struct ExportObject
				{
					public const string Table = "ExportObject.Table";
					public const string CheckTable = "ExportObject.CheckTable";
					public const string Graphic = "ExportObject.Graphic";
				}

				public struct ItemName
				{
					public const string FileName = "ItemName.FileName";
					public const string ExportName = "ItemName.ExportName";
				}

				public struct FileDialog
				{
					public struct Table
					{
						public const string Title = "FileDialog.Table.Title";
					}

					public struct CheckTable
					{
						public const string Title = "FileDialog.CheckTable.Title";
					}

					public struct Graphic
					{
						public const string Title = "FileDialog.Graphic.Title";
					}
				}

				public struct MessageBoxText
				{
					public const string Q_CreatePrompt = "MessageBoxText.Q_CreatePrompt";
					public const string Q_VersionNotEquel = "MessageBoxText.Q_VersionNotEquel";
					public const string W_CannotLocalTable = "MessageBoxText.W_CannotLocalTable";
					public const string W_CannotGlobalTable = "MessageBoxText.W_CannotGlobalTable";
					public const string W_CannotLocalCheckTable = "MessageBoxText.W_CannotLocalCheckTable";
					public const string W_CannotGlobalCheckTable = "MessageBoxText.W_CannotGlobalCheckTable";
					public const string W_CannotLocalGraphic = "MessageBoxText.W_CannotLocalGraphic";
					public const string W_CannotGlobalInformation = "MessageBoxText.W_CannotGlobalInformation";
					public const string W_OverExportMaxCount = "MessageBoxText.W_OverExportMaxCount";
					public const string W_OverExportGroupMaxCount = "MessageBoxText.W_OverExportGroupMaxCount";
					public const string W_NotInputPath = "MessageBoxText.W_NotInputPath";
					public const string I_CompleteExport = "MessageBoxText.I_CompleteExport";
					public const string W_CancelExport = "MessageBoxText.W_CancelExport";
					public const string W_ErrorExport = "MessageBoxText.W_ErrorExport";
				}

				public struct Validate
				{
					public const string InvalidName = "Validate.InvalidName";
					public const string ExistedName = "Validate.ExistedName";
					public const string MultipleName = "Validate.MultipleName";
					public const string InvalidGlobalTable = "Validate.InvalidGlobalTable";
					public const string InvalidGlobalCheckTable = "Validate.InvalidGlobalCheckTable";
					public const string InvalidGlobalInformation = "Validate.InvalidGlobalInformation";
				}

				public struct Status
				{
					public const string Exporting = "Status.Exporting";
					public const string Error = "Status.Error";
					public const string Complete = "Status.Complete";
					public const string Cancel = "Status.Cancel";
				}
			}
		}

		/// <summary>
		/// Routed commands for the dialog buttons; each has an Executed and a CanExecute handler
		/// further down.
		/// </summary>
		public static RoutedCommand SelectAllCommand = new RoutedCommand();

		public static RoutedCommand ClearAllCommand = new RoutedCommand();

		public static RoutedCommand ExportCommand = new RoutedCommand();

		public static RoutedCommand CloseCommand = new RoutedCommand();

		/// <summary>
		/// The exported kind. It defaults to Table, and the constructor sets it for every instance.
		/// </summary>
		public static readonly DependencyProperty ExportObjectProperty = DependencyProperty.Register("ExportObject", typeof(Export.EnumExportObject), typeof(Export), new PropertyMetadata(Export.EnumExportObject.Table));

		/// <summary>
		/// Display strings of the EnumGroup values, built on first load and used as the items of
		/// the group combo box editor.
		/// </summary>
		private static readonly DependencyProperty GroupItemsProperty = DependencyProperty.Register("GroupItems", typeof(List<string>), typeof(Export));

		/// <summary>
		/// Target file path, read by validation, loading, capacity checks and export.
		/// </summary>
		private static readonly DependencyProperty ExportFilePathProperty = DependencyProperty.Register("ExportFilePath", typeof(string), typeof(Export));

		/// <summary>
		/// Replaced in the constructor by SetStringResource with the localized name of the exported
		/// kind, which is then substituted into titles, headers and messages.
		/// </summary>
		private string m_sExportObjectString = "!テーブル";

		/// <summary>
		/// Set after the first Loaded event so the rows are built only once, even if Loaded fires
		/// again.
		/// </summary>
		private bool m_bInitialLoad;

		/// <summary>
		/// Items source of the grid. The same list instance is passed to the worker, which writes
		/// Status on its items from the worker thread.
		/// </summary>
		private List<Export.ExportItem> m_oExportList = new List<Export.ExportItem>();

		/// <summary>
		/// Each stream field pairs with the MLFile field of the same kind below. The stream stays
		/// open from load or creation until the matching Close method nulls both.
		/// </summary>
		private FileStream m_oGlobalInformationFileStream;

		private FileStream m_oGlobalTableFileStream;

		private FileStream m_oGlobalCheckTableFileStream;

		/// <summary>
		/// Names already in the target file. A ticked row whose export name is in this list fails
		/// validation. It is rebuilt after a path change and after every export run.
		/// </summary>
		private List<string> m_oUsedNameList = new List<string>();

		private MLFile m_oGlobalInformationFile;

		private MLFile m_oGlobalTableFile;

		private MLFile m_oGlobalCheckTableFile;

		/// <summary>
		/// One worker per dialog. The constructor enables progress reporting and cancellation and
		/// attaches handlers for a single kind.
		/// </summary>
		private BackgroundWorker m_bgwExportTask = new BackgroundWorker();

		/// <summary>
		/// Last validated absolute path and the error text it produced. Together they let
		/// validation of an unchanged path reuse the earlier verdict without reloading the file.
		/// </summary>
		private string m_sOldFilePath = string.Empty;

		private string m_sOldFilePathValidationError = string.Empty;

		/// <summary>
		/// Ensures the Dispose path closes the files only on its first call.
		/// </summary>
		private bool m_bDisposed;

		public Export.EnumExportObject ExportObject
		{
			get
			{
				return (Export.EnumExportObject)base.GetValue(Export.ExportObjectProperty);
			}
			private set
			{
				base.SetValue(Export.ExportObjectProperty, value);
			}
		}

		private List<string> GroupItems
		{
			get
			{
				return base.GetValue(Export.GroupItemsProperty) as List<string>;
			}
			set
			{
				base.SetValue(Export.GroupItemsProperty, value);
			}
		}

		private string ExportFilePath
		{
			get
			{
				return base.GetValue(Export.ExportFilePathProperty) as string;
			}
			set
			{
				base.SetValue(Export.ExportFilePathProperty, value);
			}
		}

		private string ExportObjectString
		{
			get
			{
				return this.m_sExportObjectString;
			}
		}

		/// <summary>
		/// Attaches the worker's three events only to the handlers of the chosen kind, so one
		/// dialog instance exports only one kind. An undefined value throws before ExportObject is
		/// set. ExportObject must be assigned before SetStringResource, which branches on it.
		/// </summary>
		public Export(Export.EnumExportObject eExportObject)
		{
			this.InitializeComponent();
			// Any exception that reaches this dispatcher unhandled first releases the open target
			// streams (see Dispatcher_UnhandledException).
			base.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
			this.m_bgwExportTask.WorkerReportsProgress = true;
			this.m_bgwExportTask.WorkerSupportsCancellation = true;
			switch (eExportObject)
			{
			case Export.EnumExportObject.Table:
				this.m_bgwExportTask.DoWork += new DoWorkEventHandler(this.m_bgwExportTask_Table_DoWork);
				this.m_bgwExportTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_bgwExportTask_Table_RunWorkerCompleted);
				this.m_bgwExportTask.ProgressChanged += new ProgressChangedEventHandler(this.m_bgwExportTask_Table_ProgressChanged);
				base.HelpId = "MLDesign_Dialog_Table_Export";
				break;
			case Export.EnumExportObject.CheckTable:
				this.m_bgwExportTask.DoWork += new DoWorkEventHandler(this.m_bgwExportTask_CheckTable_DoWork);
				this.m_bgwExportTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_bgwExportTask_CheckTable_RunWorkerCompleted);
				this.m_bgwExportTask.ProgressChanged += new ProgressChangedEventHandler(this.m_bgwExportTask_CheckTable_ProgressChanged);
				base.HelpId = "MLDesign_Dialog_CheckTable_Export";
				break;
			case Export.EnumExportObject.Graphic:
				this.m_bgwExportTask.DoWork += new DoWorkEventHandler(this.m_bgwExportTask_Graphic_DoWork);
				this.m_bgwExportTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_bgwExportTask_Graphic_RunWorkerCompleted);
				this.m_bgwExportTask.ProgressChanged += new ProgressChangedEventHandler(this.m_bgwExportTask_Graphic_ProgressChanged);
				base.HelpId = "MLDesign_Dialog_Graphic_Export";
				break;
			default:
				throw new InvalidOperationException();
			}
			this.ExportObject = eExportObject;
			this.SetStringResource();
		}

		/// <summary>
		/// The finalizer runs the same close steps, because Dispose does not branch on its
		/// argument.
		/// </summary>
		~Export()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The first call closes the table, check table and information targets; the flag makes
		/// later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (!this.m_bDisposed)
			{
				this.CloseGlobalTableFile();
				this.CloseGlobalCheckTableFile();
				this.CloseGlobalInformationFile();
			}
			this.m_bDisposed = true;
		}

		/// <summary>
		/// Runs the pre-export checks in order and returns true as soon as one fails, after telling
		/// the user and moving focus; false means export may start. The order is: the path editor's
		/// own error, an empty path, the first row with a name error, the target file's capacity,
		/// and confirmation to create a file that does not exist. Cancelling that last prompt also
		/// stops the export.
		/// </summary>
		private bool ShowMessageBox()
		{
			if (this.bteExportFile.ShowMessageBox())
			{
				this.bteExportFile.Focus();
				return true;
			}
			// This runs only when the path editor reports no error of its own.
			if (string.IsNullOrEmpty(this.ExportFilePath))
			{
				MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_NotInputPath"), MessageBoxButton.OK, null, "#AppName#");
				this.bteExportFile.Focus();
				return true;
			}
			// Revalidates all rows and redraws the grid first, so the loop below sees current
			// messages, including those caused by edits since the last check.
			this.DoValidateExportList();
			this.grdCtrl.RefreshData();
			// num counts every ticked row. num2 to num4 count ticked graphics per group, because
			// graphic limits apply to each group separately rather than to the whole file.
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			foreach (Export.ExportItem current in this.m_oExportList)
			{
				// The first invalid row in list order is reported and its export name cell is
				// focused; later rows are not looked at. Unticked rows always carry an empty
				// message, so they never stop export.
				if (!string.IsNullOrEmpty(current.InvalidNameMessage))
				{
					MessageBoxBase.ShowWarnningLevelMessage(current.InvalidNameMessage, MessageBoxButton.OK, null, "#AppName#");
					Keyboard.Focus(this.grdView);
					if (this.grdView.SetGridFocus(current))
					{
						this.grdView.FocusedColumn = this.colExportName;
					}
					return true;
				}
				if (current.IsSelect)
				{
					num++;
					if (this.ExportObject == Export.EnumExportObject.Graphic)
					{
						if (current.ExportGroup == EnumGroup.Group0)
						{
							num2++;
						}
						else if (current.ExportGroup == EnumGroup.Group1)
						{
							num3++;
						}
						else if (current.ExportGroup == EnumGroup.Group2)
						{
							num4++;
						}
					}
				}
			}
		    switch (this.ExportObject)
		    {
		        case Export.EnumExportObject.Table:
		        {
		            // Tables already in the loaded file plus ticked rows must not exceed the
		            // limit, and the message offers the remaining room. For example, with a limit
		            // of 10 and 7 tables in the file, ticking 4 gives 11 > 10 and the message
		            // reports 3. A file that is not loaded counts as empty.
		            int num5 = 0;
		            if (this.m_oGlobalTableFile is {} && this.m_oGlobalTableFile.Tables is {})
		            {
		                num5 = this.m_oGlobalTableFile.Tables.Count;
		            }
		            if (num5 + num > Manager.Table.MaxTableCount)
		            {
		                MessageBoxBase.ShowWarnningLevelMessage(
		                    base.GetString("MessageBoxText.W_OverExportMaxCount",
		                        this.ExportObjectString, Manager.Table.MaxTableCount - num5),
		                    MessageBoxButton.OK, null, "#AppName#");
		                return true;
		            }
		            break;
		        }
		        case Export.EnumExportObject.CheckTable:
		        {
		            // Same rule as for tables, using the check table limit and the check tables in
		            // the loaded file.
		            int num6 = 0;
		            if (this.m_oGlobalCheckTableFile is {} && this.m_oGlobalCheckTableFile.CheckTables is {})
		            {
		                num6 = this.m_oGlobalCheckTableFile.CheckTables.Count;
		            }
		            if (num6 + num > Manager.CheckTable.MaxCheckTableCount)
		            {
		                MessageBoxBase.ShowWarnningLevelMessage(
		                    base.GetString("MessageBoxText.W_OverExportMaxCount",
		                        this.ExportObjectString, Manager.CheckTable.MaxCheckTableCount - num6),
		                    MessageBoxButton.OK, null, "#AppName#");
		                return true;
		            }
		            break;
		        }
		        case Export.EnumExportObject.Graphic:
		        {
		            // Each group is checked against the per-group limit in the order Group0,
		            // Group1, Group2. The first group that overflows is reported with its display
		            // name and the room left in it, and later groups are not checked.
		            int num7 = 0;
		            int num8 = 0;
		            int num9 = 0;
		            if (this.m_oGlobalInformationFile is {} && this.m_oGlobalInformationFile.Graphics is {})
		            {
		                num7 = this.m_oGlobalInformationFile.Graphics.GetGraphics(EnumGroup.Group0).Count;
		                num8 = this.m_oGlobalInformationFile.Graphics.GetGraphics(EnumGroup.Group1).Count;
		                num9 = this.m_oGlobalInformationFile.Graphics.GetGraphics(EnumGroup.Group2).Count;
		            }
		            if (num7 + num2 > Manager.Graphic.MaxGraphicCountPerGroup)
		            {
		                MessageBoxBase.ShowWarnningLevelMessage(
		                    base.GetString("MessageBoxText.W_OverExportGroupMaxCount",
		                        this.ExportObjectString,
		                        DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group0),
		                        Manager.Graphic.MaxGraphicCountPerGroup - num7), MessageBoxButton.OK, null, "#AppName#");
		                return true;
		            }
		            if (num8 + num3 > Manager.Graphic.MaxGraphicCountPerGroup)
		            {
		                MessageBoxBase.ShowWarnningLevelMessage(
		                    base.GetString("MessageBoxText.W_OverExportGroupMaxCount",
		                        this.ExportObjectString,
		                        DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group1),
		                        Manager.Graphic.MaxGraphicCountPerGroup - num8),
		                    MessageBoxButton.OK, null, "#AppName#");
		                return true;
		            }
		            if (num9 + num4 > Manager.Graphic.MaxGraphicCountPerGroup)
		            {
		                MessageBoxBase.ShowWarnningLevelMessage(
		                    base.GetString("MessageBoxText.W_OverExportGroupMaxCount",
		                        this.ExportObjectString,
		                        DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group2),
		                        Manager.Graphic.MaxGraphicCountPerGroup - num9), MessageBoxButton.OK, null, "#AppName#");
		                return true;
		            }
		            break;
		        }
		    }
		    // A target that does not exist is created only after confirmation. Creation happens
		    // later: in ExportTable or ExportCheckTable, or for graphics when the completion
		    // handler saves.
		    if (!System.IO.File.Exists(this.ExportFilePath))
			{
				if (MessageBoxBase.ShowQuestionLevelMessage
                        (base.GetString("MessageBoxText.Q_CreatePrompt"), MessageBoxButton.OKCancel, null,
					"#AppName#") != MessageBoxResult.OK)
				{
					this.bteExportFile.Focus();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resolves the localized kind name first, because the label, window title and both column
		/// headers are formatted with it. Graphics use their own label resource.
		/// </summary>
		private void SetStringResource()
		{
			switch (this.ExportObject)
			{
			case Export.EnumExportObject.Table:
				this.m_sExportObjectString = base.GetString("ExportObject.Table");
				this.lblExportSetting.Content = base.GetString("LblExportSetting.Content", this.ExportObjectString);
				break;
			case Export.EnumExportObject.CheckTable:
				this.m_sExportObjectString = base.GetString("ExportObject.CheckTable");
				this.lblExportSetting.Content = base.GetString("LblExportSetting.Content", this.ExportObjectString);
				break;
			case Export.EnumExportObject.Graphic:
				this.m_sExportObjectString = base.GetString("ExportObject.Graphic");
				this.lblExportSetting.Content = base.GetString("LblExportSettingGraphic.Content", this.ExportObjectString);
				break;
			}
			base.Title = base.GetString("Window.Title", this.ExportObjectString);
			this.colOriginalName.Header = base.GetString("ColOriginalName.Header", this.ExportObjectString);
			this.colExportName.Header = base.GetString("ColExportName.Header", this.ExportObjectString);
		}

		/// <summary>
		/// Reloads the target file for the current kind and replaces the used name list with its
		/// names. The list stays empty when the path has a validation error, when the file does not
		/// exist (any previously open target of that kind is then closed), when loading fails or is
		/// cancelled at the version prompt, or when the file holds no objects. A successful load
		/// keeps the stream open for the later export.
		/// </summary>
		private void RefreshUsedNameList()
		{
			this.m_oUsedNameList = new List<string>();
			// Starts as Error, so a file that is not loaded never fills the name list.
			EnumResult enumResult = EnumResult.Error;
			string empty = string.Empty;
			if (!this.bteExportFile.HasValidationError)
			{
				if (this.ExportObject == Export.EnumExportObject.Table)
				{
					if (System.IO.File.Exists(this.ExportFilePath))
					{
						enumResult = this.LoadGlobalTableFile(out empty);
					}
					else
					{
						this.CloseGlobalTableFile();
					}
					// Checking Count before GetNames leaves the fresh empty list in place for a
					// file without tables.
					if (enumResult == EnumResult.OK && this.m_oGlobalTableFile is {} && this.m_oGlobalTableFile.Tables is {} && this.m_oGlobalTableFile.Tables.Count > 0)
					{
						this.m_oUsedNameList = this.m_oGlobalTableFile.Tables.GetNames();
						return;
					}
				}
				else if (this.ExportObject == Export.EnumExportObject.CheckTable)
				{
					if (System.IO.File.Exists(this.ExportFilePath))
					{
						enumResult = this.LoadGlobalCheckTableFile(out empty);
					}
					else
					{
						this.CloseGlobalCheckTableFile();
					}
					if (enumResult == EnumResult.OK && this.m_oGlobalCheckTableFile is {} && this.m_oGlobalCheckTableFile.CheckTables is {} && this.m_oGlobalCheckTableFile.CheckTables.Count > 0)
					{
						this.m_oUsedNameList = this.m_oGlobalCheckTableFile.CheckTables.GetNames();
						return;
					}
				}
				else if (this.ExportObject == Export.EnumExportObject.Graphic)
				{
					if (System.IO.File.Exists(this.ExportFilePath))
					{
						enumResult = this.LoadGlobalInformationFile(out empty);
					}
					else
					{
						this.CloseGlobalInformationFile();
					}
					if (enumResult == EnumResult.OK && this.m_oGlobalInformationFile is {} && this.m_oGlobalInformationFile.Graphics is {} && this.m_oGlobalInformationFile.Graphics.Count > 0)
					{
						this.m_oUsedNameList = this.m_oGlobalInformationFile.Graphics.GetNames();
					}
				}
			}
		}

		/// <summary>
		/// Validates every row in list order; a null or empty list does nothing.
		/// </summary>
		private void DoValidateExportList()
		{
			if (this.m_oExportList != null && this.m_oExportList.Count > 0)
			{
				using (List<Export.ExportItem>.Enumerator enumerator = this.m_oExportList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Export.ExportItem current = enumerator.Current;
						this.DoValidateExportItem(current);
					}
				}
			}
		}

		/// <summary>
		/// Sets InvalidNameMessage to the text of the first rule that fails, or to empty. Unticked
		/// rows always end with an empty message. A ticked row must have a name of 1 to 128
		/// characters accepted by LibUI.ValidateString, must not be blank after trimming spaces,
		/// must be unique among all rows and must not already exist in the target file.
		/// </summary>
		private void DoValidateExportItem(Export.ExportItem oItem)
		{
			if (oItem is {})
			{
				if (oItem.IsSelect)
				{
					string text;
					if (LibUI.ValidateString(oItem.ExportName, false, new int?(1), new int?(128), EnumValidateType.None, base.GetString("ItemName.ExportName", this.ExportObjectString), out text) != EnumValidateResult.OK)
					{
						oItem.InvalidNameMessage = text;
						return;
					}
					// The length check accepts names made of spaces. Trimming half-width spaces
					// and then ideographic spaces catches a name such as three half-width spaces,
					// which trims to empty.
					if (!string.IsNullOrEmpty(oItem.ExportName) && string.IsNullOrEmpty(oItem.ExportName.Trim(new char[] { ' ' }).Trim(new char[] { '　'})))
					{
						oItem.InvalidNameMessage = base.GetString("Validate.InvalidName", this.ExportObjectString);
						return;
					}
					// Counts matches over all rows, ticked or not, including this row itself, so a
					// count above one means a clash. For example, a ticked row named A and an
					// unticked row named A make the ticked row fail, while the unticked row stays
					// clear because it skips these checks.
					if (this.m_oExportList.Where((Export.ExportItem oExportItem) => oExportItem.ExportName == oItem.ExportName).Count<Export.ExportItem>() > 1)
					{
						oItem.InvalidNameMessage = base.GetString("Validate.MultipleName", this.ExportObjectString);
						return;
					}
					// List.Contains compares with the default string equality, so the match is
					// exact and case-sensitive.
					if (this.m_oUsedNameList.Contains(oItem.ExportName))
					{
						oItem.InvalidNameMessage = base.GetString("Validate.ExistedName", oItem.ExportName);
						return;
					}
				}
				oItem.InvalidNameMessage = string.Empty;
			}
		}

		/// <summary>
		/// Creates the target file only when no table stream is open, which is the case after
		/// confirming a path that did not exist; an existing file was already opened by
		/// RefreshUsedNameList. If creation fails, every ticked row shows the error as its status
		/// and the worker is not started. Otherwise the worker receives the row list itself as its
		/// argument.
		/// </summary>
		private void ExportTable()
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			if (this.m_oGlobalTableFileStream == null)
			{
				// On success the new stream and file land directly in the fields, so the worker
				// adds to this object and the completion handler saves through this stream.
				enumResult = Manager.File.CreateGlobalTableFile(this.ExportFilePath, out this.m_oGlobalTableFileStream, out this.m_oGlobalTableFile, out text);
				if (enumResult != EnumResult.OK)
				{
					text = base.GetString("Status.Error", text);
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect && enumResult != EnumResult.OK)
						{
							current.Status = text;
						}
					}
					this.grdCtrl.RefreshData();
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					return;
				}
			}
			this.m_bgwExportTask.RunWorkerAsync(this.m_oExportList);
		}

		/// <summary>
		/// Same flow as ExportTable, creating a check table file when none is open.
		/// </summary>
		private void ExportCheckTable()
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			if (this.m_oGlobalCheckTableFileStream == null)
			{
				enumResult = Manager.File.CreateGlobalCheckTableFile(this.ExportFilePath, out this.m_oGlobalCheckTableFileStream, out this.m_oGlobalCheckTableFile, out text);
				if (enumResult != EnumResult.OK)
				{
					text = base.GetString("Status.Error", text);
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect && enumResult != EnumResult.OK)
						{
							current.Status = text;
						}
					}
					this.grdCtrl.RefreshData();
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					return;
				}
			}
			this.m_bgwExportTask.RunWorkerAsync(this.m_oExportList);
		}

		/// <summary>
		/// Same flow as ExportTable, except that the creation call takes no path and returns no
		/// stream. The information file exists only in memory and the stream field stays null; the
		/// completion handler uses that null to choose CreateAndSaveGlobalInformationFile, which
		/// writes to the path.
		/// </summary>
		private void ExportGraphic()
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			if (this.m_oGlobalInformationFileStream == null)
			{
				enumResult = Manager.File.CreateGlobalInformationFile(out this.m_oGlobalInformationFile, out text);
				if (enumResult != EnumResult.OK)
				{
					text = base.GetString("Status.Error", text);
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect && enumResult != EnumResult.OK)
						{
							current.Status = text;
						}
					}
					this.grdCtrl.RefreshData();
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					return;
				}
			}
			this.m_bgwExportTask.RunWorkerAsync(this.m_oExportList);
		}

		/// <summary>
		/// Closes any open information file first so only one stream is held, then loads the path
		/// into the stream and file fields. A load failure is shown and its result returned. When
		/// the file's version differs from the application's (FileVersion for MLV5 files,
		/// MLFileVersion for MLV6 files), the user is asked whether to continue.
		/// </summary>
		private EnumResult LoadGlobalInformationFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.CloseGlobalInformationFile();
			EnumResult enumResult = Manager.File.LoadGlobalInformationFile(this.ExportFilePath, out this.m_oGlobalInformationFileStream, out this.m_oGlobalInformationFile, out sMessage);
			if (enumResult != EnumResult.OK)
			{
				MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
			}
			else if ((this.m_oGlobalInformationFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && this.m_oGlobalInformationFile.FileVersion != MLFile.ApplicationFileVersion) || (this.m_oGlobalInformationFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && this.m_oGlobalInformationFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6))
			{
				// Cancel closes the file again and returns Cancel. No names are read then, and
				// ExportCommandCanExecute keeps export off because the existing file is not open.
				if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString("MessageBoxText.Q_VersionNotEquel"), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
				{
					this.CloseGlobalInformationFile();
					return EnumResult.Cancel;
				}
			}
			return enumResult;
		}

		/// <summary>
		/// Saves through the stream opened when an existing file was loaded, after stamping it with
		/// the current project's output format and version.
		/// </summary>
		private EnumResult SaveGlobalInformationFile(out string sMessage)
		{
			sMessage = string.Empty;
			// The creator product and version are stamped from the current layout's output
			// settings on every save. For an MLV6 file, FileVersion is pinned to the
			// application version and the output version goes into MLFileVersion instead.
			this.m_oGlobalInformationFile.CreatorProductName = Manager.File.MLFile.FileInfoSettings.FileFormat.ToString();
			this.m_oGlobalInformationFile.FileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			if (this.m_oGlobalInformationFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
			{
				this.m_oGlobalInformationFile.FileVersion = MLFile.ApplicationFileVersion;
				this.m_oGlobalInformationFile.MLFileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			}
			// An update history entry built from the current project's settings is recorded in the
			// file before it is written.
			UpdateHistoryItem updateHistoryItem = Manager.File.CreateUpdateHistoryItem(Manager.File.MLFile.FileInfoSettings, false);
			this.m_oGlobalInformationFile.SetUpdateHistory(updateHistoryItem);
			return Manager.File.SaveGlobalInformationFile(this.m_oGlobalInformationFileStream, this.m_oGlobalInformationFile, out sMessage);
		}

		/// <summary>
		/// Used when the graphics target did not exist. It stamps the version and history like
		/// SaveGlobalInformationFile, then writes the in-memory file to ExportFilePath and receives
		/// the new open stream in the stream field, so a later export in the same dialog saves
		/// through that stream.
		/// </summary>
		private EnumResult CreateAndSaveGlobalInformationFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.m_oGlobalInformationFile.CreatorProductName = Manager.File.MLFile.FileInfoSettings.FileFormat.ToString();
			this.m_oGlobalInformationFile.FileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			if (this.m_oGlobalInformationFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
			{
				this.m_oGlobalInformationFile.FileVersion = MLFile.ApplicationFileVersion;
				this.m_oGlobalInformationFile.MLFileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			}
			UpdateHistoryItem updateHistoryItem = Manager.File.CreateUpdateHistoryItem(Manager.File.MLFile.FileInfoSettings, false);
			this.m_oGlobalInformationFile.SetUpdateHistory(updateHistoryItem);
			// Close acts only when a stream is open. The file built by ExportGraphic has none, so
			// m_oGlobalInformationFile stays in place for the save below.
			this.CloseGlobalInformationFile();
			EnumResult result = Manager.File.SaveGlobalInformationFile(this.ExportFilePath, this.m_oGlobalInformationFile, out this.m_oGlobalInformationFileStream, out sMessage);
			var fileName = this.ExportFilePath;
			// When the path is on the server, the file is marked for upload and synced on a thread
			// pool task that is not awaited. The dialog therefore does not wait for the upload,
			// and the method returns the local save result.
			if (CommonIO.IsItemInServer(fileName))
			{
			    CommonIO.MarkFileForUpload(fileName);
			    Task.Run(() =>
			    {
			        SasIO.SyncItem(fileName, EnumSyncType.Upload);
			    });
			}
			return result;
		}

		/// <summary>
		/// Releases the stream and forgets the file object. When no stream is open nothing changes,
		/// so an in-memory file without a stream survives this call.
		/// </summary>
		private void CloseGlobalInformationFile()
		{
			if (this.m_oGlobalInformationFileStream is {})
			{
				Library.CloseMLFile(this.m_oGlobalInformationFileStream);
				this.m_oGlobalInformationFileStream = null;
				this.m_oGlobalInformationFile = null;
			}
		}

		/// <summary>
		/// Same flow as LoadGlobalInformationFile, reading a table file into the table fields.
		/// </summary>
		private EnumResult LoadGlobalTableFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.CloseGlobalTableFile();
			EnumResult enumResult = Manager.File.LoadGlobalTableFile(this.ExportFilePath, out this.m_oGlobalTableFileStream, out this.m_oGlobalTableFile, out sMessage);
			if (enumResult != EnumResult.OK)
			{
				// For tables, the warning adds a leading W_CannotGlobalTable line ahead of the
				// loader's message.
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine(base.GetString("MessageBoxText.W_CannotGlobalTable"));
				stringBuilder.Append(sMessage);
				MessageBoxBase.ShowWarnningLevelMessage(stringBuilder.ToString(), MessageBoxButton.OK, null, "#AppName#");
			}
			else if ((this.m_oGlobalTableFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && this.m_oGlobalTableFile.FileVersion != MLFile.ApplicationFileVersion) || (this.m_oGlobalTableFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && this.m_oGlobalTableFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6))
			{
				if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString("MessageBoxText.Q_VersionNotEquel"), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
				{
					this.CloseGlobalTableFile();
					return EnumResult.Cancel;
				}
			}
			return enumResult;
		}

		/// <summary>
		/// Stamps the creator and version the same way the information file save does and writes
		/// through the open stream. It then runs the server upload check on the stream's file name.
		/// </summary>
		private EnumResult SaveGlobalTableFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.m_oGlobalTableFile.CreatorProductName = Manager.File.MLFile.FileInfoSettings.FileFormat.ToString();
			this.m_oGlobalTableFile.FileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			if (this.m_oGlobalTableFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
			{
				this.m_oGlobalTableFile.FileVersion = MLFile.ApplicationFileVersion;
				this.m_oGlobalTableFile.MLFileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			}
			UpdateHistoryItem updateHistoryItem = Manager.File.CreateUpdateHistoryItem(Manager.File.MLFile.FileInfoSettings, false);
			this.m_oGlobalTableFile.SetUpdateHistory(updateHistoryItem);
            var result = Manager.File.SaveGlobalTableFile(this.m_oGlobalTableFileStream, this.m_oGlobalTableFile, out sMessage);
            // The name is taken from the stream that was just written, so it is the file actually
            // saved; the stream stays open afterwards.
            var fileName = this.m_oGlobalTableFileStream.Name;
            if (CommonIO.IsItemInServer(fileName))
            {
                CommonIO.MarkFileForUpload(fileName);
                Task.Run(() =>
                {
                    SasIO.SyncItem(fileName, EnumSyncType.Upload);
                });
            }
            return result;
		}

		/// <summary>
		/// Same release rule as CloseGlobalInformationFile, for the table target.
		/// </summary>
		private void CloseGlobalTableFile()
		{
			if (this.m_oGlobalTableFileStream is {})
			{
				Library.CloseMLFile(this.m_oGlobalTableFileStream);
				this.m_oGlobalTableFileStream = null;
				this.m_oGlobalTableFile = null;
			}
		}

		/// <summary>
		/// Same flow as LoadGlobalTableFile, for a check table file, with a
		/// W_CannotGlobalCheckTable heading on failure.
		/// </summary>
		private EnumResult LoadGlobalCheckTableFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.CloseGlobalCheckTableFile();
			EnumResult enumResult = Manager.File.LoadGlobalCheckTableFile(this.ExportFilePath, out this.m_oGlobalCheckTableFileStream, out this.m_oGlobalCheckTableFile, out sMessage);
			if (enumResult != EnumResult.OK)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine(base.GetString("MessageBoxText.W_CannotGlobalCheckTable"));
				stringBuilder.Append(sMessage);
				MessageBoxBase.ShowWarnningLevelMessage(stringBuilder.ToString(), MessageBoxButton.OK, null, "#AppName#");
			}
			else if ((this.m_oGlobalCheckTableFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && this.m_oGlobalCheckTableFile.FileVersion != MLFile.ApplicationFileVersion) || (this.m_oGlobalCheckTableFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && this.m_oGlobalCheckTableFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6))
			{
				if (MessageBoxBase.ShowQuestionLevelMessage(base.GetString("MessageBoxText.Q_VersionNotEquel"), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
				{
					this.CloseGlobalCheckTableFile();
					return EnumResult.Cancel;
				}
			}
			return enumResult;
		}

		/// <summary>
		/// Same save-and-upload sequence as SaveGlobalTableFile, for the check table target.
		/// </summary>
		private EnumResult SaveGlobalCheckTableFile(out string sMessage)
		{
			sMessage = string.Empty;
			this.m_oGlobalCheckTableFile.CreatorProductName = Manager.File.MLFile.FileInfoSettings.FileFormat.ToString();
			this.m_oGlobalCheckTableFile.FileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			if (this.m_oGlobalCheckTableFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
			{
				this.m_oGlobalCheckTableFile.FileVersion = MLFile.ApplicationFileVersion;
				this.m_oGlobalCheckTableFile.MLFileVersion = (int)Manager.File.MLFile.FileInfoSettings.OutputFileVersion;
			}
			UpdateHistoryItem updateHistoryItem = Manager.File.CreateUpdateHistoryItem(Manager.File.MLFile.FileInfoSettings, false);
			this.m_oGlobalCheckTableFile.SetUpdateHistory(updateHistoryItem);
            var result = Manager.File.SaveGlobalCheckTableFile(this.m_oGlobalCheckTableFileStream, this.m_oGlobalCheckTableFile, out sMessage);
            var fileName = this.m_oGlobalCheckTableFileStream.Name;
            if (CommonIO.IsItemInServer(fileName))
            {
                CommonIO.MarkFileForUpload(fileName);
                Task.Run(() =>
                {
                    SasIO.SyncItem(fileName, EnumSyncType.Upload);
                });
            }
            return result;
		}

		/// <summary>
		/// Same release rule as the other Close methods, for the check table target.
		/// </summary>
		private void CloseGlobalCheckTableFile()
		{
			if (this.m_oGlobalCheckTableFileStream is {})
			{
				Library.CloseMLFile(this.m_oGlobalCheckTableFileStream);
				this.m_oGlobalCheckTableFileStream = null;
				this.m_oGlobalCheckTableFile = null;
			}
		}

		/// <summary>
		/// Builds one unticked row per project object of the dialog's kind, with the export name
		/// starting as the original name. It then binds the list to the grid, sizes the tick column
		/// and focuses the path box. The finally sets the flag even if building throws, so a failed
		/// first load is not repeated on a later Loaded event.
		/// </summary>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!this.m_bInitialLoad)
				{
					// Group display strings are built for every kind, although only the graphics
					// grid uses the group column.
					this.GroupItems = DisplayStringAttributeGraphic.CreateStringsForEnum(typeof(EnumGroup));
					this.m_oExportList = new List<Export.ExportItem>();
					if (this.ExportObject == Export.EnumExportObject.Table)
					{
						ArrayOfTable tables = TELRIVIA.MLV5.MLDesign.Manager.Table.GetTables();
						if (tables is {} && tables.Count > 0)
						{
							foreach (Common.Table.Data.Table current in tables)
							{
								Export.ExportItem item = new Export.ExportItem
								{
									IsSelect = false,
									OriginalName = current.Name,
									ExportName = current.Name,
									Status = string.Empty
								};
								this.m_oExportList.Add(item);
							}
						}
					}
					else if (this.ExportObject == Export.EnumExportObject.CheckTable)
					{
						Common.CheckTable.Data.ArrayOfCheckTable checkTables = Manager.CheckTable.GetCheckTables();
						if (checkTables is {} && checkTables.Count > 0)
						{
							foreach (Common.CheckTable.Data.CheckTable current2 in checkTables)
							{
								Export.ExportItem item2 = new Export.ExportItem
								{
									IsSelect = false,
									OriginalName = current2.Name,
									ExportName = current2.Name,
									Status = string.Empty
								};
								this.m_oExportList.Add(item2);
							}
						}
					}
					else if (this.ExportObject == Export.EnumExportObject.Graphic)
					{
						// Graphics rows also set ExportGroup to Group0 explicitly, which is where
						// the per-group counts start.
						ArrayOfGraphic graphics = Manager.Graphic.GetGraphics();
						if (graphics is {} && graphics.Count > 0)
						{
							foreach (Common.Graphic.Data.Graphic current3 in graphics)
							{
								Export.ExportItem item3 = new Export.ExportItem
								{
									IsSelect = false,
									OriginalName = current3.Name,
									ExportGroup = EnumGroup.Group0,
									ExportName = current3.Name,
									Status = string.Empty
								};
								this.m_oExportList.Add(item3);
							}
						}
						// If the project already has a shared information file, its absolute path
						// is placed in the path box as the default target and committed, as with a
						// browsed path.
						if (Manager.File.HasGlobal)
						{
							this.bteExportFile.EditValue = Manager.File.GetAbsoluteFilePath(Manager.Design.Settings.GlobalInformationFile);
							this.bteExportFile.UpdateSource(false, false);
						}
					}
					// The grid holds the same list instance the worker later receives, so status
					// written by the worker shows up when a row is refreshed.
					this.grdCtrl.ItemsSource = this.m_oExportList;
					this.grdView.BestFitColumn(this.colIsSelect);
					this.bteExportFile.Focus();
				}
			}
			finally
			{
				this.m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// Closes all target streams when an exception reaches the dispatcher unhandled. Handled is
		/// not set, so the exception continues as before.
		/// </summary>
		private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			this.CloseGlobalTableFile();
			this.CloseGlobalCheckTableFile();
			this.CloseGlobalInformationFile();
		}

		/// <summary>
		/// Closing is refused while the worker runs, because OnClosed would close the streams that
		/// the completion handler still saves through.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (this.m_bgwExportTask is {} && this.m_bgwExportTask.IsBusy)
			{
				e.Cancel = true;
				return;
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// Each Close method does nothing once its stream is null, so repeating them here after
		/// CloseCommandExecuted has no further effect.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			this.CloseGlobalTableFile();
			this.CloseGlobalCheckTableFile();
			this.CloseGlobalInformationFile();
			base.OnClosed(e);
		}

		/// <summary>
		/// Runs on a worker thread. The first pass clears the status of every row. The second pass
		/// clones each ticked source table, renames it and adds it to the in-memory target file;
		/// saving is left to the completion handler. ReportProgress carries the row's list index,
		/// not a percentage, and the ProgressChanged handler maps it back to a grid row.
		/// </summary>
		private void m_bgwExportTask_Table_DoWork(object sender, DoWorkEventArgs e)
		{
			// Copies the UI thread's cultures so that GetString returns the status texts in the
			// dialog's language.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
			List<Export.ExportItem> list = e.Argument as List<Export.ExportItem>;
			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			for (int i = 0; i < list.Count; i++)
			{
				// Cancellation is checked before each row. Rows added before a cancellation stay
				// in the in-memory file, and the completion handler then skips saving.
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem = list[i];
				if (exportItem is {})
				{
					exportItem.Status = string.Empty;
					backgroundWorker.ReportProgress(i);
				}
			}
			ArrayOfTable tables = TELRIVIA.MLV5.MLDesign.Manager.Table.GetTables();
			for (int j = 0; j < list.Count; j++)
			{
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem2 = list[j];
				if (exportItem2 is {} && exportItem2.IsSelect)
				{
					exportItem2.Status = base.GetString("Status.Exporting");
					backgroundWorker.ReportProgress(j);
					// The pause keeps Exporting visible in the grid before the row turns Complete.
					System.Threading.Thread.Sleep(100);
					// The source is found by OriginalName among the project's current tables and
					// then cloned, so renaming changes only the copy placed in the target file.
					Common.Table.Data.Table table = tables.GetTable(exportItem2.OriginalName).Clone() as Common.Table.Data.Table;
					table.Name = exportItem2.ExportName;
					if (table.Type == EnumTableType.Comma || table.Type == EnumTableType.Tab)
					{
						// Comma and tab tables point at an external file. Their path is
						// rewritten through GetLoadSaveFilePath before it is stored in the shared
						// file.
						table.FieldSettings.FileName = Manager.File.GetLoadSaveFilePath(table.FieldSettings.FileName);
					}
					this.m_oGlobalTableFile.Tables.Add(table);
					exportItem2.Status = base.GetString("Status.Complete");
					backgroundWorker.ReportProgress(j);
				}
			}
			System.Threading.Thread.Sleep(100);
		}

		/// <summary>
		/// Same two passes as the table worker, for check tables, with no path rewriting.
		/// </summary>
		private void m_bgwExportTask_CheckTable_DoWork(object sender, DoWorkEventArgs e)
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
			List<Export.ExportItem> list = e.Argument as List<Export.ExportItem>;
			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			for (int i = 0; i < list.Count; i++)
			{
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem = list[i];
				if (exportItem is {})
				{
					exportItem.Status = string.Empty;
					backgroundWorker.ReportProgress(i);
				}
			}
			ArrayOfCheckTable checkTables = Manager.CheckTable.GetCheckTables();
			for (int j = 0; j < list.Count; j++)
			{
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem2 = list[j];
				if (exportItem2 is {} && exportItem2.IsSelect)
				{
					exportItem2.Status = base.GetString("Status.Exporting");
					backgroundWorker.ReportProgress(j);
					System.Threading.Thread.Sleep(100);
					Common.CheckTable.Data.CheckTable checkTable = checkTables.GetCheckTable(exportItem2.OriginalName).Clone() as Common.CheckTable.Data.CheckTable;
					checkTable.Name = exportItem2.ExportName;
					this.m_oGlobalCheckTableFile.CheckTables.Add(checkTable);
					exportItem2.Status = base.GetString("Status.Complete");
					backgroundWorker.ReportProgress(j);
				}
			}
			System.Threading.Thread.Sleep(100);
		}

		/// <summary>
		/// Same two passes as the table worker, for graphics. Each clone also receives a Number
		/// inside its target group.
		/// </summary>
		private void m_bgwExportTask_Graphic_DoWork(object sender, DoWorkEventArgs e)
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
			List<Export.ExportItem> list = e.Argument as List<Export.ExportItem>;
			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			for (int i = 0; i < list.Count; i++)
			{
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem = list[i];
				if (exportItem is {})
				{
					exportItem.Status = string.Empty;
					backgroundWorker.ReportProgress(i);
				}
			}
			ArrayOfGraphic graphics = Manager.Graphic.GetGraphics();
			for (int j = 0; j < list.Count; j++)
			{
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				Export.ExportItem exportItem2 = list[j];
				if (exportItem2 is {} && exportItem2.IsSelect)
				{
					exportItem2.Status = base.GetString("Status.Exporting");
					backgroundWorker.ReportProgress(j);
					System.Threading.Thread.Sleep(100);
					Common.Graphic.Data.Graphic graphic = graphics.GetGraphic(exportItem2.OriginalName).Clone() as Common.Graphic.Data.Graphic;
					graphic.Name = exportItem2.ExportName;
					// Number is the group's underlying enum value times 1000 plus the first free
					// short number the target file reports for that group. For example, a group
					// with value 2 and a first free number of 5 gives 2005. Each clone is added to
					// the file before the next row's lookup runs.
					if (exportItem2.ExportGroup == EnumGroup.Group0)
					{
						graphic.Number = (int)exportItem2.ExportGroup * 1000 + this.m_oGlobalInformationFile.Graphics.GetNonUsedShortNumbersOfGroup0()[0];
					}
					else if (exportItem2.ExportGroup == EnumGroup.Group1)
					{
						graphic.Number = (int)exportItem2.ExportGroup * 1000 + this.m_oGlobalInformationFile.Graphics.GetNonUsedShortNumbersOfGroup1()[0];
					}
					else if (exportItem2.ExportGroup == EnumGroup.Group2)
					{
						graphic.Number = (int)exportItem2.ExportGroup * 1000 + this.m_oGlobalInformationFile.Graphics.GetNonUsedShortNumbersOfGroup2()[0];
					}
					this.m_oGlobalInformationFile.Graphics.Add(graphic);
					exportItem2.Status = base.GetString("Status.Complete");
					backgroundWorker.ReportProgress(j);
				}
			}
			System.Threading.Thread.Sleep(100);
		}

		/// <summary>
		/// Runs on the UI thread. ProgressPercentage holds the list index, and redrawing that row
		/// shows the Status the worker just wrote.
		/// </summary>
		private void m_bgwExportTask_Table_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(e.ProgressPercentage));
		}

		private void m_bgwExportTask_CheckTable_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(e.ProgressPercentage));
		}

		private void m_bgwExportTask_Graphic_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(e.ProgressPercentage));
		}

		/// <summary>
		/// Runs on the UI thread after the table worker ends. An exception gives Error with its
		/// message, a cancellation gives Cancel, and otherwise the file is saved and the save's
		/// result is used. For any result but OK, every ticked row gets the cancel text or an error
		/// status; a summary message follows. Finally the used names are refreshed and the controls
		/// locked by ExportCommandExecuted are restored.
		/// </summary>
		private void m_bgwExportTask_Table_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			try
			{
				if (e.Error is {})
				{
					text = e.Error.Message;
					enumResult = EnumResult.Error;
				}
				else if (e.Cancelled)
				{
					text = base.GetString("Status.Cancel");
					enumResult = EnumResult.Cancel;
				}
				else
				{
					enumResult = EnumResult.OK;
				}
				if (enumResult == EnumResult.OK)
				{
					// Saving happens here rather than in the worker, so the file stream is written
					// only on the UI thread.
					enumResult = this.SaveGlobalTableFile(out text);
				}
				if (enumResult != EnumResult.OK)
				{
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect)
						{
							if (enumResult == EnumResult.Cancel)
							{
								current.Status = text;
							}
							else
							{
								// Line breaks are removed so a multi-line message fits in one grid
								// cell; the message box below still shows the full text.
								current.Status = base.GetString("Status.Error", text.Replace("\r", "").Replace("\n", ""));
							}
						}
					}
				}
				this.grdCtrl.RefreshData();
				switch (enumResult)
				{
				case EnumResult.OK:
					MessageBoxBase.ShowInformationLevelMessage(base.GetString("MessageBoxText.I_CompleteExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Cancel:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_CancelExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Error:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					break;
				}
				// Names are read from the in-memory file whatever the result, so names added in
				// this run count as used if the user exports again without changing the path.
				if (this.m_oGlobalTableFile is {} && this.m_oGlobalTableFile.Tables is {})
				{
					this.m_oUsedNameList = this.m_oGlobalTableFile.Tables.GetNames();
				}
			}
			finally
			{
				this.bteExportFile.IsReadOnly = false;
				this.grdView.NavigationStyle = GridViewNavigationStyle.Row;
			}
		}

		/// <summary>
		/// Same flow as the table completion handler, saving the check table file and refreshing
		/// names from it.
		/// </summary>
		private void m_bgwExportTask_CheckTable_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			try
			{
				if (e.Error is {})
				{
					text = e.Error.Message;
					enumResult = EnumResult.Error;
				}
				else if (e.Cancelled)
				{
					text = base.GetString("Status.Cancel");
					enumResult = EnumResult.Cancel;
				}
				else
				{
					enumResult = EnumResult.OK;
				}
				if (enumResult == EnumResult.OK)
				{
					enumResult = this.SaveGlobalCheckTableFile(out text);
				}
				if (enumResult != EnumResult.OK)
				{
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect)
						{
							if (enumResult == EnumResult.Cancel)
							{
								current.Status = text;
							}
							else
							{
								current.Status = base.GetString("Status.Error", text.Replace("\r", "").Replace("\n", ""));
							}
						}
					}
				}
				this.grdCtrl.RefreshData();
				switch (enumResult)
				{
				case EnumResult.OK:
					MessageBoxBase.ShowInformationLevelMessage(base.GetString("MessageBoxText.I_CompleteExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Cancel:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_CancelExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Error:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					break;
				}
				if (this.m_oGlobalCheckTableFile is {} && this.m_oGlobalCheckTableFile.CheckTables is {})
				{
					this.m_oUsedNameList = this.m_oGlobalCheckTableFile.CheckTables.GetNames();
				}
			}
			finally
			{
				this.bteExportFile.IsReadOnly = false;
				this.grdView.NavigationStyle = GridViewNavigationStyle.Row;
			}
		}

		/// <summary>
		/// Same flow as the table completion handler, except for how the graphics target is saved.
		/// </summary>
		private void m_bgwExportTask_Graphic_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			string text = string.Empty;
			EnumResult enumResult = EnumResult.Error;
			try
			{
				if (e.Error is {})
				{
					text = e.Error.Message;
					enumResult = EnumResult.Error;
				}
				else if (e.Cancelled)
				{
					text = base.GetString("Status.Cancel");
					enumResult = EnumResult.Cancel;
				}
				else
				{
					enumResult = EnumResult.OK;
				}
				if (enumResult == EnumResult.OK)
				{
					// A null stream means the target did not exist and ExportGraphic built it only
					// in memory, so it is written to the path. Otherwise it is saved through the
					// stream opened when the file was loaded.
					if (this.m_oGlobalInformationFileStream == null)
					{
						enumResult = this.CreateAndSaveGlobalInformationFile(out text);
					}
					else
					{
						enumResult = this.SaveGlobalInformationFile(out text);
					}
				}
				if (enumResult != EnumResult.OK)
				{
					foreach (Export.ExportItem current in this.m_oExportList)
					{
						if (current != null && current.IsSelect)
						{
							if (enumResult == EnumResult.Cancel)
							{
								current.Status = text;
							}
							else
							{
								current.Status = base.GetString("Status.Error", text.Replace("\r", "").Replace("\n", ""));
							}
						}
					}
				}
				this.grdCtrl.RefreshData();
				switch (enumResult)
				{
				case EnumResult.OK:
					MessageBoxBase.ShowInformationLevelMessage(base.GetString("MessageBoxText.I_CompleteExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Cancel:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_CancelExport"), MessageBoxButton.OK, null, "#AppName#");
					break;
				case EnumResult.Error:
					MessageBoxBase.ShowWarnningLevelMessage(base.GetString("MessageBoxText.W_ErrorExport", text), MessageBoxButton.OK, null, "#AppName#");
					break;
				}
				if (this.m_oGlobalInformationFile is {} && this.m_oGlobalInformationFile.Graphics is {})
				{
					this.m_oUsedNameList = this.m_oGlobalInformationFile.Graphics.GetNames();
				}
			}
			finally
			{
				this.bteExportFile.IsReadOnly = false;
				this.grdView.NavigationStyle = GridViewNavigationStyle.Row;
			}
		}

		/// <summary>
		/// Serves the unbound group column. Reading shows the row's group as its display string, or
		/// null when no row is found. Writing parses the chosen display string back into the enum.
		/// Other columns are not affected.
		/// </summary>
		private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			Export.ExportItem exportItem = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as Export.ExportItem;
			if (e.Column.Name == "colExportGroup" && e.IsGetData)
			{
				if (exportItem is {})
				{
					e.Value = DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), exportItem.ExportGroup);
					return;
				}
				e.Value = null;
				return;
			}
			else if (e.Column.Name == "colExportGroup" && e.IsSetData && exportItem is {} && e.Value is string)
			{
				exportItem.ExportGroup = (EnumGroup)DisplayStringAttributeGraphic.GetEnumValue(typeof(EnumGroup), (string)e.Value);
			}
		}

		/// <summary>
		/// Reacts only to real changes. The Equals checks are needed because != on boxed values
		/// compares references, so two equal boxed values would otherwise pass. PostEditor commits
		/// the edit into the row before the whole list is revalidated, so duplicate and used-name
		/// checks see the new tick or name at once.
		/// </summary>
		private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			if (e.Row is {} && e.Row is Export.ExportItem && e.Value != e.OldValue)
			{
				if (e.OldValue is {} && e.OldValue.Equals(e.Value))
				{
					return;
				}
				if (e.Value is {} && e.Value.Equals(e.OldValue))
				{
					return;
				}
				this.grdView.PostEditor();
				this.DoValidateExportList();
				this.grdCtrl.RefreshData();
			}
		}

		private void grdView_ShownEditor(object sender, EditorEventArgs e)
		{
			if (e.Column is null || e.Editor is null)
			{
				return;
			}
			// The group editor lists the same display strings the unbound column parses back, so
			// every choice maps to an EnumGroup value.
			if (e.Column.Name == this.colExportGroup.Name && e.Editor is ComboBoxEdit)
			{
				(e.Editor as ComboBoxEdit).ItemsSource = this.GroupItems;
			}
		}

		/// <summary>
		/// Validates the typed path before it is accepted. Converting to a relative path and back
		/// to absolute lets different spellings of one file compare equal. An empty path, or one
		/// that does not exist yet, is accepted because export can create it. An existing path is
		/// loaded once to check that its file type matches the dialog's kind, and the verdict is
		/// cached for revalidation of the same path. Any other validator result is rejected with
		/// the validator's text.
		/// </summary>
		private void bteExportFile_Validate(object sender, ValidationEventArgs e)
		{
			// Until the window is loaded, this returns without checking anything.
			if (!base.IsLoaded)
			{
				return;
			}
			string relativeFilePath = Manager.File.GetRelativeFilePath(e.Value as string);
			string text = Manager.File.GetAbsoluteFilePath(relativeFilePath);
			// flag is true when the normalized path equals the one validated last time; the stored
			// path is replaced either way.
			bool flag = Library.EqualsFilePath(text, this.m_sOldFilePath);
			this.m_sOldFilePath = text;
			string text2;
			// A minimum of 0 lets an empty path through to the Empty branch; the maximum is the
			// editor's MaxLength. ExistedFilePath makes the validator report existing (OK), absent
			// (NoExist) and empty paths separately.
			EnumValidateResult enumValidateResult = LibUI.ValidateString(text, false, new int?(0), new int?(this.bteExportFile.MaxLength), EnumValidateType.ExistedFilePath, base.GetString("ItemName.FileName"), out text2);
			switch (enumValidateResult)
			{
			case EnumValidateResult.NoExist:
				this.m_sOldFilePathValidationError = string.Empty;
				e.IsValid = true;
				return;
			case EnumValidateResult.OK:
				// The same path seen again reuses the cached verdict: valid when no error was
				// stored, otherwise the stored warning again.
				if (flag)
				{
					if (string.IsNullOrEmpty(this.m_sOldFilePathValidationError))
					{
						e.IsValid = true;
						return;
					}
					e.IsValid = false;
					e.SetError(this.m_sOldFilePathValidationError, ErrorType.Warning);
					return;
				}
				else
				{
					this.m_sOldFilePathValidationError = string.Empty;
					string empty = string.Empty;
					// The file is loaded only to read its type. A null result is treated the same
					// as a file of the wrong type.
					MLFile mLFile = Library.LoadMLFile(text, out empty);
					switch (this.ExportObject)
					{
					case Export.EnumExportObject.Table:
						if (mLFile is null || mLFile.FileType != EnumFileType.GlobalTable)
						{
							e.IsValid = false;
							this.m_sOldFilePathValidationError = base.GetString("Validate.InvalidGlobalTable");
							e.SetError(this.m_sOldFilePathValidationError, ErrorType.Warning);
						}
						break;
					case Export.EnumExportObject.CheckTable:
						if (mLFile is null || mLFile.FileType != EnumFileType.GlobalCheckTable)
						{
							e.IsValid = false;
							this.m_sOldFilePathValidationError = base.GetString("Validate.InvalidGlobalCheckTable");
							e.SetError(this.m_sOldFilePathValidationError, ErrorType.Warning);
						}
						break;
					case Export.EnumExportObject.Graphic:
						if (mLFile is null || mLFile.FileType != EnumFileType.Global)
						{
							e.IsValid = false;
							this.m_sOldFilePathValidationError = base.GetString("Validate.InvalidGlobalInformation");
							e.SetError(this.m_sOldFilePathValidationError, ErrorType.Warning);
						}
						break;
					default:
						throw new InvalidOperationException();
					}
					return;
				}
			}
			// An empty path is valid here; Export stays disabled by ExportCommandCanExecute until
			// a path is entered.
			if (enumValidateResult == EnumValidateResult.Empty)
			{
				this.m_sOldFilePathValidationError = string.Empty;
                e.IsValid = true;
                return;
            }
			// Any other validator result rejects the path and caches the validator's message for
			// the same path.
			e.IsValid = false;
			this.m_sOldFilePathValidationError = text2;
			e.SetError(this.m_sOldFilePathValidationError, ErrorType.Warning);
		}

		/// <summary>
		/// Browse button. An offline start always uses the local file dialog; otherwise the
		/// project's reference location decides between the local dialog and the server picker.
		/// Local dialogs turn off the existence and creation checks so that a new file name can be
		/// entered. A chosen name is written into the editor and committed.
		/// </summary>
		private void bteExportFile_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			EnumFileReferenceLocation location;
			if (Manager.App.IsStartOffline)
			{
				location = EnumFileReferenceLocation.Local;
			}
			else
			{
				Manager.File.GetFileReferenceLocation(out location);
			}
			switch (this.ExportObject)
			{
			case Export.EnumExportObject.Table:
			{
				if (location == EnumFileReferenceLocation.Local)
				{
					CustomOpenFileDialog customOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalTable);
					customOpenFileDialog.Title = base.GetString("FileDialog.Table.Title");
					customOpenFileDialog.Filter = Library.GetFilter(EnumFileType.GlobalTable);
					customOpenFileDialog.IsCheckFileExists = false;
					customOpenFileDialog.IsCheckCreateFile = false;
					if (customOpenFileDialog.ShowDialog(this) == EnumResult.OK)
					{
						this.bteExportFile.EditValue = customOpenFileDialog.FileName;
						this.bteExportFile.UpdateSource(false, false);
						return;
					}
				}
				else if (location == EnumFileReferenceLocation.Server)
				{
						// The server picker returns a tuple; only the result and the file name are
						// used.
						var (result, fileName, _, _) = Manager.File.OpenFromServer(EnumFileType.GlobalTable, false, false);
						if (result == EnumResult.OK)
						{
							this.bteExportFile.EditValue = fileName;
							this.bteExportFile.UpdateSource(false, false);
						}
				}
				break;
			}
			case Export.EnumExportObject.CheckTable:
			{
				if (location == EnumFileReferenceLocation.Local)
				{
					CustomOpenFileDialog customOpenFileDialog2 = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalCheckTable);
					customOpenFileDialog2.Title = base.GetString("FileDialog.CheckTable.Title");
					customOpenFileDialog2.Filter = Library.GetFilter(EnumFileType.GlobalCheckTable);
					customOpenFileDialog2.IsCheckFileExists = false;
					customOpenFileDialog2.IsCheckCreateFile = false;
					if (customOpenFileDialog2.ShowDialog(this) == EnumResult.OK)
					{
						this.bteExportFile.EditValue = customOpenFileDialog2.FileName;
						this.bteExportFile.UpdateSource(false, false);
						return;
					}
				}
				else if (location == EnumFileReferenceLocation.Server)
				{
						var (result, fileName, _, _) = Manager.File.OpenFromServer(EnumFileType.GlobalCheckTable, false, false);
						if (result == EnumResult.OK)
						{
							this.bteExportFile.EditValue = fileName;
							this.bteExportFile.UpdateSource(false, false);
						}
				}
				break;
			}
			case Export.EnumExportObject.Graphic:
				if (location == EnumFileReferenceLocation.Local)
				{
					CustomOpenFileDialog customOpenFileDialog3 = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobal);
					customOpenFileDialog3.Title = base.GetString("FileDialog.Graphic.Title");
					customOpenFileDialog3.Filter = Library.GetFilter(EnumFileType.Global);
					customOpenFileDialog3.IsCheckFileExists = false;
					customOpenFileDialog3.IsCheckCreateFile = false;
					if (customOpenFileDialog3.ShowDialog(this) == EnumResult.OK)
					{
						this.bteExportFile.EditValue = customOpenFileDialog3.FileName;
						this.bteExportFile.UpdateSource(false, false);
						return;
					}
				}
				else if (location == EnumFileReferenceLocation.Server)
				{
						var (result, fileName, _, _) = Manager.File.OpenFromServer(EnumFileType.Global, false, false);
						if (result == EnumResult.OK)
						{
							this.bteExportFile.EditValue = fileName;
							this.bteExportFile.UpdateSource(false, false);
						}
				}
				break;
			}
		}

		/// <summary>
		/// After the path is committed without a validation error, reloads the target's names and
		/// revalidates every row against them. With a validation error, the previous names and
		/// messages stay as they were.
		/// </summary>
		private void bteExportFile_Updated(object sender, EventArgs e)
		{
			if (!this.bteExportFile.HasValidationError)
			{
				this.RefreshUsedNameList();
				this.DoValidateExportList();
				this.grdCtrl.RefreshData();
			}
		}

		/// <summary>
		/// Ticks every row and revalidates each one as it goes. Two rows with the same name are
		/// both flagged, because the duplicate count covers all rows whether ticked or not.
		/// </summary>
		private void SelectAllCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			using (List<Export.ExportItem>.Enumerator enumerator = this.m_oExportList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Export.ExportItem current = enumerator.Current;
					if (current != null)
					{
						current.IsSelect = true;
						this.DoValidateExportItem(current);
					}
				}
			}
			this.grdCtrl.RefreshData();
		}

		/// <summary>
		/// Enabled only after loading, while no export runs, and when the grid holds a non-empty
		/// row list.
		/// </summary>
		private void SelectAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if (base.IsLoaded && this.m_bgwExportTask is {} && !this.m_bgwExportTask.IsBusy && this.grdCtrl.ItemsSource is {} && this.grdCtrl.ItemsSource is List<Export.ExportItem> && this.m_oExportList is {} && this.m_oExportList.Count > 0)
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// Unticking empties every row's message, since unticked rows skip validation.
		/// </summary>
		private void ClearAllCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			using (List<Export.ExportItem>.Enumerator enumerator = this.m_oExportList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Export.ExportItem current = enumerator.Current;
					if (current is {})
					{
						current.IsSelect = false;
						this.DoValidateExportItem(current);
					}
				}
			}
			this.grdCtrl.RefreshData();
		}

		/// <summary>
		/// Same enabling rule as Select All.
		/// </summary>
		private void ClearAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if (base.IsLoaded && this.m_bgwExportTask is {} && !this.m_bgwExportTask.IsBusy && this.grdCtrl.ItemsSource is {} && this.grdCtrl.ItemsSource is List<Export.ExportItem> && this.m_oExportList is {} && this.m_oExportList.Count > 0)
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// Stops when any pre-export check fails. Otherwise it locks the path editor and switches
		/// the grid to cell navigation while the export runs; the completion handlers restore both.
		/// If starting the export throws, the catch restores them and rethrows.
		/// </summary>
		private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.ShowMessageBox())
				{
					return;
				}
				this.bteExportFile.IsReadOnly = true;
				this.grdView.NavigationStyle = GridViewNavigationStyle.Cell;
				if (this.ExportObject == Export.EnumExportObject.Table)
				{
					this.ExportTable();
				}
				else if (this.ExportObject == Export.EnumExportObject.CheckTable)
				{
					this.ExportCheckTable();
				}
				else if (this.ExportObject == Export.EnumExportObject.Graphic)
				{
					this.ExportGraphic();
				}
			}
			catch
			{
				this.bteExportFile.IsReadOnly = false;
				this.grdView.NavigationStyle = GridViewNavigationStyle.Row;
				throw;
			}
		}

		/// <summary>
		/// Enabled only when the window is loaded, no export runs, the path is set and has no
		/// validation error, and at least one row is ticked with no ticked row carrying a name
		/// error. A path that does not exist passes the file checks, since export will create it.
		/// </summary>
		private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if (!base.IsLoaded)
			{
				return;
			}
			if (this.m_bgwExportTask is {} && this.m_bgwExportTask.IsBusy)
			{
				return;
			}
			if (this.bteExportFile.HasValidationError)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.ExportFilePath))
			{
				return;
			}
			// An existing target must actually be open. A load that failed, or was cancelled at
			// the version prompt, leaves the file or stream null and keeps export off.
			if (System.IO.File.Exists(this.ExportFilePath))
			{
				if (this.ExportObject == Export.EnumExportObject.Table && ((this.m_oGlobalTableFile is null) || (this.m_oGlobalTableFileStream is null)))
				{
					return;
				}
				if (this.ExportObject == Export.EnumExportObject.CheckTable && ((this.m_oGlobalCheckTableFile is null) || (this.m_oGlobalCheckTableFileStream is null)))
				{
					return;
				}
				if (this.ExportObject == Export.EnumExportObject.Graphic && ((this.m_oGlobalInformationFile is null) || (this.m_oGlobalInformationFileStream is null)))
				{
					return;
				}
			}
			if (this.grdCtrl.ItemsSource is {} && this.grdCtrl.ItemsSource is List<Export.ExportItem>)
			{
				if (this.m_oExportList is null)
				{
					return;
				}
				// Revalidates the rows on every query, so the enabled state follows edits even
				// before the grid raises a change.
				this.DoValidateExportList();
				if (this.m_oExportList.Where((Export.ExportItem oItem) => oItem.IsSelect).Count<Export.ExportItem>() > 0 && this.m_oExportList.Where((Export.ExportItem oItem) => oItem.IsSelect && !string.IsNullOrEmpty(oItem.InvalidNameMessage)).Count<Export.ExportItem>() == 0)
				{
					e.CanExecute = true;
				}
			}
		}

		/// <summary>
		/// Closes all target files and the window with a false dialog result. The command is
		/// disabled while an export runs.
		/// </summary>
		private void CloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseGlobalTableFile();
			this.CloseGlobalCheckTableFile();
			this.CloseGlobalInformationFile();
			base.DialogResult = new bool?(false);
			base.Close();
		}

		private void CloseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if (base.IsLoaded && this.m_bgwExportTask is {} && !this.m_bgwExportTask.IsBusy)
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// Opens help for the HelpId chosen in the constructor. Any failure goes to HandleException
		/// instead of escaping the click handler.
		/// </summary>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Manager.App.ShowHelp(base.HelpId);
			}
			catch (Exception exception)
			{
				base.HandleException(exception, true);
			}
		}
	}
}
