/*
 * Picks the NumericTextEditor template for cells of the column named colNumber and SimpleEditor
 * for all other columns, both found through the container's resources. The result is null when the
 * item is not grid cell data, the container is not a FrameworkElement, or the resource is missing.
 */
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.File.UI.Dialog
{
	public class CreateLayoutFromSampleCellTemplateSelector : System.Windows.Controls.DataTemplateSelector
	{
		public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
		{
			EditGridCellData oCell = item as EditGridCellData;
			System.Windows.FrameworkElement frameworkElement = container as System.Windows.FrameworkElement;

			if (oCell != null && frameworkElement != null)
			{
				if (oCell.Column.Name == "colNumber")
				{
					return frameworkElement.TryFindResource("NumericTextEditor") as System.Windows.DataTemplate;
				}
				else
				{
					return frameworkElement.TryFindResource("SimpleEditor") as System.Windows.DataTemplate;
				}
			}

			return null;
		}
	}
}
