/*
 * Builds and wires the MLPrint number pad: it creates the view model and, when UI creation is on,
 * its view and the two key handlers. It loads the pad patterns from the input options and enables
 * the pad only while the application status is Default. CreateUIElement must run before
 * InitializeEvents, since the status handler uses the view model it creates.
 */
using TELRIVIA.MLV5.Common.NumericKey;
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using MLPrintManager = TELRIVIA.MLV5.MLPrint.Manager;

namespace TELRIVIA.MLV5.MLPrint.NumericKey
{
    public class Manager : ManagerBase
    {
        public Manager()
        {
        }

        /// <summary>
        /// Number Pad에 Enter Key Command가 실행되었는지에 대한 상태문자를 가져오거나 설정합니다.
        /// </summary>
        public bool IsEnterKeyPressed { get; set; } = false;

        public override void CreateUIElement()
        {
            #region Create Number Pad

            base.ViewModel = new NumericKeyViewModel();

            // Without UI creation only the view model exists; no view, command bindings or key
            // handlers are set.
            if (MLPrintManager.App.IsCreateUIElement)
            {
                base.NumericKeyView = new NumericKeyView();
                base.NumericKeyView.DataContext = base.ViewModel;
                base.ViewModel.SetCommandBindings(base.NumericKeyView);

                base.ViewModel.InputKeyAction = new TELRIVIA.MLV5.MLPrint.NumericKey.Input.InputKeyAction();
                base.ViewModel.InputKeyNumber = new TELRIVIA.MLV5.MLPrint.NumericKey.Input.InputKeyNumber();
            }
            #endregion
        }

        public void InitializeEvents()
        {
            MLPrintManager.App.StatusChanged += new TELRIVIA.MLV5.MLPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);
        }

        /// <summary>
        /// Number Pad를 초기화합니다.
        /// </summary>
        public void InitializeNumericKey()
        {

            if (base.ViewModel != null)
            {
                // Copies both pattern settings from the option data and does nothing when
                // CreateUIElement has not yet run.
                base.ViewModel.NumericKeyPattern = MLPrintManager.App.OptionData.InputSettings.NumericKeyPattern;
                base.ViewModel.NumericKeyActionPattern = MLPrintManager.App.OptionData.InputSettings.NumericKeyAction;
            }
        }

        private void App_StatusChanged(App.EnumOperationMode eOldOperationMode, App.EnumApplicationStatus eOldApplicationStatus, App.EnumOperationMode eNewOperationMode, App.EnumApplicationStatus eNewApplicationStatus)
        {
            // Any status other than Default disables the pad, whatever the operation mode is.
            if (eNewApplicationStatus == App.EnumApplicationStatus.Default)
            {
                base.ViewModel.IsEnabled = true;
            }
            else
            {
                base.ViewModel.IsEnabled = false;
            }
        }
    }
}
