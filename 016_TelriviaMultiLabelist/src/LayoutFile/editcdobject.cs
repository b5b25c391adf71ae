using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// CD編集情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定したCD編集情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - CD Edit Object
    public class EditCDObject : ObjectWrapper
    {
        /// <summary>
        /// Wraps one native check-digit edit record: a replacement string and the range it
        /// replaces.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal EditCDObject(CEditCDObject* pEditCDObject)
            : base((CObject*)pEditCDObject)
        {
        }

        /// <summary>
        /// 置換文字列
        /// </summary>
        // [PROPERTY] C/C++ API - CD Edit Object - Edit Object
        public unsafe string EditObject
        {
            get
            {
                CEditCDObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The string is copied from the native field by address, so the keep-alive below
                // must follow the copy.
                string returnValue = Convert.ToString(&self->csEditObject);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 置換開始位置
        /// </summary>
        // [PROPERTY] C/C++ API - CD Edit Object - Start
        public unsafe uint Start
        {
            get
            {
                CEditCDObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Start and End are returned raw; nothing here checks that Start is not past End.
                return self->csStart;
            }
        }

        /// <summary>
        /// 置換終了位置
        /// </summary>
        // [PROPERTY] C/C++ API - CD Edit Object - End
        public unsafe uint End
        {
            get
            {
                CEditCDObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csEnd;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - CD Edit Object
        unsafe internal CEditCDObject* Pointer
        {
            get
            {
                // Narrows the base pointer to the edit record type given to the constructor.
                return (CEditCDObject*)base.Pointer;
            }
        }

    }
}
