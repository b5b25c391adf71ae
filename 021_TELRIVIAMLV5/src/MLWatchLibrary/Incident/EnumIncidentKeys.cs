namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>記録する事象種別</summary>
    public enum EnumIncidentKeys
    {
        /// <summary>Authenticate、認証無効(トライアル終了)</summary>
        AuthenticateInvalid = 0,
        /// <summary>Authenticate、認証有効(動作モード無し)</summary>
        AuthenticateInvalidOperateEdition = 1,
        /// <summary>Authenticate、オンラインライセンスサーバ認証失敗</summary>
        AuthenticateInvalidOnline = 2,
        /// <summary>Authenticate、オンラインライセンスサーバ認証を成功として扱う</summary>
        AuthenticateInvalidOnlineAsSuccess = 3,
        /// <summary>Initialize、アプリケーション共通設定読み込み失敗</summary>
        InitializeApplicationCommonSettingsLoadFailed = 4,
        /// <summary>Initialize、アプリケーション制御初期化失敗</summary>
        InitializeApplicationControllerFailed = 5,
        /// <summary>Initialize、メンテナンス設定読込失敗</summary>
        InitializeApplicationMaintenanceSettingsLoadFailed = 6,
        /// <summary>Initialize、メンテナンス設定不整合</summary>
        InitializeApplicationMaintenanceSettingsNotExists = 7,
        /// <summary>Initialize、ML-Watch動作設定読み込み時、設定値不正</summary>
        InitializeApplicationMLWatchConfigInvalid = 8,
        /// <summary>Initialize、ML-Watch動作設定読み込み失敗</summary>
        InitializeApplicationMLWatchConfigLoadFailed = 9,
        /// <summary>Initialize、ML-Watch設定読み込み失敗</summary>
        InitializeApplicationMLWatchSettingsLoadFailed = 10,
        /// <summary>Initialize、ML-Watch監視対象の不整合</summary>
        InitializeApplicationMLWatchSettingsInvalid = 11,
        /// <summary>Initialize、ネットワーク接続設定読込失敗</summary>
        InitializeApplicationServerConnectionSettingsLoadFailed = 12,
        /// <summary>Initialize、ソフトウェア認証情報読込失敗</summary>
        InitializeApplicationLicenseAuthenticationSettingsLoadFailed = 13,
        /// <summary>Initialize、インシデント制御初期化失敗</summary>
        InitializeIncidentControllerFailed = 14,
        /// <summary>Initialize、監視制御初期化失敗</summary>
        InitializeMonitoringControllerFailed = 15,
        /// <summary>Initialize、ウインドウ制御初期化失敗</summary>
        InitializeWindowControllerFailed = 16,
        /// <summary>MonitoringFolder、バックアップファイルコピー失敗</summary>
        MonitoringFolderBackupFileCopyFailed = 17,
        /// <summary>MonitoringFolder、バックアップファイル削除時、該当ファイルが存在しない、または例外発生</summary>
        MonitoringFolderBackupFileDeleteFailed = 18,
        /// <summary>MonitoringFolder、GetFiles失敗時</summary>
        MonitoringFolderBackupFileGetFilesFailed = 19,
        /// <summary>MonitoringFolder、データ区分判断で不正な値が入力</summary>
        MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists = 20,
        /// <summary>MonitoringFolder、ML出力設定オブジェクト初期化失敗</summary>
        MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed = 21,
        /// <summary>MonitoringFolder、印刷設定名取得方法で不正な値が入力</summary>
        MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists = 22,
        /// <summary>MonitoringFolder、印刷設定名が取得できない状態で保存する</summary>
        MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists = 23,
        /// <summary>MonitoringFolder、タッチラベル外部ファイル連携設定を一つも実装していない</summary>
        MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent = 24,
        /// <summary>MonitoringFolder、ファイル解析失敗</summary>
        MonitoringFolderDataFileAnalyzeFailed = 25,
        /// <summary>MonitoringFolder、印刷分割の固定値で印刷設定名を参照しようとして、未入力</summary>
        MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists = 26,
        /// <summary>MonitoringFolder、ML出力設定の印刷設定名から判断しようしたが、同フォルダにないファイルの設定値を指定してしまっている</summary>
        MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists = 27,
        /// <summary>MonitoringFolder、印刷設定名が空の状態で保存しようとした時</summary>
        MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists = 28,
        /// <summary>MonitoringFolder、ファイル移動失敗</summary>
        MonitoringFolderDataFileMoveFailed = 29,
        /// <summary>MonitoringFolder、設定ファイル削除時、該当ファイルが存在しない、または例外発生</summary>
        MonitoringFolderDataFileSetFileDeleteFailed = 30,
        /// <summary>MonitoringFolder、印刷分割対象種別が「印刷設定名」かつ、監視対象ファイルに複数の印刷設定名が混在する場合</summary>
        MonitoringFolderDifferentPrinterCaption = 31,
        /// <summary>MonitoringFolder、最終更新日時取得失敗</summary>
        MonitoringFolderFileGetLastWriteTimeFailed = 32,
        /// <summary>MonitoringFolder、ファイル取得失敗</summary>
        MonitoringFolderGetFilesFailed = 33,
        /// <summary>MonitoringFolder、設定ファイル存在確認失敗</summary>
        MonitoringFolderIsExistsSetFileFailed = 34,
        /// <summary>MonitoringFolder、バックアップ無効、かつファイル移動後、移動先で同名ファイルが存在する場合</summary>
        MonitoringFolderSettingsInvalid = 35,
        /// <summary>NetworkWatch、コマンドファイル削除時、該当ファイルが見つからない、または例外発生</summary>
        NetworkWatchCommandFileDeleteFailed = 36,
        /// <summary>NetworkWatch、印刷結果受信失敗</summary>
        NetworkWatchCommunicationReceiveFailed = 37,
        /// <summary>NetworkWatch、リクエストコマンド送信失敗</summary>
        NetworkWatchCommunicationSendFailed = 38,
        /// <summary>NetworkWatch、リクエストコマンド、コマンド取得失敗</summary>
        NetworkWatchGetCommandResponseFailed = 39,
        /// <summary>NetworkWatch、リクエストコマンド、コマンド取得成功</summary>
        NetworkWatchGetCommandResponseSuccessed = 40,
        /// <summary>NetworkWatch、リクエストステータス、結果取得失敗</summary>
        NetworkWatchGetStatusResponseFailed = 41,
        /// <summary>NetworkWatch、リクエストステータス、結果取得成功</summary>
        NetworkWatchGetStatusResponseSuccessed = 42,
        /// <summary>NetworkWatch、リクエストコマンド、コマンド作成実行失敗</summary>
        NetworkWatchMakeCommandExecuteFailed = 43,
        /// <summary>NetworkWatch、リクエストコマンド、コマンド作成応答失敗</summary>
        NetworkWatchMakeCommandResponseFailed = 44,
        /// <summary>NetworkWatch、リクエストコマンド、コマンド作成応答成功</summary>
        NetworkWatchMakeCommandResponseSuccessed = 45,
        /// <summary>NetworkWatch、印刷結果出力失敗</summary>
        NetworkWatchOutputExecuteFailed = 46,
        /// <summary>NetworkWatch、リクエスト出力、印刷結果出力失敗</summary>
        NetworkWatchOutputResponseFailed = 47,
        /// <summary>NetworkWatch、リクエスト出力、印刷結果出力成功</summary>
        NetworkWatchOutputResponseSuccessed = 48,
        /// <summary>NetworkWatch、印刷履歴書込失敗</summary>
        NetworkWatchPrintHistoryWriteEntryFailed = 49,
        /// <summary>NetworkWatch、ソケット接続確立</summary>
        NetworkWatchSocketAccepted = 50,
        /// <summary>NetworkWatch、ソケット接続切断</summary>
        NetworkWatchSocketDisconnected = 51,
        /// <summary>NetworkWatch、TransactionLogDelete失敗</summary>
        NetworkWatchTransaactionLogDeleteFailed = 52,
        /// <summary>NetworkWatch、TransactionLog保存失敗</summary>
        NetworkWatchTransaactionLogSaveFailed = 53,
        /// <summary>NetworkWatch、不明なリクエストを受信</summary>
        NetworkWatchUndefinedRequest = 54,
        /// <summary>CloudPrint、MLV5形式レイアウトファイルが含まれている</summary>
        PrintComponentCloudPrintMLV5Layout = 55,
        /// <summary>CloudPrint、カラープリンタでプリンタ選択時、非対応プリンタを含む</summary>
        PrintComponentColorPrinter = 56,
        /// <summary>印刷対象の印刷設定名が一致しない時</summary>
        PrintComponentDifferentPrinterCaption = 57,
        /// <summary>印刷失敗</summary>
        PrintComponentOperationFailed = 58,
        /// <summary>PrintHistory書込失敗</summary>
        PrintHistoryWriteEntryFailed = 59,
        /// <summary>PrintTraceLog、削除処理失敗</summary>
        PrintTraceLogDeleteFailed = 60,
        /// <summary>再起動、プロセスのハンドル数閾値を超えたことで再起動</summary>
        RestartingForProcessHandleCountError = 61,
        /// <summary>再起動、プロセスのメモリ使用量の閾値を超えたことで再起動</summary>
        RestartingForProcessMemorySizeError = 62,
        /// <summary>再起動、システムのメモリ使用率閾値を超えたことで再起動</summary>
        RestartingForSystemMemoryUsageError = 63,
        /// <summary>UnexpectedIncident、想定外のインシデント</summary>
        UnexpectedIncident = 64
    }
}
