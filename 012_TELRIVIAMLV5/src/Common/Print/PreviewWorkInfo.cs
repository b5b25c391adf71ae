using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プレビュー表示する1レコード分の情報（印刷データのフィールドと、その描画に使うレイアウト・共通ファイル）。
    /// </summary>
    public class PreviewWorkInfo
    {
        /// <summary>
        /// 印刷データのレコード（先頭14項目がレコードヘッダ、以降はデザインオブジェクト毎の印字データ）。
        /// </summary>
        public string[] Fields { get; set; }

        /// <summary>
        /// 仕分けファイルのパス（仕分け印刷でない場合は空）。
        /// </summary>
        public string SortFilePath { get; set; }

        /// <summary>
        /// レイアウトファイルのパス。
        /// </summary>
        public string LayoutFilePath { get; set; }

        /// <summary>
        /// 本体レイアウトファイルのパス（画像の相対パスの基準）。
        /// </summary>
        public string BodyLayoutFilePath { get; set; }

        /// <summary>
        /// 本体レイアウトファイルの文字コード。
        /// </summary>
        public string BodyLayoutCodePage { get; set; }

        /// <summary>
        /// レイアウトファイル。
        /// </summary>
        public MLFile Layout { get; set; }

        /// <summary>
        /// 共通ファイル（無い場合はnull）。
        /// </summary>
        public MLFile Global { get; set; }

        /// <summary>
        /// 入力項目を持つファイルのパス（仕分けファイルがあればそれ、なければレイアウトファイル）。
        /// </summary>
        public string InputItemFilePath
        {
            get { return string.IsNullOrEmpty(this.SortFilePath) ? this.LayoutFilePath : this.SortFilePath; }
        }
    }
}
