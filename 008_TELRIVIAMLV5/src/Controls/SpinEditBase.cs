/*
 * Numeric spin editor that writes its Value to the bound source only at set moments: on Enter,
 * after a spin button step, or when it loses keyboard focus. Each commit runs UpdateSource, which
 * first refreshes SourceValue, a second binding to the same source made lazily from the Value
 * binding by ExplicitBindingUpdate.CreateSourceValueBinding unless SetSorceValueBinding supplied
 * one. The write happens only when there is no validation error and
 * ExplicitBindingUpdate.CanUpdate accepts Value against SourceValue, and the Updating and Updated
 * events bracket it. With IsAutoMask on, an input mask is also rebuilt from MaxValue and
 * DecimalPlaces.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 라벨 프린터 수치 입력 Textbox 베이스
    /// </summary>
    public class SpinEditBase : SpinEdit, IExplicitBindingUpdate<Decimal>, IValidationMessage
    {
        /// <summary>
        /// Affects the mask only when IsFloatValue is true and the value is above zero.
        /// </summary>
        private int m_nDecimalPlaces;
        private Boolean m_bIsAutoMask = true;
        /// <summary>
        /// Once set, either lazily or through SetSorceValueBinding, it is reused and never rebuilt
        /// from the Value binding.
        /// </summary>
        private Binding m_SourceValueBinding;
        /// <summary>
        /// Set by Spin and cleared by the next EditValueChanged, so only spin-driven changes commit
        /// at once; typed text waits for Enter or focus loss.
        /// </summary>
        private Boolean m_bIsSpined;
        /// <summary>
        /// True only while the LostFocus handler's UpdateSource call runs, so an UpdateSource
        /// override or an Updating/Updated handler can tell the commit came from leaving the
        /// editor.
        /// </summary>
        private Boolean m_bIsLostFocusUpdateSource;

        #region Public Property Define

        /// <summary>
        /// 마스크 자동 생성 여부
        /// </summary>
        public Boolean IsAutoMask
        {
            get { return m_bIsAutoMask; }
            set
            {
                m_bIsAutoMask = value;
                // Setting false leaves the current Mask in place, because SetAutoMask does nothing
                // when IsAutoMask is false.
                this.SetAutoMask(this.MaxValue);
            }
        }

        /// <summary>
        /// 소수 자릿수
        /// </summary>
        public int DecimalPlaces
        {
            get { return m_nDecimalPlaces; }
            set
            {
                m_nDecimalPlaces = value;
                // The mask is rebuilt against the current MaxValue, so the new decimal count shows
                // up at once.
                this.SetAutoMask(this.MaxValue);
            }
        }

        /// <summary>
        /// 포커스 떠남 후 원본 갱신 여부.
        /// </summary>
        public Boolean IsLostFocusUpdateSource
        {
            get { return m_bIsLostFocusUpdateSource; }
        }
        
        /// <summary>
        /// 원본 값
        /// </summary>
        public Decimal SourceValue
        {
            get
            {
                return (Decimal)GetValue(SourceValueProperty);
            }
            set
            {
                SetValue(SourceValueProperty, value);
            }
        }

        /// <summary>
        /// DependencyProperty as the backing store for SourceValue.   
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(Decimal), typeof(SpinEditBase),
            new PropertyMetadata(default(Decimal)));
        #endregion

        #region Public Event Define

        /// <summary>
        /// 값 변경전 발생 이벤트
        /// </summary>
        public event EventHandler Updating;

        /// <summary>
        /// 값 변경후 발생 이벤트
        /// </summary>
        public event EventHandler Updated;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public SpinEditBase()
        {
            // With this behavior, ShowMessageBox returns focus to the editor, and the Enter
            // handler neither shows the error nor restores the value.
            InvalidValueBehavior = InvalidValueBehavior.WaitForValidValue;
            AllowRoundOutOfRangeValue = true;

            this.KeyDown += SpinEditBase_KeyDown;
            Spin += SpinEditBase_Spin;
            EditValueChanged += SpinEditBase_EditValueChanged;
            LostFocus += SpinEditBase_LostFocus;
        }

        #region Public Method Define

        /// <summary>
        /// 에러 문자열 반환.
        /// </summary>
        /// <param name="sError">[OUT]에러 문자열</param>
        /// <returns>에러 유무</returns>
        public Boolean GetError(out String sError)
        {
            // Left empty when there is no validation error.
            sError = String.Empty;
            if(this.HasValidationError == true)
            {
                sError = ValidationError.ErrorContent.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 에러 메시지 정보 표시.
        /// </summary>
        /// <returns></returns>
        public Boolean ShowMessageBox()
        {
            String sError;
            if (this.GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                // Focus is pulled back unless the editor lets the user leave while the value is
                // invalid.
                if (InvalidValueBehavior != InvalidValueBehavior.AllowLeaveEditor)
                {
                    this.Focus();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 원본 갱신.
        /// </summary>
        public virtual void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // Without a binding on Value there is nothing to commit, so the call does nothing.
            var oTargetBdExpr = this.GetTargetValueBinding();
            if (oTargetBdExpr == null) return;

            var oSourceBdExpr = this.GetSourceValueBinding(oTargetBdExpr);
            if (oSourceBdExpr == null) return;
            // SourceValue is refreshed from the source so the comparison below sees the source's
            // current value and not a cached one.
            oSourceBdExpr.UpdateTarget();

            // 변경된 값이 valid하지 않을 경우
            if (this.HasValidationError == true)
            {
                // On an invalid value the source is never written; the flags only choose whether
                // to show the error and whether to reload Value from the source, discarding the
                // bad input.
                if (IsShownValidationError == true)
                {
                    ShowMessageBox();
                }

                if (IsRestoreOnValidationError == true)
                {
                    this.UpdateTarget(oTargetBdExpr);
                }
                return;
            }

            // CanUpdate compares the edited Value with the freshly read SourceValue; when it
            // returns false, neither event is raised.
            if (ExplicitBindingUpdate.CanUpdate<Decimal>(Value, SourceValue))
            {
                // Updating is raised before the write and Updated after it, so handlers can
                // observe both sides of the commit.
                this.NotifyUpdating();
                oTargetBdExpr.UpdateSource();
                this.NotifyUpdated();
            }
        }

        /// <summary>
        /// 타겟 갱신.
        /// </summary>
        public virtual void UpdateTarget()
        {
            var oTargetBdExpr = this.GetTargetValueBinding();
            if (oTargetBdExpr == null) return;

            var oSourceBdExpr = this.GetSourceValueBinding(oTargetBdExpr);
            if (oSourceBdExpr == null) return;
            oSourceBdExpr.UpdateTarget();

            // Unlike UpdateSource, there is no validation check here: Value is always reloaded
            // from the source.
            this.UpdateTarget(oTargetBdExpr);
        }

        /// <summary>
        /// 원본 바인딩 설정.
        /// </summary>
        /// <param name="oNewBinding">[IN]타겟 바인딩 오브젝트</param>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_SourceValueBinding = oNewBinding;
            // Calling this before the first UpdateSource or UpdateTarget keeps
            // GetSourceValueBinding from building its own binding.
            this.SetBinding(SourceValueProperty, m_SourceValueBinding);
        }
        #endregion

        #region Private Function Define

        /// <summary>
        /// 오토 마스크 설정.
        /// </summary>
        /// <param name="nMaxValue">[IN]0 ~ N</param>
        private void SetAutoMask(Decimal? nMaxValue)
        {
            // Example: MaxValue 1234.5, DecimalPlaces 2 and IsFloatValue true floor to 1234, whose
            // four digits give "###" plus "0", then ".##", making "###0.##"; MaxValue 9 gives "0";
            // a null MaxValue clears the mask.
            if (IsAutoMask == true)
            {
                if (nMaxValue == null)
                {
                    Mask = null;
                }
                else
                {
                    StringBuilder sbMask = new StringBuilder();
                    if (Math.Floor(nMaxValue.Value).ToString().Length > 0)
                    {
                        sbMask.Append(new String('#', Math.Floor(nMaxValue.Value).ToString().Length - 1));
                    }
                    sbMask.Append(new String('0', 1));
                    if (DecimalPlaces > 0 && IsFloatValue == true)
                    {
                        sbMask.Append(".");
                        sbMask.Append(new String('#', DecimalPlaces));
                    }

                    // Mask is assigned only when the built text differs, so an unchanged maximum
                    // does not reset the mask.
                    if (Mask == null)
                    {
                        if (!String.IsNullOrEmpty(sbMask.ToString()))
                        {
                            Mask = sbMask.ToString();
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(sbMask.ToString()))
                        {
                            Mask = null;
                        }
                        else if (!Mask.Equals(sbMask.ToString()))
                        {
                            Mask = sbMask.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 업데이트 전 이벤트 호출.
        /// </summary>
        protected void NotifyUpdating()
        {
            if(this.Updating != null)
            {
                this.Updating(this, new EventArgs());
            }
        }

        /// <summary>
        /// 업데이트 후 이벤트 호출.
        /// </summary>
        protected void NotifyUpdated()
        {
            if (this.Updated != null) {
                this.Updated(this, new EventArgs());
            }
        }

        /// <summary>
        /// CustomSpinEditStrategy 반환.
        /// </summary>
        /// <returns>CustomSpinEditStrategy</returns>
        protected override EditStrategyBase CreateEditStrategy()
        {
            // Editing behavior is delegated to CustomSpinEditStrategy instead of the default
            // strategy.
            return new CustomSpinEditStrategy(this);
        }

        /// <summary>
        /// 타겟 바인딩 반환.
        /// </summary>
        /// <returns>타겟 바인딩</returns>
        private BindingExpression GetTargetValueBinding()
        {
            // The target binding is the one on Value; it is what UpdateSource writes through.
            return this.GetBindingExpression(SpinEdit.ValueProperty);
        }

        /// <summary>
        /// 원본 바인딩 값 반환.
        /// </summary>
        /// <param name="TargetValueBinding">[IN]타겟 바인딩</param>
        /// <returns>원본 바인딩 값</returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // 1. Binding(ItemsSource)값 캐시
            if (m_SourceValueBinding == null)
            {
                // Built on first use from the Value binding and attached to SourceValue.
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }

            // 2. Binding값 반환
            return this.GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// 타겟 바인딩 갱신.
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // 1. 바인딩 갱신
            TargetValueBinding.UpdateTarget();
            // After the binding reload, the shown text and EditValue are copied over by hand, so
            // pending typed text does not linger over the restored Value.
            if (this.EditCore is TextBox)
            {
                ((TextBox)this.EditCore).Text = this.Text;
            }
            else if (this.EditCore is TextBlock)
            {
                ((TextBlock)this.EditCore).Text = this.Text;
            }
            this.EditValue = this.Value;
        }
        #endregion

        #region Override Method Define

        /// <summary>
        /// 최대 값이 변경되는 경우.
        /// </summary>
        /// <param name="value">최대값</param>
        protected override void OnMaxValueChanged(Decimal? value)
        {
            base.OnMaxValueChanged(value);
            // The auto mask follows each change of the maximum.
            this.SetAutoMask(value);
        }
        #endregion

        #region Event Dedine

        /// <summary>
        /// 스핀에딧 베이스 키 다운
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // DoValidate runs first so HasValidationError reflects the typed text; only under
                // AllowLeaveEditor does an invalid value show a message and get restored from the
                // source.
                this.DoValidate();
                UpdateSource((InvalidValueBehavior == InvalidValueBehavior.AllowLeaveEditor),
                    (InvalidValueBehavior == InvalidValueBehavior.AllowLeaveEditor));
            }
        }

        /// <summary>
        /// 스핀에딧 베이스 스핀
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditBase_Spin(object sender, SpinEventArgs e)
        {
            // Only marks the step; the commit waits for the EditValueChanged it causes.
            m_bIsSpined = true;
        }

        /// <summary>
        /// 스핀에딧 베이스 에딧밸류 체인지
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (m_bIsSpined)
            {
                // Cleared before committing, so the next change not driven by a spin is not
                // committed here.
                m_bIsSpined = false;
                this.DoValidate();
                UpdateSource();
            }
        }

        /// <summary>
        /// 스핀에딧 베이스 포커스 잃음
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits only when the control itself has lost keyboard focus, not when focus has
            // only moved inside it.
            if (!IsKeyboardFocused)
            {
                this.DoValidate();
                // The flag is set only around this call and reset afterwards.
                m_bIsLostFocusUpdateSource = true;
                UpdateSource();
                m_bIsLostFocusUpdateSource = false;
            }
        }
        #endregion
    }
}
