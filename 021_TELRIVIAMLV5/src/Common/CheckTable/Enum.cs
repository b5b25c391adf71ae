using System;

namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// 入力形式
    /// </summary>
    public enum EnumInputType
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputType.Numeric")]
        Numeric,

        /// <summary>
        /// 文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputType.Char")]
        Char
    }

    /// <summary>
    /// チェックテーブルデータ比較条件
    /// </summary>
    public enum EnumCheckTableCondition
    {
        /// <summary>
        /// 一致
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableCondition.Equal")]
        Equal,

        /// <summary>
        /// 不一致
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableCondition.NotEqual")]
        NotEqual
    }

    /// <summary>
    /// チェックテーブル参照先
    /// </summary>
    public enum EnumCheckTableReference
    {
        /// <summary>
        /// ローカルファイル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableReference.Local")]
        Local,

        /// <summary>
        /// グローバルファイル
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableReference.Global")]
        Global
    }

    /// <summary>
    /// チェックテーブルデータ
    /// </summary>
    public enum EnumCheckTableDataColumn
    {
        /// <summary>
        /// 比較値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value1")]
        Value1,

        /// <summary>
        /// 比較範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range1")]
        Range1,

        /// <summary>
        /// 比較条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition1")]
        Condition1,

        /// <summary>
        /// 比較値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value2")]
        Value2,

        /// <summary>
        /// 比較範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range2")]
        Range2,

        /// <summary>
        /// 比較条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition2")]
        Condition2,

        /// <summary>
        /// 比較値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value3")]
        Value3,

        /// <summary>
        /// 比較範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range3")]
        Range3,

        /// <summary>
        /// 比較条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition3")]
        Condition3,

        /// <summary>
        /// 比較値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value4")]
        Value4,

        /// <summary>
        /// 比較範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range4")]
        Range4,

        /// <summary>
        /// 比較条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition4")]
        Condition4,

        /// <summary>
        /// 比較値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Value5")]
        Value5,

        /// <summary>
        /// 比較範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Range5")]
        Range5,

        /// <summary>
        /// 比較条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckTableDataColumn.Condition5")]
        Condition5
    }

    /// <summary>
    /// Kinds of column in each set of EnumCheckTableDataColumn, which repeats Value, Range,
    /// Condition; Value1 is 0, Range1 is 1 and Condition1 is 2.
    /// </summary>
    public enum EnumCheckTableDataColumnType
    {
        /// <summary>
        /// The column for set s and kind k is s * 3 + k only while this order matches
        /// EnumCheckTableDataColumn, for example Set2 Range gives 1 * 3 + 1 = 4, which is Range2.
        /// </summary>
        Value, Range, Condition
    }

    /// <summary>
    /// チェックテーブルデータ:設定数
    /// </summary>
    public enum EnumArrayOfCheckTableDataItemIndex
    {
        /// <summary>
        /// 1セット目
        /// </summary>
        Set1,

        /// <summary>
        /// 2セット目
        /// </summary>
        Set2,

        /// <summary>
        /// 3セット目
        /// </summary>
        Set3,

        /// <summary>
        /// 4セット目
        /// </summary>
        Set4,

        /// <summary>
        /// 5セット目
        /// </summary>
        Set5
    }

    /// <summary>
    /// 比較結果
    /// </summary>
    public enum EnumSearchResult
    {
        /// <summary>
        /// 一致(成功)
        /// </summary>
        Match,

        /// <summary>
        /// 不一致
        /// </summary>
        Unmatch,

        /// <summary>
        /// 検索エラー
        /// </summary>
        Error
    }

    /// <summary>
    /// Columns the check table list can be sorted by.
    /// </summary>
    public enum EnumCheckTableListSortKey
    {
        /// <summary>
        /// Sorts by check table name.
        /// </summary>
        Name, // チェックテーブル名
        /// <summary>
        /// Sorts by input form.
        /// </summary>
        InputType, // 入力形式
        /// <summary>
        /// Sorts by the number of check data rows.
        /// </summary>
        DataRows // チェックデータ行数
    }
}
