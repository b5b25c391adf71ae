/*
 * Backs the ribbon's Home tab with eleven bindable RibbonCommand properties, grouped into preview,
 * print and setting regions. The constructor runs one initializer per region. Each initializer
 * pairs an execute handler with a can-execute predicate and adds the command to the inherited
 * Commands collection. The predicates read shared state from the Manager members: App status, the
 * Preview and Preset view models, File, Input and Print. A predicate returns false as soon as a
 * member it reads is null or a condition fails. Execute handlers re-test their own command and
 * then forward to the matching Manager.Preview, Manager.Print or Manager.Input method, so the
 * enabling rules live in the predicates.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.MLPresetPrint.App;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Follows the same property, predicate and handler pattern as the application-menu commands.
    /// Here the predicates depend on more state than application status alone.
    /// </summary>
    public class MainRibbonHomeCmd : MainCmdBase
    {
        #region preview

        // 预览 命令
        public static readonly DependencyProperty PreviewManualCommandProperty = DependencyProperty.Register("PreviewManualCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// As with the other registrations here, each property holds null until its region's
        /// initializer assigns it.
        /// </summary>
        public static readonly DependencyProperty PreviewRealtimeOpenPageCommandProperty = DependencyProperty.Register("PreviewRealtimeOpenPageCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PreviewCancelCommandProperty = DependencyProperty.Register("PreviewCancelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));

        /// <summary>
        /// PreviewRealtimeOpenPageCommand is wired to the PrintRealtimeOpenPage handlers rather
        /// than handlers named after the command. Changes to that command belong in those two
        /// methods.
        /// </summary>
        private void MainCmdPreviewInitialize()
        {
            PreviewManualCommand = new RibbonCommand(PreviewManualExecute,
                                                     PreviewManualCanExecute);
            Commands.Add(PreviewManualCommand);

            PreviewRealtimeOpenPageCommand = new RibbonCommand(PrintRealtimeOpenPageExecute,
                                                     PrintRealtimeOpenPageCanExecute);
            Commands.Add(PreviewRealtimeOpenPageCommand);

            PreviewCancelCommand = new RibbonCommand(PreviewCancelExecute,
                                                     PreviewCancelCanExecute);
            Commands.Add(PreviewCancelCommand);
        }

        #region Preview

        /// <summary>
        /// Wrapper over the dependency property. The other ten command properties in this class
        /// repeat the same shape.
        /// </summary>
        public RibbonCommand PreviewManualCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PreviewManualCommandProperty);
            }
            set
            {
                SetValue(PreviewManualCommandProperty,
                         value);
            }
        }

        public RibbonCommand PreviewRealtimeOpenPageCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PreviewRealtimeOpenPageCommandProperty);
            }
            set
            {
                SetValue(PreviewRealtimeOpenPageCommandProperty,
                         value);
            }
        }

        public RibbonCommand PreviewCancelCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PreviewCancelCommandProperty);
            }
            set
            {
                SetValue(PreviewCancelCommandProperty,
                         value);
            }
        }

        /// <summary>
        /// Manual preview requires the Default status and a preview view model in Manual mode. The
        /// realtime predicate below makes the same checks but requires RealTime instead. Because
        /// PreviewType holds one value, at most one of the two commands is enabled at a time.
        /// </summary>
        private bool PreviewManualCanExecute()
        {
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
                return false;

            if (Manager.Preview == null)
                return false;
            if (Manager.Preview.ViewModel == null)
                return false;
            if (Manager.Preview.ViewModel.PreviewType != EnumPreviewType.Manual)
                return false;

            return true;
        }

        private void PreviewManualExecute(object oParameter)
        {
            if (!PreviewManualCommand.CanExecute(null))
                return;

            Manager.Preview.PreviewManualStart();
        }

        /// <summary>
        /// Identical to the manual predicate except for the preview type. A null Preview or
        /// ViewModel disables the command rather than throwing.
        /// </summary>
        private bool PrintRealtimeOpenPageCanExecute()
        {
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
                return false;

            if (Manager.Preview == null)
                return false;
            if (Manager.Preview.ViewModel == null)
                return false;
            if (Manager.Preview.ViewModel.PreviewType != EnumPreviewType.RealTime)
                return false;

            return true;
        }

        private void PrintRealtimeOpenPageExecute(object oParameter)
        {
            if (!PreviewRealtimeOpenPageCommand.CanExecute(null))
                return;

            Manager.Preview.PreviewRealtimeOpenClosePage();
        }

        /// <summary>
        /// Enabled only in RunningPreview. Both preview-start commands require Default, so they are
        /// disabled whenever cancel is available.
        /// </summary>
        private bool PreviewCancelCanExecute()
        {
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.RunningPreview)
                return false;

            return true;
        }

        private void PreviewCancelExecute(object oParameter)
        {
            if (!PreviewCancelCommand.CanExecute(null))
                return;

            Manager.Preview.PreviewCancel();
        }

        #endregion Preview

        #endregion preview

        #region print

        // 打印 命令
        public static readonly DependencyProperty SelectPrinterCommandProperty = DependencyProperty.Register("SelectPrinterCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// These print command properties start null until MainCmdPrintInitialize assigns them.
        /// </summary>
        public static readonly DependencyProperty PrintCallCommandProperty = DependencyProperty.Register("PrintCallCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PrintReservationCommandProperty = DependencyProperty.Register("PrintReservationCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty PrintCancelCommandProperty = DependencyProperty.Register("PrintCancelCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));

        /// <summary>
        /// Like the other initializers, it sets each property before adding the command. Its
        /// handlers read the property back to re-test CanExecute.
        /// </summary>
        private void MainCmdPrintInitialize()
        {
            SelectPrinterCommand = new RibbonCommand(SelectPrinterExecute,
                                                     SelectPrinterCanExecute);
            Commands.Add(SelectPrinterCommand);

            PrintCallCommand = new RibbonCommand(PrintCallExecute,
                                                 PrintCallCanExecute);
            Commands.Add(PrintCallCommand);

            PrintReservationCommand = new RibbonCommand(PrintReservationExecute,
                                                        PrintReservationCanExecute);
            Commands.Add(PrintReservationCommand);

            PrintCancelCommand = new RibbonCommand(PrintCancelExecute,
                                                   PrintCancelCanExecute);
            Commands.Add(PrintCancelCommand);
        }

        #region Print

        public RibbonCommand SelectPrinterCommand
        {
            get
            {
                return (RibbonCommand)GetValue(SelectPrinterCommandProperty);
            }
            set
            {
                SetValue(SelectPrinterCommandProperty, value);
            }
        }

        public RibbonCommand PrintCallCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PrintCallCommandProperty);
            }
            set
            {
                SetValue(PrintCallCommandProperty, value);
            }
        }

        public RibbonCommand PrintReservationCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PrintReservationCommandProperty);
            }
            set
            {
                SetValue(PrintReservationCommandProperty, value);
            }
        }

        public RibbonCommand PrintCancelCommand
        {
            get
            {
                return (RibbonCommand)GetValue(PrintCancelCommandProperty);
            }
            set
            {
                SetValue(PrintCancelCommandProperty, value);
            }
        }

        /// <summary>
        /// Choosing a printer ignores application status. It depends only on
        /// Manager.File.CanModifyLayoutSettings, the same test the layout, adjust and sequence
        /// setting commands use.
        /// </summary>
        private bool SelectPrinterCanExecute()
        {
            if (Manager.File == null)
                return false;

            return Manager.File.CanModifyLayoutSettings();
        }

        private void SelectPrinterExecute(object oParameter)
        {
            if (!SelectPrinterCommand.CanExecute(null))
                return;

            Manager.Print.SelectPrinter();
        }

        /// <summary>
        /// Printing the focused record needs four things: page view, a known focused-record status
        /// that is not New, and the Default status. With FocusedRecordStatus null (no focused
        /// record) the command is disabled. It is also disabled when the focused record's status is
        /// New.
        /// </summary>
        private bool PrintCallCanExecute()
        {
            if (Manager.Preset == null)
                return false;
            if (Manager.Preset.PresetDataViewModel == null)
                return false;
            if (Manager.Preset.PresetDataViewModel.DataViewType != EnumDataView.PageView)
                return false;
            if (!Manager.Preset.PresetDataViewModel.FocusedRecordStatus.HasValue)
                return false;
            if (Manager.Preset.PresetDataViewModel.FocusedRecordStatus.Value == EnumReserveRecordStatus.New)
                return false;
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void PrintCallExecute(object oParameter)
        {
            if (!PrintCallCommand.CanExecute(null))
                return;

            Manager.Print.PrintCallStart();
        }

        /// <summary>
        /// The focused-record test applies only when there are no reservations. With ReserveCount 3
        /// and nothing focused, the command is still enabled if the status is Default. With
        /// ReserveCount 0, it needs a focused record whose status is known and not New. Unlike
        /// PrintCall, it does not require page view.
        /// </summary>
        private bool PrintReservationCanExecute()
        {
            if (Manager.Preset == null)
                return false;
            if (Manager.Preset.PresetDataViewModel == null)
                return false;
            if (Manager.Preset.PresetDataViewModel.ReserveCount < 1)
            {
                if (!Manager.Preset.PresetDataViewModel.FocusedRecordStatus.HasValue)
                    return false;
                if (Manager.Preset.PresetDataViewModel.FocusedRecordStatus.Value == EnumReserveRecordStatus.New)
                    return false;
            }
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
                return false;

            return true;
        }

        private void PrintReservationExecute(object oParameter)
        {
            if (!PrintReservationCommand.CanExecute(null))
                return;

            Manager.Print.PrintReservationStart();
        }

        /// <summary>
        /// Delegates the decision to the print manager's own predicate. The message and device type
        /// it returns through out parameters are discarded; only the boolean is used.
        /// </summary>
        private bool PrintCancelCanExecute()
        {
            if (Manager.Print == null)
                return false;

            string sMessage;
            EnumDeviceType oDeviceType;
            return Manager.Print.PrintCancelCanExecute(out sMessage, out oDeviceType);
        }

        private void PrintCancelExecute(object oParameter)
        {
            if (!PrintCancelCommand.CanExecute(null))
                return;

            Manager.Print.PrintCancel();
        }

        #endregion Print

        #endregion print

        #region setting

        // 设定 命令
        public static readonly DependencyProperty SetLayoutPrintActionCommandProperty = DependencyProperty.Register("SetLayoutPrintActionCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        /// <summary>
        /// These setting command properties start null until MainCmdSettingInitialize assigns them.
        /// </summary>
        public static readonly DependencyProperty SetPrintAdjustCommandProperty = DependencyProperty.Register("SetPrintAdjustCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetSequenceCommandProperty = DependencyProperty.Register("SetSequenceCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
        public static readonly DependencyProperty SetSortPrintActionCommandProperty = DependencyProperty.Register("SetSortPrintActionCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));

        /// <summary>
        /// Adds the four setting commands after the print and preview ones, following the
        /// constructor's call order.
        /// </summary>
        private void MainCmdSettingInitialize()
        {
            SetLayoutPrintActionCommand = new RibbonCommand(SetLayoutPrintActionExecute,
                                                     SetLayoutPrintActionCanExecute);
            Commands.Add(SetLayoutPrintActionCommand);

            SetPrintAdjustCommand = new RibbonCommand(SetPrintAdjustExecute,
                                                      SetPrintAdjustCanExecute);
            Commands.Add(SetPrintAdjustCommand);

            SetSequenceCommand = new RibbonCommand(SetSequenceExecute,
                                                     SetSequenceCanExecute);
            Commands.Add(SetSequenceCommand);

            SetSortPrintActionCommand = new RibbonCommand(SetSortPrintActionExecute,
                          SetSortPrintActionCanExecute);
            Commands.Add(SetSortPrintActionCommand);
        }

        #region Setting

        public RibbonCommand SetLayoutPrintActionCommand
        {
            get
            {
                return (RibbonCommand)GetValue(SetLayoutPrintActionCommandProperty);
            }
            set
            {
                SetValue(SetLayoutPrintActionCommandProperty, value);
            }
        }

        public RibbonCommand SetPrintAdjustCommand
        {
            get
            {
                return (RibbonCommand)GetValue(SetPrintAdjustCommandProperty);
            }
            set
            {
                SetValue(SetPrintAdjustCommandProperty, value);
            }
        }

        public RibbonCommand SetSequenceCommand
        {
            get
            {
                return (RibbonCommand)GetValue(SetSequenceCommandProperty);
            }
            set
            {
                SetValue(SetSequenceCommandProperty, value);
            }
        }

        public RibbonCommand SetSortPrintActionCommand
        {
            get
            {
                return (RibbonCommand)GetValue(SetSortPrintActionCommandProperty);
            }
            set
            {
                SetValue(SetSortPrintActionCommandProperty, value);
            }
        }

        /// <summary>
        /// Besides the layout-modifiability test, it requires Manager.Input, the object its execute
        /// handler calls.
        /// </summary>
        private bool SetLayoutPrintActionCanExecute()
        {
            if (Manager.Input == null)
                return false;
            if (Manager.File == null)
                return false;

            return Manager.File.CanModifyLayoutSettings();
        }

        private void SetLayoutPrintActionExecute(object oParameter)
        {
            if (!SetLayoutPrintActionCommand.CanExecute(null))
                return;

            Manager.Input.SetLayoutPrintAction();
        }

        /// <summary>
        /// Shares SelectPrinter's gate. While layout settings cannot be modified, print adjustment
        /// is disabled, whatever the application status.
        /// </summary>
        private bool SetPrintAdjustCanExecute()
        {
            if (Manager.File == null)
                return false;

            return Manager.File.CanModifyLayoutSettings();
        }

        private void SetPrintAdjustExecute(object oParameter)
        {
            if (!SetPrintAdjustCommand.CanExecute(null))
                return;

            Manager.Print.SetPrintAdjust();
        }

        /// <summary>
        /// Same gate as print adjustment. The sequence setting follows layout-modifiability, not
        /// application status.
        /// </summary>
        private bool SetSequenceCanExecute()
        {
            if (Manager.File == null)
                return false;

            return Manager.File.CanModifyLayoutSettings();
        }

        private void SetSequenceExecute(object oParameter)
        {
            if (!SetSequenceCommand.CanExecute(null))
                return;

            Manager.Print.SetSequence();
        }

        /// <summary>
        /// Only for sort-type files. It needs the Default status, an Input that reports
        /// CanSetPrintAction, and a loaded MLFile whose FileType is Sort. Each null check comes
        /// before the member it guards is read, so a missing link returns false instead of
        /// throwing.
        /// </summary>
        private bool SetSortPrintActionCanExecute()
        {
            if (Manager.App == null)
                return false;
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
                return false;
            if (Manager.Input == null)
                return false;
            if (!Manager.Input.CanSetPrintAction)
                return false;
            if (Manager.File == null)
                return false;
            if (Manager.File.MLFile == null)
                return false;
            if (Manager.File.MLFile.FileType != EnumFileType.Sort)
                return false;

            return true;
        }

        private void SetSortPrintActionExecute(object oParameter)
        {
            if (!SetSortPrintActionCommand.CanExecute(null))
                return;

            Manager.Input.SetSortPrintAction();
        }

        #endregion Setting

        #endregion setting

        /// <summary>
        /// Fixes the order in which commands enter Commands: print first, then preview, then
        /// setting. This differs from the order of the regions in this file.
        /// </summary>
        public MainRibbonHomeCmd()
        {
            MainCmdPrintInitialize();
            MainCmdPreviewInitialize();
            MainCmdSettingInitialize();
        }
    }
}
