/*
 * Declares a two-member band enum: HF is 0 and UHF is implicitly 1, each tagged with a
 * DisplayString resource key.
 */
#region using
#endregion

namespace TELRIVIA.MLV5.Common.Design
{
    #region デザイン EnumBandWidth
    /// <summary>
    /// UHF通信周波数帯域幅
    /// </summary>
    public enum EnumCommunicationBand
    {
        [DisplayString(ResourceKey = "EnumCommunicationBand.HF")]
        HF = 0,
        [DisplayString(ResourceKey = "EnumCommunicationBand.UHF")]
        UHF,
    }
    #endregion
}
