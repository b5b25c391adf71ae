using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 監視フォルダ一件の設定：監視するフォルダとデータファイル名、使うレイアウト（固定・データで判定）、送信先、印刷の指定。
    /// </summary>
    [Serializable]
    public class FolderInfo : MLWatchValidatableDataBase<FolderInfo, FolderInfo.EnumValidateType>
    {
        /// <summary>パスの最大文字数</summary>
        public const int FilePathMaxLength = 248;
        /// <summary>データファイル名の最大文字数</summary>
        public const int DataFileNameMaxLength = 255;

        /// <summary>検証の種類（画面の列に対応する）</summary>
        public enum EnumValidateType
        {
            FolderPath,
            DataFileName,
            DataFileNameInterrelationship,
            MLFileSettingTypeData,
            MLFileSettingTypeFixed,
            MLFilePath,
            MLFilePathInterrelationship,
            DestinationSettingsInterRelationship,
        }

        private string m_sFolderPath = string.Empty;
        private string m_sDataFileName = "*.*";
        private EnumMLFileSettingType m_eMLFileSettingType = EnumMLFileSettingType.Fixed;
        private string m_sMLFilePath = string.Empty;
        [NonSerialized]
        private MLFile m_oMLFile;
        private bool m_bIsLoadedMLFile;
        private DataMLFileSettings m_oDataMLFileSettings = new DataMLFileSettings();
        private DestinationSettings m_oDestinationSettings;
        private bool m_bIsEjectCutLastRecord;
        private EnumEjectCutLastRecord m_eEjectCutLastRecord = EnumEjectCutLastRecord.None;
        private EnumDividePrintJob m_eDividePrintJob = EnumDividePrintJob.Layout;
        [NonSerialized]
        private readonly List<ValidationInformation> m_oDestinationInterInfos = new List<ValidationInformation>();

        public FolderInfo()
        {
            // The property setter is used rather than the field, so Owner is set on the initial
            // instance.
            DestinationSettings = new DestinationSettings();
        }

        /// <summary>監視するフォルダ</summary>
        public string FolderPath
        {
            get { return m_sFolderPath; }
            set { if (m_sFolderPath != value) { m_sFolderPath = value; NotifyPropertyChanged("FolderPath"); } }
        }

        /// <summary>データファイル名（ワイルドカード可）</summary>
        public string DataFileName
        {
            get { return m_sDataFileName; }
            set { if (m_sDataFileName != value) { m_sDataFileName = value; NotifyPropertyChanged("DataFileName"); } }
        }

        /// <summary>レイアウトの決め方（固定・データで判定）</summary>
        public EnumMLFileSettingType MLFileSettingType
        {
            get { return m_eMLFileSettingType; }
            set { if (m_eMLFileSettingType != value) { m_eMLFileSettingType = value; NotifyPropertyChanged("MLFileSettingType"); } }
        }

        /// <summary>固定のレイアウトのパス</summary>
        public string MLFilePath
        {
            get { return m_sMLFilePath; }
            set
            {
                if (m_sMLFilePath != value)
                {
                    m_sMLFilePath = value;
                    // The loaded MLFile is left in place, but the flag tells callers it no longer
                    // matches the path until the next DoValidate.
                    m_bIsLoadedMLFile = false;
                    NotifyPropertyChanged("MLFilePath");
                }
            }
        }

        /// <summary>読み込んだレイアウト（データで判定する時は直前のレコードで選んだもの）</summary>
        [XmlIgnore]
        public MLFile MLFile
        {
            get { return m_oMLFile; }
            set
            {
                if (m_oMLFile != value)
                {
                    m_oMLFile = value;
                    // Assigning null clears the loaded flag; any other layout sets it.
                    m_bIsLoadedMLFile = value != null;
                    NotifyPropertyChanged("MLFile");
                }
            }
        }

        /// <summary>MLFilePath のレイアウトを読み込んだか</summary>
        [XmlIgnore]
        public bool IsLoadedMLFile
        {
            get { return m_bIsLoadedMLFile; }
        }

        /// <summary>レイアウトをデータで判定する時の、データファイルの形式と判定キーの位置</summary>
        public DataMLFileSettings DataMLFileSettings
        {
            get { return m_oDataMLFileSettings; }
            set { if (m_oDataMLFileSettings != value) { m_oDataMLFileSettings = value; NotifyPropertyChanged("DataMLFileSettings"); } }
        }

        /// <summary>送信先</summary>
        public DestinationSettings DestinationSettings
        {
            get { return m_oDestinationSettings; }
            set
            {
                if (m_oDestinationSettings != value)
                {
                    // Owner is only cleared if it still points to this object. A
                    // DestinationSettings already moved to another FolderInfo keeps its new owner.
                    if (m_oDestinationSettings != null && m_oDestinationSettings.Owner == this)
                    {
                        m_oDestinationSettings.Owner = null;
                    }
                    m_oDestinationSettings = value;
                    if (value != null)
                    {
                        value.Owner = this;
                    }
                    NotifyPropertyChanged("DestinationSettings");
                }
            }
        }

        /// <summary>最終レコードの後の排出カットを指定するか</summary>
        public bool IsEjectCutLastRecord
        {
            get { return m_bIsEjectCutLastRecord; }
            set { if (m_bIsEjectCutLastRecord != value) { m_bIsEjectCutLastRecord = value; NotifyPropertyChanged("IsEjectCutLastRecord"); } }
        }

        /// <summary>最終レコードの後の排出カット</summary>
        public EnumEjectCutLastRecord EjectCutLastRecord
        {
            get { return m_eEjectCutLastRecord; }
            set { if (m_eEjectCutLastRecord != value) { m_eEjectCutLastRecord = value; NotifyPropertyChanged("EjectCutLastRecord"); } }
        }

        /// <summary>印刷ジョブを分ける単位</summary>
        public EnumDividePrintJob DividePrintJob
        {
            get { return m_eDividePrintJob; }
            set { if (m_eDividePrintJob != value) { m_eDividePrintJob = value; NotifyPropertyChanged("DividePrintJob"); } }
        }

        /// <summary>
        /// この監視フォルダだけで決まる検証（フォルダ、データファイル名、レイアウト、送信先）。
        /// 固定のレイアウトはここで読み込んで MLFile に置く。
        /// </summary>
        /// <param name="OperateEdition">動作エディション</param>
        /// <param name="MultiThreadSettings">並列処理の設定</param>
        /// <param name="IsExistCloudPrinter">クラウドプリンターが使えるか</param>
        public bool DoValidate(EnumOperateEdition OperateEdition, MultiThreadSettings MultiThreadSettings, bool IsExistCloudPrinter)
        {
            ClearValidationInfos(EnumValidateType.FolderPath, EnumValidateType.DataFileName, EnumValidateType.MLFileSettingTypeData,
                EnumValidateType.MLFileSettingTypeFixed, EnumValidateType.MLFilePath);
            // Results of type DestinationSettingsInterRelationship come from two sources. Entries
            // added by DoValidateDestination below are not tracked, so only those are removed
            // here. Entries registered through AddDestinationInterRelationship are kept. A plain
            // ClearValidationInfos on that type would also wipe the cross-folder results.
            m_oValidationInfos.RemoveAll(oInfo => oInfo.ValidateType == EnumValidateType.DestinationSettingsInterRelationship
                && !m_oDestinationInterInfos.Contains(oInfo));

            DoValidateFolderPath();
            DoValidateDataFileName();

            List<string> oMessages;
            ExternalFileSettings oExternalFileSettings = null;
            switch (m_eMLFileSettingType)
            {
                case EnumMLFileSettingType.Fixed:
                    MLFile oMLFile;
                    if (DoValidateMLFilePath(OperateEdition, MultiThreadSettings, m_sMLFilePath, out oMLFile, out oMessages))
                    {
                        // The fields are written directly, so validation raises no PropertyChanged
                        // for MLFile.
                        m_oMLFile = oMLFile;
                        m_bIsLoadedMLFile = true;
                        // If the layout has no InputSettings, this stays null, and the data
                        // destination check in DoValidateDestination is then skipped.
                        oExternalFileSettings = oMLFile.InputSettings != null ? oMLFile.InputSettings.ExternalFileSettings : null;
                        DoValidateFixedMLFile(IsExistCloudPrinter, oExternalFileSettings);
                    }
                    else
                    {
                        m_oMLFile = null;
                        m_bIsLoadedMLFile = false;
                        AddValidationInfo(EnumValidateType.MLFilePath, oMessages);
                    }
                    break;
                case EnumMLFileSettingType.Data:
                    if (m_oDataMLFileSettings == null)
                    {
                        AddValidationInfo(EnumValidateType.MLFileSettingTypeData, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileTypeNotDefined);
                    }
                    else if (!m_oDataMLFileSettings.DoValidate(out oMessages))
                    {
                        AddValidationInfo(EnumValidateType.MLFileSettingTypeData, oMessages);
                    }
                    // The settings are still built after a failed validation, so the destination
                    // check runs against them.
                    if (m_oDataMLFileSettings != null)
                    {
                        oExternalFileSettings = new ExternalFileSettings
                        {
                            FileType = m_oDataMLFileSettings.FileType,
                            VariableFileSettings = m_oDataMLFileSettings.VariableFileSettings,
                            FixedFileSettings = m_oDataMLFileSettings.FixedFileSettings
                        };
                    }
                    break;
                default:
                    // This covers a value outside the enum, for example one read from a saved
                    // file. No ExternalFileSettings is produced in that case.
                    AddValidationInfo(EnumValidateType.MLFileSettingTypeData, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileTypeNotDefined);
                    break;
            }

            // This runs after the layout step because it needs the ExternalFileSettings taken from
            // the fixed layout or from DataMLFileSettings.
            DoValidateDestination(IsExistCloudPrinter, oExternalFileSettings);
            return !HasInvalidData();
        }

        /// <summary>同じフォルダの同じデータファイル名を監視する別の設定が無いか</summary>
        public bool DoValidateDataFileNameInterrelationship(IList<FolderInfo> FolderInfos)
        {
            ClearValidationInfos(EnumValidateType.DataFileNameInterrelationship);
            // Self is skipped by reference, and null entries are skipped. Folders are compared as
            // normalized paths. File name patterns are compared literally and case-insensitively:
            // "*.txt" matches "*.TXT", but "*.*" does not match "*.txt".
            if (FolderInfos != null && FolderInfos.Any(oOther => oOther != null && oOther != this
                && IsSamePath(oOther.FolderPath, m_sFolderPath)
                && string.Equals(oOther.DataFileName, m_sDataFileName, StringComparison.OrdinalIgnoreCase)))
            {
                AddValidationInfo(EnumValidateType.DataFileNameInterrelationship, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFilePathDuplicated);
            }
            return !HasInvalidData(new List<EnumValidateType> { EnumValidateType.DataFileNameInterrelationship });
        }

        /// <summary>
        /// 並列処理の時、連番を保存するレイアウトを、別のスレッドで処理される監視フォルダと共有していないか
        /// （別のスレッドから同時に連番を書くと番号が重なる）
        /// </summary>
        public bool DoValidateMLFilePathInterRelationship(MultiThreadSettings MultiThreadSettings, IList<FolderInfo> FolderInfos)
        {
            ClearValidationInfos(EnumValidateType.MLFilePathInterrelationship);
            // This only applies with multi-threading enabled and a fixed layout that DoValidate
            // has loaded. If the load failed, m_oMLFile is null and no check is made.
            if (MultiThreadSettings != null && MultiThreadSettings.IsEnable && FolderInfos != null
                && m_eMLFileSettingType == EnumMLFileSettingType.Fixed
                && m_oMLFile != null && m_oMLFile.Variables != null && m_oMLFile.Variables.HasSaveSequenceItem())
            {
                string sGroupKey = GetDestinationGroupKey();
                // Sharing the layout is allowed when both folders resolve to the same group key,
                // compared case-insensitively, because they then run in the same thread. It is
                // only flagged when the keys differ.
                if (FolderInfos.Any(oOther => oOther != null && oOther != this
                    && oOther.MLFileSettingType == EnumMLFileSettingType.Fixed
                    && IsSamePath(oOther.MLFilePath, m_sMLFilePath)
                    && !string.Equals(oOther.GetDestinationGroupKey(), sGroupKey, StringComparison.OrdinalIgnoreCase)))
                {
                    AddValidationInfo(EnumValidateType.MLFilePathInterrelationship, InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathHasSaveSequenceDuplicatedOnMultiThread);
                }
            }
            return !HasInvalidData(new List<EnumValidateType> { EnumValidateType.MLFilePathInterrelationship });
        }

        /// <summary>
        /// レイアウトのパスを検証して読み込む（空・長さ・存在・読み込み・ファイルの種類・エディションで使えるか）。
        /// </summary>
        public static bool DoValidateMLFilePath(EnumOperateEdition OperateEdition, MultiThreadSettings MultiThreadSettings, string MLFilePath,
            out MLFile MLFile, out List<string> InvalidMessages)
        {
            MLFile = null;
            InvalidMessages = new List<string>();
            if (string.IsNullOrEmpty(MLFilePath))
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathEmpty);
                return false;
            }
            // Length 248 is accepted; 249 is rejected.
            if (FilePathMaxLength < MLFilePath.Length)
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathOutOfRange);
                return false;
            }
            // File.Exists also returns false for paths it cannot access, and those are reported as
            // not existing.
            if (!System.IO.File.Exists(MLFilePath))
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathNotExists);
                return false;
            }
            MLFile oMLFile;
            string sError;
            // The load error text, when there is one, follows the generic load-failed message.
            if (!MLFileCacheController.GetMLFile(MLFilePath, out oMLFile, out sError) || oMLFile == null)
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathLoadFailed);
                if (!string.IsNullOrEmpty(sError))
                {
                    InvalidMessages.Add(sError);
                }
                return false;
            }
            if (oMLFile.FileType != EnumFileType.Layout)
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathInvalidMLFileType);
                return false;
            }
            if (oMLFile.IsMLV5Layout())
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathMLV5FormatLayout);
                return false;
            }
            string sEditionMessage;
            if (!oMLFile.DovalidateEditionFileType(OperateEdition, out sEditionMessage))
            {
                InvalidMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathColorPrinterLayout);
                return false;
            }
            // The out value is set only here, so it is null on every failure path.
            MLFile = oMLFile;
            return true;
        }

        /// <summary>並列処理で同じスレッドにまとめる送信先のキー（固定の送信先、またはレイアウトの既定プリンター）</summary>
        internal string GetDestinationGroupKey()
        {
            if (m_oDestinationSettings == null)
            {
                return string.Empty;
            }
            switch (m_oDestinationSettings.Type)
            {
                case EnumDestinationType.Fixed:
                    return m_oDestinationSettings.FixedDestination ?? string.Empty;
                case EnumDestinationType.MLFile:
                    // If the layout was not loaded, the key is empty, so every such folder falls
                    // into the same empty-key group.
                    return m_oMLFile != null ? (m_oMLFile.DefaultPrinter ?? string.Empty) : string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>送信先の相互関係の検証結果を消す（DestinationSettings から呼ばれる）</summary>
        internal void ClearDestinationInterRelationship()
        {
            // Removes only the entries registered through AddDestinationInterRelationship.
            // DoValidateDestination's own entries share the same validate type but are left in
            // place.
            m_oValidationInfos.RemoveAll(oInfo => m_oDestinationInterInfos.Contains(oInfo));
            m_oDestinationInterInfos.Clear();
        }

        /// <summary>送信先の相互関係の不正を加える（DestinationSettings から呼ばれる）</summary>
        internal void AddDestinationInterRelationship(string sMessage)
        {
            var oInfo = new ValidationInformation(EnumValidateType.DestinationSettingsInterRelationship, sMessage);
            // The same instance goes into both lists, so this folder's own check and the
            // cross-folder check can each clear their part independently.
            m_oDestinationInterInfos.Add(oInfo);
            m_oValidationInfos.Add(oInfo);
        }

        private void DoValidateFolderPath()
        {
            if (string.IsNullOrEmpty(m_sFolderPath))
            {
                AddValidationInfo(EnumValidateType.FolderPath, InvalidMLWatchSettings.FolderSettingsFolderInfoFolderPathEmpty);
                return;
            }
            if (FilePathMaxLength < m_sFolderPath.Length)
            {
                AddValidationInfo(EnumValidateType.FolderPath, InvalidMLWatchSettings.FolderSettingsFolderInfoFolderPathOutOfRange);
                return;
            }
            try
            {
                // Directory.Exists returns false rather than throwing on some access failures.
                if (!Directory.Exists(m_sFolderPath))
                {
                    AddValidationInfo(EnumValidateType.FolderPath, InvalidMLWatchSettings.FolderSettingsFolderInfoFolderPathNotExists);
                    return;
                }
                // Reading one entry forces a real listing, so denied access throws here and lands
                // in the catch. FirstOrDefault stops after one entry, so large folders are not
                // fully listed.
                Directory.EnumerateFileSystemEntries(m_sFolderPath).FirstOrDefault();
            }
            catch (Exception)
            {
                AddValidationInfo(EnumValidateType.FolderPath, InvalidMLWatchSettings.FolderSettingsFolderInfoFolderPathAccessError);
            }
        }

        private void DoValidateDataFileName()
        {
            if (string.IsNullOrEmpty(m_sDataFileName))
            {
                AddValidationInfo(EnumValidateType.DataFileName, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileNameEmpty);
            }
            else if (DataFileNameMaxLength < m_sDataFileName.Length)
            {
                AddValidationInfo(EnumValidateType.DataFileName, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileNameOutOfRange);
            }
            else if (m_sDataFileName.IndexOfAny(Path.GetInvalidFileNameChars().Where(c => c != '*' && c != '?').ToArray()) >= 0)
            {
                AddValidationInfo(EnumValidateType.DataFileName, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileNameInvalidChars);
            }
        }

        /// <summary>固定のレイアウトと送信先の組み合わせ</summary>
        private void DoValidateFixedMLFile(bool IsExistCloudPrinter, ExternalFileSettings oExternalFileSettings)
        {
            if (m_oDestinationSettings != null && m_oDestinationSettings.Type == EnumDestinationType.MLFile)
            {
                // This is only called after a successful load, so m_oMLFile is non-null here.
                bool bHasPrinter = !string.IsNullOrEmpty(m_oMLFile.DefaultPrinter);
                bool bHasCloudPrinter = !string.IsNullOrEmpty(m_oMLFile.CloudPrinterName);
                // A default printer takes priority over a cloud printer. A cloud-only layout fails
                // only without cloud printer support, and a layout with neither fails as not
                // existing.
                if (!bHasPrinter && bHasCloudPrinter && !IsExistCloudPrinter)
                {
                    AddValidationInfo(EnumValidateType.MLFileSettingTypeFixed, InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathPrintDestinationCloudPrinter);
                }
                else if (bHasPrinter && !DestinationSettings.IsExistsPrinterCaption(m_oMLFile.DefaultPrinter, true))
                {
                    AddValidationInfo(EnumValidateType.MLFileSettingTypeFixed, InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathDestinationNotExists);
                }
                else if (!bHasPrinter && !bHasCloudPrinter)
                {
                    AddValidationInfo(EnumValidateType.MLFileSettingTypeFixed, InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathDestinationNotExists);
                }
            }
            // For fixed-width data, the end position of the destination key must lie within the
            // record length defined by the layout's input settings.
            if (m_oDestinationSettings != null && m_oDestinationSettings.Type == EnumDestinationType.Data
                && m_oDestinationSettings.DataDestinationSettings != null
                && oExternalFileSettings != null && oExternalFileSettings.FileType == EnumExternalFileType.Fixed
                && DataMLFileSettings.GetFixedFilePositionMaxValue(oExternalFileSettings.FixedFileSettings) < m_oDestinationSettings.DataDestinationSettings.FixedFileEndPosition)
            {
                AddValidationInfo(EnumValidateType.MLFileSettingTypeFixed, InvalidMLWatchSettings.FolderSettingsFolderInfoMLFilePathFixedFileRecordOutofRange);
            }
        }

        /// <summary>送信先の設定（この監視フォルダだけで決まる部分）</summary>
        private void DoValidateDestination(bool IsExistCloudPrinter, ExternalFileSettings oExternalFileSettings)
        {
            const EnumValidateType eType = EnumValidateType.DestinationSettingsInterRelationship;
            // IsDefined catches numeric values outside the enum that can come from a saved file.
            if (m_oDestinationSettings == null || !Enum.IsDefined(typeof(EnumDestinationType), m_oDestinationSettings.Type))
            {
                AddValidationInfo(eType, InvalidMLWatchSettings.FolderSettingsFolderInfoDestinationTypeNotDefined);
                return;
            }
            switch (m_oDestinationSettings.Type)
            {
                case EnumDestinationType.Fixed:
                    if (!DestinationSettings.IsExistsPrinterCaption(m_oDestinationSettings.FixedDestination, true))
                    {
                        AddValidationInfo(eType, InvalidMLWatchSettings.FolderSettingsFolderInfoFixedDestinationNotExists);
                    }
                    break;
                case EnumDestinationType.CloudPrinter:
                    if (!IsExistCloudPrinter)
                    {
                        AddValidationInfo(eType, InvalidMLWatchSettings.FolderSettingsFolderInfoCloudPrinterDestinationInvalidOnlineLicense);
                    }
                    else if (string.IsNullOrEmpty(m_oDestinationSettings.FixedCloudPrinterCaption) || m_oDestinationSettings.FixedCloudPrinterDeviceID < 0)
                    {
                        AddValidationInfo(eType, InvalidMLWatchSettings.FolderSettingsFolderInfoCloudPrinterDestinationNotExists);
                    }
                    break;
                case EnumDestinationType.Data:
                    List<string> oMessages;
                    if (m_oDestinationSettings.DataDestinationSettings == null)
                    {
                        AddValidationInfo(eType, InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileTypeNotDefined);
                    }
                    else if (oExternalFileSettings != null && !m_oDestinationSettings.DataDestinationSettings.DoValidate(m_eMLFileSettingType, oExternalFileSettings, out oMessages))
                    {
                        AddValidationInfo(eType, oMessages);
                    }
                    break;
            }
        }

        private static bool IsSamePath(string sLeft, string sRight)
        {
            // An empty path never matches, so two folders with no path set are not reported as
            // duplicates.
            if (string.IsNullOrEmpty(sLeft) || string.IsNullOrEmpty(sRight))
            {
                return false;
            }
            try
            {
                // GetFullPath resolves relative parts, and the trailing backslash is trimmed. For
                // example, "C:\in\" and "c:\IN" compare equal.
                return string.Equals(Path.GetFullPath(sLeft).TrimEnd('\\'), Path.GetFullPath(sRight).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // GetFullPath throws on malformed paths; the raw strings are then compared
                // case-insensitively instead.
                return string.Equals(sLeft, sRight, StringComparison.OrdinalIgnoreCase);
            }
        }

        public override object Clone()
        {
            // 派生クラス（画面の行）でも同じ型の複製になるよう、実際の型で作る
            var oClone = (FolderInfo)Activator.CreateInstance(GetType(), true);
            oClone.FolderPath = m_sFolderPath;
            oClone.DataFileName = m_sDataFileName;
            oClone.MLFileSettingType = m_eMLFileSettingType;
            // MLFilePath must be set before MLFile. The MLFilePath setter clears the loaded flag,
            // and the MLFile setter then restores it when a layout is present.
            oClone.MLFilePath = m_sMLFilePath;
            // The clone shares the same layout reference.
            oClone.MLFile = m_oMLFile;
            oClone.DataMLFileSettings = m_oDataMLFileSettings != null ? (DataMLFileSettings)m_oDataMLFileSettings.Clone() : null;
            // Assigning through the setter makes the clone the Owner of its copied
            // DestinationSettings.
            oClone.DestinationSettings = m_oDestinationSettings != null ? (DestinationSettings)m_oDestinationSettings.Clone() : null;
            oClone.IsEjectCutLastRecord = m_bIsEjectCutLastRecord;
            oClone.EjectCutLastRecord = m_eEjectCutLastRecord;
            oClone.DividePrintJob = m_eDividePrintJob;
            oClone.CopyValidationInfos(this);
            return oClone;
        }
    }

    /// <summary>
    /// 監視フォルダの一覧
    /// </summary>
    [Serializable]
    public class ArrayOfFolderInfo : MLDataCollectionBase<FolderInfo>
    {
        public override object Clone()
        {
            var oClone = new ArrayOfFolderInfo();
            foreach (FolderInfo oInfo in this)
            {
                // Null entries are kept so positions stay the same as in the original.
                oClone.Add(oInfo != null ? (FolderInfo)oInfo.Clone() : null);
            }
            return oClone;
        }
    }

    /// <summary>
    /// フォルダ監視の設定（監視フォルダの一覧）
    /// </summary>
    [Serializable]
    public class FolderSettings : MLWatchDataBase
    {
        /// <summary>フォルダ監視の拡張が使えるエディションで登録できる監視フォルダの数</summary>
        public const int FolderInfoExtendedMaxCount = 100;
        /// <summary>それ以外のエディションで登録できる監視フォルダの数</summary>
        public const int FolderInfoStandardMaxCount = 10;

        private ArrayOfFolderInfo m_oFolderInfos = new ArrayOfFolderInfo();

        /// <summary>監視フォルダの一覧</summary>
        public ArrayOfFolderInfo FolderInfos
        {
            get { return m_oFolderInfos; }
            set { SetValue(ref m_oFolderInfos, value); }
        }

        /// <summary>エディションで登録できる監視フォルダの数</summary>
        public static int GetFolderInfoApplicationMaxCount(EnumOperateEdition OperateEdition)
        {
            return AuthenticateBase.IsAvailableFolderWatchExtended(OperateEdition) ? FolderInfoExtendedMaxCount : FolderInfoStandardMaxCount;
        }

        /// <summary>
        /// 監視フォルダをすべて検証する。不正のある監視フォルダは、番号の見出しに続けて内容をメッセージにする。
        /// </summary>
        public bool DoValidate(EnumOperateEdition OperateEdition, MultiThreadSettings MultiThreadSettings, bool IsExistCloudPrinter)
        {
            ClearInvalidMessage();
            // A missing list counts as valid.
            if (m_oFolderInfos == null)
            {
                return true;
            }
            // Null entries are dropped, so the number in the heading below counts only non-null
            // entries. With a null at position 2, the third stored entry is reported as number 2.
            List<FolderInfo> oInfos = m_oFolderInfos.Where(oInfo => oInfo != null).ToList();
            // Exceeding the edition limit (100 or 10) adds one message, but every entry is still
            // validated.
            if (GetFolderInfoApplicationMaxCount(OperateEdition) < oInfos.Count)
            {
                AddInvalidMessage(InvalidMLWatchSettings.FolderSettingsFolderInfoFolderInfoCountOutOfRange);
            }
            for (int i = 0; i < oInfos.Count; i++)
            {
                FolderInfo oInfo = oInfos[i];
                oInfo.DoValidate(OperateEdition, MultiThreadSettings, IsExistCloudPrinter);
            }
            // This second pass needs every entry's first-pass DoValidate to be finished. The cross
            // checks read m_oMLFile and GetDestinationGroupKey of the other entries, and both
            // depend on the layout loaded in that first pass.
            for (int i = 0; i < oInfos.Count; i++)
            {
                FolderInfo oInfo = oInfos[i];
                oInfo.DoValidateDataFileNameInterrelationship(oInfos);
                oInfo.DoValidateMLFilePathInterRelationship(MultiThreadSettings, oInfos);
                oInfo.DestinationSettings?.DoValidateDestinationSettingsInterRelationship(OperateEdition, MultiThreadSettings, oInfos);
                if (oInfo.HasInvalidData())
                {
                    AddInvalidMessage(InvalidText.Format(InvalidMLWatchSettings.FolderSettingsFolderInfo, i + 1));
                    AddInvalidMessage(oInfo.GetInvalidMessage());
                }
            }
            return IsValid;
        }

        public override object Clone()
        {
            return new FolderSettings { FolderInfos = m_oFolderInfos != null ? (ArrayOfFolderInfo)m_oFolderInfos.Clone() : null };
        }
    }

    /// <summary>
    /// 検証メッセージの組み立て
    /// </summary>
    internal static class InvalidText
    {
        /// <summary>見出しの書式に番号を入れる（書式が無い時は番号だけ）</summary>
        public static string Format(string sFormat, params object[] oArgs)
        {
            if (string.IsNullOrEmpty(sFormat))
            {
                // With no format, the arguments are joined by spaces; a number 3 gives "3".
                return string.Join(" ", oArgs);
            }
            try
            {
                return string.Format(sFormat, oArgs);
            }
            catch (FormatException)
            {
                // A format that does not fit the arguments is returned as is, without the number.
                return sFormat;
            }
        }
    }
}
