/*
 * Collects and converts the files that a layout or sort file refers to. The static Get methods
 * walk variables, inputs and layout objects. They keep table and check-table names whose location
 * is global (any non-empty name, for sort data) and resolve relative names against the referring
 * file. The Add wrappers merge those paths into lists the caller owns, skipping paths already
 * present. Each Convert method builds a new MLFile of one type from loaded data, after storing the
 * old and new paths and the current data in shared fields and clearing the shared warning list.
 * ConvertHeadTail reads the printer fields that SetPrinterInfo sets, so SetPrinterInfo must
 * succeed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist.PrinterFile;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLConvert.App.Data;
using System.Security.Permissions;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using System.Resources;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.IO;
using System.Runtime.ExceptionServices;
using LibFile = TELRIVIA.MLV5.Common.File.Library;
using InputObject = Telrivia.MultiLabelist.LayoutFile.InputObject;
using PrinterItem = TELRIVIA.MLV5.MLConvert.App.Data.PrinterItem;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	public partial class MLFileConverter
	{
		/// <summary>
		/// Keeps only the first error cause reported while handling referenced files. Once the
		/// field holds a value, later causes are dropped, so a fresh cause needs the field reset
		/// elsewhere.
		/// </summary>
		private void SetReferFileErrorCause(EnumProgressErrorCause eProgressErrorCause)
		{
			if (!this.m_eReferFileProgressErrorCause.HasValue)
			{
				this.m_eReferFileProgressErrorCause = new EnumProgressErrorCause?(eProgressErrorCause);
			}
		}

		/// <summary>
		/// Returns the global table paths named by a layout, in the order found and possibly with
		/// repeats; null data gives an empty array. A variable counts only when CanEditParameter
		/// accepts it and TableConversion is set. An input counts only when it is an InputEdit with
		/// an EditConversion or InputConversion view.
		/// </summary>
		private static string[] GetGlobalTableFiles(string sLayoutFilePath, LayoutMainData oLayoutFileData)
		{
			List<string> list = new List<string>();
			if (oLayoutFileData != null)
			{
				foreach (VariableObject current in from oItem in oLayoutFileData.VariableMain.VariableDatas
												   where MLFileConverter.CanEditParameter(oItem)
												   select oItem)
				{
					if (current.TableConversion)
					{
						//A3_3_1 amend start 
						string sTableFileName;

						// Only a global table type yields a file name; any other type
						// gives an empty name and is skipped.
						if (current.TableType == ReferenceLocationTypes.Global)//A3_3_1 add
						{
							sTableFileName = current.TableFileName;
						}
						else
						{
							sTableFileName = string.Empty;
						}

						if (!string.IsNullOrEmpty(sTableFileName))
						{
							// Rooted names are kept as written; a relative name is resolved
							// against the layout file's path by
							// LibString.GetRootedPathFromBasePath.
							if (!Path.IsPathRooted(sTableFileName))
							{
								sTableFileName = LibString.GetRootedPathFromBasePath(sLayoutFilePath, sTableFileName);
							}
							list.Add(sTableFileName);
						}
						//A3_3_1 amend end
					}
				}
				// Second pass over the inputs. Its paths are appended after the variable paths, so
				// variable tables come first in the array.
				foreach (InputObject current2 in oLayoutFileData.LayoutMain.InputObjects)
				{
					InputEdit inputEdit = current2 as InputEdit;
					if (inputEdit != null && (inputEdit.TableViewType == TableViewTypes.EditConversion || inputEdit.TableViewType == TableViewTypes.InputConversion))
					{
						//A3_3_1 amend start 
						string sTableFileName;

						if (inputEdit.TableType == ReferenceLocationTypes.Global)//A3_3_1 add
						{
							sTableFileName = inputEdit.TableFileName;
						}
						else
						{
							sTableFileName = string.Empty;
						}

						if (!string.IsNullOrEmpty(sTableFileName))
						{
							if (!Path.IsPathRooted(sTableFileName))
							{
								sTableFileName = LibString.GetRootedPathFromBasePath(sLayoutFilePath, sTableFileName);
							}
							list.Add(sTableFileName);
						}
						//A3_3_1 amend end
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns, in input order and with possible repeats, the table paths named by the
		/// InputEdit inputs of sort data. The sort overload of AddGlobalTableFileNames uses it.
		/// </summary>
		private static string[] GetGlobalTableFiles(string sFuriwakeFilePath, FuriwakeMainData oFuriwakeFileData)
		{
			List<string> list = new List<string>();
			// Unlike the layout overload, this one takes any table view other than None and does
			// not check the table type, so a relative sort-file entry is kept and resolved against
			// the sort file path. It also has no null check on the data.
			foreach (InputObject current in oFuriwakeFileData.InputObjects)
			{
				InputEdit inputEdit = current as InputEdit;
				if (inputEdit != null && inputEdit.TableViewType != TableViewTypes.None)
				{
					//A3_3_1 ameend start 
					string sTableFileName;
					// This if/else only turns a null name into an empty one; any non-empty name
					// goes on to the check below.
					if (!string.IsNullOrEmpty(inputEdit.TableFileName))
					{
						sTableFileName = inputEdit.TableFileName;
					}
					else
					{
						sTableFileName = string.Empty;
					}

					if (!string.IsNullOrEmpty(sTableFileName))
					{
						if (!Path.IsPathRooted(sTableFileName))
						{
							sTableFileName = LibString.GetRootedPathFromBasePath(sFuriwakeFilePath, sTableFileName);
						}
						list.Add(sTableFileName);
					}
					//A3_3_1 amend end

				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns the global check-table paths of a layout, first from the layout objects of every
		/// sheet and then from InputEdit inputs. Null data gives an empty array, and repeats are
		/// left for the caller to drop.
		/// </summary>
		private static string[] GetGlobalCheckTableFiles(string sLayoutFilePath, LayoutMainData oLayoutFileData)
		{
			List<string> list = new List<string>();
			if (oLayoutFileData != null)
			{
				// LayoutObjects holds one list per sheet, so the outer loop walks the sheets and
				// the inner loop walks the objects on each sheet.
				foreach (IList<LayoutObject> current in oLayoutFileData.LayoutMain.LayoutObjects)
				{
					foreach (LayoutObject current2 in current)
					{
						// Check tables are collected only from objects printed on a condition or a tax
						// condition (the two that read one), across every sheet in LayoutObjects.
						if (current2.Printable == PrintableTypes.Condition || current2.Printable == PrintableTypes.Tax)
						{
							//A3_3_1 amend start
							string sCheckTableFileName;

							// Only a global check-table type yields a name. With any other type
							// the name stays empty and the object adds nothing.
							if (current2.CheckTableType == ReferenceLocationTypes.Global)//A3_3_1 add
							{
								sCheckTableFileName = current2.CheckTableFileName;
							}
							else
							{
								sCheckTableFileName = string.Empty;
							}

							if (!string.IsNullOrEmpty(sCheckTableFileName))
							{
								if (!Path.IsPathRooted(sCheckTableFileName))
								{
									sCheckTableFileName = LibString.GetRootedPathFromBasePath(sLayoutFilePath, sCheckTableFileName);
								}
								list.Add(sCheckTableFileName);
							}
							//A3_3_1 amend end
						}
					}
				}
				foreach (InputObject current3 in oLayoutFileData.LayoutMain.InputObjects)
				{
					InputEdit inputEdit = current3 as InputEdit;
					// An input adds a check-table path only when its data check type is Table.
					if (inputEdit != null && inputEdit.DataCheckType == InputDataCheckTypes.Table)
					{
						//A3_3_1 amend start
						string sCheckTableFileName;

						if (inputEdit.CheckTableType == ReferenceLocationTypes.Global)//A3_3_1 add
						{
							sCheckTableFileName = inputEdit.CheckTableFileName;
						}
						else
						{
							sCheckTableFileName = string.Empty;
						}

						if (!string.IsNullOrEmpty(sCheckTableFileName))
						{
							if (!Path.IsPathRooted(sCheckTableFileName))
							{
								sCheckTableFileName = LibString.GetRootedPathFromBasePath(sLayoutFilePath, sCheckTableFileName);
							}
							list.Add(sCheckTableFileName);
						}
						//A3_3_1 amend end
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Sort-data counterpart. Every InputEdit with a Table data check adds its non-empty
		/// check-table name, without testing for a global type, and a relative name is resolved
		/// against the sort file path. The data object is read without a null test.
		/// </summary>
		private static string[] GetGlobalCheckTableFiles(string sFuriwakeFilePath, FuriwakeMainData oFuriwakeFileData)
		{
			List<string> list = new List<string>();
			foreach (InputObject current in oFuriwakeFileData.InputObjects)
			{
				InputEdit inputEdit = current as InputEdit;
				if (inputEdit != null && inputEdit.DataCheckType == InputDataCheckTypes.Table)
				{
					//A3_3_1 amend start
					string sCheckTableFileName;

					if (!string.IsNullOrEmpty(inputEdit.CheckTableFileName))
					{
						sCheckTableFileName = inputEdit.CheckTableFileName;
					}
					else
					{
						sCheckTableFileName = string.Empty;
					}

					if (!string.IsNullOrEmpty(sCheckTableFileName))
					{
						if (!Path.IsPathRooted(sCheckTableFileName))
						{
							sCheckTableFileName = LibString.GetRootedPathFromBasePath(sFuriwakeFilePath, sCheckTableFileName);
						}
						list.Add(sCheckTableFileName);
					}
					//A3_3_1 amend end

				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Appends to oLayoutFileNames each layout path listed in the sort data, resolving a
		/// relative path against the sort file path. A path that EqualsFilePath matches to an entry
		/// already in the list is skipped, and null sort data adds nothing.
		/// </summary>
		private static string[] AddLayoutFileNames(string sSortFilePath, FuriwakeMainData oFuriwakeMainData, List<string> oLayoutFileNames)
		{
			List<string> list = new List<string>();
			if (oFuriwakeMainData != null)
			{
				foreach (FuriwakeLayoutData current in oFuriwakeMainData.FuriwakeLayoutMain)
				{
					string sLayoutPath = current.LayoutPath;
					if (!Path.IsPathRooted(sLayoutPath))
					{
						sLayoutPath = LibString.GetRootedPathFromBasePath(sSortFilePath, sLayoutPath);
					}
					// num counts the list entries that EqualsFilePath matches, and only 0 appends.
					// For example, with the list [A] and sort entries A then B, only B is added.
					int num = (from sPath in oLayoutFileNames
							   where LibFile.EqualsFilePath(sPath, sLayoutPath)
							   select sPath).Count<string>();
					if (num == 0)
					{
						oLayoutFileNames.Add(sLayoutPath);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Merges a layout's global table paths into a list the caller shares across files. Each
		/// check runs against the growing list, so a path repeated within one file is also added
		/// only once. For example, list [A] with found paths [B, A, B] ends as [A, B].
		/// </summary>
		private static void AddGlobalTableFileNames(string sFilePath, LayoutMainData oFileData, List<string> oGlobalTableFileNames)
		{
			string[] globalTableFiles = MLFileConverter.GetGlobalTableFiles(sFilePath, oFileData);
			string[] array = globalTableFiles;
			for (int i = 0; i < array.Length; i++)
			{
				string sGlobalTableFile = array[i];
				int num = (from sPath in oGlobalTableFileNames//A3_2_1 amnd
						   where LibFile.EqualsFilePath(sPath, sGlobalTableFile)
						   select sPath).Count<string>();
				if (num == 0)
				{
					oGlobalTableFileNames.Add(sGlobalTableFile);
				}
			}
		}
		/// <summary>
		/// Same merge for sort data, using the sort overload of GetGlobalTableFiles.
		/// </summary>
		private static void AddGlobalTableFileNames(string sFilePath, FuriwakeMainData oFileData, List<string> oGlobalTableFileNames)
		{
			string[] globalTableFiles = MLFileConverter.GetGlobalTableFiles(sFilePath, oFileData);
			string[] array = globalTableFiles;
			for (int i = 0; i < array.Length; i++)
			{
				string sGlobalTableFile = array[i];
				int num = (from sPath in oGlobalTableFileNames//A3_2_1 amnd
						   where LibFile.EqualsFilePath(sPath, sGlobalTableFile)
						   select sPath).Count<string>();
				if (num == 0)
				{
					oGlobalTableFileNames.Add(sGlobalTableFile);
				}
			}
		}

		/// <summary>
		/// Merges a layout's global check-table paths into the caller's list with the same
		/// EqualsFilePath test, so repeats from this file or from earlier files are dropped.
		/// </summary>
		private static void AddGlobalCheckTableFileNames(string sFilePath, LayoutMainData oFileData, List<string> oGlobalCheckTableFileNames)
		{
			string[] globalCheckTableFiles = MLFileConverter.GetGlobalCheckTableFiles(sFilePath, oFileData);
			string[] array = globalCheckTableFiles;
			for (int i = 0; i < array.Length; i++)
			{
				string sGlobalCheckTableFile = array[i];
				int num = (from sPath in oGlobalCheckTableFileNames
						   where LibFile.EqualsFilePath(sPath, sGlobalCheckTableFile)
						   select sPath).Count<string>();

				if (num == 0)
				{
					oGlobalCheckTableFileNames.Add(sGlobalCheckTableFile);
				}
			}
		}
		/// <summary>
		/// Sort-data version of the check-table merge. oFileData must not be null, because the sort
		/// overload of GetGlobalCheckTableFiles reads its inputs without a test.
		/// </summary>
		private static void AddGlobalCheckTableFileNames(string sFilePath, FuriwakeMainData oFileData, List<string> oGlobalCheckTableFileNames)
		{
			string[] globalCheckTableFiles = MLFileConverter.GetGlobalCheckTableFiles(sFilePath, oFileData);
			string[] array = globalCheckTableFiles;
			for (int i = 0; i < array.Length; i++)
			{
				string sGlobalCheckTableFile = array[i];
				//A3_3_1 amnd start 
				int num = (from sPath in oGlobalCheckTableFileNames
						   where LibFile.EqualsFilePath(sPath, sGlobalCheckTableFile)
						   select sPath).Count<string>();
				//A3_3_1 amnd end 

				if (num == 0)
				{
					oGlobalCheckTableFileNames.Add(sGlobalCheckTableFile);
				}
			}
		}

		/// <summary>
		/// Builds the output path with the m_fOutputFileFullPath delegate. The sort folder is the
		/// base in Sort convert mode, and the target folder is the base in every other mode.
		/// </summary>
		private string GetOutputFilePath(string sFilePath, EnumFileType eFileType)
		{
			if (this.m_eConvertFileMode == MLFileConverter.EnumConvertFileMode.Sort)
			{
				return this.m_fOutputFileFullPath(this.m_sSortPath, sFilePath, eFileType);
			}
			return this.m_fOutputFileFullPath(this.m_sTargetPath, sFilePath, eFileType);
		}

		/// <summary>
		/// Sets m_oPrinterObject to the first V4 printer whose No equals the layout's PrinterNo,
		/// and throws MLConverterErrorException when none matches. It then takes the first option
		/// mapping for that number that has a non-empty V5 model and looks that model up in the
		/// manager's printer list. Returns false when no mapping yields a printer.
		/// </summary>
		private bool SetPrinterInfo(LayoutMainData oFileData)
		{
			// Reset before searching, so a printer from an earlier layout is not left in place
			// when this layout's number matches nothing.
			this.m_oPrinterObject = null;
			foreach (PrinterObject current in PrinterObjectArray.Default.Items)
			{
				if (current.No == oFileData.LayoutMain.PrinterNo)
				{
					this.m_oPrinterObject = current;
					break;
				}
			}
			if (this.m_oPrinterObject == null)
			{
				throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.MLV4Printer");
			}
			this.m_oPrinter = null;
			foreach (PrinterItem current2 in this.m_oOption.Printer.ConvertPrinterList)
			{
				if (current2.V4PrinterNumber == oFileData.LayoutMain.PrinterNo && !string.IsNullOrEmpty(current2.V5PrinterModel))
				{
					this.m_oPrinter = TELRIVIA.MLV5.MLConvert.Manager.Printer.Printers[current2.V5PrinterModel];
					// This flag is assigned only on a match, so when no mapping applies it keeps
					// its earlier value.
					this.m_bIsConvertSpeedAndDepth = current2.IsConvertSpeedAndDepth;
					break;
				}
			}
			return this.m_oPrinter != null;
		}

		/// <summary>
		/// This attribute lets the bare catch also take corrupted-state exceptions, such as access
		/// violations, on .NET Framework. Any load failure, including a damaged file, therefore
		/// yields null instead of an exception, and callers must test for null.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		public LayoutMainData LoadMainDataFile(string sFilePath)
		{
			try
			{
				return LayoutMainData.LoadMainDataFile(sFilePath);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Builds a sort MLFile from sort data. It has no catch, unlike the other Convert methods,
		/// so a failure reaches the caller as an exception instead of an error string.
		/// </summary>
		private MLFile ConvertSort(string sConvertOldPath, string sConvertNewPath, FuriwakeMainData oFileData)
		{
			this.m_eConvertFileType = MLFileConverter.EnumConvertFileType.Sort;
			this.m_sConvertOldPath = sConvertOldPath;
			this.m_sConvertNewPath = sConvertNewPath;
			this.m_oCurrentSortMainData = oFileData;
			//A3_3_1 add start
			this.m_oWarningMessageInfos.Clear();
			//A3_3_1 add end

			MLFile mLFile = new MLFile(EnumFileType.Sort);
			// m_oSortFile is set before the settings are converted, so it already refers to the
			// new file while they run.
			this.m_oSortFile = mLFile;
			this.ConvertInputSettings(mLFile, oFileData);
			List<Input> inputItems = mLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
			if (inputItems != null || inputItems.Count > 0)
			{
				foreach (Input current in inputItems)
				{
					// Inputs that show a popup button get 16 more width, so a width of 100 becomes
					// 116. This runs after ConvertInputSettings has created the inputs and before
					// the sort settings are converted.
					if (current.IsShownPopupButton(false))
					{
						current.InputWidth += 16;
					}
				}
			}
			this.ConvertSortSettings(mLFile, oFileData);
			mLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
			mLFile.FileInfoSettings.PathType = EnumPathType.Relative;
			// FullPath on the sort data switches the path type from the Relative default to
			// Absolute.
			if (oFileData.FullPath)
			{
				mLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
			}
			UpdateHistoryItem historyItem = this.CreateUpdateHistoryItem(mLFile.FileInfoSettings);
			mLFile.SetUpdateHistory(historyItem);
			// The sort ODBC settings are written after the file and its update history are built.
			this.OutputSortFileOdbcSettings();
			return mLFile;
		}
		/// <summary>
		/// Builds a global check-table MLFile, or returns null with sError filled on any failure. A
		/// layout whose DataType is not GlobakCheck is rejected before any shared field changes.
		/// </summary>
		private MLFile ConvertGlobalCheckTable(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData, out string sError)
		{
			sError = string.Empty;
			try
			{
				if (oFileData.DataType != LayoutDataTypes.GlobakCheck)
				{
					// The header is recorded before throwing and is cleared in the catch after
					// GetMLConvertExceptionMessage has turned the exception into sError.
					this.SetMLConvertExceptionHeader(MLFileConverter.EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.GlobalCheckTable);
					throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
				}
				this.m_eConvertFileType = MLFileConverter.EnumConvertFileType.GlobalCheckTable;
				this.m_sConvertOldPath = sConvertOldPath;
				this.m_sConvertNewPath = sConvertNewPath;
				this.m_oCurrentLayoutMainData = oFileData;
				//A3_3_1 add start
				this.m_oWarningMessageInfos.Clear();
				//A3_3_1 add end

				MLFile mLFile = new MLFile(EnumFileType.GlobalCheckTable);
				this.ConvertCheckTables(mLFile, oFileData);
				mLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
				mLFile.FileInfoSettings.PathType = EnumPathType.Relative;
				if (oFileData.PathType == PathTypes.Absolute)
				{
					mLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
				}
				UpdateHistoryItem historyItem = this.CreateUpdateHistoryItem(mLFile.FileInfoSettings);
				mLFile.SetUpdateHistory(historyItem);
				return mLFile;
			}
			catch (Exception ex)
			{
				// The exception goes to the manager's converter only when one exists. The message
				// is produced either way, and the method then falls through to return null.
				if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
				{
					TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
				}
				sError = this.GetMLConvertExceptionMessage(ex);
				this.ClearMLConvertExceptionHeader();
			}
			return null;
		}

		/// <summary>
		/// Global table counterpart with the same type check and error handling. It converts tables
		/// instead of check tables and writes the global table ODBC settings from the same data
		/// just before returning.
		/// </summary>
		private MLFile ConvertGlobalTable(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData, out string sError)
		{
			sError = string.Empty;
			try
			{
				if (oFileData.DataType != LayoutDataTypes.GlobalTable)
				{
					this.SetMLConvertExceptionHeader(MLFileConverter.EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.GlobalTable);
					throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
				}
				this.m_eConvertFileType = MLFileConverter.EnumConvertFileType.GlobalTable;
				this.m_sConvertOldPath = sConvertOldPath;
				this.m_sConvertNewPath = sConvertNewPath;
				this.m_oCurrentLayoutMainData = oFileData;
				//A3_3_1 add start
				this.m_oWarningMessageInfos.Clear();
				//A3_3_1 add end
				MLFile mLFile = new MLFile(EnumFileType.GlobalTable);
				this.ConvertTables(mLFile, oFileData);
				mLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
				mLFile.FileInfoSettings.PathType = EnumPathType.Relative;
				if (oFileData.PathType == PathTypes.Absolute)
				{
					mLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
				}
				UpdateHistoryItem historyItem = this.CreateUpdateHistoryItem(mLFile.FileInfoSettings);
				mLFile.SetUpdateHistory(historyItem);
				this.OutputGlobalTableOdbcSettings(oFileData);
				return mLFile;
			}
			catch (Exception ex)
			{
				if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
				{
					TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
				}
				sError = this.GetMLConvertExceptionMessage(ex);
				this.ClearMLConvertExceptionHeader();
			}
			return null;
		}

		/// <summary>
		/// Builds a global MLFile from the graphics and variables of a global data layout. Any
		/// failure returns null with sError set.
		/// </summary>
		private MLFile ConvertGlobal(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData, out string sError)
		{
			sError = string.Empty;
			try
			{
				if (oFileData.DataType != LayoutDataTypes.GlobalData)
				{
					this.SetMLConvertExceptionHeader(MLFileConverter.EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.Global);
					throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
				}
				this.m_eConvertFileType = MLFileConverter.EnumConvertFileType.Global;
				this.m_sConvertOldPath = sConvertOldPath;
				this.m_sConvertNewPath = sConvertNewPath;
				this.m_oCurrentLayoutMainData = oFileData;
				this.m_oWarningMessageInfos.Clear();
				MLFile mLFile = new MLFile(EnumFileType.Global);
				this.ConvertGraphics(mLFile, oFileData);

				//A3_3_1 add start 親グローバルの外字エラー対応
				if (oFileData.EudcMain.EudcDatas.Count > 0)
				{
					// External character data is reported by a single warning log line, however
					// many entries exist.
					OutputWarningLog(GetString("W_EudcDatas.log"));
				}
				//A3_3_1 add end 

				this.ConvertVariables(mLFile, oFileData, false);
				IEnumerable<int> enumerable = from oItem in mLFile.Variables
											  select oItem.Number.Number;
				// Max throws on an empty sequence, so LastVariableNumber is set only when there is
				// at least one variable and otherwise keeps its default. With variable numbers 1,
				// 3 and 7 it becomes 7.
				if (enumerable.Count<int>() > 0)
				{
					mLFile.LastVariableNumber = mLFile.Variables.Max((VariableItem oItem) => oItem.Number.Number);
				}
				mLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
				mLFile.FileInfoSettings.PathType = EnumPathType.Relative;
				if (oFileData.PathType == PathTypes.Absolute)
				{
					mLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
				}
				UpdateHistoryItem historyItem = this.CreateUpdateHistoryItem(mLFile.FileInfoSettings);
				mLFile.SetUpdateHistory(historyItem);
				return mLFile;
			}
			catch (Exception ex)
			{
				if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
				{
					TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
				}
				sError = this.GetMLConvertExceptionMessage(ex);
				this.ClearMLConvertExceptionHeader();
			}
			return null;
		}

		/// <summary>
		/// Builds a head-tail MLFile from a layout sheet. Any failure, including a null printer
		/// field, returns null with sError set. It reads m_oPrinterObject and m_oPrinter, so
		/// SetPrinterInfo must have succeeded for this layout first.
		/// </summary>
		private MLFile ConvertHeadTail(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData, out string sError)
		{
			sError = string.Empty;
			try
			{
				// A sheet whose purpose is Normal is rejected here as a wrong type.
				if (oFileData.DataType != LayoutDataTypes.Layout || oFileData.LayoutMain.SheetPurpose == SheetPurposes.Normal)
				{
					this.SetMLConvertExceptionHeader(MLFileConverter.EnumMLConverterErrorExceptionHeaderType.MLV4FileType, EnumFileType.HeadTail);
					throw new MLFileConverter.MLConverterErrorException("MLConverterErrorException.InvalidLayoutType");
				}
				this.m_sConvertOldPath = sConvertOldPath;
				this.m_sConvertNewPath = sConvertNewPath;
				this.m_oCurrentLayoutMainData = oFileData;

				//A3_3_1 add start
				this.m_oWarningMessageInfos.Clear();
				//A3_3_1 add end

				MLFile mLFile = new MLFile(EnumFileType.HeadTail);
				// m_oLayoutFile is set to the new file before the variables and design settings
				// are converted.
				this.m_oLayoutFile = mLFile;
				mLFile.DefaultPrinter = oFileData.LayoutPrintMain.PrinterDriverName;
				this.ConvertVariables(mLFile, oFileData, true);
				this.ConvertDesignSettings(mLFile, oFileData);
				IEnumerable<int> enumerable = from oItem in mLFile.Variables
											  select oItem.Number.Number;
				if (enumerable.Count<int>() > 0)
				{
					mLFile.LastVariableNumber = mLFile.Variables.Max((VariableItem oItem) => oItem.Number.Number);
				}
				bool flag = false;
				// Double-sided conversion needs all three conditions: a related layout, exactly
				// two related sheets, and a V4 printer that allows double-sided printing. For
				// example, a related layout with a count of 3 stays single-sided.
				if (oFileData.LayoutMain.IsRelatedLayout && oFileData.LayoutMain.RelatedLayoutCount == 2 && m_oPrinterObject.DoubleSidedAvailable)
				{
					flag = true;
				}
				List<string> oCommonProcWarningMessageInfos = null;
				
				// Runs after the variables and design settings exist, since it is given
				// mLFile.DesignSettings, Variables and InputSettings. The printer's Dpm is
				// converted to double for it. Warnings come back through the ref list, and the
				// loop after the call iterates that list, so the call must have assigned one.
				TELRIVIA.MLV5.Common.Design.Library.ConvertLayoutParameter(mLFile.DesignSettings, 
					                                  Convert.ToDouble(m_oPrinter.PrinterInfo.Device.Dpm), 
					                                  flag, 
					                                  m_oPrinter.PrinterInfo, 
					                                  TELRIVIA.MLV5.MLConvert.Manager.Printer.Fonts, 
					                                  mLFile.InputSettings, 
					                                  false, 
					                                  true, 
					                                  GetString, 
					                                  mLFile.Variables, 
													  true, 
					                                  mLFile,
                                                      //A3_3_1 add start
					                                  ref oCommonProcWarningMessageInfos
                                                      //A3_3_1 add end
				                                      );

				//A3_3_1 add start
				foreach (string sMessageInfo in oCommonProcWarningMessageInfos)
				{
					// 警告ログへ出力
					OutputWarningLog(sMessageInfo);
				}
				//A3_3_1 add end

				if (mLFile.DesignSettings.FrontSettings.DesignObjects.HasOutsideObject)
				{
					//A3_3 amend start
					mLFile.DesignSettings.FrontDisplaySettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.Collapsed;
					//A3_3 amend end
				}
				// As with the front, the back palette is collapsed only under all of these
				// conditions: the V5 printer prints both sides, the layout has two related sheets,
				// the second sheet has objects, and the back design has outside objects.
				if (m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.RelatedLayoutCount == 2)
				{
					if (oFileData.LayoutMain.LayoutObjects[1].Count > 0 && mLFile.DesignSettings.BackSettings.DesignObjects.HasOutsideObject)
					{
						//A3_3 amend start
						mLFile.DesignSettings.BackDisplaySettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.Collapsed;
						//A3_3 amend end
					}
				}

				// File info and update history are set last, as in the other Convert methods.
				// Absolute replaces the Relative default only when the layout's path type is
				// absolute.
				mLFile.FileInfoSettings.UserName = this.m_oOption.Basic.Creator;
				mLFile.FileInfoSettings.PathType = EnumPathType.Relative;
				if (oFileData.PathType == PathTypes.Absolute)
				{
					mLFile.FileInfoSettings.PathType = EnumPathType.Absolute;
				}
				UpdateHistoryItem historyItem = this.CreateUpdateHistoryItem(mLFile.FileInfoSettings);
				mLFile.SetUpdateHistory(historyItem);
				return mLFile;
			}
			catch (Exception ex)
			{
				if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
				{
					TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
				}
				sError = this.GetMLConvertExceptionMessage(ex);
				this.ClearMLConvertExceptionHeader();
			}
			return null;
		}
	}
}
