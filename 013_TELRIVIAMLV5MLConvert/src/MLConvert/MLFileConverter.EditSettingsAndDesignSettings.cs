/*
 * Converts the edit settings of a MultiLabelist layout file's variable objects and its whole
 * design, meaning sheet, multi-label, print detail, design objects and display, into the V5 MLFile
 * settings. ConvertDesignSettings drives the design part. It copies printer data from m_oPrinter,
 * runs the sheet, multiple and print-detail converters, then calls UpdateMultiple, and only then
 * converts the front and back layout objects. Last come the display settings. Lengths in the file
 * are turned into dots through the printer device's MM2Dot, and speed and depth strings come from
 * m_oPrinterObject. Enum values that cannot be mapped throw MLConverterErrorException, while
 * lookups that fail only write a warning log.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using System.IO;

namespace TELRIVIA.MLV5.MLConvert.MLConvert {
	/// <summary>
	/// MLファイル変換クラスです。
	/// </summary>
	public partial class MLFileConverter {

		#region 変数情報変換

		/// <summary>
		/// 税情報端数処理点情報を V5 情報に変換します。
		/// </summary>
		/// <param name="eTaxRoundingPointTypes">税情報端数処理点情報。</param>
		/// <returns></returns>
		private static Common.Input.EnumTaxRoundPoint ConvertTaxRoundPoint(Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes eTaxRoundingPointTypes) {
			// Each of the five known rounding points maps one to one, so HundredsPlace becomes
			// HundredsPlace; any other value ends the conversion with an exception.
			switch (eTaxRoundingPointTypes) {
				case Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes.OneDecimalPlace:
					return Common.Input.EnumTaxRoundPoint.OnePlaceOfDecimals;
				case Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes.OnesPlace:
					return Common.Input.EnumTaxRoundPoint.OnesPlace;
				case Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes.TensPlace:
					return Common.Input.EnumTaxRoundPoint.TensPlace;
				case Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes.HundredsPlace:
					return Common.Input.EnumTaxRoundPoint.HundredsPlace;
				case Telrivia.MultiLabelist.LayoutFile.TaxRoundingPointTypes.ThousandsPlace:
					return Common.Input.EnumTaxRoundPoint.ThousandsPlace;
				default:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertTaxRoundPoint");
			}
		}

		/// <summary>
		/// カンマ編集及び処理レベル情報を V5 情報に変換します。
		/// </summary>
		/// <param name="bCommaEdit">カンマ編集情報。</param>
		/// <param name="eCharacterTypes">処理レベル情報。</param>
		/// <returns></returns>
		private static Common.Variable.EnumCommaEdit ConvertCommaEdit(bool bCommaEdit, Telrivia.MultiLabelist.LayoutFile.CharacterTypes eCharacterTypes) {
			// With comma editing off the character type is ignored and None is returned. With it
			// on, SingleByte gives Half, and every other character type gives Full.
			if (!bCommaEdit) {
				return Common.Variable.EnumCommaEdit.None;
			}
			if (eCharacterTypes == Telrivia.MultiLabelist.LayoutFile.CharacterTypes.SingleByte) {
				return Common.Variable.EnumCommaEdit.Half;
			}
			return Common.Variable.EnumCommaEdit.Full;
		}

		/// <summary>
		/// 円記号編集情報を V5 情報に変換します。
		/// </summary>
		/// <param name="oVariableObject">変数文字列情報。</param>
		/// <param name="oSettings">円記号編集設定情報。</param>
		private void ConvertPriceSymbolSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariableObject, ref Common.Input.Data.PriceSymbolSettings oSettings) {
			// When YenEdit is false only IsEnabled is written, and the other fields of oSettings
			// keep whatever values they already had.
			oSettings.IsEnabled = oVariableObject.YenEdit;
			if (oSettings.IsEnabled) {
				if (oVariableObject.YenCharacterType == Telrivia.MultiLabelist.LayoutFile.CharacterTypes.SingleByte) {
					oSettings.PriceSymbolType = Common.Input.EnumPriceSymbolType.SingleByte;
				}
				else {
					oSettings.PriceSymbolType = Common.Input.EnumPriceSymbolType.MultiByte;
				}
				// SetPriceSymbol runs after PriceSymbolType has been chosen, so it sees the
				// single- or multi-byte choice made just above.
				oSettings.SetPriceSymbol();
				// Whenever the yen edit is enabled, zero values are always kept rather than turned
				// into empty text.
				oSettings.IsZeroToEmpty = false;
			}
		}

		/// <summary>
		/// 付加文字情報を V5 情報に変換します。
		/// </summary>
		/// <param name="oVariableObject">変数文字列情報。</param>
		/// <param name="oSettings">付加文字設定情報。</param>
		private void ConvertAddCharacterSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariableObject, ref Common.Variable.Data.AddCharacterSettings oSettings) {
			// Any addition type other than None or Prefix is placed at the tail.
			oSettings.IsEnabled = oVariableObject.CharacterAdditionType != Telrivia.MultiLabelist.LayoutFile.CharacterAdditionTypes.None;
			if (oSettings.IsEnabled) {
				// The additional character is copied unchanged; only the position depends on the
				// addition type.
				oSettings.AddChar = oVariableObject.AdditionalCharacter;
				if (oVariableObject.CharacterAdditionType == Telrivia.MultiLabelist.LayoutFile.CharacterAdditionTypes.Prefix) {
					oSettings.Position = Common.Variable.EnumAddCharPosition.Prefix;			}
				else {
					oSettings.Position = Common.Variable.EnumAddCharPosition.Suffix;
				}
			}
		}

		/// <summary>
		/// アライメント編集を V5 情報に変換します。
		/// </summary>
		/// <param name="eAlignmentTypes">アライメント編集情報。</param>
		/// <returns></returns>
		private static Common.Variable.EnumAlignmentEdit ConvertAlignmentEdit(Telrivia.MultiLabelist.LayoutFile.AlignmentTypes eAlignmentTypes) {
			// Only None, Left, Right and Center are accepted; any other alignment value throws
			// instead of falling back to None.
			switch (eAlignmentTypes) {
				case Telrivia.MultiLabelist.LayoutFile.AlignmentTypes.None:
					return Common.Variable.EnumAlignmentEdit.None;
				case Telrivia.MultiLabelist.LayoutFile.AlignmentTypes.Left:
					return Common.Variable.EnumAlignmentEdit.Left;
				case Telrivia.MultiLabelist.LayoutFile.AlignmentTypes.Right:
					return Common.Variable.EnumAlignmentEdit.Right;
				case Telrivia.MultiLabelist.LayoutFile.AlignmentTypes.Center:
					return Common.Variable.EnumAlignmentEdit.Center;
				default:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertAlignmentEdit");
			}
		}

		/// <summary>
		/// 置換設定情報を V5 情報に変換します。
		/// </summary>
		/// <param name="oVariableObject">変数文字列情報。</param>
		/// <param name="oSettings">置換設定情報。</param>
		private void ConvertReplaceSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariableObject, ref Common.Variable.Data.ReplaceSettings oSettings) {
			oSettings.IsEnabled = oVariableObject.ReplaceAvailable;
			if (oSettings.IsEnabled) {
				// The list is cleared first, so converting into settings that already hold items
				// does not append to them.
				oSettings.Items.Clear();
				// The loop runs exactly ten times. Source entries past index 9 are ignored, and
				// when there are fewer than ten entries the extra iterations build an item that is
				// never added.
				for (int iIndex = 0; iIndex < 10; iIndex++) {
					Common.Variable.Data.ReplaceItem oReplaceItem = new Common.Variable.Data.ReplaceItem();
					if (iIndex < oVariableObject.ReplaceSettings.Length) {
						oReplaceItem.BeforeChar = oVariableObject.ReplaceSettings[iIndex].SearchString;
						oReplaceItem.AfterChar = oVariableObject.ReplaceSettings[iIndex].ReplaceWith;
						// Only single characters are kept. "AB"→"XY" becomes "A"→"X", but "A"→"XY"
						// stays as it is, because AfterChar is cut only when BeforeChar was also
						// longer than one character.
						if (oReplaceItem.BeforeChar.Length >= 2) {
							oReplaceItem.BeforeChar = oReplaceItem.BeforeChar.Substring(0, 1);
							if (oReplaceItem.AfterChar.Length >= 2) {
								oReplaceItem.AfterChar = oReplaceItem.AfterChar.Substring(0, 1);
							}
						}
						// FromHead maps to Left and FromTailEnd maps to Right; every other replace
						// type becomes All.
						if (oVariableObject.ReplaceSettings[iIndex].ReplaceType == Telrivia.MultiLabelist.LayoutFile.ReplaceTypes.FromHead) {
							oReplaceItem.Direction = Common.Variable.EnumReplaceDirection.Left;
						}
						else if (oVariableObject.ReplaceSettings[iIndex].ReplaceType == Telrivia.MultiLabelist.LayoutFile.ReplaceTypes.FromTailEnd) {
							oReplaceItem.Direction = Common.Variable.EnumReplaceDirection.Right;
						}
						else {
							oReplaceItem.Direction = Common.Variable.EnumReplaceDirection.All;
						}
						// An item is added only if both characters are non-empty and differ, so
						// "A"→"A" or an empty search string is dropped and takes no slot.
						if (!string.IsNullOrEmpty(oReplaceItem.BeforeChar) && !string.IsNullOrEmpty(oReplaceItem.AfterChar) && oReplaceItem.BeforeChar != oReplaceItem.AfterChar) {
							oSettings.Items.Add(oReplaceItem);
						}
					}
				}
				// This flag is forced to false for every enabled replace conversion, whatever the
				// source says.
				oSettings.DoubleSubstitutionInvalidity = false;
			}
		}

		/// <summary>
		/// 特殊編集設定を V5 情報に変換します。
		/// </summary>
		/// <param name="oVariableObject">変数文字列情報。</param>
		/// <param name="oSettings">特殊編集設定情報。</param>
		private void ConvertSpecialEditSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariableObject, ref Common.Variable.Data.SpecialEditSettings oSettings) {
			// Disabled is the default. An empty or null DLL name leaves it disabled without any
			// warning.
			oSettings.IsEnabled = false;
			if (!string.IsNullOrEmpty(oVariableObject.SpecialEditDllName)) {
				// GetFileNameWithoutExtension drops the folder and extension, and ToLower makes
				// the match case-blind, so a full path ending in MLEDIT32.DLL also matches.
				if (Path.GetFileNameWithoutExtension(oVariableObject.SpecialEditDllName.ToLower()) == "mledit32") {
					// Only this one function name is mapped, and it is compared case-blind. Any
					// other function in that DLL gives the same warning as an unknown DLL.
					if (oVariableObject.SpecialEditFunctionName.ToLower() == "editspecial01") {
						oSettings.IsEnabled = true;
						// The match is mapped to a fixed library and class, and the source
						// parameter string is passed through unchanged as the argument.
						oSettings.LibraryName = "MLSpecialEdit.dll";
						oSettings.ClassName = "TELRIVIA.MLV5.SpecialEdit.EditSpecial01";
						oSettings.Argument = oVariableObject.SpecialEditParameter;
					}
					else {
						// The warning text is filled with m_oLogoutItemInfo.VariableName, so that
						// field has to describe the current variable before this method is called.
						OutputWarningLog(string.Format(GetString("W_SpecialEditSettings.log"), m_oLogoutItemInfo.VariableName));
					}
				}
				else {
					OutputWarningLog(string.Format(GetString("W_SpecialEditSettings.log"), m_oLogoutItemInfo.VariableName));
				}
			}
		}

	#endregion


		/// <summary>
		/// デザインオブジェクトの作成を行います。
		/// </summary>
		/// <param name="oMLFile">MLファイルデータ。</param>
		/// <param name="oFileData">MLファイルデータ。</param>
		private void ConvertDesignSettings(Common.File.Data.MLFile oMLFile, Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData) {
			// Model, dots-per-mm and both-side support come from the target printer m_oPrinter,
			// not from the layout file.
			oMLFile.DesignSettings.PrinterModel = m_oPrinter.BasicInfo.Model;
			oMLFile.DesignSettings.PrinterDpm = m_oPrinter.PrinterInfo.Device.Dpm;
			oMLFile.DesignSettings.PrinterBothSide = m_oPrinter.PrinterInfo.Device.BothSide;
			Common.Design.Data.SheetSettings oSheetSettings = oMLFile.DesignSettings.SheetSettings;
			this.ConvertSheetSettings(oFileData, ref oSheetSettings);
			Common.Design.Data.MultipleSettings oMultipleSettings = oMLFile.DesignSettings.MultipleSettings;
			this.ConvertMultipleSettings(oFileData, ref oMultipleSettings);
			Common.Design.Data.PrintDetailSettings oPrintDetailSettings = oMLFile.DesignSettings.PrintDetailSettings;
			this.ConvertPrintDetailSettings(oFileData, ref oPrintDetailSettings);
			// Back print detail is converted only for a both-sided printer; otherwise
			// BackPrintDetailSettings is left untouched.
			if (m_oPrinter.PrinterInfo.Device.BothSide) {
				Common.Design.Data.BackPrintDetailSettings oBackPrintDetailSettings = oMLFile.DesignSettings.BackPrintDetailSettings;
				this.ConvertBackPrintDetailSettings(oFileData, ref oBackPrintDetailSettings);
			}
			// UpdateMultiple is called after the sheet, multiple and print-detail conversions and
			// before any design object is converted.
			oMLFile.DesignSettings.UpdateMultiple();

			// One name list is shared by the front and back loops, so names are unique across both
			// sides. If the front has Text-1 and Text-2, the first back text becomes Text-3.
			List<string> oDesignObjectNames = new List<string>();
			if (oFileData.LayoutMain.LayoutObjects[0].Count > 0) {
				// The shared field m_oCurrentLayoutObjects is pointed at the side being converted
				// before that side's loop starts.
				m_oCurrentLayoutObjects = oFileData.LayoutMain.LayoutObjects[0];
				foreach (Telrivia.MultiLabelist.LayoutFile.LayoutObject oObject in oFileData.LayoutMain.LayoutObjects[0]) {
					try {
						Common.Design.Data.DesignObject oDesignObject = this.ConvertDesignObject(oObject);
						// A null result adds nothing and takes no name, so numbering counts only
						// the objects that were kept.
						if (oDesignObject != null) {
							oDesignObject.Name = this.CreateDesignObjectName(oDesignObject.ObjectType, oDesignObjectNames);
							oDesignObjectNames.Add(oDesignObject.Name);
							oMLFile.DesignSettings.FrontSettings.DesignObjects.Add(oDesignObject);
						}
					}
					catch {
						// The failing source object is recorded in the exception header, then the
						// same exception is rethrown, so the first failure aborts the whole
						// conversion.
						SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.DesignObject, oObject);
						throw;
					}
				}
			}

			// The back side is converted only when the printer is both-sided, the file has exactly
			// two related layouts and the second list is non-empty. The same test is repeated for
			// the back display settings and the kanji check.
			if (m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.RelatedLayoutCount == 2 && oFileData.LayoutMain.LayoutObjects[1].Count > 0) {
				m_oCurrentLayoutObjects = oFileData.LayoutMain.LayoutObjects[1];
				foreach (Telrivia.MultiLabelist.LayoutFile.LayoutObject oObject in oFileData.LayoutMain.LayoutObjects[1]) {
					try {
						Common.Design.Data.DesignObject oDesignObject = this.ConvertDesignObject(oObject);
						if (oDesignObject != null) {
							oDesignObject.Name = this.CreateDesignObjectName(oDesignObject.ObjectType, oDesignObjectNames);
							oDesignObjectNames.Add(oDesignObject.Name);
							oMLFile.DesignSettings.BackSettings.DesignObjects.Add(oDesignObject);
						}
					}
					catch {
						SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.DesignObject, oObject);
						throw;
					}
				}
			}

			// The unit is set to Dot to match the MM2Dot conversions used for lengths throughout
			// this class.
			oMLFile.DesignSettings.CoordinateUnit = EnumCoordinateUnit.Dot;
			Common.Design.Data.DisplaySettings oFrontDisplaySettings = oMLFile.DesignSettings.FrontDisplaySettings;
			// Both the front and the back display settings are built from the same LayoutMain
			// data, so they come out identical.
			this.ConvertDisplaySettings(oFileData.LayoutMain, ref oFrontDisplaySettings);
			if (m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.RelatedLayoutCount == 2 && oFileData.LayoutMain.LayoutObjects[1].Count > 0) {
				Common.Design.Data.DisplaySettings oBackDisplaySettings = oMLFile.DesignSettings.BackDisplaySettings;
				this.ConvertDisplaySettings(oFileData.LayoutMain, ref oBackDisplaySettings);
			}
		}

		/// <summary>
		/// デザインオブジェクト名称を作成します。
		/// </summary>
		/// <param name="eObjectType">デザインオブジェクトの種類。</param>
		/// <param name="oNames">作成済み名称情報リスト。</param>
		/// <returns></returns>
		public string CreateDesignObjectName(EnumObjectType eObjectType, List<string> oNames) {
			// The base name is a resource string for each object type. A type not listed leaves it
			// empty, which yields names such as "-1".
			string sbName = string.Empty;
			switch (eObjectType) {
				case EnumObjectType.Text:
					//テキスト-n
					sbName = GetString("DesignObject.Text");
					break;
				case EnumObjectType.Barcode:
					//バーコード-n
					sbName = GetString("DesignObject.Barcode");
					break;
				case EnumObjectType.TwoDimensionCode:
					//二次元コード-n
					sbName = GetString("DesignObject.TwoDimensionCode");
					break;
				case EnumObjectType.CompositeSymbol:
					//複合シンボル-n
					sbName = GetString("DesignObject.CompositeSymbol");
					break;
				case EnumObjectType.Graphic:
					//グラフィック-n
					sbName = GetString("DesignObject.Graphic");
					break;
				case EnumObjectType.Line:
					//ライン-n
					sbName = GetString("DesignObject.Line");
					break;
				case EnumObjectType.Rectangle:
					//四角形-n
					sbName = GetString("DesignObject.Rectangle");
					break;
				case EnumObjectType.Triangle:
					//三角形-n
					sbName = GetString("DesignObject.Triangle");
					break;
				case EnumObjectType.Circle:
					//円-n
					sbName = GetString("DesignObject.Circle");
					break;
				case EnumObjectType.AutoShape:
					//図形-n
					sbName = GetString("DesignObject.AutoShape");
					break;
				case EnumObjectType.Table:
					//テーブル-n
					sbName = GetString("DesignObject.Table");
					break;
				case EnumObjectType.Reverse:
					//反転-n
					sbName = GetString("DesignObject.Reverse");
					break;
				case EnumObjectType.RedArea:
					//赤画-n
					sbName = GetString("DesignObject.RedArea");
					break;
				case EnumObjectType.Command:
					//手動-n
					sbName = GetString("DesignObject.Command");
					break;
				case EnumObjectType.Rfid:
					//RFID-n
					sbName = GetString("DesignObject.Rfid");
					break;
			}

			// Suffixes are tried upward from 1 and the first one not in oNames is returned. With
			// "Text-1" and "Text-3" already taken, the result is "Text-2".
			for (int iIndex = 1; iIndex <= int.MaxValue; iIndex++) {
				string sbTemp = sbName + "-" + iIndex.ToString();
				if (!oNames.Contains(sbTemp)) {
					return sbTemp;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// 用紙設定情報を V5 情報に変換します。
		/// </summary>
		/// <param name="oFileData">MLファイルデータ。</param>
		/// <param name="oSettings">用紙設定情報。</param>
		private void ConvertSheetSettings(Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData, ref Common.Design.Data.SheetSettings oSettings) {
			// The sheet type ID is always reset to 0; only the sensor type carries the source
			// sheet kind.
			oSettings.SheetTypeID = 0;
			// Six sheet types map to sensor types, with RAngleTag becoming RoundRectTag. The two
			// single-tag kinds throw a dedicated InvalidSheetType error, and unknown values throw
			// a general one.
			switch (oFileData.LayoutMain.SheetType) {
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.CenterHoleTag:
					oSettings.SensorType = EnumSensorTypes.CenterHoleTag;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.IMarkLabel:
					oSettings.SensorType = EnumSensorTypes.IMarkLabel;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.GapLabel:
					oSettings.SensorType = EnumSensorTypes.GapLabel;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.SideHoleTag:
					oSettings.SensorType = EnumSensorTypes.SideHoleTag;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.IMarkTag:
					oSettings.SensorType = EnumSensorTypes.IMarkTag;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.RAngleTag:
					oSettings.SensorType = EnumSensorTypes.RoundRectTag;
					break;
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.SingleThreadTag:
				case Telrivia.MultiLabelist.LayoutFile.SheetTypes.SingleTag:
					throw new MLConverterErrorException("MLConverterErrorException.InvalidSheetType");
				default:
					throw new MLConverterErrorException("MLConverterErrorException.ConvertSheetSettings");
			}
			// Sheet width and height are copied without MM2Dot, unlike the multi-label sizes and
			// gaps below.
			oSettings.SheetWidth = oFileData.LayoutMain.SheetSize.Width;		//	用紙(幅)
			oSettings.SheetHeight = oFileData.LayoutMain.SheetSize.Height;		//	用紙(高さ)
		}

		/// <summary>
		/// 多面情報を V5 のMLファイル情報に変換します。
		/// </summary>
		/// <param name="oFileData">MLファイルデータ。</param>
		/// <param name="oSettings">多面設定情報。</param>
		private void ConvertMultipleSettings(Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData, ref Common.Design.Data.MultipleSettings oSettings) {
			oSettings.IsMultiple = oFileData.LayoutMain.IsSmallLabel;				//	多面発行を行う
			// Label size and gaps are converted from millimetres to dots through the printer
			// device; the size values are cast to double first.
			oSettings.SheetWidth = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oFileData.LayoutMain.SmallLabelSettings.LabelSize.Width);	//	縦用紙サイズ
			oSettings.SheetHeight = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oFileData.LayoutMain.SmallLabelSettings.LabelSize.Height);	//	横用紙サイズ
			oSettings.GapWidth = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.SmallLabelSettings.GapX);					//	面間隔（縦）
			oSettings.GapHeight = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.SmallLabelSettings.GapY);					//	面間隔（横）
			// The horizontal label count is narrowed to int by a plain cast.
			oSettings.HorizontalNumber = (int)oFileData.LayoutMain.SmallLabelSettings.HorizontalSheetCount;				//	多面数値
			// Both flags are fixed values here, whatever the source file holds.
			oSettings.IsSplitSheetPerItem = false;			//	１面単位で分割発行する
			oSettings.IsHeaderTailAnotherSheet = true;		//	ヘッダー部／テール部印字あり
		}

		/// <summary>
		/// 印刷詳細情報を V5 のMLファイル情報に変換します。
		/// </summary>
		/// <param name="oFileData">MLファイルデータ。</param>
		/// <param name="oSettings">印刷詳細情報。</param>
		private void ConvertPrintDetailSettings(Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData, ref Common.Design.Data.PrintDetailSettings oSettings) {
			// With m_bIsConvertSpeedAndDepth off, neither speed nor depth is carried over and both
			// Has flags are cleared.
			if (m_bIsConvertSpeedAndDepth) {
				#region 速度

				// HasSpeed is cleared before the lookup, so every failure path leaves it false.
				oSettings.HasSpeed = false;
				if (oFileData.LayoutPrintMain.SpeedSpecified) {
					bool bExist = false;
					string sSpeed = string.Empty;
					try {
						// The file's speed index selects a parameter string from the printer file.
						// It is accepted only if the printer supports speed and lists that exact
						// string. Any exception in the lookup, such as an out-of-range index,
						// counts as not found.
						if (m_oPrinter.PrinterInfo.SpeedSupport) {
							sSpeed = m_oPrinterObject.SpeedParameters[oFileData.LayoutPrintMain.Speed];
							foreach (Speeds oSpeed in m_oPrinter.PrinterInfo.Speeds) {
								if (sSpeed == oSpeed.Speed) {
									bExist = true;
									break;
								}
							}
						}
					}
					catch {
						bExist = false;
					}
					// On failure a warning is logged, HasSpeed stays false and Speed keeps its
					// previous value.
					if (bExist) {
						oSettings.HasSpeed = true;
						oSettings.Speed = sSpeed;
					}
					else {
						OutputWarningLog(GetString("W_SpeedSpecifiedConvertFailed.log"));
					}
				}

				#endregion

				#region 画数

				// Depth is handled the same way as speed: cleared first, then looked up in
				// DepthParameters and checked against the printer's Depths list.
				oSettings.HasDepth = false;
				if (oFileData.LayoutPrintMain.DepthSpecified) {
					bool bExist = false;
					string sDepth = string.Empty;
					try {
						if (m_oPrinter.PrinterInfo.DepthSupport) {
							sDepth = m_oPrinterObject.DepthParameters[oFileData.LayoutPrintMain.Depth];
							foreach (Depths oDepth in m_oPrinter.PrinterInfo.Depths) {
								if (sDepth == oDepth.Depth) {
									bExist = true;
									break;
								}
							}
						}
					}
					catch {
						bExist = false;
					}
					if (bExist) {
						oSettings.HasDepth = true;
						oSettings.Depth = sDepth;
						// The depth range is the printer's first listed range, or "A" when the
						// printer lists none.
						if (m_oPrinter.PrinterInfo.DepthRanges.Length > 0) {
							oSettings.DepthRange = m_oPrinter.PrinterInfo.DepthRanges[0].Range;
						}
						else {
							oSettings.DepthRange = "A";
						}
					}
					else {
						OutputWarningLog(GetString("W_DepthSpecifiedConvertFailed.log"));
					}
				}
				#endregion
			}
			else {
				oSettings.HasSpeed = false;
				oSettings.HasDepth = false;
			}
			// The file's Y offset feeds OffsetV and its X offset feeds OffsetH, both converted to
			// dots.
			oSettings.OffsetV = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.OffsetY);					//	印刷開始位置（横）
			oSettings.OffsetH = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.OffsetX);					//	印刷開始位置（縦）
			oSettings.LabelGapV = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.LabelGapY);				//	ラベル間ギャップ（横）
			oSettings.LabelGapL = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.LabelGapXL);			//	ラベル間ギャップ（左）
			oSettings.LabelGapR = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.LabelGapXR);			//	ラベル間ギャップ（右）
			oSettings.CutPos = m_oPrinter.PrinterInfo.Device.MM2Dot(oFileData.LayoutMain.CutPosition);				//	カット位置
			// A zero hatching height switches the area fill display off, but the height is still
			// converted and stored.
			oSettings.HasAreaFillDisplay = oFileData.LayoutMain.HatchingHeight != 0;			//	エリア・フィル塗りつぶし高さ（ラベル上端から下方向）
			oSettings.AreaFillTopRange = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oFileData.LayoutMain.HatchingHeight);	//	エリア・フィル塗りつぶし高さ（ラベル上端から下方向）
			// In the same way, a zero perforation location only turns the display flag off and
			// still stores the converted position.
			oSettings.HasPerforatedLineDisplay = oFileData.LayoutMain.PerforationLocation != 0;				//	波線位置
			oSettings.PerforatedLinePos = m_oPrinter.PrinterInfo.Device.MM2Dot((double)oFileData.LayoutMain.PerforationLocation);	//	波線位置
			oSettings.HasBackgroundImage = false;			//	背景画像
			// Forward maps to Forward, and every other print direction becomes Backward.
			if (oFileData.LayoutMain.PrintDirection == Telrivia.MultiLabelist.LayoutFile.PrintDirections.Forward) {
				oSettings.SheetDirection = EnumSheetDirection.Forward;			//	印刷方向 昇順
			}
			else {
				oSettings.SheetDirection = EnumSheetDirection.Backward;			//	印刷方向 降順
			}
			oSettings.IsRightFlow = oFileData.LayoutMain.DirectionReverse;			//	右送りオプションあり
			oSettings.IsDisabledClearingSheetSize = oFileData.LayoutMain.NotA1;		//	用紙サイズのクリアを行わない
			oSettings.IsPrintAreaExpansion = oFileData.LayoutMain.AreaExpanded;		//	印刷領域拡張オプションあり
			oSettings.IsMillarRotation = false;										//	ミラー印字

			#region KANJI

			// A printer without JIS-to-Shift-JIS support always gets JIS. Otherwise S_JIS is
			// chosen only when some string object uses a kanji font.
			if (!m_oPrinter.PrinterInfo.FontCommand.JisToShiftJis) {
				oSettings.PrinterKanjiCode = EnumPrinterKanjiCode.JIS;			//	KANJIコード
			}
			else {
				// The front is scanned first, and the back is scanned only if the front has no
				// kanji object and the back qualifies under the usual both-sided test.
				bool bHasKanjiObject = HasKanjiObject(oFileData.LayoutMain.LayoutObjects[0]);
				if (!bHasKanjiObject && m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.RelatedLayoutCount == 2 && oFileData.LayoutMain.LayoutObjects[1].Count > 0) {
					bHasKanjiObject = HasKanjiObject(oFileData.LayoutMain.LayoutObjects[1]);
				}
				if (bHasKanjiObject) {
					oSettings.PrinterKanjiCode = EnumPrinterKanjiCode.S_JIS;		//	KANJIコード
				}
				else {
					oSettings.PrinterKanjiCode = EnumPrinterKanjiCode.JIS;			//	KANJIコード
				}
			}

			#endregion

			// The sensor type command is always switched off for converted files.
			oSettings.IsSendSensorTypeCommand = false;			//	センサ種別コマンドを送信しない
		}

		/// <summary>
		/// 漢字ファイルを使用するデザインオブジェクトが存在するか判定を行います。
		/// </summary>
		/// <param name="oLayoutObjects">表/裏情報。</param>
		/// <returns></returns>
		private bool HasKanjiObject(IList<Telrivia.MultiLabelist.LayoutFile.LayoutObject> oLayoutObjects) {
			// For each String object, the first printer font whose No equals its FontKind decides
			// the result. The answer is true if that font is horizontal or vertical kanji, and the
			// scan stops at the first kanji object.
			bool bRet = false;
			foreach (Telrivia.MultiLabelist.LayoutFile.LayoutObject oObject in oLayoutObjects) {
				if (oObject.ObjectType == Telrivia.MultiLabelist.LayoutFile.LayoutObjectTypes.String) {
					Telrivia.MultiLabelist.LayoutFile.LayoutString oLayoutString = oObject as Telrivia.MultiLabelist.LayoutFile.LayoutString;
					foreach (Telrivia.MultiLabelist.PrinterFile.PrinterFont oFont in m_oPrinterObject.Fonts.Items) {
						if (oFont.No == oLayoutString.FontKind) {
							if (oFont.FontType == Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalKanji || oFont.FontType == Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalKanji) {
								bRet = true;
							}
							break;
						}
					}
					if (bRet) {
						break;
					}
				}
			}
			return bRet;
		}

		/// <summary>
		/// 印刷詳細情報を V5 のMLファイル情報に変換します。
		/// </summary>
		/// <param name="oFileData">MLファイルデータ。</param>
		/// <param name="oSettings">印刷詳細情報。</param>
		private void ConvertBackPrintDetailSettings(Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData, ref Common.Design.Data.BackPrintDetailSettings oSettings) {
			// This mirrors the depth part of the front print detail with the same depth value;
			// speed is not set on the back side.
			if (m_bIsConvertSpeedAndDepth) {
				oSettings.HasDepth = false;
				if (oFileData.LayoutPrintMain.DepthSpecified) {
					bool bExist = false;
					string sDepth = string.Empty;
					try {
						if (m_oPrinter.PrinterInfo.DepthSupport) {
							sDepth = m_oPrinterObject.DepthParameters[oFileData.LayoutPrintMain.Depth];
							foreach (Depths oDepth in m_oPrinter.PrinterInfo.Depths) {
								if (sDepth == oDepth.Depth) {
									bExist = true;
									break;
								}
							}
						}
					}
					catch {
						bExist = false;
					}
					if (bExist) {
						oSettings.HasDepth = true;
						oSettings.Depth = sDepth;
						if (m_oPrinter.PrinterInfo.DepthRanges.Length > 0) {
							oSettings.DepthRange = m_oPrinter.PrinterInfo.DepthRanges[0].Range;
						}
						else {
							oSettings.DepthRange = "A";
						}
					}
					else {
						OutputWarningLog(GetString("W_DepthSpecifiedConvertFailed.log"));
					}
				}
			}
			else {
				oSettings.HasDepth = false;
			}
		}

		/// <summary>
		/// 表示設定 V5 のMLファイル情報に変換します。
		/// </summary>
		/// <param name="oLayoutData">用紙表示/裏面全体情報。</param>
		/// <param name="oSettings">表示設定情報。</param>
		private void ConvertDisplaySettings(Telrivia.MultiLabelist.LayoutFile.LayoutData oLayoutData, ref Common.Design.Data.DisplaySettings oSettings) {
			// ZoomPoint is narrowed to int by a cast.
			oSettings.ZoomRatio = (int)oLayoutData.ZoomPoint;
			oSettings.AdjustScreen = false;
			// There is no default branch, so a rotation not listed here leaves SheetRotation at
			// its previous value.
			switch (oLayoutData.ViewRotation) {
				case Telrivia.MultiLabelist.LayoutFile.RotationTypes.Rotation0:
					oSettings.SheetRotation = EnumRotation.Rotation0;
					break;
				case Telrivia.MultiLabelist.LayoutFile.RotationTypes.Rotation90:
					oSettings.SheetRotation = EnumRotation.Rotation90;
					break;
				case Telrivia.MultiLabelist.LayoutFile.RotationTypes.Rotation180:
					oSettings.SheetRotation = EnumRotation.Rotation180;
					break;
				case Telrivia.MultiLabelist.LayoutFile.RotationTypes.Rotation270:
					oSettings.SheetRotation = EnumRotation.Rotation270;
					break;
			}
			oSettings.ItemSettings.GridVisibility = oLayoutData.GridVisible;
			// The grid's Y interval feeds the vertical setting and its X interval the horizontal
			// one, both converted from millimetres to dots.
			oSettings.ItemSettings.GridIntervalVertical = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutData.GridIntervalY);
			oSettings.ItemSettings.GridIntervalHorizontal = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutData.GridIntervalX);
			// The outside palette is always shown at the right side, whatever the source file
			// holds.
			oSettings.ItemSettings.OutsidePalleteVisibility = EnumOutsidePaletteVisibility.VisibleAtRightSide;
		}

	}
}
