namespace TELRIVIA.MLV5.MLFileManager
{
    /// <summary>
    /// 一覧の表示スタイル(カード/リスト)。FileManagerSettings に保存される。
    /// </summary>
    public enum ViewStyle
    {
        Card = 0,
        List = 1,
    }
}
