using System;

namespace TELRIVIA.MLV5.MLSort.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;

    /// <summary>
    /// 入力画面の作業ウィンドウのリボンコマンド。各コマンドは入力マネージャの操作と可否につなぐ。
    /// </summary>
    public class LayoutInputViewModel : WorkWindowViewModelBase
    {
        public LayoutInputViewModel()
        {
            // Every action ignores its parameter. Availability is read from the input manager each
            // time a command is queried, not cached.
            CutCommand = Create(o => Manager.Input.CutObject(), () => Manager.Input.CanCutObject);
            CopyCommand = Create(o => Manager.Input.CopyObject(), () => Manager.Input.CanCopyObject);
            PasteCommand = Create(o => Manager.Input.PasteObject(), () => Manager.Input.CanPasteObject);
            DeleteCommand = Create(o => Manager.Input.RemoveObject(), () => Manager.Input.CanRemoveObject);
            SelectAllCommand = Create(o => Manager.Input.SelectAll(), () => Manager.Input.CanSelectAll);

            ArrangeAlignLeftCommand = Create(o => Manager.Input.AlignmentLeft(), () => Manager.Input.CanAlignmentLeft);
            ArrangeAlignCenterCommand = Create(o => Manager.Input.AlignmentHorizontalCenter(), () => Manager.Input.CanAlignmentHorizontalCenter);
            ArrangeAlignRightCommand = Create(o => Manager.Input.AlignmentRight(), () => Manager.Input.CanAlignmentRight);
            ArrangeAlignTopCommand = Create(o => Manager.Input.AlignmentTop(), () => Manager.Input.CanAlignmentTop);
            ArrangeAlignMiddleCommand = Create(o => Manager.Input.AlignmentVerticalCenter(), () => Manager.Input.CanAlignmentVerticalCenter);
            ArrangeAlignBottomCommand = Create(o => Manager.Input.AlignmentBottom(), () => Manager.Input.CanAlignmentBottom);
            SendToTopLayerCommand = Create(o => Manager.Input.SendToTopLayer(), () => Manager.Input.CanSendToTopLayer);
            SendToLowestLayerCommand = Create(o => Manager.Input.SendToLowestLayer(), () => Manager.Input.CanSendToLowestLayer);

            ZoomUpCommand = Create(o => Manager.Input.ZoomUp(), () => Manager.Input.CanZoomUp);
            ZoomDownCommand = Create(o => Manager.Input.ZoomDown(), () => Manager.Input.CanZoomDown);
            // Uses the fixed value 100 and is guarded by CanUpdateZoom, not by the step zoom
            // checks.
            Zoom100Command = Create(o => Manager.Input.UpdateZoom(100), () => Manager.Input.CanUpdateZoom);
        }

        /// <summary>
        /// Create adds each command to Commands. A command assigned without Create is left out of
        /// that list.
        /// </summary>
        private RibbonCommand Create(Action<object> oExecute, Func<bool> oCanExecute)
        {
            RibbonCommand oCommand = new RibbonCommand(oExecute, oCanExecute);
            Commands.Add(oCommand);
            return oCommand;
        }
    }
}
