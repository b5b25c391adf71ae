/*
 * Chooses a cell template by column: V5PrinterTemplate for the CustomNewModel field and CheckEdit
 * for ColIsConvertSpeedAndDepth. Each template is found as a resource from the container, and
 * every other cell gets null.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLConvert.App.UI.OptionPages
{
	public class PrinterCellTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is EditGridCellData cell && container is FrameworkElement frameworkElement)
			{
				if (cell.Column.FieldName == "CustomNewModel")
				{
					return frameworkElement.TryFindResource("V5PrinterTemplate") as DataTemplate;
				}
				if (cell.Column.Name == "ColIsConvertSpeedAndDepth")
				{
					return frameworkElement.TryFindResource("CheckEdit") as DataTemplate;
				}
			}
			return null;
		}
	}
}
