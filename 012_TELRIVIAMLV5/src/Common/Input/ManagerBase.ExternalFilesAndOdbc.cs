/*
 * Moves page data between external sources and a temporary folder of per-page info files, and
 * writes CSV lines for row data and input checks. Variable-length and fixed-length loads copy the
 * source into a new temp folder and parse it record by record. Each record can be filtered by the
 * condition items, then has its values replaced, and is passed to AppendNewPageFromDataSource,
 * which groups records into saved pages; the last pending page is sorted and saved at the end.
 * Saves run the other way, reading page files 1..N and writing each through a reader-writer into a
 * temp file that is then copied over the target. ReadOdbc runs a SQL query, turns each result row
 * into a page, and merges rows whose headers can be joined. On a successful load the new temp
 * folder is handed to the caller; on failure or cancel it is deleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Input
{
	public partial class ManagerBase : CommonManagerBase
	{
		/// <summary>
		/// Builds one CSV line whose first column is the print-executed flag and whose other
		/// columns are the row values. For example, IsPrintExecuted true with values ["A","B"]
		/// gives the list ["True","A","B"] before it is joined with commas and double quotes.
		/// </summary>
		public static void WriteRowData(StreamWriter oWriter, InputData.RowValueItem oItem)
		{
			var oValues = new List<string>();
			oValues.Add(oItem.IsPrintExecuted.ToString());
			foreach (var oValue in oItem.Values)
			{
				oValues.Add(oValue);
			}

			var sLine = LibString.MakeSeparatorText(oValues, ',', '"', true, true);
			oWriter.WriteLine(sLine);
		}

		/// <summary>
		/// Only row fields (IsRow) become columns. They are ordered by FieldIndex rather than by
		/// the SortedList key, and each object ID is mapped to its display name through
		/// fGetInputItemName. For example, key "B" with index 0 and key "A" with index 1 give the
		/// name of B first and then A.
		/// </summary>
		public static void WriteInputCheckRowHead(StreamWriter oWriter, SortedList<string, InputData.FieldInfo> oFieldInfos, string sPrintExecutedTitle, Func<string, string> fGetInputItemName)
		{
			var oValues = new List<string>();

			var oRowTitles = oFieldInfos.Where(x => x.Value.IsRow).OrderBy(oFieldInfo => oFieldInfo.Value.FieldIndex).Select(oFieldInfo => oFieldInfo.Key).ToList();
			foreach (var sRowTitle in oRowTitles)
			{
				oValues.Add(fGetInputItemName(sRowTitle));
			}

			var sLine = LibString.MakeSeparatorText(oValues, ',', '"', true, false);
			oWriter.WriteLine(sLine);
		}

		public void WriteInputCheckRowHead(StreamWriter oWriter, SortedList<string, InputData.FieldInfo> oFieldInfos)
		{
			// Wraps the instance lookup GetInputItemName so that the static overload can resolve
			// display names without an instance.
			var fGetInputItemName = new Func<string, string>((sObjectID) => { return GetInputItemName(sObjectID); });

			var sPrintExecutedTitle = GetBaseString("InputData.PageFile.IsPrintExecuted");
			WriteInputCheckRowHead(oWriter, oFieldInfos, sPrintExecutedTitle, fGetInputItemName);
		}

		/// <summary>
		/// Writes the per-row check line. If the row has no values, an empty line is written. If it
		/// has HasInputErrors entries, those entries are written. Otherwise one "0" is written per
		/// value, so three values with no errors give "0","0","0".
		/// </summary>
		public static void WriteInputCheckRowData(StreamWriter oWriter, InputData.RowValueItem oItem)
		{
			var oValues = new List<string>();
			if (oItem.Values != null && 0 < oItem.Values.Count)
			{
				if (oItem.HasInputErrors != null && 0 < oItem.HasInputErrors.Count)
				{
					foreach (var oInputErrors in oItem.HasInputErrors)
					{
						oValues.Add(oInputErrors);
					}
				}
				else
				{
					foreach (var sValue in oItem.Values)
					{
						oValues.Add("0");
					}
				}
			}
			var sLine = LibString.MakeSeparatorText(oValues, ',', '"', true, true);
			oWriter.WriteLine(sLine);
		}

		public void LoadExternalVariableLengthFile(string sFullPath, SortedList<string, InputData.FieldInfo> oFieldInfos, ReplaceDateTime oReplaceInfo, ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables, out string sNewPageInfoFolder)
		{
			// Passes a null worker, so no cancellation check can fire. The EnumResult is not
			// passed on, and sNewPageInfoFolder is only non-empty when the load returned OK.
			LoadExternalVariableLengthFile(null, sFullPath, oFieldInfos, oReplaceInfo, oLocalVariables, oGlobalVariables, out sNewPageInfoFolder);
		}

		public EnumResult LoadExternalVariableLengthFile(BackgroundWorker oWorker, string sFullPath, SortedList<string, InputData.FieldInfo> oFieldInfos, ReplaceDateTime oReplaceInfo, ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables, out string sNewPageInfoFolder)
		{
			var isWriteComplete = false;
			sNewPageInfoFolder = string.Empty;
			string sError = string.Empty;

			string sNewFolder = string.Empty;
			string sCopyFullPath = string.Empty;
			try
			{
				// The new temp folder holds both the working copy of the source and the page info
				// files produced. If it cannot be created, the IOException still runs the finally
				// block.
				sNewFolder = File.Library.GetNewTempFolder();
				if (!File.Library.CreateFolder(sNewFolder, out sError))
				{
					throw new IOException(sError);
				}

				// Parsing works on a copy that is placed inside the temp folder, and the finally
				// block deletes that copy on every path.
				sCopyFullPath = Path.Combine(sNewFolder, Path.GetFileName(sFullPath));
				System.IO.File.Copy(sFullPath, sCopyFullPath);

				InputData.PageInfo oCurrentPageInfo = null;
				int nPageNumber = 0;

				var bIsSkipFirstLine = InputSettings.ExternalFileSettings.VariableFileSettings.IsSkipFirstLine;

				var eTargetSelection = InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.TargetSelection;
				var oSortItem = InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.SortItems;

				using (var oReaderWriter = new ExternalVariableFileReaderWriter(sCopyFullPath, GetExternalFileSettings().VariableFileSettings, oFieldInfos, GetInputObjects()))
				{
					oReaderWriter.Initialize();

					using (var oReader = oReaderWriter.CreateStreamReader())
					{
						// A local copy of the setting, cleared after the first read, so that only
						// the very first line is skipped as a header.
						var bSkipFirstLine = InputSettings.ExternalFileSettings.VariableFileSettings.IsSkipFirstLine;

						// A running position shared by reference with AppendNewPageFromDataSource
						// and SavePageInfoFile across all records, including the final save.
						long LinePosition = 0;

						while (!oReader.EndOfData)
						{
							// Checked before every record. Returning Cancel leaves isWriteComplete
							// false, so the finally block removes the partial folder.
							if (oWorker != null)
							{
								if (oWorker.CancellationPending)
								{
									return EnumResult.Cancel;
								}
							}

							if (bSkipFirstLine)
							{
								bSkipFirstLine = false;

								// The header line is read and discarded so that it never becomes a
								// page.
								oReader.ReadFields();
							}
							else
							{
								var oFields = oReader.ReadFields();
								if (oFields != null)
								{
									InputData.PageInfo oNewPageInfo = null;

									// 通常の(固定長でない)CSVファイルを読込む
									var oResultLib = oReaderWriter.ParseFields(oWorker, oFields, out oNewPageInfo);
									// A parse failure ends the load immediately and its result is
									// returned as is. The half-built folder is then deleted in
									// finally.
									if (oResultLib != EnumResult.OK)
									{
										return oResultLib;
									}

									// 取込対象が条件項目のとき
									if (eTargetSelection == EnumExternalFileTargetSelection.Condition)
									{
										// 取得したページが条件を満たしているか判定
										if (!CompareConditionItems(oNewPageInfo, oFieldInfos))
										{
											continue;
										}
									}

									// 置換
									ReplaceDataSourceValue(oNewPageInfo, oFieldInfos, oReplaceInfo, true, true, oLocalVariables, oGlobalVariables);

									// The current page and page number are passed by reference, so
									// the pending page and its number carry over from one record
									// to the next.
									AppendNewPageFromDataSource(
										 oWorker
										, sNewFolder
										, oFieldInfos
										, oNewPageInfo
										, ref oCurrentPageInfo
										, ref nPageNumber
										, ref LinePosition);
								}
							}
						}

						// 最後のページを追加
						if (oCurrentPageInfo != null)
						{
							// The loop never saves the last pending page itself, so that page is
							// sorted here and saved with the final page number.
							SortExecuteLoadData(oSortItem, oFieldInfos, ref oCurrentPageInfo);

							SavePageInfoFile(
								oWorker
								, ref LinePosition
								, sNewFolder
								, nPageNumber
								, oFieldInfos
								, oCurrentPageInfo
								, true);
						}
					}

					// The folder is published and marked complete only after every page has been
					// saved. Earlier returns and exceptions leave the out value empty.
					sNewPageInfoFolder = sNewFolder;
					isWriteComplete = true;

					return EnumResult.OK;
				}
			}
			finally
			{
				// The working copy is always removed. The folder is removed only when the load did
				// not complete, because on success the caller now owns it.
				if (System.IO.File.Exists(sCopyFullPath))
				{
					// 一時ファイルを削除
					File.Library.DeleteFile(sCopyFullPath);
				}

				if (!isWriteComplete && System.IO.Directory.Exists(sNewFolder))
				{
					// コピー中に処理を終了したときはフォルダおよびファイルを削除
					File.Library.DeleteFolder(sNewFolder);
				}
			}
		}

		public void SaveExternalVariableLengthFile(string sFullPath, string sPageInfoFolder, int nTotalPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos)
		{
			// Passes a null worker, so Cancel cannot be returned here. Any other non-OK result
			// becomes an IOException whose message is the enum name.
			var eResult = SaveExternalVariableLengthFile(null, sFullPath, sPageInfoFolder, nTotalPageNumber, oFieldInfos);
			if (eResult != EnumResult.OK)
			{
				throw new IOException(eResult.ToString());
			}
		}

		public EnumResult SaveExternalVariableLengthFile(BackgroundWorker oWorker, string sFullPath, string sPageInfoFolder, int nTotalPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos)
		{
			string sError = string.Empty;
			string sNewFolder = string.Empty;
			string sTempFile = string.Empty;

			try
			{
				sNewFolder = File.Library.GetNewTempFolder();
				if (!File.Library.CreateFolder(sNewFolder, out sError))
				{
					throw new IOException(sError);
				}

				// The output is built under the target's file name in the temp folder, and the
				// real target is touched only once all pages are written.
				sTempFile = Path.Combine(sNewFolder, Path.GetFileName(sFullPath));

				using (var oReaderWriter = new ExternalVariableFileReaderWriter(sTempFile, GetExternalFileSettings().VariableFileSettings, oFieldInfos, GetInputObjects()))
				{
					oReaderWriter.Initialize();

					using (var oWriter = oReaderWriter.CreateStreamWriter())
					{
						// ヘッダの出力
						if (InputSettings.ExternalFileSettings.VariableFileSettings.IsSkipFirstLine)
						{
							var oReaderWriterResult = oReaderWriter.WriteFileHeader(oWorker, oWriter);
							if (oReaderWriterResult != EnumResult.OK)
							{
								return oReaderWriterResult;
							}
						}
						// Page files are numbered from 1 to nTotalPageNumber inclusive. With a
						// total of 0, the file holds at most the header.
						for (int nPageNumber = 1; nPageNumber <= nTotalPageNumber; nPageNumber++)
						{
							if (oWorker != null)
							{
								if (oWorker.CancellationPending)
								{
									return EnumResult.Cancel;
								}
							}

							InputData.PageInfo oCurrentPageInfo;
							// Each page is read back from its page file before it is written, so
							// only one page is held in memory at a time.
							var oLoadPageInfoFileResult = LoadPageInfoFile(oWorker, sPageInfoFolder, nPageNumber, oFieldInfos, out oCurrentPageInfo);
							if (oLoadPageInfoFileResult != EnumResult.OK)
							{
								return oLoadPageInfoFileResult;
							}

							var eResultWrite = oReaderWriter.WriteFields(oWorker, oWriter, oCurrentPageInfo);
							if (eResultWrite != EnumResult.OK)
							{
								return eResultWrite;
							}
						}
					}

					// The copy runs after the writer's using block has closed the temp file. A
					// cancel or failure returns before this line, so the target file keeps its
					// previous content.
					System.IO.File.Copy(sTempFile, sFullPath, true);

					return EnumResult.OK;
				}
			}
			finally
			{
				// フォルダ削除
				if (System.IO.Directory.Exists(sNewFolder))
				{
					// The temp folder is removed on every path, success included, since the
					// finished file has already been copied to the target.
					File.Library.DeleteFolder(sNewFolder);
				}
			}
		}

		public void LoadExternalFixedLengthFile(string sFullPath, SortedList<string, InputData.FieldInfo> oFieldInfos, ReplaceDateTime oReplaceInfo, ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables, out string sNewPageInfoFolder)
		{
			// Same wrapper pattern as the variable-length load: a null worker is passed and the
			// result is dropped, and the out folder is set only on OK.
			LoadExternalFixedLengthFile(null, sFullPath, oFieldInfos, oReplaceInfo, oLocalVariables, oGlobalVariables, out sNewPageInfoFolder);
		}

		public EnumResult LoadExternalFixedLengthFile(BackgroundWorker oWorker, string sFullPath, SortedList<string, InputData.FieldInfo> oFieldInfos, ReplaceDateTime oReplaceInfo, ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables, out string sNewPageInfoFolder)
		{
			var isWriteComplete = false;
			sNewPageInfoFolder = string.Empty;
			string sError = string.Empty;

			string sNewFolder = string.Empty;
			string sCopyFullPath = string.Empty;
			try
			{
				sNewFolder = File.Library.GetNewTempFolder();
				if (!File.Library.CreateFolder(sNewFolder, out sError))
				{
					throw new IOException(sError);
				}

				sCopyFullPath = Path.Combine(sNewFolder, Path.GetFileName(sFullPath));
				System.IO.File.Copy(sFullPath, sCopyFullPath);

				// Records are read in blocks of RecordSize bytes, so a size below 1 is rejected.
				// The check comes after the copy, so finally still cleans up both the copy and the
				// folder.
				if (InputSettings.ExternalFileSettings.FixedFileSettings.RecordSize < 1)
				{
					throw new InvalidOperationException(GetBaseString("MessageBoxText.W_FixedFileRecordSizeNotSet"));
				}

				InputData.PageInfo oCurrentPageInfo = null;
				var nPageNumber = 0;

				var eTargetSelection = InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.TargetSelection;
				var oSortItem = InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.SortItems;

				using (var oReaderWriter = new ExternalFixedFileReaderWriter(sCopyFullPath, InputSettings.ExternalFileSettings.FixedFileSettings, oFieldInfos, InputSettings.InputObjects))
				{
					oReaderWriter.Initialize();

					using (var oStream = oReaderWriter.CreateStreamReader())
					{
						long oLinePosition = 0;

						// Reads fixed-size records until the stream position reaches its length.
						while (oStream.Position < oStream.Length)
						{
							if (oWorker != null)
							{
								if (oWorker.CancellationPending)
								{
									return EnumResult.Cancel;
								}
							}

							// A fresh buffer of RecordSize bytes is used for each record.
							var oLine = new byte[InputSettings.ExternalFileSettings.FixedFileSettings.RecordSize];
							// Read can return fewer bytes than RecordSize for a short final
							// record, so the actual count is passed to ParseFields together with
							// the buffer.
							var nFileCount = oStream.Read(oLine, 0, oLine.Length);
							if (0 <= nFileCount)
							{
								InputData.PageInfo oNewPageInfo = null;

								// 固定長CSVファイルを読込む
								var oResultLibs = oReaderWriter.ParseFields(oWorker, nFileCount, oLine, out oNewPageInfo);
								if (oResultLibs != EnumResult.OK)
								{
									return oResultLibs;
								}

								// 取込対象が条件項目のとき
								if (eTargetSelection == EnumExternalFileTargetSelection.Condition)
								{
									// 取得したページが条件を満たしているか判定
									if (!CompareConditionItems(oNewPageInfo, oFieldInfos))
									{
										// A record that fails the conditions is skipped before
										// replacement and page grouping, so it neither adds to nor
										// closes a page.
										continue;
									}
								}

								// Values are replaced before grouping, so the grouping into pages
								// sees the replaced values.
								ReplaceDataSourceValue(oNewPageInfo, oFieldInfos, oReplaceInfo, true, true, oLocalVariables, oGlobalVariables);

								AppendNewPageFromDataSource(
									 oWorker
									, sNewFolder
									, oFieldInfos
									, oNewPageInfo
									, ref oCurrentPageInfo
									, ref nPageNumber
									, ref oLinePosition);
							}
						}

						// Saves the final pending page just as the variable-length load does,
						// sorted first and with the last page number.
						if (oCurrentPageInfo != null)
						{
							SortExecuteLoadData(oSortItem, oFieldInfos, ref oCurrentPageInfo);

							SavePageInfoFile(
								oWorker
								, ref oLinePosition
								, sNewFolder
								, nPageNumber
								, oFieldInfos
								, oCurrentPageInfo
								, true);
						}
					}

					// The output folder is handed over only after the final page is saved. Any
					// earlier exit deletes it in finally.
					sNewPageInfoFolder = sNewFolder;
					isWriteComplete = true;

					return EnumResult.OK;
				}
			}
			finally
			{
				if (System.IO.File.Exists(sCopyFullPath))
				{
					// 一時ファイルを削除
					File.Library.DeleteFile(sCopyFullPath);
				}

				if (!isWriteComplete && System.IO.Directory.Exists(sNewFolder))
				{
					// コピー中に処理を終了したときはフォルダおよびファイルを削除
					File.Library.DeleteFolder(sNewFolder);
				}
			}
		}

		public void SaveExternalFixedLengthFile(string sFullPath, string sPageInfoFolder, int nTotalPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos)
		{
			// A non-OK result, which cannot be Cancel here because the worker is null, is turned
			// into an IOException that carries the enum name.
			var eResult = SaveExternalFixedLengthFile(null, sFullPath, sPageInfoFolder, nTotalPageNumber, oFieldInfos);
			if (eResult != EnumResult.OK)
			{
				throw new IOException(eResult.ToString());
			}
		}

		public EnumResult SaveExternalFixedLengthFile(BackgroundWorker oWorker, string sFullPath, string sPageInfoFolder, int nTotalPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos)
		{
			string sError = string.Empty;
			string sNewFolder = string.Empty;
			string sTempFile = string.Empty;
			try
			{
				sNewFolder = File.Library.GetNewTempFolder();
				if (!File.Library.CreateFolder(sNewFolder, out sError))
				{
					throw new IOException(sError);
				}

				sTempFile = Path.Combine(sNewFolder, Path.GetFileName(sFullPath));

				var nFileSize = InputSettings.ExternalFileSettings.FixedFileSettings.RecordSize;
				var nHeaderSize = InputSettings.ExternalFileSettings.FixedFileSettings.HeaderSize;
				var nLineSize = InputSettings.ExternalFileSettings.FixedFileSettings.LineSize;
				var nLineCount = InputSettings.ExternalFileSettings.FixedFileSettings.LineCount;
				// The record must hold the header plus LineCount lines of LineSize bytes each. For
				// example, RecordSize 100 with header 20 and 8 lines of 10 passes (20+80=100),
				// while 9 lines need 110 and throw before anything is written.
				if (nFileSize < nHeaderSize + (nLineSize * nLineCount))
				{
					throw new InvalidOperationException(GetBaseString("MessageBoxText.W_FixedFileRecordSizeInvalid"));
				}

				using (var oReaderWriter = new ExternalFixedFileReaderWriter(sTempFile, InputSettings.ExternalFileSettings.FixedFileSettings, oFieldInfos, InputSettings.InputObjects))
				{
					oReaderWriter.Initialize();

					using (var oWriter = oReaderWriter.CreateStreamWriter())
					{
						// Loads and writes pages 1 to nTotalPageNumber in order, with a
						// cancellation check before each page.
						for (int nPageNumber = 1; nPageNumber <= nTotalPageNumber; nPageNumber++)
						{
							if (oWorker != null)
							{
								if (oWorker.CancellationPending)
								{
									return EnumResult.Cancel;
								}
							}

							InputData.PageInfo oCurrentPageInfo;
							var oLoadPageInfoFileResult = LoadPageInfoFile(oWorker, sPageInfoFolder, nPageNumber, oFieldInfos, out oCurrentPageInfo);
							if (oLoadPageInfoFileResult != EnumResult.OK)
							{
								return oLoadPageInfoFileResult;
							}

							var eResultWrite = oReaderWriter.WriteFields(oWorker, oWriter, oCurrentPageInfo);
							if (eResultWrite != EnumResult.OK)
							{
								return eResultWrite;
							}
						}
					}

					// The target is overwritten only after every page has been written and the
					// writer closed.
					System.IO.File.Copy(sTempFile, sFullPath, true);

					return EnumResult.OK;
				}
			}
			finally
			{
				if (Directory.Exists(sNewFolder))
				{
					// The temp folder is deleted whether the save succeeded, failed or was
					// cancelled.
					File.Library.DeleteFolder(sNewFolder);
				}
			}
		}
		public EnumResult ReadOdbc(BackgroundWorker oWorker, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oCurrentPageInfo, ReplaceDateTime oReplaceInfo, ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables, out string sNewDataFolder, out string sError)
		{
			sNewDataFolder = string.Empty;
			sError = string.Empty;
			var bIsSuccess = false;
			DataSet oReadDataSet = null;
			DataTable oReadDataTable = null;
			try
			{
				var oOdbcSettings = Manager.Input.InputSettings.OdbcSettings;
				// Missing settings or an empty data source return Error before any folder exists,
				// so finally has nothing to delete.
				if (oOdbcSettings == null || string.IsNullOrEmpty(oOdbcSettings.DataSource))
				{
					sError = string.Format(GetBaseString("MessageBoxText.W_OdbcSetting"));
					return EnumResult.Error;
				}

				var oOdbcSortItems = ArrayOfSortItem.CastToArrayOfSortItem(oOdbcSettings.OdbcSortItems);

				// Counts header fields and row fields to size the per-record arrays. For example,
				// 2 header fields and 3 row fields give HeaderValues of length 2 and a
				// RowValueItem of length 3, and each FieldIndex must fall inside its group's
				// count.
				var nHeaderIndex = 0;
				var nRowIndex = 0;
				foreach (var sObjectID in oFieldInfos.Keys)
				{
					if (oFieldInfos[sObjectID].IsRow)
					{
						nRowIndex++;
					}
					else
					{
						nHeaderIndex++;
					}
				}

				//出力ﾌｫﾙﾀﾞ作成
				sNewDataFolder = File.Library.GetNewTempFolder();
				// The folder name is already set if creation fails, so finally tries to delete it.
				if (!File.Library.CreateFolder(sNewDataFolder, out sError))
				{
					return EnumResult.Error;
				}

				//現在のFieldの値をVariableに変換
				var oVariables = new SortedList<string, string>();
				// The header values of oCurrentPageInfo, keyed by object ID, become the variables
				// that CreateInputDataSQL uses to build the final SQL text. This means
				// oCurrentPageInfo must carry header values at every header FieldIndex.
				foreach (var sObjectID in oFieldInfos.Keys)
				{
					if (!oFieldInfos[sObjectID].IsRow)
					{
						var nHeaderIndex2 = oFieldInfos[sObjectID].FieldIndex;
						oVariables.Add(sObjectID, oCurrentPageInfo.HeaderValues.Values[nHeaderIndex2]);
					}
				}

				//相対SQLの場合、絶対SQLに変換
				var sCommandText = Library.CreateInputDataSQL(oOdbcSettings.SqlCommand, oOdbcSettings.ExtractionItems, oVariables);

				//SQL発行しデータ読込み
				oReadDataSet = new DataSet();
				using (var oConnection = new OdbcConnection(LibOdbc.CreateConnectionString(oOdbcSettings.DataSource, oOdbcSettings.UserName, oOdbcSettings.Password)))
				{
					try
					{
						// The reader uses CommandBehavior.SequentialAccess and is consumed once by
						// GetRowsDistinctColumns. The using block then closes the connection.
						var oCommand = new OdbcCommand(sCommandText, oConnection);
						oConnection.Open();

						var oReader = oCommand.ExecuteReader(CommandBehavior.SequentialAccess);

						DataTable oNewTable = LibOdbc.GetRowsDistinctColumns(oReader, oOdbcSettings.TableName, -1);
						oReadDataSet.Tables.Add(oNewTable);

						oReader.Close();
					}
					catch (OdbcException e)
					{
						// Only OdbcException is turned into an error message here. Other
						// exceptions propagate, and finally still removes the folder.
						sError = e.Message;
						return EnumResult.Error;
					}
				}

				// The result table must exist under the configured TableName, since the rows are
				// read from it by that name.
				if (oReadDataSet == null || !oReadDataSet.Tables.Contains(oOdbcSettings.TableName))
				{
					sError = GetBaseString("MessageBoxText.W_OdbcGetTableData");
					return EnumResult.Error;
				}
				oReadDataTable = oReadDataSet.Tables[oOdbcSettings.TableName];

				var nPageCount = 0;
				InputData.PageInfo oInputData = null;

				// Each result row becomes a one-row page, which is then either merged into the
				// pending page or starts a new one.
				foreach (DataRow dr in oReadDataTable.Rows)
				{
					if (oWorker != null)
					{
						if (oWorker.CancellationPending)
						{
							return EnumResult.Cancel;
						}
					}

					//Create PageInfo
					var oPageInfo = new InputData.PageInfo();
					oPageInfo.HeaderValues = InputData.HeaderValues.CreateHeaderValues(nHeaderIndex);

					oPageInfo.RowValues = new System.Collections.ObjectModel.ObservableCollection<InputData.RowValueItem>();
					var oRowValueItem = InputData.RowValueItem.CreateRowValueItem(nRowIndex);

					oPageInfo.RowValues.Add(oRowValueItem);

					//Add Value
					foreach (var oOdbcField in oOdbcSettings.OdbcFields)
					{
						// A mapping is skipped if its object is not a known field, its column name
						// is empty, or the column is missing from the result. The slot then keeps
						// the value given to it by CreateHeaderValues or CreateRowValueItem.
						if (!oFieldInfos.ContainsKey(oOdbcField.ObjectID))
						{
							continue;
						}
						if (string.IsNullOrEmpty(oOdbcField.FieldName))
						{
							continue;
						}
						if (!oReadDataTable.Columns.Contains(oOdbcField.FieldName))
						{
							continue;
						}

						// DBNull values turn into an empty string through ToString.
						var sValue = dr[oOdbcField.FieldName].ToString();
						var oFieldInfo = oFieldInfos[oOdbcField.ObjectID];
						if (!oFieldInfo.IsRow)
						{
							oPageInfo.HeaderValues.Values[oFieldInfo.FieldIndex] = sValue;
						}
						else
						{
							oRowValueItem.Values[oFieldInfo.FieldIndex] = sValue;
						}
					}

					//Replace
					ReplaceDataSourceValue(oPageInfo, oFieldInfos, oReplaceInfo, true, true, oLocalVariables, oGlobalVariables);

					// A new page starts for the first row, or when CanJointHeaderValue rejects the
					// new header. For example, rows with headers X, X and Y give page 1 with two
					// rows and page 2 with one row.
					if (oInputData == null || !CanJointHeaderValue(nRowIndex, oInputData.HeaderValues, oPageInfo.HeaderValues))
					{
						//次のﾍｯﾀﾞ項目があったら保存
						if (oInputData != null)
						{
							try
							{
								SortExecuteLoadData(oOdbcSortItems, oFieldInfos, ref oInputData);
								// The pending page is sorted and saved under its own number before
								// it is replaced. A failure in either step becomes an error
								// message.
								SavePageInfoFile(sNewDataFolder, nPageCount, oFieldInfos, oInputData, true);
							}
							catch (Exception exception)
							{
								sError = exception.Message;
								return EnumResult.Error;
							}
						}

						oInputData = new InputData.PageInfo();
						// The new page takes the header values of the row that opened it, and rows
						// are then added to it below.
						oInputData.HeaderValues = oPageInfo.HeaderValues;
						nPageCount++;

						// The count is checked after the increment, so the 350001st page fails the
						// read.
						if (350000 < nPageCount)
						{
							//Limit over
							sError = GetBaseString("MessageBoxText.W_OverPageCount");
							return EnumResult.Error;
						}
					}

					//Row項目を結合
					if (0 < nRowIndex)
					{
						if (oPageInfo.RowValues != null)
						{
							foreach (var oRowValue in oPageInfo.RowValues)
							{
								oInputData.RowValues.Add(oRowValue);

								// The same limit of 350000 applies to the number of rows in a
								// single page.
								if (350000 < oInputData.RowValues.Count)
								{
									//Limit over
									sError = GetBaseString("MessageBoxText.W_OverRowCount");
									return EnumResult.Error;
								}
							}
						}
					}
				}

				//最後のページ項目を保存
				if (oInputData != null)
				{
					// The last pending page is never saved inside the loop, so it is sorted and
					// saved here.
					try
					{
						SortExecuteLoadData(oOdbcSortItems, oFieldInfos, ref oInputData);
						SavePageInfoFile(sNewDataFolder, nPageCount, oFieldInfos, oInputData, true);
					}
					catch (Exception exception)
					{
						sError = exception.Message;
						return EnumResult.Error;
					}
				}

				bIsSuccess = true;

				return EnumResult.OK;
			}
			finally
			{
				// Any early return or exception removes the output folder. The DataTable and
				// DataSet are disposed on every path.
				if (!bIsSuccess)
				{
					//失敗したときはﾌｫﾙﾀﾞ削除
					if (!string.IsNullOrEmpty(sNewDataFolder))
					{
						File.Library.DeleteFolder(sNewDataFolder);
					}
				}
				if (oReadDataTable != null)
				{
					oReadDataTable.Dispose();
				}
				if (oReadDataSet != null)
				{
					oReadDataSet.Dispose();
				}
			}
		}
	}
}
