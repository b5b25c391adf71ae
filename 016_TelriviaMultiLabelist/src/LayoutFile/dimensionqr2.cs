using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// QR Code Model 2 のサイズ情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した QR Code Model 2 のサイズ情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - QR Dimension
    public class DimensionQR2 : ObjectWrapper
    {
        /// <summary>
        /// Wraps a native QR Code Model 2 dimension record, including the split-symbol settings.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal DimensionQR2(CDimensionQR2* pDimensionQR2)
            : base((CObject*)pDimensionQR2)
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
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Enum casts here and in ConnectionMode do no range check on the stored value.
                return (QRErrorCorrectionLevels)self->csErrorCorrectionLevel;
            }
        }

        /// <summary>
        /// 接続モード
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Connection Mode
        public unsafe QRConnectionModes ConnectionMode
        {
            get
            {
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return (QRConnectionModes)self->csConnectionMode;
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
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csCellSize;
            }
        }

        /// <summary>
        /// 分割数
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Divide Count
        public unsafe uint DivideCount
        {
            get
            {
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csDivideCount;
            }
        }

        /// <summary>
        /// 分割番号
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Divide No
        public unsafe uint DivideNo
        {
            get
            {
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csDivideNo;
            }
        }

        /// <summary>
        /// パリティデータ
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Key
        public unsafe string Key
        {
            get
            {
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The string is built from the address of the native field, so this object must
                // stay reachable until the copy is made.
                string returnValue = Convert.ToString(&self->csKey);
                // Keeps this wrapper alive past the native read so it cannot be finalized, and its
                // native record released, while the field is being copied.
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 続行識別コード
        /// </summary>
        // [PROPERTY] C/C++ API - QR Dimension - Separator
        public unsafe string Separator
        {
            get
            {
                CDimensionQR2* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Same rule as Key: the native field is read by address, so the keep-alive below
                // must stay after this line.
                string returnValue = Convert.ToString(&self->csSeparator);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - QR Dimension
        unsafe internal CDimensionQR2* Pointer
        {
            get
            {
                // Narrows the base pointer to the Model 2 record type given to the constructor.
                return (CDimensionQR2*)base.Pointer;
            }
        }

    }
}
