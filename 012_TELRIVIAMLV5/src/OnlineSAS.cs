/*
 * Works out the operating edition from an online license server check, reporting why it failed
 * when it does. Authenticate either skips the check, for some editions and application types, or
 * calls GetHaspEdition. GetHaspEdition loads the server and license settings files, asks a
 * SasTransfer or SasClpManager to authenticate, and maps the returned edition number. On every
 * path, GetHaspEdition then saves the updated license settings under a machine-wide named mutex
 * and re-checks the expiry window. The static mutex is shared by every instance in the process and
 * is created lazily by InitMutex.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5
{
	public sealed class OnlineSAS : AuthenticateBase
	{
		public OnlineSAS(EnumApplicationType eApplicationType, EnumEdition eInstallEdition, EnumOperateEdition eBeforeEdition)
			: base(eApplicationType, eInstallEdition, eBeforeEdition)
		{
		}

		public Exception LastException { get; private set; }

		public LicenseAuthenticationSettings LicenseAuthenticationSettings
		{
			get
			{
				return m_oLicenseAuthenticationSettings;
			}
		}

		public ServerConnectionSettings ServerConnectionSettings
		{
			get
			{
				return m_oServerConnectionSettings;
			}
		}

		/// <summary>
		/// This overload does no checking: it always reports OK and returns NotAllow, so callers
		/// wanting an online check must use the overload that takes a transfer or manager.
		/// </summary>
		public override EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.OK;
			return EnumOperateEdition.NotAllow;
		}

		/// <summary>
		/// A non-forced call returns early in two cases: for a compact BeforeEdition, or for the
		/// listed application types, which include two compared by raw number. A forced call still
		/// runs the online check, so the out values and saved settings are updated, but it returns
		/// ParseOperateEdition instead of the online edition.
		/// </summary>
		public EnumOperateEdition Authenticate(SasTransfer oSasTransfer, SasClpManager oSasClpManager, bool bForceAuth, string sThreadId, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticateResponse oAuthenticateResponse, out AuthenticationErrorData oAuthenticationErrorData)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.OK;
			oAuthenticateResponse = null;
			oAuthenticationErrorData = null;
			EnumHaspEdition enumHaspEdition;
			if (!bForceAuth)
			{
				if (IsCompactEdition(BeforeEdition))
				{
					return BeforeEdition;
				}
				EnumApplicationType enumApplicationType = ApplicationType;
				if (enumApplicationType == EnumApplicationType.MLMaintenance || (int)enumApplicationType == 7 || (int)enumApplicationType == 8 || enumApplicationType == EnumApplicationType.LicenseAuthentication)
				{
					return ParseOperateEdition();
				}
			}
			enumHaspEdition = GetHaspEdition(oSasTransfer, oSasClpManager, sThreadId, out eLicenseAuthResult, out oAuthenticateResponse, out oAuthenticationErrorData);
			if (bForceAuth)
			{
				return ParseOperateEdition();
			}
			// The single online edition is wrapped in a one-element list for DecideOperateEdition.
			return DecideOperateEdition(new List<EnumHaspEdition>
			{
				enumHaspEdition
			});
		}

		/// <summary>
		/// Values 1 to 4 map to Lite, Standard, Plus and Enterprise. Every other value, such as 0
		/// or 5, falls through the switch and yields Error.
		/// </summary>
		public static EnumHaspEdition GetEdition(int edition)
		{
			if (edition < 0 && edition > 5)
			{
				throw new ArgumentOutOfRangeException("edition");
			}
			EnumHaspEdition result = EnumHaspEdition.Error;
			switch (edition)
			{
				case 1:
					result = EnumHaspEdition.Lite;
					break;
				case 2:
					result = EnumHaspEdition.Standard;
					break;
				case 3:
					result = EnumHaspEdition.Plus;
					break;
				case 4:
					result = EnumHaspEdition.Enterprise;
					break;
			}
			return result;
		}

		/// <summary>
		/// Reads the in-memory settings, so GetHaspEdition must have loaded them and set a last
		/// authentication time before this is called.
		/// </summary>
		public bool IsLicenseExpired()
		{
			return IsLicenseExpired(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value);
		}

		/// <summary>
		/// Uses a 48-hour window, where the private overload uses 72 hours. A time in the future
		/// never counts as expired; for example, 50 hours since the last authentication returns
		/// true.
		/// </summary>
		public static bool IsLicenseExpiredLocalPrinter(DateTime dLastAuthenticationTime)
		{
			bool result = false;
			DateTime now = DateTime.Now;
			if (now > dLastAuthenticationTime && (now - dLastAuthenticationTime).TotalHours > 48.0)
			{
				result = true;
			}
			return result;
		}

		private void LoadLicenseAuthenticationSettings()
		{
			m_oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
		}

		private void LoadServerConnectionSettings()
		{
			m_oServerConnectionSettings = ServerConnectionSettings.Load();
		}

		/// <summary>
		/// eLicenseAuthResult starts as OnlineAuthFailed, so any exception caught below leaves the
		/// call reported as failed and falls through to the final Error return.
		/// </summary>
		private EnumHaspEdition GetHaspEdition(SasTransfer oSasTransfer, SasClpManager oSasClpManager, string sThreadID, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticateResponse oAuthenticateResponse, out AuthenticationErrorData oAuthenticationErrorData)
		{
			eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
			oAuthenticateResponse = null;
			oAuthenticationErrorData = null;
			bool isMLFileManagerService;
			try
			{
				// When the entry assembly is the file manager service, no error data is built for
				// the caller. A null entry assembly lands in the catch and counts as not being
				// that service.
				isMLFileManagerService = (System.Reflection.Assembly.GetEntryAssembly().GetName().Name == "MLFileManagerService");
			}
			catch (Exception)
			{
				isMLFileManagerService = false;
			}
			// Both settings files must exist before anything is loaded, otherwise the call ends
			// with Error before any server contact.
			if (!ServerConnectionSettings.IsFileExists())
			{
				return EnumHaspEdition.Error;
			}
			if (!LicenseAuthenticationSettings.IsFileExists())
			{
				return EnumHaspEdition.Error;
			}
			LoadServerConnectionSettings();
			LoadLicenseAuthenticationSettings();
			try
			{
				AuthenticateResponse authenticateResponse;
				// A SasTransfer takes precedence; the manager is used only when no transfer is
				// given. The manager reports failures through GetSasAccessException rather than by
				// throwing.
				if (oSasTransfer != null)
				{
					authenticateResponse = oSasTransfer.Authenticate(sThreadID);
				}
				else
				{
					if (oSasClpManager == null)
					{
						oAuthenticateResponse = null;
						return EnumHaspEdition.Error;
					}
					authenticateResponse = oSasClpManager.Autenticate(sThreadID, true);
					if (oSasClpManager.GetSasAccessException != null)
					{
						// SAS exceptions and all other exceptions go through different message
						// converters, but both produce the same kind of error data.
						if (oSasClpManager.GetSasAccessException is SasException && !isMLFileManagerService)
						{
							var sErrorMessage = string.Empty;
							var exception = oSasClpManager.GetSasAccessException as SasException;
							var oConvertAuthenticationErrorData = GetConvertAuthenticationErrorData(exception);
							sErrorMessage = ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(exception, oConvertAuthenticationErrorData, false);
							string sErrorCode, sErrorCodeDetail;
							AuthenticationErrorData.GetDetailDialogMessage(exception, out sErrorCode, out sErrorCodeDetail);
							oAuthenticationErrorData = new AuthenticationErrorData(sErrorMessage, sErrorCode, sErrorCodeDetail, null);
						}
						else if (oSasClpManager.GetSasAccessException != null && !isMLFileManagerService)
						{
							var webException = oSasClpManager.GetSasAccessException;
							var sErrorMessage = string.Empty;
							var oConvertAuthenticationErrorData = GetConvertAuthenticationErrorData(webException);
							sErrorMessage = ConvertAuthenticationError.ConvertExceptionToErrorMessage(webException, oConvertAuthenticationErrorData, false);
							string sErrorCode, sErrorCodeDetail;
							AuthenticationErrorData.GetDetailDialogMessage(webException, out sErrorCode, out sErrorCodeDetail);
							oAuthenticationErrorData = new AuthenticationErrorData(sErrorMessage, sErrorCode, sErrorCodeDetail, null);
						}
						return EnumHaspEdition.Error;
					}
				}
				oAuthenticateResponse = authenticateResponse;
				if (authenticateResponse == null)
				{
					eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
					return EnumHaspEdition.Error;
				}
				// Only editions 1 to 4 are accepted. On success, the SAS edition and the current
				// time are written to the in-memory settings, and the finally block later persists
				// them.
				if (authenticateResponse.edition > 0 && authenticateResponse.edition < 5)
				{
					EnumHaspEdition edition = GetEdition(authenticateResponse.edition);
					m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType = new EnumSASEditionType?(OnlineAuthenticationInfo.convertEdition(authenticateResponse.edition));
					m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime = new DateTime?(DateTime.Now);
					eLicenseAuthResult = EnumLicenseAuthResult.OK;
					return edition;
				}
				// For an out-of-range edition, the converted edition name goes into the last field
				// of the error data, and the message and code fields are left empty.
				EnumSASEditionType enumSASEditionType = OnlineAuthenticationInfo.convertEdition(authenticateResponse.edition);
				oAuthenticationErrorData = new AuthenticationErrorData(string.Empty, string.Empty, string.Empty, enumSASEditionType.ToString());
				eLicenseAuthResult = EnumLicenseAuthResult.OnlineEditionFailed;
				return EnumHaspEdition.Error;
			}
			catch (SasException exception2)
			{
				if (!isMLFileManagerService)
				{
					var sErrorMessage = string.Empty;
					var oConvertAuthenticationErrorData = GetConvertAuthenticationErrorData(exception2);
					sErrorMessage = ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(exception2, oConvertAuthenticationErrorData, false);
					string sErrorCode, sErrorCodeDetail;
					AuthenticationErrorData.GetDetailDialogMessage(exception2, out sErrorCode, out sErrorCodeDetail);
					oAuthenticationErrorData = new AuthenticationErrorData(sErrorMessage, sErrorCode, sErrorCodeDetail, null);
				}
			}
			catch (WebException webException2)
			{
				if (!isMLFileManagerService)
				{
					var sErrorMessage = string.Empty;
					var oConvertAuthenticationErrorData = GetConvertAuthenticationErrorData(webException2);
					sErrorMessage = ConvertAuthenticationError.ConvertExceptionToErrorMessage(webException2, oConvertAuthenticationErrorData, false);
					string sErrorCode, sErrorCodeDetail;
					AuthenticationErrorData.GetDetailDialogMessage(webException2, out sErrorCode, out sErrorCodeDetail);
					oAuthenticationErrorData = new AuthenticationErrorData(sErrorMessage, sErrorCode, sErrorCodeDetail, null);
				}
			}
			catch
			{
			}
			finally
			{
				// Runs after every return above as well as after caught exceptions.
				try
				{
					bool bNeedSaveImmediate = false;
					if (InitMutex())
					{
						m_oMutexObject.WaitOne();
						// Saves only after a successful check, and only if the stored last
						// authentication time is more than one minute old. For example, a file
						// stamped 30 seconds ago is not rewritten, which limits disk writes when
						// checks repeat.
						bNeedSaveImmediate = (
							eLicenseAuthResult == EnumLicenseAuthResult.OK &&
							LicenseAuthenticationSettings.Load() is var oPrevSettings &&
							oPrevSettings?.OnlineAuthenticationInfo?.LastAuthenticationTime != null &&
							(DateTime.Now - oPrevSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value).TotalMinutes > 1);

						if (bNeedSaveImmediate)
						{
							m_oLicenseAuthenticationSettings.Save();
						}
					}
				}
				finally
				{
					m_oMutexObject?.ReleaseMutex();
				}

				// After a failure, a last successful authentication more than 72 hours old turns
				// the result into OnlineLicenseExpired. For example, 80 hours since the last
				// success gives that value, and 10 hours keeps the original failure.
				if (eLicenseAuthResult != EnumLicenseAuthResult.OK && 
					m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
				{
					if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
					{
						if (IsLicenseExpired(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value))
						{
							eLicenseAuthResult = EnumLicenseAuthResult.OnlineLicenseExpired;
						}
					}
				}
			}
			return EnumHaspEdition.Error;
		}

		/// <summary>
		/// Fills the error-message context from the server settings. The device name and ID taken
		/// from a SAS exception win over the configured device name and the stored device serial.
		/// If the connection settings are not SAS settings, the returned object stays empty.
		/// </summary>
		private ConvertAuthenticationErrorData GetConvertAuthenticationErrorData(Exception exception)
		{
			string deviceName = string.Empty;
			string deviceType = string.Empty;
			DeviceInfo eCommON = null;
			var oConvertAuthenticationErrorData = new ConvertAuthenticationErrorData();
			if (m_oServerConnectionSettings == null)
			{
				LoadServerConnectionSettings();
			}
			if (DeviceInfo.Exists())
			{
				eCommON = DeviceInfo.Load();
			}
			if (exception is SasException)
			{
				ConvertAuthenticationError.GetDeviceNameAndDeviceId(exception as SasException, out deviceName, out deviceType);
			}
			if (m_oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
			{
				SASConnectionSettings sasConnectionSettings = m_oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
				oConvertAuthenticationErrorData.Address = sasConnectionSettings.Address;
				oConvertAuthenticationErrorData.LoginId = sasConnectionSettings.LoginId;
				oConvertAuthenticationErrorData.DeviceName = (string.IsNullOrEmpty(deviceName) ? sasConnectionSettings.DeviceName : deviceName);
				oConvertAuthenticationErrorData.DeviceId = (!string.IsNullOrEmpty(deviceType)) ? deviceType : ((eCommON != null) ? eCommON.DeviceSerialNo : string.Empty);
				oConvertAuthenticationErrorData.ProxyAddress = m_oServerConnectionSettings.ProxyInfoSettings.ProxyAddress;
				oConvertAuthenticationErrorData.ProxyPort = m_oServerConnectionSettings.ProxyInfoSettings.ProxyPortNumber.ToString();
			}
			return oConvertAuthenticationErrorData;
		}

		/// <summary>
		/// Uses a 72-hour window; times in the future are never treated as expired.
		/// </summary>
		private bool IsLicenseExpired(DateTime dLastAuthenticationTime)
		{
			bool result = false;
			DateTime now = DateTime.Now;
			if (now > dLastAuthenticationTime && (now - dLastAuthenticationTime).TotalHours > 72.0)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Uses double-checked locking on m_oMutexGate so each process opens or creates the named
		/// mutex once. It first tries to open an existing mutex with only Modify and Synchronize
		/// rights. If opening is refused, it returns false; if no mutex exists yet, it creates one
		/// instead.
		/// </summary>
		public static bool InitMutex()
		{
			if (m_oMutexObject != null)
				return true;

			lock (m_oMutexGate)
			{
				if (m_oMutexObject != null)
					return true;

				try
				{
					m_oMutexObject = Mutex.OpenExisting(
						m_sMutexName,
						System.Security.AccessControl.MutexRights.Modify |
						System.Security.AccessControl.MutexRights.Synchronize);
					return true;
				}
				catch (WaitHandleCannotBeOpenedException)
				{
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}
				catch
				{
					return false;
				}

				var security = BuildMutexSecurityForServiceAndClients();

				// Three attempts to create the mutex. After a refusal, it waits 200, 400, then 600
				// ms and tries to open one that another process may have created in the meantime;
				// after any other failure, it waits 150 ms.
				for (int i = 1; i <= 3; i++)
				{
					try
					{
						m_oMutexObject = new Mutex(false, m_sMutexName, out bool _, security);
						return true;
					}
					catch (UnauthorizedAccessException)
					{
						Thread.Sleep(200 * i);
						try
						{
							m_oMutexObject = Mutex.OpenExisting(
								m_sMutexName,
								System.Security.AccessControl.MutexRights.Modify |
								System.Security.AccessControl.MutexRights.Synchronize);
							return true;
						}
						catch { }
					}
					catch
					{
						Thread.Sleep(150);
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Authenticated users get exactly the rights InitMutex asks for when opening, so processes
		/// that are not elevated can still wait on and release a mutex created by a service.
		/// </summary>
		private static System.Security.AccessControl.MutexSecurity BuildMutexSecurityForServiceAndClients()
		{
			// - SYSTEM: FullControl
			// - Builtin\Administrators: FullControl
			// - Authenticated Users: Modify|Synchronize
			var ms = new System.Security.AccessControl.MutexSecurity();

			var sidSystem = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null);
			var sidAdmins = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null);
			var sidAuth = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AuthenticatedUserSid, null);

			ms.AddAccessRule(new System.Security.AccessControl.MutexAccessRule(
				sidSystem, System.Security.AccessControl.MutexRights.FullControl,
				System.Security.AccessControl.AccessControlType.Allow));
			ms.AddAccessRule(new System.Security.AccessControl.MutexAccessRule(
				sidAdmins, System.Security.AccessControl.MutexRights.FullControl,
				System.Security.AccessControl.AccessControlType.Allow));
			ms.AddAccessRule(new System.Security.AccessControl.MutexAccessRule(
				sidAuth, System.Security.AccessControl.MutexRights.Modify | System.Security.AccessControl.MutexRights.Synchronize,
				System.Security.AccessControl.AccessControlType.Allow));

			return ms;
		}


		/// <summary>
		/// The Global prefix places the mutex in the machine-wide namespace, so processes in
		/// different sessions share it.
		/// </summary>
		private static string m_sMutexName = @"Global\SaveLicenseAuthenticationSettings";
		/// <summary>
		/// Static and shared by every instance in the process; set only inside InitMutex.
		/// </summary>
		private static Mutex m_oMutexObject = null;
		/// <summary>
		/// Filled by GetHaspEdition through LoadLicenseAuthenticationSettings and read by the
		/// public property and IsLicenseExpired.
		/// </summary>
		private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings;
		private ServerConnectionSettings m_oServerConnectionSettings;
		private static readonly object m_oMutexGate = new object();
	}
}
