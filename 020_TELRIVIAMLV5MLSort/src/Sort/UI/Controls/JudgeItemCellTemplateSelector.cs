/*
 * Picks the in-place editor template for each cell of a judge-item grid. The Name column gets the
 * popup editor template. For any other column, a row whose IsValid is false gets the no-edit
 * template. A valid row gets a combo box editor for CustomItemType or a check editor for
 * CustomIsRange. Templates are found by key through the container's resource lookup, and null is
 * returned in every other case.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Sort.Data;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    public class JudgeItemCellTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            EditGridCellData EditData = item as EditGridCellData;
            FrameworkElement Element = container as FrameworkElement;
            if (EditData != null && Element != null)
            {
                JudgeItem Item = EditData.RowData.Row as JudgeItem;
                if (Item != null)
                {
                    if (EditData.Column == null)
                    {
                        return null;
                    }
                    // Name is checked before IsValid, so a row that is not yet valid can still
                    // open the popup and be filled in.
                    if (EditData.Column.FieldName == "Name")
                    {
                        return Element.TryFindResource("NamePopUpEdit") as DataTemplate;
                    }
                    else
                    {
                        if (!Item.IsValid)
                        {
                            return Element.TryFindResource("NoneEdit") as DataTemplate;
                        }
                        else
                        {
                            if (EditData.Column.FieldName == "CustomItemType")
                            {
                                return Element.TryFindResource("ItemTypeComboBoxEdit") as DataTemplate;
                            }
                            else if (EditData.Column.FieldName == "CustomIsRange")
                            {
                                return Element.TryFindResource("IsRangeCheckEdit") as DataTemplate;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
