using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 日時
    #region 日時種別
    /// <summary>
    /// 日時種別
    /// </summary>
    public enum EnumDateTimeType
    {
        /// <summary>
        /// 指定日
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.Base")]
        Base,
        /// <summary>
        /// 起動時
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.System")]
        System,
        /// <summary>
        /// 実行時
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.Variable")]
        Variable,
    };
    #endregion
    #endregion
}
