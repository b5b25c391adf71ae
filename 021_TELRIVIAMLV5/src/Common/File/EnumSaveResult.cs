namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイルの保存結果
	/// </summary>
	public enum EnumSaveResult
	{
		/// <summary>保存成功</summary>
		OK,
		/// <summary>保存先を開くのでエラー</summary>
		OpenError,
		/// <summary>保存でエラー</summary>
		SaveError,
		/// <summary>コピーでのエラー</summary>
		CopyError,
		/// <summary>保存成功（OK と同じ値）</summary>
		Success = OK
	}
}
