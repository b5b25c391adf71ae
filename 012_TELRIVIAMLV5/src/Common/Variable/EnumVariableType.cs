using System;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// アイテム種別
    /// </summary>
    public enum EnumVariableType
    {
        /// <summary>
        /// 入力値
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Input")]
        Input = 0,                              // 入力値
        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Fix")]
        Fix = 1,                                // 固定値
        /// <summary>
        /// 置換
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Copy")]
        Copy = 2,                               // 置換
        /// <summary>
        /// フォント結合
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Join")]
        Join = 3,                               // フォント結合
        /// <summary>
        /// シーケンス
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Sequence")]
        Sequence = 4,                           // シーケンス
        /// <summary>
        /// 日時
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.DateTime")]
        DateTime = 5,                           // 日時
        /// <summary>
        /// 計算
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Calculate")]
        Calculate = 6,                          // 計算
        /// <summary>
        /// 条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Condition")]
        Condition = 7,                          // 条件
        /// <summary>
        /// 無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Symbol")]
        Symbol = 8,                             // 無し
        /// <summary>
        /// システム
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.System")]
        System = 9,                             // システム
        /// <summary>
        /// 拡張文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Character")]
        Character = 10,                         // 拡張文字列
        /// <summary>
        /// アプリケーション識別子
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.AI")]
        AI = 11,                                // アプリケーション識別子
        /// <summary>
        /// RFID
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.RFID")]
        RFID = 12,                              // RFID
        // Named by MLDesign (014)
        PrinterLink,
        GraphicsID,
        PrinterInformation,
        参照_汎用,
    }
}
