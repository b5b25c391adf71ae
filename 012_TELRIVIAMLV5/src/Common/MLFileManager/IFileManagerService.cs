using System.Collections.Generic;
using System.ServiceModel;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    /// <summary>
    /// WCF contract. Overloads need distinct Name values, because WCF operation names must be
    /// unique within a contract.
    /// </summary>
    [ServiceContract]
    public interface IFileManagerService
    {
	  /// <summary>
	  /// 認証状態を取得する
	  /// </summary>
	  [OperationContract]
	  bool? IsAuthenticated();

	  /// <summary>
	  /// エディションを取得する
	  /// </summary>
	  [OperationContract]
	  int? GetEdition();

	  /// <summary>
	  /// 全ファイルを同期
	  /// </summary>
	  [OperationContract]
	  void Sync();

	  /// <summary>
	  /// 特定ファイル以下を同期
	  /// </summary>
	  [OperationContract(Name = "SyncWithPath")]
	  void Sync(string path, EnumSyncType syncType);

	  /// <summary>
	  /// 指定アイテムを未反映リストから削除する
	  /// </summary>
	  [OperationContract]
	  void DeletePendingCache(string itemRelativePath);

	  /// <summary>
	  /// キャッシュからファイルリスト情報を取得する
	  /// </summary>
	  [OperationContract]
	  Dictionary<string, SasFileViewModel> GetAllFilesFromCache();

	  /// <summary>
	  /// サーバからファイルリスト情報を取得する
	  /// </summary>
	  [OperationContract]
	  Dictionary<string, SasFileViewModel> GetAllFilesFromServer();

	  /// <summary>
	  /// サーバからファイルリスト情報を取得する
	  /// </summary>
	  [OperationContract]
	  Dictionary<string, SasFileViewModel> GetFilesFromServer(string path);

	  /// <summary>
	  /// ファイルをダウンロードする
	  /// </summary>
	  [OperationContract]
	  bool DownloadFile(string targetFilePath);

	  /// <summary>
	  /// ファイルをダウンロードする
	  /// </summary>
	  [OperationContract(Name = "DownloadFileWithViewModelAndFile")]
	  bool DownloadFile(SasFileViewModel viewModel, string file);

	  /// <summary>
	  /// サーバ接続確認
	  /// </summary>
	  [OperationContract]
	  bool CanConnectToServer();

	  /// <summary>
	  /// フォルダを初期化する
	  /// </summary>
	  [OperationContract]
	  void InitializeFolders();

	  /// <summary>
	  /// フォルダを初期化する
	  /// </summary>
	  [OperationContract(Name = "InitializeFoldersWithOptions")]
	  void InitializeFolders(bool initializeLocalFolders, bool initializeServerFolders);

	  /// <summary>
	  /// ローカルフォルダが存在しているするか
	  /// </summary>
	  [OperationContract]
	  bool LocalFoldersInitialized();

	  /// <summary>
	  /// サーバのPublic、Design、Histories、Configフォルダが存在しているかどうか
	  /// </summary>
	  [OperationContract]
	  (bool PublicFolderInitialized, bool DesignFolderInitialized, bool HistoriesFolderInitialized, bool ConfigFolderInitialized) ServerFoldersInitialized();

	  /// <summary>
	  /// ファイルをアップロードする
	  /// </summary>
	  [OperationContract]
	  bool UploadFile(string sourceFilePath, string targetFilePath);

	  /// <summary>
	  /// 検索文字列でファイルを検索する
	  /// </summary>
	  [OperationContract]
	  Dictionary<string, SasFileViewModel> Search(string searchString);

	  /// <summary>
	  /// 指定したパスのファイルがローカルにある場合に、サーバー上の最新日時か否か
	  /// </summary>
	  /// <param name="cacheFilePath"></param>
	  /// <returns></returns>
	  [OperationContract]
	  bool? IsFileOnServerNewer(string cacheFilePath);
    }
}
