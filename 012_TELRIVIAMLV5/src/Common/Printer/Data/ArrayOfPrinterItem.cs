/*
 * Holds local printer entries and builds them from System.Printing queues. Create enumerates local
 * queues once, keeps the filtered list in a static cache, and from then on hands out clones, so
 * callers can change their copy without touching the cache. CreatePrinterDriver builds a fresh,
 * uncached list by pairing selectable driver entries with queues. Both builders return null when
 * enumeration throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    public class ArrayOfPrinterItem : MLDataCollectionBase<PrinterItem>
    {
        /// <summary>
        /// Items are copied through PrinterItem.Clone, so the returned list and its entries are new
        /// objects.
        /// </summary>
        public override object Clone()
        {
            var result = new ArrayOfPrinterItem();
            foreach (var item in this)
                result.Add((PrinterItem)item.Clone());
            return result;
        }

        /// <summary>
        /// Names are compared with string.Equals, which is case-sensitive; the first match is
        /// returned, or null when there is none.
        /// </summary>
        public PrinterItem GetItem(string sName)
        {
            var oPrinterItem = this.Where(oItem =>
            {
                return oItem.Name.Equals(sName);
            }).ToList();

            return oPrinterItem.FirstOrDefault();
        }

        public List<string> GetNames()
        {
            return this.Select(oItem => oItem.Name).ToList();
        }

        // Printer List를 생성하는 부분
        private static ArrayOfPrinterItem PrinterItems;
        public static ArrayOfPrinterItem Create()
        {
            // Nothing in this class clears the cache after a successful build, so later calls copy
            // the first list.
            if (PrinterItems != null)
            {
                return (ArrayOfPrinterItem)PrinterItems.Clone();
            }

            PrinterItems = new ArrayOfPrinterItem();
            try
            {
                var oPrintServer = new LocalPrintServer();
                var oPrintQueues = oPrintServer.GetPrintQueues();
                foreach (var item in oPrintQueues)
                {
                    // Only queues whose driver passes IsTelriviaPrinterDriver are listed.
                    if (Manager.Printer.IsTelriviaPrinterDriver(item.QueueDriver.Name) == true)
                    {
                        PrinterItems.Add(new PrinterItem(item.Name, item.QueueDriver.Name, item.QueuePort.Name, true));
                    }
                }
            }
            catch
            {
                // A failed build leaves the cache null, so the next Create call enumerates again.
                PrinterItems = null;
            }

            // Even the first build returns a clone, so the cached instance itself is never handed
            // out.
            return PrinterItems == null ? null : (ArrayOfPrinterItem)PrinterItems.Clone();
        }

        /// <summary>
        /// For each entry from SlectablePrinterDrivers, it picks the queue whose name equals
        /// PrinterInfo.Device.Model and skips entries with no such queue; the false flag makes each
        /// item take the default printer icon.
        /// </summary>
        public static ArrayOfPrinterItem CreatePrinterDriver()
        {
            ArrayOfPrinterItem oPrinterItems = new ArrayOfPrinterItem();
            try
            {
                PrintServer oPrintServer = new LocalPrintServer();
                PrintQueueCollection oPrintQueueCollection = oPrintServer.GetPrintQueues();
                foreach (var oPrinter in Manager.Printer.Printers.SlectablePrinterDrivers())
                {
                    PrintQueue oPrintQueue = oPrintQueueCollection.FirstOrDefault(prt => prt.Name == oPrinter.PrinterInfo.Device.Model);
                    if (oPrintQueue != null)
                    {
                        oPrinterItems.Add(new PrinterItem(oPrintQueue.Name, oPrintQueue.QueueDriver.Name, oPrintQueue.QueuePort.Name, false));
                    }
                }

            }
            catch
            {
                // An exception discards any partly filled list, and null is returned.
                oPrinterItems = null;
            }

            return oPrinterItems;
        }
    }
}
