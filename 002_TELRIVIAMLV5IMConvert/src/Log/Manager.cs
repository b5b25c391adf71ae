/*
 * Sets up the shared log manager for this tool: it keeps 2000 entries, always reports progress
 * output, and disables its menu command while the main conversion view is converting. It counts as
 * initialized only after the base initialization succeeds.
 */
using MLO = TELRIVIA.MLV5.Common;


namespace TELRIVIA.MLV5.IMConvert.Log
{
    /// <summary>
    /// フォームのログに関します。
    /// メニュー項目のコマンド処理を行います。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Log.ManagerBase
    {
        /// <summary>
        /// ログ管理者クラスのインスタンスを生成・初期化します。
        /// </summary>
        public Manager() : base()
        {
            // Stays false until Initialize gets success from the base class.
            this.IsInitialized = false;
        }

        /// <summary>
        /// ログの保持する件数を取得します。
        /// </summary>
        public override int LogMax { get { return 2000; } }

        /// <summary>
        /// メニュー項目のコマンドが実行可能かどうかを取得します。
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                try
                {
                    // Any exception while reading the status through the main window disables the
                    // command instead of propagating.
                    return !(TELRIVIA.MLV5.IMConvert.Manager.Window.Main.convertview.ViewModel.Status == MLO.App.EnumStatus.Convert);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 処理の経過や結果を出力するかどうかを取得します。
        /// </summary>
        public override bool IsCreatorOutput { get { return true; } }

        /// <summary>
        /// ログ管理オブジェクトの初期化を行います。
        /// </summary>
        /// <param name="sError">エラーメッセージ文字列。エラーがない場合は null を返します。</param>
        /// <returns>true:成功、false:失敗。</returns>
        public override bool Initialize(out string sError)
        {
            //  基本クラスの処理を実行する
            if (!base.Initialize(out sError)) { return false; }

            this.IsInitialized = true;
            return true;
        }
    }
}
