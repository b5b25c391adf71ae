/*
 * Exposes manual source updates for controls whose WPF binding uses UpdateSourceTrigger Explicit,
 * under which the bound source changes only when an update is requested.
 */
using System;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// BindingのUpdateSourceTriggerがExplicitの場合のみ使用可能なコントロール
    /// </summary>
    public interface IExplicitBindingUpdate<T>
    {
        event EventHandler Updating;
        event EventHandler Updated;

        T SourceValue { get; }
        void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false);
        void UpdateTarget();
        void SetSorceValueBinding(Binding oNewBinding);
    }
}
