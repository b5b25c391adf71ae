using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;
using TELRIVIA.MLV5.Common.InputSetting.UI.InputCheckPanels;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
    /// <summary>
    /// SetInputCheck.xaml の相互作用ロジック
    /// </summary>
    public partial class SetInputCheck : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        public static readonly DependencyProperty InputTypeCheckItemsProperty =
            DependencyProperty.Register("InputTypeCheckItems", typeof(List<ComboBoxEditItem>), typeof(SetInputCheck), new PropertyMetadata());

        public static readonly DependencyProperty OtherCheckTypeItemsProperty =
            DependencyProperty.Register("OtherCheckTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetInputCheck), new PropertyMetadata());

        private bool m_bIsMyObjectInputDate;
        
        /// <summary>
        /// bIsPrintNumber is accepted but not read here. bIsInputDate decides whether the Date type
        /// check and the DateRange extra check can be used.
        /// </summary>
        public SetInputCheck(bool bIsInputDate, bool bIsPrintNumber)
        {
            this.InitializeComponent();

            this.Title = this.GetString("Window.Title");
            // The "none" label is the same instance each time, so grpDetail shows it again when
            // the type returns to None.
            m_oNonCheck.Content = this.GetString("OtherDetailNone.Content");

            m_eEditObjectType = EnumEditObjectType.Input;

            m_bIsMyObjectInputDate = bIsInputDate;

            // For any other application type HelpId keeps the default from ThemedWindowBase.
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    this.HelpId = @"MLDesign_Dialog_Input_SetInputCheck";
                    break;

                case EnumApplicationType.MLSort:
                    this.HelpId = @"MLSort_Dialog_Input_SetInputCheck";
                    break;
            }  // end of switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
        }  // end of public SetInputCheck(bool bIsInputDate, bool bIsPrintNumber)

        public List<ComboBoxEditItem> InputTypeCheckItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(InputTypeCheckItemsProperty); }
            private set { SetValue(InputTypeCheckItemsProperty, value); }
        }

        public List<ComboBoxEditItem> OtherCheckTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(OtherCheckTypeItemsProperty); }
            private set { SetValue(OtherCheckTypeItemsProperty, value); }
        }

        #region プロパティ

        /// <summary>
        /// Null until the caller sets DataContext to an InputCheckSettings; every handler checks
        /// this before touching data.
        /// </summary>
        private InputCheckSettings MyData
        {
            get
            {
                return this.DataContext as InputCheckSettings;
            }
        }  // end of private InputCheckSettings MyData

        private EnumEditObjectType m_eEditObjectType = EnumEditObjectType.Input;

        private EnumEditObjectType MyEditObjectType
        {
            get
            {
                return m_eEditObjectType;
            }
        }  // end of private EnumEditObjectType MyEditObjectType

        private bool IsMyObjectInputDate
        {
            get
            {
                return m_bIsMyObjectInputDate;
            }
        }  // end of private bool IsMyObjectInputDate
        
        private Label m_oNonCheck = new Label();

        private Label SetNonCheck
        {
            get
            {
                return m_oNonCheck;
            }
        }  // end of private Label SetNonCheck
        
        private SetCheckDigit m_oSetCheckDigit = new SetCheckDigit();

        private SetCheckDigit SetCheckDigit
        {
            get
            {
                return m_oSetCheckDigit;
            }
        }  // end of private SetCheckDigit SetCheckDigit

        private CheckDigitSettingsInput m_oCheckDigitSettings = new CheckDigitSettingsInput();

        private CheckDigitSettingsInput CheckDigitSettings
        {
            get
            {
                return m_oCheckDigitSettings;
            }

            set
            {
                // The guard tests the current field, not the incoming value, so assigning null
                // once makes the field null, and after that no assignment takes effect.
                // ChangeOtherCheckTypeSettings then calls this setter with a new instance, which
                // is ignored while the field is null.
                if (m_oCheckDigitSettings != null)
                {
                    m_oCheckDigitSettings = value;
                }  // end of if (m_oCheckDigitSettings != null)
            }
        }  // end of private CheckDigitSettings CheckDigitSettings

        private SetCheckTable m_oSetCheckTable = new SetCheckTable();

        private SetCheckTable SetCheckTable
        {
            get
            {
                return m_oSetCheckTable;
            }
        }  // end of private SetCheckTable SetCheckTable

        private CheckTableSettings m_oCheckTableSettings = new CheckTableSettings();

        private CheckTableSettings CheckTableSettings
        {
            get
            {
                return m_oCheckTableSettings;
            }

            set
            {
                if (m_oCheckTableSettings != null)
                {
                    m_oCheckTableSettings = value;
                }  // end of if (m_oCheckTableSettings != null)
            }
        }  // end of private CheckTableSettings CheckTableSettings

        private SetRound m_oSetRound = new SetRound();

        private SetRound SetRound
        {
            get
            {
                return m_oSetRound;
            }
        }  // end of private SetRound SetRound

        private PriceRoundCheckSettings m_oPriceRoundCheckSettings = new PriceRoundCheckSettings();

        private PriceRoundCheckSettings PriceRoundCheckSettings
        {
            get
            {
                return m_oPriceRoundCheckSettings;
            }

            set
            {
                if (m_oPriceRoundCheckSettings != null)
                {
                    m_oPriceRoundCheckSettings = value;
                }  // end of if (m_oPriceRoundCheckSettings != null)
            }
        }  // end of private PriceRoundCheckSettings PriceRoundCheckSettings

        private SetCondition m_oSetCondition = new SetCondition();

        private SetCondition SetCondition
        {
            get
            {
                return m_oSetCondition;
            }
        }  // end of private SetCondition SetCondition

        private ConditionSettings m_oConditionSettings = new ConditionSettings();

        private ConditionSettings ConditionSettings
        {
            get
            {
                return m_oConditionSettings;
            }

            set
            {
                if (m_oConditionSettings != null)
                {
                    m_oConditionSettings = value;
                }  // end of if (m_oConditionSettings != null)
            }
        }  // end of private ConditionSettings ConditionSettings

        private SetDateRange m_oSetDateRange = new SetDateRange();

        private SetDateRange SetDateRange
        {
            get
            {
                return m_oSetDateRange;
            }
        }  // end of private SetDateRange SetDateRange

        private DateRangeSettings m_oDateRangeSettings = new DateRangeSettings();

        private DateRangeSettings DateRangeSettings
        {
            get
            {
                return m_oDateRangeSettings;
            }

            set
            {
                if (m_oDateRangeSettings != null)
                {
                    m_oDateRangeSettings = value;
                }  // end of if (m_oDateRangeSettings != null)
            }
        }  // end of private DateRangeSettings DateRangeSettings

        private SetSpecial m_oSetSpecial = new SetSpecial();

        private SetSpecial SetSpecial
        {
            get
            {
                return m_oSetSpecial;
            }
        }  // end of private SetSpecial SetSpecial

        private SpecialCheckSettings m_oSpecialCheckSettings = new SpecialCheckSettings();

        private SpecialCheckSettings SpecialCheckSettings
        {
            get
            {
                return m_oSpecialCheckSettings;
            }

            set
            {
                if (m_oSpecialCheckSettings != null)
                {
                    m_oSpecialCheckSettings = value;
                }  // end of if (m_oSpecialCheckSettings != null)
            }
        }  // end of private SpecialCheckSettings SpecialCheckSettings

        #endregion  // プロパティ

        #region その他イベント以外のメソッド

        /// <summary>
        /// Returns true when a warning was shown and saving must stop. Nothing is checked when the
        /// input check is switched off or there is no data, so any mix of types is accepted then.
        /// </summary>
        private bool ShowMessageBox()
        {
            // This rule needs all four options unset: no type check, not required, no completion
            // and no extra check. Any one of them set is enough to pass.
            if (this.MyData != null && this.MyData.IsInputCheck == true)
            {
                // 入力チェック種別未選択
                if (this.MyData.InputTypeCheck == EnumInputTypeCheck.None &&
                    this.MyData.IsInputRequired == false && this.MyData.IsCompletion == false && this.MyData.OtherCheckType == EnumOtherCheckType.None)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("MessageBoxText.W_CheckTypeNonSelected"),
                        MessageBoxButton.OK, null, "#AppName#");
                    return true;
                }  // end of if (this.MyData.InputTypeCheck == EnumInputTypeCheck.None && this.MyData.IsInputRequired == false && this.MyData.IsCompletion == false && this.MyData.OtherCheckType == EnumOtherCheckType.None)

                // 使用可能なものに設定されているか
                if (LibUI.GetIsEnabledItemSource(InputTypeCheckItems, this.MyData.InputTypeCheck) != true ||
                    LibUI.GetVisibilityItemSource(InputTypeCheckItems, this.MyData.InputTypeCheck) != Visibility.Visible)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("MessageBoxText.W_DisableInputTypeCheckSelected", DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInputTypeCheck), this.MyData.InputTypeCheck)),
                        MessageBoxButton.OK, null, "#AppName#");
  
                    this.drpInputTypeCheck.Focus();
                    return true;
                }  // end of if (LibUI.GetIsEnabledItemSource(this.InputTypeCheckItems, this.MyData.InputTypeCheck) != true || LibUI.GetVisibilityItemSource(this.InputTypeCheckItems, this.MyData.InputTypeCheck) != Visibility.Visible)
                // 使用可能なものに設定されているか
                if (LibUI.GetIsEnabledItemSource(OtherCheckTypeItems, this.MyData.OtherCheckType) != true ||
                    LibUI.GetVisibilityItemSource(OtherCheckTypeItems, this.MyData.OtherCheckType) != Visibility.Visible)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("MessageBoxText.W_DisableOtherCheckTypeSelected", DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), this.MyData.OtherCheckType)),
                        MessageBoxButton.OK, null, "#AppName#");
  
                    this.drpOtherCheckType.Focus();
                    return true;
                }  // end of if (LibUI.GetIsEnabledItemSource(this.OtherCheckTypeItems, this.MyData.OtherCheckType) != true || LibUI.GetVisibilityItemSource(this.OtherCheckTypeItems, this.MyData.OtherCheckType) != Visibility.Visible)

                // Each extra check panel checks its own inputs and shows its own message; a true
                // from it stops the save the same way.
                switch (this.MyData.OtherCheckType)
                {
                    case EnumOtherCheckType.None:
                        break;  // チェック digitなし

                    case EnumOtherCheckType.CheckDigit:  // チェック digitあり
                        if (this.SetCheckDigit.ShowMessageBox() == true)
                        {
                            return true;
                        }  // end of if (this.SetCheckDigit.ShowMessageBox() == true)

                        break;  // チェック digitあり

                    case EnumOtherCheckType.CheckTable:  // チェック table有り
                        if (this.SetCheckTable.ShowMessageBox() == true)
                        {
                            return true;
                        }  // end of if (this.SetCheckTable.ShowMessageBox() == true)

                        break;  // チェック table有り

                    case EnumOtherCheckType.PriceRound:  // 端数処理
                        if (this.SetRound.ShowMessageBox() == true)
                        {
                            return true;
                        }  // end of if (this.SetRound.ShowMessageBox() == true)

                        break;  // 端数処理

                    case EnumOtherCheckType.Condition:  // 条件設定制御
                        // Only the condition panel takes an argument here; false is what this
                        // dialog passes.
                        if (this.SetCondition.ShowMessageBox(false) == true)
                        {
                            return true;
                        }  // end of if (this.SetCondition.ShowMessageBox(false) == true)

                        break;  // 条件設定制御

                    case EnumOtherCheckType.DateRange:  // 日付範囲指定
                        if (this.SetDateRange.ShowMessageBox() == true)
                        {
                            return true;
                        }  // end of if (this.SetDateRange.ShowMessageBox() == true)

                        break;  // 日付範囲指定

                    case EnumOtherCheckType.Special:  // 特殊チェック
                        if (this.SetSpecial.ShowMessageBox() == true)
                        {
                            return true;
                        }  // end of if (this.SetSpecial.ShowMessageBox() == true)

                        break;  // 特殊チェック
                        
                    // Any enum value not listed above throws, so adding a member to
                    // EnumOtherCheckType needs a case here and in the three other switches on that
                    // type.
                    default:  // その他
                        throw new InvalidOperationException();  // 例外を発生させる
                }  // end of switch (this.MyData.OtherCheckType)
            }  // end of if (this.MyData != null && this.MyData.IsInputCheck == true)

            return false;
        }  // end of private bool ShowMessageBox()
        
        /// <summary>
        /// Makes sure the settings object for the type exists, binds it to the matching panel and
        /// puts that panel in grpDetail. Panels are created once per dialog and reused, so swapping
        /// types keeps their state.
        /// </summary>
        private void ChangeOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)
        {
            switch (eEnumOtherCheckType)
            {
                case EnumOtherCheckType.None:  // チェック digitなし
                    if (this.SetNonCheck != null)
                    {
                        this.grpDetail.Content = this.SetNonCheck;
                    }  // end of if (this.SetNonCheck != null)

                    break;  // チェック digitなし

                case EnumOtherCheckType.CheckDigit:  // チェック digitあり
                    if (this.CheckDigitSettings == null)
                    {
                        this.CheckDigitSettings = new CheckDigitSettingsInput();
                    }  // end of if (this.CheckDigitSettings == null)

                    if (this.SetCheckDigit != null)
                    {
                        // The check digit and condition panels get EditObjectType before their
                        // DataContext is set, so they can read it when they bind to the new
                        // settings.
                        this.SetCheckDigit.EditObjectType = this.MyEditObjectType;
                        this.SetCheckDigit.DataContext = this.CheckDigitSettings;
                        this.grpDetail.Content = this.SetCheckDigit;
                    }  // end of if (this.SetCheckDigit != null)

                    break;  // チェック digitあり

                case EnumOtherCheckType.CheckTable:  // チェック table有り
                    if (this.CheckTableSettings == null)
                    {
                        this.CheckTableSettings = new CheckTableSettings();
                    }  // end of if (this.CheckTableSettings == null)

                    if (this.SetCheckTable != null)
                    {
                        this.SetCheckTable.DataContext = this.CheckTableSettings;
                        this.grpDetail.Content = this.SetCheckTable;
                    }  // end of if (this.SetCheckTable != null)

                    break;  // チェック table有り

                case EnumOtherCheckType.PriceRound:  // 端数処理
                    if (this.PriceRoundCheckSettings == null)
                    {
                        this.PriceRoundCheckSettings = new PriceRoundCheckSettings();
                    }  // end of if (this.PriceRoundCheckSettings == null)

                    if (this.SetRound != null)
                    {
                        this.SetRound.DataContext = this.PriceRoundCheckSettings;
                        this.grpDetail.Content = this.SetRound;
                    }  // end of if (this.SetRound != null)

                    break;  // 端数処理

                case EnumOtherCheckType.Condition:  // 条件設定制御
                    if (this.ConditionSettings == null)
                    {
                        this.ConditionSettings = new ConditionSettings();
                    }  // end of if (this.ConditionSettings == null)

                    if (this.SetCondition != null)
                    {
                        this.SetCondition.EditObjectType = MyEditObjectType;
                        this.SetCondition.DataContext = ConditionSettings;
                        this.grpDetail.Content = this.SetCondition;
                    }  // end of if (this.SetCondition != null)

                    break;  // 条件設定制御

                case EnumOtherCheckType.DateRange:  // 日付範囲指定
                    if (this.DateRangeSettings == null)
                    {
                        this.DateRangeSettings = new DateRangeSettings();
                    }  // end of if (this.DateRangeSettings == null)

                    if (this.SetDateRange != null)
                    {
                        this.SetDateRange.DataContext = this.DateRangeSettings;
                        this.grpDetail.Content = this.SetDateRange;
                    }  // end of if (this.SetDateRange != null)

                    break;  // 日付範囲指定

                case EnumOtherCheckType.Special:  // 特殊チェック
                    if (this.SpecialCheckSettings == null)
                    {
                        this.SpecialCheckSettings = new SpecialCheckSettings();
                    }  // end of if (this.SpecialCheckSettings == null)

                    if (this.SetSpecial != null)
                    {
                        this.SetSpecial.DataContext = this.SpecialCheckSettings;
                        this.grpDetail.Content = this.SetSpecial;
                    }  // end of if (this.SetSpecial != null)

                    break;  // 特殊チェック
                    
                default:  // その他
                    throw new InvalidOperationException();  // 例外を発生させる
            }  // end of switch (eEnumOtherCheckType)
        }  // end of private void ChangeOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)
        
        /// <summary>
        /// Copies the stored settings into the field for that type only when the runtime type
        /// matches, so each panel starts from the saved values.
        /// </summary>
        private void GetOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)
        {
            switch (eEnumOtherCheckType)
            {
                case EnumOtherCheckType.None:  // チェック digitなし

                    break;  // チェック digitなし

                case EnumOtherCheckType.CheckDigit:  // チェック digitあり
                    // A mismatch between OtherCheckType and the runtime type of
                    // OtherCheckTypeSettings leaves the default instance created with the field,
                    // so the panel opens with blank settings rather than throwing.
                    if (this.MyData.OtherCheckTypeSettings is CheckDigitSettingsInput != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is CheckDigitSettingsInput != true)

                    this.CheckDigitSettings = this.MyData.OtherCheckTypeSettings as CheckDigitSettingsInput;

                    break;  // チェック digitあり

                case EnumOtherCheckType.CheckTable:  // チェック table有り
                    if (this.MyData.OtherCheckTypeSettings is CheckTableSettings != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is CheckTableSettings != true)

                    this.CheckTableSettings = this.MyData.OtherCheckTypeSettings as CheckTableSettings;

                    break;  // チェック table有り

                case EnumOtherCheckType.PriceRound:  // 端数処理
                    if (this.MyData.OtherCheckTypeSettings is PriceRoundCheckSettings != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is PriceRoundCheckSettings != true)

                    this.PriceRoundCheckSettings = this.MyData.OtherCheckTypeSettings as PriceRoundCheckSettings;

                    break;  // 端数処理

                case EnumOtherCheckType.Condition:  // 条件設定制御
                    if (this.MyData.OtherCheckTypeSettings is ConditionSettings != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is ConditionSettings != true)

                    this.ConditionSettings = this.MyData.OtherCheckTypeSettings as ConditionSettings;

                    break;  // 条件設定制御

                case EnumOtherCheckType.DateRange:  // 日付範囲指定
                    if (this.MyData.OtherCheckTypeSettings is DateRangeSettings != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is DateRangeSettings != true)

                    this.DateRangeSettings = this.MyData.OtherCheckTypeSettings as DateRangeSettings;

                    break;  // 日付範囲指定

                case EnumOtherCheckType.Special:  // 特殊チェック
                    if (this.MyData.OtherCheckTypeSettings is SpecialCheckSettings != true)
                    {
                        break;
                    }  // end of if (this.MyData.OtherCheckTypeSettings is SpecialCheckSettings != true)

                    this.SpecialCheckSettings = this.MyData.OtherCheckTypeSettings as SpecialCheckSettings;

                    break;  // 特殊チェック

                default:  // その他
                    throw new InvalidOperationException();  // 例外を発生させる
            }  // end of switch (eEnumOtherCheckType)
        }  // end of private void GetOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)

        /// <summary>
        /// Writes the settings for the chosen type back to MyData; None stores null. The stored
        /// object is the same instance the panel edited, not a copy.
        /// </summary>
        private void SetOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)
        {
            switch (eEnumOtherCheckType)
            {
                case EnumOtherCheckType.None:  // チェック digitなし
                    this.MyData.OtherCheckTypeSettings = null;

                    break;  // チェック digitなし

                case EnumOtherCheckType.CheckDigit:  // チェック digitあり
                    // Removes only the first null entry, so if Items holds more than one null the
                    // rest stay in the settings handed back to MyData.
                    if (this.CheckDigitSettings.Items.Contains(null) == true)
                    {
                        this.CheckDigitSettings.Items.Remove(null);
                    }  // end of if (this.CheckDigitSettings.Items.Contains(null) == true)

                    this.MyData.OtherCheckTypeSettings = this.CheckDigitSettings;

                    break;  // チェック digitあり

                case EnumOtherCheckType.CheckTable:  // チェック table有り
                    this.MyData.OtherCheckTypeSettings = this.CheckTableSettings;

                    break;  // チェック table有り

                case EnumOtherCheckType.PriceRound:  // 端数処理
                    this.MyData.OtherCheckTypeSettings = this.PriceRoundCheckSettings;

                    break;  // 端数処理

                case EnumOtherCheckType.Condition:  // 条件設定制御
                    this.MyData.OtherCheckTypeSettings = this.ConditionSettings;

                    break;  // 条件設定制御

                case EnumOtherCheckType.DateRange:  // 日付範囲指定
                    this.MyData.OtherCheckTypeSettings = this.DateRangeSettings;

                    break;  // 日付範囲指定

                case EnumOtherCheckType.Special:  // 特殊チェック
                    this.MyData.OtherCheckTypeSettings = this.SpecialCheckSettings;

                    break;  // 特殊チェック

                default:  // その他
                    throw new InvalidOperationException();  // 例外を発生させる
            }  // end of switch (eEnumOtherCheckType)
        }  // end of private void SetOtherCheckTypeSettings(EnumOtherCheckType eEnumOtherCheckType)

        /// <summary>
        /// Date is allowed as a type check only when the field being edited is a date field.
        /// Otherwise it is disabled, and in MLSort it is also hidden. Disabling it and then hiding
        /// it in MLSort makes ShowMessageBox reject a stored Date either way.
        /// </summary>
        private void ChangeEnableInputTypeCheckItemsByVariableType()
        {
            if (this.MyData != null && this.InputTypeCheckItems != null)
            {
                if (this.IsMyObjectInputDate == true)
                {
                    LibUI.SetIsEnabledItemSource(InputTypeCheckItems, EnumInputTypeCheck.Date, true);
                    // The early return leaves the Date item's visibility at whatever
                    // CreateComboBoxEditItemsForEnum gave it; only the non-date path changes
                    // visibility.
                    return;
                }  // end of if (this.IsMyObjectInputDate == true)

                LibUI.SetIsEnabledItemSource(InputTypeCheckItems, EnumInputTypeCheck.Date, false);

                if (TELRIVIA.MLV5.Manager.App.ApplicationType == EnumApplicationType.MLSort)
                {
                    LibUI.SetVisibilityItemSource(InputTypeCheckItems, EnumInputTypeCheck.Date, Visibility.Collapsed);
                }  // end of if (TELRIVIA.MLV5.Manager.App.ApplicationType == EnumApplicationType.MLSort)
            }  // end of if (this.MyData != null && this.InputTypeCheckItems != null)
        }  // end of private void ChangeEnableInputTypeCheckItemsByVariableType()

        /// <summary>
        /// Same rule as for the type check list, applied to the DateRange extra check.
        /// </summary>
        private void ChangeEnableOtherCheckTypeByVariableType()
        {
            if (this.MyData != null && this.OtherCheckTypeItems != null)
            {
                if (this.IsMyObjectInputDate == true)
                {
                    LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.DateRange, true);
                    return;
                }  // end of if (this.IsMyObjectInputDate == true)

                LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.DateRange, false);

                if (TELRIVIA.MLV5.Manager.App.ApplicationType == EnumApplicationType.MLSort)
                {
                    LibUI.SetVisibilityItemSource(OtherCheckTypeItems, EnumOtherCheckType.DateRange, Visibility.Collapsed);
                }  // end of if (TELRIVIA.MLV5.Manager.App.ApplicationType == EnumApplicationType.MLSort)
            }  // end of if (this.MyData != null && this.OtherCheckTypeItems != null)
        }  // end of private void ChangeEnableOtherCheckTypeByVariableType()

        /// <summary>
        /// MultiByte input rules out CheckDigit and PriceRound. Any other type check turns both
        /// back on, so changing the selection undoes an earlier restriction.
        /// </summary>
        private void ChangeEnableOtherCheckTypeByInputTypeCheck(EnumInputTypeCheck eEnumInputTypeCheck)
        {
            // Before load the item lists are still null, and the Loaded handler calls this again,
            // so skipping early loses nothing.
            if (this.IsLoaded == true && this.MyData != null && this.OtherCheckTypeItems != null)
            {
                if (eEnumInputTypeCheck == EnumInputTypeCheck.MultiByte)
                {
                    LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.CheckDigit, false);
                    LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.PriceRound, false);

                    return;
                }  // end of if (eEnumInputTypeCheck == EnumInputTypeCheck.MultiByte)

                LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.CheckDigit, true);
                LibUI.SetIsEnabledItemSource(OtherCheckTypeItems, EnumOtherCheckType.PriceRound, true);
            }  // end of if (this.IsLoaded == true && this.MyData != null && this.OtherCheckTypeItems != null)
        }  // end of private void ChangeEnableOtherCheckTypeByInputTypeCheck(EnumInputTypeCheck eEnumInputTypeCheck)

        #endregion  // その他イベント以外のメソッド

        #region コントロールイベント

        /// <summary>
        /// Item lists are built here rather than in the constructor because the enable and
        /// visibility rules read MyData, which is only set after construction. Without a
        /// DataContext the lists stay null and the detail group stays empty.
        /// </summary>
        private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }  // end of if (this.MyData == null)

            this.InputTypeCheckItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumInputTypeCheck));
            this.ChangeEnableInputTypeCheckItemsByVariableType();

            this.OtherCheckTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumOtherCheckType));
            this.ChangeEnableOtherCheckTypeByVariableType();

            // ChangeEnableOtherCheckTypeByInputTypeCheck checks IsLoaded, which is already true
            // when Loaded is raised, so the MultiByte restriction is applied here for the initial
            // InputTypeCheck.
            this.ChangeEnableOtherCheckTypeByInputTypeCheck(this.MyData.InputTypeCheck);
            // Puts the panel for the stored type into grpDetail; the selection-changed handler
            // ignores changes made before load, so without this the group would start empty.
            this.ChangeOtherCheckTypeSettings(this.MyData.OtherCheckType);

            this.chkInputCheck.Focus();
        }  // end of private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)

        /// <summary>
        /// Runs when the caller assigns DataContext, which happens before Loaded, so the per-type
        /// settings are already picked up when Loaded shows the detail panel for the stored
        /// OtherCheckType.
        /// </summary>
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }  // end of if (this.MyData == null)

            // Only a non-null stored settings object is copied into the per-type field; with null,
            // every per-type field keeps its fresh default instance.
            if (this.MyData.OtherCheckTypeSettings != null)
            {
                GetOtherCheckTypeSettings(this.MyData.OtherCheckType);
            }  // end of if (this.MyData.OtherCheckTypeSettings != null)
        }  // end of private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)

        /// <summary>
        /// Selection events raised while bindings settle before load are ignored; Loaded applies
        /// the same rule once the item lists exist.
        /// </summary>
        private void drpInputTypeCheckSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded == true && this.MyData != null)
            {
                this.ChangeEnableOtherCheckTypeByInputTypeCheck(this.MyData.InputTypeCheck);
            }  // if (this.IsLoaded == true && this.MyData != null)
        }  // end of private void drpInputTypeCheckSelectedIndexChanged(object sender, RoutedEventArgs e)

        /// <summary>
        /// Switching type only swaps which panel and settings object is shown. Each type keeps its
        /// own settings object, so going back to an earlier type brings back what was typed there
        /// until the dialog closes.
        /// </summary>
        private void drpOtherCheckTypeSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded == true && this.MyData != null)
            {
                this.ChangeOtherCheckTypeSettings(MyData.OtherCheckType);
            }  // if (this.IsLoaded == true && this.MyData != null)
        }  // end of private void drpOtherCheckTypeSelectedIndexChanged(object sender, RoutedEventArgs e)

        /// <summary>
        /// The data is only written back after ShowMessageBox returns false, so a rejected OK
        /// leaves MyData.OtherCheckTypeSettings as it was.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Moving focus to the OK button first takes focus away from the editor in use, so its
            // binding can push the pending value into MyData before the checks read it.
            this.btnOK.Focus();
 
            if (ShowMessageBox() == true)
            {
                return;
            }  // end if (ShowMessageBox() == true)

            // Only the settings object for the selected type is saved; the other types' objects
            // edited in this dialog are dropped. Choosing None clears the stored settings to null.
            if (this.MyData != null)
            {
                this.SetOtherCheckTypeSettings(this.MyData.OtherCheckType);
            }  // end of if (this.MyData != null)

            this.DialogResult = true;
            this.Close();
        }  // end of private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }  // end of private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }  // end of private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }  // end of private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)

        /// <summary>
        /// A failure to open help is passed to HandleException so the dialog stays open.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }  // end of try
        }  // end of private void btnHelp_Click(object sender, RoutedEventArgs e)

        #endregion  // コントロールイベント

        /// <summary>
        /// 値のないリソースキーを一覧化したクラスです。
        /// </summary>
        private class Const
        {
            /// <summary>リソースファイルから文字列を取得する際に使用するキーの一覧です。</summary>
            public struct ResourceKeys
            {
                /// <summary>メッセージボックスの文字列を取得するキーです。</summary>
                public struct MessageBoxText
                {
                    // 入力チェック種別未選択
                    public const string W_CheckTypeNonSelected = "MessageBoxText.W_CheckTypeNonSelected";
                    // 入力チェック種別：指定された入力チェック種別は使用できません
                    public const string W_DisableInputTypeCheckSelected = "MessageBoxText.W_DisableInputTypeCheckSelected";
                    // 入力チェック別：指定された入力チェック別は使用できません
                    public const string W_DisableOtherCheckTypeSelected = "MessageBoxText.W_DisableOtherCheckTypeSelected";
                }  // end of public struct MessageBoxText

                /// <summary>画面の文字列を取得するキーです。</summary>
                public struct Window
                {
                    /// <summary>
                    /// Matches the key passed to GetString in the constructor; the message-box keys
                    /// above match the literals used in ShowMessageBox, so renaming one side alone
                    /// loses the lookup.
                    /// </summary>
                    public const string Title = "Window.Title";
                }  // end struct Window
            } // ResourceKeys
        } // Const
    }  // end of public class SetInputCheck
}
