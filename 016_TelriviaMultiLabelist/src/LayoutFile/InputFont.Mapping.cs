/*
 * Holds the lazily made FontEx wrapper for a native input font, and releases it during managed
 * disposal.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class InputFont :
		InputObject
	{
		private FontEx _font;
		
		internal unsafe InputFont(CInputFont* pInputFont)
			: base((CInputObject*) pInputFont)
		{
			// Starts with no font wrapper. The Font getter creates one on first read.
			this._font = null;
		}
		
		private void DisposeManagedResource()
		{
			FontEx font = _font;
			if (font != null)
			{
				// Disposes the wrapper once and clears the field, so a second dispose call finds
				// nothing to release.
				font.Dispose();
				_font = null;
			}
		}
		
		private void DisposeNativeResource()
		{
		}
	}
}
