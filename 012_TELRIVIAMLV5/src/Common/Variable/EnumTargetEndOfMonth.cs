using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 日時
    #region 日時計算設定
    /// <summary>
    /// 月末指定設定
    /// </summary>
    public enum EnumTargetEndOfMonth
    {
        /// <summary>
        /// 先月
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndOfMonth.PreviousMonth")]
        PreviousMonth = 0,
        /// <summary>
        /// 当月
        /// </summary>
        [DisplayString(ResourceKey = "EnumEndOfMonth.CurrentMonth")]
        CurrentMonth = 1,
    };
    #endregion
    #endregion
}
