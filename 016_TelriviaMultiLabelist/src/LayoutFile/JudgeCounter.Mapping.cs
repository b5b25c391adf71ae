/*
 * Wraps a native judge-counter record through the base object wrapper and keeps no state of its
 * own.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class JudgeCounter :
		ObjectWrapper
	{
		internal unsafe JudgeCounter(CJudgeCounter* pJudgeCounter)
			: base((CObject*) pJudgeCounter)
		{
		}
	}
}
