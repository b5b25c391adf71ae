/*
 * Exposes a native barcode layout record as read-only properties. Plain values come from fixed
 * byte offsets starting at 136: data type, kind, height, bar and space widths, flags and segment
 * count. Strings are converted from the native string slots at offsets 144, 200 and 204. The
 * check-digit settings and the Dimension settings are native pointers, at offset 192 and at
 * offsets 216 to 240, and are wrapped on demand. Those wrappers are cached in the fields the
 * constructor clears, and each read checks the cache against the current native pointer. Dispose
 * releases the cached wrappers, then the base object.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	
	public partial class LayoutBarcode :
		LayoutObject
	{
		public unsafe DataTypes DataType
		{
			get
			{
				// Every getter starts the same way. A null base pointer means there is no record
				// to read, so it throws NullReferenceException instead of dereferencing.
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// Barcode fields start at offset 136, as the box and command fields do in their
				// own records.
				return (DataTypes)(*(Int32*)((byte*)pNative + 136));
			}
		}
		public unsafe Int32 Kind
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// Returned as a raw Int32 with no enum cast, so callers get whatever number the
				// record holds.
				return *(Int32*)((byte*)pNative + 140);
			}
		}
		public unsafe String FixedString
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 144)));
				// Keeps this wrapper reachable until the native string at offset 144 has been
				// converted.
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		public unsafe Double Height
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// An 8-byte double at offset 152, which is why the next field starts at offset 160
				// rather than 156.
				return *(Double*)((byte*)pNative + 152);
			}
		}
		public unsafe Int32 DescriptionFontKind
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Int32*)((byte*)pNative + 160);
			}
		}
		public unsafe BarRatioTypes BarRatioType
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The value is cast to the enum without validation, so an unlisted number passes
				// through as is.
				return (BarRatioTypes)(*(Int32*)((byte*)pNative + 164));
			}
		}
		public unsafe Int32 ScaleFactor
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Int32*)((byte*)pNative + 168);
			}
		}
		public unsafe Int32 NarrowSpace
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// NarrowSpace, WideSpace, NarrowBar and WideBar are consecutive 32-bit values at
				// offsets 172, 176, 180 and 184.
				return *(Int32*)((byte*)pNative + 172);
			}
		}
		public unsafe Int32 WideSpace
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Int32*)((byte*)pNative + 176);
			}
		}
		public unsafe Int32 NarrowBar
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Int32*)((byte*)pNative + 180);
			}
		}
		public unsafe Int32 WideBar
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Int32*)((byte*)pNative + 184);
			}
		}
		public unsafe Boolean AutoCheckDigit
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The 32-bit value at offset 188 goes through Convert.ToBoolean, and the getter's
				// result is marshaled as a one-byte bool.
				return Convert.ToBoolean(*(Int32*)((byte*)pNative + 188));
			}
		}
		public unsafe CheckDigit CheckDigitSettings
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CCheckDigit* pCheckDigitSettingsNative;
				// Offset 192 holds a pointer to a separate check-digit record, not the record
				// itself. It may be null, or point elsewhere on a later read.
				pCheckDigitSettingsNative = *(CCheckDigit**)((byte*)pNative + 192);
				CheckDigit refCheckDigitSettings;
				refCheckDigitSettings = _checkDigitSettings;
				// A cached wrapper whose address no longer matches the stored pointer is stale and
				// is disposed. For example, with a wrapper cached over address A and the record
				// now holding B, the A wrapper is disposed and a new one is built over B.
				if (refCheckDigitSettings != null && (IntPtr)refCheckDigitSettings.Pointer != (IntPtr)pCheckDigitSettingsNative)
				{
					CheckDigit refRefCheckDigitSettings;
					refRefCheckDigitSettings = _checkDigitSettings;
					if (refRefCheckDigitSettings != null)
					{
						refRefCheckDigitSettings.Dispose();
					}
					_checkDigitSettings = null;
				}
				// A new wrapper is made only when none is cached and the pointer is non-null. If
				// the record now holds null, any old wrapper has already been disposed and null is
				// returned.
				if (_checkDigitSettings == null && pCheckDigitSettingsNative != null)
				{
					_checkDigitSettings = new CheckDigit(pCheckDigitSettingsNative);
				}
				return _checkDigitSettings;
			}
		}
		public unsafe Boolean IsVariableLength
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// Getters are not in offset order. The behavior at 196 and the strings at 200 and
				// 204 lie between the check-digit pointer at 192 and this flag at 208.
				return Convert.ToBoolean(*(Int32*)((byte*)pNative + 208));
			}
		}
		public unsafe Int32 SegmentCount
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The segment count follows at offset 212 and is returned unchecked.
				return *(Int32*)((byte*)pNative + 212);
			}
		}
		public unsafe AutoStartStopBehaviors AutoStartStopBehavior
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The start/stop behavior at offset 196 comes directly after the check-digit
				// pointer.
				return (AutoStartStopBehaviors)(*(Int32*)((byte*)pNative + 196));
			}
		}
		public unsafe String AutoStartCharacter
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 200)));
				GC.KeepAlive(this);
				// Keeps this wrapper alive through the conversion of the string slot at offset
				// 200.
				return retRefNative;
			}
		}
		public unsafe String AutoStopCharacter
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 204)));
				GC.KeepAlive(this);
				// Same keep-alive reason for the string slot at offset 204.
				return retRefNative;
			}
		}
		public unsafe DimensionPdf PdfCode
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionPDF* pPdfCodeNative;
				// The seven Dimension pointers sit 4 bytes apart from offset 216 to offset 240, so
				// this layout matches a process with 4-byte pointers.
				pPdfCodeNative = *(CDimensionPDF**)((byte*)pNative + 216);
				DimensionPdf refPdfCode;
				refPdfCode = _pdfCode;
				// Uses the same stale check as CheckDigitSettings. A cached wrapper over a
				// different address is disposed before the current pointer is wrapped.
				if (refPdfCode != null && (IntPtr)refPdfCode.Pointer != (IntPtr)pPdfCodeNative)
				{
					DimensionPdf refRefPdfCode;
					refRefPdfCode = _pdfCode;
					if (refRefPdfCode != null)
					{
						refRefPdfCode.Dispose();
					}
					_pdfCode = null;
				}
				if (_pdfCode == null && pPdfCodeNative != null)
				{
					// Returns null when the record stores no PDF settings pointer.
					_pdfCode = new DimensionPdf(pPdfCodeNative);
				}
				return _pdfCode;
			}
		}
		public unsafe DimensionData DataCode
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionDATA* pDataCodeNative;
				// The pointer at offset 220 is read again on every access, so the returned wrapper
				// always reflects the record's current pointer.
				pDataCodeNative = *(CDimensionDATA**)((byte*)pNative + 220);
				DimensionData refDataCode;
				refDataCode = _dataCode;
				if (refDataCode != null && (IntPtr)refDataCode.Pointer != (IntPtr)pDataCodeNative)
				{
					DimensionData refRefDataCode;
					refRefDataCode = _dataCode;
					if (refRefDataCode != null)
					{
						refRefDataCode.Dispose();
					}
					_dataCode = null;
				}
				if (_dataCode == null && pDataCodeNative != null)
				{
					// Reuses the cached DimensionData while the address is unchanged, so repeated
					// reads return the same object.
					_dataCode = new DimensionData(pDataCodeNative);
				}
				return _dataCode;
			}
		}
		public unsafe DimensionVery VeryCode
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionVERY* pVeryCodeNative;
				// The pointer slot at offset 224; a null pointer yields null after any stale
				// wrapper is released.
				pVeryCodeNative = *(CDimensionVERY**)((byte*)pNative + 224);
				DimensionVery refVeryCode;
				refVeryCode = _veryCode;
				if (refVeryCode != null && (IntPtr)refVeryCode.Pointer != (IntPtr)pVeryCodeNative)
				{
					DimensionVery refRefVeryCode;
					refRefVeryCode = _veryCode;
					if (refRefVeryCode != null)
					{
						refRefVeryCode.Dispose();
					}
					_veryCode = null;
				}
				if (_veryCode == null && pVeryCodeNative != null)
				{
					_veryCode = new DimensionVery(pVeryCodeNative);
				}
				return _veryCode;
			}
		}
		public unsafe DimensionQR1 QR1Code
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionQR1* p_QR1CodeNative;
				// The pointer slot at offset 228. The QR1 and QR2 settings are kept in separate
				// slots and separate caches.
				p_QR1CodeNative = *(CDimensionQR1**)((byte*)pNative + 228);
				DimensionQR1 ref_QR1Code;
				ref_QR1Code = _qr1Code;
				if (ref_QR1Code != null && (IntPtr)ref_QR1Code.Pointer != (IntPtr)p_QR1CodeNative)
				{
					DimensionQR1 refRef_QR1Code;
					refRef_QR1Code = _qr1Code;
					if (refRef_QR1Code != null)
					{
						refRef_QR1Code.Dispose();
					}
					_qr1Code = null;
				}
				// A wrapper is created only for a non-null pointer with no cache, so a missing QR1
				// record never produces an empty wrapper.
				if (_qr1Code == null && p_QR1CodeNative != null)
				{
					_qr1Code = new DimensionQR1(p_QR1CodeNative);
				}
				return _qr1Code;
			}
		}
		public unsafe DimensionQR2 QR2Code
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionQR2* p_QR2CodeNative;
				// The pointer slot at offset 232, handled exactly like the QR1 slot before it.
				p_QR2CodeNative = *(CDimensionQR2**)((byte*)pNative + 232);
				DimensionQR2 ref_QR2Code;
				ref_QR2Code = _qr2Code;
				if (ref_QR2Code != null && (IntPtr)ref_QR2Code.Pointer != (IntPtr)p_QR2CodeNative)
				{
					DimensionQR2 refRef_QR2Code;
					refRef_QR2Code = _qr2Code;
					if (refRef_QR2Code != null)
					{
						refRef_QR2Code.Dispose();
					}
					_qr2Code = null;
				}
				if (_qr2Code == null && p_QR2CodeNative != null)
				{
					_qr2Code = new DimensionQR2(p_QR2CodeNative);
				}
				return _qr2Code;
			}
		}
		public unsafe DimensionMicroQR MicroQRCode
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionMicroQR* pMicroQRCodeNative;
				// The pointer slot at offset 236. A changed address replaces the cached MicroQR
				// wrapper.
				pMicroQRCodeNative = *(CDimensionMicroQR**)((byte*)pNative + 236);
				DimensionMicroQR refMicroQRCode;
				refMicroQRCode = _microQRCode;
				if (refMicroQRCode != null && (IntPtr)refMicroQRCode.Pointer != (IntPtr)pMicroQRCodeNative)
				{
					DimensionMicroQR refRefMicroQRCode;
					refRefMicroQRCode = _microQRCode;
					if (refRefMicroQRCode != null)
					{
						refRefMicroQRCode.Dispose();
					}
					_microQRCode = null;
				}
				if (_microQRCode == null && pMicroQRCodeNative != null)
				{
					_microQRCode = new DimensionMicroQR(pMicroQRCodeNative);
				}
				return _microQRCode;
			}
		}
		public unsafe DimensionMaxi MaxiCode
		{
			get
			{
				CLayoutBarcode* pNative = (CLayoutBarcode*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				CDimensionMAXI* pMaxiCodeNative;
				// The last pointer slot, at offset 240. It ends the pointer block that starts at
				// offset 216.
				pMaxiCodeNative = *(CDimensionMAXI**)((byte*)pNative + 240);
				DimensionMaxi refMaxiCode;
				refMaxiCode = _maxiCode;
				if (refMaxiCode != null && (IntPtr)refMaxiCode.Pointer != (IntPtr)pMaxiCodeNative)
				{
					DimensionMaxi refRefMaxiCode;
					refRefMaxiCode = _maxiCode;
					if (refRefMaxiCode != null)
					{
						refRefMaxiCode.Dispose();
					}
					_maxiCode = null;
				}
				if (_maxiCode == null && pMaxiCodeNative != null)
				{
					_maxiCode = new DimensionMaxi(pMaxiCodeNative);
				}
				return _maxiCode;
			}
		}
		internal unsafe CLayoutBarcode* Pointer
		{
			get
			{
				// Reinterprets the base pointer as the barcode record type, without a null check.
				return (CLayoutBarcode*) base.Pointer;
			}
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Disposes the cached check-digit and Dimension wrappers before the base
					// object is released.
					DisposeManagedResource();
				}
				finally
				{
					// In finally, so the base cleanup runs even when a cached wrapper's Dispose
					// throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					DisposeNativeResource();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
