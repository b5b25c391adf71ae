/*
 * Lists license log levels Info, Warn, Error and Trace, numbered 0 to 3.
 */
namespace TELRIVIA.MLV5.Common.Transfer
{
    public enum LicenseLogLevel
    {
        Info,
        Warn,
        Error,
        Trace
    }
}
