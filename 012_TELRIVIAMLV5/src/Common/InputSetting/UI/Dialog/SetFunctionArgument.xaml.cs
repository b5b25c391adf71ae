/*
 * Collects argument text for one function and combines it into a single string. The constructor
 * builds one grid row per argument, holding a label with the argument's Content and a text editor.
 * Editors are kept in m_oTextEditList in the same order as ArgumentInfos. OK reads each editor,
 * prefixes filled optional arguments with a comma and fills ArgumentFormat with the values. It
 * stores the result in DataContext, for the caller to read after DialogResult is true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
	/// <summary>
	/// SetFunctionArgument の相互作用ロジック
	/// </summary>
	public partial class SetFunctionArgument : ThemedWindowBase
	{
		#region 定義
		/// <summary>
		/// 定数クラス
		/// </summary>
		class Const
		{
			/// <summary>
			/// 引数の最大文字数
			/// </summary>
			public const int MaxTextLength = 9999;

			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKeys
			{
				public const string WindowTitle = "Window.Title";
			}
		}
		#endregion

		#region フィールド
		private FunctionInfo m_oFunctionInfo;
		#endregion

		#region コンポーネント
		/// <summary>
		/// Index i here matches ArgumentInfos[i] and grid row i; OK relies on this to pair values
		/// with argument definitions.
		/// </summary>
		List<TextEditBase> m_oTextEditList = new List<TextEditBase>();
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetFunctionArgument(FunctionInfo oInfo)
		{
			InitializeComponent();
			// oInfo is dereferenced right away, so the constructor needs a non-null FunctionInfo.
			m_oFunctionInfo = oInfo;

			// タイトルを設定
			this.Title = GetString(Const.ResourceKeys.WindowTitle);

			this.ctlContent.GuideText = m_oFunctionInfo.GuideText;

			//テキストボックスをセット
			for (int i = 0; i < m_oFunctionInfo.ArgumentCount; i++)
			{
				//行を追加
				this.grdContent.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
				//区分をセット
				Label lblContent = new System.Windows.Controls.Label();
				// Row i holds the label in column 0 and the editor in column 1.
				lblContent.Content = m_oFunctionInfo.ArgumentInfos[i].Content;
				lblContent.VerticalAlignment = System.Windows.VerticalAlignment.Center;
				lblContent.Margin = new System.Windows.Thickness(2, 2, 2, 2);
				Grid.SetColumn(lblContent, 0);
				Grid.SetRow(lblContent, i);
				this.grdContent.Children.Add(lblContent);

				//文字編集
				TextEditBase txtEdit = new TextEditBase();
				txtEdit.VerticalAlignment = System.Windows.VerticalAlignment.Center;
				txtEdit.Margin = new System.Windows.Thickness(2, 2, 2, 2);
				// Each argument is limited to Const.MaxTextLength, 9999 characters.
				txtEdit.MaxLength = Const.MaxTextLength;
				//リストに追加
				m_oTextEditList.Add(txtEdit);
				Grid.SetColumn(txtEdit, 1);
				Grid.SetRow(txtEdit, i);
				this.grdContent.Children.Add(txtEdit);
			}
			//最終行を広げる
			this.grdContent.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Star) });


			switch (Manager.App.ApplicationType)
			{
				case EnumApplicationType.MLDesign:
					this.HelpId = "MLDesign_Dialog_Input_SetFunctionArgument";
					break;
				case EnumApplicationType.MLSort:
					this.HelpId = "MLSort_Dialog_Input_SetFunctionArgument";
					break;
			}
		}
		#endregion

		#region イベント
		#region 入力エリア
		/// <summary>
		/// 起動時にコンポーネントの設定を行う
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			//フォーカスを強制リクエスト
			this.m_oTextEditList[0].Focus();
		}

		#endregion

		#region ボタン
		/// <summary>
		/// OKボタンクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			//ファンクション作成
			Object[] oValues = new Object[m_oFunctionInfo.ArgumentCount];

			// Takes a format such as "F({0}{1})", where the second argument is optional. Values
			// "A" and "3" give "F(A,3)", while "A" with an empty second box gives "F(A)".
			for (int i = 0; i < m_oFunctionInfo.ArgumentCount; i++)
			{
				if (m_oFunctionInfo.ArgumentInfos[i].Optional)
				{
					//オプショナルの場合、空白の場合は空白、それ以外は前にカンマを付ける
					if (m_oTextEditList[i].EditValue == null || string.IsNullOrEmpty(m_oTextEditList[i].EditValue.ToString()))
					{
						oValues[i] = string.Empty;
					}
					else
					{
						oValues[i] = "," + m_oTextEditList[i].EditValue.ToString();
					}
				}
				else
				{
					// A required argument that is null or empty adds nothing to the result, and no
					// comma is added for it.
					if (m_oTextEditList[i].EditValue == null)
					{
						oValues[i] = string.Empty;
					}
					else
					{
						oValues[i] = m_oTextEditList[i].EditValue.ToString();
					}
				}
			}

			//パラメータをセット
			this.DataContext = string.Format(m_oFunctionInfo.ArgumentFormat, oValues);

			//TRUEにしてダイアログを閉じる
			this.DialogResult = true;
			// DialogResult is set first, so the caller sees true and can read the built string
			// from DataContext.
			this.Close();
		}

		/// <summary>
		/// ヘルプボタンクリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, RoutedEventArgs e) 
		{
			try
			{
				// Help failures go to HandleException instead of propagating.
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}
		#endregion
		#endregion
	}
}
