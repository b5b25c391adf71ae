/*
 * Manages application-wide state for the print application. The constructor sets string resources,
 * the application type, the display name, the version string and the UI flag. Initialize
 * subscribes to events from the file, print, preview, input, internal-data and layout-list
 * managers, then loads the option and window-size XML files from DataFolder. Each event handler
 * recomputes the operation mode and/or application status and raises StatusChanged with the old
 * and new values. EditDefault and EditOption dereference the loaded settings, so Initialize must
 * succeed before either is called.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using System.Xml.Serialization;
using TELRIVIA.MLV5.MLPrint.App.Data;
using TELRIVIA.MLV5.Common.Date.UI.Dialog;

namespace TELRIVIA.MLV5.MLPrint.App
{
	/// <summary>
	/// アプリケーションを管理するクラス
	/// </summary>
	/// <remarks>
	/// アプリケーション全体の管理を行う。
	/// </remarks>
	public class Manager : ManagerBase
	{
		/// <summary>
		/// Replaced wholesale by EditDefault when its dialog returns OK, so callers should re-read
		/// the Default property rather than keep the old instance.
		/// </summary>
		private Data.Default m_oDefault = new Data.Default();

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="IsCreateUIElement">
        /// UI作成区分
        /// </param>
        public Manager(bool IsCreateUIElement)
		{
            // The string dictionary is attached to a new FrameworkElement, and that element is
            // handed to the base class.
            this.SetRecource(new FrameworkElement()
            {
                Resources = LibResource.GetDictionary("App/String.xaml"),
            });

            this.ApplicationType = EnumApplicationType.MLPrint;

            // Depends on ApplicationType being assigned on the line above, because the name is
            // that enum value's display string.
            this.Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), this.ApplicationType);

            // Holds the executing assembly's version in its dotted string form.
            this.m_sApplicationVersion = $"{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}";

            this.IsCreateUIElement = IsCreateUIElement;
        }

		/// <summary>
		/// 運用モード変更ハンドラー
		/// </summary>
		public delegate void StatusChangedEventHandler(EnumOperationMode eOldOperationMode, EnumApplicationStatus eOldApplicationStatus, EnumOperationMode eNewOperationMode, EnumApplicationStatus eNewApplicationStatus);

		/// <summary>
		/// アプリケーションの状態変更イベント
		/// </summary>
		public event StatusChangedEventHandler StatusChanged;

		/// <summary>
		/// オプション変更ハンドラー
		/// </summary>
		public delegate void OptionChangedEventHandler();

		/// <summary>
		/// オプション変更イベント
		/// </summary>
		public event OptionChangedEventHandler OptionChanged;

        /// <summary>
		/// 現在のオペレーションモード
		/// </summary>
		private EnumOperationMode m_eOperationMode = EnumOperationMode.Closed;

		/// <summary>
		/// 現在の動作状態
		/// </summary>
		private EnumApplicationStatus m_eApplicationStatus = EnumApplicationStatus.Default;

		/// <summary>
		/// オプション
		/// </summary>
		private Option m_oOption;

		/// <summary>
		/// ウィンドウ表示設定
		/// </summary>
		private WindowSettings m_oWindowSettings;

		/// <summary>
		/// オプションのデータ
		/// </summary>
		public Option OptionData
		{
			get => m_oOption;
		}

        /// <summary>
        /// Returns whichever instance is current, which is a different object after an OK from
        /// EditDefault.
        /// </summary>
        public Data.Default Default
		{
			get => m_oDefault;
		}

		/// <summary>
		/// Define WindowSettings
		/// </summary>
		public WindowSettings WindowSettings
		{
			get => m_oWindowSettings;
		}

		/// <summary>
		/// 現在のオペレーションモード
		/// </summary>
		public EnumOperationMode OperationMode
		{
			get => m_eOperationMode;
		}

		/// <summary>
		/// 現在の動作状態
		/// </summary>
		public EnumApplicationStatus ApplicationStatus
		{
			get => m_eApplicationStatus;
		}

		/// <summary>
		/// オプションファイルパス
		/// </summary>
		private string OptionFilePath
		{
			// Recomputed on every access, so it always follows the current DataFolder;
			// SaveOptionFileToServer is given the same file name.
			get => Path.Combine(DataFolder, "MLPrint.Option.xml");
		}

		/// <summary>
		/// ウィンドウ表示設定
		/// </summary>
		private string WindowSettingsFilePath
		{
			get => Path.Combine(DataFolder, "MLPrint.WindowSettings.xml");
		}

		/// <summary>
		/// アプリケーションを初期化する
		/// </summary>
		/// <param name="sError">エラー情報を格納する変数</param>
		/// <returns>初期化が成功したか失敗したか</returns>
		public override bool Initialize(out string sError)
		{
			sError = string.Empty;

			// If the base initialization fails, no events are subscribed and no settings are
			// loaded, so m_oOption and m_oWindowSettings stay null.
			if (!base.Initialize(out sError))
			{
				return false;
			}

			// ファイル操作イベント
			MLPrint.Manager.File.Closed += File_Closed;
			MLPrint.Manager.File.Opened += File_Opened;
			// Every handler subscribed here and below funnels into CreateOperationMode and/or
			// CreateApplicationStatus and then raises StatusChanged.
			MLPrint.Manager.File.SyncStatusChanged += DetachPrintitngInfo_SyncStatusChange;

			// 出力処理イベント
			MLPrint.Manager.Print.PrintStatusChanged += Print_PrintStatusChanged;
			MLPrint.Manager.Preview.PreviewStatusChanged += Preview_PreviewStatusChanged;

			// 入力処理
			// 入力値の取得
			MLPrint.Manager.Input.ReadStatusChanged += Input_ReadStatusChanged;

			// 内部データの取得処理
			MLPrint.Manager.InternalData.ReadStatusChanged += InternalData_ReadStatusChanged;

			// レイアウト判定処理
			MLPrint.Manager.LayoutList.LayoutListStatusChanged += LayoutList_LayoutListStatusChanged;

			// オプションファイルの読込み
			if (!LoadOptionData(out sError))
			{
				// Wraps the raw exception message in the user-facing option-file error text.
				sError = Common.App.StringResource.MessageBoxText.GetLoadOptionFile(sError);
				return false;
			}

			// ウィンドウ表示設定の読込み
			if (!LoadWindowSettings(out sError))
			{
				// A window-settings file that is present but unreadable fails initialization,
				// while a missing file does not.
				sError = Common.App.StringResource.MessageBoxText.GetLoadWindowSettingsFile(sError);
				return false;
			}

			return true;
		}

        /// <summary>
		/// 基準日設定 ダイアログ
		/// </summary>
		/// <returns></returns>
		public EnumResult EditDefault()
		{
			// The dialog edits a clone, so a cancelled dialog leaves m_oDefault untouched.
			var window = new UI.Dialog.Default
			{
				DataContext = m_oDefault.Clone() as Data.Default,
			};

			// The dialog opens at the last saved size.
			window.Width = m_oWindowSettings.SizeSettings.DefaultDialogWidth;
			window.Height = m_oWindowSettings.SizeSettings.DefaultDialogHeight;

			var result = window.ShowDialog();

			var bIsDataChanged = false;

			// Size changes are persisted whether the dialog ended with OK or Cancel, and the file
			// is written only when width or height actually differs.
			if (!object.Equals(m_oWindowSettings.SizeSettings.DefaultDialogWidth, window.Width))
			{
				m_oWindowSettings.SizeSettings.DefaultDialogWidth = window.Width;
                
				bIsDataChanged = true;
			}

			if (!object.Equals(m_oWindowSettings.SizeSettings.DefaultDialogHeight, window.Height))
			{
				m_oWindowSettings.SizeSettings.DefaultDialogHeight = window.Height;
                
				bIsDataChanged = true;
			}

			if (bIsDataChanged)
			{
				SaveWindowSettings();
			}

            if (result == EnumResult.OK)
			{
				// Only on OK does the dialog's edited clone become the current default data.
				m_oDefault = window.DataContext as Data.Default;
			}

			return result;
		}

		/// <summary>
		/// オプション設定ダイアログ
		/// </summary>
		public EnumResult EditOption()
		{
			// Three separate clones are used: one kept as the pre-edit snapshot, one passed to the
			// constructor, and one bound as DataContext. SaveOptionDataAction lets the dialog
			// write an option object to disk through SaveOptionData before it closes.
			var oOldOption = m_oOption.Clone();

			var window = new UI.Dialog.Option(m_oOption.Clone())
			{
                OldOption = oOldOption,
				DataContext = m_oOption.Clone(),
				SaveOptionDataAction = delegate(Option oOption) { SaveOptionData(oOption); },
			};
			var result = window.ShowDialog();
			if (result == EnumResult.OK)
			{
                m_oOption = window.DataContext as Option;
                
                // This snapshot is taken after m_oOption already holds the dialog's DataContext.
                // The comparisons below therefore detect only what GetOptionData changed relative
                // to that DataContext, not changes relative to oOldOption.
                var oBeforeOption = this.m_oOption.Clone();
                
                this.m_oOption = window.GetOptionData(this.m_oOption);

                // Subscribers are notified before the filter, keypad and preview reactions below
                // run.
                if (OptionChanged != null) OptionChanged();

                if (m_oOption.InputSettings.FilterCondition != oBeforeOption.InputSettings.FilterCondition)
                {
					MLPrint.Manager.Input.ClearFilter();
                }

                // テンキー表示設定の変更チェックおよび反映処理
                if ((m_oOption.InputSettings.NumericKeyPattern != oBeforeOption.InputSettings.NumericKeyPattern) ||
                    (m_oOption.InputSettings.NumericKeyAction != oBeforeOption.InputSettings.NumericKeyAction))
                {
                    // Both the keypad pattern and the keypad action are passed together, so a
                    // change to either one rebuilds the layout.
                    MLPrint.Manager.NumericKey.NumericKeyView.UpdateNumericKeypadLayout(m_oOption.InputSettings.NumericKeyPattern,
                                                                                           m_oOption.InputSettings.NumericKeyAction);
                }

                // プレビュー表示の変更チェックおよび反映処理
                if(m_oOption.PrintSettings.PreviewType != oBeforeOption.PrintSettings.PreviewType)
                {
                    MLPrint.Manager.Preview.OnModifyOptionSetting();
                }
            }
			return result;
		}

		/// <summary>
		/// オプションデータの保存
		/// </summary>
		/// <param name="oOption">オプションファイルの内容を持ったオブジェクト</param>
		public bool SaveOptionData(Option oOption = null)
		{
			try
			{
				// The containing folder is created first when it is missing, because SaveFile is
				// called with the full path.
				var sFolderPath = Path.GetDirectoryName(OptionFilePath);
				if (!Directory.Exists(sFolderPath))
				{
					Common.File.Library.CreateFolder(sFolderPath);
				}

				// With no argument the current options are saved; the option dialog passes its own
				// edited object instead.
				var oData = m_oOption;
				if (oOption != null)
				{
					oData = oOption;
				}

				string sError;
				// On a failed save the error is shown and false is returned before the server copy
				// is attempted.
				if (Common.File.Library.SaveFile(OptionFilePath, oData, out sError, FileShare.Read) != Common.File.EnumSaveResult.OK)
				{
                    MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSaveOptionFile(sError), MessageBoxButton.OK, null, "#AppName#");
					return false;
				}

				// Runs only after the local file has been written successfully.
				SaveOptionFileToServer("MLPrint.Option.xml");

				// The change flags are cleared on m_oOption's layout settings even when a
				// different oOption object was the one saved.
				if (m_oOption.InternalDataLayoutSettings != null)
				{
					m_oOption.InternalDataLayoutSettings.ClearDidFieldValuesChange();
				}

				return true;
			}
			catch (Exception ex)
			{
                // Exceptions are logged, shown to the user and turned into a false return; none
                // escape this method.
                this.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSaveOptionFile(ex.Message), MessageBoxButton.OK, null, "#AppName#");
                return false;
			}
		}

		/// <summary>
		/// ウィンドウ表示設定の保存
		/// </summary>
		public bool SaveWindowSettings()
		{
			try
			{
				var sFolderPath = Path.GetDirectoryName(WindowSettingsFilePath);
				if (!Directory.Exists(sFolderPath))
				{
					Common.File.Library.CreateFolder(sFolderPath);
				}

				string sError;
				// The whole window-settings object is written, including the default dialog size
				// updated by EditDefault.
				if (Common.File.Library.SaveFile(WindowSettingsFilePath, m_oWindowSettings, out sError, FileShare.Read) != Common.File.EnumSaveResult.OK)
				{
                    MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSaveWindowSettingsFile(sError), MessageBoxButton.OK, null, "#AppName#");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
                this.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSaveWindowSettingsFile(ex.Message), MessageBoxButton.OK, null, "#AppName#");
                return false;
			}
		}

		/// <summary>
		/// バージョン情報 ダイアログ
		/// </summary>
		public EnumResult ShowVersion()
		{
			Exception detail;
			// The exception detail from the version dialog is not used.
			var result = new UI.Dialog.Version().ShowDialog(out detail);
			return result;
		}

		/// <summary>
		/// ヘルプを表示
		/// </summary>
		public bool ShowHelp()
		{
			return base.ShowHelp("MLPrint_ApplicationMenu");
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void Exit()
		{
			MLPrint.Manager.Window.CloseMain();
		}

		/// <summary>
		/// マニュアルpdfを表示
		/// </summary>
		public bool ShowManualPdf()
		{
			return base.ShowManual();
		}

		/// <summary>
		/// 運用モードを作成
		/// </summary>
		/// <returns>
		/// 作成した運用モード
		/// </returns>
		private EnumOperationMode CreateOperationMode()
		{
			// With no file open the mode is Closed. Layout maps to PrintLayout and Sort maps to
			// PrintSort; any other file type throws InvalidOperationException, which then
			// propagates out of File_Opened or File_Closed.
			if (!MLPrint.Manager.File.IsOpened) return EnumOperationMode.Closed;
			switch (MLPrint.Manager.File.FileType)
			{
				case EnumFileType.Layout:
					return EnumOperationMode.PrintLayout;
				case EnumFileType.Sort:
					return EnumOperationMode.PrintSort;
				default:// NotSupport
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// 動作状態を作成
		/// </summary>
		/// <returns>
		/// 作成した動作状態
		/// </returns>
		private EnumApplicationStatus CreateApplicationStatus()
		{
			// 出力処理の実行中
			if (MLPrint.Manager.Print.IsRun) return EnumApplicationStatus.RunningPrint;

			// プレビュー表示の実行中
			if (MLPrint.Manager.Preview.IsRun) return EnumApplicationStatus.RunningPreview;

			// 入力値取得処理の実行中
			if ((MLPrint.Manager.Input.IsRead) || (MLPrint.Manager.InternalData.IsRead))
				return EnumApplicationStatus.RunningReadInputValue;
				
			// チェック項目との入力値の自動判定処理の実行中
			if (MLPrint.Manager.Input.IsInputCheck) return EnumApplicationStatus.RunningInputCheck;

			// LO判定処理の実行中
			if (MLPrint.Manager.LayoutList.IsRun) return EnumApplicationStatus.RunningJudgeLayout;

			// ソート実行中
			if (MLPrint.Manager.File.IsSync) return EnumApplicationStatus.RunningSync;

			// The checks above run in priority order and the first running task wins. For example,
			// if printing and a sort are both running, the result is RunningPrint. Default is
			// returned only when nothing is running.
			return EnumApplicationStatus.Default;
		}

		/// <summary>
		/// オプションファイルの読み込み
		/// </summary>
		/// <param name="sError">エラー情報</param>
		/// <returns>読み込みに成功した場合にはtrue。</returns>
		private bool LoadOptionData(out string sError)
		{
			// Traced cases: a readable file gives true. A missing file or a read exception with
			// m_oOption still null falls back to a new Option in finally and also gives true.
			// False results only when m_oOption was already non-null and the file was missing or
			// unreadable.
			var bResult = false;
			sError = string.Empty;

			try
			{
				var sFilePath = OptionFilePath;
				if (System.IO.File.Exists(sFilePath))
				{
					using (Stream oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						var oSerializer = new XmlSerializer(typeof(Option));
						// If deserialization throws, the previous m_oOption, or null, is kept, and
						// the finally block decides the result.
						m_oOption = (Option)oSerializer.Deserialize(oStream);
						bResult = true;
					}
				}
			}
			catch (Exception ex)
			{
				sError = ex.Message;
                this.OutputExceptionLog(ex);
            }
			finally
			{
				// Guarantees m_oOption is non-null after every call, so EditOption and
				// SaveOptionData can dereference it.
				if (m_oOption == null)
				{
					m_oOption = new Option();
					bResult = true;
				}
			}
			return bResult;
		}

		/// <summary>
		/// ウィンドウ表示設定の読み込み
		/// </summary>
		/// <param name="sError">エラー情報</param>
		/// <returns>読み込みに成功した場合にはtrue。</returns>
		private bool LoadWindowSettings(out string sError)
		{
			// Starts as true, so a missing file counts as success and only an exception turns the
			// result false.
			var bResult = true;
			sError = string.Empty;

			try
			{
				var sFilePath = WindowSettingsFilePath;
				if (System.IO.File.Exists(sFilePath))
				{
					using (var oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						var oSerializer = new XmlSerializer(typeof(WindowSettings));
						m_oWindowSettings = (WindowSettings)oSerializer.Deserialize(oStream);
					}
				}
			}
			catch (Exception ex)
			{
				sError = ex.Message;
                this.OutputExceptionLog(ex);
                bResult = false;
			}
			finally
			{
				if (m_oWindowSettings == null)
				{
					// Ensures EditDefault can always read SizeSettings, even after a failed read.
					m_oWindowSettings = new WindowSettings();
				}
			}
			return bResult;
		}

		#region 運用状態，動作状態変更処理

		/// <summary>
		/// ファイルを開いた時の処理
		/// </summary>
		/// <param name="sFilePath">
		/// 開いたファイルパス
		/// </param>
		/// <param name="eFileType">
		/// 開いたファイルの種類
		/// </param>
		/// <param name="oMLFile">
		/// 開いたファイル
		/// </param>
		private void File_Opened(string sFilePath, EnumFileType eFileType, MLFile oMLFile)
		{
			var eOldOperationMode = m_eOperationMode;
			var eOldApplicationStatus = m_eApplicationStatus;
			// Opening or closing a file is the only path that changes the operation mode; both
			// mode and status are recomputed here.
			m_eOperationMode = CreateOperationMode();
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(eOldOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// ファイルを閉じた時の処理
		/// </summary>
		/// <param name="oMLFile">
		/// 閉じたファイル
		/// </param>
		private void File_Closed(MLFile oMLFile)
		{
			var eOldOperationMode = m_eOperationMode;
			var eOldApplicationStatus = m_eApplicationStatus;
			// Recomputed after close, so while no file is open the mode returns to Closed.
			m_eOperationMode = CreateOperationMode();
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(eOldOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// 出力状態の変更時の処理
		/// </summary>
		private void Print_PrintStatusChanged()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			m_eApplicationStatus = CreateApplicationStatus();
			// Status-only handlers pass the unchanged mode as both old and new. StatusChanged
			// fires even when the recomputed status equals the old one.
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		///プレビュー表示の状態の変更時の処理
		/// </summary>
		private void Preview_PreviewStatusChanged()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// 入力値の取得状態変更時の処理
		/// </summary>
		private void Input_ReadStatusChanged()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			// Input and internal-data reads both map to RunningReadInputValue, so either event
			// recomputes the same combined status.
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// 入力値の取得状態変更時の処理
		/// </summary>
		private void InternalData_ReadStatusChanged()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// LO判定状態の変更時の処理
		/// </summary>
		private void LayoutList_LayoutListStatusChanged()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		/// <summary>
		/// ソート状態の変更時の処理
		/// </summary>
		private void DetachPrintitngInfo_SyncStatusChange()
		{
			var eOldApplicationStatus = m_eApplicationStatus;
			// Raised by the file manager's sync-status event, which corresponds to RunningSync,
			// the lowest-priority running status.
			m_eApplicationStatus = CreateApplicationStatus();
			if (StatusChanged != null) StatusChanged(m_eOperationMode, eOldApplicationStatus, m_eOperationMode, m_eApplicationStatus);
		}

		#endregion
	}
}
