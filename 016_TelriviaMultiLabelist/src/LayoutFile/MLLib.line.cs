/*
 * Exposes the length, width and direction of one native line record on a layout, reading each
 * field from native memory whenever a property is read. The typed pointer goes to LayoutObject in
 * the constructor and comes back through Pointer. A null pointer makes each getter throw
 * NullReferenceException, and nothing is cached.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML直線オブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された直線の属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutLine : LayoutObject
    {
        #region rtl_generated_code
        internal LayoutLine( CLayoutLine* pLayoutLine) :base ( (CLayoutObject*)pLayoutLine )        { }

        /// <summary>
        /// 直線の長さを返します
        /// </summary>
        ///
        /// <returns>
        /// 直線の長さを返します。
        /// </returns>
        public double Length
        {
            get
            {
                CLayoutLine* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Length and Width are returned exactly as stored, with no unit conversion.
                return pNativeInstance->Length;
            }
        }

        /// <summary>
        /// 直線の幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 直線の幅を返します。
        /// </returns>
        public double Width
        {
            get
            {
                CLayoutLine* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Width;
            }
        }

        /// <summary>
        /// 直線方向の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 直線方向の種類列挙型を返します
        /// </returns>
        public LineDirections LineDirection
        {
            get
            {
                CLayoutLine* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Cast to LineDirections without a range check, so an unknown native value comes
                // back as an unnamed enum value.
                return (LineDirections)(pNativeInstance->LineDirection);
            }
        }

        internal CLayoutLine* Pointer
        {
            get
            {
                // Unchecked cast of the base pointer, valid only because the constructor took a
                // CLayoutLine.
                return (CLayoutLine*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
