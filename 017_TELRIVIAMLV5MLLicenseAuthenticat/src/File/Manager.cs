using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
//
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.File {
	public class Manager : ManagerBase {
		public Manager()
			: base() {
			// Stays false until Initialize succeeds, so a failed base initialization leaves the
			// manager marked uninitialized.
			base.IsInitialized = false;
		}

		/// <summary>
		/// 開いているか否か
		/// </summary>
		public override bool IsOpened {
			// OpenState is fixed at Closed, so this always returns false.
			get { return this.OpenState != EnumOpenState.Closed; }
		}

		/// <summary>
		/// 開いている状態
		/// </summary>
		public override EnumOpenState OpenState {
			get { return EnumOpenState.Closed; }
		}

		/// <summary>
		/// 最終保存ファイルのフルファイル名
		/// </summary>
		public override string FilePath {
			get { return ""; }
		}

		/// <summary>
		/// このアプリケーションのファイルタイプ
		/// </summary>
		public override EnumFileType FileType {
			get { return EnumFileType.Unknown; }
		}

		/// <summary>
		/// 最終保存ファイルのフォルダ
		/// </summary>
		public override string Folder {
			get { return ""; }
		}

		/// <summary>
		/// 開いているMLFile
		/// </summary>
		public override MLFile MLFile {
			get { return null; }
		}

		/// <summary>
		/// 最近使ったファイルの保存先
		/// </summary>
		protected override string RecentFilePath {
			get { return ""; }
		}

		/// <summary>
		/// 初期フォルダの保存先
		/// </summary>
		protected override string InitialFolderFilePath {
			get { return System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "MLMaintenance.InitialFolder.xml"); }
		}

		/// <summary>
		/// 初期フォルダの保存先のアプリケーション・バージョン情報
		/// </summary>
		protected override Version InitialFolderAppVersion {
			get { return new Version(1, 0, 0, 0); }
		}

		/// <summary>
		/// ファイル、フォルダが変更されて保存するまで保存用のファイル名、フォルダを保持
		/// </summary>
		protected override string SavingFilePath {
			// SavingFilePath is the only member here that keeps state; the other saving members
			// return constants.
			get;
			set;
		}

		/// <summary>
		/// ファイル、フォルダが変更されて保存するまで保存用のフォルダを保持
		/// </summary>
		protected override string SavingFolder {
			get { return ""; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		public override bool Initialize(out string sError) {
			// On base failure sError comes from the base and IsInitialized stays false.
			if (!base.Initialize(out sError)) {
				//Error.
				return false;
			}

			//Initialize completed.
			base.IsInitialized = true;

			return true;
		}
	}
}
