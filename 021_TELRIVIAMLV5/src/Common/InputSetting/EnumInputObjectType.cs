namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// 入力欄型式の列挙型
    /// </summary>
    public enum EnumInputObjectType
    {
        #region 型式

        /// <summary>
        /// 入力欄
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Input")]
        Input = (0),

        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Text")]
        Text = (1),

        /// <summary>
        /// イメージ
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Image")]
        Image = (2),

        /// <summary>
        /// ボタン
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Button")]
        Button = (3),

        /// <summary>
        /// 線
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Line")]
        Line = (4),

        /// <summary>
        /// 多角形
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Triangle")]
        Triangle = (5),

        /// <summary>
        /// 矩形
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Rectangle")]
        Rectangle = (6),

        /// <summary>
        /// 円
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputObjectType.Circle")]
        Circle = (7)

        #endregion
    }
}
