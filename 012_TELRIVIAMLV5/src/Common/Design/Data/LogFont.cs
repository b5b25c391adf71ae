/*
 * Mirrors the Win32 LOGFONT font description for passing to unmanaged code, so field order and
 * types must stay as they are.
 */
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
	/// LOGFONT structure
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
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
		/// Marshalled inline as a fixed buffer of 32 characters, not as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr,SizeConst=32)]
		public string lfFaceName;
	}
}
