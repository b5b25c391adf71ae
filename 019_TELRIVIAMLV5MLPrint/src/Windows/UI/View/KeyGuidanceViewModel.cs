/*
 * Turns a key operation into the ICommand that should run for it, and builds the application's
 * default key assignment tables on demand. GetCommand looks up the command through the shared
 * MLPRINT.Manager objects at call time rather than keeping references. Each path is null-checked
 * down to the object that owns the command, so a window or view model that is not there yet gives
 * null instead of throwing. The two overriding properties fill their backing arrays on first read
 * and return the same arrays afterwards.
 */
using System.Windows.Input;

using MLV5 = TELRIVIA.MLV5.Common;
using MLPRINT = TELRIVIA.MLV5.MLPrint;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI.View
{
    /// <summary>
    /// キーガイダンスビューのViewModelクラスを提供します。
    /// </summary>
    public partial class KeyGuidanceViewModel : TELRIVIA.MLV5.Common.Windows.UI.View.KeyGuidanceViewModelBase
    {

        /// <summary>
        /// Backing array for FunctionKeysDefaultOperation. It stays null until the getter first
        /// runs its initializer, so code inside this class should read the property, not this
        /// field.
        /// </summary>
        private TELRIVIA.MLV5.Common.Windows.EnumKeyOperation[] m_oFunctionKeysDefaultOperation;

        /// <summary>
        /// 起動中アプリケーションの機能キーに割り当てられた動作定義の一覧を取得します。
        /// </summary>
        protected override MLV5::Windows.EnumKeyOperation[] FunctionKeysDefaultOperation
        {
            get
            {
                // Lazy initialization: the initializer is expected to assign the field. If it left
                // the field null, every later read would call it again and return null.
                if ( this.m_oFunctionKeysDefaultOperation == null ) {
                    this.InitializeFunctionKeysDefaultOperation();
                }
                return this.m_oFunctionKeysDefaultOperation;
            }
        }

        /// <summary>
        /// Backing array for ShiftFunctionKeysDefaultOperation, filled lazily in the same way as
        /// the plain function-key table. Being protected, a derived class can assign it directly. A
        /// non-null value set that way is returned unchanged, and the initializer is skipped.
        /// </summary>
        protected MLV5::Windows.EnumKeyOperation[] m_oShiftFunctionKeysDefaultOperation;

        /// <summary>
        /// 起動中アプリケーションのシフト + 機能キーに割り当てられた動作定義の一覧を取得します。
        /// </summary>
        protected override MLV5::Windows.EnumKeyOperation[] ShiftFunctionKeysDefaultOperation
        {
            get
            {
                // Same pattern as the unshifted table. The initializer runs only while the field
                // is null, so the table is built once per instance.
                if ( this.m_oShiftFunctionKeysDefaultOperation == null ) {
                    this.InitializeShiftFunctionKeysDefaultOperation();
                }
                return this.m_oShiftFunctionKeysDefaultOperation;
            }
        }

        /// <summary>
        /// 指定した動作に関連付けられたコマンドを取得します。
        /// </summary>
        /// <param name="eKeyOperation">キー操作定義</param>
        /// <returns>
        /// 関連付けられたコマンド。関連付けられたコマンドが存在しない場合は null。
        /// </returns>
        protected override ICommand GetCommand(MLV5::Windows.EnumKeyOperation eKeyOperation)
        {
			// One case per supported operation. Every path that cannot reach its target command
			// falls through to the final return null, and the caller treats this as "no command
			// associated".
			switch( eKeyOperation ){
				case MLV5::Windows.EnumKeyOperation.Help:
					// The window, its main view model and the FileCommand group are checked in
					// order. Help therefore returns null until all three exist, for example while
					// the main window is still being built.
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.FileCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.FileCommand.AppShowHelpCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.Open:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.FileCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.FileCommand.FileOpenCommand;
					}
					break;
				// Find-next has no fixed target. It goes to whichever panel the main window
				// reports as active.
				case MLV5::Windows.EnumKeyOperation.SearchNext:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null ){
						// Example: with the Log panel active and Manager.Log.ViewModel set, Log's
						// SearchNextCommand is returned. With the Error panel active, the break
						// leaves the result null.
						switch( MLPRINT.Manager.Window.ActivePanelType ){
							// The Error panel is listed only to break out explicitly, so it gets
							// no find-next command. This is the same result the default branch
							// gives.
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.Error:
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.Input:
								if( MLPRINT.Manager.Input != null && MLPRINT.Manager.Input.ViewModel != null ){
									return MLPRINT.Manager.Input.ViewModel.SearchNextCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.LayoutList:
								if( MLPRINT.Manager.LayoutList != null && MLPRINT.Manager.LayoutList.ViewModel != null ){
									return MLPRINT.Manager.LayoutList.ViewModel.SearchNextCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.InternalData:
								if( MLPRINT.Manager.InternalData != null && MLPRINT.Manager.InternalData.ViewModel != null ){
									return MLPRINT.Manager.InternalData.ViewModel.SearchNextCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.Log:
								if( MLPRINT.Manager.Log != null && MLPRINT.Manager.Log.ViewModel != null ){
									return MLPRINT.Manager.Log.ViewModel.SearchNextCommand;
								}
								break;
							default:
								// 該当ウィンドウ以外では「次を検索」を許可しません
								break;
						}
					}
					break;
				case MLV5::Windows.EnumKeyOperation.PrintStart:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.PrintStartCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.Preview:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.PreviewCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.DataRead:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.ActivateInternalDataViewCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.FileRead:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.ReadExternalFileCommand;
					}
					break;
				// Unlike the MainViewModel-based cases, the Input-panel page and list commands do
				// not depend on Manager.Window or the active panel. Only Manager.Input and its
				// view model are checked.
				case MLV5::Windows.EnumKeyOperation.ListInput:
					if( MLPRINT.Manager.Input != null && MLPRINT.Manager.Input.ViewModel != null ){
						return MLPRINT.Manager.Input.ViewModel.ListInputCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.NextPage:
					if( MLPRINT.Manager.Input != null && MLPRINT.Manager.Input.ViewModel != null ){
						return MLPRINT.Manager.Input.ViewModel.NextPageCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.SequenceSetting:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SetSequenceCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.OperationSetting:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SetOperationCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.ApplicationEnd:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.FileCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.FileCommand.AppExitCommand;
					}
					break;
				// Mirrors SearchNext, but with each panel's SearchPrevCommand.
				case MLV5::Windows.EnumKeyOperation.SearchPrev:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null ){
						// There is no Error case here, so an active Error panel reaches the
						// default branch and also yields null.
						switch( MLPRINT.Manager.Window.ActivePanelType ){
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.Input:
								if( MLPRINT.Manager.Input != null && MLPRINT.Manager.Input.ViewModel != null ){
									return MLPRINT.Manager.Input.ViewModel.SearchPrevCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.LayoutList:
								if( MLPRINT.Manager.LayoutList != null && MLPRINT.Manager.LayoutList.ViewModel != null ){
									return MLPRINT.Manager.LayoutList.ViewModel.SearchPrevCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.InternalData:
								if( MLPRINT.Manager.InternalData != null && MLPRINT.Manager.InternalData.ViewModel != null ){
									return MLPRINT.Manager.InternalData.ViewModel.SearchPrevCommand;
								}
								break;
							case TELRIVIA.MLV5.MLPrint.Windows.EnumWindowType.Log:
								if( MLPRINT.Manager.Log != null && MLPRINT.Manager.Log.ViewModel != null ){
									return MLPRINT.Manager.Log.ViewModel.SearchPrevCommand;
								}
								break;								
							default:
								// 該当ウィンドウ以外では「前を検索」を許可しません
								break;
						}
					}
					break;
				case MLV5::Windows.EnumKeyOperation.SelectPrinter:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SelectPrinterCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.ImagePrint:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.PrintImageCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.DataSave:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SaveInternalDataCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.FileSave:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SaveExternalFileCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.PreviousPage:
					if( MLPRINT.Manager.Input != null && MLPRINT.Manager.Input.ViewModel != null ){
						return MLPRINT.Manager.Input.ViewModel.PrevPageCommand;
					}
					break;
				case MLV5::Windows.EnumKeyOperation.PrintSetting:
					if( MLPRINT.Manager.Window != null && MLPRINT.Manager.Window.MainViewModel != null && MLPRINT.Manager.Window.MainViewModel.HomeCommand != null ){
						return MLPRINT.Manager.Window.MainViewModel.HomeCommand.SetPrintDetailCommand;
					}
					break;
				// None and any value without a case (default) both return null, so the key gets no
				// command.
				case MLV5::Windows.EnumKeyOperation.None:
					break;
				default:
					break;
			} 
			// Only reached when no case returned a command, either because the operation is
			// unsupported or because an object on its path was null.
			return null;
        }
    }
}
