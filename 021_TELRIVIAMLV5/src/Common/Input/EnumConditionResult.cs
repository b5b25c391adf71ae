namespace TELRIVIA.MLV5.Common.Input
{
	/// <summary>
	/// 抽出条件との一致状態
	/// </summary>
	public enum EnumConditionResult
	{
		/// <summary>条件が設定されていない</summary>
		None,
		/// <summary>条件一致している</summary>
		Match,
		/// <summary>条件一致していない</summary>
		UnMatch
	}
}
