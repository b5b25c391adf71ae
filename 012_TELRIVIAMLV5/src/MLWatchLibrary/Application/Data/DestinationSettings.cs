using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 監視フォルダの送信先：固定のプリンター、レイアウトの既定プリンター、データの判定キーで選ぶプリンター、固定のクラウドプリンター。
    /// </summary>
    [Serializable]
    public class DestinationSettings : MLDataBase
    {
        /// <summary>
        /// The printer cache is static and shared between threads, so it is read and replaced only
        /// under this lock.
        /// </summary>
        private static readonly object m_oPrinterCaptionsLock = new object();
        private static HashSet<string> m_oPrinterCaptions;

        private EnumDestinationType m_eType = EnumDestinationType.MLFile;
        private string m_sFixedDestination = string.Empty;
        private string m_sFixedCloudPrinterCaption = string.Empty;
        /// <summary>
        /// -1 means no device is chosen. IsExistsCloudPrinterCaption then matches by caption
        /// instead of ID.
        /// </summary>
        private int m_nFixedCloudPrinterDeviceID = -1;
        private GroupFilterItem m_oLastGroupFilter;
        private DataDestinationSettings m_oDataDestinationSettings = new DataDestinationSettings();

        /// <summary>送信先の決め方</summary>
        public EnumDestinationType Type
        {
            get { return m_eType; }
            set { if (m_eType != value) { m_eType = value; NotifyPropertyChanged("Type"); } }
        }

        /// <summary>固定の送信先（プリンターキャプション）</summary>
        public string FixedDestination
        {
            get { return m_sFixedDestination; }
            set { if (m_sFixedDestination != value) { m_sFixedDestination = value; NotifyPropertyChanged("FixedDestination"); } }
        }

        /// <summary>固定のクラウドプリンターの表記（グループ/名前）</summary>
        public string FixedCloudPrinterCaption
        {
            get { return m_sFixedCloudPrinterCaption; }
            set { if (m_sFixedCloudPrinterCaption != value) { m_sFixedCloudPrinterCaption = value; NotifyPropertyChanged("FixedCloudPrinterCaption"); } }
        }

        /// <summary>固定のクラウドプリンターのデバイス ID（-1 は未選択）</summary>
        public int FixedCloudPrinterDeviceID
        {
            get { return m_nFixedCloudPrinterDeviceID; }
            set { if (m_nFixedCloudPrinterDeviceID != value) { m_nFixedCloudPrinterDeviceID = value; NotifyPropertyChanged("FixedCloudPrinterDeviceID"); } }
        }

        /// <summary>クラウドプリンターを選んだ時のグループの絞り込み</summary>
        public GroupFilterItem LastGroupFilter
        {
            get { return m_oLastGroupFilter; }
            set { if (m_oLastGroupFilter != value) { m_oLastGroupFilter = value; NotifyPropertyChanged("LastGroupFilter"); } }
        }

        /// <summary>送信先をデータで決める時の判定キーの位置</summary>
        public DataDestinationSettings DataDestinationSettings
        {
            get { return m_oDataDestinationSettings; }
            set { if (m_oDataDestinationSettings != value) { m_oDataDestinationSettings = value; NotifyPropertyChanged("DataDestinationSettings"); } }
        }

        /// <summary>この送信先を持つ監視フォルダ（相互関係の検証結果の書き込み先）</summary>
        [XmlIgnore]
        internal FolderInfo Owner { get; set; }

        /// <summary>
        /// 複数の監視フォルダにまたがる送信先の検証。結果は持ち主の FolderInfo に DestinationSettingsInterRelationship として記録される。
        /// 並列処理では監視フォルダを送信先のプリンターごとにまとめて一つのスレッドで処理するため、
        /// 送信先が前もって決まらない設定（データ・クラウドプリンター、データで選ぶレイアウトの既定プリンター）は使えず、
        /// まとまりの数は並列数を超えられない。
        /// </summary>
        public void DoValidateDestinationSettingsInterRelationship(EnumOperateEdition OperateEdition, MultiThreadSettings MultiThreadSettings, IList<FolderInfo> FolderInfos)
        {
            // Without an owner there is nowhere to record results, so nothing is cleared or
            // checked.
            if (Owner == null)
            {
                return;
            }
            // Earlier results are cleared first, so they do not linger when multithreading is off
            // or the settings have changed.
            Owner.ClearDestinationInterRelationship();
            if (MultiThreadSettings == null || !MultiThreadSettings.IsEnable)
            {
                return;
            }
            // With these two types the printer is not known until a file is read, so folders
            // cannot be grouped in advance.
            if (m_eType == EnumDestinationType.Data || m_eType == EnumDestinationType.CloudPrinter)
            {
                Owner.AddDestinationInterRelationship(InvalidMLWatchSettings.FolderSettingsFolderInfoDataDestinationOnMultiThread);
            }
            else if (m_eType == EnumDestinationType.MLFile && Owner.MLFileSettingType == EnumMLFileSettingType.Data)
            {
                Owner.AddDestinationInterRelationship(InvalidMLWatchSettings.FolderSettingsFolderInfoDataMLFileDestinationNotFixedOnMultiThread);
            }
            if (FolderInfos != null)
            {
                // Groups are counted across all folders, this one included, with keys compared
                // ignoring case. Three distinct keys with ThreadCount 2 is an error.
                int nGroupCount = FolderInfos.Where(oInfo => oInfo != null && oInfo.DestinationSettings != null)
                    .Select(oInfo => oInfo.GetDestinationGroupKey())
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .Count();
                if (MultiThreadSettings.ThreadCount < nGroupCount)
                {
                    // Each folder that validates records this on its own owner, so every folder in
                    // the set shows the same error.
                    Owner.AddDestinationInterRelationship(InvalidMLWatchSettings.FolderSettingsFolderInfoDestinationGroupOutOfRangeOnMultiThread);
                }
            }
        }

        /// <summary>
        /// プリンターキャプションが、このパソコンにインストールされたプリンターにあるか。
        /// IsRefresh が true の時はプリンターの一覧を読み直し、false の時は前回読んだ一覧を使う（まだ無ければ読む）。
        /// </summary>
        public static bool IsExistsPrinterCaption(string PrinterCaption, bool IsRefresh)
        {
            if (string.IsNullOrEmpty(PrinterCaption))
            {
                return false;
            }
            lock (m_oPrinterCaptionsLock)
            {
                // The list is read again only on request or on first use. The cache is swapped
                // only after a complete read.
                if (IsRefresh || m_oPrinterCaptions == null)
                {
                    // Printer names are matched ignoring case.
                    var oCaptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    try
                    {
                        foreach (string sPrinter in PrinterSettings.InstalledPrinters)
                        {
                            oCaptions.Add(sPrinter);
                        }
                    }
                    catch (Exception)
                    {
                        // 印刷スプーラーが動いていない時は、登録されたプリンターは無いものとする
                    }
                    // If the read fails, the empty set is cached as well. Later calls report no
                    // printers until one asks for a refresh.
                    m_oPrinterCaptions = oCaptions;
                }
                return m_oPrinterCaptions.Contains(PrinterCaption);
            }
        }

        /// <summary>
        /// クラウドプリンターの一覧に、デバイス ID（-1 の時は表記）が合うプリンターがあるか。
        /// あれば CloudPrinterCaption を今の表記（グループ/名前）に置き換える。
        /// </summary>
        public static bool IsExistsCloudPrinterCaption(ref string CloudPrinterCaption, int CloudPrinterDeviceID)
        {
            ArrayOfCloudPrinterItem oItems;
            try
            {
                // If the cloud printer list cannot be read, the printer counts as not found.
                oItems = ArrayOfCloudPrinterItem.Create();
            }
            catch (Exception)
            {
                return false;
            }
            if (oItems == null)
            {
                return false;
            }
            // A ref parameter cannot be captured in a lambda, so the caption is copied to a local
            // first.
            string sCaption = CloudPrinterCaption;
            // Items with a negative DeviceId are skipped. A valid ID matches by ID alone, ignoring
            // the caption; only when the ID is -1 is the caption compared.
            CloudPrinterItem oFound = oItems.FirstOrDefault(oItem => oItem != null && oItem.DeviceId >= 0
                && (CloudPrinterDeviceID >= 0
                    ? oItem.DeviceId == CloudPrinterDeviceID
                    : Controller.GetCloudPrinterCaption(oItem.PrinterName, oItem.GroupName) == sCaption));
            if (oFound == null)
            {
                return false;
            }
            // The caller's caption is changed only on success. It then shows the current group and
            // name, even if the printer was renamed since it was chosen.
            CloudPrinterCaption = Controller.GetCloudPrinterCaption(oFound.PrinterName, oFound.GroupName);
            return true;
        }

        public override object Clone()
        {
            return new DestinationSettings
            {
                Type = m_eType,
                FixedDestination = m_sFixedDestination,
                FixedCloudPrinterCaption = m_sFixedCloudPrinterCaption,
                FixedCloudPrinterDeviceID = m_nFixedCloudPrinterDeviceID,
                LastGroupFilter = m_oLastGroupFilter != null ? (GroupFilterItem)m_oLastGroupFilter.Clone() : null,
                DataDestinationSettings = m_oDataDestinationSettings != null ? (DataDestinationSettings)m_oDataDestinationSettings.Clone() : null
            };
        }
    }
}
