/*
 * Wraps a tree of native check tables. CheckData holds a linked list of CheckObject entries, and
 * each CheckObject holds a linked list of CheckRecord entries as well as its name, key type and
 * availability flags. The scalar getters read fixed offsets from the native object and throw
 * NullReferenceException on a null pointer. The two list getters walk the native list from its
 * head position. They reuse a cached wrapper whose pointer matches, create wrappers for new
 * pointers, and dispose cached wrappers whose pointers have gone. Disposing a parent explicitly
 * disposes the wrappers it has cached.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>
	/// Holds five value and range string pairs, A through E, stored as consecutive string fields
	/// from offset 4 to 40. Each getter copies the native text into a new managed string.
	/// </summary>
	public class CheckRecord : ObjectWrapper
	{
		public unsafe string DataA
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				// The GC.KeepAlive below keeps this wrapper reachable until the native string has
				// been copied, so it cannot be finalized partway through the read.
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 4)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataARange
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 8)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataB
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 12)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataBRange
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 16)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataC
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 20)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataCRange
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 24)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataD
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 28)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataDRange
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 32)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataE
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 36)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string DataERange
		{
			get
			{
				UnsafeNative.CCheckRecObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 40)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		internal unsafe new UnsafeNative.CCheckRecObject* Pointer => (UnsafeNative.CCheckRecObject*)base.Pointer;

		internal unsafe CheckRecord(UnsafeNative.CCheckRecObject* pCheckRecObject)
			: base((UnsafeNative.CObject*)pCheckRecObject)
		{
		}
	}
	/// <summary>
	/// Holds a table's number, name, key type, availability flags and records; _records keeps
	/// record wrappers between calls to Records.
	/// </summary>
	public class CheckObject : ObjectWrapper
	{
		/// <summary>
		/// Caches the wrappers already handed out, matched by native pointer. It is null until
		/// Records is first read, and null again after disposal.
		/// </summary>
		private List<CheckRecord> _records;

		/// <summary>
		/// No and Name are native strings at offsets 4 and 8, copied the same way as the record
		/// fields.
		/// </summary>
		public unsafe string No
		{
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 4)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string Name
		{
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 8)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe TableKeyTypes KeyType
		{
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(TableKeyTypes*)((sbyte*)ptr + 12);
			}
		}

		/// <summary>
		/// Each flag is a native int, at offsets 16 through 48 in 4-byte steps; any nonzero value
		/// reads as true.
		/// </summary>
		public unsafe bool DataARangeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 16));
			}
		}

		public unsafe bool DataBAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 20));
			}
		}

		public unsafe bool DataBRangeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 24));
			}
		}

		public unsafe bool DataCAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 28));
			}
		}

		public unsafe bool DataCRangeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 32));
			}
		}

		public unsafe bool DataDAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 36));
			}
		}

		public unsafe bool DataDRangeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 40));
			}
		}

		public unsafe bool DataEAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 44));
			}
		}

		public unsafe bool DataERangeAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return Telrivia.MultiLabelist.Convert.ToBoolean(*(int*)((sbyte*)ptr + 48));
			}
		}

		public unsafe IList<CheckRecord> Records
		{
			get
			{
				UnsafeNative.CCheckObject* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				// The cache is created lazily, so an object whose records are never read allocates
				// no cache.
				if (_records == null)
				{
					_records = new List<CheckRecord>();
				}
				// Each call returns a fresh list, so changes a caller makes to it never reach the
				// native list or the cache.
				List<CheckRecord> list = new List<CheckRecord>();
				// The head position of the native list sits at offset 56; a null head means there
				// are no records and the result is empty.
				UnsafeNative.__POSITION* position = *(UnsafeNative.__POSITION**)((sbyte*)ptr + 56);
				while (position != null)
				{
					UnsafeNative.CObList.CNode* node = (UnsafeNative.CObList.CNode*)position;
					// The node's first field is the next position, and it is read before the
					// element so the loop can advance; the element pointer is at offset 8.
					position = *(UnsafeNative.__POSITION**)node;
					UnsafeNative.CCheckRecObject* pRecord = *(UnsafeNative.CCheckRecObject**)((sbyte*)node + 8);
					CheckRecord checkRecord = null;
					// A null element is kept as a null entry, so the result matches the native
					// list position for position.
					if (pRecord != null)
					{
						// This is a linear search by pointer. A pointer that appears twice
						// resolves to the same wrapper both times, because the first sighting is
						// added to the cache.
						foreach (CheckRecord record in _records)
						{
							if (record != null && record.Pointer == pRecord)
							{
								checkRecord = record;
								break;
							}
						}
						if (checkRecord == null)
						{
							checkRecord = new CheckRecord(pRecord);
							_records.Add(checkRecord);
						}
					}
					list.Add(checkRecord);
				}
				// Example: the cache holds A and B, and the native list now holds A and C. The
				// result is A (reused) and C (new), and B is removed and disposed. A wrapper kept
				// from an earlier call may therefore already be disposed.
				List<CheckRecord> staleRecords = new List<CheckRecord>();
				foreach (CheckRecord record in _records)
				{
					bool found = false;
					foreach (CheckRecord current in list)
					{
						if (ReferenceEquals(record, current))
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						staleRecords.Add(record);
					}
				}
				foreach (CheckRecord record in staleRecords)
				{
					_records.Remove(record);
					record?.Dispose();
				}
				global::System.GC.KeepAlive(this);
				return list;
			}
		}

		internal unsafe new UnsafeNative.CCheckObject* Pointer => (UnsafeNative.CCheckObject*)base.Pointer;

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// On explicit disposal the cached wrappers are released, and base.Dispose(true) still
			// runs if that throws. The return inside the try skips the finalizer path.
			if (disposing)
			{
				try
				{
					DoDispose();
					return;
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			// From the finalizer, only DoDisposeSafe (which does nothing) and base.Dispose(false)
			// run; the cached wrappers are not touched.
			try
			{
				DoDisposeSafe();
			}
			finally
			{
				base.Dispose(disposing: false);
			}
		}

		private void DoDispose()
		{
			// Disposes each cached wrapper, skipping nulls, and then drops the cache.
			if (_records != null)
			{
				using (List<CheckRecord>.Enumerator enumerator = _records.GetEnumerator())
				{
					if (enumerator.MoveNext())
					{
						do
						{
							enumerator.Current?.Dispose();
						}
						while (enumerator.MoveNext());
					}
				}
				(_records as IDisposable)?.Dispose();
				_records = null;
			}
		}

		private void DoDisposeSafe()
		{
		}

		internal unsafe CheckObject(UnsafeNative.CCheckObject* pCheckObject)
			: base((UnsafeNative.CObject*)pCheckObject)
		{
			_records = null;
		}
	}
	/// <summary>
	/// Top-level holder whose CheckDatas getter yields one CheckObject wrapper per entry in the
	/// native list, with the same caching and cleanup rules as CheckObject.Records.
	/// </summary>
	public class CheckData : ObjectWrapper
	{
		/// <summary>
		/// Holds the wrappers handed out so far, matched by native pointer. Each one owns its own
		/// record cache, so disposing one disposes its records too.
		/// </summary>
		private List<CheckObject> _checkDatas;

		public unsafe IList<CheckObject> CheckDatas
		{
			get
			{
				UnsafeNative.CCheckData* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				if (_checkDatas == null)
				{
					_checkDatas = new List<CheckObject>();
				}
				List<CheckObject> list = new List<CheckObject>();
				// Here the head position is at offset 8. The node layout is the same as in
				// Records, with the next position at 0 and the element at 8.
				UnsafeNative.__POSITION* position = *(UnsafeNative.__POSITION**)((sbyte*)ptr + 8);
				while (position != null)
				{
					UnsafeNative.CObList.CNode* node = (UnsafeNative.CObList.CNode*)position;
					position = *(UnsafeNative.__POSITION**)node;
					UnsafeNative.CCheckObject* pCheckObject = *(UnsafeNative.CCheckObject**)((sbyte*)node + 8);
					CheckObject checkObject = null;
					if (pCheckObject != null)
					{
						foreach (CheckObject item in _checkDatas)
						{
							if (item != null && item.Pointer == pCheckObject)
							{
								checkObject = item;
								break;
							}
						}
						if (checkObject == null)
						{
							checkObject = new CheckObject(pCheckObject);
							_checkDatas.Add(checkObject);
						}
					}
					// Null element pointers appear as null entries.
					list.Add(checkObject);
				}
				// A CheckObject dropped from the native list is disposed here, which in turn
				// disposes every record wrapper it cached.
				List<CheckObject> staleObjects = new List<CheckObject>();
				foreach (CheckObject item in _checkDatas)
				{
					bool found = false;
					foreach (CheckObject current in list)
					{
						if (ReferenceEquals(item, current))
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						staleObjects.Add(item);
					}
				}
				foreach (CheckObject item in staleObjects)
				{
					_checkDatas.Remove(item);
					item?.Dispose();
				}
				global::System.GC.KeepAlive(this);
				return list;
			}
		}

		internal unsafe new UnsafeNative.CCheckData* Pointer => (UnsafeNative.CCheckData*)base.Pointer;

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Follows the same pattern as CheckObject: children are disposed only on explicit
			// disposal, and the finally guarantees the base disposal.
			if (disposing)
			{
				try
				{
					DoDispose();
					return;
				}
				finally
				{
					base.Dispose(disposing: true);
				}
			}
			try
			{
				DoDisposeSafe();
			}
			finally
			{
				base.Dispose(disposing: false);
			}
		}

		private void DoDispose()
		{
			if (_checkDatas != null)
			{
				using (List<CheckObject>.Enumerator enumerator = _checkDatas.GetEnumerator())
				{
					if (enumerator.MoveNext())
					{
						do
						{
							enumerator.Current?.Dispose();
						}
						while (enumerator.MoveNext());
					}
				}
				(_checkDatas as IDisposable)?.Dispose();
				_checkDatas = null;
			}
		}

		private void DoDisposeSafe()
		{
		}

		internal unsafe CheckData(UnsafeNative.CCheckData* pCheckData)
			: base((UnsafeNative.CObject*)pCheckData)
		{
			_checkDatas = null;
		}
	}
}
