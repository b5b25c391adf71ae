namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// ヘッダ／フッタコマンド組立時のカット種別（RecordHead.CutType の値）
    /// 1 はこのレコードでカットする（EnumAdditionalPage.Sorting）。
    /// </summary>
    public enum EnumCutType
    {
        /// <summary>カットしない（EnumAdditionalPage.No）</summary>
        Pause = 0,
        /// <summary>プリンタが毎回カットする（仕分けマークカット：プリンタ）</summary>
        Each = 2
    }
}
