/*
 * Selects how a repeat variable is set: Add, Edit or Insert.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 繰り返し変数の設定モード
    /// </summary>
    public enum EnumSetVariableType
    {
        Add = 0,
        Edit = 1,
        Insert = 2,
    }
}
