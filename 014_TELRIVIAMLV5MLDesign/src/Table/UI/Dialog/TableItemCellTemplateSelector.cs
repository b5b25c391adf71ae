/*
 * Chooses the grid cell editor template for a table cell from its column's Name, looking the
 * template up by resource key from the cell's container. Number, conversion, condition and value
 * columns each get a specific template; any other column gets SimpleTextEdit.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using TELRIVIA.MLV5.Controls;
    public class TableItemCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            // Both casts must succeed; for any other item or container type no template is chosen
            // and null is returned.
            if (null != cellData && null != element)
            {
                // A cell with no column skips all name checks and falls through to SimpleTextEdit.
                if (null!= cellData.Column)
                {
                    if(cellData.Column.Name == "colNumber")
                    {
                        // TryFindResource searches from the container up through its resources and
                        // returns null when the key is missing, and the as-cast also gives null
                        // for a non-template resource.
                        return element.TryFindResource("NumberTextEdit") as DataTemplate;
                    }
                    else if(cellData.Column.Name == "colConversionValue" ||
                            cellData.Column.Name == "colConversionRange")
                    {
                        return element.TryFindResource("ConversionTextEdit") as DataTemplate;
                    }
                    else if (cellData.Column.Name == "colCondition")
                    {
                        return element.TryFindResource("ConditionComboBoxEdit") as DataTemplate;
                    }
                    else if (cellData.Column.Name == "colValueA" ||
                            cellData.Column.Name == "colValueB" ||
                            cellData.Column.Name == "colValueC" ||
                            cellData.Column.Name == "colValueD" ||
                            cellData.Column.Name == "colValueE" ||
                            cellData.Column.Name == "colValueF" ||
                            cellData.Column.Name == "colValueG" ||
                            cellData.Column.Name == "colValueH" ||
                            cellData.Column.Name == "colValueI" ||
                            cellData.Column.Name == "colValueJ" )
                    {
                        // All ten value columns, colValueA through colValueJ, share this template;
                        // for example colValueC gets ValueTextEdit.
                        return element.TryFindResource("ValueTextEdit") as DataTemplate;
                    }
                }

                // Any column whose name matches none of the checks above gets SimpleTextEdit.
                return element.TryFindResource("SimpleTextEdit") as DataTemplate;
            }

            // Null here leaves the choice of template to the grid.
            return null;
        }
    }
}
