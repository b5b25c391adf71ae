/*
 * Chooses each DevExpress edit-grid cell's editor template by column name, looking it up as a
 * resource from the cell's container: number editor for the number column, combo box for both
 * file-name columns, plain text otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    public class FileFieldCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            // Other item or container types choose no template and return null.
            if (data != null && element != null)
            {
                if (data.Column.Name == "colFieldNo")
                {
                    return element.TryFindResource("NumberTextEdit") as DataTemplate;
                }
                else if (data.Column.Name == "colFieldFileHeaderName" || data.Column.Name == "colFieldFileColumnName")
                {
                    // Both the header-name and column-name columns share one combo box template.
                    return element.TryFindResource("FileFieldComboBoxEdit") as DataTemplate;
                }
                return element.TryFindResource("SimpleTextEdit") as DataTemplate;
            }
            return null;
        }
    }
}
