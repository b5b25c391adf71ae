/*
 * Lists what to do with an output: None, OverWrite, Stop or Skip.
 */
namespace TELRIVIA.MLV5.Common.MLConvert
{
    public enum EnumOutputAction
    {
        None,
        OverWrite,
        Stop,
        Skip,
    }
}
