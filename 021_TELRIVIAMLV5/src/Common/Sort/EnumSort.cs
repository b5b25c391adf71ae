using TELRIVIA.MLV5.Common.Utility; 
using System;

namespace TELRIVIA.MLV5.Common.Sort
{
    /// <summary>
    /// 条件式の種別
    /// </summary>
    public enum EnumCondition
    {
        /// <summary>
        /// 無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumCondition.Non")]
        Non = 0,
        /// <summary>
        /// 等しい
        /// </summary>
        [DisplayString(ResourceKey = "EnumCondition.Equal")]
        Equal = 1,
        /// <summary>
        /// 等しくない
        /// </summary>
        [DisplayString(ResourceKey = "EnumCondition.NotEqual")]
        NotEqual = 2
    }

    /// <summary>
    /// 項目の種別
    /// </summary>
    public enum EnumItemType
    {
        /// <summary>数値</summary>
        [DisplayString(ResourceKey = "EnumItemType.Numeric")]
        Numeric = 0,
        /// <summary>文字列</summary>
        [DisplayString(ResourceKey = "EnumItemType.Char")]
        Char = 1,
    }

    /// <summary>
    /// レイアウト判定データのカラム
    /// </summary>
    public enum EnumLayoutJudgeValueColumn
    {
        /// <summary>
        /// 名称
        /// </summary>
        Name = 0,
        /// <summary>
        /// 値1
        /// </summary>
        Value1 = 1,
        /// <summary>
        /// 範囲1
        /// </summary>
        Range1 = 2,
        /// <summary>
        /// 値2
        /// </summary>
        Value2 = 3,
        /// <summary>
        /// 範囲2
        /// </summary>
        Range2 = 4,
        /// <summary>
        /// 値3
        /// </summary>
        Value3 = 5,
        /// <summary>
        /// 範囲3
        /// </summary>
        Range3 = 6,
        /// <summary>
        /// 値4
        /// </summary>
        Value4 = 7,
        /// <summary>
        /// 範囲4
        /// </summary>
        Range4 = 8,
        /// <summary>
        /// 値5
        /// </summary>
        Value5 = 9,
        /// <summary>
        /// 範囲5
        /// </summary>
        Range5 = 10

    }

    /// <summary>
    /// 印字ソートのキー項目
    /// </summary>
    public enum EnumRegistSortMode
    {
        /// <summary>
        /// ヘッダー項目or列指定項目
        /// </summary>
        HeaderOrRow = 0,
        /// <summary>
        /// ヘッダー項目固定
        /// </summary>
        HeaderFixed = 1,
        /// <summary>
        /// 列指定項目固定
        /// </summary>
        RowFixed = 2
    }

}
