namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ダイアログ共通処理の基本クラス。
    /// </summary>
    public abstract class CustomDialogBase
    {
        /// <summary>
        /// ダイアログスタイルの定義
        /// </summary>
        public enum DialogStyle
        {
            Xp,
            /// <summary>
            /// Vista7 selects the Windows API Code Pack dialog; Xp selects the classic dialog.
            /// </summary>
            Vista7
        }
    }
}
