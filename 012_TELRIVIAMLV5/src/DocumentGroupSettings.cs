using DevExpress.Xpf.Docking;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// ドキュメントグループ（作業領域のタブ）の動作設定。パネル共通の設定にタブ関連の設定を加える。
    /// </summary>
    public class DocumentGroupSettings : PanelSettings
    {
        /// <summary>タブページの閉じるボタンを表示する場所</summary>
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }

        /// <summary>MDI の表示方法</summary>
        public MDIStyle MDIStyle { get; set; }

        /// <summary>コントロールボックスを表示するか</summary>
        public bool ShowControlBox { get; set; } = true;

        /// <summary>ドロップダウンボタンを表示するか</summary>
        public bool ShowDropDownButton { get; set; } = true;
    }
}
