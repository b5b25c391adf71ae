/*
 * A DevExpress ButtonEdit that writes its edit value to the bound source explicitly. Enter, or
 * loss of focus, calls DoValidate and then UpdateSource. UpdateSource refreshes SourceValue from
 * the source through a second binding built from EditValue's binding. On a validation error it
 * stops, and can show a message or put back the source value. Otherwise it pushes EditValue to the
 * source between the Updating and Updated events. UpdateTarget takes the reverse path to restore
 * the source value. IME composition can pause validation on text input, and F4 or a click on
 * non-editable text runs the default button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.App;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Controls
{
	public class ButtonEditBase : ButtonEdit, IExplicitBindingUpdate<object>, IValidationMessage
	{
		/// <summary>
		/// SourceValue receives the bound source's current value through its own binding, so the
		/// source can be read and compared without disturbing EditValue.
		/// </summary>
		public static readonly DependencyProperty SourceValueProperty = DependencyProperty.Register("SourceValue", typeof(object), typeof(ButtonEditBase), new PropertyMetadata(null));

		public object SourceValue
		{
			get { return GetValue(SourceValueProperty); }
			private set { SetValue(SourceValueProperty, value); }
		}

		bool m_bIMEFlag;
		/// <summary>
		/// ValidateOnTextInput is off while an IME composition is in progress and back on when it
		/// ends; the early return skips the work when the state is unchanged.
		/// </summary>
		private bool IMEFlag
		{
			get { return m_bIMEFlag; }
			set
			{
				if(m_bIMEFlag == value) return;

				if(value)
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
		public event EventHandler Updating;
		public event EventHandler Updated;

		public ButtonEditBase()
			: base()
		{
			// AllowLeaveEditor lets focus leave with an invalid value; the Enter handlers use this
			// behavior to choose whether to show errors and restore.
			this.InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
			this.LostFocus += new RoutedEventHandler(this.ButtonEditBase_LostFocus);
			this.PreviewKeyDown += new KeyEventHandler(ButtonEditBase_PreviewKeyDown);
			this.EditValueChanged += new EditValueChangedEventHandler(this.ButtonEditBase_EditValueChanged);
		}

		bool m_bIgnoreIMEValidateInput;
		/// <summary>
		/// True attaches the three composition handlers that drive IMEFlag, and false detaches
		/// them. The equality check stops the handlers being attached twice.
		/// </summary>
		public bool IgnoreIMEValidate
		{
			get { return m_bIgnoreIMEValidateInput; }
			set
			{
				if(m_bIgnoreIMEValidateInput == value) return;

				if(value)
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

		private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			IMEFlag = false;
		}

		private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
		{
			IMEFlag = true;
		}

		private void OnPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
		{
			// An update with empty composition text means the composition was cleared, so
			// validation on input resumes.
			if(e.TextComposition.CompositionText.Length == 0)
				IMEFlag = false;
		}
		/// <summary>
		/// Returns true with the error content's text when HasValidationError is set; otherwise
		/// sError stays empty.
		/// </summary>
		public bool GetError(out string sError)
		{
			sError = String.Empty;
			if(this.HasValidationError)
			{
				sError = this.ValidationError.ErrorContent.ToString();
				return true;
			}
			return false;
		}

		public bool ShowMessageBox()
		{
			string sErrorMsg;
			if(GetError(out sErrorMsg))
			{
				MessageBoxBase.ShowWarnningLevelMessage(sErrorMsg, MessageBoxButton.OK, null, "#AppName#");
				// Focus is put back on the editor unless the behavior is WaitForValidValue.
				if(this.InvalidValueBehavior != InvalidValueBehavior.WaitForValidValue)
				{
					this.Focus();
				}

				return true;
			}
			return false;
		}

		#region Events
		/// <summary>
		/// Runs only when AcceptsReturn is set: Ctrl+Enter inserts a line break, and a plain Enter
		/// commits. Both cases are handled here so the key goes no further.
		/// </summary>
		private void ButtonEditBase_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// [CTRL] + [ENTER] の押下で改行を挿入する
			if(e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && this.AcceptsReturn)
			{
				LibString.AddTextNewLine(this);
				e.Handled = true;
				return;
			}
			else if(e.Key == Key.Return && this.AcceptsReturn)
			{
				this.DoValidate();
				// Both flags are true only under WaitForValidValue. With that behavior an invalid
				// entry shows the message and restores the source value; with the constructor's
				// AllowLeaveEditor neither happens and the invalid text stays.
				this.UpdateSource(this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue, this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue);
				e.Handled = true;
				return;
			}
			else
			{
				return;
			}

		}

		private void ButtonEditBase_LostFocus(object sender, RoutedEventArgs e)
		{
			// The commit is skipped while this control itself still holds keyboard focus; a real
			// focus loss commits with no message and no restore.
			if(this.IsKeyboardFocused) return;
			this.DoValidate();
			this.UpdateSource(false, false);
		}

		private void ButtonEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch(e.Key)
			{
				// Same commit rule as the preview handler; base.OnKeyDown still runs after each
				// case.
				case Key.Enter:
					this.DoValidate();
					this.UpdateSource(this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue, this.InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue);
					e.Handled = true;
					break;
				case Key.F4:
					this.OnDefaultButtonClick(this, e);
					e.Handled = true;
					break;
			}

			base.OnKeyDown(e);
		}
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// IsTextEditable is nullable, so only an explicit false makes a click act as the
			// default button.
			if(this.IsTextEditable != null && this.IsTextEditable == false)
			{
				if(this.TemplatedParent is CellEditor)
				{
					// Inside a grid CellEditor the button action is queued at Background priority,
					// so it runs after the current input processing instead of during it.
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
					{
						this.OnDefaultButtonClick(this, e);
					}));
				}
				else
				{
					this.OnDefaultButtonClick(this, e);
				}
			}

			base.OnMouseLeftButtonDown(e);
		}
		#endregion
		#region Methods
		protected override EditStrategyBase CreateEditStrategy()
		{
			return new CustomButtonEditStrategy(this);
		}

		protected void NotifyUpdating()
		{
			if(Updating != null)
				Updating(this, new EventArgs());
		}

		protected void NotifyUpdated()
		{
			if(Updated != null)
				Updated(this, new EventArgs());
		}

		private Binding m_SourceValueBinding;
		/// <summary>
		/// The binding is created once, from the first EditValue binding passed in, and cached;
		/// later calls ignore the argument and return the existing expression.
		/// </summary>
		protected BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
		{
			if(m_SourceValueBinding == null)
			{
				m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
				this.SetBinding(SourceValueProperty, m_SourceValueBinding);
			}

			return this.GetBindingExpression(SourceValueProperty);
		}

		protected void UpdateTarget(BindingExpression TargetValueBinding)
		{
			TargetValueBinding.UpdateTarget();

			// After EditValue is refreshed, the inner text element is set directly from Text so
			// the display matches the restored value.
			if(this.EditCore is TextBox)
			{
				(this.EditCore as TextBox).Text = this.Text;
			}
			else if(this.EditCore is TextBlock)
			{
				(this.EditCore as TextBlock).Text = this.Text;
			}
		}

		/// <summary>
		/// 基本的に、編集値を確定して、ストアを更新します。
		/// </summary>
		public virtual void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
		{
			// Without a binding on EditValue there is nothing to commit, so the method returns
			// quietly.
			BindingExpression TargetValueBinding = GetTargetValueBinding();
			if(TargetValueBinding == null)
				return;

			BindingExpression SourceValueBinding = GetSourceValueBinding(TargetValueBinding);
			if(SourceValueBinding == null)
				return;

			// ソースの更新は、一度ターゲットへコピーすることで行う。
			// コピー時に、コピー対象側のValidationが走り、Errorがあった場合には、エラーが挙げられる。
			SourceValueBinding.UpdateTarget();

			// Validationエラー時の処理
			if(this.HasValidationError == true)
			{
				if(IsShownValidationError == true)
				{
					// エラーメッセージの表示
					this.ShowMessageBox();
				}

				if(IsRestoreOnValidationError == true)
				{
					// 元の値に戻す
					UpdateTarget(TargetValueBinding);
				}

				return;
			}
			else
			{
				// CanUpdate compares EditValue with the freshly read SourceValue; when it returns
				// false nothing is pushed and neither event is raised.
				if(ExplicitBindingUpdate.CanUpdate<object>(this.EditValue, this.SourceValue) == false)
					return;

				NotifyUpdating();
				TargetValueBinding.UpdateSource();
				NotifyUpdated();
			}
		}

		/// <summary>
		/// バインディング元の値を、編集コントロールへコピーします。
		/// 編集値を元に戻すときに使用します。
		/// </summary>
		public virtual void UpdateTarget()
		{
			// SourceValue is refreshed first, creating its binding if needed, and then the source
			// is pulled into EditValue and the inner text.
			BindingExpression TargetValueBinding = GetTargetValueBinding();
			if(TargetValueBinding == null)
				return;

			BindingExpression SourceValueBinding = GetSourceValueBinding(TargetValueBinding);
			if(SourceValueBinding == null)
				return;

			SourceValueBinding.UpdateTarget();
			UpdateTarget(TargetValueBinding);
		}
		#endregion
		#region Fields
		private BindingExpression GetTargetValueBinding()
		{
			return this.GetBindingExpression(EditValueProperty);
		}

		/// <summary>
		/// Replaces the cached source-value binding, so later UpdateSource and UpdateTarget calls
		/// use it instead of one built by CreateSourceValueBinding.
		/// </summary>
		public void SetSorceValueBinding(Binding oNewBinding)
		{
			m_SourceValueBinding = oNewBinding;
			this.SetBinding(SourceValueProperty, m_SourceValueBinding);
		}
		#endregion
	}
}
