/*
 * Load outcome: OK is 0 and the default, then Warning, TargetClosed and Error.
 */
namespace TELRIVIA.MLV5.Common.File
{
	public enum EnumLoadResult
	{
		OK,
		Warning,
		TargetClosed,
		Error
	}
}
