using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;

    /// <summary>
    /// 入力画面を設計する作業ウィンドウ。共通の入力画面ビュー(myInputView)を載せ、
    /// アクティブになるとオブジェクトバーと入力画面のリボンを出す。
    /// </summary>
    public partial class LayoutInputView : WorkWindowView
    {
        private readonly LayoutInputViewModel m_oViewModel = new LayoutInputViewModel();

        public LayoutInputView()
        {
            InitializeComponent();
            // Set after InitializeComponent. The view model is created with the view and is never
            // replaced.
            this.DataContext = m_oViewModel;
        }

        /// <summary>ビューモデル(リボンの作業ウィンドウコマンド)</summary>
        public LayoutInputViewModel ViewModel
        {
            get { return m_oViewModel; }
        }

        public override void OnActivated()
        {
            // Base activation runs first. Then the object bar and the input ribbon are shown for
            // this window.
            base.OnActivated();
            Manager.Input.ShowObjectBar(true);
            Manager.Input.ActiveChangedInputRibbon(this.ViewModel);
            // Selection may have changed while another window was active, so every command's
            // availability is checked again.
            m_oViewModel.AllCommandCanExecute();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Only the ribbon is removed here. The object bar is not hidden on deactivation.
            Manager.Input.DeActiveRibbon();
        }
    }
}
