/*
 * Runs a dialog for fixed-message parameters. Two dependency properties hold combo-box item lists
 * built once, in the constructor, from EnumAddType and EnumReplace. The repeat checkbox is enabled
 * only while the weight combo has text and no warning-level validation error. ShowRepeat rechecks
 * this whenever the weight text changes. On OK, Validate rejects a modulus spinner error or a
 * weight that is not digits, but it accepts an empty weight.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
	/// <summary>
	/// 固定電文パラメータ設定ダイアログクラス
	/// </summary>
	public partial class SetCdParam : ThemedWindowBase
	{
		#region DependencyProperty

		/// <summary>
		/// 付加方法
		/// </summary>
		public static readonly DependencyProperty AddTypeItemsProperty = DependencyProperty.Register(
			"AddTypeItems",
			typeof(List<ComboBoxEditItem>),
			typeof(SetCdParam),
			new PropertyMetadata()
		);

		/// <summary>
		/// 置換処理
		/// </summary>
		public static readonly DependencyProperty ReplaceItemsProperty = DependencyProperty.Register(
			 "ReplaceItems",
			 typeof(List<ComboBoxEditItem>),
			 typeof(SetCdParam),
			 new PropertyMetadata()
		 );

		#endregion

		#region Constructors

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetCdParam()
		{
			// The controls used by ShowRepeat are created here, so this must come first.
			this.InitializeComponent();

			// ウインドウタイトルを記録
			this.Title = GetString("Window.Title");

			//繰り返しボタンの可用性
			this.ShowRepeat();

			//付加方法一覧
			this.AddTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumAddType));
			//置換処理一覧
			this.ReplaceItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumReplace));
		}

		#endregion

		#region Properties

		/// <summary>
		/// 付加方法
		/// </summary>
		public List<ComboBoxEditItem> AddTypeItems
		{
			// The setter is private, so only this class replaces the list. The constructor sets it
			// once.
			get { return (List<ComboBoxEditItem>)GetValue(AddTypeItemsProperty); }
			private set { SetValue(AddTypeItemsProperty, value); }
		}

		/// <summary>
		/// 置換処理
		/// </summary>
		public List<ComboBoxEditItem> ReplaceItems
		{
			get { return (List<ComboBoxEditItem>)GetValue(ReplaceItemsProperty); }
			private set { SetValue(ReplaceItemsProperty, value); }
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// 繰り返しボタンの表示可否を制御
		/// </summary>
		void ShowRepeat()
		{
			// The method returns without change until the window is initialized, so calls made
			// before then leave chkRepeat untouched.
			if (!this.IsInitialized)
			{
				return;
			}

			// Only a Warning-level error forces the box off. Any other error type falls through to
			// the text-length check. For example, empty text disables the box, and "137" with no
			// warning enables it.
			if (this.cmbWeight.ValidationError != null
				&& this.cmbWeight.ValidationError.ErrorType == ErrorType.Warning)
			{
				this.chkRepeat.IsEnabled = false;
			}
			else
			{
				this.chkRepeat.IsEnabled = this.cmbWeight.Text.Length > 0;
			}

			// Clearing the check means a disabled box never stays checked.
			if (!this.chkRepeat.IsEnabled)
			{
				this.chkRepeat.IsChecked = false;
			}
		}

		/// <summary>
		/// 固定電文パラメータ情報の限界値チェック
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>処理結果</returns>
		bool Validate(out string sError)
		{
			//モジュラス
			if (this.spnModulus.HasValidationError)
			{
				sError = base.GetString("ModulusIsRangeOver.ValidationError");
				return false;
			}

			//重み
			EnumValidateResult result = LibUI.ValidateString
				(this.cmbWeight.Text, false, null, null, EnumValidateType.Digit, "", out sError);
			// An Empty result counts as valid, so a blank weight passes. Any other non-OK result
			// overwrites the message from ValidateString with this dialog's own message.
			if (result != EnumValidateResult.OK && result != EnumValidateResult.Empty)
			{
				sError = base.GetString("WeightIsInvalid.ValidationError");
				return false;
			}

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
				MessageBoxBase.ShowWarnningLevelMessage(sError);
				return;
			}

			// DialogResult is reached only after both checks pass.
			this.DialogResult = true;
		}

		/// <summary>
		/// 重みテキストボックスの値が変わった
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void cmbWeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			// Rechecking on every keystroke keeps the repeat box in step with the current weight
			// text.
			ShowRepeat();
		}

		/// <summary>
		/// Loadedイベント
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			//初期フォーカスを当てる
			this.drpAddType.Focus();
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
				// An exception thrown while showing help goes to HandleException instead of
				// leaving the handler.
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
