/*
 * Edits a PassTimeSettings object taken from DataContext, as fixed year, month, day, hour and
 * minute values in five spin editors or as five variables picked from lists, and keeps an error
 * text and an OK-enabled flag current for the host. The spins' HasValidationError values reach
 * NotifyHasValidationError through a multi binding. Its change callback, like the checkbox, combo
 * and source-updated handlers, calls SetPopupError, which runs GetError and writes
 * PopupContentError and CanOkButton. The Loaded handler must run before the rest works: it fills
 * the item lists and takes the snapshot that UpdateCanPassDate restores from. File-version checks
 * decide whether the end-of-month setting counts and whether some controls stay enabled.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetPassageDate.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPassageDate : LingualUserControl, IPopupContent
    {
        /// <summary>
        /// Holds the resource keys passed to GetString, so each name and warning shown to the user
        /// is a localized string and not a literal.
        /// </summary>
        class Const
        {
            public struct ResourceKeys
            {
                /// <summary>
                /// These keys name the field in range messages from the spin validators, so each
                /// validator passes its own key.
                /// </summary>
                public struct ItemName
                {
                    public const string Year = "ItemName.Year";
                    public const string Month = "ItemName.Month";
                    public const string Day = "ItemName.Day";
                    public const string Hour = "ItemName.Hour";
                    public const string Minute = "ItemName.Minute";
                }
                /// <summary>
                /// Warnings that GetError and CheckPassTimeFixed put into PopupContentError.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string W_PassTimeEmpty = "MessageBoxText.W_PassTimeEmpty";
                    public const string W_NotSelectedVariable = "MessageBoxText.W_NotSelectedVariable";
                    public const string W_Input0AsAdditionalDay = "MessageBoxText.W_Input0AsAdditionalDay";
                }
            }
        }

        /// <summary>
        /// Starts false and is set true in the finally block of UserControl_Loaded after the first
        /// load attempt, whatever its outcome, so the one-time setup there is not repeated when the
        /// control is loaded again.
        /// </summary>
        private bool m_bInitialLoad;

        /// <summary>
        /// Builds the error multi binding in code after InitializeComponent, because the element
        /// names below must already resolve to the spins created from the XAML.
        /// </summary>
        public SetPassageDate()
        {
            InitializeComponent();

            // 各スピンのエラー状態を通知に結び付ける
            // One multi binding routes the five spins' HasValidationError into
            // NotifyHasValidationError (true while any of them has an error).
            var oMultiBinding = new MultiBinding()
            {
                Converter = new TELRIVIA.MLV5.Common.Converters.MultiBooleanToInverseBoolean(),
                ConverterParameter = "False;False;False;False;False",
                Mode = BindingMode.OneWay,
            };
            // These strings must match the x:Name values of the spin editors in the XAML. The
            // converter parameter above holds one entry per name, so adding or removing a spin
            // means changing both.
            foreach (var sElementName in new[] { "spnYear", "spnMonth", "spnDay", "spnHour", "spnMinute" })
            {
                // Each child binding reads one spin's HasValidationError one way, so the control
                // only observes the spins' state and never writes it back.
                var oBinding = new Binding("HasValidationError")
                {
                    ElementName = sElementName,
                    Mode = BindingMode.OneWay,
                };
                oMultiBinding.Bindings.Add(oBinding);
            }
            // Binding to a property that has a change callback means every change in the combined
            // error state re-runs SetPopupError without any handler in this class.
            this.SetBinding(NotifyHasValidationErrorProperty, oMultiBinding);
        }

        #region プロパティ
        // 設定対象の変数の種類
        public static readonly DependencyProperty SetVariableTypeProperty =
            DependencyProperty.Register("SetVariableType", typeof(EnumSetVariableType), typeof(SetPassageDate), new PropertyMetadata(default(EnumSetVariableType)));
        /// <summary>
        /// Passed with EditVariableNumber to Manager.Variable.GetAddVariable, which decides which
        /// variables are offered in the five variable lists.
        /// </summary>
        public EnumSetVariableType SetVariableType
        {
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            set { SetValue(SetVariableTypeProperty, value); }
        }

        // 設定対象の変数の番号
        public static readonly DependencyProperty EditVariableNumberProperty =
            DependencyProperty.Register("EditVariableNumber", typeof(VariableNumber), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// The number of the variable being edited, also passed to GetAddVariable. It defaults to
        /// null until the host sets it.
        /// </summary>
        public VariableNumber EditVariableNumber
        {
            get { return (VariableNumber)GetValue(EditVariableNumberProperty); }
            set { SetValue(EditVariableNumberProperty, value); }
        }

        // PassTimeTypeItems
        public static readonly DependencyProperty PassTimeTypeItemsProperty =
            DependencyProperty.Register("PassTimeTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Filled once, on first load, from the values of EnumPassTimeType. The private setter
        /// means only this control replaces the list.
        /// </summary>
        public List<ComboBoxEditItem> PassTimeTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(PassTimeTypeItemsProperty); }
            private set { SetValue(PassTimeTypeItemsProperty, value); }
        }

        // AddVariableYearItems
        public static readonly DependencyProperty AddVariableYearItemsProperty =
            DependencyProperty.Register("AddVariableYearItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Rebuilt on every Loaded by its own GetAddVariableItems call, so each of the five lists
        /// holds its own item objects. CheckPassTimeVariable treats a null or empty list as no
        /// valid choice.
        /// </summary>
        public List<ComboBoxEditItem> AddVariableYearItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddVariableYearItemsProperty); }
            private set { SetValue(AddVariableYearItemsProperty, value); }
        }

        // AddVariableMonthItems
        public static readonly DependencyProperty AddVariableMonthItemsProperty =
            DependencyProperty.Register("AddVariableMonthItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Same source and rebuild rule as the year list. The month selection in
        /// MyData.VariableMonth must match one of these Tags.
        /// </summary>
        public List<ComboBoxEditItem> AddVariableMonthItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddVariableMonthItemsProperty); }
            private set { SetValue(AddVariableMonthItemsProperty, value); }
        }

        // AddVariableDayItems
        public static readonly DependencyProperty AddVariableDayItemsProperty =
            DependencyProperty.Register("AddVariableDayItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Same source and rebuild rule as the year list, matched against MyData.VariableDay.
        /// </summary>
        public List<ComboBoxEditItem> AddVariableDayItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddVariableDayItemsProperty); }
            private set { SetValue(AddVariableDayItemsProperty, value); }
        }

        // AddVariableHourItems
        public static readonly DependencyProperty AddVariableHourItemsProperty =
            DependencyProperty.Register("AddVariableHourItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Same source and rebuild rule as the year list, matched against MyData.VariableHour.
        /// </summary>
        public List<ComboBoxEditItem> AddVariableHourItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddVariableHourItemsProperty); }
            private set { SetValue(AddVariableHourItemsProperty, value); }
        }

        // AddVariableMinItems
        public static readonly DependencyProperty AddVariableMinItemsProperty =
            DependencyProperty.Register("AddVariableMinItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Same source and rebuild rule as the year list, matched against MyData.VariableMin.
        /// </summary>
        public List<ComboBoxEditItem> AddVariableMinItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddVariableMinItemsProperty); }
            private set { SetValue(AddVariableMinItemsProperty, value); }
        }

        // TargetEndOfMonthItems
        public static readonly DependencyProperty TargetEndOfMonthItemsProperty =
            DependencyProperty.Register("TargetEndOfMonthItems", typeof(List<ComboBoxEditItem>), typeof(SetPassageDate), new PropertyMetadata(null));
        /// <summary>
        /// Filled once on first load from the values of EnumTargetEndOfMonth.
        /// </summary>
        public List<ComboBoxEditItem> TargetEndOfMonthItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(TargetEndOfMonthItemsProperty); }
            private set { SetValue(TargetEndOfMonthItemsProperty, value); }
        }

        // エラー状態の通知
        public static readonly DependencyProperty NotifyHasValidationErrorProperty =
            DependencyProperty.Register("NotifyHasValidationError", typeof(bool), typeof(SetPassageDate),
            new FrameworkPropertyMetadata(false, NotifyHasValidationError_Changed));
        /// <summary>
        /// Set by the multi binding built in the constructor. Its value is not read here: the
        /// change callback only uses it as a trigger to recompute the popup error.
        /// </summary>
        public bool NotifyHasValidationError
        {
            get { return (bool)GetValue(NotifyHasValidationErrorProperty); }
            set { SetValue(NotifyHasValidationErrorProperty, value); }
        }

        // ポップアップ表示のエラー内容
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register
            ("PopupContentError", typeof(string), typeof(SetPassageDate),
            new PropertyMetadata(string.Empty)
            );
        /// <summary>
        /// An empty string means no error. SetPopupError writes it on every check, so an earlier
        /// message is cleared once the input becomes valid.
        /// </summary>
        public string PopupContentError
        {
            get { return (string)this.GetValue(PopupContentErrorProperty); }
            set { this.SetValue(PopupContentErrorProperty, value); }
        }

        /// <summary>
        /// Registered with a default of false, so OK stays unavailable until GetError has run with
        /// a non-null MyData and found no error.
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register
            ("CanOkButton", typeof(bool), typeof(SetPassageDate),
            new PropertyMetadata(false)
            );
        /// <summary>
        /// Written only by GetError. Each return path there sets it first, so it always matches the
        /// result of the last check.
        /// </summary>
        public bool CanOkButton
        {
            get { return (bool)this.GetValue(CanOkButtonProperty); }
            set { this.SetValue(CanOkButtonProperty, value); }
        }

        /// <summary>
        /// Null when DataContext is unset or of another type. Every handler and GetError test for
        /// that before reading settings.
        /// </summary>
        PassTimeSettings MyData
        {
            get { return this.DataContext as PassTimeSettings; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Turns the result of GetError into the displayed text. Because GetError also sets
        /// CanOkButton, calling this is the one way both outputs are refreshed together.
        /// </summary>
        public void SetPopupError()
        {
            string sError;
            if (this.GetError(out sError))
            {
                this.PopupContentError = sError;
            }
            else
            {
                this.PopupContentError = string.Empty;
            }
        }
        #endregion

        #region イベント
        /// <summary>
        /// NotifyHasValidationErrorのメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NotifyHasValidationError_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the instance is recovered from sender. Any other
            // DependencyObject type is ignored.
            SetPassageDate oSetAddVariable = sender as SetPassageDate;
            if (oSetAddVariable != null)
            {
                oSetAddVariable.SetPopupError();
            }
        }
        #endregion

        /// <summary>
        /// エラー状態を確認する
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool GetError(out string sError)
        {
            // Returns true when there is an error and false otherwise. With no data it returns
            // false yet disables OK, so nothing is shown and nothing can be confirmed.
            sError = string.Empty;

            if (this.MyData == null)
            {
                this.CanOkButton = false;
                return false;
            }

            // 通過時刻を使用するのみチェック
            if (this.MyData.IsPassTime == true)
            {
                // Only the fixed branch checks the spins. In variable mode a spin error still
                // reaches NotifyHasValidationError but does not block OK on its own.
                if (this.MyData.Type == EnumPassTimeType.Fixed)
                {
                    // CheckPassTimeFixed fills sError itself, either with a spin's own message or
                    // with the empty-time warning, so it is passed through unchanged.
                    if (!this.CheckPassTimeFixed(out sError))
                    {
                        this.CanOkButton = false;
                        return true;
                    }
                    // 日数を0に設定不可(#51368)
                    if (!this.MyData.ValidateAdditionalDay())
                    {
                        // The fixed time passed its checks, but MyData.ValidateAdditionalDay
                        // rejected the additional-day setting, so this warning replaces the empty
                        // sError.
                        sError = GetString(Const.ResourceKeys.MessageBoxText.W_Input0AsAdditionalDay);
                        this.CanOkButton = false;
                        return true;
                    }
                }
                else
                {
                    // 変数一つもチェックをしていないかチェックする
                    if (!this.CheckPassTimeVariable())
                    {
                        // Any failure inside CheckPassTimeVariable, whether a missing selection, a
                        // value not in its list, or nothing set, gets this one message.
                        sError = GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedVariable);
                        this.CanOkButton = false;
                        return true;
                    }
                    // 日数を0に設定不可(#51368)
                    if (!this.MyData.ValidateAdditionalDay())
                    {
                        // Same day rule as the fixed branch. Here sError is not assigned, so it
                        // keeps the empty value set at the start of the method.
                        this.CanOkButton = false;
                        return true;
                    }
                }
            }

            // Reached when pass time is unused, or when every check for the current type passed.
            this.CanOkButton = true;
            return false;
        }

        /// <summary>
        /// 固定為の総任時刻のエラー状態確認します
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool CheckPassTimeFixed(out string sError)
        {
            // Checks the spins in order year, month, day, hour, minute and returns at the first
            // spin that reports an error, so only that spin's message is shown.
            sError = string.Empty;

            if (this.spnYear.GetError(out sError))
            {
                return false;
            }
            if (this.spnMonth.GetError(out sError))
            {
                return false;
            }
            if (this.spnDay.GetError(out sError))
            {
                return false;
            }
            if (this.spnHour.GetError(out sError))
            {
                return false;
            }
            if (this.spnMinute.GetError(out sError))
            {
                return false;
            }

            // A fixed time with every field zero is empty unless the end-of-month option counts.
            // For example, 0/0/0/0/0 with IsEndOfMonth true passes when the file-version check
            // succeeds, but fails with the empty warning when it does not.
            if (this.MyData.Year == 0 && this.MyData.Month == 0 && this.MyData.Day == 0 && this.MyData.Hour == 0 && this.MyData.Minute == 0 && !this.IsSetEndOfMonth())
            {
                sError = GetString(Const.ResourceKeys.MessageBoxText.W_PassTimeEmpty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 変数の総任時刻のエラー状態確認します
        /// </summary>
        /// <returns></returns>
        private bool CheckPassTimeVariable()
        {
            // All five selections must be present. A single null makes the whole variable setting
            // invalid.
            if (this.MyData.VariableYear == null || this.MyData.VariableMonth == null || this.MyData.VariableDay == null || this.MyData.VariableHour == null || this.MyData.VariableMin == null)
            {
                return false;
            }
            // The lists are null before the first Loaded handler has filled them. Checking them
            // here keeps the lookups below from running on null.
            if (this.AddVariableYearItems == null || this.AddVariableMonthItems == null || this.AddVariableDayItems == null || 
                this.AddVariableHourItems == null || this.AddVariableMinItems == null)
            {
                return false;
            }
            // Each selection counts only if some item's Tag equals it under the selection's
            // Equals. A variable that GetAddVariable no longer returns, or a list emptied by a
            // failed load, leads to false.
            if (this.AddVariableYearItems.Where(oItem => this.MyData.VariableYear.Equals(oItem.Tag)).Count() <= 0)
            {
                return false;
            }
            if (this.AddVariableMonthItems.Where(oItem => this.MyData.VariableMonth.Equals(oItem.Tag)).Count() <= 0)
            {
                return false;
            }
            if (this.AddVariableDayItems.Where(oItem => this.MyData.VariableDay.Equals(oItem.Tag)).Count() <= 0)
            {
                return false;
            }
            if (this.AddVariableHourItems.Where(oItem => this.MyData.VariableHour.Equals(oItem.Tag)).Count() <= 0)
            {
                return false;
            }
            if (this.AddVariableMinItems.Where(oItem => this.MyData.VariableMin.Equals(oItem.Tag)).Count() <= 0)
            {
                return false;
            }
            // 未設定チェック
            if (!this.MyData.VariableYear.IsValid && !this.MyData.VariableMonth.IsValid && !this.MyData.VariableDay.IsValid
                && !this.MyData.VariableHour.IsValid && !this.MyData.VariableMin.IsValid && !this.IsSetEndOfMonth())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// チェック:月の末日が指定された場合はチェックをしない
        /// </summary>
        /// <returns></returns>
        private bool IsSetEndOfMonth()
        {
            // 期間：Basic.05.00未満
            if (!Manager.File.MLFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, false))
            {
                // Files that fail this version check ignore IsEndOfMonth, so the empty checks in
                // both modes still apply to them.
                return false;
            }

            if (!this.MyData.IsEndOfMonth)
            {
                return false;
            }

            return true;
        }

        #region GroupBoxの見表示
        /// <summary>
        /// GroupBoxの見表示のメソッド
        /// </summary>
        private void ShowGroupBox()
        {
            // The groups are disabled when pass time is unchecked, including a null IsChecked, or
            // when the combo holds no EnumPassTimeType. This reads the combo's SelectedValue, not
            // MyData.Type.
            if (this.chkPassageDate.IsChecked == false || !(this.cmbPassageKind.SelectedValue is EnumPassTimeType))
            {
                this.grpFix.IsEnabled = false;
                this.grpVal.IsEnabled = false;
            }
            else if ((EnumPassTimeType)this.cmbPassageKind.SelectedValue == EnumPassTimeType.Fixed)
            {
                this.grpFix.IsEnabled = true;
                this.grpVal.IsEnabled = false;
            }
            else
            {
                this.grpFix.IsEnabled = false;
                this.grpVal.IsEnabled = true;
            }

            // Re-runs each spin's validation after the groups change so HasValidationError, and
            // with it the multi binding, reflects the current state.
            this.spnYear.DoValidate();
            this.spnMonth.DoValidate();
            this.spnDay.DoValidate();
            this.spnHour.DoValidate();
            this.spnMinute.DoValidate();
        }
        #endregion

        #region 変数選択可能アイテム
        /// <summary>
        /// 変数選択可能アイテムを取得
        /// </summary>
        /// <returns></returns>
        private List<ComboBoxEditItem> GetAddVariableItems()
        {
            // Builds one item per variable from GetAddVariable. Each Tag is a clone of the
            // variable's number, the value CheckPassTimeVariable compares selections against.
            var oRet = new List<ComboBoxEditItem>();

            try
            {
                // 設定対象の変数の種類、設定対象の変数の番号から加算対象になる変数の一覧を取得する
                foreach (var oItem in Manager.Variable.GetAddVariable(this.SetVariableType, this.EditVariableNumber))
                {
                    oRet.Add(
                    new ComboBoxEditItem
                    {
                        Tag = oItem.Number.Clone(),
                        Content = oItem.Name,
                    });
                }
            }
            catch (Exception ex)
            {
                // On any failure the list is emptied and returned rather than left half filled, so
                // the caller always gets a list, never null.
                oRet.Clear();
                HandleException(ex, false);
            }

            return oRet;
        }
        #endregion

        #region 通過時刻の種別に応じた表示を更新
        private void UpdateViewPassTimeType()
        {
            // Chooses which group is visible from MyData.Type. Any other value leaves both
            // visibilities as they were.
            switch (this.MyData.Type)
            {
                case EnumPassTimeType.Fixed:
                    {
                        grpFix.Visibility = Visibility.Visible;
                        grpVal.Visibility = Visibility.Collapsed;
                        break;
                    }
                case EnumPassTimeType.Variable:
                    {
                        grpFix.Visibility = Visibility.Collapsed;
                        grpVal.Visibility = Visibility.Visible;
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region UserControl
        /// <summary>
        /// UserControlの読込み時のメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first load checks MyData, fills the enum lists, sets focus and takes
                // the snapshot. The variable lists below are rebuilt on every load.
                if (m_bInitialLoad == false)
                {
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // Focus is moved to the checkbox through the dispatcher so it happens after
                    // the current layout and loading work, not during it.
                    LibUI.SetFocusByHwnSource(this);
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            // 先頭にフォーカスを移す
                            this.chkPassageDate.Focus();
                        }));

                    this.PassTimeTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumPassTimeType));
                    this.TargetEndOfMonthItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumTargetEndOfMonth));

                    this.ShowGroupBox();

                    // This snapshot of the settings as loaded is what UpdateCanPassDate restores
                    // the four Can flags from, and it stays null until this line runs.
                    m_oInitPassTimeSettings = this.MyData.Clone() as PassTimeSettings;
                }

                // Five separate calls give each combo its own list. Because they are reassigned on
                // every load, the offered variables follow any change in GetAddVariable's results.
                this.AddVariableYearItems = this.GetAddVariableItems();
                this.AddVariableMonthItems = this.GetAddVariableItems();
                this.AddVariableDayItems = this.GetAddVariableItems();
                this.AddVariableHourItems = this.GetAddVariableItems();
                this.AddVariableMinItems = this.GetAddVariableItems();

                // Visibility and the Can flags are updated before the error check, so
                // SetPopupError sees the lists and state just set.
                this.UpdateViewPassTimeType();
                this.UpdateCanPassDate();
                // Checked only once the variable lists above exist, so valid selections are found.
                this.SetPopupError();

                // ファイル結合互換(#51368)
                if (!Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6))
                {
                    // 日数を0に設定可能
                    this.chkAdditionalDayAsOrdinal.SetUIComponentEnabled(7, EnumMLFileFormat.MLV6, false);
                    // 月末の設定 非活性
                    this.chkEndOfMonth.SetUIComponentEnabled(7, EnumMLFileFormat.MLV6, false);
                    // For files that fail the version check, the additional-day option and both
                    // end-of-month controls are passed the same arguments so they can be set
                    // unavailable together.
                    this.cmbEndOfMonth.SetUIComponentEnabled(7, EnumMLFileFormat.MLV6, false);
                }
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
        #endregion

        #region CheckBox
        /// <summary>
        /// GroupBoxの見表示のメソッドを動かす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPassageDate_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handles the checkbox change: the groups' enabled state and the error are
                // recomputed, since whether pass time is used changes the checks GetError runs.
                if (this.MyData == null)
                {
                    return;
                }

                this.ShowGroupBox();
                this.SetPopupError();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        #endregion

        #region ComboBoxEx
        /// <summary>
        /// 通過時刻の種類
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPassageKind_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // The groups are enabled from the combo before the error check, then visibility is
                // updated from MyData.Type, so both follow the new type.
                this.ShowGroupBox();
                this.SetPopupError();

                // 通過時刻の種別に応じた表示を更新
                this.UpdateViewPassTimeType();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        #endregion

        #region SpinEditBase
        /// <summary>
        /// Set once, on first load. A null value tells UpdateCanPassDate that loading has not
        /// finished.
        /// </summary>
        private PassTimeSettings m_oInitPassTimeSettings;
        
        #region 通過日
        private void spnYear_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                // With no data the method returns without setting e.IsValid, leaving the event's
                // validity as it was.
                if (this.MyData == null)
                {
                    return;
                }

                // 数字の範囲をチェック
                string sError;
                // Checks the entered value against the spin's own MinValue and MaxValue, so the
                // allowed range is set on the control, not here. Out-of-range input gets the
                // message built with the localized item name.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnYear.MinValue, this.spnYear.MaxValue, GetString(Const.ResourceKeys.ItemName.Year), out sError) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                    return;
                }

                e.IsValid = true;
            }
            catch (Exception ex)
            {
                // An exception while validating marks the input invalid and shows the exception
                // text, so the spin never reports valid after a failed check.
                this.HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message);
            }
        }

        /// <summary>
        /// 通過日
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnMonth_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 数字の範囲をチェック
                string sError;
                // Same range check against the month spin's limits, using the month item name in
                // the message.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnMonth.MinValue, this.spnMonth.MaxValue, GetString(Const.ResourceKeys.ItemName.Month), out sError) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                    return;
                }

                e.IsValid = true;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message);
            }
        }

        /// <summary>
        /// 通過日
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnDay_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 数字の範囲をチェック
                string sError;
                // Same range check against the day spin's limits, using the day item name in the
                // message.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnDay.MinValue, this.spnDay.MaxValue, GetString(Const.ResourceKeys.ItemName.Day), out sError) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                    return;
                }

                e.IsValid = true;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message);
            }
        }
        #endregion

        #region 通過時刻
        /// <summary>
        /// 通過時刻
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHour_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 数字の範囲をチェック
                string sError;
                // Same range check against the hour spin's limits, using the hour item name in the
                // message.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnHour.MinValue, this.spnHour.MaxValue, GetString(Const.ResourceKeys.ItemName.Hour), out sError) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                    return;
                }

                e.IsValid = true;

            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message);
            }
        }

        /// <summary>
        /// 通過時刻
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnMinute_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 数字の範囲をチェック
                string sError;
                // Same range check against the minute spin's limits, using the minute item name in
                // the message.
                if (LibUI.ValidateNumber(e.Value, null, null, this.spnMinute.MinValue, this.spnMinute.MaxValue, GetString(Const.ResourceKeys.ItemName.Minute), out sError) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                    return;
                }

                e.IsValid = true;

            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message);
            }
        }
        #endregion
        #endregion

        #region 変数のプロパティを設定できるかフラグ
        /// <summary>
        /// Recomputes the Can flags when the additional-day option changes. Before the first load
        /// it does nothing, because the snapshot is still null.
        /// </summary>
        private void chkAdditionalDayAsOrdinal_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.UpdateCanPassDate();
        }
        private void UpdateCanPassDate()
        {
            if (this.m_oInitPassTimeSettings == null)
            {
                return;
            }

            // When the additional day counts as an ordinal, year, month, hour and minute are
            // turned off. CanDay is never written here, so it keeps its current value either way.
            if (this.MyData.IsAdditionalDayAsOrdinal)
            {
                this.MyData.CanYear = false;
                this.MyData.CanMonth = false;
                this.MyData.CanHour = false;
                this.MyData.CanMinute = false;
            }
            else
            {
                // Turning the option off restores the four flags from the snapshot taken on first
                // load, not from any later state, so changes made to them after loading are lost
                // here.
                this.MyData.CanYear = this.m_oInitPassTimeSettings.CanYear;
                this.MyData.CanMonth = this.m_oInitPassTimeSettings.CanMonth;
                this.MyData.CanHour = this.m_oInitPassTimeSettings.CanHour;
                this.MyData.CanMinute = this.m_oInitPassTimeSettings.CanMinute;
            }
        }
        #endregion

        #region 通過時刻の変更を検知
        /// <summary>
        /// Runs whenever a binding pushes an edited value into the settings, so a change to a field
        /// re-checks the error and the OK state at once.
        /// </summary>
        private void MyData_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            this.SetPopupError();
        }
        #endregion
    }
}
