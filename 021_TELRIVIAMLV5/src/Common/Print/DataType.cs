namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 引継ぎ方法を示す列挙型
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// How data is handed over. DataURL is used together with the DataURLType image format.
        /// </summary>
        None,
        Image,
        DataURL
    }

    /// <summary>
    /// Base64データの形式
    /// </summary>
    public enum DataURLType
    {
        Bmp,
        Jpg,
        Png
    }
}
