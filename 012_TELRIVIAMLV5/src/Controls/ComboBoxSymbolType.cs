namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// シンボル種類コンボボックス（項目はプリンタ情報のシンボル Symbol、表示はシンボル名）
	/// </summary>
	public class ComboBoxSymbolType : CustomComboBox
	{
	}
}
