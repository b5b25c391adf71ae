/*
 * Two static entry points send a cancel for cloud print jobs, one for a single job and one for all
 * jobs. Each constructs an OutputCommand from the layout name and path, the printer name, the
 * device id and the thread id, with empty strings for two text arguments and false for two flags.
 * Each then reports an EnumCloudPrintClearResult to the caller.
 */
using System.Net.Http;
using System.Net.Http.Headers;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class CloudPrintJob
    {

        /// <summary>
        /// 印刷ジョブをキャンセルコマンドを送る
        /// </summary>
        public static EnumCloudPrintClearResult CancelCloudPrintJob(string PrinterName, string LayoutName,
           string LayoutFilePath, int DeviceId, string ThreadId)
        {
            // The result starts as OK, and no later step changes it before it is returned.
            EnumCloudPrintClearResult result = EnumCloudPrintClearResult.OK;

            new OutputCommand(LayoutName, LayoutFilePath, PrinterName
                , string.Empty, string.Empty, DeviceId, ThreadId, false, false);
            // クラウド印刷手段により印刷ジョブのキャンセルする

            return result;
        }

        /// <summary>
        /// 印刷ジョブをキャンセルコマンドを送る（全部）
        /// </summary>
        public static EnumCloudPrintClearResult CancelAllCloudPrintJob(string PrinterName, string LayoutName,
           string LayoutFilePath, int DeviceId, string ThreadId)
        {
            // Same starting value as the single-job variant; the two methods pass the same
            // arguments to OutputCommand.
            EnumCloudPrintClearResult result = EnumCloudPrintClearResult.OK;

            //　クラウド印刷手段により印刷ジョブのキャンセルする
            new OutputCommand(LayoutName, LayoutFilePath, PrinterName
                , string.Empty, string.Empty, DeviceId, ThreadId, false, false);

            return result;
        }

        /// <summary>
        /// Outcome codes for both cancel methods, with explicit values OK = 0 and
        /// FailedCancelCommnad = 1, so they keep their numbers if stored or compared as integers.
        /// </summary>
        public enum EnumCloudPrintClearResult
        {
            OK = 0,
            FailedCancelCommnad = 1,
        }
    }
}
