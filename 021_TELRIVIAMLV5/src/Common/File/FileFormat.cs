namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイル保存のフォーマット
	/// </summary>
	public enum FileFormat
	{
		/// <summary>
		/// XML is 0 and Binary is 1.
		/// </summary>
		XML,
		Binary
	}
}
