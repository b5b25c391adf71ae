using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 印刷履歴の保存先と保持期間
    /// </summary>
    /// <remarks>
    /// 履歴ファイルは種類ごとのフォルダに 1 日 1 ファイル（yyyyMMdd.csv）で置く。
    /// 保持期間が有効な種類は、基準日から保持日数より前の日付のファイルが期限切れになる。
    /// </remarks>
    public class PrintHistory : MLDataBase
    {
        #region 定数

        private static class Const
        {
            public const string DateFormat = "yyyyMMdd";
            public const string Extension = ".csv";
            /// <summary>
            /// This default applies only once retention is enabled for a history type.
            /// </summary>
            public const int DefaultRetentionDays = 365;
            public static readonly string HistoryFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6", "Histories");
        }

        #endregion

        #region フィールド

        /// <summary>
        /// By default each history type gets its own subfolder under the common Histories folder.
        /// The saved settings can point a type elsewhere.
        /// </summary>
        private string m_sLayoutFolder = Path.Combine(Const.HistoryFolder, "Layout");
        private string m_sSortFolder = Path.Combine(Const.HistoryFolder, "Sort");
        private string m_sSequenceFolder = Path.Combine(Const.HistoryFolder, "Sequence");
        /// <summary>
        /// Retention is off by default, so GetHistories returns every dated file until it is
        /// enabled.
        /// </summary>
        private bool m_bIsEnableLayoutRetention;
        private bool m_bIsEnableSortRetention;
        private bool m_bIsEnableSequenceRetention;
        private int m_nLayoutRetentionDays = Const.DefaultRetentionDays;
        private int m_nSortRetentionDays = Const.DefaultRetentionDays;
        private int m_nSequenceRetentionDays = Const.DefaultRetentionDays;

        #endregion

        #region プロパティ

        public string LayoutFolder
        {
            get { return m_sLayoutFolder; }
            set { if (m_sLayoutFolder != value) { m_sLayoutFolder = value; base.NotifyPropertyChanged("LayoutFolder"); } }
        }

        public string SortFolder
        {
            get { return m_sSortFolder; }
            set { if (m_sSortFolder != value) { m_sSortFolder = value; base.NotifyPropertyChanged("SortFolder"); } }
        }

        public string SequenceFolder
        {
            get { return m_sSequenceFolder; }
            set { if (m_sSequenceFolder != value) { m_sSequenceFolder = value; base.NotifyPropertyChanged("SequenceFolder"); } }
        }

        public bool IsEnableLayoutRetention
        {
            get { return m_bIsEnableLayoutRetention; }
            set { if (m_bIsEnableLayoutRetention != value) { m_bIsEnableLayoutRetention = value; base.NotifyPropertyChanged("IsEnableLayoutRetention"); } }
        }

        public bool IsEnableSortRetention
        {
            get { return m_bIsEnableSortRetention; }
            set { if (m_bIsEnableSortRetention != value) { m_bIsEnableSortRetention = value; base.NotifyPropertyChanged("IsEnableSortRetention"); } }
        }

        public bool IsEnableSequenceRetention
        {
            get { return m_bIsEnableSequenceRetention; }
            set { if (m_bIsEnableSequenceRetention != value) { m_bIsEnableSequenceRetention = value; base.NotifyPropertyChanged("IsEnableSequenceRetention"); } }
        }

        public int LayoutRetentionDays
        {
            get { return m_nLayoutRetentionDays; }
            set { if (m_nLayoutRetentionDays != value) { m_nLayoutRetentionDays = value; base.NotifyPropertyChanged("LayoutRetentionDays"); } }
        }

        public int SortRetentionDays
        {
            get { return m_nSortRetentionDays; }
            set { if (m_nSortRetentionDays != value) { m_nSortRetentionDays = value; base.NotifyPropertyChanged("SortRetentionDays"); } }
        }

        public int SequenceRetentionDays
        {
            get { return m_nSequenceRetentionDays; }
            set { if (m_nSequenceRetentionDays != value) { m_nSequenceRetentionDays = value; base.NotifyPropertyChanged("SequenceRetentionDays"); } }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 指定日時のレイアウト印刷履歴ファイルのパス
        /// </summary>
        public string GetLayoutHistory(DateTime dtTime)
        {
            return GetHistory(m_sLayoutFolder, dtTime);
        }

        public string GetSortHistory(DateTime dtTime)
        {
            return GetHistory(m_sSortFolder, dtTime);
        }

        public string GetSequenceHistory(DateTime dtTime)
        {
            return GetHistory(m_sSequenceFolder, dtTime);
        }

        /// <summary>
        /// レイアウト印刷履歴ファイルの一覧（保持期間が有効なら期限切れのもののみ）
        /// </summary>
        /// <param name="bIsAddPath">呼び出し元の区別のみ。どちらでもフルパスを返す（印刷時の削除も履歴画面のバックアップ・クリアもパスとして使う）</param>
        /// <param name="dtBase">基準日時</param>
        public string[] GetLayoutHistories(bool bIsAddPath, DateTime dtBase)
        {
            return GetHistories(m_sLayoutFolder, m_bIsEnableLayoutRetention, m_nLayoutRetentionDays, dtBase);
        }

        public string[] GetSortHistories(bool bIsAddPath, DateTime dtBase)
        {
            return GetHistories(m_sSortFolder, m_bIsEnableSortRetention, m_nSortRetentionDays, dtBase);
        }

        public string[] GetSequenceHistories(bool bIsAddPath, DateTime dtBase)
        {
            return GetHistories(m_sSequenceFolder, m_bIsEnableSequenceRetention, m_nSequenceRetentionDays, dtBase);
        }

        private static string GetHistory(string sFolder, DateTime dtTime)
        {
            // Only the date names the file, so every time on the same local day maps to the same
            // yyyyMMdd.csv.
            return Path.Combine(sFolder, dtTime.ToString(Const.DateFormat, CultureInfo.InvariantCulture) + Const.Extension);
        }

        private static string[] GetHistories(string sFolder, bool bIsRetention, int nRetentionDays, DateTime dtBase)
        {
            // A folder that is unset or missing gives an empty array rather than an exception.
            if (string.IsNullOrEmpty(sFolder) || !Directory.Exists(sFolder))
            {
                return new string[0];
            }
            // Negative days count as 0. Example: a base time of 15:30 with 365 days gives midnight
            // of the day 365 days before the base date. A file dated that day is kept, and the day
            // before it is expired.
            DateTime dtLimit = dtBase.Date.AddDays(-Math.Max(nRetentionDays, 0));
            List<string> arrHistory = new List<string>();
            foreach (string sPath in Directory.GetFiles(sFolder, "*" + Const.Extension))
            {
                DateTime dtDate;
                // Files whose name without extension is not exactly a yyyyMMdd date are ignored.
                if (!DateTime.TryParseExact(Path.GetFileNameWithoutExtension(sPath), Const.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate))
                {
                    continue;
                }
                // With retention on, only files strictly older than the limit are returned. With
                // it off, every dated file is returned.
                if (bIsRetention && dtDate >= dtLimit)
                {
                    continue;
                }
                arrHistory.Add(sPath);
            }
            // yyyyMMdd names sort lexically in date order, so the result is oldest first.
            return arrHistory.OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public override object Clone()
        {
            // A memberwise copy is a full copy here, because every field is a string, bool or int.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
