/*
 * Lists the print queues returned by the local print server, each with its driver name, one line
 * per printer in txtPrinterInfo, sorted by queue name. getPrinterInfoText first collects every
 * queue into a sorted list and only then builds and assigns the text. A failure during enumeration
 * therefore reaches HandleException and leaves the box with its earlier content.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.EnvPages
{
    /// <summary>
    /// PrinterInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PrinterInfo : LingualUserControl
    {
        private class DriverInfo
        {
            public string Caption;
            public string DriverModelName;
        }

        public PrinterInfo()
        {
            InitializeComponent();

            txtPrinterInfo.Text = "";
        }

        /// <summary>
        /// 獲取打印機配置資訊.
        /// </summary>
        public void getPrinterInfoText()
        {
            try
            {
                SortedList<string, DriverInfo> installedPrintersList = new SortedList<string, DriverInfo>();

                LocalPrintServer server = new LocalPrintServer();

                // 获取所有的打印机
                foreach (PrintQueue pq in server.GetPrintQueues())
                {
                    DriverInfo oDriverInfo = new DriverInfo()
                    {
                        Caption = pq.Name,
                        DriverModelName = pq.QueueDriver.Name
                    };

                    // Queue names are the keys, and SortedList.Add throws ArgumentException on a
                    // repeated key, which also ends in HandleException.
                    installedPrintersList.Add(oDriverInfo.Caption, oDriverInfo);
                }

                StringBuilder sbPrinterInfo = new StringBuilder();

                foreach (var oDriverInfoData in installedPrintersList)
                {
                    // Each line is the name, a space, a colon, then the driver: a queue "Lab" with
                    // driver "D1" gives "Lab :D1".
                    sbPrinterInfo.AppendFormat("{0} :{1}", oDriverInfoData.Key, oDriverInfoData.Value.DriverModelName);
                    sbPrinterInfo.AppendLine();
                }

                txtPrinterInfo.Text = sbPrinterInfo.ToString();
            }
            catch (Exception oEx)
            {
                HandleException(oEx, true);
            }
        }
    }
}
