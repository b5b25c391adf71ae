using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    /// <summary>
    /// Collection of cloud printer entries. A shared static list caches the result of Create or
    /// CreateFromCache between calls.
    /// </summary>
    public class ArrayOfCloudPrinterItem : MLDataCollectionBase<CloudPrinterItem>
    {
        public override object Clone()
        {
            // Deep copy: each item is cloned, so changes to the copy's items do not touch the
            // source list.
            var result = new ArrayOfCloudPrinterItem();
            foreach (var item in this)
                result.Add((CloudPrinterItem)item.Clone());
            return result;
        }

        public CloudPrinterItem GetItem(int nDeviceId, string sPrinterName)
        {
            var results = this.Where(oItem =>
            {
                // Both the name and the device id must match. Equals here is called on
                // PrinterName, so a null PrinterName on an item throws.
                return oItem.PrinterName.Equals(sPrinterName) && oItem.DeviceId.Equals(nDeviceId);
            })
                .FirstOrDefault();

            return results;
        }

        /// <summary>
        /// Static cache shared by Create, CreateFromCache and IsExistPrinter. Create and
        /// CreateFromCache hand out clones of it on a cache hit and the cache itself on a rebuild.
        /// </summary>
        private static ArrayOfCloudPrinterItem CloudPrinterItems;
        // 사용자 정보가 변경되어 Printer 를 다시 생성할 경우. Create메소드 파라미터에 true를 전달할 것. 
        public static bool IsExistPrinter(int nDeviceId, string sPrinterName)
        {
            // Returns false while no list has been built yet, because the cache is still null.
            bool bResult = false;
            if (CloudPrinterItems != null && CloudPrinterItems.Where(oItem =>
            {
                return oItem.PrinterName.Equals(sPrinterName) && oItem.DeviceId.Equals(nDeviceId);
            }).FirstOrDefault() != null)
            {
                bResult = true;
            }
            return bResult;
        }

        public List<string> GetNames()
        {
            return this.Select(oItem => oItem.PrinterName).ToList();
        }

        // Cloud Printer List를 생성하는 부분
        public static ArrayOfCloudPrinterItem Create(bool bReCreate = false)
        {
            // Array 가 Null일 때 조건을 만족해 버림, null, count조건 추가  
            if (!bReCreate && CloudPrinterItems != null && CloudPrinterItems.Count > 0)
            {
                // Hands out a clone so callers cannot change the cached list. An empty cache
                // counts as a miss and is rebuilt.
                return (ArrayOfCloudPrinterItem)CloudPrinterItems.Clone();
            }

            // The cache is replaced before the service data is read, so if no printers are
            // returned the cache stays empty and the next Create call tries again.
            CloudPrinterItems = new ArrayOfCloudPrinterItem();
            List<SasClpDataPrinter> cloudPrinters = new List<SasClpDataPrinter>();
            cloudPrinters = SasClpManager.GetInstance.Data.Printers;

            if (cloudPrinters.Any() == true)
            {
                // A blank placeholder entry with device id -1 always comes first, but only when at
                // least one cloud printer exists.
                CloudPrinterItems.Add(new CloudPrinterItem(-1, string.Empty, string.Empty, string.Empty, string.Empty));
                foreach (SasClpDataPrinter item in cloudPrinters)
                {
                    CloudPrinterItems.Add(new CloudPrinterItem(item.DeviceId, item.PrinterName, item.DeviceName, item.GroupName, item.GroupId));
                }
            }

            return CloudPrinterItems;
        }

        // Singleton 대신에 Printer List에 대한 정보를 유저가 있을 경우에만
        // 위 Create가 실행이 되면서 그 정보를 그대로 넘겨주는 식으로 처리되게 했다.
        // 인터넷을 끊고 출력 시 수동으로 프린터 추가하기 때문에 인터넷이 들어오기 전까지는 이 값이 null이 된다. 이럴 경우 기존 값을 쓸 수 있도록 옵션을 준 것이다.
        public static ArrayOfCloudPrinterItem CreateFromCache(SASPrinterListInfo oSASPrinterListInfo = null)
        {
            // Array 가 Null일 때 조건을 만족해 버림, null, count조건 추가  
            if (oSASPrinterListInfo == null && CloudPrinterItems != null)
            {
                // An empty cache falls through and is rebuilt. With no list passed in, the rebuild
                // produces an empty list.
                if (CloudPrinterItems.Count > 0)
                {
                    return (ArrayOfCloudPrinterItem)CloudPrinterItems.Clone();
                }
            }

            // A non-null argument always replaces the cache, even when a cached list already
            // exists.
            CloudPrinterItems = new ArrayOfCloudPrinterItem();
            if (oSASPrinterListInfo != null && oSASPrinterListInfo.PrinterList != null)
            {
                // The same -1 placeholder is placed first, as in Create. Here it is added even
                // when PrinterList is empty but not null.
                CloudPrinterItems.Add(new CloudPrinterItem(-1, string.Empty, string.Empty, string.Empty, string.Empty));
                foreach (var item in oSASPrinterListInfo.PrinterList)
                {
                    CloudPrinterItems.Add(new CloudPrinterItem(item.DeviceId, item.PrinterName, item.DeviceName, item.GroupName, item.GroupId));
                }
            }

            return CloudPrinterItems;
        }
    }
}
