namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// スタート文字
    /// </summary>
    public enum EnumStartCharForNW7
    {
        /// <summary>
        /// A
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartCharForNW7.A")]
        A,

        /// <summary>
        /// B
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartCharForNW7.B")]
        B,

        /// <summary>
        /// C
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartCharForNW7.C")]
        C,

        /// <summary>
        /// D
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartCharForNW7.D")]
        D,
    }
}
