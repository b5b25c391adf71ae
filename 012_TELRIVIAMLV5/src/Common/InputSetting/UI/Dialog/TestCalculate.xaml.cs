/*
 * Test dialog that runs either a print-count expression or a print-condition expression on sample
 * values typed into a grid. The constructor used decides the mode: a non-null
 * m_oExpressionSettings means expression mode, otherwise condition mode. The caller must also set
 * a DataContext whose type fits both the mode and the edit target: MLCalculateVariable or
 * MLCalculateInput in expression mode, MLConditionVariable or MLConditionInput in condition mode.
 * Initialize sets the labels, guide text and help topic. The first Loaded event fills the grid
 * through GetTestDialogItem. The Test Run button hands the edited grid list back to the matching
 * Run method and shows the result or a formatted error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using static TELRIVIA.MLV5.Manager;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
	/// <summary>
	/// テスト計算ダイアログ
	/// </summary>
	public partial class TestCalculate : ThemedWindowBase
	{
		#region 内部定数

		/// <summary>画面</summary>
		private class Const
		{
			/// <summary>リソース文言キー</summary>
			public struct ResourceKeys
			{
				/// <summary>画面タイトル</summary>
				public const string WindowTitle = "Window.Title";
				/// <summary>ガイド表示文言</summary>
				public const string GuideText = "Header.GuideText";
				/// <summary>式文言</summary>
				public const string LblExpressionContent = "LblExpression.Content";
				/// <summary>テスト結果文言</summary>
				public const string LblResultContent = "LblResult.Content";
				/// <summary>変数ヘッダー</summary>
				public const string VariableHeader = "DataVariable.Header";
				/// <summary>入力データヘッダー</summary>
				public const string InputHeader = "DataInput.Header";
				/// <summary>改行ルールヘッダー</summary>
				public const string SortHeader = "DataSort.Header";

				/// <summary>画面タイトル</summary>
				public const string WindowTitleCondition = "Window.Title.Condition";
				/// <summary>ガイド表示文言</summary>
				public const string GuideTextCondition = "Header.GuideText.Condition";
				/// <summary>式文言</summary>
				public const string LblExpressionContentCondition = "LblExpression.Content.Condition";
				/// <summary>テスト結果文言</summary>
				public const string LblResultContentCondition = "LblResult.Content.Condition";

				/// <summary>テスト計算エラー</summary>
				public struct TestResult
				{
					/// <summary>エラー文言</summary>
					public const string ErrorText = "TestResult.ErrorText";
				}
			}
		}
		#endregion

		#region クラス変数

		/// <summary>初回ロード判定</summary>
		private bool m_bInitialLoad = false;

		/// <summary>編集オブジェクトのタイプ</summary>
		private EnumEditObjectType m_EditObjectType;

		/// <summary>キー</summary>
		private object m_oMyKey = string.Empty;

		/// <summary>印字枚数設定情報</summary>
		private ExpressionSettings m_oExpressionSettings;

		/// <summary>印字有無の条件設定情報</summary>
		private ConditionSettings m_oConditionSettings;
		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="eEditObjectType">編集対象</param>
		/// <param name="MyKey">キー</param>
		/// <param name="Settings">印字枚数設定情報</param>
		public TestCalculate(EnumEditObjectType eEditObjectType, object MyKey, ExpressionSettings Settings)
		{
			// The key is used only in the PrintNumber path of Test Run, where it is passed on as a
			// string, so a key that is not a string arrives there as null.
			this.m_oMyKey = MyKey;
			this.m_oExpressionSettings = Settings;
			// The settings field must be stored before Initialize runs, because Initialize tests
			// it to choose between expression and condition texts.
			this.Initialize(eEditObjectType);
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="eEditObjectType">編集対象</param>
		/// <param name="MyKey">キー</param>
		/// <param name="Settings">印字有無の条件設定情報</param>
		public TestCalculate(EnumEditObjectType eEditObjectType, object MyKey, ConditionSettings Settings)
		{
			// m_oExpressionSettings stays null here, and that null is what puts every later branch
			// into condition mode.
			this.m_oMyKey = MyKey;
			this.m_oConditionSettings = Settings;
			this.Initialize(eEditObjectType);
		}
		#endregion

		#region プロパティ

		#region 印字枚数設定情報参照

		/// <summary>
		/// 計算式のパラメータを設定したデータを返す
		/// </summary>
		public MLCalculateVariable MLCalculateVariable
		{
			// Each of these four properties casts the same DataContext, so a property returns null
			// whenever the DataContext is of a different type. The Loaded handler relies on that
			// null to stop when the wrong data was supplied.
			get { return this.DataContext as MLCalculateVariable; }
		}

		/// <summary>
		/// 条件設定したデータを返す
		/// </summary>
		public MLConditionVariable MLConditionVariable
		{
			get { return this.DataContext as MLConditionVariable; }
		}

		/// <summary>
		/// 計算式のパラメータを設定した入力データを返す
		/// </summary>
		public MLCalculateInput MLCalculateInput
		{
			get { return this.DataContext as MLCalculateInput; }
		}

		/// <summary>
		/// 条件設定したデータ(入力項目)を返す
		/// </summary>
		public MLConditionInput MLConditionInput
		{
			get { return this.DataContext as MLConditionInput; }
		}
		#endregion

		#endregion

		#region イベント処理

		/// <summary>
		/// 画面初期化処理
		/// </summary>
		/// <param name="eEditObjectType">編集対象</param>
		private void Initialize(EnumEditObjectType eEditObjectType)
		{
			this.m_EditObjectType = eEditObjectType;
			// InitializeComponent must run before the named controls below (lblExpression,
			// lblResult, ctlContent) are touched.
			this.InitializeComponent();

			// 印字枚数設定の場合
			if (this.m_oExpressionSettings != null)
			{
				this.Title = this.GetString(Const.ResourceKeys.WindowTitle);

				this.lblExpression.Content = this.GetString(Const.ResourceKeys.LblExpressionContent);
				this.lblResult.Content = this.GetString(Const.ResourceKeys.LblResultContent);

				// Under MLSort, the guide text always names the sort header, whatever the edit
				// target. Other applications choose by edit target: for example, MLDesign with
				// Variable gets the guide text formatted with the variable header and the help
				// topic for variables. Every other edit type falls to the input header and input
				// help topic.
				switch (Manager.App.ApplicationType)
				{
					// MLSort確認用
					case EnumApplicationType.MLSort:
						this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideText), this.GetString(Const.ResourceKeys.SortHeader));
						this.HelpId = "MLSort_Dialog_Input_TestCalculate";
						break;

					default:
						switch (this.m_EditObjectType)
						{
							case EnumEditObjectType.Variable:
								this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideText), this.GetString(Const.ResourceKeys.VariableHeader));
								this.HelpId = "MLDesign_Dialog_Input_TestCalculate_Variable";
								break;
							default:
								this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideText), this.GetString(Const.ResourceKeys.InputHeader));
								this.HelpId = "MLDesign_Dialog_Input_TestCalculate_Input";
								break;
						}
						break;
				}
			}
			else
			{
				// Condition mode follows the same pattern but uses the ".Condition" resource keys
				// and the TestCondition help topics.
				this.Title = this.GetString(Const.ResourceKeys.WindowTitleCondition);

				this.lblExpression.Content = this.GetString(Const.ResourceKeys.LblExpressionContentCondition);
				this.lblResult.Content = this.GetString(Const.ResourceKeys.LblResultContentCondition);

				switch (Manager.App.ApplicationType)
				{
					// MLSort確認用
					case EnumApplicationType.MLSort:
						this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideTextCondition), this.GetString(Const.ResourceKeys.SortHeader));
						this.HelpId = "MLSort_Dialog_Input_TestCondition";
						break;

					default:
						switch (this.m_EditObjectType)
						{
							case EnumEditObjectType.Variable:
								this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideTextCondition), this.GetString(Const.ResourceKeys.VariableHeader));
								this.HelpId = "MLDesign_Dialog_Input_TestCondition_Variable";
								break;
							default:
								this.ctlContent.GuideText = string.Format(this.GetString(Const.ResourceKeys.GuideTextCondition), this.GetString(Const.ResourceKeys.InputHeader));
								this.HelpId = "MLDesign_Dialog_Input_TestCondition_Input";
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// 画面ロード完了イベント処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			// The finally block sets the flag even after an early return or an exception, so the
			// grid is filled only on the first Loaded event. If the DataContext did not match on
			// that first load, later loads do not try again.
			try
			{
				// 初期表示のロード?
				if (!this.m_bInitialLoad)
				{
					if (this.m_oExpressionSettings != null)
					{
						// 変数の編集用引数
						if (this.m_EditObjectType == EnumEditObjectType.Variable)
						{
							// The column header is set before the null check, so the grid gets the
							// right header even when there is no data to show.
							this.colName.Header = this.GetString(Const.ResourceKeys.VariableHeader);

							if (this.MLCalculateVariable == null)
							{
								return;
							}

							List<Variable.Data.TestCalculateItem> datalist;

							// When GetTestDialogItem fails, the grid is cleared. With no list,
							// Test Run's type check then returns without running anything.
							if (this.MLCalculateVariable.GetTestDialogItem(out datalist))
							{
								this.grdCtrl.ItemsSource = datalist;
							}
							else
							{
								this.grdCtrl.ItemsSource = null;
							}
						}
						// 入力項目の編集用引数
						else
						{
							// MLSort確認用
							if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
							{
								this.colName.Header = this.GetString(Const.ResourceKeys.SortHeader);
							}
							else
							{
								this.colName.Header = this.GetString(Const.ResourceKeys.InputHeader);
							}

							if (this.MLCalculateInput == null)
							{
								return;
							}

							// This unqualified TestCalculateItem is a different type from
							// Variable.Data.TestCalculateItem. Test Run checks ItemsSource against
							// the one that matches the edit target, so the list type built here
							// has to match it.
							List<TestCalculateItem> datalist;

							if (this.MLCalculateInput.GetTestDialogItem(out datalist))
							{
								this.grdCtrl.ItemsSource = datalist;
							}
							else
							{
								this.grdCtrl.ItemsSource = null;
							}
						}

					}
					// 印字有無の条件式
					else
					{
						// Condition mode uses the same header rules and the same fill-or-clear
						// logic, reading from the condition data-context types.
						if (this.m_EditObjectType == EnumEditObjectType.Variable)
						{
							this.colName.Header = this.GetString(Const.ResourceKeys.VariableHeader);

							if (this.MLConditionVariable == null)
							{
								return;
							}

							List<Variable.Data.TestCalculateItem> datalist;

							if (this.MLConditionVariable.GetTestDialogItem(out datalist))
							{
								this.grdCtrl.ItemsSource = datalist;
							}
							else
							{
								this.grdCtrl.ItemsSource = null;
							}
						}
						else
						{
							// MLSort確認用
							if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
							{
								this.colName.Header = this.GetString(Const.ResourceKeys.SortHeader);
							}
							else
							{
								this.colName.Header = this.GetString(Const.ResourceKeys.InputHeader);
							}

							if (this.MLConditionInput == null)
							{
								return;
							}

							List<TestCalculateItem> datalist;

							if (this.MLConditionInput.GetTestDialogItem(out datalist))
							{
								this.grdCtrl.ItemsSource = datalist;
							}
							else
							{
								this.grdCtrl.ItemsSource = null;
							}
						}
					}

					// The row-number column is fitted after ItemsSource is set, so its width
					// matches the row numbers actually shown.
					this.grdView.BestFitColumn(this.colNumber);

					// データを表示する。
					this.grdCtrl.Focus();
				}
			}
			finally
			{
				// 初回のロードを解除する。
				this.m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// カスタムカラム表示処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// 行番号
			if (e.Column.Name == "colNumber" && e.IsGetData)
			{
				// 現在の行インデクス + 1を表示する
				e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(
					this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
			}
		}

		/// <summary>
		/// 「テスト実行」ボタンのClickイベント処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void btnTestRun_Click(object sender, RoutedEventArgs e)
		{
			// Taking focus from the grid before reading ItemsSource lets a cell that is still
			// being edited hand over its value first.
			this.Focus();

			// 印字枚数設定の場合
			if (this.m_oExpressionSettings != null)
			{
				// 変数の場合
				if (this.m_EditObjectType == EnumEditObjectType.Variable)
				{
					// This stops when the grid holds no list of the expected type, for example
					// after GetTestDialogItem failed and ItemsSource was set to null.
					if (!(this.grdCtrl.ItemsSource is List<Variable.Data.TestCalculateItem>))
					{
						return;
					}

					// Dialog上のグリッドから情報を取得する
					List<Variable.Data.TestCalculateItem> data = this.grdCtrl.ItemsSource as List<Variable.Data.TestCalculateItem>;

					// The previous result is cleared before the new run, so an old value is never
					// left next to a new input.
					this.txtResult.Text = string.Empty;

					string strResult = string.Empty;
					string strError = string.Empty;

					// Run evaluates the expression against the values edited in the grid. On
					// failure, the error detail is inserted into the localized error text.
					if (this.MLCalculateVariable.Run(data, out strResult, out strError))
					{
						this.txtResult.Text = strResult;
					}
					else
					{
						this.txtResult.Text = this.GetString(Const.ResourceKeys.TestResult.ErrorText, strError);
					}
				}
				// 入力項目の場合
				else
				{
					if (!(this.grdCtrl.ItemsSource is List<TestCalculateItem>))
					{
						return;
					}

					// Dialog上のグリッドから情報を取得する
					List<TestCalculateItem> data = this.grdCtrl.ItemsSource as List<TestCalculateItem>;

					this.txtResult.Text = string.Empty;

					string strResult = string.Empty;
					string strError = string.Empty;

					// For PrintNumber, all four checks must pass: CanCalculatePrintNumber, Run,
					// TryParsePrintQuantity, and the range 1 to 999999. Because of
					// short-circuiting, Run is not called if CanCalculatePrintNumber fails. A
					// parsed 25 is shown as "25", while 0 or 1000000 is shown as "0", and strError
					// is not displayed on this path.
					if (this.m_EditObjectType == EnumEditObjectType.PrintNumber)
					{
						if (this.m_oExpressionSettings.CanCalculatePrintNumber(this.m_oMyKey as string, data, Manager.File.CodePageName) &&
							this.MLCalculateInput.Run(data, false, true, out strResult, out strError) &&
							TELRIVIA.MLV5.Common.Input.Library.TryParsePrintQuantity(strResult, out int iPrintQtyInput) &&
							iPrintQtyInput >= 1 && iPrintQtyInput <= 999999)
						{
							// 印刷枚数
							this.txtResult.Text = iPrintQtyInput.ToString();
						}
						else
						{
							// エラー
							this.txtResult.Text = "0";
						}
					}
					else
					{
						// Every other input edit type shows the raw result string from Run, or the
						// formatted error text.
						if (this.MLCalculateInput.Run(data, false, false, out strResult, out strError))
						{
							this.txtResult.Text = strResult;
						}
						else
						{
							this.txtResult.Text = this.GetString(Const.ResourceKeys.TestResult.ErrorText, strError);
						}
					}
				}
			}
			// 印字有無の条件指定
			else
			{
				// 変数の場合
				if (this.m_EditObjectType == EnumEditObjectType.Variable)
				{
					// A condition on a variable is tested through MLConditionVariable with the
					// variable-type item list.
					if (!(this.grdCtrl.ItemsSource is List<Variable.Data.TestCalculateItem>))
					{
						return;
					}

					// Dialog上のグリッドから情報を取得する
					List<Variable.Data.TestCalculateItem> data = this.grdCtrl.ItemsSource as List<Variable.Data.TestCalculateItem>;

					this.txtResult.Text = string.Empty;

					string strResult = string.Empty;
					string strError = string.Empty;

					if (this.MLConditionVariable.Run(data, out strResult, out strError))
					{
						this.txtResult.Text = strResult;
					}
					else
					{
						this.txtResult.Text = this.GetString(Const.ResourceKeys.TestResult.ErrorText, strError);
					}
				}
				// 入力項目の場合
				else
				{
					if (!(this.grdCtrl.ItemsSource is List<TestCalculateItem>))
					{
						return;
					}

					// Dialog上のグリッドから情報を取得する
					List<TestCalculateItem> data = this.grdCtrl.ItemsSource as List<TestCalculateItem>;

					this.txtResult.Text = string.Empty;

					string strResult = string.Empty;
					string strError = string.Empty;

					if (this.m_EditObjectType == EnumEditObjectType.PrintNumber && this.m_oExpressionSettings != null)
					{
						if (this.m_oExpressionSettings.CanCalculatePrintNumber(this.m_oMyKey as string, data, Manager.File.CodePageName) &&
							this.MLCalculateInput.Run(data, false, true, out strResult, out strError) &&
							TELRIVIA.MLV5.Common.Input.Library.TryParsePrintQuantity(strResult, out int iPrintQtyInput) &&
							iPrintQtyInput >= 1 && iPrintQtyInput <= 999999)
						{
							// 印刷枚数
							this.txtResult.Text = iPrintQtyInput.ToString();
						}
						else
						{
							// エラー
							this.txtResult.Text = "0";
						}
					}
					else
					{
						// In condition mode, input items are evaluated by MLConditionInput, which
						// reports its result or error the same way as the other Run methods.
						if (this.MLConditionInput.Run(data, out strResult, out strError))
						{
							this.txtResult.Text = strResult;
						}
						else
						{
							this.txtResult.Text = this.GetString(Const.ResourceKeys.TestResult.ErrorText, strError);
						}
					}
				}
			}
		}

		/// <summary>
		/// ヘルプボタンがクリックされたときの処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Help uses the topic chosen in Initialize for the current mode, application and
				// edit target.
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				// Exceptions from opening help go to the shared handler instead of escaping the
				// click handler.
				this.HandleException(ex, true);
			}
		}
		#endregion
	}
}
