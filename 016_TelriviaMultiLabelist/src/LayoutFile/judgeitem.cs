using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 振り分け条件情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した 振り分け条件情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Judge Item
    public class JudgeItem : ObjectWrapper
    {
        /// <summary>
        /// Wraps one native sorting rule: which layout number to choose, the character range to
        /// test, and how to test it.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal JudgeItem(CFuriwakeJudgeItem* pJudgeItem)
            : base((CObject*)pJudgeItem)
        {
        }

        /// <summary>
        /// 優先度を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - Judge Item - Judge Priority
        public unsafe string FuriwakeNo
        {
            get
            {
                CFuriwakeJudgeItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Although the summary calls it a priority, the value is the stored string, copied
                // by address; the keep-alive below must follow.
                string returnValue = Convert.ToString(&self->csFuriwakeNo);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 参照範囲の開始位置を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - Judge Item - Judge Start
        public unsafe uint JudgeStart
        {
            get
            {
                CFuriwakeJudgeItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Start and end are returned raw; nothing here checks that start is not past end.
                return self->csJudgeStart;
            }
        }

        /// <summary>
        /// 参照範囲の終了位置を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - Judge Item - Judge End
        public unsafe uint JudgeEnd
        {
            get
            {
                CFuriwakeJudgeItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csJudgeEnd;
            }
        }

        /// <summary>
        /// 判定タイプを取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - Judge Item - Judge Type
        public unsafe TableKeyTypes JudgeType
        {
            get
            {
                CFuriwakeJudgeItem* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Cast to the enum with no range check.
                return (TableKeyTypes)self->csJudgeType;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Judge Item
        unsafe internal CFuriwakeJudgeItem* Pointer
        {
            get
            {
                // Narrows the base pointer to the rule record type given to the constructor.
                return (CFuriwakeJudgeItem*)base.Pointer;
            }
        }

    }
}
