using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
	/// <summary>
	/// [二次元コード指定]ダイアログ
	/// </summary>
	public partial class SetDataMatrixSpecify : ThemedWindowBase
	{
		#region Constructors

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sTwoDimensionCodeType">二次元コード種別</param>
		public SetDataMatrixSpecify(string sTwoDimensionCodeType)
		{
			// The code type name passed in is inserted into the localized window title.
			this.InitializeComponent();

			// ウインドウタイトルを記録
			this.Title = GetString("Window.Title", sTwoDimensionCodeType);
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// [データマトリクス指定]情報の限界値チェック
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>処理結果</returns>
		bool Validate(out string sError)
		{
			// [自動NULL挿入数]
			if (this.spnAutoNullCount.HasValidationError)
			{
				// Only the spin editor's own range validation is checked here.
				sError = base.GetString("AutoNullCountIsRangeOver.ValidationError");
				return false;
			}

			sError = string.Empty;
			return true;
		}

		#endregion

		#region EventHandlars

		/// <summary>
		/// [OK]ボタン押下
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void btnOK_Click(object sender, RoutedEventArgs e)
		{
			string sError;
			// The dialog stays open on a validation error; DialogResult is set only when the count
			// is in range.
			if (!Validate(out sError))
			{
				MessageBoxBase.ShowWarnningLevelMessage(sError);
				return;
			}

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
			this.spnAutoNullCount.Focus();
		}
		
		/// <summary>
		/// [Help]ボタン押下
		/// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
		/// <param name="e">イベントパラメータ</param>
		void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			// Help failures are passed to the base handler instead of escaping the click handler.
			try
			{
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
