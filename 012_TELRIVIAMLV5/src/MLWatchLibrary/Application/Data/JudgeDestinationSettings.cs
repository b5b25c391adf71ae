using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 送信先の振り分け：データの判定キーごとの送信先（プリンター、またはクラウドプリンター）
    /// </summary>
    [Serializable]
    public class JudgeDestinationSettings : MLWatchDataBase
    {
        /// <summary>フォルダ監視の拡張が使えるエディションで、確認の上で広げられる登録数</summary>
        public const int JudgeDestinationInfoExtendedMaxCount = 1000;
        /// <summary>フォルダ監視の拡張が使えるエディションで、確認なしに登録できる数</summary>
        public const int JudgeDestinationInfoExtendedOldMaxCount = 100;
        /// <summary>それ以外のエディションで登録できる数</summary>
        public const int JudgeDestinationInfoStandardMaxCount = 10;

        private ArrayOfJudgeDestinationInfo m_oJudgeDestinationInfos = new ArrayOfJudgeDestinationInfo();
        private CompareOption m_oCompareOption = new CompareOption();
        private bool m_bIsMaxCountExtended;
        private bool m_bIsEnableOnlineLicense;

        /// <summary>振り分けの一覧</summary>
        public ArrayOfJudgeDestinationInfo JudgeDestinationInfos
        {
            get { return m_oJudgeDestinationInfos; }
            set { SetValue(ref m_oJudgeDestinationInfos, value); }
        }

        /// <summary>判定キーの比べ方</summary>
        public CompareOption CompareOption
        {
            get { return m_oCompareOption; }
            set { SetValue(ref m_oCompareOption, value); }
        }

        /// <summary>登録数の上限を広げることに同意したか</summary>
        public bool IsMaxCountExtended
        {
            get { return m_bIsMaxCountExtended; }
            set { SetValue(ref m_bIsMaxCountExtended, value); }
        }

        /// <summary>クラウドプリンターを使えるライセンスか（保存しない）</summary>
        [XmlIgnore]
        public bool IsEnableOnlineLicense
        {
            get { return m_bIsEnableOnlineLicense; }
            set { SetValue(ref m_bIsEnableOnlineLicense, value); }
        }

        /// <summary>登録できる数（上限を広げた時の値）</summary>
        public int GetJudgeDestinationInfoValidatioinMaxCount(EnumOperateEdition OperateEdition)
        {
            return AuthenticateBase.IsAvailableFolderWatchExtended(OperateEdition) ? JudgeDestinationInfoExtendedMaxCount : JudgeDestinationInfoStandardMaxCount;
        }

        /// <summary>確認なしに登録できる数</summary>
        public static int GetJudgeDestinationInfoValidatioinOldMaxCount(EnumOperateEdition OperateEdition)
        {
            return AuthenticateBase.IsAvailableFolderWatchExtended(OperateEdition) ? JudgeDestinationInfoExtendedOldMaxCount : JudgeDestinationInfoStandardMaxCount;
        }

        /// <summary>
        /// 判定キーに合う振り分けの送信先（一覧の先頭から探す）。送信先がクラウドプリンターの印なら IsCloudPrint が true。
        /// </summary>
        public bool Judge(string JudgeKey, out string PrinterCaption, out bool IsCloudPrint)
        {
            PrinterCaption = string.Empty;
            IsCloudPrint = false;
            JudgeDestinationInfo oFound = Find(JudgeKey);
            if (oFound == null)
            {
                return false;
            }
            // A null caption is returned as an empty string.
            PrinterCaption = oFound.PrinterCaption ?? string.Empty;
            IsCloudPrint = oFound.IsCloudPrinter;
            return true;
        }

        /// <summary>判定キーに合う振り分けのクラウドプリンターの表記とデバイス ID</summary>
        public bool GetCloudPrinterCaption(string JudgeKey, out string CloudPrinterCaption, out int CloudPrinterDeviceID)
        {
            CloudPrinterCaption = string.Empty;
            // -1 is returned when nothing matches, the same value as "not selected".
            CloudPrinterDeviceID = -1;
            JudgeDestinationInfo oFound = Find(JudgeKey);
            // A matching entry without a cloud printer caption also returns false.
            if (oFound == null || string.IsNullOrEmpty(oFound.CloudPrinterCaption))
            {
                return false;
            }
            CloudPrinterCaption = oFound.CloudPrinterCaption;
            CloudPrinterDeviceID = oFound.CloudPrinterDeviceID;
            return true;
        }

        /// <summary>振り分けをすべて検証する</summary>
        public bool DoValidate(EnumOperateEdition OperateEdition, bool IsEnableOnlineLicense)
        {
            ClearInvalidMessage();
            // The flag is kept on the settings object, but it is not saved.
            this.IsEnableOnlineLicense = IsEnableOnlineLicense;
            if (m_oJudgeDestinationInfos == null)
            {
                return true;
            }
            List<JudgeDestinationInfo> oInfos = m_oJudgeDestinationInfos.Where(oInfo => oInfo != null).ToList();
            // Without the extended-limit agreement, the extended edition allows 100 and others 10.
            // With the agreement, the extended edition allows 1000; other editions stay at 10.
            int nMaxCount = m_bIsMaxCountExtended
                ? GetJudgeDestinationInfoValidatioinMaxCount(OperateEdition)
                : GetJudgeDestinationInfoValidatioinOldMaxCount(OperateEdition);
            if (nMaxCount < oInfos.Count)
            {
                AddInvalidMessage(InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoCountOutOfRange);
            }
            for (int i = 0; i < oInfos.Count; i++)
            {
                // Each entry's DoValidate reads its own license flag, so the flag is copied in
                // before validating.
                oInfos[i].IsEnableOnlineLicense = IsEnableOnlineLicense;
                if (!oInfos[i].DoValidate())
                {
                    // The number counts only non-null entries.
                    AddInvalidMessage(InvalidText.Format(InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfo, i + 1));
                    AddInvalidMessage(oInfos[i].GetInvalidMessage());
                }
            }
            return IsValid;
        }

        private JudgeDestinationInfo Find(string JudgeKey)
        {
            if (m_oJudgeDestinationInfos == null)
            {
                return null;
            }
            // A missing CompareOption falls back to default comparison.
            CompareOption oOption = m_oCompareOption ?? new CompareOption();
            // The first match in list order wins, so earlier entries take priority when keys
            // overlap.
            return m_oJudgeDestinationInfos.FirstOrDefault(oInfo => oInfo != null && oOption.IsMatch(oInfo.Key, JudgeKey));
        }

        public override object Clone()
        {
            return new JudgeDestinationSettings
            {
                JudgeDestinationInfos = m_oJudgeDestinationInfos != null ? (ArrayOfJudgeDestinationInfo)m_oJudgeDestinationInfos.Clone() : null,
                CompareOption = m_oCompareOption != null ? (CompareOption)m_oCompareOption.Clone() : null,
                IsMaxCountExtended = m_bIsMaxCountExtended,
                IsEnableOnlineLicense = m_bIsEnableOnlineLicense
            };
        }
    }

    /// <summary>
    /// 送信先の振り分けの一覧
    /// </summary>
    [Serializable]
    public class ArrayOfJudgeDestinationInfo : MLDataCollectionBase<JudgeDestinationInfo>
    {
        /// <summary>各振り分けを検証する（結果は各振り分けが持つ）</summary>
        public bool DoValidate(bool IsEnableOnlineLicense)
        {
            // Every non-null entry is validated even after one fails, because &= does not
            // short-circuit. The count limit is not checked here.
            bool bResult = true;
            foreach (JudgeDestinationInfo oInfo in this)
            {
                if (oInfo == null)
                {
                    continue;
                }
                oInfo.IsEnableOnlineLicense = IsEnableOnlineLicense;
                // The license flag is set on each entry before its validation, which reads it.
                bResult &= oInfo.DoValidate();
            }
            return bResult;
        }

        public override object Clone()
        {
            var oClone = new ArrayOfJudgeDestinationInfo();
            foreach (JudgeDestinationInfo oInfo in this)
            {
                // Null entries are kept so positions stay the same as in the original.
                oClone.Add(oInfo != null ? (JudgeDestinationInfo)oInfo.Clone() : null);
            }
            return oClone;
        }
    }

    /// <summary>
    /// 送信先の振り分け一件：判定キーと、プリンターキャプション（またはクラウドプリンターの印とクラウドプリンター）
    /// </summary>
    [Serializable]
    public class JudgeDestinationInfo : MLWatchValidatableDataBase<JudgeDestinationInfo, JudgeDestinationInfo.EnumValidateType>
    {
        /// <summary>判定キーの最大文字数</summary>
        public const int KeyMaxLength = 255;
        /// <summary>判定キーのプロパティ名</summary>
        public const string KeyPropertyName = "Key";
        /// <summary>プリンターキャプションのプロパティ名</summary>
        public const string PrinterCaptionPropertyName = "PrinterCaption";
        /// <summary>クラウドプリンターの表記のプロパティ名</summary>
        public const string CloudPrinterCaptionPropertyName = "CloudPrinterCaption";

        /// <summary>検証の種類</summary>
        public enum EnumValidateType
        {
            Key,
            PrinterCaption,
            CloudPrinterCaption,
        }

        private string m_sKey = string.Empty;
        private string m_sPrinterCaption = string.Empty;
        private string m_sCloudPrinterCaption = string.Empty;
        /// <summary>
        /// -1 marks no cloud printer selected.
        /// </summary>
        private int m_nCloudPrinterDeviceID = -1;
        private GroupFilterItem m_oLastGroupFilter;
        private bool m_bIsOnline;
        private bool m_bIsEnableOnlineLicense;

        /// <summary>判定キー</summary>
        public string Key
        {
            get { return m_sKey; }
            set { if (m_sKey != value) { m_sKey = value; NotifyPropertyChanged(KeyPropertyName); } }
        }

        /// <summary>プリンターキャプション（クラウドプリンターへ送る時は DestinationCaption.DestinationCloudPrinter）</summary>
        public string PrinterCaption
        {
            get { return m_sPrinterCaption; }
            set { if (m_sPrinterCaption != value) { m_sPrinterCaption = value; NotifyPropertyChanged(PrinterCaptionPropertyName); } }
        }

        /// <summary>クラウドプリンターの表記（グループ/名前）</summary>
        public string CloudPrinterCaption
        {
            get { return m_sCloudPrinterCaption; }
            set { if (m_sCloudPrinterCaption != value) { m_sCloudPrinterCaption = value; NotifyPropertyChanged(CloudPrinterCaptionPropertyName); } }
        }

        /// <summary>クラウドプリンターのデバイス ID（-1 は未選択）</summary>
        public int CloudPrinterDeviceID
        {
            get { return m_nCloudPrinterDeviceID; }
            set { if (m_nCloudPrinterDeviceID != value) { m_nCloudPrinterDeviceID = value; NotifyPropertyChanged("CloudPrinterDeviceID"); } }
        }

        /// <summary>クラウドプリンターを選んだ時のグループの絞り込み</summary>
        public GroupFilterItem LastGroupFilter
        {
            get { return m_oLastGroupFilter; }
            set { if (m_oLastGroupFilter != value) { m_oLastGroupFilter = value; NotifyPropertyChanged("LastGroupFilter"); } }
        }

        /// <summary>サーバーにつながっているか（クラウドプリンターの有無を確かめられるか、保存しない）</summary>
        [XmlIgnore]
        public bool IsOnline
        {
            get { return m_bIsOnline; }
            // No change notification is raised for this runtime-only value.
            set { m_bIsOnline = value; }
        }

        /// <summary>クラウドプリンターを使えるライセンスか（保存しない）</summary>
        [XmlIgnore]
        public bool IsEnableOnlineLicense
        {
            get { return m_bIsEnableOnlineLicense; }
            set { m_bIsEnableOnlineLicense = value; }
        }

        /// <summary>送信先がクラウドプリンターの印か</summary>
        [XmlIgnore]
        public bool IsCloudPrinter
        {
            // The marker caption must match exactly, with a case-sensitive ordinal comparison.
            get { return m_sPrinterCaption != null && m_sPrinterCaption.Equals(DestinationCaption.DestinationCloudPrinter); }
        }

        /// <summary>判定キーと送信先を検証する</summary>
        public bool DoValidate()
        {
            ClearValidationInfos();
            // An empty key and a key over 255 characters are reported separately; only one of the
            // two applies.
            if (string.IsNullOrEmpty(m_sKey))
            {
                AddValidationInfo(EnumValidateType.Key, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoKeyEmpty);
            }
            else if (KeyMaxLength < m_sKey.Length)
            {
                AddValidationInfo(EnumValidateType.Key, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoKeyOutOfRange);
            }

            // The cloud printer marker is checked in order: license, then caption and device ID,
            // then existence. Existence is only checked while online; offline, a selected caption
            // and ID are accepted.
            if (IsCloudPrinter)
            {
                if (!m_bIsEnableOnlineLicense)
                {
                    // A missing license is reported against the PrinterCaption column, not the
                    // cloud printer column.
                    AddValidationInfo(EnumValidateType.PrinterCaption, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoPrinterCaptionNotFound);
                }
                else if (string.IsNullOrEmpty(m_sCloudPrinterCaption) || m_nCloudPrinterDeviceID < 0)
                {
                    AddValidationInfo(EnumValidateType.CloudPrinterCaption, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoCloudPrinterCaptionNotFound);
                }
                else if (m_bIsOnline)
                {
                    string sCaption = m_sCloudPrinterCaption;
                    // A local copy is passed, so anything the call writes back does not change the
                    // stored caption.
                    if (!DestinationSettings.IsExistsCloudPrinterCaption(ref sCaption, m_nCloudPrinterDeviceID))
                    {
                        AddValidationInfo(EnumValidateType.CloudPrinterCaption, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoCloudPrinterCaptionNotFound);
                    }
                }
            }
            else if (!DestinationSettings.IsExistsPrinterCaption(m_sPrinterCaption, true))
            {
                AddValidationInfo(EnumValidateType.PrinterCaption, InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoPrinterCaptionNotFound);
            }
            return !HasInvalidData();
        }

        /// <summary>保存する値だけを持つ複製</summary>
        public JudgeDestinationInfo GetData()
        {
            // The copy is always the base type and leaves out IsOnline and validation results.
            return new JudgeDestinationInfo
            {
                Key = m_sKey,
                PrinterCaption = m_sPrinterCaption,
                CloudPrinterCaption = m_sCloudPrinterCaption,
                CloudPrinterDeviceID = m_nCloudPrinterDeviceID,
                LastGroupFilter = m_oLastGroupFilter != null ? (GroupFilterItem)m_oLastGroupFilter.Clone() : null,
                IsEnableOnlineLicense = m_bIsEnableOnlineLicense,
            };
        }

        public override object Clone()
        {
            // 派生クラス（画面の行）でも同じ型の複製になるよう、実際の型で作る
            var oClone = (JudgeDestinationInfo)Activator.CreateInstance(GetType(), true);
            oClone.Key = m_sKey;
            oClone.PrinterCaption = m_sPrinterCaption;
            oClone.CloudPrinterCaption = m_sCloudPrinterCaption;
            oClone.CloudPrinterDeviceID = m_nCloudPrinterDeviceID;
            oClone.LastGroupFilter = m_oLastGroupFilter != null ? (GroupFilterItem)m_oLastGroupFilter.Clone() : null;
            oClone.IsOnline = m_bIsOnline;
            oClone.IsEnableOnlineLicense = m_bIsEnableOnlineLicense;
            oClone.CopyValidationInfos(this);
            return oClone;
        }
    }
}
