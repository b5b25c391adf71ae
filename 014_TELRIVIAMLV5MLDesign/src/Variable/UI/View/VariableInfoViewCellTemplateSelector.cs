/*
 * Chooses a grid cell template from the cell's column name and looks the template up as a resource
 * from the cell's container.
 */
using DevExpress.Xpf.Grid;
using System.Windows.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.View
{
    public class VariableInfoViewCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData editGridCellInfo = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            if ((editGridCellInfo != null) && (element != null))
            {
                // Matching is by the column's Name string. Renamed columns get the left-aligned
                // default, and a missing resource key yields null from TryFindResource.
                if (editGridCellInfo.Column.Name == "colLength")
                {
                    return element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (editGridCellInfo.Column.Name == "colName")
                {
                    return element.TryFindResource("VariableNameOfView") as DataTemplate;
                }
                else
                {
                    return element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
                }
            }
            // Returns null, as the base selector does, when the item is not an EditGridCellData or
            // the container is not a FrameworkElement.
            return null;
        }
    }
}
