using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// フィールド情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定したフィールド情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Field Object
    public class FieldObject : ObjectWrapper
    {
        /// <summary>
        /// Wraps one native database field record: its name, precision or width, and SQL type.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal FieldObject(CFieldObject* pFieldObject)
            : base((CObject*)pFieldObject)
        {
        }

        /// <summary>
        /// フィールド名
        /// </summary>
        // [PROPERTY] C/C++ API - Field Object - Name
        public unsafe string Name
        {
            get
            {
                CFieldObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Copied from the native field by address; the keep-alive below must stay after
                // it.
                string returnValue = Convert.ToString(&self->csName);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 精度,幅
        /// </summary>
        // [PROPERTY] C/C++ API - Field Object - Precision
        public unsafe uint Precision
        {
            get
            {
                CFieldObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csPrecision;
            }
        }

        /// <summary>
        /// フィールドタイプ
        /// </summary>
        // [PROPERTY] C/C++ API - Field Object - SQL Type
        public unsafe int SqlType
        {
            get
            {
                CFieldObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Returned as a raw int code with no enum mapping.
                return self->csSqlType;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Field Object
        unsafe internal CFieldObject* Pointer
        {
            get
            {
                // Narrows the base pointer to the field record type given to the constructor.
                return (CFieldObject*)base.Pointer;
            }
        }

    }
}
