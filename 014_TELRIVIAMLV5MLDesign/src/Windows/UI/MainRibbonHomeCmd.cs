/*
 * Defines the HOME-tab ribbon commands as WPF dependency properties, each holding a RibbonCommand
 * that pairs an Execute method (taking the button parameter) with a parameterless CanExecute
 * method, and each added to the base class's Commands collection. The CanExecute methods decide
 * availability from the current application state read through Manager: whether a file is open,
 * its FileType, whether a global file is loaded, whether the design has objects or front/back
 * sides, and whether the compact edition is running. The Execute methods hand the work to Manager
 * services, and the setting commands call Manager.File.UpdateEdit only when the service returns
 * EnumResult.OK. Undo and redo work differently: the HasUndo and HasRedo flags follow the
 * Manager.Edit pulldown collections through CollectionChanged handlers, and changes to those flags
 * call UpdateCommands with the matching property key.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.MLDesign.File;

namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// MainRibbonのＨＯＭＥタブのボタンの実行コマンド
	/// </summary>
	public class MainRibbonHomeCmd
			: MainCmdBase
	{
		/// <summary>
		/// 必要であれば使用する定数
		/// </summary>
		private class Const
		{
			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>リソースファイル名</summary>
				public const string ResourceFile = "Windows/UI/MainString.xaml";
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MainRibbonHomeCmd()
		{
			// The undo group creates its commands and also subscribes this instance's handlers to
			// the Manager.Edit pulldown events, so those collections hold delegates referencing
			// this object from construction on; the order of these five calls sets the order in
			// which commands are added to Commands.
			MainCmdUndoInitialize();

			MainCmdSetInitialize();

			MainCmdGlobalInitialize();

			MainCmdPrintInitialize();

			MainCmdViewInitialize();
		}

		#region [プロパティ定義]

		#region [グローバルグループ]
		/// <summary>
		/// 初期化
		/// </summary>
		private void MainCmdGlobalInitialize()
		{
			// Each command is stored in its dependency property so XAML bindings can reach it,
			// then added to Commands; the property must be assigned before Add, because Add reads
			// the property back.
			GlobalSetCommand = new RibbonCommand(GlobalSetExecute, GlobalSetCanExecute);

			Commands.Add(GlobalSetCommand);

			GlobalShowVariableCommand = new RibbonCommand(GlobalShowVariableExecute, GlobalShowVariableCanExecute);

			Commands.Add(GlobalShowVariableCommand);

			GlobalShowGraphicCommand = new RibbonCommand(GlobalShowGraphicExecute, GlobalShowGraphicCanExecute);

			Commands.Add(GlobalShowGraphicCommand);

			GlobalImportCommand = new RibbonCommand(GlobalImportExecute, GlobalImportCanExecute);

			Commands.Add(GlobalImportCommand);

			GlobalExportCommand = new RibbonCommand(GlobalExportExecute, GlobalExportCanExecute);

			Commands.Add(GlobalExportCommand);
		}

		/// <summary>
		/// Registered without metadata, so the value is null until MainCmdGlobalInitialize assigns
		/// it; GetValue and SetValue here require the class to derive, through MainCmdBase, from
		/// DependencyObject.
		/// </summary>
		public static readonly DependencyProperty GlobalSetCommandProperty = DependencyProperty.Register("GlobalSetCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand GlobalSetCommand
		{
			// The direct cast would throw for a value of another type, but the property is
			// registered as RibbonCommand, so only null or a RibbonCommand can be stored.
			get { return (RibbonCommand)this.GetValue(GlobalSetCommandProperty); }
			set { this.SetValue(GlobalSetCommandProperty, value); }
		}

		public static readonly DependencyProperty GlobalShowVariableCommandProperty = DependencyProperty.Register("GlobalShowVariableCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand GlobalShowVariableCommand
		{
			get { return (RibbonCommand)this.GetValue(GlobalShowVariableCommandProperty); }
			set { this.SetValue(GlobalShowVariableCommandProperty, value); }
		}

		public static readonly DependencyProperty GlobalShowGraphicCommandProperty = DependencyProperty.Register("GlobalShowGraphicCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand GlobalShowGraphicCommand
		{
			get { return (RibbonCommand)this.GetValue(GlobalShowGraphicCommandProperty); }
			set { this.SetValue(GlobalShowGraphicCommandProperty, value); }
		}

		public static readonly DependencyProperty GlobalImportCommandProperty = DependencyProperty.Register("GlobalImportCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand GlobalImportCommand
		{
			get { return (RibbonCommand)this.GetValue(GlobalImportCommandProperty); }
			set { this.SetValue(GlobalImportCommandProperty, value); }
		}

		public static readonly DependencyProperty GlobalExportCommandProperty = DependencyProperty.Register("GlobalExportCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand GlobalExportCommand
		{
			get { return (RibbonCommand)this.GetValue(GlobalExportCommandProperty); }
			set { this.SetValue(GlobalExportCommandProperty, value); }
		}
		#endregion
		#region [印刷グループ]
		/// <summary>
		/// 初期化
		/// </summary>
		private void MainCmdPrintInitialize()
		{
			// The print group holds a single command, enabled only for Layout files.
			PrintTestCommand = new RibbonCommand(PrintTestExecute, PrintTestCanExecute);

			Commands.Add(PrintTestCommand);
		}

		public static readonly DependencyProperty PrintTestCommandProperty = DependencyProperty.Register("PrintTestCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand PrintTestCommand
		{
			// Uses 'as' where other getters use a direct cast; for the values this property can
			// store, the two forms return the same thing.
			get { return this.GetValue(PrintTestCommandProperty) as RibbonCommand; }
			set { this.SetValue(PrintTestCommandProperty, value); }
		}
		#endregion

		#region [SETグループ]
		/// <summary>
		/// 初期化
		/// </summary>
		private void MainCmdSetInitialize()
		{
			// All three SET commands call a Manager service and then UpdateEdit on OK; only
			// SetLayout is enabled regardless of file state.
			SetLayoutCommand = new RibbonCommand(SetLayoutExecute, SetLayoutCanExecute);

			Commands.Add(SetLayoutCommand);

			SetPrintActionCommand = new RibbonCommand(SetPrintActionExecute, SetPrintActionCanExecute);

			Commands.Add(SetPrintActionCommand);

			SetFileFormatCommand = new RibbonCommand(SetFileFormatExecute, SetFileFormatCanExecute);

			Commands.Add(SetFileFormatCommand);
		}

		public static readonly DependencyProperty SetLayoutCommandProperty = DependencyProperty.Register("SetLayoutCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand SetLayoutCommand
		{
			get { return this.GetValue(SetLayoutCommandProperty) as RibbonCommand; }
			set { this.SetValue(SetLayoutCommandProperty, value); }
		}

		public static readonly DependencyProperty SetPrintActionCommandProperty = DependencyProperty.Register("SetPrintActionCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand SetPrintActionCommand
		{
			get { return this.GetValue(SetPrintActionCommandProperty) as RibbonCommand; }
			set { this.SetValue(SetPrintActionCommandProperty, value); }
		}

		public static readonly DependencyProperty SetFileFormatCommandProperty = DependencyProperty.Register("SetFileFormatCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand SetFileFormatCommand
		{
			get { return this.GetValue(SetFileFormatCommandProperty) as RibbonCommand; }
			set { this.SetValue(SetFileFormatCommandProperty, value); }
		}
		#endregion

		#region [UNDO-REDOグループ]
		/// <summary>
		/// 初期化
		/// </summary>
		public void MainCmdUndoInitialize()
		{
			// Unlike the other commands, undo and redo pass a third argument, the HasUndo/HasRedo
			// property key; the property-changed callbacks later pass that same key to
			// UpdateCommands.
			UndoCommand = new RibbonCommand(UndoExecute, UndoCanExecute, HasUndoProperty);

			Commands.Add(UndoCommand);

			RedoCommand = new RibbonCommand(RedoExecute, RedoCanExecute, HasRedoProperty);

			Commands.Add(RedoCommand);

			// Only changes made after this subscription update the flags; if the pulldown already
			// holds items, HasUndo stays at its false default until the collection next changes.
			Manager.Edit.UndoPulldown.CollectionChanged += UndoPulldown_CollectionChanged;

			Manager.Edit.RedoPulldown.CollectionChanged += RedoPulldown_CollectionChanged;
		}

		public static readonly DependencyProperty UndoCommandProperty = DependencyProperty.Register("UndoCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand UndoCommand
		{
			get { return (RibbonCommand)GetValue(UndoCommandProperty); }
			// Only assignments through this CLR setter raise NotifyPropertyChanged; a direct
			// SetValue on UndoCommandProperty skips the notification.
			set { SetValue(UndoCommandProperty, value); NotifyPropertyChanged("UndoCommand"); }
		}

		public static readonly DependencyProperty RedoCommandProperty = DependencyProperty.Register("RedoCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand RedoCommand
		{
			get { return (RibbonCommand)GetValue(RedoCommandProperty); }
			set { SetValue(RedoCommandProperty, value); NotifyPropertyChanged("RedoCommand"); }
		}

		/// <summary>
		/// Defaults to false with a change callback; WPF invokes the callback only when the value
		/// really changes, so setting false over false does not reach UpdateCommands.
		/// </summary>
		public static readonly DependencyProperty HasUndoProperty = DependencyProperty.Register("HasUndo", typeof(bool), typeof(MainRibbonHomeCmd), new PropertyMetadata(false, HasUndoPropertyChanged));
		public bool HasUndo
		{
			get { return (bool)GetValue(HasUndoProperty); }
			set { SetValue(HasUndoProperty, value); }
		}

		public static readonly DependencyProperty HasRedoProperty = DependencyProperty.Register("HasRedo", typeof(bool), typeof(MainRibbonHomeCmd), new PropertyMetadata(false, HasRedoPropertyChanged));
		public bool HasRedo
		{
			get { return (bool)GetValue(HasRedoProperty); }
			set { SetValue(HasRedoProperty, value); }
		}

		public virtual bool UndoCanExecute()
		{
			// Availability comes only from the cached flag, not from querying Manager.Edit, so it
			// is only as current as the last CollectionChanged event.
			return (HasUndo);
		}

		public virtual void UndoExecute(object oParameter)
		{
			// The flag is cleared before DoUndo, so the button disables at once; if DoUndo changes
			// UndoPulldown, the handler recomputes the flag. For example, with three entries the
			// flag goes false, then returns to true if the collection changes and still has items.
			// If no change event fires, it stays false.
			HasUndo = false;

			Manager.Edit.DoUndo();
		}

		public virtual bool RedoCanExecute()
		{
			return HasRedo;
		}

		public virtual void RedoExecute(object oParameter)
		{
			// The same pattern as UndoExecute: clear HasRedo, then let
			// RedoPulldown_CollectionChanged restore it if the redo pulldown changes and is not
			// empty.
			HasRedo = false;

			Manager.Edit.DoRedo();
		}

		public void UndoPulldown_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The flag is rebuilt from the current Count rather than from the event arguments, so
			// an add, a remove or a reset all give the right result; for example, a reset that
			// leaves Count at 0 sets HasUndo to false.
			if (Manager.Edit.UndoPulldown.Count > 0)
			{
				HasUndo = true;
				return;
			}

			HasUndo = false;
		}

		public void RedoPulldown_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Mirrors the undo handler for the redo pulldown: Count above zero sets HasRedo to
			// true, and zero sets it to false.
			if (Manager.Edit.RedoPulldown.Count > 0)
			{
				HasRedo = true;
				return;
			}

			HasRedo = false;
		}

		private static void HasUndoPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			MainRibbonHomeCmd cmd = o as MainRibbonHomeCmd;

			// Passes the HasUndo key so the base class can refresh the command that was built with
			// it, so the ribbon re-queries UndoCanExecute after the flag flips.
			cmd.UpdateCommands(MainRibbonHomeCmd.HasUndoProperty);
		}
		private static void HasRedoPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			MainRibbonHomeCmd cmd = o as MainRibbonHomeCmd;

			// Same as the undo callback, using the HasRedo key that RedoCommand was constructed
			// with.
			cmd.UpdateCommands(MainRibbonHomeCmd.HasRedoProperty);
		}
		#endregion

		#region [表示タブ]
		/// <summary>
		/// 初期化
		/// </summary>
		private void MainCmdViewInitialize()
		{
			// Of these ten view commands, Design and Table are both gated on HasFront, and
			// DesignBack and TableBack on HasBack, so each pair enables and disables together.
			ViewDesignCommand = new RibbonCommand(ViewDesignExecute, ViewDesignCanExecute);

			Commands.Add(ViewDesignCommand);

			ViewDesignBackCommand = new RibbonCommand(ViewDesignBackExecute, ViewDesignBackCanExecute);

			Commands.Add(ViewDesignBackCommand);

			ViewInputCommand = new RibbonCommand(ViewInputExecute, ViewInputCanExecute);

			Commands.Add(ViewInputCommand);

			ViewTableCommand = new RibbonCommand(ViewTableExecute, ViewTableCanExecute);

			Commands.Add(ViewTableCommand);

			ViewTableBackCommand = new RibbonCommand(ViewTableBackExecute, ViewTableBackCanExecute);

			Commands.Add(ViewTableBackCommand);

			ViewDataCommand = new RibbonCommand(ViewDataExecute, ViewDataCanExecute);

			Commands.Add(ViewDataCommand);

			ViewListVariableCommand = new RibbonCommand(ViewListVariableExecute, ViewListVariableCanExecute);

			Commands.Add(ViewListVariableCommand);

			ViewListTableCommand = new RibbonCommand(ViewListTableExecute, ViewListTableCanExecute);

			Commands.Add(ViewListTableCommand);

			ViewListCheckTableCommand = new RibbonCommand(ViewListCheckTableExecute, ViewListCheckTableCanExecute);

			Commands.Add(ViewListCheckTableCommand);

			ViewListGraphicCommand = new RibbonCommand(ViewListGraphicExecute, ViewListGraphicCanExecute);

			Commands.Add(ViewListGraphicCommand);
		}

		public static readonly DependencyProperty ViewDesignCommandProperty = DependencyProperty.Register("ViewDesignCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewDesignCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewDesignCommandProperty); }
			set { this.SetValue(ViewDesignCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewDesignBackCommandProperty = DependencyProperty.Register("ViewDesignBackCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewDesignBackCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewDesignBackCommandProperty); }
			set { this.SetValue(ViewDesignBackCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewInputCommandProperty = DependencyProperty.Register("ViewInputCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewInputCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewInputCommandProperty); }
			set { this.SetValue(ViewInputCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewTableCommandProperty = DependencyProperty.Register("ViewTableCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewTableCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewTableCommandProperty); }
			set { this.SetValue(ViewTableCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewTableBackCommandProperty = DependencyProperty.Register("ViewTableBackCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewTableBackCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewTableBackCommandProperty); }
			set { this.SetValue(ViewTableBackCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewDataCommandProperty = DependencyProperty.Register("ViewDataCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewDataCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewDataCommandProperty); }
			set { this.SetValue(ViewDataCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewListVariableCommandProperty = DependencyProperty.Register("ViewListVariableCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewListVariableCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewListVariableCommandProperty); }
			set { this.SetValue(ViewListVariableCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewListTableCommandProperty = DependencyProperty.Register("ViewListTableCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewListTableCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewListTableCommandProperty); }
			set { this.SetValue(ViewListTableCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewListCheckTableCommandProperty = DependencyProperty.Register("ViewListCheckTableCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewListCheckTableCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewListCheckTableCommandProperty); }
			set { this.SetValue(ViewListCheckTableCommandProperty, value); }
		}

		public static readonly DependencyProperty ViewListGraphicCommandProperty = DependencyProperty.Register("ViewListGraphicCommand", typeof(RibbonCommand), typeof(MainRibbonHomeCmd));
		public RibbonCommand ViewListGraphicCommand
		{
			get { return (RibbonCommand)this.GetValue(ViewListGraphicCommandProperty); }
			set { this.SetValue(ViewListGraphicCommandProperty, value); }
		}
		#endregion

		#endregion

		#region [メソッド定義]

		#region [グローバルグループ]
		/// <summary>
		/// グローバルファイル設定の実行の可可
		/// </summary>
		/// <returns></returns>
		public bool GlobalSetCanExecute()
		{
			// The shared file-open and file-type precondition is tested first; every check must
			// pass, so their order changes only which test short-circuits, not the result.
			if (!CanGlobalGroup())
			{
				return false;
			}

			// Every command in the global group returns false in the compact edition.
			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// グローバルファイル設定の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void GlobalSetExecute(object oParameter)
		{
			// Only an OK result marks the edit state through UpdateEdit; any other EnumResult
			// leaves it untouched.
			var enRESULT = Manager.Design.SelectGlobalInformationFile();

			if (enRESULT == EnumResult.OK)
			{
				Manager.File.UpdateEdit();
			}
		}

		/// <summary>
		/// グローバルリストの実行の可可
		/// </summary>
		/// <returns></returns>
		public bool GlobalShowVariableCanExecute()
		{
			// Beyond CanGlobalGroup, showing the global variable list also requires a loaded
			// global file and a non-compact edition.
			if (!CanGlobalGroup())
			{
				return false;
			}

			// グローバルファイルを読み込んでいるか
			if (!Manager.File.HasGlobal)
			{
				return false;
			}

			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// グローバルリストの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void GlobalShowVariableExecute(object oParameter)
		{
			// The path is resolved from Settings.GlobalInformationFile on every run, so a file
			// chosen later through GlobalSetExecute is used the next time the list opens.
			var sFilePath = Manager.File.GetLoadSaveFilePath(Manager.Design.Settings.GlobalInformationFile);

			// The variable and graphic commands differ only in the EnumGlobalWindowType they pass.
			Manager.File.OpenGlobalList(sFilePath, EnumGlobalWindowType.Variable);
		}

		/// <summary>
		/// グローバルリストの実行の可可
		/// </summary>
		/// <returns></returns>
		public bool GlobalShowGraphicCanExecute()
		{
			if (!CanGlobalGroup())
			{
				return false;
			}

			// グローバルファイルを読み込んでいるか
			if (!Manager.File.HasGlobal)
			{
				return false;
			}

			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// グローバルリストの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void GlobalShowGraphicExecute(object oParameter)
		{
			// Same path resolution as GlobalShowVariableExecute, opening the list in its Graphic
			// form.
			var sFilePath = Manager.File.GetLoadSaveFilePath(Manager.Design.Settings.GlobalInformationFile);

			Manager.File.OpenGlobalList(sFilePath, EnumGlobalWindowType.Graphic);
		}

		/// <summary>
		/// グローバルファイルのインポートの可可
		/// </summary>
		/// <returns></returns>
		public bool GlobalImportCanExecute()
		{
			// Import is stricter than CanGlobalGroup: that method admits Layout or HeadTail, but
			// the next check keeps only Layout, so a HeadTail file always yields false here.
			if (!CanGlobalGroup())
			{
				return false;
			}

			// ファイル種類はChildか
			if (Manager.File.FileType != EnumFileType.Layout)
			{
				// A non-Layout file stops here, before the global-file and design-object checks.
				return false;
			}

			// グローバルファイルを読み込んでいるか
			if (!Manager.File.HasGlobal)
			{
				return false;
			}

			// デザインに物体があるか
			if (!Manager.Design.HasDesignObjects)
			{
				// An empty design cannot import, even when a global file is loaded.
				return false;
			}

			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// グローバルファイルのインポートの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void GlobalImportExecute(object oParameter)
		{
			// Enabled only for an open Layout file that has a loaded global file and design
			// objects, outside the compact edition; no result is checked and no UpdateEdit
			// follows.
			Manager.Design.ImportGlobal();
		}

		/// <summary>
		/// グローバルファイルのエクスポートの可否
		/// </summary>
		/// <returns></returns>
		public bool GlobalExportCanExecute()
		{
			// Export has the same checks as import except the Layout-only test, so a HeadTail file
			// with a global file and design objects can export but not import.
			if (!CanGlobalGroup())
			{
				return false;
			}

			// グローバルファイルを読み込んでいるか
			if (!Manager.File.HasGlobal)
			{
				return false;
			}

			// デザインに物体があるか
			if (!Manager.Design.HasDesignObjects)
			{
				return false;
			}

			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// グローバルファイルのエクスポートの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void GlobalExportExecute(object oParameter)
		{
			Manager.Design.ExportGlobal();
		}

		/// <summary>
		/// グローバルグループが可能かチェック
		/// </summary>
		/// <returns>判定要素</returns>
		private bool CanGlobalGroup()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				// A closed file disables the whole global group, so the callers' later checks are
				// never reached.
				return false;
			}

			// ファイルタイプがChildかTotalのみ、動作する
			if (Manager.File.FileType != EnumFileType.Layout && Manager.File.FileType != EnumFileType.HeadTail)
			{
				// Open files of any type other than Layout or HeadTail are rejected; the callers
				// then apply their own narrower rules.
				return false;
			}

			return true;
		}
		#endregion

		#region [印刷グループ]
		/// <summary>
		/// 印刷テストの可可
		/// </summary>
		/// <returns></returns>
		public bool PrintTestCanExecute()
		{
			// This is the only CanExecute method wrapped in try/catch. An exception while reading
			// FileType is logged and turns into false, so the button disables instead of the
			// exception leaving the query.
			bool blRET = false;

			try
			{
				// ファイルタイプがChildの場合のみ可能
				if (Manager.File.FileType == EnumFileType.Layout)
				{
					blRET = true;
				}
			}
			catch (Exception oException)
			{
				Manager.App.OutputExceptionLog(oException);

				blRET = false;
			}

			return blRET;
		}

		/// <summary>
		/// 印刷テストの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void PrintTestExecute(object oParameter)
		{
			// Unlike the SET commands, no result is checked and UpdateEdit is not called after the
			// test print.
			Manager.Print.TestPrint();
		}
		#endregion

		#region [SETグループ]
		/// <summary>
		/// SETグループの印刷レイアウトの実行の可可
		/// </summary>
		/// <returns></returns>
		public bool SetLayoutCanExecute()
		{
			// Always true, even with no file open; the other SET commands require a Layout file.
			return true;
		}

		/// <summary>
		/// SETグループの印刷レイアウトの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void SetLayoutExecute(object oParameter)
		{
			var enRESULT = Manager.Design.SetLayout();

			if (enRESULT == EnumResult.OK)
			{
				Manager.File.UpdateEdit();
			}
		}

		/// <summary>
		/// SETグループの印刷動作の実行の可可
		/// </summary>
		/// <returns></returns>
		public bool SetPrintActionCanExecute()
		{
			// Availability depends only on FileType being Layout, with no IsOpened or
			// compact-edition check.
			bool blRET = false;

			// ファイルタイプがChildの場合のみ可能
			if (Manager.File.FileType == EnumFileType.Layout)
			{
				blRET = true;
			}

			return (blRET);
		}

		/// <summary>
		/// SETグループの印刷動作の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void SetPrintActionExecute(object oParameter)
		{
			// The print-action setting goes through Manager.Input rather than Manager.Design;
			// UpdateEdit runs only on OK.
			var enRESULT = Manager.Input.SetPrintAction();

			if (enRESULT == EnumResult.OK)
			{
				Manager.File.UpdateEdit();
			}
		}

		/// <summary>
		/// SETグループのファイル形式の実行の可可
		/// </summary>
		/// <returns></returns>
		public bool SetFileFormatCanExecute()
		{
			bool blRET = false;

			// ファイルタイプがChildの場合のみ可能
			if (Manager.File.FileType == EnumFileType.Layout)
			{
				blRET = true;
			}

			return (blRET);
		}

		/// <summary>
		/// SETグループのファイル形式の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void SetFileFormatExecute(object oParameter)
		{
			// Also handled by Manager.Input; a cancel or any other non-OK result skips UpdateEdit.
			var enRESULT = Manager.Input.SetFileFormat();

			if (enRESULT == EnumResult.OK)
			{
				Manager.File.UpdateEdit();
			}
		}
		#endregion

		#region [表示-初期ウィンドウグループ]
		/// <summary>
		/// ビュー表示-デザイン表面の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewDesignCanExecute()
		{
			// Depends only on Manager.Design.HasFront, with no file-open or file-type check.
			return Manager.Design.HasFront;
		}

		/// <summary>
		/// ビュー表示-デザイン表面の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewDesignExecute(object oParameter)
		{
			// Every work-window switch in this class passes false as the second argument; only the
			// EnumWorkWindow value differs.
			Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Design, false);
		}

		/// <summary>
		/// ビュー表示-デザイン裏面の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewDesignBackCanExecute()
		{
			// The back-side design view follows HasBack alone.
			return Manager.Design.HasBack;
		}

		/// <summary>
		/// ビュー表示-デザイン裏面の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewDesignBackExecute(object oParameter)
		{
			Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.DesignBack, false);
		}
		#endregion

		#region [表示-作業ウィンドウグループ]
		/// <summary>
		/// ビュー表示-入力の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewInputCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				// The input view needs an open Layout file and a non-compact edition, the same
				// conditions GlobalImport applies apart from the global-file and design-object
				// checks.
				return false;
			}

			// ファイルタイプがChildの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout)
			{
				return false;
			}

			// コンパクト エディションの場合は、動作しない
			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-入力の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewInputExecute(object oParameter)
		{
			Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Input, false);
		}

		/// <summary>
		/// ビュー表示-テーブル表面の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewTableCanExecute()
		{
			// Shares HasFront with ViewDesignCanExecute, so the front table and the front design
			// views enable together.
			return Manager.Design.HasFront;
		}
		/// <summary>
		/// ビュー表示-テーブル表面の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewTableExecute(object oParameter)
		{
			Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.Table, false);
		}

		/// <summary>
		/// ビュー表示-テーブル裏面の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewTableBackCanExecute()
		{
			// Shares HasBack with ViewDesignBackCanExecute.
			return Manager.Design.HasBack;
		}

		/// <summary>
		/// ビュー表示-テーブル裏面の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewTableBackExecute(object oParameter)
		{
			Manager.Window.ActiveWorkWindowChangeRequest(EnumWorkWindow.TableBack, false);
		}
		#endregion

		#region [表示-データパネルグループ]
		/// <summary>
		/// ビュー表示-データ表示の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewDataCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				// Same conditions as CanGlobalGroup, written out here; there is no compact-edition
				// check, so the data panel stays available in that edition.
				return false;
			}

			// ファイルタイプがChildかTotalの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout && Manager.File.FileType != EnumFileType.HeadTail)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-データ表示の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewDataExecute(object oParameter)
		{
			// Moves focus to the data panel instead of switching the active work window.
			Manager.Window.SetFocusDataPanel();
		}
		#endregion

		#region [表示-リストグループ]
		/// <summary>
		/// ビュー表示-リストのうち変数の実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewListVariableCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				// The variable list also accepts Global files, and it has no compact-edition
				// check, unlike the table, check-table and graphic lists.
				return false;
			}

			// ファイルタイプがChildとTotalとGlobalの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout
				&& Manager.File.FileType != EnumFileType.HeadTail
				&& Manager.File.FileType != EnumFileType.Global)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-リストのうち変数の実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewListVariableExecute(object oParameter)
		{
			// The list commands call ActiveListWindowChangeRequest, which takes only the
			// EnumListWindow value, unlike the work-window switch.
			Manager.Window.ActiveListWindowChangeRequest(EnumListWindow.Variable);
		}

		/// <summary>
		/// ビュー表示-リストのうちテーブルの実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewListTableCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				// The list-table, check-table and graphic conditions all begin with IsOpened and
				// then the compact edition; their allowed file types differ.
				return false;
			}

			// コンパクト エディションの場合は、動作しない
			if (Manager.App.IsCompactEdition)
			{
				// The compact edition blocks this list before the file type is examined; all
				// checks must pass, so the order does not change the result.
				return false;
			}

			// ファイルタイプがChildとTableの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout
				&& Manager.File.FileType != EnumFileType.GlobalTable)
			{
				// Accepts Layout or GlobalTable; for example, an open HeadTail file returns false
				// here even though the variable list accepts it.
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-リストのうちテーブルの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewListTableExecute(object oParameter)
		{
			Manager.Window.ActiveListWindowChangeRequest(EnumListWindow.Table);
		}

		/// <summary>
		/// ビュー表示-リストのうち入出チェックテーブルの実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewListCheckTableCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				return false;
			}

			// コンパクト エディションの場合は、動作しない
			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			// ファイルタイプがChildとCheckの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout
				&& Manager.File.FileType != EnumFileType.GlobalCheckTable)
			{
				// Accepts Layout or GlobalCheckTable only.
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-リストのうち入出チェックテーブルの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewListCheckTableExecute(object oParameter)
		{
			Manager.Window.ActiveListWindowChangeRequest(EnumListWindow.CheckTable);
		}

		/// <summary>
		/// ビュー表示-リストのうちグラフィックの実行の可否
		/// </summary>
		/// <returns></returns>
		public bool ViewListGraphicCanExecute()
		{
			// ファイルオープンされていない場合は、動作しない
			if (!Manager.File.IsOpened)
			{
				return false;
			}

			// コンパクト エディションの場合は、動作しない
			if (Manager.App.IsCompactEdition)
			{
				return false;
			}

			// ファイルタイプがChildとGlobalの場合のみ可能
			if (Manager.File.FileType != EnumFileType.Layout
				&& Manager.File.FileType != EnumFileType.Global)
			{
				// Accepts Layout or Global; GlobalTable and GlobalCheckTable files cannot open the
				// graphic list.
				return false;
			}

			return true;
		}

		/// <summary>
		/// ビュー表示-リストのうちグラフィックの実行
		/// </summary>
		/// <param name="oParameter"></param>
		public void ViewListGraphicExecute(object oParameter)
		{
			// Switches the list window to Graphic, with the same call shape as the other list
			// commands.
			Manager.Window.ActiveListWindowChangeRequest(EnumListWindow.Graphic);
		}
		#endregion

		#endregion

	}
}
