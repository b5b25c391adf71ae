/*
 * Declares the fifteen columns of a check-table row as five sets of Value, Range and Condition,
 * plus a second enum naming those three kinds. Values follow declaration order from 0, so a
 * column's set is value / 3 and its kind is value % 3. For example, Range2 is 4: 4 / 3 = 1,
 * matching Set2 in EnumArrayOfCheckTableDataItemIndex, and 4 % 3 = 1, matching Range.
 */
namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// 01:チェックテーブルデータカラム種類
    /// </summary>
    public enum EnumCheckTableDataColumn
    {
        /// <summary>
        /// 値1
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value1")]
        Value1,

        /// <summary>
        /// 範囲1
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range1")]
        Range1,

        /// <summary>
        /// 条件1
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition1")]
        Condition1,

        /// 値2
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value2")]
        Value2,

        /// 範囲2
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range2")]
        Range2,

        /// 条件2
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition2")]
        Condition2,

        /// 値3
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value3")]
        Value3,

        /// 範囲3
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range3")]
        Range3,

        /// 条件3
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition3")]
        Condition3,

        /// 値4
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value4")]
        Value4,

        /// 範囲4
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range4")]
        Range4,

        /// 条件4
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition4")]
        Condition4,

        /// 値5
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value5")]
        Value5,

        /// 範囲5
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range5")]
        Range5,

        /// 条件5
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition5")]
        Condition5,
    }

    /// <summary>
    /// The kind of a column within one set, with no display resource key. Its order 0, 1, 2 must
    /// stay the same as the order of the columns inside each set above.
    /// </summary>
    public enum EnumCheckTableDataColumnType
    {
        /// <summary>
        /// 0, the first column of every set.
        /// </summary>
        Value,
        Range,
        Condition,
    }
}
