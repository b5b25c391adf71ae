using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region シーケンス
    #region 保存方法
    /// <summary>
    /// 保存方法
    /// </summary>
    public enum EnumSequenceSaveMethod
    {
        /// <summary>
        /// 保存しない
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.None")]
        None = 0,
        /// <summary>
        /// 単独アイテム
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.SingleItem")]
        SingleItem = 1,
        /// <summary>
        /// 条件アイテム
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.CondtionItem")]
        CondtionItem = 2
    };
    #endregion
    #endregion
}
