/*
 * Chooses the editor template for each check-table grid cell by its column name, looking the
 * template up as a resource from the cell's container. Number, value/range, condition and all
 * other columns each get their own template, so a renamed column falls through to the plain one.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    public class CheckTableItemCellTemplateSelector : DataTemplateSelector
    {
        #region Interface
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts must succeed before any lookup is done: a cell that is not
            // EditGridCellData, or a container that is not a FrameworkElement, gets null.
            var template = item as EditGridCellData;
            var uiElement = container as FrameworkElement;

            if (template != null && uiElement != null)
            {
                if (template.Column != null)
                {
                    // Matching is by exact, case-sensitive column Name, not by header or field. A
                    // column renamed in XAML silently falls through to SimpleTextEdit.
                    if (template.Column.Name == "colNumber")
                    {
                        return uiElement.TryFindResource("NumberTextEdit") as DataTemplate;
                    }

                    // The five value columns and five range columns share one editor template.
                    if (template.Column.Name == "col1Value" ||
                        template.Column.Name == "col2Value" ||
                        template.Column.Name == "col3Value" ||
                        template.Column.Name == "col4Value" ||
                        template.Column.Name == "col5Value" ||
                        template.Column.Name == "col1Range" ||
                        template.Column.Name == "col2Range" ||
                        template.Column.Name == "col3Range" ||
                        template.Column.Name == "col4Range" ||
                        template.Column.Name == "col5Range")
                    {
                        return uiElement.TryFindResource("DataTextEdit") as DataTemplate;
                    }

                    //判定条件01～05
                    if (template.Column.Name == "col1Condition" ||
                        template.Column.Name == "col2Condition" ||
                        template.Column.Name == "col3Condition" ||
                        template.Column.Name == "col4Condition" ||
                        template.Column.Name == "col5Condition")
                    {
                        return uiElement.TryFindResource("ConditionComboBoxEdit") as DataTemplate;
                    }
                }

                // Also reached when Column is null. TryFindResource returns null rather than
                // throwing when the key is missing, and "as" yields null if the resource is not a
                // DataTemplate.
                return uiElement.TryFindResource("SimpleTextEdit") as DataTemplate;
            }

            return null;
        }
        #endregion
    }
}
