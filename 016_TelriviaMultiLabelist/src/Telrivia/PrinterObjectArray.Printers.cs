using System;
using System.Collections.Generic;
using Telrivia.MultiLabelist.LayoutFile.NativeAccess;

namespace Telrivia.MultiLabelist.PrinterFile
{
	public unsafe partial class PrinterObjectArray
	{
		/// <summary>
		/// Reads the printer files of the folder into Default, in place of the printers read before.
		/// </summary>
		public static void LoadPrinterFile(string printerFileDirectoryPath)
		{
			CPrinterObjectArray* pPrinterObjectArray = NativeFile.LoadPrinterObjectArray(printerFileDirectoryPath);
			PrinterObjectArray previous = _default;
			_default = new PrinterObjectArray(pPrinterObjectArray, printerFileDirectoryPath);
			if (previous != null)
			{
				previous.Dispose();
			}
		}

		/// <summary>
		/// The printers, in the order of the native array; built on first read.
		/// </summary>
		public IList<PrinterObject> Items
		{
			get
			{
				CPrinterObjectArray* pointer = Pointer;
				if (pointer == null)
				{
					throw new NullReferenceException();
				}
				return _items ?? (_items = WrapElements(&pointer->Base, o => new PrinterObject((CPrinterObject*)o, _printerFileDirectoryPath)));
			}
		}

		private void _Dispose()
		{
			if (_items != null)
			{
				foreach (PrinterObject item in _items)
				{
					if (item != null)
					{
						item.Dispose();
					}
				}
				_items = null;
			}
		}
	}
}
