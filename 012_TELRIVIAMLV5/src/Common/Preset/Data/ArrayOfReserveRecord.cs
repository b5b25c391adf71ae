/*
 * Holds the reservation records and offers cloning plus cancellable scans by call key, by search
 * key, or for all entries with a call key. Each scan walks the items by index and checks the token
 * before each one. On cancellation it returns false, and the out collection keeps the matches
 * found so far. QueryCallKey and QuerySearchKey both go through the private Query, where a flag
 * chooses the predicate.
 */
using System.Threading;

namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// 予約情報の配列オブジェクトクラス
	/// </summary>
	public class ArrayOfReserveRecord : MLDataCollectionBase<ReserveRecord> 
	{
		#region メソッド

		/// <summary>
		/// 複製オブジェクトを返します
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ArrayOfReserveRecord oCloneItem = new ArrayOfReserveRecord();
			foreach(ReserveRecord oInfo in this)
			{
				// Items are cloned one by one, so the copy does not share ReserveRecord objects
				// with this collection.
				oCloneItem.Add(oInfo.Clone() as ReserveRecord);
			}
			return oCloneItem;
		}
		
		/// <summary>
		/// CallKeyのみによる照合
		/// </summary>
		/// <param name="oQueryItems">照合結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QueryCallKey(CancellationToken CancelToken, string QueryCallKey, EnumMatchingPreference MatchingPreference, out ArrayOfReserveRecord oQueryItems)
		{
			// true selects call-key matching, and the empty search-key argument is not used.
			return this.Query(CancelToken, true, MatchingPreference, QueryCallKey, string.Empty, out oQueryItems);
		}
		
		/// <summary>
		/// SearchKeyのみによる照合
		/// </summary>
		/// <param name="oQueryItems">照合結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QuerySearchKey(CancellationToken CancelToken, string QuerySearchKey, EnumMatchingPreference MatchingPreference, out ArrayOfReserveRecord oQueryItems)
		{
			return this.Query(CancelToken, false, MatchingPreference, string.Empty, QuerySearchKey, out oQueryItems);
		}
		
		/// <summary>
		/// 全項目の検索
		/// </summary>
		/// <param name="oQueryItems">検索結果</param>
		/// <returns>True: 成功、False: キャンセル時</returns>
		public bool QueryAll(CancellationToken CancelToken, out ArrayOfReserveRecord oQueryItems)
		{
			// A new result collection is made on every call, so the out value is never null, even
			// when the scan is cancelled.
			oQueryItems = new ArrayOfReserveRecord();

			int nCount = this.Count;
			for (int nLoopCounter = 0; nLoopCounter < nCount; nLoopCounter++)
			{
				if (CancelToken.IsCancellationRequested)
				{
					return false;
				}

				ReserveRecord oItem = this[nLoopCounter];
				// Only entries with a null or empty CallKey are skipped; unlike
				// ArrayOfPresetRecord.QueryAll there is no Status check here.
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
			, out ArrayOfReserveRecord oQueryItems)
		{
			oQueryItems = new ArrayOfReserveRecord();

			int nCount = this.Count;
			for (int nLoopCounter = 0; nLoopCounter < nCount; nLoopCounter++)
			{
				// The check comes before each item, so cancellation stops the scan at the next
				// item and returns false with partial results.
				if (CancelToken.IsCancellationRequested)
				{
					return false;
				}

				ReserveRecord oItem = this[nLoopCounter];

				// The flag chooses between the record's IsMatchCallKey and IsMatchSearchKey; the
				// key string for the other branch is ignored.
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
		#endregion
	}
}
