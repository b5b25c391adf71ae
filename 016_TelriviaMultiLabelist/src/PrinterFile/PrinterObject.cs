/*
 * Exposes a native printer-definition record as read-only managed properties, reading fixed byte
 * offsets from the unmanaged object held by the ObjectWrapper base. Scalar getters dereference an
 * offset directly. String getters hand the address of an embedded CString to Module1.GetString and
 * keep a managed copy. List getters walk a count-and-base pair and copy each element into a new
 * managed array. Fonts and Barcodes lazily build child wrappers over arrays embedded in the same
 * native object and cache them until the native address changes; Dispose releases them before the
 * base releases the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ATL;
namespace Telrivia.MultiLabelist.PrinterFile
{
	/// <summary>
	/// Every member reads at an offset relative to base.Pointer, so the numbers here must match the
	/// CPrinterObject layout exactly. Inserting or resizing a native field shifts every offset
	/// after it, and each affected getter here would then have to change.
	/// </summary>
	public class PrinterObject : ObjectWrapper
	{
		/// <summary>
		/// Cached wrapper over the font array embedded at offset 676. It is created on first access
		/// to Fonts, replaced if the native address moves, and disposed by ReleaseArrays.
		/// </summary>
		private PrinterFontArray _fonts;

		/// <summary>
		/// Cached wrapper over the barcode array embedded at offset 708. It follows the same
		/// create, replace and release cycle as _fonts, driven by Barcodes and ReleaseArrays.
		/// </summary>
		private PrinterBarcodeArray _barcodes;

		/// <summary>
		/// Set once in the constructor and passed unchanged to each PrinterFontArray and
		/// PrinterBarcodeArray that Fonts and Barcodes create.
		/// </summary>
		private string _printerFileDirectoryPath;

		public unsafe uint No
		{
			get
			{
				// Each getter re-reads base.Pointer on every call instead of caching it, so
				// results reflect whatever native object the wrapper currently holds. A null
				// pointer is reported as NullReferenceException before any memory is read.
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Reads the signed 32-bit int at offset 4 and reinterprets it as uint, so a stored
				// -1 comes back as 4294967295. Fonts and Barcodes read this same int when they
				// construct their child arrays.
				return (uint)(*(int*)((byte*)pointer + 4));
			}
		}

		public unsafe string Name
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The CString is embedded in the native object at offset 8. Its address goes to
				// Module1.GetString, and Convert.ToString turns the result into a managed string
				// that the caller keeps.
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 8)));
				// GC.KeepAlive keeps this wrapper reachable until the string has been copied.
				// Without it, the wrapper could be finalized, and its native object released,
				// while the read is still in progress.
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe PrinterTypes PrinterType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The raw int is cast without a range check. A stored value with no PrinterTypes
				// member comes back as an undefined enum value rather than raising an error.
				return (PrinterTypes)(*(int*)((byte*)pointer + 12));
			}
		}

		public unsafe PrinterSubTypes PrinterSubType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// This field sits at offset 436, well past its neighbours in declaration order.
				// Offsets follow the native layout, not the order of the properties in this class.
				return (PrinterSubTypes)(*(int*)((byte*)pointer + 436));
			}
		}

		public unsafe double HeadDensity
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Reads 8 raw bytes at offset 16 as a double. The other double getters do the same
				// at their own offsets: 32, 40, 48, 56, 64, 80, 88, 456, 464, 472 and 496.
				return *(double*)((byte*)pointer + 16);
			}
		}

		public unsafe BasePointTypes BasePointType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return (BasePointTypes)(*(int*)((byte*)pointer + 24));
			}
		}

		public unsafe bool SheetSizeSettable
		{
			// The return is marshalled as a one-byte boolean (UnmanagedType.U1) for callers across
			// the native boundary, while the native field itself is a 4-byte int.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Convert.ToBoolean maps any nonzero int to true. A stored 1 or 2 both give true;
				// only 0 gives false. Every bool getter here uses this rule.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 28));
			}
		}

		public unsafe double PrintDomainHeight
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 32);
			}
		}

		public unsafe double PrintDomainWidth
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 40);
			}
		}

		public unsafe double PrintInvalidHeight
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The three print-domain extents and margins are plain doubles at 32, 40, 48, 56
				// and 64. They are returned as stored, with no check that the margins fit inside
				// the domain.
				return *(double*)((byte*)pointer + 48);
			}
		}

		public unsafe double PrintInvalidRight
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 56);
			}
		}

		public unsafe double PrintInvalidLeft
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 64);
			}
		}

		public unsafe bool DomainExpansionAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The expansion flag at 72 is separate from the sizes at 80 and 88. Those two
				// doubles are returned whatever the flag holds, so callers must consult this flag
				// themselves.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 72));
			}
		}

		public unsafe double DomainExpansionHeight
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 80);
			}
		}

		public unsafe double DomainExpansionWidth
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 88);
			}
		}

		public unsafe IMarkSensorTypes IMarkSensorType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The sensor type at 96 starts a run of consecutive 4-byte ints that continues
				// through the Available and Default flags up to offset 160.
				return (IMarkSensorTypes)(*(int*)((byte*)pointer + 96));
			}
		}

		public unsafe bool IMarkLabelAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The eight Available flags occupy offsets 100 to 128 in this order: IMarkLabel,
				// GapLabel, CenterHoleTag, SideHoleTag, RAngleTag, IMarkTag, SingleThreadTag,
				// SingleTag.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 100));
			}
		}

		public unsafe bool GapLabelAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 104));
			}
		}

		public unsafe bool CenterHoleTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 108));
			}
		}

		public unsafe bool SideHoleTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 112));
			}
		}

		public unsafe bool RAngleTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 116));
			}
		}

		public unsafe bool IMarkTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 120));
			}
		}

		public unsafe bool SingleThreadTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 124));
			}
		}

		public unsafe bool SingleTagAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 128));
			}
		}

		public unsafe bool IMarkLabelDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Each Default flag sits exactly 32 bytes after its matching Available flag. For
				// example, GapLabelAvailable is at 104 and GapLabelDefault at 136.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 132));
			}
		}

		public unsafe bool GapLabelDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 136));
			}
		}

		public unsafe bool CenterHoleTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 140));
			}
		}

		public unsafe bool SideHoleTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 144));
			}
		}

		public unsafe bool RAngleTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 148));
			}
		}

		public unsafe bool IMarkTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 152));
			}
		}

		public unsafe bool SingleThreadTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 156));
			}
		}

		public unsafe bool SingleTagDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 160));
			}
		}

		public unsafe string IMarkLabelCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The eight command strings are CStrings spaced 4 bytes apart from 164 to 192, in
				// the same order as the Available and Default flags. For example, GapLabelCommand
				// is at 168 and SingleTagCommand at 192.
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 164)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string GapLabelCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 168)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string CenterHoleTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 172)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string SideHoleTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 176)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string RAngleTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 180)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string IMarkTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 184)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string SingleThreadTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 188)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe string SingleTagCommand
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 192)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool FormOverlayAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The form-overlay flag at 196 and the speed flag at 200 are independent of each
				// other. Neither one gates what the speed lists below return.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 196));
			}
		}

		public unsafe bool SpeedAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 200));
			}
		}

		public unsafe string[] SpeedParameters
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The element count is read from offset 212; the list's element base is read from
				// offset 208, just before it.
				int num = *(int*)((byte*)pointer + 212);
				// The array is sized from a single read of the count. A count of 0 yields an empty
				// array and the loop is skipped; a negative count makes the managed allocation
				// throw OverflowException.
				string[] array = new string[num];
				int num2 = 0;
				if (0 < num)
				{
					do
					{
						// The native count is read again on every pass. If it has fallen to or
						// below the current index, Module1.AfxThrowInvalidArgException is called
						// before that element is read.
						if (num2 < 0 || num2 >= *(int*)((byte*)pointer + 212))
						{
							Module1.AfxThrowInvalidArgException();
						}
						// The base is read as a 32-bit int, and elements are 4 bytes apart. Index
						// 3 therefore resolves to base + 12.
						CString* pString = (CString*)(*(int*)((byte*)pointer + 208) + num2 * 4);
						array[num2] = Convert.ToString(Module1.GetString(pString));
						num2++;
					}
					while (num2 < num);
				}
				// The wrapper is kept reachable until every element has been copied, for the same
				// reason as in the single-string getters.
				GC.KeepAlive(this);
				return array;
			}
		}

		public unsafe string[] SpeedDescriptions
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Uses the same pattern with its count at 232 and its base at 228. The description
				// and parameter lists have independent counts, so their lengths can differ and
				// nothing here pairs them by index.
				int num = *(int*)((byte*)pointer + 232);
				string[] array = new string[num];
				int num2 = 0;
				if (0 < num)
				{
					do
					{
						if (num2 < 0 || num2 >= *(int*)((byte*)pointer + 232))
						{
							Module1.AfxThrowInvalidArgException();
						}
						CString* pString = (CString*)(*(int*)((byte*)pointer + 228) + num2 * 4);
						array[num2] = Convert.ToString(Module1.GetString(pString));
						num2++;
					}
					while (num2 < num);
				}
				GC.KeepAlive(this);
				return array;
			}
		}

		public unsafe bool DepthAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The depth flag at 244 is read on its own. DepthParameters and DepthDescriptions
				// return whatever their counts hold, whether this flag is set or not.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 244));
			}
		}

		public unsafe string[] DepthParameters
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Depth parameters use count 256 and base 252. Every list in this class stores its
				// base 4 bytes before its count: 208/212, 228/232, 252/256, 272/276 and 296/300.
				int num = *(int*)((byte*)pointer + 256);
				string[] array = new string[num];
				int num2 = 0;
				if (0 < num)
				{
					do
					{
						if (num2 < 0 || num2 >= *(int*)((byte*)pointer + 256))
						{
							Module1.AfxThrowInvalidArgException();
						}
						CString* pString = (CString*)(*(int*)((byte*)pointer + 252) + num2 * 4);
						array[num2] = Convert.ToString(Module1.GetString(pString));
						num2++;
					}
					while (num2 < num);
				}
				GC.KeepAlive(this);
				return array;
			}
		}

		public unsafe string[] DepthDescriptions
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Depth descriptions use count 276 and base 272; the loop, the bounds check and
				// the 4-byte element stride are the same as in SpeedParameters.
				int num = *(int*)((byte*)pointer + 276);
				string[] array = new string[num];
				int num2 = 0;
				if (0 < num)
				{
					do
					{
						if (num2 < 0 || num2 >= *(int*)((byte*)pointer + 276))
						{
							Module1.AfxThrowInvalidArgException();
						}
						CString* pString = (CString*)(*(int*)((byte*)pointer + 272) + num2 * 4);
						array[num2] = Convert.ToString(Module1.GetString(pString));
						num2++;
					}
					while (num2 < num);
				}
				GC.KeepAlive(this);
				return array;
			}
		}

		public unsafe bool HeadPressureAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The head-pressure flag is at 288. Only a parameter list (base 296, count 300) is
				// exposed for it; there is no description list.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 288));
			}
		}

		public unsafe string[] HeadPressureParameters
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				int num = *(int*)((byte*)pointer + 300);
				string[] array = new string[num];
				int num2 = 0;
				if (0 < num)
				{
					do
					{
						if (num2 < 0 || num2 >= *(int*)((byte*)pointer + 300))
						{
							Module1.AfxThrowInvalidArgException();
						}
						// The element address is base + index * 4 here as well, so index 1 reads
						// the CString 4 bytes past the base at offset 296.
						CString* pString = (CString*)(*(int*)((byte*)pointer + 296) + num2 * 4);
						array[num2] = Convert.ToString(Module1.GetString(pString));
						num2++;
					}
					while (num2 < num);
				}
				GC.KeepAlive(this);
				return array;
			}
		}

		public unsafe bool EjectionCutAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 312));
			}
		}

		public unsafe bool SortMarkAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The cut and sort flags occupy consecutive ints from 312 to 324 and are read
				// independently.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 316));
			}
		}

		public unsafe bool NullCutAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 320));
			}
		}

		public unsafe bool SpecificationCutAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 324));
			}
		}

		public unsafe int SpecificationCutMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The maximum is returned as the raw int at 328, with no clamping or sign check.
				// It accompanies the flag at 324.
				return *(int*)((byte*)pointer + 328);
			}
		}

		public unsafe bool CommandCounterAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 332));
			}
		}

		public unsafe int CounterIdenticalCopiesMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The counter limits at 336, 340 and 344 are raw ints returned as stored. Any
				// enforcement of them happens in callers, not here.
				return *(int*)((byte*)pointer + 336);
			}
		}

		public unsafe int CounterUpDownMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 340);
			}
		}

		public unsafe int CounterLengthMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 344);
			}
		}

		public unsafe CounterInvalidLengthTypes CounterInvalidLengthType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The invalid-length type at 348 is paired with its maximum at 352. Both are
				// returned unchecked, like the other counter fields.
				return (CounterInvalidLengthTypes)(*(int*)((byte*)pointer + 348));
			}
		}

		public unsafe int CounterInvalidLengthMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 352);
			}
		}

		public unsafe bool SmallLabelAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 356));
			}
		}

		public unsafe int CharacterPitchMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 360);
			}
		}

		public unsafe LineFeedPitchTypes LineFeedPitchType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The line-feed pitch type at 372 and its maximum at 376 follow the character
				// pitch maximum at 360. Each is read directly.
				return (LineFeedPitchTypes)(*(int*)((byte*)pointer + 372));
			}
		}

		public unsafe int LineFeedPitchMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 376);
			}
		}

		public unsafe BarcodeCommandTypes BarcodeCommandType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The barcode command type at 380 is a raw enum cast. It is read separately from
				// the barcode array that Barcodes wraps.
				return (BarcodeCommandTypes)(*(int*)((byte*)pointer + 380));
			}
		}

		public unsafe bool LinePrintAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 384));
			}
		}

		public unsafe int LineWidthMaximum
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The line width maximum at 388 sits beside the line-print flag at 384 and is
				// returned whatever that flag holds.
				return *(int*)((byte*)pointer + 388);
			}
		}

		public unsafe bool ReversePrintAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 392));
			}
		}

		public unsafe ReverseTypes ReverseType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return (ReverseTypes)(*(int*)((byte*)pointer + 396));
			}
		}

		public unsafe TwoColorPrintTypes TwoColorPrintType
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The reverse type at 396 and the two-colour type at 400 are raw enum casts with
				// no range check.
				return (TwoColorPrintTypes)(*(int*)((byte*)pointer + 400));
			}
		}

		public unsafe bool TelriviaGraphicPrintAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 404));
			}
		}

		public unsafe bool EudcPrintAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 408));
			}
		}

		public unsafe bool MemoryCardAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 412));
			}
		}

		public unsafe int RfidWriteCount
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Returned as the raw int at 416 with no range check.
				return *(int*)((byte*)pointer + 416);
			}
		}

		public unsafe bool CircleCommandAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The circle, triangle and thermal-activity command flags are consecutive ints at
				// 420, 424 and 428. The default speed int follows at 432.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 420));
			}
		}

		public unsafe bool TriangleCommandAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 424));
			}
		}

		public unsafe bool ThermalActivityCommandAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 428));
			}
		}

		public unsafe int ThermalActivityDefaultSpeed
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(int*)((byte*)pointer + 432);
			}
		}

		public unsafe bool PartialCutAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The partial-cut flag at 440 comes after PrinterSubType at 436. The
				// reverse-direction flag follows at 444 and the reverse sheet-size flag at 448.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 440));
			}
		}

		public unsafe bool ReverseDirectionAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 444));
			}
		}

		public unsafe bool ReverseSheetSizeSettable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 448));
			}
		}

		public unsafe double ReversePrintDomainWidth
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The reverse-side geometry (456, 464, 472) parallels PrintDomainWidth,
				// PrintInvalidRight and PrintInvalidLeft at 40, 56 and 64. No reverse counterpart
				// of PrintDomainHeight is read.
				return *(double*)((byte*)pointer + 456);
			}
		}

		public unsafe double ReversePrintInvalidRight
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 464);
			}
		}

		public unsafe double ReversePrintInvalidLeft
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 472);
			}
		}

		public unsafe bool A3CommandAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 480));
			}
		}

		public unsafe bool DoubleSidedAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The A3, double-sided and front-face flags are consecutive ints at 480, 484 and
				// 488.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 484));
			}
		}

		public unsafe bool FrontFace
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 488));
			}
		}

		public unsafe double DefaultGridInterval
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return *(double*)((byte*)pointer + 496);
			}
		}

		public unsafe string Information
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Information is another embedded CString, at offset 504. It is copied and kept
				// alive exactly as Name is.
				string result = Convert.ToString(Module1.GetString((CString*)((byte*)pointer + 504)));
				GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe bool LptSingleAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 556));
			}
		}

		public unsafe bool LptDoubleAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 560));
			}
		}

		public unsafe bool ComReadyBusyAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The LPT and COM capability flags run as consecutive ints from 556 to 576.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 564));
			}
		}

		public unsafe bool ComXOnXOffAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 568));
			}
		}

		public unsafe bool ComStatus3Available
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 572));
			}
		}

		public unsafe bool ComStatus4Available
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 576));
			}
		}

		public unsafe LanStatus3Types LanStatus3Type
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return (LanStatus3Types)(*(int*)((byte*)pointer + 600));
			}
		}

		public unsafe bool LanStatus4EnqResponseAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The LAN status type at 600 is an enum cast. The two response flags that follow,
				// at 604 and 608, are nonzero-means-true ints.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 604));
			}
		}

		public unsafe bool LanStatus4CyclicResponseAvailable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToBoolean(*(int*)((byte*)pointer + 608));
			}
		}

		public unsafe bool AvailableForCompactEdition
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Read at offset 652 like the other flags. No property here reads the bytes
				// between 608 and 652.
				return Convert.ToBoolean(*(int*)((byte*)pointer + 652));
			}
		}

		public unsafe PrinterFontArray Fonts
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// The cached wrapper is compared with the address of the embedded array, pointer +
				// 676. That address changes only if base.Pointer now refers to a different native
				// object. In that case the stale wrapper is disposed and dropped before a new one
				// is built.
				if (_fonts != null && _fonts.Pointer != (CPrinterFontArray*)((byte*)pointer + 676))
				{
					if (_fonts != null)
					{
						((IDisposable)_fonts).Dispose();
					}
					_fonts = null;
				}
				if (_fonts == null)
				{
					CPrinterObject* pointer2 = (CPrinterObject*)base.Pointer;
					if (pointer2 == null)
					{
						throw new NullReferenceException();
					}
					// The int at offset 4 (the same value No returns) is passed to the child array
					// together with the directory path.
					uint num = (uint)(*(int*)((byte*)pointer2 + 4));
					// The child wraps an address inside this object's native memory, not separate
					// storage. That is why Dispose releases it before the base releases the native
					// object.
					_fonts = new PrinterFontArray((CPrinterFontArray*)((byte*)pointer + 676), _printerFileDirectoryPath, num);
				}
				// Repeated calls return the same instance while the native address stays the same,
				// so all callers share one wrapper.
				return _fonts;
			}
		}

		public unsafe PrinterBarcodeArray Barcodes
		{
			get
			{
				CPrinterObject* pointer = (CPrinterObject*)base.Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				// Barcodes applies the Fonts rule with the embedded array at offset 708. A
				// mismatched cached wrapper is disposed and replaced.
				if (_barcodes != null && _barcodes.Pointer != (CPrinterBarcodeArray*)((byte*)pointer + 708))
				{
					if (_barcodes != null)
					{
						((IDisposable)_barcodes).Dispose();
					}
					_barcodes = null;
				}
				if (_barcodes == null)
				{
					CPrinterObject* pointer2 = (CPrinterObject*)base.Pointer;
					if (pointer2 == null)
					{
						throw new NullReferenceException();
					}
					uint num = (uint)(*(int*)((byte*)pointer2 + 4));
					// The barcode array gets the same directory path and the same offset-4 int as
					// the font array.
					_barcodes = new PrinterBarcodeArray((CPrinterBarcodeArray*)((byte*)pointer + 708), _printerFileDirectoryPath, num);
				}
				return _barcodes;
			}
		}

		/// <summary>
		/// A typed view of the base pointer for code inside the assembly. Unlike the public
		/// getters, it does no null check and can return null.
		/// </summary>
		internal unsafe CPrinterObject* Pointer => (CPrinterObject*)base.Pointer;

		/// <summary>
		/// The native pointer is handed to the ObjectWrapper base as a CObject*. The constructor
		/// then only records the directory path and clears the caches.
		/// </summary>
		internal unsafe PrinterObject(CPrinterObject* pPrinterObject, string printerFileDirectoryPath)
			: base((CObject*)pPrinterObject)
		{
			// If any assignment throws before flag is set, the finally block calls
			// base.Dispose(true) so the base releases what its constructor took on, and the
			// exception still propagates.
			bool flag = false;
			try
			{
				_fonts = null;
				_barcodes = null;
				_printerFileDirectoryPath = printerFileDirectoryPath;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Disposes and clears whichever child wrappers exist. Because the fields are nulled, a
		/// second call does nothing.
		/// </summary>
		private void ReleaseArrays()
		{
			if (_fonts != null)
			{
				((IDisposable)_fonts).Dispose();
				_fonts = null;
			}
			if (_barcodes != null)
			{
				((IDisposable)_barcodes).Dispose();
				_barcodes = null;
			}
		}

		/// <summary>
		/// HandleProcessCorruptedStateExceptions lets this method handle corrupted-state exceptions
		/// raised while native memory is touched during disposal, on runtimes that honour the
		/// attribute.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The child wrappers go first because they point into the native object that
					// the base is about to release.
					ReleaseArrays();
				}
				finally
				{
					// Placing this in finally means the native object is still released even if
					// disposing a child wrapper throws.
					base.Dispose(true);
				}
			}
			else
			{
				// The finalizer path touches only the base. The child wrappers are managed objects
				// that may already have been finalized, so they are not disposed here.
				base.Dispose(false);
			}
		}
	}
}
