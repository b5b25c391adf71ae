/*
 * Wraps native judge-setting structures, reached through raw pointers, in managed objects that can
 * only be read. JudgeObject reads a layout path plus five groups (A to E) of value string, range
 * string and JudgeTypes from a CFuriwakeJudgeObject. JudgeData reads five flags, a fixed block of
 * five item pointers and a linked list of judge objects. It caches one wrapper per child pointer,
 * so repeated reads return the same instance, and it disposes wrappers whose pointer has vanished.
 * Each data getter throws NullReferenceException when the underlying pointer is null, and
 * disposing JudgeData disposes its cached children before the base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static ModuleStatic;

namespace Telrivia.MultiLabelist.LayoutFile
{
	/// <summary>
	/// JudgeObject wraps a judge setting element.
	/// </summary>
	public class JudgeObject : ObjectWrapper
	{
		/// <summary>
		/// The pointer is stored by the base as a CObject*; the typed Pointer property at the end
		/// of the class casts it back.
		/// </summary>
		internal unsafe JudgeObject(CFuriwakeJudgeObject* pJudgeObject)
			: base((CObject*)pJudgeObject)
		{
		}

		unsafe public string LayoutPath
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				// AfxString converts the native string field found at that address. GC.KeepAlive
				// keeps this wrapper reachable until the read has finished, so it cannot be
				// finalized while p is still being used.
				string value = Convert.ToString(AfxString(&p->layoutPath));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeValueA
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeValueA));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeRangeA
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeRangeA));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public JudgeTypes JudgeTypeA
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				// The enum field is copied by value straight from the native structure, with no
				// conversion.
				JudgeTypes value = p->judgeTypeA;
				return value;
			}
		}

		unsafe public string JudgeValueB
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeValueB));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeRangeB
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeRangeB));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public JudgeTypes JudgeTypeB
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				JudgeTypes value = p->judgeTypeB;
				return value;
			}
		}

		unsafe public string JudgeValueC
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeValueC));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeRangeC
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeRangeC));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public JudgeTypes JudgeTypeC
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				JudgeTypes value = p->judgeTypeC;
				return value;
			}
		}

		unsafe public string JudgeValueD
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeValueD));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeRangeD
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeRangeD));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public JudgeTypes JudgeTypeD
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				JudgeTypes value = p->judgeTypeD;
				return value;
			}
		}

		unsafe public string JudgeValueE
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeValueE));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public string JudgeRangeE
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				string value = Convert.ToString(AfxString(&p->judgeRangeE));
				GC.KeepAlive(this);
				return value;
			}
		}

		unsafe public JudgeTypes JudgeTypeE
		{
			get
			{
				CFuriwakeJudgeObject* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				JudgeTypes value = p->judgeTypeE;
				return value;
			}
		}

		/// <summary>
		/// Hides the base Pointer with a typed view of the same address; only the pointer type
		/// changes.
		/// </summary>
		internal new unsafe CFuriwakeJudgeObject* Pointer
		{
			get { return (CFuriwakeJudgeObject*)base.Pointer; }
		}
	}


	/// <summary>
	/// JudgeData wraps the judge settings.
	/// </summary>
	public class JudgeData : ObjectWrapper
	{
		/// <summary>
		/// Caches of child wrappers, keyed by native pointer through a linear search. They stay
		/// null until the matching getter first runs.
		/// </summary>
		List<JudgeItem> _judgeItems;
		List<JudgeObject> _judgeObjects;

		internal unsafe JudgeData(CJudgeData* pJudgeData)
			: base((CObject*)pJudgeData)
		{
			_judgeItems = null;
			_judgeObjects = null;
		}

		/// <summary>
		/// When disposing is true, the children are disposed first, and the finally block still
		/// disposes the base if a child throws. On the finalizer path (false), the managed children
		/// are left alone and only the base is released.
		/// </summary>
		unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeChildrenObjects();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// After this runs the caches are null, so a later getter call rebuilds them from the
		/// native data.
		/// </summary>
		unsafe private void DisposeChildrenObjects()
		{
			if (_judgeItems != null)
			{
				foreach (JudgeItem item in _judgeItems)
				{
					if (item != null) item.Dispose();
				}
				IDisposable disposable = _judgeItems as IDisposable;
				if (disposable != null) disposable.Dispose();
				_judgeItems = null;
			}

			if (_judgeObjects != null)
			{
				foreach (JudgeObject item in _judgeObjects)
				{
					if (item != null) item.Dispose();
				}
				IDisposable disposable = _judgeObjects as IDisposable;
				if (disposable != null) disposable.Dispose();
				_judgeObjects = null;
			}
		}

		unsafe public bool JudgeRange1
		{
			// U1 marshals the returned bool as a single byte for interop callers.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				// Converts the native field to bool; for a numeric field any nonzero value gives
				// true.
				bool value = Convert.ToBoolean(p->judgeRange1);
				return value;
			}
		}

		unsafe public bool JudgeRange2
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				bool value = Convert.ToBoolean(p->judgeRange2);
				return value;
			}
		}

		unsafe public bool JudgeRange3
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				bool value = Convert.ToBoolean(p->judgeRange3);
				return value;
			}
		}

		unsafe public bool JudgeRange4
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				bool value = Convert.ToBoolean(p->judgeRange4);
				return value;
			}
		}

		unsafe public bool JudgeRange5
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				bool value = Convert.ToBoolean(p->judgeRange5);
				return value;
			}
		}

		unsafe public JudgeItem[] JudgeItems
		{
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException();

				if (_judgeItems == null) _judgeItems = new List<JudgeItem>();

				// The native judgeItems field is read as five consecutive item pointers starting
				// at its address. Slot i maps to items[i], and a null slot leaves null in the
				// result.
				JudgeItem[] items = new JudgeItem[5];
				CFuriwakeJudgeItem** ppFuriwakeJudgeItem = (CFuriwakeJudgeItem**)&p->judgeItems;
				for (int i = 0; i < 5; i++)
				{
					CFuriwakeJudgeItem* pFuriwakeJudgeItem = ppFuriwakeJudgeItem[i];
					JudgeItem judgeItem = null;
					if (pFuriwakeJudgeItem != null)
					{
						// Reusing the cached wrapper for the same pointer keeps object identity
						// stable across calls; only pointers not seen before get a new wrapper.
						foreach (JudgeItem item in _judgeItems)
						{
							if (item != null)
							{
								if (item.Pointer == pFuriwakeJudgeItem)
								{
									judgeItem = item;
									break;
								}
							}
						}
						if (judgeItem == null)
						{
							judgeItem = new JudgeItem(pFuriwakeJudgeItem);
							_judgeItems.Add(judgeItem);
						}
					}
					items[i] = judgeItem;
				}

				// Sweeps the cache for stale wrappers. Example: the last call cached wrappers for
				// pointers P and Q, and the slots now hold P and R. Q's wrapper is disposed, P's
				// is reused and R gets a new one. Arrays returned earlier may therefore contain
				// disposed wrappers.
				List<JudgeItem> lastGarbages = new List<JudgeItem>();
				foreach (JudgeItem item in _judgeItems)
				{
					bool contentFlag = false;

					foreach (JudgeItem item2 in items)
					{
						if (item2 != null && item == item2)
						{
							contentFlag = true;
							break;
						}
					}

					if (contentFlag == false && item != null) lastGarbages.Add(item);
				}

				// Removal happens in a separate loop because changing _judgeItems inside the
				// foreach above would throw InvalidOperationException.
				foreach (JudgeItem item in lastGarbages)
				{
					_judgeItems.Remove(item);
					if (item != null) item.Dispose();
				}

				return items;
			}
		}

		unsafe public IList<JudgeObject> JudgeObjects
		{
			get
			{
				CJudgeData* p = this.Pointer;
				if (p == null) throw new NullReferenceException(); if (_judgeObjects == null) _judgeObjects = new List<JudgeObject>();

				List<JudgeObject> judgeObjects = new List<JudgeObject>();
				// Walks the native linked list from its head through pNext, so the returned order
				// follows the list order.
				CObList.CNode* pNode = p->judgeObjects;
				while (pNode != null)
				{
					CObList.CNode* pNode2 = pNode;
					if (!(pNode2 != null)) AfxThrowInvalidArgException();
					// The next pointer is taken before this node's data is read, so the walk
					// continues from the saved node.
					pNode = pNode2->pNext;
					CFuriwakeJudgeObject* pFuriwakeJudgeObject = (CFuriwakeJudgeObject*)pNode2->data;

					JudgeObject judgeObject = null;
					// A node with null data adds a null element to the result, and nothing is
					// added to the cache.
					if (pFuriwakeJudgeObject != null)
					{
						foreach (JudgeObject item in _judgeObjects)
						{
							if (item != null)
							{
								if (item.Pointer == pFuriwakeJudgeObject)
								{
									judgeObject = item;
									break;
								}
							}
						}
						if (judgeObject == null)
						{
							judgeObject = new JudgeObject(pFuriwakeJudgeObject);
							_judgeObjects.Add(judgeObject);
						}
					}
					judgeObjects.Add(judgeObject);
				}

				// Same sweep as JudgeItems: cached wrappers whose pointer no longer appears in the
				// list are removed and disposed.
				List<JudgeObject> lastGarbages = new List<JudgeObject>();
				foreach (JudgeObject item in _judgeObjects)
				{
					bool contentFlag = false;

					foreach (JudgeObject item2 in judgeObjects)
					{
						if (item == item2)
						{
							contentFlag = true;
							break;
						}
					}

					if (contentFlag == false) lastGarbages.Add(item);
				}

				foreach (JudgeObject item in lastGarbages)
				{
					_judgeObjects.Remove(item);
					if (item != null) item.Dispose();
				}

				GC.KeepAlive(this);
				// A new List is built on every call, so changing it affects neither the native
				// list nor the cache.
				return judgeObjects;
			}
		}

		/// <summary>
		/// Typed view of the base pointer, used by the getters and by the pointer matching above.
		/// </summary>
		internal new unsafe CJudgeData* Pointer
		{
			get { return (CJudgeData*)base.Pointer; }
		}
	}
}
