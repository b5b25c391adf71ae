namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using System.Collections.Generic;

    public partial class PrinterFontArray
    {
        internal unsafe PrinterFontArray(CPrinterFontArray* pPrinterFontArray, String printerFileDirectoryPath, UInt32 printerNo)
            : base((CObject*)pPrinterFontArray)
        {
            _items = null;
        }

        /// <summary>Gets the fonts, in the order of the native array; built on first read.</summary>
        public unsafe IList<PrinterFont> Items
        {
            get
            {
                CPrinterFontArray* pPrinterFontArray = Pointer;
                if (pPrinterFontArray == null)
                {
                    // A null native array throws here instead of being wrapped.
                    throw new NullReferenceException();
                }
                // The list is built on the first read and returned unchanged afterwards.
                return _items ?? (_items = WrapElements(&pPrinterFontArray->Base, o => new PrinterFont((CPrinterFont*)o)));
            }
        }
    }
}
