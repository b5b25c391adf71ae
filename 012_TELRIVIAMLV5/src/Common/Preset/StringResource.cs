using System.Windows;

namespace TELRIVIA.MLV5.Common.Preset
{
	/// <summary>
	/// 文字列リソースクラス
	/// </summary>
	public class StringResource
	{
		/// <summary>
		/// 定数クラス
		/// </summary>
		private class Const
		{
			/// <summary>
			/// 項目ソース関連
			/// </summary>
			internal class ItemsSource
			{
				/// <summary>
				/// ResourceDictionaryのパス
				/// </summary>
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/Preset/StringResource.xaml";
			}
		}
		/// <summary>
		/// リソースオブジェクト
		/// </summary>
		private static FrameworkElement m_oResource;

		/// <summary>
		/// 文字列リソースのデータをロードする
		/// </summary>
		public static void Load()
		{
			// Only the first call builds the holder; later calls do nothing, so calling Load more
			// than once is harmless, but after a failed load the next call tries again because the
			// field was reset to null.
			if (m_oResource == null)
			{
				// A plain FrameworkElement serves only as a holder for the dictionary, so
				// FindResource can be used without any window or application resource tree.
				m_oResource = new FrameworkElement();
				// The holder is assigned before the dictionary is loaded, so a failure part way
				// through must undo it in the catch block below.
				try
				{
					ResourceDictionary oResourceDict = new ResourceDictionary();
					// Setting Source is what actually reads the pack URI; a missing assembly or a
					// malformed or absent XAML file throws here.
					oResourceDict.Source = new System.Uri(Const.ItemsSource.Path, System.UriKind.Absolute);
					m_oResource.Resources = oResourceDict;
				}
				catch
				{
					// Any load failure leaves the field null, so the next Load call can retry,
					// while GetString calls before a successful load would dereference null.
					m_oResource = null;
				}
			}
		}

		/// <summary>
		/// キーから文字列を取得する
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <returns>文字列</returns>
		private static string GetString(string sKey)
		{
			// FindResource throws when the key is absent rather than returning null, so a key
			// missing from the XAML surfaces as an exception to the caller. A resource that is not
			// a string becomes null through the "as" cast before escape conversion.
			return LibString.ConvertEscapeSequence(m_oResource.FindResource(sKey) as string);
		}

		/// <summary>
		/// キーから可変長引数を含む文字列を取得する
		/// </summary>
		/// <param name="sKey">キー</param>
		/// <param name="oArgs">可変長引数</param>
		/// <returns></returns>
		private static string GetString(string sKey, params object[] oArgs)
		{
			// The plain lookup runs first so its escape conversion is already applied to the
			// format pattern before arguments are inserted.
			string sText = GetString(sKey);

			// An empty or null pattern returns null instead of formatting, so callers get the same
			// null for "no text" as for a bad pattern.
			if (string.IsNullOrEmpty(sText))
			{
				return null;
			}

			// string.Format throws FormatException when the pattern refers to an index beyond the
			// supplied arguments or has unbalanced braces; that case returns null instead of
			// propagating. For example "{0} {1}" with one argument yields null.
			try
			{
				return string.Format(sText, oArgs);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// メッセージボックスの文字列
		/// </summary>
		public static class MessageBoxText
		{
			/// <summary>
			/// さくいん配置データファイルの一括設定確認メッセージ
			/// </summary>
			public static string BatchEntryLayoutPrompt
			{
				// Each property looks the text up again on every read, so nothing is cached here;
				// the key must match an x:Key in the dictionary exactly.
				get { return GetString("MessageBoxText.BatchEntryLayoutPrompt"); }
			}
			/// <summary>
			/// ソートデータファイルの一括設定確認メッセージ
			/// </summary>
			public static string BatchEntrySortPrompt
			{
				get { return GetString("MessageBoxText.BatchEntrySortPrompt"); }
			}
			/// <summary>
			/// プリセットデータが0件
			/// </summary>
			public static string AllPresetDataCountIsZero
			{
				get { return GetString("MessageBoxText.AllPresetDataCountIsZero"); }
			}
			/// <summary>
			/// プリセットデータが保存されていない可能性があります。\n削除してもよろしいですか？
			/// </summary>
			public static string DeletePresetDataFilePrompt
			{
				get { return GetString("MessageBoxText.DeletePresetDataFilePrompt"); }
			}
			/// <summary>
			/// プリセットデータが編集されています。\n保存してもよろしいですか？
			/// </summary>
			public static string SaveEditingPresetDataPrompt
			{
				get { return GetString("MessageBoxText.SaveEditingPresetDataPrompt"); }
			}
			/// <summary>
			/// コールキーを採番するための設定を行わずさくいん配置データを保存しようとしています。
			/// </summary>
			public static string CommitNewEntryRecordPrompt
			{
				get { return GetString("MessageBoxText.CommitNewEntryRecordPrompt"); }
			}
			/// <summary>
			/// 他のメディアで作成されたさくいん配置データを保存しようとしています。
			/// </summary>
			public static string CommitExistedEntryRecordPrompt
			{
				get { return GetString("MessageBoxText.CommitExistedEntryRecordPrompt"); }
			}
			/// <summary>
			/// さくいん配置データに重複したコールキーを登録しようとしています。
			/// </summary>
			public static string DuplicateEntryRecordCallKey
			{
				get { return GetString("MessageBoxText.DuplicateEntryRecordCallKey"); }
			}
			/// <summary>
			/// さくいん配置データに空のコールキーを登録しようとしています。
			/// </summary>
			public static string EmptyEntryRecordCallKey
			{
				get { return GetString("MessageBoxText.EmptyEntryRecordCallKey"); }
			}
			/// <summary>
			/// さくいん配置データの登録可能範囲外のコールキーを含んでいます。
			/// </summary>
			public static string OutOfRangeEntryRecordCallKey
			{
				get { return GetString("MessageBoxText.OutOfRangeEntryRecordCallKey"); }
			}
			/// <summary>
			/// 行きサインの発行を行っていないデータがあります。
			/// </summary>
			public static string CommitNewReservationRecordPrompt
			{
				get { return GetString("MessageBoxText.CommitNewReservationRecordPrompt"); }
			}
			/// <summary>
			/// 行きサインの発行を行っていない他のメディアで作成された行きサインデータを保存しようとしています。
			/// </summary>
			public static string CommitExistedReservationRecordPrompt
			{
				get { return GetString("MessageBoxText.CommitExistedReservationRecordPrompt"); }
			}
			/// <summary>
			/// 発行された行きサインデータが存在しないにも関わらず編集が行われた可能性があります。
			/// </summary>
			public static string NotCalledReservationRecord
			{
				get { return GetString("MessageBoxText.NotCalledReservationRecord"); }
			}
			/// <summary>
			/// 発行が行われた行きサインデータを編集して保存しようとしています。
			/// </summary>
			public static string ModifiedKeysReservationRecord
			{
				get { return GetString("MessageBoxText.ModifiedKeysReservationRecord"); }
			}
			/// <summary>
			/// 編集中のページを削除してもよろしいですか？
			/// </summary>
			public static string DeletePresetDataPagePrompt
			{
				get { return GetString("MessageBoxText.DeletePresetDataPagePrompt"); }
			}
			/// <summary>
			/// 選択した要素を削除してもよろしいですか？
			/// </summary>
			public static string DeletePresetDataRowPrompt
			{
				get { return GetString("MessageBoxText.DeletePresetDataRowPrompt"); }
			}
			/// <summary>
			/// 選択した要素を切り取ってもよろしいですか？
			/// </summary>
			public static string CutPresetDataRowPrompt
			{
				get { return GetString("MessageBoxText.CutPresetDataRowPrompt"); }
			}
			/// <summary>
			/// プリセットデータの登録範囲外のコールキーを含んでいます。
			/// </summary>
			public static string PasteInvalidCallKeyPresetData
			{
				get { return GetString("MessageBoxText.PasteInvalidCallKeyPresetData"); }
			}
			/// <summary>
			/// 数量が空白のデータは1枚ずつ印刷します。
			/// </summary>
			public static string PrintEmptyQuantityAsSingle
			{
				get { return GetString("MessageBoxText.PrintEmptyQuantityAsSingle"); }
			}
			/// <summary>
			/// 印刷できないデータが含まれているため印刷を中止します。
			/// </summary>
			public static string PrintEmptyQuantityFaild
			{
				get { return GetString("MessageBoxText.PrintEmptyQuantityFaild"); }
			}
			/// <summary>
			/// 印刷後に行きサインデータを削除してもよろしいですか？
			/// </summary>
			public static string DeleteReservationsAfterPrintPrompt
			{
				get { return GetString("MessageBoxText.DeleteReservationsAfterPrintPrompt"); }
			}
			/// <summary>
			/// 読み込んだプリセット設定で全体設定を上書きしてもよろしいですか？
			/// </summary>
			public static string ConfirmSavingPresetSettingsPrompt
			{
				get { return GetString("MessageBoxText.ConfirmSavingPresetSettingsPrompt"); }
			}
			/// <summary>
			/// [プリセット設定の読み込みに失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetLoadPresetSettingsFailed(string ErrorMessage)
			{
				// The one argument fills {0}; a pattern that also uses {1} would make the result
				// null.
				return GetString("MessageBoxText.LoadPresetSettingsFailed", ErrorMessage);
			}
			/// <summary>
			/// [プリセット設定の保存に失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetSavePresetSettingsFailed(string ErrorMessage)
			{
				return GetString("MessageBoxText.SavePresetSettingsFailed", ErrorMessage);
			}
			/// <summary>
			/// [mlファイルの読み込みに失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetOpenMLFileFailed(string FilePath, string ErrorMessage)
			{
				// File path fills {0} and error message {1}, in that order.
				return GetString("MessageBoxText.OpenMLFileFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [さくいん配置データファイルの読み込みに失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetOpenLayoutFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.OpenLayoutFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [ソートデータファイルの読み込みに失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetOpenSortFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.OpenSortFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [mlファイルの読み込みに失敗しました。\nファイル名 エラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetLoadMLFileFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.LoadMLFileFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [さくいん配置データファイルの読み込みに失敗しました。\nファイル名 エラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetLoadLayoutFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.LoadLayoutFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [ソートデータファイルの読み込みに失敗しました。\nファイル名 エラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetLoadSortFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.LoadSortFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [位置xxxx件以上は一括設定できません。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetCannotEntryOutOfRangeLayout(int Count)
			{
				// The count is boxed and formatted with the current culture's rules for any
				// numeric format in the pattern.
				return GetString("MessageBoxText.CannotEntryOutOfRangeLayout", Count);
			}
			/// <summary>
			/// [位置xxxx件以上は一括設定できません。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetCannotEntryOutOfRangeSort(int Count)
			{
				return GetString("MessageBoxText.CannotEntryOutOfRangeSort", Count);
			}
			/// <summary>
			/// [xxx件のさくいん配置データを一括設定しました。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetBatchEntryLayoutCompleted(int Count)
			{
				return GetString("MessageBoxText.BatchEntryLayoutCompleted", Count);
			}
			/// <summary>
			/// [xxx件のソートデータを一括設定しました。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetBatchEntrySortCompleted(int Count)
			{
				return GetString("MessageBoxText.BatchEntrySortCompleted", Count);
			}
			/// <summary>
			/// [プリセットデータファイルの読み込みに失敗しました。\nファイル名 エラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetOpenPresetDataFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.OpenPresetDataFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [プリセットデータの読み込みに失敗しました。\nファイル名 エラーメッセージ]
			/// </summary>
			/// <param name="FilePath">ファイル名</param>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetLoadPresetDataFailed(string FilePath, string ErrorMessage)
			{
				return GetString("MessageBoxText.LoadPresetDataFailed", FilePath, ErrorMessage);
			}
			/// <summary>
			/// [保存に失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetSavePresetDataFailed(string ErrorMessage)
			{
				return GetString("MessageBoxText.SavePresetDataFailed", ErrorMessage);
			}
			/// <summary>
			/// [削除に失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetDeletePresetDataFailed(string ErrorMessage)
			{
				return GetString("MessageBoxText.DeletePresetDataFailed", ErrorMessage);
			}
			/// <summary>
			/// [さくいん配置データ件数xxxx件以上は保存できません。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetOutOfRangeEntryRecordCount(int Count)
			{
				return GetString("MessageBoxText.OutOfRangeEntryRecordCount", Count);
			}
			/// <summary>
			/// [行きサインデータ件数xxxx件以上は保存できません。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetOutOfRangeReservationDataCount(int Count)
			{
				return GetString("MessageBoxText.OutOfRangeReservationDataCount", Count);
			}
			/// <summary>
			/// [クリップボードへの保存に失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetSetPresetDataToClipboardError(string ErrorMessage)
			{
				return GetString("MessageBoxText.SetPresetDataToClipboardError", ErrorMessage);
			}
			/// <summary>
			/// [クリップボードからの受付に失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetGetPresetDataFromClipboardError(string ErrorMessage)
			{
				return GetString("MessageBoxText.GetPresetDataFromClipboardError", ErrorMessage);
			}
			/// <summary>
			/// [インポートに失敗しました。\nエラーメッセージ]
			/// </summary>
			/// <param name="ErrorMessage">エラーメッセージ</param>
			/// <returns></returns>
			public static string GetImportPresetDataFailed(string ErrorMessage)
			{
				return GetString("MessageBoxText.ImportPresetDataFailed", ErrorMessage);
			}
			/// <summary>
			/// [プリセットデータの登録範囲外のコールキーを含んでいます。件数]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetImportPresetDataInvalidCallKey(int Count)
			{
				return GetString("MessageBoxText.ImportPresetDataInvalidCallKey", Count);
			}
			/// <summary>
			/// [xxx件のプリセットデータのインポートが完了しました。]
			/// </summary>
			/// <param name="Count">件数</param>
			/// <returns></returns>
			public static string GetImportPresetdataCompleted(int Count)
			{
				return GetString("MessageBoxText.ImportPresetdataCompleted", Count);
			}
			/// <summary>
			/// 入力チェック進捗メッセージタイトルを取得します。
			/// </summary>
			/// <returns></returns>
			public static string GetInputCheckProgressMessageTitle()
			{
				// This key lies outside the MessageBoxText prefix used by the other members, so it
				// must be defined under that exact name in the dictionary.
				return GetString("InputCheckProgressMessage.Title");
			}
			/// <summary>
			/// 入力チェック進捗メッセージ内容を取得します。
			/// </summary>
			/// <param name="nCount"></param>
			/// <returns></returns>
			public static string GetInputCheckProgressMessageContent(long nCount)
			{
				// The long count fills {0}, so values beyond the int range still format correctly.
				return GetString("InputCheckProgressMessage.Content", nCount);
			}

		}
	}
}
