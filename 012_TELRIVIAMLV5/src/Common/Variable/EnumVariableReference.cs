using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 帳票
    #region 変数格納先
    /// <summary>
    /// 変数格納先
    /// </summary>
    public enum EnumVariableReference
    {
        /// <summary>
        /// ローカル変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Local")]
        Local,
        /// <summary>
        /// グローバル変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Global")]
        Global,
        // Named by MLDesign (014)
        ParentVariable,
    };
    #endregion
    #endregion
}
