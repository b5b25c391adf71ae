using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 토글버튼 베이스
    /// </summary>
    public class ToggleButtonBase : ToggleButton, IExplicitBindingUpdate<Boolean?>
    {
        private Binding m_SourceValueBinding;

        #region Public Property Define

        /// <summary>
        /// DependencyProperty as the backing store for SourceValue.   
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(Boolean?), typeof(ToggleButtonBase),
            new PropertyMetadata(null));

        /// <summary>
        /// 원본 값
        /// </summary>
        public Boolean? SourceValue
        {
            get { return (bool?)GetValue(SourceValueProperty); }
            set { SetValue(SourceValueProperty, value); }
        }
        #endregion

        #region Public Event Define

        /// <summary>
        /// 갱신 전 발생 이벤트
        /// </summary>
        public event EventHandler Updating;

        /// <summary>
        /// 갱신 후 발생 이벤트
        /// </summary>
        public event EventHandler Updated;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public ToggleButtonBase()
        {
            KeyDown += ToggleButtonBaseKeyDown;
            LostFocus += ToggleButtonBaseLostFocus;
        }

        #region Public Method Define

        /// <summary>
        /// 원본 갱신.
        /// </summary>
        public virtual void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // Pushing is skipped entirely when IsChecked has no binding, so an unbound control
            // raises neither Updating nor Updated.
            var oTargetBdExpr = this.GetTargetValueBinding();
            if (oTargetBdExpr == null) return;

            // SourceValue mirrors the same bound property, giving the value the bound setting
            // holds now to compare against.
            var oSourceBdExpr = this.GetSourceValueBinding(oTargetBdExpr);
            if (oSourceBdExpr == null) return;
            // SourceValue is refreshed from the bound setting first so the comparison below sees
            // its current value and not a stale copy.
            oSourceBdExpr.UpdateTarget();

            // Both states are written; an unchanged value raises no events.
            if (ExplicitBindingUpdate.CanUpdate<Boolean?>(IsChecked, SourceValue))
            {
                this.NotifyUpdating();
                // Updating is raised before the write and Updated after it, so handlers see the
                // old value, then the new one.
                oTargetBdExpr.UpdateSource();
                this.NotifyUpdated();
            }
        }

        /// <summary>
        /// 타겟 갱신.
        /// </summary>
        public void UpdateTarget()
        {
            var oTargetBdExpr = this.GetTargetValueBinding();
            if (oTargetBdExpr == null) return;

            var oSourceBdExpr = this.GetSourceValueBinding(oTargetBdExpr);
            if (oSourceBdExpr == null) return;
            // SourceValue is refreshed before IsChecked is re-read from the setting, keeping both
            // in step.
            oSourceBdExpr.UpdateTarget();

            this.UpdateTarget(oTargetBdExpr);
        }

        /// <summary>
        /// 원본 값 설정.
        /// </summary>
        /// <param name="oNewBinding">[IN]타겟 바인딩 오브젝트</param>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_SourceValueBinding = oNewBinding;
            // A binding set here replaces the one otherwise built from the IsChecked binding on
            // first use.
            this.SetBinding(SourceValueProperty, m_SourceValueBinding);
        }
        #endregion

        #region Private Function Define
        /// <summary>
        /// 업데이트전 이벤트 호출.
        /// </summary>
        private void NotifyUpdating()
        {
            if(this.Updating != null)
            {
                this.Updating(this, new EventArgs());
            }
        }

        /// <summary>
        /// 업데이트후 이벤트 호출.
        /// </summary>
        private void NotifyUpdated()
        {
            if (this.Updated != null) {
                this.Updated(this, new EventArgs());
            }
        }

        /// <summary>
        /// 타겟 바인딩 값 반환.
        /// </summary>
        /// <returns></returns>
        private BindingExpression GetTargetValueBinding()
        {
            return this.GetBindingExpression(ToggleButton.IsCheckedProperty);
        }

        /// <summary>
        /// (타겟)값 바인딩 값 반환.
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        /// <returns></returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // 1. Binding(ItemsSource)값 캐시
            if (m_SourceValueBinding == null)
            {
                // The SourceValue binding is built once, from the IsChecked binding, and reused on
                // later calls.
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }

            // 2. Binding값 반환
            return this.GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// Binding 갱신.
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // 1. 바인딩 갱신
            TargetValueBinding.UpdateTarget();
        }
        #endregion

        #region Override Method Define
        /// <summary>
        ///  ~ ToggleButton 인터페이스 구현
        /// </summary>
        /// <param name="e"></param>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            UpdateSource();
        }

        /// <summary>
        /// ~ ToggleButton 인터페이스 구현
        /// </summary>
        /// <param name="e"></param>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            UpdateSource();
        }

        #endregion

        #region Event Dedine

        /// <summary>
        /// 키 다운
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButtonBaseKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                UpdateSource();
            }
        }

        /// <summary>
        /// 포커스 잃음
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButtonBaseLostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles from child elements, so this skips the push while keyboard focus
            // is still on the button itself.
            if (!IsKeyboardFocused)
            {
                UpdateSource();
            }
        }
        #endregion
    }
}
