/*
 * A WPF settings panel that edits the copy settings of the VariableItem given as its DataContext:
 * when the copy runs (before or after), which variable is copied, and the start and end positions
 * within it. Several methods read the same timing and source selection, and the m_bInitialLoad
 * flag stops the timing handler from acting until the first Loaded has finished. Loaded fills the
 * timing and source-variable choices once, shows the matching tabs and sets the position spinners'
 * limits. A change of timing rebuilds the source choices. A change of source variable resets the
 * limits and default positions between an undo/redo backup and commit. ShowMessageBox runs the
 * checks when the dialog's OK is pressed.
 */
namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Editors;
    using DevExpress.XtraEditors.DXErrorProvider;
    using MLV5.Common.InputSetting;
    using MLV5.Common.Variable;
    using MLV5.Common.Variable.Data;
    using MLV5.Controls;
    using MLV5.MLDesign.Variable.UI.Controls;

    /// <summary>SetCopyパネル</summary>
    public partial class SetCopy : LingualUserControl
    {
        /// <summary>
        /// Set to true in the finally block of UserControl_Loaded, so it becomes true after the
        /// first Loaded even when that load returned early or threw. After that, later Loaded
        /// events skip setup and cmbTiming_SelectedIndexChanged starts rebuilding the choices.
        /// </summary>
        public bool m_bInitialLoad;

        /// <summary>SetCopyパネルクラスのコンストラクタ</summary>
        public SetCopy()
        {
            this.InitializeComponent();
            // In basic mode, the constructor sets the edit-parameter control's four flags for
            // line-feed removal, character removal, character addition and replace to false.
            if (Manager.App.IsBasicMode == true)
            {
                SetEditParameter.IsRemoveLineFeed = false;
                SetEditParameter.IsRemoveCharacter = false;
                SetEditParameter.IsAddCharacter = false;
                SetEditParameter.IsReplace = false;
            }
        }

        /// <summary>編集対象の変数データ</summary>
        private VariableItem MyData
        {
            get
            {
                // Gives null when the DataContext is missing or is not a VariableItem. The Loaded,
                // DataContextChanged and validation handlers check for this, but ShowMessageBox
                // reads it without a check.
                return this.DataContext as VariableItem;
            }
        }

        /// <summary>設定タイミングの選択肢の依存関係プロパティ</summary>
        public static readonly System.Windows.DependencyProperty TimingItemsProperty = System.Windows.DependencyProperty.Register(
            "TimingItems",
            typeof(List<ComboBoxEditItem>),
            typeof(SetCopy),
            new PropertyMetadata(null));

        /// <summary>設定タイミングの選択肢</summary>
        public List<ComboBoxEditItem> TimingItems
        {
            // This is backed by a dependency property, so assigning a new list raises the change
            // notification that WPF bindings need. The setter is private, so only this panel
            // replaces the list.
            get { return (List<ComboBoxEditItem>)GetValue(TimingItemsProperty); }
            private set { SetValue(TimingItemsProperty, value); }
        }

        /// <summary>コピー変数の選択肢の依存関係プロパティ</summary>
        public static readonly System.Windows.DependencyProperty CopyVariableItemsProperty = System.Windows.DependencyProperty.Register(
            "CopyVariableItems",
            typeof(List<ComboBoxEditItem>),
            typeof(SetCopy),
            new PropertyMetadata(null));

        /// <summary>コピー変数の選択肢</summary>
        public List<ComboBoxEditItem> CopyVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(CopyVariableItemsProperty); }
            private set { SetValue(CopyVariableItemsProperty, value); }
        }

        /// <summary>OK押下時のチェックを行う。（ダイアログがOKのときに呼ばれます。）</summary>
        /// <returns>OK押下時に問題があるときにはtrueを返す</returns>
        /// <remarks>自パネルのOK押下時のみに使用してください。ダイアログで自動で呼び出されます。</remarks>
        public bool ShowMessageBox()
        {
            // The checks run in a fixed order and stop at the first problem, so one OK press shows
            // at most one message. The order is: the spinners' own checks, then start against end,
            // then the source variable, then the edit parameters.
            if (spnStartPos.ShowMessageBox() == true)
            {
                return true;
            }

            if (spnEndPos.ShowMessageBox() == true)
            {
                return true;
            }

            // For example, with StartPos 5 and EndPos 3 the user gets a warning, focus moves to
            // the start spinner, and the dialog is told there is a problem.
            if (this.MyData.CopySettings.StartPos > this.MyData.CopySettings.EndPos)
            {
                MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_PosMisMatch), MessageBoxButton.OK, null, "#AppName#");
                spnStartPos.Focus();
                return true;
            }

            // The candidate list is built again from the saved timing, the type of the variable
            // being edited and its number. It uses the same Manager.Variable calls as
            // GetCopyVariableItems, so the saved choice is checked against what the combo would
            // offer now.
            List<VariableItem> _SetVars;
            if (this.MyData.CopySettings.Timing == EnumCopyTiming.Before)
            {
                _SetVars = Manager.Variable.GetCopyBeforeVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
            }
            else
            {
                _SetVars = Manager.Variable.GetCopyAfterVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
            }

            // The saved CopyVariable must equal the Number of one of the candidates. If it does
            // not, the message depends on the combo. When nothing is selected, or the selection is
            // a VariableNumber that is not valid (such as the blank first entry), W_CopyVariable
            // is shown. Otherwise the chosen variable is no longer among the candidates and
            // W_CopyVariableInvalid is shown.
            if (
                _SetVars.Where(oItem => oItem.Number.Equals(this.MyData.CopySettings.CopyVariable)).Count() == 0)
            {
                if (this.cmbCopyVariable.SelectedValue == null ||
                    (this.cmbCopyVariable.SelectedValue as VariableNumber).IsValid == false)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CopyVariable), MessageBoxButton.OK, null, "#AppName#");
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.ResourceKeys.MessageBoxText.W_CopyVariableInvalid), MessageBoxButton.OK, null, "#AppName#");
                }
                cmbCopyVariable.Focus();
                return true;
            }

            // The edit parameters are checked only for the Before timing, which is also the only
            // timing for which ShowTab shows their tab.
            if (this.MyData.CopySettings.Timing == EnumCopyTiming.Before)
            {
                if (this.SetEditParameter.ShowMessageBox() == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>設定タイミングに応じてタブを切り替える</summary>
        private void ShowTab()
        {
            // The method returns without touching the tabs when nothing valid is selected.
            // EnumCopyTiming values other than Before and After also leave the tabs as they are.
            if ((cmbTiming.SelectedValue is EnumCopyTiming) == false) return;

            switch ((EnumCopyTiming)cmbTiming.SelectedValue)
            {
                case EnumCopyTiming.Before:
                    this.tabItemCopy.Visibility = Visibility.Visible;
                    this.tabItemEditPram.Visibility = Visibility.Visible;
                    this.tabCtrl.SelectedItem = this.tabItemCopy;
                    break;

                // Before shows both tabs, while After collapses the edit-parameter tab. In both
                // cases the copy tab is selected, so a hidden tab is never left selected.
                case EnumCopyTiming.After:
                    this.tabItemCopy.Visibility = Visibility.Visible;
                    this.tabItemEditPram.Visibility = Visibility.Collapsed;
                    this.tabCtrl.SelectedItem = this.tabItemCopy;
                    break;
            }
        }

        /// <summary>コピー変数用の選択肢作成</summary>
        /// <returns>コピー変数の選択肢</returns>
        private List<ComboBoxEditItem> GetCopyVariableItems()
        {
            List<ComboBoxEditItem> _Items = new List<ComboBoxEditItem>();

            // With no timing selected, the method returns an empty list and looks up no variables.
            if ((cmbTiming.SelectedValue is EnumCopyTiming) == false) return _Items;

            try
            {
                List<VariableItem> _SetVars;

                if ((EnumCopyTiming)cmbTiming.SelectedValue == EnumCopyTiming.Before)
                {
                    _SetVars = Manager.Variable.GetCopyBeforeVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
                }
                else
                {
                    _SetVars = Manager.Variable.GetCopyAfterVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
                }

                // The first entry is blank: its tag is a new default VariableNumber and it is
                // collapsed, so the drop-down does not show it.
                _Items.Add(new ComboBoxEditItem()
                {
                    Tag = new VariableNumber(),
                    Content = string.Empty,
                    Visibility = Visibility.Collapsed,
                });

                // Each candidate becomes an entry whose tag is a clone of its Number and whose
                // text is its Name, in the order Manager.Variable returned them.
                foreach (var item in _SetVars)
                {
                    _Items.Add(new ComboBoxEditItem()
                    {
                        Tag = item.Number.Clone(),
                        Content = item.Name,
                    });
                }
            }
            catch (Exception ex)
            {
                // On any exception, entries already added are dropped, so callers get an empty
                // list instead of a partial one. The exception goes to HandleException with false.
                _Items.Clear();
                base.HandleException(ex, false);
            }
            return _Items;
        }

        /// <summary>コピー元変数の長さに応じて位置の最大値を設定する</summary>
        private void UpdateLength()
        {
            // When there is no usable source variable, both spinners get this fixed limit of 30000
            // and are disabled. The same fallback is used when the selection is not a
            // VariableNumber and when the lookup below fails.
            const int NOT_SELECT_ITEM_LENGTH = 30000;
            if ((cmbCopyVariable.SelectedValue is VariableNumber) == false)
            {
                this.spnStartPos.MaxValue = NOT_SELECT_ITEM_LENGTH;
                this.spnEndPos.MaxValue = NOT_SELECT_ITEM_LENGTH;

                this.spnStartPos.IsEnabled = false;
                this.spnEndPos.IsEnabled = false;
                return;
            }

            int _CopySrcLength;
            if (Manager.Variable.GetVariable(cmbCopyVariable.SelectedValue as VariableNumber, out VariableItem _Item) == true)
            {
                _CopySrcLength = _Item.Length;
            }
            else
            {
                this.spnStartPos.MaxValue = NOT_SELECT_ITEM_LENGTH;
                this.spnEndPos.MaxValue = NOT_SELECT_ITEM_LENGTH;

                this.spnStartPos.IsEnabled = false;
                this.spnEndPos.IsEnabled = false;
                return;
            }

            // This is the length of the variable being edited, which is the target of the copy, as
            // opposed to the source length just read.
            int _Length = Manager.Variable.GetEditVariableLength(this);

            this.spnStartPos.MaxValue = _CopySrcLength;
            this.spnEndPos.MaxValue = _CopySrcLength;

            // When DialogUndoRedoManager.IsRun(this) is true, the positions are left as they are.
            // Otherwise StartPos becomes 1 and EndPos becomes the smaller of the source length and
            // the target length, where a target length of 0 or less counts as 1. For example,
            // source 20 and target 8 give EndPos 8, source 5 and target 8 give 5, and source 20
            // and target 0 give 1.
            if (DialogUndoRedoManager.IsRun(this) == false)
            {
                this.MyData.CopySettings.StartPos = 1;
                if (_Length <= 0)
                {
                    _Length = 1;
                }
                if (_CopySrcLength > _Length)
                {
                    this.MyData.CopySettings.EndPos = _Length;
                }
                else
                {
                    this.MyData.CopySettings.EndPos = _CopySrcLength;
                }
            }

            this.spnStartPos.IsEnabled = true;
            this.spnEndPos.IsEnabled = true;
        }

        #region イベント処理

        /// <summary>ページロード</summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This is the same fallback limit as in UpdateLength, used when the saved source
            // variable cannot be found.
            const int NOT_SELECT_ITEM_LENGTH = 30000;

            try
            {
                // Setup runs only on the first Loaded.
                if (this.m_bInitialLoad == false)
                {
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // GetCopyVariableItems and ShowTab both read cmbTiming.SelectedValue and do
                    // nothing useful until it holds an EnumCopyTiming, so they come after the
                    // timing choices are assigned.
                    this.TimingItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumCopyTiming));
                    this.CopyVariableItems = GetCopyVariableItems();

                    this.ShowTab();

                    // Unlike UpdateLength, this only sets the limits and enabled state from the
                    // saved CopyVariable. The saved start and end positions are not reset.
                    if (Manager.Variable.GetVariable(this.MyData.CopySettings.CopyVariable, out VariableItem _Item) == true)
                    {
                        this.spnStartPos.MaxValue = _Item.Length;
                        this.spnEndPos.MaxValue = _Item.Length;

                        this.spnStartPos.IsEnabled = true;
                        this.spnEndPos.IsEnabled = true;
                    }
                    else
                    {
                        this.spnStartPos.MaxValue = NOT_SELECT_ITEM_LENGTH;
                        this.spnEndPos.MaxValue = NOT_SELECT_ITEM_LENGTH;

                        this.spnStartPos.IsEnabled = false;
                        this.spnEndPos.IsEnabled = false;
                    }

                    // The edit-parameter control receives a two-element array: the object kind
                    // Variable and the edited VariableItem.
                    this.SetEditParameter.ThisItem = new object[] { EnumEditObjectType.Variable, this.MyData };
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
            finally
            {
                this.m_bInitialLoad = true;
            }
        }

        /// <summary>データコンテキスト更新イベント</summary>
        /// <param name="sender">処理対象の設定パネルオブジェクト</param>
        /// <param name="e">DataContext更新時のイベントパラメータ</param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // CopySettings is created when it is missing, because Loaded and ShowMessageBox
                // read MyData.CopySettings without a null check.
                if (this.MyData == null)
                {
                    return;
                }
                if (this.MyData.CopySettings == null)
                {
                    this.MyData.CopySettings = new CopySettings();
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>設定タイミング：設定タイミング選択イベント</summary>
        /// <remarks>タブ切り替えとコピー変数の選択肢を切り替える</remarks>
        private void cmbTiming_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selection changes are ignored until the first Loaded has finished; Loaded itself
                // builds the choices and sets the tabs.
                if (this.m_bInitialLoad == false)
                {
                    return;
                }

                // The source choices are rebuilt because Before and After draw candidates from
                // different Manager.Variable lists. The tabs are then switched to match.
                this.CopyVariableItems = GetCopyVariableItems();

                this.ShowTab();
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>位置：開始文字列バリデーション</summary>
        /// <param name="sender">処理対象の設定パネルオブジェクト</param>
        /// <param name="e">バリデーション発生時のイベントパラメータ</param>
        private void spnStartPos_Validate(object sender, ValidationEventArgs e)
        {
            // The upper limit passed on is the spinner's current MaxValue. That value follows the
            // source variable's length set in Loaded or UpdateLength, or the 30000 fallback.
            const int MIN_LENGTH = 1;
            const int MAX_LENGTH = 5;
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                string _ResultString;
                if (LibUI.ValidateNumber(e.Value,
                                        MIN_LENGTH,
                                        MAX_LENGTH,
                                        MIN_LENGTH,
                                        this.spnStartPos.MaxValue,
                                        base.GetString(Const.ResourceKeys.ItemName.StartPos),
                                        out _ResultString) != EnumValidateResult.OK)
                {
                    // An invalid value is marked with the message from LibUI.ValidateNumber as a
                    // warning. The spinner's ShowMessageBox, called first in this panel's
                    // ShowMessageBox, can then block OK.
                    e.IsValid = false;
                    e.SetError(_ResultString, ErrorType.Warning);
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>位置：終了文字列バリデーション</summary>
        /// <param name="sender">処理対象の設定パネルオブジェクト</param>
        /// <param name="e">バリデーション発生時のイベントパラメータ</param>
        private void spnEndPos_Validate(object sender, ValidationEventArgs e)
        {
            const int MIN_LENGTH = 1;
            const int MAX_LENGTH = 5;
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                string _ResultString;
                // This mirrors the start-position check but uses the end spinner's MaxValue and
                // the EndPos label. Whether start exceeds end is checked only in ShowMessageBox.
                if (LibUI.ValidateNumber(e.Value,
                                        MIN_LENGTH,
                                        MAX_LENGTH,
                                        MIN_LENGTH,
                                        this.spnEndPos.MaxValue,
                                        base.GetString(Const.ResourceKeys.ItemName.EndPos),
                                        out _ResultString) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(_ResultString, ErrorType.Warning);
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>更新前イベント</summary>
        /// <param name="sender">処理対象の設定パネルオブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void Updating(object sender, EventArgs e)
        {
            // The backup is taken before the change is applied and committed in Updated. When the
            // sender is the source-variable combo, UpdateLength also runs after the backup, so its
            // new limits and default positions follow the snapshot.
            DialogUndoRedoManager.Backup(this);

            if (cmbCopyVariable.Equals(sender))
            {
                UpdateLength();
            }
        }

        /// <summary>更新後イベント</summary>
        /// <param name="sender">処理対象の設定パネルオブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void Updated(object sender, EventArgs e)
        {
            // This commit pairs with the Backup taken in Updating for the same change.
            DialogUndoRedoManager.Commit(this);
        }
        #endregion

        #region 定数定義
        /// <summary>設定画面で使用するリソースキー等の定数定義クラス</summary>
        private class Const
        {
            /// <summary>コンストラクタ</summary>
            public Const()
                : base()
            {
            }

            /// <summary>リソースキーを格納する構造体</summary>
            public struct ResourceKeys
            {
                /// <summary>ラベル名リソースキー</summary>
                public struct ItemName
                {
                    /// <summary>開始位置リソースキー</summary>
                    public const string StartPos = "ItemName.StartPos";

                    /// <summary>終了位置リソースキー</summary>
                    public const string EndPos = "ItemName.EndPos";
                }

                /// <summary>メッセージボックスで使用されるリソースキー</summary>
                public struct MessageBoxText
                {
                    /// <summary>コピー変数リソースキー</summary>
                    public const string W_CopyVariable = "MessageBoxText.W_CopyVariable";

                    /// <summary>コピー変数が存在しないリソースキー</summary>
                    public const string W_CopyVariableInvalid = "MessageBoxText.W_CopyVariableInvalid";

                    /// <summary>開始位置が終了位置より大きい場合に表示するメッセージのリソースキー</summary>
                    public const string W_PosMisMatch = "MessageBoxText.W_PosMisMatch";
                }
            }
        }
        #endregion
    }
}
