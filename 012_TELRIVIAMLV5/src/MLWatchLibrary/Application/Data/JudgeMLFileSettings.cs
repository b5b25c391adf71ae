using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// レイアウトの振り分け：データの判定キーごとに使うレイアウト
    /// </summary>
    [Serializable]
    public class JudgeMLFileSettings : MLWatchDataBase
    {
        /// <summary>登録できる振り分けの数</summary>
        public const int JudgeMLFileInfoApplicationMaxCount = 1000;

        private ArrayOfJudgeMLFileInfo m_oJudgeMLFileInfos = new ArrayOfJudgeMLFileInfo();
        private CompareOption m_oCompareOption = new CompareOption();

        /// <summary>振り分けの一覧</summary>
        public ArrayOfJudgeMLFileInfo JudgeMLFileInfos
        {
            get { return m_oJudgeMLFileInfos; }
            set { SetValue(ref m_oJudgeMLFileInfos, value); }
        }

        /// <summary>判定キーの比べ方</summary>
        public CompareOption CompareOption
        {
            get { return m_oCompareOption; }
            set { SetValue(ref m_oCompareOption, value); }
        }

        /// <summary>判定キーに合う振り分けのレイアウトのパス（一覧の先頭から探す）</summary>
        public bool Judge(string JudgeKey, out string MLFilePath)
        {
            // MLFilePath is set to empty before any return, so callers get a non-null value even
            // when nothing matches.
            MLFilePath = string.Empty;
            if (m_oJudgeMLFileInfos == null)
            {
                return false;
            }
            // A null CompareOption falls back to the default one. Clone can leave this field null,
            // and matching still works.
            CompareOption oOption = m_oCompareOption ?? new CompareOption();
            // The first match wins, so list order is the priority. If entries 1 and 3 both match,
            // entry 1's path is returned. Null entries are skipped.
            JudgeMLFileInfo oFound = m_oJudgeMLFileInfos.FirstOrDefault(oInfo => oInfo != null && oOption.IsMatch(oInfo.Key, JudgeKey));
            if (oFound == null)
            {
                return false;
            }
            MLFilePath = oFound.MLFilePath;
            return true;
        }

        /// <summary>振り分けをすべて検証する</summary>
        public bool DoValidate(EnumOperateEdition OperateEdition)
        {
            // Messages from the last run are cleared first, so IsValid reflects only this call.
            ClearInvalidMessage();
            if (m_oJudgeMLFileInfos == null)
            {
                // No list means no rules, which counts as valid.
                return true;
            }
            // Null entries are dropped before counting and numbering. The number in a message is
            // the position among non-null entries, not the raw index.
            List<JudgeMLFileInfo> oInfos = m_oJudgeMLFileInfos.Where(oInfo => oInfo != null).ToList();
            // Going over the limit adds one message, but every entry is still checked. With 1001
            // entries you get this message plus any per-entry ones.
            if (JudgeMLFileInfoApplicationMaxCount < oInfos.Count)
            {
                AddInvalidMessage(InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoCountOutOfRange);
            }
            for (int i = 0; i < oInfos.Count; i++)
            {
                if (!oInfos[i].DoValidate(OperateEdition))
                {
                    // The 1-based entry heading goes in before that entry's own messages, so they
                    // read as a group.
                    AddInvalidMessage(InvalidText.Format(InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfo, i + 1));
                    AddInvalidMessage(oInfos[i].GetInvalidMessage());
                }
            }
            return IsValid;
        }

        public override object Clone()
        {
            // Null parts stay null in the copy rather than becoming new instances.
            return new JudgeMLFileSettings
            {
                JudgeMLFileInfos = m_oJudgeMLFileInfos != null ? (ArrayOfJudgeMLFileInfo)m_oJudgeMLFileInfos.Clone() : null,
                CompareOption = m_oCompareOption != null ? (CompareOption)m_oCompareOption.Clone() : null
            };
        }
    }

    /// <summary>
    /// レイアウトの振り分けの一覧
    /// </summary>
    [Serializable]
    public class ArrayOfJudgeMLFileInfo : MLDataCollectionBase<JudgeMLFileInfo>
    {
        public override object Clone()
        {
            var oClone = new ArrayOfJudgeMLFileInfo();
            foreach (JudgeMLFileInfo oInfo in this)
            {
                // Null entries are kept as null, so the copy has the same count and positions.
                oClone.Add(oInfo != null ? (JudgeMLFileInfo)oInfo.Clone() : null);
            }
            return oClone;
        }
    }

    /// <summary>
    /// レイアウトの振り分け一件：判定キーとレイアウトのパス
    /// </summary>
    [Serializable]
    public class JudgeMLFileInfo : MLWatchValidatableDataBase<JudgeMLFileInfo, JudgeMLFileInfo.EnumValidateType>
    {
        /// <summary>判定キーの最大文字数</summary>
        public const int KeyMaxLength = 255;
        /// <summary>パスの最大文字数</summary>
        public const int FilePathMaxLength = FolderInfo.FilePathMaxLength;
        /// <summary>判定キーのプロパティ名</summary>
        public const string KeyPropertyName = "Key";
        /// <summary>レイアウトのパスのプロパティ名</summary>
        public const string MLFilePathPropertyName = "MLFilePath";

        /// <summary>検証の種類</summary>
        public enum EnumValidateType
        {
            Key,
            MLFilePath,
        }

        private string m_sKey = string.Empty;
        private string m_sMLFilePath = string.Empty;

        /// <summary>判定キー</summary>
        public string Key
        {
            get { return m_sKey; }
            // Change is notified only when the string differs (ordinal comparison). Setting the
            // same value is silent.
            set { if (m_sKey != value) { m_sKey = value; NotifyPropertyChanged(KeyPropertyName); } }
        }

        /// <summary>レイアウトのパス</summary>
        public string MLFilePath
        {
            get { return m_sMLFilePath; }
            set { if (m_sMLFilePath != value) { m_sMLFilePath = value; NotifyPropertyChanged(MLFilePathPropertyName); } }
        }

        /// <summary>判定キーとレイアウトを検証する（レイアウトは読み込んで、エディションで使えるか見る）</summary>
        public bool DoValidate(EnumOperateEdition OperateEdition)
        {
            ClearValidationInfos();
            // Key and path are checked separately, so one entry can report both.
            if (string.IsNullOrEmpty(m_sKey))
            {
                AddValidationInfo(EnumValidateType.Key, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoKeyEmpty);
            }
            else if (KeyMaxLength < m_sKey.Length)
            {
                AddValidationInfo(EnumValidateType.Key, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoKeyOutOfRange);
            }

            // Path checks run in order: empty, length, exists, load, file type, edition. Each runs
            // only when the earlier ones pass, so the file is loaded only if the path is set, fits
            // the length limit and exists.
            if (string.IsNullOrEmpty(m_sMLFilePath))
            {
                AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathEmpty);
            }
            else if (FilePathMaxLength < m_sMLFilePath.Length)
            {
                AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathOutOfRange);
            }
            else if (!System.IO.File.Exists(m_sMLFilePath))
            {
                AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathNotExists);
            }
            else
            {
                MLFile oMLFile;
                string sError;
                // A true result with a null file still counts as a load failure.
                if (!MLFileCacheController.GetMLFile(m_sMLFilePath, out oMLFile, out sError) || oMLFile == null)
                {
                    AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathLoadFailed);
                }
                else if (oMLFile.FileType != EnumFileType.Layout)
                {
                    AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathInvalidMLFileType);
                }
                else
                {
                    string sEditionMessage;
                    if (!oMLFile.DovalidateEditionFileType(OperateEdition, out sEditionMessage))
                    {
                        // Any edition failure is recorded under MLFilePath with this one fixed
                        // message.
                        AddValidationInfo(EnumValidateType.MLFilePath, InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoMLFilePathColorPrinterLayout);
                    }
                }
            }
            // The result comes from the validation infos added above, not from the message list in
            // MLWatchDataBase.
            return !HasInvalidData();
        }

        public override object Clone()
        {
            // 派生クラス（画面の行）でも同じ型の複製になるよう、実際の型で作る
            var oClone = (JudgeMLFileInfo)Activator.CreateInstance(GetType(), true);
            oClone.Key = m_sKey;
            oClone.MLFilePath = m_sMLFilePath;
            // Validation results are copied too, so the copy shows the same errors without
            // validating again.
            oClone.CopyValidationInfos(this);
            return oClone;
        }
    }
}
