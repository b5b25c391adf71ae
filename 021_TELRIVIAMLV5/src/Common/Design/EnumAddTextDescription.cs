/*
 * Declares the description choices for character processing and the kinds of character addition.
 * Each member carries a DisplayString resource key formed from the enum name and the member name.
 * Values are implicit and numbered from zero in declaration order.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>文字加工説明列挙型</summary>
    public enum EnumAddCharDescription
    {
        // None:なし
        [DisplayString(ResourceKey = "EnumAddCharDescription.None")]
        None,

        // NoneGuardbarEnabled:なし[ガードバー前置]
        [DisplayString(ResourceKey = "EnumAddCharDescription.NoneGuardbarEnabled")]
        NoneGuardbarEnabled,

        // Exist:あり
        [DisplayString(ResourceKey = "EnumAddCharDescription.Exist")]
        Exist,

        // GuardbarEnabled:あり[ガードバー前置]
        [DisplayString(ResourceKey = "EnumAddCharDescription.GuardbarEnabled")]
        GuardbarEnabled,

        // GuardbarDisabled:なし[ガードバー前置]
        [DisplayString(ResourceKey = "EnumAddCharDescription.GuardbarDisabled")]
        GuardbarDisabled,

        // Top:追加位置[先頭]
        [DisplayString(ResourceKey = "EnumAddCharDescription.Top")]
        Top,

        // Bottom:追加位置[末尾]
        [DisplayString(ResourceKey = "EnumAddCharDescription.Bottom")]
        Bottom,
    }

    /// <summary>文字追加種別列挙型</summary>
    public enum EnumAddType
    {
        /// <summary>
        /// Division is 0 and Numeric is 3, so Division is the default value; the trailing comma
        /// after Numeric lets members be appended without editing that line.
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddType.Division")]
        Division, // 文字追加
        [DisplayString(ResourceKey = "EnumAddType.Batch")]
        Batch, // 一括処理
        [DisplayString(ResourceKey = "EnumAddType.LastDigit")]
        LastDigit, // 下１桁抽出
        [DisplayString(ResourceKey = "EnumAddType.Numeric")]
        Numeric, // 数値演算
    }
}
