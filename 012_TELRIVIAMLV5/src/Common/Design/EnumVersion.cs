namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// バージョン
    /// </summary>
    public enum EnumVersion
    {
        /// <summary>
        /// 自動
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Auto")]
        Auto = 0,

        /// <summary>
        /// 1
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version1")]
        Version1 = 1,

        /// <summary>
        /// 2
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version2")]
        Version2 = 2,

        /// <summary>
        /// 3
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version3")]
        Version3 = 3,

        /// <summary>
        /// 4
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version4")]
        Version4 = 4,

        /// <summary>
        /// 5
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version5")]
        Version5 = 5,

        /// <summary>
        /// 6
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version6")]
        Version6 = 6,

        /// <summary>
        /// 7
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version7")]
        Version7 = 7,

        /// <summary>
        /// 8
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version8")]
        Version8 = 8,

        /// <summary>
        /// 9
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version9")]
        Version9 = 9,

        /// <summary>
        /// 10
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version10")]
        Version10 = 10,

        /// <summary>
        /// 11
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version11")]
        Version11 = 11,

        /// <summary>
        /// 12
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version12")]
        Version12 = 12,

        /// <summary>
        /// 13
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version13")]
        Version13 = 13,

        /// <summary>
        /// 14
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version14")]
        Version14 = 14,

        /// <summary>
        /// 15
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version15")]
        Version15 = 15,

        /// <summary>
        /// 16
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version16")]
        Version16 = 16,

        /// <summary>
        /// 17
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version17")]
        Version17 = 17,

        /// <summary>
        /// 18
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version18")]
        Version18 = 18,

        /// <summary>
        /// 19
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version19")]
        Version19 = 19,

        /// <summary>
        /// 20
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version20")]
        Version20 = 20,

        /// <summary>
        /// 21
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version21")]
        Version21 = 21,

        /// <summary>
        /// 22
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version22")]
        Version22 = 22,

        /// <summary>
        /// 23
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version23")]
        Version23 = 23,

        /// <summary>
        /// 24
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version24")]
        Version24 = 24,

        /// <summary>
        /// 25
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version25")]
        Version25 = 25,

        /// <summary>
        /// 26
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version26")]
        Version26 = 26,

        /// <summary>
        /// 27
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version27")]
        Version27 = 27,

        /// <summary>
        /// 28
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version28")]
        Version28 = 28,

        /// <summary>
        /// 29
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version29")]
        Version29 = 29,

        /// <summary>
        /// 30
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version30")]
        Version30 = 30,

        /// <summary>
        /// 31
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version31")]
        Version31 = 31,

        /// <summary>
        /// 32
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version32")]
        Version32 = 32,

        /// <summary>
        /// 33
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version33")]
        Version33 = 33,

        /// <summary>
        /// 34
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version34")]
        Version34 = 34,

        /// <summary>
        /// 35
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version35")]
        Version35 = 35,

        /// <summary>
        /// 36
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version36")]
        Version36 = 36,

        /// <summary>
        /// 37
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version37")]
        Version37 = 37,

        /// <summary>
        /// 38
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version38")]
        Version38 = 38,

        /// <summary>
        /// 39
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version39")]
        Version39 = 39,

        /// <summary>
        /// 40
        /// </summary>
        [DisplayString(ResourceKey = "EnumVersion.Version40")]
        Version40 = 40
    }
}
