using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 明示的バインディング更新(IExplicitBindingUpdate)の共通処理
    ///   エディタのEditValueのバインディングを、検証が通り値が変わった時だけソースへ書き込む。
    ///   ソースの現在値は、同じパスを一度だけ読むSourceValueのバインディングで取得する。
    /// </summary>
    internal class ExplicitBindingUpdater
    {
        private readonly BaseEdit m_oEditor;
        private readonly DependencyProperty m_oSourceValueProperty;
        private Binding m_oSourceValueBinding;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oEditor">エディタ</param>
        /// <param name="oSourceValueProperty">エディタのSourceValue依存プロパティ</param>
        public ExplicitBindingUpdater(BaseEdit oEditor, DependencyProperty oSourceValueProperty)
        {
            m_oEditor = oEditor;
            m_oSourceValueProperty = oSourceValueProperty;
        }

        /// <summary>
        /// ソースへ値を書き込む
        /// </summary>
        /// <param name="oValidation">エラー表示</param>
        /// <param name="IsShownValidationError">エラー時にメッセージを表示するならTrue</param>
        /// <param name="IsRestoreOnValidationError">エラー時に値を元に戻すならTrue</param>
        /// <param name="oUpdating">書き込み前に呼ぶ</param>
        /// <param name="oUpdated">書き込み後に呼ぶ</param>
        public void UpdateSource(IValidationMessage oValidation, bool IsShownValidationError, bool IsRestoreOnValidationError, EventHandler oUpdating, EventHandler oUpdated)
        {
            BindingExpression oTarget;
            BindingExpression oSource;
            if (!this.GetBindings(out oTarget, out oSource))
            {
                return;
            }
            // SourceValue reads the path only once, so it is refreshed here first; otherwise the
            // comparison below would use a stale source value.
            oSource.UpdateTarget();

            // On a validation error the source is never written.
            if (m_oEditor.HasValidationError)
            {
                if (IsShownValidationError)
                {
                    // oValidation must not be null when messages are requested.
                    oValidation.ShowMessageBox();
                }
                if (IsRestoreOnValidationError)
                {
                    // Rereads the source into EditValue, so the invalid edit is dropped.
                    oTarget.UpdateTarget();
                }
                return;
            }

            // The source is written only when the edited value differs from it, and Updating and
            // Updated are raised only around a real write.
            if (!ExplicitBindingUpdate.CanUpdate(m_oEditor.EditValue, m_oEditor.GetValue(m_oSourceValueProperty)))
            {
                return;
            }
            oUpdating?.Invoke(m_oEditor, new EventArgs());
            oTarget.UpdateSource();
            oUpdated?.Invoke(m_oEditor, new EventArgs());
        }

        /// <summary>
        /// エディタの値をソースの値に戻す
        /// </summary>
        /// <returns>EditValueのバインディング(無ければnull)</returns>
        public BindingExpression UpdateTarget()
        {
            BindingExpression oTarget;
            BindingExpression oSource;
            if (!this.GetBindings(out oTarget, out oSource))
            {
                return null;
            }
            // SourceValue is refreshed before EditValue, the same order as in UpdateSource.
            oSource.UpdateTarget();
            oTarget.UpdateTarget();
            return oTarget;
        }

        /// <summary>
        /// ソースの値のバインディングを差し替える
        /// </summary>
        public void SetSourceValueBinding(Binding oNewBinding)
        {
            m_oSourceValueBinding = oNewBinding;
            m_oEditor.SetBinding(m_oSourceValueProperty, m_oSourceValueBinding);
        }

        /// <summary>
        /// EditValueのバインディングと、ソースの値のバインディングを取得する
        /// </summary>
        private bool GetBindings(out BindingExpression oTarget, out BindingExpression oSource)
        {
            oSource = null;
            oTarget = m_oEditor.GetBindingExpression(BaseEdit.EditValueProperty);
            if (oTarget == null)
            {
                return false;
            }
            if (m_oSourceValueBinding == null)
            {
                // Built on first use from the EditValue binding. SetSourceValueBinding replaces it
                // later.
                this.SetSourceValueBinding(ExplicitBindingUpdate.CreateSourceValueBinding(oTarget));
            }
            oSource = m_oEditor.GetBindingExpression(m_oSourceValueProperty);
            // False when SourceValue has no binding. Both callers then do nothing.
            return oSource != null;
        }
    }
}
