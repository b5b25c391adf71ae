/*
 * Reads and writes reserve records as delimited text files. Initialize derives the encoding,
 * delimiter and quote character from m_oSettings, or from PresetRecordBase defaults when
 * m_oSettings is null. Read and Write then use those fields, so Initialize is expected to run
 * first. Records loaded by Read are tagged with Import status, and Write skips records with that
 * status. A header line is written, and skipped on reading, under the same
 * ExternalFileSettings.IsSkipFirstLine option.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    using static TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// 登録データを外部ファイルの読み書きを行うクラス
    /// </summary>
    public class ExternalVariableFileReaderWriter : ExternalVariableFileReaderWriterBase
    {
	    /// <summary>
        /// インスタンス初期化
        /// </summary>
        /// <param name="FilePath">ファイルパス</param>
        public ExternalVariableFileReaderWriter(string FilePath)
            : base(FilePath)
        {
        }

        /// <summary>
        /// インスタンスの初期化　
        /// </summary>
        /// <param name="FilePath">ファイルパス</param>
        /// <param name="Settings">tblVarSetup値</param>
        public ExternalVariableFileReaderWriter(string FilePath, VariableFileSettings Settings)
            : base(FilePath, Settings)
        {

        }

		/// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // 例）従来形式
            if (this.m_oSettings == null)
            {
                // With no settings, a new VariableFileSettings is created so the format switch
                // below still has a FileFormat to read.
                this.m_oSettings = new VariableFileSettings();

                this.m_oDataSourceEncoding = PresetRecordBase.FileEncoding;
                this.m_bHasFieldsEnclosedInQuotes = true;
                this.m_sDelimitedChar = PresetRecordBase.DelimitedCharForFile;
                this.m_sQuotedChar = PresetRecordBase.QuotedChar;
            }
            else
            {
                // Both branches turn quoting on and start from the default file delimiter and
                // quote character; the format switch then overrides them.
                this.m_oDataSourceEncoding = LibString.GetEncoding(m_oSettings.EncodingType);
                this.m_bHasFieldsEnclosedInQuotes = true;
                this.m_sDelimitedChar = PresetRecordBase.DelimitedCharForFile;
                this.m_sQuotedChar = PresetRecordBase.QuotedChar;
            }

            // Txt, Prn and Other only set the delimiter and then jump to the Csv case, so every
            // accepted format also takes its quote character from QuateMark. Csv keeps the default
            // delimiter.
            switch (this.m_oSettings.FileFormat)
            {
                case EnumVariableFileFormat.Txt:
                    {
                        this.m_sDelimitedChar = '\t';
                        goto case EnumVariableFileFormat.Csv;
                    }

                case EnumVariableFileFormat.Prn:
                    {
                        this.m_sDelimitedChar = ' ';
                        goto case EnumVariableFileFormat.Csv;
                    }
                case EnumVariableFileFormat.Other:
                    {
                        // Only the first character of Separator is used, so Separator must hold at
                        // least one character.
                        this.m_sDelimitedChar = m_oSettings.Separator[0];
                        goto case EnumVariableFileFormat.Csv;
                    }
                case EnumVariableFileFormat.Csv:
                    {
                        if (this.m_bHasFieldsEnclosedInQuotes)
                        {
                            // The quoting flag is always true here because both branches above set
                            // it, so QuateMark likewise needs at least one character.
                            this.m_sQuotedChar = m_oSettings.QuateMark[0];
                        }
                        break;
                    }
                default:
                    // Any format other than Txt, Prn, Other and Csv is rejected with an exception.
                    throw new InvalidOperationException();
            }
        }


        /// <summary>
		/// 登録データを外部ファイルの書き込む(空白列などは無視して編集データ変更済み文字列化して出力処理)
		/// </summary>
		/// <param name="ReserveRecords">登録データ</param>
		/// <param name="FilePath">ファイルパス</param>
		/// <param name="Settings">フィールド設定情報</param>
		/// <returns></returns>
		public EnumResult Write(ArrayOfReserveRecord ReserveRecords, string FilePath, FieldSettings Settings)
		{
			// The file is overwritten rather than appended, using the encoding chosen by
			// Initialize.
			using (System.IO.StreamWriter OSw = new System.IO.StreamWriter(FilePath, false, m_oDataSourceEncoding))
			{
				if (App.OptionData.ExternalFileSettings.IsSkipFirstLine)
				{
                    // The header is built from the field settings and uses the same delimiter and
                    // quote character as the data lines.
                    string col = LibString.MakeSeparatorText(ReserveRecord.CreateHeader(Settings), m_sDelimitedChar, m_sQuotedChar, m_bHasFieldsEnclosedInQuotes, true);
					OSw.WriteLine(col);
				}
				foreach (ReserveRecord oRecord in ReserveRecords)
				{
					// Null entries and records with Import status are left out, so records loaded
					// by Read are not written back.
					if (oRecord != null && oRecord.Status != EnumReserveRecordStatus.Import)
					{
						OSw.WriteLine(this.GetExportReserveRecordText(oRecord));
					}
				}
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// 登録データを外部ファイルから読み込んで取得(フィールド情報を参照してデータフィールドに格納)
		/// </summary>
		/// <param name="FilePath">ファイルパス</param>
		/// <param name="Settings">フィールド設定情報</param>
		/// <param name="LstReserveRecord">登録データ</param>
		/// <returns></returns>
		public EnumResult Read(string FilePath, FieldSettings Settings, out List<ReserveRecord> LstReserveRecord)
		{
			LstReserveRecord = new List<ReserveRecord>();
			using (CustomStreamReader OCsv = new CustomStreamReader(FilePath, this.m_oDataSourceEncoding))
			{
				OCsv.DelimiteredCharacter = this.m_sDelimitedChar;
				OCsv.QuotedCharacter = this.m_sQuotedChar;
				OCsv.HasFieldsEnclosedInQuotes = this.m_bHasFieldsEnclosedInQuotes;
				OCsv.TrimWhiteSpace = PresetRecordBase.IsTrimSpaceTab;
				OCsv.IsUseCrCodeNewLineOnReadFields = false;
				// The first line is skipped only if the file has data. An empty file gives an
				// empty list and OK.
				if (App.OptionData.ExternalFileSettings.IsSkipFirstLine && !OCsv.EndOfData)
				{
					OCsv.ReadFields();
				}
				while (!OCsv.EndOfData)
				{
					// Each parsed line becomes one record with Import status, built against the
					// field settings.
					string[] sLines = OCsv.ReadFields();
					LstReserveRecord.Add(
                        ReserveRecord.Create(sLines, Settings, EnumReserveRecordStatus.Import)
                    );
				}
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// 外部ファイル書き込み用に文字列取得(基本項目の列)
		/// </summary>
		/// <param name="oReserveRecord">登録データ行</param>
		/// <returns></returns>
		private string GetExportReserveRecordText(ReserveRecord oReserveRecord)
		{
			// Only CallKey and SearchKey are written, in that order, as one delimited line.
			ArrayOfString arrWork = new ArrayOfString();
			arrWork.Insert(0, oReserveRecord.CallKey);
			arrWork.Add(oReserveRecord.SearchKey);
			return LibString.MakeSeparatorText(arrWork, this.m_sDelimitedChar, this.m_sQuotedChar, this.m_bHasFieldsEnclosedInQuotes, true);
		}
	}
}
