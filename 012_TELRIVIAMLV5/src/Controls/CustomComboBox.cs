/*
 * Extends the DevExpress combo box so that its EditValue binding is written to the source only at
 * chosen moments: focus leaving the whole control, pressing Enter, a normal popup close, or a spin
 * that leaves an item selected. Each of these runs DoValidate and then UpdateSource. UpdateSource
 * refreshes a shadow SourceValue binding from the same source and stops on validation errors.
 * Otherwise it raises Updating, writes EditValue to the source, and raises Updated. When
 * IgnoreIMEValidate is on, validation on text input is paused during IME composition. On its first
 * load the control can widen MinWidth to fit its widest item.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Editors.Popups;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors.Internal;
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Editors.Settings;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomComboBox : ComboBoxEdit, IExplicitBindingUpdate<object>, IValidationMessage
    {
        #region Fields

        //コンバートパターン1を使用したバインディングが１回では自動的に解除されない
        //不具合回避のためのフィールド追加
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(Object), typeof(CustomComboBox),
            new PropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// Created lazily from the EditValue binding on first use, or replaced through
        /// SetSorceValueBinding. It is reused for every later update.
        /// </summary>
        protected Binding m_SourceValueBinding = null;

        // 日本語入力対応用コード
        private bool m_bIMEFlag = false;
        /// <summary>
        /// Attaches or detaches the three text-composition handlers. The early return on an
        /// unchanged value keeps the handlers from being added twice.
        /// </summary>
        public bool IgnoreIMEValidate
        {
            get { return m_bIgnoreIMEValidateInput; }
            set
            {
                if (m_bIgnoreIMEValidateInput == value)
                {
                    return;
                }

                if (value)
                {
                    TextCompositionManager.AddPreviewTextInputHandler(this, OnPreviewTextInput);
                    TextCompositionManager.AddPreviewTextInputStartHandler(this, OnPreviewTextInputStart);
                    TextCompositionManager.AddPreviewTextInputUpdateHandler(this, OnPreviewTextInputUpdate);
                }
                else
                {
                    TextCompositionManager.RemovePreviewTextInputHandler(this, OnPreviewTextInput);
                    TextCompositionManager.RemovePreviewTextInputStartHandler(this, OnPreviewTextInputStart);
                    TextCompositionManager.RemovePreviewTextInputUpdateHandler(this, OnPreviewTextInputUpdate);
                }

                m_bIgnoreIMEValidateInput = value;
            }
        }

        /// <summary>
        /// True while an IME composition is open. During that time validation on text input is
        /// turned off, so a half-composed string is not validated.
        /// </summary>
        private bool IMEFlag
        {
            get { return m_bIMEFlag; }
            set
            {
                if (m_bIMEFlag == value)
                {
                    return;
                }

                if (value)
                {
                    ValidateOnTextInput = false;
                }
                else
                {
                    ValidateOnTextInput = true;
                }

                m_bIMEFlag = value;
            }
        }

        private bool m_bIgnoreIMEValidateInput = false;

        /// <summary>
        /// When true, the first Loaded pass raises MinWidth to fit the widest item plus 20.
        /// </summary>
        private bool m_bAutoMinWidth = true;
        public bool AutoMinWidth
        {
            get { return m_bAutoMinWidth; }
            set { m_bAutoMinWidth = value; }
        }

        #endregion


        #region Property

        /// <summary>
        /// Nullable wrapper over IsTextEditable. The constructor sets it to false, so the box
        /// starts as select-only.
        /// </summary>
        public bool? TextEditable
        {
            get { return this.IsTextEditable; }
            set { this.IsTextEditable = value; }
        }

        public Object SourceValue
        {
            get { return base.GetValue(SourceValueProperty); }
            protected set { base.SetValue(SourceValueProperty, value); }
        }

        #endregion


        #region Constructor & Destructor

        public CustomComboBox()
        {
            // Lets focus leave even when the value is invalid. As a result the Enter key handler
            // passes false for showing and restoring on error unless this is changed to
            // WaitForValidValue.
            this.InvalidValueBehavior = DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.AllowLeaveFocus;
            this.IsTextEditable = false;

            // These handlers are the commit points. Each one calls DoValidate before UpdateSource
            // so that HasValidationError is current when UpdateSource checks it.
            this.LostFocus += new RoutedEventHandler(this.CustomComboBox_LostFocus);
            this.KeyDown += new KeyEventHandler(this.CustomComboBox_KeyDown);
            this.Spin += new SpinEventHandler(this.CustomComboBox_Spin);
            this.EditValueChanged += new EditValueChangedEventHandler(this.CustomComboBox_EditValueChanged);
            this.PopupClosed += new ClosePopupEventHandler(this.CustomComboBox_PopupClosed);

            // Keyboard focus moves into the popup when it opens.
            this.FocusPopupOnOpen = true;
        }

        #endregion


        #region Events

        /// <summary>
        /// Raised only when a value is actually written to the source: Updating before the write
        /// and Updated after it. Neither is raised on a validation error.
        /// </summary>
        public event EventHandler Updating;
        public event EventHandler Updated;

        #endregion


        #region MethodH

        /// <summary>
        /// Reports the current validation error text through sError and returns true when one
        /// exists. Otherwise sError is empty and the result is false.
        /// </summary>
        public bool GetError(out string sError)
        {
            sError = string.Empty;
            if (this.HasValidationError)
            {
                sError = this.ValidationError.ErrorContent.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a warning box with the validation error. Focus is moved back to this control only
        /// when the behavior is not WaitForValidValue.
        /// </summary>
        public bool ShowMessageBox()
        {
            string sError = null;
            if (this.GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                if (this.InvalidValueBehavior != DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.WaitForValidValue)
                {
                    this.Focus();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both binding lookups return early when the EditValue binding is missing, so an unbound
        /// control does nothing.
        /// </summary>
        public virtual void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            BindingExpression oTargetBinding = this.GetTargetValueBinding();
            if (oTargetBinding == null)
            {
                return;
            }
            // The first call creates the shadow binding from the EditValue binding.
            BindingExpression oSourceBinding = this.GetSourceValueBinding(oTargetBinding);
            if (oSourceBinding == null)
            {
                return;
            }
            // Pulls the current source value into SourceValue, so the comparison below uses fresh
            // data rather than a value cached from earlier.
            oSourceBinding.UpdateTarget();

            // On an error nothing is written to the source. The first flag shows the warning, and
            // the second reloads EditValue from the source, discarding the invalid input.
            if (this.HasValidationError)
            {
                if (IsShownValidationError)
                {
                    this.ShowMessageBox();
                }
                if (IsRestoreOnValidationError)
                {
                    this.UpdateTarget(oTargetBinding);
                }
                return;
            }

            if (!ExplicitBindingUpdate.CanUpdate(this.EditValue, this.SourceValue))
            {	// 値が変更されていない場合は更新しない
                return;
            }

            // Notifies listeners before the write, then pushes EditValue through its binding, then
            // notifies them again.
            this.NotifyUpdating();
            oTargetBinding.UpdateSource();

            this.NotifyUpdated();
        }

        /// <summary>
        /// Discards pending edits by refreshing SourceValue and then reloading EditValue and the
        /// shown text from the source.
        /// </summary>
        public virtual void UpdateTarget()
        {
            BindingExpression oTargetBinding = this.GetTargetValueBinding();
            if (oTargetBinding == null)
            {
                return;
            }
            BindingExpression oSourceBinding = this.GetSourceValueBinding(oTargetBinding);
            if (oSourceBinding == null)
            {
                return;
            }
            oSourceBinding.UpdateTarget();
            this.UpdateTarget(oTargetBinding);
        }

        /// <summary>
        /// Replaces the shadow binding, so later updates compare against this binding's value
        /// instead of one built from EditValue.
        /// </summary>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_SourceValueBinding = oNewBinding;
            this.SetBinding(SourceValueProperty, m_SourceValueBinding);
        }

        #endregion


        #region PrivateMethod

        protected void NotifyUpdating()
        {
            if (this.Updating != null)
            {
                this.Updating(this, new EventArgs());
            }
        }
        protected void NotifyUpdated()
        {
            if (this.Updated != null)
            {
                this.Updated(this, new EventArgs());
            }
        }

        protected override DevExpress.Xpf.Editors.EditStrategyBase CreateEditStrategy()
        {
            return new CustomComboBoxEditStrategy(this);
        }

        #endregion


        #region PrivateMethod(UpdateSource)

        private BindingExpression GetTargetValueBinding()
        {
            // Returns null when EditValue has no binding, and callers return early in that case.
            return this.GetBindingExpression(ComboBoxEdit.EditValueProperty);
        }
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // The shadow binding is built once and bound to SourceValue. After that only the
            // expression is fetched.
            if (m_SourceValueBinding == null)
            {
                m_SourceValueBinding =
                    ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }
            return this.GetBindingExpression(SourceValueProperty);
        }
        /// <summary>
        /// Reloads EditValue from the source and copies the control's Text into the inner TextBox
        /// or TextBlock so the shown text matches.
        /// </summary>
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            TargetValueBinding.UpdateTarget();
            if (this.EditCore is TextBox)
            {
                (this.EditCore as TextBox).Text = this.Text;
            }
            else if (this.EditCore is TextBlock)
            {
                (this.EditCore as TextBlock).Text = this.Text;
            }
        }

        #endregion


        #region PrivateMethod(GetMenu)

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // OnApplyTemplate can run more than once and adds a Loaded handler each time. The
            // m_bIsLoaded guard makes only the first run do any work.
            this.Loaded += new RoutedEventHandler(Base_Loaded);
        }

        #endregion


        #region PrivateMethod(Event)

        private void CustomComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus is a routed event that also arrives from inner parts of the control, so
            // the commit runs only when keyboard focus has left the whole control.
            if (!this.IsKeyboardFocusWithin)
            {
                this.DoValidate();
                this.UpdateSource();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Only Enter and Tab get special handling. Every other key goes straight to the base.
            if ((e.Key != Key.Return) && (e.Key != Key.Tab))
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            // Records whether this key press actually closed an open popup.
            bool bIsClosePopup = false;
            if (this.IsPopupOpen)
            {
                this.ClosePopup();
                if (!this.IsPopupOpen)
                {
                    bIsClosePopup = true;
                }
            }

            // Ctrl+Enter inserts a new line only when Ctrl is the sole modifier, the key did not
            // just close the popup, and AcceptsReturn is set. Ctrl+Shift+Enter, or a Ctrl+Enter
            // that closes the popup, goes to the base handler instead.
            if ((e.Key == Key.Return)
                && (Keyboard.Modifiers == ModifierKeys.Control) 
                && (!bIsClosePopup) 
                && (this.AcceptsReturn))
            {
                LibString.AddTextNewLine(this);
                e.Handled = true;
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        private void CustomComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // On Enter, the error box and the restore of the source value both happen only under
            // WaitForValidValue. Under the constructor's AllowLeaveFocus, neither happens.
            if (e.Key == Key.Return)
            {
                this.DoValidate();
                this.UpdateSource(this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue
                                , this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue
                                );
            }
        }

        /// <summary>
        /// Set by a spin and consumed by the next EditValueChanged that has a selection, so only
        /// spin-driven changes commit at once. Typed changes wait for Enter or loss of focus.
        /// </summary>
        private bool m_bIsSpined = false;
        private void CustomComboBox_Spin(object sender, SpinEventArgs e)
        {
            this.m_bIsSpined = true;
        }
        private void CustomComboBox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // With no selected item the flag stays set, so the next value change that does select
            // an item commits.
            if (this.SelectedIndex < 0)
            {
                return;
            }
            if (!this.m_bIsSpined)
            {
                return;
            }
            this.m_bIsSpined = false;
            this.DoValidate();
            this.UpdateSource();
        }

        private void CustomComboBox_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // Only a normal close commits the selection. Closing the popup in any other mode
            // leaves the source unchanged.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                this.DoValidate();
                this.UpdateSource();
            }
        }

        private bool m_bIsLoaded = false;
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs its measuring only once per control instance, even if Loaded fires several
            // times.
            if (m_bIsLoaded)
            {
                return;
            }

            //目分量から最小幅を求める
            if (m_bAutoMinWidth)
            {
                // Each item is cast to ComboBoxEditItem, so any other item type in Items throws
                // InvalidCastException.
                double dWidth = 0;
                foreach (ComboBoxEditItem oItem in this.Items)
                {
                    // Measures a new item holding the same content with unlimited space, which
                    // gives the content's natural width.
                    ComboBoxEditItem oItem2 = new ComboBoxEditItem();
                    oItem2.Content = oItem.Content;
                    oItem2.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (oItem2.DesiredSize.Width > dWidth)
                    {
                        dWidth = oItem2.DesiredSize.Width;
                    }
                }
                // Adds 20 to the widest item and never lowers MinWidth. For example, a widest item
                // of 80 with MinWidth 60 gives 100.
                this.MinWidth = Math.Max(this.MinWidth, dWidth + 20);//余分


                // Repeats the measurement over Items when there are any. Otherwise it measures the
                // ItemsSource, but only when that source is a List of ComboBoxEditItem.
                if (this.Items.Count > 0)
                {
                    dWidth = 0;
                    foreach (ComboBoxEditItem oItem in this.Items)
                    {
                        ComboBoxEditItem oItem2 = new ComboBoxEditItem();
                        oItem2.Content = oItem.Content;
                        oItem2.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        if (oItem2.DesiredSize.Width > dWidth)
                        {
                            dWidth = oItem2.DesiredSize.Width;
                        }
                    }
                    this.MinWidth = Math.Max(this.MinWidth, dWidth + 20);//余分
                }
                else if (this.ItemsSource is List<ComboBoxEditItem>)
                {
                    dWidth = 0;
                    foreach (ComboBoxEditItem oItem in this.ItemsSource as IEnumerable)
                    {
                        ComboBoxEditItem oItem2 = new ComboBoxEditItem();
                        oItem2.Content = oItem.Content;
                        oItem2.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        if (oItem2.DesiredSize.Width > dWidth)
                        {
                            dWidth = oItem2.DesiredSize.Width;
                        }
                    }
                    this.MinWidth = Math.Max(this.MinWidth, dWidth + 20);//余分
                }
            }

            // Set even when AutoMinWidth is false, so turning that option on later has no effect
            // on this instance.
            m_bIsLoaded = true;
        }

        // 日本語入力対応用コード
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Final text arrived, so composition has ended and validation on text input is turned
            // back on.
            IMEFlag = false;
        }

        private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            // Composition started, so validation on text input is paused.
            IMEFlag = true;
        }

        private void OnPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            // An update with empty composition text means the composition was emptied or
            // cancelled, so validation on text input is turned back on.
            if (e.TextComposition.CompositionText.Length == 0)
            {
                IMEFlag = false;
            }
        }

        #endregion
    }
}
