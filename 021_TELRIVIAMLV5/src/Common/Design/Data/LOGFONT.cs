/*
 * Win32 LOGFONT layout for interop; sequential layout means the field order must match the native
 * struct.
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct LOGFONT
	{
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		/// <summary>
		/// The face name marshals inline as a fixed 32-character buffer, not as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}
