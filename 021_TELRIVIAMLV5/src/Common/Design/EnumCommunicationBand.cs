namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the typical data of communication band.
    /// </summary>
    public enum EnumCommunicationBand
    {
        /// <summary>
        /// High Frequency (HF) band
        /// </summary>
        [DisplayString(ResourceKey="EnumCommunicationBand.HF")]
        HF,
        /// <summary>
        /// Ultra High Frequency (UHF) band
        /// </summary>
        [DisplayString(ResourceKey="EnumCommunicationBand.UHF")]
        UHF
    }
}
