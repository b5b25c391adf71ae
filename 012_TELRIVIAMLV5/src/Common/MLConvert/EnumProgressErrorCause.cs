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
        E_Exception,

        // 中間ファイル変換（IMConvert）の要因
        /// <summary>出力先にファイルがある</summary>
        ExistOutPutFile,
        /// <summary>変換対象ではないレイアウトファイル</summary>
        UnConvertLayout,
        /// <summary>変換対象ではないファイル形式</summary>
        ConvertFormat,
        /// <summary>基準外のバージョン</summary>
        BasisVersion,
        /// <summary>未対応のファイルバージョン</summary>
        UnsupportedFileVersion,
        /// <summary>フォントデータ</summary>
        FontData,
        /// <summary>未対応のデータ（警告）</summary>
        UnSupportedData_Warn,
        /// <summary>変数が多すぎる</summary>
        TooMuchVariable,
        /// <summary>既定のフォントが見つからない</summary>
        NotFindDefaultFont,
        /// <summary>印刷の向き</summary>
        PrintDirection,
        /// <summary>文字列データ</summary>
        StringData,
        /// <summary>未対応のデータ</summary>
        UnsupportedData,
        /// <summary>未対応の命令</summary>
        UnSupportedCommand,
        /// <summary>完了だが警告あり</summary>
        Warn,
        /// <summary>MLファイルのイメージ変換に失敗</summary>
        ConvertMLToImage,
        /// <summary>予期しない命令</summary>
        UnexpectedStatement,

        // プリンター段取り（PrinterConvert）の要因
        /// <summary>カラープリンター用に変換した</summary>
        ColorDesignSettingConvert,
        /// <summary>カラープリンター用に変換した（入力インタフェース）</summary>
        ColorDesignSettingConvert2,
        /// <summary>印刷範囲の変数を変換した</summary>
        PrintAreaVariableVariableConvert,
        /// <summary>ページ繰り返し設定の変数を変換した</summary>
        PageRepeatSettingsVariableConvert,
        /// <summary>固定内容設定の変数を変換した</summary>
        FixedContentSettingsVariableConvert,
        /// <summary>変数の計算式を変換した</summary>
        VariableSettingsCalculateEquationConvert,
        /// <summary>変数の参照変数を変換した</summary>
        VariableSettingsVariableConvert,
        /// <summary>変数の文字設定の変数を変換した</summary>
        VariableSettingsTextSettingsVariableConvert,
        /// <summary>変数の画像設定の変数を変換した</summary>
        VariableSettingsImageSettingsVariableConvert,
        /// <summary>変数のバーコード設定の変数を変換した</summary>
        VariableSettingsBarcodeSettingsVariableConvert,
        /// <summary>入力項目の式を変換した</summary>
        VariableInputExpressionConvert,
        /// <summary>イベントの式を変換した</summary>
        EventExpressionConvert,
        /// <summary>イベントの画像設定の変数を変換した</summary>
        EventImageSettingsVariableConvert,
        /// <summary>カラープリンター用に変換しなかった</summary>
        ColorDesignSettingNotConvert,
        /// <summary>カラープリンター用に変換しなかった（入力インタフェース）</summary>
        ColorDesignSettingNotConvert2,
        /// <summary>変換元プリンターと一致しない</summary>
        PrinterCheck1,
        /// <summary>変換先プリンターと同じ</summary>
        PrinterCheck2,
        /// <summary>入力項目の入力確認を変換した</summary>
        VariableInputPromptFlagConvert,
        /// <summary>イベントの条件を変換した</summary>
        EventFilterConvert,
        /// <summary>イベントの呼び出しデータの変数を変換した</summary>
        EventCalledDataVariableConvert
    }
}
