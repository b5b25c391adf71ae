/*
 * Chooses an editor template for each cell of a DevExpress grid by matching the cell's column
 * field name against fixed names and fetching the DataTemplate stored under a matching resource
 * key. The lookup starts at the cell's container element. Row data is never read, so every row in
 * a column gets the same template. Columns not listed fall back to the SimpleEditor template.
 */
namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    using DevExpress.Xpf.Grid;
    using System.Windows;
    using System.Windows.Controls;

    public class SetExtractCellTemplateSelectorOnSetFieldFixed : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts give null instead of throwing, so any other item or container type ends
            // in the null branch below.
            var editData = item as EditGridCellData;
            var containerElement = container as FrameworkElement;

            if (editData != null && containerElement != null)
            {
                // Extract Mode
                {
                    // Matching is exact and case-sensitive, so a column whose field name differs
                    // by even one letter falls through to SimpleEditor.
                    var field = editData.Column.FieldName;

                    if (field == "ListNumber")
                    {
                        // TryFindResource searches from the container up through its resource
                        // scopes and returns null if the key is missing; the as cast also yields
                        // null if the key holds a non-DataTemplate.
                        return containerElement.TryFindResource("NumberLabel") as DataTemplate;
                    }
                    else if (field == "CustomInputItemName")
                    {
                        return containerElement.TryFindResource("drpInputItemName") as DataTemplate;
                    }
                    else if (field == "CustomCompareType")
                    {
                        return containerElement.TryFindResource("cmbCompareType") as DataTemplate;
                    }
                    else if (field == "CustomCompareData")
                    {
                        return containerElement.TryFindResource("MultiLineEditor") as DataTemplate;
                    }
                    else if (field == "CustomDataType")
                    {
                        return containerElement.TryFindResource("cmbDataType") as DataTemplate;
                    }
                    else
                    {
                        return containerElement.TryFindResource("SimpleEditor") as DataTemplate;
                    }
                }
            }
            else
            {
                return null;
            }
        }
    }
}
