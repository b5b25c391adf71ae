/*
 * Exposes the fixed header of a native judge-counter array as read-only properties: a key type,
 * three variable types and three variable-number strings. Each value is read from a fixed offset
 * after the base pointer is checked. Dispose releases the counter wrappers held by this object.
 * The base cleanup follows in a finally block so it is never skipped.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	
	public partial class JudgeCounterArray :
		ObjectWrapper
	{
		public unsafe TableKeyTypes KeyType
		{
			get
			{
				CJudgeCounterArray* pNative = (CJudgeCounterArray*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The key type is the first field, at offset 4.
				return (TableKeyTypes)(*(Int32*)((byte*)pNative + 4));
			}
		}
		public unsafe Enum[] VariableType
		{
			get
			{
				CJudgeCounterArray* pNative = (CJudgeCounterArray*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				Enum[] retRefNative = new Enum[3];
				Int32 index;
				Int32* pElement;
				// Three 32-bit values at offsets 8, 12 and 16 are cast to ReferenceLocationTypes
				// and boxed as Enum. Callers get that enum type at run time but must cast to use
				// it.
				for (index = 0, pElement = (Int32*)((byte*)pNative + 8); index < 3; ++index, ++pElement)
				{
					retRefNative[index] = (ReferenceLocationTypes)(*pElement);
				}
				return retRefNative;
			}
		}
		public unsafe String[] VariableNo
		{
			get
			{
				CJudgeCounterArray* pNative = (CJudgeCounterArray*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String[] retRefNative = new String[3];
				Int32 index;
				byte* pElement;
				// Three string slots 4 bytes apart, at offsets 20, 24 and 28, directly after the
				// variable types.
				for (index = 0, pElement = (byte*)pNative + 20; index < 3; ++index, pElement += 4)
				{
					retRefNative[index] = Convert.ToString(AtlStringHelper.GetString((CAtlString*)pElement));
				}
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		internal unsafe CJudgeCounterArray* Pointer
		{
			get
			{
				return (CJudgeCounterArray*) base.Pointer;
			}
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeManagedResource();
				}
				finally
				{
					// In finally, so the base cleanup runs even if disposing a counter throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					DisposeNativeResource();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
