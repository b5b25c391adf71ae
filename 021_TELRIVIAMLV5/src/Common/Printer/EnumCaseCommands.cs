namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// プリンタケース列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumCaseCommands
    {
        /// <summary>
        /// 必要
        /// </summary>
        Required = 0,

        /// <summary>
        /// 速度
        /// </summary>
        Speed = 1,

        /// <summary>
        /// 濃度
        /// </summary>
        Darkness = 2,

        /// <summary>
        /// シートカット
        /// </summary>
        SheetCut = 3,

        /// <summary>
        /// サイズリセット
        /// </summary>
        SizeReset = 4,

        /// <summary>
        /// ミラー
        /// </summary>
        Miller = 5,

        /// <summary>
        /// 排出
        /// </summary>
        Eject = 6,

        /// <summary>
        /// 前処理
        /// </summary>
        PreSend = 7,

        /// <summary>
        /// 後処理
        /// </summary>
        PostSend = 8,

        /// <summary>
        /// JIS→シフトJIS
        /// </summary>
        JisToSJis = 9,

        /// <summary>
        /// センサ種類選択
        /// </summary>
        SensorType = 10,

        /// <summary>
        /// 終点位置
        /// </summary>
        EndPosition = 11
    }

    #endregion
}
