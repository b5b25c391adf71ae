namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// Place of registration of image file
    /// </summary>
    public enum EnumGraphicRegistration
    {
        /// <summary>
        /// Local
        /// </summary>
        Local,

        /// <summary>
        /// Global
        /// </summary>
        Global,
    }
}
