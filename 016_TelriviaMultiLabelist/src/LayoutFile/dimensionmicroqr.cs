using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Micro QR のサイズ情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した Micro QR のサイズ情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Micro QR Dimension
    public class DimensionMicroQR : ObjectWrapper
    {
        /// <summary>
        /// Wraps a native Micro QR dimension record; the wrapper reads it in place and never copies
        /// its fields.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal DimensionMicroQR(CDimensionMicroQR* pDimensionMicroQR)
            : base((CObject*)pDimensionMicroQR)
        {
        }

        /// <summary>
        /// 誤り訂正レベル イニシャル値
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Error Correction Level
        public unsafe QRErrorCorrectionLevels ErrorCorrectionLevel
        {
            get
            {
                // Pointer is read fresh on each call, so a wrapper whose base pointer is null
                // throws here instead of reading through null.
                CDimensionMicroQR* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The native value is cast straight to the enum with no range check, so an unknown
                // stored value comes back as an undefined enum member.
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
                // Same null guard as the other getters; a plain uint field is returned by value,
                // so no keep-alive is needed after the read.
                CDimensionMicroQR* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csCellSize;
            }
        }

        /// <summary>
        /// ハンドルを取得します。
        /// </summary>
        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Micro QR Dimension
        unsafe internal CDimensionMicroQR* Pointer
        {
            // Narrows the base pointer to the Micro QR record type; the cast is only valid because
            // the constructor received that type.
            get
            {
                return (CDimensionMicroQR*)base.Pointer;
            }
        }

    }
}
