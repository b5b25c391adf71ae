namespace TELRIVIA.MLV5.Authenticate.Resources
{
    /// <summary>Messages of the exceptions thrown for activation keys.</summary>
    internal static class ActivationKeyException
    {
        /// <summary>
        /// All five activation key messages are in one class so every key check reports from the
        /// same set of texts.
        /// </summary>
        public const string ActivationKeyArgumentValueNull = "The activation key is missing.";
        /// <summary>
        /// The 26 in this text must match the length the activation key check enforces, or the
        /// message will name the wrong length.
        /// </summary>
        public const string ActivationKeyArgumentValueInvalidLength = "The activation key must have 26 characters.";
        public const string ActivationKeyArgumentValueContainsInvalidCharacters = "The activation key contains characters that are not allowed.";
        /// <summary>
        /// Used when a product code is valid but is not for a timed licence, as distinct from
        /// ProductCodeValueInvalid below.
        /// </summary>
        public const string LicenseTypeValueIsNotTimed = "The product code is not for a timed licence.";
        public const string ProductCodeValueInvalid = "The product code of the activation key is not valid.";
    }

    /// <summary>Messages of the exceptions thrown for deactivation keys.</summary>
    internal static class DeactivationKeyException
    {
        public const string DeactivationKeyArgumentValueNull = "The deactivation key is missing.";
        /// <summary>
        /// Deactivation keys are 28 characters, two more than activation keys; keep each message
        /// with its own key kind.
        /// </summary>
        public const string DeactivationKeyArgumentValueInvalidLength = "The deactivation key must have 28 characters.";
        public const string DeactivationKeyArgumentValueContainsInvalidCharacters = "The deactivation key contains characters that are not allowed.";
    }

    /// <summary>Messages of the exceptions thrown for install codes.</summary>
    internal static class InstallCodeException
    {
        public const string InstallCodeArgumentValueNull = "The install code is missing.";
        public const string InstallCodeArgumentValueInvalidLength = "The install code must have 24 characters.";
        public const string InstallCodeArgumentValueContainsInvalidCharacters = "The install code contains characters that are not allowed.";
    }

    /// <summary>Messages of the exceptions thrown for product codes.</summary>
    internal static class ProductCodeException
    {
        public const string ProductCodeArgumentValueNull = "The product code is missing.";
        public const string ProductCodeArgumentValueInvalidLength = "The product code must have 16 characters.";
        public const string ProductCodeArgumentValueContainsInvalidCharacters = "The product code contains characters that are not allowed.";
    }

    /// <summary>Messages of the exceptions thrown while making a serial number.</summary>
    internal static class SerialNumberException
    {
        /// <summary>
        /// This is raised while building a serial number, not while checking the key's characters.
        /// </summary>
        public const string GetAccountIdentifierException = "The product code holds no account identifier.";
        public const string CastProductCodeToStringException = "The product code holds no edition.";
    }

    /// <summary>Messages shared by all software keys.</summary>
    internal static class SoftwareKeyException
    {
        /// <summary>
        /// This is shared by every key kind, so the text names no particular key.
        /// </summary>
        public const string CheckDigitsNotEqual = "The check characters do not match; the code was mistyped.";
    }
}
