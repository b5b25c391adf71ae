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
    public class DataDestinationSettings : DataKeyPositionSettingsBase
    {


        /// <summary>
        /// 項目番号の最大値。レイアウトの設定の出どころ（MLFileSettingType）と可変長設定を受け取るが、上限は入力データの項目数の上限で決まる。
        /// </summary>
        public static int GetFileFieldNumberMaxValue(EnumMLFileSettingType MLFileSettingType, VariableFileSettings VariableFileSettings)
        {
            // Both parameters are ignored. The upper limit is the maximum field count of the input
            // data, whatever the layout's settings say.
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
            // A null ExternalFileSettings passes null settings on. The fixed-length checks then
            // measure positions against FixedFileRecordSizeMaxValue instead of a record size.
            VariableFileSettings oVariable = ExternalFileSettings != null ? ExternalFileSettings.VariableFileSettings : null;
            FixedFileSettings oFixed = ExternalFileSettings != null ? ExternalFileSettings.FixedFileSettings : null;
            // The three checks run independently and each only applies to its own file type, so
            // every message for the active type is collected in one pass.
            if (!DoValidateVariableFileFieldNumber(MLFileSettingType, FileType, VariableFileFieldNumber, oVariable, out oResult)) oMessages.AddRange(oResult);
            if (!DoValidateFixedFileStartPosition(FileType, FixedFileStartPosition, FixedFileEndPosition, oFixed, out oResult)) oMessages.AddRange(oResult);
            if (!DoValidateFixedFileEndPosition(FileType, FixedFileEndPosition, oFixed, out oResult)) oMessages.AddRange(oResult);
            return oMessages.Count == 0;
        }

        /// <summary>
        /// Only a variable-length file is checked. A fixed-length file passes whatever its field
        /// number is.
        /// </summary>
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

        /// <summary>
        /// This delegates to DataMLFileSettings, so the layout key and the destination key follow
        /// the same position rules.
        /// </summary>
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
            var oClone = new DataDestinationSettings();
            // Only the key position is copied. This class holds no file-format settings of its
            // own; the format comes from the layout.
            CopyPositionTo(oClone);
            return oClone;
        }
    }
}
