/*
 * Edits the ordered list of items that feed a check digit, in a DevExpress grid, for one of two
 * settings objects taken from the DataContext: a variable-based one in Variable mode, or an
 * input-based one in Input and PrintNumber modes, chosen by EditObjectType. The list keeps one
 * trailing null entry as a placeholder "new row" while it has room below CheckDigitItemMax.
 * DataContextChanged, typing into the placeholder, Add and Delete all insert, replace or restore
 * that entry. The grid's cells are unbound, so CustomUnboundColumnData reads and writes every item
 * field, while ShowingEditor and ShownEditor decide which cells open and their numeric ranges.
 * ShowMessageBox validates the whole list before it is accepted, and in Variable mode edits are
 * bracketed by DialogUndoRedoManager Backup and Commit calls.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Specialized;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;

using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

#endregion

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetCheckDigit.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCheckDigit : LingualUserControl
    {
        #region メンバ変数

        /// <summary>
        /// The commands are static, so every instance of the control shares them. The matching
        /// Executed and CanExecute handlers below do each command's work and enable or disable it
        /// from the current grid selection.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        public bool m_bInitialLoad;
        /// <summary>
        /// Holds the row whose cell editor was opened on the focused cell (Variable mode only).
        /// grdView_CellValueChanged reads it: while it is null, the first real value change commits
        /// an undo step at once and then records the row.
        /// </summary>
        private object m_oEditObject;
        /// <summary>
        /// Passed to SetCheckDigitType on the settings object, and only after ShowMessageBox has
        /// found no error.
        /// </summary>
        public bool m_IsQRParity = false;
        /// <summary>
        /// Selects which settings object and which item class the handlers work on. Variable uses
        /// CheckDigitSettingsVariable and CheckDigitItemVariable; Input and PrintNumber share
        /// CheckDigitSettingsInput and CheckDigitItemInput.
        /// </summary>
        public EnumEditObjectType m_eEditObjectType;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetCheckDigit()
        {
			InitializeComponent();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Must be set before the DataContext is assigned, because UserControl_DataContextChanged
        /// branches on it. If the mode is not Variable, Input or PrintNumber at that moment, no
        /// placeholder row is added and the grid source is not set there.
        /// </summary>
        public EnumEditObjectType EditObjectType
        {
            get
            {
                return m_eEditObjectType;
            }

            set
            {
                m_eEditObjectType = value;
            }
        }

        public bool IsQRParity
        {
            get
            {
                return m_IsQRParity;
            }

            set
            {
                m_IsQRParity = value;
            }
        }

        #endregion
        #region WPF依存プロパティー

        /// <summary>
        /// List sources for the combo boxes. Each has a private setter, so only this class assigns
        /// them. The dependency properties let XAML bind to them.
        /// </summary>
        public List<ComboBoxEditItem> CheckDigitTypeItems
        {
            get { return GetValue(CheckDigitTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(CheckDigitTypeItemsProperty, value); }
        }

        public List<ComboBoxEditItem> AddTypeItems
        {
            get { return GetValue(AddTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(AddTypeItemsProperty, value); }
        }

        public List<ComboBoxEditItem> ReplaceTypeItems
        {
            get { return GetValue(ReplaceTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ReplaceTypeItemsProperty, value); }
        }

        public List<ItemTypeString> CheckDigitItemTypeItems
        {
            get { return GetValue(CheckDigitItemTypeItemsProperty) as List<ItemTypeString>; }
            private set { SetValue(CheckDigitItemTypeItemsProperty, value); }
        }

        /// <summary>
        /// Choices for the Data column's combo editor. In CustomUnboundColumnData, a
        /// ComboBoxContent selected there must return a VariableItem (Variable mode) or an Input
        /// (other modes) from GetValue.
        /// </summary>
        public List<ComboBoxContent> ObjectStringItems
        {
            get { return GetValue(ObjectStringItemsProperty) as List<ComboBoxContent>; }
            private set { SetValue(ObjectStringItemsProperty, value); }
        }

        #endregion
        #region プロパティ

        /// <summary>
        /// Null unless the DataContext is a CheckDigitSettingsInput. The Input and PrintNumber code
        /// paths use it without further checks in several places.
        /// </summary>
        private CheckDigitSettingsInput MyDataInput
        {
            get { return DataContext as CheckDigitSettingsInput; }
        }
        /// <summary>
        /// Null unless the DataContext is a CheckDigitSettingsVariable. It is the only data source
        /// the Variable-mode paths use.
        /// </summary>
        private CheckDigitSettingsVariable MyDataVariable
        {
            get { return DataContext as CheckDigitSettingsVariable; }
        }
        /// <summary>
        /// The registrations give no default metadata, so each list is null until assigned. This is
        /// why CustomUnboundColumnData checks CheckDigitItemTypeItems for null before searching it.
        /// </summary>
        public static readonly DependencyProperty CheckDigitTypeItemsProperty =
            DependencyProperty.Register("CheckDigitTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckDigit));

        public static readonly DependencyProperty AddTypeItemsProperty =
            DependencyProperty.Register("AddTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckDigit));

        public static readonly DependencyProperty ReplaceTypeItemsProperty =
            DependencyProperty.Register("ReplaceTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetCheckDigit));

        public static readonly DependencyProperty CheckDigitItemTypeItemsProperty =
            DependencyProperty.Register("CheckDigitItemTypeItems", typeof(List<ItemTypeString>), typeof(SetCheckDigit));

        public static readonly DependencyProperty ObjectStringItemsProperty =
            DependencyProperty.Register("ObjectStringItems", typeof(List<ComboBoxContent>),typeof(SetCheckDigit));
        #endregion


        #region 定数
        /// <summary>
        /// Resource keys handed to GetString. The MessageBoxText keys select the warning texts
        /// shown by ShowMessageBox.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NoItemError = "MessageBoxText.W_NoItemError";

                    public const string W_FixedDataEmptyError = "MessageBoxText.W_FixedDataEmptyError";

                    public const string W_VariableEmptyError = "MessageBoxText.W_VariableEmptyError";

                    public const string W_VariableSelectError = "MessageBoxText.W_VariableSelectError";

                    public const string W_OverVariableSelect = "MessageBoxText.W_OverVariableSelect";

                    public const string W_InputEmptyError = "MessageBoxText.W_InputEmptyError";

                    public const string W_InputSelectError = "MessageBoxText.W_InputSelectError";

                    public const string W_OverInputSelect = "MessageBoxText.W_OverInputSelect";

                    public const string W_PosMismatchError = "MessageBoxText.W_PosMismatchError";
                }

                /// <summary>
                /// Display names for fields. They are passed to the LibUI validators so that their
                /// messages can name the field that failed.
                /// </summary>
                public struct ItemName
                {
                    public const string Modulas = "ItemName.Modulas";

                    public const string Weight = "ItemName.Weight";

                    public const string InputItem = "ItemName.InputItem";

                    public const string StartPos = "ItemName.StartPos";

                    public const string EndPos = "ItemName.EndPos";
                }
            }
        }
        #endregion
        /// <summary>
        /// Validates the edited settings and stops at the first problem: it shows one warning,
        /// moves focus to the offending control or grid cell where it can, and returns true. It
        /// returns false only when every check passes, and in that case it also applies the check
        /// digit type with m_IsQRParity. Callers should treat true as "stay in the dialog".
        /// </summary>
        public bool ShowMessageBox()
        {
			// These two values go unchanged into every LibUI.ValidateNumber call below, together
			// with the length of the item's source data.
			int nStartPos = 1;
			int nEndPos = 5;
			string strMessage;
			if (EditObjectType == EnumEditObjectType.Variable)
			{
				// The text boxes run their own validation. A true result means a message was
				// already shown, so only focus is moved here.
				if (txtModulas.ShowMessageBox())
				{
					txtModulas.Focus();
					return true;
				}
				if (txtWeight.ShowMessageBox())
				{
					txtWeight.Focus();
					return true;
				}
				// The count includes the trailing null placeholder. For example, [A, null] has a
				// count of 2 and passes, while [null] or an empty list has a count of 1 or 0 and
				// reports that there are no items.
				if (MyDataVariable.Items.Count() <= 1)
				{
					MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NoItemError), MessageBoxButton.OK);
					Keyboard.Focus(grdView);
					return true;
				}
				// The placeholder row is a null entry, so it is skipped and never checked.
				int i = 0;
				// Counts only rows of type Variable that resolved to an existing variable, so the
				// limit applies to variable references and not to fixed-text rows.
				int nVariableCount = 0;
                foreach (CheckDigitItemVariable oItem in MyDataVariable.Items)
				{
					i++;
					if (oItem == null)
						continue;

					int length = 0;
					// Each branch works out the length of the row's source data, which the
					// position checks below use as their bound.
					switch (oItem.ItemType)
					{
						case EnumCheckDigitItemType.Fixed:
							if (string.IsNullOrEmpty(oItem.FixedData))
							{
								MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FixedDataEmptyError), MessageBoxButton.OK);
								Keyboard.Focus(grdView);
								if (grdView.SetGridFocus(oItem))
								{
									grdView.FocusedColumn = colData;
									grdView.ShowEditor();
								}

								return true;
							}
							// For fixed text, the length is what MLEncoding.LenB reports for the
							// text under the file's code page. CustomUnboundColumnData uses the
							// same measure when it sets EndPos for fixed text.
							MLEncoding encoding = new MLEncoding(Manager.File.CodePageName);
							length = encoding.LenB(oItem.FixedData);
							break;

						case EnumCheckDigitItemType.Variable:
							{
								// A variable row needs a number that is present and valid before
								// it can be looked up.
								if (oItem.Number == null || oItem.Number.IsValid == false)
								{
									MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmptyError), MessageBoxButton.OK);
									Keyboard.Focus(grdView);
									if (grdView.SetGridFocus(oItem))
									{
										grdView.FocusedColumn = colData;
										grdView.ShowEditor();
									}
									return true;
								}
								VariableItem oLoadItem = null;
								// The stored number may no longer match a defined variable. In
								// that case the row is reported, and its Data cell is focused and
								// opened for a new choice.
								if (Manager.Variable.GetVariable(oItem.Number, out oLoadItem) == false)
								{
									MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_VariableSelectError), MessageBoxButton.OK);
									Keyboard.Focus(grdView);
									if (grdView.SetGridFocus(oItem))
									{
										grdView.FocusedColumn = colData;
										grdView.ShowEditor();
									}
									return true;
								}
								// The row that goes over the limit is the one reported. For
								// example, with CheckDigitVariableSelectMax of 2, the third
								// resolved variable row triggers the warning, and the maximum is
								// passed as a format argument for the message.
								nVariableCount++;
								if (nVariableCount > Manager.InputSetting.CheckDigitVariableSelectMax)
								{
									MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_OverVariableSelect, Manager.InputSetting.CheckDigitVariableSelectMax), MessageBoxButton.OK);
									Keyboard.Focus(grdView);
									if (grdView.SetGridFocus(oItem))
									{
										grdView.FocusedColumn = colData;
										grdView.ShowEditor();
									}

									return true;
								}
								// The variable's defined length becomes the upper bound for this
								// row's StartPos and EndPos.
								length = oLoadItem.Length;
								break;
							}

						default:
							// Any item type other than Fixed or Variable stops validation with an
							// exception instead of a warning.
							throw new InvalidOperationException();
					}

					// Each position is checked against the row's source length, and LibUI supplies
					// the message text. StartPos is checked first, so a row with both positions
					// wrong reports StartPos.
					if (LibUI.ValidateNumber(oItem.StartPos, nStartPos, nEndPos, nStartPos, length, GetString(Const.ResourceKeys.ItemName.StartPos), out strMessage) != EnumValidateResult.OK)
					{
						MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colStartPos;
							grdView.ShowEditor();
						}

						return true;
					}
					if (LibUI.ValidateNumber(oItem.EndPos, nStartPos, nEndPos, nStartPos, length, GetString(Const.ResourceKeys.ItemName.EndPos), out strMessage) != EnumValidateResult.OK)
					{
						MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colEndPos;
							grdView.ShowEditor();
						}

						return true;
					}
					// Each position can be valid on its own while the range is reversed. For
					// example, StartPos 4 with EndPos 2 passes both checks above and is caught
					// here, and the Start column is focused.
					if (oItem.StartPos > oItem.EndPos)
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosMismatchError), MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colStartPos;
							grdView.ShowEditor();
						}

						return true;
					}
                }
				// Reached only when every row passed, so the type is applied only to a list that
				// validated.
				MyDataVariable.SetCheckDigitType(m_IsQRParity);
			}
			else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
			{
				// The Input and PrintNumber modes run the same sequence against input items. Here
				// a text-box error returns without moving focus.
				if (txtModulas.ShowMessageBox())
				{
					return true;
				}
				if (txtWeight.ShowMessageBox())
				{	
					return true;
				}
				if (MyDataInput.Items.Count() <= 1)
				{
					MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NoItemError), MessageBoxButton.OK);
					Keyboard.Focus(grdView);
					return true;
				}
				int i = 0;
				// Counts resolved input rows against CheckDigitInputSelectMax, in the same way as
				// the variable count above.
				int nInputCount = 0;
				foreach (CheckDigitItemInput oItem in MyDataInput.Items)
				{
					i++;
					if (oItem == null)
						continue;

					int nMaxCount;
					int length = 0;
					switch (oItem.ItemType)
					{
						case EnumCheckDigitItemType.Fixed:
							if (string.IsNullOrEmpty(oItem.FixedData))
							{
								MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FixedDataEmptyError), MessageBoxButton.OK);
								Keyboard.Focus(grdView);
								if (grdView.SetGridFocus(oItem))
								{
									grdView.FocusedColumn = colData;
									grdView.ShowEditor();
								}
								return true;
							}
							MLEncoding encoding = new MLEncoding(Manager.File.CodePageName);
							length = encoding.LenB(oItem.FixedData);
							break;

						case EnumCheckDigitItemType.Variable:
							// In these modes a Variable-type row refers to an input item through
							// ObjectID. A null ObjectID means nothing has been chosen yet.
							if (oItem.ObjectID == null)
							{
								MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InputEmptyError), MessageBoxButton.OK);
								Keyboard.Focus(grdView);
								if (grdView.SetGridFocus(oItem))
								{
									grdView.FocusedColumn = colData;
									grdView.ShowEditor();
								}
								return true;
							}
							Input.Data.Input oLoadItem = null;
							if (Manager.Input.GetInputItem(oItem.ObjectID, out oLoadItem) == false)
							{
								MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InputSelectError), MessageBoxButton.OK);
								Keyboard.Focus(grdView);
								if (grdView.SetGridFocus(oItem))
								{
									grdView.FocusedColumn = colData;
									grdView.ShowEditor();
								}
								return true;
							}
							nInputCount++;
							// The maximum is read once into nMaxCount so that the same value is
							// compared and shown in the message.
							nMaxCount = Manager.InputSetting.CheckDigitInputSelectMax;
							if (nInputCount > nMaxCount)
							{
								MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_OverInputSelect, nMaxCount), MessageBoxButton.OK);
								Keyboard.Focus(grdView);
								if (grdView.SetGridFocus(oItem))
								{
									grdView.FocusedColumn = colData;
									grdView.ShowEditor();
								}

								return true;
							}

							// The input item's InputLength bounds this row's positions, just as a
							// variable's Length does in Variable mode.
							length = oLoadItem.InputLength;
							break;

						default:
							throw new InvalidOperationException();
					}

					if (LibUI.ValidateNumber(oItem.StartPos, nStartPos, nEndPos, nStartPos, length, GetString(Const.ResourceKeys.ItemName.StartPos), out strMessage) != EnumValidateResult.OK)
					{
						MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colStartPos;
							grdView.ShowEditor();
						}

						return true;
					}
					if (LibUI.ValidateNumber(oItem.EndPos, nStartPos, nEndPos, nStartPos, length, GetString(Const.ResourceKeys.ItemName.EndPos), out strMessage) != EnumValidateResult.OK)
					{
						MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colEndPos;
							grdView.ShowEditor();
						}

						return true;
					}
					if (oItem.StartPos > oItem.EndPos)
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosMismatchError), MessageBoxButton.OK);
						Keyboard.Focus(grdView);
						if (grdView.SetGridFocus(oItem))
						{
							grdView.FocusedColumn = colStartPos;
							grdView.ShowEditor();
						}

						return true;
					}
				}
				MyDataInput.SetCheckDigitType(m_IsQRParity);
			}
			// Also reached when EditObjectType matches none of the modes, in which case nothing is
			// validated.
			return false;
		}

        /// <summary>
        /// チェックディジットの種類一覧の作成
        /// </summary>
        /// <returns></returns>
        private List<ItemTypeString> CreateItemTypeList()
        {
            // Builds one entry per EnumCheckDigitItemType value, in enum order, for the Item Type
            // combo. The label comes from the enum's display-string attribute.
            List<ItemTypeString> lstString = new List<ItemTypeString>();
            string strTypeString = string.Empty;
            string strSortTypeString = string.Empty;
            int nTypeCode;

            foreach (EnumCheckDigitItemType item in Enum.GetValues(typeof(EnumCheckDigitItemType)))
            {
                strTypeString = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCheckDigitItemType), (Enum)item);
                // In the input-based modes the Variable type refers to an input item, so its label
                // is replaced with the InputItem resource text.
                if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    if (item == EnumCheckDigitItemType.Variable)
                    {
                        strTypeString = GetString(Const.ResourceKeys.ItemName.InputItem);
                    }
                }
                // For the MLSort application, each value is cast by its number to
                // EnumCheckDigitItemTypeSort to get an alternate label, so the two enums must
                // share numeric values. In other applications SortTypeString stays empty.
                if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
                {
                    nTypeCode = (int)item;
                    strSortTypeString = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCheckDigitItemTypeSort), (Enum)(EnumCheckDigitItemTypeSort)nTypeCode);
                }
                lstString.Add(new ItemTypeString { 
                    CheckDigitItemType = item,
                    TypeString = strTypeString,
                    SortTypeString = strSortTypeString
                });
            }

            return lstString;
        }

        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes any open popup from the bar manager, such as the context menu, before a
            // command changes the rows.
            dxbManager.CloseAllPopups();
        }
        #region イベント

        /// <summary>
        /// Prepares a newly assigned settings object: it creates a missing item list and appends
        /// the null placeholder unless one already exists or the list is full. For example, with
        /// CheckDigitItemMax of 5, a list holding 5 real items gets no placeholder, so no new row
        /// can be typed.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable == null)
                {
                    return;
                }
                if (MyDataVariable.Items == null)
                {
                    MyDataVariable.Items = new ArrayOfCheckDigitItemVariable();
                }
                if (!MyDataVariable.Items.Contains(null) && (MyDataVariable.Items.Count < Manager.InputSetting.CheckDigitItemMax))
                {
                    MyDataVariable.Items.Add(null);
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput == null)
                {
                    return;
                }
                if (MyDataInput.Items == null)
                {
                    MyDataInput.Items = new ArrayOfCheckDigitItemInput();
                }
                if (!MyDataInput.Items.Contains(null) && (MyDataInput.Items.Count < Manager.InputSetting.CheckDigitItemMax))
                {
                    MyDataInput.Items.Add(null);
                }
            }

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // The grid is bound to the variable item list directly. CustomUnboundColumnData
                // then maps each list index back to its item.
                grdCtrl.ItemsSource = MyDataVariable.Items;
            }
        }

        #region グリッドコントロールイベント

        /// <summary>
        /// Supplies and stores the values of the unbound columns. For each request it fetches the
        /// row object by list index. A null row is the placeholder and gets an empty or blank
        /// value, and writes to it are ignored.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.Name == colNumber.Name && e.IsGetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is CheckDigitItemVariable)
                    {
                        // Real rows show their 1-based visible position, so the third visible row
                        // shows 3. The placeholder row shows "*".
                        e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                    }
                    else
                    {
                        e.Value = "*";
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is CheckDigitItemInput)
                    {
                        e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                    }
                    else
                    {
                        e.Value = "*";
                    }
                }
            }
            else if (e.Column.Name == colItemType.Name && e.IsGetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        // The cell shows the ItemTypeString that matches the item's type, so the
                        // combo displays its label. If there is no list or no match, e.Value is
                        // left as the grid supplied it.
                        var oItemType = CheckDigitItemTypeItems != null ? CheckDigitItemTypeItems.FirstOrDefault(type => type.CheckDigitItemType == oItem.ItemType) : null;
                        if (oItemType != null)
                        {
                            e.Value = oItemType;
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        var oItemType = CheckDigitItemTypeItems != null ? CheckDigitItemTypeItems.FirstOrDefault(type => type.CheckDigitItemType == oItem.ItemType) : null;
                        if (oItemType != null)
                        {
                            e.Value = oItemType;
                        }
                    }
                }
            }
            else if (e.Column.Name == colItemType.Name && e.IsSetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    // Only the type code from the chosen ItemTypeString is stored. Data and
                    // positions are not changed here.
                    if (oItem != null && e.Value is ItemTypeString)
                    {
                        oItem.ItemType = (e.Value as ItemTypeString).CheckDigitItemType;
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem != null && e.Value is ItemTypeString)
                    {
                        oItem.ItemType = (e.Value as ItemTypeString).CheckDigitItemType;
                    }
                }
            }
            else if (e.Column.Name == colData.Name && e.IsGetData)
            {
                // For fixed text the Data cell shows the text. For a variable row it shows the
                // variable's name when the number still resolves, and otherwise an empty string.
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem == null)
                    {
                        e.Value = string.Empty;
                    }
                    else
                    {
                        switch (oItem.ItemType)
                        {
                            case EnumCheckDigitItemType.Fixed:
                                e.Value = oItem.FixedData;
                                break;

                            case EnumCheckDigitItemType.Variable:
                                {
                                    if (oItem.Number != null)
                                    {
                                        VariableItem targetVariable;
                                        if (Manager.Variable.GetVariable(oItem.Number, out targetVariable))
                                        {
                                            e.Value = targetVariable.Name;
                                        }
                                        else
                                        {
                                            e.Value = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        e.Value = string.Empty;
                                    }
                                    break;
                                }
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem == null)
                    {
                        e.Value = string.Empty;
                    }
                    else
                    {
                        switch (oItem.ItemType)
                        {
                            case EnumCheckDigitItemType.Fixed:
                                e.Value = oItem.FixedData;
                                break;

                            // The input item is looked up by ObjectID. An unresolved or unset
                            // reference shows an empty string.
                            case EnumCheckDigitItemType.Variable:
                                Input.Data.Input targetInput;
                                if (Manager.Input.GetInputItem(oItem.ObjectID, out targetInput))
                                {
                                    e.Value = targetInput.Name;
                                }
                                else
                                {
                                    e.Value = string.Empty;
                                }
                                break;
                        }
                    }
                }
            }
            else if (e.Column.Name == colData.Name && e.IsSetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem != null)
                    {
                        switch (oItem.ItemType)
                        {
                            case EnumCheckDigitItemType.Fixed:
                                // Entering fixed text resets the range to cover the whole text.
                                // For example, if LenB reports 3 for the new text, StartPos
                                // becomes 1 and EndPos becomes 3.
                                oItem.FixedData = e.Value as string;
                                oItem.StartPos = 1;
                                MLEncoding encoding = new MLEncoding(Manager.File.CodePageName);
                                oItem.EndPos = encoding.LenB(oItem.FixedData);
                                break;

                            case EnumCheckDigitItemType.Variable:
                                // The chosen variable is read from the active combo editor, not
                                // from e.Value. If the active editor is not a ComboBoxEdit, the
                                // row is left unchanged.
                                if (grdView.ActiveEditor is ComboBoxEdit)
                                {
                                    ComboBoxEdit activeEditor = grdView.ActiveEditor as ComboBoxEdit;

                                    if (activeEditor.SelectedIndex >= 0 && (activeEditor.SelectedItem is ComboBoxContent))
                                    {
                                        VariableItem variable = (activeEditor.SelectedItem as ComboBoxContent).GetValue() as VariableItem;
                                        // A copy of the variable's number is stored, and the range
                                        // is reset to the variable's full length: a variable of
                                        // length 8 gives 1 to 8.
                                        oItem.Number = variable.Number.Clone() as Common.Variable.Data.VariableNumber;
                                        oItem.StartPos = 1;
                                        oItem.EndPos = variable.Length;
                                    }
                                    else
                                    {
                                        // With no selection the reference is cleared and the range
                                        // collapses to 1 to 1.
                                        oItem.Number = null;
                                        oItem.StartPos = 1;
                                        oItem.EndPos = 1;
                                    }
                                }
                                break;
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem != null)
                    {
                        switch (oItem.ItemType)
                        {
                            case EnumCheckDigitItemType.Fixed:
                                oItem.FixedData = e.Value as string;
                                oItem.StartPos = 1;
                                MLEncoding encoding = new MLEncoding(Manager.File.CodePageName);
                                oItem.EndPos = encoding.LenB(oItem.FixedData);
                                break;

                            case EnumCheckDigitItemType.Variable:
                                if (grdView.ActiveEditor is ComboBoxEdit)
                                {
                                    ComboBoxEdit activeEditor = grdView.ActiveEditor as ComboBoxEdit;
                                    if (activeEditor.SelectedIndex >= 0 && (activeEditor.SelectedItem is ComboBoxContent))
                                    {
                                        Input.Data.Input input = (activeEditor.SelectedItem as ComboBoxContent).GetValue() as Input.Data.Input;
                                        oItem.ObjectID = input.ObjectID;
                                        oItem.StartPos = 1;
                                        oItem.EndPos = input.InputLength;
                                    }
                                    else
                                    {
                                        oItem.ObjectID = null;
                                        oItem.StartPos = 1;
                                        oItem.EndPos = 1;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else if (e.Column.Name == colLength.Name && e.IsGetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        // The Length column is computed by the item itself through GetLength with
                        // the file's code page, and it is never written.
                        e.Value = oItem.GetLength(Manager.File.CodePageName);
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        e.Value = oItem.GetLength(Manager.File.CodePageName);
                    }
                }
            }
            else if (e.Column.Name == colStartPos.Name && e.IsGetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        // A zero length shows the position as a blank cell instead of a number.
                        if (oItem.GetLength(Manager.File.CodePageName) == 0)
                        {
                            e.Value = null;
                        }
                        else
                        {
                            e.Value = oItem.StartPos;
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        if (oItem.GetLength(Manager.File.CodePageName) == 0)
                        {
                            e.Value = null;
                        }
                        else
                        {
                            e.Value = oItem.StartPos;
                        }
                    }
                }
            }
            else if (e.Column.Name == colStartPos.Name && e.IsSetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem != null)
                    {
                        // A cleared cell resets StartPos to 1. Text that does not parse as an int
                        // leaves the old value in place.
                        if (e.Value != null)
                        {
                            int nValue;
                            if (int.TryParse(e.Value.ToString(), out nValue))
                            {
                                oItem.StartPos = nValue;
                            }
                        }
                        else
                        {
                            oItem.StartPos = 1;
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem != null)
                    {
                        if (e.Value != null)
                        {
                            int nValue;
                            if (int.TryParse(e.Value.ToString(), out nValue))
                            {
                                oItem.StartPos = nValue;
                            }
                        }
                        else
                        {
                            oItem.StartPos = 1;
                        }
                    }
                }
            }
            else if (e.Column.Name == colEndPos.Name && e.IsGetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        if (oItem.GetLength(Manager.File.CodePageName) == 0)
                        {
                            e.Value = null;
                        }
                        else
                        {
                            e.Value = oItem.EndPos;
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem == null)
                    {
                        e.Value = null;
                    }
                    else
                    {
                        if (oItem.GetLength(Manager.File.CodePageName) == 0)
                        {
                            e.Value = null;
                        }
                        else
                        {
                            e.Value = oItem.EndPos;
                        }
                    }
                }
            }
            else if (e.Column.Name == colEndPos.Name && e.IsSetData)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    CheckDigitItemVariable oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemVariable;
                    if (oItem != null)
                    {
                        if (e.Value != null)
                        {
                            int nValue;
                            if (int.TryParse(e.Value.ToString(), out nValue))
                            {
                                oItem.EndPos = nValue;
                            }
                        }
                        else
                        {
                            // A cleared End cell resets EndPos to the full source length, so the
                            // range runs to the end of the data.
                            oItem.EndPos = oItem.GetLength(Manager.File.CodePageName);
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    CheckDigitItemInput oItem = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as CheckDigitItemInput;
                    if (oItem != null)
                    {
                        if (e.Value != null)
                        {
                            int nValue;
                            if (int.TryParse(e.Value.ToString(), out nValue))
                            {
                                oItem.EndPos = nValue;
                            }
                        }
                        else
                        {
                            oItem.EndPos = oItem.GetLength(Manager.File.CodePageName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a cell may open an editor. On the placeholder row only the Item Type
        /// column can be edited, so a new row starts by choosing its type. On real rows the
        /// position cells open only when the item's CanPos allows it.
        /// </summary>
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
			if (e.Row == null)
			{
				if (e.Column.Name == colData.Name || e.Column.Name == colStartPos.Name || e.Column.Name == colEndPos.Name)
				{
					e.Cancel = true;
				}
			}
			else
			{
				if (e.Column.Name == colStartPos.Name || e.Column.Name == colEndPos.Name)
				{
					if (EditObjectType == EnumEditObjectType.Variable)
					{
                        if (!(e.Row as CheckDigitItemVariable).CanPos)
                        {
                            e.Cancel = true;
                        }
                    }
					else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
					{
                        if (!(e.Row as CheckDigitItemInput).CanPos)
                        {
                            e.Cancel = true;
                        }
                    }
				}
			}
			// In Variable mode, opening the editor on the focused cell saves an undo snapshot
			// before any change, and remembers the row for grdView_CellValueChanged.
			if (EditObjectType == EnumEditObjectType.Variable)
			{
				if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
				{
					m_oEditObject = e.Row;
					DialogUndoRedoManager.Backup(this);
				}
			}
		}

        /// <summary>
        /// Sets up the editor that has just opened. Position spinners are limited to the range from
        /// 1 up to the row's source length, and the combo editors get their item lists.
        /// </summary>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            int nStartPos = 1;

            if (e.Column.Name == colStartPos.Name || e.Column.Name == colEndPos.Name)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    if (e.Row is CheckDigitItemVariable && e.Editor is SpinEdit)
                    {
                        CheckDigitItemVariable oItem = e.Row as CheckDigitItemVariable;
                        if (oItem.CanPos)
                        {
                            (e.Editor as SpinEdit).MinValue = nStartPos;
                            (e.Editor as SpinEdit).MaxValue = oItem.GetLength(Manager.File.CodePageName);
                        }
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    if (e.Row is CheckDigitItemInput && e.Editor is SpinEdit)
                    {
                        CheckDigitItemInput oItem = e.Row as CheckDigitItemInput;
                        if (oItem.CanPos)
                        {
                            (e.Editor as SpinEdit).MinValue = nStartPos;
                            (e.Editor as SpinEdit).MaxValue = oItem.GetLength(Manager.File.CodePageName);
                        }
                    }
                }
            }
            else if (e.Column.Name == colItemType.Name)
            {
                ComboBoxEdit cmbEditor = e.Editor as ComboBoxEdit;
                if (cmbEditor != null)
                {
                    // The combo lists are assigned each time an editor opens, so they pick up the
                    // current content of the dependency properties.
                    cmbEditor.ItemsSource = CheckDigitItemTypeItems;
                }
            }
            else if (e.Column.Name == colData.Name)
            {
                ComboBoxEdit cmbEditor = e.Editor as ComboBoxEdit;
                if (cmbEditor != null)
                {
                    cmbEditor.ItemsSource = ObjectStringItems;
                }
            }
        }

        /// <summary>
        /// Reacts while a cell is being edited, and only once the control is loaded. It turns the
        /// placeholder into a real row on first input, and pushes edits that change other columns
        /// into the data at once.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                // The first value typed on the placeholder: it had no prior value and no row
                // object, and the focused row is the last visible one.
                if (e.OldValue == null && e.Value != null && e.Row == null && grdView.FocusedRowHandle >= grdCtrl.VisibleRowCount - 1)
                {
                    if (EditObjectType == EnumEditObjectType.Variable)
                    {
                        if (MyDataVariable.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                        {
                            CheckDigitItemVariable oAddItem = new CheckDigitItemVariable();
                            // A new item goes just before the placeholder, which stays last. For
                            // example, [A, B, null] becomes [A, B, new, null], and VisibleRowCount
                            // - 2 selects the new row.
                            MyDataVariable.Items.Insert(MyDataVariable.Items.Count - 1, oAddItem);
                            grdView.ClearSelection();
                            grdView.SelectRow(grdCtrl.VisibleRowCount - 2);
                            grdView.PostEditor();
                        }
                        else if (MyDataVariable.Items.Contains(null))
                        {
                            // At the limit the placeholder is replaced instead. With a maximum of
                            // 3, [A, B, null] becomes [A, B, new] and focus moves to the new last
                            // item.
                            MyDataVariable.Items.Remove(null);
                            MyDataVariable.Items.Add(new CheckDigitItemVariable());
                            grdView.SetGridFocus(MyDataVariable.Items[MyDataVariable.Items.Count - 1]);
                            grdView.PostEditor();
                        }
                    }
                    else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                    {
                        if (MyDataInput.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                        {
                            CheckDigitItemInput oAddItem = new CheckDigitItemInput();
                            MyDataInput.Items.Insert(MyDataInput.Items.Count - 1, oAddItem);
                            grdView.ClearSelection();
                            grdView.SelectRow(grdCtrl.VisibleRowCount - 2);
                        }
                        else if (MyDataInput.Items.Contains(null))
                        {
                            MyDataInput.Items.Remove(null);
                            MyDataInput.Items.Add(new CheckDigitItemInput());
                            grdView.SetGridFocus(MyDataInput.Items[MyDataInput.Items.Count - 1]);
                        }
                    }
                }

                // Changing the type, the positions or a variable reference alters the values that
                // other columns derive. So the edit is posted and the grid refreshed to redraw
                // Length, Data and positions.
                if (e.Row != null && e.OldValue != e.Value)
                {
                    if (EditObjectType == EnumEditObjectType.Variable)
                    {
                        if (e.Row is CheckDigitItemVariable)
                        {
                            CheckDigitItemVariable oItem = e.Row as CheckDigitItemVariable;
                            if (e.Column == colItemType || e.Column == colStartPos || e.Column == colEndPos)
                            {
                                grdView.PostEditor();
                                grdCtrl.RefreshData();
                            } 
                            else if (e.Column == colData && (oItem.ItemType == EnumCheckDigitItemType.Variable))
                            {
                                grdView.PostEditor();
                                grdCtrl.RefreshData();
                            }
                        }
                    }
                    else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                    {
                        if (e.Row is CheckDigitItemInput)
                        {
                            CheckDigitItemInput oItem = e.Row as CheckDigitItemInput;
                            if (e.Column == colItemType || e.Column == colStartPos || e.Column == colEndPos)
                            {
                                grdView.PostEditor();
                                grdCtrl.RefreshData();
                            }
                            else if (e.Column == colData && (oItem.ItemType == EnumCheckDigitItemType.Variable))
                            {
                                grdView.PostEditor();
                                grdCtrl.RefreshData();
                            }
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Records undo steps for value changes in Variable mode only. It skips the commit while
        /// DialogUndoRedoManager.IsRun is true.
        /// </summary>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // No edit row has been recorded yet, so this first change is committed and the
                // focused row is remembered. Later changes go through the comparison below.
                if (m_oEditObject == null && e.Value != null && e.Value != e.OldValue)
                {
                    if (!(DialogUndoRedoManager.IsRun(this)))
                    {
                        DialogUndoRedoManager.Commit(this);
                    }
                    if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
                    {
                        m_oEditObject = e.Row;
                    }
                    return;
                }
                // The != test compares references, so two boxed equal numbers still pass it. The
                // Equals calls below then filter out changes that leave the value the same.
                if (e.Value != e.OldValue)
                {
                    if (e.OldValue != null)
                    {
                        if (!(e.OldValue.Equals((e.Value))) && !(DialogUndoRedoManager.IsRun(this)))
                        {
                            DialogUndoRedoManager.Commit(this);
                        }
                    }
                    else
                    {
                        if (e.Value != null && !(e.Value.Equals(e.OldValue)) && !(DialogUndoRedoManager.IsRun(this)))
                        {
                            DialogUndoRedoManager.Commit(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Delete key runs the delete command for the selected rows, unless a cell editor is
        /// open, in which case the key goes to the editor.
        /// </summary>
        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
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

        #endregion

        #region コンテキストメニュー

        #region 項目の追加

        /// <summary>
        /// Adds a blank item through the table view while there is room. At the limit it replaces
        /// the placeholder with a blank item instead. Only Variable mode wraps the change in an
        /// undo Backup and Commit.
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Any open cell editor is closed first so that the list is not changed under an edit
            // in progress.
            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                {
                    CheckDigitItemVariable oAddItem = new CheckDigitItemVariable();
                    DialogUndoRedoManager.Backup(this);
                    // The insert position is left to MlTableView.InsertRow with the Insert
                    // trigger.
                    grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oAddItem);
                    DialogUndoRedoManager.Commit(this);
                }
                else
                {
                    // At the limit, a list that still has its placeholder gives that slot to a
                    // real item, so no placeholder remains. A full list without one is left
                    // unchanged.
                    if (MyDataVariable.Items.Contains(null))
                    {
                        DialogUndoRedoManager.Backup(this);
                        MyDataVariable.Items.Remove(null);
                        MyDataVariable.Items.Add(new CheckDigitItemVariable());
                        DialogUndoRedoManager.Commit(this);
                    }
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                {
                    CheckDigitItemInput oAddItem = new CheckDigitItemInput();
                    grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oAddItem);
                }
                else
                {
                    if (MyDataInput.Items.Contains(null))
                    {
                        MyDataInput.Items.Remove(null);
                        MyDataInput.Items.Add(new CheckDigitItemInput());
                    }
                }
            }
        }

        /// <summary>
        /// Enabled only when the selected row is the focused row and the list can take one more
        /// real item.
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdView.IsEqualSelectedRowFocusedRow()) return;

            object oEditRow;
            if (!grdView.GetSelectedItem(out oEditRow)) return;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable == null || MyDataVariable.Items == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemVariable))
                {
                    return;
                }
                // Without a placeholder, every entry counts as a real item, so the count must be
                // below the maximum.
                if (!MyDataVariable.Items.Contains(null))
                {
                    if (MyDataVariable.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                    {
                        e.CanExecute = true;
                    }
                }
                else
                {
                    // With a placeholder, the count includes the null entry, so a count equal to
                    // the maximum still has a slot to fill. With a maximum of 3, [A, B, null] is
                    // allowed.
                    if (MyDataVariable.Items.Count <= Manager.InputSetting.CheckDigitItemMax)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput == null || MyDataInput.Items == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemInput))
                {
                    return;
                }
                if (!MyDataInput.Items.Contains(null))
                {
                    if (MyDataInput.Items.Count < Manager.InputSetting.CheckDigitItemMax)
                    {
                        e.CanExecute = true;
                    }
                }
                else
                {
                    if (MyDataInput.Items.Count <= Manager.InputSetting.CheckDigitItemMax)
                    {
                        e.CanExecute = true;
                    }
                }
            }

        }

        #endregion

        #region 項目の削除

        /// <summary>
        /// Deletes the selected real rows; placeholder rows are filtered out first. Then the
        /// placeholder is restored if it is missing and there is room. For example, with a maximum
        /// of 3, deleting B from [A, B, C] leaves [A, C], which gains a trailing null.
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                System.Collections.Generic.List<CheckDigitItemVariable> lstItems = new System.Collections.Generic.List<CheckDigitItemVariable>();
                foreach (CheckDigitItemVariable oItem in grdView.SelectedRows)
                {
                    if (oItem != null)
                    {
                        lstItems.Add(oItem);
                    }
                }

                DialogUndoRedoManager.Backup(this);
                grdView.DeleteRow(lstItems);

                // A list filled to the maximum has no placeholder, so removing rows must bring it
                // back for new input.
                if (!MyDataVariable.Items.Contains(null) && (MyDataVariable.Items.Count < Manager.InputSetting.CheckDigitItemMax))
                {
                    MyDataVariable.Items.Add(null);
                }
                DialogUndoRedoManager.Commit(this);
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                System.Collections.Generic.List<CheckDigitItemInput> lstItems = new System.Collections.Generic.List<CheckDigitItemInput>();
                foreach (CheckDigitItemInput oItem in grdView.SelectedRows)
                {
                    if (oItem != null)
                    {
                        lstItems.Add(oItem);
                    }
                }
                grdView.DeleteRow(lstItems);

                if (!MyDataInput.Items.Contains(null) && (MyDataInput.Items.Count < Manager.InputSetting.CheckDigitItemMax))
                {
                    MyDataInput.Items.Add(null);
                }
            }
        }

        /// <summary>
        /// Enabled for a single selected real row, or for any selection of two or more rows. In
        /// that case any placeholder among them is skipped when the command runs.
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (grdView.SelectedRows == null) return;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable == null || MyDataVariable.Items == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemVariable))
                {
                    return;
                }

                System.Collections.Generic.List<CheckDigitItemVariable> lstItems = new System.Collections.Generic.List<CheckDigitItemVariable>();
                foreach (CheckDigitItemVariable oItem in grdView.SelectedRows)
                {
                    lstItems.Add(oItem);
                }

                // A single selection that is just the placeholder has nothing to delete.
                if (lstItems.Count == 1)
                {
                    if (lstItems[0] != null)
                    {
                        e.CanExecute = true;
                    }
                }
                else if (lstItems.Count > 1)
                {
                    e.CanExecute = true;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput == null || MyDataInput.Items == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemInput))
                {
                    return;
                }

                System.Collections.Generic.List<CheckDigitItemInput> lstItems = new System.Collections.Generic.List<CheckDigitItemInput>();
                foreach (CheckDigitItemInput oItem in grdView.SelectedRows)
                {
                    lstItems.Add(oItem);
                }

                if (lstItems.Count == 1)
                {
                    if (lstItems[0] != null)
                    {
                        e.CanExecute = true;
                    }
                }
                else if (lstItems.Count > 1)
                {
                    e.CanExecute = true;
                }
            }
        }

        #endregion

        #region 項目の上へ移動

        /// <summary>
        /// Moves the selected item one step toward the start of the list through the list's Up
        /// method. Only Variable mode records an undo step.
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            
            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            object oEditRow;
            if (grdView.GetSelectedItem(out oEditRow))
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    DialogUndoRedoManager.Backup(this);
                    MyDataVariable.Items.Up(oEditRow as CheckDigitItemVariable);
                    DialogUndoRedoManager.Commit(this);
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    MyDataInput.Items.Up(oEditRow as CheckDigitItemInput);
                }
            }
        }

        /// <summary>
        /// Enabled only for a single real item that is focused and selected and is not already
        /// first in the list.
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdView.IsEqualSelectedRowFocusedRow()) return;

            object oEditRow;
            if (!grdView.GetSelectedItem(out oEditRow)) return;

            if (oEditRow == null) return;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemVariable))
                {
                    return;
                }
                if (!(oEditRow is CheckDigitItemVariable))
                {
                    return;
                }
                // The first entry cannot move up. The placeholder is rejected earlier, because a
                // null oEditRow has already returned.
                if (oEditRow.Equals(MyDataVariable.Items[0]))
                {
                    return;
                }
                e.CanExecute = true;
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemInput))
                {
                    return;
                }
                if (!(oEditRow is CheckDigitItemInput))
                {
                    return;
                }
                if (oEditRow.Equals(MyDataInput.Items[0]))
                {
                    return;
                }
                e.CanExecute = true;
            }
        }

        #endregion

        #region 項目の下へ移動

        /// <summary>
        /// Moves the selected item one step toward the end of the list through Down. Only Variable
        /// mode records an undo step.
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            
            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            object oEditRow;
            if (grdView.GetSelectedItem(out oEditRow))
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    DialogUndoRedoManager.Backup(this);
                    MyDataVariable.Items.Down(oEditRow as CheckDigitItemVariable);
                    DialogUndoRedoManager.Commit(this);
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    MyDataInput.Items.Down(oEditRow as CheckDigitItemInput);
                }
            }
        }

        /// <summary>
        /// Enabled only for a single real item that is focused and selected and is not already the
        /// last real item.
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdView.IsEqualSelectedRowFocusedRow()) return;

            object oEditRow;
            if (!grdView.GetSelectedItem(out oEditRow)) return;

            if (oEditRow == null) return;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (MyDataVariable == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemVariable))
                {
                    return;
                }
                if (!(oEditRow is CheckDigitItemVariable))
                {
                    return;
                }
                // When the placeholder is present, the last real item sits at Count - 2. For
                // example, in [A, B, null], B cannot move down below the placeholder.
                if (MyDataVariable.Items.Contains(null))
                {
                    if (MyDataVariable.Items.Count >= 2)
                    {
                        if (!(oEditRow.Equals(MyDataVariable.Items[MyDataVariable.Items.Count - 2])))
                        {
                            e.CanExecute = true;
                        }
                    }
                }
                else
                {
                    if (!(oEditRow.Equals(MyDataVariable.Items[MyDataVariable.Items.Count - 1])))
                    {
                        e.CanExecute = true;
                    }
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (MyDataInput == null)
                {
                    return;
                }
                if (!(grdCtrl.ItemsSource is ArrayOfCheckDigitItemInput))
                {
                    return;
                }
                if (!(oEditRow is CheckDigitItemInput))
                {
                    return;
                }
                if (MyDataInput.Items.Contains(null))
                {
                    if (MyDataInput.Items.Count >= 2)
                    {
                        if (!(oEditRow.Equals(MyDataInput.Items[MyDataInput.Items.Count - 2])))
                        {
                            e.CanExecute = true;
                        }
                    }
                }
                else
                {
                    if (!(oEditRow.Equals(MyDataInput.Items[MyDataInput.Items.Count - 1])))
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Together with Updated, brackets a change made in a control outside the grid as one undo
        /// step.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);
        }

        /// <summary>
        /// A change of check digit type first resets the type's default values, so the reset
        /// becomes part of the same undo step as the type change.
        /// </summary>
        private void Updated(object sender, EventArgs e)
        {
            if (sender.Equals(cmbCheckDigitType))
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    MyDataVariable.SetCheckDigitTypeDefaultValue();
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    MyDataInput.SetCheckDigitTypeDefaultValue();
                }
            }
            DialogUndoRedoManager.Commit(this);
        }
        /// <summary>
        /// The modulus must pass LibUI's digit check. The field name is passed for the message, and
        /// the check runs only once the control is loaded.
        /// </summary>
        private void txtModulas_Validate(object sender, ValidationEventArgs e)
        {
            if (this.IsLoaded)
            {
                string strMessage;
                if (LibUI.ValidateString(e.Value, false, null, null, EnumValidateType.Digit, GetString(Const.ResourceKeys.ItemName.Modulas), out strMessage) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(strMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// The weight uses the same digit check, but an Empty result is accepted, so the field may
        /// be left blank.
        /// </summary>
        private void txtWeight_Validate(object sender, ValidationEventArgs e)
        {
            if (this.IsLoaded)
            {
                string strMessage;
                EnumValidateResult eResult = LibUI.ValidateString(e.Value, false, null, null, EnumValidateType.Digit, GetString(Const.ResourceKeys.ItemName.Weight), out strMessage);
                if (eResult != EnumValidateResult.OK && eResult != EnumValidateResult.Empty)
                {
                    e.IsValid = false;
                    e.SetError(strMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }
        #endregion
        /// <summary>
        /// The refresh is queued on the dispatcher, so it runs after the collection change
        /// notification has finished rather than during it.
        /// </summary>
        private void OnVariableItemsCollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            this.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                grdCtrl.RefreshData();
            }));
        }
        private void OnInputItemsCollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            this.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                grdCtrl.RefreshData();
            }));
        }
    }
}
