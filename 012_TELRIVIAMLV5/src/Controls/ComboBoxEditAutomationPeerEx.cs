using System.Windows.Automation.Peers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Automation;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// コンボボックス[ComboBoxEdit]リークメモリ対応専用クラス
	/// </summary>
	public class ComboBoxEditAutomationPeerEx : ComboBoxEditAutomationPeer
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="element"></param>
		public ComboBoxEditAutomationPeerEx(ComboBoxEdit element) : base(element)
		{
		}

		/// <summary>
		/// Pattern取得
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public override object GetPattern(PatternInterface pattern)
		{
			// Giving no automation patterns keeps the combo box from being held by automation
			// clients.
			return null;
		}
	}
}
