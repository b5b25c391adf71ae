/*
 * Chooses the cell editor template for three DevExpress grids in a field-variable dialog, based on
 * each column's FieldName. Each selector casts the item to EditGridCellData and the container to
 * FrameworkElement, then matches the column name against a fixed set of names. It looks the
 * template up by resource key through the container's resource scopes, so those keys must be
 * defined in XAML that the cell can reach. Columns that match no name get a default editor, and
 * the sort grid uses its own Sort_-prefixed keys throughout.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Utils;
using TELRIVIA.MLV5.Common.Input.Data;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// Serves the field grid, where only rows whose data object is a VariableFieldItem get the
    /// special templates for the order, extract, row and field-number columns.
    /// </summary>
    public class SetFieldCellTemplateSelectorOnSetFieldVariable : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData editGridCellData = item as EditGridCellData;
            FrameworkElement frameworkElement = container as FrameworkElement;
            // If either cast fails, no template is chosen and the method returns null.
            if (editGridCellData != null && frameworkElement != null)
            {
                // Rows of any other type skip every column check below and fall through to
                // SimpleEditor, even in the CustomInputOder or IsExtract columns.
                if (editGridCellData.RowData.Row is VariableFieldItem)
                {
                    // Names are compared by exact, case-sensitive string equality, so a renamed
                    // column silently falls through to SimpleEditor.
                    if (editGridCellData.Column.FieldName == "CustomInputOder")
                    {
                        // TryFindResource searches up the element's resource scopes and yields
                        // null when the key is missing, and the as cast also yields null if the
                        // resource is not a DataTemplate.
                        return frameworkElement.TryFindResource("NumberLabel") as DataTemplate;
                    }
                    if (editGridCellData.Column.FieldName == "IsExtract")
                    {
                        return frameworkElement.TryFindResource("imgExtract") as DataTemplate;
                    }
                    if (editGridCellData.Column.FieldName == "IsRow")
                    {
                        return frameworkElement.TryFindResource("lblIsRow") as DataTemplate;
                    }
                    if (editGridCellData.Column.FieldName == "CustomFieldNumber")
                    {
                        return frameworkElement.TryFindResource("spnFieldNumber") as DataTemplate;
                    }
                }
                return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate;
            }
            return null;
        }
    }

    /// <summary>
    /// Serves the extract-condition grid and checks no row type, so every row gets the same
    /// column-to-template mapping.
    /// </summary>
    public class SetExtractCellTemplateSelectorOnSetFieldVariable : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData editGridCellData = item as EditGridCellData;
            FrameworkElement frameworkElement = container as FrameworkElement;
            if (editGridCellData != null && frameworkElement != null)
            {
                if (editGridCellData.Column.FieldName == "ListNumber")
                {
                    return frameworkElement.TryFindResource("NumberLabel") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "CustomInputItemName")
                {
                    // Input項目名
                    DataTemplate dataTemplate = frameworkElement.TryFindResource("drpInputItemName") as DataTemplate;

                    return dataTemplate;
                }
                if (editGridCellData.Column.FieldName == "CustomCompareType")
                {
                    return frameworkElement.TryFindResource("cmbCompareType") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "CustomCompareData")
                {
                    return frameworkElement.TryFindResource("MultiLineEditor") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "CustomDataType")
                {
                    return frameworkElement.TryFindResource("cmbDataType") as DataTemplate;
                }
                return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate;
            }
            return null;
        }
    }

    /// <summary>
    /// Mirrors the extract selector for the sort grid, but with Sort_-prefixed column and resource
    /// names, so its XAML keys stay separate from the extract grid's; the order-type column maps to
    /// the Sort_cmbCompareType template.
    /// </summary>
    public class SetSortCellTemplateSelectorOnSetFieldVariable : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData editGridCellData = item as EditGridCellData;
            FrameworkElement frameworkElement = container as FrameworkElement;
            if (editGridCellData != null && frameworkElement != null)
            {
                if (editGridCellData.Column.FieldName == "Sort_ListNumber")
                {
                    return frameworkElement.TryFindResource("Sort_NumberLabel") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "Sort_CustomInputItemName")
                {
                    return frameworkElement.TryFindResource("Sort_drpInputItemName") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "Sort_CustomOrderType")
                {
                    return frameworkElement.TryFindResource("Sort_cmbCompareType") as DataTemplate;
                }
                if (editGridCellData.Column.FieldName == "Sort_CustomDataType")
                {
                    return frameworkElement.TryFindResource("Sort_cmbDataType") as DataTemplate;
                }
                // Default for any other sort column, including a column whose name lacks the Sort_
                // prefix.
                return frameworkElement.TryFindResource("Sort_SimpleEditor") as DataTemplate;
            }
            return null;
        }
    }
}
