/*
 * Lists the application kinds the product distinguishes. Members carrying a DisplayString
 * attribute take display text from the resource key "EnumApplicationType.<member>", while the
 * members from License onward have no such key. No member sets a value, so each value comes from
 * its position: MLDesign is 0, LicenseAuthentication 15, Server 22. Inserting a member anywhere
 * but the end shifts the number of every member after it.
 */
namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// アプリケーション種類
    /// </summary>
    public enum EnumApplicationType
    {
        /// <summary>MLDesign</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLDesign")]
        MLDesign,

        /// <summary>MLSort</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLSort")]
        MLSort,

        /// <summary>MLPrint</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLPrint")]
        MLPrint,

        /// <summary>MLPresetMaintenance</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLPresetMaintenance")]
        MLPresetMaintenance,

        /// <summary>MLPresetPrint</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLPresetPrint")]
        MLPresetPrint,

        /// <summary>MLMaintenance</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLMaintenance")]
        MLMaintenance,

        /// <summary>MLConvert</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLConvert")]
        MLConvert,

        /// <summary>PrinterInfoViewer</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.PrinterInfoViewer")]
        PrinterInfoViewer,

        /// <summary>PrinterConvert</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.PrinterConvert")]
        PrinterConvert,

        /// <summary>MLWatch</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLWatch")]
        MLWatch,

        /// <summary>MLWatchSettingTool</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLWatchSettingTool")]
        MLWatchSettingTool,

        /// <summary>XmlBinaryConvert</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.XmlBinaryConvert")]
        XmlBinaryConvert,

        /// <summary>SfmtxConvert</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.SfmtxConvert")]
        SfmtxConvert,

        /// <summary>MLFileManager</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLFileManager")]
        MLFileManager,

        /// <summary>MLCloudPrintSpooler</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.MLCloudPrintSpooler")]
        MLCloudPrintSpooler,

        /// <summary>LicenseAuthentication</summary>
        [DisplayString(ResourceKey = "EnumApplicationType.LicenseAuthentication")]
        LicenseAuthentication,

        // Application types the licence code names (no program of this product runs as one).
        License,
        /// <summary>
        /// Value 17 by position, with no DisplayString attribute and so no declared display
        /// resource key.
        /// </summary>
        AdminSetting,
        /// <summary>
        /// Value 18 by position, with no display resource key.
        /// </summary>
        PrinterSetting,
        /// <summary>
        /// Value 19 by position, with no display resource key.
        /// </summary>
        MultipleSerialNumberService,
        /// <summary>
        /// Value 20 by position, the last of the group the licence code names.
        /// </summary>
        MLProEditor,

        // Named by the print code: a caller whose data is already edited before printing.
        PowerSWLight,
        // Named by MLDesign (014)
        Server,
    }
}
