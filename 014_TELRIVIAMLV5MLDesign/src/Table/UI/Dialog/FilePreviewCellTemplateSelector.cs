/*
 * Picks a preview grid cell's editor template by column name: number editor for the number column,
 * plain text for every other column, both found as resources from the container.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    public class FilePreviewCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            if (data != null && element != null)
            {
                if (data.Column.Name == "colPreviewNo")
                {
                    return element.TryFindResource("NumberTextEdit") as DataTemplate;
                }
                // TryFindResource gives null for a missing key, so the cast passes null on.
                return element.TryFindResource("SimpleTextEdit") as DataTemplate;
            }
            return null;
        }
    }
}
