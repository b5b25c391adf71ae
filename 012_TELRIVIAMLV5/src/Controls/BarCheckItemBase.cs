using System;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Bars;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// メニューのチェック項目ベース（MLSort の判定設定・照合設定のメニューが使う）。
    /// IsChecked のバインドは明示更新で、利用者がチェックを切り替えたときだけ、
    /// 元の値へ書き込む前に Updating、書き込んだ後に Updated を発生させる（ToggleButtonBase と同じ）。
    /// </summary>
    public class BarCheckItemBase : BarCheckItem
    {
        /// <summary>元の値（IsChecked のバインド元の今の値）</summary>
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(bool?), typeof(BarCheckItemBase), new PropertyMetadata(null));

        private Binding m_oSourceValueBinding;

        static BarCheckItemBase()
        {
            IsCheckedProperty.OverrideMetadata(typeof(BarCheckItemBase), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((BarCheckItemBase)d).UpdateSource())
            {
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });
        }

        /// <summary>更新前に発生する</summary>
        public event EventHandler Updating;

        /// <summary>更新後に発生する</summary>
        public event EventHandler Updated;

        /// <summary>元の値</summary>
        public bool? SourceValue
        {
            get { return (bool?)GetValue(SourceValueProperty); }
        }

        /// <summary>チェックが元の値と違えば、Updating、元の値への書き込み、Updated の順に行う</summary>
        public void UpdateSource()
        {
            BindingExpression oTarget = GetBindingExpression(IsCheckedProperty);
            if (oTarget == null)
            {
                return;
            }
            if (m_oSourceValueBinding == null)
            {
                m_oSourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(oTarget);
                SetBinding(SourceValueProperty, m_oSourceValueBinding);
            }
            BindingExpression oSource = GetBindingExpression(SourceValueProperty);
            if (oSource == null)
            {
                return;
            }
            oSource.UpdateTarget();
            if (ExplicitBindingUpdate.CanUpdate<bool?>(IsChecked, SourceValue))
            {
                Updating?.Invoke(this, EventArgs.Empty);
                oTarget.UpdateSource();
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
