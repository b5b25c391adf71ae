using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Data
{
    /// <summary>
    /// ネットワーク印刷のトランザクションログ（1レコードの処理結果）。
    /// <para>
    /// 識別番号・レコード番号ごとに1ファイル（XML）で保存し、GetStatus / GetCommand の要求で読み出す。
    /// ファイル名は「識別番号(16進8桁)_機能(0:出力 1:コマンド作成)_レコード番号(10桁)_レコード数.mltlog」。
    /// </para>
    /// </summary>
    public class TransactionLog
    {
        #region 定数
        private static class Const
        {
            public const string Extension = ".mltlog";
            /// <summary>
            /// Used with InvariantCulture, so '/' and ':' stay fixed whatever the local date
            /// settings are.
            /// </summary>
            public const string DateFormat = "yyyy/MM/dd";
            public const string TimeFormat = "HH:mm:ss";

            /// <summary>機能の文字列（添字がファイル名の機能番号）</summary>
            public static readonly string[] OperateKinds = { "OP", "MC" };
        }

        /// <summary>
        /// トランザクションログの保存フォルダ
        /// </summary>
        public static string FolderPath
        {
            // Recomputed on every call from CommonDataFolder.
            get { return Path.Combine(Common.App.ManagerBase.CommonDataFolder, "MLWatch", "TransactionLog"); }
        }
        #endregion

        #region 生成
        /// <summary>XML 読み込み用</summary>
        public TransactionLog()
        {
            // XmlSerializer calls this constructor before reading, so string elements missing from
            // the file stay empty rather than null.
            this.Type = string.Empty;
            this.ID = string.Empty;
            this.Message = string.Empty;
            this.Command = string.Empty;
            this.CommandType = string.Empty;
            this.Date = string.Empty;
            this.Time = string.Empty;
        }

        /// <param name="Type">機能の文字列（"OP":出力、"MC":コマンド作成）</param>
        /// <param name="ID">識別番号</param>
        /// <param name="RecordNo">レコード番号（1から）</param>
        public TransactionLog(string Type, uint ID, int RecordNo)
            : this()
        {
            this.Type = Type;
            this.UniqueID = ID;
            // "X" has no padding, while file names use X8: ID 0x1A2B is stored as "1A2B" but named
            // "00001A2B".
            this.ID = ID.ToString("X");
            this.RecordNo = RecordNo;
            SetDateTime(DateTime.Now);
        }
        #endregion

        #region プロパティ
        /// <summary>機能の文字列</summary>
        public string Type { get; set; }

        /// <summary>識別番号（16進数の文字列）</summary>
        public string ID { get; set; }

        /// <summary>識別番号</summary>
        public uint UniqueID { get; set; }

        /// <summary>レコード番号</summary>
        public int RecordNo { get; set; }

        /// <summary>レスポンスコード</summary>
        public int ResponseCode { get; set; }

        /// <summary>レスポンスメッセージ</summary>
        public string Message { get; set; }

        /// <summary>作成したコマンド（Base64）</summary>
        public string Command { get; set; }

        /// <summary>作成したコマンドの種類</summary>
        public string CommandType { get; set; }

        /// <summary>処理日</summary>
        public string Date { get; set; }

        /// <summary>処理時刻</summary>
        public string Time { get; set; }

        /// <summary>成功したか</summary>
        [XmlIgnore]
        public bool IsSuccess
        {
            get { return this.ResponseCode == Response.ResponseCode.Success; }
        }
        #endregion

        #region メソッド
        /// <summary>処理日時を設定する</summary>
        public void SetDateTime(DateTime dtDateTime)
        {
            this.Date = dtDateTime.ToString(Const.DateFormat, CultureInfo.InvariantCulture);
            this.Time = dtDateTime.ToString(Const.TimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>ログを保存する</summary>
        /// <param name="RecordCount">この識別番号のレコード数</param>
        public void Save(int RecordCount)
        {
            Directory.CreateDirectory(FolderPath);
            // A Type that is not in OperateKinds is saved as kind 0. The record count is part of
            // the name, so Load must be given the same count.
            string sPath = GetFilePath(this.UniqueID, GetOperateKind(this.Type), this.RecordNo, RecordCount);
            // FileMode.Create overwrites an earlier log for the same ID, kind, record and count.
            using (var oStream = new FileStream(sPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                new XmlSerializer(typeof(TransactionLog)).Serialize(oStream, this);
            }
        }

        /// <summary>識別番号のログファイル</summary>
        public static string[] GetFiles(uint ID)
        {
            if (!Directory.Exists(FolderPath))
            {
                return new string[0];
            }
            // The pattern is "{ID:X8}_*.mltlog". Because the record number is zero-padded to 10
            // digits, sorting by name puts kind 0 before kind 1 and, within a kind, orders by
            // record number.
            return Directory.GetFiles(FolderPath, string.Format("{0:X8}_*{1}", ID, Const.Extension), SearchOption.TopDirectoryOnly)
                .OrderBy(sPath => sPath, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        /// <summary>ログファイル名を解析する</summary>
        public static bool TryParseFileName(string FilePath, out uint UniqueID, out int OperateKind, out int RecordCount)
        {
            UniqueID = 0;
            OperateKind = 0;
            RecordCount = 0;
            // A name has exactly four parts: hex ID, kind, record number and record count. Any
            // other count fails.
            string[] sParts = Path.GetFileNameWithoutExtension(FilePath).Split('_');
            int nRecordNo;
            // The record number must parse but is not returned.
            return sParts.Length == 4
                && uint.TryParse(sParts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out UniqueID)
                && int.TryParse(sParts[1], out OperateKind)
                && int.TryParse(sParts[2], out nRecordNo)
                && int.TryParse(sParts[3], out RecordCount);
        }

        /// <summary>レコードのログがあるか</summary>
        public static bool Exists(uint ID, int RecordNo, int RecordCount)
        {
            return FindFile(ID, RecordNo, RecordCount) != null;
        }

        /// <summary>レコードのログを読み込む</summary>
        /// <exception cref="FileNotFoundException">ログがない場合</exception>
        public static TransactionLog Load(uint ID, int RecordNo, int RecordCount)
        {
            string sPath = FindFile(ID, RecordNo, RecordCount);
            if (sPath == null)
            {
                // The message carries only the ID and the record number, not the kind or the
                // count.
                throw new FileNotFoundException(string.Format("{0:X8}_{1:D10}", ID, RecordNo));
            }
            using (var oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (TransactionLog)new XmlSerializer(typeof(TransactionLog)).Deserialize(oStream);
            }
        }

        /// <summary>
        /// 保持日数を過ぎたログを削除する（失敗したファイルはインシデントに記録して続ける）
        /// </summary>
        public static void DeleteFiles(CancellationToken StopToken, Incident.Controller IncidentController, NetworkWatchSettings NetworkWatchSettings)
        {
            try
            {
                if (!Directory.Exists(FolderPath))
                {
                    return;
                }
                // Only top-level .mltlog files are considered.
                foreach (string sFilePath in Directory.GetFiles(FolderPath, "*" + Const.Extension, SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        // Stop is checked per file inside the try block, so a stop ends the whole
                        // run without an incident.
                        if (StopToken.IsCancellationRequested)
                        {
                            return;
                        }
                        // Age is taken from the creation time, not the last write time. Files
                        // whose age is at most TransactionLogRetention days are kept.
                        if ((DateTime.Now - File.GetCreationTime(sFilePath)).TotalDays <= NetworkWatchSettings.TransactionLogRetention)
                        {
                            continue;
                        }
                        File.Delete(sFilePath);
                    }
                    catch (Exception exception)
                    {
                        // The incident carries only the exception, not the file path, and the loop
                        // continues.
                        IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchTransaactionLogDeleteFailed, new object[] { exception });
                    }
                }
            }
            catch (Exception exception)
            {
                IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchTransaactionLogDeleteFailed, new object[] { exception });
            }
        }

        private static string FindFile(uint ID, int RecordNo, int RecordCount)
        {
            // Kinds are tried in OperateKinds order, and the first existing file wins. A record is
            // therefore expected under only one kind.
            foreach (int nOperateKind in Enumerable.Range(0, Const.OperateKinds.Length))
            {
                string sPath = GetFilePath(ID, nOperateKind, RecordNo, RecordCount);
                if (File.Exists(sPath))
                {
                    return sPath;
                }
            }
            return null;
        }

        private static string GetFilePath(uint ID, int OperateKind, int RecordNo, int RecordCount)
        {
            // For example, ID 42, kind 1, record 5 and count 10 give
            // "0000002A_1_0000000005_10.mltlog".
            return Path.Combine(FolderPath, string.Format("{0:X8}_{1}_{2:D10}_{3}{4}", ID, OperateKind, RecordNo, RecordCount, Const.Extension));
        }

        private static int GetOperateKind(string sType)
        {
            // Array.IndexOf returns -1 for an unknown type, and Math.Max turns that into kind 0.
            return Math.Max(0, Array.IndexOf(Const.OperateKinds, sType));
        }
        #endregion
    }
}
