/*
 * Holds one row of preset data: a call key, one value per input or print-quantity field, and a cut
 * quantity, together with an edit status, a judge-layout path and a per-input error flag list that
 * is not serialized. The Create overloads first make a blank record sized from a FieldSettings,
 * then fill it from a string array read by FieldIndex, cutting each value to the field's MaxByte.
 * The search-key position is static and shared by every record, so SetSearchKeyIndex must run
 * before SearchKey returns anything other than empty. ToString and CreateHeader give rows and
 * headers in the same column order. The validation methods check the call key for emptiness, byte
 * length and duplicates.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// プリセットデータ情報を表します。
	/// </summary>
	public class PresetRecord : MLDataBase
	{
		#region 定数補助クラス
		/// <summary>
		/// 定数補助クラスです。
		/// </summary>
		public static class Const
		{
			/// <summary>
			/// 検索キー
			/// </summary>
			public const int NotExistsSearchKey = -1;

			/// <summary>
			/// 入力エラー対象か
			/// </summary>
			public struct InputError
			{
				/// <summary>
				/// 有効にする。
				/// </summary>
				public const string Error = "1";

				/// <summary>
				/// 有効にしない。
				/// </summary>
				public const string NoError = "0";
			}
		}
		#endregion

		#region フィールド
		/// <summary>
		/// Static, so one setting applies to every PresetRecord instance. It indexes InputValues,
		/// not FieldIndex, and -1 means no search key.
		/// </summary>
		private static int m_nSearchKeyIndex = -1; //SearchKey検索対象の入力値インデックス

		private string m_sCallKey;
		private ArrayOfString m_oInputValues;
		private string m_sCutQuantity;
		private EnumPresetRecordStatus m_eStatus;
		private string m_sSortJudgeLayoutFilePath;
		private ArrayOfString m_oHasInputErrors;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// このクラスのインスタンスを作成。
		/// </summary>
		public PresetRecord()
		{
			m_sCallKey = string.Empty;
			m_oInputValues = new ArrayOfString();
			m_sCutQuantity = string.Empty;
			// New records start in the New status; SortJudgeLayoutFilePath is left null.
			m_eStatus = EnumPresetRecordStatus.New;
			m_oHasInputErrors = new ArrayOfString();
		}

		#endregion

		#region プロパティ
		/// <summary>
		/// 「品名」要素の値を設定または取得します。
		/// </summary>
		public string CallKey
		{
			get
			{
				return m_sCallKey;
			}
			set
			{
				if (value != m_sCallKey)
				{
					m_sCallKey = value;
					NotifyPropertyChanged("CallKey");
				}
			}
		}

		/// <summary>
		/// 「検索キー」として指定した入力値の値を取得します。
		/// </summary>
		[XmlIgnore]
		public string SearchKey
		{
			get
			{
				// Out-of-range positions give an empty string. For example, index 2 with two input
				// values gives 1 < 2, so the result is empty.
				int InputValuesCount = (InputValues == null) ? 0 : InputValues.Count;
				if (m_nSearchKeyIndex < 0 || (InputValuesCount - 1) < m_nSearchKeyIndex)
				{
					return string.Empty;
				}
				return InputValues[m_nSearchKeyIndex];
			}
		}

		/// <summary>
		/// 「入力値」集合要素の値を設定または取得します。
		/// </summary>
		public ArrayOfString InputValues
		{
			get
			{
				return m_oInputValues;
			}
			set
			{
				if (value != m_oInputValues)
				{
					m_oInputValues = value;
					NotifyPropertyChanged("InputValues");
				}
			}
		}

		/// <summary>
		/// 「印字枚数」要素の値を設定または取得します。
		/// </summary>
		public string CutQuantity
		{
			get
			{
				return m_sCutQuantity;
			}
			set
			{
				if (value != m_sCutQuantity)
				{
					m_sCutQuantity = value;
					NotifyPropertyChanged("CutQuantity");
				}
			}
		}

		/// <summary>
		/// ステータスを設定または取得します。
		/// </summary>
		[XmlIgnore]
		public EnumPresetRecordStatus Status
		{
			get
			{
				return m_eStatus;
			}
			set
			{
				if (value != m_eStatus)
				{
					m_eStatus = value;
					NotifyPropertyChanged("Status");
				}
			}
		}

		/// <summary>
		/// 新規作成したレコードか
		/// </summary>
		[XmlIgnore]
		public bool IsStatusNew
		{
			get
			{
				return (Status == EnumPresetRecordStatus.New);
			}
		}

		/// <summary>
		/// 編集中新規作成したレコードか
		/// </summary>
		[XmlIgnore]
		public bool IsStatusNewEditing
		{
			get
			{
				return (Status == EnumPresetRecordStatus.NewEditing);
			}
		}

		/// <summary>
		/// 登録済レコードか
		/// </summary>
		[XmlIgnore]
		public bool IsStatusEntry
		{
			get
			{
				return (Status == EnumPresetRecordStatus.Entry);
			}
		}

		/// <summary>
		/// 編集中の登録済レコードか
		/// </summary>
		[XmlIgnore]
		public bool IsStatusEntryEditing
		{
			get
			{
				return (Status == EnumPresetRecordStatus.EntryEditing);
			}
		}

		/// <summary>
		/// 編集中のレコードか
		/// </summary>
		[XmlIgnore]
		public bool IsStatusEditing
		{
			get
			{
				// True for both editing states, whether or not the record was registered before.
				return ((Status == EnumPresetRecordStatus.EntryEditing) || (Status == EnumPresetRecordStatus.NewEditing));
			}
		}

		/// <summary>
		/// 判定分岐のレイアウトパスを設定または取得します。
		/// </summary>
		[XmlIgnore]
		public string SortJudgeLayoutFilePath
		{
			get
			{
				return m_sSortJudgeLayoutFilePath;
			}
			set
			{
				if (value != m_sSortJudgeLayoutFilePath)
				{//	並び替え・印字枚数が分岐 Line.Length対策
					m_sSortJudgeLayoutFilePath = value;

					NotifyPropertyChanged("SortJudgeLayoutFilePath");
					// The file name is derived from this path, so both notifications are raised.
					NotifyPropertyChanged("SortJudgeLayoutFileName");

				}
			}
		}

		/// <summary>
		/// 判定分岐のレイアウトファイル名を設定または取得します。
		/// </summary>
		[XmlIgnore]
		public string SortJudgeLayoutFileName
		{
			get
			{
				// A null or empty path gives an empty name, and a path that fails to parse also
				// gives an empty name.
				if (string.IsNullOrEmpty(SortJudgeLayoutFilePath))
				{
					return string.Empty;
				}

				try
				{
					return Path.GetFileNameWithoutExtension(SortJudgeLayoutFilePath);
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// 入力エラー有無を設定または取得します。
		/// </summary>
		[XmlIgnore]
		public ArrayOfString HasInputErrors
		{
			get
			{
				return m_oHasInputErrors;
			}
			set
			{
				if (value != m_oHasInputErrors)
				{
					m_oHasInputErrors = value;
					NotifyPropertyChanged("HasInputErrors");
				}
			}
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// 現在のデータのディープ・コピーを作成します。
		/// </summary>
		/// <returns>現在のデータのディープ・コピー</returns>
		public override object Clone()
		{
			// The value lists are copied through their own Clone, so edits to the copy's lists
			// leave this record's lists unchanged.
			return new PresetRecord()
			{
				CallKey = CallKey,
				CutQuantity = CutQuantity,
				Status = Status,
				SortJudgeLayoutFilePath = SortJudgeLayoutFilePath,
				InputValues = (InputValues != null ? InputValues.Clone() as ArrayOfString : null),
				HasInputErrors = (HasInputErrors != null ? HasInputErrors.Clone() as ArrayOfString : null),
			};
		}

		///<summary>
		///デフォルトのHeaderString取得
		///</summary>
		///<returns></returns>
		public override string ToString()
		{
			// Without an argument the row is tab-delimited, the delimiter used for the clipboard.
			return ToString(PresetRecordBase.DelimitedCharForClipBoard);
		}
		/// <summary>
		/// 文字列の取得を行います。
		/// </summary>
		/// <param name="DelimitedChar">項目の区切り文字</param>
		/// <returns>文字列</returns>
		public string ToString(char DelimitedChar)
		{
			ArrayOfString InputList = null;
			if (InputValues != null)
			{
				// Works on a copy so that inserting the call key and appending the cut quantity
				// never change the record's own list.
				InputList = InputValues.Clone() as ArrayOfString;
			}
			if (InputList == null)
			{
				InputList = new ArrayOfString();
			}
			// Row order is call key, input values, then cut quantity. For example, "K" with
			// ["A","B"] and "3" gives K, A, B, 3, matching the FieldIndex order set by
			// FieldSettings.Create.
			InputList.Insert(0, CallKey);
			InputList.Add(CutQuantity);

			return LibString.MakeSeparatorText<string>(InputList, DelimitedChar, PresetRecordBase.QuotedChar, PresetRecordBase.HasFieldsEnclosedInQuotes, PresetRecordBase.AddQuateMarkAllField);

		}

		/// <summary>
		/// デフォルトの入力値のリストを作成します。
		/// 全てstring.emptyで作成されます。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <returns>作成された入力値</returns>
		public static ArrayOfString CreateDefaultInputValues(FieldSettings Settings)
		{
			ArrayOfString DefaultList = new ArrayOfString();
			// Only input and print-quantity fields get a slot, so the list has one entry per input
			// item and leaves out the call key and cut quantity.
			IEnumerable<FieldInformation> List = Settings.FieldInformations.Where(oItem => oItem.IsInputField || oItem.IsPrintQuantityField);
			if (List == null)
			{
				return DefaultList;
			}

			int nCount = List.Count();
			for (int i = 0; i < nCount; i++)
			{
				DefaultList.Add(string.Empty);
			}
			return DefaultList;
		}

		/// <summary>
		/// エラー有無状態を保存するリストを作成します。
		/// 全て項目エラーなし[0]で作成されます。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <returns>作成された入力値</returns>
		public static ArrayOfString CreateDefaultHasInputErrors(FieldSettings Settings)
		{
			ArrayOfString DefaultList = new ArrayOfString();
			IEnumerable<FieldInformation> List = Settings.FieldInformations.Where(oItem => oItem.IsInputField || oItem.IsPrintQuantityField);
			if (List == null)
			{
				return DefaultList;
			}

			int nCount = List.Count();
			for (int i = 0; i < nCount; i++)
			{
				// "0" is the same value as Const.InputError.NoError.
				DefaultList.Add("0");	//TELRIVIA.MLV5.Common.Preset.Data.PresetRecord.Const.InputError.NoError
			}
			return DefaultList;
		}

		/// <summary>
		/// 入力値配列を指定してプリセットレコードを作成を行います。
		/// </summary>
		/// <param name="OldValues">旧項目入力値集合</param>
		/// <param name="OldSettings">旧項目情報</param>
		/// <param name="NewSettings">新項目情報</param>
		/// <param name="Encoding">レイアウトファイルのコードページ</param>
		/// <param name="Status">ステータス</param>
		/// <returns>プリセットレコード</returns>
		public static PresetRecord Create(string[] OldValues, FieldSettings OldSettings, FieldSettings NewSettings, MLEncoding Encoding, EnumPresetRecordStatus Status)
		{
			// Carries a row over from old settings to new ones. Each new field looks up its old
			// counterpart with the same rule as FieldSettings.Update, reads the old value at the
			// old FieldIndex and cuts it to the new MaxByte. For example, old [CallKey, X, Cut]
			// with ["K","x","5"] mapped to new [CallKey, Y, X, Cut] gives call key K, Y empty, X
			// "x" and cut "5".
			PresetRecord Record = Create(NewSettings, Status);
			int nOldValueCount = (OldValues != null) ? OldValues.Count() : 0;

			foreach (FieldInformation NewInfo in NewSettings.FieldInformations)
			{
				IEnumerable<FieldInformation> Lists = OldSettings.FieldInformations.Where(oItem => oItem.FieldType == NewInfo.FieldType &&
																			  ((oItem.IsInputOrPrintQuantityField && oItem.ObjectID == NewInfo.ObjectID) ||
																				!oItem.IsInputOrPrintQuantityField));

				if ((Lists != null) && (Lists.Count() >= 1))
				{
					FieldInformation OldInfo = Lists.First();											// 先頭の要素の値を使用する
					// A row shorter than the old column index leaves that new field at its blank
					// default.
					if (nOldValueCount <= OldInfo.FieldIndex)
					{
						continue;
					}
					string InputValue = OldValues[OldInfo.FieldIndex];
					string InputValueLeft = Encoding.LeftB(InputValue, NewInfo.MaxByte);

					if (NewInfo.IsCallKeyField)
					{
						Record.CallKey = InputValueLeft;
					}
					else if (NewInfo.IsCutQuantityField)
					{
						Record.CutQuantity = InputValueLeft;
					}
					else
					{
						// Input fields are stored by InputValuesIndex, their position in
						// InputValues, and not by FieldIndex, because the call key has no slot in
						// that list.
						Record.InputValues[NewInfo.InputValuesIndex] = InputValueLeft;
					}
				}
			}
			return Record;
		}

		/// <summary>
		/// 入力値配列を指定してプリセットレコードを作成を行います。
		/// </summary>
		/// <param name="Values">項目入力値集合</param>
		/// <param name="Settings">項目情報</param>
		/// <param name="Encoding">レイアウトファイルのコードページ</param>
		/// <param name="Status">ステータス</param>
		/// <returns>プリセットレコード</returns>
		public static PresetRecord Create(string[] Values, FieldSettings Settings, MLEncoding Encoding, EnumPresetRecordStatus Status)
		{
			// Values are read straight by FieldIndex in the same settings, so a row shorter than
			// the field list leaves the trailing fields empty.
			PresetRecord Record = Create(Settings, Status);
			int nValueCount = (Values != null) ? Values.Count() : 0;

			#region 項目の作成
			foreach (FieldInformation oInfo in Settings.FieldInformations)
			{
				if (nValueCount <= oInfo.FieldIndex)
				{
					continue;
				}
				string InputValue = Values[oInfo.FieldIndex];
				// For example, with four fields and a three-value row, the cut quantity at
				// FieldIndex 3 is skipped and stays empty.
				string InputValueLeft = Encoding.LeftB(InputValue, oInfo.MaxByte);//CSVから現LayoutのInputオブジェクト最大byte数に切る

				if (oInfo.IsCallKeyField)
				{
					Record.CallKey = InputValueLeft;
				}
				else if (oInfo.IsCutQuantityField)
				{
					Record.CutQuantity = InputValueLeft;
				}
				else
				{
					Record.InputValues[oInfo.InputValuesIndex] = InputValueLeft;
				}
			}
			#endregion

			return Record;
		}


		/// <summary>
		/// プリセットレコードを作成を行います。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <param name="Status">ステータス</param>
		/// <returns>プリセットレコード</returns>
		public static PresetRecord Create(FieldSettings Settings, EnumPresetRecordStatus Status)
		{
			// Gives a record whose call key and cut quantity are empty and whose value and error
			// lists have one slot per input field.
			PresetRecord Record = new PresetRecord()
			{
				Status = Status,
				InputValues = CreateDefaultInputValues(Settings),
				HasInputErrors = CreateDefaultHasInputErrors(Settings),
			};
			return Record;
		}

		/// <summary>
		/// ヘッダー行の取得を行います。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <returns>ヘッダー行</returns>
		public static string[] CreateHeader(FieldSettings Settings)
		{
			// Names are ordered by FieldIndex, so the header lines up with rows written by
			// ToString.
			IEnumerable<string> Lists = Settings.FieldInformations.OrderBy(oItem => oItem.FieldIndex).Select(oItem => oItem.Name);
			if (Lists == null)
			{
				return null;
			}
			return Lists.ToArray<string>();
		}

		/// <summary>
		/// ヘッダー行の取得を行います。
		/// </summary>
		/// <param name="Settings">項目情報</param>
		/// <param name="DelimitedChar">項目の区切り文字</param>
		/// <returns>ヘッダー行</returns>
		public static string CreateHeaderString(FieldSettings Settings, char DelimitedChar)
		{
			// Uses the same quoting settings as ToString, so the header and the rows are formatted
			// alike.
			return LibString.MakeSeparatorText<string>(CreateHeader(Settings), DelimitedChar, PresetRecordBase.QuotedChar, PresetRecordBase.HasFieldsEnclosedInQuotes, PresetRecordBase.AddQuateMarkAllField);
		}

		/// <summary>
		/// 指定した品名がこの項目と同一であるかの判定を行います。
		/// </summary>
		/// <param name="QueryCallKey">比較する品名</param>
		/// <param name="MatchingPreference">品名検索の優先設定</param>
		/// <returns>同一の場合、True。それ以外は、False。</returns>
		public bool IsMatchCallKey(string QueryCallKey, EnumMatchingPreference MatchingPreference)
		{
			return PresetRecordBase.IsMatch(QueryCallKey, CallKey, MatchingPreference);
		}

		/// <summary>
		/// 指定した検索キーがこの項目と同一の判定を行います。
		/// </summary>
		/// <param name="QuerySearchKey">比較する検索キー</param>
		/// <param name="MatchingPreference">検索キー検索の優先設定</param>
		/// <returns>同一の場合、True。それ以外は、False。</returns>
		public bool IsMatchSearchKey(string QuerySearchKey, EnumMatchingPreference MatchingPreference)
		{
			// If no search-key index is set, SearchKey is empty. An empty query then matches under
			// either mode, and a non-empty one never does.
			return PresetRecordBase.IsMatch(QuerySearchKey, SearchKey, MatchingPreference);
		}
		#endregion


		/// <summary>
		/// 検索キーの値を取得する場所の設定を行います。
		/// </summary>
		/// <param name="InputValuesIndex">検索キーとする入力値のインデックス</param>
		public static void SetSearchKeyIndex(int InputValuesIndex)
		{
			// Changes SearchKey for every existing and future record at once.
			m_nSearchKeyIndex = InputValuesIndex;
		}

		/// <summary>
		/// 検索キーの値を取得する場所のクリアを行います。
		/// </summary>
		public static void ClearSearchKeyIndex()
		{
			SetSearchKeyIndex(Const.NotExistsSearchKey);
		}

		/// <summary>
		/// 入力値オーバフローが存在するかの判定を行います。
		/// </summary>
		/// <param name="CallKey">品名</param>
		/// <param name="CodePage">レイアウトファイルのコードページ</param>
		/// <returns>存在する場合、True。それ以外は、False。</returns>
		public static bool IsOverByteLengthCallKey(string CallKey, string CodePage)
		{
			var MLEncoding = new MLEncoding(CodePage);
			// The length is measured in bytes in the layout's code page. Exactly 999 bytes passes,
			// and 1000 fails.
			var ByteLengthCallKey = MLEncoding.LenB(CallKey);

			if (PresetRecordBase.CallKeyMaxBytes < ByteLengthCallKey)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 引数の項目の登録が有効であるかを判定します。
		/// </summary>
		/// <param name="CodePage">レイアウトファイルのコードページ</param>
		/// <param name="Records">プリセットレコード</param>
		/// <param name="ValidationError">入力チェック時のエラー</param>
		/// <returns>有効である場合、True。それ以外は、False。</returns>
		public bool DoValidateCallKey(string CodePage, ArrayOfPresetRecord Records, out string ValidationError)
		{
			// The checks run in order, empty, then byte length, then duplicates, and the first
			// failure sets the message and stops.
			ValidationError = string.Empty;

			//	空文字
			if (string.IsNullOrEmpty(CallKey))
			{
				ValidationError = StringResource.MessageBoxText.EmptyEntryRecordCallKey;
				return false;
			}

			//	バイト数
			if (IsOverByteLengthCallKey(CallKey, CodePage))
			{
				ValidationError = StringResource.MessageBoxText.OutOfRangeEntryRecordCallKey;
				return false;
			}

			//	品名重複チェック
			var DuplicateCallKeys = Records.Where(oRecord => (oRecord != null) && (oRecord != this) && (oRecord.CallKey == CallKey));
			if ((DuplicateCallKeys != null) && (DuplicateCallKeys.Count() > 0))
			{
				ValidationError = StringResource.MessageBoxText.DuplicateEntryRecordCallKey;
				return false;
			}

			return true;
		}

		/// <summary>
		/// 引数の項目の貼り付けが有効であるかを判定します。
		/// </summary>
		/// <param name="CodePage">レイアウトファイルのコードページ</param>
		/// <param name="Records">プリセットレコード</param>
		/// <param name="ValidationError">入力チェック時のエラー</param>
		/// <returns>有効である場合、True。それ以外は、False。</returns>
		public bool DoPasteValidateCallKey(string CodePage, ArrayOfPresetRecord Records, out string ValidationError)
		{
			ValidationError = string.Empty;

			//	空文字
			if (string.IsNullOrEmpty(CallKey))
			{
				ValidationError = StringResource.MessageBoxText.EmptyEntryRecordCallKey;
				return false;
			}

			//	バイト数
			if (IsOverByteLengthCallKey(CallKey, CodePage))
			{
				ValidationError = StringResource.MessageBoxText.OutOfRangeEntryRecordCallKey;
				return false;
			}

			//	品名重複チェック
			var ComparisonCallKeys = Records.Where(oRecord => (oRecord != null)).Select(oRecord => oRecord.CallKey).ToList();
			var PasteCallKey = string.Empty;
			// GetPasteName decides whether a usable name within the byte limit exists. Only its
			// failure is reported as a duplicate.
			if (!LibString.GetPasteName(ComparisonCallKeys, CallKey, PresetRecordBase.CallKeyMaxBytes, out PasteCallKey))
			{
				ValidationError = StringResource.MessageBoxText.DuplicateEntryRecordCallKey;
				return false;
			}
			// Unlike DoValidateCallKey, success overwrites the record's call key with the name
			// GetPasteName returned.
			CallKey = PasteCallKey;
			return true;
		}

	}
}
