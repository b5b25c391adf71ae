namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// ラベルプリンタ一覧・フォント一覧への静的な参照（ファイル変換など、マネージャのインスタンスを持たない処理用）。
    /// </summary>
    public abstract partial class ManagerBase
    {
        /// <summary>
        /// ラベルプリンタ一覧から指定モデル名の有効なプリンタを取得する。
        /// 一覧が未読込み、または該当するプリンタがない場合は null。
        /// </summary>
        /// <param name="sModel">モデル名</param>
        public static Printer GetPrinter(string sModel)
        {
            // Code that replaces m_oPrinters must take the same m_oSyncRoot lock, or this lookup
            // can see a list that is being swapped.
            lock (m_oSyncRoot)
            {
                // A null or empty model returns null without touching the list.
                if (m_oPrinters == null || string.IsNullOrEmpty(sModel))
                {
                    return null;
                }
                return m_oPrinters[sModel];
            }
        }

        /// <summary>
        /// フォント一覧を取得する（未読込みの場合は null）。
        /// </summary>
        public static Fonts GetFonts()
        {
            return m_oFonts;
        }
    }
}
