namespace TELRIVIA.MLV5.MLFileManagerService.Strings
{
    /// <summary>
    /// Texts of the service itself.
    /// </summary>
    internal static class MainService
    {
        internal const string I_ServiceTitle = "MLV6 MLFileManager";
    }
}
