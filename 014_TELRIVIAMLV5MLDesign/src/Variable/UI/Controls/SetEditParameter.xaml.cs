/*
 * Hosts a DevExpress grid that lists ten edit parameters for a variable. Each row shows a setting
 * value and a detail summary taken from the EditParameter in DataContext, and edits are written
 * back to that object inside DialogUndoRedoManager Backup/Commit pairs. The rows are created once
 * in index order, so an item's position in m_oEditParameterItems equals its Number, and the IsXxx
 * properties hide rows by rebuilding the grid's filter string. Unbound-column callbacks read cells
 * through GetSetting and GetDetail and write the combo-backed rows, while popup editors and modal
 * dialogs handle the structured settings. The preview button runs the entered text through every
 * shown and enabled edit in a fixed order and shows either the result or an error marker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
using Library = TELRIVIA.MLV5.Common.File.Library;
using EnumCommaEdit = TELRIVIA.MLV5.Common.Variable.EnumCommaEdit;
using EnumAlignmentEdit = TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// SetEditParameter.xaml の相互作用ロジック
	/// </summary>
	public partial class SetEditParameter : LingualUserControl
	{
		#region ResourceKeys

		/// <summary>
		/// Holds the preview error marker, the row indices shared by the grid, the setting and
		/// detail dispatch and the preview pipeline, and the resource keys used to build detail
		/// text.
		/// </summary>
		public class Const
		{
			/// <summary>
			/// Written to the preview result box as soon as any pipeline step fails, in place of
			/// the partial output.
			/// </summary>
			public const string StringPreviewError = "[ERROR]";

			/// <summary>
			/// 編集パラメータIndex
			/// </summary>
			public struct EditParameterIndex
			{
				/// <remarks>0:条件変換</remarks>
				public const int TableConvert = 0;
				/// <remarks>1:折り返し行除去</remarks>
				public const int RemoveLineFeed = 1;
				/// <remarks>2:対象文字列除去</remarks>
				public const int RemoveCharacter = 2;
				/// <remarks>3:消費税編集</remarks>
				public const int TaxEdit = 3;
				/// <remarks>4:カンマ編集</remarks>
				public const int CommaEdit = 4;
				/// <remarks>5:￥記号編集</remarks>
				public const int PriceSymbolEdit = 5;
				/// <remarks>6:文字追加編集</remarks>
				public const int AddCharacter = 6;
				/// <remarks>7:整列編集</remarks>
				public const int AlignmentEdit = 7;
				/// <remarks>8:データ置換編集</remarks>
				public const int Replace = 8;
				/// <remarks>9:印字0埋め</remarks>
				public const int ZeroFilling = 9;
			}

			/// <summary>
			/// Keys passed to GetString. The detail keys name format strings whose numbered
			/// placeholders GetDetail fills in order.
			/// </summary>
			public struct ResourceKeys
			{
				public struct MessageBoxText
				{
					public const string W_NonSelectedTaxNumber = "MessageBoxText.W_NonSelectedTaxNumber";
				}

				public struct Detail
				{
					/// <summary>
					/// Shown as the key item in the table-convert detail when the key item is not
					/// enabled.
					/// </summary>
					public const string NonConvertKey = "Detail.NonConvertKey";
					public const string TableFormat = "Detail.TableFormat";
					public const string RemoveCharacterFormat = "Detail.RemoveCharacterFormat";
					/// <summary>
					/// Outer tax detail format. It takes the tax type, rounding type and rounding
					/// point display strings, then rate text that was already built from
					/// TaxFixedFormat, TaxNormalFormat or TaxVariableFormat.
					/// </summary>
					public const string TaxFormat = "Detail.TaxFormat";
					public const string TaxFixedFormat = "Detail.TaxFixedFormat";
					public const string TaxNormalFormat = "Detail.TaxNormalFormat";
					public const string TaxVariableFormat = "Detail.TaxVariableFormat";
					public const string PriceSymbolFormat = "Detail.PriceSymbolFormat";
					public const string Valid = "Detail.Valid";
					public const string Invalid = "Detail.Invalid";
					public const string AddCharacterFormat = "Detail.AddCharacterFormat";
					/// <summary>
					/// Format for a single replace item: its 1-based position, before text, after
					/// text and direction display string. GetDetail joins the items with " ,".
					/// </summary>
					public const string ReplaceFormat = "Detail.ReplaceFormat";
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set in the finally block of UserControl_Loaded whatever that call did, so only the first
		/// Loaded event takes the setup branch and later ones only refresh the grid.
		/// </summary>
		public bool m_bInitialLoad = false;

		// 設定可能なリストを作成する
		private ObservableCollection<EditParameterItem> m_oEditParameterItems;

		/// <summary>
		/// Per-popup flags passed by ref to PopupOpen and PopupCloseOK. PopupCloseOK sets one when
		/// an OK press is rejected for a content error. The popup it then reopens sees the flag and
		/// keeps the user's pending data instead of reseeding it from MyData, and PopupOpen clears
		/// the flag afterwards.
		/// </summary>
		private bool m_bIsRemoveCharacterInvalid = false;
		private bool m_bIsTaxEditInvalid = false;
		private bool m_bIsPriceSymbolEditInvalid = false;
		private bool m_bIsAddCharacterEditInvalid = false;
		
		/// <summary>
		/// Created with the current file's code page only outside design mode and stays null in the
		/// designer. Tax name and rate lookups in GetDetail and every preview step use it.
		/// </summary>
		private MLEdit m_oMLEdit = null;
		/// <summary>
		/// Starts true and is handed to the table-convert dialog as its IsSpecial value.
		/// </summary>
		private bool m_bIsSpecial = true;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the fixed row list, then decides editability. The rows exist before any IsXxx
		/// property can be set, because those properties index into the list.
		/// </summary>
		public SetEditParameter()
		{
			InitializeComponent();

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// Uses the open file's code page, whereas ShowMessageBox builds its own MLEdit
				// from the maintenance settings.
				m_oMLEdit = new MLEdit(Manager.File.CodePageName);
			}

// 編集パラメータ
			m_oEditParameterItems = new ObservableCollection<EditParameterItem>();
			// The add order must match the EditParameterIndex constants, because rows are later
			// found by position as well as by Number. Each row starts enabled and takes its
			// display name from a localized resource.
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.TableConvert, GetString("EditParameterName.TableConvert")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.RemoveLineFeed, GetString("EditParameterName.RemoveLineFeed")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.RemoveCharacter, GetString("EditParameterName.RemoveCharacter")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.TaxEdit, GetString("EditParameterName.TaxEdit")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.CommaEdit, GetString("EditParameterName.CommaEdit")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.PriceSymbolEdit, GetString("EditParameterName.PriceSymbolEdit")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.AddCharacter, GetString("EditParameterName.AddCharacter")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.AlignmentEdit, GetString("EditParameterName.AlignmentEdit")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.Replace, GetString("EditParameterName.Replace")));
			m_oEditParameterItems.Add(new EditParameterItem(Const.EditParameterIndex.ZeroFilling, GetString("EditParameterName.ZeroFilling")));

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// 「編集」コンパクト版では項目を編集する事はできない
				CanEdit = !Manager.App.IsCompactEdition;

				// 「編集」項目は編集する事はできない
				if (!CanEdit)
				{
					// In the compact edition the setting column refuses editing in the grid. The
					// table and replace dialog handlers also return early when CanEdit is false.
					colSetting.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				}
			}
		}

		#endregion

		#region DependencyPropertys

		/// <summary>
		/// 「折り返し行除去」の選択可能項目を表すリストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> RemoveLineFeedEditorItems
		{
			// Filled once in UserControl_Loaded with the localized on and off texts, and assigned
			// to the combo editor in grdView_ShownEditor when the remove-line-feed row's setting
			// cell is edited.
			get { return (List<ComboBoxEditItem>)GetValue(RemoveLineFeedEditorItemsProperty); }
			private set { SetValue(RemoveLineFeedEditorItemsProperty, value); }
		}
		// Using a DependencyProperty as the backing store for EditorItems.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty RemoveLineFeedEditorItemsProperty =
			DependencyProperty.Register("RemoveLineFeedEditorItems", typeof(List<ComboBoxEditItem>), typeof(SetEditParameter), new PropertyMetadata(null));

		/// <summary>
		/// 「カンマ編集」の選択可能項目を表すリストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> CommaEditorItems
		{
			// Built from EnumCommaEdit display strings on the first load. The chosen text is
			// converted back with GetEnumValue when the cell is written.
			get { return (List<ComboBoxEditItem>)GetValue(CommaEditorItemsProperty); }
			private set { SetValue(CommaEditorItemsProperty, value); }
		}
		// Using a DependencyProperty as the backing store for EditorItems.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty CommaEditorItemsProperty =
			DependencyProperty.Register("CommaEditorItems", typeof(List<ComboBoxEditItem>), typeof(SetEditParameter), new PropertyMetadata(null));

		/// <summary>
		/// 「整列編集」の選択可能項目を表すリストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> AlignmentEditorItems
		{
			// Built from EnumAlignmentEdit display strings. Turning zero filling on forces the
			// stored value to Right, and the row is refreshed to show it.
			get { return (List<ComboBoxEditItem>)GetValue(AlignmentEditorItemsProperty); }
			private set { SetValue(AlignmentEditorItemsProperty, value); }
		}
		// Using a DependencyProperty as the backing store for EditorItems.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty AlignmentEditorItemsProperty =
			DependencyProperty.Register("AlignmentEditorItems", typeof(List<ComboBoxEditItem>), typeof(SetEditParameter), new PropertyMetadata(null));

		/// <summary>
		/// 「0埋め」の選択可能項目を表すリストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> ZeroFillingEditorItems
		{
			// Holds the localized on and off texts for zero filling. grdView_CellValueChanging and
			// the SetData branch compare the selected text against the same two resources.
			get { return (List<ComboBoxEditItem>)GetValue(ZeroFillingEditorItemsProperty); }
			private set { SetValue(ZeroFillingEditorItemsProperty, value); }
		}
		// Using a DependencyProperty as the backing store for EditorItems.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty ZeroFillingEditorItemsProperty =
			DependencyProperty.Register("ZeroFillingEditorItems", typeof(List<ComboBoxEditItem>), typeof(SetEditParameter), new PropertyMetadata(null));

		/// <summary>
		/// ユーザーが入力データ編集を編集または読取専用として表示するかを示す値を取得または設定します。
		/// 「編集」画面で指定されます。コンパクト版では読取専用となります。
		/// </summary>
		public bool CanEdit
		{
			// Defaults to true through its metadata. The constructor sets it to the inverse of the
			// compact-edition flag outside design mode.
			get { return (bool)GetValue(CanEditProperty); }
			private set { SetValue(CanEditProperty, value); }
		}
		// Using a DependencyProperty as the backing store for CanEdit.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty CanEditProperty =
			DependencyProperty.Register("CanEdit", typeof(bool), typeof(SetEditParameter), new PropertyMetadata(true));

		#endregion

		#region Properties

		/// <summary>
		/// Each IsXxx property reads or writes the IsEnabled flag of the row at its index. The
		/// setter also calls ShowList, so a disabled row disappears from the grid and its step is
		/// skipped in the preview.
		/// </summary>
		public bool IsTableConvert
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.TableConvert].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.TableConvert].IsEnabled = value; ShowList(); }
		}

		public bool IsRemoveLineFeed
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.RemoveLineFeed].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.RemoveLineFeed].IsEnabled = value; ShowList(); }
		}

		public bool IsRemoveCharacter
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.RemoveCharacter].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.RemoveCharacter].IsEnabled = value; ShowList(); }
		}

		public bool IsTaxEdit
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.TaxEdit].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.TaxEdit].IsEnabled = value; ShowList(); }
		}

		public bool IsCommaEdit
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.CommaEdit].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.CommaEdit].IsEnabled = value; ShowList(); }
		}

		public bool IsPriceSymbolEdit
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.PriceSymbolEdit].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.PriceSymbolEdit].IsEnabled = value; ShowList(); }
		}

		public bool IsAddCharacter
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.AddCharacter].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.AddCharacter].IsEnabled = value; ShowList(); }
		}

		public bool IsAlignmentEdit
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.AlignmentEdit].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.AlignmentEdit].IsEnabled = value; ShowList(); }
		}

		public bool IsReplace
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.Replace].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.Replace].IsEnabled = value; ShowList(); }
		}

		public bool IsZeroFilling
		{
			get { return m_oEditParameterItems[Const.EditParameterIndex.ZeroFilling].IsEnabled; }
			set { m_oEditParameterItems[Const.EditParameterIndex.ZeroFilling].IsEnabled = value; ShowList(); }
		}

		public bool IsSpecial
		{
			get { return m_bIsSpecial; }
			set { m_bIsSpecial = true; }//設定値無視
		}
		#endregion

		/// <summary>
		/// Read only by GetDetail for variable-driven tax selections. When it has exactly two
		/// elements, element 0 is cast to EnumEditObjectType. When that type is not Variable,
		/// element 1 is read as an Input.
		/// </summary>
		public object[] ThisItem { get; set; }

		#region Internal members

		/// <summary>
		/// Re-evaluated on every access, so it always reflects the current DataContext. It is null
		/// when DataContext is not an EditParameter.
		/// </summary>
		private EditParameter MyData
		{
			get { return this.DataContext as EditParameter; }
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// 消費税の選択番号から税率が取得できない場合にメッセージを表示する
		/// </summary>
		public bool ShowMessageBox()
		{
			// Checks only when the tax row is shown, tax edit is on and the rate comes from a
			// selection rather than a fixed value. Returns true only after the warning has been
			// shown, so a caller can treat true as a blocking validation result.
			if(IsTaxEdit && MyData.TaxEditSettings.IsEnabled && !MyData.TaxEditSettings.IsFixed)
			{
				bool bInvalid=false;
				decimal attr;
				// Only the success of the lookup matters here; the rate written to attr is not
				// used.
				if (!new MLEdit(Manager.App.MaintenanceSettings.CodePageName).GetSelectionTaxRate(MyData.TaxEditSettings.TaxSelectionType, MyData.TaxEditSettings.TaxSelectionNumber, out attr))
				{
					bInvalid=true;
				}
				// A variable-type selection that has a variable selection number set returns false
				// before the warning, even when the rate lookup failed.
				if (MyData.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable && MyData.TaxEditSettings.TaxVariableSelectionNumber != null)
				{
					return false;
				}
				if(bInvalid)
				{
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NonSelectedTaxNumber"));
					return true;
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// データの設定によりリストを絞る
		/// <summary>
		private void ShowList()
		{
			// Builds a filter criteria string that excludes every disabled Number. For example,
			// with rows 3 and 9 disabled the result is (!([Number] = 3)) and (!([Number] = 9)).
			// With no rows disabled the string is empty, so every row shows.
			StringBuilder sb = new StringBuilder();
			foreach (EditParameterItem oItem in m_oEditParameterItems.Where(oItem => oItem.IsEnabled == false))
			{
				if (sb.Length > 0)
				{
					sb.Append(" and ");
				}
				sb.Append(string.Format("(!([Number] = {0}))", oItem.Number.ToString()));
			}
			grdCtrl.FilterString = sb.ToString();
		}

		/// <summary>
		/// 編集パラメータグリッドが使用する設定文字列の解決
		/// </summary>
		/// <param name="nIndex">編集パラメータ番号</param>
		/// <returns>設定文字列</returns>
		private string GetSetting(int nIndex)
		{
			// Gives the text for the setting column and for popup and dialog editor values. Most
			// rows pick one of two localized texts using a bool. Comma and alignment show the
			// enum's display string, and an unknown index gives an empty string. The combo write
			// path converts these same texts back.
			switch (nIndex)
			{
				case Const.EditParameterIndex.TableConvert:
					return LibUI.GetStringBoolResource(this, MyData.TableConvertSettings.IsEnabled,
																	   "TableConvertEditorTrue.Content",
																	   "TableConvertEditorFalse.Content");

				case Const.EditParameterIndex.RemoveLineFeed:
					return LibUI.GetStringBoolResource(this, MyData.RemoveLineFeed,
																	   "RemoveLineFeedEditorTrue.Content",
																	   "RemoveLineFeedEditorFalse.Content");

				case Const.EditParameterIndex.RemoveCharacter:
					return LibUI.GetStringBoolResource(this, MyData.RemoveCharacterSettings.IsEnabled,
																	   "RemoveCharacterEditorTrue.Content",
																	   "RemoveCharacterEditorFalse.Content");

				case Const.EditParameterIndex.TaxEdit:
					return LibUI.GetStringBoolResource(this, MyData.TaxEditSettings.IsEnabled,
																	   "TaxEditorTrue.Content",
																	   "TaxEditorFalse.Content");

				case Const.EditParameterIndex.CommaEdit:
					return DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCommaEdit), MyData.CommaEdit);

				case Const.EditParameterIndex.PriceSymbolEdit:
					return LibUI.GetStringBoolResource(this, MyData.PriceSymbolSettings.IsEnabled,
																	   "PriceSymbolEditorTrue.Content",
																	   "PriceSymbolEditorFalse.Content");

				case Const.EditParameterIndex.AddCharacter:
					return LibUI.GetStringBoolResource(this, MyData.AddCharacterSettings.IsEnabled,
																	   "AddCharacterEditorTrue.Content",
																	   "AddCharacterEditorFalse.Content");

				case Const.EditParameterIndex.AlignmentEdit:
					return DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumAlignmentEdit), MyData.Alignment);

				case Const.EditParameterIndex.Replace:
					return LibUI.GetStringBoolResource(this, MyData.ReplaceSettings.IsEnabled,
																	   "ReplaceEditorTrue.Content",
																	   "ReplaceEditorFalse.Content");

				case Const.EditParameterIndex.ZeroFilling:
					return LibUI.GetStringBoolResource(this, MyData.ZeroFilling,
																	   "ZeroFillingEditorTrue.Content",
																	   "ZeroFillingEditorFalse.Content");

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// 編集パラメータグリッドが使用する詳細文字列の解決
		/// </summary>
		/// <param name="nIndex">編集パラメータ番号</param>
		/// <returns>詳細文字列</returns>
		private string GetDetail(int nNumber)
		{
			// Only table convert, remove character, tax, price symbol, add character and replace
			// have detail text, and only when their setting is enabled. Other rows, disabled
			// settings and any caught exception give an empty string; an exception is first passed
			// to HandleException without a message.
			try
			{
				string result = string.Empty;

				switch (nNumber)
				{
					case Const.EditParameterIndex.TableConvert:
						//条件変換
						if (MyData.TableConvertSettings.IsEnabled)
						{
							// Starts as the no-key text and is replaced by the key variable's name
							// when the key item is enabled.
							string sKeyItem = GetString(Const.ResourceKeys.Detail.NonConvertKey);
							if (MyData.TableConvertSettings.IsKeyItemEnabled)
							{
								string sName;
								Manager.Variable.GetVariableName(MyData.TableConvertSettings.ConvertKey, out sName);
								sKeyItem = sName;
							}

							// Placeholders, in order: the table reference display string, table
							// name, key item text and table cell.
							result = string.Format(GetString(Const.ResourceKeys.Detail.TableFormat),
												   DisplayStringAttributeTable.GetEnumDisplayString(MyData.TableConvertSettings.TableReference.GetType(), MyData.TableConvertSettings.TableReference),
												   MyData.TableConvertSettings.TableName,
												   sKeyItem,
												   MyData.TableConvertSettings.TableCell);
						}
						break;

					case Const.EditParameterIndex.RemoveCharacter:
						//対象文字除去
						if (MyData.RemoveCharacterSettings.IsEnabled)
						{
							result = string.Format(GetString(Const.ResourceKeys.Detail.RemoveCharacterFormat),
												   MyData.RemoveCharacterSettings.RemoveChar);
						}
						break;

					case Const.EditParameterIndex.TaxEdit:
						//消費税編集
						if (MyData.TaxEditSettings.IsEnabled)
						{
							string selectionTaxRate;
							bool bSelectionTaxRateFlag = false;
							string selectionTaxName;

							// A fixed rate prints with one decimal inside TaxFixedFormat; for
							// example 8 becomes 8.0.
							if (MyData.TaxEditSettings.IsFixed)
							{
								selectionTaxRate = string.Format(GetString(Const.ResourceKeys.Detail.TaxFixedFormat), MyData.TaxEditSettings.TaxRate.ToString("F1"));
							}
							else
							{
								// When no name is found for the selection, number -2 with both a
								// variable reference and a variable selection number set marks a
								// variable-driven rate. Its name then comes from the variable list
								// or the input list, depending on ThisItem.
								if (!m_oMLEdit.GetSelectionTaxName(MyData.TaxEditSettings.TaxSelectionType, MyData.TaxEditSettings.TaxSelectionNumber, out selectionTaxName))
								{
									if (MyData.TaxEditSettings.TaxSelectionNumber == -2)
									{
										if (MyData.TaxEditSettings.TaxVariableReference != null && MyData.TaxEditSettings.TaxVariableSelectionNumber != null)
										{
											bSelectionTaxRateFlag = true;
											if (ThisItem != null && ThisItem.Length == 2)
											{
												if ((EnumEditObjectType)ThisItem[0] == EnumEditObjectType.Variable)
												{
													try
													{
														// First throws when no variable matches, and the
														// catch turns that into an empty name.
														selectionTaxName = Manager.Variable.GetVariables().First(o => o.Number.Number == MyData.TaxEditSettings.TaxVariableSelectionNumber.Number).Name;
													}
													catch (Exception)
													{
														selectionTaxName = string.Empty;
													}
												}
												else
												{
													try
													{
														List<TELRIVIA.MLV5.Common.Input.Data.Input> add = Manager.Input.GetInputItems(EnumGetInputItemsMask.All);
														// A null or non-Input ThisItem[1], or no input with
														// a matching variable number, throws inside the try
														// and yields an empty name.
														TELRIVIA.MLV5.Common.Input.Data.Input oInput = ThisItem[1] as TELRIVIA.MLV5.Common.Input.Data.Input;
														selectionTaxName = add.First(o => o.VariableNumber.Number == oInput.VariableNumber.Number).Name;
													}
													catch (Exception)
													{
														selectionTaxName = string.Empty;
													}
												}
											}
										}
									}
									// Outside the variable-driven case, a failed name lookup
									// always leaves the name empty.
									if (!bSelectionTaxRateFlag)
									{
										selectionTaxName = string.Empty;
									}
								}

								decimal decSelectionTaxRate;
								// The rate is looked up in every selection case. A failed lookup
								// gives empty text, and a successful one gives one decimal; for
								// example 10 becomes 10.0.
								if (!m_oMLEdit.GetSelectionTaxRate(MyData.TaxEditSettings.TaxSelectionType, MyData.TaxEditSettings.TaxSelectionNumber, out decSelectionTaxRate))
								{
									selectionTaxRate = string.Empty;
								}
								else
								{
									selectionTaxRate = decSelectionTaxRate.ToString("F1");
								}
								// Variable-driven selections show only the source name. Other
								// selections show the name and the rate, so a failed lookup
								// produces the normal format with blanks.
								if (bSelectionTaxRateFlag)
								{
									selectionTaxRate = string.Format(GetString(Const.ResourceKeys.Detail.TaxVariableFormat), selectionTaxName);
								}
								else
								{
									selectionTaxRate = string.Format(GetString(Const.ResourceKeys.Detail.TaxNormalFormat), selectionTaxName, selectionTaxRate);
								}
							}

							result = string.Format(GetString(Const.ResourceKeys.Detail.TaxFormat),
												   DisplayStringAttributeInput.GetEnumDisplayString(MyData.TaxEditSettings.Type.GetType(), MyData.TaxEditSettings.Type),
												   DisplayStringAttributeInput.GetEnumDisplayString(MyData.TaxEditSettings.RoundType.GetType(), MyData.TaxEditSettings.RoundType),
												   DisplayStringAttributeInput.GetEnumDisplayString(MyData.TaxEditSettings.RoundPoint.GetType(), MyData.TaxEditSettings.RoundPoint),
												   selectionTaxRate);
						}
						break;

					case Const.EditParameterIndex.PriceSymbolEdit:
						//￥記号編集
						if (MyData.PriceSymbolSettings.IsEnabled)
						{
							// The second placeholder is the Valid or the Invalid text, chosen by
							// the zero-to-empty flag.
							result = string.Format(GetString(Const.ResourceKeys.Detail.PriceSymbolFormat),
												   this.GetPriceSymbolDetailed(MyData.PriceSymbolSettings.PriceSymbol),
												   MyData.PriceSymbolSettings.IsZeroToEmpty ? GetString(Const.ResourceKeys.Detail.Valid) : GetString(Const.ResourceKeys.Detail.Invalid));
						}
						break;

					case Const.EditParameterIndex.AddCharacter:
						//文字追加編集
						if (MyData.AddCharacterSettings.IsEnabled)
						{
							result = string.Format(GetString(Const.ResourceKeys.Detail.AddCharacterFormat),
												   MyData.AddCharacterSettings.AddChar);
						}
						break;

					case Const.EditParameterIndex.Replace:
						//データ置換編集
						if (MyData.ReplaceSettings.IsEnabled)
						{
							// Numbers the items from 1, so two items give item 1's text, then "
							// ,", then item 2's text. An enabled setting with no items gives an
							// empty string.
							StringBuilder sb = new StringBuilder();
							int i = 1;
							foreach (ReplaceItem oItem in MyData.ReplaceSettings.Items)
							{
								if (i > 1)
								{
									sb.Append(" ,");
								}
								sb.Append(string.Format(GetString(Const.ResourceKeys.Detail.ReplaceFormat),
														i.ToString(),
														oItem.BeforeChar,
														oItem.AfterChar,
														DisplayStringAttributeVariable.GetEnumDisplayString(oItem.Direction.GetType(), oItem.Direction)));
								i++;
							}
							result = sb.ToString();
						}
						break;

					default:
						break;
				}

				return result;
			}
			catch (Exception e)
			{
				this.HandleException(e, false);
			}

			return string.Empty;
		}
		
		/// <summary>
		/// 編集パラメータの表示を行う為に、IsEditorTemplateVisible属性を設定
		/// </summary>
		private bool PopupOpen(ref bool bInvalid, object oDataContext, int nEditParameterIndex)
		{
			// Shared by the four popup-opening handlers. Returns false, which those handlers turn
			// into a cancelled open, when there is no data or the active editor is not a
			// CustomPopupBase. A normal open seeds the popup with the caller's clone and the
			// current setting text. After a rejected OK the pending content is left in place.
			if (MyData == null) return false;

			CustomPopupBase oEditor = grdCtrl.View.ActiveEditor as CustomPopupBase;
			if (oEditor == null) return false;
			if (!bInvalid)
			{
				oEditor.PopupContentData = oDataContext;
				oEditor.EditValue = GetSetting(nEditParameterIndex);
			}
			bInvalid = false;
			return true;

		}

		/// <summary>
		/// 編集パラメータの表示を行う為に、IsEditorTemplateVisible属性を解除
		/// </summary>
		private bool PopupCloseOK(ref bool bInvalid, int nEditParameterIndex)
		{

			// Commits the popup content only when it has no error and is of the settings type
			// expected for the row. An index with no case commits nothing but still refreshes the
			// row and closes the popup.
			CustomPopupBase oEditor = grdCtrl.View.ActiveEditor as CustomPopupBase;
			if (oEditor == null) return false;


			// On a content error this shows a warning, flags the row and reopens the popup for
			// correction, and MyData is not written.
			if (!string.IsNullOrEmpty(oEditor.PopupContentError))
			{
				MessageBoxBase.ShowWarnningLevelMessage(oEditor.PopupContentError);
				bInvalid = true;
				oEditor.ShowPopup();
				return false;
			}

			switch (nEditParameterIndex)
			{
				case Const.EditParameterIndex.RemoveCharacter:
					if (oEditor.PopupContentData is RemoveCharacterSettings)
					{
						// Backup before and Commit after the assignment make each change a single
						// undo step. Every write in this control follows the same pattern.
						DialogUndoRedoManager.Backup(this);
						MyData.RemoveCharacterSettings = oEditor.PopupContentData as RemoveCharacterSettings;
						DialogUndoRedoManager.Commit(this);
					}
					break;
				case Const.EditParameterIndex.TaxEdit:
					if (oEditor.PopupContentData is TaxEditSettings)
					{
						DialogUndoRedoManager.Backup(this);
						MyData.TaxEditSettings = oEditor.PopupContentData as TaxEditSettings;
						DialogUndoRedoManager.Commit(this);
					}
					break;
				case Const.EditParameterIndex.PriceSymbolEdit:
					if (oEditor.PopupContentData is PriceSymbolSettings)
					{
						DialogUndoRedoManager.Backup(this);
						MyData.PriceSymbolSettings = oEditor.PopupContentData as PriceSymbolSettings;
						DialogUndoRedoManager.Commit(this);
					}
					break;
				case Const.EditParameterIndex.AddCharacter:
					if (oEditor.PopupContentData is AddCharacterSettings)
					{
						DialogUndoRedoManager.Backup(this);
						MyData.AddCharacterSettings = oEditor.PopupContentData as AddCharacterSettings;
						DialogUndoRedoManager.Commit(this);
					}
					break;
			}
			// Refreshing the row and reopening the editor make the setting and detail cells read
			// MyData again. The popup text is then set to match before the popup closes.
			grdCtrl.RefreshRow(nEditParameterIndex);
			grdCtrl.View.ShowEditor();
			oEditor.EditValue=GetSetting(nEditParameterIndex);
			bInvalid = false;
			oEditor.ClosePopup();
			return true;
		}

		/// <summary>
		/// ￥記号の詳細表示に用いる文字列を取得する
		/// </summary>
		/// <param name="priceSymbol">￥記号設定値</param>
		/// <returns>￥記号の詳細表示</returns>
		private string GetPriceSymbolDetailed(string priceSymbol)
		{
			// Null, empty and whitespace-only symbols give an empty string. The yen sign gets a
			// label that includes its code point, and a backslash or any other symbol is returned
			// unchanged.
			if (string.IsNullOrWhiteSpace(priceSymbol)) return string.Empty;

			switch (priceSymbol)
			{
				case "\\":
					return "\\";

				case "¥":
					return "￥(U+00A5)";

				default:
					return priceSymbol;
			}
		}

		#region Event

		/// <summary>
		/// CollectionViewのFilter設定をコードビハインドで行う為の対応
		/// <summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The first Loaded event with data builds the combo item lists, binds the rows and
			// applies the filter. Any later Loaded event only refreshes the grid data.
			try
			{
				if (!m_bInitialLoad)
				{
					if (MyData == null)
					{
						return;
					}

					// 「折り返し行除去」の選択可能データを作成する
					RemoveLineFeedEditorItems = LibUI.CreatreComboBoxEditItemsForBool(
						this, false,
						"RemoveLineFeedEditorTrue.Content",
						"RemoveLineFeedEditorFalse.Content");

					// 「カンマ編集」の選択可能データを作成する
					CommaEditorItems =
						DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumCommaEdit));

					// 「整列編集」の選択可能データを作成する
					AlignmentEditorItems =
						DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumAlignmentEdit));

					// 「0埋め」の選択可能データを作成する
					ZeroFillingEditorItems = LibUI.CreatreComboBoxEditItemsForBool(
						this, false,
						"ZeroFillingEditorTrue.Content",
						"ZeroFillingEditorFalse.Content");

					// IsXxx properties set before this point have already updated the flags, and
					// ShowList applies their filter again once the rows are bound.
					grdCtrl.ItemsSource = m_oEditParameterItems;
					ShowList();
				}
				else
				{
					grdCtrl.RefreshData();
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex, false);
			}
			finally
			{
				m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// DataContextの変更を判定
		/// </summary>
		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			//DataContextの変更を判定
			grdCtrl.RefreshData();
			// Hiding and then showing the active editor makes an open cell editor take its value
			// from the new EditParameter after the data refresh.
			grdView.HideEditor();
			grdView.ShowEditor();
			
		}

		/// <summary>
		/// 編集パラメータ変更時
		/// </summary>
		private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// ロードが終わっていない時はイベントを処理しない
			if (!IsLoaded)
			{
				// Value changes raised before the control is loaded are ignored.
				return;
			}

			// 編集パラメータ
			if (e.Column != colSetting)
			{
				return;
			}

			// 印字0埋め
			if ((grdCtrl.GetRow(e.RowHandle) as EditParameterItem).Number == Const.EditParameterIndex.ZeroFilling)
			{
				// When the selected zero-filling value differs from the stored one, the editor is
				// posted at once. The value then goes through the unbound SetData path
				// immediately, including the forced right alignment, instead of waiting for the
				// cell to lose focus.
				string selectedItem = e.Value.ToString();
				bool value;
				if (LibUI.GetValueFromComboBoxEditItemBool(selectedItem
														 , GetString("ZeroFillingEditorTrue.Content")
														 , GetString("ZeroFillingEditorFalse.Content")
														 , out value))
				{
					// 編集パラメータが変更された時
					if (MyData.ZeroFilling != value)
					{
						grdView.PostEditor();
					}
				}
			}
		}

		/// <summary>
		/// グリッドの連番を作成
		/// <summary>
		private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// Serves three unbound columns. The order column shows the 1-based visible position,
			// so numbering stays consecutive when rows are hidden; for example, with row 1 hidden
			// the row at list index 2 shows 2. The setting column reads through GetSetting and
			// writes the combo rows, and the detail column reads through GetDetail.
			if (e.Column.Name == colOrder.Name && e.IsGetData)
			{
				e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
			}
			else if (e.Column.Name == colSetting.Name && e.IsGetData)
			{
				EditParameterItem editParameterItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;
				
				e.Value = this.GetSetting(editParameterItem.Number);
			}
			else if (e.Column.Name == colSetting.Name && e.IsSetData)
			{
				// Only the four combo-backed rows are written here. Popup and dialog rows are
				// written by their own handlers.
				EditParameterItem editParameterItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;
				
				switch (editParameterItem.Number)
				{
					case Const.EditParameterIndex.RemoveLineFeed:
						// 折り返し行除去
						bool removeLineFeed;
						// Text that matches neither resource leaves the stored value and the undo
						// history unchanged.
						if (LibUI.GetValueFromComboBoxEditItemBool(e.Value.ToString()
																 , GetString("RemoveLineFeedEditorTrue.Content")
																 , GetString("RemoveLineFeedEditorFalse.Content")
																 , out removeLineFeed))
						{
							DialogUndoRedoManager.Backup(this);
							MyData.RemoveLineFeed = removeLineFeed;
							DialogUndoRedoManager.Commit(this);
						}
						break;

					case Const.EditParameterIndex.CommaEdit:
						// カンマ編集
						DialogUndoRedoManager.Backup(this);
						// Converts the chosen display string back to its enum value.
						MyData.CommaEdit = (EnumCommaEdit)DisplayStringAttributeVariable.
							GetEnumValue(typeof(EnumCommaEdit), e.Value.ToString());
						DialogUndoRedoManager.Commit(this);
						break;

					case Const.EditParameterIndex.AlignmentEdit:
						// 整列編集
						DialogUndoRedoManager.Backup(this);
						MyData.Alignment = (EnumAlignmentEdit)DisplayStringAttributeVariable.
							GetEnumValue(typeof(EnumAlignmentEdit), e.Value.ToString());
						DialogUndoRedoManager.Commit(this);
						break;

					case Const.EditParameterIndex.ZeroFilling:
						// 印字0埋め
						bool zeroFilling;
						if (LibUI.GetValueFromComboBoxEditItemBool(e.Value.ToString()
																 , GetString("ZeroFillingEditorTrue.Content")
																 , GetString("ZeroFillingEditorFalse.Content")
																 , out zeroFilling))
						{
							DialogUndoRedoManager.Backup(this);
							// Turning zero filling on also sets alignment to Right within the same
							// undo step. Turning it off leaves alignment as it is.
							MyData.ZeroFilling = zeroFilling;
							// 印字0埋めをオンにした時は、整列編集を右詰めにする。
							if (MyData.ZeroFilling)
							{
								MyData.Alignment = EnumAlignmentEdit.Right;
							}
							DialogUndoRedoManager.Commit(this);

							// 整列編集のセルを更新する
							grdView.CloseEditor();
							grdCtrl.RefreshRow(grdCtrl.GetRowHandleByListIndex(Const.EditParameterIndex.AlignmentEdit));
							grdView.ShowEditor();
						}
						break;
				}
			}
			else if (e.Column.Name == colDetail.Name && e.IsGetData)
			{
				EditParameterItem editParameterItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditParameterItem;

				e.Value = this.GetDetail(editParameterItem.Number);
			}
		}

		/// <summary>
		/// 編集パラメータの表示を行う為に、エディタ開始時にボタン編集のテンプレートを設定
		/// </summary>
		private void grdView_ShownEditor(object sender, EditorEventArgs e)
		{
			// Assigns the matching item list to the combo editor of each of the four combo rows.
			// The other rows return without changes.
			if (e.Column == null || e.Editor == null)
			{
				return;
			}

			if (e.Column.Name == colSetting.Name)
			{
				if (e.Row is EditParameterItem == false) {
					return;
				}
				EditParameterItem oItem = e.Row as EditParameterItem;

				// 条件変換
				if (oItem.Number == Const.EditParameterIndex.TableConvert) {
					return;
				}

				// 折り返し行除去
				if (oItem.Number == Const.EditParameterIndex.RemoveLineFeed &&
					e.Editor is ComboBoxEdit) {
					(e.Editor as ComboBoxEdit).ItemsSource = RemoveLineFeedEditorItems;
					return;
				}

				// 対象文字除去
				if (oItem.Number == Const.EditParameterIndex.RemoveCharacter) {
					return;
				}

				// 消費税編集
				if (oItem.Number == Const.EditParameterIndex.TaxEdit) {
					return;
				}

				// カンマ編集
				if (oItem.Number == Const.EditParameterIndex.CommaEdit &&
					e.Editor is ComboBoxEdit) {
					(e.Editor as ComboBoxEdit).ItemsSource = CommaEditorItems;
					return;
				}

				// ￥記号編集
				if (oItem.Number == Const.EditParameterIndex.PriceSymbolEdit) {
					return;
				}

				// 文字追加編集
				if (oItem.Number == Const.EditParameterIndex.AddCharacter) {
					return;
				}

				// 整列編集
				if (oItem.Number == Const.EditParameterIndex.AlignmentEdit &&
					e.Editor is ComboBoxEdit) {
					(e.Editor as ComboBoxEdit).ItemsSource = AlignmentEditorItems;
					return;
				}

				// データ置換編集
				if (oItem.Number == Const.EditParameterIndex.Replace) {
					return;
				}

				// 印字0埋め
				if (oItem.Number == Const.EditParameterIndex.ZeroFilling &&
					e.Editor is ComboBoxEdit) {
					(e.Editor as ComboBoxEdit).ItemsSource = ZeroFillingEditorItems;
					return;
				}
			}
		}

		/// <summary>
		/// 「条件変換」の設定画面を表示
		/// </summary>
		private void betTable_Click(object sender, RoutedEventArgs e)
		{
			// Edits a clone of the table-convert settings in a modal dialog, so cancelling leaves
			// MyData untouched. On OK both the table-convert and the special-edit settings are
			// replaced as one undo step.
			try
			{
				if (MyData == null || !CanEdit)
				{
					return;
				}

				SetTableConvert window = new SetTableConvert()
				{
					Owner = Window.GetWindow(this),
					SetVariableType = Manager.Variable.GetSetVariableType(this),
					EditVariableNumber = Manager.Variable.GetVariableNumber(this),
					IsSpecial = IsSpecial,
					SpecialEditSettings = MyData.SpecialEditSettings,
					DataContext = MyData.TableConvertSettings.Clone(),
				};

				string errorMessage;
				EnumResult result = window.ShowDialog(out errorMessage);
				if (result == EnumResult.OK)
				{
					DialogUndoRedoManager.Backup(this);
					MyData.TableConvertSettings = (window.DataContext as TableConvertSettings);
					MyData.SpecialEditSettings = window.SpecialEditSettings;
					DialogUndoRedoManager.Commit(this);

					// Refreshes the row, then writes the new setting text into the reopened active
					// editor.
					grdCtrl.RefreshRow(Const.EditParameterIndex.TableConvert);
					grdCtrl.View.ShowEditor();
					grdCtrl.View.ActiveEditor.EditValue = GetSetting(Const.EditParameterIndex.TableConvert);
				}
			}
			catch(Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		/// <summary>
		/// 「対象文字除去」の設定画面を表示
		/// </summary>
		private void RemoveCharacterEditor_PopupOpening(object sender, OpenPopupEventArgs e)
		{
			// Passes a clone, so popup edits reach MyData only through PopupCloseOK. A false
			// result cancels the opening and marks it handled.
			if (!PopupOpen(ref m_bIsRemoveCharacterInvalid, MyData.RemoveCharacterSettings.Clone(), Const.EditParameterIndex.RemoveCharacter))
			{
				e.Cancel = true;
				e.Handled = true;
			}
		}

		/// <summary>
		/// 「対象文字除去」の設定画面で設定後にＯＫボタンを押した場合に実行
		/// </summary>
		private void RemoveCharacterEditor_OnOK(object sender, EventArgs e)
		{
			// The result is not used here; on a content error PopupCloseOK has already reopened
			// the popup.
			PopupCloseOK(ref m_bIsRemoveCharacterInvalid, Const.EditParameterIndex.RemoveCharacter);
		}

		/// <summary>
		/// 「消費税編集」の設定画面を表示
		/// </summary>
		private void TaxEditor_PopupOpening(object sender, OpenPopupEventArgs e)
		{
			if (!PopupOpen(ref m_bIsTaxEditInvalid, MyData.TaxEditSettings.Clone(), Const.EditParameterIndex.TaxEdit))
			{
				e.Cancel = true;
				e.Handled = true;
			}
		}

		/// <summary>
		/// 「消費税編集」の設定画面で設定後にＯＫボタンを押した場合に実行
		/// </summary>
		private void TaxEditor_OnOK(object sender, EventArgs e)
		{
			PopupCloseOK(ref m_bIsTaxEditInvalid, Const.EditParameterIndex.TaxEdit);
		}

		/// <summary>
		/// 「￥記号編集」の設定画面を表示
		/// </summary>
		private void PriceSymbolEditor_PopupOpening(object sender, OpenPopupEventArgs e)
		{
			if (!PopupOpen(ref m_bIsPriceSymbolEditInvalid, MyData.PriceSymbolSettings.Clone(), Const.EditParameterIndex.PriceSymbolEdit))
			{
				e.Cancel = true;
				e.Handled = true;
			}
		}

		/// <summary>
		/// 「￥記号編集」の設定画面で設定後にＯＫボタンを押した場合に実行
		/// </summary>
		private void PriceSymbolEditor_OnOK(object sender, EventArgs e)
		{
			PopupCloseOK(ref m_bIsPriceSymbolEditInvalid, Const.EditParameterIndex.PriceSymbolEdit);
		}

		/// <summary>
		/// 「文字追加編集」の設定画面を表示
		/// </summary>
		private void AddCharacterEditor_PopupOpening(object sender, OpenPopupEventArgs e)
		{
			if (!PopupOpen(ref m_bIsAddCharacterEditInvalid, MyData.AddCharacterSettings.Clone(), Const.EditParameterIndex.AddCharacter))
			{
				e.Cancel = true;
				e.Handled = true;
			}
		}

		/// <summary>
		/// 「文字追加編集」の設定画面で設定後にＯＫボタンを押した場合に実行
		/// </summary>
		private void AddCharacterEditor_OnOK(object sender, EventArgs e)
		{
			PopupCloseOK(ref m_bIsAddCharacterEditInvalid, Const.EditParameterIndex.AddCharacter);
		}

		/// <summary>
		/// 「データ置換編集」の設定画面を表示
		/// </summary>
		private void betReplace_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (MyData == null || !CanEdit)
				{
					return;
				}

				// Works like the table dialog, but only ReplaceSettings is replaced on OK.
				SetReplace window = new SetReplace()
				{
					Owner = Window.GetWindow(this),
					DataContext = MyData.ReplaceSettings.Clone(),
				};

				string errorMessage;
				EnumResult result = window.ShowDialog(out errorMessage);
				if (result == EnumResult.OK)
				{
					DialogUndoRedoManager.Backup(this);
					MyData.ReplaceSettings = window.DataContext as ReplaceSettings;
					DialogUndoRedoManager.Commit(this);

					grdCtrl.RefreshRow(Const.EditParameterIndex.Replace);
					grdCtrl.View.ShowEditor();
					grdCtrl.View.ActiveEditor.EditValue = GetSetting(Const.EditParameterIndex.Replace);
				}
			}
			catch(Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		#region DataEditprocess
		/// <summary>
		/// 編集パラメータをプレビューに表示
		/// </summary>
		private void btnPreview_Click(object sender, RoutedEventArgs e)
		{
			// Runs the target text through table convert, special edit, length fitting, line-feed
			// removal, character removal, tax, comma, price symbol, character adding, alignment,
			// replace and zero filling, in that order. Each step runs only when its row is shown
			// and, where the setting has an enabled flag, that flag is set. The first failing step
			// shows the error marker and stops.
			try
			{
				if (MyData == null)
				{
					return;
				}

				string buffer;
				// A null or non-string edit value is treated as empty input.
				if (txtTarget.EditValue is string)
				{
					buffer = txtTarget.EditValue.ToString();
				}
				else
				{
					buffer = string.Empty;
				}

				// 右側のスペースは設定値と関係なく必ず除去する
				buffer = buffer.TrimEnd(' ');
				// Cleared first so that an exception leaves no stale result showing.
				txtResultText.Text = string.Empty;

				// 条件変換
				if(m_oEditParameterItems[Const.EditParameterIndex.TableConvert].IsEnabled && MyData.TableConvertSettings.IsEnabled)
				{
					string tableContent;
					string sFilePath = string.Empty;

					ArrayOfTable tables;
					// Local reads the tables of the open document. Any other value loads the global
					// table file, resolved first to a relative and then to an absolute path from
					// the current file.
					if (MyData.TableConvertSettings.TableReference == EnumTableReference.Local)
					{
						// ローカル参照
						tables = Manager.Table.GetTables();
						sFilePath = Manager.File.FilePath;
					}
					else
					{
						// グローバル参照
						string strCurrentDirectory = Manager.File.GetRelativeFilePath(MyData.TableConvertSettings.GlobalTableFile);
						sFilePath = Manager.File.GetAbsoluteFilePath(strCurrentDirectory);

						string sErrorLine;
						MLFile oMLFile = Library.LoadMLFile(sFilePath, out sErrorLine);
						if (oMLFile == null || oMLFile.FileType != EnumFileType.GlobalTable)
						{
							txtResultText.Text = Const.StringPreviewError;
							return;
						}
						tables = oMLFile.Tables;
					}
					// Only EnumSearchResult.Match continues the pipeline. Every other search
					// result ends the preview with the error marker.
					if (m_oMLEdit.GetTableValue(buffer,
						sFilePath, MyData.TableConvertSettings.TableName,
						tables,
						MyData.TableConvertSettings.TableCell, out tableContent) == EnumSearchResult.Match)
					{
						buffer = tableContent;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// スペシャル編集
				if(m_oEditParameterItems[Const.EditParameterIndex.TableConvert].IsEnabled && MyData.SpecialEditSettings.IsEnabled)
				{
					string argument = MyData.SpecialEditSettings.Argument;
					// An argument whose first character is K is replaced by an empty string before
					// the call.
					if (!string.IsNullOrEmpty(argument) && argument.Substring(0, 1) == "K")
					{
						argument = string.Empty;
					}
					string outData;
					string outError;

					if (SpecialEdit.Run(buffer,
										MyData.SpecialEditSettings.LibraryName,
										MyData.SpecialEditSettings.ClassName,
										argument,
										out outData,
										out outError) == EnumSpecialEditResult.OK)
					{
						buffer = outData;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// 変数の長さに合わせ整形
				buffer = m_oMLEdit.GetLengthString(buffer, Manager.Variable.GetEditVariableLength(this));

				// 折り返し行除去
				if (m_oEditParameterItems[Const.EditParameterIndex.RemoveLineFeed].IsEnabled && MyData.RemoveLineFeed)
				{
					// Runs after the text has been fitted to the edited variable's length.
					buffer = m_oMLEdit.PackNewLine(buffer, false);
				}

				// 対象文字除去
				if (m_oEditParameterItems[Const.EditParameterIndex.RemoveCharacter].IsEnabled && MyData.RemoveCharacterSettings.IsEnabled)
				{
					string outChar;
					if (m_oMLEdit.PackString(buffer, MyData.RemoveCharacterSettings.RemoveChar, false, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// 消費税編集
				if (m_oEditParameterItems[Const.EditParameterIndex.TaxEdit].IsEnabled && MyData.TaxEditSettings.IsEnabled)
				{
					string outChar;
					if (m_oMLEdit.GetTaxString(buffer, MyData.TaxEditSettings, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// カンマ編集
				bool isNagativeMark = false;
				// isNagativeMark is set only by the comma step and passed to the price symbol
				// step. It stays false when the comma row is hidden or the comma setting is
				// neither Half nor Full.
				if (m_oEditParameterItems[Const.EditParameterIndex.CommaEdit].IsEnabled)
				{
					switch (MyData.CommaEdit)
					{
						// Half passes true and Full passes false to SupplyStringComma. Any other
						// value leaves the text unchanged.
						case EnumCommaEdit.Half:
							string outChar;
							if (m_oMLEdit.SupplyStringComma(buffer, true, out outChar, out isNagativeMark))
							{
								buffer = outChar;
							}
							else
							{
								txtResultText.Text = Const.StringPreviewError;
								return;
							}
							break;

						case EnumCommaEdit.Full:
							if (m_oMLEdit.SupplyStringComma(buffer, false, out outChar, out isNagativeMark))
							{
								buffer = outChar;
							}
							else
							{
								txtResultText.Text = Const.StringPreviewError;
								return;
							}
							break;

						default:
							// なし
							break;
					}
				}

				// ￥記号編集
				if (m_oEditParameterItems[Const.EditParameterIndex.PriceSymbolEdit].IsEnabled && MyData.PriceSymbolSettings.IsEnabled)
				{
					string outChar;
					// Receives the negative flag from the comma step together with the symbol and
					// the zero-to-empty setting.
					if (m_oMLEdit.SupplyStringPriceSymbol(
						isNagativeMark, buffer, MyData.PriceSymbolSettings.PriceSymbol, MyData.PriceSymbolSettings.IsZeroToEmpty, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// 文字追加編集
				if (m_oEditParameterItems[Const.EditParameterIndex.AddCharacter].IsEnabled && MyData.AddCharacterSettings.IsEnabled)
				{
					string outChar;
					if (m_oMLEdit.SupplyString(buffer, MyData.AddCharacterSettings.AddChar, MyData.AddCharacterSettings.Position, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// 整列編集
				if(m_oEditParameterItems[Const.EditParameterIndex.AlignmentEdit].IsEnabled)
				{
					string outChar;
					// Runs whenever its row is shown, using the stored alignment, which turning
					// zero filling on forces to Right.
					if(m_oMLEdit.JustifyString(buffer, MyData.Alignment, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// データ置換編集
				if (m_oEditParameterItems[Const.EditParameterIndex.Replace].IsEnabled && MyData.ReplaceSettings.IsEnabled)
				{
					string outChar;
					if (m_oMLEdit.ReplaceString(buffer, MyData.ReplaceSettings, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// 印字0埋め
				if (m_oEditParameterItems[Const.EditParameterIndex.ZeroFilling].IsEnabled && MyData.ZeroFilling)
				{
					string outChar;
					// As the last step, SpaceToZero sees the text after justification and
					// replacement.
					if (m_oMLEdit.SpaceToZero(buffer, out outChar))
					{
						buffer = outChar;
					}
					else
					{
						txtResultText.Text = Const.StringPreviewError;
						return;
					}
				}

				// Reached only when every enabled step succeeded.
				txtResultText.Text = buffer;
			}
			catch (Exception ex)
			{
				this.HandleException(ex, true);
			}
		}
		#endregion

		#region DataProcess

		/// <summary>
		/// Wraps a change raised by another element in the same Backup/Commit pair used throughout
		/// this control. Updated must follow Updating to close the undo step.
		/// </summary>
		private void Updating(object sender, EventArgs e)
		{
			DialogUndoRedoManager.Backup(this);
		}

		private void Updated(object sender, EventArgs e)
		{
			DialogUndoRedoManager.Commit(this);
		}

		#endregion
		#endregion

		#region Classes

		/// <summary>
		/// 編集パラメータを表すクラス
		/// </summary>
		public class EditParameterItem
		{
			/// <summary>
			/// 編集パラメータの番号（Const.EditParameterIndex と同じ値）
			/// </summary>
			public enum EnumEditParameterNumber
			{
				/// <summary>
				/// Same numbers as the Const.EditParameterIndex values, under different names. This
				/// control compares Number against the Const values.
				/// </summary>
				CsvTsvConvert = 0,
				RemoveLineFeed = 1,
				RemoveCharacter = 2,
				Tax = 3,
				Comma = 4,
				PriceSymbol = 5,
				AddChar = 6,
				AlignmentJoin = 7,
				Replace = 8,
				ZeroFilling = 9,
			}

			/// <summary>
			/// Serves as the row identity in the filter string, in the GetSetting and GetDetail
			/// dispatch, and in positional lookups.
			/// </summary>
			public int Number { get; set; }
			public string Name { get; set; }
			/// <summary>
			/// Starts true. When false, ShowList filters the row out and the preview skips its
			/// step.
			/// </summary>
			public bool IsEnabled { get; set; }

			public EditParameterItem(int nNumber, string sName)
			{
				this.Number = nNumber;
				this.Name = sName;
				this.IsEnabled = true;
			}
		}

		#endregion

	}
}
