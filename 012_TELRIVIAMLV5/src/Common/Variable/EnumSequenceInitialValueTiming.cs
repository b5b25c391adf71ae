using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region シーケンス
    #region シーケンスの初期値移行条件
    /// <summary>
    /// シーケンスの初期値移行条件
    /// </summary>
    public enum EnumSequenceInitialValueTiming
    {
        /// <summary>
        /// 条件なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.None")]
        None = 0,
        /// <summary>
        /// 年繰り上がり
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Year")]
        Year = 1,
        /// <summary>
        /// 月繰り上がり
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Month")]
        Month = 2,
        /// <summary>
        /// 日付繰り上がり
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Day")]
        Day = 3,
    };
    #endregion
    #endregion
}
