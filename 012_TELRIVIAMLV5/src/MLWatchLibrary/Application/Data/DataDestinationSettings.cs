using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 送信先をデータで決める監視フォルダの設定：データファイルの中で送信先の判定キーがある位置。
    /// ファイルの形式はレイアウト（または DataMLFileSettings）の外部ファイル設定に従う。
    /// </summary>
    [Serializable]
    public class DataDestinationSettings : MLDataBase
    {
        /// <summary>項目番号の最小値</summary>
        public const int VariableFileFieldMinValue = 1;
        /// <summary>開始位置の最小値</summary>
        public const int FixedFileStartPositionMinValue = 1;
        /// <summary>終了位置の最小値</summary>
        public const int FixedFileEndPositionMinValue = 1;

        private EnumExternalFileType m_eFileType = EnumExternalFileType.Variable;
        private int m_nVariableFileFieldNumber = VariableFileFieldMinValue;
        private int m_nFixedFileStartPosition = FixedFileStartPositionMinValue;
        private int m_nFixedFileEndPosition = FixedFileEndPositionMinValue;

        /// <summary>データファイルの種類</summary>
        public EnumExternalFileType FileType
        {
            get { return m_eFileType; }
            set { if (m_eFileType != value) { m_eFileType = value; NotifyPropertyChanged("FileType"); } }
        }

        /// <summary>判定キーの項目番号（可変長、1 から）</summary>
        public int VariableFileFieldNumber
        {
            get { return m_nVariableFileFieldNumber; }
            set { if (m_nVariableFileFieldNumber != value) { m_nVariableFileFieldNumber = value; NotifyPropertyChanged("VariableFileFieldNumber"); } }
        }

        /// <summary>判定キーの開始位置（固定長、1 から）</summary>
        public int FixedFileStartPosition
        {
            get { return m_nFixedFileStartPosition; }
            set { if (m_nFixedFileStartPosition != value) { m_nFixedFileStartPosition = value; NotifyPropertyChanged("FixedFileStartPosition"); } }
        }

        /// <summary>判定キーの終了位置（固定長、1 から、開始位置を含む）</summary>
        public int FixedFileEndPosition
        {
            get { return m_nFixedFileEndPosition; }
            set { if (m_nFixedFileEndPosition != value) { m_nFixedFileEndPosition = value; NotifyPropertyChanged("FixedFileEndPosition"); } }
        }

        /// <summary>
        /// 項目番号の最大値。レイアウトの設定の出どころ（MLFileSettingType）と可変長設定を受け取るが、上限は入力データの項目数の上限で決まる。
        /// </summary>
        public static int GetFileFieldNumberMaxValue(EnumMLFileSettingType MLFileSettingType, VariableFileSettings VariableFileSettings)
        {
            return Common.Input.StaticConst.InputData.MaxFieldCount;
        }

        /// <summary>固定長ファイルの位置の最大値（1レコードのバイト数）</summary>
        public static int GetFixedFilePositionMaxValue(FixedFileSettings FixedFileSettings)
        {
            return DataMLFileSettings.GetFixedFilePositionMaxValue(FixedFileSettings);
        }

        /// <summary>レイアウトの外部ファイル設定に照らして設定全体を検証する</summary>
        public bool DoValidate(EnumMLFileSettingType MLFileSettingType, ExternalFileSettings ExternalFileSettings, out List<string> oMessages)
        {
            oMessages = new List<string>();
            List<string> oResult;
            VariableFileSettings oVariable = ExternalFileSettings != null ? ExternalFileSettings.VariableFileSettings : null;
            FixedFileSettings oFixed = ExternalFileSettings != null ? ExternalFileSettings.FixedFileSettings : null;
            if (!DoValidateVariableFileFieldNumber(MLFileSettingType, m_eFileType, m_nVariableFileFieldNumber, oVariable, out oResult)) oMessages.AddRange(oResult);
            if (!DoValidateFixedFileStartPosition(m_eFileType, m_nFixedFileStartPosition, m_nFixedFileEndPosition, oFixed, out oResult)) oMessages.AddRange(oResult);
            if (!DoValidateFixedFileEndPosition(m_eFileType, m_nFixedFileEndPosition, oFixed, out oResult)) oMessages.AddRange(oResult);
            return oMessages.Count == 0;
        }

        public static bool DoValidateVariableFileFieldNumber(EnumMLFileSettingType MLFileSettingType, EnumExternalFileType FileType, int FieldNumber,
            VariableFileSettings VariableFileSettings, out List<string> oMessages)
        {
            oMessages = new List<string>();
            if (FileType == EnumExternalFileType.Variable
                && (FieldNumber < VariableFileFieldMinValue || GetFileFieldNumberMaxValue(MLFileSettingType, VariableFileSettings) < FieldNumber))
            {
                oMessages.Add(InvalidMLWatchSettings.FolderSettingsFolderInfoVariableFileFieldNumberOutOfRange);
            }
            return oMessages.Count == 0;
        }

        public static bool DoValidateFixedFileStartPosition(EnumExternalFileType FileType, int StartPosition, int EndPosition,
            FixedFileSettings FixedFileSettings, out List<string> oMessages)
        {
            return DataMLFileSettings.DoValidateFixedFileStartPosition(FileType, StartPosition, EndPosition, FixedFileSettings, out oMessages);
        }

        public static bool DoValidateFixedFileEndPosition(EnumExternalFileType FileType, int EndPosition,
            FixedFileSettings FixedFileSettings, out List<string> oMessages)
        {
            return DataMLFileSettings.DoValidateFixedFileEndPosition(FileType, EndPosition, FixedFileSettings, out oMessages);
        }

        public override object Clone()
        {
            return new DataDestinationSettings
            {
                FileType = m_eFileType,
                VariableFileFieldNumber = m_nVariableFileFieldNumber,
                FixedFileStartPosition = m_nFixedFileStartPosition,
                FixedFileEndPosition = m_nFixedFileEndPosition
            };
        }
    }
}
