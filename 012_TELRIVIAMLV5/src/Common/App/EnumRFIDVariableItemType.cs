namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// RFID定位置テンプレートアイテム
    /// </summary>
    public enum EnumRFIDVariableItemType
    {
        /// <summary>連続個片作成 入力</summary>
        JoinInput,

        /// <summary>連続個片作成 計算</summary>
        JoinCalculate,

        /// <summary>連続個片作成 固定</summary>
        JoinFixed,

        /// <summary>入力</summary>
        Input,
    }
}
