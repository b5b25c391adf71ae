namespace TELRIVIA.MLV5.MLSort.File
{
    /// <summary>
    /// MLSortを起動するためのイベントの種別を表す列挙定数です。
    /// </summary>
    public enum EnumStartMLSortType
    {
        /// <summary>新規作成ウィンドウを表示するためのイベント</summary> 
        CreateSort = 0,

        /// <summary>作成ウィザードウィンドウを表示するためのイベント</summary> 
        CreateWizard,

        /// <summary>開くウィンドウを表示するためのイベント</summary> 
        Open
    }
}
