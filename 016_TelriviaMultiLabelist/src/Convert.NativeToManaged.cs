using System;
using System.Drawing;
using System.Text;

namespace Telrivia.MultiLabelist
{
	internal abstract partial class Convert
	{
		/// <summary>
		/// Inverse of ToCSize.
		/// </summary>
		public unsafe static Size ToSize(CSize* cSize)
		{
			return new Size(cSize->cx, cSize->cy);
		}

		public unsafe static string ToString(CString* str)
		{
			return new string(Module1.GetString(str));
		}

		/// <summary>
		/// A native multi-byte character becomes a .NET character through the system ANSI code page.
		/// </summary>
		public static char ToWChar(sbyte ch)
		{
			return Encoding.Default.GetChars(new byte[] { (byte)ch })[0];
		}

		/// <summary>
		/// Builds a new Font from the handle; the handle itself stays with the native object.
		/// </summary>
		public unsafe static Font ToFont(HFONT__* hFont)
		{
			return Font.FromHfont((IntPtr)hFont);
		}
	}
}
