
/*
 * Lists table field columns, the conversion value and range and then the A to J value columns,
 * each shown through a resource-keyed display string. The members match EnumTableDataColumn except
 * that Condition is absent here.
 */
namespace TELRIVIA.MLV5.Common.Table
{
    public enum EnumTableFieldNumber
    {
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ConversionValue")]
        ConversionValue,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ConversionRange")]
        ConversionRange,
        /// <summary>
        /// Without Condition every value column sits one lower than in EnumTableDataColumn: ValueA
        /// is 2 here but 3 there, and ValueJ is 11 here but 12 there, so values must be mapped by
        /// name.
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueA")]
        ValueA,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueB")]
        ValueB,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueC")]
        ValueC,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueD")]
        ValueD,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueE")]
        ValueE,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueF")]
        ValueF,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueG")]
        ValueG,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueH")]
        ValueH,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueI")]
        ValueI,
        [DisplayStringAttribute(ResourceKey="EnumTableFieldNumber.ValueJ")]
        ValueJ
    }
}
