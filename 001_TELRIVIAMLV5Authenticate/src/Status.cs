namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// State of the software-key licence held in the licence file.
    /// </summary>
    public enum Status
    {
        /// <summary>No licence file has been set up.</summary>
        NonInitialized,

        /// <summary>Set up, no product code registered yet (an evaluation may run).</summary>
        Initialized,

        /// <summary>Product code registered and install code issued, not yet activated.</summary>
        Published,

        /// <summary>Activated with an activation key.</summary>
        Activated,

        /// <summary>Released with a deactivation key.</summary>
        Deactivated
    }
}
