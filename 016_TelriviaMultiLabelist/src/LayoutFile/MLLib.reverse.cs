/*
 * Exposes the height and width of one native reverse-print area on a layout. Both getters take the
 * typed pointer through Pointer and throw NullReferenceException when it is null. Otherwise they
 * read the field at call time, with no caching or conversion.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML反転エリアオブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された反転エリアの属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutReverse : LayoutObject
    {
        #region rtl_generated_code
        internal LayoutReverse( CLayoutReverse* pLayoutReverse) :base ( (CLayoutObject*)pLayoutReverse )        { }

        /// <summary>
        /// 高さを返します
        /// </summary>
        ///
        /// <returns>
        /// 高さを返します。
        /// </returns>
        public double Height
        {
            get
            {
                CLayoutReverse* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Read directly from native memory on every call.
                return pNativeInstance->Height;
            }
        }

        /// <summary>
        /// 幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 幅を返します。
        /// </returns>
        public double Width
        {
            get
            {
                CLayoutReverse* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Width;
            }
        }

        internal CLayoutReverse* Pointer
        {
            get
            {
                // Unchecked cast, valid only because the constructor took a CLayoutReverse.
                return (CLayoutReverse*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
