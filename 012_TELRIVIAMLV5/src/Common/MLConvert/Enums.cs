namespace TELRIVIA.MLV5.Common.MLConvert
{
    /// <summary>
    /// Represents a conversion status related to MLV4 or TELRIVIA MLV5.
    /// </summary>
    public enum EnumConvertStatus
    {
        /// <summary>
        /// Represents a status before converting.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.BeforeConvert")]
        BeforeConvert = 0,

        /// <summary>
        /// Represents a status during converting.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.Converting")]
        Converting = 1,

        /// <summary>
        /// Represents a successful conversion status.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.ConvertedOK")]
        ConvertedOK = 2,

        /// <summary>
        /// Represents a information conversion status.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.ConvertedInfo")]
        ConvertedInfo = 3,

        /// <summary>
        /// Represents a warning conversion status.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.ConvertedWarn")]
        ConvertedWarn = 4,

        /// <summary>
        /// Represents an error conversion status.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.ConvertedError")]
        ConvertedError = 5,

        /// <summary>
        /// Represents an unsupported status.
        /// </summary>
        [DisplayString(ResourceKey = "EnumConvertStatus.NotCovered")]
        NotCovered = 6,
    }

    /// <summary>
    /// Represents file type. Supported file types are:
    /// <see cref="EnumFileType.Layout"/>, <see cref="EnumFileType.Sort"/>, and <see cref="EnumFileType.Unknown"/>.
    /// </summary>
    public enum EnumFileType
    {
        /// <summary>
        /// Represents a layout file type.
        /// </summary>
        [DisplayString(ResourceKey = "EnumFileType.Layout")]
        Layout = 0,

        /// <summary>
        /// Represents a sort file type.
        /// </summary>
        [DisplayString(ResourceKey = "EnumFileType.Sort")]
        Sort = 1,

        /// <summary>
        /// Represents an unknown file type.
        /// </summary>
        Unknown = 2,
    }

    /// <summary>
    /// Represents the method used for handling conversion errors.
    /// </summary>
    public enum EnumErrorHandlingMethod
    {
        /// <summary>
        /// Represents the error handling method that throws an exception for unsupported commands and values.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorHandlingMethod.Enabled")]
        Enabled = 0,

        /// <summary>
        /// Represents the error handling method that replaces unsupported command and values with MLV4 default.<br/>
        /// This is the same behavior as that of MLV4.
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorHandlingMethod.MLV4")]
        MLV4 = 1,
    }
}
