/*
 * Chooses the editor template for each cell of a DevExpress edit grid by the cell's column name,
 * finding the template as a resource from the cell's container element. The name column gets a
 * combo box template, and each of the five numbered value, range and condition columns gets its
 * own matching template. Any other column falls back to a simple editor. If the item is not grid
 * cell data, the container is not a framework element, or the cell has no column, null is
 * returned.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    /// <summary>
    /// チェック方法毎のCellTemplateを指定する
    /// </summary>
    public class JudgeValueCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as-casts yield null for other types instead of throwing; both results are
            // checked together below.
            EditGridCellData cell = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if (cell != null && element != null)
            {
                // A cell with no column has no name to match, so null is returned before any
                // lookup.
                if (cell.Column == null)
                {
                    return null;
                }
                else
                {
                    // Names are matched exactly and case-sensitively, so a column renamed in
                    // markup without updating this chain silently falls through to SimpleEditor.
                    if (cell.Column.Name == "grdColName")
                    {
                        // TryFindResource searches the element, its ancestors and then application
                        // resources, and returns null when the key is missing; the cast also gives
                        // null if the resource is not a DataTemplate.
                        return element.TryFindResource("ItemsLayoutComboBoxEdit") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColValue1")
                    {
                        // Columns numbered 1 to 5 follow one pattern: grdColValueN maps to
                        // EditValueN, grdColRangeN to EditRangeN, and grdColConditionN to
                        // EditConditionN. For example, grdColRange3 maps to EditRange3.
                        return element.TryFindResource("EditValue1") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColRange1")
                    {
                        return element.TryFindResource("EditRange1") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColCondition1")
                    {
                        return element.TryFindResource("EditCondition1") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColValue2")
                    {
                        return element.TryFindResource("EditValue2") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColRange2")
                    {
                        return element.TryFindResource("EditRange2") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColCondition2")
                    {
                        return element.TryFindResource("EditCondition2") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColValue3")
                    {
                        return element.TryFindResource("EditValue3") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColRange3")
                    {
                        return element.TryFindResource("EditRange3") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColCondition3")
                    {
                        return element.TryFindResource("EditCondition3") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColValue4")
                    {
                        return element.TryFindResource("EditValue4") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColRange4")
                    {
                        return element.TryFindResource("EditRange4") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColCondition4")
                    {
                        return element.TryFindResource("EditCondition4") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColValue5")
                    {
                        return element.TryFindResource("EditValue5") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColRange5")
                    {
                        return element.TryFindResource("EditRange5") as DataTemplate;
                    }
                    else if (cell.Column.Name == "grdColCondition5")
                    {
                        return element.TryFindResource("EditCondition5") as DataTemplate;
                    }
                    else
                    {
                        // Used for every column name not listed above, including names numbered
                        // beyond 5.
                        return element.TryFindResource("SimpleEditor") as DataTemplate;
                    }
                }
            }
            // Reached only when either cast failed.
            return null;
        }
    }
}
