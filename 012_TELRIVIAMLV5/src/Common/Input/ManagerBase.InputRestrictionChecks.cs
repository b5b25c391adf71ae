/*
 * Validates an input item's entered string against that item's restriction settings, and builds
 * display text for rounded prices and print counts, as part of the partial ManagerBase. Each check
 * method clears its two out strings, stops at the first rule that fails, and returns false with a
 * localized message from GetBaseString and the name of a manual error code. When
 * nInputCheckRowNumber is positive, the message is wrapped by the W_AddCheckRowNumber template and
 * the Err16 code replaces the matching Err15 code. Shorter overloads forward to a fuller one,
 * passing null for the value source the caller lacks: either page field data or preset values. The
 * check-digit and check-table checks also read the shared Manager.Input and Manager.File state.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	#region StyleCop
	#pragma warning disable SA1649
	#endregion

	#region Using Directives
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using TELRIVIA.MLV5.Common.App;
	using TELRIVIA.MLV5.Common.CheckTable;
	using TELRIVIA.MLV5.Common.File.Data;
	using TELRIVIA.MLV5.Common.Input.Data;
	using TELRIVIA.MLV5.Common.Preset.Data;
	using TELRIVIA.MLV5.Common.Table;
	#endregion

	public partial class ManagerBase : CommonManagerBase
	{
		#region パブリック メソッド

		/// <summary>
		/// 端数処理後の表示文字列を取得します。
		/// </summary>
		/// <param name="oMLEdit">MLEdit クラスのインスタンス</param>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <returns>NGの場合は空文字 OKの場合は端数処理後の文字列</returns>
		public string GetPriceRoundEditDisplayText(MLEdit oMLEdit, string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput)
		{
			// Receives the rounded text from CalculateMarume's out parameter; it is returned only
			// when that call succeeds.
			var sMarumedString = string.Empty;

			// A missing MLEdit or input item returns the target unchanged rather than empty.
			// Callers can therefore tell "nothing to process" apart from the empty-string NG
			// result used below.
			if ((oMLEdit == null) || (oInput == null))
			{
				return sTarget;
			}

			//端数処理の設定を取得
			PriceRoundSettings oPriceRoundSettings = oInput.EditDisplaySettings.EditTypeSettings as PriceRoundSettings;

			// The edit type settings hold a PriceRoundSettings only when the item is set up for
			// rounding. Any other settings type, or none, gives the empty NG result.
			if (oPriceRoundSettings == null)
			{
				return string.Empty;
			}

			//端数処理を実行
			if (!oMLEdit.CalculateMarume(sTarget,
			                             oPriceRoundSettings.Length,
			                             oMLEdit.ConvertRoundType(oPriceRoundSettings.InputRoundType),
			                             oPriceRoundSettings.IsReverse,
			                             oMLEdit.ConvertExponentPos(oPriceRoundSettings.InputExponentPos),
			                             out sMarumedString))
			{
				// The digit length, round type, reverse flag and exponent position from the
				// settings are converted by MLEdit before the call. A failed rounding returns the
				// same empty string as missing settings, so the two cases look alike to the
				// caller.
				return string.Empty;
			}

			// Reached only on success, so the text is exactly what CalculateMarume produced.
			return sMarumedString;
		}

		/// <summary>
		/// Preset variant: the print quantity comes from the preset's stored field settings and
		/// values, not from the entered text. sTarget is used only as the fallback returned when
		/// oMLEdit or oInput is null. oLayoutFile is dereferenced without a check, so it must be
		/// non-null.
		/// </summary>
		public string GetPrintNumberExpressionEditDisplayText(MLEdit oMLEdit, string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues)
		{
			string sPrintQuantityDisplayText = string.Empty;

			if ((oMLEdit == null) || (oInput == null))
			{
				return sTarget;
			}

			// An item without print-number settings has no print count to show, so the result is
			// empty.
			if (oInput.PrintNumberSettings == null)
			{
				return string.Empty;
			}

			// The code page, the layout's input objects and whether the layout is at least version
			// 6 in MLV6 format are passed through. The integer result is returned as plain
			// ToString text, without the GetLengthString shaping that the page-data overload
			// applies.
			return PresetRecordBase.GetPrintQuantity(oPresetFieldSettings, oPresetInputValues, oLayoutFile.CodePageName, oLayoutFile.InputSettings.InputObjects, oLayoutFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6)).ToString();
		}

		/// <summary>
		/// Page-data variant: collects the current value of every input item from the page,
		/// evaluates the print-number expression on them, and returns the resulting count as text
		/// shaped to the item's length setting.
		/// </summary>
		public string GetPrintNumberExpressionEditDisplayText(MLEdit oMLEdit, string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex)
		{
			string sPrintQuantityDisplayText = string.Empty;

			if ((oMLEdit == null) || (oInput == null))
			{
				return sTarget;
			}

			// The expression settings are read once and used both for the pre-check and for
			// building the calculator.
			ExpressionSettings oExpressionSettings = oInput.PrintNumberSettings;

			if (oExpressionSettings == null)
			{
				return string.Empty;
			}

			// Holds one entry per layout input item, in the order GetInputItems returns them, for
			// the expression to reference by object ID.
			ArrayOfInputValueItem oInputValueItems = new ArrayOfInputValueItem();
			// The All mask makes every input item available to the expression, not only the ones
			// it names.
			var allInputItems = oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
			foreach (var item in allInputItems)
			{
				string sValue = string.Empty;

				// Header (non-row) items take their value from the page header. Each item's
				// ObjectID must be a key in oFieldInfos, because the SortedList indexer is used
				// directly to find the field index.
				if (!item.IsRow)
				{
					sValue = oPageInfo.HeaderValues.Values[oFieldInfos[item.ObjectID].FieldIndex];
				}
				else
				{
					// Row items read the row at nRowIndex only when that row exists and is
					// non-null. For example, nRowIndex 3 with 3 rows gives an empty value instead
					// of an index exception.
					if ((oPageInfo.RowValues != null) && (nRowIndex < oPageInfo.RowValues.Count))
					{
						if (oPageInfo.RowValues[nRowIndex] != null)
						{
							sValue = oPageInfo.RowValues[nRowIndex].Values[oFieldInfos[item.ObjectID].FieldIndex];
						}
					}
				}

				// The item's InputMaxLength goes with its value so the calculation knows each
				// field's size.
				oInputValueItems.Add(new InputValueItem(item.ObjectID, sValue, item.InputMaxLength));
			}

			// The calculator is built from the expression text, all input items, the layout's code
			// page and the version-6 flag, the same inputs the preset overload passes.
			MLCalculateInput oMLCalculateInput = new MLCalculateInput(oExpressionSettings.Expression, allInputItems, oLayoutFile.CodePageName, oLayoutFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6));
			string sNumericValue;
			string sExceptionCode;

			// Short-circuit order matters. The calculation runs only if CanCalculatePrintNumber
			// allows it, and parsing happens only after Run succeeds. Any failure, or a count
			// outside 1 to 999999, becomes "0". Examples: a result of "12" stays 12, while
			// "1000000" or "0" becomes "0".
			if ((oExpressionSettings.CanCalculatePrintNumber(oInput.ObjectID, oInputValueItems, oLayoutFile.CodePageName) == false) ||
				(oMLCalculateInput.Run(oInputValueItems, false, true, out sNumericValue, out sExceptionCode) == false) ||
				(Library.TryParsePrintQuantity(sNumericValue, out int printQuantity) == false) ||
				(printQuantity < 1) ||
				(999999 < printQuantity))
			{
				sNumericValue = 0.ToString();
			}
			else
			{
				// Re-serializing the parsed integer normalizes the calculator's text, so only the
				// parsed number reaches the display.
				sNumericValue = printQuantity.ToString();
			}

			// GetLengthString uses the item's VariableLength setting to decide the final form of
			// the count text, including the "0" fallback.
			return oMLEdit.GetLengthString(sNumericValue, oInput.VariableLength);
		}

		/// <summary>
		/// 変換テーブルの検索を行います。
		/// </summary>
		/// <param name="oMLEdit">MLEdit クラスのインスタンス</param>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <param name="sLayoutPath">レイアウトパス</param>
		/// <param name="oLayoutFile">MLFile クラスのインスタンス</param>
		/// <param name="oPresetFieldSettings">プリセットのデータ格納情報</param>
		/// <param name="oPresetInputValues">プリセットの入力項目値</param>
		/// <param name="bIsModifyLength">『一致』以外の場合に入力項目文字数修正ダイアログを表示するかどうかを表すブール値</param>
		/// <param name="ConvertValue">変換後の文字列</param>
		/// <returns>変換テーブルの検索結果</returns>
		public TELRIVIA.MLV5.Common.Table.EnumSearchResult GetTableConvertText(MLEdit oMLEdit, string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, string sLayoutPath, MLFile oLayoutFile, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, bool bIsModifyLength, out string ConvertValue)
		{
			// Preset path: field infos and page info go in as null with row 0, so the full
			// overload relies only on the preset settings and values.
			return this.GetTableConvertText(oMLEdit, sTarget, oInput, sLayoutPath, oLayoutFile, null, null, 0, oPresetFieldSettings, oPresetInputValues, bIsModifyLength, out ConvertValue);
		}
		public TELRIVIA.MLV5.Common.Table.EnumSearchResult GetTableConvertText(MLEdit oMLEdit, string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, string sLayoutPath, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex, bool bIsModifyLength, out string ConvertValue)
		{
			// Page path: preset settings and values go in as null, so the full overload reads
			// values from oFieldInfos, oPageInfo and nRowIndex.
			return this.GetTableConvertText(oMLEdit, sTarget, oInput, sLayoutPath, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex, null, null, bIsModifyLength, out ConvertValue);
		}

		/// <summary>
		/// CheckDigit/CheckTable以外の入力規制チェックを行います。
		/// </summary>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <param name="oLayoutFile">MLFile クラスのインスタンス</param>
		/// <param name="oMLCheck">MLCheck クラスのインスタンス</param>
		/// <param name="nInputCheckRowNumber">入力規制チェック検索行</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <param name="sErrorCode">エラーコード</param>
		/// <returns>入力規制条件が一致した場合は true。 そうでない場合は false。</returns>
		public bool CheckCommonInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			// Cleared up front so that a true result leaves both outputs empty.
			sError = string.Empty;
			sErrorCode = string.Empty;

			// The type check runs first. On failure, the text CheckType wrote to sError is
			// replaced by GetInputTypeCheckErrorMessage, which also supplies the error code. A
			// type failure therefore hides any date, required or length problem.
			if (oMLCheck.CheckType(sTarget, oInput.InputCheckSettings.InputTypeCheck, oInput.Name, nInputCheckRowNumber, out sError) == false)
			{
				sError = this.GetInputTypeCheckErrorMessage(oInput.Name, oInput.InputCheckSettings.InputTypeCheck, nInputCheckRowNumber, out sErrorCode);
				return false;
			}

			// The date check applies only when input checking is enabled and the type check is
			// Date. It uses the item's InputDateTimeFormat wrapped in a new
			// DateTimeFormatSettings.
			if ((oInput.InputCheckSettings.IsInputCheck == true) &&
				(oInput.InputCheckSettings.InputTypeCheck == EnumInputTypeCheck.Date))
			{
				EnumInputCheckDateResult eResult;
				DateTimeFormatSettings oDateTimeFormatSettings = new DateTimeFormatSettings();
				oDateTimeFormatSettings.Format = oInput.InputDateTimeFormat;
				if (oMLCheck.IsDate(sTarget, oDateTimeFormatSettings, true, out eResult) == false)
				{
					// Each date result maps to its own message key and code pair, from format (08)
					// through week (14). A result not listed here leaves sError as CheckType left
					// it and sErrorCode empty, but the method still returns false.
					switch (eResult)
					{
						case EnumInputCheckDateResult.FormatError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateFormatNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000008.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000008.ToString();
							}

							break;
						case EnumInputCheckDateResult.YearError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateYearNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000009.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000009.ToString();
							}

							break;
						case EnumInputCheckDateResult.MonthError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateMonthNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000010.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000010.ToString();
							}

							break;
						case EnumInputCheckDateResult.DayError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateDayNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000011.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000011.ToString();
							}

							break;
						case EnumInputCheckDateResult.HourError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateHourNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000012.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000012.ToString();
							}

							break;
						case EnumInputCheckDateResult.MinuteError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateMinuteNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000013.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000013.ToString();
							}

							break;
						case EnumInputCheckDateResult.WeekError:
							sError = this.GetBaseString("MessageBoxText.W_InputTypeCheckDateWeekNoRow", oInput.Name);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000014.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000014.ToString();
							}

							break;
					}

					return false;
				}
			}

			// The required rule is checked only after the type and date rules pass. It fails when
			// the item is marked required and IsNecessity rejects the target.
			if ((oInput.InputCheckSettings.IsInputRequired == true) &&
				(oMLCheck.IsNecessity(sTarget) == false))
			{
				sError = this.GetBaseString("MessageBoxText.W_NoInputErrorNoRow", oInput.Name);
				if (nInputCheckRowNumber > 0)
				{
					sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
					sErrorCode = EnumResultManualCode.Err16000001.ToString();
				}
				else
				{
					sErrorCode = EnumResultManualCode.Err15000001.ToString();
				}

				return false;
			}

			// Full-length completion: a null or empty target fails at once. Otherwise the trimmed
			// target is tested against InputLength, while the message reports InputMaxLength.
			if (oInput.InputCheckSettings.IsCompletion == true)
			{
				if ((string.IsNullOrEmpty(sTarget) == true) ||
					(oMLCheck.IsAllLength(sTarget.Trim(), oInput.InputLength) == false))
				{
					sError = this.GetBaseString("MessageBoxText.W_FullLengthErrorNoRow", oInput.Name, oInput.InputMaxLength);
					if (nInputCheckRowNumber > 0)
					{
						sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
						sErrorCode = EnumResultManualCode.Err16000002.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000002.ToString();
					}

					return false;
				}
			}

			// True only when every enabled rule has passed. CheckDigit, CheckTable and price-round
			// rules are handled by the separate methods below.
			return true;
		}

		/// <summary>
		/// InputTypeCheckのエラーメッセージを取得します。
		/// </summary>
		/// <param name="sInputName">入力項目の項目名</param>
		/// <param name="eInputTypeCheck">全角チェックの種類</param>
		/// <param name="nInputCheckRowNumber">入力規制チェック行</param>
		/// <param name="sErrorCode">エラーコード</param>
		/// <returns>表示するメッセージ</returns>
		public string GetInputTypeCheckErrorMessage(string sInputName, EnumInputTypeCheck eInputTypeCheck, int nInputCheckRowNumber, out string sErrorCode)
		{
			// Maps an input type to its message key and code pair. None, or any type not listed,
			// leaves both the message and the code empty. For example, Numeric with row 5 gives
			// the wrapped message and Err16000003, and with row 0 gives the plain message and
			// Err15000003.
			string sMessage = string.Empty;
			sErrorCode = string.Empty;

			switch (eInputTypeCheck)
			{
				case EnumInputTypeCheck.Numeric:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckNumericNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000003.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000003.ToString();
					}

					break;
				case EnumInputTypeCheck.Alpha:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckAlphaNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000004.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000004.ToString();
					}

					break;
				case EnumInputTypeCheck.AlphaNumeric:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckAlphaNumericNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000005.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000005.ToString();
					}

					break;
				case EnumInputTypeCheck.SingleByte:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckSingleByteNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000006.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000006.ToString();
					}

					break;
				case EnumInputTypeCheck.MultiByte:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckMultiByteNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000007.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000007.ToString();
					}

					break;
				case EnumInputTypeCheck.Hex:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckHexNoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000015.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000015.ToString();
					}

					break;
				case EnumInputTypeCheck.CODE39:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckCODE39NoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000016.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000016.ToString();
					}

					break;
				case EnumInputTypeCheck.CODEBER_NW7:
					sMessage = this.GetBaseString("MessageBoxText.W_InputTypeCheckCODEBER_NW7NoRow", sInputName);
					if (nInputCheckRowNumber > 0)
					{
						sMessage = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sMessage);
						sErrorCode = EnumResultManualCode.Err16000017.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000017.ToString();
					}

					break;
				case EnumInputTypeCheck.None:
					// エラーメッセージ無し
					break;
			}

			return sMessage;
		}

		/// <summary>
		/// CheckDigit入力規制チェックを行います。
		/// </summary>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <param name="oLayoutFile">MLFile クラスのインスタンス</param>
		/// <param name="oPresetFieldSettings">プリセットのデータ格納情報</param>
		/// <param name="oPresetInputValues">プリセットの入力項目値</param>
		/// <param name="oMLCheck">MLCheck クラスのインスタンス</param>
		/// <param name="nInputCheckRowNumber">入力規制チェック検索行</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <param name="sErrorCode">エラーコード</param>
		/// <returns>入力規制条件が一致した場合は true。 そうでない場合は false。</returns>
		public bool CheckCDInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			// Preset path: page data is passed as null with row 0, so other items' values come
			// from the preset values.
			return this.CheckCDInputData(sTarget, oInput, oLayoutFile, null, null, 0, oPresetFieldSettings, oPresetInputValues, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
		}
		public bool CheckCDInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			// Page path: preset data is passed as null, so other items' values come from the page
			// via GetCheckInputValue.
			return this.CheckCDInputData(sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowNumber, null, null, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
		}

		/// <summary>
		/// Builds a comparison string from the configured check-digit items, appends the check
		/// characters taken from the end of the target, and asks MLCheck.IsCheckDigit to verify the
		/// whole string.
		/// </summary>
		public bool CheckCDInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			sError = string.Empty;
			sErrorCode = string.Empty;

			string sCheck;

			// Without CheckDigitSettingsInput the check cannot run, so it fails with the settings
			// error (code 18). CheckTableInputData and CheckPriceRoundInputData use the same code
			// for their missing settings.
			CheckDigitSettingsInput oCheckDigitSettingsInput = oInput.InputCheckSettings.OtherCheckTypeSettings as CheckDigitSettingsInput;
			if (oCheckDigitSettingsInput == null)
			{
				sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

				sError = this.GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheck);
				if (nInputCheckRowNumber > 0)
				{
					sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
					sErrorCode = EnumResultManualCode.Err16000018.ToString();
				}
				else
				{
					sErrorCode = EnumResultManualCode.Err15000018.ToString();
				}

				return false;
			}

			string sCompareString = string.Empty;
			// Items are appended in their configured order. Fixed items add their FixedData;
			// Variable items add an item's entered value. Any other item type adds an empty
			// string.
			foreach (CheckDigitItemInput oCheckDigitItemInput in oCheckDigitSettingsInput.Items)
			{
				string sCompItem = string.Empty;

				switch (oCheckDigitItemInput.ItemType)
				{
					case EnumCheckDigitItemType.Fixed:
						sCompItem = oCheckDigitItemInput.FixedData;
						break;
					case EnumCheckDigitItemType.Variable:
						// When the item refers to the input being checked, the candidate target is
						// used instead of any stored value.
						if (oInput.ObjectID == oCheckDigitItemInput.ObjectID)
						{
							sCompItem = sTarget;
						}
						else
						{
							TELRIVIA.MLV5.Common.Input.Data.Input oSearchInput;
							// Another item's value is looked up through Manager.Input. If the
							// lookup fails, sCompItem stays empty and the loop continues.
							if (Manager.Input.GetInputItem(oCheckDigitItemInput.ObjectID, out oSearchInput))
							{
								// Page data takes precedence over preset data. With neither source
								// available, the check stops with the variable-item error (code
								// 19).
								if (oFieldInfos != null)
								{
									sCompItem = this.GetCheckInputValue(oSearchInput, oFieldInfos, oPageInfo, nRowNumber);
								}
								else
								{
									if (oPresetFieldSettings != null)
									{
										sCompItem = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oSearchInput.ObjectID)];
									}
									else
									{
										sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

										sError = this.GetBaseString("MessageBoxText.W_CheckCDVariableNoRow", oInput.Name, sCheck);
										if (nInputCheckRowNumber > 0)
										{
											sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
											sErrorCode = EnumResultManualCode.Err16000019.ToString();
										}
										else
										{
											sErrorCode = EnumResultManualCode.Err15000019.ToString();
										}
										
										return false;
									}
								}
							}
						}

						break;
				}

				// Lengths are measured in bytes for the layout's code page. When the value is at
				// least EndPos bytes long, only the StartPos..EndPos range is kept, so StartPos 2
				// and EndPos 4 keep 3 bytes. A shorter value is appended whole.
				MLEncoding oMLEncoding = new MLEncoding(oLayoutFile.CodePageName);
				if (oCheckDigitItemInput.EndPos <= oMLEncoding.LenB(sCompItem))
				{
					sCompItem = oMLEncoding.MidB(sCompItem, oCheckDigitItemInput.StartPos, oCheckDigitItemInput.EndPos - oCheckDigitItemInput.StartPos + 1);
				}

				sCompareString += sCompItem;
			}

			// CODE39_MOD43 uses a two-character check suffix and every other type uses one. These
			// lengths are counted in characters, not bytes. For example, target "ABC12" appends
			// "12" for MOD43 and "2" otherwise.
			if (oCheckDigitSettingsInput.CheckDigitType == EnumCheckDigitType.CODE39_MOD43)
			{
				// A target shorter than the suffix cannot supply check characters, so this fails
				// with the MOD43 length error (code 20).
				if ((string.IsNullOrEmpty(sTarget) == true) || (sTarget.Length < 2))
				{
					sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

					sError = this.GetBaseString("MessageBoxText.W_CheckCDLengthCODE39_MOD43NoRow", oInput.Name, sCheck);
					if (nInputCheckRowNumber > 0)
					{
						sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
						sErrorCode = EnumResultManualCode.Err16000020.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000020.ToString();
					}

					return false;
				}

				sCompareString += sTarget.Substring(sTarget.Length - 2);
			}
			else
			{
				// For the one-character suffix, an empty target fails with the general check-digit
				// length error (code 21).
				if ((string.IsNullOrEmpty(sTarget) == true) || (sTarget.Length < 1))
				{
					sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

					sError = this.GetBaseString("MessageBoxText.W_CheckCDLengthNoRow", oInput.Name, sCheck);
					if (nInputCheckRowNumber > 0)
					{
						sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
						sErrorCode = EnumResultManualCode.Err16000021.ToString();
					}
					else
					{
						sErrorCode = EnumResultManualCode.Err15000021.ToString();
					}

					return false;
				}

				sCompareString += sTarget.Substring(sTarget.Length - 1);
			}

			EnumCheckDigitError eError;
			// The check-digit type and its rules come from oCheckDigitSettingsInput; eError says
			// why verification failed.
			if (oMLCheck.IsCheckDigit(sCompareString, oCheckDigitSettingsInput, out eError) == false)
			{
				sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
				// Length errors reuse code 21 from the short-target case. Digit maps to 23,
				// calculation to 24 and unmatch to 22. An unlisted error value leaves the message
				// empty but still returns false.
				switch (eError)
				{
					case EnumCheckDigitError.LengthError:
						sError = this.GetBaseString("MessageBoxText.W_CheckCDLengthNoRow", oInput.Name, sCheck);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000021.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000021.ToString();
						}

						break;
					case EnumCheckDigitError.DigitError:
						sError = this.GetBaseString("MessageBoxText.W_CheckCDDiditNoRow", oInput.Name, sCheck);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000023.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000023.ToString();
						}

						break;
					case EnumCheckDigitError.CalculationError:
						sError = this.GetBaseString("MessageBoxText.W_CheckCDCalculationNoRow", oInput.Name, sCheck);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000024.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000024.ToString();
						}

						break;
					case EnumCheckDigitError.UnmatchError:
						sError = this.GetBaseString("MessageBoxText.W_CheckCDUnmatchNoRow", oInput.Name, sCheck);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000022.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000022.ToString();
						}

						break;
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// CheckTable入力規制チェックを行います。
		/// </summary>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <param name="oMLCheck">MLCheck クラスのインスタンス</param>
		/// <param name="nInputCheckRowNumber">入力規制チェック検索行</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <param name="sErrorCode">エラーコード</param>
		/// <returns>入力規制条件が一致した場合は true。 そうでない場合は false。</returns>
		public bool CheckTableInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			sError = string.Empty;
			sErrorCode = string.Empty;

			string sCheck;
			string sForm;

			// Only a CheckTableSettings instance can drive a table search; any other settings type
			// fails with code 18.
			CheckTableSettings oCheckTableSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings;
			if (oCheckTableSettings == null)
			{
				sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

				sError = this.GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheck);
				if (nInputCheckRowNumber > 0)
				{
					sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
					sErrorCode = EnumResultManualCode.Err16000018.ToString();
				}
				else
				{
					sErrorCode = EnumResultManualCode.Err15000018.ToString();
				}

				return false;
			}

			EnumCheckTableError eError;
			string sFolder;
			// The search uses the open file's folder and layout file from Manager.File. sFolder
			// reports the folder that was searched and is used only in the non-Local messages.
			switch (oMLCheck.SearchCheckTable(sTarget, oCheckTableSettings, Manager.File.Folder, Manager.File.MLFile, out eError, out sFolder))
			{
				// Unmatch uses code 29 for a Local table reference and 30 otherwise. The non-Local
				// message adds the searched folder. Both messages include the table name and
				// condition number.
				case TELRIVIA.MLV5.Common.CheckTable.EnumSearchResult.Unmatch:
					sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
					sForm = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableReference), oCheckTableSettings.CheckTableReference);
					if (oCheckTableSettings.CheckTableReference == EnumCheckTableReference.Local)
					{
						sError = this.GetBaseString("MessageBoxText.W_CheckTableUnmatchNoRow", oInput.Name, sCheck, sForm, oCheckTableSettings.CheckTableName, oCheckTableSettings.ConditionNumber);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000029.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000029.ToString();
						}
					}
					else
					{
						sError = this.GetBaseString("MessageBoxText.W_CheckTableUnmatchGlobalNoRow", oInput.Name, sCheck, sForm, sFolder, oCheckTableSettings.CheckTableName, oCheckTableSettings.ConditionNumber);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000030.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000030.ToString();
						}
					}

					return false;
				// Error splits by cause. GetCheckTableError (codes 25/26) names no table. Any
				// other error (codes 27/28) adds the table name. In each pair the second code is
				// for non-Local references and adds the folder.
				case TELRIVIA.MLV5.Common.CheckTable.EnumSearchResult.Error:
					sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
					sForm = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableReference), oCheckTableSettings.CheckTableReference);
					if (eError == EnumCheckTableError.GetCheckTableError)
					{
						if (oCheckTableSettings.CheckTableReference == EnumCheckTableReference.Local)
						{
							sError = this.GetBaseString("MessageBoxText.W_CheckTableGetCheckTableNoRow", oInput.Name, sCheck, sForm);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000025.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000025.ToString();
							}
						}
						else
						{
							sError = this.GetBaseString("MessageBoxText.W_CheckTableGetCheckTableGlobalNoRow", oInput.Name, sCheck, sForm, sFolder);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000026.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000026.ToString();
							}
						}
					}
					else
					{
						if (oCheckTableSettings.CheckTableReference == EnumCheckTableReference.Local)
						{
							sError = this.GetBaseString("MessageBoxText.W_CheckTableGetTableNoRow", oInput.Name, sCheck, sForm, oCheckTableSettings.CheckTableName);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000027.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000027.ToString();
							}
						}
						else
						{
							sError = this.GetBaseString("MessageBoxText.W_CheckTableGetTableGlobalNoRow", oInput.Name, sCheck, sForm, sFolder, oCheckTableSettings.CheckTableName);
							if (nInputCheckRowNumber > 0)
							{
								sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
								sErrorCode = EnumResultManualCode.Err16000028.ToString();
							}
							else
							{
								sErrorCode = EnumResultManualCode.Err15000028.ToString();
							}
						}
					}

					return false;
			}

			// Any search result other than Unmatch or Error counts as a pass.
			return true;
		}

		/// <summary>
		/// 端数処理入力規制チェックを行います。
		/// </summary>
		/// <param name="sTarget">処理対象の文字列。</param>
		/// <param name="oInput">入力項目</param>
		/// <param name="oMLCheck">MLCheck クラスのインスタンス</param>
		/// <param name="nInputCheckRowNumber">入力規制チェック検索行</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <param name="sErrorCode">エラーコード</param>
		/// <returns>入力規制条件が一致した場合は true。 そうでない場合は false。</returns>
		public bool CheckPriceRoundInputData(string sTarget, TELRIVIA.MLV5.Common.Input.Data.Input oInput, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
		{
			sError = string.Empty;
			sErrorCode = string.Empty;

			string sCheck;

			// Price-round checking needs PriceRoundCheckSettings for its digit length; without it,
			// this fails with settings code 18.
			PriceRoundCheckSettings oPriceRoundCheckSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as PriceRoundCheckSettings;
			if (oPriceRoundCheckSettings == null)
			{
				sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

				sError = this.GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheck);
				if (nInputCheckRowNumber > 0)
				{
					sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
					sErrorCode = EnumResultManualCode.Err16000018.ToString();
				}
				else
				{
					sErrorCode = EnumResultManualCode.Err15000018.ToString();
				}

				return false;
			}

			// An empty target fails outright. Otherwise the trimmed target must satisfy IsMarume
			// for the configured Length, which is also shown in the message (code 31).
			if ((string.IsNullOrEmpty(sTarget) == true) || (oMLCheck.IsMarume(sTarget.Trim(), oPriceRoundCheckSettings.Length) == false))
			{
				sCheck = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);

				sError = this.GetBaseString("MessageBoxText.W_CheckPriceRoundLengthNoRow", oInput.Name, sCheck, oPriceRoundCheckSettings.Length);
						if (nInputCheckRowNumber > 0)
						{
							sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
							sErrorCode = EnumResultManualCode.Err16000031.ToString();
						}
						else
						{
							sErrorCode = EnumResultManualCode.Err15000031.ToString();
						}
						
						return false;
			}

			return true;
		}
		#endregion
	}
}
