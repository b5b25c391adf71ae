using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// ドッキング領域全体（DockLayoutManager）の動作設定。
    /// </summary>
    public class DockingWindowSettings
    {
        /// <summary>ドキュメントセレクタ（Ctrl+Tab）を許すか</summary>
        public bool AllowDocumentSelector { get; set; } = true;

        /// <summary>閉じたパネルのバーを表示する条件</summary>
        public ClosedPanelsBarVisibility ClosedPanelsBarVisibility { get; set; }

        /// <summary>子ウィンドウのリボン・バーをメインに統合する方法</summary>
        public MDIMergeStyle MDIMergeStyle { get; set; }

        /// <summary>フローティングパネルの表示方法</summary>
        public FloatingMode FloatingMode { get; set; }
    }
}
