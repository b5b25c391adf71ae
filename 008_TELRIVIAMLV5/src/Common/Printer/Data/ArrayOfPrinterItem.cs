/*
 * Holds local printer entries and supports lookup by name and a deep Clone. Create reads the local
 * print server once, caches the result in a static field and returns a copy on each call, so
 * callers can edit their list without altering the cache. CreatePrinterDriver queries the server
 * without touching the cache.
 */
#region Using

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Device.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;

#endregion

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    /// <summary>
    /// PrinterItem 들의 목록.
    /// </summary>
    public class ArrayOfPrinterItem : MLDataCollectionBase<PrinterItem>
    {
        #region Members

        /// <summary>
        /// Shared by the whole process and filled by the first successful Create. It is null until
        /// then, and is reset to null when a query throws, so the next call queries again.
        /// </summary>
        private static ArrayOfPrinterItem PrinterItems = null;

        #endregion

        public override object Clone()
        {
            var oClone = new ArrayOfPrinterItem();

            foreach (var oItem in this)
            {
                oClone.Add(oItem.Clone() as PrinterItem);
            }

            return oClone;
        }

        /// <summary>
        /// 리스트에서 지정한 장치명에 매치되는 항목을 찾아서 반환한다.
        /// </summary>
        public PrinterItem GetItem(string sName)
        {
            // Returns the first item whose name equals sName exactly, or null when no item
            // matches.
            return this.Where(oItem => oItem.Name.Equals(sName)).FirstOrDefault();
        }

        /// <summary>
        /// 이름 목록 반환
        /// </summary>
        public List<string> GetNames()
        {
            return this.Select(oItem => oItem.Name).ToList();
        }

        public static ArrayOfPrinterItem Create()
        {
            if (null != PrinterItems)
            {
                return PrinterItems.Clone() as ArrayOfPrinterItem;
            }

            PrinterItems = new ArrayOfPrinterItem();
            try
            {
                var oPrinterServer = new LocalPrintServer();
                var oPrintQueues = oPrinterServer.GetPrintQueues();
                foreach (var oPrintQueue in oPrintQueues)
                {
                    PrinterItems.Add(new PrinterItem(oPrintQueue.Name, oPrintQueue.QueueDriver.Name, oPrintQueue.QueuePort.Name, true));
                }
            }
            catch (Exception)
            {
                // Discards any items added before the exception, so a partial list is neither
                // cached nor returned.
                PrinterItems = null;
            }

            return null != PrinterItems ? PrinterItems.Clone() as ArrayOfPrinterItem : null;
        }

        public static ArrayOfPrinterItem CreatePrinterDriver()
        {
            var oPrinterItems = new ArrayOfPrinterItem();

            try
            {
                var oPrinterServer = new LocalPrintServer();
                var oPrintQueues = oPrinterServer.GetPrintQueues();
            }
            catch (Exception)
            {
                oPrinterItems = null;
            }

            // Null when creating the print server or reading its queues throws; otherwise the list
            // as built here, without caching.
            return oPrinterItems;
        }
    }
}
