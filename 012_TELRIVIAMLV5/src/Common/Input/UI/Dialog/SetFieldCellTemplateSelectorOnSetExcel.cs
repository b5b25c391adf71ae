/*
 * Chooses the cell template for the field grid. EditFieldItem rows in the Number, IsExtract and
 * FieldName columns get their own templates. Every other cell gets lblSimpleEditor. If any
 * exception is thrown while choosing, it is written to the exception log and null is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetFieldCellTemplateSelectorOnSetExcel : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oData = item as EditGridCellData;
            FrameworkElement oContainer = container as FrameworkElement;

            if (oData != null
                && oContainer != null)
            {
                // Catching here keeps an error in template lookup from spreading out of
                // SelectTemplate.
                try
                {
                    // Row가 Column 정보일 때
                    if (oData.RowData.Row is EditFieldItem)
                    {
                        // Switches on the column's FieldName, so each key must match the binding
                        // field in the column definition.
                        switch (oData.Column.FieldName)
                        {
                            case "Number":
                                {
                                    return oContainer.TryFindResource("lblNumber") as DataTemplate;
                                }

                            case "IsExtract":
                                {
                                    return oContainer.TryFindResource("imgExtract") as DataTemplate;
                                }
                            case "FieldName":
                                {
                                    return oContainer.TryFindResource("cmbFieldName") as DataTemplate;
                                }
                        }
                    }

                    // Also reached by rows that are not EditFieldItem, and by any column not
                    // listed above.
                    return oContainer.TryFindResource("lblSimpleEditor") as DataTemplate;
                }
                catch (Exception oException)
                {
                    Manager.App.OutputExceptionLog(oException);

                    return null;
                }
            }

            return null;
        }
    }
}
