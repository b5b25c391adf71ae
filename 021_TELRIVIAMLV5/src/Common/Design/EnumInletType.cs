namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify typical media type for RFID.
    /// </summary>
    public enum EnumInletType
    {
        /// <summary>
        /// I-CODE SLI
        /// </summary>
        [DisplayString(ResourceKey="EnumInletType.I_CODE_SLI")]
        I_CODE_SLI,
        /// <summary>
        /// I-CODE SLIx2
        /// </summary>
        [DisplayString(ResourceKey="EnumInletType.I_CODE_SLIX2")]
        I_CODE_SLIX2,
        /// <summary>
        /// Tag-It At-It HF-I
        /// </summary>
        [DisplayString(ResourceKey="EnumInletType.TAG_IT_HF_I")]
        TAG_IT_HF_I
    }
}
