/*
 * Chooses the cell editor template for the extraction-condition grid from the column's FieldName.
 * Templates are looked up through the container's resources. For the number, field-name and
 * field-type columns, the key is chosen no matter what the row is. The three compare columns get
 * their own editors only when the row is an EditConditionItemExcel. Any other column or row falls
 * back to lblExtSimpleEditor.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetExtractCellTemplateSelectorOnSetExcel : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // If either cast fails, the selector returns null and no template is picked here.
            EditGridCellData oData = item as EditGridCellData;
            FrameworkElement oContainer = container as FrameworkElement;

            if (oData != null
                && oContainer != null)
            {
                // This is null for rows that are not condition rows, and the compare cases then
                // break to the fallback.
                EditConditionItemExcel oConditionItem = oData.RowData.Row as EditConditionItemExcel;

                switch (oData.Column.FieldName)
                {
                    case "CustomNumber":
                        {
                            // TryFindResource returns null when the key is missing. The `as` cast
                            // also gives null if the resource is not a DataTemplate.
                            return oContainer.TryFindResource("lblNumber") as DataTemplate;
                        }
                    case "FieldName":
                        {
                            return oContainer.TryFindResource("cmbExtFieldName") as DataTemplate;
                        }
                    case "CustomFieldType":
                        {
                            return oContainer.TryFindResource("drpFieldType") as DataTemplate;
                        }
                    case "CustomCompareType":
                        {
                            if (oConditionItem != null)
                            {
                                return oContainer.TryFindResource("drpCompareType") as DataTemplate;
                            }
                            break;
                        }
                    case "CustomCompareTarget":
                        {
                            if (oConditionItem != null)
                            {
                                return oContainer.TryFindResource("drpCompareTarget") as DataTemplate;
                            }
                            break;
                        }
                    case "CustomCompareData":
                        {
                            if (oConditionItem != null)
                            {
                                // Input shows the input-item dropdown. Every other target,
                                // including the default Fixed, shows the fixed-data text editor.
                                if (oConditionItem.CompareTarget == EnumExcelCompareTarget.Input)
                                {
                                    return oContainer.TryFindResource("drpInputItem") as DataTemplate;
                                }
                                else
                                {
                                    return oContainer.TryFindResource("txtFixedData") as DataTemplate;
                                }
                            }
                            break;
                        }
                }

                // Reached by unlisted columns and by compare columns on non-condition rows.
                return oContainer.TryFindResource("lblExtSimpleEditor") as DataTemplate;
            }

            return null;
        }
    }
}
