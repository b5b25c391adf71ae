
namespace TELRIVIA.MLV5.Common.Table;

/// <summary>
/// sqlのデータ型
/// </summary>
public enum EnumSqlDataType
{
    /// <summary>文字列テキスト</summary>
    [DisplayStringAttribute(ResourceKey = "EnumSqlDataType.String")]
    String = 0,
    /// <summary>数値</summary>
    [DisplayStringAttribute(ResourceKey = "EnumSqlDataType.Numeric")]
    Numeric = 1,
    /// <summary>日付</summary>
    [DisplayStringAttribute(ResourceKey = "EnumSqlDataType.DateTime")]
    DateTime = 2,
    /// <summary>上記以外</summary>
    [DisplayStringAttribute(ResourceKey = "EnumSqlDataType.Other")]
    Other = 3,
}
