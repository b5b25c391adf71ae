/*
 * Wraps one native merge item and exposes its merge type and two text settings. It derives from
 * ObjectWrapper rather than LayoutObject, so the constructor upcasts its pointer to CObject and
 * Pointer casts BasePointer back. Each getter reads the native record at call time and caches
 * nothing. A null native pointer makes any getter throw NullReferenceException.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for 差込み項目
    /// </summary>
    ///
    /// <remarks>
    ///	差込み項目の情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class MergeItem : ObjectWrapper
    {
        #region rtl_generated_code
        internal MergeItem( CMargeItem* pMargeItem) :base ( (CObject*)pMargeItem )        { }

        /// <summary>
        /// 差込み位置の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 差込み位置の種類列挙型を返します。
        /// </returns>
        public MergeTypes MergeType
        {
            get
            {
                CMargeItem* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Unchecked cast, so a native value with no MergeTypes member is returned as an
                // unnamed value.
                return (MergeTypes)(pNativeInstance->MergeType);
            }
        }

        /// <summary>
        /// 差込みの設定を返します
        /// </summary>
        ///
        /// <returns>
        /// 差込みの設定を返します。
        /// </returns>
        public string VariableNo
        {
            get
            {
                CMargeItem* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The Module1 helper reads the text from the native record, and Convert.ToString
                // makes a managed string from it. GC.KeepAlive then keeps this wrapper reachable
                // until the read is complete.
                String result = Convert.ToString(Module1.CMargeItem_GET_VAGNO(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 固続する文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 固続する文字列を返します。
        /// </returns>
        public string FixedString
        {
            get
            {
                CMargeItem* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Same read, convert and keep-alive sequence as VariableNo, using the fixed-string
                // helper.
                String result = Convert.ToString(Module1.CMargeItem_GET_FIXED_STRING(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        internal CMargeItem* Pointer
        {
            get
            {
                // Valid only because the constructor received a CMargeItem. The cast does not
                // check the type.
                return (CMargeItem*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
