namespace TELRIVIA.MLV5.MLFileManagerService.Strings
{
    /// <summary>
    /// Texts of the file manager controllers (event log, notices, exceptions).
    /// </summary>
    internal static class ControllerService
    {
        internal const string E_CannotAuthorizeLicenseWithMessage = "The licence could not be authenticated. {0}";
        internal const string E_CannotLoadCommonSettings = "The common settings could not be loaded.";
        internal const string E_CannotLoadMaintenanceSettings = "The maintenance settings could not be loaded.";
        internal const string E_CannotLoadServerConnectionSettings = "The server connection settings could not be loaded.";
        internal const string E_CannotStartService = "The file manager service cannot start.";
        /// <summary>
        /// This message and its _Title partner are used as a pair. {0} is the file name.
        /// </summary>
        internal const string E_CannotUploadFileTooLarge_Message = "The file '{0}' is too large to upload.";
        internal const string E_CannotUploadFileTooLarge_Title = "Upload failed";
        internal const string E_LicenseTypeInvalid = "The file manager needs an online licence.";
        internal const string E_ServerSettingsNotFound = "The server settings were not found.";
        internal const string E_UseFileManagerSettingsNotEnabled = "The file manager is not enabled in the settings.";
        internal const string I_CannotConnectToServerSyncSkipped = "Cannot connect to the server: the sync was skipped.";
        internal const string I_ConnectionRetrying = "Retrying the connection to the server.";
        internal const string I_ConnectionSuccessful = "Connected to the server.";
        /// <summary>
        /// A string.Format call must pass as many arguments as the text has placeholders, or it
        /// throws FormatException.
        /// </summary>
        internal const string I_SyncStarted = "Sync started at {0}.";
        /// <summary>
        /// This takes two arguments in order: the file name for {0}, then the value for {1}.
        /// </summary>
        internal const string Q_OverwriteExistingFileWithUpdatePendingFile = "The cached file '{0}' ({1}) is newer than its pending update. Overwrite it with the update?";
        internal const string W_AuthenticationFailed = "Authentication with the server failed.";
        internal const string W_ConnectionFailed = "The connection to the server failed.";
        internal const string W_DownloadFailedWithMessage = "The download failed. {0}";
        /// <summary>
        /// The file name goes in {0} and the failure reason in {1}.
        /// </summary>
        internal const string W_FileUploadFailed = "The file '{0}' could not be uploaded. {1}";
        internal const string W_PendingCacheFileDeletionFailedWithMessage = "The pending file '{0}' could not be deleted. {1}";
        internal const string W_SASLoginFailed = "Login to the server failed.";
        internal const string W_SyncFailedWithMessage = "The sync failed. {0}";
        /// <summary>
        /// This is kept apart from W_SyncFailedWithMessage so server errors can be told apart from
        /// local ones.
        /// </summary>
        internal const string W_SyncFailedWithServerExceptionMessage = "The sync failed with a server error. {0}";
    }
}
