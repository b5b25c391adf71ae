using System;
using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 置換
    /// <summary>
    /// 判定条件
    /// </summary>
    public enum EnumJudgeCondition
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Numeric")]
        Numeric = 0,
        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Char")]
        Char = 1,
    };
    #endregion
}
