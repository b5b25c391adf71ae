namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイルカウンタソートキー
	/// </summary>
	public enum EnumFileCounterSortKey
	{
		/// <summary>
		/// Type is 0 and Count is 1.
		/// </summary>
		Type,
		Count
	}
}
