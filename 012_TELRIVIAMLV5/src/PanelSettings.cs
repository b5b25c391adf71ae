using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// ドッキングパネルの動作設定（メイン画面のビューモデルが持ち、パネルの同名プロパティにバインドする）。
    /// <para>既定値は DevExpress のパネルの既定値と同じ（すべて許可、ボタン表示）。</para>
    /// </summary>
    public class PanelSettings
    {
        /// <summary>コンテキストメニューを許すか</summary>
        public bool AllowContextMenu { get; set; } = true;

        /// <summary>閉じることを許すか</summary>
        public bool AllowClose { get; set; } = true;

        /// <summary>ドッキングを許すか</summary>
        public bool AllowDock { get; set; } = true;

        /// <summary>ドラッグを許すか</summary>
        public bool AllowDrag { get; set; } = true;

        /// <summary>フローティングを許すか</summary>
        public bool AllowFloat { get; set; } = true;

        /// <summary>自動的に隠すことを許すか</summary>
        public bool AllowHide { get; set; } = true;

        /// <summary>移動を許すか</summary>
        public bool AllowMove { get; set; } = true;

        /// <summary>閉じるボタンを表示するか</summary>
        public bool ShowCloseButton { get; set; } = true;

        /// <summary>ピン（自動的に隠す）ボタンを表示するか</summary>
        public bool ShowPinButton { get; set; } = true;

        /// <summary>自動的に隠したときに寄せる辺</summary>
        public AutoHideType AutoHideDockType { get; set; }
    }
}
