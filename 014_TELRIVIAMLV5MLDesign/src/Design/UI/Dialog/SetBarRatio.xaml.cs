/*
 * Runs a dialog for narrow and wide bar and space widths. The constructor puts the current dot
 * density into the title and binds four labels to NarrowSpace, WideSpace, NarrowBar and WideBar.
 * Each label shows its value converted from dots to millimetres by UnitConverter at that density.
 * On OK, Validate checks the four spinners in order. It either shows the first error as a warning
 * and leaves the dialog open, or sets DialogResult to true. When the window loads, the narrow
 * space spinner gets focus. Help opens the topic for HelpId and passes any exception to
 * HandleException.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 狭幅太さ比率の指定ダイアログクラス
	/// </summary>
	public partial class SetBarRatio : ThemedWindowBase
	{
		#region Constructors

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetBarRatio()
		{
			// This must run before SetBinding, because the labels that get bound are created here.
			this.InitializeComponent();

			// DotDensity差し込みタイトル
			string title = base.GetString("Window.Title");
			// The density fills the format placeholder in the localized title string.
			this.Title = string.Format(title, Manager.Design.DotDensity);

			// Binding
			this.SetBinding();
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// Bindingの実施
		/// </summary>
		void SetBinding()
		{
			// The binding has no Source, so the path is resolved against the label's DataContext.
			// OneWay is enough because the label only displays the value. The three blocks below
			// repeat the same pattern, each with its own ConvertParam.
			Binding narrowSpaceDisplayMmBinding = new Binding("NarrowSpace");
			narrowSpaceDisplayMmBinding.Mode = BindingMode.OneWay;
			narrowSpaceDisplayMmBinding.Converter = new UnitConverter();
			UnitConverter.ConvertParam narrowSpaceDisplayMmParam = new UnitConverter.ConvertParam();
			narrowSpaceDisplayMmParam.BaseUnit = EnumCoordinateUnit.Dot;
			narrowSpaceDisplayMmParam.Unit = EnumCoordinateUnit.Mm;
			narrowSpaceDisplayMmParam.StringFormat = GetString("NarrowSpaceDisplayMm.Content");
			// The density is read once, at construction, so the mm text uses the density in effect
			// when the dialog opened.
			narrowSpaceDisplayMmParam.Density = Manager.Design.DotDensity;
			narrowSpaceDisplayMmBinding.ConverterParameter = narrowSpaceDisplayMmParam;
			this.lblNarrowSpaceDisplayMm.SetBinding(Label.ContentProperty, narrowSpaceDisplayMmBinding);

			Binding wideSpaceDisplayMmBinding = new Binding("WideSpace");
			wideSpaceDisplayMmBinding.Mode = BindingMode.OneWay;
			wideSpaceDisplayMmBinding.Converter = new UnitConverter();
			UnitConverter.ConvertParam wideSpaceDisplayMmParam = new UnitConverter.ConvertParam();
			wideSpaceDisplayMmParam.BaseUnit = EnumCoordinateUnit.Dot;
			wideSpaceDisplayMmParam.Unit = EnumCoordinateUnit.Mm;
			wideSpaceDisplayMmParam.StringFormat = GetString("WideSpaceDisplayMm.Content");
			wideSpaceDisplayMmParam.Density = Manager.Design.DotDensity;
			wideSpaceDisplayMmBinding.ConverterParameter = wideSpaceDisplayMmParam;
			this.lblWideSpaceDisplayMm.SetBinding(Label.ContentProperty, wideSpaceDisplayMmBinding);

			Binding narrowBarDisplayMmBinding = new Binding("NarrowBar");
			narrowBarDisplayMmBinding.Mode = BindingMode.OneWay;
			narrowBarDisplayMmBinding.Converter = new UnitConverter();
			UnitConverter.ConvertParam narrowBarDisplayMmParam = new UnitConverter.ConvertParam();
			narrowBarDisplayMmParam.BaseUnit = EnumCoordinateUnit.Dot;
			narrowBarDisplayMmParam.Unit = EnumCoordinateUnit.Mm;
			narrowBarDisplayMmParam.StringFormat = GetString("NarrowBarDisplayMm.Content");
			narrowBarDisplayMmParam.Density = Manager.Design.DotDensity;
			narrowBarDisplayMmBinding.ConverterParameter = narrowBarDisplayMmParam;
			this.lblNarrowBarDisplayMm.SetBinding(Label.ContentProperty, narrowBarDisplayMmBinding);

			Binding wideBarDisplayMmBinding = new Binding("WideBar");
			wideBarDisplayMmBinding.Mode = BindingMode.OneWay;
			wideBarDisplayMmBinding.Converter = new UnitConverter();
			UnitConverter.ConvertParam wideBarDisplayMmParam = new UnitConverter.ConvertParam();
			wideBarDisplayMmParam.BaseUnit = EnumCoordinateUnit.Dot;
			wideBarDisplayMmParam.Unit = EnumCoordinateUnit.Mm;
			wideBarDisplayMmParam.StringFormat = GetString("WideBarDisplayMm.Content");
			wideBarDisplayMmParam.Density = Manager.Design.DotDensity;
			wideBarDisplayMmBinding.ConverterParameter = wideBarDisplayMmParam;
			this.lblWideBarDisplayMm.SetBinding(Label.ContentProperty, wideBarDisplayMmBinding);
		}

		/// <summary>
		/// 狭幅太さ比率情報の限界値チェック
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>処理結果</returns>
		bool Validate(out string sError)
		{
			// 狭スペース
			if (this.spnNarrowSpace.HasValidationError)
			{
				// The checks stop at the first spinner in error, so only one message is reported
				// even if several spinners are out of range.
				sError = base.GetString("NarrowSpaceIsRangeOver.ValidationError");
				return false;
			}

			// 広スペース
			if (this.spnWideSpace.HasValidationError)
			{
				sError = base.GetString("WideSpaceIsRangeOver.ValidationError");
				return false;
			}

			// 狭バー
			if (this.spnNarrowBar.HasValidationError)
			{
				sError = base.GetString("NarrowBarIsRangeOver.ValidationError");
				return false;
			}

			// 広バー
			if (this.spnWideBar.HasValidationError)
			{
				sError = base.GetString("WideBarIsRangeOver.ValidationError");
				return false;
			}

			// Success returns an empty message, so the out value is always assigned.
			sError = string.Empty;
			return true;
		}

		#endregion

		#region EventHandlar

		/// <summary>
		/// [OK]ボタン押下
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void btnOK_Click(object sender, RoutedEventArgs e)
		{
			string sError;
			if (!Validate(out sError))
			{
				// The dialog stays open so the user can correct the value.
				MessageBoxBase.ShowWarnningLevelMessage(sError);
				return;
			}

			// Setting DialogResult closes a window shown with ShowDialog and gives true to the
			// caller.
			this.DialogResult = true;
		}

		/// <summary>
		/// Loadedイベント
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			//初期フォーカスを当てる
			this.spnNarrowSpace.Focus();
		}

		/// <summary>
		/// [Help]ボタン押下
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A failure to show help is routed to HandleException, so the exception does not
				// escape the click handler.
				MLDesign.Manager.App.ShowHelp(this.HelpId);
			}
			catch (System.Exception exception)
			{
				HandleException(exception);
			}
		}

		#endregion
	}
}
