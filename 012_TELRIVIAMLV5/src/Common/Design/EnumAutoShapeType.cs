namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 共通定形図形タイプ
    /// </summary>
    public enum EnumAutoShapeType
    {
        /// <summary>
        /// 星型
        /// </summary>
        Star = 0,

        /// <summary>
        /// 矢印
        /// </summary>
        Arrow = 1,
    }
}
