/*
 * Chooses the cell editor template for each column of the condition grid by the column's field
 * name and looks the template up as a resource from the cell's container. The compare columns get
 * their editors only when the row is an EditConditionItem. The compare-data column switches editor
 * according to the row's CompareTarget.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetExtractCellTemplateSelectorOnSetODBC : DataTemplateSelector
    {
        #region <<< public property >>>

        #endregion

        #region <<< constructor >>>

        #endregion

        #region <<< public method >>>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null if the item is not grid cell data or the container is not a
            // FrameworkElement.
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement fe = container as FrameworkElement;
            if (cellData != null && fe != null)
            {
                EditConditionItem ct = cellData.RowData.Row as EditConditionItem;
                // The first three columns get their template whatever the row type is.
                if (cellData.Column.FieldName == "CustomNumber")
                {
                    return (fe.TryFindResource("lblNumber") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "FieldName")
                {
                    return (fe.TryFindResource("cmbExtFieldName") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomFieldType")
                {
                    return (fe.TryFindResource("drpFieldType") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomCompareType" && ct != null)
                {
                    return (fe.TryFindResource("drpCompareType") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomCompareTarget" && ct != null)
                {
                    return (fe.TryFindResource("drpCompareTarget") as DataTemplate);
                }
                else if (cellData.Column.FieldName == "CustomCompareData" && ct != null)
                {
                    // Input rows get the drpInputItem template; any other target, such as Fixed,
                    // gets txtFixedData.
                    if (ct.CompareTarget == EnumOdbcCompareTarget.Input)
                    {
                        return (fe.TryFindResource("drpInputItem") as DataTemplate);
                    }
                    else
                    {
                        return (fe.TryFindResource("txtFixedData") as DataTemplate);
                    }
                }
                // Fallback for any other column, and for the compare columns when the row is not
                // an EditConditionItem. TryFindResource returns null when the key is not found.
                return (fe.TryFindResource("lblExtSimpleEditor") as DataTemplate);
            }
            return null;
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }
}
