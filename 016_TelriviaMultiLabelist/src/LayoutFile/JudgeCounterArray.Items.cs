namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using System.Collections.Generic;

	public partial class JudgeCounterArray :
		ObjectWrapper
	{
		/// <summary>
		/// The counters, in the order of the native array; built on first read.
		/// </summary>
		public unsafe IList<JudgeCounter> Items
		{
			get
			{
				CJudgeCounterArray* pNative = (CJudgeCounterArray*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return _items ?? (_items = WrapElements(&pNative->Counters, o => new JudgeCounter((CJudgeCounter*)o)));
			}
		}
	}
}
