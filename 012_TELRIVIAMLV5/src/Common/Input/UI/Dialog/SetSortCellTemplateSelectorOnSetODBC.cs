/*
 * Chooses the cell template for the sort grid by the column's field name and resolves each
 * template as a resource from the cell's container.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetSortCellTemplateSelectorOnSetODBC : DataTemplateSelector
    {
        #region <<< public property >>>

        #endregion

        #region <<< constructor >>>

        #endregion

        #region <<< public method >>>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement fe = container as FrameworkElement;
            if (cellData != null && fe != null)
            {
                // si is only checked for null, so only the order column depends on the row being
                // an EditSortItem.
                EditSortItem si = cellData.RowData.Row as EditSortItem;
                if (cellData.Column.FieldName == "CustomNumber")
                {
                    return (fe.TryFindResource("lblNumber") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "FieldName")
                {
                    return (fe.TryFindResource("cmbSrtFieldName") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomFieldType")
                {
                    return (fe.TryFindResource("drpFieldType") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomOrderType" && si != null)
                {
                    // The order column reuses the drpCompareType resource key; a row that is not
                    // an EditSortItem falls through to the fallback.
                    return (fe.TryFindResource("drpCompareType") as DataTemplate);
                }
                // Fallback for every other column; gives null if the key is not found or is not a
                // DataTemplate.
                return (fe.TryFindResource("lblSrtSimpleEditor") as DataTemplate);
            }
            return null;
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }
}
