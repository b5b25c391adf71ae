namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// 開く時のモード
	/// </summary>
	public enum EnumOpenMode
	{
		/// <summary>
		/// Edit is 0 and Refer is 1.
		/// </summary>
		Edit,
		Refer
	}
}
