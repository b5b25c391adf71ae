/*
 * Chooses a DataTemplate for each editable grid cell by building a resource key from the row and
 * the column's font settings, then looking that key up from the cell's container. The key's prefix
 * depends on the row and its suffix on the column's underline and strikethrough flags. Cells that
 * match no case get null.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.View
{
    public class InputViewCellTemplateSelector : DataTemplateSelector
    {
        #region Method
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var editCell = item as EditGridCellData;
            var element = container as FrameworkElement;
            if (editCell != null && element != null)
            {
                // Cells in the column named "colNumber" always get null, before any font settings
                // are read.
                if (editCell.Column.Name == "colNumber")
                {
                    return null;
                }
                // The suffix is built in a fixed order, Underline then Strikethrough, so a column
                // with both flags gives "UnderlineStrikethrough" and one with neither gives an
                // empty suffix.
                System.Text.StringBuilder fontMode = new System.Text.StringBuilder();
                if (editCell.Column is TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl)
                {
                    var control = editCell.Column as TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputControl;
                    if (control != null)
                    {
                        if (control.InputFontSettings != null)
                        {
                            if (control.InputFontSettings.IsUnderLine)
                            {
                                fontMode.Append("Underline");
                            }
                            if (control.InputFontSettings.IsStrikethrough)
                            {
                                fontMode.Append("Strikethrough");
                            }
                        }
                    }
                }
                else if (editCell.Column is TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputEditControl)
                {
                    // The same suffix rules apply to edit columns as to input columns; any other
                    // column type keeps an empty suffix.
                    var control = editCell.Column as TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls.ColumnInputEditControl;
                    if (control != null)
                    {
                        if (control.InputFontSettings != null)
                        {
                            if (control.InputFontSettings.IsUnderLine)
                            {
                                fontMode.Append("Underline");
                            }
                            if (control.InputFontSettings.IsStrikethrough)
                            {
                                fontMode.Append("Strikethrough");
                            }
                        }
                    }
                }

                // Only row handles 0 and 1 have templates. For example, row 1 with both flags
                // looks up "InputOrderUnderlineStrikethrough". TryFindResource returns null when
                // the key is missing, and the cast returns null when the resource is not a
                // DataTemplate.
                if (editCell.RowData.RowHandle.Value == 0)
                {
                    return element.TryFindResource("RowValue" + fontMode.ToString()) as DataTemplate;
                }
                else if (editCell.RowData.RowHandle.Value == 1)
                {
                    return element.TryFindResource("InputOrder" + fontMode.ToString()) as DataTemplate;
                }
            }
            // Reached when the item or container has the wrong type, or when the row handle is
            // neither 0 nor 1.
            return null;
        }
        #endregion
    }
}
