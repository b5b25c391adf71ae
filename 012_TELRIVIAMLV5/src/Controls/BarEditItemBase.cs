using System;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Bars;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// リボン・ツールバーに置く編集項目の基底クラス（ページ番号の入力欄などに使う）。
    /// 編集値のバインディング元は変更のたびにこの項目が書き込み、その前後に Updating / Updated を通知する。
    /// </summary>
    public class BarEditItemBase : BarEditItem
    {
        static BarEditItemBase()
        {
            EditValueProperty.OverrideMetadata(typeof(BarEditItemBase), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit });
        }

        /// <summary>バインディング元の更新前</summary>
        public event EventHandler Updating;
        /// <summary>バインディング元の更新後</summary>
        public event EventHandler Updated;

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarEditItemBase oItem = (BarEditItemBase)d;
            BindingExpression oBinding = oItem.GetBindingExpression(EditValueProperty);
            if (oBinding == null || oBinding.ResolvedSource == null) { return; }
            // バインディング元から来た値（元と同じ値）は書き戻さない
            object oSource = oBinding.ResolvedSource.GetType().GetProperty(oBinding.ResolvedSourcePropertyName)?.GetValue(oBinding.ResolvedSource);
            if (Equals(oSource, e.NewValue)) { return; }
            oItem.Updating?.Invoke(oItem, EventArgs.Empty);
            oBinding.UpdateSource();
            oItem.Updated?.Invoke(oItem, EventArgs.Empty);
        }
    }
}
