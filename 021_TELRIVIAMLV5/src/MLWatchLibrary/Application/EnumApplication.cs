namespace TELRIVIA.MLV5.MLWatchLibrary.Application
{
    /// <summary>CancellationRequestThreadが使用するスレッドの種別</summary>
    public enum EnumCancellationRequest
    {
        /// <summary>ファイルを使用</summary>
        File = 0,
        /// <summary>レコードを使用</summary>
        Record = 1
    }

    /// <summary>出力先の位置</summary>
    public enum EnumDestinationType
    {
        /// <summary>固定値</summary>
        Fixed = 0,
        /// <summary>ML出力設定</summary>
        MLFile = 1,
        /// <summary>データの一列目</summary>
        Data = 2,
        /// <summary>クラウドプリンタ</summary>
        CloudPrinter = 3
    }

    /// <summary>印刷分割対象種別</summary>
    public enum EnumDividePrintJob
    {
        /// <summary>レイアウト単位</summary>
        Layout = 0,
        /// <summary>ファイル単位</summary>
        File = 1,
        /// <summary>レコード単位</summary>
        Record = 2,
        /// <summary>印字部数単位</summary>
        CopyCount = 3
    }

    /// <summary>[印字後に用紙カット]オプションを最終レコードで実施する種別</summary>
    public enum EnumEjectCutLastRecord
    {
        /// <summary>出力先のプリンタ設定を使用する</summary>
        None = 0,
        /// <summary>ファイルごとに最終レコードのあとで用紙カットをする</summary>
        File = 1
    }

    /// <summary>プログラムを強制終了する条件種別</summary>
    public enum EnumFailedShutDown
    {
        /// <summary>実施しない</summary>
        NotExecute = 0,
        /// <summary>プロセスのハンドル数で計算する</summary>
        ProcessHandleCount = 1,
        /// <summary>プロセスのメモリ使用量</summary>
        ProcessMemorySize = 2,
        /// <summary>システムのメモリ使用率</summary>
        SystemMemoryUsage = 3
    }

    /// <summary>ログレベル</summary>
    public enum EnumLogLevel
    {
        /// <summary>警告</summary>
        Warning = 0, 
        /// <summary>情報</summary>
        Information = 1
    }

    /// <summary>レイアウト情報記録変数の記録先</summary>
    public enum EnumMLFileSettingType
    {
        /// <summary>固定値</summary>
        Fixed = 0,
        /// <summary>監視対象ファイル上の項目</summary>
        Data = 1
    }

    /// <summary>監視対象フォルダの種別</summary>
    public enum EnumWatchType
    {
        /// <summary>フォルダ監視</summary>
        Folder = 0,
        /// <summary>ネットワーク監視</summary>
        Network = 1
    }
}
