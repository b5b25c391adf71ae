/*
 * Authentication error types; None is the first member, so it is the default value zero.
 */
namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows
{
    public enum EnumAuthenticationErrorType
    {
        None,
        SAS_CLPE002,
        SAS_CLPE003,
        SAS_CLPE004,
    }
}
