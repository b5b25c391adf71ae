using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// ポップアップ配置設定とポップアップエディタの大きさのやりとり
    /// </summary>
    public partial class PopUpLayoutSettings
    {
        /// <summary>
        /// 保存している大きさをエディタのポップアップに設定する(未設定(0以下)の辺はそのまま)
        /// </summary>
        public void SetSizeToEditor(PopupBaseEdit oEditor)
        {
            // Only CustomPopupBase is handled; any other editor is left unchanged.
            CustomPopupBase oPopup = oEditor as CustomPopupBase;
            if (oPopup == null)
            {
                return;
            }
            // A side of 0 or less has never been saved, so the editor keeps its own size for it.
            if (this.PopUpWidth > 0)
            {
                oPopup.PopupWidth = this.PopUpWidth;
            }
            if (this.PopUpHeight > 0)
            {
                oPopup.PopupHeight = this.PopUpHeight;
            }
        }

        /// <summary>
        /// エディタのポップアップの大きさを保存する(大きさが決まっていない辺は保存しない)
        /// </summary>
        public void SetSizeFromEditor(PopupBaseEdit oEditor)
        {
            CustomPopupBase oPopup = oEditor as CustomPopupBase;
            if (oPopup == null)
            {
                return;
            }
            // NaN means the popup has no fixed size on that side. In that case the previously
            // saved value is kept instead of being overwritten.
            if (!double.IsNaN(oPopup.PopupWidth) && oPopup.PopupWidth > 0)
            {
                this.PopUpWidth = oPopup.PopupWidth;
            }
            if (!double.IsNaN(oPopup.PopupHeight) && oPopup.PopupHeight > 0)
            {
                this.PopUpHeight = oPopup.PopupHeight;
            }
        }
    }
}
