/*
 * Manages the date/time command for this application. The command is enabled only while the
 * application status is Default, both through IsCommandEnabled and through the view model's
 * IsEnabled, which is set on every StatusChanged. It also watches the date view model, copies
 * popup and dialog size changes into the app manager's window settings, and marks those settings
 * as edited. InitializeEvents needs the app manager to exist, and CreateUIElement reads it to
 * decide whether to hook the view model.
 */
using System.ComponentModel;
using TELRIVIA.MLV5.Common.Date;

namespace TELRIVIA.MLV5.MLPresetPrint.Date
{
    /// <summary>
    /// 時刻管理クラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Date.ManagerBase
    {
        #region 構築/消滅
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Manager()
            : base()
        {
            // Stays false until Initialize succeeds after base initialization.
            IsInitialized = false;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 時刻コマンドのEnabledを取得します。
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                // Returns false if the command state is queried before the app manager exists.
                if (MLPresetPrint.Manager.App == null)
                {
                    return false;
                }

                return (MLPresetPrint.Manager.App.ApplicationStatus == TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default);
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ビューモデル・ビューを作ります。
        /// </summary>
        public override void CreateUIElement()
        {
            base.CreateUIElement();

            // The property-change hook is attached only when the app manager reports that UI
            // elements are created; otherwise size changes are not tracked.
            if (MLPresetPrint.Manager.App.IsCreateUIElement)
            {
                DateView.ViewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
            }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="sError">[OUT]エラーメッセージ</param>
        /// <returns>[true]正常/[false]異常</returns>
        public override bool Initialize(out string sError)
        {
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            IsInitialized = true;

            return true;
        }

        /// <summary>
        /// イベントクラスを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // Subscribes to the app manager's StatusChanged, so the app manager must be created
            // before this is called.
            MLPresetPrint.Manager.App.StatusChanged += new TELRIVIA.MLV5.MLPresetPrint.App.Manager.StatusChangedEventHandler(App_StatusChanged);
        }
        #endregion

        #region イベントハンドラ(App)
        /// <summary>
        /// 状態が変更されました。
        /// </summary>
        /// <param name="eOldApplicationStatus">変化前のアプリケーション状態</param>
        /// <param name="eNewApplicationStatus">変化後のアプリケーション状態</param>
        private void App_StatusChanged(TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus eOldApplicationStatus, TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus eNewApplicationStatus)
        {
            // Only the new status matters: Default enables the date command's view model, and any
            // other status, such as RunningPrint, disables it.
            ViewModel.IsEnabled = (eNewApplicationStatus == TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default);
        }
        #endregion

        #region イベントハンドラ(ViewModel)
        /// <summary>
        /// bindingしたプロパティが変化した。
        /// </summary>
        /// <param name="sender">イベンド発生源</param>
        /// <param name="e">イベント引数</param>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Both the view and its view model are checked because each case reads
            // DateView.ViewModel for the new value.
            if (DateView == null)
            {
                return;
            }

            if (DateView.ViewModel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "PopupWidth":
                    // Each size case writes only when the stored value differs, so an unchanged
                    // size does not set IsEditing. For example, a PopupWidth notification carrying
                    // the width already stored leaves the settings untouched.
                    if (MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupWidth.Equals(DateView.ViewModel.PopupWidth) == true)
                    {
                        break;
                    }

                    MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupWidth = DateView.ViewModel.PopupWidth;
                    // IsEditing marks the window settings as changed only after a real size
                    // change.
                    MLPresetPrint.Manager.App.WindowSettings.IsEditing = true;
                    break;

                case "PopupHeight":
                    if (MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupHeight.Equals(DateView.ViewModel.PopupHeight) == true)
                    {
                        break;
                    }

                    MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupHeight = DateView.ViewModel.PopupHeight;
                    MLPresetPrint.Manager.App.WindowSettings.IsEditing = true;
                    break;

                case "DialogWidth":
                    if (MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogWidth.Equals(DateView.ViewModel.DialogWidth) == true)
                    {
                        break;
                    }

                    MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogWidth = DateView.ViewModel.DialogWidth;
                    MLPresetPrint.Manager.App.WindowSettings.IsEditing = true;
                    break;

                case "DialogHeight":
                    if (MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogHeight.Equals(DateView.ViewModel.DialogHeight) == true)
                    {
                        break;
                    }

                    MLPresetPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogHeight = DateView.ViewModel.DialogHeight;
                    MLPresetPrint.Manager.App.WindowSettings.IsEditing = true;
                    break;

                // Changes to any other view model property are ignored.
                default:
                    break;
            }
        }
        #endregion
    }
}
