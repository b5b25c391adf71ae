/*
 * Builds a condition expression as text in a user control. The user picks a variable or input item
 * with start and end positions, a function through its own settings dialog, or an operator button,
 * and each choice is spliced into the expression box at the caret and written to the bound
 * ConditionSettings. EditObjectType decides which items are listed and whether edits are recorded
 * for undo in Variable mode. It must be set before the first Loaded event, because the item lists,
 * headers and captions are built once at that point. Every operator button's CanExecute handler
 * consults CanUseOperator against the current CompareType, so numeric mode offers arithmetic and
 * comparisons while character mode offers only a few tokens. ShowMessageBox parses and checks the
 * whole expression, and the test command runs it before opening TestCalculate with the analyzed
 * condition.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ConditionSettings = TELRIVIA.MLV5.Common.Input.Data.ConditionSettings;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    public partial class SetCondition : LingualUserControl
    {
        #region 定数定義エリア

        /// <summary>
        /// 国際化対応、リソースキー
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Keys passed to GetString; ItemName keys label fields inside LibUI validation
            /// messages, and MessageBoxText keys select the warning shown for each rejected action.
            /// </summary>
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    /// <summary>
                    /// Supplied as the field name argument of LibUI.ValidateNumber and
                    /// LibUI.ValidateString, so a failing start position, end position or
                    /// expression is named in the returned message.
                    /// </summary>
                    public const string StartPos = @"ItemName.StartPos";
                    public const string EndPos = @"ItemName.EndPos";
                    public const string Expression = @"ItemName.Expression";
                }

                public struct MessageBoxText
                {
                    public const string W_NotSelectVariableError = @"MessageBoxText.W_NotSelectVariableError";
                    public const string W_NotSelectInputItemError = @"MessageBoxText.W_NotSelectInputItemError";
                    public const string W_PosRangeError = @"MessageBoxText.W_PosRangeError";
                    public const string W_NotSelectFunctionError = @"MessageBoxText.W_NotSelectFunctionError";
                    public const string W_FunctionDialogError = @"MessageBoxText.W_FunctionDialogError";
                    /// <summary>
                    /// Formatted with two arguments: the caption of the active compare type radio
                    /// button (rdoNum or rdoStr) and the rejected operator token.
                    /// </summary>
                    public const string W_InvalidOperatorWithCompareType = @"MessageBoxText.W_InvalidOperatorWithCompareType";
                    /// <summary>
                    /// Formatted like the operator message but with the rejected function token;
                    /// used by both ShowMessageBox and InsertFunctionCommandExecuted.
                    /// </summary>
                    public const string W_InvalidFunctionWithCompareType = @"MessageBoxText.W_InvalidFunctionWithCompareType";
                }
            }
        }

        #endregion 定数定義エリア


        /// <summary>
        /// Set in the finally block of UserControl_Loaded, so list building runs only on the first
        /// Loaded event even though WPF can raise Loaded again. The flag is set even when that
        /// first load returns early because MyData is null, and later loads then skip the setup.
        /// </summary>
        private bool m_bInitialLoad;                                            // 初期化されたかどうか
        /// <summary>
        /// Function catalog read once in the constructor and turned into drop-down entries by
        /// GetFunctionItems; CanUseFunction does not use it and looks functions up in the
        /// application settings instead.
        /// </summary>
        private ArrayOfFunctionInfo m_oFunctions;                               // 存在する関数情報
        /// <summary>
        /// Selects the item source (variables or input items), the header texts, the position
        /// bounds and whether DialogUndoRedoManager records edits; read by almost every handler.
        /// </summary>
        private EnumEditObjectType m_eEditObjectType;

        #region CommandCommand（ICommand: Ctrl+H //サポートUI部品向け）

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertObjectCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertFunctionCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertPlusCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertMinusCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertAsterCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertDivisionCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertSurplusCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertEqualCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertNotEqualCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertLessThanCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertMoreThanCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertAndLessCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertAndMoreCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertLBracketCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand InsertRBracketCommand = new RoutedCommand();

        /// <summary>
        /// Command定義：挿入
        /// </summary>
        public static RoutedCommand TestCommand = new RoutedCommand();

        #endregion CommandCommand（ICommand: Ctrl+H //サポートUI部品向け）

        #region DependencyProperty

        /// <summary>
        /// 依存プロパティ：条件指定対象項目
        /// </summary>
        public static readonly DependencyProperty ObjectItemsProperty = DependencyProperty.Register(@"ObjectItems",
            typeof(List<ComboBoxEditItem>),
            typeof(SetCondition),
            new PropertyMetadata(null));

        /// <summary>
        /// 依存プロパティ：条件指定関数
        /// </summary>
        public static readonly DependencyProperty FunctionItemsProperty = DependencyProperty.Register(@"FunctionItems",
            typeof(List<ComboBoxEditItem>),
            typeof(SetCondition),
            new PropertyMetadata(null));

        /// <summary>
        /// 編集対象の種類
        /// </summary>
        public EnumEditObjectType EditObjectType
        {
            get
            {
                return m_eEditObjectType;
            }
            // A plain field write with no refresh: changing the mode after the first load leaves
            // ObjectItems, the header and the insert button caption as they were built for the old
            // mode.
            set { m_eEditObjectType = value; }
        }

        /// <summary>
        /// 依存プロパティ: 条件指定対象項目
        /// </summary>
        public List<ComboBoxEditItem> ObjectItems
        {
            get
            {
                // GetValue returns the metadata default null until UserControl_Loaded assigns a
                // list, so readers such as SetFunctionEnabled check for null first.
                return this.GetValue(ObjectItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                // Written only from UserControl_Loaded; going through SetValue notifies anything
                // bound to the dependency property.
                this.SetValue(ObjectItemsProperty, value); ;
            }
        }

        /// <summary>
        /// 依存プロパティ: 条件指定関数
        /// </summary>
        public List<ComboBoxEditItem> FunctionItems
        {
            get
            {
                return this.GetValue(FunctionItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                // Assigned once on first load; afterwards only the IsEnabled flags of the entries
                // change, through SetFunctionEnabled.
                this.SetValue(FunctionItemsProperty, value);
            }
        }

        #endregion DependencyProperty

        #region private プロパティ

        /// <summary>
        /// 編集対象データ
        /// </summary>
        private ConditionSettings MyData
        {
            get
            {
                // Null whenever DataContext is not a ConditionSettings; the CanExecute handlers
                // test this before reading CompareType, while the insert and validation paths read
                // MyData assuming it is set.
                return this.DataContext as ConditionSettings;
            }
        }

        #endregion private プロパティ

        #region コンストラクター

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetCondition()
        {
            // Creates the named elements (txtExpression, drpObject, spinners, radio buttons) that
            // every handler below relies on.
            this.InitializeComponent();

            // Without settings, m_oFunctions stays null and GetFunctionItems returns an empty list.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) &&
                Manager.App.CommonSettings != null && Manager.App.CommonSettings.FunctionInfos != null)
            {
                // In design mode, or when settings or FunctionInfos are null, the catalog is left
                // unassigned so the designer can render the control.
                m_oFunctions = Manager.App.CommonSettings.FunctionInfos;
            }
        }

        #endregion コンストラクター

        #region private メソッド

        /// <summary>
        /// 条件指定対象項目リストを取得します
        /// </summary>
        private List<ComboBoxEditItem> GetConditionObjectItems()
        {
            // Stays empty for any EditObjectType other than Variable, Input and PrintNumber, which
            // leaves the object drop-down without entries.
            List<ComboBoxEditItem> eRets = new List<ComboBoxEditItem>();

            // Candidates come from Manager.Variable.GetConditionVariable, scoped by the set
            // variable type and variable number that Manager.Variable derives from this control;
            // ShowMessageBox and the test command use the same call, so the drop-down matches what
            // the parser accepts.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // 変数
                foreach (VariableItem eVariableItem in Manager.Variable.GetConditionVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this)))
                {
                    ComboBoxEditItem eItem = new ComboBoxEditItem();
                    // Tag keeps the VariableItem with the entry, and Content wraps it with its
                    // Name for display through ComboBoxContent.
                    eItem.Tag = eVariableItem;
                    eItem.Content = new ComboBoxContent(eVariableItem, eVariableItem.Name);
                    eRets.Add(eItem);
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input ||
                EditObjectType == EnumEditObjectType.PrintNumber)
            {
                // 入力項目
                foreach (TELRIVIA.MLV5.Common.Input.Data.Input eInputItem in Manager.Input.GetInputItems(EnumGetInputItemsMask.All))
                {
                    ComboBoxEditItem eItem = new ComboBoxEditItem();
                    eItem.Tag = eInputItem;
                    eItem.Content = new ComboBoxContent(eInputItem, eInputItem.Name);
                    eRets.Add(eItem);
                }
            }

            return eRets;
        }

        /// <summary>
        /// 関数リストを取得します
        /// </summary>
        private List<ComboBoxEditItem> GetFunctionItems()
        {
            // Each function usable in at least one compare type gets an entry; entries are never
            // removed later, only enabled or disabled.
            List<ComboBoxEditItem> eRets = new List<ComboBoxEditItem>();

            // m_oFunctions stays null when FunctionInfos was unavailable at construction.
            if (m_oFunctions == null)
            {
                return eRets;
            }

            foreach (FunctionInfo eFunctionInfo in m_oFunctions)
            {
                // 関数設定は文字/数値共通の可否
                if (eFunctionInfo.CanConditionNumeric || eFunctionInfo.CanConditionCharacter)
                {
                    ComboBoxEditItem eItem = new ComboBoxEditItem();
                    eItem.Tag = eFunctionInfo;
                    // Plain display name string as Content, unlike object entries, which use
                    // ComboBoxContent.
                    eItem.Content = eFunctionInfo.DisplayName;
                    eRets.Add(eItem);
                }
            }

            return eRets;
        }

        /// <summary>
        /// 式を挿入します
        /// </summary>
        /// <param name="sText"></param>
        private void InsertExpression(string sText)
        {
            // Caret and selection are read before Text is reassigned, because assigning Text can
            // move the caret.
            int iSelectStart = txtExpression.SelectionStart;
            int iSelectLength = txtExpression.SelectionLength;

            // 選択範囲があれば削除
            if (iSelectLength > 0)
            {
                // Removing the selection first makes the insertion replace it: with Text "A+B" and
                // "+" selected (start 1, length 1), Text becomes "AB".
                txtExpression.Text = txtExpression.Text.Remove(iSelectStart, iSelectLength);
            }

            // Inserting at the original start completes the replacement: continuing the example
            // with "-" gives "A-B".
            txtExpression.Text = txtExpression.Text.Insert(iSelectStart, sText);
            // The caret moves past the inserted text (1 + 1 = 2 in the example) with no selection,
            // so consecutive button presses append tokens in order.
            txtExpression.SelectionStart = iSelectStart + sText.Length;
            txtExpression.SelectionLength = 0;

            // In Variable mode the model change is bracketed by Backup and Commit so it becomes a
            // single undo step; other modes write the model without undo history.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                DialogUndoRedoManager.Backup(this);
            }

            // The model is written explicitly because the text box was changed in code; typed text
            // reaches MyData through the Return and focus-loss handlers instead.
            MyData.Expression = txtExpression.Text;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                DialogUndoRedoManager.Commit(this);
            }
        }

        /// <summary>
        /// 変数挿入時のチェック
        /// </summary>
        /// <param name="sInsertString"></param>
        /// <returns></returns>
        private bool CheckInsertVariable(out string sInsertString)
        {
            // MIN, MAX, MIN and the variable's Length are passed as LibUI.ValidateNumber's limit
            // arguments for both positions; on any result other than OK or Empty its message is
            // shown unchanged.
            const int MIN = 1;
            const int MAX = 5;
            // The out value must be assigned on every path; it stays empty whenever false is
            // returned.
            sInsertString = string.Empty;

            // 対象指定
            if (drpObject.SelectedValue is VariableItem == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectVariableError), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            string sMessage;

            VariableItem eVariable = drpObject.SelectedValue as VariableItem;

            // 始点
            EnumValidateResult eResult = LibUI.ValidateNumber(spnStartPos.Value, MIN, MAX, MIN, eVariable.Length, GetString(Const.ResourceKeys.ItemName.StartPos), out sMessage);

            int iStartPos;

            // An empty start spinner means position 1, and an empty end spinner (below) means the
            // full length, so leaving both blank selects the whole variable: Length 8 gives
            // "[NAME,1,8]".
            if (eResult == EnumValidateResult.Empty)
            {
                iStartPos = 1;
            }
            else if (eResult == EnumValidateResult.OK)
            {
                // Reached only after validation, so the cast converts a checked spinner value to
                // int.
                iStartPos = (int)spnStartPos.Value;
            }
            else
            {
                // Any other result aborts with LibUI's message, which names the field through the
                // StartPos resource key.
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // 終点
            eResult = LibUI.ValidateNumber(spnEndPos.Value, MIN, MAX, MIN, eVariable.Length, GetString(Const.ResourceKeys.ItemName.EndPos), out sMessage);

            int iEndPos;

            // The default end is the variable's Length, the same value the selection handler puts
            // into the end spinner.
            if (eResult == EnumValidateResult.Empty)
            {
                iEndPos = eVariable.Length;
            }
            else if (eResult == EnumValidateResult.OK)
            {
                iEndPos = (int)spnEndPos.Value;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // Cross-checked only after both positions pass individually: start 5 with end 3 is
            // rejected with W_PosRangeError, while start equal to end (one character) is accepted.
            if (iStartPos > iEndPos)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosRangeError), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // The reference token takes the form "[name,start,end]": a variable NAME with
            // positions 2 to 4 gives "[NAME,2,4]", which InsertExpression places at the caret.
            sInsertString = string.Format("[{0},{1},{2}]", eVariable.Name, iStartPos, iEndPos);

            return true;
        }

        /// <summary>
        /// 入力項目挿入時のチェック.
        /// </summary>
        /// <param name="sInsertString">挿入する文字列</param>
        /// <returns>挿入可能なら <c>true</c>、それ以外は <c>false</c></returns>
        private bool CheckInsertInputItem(out string sInsertString)
        {
            // Follows the same steps as CheckInsertVariable, but takes the position bound and the
            // default end from Input.InputLength and uses the input item warning.
            const int MIN = 1;
            const int MAX = 5;
            sInsertString = string.Empty;

            // 対象指定
            if (!(drpObject.SelectedValue is TELRIVIA.MLV5.Common.Input.Data.Input))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectInputItemError), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            string sMessage;
            TELRIVIA.MLV5.Common.Input.Data.Input eInput = drpObject.SelectedValue as TELRIVIA.MLV5.Common.Input.Data.Input;

            // 始点
            EnumValidateResult eResult = LibUI.ValidateNumber(spnStartPos.Value, MIN, MAX, MIN, eInput.InputLength, GetString(Const.ResourceKeys.ItemName.StartPos), out sMessage);
            int iStartPos;

            // An empty start spinner defaults to 1, as for variables.
            if (eResult == EnumValidateResult.Empty)
            {
                iStartPos = 1;
            }
            else if (eResult == EnumValidateResult.OK)
            {
                iStartPos = (int)spnStartPos.Value;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // 終点
            eResult = LibUI.ValidateNumber(spnEndPos.Value, MIN, MAX, MIN, eInput.InputLength, GetString(Const.ResourceKeys.ItemName.EndPos), out sMessage);
            int iEndPos;

            if (eResult == EnumValidateResult.Empty)
            {
                // An empty end spinner defaults to InputLength: an item of length 10 with both
                // spinners blank becomes "[name,1,10]".
                iEndPos = eInput.InputLength;
            }
            else if (eResult == EnumValidateResult.OK)
            {
                iEndPos = (int)spnEndPos.Value;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // Start greater than end is rejected after both positions pass individually; equal
            // values are allowed.
            if (iStartPos > iEndPos)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosRangeError), MessageBoxButton.OK, null, "#AppName#");
                return false;
            }

            // [項目名,始点,終点]
            sInsertString = string.Format("[{0},{1},{2}]", eInput.Name, iStartPos, iEndPos);

            return true;
        }

        /// <summary>
        /// 利用可能な演算子かどうか
        /// true 可
        /// false 不可
        /// </summary>
        /// <param name="sToken"></param>
        /// <returns></returns>
        private bool CanUseOperator(string sToken)
        {
            // Numeric mode accepts arithmetic, comparison, bracket and comma tokens. Every other
            // compare type accepts only "+", "=", "<>", "(", ")" and ",", so for example "-"
            // returns false in Char mode, which disables the minus button and makes ShowMessageBox
            // reject a typed "-".
            if (MyData.CompareType == EnumCompareType.Numeric)
            {
                switch (sToken)
                {
                    case "+":
                    case "-":
                    case "*":
                    case "/":
                    // The verbatim string is a single backslash operator token, the one inserted
                    // by InsertSurplusCommand.
                    case @"\":
                    case "=":
                    case "<>":
                    case ">":
                    case "<":
                    case ">=":
                    case "<=":
                    case "(":
                    case ")":
                    case ",":
                        return true;
                }
            }
            else
            {
                // The brackets pass here in character mode, but the bracket CanExecute handlers
                // disable their buttons for Char, and ShowMessageBox accepts "(" only directly
                // after a function.
                if (sToken == "+" || sToken == "=" || sToken == "<>" || sToken == "(" || sToken == ")" || sToken == ",")
                {
                    return true;
                }
            }

            // Tokens outside both lists, such as ">" in character mode, fall through to false.
            return false;
        }

        /// <summary>
        /// 利用可能な関数かどうか
        /// true 可
        /// false 不可
        /// </summary>
        /// <param name="sToken"></param>
        /// <returns></returns>
        private bool CanUseFunction(string sToken)
        {
            // The lookup goes by name in Manager.App.CommonSettings.FunctionInfos; an unknown name
            // yields null and the function is refused.
            FunctionInfo eFunction = Manager.App.CommonSettings.FunctionInfos.GetFunction(sToken);

            if (eFunction != null)
            {
                // The flag checked depends on the mode: a function with only CanConditionNumeric
                // set returns true in Numeric mode and false in every other mode.
                if (MyData.CompareType == EnumCompareType.Numeric)
                {
                    if (eFunction.CanConditionNumeric)
                    {
                        return true;
                    }
                }
                else if (eFunction.CanConditionCharacter)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 関数リストの可否状態を設定します
        /// </summary>
        private void SetFunctionEnabled()
        {
            // FunctionItems is null until the first successful load, and then nothing is changed.
            if (FunctionItems != null)
            {
                foreach (ComboBoxEditItem eItem in FunctionItems)
                {
                    // Applies the same rule as CanUseFunction, but reads each FunctionInfo from
                    // the entry's Tag; runs on first load and whenever a compare type radio button
                    // raises Updated.
                    FunctionInfo eFunctionInfo = eItem.Tag as FunctionInfo;

                    if (eFunctionInfo != null)
                    {
                        // An entry is enabled exactly when its FunctionInfo allows the current
                        // CompareType, so switching Numeric to Char can disable a selected
                        // function without clearing the selection.
                        if (MyData.CompareType == EnumCompareType.Numeric)
                        {
                            if (eFunctionInfo.CanConditionNumeric)
                            {
                                eItem.IsEnabled = true;
                            }
                            else
                            {
                                eItem.IsEnabled = false;
                            }
                        }
                        else
                        {
                            if (eFunctionInfo.CanConditionCharacter)
                            {
                                eItem.IsEnabled = true;
                            }
                            else
                            {
                                eItem.IsEnabled = false;
                            }
                        }
                    }
                    else
                    {
                        // (Select...) という項目などがここに来る。常に不可。
                        eItem.IsEnabled = false;
                    }
                }
            }
        }

        #endregion private メソッド

        #region public メソッド

        /// <summary>
        /// 入力された条件式を検証し、問題があればメッセージを表示する
        /// </summary>
        /// <returns>メッセージを表示した場合 true</returns>
        public bool ShowMessageBox(bool IsShownPrintNumberCaution = false)
        {
            // エディット欄に入力されている式チェック
            string sMessage;
            // Step one requires a non-empty, valid expression text from LibUI.ValidateString (no
            // length bounds, EnumValidateType.None). A return value of true means a warning was
            // shown, and callers such as TestCommandExecuted stop.
            if (LibUI.ValidateString(MyData.Expression, false, null, null, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.Expression), out sMessage) != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return true;
            }

            // 条件式の整合性チェック
            if (this.EditObjectType == EnumEditObjectType.Variable)
            {
                string sErrorMessage;
                // Step two parses Expression into MyData.Operators, using the same variables the
                // drop-down offers and the current file code page; a parse failure shows the
                // parser's message and returns focus to the expression box.
                if (!MyData.CreateOperators(
                    Manager.Variable.GetConditionVariable(
                        Manager.Variable.GetSetVariableType(this),
                        Manager.Variable.GetVariableNumber(this)),
                        Manager.File.CodePageName,
                        out sErrorMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                    txtExpression.Focus();
                    return true;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                string sErrorMessage;
                // Input and PrintNumber modes parse against all input items, matching
                // GetConditionObjectItems for those modes.
                if (!MyData.CreateOperators(
                    Manager.Input.GetInputItems(EnumGetInputItemsMask.All),
                    Manager.File.CodePageName,
                        out sErrorMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                    txtExpression.Focus();
                    return true;
                }
            }

            // コンペアタイプの種類チェック
            string sCompareType;
            // The caption of the active radio button goes into the warnings below so the user sees
            // which compare type rejected the token.
            if (MyData.CompareType == EnumCompareType.Numeric)
            {
                sCompareType = rdoNum.Content as string;
            }
            else
            {
                sCompareType = rdoStr.Content as string;
            }

            // Step three checks each KEYWORD token against CanUseFunction and each OPERATOR token
            // against CanUseOperator, and stops at the first failure. For example, in Char mode
            // "A*B" stops at "*". Tokens of other classes are not checked here.
            foreach (MLCalculateOperator eOperator in MyData.Operators)
            {
                if (eOperator.TokenClass == EnumTokenClass.KEYWORD)
                {
                    if (CanUseFunction(eOperator.Token) == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidFunctionWithCompareType, sCompareType, eOperator.Token), MessageBoxButton.OK, null, "#AppName#");
                        txtExpression.Focus();
                        return true;
                    }
                }
                else if (eOperator.TokenClass == EnumTokenClass.OPERATOR)
                {
                    if (CanUseOperator(eOperator.Token) == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidOperatorWithCompareType, sCompareType, eOperator.Token), MessageBoxButton.OK, null, "#AppName#");
                        txtExpression.Focus();
                        return true;
                    }
                }
            }

            // 文字列タイプの場合の演算子/関数の配置チェック
            if (MyData.CompareType == EnumCompareType.Char)
            {
                // Step four, character mode only: a "(" must come directly after a KEYWORD token.
                // The flag is set by a keyword and cleared by every other token, including an
                // accepted "(". So "FUNC(...)" passes, while a "(" at the start or after "=" is
                // rejected.
                bool bIsPrevKeyword = false;

                foreach (MLCalculateOperator eOperator in MyData.Operators)
                {
                    if (eOperator.TokenClass == EnumTokenClass.KEYWORD)
                    {
                        bIsPrevKeyword = true;
                    }
                    else if (eOperator.TokenClass == EnumTokenClass.OPERATOR && eOperator.Token == "(")
                    {
                        if (bIsPrevKeyword == false)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidOperatorWithCompareType, sCompareType, eOperator.Token), MessageBoxButton.OK, null, "#AppName#");
                            txtExpression.Focus();
                            return true;
                        }
                        else
                        {
                            bIsPrevKeyword = false;
                        }
                    }
                    else
                    {
                        bIsPrevKeyword = false;
                    }
                }
            }

            // False means no warning was shown and the expression passed every step.
            return false;
        }

        #endregion public メソッド

        #region イベントハンドラー

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The finally block sets m_bInitialLoad on every exit, including the early return and
            // exceptions, so the body runs at most once.
            try
            {
                if (!m_bInitialLoad)
                {
                    // Without a ConditionSettings there is nothing to configure; the lists stay
                    // null and the operator CanExecute handlers keep their buttons disabled.
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // Built here rather than in the constructor because the object list depends on
                    // EditObjectType, a plain settable property read only at this point.
                    this.ObjectItems = this.GetConditionObjectItems();
                    this.FunctionItems = this.GetFunctionItems();

                    if (this.EditObjectType == EnumEditObjectType.Variable)
                    {
                        // The group header and insert button caption come from resource keys
                        // chosen by mode; the keys are used exactly as written.
                        this.grpObject.Header = GetString(@"Objcet.Variable.Content");
                        this.btnObjectInsert.Content = GetString(@"BtnInsert.Variable.Content");
                    }
                    else if (this.EditObjectType == EnumEditObjectType.Input)
                    {
                        // When the application type is MLSort, a different group header is shown;
                        // apart from that, the Input and PrintNumber branches set the same texts.
                        if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLSort)
                        {
                            // 並び替え設定の場合
                            grpObject.Header = GetString("Objcet.Sort.Content");
                        }
                        else
                        {
                            this.grpObject.Header = GetString(@"Objcet.Input.Content");
                        }
                        this.btnObjectInsert.Content = GetString(@"BtnInsert.Input.Content");
                    }
                    else if (this.EditObjectType == EnumEditObjectType.PrintNumber)
                    {
                        if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLSort)
                        {
                            // 並び替え設定の場合
                            grpObject.Header = GetString("Objcet.Sort.Content");
                        }
                        else
                        {
                            this.grpObject.Header = GetString(@"Objcet.Input.Content");
                        }
                        this.btnObjectInsert.Content = GetString(@"BtnInsert.Input.Content");
                    }

                    // Sets the initial enabled states of function entries from the loaded
                    // CompareType, now that FunctionItems exists.
                    SetFunctionEnabled();
                }
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// 式入力欄のプレビューダウンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExpression_PreviewDown(object sender, KeyEventArgs e)
        {
            // Only in Variable mode, Return writes the typed text to the model as one undo step
            // and marks the key as handled so it goes no further.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (e.Key == Key.Return)
                {
                    // Comparing first avoids recording an undo step when Return is pressed without
                    // any change.
                    if (!MyData.Expression.Equals(txtExpression.Text))
                    {
                        DialogUndoRedoManager.Backup(this);
                        MyData.Expression = txtExpression.Text;
                        DialogUndoRedoManager.Commit(this);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 式入力欄のロストフォーカスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExpression_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits typed text in Variable mode when keyboard focus is no longer on this control
            // itself (IsKeyboardFocused of the control, not of the text box).
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (!IsKeyboardFocused)
                {
                    // Skipped when the text already matches the model, for example after Return
                    // has committed it, so no duplicate undo step is recorded.
                    if (!MyData.Expression.Equals(txtExpression.Text))
                    {
                        DialogUndoRedoManager.Backup(this);
                        MyData.Expression = txtExpression.Text;
                        DialogUndoRedoManager.Commit(this);
                    }
                }
            }
        }

        /// <summary>
        /// 動作確認ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TestCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // ShowMessageBox returning true means a warning was already displayed, so no test
            // dialog opens.
            if (this.ShowMessageBox())
            {
                return;
            }

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // Builds a runnable condition from the settings against the same variables and
                // code page used for validation; Analyze must succeed before testing.
                MLConditionVariable oVariable = MyData.CreateMLCondition(Manager.Variable.GetConditionVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this)), Manager.File.CodePageName);

                string sErrorMessage;
                if (!oVariable.Analyze(out sErrorMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                    return;
                }

                // The test dialog gets the variable number and MyData.Clone() as arguments and the
                // analyzed condition as DataContext; ShowDialog blocks until it closes.
                new TestCalculate(EnumEditObjectType.Variable, Manager.Variable.GetVariableNumber(this), MyData.Clone() as ConditionSettings)
                {
                    Owner = Window.GetWindow(this),
                    DataContext = oVariable
                }.ShowDialog();
            }
            else if (EditObjectType == EnumEditObjectType.Input ||
                EditObjectType == EnumEditObjectType.PrintNumber)
            {
                // Input and PrintNumber modes build the condition against all input items and pass
                // their own EditObjectType with an empty variable number.
                MLConditionInput oInput = MyData.CreateMLCondition(Manager.Input.GetInputItems(EnumGetInputItemsMask.All), Manager.File.CodePageName);

                string sErrorMessage;
                if (!oInput.Analyze(out sErrorMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                    return;
                }

                new TestCalculate(EditObjectType, string.Empty, MyData.Clone() as ConditionSettings)
                {
                    Owner = Window.GetWindow(this),
                    DataContext = oInput
                }.ShowDialog();
            }
        }

        /// <summary>
        /// 動作確認ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TestCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; all checks happen when the command runs.
            e.CanExecute = true;
        }

        /// <summary>
        /// 挿入ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertObjectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Initialized because it is passed as an out argument; it stays empty when the mode is
            // neither Variable, Input nor PrintNumber.
            string sInsertString = string.Empty;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // On failure the check has already shown its warning, so the expression is left
                // unchanged.
                if (CheckInsertVariable(out sInsertString) == false)
                {
                    return;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input ||
                EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (CheckInsertInputItem(out sInsertString) == false)
                {
                    return;
                }
            }

            // The reference token replaces any selection and lands at the caret, through the same
            // path as the operator buttons.
            InsertExpression(sInsertString);
        }

        /// <summary>
        /// 挿入ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertObjectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled; WPF queries CanExecute again as state changes, so the button
            // enables once data is bound, the control is loaded, and a selection of the mode's
            // type exists.
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // The selection's type must match the mode: a VariableItem in Variable mode, an
                // Input in Input or PrintNumber mode.
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    if (drpObject.SelectedValue is VariableItem && drpObject.SelectedValue != null)
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input ||
                    EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    if (drpObject.SelectedValue is TELRIVIA.MLV5.Common.Input.Data.Input && drpObject.SelectedValue != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// ＋ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertPlusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Each operator button inserts fixed token text through InsertExpression; its
            // CanExecute partner below decides whether the button is available.
            InsertExpression("+");
        }

        /// <summary>
        /// ＋ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertPlusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every operator CanExecute handler follows this pattern: disabled without a
            // ConditionSettings or before load, otherwise CanUseOperator decides. In Char mode
            // this leaves only "+", "=" and "<>" enabled, since the bracket handlers add their own
            // restriction.
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                e.CanExecute = CanUseOperator("+");
            }
        }

        /// <summary>
        /// －ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertMinusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Inserts "-"; available in Numeric mode only.
            InsertExpression("-");
        }

        /// <summary>
        /// －ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertMinusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Character mode rejects "-", so this button is enabled only for Numeric.
                e.CanExecute = CanUseOperator("-");
            }
        }

        /// <summary>
        /// ＊ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAsterCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("*");
        }

        /// <summary>
        /// ＊ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAsterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Multiplication is allowed only in Numeric mode.
                e.CanExecute = CanUseOperator("*");
            }
        }

        /// <summary>
        /// ／ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertDivisionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("/");
        }

        /// <summary>
        /// ／ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertDivisionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Division is allowed only in Numeric mode.
                e.CanExecute = CanUseOperator("/");
            }
        }

        /// <summary>
        /// ＼ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertSurplusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The verbatim literal inserts a single backslash character as the operator token.
            InsertExpression(@"\");
        }

        /// <summary>
        /// ＼ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertSurplusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // The backslash operator is allowed only in Numeric mode.
                e.CanExecute = CanUseOperator(@"\");
            }
        }

        /// <summary>
        /// ＝ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertEqualCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("=");
        }

        /// <summary>
        /// ＝ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertEqualCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // "=" is allowed in both compare types, so this button stays enabled whenever data
                // is loaded.
                e.CanExecute = CanUseOperator("=");
            }
        }

        /// <summary>
        /// ≠ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertNotEqualCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A two-character token; the caret ends after both characters, ready for the next
            // operand.
            InsertExpression("<>");
        }

        /// <summary>
        /// ≠ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertNotEqualCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // "<>" is allowed in both compare types.
                e.CanExecute = CanUseOperator("<>");
            }
        }

        /// <summary>
        /// ＜ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertLessThanCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("<");
        }

        /// <summary>
        /// ＜ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertLessThanCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Comparison operators other than "=" and "<>" are allowed only in Numeric mode.
                e.CanExecute = CanUseOperator("<");
            }
        }

        /// <summary>
        /// ＞ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertMoreThanCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression(">");
        }

        /// <summary>
        /// ＞ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertMoreThanCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                e.CanExecute = CanUseOperator(">");
            }
        }

        /// <summary>
        /// ≦ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAndLessCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Inserted as the two characters "<=", which CanUseOperator also recognizes as one
            // token.
            InsertExpression("<=");
        }

        /// <summary>
        /// ≦ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAndLessCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Allowed only in Numeric mode.
                e.CanExecute = CanUseOperator("<=");
            }
        }

        /// <summary>
        /// ≧ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAndMoreCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression(">=");
        }

        /// <summary>
        /// ≧ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertAndMoreCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // Allowed only in Numeric mode.
                e.CanExecute = CanUseOperator(">=");
            }
        }

        /// <summary>
        /// （ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertLBracketCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Inserts an opening bracket at the caret; the button is available only in Numeric
            // mode.
            InsertExpression("(");
        }

        /// <summary>
        /// （ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertLBracketCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // 文字列の場合は活性にしない
                if (MyData.CompareType == EnumCompareType.Char)
                {
                    // CanUseOperator would accept "(" in character mode, so the button is disabled
                    // here explicitly; ShowMessageBox still accepts a typed "(" in Char mode when
                    // it directly follows a function.
                    e.CanExecute = false;
                    return;
                }

                // In Numeric mode availability falls back to the shared operator rule.
                e.CanExecute = CanUseOperator("(");
            }
        }

        /// <summary>
        /// ）ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertRBracketCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression(")");
        }

        /// <summary>
        /// ）ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertRBracketCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (this.MyData == null)
            {
                return;
            }

            if (this.IsLoaded)
            {
                // 文字列の場合は活性にしない
                if (MyData.CompareType == EnumCompareType.Char)
                {
                    // Disabled in Char mode for the same reason as the opening bracket, even
                    // though CanUseOperator accepts ")".
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = CanUseOperator(")");
            }
        }

        /// <summary>
        /// 関数挿入ボタンのコマンド実行イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertFunctionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Needs a FunctionInfo selection; otherwise W_NotSelectFunctionError is shown and
            // nothing is inserted.
            if (drpFunction.SelectedValue is FunctionInfo == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectFunctionError), MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            FunctionInfo eFunctionInfo = drpFunction.SelectedValue as FunctionInfo;

            #region 関数の検証

            // Checked again on execute because the selected entry stays selected when the compare
            // type changes, even after SetFunctionEnabled disables it.
            if (!CanUseFunction(eFunctionInfo.Name))
            {
                string sCompareType;

                if (MyData.CompareType == EnumCompareType.Numeric)
                {
                    sCompareType = rdoNum.Content as string;
                }
                else
                {
                    sCompareType = rdoStr.Content as string;
                }

                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidFunctionWithCompareType, sCompareType, eFunctionInfo.Name), MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            #endregion 関数の検証

            // Each function supplies its own settings dialog; null means it has none, which is
            // reported with W_FunctionDialogError.
            TELRIVIA.MLV5.Controls.ThemedWindowBase eDialog = eFunctionInfo.CreateSettingDialog();

            if (eDialog == null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FunctionDialogError), MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            string sMessage;
            // Text is inserted only when the dialog returns EnumResult.OK; the text comes from the
            // dialog's DataContext read as a string and is inserted at the caret.
            if (eDialog.ShowDialog(out sMessage) == EnumResult.OK)
            {
                InsertExpression(eDialog.DataContext as string);
            }
        }

        /// <summary>
        /// 関数挿入ボタンのコマンド実行可否チェックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertFunctionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the operator handlers, this does not check MyData; the button is enabled once
            // loaded and a FunctionInfo is selected.
            e.CanExecute = false;

            if (this.IsLoaded)
            {
                if (drpFunction.SelectedValue is FunctionInfo && drpFunction.SelectedValue != null)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// 条件指定対象項目コンボボックスの選択変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpObjectSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Lower bound for both position spinners; the upper bound follows the selected item's
            // length.
            const int MIN =
                1;

            if (this.EditObjectType == EnumEditObjectType.Variable)
            {
                #region 変数-始点・終点にまつわる値の更新

                if (drpObject.SelectedValue is VariableItem)
                {
                    VariableItem eVariable = drpObject.SelectedValue as VariableItem;

                    // Each new selection resets the range and values. A variable of Length 6 gives
                    // a range of 1 to 6 with start 1 and end 6, so an untouched insert yields
                    // "[name,1,6]".
                    spnStartPos.MinValue = MIN;
                    spnStartPos.MaxValue = eVariable.Length;
                    spnStartPos.Value = 1;

                    spnEndPos.MinValue = MIN;
                    spnEndPos.MaxValue = eVariable.Length;
                    spnEndPos.Value = eVariable.Length;

                    spnStartPos.IsEnabled = true;
                    spnEndPos.IsEnabled = true;
                }
                else
                {
                    // Without a variable selected, the spinners are disabled; CheckInsertVariable
                    // refuses the insert anyway.
                    spnStartPos.IsEnabled = false;
                    spnEndPos.IsEnabled = false;
                }

                #endregion 変数-始点・終点にまつわる値の更新
            }
            else if (
                this.EditObjectType == EnumEditObjectType.Input ||
                this.EditObjectType == EnumEditObjectType.PrintNumber)
            {
                #region  入力-始点・終点にまつわる値の更新

                if (drpObject.SelectedValue is TELRIVIA.MLV5.Common.Input.Data.Input)
                {
                    TELRIVIA.MLV5.Common.Input.Data.Input eInput = drpObject.SelectedValue as TELRIVIA.MLV5.Common.Input.Data.Input;

                    spnStartPos.MinValue = MIN;
                    // Input items use InputLength as the upper bound and default end, matching
                    // CheckInsertInputItem.
                    spnStartPos.MaxValue = eInput.InputLength;
                    spnStartPos.Value = 1;

                    spnEndPos.MinValue = MIN;
                    spnEndPos.MaxValue = eInput.InputLength;
                    spnEndPos.Value = eInput.InputLength;

                    spnStartPos.IsEnabled = true;
                    spnEndPos.IsEnabled = true;
                }
                else
                {
                    spnStartPos.IsEnabled = false;
                    spnEndPos.IsEnabled = false;
                }

                #endregion  入力-始点・終点にまつわる値の更新
            }
            else
            {
                // Other modes have no positioned items, so the spinners stay disabled.
                spnStartPos.IsEnabled = false;
                spnEndPos.IsEnabled = false;
            }
        }

        /// <summary>
        /// 関数選択コンボボックスの選択変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpFunctionSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A selection that is not a FunctionInfo leaves the format and description texts
            // showing the previous function.
            if (drpFunction.SelectedValue is FunctionInfo == false)
            {
                return;
            }

            FunctionInfo eFunctionInfo = drpFunction.SelectedValue as FunctionInfo;

            // Shows the selected function's usage format and description to guide the entry in its
            // settings dialog.
            txtFormat.Text = eFunctionInfo.Format;
            txtDescription.Text = eFunctionInfo.Description;
        }

        private void Updating(object sender, EventArgs e)
        {
            // Opens an undo snapshot in Variable mode before a bound change; Updated closes it
            // with Commit, so the two handlers must be raised as a before/after pair.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                DialogUndoRedoManager.Backup(this);
            }
        }

        private void Updated(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // The compare type radio buttons change which functions are valid, so entry
                // enabled states are refreshed before the change is committed.
                if (sender.Equals(rdoNum) || sender.Equals(rdoStr))
                {
                    SetFunctionEnabled();
                }
            }

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // Closes the undo step opened in Updating, again only in Variable mode.
                DialogUndoRedoManager.Commit(this);
            }
        }

        #endregion イベントハンドラー
    }
}
