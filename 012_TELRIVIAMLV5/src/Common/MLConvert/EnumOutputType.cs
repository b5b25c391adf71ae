namespace TELRIVIA.MLV5.Common.MLConvert;

/// <summary>
/// 出力先種別 ENUM値を保持するEnumクラス
/// </summary>        
public enum EnumOutputType
{
    /// <summary>
    /// インストールフォルダ配下のファイル
    /// </summary>
    [DisplayStringAttribute(ResourceKey="EnumOutputType.DefaultFolder")]
    DefaultFolder,
    /// <summary>
    /// 指定フォルダ
    /// </summary>
    [DisplayStringAttribute(ResourceKey="EnumOutputType.AssignedFolder")]
    AssignedFolder
}
