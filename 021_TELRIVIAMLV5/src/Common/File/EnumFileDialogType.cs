namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// ファイルダイアログの操作用途を表す列挙型
	/// </summary>
	public enum EnumFileDialogType
	{
		/// <summary>エディタで開く用ML形式ファイルを選択する</summary>
		OpenMLFile,
		/// <summary>開く用レイアウトを選択する（表示時フィルタの初期値が「すべてのサポートされているファイル」でレイアウト優先）</summary>
		OpenLayout,
		/// <summary>開く用ヘッド・テール（表示時フィルタの初期値が「すべてのサポートされているファイル」でヘッド・テール優先）</summary>
		OpenHeadTail,
		/// <summary>開く用グローバル設定（表示時フィルタの初期値が「すべてのサポートされているファイル」でグローバル優先）</summary>
		OpenGlobal,
		/// <summary>開く用グローバル設定テーブル</summary>
		OpenGlobalTable,
		/// <summary>開く用グローバルチェック設定テーブル</summary>
		OpenGlobalCheckTable,
		/// <summary>貼り付け用グラフィックファイルを選択する</summary>
		SelectPasteGraphic,
		/// <summary>イメージファイルを選択する</summary>
		SelectImage,
		/// <summary>グローバル設定ファイルを選択する</summary>
		SelectGlobal,
		/// <summary>実行用ファイルを選択する</summary>
		SelectApplication,
		/// <summary>グローバルチェック設定テーブルを選択する</summary>
		SelectGlobalCheckTable,
		/// <summary>ヘッド（V5.1へバージョンアップ）</summary>
		SelectHead,
		/// <summary>テール（V5.1へバージョンアップ）</summary>
		SelectTail,
		/// <summary>グローバル設定テーブルを選択する</summary>
		SelectGlobalTable,
		/// <summary>クラスライブラリを選択する</summary>
		SelectClassLibrary,
		/// <summary>貼り付け用csvまたはtxtファイル</summary>
		SelectCsvOrTxt,
		/// <summary>貼り付け用txtファイル</summary>
		SelectTxt,
		/// <summary>入力データファイル</summary>
		SelectInputData,
		/// <summary>開く用ソートファイル</summary>
		OpenSort,
		/// <summary>貼り付け用csvファイル</summary>
		SelectCsv,
		/// <summary>レイアウトを選択する</summary>
		SelectLayout,
		/// <summary>開く用ソートor開く用レイアウト（フィルタレイアウト、レイアウト採用）</summary>
		OpenSortOrLayout,
		/// <summary>サーバーのML形式ファイルを開く</summary>
		OpenServerMLFile,
		/// <summary>ファイル検索フォルダを選択する</summary>
		SelectFileSearchFolder,
		/// <summary>ファイル変換フォルダを選択する</summary>
		SelectFileConvertFolder,
		/// <summary>機種変換フォルダを選択する</summary>
		SelectPrinterConvertFolder,
		/// <summary>入力データファイルを呼び出す</summary>
		CallInputData,
		/// <summary>保存用レイアウトを選択する</summary>
		SaveLayout,
		/// <summary>保存用ヘッド・テール</summary>
		SaveHeadTail,
		/// <summary>保存用グローバル</summary>
		SaveGlobal,
		/// <summary>保存用グローバルテーブル</summary>
		SaveGlobalTable,
		/// <summary>保存用グローバルチェック設定テーブル</summary>
		SaveGlobalCheckTable,
		/// <summary>テスト印字値を保存する</summary>
		SaveTestPrintValue,
		/// <summary>判定値を保存する</summary>
		SaveJudgeValue,
		/// <summary>グローバル設定テーブルの値を保存する</summary>
		SaveTableData,
		/// <summary>グローバルチェック設定テーブルの値を保存する</summary>
		SaveCheckTableData,
		/// <summary>グラフィックを保存用グラフィック</summary>
		SaveGraphic,
		/// <summary>動作環境を保存する</summary>
		SaveOperatingEnvironment,
		/// <summary>ファイル検索結果を保存する</summary>
		SaveFileSearchResult,
		/// <summary>ファイル変換結果を保存する</summary>
		SaveFileConvertResult,
		/// <summary>ソートファイルを保存する</summary>
		SaveSort,
		/// <summary>入力データファイルの保存</summary>
		SaveInputData,
		/// <summary>ログファイルを保存する</summary>
		SaveLog,
		/// <summary>エラーファイルを保存する</summary>
		SaveError,
		/// <summary>Level3プリンタドライバの保存用</summary>
		SavePrinter,
		/// <summary>印刷履歴の保存用</summary>
		SavePrintHistory,
		/// <summary>出力履歴レイアウトファイル格納フォルダを選択する</summary>
		LayoutOutputHistory,
		/// <summary>出力履歴ソートファイル格納フォルダを選択する</summary>
		SortOutputHistory,
		/// <summary>指示書履歴出力フォルダを選択する</summary>
		SequenceOutputHistory,
		/// <summary>サーバライセンスのファイルを選ぶ用（*.dlv）</summary>
		SelectLicenseFile,
    /// <summary>プリンタプロファイルファイル(*.sbpl)を選択する</summary>
    SelectSBPLFile,
    /// <summary>環境設定のエクスポートファイルを登録する</summary>
    ExportEnvironmentSettings,
    /// <summary>環境設定のインポートファイルを登録する</summary>
    ImportEnvironmentSettings,
		/// <summary>エクセルファイル</summary>
		SelectExcel,
	}
}
