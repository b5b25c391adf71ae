/*
 * Exposes a native CPrinterObjectArray, held by the ObjectWrapper base, as PrinterObject entries
 * together with the printer file directory path passed to the constructor. Entries are found by
 * number through GetPrinterObject, and Dispose runs _Dispose before the base cleanup.
 */
namespace Telrivia
{
namespace MultiLabelist
{
namespace PrinterFile
{
	public unsafe partial class PrinterObjectArray : ObjectWrapper
	{
		private System.Collections.Generic.List<PrinterObject> _items;
		private string _printerFileDirectoryPath;
		private static PrinterObjectArray _default = null;

		internal PrinterObjectArray(CPrinterObjectArray* pPrinterObjectArray
						, string printerFileDirectoryPath)
			: base((CObject*)pPrinterObjectArray)
		{
			try
			{
				_items = null;
				_printerFileDirectoryPath = printerFileDirectoryPath;
			}
			catch
			{
				// Disposes the base wrapper before rethrowing, so a failed constructor leaves no
				// undisposed wrapper behind.
				base.Dispose(true);
				throw;
			}
		}

		private void Initialize() {}

		public static PrinterObjectArray Default
		{
			get
			{
				return _default;
			}
		}

		internal new CPrinterObjectArray* Pointer
		{
			get
			{
				return (CPrinterObjectArray*)base.Pointer;
			}
		}

		public PrinterObject GetPrinterObject(uint printerNo)
		{
			if (Items == null)
			{
				return null;
			}

			PrinterObject ret = null;
			// Linear scan that returns the first entry whose No matches, or null when Items is
			// null or nothing matches.
			foreach (PrinterObject item in Items)
			{
				if (item.No == printerNo)
				{
					ret = item;
					break;
				}
			}

			return ret;
		}

		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					_Dispose();
				}
				finally
				{
					// Placed in finally so the base cleanup runs even if _Dispose throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
}
}
