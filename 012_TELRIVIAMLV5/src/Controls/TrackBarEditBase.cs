using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// トラックバー(スライダー)エディット
    ///   Value(Minimum～Maximum)とEditValueを一致させ、利用者が値を動かした時と
    ///   フォーカスが外れた時に、EditValueのバインディングを明示的にソースへ反映する。
    /// </summary>
    public class TrackBarEditBase : RangeBaseEdit, IExplicitBindingUpdate<object>, IValidationMessage
    {
        /// <summary>バインドオブジェクト</summary>
        public static readonly DependencyProperty SourceValueProperty = DependencyProperty.Register("SourceValue", typeof(object), typeof(TrackBarEditBase), new PropertyMetadata(null));

        /// <summary>明示的バインディング更新</summary>
        private readonly ExplicitBindingUpdater m_oBindingUpdater;

        /// <summary>ValueとEditValueを合わせている最中</summary>
        private bool m_bSyncing;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TrackBarEditBase()
        {
            m_oBindingUpdater = new ExplicitBindingUpdater(this, SourceValueProperty);
            this.EditValueChanged += this.TrackBarEditBase_EditValueChanged;
            this.LostFocus += this.TrackBarEditBase_LostFocus;
        }

        /// <summary>バインドオブジェクト</summary>
        public object SourceValue
        {
            get { return GetValue(SourceValueProperty); }
            private set { SetValue(SourceValueProperty, value); }
        }

        /// <summary>データバインド値の更新前</summary>
        public event EventHandler Updating;

        /// <summary>データバインド値の更新後</summary>
        public event EventHandler Updated;

        /// <summary>
        /// ソースへ自分の値を更新させる
        /// </summary>
        public void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            m_oBindingUpdater.UpdateSource(this, IsShownValidationError, IsRestoreOnValidationError, this.Updating, this.Updated);
        }

        /// <summary>
        /// 自分をソースの値に更新する
        /// </summary>
        public void UpdateTarget()
        {
            m_oBindingUpdater.UpdateTarget();
        }

        /// <summary>
        /// バインドオブジェクトを変更する
        /// </summary>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_oBindingUpdater.SetSourceValueBinding(oNewBinding);
        }

        /// <summary>
        /// エラーを取得する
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
        /// エラーがある場合にエラーを表示する
        /// </summary>
        public bool ShowMessageBox()
        {
            string sError;
            if (GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                // Focus goes back to this control so the user can correct the value that failed
                // validation.
                this.Focus();
                return true;
            }
            return false;
        }

        /// <summary>
        /// ValueとEditValueを一致させる(Valueは範囲内に収める)
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Setting Value or EditValue below raises OnPropertyChanged again. The flag stops that
            // re-entry, so the two properties do not keep setting each other.
            if (m_bSyncing)
            {
                return;
            }
            m_bSyncing = true;
            try
            {
                if (e.Property == ValueProperty || e.Property == MinimumProperty || e.Property == MaximumProperty)
                {
                    // Clamp into [Minimum, Maximum]. For example, Minimum 0, Maximum 10 and Value
                    // 12 give 10. If Minimum is above Maximum, the result is Minimum.
                    double dValue = Math.Max(this.Minimum, Math.Min(this.Maximum, this.Value));
                    if (dValue != this.Value)
                    {
                        this.Value = dValue;
                    }
                    // Equals also compares the type, so an int or a string with the same number is
                    // still replaced by the double.
                    if (!Equals(this.EditValue, dValue))
                    {
                        this.EditValue = dValue;
                    }
                }
                else if (e.Property == EditValueProperty && e.NewValue != null)
                {
                    double dValue;
                    // EditValue is parsed from its string form with the current culture. Text that
                    // does not parse leaves Value unchanged, and a null EditValue is ignored.
                    if (double.TryParse(Convert.ToString(e.NewValue), out dValue))
                    {
                        this.Value = Math.Max(this.Minimum, Math.Min(this.Maximum, dValue));
                    }
                }
            }
            finally
            {
                m_bSyncing = false;
            }
        }

        private void TrackBarEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A value moved by the user (keyboard or mouse on this control) is committed at once;
            // values set by code are not written back.
            if (this.IsKeyboardFocusWithin || this.IsMouseCaptureWithin)
            {
                // Validate first, so that UpdateSource sees the current error state when it is
                // asked to show the error and restore.
                this.DoValidate();
                this.UpdateSource(true, true);
            }
        }

        private void TrackBarEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus is routed, so it also arrives when focus only moves between inner parts.
            // The value is written back only once focus has left the whole control.
            if (this.IsKeyboardFocusWithin)
            {
                return;
            }
            this.DoValidate();
            this.UpdateSource();
        }
    }
}
