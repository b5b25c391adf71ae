namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Command type that marks where output goes. FormoverlayLoad and FormoverlaySave read or store
    /// a form overlay. The Expanded values are custom work, and FrontSide and BackSide pick a sheet
    /// face.
    /// </summary>
    public enum EnumBaseCommandType
    {
        /// <summary>
        /// 標準作業
        /// </summary>
        Standard = 0,

        /// <summary>
        /// フォームオーバーレイ読込作業
        /// </summary>
        FormoverlayLoad = 1,

        /// <summary>
        /// フォームオーバーレイ登録作業
        /// </summary>
        FormoverlaySave = 2,

        /// <summary>
        /// カスタム作業
        /// </summary>
        Expanded = 3,

        /// <summary>
        /// カスタム作業（レイアウト要素出力先）
        /// </summary>
        ExpandedLoad = 4,

        /// <summary>
        /// カスタム作業（ヘッド・テール公通要素出力先）
        /// </summary>
        ExpandedSave = 5,

        /// <summary>
        /// カスタム作業（表面）
        /// </summary>
        FrontSide = 6,

        /// <summary>
        /// カスタム作業（裏面）
        /// </summary>
        BackSide = 7
    }
}
