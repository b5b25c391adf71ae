namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// ML File Version
    /// </summary>
    public enum EnumMLFileVersion
    {
        /// <summary>
        /// v1
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.1")]
        Ver1 = 1,

        /// <summary>
        /// v2
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.2")]
        Ver2 = 2,

        /// <summary>
        /// v3
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.3")]
        Ver3 = 3,

        /// <summary>
        /// v4
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.4")]
        Ver4 = 4,

        /// <summary>
        /// v5
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.5")]
        Ver5 = 5,

        /// <summary>
        /// v6
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.6")]
        Ver6 = 6,

        /// <summary>
        /// v7
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.7")]
        Ver7 = 7,

        /// <summary>
        /// v8
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.8")]
        Ver8 = 8,

        /// <summary>
        /// v9
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.9")]
        Ver9 = 9,

        /// <summary>
        /// v10
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.10")]
        Ver10 = 10,

        /// <summary>
        /// v11
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.11")]
        Ver11 = 11,

        /// <summary>
        /// v12
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.12")]
        Ver12 = 12,

        /// <summary>
        /// v13
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.13")]
        Ver13 = 13,

        /// <summary>
        /// v14
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.14")]
        Ver14 = 14,

        /// <summary>
        /// v15
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.15")]
        Ver15 = 15,

        /// <summary>
        /// v16
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.16")]
        Ver16 = 16,

        /// <summary>
        /// v17
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.17")]
        Ver17 = 17,

        /// <summary>
        /// v18
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.18")]
        Ver18 = 18,

        /// <summary>
        /// v19
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.19")]
        Ver19 = 19,

        /// <summary>
        /// v20
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.20")]
        Ver20 = 20,

        /// <summary>
        /// v21
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.21")]
        Ver21 = 21,

        /// <summary>
        /// v22
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.22")]
        Ver22 = 22,

        /// <summary>
        /// v23
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.23")]
        Ver23 = 23,

        /// <summary>
        /// v24
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.24")]
        Ver24 = 24,

        /// <summary>
        /// v25
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.25")]
        Ver25 = 25,

        /// <summary>
        /// v26
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.26")]
        Ver26 = 26,

        /// <summary>
        /// v27
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.27")]
        Ver27 = 27,

        /// <summary>
        /// v28
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.28")]
        Ver28 = 28,

        /// <summary>
        /// v29
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.29")]
        Ver29 = 29,

        /// <summary>
        /// v30
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.30")]
        Ver30 = 30,
    }
}
