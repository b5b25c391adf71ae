/*
 * Owns the list of JudgeCounter wrappers for a native judge-counter array and disposes them during
 * managed cleanup.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using System.Collections.Generic;
	
	public partial class JudgeCounterArray :
		ObjectWrapper
	{
		/// <summary>
		/// Filled by Items on first read; the dispose path handles null entries.
		/// </summary>
		private List<JudgeCounter> _items;
		
		internal unsafe JudgeCounterArray(CJudgeCounterArray* pJudgeCounterArray)
			: base((CObject*) pJudgeCounterArray)
		{
			this._items = null;
		}
		
		private void DisposeManagedResource()
		{
			List<JudgeCounter> items = _items;
			if (items != null)
			{
				// Each non-null counter is disposed first. The field is then cleared, so a
				// repeated dispose call finds nothing to release.
				foreach (JudgeCounter number in items)
				{
					if (number != null)
					{
						number.Dispose();
					}
				}
				IDisposable disposable = items as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
				_items = null;
			}
		}
		
		private void DisposeNativeResource()
		{
		}
	}
}
