namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// プリンター一覧（PrintersResponseDevice.device_status）の接続状態
    /// </summary>
    public enum EnumPrinterResponseDeviceStatus
    {
        /// <summary>未接続</summary>
        NotConnected = 0,

        /// <summary>接続中</summary>
        Connected = 1
    }

    /// <summary>
    /// プリンター詳細（PrintersDeviceIdResponse.device_status）のオンライン状態
    /// </summary>
    public enum EnumPrinterResponseDeviceIdStatus
    {
        /// <summary>オフライン</summary>
        Offline = 0,

        /// <summary>オンライン</summary>
        Online = 1
    }

    /// <summary>
    /// プリンター詳細（PrintersDeviceIdResponse.pause_status）の一時停止状態
    /// </summary>
    public enum EnumPrintersResponseDeviceIdPauseStatus
    {
        /// <summary>一時停止していない</summary>
        NotPause = 0,

        /// <summary>一時停止中</summary>
        Pause = 1
    }
}
