/*
 * Lists the two dialog kinds, Open and Save.
 */
namespace TELRIVIA.MLV5.Common.Transfer.UI.Dialog
{
    public enum SasDialogType
    {
        Open,
        Save
    }
}
