/*
 * Picks the editor template for a DevExpress grid cell: in the Name column of an Input row,
 * print-number rows get one text editor template and all other rows get another.
 */
namespace TELRIVIA.MLV5.MLSort.Sort.UI.View
{
	using DevExpress.Xpf.Grid;
	using System.Windows.Controls;
	using TELRIVIA.MLV5.Common.Input.Data;
	using System.Windows;


	public class SortItemViewCellTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is EditGridCellData cellData && container is FrameworkElement element)
			{
				if (cellData.RowData.Row is Input input && cellData.Column.FieldName == "Name")
				{
					if (input.IsRow && input.IsPrintNumber)
					{
						return element.TryFindResource("TextEditPrintNumber") as DataTemplate;
					}
					// TryFindResource searches up from the cell's element and returns null if the
					// key is missing.
					return element.TryFindResource("TextEditNotPrintNumber") as DataTemplate;
				}
			}
			// Any other column, row type or container gets null, so no template is chosen here.
			return null;
		}
	}
}
