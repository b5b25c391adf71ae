/*
 * Gives an output command object an edit-mode view model whose print-condition, variable and
 * file-data checks all hand their work to the design manager. Each check passes either the whole
 * command data, the variable reference kind and number, or the file data, and it returns the
 * manager's result and message unchanged.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    /// <summary>
    /// 出力コマンドビューモデルを表すクラス
    /// </summary>
    public class CommandViewModel : CommandViewModelBase
    {
        #region コンストラクタ

        /// <summary>
        /// 出力コマンドビューモデルクラスの新しい インスタンスを生成します。
        /// </summary>
        /// <param name="oObjectData">出力コマンドデータ</param>
        public CommandViewModel(Command oObjectData) :
            base(oObjectData)
        {
            // Each instance starts in edit mode. This is set after the base constructor has taken
            // the command data.
            this.IsEditMode = true;
        }

        #endregion

        #region パブリック サブルーチン

        /// <summary>
        /// 印刷条件を確認します。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>結果</returns>
        public override bool CheckPrintCondition(out string sError)
        {
            return TELRIVIA.MLV5.MLDesign.Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }

        /// <summary>
        /// 変数データの情報を確認します。
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>結果</returns>
        public override bool CheckVariable(out string sError)
        {
            // Only the reference kind and number go to the manager, not the whole command, so the
            // result depends on those two values and on the manager's own state.
            return TELRIVIA.MLV5.MLDesign.Manager.Design.CheckVariable(this.MyData.VariableReference, this.MyData.VariableNumber, out sError);
        }

        /// <summary>
        /// ファイルデータの情報を確認します。
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>結果</returns>
        public override bool CheckFileData(out string sError)
        {
            return TELRIVIA.MLV5.MLDesign.Manager.Design.CheckFileData(this.MyData.FileData, out sError);
        }

        #endregion
    }
}
