using System;
using System.Runtime.InteropServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// PDF417 のサイズ情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した PDF417 のサイズ情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - PDF Dimension
    public class DimensionPdf : ObjectWrapper
    {
        /// <summary>
        /// Wraps a native PDF417 dimension record; all getters read the native fields directly each
        /// time.
        /// </summary>
        [CLSCompliant(false)]
        unsafe internal DimensionPdf(CDimensionPDF* pDimensionPDF)
            : base((CObject*)pDimensionPDF)
        {
        }

        /// <summary>
        /// ウィンドウ幅
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Widnow
        public unsafe uint Width
        {
            get
            {
                // Each getter re-reads the pointer so that a null base pointer raises
                // NullReferenceException rather than an access violation.
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csWidth;
            }
        }

        /// <summary>
        /// モジュールの幅
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Pitch
        public unsafe uint Pitch
        {
            get
            {
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csPitch;
            }
        }

        /// <summary>
        /// 誤り修正レベル
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Security
        public unsafe uint Security
        {
            get
            {
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Returned as a raw uint with no mapping to an enum, so callers get the stored
                // level number unchanged.
                return self->csSecurity;
            }
        }

        /// <summary>
        /// コードワード数
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Row Data Code Word
        public unsafe uint RowDataCodeWord
        {
            get
            {
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csRowDataCodeWord;
            }
        }

        /// <summary>
        /// シンボル列数
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Symbol Row Count
        public unsafe uint SymbolRowCount
        {
            get
            {
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csSymbolRowCount;
            }
        }

        /// <summary>
        /// 1シンボルで完結するか
        /// </summary>
        // [PROPERTY] C/C++ API - PDF Dimension - Cut
        public unsafe bool Cut
        {
            // Marshals the bool as a single byte, matching the one-byte boolean used at the native
            // boundary.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CDimensionPDF* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Any nonzero native value reads as true; only zero reads as false.
                return Convert.ToBoolean(self->csCut);
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - PDF Dimension
        unsafe internal CDimensionPDF* Pointer
        {
            get
            {
                // Narrows the base pointer to the PDF417 record type given to the constructor.
                return (CDimensionPDF*)base.Pointer;
            }
        }

    }
}
