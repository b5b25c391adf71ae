namespace TELRIVIA.MLV5.MLWatchLibrary
{
    /// <summary>処理結果の種別</summary>
    public enum EnumResult
    {
        /// <summary>処理完了(続き処理実施)</summary>
        OK = 0,
        /// <summary>処理スキップ(処理を必要としない、続き処理実施)</summary>
        Skip = 1,
        /// <summary>処理停止(閉じる指令あり)</summary>
        Stop = 2
    }
}
