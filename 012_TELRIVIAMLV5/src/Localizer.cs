namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 各アプリの Manager が起動時に生成して保持するローカライザー
    /// </summary>
    /// <remarks>
    /// UI カルチャは各アプリの起動処理が保守・設定の言語から設定する。保持する側が呼ぶメンバーは無い。
    /// </remarks>
    public class Localizer
    {
    }
}
