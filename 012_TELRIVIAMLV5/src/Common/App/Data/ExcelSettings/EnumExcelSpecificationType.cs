using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data.ExcelSettings
{
    /// <summary>
    /// Excel仕様種類
    /// </summary>
    [XmlTypeAttribute(Namespace = "http://www.telrivia.example/MLV5/ExcelSettings.xsd")]
    public enum EnumExcelSpecificationType
    {
        /// <summary>
        /// 定型書式
        /// </summary>
        Format,

        /// <summary>
        /// 定位置
        /// </summary>
        Locate,

        /// <summary>
        /// 固定ファイル
        /// </summary>
        FixedFile,

        /// <summary>
        /// 可変ファイル
        /// </summary>
        VariableFile,

        /// <summary>
        /// 入力
        /// </summary>
        Input,
    }
}
