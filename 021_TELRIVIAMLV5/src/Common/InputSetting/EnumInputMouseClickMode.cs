namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// マウスクリックモードの列挙型
    /// </summary>
    public enum EnumInputMouseClickMode
    {
        /// <summary>
        /// 選択モード
        /// </summary>
        Select = 0,

        /// <summary>
        /// テキスト挿入モード
        /// </summary>
        InsertTextPaste = 1,

        /// <summary>
        /// 画像挿入モード
        /// </summary>
        Image = 2,

        /// <summary>
        /// ボタン挿入モード
        /// </summary>
        Button = 3,

        /// <summary>
        /// 線描画モード
        /// </summary>
        Line = 4,

        /// <summary>
        /// 三角形描画モード
        /// </summary>
        Triangle = 5,

        /// <summary>
        /// 矩形描画モード
        /// </summary>
        Rectangle = 6,

        /// <summary>
        /// 円描画モード
        /// </summary>
        Circle = 7,

        /// <summary>
        /// ソートマーク挿入モード
        /// </summary>
        Sort = 8
    }
}
