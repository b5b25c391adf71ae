/*
 * Holds the lazily made BitmapEx wrapper for a native input graphic. Managed disposal disposes the
 * wrapper once and clears the field, so a repeated call does nothing.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class InputGraphic :
		InputObject
	{
		private BitmapEx _bitmapData;
		
		internal unsafe InputGraphic(CInputGraphic* pInputGraphic)
			: base((CInputObject*) pInputGraphic)
		{
			this._bitmapData = null;
		}
		
		private void DisposeManagedResource()
		{
			BitmapEx bitmapData = _bitmapData;
			if (bitmapData != null)
			{
				bitmapData.Dispose();
				_bitmapData = null;
			}
		}
		
		private void DisposeNativeResource()
		{
		}
	}
}
