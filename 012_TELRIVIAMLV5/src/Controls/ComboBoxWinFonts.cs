using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// Windowsフォントコンボボックス
	///   インストールされた書体の一覧(表示名)。項目のTagはWin32のファミリー名。
	/// </summary>
	public class ComboBoxWinFonts : ComboBoxEditEx
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ComboBoxWinFonts()
		{
			// DesignMode判定
			if (DesignerProperties.GetIsInDesignMode(this) == true) return;

			this.SetWinFontItems();
		}

		/// <summary>
		/// システムフォント一覧の設定
		/// </summary>
		private void SetWinFontItems()
		{
			List<ComboBoxEditItem> lstItems = new List<ComboBoxEditItem>();

			// Several typefaces of one family share the Win32 family name; the first is kept.
			foreach (TypeFaceItem oTypeFace in WindowsFontTypeFaces.GetInstance().FontTypeFaces)
			{
				if (!lstItems.Exists(item => string.Compare(item.Tag as string, oTypeFace.Win32FamilyName, true) == 0))
				{
					lstItems.Add(new ComboBoxEditItem { Tag = oTypeFace.Win32FamilyName, Content = oTypeFace.FontFamilyUIName });
				}
			}

			ItemsSource = lstItems.OrderBy(n => n.Content.ToString()).ToList();
		}
	}
}
