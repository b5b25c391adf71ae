/*
 * Lists progress states: Standby, Start, EndOK, EndError and Pause.
 */
namespace TELRIVIA.MLV5.Common.MLConvert
{
    public enum EnumProgressStatus
    {
        Standby,
        Start,
        EndOK,
        EndError,
        Pause
    }
}
