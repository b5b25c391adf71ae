namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// エラー訂正レベル
    /// </summary>
    public enum EnumRMQRErrorCorrectionLevel
    {
        /// <summary>
        /// M 15%
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.M_15")]
        M_15,
        /// <summary>
        /// H 30%
        /// </summary>
        [DisplayString(ResourceKey = "EnumErrorCorrectionLevel.H_30")]
        H_30
    }
}
