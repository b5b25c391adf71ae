namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// 条件セット数の配列のインデックス
    /// </summary>
    public enum EnumArrayOfCheckTableDataItemIndex
    {
        /// <summary>
        /// セット1
        /// </summary>
        Set1 = 0,

        /// <summary>
        /// セット2
        /// </summary>
        Set2 = 1,

        /// <summary>
        /// セット3
        /// </summary>
        Set3 = 2,

        /// <summary>
        /// セット4
        /// </summary>
        Set4 = 3,

        /// <summary>
        /// セット5
        /// </summary>
        Set5 = 4,
    }
}
