using System;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// 入力画面の作業ウィンドウのリボンコマンド。各コマンドは入力マネージャの操作と可否につなぐ。
    /// 入力画面に無い操作(回転、グループ、デザインの表示設定など)は常に無効。
    /// </summary>
    public class LayoutInputViewModel : WorkWindowViewModelBase
    {
        /// <summary>
        /// Every command, including the disabled ones, is built through Create, so each one is also
        /// held in Commands. A command assigned any other way would be missing from that list.
        /// </summary>
        public LayoutInputViewModel()
        {
            CutCommand = Create(o => Manager.Input.CutObject(), () => Manager.Input.CanCutObject);
            CopyCommand = Create(o => Manager.Input.CopyObject(), () => Manager.Input.CanCopyObject);
            PasteCommand = Create(o => Manager.Input.PasteObject(), () => Manager.Input.CanPasteObject);
            DeleteCommand = Create(o => Manager.Input.RemoveObject(), () => Manager.Input.CanRemoveObject);
            SelectAllCommand = Create(o => Manager.Input.SelectAll(), () => Manager.Input.CanSelectAll);

            ArrangeAlignLeftCommand = Create(o => Manager.Input.AlignmentLeft(), () => Manager.Input.CanAlignmentLeft);
            ArrangeAlignCenterCommand = Create(o => Manager.Input.AlignmentHorizontalCenter(), () => Manager.Input.CanAlignmentHorizontalCenter);
            ArrangeAlignRightCommand = Create(o => Manager.Input.AlignmentRight(), () => Manager.Input.CanAlignmentRight);
            ArrangeAlignHorizontalEvenCommand = Create(o => Manager.Input.AlignmentHorizontalUniform(), () => Manager.Input.CanAlignmentHorizontalUniform);
            ArrangeAlignTopCommand = Create(o => Manager.Input.AlignmentTop(), () => Manager.Input.CanAlignmentTop);
            ArrangeAlignMiddleCommand = Create(o => Manager.Input.AlignmentVerticalCenter(), () => Manager.Input.CanAlignmentVerticalCenter);
            ArrangeAlignBottomCommand = Create(o => Manager.Input.AlignmentBottom(), () => Manager.Input.CanAlignmentBottom);
            ArrangeAlignVerticalEventCommand = Create(o => Manager.Input.AlignmentVerticalUniform(), () => Manager.Input.CanAlignmentVerticalUniform);
            ArrangeInpMoveToRowCommand = Create(o => Manager.Input.ArrangeInpMoveToRow(), () => Manager.Input.CanArrangeInpMoveToRow);
            ArrangeInpMoveToHeaderCommand = Create(o => Manager.Input.ArrangeInpMoveToHeader(), () => Manager.Input.CanArrangeInpMoveToHeader);

            SendToTopLayerCommand = Create(o => Manager.Input.SendToTopLayer(), () => Manager.Input.CanSendToTopLayer);
            SendToFrontLayerCommand = Create(o => Manager.Input.SendToFrontLayer(), () => Manager.Input.CanSendToFrontLayer);
            SendToBackLayerCommand = Create(o => Manager.Input.SendToBackLayer(), () => Manager.Input.CanSendToBackLayer);
            SendToLowestLayerCommand = Create(o => Manager.Input.SendToLowestLayer(), () => Manager.Input.CanSendToLowestLayer);

            ZoomUpCommand = Create(o => Manager.Input.ZoomUp(), () => Manager.Input.CanZoomUp);
            ZoomDownCommand = Create(o => Manager.Input.ZoomDown(), () => Manager.Input.CanZoomDown);
            ZoomDispSizeCommand = Create(o => Manager.Input.ShowAllObject(), () => Manager.Input.CanShowAllObject);
            // The zoom value comes from the command parameter. A null parameter converts to 0, and
            // a non-numeric string makes Convert.ToInt32 throw instead of calling UpdateZoom.
            ZoomSpecifiedCommand = Create(o => Manager.Input.UpdateZoom(Convert.ToInt32(o)), () => Manager.Input.CanUpdateZoom);
            // The fixed zoom presets share one can-execute check with the free zoom entry, so all
            // of them are enabled or disabled together.
            Zoom150Command = Create(o => Manager.Input.UpdateZoom(150), () => Manager.Input.CanUpdateZoom);
            Zoom125Command = Create(o => Manager.Input.UpdateZoom(125), () => Manager.Input.CanUpdateZoom);
            Zoom100Command = Create(o => Manager.Input.UpdateZoom(100), () => Manager.Input.CanUpdateZoom);
            Zoom75Command = Create(o => Manager.Input.UpdateZoom(75), () => Manager.Input.CanUpdateZoom);
            Zoom50Command = Create(o => Manager.Input.UpdateZoom(50), () => Manager.Input.CanUpdateZoom);

            // 入力画面には無い操作
            ArrangeLocationCommand = Disabled();
            // The ribbon still binds to these commands, so each one needs an instance. A null here
            // would leave the ribbon control with no command to query.
            CenterOfPaperEventCommand = Disabled();
            CenterOfHorizontalEventCommand = Disabled();
            CenterOfVerticalEventCommand = Disabled();
            CenterEventCommand = Disabled();
            SendToZOrderCommand = Disabled();
            SendToTopLayerParentCommand = Disabled();
            SendToLowestLayerParentCommand = Disabled();
            GroupParentCommand = Disabled();
            GroupCommand = Disabled();
            UnGroupCommand = Disabled();
            ZoomObjectCommand = Disabled();
            ArrangeRotateRight90Command = Disabled();
            ArrangeRotateLeft90Command = Disabled();
            ArrangeRotate180Command = Disabled();
            ArrangeRotateCommand = Disabled();
            DesignDispItemCommand = Disabled();
            DesignUnitExCommand = Disabled();
            DesignAngleCommand = Disabled();
            DesignAngle0Command = Disabled();
            DesignAngle90Command = Disabled();
            DesignAngle180Command = Disabled();
            DesignAngle270Command = Disabled();
        }

        /// <summary>
        /// Creates the command and registers it in Commands in one step, so no command can be
        /// created without being registered.
        /// </summary>
        private RibbonCommand Create(Action<object> oExecute, Func<bool> oCanExecute)
        {
            RibbonCommand oCommand = new RibbonCommand(oExecute, oCanExecute);
            Commands.Add(oCommand);
            return oCommand;
        }

        /// <summary>
        /// The can-execute check always returns false, so OnCommandDisable is not reached through a
        /// normal CanExecute check. The command is still registered like the others.
        /// </summary>
        private RibbonCommand Disabled()
        {
            return Create(OnCommandDisable, () => false);
        }
    }
}
