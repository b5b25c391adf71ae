/*
 * Carries a device id, an account name and a request id. The parameterless constructor marks both
 * ids as unset with -1 and uses an empty name. Clone copies all three properties into a new
 * instance.
 */
using System.Linq.Expressions;
using System.Windows;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Data
{
    public class TasktrayPrintData
    {

        public TasktrayPrintData() {
            DeviceId = -1;
            AccountName = string.Empty;
            ReqId = -1;
        }

        public TasktrayPrintData(int deviceId, string accountName, int reqId) {
            DeviceId = deviceId;
            AccountName = accountName;
            ReqId = reqId;
        }

        public int DeviceId { get; set; }
        public string AccountName { get; set; }
        public int ReqId { get; set; }

        public TasktrayPrintData Clone() {
            return new TasktrayPrintData {
                DeviceId = this.DeviceId,
                AccountName = this.AccountName,
                ReqId = this.ReqId
            };
        }
    }
}
