using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 振り分け印刷の対象になる可変情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した 振り分け印刷の対象になる可変情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C 振り分け印刷情報 - 可変情報
    public class FuriwakeLayoutItem : ObjectWrapper
    {
        /// <summary>
        /// Wraps one variable item that takes part in sorting records onto layouts: which variable
        /// it is and the character range used.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal FuriwakeLayoutItem(CFuriwakeLayoutItem* pFuriwakeLayoutItem)
            : base((CObject*)pFuriwakeLayoutItem)
        {
        }

        /// <summary>
        /// 対象のバリアブルのタイプを取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変タイプ
        public unsafe ReferenceLocationTypes VariableType
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Cast to the enum with no range check.
                return (ReferenceLocationTypes)self->csVariableType;
            }
        }

        /// <summary>
        /// 対象のバリアブルの番号を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変番号
        public unsafe string VariableNo
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Copied from the native field by address; the keep-alive below must follow the
                // copy.
                string returnValue = Convert.ToString(&self->csVariableNo);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 対象のバリアブルの名前を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変名
        public unsafe string VariableName
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                string returnValue = Convert.ToString(&self->csVariableName);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 対象のバリアブルの長さを取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変長
        public unsafe uint VariableLength
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csVariableLength;
            }
        }

        /// <summary>
        /// 対象のバリアブルの番号を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変番号
        public unsafe string FuriwakeNo
        {
            // Although its summary repeats VariableNo's, this reads a separate native field.
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                string returnValue = Convert.ToString(&self->csFuriwakeNo);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 対象のバリアブルの開始位置を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変開始位置
        public unsafe uint FuriwakeStart
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Start and end are returned raw; nothing here checks their order or that they fit
                // within VariableLength.
                return self->csFuriwakeStart;
            }
        }

        /// <summary>
        /// 対象のバリアブルの終了位置を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報 - 可変終了位置
        public unsafe uint FuriwakeEnd
        {
            get
            {
                CFuriwakeLayoutItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csFuriwakeEnd;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報
        unsafe internal CFuriwakeLayoutItem* Pointer
        {
            get
            {
                // Narrows the base pointer to the item record type given to the constructor.
                return (CFuriwakeLayoutItem*)base.Pointer;
            }
        }

    }
}
