using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 入力オブジェクト情報を照会するための抽象クラスです。
    /// </summary>
    /// <remarks>
    /// 入力オブジェクト情報を照会するための抽象クラスです。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Input Object
    public abstract class InputObject : ObjectWrapper
    {
        /// <summary>
        /// Base for input objects; each concrete type supplies a native record derived from the
        /// input object record.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal InputObject(CInputObject* pInputObject)
            : base((CObject*)pInputObject)
        {
        }

        /// <summary>
        /// 入力オブジェクトのタイプ
        /// </summary>
        // [PROPERTY] C/C++ API - Input Object - Object Type
        public unsafe InputObjectTypes ObjectType
        {
            get
            {
                CInputObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Object and location types are cast to enums without validation.
                return (InputObjectTypes)self->csObjectType;
            }
        }

        /// <summary>
        /// 入力オブジェクトの位置タイプ
        /// </summary>
        // [PROPERTY] C/C++ API - Input Object - Location Type
        public unsafe InputLocationTypes LocationType
        {
            get
            {
                CInputObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return (InputLocationTypes)self->csLocationType;
            }
        }

        /// <summary>
        /// Y座標
        /// </summary>
        // [PROPERTY] C/C++ API - Input Object - Position Y
        public unsafe uint PositionY
        {
            get
            {
                CInputObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Coordinates are unsigned, so a position can never read as negative.
                return self->csPositionY;
            }
        }

        /// <summary>
        /// X座標
        /// </summary>
        // [PROPERTY] C/C++ API - Input Object - Position X
        public unsafe uint PositionX
        {
            get
            {
                CInputObject* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csPositionX;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Input Object
        unsafe internal CInputObject* Pointer
        {
            get
            {
                // Narrows the base pointer to the input object record type given to the
                // constructor.
                return (CInputObject*)base.Pointer;
            }
        }

    }
}
