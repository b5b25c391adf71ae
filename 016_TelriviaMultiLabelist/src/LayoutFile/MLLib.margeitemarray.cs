/*
 * Wraps a native merge item array and owns a managed list of MergeItem wrappers held in _items.
 * The constructor leaves the list null. On explicit disposal, the Dispose override disposes each
 * wrapper in the list and then disposes the base wrapper. On the finalizer path, the list is not
 * touched.
 */
using System;
using System.Collections.Generic;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for 差込み項目配列
    /// </summary>
    ///
    /// <remarks>
    ///	差込み項目の情報の配列を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe partial class MergeItemArray : ObjectWrapper
    {
        /// <summary>
        /// This object owns the list: every non-null MergeItem in it is disposed together with the
        /// array. The field stays null until something fills it.
        /// </summary>
        private	  List<MergeItem>  _items;


        #region rtl_generated_code
        internal MergeItemArray( CMargeItemArray* pMargeItemArray) :base ( (CObject*)pMargeItemArray )
        {
            // A throw before ok is set leaves the flag false, so the finally block disposes the
            // base before the exception propagates.
            bool ok = false;
            try 
            {
                _items = null;
                ok = true;
            }
            finally
            {
                if ( ok != true )
                {
                    base.Dispose( true );
                }
            }
        }

        private void Dispose_NewCode()
        {
            IDisposable disposable;
            if ( _items != null)
            {
                // Null entries are skipped, and each other item is disposed once per dispose of
                // the array.
                foreach (MergeItem item in _items)
                {
                    if ( item != null ) { (item as IDisposable).Dispose(); }
                }
                // The list itself is disposed only if it implements IDisposable. Clearing the
                // field afterwards makes a second dispose skip this whole block.
                disposable = _items as IDisposable;
                if (disposable != null) { disposable.Dispose(); }
                _items = null;
            }
        }

        private void Dispose_DeleteCode()
        {
        }

        internal CMargeItemArray* Pointer
        {
            get
            {
                return (CMargeItemArray*)BasePointer;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // An explicit dispose releases the item wrappers first. base.Dispose(true) is in a
            // finally block, so it still runs if an item's Dispose throws.
            if ( disposing )
            {
                try
                {
                Dispose_NewCode();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path the managed list is left alone, and only the empty hook
                // and base.Dispose(false) run.
                try
                {
                    Dispose_DeleteCode();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion //rtl_generated_code
    }
}
