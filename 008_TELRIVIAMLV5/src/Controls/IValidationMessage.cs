/*
 * GetError returns a bool and gives the message through its out parameter.
 */
namespace TELRIVIA.MLV5.Controls;

public interface IValidationMessage
{
    bool GetError(out string sError);
    bool ShowMessageBox();
}
