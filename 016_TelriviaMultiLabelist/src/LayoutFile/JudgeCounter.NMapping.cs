/*
 * Reads strings out of a native judge-counter record: a fixed set of three judge strings and one
 * counter value. Both getters throw NullReferenceException when the base pointer is null.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	
	public partial class JudgeCounter :
		ObjectWrapper
	{
		public unsafe String[] JudgeData
		{
			get
			{
				CJudgeCounter* pNative = (CJudgeCounter*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String[] retRefNative = new String[3];
				Int32 index;
				byte* pElement;
				// String slots are 4 bytes apart from offset 4. The three entries sit at offsets
				// 4, 8 and 12, just before the counter value at offset 16.
				for (index = 0, pElement = (byte*)pNative + 4; index < 3; ++index, pElement += 4)
				{
					retRefNative[index] = Convert.ToString(AtlStringHelper.GetString((CAtlString*)pElement));
				}
				// Keeps the wrapper reachable until all three strings have been converted.
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		public unsafe String CounterValue
		{
			get
			{
				CJudgeCounter* pNative = (CJudgeCounter*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 16)));
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		internal unsafe CJudgeCounter* Pointer
		{
			get
			{
				return (CJudgeCounter*) base.Pointer;
			}
		}
	}
}
