/*
 * Lists editor kinds: call key, search key, input value, print quantity and cut quantity; CallKey
 * is 0 here but 3 in EnumFieldType.
 */
namespace TELRIVIA.MLV5.Common.Preset
{
    public enum EnumEditorType
    {
        /// <summary>呼出キー</summary>
        CallKey,
        /// <summary>画面検索キー</summary>
        SearchKey,
        /// <summary>入力値</summary>
        InputValue,
        /// <summary>印刷数</summary>
        PrintQuantity,
        /// <summary>切取数</summary>
        CutQuantity
    }
}
