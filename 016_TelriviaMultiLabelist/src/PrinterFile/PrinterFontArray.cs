namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;

    using Telrivia.MultiLabelist;

    /// <summary>Provides an interface for a font array.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.ObjectWrapper"/>
    /// <seealso cref="System.Collections.Generic.List&lt;T&gt;"/>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterFont"/>
    public partial class PrinterFontArray : ObjectWrapper
    {
        /// <summary>
        /// Owns the font wrappers; they are disposed with this array on the explicit Dispose path
        /// only.
        /// </summary>
        private List<PrinterFont> _items;

        /// <summary>Releases all resources used by this instance.</summary>
        /// <remarks>None.</remarks>
        /// <returns>None</returns>
        /// <exception cref="System.InvalidOperationException"/>
        /// <example>None.</example>
        private void OnDisposeManagedResources()
        {
            // A null list means nothing to release, so a repeated Dispose does nothing here.
            if (this._items != null)
            {
                foreach (PrinterFont __item in _items)
                {
                    // Null entries are skipped so the remaining fonts are still disposed.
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
                
                // Cleared so the fonts are not disposed twice.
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
        internal unsafe CPrinterFontArray* Pointer
        {
            get
            {
                // A typed view of the base pointer with no null check.
                return (CPrinterFontArray*)(base.Pointer);
            }
        }
        
        /// <summary>Releases all operating system resources and the memory from a font array object.</summary>
        /// <remarks>
        /// This method is called by Dispose method or Finalizer.
        /// </remarks>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
        {
            // On the explicit path the font wrappers are disposed before the base releases the
            // array.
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
                // The finalizer path does not touch the font wrappers, which may already be
                // finalized.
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
