/*
 * Lists the log levels Warning, Information and OutFile, each shown through a resource-keyed
 * display string; Warning takes value 0, so it is the default value of the type.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumLogLevelMethod
{
    [DisplayStringAttribute(ResourceKey="EnumLogLevelMethod.Warning")]
    Warning,
    [DisplayStringAttribute(ResourceKey="EnumLogLevelMethod.Information")]
    Information, 
    /// <summary>ログはファイルにだけ出力する（ログ画面には出さない）</summary>
    [DisplayStringAttribute(ResourceKey="EnumLogLevelMethod.OutFile")]
    OutFile,
}
