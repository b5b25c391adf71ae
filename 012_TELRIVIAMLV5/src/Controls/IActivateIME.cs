/*
 * Lets a control expose a read-write IsActivateIME flag for the IME.
 */
namespace TELRIVIA.MLV5.Controls
{
    public interface IActivateIME
    {
        bool IsActivateIME { get; set; }
    }
}
