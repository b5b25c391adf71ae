namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// MLPopup表示コントロールのインターフェース
    /// </summary>
    public interface IPopupContent
    {
        /// <summary>
        /// 編集エラー設定
        /// </summary>
        string PopupContentError { get; set; }

        /// <summary>
        /// OKボタンの有効性設定
        /// </summary>
        bool CanOkButton { get; set; }
    }
}
