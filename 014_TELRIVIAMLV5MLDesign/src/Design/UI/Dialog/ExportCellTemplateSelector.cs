/*
 * Picks the in-place editor template for grid cells: a cell in the column named colCheck gets the
 * colCheckEdit resource, looked up from the container upward. Every other cell gets null.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
	/// <summary>
	/// テンプレートセレクタ
	/// </summary>
	public class ExportCellTemplateSelector : DataTemplateSelector
	{
		#region Overrides

		/// <summary>
		/// テンプレートを選択
		/// </summary>
		/// <param name="oItem">対象アイテム</param>
		/// <param name="container">親要素</param>
		/// <returns>データテンプレート</returns>
		public override System.Windows.DataTemplate SelectTemplate(object oItem, System.Windows.DependencyObject container)
		{
			EditGridCellData cellData = oItem as EditGridCellData;
			FrameworkElement parentElement = container as FrameworkElement;
			// If either cast fails, such as for a non-grid item or a container that is not a
			// FrameworkElement, control falls through to null instead of throwing.
			if (cellData != null 
				&& parentElement != null
				&& cellData.Column.Name == "colCheck")
			{
				// チェックセルだけチェックボックスによるin-placeEditorを指定
				return parentElement.TryFindResource("colCheckEdit") as DataTemplate;
			}

			// 他のセルはテキストボックスによるin-placeEditor
			return null;
		}

		#endregion

	}
}
