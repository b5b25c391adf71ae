namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイルの取得先
	/// </summary>
	public enum EnumFileRetrievedLocation
	{
		/// <summary>
		/// Local is 0 and is therefore the default.
		/// </summary>
		Local,
		Server
	}
}
