/*
 * Exposes the height and area type of one native red-offset record on a layout. Each getter reads
 * its field through Pointer at call time and throws NullReferenceException if the pointer is null.
 * No managed state is kept.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML赤オフセットオブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された赤オフセットの属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutRed : LayoutObject
    {
        #region rtl_generated_code
        internal LayoutRed( CLayoutRed* pLayoutRed) :base ( (CLayoutObject*)pLayoutRed )        { }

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
                CLayoutRed* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Returned unchanged from the native record on every call.
                return pNativeInstance->Height;
            }
        }

        /// <summary>
        /// 赤領域の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 赤領域の種類を返します。
        /// </returns>
        public RedAreaTypes RedAreaType
        {
            get
            {
                CLayoutRed* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Cast to RedAreaTypes with no validation of the native value.
                return (RedAreaTypes)(pNativeInstance->RedAreaType);
            }
        }

        internal CLayoutRed* Pointer
        {
            get
            {
                // Valid only because the constructor took a CLayoutRed. The cast itself does not
                // check the type.
                return (CLayoutRed*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
