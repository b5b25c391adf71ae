/*
 * Collects text for support diagnostics: the OS caption with build and update revision read from
 * WMI and the registry, the file version of a framework DLL under the Windows folder, the path of
 * a support tool beside the running assembly, and whether the user's nation geo ID equals a fixed
 * constant. The methods are static and independent of each other, and every catch rethrows, so
 * failures reach the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using TELRIVIA.MLV5.Win32APIs;
namespace TELRIVIA.MLV5 {
	public class SupportInformation {
		public static string GetOSInfo() {
			string sReturn = string.Empty;
			string strOSInfo = string.Empty;
			string strOSBuild = string.Empty;
			string strOSRevision = string.Empty;

			try {
				ManagementObjectSearcher searcherOSInfo
					= new ManagementObjectSearcher("Select Caption From Win32_OperatingSystem");
				foreach(ManagementObject osInfo in searcherOSInfo.Get()) {
					if (osInfo["Caption"] != null) {
						strOSInfo = osInfo["Caption"].ToString();
					}
				}
				ManagementObjectSearcher searcherOSBuild
					= new ManagementObjectSearcher("Select BuildNumber From Win32_OperatingSystem");
				foreach (ManagementObject osInfo in searcherOSBuild.Get()) {
					if (osInfo["BuildNumber"] != null) {
						strOSBuild = osInfo["BuildNumber"].ToString();
					}
				}

				strOSRevision = string.Empty;

				// A missing UBR value yields the empty default, so the revision is left out of the
				// result; if the key itself is absent, GetValue returns null and ToString throws.
				// Example: caption "Windows 10 Pro", build 19045 and UBR 3803 give "Windows 10
				// Pro(19045.3803)".
				strOSRevision
					= Microsoft.Win32.Registry
					.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "UBR", new string(new char[] {})).ToString();
				// With no caption the result stays empty, even if a build number was read.
				if(!string.IsNullOrEmpty(strOSInfo)) {
					if(!string.IsNullOrEmpty(strOSBuild)) {
						if(!string.IsNullOrEmpty(strOSRevision)) {
							sReturn = strOSInfo + "(" + strOSBuild + "." + strOSRevision + ")";
						}
						else {
							sReturn = strOSInfo + "(" + strOSBuild + ")";
						}
					}
					else {
						sReturn = strOSInfo;
					}

				}
				return sReturn;
			}
			catch {
				throw;
			}
		}
		public static string GetDotNetFrameworkInfo() {
			string sReturn = string.Empty;

			try {
				string systemDirectory
					= Environment.GetFolderPath(Environment.SpecialFolder.Windows);
				if (!string.IsNullOrEmpty(systemDirectory)) {
					string frameworkPath
						= Path.Combine(systemDirectory, Const.DotNetFrameworkPath);
					if (Directory.Exists(frameworkPath) == true) {
						string[] targetList
							= Directory.GetFiles(frameworkPath, Const.DotNetFrameworkFileName, SearchOption.AllDirectories);
						// Only the first path from the recursive search is used, so when several
						// framework folders hold the DLL, the version reported depends on the
						// order GetFiles lists them.
						if (targetList != null && targetList.Count() > 0) {
							FileVersionInfo targetInfo = FileVersionInfo.GetVersionInfo(targetList[0]);
							if (targetInfo != null && targetInfo.FileVersion != null) {
								sReturn = targetInfo.FileVersion;
							}
						}
					}
				}
            } catch {
                throw;
            }

			return sReturn;
		}
		public static string GetRemoteSupportFilePath() {
			string sReturn = string.Empty;
			try {
				// Uri.LocalPath turns the escaped file URI of the assembly into a plain path, so
				// characters such as spaces or # in the folder name survive.
				string exeFilePath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
				if(!string.IsNullOrEmpty(exeFilePath)) {
					string supportToolPath = Path.Combine(exeFilePath, "TeamViewerQS.exe");
					if(File.Exists(supportToolPath) == true) {
						sReturn = supportToolPath;
					}
				}
				return sReturn;
			}
			catch {
				throw;
			}

		}
		public static bool IsEnableSupportIcon() {
			// 地域設定が（日本の場合）には遠隔サポートアイコンを表示
			return Kernel32.GetUserGeoID(Kernel32.GeoClass.Nation)
								== Const.GeoLocationJapan;
		}

		#region Constructor
		public SupportInformation() { }
		#endregion

		private class Const {
			public const string DotNetFrameworkPath = @"Microsoft.NET\Framework";
			public const string DotNetFrameworkFileName = "PresentationFramework.dll";
			public const int GeoLocationJapan = 122;
		}
	}
}
