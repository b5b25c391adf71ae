namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// ML File Format
    /// </summary>
    public enum EnumMLFileFormat
    {
        /// <summary>
        /// ML Version 5
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV5")]
        MLV5,

        /// <summary>
        /// ML Version 6
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV6")]
        MLV6,
        // Named by MLDesign (014)
        Format,
        SettingFile,
        MLDesign,
        MLStreamer,
        MLAddInデザイナV5,
        MLAddInデザイナV6,
        ML,
        MLV,
        format1,
        format2,
        ML50,
        ML3500,
        V5R9,
        xml,
        V4_55,
        Serial,
        RFID,
        Layout,
        B,
        LV3_2,
        SLFF,
        wmlz,
        Ver_6,
        Semi,
        Basic,
        MD3_0_EX13,
    }
}
