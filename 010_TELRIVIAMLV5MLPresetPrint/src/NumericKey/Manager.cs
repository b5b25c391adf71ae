/*
 * Builds the numeric keypad's view model and, when the application creates UI elements, also its
 * view, key bindings and the two input handlers for function keys and digits. InitializeNumericKey
 * copies the key layout and action pattern from the option data, and InitializeEvents ties the
 * keypad's enabled state to the application status. CreateUIElement has to run before any status
 * change, because the status handler uses the view model without a null check.
 */
using TELRIVIA.MLV5.MLPresetPrint.App;
using TELRIVIA.MLV5.MLPresetPrint.NumericKey.Input;

namespace TELRIVIA.MLV5.MLPresetPrint.NumericKey
{
    /// <summary>
    /// テンキー管理クラス
    /// </summary>
    public class Manager : Common.NumericKey.ManagerBase
    {
        #region Public Methods

        /// <summary>
        /// ユーザインタフェース要素の作成
        /// </summary>
        public override void CreateUIElement()
        {
            // 共通ViewModelの作成
            this.ViewModel = new Common.NumericKey.UI.View.NumericKeyViewModel();

            // The view model is created even when no UI is built, so settings and status changes
            // still have an object to update; only the view and the handlers depend on this flag.
            if (!MLPresetPrint.Manager.App.IsCreateUIElement)
                return;

            // テンキーViewの作成
            this.NumericKeyView = new Common.NumericKey.UI.View.NumericKeyView() { DataContext = this.ViewModel };

            // NumericKeyViewにキーバインディングを設定
            this.ViewModel.SetCommandBindings(this.NumericKeyView);

            // アクセラリーに文字入力で処理させる設定
            this.ViewModel.InputKeyAction = new Input.InputKeyAction();

            // アクセラリーに数値入力で処理させる設定
            this.ViewModel.InputKeyNumber = new Input.InputKeyNumber();
        }

        /// <summary>
        /// イベントの初期化
        /// </summary>
        public void InitializeEvents()
        {
            // After this call, every application status change updates the keypad's enabled state.
            MLPresetPrint.Manager.App.StatusChanged += new MLPresetPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);
        }

        /// <summary>
        /// テンキーの初期化
        /// </summary>
        public void InitializeNumericKey()
        {
            // Before CreateUIElement has run there is no view model, and the patterns are not
            // applied.
            if (this.ViewModel != null)
            {
                this.ViewModel.NumericKeyPattern = MLPresetPrint.Manager.App.OptionData.InputSettings.NumericKeyPattern;
                this.ViewModel.NumericKeyActionPattern = MLPresetPrint.Manager.App.OptionData.InputSettings.NumericKeyAction;
            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// アプリケーションの状態が変わったときに呼び出される
        /// </summary>
        /// <param name="eOldApplicationStatus">古いアプリケーションの状態</param>
        /// <param name="eNewApplicationStatus">新しいアプリケーションの状態</param>
        private void App_StatusChanged(App.EnumApplicationStatus eOldApplicationStatus, App.EnumApplicationStatus eNewApplicationStatus)
        {
            // The keypad is enabled only in the Default status; any other new status disables it,
            // whatever the old status was.
            this.ViewModel.IsEnabled = eNewApplicationStatus == App.EnumApplicationStatus.Default;
        }
        #endregion Private Methods
    }
}
