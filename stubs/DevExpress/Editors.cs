// Stand-in for the DevExpress WPF library v21.2 (not the real one): the editors of
// DevExpress.Xpf.Editors and DevExpress.Xpf.Editors.Validation, as far as the suite uses them.
// Each editor holds its edit value, text and selection, raises the events when they change, and
// validates on request; Themes/Editors.xaml draws it with plain WPF controls (a TextBox, CheckBox,
// ListBox, PasswordBox, ProgressBar, Slider, Popup ...) bound to those values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Editors.Validation
{
    /// <summary>What an editor does when its value fails validation.</summary>
    public enum InvalidValueBehavior { WaitForValidValue, AllowLeaveEditor, AllowLeaveFocus, Restore }

    public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);
}

namespace DevExpress.Xpf.Editors.EditStrategy
{
    public class TextEditStrategy : EditStrategyBase
    {
        public TextEditStrategy(TextEdit editor) : base(editor) { }
    }

    public class PopupBaseEditStrategy : ButtonEditStrategy
    {
        public PopupBaseEditStrategy(PopupBaseEdit editor) : base(editor) { }
    }

    public class ComboBoxEditStrategy : PopupBaseEditStrategy
    {
        public ComboBoxEditStrategy(ComboBoxEdit editor) : base(editor) { }
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// The library's EditMode also has InplaceInactive; this stub has only these two.
    /// </summary>
    public enum EditMode { Standalone, InplaceActive }
    /// <summary>
    /// The library's MaskType has more kinds, Numeric and RegEx among them; this stub has only
    /// these four.
    /// </summary>
    public enum MaskType { None, Simple, Regular, DateTime }
    public enum PopupCloseMode { Normal, Cancel }
    public enum ValidationMode { Default, RaiseException }
    public enum UndoRedoMode { Default, Undo }
    /// <summary>
    /// The library defines many more glyph kinds, DropDown and Cancel among them; this stub has
    /// only these.
    /// </summary>
    public enum GlyphKind { None, Edit, Search, Left, Right }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);
    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);
    public delegate void OpenPopupEventHandler(object sender, OpenPopupEventArgs e);
    public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    /// <summary>The text an editor is about to show for its edit value; a handler may set DisplayText and Handled.</summary>
    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object editValue, string displayText)
        {
            EditValue = editValue;
            DisplayText = displayText;
        }

        public object EditValue { get; }
        public string DisplayText { get; set; }
        /// <summary>Set when DisplayText is to be shown as the handler left it.</summary>
        public bool Handled { get; set; }
    }

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(RoutedEvent routedEvent, object oldValue, object newValue) : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public EditValueChangingEventArgs(RoutedEvent routedEvent, object oldValue, object newValue) : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
        /// <summary>Set to keep the old value.</summary>
        public bool IsCancel { get; set; }
    }

    /// <summary>The value being validated; a handler sets IsValid, ErrorContent and ErrorType.</summary>
    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(RoutedEvent routedEvent, object source, object value) : base(routedEvent, source)
        {
            Value = value;
        }

        public object Value { get; }
        public bool IsValid { get; set; } = true;
        public object ErrorContent { get; set; }
        public ErrorType ErrorType { get; set; } = ErrorType.Critical;

        public void SetError(object errorContent)
        {
            SetError(errorContent, ErrorType.Critical);
        }

        public void SetError(object errorContent, ErrorType errorType)
        {
            IsValid = false;
            ErrorContent = errorContent;
            ErrorType = errorType;
        }
    }

    /// <summary>A validation error of an editor.</summary>
    public class BaseValidationError
    {
        public BaseValidationError(object errorContent, ErrorType errorType)
        {
            ErrorContent = errorContent;
            ErrorType = errorType;
        }

        public object ErrorContent { get; }
        public ErrorType ErrorType { get; }
    }

    public class OpenPopupEventArgs : RoutedEventArgs
    {
        public OpenPopupEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public bool Cancel { get; set; }
    }

    public class ClosePopupEventArgs : RoutedEventArgs
    {
        public ClosePopupEventArgs(RoutedEvent routedEvent, PopupCloseMode closeMode) : base(routedEvent)
        {
            CloseMode = closeMode;
        }

        public PopupCloseMode CloseMode { get; }
    }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(RoutedEvent routedEvent, bool isSpinUp) : base(routedEvent) { IsSpinUp = isSpinUp; }
        public bool IsSpinUp { get; }
    }

    /// <summary>How an editor turns its value into display text and back (made by <see cref="BaseEdit.CreateEditStrategy"/>).</summary>
    public class EditStrategyBase
    {
        public EditStrategyBase(BaseEdit editor) { Editor = editor; }

        protected BaseEdit Editor { get; }

        /// <summary>Shows the display text of the edit value; false if the editor has no text.</summary>
        protected virtual bool? RestoreDisplayText()
        {
            var text = Editor as TextEdit;
            if (text == null) return false;
            text.ShowDisplayText();
            return true;
        }

        internal bool? DoRestoreDisplayText() { return RestoreDisplayText(); }
    }

    public class ButtonEditStrategy : EditStrategy.TextEditStrategy
    {
        public ButtonEditStrategy(ButtonEdit editor) : base(editor) { }
    }

    public class PopupColorEditStrategy : EditStrategy.PopupBaseEditStrategy
    {
        public PopupColorEditStrategy(PopupColorEdit editor) : base(editor) { }
    }

    public class SpinEditStrategy : ButtonEditStrategy
    {
        public SpinEditStrategy(SpinEdit editor) : base(editor) { }
    }

    /// <summary>The base of all editors: the edit value, its validation and the events about it.</summary>
    public class BaseEdit : Control
    {
        // As in the library, a binding of EditValue writes its source when the editor loses focus
        // (unless it says UpdateSourceTrigger=PropertyChanged): typed text and a picked item wait
        // for that, or for the editor's own explicit update.
        public static readonly DependencyProperty EditValueProperty = Dp.Register<BaseEdit, object>("EditValue", null,
            (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue), true, (d, v) => ((BaseEdit)d).CoerceEditValue(v),
            UpdateSourceTrigger.LostFocus);
        public static readonly DependencyProperty IsReadOnlyProperty = Dp.Register<BaseEdit, bool>("IsReadOnly");
        public static readonly DependencyProperty ShowBorderProperty = Dp.Register<BaseEdit, bool>("ShowBorder", true);
        public static readonly DependencyProperty EditModeProperty = Dp.Register<BaseEdit, EditMode>("EditMode");
        /// <summary>
        /// EditValueType, EditValuePreConverter and EditValuePostConverter are stored but never
        /// applied in this stub. In the library, EditValueType converts the edit value to that
        /// type.
        /// </summary>
        public static readonly DependencyProperty EditValueTypeProperty = Dp.Register<BaseEdit, Type>("EditValueType");
        public static readonly DependencyProperty DisplayFormatStringProperty = Dp.Register<BaseEdit, string>("DisplayFormatString", null, (d, e) => ((BaseEdit)d).OnDisplayTextChanged());
        public static readonly DependencyProperty DisplayTextConverterProperty = Dp.Register<BaseEdit, IValueConverter>("DisplayTextConverter", null, (d, e) => ((BaseEdit)d).OnDisplayTextChanged());
        public static readonly DependencyProperty EditValuePreConverterProperty = Dp.Register<BaseEdit, IValueConverter>("EditValuePreConverter");
        public static readonly DependencyProperty EditValuePostConverterProperty = Dp.Register<BaseEdit, IValueConverter>("EditValuePostConverter");
        public static readonly DependencyProperty ValidateOnTextInputProperty = Dp.Register<BaseEdit, bool>("ValidateOnTextInput", true);
        public static readonly DependencyProperty ValidateOnEnterKeyPressedProperty = Dp.Register<BaseEdit, bool>("ValidateOnEnterKeyPressed");
        /// <summary>
        /// InvalidValueBehavior is stored but never read in this stub, so an invalid value never
        /// keeps the focus. In the library, WaitForValidValue holds the focus in the editor until
        /// the value is valid.
        /// </summary>
        public static readonly DependencyProperty InvalidValueBehaviorProperty = Dp.Register<BaseEdit, InvalidValueBehavior>("InvalidValueBehavior");
        public static readonly DependencyProperty NullTextProperty = Dp.Register<BaseEdit, string>("NullText", null, (d, e) => ((BaseEdit)d).OnDisplayTextChanged());
        public static readonly DependencyProperty NullValueProperty = Dp.Register<BaseEdit, object>("NullValue");
        public static readonly DependencyProperty AllowNullInputProperty = Dp.Register<BaseEdit, bool>("AllowNullInput", true);
        public static readonly DependencyProperty CausesValidationProperty = Dp.Register<BaseEdit, bool>("CausesValidation", true);
        private static readonly DependencyPropertyKey HasValidationErrorPropertyKey = Dp.RegisterReadOnly<BaseEdit, bool>("HasValidationError");
        public static readonly DependencyProperty HasValidationErrorProperty = HasValidationErrorPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ValidationErrorPropertyKey = Dp.RegisterReadOnly<BaseEdit, BaseValidationError>("ValidationError");
        public static readonly DependencyProperty ValidationErrorProperty = ValidationErrorPropertyKey.DependencyProperty;

        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent EditValueChangingEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanging", RoutingStrategy.Direct, typeof(EditValueChangingEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent ValidateEvent = EventManager.RegisterRoutedEvent(
            "Validate", RoutingStrategy.Direct, typeof(ValidateEventHandler), typeof(BaseEdit));

        private EditStrategyBase editStrategy;

        public BaseEdit()
        {
            editStrategy = CreateEditStrategy();
        }

        public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
        /// <summary>The text the editor shows for its edit value.</summary>
        public string DisplayText { get { return GetDisplayText(EditValue); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public bool ShowBorder { get { return (bool)GetValue(ShowBorderProperty); } set { SetValue(ShowBorderProperty, value); } }
        public EditMode EditMode { get { return (EditMode)GetValue(EditModeProperty); } set { SetValue(EditModeProperty, value); } }
        public Type EditValueType { get { return (Type)GetValue(EditValueTypeProperty); } set { SetValue(EditValueTypeProperty, value); } }
        public string DisplayFormatString { get { return (string)GetValue(DisplayFormatStringProperty); } set { SetValue(DisplayFormatStringProperty, value); } }
        public IValueConverter DisplayTextConverter { get { return (IValueConverter)GetValue(DisplayTextConverterProperty); } set { SetValue(DisplayTextConverterProperty, value); } }
        public IValueConverter EditValuePreConverter { get { return (IValueConverter)GetValue(EditValuePreConverterProperty); } set { SetValue(EditValuePreConverterProperty, value); } }
        public IValueConverter EditValuePostConverter { get { return (IValueConverter)GetValue(EditValuePostConverterProperty); } set { SetValue(EditValuePostConverterProperty, value); } }
        public bool ValidateOnTextInput { get { return (bool)GetValue(ValidateOnTextInputProperty); } set { SetValue(ValidateOnTextInputProperty, value); } }
        public bool ValidateOnEnterKeyPressed { get { return (bool)GetValue(ValidateOnEnterKeyPressedProperty); } set { SetValue(ValidateOnEnterKeyPressedProperty, value); } }
        public InvalidValueBehavior InvalidValueBehavior { get { return (InvalidValueBehavior)GetValue(InvalidValueBehaviorProperty); } set { SetValue(InvalidValueBehaviorProperty, value); } }
        public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }
        public object NullValue { get { return GetValue(NullValueProperty); } set { SetValue(NullValueProperty, value); } }
        public bool AllowNullInput { get { return (bool)GetValue(AllowNullInputProperty); } set { SetValue(AllowNullInputProperty, value); } }
        /// <summary>Whether the editor validates its value when it changes (see DoValidate).</summary>
        public bool CausesValidation { get { return (bool)GetValue(CausesValidationProperty); } set { SetValue(CausesValidationProperty, value); } }
        public bool HasValidationError { get { return (bool)GetValue(HasValidationErrorProperty); } }
        public BaseValidationError ValidationError { get { return (BaseValidationError)GetValue(ValidationErrorProperty); } }

        /// <summary>The inner element that shows or edits the text (PART_Editor of the template), if any.</summary>
        public FrameworkElement EditCore { get { return GetTemplateChild("PART_Editor") as FrameworkElement; } }

        /// <summary>True while the editor has the keyboard focus.</summary>
        public bool IsEditorActive { get { return IsKeyboardFocusWithin; } }

        internal EditStrategyBase EditStrategy { get { return editStrategy; } }

        public event EditValueChangedEventHandler EditValueChanged { add { AddHandler(EditValueChangedEvent, value); } remove { RemoveHandler(EditValueChangedEvent, value); } }

        public event EditValueChangingEventHandler EditValueChanging { add { AddHandler(EditValueChangingEvent, value); } remove { RemoveHandler(EditValueChangingEvent, value); } }

        public event ValidateEventHandler Validate { add { AddHandler(ValidateEvent, value); } remove { RemoveHandler(ValidateEvent, value); } }

        /// <summary>Raised each time the editor works out the text it shows for its edit value.</summary>
        public event CustomDisplayTextEventHandler CustomDisplayText;

        protected virtual EditStrategyBase CreateEditStrategy()
        {
            return new EditStrategyBase(this);
        }

        /// <summary>Selects all of the editor's text (an editor without text has nothing to select).</summary>
        public virtual void SelectAll()
        {
        }

        /// <summary>Focus given to the editor goes on to the control of its template that edits the value.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            FrameworkElement core = EditCore;
            if (e.NewFocus == this && core != null && core.Focusable && core.IsEnabled) core.Focus();
        }

        /// <summary>Raises Validate for the edit value and keeps the outcome in HasValidationError and ValidationError.</summary>
        public bool DoValidate()
        {
            var args = new ValidationEventArgs(ValidateEvent, this, EditValue);
            RaiseEvent(args);
            if (args.IsValid)
            {
                SetValue(HasValidationErrorPropertyKey, false);
                SetValue(ValidationErrorPropertyKey, null);
            }
            else
            {
                SetValue(ValidationErrorPropertyKey, new BaseValidationError(args.ErrorContent, args.ErrorType));
                SetValue(HasValidationErrorPropertyKey, true);
            }
            return args.IsValid;
        }

        private object CoerceEditValue(object value)
        {
            object old = EditValue;
            if (Equals(old, value)) return value;
            var args = new EditValueChangingEventArgs(EditValueChangingEvent, old, value);
            RaiseEvent(args);
            return args.IsCancel ? old : value;
        }

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
            OnDisplayTextChanged();
            RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, oldValue, newValue));
        }

        /// <summary>The text that shows <paramref name="value"/>: through DisplayTextConverter, else DisplayFormatString, else NullText for no value.</summary>
        protected internal virtual string GetDisplayText(object value)
        {
            string text;
            if (DisplayTextConverter != null)
                text = Convert.ToString(DisplayTextConverter.Convert(value, typeof(string), null, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
            else if (value == null || value == DBNull.Value)
                text = NullText ?? string.Empty;
            else if (!string.IsNullOrEmpty(DisplayFormatString))
                text = DisplayFormatString.Contains("{") ? string.Format(CultureInfo.CurrentCulture, DisplayFormatString, value)
                    : (value as IFormattable)?.ToString(DisplayFormatString, CultureInfo.CurrentCulture) ?? value.ToString();
            else
                text = Convert.ToString(value, CultureInfo.CurrentCulture);
            var handler = CustomDisplayText;
            if (handler == null) return text;
            var args = new CustomDisplayTextEventArgs(value, text);
            handler(this, args);
            return args.Handled ? args.DisplayText : text;
        }

        internal virtual void OnDisplayTextChanged()
        {
        }
    }

    /// <summary>A one- or many-line text editor with caret, selection, mask settings and a one-step undo: the text shows the edit value and typing into it sets the edit value.</summary>
    public class TextEdit : BaseEdit
    {
        static TextEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEdit), new FrameworkPropertyMetadata(typeof(TextEdit)));
        }

        public static readonly DependencyProperty AcceptsReturnProperty = Dp.Register<TextEdit, bool>("AcceptsReturn");
        public static readonly DependencyProperty AcceptsTabProperty = Dp.Register<TextEdit, bool>("AcceptsTab");
        public static readonly DependencyProperty TextWrappingProperty = Dp.Register<TextEdit, TextWrapping>("TextWrapping", TextWrapping.NoWrap);
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = Dp.Register<TextEdit, ScrollBarVisibility>("VerticalScrollBarVisibility", ScrollBarVisibility.Hidden);
        /// <summary>
        /// Mask does not restrict typing in this stub. Only a DateTime mask affects anything: typed
        /// text is parsed as a date, and the mask is used as a display format. The library limits
        /// input to the mask.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = Dp.Register<TextEdit, string>("Mask");
        public static readonly DependencyProperty MaskTypeProperty = Dp.Register<TextEdit, MaskType>("MaskType");
        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty = Dp.Register<TextEdit, bool>("MaskUseAsDisplayFormat");
        public static readonly DependencyProperty SelectAllOnMouseUpProperty = Dp.Register<TextEdit, bool>("SelectAllOnMouseUp");
        public static readonly DependencyProperty TextDecorationsProperty = Dp.Register<TextEdit, TextDecorationCollection>("TextDecorations");
        public static readonly DependencyProperty UndoRedoModeProperty = Dp.Register<TextEdit, UndoRedoMode>("UndoRedoMode");
        public static readonly DependencyProperty ValidationModeProperty = Dp.Register<TextEdit, ValidationMode>("ValidationMode");

        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public bool AcceptsTab { get { return (bool)GetValue(AcceptsTabProperty); } set { SetValue(AcceptsTabProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }
        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }
        public MaskType MaskType { get { return (MaskType)GetValue(MaskTypeProperty); } set { SetValue(MaskTypeProperty, value); } }
        public bool MaskUseAsDisplayFormat { get { return (bool)GetValue(MaskUseAsDisplayFormatProperty); } set { SetValue(MaskUseAsDisplayFormatProperty, value); } }
        public bool SelectAllOnMouseUp { get { return (bool)GetValue(SelectAllOnMouseUpProperty); } set { SetValue(SelectAllOnMouseUpProperty, value); } }
        public TextDecorationCollection TextDecorations { get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); } set { SetValue(TextDecorationsProperty, value); } }
        public UndoRedoMode UndoRedoMode { get { return (UndoRedoMode)GetValue(UndoRedoModeProperty); } set { SetValue(UndoRedoModeProperty, value); } }
        public ValidationMode ValidationMode { get { return (ValidationMode)GetValue(ValidationModeProperty); } set { SetValue(ValidationModeProperty, value); } }

        public static readonly DependencyProperty TextProperty = Dp.Register<TextEdit, string>("Text", string.Empty,
            (d, e) => ((TextEdit)d).OnTextChanged((string)e.OldValue, (string)e.NewValue), true);
        public static readonly DependencyProperty MaxLengthProperty = Dp.Register<TextEdit, int>("MaxLength");

        private bool showingDisplayText;
        private bool typing;

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }

        private int selectionStart;
        private int selectionLength;
        private string undoText;

        /// <summary>The text as being edited.</summary>
        public string EditText { get { return Text; } }

        public int CaretIndex
        {
            get { return Box != null ? Box.CaretIndex : Math.Min(selectionStart + selectionLength, TextLength); }
            set { Select(value, 0); }
        }

        public int SelectionStart
        {
            get { return Box != null ? Box.SelectionStart : Math.Min(selectionStart, TextLength); }
            set { Select(value, SelectionLength); }
        }

        public int SelectionLength
        {
            get { return Box != null ? Box.SelectionLength : Math.Max(0, Math.Min(selectionLength, TextLength - SelectionStart)); }
            set { Select(SelectionStart, value); }
        }

        public string SelectedText
        {
            get { return (Text ?? string.Empty).Substring(SelectionStart, SelectionLength); }
            set
            {
                string text = Text ?? string.Empty;
                int start = SelectionStart;
                string inserted = value ?? string.Empty;
                SetTextWithUndo(text.Substring(0, start) + inserted + text.Substring(start + SelectionLength));
                Select(start, inserted.Length);
            }
        }

        private int TextLength { get { return (Text ?? string.Empty).Length; } }

        /// <summary>The text box of the template, which holds the caret and selection while it is there.</summary>
        private TextBox Box { get { return EditCore as TextBox; } }

        /// <summary>The text box of the template shows and edits Text (bound here, so text the code writes into it directly reaches Text too).</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Box?.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        public void Select(int start, int length)
        {
            selectionStart = Math.Max(0, Math.Min(start, TextLength));
            selectionLength = Math.Max(0, Math.Min(length, TextLength - selectionStart));
            Box?.Select(selectionStart, selectionLength);
        }

        public override void SelectAll() { Select(0, TextLength); }

        public void Clear() { SetTextWithUndo(string.Empty); }

        public void Copy()
        {
            if (SelectionLength > 0) Clipboard.SetText(SelectedText);
        }

        public void Paste()
        {
            if (!IsReadOnly && Clipboard.ContainsText())
            {
                string pasted = Clipboard.GetText();
                SelectedText = pasted;
                Select(SelectionStart + pasted.Length, 0);
            }
        }

        public void Undo()
        {
            if (undoText == null) return;
            string text = undoText;
            undoText = Text;
            Text = text;
            Select(TextLength, 0);
        }

        private void SetTextWithUndo(string text)
        {
            undoText = Text;
            Text = text;
        }

        /// <summary>Puts the display text of the edit value into Text.</summary>
        internal void ShowDisplayText()
        {
            showingDisplayText = true;
            try { Text = GetDisplayText(EditValue); }
            finally { showingDisplayText = false; }
        }

        /// <summary>Shows the display text, except while the user types (the typed text stays until the editor loses focus).</summary>
        internal override void OnDisplayTextChanged()
        {
            if (!typing) ShowDisplayText();
        }

        /// <summary>Typed text becomes the edit value, in the editor's own way; a value refused or changed on its way in is shown at once.</summary>
        protected virtual void OnTextChanged(string oldText, string newText)
        {
            if (showingDisplayText) return;
            object value = ParseEditValue(newText);
            typing = true;
            try { EditValue = value; }
            finally { typing = false; }
            if (!Equals(EditValue, value)) ShowDisplayText();
            if (ValidateOnTextInput && CausesValidation) DoValidate();
        }

        /// <summary>The edit value for a typed text: the text itself for a plain text editor, a date under a DateTime mask.</summary>
        internal virtual object ParseEditValue(string text)
        {
            DateTime date;
            if (MaskType == MaskType.DateTime && DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return date;
            return text;
        }

        /// <summary>A date under a DateTime mask used as display format is shown in the mask's format.</summary>
        protected internal override string GetDisplayText(object value)
        {
            if (MaskType == MaskType.DateTime && MaskUseAsDisplayFormat && !string.IsNullOrEmpty(Mask)
                && string.IsNullOrEmpty(DisplayFormatString) && DisplayTextConverter == null && value is DateTime)
                return ((DateTime)value).ToString(Mask, CultureInfo.CurrentCulture);
            return base.GetDisplayText(value);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!IsKeyboardFocusWithin && !HasValidationError)
                EditStrategy?.DoRestoreDisplayText();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && ValidateOnEnterKeyPressed) DoValidate();
        }
    }

    /// <summary>A password editor; Password and Text are the same string, typed into the PasswordBox of its template.</summary>
    public class PasswordBoxEdit : TextEdit
    {
        public static readonly DependencyProperty PasswordProperty = Dp.Register<PasswordBoxEdit, string>("Password", string.Empty,
            (d, e) => ((PasswordBoxEdit)d).OnPasswordChanged((string)e.NewValue), true);

        static PasswordBoxEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordBoxEdit), new FrameworkPropertyMetadata(typeof(PasswordBoxEdit)));
        }

        public string Password { get { return (string)GetValue(PasswordProperty); } set { SetValue(PasswordProperty, value); } }

        private PasswordBox Box { get { return EditCore as PasswordBox; } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PasswordBox box = Box;
            if (box == null) return;
            box.Password = Password ?? string.Empty;
            box.PasswordChanged += (s, e) => Password = ((PasswordBox)s).Password;
        }

        public override void SelectAll()
        {
            Box?.SelectAll();
        }

        private void OnPasswordChanged(string password)
        {
            Text = password;
            PasswordBox box = Box;
            if (box != null && box.Password != (password ?? string.Empty)) box.Password = password ?? string.Empty;
        }

        protected override void OnTextChanged(string oldText, string newText)
        {
            base.OnTextChanged(oldText, newText);
            Password = newText;
        }
    }

    /// <summary>A button of a <see cref="ButtonEdit"/>, drawn beside its text (GlyphKind as its caption); pressing it runs Command and raises Click.</summary>
    public class ButtonInfo : FrameworkContentElement
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ButtonInfo));
        public static readonly DependencyProperty GlyphKindProperty = Dp.Register<ButtonInfo, GlyphKind>("GlyphKind");
        public static readonly DependencyProperty CommandProperty = Dp.Register<ButtonInfo, ICommand>("Command");

        public GlyphKind GlyphKind { get { return (GlyphKind)GetValue(GlyphKindProperty); } set { SetValue(GlyphKindProperty, value); } }
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

        public event RoutedEventHandler Click { add { AddHandler(ClickEvent, value); } remove { RemoveHandler(ClickEvent, value); } }
    }

    public class ButtonInfoCollection : ObservableCollection<ButtonInfo>
    {
    }

    /// <summary>A text editor with buttons; the default button raises DefaultButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        static ButtonEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonEdit), new FrameworkPropertyMetadata(typeof(ButtonEdit)));
        }

        public static readonly DependencyProperty AllowDefaultButtonProperty = Dp.Register<ButtonEdit, bool>("AllowDefaultButton", true);
        public static readonly DependencyProperty IsTextEditableProperty = Dp.Register<ButtonEdit, bool?>("IsTextEditable", true);
        public static readonly RoutedEvent DefaultButtonClickEvent = EventManager.RegisterRoutedEvent(
            "DefaultButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEdit));
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEdit));
        public static readonly RoutedEvent SourceUpdatingEvent = EventManager.RegisterRoutedEvent(
            "SourceUpdating", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ButtonEdit));

        public ButtonEdit()
        {
            Buttons = new ButtonInfoCollection();
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnTemplateButtonClick));
            AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) => RaiseEvent(new RoutedEventArgs(ClickEvent, this))), true);
        }

        public ButtonInfoCollection Buttons { get; }
        public bool AllowDefaultButton { get { return (bool)GetValue(AllowDefaultButtonProperty); } set { SetValue(AllowDefaultButtonProperty, value); } }
        public bool? IsTextEditable { get { return (bool?)GetValue(IsTextEditableProperty); } set { SetValue(IsTextEditableProperty, value); } }

        public event RoutedEventHandler DefaultButtonClick { add { AddHandler(DefaultButtonClickEvent, value); } remove { RemoveHandler(DefaultButtonClickEvent, value); } }

        /// <summary>Raised when the editor itself is clicked.</summary>
        public event RoutedEventHandler Click { add { AddHandler(ClickEvent, value); } remove { RemoveHandler(ClickEvent, value); } }

        /// <summary>Raised before the edit value is written back to its binding source.</summary>
        public event RoutedEventHandler SourceUpdating { add { AddHandler(SourceUpdatingEvent, value); } remove { RemoveHandler(SourceUpdatingEvent, value); } }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new ButtonEditStrategy(this);
        }

        /// <summary>Raises DefaultButtonClick (when the default button is allowed).</summary>
        protected virtual void OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (AllowDefaultButton) RaiseEvent(new RoutedEventArgs(DefaultButtonClickEvent, this));
        }

        /// <summary>A button of the template was pressed: one of Buttons raises its Click, the others are the template's parts.</summary>
        private void OnTemplateButtonClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as FrameworkElement;
            var info = button?.DataContext as ButtonInfo;
            if (info != null && Buttons.Contains(info))
                info.RaiseEvent(new RoutedEventArgs(ButtonInfo.ClickEvent, info));
            else if (button != null && button.TemplatedParent == this)
                OnPartClick(button.Name, e);
        }

        /// <summary>A named button of the template was pressed (PART_DefaultButton is the default button).</summary>
        internal virtual void OnPartClick(string partName, RoutedEventArgs e)
        {
            if (partName == "PART_DefaultButton") OnDefaultButtonClick(this, e);
        }
    }

    /// <summary>A button editor with a popup that opens and closes, raising the popup events.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        static PopupBaseEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupBaseEdit), new FrameworkPropertyMetadata(typeof(PopupBaseEdit)));
        }

        public static readonly DependencyProperty IsPopupOpenProperty = Dp.Register<PopupBaseEdit, bool>("IsPopupOpen", false,
            (d, e) => ((PopupBaseEdit)d).OnIsPopupOpenChanged((bool)e.NewValue), true, (d, v) => ((PopupBaseEdit)d).CoerceIsPopupOpen((bool)v));
        public static readonly DependencyProperty FocusPopupOnOpenProperty = Dp.Register<PopupBaseEdit, bool>("FocusPopupOnOpen");
        public static readonly RoutedEvent PopupOpeningEvent = EventManager.RegisterRoutedEvent(
            "PopupOpening", RoutingStrategy.Direct, typeof(OpenPopupEventHandler), typeof(PopupBaseEdit));
        public static readonly RoutedEvent PopupOpenedEvent = EventManager.RegisterRoutedEvent(
            "PopupOpened", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(PopupBaseEdit));
        public static readonly RoutedEvent PopupClosedEvent = EventManager.RegisterRoutedEvent(
            "PopupClosed", RoutingStrategy.Direct, typeof(ClosePopupEventHandler), typeof(PopupBaseEdit));

        private PopupCloseMode closeMode;
        private bool fillingPopupList;

        public bool IsPopupOpen { get { return (bool)GetValue(IsPopupOpenProperty); } set { SetValue(IsPopupOpenProperty, value); } }
        public bool FocusPopupOnOpen { get { return (bool)GetValue(FocusPopupOnOpenProperty); } set { SetValue(FocusPopupOnOpenProperty, value); } }

        public event OpenPopupEventHandler PopupOpening { add { AddHandler(PopupOpeningEvent, value); } remove { RemoveHandler(PopupOpeningEvent, value); } }
        public event RoutedEventHandler PopupOpened { add { AddHandler(PopupOpenedEvent, value); } remove { RemoveHandler(PopupOpenedEvent, value); } }
        public event ClosePopupEventHandler PopupClosed { add { AddHandler(PopupClosedEvent, value); } remove { RemoveHandler(PopupClosedEvent, value); } }

        public void ShowPopup() { IsPopupOpen = true; }

        public void ClosePopup() { ClosePopup(PopupCloseMode.Normal); }

        /// <summary>Closes the popup as cancelled (PopupClosed reports PopupCloseMode.Cancel).</summary>
        public void CancelPopup() { ClosePopup(PopupCloseMode.Cancel); }

        private void ClosePopup(PopupCloseMode mode)
        {
            closeMode = mode;
            IsPopupOpen = false;
        }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new PopupBaseEditStrategy(this);
        }

        protected override void OnDefaultButtonClick(object sender, RoutedEventArgs e)
        {
            base.OnDefaultButtonClick(sender, e);
            if (!IsReadOnly) IsPopupOpen = !IsPopupOpen;
        }

        private bool CoerceIsPopupOpen(bool value)
        {
            if (!value || IsPopupOpen) return value;
            var args = new OpenPopupEventArgs(PopupOpeningEvent);
            RaiseEvent(args);
            return !args.Cancel;
        }

        private void OnIsPopupOpenChanged(bool open)
        {
            if (open)
            {
                FillPopupList();
                OnPopupOpened();
                RaiseEvent(new RoutedEventArgs(PopupOpenedEvent, this));
            }
            else
            {
                if (closeMode == PopupCloseMode.Normal && PopupList != null) ApplyPopupListSelection(PopupList);
                RaiseEvent(new ClosePopupEventArgs(PopupClosedEvent, closeMode));
                closeMode = PopupCloseMode.Normal;
            }
        }

        /// <summary>The list in the popup of the template (PART_PopupList), if it has one.</summary>
        internal ListBox PopupList { get { return GetTemplateChild("PART_PopupList") as ListBox; } }

        /// <summary>A popup closed from outside (a click elsewhere) is cancelled; an item picked in its list closes it normally.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var popup = GetTemplateChild("PART_Popup") as Popup;
            if (popup != null) popup.Closed += (s, e) => { if (IsPopupOpen) CancelPopup(); };
            ListBox list = PopupList;
            if (list != null) list.SelectionChanged += (s, e) => { if (!fillingPopupList && IsPopupOpen && e.OriginalSource == s) ClosePopup(); };
        }

        /// <summary>Moves the selection of the popup list by <paramref name="step"/> items, past disabled and hidden ones, without closing the popup.</summary>
        internal void MovePopupListSelection(int step)
        {
            ListBox list = PopupList;
            if (list == null || list.Items.Count == 0) return;
            int index = list.SelectedIndex;
            do index += step;
            while (index >= 0 && index < list.Items.Count && !IsSelectable(list.Items[index]));
            if (index < 0 || index >= list.Items.Count) return;
            fillingPopupList = true;
            try
            {
                list.SelectedIndex = index;
                list.ScrollIntoView(list.SelectedItem);
            }
            finally { fillingPopupList = false; }
        }

        /// <summary>Whether <paramref name="item"/> can be picked: not a disabled or hidden element.</summary>
        internal static bool IsSelectable(object item)
        {
            var element = item as UIElement;
            return element == null || (element.IsEnabled && element.Visibility == Visibility.Visible);
        }

        private void FillPopupList()
        {
            ListBox list = PopupList;
            if (list == null) return;
            fillingPopupList = true;
            try
            {
                int selectedIndex;
                list.ItemsSource = CreatePopupListItems(out selectedIndex);
                list.SelectedIndex = selectedIndex;
                if (list.SelectedItem != null) list.ScrollIntoView(list.SelectedItem);
            }
            finally { fillingPopupList = false; }
        }

        /// <summary>The items the popup list shows (each ListBoxItem made anew) and the index of the current value's.</summary>
        internal virtual IList<ListBoxItem> CreatePopupListItems(out int selectedIndex)
        {
            selectedIndex = -1;
            return new List<ListBoxItem>();
        }

        /// <summary>Takes the item selected in the popup list as the editor's value (when the popup closes normally).</summary>
        internal virtual void ApplyPopupListSelection(ListBox list)
        {
        }

        protected virtual void OnPopupOpened()
        {
        }
    }

    /// <summary>A popup editor that picks a colour (a Color edit value) from a list of colours, or takes a typed colour name or #RRGGBB.</summary>
    public class PopupColorEdit : PopupBaseEdit
    {
        private static readonly string[] ColorNames =
        {
            "Black", "Gray", "Silver", "White", "Maroon", "Red", "Olive", "Yellow",
            "Green", "Lime", "Teal", "Aqua", "Navy", "Blue", "Purple", "Fuchsia",
        };

        static PopupColorEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupColorEdit), new FrameworkPropertyMetadata(typeof(PopupColorEdit)));
        }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new PopupColorEditStrategy(this);
        }

        internal override IList<ListBoxItem> CreatePopupListItems(out int selectedIndex)
        {
            var items = new List<ListBoxItem>();
            selectedIndex = -1;
            foreach (string name in ColorNames)
            {
                var color = (Color)ColorConverter.ConvertFromString(name);
                if (Equals(EditValue, color)) selectedIndex = items.Count;
                var swatch = new Border { Width = 16, Height = 12, Margin = new Thickness(0, 0, 4, 0), BorderThickness = new Thickness(1),
                    BorderBrush = SystemColors.ControlDarkBrush, Background = new SolidColorBrush(color) };
                var content = new StackPanel { Orientation = Orientation.Horizontal };
                content.Children.Add(swatch);
                content.Children.Add(new TextBlock { Text = name });
                items.Add(new ListBoxItem { Content = content, Tag = color, Focusable = false });
            }
            return items;
        }

        internal override void ApplyPopupListSelection(ListBox list)
        {
            var item = list.SelectedItem as ListBoxItem;
            if (item != null) EditValue = item.Tag;
        }

        /// <summary>A colour of the list is shown by its name, others as #AARRGGBB.</summary>
        protected internal override string GetDisplayText(object value)
        {
            if (DisplayTextConverter == null && value is Color)
            {
                string name = ColorNames.FirstOrDefault(n => Equals(ColorConverter.ConvertFromString(n), value));
                if (name != null) return name;
            }
            return base.GetDisplayText(value);
        }

        internal override object ParseEditValue(string text)
        {
            try { return ColorConverter.ConvertFromString(text); }
            catch (FormatException) { return text; }
        }
    }

    /// <summary>Items of a list editor, given inline; the list in use is ItemsSource when set, else these.</summary>
    public class ListItemCollection : ObservableCollection<object>
    {
        /// <summary>Adds the item and gives its index.</summary>
        public new int Add(object item)
        {
            base.Add(item);
            return Count - 1;
        }

        /// <summary>The item at <paramref name="index"/>, or null out of range.</summary>
        internal static object ItemAt(IList<object> items, int index)
        {
            return index >= 0 && index < items.Count ? items[index] : null;
        }

        /// <summary>The items in use: those of <paramref name="itemsSource"/> when set, else these.</summary>
        internal IList<object> InUse(IEnumerable itemsSource)
        {
            if (itemsSource == null) return this;
            var list = new List<object>();
            foreach (object item in itemsSource) list.Add(item);
            return list;
        }
    }

    /// <summary>A popup editor that picks one of a list of items.</summary>
    [ContentProperty("Items")]
    public class ComboBoxEdit : PopupBaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Register<ComboBoxEdit, object>("ItemsSource", null,
            (d, e) => ((ComboBoxEdit)d).OnItemsSourceChanged(e.OldValue, e.NewValue));
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Register<ComboBoxEdit, string>("DisplayMember", null, (d, e) => ((ComboBoxEdit)d).OnDisplayTextChanged());
        public static readonly DependencyProperty ValueMemberProperty = Dp.Register<ComboBoxEdit, string>("ValueMember");
        public static readonly DependencyProperty SelectedValuePathProperty = Dp.Register<ComboBoxEdit, string>("SelectedValuePath");
        public static readonly DependencyProperty SelectedValueProperty = Dp.Register<ComboBoxEdit, object>("SelectedValue", null,
            (d, e) => ((ComboBoxEdit)d).SelectedValueChanged(e.NewValue), true);
        public static readonly DependencyProperty SelectedItemProperty = Dp.Register<ComboBoxEdit, object>("SelectedItem", null,
            (d, e) => ((ComboBoxEdit)d).SelectedItemChanged(e.OldValue, e.NewValue), true);
        public static readonly DependencyProperty SelectedIndexProperty = Dp.Register<ComboBoxEdit, int>("SelectedIndex", -1,
            (d, e) => ((ComboBoxEdit)d).SelectedIndexPropertyChanged((int)e.NewValue), true);
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedIndexChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ComboBoxEdit));
        public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent(
            "Spin", RoutingStrategy.Direct, typeof(SpinEventHandler), typeof(ComboBoxEdit));

        private bool syncing;

        static ComboBoxEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBoxEdit), new FrameworkPropertyMetadata(typeof(ComboBoxEdit)));
        }

        public ComboBoxEdit()
        {
            Items = new ListItemCollection();
            Items.CollectionChanged += (s, e) => { if (ItemsSource == null) SyncFromEditValue(); };
        }

        public ListItemCollection Items { get; }
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public string ValueMember { get { return (string)GetValue(ValueMemberProperty); } set { SetValue(ValueMemberProperty, value); } }
        /// <summary>The member of the selected item that SelectedValue gives (ValueMember when not set).</summary>
        public string SelectedValuePath { get { return (string)GetValue(SelectedValuePathProperty); } set { SetValue(SelectedValuePathProperty, value); } }
        /// <summary>The value of the selected item (by SelectedValuePath); setting it selects the item with that value.</summary>
        public object SelectedValue { get { return GetValue(SelectedValueProperty); } set { SetValue(SelectedValueProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }

        public event RoutedEventHandler SelectedIndexChanged { add { AddHandler(SelectedIndexChangedEvent, value); } remove { RemoveHandler(SelectedIndexChangedEvent, value); } }
        public event SpinEventHandler Spin { add { AddHandler(SpinEvent, value); } remove { RemoveHandler(SpinEvent, value); } }

        private IList<object> ActualItems { get { return Items.InUse(ItemsSource as IEnumerable); } }

        /// <summary>The item whose value (ValueMember) equals <paramref name="keyValue"/>.</summary>
        public object GetItemByKeyValue(object keyValue)
        {
            foreach (object item in ActualItems)
                if (Equals(MemberValue(item, ValueMember), keyValue)) return item;
            return null;
        }

        public void UnselectAllItems() { SelectedItem = null; }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new ComboBoxEditStrategy(this);
        }

        protected virtual void OnItemsSourceChanged(object oldValue, object itemsSource)
        {
            var oldNotify = oldValue as INotifyCollectionChanged;
            if (oldNotify != null) oldNotify.CollectionChanged -= ItemsSourceCollectionChanged;
            var notify = itemsSource as INotifyCollectionChanged;
            if (notify != null) notify.CollectionChanged += ItemsSourceCollectionChanged;
            SyncFromEditValue();
        }

        private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { SyncFromEditValue(); }

        protected virtual void OnSelectedItemChanged(object oldValue, object newValue)
        {
        }

        private void SelectedItemChanged(object oldValue, object newValue)
        {
            if (!syncing)
            {
                syncing = true;
                try
                {
                    SelectedIndex = ActualItems.IndexOf(newValue);
                    EditValue = newValue == null ? null : MemberValue(newValue, ValueMember);
                    SelectedValue = newValue == null ? null : MemberValue(newValue, SelectedValuePath ?? ValueMember);
                }
                finally { syncing = false; }
            }
            OnSelectedItemChanged(oldValue, newValue);
        }

        private void SelectedIndexPropertyChanged(int index)
        {
            if (!syncing) SelectedItem = ListItemCollection.ItemAt(ActualItems, index);
            RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
        }

        private void SelectedValueChanged(object value)
        {
            if (syncing) return;
            string path = SelectedValuePath ?? ValueMember;
            SelectedItem = ActualItems.FirstOrDefault(item => Equals(MemberValue(item, path), value));
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            SyncFromEditValue();
            base.OnEditValueChanged(oldValue, newValue);
        }

        /// <summary>Selects the item whose value is the edit value.</summary>
        private void SyncFromEditValue()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                IList<object> items = ActualItems;
                object value = EditValue;
                int index = -1;
                for (int i = 0; i < items.Count; i++)
                {
                    if (Equals(MemberValue(items[i], ValueMember), value)) { index = i; break; }
                }
                SelectedItem = index >= 0 ? items[index] : null;
                SelectedIndex = index;
                SelectedValue = index >= 0 ? MemberValue(items[index], SelectedValuePath ?? ValueMember) : null;
            }
            finally { syncing = false; }
        }

        protected internal override string GetDisplayText(object value)
        {
            if (DisplayTextConverter == null)
            {
                object item = GetItemByKeyValue(value);
                if (item != null)
                    return Convert.ToString(MemberValue(item, DisplayMember), CultureInfo.CurrentCulture);
            }
            return base.GetDisplayText(value);
        }

        internal override object ParseEditValue(string text)
        {
            foreach (object item in ActualItems)
            {
                if (string.Equals(Convert.ToString(MemberValue(item, DisplayMember), CultureInfo.CurrentCulture), text, StringComparison.CurrentCulture))
                    return MemberValue(item, ValueMember);
            }
            return text;
        }

        /// <summary>The popup lists the items by their display text (DisplayMember), the selected one selected; an item element's IsEnabled and Visibility carry over.</summary>
        internal override IList<ListBoxItem> CreatePopupListItems(out int selectedIndex)
        {
            selectedIndex = SelectedIndex;
            return ActualItems.Select(item => new ListBoxItem
            {
                Content = Convert.ToString(MemberValue(item, DisplayMember), CultureInfo.CurrentCulture),
                Focusable = false,
                IsEnabled = (item as UIElement)?.IsEnabled ?? true,
                Visibility = (item as UIElement)?.Visibility ?? Visibility.Visible,
            }).ToList();
        }

        internal override void ApplyPopupListSelection(ListBox list)
        {
            if (list.SelectedIndex >= 0) SelectedIndex = list.SelectedIndex;
        }

        /// <summary>F4 or Alt+Down opens and closes the popup; Up and Down pick the item before or after, past disabled and hidden ones (raising Spin while the popup is closed); Enter and Escape close the popup.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || IsReadOnly) return;
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.F4 || (key == Key.Down && Keyboard.Modifiers == ModifierKeys.Alt)) IsPopupOpen = !IsPopupOpen;
            else if ((key == Key.Up || key == Key.Down) && IsPopupOpen) MovePopupListSelection(key == Key.Up ? -1 : 1);
            else if (key == Key.Up || key == Key.Down) Step(key == Key.Up);
            else if (key == Key.Escape && IsPopupOpen) CancelPopup();
            else if (key == Key.Enter && IsPopupOpen) { ClosePopup(); return; }
            else return;
            e.Handled = true;
        }

        private void Step(bool up)
        {
            IList<object> items = ActualItems;
            int index = SelectedIndex;
            do index += up ? -1 : 1;
            while (index >= 0 && index < items.Count && !IsSelectable(items[index]));
            if (index < 0 || index >= items.Count) return;
            RaiseEvent(new SpinEventArgs(SpinEvent, up));
            SelectedIndex = index;
        }

        /// <summary>A click on the text of an editor whose text is not editable opens the popup.</summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            FrameworkElement core = EditCore;
            var source = e.OriginalSource as DependencyObject;
            if (IsTextEditable == false && !IsReadOnly && !IsPopupOpen && core != null && (source == core || (source is Visual && core.IsAncestorOf(source))))
                ShowPopup();
        }

        /// <summary>The value of member <paramref name="path"/> of <paramref name="item"/> (the content of a ComboBoxEditItem, or the item itself without a path).</summary>
        internal static object MemberValue(object item, string path)
        {
            if (item == null) return null;
            if (string.IsNullOrEmpty(path))
            {
                var contentItem = item as ContentControl;
                return contentItem != null ? contentItem.Content : item;
            }
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[path];
            return property != null ? property.GetValue(item) : null;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new Automation.ComboBoxEditAutomationPeer(this);
        }
    }

    /// <summary>An item of a <see cref="ComboBoxEdit"/>.</summary>
    public class ComboBoxEditItem : ListBoxItem
    {
    }

    /// <summary>An editor of a number, stepped by Increment between MinValue and MaxValue.</summary>
    public class SpinEdit : ButtonEdit
    {
        public static readonly DependencyProperty ValueProperty = Dp.Register<SpinEdit, decimal>("Value", 0m,
            (d, e) => ((SpinEdit)d).OnValueChanged((decimal)e.NewValue), true);
        public static readonly DependencyProperty MinValueProperty = Dp.Register<SpinEdit, decimal?>("MinValue");
        public static readonly DependencyProperty MaxValueProperty = Dp.Register<SpinEdit, decimal?>("MaxValue", null,
            (d, e) => ((SpinEdit)d).OnMaxValueChanged((decimal?)e.NewValue));
        public static readonly DependencyProperty IncrementProperty = Dp.Register<SpinEdit, decimal>("Increment", 1m);
        public static readonly DependencyProperty IsFloatValueProperty = Dp.Register<SpinEdit, bool>("IsFloatValue", true);
        public static readonly DependencyProperty AllowRoundOutOfRangeValueProperty = Dp.Register<SpinEdit, bool>("AllowRoundOutOfRangeValue");
        public static readonly DependencyProperty SpinUpCommandProperty = Dp.Register<SpinEdit, ICommand>("SpinUpCommand");
        public static readonly DependencyProperty SpinDownCommandProperty = Dp.Register<SpinEdit, ICommand>("SpinDownCommand");
        public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent(
            "Spin", RoutingStrategy.Direct, typeof(SpinEventHandler), typeof(SpinEdit));

        public decimal Value { get { return (decimal)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public decimal? MaxValue { get { return (decimal?)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }
        public decimal Increment { get { return (decimal)GetValue(IncrementProperty); } set { SetValue(IncrementProperty, value); } }
        public bool IsFloatValue { get { return (bool)GetValue(IsFloatValueProperty); } set { SetValue(IsFloatValueProperty, value); } }
        public bool AllowRoundOutOfRangeValue { get { return (bool)GetValue(AllowRoundOutOfRangeValueProperty); } set { SetValue(AllowRoundOutOfRangeValueProperty, value); } }
        public ICommand SpinUpCommand { get { return (ICommand)GetValue(SpinUpCommandProperty); } set { SetValue(SpinUpCommandProperty, value); } }
        public ICommand SpinDownCommand { get { return (ICommand)GetValue(SpinDownCommandProperty); } set { SetValue(SpinDownCommandProperty, value); } }

        public event SpinEventHandler Spin { add { AddHandler(SpinEvent, value); } remove { RemoveHandler(SpinEvent, value); } }

        static SpinEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinEdit), new FrameworkPropertyMetadata(typeof(SpinEdit)));
        }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new SpinEditStrategy(this);
        }

        internal override void OnPartClick(string partName, RoutedEventArgs e)
        {
            if (partName == "PART_SpinUp" || partName == "PART_SpinDown") DoSpin(partName == "PART_SpinUp");
            else base.OnPartClick(partName, e);
        }

        /// <summary>Up and Down spin the value.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || (e.Key != Key.Up && e.Key != Key.Down)) return;
            DoSpin(e.Key == Key.Up);
            e.Handled = true;
        }

        /// <summary>Raises Spin, then runs SpinUpCommand/SpinDownCommand when set, else steps the value by Increment within MinValue and MaxValue.</summary>
        private void DoSpin(bool up)
        {
            if (IsReadOnly) return;
            var args = new SpinEventArgs(SpinEvent, up);
            RaiseEvent(args);
            if (args.Handled) return;
            ICommand command = up ? SpinUpCommand : SpinDownCommand;
            if (command != null)
            {
                if (command.CanExecute(null)) command.Execute(null);
                return;
            }
            decimal value = (ToDecimal(EditValue) ?? Value) + (up ? Increment : -Increment);
            if (MaxValue.HasValue) value = Math.Min(value, MaxValue.Value);
            if (MinValue.HasValue) value = Math.Max(value, MinValue.Value);
            EditValue = IsFloatValue ? value : decimal.Truncate(value);
        }

        protected virtual void OnMaxValueChanged(decimal? value)
        {
        }

        private void OnValueChanged(decimal value)
        {
            decimal? number = ToDecimal(EditValue);
            if (number != value) EditValue = value;
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            decimal? number = ToDecimal(newValue);
            if (number.HasValue && number.Value != Value) Value = number.Value;
            base.OnEditValueChanged(oldValue, newValue);
        }

        private static decimal? ToDecimal(object value)
        {
            decimal number;
            return value != null && decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out number)
                ? number : (decimal?)null;
        }

        internal override object ParseEditValue(string text)
        {
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
                return IsFloatValue ? number : decimal.Truncate(number);
            return text;
        }
    }

    /// <summary>An item of a <see cref="ListBoxEdit"/>.</summary>
    public class ListBoxEditItem : ListBoxItem
    {
    }

    /// <summary>A list of items, of which one (or, with SelectionMode, several) are selected; its template's ListBox shows them. The edit value is the selected item (an item element's Content).</summary>
    [ContentProperty("Items")]
    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Register<ListBoxEdit, IEnumerable>("ItemsSource", null,
            (d, e) => ((ListBoxEdit)d).ItemsSourceChanged(e.OldValue, e.NewValue));
        public static readonly DependencyProperty SelectedItemProperty = Dp.Register<ListBoxEdit, object>("SelectedItem", null,
            (d, e) => ((ListBoxEdit)d).SelectedItemChanged(e.OldValue, e.NewValue), true);
        public static readonly DependencyProperty SelectedIndexProperty = Dp.Register<ListBoxEdit, int>("SelectedIndex", -1,
            (d, e) => ((ListBoxEdit)d).SelectedIndexPropertyChanged((int)e.NewValue), true);
        public static readonly DependencyProperty SelectionModeProperty = Dp.Register<ListBoxEdit, SelectionMode>("SelectionMode");
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Register<ListBoxEdit, string>("DisplayMember");
        public static readonly DependencyProperty ItemTemplateProperty = Dp.Register<ListBoxEdit, DataTemplate>("ItemTemplate");
        public static readonly DependencyProperty AllowItemHighlightingProperty = Dp.Register<ListBoxEdit, bool>("AllowItemHighlighting", true);
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedIndexChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ListBoxEdit));

        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private bool syncing;
        private bool fromList;
        private ListBox list;

        static ListBoxEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBoxEdit), new FrameworkPropertyMetadata(typeof(ListBoxEdit)));
        }

        public ListBoxEdit()
        {
            Items = new ListItemCollection();
        }

        public ListItemCollection Items { get; }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public bool AllowItemHighlighting { get { return (bool)GetValue(AllowItemHighlightingProperty); } set { SetValue(AllowItemHighlightingProperty, value); } }

        /// <summary>The selected items (SelectedItem first).</summary>
        public IList SelectedItems { get { return selectedItems; } }

        public event RoutedEventHandler SelectedIndexChanged { add { AddHandler(SelectedIndexChangedEvent, value); } remove { RemoveHandler(SelectedIndexChangedEvent, value); } }

        private IList<object> ActualItems { get { return Items.InUse(ItemsSource); } }

        /// <summary>Brings <paramref name="item"/> into view.</summary>
        public void ScrollIntoView(object item)
        {
            list?.ScrollIntoView(item);
        }

        public void UnSelectAll()
        {
            SelectedItem = null;
            selectedItems.Clear();
            list?.UnselectAll();
        }

        /// <summary>The template's ListBox (PART_Editor) shows the items; what the user selects in it is the selection.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (list != null) list.SelectionChanged -= ListSelectionChanged;
            list = EditCore as ListBox;
            if (list == null) return;
            list.ItemsSource = ItemsSource ?? Items;
            ShowSelection();
            list.SelectionChanged += ListSelectionChanged;
        }

        private void ItemsSourceChanged(object oldValue, object itemsSource)
        {
            if (list != null) list.ItemsSource = ItemsSource ?? Items;
            OnItemsSourceChanged(oldValue, itemsSource);
        }

        private void ListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (syncing || e.OriginalSource != list) return;
            fromList = true;
            try
            {
                SelectedItem = list.SelectedItem;
                selectedItems.Clear();
                foreach (object item in list.SelectedItems) selectedItems.Add(item);
            }
            finally { fromList = false; }
        }

        /// <summary>Selects the selected item in the template's ListBox.</summary>
        private void ShowSelection()
        {
            if (list == null || fromList) return;
            bool wasSyncing = syncing;
            syncing = true;
            try
            {
                if (SelectionMode == SelectionMode.Single || SelectedItem == null) list.SelectedItem = SelectedItem;
                else if (!list.SelectedItems.Contains(SelectedItem)) list.SelectedItems.Add(SelectedItem);
            }
            finally { syncing = wasSyncing; }
        }

        protected virtual void OnItemsSourceChanged(object oldValue, object itemsSource)
        {
            selectedItems.Clear();
            SelectedItem = null;
        }

        protected virtual void OnSelectedItemChanged(object oldValue, object newValue)
        {
        }

        private void SelectedItemChanged(object oldValue, object newValue)
        {
            if (!syncing)
            {
                syncing = true;
                try
                {
                    SelectedIndex = ActualItems.IndexOf(newValue);
                    if (SelectionMode == SelectionMode.Single || newValue == null) selectedItems.Clear();
                    if (newValue != null && !selectedItems.Contains(newValue)) selectedItems.Insert(0, newValue);
                    EditValue = ComboBoxEdit.MemberValue(newValue, null);
                }
                finally { syncing = false; }
            }
            ShowSelection();
            OnSelectedItemChanged(oldValue, newValue);
        }

        private void SelectedIndexPropertyChanged(int index)
        {
            if (!syncing) SelectedItem = ListItemCollection.ItemAt(ActualItems, index);
            RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing && !(newValue is IList)) SelectedItem = ActualItems.FirstOrDefault(item => Equals(ComboBoxEdit.MemberValue(item, null), newValue));
            base.OnEditValueChanged(oldValue, newValue);
        }
    }

    /// <summary>A check box editor: IsChecked is the edit value (the CheckBox of its template toggles it); Checked and Unchecked are raised when it changes.</summary>
    public class CheckEdit : BaseEdit
    {
        static CheckEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckEdit), new FrameworkPropertyMetadata(typeof(CheckEdit)));
        }

        public static readonly DependencyProperty IsCheckedProperty = Dp.Register<CheckEdit, bool?>("IsChecked", false,
            (d, e) => ((CheckEdit)d).OnIsCheckedChanged((bool?)e.NewValue), true);
        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent(
            "Checked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckEdit));
        public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent(
            "Unchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckEdit));

        public static readonly DependencyProperty ContentProperty = Dp.Register<CheckEdit, object>("Content");

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        public event RoutedEventHandler Checked { add { AddHandler(CheckedEvent, value); } remove { RemoveHandler(CheckedEvent, value); } }
        public event RoutedEventHandler Unchecked { add { AddHandler(UncheckedEvent, value); } remove { RemoveHandler(UncheckedEvent, value); } }

        private void OnIsCheckedChanged(bool? value)
        {
            EditValue = value;
            // A null IsChecked raises neither event in this stub. The library's CheckEdit raises
            // its Indeterminate event for it.
            if (value == true) RaiseEvent(new RoutedEventArgs(CheckedEvent, this));
            else if (value == false) RaiseEvent(new RoutedEventArgs(UncheckedEvent, this));
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            IsChecked = newValue as bool?;
            base.OnEditValueChanged(oldValue, newValue);
        }
    }

    /// <summary>How a <see cref="ProgressBarEdit"/> shows progress.</summary>
    public class BaseEditStyleSettings : DependencyObject
    {
    }

    /// <summary>A progress bar that moves without a known end.</summary>
    public class ProgressBarMarqueeStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>A zoom-style track bar.</summary>
    public class TrackBarZoomStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>A range editor: a value between Minimum and Maximum (a track bar, drawn as a Slider on the edit value).</summary>
    public class RangeBaseEdit : BaseEdit
    {
        public static readonly DependencyProperty MinimumProperty = Dp.Register<RangeBaseEdit, double>("Minimum");
        public static readonly DependencyProperty MaximumProperty = Dp.Register<RangeBaseEdit, double>("Maximum", 100d);
        public static readonly DependencyProperty ValueProperty = Dp.Register<RangeBaseEdit, double>("Value", 0d, null, true);

        static RangeBaseEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeBaseEdit), new FrameworkPropertyMetadata(typeof(RangeBaseEdit)));
        }

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
    }

    /// <summary>A progress bar editor (a ProgressBar showing the edit value; marquee style settings make it indeterminate).</summary>
    public class ProgressBarEdit : RangeBaseEdit
    {
        public static readonly DependencyProperty StyleSettingsProperty = Dp.Register<ProgressBarEdit, BaseEditStyleSettings>("StyleSettings", null,
            (d, e) => { if (e.NewValue is ProgressBarMarqueeStyleSettings) ((ProgressBarEdit)d).IsIndeterminate = true; });
        public static readonly DependencyProperty IsIndeterminateProperty = Dp.Register<ProgressBarEdit, bool>("IsIndeterminate");

        static ProgressBarEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBarEdit), new FrameworkPropertyMetadata(typeof(ProgressBarEdit)));
        }

        public BaseEditStyleSettings StyleSettings { get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); } set { SetValue(StyleSettingsProperty, value); } }
        public bool IsIndeterminate { get { return (bool)GetValue(IsIndeterminateProperty); } set { SetValue(IsIndeterminateProperty, value); } }
    }
}

namespace DevExpress.Xpf.Editors.Automation
{
    /// <summary>The UI Automation peer of a <see cref="ComboBoxEdit"/>.</summary>
    public class ComboBoxEditAutomationPeer : FrameworkElementAutomationPeer
    {
        public ComboBoxEditAutomationPeer(ComboBoxEdit owner) : base(owner) { }

        protected override AutomationControlType GetAutomationControlTypeCore() { return AutomationControlType.ComboBox; }
    }
}

namespace DevExpress.Xpf.Editors.Popups
{
    /// <summary>The content of an editor's popup; Editor is the editor that owns it.</summary>
    public class PopupContentControl : ContentControl
    {
        public static readonly DependencyProperty EditorProperty = Dp.Register<PopupContentControl, PopupBaseEdit>("Editor");

        public PopupBaseEdit Editor { get { return (PopupBaseEdit)GetValue(EditorProperty); } set { SetValue(EditorProperty, value); } }
    }
}

namespace DevExpress.Xpf.Editors.DateNavigator.Controls
{
    public enum DateNavigatorCalendarView { Month }

    /// <summary>The data of a day cell of the month view.</summary>
    public class DateNavigatorCalendarMonthCellViewModel
    {
        public DateNavigatorCalendarMonthCellViewModel(DateTime dateTime) { DateTime = dateTime; }
        public DateTime DateTime { get; }
        /// <summary>Whether the day is the selected date (drawn highlighted).</summary>
        public bool IsSelected { get; internal set; }
    }

    /// <summary>A cell (day) button of a date navigator.</summary>
    public class DateNavigatorCellButton : Button
    {
    }
}

namespace DevExpress.Xpf.Editors.DateNavigator
{
    using DevExpress.Xpf.Editors.DateNavigator.Controls;

    /// <summary>A calendar: the focused date and the selected dates; SelectedDatesChanged is raised when they change.
    /// Its template shows the month of the focused date (PART_Days: the weekday names, then a DateNavigatorCellButton a day)
    /// with buttons to the month before and after; clicking a day focuses and selects it.</summary>
    public class DateNavigator : Control
    {
        public static readonly DependencyProperty FocusedDateProperty = Dp.Register<DateNavigator, DateTime>("FocusedDate", DateTime.Today,
            (d, e) => ((DateNavigator)d).OnFocusedDateChanged((DateTime)e.OldValue, (DateTime)e.NewValue), true);
        public static readonly DependencyProperty CalendarViewProperty = Dp.Register<DateNavigator, DateNavigatorCalendarView>("CalendarView");

        static DateNavigator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateNavigator), new FrameworkPropertyMetadata(typeof(DateNavigator)));
        }

        public DateNavigator()
        {
            var dates = new ObservableCollection<DateTime>();
            dates.CollectionChanged += (s, e) =>
            {
                ShowMonth();
                SelectedDatesChanged?.Invoke(this, EventArgs.Empty);
            };
            SelectedDates = dates;
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
        }

        public DateTime FocusedDate { get { return (DateTime)GetValue(FocusedDateProperty); } set { SetValue(FocusedDateProperty, value); } }
        public DateNavigatorCalendarView CalendarView { get { return (DateNavigatorCalendarView)GetValue(CalendarViewProperty); } set { SetValue(CalendarViewProperty, value); } }
        public IList<DateTime> SelectedDates { get; }

        public event EventHandler SelectedDatesChanged;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ShowMonth();
        }

        private void OnFocusedDateChanged(DateTime oldDate, DateTime newDate)
        {
            if (oldDate.Year != newDate.Year || oldDate.Month != newDate.Month) ShowMonth();
        }

        /// <summary>Fills PART_Days with the weekday names, blanks up to the first day, and a cell a day of the focused month.</summary>
        private void ShowMonth()
        {
            var days = GetTemplateChild("PART_Days") as ItemsControl;
            if (days == null) return;
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            var cells = new List<object>();
            for (int i = 0; i < 7; i++) cells.Add(format.ShortestDayNames[((int)format.FirstDayOfWeek + i) % 7]);
            var first = new DateTime(FocusedDate.Year, FocusedDate.Month, 1);
            for (int i = ((int)first.DayOfWeek - (int)format.FirstDayOfWeek + 7) % 7; i > 0; i--) cells.Add(string.Empty);
            for (DateTime day = first; day.Month == first.Month; day = day.AddDays(1))
                cells.Add(new DateNavigatorCalendarMonthCellViewModel(day) { IsSelected = SelectedDates.Contains(day) });
            days.ItemsSource = cells;
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as FrameworkElement;
            if (button == null) return;
            if (button.Name == "PART_PreviousMonth") FocusedDate = FocusedDate.AddMonths(-1);
            else if (button.Name == "PART_NextMonth") FocusedDate = FocusedDate.AddMonths(1);
            var cell = (button as DateNavigatorCellButton)?.Content as DateNavigatorCalendarMonthCellViewModel;
            if (cell == null) return;
            FocusedDate = cell.DateTime;
            if (SelectedDates.Count == 0) SelectedDates.Add(cell.DateTime);
            else if (SelectedDates[0] != cell.DateTime) SelectedDates[0] = cell.DateTime;
            while (SelectedDates.Count > 1) SelectedDates.RemoveAt(1);
        }
    }
}
