/*
 * Converts print, input-operation, header/tail, error, other and display settings from an old
 * layout file into the new settings objects, and converts input form objects into new input
 * objects. The small enum mappers translate one enum into another and throw
 * MLConverterErrorException for values they do not list. ConvertInputObject dispatches on the
 * object type to a converter per kind of object. While it runs, it records the object type and
 * variable name in m_oLogoutItemInfo so that warning logs can name the item.
 * ConvertInputObjectInput builds an Input from an InputEdit and fills its nested settings through
 * ref helpers before it computes position and size. Several results depend on application options
 * in App.OptionData.Input, which are read at conversion time rather than taken from the layout.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Interop;
using System.Xml.Serialization;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Telrivia.MultiLabelist.LayoutFile;
using InputObject = TELRIVIA.MLV5.Common.Input.Data.InputObject;
using ManagerBase = TELRIVIA.MLV5.Common.InputSetting.ManagerBase;
using PriceRoundSettings = TELRIVIA.MLV5.Common.Input.Data.PriceRoundSettings;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
	public partial class MLFileConverter
	{
		/// <summary>
		/// Maps the old sort-cut position to the new cut type: Default becomes Printer, Item
		/// becomes ItemValue and Specified becomes PrintNumber. Any value outside the listed cases
		/// falls out of the switch and throws.
		/// </summary>
		private static EnumSortingMarkCutType ConvertSortingMarkCutType(SortCutPositions eSortCutPositions)
		{
			switch (eSortCutPositions)
			{
			case SortCutPositions.Default:
				return EnumSortingMarkCutType.Printer;
			case SortCutPositions.None:
				return EnumSortingMarkCutType.Disable;
			case SortCutPositions.Row:
				return EnumSortingMarkCutType.Row;
			case SortCutPositions.Page:
				return EnumSortingMarkCutType.Page;
			case SortCutPositions.Item:
				return EnumSortingMarkCutType.ItemValue;
			case SortCutPositions.PrintOperation:
				return EnumSortingMarkCutType.Operation;
			case SortCutPositions.Specified:
				return EnumSortingMarkCutType.PrintNumber;
			}
			throw new MLConverterErrorException("MLConverterErrorException.ConvertSortingMarkCutType");
		}

		/// <summary>
		/// Maps which printed status is kept: AllPrinted becomes All, Printed becomes RePrint and
		/// NotPrinted becomes NoPrint. Other values throw.
		/// </summary>
		private static EnumPrintDataType ConvertPrintDataType(PrintedStatusSaveModes ePrintedStatusSaveModes)
		{
			switch (ePrintedStatusSaveModes)
			{
			case PrintedStatusSaveModes.AllPrinted:
				return EnumPrintDataType.All;
			case PrintedStatusSaveModes.NotPrinted:
				return EnumPrintDataType.NoPrint;
			case PrintedStatusSaveModes.Printed:
				return EnumPrintDataType.RePrint;
			default:
				throw new MLConverterErrorException("MLConverterErrorException.ConvertPrintDataType");
			}
		}

		/// <summary>
		/// Maps the print mode to the unit of data printed; Row becomes RowRange, and unlisted
		/// modes throw.
		/// </summary>
		private static EnumPrintDataUnit ConvertPrintDataUnit(PrintModes ePrintMode)
		{
			switch (ePrintMode)
			{
			case PrintModes.AllPages:
				return EnumPrintDataUnit.All;
			case PrintModes.PageRange:
				return EnumPrintDataUnit.PageRange;
			case PrintModes.Page:
				// Page and Search both map to CurrentPage, so the difference between them is lost
				// after conversion.
				return EnumPrintDataUnit.CurrentPage;
			case PrintModes.Row:
				return EnumPrintDataUnit.RowRange;
			case PrintModes.Search:
				return EnumPrintDataUnit.CurrentPage;
			default:
				throw new MLConverterErrorException("MLConverterErrorException.ConvertPrintDataUnit");
			}
		}

		/// <summary>
		/// Only four fields are written, so every other field of oSettings keeps the value it
		/// already had. IsInputCheck is true only for the Inputting mode, and any other check mode
		/// gives false.
		/// </summary>
		private static void ConvertInputOperationSettings(LayoutPrintSettings oLayoutPrintSettings, ref InputOperationSettings oSettings)
		{
			// The initial values always take the default timing, whatever the old layout held.
			oSettings.InitialValueHead = EnumInitialValueHead.Display;
			oSettings.InitialValueRow = EnumInitialValueRow.GetFocus;
			oSettings.IsInputCheck = (oLayoutPrintSettings.InputCheckMode == InputCheckModes.Inputting);
			oSettings.IsFullFocusMove = oLayoutPrintSettings.AutoInputFocus;
		}

		/// <summary>
		/// The header and tail flags come from LayoutMain, while both timings come from the single
		/// HeadTailPrintMode of LayoutPrintMain, so the header and tail timings always end up
		/// equal.
		/// </summary>
		private void ConvertHeaderTailSettings(LayoutMainData oFileData, ref HeaderTailSettings oSettings)
		{
			LayoutPrintSettings layoutPrintMain = oFileData.LayoutPrintMain;
			oSettings.HasHeaderOutput = oFileData.LayoutMain.HeadSheetPrint;
			// EveryPrintOperation means the header and the tail are printed once per print
			// operation. EverySortCut prints them at each sorting cut.
			if (layoutPrintMain.HeadTailPrintMode == HeadTailPrintModes.EveryPrintOperation)
			{
				oSettings.HeaderOutputTiming = EnumHeaderOutputTiming.Operation;
			}
			else
			{
				oSettings.HeaderOutputTiming = EnumHeaderOutputTiming.SortingCut;
			}
			oSettings.HasTailOutput = oFileData.LayoutMain.TailSheetPrint;
			if (layoutPrintMain.HeadTailPrintMode == HeadTailPrintModes.EveryPrintOperation)
			{
				oSettings.TailOutputTiming = EnumTailOutputTiming.Operation;
				// Returning here skips the SortingCut assignment below.
				return;
			}
			oSettings.TailOutputTiming = EnumTailOutputTiming.SortingCut;
		}

		/// <summary>
		/// Which branch runs depends on the application option, not on the layout.
		/// </summary>
		private static void ConvertErrorSettings(LayoutPrintSettings oLayoutPrintMain, ref ErrorSettings oSettings)
		{
			// In MLV4 mode most flags copy the layout's per-category error flags, but
			// IsConditonJudgment and IsExcelTableConvert are set to false rather than copied.
			if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Input.ErrorHandlingMethod == EnumErrorHandlingMethod.MLV4)
			{
				oSettings.IsTableConvert = oLayoutPrintMain.TableErrorHandling;
				oSettings.IsGraphicConvert = oLayoutPrintMain.GraphicErrorHandling;
				oSettings.IsPriceRound = oLayoutPrintMain.PriceExponentErrorHandling;
				oSettings.IsPriceCheck = oLayoutPrintMain.PriceCheckErrorHandling;
				oSettings.IsNumericalExpression = oLayoutPrintMain.ArithmeticErrorHandling;
				oSettings.IsConditonJudgment = false;
				oSettings.IsCheckDigit = oLayoutPrintMain.CheckDigitErrorHandling;
				oSettings.IsTaxEdit = oLayoutPrintMain.TaxErrorHandling;
				oSettings.IsYenCommaEdit = oLayoutPrintMain.YenCommaEditErrorHandling;
				oSettings.IsAddChar = oLayoutPrintMain.CharacterAdditionErrorHandling;
				oSettings.IsOdbcTableConvert = oLayoutPrintMain.OdbcTableErrorHandling;
				oSettings.IsExcelTableConvert = false;
				oSettings.IsGetDateTimeEdit = oLayoutPrintMain.DateTimeErrorHandling;
				oSettings.IsOutsidePaper = oLayoutPrintMain.OutOfAreaErrorHandling;
				oSettings.IsPrintPosition = oLayoutPrintMain.InvalidAreaErrorHandling;
				oSettings.IsMultiByte = oLayoutPrintMain.KanjiErrorHandling;
				oSettings.IsExChar = oLayoutPrintMain.EudcErrorHandling;
				return;
			}
			// In any other mode every error category is enabled, whatever the layout held.
			oSettings.IsTableConvert = true;
			oSettings.IsGraphicConvert = true;
			oSettings.IsPriceRound = true;
			oSettings.IsPriceCheck = true;
			oSettings.IsNumericalExpression = true;
			oSettings.IsConditonJudgment = true;
			oSettings.IsCheckDigit = true;
			oSettings.IsTaxEdit = true;
			oSettings.IsYenCommaEdit = true;
			oSettings.IsAddChar = true;
			oSettings.IsOdbcTableConvert = true;
			oSettings.IsExcelTableConvert = true;
			oSettings.IsGetDateTimeEdit = true;
			oSettings.IsOutsidePaper = true;
			oSettings.IsPrintPosition = true;
			oSettings.IsMultiByte = true;
			oSettings.IsExChar = true;
		}

		/// <summary>
		/// IsFileDialog and IsSaveMessage are fixed to true. The two history flags follow
		/// application options and ignore the layout; the remaining flags copy layout fields one to
		/// one.
		/// </summary>
		private static void ConvertOtherSettings(LayoutPrintSettings oLayoutPrintSettings, ref OtherSettings oSettings)
		{
			oSettings.IsPrintDialog = oLayoutPrintSettings.PrinterDriverSpecified;
			oSettings.IsFileDialog = true;
			oSettings.IsSaveMessage = true;
			if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Input.PrintHistoryMethod == EnumPrintHistoryMethod.Enabled)
			{
				oSettings.IsPrintHistory = true;
			}
			else
			{
				oSettings.IsPrintHistory = false;
			}
			if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Input.SequenceHistoryMethod == EnumSequenceHistoryMethod.Enabled)
			{
				oSettings.IsSequenceHistory = true;
			}
			else
			{
				oSettings.IsSequenceHistory = false;
			}
			oSettings.IsFormOverlay = oLayoutPrintSettings.FormOverlay;
			oSettings.IsEjectionCut = oLayoutPrintSettings.EjectionCut;
			oSettings.IsGlobalSequenceShare = oLayoutPrintSettings.GlobalDataShared;
			oSettings.IsLastLayoutEjectionCut = oLayoutPrintSettings.EjectionCutForDistribution;
			oSettings.IsAutoLayoutJudge = oLayoutPrintSettings.AutoDistribution;
		}

		private static void ConvertDisplaySettings(InputGridIntervals eInputGridIntervals, LayoutPrintSettings oLayoutPrintSettings, ref DisplaySettings oSettings)
		{
			// This depends on NoGrid being the lowest enum value. GridSpace is set only for
			// Interval8 and Interval16; any other value keeps the existing spacing.
			oSettings.IsGrid = (eInputGridIntervals > InputGridIntervals.NoGrid);
			if (eInputGridIntervals == InputGridIntervals.Interval8)
			{
				oSettings.GridSpace = 8;
			}
			else if (eInputGridIntervals == InputGridIntervals.Interval16)
			{
				oSettings.GridSpace = 16;
			}
			// Copies the GDI color into a WPF color channel by channel, keeping alpha, so a
			// transparent or partly transparent back color stays the same.
			System.Drawing.Color inputFormBackColor = oLayoutPrintSettings.InputFormBackColor;
			oSettings.HeaderAreaColor = System.Windows.Media.Color.FromArgb(inputFormBackColor.A, inputFormBackColor.R, inputFormBackColor.G, inputFormBackColor.B);
			oSettings.IsInputOrder = true;
			// Zoom is reset to 100 percent and the canvas size to zero, whatever the layout held.
			oSettings.Zoom = 100;
			oSettings.CanvasH = 0.0;
			oSettings.CanvasW = 0.0;
		}

		private InputObject ConvertInputObject(Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject, string sV4GlobalFilePath)
		{
			InputObject result;
			try
			{
				// Sets the logging context before conversion so that warnings written by the
				// helpers can name the object being converted.
				this.m_oLogoutItemInfo.ConvertObjectTypes = MLFileConverter.ConvertObjectTypes.Input;
				this.m_oLogoutItemInfo.InputObjectTypes = oInputObject.ObjectType;
				// The name is cleared first, so that non-edit objects do not log the variable name
				// of an edit converted earlier.
				this.m_oLogoutItemInfo.InputVariableName = string.Empty;
				switch (oInputObject.ObjectType)
				{
				case Telrivia.MultiLabelist.LayoutFile.InputObjectTypes.Edit:
				{
					// The as-cast yields null if the runtime type does not match ObjectType, and
					// the next line would then throw NullReferenceException.
					InputEdit inputEdit = oInputObject as InputEdit;
					this.m_oLogoutItemInfo.InputVariableName = inputEdit.VariableName;
					result = this.ConvertInputObjectInput(inputEdit, sV4GlobalFilePath);
					break;
				}
				case Telrivia.MultiLabelist.LayoutFile.InputObjectTypes.Font:
				{
					InputFont inputFont = oInputObject as InputFont;
					result = ConvertInputObjectText(inputFont);
					break;
				}
				case Telrivia.MultiLabelist.LayoutFile.InputObjectTypes.Line:
				{
					InputLine inputLine = oInputObject as InputLine;
					// Frame lines become rectangles, and every other line type becomes a line
					// object.
					if (inputLine.LineType != InputLineTypes.Frame)
					{
						result = ConvertInputObjectLine(inputLine);
					}
					else
					{
						result = ConvertInputObjectRectangle(inputLine);
					}
					break;
				}
				case Telrivia.MultiLabelist.LayoutFile.InputObjectTypes.Graphic:
				{
					InputGraphic inputGraphic = oInputObject as InputGraphic;
					result = ConvertInputObjectImage(inputGraphic);
					break;
				}
				case Telrivia.MultiLabelist.LayoutFile.InputObjectTypes.Command:
				{
					InputCommand inputCommand = oInputObject as InputCommand;
					result = ConvertInputObjectButton(inputCommand);
					break;
				}
				default:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertInputObject");
				}
			}
			finally
			{
				// Runs even when a converter throws. Only the object type is reset, while the
				// input object type and the variable name stay as they were.
				this.m_oLogoutItemInfo.ConvertObjectTypes = MLFileConverter.ConvertObjectTypes.None;
			}
			return result;
		}

		private Input ConvertInputObjectInput(InputEdit oInputEdit, string sV4GlobalFilePath)
		{
			// Checks a global variable number of the form "a-b". For example, "12-3" splits into
			// two parts with a nonzero second part and throws unless m_oGlobalVariableNum is set,
			// while "12" or "12-0" passes.
			if (oInputEdit.VariableType == ReferenceLocationTypes.Global)
			{
				string[] array = oInputEdit.VariableNo.Split(new char[]
				{
					'-'
				});
				if (array.Length == 2 && array[1] != "0" && this.m_oGlobalVariableNum == null)
				{
					throw new MLConverterErrorException("MLConverterErrorException.ConvertGlobalDivideVariable");
				}
			}
			// X and Y are converted to int and capped at 9999, so 12000 becomes 9999. InputLength
			// and InputMaxLength both take the old input length. Print-number settings are used
			// only when both IsSheetCount and SheetCountCalc are set.
			Input input = new Input
			{
				ObjectID = this.ConvertInputItemObjectID(oInputEdit.VariableType, oInputEdit.VariableNo),
				X = Math.Min((int)oInputEdit.PositionX, 9999),
				Y = Math.Min((int)oInputEdit.PositionY, 9999),
				CanMouseOperation = true,
				ZOrder = 0,
				IsNameDisplay = oInputEdit.ItemNameVisible,
				NameDisplayPos = MLFileConverter.ConvertNameDisplayPos(oInputEdit.EditViewPosition),
				IsInputLengthLimit = false,
				InputLength = (int)oInputEdit.InputLength,
				InputMaxLength = (int)oInputEdit.InputLength,
				VariableLength = (int)oInputEdit.VariableLength,
				IsUsingPrintNumberSettings = (oInputEdit.IsSheetCount && oInputEdit.SheetCountCalc),
				ForeColor = System.Windows.Media.Colors.Black,
				BackColor = System.Windows.Media.Colors.Transparent,
				IsClearAfterPrint = oInputEdit.DeleteAfterPrint,
				IsHistorySave = oInputEdit.HistorySave,
				IsIMEStart = oInputEdit.KanjiInput,
				IsSortingCutHeaderTailKey = oInputEdit.IsSortCutKey,
				HasInputGuid = false,
				InputGuidContent = string.Empty,
				HasToolTip = false,
				ToolTipContent = string.Empty,
				CanDisplay = (oInputEdit.InputAvailabilityType != InputAvailabilityTypes.Hidden),
				CanInput = (oInputEdit.InputAvailabilityType == InputAvailabilityTypes.Available),
				InputOrder = (int)oInputEdit.FieldOrder,
				CanTabStop = true,
				IsRow = (oInputEdit.LocationType == InputLocationTypes.Row),
				IsPrintNumber = oInputEdit.IsSheetCount
			};
			// In a Sort conversion the input takes the plain variable name, a Local reference and
			// an empty VariableNumber. A print-number input gets only the name. Any other input
			// derives name, reference and number from the old variable type and number.
			if (this.m_eConvertFileType == MLFileConverter.EnumConvertFileType.Sort)
			{
				input.Name = oInputEdit.VariableName;
				input.VariableReference = EnumVariableReference.Local;
				input.VariableNumber = new VariableNumber();
			}
			else if (input.IsPrintNumber)
			{
				input.Name = oInputEdit.VariableName;
			}
			else
			{
				input.Name = ConvertVariableName(oInputEdit.VariableType, oInputEdit.VariableNo);
				input.VariableReference = ConvertVariableReference(oInputEdit.VariableType);
				input.VariableNumber = ConvertVariableNumber(oInputEdit.VariableType, oInputEdit.VariableNo);
			}
			// HasVariableTable is only ever set to true here, so other table view types keep the
			// default value of the new Input.
			if (oInputEdit.TableViewType == TableViewTypes.EditConversion)
			{
				input.HasVariableTable = true;
			}
			TableDisplaySettings tableDisplaySettings = input.TableDisplaySettings;
			// Must follow the variable-reference assignment above, because the helper chooses the
			// table file path from HasVariableTable and VariableReference.
			this.ConvertTableDisplaySettings(oInputEdit, input.HasVariableTable, input.VariableReference, sV4GlobalFilePath, ref tableDisplaySettings);
			EditDisplaySettings editDisplaySettings = input.EditDisplaySettings;
			this.ConvertEditDisplaySettings(oInputEdit, ref editDisplaySettings);
			// Forces the field-inside display off after the edit display helper has run, whatever
			// that helper set.
			editDisplaySettings.IsFieldInsideDisplay = false;
			InputCheckSettings inputCheckSettings = input.InputCheckSettings;
			ConvertInputCheckSettings(oInputEdit, ref inputCheckSettings);
			// PrintNumberSettings is assigned only for print-number inputs. It is filled only when
			// IsUsingPrintNumberSettings is true and otherwise stays a new, empty
			// ExpressionSettings.
			if (input.IsPrintNumber)
			{
				ExpressionSettings printNumberSettings = new ExpressionSettings();
				if (input.IsUsingPrintNumberSettings)
				{
					ConvertPrintNumberSettings(oInputEdit, ref printNumberSettings);
				}
				input.PrintNumberSettings = printNumberSettings;
			}
			InputFontSettings inputFontSettings = input.InputFontSettings;
			ConvertInputFontSettings(oInputEdit.InputFont, ref inputFontSettings, null);
			InitialValueSettings initialValueSettings = input.InitialValueSettings;
			ConvertInitialValueSettings(oInputEdit, ref initialValueSettings);
			// For a non-row input the parts start at zero offsets and take the layout area sizes
			// unconverted. X or Y is then moved back so that a name or edit display placed left or
			// on top fits inside the object. For example, X = 100 with a left name of width 40
			// gives X = 60, and a further left edit display of width 30 gives X = 30. Bottom and
			// right placements leave the position unchanged.
			if (!input.IsRow)
			{
				IntSize inputNameObjectSize = ManagerBase.GetInputNameObjectSize(input);
				input.NameX = 0;
				input.NameY = 0;
				input.NameWidth = inputNameObjectSize.Width;
				input.NameHeight = inputNameObjectSize.Height;
				input.InputX = 0;
				input.InputY = 0;
				input.InputWidth = oInputEdit.InputAreaSize.Width;
				input.InputHeight = oInputEdit.InputAreaSize.Height;
				input.EditDisplayX = 0;
				input.EditDisplayY = 0;
				input.EditDisplayWidth = oInputEdit.TableViewAreaSize.Width;
				input.EditDisplayHeight = oInputEdit.TableViewAreaSize.Height;
				EnumNameDisplayPos nameDisplayPos = input.NameDisplayPos;
				if (nameDisplayPos != EnumNameDisplayPos.Top)
				{
					if (nameDisplayPos == EnumNameDisplayPos.Left)
					{
						input.X -= input.NameWidth;
					}
				}
				else
				{
					input.Y -= input.NameHeight;
				}
				if (input.IsEditDisplayFiled)
				{
					EnumDisplayPos displayPos = input.EditDisplaySettings.DisplayPos;
					if (displayPos != EnumDisplayPos.Top)
					{
						if (displayPos == EnumDisplayPos.Left)
						{
							input.X -= input.EditDisplayWidth;
						}
					}
					else
					{
						input.Y -= input.EditDisplayHeight;
					}
				}
				// Computes the overall object size from the part positions and sizes set above, so
				// it must come after them.
				ManagerBase.SetInputObjectSize(input);
			}
			else
			{
				// Row inputs convert the twip sizes to pixels with the DPI of LibImage, and they
				// do not set the name position or size here.
				input.InputWidth = ConvertTwipsToXPixels(oInputEdit.InputAreaSize.Width, LibImage.DpiX);
				input.InputHeight = ConvertTwipsToYPixels(oInputEdit.InputAreaSize.Height, LibImage.DpiY);
				input.EditDisplayWidth = ConvertTwipsToXPixels(oInputEdit.TableViewAreaSize.Width, LibImage.DpiX);
				input.EditDisplayHeight = ConvertTwipsToYPixels(oInputEdit.TableViewAreaSize.Height, LibImage.DpiY);
			}
			// The application option can only force history saving on. When that option is not
			// Enabled, the layout's HistorySave value stays.
			if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Input.HistorySaveMethod == EnumHistorySaveMethod.Enabled)
			{
				input.IsHistorySave = true;
			}
			return input;
		}

		/// <summary>
		/// Looks up the converted object ID by reference type and variable number in
		/// m_oCurrentInputItemInfos, and returns null when nothing matches.
		/// </summary>
		public string ConvertInputItemObjectID(ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo)
		{
			// A number without a hyphen gets "-0" appended, so "5" becomes "5-0". A number
			// starting with a hyphen also gets the suffix, because IndexOf returns 0 for it.
			if (sVariableNo.IndexOf("-") <= 0)
			{
				sVariableNo += "-0";
			}
			return (from oInfo in this.m_oCurrentInputItemInfos
			where oInfo.ReferenceLocationTypes == eReferenceLocationTypes && oInfo.VariableNo == sVariableNo
			select oInfo.ObjectID).FirstOrDefault<string>();
		}

		/// <summary>
		/// Uses the same mapping as ConvertDisplayPos but targets the name-position enum; unlisted
		/// positions throw.
		/// </summary>
		private static EnumNameDisplayPos ConvertNameDisplayPos(EditViewPositions eEditViewPositions)
		{
			switch (eEditViewPositions)
			{
			case EditViewPositions.Top:
				return EnumNameDisplayPos.Top;
			case EditViewPositions.Bottom:
				return EnumNameDisplayPos.Bottom;
			case EditViewPositions.Left:
				return EnumNameDisplayPos.Left;
			case EditViewPositions.Right:
				return EnumNameDisplayPos.Right;
			}
			throw new MLConverterErrorException("MLConverterErrorException.ConvertNameDisplayPos");
		}

		private void ConvertTableDisplaySettings(InputEdit oInputEdit, bool bHasVariableTable, EnumVariableReference eVariableReference, string sV4GlobalFilePath, ref TableDisplaySettings oSettings)
		{
			// Any table view type above None counts as a displayed table.
			oSettings.IsTableDisplay = (oInputEdit.TableViewType > TableViewTypes.None);
			// Table settings are also filled for a hidden table when a table number other than "0"
			// is given, so a conversion key can still be set.
			if (oSettings.IsTableDisplay || (!string.IsNullOrEmpty(oInputEdit.TableNo) && oInputEdit.TableNo != "0"))
			{
				// Sort conversions always use a Global table reference; otherwise the old table
				// type decides.
				if (this.m_eConvertFileType == MLFileConverter.EnumConvertFileType.Sort)
				{
					oSettings.TableReference = EnumTableReference.Global;
				}
				else if (oInputEdit.TableType == ReferenceLocationTypes.Local)
				{
					oSettings.TableReference = EnumTableReference.Local;
				}
				else
				{
					oSettings.TableReference = EnumTableReference.Global;
				}
				// Relative table file names resolve against the old layout path, or against the
				// global file path when the variable table belongs to a global variable.
				string sFilePath = this.m_sConvertOldPath;
				if (bHasVariableTable && eVariableReference == EnumVariableReference.Global)
				{
					sFilePath = sV4GlobalFilePath;
				}
				oSettings.GlobalTableFile = ConvertTablePath(oInputEdit.TableType, GetAbsolutePath(sFilePath, oInputEdit.TableFileName));
				oSettings.TableName = ConvertTableName(oInputEdit.TableType, GetAbsolutePath(sFilePath, oInputEdit.TableFileName), oInputEdit.TableNo);
				oSettings.TableCell = ConvertTableCell(oInputEdit.TableCell);
				// A conversion key is set only for a valid source variable number, and
				// ConvertObjectID can still be null when no converted input matches that number.
				if (!IsValidVariableNo(oInputEdit.TableSourceName))
				{
					oSettings.IsConverKey = false;
				}
				else
				{
					oSettings.IsConverKey = true;
					oSettings.ConvertObjectID = this.ConvertInputItemObjectID(oInputEdit.TableSourceType, oInputEdit.TableSourceName);
				}
				oSettings.IsAutoPopup = false;
				// A warning is logged only for a displayed table whose table name is missing, or
				// whose file is missing while the table is a Global reference. The conversion still
				// goes on.
				if (oSettings.IsTableDisplay && ((oSettings.TableReference == EnumTableReference.Global && string.IsNullOrEmpty(oSettings.GlobalTableFile)) || string.IsNullOrEmpty(oSettings.TableName)))
				{
					OutputWarningLog(string.Format(GetString("W_TableDisplaySettings.log"), this.m_oLogoutItemInfo.InputVariableName));
				}
			}
		}

		private void ConvertEditDisplaySettings(InputEdit oInputEdit, ref EditDisplaySettings oSettings)
		{
			// With None or SheetCount only IsEditDisplay is cleared; EditType and its settings
			// keep their old values, while the display position and font below are still
			// converted.
			if (oInputEdit.EditviewType == EditViewTypes.None || oInputEdit.EditviewType == EditViewTypes.SheetCount)
			{
				oSettings.IsEditDisplay = false;
			}
			else
			{
				oSettings.IsEditDisplay = true;
				oSettings.IsFieldInsideDisplay = false;
				oSettings.EditType = ConvertEditType(oInputEdit.EditviewType);
				// Edit types not listed here leave EditTypeSettings unchanged.
				switch (oSettings.EditType)
				{
				case EnumEditType.Price:
				{
					PriceSettings editTypeSettings = new PriceSettings();
					ConvertPriceSettings(oInputEdit, ref editTypeSettings);
					oSettings.EditTypeSettings = editTypeSettings;
					break;
				}
				case EnumEditType.CheckDigit:
				{
					CheckDigitSettingsInput editTypeSettings2 = new CheckDigitSettingsInput();
					ConvertCheckDigitSettingsEdit(oInputEdit, ref editTypeSettings2);
					oSettings.EditTypeSettings = editTypeSettings2;
					break;
				}
				case EnumEditType.Date:
				{
					bool flag;
					Telrivia.MultiLabelist.LayoutFile.VariableObject mlv4Variable = GetMLV4Variable(oInputEdit.VariableType, oInputEdit.VariableNo, out flag);
					// A date edit needs the old variable. When the variable is not found and the
					// flag is false, the edit display is turned off, the type falls back to Price
					// without any PriceSettings being set, and a warning is logged.
					if (mlv4Variable == null && !flag)
					{
						oSettings.IsEditDisplay = false;
						oSettings.EditType = EnumEditType.Price;
						OutputWarningLog(string.Format(GetString("W_InputEditDisplayDate.log"), this.m_oLogoutItemInfo.InputVariableName));
					}
					else
					{
						DateSettings editTypeSettings3 = new DateSettings();
						ConvertDateSettings(oInputEdit, mlv4Variable, ref editTypeSettings3);
						oSettings.EditTypeSettings = editTypeSettings3;
					}
					break;
				}
				case EnumEditType.Expression:
				{
					ExpressionSettings editTypeSettings4 = new ExpressionSettings();
					ConvertExpressionSettings(oInputEdit, ref editTypeSettings4);
					oSettings.EditTypeSettings = editTypeSettings4;
					break;
				}
				case EnumEditType.PriceRound:
				{
					PriceRoundSettings editTypeSettings5 = new PriceRoundSettings();
					ConvertPriceRoundSettings(oInputEdit, ref editTypeSettings5);
					oSettings.EditTypeSettings = editTypeSettings5;
					break;
				}
				}
			}
			// The display position and font are converted for every edit view type, including ones
			// with the edit display turned off.
			oSettings.DisplayPos = MLFileConverter.ConvertDisplayPos(oInputEdit.TableViewPosition);
			InputFontSettings inputFontSettings = oSettings.InputFontSettings;
			ConvertInputFontSettings(oInputEdit.TableViewFont, ref inputFontSettings, null);
		}

		/// <summary>
		/// Maps the old view position to the new display position; any position outside the four
		/// listed throws.
		/// </summary>
		private static EnumDisplayPos ConvertDisplayPos(EditViewPositions eEditViewPositions)
		{
			switch (eEditViewPositions)
			{
			case EditViewPositions.Top:
				return EnumDisplayPos.Top;
			case EditViewPositions.Bottom:
				return EnumDisplayPos.Bottom;
			case EditViewPositions.Left:
				return EnumDisplayPos.Left;
			case EditViewPositions.Right:
				return EnumDisplayPos.Right;
			}
			throw new MLConverterErrorException("MLConverterErrorException.ConvertDisplayPos");
		}
	}
}
