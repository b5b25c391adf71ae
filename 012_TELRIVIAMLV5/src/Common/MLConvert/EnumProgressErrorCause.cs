namespace TELRIVIA.MLV5.Common.MLConvert
{
    /// <summary>
    /// 進捗状況：エラーの要因
    /// </summary>
    public enum EnumProgressErrorCause
    {
        /// <summary>情報レベル：利用者の操作による処理未実行（スキップ）</summary>
        I_Skip,
        /// <summary>情報レベル：利用者の操作による処理未実行（スキップ：先頭と末尾選択）</summary>
        I_SkipHeadTail,
        /// <summary>情報レベル：利用者の操作による処理未実行（キャンセル）</summary>
        I_Cancel,

        /// <summary>警告レベル：参照テーブルのパスが存在しない</summary>
        W_ReferPath,
        /// <summary>警告レベル：参照テーブルファイルを開くことができない</summary>
        W_ReferFileOpen,
        /// <summary>警告レベル：参照テーブルの変換に失敗</summary>
        W_ReferConvert,
        /// <summary>警告レベル：参照テーブルファイルが保存できない</summary>
        W_ReferFileSave,

        /// <summary>警告レベル：内部テーブルのパスが存在しない</summary>
        W_InternalPath,
        /// <summary>警告レベル：内部テーブルが存在しない</summary>
        W_InternalFileOpen,
        /// <summary>警告レベル：内部テーブルの変換に失敗</summary>
        W_InternalConvert,
        /// <summary>警告レベル：内部テーブルが保存できない</summary>
        W_InternalFileSave,

        /// <summary>警告レベル：プリセット定義テーブルのパスがない</summary>
        W_PresetPath,
        /// <summary>警告レベル：プリセット定義テーブルのファイルを開くことができない</summary>
        W_PresetFileOpen,
        /// <summary>警告レベル：プリセット定義テーブルのから印刷パラメータ取得できない</summary>
        W_PresetConvert,
        /// <summary>警告レベル：プリセット定義テーブルのにヘッダー、フッター部の保存失敗</summary>
        W_PresetFileSave,
        
        /// <summary>警告レベル：その他のパラメータが不正</summary>
        W_Parameter,

        /// <summary>エラーレベル：プリンタードライバ選択、プリンターの用紙未選択、デフォルトプリンター未設定、デフォルトプリンター未インストール、
        /// デフォルトプリンターに関しCOPIES変数がなし</summary>
        E_SelectPrinter,
        /// <summary>エラーレベル：関連付けされているレイアウトファイルが存在しない</summary>
        E_RelatedLayout,
        /// <summary>エラーレベル：出力先パスが不正</summary>
        E_OutPathError,
        /// <summary>エラーレベル：ファイルを開くことができない</summary>
        E_FileOpen,
        /// <summary>エラーレベル：レイアウトの値の変換に失敗</summary>
        E_Convert,
        /// <summary>エラーレベル：ファイル保存の失敗</summary>
        E_FileSave,
        /// <summary>エラーレベル：プリンター制御で例外発生</summary>
        E_Exception
    }
}
