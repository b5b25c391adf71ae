
namespace TELRIVIA.MLV5.Common.Table;

/// <summary>
/// 数値形式のENUM値を保持するEnumクラス
/// </summary>
public enum EnumInputType
{
    /// <summary>数値</summary>
    [DisplayStringAttribute(ResourceKey = "EnumInputType.Numeric")]
    Numeric = 0,
    /// <summary>文字列</summary>
    [DisplayStringAttribute(ResourceKey = "EnumInputType.Char")]
    Char = 1,
}
