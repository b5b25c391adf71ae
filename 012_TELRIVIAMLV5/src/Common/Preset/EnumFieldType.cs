
/*
 * Fixes field values 0 to 3 as Input, PrintQuantity, CutQuantity and CallKey, each with a display
 * string; EnumEditorType orders the shared names differently, so an int cast of CallKey (3) lands
 * on PrintQuantity there.
 */
namespace TELRIVIA.MLV5.Common.Preset
{
    public enum EnumFieldType
    {
        /// <summary>入力値を利用する（通常モードも同様）</summary>
        [DisplayStringAttribute(ResourceKey="EnumFieldType.Input")]
        Input=0,
        /// <summary>印刷数を利用する</summary>
        [DisplayStringAttribute(ResourceKey="EnumFieldType.PrintQuantity")]
        PrintQuantity=1,
        /// <summary>切取数を利用する</summary>
        [DisplayStringAttribute(ResourceKey="EnumFieldType.CutQuantity")]
        CutQuantity=2,
        /// <summary>呼出キーを利用する</summary>
        [DisplayStringAttribute(ResourceKey="EnumFieldType.CallKey")]
        CallKey=3
    }
}
