using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using EnumResult = TELRIVIA.MLV5.MLWatchLibrary.EnumResult;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// フォルダ監視の動作設定（監視間隔、エラー時の再試行、中断の単位、並列処理、制御ファイル）
    /// </summary>
    [Serializable]
    public class MonitoringSettings : MLWatchDataBase
    {
        /// <summary>
        /// The retry count is valid from 0 to 100. 0 means one attempt and no retry.
        /// </summary>
        public const int ErrorRetryCountMaxValue = 100;
        /// <summary>
        /// The retry wait is valid from 0 to 3600 seconds.
        /// </summary>
        public const int ErrorRetryWaitTimeMaxValue = 3600;

        private IntervalSettings m_oIntervalSettings = new IntervalSettings();
        private int m_nErrorRetryCount = 3;
        private int m_nErrorRetryWaitTime = 1;
        private EnumCancellationRequest m_eCancellationRequest = EnumCancellationRequest.File;
        private MultiThreadSettings m_oMultiThreadSettings = new MultiThreadSettings();
        private SetFileSettings m_oSetFileSettings = new SetFileSettings();

        /// <summary>監視間隔</summary>
        public IntervalSettings IntervalSettings { get { return m_oIntervalSettings; } set { SetValue(ref m_oIntervalSettings, value); } }

        /// <summary>ファイル操作に失敗した時の再試行回数</summary>
        public int ErrorRetryCount { get { return m_nErrorRetryCount; } set { SetValue(ref m_nErrorRetryCount, value); } }

        /// <summary>再試行までの待ち時間（秒）</summary>
        public int ErrorRetryWaitTime { get { return m_nErrorRetryWaitTime; } set { SetValue(ref m_nErrorRetryWaitTime, value); } }

        /// <summary>停止要求を受けた時に中断する単位（ファイル・レコード）</summary>
        public EnumCancellationRequest CancellationRequest { get { return m_eCancellationRequest; } set { SetValue(ref m_eCancellationRequest, value); } }

        /// <summary>監視フォルダを並列に処理する設定</summary>
        public MultiThreadSettings MultiThreadSettings { get { return m_oMultiThreadSettings; } set { SetValue(ref m_oMultiThreadSettings, value); } }

        /// <summary>制御ファイルの設定</summary>
        public SetFileSettings SetFileSettings { get { return m_oSetFileSettings; } set { SetValue(ref m_oSetFileSettings, value); } }

        public bool DoValidate(EnumOperateEdition eOperateEdition)
        {
            // Earlier messages are cleared first, so repeated validation does not pile up
            // duplicates.
            ClearInvalidMessage();
            List<string> oMessages;
            // The nested object validates itself, and its messages are added to this object's
            // list.
            if (!m_oIntervalSettings.DoValidate()) AddInvalidMessage(m_oIntervalSettings.GetInvalidMessage());
            if (m_nErrorRetryCount < 0 || ErrorRetryCountMaxValue < m_nErrorRetryCount)
            {
                AddInvalidMessage(InvalidMLWatchSettings.MonitoringSettingsErrorRetryCountOutOfRange);
            }
            if (m_nErrorRetryWaitTime < 0 || ErrorRetryWaitTimeMaxValue < m_nErrorRetryWaitTime)
            {
                AddInvalidMessage(InvalidMLWatchSettings.MonitoringSettingsErrorRetryWaitTimeOutOfRange);
            }
            if (!DoValidateCancellationRequest(m_eCancellationRequest, out oMessages)) AddInvalidMessage(oMessages);
            if (!m_oMultiThreadSettings.DoValidate(eOperateEdition)) AddInvalidMessage(m_oMultiThreadSettings.GetInvalidMessage());
            // The static check takes the raw values, so it can judge input that is not yet stored
            // in an instance.
            if (!SetFileSettings.DoValidateExtension(m_oSetFileSettings.IsEnable, m_oSetFileSettings.Extension, out oMessages)) AddInvalidMessage(oMessages);
            return IsValid;
        }

        public static bool DoValidateCancellationRequest(EnumCancellationRequest eCancellationRequest, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // IsDefined rejects a number cast into the enum that has no named member, such as a
            // value read from a settings file.
            if (!Enum.IsDefined(typeof(EnumCancellationRequest), eCancellationRequest))
            {
                oMessages.Add(InvalidMLWatchSettings.MonitoringSettingsCancellationRequestNotDefined);
            }
            return oMessages.Count == 0;
        }

        public override object Clone()
        {
            // Nested settings are cloned as well, so editing the copy never changes this object's
            // children.
            return new MonitoringSettings
            {
                IntervalSettings = (IntervalSettings)m_oIntervalSettings.Clone(),
                ErrorRetryCount = m_nErrorRetryCount,
                ErrorRetryWaitTime = m_nErrorRetryWaitTime,
                CancellationRequest = m_eCancellationRequest,
                MultiThreadSettings = (MultiThreadSettings)m_oMultiThreadSettings.Clone(),
                SetFileSettings = (SetFileSettings)m_oSetFileSettings.Clone()
            };
        }
    }

    /// <summary>
    /// 監視間隔
    /// </summary>
    [Serializable]
    public class IntervalSettings : MLWatchDataBase
    {
        public const int IntervalMinValue = 1;
        public const int IntervalMaxValue = 3600;

        private int m_nInterval = 1;

        /// <summary>監視フォルダを調べる間隔（秒）</summary>
        public int Interval { get { return m_nInterval; } set { SetValue(ref m_nInterval, value); } }

        public bool DoValidate()
        {
            ClearInvalidMessage();
            // The interval is valid from 1 to 3600 seconds inclusive. 0 is rejected.
            if (m_nInterval < IntervalMinValue || IntervalMaxValue < m_nInterval)
            {
                AddInvalidMessage(InvalidMLWatchSettings.MonitoringSettingsIntervalSettingsIntervalOutofRange);
            }
            return IsValid;
        }

        public override object Clone()
        {
            return new IntervalSettings { Interval = m_nInterval };
        }
    }

    /// <summary>
    /// 監視フォルダの並列処理
    /// </summary>
    [Serializable]
    public class MultiThreadSettings : MLWatchDataBase
    {
        /// <summary>並列に処理する数の上限</summary>
        public const int ThreadCountMaxValue = 8;

        private bool m_bIsEnable;
        private int m_nThreadCount = 1;

        /// <summary>並列に処理するか</summary>
        public bool IsEnable { get { return m_bIsEnable; } set { SetValue(ref m_bIsEnable, value); } }

        /// <summary>並列に処理する数</summary>
        public int ThreadCount { get { return m_nThreadCount; } set { SetValue(ref m_nThreadCount, value); } }

        public bool DoValidate(EnumOperateEdition eOperateEdition)
        {
            ClearInvalidMessage();
            // The thread count is checked only when parallel processing is on. Disabled with a
            // count of 0 still passes.
            if (m_bIsEnable && (m_nThreadCount < 1 || ThreadCountMaxValue < m_nThreadCount))
            {
                AddInvalidMessage(InvalidMLWatchSettings.MonitoringSettingsMultiThreadSettingsThreadCountOutofRange);
            }
            return IsValid;
        }

        public override object Clone()
        {
            return new MultiThreadSettings { IsEnable = m_bIsEnable, ThreadCount = m_nThreadCount };
        }
    }

    /// <summary>
    /// 制御ファイル（データファイルと同じ名前で、指定の拡張子のファイルがそろってから処理する）
    /// </summary>
    [Serializable]
    public class SetFileSettings : MLWatchDataBase
    {
        /// <summary>拡張子の最大文字数</summary>
        public const int ExtensionMaxLength = 8;

        private bool m_bIsEnable;
        private string m_sExtension = "set";

        /// <summary>制御ファイルを使うか</summary>
        public bool IsEnable { get { return m_bIsEnable; } set { SetValue(ref m_bIsEnable, value); } }

        /// <summary>制御ファイルの拡張子（"." なし）</summary>
        public string Extension { get { return m_sExtension; } set { SetValue(ref m_sExtension, value); } }

        /// <summary>データファイルに対応する制御ファイルのパス</summary>
        public string GetSetFilePath(string sDataFilePath)
        {
            // ChangeExtension replaces the data file's extension. With "set", "C:\in\a.csv" gives
            // "C:\in\a.set", and "C:\in\a" gives "C:\in\a.set".
            return Path.ChangeExtension(sDataFilePath, m_sExtension);
        }

        /// <summary>データファイルの制御ファイルがあるか（制御ファイルを使わない場合は常に true）</summary>
        public bool IsExistSetFile(string sDataFilePath)
        {
            // When set files are off this returns true without touching the file system.
            return !m_bIsEnable || System.IO.File.Exists(GetSetFilePath(sDataFilePath));
        }

        /// <summary>
        /// データファイルの制御ファイルを削除する（失敗したら待って再試行し、なお失敗したらインシデントにする）
        /// </summary>
        public EnumResult DeleteSetFile(Incident.Controller IncidentController, int FolderNumber, string DataFilePath,
            int RetryCount, int RetryWaitTime, EventWaitHandle PauseWaitHandle, CancellationToken StopToken)
        {
            string sSetFilePath = GetSetFilePath(DataFilePath);
            // Attempt 0 is the first try, so there are RetryCount + 1 attempts in all. With 3
            // retries and 1 second, that is up to 4 deletes and 3 one-second waits.
            for (int i = 0; ; i++)
            {
                try
                {
                    // A set file that is already gone counts as deleted.
                    if (System.IO.File.Exists(sSetFilePath))
                    {
                        System.IO.File.Delete(sSetFilePath);
                    }
                    return EnumResult.OK;
                }
                catch (Exception oException)
                {
                    // Only the last failed attempt raises an incident, and the incident's result
                    // is returned to the caller.
                    if (i >= RetryCount)
                    {
                        return IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileSetFileDeleteFailed, FolderNumber, sSetFilePath, oException);
                    }
                }
                // Stop is checked after each failure, before waiting, so a stop request ends the
                // loop without another attempt.
                if (StopToken.IsCancellationRequested)
                {
                    return EnumResult.Stop;
                }
                if (PauseWaitHandle != null)
                {
                    // A non-null handle blocks here while it is reset, so a pause holds the retry
                    // loop as well.
                    PauseWaitHandle.WaitOne();
                }
                // The sleep itself does not watch StopToken. A stop that arrives during the wait
                // takes effect only after the next failed attempt.
                Thread.Sleep(TimeSpan.FromSeconds(RetryWaitTime));
            }
        }

        public static bool DoValidateExtension(bool IsEnable, string Extension, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // When set files are off the extension is not checked at all, and an empty value
            // passes.
            if (!IsEnable)
            {
                return true;
            }
            // The checks are chained with else-if, so only the first problem is reported.
            if (string.IsNullOrEmpty(Extension))
            {
                oMessages.Add(InvalidMLWatchSettings.MonitoringSettingsSetFileSettingsSetFileExtentionEmpty);
            }
            else if (ExtensionMaxLength < Extension.Length)
            {
                oMessages.Add(InvalidMLWatchSettings.MonitoringSettingsSetFileSettingsSetFileExtentionOutofRange);
            }
            else if (Extension.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Extension.Contains("."))
            {
                oMessages.Add(InvalidMLWatchSettings.MonitoringSettingsSetFileSettingsSetFileExtentionInvalidChars);
            }
            return oMessages.Count == 0;
        }

        public override object Clone()
        {
            return new SetFileSettings { IsEnable = m_bIsEnable, Extension = m_sExtension };
        }
    }
}
