namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 対象面の幅の種類を示す列挙型
    /// </summary>
    public enum EnumTraceSheetSide
    {
        /// <summary>
        /// 表面
        /// </summary>
        FrontSide = 0,

        /// <summary>
        /// 裏面
        /// </summary>
        BackSide = 1,

        /// <summary>
        /// 保存したフォームオーバーレイ
        /// </summary>
        FormOverLay = 2

    }

}
