using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    /// <summary>
    /// メイン画面の一つのドッキングパネルの動作設定（MainViewModel が既定値を持ち、Main のパネルがバインドする）
    /// </summary>
    public class PanelSettings
    {
        /// <summary>
        /// All flags start false, so a new instance allows nothing until it is set.
        /// </summary>
        public bool AllowContextMenu { get; set; }
        public bool AllowClose { get; set; }
        public bool AllowDock { get; set; }
        public bool AllowDrag { get; set; }
        public bool AllowFloat { get; set; }
        public bool AllowHide { get; set; }
        public bool AllowMove { get; set; }
        public bool ShowCloseButton { get; set; }
    }

    /// <summary>
    /// ドッキングマネージャ全体の設定
    /// </summary>
    public class DockingWindowSettings
    {
        /// <summary>
        /// These are plain properties with no change notification. Changes made after binding are
        /// not pushed to bound controls.
        /// </summary>
        public bool AllowDocumentSelector { get; set; }
        public ClosedPanelsBarVisibility ClosedPanelsBarVisibility { get; set; }
        public MDIMergeStyle MDIMergeStyle { get; set; }
        public FloatingMode FloatingMode { get; set; }
    }
}
