/*
 * Presents the six price-editing parameters as rows of a DevExpress grid and edits the
 * PriceSettings object held in DataContext. The [設定] and [詳細] columns are unbound:
 * grdCtrlCustomUnboundColumnData reads their text through GetSetting and GetDetail, and writes
 * combo-box choices back into the PriceSettings. The Is* properties hide or show rows through
 * ShowList, which rebuilds the grid's filter string. The tax and currency-symbol rows are edited
 * in popups instead. On opening, a popup receives a clone of the settings, and on OK that object
 * is copied back. IsPopupDataInvalid keeps the user's draft when a validation error reopens the
 * popup. Grid setup runs once, on the first Loaded event where DataContext is a PriceSettings.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.EditDisplayPanels
{
	/// <summary>
	/// SetPrice.xaml の相互作用ロジック
	/// </summary>
	public partial class SetPrice : LingualUserControl
	{
		/// <summary>
		/// Combo item lists for the [設定] column editors. They default to null, are filled in
		/// UserControlLoaded, and are handed to the active ComboBoxEdit in grdView_ShownEditor
		/// according to the row being edited.
		/// </summary>
		public static readonly DependencyProperty CommaEditorItemsProperty = DependencyProperty.Register(nameof(CommaEditorItems), typeof(List<ComboBoxEditItem>), typeof(SetPrice), new PropertyMetadata(null));
		public static readonly DependencyProperty AlignmentEditorItemsProperty = DependencyProperty.Register(nameof(AlignmentEditorItems), typeof(List<ComboBoxEditItem>), typeof(SetPrice), new PropertyMetadata(null));
		public static readonly DependencyProperty SpaceFillingEditorItemsProperty = DependencyProperty.Register(nameof(SpaceFillingEditorItems), typeof(List<ComboBoxEditItem>), typeof(SetPrice), new PropertyMetadata(null));
		public static readonly DependencyProperty ZeroFillingEditorItemsProperty = DependencyProperty.Register(nameof(ZeroFillingEditorItems), typeof(List<ComboBoxEditItem>), typeof(SetPrice), new PropertyMetadata(null));

		#region 定数定義

		/// <summary>
		/// ユーザーコントロール設定値
		/// </summary>
		public class PublicConst
		{
			#region 定数定義

			/// <summary>
			/// 編集パラメータ設定の固定設置インデックス
			/// </summary>
			public struct EditParameterIndex
			{
				/// <summary>
				/// [ 税編集 ] の固定設置インデックス
				/// </summary>
				public const int TaxEdit = 0;

				/// <summary>
				/// [ カンマ編集 ] の固定設置インデックス
				/// </summary>
				public const int CommaEdit = 1;

				/// <summary>
				/// [ 通貨記号編集 ] の固定設置インデックス
				/// </summary>
				public const int PriceSymbolEdit = 2;

				/// <summary>
				/// [ 占有上付き編集 ] の固定設置インデックス
				/// </summary>
				public const int AlignmentEdit = 3;

				/// <summary>
				/// [ 空き埋め ] の固定設置インデックス
				/// </summary>
				public const int SpaceFilling = 4;

				/// <summary>
				/// [ ゼロ埋め ] の固定設置インデックス
				/// </summary>
				public const int ZeroFilling = 5;
			}
			#endregion
		}
		/// <summary>
		/// Resource keys resolved through GetString, which is inherited from LingualUserControl.
		/// </summary>
		private class Const
		{
			//リソースキー
			public struct ResourceKeys
			{
				/// <summary>
				/// [詳細] 列項目キーとリソースキー
				/// </summary>
				public struct Detail
				{
					public const string NonConvertKey = "Detail.NonConvertKey";
					/// <summary>
					/// Takes four arguments in GetDetail: the display strings of the tax type,
					/// rounding type and rounding point, then the rate text built earlier.
					/// </summary>
					public const string TaxFormat = "Detail.TaxFormat";
					public const string TaxFixedFormat = "Detail.TaxFixedFormat";
					public const string TaxNormalFormat = "Detail.TaxNormalFormat";
					public const string TaxVariableFormat = "Detail.TaxVariableFormat";
					public const string PriceSymbolFormat = "Detail.PriceSymbolFormat";
					public const string Valid = "Detail.Valid";
					public const string Invalid = "Detail.Invalid";
				}
				/// <summary>
				/// 編集パラメータ項目名のリソースキー
				/// </summary>
				public struct EditParameterName
				{
					/// <summary>
					/// [税編集] 項目名
					/// </summary>
					public const string TaxEdit = "EditParameterName.TaxEdit";

					/// <summary>
					/// [カンマ編集] 項目名
					/// </summary>
					public const string CommaEdit = "EditParameterName.CommaEdit";

					/// <summary>
					/// [通貨記号編集] 項目名
					/// </summary>
					public const string PriceSymbolEdit = "EditParameterName.PriceSymbolEdit";

					/// <summary>
					/// [上付き編集] 項目名
					/// </summary>
					public const string AlignmentEdit = "EditParameterName.AlignmentEdit";

					/// <summary>
					/// [空き埋め] 項目名
					/// </summary>
					public const string SpaceFilling = "EditParameterName.SpaceFilling";

					/// <summary>
					/// [ゼロ埋め] 項目名
					/// </summary>
					public const string ZeroFilling = "EditParameterName.ZeroFilling";
				}

				/// <summary>
				/// 警告メッセージボックス文言
				/// </summary>
				public struct MessageBoxText
				{
					//税編集で選択税率の国内税（売上）・・・が編集画面より消されている場合
					public const string W_NonSelectedTaxNumber = "MessageBoxText.W_NonSelectedTaxNumber";
				}
			}
		}

		/// <summary>
		/// 編集パラメータ項目クラス
		/// </summary>
		public class EditParameterItem
		{
			#region プロパティ

			/// <summary>
			/// [項目番号] のプロパティ取得/設定をします。 / GET：[項目番号] を返します。
			/// </summary>
			public int Number
			{
				get;
				set;
			}

			/// <summary>
			/// [項目名] のプロパティ取得/設定をします。 / GET：[項目名] を返します。
			/// </summary>
			public string Name
			{
				get;
				set;
			}

			/// <summary>
			/// [編集可否] のプロパティ取得/設定をします。 / GET：[編集可否] を返します。
			/// </summary>
			public bool IsEnabled
			{
				get;
				set;
			}
			#endregion

			/// <summary>
			/// インスタンスを生成します。
			/// </summary>
			///
			/// <param name="nNumber">項目番号</param>
			/// <param name="sName">項目名</param>
			public EditParameterItem(int nNumber, string sName)
			{
				// Every item starts enabled, so all six rows are visible until one of the Is*
				// setters clears a flag.
				this.Number = nNumber;
				this.Name = sName;
				this.IsEnabled = true;
			}
		}
		#endregion

		#region フィールド

		/// <summary>
		/// 初期ロードフラグ
		/// </summary>
		private bool m_bInitialLoad;

		/// <summary>
		/// Set to true when a popup's OK handler rejects its data. The next popup opening then
		/// skips reloading settings, so the user's draft survives the reopen.
		/// </summary>
		private bool m_bIsPopupDataInvalid;
		/// <summary>
		/// 編集パラメータ項目操作のオブザーバブルコレクション
		/// </summary>
		private ObservableCollection<EditParameterItem> m_oEditParameterItems;
		#endregion


		#region プロパティ

		/// <summary>
		/// [税編集] のプロパティ取得/設定をします。 / GET：[税編集] を返します。 / SET：[税編集] を設定します。
		/// </summary>
		public bool IsTaxEdit
		{
			// Indexes the collection by the constant, which works only because the constructor
			// adds items in the same order as their Number values. The setter calls ShowList, so
			// the grid filter follows the flag at once.
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.TaxEdit].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.TaxEdit].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [カンマ編集] のプロパティ取得/設定をします。 / GET：[カンマ編集] を返します。 / SET：[カンマ編集] を設定します。
		/// </summary>
		public bool IsCommaEdit
		{
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.CommaEdit].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.CommaEdit].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [通貨記号編集] のプロパティ取得/設定をします。 / GET：[通貨記号編集] を返します。 / SET：[通貨記号編集] を設定します。
		/// </summary>
		public bool IsPriceSymbolEdit
		{
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.PriceSymbolEdit].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.PriceSymbolEdit].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [占有上付き編集] のプロパティ取得/設定をします。 / GET：[占有上付き編集] を返します。 / SET：[占有上付き編集] を設定します。
		/// </summary>
		public bool IsAlignmentEdit
		{
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.AlignmentEdit].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.AlignmentEdit].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [空き埋め] のプロパティ取得/設定をします。 / GET：[空き埋め] を返します。 / SET：[空き埋め] を設定します。
		/// </summary>
		public bool IsSpaceFilling
		{
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.SpaceFilling].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.SpaceFilling].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [ゼロ埋め] のプロパティ取得/設定をします。 / GET：[ゼロ埋め] を返します。 / SET：[ゼロ埋め] を設定します。
		/// </summary>
		public bool IsZeroFilling
		{
			get { return this.m_oEditParameterItems[PublicConst.EditParameterIndex.ZeroFilling].IsEnabled; }
			set
			{
				this.m_oEditParameterItems[PublicConst.EditParameterIndex.ZeroFilling].IsEnabled = value;
				this.ShowList();
			}
		}

		/// <summary>
		/// [カンマ編集] コンバート エディタ項目集合のプロパティを取得/設定をします。
		/// </summary>
		public List<ComboBoxEditItem> CommaEditorItems
		{
			// Uses `as`, so these getters return null until UserControlLoaded assigns the lists.
			get { return this.GetValue(CommaEditorItemsProperty) as List<ComboBoxEditItem>; }
			private set { this.SetValue(CommaEditorItemsProperty, value); }
		}

		/// <summary>
		/// [上付き編集] コンバート エディタ項目集合のプロパティを取得/設定をします。
		/// </summary>
		public List<ComboBoxEditItem> AlignmentEditorItems
		{
			get { return this.GetValue(AlignmentEditorItemsProperty) as List<ComboBoxEditItem>; }
			private set { this.SetValue(AlignmentEditorItemsProperty, value); }
		}

		/// <summary>
		/// [空き埋め] コンバート エディタ項目集合のプロパティを取得/設定をします。
		/// </summary>
		public List<ComboBoxEditItem> SpaceFillingEditorItems
		{
			get { return this.GetValue(SpaceFillingEditorItemsProperty) as List<ComboBoxEditItem>; }
			private set { this.SetValue(SpaceFillingEditorItemsProperty, value); }
		}

		/// <summary>
		/// [ゼロ埋め] コンバート エディタ項目集合のプロパティを取得/設定をします。
		/// </summary>
		public List<ComboBoxEditItem> ZeroFillingEditorItems
		{
			get { return this.GetValue(ZeroFillingEditorItemsProperty) as List<ComboBoxEditItem>; }
			private set { this.SetValue(ZeroFillingEditorItemsProperty, value); }
		}

		/// <summary>
		/// Passed to the tax popup through its Tag, paired with EnumEditObjectType.Input.
		/// </summary>
		public object ThisInputItem { get; set; }
		#endregion

		
		/// <summary>
		/// 入力項目/設定のデータ キャスト変数
		/// </summary>
		private PriceSettings MyData { get { return this.DataContext as PriceSettings; } }

		/// <summary>
		/// エディタ値有効性メッセージボックス 表示フラグ
		/// </summary>
		private bool IsPopupDataInvalid
		{
			get { return this.m_bIsPopupDataInvalid; }
			set
			{
				// The value is stored only when it differs, and nothing else is triggered, so in
				// practice this behaves like a plain field.
				if (value != this.m_bIsPopupDataInvalid)
				{
					this.m_bIsPopupDataInvalid = value;
				}
			}
		}

		#region コンストラクタ

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public SetPrice()
		{
			// InitializeComponent must come first, because grdCtrl and the columns used later come
			// from the XAML.
			this.InitializeComponent();
			this.m_oEditParameterItems = new ObservableCollection<EditParameterItem>();
			// The Add order defines each list index, and list index must equal Number. Both the
			// Is* properties and GetRowHandleByListIndex(AlignmentEdit) depend on that.
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.TaxEdit, this.GetString(Const.ResourceKeys.EditParameterName.TaxEdit)));
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.CommaEdit, this.GetString(Const.ResourceKeys.EditParameterName.CommaEdit)));
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.PriceSymbolEdit, this.GetString(Const.ResourceKeys.EditParameterName.PriceSymbolEdit)));
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.AlignmentEdit, this.GetString(Const.ResourceKeys.EditParameterName.AlignmentEdit)));
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.SpaceFilling, this.GetString(Const.ResourceKeys.EditParameterName.SpaceFilling)));
			this.m_oEditParameterItems.Add(new EditParameterItem(PublicConst.EditParameterIndex.ZeroFilling, this.GetString(Const.ResourceKeys.EditParameterName.ZeroFilling)));
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 税編集の選択税率が取得できない場合、警告メッセージを表示します。
		/// </summary>
		/// <returns>true:警告表示あり / false:警告表示なし</returns>
		public bool ShowMessageBox()
		{
			decimal rate;
			// Warns only when all of the following hold: the tax row is shown, tax editing is on,
			// the rate is not fixed, and the rate for the selected type and number cannot be
			// looked up. The looked-up rate itself is discarded.
			if (this.IsTaxEdit && this.MyData.TaxEditSettings.IsEnabled && !this.MyData.TaxEditSettings.IsFixed &&
				!new MLEdit(Manager.App.MaintenanceSettings.CodePageName).GetSelectionTaxRate(this.MyData.TaxEditSettings.TaxSelectionType, this.MyData.TaxEditSettings.TaxSelectionNumber, out rate))
			{
				MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NonSelectedTaxNumber), MessageBoxButton.OK);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 編集項目の一覧表示をフィルタします。
		/// 無効な編集項目を非表示にします。
		/// </summary>
		private void ShowList()
		{
			// Builds one negated clause per disabled item. For example, with comma and zero
			// filling disabled the filter is "(!([Number] = 1)) and (!([Number] = 5))". With every
			// item enabled the filter is an empty string, which shows all rows.
			StringBuilder filter = new StringBuilder();
			foreach (EditParameterItem editParameterItem in this.m_oEditParameterItems.Where(oItem => !oItem.IsEnabled))
			{
				if (filter.Length > 0)
					filter.Append(" and ");
				filter.Append(string.Format("(!([Number] = {0}))", editParameterItem.Number.ToString()));
			}
			this.grdCtrl.FilterString = filter.ToString();
		}
		#endregion

		/// <summary>
		/// [設定] 列の文字列を生成します。
		/// </summary>
		/// <param name="nIndex">項目番号</param>
		/// <returns>[設定] 列文字列</returns>
		string GetSetting(int nIndex)
		{
			// Boolean settings are turned into text through resource key pairs, and enum settings
			// through their display strings. An index outside the six constants returns an empty
			// string.
			string result = string.Empty;
			switch (nIndex)
			{
				case PublicConst.EditParameterIndex.TaxEdit:
					result = LibUI.GetStringBoolResource(this, this.MyData.TaxEditSettings.IsEnabled, "TaxEditorTrue.Content", "TaxEditorFalse.Content");
					break;

				case PublicConst.EditParameterIndex.CommaEdit:
					result = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCommaEdit), this.MyData.CommaEdit);
					break;

				case PublicConst.EditParameterIndex.PriceSymbolEdit:
					result = LibUI.GetStringBoolResource(this, this.MyData.PriceSymbolSettings.IsEnabled, "PriceSymbolEditorTrue.Content", "PriceSymbolEditorFalse.Content");
					break;

				case PublicConst.EditParameterIndex.AlignmentEdit:
					result = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumAlignmentEdit), this.MyData.Alignment);
					break;

				case PublicConst.EditParameterIndex.SpaceFilling:
					result = LibUI.GetStringBoolResource(this, this.MyData.SpaceFilling, "SpaceFillingEditorTrue.Content", "SpaceFillingEditorFalse.Content");
					break;

				case PublicConst.EditParameterIndex.ZeroFilling:
					result = LibUI.GetStringBoolResource(this, this.MyData.ZeroFilling, "ZeroFillingEditorTrue.Content", "ZeroFillingEditorFalse.Content");
					break;

				default:
					break;
			}
			return result;
		}

		/// <summary>
		/// [詳細] 列の文字列を生成します。
		/// </summary>
		/// <param name="nNumber">項目番号</param>
		/// <returns>[詳細] 列文字列</returns>
		string GetDetail(int nNumber)
		{
			string result = string.Empty;
			// Only the tax and currency-symbol rows have detail text. Every other number falls
			// through and returns an empty string.
			MLEdit mlEdit = new MLEdit(Manager.File.CodePageName);
			switch (nNumber)
			{
				//税編集
				case PublicConst.EditParameterIndex.TaxEdit:
					// When tax editing is off, result stays empty and the detail cell is blank.
					if (this.MyData.TaxEditSettings.IsEnabled)
					{
						string showRateInfo;
						if (this.MyData.TaxEditSettings.IsFixed)
							showRateInfo = GetString(Const.ResourceKeys.Detail.TaxFixedFormat, this.MyData.TaxEditSettings.TaxRate.ToString("F1"));
						else
						{
							//選択コードの取得
							string name;
							bool isVariable = false;
							// If no name is found for the selected type and number, a selection
							// number of -2 with a variable set is treated as a variable-based
							// rate. In every other case the name falls back to empty.
							if (!mlEdit.GetSelectionTaxName(this.MyData.TaxEditSettings.TaxSelectionType, this.MyData.TaxEditSettings.TaxSelectionNumber, out name))
							{
								//固定変数として設定されているか
								if (this.MyData.TaxEditSettings.TaxSelectionNumber == -2 && this.MyData.TaxEditSettings.TaxVariableSelectionNumber != null)
								{
									isVariable = true;

									try
									{
										//選択した固定変数の名称の取得（存在しない場合、catchで空文字列になる）
										var found = Manager.Input.GetInputItems(EnumGetInputItemsMask.All);
										// First throws when no input item matches the variable's
										// number. The catch turns that, and any other failure in
										// the lookup, into an empty name.
										name = found.First(o => o.VariableNumber.Number == this.MyData.TaxEditSettings.TaxVariableSelectionNumber.Number).Name;
									}
									catch (Exception)
									{
										name = string.Empty;
									}
								}
								else
								{
									name = string.Empty;
								}
							}

							//税率の取得
							string rateText;
							decimal rate;
							//選択ファイル以外の場合、ここで取得失敗することもある
							if (!mlEdit.GetSelectionTaxRate(this.MyData.TaxEditSettings.TaxSelectionType, this.MyData.TaxEditSettings.TaxSelectionNumber, out rate))
							{
								//失敗で文字列初期化
								rateText = string.Empty;
							}
							else
							{
								//小数点以下1桁の税率表示
								rateText = rate.ToString("F1");
							}

							// The variable format shows only the name; any rate text is not used.
							// The normal format shows the name and the rate, for example a rate of
							// 5 shown as "5.0".
							if (isVariable)
							{
								//## 変数表示 国内税（売上） ##
								showRateInfo = string.Format(GetString(Const.ResourceKeys.Detail.TaxVariableFormat), name);
							}
							else
							{
								//# (国内税（売上）, 5.0) #
								showRateInfo = string.Format(GetString(Const.ResourceKeys.Detail.TaxNormalFormat), name, rateText);
							}
						}
						result = GetString(Const.ResourceKeys.Detail.TaxFormat,
							DisplayStringAttributeInput.GetEnumDisplayString(this.MyData.TaxEditSettings.Type.GetType(), this.MyData.TaxEditSettings.Type),
							DisplayStringAttributeInput.GetEnumDisplayString(this.MyData.TaxEditSettings.RoundType.GetType(), this.MyData.TaxEditSettings.RoundType),
							DisplayStringAttributeInput.GetEnumDisplayString(this.MyData.TaxEditSettings.RoundPoint.GetType(), this.MyData.TaxEditSettings.RoundPoint),
							showRateInfo);
					}
					break;

				case PublicConst.EditParameterIndex.PriceSymbolEdit:
					if (this.MyData.PriceSymbolSettings.IsEnabled)
					{
						// The second argument shows whether IsZeroToEmpty is on, using the Valid
						// or Invalid resource text.
						result = GetString(Const.ResourceKeys.Detail.PriceSymbolFormat,
							GetPriceSymbolDetailed(this.MyData.PriceSymbolSettings.PriceSymbol),
							this.MyData.PriceSymbolSettings.IsZeroToEmpty ? this.GetString(Const.ResourceKeys.Detail.Valid) : this.GetString(Const.ResourceKeys.Detail.Invalid));
					}
					break;

				default:
					break;
			}
			return result;
		}

		private string GetPriceSymbolDetailed(string priceSymbol)
		{
			// A null, empty or whitespace-only symbol produces no text in the detail.
			if (string.IsNullOrWhiteSpace(priceSymbol))
				return string.Empty;

			switch (priceSymbol)
			{
				case @"\":
					return @"\";

				// The U+00A5 yen sign is shown with its code point appended, while a backslash is
				// shown as it is.
				case "¥":
					return @"￥(U+00A5)";

				default:
					return priceSymbol;
			}

		}

		#region イベント

		/// <summary>
		/// [UserControl.Loaded] イベント ハンドラです。
		/// 初期表示データ集合 [編集項目のインスタンス取得] を読み込みます。
		/// </summary>
		///
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">ルーティングイベントオブジェクト</param>
		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Makes the grid setup run at most once per control instance.
				if (!this.m_bInitialLoad)
				{
					// Without a PriceSettings in DataContext, nothing is set up. The finally block
					// then leaves the flag false, so a later Loaded event can retry.
					if (this.MyData == null)
						return;

					this.CommaEditorItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumCommaEdit));
					this.AlignmentEditorItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumAlignmentEdit));
					// These resource keys must match the ones used in GetSetting and in the
					// GetValueFromComboBoxEditItemBool calls, because values are parsed back by
					// comparing display text.
					this.SpaceFillingEditorItems = LibUI.CreatreComboBoxEditItemsForBool(this, false, "SpaceFillingEditorTrue.Content", "SpaceFillingEditorFalse.Content");
					this.ZeroFillingEditorItems = LibUI.CreatreComboBoxEditItemsForBool(this, false, "ZeroFillingEditorTrue.Content", "ZeroFillingEditorFalse.Content");

					// ItemsSource is assigned after the editor lists exist, so the editors and
					// unbound columns see filled lists when the grid first queries them.
					this.grdCtrl.ItemsSource = this.m_oEditParameterItems;

					// Sizes the [No.] column to its computed numbers.
					this.grdView.BestFitColumn(this.colOrder);

					// Applies any Is* flags that were set before the grid was populated.
					this.ShowList();
				}
			}
			finally
			{
				// The flag is set in finally only when DataContext is a PriceSettings, so a later
				// Loaded event runs setup when the first one returned early.
				if (this.MyData != null)
					this.m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// [TableView.ShownEditor] イベント ハンドラです。
		/// データコントロールのエディタ表示処理を行います。
		/// </summary>
		///
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void grdView_ShownEditor(object sender, EditorEventArgs e)
		{
			// All rows share one [設定] column, so the combo's items are swapped to match the row
			// being edited. The tax and currency-symbol rows are edited through popups and get no
			// items here.
			if (e.Column.Name == "colSetting")
			{
				EditParameterItem editParameterItem = e.Row as EditParameterItem;

				if (editParameterItem.Number == PublicConst.EditParameterIndex.CommaEdit)
				{
					ComboBoxEdit comboBoxEdit = e.Editor as ComboBoxEdit;
					if (comboBoxEdit != null)
					{
						comboBoxEdit.ItemsSource = this.CommaEditorItems;

					}
				}
				else if (editParameterItem.Number == PublicConst.EditParameterIndex.AlignmentEdit)
				{
					ComboBoxEdit comboBoxEdit = e.Editor as ComboBoxEdit;
					if (comboBoxEdit != null)
					{
						comboBoxEdit.ItemsSource = this.AlignmentEditorItems;
					}
				}
				else if (editParameterItem.Number == PublicConst.EditParameterIndex.SpaceFilling)
				{
					ComboBoxEdit comboBoxEdit = e.Editor as ComboBoxEdit;
					if (comboBoxEdit != null)
					{
						comboBoxEdit.ItemsSource = this.SpaceFillingEditorItems;
					}
				}
				else if (editParameterItem.Number == PublicConst.EditParameterIndex.ZeroFilling)
				{
					ComboBoxEdit comboBoxEdit = e.Editor as ComboBoxEdit;
					if (comboBoxEdit != null)
					{
						comboBoxEdit.ItemsSource = this.ZeroFillingEditorItems;
					}
				}
			}
		}

		/// <summary>
		/// [TableView.CellValueChanging] イベント ハンドラです。
		/// </summary>
		///
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// 初期化前は以下の処理は行わない
			if (!this.IsLoaded)
				return;

			// [設定] 列が変更された場合以外は処理しない
			if (e.Column != this.colSetting)
				return;

			// ゼロ埋め
			if ((this.grdCtrl.GetRow(e.RowHandle) as EditParameterItem).Number == PublicConst.EditParameterIndex.ZeroFilling)
			{
				// Commits the zero-filling choice as soon as it differs from the stored value.
				// That runs the set-data path, which also forces right alignment, without waiting
				// for the editor to close.
				bool isZeroFilling;
				if (LibUI.GetValueFromComboBoxEditItemBool(e.Value.ToString(), this.GetString("ZeroFillingEditorTrue.Content"), this.GetString("ZeroFillingEditorFalse.Content"), out isZeroFilling))
				{
					// 値が変更された場合は、エディタの値を確定する
					if (this.MyData.ZeroFilling != isZeroFilling)
					{
						this.grdView.PostEditor();
					}
				}
			}
		}

		/// <summary>
		/// [GridControl.CustomUnboundColumnData] イベント ハンドラです。
		/// 非バインド列の値を取得/設定します。
		/// </summary>
		///
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void grdCtrlCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// Resolves the row item once for every column branch below.
			EditParameterItem item = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;

			// [No.] 列
			if (e.Column.Name == "colOrder" && e.IsGetData)
			{
				// Numbering uses the visible index plus one, so numbers stay consecutive when rows
				// are filtered out. For example, with the comma row hidden, the tax row is 1 and
				// the currency-symbol row is 2.
				e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
			}
			// [設定] 列
			else if (e.Column.Name == "colSetting" && e.IsGetData)
			{
				e.Value = this.GetSetting(item.Number);
			}
			else if (e.Column.Name == "colSetting" && e.IsSetData)
			{
				// Only the four combo-edited rows are written here. Tax and currency-symbol
				// settings are written by the popup OK handlers.
				switch (item.Number)
				{
					// カンマ編集
					case PublicConst.EditParameterIndex.CommaEdit:
						// Converts the chosen display string back to the enum value before storing
						// it.
						this.MyData.CommaEdit = (EnumCommaEdit)DisplayStringAttributeInput.GetEnumValue(typeof(EnumCommaEdit), e.Value.ToString());
						break;

					// 上付き編集
					case PublicConst.EditParameterIndex.AlignmentEdit:
						this.MyData.Alignment = (EnumAlignmentEdit)DisplayStringAttributeInput.GetEnumValue(typeof(EnumAlignmentEdit), e.Value.ToString());
						break;

					// 空き埋め
					case PublicConst.EditParameterIndex.SpaceFilling:
						{
							bool isSpaceFilling;
							// If the text matches neither the true nor the false resource string,
							// the stored value is left unchanged.
							if (LibUI.GetValueFromComboBoxEditItemBool(e.Value.ToString(), this.GetString("SpaceFillingEditorTrue.Content"), this.GetString("SpaceFillingEditorFalse.Content"), out isSpaceFilling))
							{
								this.MyData.SpaceFilling = isSpaceFilling;
							}
						}
						break;

					// ゼロ埋め
					case PublicConst.EditParameterIndex.ZeroFilling:
						{
							bool isZeroFilling;
							if (LibUI.GetValueFromComboBoxEditItemBool(e.Value.ToString(), this.GetString("ZeroFillingEditorTrue.Content"), this.GetString("ZeroFillingEditorFalse.Content"), out isZeroFilling))
							{
								// ZeroFilling is stored before it is tested. Turning zero filling
								// on forces Alignment to Right, while turning it off leaves
								// Alignment as it was.
								this.MyData.ZeroFilling = isZeroFilling;

								// [ゼロ埋め = TRUE] の場合、[上付き編集] を右寄せへ自動設定します
								if (this.MyData.ZeroFilling)
									this.MyData.Alignment = EnumAlignmentEdit.Right;

								// エディタ入力を終了する
								this.grdView.CloseEditor();

								// 上付き編集行を再描画する
								this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(PublicConst.EditParameterIndex.AlignmentEdit));
								// エディタ入力を開始する
								this.grdView.ShowEditor();
							}
						}
						break;

					default:
						break;
				}
			}
			// [詳細] 列
			else if (e.Column.Name == "colDetail" && e.IsGetData)
			{
				// Only tax and currency-symbol rows produce non-empty text; see GetDetail.
				e.Value = this.GetDetail(item.Number);
			}
		}

		/// <summary>
		/// 税編集の [ OpenPopup ] イベントハンドラです。
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void TaxEditorPopupOpening(object sender, OpenPopupEventArgs e)
		{
			if (this.MyData == null)
				return;

			CustomPopupBase popup = null;
			// The handler does nothing unless the grid's active editor is a CustomPopupBase.
			if (this.grdCtrl.View.ActiveEditor is CustomPopupBase)
				popup = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
			else
				return;

			// ポップアップ用コントロールに編集対象の種別と入力項目を格納しておく
			popup.Tag = new object[] { EnumEditObjectType.Input, ThisInputItem };

			// 編集パラメータ > 税編集 の実体を、ポップアップ編集用コントロールへ設定をします。
			// ポップアップを開くとき、一度でもクローズすると、編集エラーメッセージ表示後にもとのコントロールに戻りポップアップを表示するため、エラー表示を行ったフラグがtrueだったら更新をしないようにします
			if (!this.IsPopupDataInvalid)
			{
				// The popup works on the object returned by Clone. MyData.TaxEditSettings is
				// replaced only when TaxEditorOnOK accepts the data.
				popup.PopupContentData = this.MyData.TaxEditSettings.Clone();

				// 設定一覧の編集候補づけ
				popup.EditValue = this.GetSetting(PublicConst.EditParameterIndex.TaxEdit);
			}
			// Cleared after every opening, so only the first reopen after a rejected OK keeps the
			// draft.
			this.IsPopupDataInvalid = false;
		}

		/// <summary>
		/// 税編集の [ 次へ / 完了 ] イベントハンドラです。
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void TaxEditorOnOK(object sender, EventArgs e)
		{
			// Returns without touching the flag when the active editor is not a popup.
			CustomPopupBase popup = null;
			if (this.grdCtrl.View.ActiveEditor is CustomPopupBase)
				popup = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
			else
				return;

			// On a validation error, the handler warns, sets the flag so the next opening keeps
			// the draft, and reopens the popup without saving.
			if (!string.IsNullOrEmpty(popup.PopupContentError))
			{
				MessageBoxBase.ShowWarnningLevelMessage(popup.PopupContentError, MessageBoxButton.OK);
				this.IsPopupDataInvalid = true;
				popup.ShowPopup();
				return;
			}

			// 編集パラメータ > 税編集 の実体を、ポップアップ編集用コントロールの値へ上書きをします。
			if (popup.PopupContentData is TaxEditSettings)
			{
				// The popup's object replaces the stored tax settings as a whole.
				this.MyData.TaxEditSettings = popup.PopupContentData as TaxEditSettings;

				// Row handle 0 is the tax row's position, so its setting and detail text are
				// rebuilt from the new settings.
				this.grdCtrl.RefreshRow(0);
				// 設定一覧の編集候補表示更新
				this.grdCtrl.View.ShowEditor();
				popup.EditValue = this.GetSetting(PublicConst.EditParameterIndex.TaxEdit);
			}
			this.IsPopupDataInvalid = false;
			// The flag is cleared before closing, so the next opening loads fresh data.
			popup.ClosePopup();
		}

		/// <summary>
		/// 通貨記号編集の [ OpenPopup ] イベントハンドラです。
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void PriceSymbolEditorPopupOpening(object sender, OpenPopupEventArgs e)
		{
			if (this.MyData == null)
				return;

			CustomPopupBase popup = null;
			if (this.grdCtrl.View.ActiveEditor is CustomPopupBase)
				popup = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
			else
				return;

			// 編集パラメータ > 通貨記号編集 の実体を、ポップアップ編集用コントロールへ設定をします。
			// ポップアップを開くとき、一度でもクローズすると、編集エラーメッセージ表示後にもとのコントロールに戻りポップアップを表示するため、エラー表示を行ったフラグがtrueだったら更新をしないようにします
			if (!this.IsPopupDataInvalid)
			{
				// Same clone-then-commit pattern as the tax popup. The stored PriceSymbolSettings
				// changes only in PriceSymbolEditorOnOK.
				popup.PopupContentData = this.MyData.PriceSymbolSettings.Clone();

				// 設定一覧の編集候補づけ
				popup.EditValue = this.GetSetting(PublicConst.EditParameterIndex.PriceSymbolEdit);
			}
			// Reset after every opening, as in TaxEditorPopupOpening.
			this.IsPopupDataInvalid = false;
		}

		/// <summary>
		/// 通貨記号編集の [ 次へ / 完了 ] イベントハンドラです。
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">エディタイベント引数</param>
		private void PriceSymbolEditorOnOK(object sender, EventArgs e)
		{
			// Unlike TaxEditorOnOK, this handler sets the flag to true when no popup editor is
			// active. The next opening then skips loading settings.
			CustomPopupBase popup = null;
			if (this.grdCtrl.View.ActiveEditor is CustomPopupBase)
			{
				popup = this.grdCtrl.View.ActiveEditor as CustomPopupBase;
			}
			else
			{
				this.IsPopupDataInvalid = true;
				return;
			}

			// A validation error warns the user and reopens the popup with the flag set, keeping
			// the draft.
			if (!string.IsNullOrEmpty(popup.PopupContentError))
			{
				MessageBoxBase.ShowWarnningLevelMessage(popup.PopupContentError, MessageBoxButton.OK);
				this.IsPopupDataInvalid = true;
				popup.ShowPopup();
				return;
			}

			// 編集パラメータ > 通貨記号編集 の実体を、ポップアップ編集用コントロールの値へ上書きをします。
			if (popup.PopupContentData is PriceSymbolSettings)
			{
				this.MyData.PriceSymbolSettings = popup.PopupContentData as PriceSymbolSettings;

				// Row handle 2 matches the PriceSymbolEdit index, so that row's setting and detail
				// text are redrawn.
				this.grdCtrl.RefreshRow(2);
				// 設定一覧の編集候補表示更新
				this.grdCtrl.View.ShowEditor();
				popup.EditValue = this.GetSetting(PublicConst.EditParameterIndex.PriceSymbolEdit);
			}
			// Cleared only after a successful save, so the next opening reloads from MyData.
			this.IsPopupDataInvalid = false;
			popup.ClosePopup();
		}
		#endregion
	}
}
