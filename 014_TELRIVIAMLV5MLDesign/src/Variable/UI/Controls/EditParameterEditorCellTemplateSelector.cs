/*
 * Picks the DataTemplate that edits one cell of the parameter-editing grid. The choice depends on
 * the cell's column name and, for the setting column, on the row's parameter number. Each template
 * is looked up by resource key from the cell's container element, so every key must be reachable
 * from the cell's resource scope. The order column gets a right-aligned read-only template, and
 * each recognised setting row gets its own editor. Every other cell falls back to the left-aligned
 * read-only template.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    /// <summary>
    /// パラメータの編集画面の値のEditorのテンプレート選択。
    /// </summary>
    public class EditParameterEditorCellTemplateSelector : DataTemplateSelector
    {
        #region DataTemplateSelector メンバ

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item is expected to be the grid's cell data and the container a WPF element. If
            // either cast fails, the null return at the end leaves the choice to the grid.
            EditGridCellData cd = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;
            if (cd != null && element != null)
            {
                // Columns are matched by their Name string. If a column is renamed in markup, its
                // cells stop matching here and drop to the left-aligned read-only template.
                if (cd.Column.Name == "colOrder")
                {
                    return element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if(cd.Column.Name == "colSetting")
                {
                    // The type is checked before the cast, so a row of any other type gets no
                    // editor and falls through to the read-only fallback.
                    if (cd.RowData.Row is SetEditParameter.EditParameterItem)
                    {
                        SetEditParameter.EditParameterItem editItem = cd.RowData.Row as SetEditParameter.EditParameterItem;

                        // Number is an int, and each case casts an enum member to int for the
                        // comparison. For example, a row whose Number equals (int)Tax gets
                        // "TaxEditor". A number with no case here leaves the switch and gets the
                        // read-only template.
                        switch (editItem.Number)
                        {
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.CsvTsvConvert:
                                // TryFindResource returns null when the key is not found, and the
                                // as cast returns null when the resource is not a DataTemplate. In
                                // both cases no custom template is supplied.
                                return element.TryFindResource("TableConvertEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.RemoveLineFeed:
                                return element.TryFindResource("RemoveLineFeedEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.RemoveCharacter:
                                return element.TryFindResource("RemoveCharacterEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.Tax:
                                return element.TryFindResource("TaxEditor") as DataTemplate;

                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.Comma:
                                return element.TryFindResource("CommaEditor") as DataTemplate;

                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.PriceSymbol:
                                return element.TryFindResource("PriceSymbolEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.AddChar:
                                return element.TryFindResource("AddCharacterEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.AlignmentJoin:
                                return element.TryFindResource("AlignmentEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.Replace:
                                return element.TryFindResource("ReplaceEditor") as DataTemplate;
                            
                            case (int)SetEditParameter.EditParameterItem.EnumEditParameterNumber.ZeroFilling:
                                return element.TryFindResource("ZeroFillingEditor") as DataTemplate;
                        }
                    }
                }

                // This fallback covers every column other than colOrder and colSetting. It also
                // covers setting rows whose item type or number matched none of the cases above.
                return element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }

            // Without cell data and a FrameworkElement container there is nowhere to look up a
            // resource, so no template is returned.
            return null;
        }

        #endregion
    }
}
