using System;
using System.Collections.Generic;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// レイアウトをデータで決める監視フォルダの設定：データファイルの形式（可変長・固定長）と、判定キーの位置。
    /// 判定キーで選んだレイアウトの外部ファイル設定は、この形式と一致していなければならない。
    /// </summary>
    [Serializable]
    public class DataMLFileSettings : DataKeyPositionSettingsBase
    {
        /// <summary>固定長ファイルの1レコードのバイト数の最小値</summary>
        public const int FixedFileRecordSizeMinValue = 1;
        /// <summary>固定長ファイルの1レコードのバイト数の最大値</summary>
        public const int FixedFileRecordSizeMaxValue = 99999;
        /// <summary>区切り文字・囲み文字の最大文字数</summary>
        public const int VariableFileSeparatorMaxLength = 1;

        private VariableFileSettings m_oVariableFileSettings = new VariableFileSettings();
        /// <summary>
        /// RecordSize starts at the minimum so that a new fixed-length setting passes the
        /// record-size check.
        /// </summary>
        private FixedFileSettings m_oFixedFileSettings = new FixedFileSettings { RecordSize = FixedFileRecordSizeMinValue };

        /// <summary>可変長ファイルの設定</summary>
        public VariableFileSettings VariableFileSettings
        {
            get { return m_oVariableFileSettings; }
            set { if (m_oVariableFileSettings != value) { m_oVariableFileSettings = value; NotifyPropertyChanged("VariableFileSettings"); } }
        }

        /// <summary>固定長ファイルの設定</summary>
        public FixedFileSettings FixedFileSettings
        {
            get { return m_oFixedFileSettings; }
            set { if (m_oFixedFileSettings != value) { m_oFixedFileSettings = value; NotifyPropertyChanged("FixedFileSettings"); } }
        }

        /// <summary>項目番号の最大値</summary>
        public static int GetFileFieldNumberMaxValue()
        {
            return Common.Input.StaticConst.InputData.MaxFieldCount;
        }

        /// <summary>固定長ファイルの位置の最大値（1レコードのバイト数）</summary>
        public static int GetFixedFilePositionMaxValue(FixedFileSettings FixedFileSettings)
        {
            // A missing or invalid record size does not stop the position checks. They fall back
            // to the overall cap of 99999, and the bad record size is reported by its own check.
            if (FixedFileSettings == null || FixedFileSettings.RecordSize < FixedFileRecordSizeMinValue)
            {
                return FixedFileRecordSizeMaxValue;
            }
            // The highest allowed position is the record size. With RecordSize 120, positions
            // 1..120 are allowed; a larger size is capped at 99999.
            return Math.Min(FixedFileSettings.RecordSize, FixedFileRecordSizeMaxValue);
        }

        /// <summary>設定全体を検証する</summary>
        public bool DoValidate(out List<string> oMessages)
        {
            oMessages = new List<string>();
            List<string> oResult;
            // An undefined file type matches neither case below, so validation stops here with
            // only this message.
            if (!DoValidateFileType(FileType, out oResult))
            {
                oMessages.AddRange(oResult);
                return false;
            }
            switch (FileType)
            {
                case EnumExternalFileType.Variable:
                    // The sub-settings for the chosen type are used without a null check, so they
                    // must be set when this runs.
                    if (!DoValidateVariableFileSettingsEncodingType(FileType, m_oVariableFileSettings.EncodingType, out oResult)) oMessages.AddRange(oResult);
                    if (!DoValidateVariableFileSettingsFileFormat(FileType, m_oVariableFileSettings.FileFormat, out oResult)) oMessages.AddRange(oResult);
                    if (!DoValidateVariableFileSettingsSeparator(FileType, m_oVariableFileSettings.FileFormat, m_oVariableFileSettings.Separator, out oResult)) oMessages.AddRange(oResult);
                    // The quote-mark check needs the format and separator because the quote mark
                    // must differ from the separator in effect.
                    if (!DoValidateVariableFileSettingsQuateMark(FileType, m_oVariableFileSettings.IsRemoveQuateMark, m_oVariableFileSettings.QuateMark,
                        m_oVariableFileSettings.FileFormat, m_oVariableFileSettings.Separator, out oResult)) oMessages.AddRange(oResult);
                    if (!DoValidateVariableFileFieldNumber(FileType, VariableFileFieldNumber, out oResult)) oMessages.AddRange(oResult);
                    break;
                case EnumExternalFileType.Fixed:
                    if (!DoValidateFixedFileSettingsEncodingName(FileType, m_oFixedFileSettings.EncodingName, out oResult)) oMessages.AddRange(oResult);
                    if (!DoValidateFixedFileSettingsRecordSize(FileType, m_oFixedFileSettings.RecordSize, out oResult)) oMessages.AddRange(oResult);
                    // A reversed range is reported as a start-position error only. With start 10
                    // and end 5, the end check alone would pass.
                    if (!DoValidateFixedFileStartPosition(FileType, FixedFileStartPosition, FixedFileEndPosition, m_oFixedFileSettings, out oResult)) oMessages.AddRange(oResult);
                    if (!DoValidateFixedFileEndPosition(FileType, FixedFileEndPosition, m_oFixedFileSettings, out oResult)) oMessages.AddRange(oResult);
                    break;
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFileType(EnumExternalFileType FileType, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // IsDefined also rejects integers cast to the enum that have no named value, such as
            // values read in from settings.
            if (!Enum.IsDefined(typeof(EnumExternalFileType), FileType))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileTypeNotDefined);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateVariableFileFieldNumber(EnumExternalFileType FileType, int FieldNumber, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Variable
                && (FieldNumber < VariableFileFieldMinValue || GetFileFieldNumberMaxValue() < FieldNumber))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileFieldNumberOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFixedFileStartPosition(EnumExternalFileType FileType, int StartPosition, int EndPosition,
            FixedFileSettings FixedFileSettings, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Fixed
                && (StartPosition < FixedFileStartPositionMinValue || GetFixedFilePositionMaxValue(FixedFileSettings) < StartPosition || EndPosition < StartPosition))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoFixedFileStartPositionOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFixedFileEndPosition(EnumExternalFileType FileType, int EndPosition,
            FixedFileSettings FixedFileSettings, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Fixed
                && (EndPosition < FixedFileEndPositionMinValue || GetFixedFilePositionMaxValue(FixedFileSettings) < EndPosition))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoFixedFileEndPositionOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateVariableFileSettingsFileFormat(EnumExternalFileType FileType, EnumVariableFileFormat FileFormat, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Variable && !Enum.IsDefined(typeof(EnumVariableFileFormat), FileFormat))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileInvalidFileFormat);
            }
            return oMessages.Count == 0;
        }

        /// <summary>区切り文字（「その他」の形式の時だけ必要、1文字）</summary>
        public static bool DoValidateVariableFileSettingsSeparator(EnumExternalFileType FileType, EnumVariableFileFormat FileFormat, string Separator, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // Only the "Other" format takes a separator from the settings. CSV, TXT and PRN have a
            // fixed one, so Separator is not checked for them.
            if (FileType == EnumExternalFileType.Variable && FileFormat == EnumVariableFileFormat.Other
                && (string.IsNullOrEmpty(Separator) || VariableFileSeparatorMaxLength < Separator.Length))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileSeparatorOutOfRange);
            }
            return oMessages.Count == 0;
        }

        /// <summary>囲み文字（取り除く時だけ必要、1文字、区切り文字と別）</summary>
        public static bool DoValidateVariableFileSettingsQuateMark(EnumExternalFileType FileType, bool IsRemoveQuateMark, string QuateMark,
            EnumVariableFileFormat FileFormat, string Separator, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // If quote marks are not removed, QuateMark is never checked and may hold anything.
            if (FileType != EnumExternalFileType.Variable || !IsRemoveQuateMark)
            {
                return true;
            }
            // The quote mark shares the one-character limit with the separator.
            if (string.IsNullOrEmpty(QuateMark) || VariableFileSeparatorMaxLength < QuateMark.Length)
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileQuateMarkOutOfRange);
            }
            else if (QuateMark == GetSeparatorString(FileFormat, Separator))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileQuateMarkDuplicated);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateVariableFileSettingsEncodingType(EnumExternalFileType FileType, EnumEncodingType EncodingType, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Variable && !Enum.IsDefined(typeof(EnumEncodingType), EncodingType))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoExternalFileInvalidEncoding);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFixedFileSettingsRecordSize(EnumExternalFileType FileType, int RecordSize, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Fixed && (RecordSize < FixedFileRecordSizeMinValue || FixedFileRecordSizeMaxValue < RecordSize))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoFixedFileRecordSizeOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFixedFileSettingsEncodingName(EnumExternalFileType FileType, string EncodingName, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType != EnumExternalFileType.Fixed)
            {
                return true;
            }
            try
            {
                // Any exception counts as an invalid encoding. This includes a null name and names
                // the runtime does not know.
                Encoding.GetEncoding(EncodingName);
            }
            catch (Exception)
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoExternalFileInvalidEncoding);
            }
            return oMessages.Count == 0;
        }

        /// <summary>
        /// 判定キーで選んだレイアウトの外部ファイル設定が、このデータファイルの形式と一致するか
        /// </summary>
        public bool IsEqualMLFileExternalFileSettings(ExternalFileSettings MLFileExternalFileSettings, out List<string> oMessages)
        {
            oMessages = new List<string>();
            // If the file types differ, the field comparisons below are meaningless, so only this
            // message is returned.
            if (MLFileExternalFileSettings == null || MLFileExternalFileSettings.FileType != FileType)
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoDataFileTypeInconsistent);
                return false;
            }
            if (FileType == EnumExternalFileType.Variable)
            {
                // A null settings object on either side is replaced by a default instance. A null
                // therefore matches an unchanged default.
                VariableFileSettings oLayout = MLFileExternalFileSettings.VariableFileSettings ?? new VariableFileSettings();
                VariableFileSettings oData = m_oVariableFileSettings ?? new VariableFileSettings();
                if (oLayout.EncodingType != oData.EncodingType)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoExternalFileEncodingInconsistent);
                // The separator is compared only when both sides use the "Other" format. The
                // standard formats each fix their own separator.
                if (oLayout.FileFormat != oData.FileFormat)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileFileFormatInconsistent);
                else if (oData.FileFormat == EnumVariableFileFormat.Other && oLayout.Separator != oData.Separator)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileSeparatorInconsistent);
                // A different first-line setting would shift the records.
                if (oLayout.IsSkipFirstLine != oData.IsSkipFirstLine)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileIsSkipFirstLineInconsistent);
                if (oLayout.IsRemoveQuateMark != oData.IsRemoveQuateMark)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileIsRemoveQuateMarkInconsistent);
                else if (oData.IsRemoveQuateMark && oLayout.QuateMark != oData.QuateMark)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileQuateMarkInconsistent);
            }
            else
            {
                FixedFileSettings oLayout = MLFileExternalFileSettings.FixedFileSettings ?? new FixedFileSettings();
                FixedFileSettings oData = m_oFixedFileSettings ?? new FixedFileSettings();
                // Encoding names are compared by name, ignoring case, so "shift_jis" matches
                // "Shift_JIS".
                if (!string.Equals(oLayout.EncodingName, oData.EncodingName, StringComparison.OrdinalIgnoreCase))
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoExternalFileEncodingInconsistent);
                if (oLayout.RecordSize != oData.RecordSize)
                    oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoFixedFileRecordSizeInconsistent);
            }
            return oMessages.Count == 0;
        }

        /// <summary>形式が決める区切り文字（CSV はカンマ、TXT はタブ、PRN は空白、その他は設定値）</summary>
        private static string GetSeparatorString(EnumVariableFileFormat FileFormat, string Separator)
        {
            switch (FileFormat)
            {
                case EnumVariableFileFormat.Csv: return ",";
                case EnumVariableFileFormat.Txt: return "\t";
                case EnumVariableFileFormat.Prn: return " ";
                // For "Other", or any format not listed, the configured Separator is returned as
                // it stands, even if it is null.
                default: return Separator;
            }
        }

        public override object Clone()
        {
            // The sub-settings are cloned, not shared, so editing the copy leaves the original
            // alone. A null stays null.
            var oClone = new DataMLFileSettings
            {
                VariableFileSettings = m_oVariableFileSettings != null ? (VariableFileSettings)m_oVariableFileSettings.Clone() : null,
                FixedFileSettings = m_oFixedFileSettings != null ? (FixedFileSettings)m_oFixedFileSettings.Clone() : null,
            };
            CopyPositionTo(oClone);
            return oClone;
        }
    }
}
