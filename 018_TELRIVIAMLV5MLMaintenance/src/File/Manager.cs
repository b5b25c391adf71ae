using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File.Data;
using System;
using System.Configuration;
using System.Xml.Serialization;
using AM = TELRIVIA.MLV5.Common.File;
using MM = TELRIVIA.MLV5.MLMaintenance.Manager;

namespace TELRIVIA.MLV5.MLMaintenance.File
{
	/// <summary>
	/// ML公開起動ツール ファイル管理クラス
	/// </summary>
	public class Manager : AM.ManagerBase
	{
		/// <summary>
		/// ファイル管理用クラスのインスタンスを初期化します。
		/// </summary>
		/// <exception cref="System.Configuration.ConfigurationErrorsException">
		/// アプリケーションの構成ファイルにエラーがあります。
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// コンストラクタで渡されたパスはNULLか空文字です。
		/// </exception>
		/// <exception cref="System.IO.DirectoryNotFoundException">
		/// パスで指定したドライブが見つかりません。
		/// </exception>
		/// <exception cref="System.Security.SecurityException">
		/// ユーザーに必要な権限がありません。
		/// </exception>
		/// <exception cref="System.UnauthorizedAccessException">
		/// ユーザーに必要なアクセス権限がありません。
		/// </exception>
		/// <exception cref="System.IO.FileNotFoundException">
		/// 初期フォルダファイルが存在しません。
		/// </exception>
		public Manager()
		{
			// Stays false until Initialize succeeds.
			IsInitialized = false;
		}
		/// <summary>
		/// ファイルが開かれているかどうかを取得します。
		/// </summary>
		public override bool IsOpened
		{
			// OpenState is always Unopened, so this is always false.
			get { return OpenState != AM.EnumOpenState.Closed; }
		}
		/// <summary>
		/// 開かれているファイルの状態を取得します。
		/// </summary>
		public override AM.EnumOpenState OpenState
		{
			// This manager never holds an open file. The members below report empty values to
			// match.
			get { return AM.EnumOpenState.Closed; }
		}
		/// <summary>
		/// 開かれているファイルのフルパスを取得します。
		/// </summary>
		public override string FilePath
		{
			// No open file, so the path is empty.
			get { return string.Empty; }
		}
		/// <summary>
		/// 開かれているファイル形式を取得します。
		/// </summary>
		public override EnumFileType FileType
		{
			// With no open file, the type is Unknown.
			get { return EnumFileType.Unknown; }
		}
		/// <summary>
		/// 開かれているファイルのフォルダを取得します。
		/// </summary>
		public override string Folder
		{
			get { return string.Empty; }
		}
		/// <summary>
		/// 開かれているファイルを取得します。
		/// </summary>
		public override MLFile MLFile
		{
			// Never returns a file, so callers get null.
			get { return null; }
		}
		/// <summary>
		/// 最近使ったファイルのパスを保持したファイルのパスを取得します。
		/// </summary>
		protected override string RecentFilePath
		{
			// An empty path here leaves no file for recently used paths.
			get { return string.Empty; }
		}
		/// <summary>
		/// 初期表示フォルダを保持したファイルのパスを取得します。
		/// </summary>
		protected override string InitialFolderFilePath
		{
			// The initial-folder file lives under ManagerBase.DataFolder with a fixed name.
			get { return System.IO.Path.Combine(ManagerBase.DataFolder, @"MLMaintenance.InitialFolder.xml"); }
		}
		/// <summary>
		/// 初期表示フォルダを保持したファイルを作成した時のアプリケーションのバージョンを取得します。
		/// </summary>
		protected override Version InitialFolderAppVersion
		{
			// A fixed version reported for the initial-folder file.
			get { return new Version(1, 0, 0, 0); }
		}
		/// <summary>
		/// ファイルの保存時に使用した現在のパスを取得します。
		/// </summary>
		protected override string SavingFilePath { get; set; }
		/// <summary>
		/// ファイルダイアログを実行する前のフォルダパスを取得します。
		/// </summary>
		protected override string SavingFolder
		{
			// Empty, because no file dialog folder is tracked.
			get { return string.Empty; }
		}
		/// <summary>
		/// メモリ内の情報を初期化します。
		/// </summary>
		public override bool Initialize(out string sError)
		{
			// On failure, the base error is returned in sError and IsInitialized stays false.
			if (!base.Initialize(out sError))
			{
				return false;
			}
			// Set only after the base initialization succeeds.
			IsInitialized = true;
			return true;
		}
	}
}
