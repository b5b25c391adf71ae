/*
 * Enums for the input-data settings: input type checks, other checks, price symbol width, image
 * alignment and layout, when an initial value is applied, ODBC target selection and the kind of
 * value passed by events on the input-item settings screen. Each member has an explicit number.
 * Every enum except EnumNotifyingTargetType tags each member with a DisplayString key of the form
 * type name, dot, member name. The head and row initial-value enums number their shared names
 * differently. GetFocus is 1 in EnumInitialValueHead and 0 in EnumInitialValueRow, so casting
 * between them by number does not keep the name.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力データ形式
    /// </summary>
    public enum EnumInputTypeCheck
    {
        /// <summary>
        /// None is 0, the value an unassigned field of this type holds. The key strings are
        /// separate literals, so renaming a member does not rename its resource key, and the two
        /// must be changed together.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Numeric")]
        Numeric = 1,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Alpha")]
        Alpha = 2,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.AlphaNumeric")]
        AlphaNumeric = 3,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.SingleByte")]
        SingleByte = 4,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.MultiByte")]
        MultiByte = 5,
        /// <summary>
        /// Values run from 0 to 9 without gaps. Because each number is written out, moving a member
        /// in the list leaves its value unchanged.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Date")]
        Date = 6,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Hex")]
        Hex = 7,
        /// <summary>
        /// CODE39 and CODEBER_NW7 keep their spelling in both the member name and the key string.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.CODE39")]
        CODE39 = 8,
        [DisplayString(ResourceKey = "EnumInputTypeCheck.CODEBER_NW7")]
        CODEBER_NW7 = 9,
    }

    /// <summary>
    /// その他のチェック
    /// </summary>
    public enum EnumOtherCheckType
    {
        /// <summary>
        /// None is 0 and so the default of an unset field. The seven members run from 0 to 6.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumOtherCheckType.CheckDigit")]
        CheckDigit = 1,
        [DisplayString(ResourceKey = "EnumOtherCheckType.CheckTable")]
        CheckTable = 2,
        [DisplayString(ResourceKey = "EnumOtherCheckType.PriceRound")]
        PriceRound = 3,
        [DisplayString(ResourceKey = "EnumOtherCheckType.Condition")]
        Condition = 4,
        [DisplayString(ResourceKey = "EnumOtherCheckType.DateRange")]
        DateRange = 5,
        [DisplayString(ResourceKey = "EnumOtherCheckType.Special")]
        Special = 6,
    }

    /// <summary>
    /// 修飾後の価格文字列設定の選択状態
    /// </summary>
    public enum EnumPriceSymbolType
    {
        /// <summary>
        /// 半角
        /// <summary>
        [DisplayString(ResourceKey = "EnumPriceSymbolType.SingleByte")]
        SingleByte = 0,
        /// <summary>
        /// 全角
        /// <summary>
        [DisplayString(ResourceKey = "EnumPriceSymbolType.MultiByte")]
        MultiByte = 1,
    }

    /// <summary>
    /// 画像の配置
    /// </summary>
    public enum EnumImageAlignment
    {
        /// <summary>
        /// 上
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Top")]
        Top = 0,
        /// <summary>
        /// 下
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Bottom")]
        Bottom = 1,
        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Left")]
        Left = 2,
        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Right")]
        Right = 3,
        /// <summary>
        /// 中央
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Center")]
        Center = 4,
    }

    /// <summary>
    /// 画像のレイアウト
    /// </summary>
    public enum EnumImageLayout
    {
        /// <summary>
        /// 表示する
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.Display")]
        Display = 0,
        /// <summary>
        /// 並べて表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.Arrange")]
        Arrange = 1,
        /// <summary>
        /// 左上１枚のみ表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.TopLeft")]
        TopLeft = 2,
    }

    /// <summary>
    /// ヘッダ用の入力項目初期値反映タイミング
    /// </summary>
    public enum EnumInitialValueHead
    {
        /// <summary>
        /// 姿勢描画時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.Display")]
        Display = 0,
        /// <summary>
        /// フォーカス取得時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.GetFocus")]
        GetFocus = 1,
        /// <summary>
        /// フォーカス消失時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueHead.LostFocus")]
        LostFocus = 2,
    }

    /// <summary>
    /// 行用の入力項目初期値反映タイミング
    /// </summary>
    public enum EnumInitialValueRow
    {
        /// <summary>
        /// フォーカス取得時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueRow.GetFocus")]
        GetFocus = 0,
        /// <summary>
        /// フォーカス消失時
        /// </summary>
        [DisplayString(ResourceKey = "EnumInitialValueRow.LostFocus")]
        LostFocus = 1,
    }

    /// <summary>
    /// This enum has only two members: All at 0, which is also the default, and Condition at 1.
    /// </summary>
    public enum EnumOdbcTargetSelection
    {
        /// <summary>
        /// 全て
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcTargetSelection.All")]
        All = 0,
        /// <summary>
        /// 絞込条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcTargetSelection.Condition")]
        Condition = 1,
    }

    /// <summary>
    /// 入力項目設定画面表示中のイベント通知タイプ
    /// </summary>
    public enum EnumNotifyingTargetType
    {
        /// <summary>
        /// 入力項目で入力された値
        /// </summary>
        InputValue = 0,
        /// <summary>
        /// 姿勢で表示する文字列データ
        /// </summary>
        EditDisplay = 1,
    }
}
