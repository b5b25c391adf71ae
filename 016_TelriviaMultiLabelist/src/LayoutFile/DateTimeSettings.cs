/*
 * Gives a read-only view of a native date-time setting: type and character-type enums at offsets 4
 * and 8, a format string at 12, and a signed int at 16. The getters throw NullReferenceException
 * on a null pointer.
 */
using System;
using ATL;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class DateTimeSettings : ObjectWrapper
	{
		public unsafe DateTimeTypes DateTimeType
		{
			get
			{
				UnsafeNative.CDateTime* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(DateTimeTypes*)((sbyte*)ptr + 4);
			}
		}

		public unsafe CharacterTypes CharacterType
		{
			get
			{
				UnsafeNative.CDateTime* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(CharacterTypes*)((sbyte*)ptr + 8);
			}
		}

		public unsafe string Format
		{
			get
			{
				UnsafeNative.CDateTime* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				// The format text is copied into a managed string, and the getter does not
				// interpret it.
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 12)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// The value is read as a signed int, so negative values come back as stored.
		/// </summary>
		public unsafe int EraAdditionalValue
		{
			get
			{
				UnsafeNative.CDateTime* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(int*)((sbyte*)ptr + 16);
			}
		}

		internal unsafe new UnsafeNative.CDateTime* Pointer => (UnsafeNative.CDateTime*)base.Pointer;

		internal unsafe DateTimeSettings(UnsafeNative.CDateTime* pDateTime)
			: base((UnsafeNative.CObject*)pDateTime)
		{
		}
	}
}
