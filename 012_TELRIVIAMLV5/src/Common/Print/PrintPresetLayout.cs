/*
 * Prints or previews a batch of preset and reserve records through their layout files and, where
 * present, sort files. Run optionally creates a temporary preview folder, then
 * CreatePresetLayoutDatas turns the target records into groups of consecutive records sharing one
 * layout path and one sort path, opening each ML file once in edit mode and caching it in the
 * file-info lists. PrintPreset then handles each group in order: it validates the layout, picks a
 * printer (possibly through a dialog on the UI thread), writes the group's records as CSV lines
 * into a memory-mapped file and hands that to CreatePrinterCommandProc. Page and record counters
 * are shared across consecutive groups of the same sort file. Run's finally block then saves
 * sequences and default printers, writes print history only on success, closes owned streams,
 * removes the preview folder on failure and logs the outcome. RunRealtimePreview reuses the
 * grouping step but renders only the first record of the first group.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Controls;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.Common.Print
{
	/// <summary>
	/// An instance serves one call to Run or RunRealtimePreview: those methods recreate the
	/// file-info lists, but m_oPrintLayoutInfos, m_oPrintHistoryHandlers and
	/// m_oDefaultPrinterChangedLayouts are only filled at declaration and would keep earlier
	/// entries on a second call.
	/// </summary>
	public class PrintPresetLayout
	{
		/// <summary>
		/// GetLogType maps an EnumResult to one of these values, and ShowLog uses it to choose the
		/// log message.
		/// </summary>
		private enum EnumLogType
		{
			Start,
			NoramlEnd,
			AbnormalEnd,
			PrintCancel
		}

		/// <summary>
		/// Chooses which log event ShowLog uses; Layout and Sort events are formatted with the
		/// target file path, Preset has none.
		/// </summary>
		private enum EnumLogTargetType
		{
			Preset,
			Layout,
			Sort
		}

		/// <summary>
		/// Skip drops only the current group and moves on to the next one; Stop ends the whole run
		/// as a cancel.
		/// </summary>
		private enum EnumShowPrintPresetResult
		{
			OK,
			Skip,
			Stop
		}

		/// <summary>
		/// A run of consecutive target records that share one layout path and one sort path;
		/// layout-only groups have an empty sort path, and that alone decides IsPresetSort.
		/// </summary>
		private class PresetLayoutData
		{
			private string m_sLayoutPath;

			private string m_sSortPath;

			private FieldSettings m_oFieldSettings;

			private List<PrintInputRecord> m_oPrintInputRecords;

			public bool IsPresetLayout => !IsPresetSort;

			public string LayoutPath => m_sLayoutPath;

			public string LayoutName => System.IO.Path.GetFileName(m_sLayoutPath);

			public bool IsPresetSort => !string.IsNullOrEmpty(SortPath);

			public string SortPath => m_sSortPath;

			public string SortName => System.IO.Path.GetFileName(m_sSortPath);

			/// <summary>
			/// The sort file when there is one, otherwise the layout; its file name is what error
			/// messages are reported against.
			/// </summary>
			public string MLFilePath
			{
				get
				{
					if (string.IsNullOrEmpty(SortPath))
					{
						return LayoutPath;
					}
					return SortPath;
				}
			}

			public string MLFileName => System.IO.Path.GetFileName(MLFilePath);

			public FieldSettings FieldSettings => m_oFieldSettings;

			public List<PrintInputRecord> PrintInputRecords => m_oPrintInputRecords;

			/// <summary>
			/// Returns false for an empty list; PrintPreset reads this on the next group to tell
			/// the command proc whether that group opens with a sort cut.
			/// </summary>
			public bool IsSortCutOnFirstRecord
			{
				get
				{
					if (m_oPrintInputRecords == null || m_oPrintInputRecords.Count < 1)
					{
						return false;
					}
					return m_oPrintInputRecords[0].SortCut;
				}
			}

			/// <summary>
			/// A group always starts with exactly one record; CreatePresetLayoutDatas appends later
			/// records that have the same paths.
			/// </summary>
			public PresetLayoutData(string sLayoutPath, string sSortPath, FieldSettings oFieldSettings, PrintInputRecord oPrintInputRecord)
			{
				m_sLayoutPath = sLayoutPath;
				m_sSortPath = sSortPath;
				m_oFieldSettings = oFieldSettings;
				m_oPrintInputRecords = new List<PrintInputRecord> { oPrintInputRecord };
			}

			/// <summary>
			/// Builds one CSV line: four fixed columns (page, record number, print quantity, sort
			/// cut) followed by one column per layout field, placed by
			/// PrintFieldInfos.GetFieldIndex. For a layout with two fields the list holds six
			/// entries, and a field without FieldInformation stays null in its slot.
			/// </summary>
			public string ToStringLayoutPrintInputRecord(int PrintInputRecordindex, MLFileInfo oLayoutInfo)
			{
				PrintInputRecord printInputRecord = PrintInputRecords[PrintInputRecordindex];
				PrintFieldInfos printFieldInfos = PrintFieldInfos.Create(oLayoutInfo.MLFile.InputSettings.InputObjects);
				List<string> list = new List<string>();
				// Pre-sizing lets field values go in by index rather than in key order, so column
				// order follows the layout's field index.
				list.AddRange(new string[4 + printFieldInfos.Fields.Count]);
				list[0] = printInputRecord.PageNumber.ToString();
				list[1] = printInputRecord.RecordNumber.ToString();
				list[2] = printInputRecord.PrintQuantity.ToString();
				list[3] = printInputRecord.SortCut.ToString();
				foreach (string key in printFieldInfos.Fields.Keys)
				{
					FieldInformation fieldInformation = FieldSettings.FieldInformations.GetFieldInformation(key);
					if (fieldInformation != null)
					{
						// InputValuesIndex is the field's position inside this record's input
						// values array.
						string str = printInputRecord.InputValues[fieldInformation.InputValuesIndex];
						list[4 + printFieldInfos.GetFieldIndex(key)] = str;
					}
				}
				// Comma separator and double-quote quoting; RealtimePreview parses the line back
				// with AnalyzeDelimitedText using the same arguments, so both calls must change
				// together.
				return LibString.MakeSeparatorText(list, ',', '"', true, false);
			}

			/// <summary>
			/// Sort variant of the CSV line: each layout field is reached through the sort's
			/// assignment items for this layout, its value comes from the mapped sort object, and
			/// only a byte range of that value is kept.
			/// </summary>
			public string ToStringSortPrintInputRecord(int PrintInputRecordindex, MLFileInfo oSortInfo, MLFileInfo oLayoutInfo)
			{
				PrintInputRecord printInputRecord = PrintInputRecords[PrintInputRecordindex];
				// The sort file's entry for this particular layout, found by both file paths; it
				// holds the field assignments used below.
				LayoutInfo layoutInfo = oSortInfo.MLFile.SortSettings.LayoutInfos.GetLayoutInfo(oSortInfo.FilePath, oLayoutInfo.FilePath);
				PrintFieldInfos printFieldInfos = PrintFieldInfos.Create(oLayoutInfo.MLFile.InputSettings.InputObjects);
				List<string> list = new List<string>();
				list.AddRange(new string[4 + printFieldInfos.Fields.Count]);
				list[0] = printInputRecord.PageNumber.ToString();
				list[1] = printInputRecord.RecordNumber.ToString();
				list[2] = printInputRecord.PrintQuantity.ToString();
				list[3] = printInputRecord.SortCut.ToString();
				// The encoding follows the sort file's code page, so MidB counts bytes in that
				// code page rather than characters.
				MLEncoding mLEncoding = new MLEncoding(oSortInfo.MLFile.CodePageName);
				foreach (string key in printFieldInfos.Fields.Keys)
				{
					AssignmentItem itemFromLayout = layoutInfo.AssignmentItems.GetItemFromLayout(key);
					if (itemFromLayout == null)
					{
						// Layout fields with no assignment in the sort keep their null slot.
						continue;
					}
					FieldInformation fieldInformation = FieldSettings.FieldInformations.GetFieldInformation(itemFromLayout.SortObjectID);
					if (fieldInformation != null)
					{
						string oStr = printInputRecord.InputValues[fieldInformation.InputValuesIndex];
						// StartPos and EndPos are inclusive, so the length is EndPos - StartPos +
						// 1; StartPos 3 and EndPos 7 give MidB a 5-byte length starting at
						// position 3.
						string str = mLEncoding.MidB(oStr, itemFromLayout.StartPos, itemFromLayout.EndPos - itemFromLayout.StartPos + 1);
						list[4 + printFieldInfos.GetFieldIndex(key)] = str;
					}
				}
				return LibString.MakeSeparatorText(list, ',', '"', true, false);
			}

			/// <summary>
			/// One cut quantity per record, in record order; PrintPreset and RealtimePreview pass
			/// the list into PrintPresetData.
			/// </summary>
			public List<string> GetCutQuantities()
			{
				IEnumerable<string> source = PrintInputRecords.Select((PrintInputRecord oRecord) => oRecord.CutQuantity);
				if (source == null)
				{
					return new List<string>();
				}
				return source.ToList();
			}
		}

		/// <summary>
		/// One target record after conversion; all properties are set once by the constructor and
		/// stay fixed afterwards.
		/// </summary>
		private class PrintInputRecord
		{
			public int PageNumber { get; private set; }

			public int RecordNumber { get; private set; }

			public int PrintQuantity { get; private set; }

			public bool SortCut { get; private set; }

			public ArrayOfString InputValues { get; private set; }

			public string CutQuantity { get; private set; }

			public string CallKey { get; private set; }

			public PrintInputRecord(int PageNumber, int RecordNumber, int PrintQuantity, bool SortCut, ArrayOfString InputValues, string CutQuantity, string CallKey)
			{
				this.PageNumber = PageNumber;
				this.RecordNumber = RecordNumber;
				this.PrintQuantity = PrintQuantity;
				this.SortCut = SortCut;
				this.InputValues = InputValues;
				this.CutQuantity = CutQuantity;
				this.CallKey = CallKey;
			}
		}

		/// <summary>
		/// Null means the run can't be cancelled; when set it is polled before each record, each
		/// group and each CSV line.
		/// </summary>
		private CancellationToken? m_oCancelToken;

		/// <summary>
		/// PresetRecord or ReserveRecord entries; any other type makes GetPrintTargetRecordData
		/// throw.
		/// </summary>
		private List<object> m_oTargetRecords;

		/// <summary>
		/// Parallel to m_oTargetRecords: entry i is the print quantity of record i, so this list
		/// needs at least as many entries.
		/// </summary>
		private List<int> m_oTargetPrintQuantities;

		private DateTime m_dtBaseTime;

		private DateTime m_dtSystemTime;

		private bool m_bIsPrintTest;

		private bool m_bPreview;

		private bool m_bIsTrial;

		private EnumShowPrintPrompt m_eShowPrintPrompt;

		private bool m_bIsRunRealtime;

		private List<PresetLayoutData> m_oPresetLayoutDatas;

		private ArrayOfMLFileInfo m_oLayoutFileInfos;

		private ArrayOfMLFileInfo m_oSortFileInfos;

		/// <summary>
		/// Passed into every PrintPresetData and checked by SaveGlobalInformation before it saves
		/// global sequences.
		/// </summary>
		private bool m_bIsGlobalSequenceShare;

		private ArrayOfMLFileInfo m_oGlobalFileInfos;

		/// <summary>
		/// Sort-cut key values of the previous sort record; CreateSortPrintInputRecord compares the
		/// next record against them.
		/// </summary>
		private List<string> m_oBackSiwakeCutValues;

		/// <summary>
		/// This and the next three fields carry page and record state across consecutive groups of
		/// one sort file; PrintPreset resets them when a layout group or a different sort file
		/// starts.
		/// </summary>
		private List<int> m_oArrayNewPageRecord;

		private List<int> m_oArraySortCutRecord;

		/// <summary>
		/// Copied back from the command proc after each group, even on failure, so the next group
		/// can continue numbering.
		/// </summary>
		private int m_nEndPageNumer;

		private int m_nEndRecordNumber;

		/// <summary>
		/// Only created when previewing; Run deletes its folder unless the result is OK.
		/// </summary>
		private PreviewDataFileInfo m_oPreviewDataFileInfo;

		/// <summary>
		/// Lowercased paths of layouts whose DefaultPrinter was changed during this run;
		/// SaveLayoutFile writes the printer only for these.
		/// </summary>
		private List<string> m_oDefaultPrinterChangedLayouts = new List<string>();

		/// <summary>
		/// Paths of layouts that finished printing; SaveLayoutFile skips every layout not listed
		/// here, and the match is case-sensitive.
		/// </summary>
		private List<string> m_oPrintLayoutInfos = new List<string>();

		/// <summary>
		/// One entry per group PrintPreset reached, null for skipped or history-disabled groups, so
		/// SavePrintHistory can look a handler up by group index.
		/// </summary>
		private List<PrintHistoryHandler> m_oPrintHistoryHandlers = new List<PrintHistoryHandler>();

		public PreviewDataFileInfo PreviewDataFileInfo => m_oPreviewDataFileInfo;

		/// <summary>
		/// Only stores the arguments; no file is opened until Run or RunRealtimePreview.
		/// </summary>
		public PrintPresetLayout(CancellationToken? oCancelToken, List<object> oTargetRecords, List<int> oTargetPrintQuantities, DateTime dtBaseTime, DateTime dtSystemTime, bool bIsPrintTest, bool bPreview, bool bIsTrial, EnumShowPrintPrompt eShowPrintPrompt)
		{
			m_oCancelToken = oCancelToken;
			m_oTargetRecords = oTargetRecords;
			m_oTargetPrintQuantities = oTargetPrintQuantities;
			m_dtBaseTime = dtBaseTime;
			m_dtSystemTime = dtSystemTime;
			m_bIsPrintTest = bIsPrintTest;
			m_bPreview = bPreview;
			m_bIsTrial = bIsTrial;
			m_eShowPrintPrompt = eShowPrintPrompt;
			m_bIsGlobalSequenceShare = true;
		}

		/// <summary>
		/// Steps are done in order and any non-OK result returns early; the finally block still
		/// saves, closes files and logs on every exit, including early returns and exceptions.
		/// </summary>
		public EnumResult Run()
		{
			EnumResult result = EnumResult.Error;
			try
			{
				ShowLog(EnumLogType.Start, EnumLogTargetType.Preset, null);
				m_oPresetLayoutDatas = new List<PresetLayoutData>();
				m_oLayoutFileInfos = new ArrayOfMLFileInfo();
				m_oSortFileInfos = new ArrayOfMLFileInfo();
				m_oGlobalFileInfos = new ArrayOfMLFileInfo();
				result = CreatePreviewDataFolder();
				// Any non-zero result (error or cancel) ends the run here.
				if (result != 0)
				{
					return result;
				}
				result = CreatePresetLayoutDatas();
				if (result != 0)
				{
					return result;
				}
				result = PrintPreset();
				return result;
			}
			finally
			{
				// Saving comes before CloseMLFiles because the save helpers write through the
				// FileStreams held in the file-info lists.
				SaveLayoutFile();
				SaveGlobalInformation();
				// Print history is written and old histories pruned only after a fully successful
				// run.
				if (result == EnumResult.OK)
				{
					SavePrintHistory();
					DeleteExpiredPrintHistories();
				}
				CloseMLFiles(m_oSortFileInfos);
				CloseMLFiles(m_oLayoutFileInfos);
				CloseMLFiles(m_oGlobalFileInfos);
				// On success the preview folder stays for the caller, who reaches it through
				// PreviewDataFileInfo.
				if (result != EnumResult.OK)
				{
					DeletePreviewDataFolder();
				}
				ShowLog(GetLogType(result), EnumLogTargetType.Preset, null);
			}
		}

		/// <summary>
		/// The caller supplies an already loaded layout file; m_bIsRunRealtime makes SaveLayoutFile
		/// and SaveGlobalInformation return without writing.
		/// </summary>
		public EnumResult RunRealtimePreview(string sLayoutPath, MLFile oLayoutFile, MLFile oGlobalFile, out string[] sDesignObjectData)
		{
			EnumResult result = EnumResult.Error;
			sDesignObjectData = null;
			try
			{
				m_bIsRunRealtime = true;
				m_oPresetLayoutDatas = new List<PresetLayoutData>();
				m_oLayoutFileInfos = new ArrayOfMLFileInfo();
				m_oSortFileInfos = new ArrayOfMLFileInfo();
				m_oGlobalFileInfos = new ArrayOfMLFileInfo();
				// Pre-seeding with a null stream lets GetOrCreateLayoutFileInfo find this layout
				// without opening it from disk, and CloseMLFiles has no stream to close for it.
				m_oLayoutFileInfos.Add(new MLFileInfo(sLayoutPath, oLayoutFile, (System.IO.FileStream)null));
				result = CreatePresetLayoutDatas();
				if (result != 0)
				{
					return result;
				}
				result = RealtimePreview(oGlobalFile, out sDesignObjectData);
				return result;
			}
			finally
			{
				SaveLayoutFile();
				SaveGlobalInformation();
				CloseMLFiles(m_oSortFileInfos);
				CloseMLFiles(m_oLayoutFileInfos);
				CloseMLFiles(m_oGlobalFileInfos);
			}
		}

		/// <summary>
		/// Creates a new temporary folder only when previewing; otherwise this step always
		/// succeeds.
		/// </summary>
		private EnumResult CreatePreviewDataFolder()
		{
			if (!m_bPreview)
			{
				return EnumResult.OK;
			}
			m_oPreviewDataFileInfo = new PreviewDataFileInfo();
			m_oPreviewDataFileInfo.PreviewDataFolder = Library.GetNewTempFolder();
			if (!Library.CreateFolder(m_oPreviewDataFileInfo.PreviewDataFolder))
			{
				ShowError(string.Empty, "Err01000001");
				return EnumResult.Error;
			}
			return EnumResult.OK;
		}

		private void DeletePreviewDataFolder()
		{
			if (m_oPreviewDataFileInfo == null || string.IsNullOrEmpty(m_oPreviewDataFileInfo.PreviewDataFolder))
			{
				return;
			}
			Library.DeleteFolder(m_oPreviewDataFileInfo.PreviewDataFolder);
		}

		/// <summary>
		/// Walks the target records in order and numbers them from 1 (i + 1). A record joins the
		/// last group only when both its layout and sort paths match it, so layouts A, A, B, A give
		/// three groups: [A, A], [B], [A].
		/// </summary>
		private EnumResult CreatePresetLayoutDatas()
		{
			m_oBackSiwakeCutValues = new List<string>();
			for (int i = 0; i < m_oTargetRecords.Count; i++)
			{
				if (m_oCancelToken.HasValue && m_oCancelToken.Value.IsCancellationRequested)
				{
					ShowError(string.Empty, "Wrn99000001");
					return EnumResult.Cancel;
				}
				object oRecord = m_oTargetRecords[i];
				int nPrintQuantity = m_oTargetPrintQuantities[i];
				GetPrintTargetRecordData(oRecord, out var bIsPresetLayout, out var sLayoutPath, out var sSortFilePath, out var oInputValues, out var nCutQuantity, out var sCallKey);
				// Field settings come from the file the record was made for: the layout for a
				// layout preset, the sort file otherwise.
				string text = (bIsPresetLayout ? sLayoutPath : sSortFilePath);
				string mLFileName = System.IO.Path.GetFileName(text);
				FieldSettings presetFieldSettings = Manager.Preset.GetFieldSettings(text);
				// A sort record without a layout path is warned about with its 1-based position
				// and skipped; the run goes on.
				if (!bIsPresetLayout && string.IsNullOrEmpty(sLayoutPath))
				{
					string text2 = $"{i + 1}";
					ShowError(mLFileName, "Wrn02000002", new object[1] { text2 });
					continue;
				}
				// An open failure stops the run, while a missing layout file comes back as OK with
				// a null info and only this record is skipped.
				EnumResult orCreateLayoutFileInfo = GetOrCreateLayoutFileInfo(sLayoutPath, mLFileName, out var oInfo);
				if (orCreateLayoutFileInfo != 0)
				{
					return orCreateLayoutFileInfo;
				}
				if (oInfo == null)
				{
					continue;
				}
				PrintInputRecord printInputRecord;
				if (bIsPresetLayout)
				{
					printInputRecord = CreateLayoutPrintInputRecord(i + 1, nPrintQuantity, oInputValues, nCutQuantity, sCallKey);
				}
				else
				{
					// Sort files are opened and cached the same way, keyed by the sort path.
					EnumResult orCreateSortFileInfo = GetOrCreateSortFileInfo(sSortFilePath, mLFileName, out var oInfo2);
					if (orCreateSortFileInfo != 0)
					{
						return orCreateSortFileInfo;
					}
					if (oInfo2 == null)
					{
						continue;
					}
					// Must run in record order, because it compares against and then replaces
					// m_oBackSiwakeCutValues.
					printInputRecord = CreateSortPrintInputRecord(oInfo2, presetFieldSettings, i + 1, nPrintQuantity, oInputValues, nCutQuantity, sCallKey);
				}
				if (m_oPresetLayoutDatas.Count > 0)
				{
					PresetLayoutData presetLayoutData = m_oPresetLayoutDatas[m_oPresetLayoutDatas.Count - 1];
					if (Library.EqualsFilePath(presetLayoutData.LayoutPath, sLayoutPath) && Library.EqualsFilePath(presetLayoutData.SortPath, sSortFilePath))
					{
						presetLayoutData.PrintInputRecords.Add(printInputRecord);
						continue;
					}
				}
				m_oPresetLayoutDatas.Add(new PresetLayoutData(sLayoutPath, sSortFilePath, presetFieldSettings, printInputRecord));
				// Starting a layout group clears the remembered cut keys, so the next sort record
				// counts as a cut if it has any key values; with no key fields both lists are
				// empty and no cut is made.
				if (bIsPresetLayout)
				{
					m_oBackSiwakeCutValues = new List<string>();
				}
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// A PresetRecord takes its paths from the file currently open in Manager.File (layout or
		/// sort), while a ReserveRecord carries its own paths; any other file type or record type
		/// throws InvalidOperationException.
		/// </summary>
		private void GetPrintTargetRecordData(object oRecord, out bool bIsPresetLayout, out string sLayoutPath, out string sSortFilePath, out ArrayOfString oInputValues, out string nCutQuantity, out string sCallKey)
		{
			if (oRecord is PresetRecord)
			{
				PresetRecord presetRecord = oRecord as PresetRecord;
				oInputValues = presetRecord.InputValues;
				nCutQuantity = presetRecord.CutQuantity;
				sCallKey = presetRecord.CallKey;
				switch (Manager.File.FileType)
				{
				case EnumFileType.Layout:
					bIsPresetLayout = true;
					sLayoutPath = Manager.File.FilePath;
					sSortFilePath = string.Empty;
					break;
				case EnumFileType.Sort:
					bIsPresetLayout = false;
					sLayoutPath = presetRecord.SortJudgeLayoutFilePath;
					sSortFilePath = Manager.File.FilePath;
					break;
				default:
					throw new InvalidOperationException();
				}
			}
			else
			{
				if (!(oRecord is ReserveRecord))
				{
					throw new InvalidOperationException();
				}
				ReserveRecord reserveRecord = oRecord as ReserveRecord;
				oInputValues = reserveRecord.InputValues;
				nCutQuantity = reserveRecord.CutQuantity;
				sCallKey = reserveRecord.CallKey;
				bIsPresetLayout = reserveRecord.IsPresetLayoutData;
				sLayoutPath = reserveRecord.LayoutFilePath;
				sSortFilePath = reserveRecord.SortFilePath;
			}
		}

		/// <summary>
		/// Returns a cached info when one exists. A missing file is only a warning and returns OK
		/// with a null info; failing to open an existing file is an error.
		/// </summary>
		private EnumResult GetOrCreateLayoutFileInfo(string sLayoutPath, string sMLFileName, out MLFileInfo oInfo)
		{
			oInfo = m_oLayoutFileInfos.GetMLFileInfo(sLayoutPath);
			if (oInfo != null)
			{
				return EnumResult.OK;
			}
			if (!System.IO.File.Exists(sLayoutPath))
			{
				ShowError(sMLFileName, "Wrn02000003", new object[1] { sLayoutPath });
				return EnumResult.OK;
			}
			// The opened MLFile and stream are cached together with the ownership flag, which
			// CloseMLFiles checks before closing the stream.
			if (!Manager.File.OpenEditMode(sLayoutPath, out var oFileStream, out var bIsFileStreamOwner, out var oMLFile, out var _, out var _))
			{
				ShowError(sMLFileName, "Err02000004", new object[1] { sLayoutPath });
				return EnumResult.Error;
			}
			oInfo = new MLFileInfo(sLayoutPath, oMLFile, oFileStream, bIsFileStreamOwner);
			m_oLayoutFileInfos.Add(oInfo);
			return EnumResult.OK;
		}

		/// <summary>
		/// Same caching as the layout lookup, but with no existence check, so a missing sort file
		/// ends up as an open failure and an error.
		/// </summary>
		private EnumResult GetOrCreateSortFileInfo(string sSortPath, string sMLFileName, out MLFileInfo oInfo)
		{
			oInfo = m_oSortFileInfos.GetMLFileInfo(sSortPath);
			if (oInfo != null)
			{
				return EnumResult.OK;
			}
			if (!Manager.File.OpenEditMode(sSortPath, out var oFileStream, out var bIsFileStreamOwner, out var oMLFile, out var _, out var _))
			{
				ShowError(sMLFileName, "Err02000004", new object[1] { sSortPath });
				return EnumResult.Error;
			}
			oInfo = new MLFileInfo(sSortPath, oMLFile, oFileStream, bIsFileStreamOwner);
			m_oSortFileInfos.Add(oInfo);
			return EnumResult.OK;
		}

		/// <summary>
		/// Layout records always start on page 1 and never carry a sort cut.
		/// </summary>
		private PrintInputRecord CreateLayoutPrintInputRecord(int nRecordNumber, int nPrintQuantity, ArrayOfString oPresetInputValues, string sCutQuantity, string sCallKey)
		{
			return new PrintInputRecord(1, nRecordNumber, nPrintQuantity, false, oPresetInputValues, sCutQuantity, sCallKey);
		}

		/// <summary>
		/// Marks a sort cut when this record's cut-key values differ from the previous sort
		/// record's. Keys ["X"], ["X"], ["Y"] give no cut, no cut, cut. The first sort record after
		/// a reset compares against an empty list.
		/// </summary>
		private PrintInputRecord CreateSortPrintInputRecord(MLFileInfo oSortInfo, FieldSettings oPresetFieldSettings, int nRecordNumber, int nPrintQuantity, ArrayOfString oPresetInputValues, string sCutQuantity, string sCallKey)
		{
			bool oSortCut = false;
			List<string> list = CreateSiwakeCutItems(oPresetFieldSettings, oPresetInputValues, oSortInfo.MLFile.InputSettings.InputObjects);
			if (!CompareSiwakeCutItems(list, m_oBackSiwakeCutValues))
			{
				oSortCut = true;
			}
			m_oBackSiwakeCutValues = list;
			return new PrintInputRecord(1, nRecordNumber, nPrintQuantity, oSortCut, oPresetInputValues, sCutQuantity, sCallKey);
		}

		/// <summary>
		/// Collects, in the sort file's input object order, the values of inputs flagged
		/// IsSortingCutHeaderTailKey; keys without FieldInformation are left out, which shortens
		/// the list.
		/// </summary>
		private List<string> CreateSiwakeCutItems(FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, ArrayOfInputObject oSortInputObjects)
		{
			List<string> list = new List<string>();
			foreach (InputObject oSortInputObject in oSortInputObjects)
			{
				if (oSortInputObject.InputObjectType != Common.InputSetting.EnumInputObjectType.Input)
				{
					continue;
				}
				Input.Data.Input input = oSortInputObject as Input.Data.Input;
				if (!input.IsSortingCutHeaderTailKey)
				{
					continue;
				}
				FieldInformation fieldInformation = oPresetFieldSettings.FieldInformations.GetFieldInformation(input.ObjectID);
				if (fieldInformation != null)
				{
					string item = oPresetInputValues[fieldInformation.InputValuesIndex];
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Lists of different length count as different; otherwise strings are compared position by
		/// position with ordinal equality.
		/// </summary>
		private bool CompareSiwakeCutItems(List<string> oData, List<string> oBack)
		{
			if (oData.Count != oBack.Count)
			{
				return false;
			}
			for (int i = 0; i < oData.Count; i++)
			{
				if (oData[i] != oBack[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Handles groups in order. Validation failure, dialog Stop, printer check failure or a
		/// print failure returns at once; b remembers the previous group's sort path so numbering
		/// continues only across consecutive groups of one sort.
		/// </summary>
		private EnumResult PrintPreset()
		{
			EnumResult result = EnumResult.Error;
			string b = string.Empty;
			for (int i = 0; i < m_oPresetLayoutDatas.Count; i++)
			{
				if (m_oCancelToken.HasValue && m_oCancelToken.Value.IsCancellationRequested)
				{
					ShowError(string.Empty, "Wrn99000001");
					result = EnumResult.Cancel;
					return result;
				}
				PresetLayoutData presetLayoutData = m_oPresetLayoutDatas[i];
				// Sort groups S+L1 then S+L2 keep counting pages and records; a following
				// layout-only group or a different sort file starts again at zero with empty page
				// and cut lists.
				if (presetLayoutData.IsPresetLayout || !Library.EqualsFilePath(presetLayoutData.SortPath, b))
				{
					m_nEndPageNumer = 0;
					m_nEndRecordNumber = 0;
					m_oArrayNewPageRecord = new List<int>();
					m_oArraySortCutRecord = new List<int>();
				}
				b = presetLayoutData.SortPath;
				MLFileInfo mLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(presetLayoutData.LayoutPath);
				MLFileInfo sortFileInfo = m_oSortFileInfos.GetMLFileInfo(presetLayoutData.SortPath);
				// The printer driver is used for every device type other than the dedicated
				// TelriviaPrinter.
				Manager.Printer.EnablePrinterDriver = mLFileInfo.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;
				// When printing info is kept outside the layout, its stored default printer
				// replaces the one in the layout before the dialog reads it.
				if (mLFileInfo.MLFile.IsDetachPrintingInfo())
				{
					MLFileSettings mLFileSettings = MLFileSettings.Load(mLFileInfo.FilePath, string.Empty, out var _);
					if (mLFileSettings != null)
					{
						mLFileInfo.MLFile.DefaultPrinter = mLFileSettings.DefaultPrinter;
					}
				}
				result = DoValidateLayoutFile(mLFileInfo.MLFile, presetLayoutData.MLFileName);
				if (result != 0)
				{
					return result;
				}
				EnumShowPrintPresetResult enumShowPrintPresetResult = ShowPrintPresetDialog(m_eShowPrintPrompt, sortFileInfo, mLFileInfo, out var sPrinterName, out var bIsOutputFile, out var sOutputFilePath);
				if (enumShowPrintPresetResult == EnumShowPrintPresetResult.Stop)
				{
					ShowError(string.Empty, "Wrn99000001");
					result = EnumResult.Cancel;
					return result;
				}
				if (enumShowPrintPresetResult == EnumShowPrintPresetResult.Skip)
				{
					// A null placeholder keeps m_oPrintHistoryHandlers aligned with group indexes
					// for SavePrintHistory.
					m_oPrintHistoryHandlers.Add(null);
					continue;
				}
				result = DoValidatePrinterName(mLFileInfo.MLFile, sPrinterName, presetLayoutData.MLFileName);
				if (result != 0)
				{
					return result;
				}
				// Must run before printing so the chosen printer is recorded once for
				// SaveLayoutFile.
				SetLayoutDefaultPrinter(mLFileInfo, sPrinterName, bIsOutputFile);
				result = PrintPreset(i, presetLayoutData, sortFileInfo, mLFileInfo, sPrinterName, bIsOutputFile, sOutputFilePath);
				if (result != 0)
				{
					return result;
				}
				m_oPrintLayoutInfos.Add(mLFileInfo.FilePath);
				// A trial run stops after the first group that actually printed; skipped groups
				// don't count.
				if (m_bIsTrial)
				{
					break;
				}
			}
			result = EnumResult.OK;
			return result;
		}

		/// <summary>
		/// Prints one group: writes every record as a CSV line into a memory-mapped file, builds a
		/// CreatePrinterCommandProc with that file and the shared sort state, and runs it. Start
		/// and end are logged for the layout and, when present, for the sort file.
		/// </summary>
		private EnumResult PrintPreset(int nPresetLayoutDataIndex, PresetLayoutData oPresetLayoutData, MLFileInfo oSortFileInfo, MLFileInfo oLayoutFileInfo, string sPrinterName, bool bIsOutputFile, string sOutputFilePath)
		{
			EnumResult result = EnumResult.Error;
			System.IO.MemoryMappedFiles.MemoryMappedFile oMemoryFile = null;
			System.IO.MemoryMappedFiles.MemoryMappedViewStream oMemoryStream = null;
			try
			{
				if (oSortFileInfo != null)
				{
					ShowLog(EnumLogType.Start, EnumLogTargetType.Sort, oSortFileInfo.FilePath);
				}
				ShowLog(EnumLogType.Start, EnumLogTargetType.Layout, oLayoutFileInfo.FilePath);
				// The file starts at 1,024,000 bytes under a random name; WriteLine takes it and
				// its view by ref, so it can replace them, and the finally block disposes
				// whichever ones are current.
				oMemoryFile = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateNew(System.IO.Path.GetRandomFileName(), 1024000L);
				oMemoryStream = oMemoryFile.CreateViewStream();
				for (int i = 0; i < oPresetLayoutData.PrintInputRecords.Count; i++)
				{
					if (m_oCancelToken.HasValue && m_oCancelToken.Value.IsCancellationRequested)
					{
						ShowError(string.Empty, "Wrn99000001");
						result = EnumResult.Cancel;
						return result;
					}
					string oString;
					if (oPresetLayoutData.IsPresetLayout)
					{
						oString = oPresetLayoutData.ToStringLayoutPrintInputRecord(i, oLayoutFileInfo);
					}
					else
					{
						oString = oPresetLayoutData.ToStringSortPrintInputRecord(i, oSortFileInfo, oLayoutFileInfo);
					}
					MemoryMappedStreamController.WriteLine(ref oMemoryFile, ref oMemoryStream, oString);
				}
				bool bIsFirstPage = true;
				// The last group has no next group, so it passes false.
				bool bIsSortCutOnFirstRecord = ((nPresetLayoutDataIndex + 1 >= m_oPresetLayoutDatas.Count) ? false : m_oPresetLayoutDatas[nPresetLayoutDataIndex + 1].IsSortCutOnFirstRecord);
				string sDesignPrinterName;
				// For the dedicated printer type the design's printer model is the key into
				// Manager.Printer.Printers; otherwise the chosen printer name is.
				if (oLayoutFileInfo.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					sDesignPrinterName = oLayoutFileInfo.MLFile.DesignSettings.PrinterModel;
				}
				else
				{
					sDesignPrinterName = sPrinterName;
				}
				Library.GetGlobalFile(oLayoutFileInfo.MLFile, oLayoutFileInfo.FilePath, out var _);
				MLFileSettings mLFileSettings;
				bool flag;
				// Any exception while reading this setting chain counts as not detached rather
				// than failing the print.
				try
				{
					flag = oLayoutFileInfo.MLFile != null && oLayoutFileInfo.MLFile.IsMLV6Layout() && oLayoutFileInfo.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
				}
				catch (Exception)
				{
					flag = false;
				}
				mLFileSettings = ((!flag) ? null : MLFileSettings.Load(oLayoutFileInfo.FilePath, Manager.File.LoginId, out var _));
				// Layout-only groups get fixed defaults (first and last both true, counters -1,
				// null lists); sort groups pass whether this is the first or last group, which
				// uses reference equality because PresetLayoutData doesn't override Equals, plus
				// the shared counters and lists.
				CreatePrinterCommandProc createPrinterCommandProc = new CreatePrinterCommandProc(m_oCancelToken, oPresetLayoutData.LayoutPath, oLayoutFileInfo.MLFile, (oSortFileInfo != null) ? oSortFileInfo.FilePath : string.Empty, (oSortFileInfo != null) ? oSortFileInfo.MLFile : null, oMemoryFile, m_dtBaseTime, m_dtSystemTime, sPrinterName, Manager.Printer, Manager.Printer.Printers[sDesignPrinterName], bIsOutputFile, sOutputFilePath, m_bPreview, m_oPreviewDataFileInfo, (oSortFileInfo != null) ? oPresetLayoutData.Equals(m_oPresetLayoutDatas[0]) : true, (oSortFileInfo != null) ? oPresetLayoutData.Equals(m_oPresetLayoutDatas[m_oPresetLayoutDatas.Count - 1]) : true, m_oGlobalFileInfos, m_bIsTrial, false, (oSortFileInfo != null) ? bIsFirstPage : true, (oSortFileInfo != null) ? bIsSortCutOnFirstRecord : false, (oSortFileInfo != null) ? m_nEndPageNumer : (-1), (oSortFileInfo != null) ? m_nEndRecordNumber : (-1), (oSortFileInfo != null) ? m_oArrayNewPageRecord : null, (oSortFileInfo != null) ? m_oArraySortCutRecord : null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, string.Empty, false, false, false);
				try
				{
					// The handler goes both to the command proc and into m_oPrintHistoryHandlers
					// at this group's index.
					createPrinterCommandProc.PrintHistoryHandler = CreatePrintHistoryHandler(oSortFileInfo, oLayoutFileInfo);
					createPrinterCommandProc.PrintPresetData = new PrintPresetData(oPresetLayoutData.GetCutQuantities(), oLayoutFileInfo.MLFile.DesignSettings.MultipleSettings, m_bIsGlobalSequenceShare);
					result = createPrinterCommandProc.Run();
					if ((result == EnumResult.OK) & flag && mLFileSettings != null)
					{
						mLFileSettings.CounterItems = ArrayOfCounterItem.Create(System.IO.Path.GetDirectoryName(oLayoutFileInfo.FilePath), oLayoutFileInfo.MLFile, null);
					}
					return result;
				}
				finally
				{
					// Runs even when printing fails or is cancelled, so the end numbers always
					// reflect the last proc.
					m_nEndPageNumer = createPrinterCommandProc.EndPageNumer;
					m_nEndRecordNumber = createPrinterCommandProc.EndRecordNumber;
				}
			}
			finally
			{
				// The view stream is disposed before the memory-mapped file it was created from.
				if (oMemoryStream != null)
				{
					oMemoryStream.Dispose();
				}
				if (oMemoryFile != null)
				{
					oMemoryFile.Dispose();
				}
				// The end is logged with the same result for the layout, then for the sort, even
				// after an early return or exception.
				ShowLog(GetLogType(result), EnumLogTargetType.Layout, oLayoutFileInfo.FilePath);
				if (oSortFileInfo != null)
				{
					ShowLog(GetLogType(result), EnumLogTargetType.Sort, oSortFileInfo.FilePath);
				}
			}
		}

		/// <summary>
		/// Rejects colour-printer layouts when the app doesn't allow colour printing, with a
		/// different error code for preview than for printing.
		/// </summary>
		private EnumResult DoValidateLayoutFile(MLFile oLayoutFile, string MLFileName)
		{
			if (!Manager.App.IsAvailableColorPrinter && oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				if (m_bPreview)
				{
					ShowError(MLFileName, "Err10000001");
				}
				else
				{
					ShowError(MLFileName, "Err02000001");
				}
				return EnumResult.Error;
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// Decides whether to prompt: never in preview, always with EnumShowPrintPrompt.Always,
		/// otherwise per the sort file's IsPrintDialog (or the layout's when there is no sort). It
		/// starts from the layout's DefaultPrinter, and an invalid printer forces the prompt unless
		/// previewing.
		/// </summary>
		private EnumShowPrintPresetResult ShowPrintPresetDialog(EnumShowPrintPrompt eShowPrintPrompt, MLFileInfo oSortFileInfo, MLFileInfo oLayoutFileInfo, out string sPrinterName, out bool bIsOutputFile, out string sOutputFilePath)
		{
			EnumShowPrintPresetResult eResult = EnumShowPrintPresetResult.OK;
			bool flag = true;
			string sWorkPrinterName = oLayoutFileInfo.MLFile.DefaultPrinter;
			bool bWorkIsOutputFile = false;
			string sWorkOutputFilePath = string.Empty;
			if (m_bPreview)
			{
				flag = false;
				eResult = EnumShowPrintPresetResult.OK;
			}
			else if (eShowPrintPrompt == EnumShowPrintPrompt.Always)
			{
				flag = true;
				eResult = EnumShowPrintPresetResult.OK;
			}
			else if (oSortFileInfo != null)
			{
				flag = oSortFileInfo.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog;
				eResult = EnumShowPrintPresetResult.OK;
			}
			else
			{
				flag = oLayoutFileInfo.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog;
				eResult = EnumShowPrintPresetResult.OK;
			}
			bool bIsValidPriter = false;
			// Printer validation runs on the UI thread through the application Dispatcher and
			// blocks until it has finished.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
			{
				bIsValidPriter = Manager.Print.IsValidPrinter(sWorkPrinterName, oLayoutFileInfo.MLFile.DesignSettings.DeviceType);
			});
			if (m_bPreview)
			{
				flag = false;
			}
			else
			{
				flag = ((!bIsValidPriter) ? true : flag);
			}
			// For a colour layout in a sort group with a valid printer, the print ticket and DPM
			// stored in the sort's entry for this layout are applied to the layout's design
			// settings first.
			if (oSortFileInfo != null && oLayoutFileInfo.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && bIsValidPriter)
			{
				LayoutInfo layoutInfo = oSortFileInfo.MLFile.SortSettings.LayoutInfos.FirstOrDefault((LayoutInfo oElement) => Library.EqualsFilePath(oElement.FullPath, oLayoutFileInfo.FilePath));
				if (layoutInfo != null && layoutInfo.PrintTicket != null)
				{
					PrinterSettings printerSettings = Manager.Printer.ConvertPrintTicketToPrinterSettigns(sWorkPrinterName, layoutInfo.PrintTicket);
					oLayoutFileInfo.MLFile.DesignSettings.UpdatePrinterDriver(printerSettings, Manager.Printer.GetDriverName(printerSettings.PrinterName), true);
					oLayoutFileInfo.MLFile.DesignSettings.OutputPrintTicket = layoutInfo.PrintTicket;
				}
				// A stored DPM of zero or below is ignored and the layout keeps its own value.
				if (layoutInfo != null && layoutInfo.LayoutOriginalDpm > 0.0)
				{
					oLayoutFileInfo.MLFile.DesignSettings.LayoutOriginalDpm = layoutInfo.LayoutOriginalDpm;
				}
			}
			// Without the dialog the default printer is returned with OK and no output file.
			if (flag)
			{
				MLFile oSortFile = oSortFileInfo?.MLFile;
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
				{
					eResult = ShowPrintPresetDialog(oSortFile, oLayoutFileInfo.FilePath, oLayoutFileInfo.MLFile, bCanSkip: true, out sWorkPrinterName, out bWorkIsOutputFile, out sWorkOutputFilePath);
				});
			}
			sPrinterName = sWorkPrinterName;
			bIsOutputFile = bWorkIsOutputFile;
			sOutputFilePath = sWorkOutputFilePath;
			return eResult;
		}

		/// <summary>
		/// Runs on the UI thread. No installed printers, or an exception while counting them, shows
		/// a warning and returns Stop. Otherwise the dialog result is mapped: OK without skip gives
		/// OK, OK with skip gives Skip, anything else gives Stop.
		/// </summary>
		private EnumShowPrintPresetResult ShowPrintPresetDialog(MLFile oSortFile, string sLayoutPath, MLFile oLayoutFile, bool bCanSkip, out string sPrinterName, out bool bIsOutPutFile, out string sOutputFilePath)
		{
			sPrinterName = string.Empty;
			bIsOutPutFile = false;
			sOutputFilePath = string.Empty;
			try
			{
				bool flag = false;
				try
				{
					if (PrinterSettings.InstalledPrinters.Count < 1)
					{
						flag = true;
					}
				}
				catch
				{
					flag = true;
				}
				if (flag)
				{
					MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.InstalledPrintersNotFound, MessageBoxButton.OK, null, "#AppName#");
					return EnumShowPrintPresetResult.Stop;
				}
				PrintSortParam printSortParam = PrintSortParam.Create(sLayoutPath, oLayoutFile, bCanSkip, EnumPrintDestination.LocalPrinter, bAutoPrint: false, bNotSetPrintDestination: false);
				// The dialog is a shared instance; its DataContext is set here and cleared in
				// finally, so it never keeps this call's parameters.
				PrintSort.GetInstance().DataContext = printSortParam;
				EnumResult enumResult = PrintSort.GetInstance().ShowPrintSortDialog();
				if (enumResult == EnumResult.OK && !printSortParam.IsSkip)
				{
					// For colour layouts the chosen print ticket and DPM are written back to the
					// sort's entry for this layout, where the other ShowPrintPresetDialog overload
					// reads them on later runs.
					if (oSortFile != null && oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
					{
						LayoutInfo layoutInfo = oSortFile.SortSettings.LayoutInfos.FirstOrDefault((LayoutInfo oElement) => Library.EqualsFilePath(oElement.FullPath, sLayoutPath));
						if (layoutInfo != null)
						{
							layoutInfo.PrintTicket = printSortParam.DesignSettings.OutputPrintTicket;
							layoutInfo.LayoutOriginalDpm = printSortParam.DesignSettings.LayoutOriginalDpm;
						}
					}
					sPrinterName = printSortParam.PrinterName;
					bIsOutPutFile = printSortParam.IsOutputFile;
					if (bIsOutPutFile)
					{
						// Cancelling the output-file selection stops the whole run, not just this
						// group.
						if (Manager.Print.SelectOutputFile(oLayoutFile.DesignSettings.DeviceType, out sOutputFilePath) != EnumResult.OK)
						{
							return EnumShowPrintPresetResult.Stop;
						}
					}
					return EnumShowPrintPresetResult.OK;
				}
				if (enumResult == EnumResult.OK && printSortParam.IsSkip)
				{
					return EnumShowPrintPresetResult.Skip;
				}
				return EnumShowPrintPresetResult.Stop;
			}
			finally
			{
				PrintSort.GetInstance().DataContext = null;
				// Re-applies the same driver rule PrintPreset uses, whichever way the dialog
				// ended.
				Manager.Printer.EnablePrinterDriver = oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;
			}
		}

		/// <summary>
		/// Colour layouts need a printer whose driver Manager.Printer accepts; other device types
		/// always pass.
		/// </summary>
		private EnumResult DoValidatePrinterName(MLFile oLayoutFile, string sPrinterName, string MLFileName)
		{
			if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && !Manager.Printer.HasEnablePrinterDriver(Manager.Printer.GetDriverName(sPrinterName)))
			{
				ShowError(MLFileName, "Err02000201");
				return EnumResult.Error;
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// Changes a layout's DefaultPrinter at most once per run, and only for real printing to a
		/// non-empty printer name different from the current one; paths are lowercased for the
		/// check.
		/// </summary>
		private void SetLayoutDefaultPrinter(MLFileInfo oLayoutFileInfo, string sPrinterName, bool bIsOutputFile)
		{
			if (!bIsOutputFile && !string.IsNullOrEmpty(sPrinterName) && oLayoutFileInfo.MLFile.DefaultPrinter != sPrinterName && !m_oDefaultPrinterChangedLayouts.Contains(oLayoutFileInfo.FilePath.ToLower()))
			{
				m_oDefaultPrinterChangedLayouts.Add(oLayoutFileInfo.FilePath.ToLower());
				oLayoutFileInfo.MLFile.DefaultPrinter = sPrinterName;
			}
		}

		/// <summary>
		/// Uses the sort file's IsPrintHistory setting when there is a sort, otherwise the
		/// layout's, and always appends an entry (null when history is off) to keep indexes
		/// aligned.
		/// </summary>
		private PrintHistoryHandler CreatePrintHistoryHandler(MLFileInfo oSortFileInfo, MLFileInfo oLayoutFileInfo)
		{
			InputSettings inputSettings = ((oSortFileInfo != null) ? oSortFileInfo.MLFile.InputSettings : oLayoutFileInfo.MLFile.InputSettings);
			PrintHistoryHandler printHistoryHandler = null;
			if (inputSettings.PrintOperationSettings.OtherSettings.IsPrintHistory)
			{
				printHistoryHandler = new PrintHistoryHandler();
			}
			m_oPrintHistoryHandlers.Add(printHistoryHandler);
			return printHistoryHandler;
		}

		/// <summary>
		/// Previews only the first record of the first group. The CSV line is built as for printing
		/// and then split back into fields for RealTimePreviewRun; no memory-mapped file or preview
		/// folder is used, and a line that can't be parsed throws FileFormatException.
		/// </summary>
		private EnumResult RealtimePreview(MLFile oGlobalFile, out string[] sDesignObjectData)
		{
			int num = 0;
			PresetLayoutData presetLayoutData = m_oPresetLayoutDatas[num];
			MLFileInfo mLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(presetLayoutData.LayoutPath);
			MLFileInfo mLFileInfo2 = m_oSortFileInfos.GetMLFileInfo(presetLayoutData.SortPath);
			string separatorText;
			if (presetLayoutData.IsPresetLayout)
			{
				separatorText = presetLayoutData.ToStringLayoutPrintInputRecord(num, mLFileInfo);
			}
			else
			{
				separatorText = presetLayoutData.ToStringSortPrintInputRecord(num, mLFileInfo2, mLFileInfo);
			}
			if (!LibString.AnalyzeDelimitedText(separatorText, ',', '"', true, false, out var AnalyzedTexts))
			{
				throw new System.IO.FileFormatException();
			}
			Manager.Printer.EnablePrinterDriver = mLFileInfo.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;
			string defaultPrinter = mLFileInfo.MLFile.DefaultPrinter;
			// Same printer-key choice as PrintPreset, but always from the layout's DefaultPrinter
			// since no dialog is shown.
			string sDesignPrinterName = ((mLFileInfo.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) ? mLFileInfo.MLFile.DesignSettings.PrinterModel : defaultPrinter);
			bool flag = true;
			bool flag2 = true;
			return new CreatePrinterCommandProc(m_oCancelToken, presetLayoutData.LayoutPath, mLFileInfo.MLFile, (mLFileInfo2 != null) ? mLFileInfo2.FilePath : string.Empty, (mLFileInfo2 != null) ? mLFileInfo2.MLFile : null, null, m_dtBaseTime, m_dtSystemTime, defaultPrinter, Manager.Printer, Manager.Printer.Printers[sDesignPrinterName], bIsOutputFile: false, string.Empty, m_bPreview, null, (mLFileInfo2 != null) ? presetLayoutData.Equals(m_oPresetLayoutDatas[0]) : true, (mLFileInfo2 != null) ? presetLayoutData.Equals(m_oPresetLayoutDatas[m_oPresetLayoutDatas.Count - 1]) : true, m_oGlobalFileInfos, m_bIsTrial, false, (mLFileInfo2 != null) ? flag : true, (mLFileInfo2 != null) ? flag2 : false, (mLFileInfo2 != null) ? m_nEndPageNumer : (-1), (mLFileInfo2 != null) ? m_nEndRecordNumber : (-1), (mLFileInfo2 != null) ? m_oArrayNewPageRecord : null, (mLFileInfo2 != null) ? m_oArraySortCutRecord : null, string.Empty, string.Empty, -1, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, string.Empty, false, false, false)
			{
				PrintPresetData = new PrintPresetData(presetLayoutData.GetCutQuantities(), mLFileInfo.MLFile.DesignSettings.MultipleSettings, m_bIsGlobalSequenceShare)
			}.RealTimePreviewRun(AnalyzedTexts, oGlobalFile, null, null, out sDesignObjectData);
		}

		/// <summary>
		/// Skipped in test, realtime and preview runs. For each layout that printed it saves
		/// sequence variables, saves the default printer when it changed, and mirrors that printer
		/// into the settings file, which is saved when it is open. Failures are reported as errors,
		/// and the other layouts are still saved.
		/// </summary>
		private void SaveLayoutFile()
		{
			if (m_bIsPrintTest || m_bIsRunRealtime || m_bPreview)
			{
				return;
			}
			foreach (MLFileInfo oLayoutFileInfo in m_oLayoutFileInfos)
			{
				if (!m_oPrintLayoutInfos.Contains(oLayoutFileInfo.FilePath))
				{
					continue;
				}
				MLFileSettings mLFileSettings = Manager.File.GetMLFileSettings(oLayoutFileInfo.MLFile, oLayoutFileInfo.FilePath, out var bIsFileOpen);
				if (oLayoutFileInfo.MLFile.Variables.HasSaveSequenceItem() && !Library.SaveSequence(oLayoutFileInfo.FileStream, oLayoutFileInfo.MLFile, "Err12010002", out var _))
				{
					ShowError(string.Empty, "Err12010002", new object[1] { oLayoutFileInfo.FilePath });
				}
				if (m_oDefaultPrinterChangedLayouts.Contains(oLayoutFileInfo.FilePath.ToLower()))
				{
					if (!Library.SaveDefaultPrinter(oLayoutFileInfo.FileStream, oLayoutFileInfo.MLFile, out var _))
					{
						ShowError(string.Empty, "Wrn12010001", new object[1] { oLayoutFileInfo.FilePath });
					}
					if (bIsFileOpen && mLFileSettings != null)
					{
						mLFileSettings.DefaultPrinter = oLayoutFileInfo.MLFile.DefaultPrinter;
					}
				}
				if (bIsFileOpen && mLFileSettings != null)
				{
					mLFileSettings.Save(out var _, false);
				}
			}
		}

		/// <summary>
		/// Saves sequence variables of opened global files; it returns early in test, realtime and
		/// preview runs and while m_bIsGlobalSequenceShare is set.
		/// </summary>
		private void SaveGlobalInformation()
		{
			if (m_bIsPrintTest || m_bIsRunRealtime || m_bPreview || m_bIsGlobalSequenceShare)
			{
				return;
			}
			foreach (MLFileInfo oGlobalFileInfo in m_oGlobalFileInfos)
			{
				if (oGlobalFileInfo.MLFile.Variables.HasSaveSequenceItem() && !Library.SaveSequence(oGlobalFileInfo.FileStream, oGlobalFileInfo.MLFile, "Err12020002", out var _))
				{
					ShowError(string.Empty, "Err12020002", new object[1] { oGlobalFileInfo.FilePath });
				}
			}
		}

		/// <summary>
		/// Skipped in test, realtime and preview runs. For each group whose setting enables history
		/// it writes one history record per input record, opening the layout history file and the
		/// sort history file at most once each; both paths come from m_dtSystemTime.
		/// </summary>
		private void SavePrintHistory()
		{
			if (m_bIsPrintTest || m_bIsRunRealtime || m_bPreview)
			{
				return;
			}
			string oFilePath = string.Empty;
			string oFilePath2 = string.Empty;
			PrintHistoryFile printHistoryFile = null;
			PrintHistoryFile printHistoryFile2 = null;
			try
			{
				for (int i = 0; i < m_oPresetLayoutDatas.Count; i++)
				{
					oFilePath = Manager.App.MaintenanceSettings.PrintHistoryInfo.GetLayoutHistory(m_dtSystemTime);
					oFilePath2 = Manager.App.MaintenanceSettings.PrintHistoryInfo.GetSortHistory(m_dtSystemTime);
					PresetLayoutData presetLayoutData = m_oPresetLayoutDatas[i];
					MLFileInfo mLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(presetLayoutData.LayoutPath);
					MLFileInfo mLFileInfo2 = m_oSortFileInfos.GetMLFileInfo(presetLayoutData.SortPath);
					// Same source rule as CreatePrintHistoryHandler: the sort file's settings when
					// the group has a sort, otherwise the layout's.
					if (((mLFileInfo2 == null) ? mLFileInfo.MLFile : mLFileInfo2.MLFile).InputSettings.PrintOperationSettings.OtherSettings.IsPrintHistory)
					{
						// Groups past the end of the handler list, such as those after a trial
						// break, are left out, as are groups with a null handler.
						PrintHistoryHandler printHistoryHandler = (i < m_oPrintHistoryHandlers.Count) ? m_oPrintHistoryHandlers[i] : null;
						if (printHistoryHandler == null)
						{
							continue;
						}
						// Only inputs flagged IsHistorySave are stored, ordered by InputOrder, so
						// history columns follow input order rather than field index.
						List<Input.Data.Input> list = ((mLFileInfo2 == null) ? mLFileInfo.MLFile : mLFileInfo2.MLFile).InputSettings.InputObjects.OrderBy((InputObject oItem) => oItem.InputOrder).Where(delegate(InputObject oItem)
						{
							if (oItem.InputObjectType == InputSetting.EnumInputObjectType.Input)
							{
								return (oItem as Input.Data.Input).IsHistorySave;
							}
							return false;
						}).Select((InputObject oItem) => oItem as Input.Data.Input)
							.ToList();
						PrintHistoryFile printHistoryFile3;
						if (mLFileInfo2 == null)
						{
							if (printHistoryFile == null)
							{
								printHistoryFile = new PrintHistoryFile();
								printHistoryFile.Open(oFilePath);
							}
							printHistoryFile3 = printHistoryFile;
						}
						else
						{
							if (printHistoryFile2 == null)
							{
								printHistoryFile2 = new PrintHistoryFile();
								printHistoryFile2.Open(oFilePath2);
							}
							printHistoryFile3 = printHistoryFile2;
						}
						bool flag = ((mLFileInfo2 == null) ? mLFileInfo.MLFile : mLFileInfo2.MLFile).InputSettings.PrintOperationSettings.OtherSettings.IsPrintRecordCallKey;
						foreach (PrintInputRecord printInputRecord in presetLayoutData.PrintInputRecords)
						{
							// Takes one queued record from the handler per input record, in the
							// same order the records were printed.
							PrintHistoryRecord printHistoryRecord = printHistoryHandler.DequeueRecord();
							printHistoryRecord.LayoutName = presetLayoutData.LayoutName;
							printHistoryRecord.PrintQuantity = printInputRecord.PrintQuantity;
							if (flag)
							{
								printHistoryRecord.RecordCallKey = printInputRecord.CallKey;
							}
							foreach (Input.Data.Input item2 in list)
							{
								// The value is found through the group's FieldSettings by object
								// ID, the same mapping used to build the CSV lines.
								string value = printInputRecord.InputValues[presetLayoutData.FieldSettings.FieldInformations.GetInputValueIndex(item2.ObjectID)];
								PrintHistoryInputData printHistoryInputData = new PrintHistoryInputData();
								printHistoryInputData.Value = value;
								printHistoryRecord.InputData.Add(printHistoryInputData);
							}
							printHistoryFile3.WriteFile(printHistoryRecord);
						}
					}
				}
			}
			catch (Exception oException)
			{
				// Any exception ends history writing with a warning; the finally block still
				// disposes both files.
				PutExceptionLog(oException);
				ShowError(string.Empty, "Wrn13000002");
			}
			finally
			{
				DisposeHistoryFile(printHistoryFile);
				DisposeHistoryFile(printHistoryFile2);
			}
		}

		private void DisposeHistoryFile(PrintHistoryFile oPrintHistoryFile)
		{
			if (oPrintHistoryFile != null)
			{
				oPrintHistoryFile.Dispose();
				oPrintHistoryFile = null;
			}
		}

		/// <summary>
		/// Prunes layout, sort and sequence histories separately, each only when its retention is
		/// enabled. A failure in one category is logged without a message and doesn't stop the
		/// others; one warning is shown at the end if any failed.
		/// </summary>
		private void DeleteExpiredPrintHistories()
		{
			if (m_bIsPrintTest || m_bIsRunRealtime || m_bPreview)
			{
				return;
			}
			bool flag = true;
			PrintHistory printHistoryInfo = Manager.App.MaintenanceSettings.PrintHistoryInfo;
			if (printHistoryInfo.IsEnableLayoutRetention)
			{
				try
				{
					string[] histories = printHistoryInfo.GetLayoutHistories(bIsAddPath: true, m_dtSystemTime);
					DeletePrintHistories(histories);
				}
				catch (Exception principalException)
				{
					Manager.File.HandleException(principalException, bShowMessage: false);
					flag = false;
				}
			}
			if (printHistoryInfo.IsEnableSortRetention)
			{
				try
				{
					string[] histories2 = printHistoryInfo.GetSortHistories(bIsAddPath: true, m_dtSystemTime);
					DeletePrintHistories(histories2);
				}
				catch (Exception principalException2)
				{
					Manager.File.HandleException(principalException2, bShowMessage: false);
					flag = false;
				}
			}
			if (printHistoryInfo.IsEnableSequenceRetention)
			{
				try
				{
					string[] histories3 = printHistoryInfo.GetSequenceHistories(bIsAddPath: true, m_dtSystemTime);
					DeletePrintHistories(histories3);
				}
				catch (Exception principalException3)
				{
					Manager.File.HandleException(principalException3, bShowMessage: false);
					flag = false;
				}
			}
			if (!flag)
			{
				ShowError(string.Empty, "Wrn13000002");
			}
		}

		/// <summary>
		/// Paths that don't exist are skipped, so a file already gone isn't an error.
		/// </summary>
		private void DeletePrintHistories(string[] oHistories)
		{
			foreach (string path in oHistories)
			{
				if (System.IO.File.Exists(path))
				{
					System.IO.File.Delete(path);
				}
			}
		}

		/// <summary>
		/// Closes only streams the info owns (AllowDisposeFileStream); an exception on one file is
		/// swallowed so the remaining files still get closed.
		/// </summary>
		private void CloseMLFiles(ArrayOfMLFileInfo oMLFileInfos)
		{
			if (oMLFileInfos == null)
			{
				return;
			}
			foreach (MLFileInfo oMLFileInfo in oMLFileInfos)
			{
				try
				{
					if (oMLFileInfo.AllowDisposeFileStream && oMLFileInfo.FileStream != null)
					{
						oMLFileInfo.FileStream.Close();
						oMLFileInfo.FileStream.Dispose();
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Does nothing without both log and print managers. A server path is converted before
		/// being formatted into the Layout or Sort event text; Preset events are called with a null
		/// path.
		/// </summary>
		private void ShowLog(EnumLogType eLogType, EnumLogTargetType eTargetType, string sTargetFilePath)
		{
			if (Manager.Log == null || Manager.Print == null)
			{
				return;
			}
			if (CommonIO.IsItemInServer(sTargetFilePath))
			{
				sTargetFilePath = CommonIO.GetServerPath(sTargetFilePath);
			}
			string eEvent;
			switch (eTargetType)
			{
			case EnumLogTargetType.Preset:
				eEvent = Manager.Print.LogEvent.Preset;
				break;
			case EnumLogTargetType.Layout:
				eEvent = string.Format(Manager.Print.LogEvent.Layout, sTargetFilePath);
				break;
			case EnumLogTargetType.Sort:
				eEvent = string.Format(Manager.Print.LogEvent.MultiLayout, sTargetFilePath);
				break;
			default:
				throw new InvalidOperationException();
			}
			string sMessage;
			switch (eLogType)
			{
			case EnumLogType.Start:
				sMessage = Manager.Print.LogMessage.Start;
				break;
			case EnumLogType.NoramlEnd:
				sMessage = Manager.Print.LogMessage.NoramlEnd;
				break;
			case EnumLogType.AbnormalEnd:
				sMessage = Manager.Print.LogMessage.AbnormalEnd;
				break;
			case EnumLogType.PrintCancel:
				sMessage = Manager.Print.LogMessage.PrintCancel;
				break;
			default:
				throw new InvalidOperationException();
			}
			Manager.Log.Add(new LogData(DateTime.Now, eEvent, sMessage));
		}

		/// <summary>
		/// Only OK, Cancel and Error are mapped; any other result throws InvalidOperationException,
		/// including from Run's finally block.
		/// </summary>
		private EnumLogType GetLogType(EnumResult eResult)
		{
			switch (eResult)
			{
			case EnumResult.OK:
				return EnumLogType.NoramlEnd;
			case EnumResult.Cancel:
				return EnumLogType.PrintCancel;
			case EnumResult.Error:
				return EnumLogType.AbnormalEnd;
			default:
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Errors are queued on Manager.Error by code and file name, and dropped when no error
		/// manager is set.
		/// </summary>
		private void ShowError(string sFileName, string sCode)
		{
			if (Manager.Error != null)
			{
				Manager.Error.Add(sCode, sFileName);
			}
		}

		private void ShowError(string sFileName, string sCode, object[] oArgs)
		{
			if (Manager.Error != null)
			{
				Manager.Error.Add(sCode, sFileName, oArgs);
			}
		}

		/// <summary>
		/// Hands the exception to the application handler without showing a message; it does
		/// nothing when Manager.App is null.
		/// </summary>
		public void PutExceptionLog(Exception oException)
		{
			if (Manager.App != null)
			{
				Manager.App.HandleException(oException, bShowMessage: false);
			}
		}
	}
}
