using System;

namespace TELRIVIA.MLV5.MLFileManagerService.Exceptions
{
    /// <summary>
    /// Signing in to the SAS server failed (no authentication response, or no session).
    /// </summary>
    public class SasAuthenticationException : Exception
    {
        public SasAuthenticationException()
            : base("SAS authentication failed.")
        {
        }
    }
}
