using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// MLWatch の設定（%ProgramData%\TELRIVIA\MLV6\MLWatchSettings.xml）。
    /// サービスが読み込み、設定ツールが編集して保存する。インポート・エクスポートは同じ形式の XML ファイル。
    /// </summary>
    [Serializable]
    [XmlRoot("MLWatchSettings")]
    public class MLWatchSettings : MLWatchDataBase
    {
        /// <summary>このプログラムが書くファイルの版</summary>
        public const int CurrentFileVersion = 1;

        /// <summary>設定ファイルの名前</summary>
        public const string FileName = "MLWatchSettings.xml";

        /// <summary>
        /// A new instance starts at the current version, so it writes and reads back without a
        /// version error.
        /// </summary>
        private int m_nFileVersion = CurrentFileVersion;
        private ServiceSettings m_oServiceSettings = new ServiceSettings();
        private NetworkWatchSettings m_oNetworkWatchSettings = new NetworkWatchSettings();
        private PrintSettings m_oPrintSettings = new PrintSettings();
        private MonitoringSettings m_oMonitoringSettings = new MonitoringSettings();
        private FolderSettings m_oFolderSettings = new FolderSettings();
        private JudgeMLFileSettings m_oJudgeMLFileSettings = new JudgeMLFileSettings();
        private JudgeDestinationSettings m_oJudgeDestinationSettings = new JudgeDestinationSettings();
        private PrintHistorySettings m_oPrintHistorySettings = new PrintHistorySettings();
        private TraceSettings m_oTraceSettings = new TraceSettings();
        private bool m_bIsEdit;

        /// <summary>
        /// The path is computed once, on first use, and cached. Later changes to CommonDataFolder
        /// are not seen.
        /// </summary>
        private static class Const
        {
            public static readonly string FilePath = Path.Combine(Common.App.ManagerBase.CommonDataFolder, FileName);
        }

        /// <summary>設定ファイルのパス</summary>
        public static string FilePath
        {
            get { return Const.FilePath; }
        }

        /// <summary>ファイルの版</summary>
        public int FileVersion { get { return m_nFileVersion; } set { SetValue(ref m_nFileVersion, value); } }

        /// <summary>サービスの設定</summary>
        public ServiceSettings ServiceSettings { get { return m_oServiceSettings; } set { SetValue(ref m_oServiceSettings, value); } }

        /// <summary>ネットワーク監視の設定</summary>
        public NetworkWatchSettings NetworkWatchSettings { get { return m_oNetworkWatchSettings; } set { SetValue(ref m_oNetworkWatchSettings, value); } }

        /// <summary>ネットワーク監視の印刷の既定値</summary>
        public PrintSettings PrintSettings { get { return m_oPrintSettings; } set { SetValue(ref m_oPrintSettings, value); } }

        /// <summary>フォルダ監視の動作設定</summary>
        public MonitoringSettings MonitoringSettings { get { return m_oMonitoringSettings; } set { SetValue(ref m_oMonitoringSettings, value); } }

        /// <summary>監視フォルダの一覧</summary>
        public FolderSettings FolderSettings { get { return m_oFolderSettings; } set { SetValue(ref m_oFolderSettings, value); } }

        /// <summary>レイアウトの振り分け</summary>
        public JudgeMLFileSettings JudgeMLFileSettings { get { return m_oJudgeMLFileSettings; } set { SetValue(ref m_oJudgeMLFileSettings, value); } }

        /// <summary>送信先の振り分け</summary>
        public JudgeDestinationSettings JudgeDestinationSettings { get { return m_oJudgeDestinationSettings; } set { SetValue(ref m_oJudgeDestinationSettings, value); } }

        /// <summary>印刷履歴の設定</summary>
        public PrintHistorySettings PrintHistorySettings { get { return m_oPrintHistorySettings; } set { SetValue(ref m_oPrintHistorySettings, value); } }

        /// <summary>トレースログの設定</summary>
        public TraceSettings TraceSettings { get { return m_oTraceSettings; } set { SetValue(ref m_oTraceSettings, value); } }

        /// <summary>保存していない変更があるか（保存しない）</summary>
        [XmlIgnore]
        public bool IsEdit { get { return m_bIsEdit; } set { SetValue(ref m_bIsEdit, value); } }

        /// <summary>設定ファイルがあるか</summary>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>設定ファイルを読み込む（無い時は既定の設定）</summary>
        public static MLWatchSettings Load()
        {
            // A missing file gives default settings. Other read or version errors from Read are
            // thrown to the caller.
            if (!IsFileExists())
            {
                return new MLWatchSettings();
            }
            return Read(FilePath);
        }

        /// <summary>設定ファイルに保存する</summary>
        public void Save()
        {
            // IsEdit is cleared only after Write returns. If writing throws, the settings stay
            // marked as unsaved.
            Write(FilePath);
            IsEdit = false;
        }

        /// <summary>指定のファイルから設定を取り込む（この版で読めないファイルは例外）</summary>
        public static MLWatchSettings Import(string SourceFilePath)
        {
            MLWatchSettings oSettings = Read(SourceFilePath);
            // Imported settings are marked unsaved because nothing has been written to the
            // settings file yet.
            oSettings.IsEdit = true;
            return oSettings;
        }

        /// <summary>指定のファイルに設定を書き出す</summary>
        public void Export(string DestinationFilePath)
        {
            // IsEdit is left alone because the settings file itself is unchanged. Write still sets
            // FileVersion on this object.
            Write(DestinationFilePath);
        }

        /// <summary>
        /// 設定全体を検証する。使っている監視の種類の設定だけを見る。
        /// </summary>
        /// <param name="ValidatePrintController">印刷の既定値を検証するコントローラー</param>
        /// <param name="OperateEdition">動作エディション</param>
        /// <param name="IsEnableOnlineLicense">クラウドプリンターを使えるライセンスか</param>
        public bool DoValidate(Print.Controller ValidatePrintController, EnumOperateEdition OperateEdition, bool IsEnableOnlineLicense)
        {
            ClearInvalidMessage();
            // Read already rejects these versions. These checks catch values set after loading.
            if (m_nFileVersion < 1)
            {
                AddInvalidMessage(InvalidMLWatchSettings.FileVersionOutOfRange);
            }
            else if (CurrentFileVersion < m_nFileVersion)
            {
                AddInvalidMessage(InvalidMLWatchSettings.FileVersionForwardCompatibility);
            }
            // Child settings must not be null here. Service settings are always checked; network
            // and folder parts only when that watch is on. Messages are appended in this order.
            if (!m_oServiceSettings.DoValidate(OperateEdition)) AddInvalidMessage(m_oServiceSettings.GetInvalidMessage());
            if (m_oServiceSettings.IsNetworkWatch)
            {
                if (!m_oNetworkWatchSettings.DoValidate()) AddInvalidMessage(m_oNetworkWatchSettings.GetInvalidMessage());
                if (!m_oPrintSettings.DoValidate(ValidatePrintController)) AddInvalidMessage(m_oPrintSettings.GetInvalidMessage());
            }
            if (m_oServiceSettings.IsFolderWatch)
            {
                if (!m_oMonitoringSettings.DoValidate(OperateEdition)) AddInvalidMessage(m_oMonitoringSettings.GetInvalidMessage());
                // Folder validation depends on the multi-thread settings of MonitoringSettings, so
                // both are checked together.
                if (!m_oFolderSettings.DoValidate(OperateEdition, m_oMonitoringSettings.MultiThreadSettings, IsEnableOnlineLicense)) AddInvalidMessage(m_oFolderSettings.GetInvalidMessage());
                if (!m_oJudgeMLFileSettings.DoValidate(OperateEdition)) AddInvalidMessage(m_oJudgeMLFileSettings.GetInvalidMessage());
                if (!m_oJudgeDestinationSettings.DoValidate(OperateEdition, IsEnableOnlineLicense)) AddInvalidMessage(m_oJudgeDestinationSettings.GetInvalidMessage());
            }
            if (!m_oPrintHistorySettings.DoValidate()) AddInvalidMessage(m_oPrintHistorySettings.GetInvalidMessage());
            if (!m_oTraceSettings.DoValidate()) AddInvalidMessage(m_oTraceSettings.GetInvalidMessage());
            return IsValid;
        }

        private static MLWatchSettings Read(string sFilePath)
        {
            MLWatchSettings oSettings;
            using (var oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                oSettings = (MLWatchSettings)new XmlSerializer(typeof(MLWatchSettings)).Deserialize(oStream);
            }
            // The version is checked after deserializing. With CurrentFileVersion 1, version 0
            // gives OutOfRange and version 2 gives ForwardCompatibility.
            if (oSettings.FileVersion < 1 || CurrentFileVersion < oSettings.FileVersion)
            {
                throw new InvalidDataException(oSettings.FileVersion < 1
                    ? InvalidMLWatchSettings.FileVersionOutOfRange
                    : InvalidMLWatchSettings.FileVersionForwardCompatibility);
            }
            // This sets the field directly, so no change notification fires for a freshly read
            // object.
            oSettings.m_bIsEdit = false;
            return oSettings;
        }

        private void Write(string sFilePath)
        {
            // GetFullPath lets a bare file name resolve to the current folder instead of an empty
            // folder name.
            string sFolder = Path.GetDirectoryName(Path.GetFullPath(sFilePath));
            if (!Directory.Exists(sFolder))
            {
                Directory.CreateDirectory(sFolder);
            }
            // The file is always written as the current version, whatever version was loaded.
            FileVersion = CurrentFileVersion;
            // Writing to a temp file and then swapping it in means a failed write leaves the
            // existing file intact.
            string sTempPath = sFilePath + ".tmp";
            // UTF-8 is written without a byte order mark.
            var oWriterSettings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var oWriter = XmlWriter.Create(sTempPath, oWriterSettings))
            {
                new XmlSerializer(typeof(MLWatchSettings)).Serialize(oWriter, this);
            }
            if (System.IO.File.Exists(sFilePath))
            {
                // File.Replace needs the target to exist, so a first save uses Move instead. No
                // backup is kept.
                System.IO.File.Replace(sTempPath, sFilePath, null);
            }
            else
            {
                System.IO.File.Move(sTempPath, sFilePath);
            }
        }

        public override object Clone()
        {
            // Children are cloned deeply, and IsEdit carries over. Validation messages are not
            // copied.
            return new MLWatchSettings
            {
                FileVersion = m_nFileVersion,
                ServiceSettings = (ServiceSettings)m_oServiceSettings.Clone(),
                NetworkWatchSettings = (NetworkWatchSettings)m_oNetworkWatchSettings.Clone(),
                PrintSettings = (PrintSettings)m_oPrintSettings.Clone(),
                MonitoringSettings = (MonitoringSettings)m_oMonitoringSettings.Clone(),
                FolderSettings = (FolderSettings)m_oFolderSettings.Clone(),
                JudgeMLFileSettings = (JudgeMLFileSettings)m_oJudgeMLFileSettings.Clone(),
                JudgeDestinationSettings = (JudgeDestinationSettings)m_oJudgeDestinationSettings.Clone(),
                PrintHistorySettings = (PrintHistorySettings)m_oPrintHistorySettings.Clone(),
                TraceSettings = (TraceSettings)m_oTraceSettings.Clone(),
                IsEdit = m_bIsEdit
            };
        }
    }
}
