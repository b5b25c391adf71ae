/*
 * Exposes the attributes of one native figure record on a label layout as read-only .NET
 * properties. The constructor hands the native CLayoutZukei pointer to LayoutObject as a
 * CLayoutObject pointer, and every getter gets it back through Pointer, which casts BasePointer to
 * the figure type. Each getter reads one field of the native struct at call time, so values are
 * not cached and reflect the current native memory. Nothing in this class allocates or frees
 * native memory, and it has no Dispose override.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML図形オブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された図形の属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutFigure : LayoutObject
    {
        #region rtl_generated_code
        /// <summary>
        /// The pointer is upcast so the base class can store it. The class adds no fields, so
        /// construction does nothing beyond the base call.
        /// </summary>
        internal LayoutFigure( CLayoutZukei* pLayoutZukei) :base ( (CLayoutObject*)pLayoutZukei )        { }

        /// <summary>
        /// コマンドオブジェクトを返します
        /// </summary>
        ///
        /// <returns>
        /// コマンドオブジェクトが指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool CommandUse
        {
            get
            {
                // Pointer is read into a local once, so the null test and the field read use the
                // same value. A null native pointer becomes a NullReferenceException here instead
                // of being dereferenced. Every getter in these wrappers follows the same pattern.
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Convert.ToBoolean turns the raw native flag value into a bool, rather than the
                // field being read as a bool directly.
                return Convert.ToBoolean(pNativeInstance->CommandUse);
            }
        }

        /// <summary>
        /// 種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 種類を返します。
        /// </returns>
        public FigureTypes FigureType
        {
            get
            {
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The native number is cast straight to FigureTypes with no range check. A value
                // with no matching member comes back as an unnamed enum value, so callers that
                // switch on it should keep a default case.
                return (FigureTypes)(pNativeInstance->FigureType);
            }
        }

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
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Height, Width and LineWidth are returned exactly as stored, with no unit
                // conversion or rounding.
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
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Width;
            }
        }

        /// <summary>
        /// 外側線の幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 外側線の幅を返します。
        /// </returns>
        public double LineWidth
        {
            get
            {
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->LineWidth;
            }
        }

        /// <summary>
        /// 外側線の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 外側線の種類を返します。
        /// </returns>
        public LineTypes LineType
        {
            get
            {
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // LineType, ArcType and LinePattern use the same unchecked enum cast as
                // FigureType.
                return (LineTypes)(pNativeInstance->LineType);
            }
        }

        /// <summary>
        /// 角丸の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 角丸の種類を返します。
        /// </returns>
        public ArcTypes ArcType
        {
            get
            {
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (ArcTypes)(pNativeInstance->ArcType);
            }
        }

        /// <summary>
        /// パターンの種類を返します
        /// </summary>
        ///
        /// <returns>
        /// パターンの種類を返します。
        /// </returns>
        public LinePatterns LinePattern
        {
            get
            {
                CLayoutZukei* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (LinePatterns)(pNativeInstance->LinePattern);
            }
        }

        /// <summary>
        /// Reinterprets the base class pointer as the figure struct. The cast is valid only because
        /// the constructor received a CLayoutZukei, and nothing checks the type again. A null
        /// BasePointer gives null, which the getters turn into an exception.
        /// </summary>
        internal CLayoutZukei* Pointer
        {
            get
            {
                return (CLayoutZukei*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
