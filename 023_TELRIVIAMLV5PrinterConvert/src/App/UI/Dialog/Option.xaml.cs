using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.PrinterConvert.App.UI.Dialog
{
	/// <summary>
	/// Option.xaml の相互作用ロジック
	/// </summary>
	public partial class Option : ThemedWindowBase
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Option()
		{
			InitializeComponent();

			Title = GetString("Window.Title");
		}
		#endregion

		#region イベントハンドラ

		/// <summary>
		/// 完了ボタン_Clickイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a modal window closes it and makes ShowDialog return the
			// value.
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// キャンセルボタン_Clickイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// False maps to a non-OK result, so the caller keeps its original settings.
			DialogResult = false;
			Close();
		}

		#endregion
	}
}
