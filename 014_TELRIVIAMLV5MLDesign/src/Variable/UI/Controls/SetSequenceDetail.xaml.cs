/*
 * Code-behind for the sequence-number settings panel, whose data context is expected to be a
 * SequenceDetailSettings. On first load it builds the combo item lists for increment condition,
 * save method and initial-value timing from their enums, disables or hides entries by edition,
 * mode and flag, and forces Compact Edition defaults into the data. During editing, Updating takes
 * an undo backup and keeps the CondtionItem save method available only for allowed increment
 * conditions, and Updated refreshes the initial-value timing controls and commits the undo step.
 * ShowMessageBox lets a caller learn whether a warning was shown, and the judge-value button edits
 * a clone of the nested settings in a separate dialog.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common;

#endregion
namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    /// <summary>
    /// 04_設定(連番)のUIを定義し、操作ロジックを実装したユーザーコントロールです。
    /// </summary>
    public partial class SetSequenceDetail : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Members

        /// <summary>
        /// 初期化したかどうか
        /// </summary>
        public bool m_bInitialLoad;

        /// <summary>
        /// 判定値設定が上書き+再利用を許可するか否か
        /// </summary>
        public bool m_bIsJudgeValueSetting = true;
            
        #endregion

        #region DependencyProperties

        #region IncrementsConditionItemsProperty

        /// <summary>
        /// 増分条件のリスト
        /// </summary>
        public static readonly DependencyProperty IncrementsConditionItemsProperty =
            DependencyProperty.Register("IncrementsConditionItems"
                                            , typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>)
                                            , typeof(SetSequenceDetail)
                                            , new PropertyMetadata(null));

        /// <summary>
        /// 増分条件のリスト
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> IncrementsConditionItems
        {
            // Only this control assigns the item lists, during its first load, so they stay null
            // until then.
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)this.GetValue(IncrementsConditionItemsProperty); }
            private set { this.SetValue(IncrementsConditionItemsProperty, value); }
        }

        #endregion // IncrementsConditionItemsProperty

        #region SaveMethodItemsProperty

        /// <summary>
        /// 保存方法のリスト
        /// </summary>
        public static readonly DependencyProperty SaveMethodItemsProperty =
            DependencyProperty.Register("SaveMethodItems"
                                            , typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>)
                                            , typeof(SetSequenceDetail)
                                            , new PropertyMetadata(null));

        /// <summary>
        /// 保存方法のリスト
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> SaveMethodItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)this.GetValue(SaveMethodItemsProperty); }
            private set { this.SetValue(SaveMethodItemsProperty, value); }
        }

        #endregion // SaveMethodItemsProperty

        #region InitialValueTimingItemsProperty
        /// <summary>
        /// 初期値設定のリスト
        /// </summary>
        public static readonly DependencyProperty InitialValueTimingItemsProperty =
            DependencyProperty.Register("InitialValueTimingItems"
                                            , typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>)
                                            , typeof(SetSequenceDetail)
                                            , new PropertyMetadata(null));

        /// <summary>
        /// 初期値設定のリスト
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> InitialValueTimingItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)this.GetValue(InitialValueTimingItemsProperty); }
            private set { this.SetValue(InitialValueTimingItemsProperty, value); }
        }

        #endregion // InitialValueTimingItemsProperty

        /// <summary>
        /// 上書き+再利用を許可するか否か
        /// </summary>
        public bool IsJudgeValueSetting
        {
            // Read only during the first load, to decide whether CondtionItem is listed at all, so
            // it has to be assigned before the control loads.
            get { return m_bIsJudgeValueSetting; }
            set { m_bIsJudgeValueSetting = value; }
        }

        #endregion // DependencyProperties

        #region Properties

        /// <summary>
        /// DataContext
        /// </summary>
        SequenceDetailSettings MyData
        {
            get
            {
                // Evaluated on each access, so it follows DataContext changes; it yields null when
                // the data context is not a SequenceDetailSettings.
                return DataContext as SequenceDetailSettings;
            }
        }
        #endregion // Properties


        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSequenceDetail()
        {
            InitializeComponent();
        }

        #endregion // Constructors


        #region Methods
        
        /// <summary>
        /// ダイアログ表示前にワーニング表示をすべきかどうか
        /// </summary>
        public bool ShowMessageBox()
        {
            // 連結印刷枚数チェック
            if ((MyData.IncrementsCondition == EnumIncrementsCondition.PrintNumber)
                    && spnPrintNumber.ShowMessageBox())
            {
                // When the condition is PrintNumber and the print-number editor's own check
                // returns true, that true is passed on and nothing else is checked.
                return true;
            }

            // For Link, the stored link variable must be non-null, valid, and equal to the Tag of
            // one of the items the link combo box currently offers; otherwise the target-variable
            // warning is shown and true is returned.
            if(MyData.IncrementsCondition == EnumIncrementsCondition.Link)
            {
                bool bCheckedComboItem = false;

                //コンボアイテムが変数キーと一致するか確認
                if (MyData.LinkVariable != null && MyData.LinkVariable.IsValid == true)
                {
                    // If the combo box's item source is not a list of ComboBoxEditItem, the flag
                    // stays false and the warning is shown.
                    List<DevExpress.Xpf.Editors.ComboBoxEditItem> items = cmbLinkVariable.ItemsSource as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
                    if (items != null)
                    {
                        foreach (DevExpress.Xpf.Editors.ComboBoxEditItem item in items)
                        {
                            if (item.Tag.Equals(MyData.LinkVariable))
                            {
                                bCheckedComboItem = true;
                                break;
                            }
                        }
                    }
                }

                if (bCheckedComboItem == false)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_TargetVariable), MessageBoxButton.OK,
                        null, "#AppName#");
                    return true;
                }
            }

            // Other conditions, and a Link variable that was found among the items, need no
            // warning.
            return false;
        }

        /// <summary>
        /// 初期値設定の表示を行う。
        /// </summary>
        private void ShowInitialValueTiming()
        {
            // データがないときは、何もしない。
            if (MyData == null) return;

            // 画面の状態を取得。
            EnumSequenceSaveMethod method = MyData.SaveMethod;

            // Only the enabled state changes here; the timing value already stored in the data is
            // left as it is.
            if (method == EnumSequenceSaveMethod.None)
            {
                // 保存方法がNOのとき、初期値設定は使用不可にする。
                lblInitialValueTiming.IsEnabled = false;
                cmbInitialValueTiming.IsEnabled = false;
            }
            else
            {
                // 保存方法がYESのとき、初期値設定は使用可能とする。
                lblInitialValueTiming.IsEnabled = true;
                cmbInitialValueTiming.IsEnabled = true;
            }
        }

        #region Events

        /// <summary>
        /// ローダイングイベントを処理します。 
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs only on the first Loaded event, so later Loaded events leave the
                // lists and the data untouched.
                if (!m_bInitialLoad)
                {
                    // Each list is built from the enum's display strings, and entries are then
                    // enabled, disabled or hidden by enum value through LibUI.
                    IncrementsConditionItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumIncrementsCondition));
                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition || TELRIVIA.MLV5.MLDesign.Manager.App.IsBasicMode) // [Compact Edition][エンハンス][rev.582]
                    {
                        // Compact and basic editions can choose only the plain increment, so the
                        // operation, item and link items stay listed but cannot be selected.
                        LibUI.SetIsEnabledItemSource(IncrementsConditionItems, EnumIncrementsCondition.Operation, false);
                        LibUI.SetIsEnabledItemSource(IncrementsConditionItems, EnumIncrementsCondition.Item, false);
                        LibUI.SetIsEnabledItemSource(IncrementsConditionItems, EnumIncrementsCondition.Link, false);
                    }

                    // Compact Edition disables the link-variable combo box, while basic mode
                    // collapses it; when both flags are set, the Compact branch wins.
                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition) // [Compact Edition]判定値設定では;変数連動は選択させない。
                    {
                        cmbLinkVariable.IsEnabled = false;
                    }
                    else if (TELRIVIA.MLV5.MLDesign.Manager.App.IsBasicMode)// [ベーシックモード]判定値設定では;変数連動は非表示。
                    {
                        cmbLinkVariable.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    SaveMethodItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSequenceSaveMethod));
                    // When m_bIsJudgeValueSetting is false, CondtionItem is hidden rather than
                    // only disabled.
                    if (!m_bIsJudgeValueSetting)
                    {
                        LibUI.SetVisibilityItemSource(SaveMethodItems, EnumSequenceSaveMethod.CondtionItem, System.Windows.Visibility.Collapsed);
                    }

                    // 増分条件がランダムまたは変数連動時の場合は、上書き + 再利用を使用不可にする。
                    if (MyData.IncrementsCondition == EnumIncrementsCondition.Operation || MyData.IncrementsCondition == EnumIncrementsCondition.Link)
                    {
                        // Same rule that Updating applies on change, here applied to the condition
                        // already stored in the data.
                        LibUI.SetIsEnabledItemSource(SaveMethodItems, EnumSequenceSaveMethod.CondtionItem, false);
                    }

                    // In Compact Edition, SingleItem and CondtionItem are disabled whatever the
                    // increment condition is.
                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition) // [Compact Edition]判定値設定では;上書きは選択させない。
                    {
                        LibUI.SetIsEnabledItemSource(SaveMethodItems, EnumSequenceSaveMethod.SingleItem, false);
                        LibUI.SetIsEnabledItemSource(SaveMethodItems, EnumSequenceSaveMethod.CondtionItem, false);
                    }

                    InitialValueTimingItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSequenceInitialValueTiming));

                    // These writes change the bound data itself, not only the display, and they
                    // happen after the item lists exist. For example, a Compact Edition setting
                    // loaded with Link and SingleItem ends up as PrintNumber and None.
                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition &&
                        MyData.IncrementsCondition != EnumIncrementsCondition.PrintNumber
                        )
                    {
                        MyData.IncrementsCondition = EnumIncrementsCondition.PrintNumber;

                    }

                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition &&
                        MyData.SaveMethod != EnumSequenceSaveMethod.None)
                    {
                        MyData.SaveMethod = EnumSequenceSaveMethod.None;
                    }

                    // Called last so that the timing controls match the save method after any
                    // forced change above.
                    ShowInitialValueTiming();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from setup go to HandleException instead of propagating, and the
                // finally block still marks the load as done, so a failed setup is not retried on
                // the next Loaded event.
                HandleException(ex, false);
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }


        /// <summary>
        /// 印刷枚数のOn_Validateイベントを処理します。
        /// </summary>
        private void spnPrintNumber_Validate(object sender, ValidationEventArgs e)
        {
            string strErrorMes;
            int iMin = 1;
            int iMax = 3;
            // The fixed range 1 to 3 and the spin editor's own MinValue and MaxValue are handed to
            // LibUI.ValidateNumber, which also builds the message using the localized item name.
            EnumValidateResult _result = LibUI.ValidateNumber(e.Value, iMin, iMax, spnPrintNumber.MinValue, spnPrintNumber.MaxValue, GetString(Const.ResourceKeys.ItemName.PrintNumber), out strErrorMes);
            if (_result != EnumValidateResult.OK)
            {
                // Any result other than OK marks the value invalid with a warning-level error
                // carrying the message from the validator.
                e.IsValid = false;
                e.SetError(strErrorMes, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;
        }

        #region 判定値設定クリック
        /// <summary>
        /// [判定値設定]ボタンをクリック
        /// </summary>
        private void btnJudgeValueSetting_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits a clone, so cancelling leaves MyData.JudgeValueSettings untouched;
            // the variable type and number come from the variable manager, looked up from this
            // control.
            SetJudgeValue dlg = new SetJudgeValue()
            {
                Owner = Window.GetWindow(this),
                SetVariableType = TELRIVIA.MLV5.MLDesign.Manager.Variable.GetSetVariableType(this),
                EditVariableNumber = TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariableNumber(this),
                // Revert対応のためデータ生成元のクローンを外側のデータのもとへ反映
                DataContext = this.MyData.JudgeValueSettings.Clone(),
            };

            String result;
            if (dlg.ShowDialog(out result) == EnumResult.OK)
            {
                // Only on OK is the edited clone swapped in, between Backup and Commit, so the
                // replacement becomes a single undo step.
                TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Backup(this);

                // If the dialog's DataContext is not a JudgeValueSettings, the as-cast stores
                // null.
                MyData.JudgeValueSettings = (dlg.DataContext as JudgeValueSettings);

                TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Commit(this);
            }
        }
        #endregion  // 判定値設定クリック

        #region SelectedItemOnChanged

        /// <summary>
        /// 増分条件のOn_Changeイベントを処理します。
        /// </summary>
        private void Updating(object sender, System.EventArgs e)
        {
            // A backup is taken for every sender before any data change here, and the matching
            // Commit happens in Updated, so the two handlers must stay paired.
            TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Backup(this);

            // Only a change from the increment-condition combo with an enum value adjusts the
            // save-method list; other senders get just the backup.
            if (sender.Equals(this.cmbIncrementsCondition) && this.cmbIncrementsCondition.SelectedValue is EnumIncrementsCondition)
            {
                // 増分条件がランダムまたは変数連動の場合は、
                // 保存方法の上書き + 再利用を使用不可にする。
                if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition// [Compact Edition]
                    || (EnumIncrementsCondition)this.cmbIncrementsCondition.SelectedValue == EnumIncrementsCondition.Operation
                    || (EnumIncrementsCondition)this.cmbIncrementsCondition.SelectedValue == EnumIncrementsCondition.Link)
                {
                    // Disabling the item would leave an existing CondtionItem selection in place,
                    // so the data is reset to None as well. For example, switching to Link while
                    // CondtionItem is saved leaves SaveMethod as None.
                    LibUI.SetIsEnabledItemSource(this.SaveMethodItems, EnumSequenceSaveMethod.CondtionItem, false);

                    // ランダムまたは変数連動への変更時に選択している保存方法が上書き + 再利用になっていた場合は保存方法に「保存しない」を設定する。
                    if (this.MyData.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
                    {
                        this.MyData.SaveMethod = EnumSequenceSaveMethod.None;
                    }
                }
                else
                {
                    // Any other condition outside Compact Edition re-enables CondtionItem,
                    // reversing a disable made at load or by an earlier change.
                    LibUI.SetIsEnabledItemSource(this.SaveMethodItems, EnumSequenceSaveMethod.CondtionItem, true);
                }
            }
        }

        /// <summary>
        /// 増分条件のOn_Changedイベントを処理します。
        /// </summary>
        private void Updated(object sender, EventArgs e)
        {
            // Timing availability depends on the save method, which a change of increment
            // condition can reset, so a change in either combo box triggers a refresh.
            if (sender.Equals(this.cmbIncrementsCondition) || sender.Equals(this.cmbSaveMethod))
            {
                ShowInitialValueTiming();
            }

            // Commit runs for every sender, closing the step that Backup opened in Updating.
            TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Commit(this);
        }
        #endregion // SelectedItemOnChanged

        #endregion // Events

        #endregion // Methods

        #region Const

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Resource keys passed to GetString to fetch localized item names and warning texts.
            /// </summary>
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string PrintNumber = "ItemName.PrintNumber";
                }

                public struct MessageBoxText
                {
                    public const string W_TargetVariable = "MessageBoxText.W_TargetVariable";
                }
            }
        }

        #endregion // Const
    }
}
