/*
 * Holds the preset records, stored as a delimited text file with a fixed name inside a given
 * folder. Load skips the header row and turns each later row into a record with status Entry,
 * handing both the old and the new field settings to PresetRecord.Create. Save writes a header
 * built from the settings, then every record that is neither null nor marked Delete. The query
 * methods scan by index, check the cancellation token before each item and return false on
 * cancellation. In that case the out collection holds only the matches found so far.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// レコード情報の配列オブジェクトクラス
	/// </summary>
	public class ArrayOfPresetRecord : MLDataCollectionBase<PresetRecord> 
	{
		#region 定数

		/// <summary>
		/// One constant name serves Load, Save and the FileName property, so the file read is
		/// always the one written.
		/// </summary>
		private static class Const
		{
			public const string FileName = "RecordData.csv";
		}

		#endregion
		
		#region プロパティ

		/// <summary>
		/// ファイル名
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string FileName 
		{ 
			get{ return Const.FileName; } 
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 複製オブジェクトを返します
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ArrayOfPresetRecord oCloneItem = new ArrayOfPresetRecord();
			foreach(PresetRecord oInfo in this)
			{
				oCloneItem.Add(oInfo.Clone() as PresetRecord);
			}
			return oCloneItem;
		}
		
		/// <summary>
		/// CSVファイルから読み込む(可変長対応)
		/// </summary>
		/// <param name="UnzipFolderPath"></param>
		public static ArrayOfPresetRecord Load(string UnzipFolderPath, FieldSettings OldSettings, FieldSettings NewSettings, MLEncoding Encoding)
		{
			ArrayOfPresetRecord oItems = new ArrayOfPresetRecord();
			string FilePath = System.IO.Path.Combine(UnzipFolderPath, Const.FileName);
			// The reader takes its encoding, delimiter, quote and trim settings from
			// PresetRecordBase, the same source Save uses, so a file written by Save is read back
			// with matching rules.
			using (var oReader = new CustomStreamReader(FilePath, PresetRecordBase.FileEncoding))
			{
				oReader.DelimiteredCharacter = PresetRecordBase.DelimitedCharForFile;		// 区切り文字
				oReader.QuotedCharacter = PresetRecordBase.QuotedChar;						// 引用符文字
				oReader.HasFieldsEnclosedInQuotes = PresetRecordBase.HasFieldsEnclosedInQuotes;	// 引用符ルールを有効にする	
				oReader.TrimWhiteSpace = PresetRecordBase.IsTrimSpaceTab;					// 両端の空白文字とタブ文字を削除
				oReader.IsUseCrCodeNewLineOnReadFields = false;

				// An empty file yields an empty collection. Otherwise the first row is the header
				// that Save writes, and it is read and discarded.
				if (!oReader.EndOfData)
				{
					// 先頭行は処理しない
					oReader.ReadFields();

					while (!oReader.EndOfData)
					{
						string[] ValueStrings = oReader.ReadFields();
						// Every row becomes a record with status Entry. Both settings are passed
						// so Create can build the record against the new layout from data written
						// under the old one.
						oItems.Add(PresetRecord.Create(ValueStrings, OldSettings, NewSettings, Encoding, EnumPresetRecordStatus.Entry));
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// CSVファイルに保存する
		/// </summary>
		/// <param name="UnzipFolderPath"></param>
		public void Save(string UnzipFolderPath, FieldSettings Settings)
		{
			string FilePath = System.IO.Path.Combine(UnzipFolderPath, Const.FileName);
			// The false argument overwrites any existing file instead of appending to it.
			using (var oWriter = new System.IO.StreamWriter(FilePath, false, PresetRecordBase.FileEncoding))
			{
				oWriter.WriteLine(PresetRecord.CreateHeaderString(Settings, PresetRecordBase.DelimitedCharForFile));
				foreach(PresetRecord oItem in this)
				{
					// Null entries and records marked Delete are not written, so a deleted record
					// is gone after the next Save and Load.
					if (oItem == null) continue;
					if (oItem.Status == EnumPresetRecordStatus.Delete) continue;
					oWriter.WriteLine(oItem.ToString(PresetRecordBase.DelimitedCharForFile));
				}
			}
		}
		
		/// <summary>
		/// CallKeyのみによる照合
		/// </summary>
		/// <param name="oQueryItems">照合結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QueryCallKey(CancellationToken CancelToken, string QueryCallKey, EnumMatchingPreference MatchingPreference, out ArrayOfPresetRecord oQueryItems)
		{
			// true selects call-key matching in Query, and the empty search-key argument is not
			// used on that path.
			return this.Query(CancelToken, true, MatchingPreference, QueryCallKey, string.Empty, out oQueryItems);
		}
		
		/// <summary>
		/// SearchKeyのみによる照合
		/// </summary>
		/// <param name="oQueryItems">照合結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QuerySearchKey(CancellationToken CancelToken, string QuerySearchKey, EnumMatchingPreference MatchingPreference, out ArrayOfPresetRecord oQueryItems)
		{
			return this.Query(CancelToken, false, MatchingPreference, string.Empty, QuerySearchKey, out oQueryItems);

		}
		
		/// <summary>
		/// 全項目の検索
		/// </summary>
		/// <param name="oQueryItems">検索結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QueryAll(CancellationToken CancelToken, out ArrayOfPresetRecord oQueryItems)
		{
			oQueryItems = new ArrayOfPresetRecord();

			// The count is read once before the loop. On cancellation false is returned and
			// oQueryItems keeps the partial result.
			int nCount = this.Count;
			for (int nLoopCounter = 0; nLoopCounter < nCount; nLoopCounter++)
			{
				if (CancelToken.IsCancellationRequested)
				{
					return false;
				}

				PresetRecord oItem = this[nLoopCounter];
				// Deleted records and records without a call key are excluded. The Query helper,
				// by contrast, does not check Status.
				if (oItem.Status == EnumPresetRecordStatus.Delete) continue;
				if (string.IsNullOrEmpty(oItem.CallKey)) continue;
				oQueryItems.Add(oItem);
			}

			return true;
		}
		
		/// <summary>
		/// 照合の実行
		/// 共通化
		/// </summary>
		/// <param name="bIsQueryCallKey"></param>
		/// <param name="MatchingPreference"></param>
		/// <param name="QueryCallKey"></param>
		/// <param name="QuerySearchKey"></param>
		/// <param name="oQueryItems"></param>
		/// <returns></returns>
		private bool Query(
			CancellationToken CancelToken
			, bool bIsQueryCallKey
			, EnumMatchingPreference MatchingPreference
			, string QueryCallKey
			, string QuerySearchKey
			, out ArrayOfPresetRecord oQueryItems)
		{
			oQueryItems = new ArrayOfPresetRecord();

			int nCount = this.Count;
			for (int nLoopCounter = 0; nLoopCounter < nCount; nLoopCounter++)
			{
				if (CancelToken.IsCancellationRequested)
				{
					return false;
				}

				PresetRecord oItem = this[nLoopCounter];

				// The flag picks which of the record's own match methods is used, with the same
				// matching preference for both; the other key argument is ignored.
				if (bIsQueryCallKey)
				{
					if (oItem.IsMatchCallKey(QueryCallKey, MatchingPreference) == false)
						continue;
				}
				else
				{
					if (oItem.IsMatchSearchKey(QuerySearchKey, MatchingPreference) == false)
						continue;
				}
				oQueryItems.Add(oItem);
			}

			return true;
		}

		/// <summary>
		/// 同じ検索キーに一致するレコードデータの取得
		/// </summary>
		/// <param name="CallKey"></param>
		/// <returns></returns>
		public List<PresetRecord> GetEqualCallKeyRecords(string CallKey)
		{
			// Null entries are skipped, and CallKey is compared with string ==. Records of any
			// status, including Delete, are returned.
			var oQuery = this.Where(oRecord => 
			{
				if (oRecord == null) return false;
				if (oRecord.CallKey == CallKey) return true;
				return false;
			});

			if (oQuery == null) return null;
			// When nothing matches, the result is an empty list.
			return oQuery.ToList();
		}

		#endregion
	}
}
