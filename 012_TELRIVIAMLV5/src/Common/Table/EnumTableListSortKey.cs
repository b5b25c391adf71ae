/*
 * Lists the keys a table list sorts by: Name, InputType, Type and DataRows.
 */
namespace TELRIVIA.MLV5.Common.Table
{
    public enum EnumTableListSortKey
    {
        Name, InputType, Type, DataRows,
    }
}
