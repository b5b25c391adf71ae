/*
 * Static helpers convert between managed values and native forms: ints and bools, null-terminated
 * strings, Unix-second times, size and rectangle structs, GDI handles and COLORREF values. The
 * struct writers fill memory the caller supplies at fixed offsets and return the same pointer.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;

namespace Telrivia.MultiLabelist
{
	internal abstract partial class Convert
	{
		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		public static extern bool DeleteObject(IntPtr hObject);

		public static int ToBoolean([MarshalAs(UnmanagedType.U1)] bool b)
		{
			int result;
			if (!b)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Any nonzero value, such as 2 or -1, maps to true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool ToBoolean(int b)
		{
			int num;
			if (b == 0)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			bool result = num != 0;
			return result;
		}

		public unsafe static string ToString(char* wch)
		{
			return new string(wch);
		}

		public unsafe static string ToString(sbyte* pch)
		{
			return new string(pch);
		}

		public static DateTime ToDateTime(long time)
		{
			DateTime result = default(DateTime);
			// The input counts seconds since 1970 UTC, at 10,000,000 ticks per second, so 86400
			// gives 1970-01-02 00:00 UTC before the shift to local time.
			TimeSpan timeSpan = TimeSpan.FromTicks(time * 10000000);
			DateTime dateTime = default(DateTime);
			dateTime = new DateTime(1970, 1, 1);
			DateTime universalTime = dateTime;
			result = universalTime.Add(timeSpan);
			return TimeZone.CurrentTimeZone.ToLocalTime(result);
		}

		public unsafe static CTime* ToCTime(CTime* time, DateTime dateTime)
		{
			DateTime universalTime = TimeZone.CurrentTimeZone.ToUniversalTime(dateTime);
			DateTime dateTime2 = default(DateTime);
			dateTime2 = new DateTime(1970, 1, 1);
			DateTime dateTime3 = dateTime2;
			// Integer division drops the sub-second ticks, and the whole seconds fill the first 8
			// bytes of the CTime.
			TimeSpan timeSpan = universalTime - dateTime3;
			*(long*)time = timeSpan.Ticks / 10000000;
			return time;
		}

		public unsafe static CSize* ToCSize(CSize* cSize, Size size)
		{
			int height = size.Height;
			*(int*)cSize = size.Width;
			*(int*)((sbyte*)cSize + 4) = height;
			return cSize;
		}

		public unsafe static CRect* ToCRect(CRect* cRect, Rectangle rectangle)
		{
			// Rectangle(10, 20, 30, 40) is written as 10, 20, 40, 60 at offsets 0, 4, 8 and 12.
			int bottom = rectangle.Bottom;
			int right = rectangle.Right;
			int top = rectangle.Top;
			*(int*)cRect = rectangle.Left;
			*(int*)((sbyte*)cRect + 4) = top;
			*(int*)((sbyte*)cRect + 8) = right;
			*(int*)((sbyte*)cRect + 12) = bottom;
			return cRect;
		}

		public unsafe static CBitmap* ToCBitmap(Bitmap bitmap)
		{
			// GDI+ hands back a new handle that the caller owns; it is passed on with the wrapper
			// and is not deleted here.
			IntPtr hbitmap = bitmap.GetHbitmap();
			UnsafeNative.CGdiObject* s = Module1.GdiObjectFromHandle(hbitmap.ToPointer());
			return (CBitmap*)s;
		}

		public unsafe static CFont* ToCFont(Font font)
		{
			return (CFont*)Module1.GdiObjectFromHandle(font.ToHfont().ToPointer());
		}

		public static Color ToColor(uint colorRef)
		{
			// Red sits in the low byte, so 0x00332211 gives R 0x11, G 0x22, B 0x33 and alpha 255.
			return Color.FromArgb((int)(colorRef & 0xFFu), (int)((colorRef >> 8) & 0xFFu), (int)((colorRef >> 16) & 0xFFu));
		}

		public static uint ToColorRef(Color color)
		{
			// Alpha is dropped.
			return (uint)(color.R | ((color.G | (color.B << 8)) << 8));
		}

		public unsafe static byte[] ToArray(sbyte* pch)
		{
			// Counts the bytes before the zero terminator, which is left out; an empty string
			// gives an empty array.
			int num = 0;
			if (*pch != 0)
			{
				sbyte* ptr = pch;
				do
				{
					num++;
					ptr++;
				}
				while (*ptr != 0);
			}
			byte[] array = new byte[num];
			int num2 = 0;
			if (0 < num)
			{
				do
				{
					array[num2] = (byte)pch[num2];
					num2++;
				}
				while (num2 < num);
			}
			return array;
		}
	}
}
