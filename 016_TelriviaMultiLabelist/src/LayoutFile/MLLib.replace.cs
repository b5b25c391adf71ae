/*
 * Wraps one native string replacement rule and exposes its search text, replacement text and
 * replace type. It derives from ObjectWrapper, so the constructor upcasts to CObject and Pointer
 * casts BasePointer back. Each getter reads the native record at call time and caches nothing.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for 文字列置換条件
    /// </summary>
    ///
    /// <remarks>
    ///	文字列置換の情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class Replace : ObjectWrapper
    {
        #region rtl_generated_code
        internal Replace( CReplace* pReplace) :base ( (CObject*)pReplace )        { }

        /// <summary>
        /// 検索文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 検索文字列を返します。
        /// </returns>
        public string SearchString
        {
            get
            {
                CReplace* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The Module1 helper reads the search text, and Convert.ToString makes a managed
                // string from it. GC.KeepAlive keeps this wrapper reachable until the read ends,
                // so the wrapper cannot be collected mid-call.
                String result = Convert.ToString(Module1.CReplace_GET_SEARCH_STRING(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 置換文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 置換文字列を返します。
        /// </returns>
        public string ReplaceWith
        {
            get
            {
                CReplace* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Same read, convert and keep-alive sequence as SearchString, using the
                // replacement-text helper.
                String result = Convert.ToString(Module1.CReplace_GET_REPLACE_WITH(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 置換種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 置換種類を返します。
        /// </returns>
        public ReplaceTypes ReplaceType
        {
            get
            {
                CReplace* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Cast to ReplaceTypes without validation, so an unknown native value becomes an
                // unnamed enum value.
                return (ReplaceTypes)(pNativeInstance->ReplaceType);
            }
        }

        internal CReplace* Pointer
        {
            get
            {
                // Valid only because the constructor received a CReplace. The cast does not check
                // the type.
                return (CReplace*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
