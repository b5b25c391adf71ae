using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// DataMatrix のサイズ情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した DataMatrix のサイズ情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - DataMatrix Dimension
    public class DimensionVery : ObjectWrapper
    {
        /// <summary>
        /// Wraps a native DataMatrix dimension record, read in place.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal DimensionVery(CDimensionVERY* pDimensionVERY)
            : base((CObject*)pDimensionVERY)
        {
        }

        /// <summary>
        /// バーコードサイズ
        /// </summary>
        // [PROPERTY] C/C++ API - DataMatrix Dimension - Matrix
        public unsafe uint Matrix
        {
            get
            {
                CDimensionVERY* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csMatrix;
            }
        }

        /// <summary>
        /// 誤り訂正レベル イニシャル値
        /// </summary>
        // [PROPERTY] C/C++ API - DataMatrix Dimension - Error Correction Level
        public unsafe int ErrorCorrectionLevel
        {
            get
            {
                CDimensionVERY* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Unlike the QR classes this level is a signed int with no enum mapping, so
                // negative stored values come back as they are.
                return self->csErrorCorrectionLevel;
            }
        }

        /// <summary>
        /// セルサイズ
        /// </summary>
        // [PROPERTY] C/C++ API - DataMatrix Dimension - Cell Size
        public unsafe uint CellSize
        {
            get
            {
                CDimensionVERY* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csCellSize;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - DataMatrix Dimension
        unsafe internal CDimensionVERY* Pointer
        {
            get
            {
                // Narrows the base pointer to the DataMatrix record type given to the constructor.
                return (CDimensionVERY*)base.Pointer;
            }
        }

    }
}
