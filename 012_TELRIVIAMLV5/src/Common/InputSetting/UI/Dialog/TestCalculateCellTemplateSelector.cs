/*
 * Chooses a cell editor template for a DevExpress grid by looking up named resources from the
 * cell's container, based on whether the cell has a row object and on the column's name.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
    public class TestCalculateCellTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement elemnet = container as FrameworkElement;

            // If the item is not grid cell data or the container is not a framework element, null
            // is returned.
            if (data != null && elemnet != null)
            {
                // A row with no row object always gets the plain text editor, before any column
                // name is checked.
                if (data.RowData.Row == null)
                {
                    return elemnet.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
                else if(data.Column.Name == "colNumber")
                {
                    return elemnet.TryFindResource("NumberTextEdit") as DataTemplate;
                }
                else if (data.Column.Name == "colValue")
                {
                    // TryFindResource returns null when the key is not found, so a missing
                    // resource also ends as null.
                    return elemnet.TryFindResource("InputDataEditor") as DataTemplate;
                }               
                else
                {
                    return elemnet.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
}
