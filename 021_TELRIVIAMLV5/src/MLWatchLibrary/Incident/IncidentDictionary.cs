/*
 * Holds the static table that maps each incident key to its message text, severity and follow-up
 * result, read by Controller.GetIncidentMessage through GetValue. The table starts empty and is
 * filled by Initialize. Every Initialize and Restarting entry, and UnexpectedIncident, is Error
 * with Stop. Every Monitoring, Print and network failure entry is Warning with Skip. Network
 * success, accept and disconnect entries are Information with OK. License entries use Skip, except
 * AuthenticateInvalidOnlineAsSuccess, which is Warning with OK.
 */
using System.Collections.Generic;
//
using TELRIVIA.MLV5.MLWatchLibrary.String;
//
namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>
    /// インシデントディクショナリ
    /// </summary>
    public static class IncidentDictionary
    {
        #region Fieldsプロパティ:
        /// <summary>
        ///  インシデントディクショナリ 
        /// </summary>
        private static readonly SortedDictionary<EnumIncidentKeys, IncidentDictionaryItem> m_oIncidentDictionary;
        #endregion

        #region Constructorsプロパティ:
        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static IncidentDictionary()
        {
            // Created empty, so GetValue before Initialize throws for every key. SortedDictionary
            // orders its entries by enum value, so the order of the Add calls in Initialize does
            // not matter.
            m_oIncidentDictionary = new SortedDictionary<EnumIncidentKeys, IncidentDictionaryItem>();
        }
        #endregion

        #region Public Methods:
        /// <summary>
        /// 初期化処理
        /// </summary>
        public static void Initialize()
        {
			// Clearing first makes Initialize repeatable; without it, a second call would throw
			// ArgumentException at the first duplicate Add. Only keys added below can be looked
			// up. A new EnumIncidentKeys value needs its own Add here, or Controller reports it as
			// the unexpected incident with Stop.
			m_oIncidentDictionary.Clear();

            // [ライセンス]認証が不正
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.AuthenticateInvalid,
                new IncidentDictionaryItem
                (
                    IncidentMessage.AuthenticateInvalid,
                    EnumIncidentLevel.Error,
                    EnumResult.Skip
                )
            );
            
            // [ライセンス]認証が不正なため、操作版で起動
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.AuthenticateInvalidOperateEdition,
                new IncidentDictionaryItem
                (
                    IncidentMessage.AuthenticateInvalidOperateEdition,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // [ライセンス]オンライン認証が不正
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.AuthenticateInvalidOnline,
                new IncidentDictionaryItem
                (
                    IncidentMessage.AuthenticateInvalidOnline,
                    EnumIncidentLevel.Error,
                    EnumResult.Skip
                )
            );

            // [ライセンス]オンライン認証が不正(成功扱い)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.AuthenticateInvalidOnlineAsSuccess,
                new IncidentDictionaryItem
                (
                    IncidentMessage.AuthenticateInvalidOnlineAsSuccess,
                    EnumIncidentLevel.Warning,
                    EnumResult.OK
                )
            );

            // [初期化]アプリケーションライセンス認証設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationLicenseAuthenticationSettingsLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationLicenseAuthenticationSettingsLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーション共通設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationCommonSettingsLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationCommonSettingsLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションサーバー接続設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationServerConnectionSettingsLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationServerConnectionSettingsLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションコントローラの初期化に失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationControllerFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationControllerFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションメンテナンス設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMaintenanceSettingsLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMaintenanceSettingsLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションメンテナンス設定が存在しないため、MLWatchを終了します。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMaintenanceSettingsNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMaintenanceSettingsNotExists,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションMLWatch設定の有効性が不正であるため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMLWatchConfigInvalid,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMLWatchConfigInvalid,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションMLWatch設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMLWatchConfigLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMLWatchConfigLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションMLWatch設定の読み込みに失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMLWatchSettingsLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMLWatchSettingsLoadFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]アプリケーションMLWatch設定の有効性が不正であるため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeApplicationMLWatchSettingsInvalid,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeApplicationMLWatchSettingsInvalid,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]インシデントコントローラの初期化に失敗したため、MLWatchを終了します。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeIncidentControllerFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeIncidentControllerFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]監視コントローラの初期化に失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeMonitoringControllerFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeMonitoringControllerFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // [初期化]ウィンドウコントローラの初期化に失敗したため、MLWatchを終了します。(%s)
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.InitializeWindowControllerFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.InitializeWindowControllerFailed,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // ListDataファイルのバックアップファイルのコピーに失敗しました。（%s > %s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderBackupFileCopyFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderBackupFileCopyFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ListDataファイルのバックアップファイルの削除に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderBackupFileDeleteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderBackupFileDeleteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ListDataファイルのバックアップファイル情報の取得に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderBackupFileGetFilesFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderBackupFileGetFilesFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // MLファイル判定キーが存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // MLファイルの読み込みに失敗したため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // プリンタ名判定キーが存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // プリンタ名が存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 外部ファイル設定の内容に一貫性がないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ListDataファイルの解析に予期しない失敗が発生しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 固定プリンタ名が存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // MLファイルのプリンタ名が存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // クラウドプリンタ名が存在しないため、ListDataファイルの解析に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ListDataファイルの移動に失敗しました。（%s > %s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileMoveFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileMoveFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ファイル削除に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDataFileSetFileDeleteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDataFileSetFileDeleteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 常時印刷中のプリンタ名と異なる、テンプレートフォルダ直下のListDataファイルの情報です。（常時印刷=%s、ファイル=%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderDifferentPrinterCaption,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderDifferentPrinterCaption,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ファイルの最終書き込み日時取得に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderFileGetLastWriteTimeFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderFileGetLastWriteTimeFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ListDataファイル情報の取得に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderGetFilesFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderGetFilesFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // ファイル存在チェックに失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderIsExistsSetFileFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderIsExistsSetFileFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // プリンタ設定が不正であるため、ListDataファイルの読み込みに失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.MonitoringFolderSettingsInvalid,
                new IncidentDictionaryItem
                (
                    IncidentMessage.MonitoringFolderSettingsInvalid,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORKコマンドファイルの削除に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchCommandFileDeleteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchCommandFileDeleteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORK通信の受信に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchCommunicationReceiveFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchCommunicationReceiveFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORK通信の送信に失敗しました。
            m_oIncidentDictionary.Add(
                 EnumIncidentKeys.NetworkWatchCommunicationSendFailed,
                 new IncidentDictionaryItem
                 (
                     IncidentMessage.NetworkWatchCommunicationSendFailed,
                     EnumIncidentLevel.Warning,
                     EnumResult.Skip
                 )
            );

            // NETWORKコマンド応答の取得に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchGetCommandResponseFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchGetCommandResponseFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORKコマンド応答を取得しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchGetCommandResponseSuccessed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchGetCommandResponseSuccessed,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // NETWORKステータス応答の取得に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchGetStatusResponseFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchGetStatusResponseFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );
  
            // NETWORKステータス応答を取得しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchGetStatusResponseSuccessed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchGetStatusResponseSuccessed,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // NETWORKコマンド実行の作成に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchMakeCommandExecuteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchMakeCommandExecuteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );
            
            // NETWORKコマンド応答の作成に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchMakeCommandResponseFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchMakeCommandResponseFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORKコマンド応答を作成しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchMakeCommandResponseSuccessed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchMakeCommandResponseSuccessed,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // NETWORK出力内容の実行に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchOutputExecuteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchOutputExecuteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORK出力内容の応答に失敗しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchOutputResponseFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchOutputResponseFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORK出力内容の応答を作成しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchOutputResponseSuccessed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchOutputResponseSuccessed,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // 印刷履歴の書き込みに失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchPrintHistoryWriteEntryFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchPrintHistoryWriteEntryFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 接続を受け付けました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchSocketAccepted,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchSocketAccepted,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // 切断しました。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchSocketDisconnected,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchSocketDisconnected,
                    EnumIncidentLevel.Information,
                    EnumResult.OK
                )
            );

            // NETWORK監視通信内容の削除に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchTransaactionLogDeleteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchTransaactionLogDeleteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // NETWORK監視通信内容の書き込みに失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchTransaactionLogSaveFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchTransaactionLogSaveFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 未定義のリクエストを受信しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.NetworkWatchUndefinedRequest,
                new IncidentDictionaryItem
                (
                    IncidentMessage.NetworkWatchUndefinedRequest,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷管理部品 : クラウドプリント用レイアウトの用意に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintComponentCloudPrintMLV5Layout,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintComponentCloudPrintMLV5Layout,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷管理部品 : カラープリンタに関する警告です。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintComponentColorPrinter,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintComponentColorPrinter,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷管理部品 : 異なるプリンタ名のListDataファイル情報です。（%s₋%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintComponentDifferentPrinterCaption,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintComponentDifferentPrinterCaption,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷管理部品 : 予期しない失敗が発生しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintComponentOperationFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintComponentOperationFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷履歴の書き込みに失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintHistoryWriteEntryFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintHistoryWriteEntryFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // 印刷ログファイルの削除に失敗しました。（%s）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.PrintTraceLogDeleteFailed,
                new IncidentDictionaryItem
                (
                    IncidentMessage.PrintTraceLogDeleteFailed,
                    EnumIncidentLevel.Warning,
                    EnumResult.Skip
                )
            );

            // アプリケーションのオブジェクトハンドル数がしきい値を超過しているため、MLWatchを再起動します。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.RestartingForProcessHandleCountError,
                new IncidentDictionaryItem
                (
                    IncidentMessage.RestartingForProcessHandleCountError,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // アプリケーションのメモリ使用サイズがしきい値を超過しているため、MLWatchを再起動します。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.RestartingForProcessMemorySizeError,
                new IncidentDictionaryItem
                (
                    IncidentMessage.RestartingForProcessMemorySizeError,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // システムのメモリ使用サイズがしきい値を超過しているため、MLWatchを再起動します。
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.RestartingForSystemMemoryUsageError,
                new IncidentDictionaryItem
                (
                    IncidentMessage.RestartingForSystemMemoryUsageError,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );

            // 予期しないインシデントが発生しました。（%s ）
            m_oIncidentDictionary.Add(
                EnumIncidentKeys.UnexpectedIncident,
                new IncidentDictionaryItem
                (
                    IncidentMessage.UnexpectedIncident,
                    EnumIncidentLevel.Error,
                    EnumResult.Stop
                )
            );
        }
        /// <summary>
        /// インシデントディクショナリ要素取得
        /// </summary>
        /// <param name="IncidentKey">インシデントサフィックス</param>
        /// <returns>インシデントディクショナリ要素</returns>
        public static IncidentDictionaryItem GetValue(EnumIncidentKeys IncidentKey)
        {
            // The indexer throws KeyNotFoundException for an absent key instead of returning null.
            // Controller.GetIncidentMessage catches it, so an unregistered key yields the
            // unexpected-incident message with Stop and Error.
            return m_oIncidentDictionary[IncidentKey];
        }
        #endregion
    }
}
