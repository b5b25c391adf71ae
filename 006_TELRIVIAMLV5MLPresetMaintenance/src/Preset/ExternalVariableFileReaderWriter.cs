/*
 * Reads and writes preset records as delimited text files. Initialize turns the optional
 * VariableFileSettings into an encoding, a delimiter, a quote character and a quoting flag, and
 * Write and Read use those fields. Write emits an optional header and then one line per live
 * record: call key, input values, cut quantity. Read turns each line back into a PresetRecord with
 * Entry status. One application option, IsSkipFirstLine, decides both whether Write emits a header
 * and whether Read skips the first line, so a header written with the option on is not read back
 * as a record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.MLPresetMaintenance.App;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset
{
    /// <summary>
    /// 外部可変ファイル入出力クラス
    /// </summary>
    public class ExternalVariableFileReaderWriter : ExternalVariableFileReaderWriterBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="FilePath"></param>
        public ExternalVariableFileReaderWriter(string FilePath)
            : base(FilePath)
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Settings"></param>
        public ExternalVariableFileReaderWriter(string FilePath, Common.Input.Data.VariableFileSettings Settings)
            : base(FilePath, Settings)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // 利用できるように、デフォルトを設定する
            if (m_oSettings == null)
            {
                // With no settings, the defaults come from PresetRecordBase. A fresh
                // VariableFileSettings is still created because the format switch below reads its
                // FileFormat.
                m_oSettings = new VariableFileSettings();
                m_oDataSourceEncoding = TELRIVIA.MLV5.Common.Preset.Data.PresetRecordBase.FileEncoding;
                m_bHasFieldsEnclosedInQuotes = false;
                m_sDelimitedChar = TELRIVIA.MLV5.Common.Preset.Data.PresetRecordBase.DelimitedCharForFile;
                m_sQuotedChar = TELRIVIA.MLV5.Common.Preset.Data.PresetRecordBase.QuotedChar;
            }
            else
            {
                // ファイルエンコードを取得する
                m_oDataSourceEncoding = LibString.GetEncoding(m_oSettings.EncodingType);
                // 通常
                m_bHasFieldsEnclosedInQuotes = m_oSettings.IsRemoveQuateMark;
                m_sDelimitedChar = PresetRecordBase.DelimitedCharForFile;
                m_sQuotedChar = PresetRecordBase.QuotedChar;
            }

            // ファイル形式
            switch (m_oSettings.FileFormat)
            {
                // タブ区切り
                case EnumVariableFileFormat.Txt:
                    // Txt, Prn and Other only set the delimiter and then jump to the Csv case, so
                    // every accepted format shares the quote-character rule. Csv itself keeps the
                    // delimiter chosen above.
                    m_sDelimitedChar = '\t';
                    goto case EnumVariableFileFormat.Csv;
                // スペース区切り
                case EnumVariableFileFormat.Prn:
                    m_sDelimitedChar = ' ';
                    goto case EnumVariableFileFormat.Csv;

                // カスタム
                case EnumVariableFileFormat.Other:
                    // Only the first character of Separator becomes the delimiter.
                    m_sDelimitedChar = m_oSettings.Separator[0];
                    goto case EnumVariableFileFormat.Csv;

                // Any FileFormat other than the four handled cases throws here, before any file is
                // opened.
                default:
                    throw new InvalidOperationException();

                // CSVファイル
                case EnumVariableFileFormat.Csv:
                    // The configured quote character replaces the default only when quoting is on;
                    // otherwise m_sQuotedChar keeps the PresetRecordBase value.
                    if (m_bHasFieldsEnclosedInQuotes)
                    {
                        m_sQuotedChar = m_oSettings.QuateMark[0];
                    }
                    break;
            }
        }

        #region 書き込み

        /// <summary>
        /// プリセットレコードを外部可変ファイルに書き込む
        /// </summary>
        /// <param name="PresetRecords"></param>
        /// <param name="FilePath"></param>
        /// <param name="Settings"></param>
        public EnumResult Write(TELRIVIA.MLV5.Common.Preset.Data.ArrayOfPresetRecord PresetRecords, string FilePath, TELRIVIA.MLV5.Common.Preset.Data.FieldSettings Settings)
        {
            // Because append is false, an existing file at FilePath is overwritten. The writer is
            // disposed at the end of the using block, even if a record throws.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(FilePath, false, m_oDataSourceEncoding))
            {
                // ヘッダーを出力するか？
                if (MLPresetMaintenance.Manager.App.OptionData.ExternalFileSettings.IsSkipFirstLine)
                {
                    // Header columns come from PresetRecord.CreateHeader for the given field
                    // settings and use the same delimiter and quoting as the data lines.
                    string sHeader = LibString.MakeSeparatorText(TELRIVIA.MLV5.Common.Preset.Data.PresetRecord.CreateHeader(Settings), m_sDelimitedChar, m_sQuotedChar, m_bHasFieldsEnclosedInQuotes, true);
                    sw.WriteLine(sHeader);
                }
                // Null entries and records with Delete status produce no line, so the file can
                // have fewer lines than PresetRecords has entries.
                foreach (TELRIVIA.MLV5.Common.Preset.Data.PresetRecord oPresetRecord in PresetRecords)
                {
                    // 完全削除済みレコードは対象外
                    if (oPresetRecord == null || oPresetRecord.Status == TELRIVIA.MLV5.Common.Preset.EnumPresetRecordStatus.Delete)
                    {
                        continue;
                    }

                    // レコード取得
                    var exportRecordText = GetExportPresetRecordText(oPresetRecord);

                    // ファイルに記録
                    sw.WriteLine(exportRecordText);
                }
            }
            // OK is returned whenever no exception escapes; I/O errors propagate to the caller
            // instead of becoming an error result.
            return EnumResult.OK;
        }

        #endregion

        #region 読み込み

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Settings"></param>
        /// <param name="LstPresetRecord"></param>
        public EnumResult Read(
                    string FilePath,
                    TELRIVIA.MLV5.Common.Preset.Data.FieldSettings Settings,
                    TELRIVIA.MLV5.MLEncoding ByteLengthEncoding,
                    out List<TELRIVIA.MLV5.Common.Preset.Data.PresetRecord> LstPresetRecord
            )
        {
            // 返却値初期化
            LstPresetRecord = new List<Common.Preset.Data.PresetRecord>();

            // The reader uses the same delimiter, quote character and quoting flag that Write
            // uses, so a file written with these settings is split back into the same columns.
            using (CustomStreamReader oReader = new CustomStreamReader(FilePath, m_oDataSourceEncoding))
            {
                oReader.DelimiteredCharacter = m_sDelimitedChar;
                oReader.QuotedCharacter = m_sQuotedChar;
                oReader.HasFieldsEnclosedInQuotes = m_bHasFieldsEnclosedInQuotes;
                // Whitespace trimming follows PresetRecordBase.IsTrimSpaceTab, not the file
                // settings.
                oReader.TrimWhiteSpace = PresetRecordBase.IsTrimSpaceTab;
                oReader.IsUseCrCodeNewLineOnReadFields = false;

                // 最初の行をスキップする
                if (MLPresetMaintenance.Manager.App.OptionData.ExternalFileSettings.IsSkipFirstLine && !oReader.EndOfData)
                {
                    // Exactly one line is discarded, and only when the file has data; an empty
                    // file yields an empty list.
                    oReader.ReadFields();
                }

                while (!oReader.EndOfData)
                {
                    // Each remaining line becomes one record with Entry status; ByteLengthEncoding
                    // is passed to PresetRecord.Create unchanged.
                    string[] sColumns = oReader.ReadFields();

                    // レコード追加
                    LstPresetRecord.Add(Common.Preset.Data.PresetRecord.Create(sColumns, Settings, ByteLengthEncoding, TELRIVIA.MLV5.Common.Preset.EnumPresetRecordStatus.Entry));
                }
            }

            return EnumResult.OK;
        }

        #endregion

        #region その他

        /// <summary>
        /// プリセットレコードの出力テキスト取得
        /// </summary>
        /// <param name="oPresetRecord"></param>
        /// <returns></returns>
        private string GetExportPresetRecordText(PresetRecord oPresetRecord)
        {
            ArrayOfString lstRecordString = null;
            if (oPresetRecord.InputValues != null)
            {
                // Columns start from the Clone result of InputValues. When InputValues is null or
                // the clone is not an ArrayOfString, an empty list is used instead.
                lstRecordString = oPresetRecord.InputValues.Clone() as ArrayOfString;
            }
            if (lstRecordString == null)
            {
                lstRecordString = new ArrayOfString();
            }

            // The call key goes first and the cut quantity last. For example, input values A, B
            // with call key K and quantity 3 give the columns K, A, B, 3.
            lstRecordString.Insert(0, oPresetRecord.CallKey);
            lstRecordString.Add(oPresetRecord.CutQuantity);

            return LibString.MakeSeparatorText(lstRecordString, m_sDelimitedChar, m_sQuotedChar, m_bHasFieldsEnclosedInQuotes, true);
        }

        #endregion
    }
}
