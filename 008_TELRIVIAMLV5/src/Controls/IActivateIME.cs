/*
 * Exposes one read-write flag, IsActivateIME, for implementing controls.
 */
namespace TELRIVIA.MLV5.Controls;

#region using

#endregion

public interface IActivateIME
{
    #region 속성

    bool IsActivateIME { get; set; }

    #endregion
}
