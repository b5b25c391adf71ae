/*
 * Contract for controls whose binding is moved by explicit calls: UpdateSource pushes the value to
 * the source and UpdateTarget pulls it back. SetSorceValueBinding replaces the binding, and the
 * Updating and Updated events are raised by implementers.
 */
namespace TELRIVIA.MLV5.Controls;

#region using

using System;
using System.Windows.Data;

#endregion

public interface IExplicitBindingUpdate<T>
{
    #region 속성

    T SourceValue { get; }

    #endregion

    #region methods

    void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false);
    void UpdateTarget();
    void SetSorceValueBinding(Binding oNewBinding);

    #endregion

    #region events

    event EventHandler Updating;
    
    event EventHandler Updated;

    #endregion
}
