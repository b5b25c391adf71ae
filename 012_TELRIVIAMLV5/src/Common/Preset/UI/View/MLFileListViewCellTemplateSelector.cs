/*
 * Chooses each grid cell's DataTemplate by its column name, looking templates up by resource key
 * from the cell's container element.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
	/// <summary>
	/// GridCellContentPresenterに使用するDataTemplateを動的に切り替える
	/// </summary>
	public class MLFileListViewCellTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			EditGridCellData oEditGridData = item as EditGridCellData;
			FrameworkElement oViewElement = container as FrameworkElement;

			// Any other item or container type yields null, so no template is chosen here.
			if (oEditGridData != null && oViewElement != null)
			{
				if (oEditGridData.Column != null)
				{
					// 列名で使用するDataTemplateを切り替える
					if (oEditGridData.Column.Name == "colRowNumber")
					{
						// TryFindResource returns null rather than throwing when the key is not
						// found.
						return oViewElement.TryFindResource("NumberTextEdit") as DataTemplate;
					}
					else if (oEditGridData.Column.Name == "colMLFileName" || oEditGridData.Column.Name == "colMLFilePath")
					{
						return oViewElement.TryFindResource("SimpleTextEdit") as DataTemplate;
					}
					else if (oEditGridData.Column.Name == "colIsEnabled")
					{
						return oViewElement.TryFindResource("CheckEdit") as DataTemplate;
					}
				}
				// Cells with no column, or with an unmatched column name, fall back to the plain
				// text template.
				return oViewElement.TryFindResource("SimpleTextEdit") as DataTemplate;
			}
			return null;
		}
	}
}
