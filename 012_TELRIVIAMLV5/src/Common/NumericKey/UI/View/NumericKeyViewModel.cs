/*
 * View model for the numeric key pad: it owns one routed KeyInputCommand, binds it in the
 * constructor, and routes each executed key to one of two input handlers. Digit parameters go to
 * InputKeyNumber as an int, and the four function keys go to InputKeyAction as their name; any
 * other parameter throws. The handlers are set through the two-argument constructor or through the
 * properties, and each must be set before a key of its kind is executed.
 */
namespace TELRIVIA.MLV5.Common.NumericKey.UI.View
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Controls;

    
    /// <summary>
    /// 숫자 키터치스크린 뷰 모델
    /// </summary>
    public class NumericKeyViewModel
        : NumericKeyWindowViewModelBase
    {
        #region Properties

        /// <summary>
        /// The key buttons execute this routed command with their CommandParameter as the key; each
        /// instance creates its own command in the constructor.
        /// </summary>
        public static readonly DependencyProperty KeyInputCommandProperty
            = DependencyProperty.Register("KeyInputCommand", typeof(RoutedCommand), typeof(NumericKeyViewModel));

        public RoutedCommand KeyInputCommand
        {
            get { return this.GetValue(KeyInputCommandProperty) as RoutedCommand; }
            set { this.SetValue(KeyInputCommandProperty, value); }
        }

        public static readonly DependencyProperty IsEnabledProperty
            = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(NumericKeyViewModel));

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Receives the parsed digit keys; it is null unless given through the constructor or the
        /// property.
        /// </summary>
        private INumericKeyInputAction<int> _inputKeyNumber;
        public INumericKeyInputAction<int> InputKeyNumber
        {
            get { return _inputKeyNumber; }
            set { _inputKeyNumber = value; }
        }

        private INumericKeyInputAction<string> _inputKeyAction;
        public INumericKeyInputAction<string> InputKeyAction
        {
            get { return _inputKeyAction; }
            set { _inputKeyAction = value; }
        }

        /// <summary>
        /// Defaults to Calculator; this class only stores the pattern and the action value below
        /// and does not act on them.
        /// </summary>
        private EnumNumericKeyPattern _numericKeyPattern = EnumNumericKeyPattern.Calculator;
        /// <summary>
        /// 숫자키 종류 패턴
        /// </summary>
        public EnumNumericKeyPattern NumericKeyPattern
        {
            get { return this._numericKeyPattern; }
            set { this._numericKeyPattern = value; }
        }

        private EnumNumericKeyAction _numericKeyAction;
        /// <summary>
        /// 숫자키 Action 패턴
        /// </summary>
        public EnumNumericKeyAction NumericKeyActionPattern
        {
            get { return this._numericKeyAction; }
            set { this._numericKeyAction = value; }
        }

        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public NumericKeyViewModel()
        {
            this.KeyInputCommand = new RoutedCommand();
            // The binding goes into the base's m_oCommandBindings, so executions of
            // KeyInputCommand reach KeyInputCommandExecuted.
            this.m_oCommandBindings.Add(new CommandBinding(this.KeyInputCommand,
                this.KeyInputCommandExecuted, this.KeyInputCommandCanExecute));
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the command and its binding exist
        /// before the handlers are stored.
        /// </summary>
        public NumericKeyViewModel(INumericKeyInputAction<int> inputKeyNumber, INumericKeyInputAction<string> inputKeyAction)
            : this()
        {
            this._inputKeyNumber = inputKeyNumber;
            this._inputKeyAction = inputKeyAction;
        }

        private void KeyInputCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable; whether the key is valid is checked only on execution.
            e.CanExecute = true;
        }

        /// <summary>
        /// 숫자 키 입력명령 실행 (키 버튼별 동작 - Button event 사용)
        /// </summary>
        /// <param name="sender">호출한 객체</param>
        /// <param name="e">이벤트 매개변수</param>
        private void KeyInputCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter is required; a key with no CommandParameter throws here.
            if (null == e.Parameter)
            {
                throw new System.ArgumentNullException();
            }

            string strButton = e.Parameter.ToString();
            if (string.IsNullOrWhiteSpace(strButton))
            {
                throw new System.InvalidOperationException();
            }

            int iInput;
            // int.TryParse with default styles accepts a sign and surrounding spaces, so "7"
            // becomes 7 and "-3" also takes the digit path.
            if (int.TryParse(strButton, out iInput))    // 숫자 입력
            {
                this.InputKeyNumber.ProcessInput(iInput);   // 입력 처리
            }
            else // 기능 키
            {
                // The comparison is exact and case-sensitive: "Enter" is handled, but "enter"
                // falls through and throws.
                if (strButton == "Backspace"
                    || strButton == "Clear"
                    || strButton == "Enter"
                    || strButton == "Print")
                {
                    this.InputKeyAction.ProcessInput(strButton);   // 입력 처리
                }
                else
                {
                    // An unknown key name is reported with its text in the message, e.g. "Button:
                    // Tab".
                    throw new System.ArgumentException($"Button: {strButton}");
                }
            }
        }
    }
}
