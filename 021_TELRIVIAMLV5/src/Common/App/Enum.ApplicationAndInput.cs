/*
 * Declares shared enumerations used across the application: search targets, application kinds,
 * search and convert status, operation mode, check-table options, paste placement, numeric key
 * settings, filter conditions, spooler targets, ML file versions and default font type. Most
 * members carry a DisplayString attribute whose ResourceKey starts with the enum's own name, so
 * display text is looked up by key rather than written here. Members without explicit values are
 * numbered from zero in declaration order, so inserting or reordering one changes the integer of
 * every member after it. EnumSpecialTypeAI is a bit-flag set, and EnumMLFileVersion pins each
 * member to its version number.
 */
using System;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>ファイルリファレンス取得単位</summary>
    public enum EnumSearchFileType
    {
        // ML:レイアウト
        [DisplayString(ResourceKey = "EnumSearchFileType.Layout")]
        Layout,

        // ML:共通項目(印字ヘッダ・フッタ)
        [DisplayString(ResourceKey = "EnumSearchFileType.HeaderTail")]
        HeaderTail,

        // ML:グローバル
        [DisplayString(ResourceKey = "EnumSearchFileType.Grobal")]
        Grobal,

        // ML:グローバルテーブル
        [DisplayString(ResourceKey = "EnumSearchFileType.GrobalTable")]
        GrobalTable,

        // ML:グローバルチェックテーブル
        [DisplayString(ResourceKey = "EnumSearchFileType.GrobalCheckTable")]
        GrobalCheckTable,

        // ML:ソート
        [DisplayString(ResourceKey = "EnumSearchFileType.Sort")]
        Sort,

        /// ML:プリセットレイアウト
        [DisplayString(ResourceKey = "EnumSearchFileType.PresetLayout")]
        PresetLayout,

        /// ML:プリセットソート
        [DisplayString(ResourceKey = "EnumSearchFileType.PresetSort")]
        PresetSort,

        // V4:レイアウト
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Layout")]
        V4Layout,

        // V4:グローバル
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Grobal")]
        V4Grobal,

        // V4:グローバルテーブル
        [DisplayString(ResourceKey = "EnumSearchFileType.V4GrobalTable")]
        V4GrobalTable,

        // V4:グローバルチェックテーブル
        [DisplayString(ResourceKey = "EnumSearchFileType.V4GrobalCheckTable")]
        V4GrobalCheckTable,

        // V4:ソート
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Sort")]
        V4Sort,

        // V4:プリセットレイアウト
        [DisplayString(ResourceKey = "EnumSearchFileType.V4PresetLayout")]
        V4PresetLayout,

        // V4:プリセットソート
        [DisplayString(ResourceKey = "EnumSearchFileType.V4PresetSort")]
        V4PresetSort,

        // 不明
        Unknown
    }

    /// <summary>アプリケーション区分</summary>
    public enum EnumApplicationType
    {
        // ラベル設計
        [DisplayString(ResourceKey = "EnumApplicationType.MLDesign")]
        MLDesign,

        // ラベルソート
        [DisplayString(ResourceKey = "EnumApplicationType.MLSort")]
        MLSort,

        // ラベル印字
        [DisplayString(ResourceKey = "EnumApplicationType.MLPrint")]
        MLPrint,

        // プリセット編集
        [DisplayString(ResourceKey = "EnumApplicationType.MLPresetMaintenance")]
        MLPresetMaintenance,

        // プリセット印字
        [DisplayString(ResourceKey = "EnumApplicationType.MLPresetPrint")]
        MLPresetPrint,

        // メンテナンスツール
        [DisplayString(ResourceKey = "EnumApplicationType.MLMaintenance")]
        MLMaintenance,

        // ラベル変換
        [DisplayString(ResourceKey = "EnumApplicationType.MLConvert")]
        MLConvert,

        // プリンタ情報確認
        [DisplayString(ResourceKey = "EnumApplicationType.PrinterInfoViewer")]
        PrinterInfoViewer,

        // プリンタ設定コンバート
        [DisplayString(ResourceKey = "EnumApplicationType.PrinterConvert")]
        PrinterConvert,

        // データ監視
        [DisplayString(ResourceKey = "EnumApplicationType.MLWatch")]
        MLWatch,

        // データ監視初期設定
        [DisplayString(ResourceKey = "EnumApplicationType.MLWatchSettingTool")]
        MLWatchSettingTool,

        // XML／バイナリ変換ツール
        [DisplayString(ResourceKey = "EnumApplicationType.XmlBinaryConvert")]
        XmlBinaryConvert,

        // SFMTX変換ツール
        [DisplayString(ResourceKey = "EnumApplicationType.SfmtxConvert")]
        SfmtxConvert,

        // ファイル管理
        [DisplayString(ResourceKey = "EnumApplicationType.MLFileManager")]
        MLFileManager,

        // クラウドプリントスプーラー
        [DisplayString(ResourceKey = "EnumApplicationType.MLCloudPrintSpooler")]
        MLCloudPrintSpooler,

        // ライセンス認証
        [DisplayString(ResourceKey = "EnumApplicationType.LicenseAuthentication")]
        LicenseAuthentication
    }

    /// <summary>ステータス</summary>
    public enum EnumStatus
    {
        /// <summary>検索前</summary>
        [DisplayString(ResourceKey = "EnumStatus.BeforeSearch")]
        BeforeSearch,

        /// <summary>検索中</summary>
        [DisplayString(ResourceKey = "EnumStatus.Search")]
        Search,

        /// <summary>検索中止</summary>
        [DisplayString(ResourceKey = "EnumStatus.CancelSearch")]
        CancelSearch,

        /// <summary>検索後</summary>
        [DisplayString(ResourceKey = "EnumStatus.AfterSearch")]
        AfterSearch,

        /// <summary>置換・印字準備</summary>
        [DisplayString(ResourceKey = "EnumStatus.Convert")]
        Convert,

        /// <summary>置換・印字準備中止</summary>
        [DisplayString(ResourceKey = "EnumStatus.CancelConvert")]
        CancelConvert,

        /// <summary>置換・印字準備後</summary>
        [DisplayString(ResourceKey = "EnumStatus.AfterConvert")]
        AfterConvert
    }

    /// <summary>動作モード</summary>
    public enum EnumOperationMode
    {
        /// <summary>初級</summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Basic")]
        Basic,

        /// <summary>上級</summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Advance")]
        Advance
    }

    /// <summary>理想CheckTable上級チェック区分</summary>
    public enum EnumAICheckType
    {
        /// <summary>数字</summary>
        [DisplayString(ResourceKey = "EnumAICheckType.Numeric")]
        Numeric,

        /// <summary>英文字</summary>
        [DisplayString(ResourceKey = "EnumAICheckType.Alpha")]
        Alpha,

        /// <summary>数字＋英文字</summary>
        [DisplayString(ResourceKey = "EnumAICheckType.NumericAlpha")]
        NumericAlpha
    }

    /// <summary>理想CheckTable上級特殊変換区分</summary>
    [FlagsAttribute]
    public enum EnumSpecialTypeAI
    {
        ///// <summary>何もしない</summary>
        None = 0x00,

        /// <summary>JAN/EAN変換の場合</summary>
        CdReplace = 0x01,

        /// <summary>日付コード</summary>
        Date = 0x02,

        /// <summary>文字数</summary>
        Len = 0x04,

        /// <summary>小数桁数</summary>
        DecimalLen = 0x08,

        /// <summary>ゼロ削除</summary>
        ZeroSuppression = 0x10,

        /// <summary>右トリム(チェックテーブルを編集可能状態にする)</summary>
        TrimRight = 0x20,
        /// <summary>
        /// DecimaVariablelLen takes bit 0x40, the next power of two after TrimRight's 0x20, so
        /// every member except None sets its own single bit and values combine with bitwise OR; for
        /// example Date | Len is 0x06, and all seven flags together give 0x7F. Test a flag with
        /// (value &amp; flag) != 0; note that HasFlag(None) is true for every value because None is
        /// 0.
        /// </summary>
        DecimaVariablelLen = 0x40
    }

    /// <summary>理想チェックテーブルを印字データに展開する際に入力されたデータ項目名が、存在しない場合の出力文字の指定</summary>
    public enum EnumDateDesignation
    {
        /// <summary>「ｰXX」を出力する</summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.None")]
        None,

        /// <summary>情報ヘッダ：作成日の日付の出力指定</summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.Create")]
        Create,

        /// <summary>情報ヘッダ：最終更新日の日付の出力指定</summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.Update")]
        Update
    }

    /// <summary>JanEan EAN-8/EAN-13コードの入力画面の編集モードによってアイテムの状態を分ける</summary>
    public enum EnumJanEanItemType
    {
        /// <summary>入力</summary>
        Input,

        /// <summary>価格コード</summary>
        PriceCd
    }

    /// <summary>貼り付け位置</summary>
    public enum EnumPasteType
    {
        // 右下
        [DisplayString(ResourceKey = "EnumPasteType.LowerRightPosition")]
        LowerRightPosition,

        // 同位置
        [DisplayString(ResourceKey = "EnumPasteType.SamePosition")]
        SamePosition,

        // 紙の中心
        [DisplayString(ResourceKey = "EnumPasteType.CeneterOfPaper")]
        CeneterOfPaper
    }

    /// <summary>
    /// Members are numbered implicitly, ShowEnterOnly 0 and ShowAll 1, so ShowEnterOnly is also the
    /// default of an unassigned field of this type; inserting a member above ShowAll would shift
    /// its number for any code that works with the integer.
    /// </summary>
    public enum EnumNumericKeyAction
    {
        // エンターキーのみ表示
        [DisplayString(ResourceKey = "EnumNumericKeyAction.ShowEnterOnly")]
        ShowEnterOnly,

        // すべて表示
        [DisplayString(ResourceKey = "EnumNumericKeyAction.ShowAll")]
        ShowAll
    }

    /// <summary>
    /// Unlike most enums here, neither member carries a DisplayString attribute, so no resource key
    /// is attached to either.
    /// </summary>
    public enum EnumNumericKeyPattern
    {
        /// <summary>
        /// Value 0, the default for an unassigned field of this type.
        /// </summary>
        Telephone,
        /// <summary>
        /// Value 1; appending new members after this one keeps the existing numbers unchanged.
        /// </summary>
        Calculator
    }

    /// <summary>検索条件指定</summary>
    public enum EnumFilterCondition
    {
        // AND指定
        [DisplayString(ResourceKey = "EnumFilterCondition.ANDCondition")]
        ANDCondition,

        // OR指定
        [DisplayString(ResourceKey = "EnumFilterCondition.ORCondition")]
        ORCondition
    }

    /// <summary>印刷結果対象[All/Printed]（スプーラー）</summary>
    public enum EnumCancelTarget
    {
        // 検索結果全て
        [DisplayString(ResourceKey = "EnumCancelTarget.All")]
        All,

        // 印字済み
        [DisplayString(ResourceKey = "EnumCancelTarget.Printed")]
        Printed
    }

    /// <summary>印刷先（スプーラー）</summary>
    public enum EnumPrintDestination
    {
        // ローカルプリンタ
        [DisplayString(ResourceKey = "EnumPrintDestination.LocalPrinter")]
        LocalPrinter,

        // クラウドプリンタ
        [DisplayString(ResourceKey = "EnumPrintDestination.CloudPrinter")]
        CloudPrinter
    }

    /// <summary>MLファイルのバージョン</summary>
    public enum EnumMLFileVersion
    {
        /// <summary>
        /// Each version has an explicit value equal to its number, so (int)EnumMLFileVersion.Ver7
        /// is 7 and a version number converts back with a cast. There is no member for 0, so
        /// default(EnumMLFileVersion), or a cast of an out-of-range number such as 31, yields an
        /// unnamed value that Enum.IsDefined reports as false.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.1")]
        Ver1 = 1,

        [DisplayString(ResourceKey = "EnumMLFileVersion.2")]
        Ver2 = 2,

        [DisplayString(ResourceKey = "EnumMLFileVersion.3")]
        Ver3 = 3,

        [DisplayString(ResourceKey = "EnumMLFileVersion.4")]
        Ver4 = 4,

        [DisplayString(ResourceKey = "EnumMLFileVersion.5")]
        Ver5 = 5,

        [DisplayString(ResourceKey = "EnumMLFileVersion.6")]
        Ver6 = 6,

        [DisplayString(ResourceKey = "EnumMLFileVersion.7")]
        Ver7 = 7,

        [DisplayString(ResourceKey = "EnumMLFileVersion.8")]
        Ver8 = 8,

        [DisplayString(ResourceKey = "EnumMLFileVersion.9")]
        Ver9 = 9,

        /// <summary>
        /// Resource keys use the bare number rather than the member name, so the key for Ver10 is
        /// EnumMLFileVersion.10, not EnumMLFileVersion.Ver10.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.10")]
        Ver10 = 10,

        [DisplayString(ResourceKey = "EnumMLFileVersion.11")]
        Ver11 = 11,

        [DisplayString(ResourceKey = "EnumMLFileVersion.12")]
        Ver12 = 12,

        [DisplayString(ResourceKey = "EnumMLFileVersion.13")]
        Ver13 = 13,

        [DisplayString(ResourceKey = "EnumMLFileVersion.14")]
        Ver14 = 14,

        [DisplayString(ResourceKey = "EnumMLFileVersion.15")]
        Ver15 = 15,

        [DisplayString(ResourceKey = "EnumMLFileVersion.16")]
        Ver16 = 16,

        [DisplayString(ResourceKey = "EnumMLFileVersion.17")]
        Ver17 = 17,

        [DisplayString(ResourceKey = "EnumMLFileVersion.18")]
        Ver18 = 18,

        [DisplayString(ResourceKey = "EnumMLFileVersion.19")]
        Ver19 = 19,

        /// <summary>
        /// Values run from 1 to 30 with no gaps, so for an integer n the check 1 &lt;= n &lt;= 30
        /// gives the same answer as Enum.IsDefined.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.20")]
        Ver20 = 20,

        [DisplayString(ResourceKey = "EnumMLFileVersion.21")]
        Ver21 = 21,

        [DisplayString(ResourceKey = "EnumMLFileVersion.22")]
        Ver22 = 22,

        [DisplayString(ResourceKey = "EnumMLFileVersion.23")]
        Ver23 = 23,

        [DisplayString(ResourceKey = "EnumMLFileVersion.24")]
        Ver24 = 24,

        [DisplayString(ResourceKey = "EnumMLFileVersion.25")]
        Ver25 = 25,

        [DisplayString(ResourceKey = "EnumMLFileVersion.26")]
        Ver26 = 26,

        [DisplayString(ResourceKey = "EnumMLFileVersion.27")]
        Ver27 = 27,

        [DisplayString(ResourceKey = "EnumMLFileVersion.28")]
        Ver28 = 28,

        [DisplayString(ResourceKey = "EnumMLFileVersion.29")]
        Ver29 = 29,

        /// <summary>
        /// Ver30 is the highest defined value; the comma after it is a legal trailing comma, so a
        /// later version can be appended below without editing this line.
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileVersion.30")]
        Ver30 = 30,
    }

    /// <summary>ディフォルトのWindows標準フォントの指定種類</summary>
    public enum EnumDefaultWindowsFontType
    {
        /// <summary>WPF標準</summary>
        [DisplayString(ResourceKey = "EnumDefaultWindowsFontType.WPF")]
        WPF,

        /// <summary>GDI標準</summary>
        [DisplayString(ResourceKey = "EnumDefaultWindowsFontType.GDI")]
        GDI
    }
}
