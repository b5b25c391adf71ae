/*
 * Lets the user set how one input item is edited and displayed: a layout section plus a detail
 * panel chosen by edit type (price, check digit, expression, price rounding or date). The window
 * keeps one panel and one settings object per edit type for its whole life, so switching types and
 * back keeps earlier entries. When the data context is set, the saved settings are copied into the
 * matching settings object. Loading then shows the panel for the current type, and OK validates
 * the layout and the active panel before writing only the active type's settings back to the data
 * context.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;
using TELRIVIA.MLV5.Common.InputSetting.UI.EditDisplayPanels;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
    public partial class SetEditDisplay : ThemedWindowBase
    {
        /// <summary>
        /// The last three arguments matter only for date inputs: with bIsInputDate set,
        /// sInputDateTimeFormat becomes the default date format. bIsPrintNumber is accepted but not
        /// stored.
        /// </summary>
        public SetEditDisplay(string sEditObjectID, bool bIsPrintNumber, bool bIsRow, bool bIsNameDisplay, EnumNameDisplayPos eNameDisplayPos, bool bIsInputDate, string sInputDateTimeFormat)
        {
            InitializeComponent();
            this.Title = GetString(Const.ResourceKeys.Window.Title);

            // Stored before the data context arrives, because the DataContextChanged handler reads
            // the layout flags and the date format from these fields.
            m_sEditObjectID = sEditObjectID;
            m_eEditObjectType = EnumEditObjectType.Input;
            m_bIsRow = bIsRow;
            m_bIsNameDisplay = bIsNameDisplay;
            m_eNameDisplayPos = eNameDisplayPos;
            m_bIsInputDate = bIsInputDate;
            if (m_bIsInputDate)
            {
                // Seeds the initial DateSettings with the input's format. It is kept separately as
                // well, since GetEditTypeSettings may later replace DateSettings with the saved
                // object.
                this.DateSettings.DateTimeFormatSettings.Format = sInputDateTimeFormat;
                // This object exists only when bIsInputDate is true. The DataContextChanged
                // handler relies on that when it reads Format under the same flag.
                m_oInputDateTimeFormatSettings = new DateTimeFormatSettings { Format = sInputDateTimeFormat };
            }

            //--ヘルプファイルのキーワード--
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                case App.EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_Input_SetEditDisplay"; break;
                case App.EnumApplicationType.MLSort:
                    this.HelpId = "MLSort_Dialog_Input_SetEditDisplay"; break;
            }
        }

        #region ルーテッドコマンド

        /// <summary>
        /// Static, so a single pair of commands is shared by every open instance of this dialog.
        /// Both CanExecute handlers always allow execution.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region プロパティ

        /// <summary>
        /// A dependency property so the edit-type combo box can bind to the list. It stays null
        /// until the Loaded handler fills it from EnumEditType.
        /// </summary>
        public static readonly DependencyProperty EditTypeItemsProperty =
            DependencyProperty.Register("EditTypeItems", typeof(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetEditDisplay), new PropertyMetadata(null));

        public System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> EditTypeItems
        {
            get { return GetValue(EditTypeItemsProperty) as System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(EditTypeItemsProperty, value); }
        }

        /// <summary>
        /// Null whenever the DataContext is not an EditDisplaySettings, which is why each handler
        /// checks it before use.
        /// </summary>
        private EditDisplaySettings MyData
        {
            get { return this.DataContext as EditDisplaySettings; }
        }

        private string m_sEditObjectID = string.Empty;
        private string EditObjectID
        {
            get { return m_sEditObjectID; }
        }

        private bool m_bIsRow = false;
        private bool IsRow
        {
            get { return m_bIsRow; }
        }

        private bool m_bIsNameDisplay = false;
        private bool IsNameDisplay
        {
            get { return m_bIsNameDisplay; }
        }

        private EnumNameDisplayPos m_eNameDisplayPos = EnumNameDisplayPos.Left;
        private EnumNameDisplayPos NameDisplayPos
        {
            get { return m_eNameDisplayPos; }
        }

        private bool m_bIsInputDate = false;

        private bool IsInputDate
        {
            get { return m_bIsInputDate; }
        }

        private DateTimeFormatSettings m_oInputDateTimeFormatSettings;

        private DateTimeFormatSettings InputDateTimeFormatSettings
        {
            get { return m_oInputDateTimeFormatSettings; }
        }

        /// <summary>
        /// Always Input in this dialog. It is passed to the check digit and expression panels so
        /// they behave for an input item.
        /// </summary>
        private EnumEditObjectType m_eEditObjectType = EnumEditObjectType.Input;
        private EnumEditObjectType MyEditObjectType
        {
            get { return m_eEditObjectType; }
        }

        /// <summary>
        /// Each panel instance is created once and reused, so its state persists while the user
        /// switches edit types.
        /// </summary>
        private SetPrice m_oSetPrice = new SetPrice();
        private SetPrice SetPrice
        {
            get { return m_oSetPrice; }
        }

        /// <summary>
        /// Holds the price details the Price panel edits. GetEditTypeSettings loads it from the
        /// data context, and SetEditTypeSettings writes it back on OK.
        /// </summary>
        private PriceSettings m_oPriceSettings = new PriceSettings();
        private PriceSettings PriceSettings
        {
            get { return m_oPriceSettings; }
            set
            {
                if (m_oPriceSettings != null)
                {
                    m_oPriceSettings = value;
                }
            }
        }

        private SetCheckDigit m_oSetCheckDigit = new SetCheckDigit();
        private SetCheckDigit SetCheckDigit
        {
            get { return m_oSetCheckDigit; }
        }

        private CheckDigitSettingsInput m_oCheckDigitSettings = new CheckDigitSettingsInput();
        private CheckDigitSettingsInput CheckDigitSettings
        {
            get { return m_oCheckDigitSettings; }
            set
            {
                if (m_oCheckDigitSettings != null)
                {
                    m_oCheckDigitSettings = value;
                }
            }
        }

        private SetExpression m_oSetExpression = new SetExpression();
        private SetExpression SetExpression
        {
            get { return m_oSetExpression; }
        }

        private ExpressionSettings m_oExpressionSettings = new ExpressionSettings();
        private ExpressionSettings ExpressionSettings
        {
            get { return m_oExpressionSettings; }
            set
            {
                if (m_oExpressionSettings != null)
                {
                    m_oExpressionSettings = value;
                }
            }
        }

        private SetPriceRound m_oSetPriceRound = new SetPriceRound();
        private SetPriceRound SetPriceRound
        {
            get { return m_oSetPriceRound; }
        }

        private PriceRoundSettings m_oPriceRoundSettings = new PriceRoundSettings();
        private PriceRoundSettings PriceRoundSettings
        {
            get { return m_oPriceRoundSettings; }
            set
            {
                if (m_oPriceRoundSettings != null)
                {
                    m_oPriceRoundSettings = value;
                }
            }
        }

        private SetDate m_oSetDate = new SetDate();
        private SetDate SetDate
        {
            get { return m_oSetDate; }
        }

        private DateSettings m_oDateSettings = new DateSettings();
        private DateSettings DateSettings
        {
            get { return m_oDateSettings; }
            set
            {
                if (m_oDateSettings != null)
                {
                    m_oDateSettings = value;
                }
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Returns true when the layout control's check or the active panel's check reports a
        /// problem, and OK then stops without closing. With no data context, or with edit display
        /// turned off, no check runs and the result is false.
        /// </summary>
        private bool ShowMessageBox()
        {
            if (this.MyData != null && this.MyData.IsEditDisplay)
            {
                // The layout section is checked first. A true result here skips the panel check
                // entirely.
                if (SetEditDisplayLayout.ShowMessageBox())
                {
                    return true;
                }

                switch (this.MyData.EditType)
                {
                    case EnumEditType.Price:
                        if (SetPrice.ShowMessageBox())
                        {
                            return true;
                        }
                        break;

                    case EnumEditType.CheckDigit:
                        if (SetCheckDigit.ShowMessageBox())
                        {
                            return true;
                        }
                        break;

                    case EnumEditType.Expression:
                        if (SetExpression.ShowMessageBox(false))
                        {
                            return true;
                        }
                        break;

                    case EnumEditType.PriceRound:
                        if (SetPriceRound.ShowMessageBox())
                        {
                            return true;
                        }
                        break;

                    case EnumEditType.Date:
                        if (SetDate.ShowMessageBox())
                        {
                            return true;
                        }
                        break;

                    // An edit type with no matching panel is treated as a programming error rather
                    // than being passed silently.
                    default: throw new InvalidOperationException();
                }
            }

            return false;
        }

        /// <summary>
        /// Puts the panel for the given edit type into the detail area and binds it to that type's
        /// settings object. Because each settings object outlives the switch, going from Price to
        /// Date and back to Price shows the same PriceSettings instance with its earlier values
        /// intact.
        /// </summary>
        private void ChangeEditTypeSettings(EnumEditType eEnumEditType)
        {
            switch (eEnumEditType)
            {
                case EnumEditType.Price:
                    if (PriceSettings == null)
                    {
                        PriceSettings = new PriceSettings();
                    }
                    if (this.SetPrice != null)
                    {
                        this.SetPrice.DataContext = PriceSettings;
                        // The price panel also receives the input object looked up by this
                        // dialog's edit object ID.
                        this.SetPrice.ThisInputItem = Manager.Input.GetInputObjects().GetObject(EditObjectID);
                        this.grpDetail.Content = this.SetPrice;
                    }
                    break;

                case EnumEditType.CheckDigit:
                    if (CheckDigitSettings == null)
                    {
                        CheckDigitSettings = new CheckDigitSettingsInput();
                    }
                    if (this.SetCheckDigit != null)
                    {
                        // Assigned before the DataContext, so the panel already knows the object
                        // type when its bound data arrives.
                        this.SetCheckDigit.EditObjectType = MyEditObjectType;
                        this.SetCheckDigit.DataContext = CheckDigitSettings;
                        this.grpDetail.Content = this.SetCheckDigit;
                    }
                    break;

                case EnumEditType.Expression:
                    if (ExpressionSettings == null)
                    {
                        ExpressionSettings = new ExpressionSettings();
                    }

                    if (this.SetExpression != null)
                    {
                        this.SetExpression.EditObjectType = MyEditObjectType;
                        this.SetExpression.EditObjectID = EditObjectID;
                        this.SetExpression.DataContext = ExpressionSettings;
                        this.grpDetail.Content = this.SetExpression;
                    }
                    break;

                case EnumEditType.PriceRound:
                    if (PriceRoundSettings == null)
                    {
                        PriceRoundSettings = new PriceRoundSettings();
                    }
                    if (this.SetPriceRound != null)
                    {
                        this.SetPriceRound.DataContext = PriceRoundSettings;
                        this.grpDetail.Content = this.SetPriceRound;
                    }
                    break;

                case EnumEditType.Date:
                    if (DateSettings == null)
                    {
                        DateSettings = new DateSettings();
                    }
                    if (this.SetDate != null)
                    {
                        // The date panel is told whether the item itself holds a date and given
                        // its format, taken from the constructor's separate copy.
                        SetDate.IsDateTimeVariable = this.IsInputDate;
                        SetDate.DateTimeVariableFormat = this.InputDateTimeFormatSettings;
                        this.SetDate.DataContext = DateSettings;
                        this.grpDetail.Content = this.SetDate;
                    }
                    break;

                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Adopts the saved settings only when their runtime type matches the edit type. For
        /// example, with EditType Date but a saved PriceSettings object, DateSettings keeps its
        /// fresh default and the saved object is left untouched.
        /// </summary>
        private void GetEditTypeSettings(EnumEditType eEnumEditType)
        {
            switch (eEnumEditType)
            {
                case EnumEditType.Price:
                    if (this.MyData.EditTypeSettings is PriceSettings)
                    {
                        PriceSettings = this.MyData.EditTypeSettings as PriceSettings;
                    }
                    break;

                case EnumEditType.CheckDigit:
                    if (this.MyData.EditTypeSettings is CheckDigitSettingsInput)
                    {
                        CheckDigitSettings = this.MyData.EditTypeSettings as CheckDigitSettingsInput;
                    }
                    break;

                case EnumEditType.Expression:
                    if (this.MyData.EditTypeSettings is ExpressionSettings)
                    {
                        ExpressionSettings = this.MyData.EditTypeSettings as ExpressionSettings;
                    }
                    break;

                case EnumEditType.PriceRound:
                    if (this.MyData.EditTypeSettings is PriceRoundSettings)
                    {
                        PriceRoundSettings = this.MyData.EditTypeSettings as PriceRoundSettings;
                    }
                    break;

                case EnumEditType.Date:
                    if (this.MyData.EditTypeSettings is DateSettings)
                    {
                        DateSettings = this.MyData.EditTypeSettings as DateSettings;
                    }
                    break;

                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Writes back only the active type's settings object. Objects edited under other types
        /// while the dialog was open are not stored.
        /// </summary>
        private void SetEditTypeSettings(EnumEditType eEnumEditType)
        {
            switch (eEnumEditType)
            {
                case EnumEditType.Price:
                    this.MyData.EditTypeSettings = PriceSettings;
                    break;

                case EnumEditType.CheckDigit:
                    // Only one null entry is dropped by this Remove call before the list is handed
                    // to the data context.
                    if (CheckDigitSettings.Items.Contains(null))
                    {
                        CheckDigitSettings.Items.Remove(null);
                    }
                    this.MyData.EditTypeSettings = CheckDigitSettings;
                    break;

                case EnumEditType.Expression:
                    this.MyData.EditTypeSettings = ExpressionSettings;
                    break;

                case EnumEditType.PriceRound:
                    this.MyData.EditTypeSettings = PriceRoundSettings;
                    break;

                case EnumEditType.Date:
                    this.MyData.EditTypeSettings = DateSettings;
                    break;

                default: throw new InvalidOperationException();
            }
        }
        #endregion

        #region イベント制御(ThemedWindowBase)

        /// <summary>
        /// Builds the edit-type choices and shows the initial panel. Without a data context it
        /// returns early and leaves the combo box list empty.
        /// </summary>
        private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            if(this.MyData == null)
            {
                return;
            }

            this.EditTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumEditType));
            // This is the first panel shown. The selection-changed handler ignores events until
            // the window has loaded, so this call is the one that runs at startup.
            ChangeEditTypeSettings(this.MyData.EditType);

            this.chkEditDisplay.Focus();
        }

        /// <summary>
        /// Runs when the caller assigns the data context, before Loaded. It passes the layout flags
        /// to the layout control and loads the saved settings, so the first panel shown already
        /// holds them.
        /// </summary>
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            this.SetEditDisplayLayout.IsRow = this.IsRow;
            this.SetEditDisplayLayout.IsNameDisplay = this.IsNameDisplay;
            this.SetEditDisplayLayout.NameDisplayPos = this.NameDisplayPos;
            // The layout control is always used in non-table mode from this dialog.
            this.SetEditDisplayLayout.IsTableDisplay = false;

            if (this.MyData.EditTypeSettings != null)
            {
                GetEditTypeSettings(this.MyData.EditType);
            }

            // For a date input that has no edit display yet, Date is preselected. Its format is
            // overwritten with the input's format even if GetEditTypeSettings just loaded a saved
            // DateSettings.
            if (!this.MyData.IsEditDisplay && m_bIsInputDate)
            {
                this.MyData.EditType = EnumEditType.Date;
                this.DateSettings.DateTimeFormatSettings.Format = this.m_oInputDateTimeFormatSettings.Format;
            }
        }

        #endregion

        #region イベント制御(入力項目編集表示設定)

        /// <summary>
        /// Follows the edit type held by the data context and swaps the detail panel to match.
        /// </summary>
        private void drpEditModeSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Skips calls before the window has loaded, because the Loaded handler shows the first
            // panel itself.
            if (!this.IsLoaded || this.MyData == null)
            {
                return;
            }

            ChangeEditTypeSettings(this.MyData.EditType);
        }

        #endregion

        #region イベント制御(画面)

        /// <summary>
        /// Validation comes before saving, so a failed check leaves both the data context and the
        /// dialog open and unchanged.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Moving focus away from the current editor lets bindings that update on lost focus
            // write their values before the checks run.
            this.btnOK.Focus();

            if (this.ShowMessageBox())
            {
                return;
            }

            if (this.MyData != null)
            {
                SetEditTypeSettings(this.MyData.EditType);
            }

            // Setting DialogResult tells the caller the edit was accepted. Cancel sets it to false
            // and writes nothing back to the data context.
            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Opens the help topic picked in the constructor for the running application type. Any
        /// exception raised while opening it is passed to HandleException.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        #endregion

        // 静的ユーティリティクラス
        private class Const
        {
            public Const() { }

            // リソースキー定義
            public struct ResourceKeys
            {
                // ウインドウ
                public struct Window
                {
                    /// <summary>
                    /// Resource key used by the constructor to look up the window title.
                    /// </summary>
                    public const string Title = "Window.Title";
                }
            }
        }
    }
}
