using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// ネットワーク監視の設定（待ち受けアドレス・ポート、文字コード、各フォルダ、ログの保持）
    /// </summary>
    [Serializable]
    public class NetworkWatchSettings : MLWatchDataBase
    {
        /// <summary>
        /// The port is valid from 1 to 65535 inclusive.
        /// </summary>
        public const int PortNumberMinValue = 1;
        public const int PortNumberMaxValue = 65535;
        /// <summary>
        /// Folder paths longer than 248 characters are rejected.
        /// </summary>
        public const int FilePathMaxLength = 248;
        /// <summary>
        /// Both retentions are valid from 0 to 365 days, and the print queue size from 1 to 1000.
        /// </summary>
        public const int RetentionMaxValue = 365;
        public const int PrintQueueSizeMaxValue = 1000;

        private string m_sIPAddress = string.Empty;
        private int m_nPortNumber = 9100;
        private string m_sMessageEncodingName = "shift_jis";
        private string m_sDataFileEncodingName = "shift_jis";
        private string m_sDataFolderPath = string.Empty;
        private string m_sLayoutFolderPath = string.Empty;
        /// <summary>
        /// The default command folder sits under the common data folder, in MLWatch\Command.
        /// </summary>
        private string m_sCommandFolderPath = Path.Combine(Common.App.ManagerBase.CommonDataFolder, "MLWatch", "Command");
        private int m_nCommandFileRetention = 7;
        private int m_nTransactionLogRetention = 7;
        private int m_nPrintQueueSize = 100;
        private bool m_bIsMultiSessionPrint;

        /// <summary>待ち受ける IP アドレス（空の場合はすべて）</summary>
        public string IPAddress { get { return m_sIPAddress; } set { SetValue(ref m_sIPAddress, value); } }

        /// <summary>待ち受けるポート番号</summary>
        public int PortNumber { get { return m_nPortNumber; } set { SetValue(ref m_nPortNumber, value); } }

        /// <summary>受信メッセージの文字コード（WebName）</summary>
        public string MessageEncodingName { get { return m_sMessageEncodingName; } set { SetValue(ref m_sMessageEncodingName, value); } }

        /// <summary>データファイルの文字コード（WebName）</summary>
        public string DataFileEncodingName { get { return m_sDataFileEncodingName; } set { SetValue(ref m_sDataFileEncodingName, value); } }

        /// <summary>データファイルのフォルダ</summary>
        public string DataFolderPath { get { return m_sDataFolderPath; } set { SetValue(ref m_sDataFolderPath, value); } }

        /// <summary>レイアウトファイルのフォルダ</summary>
        public string LayoutFolderPath { get { return m_sLayoutFolderPath; } set { SetValue(ref m_sLayoutFolderPath, value); } }

        /// <summary>作成したコマンドファイルのフォルダ</summary>
        public string CommandFolderPath { get { return m_sCommandFolderPath; } set { SetValue(ref m_sCommandFolderPath, value); } }

        /// <summary>コマンドファイルの保持日数</summary>
        public int CommandFileRetention { get { return m_nCommandFileRetention; } set { SetValue(ref m_nCommandFileRetention, value); } }

        /// <summary>トランザクションログの保持日数</summary>
        public int TransactionLogRetention { get { return m_nTransactionLogRetention; } set { SetValue(ref m_nTransactionLogRetention, value); } }

        /// <summary>受け付ける印刷要求の数</summary>
        public int PrintQueueSize { get { return m_nPrintQueueSize; } set { SetValue(ref m_nPrintQueueSize, value); } }

        /// <summary>複数の接続から同時に印刷するか</summary>
        public bool IsMultiSessionPrint { get { return m_bIsMultiSessionPrint; } set { SetValue(ref m_bIsMultiSessionPrint, value); } }

        /// <summary>待ち受ける IP アドレス（未設定はすべてのアドレス）</summary>
        public IPAddress GetIPAddress()
        {
            // Empty or whitespace listens on IPAddress.Any. Parse throws for text that DoValidate
            // would reject, so validate before calling this.
            return string.IsNullOrWhiteSpace(m_sIPAddress) ? System.Net.IPAddress.Any : System.Net.IPAddress.Parse(m_sIPAddress);
        }

        public Encoding GetMessageEncoding()
        {
            // A name that matches none of the five listed encodings falls back to
            // Encoding.GetEncoding, which throws for a name it does not know.
            return FindAvailableEncoding(m_sMessageEncodingName) ?? Encoding.GetEncoding(m_sMessageEncodingName);
        }

        public Encoding GetDataFileEncoding()
        {
            return FindAvailableEncoding(m_sDataFileEncodingName) ?? Encoding.GetEncoding(m_sDataFileEncodingName);
        }

        /// <summary>選べる文字コード</summary>
        public static Encoding[] GetAvailableEncodings()
        {
            // Only these five encodings pass validation. Each call creates the array anew.
            return new[] { "shift_jis", "utf-8", "utf-16", "euc-jp", "us-ascii" }
                .Select(s => Encoding.GetEncoding(s)).ToArray();
        }

        public bool DoValidate()
        {
            ClearInvalidMessage();
            List<string> oMessages;
            System.Net.IPAddress oAddress;
            // An empty address is allowed and means every address, so only non-empty text is
            // parsed.
            if (!string.IsNullOrWhiteSpace(m_sIPAddress) && !System.Net.IPAddress.TryParse(m_sIPAddress, out oAddress))
            {
                AddInvalidMessage(InvalidMLWatchSettings.NetworkWatchSettingsIPAddressInvalid);
            }
            if (!DoValidatePortNumber(m_nPortNumber, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateMessageEncodingName(m_sMessageEncodingName, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateDataFileEncodingName(m_sDataFileEncodingName, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateDataFolderPath(m_sDataFolderPath, out oMessages)) AddInvalidMessage(oMessages);
            if (!DoValidateLayoutFolderPath(m_sLayoutFolderPath, out oMessages)) AddInvalidMessage(oMessages);
            // An empty command folder passes, as do the data and layout folders.
            if (!IsValidFolderPath(m_sCommandFolderPath))
            {
                AddInvalidMessage(InvalidMLWatchSettings.NetworkWatchSettingsCommandFolderPathInvalid);
            }
            // A retention of 0 is allowed.
            if (m_nCommandFileRetention < 0 || RetentionMaxValue < m_nCommandFileRetention)
            {
                AddInvalidMessage(InvalidMLWatchSettings.NetworkWatchSettingsCommandFileRetentionOutOfRange);
            }
            if (m_nTransactionLogRetention < 0 || RetentionMaxValue < m_nTransactionLogRetention)
            {
                AddInvalidMessage(InvalidMLWatchSettings.NetworkWatchSettingsTransactionLogRetention);
            }
            // The print queue must hold at least 1 request.
            if (m_nPrintQueueSize < 1 || PrintQueueSizeMaxValue < m_nPrintQueueSize)
            {
                AddInvalidMessage(InvalidMLWatchSettings.NetworkWatchSettingsPrintQueueSizeOutOfRange);
            }
            return IsValid;
        }

        public static bool DoValidatePortNumber(int nPortNumber, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (nPortNumber < PortNumberMinValue || PortNumberMaxValue < nPortNumber)
            {
                oMessages.Add(InvalidMLWatchSettings.NetworkWatchSettingsPortNumberOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateMessageEncodingName(string sEncodingName, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsAvailableEncoding(sEncodingName))
            {
                oMessages.Add(InvalidMLWatchSettings.NetworkWatchSettingsMessageEncodingNameInvalid);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateDataFileEncodingName(string sEncodingName, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsAvailableEncoding(sEncodingName))
            {
                oMessages.Add(InvalidMLWatchSettings.NetworkWatchSettingsDataFileEncodingNameInvalid);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateDataFolderPath(string sFolderPath, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsValidFolderPath(sFolderPath))
            {
                oMessages.Add(InvalidMLWatchSettings.NetworkWatchSettingsDataFolderPathInvalid);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateLayoutFolderPath(string sFolderPath, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (!IsValidFolderPath(sFolderPath))
            {
                oMessages.Add(InvalidMLWatchSettings.NetworkWatchSettingsLayoutFolderPathInvalid);
            }
            return oMessages.Count == 0;
        }

        private static bool IsAvailableEncoding(string sEncodingName)
        {
            // Null or empty is rejected before the search, so FindAvailableEncoding is never asked
            // for it.
            return !string.IsNullOrEmpty(sEncodingName) && FindAvailableEncoding(sEncodingName) != null;
        }

        /// <summary>選べる文字コードを名前で探す: WebName、または設定画面のコンボボックスが値とする表示名 (EncodingName)</summary>
        private static Encoding FindAvailableEncoding(string sEncodingName)
        {
            // WebName is compared ignoring case, so "UTF-8" matches "utf-8". EncodingName must
            // match exactly.
            return GetAvailableEncodings().FirstOrDefault(o => string.Equals(o.WebName, sEncodingName, StringComparison.OrdinalIgnoreCase) || o.EncodingName == sEncodingName);
        }

        /// <summary>空、または長さの範囲内で使えない文字を含まない絶対パス</summary>
        private static bool IsValidFolderPath(string sFolderPath)
        {
            // An empty path counts as valid, so these folders may be left blank.
            if (string.IsNullOrEmpty(sFolderPath))
            {
                return true;
            }
            // IsPathRooted also accepts a path such as "\Data" that has no drive.
            return sFolderPath.Length <= FilePathMaxLength
                && sFolderPath.IndexOfAny(Path.GetInvalidPathChars()) < 0
                && Path.IsPathRooted(sFolderPath);
        }

        public override object Clone()
        {
            // Every field is a string, int or bool, so copying through the properties gives a full
            // copy.
            return new NetworkWatchSettings
            {
                IPAddress = this.IPAddress,
                PortNumber = this.PortNumber,
                MessageEncodingName = this.MessageEncodingName,
                DataFileEncodingName = this.DataFileEncodingName,
                DataFolderPath = this.DataFolderPath,
                LayoutFolderPath = this.LayoutFolderPath,
                CommandFolderPath = this.CommandFolderPath,
                CommandFileRetention = this.CommandFileRetention,
                TransactionLogRetention = this.TransactionLogRetention,
                PrintQueueSize = this.PrintQueueSize,
                IsMultiSessionPrint = this.IsMultiSessionPrint
            };
        }
    }
}
