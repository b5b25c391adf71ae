/*
 * Chooses the cell template for the field grid. Rows that are EditFieldItem get their own
 * templates for the Number, IsExtract and FieldName columns, which match those property names;
 * everything else gets lblSimpleEditor.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetFieldCellTemplateSelectorOnSetODBC : DataTemplateSelector
    {
        #region <<< public property >>>

        #endregion

        #region <<< constructor >>>

        #endregion

        #region <<< public method >>>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement fe = container as FrameworkElement;
            // Returns null when the item is not grid cell data or the container is not a
            // FrameworkElement.
            if (cellData != null && fe != null)
            {
                try
                {
                    // 元データ取得
                    if (cellData.RowData.Row is EditFieldItem)
                    {
                        if (cellData.Column.FieldName == "Number")
                        {
                            return (fe.TryFindResource("lblNumber") as DataTemplate);
                        }
                        else if (cellData.Column.FieldName == "IsExtract")
                        {
                            return (fe.TryFindResource("imgExtract") as DataTemplate);
                        }
                        else if (cellData.Column.FieldName == "FieldName")
                        {
                            return (fe.TryFindResource("cmbFieldName") as DataTemplate);
                        }
                    }
                    // Reached for rows that are not EditFieldItem and for any other column.
                    return (fe.TryFindResource("lblSimpleEditor") as DataTemplate);
                }
                catch (Exception ex)
                {
                    // An exception during lookup is logged here and the method falls through to
                    // return null instead of propagating it.
                    Manager.App.OutputExceptionLog(ex);
                }
            }
            return null;
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }
}
