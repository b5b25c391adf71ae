namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Windows
{
    /// <summary>
    /// ウィンドウ（プリンタ一覧のメインウィンドウ）の管理クラス
    /// </summary>
    public class WindowManager
    {
        /// <summary>
        /// メインウィンドウ（起動時に作成し、閉じるまで非表示でも保持する）
        /// </summary>
        public UI.Main Main { get; private set; }

        /// <summary>
        /// メインウィンドウが表示されているか
        /// </summary>
        public bool IsMainVisible
        {
            // False before InitializeMain and while the window exists but is hidden.
            get { return this.Main != null && this.Main.IsVisible; }
        }

        /// <summary>
        /// メインウィンドウを作成する
        /// </summary>
        public UI.Main InitializeMain()
        {
            // Each call creates a new window and replaces the one held.
            this.Main = new UI.Main();
            return this.Main;
        }

        /// <summary>
        /// メインウィンドウを表示する
        /// </summary>
        public void ShowMain()
        {
            // Creates the window on first use, so ShowMain works without an earlier
            // InitializeMain.
            if (this.Main == null)
            {
                this.InitializeMain();
            }
            this.Main.Show();
            this.Main.Activate();
        }
    }
}
