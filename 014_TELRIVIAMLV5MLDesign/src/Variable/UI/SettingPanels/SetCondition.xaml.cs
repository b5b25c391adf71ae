/*
 * Supplies the choices for, and checks, the true-side and false-side values of a variable's
 * condition settings. Two drop-down item lists, one per side, are built once. If a VariableItem is
 * already attached, the Loaded handler builds them. If not, the DataContextChanged handler builds
 * them when data arrives. ShowMessageBox first defers to the nested SetConditionPanel check. Then,
 * when ConditionSettings.IsValue is set and a side takes its value from a variable, that variable
 * must be set, valid and present in that side's list. Any failure shows a localized warning,
 * focuses that side's drop-down and returns true.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>条件設定</summary>
    public partial class SetCondition : LingualUserControl
    {
        #region 定数

        /// <summary>
        /// Holds the resource keys passed to GetString for the warning texts that ShowMessageBox
        /// shows.
        /// </summary>
        private class Const
        {
            #region リソースキー

            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// There is one key per side, so a failure on the true side and one on the
                    /// false side give distinct messages.
                    /// </summary>
                    public const string W_VariableOfTrue = "MessageBoxText.W_VariableOfTrue";
                    public const string W_VariableOfFalse = "MessageBoxText.W_VariableOfFalse";
                }
            }

            #endregion
        }

        #endregion

        #region  変数

        /// <summary></summary>
        public bool m_bInitialLoad;

        #endregion //変数(end)

        #region  依存プロパティ

        /// <summary></summary>
        public static readonly DependencyProperty ObjectTrueItemsProperty =
            DependencyProperty.Register("ObjectTrueItems", typeof(List<ComboBoxEditItem>), typeof(SetCondition));

        /// <summary></summary>
        public static readonly DependencyProperty ObjectFalseItemsProperty =
            DependencyProperty.Register("ObjectFalseItems", typeof(List<ComboBoxEditItem>), typeof(SetCondition));

        #endregion //依存プロパティ (end)

        #region  コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetCondition()
        {
            // Builds the XAML-defined content, which creates the named controls used below, such
            // as SetConditionPanel, drpTrueVariable and drpFalseVariable.
            this.InitializeComponent();
        }

        #endregion //コンストラクタ (end)

        #region  プロパティ

        /// <summary></summary>
        public List<ComboBoxEditItem> ObjectTrueItems
        {
            // Backed by a dependency property, so bindings see when the list is replaced; the
            // setter is private, so only this control's handlers assign it.
            get { return (List<ComboBoxEditItem>)GetValue(ObjectTrueItemsProperty); }
            private set { SetValue(ObjectTrueItemsProperty, value); }
        }

        /// <summary></summary>
        public List<ComboBoxEditItem> ObjectFalseItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ObjectFalseItemsProperty); }
            private set { SetValue(ObjectFalseItemsProperty, value); }
        }

        /// <summary></summary>
        private VariableItem MyData { get { return DataContext as VariableItem; } }

        #endregion //プロパティ (end)

        #region  パブリック メソッド

        /// <summary>メッセージ表示処理</summary>
        /// <returns>チェック結果(TRUE:メッセージ表示, FALSE:OK)</returns>
        public bool ShowMessageBox()
        {
            // 設定パネルチェック
            if (this.SetConditionPanel.ShowMessageBox(false))
            {
                return true;
            }

            // The variable checks apply only when IsValue is set; otherwise the nested panel's
            // check alone decides the result.
            if (this.MyData.ConditionSettings.IsValue)
            {
                // 真の場合
                if (this.MyData.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable)
                {
                    // A missing or invalid variable fails here, before the list search, so the
                    // Equals call below is not reached with a null variable.
                    if (this.MyData.ConditionSettings.VariableOfTrue == null ||
                        this.MyData.ConditionSettings.VariableOfTrue.IsValid == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_VariableOfTrue));
                        this.drpTrueVariable.Focus();
                        return true;
                    }

                    // The chosen variable must still equal the Tag of some item in the true list;
                    // a variable number that GetValueVariableItems did not offer fails this
                    // search.
                    var value_variable_set = false;
                    foreach (var item in this.ObjectTrueItems)
                    {
                        if (this.MyData.ConditionSettings.VariableOfTrue.Equals(item.Tag))
                        {// データセットあり
                            value_variable_set = true;
                            break;
                        }
                    }

                    // Uses the same warning key as the null or invalid case, so the user sees one
                    // message for either kind of failure.
                    if (value_variable_set == false)
                    {// データセットなし
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_VariableOfTrue));
                        this.drpTrueVariable.Focus();
                        return true;
                    }
                }

                // 偽の場合
                if (this.MyData.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable)
                {
                    // Mirrors the true-side check with the false list and drpFalseVariable;
                    // because the true side is checked first, only its warning is shown when both
                    // sides fail.
                    if (this.MyData.ConditionSettings.VariableOfFalse == null ||
                        this.MyData.ConditionSettings.VariableOfFalse.IsValid == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_VariableOfFalse));
                        this.drpFalseVariable.Focus();
                        return true;
                    }

                    var value_variable_set = false;
                    foreach (var item in this.ObjectFalseItems)
                    {
                        if (this.MyData.ConditionSettings.VariableOfFalse.Equals(item.Tag))
                        {// データセットあり
                            value_variable_set = true;
                            break;
                        }
                    }

                    if (value_variable_set == false)
                    {// データセットなし
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_VariableOfFalse));
                        this.drpFalseVariable.Focus();
                        return true;
                    }
                }
            }

            // Reached only when the nested panel passed and each side set to Variable found its
            // variable in its list.
            return false;
        }

        #endregion //パブリック メソッド(end)

        #region プライベート メソッド

        /// <summary>条件値変数コレクション取得</summary>
        /// <returns></returns>
        private List<ComboBoxEditItem> GetValueVariableItems()
        {
            // A new list is made on each call, so the true and false properties each receive their
            // own instance.
            var cmbbox_list = new List<ComboBoxEditItem>();

            try
            {
                // 変数リスト取得(動的値取得のみ)
                var variables = Manager.Variable.GetConditionValueVariable(
                    Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));

                // The first item has empty content and a new VariableNumber as its Tag; being
                // Collapsed, it is not shown among the choices.
                cmbbox_list.Add(new ComboBoxEditItem()
                {
                    Tag = new VariableNumber(),
                    Content = string.Empty,
                    Visibility = Visibility.Collapsed,
                });

                foreach (var variable in variables)
                {
                    // Each item's Tag holds the result of Clone on the variable's number and its
                    // Content the name; ShowMessageBox compares the selected variable against
                    // these tags.
                    cmbbox_list.Add(new ComboBoxEditItem()
                    {
                        Tag = variable.Number.Clone() as VariableNumber,
                        Content = variable.Name
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the partly built list is emptied, so the caller gets an empty list
                // rather than null, and the null test in DataContextChanged will not rebuild it.
                cmbbox_list.Clear();

                this.HandleException(ex, false);
            }

            return cmbbox_list;
        }

        #endregion //プライベート メソッド (end)

        #region  イベント ハンドラ (一覧)
        /// <summary>カスタム値設定アイテムリスト</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender,
            RoutedEventArgs e)
        {
            try
            {
                // Only the first Loaded event builds the lists; Loaded can fire again when the
                // control re-enters the visual tree, and those later events do nothing.
                if (this.m_bInitialLoad == false)
                {
                    // Returns without building; the finally block still marks the load as done,
                    // which hands the job to DataContextChanged.
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // 条件値変数コレクション取得
                    this.ObjectTrueItems = this.GetValueVariableItems();
                    // Called a second time rather than reusing the true list, so the two
                    // drop-downs never share item objects.
                    this.ObjectFalseItems = this.GetValueVariableItems();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            finally
            {
                // This is set in finally, so Loaded builds the lists at most once per instance,
                // even when it fails. When it returns early because there is no data,
                // DataContextChanged builds them once data is attached.
                this.m_bInitialLoad = true;
            }
        }

        /// <summary></summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // Creates the settings object on the data item itself, so ShowMessageBox can read
                // ConditionSettings without a null check.
                if (this.MyData.ConditionSettings == null)
                {
                    this.MyData.ConditionSettings = new ConditionSettings();
                }

                // For example, if data is attached before Loaded, the flag is still false and
                // Loaded builds the lists. If Loaded ran with no data, the flag is true and
                // ObjectTrueItems is null, so they are built here. Once built, nothing is rebuilt.
                if (this.m_bInitialLoad && this.ObjectTrueItems == null)
                {
                    // 条件値変数コレクション取得
                    this.ObjectTrueItems = this.GetValueVariableItems();
                    this.ObjectFalseItems = this.GetValueVariableItems();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary></summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updating(object sender, EventArgs e)
        {
            // Takes an undo backup of this control's state before an edit is applied.
            DialogUndoRedoManager.Backup(this);
        }

        /// <summary></summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updated(object sender, EventArgs e)
        {
            // Commits the change, closing the backup taken in Updating.
            DialogUndoRedoManager.Commit(this);
        }
        #endregion
    }
}
