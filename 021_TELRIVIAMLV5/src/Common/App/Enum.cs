/*
 * Declares enumerations for ML file format, date conversion, display units, reference-file
 * location, server kind, proxy kind and RFID variable item kind, most of them tagged with
 * DisplayString resource keys.
 */
namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>ML形式文字エンコーディング</summary>
    public enum EnumMLFileFormat
    {
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV5")]
        MLV5,
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV6")]
        MLV6
    }

    public enum EnumDateConvertType
    {
        /// <summary>
        /// None is pinned to 0, so the default value means no conversion; BaseDate and SystemDate
        /// follow as 1 and 2.
        /// </summary>
        None = 0,
        BaseDate,
        SystemDate
    }

    // 表示単位
    public enum EnumDisplayUnit
    {
        [DisplayString(ResourceKey = "EnumDisplayUnit.Mm")]
        Mm,
        [DisplayString(ResourceKey = "EnumDisplayUnit.Inch")]
        Inch,
        [DisplayString(ResourceKey = "EnumDisplayUnit.Pixel")]
        Pixel,
        [DisplayString(ResourceKey = "EnumDisplayUnit.Dot")]
        Dot
    }

    /// <summary>参照ファイルの保存場所</summary>
    public enum EnumFileReferenceLocation
    {
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.NotSpecified")]
        NotSpecified,
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.Local")]
        Local,
        [DisplayString(ResourceKey = "EnumFileReferenceLocation.Server")]
        Server
    }

    public enum EnumServerType
    {
        /// <summary>
        /// None is pinned to -1, so SAS becomes 0 and the others follow from there; an unassigned
        /// EnumServerType therefore reads as SAS, not None, and None has to be set explicitly.
        /// </summary>
        None = -1,
        [DisplayString(ResourceKey = "EnumServerType.SAS")]
        SAS,
        [DisplayString(ResourceKey = "EnumServerType.SharedFolder")]
        SharedFolder,
        [DisplayString(ResourceKey = "EnumServerType.FTP")]
        FTP,
        [DisplayString(ResourceKey = "EnumServerType.WebDAV")]
        WebDAV
    }

    public enum ProxyTypes
    {
        None,
        System,
        Manual
    }

    /// <summary>RFID:可変部のアイテム種別</summary>
    public enum EnumRFIDVariableItemType
    {
        // 結合(入力)
        JoinInput,

        // 結合(算術演算)
        JoinCalculate,

        // 結合(固定値)
        JoinFixed,

        // 入力
        Input,
    }
}
