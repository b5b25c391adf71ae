/*
 * Displays one PrinterItem: the item passed to the second constructor becomes the DataContext, and
 * PrinterName reads its Name through the MyData cast.
 */
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls
{
    /// <summary>
    /// SelectPrinterItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SelectPrinterItem : LingualUserControl
    {
        public SelectPrinterItem()
            : base()
        {
            this.InitializeComponent();
        }

        public SelectPrinterItem(PrinterItem oItem)
            : this()
        {
            this.DataContext = oItem;
        }

        PrinterItem MyData
        {
            get { return this.DataContext as PrinterItem; }
        }

        public string PrinterName
        {
            get
            {
                // MyData is null when DataContext is unset or is not a PrinterItem, so this read
                // throws in that case.
                return this.MyData.Name;
            }
        }
    }
}
