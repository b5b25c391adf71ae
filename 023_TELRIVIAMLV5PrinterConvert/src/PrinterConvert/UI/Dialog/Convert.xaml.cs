/*
 * Shows the conversion settings dialog: only the settings grid for the chosen convert target is
 * visible, the window height is set to suit it, and the title gains a suffix when layout settings
 * exist for a layout conversion. OK closes with DialogResult true; once loaded, a bound
 * PrinterConvertViewModel's target printer is preselected in the drop-down if nothing is selected
 * yet.
 */
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.PrinterConvert.File;
using TELRIVIA.MLV5.PrinterConvert.File.Data;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.Dialog
{
	public partial class Convert : ThemedWindowBase
	{

		/// <summary>
		/// Called first by the public constructor, so the named grids and drop-down exist before
		/// they are configured.
		/// </summary>
		private Convert()
		{
			InitializeComponent();
		}

		public Convert(EnumConvertTarget eConvertTarget) : this()
		{
			//初期設定

			bool bLayout = eConvertTarget == EnumConvertTarget.Layout;
			bool bPrinter = eConvertTarget == EnumConvertTarget.Printer;
			bool bWindowsFont = eConvertTarget == EnumConvertTarget.WindowsFont;

			//変換設定の項目表示設定
			this.grdLayout.Visibility = bLayout ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			this.grdPrinter.Visibility = bPrinter ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			this.grdWindowsFont.Visibility = bWindowsFont ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			// A target other than these three keeps the default Height and collapses every grid.
			if (bPrinter) this.Height = 380;
			if (bWindowsFont) this.Height = 180;
			if (bLayout) this.Height = 580;

			// Title 設定
			Title = GetString("Window.Title");

			// The non-short-circuit & calls Exists() even when the target is not Layout.
			if (LayoutConvertSettings.Exists() & bLayout)
			{
				Title += GetString("Window.Title.ConvertLayoutSettings");
			}
		}

		/// <summary>
		/// ダイアログの OKボタン 処理
		/// </summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// ダイアログを OK で閉じる
			this.DialogResult = true;
			// ダイアログを閉じる
			this.Close();
		}

		/// <summary>
		/// ダイアログの Cancelボタン 処理
		/// </summary>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
		}

		private void Convert_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.DataContext == null) return;
			if (this.DataContext is PrinterConvertViewModel)
			{
				PrinterConvertViewModel dc = this.DataContext as PrinterConvertViewModel;

				if (dc.TargetPrinter != null)
				{
					if (this.drpTargetPrinter.SelectedIndex == -1)
					{
						//目的プリンター設定
						int iIdx = dc.TargetPrinterItems.FindIndex(x => x.ToString() == dc.TargetPrinter.ToString());
						if ((iIdx != -1) && (dc.TargetPrinterItems.Count > iIdx))
						{
							this.drpTargetPrinter.SelectedIndex = iIdx;
						}
					}
				}
			}
		}

	}
}
