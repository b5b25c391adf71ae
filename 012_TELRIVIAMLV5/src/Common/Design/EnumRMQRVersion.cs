namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// バージョン
    /// </summary>
    public enum EnumRMQRVersion
    {
        /// <summary>
        /// 自動
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Auto")]
        Auto = 0,

        /// <summary>
        /// Version1
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version1")]
        Version1 = 1,

        /// <summary>
        /// Version2
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version2")]
        Version2 = 2,

        /// <summary>
        /// Version3
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version3")]
        Version3 = 3,

        /// <summary>
        /// Version4
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version4")]
        Version4 = 4,

        /// <summary>
        /// Version5
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version5")]
        Version5 = 5,

        /// <summary>
        /// Version6
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version6")]
        Version6 = 6,

        /// <summary>
        /// Version7
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version7")]
        Version7 = 7,

        /// <summary>
        /// Version8
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version8")]
        Version8 = 8,

        /// <summary>
        /// Version9
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version9")]
        Version9 = 9,

        /// <summary>
        /// Version10
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version10")]
        Version10 = 10,

        /// <summary>
        /// Version11
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version11")]
        Version11 = 11,

        /// <summary>
        /// Version12
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version12")]
        Version12 = 12,

        /// <summary>
        /// Version13
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version13")]
        Version13 = 13,

        /// <summary>
        /// Version14
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version14")]
        Version14 = 14,

        /// <summary>
        /// Version15
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version15")]
        Version15 = 15,

        /// <summary>
        /// Version16
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version16")]
        Version16 = 16,

        /// <summary>
        /// Version17
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version17")]
        Version17 = 17,

        /// <summary>
        /// Version18
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version18")]
        Version18 = 18,

        /// <summary>
        /// Version19
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version19")]
        Version19 = 19,

        /// <summary>
        /// Version20
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version20")]
        Version20 = 20,

        /// <summary>
        /// Version21
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version21")]
        Version21 = 21,

        /// <summary>
        /// Version22
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version22")]
        Version22 = 22,

        /// <summary>
        /// Version23
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version23")]
        Version23 = 23,

        /// <summary>
        /// Version24
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version24")]
        Version24 = 24,

        /// <summary>
        /// Version25
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version25")]
        Version25 = 25,

        /// <summary>
        /// Version26
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version26")]
        Version26 = 26,

        /// <summary>
        /// Version27
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version27")]
        Version27 = 27,

        /// <summary>
        /// Version28
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version28")]
        Version28 = 28,

        /// <summary>
        /// Version29
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version29")]
        Version29 = 29,

        /// <summary>
        /// Version30
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version30")]
        Version30 = 30,

        /// <summary>
        /// Version31
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version31")]
        Version31 = 31,

        /// <summary>
        /// Version32
        /// </summary>
        [DisplayString(ResourceKey = "EnumRMQRVersion.Version32")]
        Version32 = 32
    }
}
