/*
 * Lists where a numbering value is read from: Layout, Global, Head or Tail.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 採番設定で印字する値の参照先
    /// </summary>
    public enum EnumPrintVariableReference
    {
        Layout,
        Global,
        Head,
        Tail
    }
}
