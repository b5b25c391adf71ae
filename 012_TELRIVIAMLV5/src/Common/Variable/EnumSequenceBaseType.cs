using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region シーケンス
    #region シーケンスの基数
    /// <summary>
    /// シーケンスの基数
    /// </summary>
    public enum EnumSequenceBaseType
    {
        /// <summary>
        /// 10進数　数値(0～9)
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base10")]
        Base10 = 0,
        /// <summary>
        /// 16進数　数値およびアルファベット(0～9、A～F)
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base16")]
        Base16 = 1,
        /// <summary>
        /// 36進数　数値およびアルファベット(0～9、A～Z)
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base36")]
        Base36 = 2,
        /// <summary>
        /// その他の指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Other")]
        Other = 3,
    };
    #endregion
    #endregion
}
