/*
 * Split choice between Auto, the default 0, and Size.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumSplitType
	{
		Auto,
		Size
	}
}
