/*
 * Holds the three preview commands of the main screen's Edit ribbon tab: manual preview, real-time
 * page step and preview cancel. The constructor creates each one as a RibbonCommand that pairs an
 * execute handler with a can-execute check, stores it in a dependency property the ribbon can bind
 * to, and adds it to the inherited Commands collection. The checks read the App and Preview
 * managers. Manual and real-time need a maintenance mode, Default status and a matching preview
 * type, while cancel needs a maintenance mode and RunningPreview status, so cancel is never
 * enabled together with the other two. Each execute handler asks its own command's CanExecute
 * again before calling the preview manager.
 */
using DevExpress.Xpf.Ribbon;
using TELRIVIA.MLV5.Common.Windows;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    /// <summary>
    /// メイン画面「編集」タブ用のコマンドの処理を担当するクラスです。
    /// </summary>
    public class MainRibbonEditCmd : MainCmdBase
    {
        #region -Property-

        #region -MainCmdPreviewInitialize() プレビュー処理用
        /// <summary>
        /// プレビュー処理用
        /// </summary>
        private void MainCmdPreviewInitialize()
        {

            // Each command pairs its handler with the check that gates it; both are private
            // methods of this class.
            this.PreviewManualCommand =
                new RibbonCommand(this.PreviewManualExecute, this.PreviewManualCanExecute);

            // The command is added to the inherited Commands collection as well as stored in its
            // property.
            this.Commands.Add(this.PreviewManualCommand);


            this.PreviewRealtimeOpenPageCommand =
                new RibbonCommand(this.PreviewRealtimeOpenPageExecute, this.PreviewRealtimeOpenPageCanExecute);

            this.Commands.Add(this.PreviewRealtimeOpenPageCommand);


            this.PreviewCancelCommand =
                new RibbonCommand(this.PreviewCancelExecute, this.PreviewCancelCanExecute);

            this.Commands.Add(this.PreviewCancelCommand);
        }
        #endregion


        #region +PreviewManualCommand 手動印刷コマンドを取得または設定します。
        /// <summary>
        /// 手動印刷コマンドを取得または設定します。
        /// </summary>
        public RibbonCommand PreviewManualCommand
        {
            get
            {
                // Returns null until MainCmdPreviewInitialize has stored a command; the cast also
                // gives null for a value of another type.
                return this.GetValue(PreviewManualCommandProperty) as RibbonCommand;
            }
            set
            {
                this.SetValue(PreviewManualCommandProperty, value);
            }
        }
        /// <summary>
        /// 依存関係プロパティ「PreviewManualCommand」
        /// </summary>
        public static readonly DependencyProperty PreviewManualCommandProperty =
            DependencyProperty.Register("PreviewManualCommand", typeof(RibbonCommand), typeof(MainRibbonEditCmd));
        #endregion

        #region +PreviewRealtimeOpenPageCommand リアルタイム印刷（ページずらし）コマンドを取得または設定します。
        /// <summary>
        /// リアルタイム印刷（ページずらし）コマンドを取得または設定します。
        /// </summary>
        public RibbonCommand PreviewRealtimeOpenPageCommand
        {
            get
            {
                return this.GetValue(PreviewRealtimeOpenPageCommandProperty) as RibbonCommand;
            }
            set
            {
                this.SetValue(PreviewRealtimeOpenPageCommandProperty, value);
            }
        }
        /// <summary>
        /// 依存関係プロパティ「PreviewRealtimeOpenPageCommand」
        /// </summary>
        public static readonly DependencyProperty PreviewRealtimeOpenPageCommandProperty =
            DependencyProperty.Register("PreviewRealtimeOpenPageCommand", typeof(RibbonCommand), typeof(MainRibbonEditCmd));
        #endregion

        #region +PreviewCancelCommand プレビュー取消コマンドを取得または設定します。
        /// <summary>
        /// プレビュー取消コマンドを取得または設定します。
        /// </summary>
        public RibbonCommand PreviewCancelCommand
        {
            get
            {
                return this.GetValue(PreviewCancelCommandProperty) as RibbonCommand;
            }
            set
            {
                this.SetValue(PreviewCancelCommandProperty, value);
            }
        }
        /// <summary>
        /// 依存関係プロパティ「PreviewCancelCommand」
        /// </summary>
        public static readonly DependencyProperty PreviewCancelCommandProperty =
            DependencyProperty.Register("PreviewCancelCommand", typeof(RibbonCommand), typeof(MainRibbonEditCmd));
        #endregion
        #endregion

        #region -Method-

        #region -プレビュー処理用

        #region #PreviewManualCanExecute() 手動印刷コマンド実行前に発生するイベントハンドラ
        /// <summary>
        /// 手動印刷コマンド実行前に発生するイベントハンドラ
        /// </summary>
        /// <returns>true:実行する false:実行しない</returns>
        private bool PreviewManualCanExecute()
        {
            // The manual command is enabled only when all of these hold: the App manager exists,
            // the mode is PresetSortMaintenance or PresetLayoutMaintenance, the status is Default, the
            // preview manager has a view model, and the preview type is DirectPreview.
            if ((MLV5.MLPresetMaintenance.Manager.App == null))
            {
                return false;
            }

            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case App.EnumOperationMode.PresetSortMaintenance:
                case App.EnumOperationMode.PresetLayoutMaintenance:
                    break;
                default:
                    return false;
            }

            if (MLV5.MLPresetMaintenance.Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                return false;
            }

            // A missing preview manager or view model disables the command instead of throwing.
            if (!(MLV5.MLPresetMaintenance.Manager.Preview != null && MLV5.MLPresetMaintenance.Manager.Preview.ViewModel != null))
            {
                return false;
            }

            // Requires the Manual preview type. The real-time command below requires RealTime, so
            // at most one of the two is enabled at a time.
            if (MLV5.MLPresetMaintenance.Manager.Preview.ViewModel.PreviewType != Common.Preview.EnumPreviewType.Manual)
            {
                return false;
            }


            return true;
        }
        #endregion

        #region #PreviewManualExecute(object oParameter) 手動印刷コマンドの実行時のイベントハンドラ
        /// <summary>
        /// 手動印刷コマンドの実行時のイベントハンドラ
        /// </summary>
        /// <param name="oParameter">未使用</param>
        private void PreviewManualExecute(object oParameter)
        {
            // The check is repeated at execution time, so nothing runs if the conditions no longer
            // hold when the command is invoked.
            if (!this.PreviewManualCommand.CanExecute(null))
            {
                return;
            }

            // Preview is non-null here because the check above required it.
            MLV5.MLPresetMaintenance.Manager.Preview.PreviewManualStart();
        }
        #endregion


        #region #PreviewRealtimeOpenPageCanExecute() リアルタイム印刷（ページずらし）コマンド実行前に発生するイベントハンドラ
        /// <summary>
        /// リアルタイム印刷（ページずらし）コマンド実行前に発生するイベントハンドラ
        /// </summary>
        /// <returns>true:実行する false:実行しない</returns>
        private bool PreviewRealtimeOpenPageCanExecute()
        {

            if ((MLV5.MLPresetMaintenance.Manager.App == null))
            {
                return false;
            }

            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case App.EnumOperationMode.PresetSortMaintenance:
                case App.EnumOperationMode.PresetLayoutMaintenance:
                    break;
                default:
                    return false;
            }

            if (MLV5.MLPresetMaintenance.Manager.App.ApplicationStatus != App.EnumApplicationStatus.Default)
            {
                return false;
            }

            if (!(MLV5.MLPresetMaintenance.Manager.Preview != null && MLV5.MLPresetMaintenance.Manager.Preview.ViewModel != null))
            {
                return false;
            }

            // Only the RealTime preview type passes, which keeps this command apart from the
            // manual one.
            if (MLV5.MLPresetMaintenance.Manager.Preview.ViewModel.PreviewType != Common.Preview.EnumPreviewType.RealTime)
            {
                return false;
            }


            return true;
        }
        #endregion

        #region #PreviewRealtimeOpenPageExecute(object oParameter) リアルタイム印刷（ページずらし）コマンドの実行時のイベントハンドラ
        /// <summary>
        /// リアルタイム印刷（ページずらし）コマンドの実行時のイベントハンドラ
        /// </summary>
        /// <param name="oParameter">未使用</param>
        private void PreviewRealtimeOpenPageExecute(object oParameter)
        {
            // Same re-check as the manual command before acting.
            if (!this.PreviewRealtimeOpenPageCommand.CanExecute(null))
            {
                return;
            }

            // The page step itself is done by the preview manager's PreviewRealtimeOpenClosePage.
            MLV5.MLPresetMaintenance.Manager.Preview.PreviewRealtimeOpenClosePage();
        }
        #endregion


        #region #PreviewCancelCanExecute() プレビュー取消コマンド実行前に発生するイベントハンドラ
        /// <summary>
        /// プレビュー取消コマンド実行前に発生するイベントハンドラ
        /// </summary>
        /// <returns>true:実行する false:実行しない</returns>
        private bool PreviewCancelCanExecute()
        {
            if ((MLV5.MLPresetMaintenance.Manager.App == null))
            {
                return false;
            }

            switch (MLV5.MLPresetMaintenance.Manager.App.OperationMode)
            {
                case App.EnumOperationMode.PresetSortMaintenance:
                case App.EnumOperationMode.PresetLayoutMaintenance:
                    break;
                default:
                    return false;
            }

            // Cancel works the other way from the two commands above: it needs a preview to be
            // running, not Default status, and it does not look at the Preview manager or the
            // preview type.
            if (MLV5.MLPresetMaintenance.Manager.App.ApplicationStatus == App.EnumApplicationStatus.RunningPreview)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region #PreviewCancelExecute(object oParameter) プレビュー取消コマンドの実行時のイベントハンドラ
        /// <summary>
        /// プレビュー取消コマンドの実行時のイベントハンドラ
        /// </summary>
        /// <param name="oParameter">未使用</param>
        private void PreviewCancelExecute(object oParameter)
        {
            // Same re-check as the other execute handlers, so a cancel after the preview has ended
            // does nothing.
            if (!this.PreviewCancelCommand.CanExecute(null))
            {
                return;
            }

            // Reached only in a maintenance mode with RunningPreview status.
            MLV5.MLPresetMaintenance.Manager.Preview.PreviewCancel();
        }
        #endregion

        #endregion

        #endregion

        #region -Constractor-

        #region +MainRibbonEditCmd() コンストラクタ
        /// <summary>
        /// メイン画面「編集」タブ用のコマンドの処理を担当するクラスのコンストラクタです。
        /// </summary>
        public MainRibbonEditCmd()
        {
            // The commands exist as soon as the object is constructed, so bindings and the
            // Commands collection see them from the start.
            this.MainCmdPreviewInitialize();
        }
        #endregion

        #endregion
    }
}
