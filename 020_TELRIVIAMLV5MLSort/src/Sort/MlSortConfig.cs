namespace TELRIVIA.MLV5.MLSort.Sort
{
    /// <summary>
    /// ソート設定の定数: 判定項目の番号（1 から始まる。判定値の列は判定 1～5 の 5 組）。
    /// </summary>
    public static class MlSortConfig
    {
        public const int JUDGE_NO1 = 1;
        public const int JUDGE_NO2 = 2;
        public const int JUDGE_NO3 = 3;
        public const int JUDGE_NO4 = 4;
        public const int JUDGE_NO5 = 5;
    }
}
