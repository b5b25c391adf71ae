/*
 * Chooses the cell template for a DevExpress grid's editing cells. In the FileName column, the
 * row's SearchItem file type picks a DataTemplate by resource key, which is looked up from the
 * cell's container element. Every other column, every other row type and every file type not
 * listed falls back to the base selector, which returns null in WPF.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    public class StatusCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// WPF calls this for each cell. Here item is the cell's data, and container is the element
        /// whose resource scope is searched for the template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The casts below depend on this guard, so any other item or container type gets the
            // base result.
            if(item is EditGridCellData == false || container is FrameworkElement == false)
            {
                return base.SelectTemplate(item, container);
            }

            // Grid Row Data
            EditGridCellData _cellData = item as EditGridCellData;

            FrameworkElement _element = container as FrameworkElement;

            // The as cast yields null when the row object is not a SearchItem; the is check below
            // then filters that case out.
            SearchItem _itemRow = _cellData.RowData.Row as SearchItem;

            // Only FileName cells get a template per file type, and the column name match is
            // case-sensitive.
            if(_itemRow is SearchItem && _cellData.Column.FieldName == "FileName")
            {
                // Layout
                if(_itemRow.FileType == EnumSearchFileType.Layout)
                {
                    // TryFindResource searches upward from the element through its resource scopes
                    // and returns null when the key is missing. The as DataTemplate cast also
                    // yields null for a resource of another type. Such a null is returned
                    // directly, without falling back to base.
                    return _element.TryFindResource("LAYOUT") as DataTemplate;
                }

                // Header Tail
                else if(_itemRow.FileType == EnumSearchFileType.HeaderTail)
                {
                    return _element.TryFindResource("HEADERTAIL") as DataTemplate;
                }

                // Grobal
                else if(_itemRow.FileType == EnumSearchFileType.Grobal)
                {
                    return _element.TryFindResource("GROBAL") as DataTemplate;
                }

                // GrobalTable
                else if(_itemRow.FileType == EnumSearchFileType.GrobalTable)
                {
                    return _element.TryFindResource("GROBALTABLE") as DataTemplate;
                }

                // GrobalCheckTable
                else if(_itemRow.FileType == EnumSearchFileType.GrobalCheckTable)
                {
                    return _element.TryFindResource("GROBALCHECKTABLE") as DataTemplate;
                }

                // Sort
                else if(_itemRow.FileType == EnumSearchFileType.Sort)
                {
                    return _element.TryFindResource("SORT") as DataTemplate;
                }

                // PresetLayout
                else if(_itemRow.FileType == EnumSearchFileType.PresetLayout)
                {
                    return _element.TryFindResource("PRESETLAYOUT") as DataTemplate;
                }

                // PresetSort
                else if(_itemRow.FileType == EnumSearchFileType.PresetSort)
                {
                    return _element.TryFindResource("PRESETSORT") as DataTemplate;
                }

                // V4Layout
                else if(_itemRow.FileType == EnumSearchFileType.V4Layout)
                {
                    // The V4 file types map to the same keys with a V4 prefix, so V4Layout looks
                    // up V4LAYOUT.
                    return _element.TryFindResource("V4LAYOUT") as DataTemplate;
                }

                // V4Grobal
                else if(_itemRow.FileType == EnumSearchFileType.V4Grobal)
                {
                    return _element.TryFindResource("V4GROBAL") as DataTemplate;
                }

                // V4GrobalTable
                else if(_itemRow.FileType == EnumSearchFileType.V4GrobalTable)
                {
                    return _element.TryFindResource("V4GROBALTABLE") as DataTemplate;
                }

                // V4GrobalCheckTable
                else if(_itemRow.FileType == EnumSearchFileType.V4GrobalCheckTable)
                {
                    return _element.TryFindResource("V4GROBALCHECKTABLE") as DataTemplate;
                }

                // V4Sort
                else if(_itemRow.FileType == EnumSearchFileType.V4Sort)
                {
                    return _element.TryFindResource("V4SORT") as DataTemplate;
                }

                // V4PresetLayout
                else if(_itemRow.FileType == EnumSearchFileType.V4PresetLayout)
                {
                    return _element.TryFindResource("V4PRESETLAYOUT") as DataTemplate;
                }

                // V4PresetSort
                else if(_itemRow.FileType == EnumSearchFileType.V4PresetSort)
                {
                    return _element.TryFindResource("V4PRESETSORT") as DataTemplate;
                }
            }

            // Reached for columns other than FileName, for rows that are not SearchItem, and for
            // FileType values matched by none of the branches above.
            return base.SelectTemplate(item, container);
        }
    }
}
