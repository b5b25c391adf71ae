/*
 * Lists judge value columns: Name at 0, then Value and Range pairs, so ValueN is 2N−1 and RangeN
 * is 2N; for example Range3 is 6.
 */
namespace TELRIVIA.MLV5.Common.Sort
{
    /// <summary>
    /// レイアウトファイル内の判定値の編集・検索で利用するEnumクラス
    /// </summary>        
    public enum EnumLayoutJudgeValueColumn
    {
        Name,
        Value1,
        Range1,
        Value2,
        Range2,
        Value3,
        Range3,
        Value4,
        Range4,
        Value5,
        Range5
    }
}
