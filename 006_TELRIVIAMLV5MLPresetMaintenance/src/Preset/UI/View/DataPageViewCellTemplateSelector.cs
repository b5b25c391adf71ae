/*
 * Picks the editor template for each cell of a DevExpress grid from the row's editor settings,
 * which come from PresetDataPageView.GetRowSetting, and from their ML file input item. Templates
 * are found by key with TryFindResource on the cell's container element, so a key that cannot be
 * reached from there gives null. Most cases fall back to "SimpleTextEdit". Only InputValue and
 * PrintQuantity rows can get calendar, graphic list, table list or masked editors.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View {
    public class DataPageViewCellTemplateSelector : DataTemplateSelector {
        /// <summary>
        /// Returns null unless item is an EditGridCellData and container is a FrameworkElement.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            EditGridCellData cell = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if (cell != null && element != null) {
                PresetDataEditorSettings setting = PresetDataPageView.GetRowSetting(cell.RowData.Row);
                TELRIVIA.MLV5.Common.Input.Data.Input mlInput = setting?.MLFileInputItem;

                // A cell with no column, or a row with no settings, gets the plain text editor.
                if (cell.Column == null || setting == null) {
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                } else if (cell.Column.Name == "colCaption" || cell.Column.Name == "colEditValue") {
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                } else if (setting.EditorType == EnumEditorType.CutQuantity) {
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                } else if (setting.EditorType == EnumEditorType.InputValue || setting.EditorType == EnumEditorType.PrintQuantity) {
                    // The order of checks decides ties: calendar wins over graphic list, which
                    // wins over table list, and the date-time mask applies only when none of these
                    // is shown. For example, with no calendar, no graphic list and a table list
                    // shown, the cell gets TableListEdit.
                    if (mlInput.IsShownCalendar(true)) {
                        return element.TryFindResource("CalendarEdit") as DataTemplate;
                    } else if (mlInput.IsShownGraphicList(true)) {
                        return element.TryFindResource("GraphicListEdit") as DataTemplate;
                    } else if (mlInput.IsShownTableList(true)) {
                        return element.TryFindResource("TableListEdit") as DataTemplate;
                    } else if (mlInput.IsInputDateTime) {
                        return element.TryFindResource("MaskedTextEdit") as DataTemplate;
                    } else {
                        return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                    }
                } else {
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
            }
            return null;
        }

    }
}
