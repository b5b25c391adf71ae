
namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// 参照テーブルタブのデータ記述セルの列種別
    /// </summary>
    public enum EnumTableDataColumn
    {
        /// <summary>
        /// 変換値
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ConversionValue")]
        ConversionValue,
        /// <summary>
        /// 変換範囲
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ConversionRange")]
        ConversionRange,
        /// <summary>
        /// 条件
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.Condition")]
        Condition,
        /// <summary>
        /// A欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueA")]
        ValueA,
        /// <summary>
        /// B欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueB")]
        ValueB,
        /// <summary>
        /// C欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueC")]
        ValueC,
        /// <summary>
        /// D欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueD")]
        ValueD,
        /// <summary>
        /// E欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueE")]
        ValueE,
        /// <summary>
        /// F欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueF")]
        ValueF,
        /// <summary>
        /// G欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueG")]
        ValueG,
        /// <summary>
        /// H欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueH")]
        ValueH,
        /// <summary>
        /// I欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueI")]
        ValueI,
        /// <summary>
        /// J欄
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableDataColumn.ValueJ")]
        ValueJ
    }
}
