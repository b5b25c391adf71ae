namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// ビジブルストップオプション
    /// </summary>
    public enum EnumStopCharForNW7
    {
        /// <summary>
        /// A
        /// </summary>
        [DisplayString(ResourceKey = "EnumStopCharForNW7.A")]
        A,
                 
        /// <summary>
        /// B
        /// </summary>
        [DisplayString(ResourceKey = "EnumStopCharForNW7.B")]
        B,
                 
        /// <summary>
        /// C
        /// </summary>
        [DisplayString(ResourceKey = "EnumStopCharForNW7.C")]
        C,
                 
        /// <summary>
        /// D
        /// </summary>
        [DisplayString(ResourceKey = "EnumStopCharForNW7.D")]
        D,
    }
}
