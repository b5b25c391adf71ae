/*
 * Chooses the cell editor template for the sort grid from the column's FieldName. The number,
 * field-name and field-type columns get fixed keys. The order column gets its dropdown only when
 * the row is an EditSortItemExcel. Everything else falls back to lblSrtSimpleEditor.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetSortCellTemplateSelectorOnSetExcel : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oData = item as EditGridCellData;
            FrameworkElement oContainer = container as FrameworkElement;

            if (oData != null
                && oContainer != null)
            {
                // Null for rows that are not sort rows. The order-type case then breaks to the
                // fallback editor.
                EditSortItemExcel oSortItem = oData.RowData.Row as EditSortItemExcel;

                switch (oData.Column.FieldName)
                {
                    case "CustomNumber":
                        {
                            return oContainer.TryFindResource("lblNumber") as DataTemplate;
                        }
                    case "FieldName":
                        {
                            return oContainer.TryFindResource("cmbSrtFieldName") as DataTemplate;
                        }
                    case "CustomFieldType":
                        {
                            return oContainer.TryFindResource("drpFieldType") as DataTemplate;
                        }
                    case "CustomOrderType":
                        {
                            if (oSortItem != null)
                            {
                                // This uses the key drpCompareType, the same key as the condition
                                // grid's compare column. TryFindResource searches upward from this
                                // container, so the template found depends on where the key is
                                // defined.
                                return oContainer.TryFindResource("drpCompareType") as DataTemplate;
                            }
                            break;
                        }
                }

                return oContainer.TryFindResource("lblSrtSimpleEditor") as DataTemplate;
            }

            // Returned when the item is not EditGridCellData or the container is not a
            // FrameworkElement.
            return null;
        }
    }
}
