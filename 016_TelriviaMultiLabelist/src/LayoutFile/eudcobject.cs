using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 外字情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した外字情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Gaiji Object
    public class EudcObject : ObjectWrapper
    {
        /// <summary>
        /// Wraps one native user-defined character record: its number and font file name.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal EudcObject(CGaijiObject* pGaijiObject)
            : base((CObject*)pGaijiObject)
        {
        }

        /// <summary>
        /// 外字ナンバー
        /// </summary>
        // [PROPERTY] C/C++ API - Gaiji Object - No
        public unsafe string No
        {
            get
            {
                CGaijiObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Number is read as a string, not an integer, so leading zeros or non-digits
                // survive as stored.
                string returnValue = Convert.ToString(&self->csNo);
                // Keeps this wrapper alive until the native string has been copied.
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 外字ファイル名
        /// </summary>
        // [PROPERTY] C/C++ API - Gaiji Object - Name
        public unsafe string Name
        {
            get
            {
                CGaijiObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                string returnValue = Convert.ToString(&self->csName);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Gaiji Object
        unsafe internal CGaijiObject* Pointer
        {
            get
            {
                // Narrows the base pointer to the user-defined character record type given to the
                // constructor.
                return (CGaijiObject*)base.Pointer;
            }
        }

    }
}
