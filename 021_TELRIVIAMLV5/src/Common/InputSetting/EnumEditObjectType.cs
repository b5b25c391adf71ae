/*
 * Names what an edit targets: a variable, an input field or a print number.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumEditObjectType
    {
        Variable = 0,
        Input = 1,
        PrintNumber = 2
    }
}
