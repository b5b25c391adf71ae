using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// 入力線、比較線を除く入力項目のビューコントロールインターフェース
    /// </summary>
    public interface IInputViewControl
    {
        /// <summary>
        /// ヘッド行の状態を取得します。 (ヘッダ入力行であれば true)
        /// </summary>
        bool IsHead { get; }

        /// <summary>
        /// メインの状態を取得します。 (印字データであれば true)
        /// </summary>
        bool IsMain { get; }

        /// <summary>
        /// コントロールのデータを取得します。
        /// </summary>
        InputObject InputObject { get; }

        /// <summary>
        /// 内部で使っている依存関係は全てnullにする。
        /// </summary>
        void Dispose();
    }
}
