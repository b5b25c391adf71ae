/*
 * Holds the application-wide state of the watch library: Initialize loads maintenance, common,
 * appendix, server-connection, license and watch settings, decides the usable edition through a
 * license check, and falls back to defaults where loading is tolerated. Authenticate picks HASP,
 * offline, software-key, online or trial checking, writes OperateEdition and refreshes a
 * process-wide online flag shared by all instances. Online checks can run on a schedule kept by
 * AutheticateTimeInfo, which holds editions through a 24-hour retry window. StartMonitoring starts
 * up to two background workers that share a cancellation token and a manual-reset pause handle,
 * and must run before IsProcessShutDown. When the resource worker sees thresholds exceeded
 * repeatedly, it records the reason and asks the Windows service to stop.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;

using Microsoft.Win32;

using AuthenticationErrorData = TELRIVIA.MLV5.Common.Transfer.Error.AuthenticationErrorData;
using CloudPrinterManager = TELRIVIA.MLV5.Common.CloudPrinter.SasClpManager;
using EnumApplicationType = TELRIVIA.MLV5.Common.App.EnumApplicationType;
using EnumIncidentKeys = TELRIVIA.MLV5.MLWatchLibrary.Incident.EnumIncidentKeys;
using EnumResult = TELRIVIA.MLV5.MLWatchLibrary.EnumResult;
using LicenseAuthenticationSettings = TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings;
using MaintenanceSettings = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings;
using MLFile = TELRIVIA.MLV5.Common.File.Data.MLFile;
using MLFileSettings = TELRIVIA.MLV5.Common.File.Data.MLFileSettings;
using SasClpController = TELRIVIA.MLV5.Common.CloudPrinter.SasClpController;
using ServerConnectionSettings = TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings;
using ValidatePrintController = TELRIVIA.MLV5.MLWatchLibrary.Print.Controller;
using WindowsFontTypeFaces = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application
{
	using String = System.String;
	/// <summary>アプリケーションの機能を提供するクラスです。</summary>
	public class Controller : ControllerBase
	{
		#region Constructor

		/// <summary>新しいインスタンスを初期化します。</summary>
		/// <param name="ApplicationType">アプリケーションの種類です。</param>
		/// <param name="applicationCulture">アプリケーションのカルチャです。</param>
		/// <param name="applicationUICulture">アプリケーションの UI カルチャです。</param>
		public Controller(EnumApplicationType ApplicationType, CultureInfo applicationCulture, CultureInfo applicationUICulture)
		{
			// The constructor only records the type and cultures and resets flags; settings stay
			// null until Initialize loads them, and the edition starts as NotAllow, so
			// IsAuthenticated is false before any check.
			this.m_bIsDisposed = false;

			// A token source exists from construction, so DisposeWorkerThreads can cancel it even
			// if StartMonitoring was never called.
			this.m_oStopTokenSource = new CancellationTokenSource();

			this.m_eApplicationType = ApplicationType;
			this.m_eOperateEdition = EnumOperateEdition.NotAllow;
			this.m_oMaintenanceSettings = null;
			this.m_oCommonSettings = null;
			this.m_oMLWatchSettings = null;
			this.m_oCulture = applicationCulture;
			this.m_oUICulture = applicationUICulture;
			this.m_bIsStartHASP = false;
			this.m_bIsStartOffline = false;
		}

		/// <summary>デストラクタです。</summary>
		~Controller()
		{
			// The finalizer passes false, so only the disposed flag and the base class run; the
			// validate controller and worker threads are left alone.
			this.Dispose(false);
		}

		#endregion
		#region Public Properties

		/// <summary>アプリケーションの種類です。</summary>
		public EnumApplicationType ApplicationType
		{
			get { return this.m_eApplicationType; }
			private set
			{
				// Setters skip equal values; every private setter in this class uses the same
				// guard.
				if (this.m_eApplicationType == value)
					return;

				this.m_eApplicationType = value;
			}
		}

		/// <summary>利用可能な機能種別を取得します。</summary>
		public EnumOperateEdition OperateEdition
		{
			get { return this.m_eOperateEdition; }
			private set
			{
				if (this.m_eOperateEdition == value)
					return;

				this.m_eOperateEdition = value;
			}
		}
		/// <summary>アプリケーションが認証済みであるかの状態を取得します。</summary>
		public bool IsAuthenticated
		{
			get
			{
				// Only the four licensed editions count as authenticated; NotAllow and any other
				// value give false, which Authenticate and the scheduled online check rely on.
				switch (this.OperateEdition)
				{
					case EnumOperateEdition.Enterprise:
					case EnumOperateEdition.Plus:
					case EnumOperateEdition.Standard:
					case EnumOperateEdition.Lite: return true;
					default: return false;
				}
			}
		}

		/// <summary>アプリケーションがHASPで認証可能であるかの状態を取得します。</summary>
		public bool IsHASPAuthenticated
		{
			// Set only by AuthenticateHASP after a LibHASP call that did not throw; otherwise it
			// keeps its previous value.
			get { return this.m_bIsHASPAuthenticated; }
		}

		/// <summary>評価モードであるかどうかを取得します。</summary>
		public bool IsEvaluationMode
		{
			get { return this.m_bIsEvaluationMode; }
		}

		/// <summary>評価モードと認証した場合、評価期限日を取得します。</summary>
		public DateTime? EvaluationEndDate
		{
			// Filled only by AuthenticateEvaluation when license settings are initialized and
			// carry an evaluation history; otherwise null or the earlier value.
			get { return this.m_dtEvaluationEndDate; }
		}

		/// <summary>評価モードと認証に使用された認証ファイルの改ざん判定を取得します。</summary>
		public bool IsFalsificated
		{
			get { return this.m_bIsFalsificated; }
		}

		/// <summary>HASP認証を起動引数で動作させているか</summary>
		public bool IsStartHASP
		{
			get { return this.m_bIsStartHASP; }
			private set
			{
				if (this.m_bIsStartHASP == value)
					return;

				this.m_bIsStartHASP = value;
			}
		}

		/// <summary>Offline認証を起動引数で動作させているか</summary>
		public bool IsStartOffline
		{
			get { return this.m_bIsStartOffline; }
			private set
			{
				if (this.m_bIsStartOffline == value)
					return;

				this.m_bIsStartOffline = value;
			}
		}

		/// <summary>クラウド印刷が可能か</summary>
		public bool IsAvailableCloudPrinter
		{
			get
			{
				// Cloud printing needs the server flag captured by AuthenticateOnline and is
				// forced off when the process was started in HASP or offline mode, whatever the
				// server said.
				return this.m_bIsAvailableCloudPrinter && !this.IsStartOffline && !this.IsStartHASP;
			}
		}

		/// <summary>自機がOnline認証として動作しているかを取得する</summary>
		/// <remarks>
		/// 内部でUpdateIsOnlineProperty()を呼び出します。
		/// </remarks>
		public bool IsOnline
		{
			get
			{
				// Refreshes the shared static flag before reading it, so each read pays for the
				// locking and checks in UpdateIsOnlineProperty.
				this.UpdateIsOnlineProperty();
				return Controller.isOnline;
			}
		}

		// オンライン認証設定
		public LicenseAuthenticationSettings LicenseAuthenticationSettings
		{
			get { return this.m_oLicenseAuthenticationSettings; }
			private set
			{
				if (this.m_oLicenseAuthenticationSettings == value)
					return;
				this.m_oLicenseAuthenticationSettings = value;
			}
		}

		/// <summary>クラウド印刷機能を制御するクラスを取得します。</summary>
		public SasClpController SasClpManager
		{
			get { return this.m_oSasClpManager; }
			private set
			{
				if (this.m_oSasClpManager == value)
					return;

				this.m_oSasClpManager = value;
			}
		}

		/// <summary>
		/// Each instance draws its own 18-character random suffix at construction; Initialize
		/// appends this one to the application prefix to form the startup thread id.
		/// </summary>
		private string m_sSasThreadIDCharacter = GetSasThreadIdRandomCharacter();
		/// <summary>Sasのスレッドを特定する文字列</summary>
		public string SasThreadIDCharacter
		{
			get { return this.m_sSasThreadIDCharacter; }
		}

		/// <summary>
		/// A second, independent suffix kept for the license-monitoring thread id; it is not
		/// regenerated after construction.
		/// </summary>
		private string m_sSasThreadIDCharacterLicenseMonitoring = GetSasThreadIdRandomCharacter();
		/// <summary>Cloud印字チェックのスレッドを特定する文字列</summary>
		public string SasThreadIDCharacterLicenseMonitoring
		{
			get { return this.m_sSasThreadIDCharacterLicenseMonitoring; }
		}

		/// <summary>定期認証の待受用クラスを取得する</summary>
		public class AutheticateTimeInfo
		{
			/// <summary>
			/// The schedule for periodic online checks: m_dtNow is a snapshot taken by UpdateNow,
			/// and every time property compares against that snapshot rather than the clock, so
			/// callers must call UpdateNow first, as AuthenticateOnline does.
			/// </summary>
			private DateTime m_dtNow;
			private DateTime m_dtNextAuth;
			private DateTime m_dtLimitRetry;
			private bool m_bIsRetry;
			/// <summary>
			/// True until the first UpdateProperties call, which clears it whatever the outcome.
			/// </summary>
			private bool m_bIsInitAuth = true;

			public AutheticateTimeInfo()
			{
				this.UpdateNow();

				// The next check equals now, so IsAuthenticate is true on the first call and the
				// first online check runs immediately.
				this.m_dtNextAuth = this.m_dtNow;
				// The initial retry limit only matters once IsRetry is set; the first failure
				// recomputes it.
				this.m_dtLimitRetry = this.m_dtNextAuth.AddDays(1);
				this.m_bIsRetry = false;
			}

			/// <summary>最大リトライ日時</summary>
			public DateTime LimitRetry
			{
				get { return this.m_dtLimitRetry; }
			}

			/// <summary>リトライ状態か</summary>
			public bool IsRetry
			{
				get { return this.m_bIsRetry; }
			}

			/// <summary>リトライ期限切れか</summary>
			public bool IsRetryExpired
			{
				// Expired only while retrying; for example, a limit of 12:00 with a snapshot of
				// 12:05 gives true, while a non-retry state is never expired.
				get { return this.m_bIsRetry && (this.m_dtNow >= this.m_dtLimitRetry); }
			}

			/// <summary>認証を行う状態か</summary>
			public bool IsAuthenticate
			{
				// True once the snapshot reaches the scheduled time; between checks it is false
				// and AuthenticateOnline skips the server.
				get { return (this.m_dtNow >= this.m_dtNextAuth); }
			}

			/// <summary>起動後初回の認証かどうかを取得する</summary>
			public bool IsInitAuth
			{
				get { return this.m_bIsInitAuth; }
			}

			/// <summary>403エラーが発生したかどうかを取得、設定する</summary>
			public bool Is403ErrorOccured { get; set; } = false;

			/// <summary>時間を更新する</summary>
			public void UpdateNow()
			{
				this.m_dtNow = DateTime.Now;
			}

			/// <summary>認証結果に応じて次回認証日時を更新させる</summary>
			public void UpdateProperties(bool bIsRetry)
			{
				// 成功時
				if (!bIsRetry)
				{
					// Success puts the next check 24 hours ahead and clears both retry and the 403
					// flag.
					this.m_dtNextAuth = this.m_dtNow.AddDays(1);
					this.m_bIsRetry = false;
					Is403ErrorOccured = false;
				}
				// 失敗時(リトライ状態ではない)
				else if (bIsRetry && !this.IsRetry)
				{
					// The first failure after a success or at startup retries in 10 minutes and
					// opens a retry window.
					this.m_dtNextAuth = this.m_dtNow.AddMinutes(10);

					// 起動後初回
					if (m_bIsInitAuth)
					{
						// 前回認証時間表示などの情報
						var info = LicenseAuthenticationSettings.Load().OnlineAuthenticationInfo; // Fileからロードすると前回認証時間が入り込むのでこれを逆手にとったギミック
						// Worked case: a startup failure at 09:00 with the stored last success at
						// 12:00 yesterday makes the window end at 12:00 today, with retries every
						// 10 minutes until then. If the last success was over 24 hours ago the
						// limit becomes now, so IsRetryExpired turns true at the next snapshot.
						// Assumes LastAuthenticationTime has a value whenever the info exists,
						// since .Value is read.
						if (info != null && this.m_dtNow < info.LastAuthenticationTime.Value.AddDays(1))
						{
							// 前回のリトライ可能時間にしておく(勘違い防止)
							this.m_dtLimitRetry = info.LastAuthenticationTime.Value.AddDays(1);
						}
						else
						{
							// 24時間以上前に認証していたらリトライ状態無し判定とする
							this.m_dtLimitRetry = this.m_dtNow;
						}
					}
					else
					{
						// Failures after startup always get a full 24-hour window from now.
						this.m_dtLimitRetry = this.m_dtNow.AddDays(1);
					}

					this.m_bIsRetry = true;
				}
				// 失敗時(リトライ状態)
				else
				{
					// Already retrying: only the next attempt moves and the window end is kept, so
					// repeated failures cannot extend it.
					this.m_dtNextAuth = this.m_dtNow.AddMinutes(10);
				}

				m_bIsInitAuth = false;
			}

			/// <summary>
			/// Used only for the startup check: returns the edition saved in the license file if
			/// its last success was within 24 hours, else NotAllow; once IsInitAuth is false it
			/// returns NotAllow.
			/// </summary>
			public EnumOperateEdition GetOperateEditionFromLicenseAuthicationSettings()
			{
				EnumOperateEdition oEdition = EnumOperateEdition.NotAllow;
				var info = LicenseAuthenticationSettings.Load().OnlineAuthenticationInfo; // Fileからロードすると前回認証時間が入り込むのでこれを逆手にとったギミック
				if (info != null && m_bIsInitAuth)
				{
					if (m_dtNow < info.LastAuthenticationTime.Value.AddDays(1))
					{
						oEdition = ConvertEdition(info.SASEditionType.Value);
					}
				}

				return oEdition;
			}
		}

		/// <summary>マンテナスツールの設定クラスを取得する。</summary>
		public MaintenanceSettings MaintenanceSettings
		{
			get { return this.m_oMaintenanceSettings; }
			private set
			{
				if( this.m_oMaintenanceSettings == value )
					return;

				this.m_oMaintenanceSettings = value;
			}
		}

		/// <summary>共通設定クラスを取得します。</summary>
		public Common.App.Data.CommonSettings CommonSettings
		{
			get { return this.m_oCommonSettings; }
			private set
			{
				if (this.m_oCommonSettings == value)
					return;

				this.m_oCommonSettings = value;
			}
		}

		/// <summary>MLWatch設定クラスを取得します。</summary>
		public Application.Data.MLWatchSettings MLWatchSettings
		{
			get { return this.m_oMLWatchSettings; }
			private set
			{
				if (this.m_oMLWatchSettings == value)
					return;

				this.m_oMLWatchSettings = value;
			}
		}

		/// <summary>MLWatch設定クラスを取得します。</summary>
		public Application.Data.MLWatchConfig MLWatchConfig
		{
			get { return this.m_oMLWatchConfig; }
			private set
			{
				if (this.m_oMLWatchConfig == value)
					return;

				this.m_oMLWatchConfig = value;
			}
		}
		/// <summary>印刷条件の検証を行うコントローラを取得します。</summary>
		public ValidatePrintController ValidatePrintController
		{
			get { return this.m_oValidatePrintController; }
		}

		/// <summary>アプリケーションのカルチャを取得します。</summary>
		public CultureInfo Culture
		{
			get { return this.m_oCulture; }
		}

		/// <summary>アプリケーションの UI カルチャを取得します。</summary>
		public CultureInfo UICulture
		{
			get { return this.m_oUICulture; }
		}
		#endregion

		#region Public Static Properties
		/// <summary>online状態 更新処理付きの「真偽値」を取得する</summary>
		/// <remarks>
		/// ■注意(UpdateIsOnlineProperty()を呼び出すと数十msec以上かかるのでなるべく使わないで)
		/// </remarks>
		public static bool isOnline
		{
			get
			{
				// Static and shared by all instances; the lock pairs with the write in
				// UpdateIsOnlineProperty.
				lock (m_oLockIsOnlineProperty)
				{
					return m_bIsOnline;
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>クラスの初期化を行います。</summary>
		/// <param name="RootController">ルートコントローラです。</param>
		/// <returns>処理の実行結果です。</returns>
		public new EnumResult Initialize(RootControllerBase RootController)
		{
			// Each load step below reports failure through the incident controller; only an OK
			// result lets initialization continue, and any other result is returned to the caller
			// at once.
			base.Initialize(RootController);

			// メンテナンス設定の存在確認
			if (!MaintenanceSettings.IsFileExists())
			{
				// A missing maintenance file raises its own incident first; if that incident
				// resolves to OK, the Load below is still attempted.
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMaintenanceSettingsNotExists);
				if (eResult != EnumResult.OK)
					return eResult;
			}

			try
			{
				this.MaintenanceSettings = MaintenanceSettings.Load();
			}
			catch (Exception oException)
			{
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMaintenanceSettingsLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}

			// 共通設定情報の読み込み
			try
			{
				// Common settings are read in binary format and then replaced by a copy localized
				// to the maintenance language, so MaintenanceSettings must be loaded first.
				this.CommonSettings = Common.App.Data.CommonSettings.Load(Common.File.FileFormat.Binary);
				this.CommonSettings = Common.App.Data.CommonSettings.Localize(this.CommonSettings, this.MaintenanceSettings.LanguageName);
			}
			catch (Exception oException)
			{
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationCommonSettingsLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}

			// 付録設定情報の読み込み
			try
			{
				// Appendix settings are optional: a missing file or any load error is ignored, and
				// the finally block substitutes defaults.
				if (Common.App.Data.AppendixSettings.IsFileExists())
				{
					this.m_oAppendixSettings = Common.App.Data.AppendixSettings.Load();
				}
			}
			catch
			{
				// 当レベルでは付録設定情報は無視する。
			}
			finally
			{
				if (this.m_oAppendixSettings == null)
				{
					this.m_oAppendixSettings = new Common.App.Data.AppendixSettings();
				}

				// Runs in finally, so the GC thresholds are applied from either the loaded or the
				// default appendix settings.
				LibSystemResource.SetGcCollectForcedThreshold(this.m_oAppendixSettings.IsEnableGcCollectForced, this.m_oAppendixSettings.GcCollectForcedThreshold);
				LibSystemResource.SetOnlyOnceGcCollect(this.m_oAppendixSettings.IsEnableOnlyOnceGcCollect);
			}

			// 共通設定管理情報の設定
			var defaultSetting = this.m_oMaintenanceSettings.DefaultSetting;
			// Font faces come from the maintenance culture and default settings, with the fallback
			// flag from appendix settings, so both must be set by this point.
			Common.App.Data.WindowsFontTypeFaces.Setting(
				this.m_oMaintenanceSettings.CultureName,
				defaultSetting.DesignWindowsFontName, defaultSetting.DesignWindowsFontSize,
				defaultSetting.InputWindowsFontName, defaultSetting.InputWindowsFontSize,
				m_oAppendixSettings.IsEnableFallBackFont);

			// 印刷条件の検証を行うコントローラを作成
			this.m_oValidatePrintController = new ValidatePrintController();
			// Created here because MLWatchSettings.DoValidate below takes this controller as
			// input.
			this.m_oValidatePrintController.Initialize(this.RootController);

			// オンラインサーバ情報の読み込み
			ServerConnectionSettings oServerConnectionSettings = null;
			try
			{
				oServerConnectionSettings = ServerConnectionSettings.Load();
			}
			catch (Exception oException)
			{
				// 処理エラーはインシデントの内容に従う
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationServerConnectionSettingsLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}

			// ライセンス認証情報の読み込み
			LicenseAuthenticationSettings oLicenseAuthenticationSettings = null;
			try
			{
				oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
			}
			catch (Exception oException)
			{
				// オンライン認証情報が無かった場合はインシデント内容に従う。
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationLicenseAuthenticationSettingsLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}
			// Stored for UpdateIsOnlineProperty, which reads this copy rather than reloading the
			// file.
			this.LicenseAuthenticationSettings = oLicenseAuthenticationSettings;

			// オンライン認証情報が正常に取得出来た場合は、on認証とみなしてClpControllerを作成
			if (oLicenseAuthenticationSettings.License == Common.App.Data.LicenseAuthenticationType.Online
				&& oServerConnectionSettings.ServerType == Common.App.EnumServerType.SAS)
			{
				// The cloud printer controller is attached only for an online license against a
				// SAS server; otherwise SasClpManager stays null and online checks pass null to
				// OnlineSAS.
				this.SasClpManager = SasClpController.GetInstance;

				// ソフトウェア名を開始時のみにしたのは無駄に終了時に通信させないため
				SasClpManager.SoftwareName = Common.Transfer.StaticConst.SOFTWARENAME;
			}

			bool bIsAvailableCloudLicense = false;
			try
			{
				EnumOperateEdition oEnumOperateEdition;
				EnumLicenseAuthResult oEnumLicenseAuthResult;
				AuthenticationErrorData oAuthenticationErrorData;
				// The thread id is the two-letter application prefix plus this instance's random
				// suffix; for MLWatch, that is "WA" followed by 18 characters.
				String sThreadId = GetSasThreadIDPrefix() + SasThreadIDCharacter;
				Controller.AutheticateTimeInfo oAutheticateTimeInfo = null;
				// A null time-info makes Authenticate use the direct online check, and bEventLog
				// false means no incident is raised here; the returned result is unused and only
				// the edition it stores matters.
				this.Authenticate(sThreadId, out oEnumOperateEdition, out oEnumLicenseAuthResult, out oAuthenticationErrorData, ref oAutheticateTimeInfo, false);
				if (this.ApplicationType == EnumApplicationType.MLWatch)
				{
					// Startup fallback for the watch application: when online checking failed with
					// a server error other than 403, the edition saved in the license file is
					// reused if the last success was within 24 hours, such as a success at 10:00
					// yesterday with now at 09:00 today.
					if (oEnumOperateEdition == EnumOperateEdition.NotAllow && oAuthenticationErrorData != null)
					{
						if (oAuthenticationErrorData.DetailStatus != 403.ToString()) // アカウント未登録やライセンス期限切れ等はスキップ
						{
							var info = Common.App.Data.LicenseAuthenticationSettings.Load().OnlineAuthenticationInfo; // Fileからロードすると前回認証時間が入り込むのでこれを逆手にとったギミック
							if (info != null)
							{
								if (DateTime.Now < info.LastAuthenticationTime.Value.AddDays(1)) // 前回認証から24時間以内
								{
									this.OperateEdition = ConvertEdition(info.SASEditionType.Value);
								}
							}
						}
					}
				}


				// Evaluated after Authenticate because IsAvailableCloudPrinter depends on the flag
				// AuthenticateOnline just captured from the server response.
				bIsAvailableCloudLicense = oLicenseAuthenticationSettings.License == Common.App.Data.LicenseAuthenticationType.Online && this.IsAvailableCloudPrinter;

				// 設定ツール以外の起動時、または設定ファイルが存在する場合
				if (this.ApplicationType != EnumApplicationType.MLWatchSettingTool || Application.Data.MLWatchSettings.IsFileExists())
				{
					this.MLWatchSettings = Application.Data.MLWatchSettings.Load();

					// 設定ツール以外の起動時はエラーを取得
					if (this.ApplicationType != EnumApplicationType.MLWatchSettingTool)
					{
						// Full validation for runtime applications; an invalid file ends
						// initialization, with the combined messages as the incident text.
						if (this.MLWatchSettings.DoValidate(this.m_oValidatePrintController, this.OperateEdition, bIsAvailableCloudLicense) == false)
						{
							String sMessage = MLWatchLibrary.Incident.InvalidMessageFormat.Conbine(this.MLWatchSettings.GetInvalidMessage());
							return this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMLWatchSettingsInvalid, sMessage);
						}
					}
					// 設定ツール起動時
					else
					{
						// The setting tool validates only the multi-thread part, so other invalid
						// sections can still be opened and edited.
						if (this.MLWatchSettings.MonitoringSettings.MultiThreadSettings.DoValidate(this.OperateEdition) == false)
						{
							String sMessage = MLWatchLibrary.Incident.InvalidMessageFormat.Conbine(this.MLWatchSettings.MonitoringSettings.MultiThreadSettings.GetInvalidMessage());
							return this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMLWatchSettingsInvalid, sMessage);
						}
					}

					// Copied after validation so the loaded settings carry the cloud license state
					// used for destination judging.
					this.MLWatchSettings.JudgeDestinationSettings.IsEnableOnlineLicense = bIsAvailableCloudLicense;
				}
			}
			catch (Exception oException)
			{
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMLWatchSettingsLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}
			finally
			{
				// Also runs after the early returns above, but there MLWatchSettings is already
				// set; defaults are built only when nothing was loaded, and their DoValidate
				// result is not checked.
				if (this.MLWatchSettings == null)
				{
					this.MLWatchSettings = new Application.Data.MLWatchSettings();
					this.MLWatchSettings.JudgeDestinationSettings.IsEnableOnlineLicense = bIsAvailableCloudLicense;
					this.MLWatchSettings.DoValidate(this.m_oValidatePrintController, this.OperateEdition, bIsAvailableCloudLicense);
				}
			}

			try
			{
				// 設定ツール以外で設定ファイルが存在する場合のみ読み込む
				if (this.ApplicationType != EnumApplicationType.MLWatchSettingTool && Application.Data.MLWatchConfig.IsFileExists())
				{
					// Only runtime applications read this config; StartMonitoring later reads
					// IsEnableThreshold, and the resource thread reads its thresholds.
					this.MLWatchConfig = Application.Data.MLWatchConfig.Load();

					if (this.MLWatchConfig.DoValidate() == false)
					{
						String sMessage = MLWatchLibrary.Incident.InvalidMessageFormat.Conbine(this.MLWatchConfig.GetInvalidMessage());
						return this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMLWatchConfigInvalid, sMessage);
					}
				}
			}
			catch (Exception oException)
			{
				var eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.InitializeApplicationMLWatchConfigLoadFailed, oException);
				if (eResult != EnumResult.OK)
					return eResult;
			}
			finally
			{
				// Defaults keep MLWatchConfig non-null for the setting tool, when the file is
				// missing, or after a tolerated load failure.
				if (this.MLWatchConfig == null)
				{
					this.MLWatchConfig = new Application.Data.MLWatchConfig();
					this.MLWatchConfig.DoValidate();
				}
			}

			return EnumResult.OK;
		}

		/// <summary>現アプリケーションを提供元とするWindowsサービスを停止します。</summary>
		public void StopService()
		{
			// All failures are swallowed: no service, a service that cannot stop, or a Stop error
			// leave the caller unaffected. Stop only sends the request and does not wait for the
			// stopped state.
			try
			{
				ServiceController oServiceController = this.GetService();
				if (oServiceController == null)
					return;
				if (!oServiceController.CanStop)
					return;

				oServiceController.Stop();
			}
			catch
			{
			}
		}

		/// <summary>監視を開始させます。</summary>
		public void StartMonitoring()
		{
			// A fresh sync object and zeroed counters for each run; IsProcessShutDown locks on
			// this object, so it must not be called before the first StartMonitoring.
			this.m_oThreadSyncObject = new object();
			this.m_eFailedShutDown = EnumFailedShutDown.NotExecute;
			this.m_nProcessMemoryErrorCount = 0;
			this.m_nProcessHandleErrorCount = 0;
			this.m_nSystemMemoryUsageErrroCount = 0;

			// Any previous run is torn down first: old threads are cancelled and joined while
			// their token source still exists, then the token source and pause handle are
			// disposed.
			this.DisposeWorkerThreads();
			this.DisposeStopToken();
			this.DisposePauseWaitHandle();

			// The pause handle starts signalled, and the new token is created before the threads,
			// since each thread captures the token and waits on the handle once it runs.
			this.CreatePauseWaitHandle();
			this.CreateStopToken();
			this.CreateWorkerThreads();
		}

		/// <summary>監視を終了させます。</summary>
		/// <returns>現アプリケーションが一時監視終了の理由です。</returns>
		public EnumFailedShutDown StopMonitoring()
		{
			// Resumes first because paused workers block on the pause handle before they check
			// cancellation; without this, the joins in DisposeWorkerThreads would wait forever.
			this.ContinueMonitoring();

			this.DisposeWorkerThreads();
			this.DisposeStopToken();
			this.DisposePauseWaitHandle();

			// Returns the reason the resource thread recorded, or NotExecute if no threshold
			// tripped.
			return this.m_eFailedShutDown;
		}

		/// <summary>監視を一時的に停止させます。</summary>
		public void PauseMonitoring()
		{
			if (this.m_oPauseWaitHandle != null)
			{
				// Resetting the manual-reset handle makes each worker block at its next WaitOne,
				// after the current 3000 ms sleep ends.
				this.m_oPauseWaitHandle.Reset();
			}

			// 一時停止を確認しないと監視対象のディレクトリが使用状態となり、Destで削除できないケースがある
			this.WaitForPausingThread(this.m_oTraceLogDeleteThread);
			this.WaitForPausingThread(this.m_oResourceThread);
		}

		/// <summary>監視を再開させます。</summary>
		public void ContinueMonitoring()
		{
			if (this.m_oPauseWaitHandle != null)
			{
				// Setting releases every waiting worker at once, and they keep running until the
				// next Reset.
				this.m_oPauseWaitHandle.Set();
			}
		}
		/// <summary>登録しているライセンス認証情報の編集情報を、列挙体に変換して取得します。</summary>
		/// <returns>編集情報</returns>
		protected EnumOperateEdition ParseOperateEdition()
		{
			// Maps the edition stored in common settings; used for offline start, where no
			// external check runs.
			switch (this.CommonSettings.Edition)
			{
				case EnumEdition.Enterprise: return EnumOperateEdition.Enterprise;
				case EnumEdition.Plus: return EnumOperateEdition.Plus;
				case EnumEdition.Standard: return EnumOperateEdition.Standard;
				case EnumEdition.Lite: return EnumOperateEdition.Lite;
				default: return EnumOperateEdition.NotAllow;
			}
		}

		/// <summary>動作認証を行います。</summary>
		/// <param name="eOperateEdition">認証結果から判定される制御編集種類です。</param>
		/// <param name="eLicenseAuthResult">認証エラー情報です。</param>
		/// <param name="oAuthenticationErrorData">認証エラーデータです。</param>
		/// <param name="bEventLog">イベントログを記録するかを表す値。</param>
		/// <returns>認証処理の処理結果</returns>
		public EnumResult Authenticate(string sThreadId, out EnumOperateEdition eOperateEdition, out EnumLicenseAuthResult eLicenseAuthResult,
			out AuthenticationErrorData oAuthenticationErrorData, ref Controller.AutheticateTimeInfo oAutheticateTimeInfo, bool bEventLog = true)
		{
			// Outputs start pessimistic, as NotAllow and LicenseNotSelected, so any branch that
			// does not assign them reports not authenticated.
			eOperateEdition = EnumOperateEdition.NotAllow;
			eLicenseAuthResult = EnumLicenseAuthResult.LicenseNotSelected;
			oAuthenticationErrorData = null;

			EnumIncidentKeys? eIncidentKey = null;
			EnumResult eResult;
			String sMessage;
			EventLogEntryType eType;
			String[] sIncidentMassges = null;
			bool bIsAuthSkip = false;

			// Start flags take priority over the license file: HASP start is checked first, then
			// offline start, and only then the file's license type.
			if (this.IsStartHASP)
			{
				eOperateEdition = this.AuthenticateHASP(false, out eLicenseAuthResult);
			}
			else if (this.IsStartOffline)
			{
				eOperateEdition = this.ParseOperateEdition();
				// 解析後 NotAllow 以外なら認証成功
				if (eOperateEdition != EnumOperateEdition.NotAllow)
				{
					eLicenseAuthResult = EnumLicenseAuthResult.OK;
				}
			}
			else if (Common.App.Data.LicenseAuthenticationSettings.IsFileExists())
			{
				// The license file is reloaded on every call, so a license type changed on disk
				// takes effect at the next check.
				switch (Common.App.Data.LicenseAuthenticationSettings.Load().License)
				{
					case Common.App.Data.LicenseAuthenticationType.HASP:
						eOperateEdition = this.AuthenticateHASP(false, out eLicenseAuthResult);
						break;

					case Common.App.Data.LicenseAuthenticationType.SoftwareKey:
						eOperateEdition = this.AuthenticateSoftwareKeys(false, out eLicenseAuthResult);
						break;

					case Common.App.Data.LicenseAuthenticationType.Online:
						// With a time-info object the scheduled online check runs and may skip the
						// server; without one, as at startup, the server is contacted directly.
						if (oAutheticateTimeInfo != null)
						{
							eOperateEdition =
								this.AuthenticateOnline(false, sThreadId, out eLicenseAuthResult, out oAuthenticationErrorData, out eIncidentKey, out sIncidentMassges, ref oAutheticateTimeInfo, ref bIsAuthSkip);
						}
						else
						{
							eOperateEdition =
								this.AuthenticateOnline(false, sThreadId, out eLicenseAuthResult, out oAuthenticationErrorData);
						}
						break;

					case Common.App.Data.LicenseAuthenticationType.Trial: // 評価認証
						eOperateEdition = AuthenticateEvaluation(false, out eLicenseAuthResult);
						break;

					default:
						eLicenseAuthResult = EnumLicenseAuthResult.LicenseNotSelected;
						break;
				}
			}
			else
			{
				eLicenseAuthResult = EnumLicenseAuthResult.LicenseNotSelected;
			}

			// OperateEdition is overwritten with whatever the chosen check produced, so a failed
			// check downgrades the running instance.
			this.OperateEdition = eOperateEdition;

			// Refreshes the shared online flag now that the edition may have changed.
			this.UpdateIsOnlineProperty();

			// Returns OK only for an authenticated edition with no incident; an online error
			// tolerated inside the retry window still carries an incident key and falls through.
			if (this.IsAuthenticated && eIncidentKey == null && sIncidentMassges == null)
			{
				return EnumResult.OK;
			}

			// A scheduled skip that kept an authenticated edition has already returned OK above,
			// so this covers skipped checks whose edition is not authenticated, such as after an
			// expired window or a 403.
			if (bIsAuthSkip)
			{
				return EnumResult.Skip;
			}

			if (!bEventLog)
			{
				// Without event logging, the incident is only looked up through GetIncidentMessage
				// to obtain its configured result; OnOccured is not called, and the message
				// outputs are discarded.
				if (eIncidentKey == null)
				{
					eIncidentKey = EnumIncidentKeys.AuthenticateInvalidOperateEdition;
				}

				this.RootController.IncidentController.GetIncidentMessage(eIncidentKey.Value, sIncidentMassges, out eResult, out sMessage, out eType);
				return eResult;
			}

			// With logging, the incident is raised with its messages when present; a failure with
			// no specific key falls back to AuthenticateInvalidOperateEdition.
			if ((eIncidentKey != null) && (sIncidentMassges != null))
			{
				return this.RootController.IncidentController.OnOccured(eIncidentKey.Value, sIncidentMassges);
			}
			else if ((eIncidentKey != null) && (sIncidentMassges == null))
			{
				return this.RootController.IncidentController.OnOccured(eIncidentKey.Value);
			}

			return this.RootController.IncidentController.OnOccured(EnumIncidentKeys.AuthenticateInvalidOperateEdition);
		}

		/// <summary>HASP認証を行います。</summary>
		/// <param name="bForceAuth">HASP以外指定時にHASP認証を行うかの真偽値です。</param>
		/// <param name="eLicenseAuthResult">認証結果を表す値。</param>
		/// <returns>認証して得た編集種別です。</returns>
		public EnumOperateEdition AuthenticateHASP(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
		{
			// The result starts as OK and is replaced by LibHASP; on any exception the edition is
			// NotAllow with HASPAuthFailed, and the HASP flag keeps its previous value.
			eLicenseAuthResult = EnumLicenseAuthResult.OK;

			EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;
			try
			{
				LibHASP oLibHASP = new LibHASP(this.ApplicationType, this.CommonSettings.Edition, this.OperateEdition);
				eOperateEdition = oLibHASP.Authenticate(bForceAuth, out eLicenseAuthResult);
				this.m_bIsHASPAuthenticated = oLibHASP.IsHASPInserted;
			}
			catch
			{
				eOperateEdition = EnumOperateEdition.NotAllow;
				eLicenseAuthResult = EnumLicenseAuthResult.HASPAuthFailed;
			}

			return eOperateEdition;
		}

		/// <summary>ソフトウェアキー認証を行います。</summary>
		/// <param name="bForceAuth">ソフトウェアキー以外指定時にソフトウェアキー認証を行うかの真偽値です。</param>
		/// <param name="eLicenseAuthResult">認証結果を表す値。</param>
		/// <returns>認証して得た編集種別です。</returns>
		private EnumOperateEdition AuthenticateSoftwareKeys(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
			EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;
			try
			{
				SoftwareKeys oSoftwareKeys = new SoftwareKeys(this.ApplicationType, this.CommonSettings.Edition, this.OperateEdition);
				eOperateEdition = oSoftwareKeys.Authenticate(bForceAuth, out eLicenseAuthResult);
				// If the helper recorded an exception, an OK result becomes SoftwareKeyAuthFailed
				// while a more specific failure code is kept; the returned edition itself is not
				// reset.
				if (oSoftwareKeys.LastException != null)
					eLicenseAuthResult = eLicenseAuthResult == EnumLicenseAuthResult.OK ? EnumLicenseAuthResult.SoftwareKeyAuthFailed : eLicenseAuthResult;
			}
			catch
			{
				eOperateEdition = EnumOperateEdition.NotAllow;
				eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
			}

			return eOperateEdition;
		}

		/// <summary>オンライン認証を行います。</summary>
		/// <param name="bForceAuth">オンライン以外指定時にオンライン認証を行うかの真偽値です。</param>
		/// <param name="sThreadID">SASのスレッドID識別のための文字列</param>
		/// <param name="eLicenseAuthResult">認証結果を表す値。</param>
		/// <param name="oAuthenticationErrorData">通信で返却されたエラーデータ格納用。</param>
		/// <param name="eIncidentKey">インシデントキー。</param>
		/// <param name="sIncidentMassges">インシデントメッセージ。</param>
		/// <param name="oAutheticateTimeInfo">クラウド認証時刻管理用</param>
		/// <param name="bIsAuthSkip">クラウド認証時刻管理用によりクラウド認証のスキップを行ったかどうか</param>
		/// <returns>認証して得た編集種別です。</returns>
		public EnumOperateEdition AuthenticateOnline(bool bForceAuth, String sThreadID, out EnumLicenseAuthResult eLicenseAuthResult,
			out AuthenticationErrorData oAuthenticationErrorData, out EnumIncidentKeys? eIncidentKey, out string[] sIncidentMassges, ref Controller.AutheticateTimeInfo oAutheticateTimeInfo, ref bool bIsAuthSkip)
		{
			// Outputs start as failure with no error data or incident, and the snapshot is
			// refreshed so every time property below uses the same moment.
			eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;

			EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;

			oAuthenticationErrorData = null;

			eIncidentKey = null;
			sIncidentMassges = null;

			oAutheticateTimeInfo.UpdateNow();

			// CloudPrint関連
			if (oAutheticateTimeInfo.IsAuthenticate)
			{
				// CloudPrint関連
				eOperateEdition = this.AuthenticateOnline(false, sThreadID, out eLicenseAuthResult, out oAuthenticationErrorData);

				// 認証失敗時に認証済み互換状態復帰用
				var oLastOperateEdition = OperateEdition;
				// The previous edition is saved and the property set temporarily so
				// IsAuthenticated reflects this check; the end of this branch restores it, and
				// Authenticate later assigns the returned edition.
				OperateEdition = eOperateEdition; // プロパティのほうは更新

				// 認証成功時
				if (this.IsAuthenticated)
				{
					// Success pushes the next check 24 hours ahead and clears retry and 403 state.
					oAutheticateTimeInfo.UpdateProperties(false);
				}
				else
				{
					// 認証処理がエラーになった場合
					if (oAuthenticationErrorData == null)
					{
						// サーバにデータの送信に失敗した場合はeLicenseAuthResultがただしくないので
						// ここで必ずインシデントを上書きする
						eIncidentKey = EnumIncidentKeys.AuthenticateInvalid;
					}
					else if (oAuthenticationErrorData.DetailStatus == 403.ToString() || oAutheticateTimeInfo.IsRetryExpired) // 403の場合はリトライしない
					{
						if (oAuthenticationErrorData.DetailStatus == 403.ToString())
						{
							// The 403 flag makes calls before the next due time skip with
							// NotAllow; only a later success clears it.
							oAutheticateTimeInfo.Is403ErrorOccured = true;
						}
						eIncidentKey = EnumIncidentKeys.AuthenticateInvalidOnline;
						sIncidentMassges = new string[] { oAuthenticationErrorData.ErrorMessage, oAuthenticationErrorData.DetailStatus, oAuthenticationErrorData.DetailMessage };
					}
					else // 403以外のエラー
					{
						// 起動直後認証の場合
						if (oAutheticateTimeInfo.IsInitAuth)
						{
							// At startup, the edition saved in the license file is used if the
							// last success was within 24 hours; otherwise NotAllow.
							eOperateEdition = oAutheticateTimeInfo.GetOperateEditionFromLicenseAuthicationSettings();
						}
						else
						{
							// クラウド認証失敗が発生する前の認証状態にもどす(リトライ中にオフラインに切り替えた場合などへの対策)
							eOperateEdition = oLastOperateEdition; // もとに戻る
						}
						// Tolerated failure: the incident text starts with the retry limit, so the
						// message shows until when the edition is held.
						eIncidentKey = EnumIncidentKeys.AuthenticateInvalidOnlineAsSuccess;
						sIncidentMassges = new string[] { oAutheticateTimeInfo.LimitRetry.ToString(), oAuthenticationErrorData.ErrorMessage, oAuthenticationErrorData.DetailStatus, oAuthenticationErrorData.DetailMessage };
					}
					// Recorded after the incident is chosen, so IsRetryExpired above was judged
					// against the window before this failure; the first failure opens the window.
					oAutheticateTimeInfo.UpdateProperties(true);
				}

				// Restores the property; the caller decides the final edition from the return
				// value.
				OperateEdition = oLastOperateEdition; // もとに戻る
			}
			else if (oAutheticateTimeInfo.IsRetryExpired || oAutheticateTimeInfo.Is403ErrorOccured) // リトライ期限切れのオンライン認証を飛ばす状態(起動直後は実行されない)
			{
				// Between checks after an expired window or a 403, the edition stays NotAllow and
				// the skip is flagged.
				bIsAuthSkip = true;
			}
			else // 次回認証時刻前のためオンライン認証を飛ばす状態(起動直後は実行されない)
			{
				// Before the next due time, the current edition is returned unchanged; after a
				// 08:00 success, any call before 08:00 the next day returns the held edition, and
				// Authenticate reports OK.
				eOperateEdition = this.OperateEdition;
				bIsAuthSkip = true;
			}
			return eOperateEdition;
		}

		/// <summary>オンライン認証を行います。</summary>
		/// <param name="bForceAuth">オンライン以外指定時にオンライン認証を行うかの真偽値です。</param>
		/// <param name="sThreadID">SASのスレッドID識別のための文字列</param>
		/// <param name="eLicenseAuthResult">認証結果を表す値。</param>
		/// <param name="oAuthenticationErrorData">通信で返却されたエラーデータ格納用。</param>
		/// <returns>認証して得た編集種別です。</returns>
		public EnumOperateEdition AuthenticateOnline(bool bForceAuth, String sThreadID, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticationErrorData oAuthenticationErrorData)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
			EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;
			oAuthenticationErrorData = null;
			try
			{
				// OnlineSAS gets the current edition and the cloud printer controller, which is
				// null unless Initialize attached one.
				OnlineSAS oOnlineSAS = new OnlineSAS(this.ApplicationType, this.CommonSettings.Edition, this.OperateEdition);

				CloudPrinterManager oCloudPrinterManager = this.SasClpManager;

				Common.Transfer.Sas.AuthenticateResponse oSasAuthenticateResponse = null;
				eOperateEdition = oOnlineSAS.Authenticate(null, oCloudPrinterManager, bForceAuth, sThreadID, out eLicenseAuthResult, out oSasAuthenticateResponse, out oAuthenticationErrorData);

				// The cloud printing flag changes only when a response arrived, with 1 meaning
				// available; a call without a response keeps the previous value.
				if (oSasAuthenticateResponse != null)
				{
					this.m_bIsAvailableCloudPrinter = (oSasAuthenticateResponse.UseCloudPrintings == 1);
				}
			}
			catch
			{
				// Any exception maps to NotAllow with OnlineAuthFailed.
				eOperateEdition = EnumOperateEdition.NotAllow;
				eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
			}

			return eOperateEdition;
		}

		/// <summary>評価モードの認証を行います。</summary>
		/// <param name="bForceAuth">評価認証以外指定時に評価認証を行うかの真偽値です。</param>
		/// <param name="eLicenseAuthResult">認証結果を表す値。</param>
		/// <returns>認証して得た編集種別です。</returns>
		private EnumOperateEdition AuthenticateEvaluation(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;

			EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;
			try
			{
				SoftwareKeys oSoftwareKeys = new SoftwareKeys(this.ApplicationType, this.CommonSettings.Edition, this.OperateEdition);
				eOperateEdition = oSoftwareKeys.AuthenticateEvaluation(bForceAuth, out eLicenseAuthResult);
				// The evaluation mode flag is recorded from the helper on every call that does not
				// throw.
				this.m_bIsEvaluationMode = oSoftwareKeys.IsEvaluationMode;

				// The end date and falsification flag are refreshed only when license settings
				// exist, their ActualStatus is not NonInitialized, and they carry an evaluation
				// history; otherwise earlier values remain.
				if ((oSoftwareKeys.LicenseSettings != null) && (oSoftwareKeys.LicenseSettings.ActualStatus != TELRIVIA.MLV5.Authenticate.Status.NonInitialized))
				{
					if (oSoftwareKeys.LicenseSettings.EvaluationHistory != null)
					{
						this.m_dtEvaluationEndDate = oSoftwareKeys.LicenseSettings.EvaluationHistory.EndDate;
						this.m_bIsFalsificated = oSoftwareKeys.LicenseSettings.IsFalsificated;
					}
				}

				// A recorded exception here forces the edition to NotAllow as well as turning an
				// OK result into SoftwareKeyAuthFailed.
				if (oSoftwareKeys.LastException != null)
				{
					eOperateEdition = EnumOperateEdition.NotAllow;
					eLicenseAuthResult = (eLicenseAuthResult == EnumLicenseAuthResult.OK) ? EnumLicenseAuthResult.SoftwareKeyAuthFailed : eLicenseAuthResult;
				}
			}
			catch
			{
				eOperateEdition = EnumOperateEdition.NotAllow;
				eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
			}

			return eOperateEdition;
		}

		/// <summary>
		/// インスタンスが起動してるプロダクトが
		///  HASP認証かを設定する。
		/// </summary>
		/// <param name="bSetValue">HASP認証で起動しているかを表す値です。</param>
		public void SetIsStartHASP(bool bSetValue)
		{
			// Should be set before Authenticate, which checks this flag first;
			// IsAvailableCloudPrinter and the online flag also read it.
			this.IsStartHASP = bSetValue;
		}
		/// <summary>
		/// インスタンスが起動してるプロダクトが
		/// オフライン認証かを設定する。
		/// </summary>
		/// <param name="bSetValue">オフライン認証で起動しているかを表す値です。</param>
		public void SetIsStartOffline(bool bSetValue)
		{
			this.IsStartOffline = bSetValue;
		}

		/// <summary>
		/// インスタンスの認証済み保持オブジェクトを設定する。
		///  オフライン認証が起動していてOperatenEditionに設定する情報がない場合に使用
		/// </summary>
		/// <param name="eEdition">認証結果から判定される制御編集種類です。</param>
		public void SetOperationEdition(EnumOperateEdition eEdition)
		{
			// Overrides the edition directly, bypassing any check; the online flag is not
			// refreshed here.
			this.OperateEdition = eEdition;
		}

		/// <summary>指定パスのファイル・フォルダ群から、取込み可能な起動定義を取込みます。</summary>
		/// <param name="SourceFilePath">取込み対象のファイル・フォルダパスです。</param>
		public void Import(string SourceFilePath)
		{
			// Replaces the held settings with those imported from the path; no validation runs
			// here.
			this.MLWatchSettings = Application.Data.MLWatchSettings.Import(SourceFilePath);
		}

		/// <summary>外的要因から監視を停止させたかどうかを取得します。</summary>
		/// <returns>判定結果です。</returns>
		public bool IsProcessShutDown()
		{
			// Reads under the same lock the resource thread uses to write the reason; true once
			// any threshold has tripped.
			lock (this.m_oThreadSyncObject)
			{
				return this.m_eFailedShutDown != EnumFailedShutDown.NotExecute;
			}
		}

		/// <summary>オンライン認証が必要なアプリケーションに対応した
		/// スレッドIDの接頭辞を取得する。
		///  [プロダクト名]_yyyyMMdd[uuuuuuuuuu]_[スレッドID特定文字]_BinaryFileNameの形式。
		///   Trans.CommonLibr.dllのStaticMethodで取得した情報にその他必要な情報を接頭する
		/// 　ためのメソッド
		/// </summary>
		/// <returns>スレッドIDの接頭辞</returns>
		public string GetSasThreadIDPrefix()
		{
			string sAppAlphabetID = string.Empty;

			// Unlisted application types give an empty prefix.
			switch (this.ApplicationType)
			{
				case EnumApplicationType.MLConvert:			// フォント変換
					sAppAlphabetID = "CO";
					break;

				case EnumApplicationType.MLDesign:			// ラベル作成
					sAppAlphabetID = "DE";
					break;

				case EnumApplicationType.MLFileManager:		// ファイル管理
					sAppAlphabetID = "FM";
					break;

				case EnumApplicationType.MLSort:		// 振分書式作成
					sAppAlphabetID = "SO";
					break;

				case EnumApplicationType.MLMaintenance:		// メンテナンスツール
					sAppAlphabetID = "MA";
					break;

				case EnumApplicationType.MLPresetMaintenance:	// プリセット
					sAppAlphabetID = "PM";
					break;

				case EnumApplicationType.MLPresetPrint:		// プリセット印刷
					sAppAlphabetID = "PP";
					break;

				case EnumApplicationType.MLPrint:			// MLPrint
					sAppAlphabetID = "PR";
					break;

				case EnumApplicationType.LicenseAuthentication:		// ライセンス認証
					sAppAlphabetID = "LA";
					break;

				case EnumApplicationType.MLCloudPrintSpooler: // クラウド印刷スプーラ
					sAppAlphabetID = "CP";
					break;

				case EnumApplicationType.MLWatch:			// 起動定義
					sAppAlphabetID = "WA";
					break;

				case EnumApplicationType.MLWatchSettingTool:// 起動定義設定ツール
					sAppAlphabetID = "WS";
					break;
			}

			return sAppAlphabetID;
		}

		/// <summary>オンライン認証が必要なアプリケーションに対応した
		/// スレッドIDの「ランダム文字列」を取得する。
		///  Trans.CommonLibr.dllのStaticMethodで取得した情報にその他必要な情報を接頭する
		/// 　ためのメソッド
		/// </summary>
		/// <returns>スレッドIDの「ランダム文字列」</returns>
		public static string GetSasThreadIdRandomCharacter()
		{
			// Builds 18 characters drawn from letters, digits and a few punctuation marks
			// including a space; the lock is needed because the shared System.Random is not
			// thread-safe, and this static method may run from several threads.
			string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@.-_ ";
			char[] chars = new char[18];

			lock (m_oLockRandom)
			{
				for (int i = 0; i < chars.Length; i++)
				{
					chars[i] = allowedChars[m_oRandom.Next(allowedChars.Length)];
				}
			}

			return new string(chars);
		}

		/// <summary>online状態の「真偽値」を更新するメソッド ※選択中以外は触らない様に注意</summary>
		/// <remarks>
		/// ■注意(UpdateIsOnlineProperty()を呼び出すと数十msec以上かかるのでなるべく使わないで)
		/// </remarks>
		public void UpdateIsOnlineProperty()
		{
			// The whole evaluation runs under the static lock, so readers of isOnline never see a
			// half-updated value; any exception leaves the flag false.
			lock (m_oLockIsOnlineProperty)
			{
				bool bIsOnline = false;

				try
				{
					if (this.LicenseAuthenticationSettings != null)
					{
						// Online only when the license loaded in Initialize is Online, the edition
						// is authenticated, and neither HASP start nor offline start is active.
						if (this.LicenseAuthenticationSettings.License == Common.App.Data.LicenseAuthenticationType.Online)
						{
							// 通常認証
							if (this.IsAuthenticated && !this.IsStartHASP && !this.IsStartOffline)
							{
								bIsOnline = true;
							}
						}
					}
				}
				catch
				{
					// 情報取得失敗(起動時)
				}

				m_bIsOnline = bIsOnline;
			}
		}

		/// <summary>TELRIVIA.MLV5.Common.App.Data.EnumSASEditionType型をControllerのEnumOperateEdition型に変更する。</summary>
		/// <param name="eSASEditionType">認証結果から判定される制御編集種類です。</param>
		public static EnumOperateEdition ConvertEdition(Common.App.Data.EnumSASEditionType eSASEditionType)
		{
			// Editions not in the switch map to NotAllow.
			EnumOperateEdition oOperateEdition = EnumOperateEdition.NotAllow;

			// 編集できる機能の決定
			switch (eSASEditionType)
			{
				// Lite
				case Common.App.Data.EnumSASEditionType.Lite:
					oOperateEdition = EnumOperateEdition.Lite;
					break;

				// Standard
				case Common.App.Data.EnumSASEditionType.Standard:
					oOperateEdition = EnumOperateEdition.Standard;
					break;

				// Plus
				case Common.App.Data.EnumSASEditionType.Plus:
					oOperateEdition = EnumOperateEdition.Plus;
					break;

				// Enterprise
				case Common.App.Data.EnumSASEditionType.Enterprise:
					oOperateEdition = EnumOperateEdition.Enterprise;
					break;
			}

			return oOperateEdition;
		}

		/// <summary>マネージ リソースのみを解放する場合は False。マネージ リソースおよびアンマネージ リソースの両方を解放する場合は true。</summary>
		protected override void Dispose(bool bDisposing)
		{
			// A second Dispose only forwards to the base class.
			if (this.m_bIsDisposed)
			{
				base.Dispose(bDisposing);
				return;
			}

			if (bDisposing)
			{
				// Managed teardown disposes the validate controller and stops monitoring, which
				// resumes, cancels and joins the workers.
				this.m_oValidatePrintController.Dispose();

				this.StopMonitoring();
			}

			this.m_bIsDisposed = true;
			base.Dispose(bDisposing);
		}

		#endregion

		#region Private Methods

		private ServiceController GetService()
		{
			// Only the watch application controls a service; other application types get null, and
			// StopService does nothing.
			if (this.RootController.ApplicationController.ApplicationType != EnumApplicationType.MLWatch)
				return null;

			ServiceController[] tempServices = ServiceController.GetServices();
			foreach (ServiceController service in tempServices)
			{
				// Reading a service's name can fail; such entries are skipped.
				try
				{
					if (service.ServiceName == Const.MLWatchServiceName)
						return service;
				}
				catch
				{
				}
			}

			return null;
		}

		private void CreateWorkerThreads()
		{
			// Each worker starts only if its feature is enabled; both are background threads, so
			// they do not keep the process alive, and each gets the current token and the
			// application cultures.
			if (this.MLWatchSettings.TraceSettings.IsEnablePrintTraceLog)
			{
				ThreadArgument oThreadArgument = new ThreadArgument(this.m_oStopTokenSource.Token);
				this.m_oTraceLogDeleteThread = new Thread(this.TraceLogDeleteThread_DoWork);
				this.m_oTraceLogDeleteThread.CurrentCulture = this.Culture;
				this.m_oTraceLogDeleteThread.CurrentUICulture = this.UICulture;
				this.m_oTraceLogDeleteThread.IsBackground = true;
				this.m_oTraceLogDeleteThread.Start(oThreadArgument);
			}
			if (this.MLWatchConfig.IsEnableThreshold)
			{
				ThreadArgument oThreadArgument = new ThreadArgument(this.m_oStopTokenSource.Token);
				this.m_oResourceThread = new Thread(this.ResourceThread_DoWork);
				this.m_oResourceThread.CurrentCulture = this.Culture;
				this.m_oResourceThread.CurrentUICulture = this.UICulture;
				this.m_oResourceThread.IsBackground = true;
				this.m_oResourceThread.Start(oThreadArgument);
			}
		}

		private void DisposeStopToken()
		{
			if (this.m_oStopTokenSource == null)
				return;

			this.m_oStopTokenSource.Dispose();
			this.m_oStopTokenSource = null;
		}

		/// <summary>監視用のワーカスレッドを破棄します。</summary>
		private void DisposeWorkerThreads()
		{
			if (this.m_oStopTokenSource != null)
			{
				// Cancel, then Join: workers notice cancellation only after their current 3000 ms
				// sleep and pause wait, so joining can take seconds, or longer while DeleteLogs or
				// a resource check is running.
				this.m_oStopTokenSource.Cancel();
			}

			if (this.m_oTraceLogDeleteThread != null)
			{
				this.m_oTraceLogDeleteThread.Join();
			}
			if (this.m_oResourceThread != null)
			{
				this.m_oResourceThread.Join();
			}
		}

		private void CreateStopToken()
		{
			this.m_oStopTokenSource = new CancellationTokenSource();
		}

		private void CreatePauseWaitHandle()
		{
			// Initially signalled with manual reset: workers run until PauseMonitoring resets it.
			this.m_oPauseWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset);
		}

		private void DisposePauseWaitHandle()
		{
			if (this.m_oPauseWaitHandle == null)
				return;

			this.m_oPauseWaitHandle.Dispose();
			this.m_oPauseWaitHandle = null;
		}

		/// <summary>注意：終了後は、一時停止状態が解除されてしまうので使用したい場合は注意すること。(Resetにしても無駄)</summary>
		private void WaitForPausingThread(Thread thread)
		{
			if (thread == null)
				return;

			// Polls every 100 ms until the thread is stopped, suspended or blocked; WaitSleepJoin
			// also covers the workers' 3000 ms sleep, not only the pause wait.
			while (true)
			{
				if (thread.ThreadState.HasFlag(System.Threading.ThreadState.Stopped) ||
					thread.ThreadState.HasFlag(System.Threading.ThreadState.Suspended) ||
					thread.ThreadState.HasFlag(System.Threading.ThreadState.WaitSleepJoin))
				{
					break;
				}
				Thread.Sleep(100);
			}
		}

		/// <summary>システムメモリの使用量を検証します。</summary>
		/// <returns>まだ利用可能かどうかの処理結果です。</returns>
		private bool DoValidateSystemMemoryUsage()
		{
			ulong nTotalVisibleMemorySize = 0;
			// Both queries read Win32_OperatingSystem, whose sizes are in kilobytes; if several
			// rows come back, the last one wins.
			ManagementObjectSearcher oTotalVisibleMemorySizeSearcher = new ManagementObjectSearcher("Select TotalVisibleMemorySize From Win32_OperatingSystem");
			foreach (ManagementObject oQueryObj in oTotalVisibleMemorySizeSearcher.Get())
			{
				nTotalVisibleMemorySize = (ulong)oQueryObj["TotalVisibleMemorySize"];
			}

			ulong nFreePhysicalMemory = 0;
			ManagementObjectSearcher oFreePhysicalMemorySearcher = new ManagementObjectSearcher("Select FreePhysicalMemory From Win32_OperatingSystem");
			foreach (ManagementObject oQueryObj in oFreePhysicalMemorySearcher.Get())
			{
				nFreePhysicalMemory = (ulong)oQueryObj["FreePhysicalMemory"];
			}

			decimal nTotalVisibleMemorySizeInMBUnit, nFreePhysicalMemoryInMBUnit;
			nTotalVisibleMemorySizeInMBUnit = nTotalVisibleMemorySize;
			nFreePhysicalMemoryInMBUnit = nFreePhysicalMemory;

			// Usage percent is floored; a total of 8,000,000 with 2,000,000 free gives 75, and any
			// reading at or above the threshold counts as one error.
			decimal nUsedMemorySizeRate = Math.Floor(((nTotalVisibleMemorySizeInMBUnit - nFreePhysicalMemoryInMBUnit) / nTotalVisibleMemorySizeInMBUnit) * 100.0m);
			if ((int)nUsedMemorySizeRate >= this.m_oRootController.ApplicationController.MLWatchConfig.SystemMemoryUsageThreshold)
			{
				// Errors must be consecutive: the count grows on each over-threshold reading and
				// resets on any reading below it, so with ThresholdErrorCount 3 the third straight
				// over-threshold check returns false.
				this.m_nSystemMemoryUsageErrroCount += 1;
				if (this.m_nSystemMemoryUsageErrroCount >= this.m_oRootController.ApplicationController.MLWatchConfig.ThresholdErrorCount)
				{
					return false;
				}
			}
			else
			{
				this.m_nSystemMemoryUsageErrroCount = 0;
			}

			return true;
		}

		/// <summary>現アプリケーションが確保しているハンドル数を検証します。</summary>
		/// <returns>まだ利用可能かどうかの処理結果です。</returns>
		private bool DoValidateProcessHandleCount()
		{
			// The handle count of this process follows the same consecutive-count rule as system
			// memory.
			int nProcessHandle = System.Diagnostics.Process.GetCurrentProcess().HandleCount;
			if (nProcessHandle >= this.m_oRootController.ApplicationController.MLWatchConfig.ProcessHandleCountThreshold)
			{
				this.m_nProcessHandleErrorCount += 1;
				if (this.m_nProcessHandleErrorCount >= this.m_oRootController.ApplicationController.MLWatchConfig.ThresholdErrorCount)
				{
					return false;
				}
			}
			else
			{
				this.m_nProcessHandleErrorCount = 0;
			}

			return true;
		}

		/// <summary>現アプリケーションが確保しているメモリ容量を検証します。</summary>
		/// <returns>まだ利用可能かどうかの処理結果です。</returns>
		private bool DoValidateProcessMemorySize()
		{
			// The working set is in whole megabytes by integer division; 300,000,000 bytes gives
			// 286.
			long nProcessMemorySize = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024L / 1024L;
			if (nProcessMemorySize >= this.m_oRootController.ApplicationController.MLWatchConfig.ProcessMemorySizeThreshold)
			{
				this.m_nProcessMemoryErrorCount += 1;
				if (this.m_nProcessMemoryErrorCount >= this.m_oRootController.ApplicationController.MLWatchConfig.ThresholdErrorCount)
				{
					return false;
				}
			}
			else
			{
				this.m_nProcessMemoryErrorCount = 0;
			}

			return true;
		}

		/// <summary>クラウドプリンター表記を取得します。</summary>
		public static string GetCloudPrinterCaption(MLFile oMLFile)
		{
			if (oMLFile != null)
			{
				return Controller.GetCloudPrinterCaption(oMLFile.CloudPrinterName, oMLFile.CloudPrinterGroupName);
			}

			return string.Empty;
		}

		/// <summary>クラウドプリンター表記を取得します。</summary>
		public static string GetCloudPrinterCaption(MLFileSettings oMLFileSettings)
		{
			if (oMLFileSettings != null)
			{
				return Controller.GetCloudPrinterCaption(oMLFileSettings.CloudPrinterName, oMLFileSettings.CloudPrinterGroupName);
			}

			return string.Empty;
		}

		/// <summary>クラウドプリンター表記を取得します。</summary>
		public static string GetCloudPrinterCaption(string sCloudPrinterName, string sCloudPrinterGroupName)
		{
			string sCloudPrinterCaption = string.Empty;

			// An empty name yields an empty caption; with a group present, the group comes first,
			// so name P1 in group Floor2 gives Floor2/P1.
			if (!string.IsNullOrEmpty(sCloudPrinterName))
			{
				if (string.IsNullOrEmpty(sCloudPrinterGroupName))
				{
					sCloudPrinterCaption = sCloudPrinterName;
				}
				else
				{
					sCloudPrinterCaption = string.Format("{1}/{0}", sCloudPrinterName, sCloudPrinterGroupName);
				}
			}

			return sCloudPrinterCaption;
		}

		#endregion

		#region ThreadEvents

		/// <summary>監視中スレッドの処理を行います。</summary>
		/// <param name="parameter">スレッドの引数です。</param>
		private void TraceLogDeleteThread_DoWork(object parameter)
		{
			// Cadence: 60 divided by 3 gives 20 iterations of a 3000 ms sleep, so DeleteLogs runs
			// about every 60 seconds, with pause and stop checked after each sleep.
			int nVGExecuteIntervalInMinute = 60;

			try
			{
				ThreadArgument oThreadArgument = parameter as ThreadArgument;
				if (oThreadArgument == null)
					throw new ArgumentException();

				decimal nVGExecuteIntervalInMinuteOfDecimal = 3;
				int nVGLoopCount = (int)Math.Floor(nVGExecuteIntervalInMinute / nVGExecuteIntervalInMinuteOfDecimal);
				int nVGWaitTimeForSleep = (int)nVGExecuteIntervalInMinuteOfDecimal * 1000;

				// The trace settings object is captured once; a later Import that replaces
				// MLWatchSettings does not change what this running thread uses.
				Application.Data.TraceSettings oVTraceSettings = this.RootController.ApplicationController.MLWatchSettings.TraceSettings;

				while (true)
				{
					for (int i = 0; i < nVGLoopCount; i++)
					{
						Thread.Sleep(nVGWaitTimeForSleep);

						if (this.m_oPauseWaitHandle != null)
						{
							this.m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
						}

						if (oThreadArgument.StopToken.IsCancellationRequested)
						{
							// 停止要求時は終了
							return;
						}
					}

					// Deletion runs only after a full cycle of sleeps, never at thread start.
					oVTraceSettings.DeleteLogs(this.m_oPauseWaitHandle, oThreadArgument.StopToken, RootController.IncidentController);
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception oException)
			{
				// Any unexpected error is reported and the service is asked to stop; the thread
				// then ends.
				this.RootController.IncidentController.OnOccured(EnumIncidentKeys.UnexpectedIncident, oException);
				this.RootController.ApplicationController.StopService();
			}
		}

		/// <summary>監視中スレッドの処理を行います。</summary>
		/// <param name="parameter">スレッドの引数です。</param>
		private void ResourceThread_DoWork(object parameter)
		{
			ThreadArgument oThreadArgument = parameter as ThreadArgument;
			if (oThreadArgument == null)
				throw new ArgumentException();

			decimal nThresholdCheckIntervalInMinuteOfDecimal = 3;

			// The interval is split into 3-unit sleeps plus a remainder; ThresholdWatchInterval 10
			// gives three sleeps of 3000 ms and a 1000 ms remainder, 10 seconds per check in
			// total.
			int nThresholdCheckIntervalInMinute = this.RootController.ApplicationController.MLWatchConfig.ThresholdWatchInterval;
			int nResourceThreadLoopCount = (int)Math.Floor(nThresholdCheckIntervalInMinute / nThresholdCheckIntervalInMinuteOfDecimal);
			int nResourceThreadWaitTimeForSleep = (int)nThresholdCheckIntervalInMinuteOfDecimal * 1000;
			int nResourceThreadIntervalMilliSeconds = (int)(((nThresholdCheckIntervalInMinute - (nResourceThreadLoopCount * nThresholdCheckIntervalInMinuteOfDecimal)) * 1000));
			while (true)
			{
				try
				{
					for (int i = 0; i < nResourceThreadLoopCount; i++)
					{
						Thread.Sleep(nResourceThreadWaitTimeForSleep);

						if (this.m_oPauseWaitHandle != null)
						{
							this.m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
						}

						if (oThreadArgument.StopToken.IsCancellationRequested)
						{
							// 停止要求時は終了
							return;
						}
					}

					// The remainder sleep is followed by no pause or stop check; those happen only
					// inside the loop.
					if (nResourceThreadIntervalMilliSeconds > 0)
					{
						Thread.Sleep(nResourceThreadIntervalMilliSeconds);
					}

					// チェックの遅延がおきる可能性がある処理は処理数の少ない順に並び変えたほうがいい。
					bool bIsSystemMemoryUsageValid = this.DoValidateSystemMemoryUsage();
					// All three checks run every cycle, so each counter keeps advancing or
					// resetting even when another check has already failed.
					bool bIsProcessHandleValid = this.DoValidateProcessHandleCount();
					bool bIsProcessMemorySizeValid = this.DoValidateProcessMemorySize();

					// 条件判定
					if (bIsSystemMemoryUsageValid && bIsProcessHandleValid && bIsProcessMemorySizeValid)
						continue;

					// 失敗系
					lock (this.m_oThreadSyncObject)
					{
						// Only one reason is kept, by priority: process memory, then handle count,
						// then system memory; the write is locked for IsProcessShutDown.
						if (!bIsProcessMemorySizeValid)
							this.m_eFailedShutDown = EnumFailedShutDown.ProcessMemorySize;
						else if (!bIsProcessHandleValid)
							this.m_eFailedShutDown = EnumFailedShutDown.ProcessHandleCount;
						else if (!bIsSystemMemoryUsageValid)
							this.m_eFailedShutDown = EnumFailedShutDown.SystemMemoryUsage;
						else
							throw new InvalidOperationException();
					}

					// 失敗したのでスレッドを終了
					this.StopService();
				}
				catch (Exception oException)
				{
					// Unexpected errors go to the incident controller: Stop stops the service and
					// ends the thread, and any other result retries the cycle.
					EnumResult eResult = this.RootController.IncidentController.OnOccured(EnumIncidentKeys.UnexpectedIncident, oException);
					if (eResult == EnumResult.Stop)
					{
						this.StopService();
						break;
					}
					else
					{
						continue;
					}
				}

				// Reached after a threshold failure triggered StopService, which ends the thread.
				break;
			}
		}

		#endregion

		#region Private Fields

		private bool m_bIsDisposed;

		private Thread m_oTraceLogDeleteThread;
		private Thread m_oResourceThread;

		private CancellationTokenSource m_oStopTokenSource;
		private EventWaitHandle m_oPauseWaitHandle;
		/// <summary>
		/// Created by StartMonitoring; guards m_eFailedShutDown between the resource thread and
		/// IsProcessShutDown.
		/// </summary>
		private object m_oThreadSyncObject;
		private EnumFailedShutDown m_eFailedShutDown;
		/// <summary>
		/// Consecutive over-threshold counters, reset by StartMonitoring and by any reading below
		/// the threshold.
		/// </summary>
		private int m_nProcessMemoryErrorCount;
		private int m_nProcessHandleErrorCount;
		private int m_nSystemMemoryUsageErrroCount;

		private EnumApplicationType m_eApplicationType;
		private EnumOperateEdition m_eOperateEdition;
		private MaintenanceSettings m_oMaintenanceSettings;
		private Common.App.Data.CommonSettings m_oCommonSettings;
		private Common.App.Data.AppendixSettings m_oAppendixSettings;
		private Application.Data.MLWatchSettings m_oMLWatchSettings;
		private Application.Data.MLWatchConfig m_oMLWatchConfig;
		private ValidatePrintController m_oValidatePrintController;
		private CultureInfo m_oCulture;
		private CultureInfo m_oUICulture;
		private bool m_bIsHASPAuthenticated;
		private bool m_bIsEvaluationMode;
		private DateTime? m_dtEvaluationEndDate;
		private bool m_bIsFalsificated;
		private bool m_bIsStartHASP;
		private bool m_bIsStartOffline;
		private bool m_bIsAvailableCloudPrinter;
		private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings;
		private SasClpController m_oSasClpManager;

		/// <summary>
		/// Static, so the online state is shared by every Controller in the process, and the last
		/// UpdateIsOnlineProperty call wins.
		/// </summary>
		private static bool m_bIsOnline = false;
		private static object m_oLockIsOnlineProperty = new object();

		/// <summary>
		/// One generator shared by all random suffixes, guarded by m_oLockRandom.
		/// </summary>
		private static readonly Random m_oRandom = new Random();
		private static readonly object m_oLockRandom = new object();

		#endregion

		#region Internal classes

		/// <summary>
		/// Carries the token of the run that created the thread, so a worker keeps watching its own
		/// token even after the field is replaced.
		/// </summary>
		private class ThreadArgument
		{
			public ThreadArgument(CancellationToken StopToken)
			{
				this.StopToken = StopToken;
			}

			public CancellationToken StopToken { get; private set; }
		}

		#endregion
	}
}
