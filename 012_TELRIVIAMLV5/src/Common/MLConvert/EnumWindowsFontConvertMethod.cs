/*
 * Lists the Windows font conversion choices by version bound, 4.5 or later and 4.4 or earlier,
 * each with a display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumWindowsFontConvertMethod
{
    [DisplayStringAttribute(ResourceKey="EnumWindowsFontConvertMethod.Ver4_5_OrMore")]
    Ver4_5_OrMore,
    [DisplayStringAttribute(ResourceKey="EnumWindowsFontConvertMethod.Ver4_4_OrLess")]
    Ver4_4_OrLess 
}
