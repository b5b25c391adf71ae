/*
 * Shows each AI entry of an AI template as a grid row and turns the user's choices into a symbol
 * variable. The constructor has the variable manager set the AI variable names, then adds one
 * SymbolVariableItem per AI that has a known settings entry, and binds that collection to the
 * grid. The template's CanChangeSelect flag shows or hides the Target column, and CanChangeOrder
 * shows or hides the move buttons and gates the move commands. Move Up and Move Down reorder the
 * shared collection in place. CreateSymbolVariable then sends the AIInfo of the targeted rows in
 * their current order, so what the user sees in the grid is what gets created. Validate checks the
 * variable name and the row selection that CreateSymbolVariable relies on.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// SetSymbolVariable.xaml の相互作用ロジック
	/// </summary>
	public partial class SetSymbolVariable : MLV5.Controls.LingualUserControl
	{
        /// <summary>上へ移動コマンド</summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        /// <summary>下へ移動コマンド</summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// Held for its ConfigurationName, which is passed on when the variable is created, and for
        /// the CanChangeSelect and CanChangeOrder flags that the validation and command handlers
        /// read.
        /// </summary>
        private Common.App.Data.AITemplateInfo m_oAITemplateInfo;

        /// <summary>
        /// The grid's item source and the only place where row order and target flags are kept. The
        /// move commands change it directly, and CreateSymbolVariable reads it.
        /// </summary>
        private ArrayOfSymbolVariableItem m_oArrayOfSymbolVariableItem = new ArrayOfSymbolVariableItem();

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSymbolVariable(Common.App.Data.AITemplateInfo oAITemplateInfo)
        {
            // 初期設定
            this.InitializeComponent();

            this.m_oAITemplateInfo = oAITemplateInfo;

            // When the Target column is hidden, every row keeps the IsTarget = true set in the
            // loop below, so all listed AIs are included.
            if (oAITemplateInfo.CanChangeSelect)
            {
                this.colTarget.Visible = true;
            }
            else
            {
                this.colTarget.Visible = false;
            }

            // When the order is fixed, the move buttons are hidden. The commands are still bound,
            // but report that they cannot execute.
            if (oAITemplateInfo.CanChangeOrder)
            {
                this.grdButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.grdButton.Visibility = Visibility.Collapsed;
            }

            // Called before the loop reads each AIInfo's VariableName. Its string output is not
            // used on this page.
            string sDummyValue;
            Manager.Variable.SetAIVariableNames(ref oAITemplateInfo, out sDummyValue);

            foreach (var oAIInfo in oAITemplateInfo.AIInfos)
            {
                // An AI with no settings entry is skipped, so the grid can have fewer rows than
                // the template has AIInfos, and a skipped AI is never passed to
                // CreateSymbolVariable.
                var oAISettingInfo = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oAIInfo.AINumber);
                if (oAISettingInfo != null)
                {
                    var oSymbolVariableItem = new SymbolVariableItem();
                    oSymbolVariableItem.IsTarget = true;
                    oSymbolVariableItem.AINumber = oAIInfo.AINumber;
                    oSymbolVariableItem.Class = oAISettingInfo.Class;
                    oSymbolVariableItem.VariableName = oAIInfo.VariableName;
                    oSymbolVariableItem.DisplayFormat = oAISettingInfo.DisplayFormat;
                    oSymbolVariableItem.AIInfo = oAIInfo;
                    this.m_oArrayOfSymbolVariableItem.Add(oSymbolVariableItem);
                }
            }

            // The grid is cleared before the collection is assigned, so it binds to the finished
            // collection rather than to an earlier source.
            this.grdCtrl.ItemsSource = null;
            this.grdCtrl.ItemsSource = this.m_oArrayOfSymbolVariableItem;
        }

        #endregion

        #region プロパティ

        /// <summary>入力された値にSymbolVariableNameプロパティを加えた変数名をSymbolVariableItemとして出力</summary>
        /// <param name="eSymbolType">[IN]シンボルタイプ情報</param>
        /// <param name="oVariableItem">[OUT]作成した変数アイテム</param>
        /// <param name="sError">[OUT]エラーが発生した場合のメッセージ</param>
        /// <returns>正常に変数名が作成されたなら true そうでなければfalse</returns>
        public bool CreateSymbolVariable(EnumSymbolTypes eSymbolType, Design.Manager.DesignUndoBufferInfo oUndoBufferInfo, out VariableItem oVariableItem, out string sError)
        {
            // Only rows with IsTarget set are passed on, in grid order. For example, rows A, C, B
            // with B unticked send A then C. The entered name, the template's ConfigurationName
            // and the undo buffer item go with them.
            bool bRes = Manager.Variable.CreateSymbolVariable(eSymbolType, this.txtSymbolVariableName.Text, this.m_oAITemplateInfo.ConfigurationName, this.m_oArrayOfSymbolVariableItem.Where(n => n.IsTarget).Select(n => n.AIInfo), oUndoBufferInfo.BufferItem, out oVariableItem, out sError);
            return bRes;
        }

        /// <summary>
        /// 入力指定チェック
        /// </summary>
        /// <param name="sError">エラーメッセージを示す戻り値</param>
        /// <returns>エラーメッセージを出力する true 許可する false 拒否</returns>
        public bool Validate(out string sError)
        {
            // The checks run in order and return on the first failure. The name must not be blank,
            // must not already appear among the existing variable names, and, only when selection
            // is allowed, at least one row must be targeted.
            if (string.IsNullOrWhiteSpace(this.txtSymbolVariableName.Text))
            {
                sError = this.GetString("SymbolVariableNameIsEmpty.ValidationError");
                return false;
            }
            else if (Manager.Variable.GetVariables().GetNames().Contains(this.txtSymbolVariableName.Text))
            {
                sError = this.GetString("SymbolVariableNameIsOverlap.ValidationError");
                return false;
            }
            else if (this.m_oAITemplateInfo.CanChangeSelect)
            {
                // When selection is not allowed, this check is skipped because every row stays
                // targeted.
                if (this.m_oArrayOfSymbolVariableItem.Where(n => n.IsTarget).Select(n => n.AIInfo).Count() <= 0)
                {
                    sError = this.GetString("NoSelectAI.ValidationError");
                    return false;
                }
            }

            sError = string.Empty;
            return true;
        }
        #endregion

        /// <summary>コンテキストメニューを閉じる</summary>
        private void CloseContextMenu()
        {
            // Closes any open context menu or popup first, so none is left over the grid while
            // rows are reordered.
            this.dxbManager.CloseAllPopups();
        }

        #region コントロールのイベント処理

        /// <summary>
        /// ユーザーコントロールがロードされた後に処理されます。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 最初の入力コントロールにフォーカスを設定する
            if (!this.txtSymbolVariableName.Focus())
            {
                // グリッドの設定
                this.grdView.InitializeFocus();
            }
        }

        /// <summary>上へボタン押下時実行する</summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();
                // An open cell editor is closed before the move, so a pending edit is finished
                // before its row changes position.
                if (this.grdView.ActiveEditor != null) this.grdView.CloseEditor();
                object oFocusedRow;
                // Acts only when the grid reports a selected item. The cast assumes every grid row
                // is a SymbolVariableItem.
                if (grdView.GetSelectedItem(out oFocusedRow))
                {
                    this.m_oArrayOfSymbolVariableItem.Up((SymbolVariableItem)oFocusedRow);
                }
            }
            catch (Exception oException)
            {
                // Errors are passed to HandleException instead of escaping the command handler.
                this.HandleException(oException, false);
                return;
            }
        }

        /// <summary>上へボタン押下時実行する</summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // A template with a fixed order disables the command outright, even though it
                // stays bound to the hidden button.
                if (!this.m_oAITemplateInfo.CanChangeOrder) { e.CanExecute = false; return; }
                // Returns without setting CanExecute, which stays at its default of false, so the
                // command is disabled while the selected row and the focused row differ.
                if (!this.grdView.IsEqualSelectedRowFocusedRow()) return;
                
                object oFocusedRow;
                if (this.grdView.GetSelectedItem(out oFocusedRow) && (oFocusedRow != null))
                {
                    // Only the first row cannot move up. For example, with rows A, B, C, Up is
                    // enabled for B and C and disabled for A.
                    if (!oFocusedRow.Equals(this.m_oArrayOfSymbolVariableItem[0]))
                    {
                        e.CanExecute = true;
                        return;
                    }
                }                
                e.CanExecute = false;
            }
            catch (Exception oException)
            {
                this.HandleException(oException, false);
                e.CanExecute = false;
                return;
            }
        }

        /// <summary>下へボタン押下時実行する</summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();
                if (this.grdView.ActiveEditor != null) this.grdView.CloseEditor();
                object oFocusedRow;
                if (grdView.GetSelectedItem(out oFocusedRow))
                {
                    this.m_oArrayOfSymbolVariableItem.Down((SymbolVariableItem)oFocusedRow);
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException, false);
                return;
            }
        }

        /// <summary>下へボタン押下時実行する</summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!this.m_oAITemplateInfo.CanChangeOrder) { e.CanExecute = false; return; }
                if (!this.grdView.IsEqualSelectedRowFocusedRow()) return;
               
                object oFocusedRow;
                if (this.grdView.GetSelectedItem(out oFocusedRow) && (oFocusedRow != null))
                {
                    // When the collection holds a null entry, the second-to-last element is
                    // treated as the last movable row. For example, with [A, B, null] (Count 3), B
                    // at index 1 cannot move down but A can. The Count >= 2 test keeps the index
                    // at zero or above.
                    if (this.m_oArrayOfSymbolVariableItem.Contains(null))
                    {
                        if (this.m_oArrayOfSymbolVariableItem.Count >= 2 && !oFocusedRow.Equals(this.m_oArrayOfSymbolVariableItem[this.m_oArrayOfSymbolVariableItem.Count - 2]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                    else
                    {
                        // With no null entries, only the last element is blocked. For example,
                        // with [A, B, C], Down is disabled for C.
                        if (!oFocusedRow.Equals(this.m_oArrayOfSymbolVariableItem[this.m_oArrayOfSymbolVariableItem.Count - 1]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception oException)
            {
                this.HandleException(oException, false);
                e.CanExecute = false;
                return;
            }
        }

        /// <summary>
        /// Tabボタン押下時にフォーカスを移動する
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Focus handling is replaced only when the page is hosted in a SymbolWizard window. In
            // any other host, the key is left to default handling.
            var oWindow = Window.GetWindow(this) as SymbolWizard;
            if (oWindow != null)
            {
                // Sets the Tab cycle from the grid: the move buttons, the wizard's Back, Next and
                // Cancel buttons, then the name box. The same list is also passed reversed, and
                // the helper's result decides whether the key counts as handled.
                var aControls = new UIElement[]
                {
                    this.btnMoveUp,
                    this.btnMoveDown,
                    oWindow.btnBack,
                    oWindow.btnNext,
                    oWindow.btnCancel,
                    this.txtSymbolVariableName
                };

                e.Handled = LibUI.MoveFocusTab(e, aControls, aControls.Reverse().ToArray());
            }
        }

        #endregion
	}
}
