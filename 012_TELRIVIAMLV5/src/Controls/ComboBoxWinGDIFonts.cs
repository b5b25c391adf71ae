/*
 * Fills a combo box with face names taken from the WindowsFontGDIFontData singleton. The list is
 * built once, in the constructor, and the step is skipped in the designer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.App.Data;
using static TELRIVIA.MLV5.Win32APIs.GDI32;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// システムフォントコンボボックス
	/// </summary>
	public class ComboBoxWinGDIFonts : ComboBoxEditEx
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ComboBoxWinGDIFonts()
		{
			// DesignMode判定
			if (DesignerProperties.GetIsInDesignMode(this) == true) return;

			this.SetWinGDIFontItems();
		}

		/// <summary>
		/// システムフォント一覧(GDI)の設定
		/// </summary>
		private void SetWinGDIFontItems()
		{
			List<ComboBoxEditItem> lstItems = new List<ComboBoxEditItem>();

			List<FontData> lstFontData = WindowsFontGDIFontData.GetInstance().FontData.Values.ToList();
			if (lstFontData != null)
			{
				foreach (FontData font in lstFontData)
				{
					string oFontName = font.LogFont.elfLogFont.lfFaceName;
					// Names are compared case-insensitively, and only the first spelling is kept;
					// for example, "Arial" followed by "ARIAL" gives one item.
					if (!lstItems.Exists(item => string.Compare(item.Content.ToString(), oFontName, true) == 0))
					{
						lstItems.Add(new ComboBoxEditItem { Tag = oFontName, Content = oFontName });
					}
				}
			}

			// Items are sorted by their displayed name.
			ItemsSource = lstItems.OrderBy(n => n.Content.ToString()).ToList();
		}
	}
}
