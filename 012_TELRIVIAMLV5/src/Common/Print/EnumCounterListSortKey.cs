/*
 * Lists the keys a counter list sorts by: Name, Type and Reference.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumCounterListSortKey
    {
        Name, Type, Reference
    }
}
