/*
 * Maps grid columns whose field names carry a Sort_ prefix to Sort_-prefixed DataTemplate resource
 * keys, looked up from the cell's container element. The row object is never examined, so the
 * choice depends only on the column. Unlisted columns get Sort_SimpleEditor.
 */
namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    using DevExpress.Xpf.Grid;
    using System.Windows;
    using System.Windows.Controls;

    public class SetSortCellTemplateSelectorOnSetFieldFixed : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var editData = item as EditGridCellData;
            var containerElement = container as FrameworkElement;

            if (editData != null && containerElement != null)
            {
                // Sort Mode
                {
                    // Comparison is exact, so a column named ListNumber without the prefix gets
                    // Sort_SimpleEditor, not Sort_NumberLabel.
                    var field = editData.Column.FieldName;

                    if (field == "Sort_ListNumber")
                    {
                        return containerElement.TryFindResource("Sort_NumberLabel") as DataTemplate;
                    }
                    else if (field == "Sort_CustomInputItemName")
                    {
                        return containerElement.TryFindResource("Sort_drpInputItemName") as DataTemplate;
                    }
                    else if (field == "Sort_CustomOrderType")
                    {
                        // The order-type column uses the key Sort_cmbCompareType; the key, not the
                        // field name, decides which template appears.
                        return containerElement.TryFindResource("Sort_cmbCompareType") as DataTemplate;
                    }
                    else if (field == "Sort_CustomDataType")
                    {
                        return containerElement.TryFindResource("Sort_cmbDataType") as DataTemplate;
                    }
                    else
                    {
                        // If Sort_SimpleEditor is missing or is not a DataTemplate, this also
                        // returns null.
                        return containerElement.TryFindResource("Sort_SimpleEditor") as DataTemplate;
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
