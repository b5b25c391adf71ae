/*
 * Decides when the preview's page navigation and standard zoom commands can run. Each handler
 * starts disabled and can enable its command only while the application status is Default.
 * Navigation also needs preview data and then takes the matching can-move flag from the preview
 * data parser. Standard zoom never asks the parser: it is always allowed in real-time preview, and
 * otherwise it needs preview data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5
{
    using TELRIVIA.MLV5.MLPresetPrint;
    using TELRIVIA.MLV5.Common;

    using TELRIVIA.MLV5.MLPresetPrint.Preview.UI.View;
    using TELRIVIA.MLV5.Common.Preview.UI.View;

    namespace MLPresetPrint.Preview.UI.View
    {
        using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;
        using EnumApplicationStatus = TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus;

        /// <summary>
        /// プレビュー用ビューモデルクラス
        /// </summary>
        public class PreviewViewModel : PreviewViewModelBase
        {
            /// <summary>
            /// ページ移動(先頭)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MoveTopPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                // Starting at false means that any other application status, or missing preview
                // data, leaves the command disabled.
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // Preview data is checked before PreviewDataParser is read, so the parser is
                    // consulted only when data exists.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMoveTop;
                }
            }
            /// <summary>
            /// ページ移動(前ページ)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MovePrevPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // For example, in Default status with data present, a parser reporting no
                    // earlier page keeps this command disabled.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMovePrevPage;
                }
            }
            /// <summary>
            /// ページ移動(前明細)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MovePrevDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // Detail moves use the parser's detail flags instead of its page flags, behind
                    // the same status and data checks.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMovePrevDetail;
                }
            }
            /// <summary>
            /// ページ移動(次明細)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MoveNextDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // Enabled only when the parser reports a following detail; otherwise the false
                    // set above remains.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMoveNextDetail;
                }
            }
            /// <summary>
            /// ページ移動(次ページ)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MoveNextPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // The result is the parser's next-page flag, so on the last page the command
                    // stays disabled.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMoveNextPage;
                }
            }
            /// <summary>
            /// ページ移動(最終ページ)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void MoveLastPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                e.CanExecute = false;
                // アプリがNormal_Printで印字データがある
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                    Manager.Preview.HasPreviewData)
                {
                    // Moving to the last page is gated by the parser's own flag, independent of
                    // the next-page flag.
                    e.CanExecute = Manager.Preview.PreviewDataParser.CanMoveLast;
                }
            }
            /// <summary>
            /// 拡大縮小(標準)コマンドの実行可能有無制御
            /// </summary>
            /// <param name="sender">処理対象オブジェクト</param>
            /// <param name="e">イベントデータ</param>
            protected override void ZoomStandardCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                // Unlike navigation, zoom never reads the parser, and only the application status
                // and preview type decide it.
                e.CanExecute = false;

                // アプリがNormal_Printで
                if (Manager.App.ApplicationStatus == EnumApplicationStatus.Default)
                {
                    // 既定値の場合のみ
                    if (PreviewType == EnumPreviewType.RealTime)
                    {
                        // Real-time preview enables standard zoom even without preview data, and
                        // the return skips the data check below.
                        e.CanExecute = true;
                        return;
                    }

                    //印字データが存在する場合にコマンドを実行可能とする
                    e.CanExecute = Manager.Preview.HasPreviewData;
                }
            }
        }
    }
}
