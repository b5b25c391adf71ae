namespace TELRIVIA.MLV5.Common.Graphic
{
	/// <summary>
	/// グラフィック一覧のソートキー列挙型
	/// </summary>
	public enum EnumGraphicListSortKey
	{
		/// <summary>
		/// Number is 0 and Name is 1.
		/// </summary>
		Number,
		Name
	}
}
