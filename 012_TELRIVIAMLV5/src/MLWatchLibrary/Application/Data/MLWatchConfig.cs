using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// MLWatch サービスの資源監視の設定（%ProgramData%\TELRIVIA\MLV6\MLWatchConfig.xml）。
    /// しきい値を続けて超えた回数が ThresholdErrorCount に達するとサービスを止める。
    /// </summary>
    [Serializable]
    [XmlRoot("MLWatchConfig")]
    public class MLWatchConfig : MLWatchDataBase
    {
        /// <summary>
        /// The path is rebuilt on every access, so it follows the current CommonDataFolder.
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Common.App.ManagerBase.CommonDataFolder, "MLWatchConfig.xml"); }
        }

        /// <summary>資源のしきい値監視を行うか</summary>
        public bool IsEnableThreshold { get; set; }

        /// <summary>監視の間隔（秒）</summary>
        public int ThresholdWatchInterval { get; set; } = 60;

        /// <summary>続けて超えたら止める回数</summary>
        public int ThresholdErrorCount { get; set; } = 3;

        /// <summary>システムのメモリ使用率（%）のしきい値</summary>
        public int SystemMemoryUsageThreshold { get; set; } = 90;

        /// <summary>プロセスのハンドル数のしきい値</summary>
        public int ProcessHandleCountThreshold { get; set; } = 10000;

        /// <summary>プロセスのメモリサイズ（MB）のしきい値</summary>
        public long ProcessMemorySizeThreshold { get; set; } = 1024;

        public static bool IsFileExists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// The file must exist: FileMode.Open throws when it does not, so check IsFileExists first.
        /// Values are not checked here; call DoValidate.
        /// </summary>
        public static MLWatchConfig Load()
        {
            using (var oStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (MLWatchConfig)new XmlSerializer(typeof(MLWatchConfig)).Deserialize(oStream);
            }
        }

        public bool DoValidate()
        {
            ClearInvalidMessage();
            // Interval, count and handle/memory limits must be at least 1. Memory usage must be 1
            // to 100 inclusive. Each message is the property name, not display text.
            if (ThresholdWatchInterval < 1) AddInvalidMessage("ThresholdWatchInterval");
            if (ThresholdErrorCount < 1) AddInvalidMessage("ThresholdErrorCount");
            if (SystemMemoryUsageThreshold < 1 || 100 < SystemMemoryUsageThreshold) AddInvalidMessage("SystemMemoryUsageThreshold");
            if (ProcessHandleCountThreshold < 1) AddInvalidMessage("ProcessHandleCountThreshold");
            if (ProcessMemorySizeThreshold < 1) AddInvalidMessage("ProcessMemorySizeThreshold");
            return IsValid;
        }

        /// <summary>
        /// Only the setting values are copied. Validation messages are not.
        /// </summary>
        public override object Clone()
        {
            return new MLWatchConfig
            {
                IsEnableThreshold = IsEnableThreshold,
                ThresholdWatchInterval = ThresholdWatchInterval,
                ThresholdErrorCount = ThresholdErrorCount,
                SystemMemoryUsageThreshold = SystemMemoryUsageThreshold,
                ProcessHandleCountThreshold = ProcessHandleCountThreshold,
                ProcessMemorySizeThreshold = ProcessMemorySizeThreshold
            };
        }
    }
}
