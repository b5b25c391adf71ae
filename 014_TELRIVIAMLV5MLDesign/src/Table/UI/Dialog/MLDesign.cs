/*
 * Two selectors choose DevExpress grid cell editor templates by column name, looking each template
 * up as a resource from the cell's container element. Columns with no special case fall back to
 * the "SimpleTextEdit" template.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    public class FieldCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts must succeed to pick a template; otherwise the selector returns null.
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement elem = container as FrameworkElement;

            if (data != null && elem != null)
            {
                // TryFindResource searches upward from the container and yields null when the key
                // is absent, so a missing resource means no template.
                if (data.Column.Name == "colFieldNo")
                    return elem.TryFindResource("NumberTextEdit") as DataTemplate;
                else if (data.Column.Name == "colFieldDbFieldName")
                    return elem.TryFindResource("DbFieldComboBoxEdit") as DataTemplate;

                return elem.TryFindResource("SimpleTextEdit") as DataTemplate;
            }
            return null;
        }
    }

    public class PreviewCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement elem = container as FrameworkElement;

            if (data != null && elem != null)
            {
                // Only the number column is special here; preview cells never get the combo box
                // editor.
                if (data.Column.Name == "colPreviewNo")
                    return elem.TryFindResource("NumberTextEdit") as DataTemplate;

                return elem.TryFindResource("SimpleTextEdit") as DataTemplate;
            }
            return null;
        }
    }
}
