namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Where a called item comes from: a preset, a local file or a global file.
    /// </summary>
    public enum EnumCallType
    {
        /// <summary>
        /// プリセット
        /// </summary>
        [DisplayString(ResourceKey = "EnumCallType.Preset")]
        Preset,

        /// <summary>
        /// ローカル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCallType.Local")]
        Local,

        /// <summary>
        /// グローバル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCallType.Global")]
        Global,
        // Named by MLDesign (014)
        Register,
    }
}
