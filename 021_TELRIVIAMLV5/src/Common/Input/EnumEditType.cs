/*
 * Edit kinds valued Price 0, CheckDigit 1, Date 2, Expression 3, PriceRound 4; PriceRound is last,
 * not next to Price.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumEditType
	{
		[DisplayString(ResourceKey = "EnumEditType.Price")]
		Price,
		[DisplayString(ResourceKey = "EnumEditType.CheckDigit")]
		CheckDigit,
		[DisplayString(ResourceKey = "EnumEditType.Date")]
		Date,
		[DisplayString(ResourceKey = "EnumEditType.Expression")]
		Expression,
		[DisplayString(ResourceKey = "EnumEditType.PriceRound")]
		PriceRound
	}
}
