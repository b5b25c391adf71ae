/*
 * Shared settings for preset records: byte limits, the record cap, the comma file delimiter and
 * tab clipboard delimiter, UTF-8 file encoding, and quoting and trimming flags, each exposed
 * through a static read-only property. IsMatch compares strings by exact or prefix match.
 * JudgeLayout picks a layout path from a sort file's judge rules using a record's input values and
 * turns a relative result into a full path against the sort file. GetPrintQuantity either parses
 * the print-quantity value directly or evaluates the print-number expression over all inputs, and
 * returns 0 when any step fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// プリセットレコードの共通設定と処理を提供します。
	/// </summary>
	public static class PresetRecordBase
	{
		#region 定数補助クラス
		/// <summary>
		/// 定数補助クラスです。
		/// </summary>
		private static class Const
		{
			/// <summary>
			/// 品名桁数を表します。
			/// </summary>
			public const int CallKeyMaxBytes = 999;

			/// <summary>
			/// 検索キー桁数を表します。
			/// </summary>
			public const int SearchKeyMaxBytes = 9999;

			/// <summary>
			/// 打ち切り枚数桁数を表します。
			/// </summary>
			public const int CutQuantityMaxBytes = 999;
			
			/// <summary>
			/// 最大レコード件数を表します。
			/// </summary>
			public const int MaxRecrdCount = 350000;

			/// <summary>
			/// プリセットのファイル保存時に使用する区切り文字を表します。
			/// </summary>
			public const char DelimitedCharForFile = ',';

			/// <summary>
			/// プリセットのクリップボードに使用する区切り文字を表します。
			/// </summary>
			public const char DelimitedCharForClipBoard = '\t';

			/// <summary>
			/// プリセットの保存に使用するエンコードを表します。
			/// </summary>
			public static readonly System.Text.Encoding FileEncoding = Encoding.UTF8;

			/// <summary>
			/// プリセットの保存時に囲む文字を表します。
			/// </summary>
			public const char QuotedChar = '"';

			/// <summary>
			/// プリセットの保存時にQuotedCharで囲むかの設定を表します。
			/// </summary>
			public const bool HasFieldsEnclosedInQuotes = true;

			/// <summary>
			/// プリセットの保存時にQuotedCharで囲むかの設定を表します。
			/// </summary>
			public const bool AddQuateMarkAllField = true;

			/// <summary>
			/// プリセットの取込時に空白、タブをTrimするかの設定を表します。
			/// </summary>
			public const bool IsTrimSpaceTab = false;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 品名の最大バイト数を取得します。
		/// </summary>
		[XmlIgnore]
		public static int CallKeyMaxBytes
		{
			get
			{
				return Const.CallKeyMaxBytes;
			}
		}

		/// <summary>
		/// 検索キーの最大バイト数を取得します。
		/// </summary>
		[XmlIgnore]
		public static int SearchKeyMaxBytes
		{
			get
			{
				return Const.SearchKeyMaxBytes;
			}
		}
		/// <summary>
		/// 打ち切り枚数の最大バイト数を取得します。
		/// </summary>
		[XmlIgnore]
		public static int CutQuantityMaxBytes
		{
			get
			{
				return Const.CutQuantityMaxBytes;
			}
		}
		/// <summary>
		/// プリセット最大レコード件数を取得します。
		/// </summary>
		[XmlIgnore]
		public static int MaxRecordCount
		{
			get
			{
				return Const.MaxRecrdCount;	//	350,000 -- 35万件
			}
		}
		/// <summary>
		/// プリセットのファイル保存時に使用する区切り文字を表します。
		/// </summary>
		[XmlIgnore]
		public static char DelimitedCharForFile
		{
			get
			{
				return Const.DelimitedCharForFile;
			}
		}

		/// <summary>
		/// プリセットのクリップボードに使用する区切り文字を表します。
		/// </summary>
		[XmlIgnore]
		public static char DelimitedCharForClipBoard
		{
			get
			{
				return Const.DelimitedCharForClipBoard;
			}
		}

		/// <summary>
		/// プリセットの保存時に囲む文字を表します。
		/// </summary>
		[XmlIgnore]
		public static char QuotedChar
		{
			get
			{
				return Const.QuotedChar;
			}
		}

		/// <summary>
		/// プリセットの保存時にQuotedCharで囲むかの設定を表します。
		/// </summary>
		[XmlIgnore]
		public static bool HasFieldsEnclosedInQuotes
		{
			get
			{
				return Const.HasFieldsEnclosedInQuotes;
			}
		}

		/// <summary>
		/// プリセットの保存時にQuotedCharで囲むかの設定を表します。
		/// </summary>
		[XmlIgnore]
		public static bool AddQuateMarkAllField
		{
			get
			{
				return Const.AddQuateMarkAllField;
			}
		}

		/// <summary>
		/// プリセットのインポート時に空白・タブをTrimする設定を表します。
		/// </summary>
		[XmlIgnore]
		public static bool IsTrimSpaceTab
		{
			get
			{
				return Const.IsTrimSpaceTab;
			}
		}

		/// <summary>
		/// プリセットの保存に使用するエンコードを表します。
		/// </summary>
		[XmlIgnore]
		public static System.Text.Encoding FileEncoding
		{
			get
			{
				return Const.FileEncoding;
			}
		}
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// 指定した文字列がこの文字列と同一の判定を行います。
		/// </summary>
		/// <param name="QueryValue">比較する文字列</param>
		/// <param name="Value">比較される文字列</param>
		/// <param name="MatchingPreference">シート検索の優先設定</param>
		/// <returns>同一の場合、True。それ以外は、False。</returns>
		public static bool IsMatch(string QueryValue, string Value, EnumMatchingPreference MatchingPreference)
		{
			bool ret;
			// Any value other than ExactMatch, including unknown ones, falls back to prefix
			// matching.
			switch (MatchingPreference)
			{
				case EnumMatchingPreference.ExactMatch:
					ret = IsExactMatch(QueryValue, Value);
					break;
				case EnumMatchingPreference.PrefixMatch:
				default:
					ret = IsStartsWith(QueryValue, Value);
					break;
			}
			return ret;
		}

		/// <summary>
		/// 判定分岐しているかの判定を行います。
		/// </summary>
		/// <param name="SortFilePath">並び替えファイルのパス</param>
		/// <param name="SortFile">並び替えファイル</param>
		/// <param name="Settings">項目情報</param>
		/// <param name="InputValues">入力値集合</param>
		/// <param name="JudgeLayoutPath">判定後のレイアウトファイルのパス</param>
		/// <returns>取得に成功した場合、True。それ以外は、False。</returns>
		public static bool JudgeLayout(string SortFilePath, MLFile SortFile, FieldSettings Settings, ArrayOfString InputValues, out string JudgeLayoutPath)
		{
			JudgeLayoutPath = string.Empty;

			// 判定分岐処理
			SortedList<string, string> JudgeValue = null;
			// Builds a map from sort object ID to the current input value, which the judge rules
			// are evaluated against.
			CreateJudgeValues(SortFile.SortSettings.LayoutJudgeInfo.JudgeItems,
							Settings,
							InputValues,
							out JudgeValue
							);
			SortedList<string, int> JudgeInputInfos = Common.Input.Library.CreateJudgeInputInfos(SortFile.InputSettings.InputObjects);

			MLEdit MLEdit = new MLEdit(SortFile.CodePageName);
			// When the judge cannot pick a layout the method returns false.
			if (!SortFile.SortSettings.LayoutJudgeInfo.JudgeLayout(MLEdit, JudgeInputInfos, JudgeValue, out JudgeLayoutPath))
			{
				return false;
			}

			// A relative result is taken as relative to the sort file's location.
			if (!Path.IsPathRooted(JudgeLayoutPath))
			{
				JudgeLayoutPath = LibString.GetRootedPathFromBasePath(SortFilePath, JudgeLayoutPath);
			}

			return true;
		}

		private static bool CreateJudgeValues(Common.Sort.Data.ArrayOfJudgeItem JudgeItems, FieldSettings Settings, ArrayOfString InputValues, out SortedList<string, string> JudgeValue)
		{
			JudgeValue = new SortedList<string, string>();

			foreach (Common.Sort.Data.JudgeItem Item in JudgeItems)
			{
				// Invalid items are skipped, and the first item per object ID wins because
				// SortedList.Add would throw on a repeated key.
				if (!Item.IsValid)
					continue;

				if (JudgeValue.ContainsKey(Item.SortObjectID))
					continue;

				string Value = string.Empty;
				int Index = Settings.FieldInformations.GetInputValueIndex(Item.SortObjectID);				// ポジションは入力値集合のポジションを返す
				// An ID with no input value position, or a position past the end of the list,
				// gives an empty string instead of failing.
				if (0 <= Index && Index <= InputValues.Count - 1)
				{
					Value = InputValues[Index];
				}

				JudgeValue.Add(Item.SortObjectID, Value);
			}

			return true;
		}

		/// <summary>
		/// 印字枚数の取得を行います。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <param name="InputValues">入力値集合</param>
		/// <param name="MLFileCodePage">レイアウトファイルのコードページ</param>
		/// <param name="InputObjects">入力オブジェクト集合</param>
		/// <param name="bEnableVer6Func">6.0以前拡張関数が有効か</param>
		/// <returns>印字枚数</returns>
		public static int GetPrintQuantity(FieldSettings Settings, ArrayOfString InputValues, string MLFileCodePage, Common.Input.Data.ArrayOfInputObject InputObjects, Boolean bEnableVer6Func)
		{
			Common.Input.Data.Input InputNumber = InputObjects.GetPrintNumberObject();
			// Raw text of the print-quantity field, found through its position in the input value
			// list.
			string PrintNumber = InputValues[Settings.FieldInformations.GetPrintQuantity().InputValuesIndex];
			if (!InputNumber.IsUsingPrintNumberSettings)
			{
				int nPrintNumber = 0;
				// Without print-number settings the parsed value is returned as is, without the 1
				// to 999999 range check applied below.
				Common.Input.Library.TryParsePrintQuantity(PrintNumber, out nPrintNumber);
				return nPrintNumber;
			}

			List<Common.Input.Data.Input> InputItems = InputObjects.GetInputItems(Common.Input.EnumGetInputItemsMask.All);
			Common.Input.ArrayOfInputValueItem InputValueItems = new Common.Input.ArrayOfInputValueItem();

			// Every input item gets its current value by ObjectID so the expression can refer to
			// any field.
			foreach (var oInput in InputItems)
			{
				var Value = InputValues[Settings.FieldInformations.GetInputValueIndex(oInput.ObjectID)];
				InputValueItems.Add(new Common.Input.InputValueItem(oInput.ObjectID,
																		Value,
																		oInput.InputMaxLength));
			}

			Common.Input.MLCalculateInput MLCalculateInput = new Common.Input.MLCalculateInput(
																InputNumber.PrintNumberSettings.Expression,
																InputItems,
																MLFileCodePage,
																bEnableVer6Func
																);

			// If the settings cannot calculate from these values, the quantity is 0 and the
			// calculator is not run.
			if (!InputNumber.PrintNumberSettings.CanCalculatePrintNumber(InputNumber.ObjectID,
																	InputValueItems,
																	MLFileCodePage))
			{
				return 0;
			}

			string strPrintQuantity = string.Empty, strMessage = string.Empty;
			if (!MLCalculateInput.Run(InputValueItems, false, true, out strPrintQuantity, out strMessage))
			{
				return 0;
			}

			int PrintQuantity = 0;
			if (!Common.Input.Library.TryParsePrintQuantity(strPrintQuantity, out PrintQuantity))
			{
				return 0;
			}

			// Only 1 to 999999 is accepted. For example, 0 or 1000000 returns 0, so 0 always means
			// no usable quantity.
			if ((PrintQuantity < 1) || (999999 < PrintQuantity))
			{
				return 0;
			}
			return PrintQuantity;
		}
		#endregion

		#region プライベートメソッド

		private static bool IsStartsWith(string QueryValue, string Value)
		{
			string QeuryValueCopy = QueryValue == null ? string.Empty : QueryValue;
			string ValueCopy = Value == null ? string.Empty : Value;
			// Null on either side counts as empty. The string StartsWith overload compares by
			// culture, and an empty query matches every value. For example, "AB" matches "ABC" but
			// not "XAB".
			return ValueCopy.StartsWith(QeuryValueCopy);
		}

		private static bool IsExactMatch(string QueryValue, string Value)
		{
			string QeuryValueCopy = QueryValue == null ? string.Empty : QueryValue;
			string ValueCopy = Value == null ? string.Empty : Value;
			// String == is an ordinal, case-sensitive comparison, so only identical text matches.
			return ValueCopy == QeuryValueCopy;
		}

		#endregion

	}
}
