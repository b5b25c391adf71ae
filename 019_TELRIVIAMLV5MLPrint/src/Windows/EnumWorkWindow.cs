/*
 * Defines an enum of work window kinds with one member, Input.
 */
namespace TELRIVIA.MLV5.MLPrint.Windows
{
    public enum EnumWorkWindow
    {
        /// <summary>
        /// Being zero, Input is also the enum's default value.
        /// </summary>
        Input = 0,
    }
}
