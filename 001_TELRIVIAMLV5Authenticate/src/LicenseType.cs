namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// Kind of licence named by a product code (letter at place 2: P or T).
    /// </summary>
    public enum LicenseType
    {
        /// <summary>Without an end date.</summary>
        Permanent,

        /// <summary>Valid up to the expiration date of its licence-expiration file.</summary>
        Timed
    }
}
