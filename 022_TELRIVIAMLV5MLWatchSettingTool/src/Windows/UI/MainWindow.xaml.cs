/*
 * Edits and saves a shared settings object that it takes from the root controller's application
 * controller and sets as the window's DataContext. Initialize must run first, because most members
 * dereference the stored controller; it also hooks PropertyChanged and passes the controller to
 * six child controls. Save first runs a fixed chain of validation checks. It then persists the
 * settings and, when the service is running, copies the saved file into a per-user cache folder
 * and marks it for upload. The IsEdit flag on the settings object drives the "*" in the title and
 * the prompts shown on import, export and closing.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using System.IO;
using System.Windows.Input;
using System.ComponentModel;
using System.Xml.Serialization;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI
{
	/// <summary>
	/// MLWatchSettingToolメインウィンドウクラス
	/// </summary>
	public partial class MainWindow
		: ThemedWindow
	{
		/// <summary>
		/// 全般 - 保存
		/// </summary>
		public static RoutedCommand SaveCommand;

		/// <summary>
		/// 全般 - 終了
		/// </summary>
		public static RoutedCommand ExitCommand;

		/// <summary>
		/// ツール - ML判別の設定
		/// </summary>
		public static RoutedCommand SetJudgeLayoutCommand;
		
		/// <summary>
		/// ツール - 判別送信先の設定
		/// </summary>
		public static RoutedCommand SetJudgePrinterCommand;
		
		/// <summary>
		/// ツール - ネットワーク設定
		/// </summary>
		public static RoutedCommand SetNetworkConfigurationCommand;
		
		/// <summary>
		/// ツール - インポート
		/// </summary>
		public static RoutedCommand ImportCommand;
		
		/// <summary>
		/// ツール - エクスポート
		/// </summary>
		public static RoutedCommand ExportCommand;

		/// <summary>
		/// ヘルプ - ツールバーのヘルプ(&H)
		/// </summary>
		public static RoutedCommand HelpCommand;
		
		/// <summary>
		/// ヘルプ - ソフトウェア製品情報(&A)
		/// </summary>
		public static RoutedCommand AboutCommand;

		/// <summary>
		/// ルートコントローラー
		/// </summary>
		private RootController	m_oRootControlelr	= null;

		/// <summary>
		/// 静的コンストラク
		/// </summary>
		static MainWindow()
		{
			// A static constructor runs before the first instance constructor, so every command
			// field is set before any window's InitializeComponent can refer to it.
			CreateCommands();
		}

		/// <summary>
		/// MLWatchSettingToolメインウィンドウクラスのコンストラクタです。
		/// </summary>
		public MainWindow()
		{
			// The controller stays null until Initialize is called. RefreshWindowTitle and the
			// command handlers dereference it, so they throw if used before then.
			m_oRootControlelr	= null;
			
			// 初期化
			InitializeComponent();
			
			ModifyAeroMode();
		}

		/// <summary>
		/// MLWatch設定情報
		/// </summary>
		private MLWatchSettings MyData
		{
			get
			{
				// The "as" cast yields null when the DataContext is unset or of another type,
				// which is why the CanExecute handlers test for null.
				return(this.DataContext as MLWatchSettings);
			}
			set
			{
				// Replacing the DataContext makes bindings that inherit it re-evaluate against the
				// new settings object.
				this.DataContext	= value;
			}
		}
		
		/// <summary>
		/// クラウド印刷が許可されているか取得する
		/// </summary>
		public bool IsAvailableCloudPrinter
		{
			get
			{
				// The null checks let this be read before Initialize: it gives false instead of
				// throwing.
				return( m_oRootControlelr != null &&
						m_oRootControlelr.ApplicationController != null &&
						m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter );
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="RootControlelr">ルートコントローラー</param>
		public void Initialize( RootController RootControlelr )
		{
			// The controller must be stored before SetUiString, because RefreshWindowTitle reads
			// the edition and evaluation state from it.
			m_oRootControlelr	= RootControlelr;
			this.MyData			= m_oRootControlelr.ApplicationController.MLWatchSettings;
			// Subscribing here lets IsEdit changes refresh the title. BindMLWatchSettings moves
			// this handler when the settings object is replaced.
			this.MyData.PropertyChanged			+= new PropertyChangedEventHandler(MyData_PropertyChanged);

			SetUiString();

			this.ctrlService.Initialize(m_oRootControlelr);
			this.ctrlNetworkBasicSettings.Initialize(m_oRootControlelr);
			this.ctrletworkPrintDefaultSettings.Initialize(m_oRootControlelr);
			this.ctrlFolderBasicSettings.Initialize(m_oRootControlelr);
			this.ctrlFolderAdvancedSettings.Initialize(m_oRootControlelr);
			this.ctrlFolderSettings.Initialize(m_oRootControlelr);
		}
		
		/// <summary>
		/// 無効なメッセージを表示する
		/// </summary>
		/// <returns>処理結果</returns>
		public bool ShowInvalidMessage()
		{
			// Checks run in a fixed order: child controls first, then the three settings groups
			// edited by dialogs. The first check that returns true ends the chain, so at most that
			// one check's warning is shown per call.
			if(ctrlService.ShowInvalidMessage() == true)
			{
				return(true);
			}

			if(ctrlNetworkBasicSettings.ShowInvalidMessage() == true)
			{
				return(true);
			}
			
			if(ctrletworkPrintDefaultSettings.ShowInvalidMessage() == true)
			{
				return(true);
			}

			if(ctrlFolderBasicSettings.ShowInvalidMessage() == true)
			{
				return(true);
			}
			
			if(ctrlFolderAdvancedSettings.ShowInvalidMessage() == true)
			{
				return(true);
			}

			if(ctrlFolderSettings.ShowInvalidMessage() == true)
			{
				return(true);
			}
			
			if(ShowJudgeMLFileSettingsInvalidMessage() == true)
			{
				return(true);
			}
			
			if(ShowJudgeDestinationSettingsInvalidMessage() == true)
			{
				return(true);
			}
			
			if(ShowNetworkWatchSettingsInvalidMessage() == true)
			{
				return(true);
			}
			
			return(false);
		}

		/// <summary>
		/// MLWatch設定を保存する
		/// </summary>
		/// <returns>処理結果</returns>
		public bool Save()
		{
			try
			{
				// Invalid settings stop the save before anything is written, and the caller gets
				// false.
				if(ShowInvalidMessage() == true)
				{
					return(false);
				}

				bool	isRunning	= false;
				// settingsPath is used only as the source of the copy below, which runs after
				// MLWatchSettings.Save().
				String	settingsDir	= System.IO.Path.Combine( System.Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), "TELRIVIA\\MLV6");		// C:\ProgramData\TELRIVIA\MLV6\
				String	settingsFileName	= "MLWatchSettings.xml";
				String	settingsPath	= System.IO.Path.Combine( settingsDir, settingsFileName );						// C:\ProgramData\TELRIVIA\MLV6\MLWatchSettings.xml

				//Cacheのフォルダ名に用いる
				String	userName	= string.Empty;
				
				try
				{
					// The login id becomes one folder level in TransferPath. If loading fails, or
					// the connection settings are not SASConnectionSettings, userName stays empty.
					SASConnectionSettings settings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
					if(settings != null)
					{
						userName = settings.LoginId;
					}
				}
				catch( System.Exception )
				{
					//コアモジュールの更新による耐性確保
				}
				
				String	CachePathBase	= System.IO.Path.Combine( System.Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6", "Cache");	// C:\からはじまる
				String	TransferPath	= System.IO.Path.Combine( CachePathBase, "Config", userName, "Settings", settingsFileName );	//アップロードファイル名01
				
				try
				{
					// If the status query fails, the service is treated as stopped. The save still
					// goes ahead, and only the copy and upload marking are skipped.
					isRunning = TELRIVIA.MLV5.Common.MLFileManager.ServiceManager.IsRunning();
				}
				catch( System.Exception )
				{
					//コアモジュールの更新による耐性確保
					isRunning = false;
				}

				// This must come before Save so that pending edits in the folder settings control
				// are written into the settings object being persisted.
				ctrlFolderSettings.UpdateToMLWatchSettings();
				// This is the same object that Initialize and BindMLWatchSettings place in MyData,
				// so the window's edits are what get written.
				m_oRootControlelr.ApplicationController.MLWatchSettings.Save();
				
				//サービスが起動している場合には、クラウド更新用のconfigフォルダにアップロードをお願いする
				if( isRunning == true )
				{
					//サービスへ伝える
					TELRIVIA.MLV5.Common.MLFileManager.CommonIO.TransferFileToDestination( settingsPath, TransferPath );

					//ファイルが存在していて、Uploadファイルが存在しないならばアップロードファイルを作成する
					if( File.Exists(TransferPath) && (File.Exists(TransferPath + ".upload") == false) )
					{
						// The check looks for a sibling file named with an added ".upload" suffix.
						// When that file already exists, MarkFileForUpload is skipped for this
						// save.
						TELRIVIA.MLV5.Common.MLFileManager.CommonIO.MarkFileForUpload( TransferPath );
					}
				}				
				
				return(true);
			}
			catch( System.Exception e )
			{
				// Any exception from validation, writing or copying becomes a warning and a false
				// result. The export and closing paths then stop, and the save command skips the
				// restart prompt.
				MessageBoxBase.ShowWarnningLevelMessage( e.Message, MessageBoxButton.OK );
				return(false);
			}
		}

		/// <summary>
		/// フォルダー設定を再読み込みする
		/// </summary>
		public void RefreshFolderSettings()
		{
			// This only forwards to the window controller; no state of this window changes here.
			m_oRootControlelr.WindowController.RefreshFolderSettings();
		}

		/// <summary>
		/// コマンド類を作成する
		/// </summary>
		private static void CreateCommands()
		{
			SaveCommand							= new RoutedCommand();
			ExitCommand							= new RoutedCommand();
			SetJudgeLayoutCommand				= new RoutedCommand();
			SetJudgePrinterCommand				= new RoutedCommand();
			SetNetworkConfigurationCommand		= new RoutedCommand();
			ImportCommand						= new RoutedCommand();
			ExportCommand						= new RoutedCommand();
			HelpCommand							= new RoutedCommand();
			AboutCommand						= new RoutedCommand();
		}
		
		/// <summary>
		/// MLWatchの設定を再読み込み後、バインド
		/// </summary>
		private void BindMLWatchSettings()
		{
			try
			{
				// Detaching from the old object first keeps edits to the object being replaced
				// from refreshing this window's title.
				if(this.MyData != null)
				{
					this.MyData.PropertyChanged	-= new PropertyChangedEventHandler(MyData_PropertyChanged);
				}

				// IsEdit is carried over because the application controller may now hand back a
				// different object, for example after Import. Without this the new object would
				// lose the unsaved-changes marker.
				bool	isEdit	= this.MyData.IsEdit;
				this.MyData		= m_oRootControlelr.ApplicationController.MLWatchSettings;
				// The handler is detached at this point, so this assignment does not trigger a
				// title refresh. RefreshWindowTitle is called explicitly below instead.
				this.MyData.IsEdit	= isEdit;

				// Each child control rebinds to the new settings object. The order matches
				// Initialize.
				this.ctrlService.BindMLWatchSettings();
				this.ctrlNetworkBasicSettings.BindMLWatchSettings();
				this.ctrletworkPrintDefaultSettings.BindMLWatchSettings();
				this.ctrlFolderBasicSettings.BindMLWatchSettings();
				this.ctrlFolderAdvancedSettings.BindMLWatchSettings();
				this.ctrlFolderSettings.BindMLWatchSettings();

				RefreshWindowTitle();
			}
			finally
			{
				// Reattaching in finally keeps the title-refresh handler on the current object
				// even when a child's rebind throws.
				this.MyData.PropertyChanged	+= new PropertyChangedEventHandler(MyData_PropertyChanged);
			}
		}

		/// <summary>
		/// aero動作で操作不具合が起こるのを防止。
		/// </summary>
		private void ModifyAeroMode()
		{
			// Windows Vista || Windows 7ではaero動作で操作不具合が起こるのでこの機能を抑止する。
		}
		
		/// <summary>
		/// UI文字列の設定
		/// </summary>
		private void SetUiString()
		{
			// The title is set first. It depends on the controller and on MyData, both assigned in
			// Initialize before this call.
			RefreshWindowTitle();

			//
			// メニューバー
			//
			MenuItemSave.Content							= MainWindowString.MenuItemSaveContent;
			MenuItemSave.Description						= MainWindowString.MenuItemSaveDescription;
			MenuItemExit.Content							= MainWindowString.MenuItemExitContent;
			MenuItemExit.Description						= MainWindowString.MenuItemExitDescription;
			MenuItemFile.Content							= MainWindowString.MenuItemFileContent;
			MenuItemFile.Description						= MainWindowString.MenuItemFileDescription;
			MenuItemJudgeLayout.Content						= MainWindowString.MenuItemSetJudgeLayoutContent;
			MenuItemJudgeLayout.Description					= MainWindowString.MenuItemSetJudgeLayoutDescription;
			MenuItemJudgePrinter.Content					= MainWindowString.MenuItemSetJudgePrinterContent;
			MenuItemJudgePrinter.Description				= MainWindowString.MenuItemSetJudgePrinterDescription;
			MenuItemSetNetworkConfiguration.Content			= MainWindowString.MenuItemSetNetworkConfigurationContent;
			MenuItemSetNetworkConfiguration.Description		= MainWindowString.MenuItemSetNetworkConfigurationDescription;
			MenuItemImport.Content							= MainWindowString.MenuItemImportContent;
			MenuItemImport.Description						= MainWindowString.MenuItemImportDescription;
			MenuItemExport.Content							= MainWindowString.MenuItemExportContent;
			MenuItemExport.Description						= MainWindowString.MenuItemExportDescription;
			MenuItemTool.Content							= MainWindowString.MenuItemToolContent;
			MenuItemTool.Description						= MainWindowString.MenuItemToolDescription;
			MenuItemHelpShow.Content						= MainWindowString.MenuItemShowHelpContent;
			MenuItemHelpShow.Description					= MainWindowString.MenuItemShowHelpDescription;
			MenuItemAbout.Content							= MainWindowString.MenuItemShowAboutContent;
			MenuItemAbout.Description						= MainWindowString.MenuItemShowAboutDescription;
			MenuItemHelp.Content							= MainWindowString.MenuItemHelpContent;
			MenuItemHelp.Description						= MainWindowString.MenuItemHelpDescription;

			//
			// 本体
			//
			ExpanderService.Header							= MainWindowString.ExpanderServiceHeader;
			// The folder and network basic-settings expanders share one header string.
			ExpanderFolderBasicSettings.Header				= MainWindowString.ExpanderBasicSettingsHeader;
			ExpanderFolderAdvancedSettings.Header			= MainWindowString.ExpanderAdvancedSettingsHeader;
			ExpanderFolderSettings.Header					= MainWindowString.ExpanderFolderSettingsHeader;
			ExpanderNetworkBasicSettings.Header				= MainWindowString.ExpanderBasicSettingsHeader;
			ExpanderNetworkPrintDefaultSettings.Header		= MainWindowString.ExpanderPrintDefaultSettingsHeader;
		}
		
		/// <summary>
		/// ウインドウタイトルを更新する
		/// </summary>
		private void RefreshWindowTitle()
		{
			// By default the edition text is the enum name of OperateEdition. The evaluation
			// branch below replaces it.
			string	editionText	= m_oRootControlelr.ApplicationController.OperateEdition.ToString();
			string	directoryNameEditted	= string.Empty;
			if(this.MyData != null && this.MyData.IsEdit == true)
			{
				// Example: when IsEdit is true the third format argument becomes "*", so the title
				// marks unsaved changes.
				directoryNameEditted	= "*";
			}
			string	evaluationMassage	= string.Empty;
			// The evaluation label appears only when all four conditions hold: evaluation mode, no
			// HASP authentication, an end date present, and IsFalsificated false. Failing any one
			// keeps the normal edition text and adds no suffix.
			if(m_oRootControlelr.ApplicationController.IsEvaluationMode == true
			&& m_oRootControlelr.ApplicationController.IsHASPAuthenticated == false
			&& m_oRootControlelr.ApplicationController.EvaluationEndDate.HasValue == true
			&& m_oRootControlelr.ApplicationController.IsFalsificated == false)
			{
				editionText			= MainWindowString.EvaluationEdition;
				// The end date is formatted with the current culture's short date pattern and
				// appended after the formatted title.
				evaluationMassage	= string.Format( MainWindowString.EvaluationValidUntil, m_oRootControlelr.ApplicationController.EvaluationEndDate.Value.ToShortDateString() );
			}
			Title					= string.Format(MainWindowString.Title, editionText, TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchSettingToolDisplayName, directoryNameEditted ) + evaluationMassage;
			txtOfflineMode.Text		= MainWindowString.OfflineMode;
			// The offline banner follows IsStartOffline on every refresh, not only at startup.
			OfflineMode.Visibility	= m_oRootControlelr.ApplicationController.IsStartOffline ? Visibility.Visible : Visibility.Collapsed;
		}
		
		/// <summary>
		/// 判別ファイル設定の無効なメッセージを表示する
		/// </summary>
		/// <returns>処理結果</returns>
		private bool ShowJudgeMLFileSettingsInvalidMessage()
		{
			// With folder watching off, invalid judge file settings do not block saving.
			if(this.MyData.ServiceSettings.IsFolderWatch == false)
			{
				return(false);
			}

			JudgeMLFileSettings	judgeMLFileSettings	= m_oRootControlelr.ApplicationController.MLWatchSettings.JudgeMLFileSettings;
			// Validation depends on the operating edition, so the same settings can pass under one
			// edition and fail under another.
			if(judgeMLFileSettings.DoValidate(m_oRootControlelr.ApplicationController.OperateEdition) == false)
			{
				// The messages from GetInvalidMessage go through InvalidMessageFormat.Conbine into
				// a single warning box. Returning true ends the chain in ShowInvalidMessage.
				MessageBoxBase.ShowWarnningLevelMessage( InvalidMessageFormat.Conbine( judgeMLFileSettings.GetInvalidMessage() ), MessageBoxButton.OK );
				return(true);
			}
			
			return(false);
		}

		/// <summary>
		/// 判別送信先設定の無効なメッセージを表示する
		/// </summary>
		/// <returns>処理結果</returns>
		private bool ShowJudgeDestinationSettingsInvalidMessage()
		{
			// Like the judge file check, this is skipped when folder watching is off.
			if(this.MyData.ServiceSettings.IsFolderWatch == false)
			{
				return(false);
			}

			JudgeDestinationSettings	judgeDestinationSettings	= m_oRootControlelr.ApplicationController.MLWatchSettings.JudgeDestinationSettings;
			// Cloud destinations count as available only when both conditions hold: an Online license
			// and cloud printing being permitted. The destination dialog computes this the same
			// way.
			bool	isAvailableCloudModel	= m_oRootControlelr.ApplicationController.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online
												&& m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter;
			// The cloud flag is passed to validation, so whether a destination passes depends on
			// the license type and on cloud printing being allowed.
			if( judgeDestinationSettings.DoValidate(m_oRootControlelr.ApplicationController.OperateEdition, isAvailableCloudModel) == false)
			{
				MessageBoxBase.ShowWarnningLevelMessage( InvalidMessageFormat.Conbine( judgeDestinationSettings.GetInvalidMessage() ), MessageBoxButton.OK );
				return(true);
			}
			
			return(false);
		}
		
		/// <summary>
		/// ネットワーク監視設定の無効なメッセージを表示する
		/// </summary>
		/// <returns>処理結果</returns>
		private bool ShowNetworkWatchSettingsInvalidMessage()
		{
			// This is gated by network watching rather than folder watching, so it can run while
			// the two judge checks are skipped.
			if(this.MyData.ServiceSettings.IsNetworkWatch == false)
			{
				return(false);
			}

			NetworkWatchSettings	networkWatchSettings	= m_oRootControlelr.ApplicationController.MLWatchSettings.NetworkWatchSettings;
			if(networkWatchSettings.DoValidate() == false)
			{
				MessageBoxBase.ShowWarnningLevelMessage( InvalidMessageFormat.Conbine( networkWatchSettings.GetInvalidMessage() ), MessageBoxButton.OK );
				return(true);
			}
			
			return(false);
		}

		/// <summary>
		/// サービスを再起動する
		/// </summary>
		/// <returns>処理結果</returns>
		private bool RestartService()
		{
			// True tells the caller it may continue: there is nothing to restart, the user chose
			// No, or the restart ran. False tells the caller to stop. Export and OnClosing abort
			// on false.
			if(ctrlService.CanUseServiceController == false)
			{
				return(true);
			}
			
			// 障害対応(主に仮想環境でRunAsでの実行時にpingの反応が遅い時に反応しない事がある)
			if( ctrlService.ServiceStatus == null )
			{
				return(true);
			}

			// A stopped service needs no restart, so the user is not asked.
			if(ctrlService.ServiceStatus.Value == ServiceControllerStatus.Stopped)
			{
				return(true);
			}

			// Cancel is the default result. Cancel and any unexpected result return false, No
			// returns true without restarting, and Yes leaves the switch to attempt the restart.
			MessageBoxResult	boxResult	= MessageBoxBase.ShowQuestionLevelMessage( MainWindowString.ServiceRestartPromptMessage, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel );
			
			switch(boxResult)
			{
				case MessageBoxResult.Cancel:
				{
					return(false);
				}
				case MessageBoxResult.Yes:
				{
					// NOP
				}
				break;
				case MessageBoxResult.No:
				{
					return(true);
				}
				default:
				{
					return(false);
				}
			}

			try
			{
				// The child control's RestartCommand is checked against ctrlService as its target.
				// If it cannot run now, the user is told and false is returned.
				if( Controls.Service.RestartCommand.CanExecute( null, ctrlService ) == false )
				{
					MessageBoxBase.ShowWarnningLevelMessage( MainWindowString.ServiceRestartCannotExecuteMessage, MessageBoxButton.OK );
					return(false);
				}
				Controls.Service.RestartCommand.Execute( null, ctrlService );
				return(true);
			}
			catch( Exception e )
			{
				MessageBoxBase.ShowWarnningLevelMessage( e.Message, MessageBoxButton.OK );
				return(false);
			}
		}
		
		/// <summary>
		/// [全般 - 保存]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SaveCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				// A failed save has already shown its message, so this just returns without
				// prompting for a restart.
				bool	result	= Save();
				if( result == false )
				{
					return;
				}

				// The result is not used, because the save has already succeeded at this point.
				this.RestartService();
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [全般 - 保存]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SaveCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Saving is always enabled. Validation happens inside Save rather than by disabling
			// the command.
			e.CanExecute	= true;
		}

		/// <summary>
		/// [全般 - 終了]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ExitCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// 閉じる
			this.Close();
		}

		/// <summary>
		/// [全般 - 終了]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ExitCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute	= true;
		}

		/// <summary>
		/// [ツール - ML判別の設定]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetJudgeLayoutCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				// The dialog edits a clone, so cancelling leaves MyData unchanged. Only on OK is
				// the edited copy assigned back.
				JudgeMLFileSettings				clone			= ( this.MyData.JudgeMLFileSettings.Clone() as JudgeMLFileSettings );
				TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettings	settingsWindow	= new TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettings( m_oRootControlelr.ApplicationController.OperateEdition, clone );

				if(settingsWindow.ShowDialog() != EnumResult.OK)
				{
					return;
				}

				this.MyData.JudgeMLFileSettings		= settingsWindow.GetData();
				// Marking the settings as edited is what makes the close, import and export
				// prompts ask about unsaved changes.
				this.MyData.IsEdit					= true;
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ツール - ML判別の設定]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetJudgeLayoutCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// CanExecute starts out false, so each early return keeps the command disabled. The
			// command is enabled only when the settings, their service settings and folder
			// watching are all present or on.
			if(this.MyData == null)
			{
				return;
			}
			if(this.MyData.ServiceSettings == null)
			{
				return;
			}
			if(this.MyData.ServiceSettings.IsFolderWatch == false)
			{
				return;
			}

			e.CanExecute	= true;
		}
		
		/// <summary>
		/// [ツール - 判別送信先の設定]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetJudgePrinterCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				EnumOperateEdition				edition			= m_oRootControlelr.ApplicationController.OperateEdition;
				JudgeDestinationSettings		clone			= ( this.MyData.JudgeDestinationSettings.Clone() as JudgeDestinationSettings );
				// This is the same cloud availability rule that destination validation uses.
				bool							isAvailableCloudModel	= m_oRootControlelr.ApplicationController.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online && m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter;
				// The prefix is the application controller's prefix joined directly with its
				// thread-ID character, with no separator.
				string							sasThreadIDPrefix		= m_oRootControlelr.ApplicationController.GetSasThreadIDPrefix() + m_oRootControlelr.ApplicationController.SasThreadIDCharacter;
				// The dialog also receives the online state, separately from the cloud
				// availability flag.
				TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeDestinationSettings	settingsWindow	= new TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeDestinationSettings( edition, clone, sasThreadIDPrefix, m_oRootControlelr.ApplicationController.IsOnline, isAvailableCloudModel);

				if(settingsWindow.ShowDialog() != EnumResult.OK)
				{
					return;
				}

				this.MyData.JudgeDestinationSettings	= settingsWindow.GetData();
				this.MyData.IsEdit						= true;
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ツール - 判別送信先の設定]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetJudgePrinterCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			if(this.MyData == null)
			{
				return;
			}
			if(this.MyData.ServiceSettings == null)
			{
				return;
			}
			if(this.MyData.ServiceSettings.IsFolderWatch == false)
			{
				return;
			}

			e.CanExecute	= true;
		}
		
		/// <summary>
		/// [ツール - ネットワーク設定]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetNetworkConfigurationCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				// As with the other dialogs, the network dialog works on a clone that replaces the
				// live settings only on OK.
				Dialog.SetNetworkConfiguration	settingsWindow	= new Dialog.SetNetworkConfiguration( this.MyData.NetworkWatchSettings.Clone() as NetworkWatchSettings );
				
				if(settingsWindow.ShowDialog() != EnumResult.OK)
				{
					return;
				}

				this.MyData.NetworkWatchSettings	= settingsWindow.GetData();
				this.MyData.IsEdit					= true;
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ツール - ネットワーク設定]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void SetNetworkConfigurationCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// The network command is enabled only when network watching is on, while the two judge
			// commands follow folder watching.
			if(this.MyData == null)
			{
				return;
			}

			if(this.MyData.ServiceSettings == null)
			{
				return;
			}

			if(this.MyData.ServiceSettings.IsNetworkWatch == false)
			{
				return;
			}

			e.CanExecute	= true;
		}
		
		/// <summary>
		/// [ツール - インポート]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ImportCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// 未保存のデータがあれば
			if( this.MyData.IsEdit == true )
			{
				// 現在の設定を強制上書にて、インポートしてから保存ボタンを押してください。
				if(MessageBoxBase.ShowQuestionLevelMessage( MainWindowString.ImportPromptMessage, MessageBoxButton.YesNo, MessageBoxResult.No ) != MessageBoxResult.Yes)
				{
					// Unless the user answers Yes, unsaved edits are kept and no file dialog
					// opens.
					return;
				}
			}

			try
			{
				CustomOpenFileDialog openFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.ImportEnvironmentSettings);
				openFileDialog.Title	= MainWindowString.ImportFileDialogTitle;
				openFileDialog.Filter	= MainWindowString.ImportFileDialogFilter;
				if( openFileDialog.ShowDialog(this) != EnumResult.OK)
				{
					return;
				}
				
				// The import replaces the settings held by the application controller. MyData
				// still points to the old object until BindMLWatchSettings runs.
				m_oRootControlelr.ApplicationController.Import( openFileDialog.FileName );
				
				// IsEdit is set on the old object, and BindMLWatchSettings then copies it to the
				// imported object. The imported settings therefore count as unsaved until Save,
				// and the title shows "*".
				this.MyData.IsEdit	= true;
				BindMLWatchSettings();
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ツール - インポート]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ImportCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// The command stays disabled until a settings object is bound.
			e.CanExecute	= false;

			if(this.MyData == null)
			{
				return;
			}

			e.CanExecute	= true;
		}
		
		/// <summary>
		/// [ツール - エクスポート]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ExportCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// 未保存のデータがあれば
			if( this.MyData.IsEdit == true )
			{
				// 設定を保存した状態でエクスポートを実行しますか？
				if(MessageBoxBase.ShowQuestionLevelMessage( MainWindowString.ExportPromptMessage, MessageBoxButton.YesNo, MessageBoxResult.No ) != MessageBoxResult.Yes)
				{
					// Declining aborts the export outright. The export never proceeds with unsaved
					// edits.
					return;
				}

				// 保存に失敗
				if( this.Save() == false )
				{
					return;
				}
				
				// サービス再起動に失敗
				if( RestartService() == false )
				{
					// A cancelled restart prompt also aborts the export. Choosing No still exports
					// after the save.
					return;
				}
			}

			try
			{
				CustomSaveFileDialog saveFileDialog = CustomSaveFileDialog.Create(EnumFileDialogType.ExportEnvironmentSettings);
				saveFileDialog.Title	= MainWindowString.ExportFileDialogTitle;
				saveFileDialog.Filter	= MainWindowString.ExportFileDialogFilter;
				if( saveFileDialog.ShowDialog(this) != EnumResult.OK)
				{
					return;
				}

				// The export is written from the bound settings object, which at this point has
				// either no unsaved edits or has just been saved.
				this.MyData.Export( saveFileDialog.FileName );
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ツール - エクスポート]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ExportCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// As with Import, the command is enabled only once settings are bound.
			e.CanExecute	= false;

			if(this.MyData == null)
			{
				return;
			}

			e.CanExecute	= true;
		}

		/// <summary>
		/// [ヘルプ - ツールバーのヘルプ(&H)]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void HelpCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				// This always opens the help page for the main window, whatever control has focus.
				HelpInfo.ShowHelp( HelpIdDictionary.Main );
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ヘルプ - ツールバーのヘルプ(&H)]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void HelpCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute	= true;
		}
		
		/// <summary>
		/// [ヘルプ - ソフトウェア製品情報(&A)]イベント
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void AboutCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			try
			{
				//ダイアログ表示
				Dialog.About	about	= new Dialog.About(m_oRootControlelr.ApplicationController.CommonSettings.Edition);
				about.ShowDialog();
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
				// NOP
			}
		}

		/// <summary>
		/// [ヘルプ - ソフトウェア製品情報(&A)]イベント(実行可能判定)
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void AboutCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute	= true;
		}

		/// <summary>
		/// ThemedWindowがロードされた時の処理です。
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">各種パラメータ</param>
		private void ThemedWindow_Loaded( object sender, RoutedEventArgs e )
		{
			try
			{
				// The catch absorbs failures such as a Loaded event firing before Initialize has
				// set the controller.
				RefreshWindowTitle();
			}
			catch
			{
				// no handle
			}
		}
		
		/// <summary>
		/// MLWatchのプロパティが変更された時に発生する
		/// </summary>
		/// <param name="sender">MLWatch MLWatch設定情報</param>
		/// <param name="e">プロパティ情報</param>
		private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only IsEdit changes refresh the title. Other property changes leave it unchanged.
			if(e.PropertyName == "IsEdit")
			{
				RefreshWindowTitle();
			}
		}
		
		/// <summary>
		/// Closingイベントが発生した時の処理
		/// </summary>
		/// <param name="e">各種データ</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(this.MyData != null)
			{
				if(this.MyData.IsEdit == true)
				{
					// Cancel is the default and keeps the window open. Yes saves and may restart
					// the service. No matches no case, so the window closes without saving.
					switch(MessageBoxBase.ShowQuestionLevelMessage( MainWindowString.FileSaveClosingPromptMessage, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel ))
					{
						case MessageBoxResult.Cancel:
							e.Cancel	= true;
							break;
						case MessageBoxResult.Yes:
							try
							{
								// A failed save or a cancelled restart prompt keeps the window
								// open. Either failure has already shown its own message.
								if( Save() == false )
								{
									e.Cancel	= true;
									return;
								}
								
								if(this.RestartService() == false)
								{
									e.Cancel	= true;
									return;
								}
							}
							catch( Exception expt )
							{
								MessageBoxBase.ShowWarnningLevelMessage( expt.Message, MessageBoxButton.OK );
								e.Cancel	= true;
								return;
							}
							break;
					}
				}
			}

			try
			{				
				// This check also runs when there are no unsaved edits. Answering No cancels the
				// close while the service control thread is busy.
				if(ctrlService != null && ctrlService.IsBusyServiceControllThread == true)
				{
					if(MessageBoxBase.ShowQuestionLevelMessage( MainWindowString.ServiceControllIsBusyPromptMessage, MessageBoxButton.YesNo, MessageBoxResult.Yes ) == MessageBoxResult.No)
					{
						e.Cancel	= true;
						return;
					}
				}
			}
			catch( Exception expt )
			{
				MessageBoxBase.ShowWarnningLevelMessage(expt.Message, MessageBoxButton.OK);
				// If this check throws, the message is shown and the method returns without
				// calling base.OnClosing, leaving e.Cancel as it was.
				return;
			}
			
			// The base class is reached only when every check above has passed without an early
			// return.
			base.OnClosing (e);
		}
	}
}
