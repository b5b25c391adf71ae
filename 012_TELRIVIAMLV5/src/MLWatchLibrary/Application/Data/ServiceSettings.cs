using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// サービスの設定（監視の種類とログの出力レベル）
    /// </summary>
    [Serializable]
    public class ServiceSettings : MLWatchDataBase
    {
        private EnumWatchType m_eWatchType = EnumWatchType.Folder;
        private EnumLogLevel m_eLogLevel = EnumLogLevel.Warning;

        /// <summary>監視の種類（フォルダ監視・ネットワーク監視）</summary>
        public EnumWatchType WatchType
        {
            get { return m_eWatchType; }
            // WatchType also raises change notifications for IsFolderWatch and IsNetworkWatch,
            // because both are derived from it. They are raised only when SetValue returns true.
            set { if (SetValue(ref m_eWatchType, value)) { NotifyPropertyChanged("IsFolderWatch"); NotifyPropertyChanged("IsNetworkWatch"); } }
        }

        /// <summary>イベントログの出力レベル</summary>
        public EnumLogLevel LogLevel
        {
            get { return m_eLogLevel; }
            set { SetValue(ref m_eLogLevel, value); }
        }

        /// <summary>フォルダ監視か</summary>
        [XmlIgnore]
        public bool IsFolderWatch
        {
            get { return m_eWatchType == EnumWatchType.Folder; }
        }

        /// <summary>ネットワーク監視か</summary>
        [XmlIgnore]
        public bool IsNetworkWatch
        {
            get { return m_eWatchType == EnumWatchType.Network; }
        }

        /// <summary>指定レベルのイベントをイベントログに書くか（情報は Information レベルの時だけ書く）</summary>
        public bool CanWriteEventLog(EnumLogLevel eEventLevel)
        {
            // A Warning event is always written. Any other level is written only when the
            // configured level is Information. With LogLevel Warning, an Information event returns
            // false.
            return eEventLevel == EnumLogLevel.Warning || m_eLogLevel == EnumLogLevel.Information;
        }

        /// <summary>イベントログの種類のイベントを書くか（エラー・警告は常に、情報は Information レベルの時だけ）</summary>
        public bool CanWriteEventLog(System.Diagnostics.EventLogEntryType eEntryType)
        {
            // Every entry type except Information maps to Warning, so errors, warnings and audit
            // entries are always written.
            return CanWriteEventLog(eEntryType == System.Diagnostics.EventLogEntryType.Information ? EnumLogLevel.Information : EnumLogLevel.Warning);
        }

        public bool DoValidate(EnumOperateEdition eOperateEdition)
        {
            // Earlier messages are cleared first, so a repeated call reports only the current
            // state.
            ClearInvalidMessage();
            List<string> oMessages;
            if (!DoValidateWatchType(eOperateEdition, m_eWatchType, out oMessages))
            {
                AddInvalidMessage(oMessages);
            }
            // The log level is checked even when the watch type failed, so every message is
            // collected in one call.
            if (!DoValidateLogLevel(m_eLogLevel, out oMessages))
            {
                AddInvalidMessage(oMessages);
            }
            return IsValid;
        }

        /// <summary>監視の種類を検証する（ネットワーク監視はエディションによっては使えない）</summary>
        public static bool DoValidateWatchType(EnumOperateEdition eOperateEdition, EnumWatchType eWatchType, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // Enum.IsDefined rejects values outside the declared members, such as an integer cast
            // into the enum.
            if (!Enum.IsDefined(typeof(EnumWatchType), eWatchType))
            {
                oMessages.Add(InvalidMLWatchSettings.ServiceSettingsWatchTypeNotDefined);
            }
            else if (eWatchType == EnumWatchType.Network && !IsNetworkWatchAvailable(eOperateEdition))
            {
                oMessages.Add(InvalidMLWatchSettings.ServiceSettingsWatchTypeNetworkNotAvailableEdition);
            }
            return oMessages.Count == 0;
        }

        /// <summary>ログの出力レベルを検証する</summary>
        public static bool DoValidateLogLevel(EnumLogLevel eLogLevel, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!Enum.IsDefined(typeof(EnumLogLevel), eLogLevel))
            {
                oMessages.Add(InvalidMLWatchSettings.ServiceSettingsLogLevelNotDefined);
            }
            return oMessages.Count == 0;
        }

        /// <summary>ネットワーク監視を使えるエディションか（使えない・体験版以外）</summary>
        private static bool IsNetworkWatchAvailable(EnumOperateEdition eOperateEdition)
        {
            // Only NotAllow blocks network watching; every other edition value allows it.
            return eOperateEdition != EnumOperateEdition.NotAllow;
        }

        public override object Clone()
        {
            // Only WatchType and LogLevel are copied into the new instance.
            return new ServiceSettings { WatchType = this.WatchType, LogLevel = this.LogLevel };
        }
    }
}
