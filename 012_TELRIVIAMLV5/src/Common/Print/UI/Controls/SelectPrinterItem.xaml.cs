/*
 * Wraps one printer item as a list entry: the second constructor first runs the parameterless one
 * to build the visual tree, then puts the item into DataContext, and PrinterName reads the name
 * back through that context.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls
{
    /// <summary>
    /// プリンタ選択コントロール(プリンタ項目)
    /// </summary>
    public partial class SelectPrinterItem : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region === コンストラクタ ===
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectPrinterItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectPrinterItem(Printer.Data.PrinterItem oItem)
            :this()
        {
            this.DataContext = oItem;
        }
        #endregion

        #region === プロパティ ===
        /// <summary>
        /// データ参照用
        /// </summary>
        private TELRIVIA.MLV5.Common.Printer.Data.PrinterItem MyData
        {
            get { return this.DataContext as Printer.Data.PrinterItem; }
        }

        /// <summary>
        /// プリンタ名称
        /// </summary>
        public string PrinterName
        {
            // If DataContext is null or not a PrinterItem, MyData yields null and this getter
            // throws a NullReferenceException.
            get { return this.MyData.Name; }
        }
        #endregion
    }
}
