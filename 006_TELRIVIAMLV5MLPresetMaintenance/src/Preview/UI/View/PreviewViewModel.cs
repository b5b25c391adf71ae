/*
 * Decides whether the preview's page navigation and standard-zoom commands can run. Each
 * navigation check starts from false and stays false while the operation mode is Closed, while the
 * application status is anything but Default, or while the preview manager has no data. Otherwise
 * it takes the matching Can* flag from the manager's PreviewDataParser. The HasPreviewData check
 * comes before that read because the parser property returns null when there is no data. Standard
 * zoom skips the data check in realtime mode.
 */
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Preview.UI.View;
using TELRIVIA.MLV5.MLPresetMaintenance.App;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preview.UI.View
{
    /// <summary>
    /// ViewModel
    /// </summary>
    public class PreviewViewModel: PreviewViewModelBase
    {
        #region 移動

        /// <summary>
        /// 先頭へ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveTopPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starting from false means every early return disables the command.
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            // Any status other than Default, such as RunningPreview, disables navigation.
            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            // Reached only after the data check, so the parser property is not null here.
            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMoveTop;
        }

        /// <summary>
        /// 前ページへ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MovePrevPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            // Page steps use the page-level flags, which are kept separate from the detail-level
            // flags used below.
            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMovePrevPage;
        }

        /// <summary>
        /// 前詳細へ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MovePrevDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            // Detail moves read CanMovePrevDetail and CanMoveNextDetail instead of the page flags.
            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMovePrevDetail;
        }

        /// <summary>
        /// 次詳細へ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveNextDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMoveNextDetail;
        }

        /// <summary>
        /// 次ページへ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveNextPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMoveNextPage;
        }

        /// <summary>
        /// 末尾へ移動可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveLastPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            if (!MLPresetMaintenance.Manager.Preview.HasPreviewData)
            {
                return;
            }

            // Top and last read CanMoveTop and CanMoveLast rather than the single-step page flags.
            e.CanExecute = MLPresetMaintenance.Manager.Preview.PreviewDataParser.CanMoveLast;
        }

        #endregion

        #region ズーム

        /// <summary>
        /// 標準に戻すのが可能か判定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ZoomStandardCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MLPresetMaintenance.Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                return;
            }

            if (MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                return;
            }

            // リアルタイム版
            if (this.PreviewType == Common.Preview.EnumPreviewType.RealTime)
            {
                // In realtime mode, standard zoom is allowed even with no preview data.
                e.CanExecute = true;
            }
            // 手動版
            else
            {
                // In manual mode, standard zoom requires preview data.
                e.CanExecute = MLPresetMaintenance.Manager.Preview.HasPreviewData;
            }
        }
        #endregion
    }
}
