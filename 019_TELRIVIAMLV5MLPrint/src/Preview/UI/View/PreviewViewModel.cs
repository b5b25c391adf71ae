/*
 * Decides when the preview's page navigation and standard zoom commands are enabled. Each
 * CanExecute override starts disabled and enables only when the application is not offline, its
 * status is Default and preview data exists. Navigation then takes the preview data parser's
 * matching flag, while standard zoom is simply enabled.
 */
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Preview.UI.View;
using MLPrintManager = TELRIVIA.MLV5.MLPrint.Manager;

namespace TELRIVIA.MLV5.MLPrint.Preview.UI.View
{
    public class PreviewViewModel : PreviewViewModelBase
    {
        /// <summary>
        /// MoveTopPageCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MoveTopPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starting from false means any unmet condition leaves the command disabled; the value
            // is recomputed each time the command's state is queried, so it follows later changes
            // to mode, status or preview data.
            e.CanExecute = false;

            // Offline mode, any status other than Default, or missing preview data disables
            // navigation before the parser is consulted.
            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Once those conditions hold, the parser alone decides whether moving to the top
                // page is possible.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMoveTop;
            }
        }

        /// <summary>
        /// MovePrevPageCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MovePrevPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same gate as the other navigation commands; only the parser flag read afterwards
            // differs.
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // For example, online in Default status with preview data loaded, a false
                // CanMovePrevPage still leaves the command disabled.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMovePrevPage;
            }
        }

        /// <summary>
        /// MovePrevDetailCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MovePrevDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Under the shared gate, the parser's CanMovePrevDetail flag decides the result.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMovePrevDetail;
            }
        }
            
        /// <summary>
        /// MoveNextDetailCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MoveNextDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Detail navigation is gated the same way as page navigation and forwards
                // CanMoveNextDetail.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMoveNextDetail;
            }
        }

        /// <summary>
        /// MoveNextPageCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MoveNextPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Offline mode disables this even when CanMoveNextPage would be true, because the
                // parser is not consulted then.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMoveNextPage;
            }
        }

        /// <summary>
        /// MoveLastPageCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void MoveLastPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Enabled exactly when the parser reports CanMoveLast under the shared conditions.
                e.CanExecute = MLPrintManager.Preview.PreviewDataParser.CanMoveLast;
            }
        }

        /// <summary>
        /// ZoomStandardCommand가 실행 가능한 상태인지를 정의합니다.
        /// </summary>
        /// <param name="sender">Command 호출자</param>
        /// <param name="e">이벤트 데이터</param>
        protected override void ZoomStandardCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (MLPrintManager.App.OperationMode != App.EnumOperationMode.Offline 
                && MLPrintManager.App.ApplicationStatus == App.EnumApplicationStatus.Default
                && MLPrintManager.Preview.HasPreviewData == true)
            {
                // Standard zoom needs no parser flag; once preview data exists while online in
                // Default status, it is always available.
                e.CanExecute = true;
            }
        }
    }
}
