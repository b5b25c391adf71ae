/*
 * Lets the user pick one character from one of three tables (ASCII, Code128 or symbol) held in the
 * application's common settings, and writes the choice into the CharacterSettings object set as
 * the DataContext. The constructor caches the three tables. The Loaded handler fills the code-type
 * combo box and calls ShowGrid once, then sets m_bInitialLoad so that later combo changes rebuild
 * the grid. ShowGrid reuses five fixed grid columns for whichever table is chosen and focuses the
 * row that matches the current setting. The OK button checks the selected row, and for input
 * symbols also the hex text, then stores a clone, calls Definition and closes with DialogResult
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    /// <summary>
    /// 文字選択ダイアログ。
    /// </summary>
    public partial class SelectCharacter : ThemedWindowBase
    {
        #region Dependency

        /// <summary>
        /// Backing dependency property for the code-type list, so the combo box can bind to it; it
        /// is filled in the Loaded handler.
        /// </summary>
        public static readonly DependencyProperty CodeTypeItemsProperty =
            DependencyProperty.Register(
                nameof(CodeTypeItems),
                typeof(List<ComboBoxEditItem>),
                typeof(SelectCharacter));
        /// <summary>
        /// コードタイプ一覧。
        /// </summary>
        public List<ComboBoxEditItem> CodeTypeItems
        {
            get => (List<ComboBoxEditItem>)GetValue(CodeTypeItemsProperty);
            // The setter is private, so only this window replaces the list.
            private set => SetValue(CodeTypeItemsProperty, value);
        }

        #endregion
        #region Control constant data

        /// <summary>
        /// Holds resource keys that are passed to GetString to fetch localized names and warning
        /// texts.
        /// </summary>
        private class Const
        {
            public Const()
            {
            }

            public struct ResourceKeys
            {
                public struct Identifier
                {
                    public const string Name = "Identifier.Name";
                }

                public struct MessageBoxText
                {
                    public const string W_NotSelectedType = "MessageBoxText.W_NotSelectedType";
                    public const string W_NotSelectedRow = "MessageBoxText.W_NotSelectedRow";
                    public const string W_NotInputIdentifier = "MessageBoxText.W_NotInputIdentifier";
                    public const string W_HexString = "MessageBoxText.W_HexString";
                }
            }
        }
        #endregion
        #region Public Member

        /// <summary>
        /// Set to true in the finally block of the Loaded handler, even when that handler returns
        /// early or throws. Until then, combo selection changes do not rebuild the grid; after
        /// that, repeated Loaded events skip setup.
        /// </summary>
        public bool m_bInitialLoad;

        #endregion

        #region Private Member

        /// <summary>
        /// Character tables cached by the constructor. Each stays null if its settings path is
        /// missing, and ShowGrid then binds a null source and skips the row focus.
        /// </summary>
        private ArrayOfCharacterAscii m_oCharacterAscii;
        private ArrayOfCharacterCode128 m_oCharacterCode128;
        private ArrayOfCharacterSymbol m_oCharacterSymbol;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectCharacter()
        {
            InitializeComponent();
            #region ResourcesID
            Title = GetString("Window.Title");
            #endregion
            #region CodePage動的取得

            // Each table is copied only when every object on its path exists, so a missing branch
            // leaves that field null instead of throwing.
            if (MLDesign.Manager.App.CommonSettings != null)
            {
                if (MLDesign.Manager.App.CommonSettings.CharacterInfo != null)
                {
                    if (MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterAscii != null)
                    {
                        m_oCharacterAscii = MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterAscii;
                    }

                    if (MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterCode128 != null)
                    {
                        m_oCharacterCode128 = MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterCode128;
                    }

                    if (MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterSymbol != null)
                    {
                        m_oCharacterSymbol = MLDesign.Manager.App.CommonSettings.CharacterInfo.CharacterSymbol;
                    }
                }
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the DataContext is not a CharacterSettings. The Loaded and DataContextChanged
        /// handlers return early in that case.
        /// </summary>
        private CharacterSettings MyData
        {
            get { return DataContext as CharacterSettings; }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// 設置項目を設定する
        /// </summary>
        /// <param name="nIndex">設置コラム行インデックス 番号</param>
        /// <param name="bVis">表示するかどうか</param>
        /// <param name="nWidth">コラム幅</param>
        /// <param name="sHeader">コラムのヘッダー文字</param>
        /// <param name="sFieldName">コラムのFieldName</param>
        private void SetColumn(int nIndex, bool bVis, double nWidth, string sHeader, string sFieldName)
        {
            // nIndex must be a valid index into grdCtrl.Columns; the switch in ShowGrid uses
            // indexes 0 to 4, so the grid needs at least five columns.
            grdCtrl.Columns[nIndex].Visible = bVis;
            grdCtrl.Columns[nIndex].Width = nWidth;
            grdCtrl.Columns[nIndex].Header = sHeader;
            grdCtrl.Columns[nIndex].FieldName = sFieldName;
        }

        /// <summary>
        /// グリッドの設定、データソースを行う
        /// </summary>
        private void ShowGrid()
        {
            // Leaves the grid unchanged when the combo box has no EnumCharacterType selected, for
            // example before its items are loaded.
            if (cmbCodeType.SelectedValue is not EnumCharacterType enumCharacterType) return;

            switch (enumCharacterType)
            {
                case EnumCharacterType.Ascii:

                    // The hex input area is hidden for ASCII and Code128 and shown only for
                    // Symbol, because only symbol rows go on to the IsInput check in btnOK_Click.
                    grdInput.Visibility = Visibility.Collapsed;
                    #region 設置元のグリッド

                    SetColumn(0, true, 80, GetString("AsciiColChar.FieldName"), "Char");
                    SetColumn(1, true, 100, GetString("AsciiColHex.FieldName"), "HexCode");
                    SetColumn(2, true, 200, GetString("AsciiColNote.FieldName"), "Note");

                    // ASCII uses three columns; columns 3 and 4 are hidden and their field names
                    // cleared so they bind to nothing.
                    SetColumn(3, false, 60, string.Empty, string.Empty);
                    SetColumn(4, false, 60, string.Empty, string.Empty);

                    #endregion

                    #region ソース

                    // The source is replaced, then the list is scanned in order and the first row
                    // whose Char equals the current setting gets focus.
                    grdCtrl.ItemsSource = m_oCharacterAscii;
                    if (MyData.CharacterAscii != null && m_oCharacterAscii != null)
                    {
                        foreach (var item in (grdCtrl.ItemsSource as ArrayOfCharacterAscii))
                        {
                            if (item.Char == MyData.CharacterAscii.Char)
                            {
                                grdView.SetGridFocus(item);
                                break;
                            }
                        }
                    }
                    #endregion
                    break;

                case EnumCharacterType.Code128:


                    grdInput.Visibility = Visibility.Collapsed;
                    #region 設置元のグリッド

                    // Code128 uses all five columns.
                    SetColumn(0, true, 60, GetString("Code128ColNumber.FieldName"), "Number");
                    SetColumn(1, true, 100, GetString("Code128ColCodeA.FieldName"), "CodeA");
                    SetColumn(2, true, 100, GetString("Code128ColCodeB.FieldName"), "CodeB");
                    SetColumn(3, true, 100, GetString("Code128ColCodeC.FieldName"), "CodeC");
                    SetColumn(4, true, 80, GetString("Code128ColData.FieldName"), "Data");
                    #endregion

                    #region ソース

                    grdCtrl.ItemsSource = m_oCharacterCode128;
                    if (MyData.CharacterCode128 != null && m_oCharacterCode128 != null)
                    {
                        foreach (var item in (grdCtrl.ItemsSource as ArrayOfCharacterCode128))
                        {
                            // Code128 rows are matched by Number alone.
                            if (item.Number == MyData.CharacterCode128.Number)
                            {
                                grdView.SetGridFocus(item);
                                break;
                            }
                        }
                    }
                    #endregion

                    break;

                case EnumCharacterType.Symbol:

                    grdInput.Visibility = Visibility.Visible;
                    #region 設置元のグリッド

                    SetColumn(0, true, 120, GetString("SymbolColClass.FieldName"), "Class");
                    SetColumn(1, true, 180, GetString("SymbolColChar.FieldName"), "Char");
                    SetColumn(2, true, 80, GetString("SymbolColData.FieldName"), "Data");
                    SetColumn(3, true, 300, GetString("SymbolColNote.FieldName"), "Note");

                    SetColumn(4, false, 80, string.Empty, string.Empty);
                    #endregion

                    #region ソース

                    grdCtrl.ItemsSource = m_oCharacterSymbol;
                    if (MyData.CharacterSymbol != null && m_oCharacterSymbol != null)
                    {
                        foreach (var item in (grdCtrl.ItemsSource as ArrayOfCharacterSymbol))
                        {
                            // Symbol rows are matched only when both Char and Class equal the
                            // current setting.
                            if (item.Char == MyData.CharacterSymbol.Char && item.Class == MyData.CharacterSymbol.Class)
                            {
                                grdView.SetGridFocus(item);
                                break;
                            }
                        }
                    }
                    #endregion
                    break;
            }

        }

        #endregion

        #region Event Method
        /// <summary>
        /// ウィンドウLoaded
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs on the first Loaded event only.
                if (m_bInitialLoad) return;

                if (MyData == null) return;
                #region コンボボックスのデータソース

                // The combo items are built from the EnumCharacterType values; assigning
                // CodeTypeItems updates the bound combo box.
                var items = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumCharacterType));
                CodeTypeItems = items;
                #endregion

                // グリッドの設定
                ShowGrid();

                cmbCodeType.Focus();
            }
            catch (System.Exception err)
            {
                HandleException(err);
            }
            finally
            {
                // Because this runs on every exit path, a failed or skipped first load is not
                // retried when Loaded fires again.
                m_bInitialLoad = true;
            }

        }
        /// <summary>
        /// DataContextChanged
        /// </summary>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {

                if (MyData == null) return;
                if (MyData.InputValues != null)
                {
                    // Previously entered bytes are shown back as hex text, so reopening the dialog
                    // keeps the earlier identifier.
                    txtIdentifier.EditValue = LibString.ToHexStringFromBytes(MyData.InputValues);
                }
            }
            catch (System.Exception err)
            {
                HandleException(err);
            }
        }
        /// <summary>
        /// CodeTypeコンボBoxを変更
        /// </summary>
        private void cmbCodeType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Ignores selection changes raised while the combo box is filled before the first load
            // finishes; ShowGrid is called there directly.
            if (!m_bInitialLoad) return;
            ShowGrid();

        }
        /// <summary>
        /// 入力テキストをvalidateイベント
        /// </summary>
        private void txtIdentifier_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                string sMessage;
                // The text is checked as HexRFID. An OK result is accepted, and any failure other
                // than LengthError is rejected with the message that ValidateString returns.
                var enumResult = LibUI.ValidateString(e.Value, true, null, null, EnumValidateType.HexRFID, GetString(Const.ResourceKeys.Identifier.Name), out sMessage);
                if (enumResult != EnumValidateResult.OK)
                {
                    if (enumResult != EnumValidateResult.LengthError)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    // A LengthError is tolerated only when the character count is even. For
                    // example, a 3-character entry gives 3 % 2 = 1 and is rejected with the
                    // hex-string warning.
                    if (e.Value.ToString().Length % 2 != 0)
                    {
                        e.IsValid = false;
                        sMessage = GetString(Const.ResourceKeys.MessageBoxText.W_HexString);
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }
                }

                // Reached either on an OK result or on a LengthError with an even length.
                e.IsValid = true;
            }
            catch (System.Exception err)
            {
                // If an exception occurs, e.IsValid is left unchanged.
                HandleException(err);
            }
        }
        /// <summary>
        /// FocusIndex　tabルール
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab handling from the grid is passed to LibUI.MoveFocusTab with the two element
            // groups. Default key handling runs only when that call returns false.
            e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { btnOK, btnCancel }, new UIElement[] { txtIdentifier, cmbCodeType });
        }
        /// <summary>
        /// ウィンドウ閉め
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                object targetObject;
                // With no selected row, the user is warned and focus goes back to the grid.
                if (!grdView.GetSelectedItem(out targetObject))
                {

                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedRow));
                    grdCtrl.Focus();
                    return;
                }

                // The branch is chosen from MyData.CharacterType, not from the combo box value
                // that ShowGrid reads.
                switch (MyData.CharacterType)
                {
                    case EnumCharacterType.Ascii:

                        // A selected row whose type does not match the chosen character type is
                        // treated the same as no selection.
                        if (targetObject is CharacterAscii characterAscii)
                        {
                            // The result of Clone is stored, not the grid row object itself.
                            MyData.CharacterAscii = characterAscii.Clone() as CharacterAscii;
                        }
                        else
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedRow));
                            grdCtrl.Focus();
                            return;
                        }

                        break;

                    case EnumCharacterType.Code128:


                        if (targetObject is CharacterCode128 characterCode128)
                        {
                            MyData.CharacterCode128 = characterCode128.Clone() as CharacterCode128;
                        }
                        else
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedRow));
                            grdCtrl.Focus();
                            return;
                        }
                        break;

                    case EnumCharacterType.Symbol:


                        if (targetObject is CharacterSymbol characterSymbol)
                        {
                            // Only symbols flagged IsInput require identifier text; other symbols
                            // are stored directly and InputValues keeps its earlier value.
                            if (characterSymbol.IsInput)
                            {
                                // DoValidate runs txtIdentifier_Validate even if the user never
                                // edited the box, so an odd-length or invalid value is caught
                                // here.
                                txtIdentifier.DoValidate();
                                if (txtIdentifier.HasValidationError)
                                {
                                    txtIdentifier.ShowMessageBox();
                                    txtIdentifier.Focus();
                                    return;
                                }

                                // Empty or null text is rejected with its own warning, separately
                                // from the validation result.
                                if (txtIdentifier.EditValue == null || string.IsNullOrEmpty(txtIdentifier.EditValue.ToString()))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotInputIdentifier));
                                    txtIdentifier.Focus();
                                    return;
                                }

                                // The hex text is converted to bytes before the symbol itself is
                                // stored.
                                MyData.InputValues = LibString.ToBytesFromHexString(txtIdentifier.EditValue.ToString());
                            }

                            MyData.CharacterSymbol = characterSymbol.Clone() as CharacterSymbol;
                        }
                        else
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedRow));
                            grdCtrl.Focus();
                            return;
                        }
                        break;

                    default:
                        // Any other character type value warns the user and sends focus to the
                        // combo box without closing.
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedType));
                        cmbCodeType.Focus();
                        return;
                }
                // Definition is called only after one of the three cases has stored a value.
                MyData.Definition();

                // DialogResult is set before Close so the caller sees the dialog as accepted.
                DialogResult = true;
                Close();

            }
            catch (System.Exception err)
            {
                HandleException(err, true);
            }
        }
        /// <summary>
        /// ヘルプウィンドウの開閉。
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for this window's HelpId; any failure is passed to HandleException.
                MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (System.Exception err)
            {
                HandleException(err, true);
            }
        }
        #endregion
    }
}
