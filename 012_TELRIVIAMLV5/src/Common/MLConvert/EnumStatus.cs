/*
 * Tracks search and conversion phases with fixed values: BeforeSearch, Search, CancelSearch and
 * AfterSearch take 0 to 3, then Convert, CancelConvert and AfterConvert take 4 to 6, each shown
 * through a resource-keyed display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

/// <summary>
/// 変換・検索を行っているかどうかを保持するEnumクラス
/// </summary>        
public enum EnumStatus
{
    [DisplayStringAttribute(ResourceKey="EnumStatus.BeforeSearch")]
    BeforeSearch = 0,
    [DisplayStringAttribute(ResourceKey="EnumStatus.Search")]
    Search = 1,
    [DisplayStringAttribute(ResourceKey="EnumStatus.CancelSearch")]
    CancelSearch = 2,
    [DisplayStringAttribute(ResourceKey="EnumStatus.AfterSearch")]
    AfterSearch = 3,
    [DisplayStringAttribute(ResourceKey="EnumStatus.Convert")]
    Convert = 4,
    [DisplayStringAttribute(ResourceKey="EnumStatus.CancelConvert")]
    CancelConvert = 5,
    [DisplayStringAttribute(ResourceKey="EnumStatus.AfterConvert")]
    AfterConvert = 6,
}
