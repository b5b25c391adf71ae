/*
 * Holds the license authentication settings: an authentication type, optional online
 * authentication info and an optional serial number. They persist as XML in one fixed file under
 * the machine-wide common application data folder. Load and Save share a static lock, so they do
 * not overlap within this process. Load falls back to a default instance when the file is missing
 * or yields null. Save writes through the file library, then adds an access rule for the Users
 * group on that file.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data {
	/// <summary>
	/// ライセンス認証設定クラスの定義。
	/// </summary>
	public class LicenseAuthenticationSettings : MLDataBase {
		/// <summary>
		/// ライセンス
		/// </summary>
		private LicenseAuthenticationType m_eLicense;

		/// <summary>
		/// オンラインライセンス情報
		/// </summary>
		[XmlElement(IsNullable = true)]
		private OnlineAuthenticationInfo m_oOnlineAuthenticationInfo;

		/// <summary>
		/// シリアル番号
		/// </summary>
		[XmlElement(IsNullable = true)]
		private string m_sSerialNumber;

		#region === コンストラクタ ===

		/// <summary>
		/// デフォルトのコンストラクタです。
		/// </summary>
		public LicenseAuthenticationSettings() {
			// These defaults are also what Load returns when no file is read.
			m_eLicense = LicenseAuthenticationType.HASP;
			m_oOnlineAuthenticationInfo = null;
			m_sSerialNumber = null;
		}
		#endregion


		#region === プロパティ ===

		/// <summary>
		/// ライセンス認証種別を取得、設定します。
		/// </summary>
		public LicenseAuthenticationType License {
			get {
				return m_eLicense;
			}
			set {
				if (m_eLicense != value) {
					m_eLicense = value;
					this.NotifyPropertyChanged("License");
				}
			}
		}

		/// <summary>
		/// オンラインライセンス情報を取得、設定します。
		/// </summary>
		public OnlineAuthenticationInfo OnlineAuthenticationInfo {
			get {
				return m_oOnlineAuthenticationInfo;
			}
			set {
				if (m_oOnlineAuthenticationInfo != value) {
					m_oOnlineAuthenticationInfo = value;
					this.NotifyPropertyChanged("OnlineAuthenticationInfo");
				}
			}
		}

		/// <summary>
		/// シリアル番号を取得、設定します。
		/// </summary>
		public string SerialNumber {
			get {
				return m_sSerialNumber;
			}
			set {
				if (m_sSerialNumber != value) {
					m_sSerialNumber = value;
					this.NotifyPropertyChanged("SerialNumber");
				}
			}
		}
		#endregion

		/// <summary>
		/// フォルダパス
		/// </summary>
		static string FolderPath {
			// Recomputed on every access as a TELRIVIA subfolder of the common application data
			// folder, which all users of the machine share.
			get {
				return System.IO.Path.Combine(
				  System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
				  "TELRIVIA"
				);
			}
		}

		/// <summary>
		/// ライセンスファイルパス
		/// </summary>
		static string FilePath {
			get {
				return System.IO.Path.Combine(FolderPath, "MLV6.LicenseAuthenticationSettings.xml");
			}
		}

		/// <summary>
		/// ロック用オブジェクト
		/// </summary>
		[XmlIgnore]
		static object m_oLock = new object();

		/// <summary>
		/// ファイルの存在確認
		/// </summary>
		/// <returns>真偽値</returns>
		public static bool IsFileExists() {
			return System.IO.File.Exists(FilePath);
		}

		/// <summary>
		/// 設定値を読み込みます
		/// </summary>
		/// <returns>LicenseAuthenticationSettings</returns>
		public static LicenseAuthenticationSettings Load() {
			LicenseAuthenticationSettings oRetVal = null;
			try {
				// The lock covers only this process. FileShare.Read still lets other processes
				// read while the file is open here.
				lock (m_oLock) {
					if (IsFileExists()) {
						using (var streamReader = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
							var serializer = new XmlSerializer(typeof(LicenseAuthenticationSettings));
							oRetVal = serializer.Deserialize(streamReader) as LicenseAuthenticationSettings;
						}
					}
				}
			} finally {
				// This runs even when opening or deserializing throws, but the exception still
				// propagates. A caller therefore receives a default instance only when the file is
				// absent or deserializes to null.
				if (oRetVal == null) {
					oRetVal = new LicenseAuthenticationSettings();
				}
			}

			return oRetVal;
		}

		/// <summary>
		/// 設定値を保存します
		/// </summary>
		/// <returns>無し</returns>
		public void Save() {
			try {
				lock (m_oLock) {
					string sMessage;
					// A non-OK result becomes an IOException carrying the library's message, so a
					// failed save never reaches the permission step.
					if (TELRIVIA.MLV5.Common.File.Library.SaveFile(FilePath, this, out sMessage, FileShare.Read) != TELRIVIA.MLV5.Common.File.EnumSaveResult.OK) {
						throw new IOException(sMessage);
					}
					// Going by its arguments, this adds an Allow rule with FullControl for the
					// Users group on the saved file.
					TELRIVIA.MLV5.Common.File.Library.AddFileSecurity(FilePath, @"Users", FileSystemRights.FullControl, AccessControlType.Allow);
				}
			} catch {
				throw;
			}
		}

		/// <summary>
		/// インスタンスのクローンを作成します。
		/// </summary>
		/// <returns>作成されたメンバの値のコピーを含む新しいインスタンス</returns>
		public override object Clone() {
			LicenseAuthenticationSettings clone = new LicenseAuthenticationSettings();
			clone.License = this.m_eLicense;
			if (this.OnlineAuthenticationInfo != null) {
				// Online info is deep-copied through its own Clone. A null source leaves the
				// clone's default null in place.
				clone.OnlineAuthenticationInfo = this.m_oOnlineAuthenticationInfo.Clone() as OnlineAuthenticationInfo;
			}
			if (this.SerialNumber != null) {
				clone.SerialNumber = this.m_sSerialNumber.Clone() as string;
			}

			return clone;
		}
	}
}
