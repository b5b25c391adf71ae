using System;
using System.Text;

namespace TELRIVIA.MLV5.Common.Input
{
    using TELRIVIA.MLV5.Common.Input.Data;

    /// <summary>
    /// 外部可変ファイル（区切り文字のテキストファイル）入出力の基底クラス。
    /// Holds the file and its settings and the character rules the derived readers and writers
    /// use. Initialize (in the derived class) fills the encoding, delimiter and quote from the
    /// settings; until then they hold the CSV defaults.
    /// </summary>
    public abstract class ExternalVariableFileReaderWriterBase : IDisposable
    {
        /// <summary>ファイルパス</summary>
        protected string m_sFilePath;

        /// <summary>外部可変ファイル設定（無い場合 null）</summary>
        protected VariableFileSettings m_oSettings;

        /// <summary>ファイルのエンコード</summary>
        protected Encoding m_oDataSourceEncoding = Encoding.Default;

        /// <summary>フィールドが引用符で囲まれているか</summary>
        protected bool m_bHasFieldsEnclosedInQuotes = true;

        /// <summary>区切り文字</summary>
        protected char m_sDelimitedChar = ',';

        /// <summary>引用符</summary>
        protected char m_sQuotedChar = '"';

        private bool m_bDisposed;

        protected ExternalVariableFileReaderWriterBase(string FilePath)
            : this(FilePath, null)
        {
        }

        protected ExternalVariableFileReaderWriterBase(string FilePath, VariableFileSettings Settings)
        {
            m_sFilePath = FilePath;
            m_oSettings = Settings;
        }

        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return m_sFilePath; }
        }

        /// <summary>外部可変ファイル設定</summary>
        public VariableFileSettings Settings
        {
            get { return m_oSettings; }
        }

        /// <summary>
        /// 設定の区切り文字（ファイル形式から。その他は区切り文字設定の先頭の文字）。
        /// </summary>
        protected static char GetDelimitedChar(VariableFileSettings oSettings)
        {
            switch (oSettings.FileFormat)
            {
                case EnumVariableFileFormat.Txt:
                    return '\t';
                case EnumVariableFileFormat.Prn:
                    return ' ';
                case EnumVariableFileFormat.Other:
                    if (string.IsNullOrEmpty(oSettings.Separator))
                    {
                        throw new InvalidOperationException();
                    }
                    return oSettings.Separator[0];
                default:
                    return ',';
            }
        }

        public void Dispose()
        {
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>派生クラスが開いたストリームを閉じる</summary>
        protected virtual void Dispose(bool bDisposing)
        {
        }
    }
}
