/*
 * A WPF user control that edits an ordered list of AI rows (EditAIItem objects in MyData.Items)
 * for a symbol in a grid, plus a combo box that picks the configuration the rows come from. The
 * list usually ends with a null placeholder row that the user types into to create a new row, and
 * the count is capped by Manager.Design.MaxAiItems. Grid columns are unbound:
 * grdCtrl_CustomUnboundColumnData reads and writes each cell directly on the row objects, using
 * lookup lists built once on the first Loaded. Each edit, command or configuration change is
 * bracketed by DialogUndoRedoManager.Backup and Commit, and most structural edits switch the
 * configuration to Custom. ShowMessageBox validates the whole list before it is accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using DevExpress.Xpf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class SetSymbolAI : LingualUserControl
	{
		/// <summary>
		/// Routed commands for the grid's toolbar and context menu, each handled by a matching
		/// Executed and CanExecute pair below.
		/// </summary>
		public static RoutedCommand NewCommand = new RoutedCommand();
		public static RoutedCommand AddCommand = new RoutedCommand();
		public static RoutedCommand DeleteCommand = new RoutedCommand();
		public static RoutedCommand MoveUpCommand = new RoutedCommand();
		public static RoutedCommand MoveDownCommand = new RoutedCommand();

		/// <summary>
		/// Set after the first Loaded so the lookup lists are built only once;
		/// grdView_CellValueChanged ignores changes until it is true.
		/// </summary>
		public bool m_bInitialLoad;

		/// <summary>
		/// Row whose cell editor was opened (or first changed). grdView_CellValueChanged uses it to
		/// choose between its two commit paths.
		/// </summary>
		private object m_oEditObject;

		/// <summary>
		/// Parallel to AISettingInfos: index 0 is a blank entry, so a combo's SelectedIndex maps
		/// straight to an entry here.
		/// </summary>
		private ArrayOfAISettingInfo m_oAISettingInfos;

		/// <summary>
		/// Detail list built from the chosen template, which the SetAIDetail dialog may edit; set
		/// to null whenever the configuration is reset.
		/// </summary>
		private ArrayOfAIDetail m_oAIDetailInfos;

		/// <summary>
		/// Parallel to VariableItems, so the data combo's SelectedIndex picks the matching
		/// VariableItem.
		/// </summary>
		private List<VariableItem> m_oVariableItems;

		/// <summary>
		/// Configuration name saved in Updating so Updated can restore it when the user cancels the
		/// change.
		/// </summary>
		private string m_sConfigurationNameBack;

		public bool IsSymbolConfiguration
		{
			get { return (bool)GetValue(IsSymbolConfigurationProperty); }
			set { SetValue(IsSymbolConfigurationProperty, value); }
		}

		public static readonly DependencyProperty IsSymbolConfigurationProperty = DependencyProperty.Register(
		"IsSymbolConfiguration", typeof(bool), typeof(SetSymbolAI), new PropertyMetadata(true));

		public List<ComboBoxEditItem> ConfigurationInfos
		{
			get { return (List<ComboBoxEditItem>)GetValue(ConfigurationInfosProperty); }
			private set { SetValue(ConfigurationInfosProperty, value); }
		}

		public static readonly DependencyProperty ConfigurationInfosProperty = DependencyProperty.Register(
			"ConfigurationInfos", typeof(List<ComboBoxEditItem>), typeof(SetSymbolAI), new PropertyMetadata(null));

		public List<string> AISettingInfos
		{
			get { return (List<string>)GetValue(AISettingInfosProperty); }
			private set { SetValue(AISettingInfosProperty, value); }
		}

		public static readonly DependencyProperty AISettingInfosProperty = DependencyProperty.Register(
			"AISettingInfos", typeof(List<string>), typeof(SetSymbolAI), new PropertyMetadata(null));

		public List<string> ValueTypeItems
		{
			get { return (List<string>)GetValue(ValueTypeItemsProperty); }
			private set { SetValue(ValueTypeItemsProperty, value); }
		}

		public static readonly DependencyProperty ValueTypeItemsProperty = DependencyProperty.Register(
			"ValueTypeItems", typeof(List<string>), typeof(SetSymbolAI), new PropertyMetadata(null));

		public List<string> VariableItems
		{
			get { return (List<string>)GetValue(VariableStringItemsProperty); }
			private set { SetValue(VariableStringItemsProperty, value); }
		}

		public static readonly DependencyProperty VariableStringItemsProperty = DependencyProperty.Register(
			"VariableItems", typeof(List<string>), typeof(SetSymbolAI), new PropertyMetadata(null));

		/// <summary>
		/// The bound AIParameter, or null when the DataContext is anything else.
		/// </summary>
		private AIParameter MyData
		{
			get { return DataContext as AIParameter; }
		}

		public SetSymbolAI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true when the data is invalid, after a warning is shown and focus is moved to
		/// the offending row; returns false when it is valid. Rows are grouped: each row with an AI
		/// setting starts a group, and the group's total data length is checked against that AI's
		/// DoVaridateLength when the next AI row starts or the loop ends. For example, AI row A
		/// with fixed data "0123" (4 bytes) followed by a variable row of length 6 gives A a
		/// checked length of 10.
		/// </summary>
		public bool ShowMessageBox()
		{
			if (string.IsNullOrEmpty((string)cmbConfiguration.SelectedValue))
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotSelectedConfiguration"));
				cmbConfiguration.Focus();
				return true;
			}

			int iIndex = 0;
			int iBarcodeLength = 0;
			EditAIItem oAIEditItemBarcode = null;
			// Null rows, such as the placeholder, are skipped and not counted in iIndex.
			foreach (EditAIItem oAIEditItem in MyData.Items)
			{
				if (oAIEditItem == null)
				{
					continue;
				}

				iIndex++;

				if (oAIEditItem.AISetting != null)
				{
					// A second or later row with an AI can only close a group if an earlier row
					// opened one. So the first non-null row must carry an AI, or a W_AIEmpty
					// warning is shown.
					if (iIndex == 1)
					{
						oAIEditItemBarcode = oAIEditItem;
					}
					else
					{
						if (oAIEditItemBarcode == null || oAIEditItemBarcode.AISetting == null)
						{
							MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_AIEmpty"));
							grdView.SetGridFocus(oAIEditItemBarcode);
							grdCtrl.Focus();
							return true;
						}

						if (!oAIEditItemBarcode.AISetting.AISettingInfo.DoVaridateLength(iBarcodeLength))
						{
							MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_AIFormat", new object[] {
								oAIEditItemBarcode.AISetting.AISettingInfo.AINumber
							}));
							grdView.SetGridFocus(oAIEditItemBarcode);
							grdCtrl.Focus();
							return true;
						}
					}

					// Starts a new group. The AI row's own data is added by the switch just below,
					// so it counts toward its group.
					iBarcodeLength = 0;
					oAIEditItemBarcode = oAIEditItem;
				}

				switch (oAIEditItem.ValueType)
				{
				case EnumAIValueType.Fixed:
					if (oAIEditItem.Fix == null || string.IsNullOrEmpty(oAIEditItem.Fix.FixSettings.FixedData))
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_FixStringEmpty"));
						grdView.SetGridFocus(oAIEditItem);
						grdCtrl.Focus();
						return true;
					}

					// Fixed text must also fit the type of the current group's AI under the file's
					// code page.
					if (oAIEditItemBarcode != null && !oAIEditItemBarcode.AISetting.AISettingInfo.CheckType(oAIEditItem.Fix.FixSettings.FixedData, Manager.File.CodePageName))
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_AIFormat", new object[] {
							oAIEditItemBarcode.AISetting.AISettingInfo.AINumber
						}));
						grdView.SetGridFocus(oAIEditItemBarcode);
						grdCtrl.Focus();
						return true;
					}

					// Fixed data adds its LenB under the file's code page, which is the same
					// measure the grid shows in colLength.
					MLEncoding enc = new MLEncoding(Manager.File.CodePageName);
					iBarcodeLength += enc.LenB(oAIEditItem.Fix.FixSettings.FixedData);
					break;

				case EnumAIValueType.Variable:
					if (oAIEditItem.Variable == null)
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_VariableEmpty"));
						grdView.SetGridFocus(oAIEditItem);
						grdCtrl.Focus();
						return true;
					}

					iBarcodeLength += oAIEditItem.Variable.Length;
					break;
				}
			}

			// No rows except null ones means nothing to encode.
			if (iIndex <= 0)
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ItemsEmpty"));
				grdCtrl.Focus();
				return true;
			}

			// Closes the last group, which the loop itself never checks.
			if (oAIEditItemBarcode == null || oAIEditItemBarcode.AISetting == null)
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_AIEmpty"));
				grdView.SetGridFocus(oAIEditItemBarcode);
				grdCtrl.Focus();
				return true;
			}

			if (!oAIEditItemBarcode.AISetting.AISettingInfo.DoVaridateLength(iBarcodeLength))
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_AIFormat", new object[] {
					oAIEditItemBarcode.AISetting.AISettingInfo.AINumber
				}));
				grdView.SetGridFocus(oAIEditItemBarcode);
				grdCtrl.Focus();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the configuration combo: a hidden blank entry for "none", the Custom entry, then
		/// templates from CommonSettings and then EanUccSetting. Each Tag carries the configuration
		/// name that Updated compares against.
		/// </summary>
		private void CreateConfigurationInfos()
		{
			List<ComboBoxEditItem> oConfigurationInfos = new List<ComboBoxEditItem>();

			oConfigurationInfos.Add(new ComboBoxEditItem() { Tag = string.Empty, Content = string.Empty, Visibility = System.Windows.Visibility.Collapsed });
			oConfigurationInfos.Add(new ComboBoxEditItem() { Tag = Const.CustomName, Content = GetString("Configuration.Custom") });

			foreach (AITemplateInfo oAITemplateInfo in MLDesign.Manager.App.CommonSettings.AITemplateInfos)
			{
				oConfigurationInfos.Add(new ComboBoxEditItem()
				{
					Tag = oAITemplateInfo.ConfigurationName,
					Content = oAITemplateInfo.DisplayName
				});
			}

			foreach (AITemplateInfo oAITemplateInfo in MLDesign.Manager.App.EanUccSetting.AITemplateInfos)
			{
				oConfigurationInfos.Add(new ComboBoxEditItem()
				{
					Tag = oAITemplateInfo.ConfigurationName,
					Content = oAITemplateInfo.DisplayName
				});
			}

			this.ConfigurationInfos = oConfigurationInfos;
		}

		/// <summary>
		/// Rebuilds the AI lookup with a blank first entry, so choosing index 0 clears a row's AI.
		/// </summary>
		private void CreateAISettingInfos()
		{
			m_oAISettingInfos = new ArrayOfAISettingInfo();
			m_oAISettingInfos.Add(new AISettingInfo() { AINumber = string.Empty });

			foreach (AISettingInfo oItem in MLDesign.Manager.App.CommonSettings.AISettingInfos)
			{
				m_oAISettingInfos.Add(oItem);
			}

			var oSelectAISettingInfos = from oItem in m_oAISettingInfos select oItem.AINumber;
			AISettingInfos = oSelectAISettingInfos.ToList<string>();
		}

		/// <summary>
		/// Asks the variable manager for the child variables allowed for this control's variable
		/// type and number, and exposes their names for the data combo.
		/// </summary>
		private void CreateVariableItems()
		{
			m_oVariableItems = Manager.Variable.GetAIChildVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));

			var oSelects = from oItem in m_oVariableItems select oItem.Name;
			VariableItems = oSelects.ToList<string>();
		}

		/// <summary>
		/// Shows the AI number, format, class and description of the given row, and clears all four
		/// boxes when there is no row or no AI.
		/// </summary>
		private void ShowText(EditAIItem oItem)
		{
			if (oItem == null)
			{
				txtAI.Text = string.Empty;
				txtForm.Text = string.Empty;
				txtClassification.Text = string.Empty;
				txtExplanation.Text = string.Empty;
				return;
			}

			if (oItem.AISetting == null)
			{
				txtAI.Text = string.Empty;
				txtForm.Text = string.Empty;
				txtClassification.Text = string.Empty;
				txtExplanation.Text = string.Empty;
				return;
			}

			txtAI.Text = oItem.AISetting.AISettingInfo.AINumber;
			txtForm.Text = oItem.AISetting.AISettingInfo.DisplayFormat;
			txtClassification.Text = oItem.AISetting.AISettingInfo.Class;
			txtExplanation.Text = oItem.AISetting.AISettingInfo.Description;
		}

		private void CloseContextMenu()
		{
			dxbManager.CloseAllPopups();
		}

		/// <summary>
		/// Any manual change to rows turns the configuration into Custom. Already-manual data is
		/// left alone, so repeated calls do nothing more.
		/// </summary>
		private void ChangeCustom()
		{
			if (MyData.IsManual)
			{
				return;
			}

			MyData.IsManual = true;
			MyData.ConfigurationName = Const.CustomName;
		}

		#region ## Event

		/// <summary>
		/// The lookup lists are built only on the first load, and only if data is bound. The flag
		/// is set in finally, so it stays set even after an exception.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!m_bInitialLoad)
				{
					if (MyData == null)
					{
						return;
					}

					CreateConfigurationInfos();
					CreateAISettingInfos();
					ValueTypeItems = DisplayStringAttributeVariable.CreateStringsForEnum(typeof(EnumAIValueType));
					CreateVariableItems();
				}

				// Configuration selection can be switched off by the host through
				// IsSymbolConfiguration.
				if (IsSymbolConfiguration)
					cmbConfiguration.IsEnabled = true;
				else
					cmbConfiguration.IsEnabled = false;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
			}
			finally
			{
				m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// Binds the grid to the new AIParameter and decides whether it is editable.
		/// </summary>
		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if (MyData == null)
				{
					return;
				}

				if (IsSymbolConfiguration)
					cmbConfiguration.IsEnabled = true;
				else
					cmbConfiguration.IsEnabled = false;

				// Adds the null placeholder row used to type a new entry, unless one already
				// exists or the cap is reached.
				if (!MyData.Items.Contains(null) && MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
				{
					MyData.Items.Add(null);
				}

				// The grid refresh is posted to the dispatcher so it runs after the collection
				// change has completed.
				MyData.Items.CollectionChanged += (oSender, oEventArgs) =>
				{
					this.Dispatcher.BeginInvoke(new Action(() => grdCtrl.RefreshData()));
				};

				grdCtrl.ItemsSource = MyData.Items;

				// Manual data is shown as Custom. With no configuration chosen, the grid stays
				// disabled until one is picked.
				if (MyData.IsManual)
				{
					grdCtrl.IsEnabled = true;
					MyData.ConfigurationName = Const.CustomName;
				}
				else if (string.IsNullOrEmpty(MyData.ConfigurationName))
				{
					grdCtrl.IsEnabled = false;
				}
				else
				{
					grdCtrl.IsEnabled = true;
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
			}
		}

		/// <summary>
		/// Supplies and stores every unbound cell. IsGetData reads from the row object, and
		/// IsSetData writes the edited value back to it. The placeholder row has no EditAIItem, so
		/// its cells read as blank, 0 or "*".
		/// </summary>
		private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (e.Column.Name == "colNumber" && e.IsGetData)
			{
				if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is EditAIItem)
				{
					// The row number is the visible index plus one, so the first visible row shows
					// 1.
					e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
				}
				else
				{
					e.Value = "*";
				}
			}
			else if (e.Column.Name == "colAi" && e.IsGetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem == null || oEditAIItem.AISetting == null)
				{
					e.Value = null;
				}
				else
				{
					e.Value = oEditAIItem.AISetting.AISettingInfo.AINumber;
				}
			}
			else if (e.Column.Name == "colAi" && e.IsSetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem != null)
				{
					// An empty choice (the blank index 0 entry) removes the row's AI.
					if (e.Value == null || string.IsNullOrEmpty((string)e.Value))
					{
						oEditAIItem.AISetting = null;
					}
					else
					{
						if (oEditAIItem.AISetting == null)
						{
							oEditAIItem.AISetting = new VariableItem(EnumVariableType.AI);
							oEditAIItem.AISetting.Length = oEditAIItem.AISetting.AISettingInfo.AILength;
						}

						// When a combo is editing, its SelectedIndex indexes m_oAISettingInfos
						// directly. Otherwise the first setting whose AINumber equals the value is
						// used.
						if (grdView.ActiveEditor is ComboBoxEdit)
						{
							ComboBoxEdit oComboBoxEdit = grdView.ActiveEditor as ComboBoxEdit;
							if (oComboBoxEdit.SelectedIndex >= 0)
							{
								oEditAIItem.AISetting.AISettingInfo = m_oAISettingInfos[oComboBoxEdit.SelectedIndex];
								oEditAIItem.AISetting.Length = oEditAIItem.AISetting.AISettingInfo.AILength;
							}
							else
							{
								oEditAIItem.AISetting = null;
							}
						}
						else
						{
							foreach (AISettingInfo oAISettingInfo in m_oAISettingInfos)
							{
								if (oAISettingInfo.AINumber.Equals(e.Value))
								{
									oEditAIItem.AISetting.AISettingInfo = oAISettingInfo;
									oEditAIItem.AISetting.Length = oAISettingInfo.AILength;
									break;
								}
							}
						}
					}
				}
				ShowText(oEditAIItem);
				// Changing an AI counts as a manual edit and switches the configuration to Custom.
				ChangeCustom();
			}
			else if (e.Column.Name == "colValueType" && e.IsGetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem == null)
				{
					e.Value = string.Empty;
				}
				else
				{
					e.Value = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumAIValueType), oEditAIItem.ValueType);
				}
			}
			else if (e.Column.Name == "colValueType" && e.IsSetData)
			{
				if (e.Value is string)
				{
					EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
					if (oEditAIItem != null && e.Value is string)
					{
						// The combo shows display strings, which are converted back to the enum
						// value here.
						oEditAIItem.ValueType = (EnumAIValueType)DisplayStringAttributeVariable.GetEnumValue(typeof(EnumAIValueType), (string)e.Value);
					}
				}
			}
			else if (e.Column.Name == "colData" && e.IsGetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem == null)
				{
					e.Value = string.Empty;
				}
				else
				{
					switch (oEditAIItem.ValueType)
					{
					case EnumAIValueType.Fixed:
						if (oEditAIItem.Fix == null)
						{
							e.Value = string.Empty;
						}
						else
						{
							e.Value = oEditAIItem.Fix.FixSettings.FixedData;
						}
						break;

					case EnumAIValueType.Variable:
						if (oEditAIItem.Variable == null)
						{
							e.Value = string.Empty;
						}
						else
						{
							e.Value = oEditAIItem.Variable.Name;
						}
						break;
					}
				}
			}
			else if (e.Column.Name == "colData" && e.IsSetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem != null)
				{
					switch (oEditAIItem.ValueType)
					{
					case EnumAIValueType.Fixed:
						if (oEditAIItem.Fix == null)
						{
							oEditAIItem.Fix = new VariableItem(EnumVariableType.Fix);
						}
						// The fixed row's Length is kept in step with its text: the byte count
						// under the file's code page.
						oEditAIItem.Fix.FixSettings.FixedData = (string)e.Value;
						MLEncoding enc = new MLEncoding(Manager.File.CodePageName);
						oEditAIItem.Fix.Length = enc.LenB(oEditAIItem.Fix.FixSettings.FixedData);
						break;

					case EnumAIValueType.Variable:
						if (grdView.ActiveEditor is ComboBoxEdit)
						{
							ComboBoxEdit oComboBoxEdit = grdView.ActiveEditor as ComboBoxEdit;
							if (oComboBoxEdit.SelectedIndex >= 0)
							{
								// The row gets a clone, so later edits to it do not touch the
								// lookup entry in m_oVariableItems.
								oEditAIItem.Variable = m_oVariableItems[oComboBoxEdit.SelectedIndex].Clone() as VariableItem;
							}
							else
							{
								oEditAIItem.Variable = null;
							}
						}
						break;
					}
				}
			}
			else if (e.Column.Name == "colLength" && e.IsGetData)
			{
				EditAIItem oEditAIItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as EditAIItem;
				if (oEditAIItem == null)
				{
					e.Value = null;
				}
				else
				{
					switch (oEditAIItem.ValueType)
					{
					case EnumAIValueType.Fixed:
						if (oEditAIItem.Fix == null)
						{
							e.Value = 0;
						}
						else
						{
							MLEncoding enc = new MLEncoding(Manager.File.CodePageName);
							e.Value = enc.LenB(oEditAIItem.Fix.FixSettings.FixedData);
						}
						break;

					case EnumAIValueType.Variable:
						if (oEditAIItem.Variable == null)
						{
							e.Value = 0;
						}
						else
						{
							e.Value = oEditAIItem.Variable.Length;
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the AI detail text boxes in step with the focused row.
		/// </summary>
		private void grdView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			ShowText(e.NewRow as EditAIItem);
		}

		private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			// The placeholder row has no value type yet, so its data cell cannot be edited.
			if (e.Row == null)
			{
				if (e.Column.Name == "colData")
				{
					e.Cancel = true;
				}
			}

			// Opening an editor on the focused cell records the row and takes an undo snapshot
			// before any change.
			if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
			{
				m_oEditObject = e.Row;

				DialogUndoRedoManager.Backup(this);
			}
		}

		/// <summary>
		/// Each column's combo gets its item list only when the editor opens, matching the parallel
		/// lists the setter indexes into.
		/// </summary>
		private void grdView_ShownEditor(object sender, EditorEventArgs e)
		{
			if (e.Column.Name == "colAi")
			{
				ComboBoxEdit oComboBoxEdit = e.Editor as ComboBoxEdit;
				if (oComboBoxEdit != null)
				{
					oComboBoxEdit.ItemsSource = AISettingInfos;
				}
			}
			else if (e.Column.Name == "colValueType")
			{
				ComboBoxEdit oComboBoxEdit = e.Editor as ComboBoxEdit;
				if (oComboBoxEdit != null)
				{
					oComboBoxEdit.ItemsSource = ValueTypeItems;
				}
			}
			else if (e.Column.Name == "colData")
			{
				ComboBoxEdit oComboBoxEdit = e.Editor as ComboBoxEdit;
				if (oComboBoxEdit != null)
				{
					oComboBoxEdit.ItemsSource = VariableItems;
				}
			}
		}

		private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			try
			{
				// Typing a first value into the placeholder row (the last visible row) turns it
				// into a real row. Below the cap, a new EditAIItem is inserted just before the
				// placeholder, e.g. [A, null] becomes [A, new, null], and that row is selected. At
				// the cap, the placeholder itself is replaced by a real row at the end.
				if (e.OldValue == null || string.IsNullOrEmpty(e.OldValue.ToString()))
				{
					if (e.Value != null && e.Row == null && grdView.FocusedRowHandle >= grdCtrl.VisibleRowCount - 1)
					{
						if (MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
						{
							MyData.Items.Insert(MyData.Items.Count - 1, new EditAIItem());
							grdView.ClearSelection();
							grdView.SelectRow(grdCtrl.VisibleRowCount - 2);
							// Posts the pending value so it lands in the row just created.
							grdView.PostEditor();
						}
						else if (MyData.Items.Contains(null))
						{
							MyData.Items.Remove(null);
							MyData.Items.Add(new EditAIItem());
							grdView.SetGridFocus(MyData.Items[MyData.Items.Count - 1]);
							grdView.PostEditor();
						}
					}
				}

				if (e.OldValue != e.Value)
				{
					// These checks cover boxed values that are equal but are not the same object;
					// such changes are ignored.
					if (e.OldValue != null && e.OldValue.Equals(e.Value))
					{
						return;
					}

					if (e.Value != null && e.Value.Equals(e.OldValue))
					{
						return;
					}

					if (e.Row is EditAIItem)
					{
						EditAIItem oEditAIItem = e.Row as EditAIItem;

						// AI, value type and variable choices are posted at once and the grid is
						// refreshed, so the dependent length, data and detail text update straight
						// away.
						if (e.Column == this.colAi)
						{
							grdView.PostEditor();
							grdCtrl.RefreshData();
							ShowText(oEditAIItem);
						}
						else if (e.Column == this.colValueType)
						{
							grdView.PostEditor();
							grdCtrl.RefreshData();
						}
						else if (e.Column == this.colData && oEditAIItem.ValueType == EnumAIValueType.Variable)
						{
							grdView.PostEditor();
							grdCtrl.RefreshData();
						}
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
			}
		}

		/// <summary>
		/// Commits undo state for a finished cell change.
		/// </summary>
		private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			try
			{
				if (!m_bInitialLoad)
				{
					return;
				}

				// A change with no recorded editor row takes the first path: commit, and record
				// the row if it is the focused cell. A real change otherwise recomputes the
				// variable length, then commits. Both paths skip the commit when
				// DialogUndoRedoManager.IsRun reports true.
				if (m_oEditObject == null && e.Value != null && e.Value != e.OldValue)
				{
					if (!DialogUndoRedoManager.IsRun(this))
					{
						DialogUndoRedoManager.Commit(this);
					}

					if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
					{
						m_oEditObject = e.Row;
					}
				}
				else
				{
					if (e.OldValue != e.Value)
					{
						if (e.OldValue != null && e.OldValue.Equals(e.Value))
						{
							return;
						}

						if (e.Value != null && e.Value.Equals(e.OldValue))
						{
							return;
						}

						if (!DialogUndoRedoManager.IsRun(this))
						{
							Manager.Variable.SetEditVariableLength(this);
							DialogUndoRedoManager.Commit(this);
						}
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
			}
		}

		private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Delete removes rows only when no cell editor is open, so the key still edits text
			// inside a cell.
			if (e.Key == Key.Delete)
			{
				if (grdView.ActiveEditor != null)
				{
					return;
				}

				DeleteCommand.Execute(grdCtrl, grdCtrl);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Creates a new child variable through the variable manager and adds it as a Variable row.
		/// </summary>
		private void NewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (grdView.ActiveEditor != null)
			{
				grdView.CloseEditor();
			}

			if (MyData == null)
			{
				return;
			}

			// Names of new child variables already used by rows are passed to AddVariable as a
			// filter.
			List<string> oAddFilterList = new List<string>();
			foreach (EditAIItem oItem in MyData.Items)
			{
				if (oItem == null)
				{
					continue;
				}

				if (oItem.ValueType != EnumAIValueType.Variable)
				{
					continue;
				}

				if (oItem.Variable == null)
				{
					continue;
				}

				if (!oItem.Variable.IsNewChild)
				{
					continue;
				}

				oAddFilterList.Add(oItem.Variable.Name);
			}

			VariableItem oVariableItem;
			List<VariableItem> oChildVariableItems;
			EnumResult eResult = Manager.Variable.AddVariable(EnumVariableAddType.SymbolChild, out oVariableItem, out oChildVariableItems, null, oAddFilterList);
			if (eResult == EnumResult.OK)
			{
				oVariableItem.IsNewChild = true;

				EditAIItem oEditAIItem = new EditAIItem()
				{
					ValueType = EnumAIValueType.Variable,
					Variable = oVariableItem
				};

				// The insert and the length recalculation are one undo step.
				DialogUndoRedoManager.Backup(this);

				grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oEditAIItem);

				Manager.Variable.SetEditVariableLength(this);

				DialogUndoRedoManager.Commit(this);
			}
		}

		/// <summary>
		/// The same rule is used for Add. Without a placeholder the count must be below the cap.
		/// With one, Count may equal the cap because the placeholder will be replaced; for example,
		/// with a cap of 10, nine rows plus the placeholder still allows a new row.
		/// </summary>
		private void NewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				if (!this.IsLoaded)
				{
					e.CanExecute = false;
					return;
				}

				if (!grdView.IsEqualSelectedRowFocusedRow())
				{
					// Returning here leaves CanExecute at its default of false.
					return;
				}

				if (!grdCtrl.IsEnabled || !(grdCtrl.ItemsSource is ArrayOfEditAIItem))
				{
					e.CanExecute = false;
					return;
				}

				if (!MyData.Items.Contains(null))
				{
					if (MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
					{
						e.CanExecute = true;
						return;
					}
				}
				else
				{
					if (MyData.Items.Count <= MLDesign.Manager.Design.MaxAiItems)
					{
						e.CanExecute = true;
						return;
					}
				}

				e.CanExecute = false;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				e.CanExecute = false;
			}
		}

		private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CloseContextMenu();

				if (grdView.ActiveEditor != null)
				{
					grdView.CloseEditor();
				}

				// Below the cap, a blank row is inserted. At the cap, the placeholder is swapped
				// for a real row at the end.
				if (MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
				{
					EditAIItem oEditAIItem = new EditAIItem();

					DialogUndoRedoManager.Backup(this);

					grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oEditAIItem);

					DialogUndoRedoManager.Commit(this);
				}
				else if (MyData.Items.Contains(null))
				{
					DialogUndoRedoManager.Backup(this);

					MyData.Items.Remove(null);
					MyData.Items.Add(new EditAIItem());

					DialogUndoRedoManager.Commit(this);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				if (!this.IsLoaded)
				{
					e.CanExecute = false;
					return;
				}

				if (!grdCtrl.IsEnabled || !(grdCtrl.ItemsSource is ArrayOfEditAIItem))
				{
					e.CanExecute = false;
					return;
				}

				if (!grdView.IsEqualSelectedRowFocusedRow())
				{
					return;
				}

				if (!MyData.Items.Contains(null))
				{
					if (MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
					{
						e.CanExecute = true;
						return;
					}
				}
				else
				{
					if (MyData.Items.Count <= MLDesign.Manager.Design.MaxAiItems)
					{
						e.CanExecute = true;
						return;
					}
				}

				e.CanExecute = false;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				e.CanExecute = false;
			}
		}

		private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CloseContextMenu();

				if (grdView.ActiveEditor != null)
				{
					grdView.CloseEditor();
				}

				// The selection is copied to a list before the rows are removed.
				List<EditAIItem> oList = new List<EditAIItem>();
				foreach (EditAIItem oItem in grdView.SelectedRows)
				{
					oList.Add(oItem);
				}

				DialogUndoRedoManager.Backup(this);

				grdView.DeleteRow(oList);

				// A placeholder is restored after deleting if there is room for one again.
				if (!MyData.Items.Contains(null))
				{
					if (MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
					{
						MyData.Items.Add(null);
					}
				}

				ChangeCustom();

				Manager.Variable.SetEditVariableLength(this);

				DialogUndoRedoManager.Commit(this);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				if (!this.IsLoaded)
				{
					e.CanExecute = false;
					return;
				}

				if (!grdCtrl.IsEnabled)
				{
					e.CanExecute = false;
					return;
				}

				// Enabled only when a data row is selected; otherwise CanExecute stays false.
				if (!grdView.IsSelectedDataRow(false))
				{
					return;
				}

				e.CanExecute = true;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				e.CanExecute = false;
			}
		}

		private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CloseContextMenu();

				if (grdView.ActiveEditor != null)
				{
					grdView.CloseEditor();
				}

				object oSelectedRow;
				if (grdView.GetSelectedItem(out oSelectedRow))
				{
					DialogUndoRedoManager.Backup(this);

					MyData.Items.Up(oSelectedRow as EditAIItem);

					ChangeCustom();

					DialogUndoRedoManager.Commit(this);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				if (!this.IsLoaded)
				{
					e.CanExecute = false;
					return;
				}

				if (!grdView.IsEqualSelectedRowFocusedRow())
				{
					return;
				}

				if (!grdCtrl.IsEnabled || !(grdCtrl.ItemsSource is ArrayOfEditAIItem))
				{
					e.CanExecute = false;
					return;
				}

				object oSelectedRow;
				// Moving up is allowed for any row except the first.
				if (grdView.GetSelectedItem(out oSelectedRow) && oSelectedRow != null && MyData != null && !oSelectedRow.Equals(MyData.Items[0]))
				{
					e.CanExecute = true;
					return;
				}

				e.CanExecute = false;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				e.CanExecute = false;
			}
		}

		private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CloseContextMenu();

				if (grdView.ActiveEditor != null)
				{
					grdView.CloseEditor();
				}

				object oSelectedRow;
				if (grdView.GetSelectedItem(out oSelectedRow))
				{
					DialogUndoRedoManager.Backup(this);

					MyData.Items.Down(oSelectedRow as EditAIItem);

					ChangeCustom();

					DialogUndoRedoManager.Commit(this);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
				if (!this.IsLoaded)
				{
					e.CanExecute = false;
					return;
				}

				if (!grdView.IsEqualSelectedRowFocusedRow())
				{
					return;
				}

				if (!grdCtrl.IsEnabled || !(grdCtrl.ItemsSource is ArrayOfEditAIItem))
				{
					e.CanExecute = false;
					return;
				}

				object oSelectedRow;
				// Moving down is allowed for any row except the last real one, which is at Count-2
				// when a placeholder ends the list and at Count-1 when it does not.
				if (grdView.GetSelectedItem(out oSelectedRow) && oSelectedRow != null && MyData != null && MyData.Items.Count >= 2)
				{
					if (MyData.Items.Contains(null))
					{
						if (!oSelectedRow.Equals(MyData.Items[MyData.Items.Count - 2]))
						{
							e.CanExecute = true;
							return;
						}
					}
					else
					{
						if (!oSelectedRow.Equals(MyData.Items[MyData.Items.Count - 1]))
						{
							e.CanExecute = true;
							return;
						}
					}
				}

				e.CanExecute = false;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				e.CanExecute = false;
			}
		}

		/// <summary>
		/// Runs before a bound edit is applied. It saves the current configuration name so the
		/// change can be undone, and takes the undo snapshot.
		/// </summary>
		private void Updating(object sender, EventArgs e)
		{
			if (cmbConfiguration.Equals(sender))
			{
				m_sConfigurationNameBack = MyData.ConfigurationName;
			}

			DialogUndoRedoManager.Backup(this);
		}

		/// <summary>
		/// Applies a configuration change from the combo box. Items from other senders only
		/// recalculate length and commit.
		/// </summary>
		private void Updated(object sender, EventArgs e)
		{
			if (cmbConfiguration.Equals(sender))
			{
				// Two or more items means existing rows would be lost (or more than just the
				// placeholder), so the user is asked first. Cancel restores the old name and skips
				// the commit.
				if (MyData.Items.Count >= 2)
				{
					if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_ConfigurationChanged"), MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
					{
						MyData.ConfigurationName = m_sConfigurationNameBack;
						return;
					}
				}

				// No configuration: the list is cleared to the placeholder only and the grid is
				// disabled. The reset branches return before the Commit at the end of the method.
				if (string.IsNullOrEmpty(MyData.ConfigurationName))
				{
					m_oAIDetailInfos = null;

					MyData.ConfigurationName = string.Empty;
					MyData.Items.Clear();
					MyData.Items.Add(null);

					MyData.IsManual = false;
					grdCtrl.IsEnabled = false;

					CreateAISettingInfos();

					Manager.Variable.SetEditVariableLength(this);
					grdView.InitializeFocus();
					return;
				}
				else if (MyData.ConfigurationName == Const.CustomName)
				{
					m_oAIDetailInfos = null;

					MyData.ConfigurationName = Const.CustomName;
					MyData.Items.Clear();
					MyData.Items.Add(null);

					MyData.IsManual = true;
					grdCtrl.IsEnabled = true;

					CreateAISettingInfos();

					Manager.Variable.SetEditVariableLength(this);
					grdView.InitializeFocus();
					return;
				}
				else
				{
					// Template names are looked up in CommonSettings first, then EanUccSetting. A
					// name found in neither resets the data and warns the user.
					AITemplateInfo oAITemplateInfo = MLDesign.Manager.App.CommonSettings.AITemplateInfos.GetAITemplateInfo(MyData.ConfigurationName);
					if (oAITemplateInfo == null)
					{
						oAITemplateInfo = MLDesign.Manager.App.EanUccSetting.AITemplateInfos.GetAITemplateInfo(MyData.ConfigurationName);
						if (oAITemplateInfo == null)
						{
							m_oAIDetailInfos = null;

							MyData.ConfigurationName = string.Empty;
							MyData.Items.Clear();
							MyData.Items.Add(null);

							MyData.IsManual = false;
							grdCtrl.IsEnabled = false;

							CreateAISettingInfos();

							MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CreateAIInfo"));

							Manager.Variable.SetEditVariableLength(this);
							grdView.InitializeFocus();
							return;
						}
					}

					// Templates that allow choosing or reordering AIs open the SetAIDetail dialog
					// on a fresh detail list. Cancelling it restores the previous name.
					if (oAITemplateInfo.CanChangeSelect || oAITemplateInfo.CanChangeOrder)
					{
						m_oAIDetailInfos = ArrayOfAIDetail.Create(oAITemplateInfo.AIInfos);
						SetAIDetail oSetAIDetail = new SetAIDetail()
						{
							Owner = Window.GetWindow(this),
							CanChangeSelect = oAITemplateInfo.CanChangeSelect,
							CanChangeOrder = oAITemplateInfo.CanChangeOrder,
							DataContext = m_oAIDetailInfos,
						};

						string sText;
						if (oSetAIDetail.ShowDialog(out sText) != EnumResult.OK)
						{
							MyData.ConfigurationName = m_sConfigurationNameBack;
							return;
						}
					}
					else
					{
						m_oAIDetailInfos = ArrayOfAIDetail.Create(oAITemplateInfo.AIInfos);
					}

					bool bError = false;
					MyData.Items.Clear();
					// Only checked details become rows. If any row cannot be created, the whole
					// configuration is dropped below.
					foreach (AIDetail oItem in m_oAIDetailInfos)
					{
						if (oItem.IsChecked)
						{
							EditAIItem oEditAIItem = EditAIItem.Create(oItem.AIInfo);
							if (oEditAIItem == null)
							{
								bError = true;
							}

							MyData.Items.Add(oEditAIItem);
						}
					}

					if (bError)
					{
						m_oAIDetailInfos = null;

						MyData.ConfigurationName = string.Empty;
						MyData.Items.Clear();
						MyData.Items.Add(null);

						MyData.IsManual = false;
						grdCtrl.IsEnabled = false;

						CreateAISettingInfos();

						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CreateAIInfo"));

						Manager.Variable.SetEditVariableLength(this);
						grdView.InitializeFocus();
						return;
					}

					// A placeholder is added only if the template left room under the cap.
					if (!MyData.Items.Contains(null) && MyData.Items.Count < MLDesign.Manager.Design.MaxAiItems)
					{
						MyData.Items.Add(null);
					}

					MyData.IsManual = false;
					grdCtrl.IsEnabled = true;

					CreateAISettingInfos();
					grdView.InitializeFocus();
				}
			}

			Manager.Variable.SetEditVariableLength(this);
			DialogUndoRedoManager.Commit(this);
		}
		#endregion
		/// <summary>
		/// Const.CustomName is the configuration name shared by the Custom combo entry and
		/// MyData.ConfigurationName. ResourceKeys mirrors the string keys passed to GetString.
		/// </summary>
		private class Const
		{
			public const string CustomName = "Custom";

			public struct ResourceKeys
			{
				public struct Configuration
				{
					public const string Custom = "Configuration.Custom";
				}

				public struct MessageBoxText
				{
					public const string Q_ConfigurationChanged = "MessageBoxText.Q_ConfigurationChanged";

					public const string W_CreateAIInfo = "MessageBoxText.W_CreateAIInfo";

					public const string W_NotSelectedConfiguration = "MessageBoxText.W_NotSelectedConfiguration";

					public const string W_AIEmpty = "MessageBoxText.W_AIEmpty";

					public const string W_ItemsEmpty = "MessageBoxText.W_ItemsEmpty";

					public const string W_FixStringEmpty = "MessageBoxText.W_FixStringEmpty";

					public const string W_VariableEmpty = "MessageBoxText.W_VariableEmpty";

					public const string W_AIFormat = "MessageBoxText.W_AIFormat";

					public const string W_GetAITemplate = "MessageBoxText.W_GetAITemplate";

					public const string W_AITemplateMismatch = "MessageBoxText.W_AITemplateMismatch";
				}
			}
		}
	}
}
