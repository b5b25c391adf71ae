using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Variable
{
    #region シーケンス
    /// <summary>
    /// Nページ毎 or Nフィールド毎の判断条件
    /// </summary>
    public enum EnumIncrementsCondition
    {
        /// <summary>
        /// 印刷枚数
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.PrintNumber")]
        PrintNumber = 0,
        /// <summary>
        /// 操作
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Operation")]
        Operation = 1,
        /// <summary>
        /// アイテム
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Item")]
        Item = 2,
        /// <summary>
        /// リンクアイテム
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Link")]
        Link = 3,
    };

    #endregion
}
