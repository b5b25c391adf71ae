using System.Collections;
using System.Linq;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// プリンタフォントコンボボックス（項目はプリンタ情報のフォント Font、表示はフォント名）
	/// </summary>
	public class ComboBoxPrtFonts : CustomComboBox
	{
		/// <summary>
		/// 選択中のフォントの品番（設定するとその品番のフォントを選択し、無ければ選択なし）
		/// </summary>
		public object SelectedModel
		{
			get { return (SelectedItem as Font)?.FontBasic?.Model; }
			set { SelectedItem = (ItemsSource as IEnumerable)?.OfType<Font>().FirstOrDefault(oFont => oFont.FontBasic?.Model == value?.ToString()); }
		}
	}
}
