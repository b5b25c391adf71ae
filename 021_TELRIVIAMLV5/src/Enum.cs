/*
 * Defines the program-wide enumerations for results, errors, validation, sorting, editions,
 * licensing and file sync in the root namespace. Most have a first member, numbered 0, that is the
 * success or neutral case (OK, Equal, None, Pending and so on), so an unassigned field reads as
 * that case. A few pin explicit numbers: EnumFileType separates two file families by range,
 * EnumValidateType numbers its patterns 0 to 20, and the file-sync enums use values that match a
 * stage or a count. The three edition enums order their members differently, so they cannot be
 * converted into one another by casting.
 */
namespace TELRIVIA.MLV5
{
    /// <summary>処理結果</summary>
    public enum EnumResult
    {
        /// <summary>正常終了</summary>
        OK,

        /// <summary>処理中断</summary>
        Cancel,

        /// <summary>エラー</summary>
        Error
    }

    /// <summary>ファイルオープンエラー</summary>
    public enum OpenEditModeError
    {
        /// <summary>正常</summary>
        OK,

        /// <summary>ファイルが見つからない</summary>
        FileNotFound,

        /// <summary>ファイルが開けない</summary>
        FileOpenFailed,

        /// <summary>読み込みに失敗した</summary>
        FileLoadFailed,

        /// <summary>その他</summary>
        UnknownError
    }

    /// <summary>
    /// Current file kinds take 0 to 5 and V4 kinds start at 100, so the two families can be told
    /// apart by range (a value of 100 or more is V4), and Unknown at -1 lies outside both.
    /// default(EnumFileType) is 0, which is Layout rather than Unknown.
    /// </summary>
    public enum EnumFileType
    {
        Unknown = -1,
        Layout = 0,
        HeadTail = 1,
        Global = 2,
        GlobalTable = 3,
        GlobalCheckTable = 4,
        Sort = 5,
        V4Layout = 100,
        V4Global = 101,
        V4GlobalTable = 102,
        V4CheckTable = 103,
        V4Sort = 104,
    }

    /// <summary>
    /// Equal is 0, so a default value reads as Equal rather than as a comparison that never ran.
    /// </summary>
    public enum EnumDateTimeCompareResult
    {
        Equal,
        Past,
        Future
    }

    /// <summary>
    /// None is 0 and the default, so an unset trigger cannot be told apart from an explicit None;
    /// UnKnown comes last at 10.
    /// </summary>
    public enum EnumTextChangingTrigger
    {
        /// <summary>なし</summary>
        None,
        /// <summary>文字数切り詰め</summary>
        LengthTrim,
        /// <summary>ペースト</summary>
        Paste,
        /// <summary>前の入力に戻す</summary>
        Undo,
        /// <summary>次の入力にやり直す</summary>
        Redo,
        /// <summary>ドロップ</summary>
        Drop,
        /// <summary>リストから入力</summary>
        ListInput,
        /// <summary>初期値の設定</summary>
        SetInitialValue,
        /// <summary>自動入力値の設定</summary>
        SetAutoValue,
        /// <summary>エディターの読み込み</summary>
        LoadEditor,
        /// <summary>不明</summary>
        UnKnown
    }

    /// <summary>
    /// OK is 0 and Unknown is last at 5; the members in between name why a parameter was rejected.
    /// </summary>
    public enum EnumCheckParamResult
    {
        OK,
        Empty,
        Format,
        OutOfRange,
        NotExist,
        Unknown
    }

    /// <summary>
    /// Member names differ from EnumCheckParamResult (NoExist here, NotExist there), so converting
    /// between the two by parsing the member name fails for that member.
    /// </summary>
    public enum EnumValidateResult
    {
        OK,
        Empty,
        MinLengthError,
        MaxLengthError,
        LengthError,
        TypeError,
        MinValueError,
        MaxValueError,
        NoExist,
        OutOfDigitsAfterDecimalPoint
    }

    public enum EnumCheckDigitError
    {
        OK,
        LengthError,
        DigitError,
        CalculationError,
        UnmatchError
    }

    public enum EnumCheckDateRangeError
    {
        OK,
        FormatError,
        GetDateExceptionError,
        LowerError,
        UpperError
    }

    public enum EnumCheckTableError
    {
        OK,
        GetCheckTableError,
        GetTableError,
        UnmatchError
    }

    /// <summary>
    /// The field errors run from YearError (2) to MinuteError (6), from coarse to fine, with
    /// WeekError last at 7.
    /// </summary>
    public enum EnumInputCheckDateResult
    {
        OK,
        FormatError,
        YearError,
        MonthError,
        DayError,
        HourError,
        MinuteError,
        WeekError
    }

    /// <summary>入力パターン</summary>
    public enum EnumValidateType
    {
        /// <summary>パターン指定無し</summary>
        None = 0,
        /// <summary>数字</summary>
        Digit = 1,
        /// <summary>マスク付き数値</summary>
        MaskedDigit = 2,
        /// <summary>半角英数字</summary>
        Half = 3,
        /// <summary>全角以外</summary>
        Wide = 4,
        /// <summary>16進数</summary>
        Hex = 5,
        /// <summary>英字</summary>
        Alpha = 6,
        /// <summary>英字空白</summary>
        AlphaOrWhiteSpace = 7,
        /// <summary>数字英字</summary>
        NumericAlpha = 8,
        /// <summary>数字英字空白</summary>
        NumericAlphaOrWhiteSpace = 9,
        /// <summary>連続文字列</summary>
        SequenceChar = 10,
        /// <summary>Code39バーコードで使用可能な文字</summary>
        CODE39 = 11,
        /// <summary>Codebarで使用可能な文字</summary>
        CODEBER_NW7 = 12,
        /// <summary>ファイルパス</summary>
        FilePath = 13,
        /// <summary>既存ファイルパス</summary>
        ExistedFilePath = 14,
        /// <summary>レイアウトパス</summary>
        ExistedFilePathConvert = 15,
        /// <summary>フォルダパス</summary>
        FolderPath = 16,
        /// <summary>既存フォルダパス</summary>
        ExistedFolderPath = 17,

        /// <summary>RFID用16進数</summary>
        HexRFID = 18,
        /// <summary>RFID用バイナリ</summary>
        BinaryRFID = 19,
        
        /// <summary>ファイル名</summary>
        FileName = 20,
    }

    public enum EnumCheckSpecialeError
    {
        OK,
        VCodeDigitError,
        VCodeAllLengthError,
        VCodeCheckDigitError,
        VCodeInvalidValueError
    }

    /// <summary>ソート順序</summary>
    public enum EnumSortOrder
    {
        /// <summary>昇順</summary>
        Ascending,
        /// <summary>降順</summary>
        Descending,
        /// <summary>指定なし</summary>
        None
    }

    /// <summary>ソートの種類</summary>
    public enum EnumSortType
    {
        /// <summary>文字列ソート</summary>
        String,
        /// <summary>数値ソート</summary>
        Numeric,
        /// <summary>日付ソート</summary>
        DateTime,
        /// <summary>カスタムソート</summary>
        Custom
    }

    /// <summary>
    /// Plus is 0 here, while EnumOperateEdition and EnumHaspEdition put Enterprise at 0 and
    /// EnumSASEditionType starts with Lite at 1. An integer cast between any two of them picks the
    /// wrong edition; for example (EnumOperateEdition)EnumEdition.Plus is Enterprise. Convert by
    /// name instead.
    /// </summary>
    public enum EnumEdition
    {
        Plus,
        Standard,
        Designer,
        Lite,
        Enterprise
    }

    /// <summary>
    /// Unlike EnumEdition, this adds the trial, compact and NotAllow states; NotAllow is last at 8,
    /// and Enterprise at 0 is the default value.
    /// </summary>
    public enum EnumOperateEdition
    {
        Enterprise,
        Plus,
        Standard,
        Designer,
        Lite,
        TrialPlus,
        Trial,
        Compact,
        NotAllow
    }

    /// <summary>
    /// The first five members share names and numbers with EnumOperateEdition (Enterprise 0 through
    /// Lite 4), so a cast between the two holds only in that range; Error (5) would cast to
    /// TrialPlus.
    /// </summary>
    public enum EnumHaspEdition
    {
        Enterprise,
        Plus,
        Standard,
        Designer,
        Lite,

        // REMARKS: エラーを表す数値の為、実際には使用してはならない定数であることに注意すること。
        Error,
    }

    public enum EnumSpecialEditResult
    {
        OK,
        LoadFailed,
        EditFailed,
        Exception
    }

    public enum EnumExistsResult
    {
        // 存在する
        Exist,

        // 存在しない
        NotExist,

        // 存在確認エラー
        Error
    }

    /// <summary>カスタム処理</summary>
    public enum EnumFileDialogCustomFuncion
    {
        // なし
        None,

        // 文字コード
        Encoding,

        // 画像補正
        ImageCompensation
    }

    /// <summary>画像補正方式列挙型</summary>
    public enum EnumImageCompensation
    {
        // なし
        None,

        // 二値化方式
        SimpleBinarization,

        // ハーフトーン
        Halftone
    }

    /// <summary>文字コード列挙型</summary>
    public enum EnumEncodingType
    {
        // ANSI 現在のコードページ
        ANSI,

        // Unicode
        Unicode,

        // UTF-8
        UTF_8
    }


    /// <summary>ファイルのライセンス認証結果</summary>
    public enum EnumLicenseAuthResult
    {
        // ライセンス認証済み
        OK,

        // ライセンス未選択
        LicenseNotSelected,

        // HASP認証失敗
        HASPAuthFailed,

        // ソフトウェアキーファイル無し
        SoftwareKeyNotExistsFile,

        // ソフトウェアキー未登録
        SoftwareKeyInitialized,

        // ソフトウェアキー無効
        SoftwareKeyDeactivated,

        // ソフトウェアキー鍵無し
        SoftwareKeyNotExistsKey,

        // ソフトウェアキーライセンス不正
        SoftwareKeyNotFailLoadLicense,

        // ソフトウェアキー使用不可能なライセンス
        SoftwareKeyInvalidSignature,

        // ソフトウェアキー発行済み（PCと連動されている）
        SoftwareKeyPublished,

        // ソフトウェアキー有効期間切れ
        SoftwareKeyExpired,

        // ソフトウェアキー認証失敗(署名検証失敗
        SoftwareKeyAuthFailed,

        // オンライン認証失敗
        OnlineAuthFailed,

        // オンライン認証期間満了
        OnlineLicenseExpired,

        // オンライン認証との差異
        OnlineEditionFailed,
    }


    /// <summary>
    /// None is 0 here, while LicenseAuthenticationType starts with HASP at 0 and places Online at 2
    /// rather than 4, so values of the two are not interchangeable by cast.
    /// </summary>
    public enum EnumSupportInfoLicenseType
    {
        None,
        Evaluation,
        Software,
        HASP,
        Online
    }

    /// <summary>
    /// Values are pinned from 0 to 3 so they stay fixed if members move. Both Complete and
    /// CompleteOffline are finished states, so a completion test that checks only Complete misses
    /// the offline case.
    /// </summary>
    public enum FileSyncStatus
    {
        // 未処理
        Pending = 0,

        // 同期中
        Syncing = 1,

        // 同期完了
        // 全件同期完了した場合のステータスで、ネットワークアクセスが可能な場合のステータスを指す
        Complete = 2,

        // 同期完了(オフライン利用可能)
        // 保持しているすべてのファイルがローカルに最新の状態で存在する場合のステータスで、ファイルのダウンロードを行えない場合にこちらのステータスを利用
        CompleteOffline = 3
    }

    /// <summary>ファイルの最新保持設定</summary>
    public enum FileSyncLatestThreshold
    {
        /// <summary>なし</summary>
        Zero = 0,

        /// <summary>直近のバージョンの設定</summary>
        One = 1,

        /// <summary>2つ前までのバージョンの設定</summary>
        Two = 2,

        /// <summary>3つ前までのバージョンの設定</summary>
        Three = 3
    }
}
