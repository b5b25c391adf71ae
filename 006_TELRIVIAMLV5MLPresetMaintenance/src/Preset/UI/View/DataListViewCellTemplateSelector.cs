/*
 * Chooses the editor template for each DevExpress grid cell from the column's preset editor
 * settings, which it gets from PresetDataListView.GetColumnSetting. It looks up a named
 * DataTemplate resource, starting from the cell's container. The checks run in order, and most
 * paths fall back to "SimpleTextEdit".
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.UI.View;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

	public class DataListViewCellTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			EditGridCellData editGridCellData = item as EditGridCellData;
			FrameworkElement frameworkElement = container as FrameworkElement;
			// Returns null unless the item is an EditGridCellData and the container is a
			// FrameworkElement; TryFindResource also gives null when no resource has the key.
			if (editGridCellData != null && frameworkElement != null)
			{
				_ = editGridCellData.RowData.Row;
				PresetDataEditorSettings columnSetting = PresetDataListView.GetColumnSetting(editGridCellData.Column);
				Input input = columnSetting?.MLFileInputItem;
				// This check runs before the name checks, so colRowNumber gets NumberTextEdit only
				// when its column has a setting.
				if (columnSetting == null)
				{
					return frameworkElement.TryFindResource("SimpleTextEdit") as DataTemplate;
				}
				if (editGridCellData.Column.Name == "colRowNumber")
				{
					return frameworkElement.TryFindResource("NumberTextEdit") as DataTemplate;
				}
				if (editGridCellData.Column.Name == "colCallKey" || editGridCellData.Column.Name == "colCutQuantity")
				{
					return frameworkElement.TryFindResource("SimpleTextEdit") as DataTemplate;
				}
				// Input-value or print-quantity columns whose field type is not Input show plain
				// text.
				if (input != null && (columnSetting.EditorType == EnumEditorType.InputValue || columnSetting.EditorType == EnumEditorType.PrintQuantity) && columnSetting.InputFieldType != EnumInputFieldType.Input)
				{
					return frameworkElement.TryFindResource("SimpleTextEdit") as DataTemplate;
				}
				if (input != null && (columnSetting.EditorType == EnumEditorType.InputValue || columnSetting.EditorType == EnumEditorType.PrintQuantity) && columnSetting.InputFieldType == EnumInputFieldType.Input)
				{
					// Order decides ties, so an input shown with both a calendar and a table list
					// gets CalendarEdit.
					if (input.IsShownCalendar(true))
					{
						return frameworkElement.TryFindResource("CalendarEdit") as DataTemplate;
					}
					if (input.IsShownGraphicList(true))
					{
						return frameworkElement.TryFindResource("GraphicListEdit") as DataTemplate;
					}
					if (input.IsShownTableList(true))
					{
						return frameworkElement.TryFindResource("TableListEdit") as DataTemplate;
					}
					if (input.IsInputDateTime)
					{
						return frameworkElement.TryFindResource("MaskedTextEdit") as DataTemplate;
					}
					return frameworkElement.TryFindResource("SimpleTextEdit") as DataTemplate;
				}
				// Reached for other editor types or when the setting has no input item.
				return frameworkElement.TryFindResource("SimpleTextEdit") as DataTemplate;
			}
			return null;
		}
	}
}
