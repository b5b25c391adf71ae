namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;

    using Telrivia.MultiLabelist;

    /// <summary>Provides an interface for a barcode array.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.ObjectWrapper"/>
    /// <seealso cref="System.Collections.Generic.List&lt;T&gt;"/>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterBarcode"/>
    public partial class PrinterBarcodeArray : ObjectWrapper
    {
        /// <summary>
        /// Owns the element wrappers; they are disposed with this array on the explicit Dispose
        /// path only.
        /// </summary>
        private List<PrinterBarcode> _items;

        /// <summary>Releases all resources used by this instance.</summary>
        /// <remarks>None.</remarks>
        /// <returns>None</returns>
        /// <exception cref="System.InvalidOperationException"/>
        /// <example>None.</example>
        private void OnDisposeManagedResources()
        {
            // A null list means none was built or it was already released, so a repeated Dispose
            // does nothing here.
            if (this._items != null)
            {
                foreach (PrinterBarcode __item in _items)
                {
                    // Null entries are skipped so one empty slot does not stop the rest from being
                    // disposed.
                    if (__item != null)
                    {
                        ((IDisposable)(__item)).Dispose();
                    }
                }
                
                // The List type is not IDisposable, so this cast yields null and the call is
                // skipped.
                IDisposable __obj = (_items as IDisposable);
                
                if (__obj != null)
                {
                    __obj.Dispose();
                }
                
                // Cleared so a second Dispose call does not dispose the elements again.
                _items = null;
            }
        }

        /// <summary>Releases unmanaged resources used by this instance.</summary>
        /// <returns>None</returns>
        /// <example>None.</example>
        private void OnDisposeUnmanagedResources()
        {
        }

        /// <summary>Gets the pointer to the native object that is associated with this type.</summary>
        /// <remarks>None.</remarks>
        internal unsafe CPrinterBarcodeArray* Pointer
        {
            get
            {
                // A typed view of the base pointer with no null check.
                return (CPrinterBarcodeArray*)(base.Pointer);
            }
        }
        
        /// <summary>Releases all operating system resources and the memory from a barcode array object.</summary>
        /// <remarks>
        /// This method is called by Dispose method or Finalizer.
        /// </remarks>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
        {
            // On the explicit path the element wrappers are disposed before the base releases the
            // array's own native hold.
            if (disposing)
            {
                try
                {
                    // Releases managed code resources, if explicit call (disposing == true).
                    OnDisposeManagedResources();
                }
                finally
                {
                    // Must call the base class implementation.
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path leaves the elements alone, since they may already be
                // finalized by then.
                try
                {
                    // Releases unmanaged code resources, if implicit call (disposing == false).
                    OnDisposeUnmanagedResources();
                }
                finally
                {
                    // Always runs, so the base is released even if cleanup throws.
                    base.Dispose(false);
                }
            }
        }
    }
}
