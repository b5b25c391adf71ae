/*
 * Exposes a set of RibbonCommand slots as WPF dependency properties that XAML bindings can target
 * and callers can fill with concrete commands. Each property is registered once, at type
 * initialization, with WorkWindowView as owner type and no metadata, so it is null on every
 * instance until something sets it. Two refresh methods call UpdateCanExecute on fixed subsets:
 * the seven SendTo commands and eight of the zoom commands. Those properties must be assigned
 * before either method runs. A can/execute pair that does nothing is also provided.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// GetValue and SetValue reach this class through MainCmdBase, so every property below is
    /// stored in the WPF property system rather than in ordinary fields.
    /// </summary>
    public class WorkWindowViewModelBase : MainCmdBase
    {
        // Constructor For Design
        public WorkWindowViewModelBase()
        {
        }

        /// <summary>
        //  Property
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty
            = DependencyProperty.Register("CutCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        /// <summary>
        /// The CLR wrapper is only a convenience: WPF bindings and XAML read and write through
        /// GetValue and SetValue directly, so logic added to this getter or setter would be skipped
        /// for them. The same holds for every wrapper below.
        /// </summary>
        public RibbonCommand CutCommand
        {
            // GetValue returns the local value if one was set, otherwise the registered default,
            // which is null because no metadata was given; the cast accepts null.
            get { return (RibbonCommand)GetValue(CutCommandProperty); }
            // SetValue raises the dependency property change notification that bindings listen to,
            // so a command assigned after the view is bound still reaches the binding.
            set { SetValue(CutCommandProperty, value); }
        }

        /// <summary>
        /// Each registration pairs a name with WorkWindowView as owner type. Registering the same
        /// name twice for one owner throws during type initialization, so a new command name must
        /// be unique among all registrations on WorkWindowView.
        /// </summary>
        public static readonly DependencyProperty CopyCommandProperty
            = DependencyProperty.Register("CopyCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        /// <summary>
        /// Because the property type is registered as RibbonCommand, SetValue rejects a value of
        /// another type with ArgumentException instead of storing it.
        /// </summary>
        public RibbonCommand CopyCommand
        {
            get { return (RibbonCommand)GetValue(CopyCommandProperty); }
            set { SetValue(CopyCommandProperty, value); }
        }

        /// <summary>
        /// Static readonly fields initialize once, in declaration order, before the class is first
        /// used. A Register call that throws here would surface as TypeInitializationException on
        /// any later access to the class.
        /// </summary>
        public static readonly DependencyProperty PasteCommandProperty
            = DependencyProperty.Register("PasteCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        /// <summary>
        /// Values live per instance in the property system: setting PasteCommand on one view model
        /// leaves other instances at their own values or at null.
        /// </summary>
        public RibbonCommand PasteCommand
        {
            get { return (RibbonCommand)GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        /// <summary>
        /// DeleteCommand and SelectAllCommand, like the edit commands above them, are refreshed by
        /// neither UpdateCanSendTo nor UpdateCanZoom.
        /// </summary>
        public static readonly DependencyProperty DeleteCommandProperty
            = DependencyProperty.Register("DeleteCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DeleteCommand
        {
            get { return (RibbonCommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public static readonly DependencyProperty SelectAllCommandProperty
            = DependencyProperty.Register("SelectAllCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SelectAllCommand
        {
            get { return (RibbonCommand)GetValue(SelectAllCommandProperty); }
            set { SetValue(SelectAllCommandProperty, value); }
        }

        /// <summary>
        /// The registered name string must match the wrapper name, because binding paths resolve by
        /// that string. ArrangeLocationCommand and every later pair keep this match, including
        /// names such as ArrangeAlignVerticalEventCommand.
        /// </summary>
        public static readonly DependencyProperty ArrangeLocationCommandProperty
            = DependencyProperty.Register("ArrangeLocationCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeLocationCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeLocationCommandProperty); }
            set { SetValue(ArrangeLocationCommandProperty, value); }
        }
    
        /// <summary>
        /// The alignment commands from here down to ArrangeAlignVerticalEventCommand are plain
        /// slots; no method in this class refreshes them.
        /// </summary>
        public static readonly DependencyProperty ArrangeAlignLeftCommandProperty
            = DependencyProperty.Register("ArrangeAlignLeftCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignLeftCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignLeftCommandProperty); }
            set { SetValue(ArrangeAlignLeftCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignRightCommandProperty
            = DependencyProperty.Register("ArrangeAlignRightCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignRightCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignRightCommandProperty); }
            set { SetValue(ArrangeAlignRightCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignCenterCommandProperty
            = DependencyProperty.Register("ArrangeAlignCenterCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignCenterCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignCenterCommandProperty); }
            set { SetValue(ArrangeAlignCenterCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignHorizontalEvenCommandProperty
            = DependencyProperty.Register("ArrangeAlignHorizontalEvenCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignHorizontalEvenCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignHorizontalEvenCommandProperty); }
            set { SetValue(ArrangeAlignHorizontalEvenCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignTopCommandProperty
            = DependencyProperty.Register("ArrangeAlignTopCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignTopCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignTopCommandProperty); }
            set { SetValue(ArrangeAlignTopCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignBottomCommandProperty
            = DependencyProperty.Register("ArrangeAlignBottomCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignBottomCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignBottomCommandProperty); }
            set { SetValue(ArrangeAlignBottomCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignMiddleCommandProperty
            = DependencyProperty.Register("ArrangeAlignMiddleCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignMiddleCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignMiddleCommandProperty); }
            set { SetValue(ArrangeAlignMiddleCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeAlignVerticalEventCommandProperty
            = DependencyProperty.Register("ArrangeAlignVerticalEventCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeAlignVerticalEventCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeAlignVerticalEventCommandProperty); }
            set { SetValue(ArrangeAlignVerticalEventCommandProperty, value); }
        }

        /// <summary>
        /// The CenterOf commands carry the Event suffix in both the registered name and the wrapper
        /// name, so a binding must use the full name, for example CenterOfPaperEventCommand.
        /// </summary>
        public static readonly DependencyProperty CenterOfPaperEventCommandProperty
            = DependencyProperty.Register("CenterOfPaperEventCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand CenterOfPaperEventCommand
        {
            get { return (RibbonCommand)GetValue(CenterOfPaperEventCommandProperty); }
            set { SetValue(CenterOfPaperEventCommandProperty, value); }
        }

        public static readonly DependencyProperty CenterOfHorizontalEventCommandProperty
            = DependencyProperty.Register("CenterOfHorizontalEventCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand CenterOfHorizontalEventCommand
        {
            get { return (RibbonCommand)GetValue(CenterOfHorizontalEventCommandProperty); }
            set { SetValue(CenterOfHorizontalEventCommandProperty, value); }
        }

        public static readonly DependencyProperty CenterOfVerticalEventCommandProperty
            = DependencyProperty.Register("CenterOfVerticalEventCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand CenterOfVerticalEventCommand
        {
            get { return (RibbonCommand)GetValue(CenterOfVerticalEventCommandProperty); }
            set { SetValue(CenterOfVerticalEventCommandProperty, value); }
        }

        public static readonly DependencyProperty CenterEventCommandProperty
            = DependencyProperty.Register("CenterEventCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand CenterEventCommand
        {
            get { return (RibbonCommand)GetValue(CenterEventCommandProperty); }
            set { SetValue(CenterEventCommandProperty, value); }
        }

        /// <summary>
        /// SendToZOrderCommand is the first of the seven SendTo commands that UpdateCanSendTo
        /// refreshes. A new SendTo command is refreshed there only if it is also added to that
        /// method.
        /// </summary>
        public static readonly DependencyProperty SendToZOrderCommandProperty
            = DependencyProperty.Register("SendToZOrderCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToZOrderCommand
        {
            get { return (RibbonCommand)GetValue(SendToZOrderCommandProperty); }
            set { SetValue(SendToZOrderCommandProperty, value); }
        }

        public static readonly DependencyProperty SendToTopLayerParentCommandProperty
            = DependencyProperty.Register("SendToTopLayerParentCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToTopLayerParentCommand
        {
            get { return (RibbonCommand)GetValue(SendToTopLayerParentCommandProperty); }
            set { SetValue(SendToTopLayerParentCommandProperty, value); }
        }

        public static readonly DependencyProperty SendToTopLayerCommandProperty
            = DependencyProperty.Register("SendToTopLayerCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToTopLayerCommand
        {
            get { return (RibbonCommand)GetValue(SendToTopLayerCommandProperty); }
            set { SetValue(SendToTopLayerCommandProperty, value); }
        }

        public static readonly DependencyProperty SendToFrontLayerCommandProperty
            = DependencyProperty.Register("SendToFrontLayerCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToFrontLayerCommand
        {
            get { return (RibbonCommand)GetValue(SendToFrontLayerCommandProperty); }
            set { SetValue(SendToFrontLayerCommandProperty, value); }
        }

        /// <summary>
        /// The Parent variants are registrations separate from SendToTopLayerCommand and
        /// SendToLowestLayerCommand, and UpdateCanSendTo refreshes both members of each pair.
        /// </summary>
        public static readonly DependencyProperty SendToLowestLayerParentCommandProperty
            = DependencyProperty.Register("SendToLowestLayerParentCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToLowestLayerParentCommand
        {
            get { return (RibbonCommand)GetValue(SendToLowestLayerParentCommandProperty); }
            set { SetValue(SendToLowestLayerParentCommandProperty, value); }
        }

        /// <summary>
        /// SendToLowestLayerCommand is declared before SendToBackLayerCommand but refreshed after
        /// it; the order of the calls inside UpdateCanSendTo, not the declaration order, sets the
        /// call sequence.
        /// </summary>
        public static readonly DependencyProperty SendToLowestLayerCommandProperty
            = DependencyProperty.Register("SendToLowestLayerCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToLowestLayerCommand
        {
            get { return (RibbonCommand)GetValue(SendToLowestLayerCommandProperty); }
            set { SetValue(SendToLowestLayerCommandProperty, value); }
        }

        public static readonly DependencyProperty SendToBackLayerCommandProperty
            = DependencyProperty.Register("SendToBackLayerCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand SendToBackLayerCommand
        {
            get { return (RibbonCommand)GetValue(SendToBackLayerCommandProperty); }
            set { SetValue(SendToBackLayerCommandProperty, value); }
        }

        /// <summary>
        /// GroupParentCommand, GroupCommand and UnGroupCommand are touched by neither refresh
        /// method, so this class never re-evaluates their executable state.
        /// </summary>
        public static readonly DependencyProperty GroupParentCommandProperty
            = DependencyProperty.Register("GroupParentCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand GroupParentCommand
        {
            get { return (RibbonCommand)GetValue(GroupParentCommandProperty); }
            set { SetValue(GroupParentCommandProperty, value); }
        }

        public static readonly DependencyProperty GroupCommandProperty
            = DependencyProperty.Register("GroupCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand GroupCommand
        {
            get { return (RibbonCommand)GetValue(GroupCommandProperty); }
            set { SetValue(GroupCommandProperty, value); }
        }

        public static readonly DependencyProperty UnGroupCommandProperty
            = DependencyProperty.Register("UnGroupCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand UnGroupCommand
        {
            get { return (RibbonCommand)GetValue(UnGroupCommandProperty); }
            set { SetValue(UnGroupCommandProperty, value); }
        }
    
        /// <summary>
        /// ZoomUpCommand starts the set of eight zoom commands that UpdateCanZoom refreshes,
        /// running from ZoomUp through Zoom50.
        /// </summary>
        public static readonly DependencyProperty ZoomUpCommandProperty
            = DependencyProperty.Register("ZoomUpCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ZoomUpCommand
        {
            get { return (RibbonCommand)GetValue(ZoomUpCommandProperty); }
            set { SetValue(ZoomUpCommandProperty, value); }
        }

        public static readonly DependencyProperty ZoomDownCommandProperty
            = DependencyProperty.Register("ZoomDownCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ZoomDownCommand
        {
            get { return (RibbonCommand)GetValue(ZoomDownCommandProperty); }
            set { SetValue(ZoomDownCommandProperty, value); }
        }

        public static readonly DependencyProperty ZoomSpecifiedCommandProperty
            = DependencyProperty.Register("ZoomSpecifiedCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ZoomSpecifiedCommand
        {
            get { return (RibbonCommand)GetValue(ZoomSpecifiedCommandProperty); }
            set { SetValue(ZoomSpecifiedCommandProperty, value); }
        }

        /// <summary>
        /// ZoomDispSizeCommand is declared among the zoom commands but is not in UpdateCanZoom's
        /// list, so that method leaves it unchanged.
        /// </summary>
        public static readonly DependencyProperty ZoomDispSizeCommandProperty
            = DependencyProperty.Register("ZoomDispSizeCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ZoomDispSizeCommand
        {
            get { return (RibbonCommand)GetValue(ZoomDispSizeCommandProperty); }
            set { SetValue(ZoomDispSizeCommandProperty, value); }
        }

        /// <summary>
        /// Zoom150Command through Zoom50Command are refreshed by UpdateCanZoom in the same
        /// descending order of the number in their names as they are declared here.
        /// </summary>
        public static readonly DependencyProperty Zoom150CommandProperty
            = DependencyProperty.Register("Zoom150Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand Zoom150Command
        {
            get { return (RibbonCommand)GetValue(Zoom150CommandProperty); }
            set { SetValue(Zoom150CommandProperty, value); }
        }

        public static readonly DependencyProperty Zoom125CommandProperty
            = DependencyProperty.Register("Zoom125Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand Zoom125Command
        {
            get { return (RibbonCommand)GetValue(Zoom125CommandProperty); }
            set { SetValue(Zoom125CommandProperty, value); }
        }

        public static readonly DependencyProperty Zoom100CommandProperty
            = DependencyProperty.Register("Zoom100Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand Zoom100Command
        {
            get { return (RibbonCommand)GetValue(Zoom100CommandProperty); }
            set { SetValue(Zoom100CommandProperty, value); }
        }

        public static readonly DependencyProperty Zoom75CommandProperty
            = DependencyProperty.Register("Zoom75Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand Zoom75Command
        {
            get { return (RibbonCommand)GetValue(Zoom75CommandProperty); }
            set { SetValue(Zoom75CommandProperty, value); }
        }

        public static readonly DependencyProperty Zoom50CommandProperty
            = DependencyProperty.Register("Zoom50Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand Zoom50Command
        {
            get { return (RibbonCommand)GetValue(Zoom50CommandProperty); }
            set { SetValue(Zoom50CommandProperty, value); }
        }

        /// <summary>
        /// The four rotate commands, down to ArrangeRotateCommand, have no refresh method in this
        /// class.
        /// </summary>
        public static readonly DependencyProperty ArrangeRotateRight90CommandProperty
            = DependencyProperty.Register("ArrangeRotateRight90Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeRotateRight90Command
        {
            get { return (RibbonCommand)GetValue(ArrangeRotateRight90CommandProperty); }
            set { SetValue(ArrangeRotateRight90CommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeRotateLeft90CommandProperty
            = DependencyProperty.Register("ArrangeRotateLeft90Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeRotateLeft90Command
        {
            get { return (RibbonCommand)GetValue(ArrangeRotateLeft90CommandProperty); }
            set { SetValue(ArrangeRotateLeft90CommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeRotate180CommandProperty
            = DependencyProperty.Register("ArrangeRotate180Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeRotate180Command
        {
            get { return (RibbonCommand)GetValue(ArrangeRotate180CommandProperty); }
            set { SetValue(ArrangeRotate180CommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeRotateCommandProperty
            = DependencyProperty.Register("ArrangeRotateCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeRotateCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeRotateCommandProperty); }
            set { SetValue(ArrangeRotateCommandProperty, value); }
        }

        /// <summary>
        /// Each Design slot is independent. DesignAngle0Command through DesignAngle270Command are
        /// four distinct registrations, not values of DesignAngleCommand, and assigning one sets no
        /// other.
        /// </summary>
        public static readonly DependencyProperty DesignDispItemCommandProperty
            = DependencyProperty.Register("DesignDispItemCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignDispItemCommand
        {
            get { return (RibbonCommand)GetValue(DesignDispItemCommandProperty); }
            set { SetValue(DesignDispItemCommandProperty, value); }
        }

        public static readonly DependencyProperty DesignUnitExCommandProperty
            = DependencyProperty.Register("DesignUnitExCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignUnitExCommand
        {
            get { return (RibbonCommand)GetValue(DesignUnitExCommandProperty); }
            set { SetValue(DesignUnitExCommandProperty, value); }
        }

        public static readonly DependencyProperty DesignAngleCommandProperty
            = DependencyProperty.Register("DesignAngleCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignAngleCommand
        {
            get { return (RibbonCommand)GetValue(DesignAngleCommandProperty); }
            set { SetValue(DesignAngleCommandProperty, value); }
        }

        public static readonly DependencyProperty DesignAngle0CommandProperty
            = DependencyProperty.Register("DesignAngle0Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignAngle0Command
        {
            get { return (RibbonCommand)GetValue(DesignAngle0CommandProperty); }
            set { SetValue(DesignAngle0CommandProperty, value); }
        }

        public static readonly DependencyProperty DesignAngle90CommandProperty
            = DependencyProperty.Register("DesignAngle90Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignAngle90Command
        {
            get { return (RibbonCommand)GetValue(DesignAngle90CommandProperty); }
            set { SetValue(DesignAngle90CommandProperty, value); }
        }

        public static readonly DependencyProperty DesignAngle180CommandProperty
            = DependencyProperty.Register("DesignAngle180Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignAngle180Command
        {
            get { return (RibbonCommand)GetValue(DesignAngle180CommandProperty); }
            set { SetValue(DesignAngle180CommandProperty, value); }
        }

        public static readonly DependencyProperty DesignAngle270CommandProperty
            = DependencyProperty.Register("DesignAngle270Command", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand DesignAngle270Command
        {
            get { return (RibbonCommand)GetValue(DesignAngle270CommandProperty); }
            set { SetValue(DesignAngle270CommandProperty, value); }
        }
    
        /// <summary>
        /// ArrangeInpMoveToRowCommand and ArrangeInpMoveToHeaderCommand follow the same pattern and
        /// have no refresh method here.
        /// </summary>
        public static readonly DependencyProperty ArrangeInpMoveToRowCommandProperty
            = DependencyProperty.Register("ArrangeInpMoveToRowCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeInpMoveToRowCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeInpMoveToRowCommandProperty); }
            set { SetValue(ArrangeInpMoveToRowCommandProperty, value); }
        }

        public static readonly DependencyProperty ArrangeInpMoveToHeaderCommandProperty
            = DependencyProperty.Register("ArrangeInpMoveToHeaderCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ArrangeInpMoveToHeaderCommand
        {
            get { return (RibbonCommand)GetValue(ArrangeInpMoveToHeaderCommandProperty); }
            set { SetValue(ArrangeInpMoveToHeaderCommandProperty, value); }
        }

        /// <summary>
        /// ZoomObjectCommand is declared last and, like ZoomDispSizeCommand, is outside
        /// UpdateCanZoom's list.
        /// </summary>
        public static readonly DependencyProperty ZoomObjectCommandProperty
            = DependencyProperty.Register("ZoomObjectCommand", typeof(RibbonCommand), typeof(WorkWindowView));
        public RibbonCommand ZoomObjectCommand
        {
            get { return (RibbonCommand)GetValue(ZoomObjectCommandProperty); }
            set { SetValue(ZoomObjectCommandProperty, value); }
        }

        /// <summary>
        /// Command Disable
        /// </summary>
        /// <param name="oParameter"></param>
        public bool CanCommandDisable() => false;
        /// <summary>
        /// CanCommandDisable always returns false and OnCommandDisable has an empty body that
        /// ignores its parameter, so the pair reads no state and changes nothing.
        /// </summary>
        public void OnCommandDisable(object oParameter)
        {
        }

        /// <summary>
        /// 送る Can
        /// </summary>
        public void UpdateCanSendTo()
        {
            // All seven SendTo properties must be assigned before this runs. A null one throws
            // NullReferenceException, leaving the commands before it refreshed and those after it
            // not.
            SendToZOrderCommand.UpdateCanExecute();
            SendToTopLayerParentCommand.UpdateCanExecute();
            SendToTopLayerCommand.UpdateCanExecute();
            SendToFrontLayerCommand.UpdateCanExecute();
            SendToLowestLayerParentCommand.UpdateCanExecute();
            SendToBackLayerCommand.UpdateCanExecute();
            SendToLowestLayerCommand.UpdateCanExecute();
        }

        /// <summary>
        /// ZOOM Can
        /// </summary>
        public void UpdateCanZoom()
        {
            // All eight zoom properties listed here must be non-null; a null one throws
            // NullReferenceException midway, after the earlier commands have already been
            // refreshed.
            ZoomUpCommand.UpdateCanExecute();
            ZoomDownCommand.UpdateCanExecute();
            ZoomSpecifiedCommand.UpdateCanExecute();
            Zoom150Command.UpdateCanExecute();
            Zoom125Command.UpdateCanExecute();
            Zoom100Command.UpdateCanExecute();
            Zoom75Command.UpdateCanExecute();
            Zoom50Command.UpdateCanExecute();
        }
    }
}
