/*
 * Caches the wrappers for a barcode's check-digit settings and its Dimension settings objects.
 * Each field starts null and is filled by its getter. Managed disposal disposes each wrapper that
 * is present and nulls its field, so empty fields are skipped and a second dispose is harmless.
 * Native cleanup has nothing of its own to release.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class LayoutBarcode :
		LayoutObject
	{
		private CheckDigit _checkDigitSettings;
		private DimensionPdf _pdfCode;
		private DimensionData _dataCode;
		private DimensionVery _veryCode;
		private DimensionQR1 _qr1Code;
		private DimensionQR2 _qr2Code;
		private DimensionMicroQR _microQRCode;
		private DimensionMaxi _maxiCode;
		
		internal unsafe LayoutBarcode(CLayoutBarcode* pLayoutBarcode)
			: base((CLayoutObject*) pLayoutBarcode)
		{
			this._checkDigitSettings = null;
			this._pdfCode = null;
			this._dataCode = null;
			this._veryCode = null;
			this._qr1Code = null;
			this._qr2Code = null;
			this._microQRCode = null;
			this._maxiCode = null;
		}
		
		/// <summary>
		/// If one wrapper's Dispose throws, the remaining wrappers here are skipped. The caller's
		/// finally block still runs the base cleanup.
		/// </summary>
		private void DisposeManagedResource()
		{
			CheckDigit checkDigitSettings = _checkDigitSettings;
			if (checkDigitSettings != null)
			{
				checkDigitSettings.Dispose();
				_checkDigitSettings = null;
			}
			DimensionPdf pdfCode = _pdfCode;
			if (pdfCode != null)
			{
				pdfCode.Dispose();
				_pdfCode = null;
			}
			DimensionData dataCode = _dataCode;
			if (dataCode != null)
			{
				dataCode.Dispose();
				_dataCode = null;
			}
			DimensionVery veryCode = _veryCode;
			if (veryCode != null)
			{
				veryCode.Dispose();
				_veryCode = null;
			}
			DimensionQR1 qR1Code = _qr1Code;
			if (qR1Code != null)
			{
				qR1Code.Dispose();
				_qr1Code = null;
			}
			DimensionQR2 qR2Code = _qr2Code;
			if (qR2Code != null)
			{
				qR2Code.Dispose();
				_qr2Code = null;
			}
			DimensionMicroQR microQRCode = _microQRCode;
			if (microQRCode != null)
			{
				microQRCode.Dispose();
				_microQRCode = null;
			}
			DimensionMaxi maxiCode = _maxiCode;
			if (maxiCode != null)
			{
				maxiCode.Dispose();
				_maxiCode = null;
			}
		}
		
		private void DisposeNativeResource()
		{
		}
	}
}
