namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// シフト演算の開始方法
    /// </summary>
    public enum EnumStartMethod
    {
        /// <summary>
        /// 基準位置から
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartMethod.Relative")]
        Relative = 0,

        /// <summary>
        /// プリンタ原点から
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartMethod.Absolute")]
        Absolute = 1
    }
}
