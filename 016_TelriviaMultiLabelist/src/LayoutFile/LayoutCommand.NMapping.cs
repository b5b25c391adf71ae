/*
 * Exposes a native layout-command record as read-only properties. The fields are the data type at
 * offset 136, an Rfid flag at 140, the inlet type at 144, a raw Int32 at 148 and the command
 * string at 152. Each getter checks the base pointer first and throws NullReferenceException when
 * it is null. Nothing is cached, so the class adds no cleanup.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Runtime.InteropServices;
	
	public partial class LayoutCommand :
		LayoutObject
	{
		public unsafe DataTypes DataType
		{
			get
			{
				CLayoutCommand* pNative = (CLayoutCommand*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return (DataTypes)(*(Int32*)((byte*)pNative + 136));
			}
		}
		public unsafe Boolean Rfid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CLayoutCommand* pNative = (CLayoutCommand*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The 32-bit flag passes through Convert.ToBoolean and is returned marshaled as a
				// one-byte bool.
				return Convert.ToBoolean(*(Int32*)((byte*)pNative + 140));
			}
		}
		public unsafe RfidInletTypes InletType
		{
			get
			{
				CLayoutCommand* pNative = (CLayoutCommand*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return (RfidInletTypes)(*(Int32*)((byte*)pNative + 144));
			}
		}
		public unsafe Int32 TagErrorNeglect
		{
			get
			{
				CLayoutCommand* pNative = (CLayoutCommand*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// Returned as a raw number with no enum cast.
				return *(Int32*)((byte*)pNative + 148);
			}
		}
		public unsafe String Command
		{
			get
			{
				CLayoutCommand* pNative = (CLayoutCommand*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 152)));
				// The conversion happens before GC.KeepAlive, so this wrapper stays reachable
				// until the string at offset 152 has been read.
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		internal unsafe CLayoutCommand* Pointer
		{
			get
			{
				return (CLayoutCommand*) base.Pointer;
			}
		}
	}
}
