/*
 * Text editor that starts with a simple, empty mask and uses CustomMaskTextEditStrategy when
 * IsEnabledCustomEditStrategy is set; when it reloads model values under an active mask, the mask
 * is applied to the text again.
 */
using System.Windows.Data;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// マスク付きテキストエレメント
    ///   表示/非表示の確定前にバインディングすることで、フォーカスが外れた場合に
    ///   表示値を元に戻す機能を無効にする
    /// </summary>
    public class MaskedTextEditBase : TextEditBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaskedTextEditBase()
        {
            MaskType = DevExpress.Xpf.Editors.MaskType.Simple;
            Mask = "";
        }


        /// <summary>
        /// エディット・ストラテジー生成
        /// </summary>
        /// <returns></returns>
        protected override DevExpress.Xpf.Editors.EditStrategyBase CreateEditStrategy()
        {
            if (IsEnabledCustomEditStrategy == false)
                return base.CreateEditStrategy();

            return new CustomMaskTextEditStrategy(this);
        }


        /// <summary>
        /// データモデルの値で表示値を更新する
        /// </summary>
        /// <param name="TargetValueBinding">バインディング</param>
        protected override void UpdateTarget(System.Windows.Data.BindingExpression TargetValueBinding)
        {
            // With no mask type or an empty mask the base reload is enough; otherwise the value is
            // pulled from the model, and the resulting Text is written back through EditValue
            // after a clear, so the mask processes the text again.
            if (MaskType == DevExpress.Xpf.Editors.MaskType.None || Mask == "")
            {
                // 通常のパターン
                base.UpdateTarget(TargetValueBinding);
                return;
            }

            //マスク付きはマスクを再度適用する必要がある
            //　オートマスクではた身が変触れば、Text及びEdiltValue両方を更新する必要がある
            TargetValueBinding.UpdateTarget();

            // 表示値更新後にマスクを更新するため、再設定
            string sText = Text;
            EditValue = string.Empty;   // ここでの<Text,EditValue>変更はマスクにより無効化される
            EditValue = sText;          // 有効な表示値再設定
        }
    }
}
