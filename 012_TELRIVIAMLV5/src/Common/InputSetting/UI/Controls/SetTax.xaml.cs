/*
 * Code-behind for a WPF popup that edits the tax settings of the TaxEditSettings object in its
 * DataContext: whether tax applies, and where the rate comes from. The rate can come from a
 * user-defined tax, an application tax entry, a fixed rate typed into a spin editor, or another
 * variable or input. On the first Loaded pass it builds the combo-box lists and restores the
 * selection from the stored TaxSelectionType and TaxSelectionNumber, and only then sets
 * m_bInitialLoad, which gates writes from the variable combo box. Selection handlers write the
 * choice back into the data object, switch which of three rate editors is visible, and call
 * SetPopupError. SetPopupError publishes GetError's message through PopupContentError, and
 * GetError also sets CanOkButton as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetTax.xaml の相互作用ロジック
    /// </summary>
    public partial class SetTax
        : TELRIVIA.MLV5.Controls.LingualUserControl, TELRIVIA.MLV5.Controls.IPopupContent
    {

        /// <summary>
        /// Item list for the tax type combo; it is filled once from the tax type enum on the first
        /// Loaded pass and is exposed as a dependency property so XAML bindings see the new list.
        /// </summary>
        public static readonly DependencyProperty TaxTypeItemsProperty =
            DependencyProperty.Register(
                "TaxTypeItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(SetTax),
                    new PropertyMetadata(null)
            );

        /// <summary>
        /// Item list for the rounding type combo, filled once from its enum in the same Loaded step
        /// as the other lists.
        /// </summary>
        public static readonly DependencyProperty TaxRoundTypeItemsProperty =
            DependencyProperty.Register(
                "TaxRoundTypeItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(SetTax),
                    new PropertyMetadata(null)
            );

        /// <summary>
        /// Item list for the rounding position combo, filled once from its enum in the same Loaded
        /// step.
        /// </summary>
        public static readonly DependencyProperty TaxRoundPointItemsProperty =
            DependencyProperty.Register(
                "TaxRoundPointItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(SetTax),
                    new PropertyMetadata(null)
            );
        /// <summary>
        /// Combined rate source list built by CreateTaxSelectionItems: user taxes, then enabled
        /// application taxes, then the Fixed and Variable entries, in that order.
        /// </summary>
        public static readonly DependencyProperty TaxSelectionItemsProperty =
            DependencyProperty.Register(
                "TaxSelectionItems",
                typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(SetTax),
                    new PropertyMetadata(null)
            );

       /// <summary>
               /// ポップアップ内容表示用依存関係プロパティの定義
               /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register(
                "PopupContentError",
                typeof(string),
                typeof(SetTax),
                new PropertyMetadata(string.Empty)
            );

       /// <summary>
               /// ポップアップでOKボタンを押せるか表示用依存関係プロパティの定義
               /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register(
                "CanOkButton",
                typeof(bool),
                typeof(SetTax),
                new PropertyMetadata(false)
            );

        /// <summary>
        /// String keys and sentinel numbers shared by the load logic, the selection handlers and
        /// the error check.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NonSelectedTaxNumber = "MessageBoxText.W_NonSelectedTaxNumber";
                }

                public struct ItemName
                {
                    public const string TaxRate = "ItemName.TaxRate";
                }

                public struct TaxRateSelectionType
                {
                    /// <summary>
                    /// Sentinels stored in TaxSelectionNumber for the Fixed and Variable choices.
                    /// They stay apart from the 1-based numbers of real tax entries and from 0,
                    /// which GetError treats as no selection; Loaded maps -1 or -2 back to the
                    /// matching list entry.
                    /// </summary>
                    public const int Fixed = -1;
                    public const int Variable = -2;
                }

                public struct TaxRateType
                {
                    /// <summary>
                    /// Each key here is the Tag of one of the last two TaxSelectionItems entries,
                    /// the resource key for that entry's caption, and the string that
                    /// ToggleTaxRateInputVisibility and cmbTaxSelection_EditValueChanged compare
                    /// against.
                    /// </summary>
                    public const string Fixed = "TaxRateType.Fixed";
                    public const string Variable = "TaxRateType.Variable";
                }
            }

        }

        public SetTax()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The four item-list properties have private setters, so only this control replaces the
        /// lists; callers and bindings can only read them.
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxTypeItems
        {
            get
            {
                return GetValue(TaxTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
            }
            private set
            {
                SetValue(TaxTypeItemsProperty, value);
            }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxRoundTypeItems
        {
            get
            {
                return GetValue(TaxRoundTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
            }
            private set
            {
                SetValue(TaxRoundTypeItemsProperty, value);
            }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxRoundPointItems
        {
            get
            {
                return GetValue(TaxRoundPointItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
            }
            private set
            {
                SetValue(TaxRoundPointItemsProperty, value);
            }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxSelectionItems
        {
            get
            {
                return GetValue(TaxSelectionItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
            }
            private set
            {
                SetValue(TaxSelectionItemsProperty, value);
            }
        }

       /// <summary>
               /// ポップアップ内容へ表示するエラーメッセージ取得設定を行う
               /// </summary>
        public string PopupContentError
        {
            get
            {
                return GetValue(PopupContentErrorProperty) as string;
            }
            set
            {
                SetValue(PopupContentErrorProperty, value);
            }
        }

       /// <summary>
               /// ポップアップでOKボタンを押せるか取得設定を行う
               /// </summary>
        public bool CanOkButton
        {
            get
            {
                return (bool)GetValue(CanOkButtonProperty);
            }
            set
            {
                SetValue(CanOkButtonProperty, value);
            }
        }

        /// <summary>
        /// Becomes true in the finally block of the first Loaded call, whether that call finishes
        /// or returns early. It keeps the one-time setup from running again and makes
        /// cmbTaxRate_SelectedIndexChanged ignore selection changes made before setup ends.
        /// </summary>
        bool m_bInitialLoad;

        /// <summary>
        /// Null whenever the DataContext is not a TaxEditSettings; most handlers check this and
        /// return early.
        /// </summary>
        private Input.Data.TaxEditSettings MyData
        {
            get
            {
                return this.DataContext as Input.Data.TaxEditSettings;
            }
        }

        /// <summary>
        /// Describes the object being edited, taken from Tag as a two-element array of edit object
        /// type and item. Any other Tag, including null or an array of another length, yields a
        /// default pair.
        /// </summary>
        private object[] ThisItem
        {
            get
            {
                if (this.Tag != null && this.Tag is object[] && (this.Tag as object[]).Length == 2)
                {
                    return this.Tag as object[];
                }
                else
                {
                    // The default pair makes cmbTaxSelection_EditValueChanged take its variable
                    // branch and list variables rather than inputs.
                    return new object[] { EnumEditObjectType.Variable, new Variable.Data.VariableItem() };
                }
            }
        }

       /// <summary>
               /// エラーが発生しているかチェック
               /// </summary>
               /// <param name="sError">エラーメッセージを格納する変数</param>
               /// <returns>true：エラー発生、false：エラー無し</returns>
        private bool GetError(out string sError)
        {
            // Returns true when the current state should show an error, with sError holding the
            // message. When MyData is null it returns true with an empty message and leaves
            // CanOkButton unchanged.
            sError = string.Empty;
            if (MyData == null)
            {
                return true;
            }

            // With tax disabled nothing else matters, so OK is allowed and no error is reported.
            if (!MyData.IsEnabled)
            {
                CanOkButton = true;
                return false;
            }

            // CanOkButton stays false only when the fixed-rate spin editor reports an error.
            // Selection errors further down set a message but leave CanOkButton true.
            CanOkButton = false;
            if (MyData.IsFixed)
            {
                // 固定税区分
                if (spnTaxRate.GetError(out sError)) return true;
            }

            // Reached only when the fixed-rate check passed or did not apply.
            CanOkButton = true;
            // ユーザー固定以外は、選択状態が復活しているかチェックする
            if (!MyData.IsFixed)
            {
                bool bError = false;
                // A variable-sourced rate needs a chosen variable number. Any other source needs a
                // selected combo entry and a nonzero TaxSelectionNumber, because 0 is what the
                // handlers store when nothing usable is chosen.
                if (MyData.TaxSelectionType == Input.EnumTaxSelectionType.Variable && MyData.TaxVariableSelectionNumber == null)
                {
                    bError = true;
                }
                else if (cmbTaxSelection.SelectedIndex == -1 || MyData.TaxSelectionNumber == 0)
                {
                    bError = true;
                }

                if (bError)
                {
                    sError = GetString(Const.ResourceKeys.MessageBoxText.W_NonSelectedTaxNumber);
                    return true;
                }

                decimal dTaxRate;
                // Builds a helper from the maintenance settings code page only to ask whether the
                // stored selection resolves to a tax rate; the rate value itself is discarded.
                MLEdit cEdit = new MLEdit(Manager.App.MaintenanceSettings.CodePageName);
                // A rate read from a variable has nothing to resolve here, so a chosen variable
                // number is enough to count as valid.
                if (
                    MyData.TaxSelectionType == Input.EnumTaxSelectionType.Variable &&
                    MyData.TaxVariableSelectionNumber != null
                )
                {
                    return false;
                }
                else if (!cEdit.GetSelectionTaxRate(
                        MyData.TaxSelectionType,
                        MyData.TaxSelectionNumber,
                        out dTaxRate))
                {
                    sError = GetString(Const.ResourceKeys.MessageBoxText.W_NonSelectedTaxNumber);
                    return true;
                }
            }
            // Also reached when IsFixed is true and the spin editor has no error.
            return false;
        }

       /// <summary>
               /// ポップアップ用のエラーメッセージ取得設定を行う
               /// </summary>
        private void SetPopupError()
        {
            string sError;
            // An empty string clears any previous message, so PopupContentError always shows the
            // result of the latest check.
            if (GetError(out sError))
            {
                PopupContentError = sError;
            }
            else
            {
                PopupContentError = string.Empty;
            }
        }

        private void ToggleTaxRateInputVisibility(object taxRateType)
        {
            // Null, for example when nothing is selected in cmbTaxSelection, leaves the current
            // visibility unchanged.
            if (taxRateType == null)
                return;

            // String values are the Fixed and Variable tags. Anything else, namely the
            // object-array tag of a real tax entry, shows the read-only text of that entry's rate.
            if (taxRateType is string)
            {
                string type;
                // ToString on a value already known to be a string is not expected to throw; the
                // catch just maps any failure to an empty type that matches neither key.
                try
                {
                    type = taxRateType.ToString();
                }
                catch (Exception)
                {
                    type = string.Empty;
                }

                // Hidden rather than Collapsed keeps the layout space of the other two editors, so
                // the three appear to swap in place.
                if (type == Const.ResourceKeys.TaxRateType.Fixed)
                {
                    spnTaxRate.Visibility = Visibility.Visible;
                    cmbTaxRate.Visibility = Visibility.Hidden;
                    txtTaxRate.Visibility = Visibility.Hidden;
                    return;
                }
                else if (type == Const.ResourceKeys.TaxRateType.Variable)
                {
                    spnTaxRate.Visibility = Visibility.Hidden;
                    cmbTaxRate.Visibility = Visibility.Visible;
                    txtTaxRate.Visibility = Visibility.Hidden;
                    return;
                }
            }
            else
            {
                // The read-only text is made visible only if the rate could be read; otherwise the
                // visibility set by the previous selection stays as it was.
                bool bReadTaxRate;
                ShowSelectionTaxRate(out bReadTaxRate);
                if (bReadTaxRate)
                {
                    spnTaxRate.Visibility = Visibility.Hidden;
                    cmbTaxRate.Visibility = Visibility.Hidden;
                    txtTaxRate.Visibility = Visibility.Visible;
                }
            }
        }

        private void ShowSelectionTaxRate(out bool bCanReadTaxRate)
        {
            decimal dTaxRate;
            // Needs a non-null MyData. This helper uses the current file's code page, while
            // GetError uses the maintenance settings code page.
            MLEdit cEdit = new MLEdit(Manager.File.CodePageName);
            bCanReadTaxRate = cEdit.GetSelectionTaxRate(MyData.TaxSelectionType, MyData.TaxSelectionNumber, out dTaxRate);
            // On failure the text is cleared so a stale rate from an earlier selection is not left
            // on screen.
            if (!bCanReadTaxRate)
            {
                txtTaxRate.Text = string.Empty;
                return;
            }

            // F1 always shows one decimal place in the current culture, for example 8 becomes
            // "8.0" and 7.5 stays "7.5".
            txtTaxRate.Text = dTaxRate.ToString("F1");// 小数以下1桁まで表示
        }

        private void CreateTaxSelectionItems()
        {
            // Assigns an empty list first and then the built one at the end, so the property
            // changes twice and bindings see both values.
            TaxSelectionItems = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();
            List<DevExpress.Xpf.Editors.ComboBoxEditItem> l = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();
            // The counter gives each entry its 1-based position in its own source list, and that
            // position is what TaxSelectionNumber stores and Loaded matches against.
            int i = 0;

            // ユーザー設定税区分
            foreach (var item in Manager.App.MaintenanceSettings.UserTaxes)
            {
                // Disabled user taxes are still added, only collapsed, so every user tax keeps its
                // slot while hidden ones stay out of view.
                i++;
                l.Add(
                    new DevExpress.Xpf.Editors.ComboBoxEditItem
                    {
                        Tag = new object[] { i, item },
                        Content = item.Caption,
                        Visibility = item.IsEnabled ? Visibility.Visible : Visibility.Collapsed
                    }
                );
            }
            // Numbering restarts for application taxes because TaxSelectionType, not the number,
            // tells the two groups apart.
            i = 0;
            // フォーマット設定税区分
            foreach (var item in Manager.App.CommonSettings.TaxInfos)
            {
                i++;

                // Disabled application taxes are skipped after the counter increments, so numbers
                // keep matching the source list: with the second of three disabled, the entries
                // are numbered 1 and 3.
                if (!item.IsEnabled)
                    continue;

                l.Add(
                    new DevExpress.Xpf.Editors.ComboBoxEditItem
                    {
                        Tag = new object[] { i, item },
                        Content = item.Caption,
                        Visibility = item.IsEnabled ? Visibility.Visible : Visibility.Collapsed
                    }
                );
            }

            // The two fixed entries carry plain string tags, so their combo value is a string
            // rather than an object array, and the handlers branch on that type.
            l.Add(
                new DevExpress.Xpf.Editors.ComboBoxEditItem
                {
                    Tag = Const.ResourceKeys.TaxRateType.Fixed,
                    Content = GetString(Const.ResourceKeys.TaxRateType.Fixed ),
                }
            );

            l.Add(
                new DevExpress.Xpf.Editors.ComboBoxEditItem
                {
                    Tag = Const.ResourceKeys.TaxRateType.Variable,
                    Content = GetString( Const.ResourceKeys.TaxRateType.Variable ),
                }
            );
            // Replaces the empty placeholder with the complete list in one assignment.
            TaxSelectionItems = l;
        }

        /// <summary>
        /// Tax rate variable combobox
        /// </summary>
        private void SetTaxRateComboboxSelectedIndex()
        {
            // Restores the variable combo selection only when a variable-sourced rate is stored;
            // otherwise the combo keeps its current index.
            if (
                MyData.TaxSelectionType == Input.EnumTaxSelectionType.Variable &&
                MyData.TaxVariableSelectionNumber != null
            )
            {
                int iSelectedIndex = -1;
                try
                {
                    // Takes the first item that matches. Items may be variables or inputs,
                    // depending on which branch of cmbTaxSelection_EditValueChanged filled the
                    // combo.
                    for (int i = 0; i < cmbTaxRate.Items.Count; i++)
                    {
                        var item = (cmbTaxRate.Items[i] as DevExpress.Xpf.Editors.ComboBoxEditItem).Tag;
                        if (item is Variable.Data.VariableItem)
                        {
                            if ((item as Variable.Data.VariableItem).Number.Number != MyData.TaxVariableSelectionNumber.Number)
                                continue;

                            // A variable matches only if it has the same number and also carries a
                            // reference kind equal to the stored one, so a global and a local
                            // variable with the same number are kept apart.
                            if(!(item as Variable.Data.VariableItem).EditParameter.TaxEditSettings.TaxVariableReference.HasValue)
                                continue;

                            if ((item as Variable.Data.VariableItem).EditParameter.TaxEditSettings.TaxVariableReference.Value != MyData.TaxVariableReference.Value)
                                continue;

                            iSelectedIndex = i;
                            break;
                        }
                        else if (item is Input.Data.Input)
                        {
                            if ((item as Input.Data.Input).VariableNumber.Number != MyData.TaxVariableSelectionNumber.Number)
                                continue;

                            iSelectedIndex = i;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while scanning, for example from a failed cast or a missing
                    // value, falls back to no selection rather than a partial match.
                    iSelectedIndex = -1;
                }
                cmbTaxRate.SelectedIndex = iSelectedIndex;
            }
        }

        /// <summary>
        /// Tests whether the combo already holds an item whose Tag is this very variable object.
        /// The == here on object compares references, not variable numbers.
        /// </summary>
        private bool HasVariableItemInCombobox(Variable.Data.VariableItem oItem, TELRIVIA.MLV5.Controls.ComboBoxEditEx cmb)
        {
            foreach (object oComboBoxItem in cmb.Items)
            {
                // Throws if any combo item is not a ComboBoxEditItem.
                if (((DevExpress.Xpf.Editors.ComboBoxEditItem)oComboBoxItem).Tag == oItem)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same reference test as HasVariableItemInCombobox, for input objects.
        /// </summary>
        private bool HasInputItemInComboBox(Input.Data.Input oItem, TELRIVIA.MLV5.Controls.ComboBoxEditEx cmb)
        {
            foreach (object oComboBoxItem in cmb.Items)
            {
                if (((DevExpress.Xpf.Editors.ComboBoxEditItem)oComboBoxItem).Tag == oItem)
                    return true;
            }
            return false;
        }

        #region イベント

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The setup block runs at most once, because the finally block sets the flag on
                // every exit, including the early return below.
                if (!m_bInitialLoad)
                {
                    // カスタマイズデータが未設定が直ぐ戻る
                    if (MyData == null)
                    {
                        return;
                    }

                    // LibUI.SetFocusByHwnSource is called before the checkbox focus is queued on
                    // the dispatcher.
                    LibUI.SetFocusByHwnSource(this);

                    // Queued at normal priority so the checkbox gets focus after the current
                    // Loaded processing finishes.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
                   {
                       chkTax.Focus();
                   });

                    TaxTypeItems = Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Input.EnumTaxType));
                    TaxRoundTypeItems = Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Input.EnumTaxRoundType));
                    TaxRoundPointItems = Input.DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(Input.EnumTaxRoundPoint));
                    // The lists must exist before the stored selection is mapped to an index
                    // below.
                    CreateTaxSelectionItems();

                    // Zero or negative numbers are either the Fixed and Variable sentinels or no
                    // selection; positive ones point at a real tax entry.
                    if (MyData.TaxSelectionNumber <= 0)
                    {
                        if (MyData.TaxSelectionNumber == Const.ResourceKeys.TaxRateSelectionType.Fixed || MyData.TaxSelectionNumber == Const.ResourceKeys.TaxRateSelectionType.Variable)
                        {
                            string sSelectedFixedTaxRateType
                                = MyData.TaxSelectionNumber == Const.ResourceKeys.TaxRateSelectionType.Fixed
                                ? Const.ResourceKeys.TaxRateType.Fixed
                                : MyData.TaxSelectionNumber == Const.ResourceKeys.TaxRateSelectionType.Variable
                                ? Const.ResourceKeys.TaxRateType.Variable
                                : string.Empty;

                            // Example: TaxSelectionNumber -2 picks the Variable key, and the entry
                            // whose tag text equals that key is the last list entry. Object-array
                            // tags never match because their text is the array type name, and if
                            // nothing matches, IndexOf(null) gives -1.
                            cmbTaxSelection.SelectedIndex = TaxSelectionItems.IndexOf(TaxSelectionItems.Find(p => p.Tag.ToString() == sSelectedFixedTaxRateType));
                        }
                        else
                        {
                            // Zero or any other negative value leaves nothing selected.
                            cmbTaxSelection.SelectedIndex = -1;
                        }
                    }
                    else
                    {

                        // Example: TaxSelectionType User with number 2 selects the entry tagged 2
                        // whose item is an enabled UserTax. A disabled or missing entry leaves the
                        // selection unchanged.
                        for (int i = 0; i < TaxSelectionItems.Count; i++)
                        {
                            var item = TaxSelectionItems[i];
                            if (item == null)
                                continue;

                            if (!(item.Tag is object[]))
                                continue;

                            object[] tag = (object[])item.Tag;
                            // Tag[0] is the 1-based position set in CreateTaxSelectionItems, and
                            // tag[1] is a UserTax or TaxInfo, so the item type tells the two
                            // groups apart when numbers repeat.
                            if (MyData.TaxSelectionType == Input.EnumTaxSelectionType.User)
                            {
                                if (!(tag[1] is App.Data.UserTax))
                                    continue;

                                if (!(tag[1] as App.Data.UserTax).IsEnabled)
                                    continue;

                                if ((int)tag[0] == MyData.TaxSelectionNumber)
                                {
                                    cmbTaxSelection.SelectedIndex = i;
                                    break;
                                }
                            }
                            else if (MyData.TaxSelectionType == Input.EnumTaxSelectionType.Application)
                            {
                                if (!(tag[1] is App.Data.TaxInfo))
                                    continue;

                                if (!(tag[1] as App.Data.TaxInfo).IsEnabled)
                                    continue;

                                if ((int)tag[0] == MyData.TaxSelectionNumber)
                                {
                                    cmbTaxSelection.SelectedIndex = i;
                                    break;
                                }
                            }
                        }

                    }
                }

                // These three run on every Loaded call, not just the first. The error check comes
                // first, then the editor visibility for the restored selection, then the variable
                // combo selection.
                SetPopupError();
                ToggleTaxRateInputVisibility(cmbTaxSelection.SelectedValue);
                SetTaxRateComboboxSelectedIndex();
            }
            finally
            {
                // Set in finally so that later Loaded calls skip setup even when the first call
                // returned early or threw.
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// Re-runs the error check when a new TaxEditSettings arrives, so the message and
        /// CanOkButton reflect the new data.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            SetPopupError();
        }

        private void spnTaxRateValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            const int iminimum_lenghth = 1;
            const int imaximum_length = 5;

            // Before the control is loaded no check runs, and e.IsValid keeps whatever value it
            // already had.
            if (this.IsLoaded)
            {
                string sError;
                // Checks digit count and the spin editor's own minimum and maximum, labelling
                // messages with the tax rate item name. A nonzero result means the value was
                // rejected and sError holds the reason.
                if (LibUI.ValidateNumberAndDigitsAfterDecimalPoint(e.Value
                        , iminimum_lenghth
                        , imaximum_length
                        , spnTaxRate.MinValue
                        , spnTaxRate.MaxValue
                        , iminimum_lenghth
                        , GetString(Const.ResourceKeys.ItemName.TaxRate)
                        , out sError) != 0)
                {
                    e.IsValid = false;
                    // Reported as a warning, so the editor shows the message with warning styling.
                    e.SetError(sError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                    return;
                }

                e.IsValid = true;
            }
        }

        /// <summary>
        /// Re-runs the error check whenever a binding pushes an edit into the data object.
        /// </summary>
        private void MyData_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            SetPopupError();
        }

        private void cmbTaxRate_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Skips changes made before setup ends, such as the index set by
            // SetTaxRateComboboxSelectedIndex during the first Loaded pass, so restoring a
            // selection does not write back into MyData.
            if (!m_bInitialLoad)
            {
                return;
            }

            if(MyData == null)
            {
                return;
            }

            // Both variable and input choices store the variable number and a reference kind. The
            // kind is derived from the open file's type, Global or Local, not taken from the
            // chosen item.
            if( cmbTaxRate.SelectedValue is Variable.Data.VariableItem )
            {
                var vItem = cmbTaxRate.SelectedValue as Variable.Data.VariableItem;
                MyData.TaxSelectionType = Input.EnumTaxSelectionType.Variable;
                MyData.TaxVariableSelectionNumber = vItem.Number;

                if (Manager.File.FileType == EnumFileType.Global)
                {
                    MyData.TaxVariableReference = Variable.EnumVariableReference.Global;
                }
                else
                {
                    MyData.TaxVariableReference = Variable.EnumVariableReference.Local;
                }
            }
            else if (cmbTaxRate.SelectedValue is Input.Data.Input)
            {
                var vItem = cmbTaxRate.SelectedValue as Input.Data.Input;
                MyData.TaxSelectionType = Input.EnumTaxSelectionType.Variable;
                MyData.TaxVariableSelectionNumber = vItem.VariableNumber;
                if (Manager.File.FileType == EnumFileType.Global)
                {
                    MyData.TaxVariableReference = Variable.EnumVariableReference.Global;
                }
                else
                {
                    MyData.TaxVariableReference = Variable.EnumVariableReference.Local;
                }
            }
            else
            {
                // With no usable selection the data falls back to User with number 0, which
                // GetError then reports as unselected.
                MyData.TaxSelectionType = Input.EnumTaxSelectionType.User;
                MyData.TaxSelectionNumber = 0;
            }

            SetPopupError();
        }

        private void cmbTaxSelection_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            // An object-array value is a real tax entry from CreateTaxSelectionItems, holding its
            // 1-based number and the tax object.
            if (cmbTaxSelection.SelectedValue is object[])
            {
                object[] arrSelectedValue = cmbTaxSelection.SelectedValue as object[];
                // Choosing a listed tax turns off the fixed-rate mode, and that entry's rate is
                // copied into TaxRate.
                MyData.IsFixed = false;
                if (arrSelectedValue[1] is App.Data.UserTax)
                {
                    MyData.TaxSelectionType = Input.EnumTaxSelectionType.User;
                    MyData.TaxSelectionNumber = (int)arrSelectedValue[0];
                    MyData.TaxRate = ((App.Data.UserTax)arrSelectedValue[1]).Rate;
                }
                else if (arrSelectedValue[1] is App.Data.TaxInfo)
                {
                    MyData.TaxSelectionType = Input.EnumTaxSelectionType.Application;
                    MyData.TaxSelectionNumber = (int)arrSelectedValue[0];
                    MyData.TaxRate = ((App.Data.TaxInfo)arrSelectedValue[1]).TaxRate;
                }
                else
                {
                    // An array whose second item is neither known tax type is stored as
                    // unselected.
                    MyData.TaxSelectionType = Input.EnumTaxSelectionType.User;
                    MyData.TaxSelectionNumber = 0;
                }
            }
            else if (cmbTaxSelection.SelectedValue is string)
            {
                string sTaxRateType = cmbTaxSelection.SelectedValue as string;
                // String values are the Fixed and Variable keys. Each stores its negative sentinel
                // so that Loaded can restore the same entry later.
                if (sTaxRateType == Const.ResourceKeys.TaxRateType.Fixed)
                {
                    // Fixed clears any earlier variable link, so GetError and
                    // SetTaxRateComboboxSelectedIndex no longer see a variable-sourced rate.
                    MyData.TaxSelectionNumber = Const.ResourceKeys.TaxRateSelectionType.Fixed;
                    MyData.TaxSelectionType = Input.EnumTaxSelectionType.User;
                    MyData.TaxVariableSelectionNumber = null;
                    MyData.TaxVariableReference = null;
                    MyData.IsFixed = true;
                }
                else if (sTaxRateType == Const.ResourceKeys.TaxRateType.Variable)
                {
                    MyData.TaxSelectionNumber = Const.ResourceKeys.TaxRateSelectionType.Variable;
                    MyData.IsFixed = false;

                    // The item being edited decides what the variable combo lists: inputs when
                    // editing an input or print number, variables otherwise. An unset Tag counts
                    // as a variable.
                    EnumEditObjectType eType = (EnumEditObjectType)ThisItem[0];
                    if (eType == EnumEditObjectType.Input || eType == EnumEditObjectType.PrintNumber)
                    {
                        // Every input item is fetched; only the one whose name equals the edited
                        // input's name is left out.
                        var itemsIno = Manager.Input.GetInputItems(Input.EnumGetInputItemsMask.All);
                        Input.Data.Input thisInput = ThisItem[1] as Input.Data.Input; // 今選択されているのがInputであれば

                        // The combo is rebuilt from scratch each time Variable is chosen, so
                        // earlier contents and its selection are dropped.
                        cmbTaxRate.Items.Clear();
                        foreach (var item in itemsIno)
                        {
                            DevExpress.Xpf.Editors.ComboBoxEditItem oItem = new DevExpress.Xpf.Editors.ComboBoxEditItem();
                            oItem.Content = item.Name;
                            oItem.Tag = item;
                            DevExpress.Xpf.Editors.ComboBoxEditItem oInput = oItem;

                            try
                            {
                                // 編集中のものは追加しない
                                if (thisInput == null || thisInput.Name != item.Name)
                                {
                                    // Errors for a single item go to HandleException and the loop
                                    // moves on to the next item.
                                    if (!HasInputItemInComboBox(thisInput, cmbTaxRate))
                                    { cmbTaxRate.Items.Add(oInput); }
                                }
                            }
                            catch (Exception ex)
                            {
                                HandleException(ex, false);
                            }
                        }
                    }
                    else if (eType == EnumEditObjectType.Variable )
                    {
                        // An outer catch covers failures while fetching the variable list; each
                        // item also has its own catch so one bad variable does not stop the rest.
                        try
                        {
                            Variable.Data.ArrayOfVariable aItems = Manager.Variable.GetVariables();                           

                            // Cleared before filtering so the combo holds only the variables that
                            // pass the checks below.
                            cmbTaxRate.Items.Clear();
                            foreach (var item in aItems)
                            {

                                // Only top-level variables of type Input with character input
                                // qualify; all others are skipped.
                                if(item.Type != Variable.EnumVariableType.Input )
                                {
                                    continue;
                                }

                                if(item.InputSettings.InputType != TELRIVIA.MLV5.Common.Variable.EnumVariableInputType.Char)
                                {
                                    continue;
                                }

                                if(item.IsChild)
                                {
                                    continue;
                                }

                                DevExpress.Xpf.Editors.ComboBoxEditItem oItem = new DevExpress.Xpf.Editors.ComboBoxEditItem();
                                oItem.Content = item.Name;
                                oItem.Tag = item;
                                DevExpress.Xpf.Editors.ComboBoxEditItem oInput = oItem;

                                // master または local の判別をする
                                if (Manager.File.FileType == EnumFileType.Global)
                                {
                                    // Writes the reference kind onto every listed variable object
                                    // itself, before it is added. SetTaxRateComboboxSelectedIndex
                                    // later compares that kind against the stored one.
                                    item.EditParameter.TaxEditSettings.TaxVariableReference = Variable.EnumVariableReference.Global;
                                }
                                else
                                {
                                    item.EditParameter.TaxEditSettings.TaxVariableReference = Variable.EnumVariableReference.Local;
                                }

                                try
                                {
                                    // Looked up again for every variable; the variable that
                                    // belongs to this control is left out of its own list.
                                    Variable.Data.VariableNumber thisVarNum = Manager.Variable.GetVariableNumber(this);

                                    // 編集中のものは追加しない
                                    if (!item.Number.Equals(thisVarNum))
                                    {
                                        // 本ComboBoxには、既に同系列?印字既定状態?も含めた同系列のものが追加されていたら追加しない
                                        if (!HasVariableItemInCombobox(item, cmbTaxRate))
                                        { 
                                            cmbTaxRate.Items.Add(oInput); 
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    HandleException(ex, false);
                                }

                            }
                        }
                        catch( Exception ex )
                        {
                            HandleException(ex, false);
                        }
                    }
                }

            }

            // Runs after the data object is updated, so the visible editor and the error message
            // both match the new choice.
            ToggleTaxRateInputVisibility(cmbTaxSelection.SelectedValue);
            SetPopupError();
        }

        #endregion
    }

}
