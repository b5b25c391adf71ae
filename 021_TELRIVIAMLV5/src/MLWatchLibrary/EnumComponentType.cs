namespace TELRIVIA.MLV5.MLWatchLibrary
{
    /// <summary>コンポーネントのタイプ</summary>
    public enum EnumComponentType
    {
        /// <summary>ML-Watch自身</summary>
        MLWatch = 0,
        /// <summary>MLComponent本体</summary>
        MLComponent = 1,
        /// <summary>MLPreview</summary>
        MLPreviewComponent = 2,
        /// <summary>MLWebComponent</summary>
        MLWebComponent = 3
    }
}
