namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// コンポーネントの種類
    /// </summary>
    internal enum EnumComponentType
    {
        /// <summary>
        /// ML-Watch
        /// </summary>
        MLWatch = 0,

        /// <summary>
        /// ML-Component
        /// </summary>
        MLComponent = 1,

        /// <summary>
        /// ML-PreviewComponent
        /// </summary>
        MLPreviewComponent = 2,

        /// <summary>
        /// ML-WebComponent
        /// </summary>
        MLWebComponent = 3,

        /// <summary>
        /// コンポーネントではない
        /// </summary>
        NotComponent = 4
    }
}
