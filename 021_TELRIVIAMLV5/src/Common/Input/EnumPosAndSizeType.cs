namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 位置決定方法/サイズ決定方法を列挙
    /// 
    /// Button型式を選択した時はボタン、
    /// 上記以外はアレンジを選択していた場合は
    /// アレンジ
    /// 上記以外で中央配置を選択した場合は
    /// 中央配置
    /// 上記以外の場合は基準位置
    /// </summary>
    public enum EnumPosAndSizeType
    {
        /// <summary>
        /// ボタン
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Button")]
        Button = 0,

        /// <summary>
        /// アレンジ
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Arrange")]
        Arrange = 1,

        /// <summary>
        /// 中央配置値と同値
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Center")]
        Center = 2,

        /// <summary>
        /// 上記以外の場合
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Custom")]
        Custom = 3,
    }
}
