/*
 * Builds the commands for the ribbon's Home tab. Each initializer wraps an Execute/CanExecute pair
 * in a RibbonCommand, stores it in a dependency property, and adds it to the inherited Commands
 * collection. The Execute handlers hand the work to the Manager subsystems (Input, File, Edit,
 * Window, Sort). Undo and redo availability lives in HasUndo and HasRedo, which follow the Edit
 * manager's pulldown collections. A change to either flag is pushed to UpdateCommands so the
 * ribbon re-queries the commands.
 */
using System.Collections.Specialized;
using System.Windows;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLSort.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
public class MainRibbonHomeCmd : MainCmdBase
{
#region Command : SystemInfo
/// <summary>
/// Neither command here is registered with a dependency property, unlike undo and redo. Their
/// enabled state comes only from the file-type checks in their CanExecute methods.
/// </summary>
private void MainCmdSetInitialize()
{
	SetPrintActionCommand = new RibbonCommand(
		this.SetPrintActionExecute, this.SetPrintActionCanExecute);
	Commands.Add(SetPrintActionCommand);

	SetFileFormatCommand = new RibbonCommand(
		this.SetFileFormatExecute, this.SetFileFormatCanExecute);
	Commands.Add(SetFileFormatCommand);
}
#region Command : Property
public static readonly DependencyProperty SetPrintActionCommandProperty =
	DependencyProperty.Register("SetPrintActionCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
public RibbonCommand SetPrintActionCommand
{
	get { return GetValue(SetPrintActionCommandProperty) as RibbonCommand; }
	set { SetValue(SetPrintActionCommandProperty, value); }
}
public static readonly DependencyProperty SetFileFormatCommandProperty =
		DependencyProperty.Register("SetFileFormatCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
// ファイルフォーマット
public RibbonCommand SetFileFormatCommand
{
	get { return GetValue(SetFileFormatCommandProperty) as RibbonCommand; }
	set { SetValue(SetFileFormatCommandProperty, value); }
}
#endregion

#region Command : Method
#region PrintAction
/// <summary>
/// Only a file whose FileType is Sort enables this command; every other file type leaves it
/// disabled.
/// </summary>
public bool SetPrintActionCanExecute()
{
	bool ret = false;

	if (Manager.File.FileType == EnumFileType.Sort)
	{
		ret = true;
	}

	return ret;
}
/// <summary>
/// The parameter is ignored. UpdateEdit runs only when SetPrintAction returns OK, so any other
/// result leaves the file's edit state untouched.
/// </summary>
public void SetPrintActionExecute(object oParameter)
{
	if (Manager.Input.SetPrintAction() == EnumResult.OK)
	{
		Manager.File.UpdateEdit();
	}
}
// ファイルフォーマット
public bool SetFileFormatCanExecute()
{
	bool ret = false;

	if (Manager.File.FileType == EnumFileType.Sort)
	{
		ret = true;
	}

	return ret;
}
/// <summary>
/// Follows the same pattern as print action: the parameter is unused, and the file is marked edited
/// only on an OK result.
/// </summary>
public void SetFileFormatExecute(object oParameter)
{
	if (Manager.Input.SetFileFormat() == EnumResult.OK)
	{
		Manager.File.UpdateEdit();
	}
}
#endregion
#endregion
#endregion

#region Command : Undo
/// <summary>
/// The third constructor argument is the flag's property, the same key the property-changed
/// callbacks pass to UpdateCommands. The flags start false and are set only when a pulldown raises
/// CollectionChanged. Entries already in a pulldown before these handlers are attached do not
/// enable the commands.
/// </summary>
public void MainCmdUndoInitialize()
{
	UndoCommand = new RibbonCommand(
		this.UndoExecute, this.UndoCanExecute, HasUndoProperty);
	Commands.Add(UndoCommand);

	RedoCommand = new RibbonCommand(
		this.RedoExecute, this.RedoCanExecute, HasRedoProperty);
	Commands.Add(RedoCommand);
	Manager.Edit.UndoPulldown.CollectionChanged += new NotifyCollectionChangedEventHandler(UndoPulldown_CollectionChanged);
	Manager.Edit.RedoPulldown.CollectionChanged += new NotifyCollectionChangedEventHandler(RedoPulldown_CollectionChanged);
}
#region Command : Properties
public RibbonCommand UndoCommand
{
	get { return (RibbonCommand)GetValue(UndoCommandProperty); }
	set
	{
		SetValue(UndoCommandProperty, value);
		// Unlike the other command properties, the undo and redo setters also raise
		// NotifyPropertyChanged besides storing the value in the dependency property.
		NotifyPropertyChanged("UndoCommand");
	}
}
public RibbonCommand RedoCommand
{
	get { return (RibbonCommand)GetValue(RedoCommandProperty); }
	set
	{
		SetValue(RedoCommandProperty, value);
		NotifyPropertyChanged("RedoCommand");
	}
}
public bool HasUndo
{
	get { return (bool)GetValue(HasUndoProperty); }
	set { SetValue(HasUndoProperty, value); }
}
public bool HasRedo
{
	get { return (bool)GetValue(HasRedoProperty); }
	set { SetValue(HasRedoProperty, value); }
}
#endregion

#region Command : Methods
/// <summary>
/// Enabled only while HasUndo is true, so the pulldown count decides availability rather than any
/// check made here.
/// </summary>
public virtual bool UndoCanExecute()
{
	return HasUndo;
}
public virtual void UndoExecute(object oParameter)
{
	// HasUndo becomes true again only through UndoPulldown_CollectionChanged, when the pulldown
	// still holds at least one entry.
	HasUndo = false;	// 連打防止
	Manager.Edit.DoUndo();
}
public virtual bool RedoCanExecute()
{
	return HasRedo;
}
public virtual void RedoExecute(object oParameter)
{
	// HasRedo mirrors HasUndo, so redo stays disabled until RedoPulldown raises CollectionChanged
	// with entries in it.
	HasRedo = false;	// 連打防止
	Manager.Edit.DoRedo();
}
#endregion

#region dependancy properties
public static readonly DependencyProperty UndoCommandProperty =
	DependencyProperty.Register("UndoCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
public static readonly DependencyProperty RedoCommandProperty =
	DependencyProperty.Register("RedoCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));

public static readonly DependencyProperty HasUndoProperty = DependencyProperty.Register(
	"HasUndo",					// プロパティ名
	typeof(bool),						// プロパティ型
	typeof(MainRibbonHomeCmd),				// プロパティの所有者
	new PropertyMetadata(
		false,		// メタデータ: デフォルト値
		HasUndoPropertyChanged			// メタデータ: コールバック
));
public static readonly DependencyProperty HasRedoProperty = DependencyProperty.Register(
	"HasRedo",					// プロパティ名
	typeof(bool),						// プロパティ型
	typeof(MainRibbonHomeCmd),				// プロパティの所有者
	new PropertyMetadata(
		false,		// メタデータ: デフォルト値
		HasRedoPropertyChanged			// メタデータ: コールバック
));
#endregion

#region event methods
/// <summary>
/// The event arguments are ignored and the whole count is reread, so any kind of change gives the
/// same result. For example, a count of 3 sets true, and a Reset that leaves 0 sets false. Writing
/// the same value again does not fire HasUndoPropertyChanged, because WPF calls property-changed
/// callbacks only when the value actually changes.
/// </summary>
public void UndoPulldown_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
{
	if (Manager.Edit.UndoPulldown.Count > 0)
	{
		HasUndo = true;
	}
	else
	{
		HasUndo = false;
	}
}
public void RedoPulldown_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
{
	if(Manager.Edit.RedoPulldown.Count > 0)
	{
		HasRedo = true;
	}
	else
	{
		HasRedo = false;
	}
}
/// <summary>
/// The callback is static, so the instance is taken from o. This cast works because the property is
/// registered to MainRibbonHomeCmd.
/// </summary>
private static void HasUndoPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
{
	(o as MainRibbonHomeCmd).UpdateCommands(HasUndoProperty);
}
private static void HasRedoPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
{
	(o as MainRibbonHomeCmd).UpdateCommands(HasRedoProperty);
}
#endregion
#endregion

#region Command : View
/// <summary>
/// All five view commands return true from CanExecute, so they are never disabled.
/// </summary>
private void MainCmdViewInitialize()
{
	ViewInputCommand = new RibbonCommand(
		this.ViewInputExecute, this.ViewInputCanExecute);
	Commands.Add(ViewInputCommand);

	ViewDataCommand = new RibbonCommand(
		this.ViewDataExecute, this.ViewDataCanExecute);
	Commands.Add(ViewDataCommand);

	ViewSortCommand = new RibbonCommand(
		this.ViewSortExecute, this.ViewSortCanExecute);
	Commands.Add(ViewSortCommand);

	ViewAssignCommand = new RibbonCommand(
		this.ViewAssignExecute, this.ViewAssignCanExecute);
	Commands.Add(ViewAssignCommand);

	ViewJudgeCommand = new RibbonCommand(
		this.ViewJudgeExecute, this.ViewJudgeCanExecute);
	Commands.Add(ViewJudgeCommand);
}

#region Command : Properties
//
// ViewInputCommand
//
public RibbonCommand ViewInputCommand
{
	get { return (RibbonCommand)GetValue(ViewInputCommandProperty); }
	set { SetValue(ViewInputCommandProperty, value); }
}
//
// ViewDataCommand
//
public RibbonCommand ViewDataCommand
{
	get { return (RibbonCommand)GetValue(ViewDataCommandProperty); }
	set { SetValue(ViewDataCommandProperty, value); }
}
//
// ViewSortCommand
//
public RibbonCommand ViewSortCommand
{
	get { return (RibbonCommand)GetValue(ViewSortCommandProperty); }
	set { SetValue(ViewSortCommandProperty, value); }
}
//
// ViewAssignCommand
//
public RibbonCommand ViewAssignCommand
{
	get { return (RibbonCommand)GetValue(ViewAssignCommandProperty); }
	set { SetValue(ViewAssignCommandProperty, value); }
}
//
// ViewJudgeCommand
//
public RibbonCommand ViewJudgeCommand
{
	get { return (RibbonCommand)GetValue(ViewJudgeCommandProperty); }
	set { SetValue(ViewJudgeCommandProperty, value); }
}
#endregion

#region Command : Methods
//
// ViewInputCommand
//
public bool ViewInputCanExecute()
{
	return true;
}
public void ViewInputExecute(object oParameter)
{
	// Requests the Input work window as the active one; the second argument is passed as false.
	Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Input, false);
}
//
// ViewDataCommand
//
public bool ViewDataCanExecute()
{
	return true;
}
public void ViewDataExecute(object oParameter)
{
	Manager.Window.SetFocusDataPanel();
}
//
// ViewSortCommand
//
public bool ViewSortCanExecute()
{
	return true;
}
/// <summary>
/// Switches the active list window through the Window manager; no state is read or changed here.
/// </summary>
public void ViewSortExecute(object oParameter)
{
	Manager.Window.ActiveListWindowChangeRequest();
}
//
// ViewAssignCommand
//
public bool ViewAssignCanExecute()
{
	return true;
}
public void ViewAssignExecute(object oParameter)
{
	// Missing assign layouts are dropped first; Cancel at their prompt leaves the view unopened.
	// The command itself stays enabled, because ViewAssignCanExecute always returns true.
	if (Manager.File.CheckAssignLayoutExist()==EnumResult.Cancel) {
		return;
	}
	Manager.Sort.SetAssign();
}
//
// ViewJudgeCommand
//
public bool ViewJudgeCanExecute()
{
	return true;
}
/// <summary>
/// The judge view uses the same layout check as the assign view, so a Cancel there also leaves the
/// judge view unopened.
/// </summary>
public void ViewJudgeExecute(object oParameter)
{
	if (Manager.File.CheckAssignLayoutExist() == EnumResult.Cancel) {
		return;
	}
	Manager.Sort.SetJudge();

}
#endregion

#region dependancy properties
//
// ViewInputCommand
//
public static readonly DependencyProperty ViewInputCommandProperty =
	DependencyProperty.Register("ViewInputCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
//
// ViewDataCommand
//
public static readonly DependencyProperty ViewDataCommandProperty =
	DependencyProperty.Register("ViewDataCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
//
// ViewSortCommand
//
public static readonly DependencyProperty ViewSortCommandProperty =
	DependencyProperty.Register("ViewSortCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
//
// ViewAssignCommand
//
public static readonly DependencyProperty ViewAssignCommandProperty =
	DependencyProperty.Register("ViewAssignCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
//
// ViewJudgeCommand
//
public static readonly DependencyProperty ViewJudgeCommandProperty =
	DependencyProperty.Register("ViewJudgeCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
#endregion
#endregion
/// <summary>
/// The order fixes the order of entries in Commands: undo, redo, print action, file format, then
/// the five view commands. The undo initializer also attaches the pulldown handlers while this
/// instance is being constructed.
/// </summary>
public MainRibbonHomeCmd()
{
	MainCmdUndoInitialize();
	MainCmdSetInitialize();
	MainCmdViewInitialize();
}
/// <summary>
/// Holds the relative path of the string resource dictionary, a XAML file under Windows/UI.
/// </summary>
private class Const
{
	public struct ResourceKeys
	{
		public const string ResourceFile = "Windows/UI/MainString.xaml";
	}
}
}
}
