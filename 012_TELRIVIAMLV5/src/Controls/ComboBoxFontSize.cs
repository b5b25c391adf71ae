namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// フォントサイズのコンボボックス
    ///   よく使うフォントサイズ(ポイント)を候補に持ち、一覧に無いサイズも入力できる。
    /// </summary>
    public class ComboBoxFontSize : CustomComboBox
    {
        /// <summary>候補のフォントサイズ(ポイント)</summary>
        private static readonly double[] FontSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComboBoxFontSize()
        {
            this.IsTextEditable = true;
            foreach (double dSize in FontSizes)
            {
                this.Items.Add(dSize);
            }
        }
    }
}
