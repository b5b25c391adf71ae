/*
 * Print job division: Disable 0 as the default, by Row 1, or CopyCount 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumDividePrintJob
	{
		[DisplayString(ResourceKey = "EnumDividePrintJob.Disable")]
		Disable,
		[DisplayString(ResourceKey = "EnumDividePrintJob.Row")]
		Row,
		[DisplayString(ResourceKey = "EnumDividePrintJob.CopyCount")]
		CopyCount
	}
}
