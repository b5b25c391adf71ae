/*
 * Acts as the application-level manager for the layout designer. It owns the option data, the
 * EAN-UCC settings, the server dialog settings and an initial-check record, and it handles
 * startup, the option dialog, version prompts and saving. The constructor wires in the string
 * resources and records the application type, name and assembly version. Initialize runs the base
 * setup, then loads the option XML from the data folder and the server dialog settings. Most later
 * methods dereference m_oOption, so Initialize must run first. EditOption copies default-layout
 * values into DesignSettings for the dialog and copies them back after OK. It then saves a clone
 * and raises OptionChanged. Startup code reads command-line switches twice: once to decide
 * password authentication and once to choose which document to open or create.
 */
using System;
using System.Linq;
using MLV5 = TELRIVIA.MLV5;

namespace TELRIVIA.MLV5.MLDesign.App
{
	/// <summary>
	/// PCMLマネージャ
	/// </summary>
	public class Manager : Common.App.ManagerBase
	{
		#region 定数

		/// <summary>
		/// 定数
		/// </summary>
		private class Const
		{
			/// <summary>コマンドパラメータ：タイプ</summary>
			public const string CmdParamType = "/t:";
			/// <summary>コマンドパラメータ：Hキー起動中にパスワード認証をスキップする</summary>
			public const string CmdParamSkip = "/s";
			/// <summary>コマンドパラメータ：ヘッダテール設定ファイル(Hキー起動)</summary>
			public const string CmdParamHeadTailSettings = "/hl:";
			/// <summary>コマンドパラメータ：括弧シフト設定を共通設定として保存するかどうか(Hキー起動)</summary>
			public const string CmdParamHeadTailIsGlobal = "/hg:";
			/// <summary>コマンドパラメータ：括弧シフト共通設定ファイル名(Hキー起動)</summary>
			public const string CmdParamHeadTailGlobalFile = "/hf:";
			/// <summary>コマンドパラメータ：括弧シフト共通設定の参照先(Hキー起動)</summary>
			public const string CmdParamHeadTailGlobalRefer = "/hr:";
			/// <summary>コマンドパラメータ：グローバル画面表示形式</summary>
			public const string CmdParamGlobalDispType = "/gt:";
			/// <summary>コマンドパラメータ: アップデート編集から遷移 ライトバージョン起動</summary>
			public const string CmdParamIsCompact = "/IsCompact";
		}

		#endregion 定数

		/// <summary>
		/// オプション変更イベントデリゲート
		/// </summary>
		public delegate void OptionChangedEventHandler();

		#region イベント

		/// <summary>
		/// オプション変更イベント
		/// </summary>
		public event OptionChangedEventHandler OptionChanged;

		#endregion イベント

		#region メンバ

		/// <summary>
		/// オプションデータのニューインスタンス
		/// </summary>
		private Data.Option m_oOption;

		/// <summary>
		/// オプション初回チェックデータのニューインスタンス
		/// </summary>
		private Data.OptionInitialCheck m_oOptionInitialCheck;

		/// <summary>
		/// EAN-UCC設定データのニューインスタンス
		/// </summary>
		private Data.EanUccSetting m_oEanUccSetting = new Data.EanUccSetting();

		/// <summary>
		/// PC Connectサーバ設定ダイアログのニューインスタンス
		/// </summary>
		private Data.ServerDialogSettings m_oServerDialogSettings = new Data.ServerDialogSettings();

		/// <summary>
		/// 一時的な詳細設定モード
		/// </summary>
		private bool m_bTemporaryAdvance;

		/// <summary>
		/// 次にオプション設定を起動するときのデバイスタイプ
		/// </summary>
		private Common.Design.EnumDeviceType? m_eNextDeviceType = null;

		/// <summary>
		/// 起動のグローバルウィンドウの種類
		/// </summary>
		private File.EnumGlobalWindowType m_oStartUpGlobalType;

		/// <summary>
		/// オプションファイルを新規作成かどうか
		/// </summary>
		private bool m_bCreateOptionFileAtStartup = false;

		/// <summary>
		/// 詳細互換スイートデータ
		/// </summary>
		private Data.ProCompatibleSettings m_oProCompatibleSettings;

		/// <summary>
		/// Exposed only through TemporaryEnableEndOfSupportPrinter; nothing else in this class
		/// reads or writes it.
		/// </summary>
		private bool m_bTemporaryEnableEndOfSupportPrinter = false;

		#endregion メンバ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Manager()
		{
			// A bare FrameworkElement serves only as a carrier for the String.xaml resource
			// dictionary, which is handed to the base class through SetRecource.
			System.Windows.FrameworkElement oElement = new System.Windows.FrameworkElement();
			oElement.Resources = LibResource.GetDictionary("App/String.xaml");
			base.SetRecource(oElement);
			base.ApplicationType = Common.App.EnumApplicationType.MLDesign;
			// Name comes from the display-string attribute of the ApplicationType enum value, so
			// ApplicationType must be assigned on the line above first.
			base.Name = Common.App.DisplayStringAttributeApp.GetEnumDisplayString(typeof(Common.App.EnumApplicationType), (object)base.ApplicationType);
			// Stores the full assembly version as text, formatted by Version.ToString through the
			// "{0}" placeholder.
			m_sApplicationVersion = string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
		}

		#region プロパティ

		/// <summary>
		/// オプションデータのプロパティ
		/// </summary>
		public Data.Option OptionData
		{
			get
			{
				return m_oOption;
			}
		}

		/// <summary>
		/// EAN-UCC設定データのプロパティ
		/// </summary>
		public Data.EanUccSetting EanUccSetting
		{
			get
			{
				return m_oEanUccSetting;
			}
		}
		/// <summary>
		/// PC Connectサーバ設定ダイアログ情報を取得
		/// </summary>
		public Data.ServerDialogSettings ServerDialogSettings
		{
			get { return m_oServerDialogSettings; }
		}

		/// <summary>
		/// 詳細設定モードプロパティ
		/// </summary>
		public bool IsAdvanceMode
		{
			get
			{
				return !IsBasicMode;
			}
		}

		/// <summary>
		/// 簡易設定モードかどうかを返す
		/// </summary>
		public bool IsBasicMode
		{
			get
			{
				bool bBasicMode = false;

				// Basic mode holds only when no temporary advanced override is active, options are
				// loaded and OperationMode is Basic. Before Initialize loads m_oOption, the
				// property therefore reports advanced mode.
				if (!m_bTemporaryAdvance && m_oOption != null && m_oOption.BasicSetting.OperationMode == Common.App.EnumOperationMode.Basic)
				{
					bBasicMode = true;
				}
				else
				{
					bBasicMode = false;
				}

				return bBasicMode;
			}
		}

		/// <summary>
		/// 一時的な詳細設定モードのプロパティ
		/// </summary>
		public bool IsTemporaryAdvanceMode
		{
			get
			{
				return m_bTemporaryAdvance;
			}
		}

		/// <summary>
		/// 起動のグローバルウィンドウの種類のプロパティ
		/// </summary>
		public File.EnumGlobalWindowType StartUpGlobalType
		{
			get { return m_oStartUpGlobalType; }
			set { m_oStartUpGlobalType = value; }
		}

		/// <summary>
		/// B-SA4 互換スイートデータ
		/// </summary>
		public Data.ProCompatibleSettings ProCompatibleSettings
		{
			get { return m_oProCompatibleSettings; }
		}

		/// <summary>
		/// サポート終了プリンタを一時的に使用可能にするかどうか
		/// </summary>
		public bool TemporaryEnableEndOfSupportPrinter
		{
			get { return m_bTemporaryEnableEndOfSupportPrinter; }
			set { m_bTemporaryEnableEndOfSupportPrinter = value; }
		}

		#endregion プロパティ

		#region 内部プロパティ

		/// <summary>
		/// オプションファイルのパスを取得する
		/// </summary>
		private string OptionFilePath
		{
			get
			{
				// DataFolder comes from the base class. The option, initial-check and EAN-UCC
				// files all sit side by side in it.
				return System.IO.Path.Combine(DataFolder, @"MLDesign.Option.xml");
			}
		}

		/// <summary>
		/// オプション初回チェックファイルのパスを取得する
		/// </summary>
		private string OptionInitialCheckFilePath
		{
			get
			{
				return System.IO.Path.Combine(DataFolder, @"MLDesign.Option.InitialCheck.xml");
			}
		}

		/// <summary>
		/// EAN-UCC設定ファイルのパスを取得する
		/// </summary>
		private string EanUccSettingFilePath
		{
			get
			{
				return System.IO.Path.Combine(DataFolder, @"EanUccSetting.xml");
			}
		}

		/// <summary>
		/// オプションファイル新規作成かどうか
		/// </summary>
		private bool IsCreateOptionFileAtStartup
		{
			get { return m_bCreateOptionFileAtStartup; }
		}

		#endregion 内部プロパティモード

		/// <summary>
		/// initialization
		/// </summary>
		/// <param name="sError">error message</param>
		/// <returns>true, if application run, else false.</returns>
		public override bool Initialize(out string sError)
		{
			// The do/while(false) block is a breakable scope: the first failing step breaks out
			// with bResult still false and sError describing the failure.
			bool bResult = false;
			sError = string.Empty;

			do
			{
				if (!base.Initialize(out sError)) { break; }

				// LoadOptionData substitutes a fresh Option and reports success whenever m_oOption
				// ends up null, so a missing or unreadable file normally does not stop startup
				// here. Any error text that does come back is wrapped into the load-option
				// message.
				if (!LoadOptionData(out sError))
				{
					sError = Common.App.StringResource.MessageBoxText.GetLoadOptionFile(sError);
					break;
				}

				// Replaces the instance created by the field initializer with the one loaded for
				// this run.
				m_oServerDialogSettings = Data.ServerDialogSettings.Load();

				bResult = true;

			} while (false);

			return bResult;
		}

		#region Basic Method

		/// <summary>
		/// オプションを設定する
		/// </summary>
		/// <returns>true: EnumResult.OK, else false.</returns>
		public EnumResult EditOption()
		{
			//for print lock
			bool oldpreference = MLDesign.Manager.Printer.EnablePrinterDriver;

			// Printer driver use is switched off for the whole dialog. The finally block puts the
			// caller's value back whenever it differs, whichever path the method exits by, so the
			// dialog never leaves this preference changed.
			try
			{
				//for print lock パフォーマンスチューニング
				MLDesign.Manager.Printer.EnablePrinterDriver = false;

				EnumResult eResult;
				Common.Design.EnumDeviceType oOldDeviceType = Common.Design.EnumDeviceType.TelriviaPrinter;
				// Two clones are taken. oOldOption lets the dialog compare against the starting
				// state, and oOption is the copy being edited. m_oOption stays untouched unless
				// the dialog returns OK with changes, so Cancel and Error leave the live options
				// as they were.
				Data.Option oOldOption = m_oOption.Clone();
				Data.Option oOption = m_oOption.Clone();
				
				// A device type reserved by an earlier edit made while a layout was open takes
				// precedence over the saved default, so reopening the dialog shows the pending
				// choice.
				if (m_eNextDeviceType.HasValue && m_eNextDeviceType.Value != oOption.DefaultLayout.DeviceType)
				{
					oOption.DesignSettings.DeviceType = m_eNextDeviceType.Value;
				}
				else
				{
					oOption.DesignSettings.DeviceType = oOption.DefaultLayout.DeviceType;
				}

				//カラープリンタと表示&&!IsAvailableColorPrintUIのときはラベルを反映
				if (!MLDesign.Manager.App.IsAvailableColorPrinter && oOption.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter)
				{
					// A color printer default falls back to the standard printer type when color
					// printing is not available.
					oOption.DesignSettings.DeviceType = Common.Design.EnumDeviceType.TelriviaPrinter;
				}

				// The dialog edits DesignSettings, so they are seeded from DefaultLayout here and
				// copied back to DefaultLayout after an OK with changes.
				oOption.DesignSettings.CoordinateUnit = oOption.DefaultLayout.CoordinateUnit;
				oOption.DesignSettings.PrinterModel = oOption.DefaultLayout.PrinterModel;

				oOption.DesignSettings.SheetSettings = oOption.DefaultLayout.SheetSettings;
				oOption.DesignSettings.MultipleSettings = oOption.DefaultLayout.MultipleSettings;
				oOption.DesignSettings.PrintDetailSettings = oOption.DefaultLayout.PrintDetailSettings;
				oOption.DesignSettings.BackPrintDetailSettings = oOption.DefaultLayout.BackPrintDetailSettings;

				if (oOption.DesignSettings.DeviceType == Common.Design.EnumDeviceType.TelriviaPrinter)
				{
					// Dpm is taken from the model's printer info only for this device type and
					// only when the info exists; otherwise the cloned value is kept.
					Common.Printer.PrinterInfo oPrinter = MLDesign.Manager.Printer.Printers[oOption.DefaultLayout.PrinterModel].PrinterInfo;
					if (oPrinter != null)
					{
						oOption.DesignSettings.PrinterDpm = oPrinter.Device.Dpm;
					}
				}

				// Captures the device type after the fallbacks above, so the later comparison
				// detects only changes made inside the dialog; the initial value set at its
				// declaration is always overwritten.
				oOldDeviceType = oOption.DesignSettings.DeviceType;

				UI.Dialog.Option oIUIOption = new UI.Dialog.Option();
				oIUIOption.OldOption = oOldOption;
				oIUIOption.DataContext = oOption;
				// Lets the dialog write intermediate option data to disk through SaveOptionData
				// without replacing m_oOption.
				oIUIOption.SaveOptionDataAction = (oOptionData) => { SaveOptionData(oOptionData); };

				// ShowDialog reports failure as EnumResult.Error and passes the exception out
				// through oEx instead of throwing it.
				eResult = oIUIOption.ShowDialog(out Exception oEx);

				switch (eResult)
				{
					case EnumResult.OK:
						{
							// OK without changes falls through with nothing saved and no event
							// raised.
							if (oIUIOption.IsOptionChanged)
							{
								oOption = oIUIOption.DataContext as Data.Option;

								// Switching from Advance to Basic while a file is open informs the
								// user and turns on temporary advanced mode, so IsBasicMode stays
								// false for the open layout until that flag is cleared.
								if (m_oOption.BasicSetting.OperationMode == Common.App.EnumOperationMode.Advance && oOption.BasicSetting.OperationMode == Common.App.EnumOperationMode.Basic)
								{
									if (MLDesign.Manager.File.IsOpened)
									{
										Controls.MessageBoxBase.ShowInformationLevelMessage(GetString("Message.Q_ForceBasicMode"), System.Windows.MessageBoxButton.OK, null, "#AppName#");
										string sErr = string.Empty;
										if (!MLDesign.Manager.App.ChangeTemporaryAdvanceMode(true, out sErr))
										{
											Controls.MessageBoxBase.ShowWarnningLevelMessage(GetString("Message.W_ChangeAdvanceMode", sErr), System.Windows.MessageBoxButton.OK, null, "#AppName#");
										}
									}
								}
								
								// Clears any earlier reservation; it is set again just below when
								// a file is open.
								m_eNextDeviceType = null;

								// With a layout open, the new device type is only reserved in
								// m_eNextDeviceType, and m_oOption.DefaultLayout.DeviceType keeps
								// its old value until ChangeDeviceType applies it. The message
								// appears only when the type actually changed. With no file open,
								// the type goes straight into DefaultLayout.
								if (MLDesign.Manager.File.IsOpened)
								{
									//レイアウトを開いている場合はデバイスタイプ変更を予約する
									if (oOldDeviceType != oOption.DesignSettings.DeviceType)
									{
										string sMessageNonAvailableColorPrinter = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumDeviceType), (object)oOption.DesignSettings.DeviceType);
										Controls.MessageBoxBase.ShowInformationLevelMessage(GetString("Message.Q_ChangeDeviceType", sMessageNonAvailableColorPrinter), System.Windows.MessageBoxButton.OK, null, "#AppName#");
									}
									m_eNextDeviceType = oOption.DesignSettings.DeviceType;
								}
								else
								{
									oOption.DefaultLayout.DeviceType = oOption.DesignSettings.DeviceType;
								}

								// The remaining design values are copied back unconditionally,
								// whether or not a file is open.
								oOption.DefaultLayout.CoordinateUnit = oOption.DesignSettings.CoordinateUnit;
								oOption.DefaultLayout.PrinterModel = oOption.DesignSettings.PrinterModel;

								oOption.DefaultLayout.SheetSettings = oOption.DesignSettings.SheetSettings;
								oOption.DefaultLayout.MultipleSettings = oOption.DesignSettings.MultipleSettings;
								oOption.DefaultLayout.PrintDetailSettings = oOption.DesignSettings.PrintDetailSettings;
								oOption.DefaultLayout.BackPrintDetailSettings = oOption.DesignSettings.BackPrintDetailSettings;

								m_oOption = oOption;

								// The saved copy always carries the newly chosen device type, even
								// when only reserved. Example: the default is TelriviaPrinter, a
								// layout is open and ColorPrinter is chosen. In memory the default
								// stays TelriviaPrinter with ColorPrinter reserved, while the file
								// on disk holds ColorPrinter.
								Data.Option oOptionData = m_oOption.Clone();
								oOptionData.DefaultLayout.DeviceType = oOption.DesignSettings.DeviceType;

								SaveOptionData(oOptionData);

								//プリンタドライバの設定を保存しない
								if (oldpreference != MLDesign.Manager.Printer.EnablePrinterDriver)
								{
									MLDesign.Manager.Printer.EnablePrinterDriver = oldpreference;
								}

								// Raised only after the new options are in m_oOption and the save
								// was attempted.
								OptionChanged();
							}
						}
						break;
					case EnumResult.Cancel:
						break;
					// The exception from the dialog is logged through the base class and shown to
					// the user; the Error result is still returned to the caller.
					case EnumResult.Error:
						{
							// Handle the exception.
							base.HandleException(oEx, false);
							Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSetOptionFailed(oEx), System.Windows.MessageBoxButton.OK, null, "#AppName#");
						}
						break;
				}

				return eResult;
			}
			catch (Exception ex)
			{
				// Handle the exception.
				base.HandleException(ex, false);
				// Failures outside the dialog itself, such as the printer lookup, are reported the
				// same way and turned into EnumResult.Error rather than propagated.
				Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSetOptionFailed(ex), System.Windows.MessageBoxButton.OK, null, "#AppName#");
				return EnumResult.Error;
			}
			finally
			{
				//プリンタドライバの設定を保存しない
				if (oldpreference != MLDesign.Manager.Printer.EnablePrinterDriver)
				{
					// Runs on every exit path, including the early return after an exception.
					MLDesign.Manager.Printer.EnablePrinterDriver = oldpreference;
				}
			}
		}

		/// <summary>
		/// ヘルプを表示する
		/// </summary>
		/// <returns>true: EnumResult.OK, else false.</returns>
		public bool ShowHelp()
		{
			// Passes the help topic key for the application menu to the base implementation.
			return base.ShowHelp("MLDesign_ApplicationMenu");
		}

		/// <summary>
		/// バージョン情報を表示する
		/// </summary>
		/// <returns>結果</returns>
		public EnumResult ShowVersion()
		{
			try
			{
				Exception oEx;
				EnumResult eResult;
				// Follows the same pattern as EditOption: dialog errors arrive through oEx, and
				// thrown exceptions are caught below; both end in an error message and
				// EnumResult.Error.
				eResult = new UI.Dialog.Version().ShowDialog(out oEx);
				if (eResult == EnumResult.Error)
				{
					// Handle the exception.
					base.HandleException(oEx, false);
					Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(oEx), System.Windows.MessageBoxButton.OK, null, "#AppName#");
				}
				return eResult;
			}
			catch (Exception ex)
			{
				// Handle the exception.
				base.HandleException(ex, false);
				Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetShowVersionFailed(ex), System.Windows.MessageBoxButton.OK, null, "#AppName#");
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// application exit
		/// </summary>
		public void Exit()
		{
			// Exit only closes the main window; whatever shutdown follows is left to the window's
			// own handling.
			MLDesign.Manager.Window.Main.Close();
		}

		#endregion Basic Method

		#region Original Method

		#region EanUccSetting

		/// <summary>
		/// EAN-UCC設定を保存する
		/// </summary>
		/// <returns>結果</returns>
		public bool SaveEanUccSetting()
		{
			try
			{
				// AI情報設定名称を設定する
				foreach (var v in m_oEanUccSetting.AITemplateInfos.Select((oValue, nIndex) => new { oValue, nIndex }))
				{
					// Configuration names are rebuilt from list position before every save, so the
					// first entry becomes "AICustomize0", the second "AICustomize1", and so on.
					// Names therefore match list order after entries are removed or reordered.
					v.oValue.ConfigurationName = string.Format("AICustomize{0}", v.nIndex);
				}

				string sErr;
				Common.File.EnumSaveResult eResult;
				// The file is written with FileShare.ReadWrite. A non-OK result shows the error
				// text and returns false, while thrown exceptions go to the base handler with the
				// message key and also return false.
				eResult = Common.File.Library.SaveFile(this.EanUccSettingFilePath, m_oEanUccSetting, out sErr, System.IO.FileShare.ReadWrite);
				if (eResult != Common.File.EnumSaveResult.OK)
				{
					Controls.MessageBoxBase.ShowErrorLevelMessage(GetString("Message.E_SaveEanUccSetting", sErr), System.Windows.MessageBoxButton.OK, null, "#AppName#");
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				// Handle the exception.
				base.HandleException("Message.Ex_SaveEanUccSetting", ex, true);
				return false;
			}
		}

		/// <summary>
		/// EAN-UCC設定を読込む
		/// </summary>
		/// <returns>結果</returns>
		public bool LoadEanUccSetting()
		{
			bool bResult = false;

			try
			{
				string sPath = this.EanUccSettingFilePath;
				// A missing file leaves the existing settings, which the field initializer
				// guarantees are non-null, and the method returns false.
				if (System.IO.File.Exists(sPath))
				{
					using (System.IO.Stream oStream = new System.IO.FileStream(sPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
					{
						System.Xml.Serialization.XmlSerializer oXml = new System.Xml.Serialization.XmlSerializer(typeof(Data.EanUccSetting));
						m_oEanUccSetting = oXml.Deserialize(oStream) as Data.EanUccSetting;
						foreach (var oAITemplateInfo in m_oEanUccSetting.AITemplateInfos)
						{
							// Every loaded AI template is made customizable, whatever the file
							// stored for it.
							oAITemplateInfo.CanCustomize = true;		// カスタマイズAI設定は、常に編集可能とする
						}
						bResult = true;
					}
				}
			}
			catch (Exception ex)
			{
				// Handle the exception.
				base.HandleException("Message.Ex_LoadEanUccSetting", ex, true);
			}
			finally
			{
				// When deserialization yields null, or throws before any settings object exists,
				// an empty settings object is substituted and the result becomes true.
				if (m_oEanUccSetting == null)
				{
					m_oEanUccSetting = new Data.EanUccSetting();
					bResult = true;
				}
			}

			return bResult;
		}

		#endregion EanUccSetting

		#region Other Methods

		/// <summary>
		/// 一時的な詳細設定モードを変更する
		/// </summary>
		/// <param name="bAdvanceOn">一時的な詳細設定モードしない場合は false</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>結果</returns>
		public bool ChangeTemporaryAdvanceMode(bool bAdvanceOn, out string sError)
		{
			bool bResult = false;

			sError = string.Empty;

			try
			{
				// Only the flag changes; IsBasicMode and IsAdvanceMode read it on their next
				// access.
				m_bTemporaryAdvance = bAdvanceOn;
				bResult = true;
			}
			catch (System.Exception ex)
			{
				OutputExceptionLog(ex);
				sError = ex.Message;
			}

			return bResult;
		}

		/// <summary>
		/// デバイスタイプを変更する
		/// </summary>
		public void ChangeDeviceType()
		{
			// Applies a device type reserved by EditOption while a layout was open. The
			// reservation itself is not cleared, but once applied it equals the default, so
			// EditOption's check no longer prefers it. The ?? fallback cannot be taken because
			// null was ruled out above.
			if (m_eNextDeviceType != null && m_eNextDeviceType != m_oOption.DefaultLayout.DeviceType)
			{
				m_oOption.DefaultLayout.DeviceType = m_eNextDeviceType ?? Common.Design.EnumDeviceType.TelriviaPrinter;
			}
		}

		/// <summary>
		/// パスワード認証する
		/// </summary>
		/// <returns>true: EnumResult.OK, else false.</returns>
		public bool CheckPasswordAuthentication()
		{
			bool bResult = false;

			try
			{
				//Hキー起動中のパスワード認証スキップ
				bool bPasswordSkip = true;

				// Element 0 of GetCommandLineArgs is the program itself, so the scan starts at
				// index 1.
				var arrArgs = Environment.GetCommandLineArgs();
				if (1 < arrArgs.Length)
				{
					for (int nIdx = 1; nIdx <= (arrArgs.Length - 1); nIdx++)
					{
						string sParam = arrArgs[nIdx];
						if (!string.IsNullOrEmpty(sParam))
						{
							//Hキー起動時のパスワード認証スキップを行う
							if (string.Equals(sParam, Const.CmdParamSkip, StringComparison.CurrentCultureIgnoreCase))
							{
								bPasswordSkip = false;
								bResult = true;
							}
							else if (string.Equals(sParam, Const.CmdParamIsCompact, StringComparison.CurrentCultureIgnoreCase))
							{
								bPasswordSkip = false;
								bResult = true;
								// /IsCompact also switches the edition to the light variant and
								// stops scanning, so any later /s is not examined.
								base.OperateEdition = EnumOperateEdition.PCConnectiveLight;
								break;
							}
						}
					}
				}

				if (EnumResult.OK == base.AuthorizeBoot(!bPasswordSkip, false))
				{
					bResult = true;
				}
			}
			catch (Exception ex)
			{
				// Handle the exception.
				base.HandleException(ex, false);
				Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetAuthenticatePasswordFailed(ex), System.Windows.MessageBoxButton.OK, null, "#AppName#");
			}

			return bResult;
		}

		/// <summary>
		/// 起動時に渡された引数や、起動後自動ファイル編集の有無をチェック
		/// </summary>
		/// <returns>結果</returns>
		public bool CheckArgumentAndFileOperation()
		{
			bool bResult = false;

			EnumResult eResult = EnumResult.Error;

			try
			{
				// These defaults apply when the matching switch is absent: no type, no layout
				// path, not global, relative reference paths and the Val display type.
				EnumCmdParamType eCmdType = EnumCmdParamType.Unknown;
				string sLayoutFilePath = string.Empty;
				bool bIsGlobal = false;
				string sHeadTailSettingFile = string.Empty;
				string sHeadTailGlobalFile = string.Empty;
				Common.File.EnumPathType eHeadTailRefPathType = Common.File.EnumPathType.Relative;
				EnumGlobalDispType eGlobalDispType = EnumGlobalDispType.Val;

				var arrArgs = Environment.GetCommandLineArgs();
				if (1 < arrArgs.Length)
				{
					for (int nIdx = 1; nIdx <= (arrArgs.Length - 1); nIdx++)
					{
						// Switches are detected with Contains on the lower-cased argument, and the
						// first matching branch in this chain wins. The text after "/t:" is
						// compared with each EnumCmdParamType name ignoring case; for example,
						// "/T:HeadTail" selects HeadTail. An unmatched value leaves eCmdType as it
						// was, so a later valid /t: still counts.
						if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamType))
						{
							//コマンドラインからの情報取得、コマンド（ファイルタイプ）
							// EnumTypeのメンバ数分ループ 
							string sValue = arrArgs[nIdx].ToLower().Replace(Const.CmdParamType, "");
							foreach (object oValue in Enum.GetValues(typeof(EnumCmdParamType)))
							{
								if (oValue.ToString().ToLower() == sValue) { eCmdType = (EnumCmdParamType)oValue; break; }
							}
							continue;
						}
						else if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamHeadTailSettings))
						{
							//ヘッダ、テールの設定ファイルパス(引数に指定されていた場合は、ファイルが存在するかチェック)
							string sPath = arrArgs[nIdx].Replace(Const.CmdParamHeadTailSettings.ToLower(), "").Replace(Const.CmdParamHeadTailSettings.ToUpper(), "");
							if (System.IO.File.Exists(sPath))
							{
								sHeadTailSettingFile = sPath;
							}
							continue;
						}
						else if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamHeadTailIsGlobal))
						{
							//ヘッダ、テールを共通ファイルとして保存するかどうか
							if ((arrArgs[nIdx].ToLower().Replace(Const.CmdParamHeadTailIsGlobal, "") == EnumCmdParamIsGlobal.On.ToString().ToLower()))
							{
								bIsGlobal = true;
							}
							continue;
						}
						else if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamHeadTailGlobalFile))
						{
							//ヘッダ、テールの共通ファイル名(引数に指定されていた場合は、ファイルが存在するかチェック)
							string sPath = arrArgs[nIdx].Replace(Const.CmdParamHeadTailGlobalFile.ToLower(), "").Replace(Const.CmdParamHeadTailGlobalFile.ToUpper(), "");
							if (System.IO.File.Exists(sPath))
							{
								sHeadTailGlobalFile = sPath;
							}
							continue;
						}
						else if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamGlobalDispType))
						{
							// グローバルウィンドウの表示形式
							if ((arrArgs[nIdx].ToLower().Replace(Const.CmdParamGlobalDispType, "") == EnumGlobalDispType.Gph.ToString().ToLower()))
							{
								eGlobalDispType = EnumGlobalDispType.Gph;
							}
							continue;
						}
						else if (arrArgs[nIdx].ToLower().Contains(Const.CmdParamHeadTailGlobalRefer))
						{
							// Relative, ignoring case, selects relative paths; any other value,
							// including an empty one, selects absolute.
							if ((arrArgs[nIdx].ToLower().Replace(Const.CmdParamHeadTailGlobalRefer, "") == Common.File.EnumPathType.Relative.ToString().ToLower()))
							{
								eHeadTailRefPathType = Common.File.EnumPathType.Relative;
							}
							else
							{
								eHeadTailRefPathType = Common.File.EnumPathType.Absolute;
							}
							continue;
						}
						else
						{
							//引数であれば、ファイルパスを戻り値に設定
							if (!string.IsNullOrEmpty(arrArgs[nIdx]) && 1 <= arrArgs[nIdx].Length && arrArgs[nIdx].Substring(0, 1) != "/")
							{
								sLayoutFilePath = arrArgs[nIdx];
							}
						}
					}
				}

				// When a path was given, the type decides how it is used. For GlobalList,
				// StartUpGlobalType is set from /gt: while Open runs, and
				// MLDesign.Manager.App.StartUpGlobalType is then set to Variable afterwards.
				// Example: "/t:GlobalList /gt:Gph file" opens with Graphic and then switches the
				// setting to Variable.
				if (!string.IsNullOrEmpty(sLayoutFilePath))
				{
					//引数があればその処理（起動後、ファイル編集処理の実施）
					if (eCmdType == EnumCmdParamType.GlobalList)
					{
						// グローバルウィンドウの表示形式
						if (eGlobalDispType == EnumGlobalDispType.Gph)
						{
							StartUpGlobalType = File.EnumGlobalWindowType.Graphic;
						}
						else
						{
							StartUpGlobalType = File.EnumGlobalWindowType.Variable;
						}

						eResult = MLDesign.Manager.File.Open(sLayoutFilePath);

						//変数起動場合はB-SA4の挙動に合わせて、リストタブを表示する
						MLDesign.Manager.App.StartUpGlobalType = File.EnumGlobalWindowType.Variable;
					}
					else if (eCmdType == EnumCmdParamType.GlobalCheckAdd)
					{
						// GlobalCheckAdd opens the check table without using the path argument.
						eResult = MLDesign.Manager.File.OpenGlobalCheckTable();
					}
					else if (eCmdType == EnumCmdParamType.SampleLayout)
					{
						eResult = MLDesign.Manager.File.CreateLayoutFromSample(sLayoutFilePath);
					}
					else
					{
						eResult = MLDesign.Manager.File.Open(sLayoutFilePath);
					}
				}
				else
				{
					// Without a path, no type means a default new layout via CreateLayout(true),
					// and Layout means CreateLayout(false). Types with no branch here, such as
					// SampleLayout or GlobalList without a path, leave eResult at Error.
					if (eCmdType == EnumCmdParamType.Unknown && string.IsNullOrEmpty(sLayoutFilePath))
					{
						//引数なしでの起動の場合、デフォルト条件にて新規作成（レイアウトファイル編集）
						eResult = MLDesign.Manager.File.CreateLayout(true);
					}
					else if (eCmdType == EnumCmdParamType.Layout)
					{
						//引数がレイアウトの場合、デフォルト条件にて新規作成（レイアウトファイル編集）
						eResult = MLDesign.Manager.File.CreateLayout(false);
					}
					else if (eCmdType == EnumCmdParamType.HeadTail)
					{
						// The first constructor argument is true only when /hl: named a file that
						// exists.
						File.Data.CreateHeadTailParameter oParam = new File.Data.CreateHeadTailParameter(!LibString.IsEmpty(sHeadTailSettingFile), sHeadTailGlobalFile);
						oParam.IsGlobal = bIsGlobal;
						oParam.GlobalPathType = eHeadTailRefPathType;
						eResult = MLDesign.Manager.File.CreateHeadTail(oParam, sHeadTailSettingFile, true);
					}
					else if (eCmdType == EnumCmdParamType.Global)
					{
						// グローバルウィンドウの表示形式
						if (eGlobalDispType == EnumGlobalDispType.Gph)
						{
							StartUpGlobalType = File.EnumGlobalWindowType.Graphic;
						}
						else
						{
							StartUpGlobalType = File.EnumGlobalWindowType.Variable;
						}
						eResult = MLDesign.Manager.File.CreateGlobal();
						//変数起動場合はB-SA4の挙動に合わせて、リストタブを表示する
						MLDesign.Manager.App.StartUpGlobalType = File.EnumGlobalWindowType.Variable;
					}
					else if (eCmdType == EnumCmdParamType.GlobalTable)
					{
						eResult = MLDesign.Manager.File.CreateGlobalTable();
					}
					else if (eCmdType == EnumCmdParamType.GlobalCheck)
					{
						eResult = MLDesign.Manager.File.CreateGlobalCheckTable();
					}
				}

				// Any non-OK result, including a type with no handling branch, shows the close
				// window. The method still returns true and reports false only when an exception
				// was caught.
				if (eResult != EnumResult.OK)
				{
					MLDesign.Manager.Window.ShowCloseWindow();
				}

				bResult = true;
			}
			catch (System.Exception ex)
			{
				// Handle the exception.
				base.HandleException(ex, false);
				Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetParseStartCommand(ex.Message), System.Windows.MessageBoxButton.OK, null, "#AppName#");
			}

			return bResult;
		}

		/// <summary>
		/// お気に入りメニューのデフォルトのレイアウトを保存
		/// </summary>
		/// <param name="oDesignSetting">プリンタ情報</param>
		public void RegistOptionDefaultLayout(Common.Design.Data.DesignSettings oDesignSetting)
		{
			// A fresh DefaultLayoutParam replaces the old one. Any of its fields not assigned
			// here, such as the file format and version, take the values a new DefaultLayoutParam
			// holds.
			Data.Option.DefaultLayoutParam oDefaultLayout = new Data.Option.DefaultLayoutParam();

			oDefaultLayout.DeviceType = oDesignSetting.DeviceType;
			oDefaultLayout.CoordinateUnit = oDesignSetting.CoordinateUnit;
			oDefaultLayout.PrinterModel = oDesignSetting.PrinterModel;

			// The settings objects are cloned, so later edits to the design settings do not reach
			// the stored defaults.
			oDefaultLayout.SheetSettings = (Common.Design.Data.SheetSettings)oDesignSetting.SheetSettings.Clone();
			oDefaultLayout.MultipleSettings = (Common.Design.Data.MultipleSettings)oDesignSetting.MultipleSettings.Clone();
			oDefaultLayout.PrintDetailSettings = (Common.Design.Data.PrintDetailSettings)oDesignSetting.PrintDetailSettings.Clone();
			oDefaultLayout.BackPrintDetailSettings = (Common.Design.Data.BackPrintDetailSettings)oDesignSetting.BackPrintDetailSettings.Clone();

			m_oOption.DefaultLayout = oDefaultLayout;

			// オプションファイルを保存する
			SaveOptionData(m_oOption);
		}

		/// <summary>
		/// デフォルトのファイル出力形式を更新する
		/// </summary>
		public void UpdateOptionDefaultFileVersion()
		{
			// オプション初回チェックデータのニューインスタンスがNULLのときは、オプション初回チェックデータを新規作成する
			if (m_oOptionInitialCheck == null)
			{
				// Creates an empty record if none has been loaded yet, so the reads and writes
				// below have an object to use.
				m_oOptionInitialCheck = new Data.OptionInitialCheck();
			}

			// オプションファイルを保存する
			bool bSaveOptionData = false;

			// ダイアログ表示かどうか
			bool bDialog = false;

			// ダウングレード確認
			bool bDowngrade = false;

			// オプションデータの新規データ
			Data.Option oOptionNew = new Data.Option();

			// EX-Scriptの書式エラー対策なので、アプリケーションのバージョンが更新になったら、ダイアログを表示する必要があります。
			// ダウングレードしても、MLDesignの書式エラーが発生しないので
			// アップグレードチェックの場合のみ、MLDesignのバージョンが更新になったら、ダイアログを表示する。
			string sMLVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// 現在のファイル出力形式
			Common.App.EnumMLFileFormat eOldMLFileFormat = m_oOption.DefaultLayout.FileFormat;
			// The old values are the stored default output format from the loaded options.
			Common.App.EnumMLFileVersion eOldMLFileVersion = m_oOption.DefaultLayout.FileVersion;

			// 一致したファイル出力形式かどうか
			Common.App.EnumMLFileFormat eNewMLFileFormat = oOptionNew.DefaultLayout.FileFormat;
			// The new values come from a fresh Option, meaning the default format of the running
			// build.
			Common.App.EnumMLFileVersion eNewMLFileVersion = oOptionNew.DefaultLayout.FileVersion;

			// ファイル出力形式を一致するかどうか
			bool bMLFileVersionMatchs = eOldMLFileFormat == eNewMLFileFormat
				&& eOldMLFileVersion == eNewMLFileVersion;

			// ダウングレードかどうか
			bool bMLFileVersionDowngrade =
				// ファイルフォーマットを一致するかどうか
				eOldMLFileFormat == eNewMLFileFormat
				&& (int)eOldMLFileVersion > (int)eNewMLFileVersion;

			// 一致していないの場合のファイル出力形式関する文字列
			string sOldMLFileVersion = string.Format("{0} {1}", eOldMLFileFormat, eOldMLFileVersion);
			// The texts combine format and version enum names and are used only in the dialog
			// messages.
			string sNewMLFileVersion = string.Format("{0} {1}", eNewMLFileFormat, eNewMLFileVersion);

			// オプション初回チェックファイルを存在しない場合:
			// 新規オプションファイルを作成するのタイミングのみ確認
			//   or
			// オプション初回チェックファイルを存在してMLDesignのバージョンが更新された場合:
			// アップデート確認
			//   or
			// ダイアログ表示フラグを表示
			if (!OptionInitialCheckDataFileExists())
			{
				// With no initial-check file yet, the dialog is shown unless the formats already
				// match or this is a downgrade. A downgrade, meaning the same format with a stored
				// version integer higher than the default's, silently resets to the default,
				// saves, and later shows only an information message. A different format is
				// neither a match nor a downgrade, so it always asks.
				bDialog = true;

				// ファイル出力形式を一致するかどうか
				if (bMLFileVersionMatchs || bMLFileVersionDowngrade)
				{
					bDialog = false;

					// ダウングレードかどうか
					if (bMLFileVersionDowngrade)
					{
						// ダウングレードフラグを表示
						bDowngrade = true;

						// オプションファイルのデフォルトのファイル出力形式を変更する
						m_oOption.DefaultLayout.FileFormat = oOptionNew.DefaultLayout.FileFormat;
						m_oOption.DefaultLayout.FileVersion = oOptionNew.DefaultLayout.FileVersion;

						// オプションファイルを保存するフラグを表示
						bSaveOptionData = true;
					}
				}
			}
			else
			{
				// オプション初回チェックファイルをロードして、
				string sError;
				// The load result is not checked. On failure, m_oOptionInitialCheck keeps the
				// instance already present, and the version comparison still proceeds.
				LoadOptionInitialCheckData(out sError);

				// ファイルバージョンが更新になったら、ダイアログを表示する
				if (!string.Equals(sMLVersion, m_oOptionInitialCheck.LastMLVersion, StringComparison.OrdinalIgnoreCase))
				{
					// The question is considered only when the assembly version differs from the
					// one recorded at the last run; for an unchanged version, only the flag below
					// can raise it.
					bDialog = true;

					if (bMLFileVersionMatchs)
					{
						bDialog = false;
					}
					else if (bMLFileVersionDowngrade)
					{
						bDialog = false;

						bDowngrade = true;
						

						// オプションファイルのデフォルトのファイル出力形式を変更する
						m_oOption.DefaultLayout.FileFormat = oOptionNew.DefaultLayout.FileFormat;
						m_oOption.DefaultLayout.FileVersion = oOptionNew.DefaultLayout.FileVersion;

						// オプションファイルを保存する
						bSaveOptionData = true;
					}
				}

				// IIDをダイアログ表示ならば、ダイアログを表示するフラグが更新
				if (m_oOptionInitialCheck.ShowUpdateDefaultFileVersionDialog)
				{
					// This flag forces the dialog even when versions match. It is cleared at the
					// end of the method, so it takes effect once.
					bDialog = true;
				}
			}

			// ダイアログの表示が必要な場、ダイアログを表示する
			if (bDialog)
			{
				// Only Yes changes the format. No leaves it as is, but the current version is
				// still recorded below, so the question is not repeated until the version changes
				// again.
				System.Windows.MessageBoxResult eResult = Controls.MessageBoxBase.ShowQuestionLevelMessage(Common.App.StringResource.MessageBoxText.GetUpdateDefaultFileVersion(sMLVersion, sOldMLFileVersion, sNewMLFileVersion), System.Windows.MessageBoxButton.YesNo, null, "#AppName#");

				// はいボタンを押した場合のみ、ファイル出力形式が更新になり、オプションファイルを保存する
				if (System.Windows.MessageBoxResult.Yes == eResult)
				{
					// ラベルの用紙タイプIDファイルバージョンは無色プリンタ用は、5.3から6.1まで変更しているので、それを対応すべき。
					// 該当プリンターは、2017年4月と2018年12月発売で、互換ファイルバージョンが発売以降使用していないので、高速起動で十分判断できます。
					if (m_oOption.DefaultLayout.DeviceType == Common.Design.EnumDeviceType.TelriviaPrinter)
					{
						// The paper-feed adjustment applies only to the standard printer type when
						// the old format is MLV5, or MLV6 with a version integer below 8. A
						// negative vertical feed offset is then replaced by 1.5 mm converted to
						// dots with MmToDot at the printer's Dpm. A printer unknown to the list
						// leaves the offset alone.
						if (eOldMLFileFormat == Common.App.EnumMLFileFormat.MLV5 ||
							(eOldMLFileFormat == Common.App.EnumMLFileFormat.MLV6 && (int)eOldMLFileVersion < 8))
						{
							Common.Printer.PrinterInfo oDefaultPrinter = MLDesign.Manager.Printer.Printers.PrinterInfo(m_oOption.DefaultLayout.PrinterModel);
							if (oDefaultPrinter != null)
							{
								// 紙送りオフセット量の見直し
								if (m_oOption.DefaultLayout.PrintDetailSettings.PaperFeedV < 0)
								{
									m_oOption.DefaultLayout.PrintDetailSettings.PaperFeedV = Common.Design.Library.MmToDot(oDefaultPrinter.Device.Dpm, 1.5m);
								}
							}
						}
					}

					// オプションファイルのデフォルトのファイル出力形式を変更する
					m_oOption.DefaultLayout.FileFormat = oOptionNew.DefaultLayout.FileFormat;
					m_oOption.DefaultLayout.FileVersion = oOptionNew.DefaultLayout.FileVersion;

					// オプションファイルを保存する
					bSaveOptionData = true;
				}
			}
			else if(bDowngrade)
			{
				//ダウングレードメッセージを表示する
				Controls.MessageBoxBase.ShowInformationLevelMessage(Common.App.StringResource.MessageBoxText.GetDowngradeDefaultFileVersion(sMLVersion, sOldMLFileVersion, sNewMLFileVersion), System.Windows.MessageBoxButton.OK, null, "#AppName#");
			}

			// オプション初回チェックデータのMLDesigのバージョン更新して、オプション初回チェックファイルを保存する
			m_oOptionInitialCheck.LastMLVersion = sMLVersion;
			// The check record is saved on every call, whatever the user answered, with the
			// current version recorded and the force flag cleared.
			m_oOptionInitialCheck.ShowUpdateDefaultFileVersionDialog = false;
			// オプション初回チェックファイルを保存する
			SaveOptionInitialCheckData();

			// オプションファイルを保存する
			if (bSaveOptionData)
			{
				// The options file is rewritten only when the default format actually changed,
				// through Yes or a downgrade.
				SaveOptionData();
			}
		}

		/// <summary>
		/// オプションのデフォルトのレイアウトを更新する。
		/// isAvaiableでは該当しないカラープリンタ
		/// </summary>
		public void UpdateOptionDefaultLayout()
		{
			Data.Option.DefaultLayoutParam oDefaultLayout = m_oOption.DefaultLayout;

			// The driver flag is switched off during the printer lookups and restored in finally,
			// including on the early return below.
			bool oldpreferences = MLDesign.Manager.Printer.EnablePrinterDriver;

			try
			{
				//for print lock
				MLDesign.Manager.Printer.EnablePrinterDriver = false;

				string sPrinterModel = oDefaultLayout.PrinterModel;
				// If the stored printer model is still known, the method returns without changing
				// or saving anything.
				if (string.IsNullOrEmpty(sPrinterModel) == false)
				{
					// in use printer check
					if (MLDesign.Manager.Printer.Printers.PrinterInfo(sPrinterModel) != null)
					{
						return;
					}
				}

				// UpdateOptionDefaultLayout as default printer
				{
					Common.Printer.DefaultSettings oSetting = MLDesign.Manager.Printer.Printers.DefaultSettings;
					// Otherwise the default printer's model replaces the stored one.
					oDefaultLayout.PrinterModel = oSetting.Printer;

					Common.Printer.PrinterInfo oPrinter = MLDesign.Manager.Printer.Printers.PrinterInfo(oSetting.Printer);
					if (oPrinter == null)
					{
						// procedure is unavailable
						oDefaultLayout.SheetSettings.SheetTypeID = 0;
						oDefaultLayout.SheetSettings.SheetWidth = oSetting.SheetWidth;
						oDefaultLayout.SheetSettings.SheetHeight = oSetting.SheetHeight;
					}
					else
					{
						// procedure ok
						int nDefaultID = oPrinter.Design.DefaultTemplate;
						Common.Printer.Templates oTemplates = oPrinter.GetTemplate(nDefaultID);
						// Without the printer's default template, the default settings supply the
						// sheet size and the printer's default sensor is used.
						if (oTemplates == null)
						{
							// procedure is unavailable
							oDefaultLayout.SheetSettings.SheetTypeID = 0;
							oDefaultLayout.SheetSettings.SheetWidth = oSetting.SheetWidth;
							oDefaultLayout.SheetSettings.SheetHeight = oSetting.SheetHeight;
							oDefaultLayout.SheetSettings.SensorType = oPrinter.Design.DefaultSensor;
						}
						else
						{
							// procedure ok
							oDefaultLayout.SheetSettings.SheetTypeID = nDefaultID;
							oDefaultLayout.SheetSettings.SheetWidth = oTemplates.Width;
							oDefaultLayout.SheetSettings.SheetHeight = oTemplates.Height;
							oDefaultLayout.SheetSettings.SensorType = oTemplates.Type;
						}

						double dDpm = oPrinter.Device.Dpm;
						// The multiple, print and back-print settings are rebuilt for the
						// printer's Dpm; print details come from the template when one exists.
						oDefaultLayout.MultipleSettings = new Common.Design.Data.MultipleSettings(dDpm);
						if (oTemplates == null)
						{
							oDefaultLayout.PrintDetailSettings = new Common.Design.Data.PrintDetailSettings(dDpm);
						}
						else
						{
							oDefaultLayout.PrintDetailSettings = new Common.Design.Data.PrintDetailSettings(oTemplates);
						}
						oDefaultLayout.BackPrintDetailSettings = new Common.Design.Data.BackPrintDetailSettings();
					}

					// update option file
					SaveOptionData(m_oOption);
				}			

				
			}
			finally
			{
				//for print lock
				MLDesign.Manager.Printer.EnablePrinterDriver = oldpreferences;
			}
		}

		/// <summary>
		/// オプションのデフォルトの種別を更新する
		/// </summary>
		public void UpdateOptionDeviceType()
		{
			// Runs only when LoadOptionData had to create new options during this start. Then, for
			// the enterprise edition, or an enterprise install running as a trial, the default
			// device type becomes the standard printer and is saved.
			if (IsCreateOptionFileAtStartup == true)
			{
				if (MLDesign.Manager.App.IsEnterpriseEdition
					|| ((MLDesign.Manager.App.InstallEdition == EnumEdition.Enterprise) && MLDesign.Manager.App.IsTrialEdition))
				{
					m_oOption.DefaultLayout.DeviceType = Common.Design.EnumDeviceType.TelriviaPrinter;
					SaveOptionData(m_oOption);
				}
			}
		}

		/// <summary>
		/// マニュアルをブラウザで表示
		/// </summary>
		/// <returns>結果</returns>
		public bool ShowManualPdf()
		{
			return base.ShowManual();
		}

		/// <summary>
		/// オプションを保存する
		/// </summary>
		public void SaveOptionData()
		{
			// Saves the live option object itself rather than a clone.
			SaveOptionData(m_oOption);
		}

		/// <summary>
		/// オプション初回チェックデータを保存する
		/// </summary>
		public void SaveOptionInitialCheckData()
		{
			SaveOptionInitialCheckData(m_oOptionInitialCheck);
		}

		#endregion Other Methods

		#endregion Original Method

		#region Private Method

		/// <summary>
		/// オプションファイルをロードする
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>結果</returns>
		private bool LoadOptionData(out string sError)
		{
			bool bResult = false;

			sError = string.Empty;

			try
			{
				// Same pattern as the EAN-UCC load. A missing file returns false unless m_oOption
				// is still null, in which case finally supplies defaults.
				string sPath = this.OptionFilePath;
				if (System.IO.File.Exists(sPath))
				{
					using (System.IO.Stream oStream = new System.IO.FileStream(sPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
					{
						System.Xml.Serialization.XmlSerializer oXml = new System.Xml.Serialization.XmlSerializer(typeof(Data.Option));
						m_oOption = oXml.Deserialize(oStream) as Data.Option;
						bResult = true;
					}
				}
			}
			catch (System.Exception ex)
			{
				// The error text is returned and logged; recovery is left to the finally block.
				sError = ex.Message;
				OutputExceptionLog(ex);
				//for recovery - do nothing
			}
			finally
			{
				if (m_oOption == null)
				{
					m_oOption = new Data.Option();
					// Marks the options as newly created, which UpdateOptionDeviceType reads. This
					// also happens when the file exists but could not be read.
					m_bCreateOptionFileAtStartup = true;
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// オプション初回チェックファイルが存在かどうか
		/// </summary>
		/// <returns>結果</returns>
		private bool OptionInitialCheckDataFileExists()
		{
			// The existence of this file is what separates a first check from an update check in
			// UpdateOptionDefaultFileVersion.
			return System.IO.File.Exists(this.OptionInitialCheckFilePath);
		}

		/// <summary>
		/// オプション初回チェックファイルをロードする
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>結果</returns>
		private bool LoadOptionInitialCheckData(out string sError)
		{
			bool bResult = false;
			sError = string.Empty;

			try
			{
				// オプション初回チェックファイルが存在かどうか
				if (OptionInitialCheckDataFileExists())
				{
					// ファイルを開く
					using (System.IO.Stream oStream = new System.IO.FileStream(this.OptionInitialCheckFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
					{
						// XmlシリアライザをNewする
						System.Xml.Serialization.XmlSerializer oXml = new System.Xml.Serialization.XmlSerializer(typeof(Data.OptionInitialCheck));

						// Xmlファイルを読み込む
						m_oOptionInitialCheck = oXml.Deserialize(oStream) as Data.OptionInitialCheck;
						// A null result from the cast is caught by the finally block and replaced
						// with an empty record.
						bResult = true;
					}
				}
			}
			catch (Exception ex)
			{
				// エラーメッセージを記録して、ログファイルを保存する
				sError = ex.Message;
				OutputExceptionLog(ex);
			}
			finally
			{
				// オプション初回チェックデータの値をnullチェックして、データが無い場合、新しくインスタンスを作成して、結果を成功にする
				if (m_oOptionInitialCheck == null)
				{
					m_oOptionInitialCheck = new Data.OptionInitialCheck();
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// オプションを保存する
		/// </summary>
		/// <param name="mOption">オプション</param>
		/// <returns>結果</returns>
		private bool SaveOptionData(Data.Option mOption)
		{
			try
			{
				// ファイルの値が失しなわないために、親ディレクトリを新規作成する
				string sOptionFolder = System.IO.Path.GetDirectoryName(this.OptionFilePath);
				// The parent folder is created when missing, so SaveFile has a target directory.
				if (!System.IO.Directory.Exists(sOptionFolder))
				{
					Common.File.Library.CreateFolder(sOptionFolder);
				}

				m_oOption.FileVersion = Data.Option.ConstFileVersion;
				// ファイルを保存する
				string sErr;
				Common.File.EnumSaveResult eResult;
				eResult = Common.File.Library.SaveFile(this.OptionFilePath, mOption, out sErr, System.IO.FileShare.ReadWrite);
				// Only after an OK save is the file name passed to base.SaveOptionFileToServer for
				// backup. A failed save shows the error and returns false without that step.
				if (eResult != Common.File.EnumSaveResult.OK)
				{
					Controls.MessageBoxBase.ShowErrorLevelMessage(Common.App.StringResource.MessageBoxText.GetSaveOptionFile(sErr), System.Windows.MessageBoxButton.OK, null, "#AppName#");
					return false;
				}

				//ファイルのバックアップ処理呼び出し
				base.SaveOptionFileToServer(@"MLDesign.Option.xml");

				return true;
			}
			catch (System.Exception ex)
			{
				// Handle the exception.
				base.HandleException(ex, false);
				Controls.MessageBoxBase.ShowErrorLevelMessage(MLV5.Common.App.StringResource.MessageBoxText.GetSaveOptionFile(ex.Message), System.Windows.MessageBoxButton.OK, null, "#AppName#");
				return false;
			}
		}

		/// <summary>
		/// オプション初回チェックファイルを保存する
		/// </summary>
		/// <param name="mOptionInitialCheck">オプション初回チェック情報</param>
		/// <returns>結果</returns>
		private bool SaveOptionInitialCheckData(Data.OptionInitialCheck mOptionInitialCheck)
		{
			try
			{
				// ファイルの値が失しなわないために、親ディレクトリを新規作成する
				string sOptionInitialCheckFolder = System.IO.Path.GetDirectoryName(this.OptionInitialCheckFilePath);
				if (!System.IO.Directory.Exists(sOptionInitialCheckFolder))
				{
					Common.File.Library.CreateFolder(sOptionInitialCheckFolder);
				}

				// ファイルを保存する
				string sErr;
				Common.File.EnumSaveResult eResult;
				eResult = Common.File.Library.SaveFile(this.OptionInitialCheckFilePath, mOptionInitialCheck, out sErr, System.IO.FileShare.ReadWrite);
				if (eResult != Common.File.EnumSaveResult.OK)
				{
					// Unlike the option save, the raw error text is shown without a wrapping
					// message.
					Controls.MessageBoxBase.ShowErrorLevelMessage(sErr, System.Windows.MessageBoxButton.OK, null, "#AppName#");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				// エラーメッセージを記録して、ログファイルを保存する
				base.HandleException(ex, false);
				Controls.MessageBoxBase.ShowErrorLevelMessage(ex.Message, System.Windows.MessageBoxButton.OK, null, "#AppName#");

				return false;
			}
		}

		#endregion Private Method

		#region B-SA4 Compatible

		/// <summary>
		///  詳細互換スイートデータをロードする
		/// </summary>
		/// <param name="sError">エラー文字列</param>
		/// <returns>true:成功</returns>
		public bool LoadProCompatibleSettings(out string sError)
		{
			bool bIsExist;
			// Returns whether the settings file existed, as reported by Load, not whether it
			// loaded; details of any failure come back in sError.
			m_oProCompatibleSettings = Data.ProCompatibleSettings.Load(out sError, out bIsExist);
			return bIsExist;
		}

		#endregion
	}
}
