namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Data access interface for file
    /// </summary>
    public interface IStreamIO
    {
        /// <summary>
        /// Serialize
        /// </summary>
        void Serialize(object objects);

        /// <summary>
        /// Deserialize
        /// </summary>
        object Deserialize();
    }
}
