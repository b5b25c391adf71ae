/*
 * Chooses cell templates for a DevExpress grid in two steps. It first checks whether the cell's
 * row object is a FixedFieldItem, and only then maps column field names to DataTemplates found in
 * resources reachable from the container. Rows of any other type get the SimpleEditor template in
 * every column. So do columns not listed.
 */
namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    using DevExpress.Xpf.Grid;
    using TELRIVIA.MLV5.Common.Input.Data;
    using System.Windows;
    using System.Windows.Controls;

    public class SetFieldCellTemplateSelectorOnSetFieldFixed : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var editData = item as EditGridCellData;
            var containerElement = container as FrameworkElement;

            if (editData != null && containerElement != null)
            {
                // Row is the bound data object; the cast is null for other types, which routes the
                // cell to the else branch.
                var rowItemType = editData.RowData.Row as FixedFieldItem;

                // FixedInput  Mode
                if (rowItemType != null)
                {
                    var field = editData.Column.FieldName;

                    // Field names are compared exactly as written here, so they must match the
                    // column FieldName character for character.
                    if (field == "CustomInputOder")
                    {
                        return containerElement.TryFindResource("NumberLabel") as DataTemplate;
                    }
                    else if (field == "IsExtract")
                    {
                        return containerElement.TryFindResource("imgExtract") as DataTemplate;
                    }
                    else if (field == "IsRow")
                    {
                        return containerElement.TryFindResource("lblIsRow") as DataTemplate;
                    }
                    else if (field == "CustomStartPos" ||
                             field == "CustomEndPos")
                    {
                        return containerElement.TryFindResource("spnPosition") as DataTemplate;
                    }
                    else
                    {
                        return containerElement.TryFindResource("SimpleEditor") as DataTemplate;
                    }
                }
                else
                {
                    // Here non-FixedFieldItem rows get the plain editor even in columns such as
                    // IsExtract that have their own template for fixed rows.
                    return containerElement.TryFindResource("SimpleEditor") as DataTemplate;
                }
            }
            else
            {
                // Reached when the item is not an EditGridCellData or the container is not a
                // FrameworkElement.
                return null;
            }
        }
    }
}
