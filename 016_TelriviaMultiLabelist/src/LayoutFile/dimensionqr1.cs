using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// QR Code Model 1 のサイズ情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した QR Code Model 1 のサイズ情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - QR Dimension
    public class DimensionQR1 : ObjectWrapper
    {
        /// <summary>
        /// Wraps a native QR Code Model 1 dimension record, read in place.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal DimensionQR1(CDimensionQR1* pDimensionQR1)
            : base((CObject*)pDimensionQR1)
        {
        }

        /// <summary>
        /// 誤り訂正レベル
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Error Correction Level
        public unsafe QRErrorCorrectionLevels ErrorCorrectionLevel
        {
            get
            {
                CDimensionQR1* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Cast to the enum without validation, so an out-of-range stored value passes
                // through unchanged.
                return (QRErrorCorrectionLevels)self->csErrorCorrectionLevel;
            }
        }

        /// <summary>
        /// セルサイズ
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Cell Size
        public unsafe uint CellSize
        {
            get
            {
                CDimensionQR1* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // A plain uint copy; no keep-alive is needed because nothing native is referenced
                // after the read.
                return self->csCellSize;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - QR Dimension
        unsafe internal CDimensionQR1* Pointer
        {
            get
            {
                // Narrows the base pointer to the Model 1 record type given to the constructor.
                return (CDimensionQR1*)base.Pointer;
            }
        }

    }
}
