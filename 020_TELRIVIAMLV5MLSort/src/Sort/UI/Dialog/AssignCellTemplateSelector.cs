/*
 * Chooses the cell template for an assignment grid. Only the SortName column of rows whose data is
 * a SetAssign.InputItem gets the NamePopUpEdit template, looked up from the cell element's
 * resources. Every other cell gets null.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    /// <summary>
    /// 代入設定時のグリッドの各行のTemplateを検索クラスです
    /// </summary>
    public class AssignCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oEditGridCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (  oEditGridCellData != null
                && oElement != null
                && oEditGridCellData.RowData.Row is SetAssign.InputItem
                && oEditGridCellData.Column.FieldName == "SortName")
            {
                // TryFindResource returns null instead of throwing when the key is missing, and
                // the as cast also gives null for a resource that is not a DataTemplate.
                return oElement.TryFindResource("NamePopUpEdit") as DataTemplate;
            }

            return null;
        }
    }
}
