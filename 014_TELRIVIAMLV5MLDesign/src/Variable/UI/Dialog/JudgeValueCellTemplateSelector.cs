/*
 * Picks the cell editor template for each grid cell by column name, looking it up as a resource
 * from the cell's container: colNumber gets a right-aligned read-only editor, colValue1 to
 * colValue3 get an editable one, and any other column gets a left-aligned read-only editor.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
	public class JudgeValueCellTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			EditGridCellData cell = item as EditGridCellData;
			FrameworkElement element = container as FrameworkElement;
			// Returns null when the item is not grid cell data or the container is not a
			// FrameworkElement, and TryFindResource also gives null when the key is not found.
			if (cell != null && element != null)
			{
				if (cell.Column.Name == "colNumber")
				{
					return element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
				}
				else if (cell.Column.Name == "colValue1")
				{
					return element.TryFindResource("TextEdit") as DataTemplate;
				}
				else if (cell.Column.Name == "colValue2")
				{
					return element.TryFindResource("TextEdit") as DataTemplate;
				}
				else if (cell.Column.Name == "colValue3")
				{
					return element.TryFindResource("TextEdit") as DataTemplate;
				}
				else
				{
					return element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
				}
			}
			return null;
		}
	}
}
