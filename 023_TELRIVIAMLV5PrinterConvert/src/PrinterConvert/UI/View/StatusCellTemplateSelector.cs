/*
 * Chooses the cell template for the printer conversion file grid. A status cell gets a
 * progress-bar template while its row is converting. A file-name cell gets a template matching the
 * row's file type. Every other case falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.MLConvert.Data;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View
{
    /// <summary>
    /// 인쇄 변환 대상 파일 리스트 컨트롤 템플릿 셀렉터
    /// </summary>
    public class StatusCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // 변환 상태 즉시 갱신을 위한 커스텀 셀 템플릿 (ProgressBar)
            if (item is EditGridCellData cell && container is FrameworkElement element)
            {
                // The as-cast yields null for rows of any other type, and those rows fall through
                // to the base selection.
                var row = cell.RowData.Row as PrinterCovertItem;

                if (row != null)
                {
                    if (cell.Column.FieldName == nameof(PrinterCovertItem.ConvertStatusString))
                    {
                        if (row.ConvertStatus == EnumConvertStatus.Converting)
                        {
                            // TryFindResource searches resources from the cell element upward, so
                            // a missing key gives a null template rather than throwing.
                            return (DataTemplate)element.TryFindResource("PROGRESS");
                        }

                        return null;
                    }
                    else if (cell.Column.FieldName == nameof(PrinterCovertItem.FileName))
                    {
                        // File types other than Layout and HeaderTail leave the switch and reach
                        // the base selection below.
                        switch (row.FileType)
                        {
                            case EnumSearchFileType.Layout:
                                return (DataTemplate)element.TryFindResource("LAYOUT");

                            case EnumSearchFileType.HeaderTail:
                                return (DataTemplate)element.TryFindResource("HEADERTAIL");
                        }

                    }

                }

            }

            // Reached for items that are not grid cells, for other row types and columns, and for
            // unmatched file types.
            return base.SelectTemplate(item, container);
        }
    }
}
