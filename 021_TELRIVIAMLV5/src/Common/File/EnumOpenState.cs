namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイルの現在のオープン状態
	/// </summary>
	public enum EnumOpenState
	{
		/// <summary>ファイルがクローズされている</summary>
		Closed,
		/// <summary>新規作成中</summary>
		CreateNew,
		/// <summary>編集のためにオープン中</summary>
		OpenedEditOK,
		/// <summary>参照のためにオープン中</summary>
		OpenedReferOnly
	}
}
