/*
 * Picks the editing template for each cell of a DevExpress grid of join items, by the cell's
 * column name and, for the data column, by the row's join value type. Templates are looked up as
 * resources starting from the cell's container.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    public class JoinChildCellTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object oItem, DependencyObject container)
        {
            var cell = oItem as EditGridCellData;
            var Elementcontainer = container as FrameworkElement;

            // Both casts must succeed, since resource lookup needs a FrameworkElement and the
            // column and row come from EditGridCellData; otherwise no template is chosen.
            if (cell != null && Elementcontainer != null)
            {
                // TryFindResource returns null instead of throwing when a key is missing.
                if (cell.Column.Name == "colNumber"||cell.Column.Name == "colLength")
                    return Elementcontainer.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                else if (cell.Column.Name == "colValueType")
                    return Elementcontainer.TryFindResource("ValueTypeEdit") as DataTemplate;
                else if (cell.Column.Name == "colData" && cell.RowData.Row is EditJoinItem)
                {
                    EditJoinItem joinItem = cell.RowData.Row as EditJoinItem;
                    // Variable and Character get their own editors; every other value type falls
                    // back to FixEdit. A colData cell whose row isn't an EditJoinItem gets
                    // ReadOnlyTextEditLeft.
                    if (joinItem.ValueType== EnumJoinValueType.Variable)
                        return Elementcontainer.TryFindResource("VariableEdit") as DataTemplate;
                    else if(joinItem.ValueType == EnumJoinValueType.Character)
                        return Elementcontainer.TryFindResource("CharacterEdit") as DataTemplate;
                    else
                        return Elementcontainer.TryFindResource("FixEdit") as DataTemplate;
                }
                else
                    return Elementcontainer.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }
            else
                return null;
        }
    }
}
