/*
 * Lets the user build an arithmetic expression for the ExpressionSettings in DataContext by
 * inserting operands, operators and function calls into txtExpression, and checks and
 * test-evaluates it. EditObjectType picks the operand source: variables from Manager.Variable in
 * Variable mode, or input items from Manager.Input in Input and PrintNumber modes. On the first
 * Loaded the object and function combo lists are filled. Picking an object sets the start and end
 * spinners, and the insert commands splice "[name,start,end]" tokens, operator characters or
 * function text into the text box through InsertExpression, which writes the result back to
 * MyData.Expression. ShowMessageBox parses and checks the expression, and TestCommandExecuted runs
 * it first before opening the TestCalculate dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetExpression.xaml の相互作用ロジック
    /// </summary>
    public partial class SetExpression : LingualUserControl
    {
        #region 定数／フィールド
        /// <summary>
        /// Resource keys passed to GetString to fetch item names and message texts; the
        /// MessageBoxText keys prefixed W_ are shown as warnings, the Q_ ones as yes/no questions.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string StartPos = "ItemName.StartPos";
                    public const string EndPos = "ItemName.EndPos";
                    public const string Expression = "ItemName.Expression";
                }
                public struct MessageBoxText
                {
                    public const string W_NotSelectVariableError = "MessageBoxText.W_NotSelectVariableError";
                    public const string W_NotSelectInputItemError = "MessageBoxText.W_NotSelectInputItemError";
                    public const string W_PosRangeError = "MessageBoxText.W_PosRangeError";
                    public const string W_NotSelectFunctionError = "MessageBoxText.W_NotSelectFunctionError";
                    public const string W_FunctionDialogError = "MessageBoxText.W_FunctionDialogError";
                    public const string W_InvalidFunction = "MessageBoxText.W_InvalidFunction";
                    public const string Q_ChangeEnableInput = "MessageBoxText.Q_ChangeEnableInput";
                    public const string Q_ChangeDisableInput = "MessageBoxText.Q_ChangeDisableInput";
                }
            }
        }

        /// <summary>
        /// Set in the finally block of UserControl_Loaded, so the combo lists and captions are
        /// built on the first Loaded event only, even if the control is unloaded and loaded again.
        /// </summary>
        private bool m_bInitialLoad;
        /// <summary>
        /// Function catalogue read once in the constructor; stays null when not running or when the
        /// common settings or their list are missing, and GetFunctionItems then returns an empty
        /// list.
        /// </summary>
        private ArrayOfFunctionInfo m_oFunctions;
        /// <summary>
        /// Decides which operand source, validation path and captions every method uses; the
        /// default is Variable, and Input and PrintNumber share the input-item paths except where
        /// ShowMessageBox and GetFunctionItems treat PrintNumber apart.
        /// </summary>
        private EnumEditObjectType m_eEditObjectType = EnumEditObjectType.Variable;
        #endregion

        #region コマンド
        /// <summary>
        /// Static routed commands shared by every instance; each one has an Executed and a
        /// CanExecute handler below named after it.
        /// </summary>
        public static RoutedCommand InsertObjectCommand = new RoutedCommand();
        public static RoutedCommand InsertFunctionCommand = new RoutedCommand();
        public static RoutedCommand InsertPlusCommand = new RoutedCommand();
        public static RoutedCommand InsertMinusCommand = new RoutedCommand();
        public static RoutedCommand InsertAsterCommand = new RoutedCommand();
        public static RoutedCommand InsertDivisionCommand = new RoutedCommand();
        public static RoutedCommand InsertSurplusCommand = new RoutedCommand();
        public static RoutedCommand InsertLBracketCommand = new RoutedCommand();
        public static RoutedCommand InsertRBracketCommand = new RoutedCommand();
        public static RoutedCommand TestCommand = new RoutedCommand();
        #endregion

        #region 実態プロパティ
        /// <summary>
        /// ID of the input being edited; ShowMessageBox uses it to find the print-number input and
        /// count references to it, and TestCommandExecuted passes it to TestCalculate in the input
        /// modes.
        /// </summary>
        public static readonly DependencyProperty EditObjectIDProperty =
            DependencyProperty.Register("EditObjectID", typeof(string), typeof(SetExpression),
            new PropertyMetadata(null));
        #endregion

        #region アイテムプロパティ
        /// <summary>
        /// Operand and function list properties with private setters; UserControl_Loaded assigns
        /// them once, so later changes to variables, inputs or EditObjectType are not reflected.
        /// </summary>
        public static readonly DependencyProperty ObjectItemsProperty =
            DependencyProperty.Register("ObjectItems", typeof(List<ComboBoxEditItem>), typeof(SetExpression),
            new PropertyMetadata(null));

        public static readonly DependencyProperty FunctionItemsProperty =
            DependencyProperty.Register("FunctionItems", typeof(List<ComboBoxEditItem>), typeof(SetExpression),
            new PropertyMetadata(null));
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Reads the function catalogue from Manager.App, which is skipped in the designer so that
        /// design-time rendering does not touch application state.
        /// </summary>
        public SetExpression()
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (Manager.App.CommonSettings != null)
                {
                    if (Manager.App.CommonSettings.FunctionInfos != null)
                    {
                        m_oFunctions = Manager.App.CommonSettings.FunctionInfos;
                    }
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Plain field accessor with no change notification or list rebuild, so it has to be set
        /// before the first Loaded for the lists and captions to match the mode.
        /// </summary>
        public EnumEditObjectType EditObjectType
        {
            get { return m_eEditObjectType; }
            set { m_eEditObjectType = value; }
        }

        public string EditObjectID
        {
            get { return GetValue(EditObjectIDProperty) as string; }
            set { SetValue(EditObjectIDProperty, value); }
        }

        public List<ComboBoxEditItem> ObjectItems
        {
            get { return GetValue(ObjectItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ObjectItemsProperty, value); }
        }

        public List<ComboBoxEditItem> FunctionItems
        {
            get { return GetValue(FunctionItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(FunctionItemsProperty, value); }
        }

        /// <summary>
        /// 編集データへの参照を返します。
        /// </summary>
        /// <value>編集データへの参照。</value>
        private ExpressionSettings MyData
        {
            // Null whenever DataContext is not an ExpressionSettings; only UserControl_Loaded
            // checks for that, and the other methods dereference it directly.
            get { return DataContext as ExpressionSettings; }
        }
        #endregion

        #region メソッド
        #region プライベート
        /// <summary>
        /// Wraps each candidate operand in a ComboBoxEditItem whose Tag holds the VariableItem or
        /// Input, which is what drpObject.SelectedValue is later type-tested against; any other
        /// EditObjectType yields an empty list.
        /// </summary>
        private List<ComboBoxEditItem> GetExpressionObjectItems()
        {
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // The variable set depends on this control through GetSetVariableType and
                // GetVariableNumber; ShowMessageBox and TestCommandExecuted repeat the same call
                // so that parsing sees the operands that were offered here.
                List<VariableItem> oBuff = Manager.Variable.GetExpressionVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
                foreach (VariableItem oVariable in oBuff)
                {
                    oItems.Add(new ComboBoxEditItem
                    {
                        Tag = oVariable,
                        Content = new ComboBoxContent(oVariable, oVariable.Name)
                    });
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                // All input items are offered, under EnumGetInputItemsMask.All, the same mask used
                // when the expression is parsed.
                List<Input.Data.Input> oBuff = Manager.Input.GetInputItems(EnumGetInputItemsMask.All);
                foreach (Input.Data.Input oInput in oBuff)
                {
                    oItems.Add(new ComboBoxEditItem
                    {
                        Tag = oInput,
                        Content = new ComboBoxContent(oInput, oInput.Name)
                    });
                }
            }

            return oItems;
        }

        /// <summary>
        /// 関数をコンボボックスの要素に設定します
        /// プリント数は数字処理可能な関数のみ取得
        /// </summary>
        private List<ComboBoxEditItem> GetFunctionItems()
        {
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();
            // Computed before the null check and reused for every function in the loop.
            bool isFileVersionAtLeast6 = Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false);
            bool isMatchFunction = false;

            if (m_oFunctions == null)
            {
                return oItems;
            }

            // Only functions with CanNumericExpression are listed; the rest are skipped without
            // any further check.
            foreach (FunctionInfo oFunction in m_oFunctions)
            {
                isMatchFunction = false;

                if (oFunction.CanNumericExpression)
                {
                    // For files below version 6, or in PrintNumber mode whatever the version,
                    // functions matched in Variable.Library.FunctionCompatibleVer6 are left out;
                    // otherwise every numeric function is listed.
                    if (!isFileVersionAtLeast6 || EditObjectType == EnumEditObjectType.PrintNumber)
                    {
                        foreach (string str in Variable.Library.FunctionCompatibleVer6)
                        {
                            // Substring match, not equality: a function named "AB" is excluded
                            // when any entry merely contains "AB", such as "XABY".
                            if (str.Contains(oFunction.Name))
                            {
                                isMatchFunction = true;
                                break;
                            }
                        }
                    }

                    if (!isMatchFunction)
                    {
                        oItems.Add(new ComboBoxEditItem
                        {
                            Tag = oFunction,
                            Content = oFunction.DisplayName
                        });
                    }
                }
            }

            return oItems;
        }

        /// <summary>
        /// Replaces the current selection in txtExpression with sText and puts the caret after it;
        /// for example, text "A+B" with SelectionStart 2 and SelectionLength 1 becomes "A+" and
        /// then "A+*" for sText "*", with the caret at 3.
        /// </summary>
        private void InsertExpression(string sText)
        {
            int startPosition = txtExpression.SelectionStart;
            int stopPosition = txtExpression.SelectionLength;

            // With no selection nothing is removed and sText is simply inserted at the caret.
            if (0 < stopPosition)
            {
                txtExpression.Text = txtExpression.Text.Remove(startPosition, stopPosition);
            }

            txtExpression.Text = txtExpression.Text.Insert(startPosition, sText);
            txtExpression.SelectionStart = startPosition + sText.Length;
            txtExpression.SelectionLength = 0;

            // In Variable mode the write to MyData.Expression is bracketed by
            // DialogUndoRedoManager.Backup before it and Commit after it; the input modes write
            // without either call.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                DialogUndoRedoManager.Backup(this);
            }
            // The text box is edited directly, so the new text reaches the data only through this
            // assignment.
            MyData.Expression = txtExpression.Text;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                DialogUndoRedoManager.Commit(this);
            }
        }

        /// <summary>
        /// Builds the "[name,start,end]" token for the selected variable, showing a warning and
        /// returning false with an empty string when nothing valid is selected or a position is out
        /// of range.
        /// </summary>
        private bool CheckInsertVariable(out string sInsertString)
        {
            const int MIN_POS = 1;
            const int MAX_POS = 5;

            sInsertString = string.Empty;

            // The is-test also rejects a null SelectedValue, so the as-cast below cannot yield
            // null.
            if (!(drpObject.SelectedValue is VariableItem))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectVariableError));
                return false;
            }

            string sMessage;
            VariableItem oVar = drpObject.SelectedValue as VariableItem;

            int iStartPos;
            // MIN_POS, MAX_POS and the variable's Length are handed to LibUI.ValidateNumber, which
            // decides Empty, OK or an error with its message.
            EnumValidateResult enumResult = LibUI.ValidateNumber(spnStartPos.Value, MIN_POS, MAX_POS, MIN_POS, oVar.Length, GetString(Const.ResourceKeys.ItemName.StartPos), out sMessage);
            // An empty start spinner means the first character.
            if (enumResult == EnumValidateResult.Empty)
            {
                iStartPos = MIN_POS;
            }
            else if (enumResult != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return false;
            }
            else
            {
                iStartPos = (int)spnStartPos.Value;
            }

            int iEndPos;
            enumResult = LibUI.ValidateNumber(spnEndPos.Value, MIN_POS, MAX_POS, MIN_POS, oVar.Length, GetString(Const.ResourceKeys.ItemName.EndPos), out sMessage);
            if (enumResult == EnumValidateResult.Empty)
            {
                // An empty end spinner means the last character, so leaving both empty covers the
                // whole variable.
                iEndPos = oVar.Length;
            }
            else if (enumResult != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return false;
            }
            else
            {
                iEndPos = (int)spnEndPos.Value;
            }

            // Each bound can pass on its own while the pair is reversed, for example start 5 and
            // end 3, which is caught here.
            if (iStartPos > iEndPos)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosRangeError));
                return false;
            }

            // For a variable named V of Length 8 with start left empty and end 4 the result is
            // "[V,1,4]".
            sInsertString = string.Format("[{0},{1},{2}]", oVar.Name, iStartPos, iEndPos);
            return true;
        }
        /// <summary>
        /// Same steps as CheckInsertVariable, but for the selected Input, with InputLength as the
        /// limit and as the default end position.
        /// </summary>
        private bool CheckInsertInputItem(out string sInsertString)
        {
            const int MIN_POS = 1;
            const int MAX_POS = 5;

            sInsertString = string.Empty;

            if (!(drpObject.SelectedValue is Input.Data.Input))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectInputItemError));
                return false;
            }

            string sMessage;
            Input.Data.Input oInput = drpObject.SelectedValue as Input.Data.Input;

            int iStartPos;
            // The limits here come from InputLength instead of a variable Length.
            EnumValidateResult enumResult = LibUI.ValidateNumber(spnStartPos.Value, MIN_POS, MAX_POS, MIN_POS, oInput.InputLength, GetString(Const.ResourceKeys.ItemName.StartPos), out sMessage);
            if (enumResult == EnumValidateResult.Empty)
            {
                iStartPos = MIN_POS;
            }
            else if (enumResult != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return false;
            }
            else
            {
                iStartPos = (int)spnStartPos.Value;
            }

            int iEndPos;
            enumResult = LibUI.ValidateNumber(spnEndPos.Value, MIN_POS, MAX_POS, MIN_POS, oInput.InputLength, GetString(Const.ResourceKeys.ItemName.EndPos), out sMessage);
            if (enumResult == EnumValidateResult.Empty)
            {
                iEndPos = oInput.InputLength;
            }
            else if (enumResult != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return false;
            }
            else
            {
                iEndPos = (int)spnEndPos.Value;
            }

            if (iStartPos > iEndPos)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosRangeError));
                return false;
            }

            // For an input named N with InputLength 10 and both spinners empty the result is
            // "[N,1,10]".
            sInsertString = string.Format("[{0},{1},{2}]", oInput.Name, iStartPos, iEndPos);
            return true;
        }
        #endregion

        #region 外部公開
        /// <summary>
        /// Returns true when a warning was shown and the caller must stop, and false when the
        /// expression passed; the PrintNumber mode may also ask the user to change the input's
        /// CanInput flag when IsShownPrintNumberCaution is true.
        /// </summary>
        public bool ShowMessageBox(bool IsShownPrintNumberCaution = false)
        {
            string sMessage;

            // This version flag is passed to each CreateOperators call below.
            bool isFileVersionAtLeast6 = Manager.File.IsMLFileVersionAtLeast(6, EnumMLFileFormat.MLV6);

            // The text is checked first, and a failure returns before any parsing.
            if (LibUI.ValidateString(MyData.Expression, false, null, null, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.Expression), out sMessage) != EnumValidateResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return true;
            }

            // CreateOperators is given the same operand list that filled drpObject for the mode,
            // and on failure focus returns to the text box so the user can correct it.
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (!MyData.CreateOperators(Manager.Variable.GetExpressionVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this)), Manager.File.CodePageName, isFileVersionAtLeast6, out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    txtExpression.Focus();
                    return true;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input)
            {
                if (!MyData.CreateOperators(Manager.Input.GetInputItems(EnumGetInputItemsMask.All), Manager.File.CodePageName, isFileVersionAtLeast6, out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    txtExpression.Focus();
                    return true;
                }
            }
            else if (EditObjectType == EnumEditObjectType.PrintNumber)
            {
                // Besides the parse, PrintNumber can check whether the expression refers to the
                // print-number input itself.
                string message;
                List<Input.Data.Input> oInputItems = Manager.Input.GetInputItems(EnumGetInputItemsMask.All);
                if (!MyData.CreateOperators(oInputItems, Manager.File.CodePageName, isFileVersionAtLeast6, out message))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(message);
                    txtExpression.Focus();
                    return true;
                }

                // Without the caution request this returns false here, before the function-keyword
                // check at the end of the method.
                if (!IsShownPrintNumberCaution)
                {
                    return false;
                }

                Input.Data.Input oInput;
                // A calculator is built for the same inputs to list which items the expression
                // uses.
                MLCalculateInput oInputAnalyze = MyData.CreateMLCalculate(oInputItems, Manager.File.CodePageName, isFileVersionAtLeast6);

                // プリント数を取得できるか
                if (Manager.Input.GetInputItem(EditObjectID, out oInput) && oInput != null && oInput.IsPrintNumber)
                {
                    // 入力不可設定のチェックを行う
                    List<Input.Data.TestCalculateItem> oItemDatas = new List<Input.Data.TestCalculateItem>();
                    // If GetTestDialogItem fails no question is asked and the keyword check below
                    // still runs.
                    if (oInputAnalyze.GetTestDialogItem(out oItemDatas))
                    {
                        // Counts the items whose ObjectID equals EditObjectID; for example an
                        // expression using two items, one of which is the edited input, gives 1.
                        int iCount = oItemDatas.Where(oItem => oItem.ObjectID == this.EditObjectID).Select(oItem => oItem.ObjectID).Count();

                        // プリント数に入力要素がない
                        if (iCount < 1 && oInput.CanInput)
                        {
                            // A count of 0 with CanInput true asks whether to turn input off; the
                            // flag changes only on Yes.
                            sMessage = GetString(Const.ResourceKeys.MessageBoxText.Q_ChangeDisableInput);
                            if (MessageBoxResult.Yes == MessageBoxBase.ShowQuestionLevelMessage(sMessage, MessageBoxButton.YesNo))
                            {
                                oInput.CanInput = false;
                            }
                        }
                        // プリント数に入力要素がある
                        else if (1 <= iCount && !oInput.CanInput)
                        {
                            // A count of 1 or more with CanInput false asks whether to turn input
                            // on; No leaves the flag as it was.
                            sMessage = GetString(Const.ResourceKeys.MessageBoxText.Q_ChangeEnableInput);
                            if (MessageBoxResult.Yes == MessageBoxBase.ShowQuestionLevelMessage(sMessage, MessageBoxButton.YesNo))
                            {
                                oInput.CanInput = true;
                            }
                        }
                    }
                }
            }

            // Each KEYWORD token must name a function in the common settings that allows numeric
            // expressions; the first failure shows W_InvalidFunction formatted with the token and
            // returns true.
            foreach (MLCalculateOperator oOperator in MyData.Operators)
            {
                if (oOperator.TokenClass == EnumTokenClass.KEYWORD)
                {
                    // Looks the token up in Manager.App.CommonSettings directly rather than in
                    // m_oFunctions, so a function hidden from the combo by the version rule still
                    // passes here if it is known and numeric.
                    FunctionInfo oFunction = Manager.App.CommonSettings.FunctionInfos.GetFunction(oOperator.Token);
                    if (oFunction == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidFunction, oOperator.Token));
                        txtExpression.Focus();
                        return true;
                    }

                    // A function known to the catalogue but not numeric is rejected with the same
                    // message as an unknown one.
                    if (!oFunction.CanNumericExpression)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_InvalidFunction, oOperator.Token));
                        txtExpression.Focus();
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
        #endregion

        #region イベント
        /// <summary>
        /// Builds the combo lists and sets the captions for the current EditObjectType, all on the
        /// first Loaded only.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitialLoad)
                {
                    // The finally block still sets m_bInitialLoad, so a first load without an
                    // ExpressionSettings DataContext is not retried on a later Loaded.
                    if (MyData == null)
                    {
                        return;
                    }

                    // Assigning these properties updates the bound combo boxes; the lists depend
                    // on EditObjectType and the version flag at this moment.
                    ObjectItems = GetExpressionObjectItems();
                    FunctionItems = GetFunctionItems();

                    if (EditObjectType == EnumEditObjectType.Variable)
                    {
                        grpObject.Header = GetString("Objcet.Variable.Content");
                        btnObjectInsert.Content = GetString("BtnInsert.Variable.Content");
                    }
                    else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                    {
                        // Input and PrintNumber share the insert button text, and only the group
                        // header changes for the MLSort application type.
                        if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
                        {
                            grpObject.Header = GetString("Objcet.Sort.Content");

                        }
                        else
                        {
                            grpObject.Header = GetString("Objcet.Input.Content");
                        }
                        btnObjectInsert.Content = GetString("BtnInsert.Input.Content");
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early return and any exception.
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// In Variable mode, Enter writes the typed text to MyData.Expression, wrapped in Backup
        /// and Commit; the input modes ignore the key here.
        /// </summary>
        private void txtExpression_PreviewDown(object sender, KeyEventArgs e)
        {
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (e.Key == Key.Return)
                {
                    // The write happens only when the text differs, so pressing Enter again does
                    // not produce another Backup/Commit pair.
                    if (!MyData.Expression.Equals(txtExpression.Text))
                    {
                        DialogUndoRedoManager.Backup(this);
                        MyData.Expression = txtExpression.Text;
                        DialogUndoRedoManager.Commit(this);
                    }

                    // Marked handled even when the text is unchanged, so Enter never goes on to
                    // the text box or later handlers in Variable mode.
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Writes the typed text back in Variable mode when focus leaves, using the same
        /// compare-then-Backup/Commit steps as the Enter handler.
        /// </summary>
        private void txtExpression_LostFocus(object sender, RoutedEventArgs e)
        {
            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // Checks IsKeyboardFocused of the user control itself, not of txtExpression.
                if (!IsKeyboardFocused)
                {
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
        /// Validates with ShowMessageBox, without the print-number caution, then analyzes the
        /// expression and opens TestCalculate as a modal dialog owned by this control's window.
        /// </summary>
        private void TestCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A true result means a warning was already shown, so the test is not run.
            if (ShowMessageBox())
            {
                return;
            }

            bool isFileVersionAtLeast6 = Manager.File.IsMLFileVersionAtLeast(6, EnumMLFileFormat.MLV6);

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                // The calculator uses the same variable list and version flag as the validation in
                // ShowMessageBox.
                MLCalculateVariable oVariableAnalyze = MyData.CreateMLCalculate(Manager.Variable.GetExpressionVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this)), Manager.File.CodePageName, isFileVersionAtLeast6);

                string sMessage;
                if (!oVariableAnalyze.Analyze(out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    return;
                }

                // In Variable mode the dialog gets the variable number and MyData.Clone() rather
                // than MyData itself, with the calculator as its DataContext.
                new TestCalculate(EnumEditObjectType.Variable, Manager.Variable.GetVariableNumber(this), MyData.Clone() as ExpressionSettings)
                {
                    Owner = Window.GetWindow(this),
                    DataContext = oVariableAnalyze
                }.ShowDialog();
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                // Input and PrintNumber share one calculator over all input items.
                MLCalculateInput oInputAnalyze = MyData.CreateMLCalculate(Manager.Input.GetInputItems(EnumGetInputItemsMask.All), Manager.File.CodePageName, isFileVersionAtLeast6);
                string sMessage;
                if (!oInputAnalyze.Analyze(out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    return;
                }

                // In the input modes the dialog gets the actual mode and EditObjectID instead of
                // the variable number.
                new TestCalculate(EditObjectType, EditObjectID, MyData.Clone() as ExpressionSettings)
                {
                    Owner = Window.GetWindow(this),
                    DataContext = oInputAnalyze
                }.ShowDialog();
            }
        }
        /// <summary>
        /// Always enabled; the checks are done inside the executed handler.
        /// </summary>
        private void TestCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Builds the operand token with the check that fits the mode and inserts it; for any other
        /// EditObjectType an empty string is inserted.
        /// </summary>
        private void InsertObjectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string sExpression = string.Empty;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (!CheckInsertVariable(out sExpression))
                {
                    return;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (!CheckInsertInputItem(out sExpression))
                {
                    return;
                }
            }

            // Reached only after a successful check, or with an empty string for a mode that
            // matches neither branch.
            InsertExpression(sExpression);
        }
        /// <summary>
        /// Enabled only after the control is loaded and when the selected object fits the current
        /// mode: a VariableItem in Variable mode, an Input in the other two modes.
        /// </summary>
        private void InsertObjectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (IsLoaded)
            {
                if (EditObjectType == EnumEditObjectType.Variable)
                {
                    if ((drpObject.SelectedValue is VariableItem) && (drpObject.SelectedValue != null))
                    {
                        e.CanExecute = true;
                    }
                }
                else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
                {
                    if ((drpObject.SelectedValue is Input.Data.Input) && (drpObject.SelectedValue != null))
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }
        /// <summary>
        /// The operator commands from here on are always enabled, and each inserts its fixed
        /// character at the caret through InsertExpression, replacing any selection.
        /// </summary>
        private void InsertPlusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("+");
        }
        private void InsertPlusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertMinusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("-");
        }
        private void InsertMinusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertAsterCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("*");
        }
        private void InsertAsterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertDivisionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("/");
        }
        private void InsertDivisionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertSurplusCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Inserts a single backslash character.
            InsertExpression("\\");
        }
        private void InsertSurplusCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertLBracketCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression("(");
        }
        private void InsertLBracketCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void InsertRBracketCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            InsertExpression(")");
        }
        private void InsertRBracketCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Opens the selected function's own settings dialog and inserts the text it returns as its
        /// DataContext.
        /// </summary>
        private void InsertFunctionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(drpFunction.SelectedValue is FunctionInfo))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectFunctionError));
                return;
            }

            // A null dialog from CreateSettingDialog gets its own warning, separate from the case
            // where no function is selected.
            ThemedWindowBase oDialog = (drpFunction.SelectedValue as FunctionInfo).CreateSettingDialog();
            if (oDialog == null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FunctionDialogError));
                return;
            }

            string sErrorMessage;
            // Only an OK result inserts text, and any other result leaves the expression
            // unchanged.
            if (oDialog.ShowDialog(out sErrorMessage) == EnumResult.OK)
            {
                InsertExpression(oDialog.DataContext as string);
            }
        }
        /// <summary>
        /// Enabled only after loading and while a FunctionInfo is selected in drpFunction.
        /// </summary>
        private void InsertFunctionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (IsLoaded)
            {
                if ((drpFunction.SelectedValue is FunctionInfo) && (drpFunction.SelectedValue != null))
                {
                    e.CanExecute = true;
                }
            }
        }
        /// <summary>
        /// Sets the spinner ranges from the selected operand's length and enables them; for a
        /// length of 10 the start is 1 of 1..10 and the end is 10 of 1..10.
        /// </summary>
        private void drpObjectSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            const int MIN_POS = 1;

            if (EditObjectType == EnumEditObjectType.Variable)
            {
                if (drpObject.SelectedValue is VariableItem)
                {
                    VariableItem oVariable = drpObject.SelectedValue as VariableItem;

                    // Setting MinValue and MaxValue before Value keeps the new defaults inside the
                    // new range.
                    spnStartPos.MinValue = MIN_POS;
                    spnStartPos.MaxValue = oVariable.Length;
                    spnStartPos.Value = 1;

                    spnEndPos.MinValue = MIN_POS;
                    spnEndPos.MaxValue = oVariable.Length;
                    spnEndPos.Value = oVariable.Length;

                    spnStartPos.IsEnabled = true;
                    spnEndPos.IsEnabled = true;
                    return;
                }
            }
            else if (EditObjectType == EnumEditObjectType.Input || EditObjectType == EnumEditObjectType.PrintNumber)
            {
                if (drpObject.SelectedValue is Input.Data.Input)
                {
                    Input.Data.Input oInput = drpObject.SelectedValue as Input.Data.Input;

                    spnStartPos.MinValue = MIN_POS;
                    spnStartPos.MaxValue = oInput.InputLength;
                    spnStartPos.Value = 1;

                    spnEndPos.MinValue = MIN_POS;
                    spnEndPos.MaxValue = oInput.InputLength;
                    spnEndPos.Value = oInput.InputLength;

                    spnStartPos.IsEnabled = true;
                    spnEndPos.IsEnabled = true;

                    return;
                }
            }

            // Reached when the selection does not fit the mode, such as a cleared selection, so
            // the positions cannot be edited without a valid operand.
            spnStartPos.IsEnabled = false;
            spnEndPos.IsEnabled = false;
        }
        /// <summary>
        /// Shows the selected function's format and description; a non-function selection leaves
        /// the previous text in place.
        /// </summary>
        private void drpFunctionSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!(drpFunction.SelectedValue is FunctionInfo))
            {
                return;
            }

            FunctionInfo oFunction = drpFunction.SelectedValue as FunctionInfo;
            txtFormat.Text = oFunction.Format;
            txtDescription.Text = oFunction.Description;
        }
        /// <summary>
        /// Calls DialogUndoRedoManager.Backup before an edit reported by the sender.
        /// </summary>
        private void Updating(object sender, System.EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);
        }
        /// <summary>
        /// Calls DialogUndoRedoManager.Commit after the edit, closing the pair opened by Updating.
        /// </summary>
        private void Updated(object sender, System.EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }
        #endregion
    }
}
