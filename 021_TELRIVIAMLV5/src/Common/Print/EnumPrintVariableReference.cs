/*
 * Places a print variable reference may be used: layout, global, head or tail.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷可変参照の使用できる場所を示す列挙型
    /// </summary>
    public enum EnumPrintVariableReference
    {
        Layout = 0,
        Global = 1,
        Head = 2,
        Tail = 3
    }
}
