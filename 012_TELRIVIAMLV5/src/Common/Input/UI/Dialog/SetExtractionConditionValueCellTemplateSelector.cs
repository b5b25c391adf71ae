/*
 * Chooses the cell template for the extraction-condition value grid from the column's Name, not
 * its FieldName. It gives special templates only when the row is non-null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetExtractionConditionValueCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oData = item as EditGridCellData;
            FrameworkElement oContainer = container as FrameworkElement;

            if (oData != null
                && oContainer != null)
            {
                if (oData.RowData.Row != null)
                {
                    // Depends on the x:Name given to the columns. Renaming a column sends its
                    // cells to SimpleTextEdit.
                    if (oData.Column.Name == "colNumber") // 순번
                    {
                        return oContainer.TryFindResource("NumberTextEdit") as DataTemplate;
                    }
                    else if (oData.Column.Name == "colValue")
                    {
                        return oContainer.TryFindResource("MultiLineTextEdit") as DataTemplate;
                    }
                }

                // Also used for rows with a null Row, such as an empty new-item row.
                return oContainer.TryFindResource("SimpleTextEdit") as DataTemplate;
            }

            return null;
        }
    }
}
