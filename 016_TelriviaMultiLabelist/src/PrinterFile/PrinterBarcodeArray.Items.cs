namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using System.Collections.Generic;

    public partial class PrinterBarcodeArray
    {
        internal unsafe PrinterBarcodeArray(CPrinterBarcodeArray* pPrinterBarcodeArray, String printerFileDirectoryPath, UInt32 printerNo)
            : base((CObject*)pPrinterBarcodeArray)
        {
            _items = null;
        }

        /// <summary>Gets the barcodes, in the order of the native array; built on first read.</summary>
        public unsafe IList<PrinterBarcode> Items
        {
            get
            {
                CPrinterBarcodeArray* pPrinterBarcodeArray = Pointer;
                if (pPrinterBarcodeArray == null)
                {
                    // This throws instead of wrapping through a null native array.
                    throw new NullReferenceException();
                }
                // The elements are wrapped once and cached; later reads return the same list and
                // the same wrappers.
                return _items ?? (_items = WrapElements(&pPrinterBarcodeArray->Base, o => new PrinterBarcode((CPrinterBarcode*)o)));
            }
        }
    }
}
