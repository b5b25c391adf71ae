/*
 * Chooses the editor template for each cell of the AI item grid by the cell's column name, looking
 * each template up as a resource from the cell's container element. Number and length cells get a
 * right-aligned read-only text template, and the AI and value-type cells get combo box templates.
 * Data cells switch between a text editor and a combo box according to the row's value type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    /// <summary>
    /// AI列挙値/リストのDataTemplateSelector
    /// </summary>
    public class AICellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// セルをカスタマイズするDataTemplateを取得
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData data = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            // If the item is not grid cell data or the container is not a framework element, no
            // template is chosen and null is returned.
            if (data != null  && element != null)
            {
                if (data.Column.Name == "colNumber" || data.Column.Name == "colLength")
                {
                    return element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (data.Column.Name == "colAi")
                {
                    return element.TryFindResource("ComboBoxEditAi") as DataTemplate;
                }
                else if (data.Column.Name == "colValueType")
                {
                    return element.TryFindResource("ComboBoxEditValueType") as DataTemplate;

                }
                else if (data.Column.Name == "colData" && data.RowData.Row is EditAIItem)
                {
                    // リストは、EditorsのDataTemplateを設定する。
                    EditAIItem row = (EditAIItem)data.RowData.Row;
                    // A Fixed row takes free text while a Variable row picks from a list; any
                    // other value type falls through to the read-only template below.
                    if (row.ValueType == EnumAIValueType.Fixed)
                    {
                        return element.TryFindResource("TextEditData") as DataTemplate;
                    }
                    else if (row.ValueType == EnumAIValueType.Variable)
                    {
                        return element.TryFindResource("ComboBoxEditData") as DataTemplate;

                    }
                }
                // Fallback for every other column, and for data cells whose row is not an
                // EditAIItem or whose value type is neither Fixed nor Variable.
                return element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }
            return null;
        }
    }
}
