/*
 * Holds a raw pointer to a native CObject for managed wrapper subclasses, exposed through Pointer
 * and BasePointer. Disposing, whether through the true or the false path, only sets the stored
 * pointer to null.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Telrivia
{ 
	namespace MultiLabelist
	{
		public abstract class ObjectWrapper : IDisposable
		{
			protected unsafe CObject* _object;

			internal unsafe ObjectWrapper(CObject* pObject)
			{
				_object = pObject;
			}
			
			private unsafe void ReleaseOnDispose()
			{
				_object = null;
			}
			
			private unsafe void ReleaseOnFinalize()
			{
				_object = null;
			}

			internal unsafe CObject* Pointer
			{
				get
				{
					return _object;
				}
			}

			/// <summary>The same pointer as Pointer, for wrappers that hide Pointer with a typed one.</summary>
			internal unsafe CObject* BasePointer => _object;

			/// <summary>Wraps the elements of a native object array, in order.</summary>
			internal static unsafe System.Collections.Generic.List<T> WrapElements<T>(CObArray* array, Func<IntPtr, T> wrap)
			{
				var list = new System.Collections.Generic.List<T>();
				// Reads the first m_nSize entries of m_pData in order; a size of zero gives an
				// empty list.
				for (int i = 0; i < array->m_nSize; i++)
				{
					list.Add(wrap((IntPtr)array->m_pData[i]));
				}
				return list;
			}

			[HandleProcessCorruptedStateExceptions()]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					ReleaseOnDispose();
				}
				else
				{
					ReleaseOnFinalize();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				// Runs after Dispose(true) so that, once the pointer is cleared, finalization of
				// this object is skipped.
				GC.SuppressFinalize(this);
			}

		}
	}
}
