namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// 表示メニュー用のコマンドクラス（各ペイン・キーガイダンス・ステータスバーの表示/非表示）
    /// </summary>
    public class MainRibbonViewCmd : MainCmdBase
    {
        /// <summary>
        /// MainRibbonViewCmdクラスの新しいインスタンスを初期化します。
        /// </summary>
        public MainRibbonViewCmd()
        {
            // This command only activates the pane and never closes it, unlike the other five.
            PresetDataViewCommand = new RibbonCommand(o => Manager.Window.ActivePresetDataWindow(), CanExecute);
            Commands.Add(PresetDataViewCommand);

            PreviewViewCommand = new RibbonCommand(o =>
            {
                // Each lambda reads the pane state when the command runs, not when it is
                // constructed.
                if (Manager.Window.IsPreviewViewPanelClosed) Manager.Window.ActivePrevieWindow();
                else Manager.Window.ClosePreviewWindow();
            }, CanExecute);
            Commands.Add(PreviewViewCommand);

            // The closed flag is read at run time and passed in, so ToggleListWindow does not
            // query the state itself.
            LayoutListViewCommand = new RibbonCommand(o => ToggleListWindow(EnumListWindow.LayoutList, Manager.Window.IsLayoutListViewPanelClosed), CanExecute);
            Commands.Add(LayoutListViewCommand);

            SortListViewCommand = new RibbonCommand(o => ToggleListWindow(EnumListWindow.SortList, Manager.Window.IsSortListViewPanelClosed), CanExecute);
            Commands.Add(SortListViewCommand);

            GuidanceViewCommand = new RibbonCommand(o =>
            {
                if (Manager.Window.IsKeyGuidanceVisible) Manager.Window.CloseGuidance();
                else Manager.Window.ShowGuidance();
            }, CanExecute);
            Commands.Add(GuidanceViewCommand);

            StatusViewCommand = new RibbonCommand(o =>
            {
                if (Manager.Window.IsStatusBarVisible) Manager.Window.CloseStatus();
                else Manager.Window.ShowStatus();
            }, CanExecute);
            Commands.Add(StatusViewCommand);
        }

        /// <summary>プリセットデータ一覧ペインを表示する</summary>
        public RibbonCommand PresetDataViewCommand { get; private set; }

        /// <summary>プレビューペインの表示/非表示</summary>
        public RibbonCommand PreviewViewCommand { get; private set; }

        /// <summary>レイアウトファイル一覧ペインの表示/非表示</summary>
        public RibbonCommand LayoutListViewCommand { get; private set; }

        /// <summary>ソートファイル一覧ペインの表示/非表示</summary>
        public RibbonCommand SortListViewCommand { get; private set; }

        /// <summary>キーガイダンスの表示/非表示</summary>
        public RibbonCommand GuidanceViewCommand { get; private set; }

        /// <summary>ステータスバーの表示/非表示</summary>
        public RibbonCommand StatusViewCommand { get; private set; }

        /// <summary>
        /// 表示の切り替えはメイン画面があれば常に行える
        /// </summary>
        private bool CanExecute()
        {
            // All six commands share this test. Window is never null once the Manager exists, so
            // in practice MainViewModel decides.
            return Manager.Window != null && Manager.Window.MainViewModel != null;
        }

        /// <summary>
        /// 一覧ペインの表示/非表示を切り替える
        /// </summary>
        private static void ToggleListWindow(EnumListWindow eListWindow, bool bIsClosed)
        {
            // A closed pane is activated; an open pane is closed.
            if (bIsClosed) Manager.Window.ActiveListWindow(eListWindow);
            else Manager.Window.CloseListWindow(eListWindow);
        }
    }
}
